// Jobs J10, J12, J2, J3, J4, J22 played through Mission1 of the example's scene.
using UnityEngine;
using Xunit;

public class Mission1Tests
{
    static string Text(TestHost host, string name) { return host.Get<UILabel>(name).text; }

    /// <summary>
    /// This is the half-scale world-to-map mapping, with world z becoming map y.
    /// </summary>
    static Vector3 MapPoint(Vector3 world) { return new Vector3(world.x * 0.5f, world.z * 0.5f, 0); }

    [Fact]
    public void DriveTaskCheckpointsInOrderAndParkingNeedsAStop()
    {
        using (TestHost host = new TestHost())
        {
            host.Run(DrivingTests.IntoDriveTask);
            // At first only checkpoint 1 is active, and Point-1 shows its map position.
            Transform checkpoint1 = host.Find("Drive/Checkpoint-1").transform, checkpoint2 = host.Find("Drive/Checkpoint-2").transform;
            Transform point1 = host.Find("Point-1").transform;
            Assert.True(point1.gameObject.activeSelf);
            Assert.Equal(MapPoint(checkpoint1.position).x, point1.localPosition.x, 3);
            Assert.False(checkpoint2.gameObject.activeSelf);

            // Driving 48 passes checkpoint 1. The marker then moves to checkpoint 2 and the two
            // checkpoints swap their active state.
            host.DriveAhead("Flatbed", 48);
            Assert.Equal(StringTable.GetString("Mission1.Drive.Checkpoint.1"), Text(host, "InfoLabel"));
            Assert.Equal(MapPoint(checkpoint2.position).y, point1.localPosition.y, 3);
            Assert.False(checkpoint1.gameObject.activeSelf);
            Assert.True(checkpoint2.gameObject.activeSelf);

            Task drive = host.Get<Task>("Drive");
            host.Run("slide DriveSlider 0.5");
            // At half drive the loop waits up to 300 × 0.1 s = 30 s for the second checkpoint's
            // text.
            for (int i = 0; i < 300 && Text(host, "InfoLabel") != StringTable.GetString("Mission1.Drive.Checkpoint.2"); i++) host.Run("wait 0.1");
            // The flatbed is still moving 2.1 s later, so the task is withheld and the stop prompt
            // is shown.
            host.Run("wait 2.1");
            Assert.True(host.Get<Vehicle>("Flatbed").absoluteVelocity > 0);
            Assert.False(drive.successed);
            Assert.Equal(StringTable.GetString("Task.StopVehicle"), Text(host, "InfoLabel"));

            // Stopping and waiting 4.5 s completes the task. Two seconds later the task window
            // shows task 2 of 2.
            host.Run("slide DriveSlider 0", "wait 4.5");
            Assert.True(drive.successed);
            host.Run("wait 2");
            Assert.True(host.Find("TaskWindow").activeSelf);
            Assert.Equal(string.Format(StringTable.GetString("Task"), 2, 2), Text(host, "TaskWindow/Panel/Task"));
            Assert.Equal(StringTable.GetString("Mission1.Cones.Title"), Text(host, "TaskWindow/Panel/Title"));
        }
    }

    static TestHost IntoConesTask()
    {
        // The helper skips driving by marking Drive successed directly, then waits out the windows
        // to reach the Cones task window. The caller disposes the returned host.
        TestHost host = new TestHost();
        host.Run(DrivingTests.IntoDriveTask);
        host.Get<Task>("Drive").SetSuccessed();
        host.Run("wait 2.5", "click OkButton", "wait 2");
        Assert.Equal(StringTable.GetString("Mission1.Cones.Title"), Text(host, "TaskWindow/Panel/Title"));
        return host;
    }

    [Fact]
    public void ConesPassedInOrderCompleteMissionAndUnlockForklift()
    {
        using (TestHost host = IntoConesTask())
        {
            Vector3 start = host.Find("Cones/FlatbedStart").transform.position;
            // The Cones task places the flatbed at FlatbedStart, checked on x to one decimal.
            Assert.Equal(start.x, host.Find("Flatbed").transform.position.x, 1);
            // A straight 68 through the cones succeeds. Two seconds later Mission1 succeeds and
            // unlocks the Forklift, while the Platform stays locked.
            host.DriveAhead("Flatbed", 68);
            Assert.True(host.Get<Task>("Cones").successed);

            host.Run("wait 2");
            host.AssertMissionSucceeded("Mission1", VehicleType.Forklift);
            Assert.True(host.Find("UnlockIcon").activeSelf);
            Assert.False(host.Find("ForkliftItem/Lock").activeSelf);
            Assert.True(host.Find("PlatformItem/Lock").activeSelf);

            // After OK and 4.5 s, one of two next-mission hints shows. It is gone 10 s later.
            host.Run("click OkButton", "wait 4.5");
            string hint = Text(host, "InfoLabel");
            Assert.True(host.Find("InfoLabel").activeSelf);
            Assert.True(hint == StringTable.GetString("Task.NextMission.1") || hint == StringTable.GetString("Task.NextMission.2"), hint);
            host.Run("wait 10");
            Assert.False(host.Find("InfoLabel").activeSelf);
        }
    }

