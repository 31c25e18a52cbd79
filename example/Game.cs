// The example host: the engine's part of a player for the game's scripts, on the Unity stand-in. It makes each
// scene's objects when the scene loads and wires their fields and buttons, as the editor's scene files would, runs
// frames of 1/60 s and reads commands from standard input: click NAME, tap, wait SECONDS, show.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// All state is static: one world per process, which the tests share by calling Launch and Command
/// directly.
/// </summary>
public static class Game
{
    /// <summary>
    /// Set by Application.quitting. It ends the input loop in Main and cuts a running wait short.
    /// </summary>
    static bool quit;

    static Game()
    {
        // Subscribed once per process. Launch clears quit again, so a quit in one run does not
        // stop waits in the next.
        Application.quitting += () => quit = true;
    }

    public static void Main()
    {
        Launch("save");
        // Reads until quit or end of input. Each line is trimmed, so a blank line becomes the
        // empty command.
        for (string line; !quit && (line = Console.ReadLine()) != null;)
            Command(line.Trim());
    }

    /// <summary>A launch: an empty world whose save lives in dataPath, then TitleScene, as the player starts.</summary>
    public static void Launch(string dataPath)
    {
        // Reset also empties SceneManager.sceneLoaded, so the subscription below stays single
        // across repeated launches.
        Engine.Reset(dataPath);
        quit = false;
        SceneManager.sceneLoaded += Make;
        // LoadScene only records the scene; the frame below makes it at its end. After Launch the
        // title objects exist and have had Awake, but Start waits for the first command's frame.
        SceneManager.LoadScene("TitleScene");
        Engine.Frame();
    }

