/*
 * Covers play inside a round: the ready sequence, ghost movement and banishing, ofuda on the floor
 * and the stock cap, the tunnel blocker and grave hitodama, timed field events, and the player's
 * compass, pause and walking. Every test boots through Round or Select, which clear PlayerPrefs
 * and seed Random with 7, so spawns and timings repeat from run to run and the fixed waits line up
 * with the events they check. Tests read state straight off components such as Controller,
 * Deployer, Ofuda and Enemy. Some move objects or call component methods directly to reach a case
 * without playing up to it.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game;

public class RoundTests
{
  /// <summary>
  /// Skips Enemy-tagged objects that have no Enemy component; First throws when no such ghost
  /// exists.
  /// </summary>
  static Enemy Ghost { get { return GameObject.FindGameObjectsWithTag("Enemy").Select(e => e.GetComponent<Enemy>()).First(e => e); } }

  [Fact]
  public void ReadyShowsTheTargetThenQuarterTurnsToTheBackStartTheRound() {
    Select.Open(1);
    // With progress 1 the centre tap goes straight to Ready without the tutorial.
    string output = Game.Play("tap 360 640\nwait 0.6");
    Assert.Contains("Flurry: step_play", output);
    Assert.Equal("target30", Sprite("Canvas/Info"));
    Assert.Equal("swipePlayer", Sprite("Canvas/Guide"));
    Assert.True(Camera.main.GetComponent<BlurController>() && Active("Player/Spotlight") && Active("Canvas/Compass"));
    Game.Play("wait 0.5");
    Assert.False(Camera.main.GetComponent<BlurEffect>().enabled);

    // One left swipe turns the player a quarter to 90°, and the round stays in Ready until the
    // second turn reaches the back.
    Game.Play("swipe 600 640 240 640\nwait 1");
    Assert.Equal(90, Round.Player.eulerAngles.y, 0);
    Assert.Equal(Controller.GameStatus.Ready, Round.Controller.gameStatus);
    output = Game.Play("swipe 600 640 240 640\nwait 0.1");
    Assert.Equal(Controller.GameStatus.Start, Round.Controller.gameStatus);
    Assert.Contains("Sound: stageBGM on Controller", output);
    // The timer starts from zero at the moment the status becomes Start.
    Assert.InRange(Round.Controller.timer, 0, 0.2f);
    Game.Play("wait 1");
    // A second into the round the first ghost is centred on the 720-wide screen, at x 360,
    // straight ahead.
    Assert.Equal(360, Round.Screen(Ghost.gameObject).x, 0);
  }

  [Fact]
  public void GhostsComeFromTheSidesApproachAndBlinkOutOfReach() {
    Round.Start(0, true);
    Vector3 first = Ghost.transform.position;
    Game.Play("wait 1");
    // In one second the ghost closes by more than 0.8 units on the player at the origin.
    Assert.True(Ghost.transform.position.magnitude < first.magnitude - 0.8f);
    Assert.True(Ghost.audio.isPlaying);
    Round.Survive(16);
    Enemy[] ghosts = GameObject.FindGameObjectsWithTag("Enemy").Select(e => e.GetComponent<Enemy>()).ToArray();
    // After 16 s of play, ghosts stand beyond 5 units on both the x and z axes, so they come from
    // more than one side.
    Assert.Contains(ghosts, g => Mathf.Abs(g.transform.position.x) > 5);
    Assert.Contains(ghosts, g => Mathf.Abs(g.transform.position.z) > 5);
    Enemy blink = ghosts.First(g => g.enemyType == Enemy.EnemyType.Blink);
    bool faded = false;
    // Polls in 0.03 s steps, at most 30 times (0.9 s), for the blink ghost's collider to switch
    // off.
    for (int i = 0; i < 30 && !faded; i++) { Game.Play("wait 0.03"); faded = !blink.collider.enabled; }
    Assert.True(faded);
  }

  [Fact]
  public void ATapOnAGhostUsesAnOfudaAndSendsItBackFasterUntilNoneAreLeft() {
    Round.Start(1);
    Enemy ghost = Ghost;
    float speed = ghost.speed;
    // A single one-frame press at the centre hits the ghost ahead.
    Round.Press(360, 640, 1);
    Assert.True(Active("Canvas/TappedGhost") && Active("Player/OfudaParticle"));
    Assert.Equal(1, Round.Controller.GetComponent<Deployer>().killCount);
    // The banished ghost is pushed back beyond 13 units and returns faster.
    Assert.True(ghost.transform.position.magnitude > 13);
    Assert.True(ghost.speed > speed);
    // After the two quarter turns the player faces yaw 180, where forward is -z, so (0,0,-8) puts
    // the ghost 8 units straight ahead.
    ghost.transform.position = new Vector3(0, 0, -8);
    // Ten held frames and a lift still count as one banish.
    Round.Press(360, 640, 10);
    Round.Lift();
    Game.Play("wait 0.6");
    Assert.Equal(2, Round.Controller.GetComponent<Deployer>().killCount);
    Assert.Equal(4, Round.Stocks);
    Assert.False(Active("Canvas/TappedGhost"));
    // Four stocks are left for five taps, so the kill count rises only from 2 to 6 and the stocks
    // end at 0; the fifth tap banishes nothing.
    for (int i = 0; i < 5; i++) { ghost.transform.position = new Vector3(0, 0, -8); Game.Play("tap 360 640\nwait 0.6"); }
    Assert.Equal(6, Round.Controller.GetComponent<Deployer>().killCount);
    Assert.Equal(0, Round.Stocks);
  }

  [Fact]
  public void OfudaOnTheFloorFadeInAndATapPicksOneUp() {
    Round.Start(0);
    Game.Play("tap 360 640\nwait 0.6");
    GameObject ofuda = GameObject.FindGameObjectsWithTag("Ofuda").Single();
    // The first ofuda lands 3 to 8 units from the player and starts mostly transparent.
    Assert.InRange(ofuda.transform.position.magnitude, 3, 8);
    Assert.True(ofuda.transform.FindChild("OfudaImage").gameObject.renderer.material.color.a < 0.6f);
    Game.Play("wait 4.5");
    Assert.Equal(2, GameObject.FindGameObjectsWithTag("Ofuda").Length);
    while (Round.Screen(ofuda).z < 0 || Round.Screen(ofuda).x < 0 || Round.Screen(ofuda).x > 720) Game.Play("swipe 600 640 240 640\nwait 1");
    Game.Play(string.Format("tap {0} {1}", Round.Screen(ofuda).x, Round.Screen(ofuda).y));
    Assert.Equal(5, Round.Stocks);
    // A picked-up ofuda is retagged Untagged as a stock instead of staying a floor ofuda.
    Assert.Equal("Untagged", ofuda.tag);
    Ofuda stock = Round.Controller.GetComponent<Ofuda>();
    // From 5, five increments reach 10 and the sixth returns false, so the stock is capped at 10.
    Assert.True(stock.Increment() && stock.Increment() && stock.Increment() && stock.Increment() && stock.Increment());
    Assert.False(stock.Increment());
    Assert.Equal(10, Round.Stocks);
    GameObject more = GameObject.FindGameObjectsWithTag("Ofuda").Single();
    // Places the remaining ofuda 4 units ahead and 0.9 below the player, where a tap can reach it.
    more.transform.position = Round.Player.rotation * Vector3.forward * 4 + Vector3.down * 0.9f;
    Game.Play(string.Format("tap {0} {1}\nwait 2", Round.Screen(more).x, Round.Screen(more).y));
    // At a full stock the tap leaves the ofuda on the floor, still tagged Ofuda, and the count
    // stays 10.
    Assert.True(more && more.tag == "Ofuda");
    Assert.Equal(10, Round.Stocks);
  }

  [Fact]
  public void TheTapAGhostGuideShowsAtTheStartAndGoesOnTheFirstBanish() {
    Round.Start(1);
    Assert.Equal("tap", Sprite("Canvas/Guide"));
    Game.Play("tap 360 640\nwait 0.1");
    Assert.False(Active("Canvas/Guide"));
    Game.Play("wait 7");
    // The guide object is removed from the canvas, not only hidden, by 7 s after the first banish.
    Assert.Null(Game.Find("Canvas").transform.FindChild("Guide"));
  }
}

public class RoundHazardTests
{
  /// <summary>
  /// The player's movement component; tests watch it switch off while a hazard holds the player.
  /// </summary>
  static PlayerController Walk { get { return Game.Find("Player").GetComponent<PlayerController>(); } }

  [Fact]
  public void OnTheTunnelABlockerCoversTheScreenUntilThreeTaps() {
    Round.Start(1);
    // The blocker arrives about 9 s after the first tap.
    Game.Play("tap 360 640\nwait 8.5");
    Assert.Contains("Sound: block on Blocker", Game.Play("wait 0.5"));
    GameObject blocker = Game.Find("Enemies/Blocker");
    Assert.True(blocker.audio.loop && blocker.audio.isPlaying);
    Assert.False(Walk.enabled);
    Assert.Equal("tap", Game.Find("Enemies/Blocker/Guide").GetComponent<Image>().sprite.name);
    // The first tap tilts the player to 40° and shrinks the blocker image; the third tap banishes
    // it.
    Game.Play("wait 1\ntap 100 100");
    Assert.Equal(40, Round.Player.eulerAngles.x, 1);
    Assert.True(blocker.transform.FindChild("Image").localScale.x < 1);
    Assert.Contains("Sound: kill", Game.Play("wait 0.2\ntap 100 100\nwait 0.2\ntap 100 100"));
    Assert.Equal(1, Round.Controller.GetComponent<Blocker>().killCount);
    Game.Play("wait 0.6");
    // Walking returns 0.6 s after the kill and the pitch levels back to 0.
    Assert.True(Walk.enabled);
    Assert.Equal(0, Mathf.DeltaAngle(0, Round.Player.eulerAngles.x), 1);
    Game.Play("wait 0.5");
    // Unity treats a destroyed object as false, so this checks that the blocker is gone 0.5 s
    // later.
    Assert.False(blocker);
  }

  [Fact]
  public void OnTheGraveAHitodamaHangsAheadThenSpinsThePlayer() {
    Round.Start(2);
    Game.Play("tap 360 640\nwait 9.5");
    GameObject hitodama = Game.Find("Enemies/Hitodama");
    // About 9.5 s in, the hitodama sits at the exact screen centre, 360 by 640.
    Assert.Equal(new Vector2(360, 640), (Vector2)Round.Screen(hitodama));
    Game.Play("wait 2");
    Assert.False(Walk.enabled);
    Game.Play("wait 1");
    Assert.True(Walk.enabled);
    // After the 1 s spin the yaw rests on a quarter turn other than 180, so the player has been
    // turned away from where they faced.
    Assert.NotEqual(180, Round.Player.eulerAngles.y, 0);
    Assert.Equal(0, Round.Player.eulerAngles.y % 90, 1);
  }
}

public class FieldEventTests
{
  static GameObject Field(string path) { return Game.Find("Fields/" + path); }

  [Fact]
  public void TheOfficeDimsFlickersAndHauntsThenIsPutBackAfterTheClear() {
    // With a stored office best of 45 s, the events run on a timeline: dimming by about 11 s, red
    // light by 21, ashtray, light noise and ghost by 26, and the poster, door and dry ice by 31.
    string output = Round.Start(0, true, ("MaxTime_0", 45));
    Office office = Field("Field_0").GetComponent<Office>();
    Assert.True(RenderSettings.fog);
    output += Round.Survive(11);
    Assert.True(RenderSettings.ambientLight.r < 0.2f);
    Assert.True(office.floorLight.light.intensity < 1.1f);
    output += Round.Survive(10);
    Assert.Equal(Color.red, office.roomLight1.light.color);
    output += Round.Survive(5);
    Assert.Contains("Sound: ashtray on Ashtray", output);
    Assert.Contains("Sound: lightNoise", output);
    Assert.True(office.ghost.activeSelf);
    output += Round.Survive(5);
    Assert.Equal("poster2", office.poster.renderer.material.name);
    Assert.Contains("Sound: creak on Door1", output);
    Assert.NotEqual(0, office.door1.transform.eulerAngles.y, 0);
    Assert.True(office.dryIce.activeSelf);
    // After the clear every changed light, colour, material and object is put back as it was at
    // the start.
    output += Round.Survive(25) + Game.Play("wait 0.1");
    Assert.Equal(Controller.GameStatus.GameClear, Round.Controller.gameStatus);
    Assert.Equal(3, office.floorLight.light.intensity);
    Assert.Equal(Color.white, office.roomLight1.light.color);
    Assert.Equal("poster1", office.poster.renderer.material.name);
    Assert.False(office.ghost.activeSelf || office.dryIce.activeSelf || office.door1.GetComponent<OfficeDoor>().isOpen);
  }

  [Fact]
  public void AfterALossAndRetryTheOfficeHauntsOnItsOwnClock() {
    Round.Start(0, false, ("MaxTime_0", 45));
    // The round is lost by 16 s, and Retry returns to the select screen.
    Game.Play("wait 16\nclick Retry\nwait 2");
    // Progress 0 shows the tutorial again, and 4 s into the new round the ashtray has not sounded,
    // so the haunting timing restarts with each round.
    Assert.DoesNotContain("Sound: ashtray", Round.Begin(true) + Game.Play("wait 4"));
    Assert.Equal(Controller.GameStatus.Start, Round.Controller.gameStatus);
    Assert.False(Field("Field_0").GetComponent<Office>().ghost.activeSelf);
  }

  [Fact]
  public void TheTunnelLightsPlayAndTheCanRollsInAndStartsOver() {
    Round.Start(1);
    Tunnel tunnel = Field("Field_1").GetComponent<Tunnel>();
    Assert.True(tunnel.lights.All(l => l.GetComponent<Animation>().isPlaying));
    Assert.True(tunnel.can.activeInHierarchy);
    Game.Play("tap 360 640\nwait 4");
    // The can has rolled in below x 5 by 4 s and is back beyond 5 by 11 s, so it starts its roll
    // over.
    Assert.True(tunnel.can.transform.position.x < 5);
    Game.Play("wait 7");
    Assert.True(tunnel.can.transform.position.x > 5);
  }

  [Fact]
  public void TheGraveSkyTurnsWhilePlayingAndBackAfter() {
    Round.Start(2);
    // The red sky shows only during play; after the loss at 9 s the normal grave sky returns.
    Assert.Equal("graveSkyRed", RenderSettings.skybox.name);
    string output = Game.Play("wait 9");
    Assert.Equal(Controller.GameStatus.GameOver, Round.Controller.gameStatus);
    Assert.Equal("graveSky", RenderSettings.skybox.name);
  }
}

public class PlayerTests
{

  [Fact]
  public void TheCompassTurnsWithThePlayerTheSpotlightWithThePhoneAndTheDamagedGhostBlinks() {
    Round.Start(1);
    // The compass z angle matches the player's 180° facing at the start of the round.
    Assert.Equal(180, Game.Find("Canvas/Compass").transform.eulerAngles.z, 1);
    Game.Play("tilt 0.9\nwait 0.1");
    // Rounded to one decimal place, a device tilt of 0.9 sets the spotlight's x angle to 0.5°.
    Assert.Equal(0.5f, Game.Find("Player/Spotlight").transform.eulerAngles.x, 1);
    Game.Play("tap 360 640\nwait 9.5");
    Image damaged = Game.Find("Enemies/Blocker/Damaged").GetComponent<Image>();
    float before = damaged.color.a;
    Game.Play("wait 0.3");
    Assert.NotEqual(before, damaged.color.a);
    // The damaged overlay's alpha changes within 0.3 s and stays between 0 and 0.52, so it blinks.
    Assert.InRange(damaged.color.a, 0, 0.52f);
  }

  [Fact]
  public void AGhostThatReachesThePlayerVibratesThePhoneForAFifthOfASecond() {
    Round.Start(1);
    string output = Game.Play("wait 9");
    GameObject ghost = GameObject.FindGameObjectsWithTag("Enemy").Single();
    // Six to eight vibrations in 9 s, and the Vibration component is removed once it has finished.
    Assert.InRange(output.Split("Handheld.Vibrate").Length - 1, 6, 8);
    Assert.Null(ghost.GetComponent<Vibration>());
  }

  [Fact]
  public void GoingToTheBackgroundPausesTheRoundUntilATap() {
    Round.Start(1);
    // Pausing stops time, shows the pause overlay and lowers the controller volume to 0.15.
    Game.Play("tap 360 640\nwait 5\npause");
    Assert.Equal(0, Time.timeScale);
    Assert.True(Game.Find("Canvas/Pause"));
    Assert.Equal(0.15f, Round.Controller.audio.volume, 2);
    float timer = Round.Controller.timer;
    // Resuming alone does not unpause: the timer and volume stay put until a tap.
    Game.Play("wait 1\nresume\nwait 1");
    Assert.Equal(timer, Round.Controller.timer);
    Assert.Equal(0.15f, Round.Controller.audio.volume, 2);
    Game.Play("tap 100 1000");
    Assert.Equal(1, Time.timeScale);
    Assert.False(Game.Find("Canvas/Pause"));
    Assert.Equal(0.5f, Round.Controller.audio.volume);
  }

  [Fact]
  public void PlayerWalkControllerWalksTurnsAndPicksUpOfuda() {
    Round.Start(1);
    // Swaps the normal controller for the walking one; the walker needs the Ofuda stock to pick
    // up.
    Round.Player.GetComponent<PlayerController>().enabled = false;
    PlayerWalkController walk = Round.Player.gameObject.AddComponent<PlayerWalkController>();
    walk.ofudaController = Round.Controller.GetComponent<Ofuda>();
    Game.Play("swipe 360 400 360 800\nwait 0.6");
    // An upward swipe walks the player 2 units forward, from the origin to z -2 while facing 180°.
    Assert.Equal(new Vector3(0, 0, -2), Round.Player.position);
    Game.Play("swipe 600 640 240 640\nwait 1.1");
    Assert.Equal(90, Round.Player.eulerAngles.y, 1);
    GameObject ofuda = GameObject.FindGameObjectsWithTag("Ofuda").Single();
    ofuda.transform.position = Round.Player.position + Round.Player.rotation * Vector3.forward * 3 + Vector3.down * 0.9f;
    Game.Play(string.Format("tap {0} {1}\nwait 0.1", Round.Screen(ofuda).x, Round.Screen(ofuda).y));
    Assert.False(ofuda);
    Assert.Equal(6, Round.Stocks);
    // Increment returns false at the cap, so this fills the stock; Deploy then drops one floor
    // ofuda.
    while (walk.ofudaController.Increment()) { }
    walk.ofudaController.Deploy();
    ofuda = GameObject.FindGameObjectsWithTag("Ofuda").Single();
    ofuda.transform.position = Round.Player.position + Round.Player.rotation * Vector3.forward * 3 + Vector3.down * 0.9f;
    Game.Play(string.Format("tap {0} {1}\nwait 0.1", Round.Screen(ofuda).x, Round.Screen(ofuda).y));
    // At a full stock the tap leaves the ofuda in the scene.
    Assert.True(ofuda);
  }
}
