using System;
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
    foreach (var s in saved) if (s.key.StartsWith("MaxTime")) PlayerPrefs.SetFloat(s.key, s.value); else PlayerPrefs.SetInt(s.key, (int)s.value);
    Social.reported.Clear();
    UnityEngine.Random.seed = 7;
    Host.Start();
  }

  public static string Play(string lines) {
    TextWriter console = Console.Out;
    var output = new StringWriter();
    Console.SetOut(output);
    try { foreach (string line in lines.Split('\n')) Host.Run(line); }
    finally { Console.SetOut(console); }
    Assert.DoesNotContain("Error", output.ToString());
    return output.ToString();
  }

  public static GameObject Find(string path) { return GameObject.Find(path); }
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
    foreach (char m in moves) lines.Append(m == 'd' ? "swipe 360 800 360 544\n" : "swipe 360 544 360 800\n");
    return Game.Play(lines.ToString().TrimEnd());
  }
}
