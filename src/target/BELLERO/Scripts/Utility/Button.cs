/*
 * Action is the click handler: it hides the banner, plays the click sound and runs ActionEvent 0.5
 * s later. ActionEvent builds a share message, naming the stage and the controller's timer when
 * the stage is cleared. It then dispatches on type to the share sheet, a Twitter intent, a LINE
 * URL or controller Reset, and Back or any unlisted type loads the Load scene.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class Button : MonoBehaviour
{
		public AudioClip clickSE;

		public enum ButtonType : int
		{
				Back,
				Retry,
				Feed,
				Tweet,
				Line
		}

		public ButtonType type;

		public void Action ()
		{
				// リザルトがクリック音を消すと怒られるので・・
				Controller controller = GameObject.Find ("Controller").GetComponent<Controller> ();
				GameObject.Find ("Controller").GetComponent<AdManager> ().HideBannerAd ();
				controller.PlaySE (clickSE);

				Invoke ("ActionEvent", 0.5f);
		}
		
		private void ActionEvent ()
		{
				Controller controller = GameObject.Find ("Controller").GetComponent<Controller> ();
				string message = " http://link.example/a http://link.example/b #アプリ #ゲーム #心霊交差点";
				if (controller.isClear) {
						string field = "オフィス";
						// Only stages 1 and 2 get their own names, and any other stage number
						// keeps the default.
						if (controller.stageNum == 1) {
								field = "トンネル";
						} else if (controller.stageNum == 2) {
								field = "墓場";
						}
						message = string.Format ("お手軽なのに超リアルな心霊ゲーム！「心霊交差点」{0}で{1}秒逃げ切った！", field, controller.timer) + message;
				} else {
						message = "お手軽なのに超リアルな心霊ゲーム！「心霊交差点」をプレイしたよ！" + message;
				}
		
				switch (type) {
				case ButtonType.Feed:
						SocialConnector.Share (message, string.Empty);
						break;
				case ButtonType.Tweet:
						// EscapeURL percent-encodes the message so it can be passed in the query
						// string.
						Application.OpenURL ("http://twitter.com/intent/tweet?text=" + WWW.EscapeURL (message));
						break;
				case ButtonType.Line:
						Application.OpenURL ("http://line.me/R/msg/text/?" + WWW.EscapeURL (message));
						break;
				case ButtonType.Retry:
						controller.Reset ();
						break;
				default:
						Application.LoadLevel ("Load");
						break;
				}
		}
}
