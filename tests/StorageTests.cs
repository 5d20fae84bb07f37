/*
 * Drives a Storage component through one loss and five clears on stages 0 to 2. It then checks the
 * progress, per-stage time and kill records, running totals and target times that Storage reads
 * back.
 */
using UnityEngine;
using Xunit;

public class StorageTests
{
  [Fact]
  public void ProgressMovesOnlyOnAClearAndBestTimesKillsAndTotalsAreKept() {
    // Clears PlayerPrefs so that every count and record starts empty.
    PlayerPrefs.DeleteAll();
    Storage storage = new GameObject("Storage").AddComponent<Storage>();
    storage.lastStageNum = 2;
    storage.timePartition = new[] { 30, 40, 50, 60, 70 };

    storage.SaveByResult(false, 20, 3, 0);
    Assert.Equal(0, storage.GetProgress());
    storage.SaveByResult(true, 30, 5, 0);
    storage.SaveByResult(true, 25, 2, 0);
    Assert.Equal(1, storage.GetProgress());
    storage.SaveByResult(true, 40, 1, 1);
    storage.SaveByResult(true, 50, 1, 2);
    Assert.Equal(2, storage.GetProgress());

    Assert.Equal(30, storage.GetTime(0));
    Assert.Equal(5, storage.GetKill(0));
    // 20+30+25+40+50 = 165, so the losing run's time counts too, as its 3 kills count toward 12.
    Assert.Equal(165, PlayerPrefs.GetFloat("TotalTime"));
    Assert.Equal(12, storage.GetTotalKill());
    Assert.Equal(4, storage.GetWinCount());
    Assert.Equal(1, storage.GetLoseCount());

    Assert.Equal(40, storage.GetTargetTime(0));
    Assert.Equal(60, storage.GetTargetTime(2));
    storage.SaveByResult(true, 70, 0, 2);
    // A clear at 70 on stage 2 raises that stage's target from 60 to 70.
    Assert.Equal(70, storage.GetTargetTime(2));
  }
}
