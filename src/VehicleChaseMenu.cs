/*
 * Builds a three-level settings menu for the chase camera: a main menu linking to a global submenu
 * and a per-vehicle submenu, all processed by one pool each tick. Global items write under the
 * GLOBAL section of VehicleChaseCamSettings, and per-vehicle sliders write under a section named
 * after the current vehicle's display name; each handler saves the file and calls
 * VehicleChaseCam.Load. Toggle opens or closes the main menu, and on opening Reload fills every
 * item from the file. Selecting a rotation slider turns VehicleChaseCam.showRotation on, and
 * leaving it or hiding both submenus turns it off.
 */
using LemonUI;
using LemonUI.Menus;
using System;
using GTA;
using GTA.Native;
using System.Windows.Forms;
using System.Drawing;

namespace ViewPointV
{
    internal class VehicleChaseMenu : Script
    {
        public static bool loaded = false;
        public static bool isOpen = false;
        public static NativeMenu MainRacingCamMenu = new NativeMenu("~q~View~f~Point~w~V", "Chase Camera Settings");
        /// <summary>
        /// These are created in Load rather than at declaration, so they are null until the
        /// constructor has called Load.
        /// </summary>
        public static NativeMenu GlobalVehicleMenu;
        public static NativeMenu IndividualVehicleMenu;
        /// <summary>
        /// Returned by AddSubMenu in Load; Reload retitles IndividualMenuButton after the current
        /// vehicle.
        /// </summary>
        public static NativeSubmenuItem GlobalMenuButton;
        public static NativeSubmenuItem IndividualMenuButton;

        public static ObjectPool pool = new ObjectPool();

        public static NativeCheckboxItem radar = new NativeCheckboxItem("Toggle Radar", CameraManager.VehicleChaseCamSettings.GetValue("GLOBAL", "radar", true));
        /// <summary>
        /// The dynamic FOV checkbox is stored under "dynamicFOV", apart from the max FOV slider's
        /// "maxFOV".
        /// </summary>
        public static NativeCheckboxItem fovToggleBox = new NativeCheckboxItem("Dynamic FOV", CameraManager.VehicleChaseCamSettings.GetValue("GLOBAL", "dynamicFOV", true));
        public static NativeCheckboxItem invertCameraBox = new NativeCheckboxItem("Invert drift camera", CameraManager.VehicleChaseCamSettings.GetValue("GLOBAL", "invertX", false));
        /// <summary>
        /// The slider runs 0 to 30, and its description shows Value + 70, so 10 reads as 80.
        /// </summary>
        public static NativeSliderItem globalMaxFov = new NativeSliderItem("Maximum FOV", "High values may impact perfomance", 30, CameraManager.VehicleChaseCamSettings.GetValue("GLOBAL", "maxFOV", 0));
        /// <summary>
        /// Sliders store raw positions, and the handlers shift them only for display. Offset Z and
        /// Rotation subtract 40 (0 to 80 becomes −40 to 40), and Offset Y subtracts 30 (0 to 60
        /// becomes −30 to 30).
        /// </summary>
        public static NativeSliderItem globalOffsetZ = new NativeSliderItem("Offset Z", 80, CameraManager.VehicleChaseCamSettings.GetValue("GLOBAL", "offsetZ", 40));
        public static NativeSliderItem globalOffsetY = new NativeSliderItem("Offset Y", 60, CameraManager.VehicleChaseCamSettings.GetValue("GLOBAL", "offsetY", 30));
        public static NativeSliderItem globalRotationZ = new NativeSliderItem("Rotation X", 80, CameraManager.VehicleChaseCamSettings.GetValue("GLOBAL", "maxRotationZ", 40));
        /// <summary>
        /// G-force sliders read their starting value from the chase camera settings, which the
        /// handlers write and Reload reads.
        /// </summary>
        public static NativeSliderItem globalGForceMult = new NativeSliderItem("G-Force Sensitivity", 20, CameraManager.VehicleChaseCamSettings.GetValue("GLOBAL", "gForceMult", 10));

