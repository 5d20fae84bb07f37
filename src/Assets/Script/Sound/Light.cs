using UnityEngine;

public class Light : MonoBehaviour {
  // Update is called once per frame

  void Update() {
    if (Mathf.Abs(Input.acceleration.z) > 0) {
      Vector3 angle = transform.eulerAngles;
      angle.x = Mathf.Abs(Input.acceleration.z) * 5 - 4;
      transform.eulerAngles = angle;
    }
  }
}
