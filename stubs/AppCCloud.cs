// Stand-in for the AppC Cloud ad SDK, not the SDK: it shows no ads. It prints each view that the game shows or
// hides, with its placement; the app list and the cut-in count as in the foreground until HideAllViews.
using System;

public class AppCCloud
{
    public enum Vertical { TOP, BOTTOM }
    public enum Horizon { RIGHT }

    public AdViews Ad { get; } = new AdViews();

    public AppCCloud SetMK_iOS(string mediaKey) => this;

    public AppCCloud Start()
    {
        Console.WriteLine("AppC Cloud: started");
        return this;
    }

    public class AdViews
    {
        bool foreground;

        static void Say(string what) => Console.WriteLine("AppC Cloud: " + what);

        public bool IsForegroundAd() => foreground;

        public void HideAllViews()
        {
            foreground = false;
            Say("all views hidden");
        }

        public void ShowSimpleView(Vertical vertical) => Say("simple view shown at " + vertical);
        public void HideSimpleView() => Say("simple view hidden");
        public void ShowMoveIconView(Horizon horizon, Vertical vertical) => Say($"move icon shown at {vertical} {horizon}");
        public void HideMoveIconView() => Say("move icon hidden");
        public void ShowMarqueeView(Vertical vertical) => Say("marquee shown at " + vertical);
        public void HideMarqueeView() => Say("marquee hidden");
        public void ShowMatchAppView(Horizon horizon, Vertical vertical) => Say($"match-app view shown at {vertical} {horizon}");
        public void HideMatchAppView() => Say("match-app view hidden");

        public void OpenAdView()
        {
            foreground = true;
            Say("app list opened");
        }

        public void ShowCutinView()
        {
            foreground = true;
            Say("cut-in shown");
        }
    }
}