        /// <summary>
        /// Per-vehicle sliders start from the GLOBAL values at type load. Reload then replaces them
        /// with the current vehicle's section. When that section lacks a key, they fall back to the
        /// fixed defaults 30, 40, 40 and 10, not to the global values.
        /// </summary>
        public static NativeSliderItem individualOffsetY = new NativeSliderItem("Offset Y", 60, CameraManager.VehicleChaseCamSettings.GetValue("GLOBAL", "offsetY", 30));
        public static NativeSliderItem individualOffsetZ = new NativeSliderItem("Offset Z", 80, CameraManager.VehicleChaseCamSettings.GetValue("GLOBAL", "offsetZ", 40));
        public static NativeSliderItem individualRotationZ = new NativeSliderItem("Rotation X", 80, CameraManager.VehicleChaseCamSettings.GetValue("GLOBAL", "maxRotationZ", 40));
        public static NativeSliderItem individualGForceMult = new NativeSliderItem("G-Force Sensitivity", 20, CameraManager.VehicleChaseCamSettings.GetValue("GLOBAL", "gForceMult", 10));

        /// <summary>
        /// Load must come first: it creates GlobalVehicleMenu and IndividualVehicleMenu, which the
        /// last two subscriptions dereference.
        /// </summary>
        public VehicleChaseMenu()
        {
            Load();
            Tick += onTick;

            // Checkbox and slider event handlers
            radar.CheckboxChanged += Radar_CheckboxChanged;
            fovToggleBox.CheckboxChanged += FovToggleBox_CheckboxChanged;
            invertCameraBox.CheckboxChanged += InvertCameraChkBox_CheckboxChanged;
            globalMaxFov.ValueChanged += GlobalMaxFov_ValueChanged;
            globalOffsetY.ValueChanged += GlobalOffsetY_ValueChanged;
            globalRotationZ.ValueChanged += GlobalRotationZ_ValueChanged;
            // Selecting either rotation slider starts the rotation preview; the index-change
            // handlers and onTick end it.
            globalRotationZ.Selected += GlobalRotationZ_Selected;
            globalOffsetZ.ValueChanged += GlobalOffsetZ_ValueChanged;
            globalGForceMult.ValueChanged += GlobalGForceMult_ValueChanged;

            individualOffsetY.ValueChanged += IndividualOffsetY_ValueChanged;
            individualOffsetZ.ValueChanged += IndividualOffsetZ_ValueChanged;
            individualRotationZ.ValueChanged += IndividualRotationZ_ValueChanged;
            // Selecting the individual rotation slider is routed to IndividualGForceMult_Selected,
            // which turns the preview on just as the global one does.
            individualRotationZ.Selected += IndividualGForceMult_Selected;
            individualGForceMult.ValueChanged += IndividualGForceMult_ValueChanged;

            GlobalVehicleMenu.SelectedIndexChanged += GlobalVehicleMenu_SelectedIndexChanged;
            IndividualVehicleMenu.SelectedIndexChanged += IndividualVehicleMenu_SelectedIndexChanged;

        }

        public void Load()
        {

            MainRacingCamMenu.UseMouse = false;
            MainRacingCamMenu.DisableControls = false;

            MainRacingCamMenu.Banner.Color = System.Drawing.Color.Empty;
            MainRacingCamMenu.BannerText.Shadow = true;
            MainRacingCamMenu.BannerText.Font = GTA.UI.Font.Monospace;
            MainRacingCamMenu.RotateCamera = true;

            GlobalVehicleMenu = new NativeMenu("~q~View~f~Point~w~V", "Global settings");
            // The title stays empty until Reload names it after the current vehicle.
            IndividualVehicleMenu = new NativeMenu("~q~View~f~Point~w~V", "");

            GlobalVehicleMenu.Banner.Color = System.Drawing.Color.Empty;
            GlobalVehicleMenu.BannerText.Shadow = true;
            GlobalVehicleMenu.BannerText.Font = GTA.UI.Font.Monospace;
            GlobalVehicleMenu.RotateCamera = true;
            GlobalVehicleMenu.UseMouse = false;
            GlobalVehicleMenu.DisableControls = false;

            IndividualVehicleMenu.Banner.Color = System.Drawing.Color.Empty;
            IndividualVehicleMenu.BannerText.Shadow = true;
            IndividualVehicleMenu.BannerText.Font = GTA.UI.Font.Monospace;
            IndividualVehicleMenu.RotateCamera = true;
            IndividualVehicleMenu.UseMouse = false;
            IndividualVehicleMenu.DisableControls = false;

            // Submenu buttons are added to the main menu in order: global first, then per-vehicle.
            GlobalMenuButton = MainRacingCamMenu.AddSubMenu(GlobalVehicleMenu);
            IndividualMenuButton = MainRacingCamMenu.AddSubMenu(IndividualVehicleMenu);

            // The rotation slider must stay at index 2 in both submenus, since the
            // SelectedIndexChanged handlers treat index 2 as the rotation slider.
            GlobalVehicleMenu.Add(globalOffsetY);
            GlobalVehicleMenu.Add(globalOffsetZ);
            GlobalVehicleMenu.Add(globalRotationZ);
            GlobalVehicleMenu.Add(globalGForceMult);
            // The global submenu continues with the invert, dynamic FOV, max FOV and radar items
            // after the four sliders it shares with the per-vehicle submenu.
            GlobalVehicleMenu.Add(invertCameraBox);
            GlobalVehicleMenu.Add(fovToggleBox);
            GlobalVehicleMenu.Add(globalMaxFov);
            GlobalVehicleMenu.Add(radar);

            IndividualVehicleMenu.Add(individualOffsetY);
            IndividualVehicleMenu.Add(individualOffsetZ);
            IndividualVehicleMenu.Add(individualRotationZ);
            IndividualVehicleMenu.Add(individualGForceMult);

            // All three menus go into the pool, so processing covers the submenus as well as the
            // main menu.
            pool.Add(MainRacingCamMenu);
            pool.Add(GlobalVehicleMenu);
            pool.Add(IndividualVehicleMenu);
            loaded = true;
        }
        #region Event Handelers

