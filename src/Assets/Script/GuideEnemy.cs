/*
 * Tap hint for enemies: sits 60% across and 40% up the screen, pulses between scale 0.8 and 1.2
 * every 0.5 s, is destroyed after 7 s and hides once the Deployer kill count is above zero.
 */
using UnityEngine;

public class GuideEnemy : MonoBehaviour {

  // Use this for initialization
  void Start() {
    gameObject.transform.position = new Vector2(Screen.width * 0.6f, Screen.height * 0.4f);
    TapAnimation();
    Destroy(gameObject, 7f);
  }

  // Update is called once per frame
  void Update() {
    if (GameObject.Find("Controller").GetComponent<Deployer>().killCount > 0) {
      gameObject.SetActive(false);
    }
  }

  private void TapAnimation() {
    iTween.ScaleTo(gameObject, iTween.Hash("x", 0.8f, "y", 0.8f, "time", 0.2f));
    iTween.ScaleTo(gameObject, iTween.Hash("x", 1.2f, "y", 1.2f, "time", 0.3f, "delay", 0.2f));
    Invoke("TapAnimation", 0.5f);
  }
}
