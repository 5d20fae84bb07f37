/*
 * Shows a pulsing tap hint that jumps between 20% and 40% of screen width at 15% height. Any press
 * hides it, and it is destroyed after 7 seconds.
 */
using UnityEngine;

public class GuideSnsButton : MonoBehaviour {

  // Use this for initialization
  void Start() {
    TapAnimation1();
    Destroy(gameObject, 7f);
  }

  // Update is called once per frame
  void Update() {
    if (Input.GetMouseButtonDown(0)) {
      gameObject.SetActive(false);
    }
  }

  /// <summary>
  /// Each pulse shrinks to 0.8 over 0.2s, then grows to 1.2 over 0.3s after a 0.2s delay, so it
  /// ends at 0.5s, just as the other method is invoked.
  /// </summary>
  private void TapAnimation1() {
    gameObject.transform.position = new Vector2(Screen.width * 0.2f, Screen.height * 0.15f);
    iTween.ScaleTo(gameObject, iTween.Hash("x", 0.8f, "y", 0.8f, "time", 0.2f));
    iTween.ScaleTo(gameObject, iTween.Hash("x", 1.2f, "y", 1.2f, "time", 0.3f, "delay", 0.2f));
    Invoke("TapAnimation2", 0.5f);
  }

  private void TapAnimation2() {
    gameObject.transform.position = new Vector2(Screen.width * 0.4f, Screen.height * 0.15f);
    iTween.ScaleTo(gameObject, iTween.Hash("x", 0.8f, "y", 0.8f, "time", 0.2f));
    iTween.ScaleTo(gameObject, iTween.Hash("x", 1.2f, "y", 1.2f, "time", 0.3f, "delay", 0.2f));
    Invoke("TapAnimation1", 0.5f);
  }
}