        /// <summary>
        /// Global checkbox handlers write under GLOBAL, save the file, and reload the chase camera
        /// settings so the change applies while the menu is open.
        /// </summary>
        private void Radar_CheckboxChanged(object sender, EventArgs e)
        {
            CameraManager.VehicleChaseCamSettings.SetValue("GLOBAL", "radar", radar.Checked);
            CameraManager.VehicleChaseCamSettings.Save();
            VehicleChaseCam.Load();
        }

        private void FovToggleBox_CheckboxChanged(object sender, EventArgs e)
        {
            CameraManager.VehicleChaseCamSettings.SetValue("GLOBAL", "dynamicFOV", fovToggleBox.Checked);
            CameraManager.VehicleChaseCamSettings.Save();
            VehicleChaseCam.Load();
        }

        private void InvertCameraChkBox_CheckboxChanged(object sender, System.EventArgs e)
        {
            CameraManager.VehicleChaseCamSettings.SetValue("GLOBAL", "invertX", invertCameraBox.Checked);
            CameraManager.VehicleChaseCamSettings.Save();
            VehicleChaseCam.Load();
        }


        /// <summary>
        /// For example, a slider value of 10 is described as Max FOV: 80 and stored as 10.
        /// </summary>
        private void GlobalMaxFov_ValueChanged(object sender, System.EventArgs e)
        {
            globalMaxFov.Description = $"Max FOV: {globalMaxFov.Value + 70}";
            CameraManager.VehicleChaseCamSettings.SetValue("GLOBAL", "maxFOV", globalMaxFov.Value);
            CameraManager.VehicleChaseCamSettings.Save();
            VehicleChaseCam.Load();
        }

        private void IndividualRotationZ_ValueChanged(object sender, System.EventArgs e)
        {
            // Per-vehicle handlers store nothing on foot; the section name is the display name, so
            // all vehicles sharing a display name share settings.
            Vehicle vehicle = Game.Player.Character.CurrentVehicle;
            if (vehicle == null) { return; }
            // For example, a slider value of 50 is described as Rotation X: 10, while the raw 50
            // is what gets stored.
            individualRotationZ.Description = $"Rotation X: {individualRotationZ.Value - 40}";
            CameraManager.VehicleChaseCamSettings.SetValue($"{vehicle.DisplayName}", "maxRotationZ", individualRotationZ.Value);
            CameraManager.VehicleChaseCamSettings.Save();
            VehicleChaseCam.Load();
        }

        /// <summary>
        /// Same display shift as the per-vehicle rotation slider, written under GLOBAL instead of a
        /// vehicle section.
        /// </summary>
        private void GlobalRotationZ_ValueChanged(object sender, System.EventArgs e)
        {
            globalRotationZ.Description = $"Rotation X: {globalRotationZ.Value - 40}";
            CameraManager.VehicleChaseCamSettings.SetValue($"GLOBAL", "maxRotationZ", globalRotationZ.Value);
            CameraManager.VehicleChaseCamSettings.Save();
            VehicleChaseCam.Load();
        }


