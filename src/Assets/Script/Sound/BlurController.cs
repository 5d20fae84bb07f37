/*
 * Moves a BlurEffect's iterations linearly from startIterations to endIterations over time
 * seconds, then removes this component, leaving the blur at its last value. E.g. 0 to 10 over 5 s
 * adds 2 per second, and counting down to 0 switches the blur off.
 */
using UnityEngine;

public class BlurController : MonoBehaviour {

  public int startIterations;        // 開始の強さ
  public int endIterations = 10;     // 終了の強さ
  public float time = 5f;            // 所要時間

  private float blurSpread = 0.6f;
  private BlurEffect blur;

  private float iterations;          // 現在の強さ

  // Use this for initialization
  void Start() {
    blur = gameObject.GetComponent<BlurEffect>();
    blur.enabled = true;
    blur.iterations = startIterations;
    blur.blurSpread = blurSpread;

    iterations = startIterations;
  }

  // Update is called once per frame
  void Update() {
    iterations += (endIterations - startIterations) / time * Time.deltaTime;

    blur.iterations = (int)Mathf.Round(iterations);

    if (iterations <= 0) {
      blur.enabled = false;
    }

    if (startIterations < endIterations && iterations >= endIterations ||
        startIterations > endIterations && iterations <= endIterations) {
      Destroy(this);
    }
  }
}