    [Fact]
    public void ConeTouchedFailsAndResetPutsFlatbedBack()
    {
        using (TestHost host = IntoConesTask())
        {
            Transform flatbed = host.Find("Flatbed").transform;
            Vector3 cone = host.Find("Cones/Cone-2").transform.position;
            // Placed 12 short of Cone-2 and facing +z, a 14 drive at 0.5 runs into the cone and
            // fails the task.
            GameManager.SetVehicleTransform(VehicleType.Flatbed, new Vector3(cone.x, 0, cone.z - 12), Quaternion.identity);
            host.DriveAhead("Flatbed", 14, 0.5f);
            Task cones = host.Get<Task>("Cones");
            Assert.True(cones.failed);

            host.Run("wait 2");
            Assert.True(host.Find("FailedWindow").activeSelf);
            string fail = Text(host, "FailedWindow/Panel/Desc");
            Assert.True(fail == StringTable.GetString("Mission1.Cones.Fail.1") || fail == StringTable.GetString("Mission1.Cones.Fail.2"), fail);

            // Reset clears the failure and puts the flatbed back at FlatbedStart within 0.1. After
            // 2 s a full 68 drive then succeeds, so the reset gives a fresh attempt.
            host.Run("click ResetButton", "wait 1");
            Assert.False(cones.failed);
            Vector3 start = host.Find("Cones/FlatbedStart").transform.position;
            Assert.True((flatbed.position - start).magnitude < 0.1f);
            host.Run("wait 2");
            host.DriveAhead("Flatbed", 68);
            Assert.True(cones.successed);
        }
    }

    [Fact]
    public void SecondGateFirstFails()
    {
        using (TestHost host = IntoConesTask())
        {
            Vector3 gate1 = host.Find("Cones/Gate-1").transform.position;
            // Starting 8 past Gate-1 means the 30 drive reaches a later gate first, and passing
            // out of order fails.
            GameManager.SetVehicleTransform(VehicleType.Flatbed, new Vector3(gate1.x, 0, gate1.z + 8), Quaternion.identity);
            host.DriveAhead("Flatbed", 30);
            Assert.True(host.Get<Task>("Cones").failed);
        }
    }

    [Fact]
    public void ContinueAfterRestartKeepsUnlocksAndOffersNextMission()
    {
        using (TestHost host = new TestHost())
        {
            host.Run("wait 9");
            Assert.False(host.Find("ContinueButton").activeSelf);
            host.Run("click StartButton");
            // ExecuteSuccess(true) completes Mission1 without playing it. After a restart,
            // Continue keeps the Forklift unlocked and opens Mission2's window.
            host.Get<Mission>("Mission1").ExecuteSuccess(true);

            host.Restart();
            host.Run("wait 9");
            Assert.True(host.Find("ContinueButton").activeInHierarchy);
            host.Run("click ContinueButton");
            Assert.True(GameManager.VehicleUnlocked(VehicleType.Forklift));
            Assert.False(host.Find("ForkliftItem/Lock").activeSelf);
            Assert.False(host.Find("StartWindow").activeSelf);
            Assert.Equal(StringTable.GetString("Mission2.Title"), Text(host, "MissionWindow/Panel/Title"));
        }
    }

    [Fact]
    public void StartingAnewAfterASaveAsksFirst()
    {
        using (TestHost host = new TestHost())
        {
            // A stored Mission1 success key makes StartButton ask before wiping progress. No
            // returns to the start window, and Yes resets the key to 0 and shows the welcome.
            PlayerPrefs.SetInt("Mission1.Sucessed", 1);
            PlayerPrefs.Save();
            host.Restart();
            host.Run("wait 9", "click StartButton");
            Assert.True(host.Find("QuestionWindow").activeSelf);
            Assert.Equal(StringTable.GetString("NewGame.Question"), Text(host, "QuestionWindow/Panel/Question"));
            host.Run("click NoButton");
            Assert.True(host.Find("StartWindow").activeSelf);
            host.Run("click StartButton", "click YesButton");
            Assert.Equal(0, PlayerPrefs.GetInt("Mission1.Sucessed", 0));
            Assert.Equal(StringTable.GetString("Message.Welcome"), Text(host, "MessageWindow/Panel/Message"));

            // Quitting with Yes and restarting hides ContinueButton again.
            host.Run("key Escape", "click YesButton");
            host.Restart();
            host.Run("wait 9");
            Assert.False(host.Find("ContinueButton").activeSelf, "the new game was written on quit");
        }
    }
}
