/*
 * Builds a LemonUI settings menu for the dash camera: a root menu with one submenu of shared
 * options (FOV, tint, overlay, hidden radar) and one of position offsets for the current vehicle.
 * The items are static and shared with the rest of the program. Each change handler writes the
 * value to the dash camera settings, saves the file and makes DashCam reload, so the camera
 * follows the sliders live. Toggle shows or hides the root menu, calling Reload first so the items
 * show the stored values for the vehicle being driven, and onTick lets the pool draw and handle
 * the menus.
 */
using System;
using System.Drawing;
using GTA;
using GTA.UI;
using LemonUI;
using LemonUI.Menus;

namespace ViewPointV
{
    internal class DashCamMenu : Script
    {
        public static bool loaded = false;

        public static bool isOpen = false;

        /// <summary>
        /// Root menu; Reload replaces its subtitle with the current vehicle's name.
        /// </summary>
        public static NativeMenu MainDashCamCamMenu =
            new NativeMenu("~q~View~f~Point~w~V", "DashCam Settings");

        public static ObjectPool pool = new ObjectPool();

        public static NativeMenu GlobalVehicleMenu;

        public static NativeMenu IndividualVehicleMenu;

        public static NativeSubmenuItem GlobalMenuButton;

        public static NativeSubmenuItem IndividualMenuButton;

        /// <summary>
        /// The checkbox and slider items are static, so their starting values are read from the
        /// settings file when the class is first used, before the constructor runs.
        /// </summary>
        public static NativeCheckboxItem cameraEffect = new NativeCheckboxItem("Camera Effect",
            CameraManager.DashCamSettings.GetValue("GLOBAL", "cameraEffect", true));

        public static NativeCheckboxItem overlay = new NativeCheckboxItem("Axon Camera Overlay",
            CameraManager.DashCamSettings.GetValue("GLOBAL", "overlay", true));

        public static NativeCheckboxItem hideRadar = new NativeCheckboxItem("Hide Radar",
            CameraManager.DashCamSettings.GetValue("GLOBAL", "hideRadar", true));

        /// <summary>
        /// The slider runs 0 to 30 and is added to a base of 60, giving a field of view of 60 to
        /// 90.
        /// </summary>
        public static NativeSliderItem fov =
            new NativeSliderItem("FOV", 30, CameraManager.DashCamSettings.GetValue("GLOBAL", "maxFOV", 0));

        /// <summary>
        /// The offset sliders start from the GLOBAL section; Reload later swaps in the current
        /// vehicle's own values. A maximum of 80 with a default of 40 puts the default at the
        /// centre.
        /// </summary>
        public static NativeSliderItem offsetX = new NativeSliderItem("Offset X", 80,
            CameraManager.DashCamSettings.GetValue("GLOBAL", "offsetX", 40));

        public static NativeSliderItem offsetY = new NativeSliderItem("Offset Y", 60,
            CameraManager.DashCamSettings.GetValue("GLOBAL", "offsetY", 30));

        public static NativeSliderItem offsetZ = new NativeSliderItem("Offset Z", 80,
            CameraManager.DashCamSettings.GetValue("GLOBAL", "offsetZ", 40));

        public DashCamMenu()
        {
            // Builds the menus, then hooks the per-tick pool processing and the item handlers that
            // save each change.
            Load();
            base.Tick += onTick;
            offsetX.ValueChanged += offsetX_ValueChanged;
            offsetY.ValueChanged += offsetY_ValueChanged;
            offsetZ.ValueChanged += offsetZ_ValueChanged;
            fov.ValueChanged += Fov_ValueChanged;

            cameraEffect.CheckboxChanged += CameraEffect_CheckboxChanged;
            overlay.CheckboxChanged += Overlay_CheckboxChanged;
            hideRadar.CheckboxChanged += HideRadar_CheckboxChanged;
        }

        public void Load()
        {
            MainDashCamCamMenu.UseMouse = false;
            // Controls stay enabled while the menus are closed; Toggle disables them only while
            // the main menu is visible.
            MainDashCamCamMenu.DisableControls = false;
            // Color.Empty leaves the banner with no colour, so only the shadowed monospace text
            // shows.
            MainDashCamCamMenu.Banner.Color = Color.Empty;
            MainDashCamCamMenu.BannerText.Shadow = true;
            MainDashCamCamMenu.BannerText.Font = GTA.UI.Font.Monospace;
            MainDashCamCamMenu.RotateCamera = true;
            GlobalVehicleMenu = new NativeMenu("DashCam", "Global settings");
            IndividualVehicleMenu = new NativeMenu("DashCam", "");
            GlobalVehicleMenu.Banner.Color = Color.Empty;
            GlobalVehicleMenu.BannerText.Shadow = true;
            GlobalVehicleMenu.BannerText.Font = GTA.UI.Font.Monospace;
            GlobalVehicleMenu.RotateCamera = true;
            GlobalVehicleMenu.UseMouse = false;
            GlobalVehicleMenu.DisableControls = false;
            IndividualVehicleMenu.Banner.Color = Color.Empty;
            IndividualVehicleMenu.BannerText.Shadow = true;
            IndividualVehicleMenu.BannerText.Font = GTA.UI.Font.Monospace;
            IndividualVehicleMenu.RotateCamera = true;
            IndividualVehicleMenu.UseMouse = false;
            IndividualVehicleMenu.DisableControls = false;

            // AddSubMenu returns the button items; IndividualMenuButton is kept so Reload can
            // retitle it with the vehicle's name.
            GlobalMenuButton = MainDashCamCamMenu.AddSubMenu(GlobalVehicleMenu);
            IndividualMenuButton = MainDashCamCamMenu.AddSubMenu(IndividualVehicleMenu);

            GlobalVehicleMenu.Add(fov);
            GlobalVehicleMenu.Add(cameraEffect);
            GlobalVehicleMenu.Add(overlay);
            GlobalVehicleMenu.Add(hideRadar);

            IndividualVehicleMenu.Add(offsetX);
            IndividualVehicleMenu.Add(offsetY);
            IndividualVehicleMenu.Add(offsetZ);

            // All three menus go into the pool so that pool.Process in onTick draws and handles
            // each of them.
            pool.Add(MainDashCamCamMenu);
            pool.Add(GlobalVehicleMenu);
            pool.Add(IndividualVehicleMenu);

            loaded = true;
        }

