/*
 * Shows one camera object at a time from the cameras array, moving to the next every two seconds
 * and wrapping back to the first.
 */
using UnityEngine;

public class CameraSwitcher : MonoBehaviour
{
	public GameObject[] cameras;
	private int cameraNum;
	private float timer; 
	private float changeTime = 2.0f;

	void Start ()
	{
		cameraNum = 0;
		timer = changeTime;
		Switch ();
	}	
	
	void Update ()
	{
		timer -= Time.deltaTime;
		if (timer < 0) {
			timer = changeTime;
			// With three cameras the index runs 0, 1, 2, 0; time left over past zero is dropped
			// when the timer resets.
			cameraNum = ++cameraNum % cameras.Length;
			Switch ();
		}
	}

	void Switch ()
	{
		for (int i = 0; i < cameras.Length; i++) {
			cameras [i].SetActive (false);
		}
		cameras [cameraNum].SetActive (true);
	}
}
