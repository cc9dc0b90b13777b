// Job J19 (road cleaner, Mission6) through the example's scene, and the rules it rests on.
using UnityEngine;
using Xunit;

/// <summary>
/// Each test enters Mission6 and toggles clean mode with the RoadCleaner action. It drives the
/// cleaner over the dirt patches and reads each Dirt's transparency, which goes from 1 for
/// untouched to 0 for clean. Sweep drives on until the street task succeeds or the cleaner passes z
/// 180.
/// </summary>
public class RoadCleanerTests
{
    static float Transparency(TestHost host, string dirt) { return host.Get<Dirt>(dirt).transparency; }

    /// <summary>Drives slowly ahead until the task succeeds or the cleaner is past the patches.</summary>
    static void Sweep(TestHost host, Task street)
    {
        Transform cleaner = host.Find("RoadCleaner").transform;
        host.Run("slide DriveSlider 0.3");
        // This is bounded at 300 × 0.1 s. It stops early on success or once the cleaner is past z
        // 180.
        for (int i = 0; i < 300 && !street.successed && cleaner.position.z < 180; i++) host.Run("wait 0.1");
        host.Run("slide DriveSlider 0", "wait 3");
    }

    [Fact]
    public void BrushesCleanEveryPatchAndCompleteTheGame()
    {
        using (TestHost host = TestHost.IntoMission(6))
        {
            RoadCleaner cleaner = host.Get<RoadCleaner>("RoadCleaner");
            Task street = host.Get<Task>("Street");
            // The action toggles clean mode, so one call turns it on and a second turns it off.
            host.Run("action RoadCleaner");
            Assert.True(cleaner.cleanMode);

            host.Run("slide DriveSlider 0.3");
            // The drive waits for the first drop of Dirt-1 below 1, for up to 20 s. At that moment
            // the patch is part-faded, and Dirt-2 is not touched yet.
            for (int i = 0; i < 200 && Transparency(host, "Dirt-1") == 1.0f; i++) host.Run("wait 0.1");
            Assert.True(Transparency(host, "Dirt-1") < 1.0f && Transparency(host, "Dirt-1") > 0.0f, "fading under the left brush");
            Assert.Equal(1.0f, Transparency(host, "Dirt-2"));
            Sweep(host, street);
            Assert.True(street.successed);
            // Success leaves every one of the three patches at exactly 0.
            foreach (string dirt in new[] { "Dirt-1", "Dirt-2", "Dirt-3" }) Assert.Equal(0.0f, Transparency(host, dirt));

            host.Run("wait 2");
            Assert.Equal(StringTable.GetString("Mission6.Successed"), host.Get<UILabel>("SuccessedWindow/Panel/Desc").text);
            // Mission6 unlocks no vehicle, so the unlock icon is hidden.
            Assert.False(host.Find("SuccessedWindow/Panel/UnlockIcon").activeSelf);
            host.Run("click OkButton", "wait 4.5");
            // After OK and 4.5 s, the game-complete message is shown and the mission button is
            // hidden.
            Assert.Equal(StringTable.GetString("GameSucessed.Title"), host.Get<UILabel>("MessageWindow/Panel/Title").text);
            Assert.Equal(StringTable.GetString("GameSucessed.Message"), host.Get<UILabel>("MessageWindow/Panel/Message").text);
            Assert.False(host.Find("MissionButton").activeSelf);
        }
    }

    [Fact]
    public void BrushesOffLeaveDirtAndResetRestoresPatchesAndEndsCleanMode()
    {
        using (TestHost host = TestHost.IntoMission(6))
        {
            RoadCleaner cleaner = host.Get<RoadCleaner>("RoadCleaner");
            Task street = host.Get<Task>("Street");
            // Toggled twice, clean mode is off, and 9 m of driving leaves Dirt-1 at full
            // transparency.
            host.Run("action RoadCleaner", "action RoadCleaner");
            Assert.False(cleaner.cleanMode);
            host.DriveAhead("RoadCleaner", 9, 0.3f);
            Assert.Equal(1.0f, Transparency(host, "Dirt-1"));

            host.Run("action RoadCleaner", "slide DriveSlider 0.3");
            // Only Dirt-2 is cleaned here. Dirt-1 was passed untouched, so the street task stays
            // unfinished.
            for (int i = 0; i < 200 && Transparency(host, "Dirt-2") > 0.0f; i++) host.Run("wait 0.1");
            host.Run("slide DriveSlider 0", "wait 3");
            Assert.False(street.successed);

            // the task window's reset, reached through the mission button
            host.Run("click MissionButton", "click OkButton", "click ResetButton", "wait 1");
            Assert.False(cleaner.cleanMode);
            Assert.True((cleaner.transform.position - host.Find("RoadCleanerStart").transform.position).magnitude < 0.1f);
            // Reset turns clean mode off, returns the cleaner to RoadCleanerStart and restores
            // Dirt-2 to 1.
            Assert.Equal(1.0f, Transparency(host, "Dirt-2"));

            host.Run("wait 2", "action RoadCleaner");
            Sweep(host, street);
            Assert.True(street.successed);
        }
    }
}
