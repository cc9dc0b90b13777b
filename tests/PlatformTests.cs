// Job J16 (platform, Mission3) through the example's scene, and the work-stage rules it rests on.
using UnityEngine;
using Xunit;

/// <summary>
/// Each test enters Mission3 and works the platform through slider and action commands: it drives
/// until the turret is beside a lamp, lowers the outriggers, swings and raises the boom, and
/// extends the piston until the lamp lights. The asserts pin down the work-stage rules. Lowered
/// outriggers lock driving and make the body kinematic, the outriggers refuse to come down while
/// moving and stay down while the boom is out, lamps count only in order, and the task completes
/// only back in drive mode.
/// </summary>
public class PlatformTests
{
    static bool Active(TestHost host, string name) { return host.Find(name).activeSelf; }

    /// <summary>Drives on until the turret (2.5 m behind the centre) is abeam of the lamp.</summary>
    static void DriveToLamp(TestHost host, int lamp)
    {
        Transform platform = host.Find("Platform").transform;
        // Distance = lamp z + 2.5 − platform z. For example, a lamp at z 20 and the platform at z
        // 10 give 12.5 m at throttle 0.6.
        host.DriveAhead("Platform", host.Find("Lamp-" + lamp).transform.position.z + 2.5f - platform.position.z, 0.6f);
    }

    /// <summary>Outriggers down, boom turned right and raised, then extended until the lamp lights (at most 4 s).</summary>
    static void ReachLamp(TestHost host, int lamp)
    {
        // The outriggers get 2.5 s to come down before the boom moves. Turning and raising are
        // held together for 5 s.
        host.Run("slide OutRigSlider 1", "wait 2.5", "action PlatformTurn 1", "action PlatformMove 1", "wait 5", "action PlatformPiston 1");
        // This polls for up to 40 × 0.1 s. The piston is stopped whether or not the lamp lit, so
        // callers assert the light themselves.
        for (int i = 0; i < 40 && !Active(host, "Lamp-" + lamp + "/Light"); i++) host.Run("wait 0.1");
        host.Run("action PlatformPiston 0");
    }

    static void Stow(TestHost host)
    {
        // Boom, turn and piston all run back for 5 s before the outriggers go up. Outriggers
        // ordered up while the boom is out stay down.
        host.Run("action PlatformPiston -1", "action PlatformMove -1", "action PlatformTurn -1", "wait 5", "slide OutRigSlider -1", "wait 2.5", "slide OutRigSlider 0");
    }

    [Fact]
    public void LampsReachedInOrderThenStowedCompleteMission3AndUnlockFlusher()
    {
        using (TestHost host = TestHost.IntoMission(3))
        {
            Vehicle vehicle = host.Get<Vehicle>("Platform");
            Platform platform = host.Get<Platform>("Platform");
            Transform basket = host.Find("Basket").transform;
            Assert.Equal(StringTable.GetString("Mission3.Lamps.Title"), host.Get<Task>("Lamps").title);
            // At the start only the first checkpoint is shown.
            Assert.True(Active(host, "Lamps/Checkpoint-1"));
            Assert.False(Active(host, "Lamps/Checkpoint-2"));
            DriveToLamp(host, 1);

            host.Run("slide OutRigSlider 1", "wait 2.5");
            // Fully lowered outriggers sit at local y 0.3, and they rest at 0.9 when raised.
            // Lowering them locks driving, makes the rigidbody kinematic, leaves drive mode and
            // hides DriveUI.
            Assert.Equal(0.3f, host.Find("OutRig").transform.localPosition.y, 3);
            Assert.True(vehicle.driveLocked);
            Assert.True(vehicle.rigidbody.isKinematic);
            Assert.False(platform.driveMode);
            Assert.False(Active(host, "DriveUI"));
            float basketHeight = basket.position.y;
            host.Run("action PlatformTurn 1", "action PlatformMove 1", "wait 5");
            Assert.True(basket.position.x > vehicle.transform.position.x + 1.5f, "turned right");
            Assert.True(basket.position.y > basketHeight + 3, "raised");
            // The basket stays level while the boom is turned and raised. Its x pitch stays at 0
            // to one decimal place.
            Assert.Equal(0.0f, basket.eulerAngles.x, 1);
            host.Run("slide OutRigSlider 0", "action PlatformTurn 0", "action PlatformMove 0");

            ReachLamp(host, 1);
            Assert.True(Active(host, "Lamp-1/Light"));
            Assert.False(Active(host, "Lamp-1/Dark"));
            // Lighting lamp 1 shows its checkpoint text and moves the marker on to checkpoint 2.
            Assert.Equal(StringTable.GetString("Mission3.Lamps.Checkpoint.1"), host.Get<UILabel>("InfoLabel").text);
            Assert.False(Active(host, "Lamps/Checkpoint-1"));
            Assert.True(Active(host, "Lamps/Checkpoint-2"));

            Stow(host);
            Assert.True(platform.driveMode);
            Assert.False(vehicle.driveLocked);
            Assert.False(vehicle.rigidbody.isKinematic);
            Assert.True(Active(host, "DriveUI"));
            // Stowing restores drive mode, unlocks driving and returns the boom to no rotation.
            Assert.Equal(Quaternion.identity, host.Find("Boom").transform.localRotation);

            DriveToLamp(host, 2);
            ReachLamp(host, 2);
            Assert.True(Active(host, "Lamp-2/Light"));
            Assert.Equal(StringTable.GetString("Mission3.Lamps.Checkpoint.2"), host.Get<UILabel>("InfoLabel").text);
            host.Run("wait 4");
            // Lamp 2 is lit, but the task waits until the platform is back in drive mode.
            Assert.False(host.Get<Task>("Lamps").successed, "waits for drive mode");

            Stow(host);
            host.Run("wait 4");
            // Stowing after the last lamp completes Mission3, which unlocks the flusher.
            host.AssertMissionSucceeded("Mission3", VehicleType.Flusher);
        }
    }

