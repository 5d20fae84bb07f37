/*
 * Swings a door about a world-space pivot while isOpen is set, and snaps it back to its starting
 * pose when cleared. targetY holds the remaining rotation and shrinks each frame by the change in
 * euler y. Turning stops once it is within 2 degrees of zero.
 */
using UnityEngine;

public class OfficeDoor : MonoBehaviour {
    public Vector3 pivot;
    public float angle;
    public float speed;
    public bool isOpen;

    private Vector3 startPos;
    private Vector3 startAngle;

    private float targetY;
    private float beforeY;

    // Use this for initialization
    private void Start () {
        startPos = transform.position;
        startAngle = transform.eulerAngles;

        targetY = angle;
        // With angle 90 and y 0, beforeY is 360; the first step turns y to 359, adding -1 to
        // targetY, so it counts down toward zero.
        beforeY = (transform.eulerAngles.y + 360) % 360;
        if (angle > 0) {
            beforeY += 360;
        }
    }
    
    // Update is called once per frame
    private void Update () {
        if (isOpen) {
            if (Mathf.Abs(targetY) > 2) {
                Vector3 axis = Vector3.zero;

                if (targetY > 0) {
                    axis = transform.TransformDirection(Vector3.down);
                }
                if (targetY < 0) {
                    axis = transform.TransformDirection(Vector3.up);
                }

                transform.RotateAround(pivot,axis,speed * Time.deltaTime);
                targetY += transform.eulerAngles.y - beforeY;
                beforeY = transform.eulerAngles.y;
            }
        } else {
            transform.position = startPos;
            transform.eulerAngles = startAngle;
            // Rerunning Start on each closed frame rearms targetY for the next opening.
            Start();
        }
    }
}
