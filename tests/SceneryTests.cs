// Jobs J20 (traffic lights), J23 (HUD), J24 (DebugOutput) and J25 (meshes) through the example's
// scene, and the rules they rest on.
using UnityEngine;
using Xunit;

/// <summary>
/// The tests read scene state after timed waits: traffic light lamps and path stop flags, the FPS
/// label's text and colour, the drive panel's slide and fade, the GUI labels from DebugOutput, and
/// the Billboard and Dirt meshes. Lit turns a light set into a string of lamp initials, and
/// AssertLights compares both sets and both paths at once.
/// </summary>
public class SceneryTests
{
    /// <summary>Which lamps of the set are lit, e.g. "G" for green; both posts of a set must agree.</summary>
    static string Lit(TestHost host, string set)
    {
        // The initials are added in red, yellow, green order. For example, only green gives "G",
        // and red with yellow gives "RY".
        string lit = "";
        foreach (string color in new[] { "Red", "Yellow", "Green" })
        {
            bool on = host.Find("Light-" + set + "1/" + color).activeSelf;
            // The two posts of a set must match lamp by lamp, or the test fails here.
            Assert.Equal(on, host.Find("Light-" + set + "2/" + color).activeSelf);
            if (on) lit += color[0];
        }
        return lit;
    }

    static void AssertLights(TestHost host, string a, string b, bool aStops, bool bStops)
    {
        Assert.Equal(a + " " + b, Lit(host, "A") + " " + Lit(host, "B"));
        // A path's stopFlag is set on yellow and red, and cleared only on green.
        Assert.Equal(aStops, host.Get<Path>("Path/Path-A").stopFlag);
        Assert.Equal(bStops, host.Get<Path>("Path/Path-B").stopFlag);
    }

    [Fact]
    public void CrossroadCyclesGreenYellowRedAndStopsThePaths()
    {
        using (TestHost host = new TestHost())
        {
            host.Run("wait 1");
            AssertLights(host, "G", "R", false, true);
            // The waits add up as follows: A turns yellow by 10.1 s, both are red by 12.1 s, B is
            // green by 14.1 s, B is yellow by 24.1 s, both are red by 26.1 s, and A is green again
            // by 28.1 s.
            host.Run("wait 9.1");
            AssertLights(host, "Y", "R", true, true);
            host.Run("wait 2");
            AssertLights(host, "R", "R", true, true);
            host.Run("wait 2");
            AssertLights(host, "R", "G", true, false);
            host.Run("wait 10");
            AssertLights(host, "R", "Y", true, true);
            host.Run("wait 2");
            AssertLights(host, "R", "R", true, true);
            host.Run("wait 2");
            AssertLights(host, "G", "R", false, true);
        }
    }

    [Fact]
    public void FpsLabelReadsTheRateTwiceASecondColouredByRate()
    {
        using (TestHost host = new TestHost())
        {
            UILabel label = host.Get<UILabel>("FPSLabel");
            host.Run("wait 1");
            // With the default frames the rate reads 60.00, shown in green.
            Assert.Equal("60.00 FPS", label.text);
            Assert.Equal(Color.green, label.color);
            label.text = "";
            // A cleared label stays empty for 0.4 s and is rewritten by 0.6 s, so the label is
            // refreshed twice a second.
            host.Run("wait 0.4");
            Assert.Equal("", label.text);
            host.Run("wait 0.2");
            Assert.Equal("60.00 FPS", label.text);

            // Twenty frames of 0.05 s make 1 s at 20 FPS, shown in yellow. Six frames of 0.2 s
            // make 1.2 s at 5 FPS, shown in red.
            for (int i = 0; i < 20; i++) Engine.Frame(0.05f);
            Assert.Equal("20.00 FPS", label.text);
            Assert.Equal(Color.yellow, label.color);
            for (int i = 0; i < 6; i++) Engine.Frame(0.2f);
            Assert.Equal("5.00 FPS", label.text);
            Assert.Equal(Color.red, label.color);
        }
    }

