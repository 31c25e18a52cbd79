using UnityEngine;

/// <summary>
/// Input拡張クラス
///
/// </summary>
public static class InputEx {
  #region プロパティ
  /// <summary>
  /// 画面タッチ開始判定
  ///
  /// エディタ上ではマウスのボタンダウン
  /// </summary>
  public static bool IsTouchBegan {
    // Only the first touch is looked at. A left mouse press also counts, for the editor.
    get {
      // タッチイベントが有る && タッチイベントの種類がタッチ開始
      return (Input.touchCount > 0
      && Input.touches[0].phase == TouchPhase.Began)
      // マウスの左ボタンをダウン
      || (Input.GetMouseButtonDown(0))
      ;
    }
  }

  /// <summary>
  /// 画面タッチ終了判定
  ///
  /// エディタ上ではマウスのボタンアップ
  /// </summary>
  public static bool IsTouchEnded {
    // This is true when the first touch is in Ended phase, or on the frame the left mouse button
    // is released.
    get {
      // タッチイベントがある && タッチイベントの種類がタッチ終了
      return (Input.touchCount > 0
      && Input.touches[0].phase == TouchPhase.Ended)
      // マウスの左ボタンをアップ
      || (Input.GetMouseButtonUp(0))
      ;
    }
  }
  #endregion
}
