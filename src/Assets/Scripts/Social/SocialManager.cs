/*
 * Connects the game to Google Play Games: it signs in the local user, reads saved statistics from
 * the Storage component, and reports each achievement whose condition is met. The startup login
 * and the achievement screen share the login and lock flags, so only one authentication runs at a
 * time. Achievements are reported only after a successful login. Each login result is written back
 * to Storage, and that stored value decides whether the next startup signs in on its own.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

public class SocialManager : MonoBehaviour
{
		public Storage storageController;

		private bool isLogin = false;
		/// <summary>
		/// True while an authentication request is pending; ShowAchievements ignores calls while it
		/// is set.
		/// </summary>
		private bool isLock = false;

		private string[] achievementIds = {
			"ACHIEVEMENT_ID_00",
			"ACHIEVEMENT_ID_01",
			"ACHIEVEMENT_ID_02",
			"ACHIEVEMENT_ID_03",
			"ACHIEVEMENT_ID_04",
			"ACHIEVEMENT_ID_05",
			"ACHIEVEMENT_ID_06",
			"ACHIEVEMENT_ID_07",
			"ACHIEVEMENT_ID_08",
			"ACHIEVEMENT_ID_09",
			"ACHIEVEMENT_ID_10",
			"ACHIEVEMENT_ID_11",
			"ACHIEVEMENT_ID_12",
			"ACHIEVEMENT_ID_13",
			"ACHIEVEMENT_ID_14"
		};

		void Start ()
		{
				// Auto-login runs only when the stored flag is set. The flag reads false when it
				// was never saved, so a first run does not sign in until ShowAchievements is used,
				// and a failed login clears the flag again.
				if (storageController.GetUseLogin ()) {
						isLock = true;
						PlayGamesPlatform.Activate ();
						Social.localUser.Authenticate ((bool success) => {
								isLogin = success;
								isLock = false;
								storageController.SetUseLogin (success);
						});
				} 
		}

		public void ShowAchievements ()
		{
				if (isLock)
						return;

				isLock = true;
				PlayGamesPlatform.Activate ();
				Social.localUser.Authenticate ((bool success) => {
						isLogin = success;
						isLock = false;
						storageController.SetUseLogin (success);
						if (success) {
								CheckAchievements ();
								// The UI opens half a second after the progress reports are sent.
								// Invoke finds the method by its name, so renaming Show breaks
								// this call.
								Invoke ("Show", 0.5f);
						}
				});
		}

		private void Show ()
		{
				Social.ShowAchievementsUI ();
		}
	
		public void ResetAchievements ()
		{
		}

		/** 実績チェック
		 * 
		 */
		public void CheckAchievements ()
		{
				if (!isLogin)
						return;
			
				// Indices are checked in ascending order, so a 0% report that Check sends for a
				// higher index goes out before that index is itself checked in the same pass.
				for (int i = 0; i < achievementIds.Length; i++) {
						if (Check (i)) {
								Social.ReportProgress (achievementIds [i], 100.0, (bool success) => {
								}); 
						}
				}
		}
		
		/// <summary>
		/// Returns whether the achievement at this index is earned, judged from Storage values:
		/// stage progress, best time per stage, loss, win and total kill counts. Cases 0, 1, 9 and
		/// 11 also report 0% progress for later indices. Any index outside 0 to 14 returns false.
		/// </summary>
		private bool Check (int id)
		{
				switch (id) {
				case 0:
						if (storageController.GetProgress () > 0) {
								Social.ReportProgress (achievementIds [2], 0.0, (bool success) => {
								}); 
								return true;
						}
						break;
				case 1:
						if (storageController.GetProgress () > 1) {
								Social.ReportProgress (achievementIds [3], 0.0, (bool success) => {
								});
								Social.ReportProgress (achievementIds [4], 0.0, (bool success) => {
								});
								return true;
						}
						break;
				case 2:
						if (storageController.GetTime (0) >= 40.0f) {
								return true;
						}
						break;
				case 3:
						if (storageController.GetTime (1) >= 45.0f) {
								return true;
						}
						break;
				case 4:
						if (storageController.GetTime (2) >= 50.0f) {
								return true;
						}
						break;
				case 5:
						if (storageController.GetTime (0) >= 60.0f && storageController.GetTime (1) >= 60.0f && storageController.GetTime (2) >= 60.0f) {
								return true;
						}
						break;
				case 6:
						if (storageController.GetLoseCount () >= 3) {
								return true;
						}
						break;
				case 7:
						if (storageController.GetLoseCount () >= 10) {
								return true;
						}
						break;
				case 8:
						if (storageController.GetLoseCount () >= 25) {
								return true;
						}
						break;
				case 9:
						if (storageController.GetTotalKill () >= 30) {
								Social.ReportProgress (achievementIds [10], 0.0, (bool success) => {
								});
								return true;
						}
						break;
				case 10:
						if (storageController.GetTotalKill () >= 100) {
								return true;
						}
						break;
				case 11:
						if (storageController.GetWinCount () >= 3) {
								Social.ReportProgress (achievementIds [12], 0.0, (bool success) => {
								});
								Social.ReportProgress (achievementIds [13], 0.0, (bool success) => {
								});
								return true;
						}
						break;
				case 12:
						if (storageController.GetWinCount () >= 10) {
								return true;
						}
						break;
				case 13:
						if (storageController.GetWinCount () >= 25) {
								return true;
						}
						break;
				case 14:
						// Met when any one of stages 0, 1 or 2 has a best kill count of 44 or
						// more.
						if (storageController.GetKill (0) >= 44 || storageController.GetKill (1) >= 44 || storageController.GetKill (2) >= 44) {
								return true;
						}
						break;
				default:
						return false;
				}
				return false;
		}
}
