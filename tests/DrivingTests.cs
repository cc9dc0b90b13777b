// Job J9 (driving) through the example's scene, and the wheel and physics rules it rests on.
using UnityEngine;
using Xunit;

public class DrivingTests
{
    /// <summary>
    /// Shared opening script: it waits 9 seconds for the scene, clicks through the start,
    /// confirmation and accept buttons, then waits 2 seconds so the flatbed's engine is started and
    /// the truck is at rest.
    /// </summary>
    public static readonly string[] IntoDriveTask =
    {
        "wait 9", "click StartButton", "click OkButton", "click OkButton", "click AcceptButton", "click OkButton", "click OkButton", "wait 2"
    };

    [Fact]
    public void FlatbedAcceleratesShiftsSteersStopsAndReverses()
    {
        using (TestHost host = new TestHost())
        {
            host.Run(IntoDriveTask);
            Vehicle flatbed = host.Get<Vehicle>("Flatbed");
            Transform body = flatbed.transform;
            Assert.True(flatbed.engineStarted);
            Assert.Equal(0.0f, flatbed.absoluteVelocity);
            float startZ = body.position.z;

            // Full throttle for a second must give more than 1 unit of speed; the first gear ratio
            // is kept so that a later, smaller positive ratio counts as an upshift.
            host.Run("slide DriveSlider 1", "wait 1");
            float firstRatio = flatbed.finalRatio;
            float speed1 = flatbed.velocity;
            Assert.True(speed1 > 1.0f);
            bool upshifted = false;
            // Twenty steps of 0.25 s add 5 seconds; upshifted latches once any sample shows a
            // ratio below the first one, so a later shift cannot clear it.
            for (int i = 0; i < 20; i++)
            {
                host.Run("wait 0.25");
                upshifted |= flatbed.finalRatio > 0 && flatbed.finalRatio < firstRatio;
            }
            Assert.True(flatbed.velocity > speed1 + 10.0f);
            Assert.True(upshifted);
            Assert.True(body.position.z > startZ + 15.0f);

            float heading = body.eulerAngles.y;
            // Part throttle with full right steer for 1.5 s; DeltaAngle keeps the change within
            // -180..180, so a heading going from 355 to 15 still reads as +20.
            host.Run("slide DriveSlider 0.3", "slide SteerSlider 1", "wait 1.5");
            float turned = Mathf.DeltaAngle(heading, body.eulerAngles.y);
            Assert.True(turned > 10.0f, "heading grows to the right: " + turned);

            // Releasing both sliders for 5 s must bring the truck to rest, and over 2 more seconds
            // it may not creep more than 0.01.
            host.Run("slide SteerSlider 0", "slide DriveSlider 0", "wait 5");
            Assert.Equal(0.0f, flatbed.absoluteVelocity);
            Vector3 parked = body.position;
            host.Run("wait 2");
            Assert.True((body.position - parked).magnitude < 0.01f, "stays put on the handbrake");

            // Forward is captured before reversing, so the displacement's dot product with it is
            // below -2 only when the truck has moved backwards.
            Vector3 forward = body.forward;
            host.Run("slide DriveSlider -1", "wait 3");
            Assert.True(flatbed.finalRatio < 0, "reverse gear");
            Assert.True(flatbed.velocity < -3.0f);
            Assert.True(Vector3.Dot(body.position - parked, forward) < -2.0f, "moved backwards");
        }
    }

    [Fact]
    public void BrakeSliderSlowsButHandbrakeHolds()
    {
        using (TestHost host = new TestHost())
        {
            host.Run(IntoDriveTask);
            Vehicle flatbed = host.Get<Vehicle>("Flatbed");
            // Full throttle for 3 s, then -1 for half a second: the negative slider brakes first,
            // so velocity is still positive rather than flipping straight to reverse.
            host.Run("slide DriveSlider 1", "wait 3", "slide DriveSlider -1", "wait 0.5");
            Assert.True(flatbed.velocity > 0.0f, "braking from speed does not reverse at once");
            host.Run("slide DriveSlider 0", "wait 4");
            Assert.Equal(0.0f, flatbed.absoluteVelocity);
            // At rest the rear-left wheel has stopped spinning, yet it stays on the ground with
            // its suspension partly compressed, between 0 and 0.3.
            Wheel rear = host.Get<Wheel>("Flatbed/Wheel-RL");
            Assert.Equal(0.0f, rear.angularVelocity);
            Assert.True(rear.isGrounded);
            Assert.True(rear.compression > 0 && rear.compression < 0.3f);
        }
    }

    [Fact]
    public void StabilityControlBrakesAFrontWheelWhenTheFlatbedSkids()
    {
        using (TestHost host = new TestHost())
        {
            host.Run(IntoDriveTask);
            Wheel left = host.Get<Wheel>("Flatbed/Wheel-FL"), right = host.Get<Wheel>("Flatbed/Wheel-FR");
            // Eight seconds at full throttle before full steer, so the turn starts at speed; the
            // largest front brake input seen over 60 steps of 0.05 s (3 s) is kept.
            host.Run("slide DriveSlider 1", "wait 8", "slide SteerSlider 1");
            float brake = 0;
            for (int i = 0; i < 60; i++)
            {
                host.Run("wait 0.05");
                brake = Mathf.Max(brake, Mathf.Max(left.brakeInput, right.brakeInput));
            }
            Assert.True(brake > 0.2f, "braked: " + brake);
        }
    }
}
