/*
 * Cycles through the on-foot cameras with the commands a player uses. It reads the current camera
 * from the mod's static lists, and the rendered camera, fov, attachment, radar and overlay from
 * the host's state text. Game cameras report "camera: gameplay", while scripted ones report a
 * number followed by their own fov and attachment.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace ViewPointV.Tests
{
    /// <summary>Jobs 1 to 6: the on-foot cameras.</summary>
    [Collection("game")]
    public class OnFootTests
    {
        public OnFootTests() { Game.Reset(); }

        [Fact]
        public void Job01_NextCameraCyclesTheOnFootCamerasAndSavesTheChoice()
        {
            Game.SwitchTo("defaultOnFootClose");
            Game.Run("press NextCamera");
            // Medium follows Close in the default order; the game's view mode moves to 1 with it,
            // and the choice is saved to the ini at once.
            Assert.Equal("defaultOnFootMid", Game.OnFootCamera);
            Assert.Contains("view modes: on foot 1", Game.State);
            Assert.Contains("onFoot = defaultOnFootMid", Game.Ini("ViewPointV.ini"));

            // A game view stops the scripted camera that rendered before it.
            Game.SwitchTo("onFootDrone");
            // Two extra ticks give the switch time to take effect before the rendered camera is
            // read.
            Game.Run("press NextCamera", "run 2");
            Assert.Equal("defaultOnFootFP", Game.OnFootCamera);
            Assert.Equal("camera: gameplay", Game.Camera);
            Assert.Contains("view modes: on foot 4", Game.State);

            int count = ((System.Collections.Generic.List<string>)Game.Static("CameraManager", "activeOnFootCameras")).Count;
            // Pressing next once for each active camera must come full circle to the same camera.
            for (int i = 0; i < count; i++) { Game.Run("press NextCamera"); }
            Assert.Equal("defaultOnFootFP", Game.OnFootCamera);
        }

        [Fact]
        public void Job02_ThirdPersonCameraEasesAfterTheGameplayCamera()
        {
            Game.SwitchTo("defaultOnFootFar");
            Game.SwitchTo("onFootDrone");
            Assert.Matches(@"camera: \d+ fov 50 ", Game.Camera);
            // It eases the short way round: from heading 0 toward 350 it turns left, through -5.
            Game.Run("camrot 0 0 350", "run 10");
            // This reads the heading, the third rotation component. The range leaves out both the
            // start value 0 and the target, which reads as -10, so after ten ticks the camera must
            // still be easing toward it.
            float heading = float.Parse(Regex.Match(Game.Camera, @"rotation \([^,]+, [^,]+, ([-\d.]+)\)").Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
            Assert.InRange(heading, -9f, -1f);

            Game.SwitchTo("defaultOnFootFP");
            Assert.Equal("camera: gameplay", Game.Camera);
        }

        [Fact]
        public void Job03_FirstPersonCameraRendersAtItsFovAndGivesWayToTheScope()
        {
            Game.SwitchTo("onFootFP");
            Game.Run("run 100");
            Assert.InRange(Game.Fov, 69f, 70f);
            Assert.Contains("attached ped 1 bone 39317 ", Game.Camera);
            Assert.Contains("AXON BODY 3", Game.State);

            // Control 36 shows the game's sniper scope while aiming a sniper rifle; pressed again, the camera comes back.
            string firstPerson = Game.Camera.Split(' ')[1];
            Game.Run("weapon Sniper", "aim on", "press Duck");
            Assert.Equal("camera: gameplay", Game.Camera);
            Game.Run("press Duck");
            // The camera that comes back has the same number as before, so the scope did not
            // replace it with a new camera.
            Assert.StartsWith($"camera: {firstPerson} ", Game.Camera);
            Assert.Contains("attached ped 1 bone 39317 ", Game.Camera);

            Game.SwitchTo("defaultOnFootClose");
            Assert.Equal("camera: gameplay", Game.Camera);
        }

        /// <summary>
        /// Each body camera is checked for its fov, the entity and bone it is attached to, and
        /// whether it draws the overlay; among these four cases, only the weapon camera, attached
        /// to none, draws no overlay.
        /// </summary>
        [Theory]
        [InlineData("onFootHeadGoPro", 60, "ped 1 bone 31086", true)]
        [InlineData("onFootShoulderGoPro", 60, "ped 1 bone 10706", true)]
        [InlineData("onFootChestCamera", 60, "ped 1 bone 39317", true)]
        [InlineData("onFootWeaponGoPro", 70, "none", false)]
        public void Job04_BodyCamerasRenderTheirOwnCameraWithTheirSettings(string camera, int fov, string attached, bool overlay)
        {
            Game.Run("weapon Pistol");
            Game.SwitchTo(camera);
            Assert.Matches($@"camera: \d+ fov {fov} .* attached {attached}", Game.Camera);
            Assert.Equal(overlay, Game.State.Contains("AXON BODY 3"));
            Game.SwitchTo("defaultOnFootClose");
            Assert.Equal("camera: gameplay", Game.Camera);
        }

        [Fact]
        public void LeavingTheThirdPersonOrShoulderCameraShowsTheRadarAgain()
        {
            Game.SwitchTo("onFootDrone");
            Assert.Contains("radar: hidden", Game.State);
            Game.SwitchTo("defaultOnFootFP");
            Assert.Contains("radar: shown", Game.State);

            // An aircraft gets the game camera straight from the shoulder camera.
            Game.SwitchTo("onFootShoulderGoPro");
            Assert.Contains("radar: hidden", Game.State);
            // Entering an aircraft hands control to the game camera, which brings the radar back
            // without another switch.
            Game.Run("vehicle LAZER aircraft", "run 2");
            Assert.Contains("radar: shown", Game.State);
        }

        [Fact]
        public void Job05_AimingRendersTheChosenAimCameraOrWithLinkTheCurrentOne()
        {
            Game.Run("key F10");
            // Choosing the aim camera saves it to the ini and marks it as the current pick in the
            // menu.
            Game.Menu("Select Aim Camera;accept;~q~View~f~Point~w~V: ~y~On Foot ~s~Third Person Camera;accept");
            Assert.Contains("savedOnFootAimCamera = onFootDrone", Game.Ini("ViewPointV.ini"));
            Assert.Contains("Third Person Camera ~g~[CURRENT]", Game.State);
            Game.Reset();

            Game.SwitchTo("defaultOnFootMid");
            Game.Run("hold Aim", "run 3");
            // Holding aim over a game camera renders the chosen aim camera, the drone at fov 50;
            // releasing aim returns to the game view.
            Assert.Matches(@"camera: \d+ fov 50 ", Game.Camera);
            Game.Run("release Aim", "run 3");
            Assert.Equal("camera: gameplay", Game.Camera);

            Game.Run("key F10");
            Game.Menu("Link Regular & Aim Cameras;accept");
            Game.Reset();
            // With the link on, aiming keeps the current camera, which here is the game's Medium
            // view in mode 1.
            Game.Run("hold Aim", "run 3");
            Assert.Equal("camera: gameplay", Game.Camera);
            Assert.Contains("view modes: on foot 1", Game.State);

            Game.Run("release Aim", "key F10");
            Game.Menu("Link Regular & Aim Cameras;accept");
            Assert.Contains("link = False", Game.Ini("ViewPointV.ini"));
        }

        [Fact]
        public void Job06_EnteringAVehicleWithTheFirstPersonCameraUsesTheEnteringCamera()
        {
            Game.SwitchTo("onFootFP");
            string firstPerson = Game.Camera.Split(' ')[1];
            Game.Run("approach", "run 2");
            // Approaching a vehicle sets both entering flags, and the rendered camera changes to a
            // new one that is still fixed to the chest bone.
            Assert.True((bool)Game.Static("AutoCams", "isEnteringVehicle"));
            Assert.True((bool)Game.Static("EnteringVehicleCamera", "isSet"));
            Assert.NotEqual(firstPerson, Game.Camera.Split(' ')[1]);
            Assert.Contains("attached ped 1 bone 39317", Game.Camera);

            // Once the player is seated, both flags are cleared.
            Game.Run("vehicle", "run 2");
            Assert.False((bool)Game.Static("AutoCams", "isEnteringVehicle"));
            Assert.False((bool)Game.Static("EnteringVehicleCamera", "isSet"));
        }
    }
}
