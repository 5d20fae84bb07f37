/*
 * Plays the title scene through Game's scripted commands and checks the scene objects, PlayerPrefs
 * and printed output. The tests cover the fade-in and camera switch, Start loading Main on the
 * saved field, and achievement sign-in and reports. They also cover a second click being ignored
 * and the command help for malformed lines. Each test calls Game.Boot before playing.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game;

public class TitleTests
{

  [Fact]
  public void TheTitleFadesInWithOneFlurryAndTheCamerasTakeTurns() {
    Game.Boot();
    Game.Play("wait 1");
    Assert.True(Active("Canvas/Background") && Active("Canvas/Logo") && Active("Canvas/ButtonStart") && Active("Canvas/ButtonAchievement"));
    Assert.False(Active("Canvas/Loading"));
    Assert.InRange(Game.Find("Canvas/Logo").GetComponent<Image>().color.a, 0.1f, 0.9f);
    Assert.NotEqual(new Vector3(360, 400), Game.Find("Canvas/ButtonStart").transform.position);
    Assert.True(Active("TitleCamera1") && !Active("TitleCamera2"));
    Game.Play("wait 2.5");
    Assert.True(!Active("TitleCamera1") && Active("TitleCamera2"));
    Assert.Equal(1, Game.Find("Canvas/ButtonStart").GetComponent<Image>().color.a);
    Assert.Equal(new Vector3(360, 400), Game.Find("Canvas/ButtonStart").transform.position);
    // Exactly one untagged object named Flurry may exist once the fade-in is done.
    Assert.Single(GameObject.FindGameObjectsWithTag("Untagged"), o => o.name == "Flurry");
  }

  [Fact]
  public void StartOpensMainOnTheSavedField() {
    // With the argument 1, the test expects Field_1 to be the only field shown in Main.
    Game.Boot(1);
    Game.Play("wait 3");
    string output = Game.Play("click ButtonStart");
    Assert.Contains("Sound: select on SoundEffect", output);
    Assert.True(Active("Canvas/Tapped"));
    Game.Play("wait 0.3");
    Assert.True(Active("Canvas/Loading") && !Active("Canvas/Logo"));
    output = Game.Play("wait 2");
    Assert.Equal("Main", Application.loadedLevelName);
    Assert.Equal(1, PlayerPrefs.GetInt("BootCount"));
    Assert.True(Active("Fields/Field_1") && !Active("Fields/Field_0") && !Active("Fields/Field_2"));
    Assert.Contains("Flurry: step_select", output);
    Assert.Equal("tunnel", Game.Find("Canvas/FieldPicker_2").GetComponent<Image>().sprite.name);
    Assert.Equal(Controller.GameStatus.Select, Game.Find("Controller").GetComponent<Controller>().gameStatus);
  }

  [Fact]
  public void AchievementsSignInReportWhatIsEarnedAndSignInByThemselvesNextTime() {
    // Three saved wins are expected to report ACHIEVEMENT_ID_11 at 100, while ACHIEVEMENT_ID_01 is
    // not reported at 100.
    Game.Boot(1, ("WinCount", 3));
    string output = Game.Play("wait 3\nclick ButtonAchievement\nwait 1.5");
    Assert.Contains("Social: signed in", output);
    Assert.Contains("Social: ReportProgress ACHIEVEMENT_ID_00 100", output);
    Assert.Contains("Social: ReportProgress ACHIEVEMENT_ID_11 100", output);
    Assert.DoesNotContain("ACHIEVEMENT_ID_01 100", output);
    Assert.Contains("Social: achievements\n  ACHIEVEMENT_ID_00 100%", output);
    Assert.Equal(1, PlayerPrefs.GetInt("UseLogin"));

    // UseLogin is now 1, so a fresh Host.Start should sign in without any click.
    Host.Start();
    Assert.Contains("Social: signed in", Game.Play("wait 0.1"));
  }

  [Fact]
  public void ASecondClickWithinTwoSecondsDoesNothing() {
    Game.Boot();
    Game.Play("wait 3\nclick ButtonAchievement\nwait 0.5");
    // The start click comes only 0.5 s after the achievement click, so it plays no sound and the
    // Load scene stays.
    Assert.DoesNotContain("Sound", Game.Play("click ButtonStart\nwait 1"));
    Assert.Equal("Load", Application.loadedLevelName);
  }

  [Fact]
  public void ALineShortOfNumbersOrANameShowsTheCommandsAndPlayGoesOn() {
    Game.Boot();
    // Three malformed lines (tap with one number, click with no name, swipe with three numbers)
    // each print the command list once, so the split gives four pieces.
    Assert.Equal(3, Game.Play("wait 3\ntap 360\nclick\nswipe 1 2 3").Split("commands: tap X Y").Length - 1);
    Assert.Contains("Sound: select", Game.Play("click ButtonStart"));
  }
}
