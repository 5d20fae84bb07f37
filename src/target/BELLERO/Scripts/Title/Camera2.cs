/*
 * Spins the object 0.1 degrees per frame about its y axis.
 */
using UnityEngine;

public class Camera2 : MonoBehaviour
{
		
	void Update ()
	{
		gameObject.transform.Rotate (0, 0.1f, 0);
	}
}
