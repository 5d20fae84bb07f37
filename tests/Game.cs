using System;
using System.Linq;
using System.IO;
using UnityEngine;
using Xunit;

// The engine is one static world: the tests play it one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game through the host on a phone with the given saved values and plays typed lines.
public static class Game
{
  public static void Boot(int progress = 0, params (string key, float value)[] saved) {
    PlayerPrefs.DeleteAll();
    if (progress > 0) PlayerPrefs.SetInt("Progress", progress);
    // The tests read MaxTime keys with GetFloat and everything else with GetInt, so each is stored
    // as that type.
    foreach (var s in saved) if (s.key.StartsWith("MaxTime")) PlayerPrefs.SetFloat(s.key, s.value); else PlayerPrefs.SetInt(s.key, (int)s.value);
    Social.reported.Clear();
    // A fixed seed makes spawns and ofuda placement repeat from run to run.
    UnityEngine.Random.seed = 7;
    Host.Start();
  }

  public static string Play(string lines) {
    TextWriter console = Console.Out;
    var output = new StringWriter();
    Console.SetOut(output);
    // The finally puts the console back even when a line throws.
    try { foreach (string line in lines.Split('\n')) Host.Run(line); }
    finally { Console.SetOut(console); }
    // Every call fails the test if any line printed the word Error.
    Assert.DoesNotContain("Error", output.ToString());
    return output.ToString();
  }

  public static GameObject Find(string path) { return GameObject.Find(path); }
  /// <summary>
  /// GameObject.Find returns only active objects, so this is false for inactive and missing ones
  /// alike.
  /// </summary>
  public static bool Active(string path) { return Find(path); }
  public static string Sprite(string path) { return Find(path).GetComponent<UnityEngine.UI.Image>().sprite.name; }
}

public static class Select
{
  public static Controller Controller { get { return Game.Find("Controller").GetComponent<Controller>(); } }

  // From the title to the stage select.
  public static string Open(int progress = 0, params (string key, float value)[] saved) {
    Game.Boot(progress, saved);
    return Game.Play("wait 3\nclick ButtonStart\nwait 2");
  }

  // Field changes: d swipes down 20 % of the height, u up.
  public static string Swipes(string moves) {
    var lines = new System.Text.StringBuilder();
    // From 800 to 544 is 256 pixels, 20 % of a 1280-pixel height; any letter but d swipes up.
    foreach (char m in moves) lines.Append(m == 'd' ? "swipe 360 800 360 544\n" : "swipe 360 544 360 800\n");
    return Game.Play(lines.ToString().TrimEnd());
  }
}

public static class Round
{
  public static Controller Controller { get { return Select.Controller; } }
  public static Transform Player { get { return Game.Find("Player").transform; } }
  public static int Stocks { get { return GameObject.FindGameObjectsWithTag("Untagged").Count(o => o.name == "ofudaStock"); } }
  public static Vector3 Screen(GameObject o) { return Camera.main.WorldToScreenPoint(o.transform.position); }
  /// <summary>
  /// The object must be in front of the camera and inside the 720-pixel width; height is not
  /// checked.
  /// </summary>
  static bool InView(GameObject o) { Vector3 p = Screen(o); return p.z > 0 && p.x > 0 && p.x < 720; }

  // From the title through the stage select (with endless ofuda if asked) to a round that has started.
  public static string Start(int progress = 0, bool endless = false, params (string key, float value)[] saved) {
    string output = Select.Open(progress, saved) + (endless ? Select.Swipes("ddddddduuuuuddd") : "");
    return output + Begin(progress == 0);
  }

  // From the stage select, through the tutorial if it shows, to a round that has started.
  public static string Begin(bool tutorial) {
    string output = Game.Play(tutorial ? "tap 360 640\nwait 0.6\ntap 360 640" : "tap 360 640\nwait 0.6");
    return output + Game.Play("swipe 600 640 240 640\nwait 1\nswipe 600 640 240 640\nwait 1");
  }

  // Plays on as a player would: picks up ofuda in view, taps the nearest ghost or turns to it.
  public static string Survive(float seconds) {
    string output = "";
    for (float t = 0; t < seconds && Controller.gameStatus == Controller.GameStatus.Start; t += 0.3f) {
      GameObject ghost = GameObject.FindGameObjectsWithTag("Enemy").Where(e => e.GetComponent<Enemy>()).OrderBy(e => e.transform.position.magnitude).FirstOrDefault();
      GameObject ofuda = GameObject.FindGameObjectsWithTag("Ofuda").FirstOrDefault(InView);
      float near = ghost ? ghost.transform.position.magnitude : 99;
      if (ofuda && near > 5) output += Game.Play(string.Format("tap {0} {1}", Screen(ofuda).x, Screen(ofuda).y));
      else if (near < 8 && InView(ghost)) output += Game.Play(string.Format("tap {0} {1}", Screen(ghost).x, Screen(ghost).y));
      else if (near < 8) output += Game.Play(Screen(ghost).x > 360 == Screen(ghost).z > 0 ? "swipe 600 640 240 640" : "swipe 240 640 600 640");
      output += Game.Play("wait 0.3");
    }
    return output;
  }

  // A finger put down or slid on the screen for some frames, for what happens while it is down.
  public static void Press(float x, float y, int frames) {
    Input.mousePosition = new Vector3(x, y);
    // The finger goes down only on the first frame, and only if it is not already held, so
    // back-to-back presses slide it.
    bool down = !Input.held;
    for (int i = 0; i < frames; i++) Host.Frame(true, down && i == 0, false);
  }
  public static void Lift() { Host.Frame(false, false, true); }
}
