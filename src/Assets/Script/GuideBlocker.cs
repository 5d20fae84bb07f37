/*
 * Tap hint for the blocker: placed under "Enemies/Blocker" at 60% across and 30% up the screen, it
 * pulses to scale 2 then 3 every 0.4 s, is destroyed after 7 s and hides once the Blocker kill
 * count is above zero.
 */
using UnityEngine;

public class GuideBlocker : MonoBehaviour {

  // Use this for initialization
  void Start() {
    transform.SetParent(GameObject.Find("Enemies/Blocker").transform);
    gameObject.transform.position = new Vector2(Screen.width * 0.6f, Screen.height * 0.3f);
    TapAnimation();
    Destroy(gameObject, 7f);
  }

  // Update is called once per frame
  void Update() {
    if (GameObject.Find("Controller").GetComponent<Blocker>().killCount > 0) {
      gameObject.SetActive(false);
    }
  }

  private void TapAnimation() {
    iTween.ScaleTo(gameObject, iTween.Hash("x", 2f, "y", 2f, "time", 0.15f));
    iTween.ScaleTo(gameObject, iTween.Hash("x", 3f, "y", 3f, "time", 0.2f, "delay", 0.15f));
    Invoke("TapAnimation", 0.4f);
  }
}
