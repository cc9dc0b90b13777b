// Jobs J6 (vehicle window), J7 (map) and J8 (camera) through the example's scene.
using UnityEngine;
using Xunit;

public class GameUiTests
{
    [Fact]
    public void VehicleWindowRefusesLockedAndSwitchesToUnlocked()
    {
        using (TestHost host = new TestHost())
        {
            // IntoDriveTask is a command list from DrivingTests that each of these tests replays
            // to reach the drive task.
            host.Run(DrivingTests.IntoDriveTask);
            host.Run("click VehicleButton");
            Assert.True(host.Find("VehicleWindow").activeSelf);
            Assert.False(host.Find("MapWindow").activeSelf);

            // While the Forklift is locked, clicking its item leaves the window open and the
            // Flatbed current.
            host.Run("click ForkliftItem");
            Assert.True(host.Find("VehicleWindow").activeSelf);
            Assert.True(GameManager.IsCurrentVehicle(host.Get<Vehicle>("Flatbed")));

            // After the unlock, the same click switches vehicles. Camera, UI, engine state,
            // physics and wheels all move to the Forklift, and the parked Flatbed turns kinematic.
            GameManager.UnlockVehicle(VehicleType.Forklift);
            host.Run("click ForkliftItem", "wait 2");
            Assert.False(host.Find("VehicleWindow").activeSelf);
            Assert.True(host.Find("MapWindow").activeSelf);
            Assert.True(GameManager.IsCurrentVehicle(host.Get<Vehicle>("Forklift")));
            Assert.Same(host.Find("Forklift"), GameManager.GetCameraTarget());
            Assert.True(host.Find("ForkliftUI").activeSelf);
            Assert.False(host.Find("FlatbedUI").activeSelf);
            Assert.True(host.Get<Vehicle>("Forklift").engineStarted);
            Assert.False(host.Get<Vehicle>("Flatbed").engineStarted);
            Assert.True(host.Get<Rigidbody>("Flatbed").isKinematic);
            Assert.False(host.Get<Wheel>("Flatbed/Wheel-FL").enabled, "a parked vehicle's wheels are off");

            // Two clicks open and then close the vehicle window, and the map comes back. Once
            // MapButton has hidden the map, opening and closing the vehicle window does not
            // restore it.
            host.Run("click VehicleButton", "click VehicleButton");
            Assert.False(host.Find("VehicleWindow").activeSelf);
            Assert.True(host.Find("MapWindow").activeSelf);
            host.Run("click MapButton", "click VehicleButton", "click VehicleButton");
            Assert.False(host.Find("MapWindow").activeSelf);
        }
    }

    [Fact]
    public void MapMarkerFollowsVehicleAtHalfScale()
    {
        using (TestHost host = new TestHost())
        {
            host.Run(DrivingTests.IntoDriveTask);
            // Steering 0.6 at full drive for 4 s changes both position and heading before the
            // marker is checked.
            host.Run("slide SteerSlider 0.6", "slide DriveSlider 1", "wait 4");
            Transform flatbed = host.Find("Flatbed").transform;
            Transform marker = host.Find("MapWindow/Player").transform;
            // The map uses half scale, with world x becoming marker x and world z becoming marker
            // y. A flatbed at x 10, z -6 gives a marker at (5, -3), and a yaw of 90 gives a marker
            // z of 270.
            Assert.Equal(flatbed.position.x * 0.5f, marker.localPosition.x, 2);
            Assert.Equal(flatbed.position.z * 0.5f, marker.localPosition.y, 2);
            Assert.Equal(360 - flatbed.eulerAngles.y, marker.localEulerAngles.z, 1);
        }
    }

    /// <summary>
    /// Rotating the world offset by the flatbed's inverse rotation gives the camera's place in the
    /// flatbed's frame. Behind then means negative z whatever the heading.
    /// </summary>
    static Vector3 CameraOffset(TestHost host)
    {
        Transform flatbed = host.Find("Flatbed").transform;
        return Quaternion.Inverse(flatbed.rotation) * (host.Find("Main Camera").transform.position - flatbed.position);
    }

    [Fact]
    public void ChaseCameraFollowsCyclesRotatesAndZooms()
    {
        using (TestHost host = new TestHost())
        {
            host.Run(DrivingTests.IntoDriveTask);
            host.Run("slide DriveSlider 1", "wait 5");
            Vector3 offset = CameraOffset(host);
            // After 5 s of driving the camera trails more than 5 behind and stays within 1
            // sideways.
            Assert.True(offset.z < -5 && Mathf.Abs(offset.x) < 1, "behind the flatbed: " + offset);

            // CameraButton cycles through Camera-Bed and Camera-Side and then back to the Flatbed
            // itself.
            host.Run("click CameraButton");
            Assert.Same(host.Find("Camera-Bed"), GameManager.GetCameraTarget());
            host.Run("click CameraButton");
            Assert.Same(host.Find("Camera-Side"), GameManager.GetCameraTarget());
            host.Run("click CameraButton");
            Assert.Same(host.Find("Flatbed"), GameManager.GetCameraTarget());

            // The 4 s stop lets the chase distance settle before the zoom is measured.
            host.Run("slide DriveSlider 0", "wait 4");
            float distance = CameraOffset(host).magnitude;
            // a third finger resting on the screen leaves the pinch to the first two
            UICamera.SetTouch(2, new Vector2(10, 10), Vector2.zero);
            // Two pinches of 200 must bring the camera more than 0.5 closer. Three pinches of -200
            // must then move it more than 0.5 beyond that closer distance.
            host.Run("pinch 200", "pinch 200", "wait 1");
            float closer = CameraOffset(host).magnitude;
            Assert.True(closer < distance - 0.5f, distance + " -> " + closer);
            host.Run("pinch -200", "pinch -200", "pinch -200", "wait 1");
            Assert.True(CameraOffset(host).magnitude > closer + 0.5f);

            // Three 100-pixel drags orbit the camera until its sideways offset exceeds 2.
            host.Run("drag 100 0", "drag 100 0", "drag 100 0", "wait 0.5");
            offset = CameraOffset(host);
            Assert.True(Mathf.Abs(offset.x) > 2.0f, "turned around the flatbed: " + offset);
        }
    }
}
