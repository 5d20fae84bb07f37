/*
 * Shows transient overlays on the canvas: one "Info" banner and one "Guide" gesture hint, each
 * looked up by name and destroyed before a new one is built, so repeated calls replace rather than
 * stack. Target banners and the pre-placed "OfudaSample" image fade through iTween.ValueTo, which
 * calls FadeOutInfo or FadeOutOfuda by name each frame with a value running from 1 to 0. Gesture
 * hints get a helper component that places and animates itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class Guide : MonoBehaviour {
  public enum InfoType {
    Clear,
    GameOver,
    Mail,
    Target
  }

  public enum GestureType {
    SwipeMenu,
    SwipePlayer,
    TapEnemy,
    TapBlocker,
    TapSnsButton
  }

  public GameObject canvas;
  public GameObject result;
  /// <summary>
  /// Expected order: 0 clear, 1 game over, 2 mail, then 3 to 12 the target banners for 30, 40, 45
  /// and so on up to 80 seconds.
  /// </summary>
  public Sprite[]   infoSprites;
  /// <summary>
  /// 0 menu swipe, 1 player swipe, 2 shared by all three tap hints.
  /// </summary>
  public Sprite[]   guideSprites;
  public Texture    ofudaTexture;

  ///
  //  インフォ表示
  ///
  public void GetInfo(InfoType type, int sec = 0) {
    Transform info = canvas.transform.FindChild("Info");

    if (info) {
      Destroy(info.gameObject);
    }

    GameObject infoObj = new GameObject("Info");

    infoObj.transform.SetParent(canvas.transform);
    infoObj.transform.SetAsLastSibling();

    // Integer arithmetic, so the division truncates before rounding: a 750 px wide screen gives
    // 450000 / 800 = 562 wide and 90000 / 800 = 112 high.
    int width  = Mathf.RoundToInt(Screen.width * 600 / 800);
    int height = Mathf.RoundToInt(Screen.width * 120 / 800);

    switch (type) {
    case InfoType.Clear:
      infoObj.AddComponent<Image>().sprite = infoSprites[0];
      infoObj.GetComponent<Image>().rectTransform.position = new Vector2(Screen.width * 0.5f, Screen.height * 0.55f);
      break;
    case InfoType.GameOver:
      infoObj.AddComponent<Image>().sprite = infoSprites[1];
      infoObj.GetComponent<Image>().rectTransform.position = new Vector2(Screen.width * 0.5f, Screen.height * 0.55f);
      break;
    case InfoType.Mail:
      infoObj.AddComponent<Image>().sprite = infoSprites[2];
      infoObj.GetComponent<Image>().rectTransform.position = new Vector2(Screen.width * 0.5f, Screen.height * 0.6f);
      // Mail spans the full screen width at a 5:1 ratio, e.g. 800 by 160 on an 800 px screen.
      width  = Mathf.RoundToInt(Screen.width * 800 / 800);
      height = Mathf.RoundToInt(Screen.width * 160 / 800);
      break;
    case InfoType.Target:
      // Unlisted sec values keep index 3, so 35 shows the 30 second banner, while 45 maps to 5.
      int index = 3;
      switch (sec) {
      case 30: index =  3; break;
      case 40: index =  4; break;
      case 45: index =  5; break;
      case 50: index =  6; break;
      case 55: index =  7; break;
      case 60: index =  8; break;
      case 65: index =  9; break;
      case 70: index = 10; break;
      case 75: index = 11; break;
      case 80: index = 12; break;
      }

      infoObj.AddComponent<Image>().sprite = infoSprites[index];
      infoObj.GetComponent<Image>().rectTransform.position = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
      // Only target banners fade: after 1.5 s, FadeOutInfo gets values from 1 to 0 over 0.5 s.
      iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 0.5f, "delay", 1.5f, "onupdate", "FadeOutInfo"));

      width  = Mathf.RoundToInt(Screen.width);
      height = Mathf.RoundToInt(Screen.width * 0.2f);
      break;
    }

    infoObj.GetComponent<Image>().rectTransform.sizeDelta = new Vector2(width, height);
  }

  ///
  //  ジェスチャー案内
  ///
  public void GetGesture(GestureType type) {
    DeleteGesture();
    GameObject guideObj = new GameObject("Guide");

    guideObj.transform.SetParent(canvas.transform);
    guideObj.transform.SetAsLastSibling();

    // Square of 30% screen width, e.g. 324 by 324 on a 1080 px screen.
    float width  = Mathf.Round(Screen.width * 0.3f);
    float height = Mathf.Round(Screen.width * 0.3f);

    switch (type) {
    case GestureType.SwipeMenu:
      guideObj.AddComponent<Image>().sprite = guideSprites[0];
      guideObj.AddComponent<GuideSwipeMenu>();
      break;
    case GestureType.SwipePlayer:
      guideObj.AddComponent<Image>().sprite = guideSprites[1];
      guideObj.AddComponent<GuideSwipePlayer>();
      break;
    case GestureType.TapEnemy:
      guideObj.AddComponent<Image>().sprite = guideSprites[2];
      guideObj.AddComponent<GuideEnemy>();
      break;
    case GestureType.TapBlocker:
      guideObj.AddComponent<Image>().sprite = guideSprites[2];
      guideObj.AddComponent<GuideBlocker>();
      break;
    case GestureType.TapSnsButton:
      // Sits under result rather than canvas, so DeleteGesture's search of canvas does not reach
      // it.
      guideObj.transform.SetParent(result.transform);
      guideObj.AddComponent<Image>().sprite = guideSprites[2];
      guideObj.AddComponent<GuideSnsButton>();
      break;
    default:
      break;
    }

    guideObj.GetComponent<Image>().rectTransform.sizeDelta = new Vector2(width, height);
  }

  // ガイド削除
  public void DeleteGesture() {
    Transform guide = canvas.transform.FindChild("Guide");

    if (guide) {
      Destroy(guide.gameObject);
    }
  }

  ///
  //  お守り数案内
  ///
  public void GetOfudaInfo() {
    // Reactivating and resetting to opaque white undoes what a previous fade left, since
    // FadeOutOfuda hides the image without restoring its alpha.
    Transform ofudaSample = canvas.transform.FindChild("OfudaSample");
    GameObject ofudaImageObj = ofudaSample.gameObject;

    ofudaImageObj.SetActive(true);
    ofudaImageObj.GetComponent<RawImage>().color = Color.white;

    iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 0.5f, "delay", 1.5f, "onupdate", "FadeOutOfuda"));
  }

  private void FadeOutInfo(float val) {
    // Looked up by name on each call, so the fade acts on whatever "Info" object is under canvas
    // at that moment.
    Transform info = canvas.transform.FindChild("Info");
    GameObject infoObj = info.gameObject;
    Color imageColor = infoObj.GetComponent<Image>().color;

    if (val == 0) {
      Destroy(infoObj);
    } else {
      imageColor.a = val;
      infoObj.GetComponent<Image>().color = imageColor;
    }
  }

  private void FadeOutOfuda(float val) {
    Transform ofudaSample = canvas.transform.FindChild("OfudaSample");
    GameObject ofudaImageObj = ofudaSample.gameObject;
    Color imageColor = ofudaImageObj.GetComponent<RawImage>().color;

    if (val == 0) {
      // Hidden, not destroyed, so GetOfudaInfo can show the same object again.
      ofudaImageObj.SetActive(false);
    } else {
      imageColor.a = val;
      ofudaImageObj.GetComponent<RawImage>().color = imageColor;
    }
  }
}
