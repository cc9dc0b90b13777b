// Jobs J14 (transport), J11 (parking) and J2 for Mission2, played through the example's scene,
// and the rules they rest on: a held or moving load does not count, tilted cargo fails, a failed
// parking stays failed.
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test enters Mission2 at a given task index through TestHost, steers vehicles with slider
/// and click commands, polls in short waits until a position or flag is reached, and then checks
/// task flags, window visibility and label text. DriveUntil is the shared driving loop: it sets the
/// throttle, waits until its condition holds and lets the vehicle come to rest.
/// </summary>
public class Mission2Tests
{
    /// <summary>Drives on the given throttle until done, then lets go of the slider and waits for the stop.</summary>
    internal static void DriveUntil(TestHost host, string throttle, Func<bool> done)
    {
        host.Run("slide DriveSlider " + throttle);
        // The condition is checked before each 0.1 s wait, so this is bounded at 300 waits, about
        // 30 s of game time. If the condition never holds, the slider is still released, so
        // callers assert the position themselves.
        for (int i = 0; i < 300 && !done(); i++) host.Run("wait 0.1");
        // The 4 s wait lets the vehicle settle, so the asserts after this call see it at rest.
        host.Run("slide DriveSlider 0", "wait 4");
    }

    static string Text(TestHost host, string name) { return host.Get<UILabel>(name).text; }

    [Fact]
    public void PalletSetDownInTargetCountsOnceForkliftBacksOff()
    {
        using (TestHost host = TestHost.IntoMission(2))
        {
            Task task = host.Get<Task>("Mission2/Pallet");
            Transform pallet = host.Find("Pallet/Pallet").transform;
            Transform forklift = host.Find("Forklift").transform;
            // The forklift is placed at z 4.3 facing ahead, and the snap raises the pallet on the
            // fork for 0.5 s.
            GameManager.SetVehicleTransform(VehicleType.Forklift, new Vector3(70, 0, 4.3f), Quaternion.identity);
            host.Run("wait 1", "click SnapButton", "slide LiftSlider 1", "wait 0.5", "slide LiftSlider 0");
            DriveUntil(host, "0.3", () => pallet.position.z > 15.5f);
            // Lowering the fork for 1 s and releasing the snap leaves the pallet resting on the
            // ground, but with the forks still under it.
            host.Run("slide LiftSlider -1", "wait 1", "slide LiftSlider 0", "click SnapButton", "wait 3");
            Assert.InRange(pallet.position.z, 14.0f, 18.0f);
            Assert.InRange(pallet.position.y, 0.17f, 0.19f);
            Assert.False(task.successed, "the load still sits in the fork's cargo trigger");

            // Reversing until the forklift is below z 13.5 takes the fork out of the load, and
            // only then does the task count.
            DriveUntil(host, "-0.5", () => forklift.position.z < 13.5f);
            Assert.False(host.Find("SnapUI").activeSelf);
            Assert.True(task.successed);
            host.Run("wait 2");
            // The task window shows the "Task" string filled with 2 and 3, so it has moved on from
            // this task.
            Assert.Equal(string.Format(StringTable.GetString("Task"), 2, 3), Text(host, "TaskWindow/Panel/Task"));
        }
    }

    [Fact]
    public void CrateOnClosedBedCountsOnlyOnceFlatbedStandsInTarget()
    {
        // Task index 1 marks the pallet task done, so play starts at Delivery.
        using (TestHost host = TestHost.IntoMission(2, 1))
        {
            Task task = host.Get<Task>("Mission2/Delivery");
            Vehicle flatbed = host.Get<Vehicle>("Flatbed");
            Transform crate = host.Find("Crate").transform;
            host.Run("slide DriveSlider 0.5");
            for (int i = 0; i < 300 && flatbed.transform.position.z < 34; i++)
            {
                // Checked on every 0.1 s step while the flatbed is still short of z 34.
                Assert.False(task.successed, "not while the flatbed moves");
                host.Run("wait 0.1");
            }
            host.Run("slide DriveSlider 0");
            // This polls for up to 600 × 0.05 s, about 30 s. The asserts that follow show that
            // success came only at zero velocity, with the crate still parented to the bed.
            for (int i = 0; i < 600 && !task.successed; i++) host.Run("wait 0.05");
            Assert.Equal(0.0f, flatbed.absoluteVelocity);
            Assert.Same(flatbed.transform, crate.parent);
            Assert.InRange(crate.position.z, 35.5f, 44.5f);
            host.Run("wait 2");
            // Two seconds after success, the title has moved on to the parking task.
            Assert.Equal(StringTable.GetString("Mission2.Parking.Title"), Text(host, "TaskWindow/Panel/Title"));
        }
    }

