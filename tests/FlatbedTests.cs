// Job J15 (flatbed covers) through the example's scene, with the crate of Mission2's Delivery on the
// bed, and the collision rules of the covers.
using UnityEngine;
using Xunit;

public class FlatbedTests
{
    /// <summary>
    /// Turns a cover's local rotation relative to the flatbed into the single angle in degrees that
    /// the assertions compare.
    /// </summary>
    static float Angle(TestHost host, string cover) { return TestHost.Angle(host.Find("Flatbed/" + cover).transform.localRotation); }

    [Fact]
    public void CoversFoldOpenInTwoSecondsAndCloseOverTheHeldCrate()
    {
        using (TestHost host = TestHost.IntoMission(2, 1))
        {
            Vehicle flatbed = host.Get<Vehicle>("Flatbed");
            Transform crate = host.Find("Crate").transform;
            // After 1 of the 2 seconds, the left cover is about halfway (80 to 100), driving is
            // locked and the drive UI is hidden; another 1.1 s brings all three covers to 180, to
            // one decimal place.
            host.Run("click FlatbedButton", "wait 1");
            Assert.True(flatbed.driveLocked);
            Assert.False(host.Find("DriveUI").activeSelf);
            Assert.InRange(Angle(host, "Left"), 80, 100);
            host.Run("wait 1.1");
            foreach (string cover in new[] { "Left", "Right", "Rear" }) Assert.Equal(180, Angle(host, cover), 1);
            Assert.False(crate.rigidbody.isKinematic, "let go while open");
            // A point half a unit up the open cover's local y lies below a world height of 1.0,
            // showing that the opened cover hangs down.
            Assert.True(host.Find("Flatbed/Left").transform.TransformPoint(new Vector3(0, 0.5f, 0)).y < 1.0f, "hangs down below the bed");

            host.Run("click FlatbedButton", "wait 2.1");
            foreach (string cover in new[] { "Left", "Right", "Rear" }) Assert.Equal(0, Angle(host, cover), 1);
            Assert.False(flatbed.driveLocked);
            Assert.True(host.Find("DriveUI").activeSelf);
            // Closing over the crate leaves it parented to the flatbed, so the crate's offset in
            // the bed's frame is taken as a reference.
            Assert.Same(flatbed.transform, crate.parent);

            Vector3 onBed = flatbed.transform.InverseTransformDirection(crate.position - flatbed.transform.position);
            // At half throttle for 2 s, asking for the flatbed action hides the work UI and starts
            // no folding; the crate's offset in the bed's frame must change by less than 0.01.
            host.Run("slide DriveSlider 0.5", "wait 2", "action Flatbed");
            Assert.False(host.Find("FlatbedUI").activeSelf, "moving hides the work UI");
            Assert.False(flatbed.driveLocked, "no folding while moving");
            Assert.True(flatbed.transform.position.z > 1);
            Assert.True((flatbed.transform.InverseTransformDirection(crate.position - flatbed.transform.position) - onBed).magnitude < 0.01f);
            // Five seconds without throttle lets the truck stop, after which the work UI shows
            // again.
            host.Run("slide DriveSlider 0", "wait 5");
            Assert.True(host.Find("FlatbedUI").activeSelf);
        }
    }

    [Fact]
    public void CoverMeetingObstacleStopsWithMessageUntilTheWayIsFree()
    {
        using (TestHost host = TestHost.IntoMission(2, 1))
        {
            Vehicle flatbed = host.Get<Vehicle>("Flatbed");
            GameObject obstacle = new GameObject("Obstacle");
            // The box, 0.5 by 0.5 by 1, sits 2 units left, 1 up and 1 back of the flatbed, where
            // the left cover swings, so opening stops between 60 and 100.
            obstacle.transform.position = flatbed.transform.position + new Vector3(-2.0f, 1.0f, -1.0f);
            obstacle.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 1.0f);

            host.Run("click FlatbedButton", "wait 2");
            float blocked = Angle(host, "Left");
            Assert.InRange(blocked, 60, 100);
            // The blocked cover shows the unable-lock message, and over 2 more seconds both left
            // and rear hold the stopped angle to one decimal place.
            Assert.Equal(StringTable.GetString("Fladbed.UnableLock"), host.Get<UILabel>("InfoLabel").text);
            host.Run("wait 2");
            Assert.Equal(blocked, Angle(host, "Left"), 1);
            Assert.Equal(blocked, Angle(host, "Rear"), 1);

            // With the obstacle inactive, the stopped covers resume and reach 180; reactivated, it
            // blocks closing, so the left cover stays between 90 and 180 and driving stays locked.
            obstacle.SetActive(false);
            host.Run("wait 2.1");
            Assert.Equal(180, Angle(host, "Left"), 1);
            obstacle.SetActive(true);
            host.Run("click FlatbedButton", "wait 3");
            Assert.InRange(Angle(host, "Left"), 90, 180);
            Assert.True(flatbed.driveLocked, "not closed through the obstacle");
            // Removing it again lets closing finish within 2.1 s and unlocks driving.
            obstacle.SetActive(false);
            host.Run("click FlatbedButton", "wait 2.1");
            Assert.Equal(0, Angle(host, "Left"), 1);
            Assert.False(flatbed.driveLocked);
        }
    }
}
