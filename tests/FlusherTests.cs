// Job J17 (flusher, Mission4) through the example's scene, and the tube and canal rules it rests on.
using UnityEngine;
using Xunit;

public class FlusherTests
{
    static bool Active(TestHost host, string name) { return host.Find(name).activeSelf; }
    /// <summary>
    /// Gives empty text while the label is hidden, so a hidden label and an empty message compare
    /// alike.
    /// </summary>
    static string Info(TestHost host) { return Active(host, "InfoLabel") ? host.Get<UILabel>("InfoLabel").text : ""; }

    /// <summary>Drives on until the canal lies where the turned and moved tube hangs.</summary>
    static void DriveToCanal(TestHost host, int canal)
    {
        Transform flusher = host.Find("Flusher").transform, target = host.Find("Canal-" + canal).transform;
        // The stop point is the canal minus an offset of 1.65 sideways and 4.4 along the canal's
        // rotation; for a canal at the origin without rotation it is (-1.65, 0, -4.4). Its
        // distance along the flusher's forward axis is passed to DriveAhead.
        Vector3 stop = target.position - target.rotation * new Vector3(1.65f, 0, 4.4f);
        host.DriveAhead("Flusher", Vector3.Dot(stop - flusher.position, flusher.forward), 0.4f);
    }

    /// <summary>Turns and moves the tube out, taps the manhole, then holds the tube slider at extend.</summary>
    static void OpenAndExtend(TestHost host, int canal)
    {
        // CrossSlider at 1 1 for 7 s turns and moves the tube out; it is released before the
        // manhole tap, then TubeSlider is held at -1 for 4.5 s.
        host.Run("slide CrossSlider 1 1", "wait 7", "slide CrossSlider 0 0", "tap Canal-" + canal + "/Manhole", "slide TubeSlider -1", "wait 4.5");
    }

    static void Retract(TestHost host)
    {
        // Undoes OpenAndExtend in reverse order: the tube goes in first for 4.5 s, then the cross
        // movement goes back for 7 s, and each slider is released afterwards.
        host.Run("slide TubeSlider 1", "wait 4.5", "slide TubeSlider 0", "slide CrossSlider -1 -1", "wait 7", "slide CrossSlider 0 0");
    }

    [Fact]
    public void CanalsOpenedAndFlushedInOrderThenDriveModeCompleteMission4AndUnlockGarbage()
    {
        using (TestHost host = TestHost.IntoMission(4))
        {
            Flusher flusher = host.Get<Flusher>("Flusher");
            Canal canal1 = host.Get<Canal>("Canal-1"), canal2 = host.Get<Canal>("Canal-2");
            // Only canal 1 is active at the start; canal 2 becomes active once canal 1 is flushed.
            Assert.True(canal1.activeFlag);
            Assert.False(canal2.activeFlag);
            DriveToCanal(host, 1);

            Vector3 tube = host.Find("TubeEnd").transform.position;
            host.Run("slide CrossSlider 1 1", "wait 7", "slide CrossSlider 0 0");
            Assert.True((host.Find("TubeEnd").transform.position - tube).magnitude > 1.0f, "turned and moved");
            // While the tube is out, the flusher's rigidbody is kinematic and the drive UI is
            // hidden.
            Assert.True(host.Get<Rigidbody>("Flusher").isKinematic);
            Assert.False(Active(host, "DriveUI"));
            host.Run("tap Canal-1/Manhole");
            Assert.False(Active(host, "Canal-1/Manhole"));
            Assert.True(Active(host, "Canal-1/Trigger"));

            // Extending over an open canal brings Tube2 and TubeEnd to -1.1 local z each, to three
            // decimals; entering sets enterFlag and shows the cleaning message.
            host.Run("slide TubeSlider -1", "wait 4.5");
            Assert.Equal(-1.1f, host.Find("Tube1/Tube2").transform.localPosition.z, 3);
            Assert.Equal(-1.1f, host.Find("TubeEnd").transform.localPosition.z, 3);
            Assert.True(canal1.enterFlag);
            Assert.Equal(StringTable.GetString("Task.Cleaning"), Info(host));
            // Cleaning is not yet ready after 7 s but is done after 8.2 s in all; then canal 2
            // becomes active and Point-1 sits at half of canal 2's x.
            host.Run("wait 7");
            Assert.False(canal1.readyFlag);
            host.Run("wait 1.2");
            Assert.Equal(StringTable.GetString("Task.CleaningDone"), Info(host));
            Assert.True(canal2.activeFlag);
            Assert.False(canal1.activeFlag);
            Assert.Equal(canal2.position.x * 0.5f, host.Find("Point-1").transform.localPosition.x, 2);

            // Retracting returns to drive mode, shows the manhole again and restores the drive UI.
            Retract(host);
            Assert.True(flusher.driveMode);
            Assert.True(Active(host, "Canal-1/Manhole"));
            Assert.True(Active(host, "DriveUI"));

            DriveToCanal(host, 2);
            OpenAndExtend(host, 2);
            host.Run("wait 8.2");
            Assert.Equal(StringTable.GetString("Task.CleaningDone"), Info(host));
            // After the last canal is flushed, the Canals task still waits; success and the
            // Garbage unlock come only once the tube is retracted into drive mode.
            host.Run("wait 4");
            Assert.False(host.Get<Task>("Canals").successed, "waits for drive mode");
            Retract(host);
            host.Run("wait 4");
            host.AssertMissionSucceeded("Mission4", VehicleType.Garbage);
        }
    }

