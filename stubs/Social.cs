// Stand-in for the sign-in and achievements service: Unity's Social API (UnityEngine.Social,
// UnityEngine.SocialPlatforms) with the Google Play Games plug-in behind it. No Google account can be
// reached here: sign-in succeeds, reported progress is kept per achievement for this run and the
// achievements screen prints it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
  public interface ILocalUser
  {
    void Authenticate(Action<bool> callback);
  }
}

namespace UnityEngine
{
  public static class Social
  {
    class LocalUser : ILocalUser
    {
      public void Authenticate(Action<bool> callback) {
        Debug.Log("Social: signed in");
        callback(true);
      }
    }

    public static readonly Dictionary<string, double> reported = new Dictionary<string, double>();
    public static ILocalUser localUser { get { return new LocalUser(); } }

    // Keeps the highest progress of each achievement.
    public static void ReportProgress(string achievementID, double progress, Action<bool> callback) {
      Debug.Log(string.Format("Social: ReportProgress {0} {1}", achievementID, progress));
      double before;
      if (!reported.TryGetValue(achievementID, out before) || before < progress) reported[achievementID] = progress;
      callback(true);
    }

    public static void ShowAchievementsUI() {
      Debug.Log("Social: achievements");
      foreach (var a in reported.OrderBy(a => a.Key)) Debug.Log(string.Format("  {0} {1}%", a.Key, a.Value));
    }
  }
}

namespace GooglePlayGames
{
  public class PlayGamesPlatform
  {
    public static void Activate() { UnityEngine.Debug.Log("PlayGamesPlatform.Activate"); }
  }
}

namespace GooglePlayGames.BasicApi { }
namespace GooglePlayGames.BasicApi.SavedGame { }