    [Fact]
    public void SecondLampFirstCountsNothing()
    {
        using (TestHost host = TestHost.IntoMission(3))
        {
            DriveToLamp(host, 2);
            ReachLamp(host, 2);
            // Reaching lamp 2 while checkpoint 1 is still open lights nothing and shows no info.
            Assert.False(Active(host, "Lamp-2/Light"));
            Assert.True(Active(host, "Lamp-2/Dark"));
            Assert.False(Active(host, "InfoLabel"));
            Assert.True(Active(host, "Lamps/Checkpoint-1"));
        }
    }

    [Fact]
    public void BoomNeedsLoweredOutriggersWhichNeedAStandstillAndStayWhileBoomIsOut()
    {
        using (TestHost host = TestHost.IntoMission(3))
        {
            Vehicle vehicle = host.Get<Vehicle>("Platform");
            Transform outRig = host.Find("OutRig").transform, boom = host.Find("Boom").transform;
            host.Run("action PlatformTurn 1", "wait 1");
            // Turning with the outriggers up leaves the boom unmoved and the platform in drive
            // mode.
            Assert.Equal(Quaternion.identity, boom.localRotation);
            Assert.True(host.Get<Platform>("Platform").driveMode);

            host.Run("slide DriveSlider 1", "wait 1.5");
            // While moving, the outrigger slider command returns output that starts with
            // "refused". The action command that follows also leaves the outriggers at 0.9 and the
            // body non-kinematic.
            Assert.StartsWith("refused", host.Run("slide OutRigSlider 1"));
            host.Run("action PlatformOutRig 1", "wait 1");
            Assert.Equal(0.9f, outRig.localPosition.y, 3);
            Assert.False(vehicle.rigidbody.isKinematic);
            host.Run("action PlatformOutRig 0", "slide DriveSlider 0", "wait 5");

            // the turn held since the start begins once the outriggers are fully down
            host.Run("slide OutRigSlider 1", "wait 3.5", "slide OutRigSlider -1", "wait 2");
            // The up order at 304 has 2 s to act, yet the outriggers stay at 0.3 and driving stays
            // locked because the boom is turned.
            Assert.NotEqual(Quaternion.identity, boom.localRotation);
            Assert.Equal(0.3f, outRig.localPosition.y, 3);
            Assert.True(vehicle.driveLocked);

            // The outrigger slider is still at -1. Once the boom is back at no rotation, the
            // outriggers rise to 0.9 and drive mode returns.
            host.Run("action PlatformTurn -1", "wait 6");
            Assert.Equal(Quaternion.identity, boom.localRotation);
            Assert.True(host.Get<Platform>("Platform").driveMode);
            Assert.Equal(0.9f, outRig.localPosition.y, 3);
            Assert.False(vehicle.rigidbody.isKinematic);
        }
    }

    [Fact]
    public void SwitchingVehiclesKeepsAWorkingPlatformLocked()
    {
        using (TestHost host = TestHost.IntoMission(3))
        {
            Vehicle vehicle = host.Get<Vehicle>("Platform");
            // Switching to the flatbed with the outriggers down hides PlatformUI.
            host.Run("slide OutRigSlider 1", "wait 2.5", "click VehicleButton", "click FlatbedItem", "wait 1");
            Assert.False(Active(host, "PlatformUI"));
            host.Run("click VehicleButton", "click PlatformItem", "wait 0.5");
            // Switching back keeps the lock and the kinematic body, and shows PlatformUI instead
            // of DriveUI.
            Assert.True(GameManager.IsCurrentVehicle(vehicle));
            Assert.True(vehicle.rigidbody.isKinematic);
            Assert.True(vehicle.driveLocked);
            Assert.False(Active(host, "DriveUI"));
            Assert.True(Active(host, "PlatformUI"));
        }
    }

    [Fact]
    public void ResetTaskStowsPlatformAndDarkensLampAgain()
    {
        using (TestHost host = TestHost.IntoMission(3))
        {
            DriveToLamp(host, 1);
            ReachLamp(host, 1);
            Assert.True(Active(host, "Lamp-1/Light"));

            // The reset is reached through the mission button and the OK button.
            host.Run("click MissionButton", "click OkButton", "click ResetButton", "wait 1");
            Assert.False(Active(host, "Lamp-1/Light"));
            Assert.True(Active(host, "Lamp-1/Dark"));
            Assert.True(Active(host, "Lamps/Checkpoint-1"));
            Assert.False(Active(host, "Lamps/Checkpoint-2"));
            Platform platform = host.Get<Platform>("Platform");
            Assert.True(platform.driveMode);
            Assert.False(platform.rigidbody.isKinematic);
            Assert.Equal(Quaternion.identity, host.Find("Boom").transform.localRotation);
            // Reset darkens the lamp, resets the checkpoints, stows the platform and puts it back
            // at z -150.
            Assert.Equal(-150.0f, platform.transform.position.z, 1);
        }
    }
}
