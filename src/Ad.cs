/*
 * Adds click handlers for ad test buttons, each calling the static AppC wrapper. Every show
 * handler except the hide-all one first checks AppC.IsForegroundAd and does nothing while another
 * ad is in front. Start disables four of the buttons when running on iPhone.
 */
using UnityEngine;
using UnityEngine.UI;

public class Ad : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Only the simple, move-icon, list-view and marquee buttons are disabled here, so the
		// cut-in and match-app buttons stay usable on iPhone.
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			GameObject.Find("AdSimpleButton").GetComponent<Button>().interactable = false;
			GameObject.Find("AdMoveIconButton").GetComponent<Button>().interactable = false;
			GameObject.Find("AdListViewButton").GetComponent<Button>().interactable = false;
			GameObject.Find("AdMarqueeButton").GetComponent<Button>().interactable = false;
		}
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void ClickedAdSimpleButton() {
	  // Hiding before showing replaces an ad that is already on screen instead of stacking a
	  // second one.
	  if(!AppC.IsForegroundAd()) {
	    AppC.HideSimpleView();
	    AppC.ShowSimpleView();
	  }
	}

	public void ClickedAdMoveIconButton() {
	  if(!AppC.IsForegroundAd()) {
	    AppC.HideMoveIconView();
	    AppC.ShowMoveIconView();
	  }
	}

	public void ClickedAdListViewButton() {
	  if(!AppC.IsForegroundAd()) {
	    AppC.OpenAdView();
	  }
	}

	public void ClickedAdCutinButton() {
	  if(!AppC.IsForegroundAd()) {
	    AppC.ShowCutinView();
	  }
	}

	public void ClickedAdMarqueeButton() {
	  if(!AppC.IsForegroundAd()) {
	    AppC.HideMarqueeView();
	    AppC.ShowMarqueeView();
	  }
	}

	public void ClickedAdMatchAppButton() {
	  if(!AppC.IsForegroundAd()) {
	    //ShowMatchAppは2重に呼ぶと更新がかかります
	    AppC.HideMatchAppView();
	    AppC.ShowMatchAppView();
	  }
	}

	/// <summary>
	/// Unlike the other handlers this is not gated by IsForegroundAd, so it works even while an ad
	/// is in front.
	/// </summary>
	public void ClickedAdAllHideButton() {
	  AppC.HideAllViews();
	}
}
