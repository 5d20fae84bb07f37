/*
 * Exercises the stage select reached by Select.Open: which fields show for the stored progress,
 * swipes between fields, the medal fly-in, tapping to get ready, and secret swipe sequences. Field
 * swipes are 256-pixel vertical drags, 20 % of the screen height, while Round.Press and Lift drive
 * single frames for the eyelid drag. Each test boots with emptied PlayerPrefs, so the progress
 * given to Open, with any saved pairs, alone decides what is unlocked.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game;

public class StageSelectTests
{

  [Fact]
  public void FirstStartShowsTheOfficeThenTheTutorialThenGetsReady() {
    // With no progress only the office field is active.
    Select.Open();
    Assert.Equal("office", Sprite("Canvas/FieldPicker_0"));
    Assert.True(Active("Fields/Field_0") && !Active("Fields/Field_1") && !Active("Fields/Field_2"));
    string output = Game.Play("tap 360 640\nwait 0.6");
    Assert.Contains("Flurry: step_tutorial", output);
    Assert.Equal("tutorial", Sprite("Canvas/Info"));
    Assert.True(Active("Player/MainCamera") && Active("Player/Spotlight") && Active("Canvas/Compass"));
    // The first tap leads into the tutorial; a second tap goes on to Ready.
    Assert.False(Active("Canvas/Preview"));
    Game.Play("tap 360 640");
    Assert.Equal(Controller.GameStatus.Ready, Select.Controller.gameStatus);
  }

  [Fact]
  public void SwipesMoveRoundTheUnlockedFields() {
    Select.Open(1);
    Assert.Equal("swipeMenu", Sprite("Canvas/Guide"));
    // With two fields unlocked, a down swipe stays on the office here and an up swipe shows the
    // fogged tunnel.
    string output = Select.Swipes("d");
    Assert.Contains("Sound: swipe", output);
    Assert.True(Active("Fields/Field_0") && !Active("Fields/Field_1"));
    Assert.False(RenderSettings.fog);
    Assert.Equal("office", Sprite("Canvas/FieldPicker_2"));
    Assert.Equal("tunnel", Sprite("Canvas/FieldPicker_1"));
    Select.Swipes("u");
    Assert.True(Active("Fields/Field_1") && !Active("Fields/Field_0"));
    Assert.True(RenderSettings.fog);
    Assert.Equal(0.15f, RenderSettings.fogDensity);
    Select.Swipes("u");
    // Another up swipe lands on stage 0.
    Assert.Equal(0, Select.Controller.stageNum);
  }

  [Fact]
  public void AMedalPassedSinceTheLastLookFliesInOnce() {
    string output = Select.Open(1, ("MaxTime_1", 40)) + Game.Play("wait 1");
    string[] medals = Engine.All(true).Where(o => o.name == "achievement").Select(o => o.GetComponent<Image>().sprite.name).ToArray();
    // Sorting by name length puts the two earned medals before the three unearned ones.
    Assert.Equal(new[] { "medal", "medal", "medalNone", "medalNone", "medalNone" }, medals.OrderBy(m => m.Length));
    Assert.Contains("Sound: achievement", output);
    // Restarting the host without clearing storage shows no fly-in, because the medal was already
    // seen.
    Host.Start();
    Assert.DoesNotContain("Sound: achievement", Game.Play("wait 3\nclick ButtonStart\nwait 3"));
  }

  [Fact]
  public void ATapOnAnUnlockedScreenGetsReadyWithoutTheTutorial() {
    Select.Open(1);
    // Holding for 2 s without lifting does not select the field.
    Game.Play("hold 360 640 2");
    Assert.Equal(Controller.GameStatus.Select, Select.Controller.gameStatus);
    string output = Game.Play("tap 360 640");
    Assert.Contains("Sound: select", output);
    Assert.True(Active("Canvas/Tapped"));
    output = Game.Play("wait 0.6");
    Assert.DoesNotContain("step_tutorial", output);
    Assert.Equal(Controller.GameStatus.Ready, Select.Controller.gameStatus);
  }

  [Fact]
  public void TheThirdFieldChangeWithEveryFieldUnlockedPanics() {
    Select.Open(2);
    // With all three fields unlocked, two changes stay quiet and the third brings the panic.
    Assert.DoesNotContain("Sound: panic", Select.Swipes("dd"));
    string output = Select.Swipes("d") + Game.Play("wait 0.5");
    Assert.Contains("Sound: panic", output);
    Assert.Contains("Handheld.Vibrate", output);
    Assert.True(Game.Find("Canvas/Panic").transform.localScale.x > 1.1f);
    Game.Play("tap 100 100");
    Assert.False(Active("Canvas/Panic"));
  }

  [Fact]
  public void SixDownSixUpSixDownDeletesEverything() {
    Select.Open(1);
    // Six down, six up and six down clears PlayerPrefs and reloads the Load scene.
    string output = Select.Swipes("dddddduuuuuudddddd");
    Assert.Contains("OK delete all!", output);
    Assert.False(PlayerPrefs.HasKey("Progress"));
    Assert.Equal("Load", Application.loadedLevelName);
  }

  [Fact]
  public void SevenDownFiveUpThreeDownGivesEndlessOfuda() {
    Select.Open(1);
    string output = Select.Swipes("ddddddduuuuuddd");
    Assert.Contains("OK ofuda mugen!", output);
    Assert.Contains("Sound: select1", output);
    // Gets ready, turns twice, waits, then taps the ghost at the centre: one kill, and the stock
    // stays full at 10.
    Game.Play("tap 360 640\nwait 0.6\nswipe 600 640 240 640\nwait 1\nswipe 600 640 240 640\nwait 1.5\ntap 360 640\nwait 0.6");
    Assert.Equal(1, Select.Controller.GetComponent<Deployer>().killCount);
    Assert.Equal(10, Round.Stocks);
  }

  [Fact]
  public void TheEyelidsFollowTheDragStopPastThirtyPercentAndComeBack() {
    Select.Open(1);
    Transform mabuta1 = Game.Find("Canvas/Mabuta1").transform, mabuta2 = Game.Find("Canvas/Mabuta2").transform;
    // Dragging up from y 1000 to 900 moves the eyelids, one below and one above the 640 middle.
    Round.Press(360, 1000, 1);
    Round.Press(360, 900, 1);
    Assert.True(mabuta1.position.y < 640 && mabuta2.position.y > 640);
    Round.Press(360, 500, 1);
    Round.Press(360, 100, 1);
    float stopped = mabuta1.position.y;
    // Past 30 % of the drag the eyelids stop, so further movement leaves them where they are.
    Round.Press(360, 50, 1);
    Assert.Equal(stopped, mabuta1.position.y);
    Round.Lift();
    Assert.Equal(new Vector3(360, 640), mabuta1.position);
    Assert.Equal(new Vector3(360, 640), mabuta2.position);

    Select.Swipes("u");
    int stage = Select.Controller.stageNum;
    // An 80-pixel swipe is shorter than a field change, so no sound plays and the stage stays the
    // same.
    string output = Game.Play("swipe 360 640 360 560\nwait 1");
    Assert.DoesNotContain("Sound", output);
    Assert.Equal(stage, Select.Controller.stageNum);
    Assert.Equal(Controller.GameStatus.Select, Select.Controller.gameStatus);
  }
}