    [Fact]
    public void TiltedCargoFailsAndResetPutsPalletAndForkliftBack()
    {
        using (TestHost host = TestHost.IntoMission(2))
        {
            Task task = host.Get<Task>("Mission2/Pallet");
            Cargo pallet = host.Get<Cargo>("Pallet/Pallet");
            Transform lift = host.Find("Tilt/Lift-1").transform;
            Vector3 start = pallet.transform.position, liftStart = lift.localPosition;
            host.Run("slide LiftSlider 1", "wait 1", "slide LiftSlider 0");
            // The pallet's rigidbody is moved 1 m up to z 16 after the lift was raised, and 4 s
            // later the task has failed.
            pallet.rigidbody.position = new Vector3(70, 1, 16);
            pallet.rigidbody.rotation = Quaternion.identity;
            host.Run("wait 4");
            Assert.True(task.failed);
            Assert.True(host.Find("FailedWindow").activeSelf);
            // Either of the two fail texts is accepted.
            Assert.Contains(Text(host, "FailedWindow/Panel/Desc"), new[] { StringTable.GetString("Mission2.Pallet.Fail.1"), StringTable.GetString("Mission2.Pallet.Fail.2") });

            // Resetting clears the failure and restores the pallet's pose, the lift's local
            // position and the forklift's start at z 0.
            host.Run("click ResetButton", "wait 1");
            Assert.False(task.failed);
            Assert.False(host.Find("FailedWindow").activeSelf);
            Assert.True((pallet.transform.position - start).magnitude < 0.01f);
            Assert.True(pallet.straight);
            Assert.Equal(liftStart, lift.localPosition);
            Assert.True((host.Find("Forklift").transform.position - new Vector3(70, 0, 0)).magnitude < 0.1f);
        }
    }

    [Fact]
    public void ParkingCountsOnlyInBayAfterParkingTimeAndMission2UnlocksPlatform()
    {
        // Task index 2 starts play at the parking task.
        using (TestHost host = TestHost.IntoMission(2, 2))
        {
            Task task = host.Get<Task>("Mission2/Parking");
            Vehicle forklift = host.Get<Vehicle>("Forklift");
            DriveUntil(host, "0.3", () => forklift.transform.position.z > 5);
            host.Run("wait 4");
            // Stopping at z 5 and waiting 4 s neither counts nor locks driving, so the lock only
            // starts inside the bay.
            Assert.False(task.successed || forklift.driveLocked, "stopped short of the bay");

            host.Run("slide DriveSlider 0.3");
            for (int i = 0; i < 300 && forklift.transform.position.z <= 13.0f; i++) host.Run("wait 0.1");
            host.Run("slide DriveSlider 0");
            // lockedAt stays -1 until the first step on which the drive lock is seen. The loop
            // stops at game time 200, so it cannot spin forever.
            float lockedAt = -1;
            while (!task.successed && Time.time < 200)
            {
                if (lockedAt < 0 && forklift.driveLocked) lockedAt = Time.time;
                host.Run("wait 0.1");
            }
            Assert.InRange(forklift.transform.position.z, 12.0f, 17.5f);
            Assert.True(lockedAt > 0);
            // For example, if the lock started at 50.0 s and the task succeeded at 53.1 s, the
            // difference of 3.1 s passes.
            Assert.True(Time.time - lockedAt >= 3.0f, "driving stays locked for the parking time");
            Assert.False(forklift.driveLocked);
            Assert.Equal(StringTable.GetString("Mission2.Parking.Info"), Text(host, "InfoLabel"));

            host.Run("wait 2");
            // Finishing parking completes Mission2, which unlocks the platform and saves the
            // result.
            host.AssertMissionSucceeded("Mission2", VehicleType.Platform);
        }
    }

    [Fact]
    public void FailTriggerFailsParkingAndTheBayNoLongerCounts()
    {
        using (TestHost host = TestHost.IntoMission(2, 2))
        {
            Task task = host.Get<Task>("Mission2/Parking");
            Vehicle forklift = host.Get<Vehicle>("Forklift");
            // stopped with its body both in the bay and in the fail trigger behind it
            GameManager.SetVehicleTransform(VehicleType.Forklift, new Vector3(100, 0, 18), Quaternion.identity);
            // Standing inside the fail trigger fails the task within 2.5 s, even though the body
            // is also in the bay.
            host.Run("wait 2.5");
            Assert.True(task.failed);
            Assert.Contains(Text(host, "FailedWindow/Panel/Desc"), new[] { StringTable.GetString("Mission2.Parking.Fail.1"), StringTable.GetString("Mission2.Parking.Fail.2") });

            // After a further 8 s, no drive lock or parking info has appeared, so the bay no
            // longer counts.
            host.Run("wait 8");
            Assert.False(forklift.driveLocked);
            Assert.False(host.Find("InfoLabel").activeSelf);
            // Reset clears both flags and returns the forklift to z 0.
            host.Run("click ResetButton", "wait 3");
            Assert.False(task.successed || task.failed);
            Assert.False(host.Find("SuccessedWindow").activeSelf);
            Assert.True((forklift.transform.position - new Vector3(100, 0, 0)).magnitude < 0.1f);
        }
    }
}
