// Job J18 (garbage truck, Mission5) through the example's scene, and the rules it rests on.
using UnityEngine;
using Xunit;

public class GarbageTests
{
    /// <summary>The garbage truck stopped by the first group of bins.</summary>
    static TestHost AtFirstGroup()
    {
        // The helper drives 15 ahead at 0.5, waits 1 s and asserts a standstill. The caller owns
        // the returned host and disposes it through its using block.
        TestHost host = TestHost.IntoMission(5);
        host.DriveAhead("Garbage", 15, 0.5f);
        host.Run("wait 1");
        Assert.Equal(0.0f, host.Get<Vehicle>("Garbage").absoluteVelocity);
        return host;
    }

    /// <summary>The button of the arm holding the bin, or null while it stands in its group.</summary>
    static string Arm(TestHost host, string bin)
    {
        Transform mount = host.Find(bin).transform.parent;
        // A held bin sits under an object named Mount. That mount's parent named Mount.L maps to
        // LeftButton, and any other parent name maps to RightButton.
        return mount.name != "Mount" ? null : mount.parent.name == "Mount.L" ? "LeftButton" : "RightButton";
    }

    /// <summary>
    /// Any value other than "LeftButton" maps to "LeftButton".
    /// </summary>
    static string Other(string arm) { return arm == "LeftButton" ? "RightButton" : "LeftButton"; }

    /// <summary>Tap onto an arm, its whole cycle, tap back.</summary>
    static void Empty(TestHost host, string bin)
    {
        // The 0.1 s wait lets the bin attach before Arm looks up its button. The 10 s wait covers
        // the arm cycle traced in the first test: 1 + 2.5 + 2.7 + 0.3 + 3.5 = 10.0 s.
        host.Run("tap " + bin, "wait 0.1");
        host.Run("click " + Arm(host, bin), "wait 10", "tap " + bin, "wait 1.1");
    }

    /// <summary>
    /// This uses the same half-scale mapping as the map marker, with world z becoming y and height
    /// dropped.
    /// </summary>
    static Vector3 MapPoint(Vector3 world) { return new Vector3(world.x * 0.5f, world.z * 0.5f, 0); }

    [Fact]
    public void BinsEmptiedGroupByGroupCompleteMissionAndUnlockRoadCleaner()
    {
        using (TestHost host = AtFirstGroup())
        {
            Transform bin = host.Find("Bin-1").transform;
            Transform point = host.Find("Point-1").transform;
            Vector3 stand = bin.position;
            // Point-1 marks the current bin group on the map, starting with Group-1.
            Assert.Equal(MapPoint(host.Find("Group-1").transform.position).x, point.localPosition.x, 3);
            host.Run("tap Bin-1", "wait 0.1");
            string arm = Arm(host, "Bin-1");
            Assert.NotNull(arm);
            // While a bin hangs on an arm, driving is locked and DriveUI is hidden.
            Assert.True(host.Get<Vehicle>("Garbage").driveLocked);
            Assert.False(host.Find("DriveUI").activeSelf);

            // At 1 s the button is hidden and the bin has risen over 0.6. At 3.5 s the arm has
            // turned to 150 and the bin is still full, and at 6.2 s it is still at 150.
            host.Run("click " + arm, "wait 1");
            Assert.False(host.Find(arm).activeSelf);
            Assert.True(bin.position.y > stand.y + 0.6f, "lifted");
            Transform turn = host.Find(arm == "LeftButton" ? "Turn.L" : "Turn.R").transform;
            host.Run("wait 2.5");
            Assert.Equal(150.0f, TestHost.Angle(turn.localRotation), 1);
            Assert.True(host.Find("Bin-1/Full").activeSelf);
            host.Run("wait 2.7");
            Assert.Equal(150.0f, TestHost.Angle(turn.localRotation), 1);
            // At 6.5 s the bin shows empty and the arm starts down. By 10.0 s it is back at 0 and
            // the button returns, with the bin still on that arm.
            host.Run("wait 0.3");
            Assert.True(host.Find("Bin-1/Empty").activeSelf, "emptied after 3 s tipped");
            Assert.False(host.Find("Bin-1/Full").activeSelf);
            Assert.True(TestHost.Angle(turn.localRotation) < 150.0f, "lowering");
            host.Run("wait 3.5");
            Assert.Equal(0.0f, TestHost.Angle(turn.localRotation), 1);
            Assert.True(host.Find(arm).activeSelf);
            Assert.Equal(arm, Arm(host, "Bin-1"));

            // Tapping after the cycle puts the bin back within 0.01 of its stand and frees the
            // drive controls.
            host.Run("tap Bin-1", "wait 1.1");
            Assert.Null(Arm(host, "Bin-1"));
            Assert.True((bin.position - stand).magnitude < 0.01f, "back where it stood");
            Assert.False(host.Get<Vehicle>("Garbage").driveLocked);
            Assert.True(host.Find("DriveUI").activeSelf);
            // Bin-3 stays inactive until every bin of group 1 is emptied.
            Assert.False(host.Get<GarbageContainer>("Bin-3").activeFlag, "group 1 not done yet");

            // After the second bin, the info label changes and the same Point-1 marker moves to
            // Group-2's map position.
            Empty(host, "Bin-2");
            Assert.Equal(StringTable.GetString("Mission5.Bins.Info.1"), host.Get<UILabel>("InfoLabel").text);
            Assert.Equal(MapPoint(host.Find("Group-2").transform.position).y, point.localPosition.y, 3);
            Assert.False(host.Get<Task>("Bins").successed);

            // Driving 28 more reaches the second group. Emptying Bin-3 completes Bins, and 2 s
            // later Mission5 succeeds and unlocks the RoadCleaner.
            host.DriveAhead("Garbage", 28, 0.5f);
            host.Run("wait 1");
            Empty(host, "Bin-3");
            Assert.True(host.Get<Task>("Bins").successed);
            host.Run("wait 2");
            host.AssertMissionSucceeded("Mission5", VehicleType.RoadCleaner);
        }
    }

