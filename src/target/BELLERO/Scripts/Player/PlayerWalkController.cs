/*
 * Turns taps and swipes into grid moves. A tap on an Ofuda-tagged collider goes to
 * ofudaController, which destroys the object when Increment returns true, and swipe handling is
 * skipped that frame. Otherwise, a vertical drag beyond 10% of the screen width steps two units
 * forward or back along the facing, and a horizontal drag beyond 20% turns 90 degrees. The moving
 * and turning flags block new steps until the Invoke callbacks snap to the exact target.
 */
using UnityEngine;

public class PlayerWalkController : MonoBehaviour
{
	public Ofuda ofudaController;

	private bool moving;
	private bool turning;
	
	private Vector3 moveTo;
	private Vector3 turnTo;

	private Vector2 clickStart;
	private Vector2 clickEnd;

	void Start ()
	{
	}

	void Update ()
	{
		if (Input.GetMouseButtonDown (0)) {
			clickStart = clickEnd = Input.mousePosition;

			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit;
			if (Physics.Raycast (ray.origin, ray.direction, out hit)) {
				if (hit.collider.tag == "Ofuda") {
					if (ofudaController.Increment ())
						Destroy (hit.collider.gameObject);

					return;
				}
			} 
		}

		if (Input.GetMouseButton (0)) {
			// clickStart stays fixed at the press, so while a drag is held past the threshold,
			// another step starts each time moving clears.
			if (Mathf.Abs (clickStart.y - clickEnd.y) > Screen.width * 0.1f) {
				if (clickStart.y < clickEnd.y) {
					Move (0, 1);
				}
				if (clickStart.y > clickEnd.y) {
					Move (0, -1);
				}
			}

			if (Mathf.Abs (clickStart.x - clickEnd.x) > Screen.width * 0.2f) {
				if (clickStart.x < clickEnd.x) {
					Turn (90);
				}
				if (clickStart.x > clickEnd.x) {
					Turn (-90);
				}
			}
		
			clickEnd = Input.mousePosition;
		} 
	}

	void Move (int i, int j)
	{
		if (!moving) {
			moving = true;

			// 縦横移動量取得
			Vector3 vector = Vector3.zero;
			if (i < 0) {
				vector = Vector3.left;
			}
			if (i > 0) {
				vector = Vector3.right;
			}
			if (j < 0) {
				vector = Vector3.back;
			}
			if (j > 0) {
				vector = Vector3.forward;
			}
			
			moveTo = transform.position + transform.rotation * vector * 2.0f;
			
			float speed = 1.0f;
			if (i == 0) {
				speed = 0.5f;
			}
			iTween.MoveTo (gameObject, moveTo, speed);
			
			Invoke ("MoveReset", 0.5f);
		}			
	}

	void MoveReset ()
	{
		transform.position = moveTo;
		moving = false;
	}

	void Turn (int i)
	{
		if (!turning) {
			turning = true;
			
			// Be sure to round the value
			turnTo = new Vector3 (0, Mathf.Round ((transform.eulerAngles.y + i + 360.0f) % 360.0f), 0);
		
			iTween.RotateTo (gameObject, turnTo, 1.0f);
			
			Invoke ("TurnReset", 1.0f);
		}
	}
	
	void TurnReset ()
	{
		// Roundの吸収誤差を排除
		transform.eulerAngles = turnTo;
		turning = false;
	}
	
}
