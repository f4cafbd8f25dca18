/*
 * Checks the in-vehicle cameras with the player seated in a car by the constructor, reading the
 * switch order, fov, attachment and offsets from the host's state text. Scripted cameras report an
 * offset triple, which Offset parses one axis at a time.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using Xunit;

namespace ViewPointV.Tests
{
    /// <summary>Jobs 7 to 10: the vehicle cameras.</summary>
    [Collection("game")]
    public class VehicleTests
    {
        /// <summary>
        /// Each test begins seated in a fresh SULTAN, with two ticks after Reset.
        /// </summary>
        public VehicleTests()
        {
            Game.Reset();
            Game.Run("vehicle SULTAN car", "run 2");
        }

        /// <summary>
        /// Axis 0, 1 or 2 selects the x, y or z of the offset; if the camera line has no offset,
        /// float.Parse throws on the empty group.
        /// </summary>
        static float Offset(int axis) => float.Parse(Regex.Match(Game.Camera, @"offset \(([-\d.]+), ([-\d.]+), ([-\d.]+)\)").Groups[axis + 1].Value, CultureInfo.InvariantCulture);

        [Fact]
        public void Job07_NextCameraCyclesTheVehicleCamerasButAircraftKeepTheGameCamera()
        {
            Game.SwitchTo("defaultInVehicleClose");
            Game.Run("press NextCamera");
            Assert.Equal("defaultInVehicleMid", Game.InVehicleCamera);
            Assert.Contains("vehicle 1:1", Game.State);
            Assert.Contains("inVehicle = defaultInVehicleMid", Game.Ini("ViewPointV.ini"));

            Game.SwitchTo("inVehicleRacingCam");
            Assert.NotEqual("camera: gameplay", Game.Camera);
            // In an aircraft the game camera is used, and the next-camera press leaves the saved
            // choice unchanged.
            Game.Run("vehicle LAZER aircraft", "run 2", "press NextCamera");
            Assert.Equal("camera: gameplay", Game.Camera);
            Assert.Equal("inVehicleRacingCam", Game.InVehicleCamera);
        }

        [Fact]
        public void Job08_VehicleFirstPersonCameraSwaysBackAndWidensWhenAccelerating()
        {
            Game.SwitchTo("inVehicleFP");
            Game.Run("run 100");
            Assert.InRange(Game.Fov, 60f, 60.5f);
            float atRest = Offset(1);
            // Speed climbs in steps of 5 up to 50, one tick each, which should sway the seat
            // offset back by more than 0.005 and widen the fov past 65.
            for (int speed = 5; speed <= 50; speed += 5) { Game.Run($"speed {speed}", "run 1"); }
            Assert.True(Offset(1) < atRest - 0.005f, Game.Camera);
            Assert.True(Game.Fov > 65f, Game.Camera);
        }

        [Fact]
        public void Job09_ChaseCameraFollowsTheCarWithADynamicFov()
        {
            Game.SwitchTo("inVehicleRacingCam");
            Assert.Contains("attached entity 2 offset", Game.Camera);
            // Forty ticks at speed 40 let the dynamic fov settle between 63 and 70.
            Game.Run("speed 40", "run 40");
            Assert.InRange(Game.Fov, 63f, 70f);
            Assert.Contains("radar: shown", Game.State);
        }

        [Fact]
        public void Job10_CinematicChaseAndDashCamerasRenderTheirOwnCameras()
        {
            Game.SwitchTo("INVEHICLECINEMATICCHASECAM");
            Assert.Matches(@"camera: \d+ fov 60 ", Game.Camera);
            Game.SwitchTo("inVehicleDashCam");
            Assert.Matches(@"camera: \d+ fov 60 .* attached vehicle 2 bone 3 ", Game.Camera);
        }

        [Fact]
        public void LookKeysAndTheLookBehindControlTurnTheVehicleCameras()
        {
            Game.SwitchTo("inVehicleRacingCam");
            // Two NumPad4 ticks swing the chase offset left past -1, then NumPad6 swings it right
            // past +1, and lookRight is clear afterward.
            Game.Run("key NumPad4 2");
            Assert.True(Offset(0) < -1f, Game.Camera);
            Game.Run("key NumPad6 2");
            Assert.True(Offset(0) > 1f, Game.Camera);
            Assert.False((bool)Game.Static("VehicleChaseCam", "lookRight"));
            Game.Run("hold VehLookBehind", "run 2");
            // Looking behind turns the chase camera to yaw 180 on bone 0, with an offset that
            // starts at 0, 4.6.
            Assert.Matches(@"attached vehicle 2 bone 0 rotation \([-\d.]+, 0, 180\) offset \(0, 4\.6", Game.Camera);

            Game.SwitchTo("inVehicleFP");
            Game.Run("run 2");
            // The first-person camera also looks behind, moving to bone 1 of the vehicle, and it
            // returns to bone 99 of the ped on release.
            Assert.Contains("attached vehicle 2 bone 1 ", Game.Camera);
            Game.Run("release VehLookBehind", "run 2");
            Assert.Contains("attached ped 1 bone 99 ", Game.Camera);
        }

        [Fact]
        public void VehicleFirstPersonForeAndAftOffsetIsDamped()
        {
            // A fresh start, since the camera's controller keeps its sums for as long as the mod runs.
            var input = new System.Text.StringBuilder("vehicle SULTAN\npress NextCamera\npress NextCamera\npress NextCamera\npress NextCamera\nrun 20\n");
            // The speed ramp starts once the four presses have made first person current and
            // twenty ticks have passed; another twenty-one ticks follow before the state is read.
            for (int speed = 5; speed <= 50; speed += 5) { input.Append($"speed {speed}\nrun 1\n"); }
            string camera = Regex.Match(Game.RunProgram(Game.CopyGameFolder(), input + "run 21\nstate"), "camera:.*").Value;
            // With the derivative taken on the change of error, the seat settles back to -0.1445
            // here; taken on the error itself it springs back faster, to -0.1406.
            Assert.Matches(@"attached ped 1 bone 99 offset \(0, -0\.14(4|5)\d*, 0\.7\)", camera);
        }
    }
}