        /// <summary>
        /// Same on-foot guard as the rotation handler; a value of 55 reads as Offset Z: 15 and is
        /// stored as 55.
        /// </summary>
        private void IndividualOffsetZ_ValueChanged(object sender, System.EventArgs e)
        {
            Vehicle vehicle = Game.Player.Character.CurrentVehicle;
            if (vehicle == null) { return; }
            individualOffsetZ.Description = $"Offset Z: {individualOffsetZ.Value - 40}";
            CameraManager.VehicleChaseCamSettings.SetValue($"{vehicle.DisplayName}", "offsetZ", individualOffsetZ.Value);
            CameraManager.VehicleChaseCamSettings.Save();
            VehicleChaseCam.Load();
        }

        /// <summary>
        /// Offset Y shifts by 30, so the default stored 30 reads as Offset Y: 0.
        /// </summary>
        private void IndividualOffsetY_ValueChanged(object sender, System.EventArgs e)
        {
            Vehicle vehicle = Game.Player.Character.CurrentVehicle;
            if (vehicle == null) { return; }
            individualOffsetY.Description = $"Offset Y: {individualOffsetY.Value - 30}";
            CameraManager.VehicleChaseCamSettings.SetValue($"{vehicle.DisplayName}", "offsetY", individualOffsetY.Value);
            CameraManager.VehicleChaseCamSettings.Save();
            VehicleChaseCam.Load();
        }

        /// <summary>
        /// GLOBAL counterpart of the per-vehicle Offset Z handler, with the same minus 40 display.
        /// </summary>
        private void GlobalOffsetZ_ValueChanged(object sender, System.EventArgs e)
        {
            globalOffsetZ.Description = $"Offset Z: {globalOffsetZ.Value - 40}";
            CameraManager.VehicleChaseCamSettings.SetValue($"GLOBAL", "offsetZ", globalOffsetZ.Value);
            CameraManager.VehicleChaseCamSettings.Save();
            VehicleChaseCam.Load();
        }

        /// <summary>
        /// GLOBAL counterpart of the per-vehicle Offset Y handler, with the same minus 30 display.
        /// </summary>
        private void GlobalOffsetY_ValueChanged(object sender, System.EventArgs e)
        {
            globalOffsetY.Description = $"Offset Y: {globalOffsetY.Value - 30}";
            CameraManager.VehicleChaseCamSettings.SetValue($"GLOBAL", "offsetY", globalOffsetY.Value);
            CameraManager.VehicleChaseCamSettings.Save();
            VehicleChaseCam.Load();
        }

        /// <summary>
        /// Sensitivity is shown in tenths: 15 reads 1.5 and the default 10 reads 1.0. The raw
        /// integer is what gets stored.
        /// </summary>
        private void IndividualGForceMult_ValueChanged(object sender, System.EventArgs e)
        {
            Vehicle vehicle = Game.Player.Character.CurrentVehicle;
            if (vehicle == null) { return; }
            individualGForceMult.Description = $"G-Force Sensitivity Multiplier: {individualGForceMult.Value / 10.0f}";
            CameraManager.VehicleChaseCamSettings.SetValue($"{vehicle.DisplayName}", "gForceMult", individualGForceMult.Value);
            CameraManager.VehicleChaseCamSettings.Save();
            VehicleChaseCam.Load();
        }

        /// <summary>
        /// Uses the same tenths display as the per-vehicle multiplier, stored under GLOBAL.
        /// </summary>
        private void GlobalGForceMult_ValueChanged(object sender, System.EventArgs e)
        {
            globalGForceMult.Description = $"G-Force Sensitivity Multiplier: {globalGForceMult.Value / 10.0f}";
            CameraManager.VehicleChaseCamSettings.SetValue($"GLOBAL", "gForceMult", globalGForceMult.Value);
            CameraManager.VehicleChaseCamSettings.Save();
            VehicleChaseCam.Load();
        }


        /// <summary>
        /// Clears the preview when the highlight leaves index 2, the rotation slider, or when the
        /// menu is no longer visible. Turning it on at index 2 is left to the Selected handler.
        /// </summary>
        private void IndividualVehicleMenu_SelectedIndexChanged(object sender, SelectedEventArgs e)
        {
            if (IndividualVehicleMenu.SelectedIndex != 2 || !IndividualVehicleMenu.Visible)
            {
                VehicleChaseCam.showRotation = false;
            }
        }

