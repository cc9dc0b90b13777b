// Job J13 (forklift) through the example's scene: lift, obstacle under the fork, snap and release.
using UnityEngine;
using Xunit;

public class ForkliftTests
{
    /// <summary>
    /// Reads the arm's local height under Tilt. The lift asserts then compare each arm with its own
    /// starting height, so world placement does not matter.
    /// </summary>
    static float Up(TestHost host, string arm) { return host.Find("Tilt/" + arm).transform.localPosition.y; }

    [Fact]
    public void LiftRaisesThreeArmsInFourSecondsAndSnapCarriesPallet()
    {
        // Dispose runs when the using block ends, even when an assert throws partway through.
        using (TestHost host = TestHost.IntoMission(2))
        {
            // These starting heights are taken before any slide, and every later lift assert
            // subtracts them.
            float arm1 = Up(host, "Lift-1"), arm2 = Up(host, "Lift-2"), arm3 = Up(host, "Lift-3");
            // A full slide held for 2 s must move Lift-1 by 1.4 to 1.6, which is about half its
            // 3.0 travel. The 4.1 s total checked next allows 0.1 s of margin on a rate of 0.75
            // per second.
            host.Run("slide LiftSlider 1", "wait 2");
            Assert.InRange(Up(host, "Lift-1") - arm1, 1.4f, 1.6f);
            host.Run("wait 2.1");
            Assert.Equal(3.0f, Up(host, "Lift-1") - arm1, 3);
            // The arms rise in a 3:2:1 ratio. When Lift-1 gains 3.0, Lift-2 gains 2.0 and Lift-3
            // gains 1.0, each checked to three decimal places.
            Assert.Equal(2.0f, Up(host, "Lift-2") - arm2, 3);
            Assert.Equal(1.0f, Up(host, "Lift-3") - arm3, 3);
            // Full lowering for the same 4.1 s brings the arms back to their start. Sliding to 0
            // then leaves no lift input for the snap steps.
            host.Run("slide LiftSlider -1", "wait 4.1", "slide LiftSlider 0");
            Assert.Equal(arm1, Up(host, "Lift-1"), 3);
            Assert.Equal(arm3, Up(host, "Lift-3"), 3);

            Transform pallet = host.Find("Pallet/Pallet").transform;
            Transform forklift = host.Find("Forklift").transform;
            // A snap far from the pallet is refused, and Run returns text beginning with
            // "refused".
            Assert.StartsWith("refused", host.Run("click SnapButton"));
            Mission2Tests.DriveUntil(host, "0.3", () => host.Find("SnapUI").activeSelf);
            Assert.True(host.Find("Snap1").activeSelf);
            host.Run("click SnapButton");
            // After the snap the pallet hangs under SnapTarget and is kinematic, so it follows the
            // fork and not physics. Snap1 is swapped for Snap2.
            Assert.Equal("SnapTarget", pallet.parent.name);
            Assert.True(pallet.rigidbody.isKinematic);
            Assert.True(host.Find("Snap2").activeSelf && !host.Find("Snap1").activeSelf);

            host.Run("slide LiftSlider 1", "wait 1", "slide LiftSlider 0");
            // The offset is measured in the forklift's own frame, so driving or turning alone
            // leaves it unchanged. A y above 0.8 shows the pallet rose with the fork.
            Vector3 offset = forklift.InverseTransformDirection(pallet.position - forklift.position);
            Assert.True(offset.y > 0.8f, "lifted with the fork");
            float z = forklift.position.z;
            // Driving at 0.3 for 3 s and then idling for 4 s must move the forklift more than 1
            // along z, while the pallet's local offset drifts by less than 0.01.
            host.Run("slide DriveSlider 0.3", "wait 3", "slide DriveSlider 0", "wait 4");
            Assert.True(forklift.position.z > z + 1);
            Assert.True((forklift.InverseTransformDirection(pallet.position - forklift.position) - offset).magnitude < 0.01f, "rides along");

            // Releasing returns the pallet to its Pallet parent as a physics body. Its height must
            // not change, which means it lies on the fork and does not drop.
            host.Run("click SnapButton", "wait 1");
            Assert.Equal("Pallet", pallet.parent.name);
            Assert.False(pallet.rigidbody.isKinematic);
            Assert.True(Mathf.Abs(pallet.position.y - forklift.position.y - offset.y) < 0.01f, "released onto the fork below it");
            // Lowering for 1.5 s and settling for 1 s must leave the pallet 0.17 to 0.19 high and
            // upright, with Snap1 shown again.
            host.Run("slide LiftSlider -1", "wait 1.5", "slide LiftSlider 0", "wait 1");
            Assert.InRange(pallet.position.y, 0.17f, 0.19f);
            Assert.True(pallet.GetComponent<Cargo>().straight);
            Assert.True(host.Find("Snap1").activeSelf);
        }
    }

