/*
 * Vibrates the handheld device every frame until the timer drops below zero, then removes only
 * this component.
 */
using UnityEngine;

public class Vibration : MonoBehaviour
{
		public float timer = 0.5f;

		void Update ()
		{
				this.timer -= Time.deltaTime;
				Handheld.Vibrate ();
				if (this.timer < 0) {
						Destroy (this);
				}
		}
}
