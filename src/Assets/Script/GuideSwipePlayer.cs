/*
 * Loops a swipe hint sideways from 20% to 80% of screen width.
 */
using UnityEngine;

public class GuideSwipePlayer : MonoBehaviour {

  // Use this for initialization
  void Start() {
    gameObject.transform.position = new Vector2(Screen.width * 0.2f, Screen.height / 3);
    iTween.MoveTo(gameObject, iTween.Hash("x", Screen.width * 0.8f, "time", 1.3f, "delay", 0.1f));
    // The move ends at 1.4s, then Start re-runs at 1.5s and snaps the hint back. Hidden at 4s
    // stops it.
    Invoke("Start", 1.5f);
    Invoke("Hidden", 4f);
  }

  private void Hidden() {
    gameObject.SetActive(false);
  }
}
