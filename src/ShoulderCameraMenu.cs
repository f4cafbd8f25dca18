/*
 * Builds a LemonUI menu for the shoulder camera settings. Each item is created once at type
 * initialisation from CameraManager.ShoulderCameraSettings. Every handler writes its key back,
 * saves the file, and calls ShoulderCamera.Load so the camera picks up the change. Checkbox
 * handlers also rewrite the item's description as a coloured Enabled or Disabled status line.
 * Toggle opens the menu with fresh values from Reload and blocks game controls only while it is
 * visible. The tick handler processes the pool so the menu is drawn and takes input.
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
using static LemonUI.Menus.NativeCheckboxItem;

namespace ViewPointV
{
    class ShoulderCameraMenu : Script
    {
        static bool loaded = false;
        static bool isOpen = false;
        /// <summary>
        /// The colour tokens in the banner title are the game's text formatting codes.
        /// </summary>
        static NativeMenu ShoulderCamMenu = new NativeMenu("~q~View~f~Point~w~V", "Shoulder Camera Settings");
        static ObjectPool pool = new ObjectPool();
        /// <summary>
        /// The defaults here apply only when a key is missing from the settings. Reload re-reads
        /// the settings each time the menu opens.
        /// </summary>
        static NativeCheckboxItem stabilization = new NativeCheckboxItem("Video Stabilization", "Eliminates excessive shake and movement by keeping rotation fixed relative to the ground", CameraManager.ShoulderCameraSettings.GetValue<bool>("SETTINGS", "stabilization", false));
        static NativeCheckboxItem reticle = new NativeCheckboxItem("Draw Reticle", CameraManager.ShoulderCameraSettings.GetValue<bool>("SETTINGS", "reticle", true));
        static NativeCheckboxItem cameraEffect = new NativeCheckboxItem("Camera Effect", CameraManager.ShoulderCameraSettings.GetValue<bool>("SETTINGS", "cameraEffect", true));
        static NativeCheckboxItem overlay = new NativeCheckboxItem("Axon Bodycam Overlay", CameraManager.ShoulderCameraSettings.GetValue<bool>("SETTINGS", "overlay", true));
        static NativeCheckboxItem mouseTurn = new NativeCheckboxItem("Toggle Mouse Turning", CameraManager.ShoulderCameraSettings.GetValue<bool>("SETTINGS", "mouseTurn", true));
        /// <summary>
        /// The FOV slider holds 0 to 30 and is stored under maxFOV. Its description presents the
        /// value as 60 plus the slider value, so 0 shows 60 and 30 shows 90.
        /// </summary>
        static NativeSliderItem fov = new NativeSliderItem("FOV", 30, CameraManager.ShoulderCameraSettings.GetValue<int>("SETTINGS", "maxFOV", 0));
        /// <summary>
        /// The offsets use a range of 0 to 20 with a default of 10, the midpoint of that range.
        /// They are saved as offX, offY and offZ.
        /// </summary>
        static NativeSliderItem offsetX = new NativeSliderItem("Offset X", 20, CameraManager.ShoulderCameraSettings.GetValue<int>("SETTINGS", "offX", 10));
        static NativeSliderItem offsetY = new NativeSliderItem("Offset Y", 20, CameraManager.ShoulderCameraSettings.GetValue<int>("SETTINGS", "offY", 10));
        static NativeSliderItem offsetZ = new NativeSliderItem("Offset Z", 20, CameraManager.ShoulderCameraSettings.GetValue<int>("SETTINGS", "offZ", 10));

        /// <summary>
        /// Builds and registers the menu, hooks per-tick pool processing, and attaches one handler
        /// per item.
        /// </summary>
        public ShoulderCameraMenu()
        {
            Load();
            Tick += onTick;
            //All Events:
            stabilization.CheckboxChanged += Stabilization_CheckboxChanged;
            reticle.CheckboxChanged += Reticle_CheckboxChanged;
            cameraEffect.CheckboxChanged += CameraEffect_CheckboxChanged;
            overlay.CheckboxChanged += Overlay_CheckboxChanged;
            fov.ValueChanged += Fov_ValueChanged;
            mouseTurn.CheckboxChanged += MouseTurn_CheckboxChanged;
            offsetX.ValueChanged += OffsetX_ValueChanged;
            offsetY.ValueChanged += OffsetY_ValueChanged;
            offsetZ.ValueChanged += OffsetZ_ValueChanged;
        }
        //Event Handlers:
        private void Stabilization_CheckboxChanged(object sender, EventArgs e)
        {
            // Stores the checkbox state, saves, then reloads the camera, in the same order as
            // every other handler here. This item keeps its fixed description.
            CameraManager.ShoulderCameraSettings.SetValue("SETTINGS", "stabilization", stabilization.Checked);
            CameraManager.ShoulderCameraSettings.Save();
            ShoulderCamera.Load();
        }
        private void MouseTurn_CheckboxChanged(object sender, EventArgs e)
        {
            CameraManager.ShoulderCameraSettings.SetValue("SETTINGS", "mouseTurn", mouseTurn.Checked);
            CameraManager.ShoulderCameraSettings.Save();
            ShoulderCamera.Load();

            //Generate the description of current status
            string enableString = "~g~Enabled";
            string disableString = "~r~Disabled";
            // The ~g~ and ~r~ tokens colour the status word green or red in the description.
            if (mouseTurn.Checked) { mouseTurn.Description = "Mouse Turning: " + enableString; }
            else { mouseTurn.Description = "Mouse Turning: " + disableString; }
        }
        private void OffsetX_ValueChanged(object sender, EventArgs e)
        {
            // Offset handlers only store, save and reload; their descriptions stay unchanged.
            CameraManager.ShoulderCameraSettings.SetValue("SETTINGS", "offX", offsetX.Value);
            CameraManager.ShoulderCameraSettings.Save();
            ShoulderCamera.Load();
        }

        private void OffsetY_ValueChanged(object sender, EventArgs e)
        {
            CameraManager.ShoulderCameraSettings.SetValue("SETTINGS", "offY", offsetY.Value);
            CameraManager.ShoulderCameraSettings.Save();
            ShoulderCamera.Load();
        }

        private void OffsetZ_ValueChanged(object sender, EventArgs e)
        {
            CameraManager.ShoulderCameraSettings.SetValue("SETTINGS", "offZ", offsetZ.Value);
            CameraManager.ShoulderCameraSettings.Save();
            ShoulderCamera.Load();
        }

        private void Fov_ValueChanged(object sender, EventArgs e)
        {
            // The description is updated before saving. For example, a slider value of 12 reads
            // "FOV: 72", while 12 is what gets stored.
            fov.Description = "FOV: " + (60 + fov.Value).ToString();
            CameraManager.ShoulderCameraSettings.SetValue("SETTINGS", "maxFOV", fov.Value);
            CameraManager.ShoulderCameraSettings.Save();
            ShoulderCamera.Load();
        }

        private void CameraEffect_CheckboxChanged(object sender, EventArgs e)
        {
            // Same store, save, reload sequence, followed by a status description built the same
            // way as for mouse turning.
            CameraManager.ShoulderCameraSettings.SetValue("SETTINGS", "cameraEffect", cameraEffect.Checked);
            CameraManager.ShoulderCameraSettings.Save();
            ShoulderCamera.Load();

            //Generate the description of current status
            string enableString = "~g~Enabled";
            string disableString = "~r~Disabled";
            if (cameraEffect.Checked) { cameraEffect.Description = "Camera Effect: " + enableString; }
            else { cameraEffect.Description = "Camera Effect: " + disableString; }
        }

        private void Reticle_CheckboxChanged(object sender, EventArgs e)
        {
            // The description label used here differs from the item's title, but the pattern is
            // the same.
            CameraManager.ShoulderCameraSettings.SetValue("SETTINGS", "reticle", reticle.Checked);
            CameraManager.ShoulderCameraSettings.Save();
            ShoulderCamera.Load();

            //Generate the description of current status
            string enableString = "~g~Enabled";
            string disableString = "~r~Disabled";
            if (reticle.Checked) { reticle.Description = "Toggle Reticle: " + enableString; }
            else { reticle.Description = "Toggle Reticle: " + disableString; }
        }
        private void Overlay_CheckboxChanged(object sender, EventArgs e)
        {
            // This key is the one the shoulder camera reads to decide whether the overlay is
            // shown, and it follows the same status-description pattern.
            CameraManager.ShoulderCameraSettings.SetValue("SETTINGS", "overlay", overlay.Checked);
            CameraManager.ShoulderCameraSettings.Save();
            ShoulderCamera.Load();

            //Generate the description of current status
            string enableString = "~g~Enabled";
            string disableString = "~r~Disabled";
            if (overlay.Checked) { overlay.Description = "Axon Bodycam Overlay: " + enableString; }
            else { overlay.Description = "Axon Bodycam Overlay: " + disableString; }
        }

        /// <summary>
        /// Copies the saved values back into every item, so edits made to the settings outside the
        /// menu show up when it opens.
        /// </summary>
        static void Reload()
        {
            stabilization.Checked = CameraManager.ShoulderCameraSettings.GetValue<bool>("SETTINGS", "stabilization", false);
            reticle.Checked = CameraManager.ShoulderCameraSettings.GetValue<bool>("SETTINGS", "reticle", true);
            cameraEffect.Checked = CameraManager.ShoulderCameraSettings.GetValue<bool>("SETTINGS", "cameraEffect", true);
            overlay.Checked = CameraManager.ShoulderCameraSettings.GetValue<bool>("SETTINGS", "overlay", true);
            fov.Value = CameraManager.ShoulderCameraSettings.GetValue<int>("SETTINGS", "maxFOV", 0);
            mouseTurn.Checked = CameraManager.ShoulderCameraSettings.GetValue<bool>("SETTINGS", "mouseTurn", false);
            offsetX.Value = CameraManager.ShoulderCameraSettings.GetValue<int>("SETTINGS", "offX", 10);
            offsetY.Value = CameraManager.ShoulderCameraSettings.GetValue<int>("SETTINGS", "offY", 10);
            offsetZ.Value = CameraManager.ShoulderCameraSettings.GetValue<int>("SETTINGS", "offZ", 10);
        }

        /// <summary>
        /// Styles the menu, adds the items in display order, and registers it in the pool; the
        /// constructor runs this once.
        /// </summary>
        static void Load()
        {
            ShoulderCamMenu.UseMouse = false;
            ShoulderCamMenu.DisableControls = false;
            ShoulderCamMenu.Width = 520;
            ShoulderCamMenu.Banner.Color = Color.Empty;
            ShoulderCamMenu.BannerText.Shadow = true;
            ShoulderCamMenu.BannerText.Font = GTA.UI.Font.Monospace;
            ShoulderCamMenu.RotateCamera = true;

            //Menu Items
            ShoulderCamMenu.Add(stabilization);
            ShoulderCamMenu.Add(mouseTurn);
            ShoulderCamMenu.Add(fov);
            ShoulderCamMenu.Add(reticle);
            ShoulderCamMenu.Add(cameraEffect);
            ShoulderCamMenu.Add(overlay);
            ShoulderCamMenu.Add(offsetX);
            ShoulderCamMenu.Add(offsetY);
            ShoulderCamMenu.Add(offsetZ);
            pool.Add(ShoulderCamMenu);
            loaded = true;
        }

        public static void Toggle()
        {
            // Flips visibility. Opening refreshes the items and blocks game controls; closing
            // gives the controls back.
            ShoulderCamMenu.Visible = !ShoulderCamMenu.Visible;
            if (ShoulderCamMenu.Visible)
            {
                Reload();
                ShoulderCamMenu.DisableControls = true;
            }
            else
            {
                ShoulderCamMenu.DisableControls = false;
            }
        }
        /// <summary>
        /// Processing the pool each tick draws the visible menu and handles its input; without it
        /// the menu never appears.
        /// </summary>
        private void onTick(object sender, EventArgs e)
        {
            pool.Process();
        }
    }
}
