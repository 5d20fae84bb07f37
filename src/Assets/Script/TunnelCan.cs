/*
 * Keeps a physics can rolling along the negative x axis and returns it to its starting pose when
 * it strays.
 */
using UnityEngine;

public class TunnelCan : MonoBehaviour {
    private Vector3 canPosition;
    private Vector3 canAngle;

    private Vector3 beforePosition;

    private void Awake() {
        canPosition = transform.position;
        canAngle = transform.eulerAngles;
    }
    
	// Update is called once per frame
    private void FixedUpdate () {
        // Constant push toward negative x, with a stronger push when the can moved 0.005 units or
        // less since the last step.
        rigidbody.AddForce(-1, 0, 0);

        if (Vector3.Distance(beforePosition, transform.position) <= 0.005f) {
            rigidbody.AddForce(-5, 0, 0);
        }

        // Farther than 50 units from the origin it is sent back.
        if (Vector3.Distance(Vector3.zero, transform.position) > 50) {
            Reset();
        }
        
        beforePosition = transform.position;
    }
    
    public void Reset () {
        transform.position = canPosition;
        transform.eulerAngles = canAngle;
        gameObject.rigidbody.velocity = Vector3.zero;
    }
}