    /// <summary>
    /// Runs one command. Click and tap take two frames, so that a scene they load has run its first frame; wait takes
    /// as many as its time holds.
    /// </summary>
    public static void Command(string line)
    {
        // Splitting into at most two parts lets a button name keep its spaces.
        string[] words = line.Split(' ', 2);
        switch (words[0])
        {
            case "click":
                // Find sees only active objects, so a hidden button is reported as missing.
                Button button = GameObject.Find(words[1])?.GetComponent<Button>();
                if (button == null) Console.WriteLine("no button " + words[1]);
                else if (button.interactable) button.onClick.Invoke();
                // A button that is not interactable is found but not invoked, and the frames still
                // run. A load asked for by the click happens at the end of the first frame, and
                // the second frame gives the new objects Start.
                Engine.Frame();
                Engine.Frame();
                break;
            case "tap":
                // Frame clears the flag at the end of the frame that reads it, so one tap is one
                // frame of mouse down.
                Input.mouseDown = true;
                Engine.Frame();
                Engine.Frame();
                break;
            case "wait":
                // The frame count is seconds times 60, rounded: wait 0.05 gives 3 frames and wait
                // 2.9 gives 174. A quit stops the count early.
                for (int i = (int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) * 60); i > 0 && !quit; i--)
                    Engine.Frame();
                break;
            case "show":
                // Lists only active objects, one line each, since every object holds exactly one
                // Transform.
                foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>()) Console.WriteLine(Describe(t.gameObject));
                break;
            case "":
                break;
            default:
                Console.WriteLine("commands: click NAME, tap, wait SECONDS, show");
                break;
        }
    }

    static string Describe(GameObject o)
    {
        // For example, an image named Rogo with no sprite at alpha 1 prints "  Rogo sprite=none".
        // Alpha is printed only when it is not 1.
        string line = "  " + o.name;
        Text text = o.GetComponent<Text>();
        if (text != null) line += " \"" + text.text + "\"";
        Image image = o.GetComponent<Image>();
        if (image != null) line += " sprite=" + (image.sprite?.name ?? "none") + (image.alpha != 1 ? " alpha=" + image.alpha : "");
        Button button = o.GetComponent<Button>();
        if (button != null) line += button.interactable ? " [button]" : " [button, not interactable]";
        return line;
    }

    /// <summary>
    /// AddComponent sends Awake at once, except while a scene loads. Components made in Make get
    /// Awake only after Make returns, so the fields wired there are set before any Awake reads
    /// them.
    /// </summary>
    static T Add<T>(string name) where T : Component => new GameObject(name).AddComponent<T>();

    static void AddButton(string name, Action onClick) => Add<Button>(name).onClick.AddListener(onClick);

    /// <summary>
    /// Called through SceneManager.sceneLoaded with the scene's name, after the old scene's objects
    /// that are not kept are gone. A scene not listed here loads empty.
    /// </summary>
    static void Make(string scene)
    {
        switch (scene)
        {
            case "TitleScene":
                // The AudioSource shares the DataManager object and its name, so its sound prints
                // as DataManager.
                Add<DataManager>("DataManager").gameObject.AddComponent<AudioSource>();
                Add<AppC>("AppC");
                Image logo = Add<Image>("Rogo");
                Image logoImage = Add<Image>("RogoImage");
                // RogoImage is a child of Rogo: deactivating Rogo hides it too, and destroying
                // Rogo destroys it.
                logoImage.transform.SetParent(logo.transform);
                logoImage.sprite = Resources.Load<Sprite>("Sprite/logo");
                Add<PlaySoundOneShot>("Jingle");
                TitleScene title = Add<TitleScene>("TitleScene");
                AddButton("Start", title.OnButtonStart);
                AddButton("Credit", title.OnButtonCrezit);
                AddButton("Finish", title.OnButtonFinish);
                title.objPanel = new GameObject("CreditPanel");
                // Made inactive, so Find misses the panel until something activates it.
                title.objPanel.SetActive(false);
                break;
            case "SelectScene":
                SelectScene select = Add<SelectScene>("SelectScene");
                select.uiDay = Add<Text>("Day");
                select.btnList = new Button[4];
                for (int i = 0; i < 4; i++)
                {
                    // A copy per pass: without it every lambda would read the shared loop
                    // variable, which is 4 once the loop ends.
                    int chapter = i;
                    select.btnList[i] = Add<Button>("Chapter" + i);
                    select.btnList[i].onClick.AddListener(() => select.OnButton(chapter));
                }
                break;
            case "GameScene":
                L2DModelRenderer model = Add<L2DModelRenderer>("Live2DModel");
                model.m_mocFile = Resources.Load<TextAsset>("Live2D/model.moc");
                model.m_textureFiles = new[] { Resources.Load<Texture2D>("Live2D/texture_00") };
                // Loads three motion assets, motion_0 to motion_2. Resources.Load gives null for a
                // file that is not there.
                model.m_motionFiles = Enumerable.Range(0, 3).Select(i => Resources.Load<TextAsset>("Live2D/motion_" + i)).ToArray();
                TextSystem story = Add<TextSystem>("TextSystem");
                AddButton("Motion", story.gameObject.AddComponent<DebugUI>().OnClick);
                story.uiBg = Add<Image>("Background");
                story.uiName = Add<Text>("Name");
                story.uiMessage = Add<Text>("Message");
                // Makes five digit images, Point0 to Point4, and loads ten digit sprites, number_0
                // to number_9.
                story.uiImages = Enumerable.Range(0, 5).Select(i => Add<Image>("Point" + i)).ToArray();
                story.sprImages = Enumerable.Range(0, 10).Select(i => Resources.Load<Sprite>("Sprite/number_" + i)).ToArray();
                // Engine.Asset keeps the prefab out of the world, so it gets no frames and Find
                // misses it. Its copies are named Effect(Clone).
                story.prefabEffect = Engine.Asset("Effect");
                Ad ad = Add<Ad>("Ad");
                AddButton("AdSimpleButton", ad.ClickedAdSimpleButton);
                AddButton("AdMoveIconButton", ad.ClickedAdMoveIconButton);
                AddButton("AdListViewButton", ad.ClickedAdListViewButton);
                AddButton("AdCutinButton", ad.ClickedAdCutinButton);
                AddButton("AdMarqueeButton", ad.ClickedAdMarqueeButton);
                AddButton("AdMatchAppButton", ad.ClickedAdMatchAppButton);
                AddButton("AdAllHideButton", ad.ClickedAdAllHideButton);
                break;
        }
    }
}
