/*
 * Shows a five-slot vertical roll of field-name images centred on the controller's current stage,
 * and a row of achievement icons for that stage's stored time. Dragging slides and fades the roll,
 * and pressing clears the icons. On release, Reset restores every slot and rebuilds the icons.
 * Start must create the slots and find the Controller before calling Reset, which reads both.
 */
using UnityEngine;
using UnityEngine.UI;

public class FieldPicker : MonoBehaviour
{
		public GameObject canvas;
		public Storage storageController;

		public Sprite[] fieldNameSprites;
		public Sprite[] achievementSprites;
		public AudioClip achievementSE;

		public int[] timePartition;

		public int fieldCount;
		
		private float alphaStep = 0.5f;

		private int fieldRollCount = 5;
		private int fieldRollCenter = 2;
		
		private GameObject[] fieldNames;
		private GameObject[] achievements;

		private Vector3 clickStart, clickEnd;

		private Vector2 fieldNameBase;

		private float changeIntervalY;

		private Controller controller;

		void Start ()
		{
				// A drag is followed only until its total vertical travel reaches 30% of the
				// screen height, and after that the roll stays put until release.
				changeIntervalY = Screen.height * 0.3f;
				controller = GameObject.Find ("Controller").GetComponent<Controller> ();

				fieldNames = new GameObject[fieldRollCount];
				fieldNameBase = new Vector2 (600, 120);
				for (int i = 0; i < fieldRollCount; i++) {
						fieldNames [i] = new GameObject (string.Format ("FieldPicker_{0}", i));
						fieldNames [i].AddComponent<Image> ().rectTransform.sizeDelta = fieldNameBase;
						fieldNames [i].transform.SetParent (canvas.transform);
				}

				achievements = new GameObject[timePartition.Length];
	
				Reset ();
		}
	
		void Update ()
		{
				if (Input.GetMouseButtonDown (0)) {
						clickEnd = clickStart = Input.mousePosition;

						// 一度だけしか見られないので削除ボタンは無し
						for (int i = 0; i < achievements.Length; i++) {
								Destroy (achievements [i]);
						}
				}

				if (Input.GetMouseButton (0) && Mathf.Abs (clickStart.y - clickEnd.y) < changeIntervalY) {
						// diff is this frame's movement as a fraction of that limit: on a 1000 px
						// screen, 30 px gives diff 0.1, a 12.5 px shift and a 0.05 alpha change.
						float diff = (Input.mousePosition.y - clickEnd.y) / changeIntervalY;
						for (int i = 0; i < fieldRollCount; i++) {
								fieldNames [i].transform.Translate (0, diff * Screen.height / 8, 0);
				
								Color color = fieldNames [i].GetComponent<Image> ().color;

								// Slots below the centre brighten and those above it fade when
								// dragging up, and the reverse happens when dragging down, while
								// the centre slot fades either way.
								if (i < fieldRollCenter) {
										color.a += diff * alphaStep;
								} else if (i > fieldRollCenter) {
										color.a -= diff * alphaStep;
								} else {
										color.a -= Mathf.Abs (diff * alphaStep);
								}

								fieldNames [i].GetComponent<Image> ().color = color;
						}
			
						clickEnd = Input.mousePosition;
				} 
		
				if (Input.GetMouseButtonUp (0)) {
						Reset ();
				}

				// 拡大
				for (int i = 0; i < fieldRollCount; i++) {
					// The size factor is (H - 4d)/H: at mid-screen a slot is the full 600x120, one
					// slot (H/8) away it halves to 300x60, and at H/4 it shrinks to zero.
					float distance = Mathf.Abs (Screen.height / 2 - fieldNames [i].transform.position.y);
						float width = fieldNameBase.x * (Screen.height - distance * 4) / Screen.height;
						float height = fieldNameBase.y * (Screen.height - distance * 4) / Screen.height;

						fieldNames [i].GetComponent<Image> ().rectTransform.sizeDelta = new Vector2 (width, height);
						fieldNames [i].transform.localScale = Vector3.one;
				}
		}
	
