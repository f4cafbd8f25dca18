/*
 * Builds a LemonUI menu for the third-person camera settings. Each item is created once at type
 * initialisation from CameraManager.ThirdPersonCameraSettings. Every handler stores its key, saves
 * the settings file, and calls ThirdPersonCamera.Load so the camera uses the new value. Checkbox
 * handlers also set a coloured Enabled or Disabled status description. Toggle refreshes the items
 * from the settings through Reload when opening, and it blocks game controls only while the menu
 * is visible. The pool is processed on every tick so the menu is drawn and receives input.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Data.Common;
using LemonUI.Scaleform;
using LemonUI.Menus;
using System.Windows.Forms;
using GTA;
using GTA.Native;
using DT = GTA.DrivingStyle;
using System.Drawing;
using GTA.Math;
using Control = System.Windows.Forms.Control;
using GTA.UI;
using LemonUI;
using LemonUI.Elements;
using LemonUI.TimerBars.Items;
using LemonUI.TimerBars;

namespace ViewPointV
{
    class ThirdPersonCameraMenu : Script
    {
        public static bool loaded = false;
        public static bool isOpen = false;
        public static NativeMenu MainThirdPersonCamMenu = new NativeMenu("~q~View~f~Point~w~V", "Third Person Camera Settings");
        public static ObjectPool pool = new ObjectPool();
        /// <summary>
        /// Kept as a field so the checkbox handler can reuse it as the prefix of the status
        /// description.
        /// </summary>
        private static string pointAtPlayerDescription = "Forces the camera to keep the player centered";
        public static NativeCheckboxItem pointAtPlayer = new NativeCheckboxItem("Always Point At Player", pointAtPlayerDescription, CameraManager.ThirdPersonCameraSettings.GetValue<bool>("SETTINGS", "pointAtPlayer", false));
        public static NativeCheckboxItem reticle = new NativeCheckboxItem("Draw Reticle", CameraManager.ThirdPersonCameraSettings.GetValue<bool>("SETTINGS", "reticle", true));
        /// <summary>
        /// The FOV slider holds 0 to 30 and is stored as maxFOV. Its description adds 50, so it
        /// shows 50 to 80, a lower base than the shoulder camera menu's 60.
        /// </summary>
        public static NativeSliderItem fov = new NativeSliderItem("FOV", 30, CameraManager.ThirdPersonCameraSettings.GetValue<int>("SETTINGS", "maxFOV", 0));
        /// <summary>
        /// These two items are private; the other items in this class are public.
        /// </summary>
        static NativeCheckboxItem mouseTurn = new NativeCheckboxItem("Toggle Mouse Turning", CameraManager.ThirdPersonCameraSettings.GetValue<bool>("SETTINGS", "mouseTurn", false));
        static NativeCheckboxItem hideRadar = new NativeCheckboxItem("Toggle Radar", CameraManager.ThirdPersonCameraSettings.GetValue<bool>("SETTINGS", "hideRadar", false));
        /// <summary>
        /// Builds and registers the menu, hooks per-tick pool processing, and attaches one handler
        /// per item.
        /// </summary>
        public ThirdPersonCameraMenu()
        {
            Load();
            Tick += onTick;
            //All Events:
            reticle.CheckboxChanged += Reticle_CheckboxChanged;
            fov.ValueChanged += Fov_ValueChanged;
            mouseTurn.CheckboxChanged += MouseTurn_CheckboxChanged;
            pointAtPlayer.CheckboxChanged += PointAtPlayer_CheckboxChanged;
            hideRadar.CheckboxChanged += HideRadar_CheckboxChanged;
        }
        //Event Handlers:
        private void HideRadar_CheckboxChanged(object sender, EventArgs e)
        {
            // Stores the state, saves, then reloads the camera; this order is the same in every
            // handler of this menu.
            CameraManager.ThirdPersonCameraSettings.SetValue("SETTINGS", "hideRadar", hideRadar.Checked);
            CameraManager.ThirdPersonCameraSettings.Save();
            ThirdPersonCamera.Load();

            //Generate the description of current status
            string enableString = "~g~Enabled";
            string disableString = "~r~Disabled";
            // A checked box is labelled "Show Radar: Enabled".
            if (hideRadar.Checked) { hideRadar.Description = "Show Radar: " + enableString; }
            else { hideRadar.Description = "Show Radar: " + disableString; }
        }
        private void PointAtPlayer_CheckboxChanged(object sender, EventArgs e)
        {
            CameraManager.ThirdPersonCameraSettings.SetValue("SETTINGS", "pointAtPlayer", pointAtPlayer.Checked);
            CameraManager.ThirdPersonCameraSettings.Save();
            ThirdPersonCamera.Load();

            //Generate the description of current status
            string enableString = "~g~Enabled";
            string disableString = "~r~Disabled";
            // The fixed explanation stays at the front, and the status is appended after a colon.
            if (pointAtPlayer.Checked) { pointAtPlayer.Description = pointAtPlayerDescription + ": " + enableString; }
            else { pointAtPlayer.Description = pointAtPlayerDescription + ": " + disableString; }
        }
        private void MouseTurn_CheckboxChanged(object sender, EventArgs e)
        {
            CameraManager.ThirdPersonCameraSettings.SetValue("SETTINGS", "mouseTurn", mouseTurn.Checked);
            CameraManager.ThirdPersonCameraSettings.Save();
            ThirdPersonCamera.Load();

            //Generate the description of current status
            string enableString = "~g~Enabled";
            string disableString = "~r~Disabled";
            if (mouseTurn.Checked) { mouseTurn.Description = "Mouse Turning: " + enableString; }
            else { mouseTurn.Description = "Mouse Turning: " + disableString; }
        }

        private void Fov_ValueChanged(object sender, EventArgs e)
        {
            // The description is set first. For example, a slider value of 12 reads "FOV: 62",
            // while 12 is what gets stored.
            fov.Description = "FOV: " + (50 + fov.Value).ToString();
            CameraManager.ThirdPersonCameraSettings.SetValue("SETTINGS", "maxFOV", fov.Value);
            CameraManager.ThirdPersonCameraSettings.Save();
            ThirdPersonCamera.Load();
        }

        private void Reticle_CheckboxChanged(object sender, EventArgs e)
        {
            CameraManager.ThirdPersonCameraSettings.SetValue("SETTINGS", "reticle", reticle.Checked);
            CameraManager.ThirdPersonCameraSettings.Save();
            ThirdPersonCamera.Load();

            //Generate the description of current status
            string enableString = "~g~Enabled";
            string disableString = "~r~Disabled";
            // The status is labelled as the game's default reticle.
            if (reticle.Checked) { reticle.Description = "Default Game Reticle: " + enableString; }
            else { reticle.Description = "Default Game Reticle: " + disableString; }
        }

        /// <summary>
        /// Copies the saved values back into the items so the menu matches the settings file each
        /// time it opens.
        /// </summary>
        static void Reload()
        {
            reticle.Checked = CameraManager.ThirdPersonCameraSettings.GetValue<bool>("SETTINGS", "reticle", true);
            fov.Value = CameraManager.ThirdPersonCameraSettings.GetValue<int>("SETTINGS", "maxFOV", 0);
            mouseTurn.Checked = CameraManager.ThirdPersonCameraSettings.GetValue<bool>("SETTINGS", "mouseTurn", false);
            pointAtPlayer.Checked = CameraManager.ThirdPersonCameraSettings.GetValue<bool>("SETTINGS", "pointAtPlayer", false);
            hideRadar.Checked = CameraManager.ThirdPersonCameraSettings.GetValue<bool>("SETTINGS", "hideRadar", false);
        }

        /// <summary>
        /// Styles the menu, adds the items in display order, and registers it in the pool. Controls
        /// stay enabled until Toggle opens the menu.
        /// </summary>
        private void Load()
        {
            MainThirdPersonCamMenu.Width = 520;
            MainThirdPersonCamMenu.Banner.Color = Color.Empty;
            MainThirdPersonCamMenu.BannerText.Shadow = true;
            MainThirdPersonCamMenu.BannerText.Font = GTA.UI.Font.Monospace;
            MainThirdPersonCamMenu.RotateCamera = true;
            MainThirdPersonCamMenu.UseMouse = false;
            MainThirdPersonCamMenu.DisableControls = false;

            //Menu Items
            MainThirdPersonCamMenu.Add(pointAtPlayer);
            MainThirdPersonCamMenu.Add(mouseTurn);
            MainThirdPersonCamMenu.Add(fov);
            MainThirdPersonCamMenu.Add(reticle);
            MainThirdPersonCamMenu.Add(hideRadar);

            pool.Add(MainThirdPersonCamMenu);
            loaded = true;
        }

        public static void Toggle()
        {
            // Flips visibility. Opening refreshes the items and blocks game controls; closing
            // gives the controls back.
            MainThirdPersonCamMenu.Visible = !MainThirdPersonCamMenu.Visible;
            if (MainThirdPersonCamMenu.Visible)
            {
                Reload();
                MainThirdPersonCamMenu.DisableControls = true;
            }
            else
            {
                MainThirdPersonCamMenu.DisableControls = false;
            }
        }
        /// <summary>
        /// Processing the pool each tick draws the visible menu and handles its input.
        /// </summary>
        private void onTick(object sender, EventArgs e)
        {
            pool.Process();
        }
    }
}
