/*
 * Loops a swipe hint upward from 30% to 70% of screen height.
 */
using UnityEngine;

public class GuideSwipeMenu : MonoBehaviour {

  // Use this for initialization
  void Start() {
    gameObject.transform.position = new Vector2(Screen.width * 0.7f, Screen.height * 0.3f);
    iTween.MoveTo(gameObject, iTween.Hash("y", Screen.height * 0.7f, "time", 1.3f, "delay", 0.1f));
    // The move ends at 1.4s, then Start re-runs at 1.5s and snaps the hint back. Hidden at 4s
    // stops it.
    Invoke("Start", 1.5f);
    Invoke("Hidden", 4f);
  }

  private void Hidden() {
    gameObject.SetActive(false);
  }
}
