// Picking by touch: a tap is InputManager's camera click, whose ray (15 m, layer 12, tag Pick)
// sends OnPick; shown on Mission4's manholes.
using UnityEngine;
using Xunit;

public class PickTests
{
    static bool Open(TestHost host, int canal) { return !host.Find("Canal-" + canal + "/Manhole").activeSelf; }

    static void PlaceAt(TestHost host, int canal)
    {
        Transform target = host.Find("Canal-" + canal).transform;
        GameManager.SetVehicleTransform(VehicleType.Flusher, target.position - target.rotation * new Vector3(1.65f, 0, 4.4f), target.rotation);
        host.Run("wait 1.1");
    }

    [Fact]
    public void TapPicksOnlyANearActiveManholeNotTooSoonAfterTheLast()
    {
        using (TestHost host = TestHost.IntoMission(4))
        {
            // tube turned out: back in drive mode the flusher lets go of a picked canal
            host.Run("slide CrossSlider 1 1", "wait 7", "slide CrossSlider 0 0", "tap Canal-1/Manhole");
            Assert.False(Open(host, 1), "beyond 15 m");

            PlaceAt(host, 2);
            host.Run("tap Canal-2/Manhole");
            Assert.False(Open(host, 2), "not the current canal");

            PlaceAt(host, 1);
            host.Run("tap Flusher", "tap Canal-1/Manhole");
            Assert.False(Open(host, 1), "within a second of a tap that hit nothing");
            host.Run("wait 1", "tap Canal-1/Manhole");
            Assert.True(Open(host, 1));
            Assert.True(host.Find("Canal-1/Trigger").activeSelf);
        }
    }
}