		private void Reset ()
		{
				for (int i = 0; i < fieldRollCount; i++) {
						// Adding fieldCount keeps the index non-negative for the slots below the
						// centre: with 3 fields and stage 0, slots 0 to 4 show fields 1, 2, 0, 1,
						// 2.
						int showFieldNum = (fieldCount + controller.stageNum + i - fieldRollCenter) % fieldCount;
						fieldNames [i].transform.position = new Vector2 (Screen.width / 2, Screen.height / 8 * (i + fieldRollCenter));
						fieldNames [i].GetComponent<Image> ().sprite = fieldNameSprites [showFieldNum];
						// Alpha runs 0, 0.5, 1, 0.5, 0 across slots 0 to 4, and y runs from 2H/8
						// to 6H/8, which puts slot 2 at mid-screen.
						fieldNames [i].GetComponent<Image> ().color = new Color (255, 255, 255, alphaStep * (fieldRollCenter - Mathf.Abs (fieldRollCenter - i)));
				}

				SetAchievements ();
		}

		private void SetAchievements ()
		{
		float time = storageController.GetTime (controller.stageNum);

		for (int i = 0; i < timePartition.Length; i++) {
			Destroy (achievements [i]);
			achievements [i] = new GameObject ("achievement");
			achievements [i].transform.SetParent (canvas.transform);
			achievements [i].transform.localScale = Vector3.one;
			achievements [i].transform.position = new Vector2 (Screen.width * 0.05f * (i - 2) + Screen.width * 0.5f, Screen.height * 0.44f);
			achievements [i].transform.SetAsFirstSibling ();
			Image image = achievements [i].AddComponent<Image> ();
			image.rectTransform.sizeDelta = new Vector2 (50, 50);
				
			// A reached partition shows sprite 1, and the icon also animates only on an exact
			// match with the stored time when CheckMaxTimeTemp returns true for this stage.
			if (time == timePartition [i]) {
				image.sprite = achievementSprites [1];
				if (storageController.CheckMaxTimeTemp (controller.stageNum)) {
					AnimateAchievement (achievements [i]);
				}
			} else if (time > timePartition [i]) {
				image.sprite = achievementSprites [1];
			} else {
				image.sprite = achievementSprites [0];
			}
		}
		}
		
		private void AnimateAchievement (GameObject achievement)
		{
				Vector3 point = achievement.transform.position;
				// The icon starts five times larger and lower on screen, then after 0.5 s returns
				// to its slot over 1 s and pulses once, and its sound plays at 1 s.
				achievement.transform.position = new Vector2 (Screen.width * 0.5f, Screen.height * 0.3f);
				iTween.MoveTo (achievement, iTween.Hash ("x", point.x, "y", point.y, "z", point.z, "delay", 0.5f, "time", 1));
				
				achievement.transform.localScale = Vector3.one * 5;
				iTween.ScaleTo (achievement, iTween.Hash ("x", 1, "y", 1, "z", 1, "delay", 0.5f, "time", 1));
				iTween.ScaleTo (achievement, iTween.Hash ("x", 1.5f, "y", 1.5f, "z", 1.5f, "delay", 1.1f, "time", 0.2f));
				iTween.ScaleTo (achievement, iTween.Hash ("x", 1, "y", 1, "z", 1, "delay", 1.3f, "time", 0.2f));
					
				Invoke ("PlayAchievementSE", 1f);
		}

		private void PlayAchievementSE ()
		{
				controller.PlaySE (achievementSE);
		}
	
		public void Close ()
		{
				for (int i = 0; i < fieldRollCount; i++) {
						Destroy (fieldNames [i]);
				}
				for (int i = 0; i < achievements.Length; i++) {
						Destroy (achievements [i]);
				}
				Destroy (this);
		}
}
