/*
 * On start, grows the object to 1.3 scale over one second and vibrates for half a second; any
 * click or tap hides it.
 */
using UnityEngine;

public class Panic : MonoBehaviour
{
		void Start ()
		{
				iTween.ScaleTo (this.gameObject, iTween.Hash ("x", 1.3f, "y", 1.3f, "time", 1f));
				this.gameObject.AddComponent<Vibration> ().timer = 0.5f;
		}
		
		void Update ()
		{
				if (Input.GetMouseButtonDown (0)) {
						this.gameObject.SetActive (false);
				}
		}
}
