/*
 * Makes a ghost sway. It tags itself Enemy, then Morphing reschedules itself without end, flipping
 * the rotate and sideways move direction on each call.
 */
using UnityEngine;

public class OfficeGhost : MonoBehaviour {
    private int morphingIdx;
    private float animate = 1.0f;

    private void Awake() {
        tag = "Enemy";
    }

    // Use this for initialization
    private void Start () {
        morphingIdx = 0;
        // The period lands between 0.8 and 1.2 s, and the random first delay keeps ghosts out of
        // step.
        animate += Random.Range(-0.2f, 0.2f);

        transform.Rotate(new Vector3(0, 0, -2));

        Invoke("Morphing", Random.Range(0.1f, animate));
    }

    private void Morphing() {
        morphingIdx++;
        float dir = morphingIdx % 2 == 1 ? 1 : -1;

        iTween.RotateBy(gameObject, iTween.Hash(
            "z", dir,
            "speed", 0.5f
        ));
        iTween.MoveBy(gameObject, iTween.Hash(
            "x", dir * -0.1f,
            "z", 0,
            "speed", 0.001f
        ));

        Invoke("Morphing", animate);
    }
}
