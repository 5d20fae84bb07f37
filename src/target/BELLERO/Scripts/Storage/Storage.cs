/*
 * Keeps play statistics in PlayerPrefs: boot and play counts, wins, losses, stage progress, and
 * each stage's best time and kill count, plus running totals. Per-stage keys are built by putting
 * a stage number into a key template. Each Save method writes its changes to disk with
 * PlayerPrefs.Save. The getters read PlayerPrefs directly, so a key that was never written reads
 * as 0.
 */
using UnityEngine;

public class Storage : MonoBehaviour
{
		/// <summary>
		/// Progress stops advancing for stages at or beyond this number; clearing such a stage
		/// still counts the win.
		/// </summary>
		public int lastStageNum;
		/// <summary>
		/// Target times that GetTargetTime scans in array order.
		/// </summary>
		public int[] timePartition;

		private string BootCount = "BootCount";
		private string PlayCount = "PlayCount";
		private string PlayCountField = "PlayCountField_{0}";
		private string WinCount = "WinCount";
		private string LoseCount = "LoseCount";
		private string Progress = "Progress";
		private string MaxTime = "MaxTime_{0}";
		private string MaxKill = "MaxKill_{0}";
		private string TotalTime = "TotalTime";
		private string TotalKill = "TotalKill";
		private string UseLogin = "UseLogin";
		private string MaxTimeTemp = "MaxTimeTemp_{0}";

		public void SaveByBoot ()
		{
				AddInt (BootCount, 1);
				PlayerPrefs.Save ();
		}

		public void SaveByPlay (int stageNum)
		{
				AddInt (PlayCount, 1);
				AddInt (string.Format (PlayCountField, stageNum), 1);
				PlayerPrefs.Save ();
		}

		public void SaveByResult (bool isClear, float time, int killCount, int stageNum = 0)
		{
				// Progress holds the next unlocked stage and only moves forward. With Progress at
				// 1, clearing stage 1 sets it to 2, while clearing stage 0 leaves it at 1.
				if (isClear) {
						if (stageNum < lastStageNum) {
								if (!PlayerPrefs.HasKey (Progress) || PlayerPrefs.GetInt (Progress) <= stageNum) {
										PlayerPrefs.SetInt (Progress, stageNum + 1);
								}
						}
						AddInt (WinCount, 1);
				} else {
						AddInt (LoseCount, 1);
				}

				// Best time and best kill count are kept per stage whether the stage was cleared
				// or lost.
				string maxTime = string.Format (MaxTime, stageNum);
				if (!PlayerPrefs.HasKey (maxTime) || PlayerPrefs.GetFloat (maxTime) < time) {
						PlayerPrefs.SetFloat (maxTime, time);
				}
				AddFloat (TotalTime, time);

				string maxKill = string.Format (MaxKill, stageNum);
				if (!PlayerPrefs.HasKey (maxKill) || PlayerPrefs.GetInt (maxKill) < killCount) {
						PlayerPrefs.SetInt (maxKill, killCount);
				}
				AddInt (TotalKill, killCount);

				PlayerPrefs.Save ();
		}

