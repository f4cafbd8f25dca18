/*
 * Drives the main menu with F10 and the frontend controls the way a player would. It checks that
 * the toggles rewrite ViewPointV.ini and change the switch order and notifications, and that the
 * buttons open the sub-menus for the current camera, the overlay and CollisionFX. The mod's state
 * is static and shared by every test, so each test that changes a setting sets it back before it
 * ends.
 */
using Xunit;

namespace ViewPointV.Tests
{
    /// <summary>Job 11: the main menu, opened with the menu key of Controls.ini.</summary>
    [Collection("game")]
    public class MainMenuTests
    {
        public MainMenuTests() { Game.Reset(); }

        /// <summary>
        /// This is the item's label with its colour codes; Game.Menu matches it exactly after the
        /// "&gt; " cursor.
        /// </summary>
        const string Medium = "~c~Default Game Camera: ~y~On Foot ~s~Medium";

        [Fact]
        public void Job11_UntickingACameraDropsItFromTheSwitchOrder()
        {
            Game.Run("key F10");
            Assert.Equal("text: menu: ~q~View~f~Point~w~V / Main Menu", Game.MenuTitle);
            Game.Run("key F10");
            Assert.Equal("", Game.MenuTitle);
            Game.Run("key F10");
            // Accepting the Medium item flips its tick, and the ini is read right after that press
            // with no ticks in between, so the change must be written at once.
            Game.Menu("Toggle Cameras;accept;" + Medium + ";accept");
            Assert.Matches("(?i)defaultOnFootMid = False", Game.Ini("ViewPointV.ini"));
            Game.Reset();

            Game.SwitchTo("defaultOnFootClose");
            // With Medium off, the next camera after Close is Far.
            Game.Run("press NextCamera");
            Assert.Equal("defaultOnFootFar", Game.OnFootCamera);

            Game.Run("key F10");
            Game.Menu("Toggle Cameras;accept;" + Medium + ";accept");
            Assert.Matches("(?i)defaultOnFootMid = True", Game.Ini("ViewPointV.ini"));
        }

        [Fact]
        public void ToggleCamerasShowsTheChestCameraTickedOnAFirstStart()
        {
            Game.Run("key F10");
            Game.Menu("Toggle Cameras;accept");
            Assert.Contains("text:   ~q~View~f~Point~w~V: ~y~On Foot ~s~Chest Camera [x]", Game.State);
        }

        [Fact]
        public void UntickingTheLastOnFootCameraKeepsTheCloseViewAndWarns()
        {
            // The ini object is edited directly so that Close is the only enabled on-foot camera
            // before the menu opens.
            var settings = (GTA.ScriptSettings)Game.Static("CameraManager", "ViewPointSettings");
            string[] others = { "defaultOnFootMid", "defaultOnFootFar", "onFootDrone", "defaultOnFootFP", "onFootFP", "onFootHeadGoPro", "onFootShoulderGoPro", "onFootWeaponGoPro", "onFootChestCamera" };
            foreach (string camera in others) { settings.SetValue("ACTIVECAMLIST", camera, false); }
            try
            {
                Game.Run("key F10");
                // Unticking that last camera shows a warning; the current camera stays Close,
                // rendered by the game in its close view mode 0.
                Game.Menu("Toggle Cameras;accept;~c~Default Game Camera: ~y~On Foot ~s~Close;accept");
                Assert.Contains("At least one on foot camera should be selected", Game.State);
                Game.Reset();
                Assert.Equal("defaultOnFootClose", Game.OnFootCamera);
                Assert.Equal("camera: gameplay", Game.Camera);
                Assert.Contains("view modes: on foot 0", Game.State);
            }
            finally
            {
                foreach (string camera in others) { settings.SetValue("ACTIVECAMLIST", camera, true); }
                settings.SetValue("ACTIVECAMLIST", "defaultOnFootClose", true);
                // LoadMainSettings is invoked so the camera lists are rebuilt from the restored
                // values for the tests that follow.
                Game.Host.Mod.GetType("ViewPointV.CameraManager").GetMethod("LoadMainSettings").Invoke(null, null);
            }
        }

        [Fact]
        public void SwitchNotificationsCanBeTurnedOff()
        {
            Game.Run("key F10");
            // The first accept turns notifications off and the second one below turns them back
            // on, so the test expects them to be on at the start.
            Game.Menu("Camera Switch Notifications;accept");
            Game.Reset();
            Assert.DoesNotContain("notification:", Game.Run("press NextCamera", "state"));

            Game.Run("key F10");
            Game.Menu("Camera Switch Notifications;accept");
            Game.Reset();
            Assert.Contains("notification: ACTIVE ON FOOT CAMERA:", Game.Run("press NextCamera", "state"));
        }

        [Fact]
        public void EditThisCameraOpensTheActiveCamerasEditorOnly()
        {
            Game.SwitchTo("defaultOnFootClose");
            Game.Run("key F10");
            // For a game camera, the item is listed but disabled.
            Assert.Contains("Edit this camera (disabled)", Game.State);
            Game.Reset();

            Game.Run("vehicle SULTAN car");
            // A scripted vehicle camera is made current so that the item is enabled and opens that
            // camera's own settings menu.
            Game.SwitchTo("INVEHICLECINEMATICCHASECAM");
            Game.Run("key F10");
            Game.Menu("Edit this camera;accept");
            Assert.Equal("text: menu: ~q~View~f~Point~w~V / Current vehicle: SULTAN", Game.MenuTitle);
            Assert.Contains("Maximum FOV <0/30>", Game.State);
        }

        [Fact]
        public void OverlayAndCollisionFXButtonsOpenTheirMenus()
        {
            // The button's handler reloads the overlay menu from the settings as it opens it.
            var settings = (GTA.ScriptSettings)Game.Static("CameraManager", "OverlaySettings");
            // A value set before opening must show up in the menu, which proves the reload
            // happened; logoSize is then set to 24 once the menu has read it.
            settings.SetValue("SETTINGS", "logoSize", 30);
            Game.Run("key F10");
            Game.Menu("Configure Overlay;accept");
            settings.SetValue("SETTINGS", "logoSize", 24);
            Assert.Equal("text: menu: ~q~View~f~Point~w~V / Overlay Settings", Game.MenuTitle);
            Assert.Contains("Logo Scale <30/50>", Game.State);
            // Cancel steps back from the overlay menu to the main menu before the CollisionFX item
            // is chosen.
            Game.Menu("cancel;Configure CollisionFX;accept");
            Assert.Equal("text: menu: ~q~View~f~Point~w~V / CollisionFX Settings", Game.MenuTitle);
            Game.Menu("cancel");
            Assert.Equal("text: menu: ~q~View~f~Point~w~V / Main Menu", Game.MenuTitle);
        }
    }
}
