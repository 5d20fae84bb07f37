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
