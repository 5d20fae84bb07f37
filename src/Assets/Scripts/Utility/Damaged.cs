/*
 * Makes the attached UI Image pulse by moving its alpha 0.02 per frame between 0 and 0.5,
 * reversing direction once a bound is reached or passed.
 */
using UnityEngine;
using UnityEngine.UI;

public class Damaged : MonoBehaviour
{
		private float [] targetAlpha = {
				0f,
				0.5f
		};
		private float diff = 0.02f;
	
	
		void Update ()
		{
				Color color = transform.GetComponent<Image> ().color;
				color.a += diff;
				transform.GetComponent<Image> ().color = color;

				if (diff < 0f && transform.GetComponent<Image> ().color.a <= targetAlpha [0] ||
						diff > 0f && transform.GetComponent<Image> ().color.a >= targetAlpha [1]) {
						diff *= -1;
				}
		}
}