    [Fact]
    public void PickingNeedsTheCurrentGroupAStandstillAndAFreeArm()
    {
        using (TestHost host = AtFirstGroup())
        {
            Vehicle truck = host.Get<Vehicle>("Garbage");
            host.Run("slide DriveSlider 0.2");
            // Drive input is applied, then up to 100 waits of 0.05 s (5 s) run until the truck
            // moves.
            for (int i = 0; i < 100 && truck.absoluteVelocity == 0.0f; i++) host.Run("wait 0.05");
            // A tap while moving is not kept for later, because 4 s after stopping the bin is
            // still unpicked.
            host.Run("tap Bin-1", "slide DriveSlider 0", "wait 4");
            Assert.Null(Arm(host, "Bin-1"));
            // Bin-3 belongs to the next group and is refused.
            host.Run("tap Bin-3", "wait 1.1");
            Assert.Null(Arm(host, "Bin-3"));

            host.Run("tap Bin-1", "wait 1.1");
            string arm = Arm(host, "Bin-1");
            Assert.NotNull(arm);
            // A tap before the arm has cycled leaves the bin on its arm, unlike the tap after the
            // cycle in Empty.
            host.Run("tap Bin-1", "wait 1.1");
            Assert.Equal(arm, Arm(host, "Bin-1"));

            // the free arm's empty cycle keeps it busy, and driving stays locked while a bin hangs
            host.Run("click " + Other(arm), "wait 1", "tap Bin-2", "wait 1.1");
            Assert.Null(Arm(host, "Bin-2"));
            // The cycle started 1 s before, so 9 s more completes its 10 s and frees the other
            // arm.
            host.Run("wait 9");
            Assert.True(host.Find(Other(arm)).activeSelf);
            Assert.True(truck.driveLocked);
            host.Run("tap Bin-2", "wait 1.1");
            Assert.Equal(Other(arm), Arm(host, "Bin-2"));
        }
    }

    [Fact]
    public void DrivingIntoABinFailsAndResetMakesTheGroupFullAgain()
    {
        using (TestHost host = AtFirstGroup())
        {
            Empty(host, "Bin-1");
            Assert.True(host.Find("Bin-1/Empty").activeSelf);
            Vector3 stand = host.Find("Bin-2").transform.position;
            // The identity rotation faces +z, so the truck starts 12 short of Bin-2 and DriveAhead
            // for 12 runs it into the bin.
            GameManager.SetVehicleTransform(VehicleType.Garbage, stand - new Vector3(0, 0, 12), Quaternion.identity);
            host.Run("wait 1");
            host.DriveAhead("Garbage", 12, 0.5f);
            Task bins = host.Get<Task>("Bins");
            Assert.True(bins.failed);
            host.Run("wait 2");
            string fail = host.Get<UILabel>("FailedWindow/Panel/Desc").text;
            // Either of two failure texts may appear, and the assert message reports whichever one
            // was shown.
            Assert.True(fail == StringTable.GetString("Mission5.Bins.Fail.1") || fail == StringTable.GetString("Mission5.Bins.Fail.2"), fail);

            // Reset clears the failure and returns the truck to GarbageStart within 0.1 and Bin-2
            // to its stand. Bin-1 is shown full again, with readyFlag false and activeFlag true.
            host.Run("click ResetButton", "wait 1");
            Assert.False(bins.failed);
            Assert.True((host.Find("Garbage").transform.position - host.Find("GarbageStart").transform.position).magnitude < 0.1f);
            Assert.True((host.Find("Bin-2").transform.position - stand).magnitude < 0.01f);
            Assert.True(host.Find("Bin-1/Full").activeSelf);
            Assert.False(host.Find("Bin-1/Empty").activeSelf);
            Assert.False(host.Get<GarbageContainer>("Bin-1").readyFlag);
            Assert.True(host.Get<GarbageContainer>("Bin-1").activeFlag);
        }
    }
}
