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

    public T Get<T>(string name) where T : Component { return Find(name).GetComponent<T>(); }

    public void Dispose()
    {
        Assert.Empty(Engine.Errors);
        Engine.Reset();
        if (File.Exists(prefsPath)) File.Delete(prefsPath);
    }
}