    [Fact]
    public void WithoutAnOpenCanalTheTubeStopsAtEightyPercentAndFreezesTurnAndMove()
    {
        using (TestHost host = TestHost.IntoMission(4))
        {
            // Without a tapped manhole, Tube2 stops at -0.88, which is 80 percent of -1.1, and
            // TubeEnd stays at -0.3; a cross move is then refused.
            host.Run("slide CrossSlider 1 1", "wait 7", "slide TubeSlider -1", "wait 4");
            Assert.Equal(-0.88f, host.Find("Tube1/Tube2").transform.localPosition.z, 3);
            Assert.Equal(-0.3f, host.Find("TubeEnd").transform.localPosition.z, 3);
            Assert.StartsWith("refused", host.Run("slide CrossSlider -1 -1"));
            // The tube sound is found by clip name; switching to the flatbed and back stops it
            // while the tube is still held out.
            AudioSource tubeSound = System.Array.Find(host.Find("Flusher").GetComponents<AudioSource>(), s => s.clip.name == "Flusher-Tube");
            Assert.True(tubeSound.isPlaying);
            host.Run("click VehicleButton", "click FlatbedItem", "wait 1");
            Assert.False(tubeSound.isPlaying, "switched away while the tube is held out");
            host.Run("click VehicleButton", "click FlusherItem", "wait 1");

            // Retracting from the stopped extension brings Tube2 back to 0 and clears the
            // kinematic flag again.
            Retract(host);
            Assert.True(host.Get<Flusher>("Flusher").driveMode);
            Assert.Equal(0.0f, host.Find("Tube1/Tube2").transform.localPosition.z, 3);
            Assert.False(host.Get<Rigidbody>("Flusher").isKinematic);
        }
    }

    [Fact]
    public void PullingTheTubeOutBeforeCleaningEndsClosesTheCanalUnfinished()
    {
        using (TestHost host = TestHost.IntoMission(4))
        {
            Canal canal1 = host.Get<Canal>("Canal-1");
            DriveToCanal(host, 1);
            OpenAndExtend(host, 1);
            Assert.Equal(StringTable.GetString("Task.Cleaning"), Info(host));

            // Pulling the tube back clears the message within 0.1 s; after 4 s canal 1 is reset,
            // with both flags cleared, still active, the manhole shown and the trigger hidden, and
            // canal 2 is not activated.
            host.Run("slide TubeSlider 1", "wait 0.1");
            Assert.Equal("", Info(host));
            host.Run("wait 4");
            Assert.False(canal1.enterFlag);
            Assert.False(canal1.readyFlag);
            Assert.True(canal1.activeFlag);
            Assert.True(Active(host, "Canal-1/Manhole"));
            Assert.False(Active(host, "Canal-1/Trigger"));
            Assert.False(host.Get<Canal>("Canal-2").activeFlag);
        }
    }
}
