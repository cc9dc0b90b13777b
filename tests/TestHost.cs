// Test helper: a fresh example scene on its own PlayerPrefs file.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class TestHost : Host, IDisposable
{
    readonly string prefsPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");

    public TestHost()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", prefsPath);
        Start();
    }

    /// <summary>Runs the commands in order and returns the last one's output.</summary>
    public string Run(params string[] commands)
    {
        string output = "";
        foreach (string command in commands) output = Execute(command);
        return output;
    }

    /// <summary>Starts the example again on the same PlayerPrefs file, as a second run would.</summary>
    public void Restart() { Start(); }

    public GameObject Find(string name)
    {
        string error;
        return Find(name, out error);
    }

    /// <summary>How far in degrees the rotation turns away from none.</summary>
    public static float Angle(Quaternion q) { return 2 * Mathf.Atan2(new Vector3(q.x, q.y, q.z).magnitude, Mathf.Abs(q.w)) * Mathf.Rad2Deg; }

    public T Get<T>(string name) where T : Component { return Find(name).GetComponent<T>(); }

    /// <summary>
    /// Marks the missions before it done (as a saved game), continues into it and starts its task,
    /// the tasks before that marked done.
    /// </summary>
    public static TestHost IntoMission(int number, int task = 0)
    {
        TestHost host = new TestHost();
        for (int i = 1; i < number; i++) PlayerPrefs.SetInt("Mission" + i + ".Sucessed", 1);
        PlayerPrefs.Save();
        host.Restart();
        host.Run("wait 9", "click ContinueButton", "click AcceptButton", "click OkButton", "click OkButton", "wait 2");
        for (int i = 0; i < task; i++)
        {
            host.Get<Mission>("Mission" + number).tasks[i].SetSuccessed();
            host.Run("wait 2.1", "click OkButton", "wait 2");
        }
        return host;
    }

    /// <summary>The success window of the mission, with the unlocked vehicle's icon, the unlock and the save.</summary>
    public void AssertMissionSucceeded(string mission, VehicleType unlocked)
    {
        Assert.True(Find("SuccessedWindow").activeSelf);
        Assert.Equal(StringTable.GetString(mission + ".Successed"), Get<UILabel>("SuccessedWindow/Panel/Desc").text);
        Assert.Equal(unlocked + "-Icon", Get<UISprite>("SuccessedWindow/Panel/UnlockIcon").spriteName);
        Assert.True(GameManager.VehicleUnlocked(unlocked));
        Assert.Equal(1, PlayerPrefs.GetInt(mission + ".Sucessed", 0));
    }

    /// <summary>
    /// Drives the vehicle ahead with the given throttle, then pulls the slider back to the handbrake
    /// so that it comes to rest about at distance metres ahead of where it started.
    /// </summary>
    public void DriveAhead(string vehicle, float distance, float throttle = 1.0f)
    {
        Transform body = Find(vehicle).transform;
        Vehicle v = body.GetComponent<Vehicle>();
        Vector3 target = body.position + body.forward * distance;
        Execute(string.Format(System.Globalization.CultureInfo.InvariantCulture, "slide DriveSlider {0}", throttle));
        for (int i = 0; i < 1200; i++)
        {
            float speed = v.velocity / 3.6f;
            if (Vector3.Dot(target - body.position, body.forward) <= speed * speed / 7.0f) break;
            Execute("wait 0.05");
        }
        Execute("slide DriveSlider 0");
        Execute("wait 3");
    }

    public void Dispose()
    {
        Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
        Engine.Reset();
        if (File.Exists(prefsPath)) File.Delete(prefsPath);
    }
}
