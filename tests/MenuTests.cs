// Jobs J1, J2 (start), J5 and J21 played through the example's scene.
using UnityEngine;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// This uses activeInHierarchy, so an object under an inactive window counts as hidden even
    /// when its own flag is set.
    /// </summary>
    static bool Active(TestHost host, string name) { return host.Find(name).activeInHierarchy; }
    static string Text(TestHost host, string name) { return host.Get<UILabel>(name).text; }

    [Fact]
    public void StartScreenLeadsThroughWelcomeToMissionWindow()
    {
        using (TestHost host = new TestHost())
        {
            // The logo is still up at 7 s, and the start window shows by 9 s.
            host.Run("wait 7");
            Assert.True(Active(host, "LogoWindow"));
            // "show" returns a text dump of the scene. With no save, the dump holds no
            // ContinueButton.
            string shown = host.Run("wait 2", "show");
            Assert.Contains("[StartWindow]", shown);
            Assert.Contains("StartButton", shown);
            Assert.DoesNotContain("ContinueButton", shown);

            host.Run("click StartButton");
            Assert.True(Active(host, "MessageWindow"));
            Assert.Equal(StringTable.GetString("Message.Welcome"), Text(host, "MessageWindow/Panel/Message"));
            // The check pins the language of the loaded string table as well as the key.
            Assert.StartsWith("Willkommen", Text(host, "MessageWindow/Panel/Message"));

            // Each OK pages from Welcome to Tutorial. The second OK opens Mission1's window, whose
            // two task entries carry a ":- " prefix, and Task-3 stays hidden.
            host.Run("click OkButton");
            Assert.Equal(StringTable.GetString("Message.Tutorial"), Text(host, "MessageWindow/Panel/Message"));
            host.Run("click OkButton");
            Assert.False(Active(host, "MessageWindow"));
            Assert.True(Active(host, "MissionWindow"));
            Assert.Equal(StringTable.GetString("Mission1.Title"), Text(host, "MissionWindow/Panel/Title"));
            Assert.Equal(StringTable.GetString("Mission1.Desc"), Text(host, "MissionWindow/Panel/Desc"));
            Assert.Equal(":- " + StringTable.GetString("Mission1.Drive.Title"), Text(host, "Task-1"));
            Assert.Equal(":- " + StringTable.GetString("Mission1.Cones.Title"), Text(host, "Task-2"));
            Assert.False(Active(host, "Task-3"));
        }
    }

    [Fact]
    public void AcceptingMissionShowsInfoThenFirstTaskAndFlatbed()
    {
        using (TestHost host = new TestHost())
        {
            // Nine seconds reaches the start window. The clicks then pass both messages and accept
            // Mission1, and the other menu tests replay the same chain.
            host.Run("wait 9", "click StartButton", "click OkButton", "click OkButton", "click AcceptButton");
            Assert.Equal(StringTable.GetString("Mission1.Info"), Text(host, "MessageWindow/Panel/Message"));

            host.Run("click OkButton");
            Assert.True(Active(host, "TaskWindow"));
            // The "Task" format filled with 1 and 2 numbers the current task out of the mission's
            // count.
            Assert.Equal(string.Format(StringTable.GetString("Task"), 1, 2), Text(host, "TaskWindow/Panel/Task"));
            Assert.Equal(StringTable.GetString("Mission1.Drive.Title"), Text(host, "TaskWindow/Panel/Title"));
            Assert.False(Active(host, "TaskWindow/Panel/ResetButton"));

            // The final OK closes the task window and brings up the HUD buttons and the map, with
            // the Flatbed as camera target.
            string shown = host.Run("click OkButton", "show");
            Assert.False(Active(host, "TaskWindow"));
            foreach (string name in new[] { "MissionButton", "CameraButton", "MapButton", "VehicleButton", "MapWindow" })
                Assert.True(Active(host, name), name);
            Assert.Contains("vehicle: Flatbed", shown);
            Assert.Same(host.Find("Flatbed"), GameManager.GetCameraTarget());
        }
    }

    [Fact]
    public void EscapeQuitsFromStartScreen()
    {
        using (TestHost host = new TestHost())
        {
            // On the start screen Escape quits at once, with no question.
            host.Run("wait 9", "key Escape");
            Assert.True(host.Quit);
        }
    }

    [Fact]
    public void EscapeInGameAsksAndNoRestoresWindow()
    {
        using (TestHost host = new TestHost())
        {
            host.Run("wait 9", "click StartButton", "click OkButton", "click OkButton", "click AcceptButton", "click OkButton");
            Assert.True(Active(host, "TaskWindow"));

            // In game, Escape hides the open TaskWindow behind a question. No brings back that
            // same window, and Yes quits.
            host.Run("key Escape");
            Assert.False(host.Quit);
            Assert.True(Active(host, "QuestionWindow"));
            Assert.False(Active(host, "TaskWindow"));
            Assert.Equal(StringTable.GetString("ExitGame.QuestionMission"), Text(host, "QuestionWindow/Panel/Question"));

            host.Run("click NoButton");
            Assert.False(Active(host, "QuestionWindow"));
            Assert.True(Active(host, "TaskWindow"));

            host.Run("click OkButton", "key Escape", "click YesButton");
            Assert.True(host.Quit);
        }
    }

    [Fact]
    public void EscapeBeforeAnyMissionAsksWithoutMissionText()
    {
        using (TestHost host = new TestHost())
        {
            // CloseButton leaves the mission window without accepting, so Escape asks with the
            // no-mission text.
            host.Run("wait 9", "click StartButton", "click OkButton", "click OkButton", "click CloseButton", "key Escape");
            Assert.Equal(StringTable.GetString("ExitGame.QuestionNoMission"), Text(host, "QuestionWindow/Panel/Question"));
            host.Run("click NoButton");
            Assert.False(Active(host, "QuestionWindow"));
            Assert.True(Active(host, "MissionButton"));
        }
    }

    [Fact]
    public void LabelWithUnknownKeyShowsTheKey()
    {
        using (TestHost host = new TestHost())
        {
            // Renaming the Mission1 object changes the keys the labels look up, so these keys are
            // built from the object name. A key with no entry is shown as it is.
            host.Find("Mission1").name = "MissionX";
            host.Run("wait 9", "click StartButton", "click OkButton", "click OkButton");
            Assert.Equal("MissionX.Title", Text(host, "MissionWindow/Panel/Title"));
            Assert.Equal(":- MissionX.Drive.Title", Text(host, "Task-1"));
        }
    }
}
