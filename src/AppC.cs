/*
 * Wraps one shared AppCCloud instance behind static methods, so any script can show or hide ads
 * without holding a reference. Awake builds and starts the instance with the iOS media key. Each
 * static method reads appCCloud, so none of them may run before this component's Awake. Screen
 * positions for each ad type are fixed inside the wrappers, not passed in by callers.
 */
using UnityEngine;

public class AppC : MonoBehaviour
{
  /// <summary>
  /// Static, so it is shared by every AppC component, and it stays null until Awake runs.
  /// </summary>
  static AppCCloud appCCloud = null;

  void Awake() {
    // Builder chain: the iOS media key is set before Start launches the SDK, and the started
    // object is what gets stored.
    appCCloud = new AppCCloud()
        .SetMK_iOS ("YOUR_MEDIA_KEY")
        .Start();
  }

  // Use this for initialization
  void Start () {
  }
	
  // Update is called once per frame
  void Update ()
  {
  	
  }

  #region 広告プレイヤーノード

  /**
   * SimpleView、MoveIconView、Match-Appの多重起動禁止とインセンティブの進入禁止
   * @return true:しないほうがいい false:しても良い
   */
  public static bool IsForegroundAd() {
    return appCCloud.Ad.IsForegroundAd();
  }

  public static void HideAllViews() {
    appCCloud.Ad.HideAllViews();
  }
    
  /**
   * シンプル広告を表示する
   */
  public static void ShowSimpleView () {
    // Always anchored to the bottom edge.
    appCCloud.Ad.ShowSimpleView(AppCCloud.Vertical.BOTTOM);
  }

  public static void HideSimpleView() {
    appCCloud.Ad.HideSimpleView();
  }

  /**
   * 移動する広告を表示する
   */
  public static void ShowMoveIconView () {
    // Always placed at the bottom-right corner.
    appCCloud.Ad.ShowMoveIconView(AppCCloud.Horizon.RIGHT, AppCCloud.Vertical.BOTTOM);
  }

  public static void HideMoveIconView() {
    appCCloud.Ad.HideMoveIconView();
  }

  /**
   * アプリ一覧広告を表示する
   */
  public static void OpenAdView() {
    appCCloud.Ad.OpenAdView();
  }

  /**
   * カットイン広告を表示する
   */
  public static void ShowCutinView() {
    appCCloud.Ad.ShowCutinView();
  }

  /**
   * テロップ広告を表示する
   */
  public static void ShowMarqueeView () {
    // The marquee is anchored to the top, unlike the bottom-anchored simple and move-icon ads.
    appCCloud.Ad.ShowMarqueeView(AppCCloud.Vertical.TOP);
  }

  public static void HideMarqueeView() {
    appCCloud.Ad.HideMarqueeView();
  }

  /**
   * マッチアプリ広告を表示する
   */
  public static void ShowMatchAppView () {
    appCCloud.Ad.ShowMatchAppView(AppCCloud.Horizon.RIGHT, AppCCloud.Vertical.BOTTOM);
  }
  public static void HideMatchAppView() {
    appCCloud.Ad.HideMatchAppView();
  }

  #endregion
}