    [Fact]
    public void BrakedFromTopSpeedStopsLevel()
    {
        using (TestHost host = TestHost.IntoMission(2))
        {
            Transform forklift = host.Find("Forklift").transform;
            Vehicle vehicle = forklift.GetComponent<Vehicle>();
            // turned away from the pallet
            GameManager.SetVehicleTransform(VehicleType.Forklift, new Vector3(70, 0, 0), Quaternion.Euler(0, 180, 0));
            // A 1 s wait, then full drive for 6 s, must pass a velocity of 20.
            host.Run("wait 1", "slide DriveSlider 1", "wait 6");
            Assert.True(vehicle.velocity > 20, "top speed");

            // Full reverse acts as the brake. Thirty samples at 0.1 s cover 3 s and keep the
            // largest pitch and the lowest velocity seen.
            host.Run("slide DriveSlider -1");
            float pitch = 0, slowest = vehicle.velocity;
            for (int i = 0; i < 30; i++)
            {
                host.Run("wait 0.1");
                // DeltaAngle maps eulerAngles.x from 0..360 into -180..180. A nose-down reading of
                // 359 therefore counts as 1 degree, not 359.
                pitch = Mathf.Max(pitch, Mathf.Abs(Mathf.DeltaAngle(0, forklift.eulerAngles.x)));
                slowest = Mathf.Min(slowest, vehicle.velocity);
            }
            // Pitch stays within 2 degrees, velocity turns negative, and the body stays within
            // 0.01 of ground height.
            Assert.InRange(pitch, 0, 2);
            Assert.True(slowest < 0, "stopped, then reverses");
            Assert.InRange(forklift.position.y, -0.01f, 0.01f);
        }
    }

    [Fact]
    public void ObstacleUnderForkStopsLoweringButNotLiftingAndAWallBesideItStopsNeither()
    {
        using (TestHost host = TestHost.IntoMission(2))
        {
            Transform fork = host.Find("Tilt/Lift-1").transform;
            // Two seconds of lift raises the fork about 1.5 at the rate the first test checks.
            host.Run("slide LiftSlider 1", "wait 2", "slide LiftSlider 0");
            GameObject box = new GameObject("Box");
            // The box sits 0.6 ahead of the fork in its own frame. Subtracting (fork y - 0.4) sets
            // the box centre to world y 0.4, so with its 0.8 height the top is at 0.8, which
            // matches the 0.8 to 0.9 stop asserted below.
            box.transform.position = fork.TransformPoint(new Vector3(0, 0, 0.6f)) - new Vector3(0, fork.position.y - 0.4f, 0);
            box.AddComponent<BoxCollider>().size = new Vector3(0.6f, 0.8f, 0.6f);

            // Three seconds of lowering would otherwise return the fork to its start, but the box
            // halts it just above the box top.
            host.Run("slide LiftSlider -1", "wait 3");
            float stopped = fork.position.y;
            Assert.InRange(stopped, 0.8f, 0.9f);
            // Lifting away from the box is not blocked and must gain more than 0.3 in 0.5 s.
            host.Run("slide LiftSlider 1", "wait 0.5");
            Assert.True(fork.position.y > stopped + 0.3f, "free to move away upwards");

            // touches the fork's tip, but not the trigger below it
            host.Run("slide LiftSlider 0");
            GameObject wall = new GameObject("Wall");
            // The wall is centred 1.5 up and 1.44 forward in the fork's own frame.
            wall.transform.position = fork.TransformPoint(new Vector3(0, 1.5f, 1.44f));
            wall.AddComponent<BoxCollider>().size = new Vector3(0.6f, 3.0f, 0.6f);
            float beside = fork.position.y;
            // The wall uses the same 0.5 s and 0.3 check as the box, so contact beside the fork
            // must not count as an obstacle.
            host.Run("slide LiftSlider 1", "wait 0.5");
            Assert.True(fork.position.y > beside + 0.3f, "lifts along the wall");
        }
    }
}
