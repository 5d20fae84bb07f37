/*
 * Moves the object back along z by 0.002 each frame and wraps it from below 0 to 3.
 */
using UnityEngine;

public class Camera1 : MonoBehaviour
{
	
	void Update ()
	{
		Vector3 position = transform.position;
		position.z -= 0.002f;

		if (position.z < 0) {
			position.z = 3f;
		}

		transform.position = position;
	}
}