        private void IndividualGForceMult_Selected(object sender, SelectedEventArgs e)
        {
            VehicleChaseCam.showRotation = true;
        }

        /// <summary>
        /// Same check as the per-vehicle handler, for the global submenu.
        /// </summary>
        private void GlobalVehicleMenu_SelectedIndexChanged(object sender, SelectedEventArgs e)
        {
            if (GlobalVehicleMenu.SelectedIndex != 2 || !GlobalVehicleMenu.Visible)
            {
                VehicleChaseCam.showRotation = false;
            }
        }

        private void GlobalRotationZ_Selected(object sender, SelectedEventArgs e)
        {
            VehicleChaseCam.showRotation = true;
        }

        #endregion


        /// <summary>
        /// Does nothing on foot, so items, names and titles keep whatever the last in-vehicle
        /// Reload set. Global items read GLOBAL, and per-vehicle items read the display-name
        /// section, which is the same key their handlers write.
        /// </summary>
        public static void Reload()
        {
            Vehicle vehicle = Game.Player.Character.CurrentVehicle;
            if (vehicle != null)
            {

                globalMaxFov.Value = CameraManager.VehicleChaseCamSettings.GetValue("GLOBAL", "maxFOV", 0);

                radar.Checked = CameraManager.VehicleChaseCamSettings.GetValue("GLOBAL", "radar", true);
                fovToggleBox.Checked = CameraManager.VehicleChaseCamSettings.GetValue("GLOBAL", "dynamicFOV", true);
                invertCameraBox.Checked = CameraManager.VehicleChaseCamSettings.GetValue("GLOBAL", "invertX", false);
                globalOffsetY.Value = CameraManager.VehicleChaseCamSettings.GetValue("GLOBAL", "offsetY", 30);
                globalOffsetZ.Value = CameraManager.VehicleChaseCamSettings.GetValue("GLOBAL", "offsetZ", 40);
                globalRotationZ.Value = CameraManager.VehicleChaseCamSettings.GetValue("GLOBAL", "maxRotationZ", 40);
                globalGForceMult.Value = CameraManager.VehicleChaseCamSettings.GetValue("GLOBAL", "gForceMult", 10);

                individualOffsetY.Value = CameraManager.VehicleChaseCamSettings.GetValue($"{vehicle.DisplayName}", "offsetY", 30);
                individualOffsetZ.Value = CameraManager.VehicleChaseCamSettings.GetValue($"{vehicle.DisplayName}", "offsetZ", 40);
                individualRotationZ.Value = CameraManager.VehicleChaseCamSettings.GetValue($"{vehicle.DisplayName}", "maxRotationZ", 40);
                individualGForceMult.Value = CameraManager.VehicleChaseCamSettings.GetValue($"{vehicle.DisplayName}", "gForceMult", 10);

                // The main menu, the per-vehicle submenu and its button are all retitled after the
                // vehicle.
                MainRacingCamMenu.Name = $"Current vehicle: {vehicle.DisplayName}";
                IndividualVehicleMenu.Name = $"{vehicle.DisplayName} settings";
                IndividualMenuButton.Title = $"{vehicle.DisplayName} settings";
            }
        }

        /// <summary>
        /// Opening refreshes the items from the settings file and disables game controls while the
        /// menu is shown. Only the main menu's DisableControls changes; both submenus keep the
        /// false value set in Load.
        /// </summary>
        public static void Toggle()
        {
            MainRacingCamMenu.Visible = !MainRacingCamMenu.Visible;

            // reload menu if visible
            if (MainRacingCamMenu.Visible)
            {
                Reload();
                MainRacingCamMenu.DisableControls = true;
            }
            else
            {
                MainRacingCamMenu.DisableControls = false;
            }
        }


        /// <summary>
        /// Runs every frame so that visible menus in the pool are drawn and respond to input.
        /// </summary>
        private void onTick(object sender, EventArgs e)
        {
            pool.Process();
            // The rotation preview ends when both submenus are hidden, which no index change
            // reports.
            if (!GlobalVehicleMenu.Visible && !IndividualVehicleMenu.Visible) { VehicleChaseCam.showRotation = false; }
        }
    }
}
