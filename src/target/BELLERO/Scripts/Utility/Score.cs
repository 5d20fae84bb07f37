/*
 * Show tweens a value from 0 to the controller's timer over 0.5 s, and Convert draws each step as
 * digit sprites.
 */
using UnityEngine;

public class Score : MonoBehaviour
{		
		public Sprite[] numeric;
		public Sprite min;
		public Sprite sec;

		private GUIStyle scoreStyle;
		private float score;
		
		public void Show ()
		{
				Controller controller = GameObject.Find ("Controller").GetComponent<Controller> ();
				score = controller.timer;

				iTween.ValueTo (this.gameObject, iTween.Hash ("from", 0, "to", score, "time", 0.5f, "onupdate", "Convert"));
		}

		void Convert (float f)
		{
				int i = 0;
				float mod = 1000f;
				// There are six places, from thousands to hundredths, and each one is a child
				// named by mod's string, so 123.45 gives the digits 0, 1, 2, 3, 4, 5.
				for (int j = 0; j < 6; j++) {
						i = Mathf.FloorToInt (f / mod);
						this.transform.FindChild (mod.ToString ()).gameObject.GetComponent<UnityEngine.UI.Image> ().sprite = numeric [i];
						f -= mod * i;
						mod /= 10.0f;
				}
		}
}