        private void CameraEffect_CheckboxChanged(object sender, EventArgs e)
        {
            // Each handler follows the same order: write the value, save the file, then call
            // DashCam.Load so a running camera picks up the change without reopening.
            CameraManager.DashCamSettings.SetValue("GLOBAL", "cameraEffect", cameraEffect.Checked);
            CameraManager.DashCamSettings.Save();
            DashCam.Load();
        }

        private void Overlay_CheckboxChanged(object sender, EventArgs e)
        {
            CameraManager.DashCamSettings.SetValue("GLOBAL", "overlay", overlay.Checked);
            CameraManager.DashCamSettings.Save();
            DashCam.Load();
        }

        private void HideRadar_CheckboxChanged(object sender, EventArgs e)
        {
            CameraManager.DashCamSettings.SetValue("GLOBAL", "hideRadar", hideRadar.Checked);
            CameraManager.DashCamSettings.Save();
            DashCam.Load();
        }

        private void Fov_ValueChanged(object sender, EventArgs e)
        {
            // The description shows the real angle; for example, slider value 10 reads FOV: 70.
            fov.Description = "FOV: " + (60 + fov.Value);
            CameraManager.DashCamSettings.SetValue("GLOBAL", "maxFOV", fov.Value);
            CameraManager.DashCamSettings.Save();
            DashCam.Load();
        }

        private void offsetX_ValueChanged(object sender, EventArgs e)
        {
            // The value is stored under the vehicle's display name; on foot nothing is stored.
            var vehName = Game.Player.Character.CurrentVehicle;
            if (vehName == null) { return; }
            // The description shows the distance from the centre; for example, 55 reads Offset X:
            // 15. Y uses 30 as its centre instead.
            offsetX.Description = "Offset X: " + (offsetX.Value - 40);
            CameraManager.DashCamSettings.SetValue(vehName.DisplayName, "offsetX", offsetX.Value);
            CameraManager.DashCamSettings.Save();
            DashCam.Load();
        }

        private void offsetZ_ValueChanged(object sender, EventArgs e)
        {
            var vehName = Game.Player.Character.CurrentVehicle;
            if (vehName == null) { return; }
            offsetZ.Description = "Offset Z: " + (offsetZ.Value - 40);
            CameraManager.DashCamSettings.SetValue(vehName.DisplayName, "offsetZ", offsetZ.Value);
            CameraManager.DashCamSettings.Save();
            DashCam.Load();
        }

        private void offsetY_ValueChanged(object sender, EventArgs e)
        {
            var vehName = Game.Player.Character.CurrentVehicle;
            if (vehName == null) { return; }
            offsetY.Description = "Offset Y: " + (offsetY.Value - 30);
            CameraManager.DashCamSettings.SetValue(vehName.DisplayName, "offsetY", offsetY.Value);
            CameraManager.DashCamSettings.Save();
            DashCam.Load();
        }

        /// <summary>
        /// Pulls stored values into the menu items for the vehicle the player is in; on foot
        /// nothing changes, so the items keep their last values and titles.
        /// </summary>
        public static void Reload()
        {
            var vehicle = Game.Player.Character.CurrentVehicle;
            if (vehicle != null)
            {
                offsetY.Value = CameraManager.DashCamSettings.GetValue(vehicle.DisplayName, "offsetY", 30);
                offsetZ.Value = CameraManager.DashCamSettings.GetValue(vehicle.DisplayName, "offsetZ", 40);
                offsetX.Value = CameraManager.DashCamSettings.GetValue(vehicle.DisplayName, "offsetX", 40);
                fov.Value = CameraManager.DashCamSettings.GetValue("GLOBAL", "maxFOV", 0);
                cameraEffect.Checked = CameraManager.DashCamSettings.GetValue("GLOBAL", "cameraEffect", true);
                overlay.Checked = CameraManager.DashCamSettings.GetValue("GLOBAL", "overlay", true);
                hideRadar.Checked = CameraManager.DashCamSettings.GetValue("GLOBAL", "hideRadar", true);
                MainDashCamCamMenu.Name = "Current vehicle: " + vehicle.DisplayName;
                IndividualVehicleMenu.Name = vehicle.DisplayName + " settings";
                IndividualMenuButton.Title = vehicle.DisplayName + " settings";
            }
        }

        /// <summary>
        /// Flips the main menu. On opening, it reloads values first so the items match the current
        /// vehicle, and it disables game controls while the menu is up.
        /// </summary>
        public static void Toggle()
        {
            MainDashCamCamMenu.Visible = !MainDashCamCamMenu.Visible;
            if (MainDashCamCamMenu.Visible)
            {
                Reload();
                MainDashCamCamMenu.DisableControls = true;
            }
            else
            {
                MainDashCamCamMenu.DisableControls = false;
            }
        }

        private void onTick(object sender, EventArgs e)
        {
            // Processes the pool every tick, which draws any visible menu and handles its input.
            pool.Process();
        }
    }
}
