using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RoundTests
{
  static bool Active(string path) { return Game.Find(path); }
  static string Sprite(string path) { return Game.Find(path).GetComponent<Image>().sprite.name; }
  static Transform Player { get { return Game.Find("Player").transform; } }
  static Enemy Ghost { get { return GameObject.FindGameObjectsWithTag("Enemy").Select(e => e.GetComponent<Enemy>()).First(e => e); } }

  [Fact]
  public void ReadyShowsTheTargetThenQuarterTurnsToTheBackStartTheRound() {
    Select.Open(1);
    string output = Game.Play("tap 360 640\nwait 0.6");
    Assert.Contains("Flurry: step_play", output);
    Assert.Equal("target30", Sprite("Canvas/Info"));
    Assert.Equal("swipePlayer", Sprite("Canvas/Guide"));
    Assert.True(Camera.main.GetComponent<BlurController>() && Active("Player/Spotlight") && Active("Canvas/Compass"));
    Game.Play("wait 0.5");
    Assert.False(Camera.main.GetComponent<BlurEffect>().enabled);

    Game.Play("swipe 600 640 240 640\nwait 1");
    Assert.Equal(90, Player.eulerAngles.y, 0);
    Assert.Equal(Controller.GameStatus.Ready, Round.Controller.gameStatus);
    output = Game.Play("swipe 600 640 240 640\nwait 0.1");
    Assert.Equal(Controller.GameStatus.Start, Round.Controller.gameStatus);
    Assert.Contains("Sound: stageBGM on Controller", output);
    Assert.InRange(Round.Controller.timer, 0, 0.2f);
    Game.Play("wait 1");
    Assert.Equal(360, Round.Screen(Ghost.gameObject).x, 0);
  }

  [Fact]
  public void GhostsComeFromTheSidesApproachAndBlinkOutOfReach() {
    Round.Start(0, true);
    Vector3 first = Ghost.transform.position;
    Game.Play("wait 1");
    Assert.True(Ghost.transform.position.magnitude < first.magnitude - 0.8f);
    Assert.True(Ghost.audio.isPlaying);
    Round.Survive(16);
    Enemy[] ghosts = GameObject.FindGameObjectsWithTag("Enemy").Select(e => e.GetComponent<Enemy>()).ToArray();
    Assert.Contains(ghosts, g => Mathf.Abs(g.transform.position.x) > 5);
    Assert.Contains(ghosts, g => Mathf.Abs(g.transform.position.z) > 5);
    Enemy blink = ghosts.First(g => g.enemyType == Enemy.EnemyType.Blink);
    bool faded = false;
    for (int i = 0; i < 30 && !faded; i++) { Game.Play("wait 0.03"); faded = !blink.collider.enabled; }
    Assert.True(faded);
  }

  [Fact]
  public void ATapOnAGhostUsesAnOfudaAndSendsItBackFasterUntilNoneAreLeft() {
    Round.Start(1);
    Enemy ghost = Ghost;
    float speed = ghost.speed;
    Round.Press(360, 640, 1);
    Assert.True(Active("Canvas/TappedGhost") && Active("Player/OfudaParticle"));
    Assert.Equal(1, Round.Controller.GetComponent<Deployer>().killCount);
    Assert.True(ghost.transform.position.magnitude > 13);
    Assert.True(ghost.speed > speed);
    ghost.transform.position = new Vector3(0, 0, -8);
    Round.Press(360, 640, 10);
    Round.Lift();
    Game.Play("wait 0.6");
    Assert.Equal(2, Round.Controller.GetComponent<Deployer>().killCount);
    Assert.Equal(4, Round.Stocks);
    Assert.False(Active("Canvas/TappedGhost"));
    for (int i = 0; i < 5; i++) { ghost.transform.position = new Vector3(0, 0, -8); Game.Play("tap 360 640\nwait 0.6"); }
    Assert.Equal(6, Round.Controller.GetComponent<Deployer>().killCount);
    Assert.Equal(0, Round.Stocks);
  }

  [Fact]
  public void OfudaOnTheFloorFadeInAndATapPicksOneUp() {
    Round.Start(0);
    Game.Play("tap 360 640\nwait 0.6");
    GameObject ofuda = GameObject.FindGameObjectsWithTag("Ofuda").Single();
    Assert.InRange(ofuda.transform.position.magnitude, 3, 8);
    Assert.True(ofuda.transform.FindChild("OfudaImage").gameObject.renderer.material.color.a < 0.6f);
    Game.Play("wait 4.5");
    Assert.Equal(2, GameObject.FindGameObjectsWithTag("Ofuda").Length);
    while (Round.Screen(ofuda).z < 0 || Round.Screen(ofuda).x < 0 || Round.Screen(ofuda).x > 720) Game.Play("swipe 600 640 240 640\nwait 1");
    Game.Play(string.Format("tap {0} {1}", Round.Screen(ofuda).x, Round.Screen(ofuda).y));
    Assert.Equal(5, Round.Stocks);
    Assert.Equal("Untagged", ofuda.tag);
    Ofuda stock = Round.Controller.GetComponent<Ofuda>();
    Assert.True(stock.Increment() && stock.Increment() && stock.Increment() && stock.Increment() && stock.Increment());
    Assert.False(stock.Increment());
    Assert.Equal(10, Round.Stocks);
  }

  [Fact]
  public void TheTapAGhostGuideShowsAtTheStartAndGoesOnTheFirstBanish() {
    Round.Start(1);
    Assert.Equal("tap", Sprite("Canvas/Guide"));
    Game.Play("tap 360 640\nwait 0.1");
    Assert.False(Active("Canvas/Guide"));
    Game.Play("wait 7");
    Assert.Null(Game.Find("Canvas").transform.FindChild("Guide"));
  }
}