		/// <summary>
		/// Logs the per-stage keys for stages 0, 1 and 2 only.
		/// </summary>
		public void DumpAll ()
		{
				Debug.Log ("BootCount " + PlayerPrefs.GetInt (BootCount));
				Debug.Log ("PlayCount " + PlayerPrefs.GetInt (PlayCount));
				Debug.Log ("PlayCountField_0 " + PlayerPrefs.GetInt ("PlayCountField_0"));
				Debug.Log ("PlayCountField_1 " + PlayerPrefs.GetInt ("PlayCountField_1"));
				Debug.Log ("PlayCountField_2 " + PlayerPrefs.GetInt ("PlayCountField_2"));
				Debug.Log ("WinCount " + PlayerPrefs.GetInt (WinCount));
				Debug.Log ("LoseCount " + PlayerPrefs.GetInt (LoseCount));
				Debug.Log ("Progress " + PlayerPrefs.GetInt (Progress));
				Debug.Log ("MaxTime_0 " + PlayerPrefs.GetFloat ("MaxTime_0"));
				Debug.Log ("MaxTime_1 " + PlayerPrefs.GetFloat ("MaxTime_1"));
				Debug.Log ("MaxTime_2 " + PlayerPrefs.GetFloat ("MaxTime_2"));
				Debug.Log ("TotalTime " + PlayerPrefs.GetFloat (TotalTime));
				Debug.Log ("MaxKill_0 " + PlayerPrefs.GetInt ("MaxKill_0"));
				Debug.Log ("MaxKill_1 " + PlayerPrefs.GetInt ("MaxKill_1"));
				Debug.Log ("MaxKill_2 " + PlayerPrefs.GetInt ("MaxKill_2"));
				Debug.Log ("TotalKill " + PlayerPrefs.GetInt (TotalKill));
		}
	
		public bool GetUseLogin ()
		{
				return PlayerPrefs.GetInt (UseLogin) > 0;
		}

		public void SetUseLogin (bool setting)
		{
				// Stored as 1 or 0 without calling PlayerPrefs.Save, unlike the Save methods.
				int val = setting ? 1 : 0;
				PlayerPrefs.SetInt (UseLogin, val);
		}

		public int GetPlayCount ()
		{
				return PlayerPrefs.GetInt (PlayCount);
		}

		public int GetWinCount ()
		{
				return PlayerPrefs.GetInt (WinCount);
		}

		public int GetLoseCount ()
		{
				return PlayerPrefs.GetInt (LoseCount);
		}

		public int GetKill (int stageNum)
		{
				return PlayerPrefs.GetInt (string.Format (MaxKill, stageNum));
		}

		public int GetTotalKill ()
		{
				return PlayerPrefs.GetInt (TotalKill);
		}

		public int GetProgress ()
		{
				return PlayerPrefs.GetInt (Progress);
		}

		public float GetTime (int stageNum)
		{
				return PlayerPrefs.GetFloat (string.Format (MaxTime, stageNum));
		}

		/// <summary>
		/// Returns the first timePartition entry greater than the stage's best time, or the last
		/// entry when none is. With {30, 45, 60}, a best of 40 gives 45 and a best of 70 gives 60.
		/// </summary>
		public float GetTargetTime (int stageNum)
		{
				float myTime = GetTime (stageNum);
				foreach (int target in timePartition) {
						if (target > myTime) {
								return target;
						}
				}
				return timePartition [timePartition.Length - 1];
		}

		/// <summary>
		/// Compares the stage's best time with a separate snapshot key and copies the best time
		/// over when it is higher. It returns true once per new best, then false on later calls
		/// until the best rises again.
		/// </summary>
		public bool CheckMaxTimeTemp (int stageNum)
		{
				float time = GetTime (stageNum);
				float temp = PlayerPrefs.GetFloat (string.Format (MaxTimeTemp, stageNum));
				if (time > temp) {
						PlayerPrefs.SetFloat (string.Format (MaxTimeTemp, stageNum), time);
						return true;
				}
				return false;
		}
		
		/// <summary>
		/// Adds to an integer key, starting from val when the key is absent.
		/// </summary>
		private void AddInt (string key, int val)
		{
				if (PlayerPrefs.HasKey (key)) {
						PlayerPrefs.SetInt (key, PlayerPrefs.GetInt (key) + val);
				} else {
						PlayerPrefs.SetInt (key, val);
				}
		}
		
		private void AddFloat (string key, float val)
		{
				if (PlayerPrefs.HasKey (key)) {
						PlayerPrefs.SetFloat (key, PlayerPrefs.GetFloat (key) + val);
				} else {
						PlayerPrefs.SetFloat (key, val);
				}
		}
}
