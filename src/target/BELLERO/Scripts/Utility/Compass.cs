/*
 * Rotates this object about z to match the player's heading around the y axis.
 */
using UnityEngine;

public class Compass : MonoBehaviour
{
		public GameObject player;
		
		void Update ()
		{
				transform.rotation = Quaternion.Euler (0, 0, player.transform.eulerAngles.y);
		}
}