    [Fact]
    public void DrivePanelSlidesInAndFadesOnceTheEngineRunsAgainAfterAVehicleChange()
    {
        using (TestHost host = TestHost.IntoMission(2))
        {
            Transform drive = host.Find("DriveUI").transform;
            UIPanel panel = host.Get<UIPanel>("DriveUI/Panel");
            Assert.Equal(Vector3.zero, drive.localPosition);
            Assert.Equal(1.0f, panel.alpha);

            host.Run("click VehicleButton", "click FlatbedItem");
            // Changing vehicle hides the panel at once by setting alpha to 0 and moving it down
            // 1.5 screen heights.
            Assert.Equal(0.0f, panel.alpha);
            Assert.Equal(-Screen.height * 1.5f, drive.localPosition.y);
            Assert.False(host.Get<Vehicle>("Flatbed").engineStarted);
            // The slide-in waits for the new vehicle's engine to start. This polls for up to 5 s.
            for (int i = 0; i < 50 && !host.Get<Vehicle>("Flatbed").engineStarted; i++) host.Run("wait 0.1");
            host.Run("wait 0.2");
            // Midway through, 0.2 s after the engine starts, the panel is still below its place
            // and part-faded. By 0.7 s it is fully back.
            Assert.True(drive.localPosition.y < 0 && panel.alpha > 0 && panel.alpha < 1, "sliding and fading in");
            host.Run("wait 0.5");
            Assert.Equal(Vector3.zero, drive.localPosition);
            Assert.Equal(1.0f, panel.alpha);
        }
    }

    [Fact]
    public void DebugOutputKeepsTheLastTenLinesNewestLast()
    {
        using (TestHost host = new TestHost())
        {
            for (int i = 1; i <= 3; i++) DebugOutput.DrawText("line " + i);
            host.Run("wait 0.1");
            // Lines given to DrawText appear in GUI.labels only after a frame has run.
            Assert.Equal(new[] { "line 1", "line 2", "line 3" }, GUI.labels);
            for (int i = 4; i <= 12; i++) DebugOutput.DrawText("line " + i);
            host.Run("wait 0.1");
            Assert.Equal(10, GUI.labels.Count);
            for (int i = 0; i < 10; i++) Assert.Equal("line " + (i + 3), GUI.labels[i]);
            Assert.Contains("gui: line 12", host.Show());
        }
    }

    [Fact]
    public void BillboardAndDirtBuildTheirQuads()
    {
        using (TestHost host = TestHost.IntoMission(6))
        {
            Billboard billboard = host.Get<Billboard>("Billboard");
            Mesh mesh = host.Get<MeshFilter>("Billboard").mesh;
            // For example, a texture 256 pixels high gives top = 0.5 − 3/256 = 0.48828125.
            float top = 0.5f - 3.0f / billboard.material.mainTexture.height;
            Assert.Equal(new[] { new Vector2(0.4f, 0.25f), new Vector2(0.6f, 0.25f), new Vector2(0.4f, top), new Vector2(0.6f, top) }, mesh.uv);
            // uv2 carries the ±6 half-width, and the top vertices sit 12 up.
            Assert.Equal(new[] { new Vector2(-6, 0), new Vector2(6, 0), new Vector2(-6, 0), new Vector2(6, 0) }, mesh.uv2);
            Assert.Equal(12.0f, mesh.vertices[3].y);
            Assert.Equal(new[] { 0, 2, 1, 2, 3, 1 }, mesh.triangles);
            BoxCollider box = host.Get<BoxCollider>("Billboard");
            Assert.Equal(new Vector3(0, 6, 0), box.center);
            // The box spans the quad's full 12 height, centred at half that height.
            Assert.Equal(new Vector3(0.5f, 12, 0.5f), box.size);
            Assert.Same(billboard.material, host.Get<MeshRenderer>("Billboard").sharedMaterial);

            // changed fields need UpdateMesh: a column past the last one clamps, no collider wanted removes it
            billboard.imageColumnIndex = 9;
            billboard.colliderGenerate = false;
            billboard.UpdateMesh();
            // Column 9 clamps to the last column, which starts at u 0.8.
            Assert.Equal(0.8f, host.Get<MeshFilter>("Billboard").mesh.uv[0].x, 4);
            Assert.Null(host.Get<BoxCollider>("Billboard"));

            Mesh dirt = host.Get<MeshFilter>("Dirt-1").mesh;
            // Each dirt patch is a flat 3 × 3 quad. Its bounds are 0.1 deep.
            Assert.Equal(new[] { new Vector3(-1.5f, 0, -1.5f), new Vector3(1.5f, 0, -1.5f), new Vector3(-1.5f, 0, 1.5f), new Vector3(1.5f, 0, 1.5f) }, dirt.vertices);
            Assert.Equal(new Vector3(3, 0.1f, 3), dirt.bounds.size);
            // Each patch has its own material instance, so one patch's transparency does not
            // change another's.
            Assert.NotSame(host.Get<MeshRenderer>("Dirt-1").material, host.Get<MeshRenderer>("Dirt-2").material);
        }
    }
}
