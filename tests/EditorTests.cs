/*
 * Drives the mod through the static Game helpers to check each camera's editor: every test opens
 * an editor, walks menu items and keys given as semicolon-separated steps, runs frames, then
 * checks the saved ini text and the printed state. Tests in the "game" collection never run in
 * parallel, so they never share the static Game at once. Most tests end by stepping the setting
 * back, e.g. left*5 after right*5.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using Xunit;

namespace ViewPointV.Tests
{
    /// <summary>Job 12: each camera's editor, opened with "Edit this camera" while that camera renders.</summary>
    [Collection("game")]
    public class EditorTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so Reset runs before each one.
        /// </summary>
        public EditorTests() { Game.Reset(); }

        /// <summary>
        /// For vehicle cameras the player enters the SULTAN before SwitchTo, then F10 and the menu
        /// item open the editor.
        /// </summary>
        static void OpenEditor(string camera, bool inVehicle)
        {
            if (inVehicle) { Game.Run("vehicle SULTAN car"); }
            Game.SwitchTo(camera);
            Game.Run("key F10");
            Game.Menu("Edit this camera;accept");
        }

        /// <summary>
        /// Columns: camera, in a vehicle or not, change steps, undo steps, ini file, ini text,
        /// state text. E.g. the head camera's FOV right*5 must save maxFOV = 5 and show fov 65; the
        /// trailing space keeps fov 650 or fov 65.5 from matching.
        /// </summary>
        [Theory]
        [InlineData("onFootHeadGoPro", false, "FOV;right*5", "left*5", "HeadCamera.ini", "maxFOV = 5", "fov 65 ")]
        [InlineData("onFootShoulderGoPro", false, "FOV;right*5", "left*5", "ShoulderCamera.ini", "maxFOV = 5", "fov 65 ")]
        [InlineData("onFootChestCamera", false, "FOV;right*5", "left*5", "ChestCamera.ini", "maxFOV = 5", "fov 65 ")]
        [InlineData("onFootDrone", false, "FOV;right*5", "left*5", "ThirdPersonCameraSettings.ini", "maxFOV = 5", "fov 55 ")]
        [InlineData("onFootFP", false, "HUD Settings;accept;Toggle Radar;accept", "accept", "OnFootFirstPersonCamera.ini", "hideRadar = False", "radar: hidden")]
        [InlineData("inVehicleFP", true, "Global settings;accept;Toggle Radar;accept", "accept", "VehicleFirstPersonCamera.ini", "radar = False", "radar: hidden")]
        [InlineData("inVehicleRacingCam", true, "Global settings;accept;Toggle Radar;accept", "accept", "VehicleChaseCam.ini", "radar = False", "radar: hidden")]
        [InlineData("inVehicleDashCam", true, "Global settings;accept;FOV;right*5", "left*5", "DashCam.ini", "maxFOV = 5", "fov 65 ")]
        public void Job12_AnEditorChangeIsSavedAndAppliedAtOnce(string camera, bool inVehicle, string change, string undo, string file, string saved, string result)
        {
            OpenEditor(camera, inVehicle);
            Game.Menu(change);
            Game.Run("run 2");
            Assert.Contains(saved, Game.Ini(file));
            Assert.Contains(result, Game.State);
            Game.Menu(undo);
        }

        [Fact]
        public void CinematicChaseEditorShowsTheFovItGivesAndHidesTheRadar()
        {
            OpenEditor("INVEHICLECINEMATICCHASECAM", true);
            Game.Menu("Maximum FOV;right*10");
            // The item description is printed as state text, so the value shown in the menu is
            // checked here, not the ini.
            Assert.Contains("text: description: Max FOV: 70", Game.State);
            Game.Menu("Toggle Radar;accept");
            Game.Run("run 2");
            Assert.Contains("radar = False", Game.Ini("CinematicChaseCamSettings.ini"));
            Assert.Contains("radar: hidden", Game.State);
            // accept flips the radar back while Toggle Radar is still selected, then left*10
            // restores Maximum FOV.
            Game.Menu("accept;Maximum FOV;left*10");
        }

        [Theory]
        [InlineData("inVehicleRacingCam", "VehicleChaseCam.ini")]
        [InlineData("inVehicleFP", "VehicleFirstPersonCamera.ini")]
        public void DynamicFovAndMaximumFovAreStoredApart(string camera, string file)
        {
            OpenEditor(camera, true);
            Game.Menu("Global settings;accept;Maximum FOV;right*10;Dynamic FOV;accept");
            Assert.Contains("maxFOV = 10", Game.Ini(file));
            Assert.Contains("dynamicFOV = False", Game.Ini(file));
            Game.Run("speed 50", "run 5");
            // Dynamic FOV is off, so even at speed 50 the camera line must read exactly fov 60
            // while maxFOV = 10 stays saved.
            Assert.Matches(@"camera: \d+ fov 60 ", Game.Camera);

            Game.Menu("Dynamic FOV;accept");
            Assert.Contains("maxFOV = 10", Game.Ini(file));
            Game.Run("run 90");
            // Dynamic FOV is on again, and after 90 frames the FOV must lie between 72 and 80, not
            // at one exact value.
            Assert.InRange(Game.Fov, 72f, 80f);
            Game.Menu("Maximum FOV;left*10");
        }

        [Theory]
        [InlineData("inVehicleRacingCam", "VehicleChaseCam.ini", "Offset Y", "Offset Y", "offsetY = 31")]
        [InlineData("inVehicleFP", "VehicleFirstPersonCamera.ini", "Offset Y", "Offset Y", "offsetY = 31")]
        [InlineData("inVehicleDashCam", "DashCam.ini", "Offset X", "FOV", "maxFOV = 1")]
        public void AVehicleEditorLeftOpenOnFootKeepsWorkingAndSavesItsGlobalSettings(string camera, string file, string vehicleItem, string globalItem, string saved)
        {
            OpenEditor(camera, true);
            Game.Menu("SULTAN settings;accept");
            Game.Run("onfoot", "run 3");
            // The vehicle item must still respond with the player on foot, and the menu must stay
            // in the SULTAN submenu.
            Game.Menu(vehicleItem + ";right");
            Assert.Contains("SULTAN settings", Game.MenuTitle);

            Game.Menu("cancel;Global settings;accept;" + globalItem + ";right");
            // [^\[]* forbids any [ between [GLOBAL] and the key, so e.g. offsetY = 31 saved under
            // another section fails.
            Assert.Matches(@"\[GLOBAL\][^\[]*" + saved, Game.Ini(file));
            Game.Menu("left");
            Assert.Contains("Global settings", Game.MenuTitle);
        }

        [Fact]
        public void DefaultGameReticleIsUsedWhenBothStabilizationsAreOff()
        {
            OpenEditor("onFootFP", false);
            Game.Menu("Video Stabilization;accept;HUD Settings;accept;Use Default Game Reticle;accept");
            Assert.Contains("defaultReticle = True", Game.Ini("OnFootFirstPersonCamera.ini"));
            Game.Run("aim on", "run 3");
            Assert.Contains("hud: 14", Game.State);
            Assert.DoesNotContain("hits_dot", Game.State);

            // accept flips the reticle item back, cancel leaves HUD Settings, and the last steps
            // turn stabilization back on.
            Game.Menu("accept;cancel;Video Stabilization;accept");
            Game.Run("run 3");
            Assert.Contains("hits_dot", Game.State);
        }

        /// <summary>
        /// Reads x from the first "hits_dot at (x," in the state, e.g. 0.5 from "hits_dot at (0.5,
        /// 0.5)"; with no such line the group is empty and float.Parse throws.
        /// </summary>
        static float ReticleX() =>
            float.Parse(Regex.Match(Game.State, @"hits_dot at \(([-\d.]+),").Groups[1].Value, CultureInfo.InvariantCulture);

        [Fact]
        public void ReticleSmoothingEasesTheDotAfterTheCamera()
        {
            OpenEditor("onFootFP", false);
            // With a smoothing factor of 0, the dot must already sit at the centre one frame after
            // camrot 0 0 60.
            Game.Menu("HUD Settings;accept;Reticle Movement Smoothing;left*4");
            Assert.Contains("reticleSmoothingFactor = 0", Game.Ini("OnFootFirstPersonCamera.ini"));
            Game.Run("aim on", "run 40", "camrot 0 0 60", "run 1");
            Assert.InRange(ReticleX(), 0.49f, 0.51f);

            Game.Menu("right*4");
            Game.Run("run 40", "camrot 0 0 0", "run 1");
            // After right*4 the dot must still be over 0.1 off centre one frame after the camera
            // turns back; the state is printed on failure.
            Assert.True(System.Math.Abs(ReticleX() - 0.5f) > 0.1f, Game.State);
        }
    }
}
