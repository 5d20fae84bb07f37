/*
 * Checks how a round ends by booting fresh saved values, replaying typed input lines and reading
 * back console output, PlayerPrefs and scene objects. A clear comes either from Survive playing
 * for real or from Clear pushing the controller timer to just under the 30-second target; a loss
 * comes from letting a ghost reach the player. After each ending the tests follow the timed run of
 * info sprite, score, panel, result and ads. They then check the result buttons for sharing, retry
 * and back, and the achievement reports sent when a login is stored.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game;

public class EndTests
{

  // A round on the field that the progress opens, played to the clear with the clock moved on.
  static string Clear(int progress, params (string key, float value)[] saved) {
    // Endless is false, so Begin shows the tutorial only when progress is 0.
    Round.Start(progress, false, saved);
    // At 29.5 only half a second of the 30-second target is left, so the centre tap and the 0.6 s
    // wait carry the round past the clear.
    Round.Controller.timer = 29.5f;
    return Game.Play("tap 360 640\nwait 0.6");
  }

  [Fact]
  public void SurvivingToTheTargetClearsSavesAndShowsScoreThenResult() {
    // Endless ofuda keeps Survive supplied for 35 s, which is more than the 30 s needed, so the
    // loop stops early once the status leaves Start.
    string output = Round.Start(0, true, ("PlayCount", 2)) + Round.Survive(35);
    // Splitting on the marker gives one more piece than matches, so three kill sounds give four
    // pieces and a count of 3.
    int kills = output.Split("Sound: kill").Length - 1;
    Assert.Equal(Controller.GameStatus.GameClear, Round.Controller.gameStatus);
    // The timer holds at exactly the target, not at the later moment Survive stopped.
    Assert.Equal(30, Round.Controller.timer);
    Assert.Contains("Flurry: step_win", output);
    Assert.Contains("Sound: clear", output);
    // Storage began empty, so progress moves from 0 to 1 and each best and total equals this
    // single round.
    Assert.Equal(1, PlayerPrefs.GetInt("Progress"));
    Assert.Equal(1, PlayerPrefs.GetInt("WinCount"));
    Assert.Equal(30, PlayerPrefs.GetFloat("MaxTime_0"));
    Assert.Equal(30, PlayerPrefs.GetFloat("TotalTime"));
    Assert.Equal(kills, PlayerPrefs.GetInt("MaxKill_0"));
    Assert.Equal(kills, PlayerPrefs.GetInt("TotalKill"));
    Game.Play("wait 0.2");
    Assert.Empty(GameObject.FindGameObjectsWithTag("Enemy"));
    // By 0.2 s after the clear every enemy is gone and the info shows the clear sprite, but the
    // panel comes only later.
    Assert.Equal("clear", Sprite("Canvas/Info"));
    Assert.False(Active("Canvas/Panel"));
    Game.Play("wait 1.6");
    Assert.True(Active("Canvas/Panel"));
    // Each place value names a digit sprite, so 30.00 seconds reads 0, 0, 3, 0, 0, 0 from
    // thousands down to hundredths.
    Assert.Equal(new[] { "0", "0", "3", "0", "0", "0" }, new[] { "1000", "100", "10", "1", "0.1", "0.01" }.Select(d => Sprite("Canvas/Score/" + d)));
    Assert.False(Active("Canvas/Result"));
    // The result screen and both ads come about 4 s after the clear, well after the score.
    output = Game.Play("wait 2.5");
    Assert.True(Active("Canvas/Result"));
    Assert.Contains("Ad: banner shown", output);
    Assert.Contains("Ad: interstitial shown", output);
    Assert.Equal(2, Game.Find("Player/Spotlight").light.intensity);
  }

  [Fact]
  public void AfterAClearRetryShowsTheNewMedalAndTheNextField() {
    // Clearing field 0 unlocks field 1, which is why one down swipe after retry reaches Field_1.
    Clear(0);
    string output = Game.Play("wait 4\nclick Retry\nwait 2");
    Assert.Contains("Sound: achievement", output);
    // Engine.All(true) includes inactive objects, and exactly one achievement image shows the
    // earned medal.
    Assert.Single(Engine.All(true), o => o.name == "achievement" && o.GetComponent<Image>().sprite.name == "medal");
    Select.Swipes("d");
    Assert.True(Active("Fields/Field_1"));
  }

  [Fact]
  public void ThePanelOfAClearShowsTheTrueResultAndOfAGameOverNothing() {
    // Clearing the tunnel (progress 1) and then clicking the panel brings in a blocker, tilts the
    // player to 40° and sets the info to mail.
    Clear(1);
    string output = Game.Play("wait 1\nclick Panel\nwait 1");
    Assert.Contains("Sound: block on Blocker(Clone)", output);
    Assert.Equal(40, Round.Player.eulerAngles.x, 1);
    Assert.Equal("mail", Sprite("Canvas/Info"));
    Image blocker = Game.Find("Canvas/Blocker(Clone)/Image").GetComponent<Image>();
    Game.Play("wait 2.4");
    // The blocker image stays opaque for about 2.4 s and is transparent 0.5 s later, leaving the
    // tap guide on the result.
    Assert.Equal(1, blocker.color.a);
    Game.Play("wait 0.5");
    Assert.Equal(0, blocker.color.a);
    Assert.Equal("tap", Sprite("Canvas/Result/Guide"));

    // A fresh tunnel round left alone is lost within 11 s, and its panel click brings no blocker.
    Round.Start(1);
    Assert.DoesNotContain("Sound: block", Game.Play("wait 11\nclick Panel\nwait 1"));
  }

  [Fact]
  public void AGhostThatReachesThePlayerEndsTheRound() {
    Round.Start(1);
    // The centre tap banishes the first ghost, and the three taps at 100,100 after about 9.6 s
    // clear the tunnel blocker, so the next ghost is the one that reaches the player.
    Game.Play("tap 360 640\nwait 9.6\ntap 100 100\nwait 0.2\ntap 100 100\nwait 0.2\ntap 100 100");
    string output = "";
    while (Round.Controller.gameStatus == Controller.GameStatus.Start) output += Game.Play("wait 0.1");
    Assert.Contains("Flurry: step_lose", output);
    Assert.Equal(1, PlayerPrefs.GetInt("LoseCount"));
    Assert.Equal(Round.Controller.timer, PlayerPrefs.GetFloat("MaxTime_1"));
    GameObject ghost = GameObject.FindGameObjectsWithTag("Enemy").Single();
    // Keeps the ghost's bearing from the origin, so the player can later be checked to have turned
    // to face it.
    float side = Quaternion.LookRotation(ghost.transform.position).eulerAngles.y;
    // The scream sounds between 0.8 and 1.1 s after the loss, once the ghost is within 0.1 of the
    // player.
    Assert.DoesNotContain("Sound: scream", Game.Play("wait 0.8"));
    Assert.True(ghost.transform.position.magnitude < 0.1f);
    Assert.Contains("Sound: scream", Game.Play("wait 0.3"));
    Assert.False(Active("Canvas/Blood2"));
    Game.Play("wait 0.5");
    Assert.True(Active("Canvas/Blood1") && Active("Canvas/Blood2") && Camera.main.GetComponent<BlurController>());
    Game.Play("wait 0.5");
    Assert.Equal("gameOver", Sprite("Canvas/Info"));
    Assert.True(Active("Canvas/Score"));
    Assert.False(Active("Canvas/Result"));
    Game.Play("wait 2");
    Assert.True(Active("Canvas/Result"));
    // Rounded to whole degrees, the player's yaw ends equal to the ghost's recorded bearing.
    Assert.Equal(0, Mathf.DeltaAngle(side, Round.Player.eulerAngles.y), 0);
  }

  [Fact]
  public void ResultButtonsShareTheFieldAndSecondsAfterAClearAndRetry() {
    Clear(1);
    // Tweet at once hides the banner and clicks, but the URL opens only after a further delay.
    string output = Game.Play("wait 4\nclick Tweet\nwait 0.4");
    Assert.Contains("Ad: banner hidden", output);
    Assert.Contains("Sound: click", output);
    Assert.DoesNotContain("OpenURL", output);
    string message = "お手軽なのに超リアルな心霊ゲーム！「心霊交差点」トンネルで30秒逃げ切った！ http://link.example/a http://link.example/b #アプリ #ゲーム #心霊交差点";
    Assert.Contains("Application.OpenURL: http://twitter.com/intent/tweet?text=" + WWW.EscapeURL(message), Game.Play("wait 0.2"));
    Assert.Contains("SocialConnector.Share: " + message, Game.Play("click Feed\nwait 0.6"));
    // Retry destroys the interstitial, returns to Select, removes leftover ofuda and enemies, adds
    // a FieldPicker and hides the result.
    Assert.Contains("Ad: interstitial destroyed", Game.Play("click Retry\nwait 1.5"));
    Assert.Equal(Controller.GameStatus.Select, Round.Controller.gameStatus);
    Assert.Empty(GameObject.FindGameObjectsWithTag("Ofuda"));
    Assert.Empty(GameObject.FindGameObjectsWithTag("Enemy"));
    Assert.True(Round.Controller.GetComponent<FieldPicker>());
    Assert.False(Active("Canvas/Result"));
    // The banner is destroyed only once the next round has begun and run on.
    Assert.Contains("Ad: banner destroyed", Round.Begin(false) + Game.Play("wait 13"));
  }

  [Fact]
  public void AfterAGameOverLineSendsThePlainMessageAndBackOpensTheTitle() {
    Round.Start(1);
    string message = "お手軽なのに超リアルな心霊ゲーム！「心霊交差点」をプレイしたよ！ http://link.example/a http://link.example/b #アプリ #ゲーム #心霊交差点";
    // After a game over the plain message is used, without the clear wording from the previous
    // test.
    Assert.Contains("Application.OpenURL: http://line.me/R/msg/text/?" + WWW.EscapeURL(message), Game.Play("wait 13\nclick Line\nwait 0.6"));
    Game.Play("click Back\nwait 0.6");
    Assert.Equal("Load", Application.loadedLevelName);
  }

  [Fact]
  public void SignedInEachRoundReportsWhatStorageHasEarnedAndSignedOutNothing() {
    // With UseLogin stored, each round reports three achievement values worked out from storage,
    // here with LoseCount 2.
    Round.Start(1, false, ("UseLogin", 1), ("LoseCount", 2));
    string[] reports = Game.Play("wait 9").Split('\n').Where(l => l.StartsWith("Social: ReportProgress")).ToArray();
    Assert.Equal(new[] { "Social: ReportProgress ACHIEVEMENT_ID_02 0", "Social: ReportProgress ACHIEVEMENT_ID_00 100", "Social: ReportProgress ACHIEVEMENT_ID_06 100" }, reports);

    Round.Start(1, false, ("LoseCount", 2));
    Assert.DoesNotContain("ReportProgress", Game.Play("wait 9"));
  }
}
