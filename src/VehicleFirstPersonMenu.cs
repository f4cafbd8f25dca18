/*
 * Builds a settings menu for the vehicle first-person camera, with a global submenu and a submenu
 * for the current vehicle, and writes every change to VehicleFirstPersonCameraSettings. Each
 * checkbox or slider handler writes its key, saves the file and then calls
 * VehicleFirstPersonCamera.Load so the camera picks up the change. Global values go to the
 * "GLOBAL" section, and per-vehicle values go to a section named by the vehicle's DisplayName.
 * Toggle shows or hides the main menu, and on opening it refreshes every item through Reload. The
 * script's tick keeps the shared ObjectPool processing all three menus.
 */
using LemonUI;
using LemonUI.Menus;
using System;
using System.Drawing;
using GTA;
using GTA.Native;
using GTA.Math;
using GTA.UI;

namespace ViewPointV
{
    internal class VehicleFirstPersonMenu : Script
    {
        public static bool loaded = false;
        public static bool isOpen = false;

        /// <summary>
        /// Root menu; the two submenus are attached to it in Load.
        /// </summary>
        public static NativeMenu MainVehFPCamMenu = new NativeMenu("~q~View~f~Point~w~V", "Vehicle First Person Settings");
        /// <summary>
        /// Every menu must be added to this pool, because only pooled menus are processed on each
        /// tick.
        /// </summary>
        public static ObjectPool pool = new ObjectPool();

        public static NativeMenu GlobalVehicleMenu;
        public static NativeMenu IndividualVehicleMenu;
        public static NativeSubmenuItem GlobalMenuButton;
        public static NativeSubmenuItem IndividualMenuButton;

        /// <summary>
        /// These items take their starting values from the settings file the first time the class
        /// is used, so the settings must already be loadable by then.
        /// </summary>
        public static NativeCheckboxItem radar = new NativeCheckboxItem("Toggle Radar", CameraManager.VehicleFirstPersonCameraSettings.GetValue<bool>("GLOBAL", "radar", true));
        private static NativeCheckboxItem stabilization = new NativeCheckboxItem("Video Stabilization", "Eliminates excessive shake and movement by attaching the camera to player's core instead of it's head", CameraManager.VehicleFirstPersonCameraSettings.GetValue<bool>("GLOBAL", "stabilizer", false));
        public static NativeCheckboxItem fovToggleBox = new NativeCheckboxItem("Dynamic FOV", CameraManager.VehicleFirstPersonCameraSettings.GetValue<bool>("GLOBAL", "dynamicFOV", true));
        public static NativeCheckboxItem overlay = new NativeCheckboxItem("Axon Bodycam Overlay", CameraManager.VehicleFirstPersonCameraSettings.GetValue<bool>("GLOBAL", "overlay", false));
        public static NativeCheckboxItem cameraEffect = new NativeCheckboxItem("Camera Effect", CameraManager.VehicleFirstPersonCameraSettings.GetValue<bool>("GLOBAL", "cameraEffect", false));
        public static NativeCheckboxItem invertCameraBox = new NativeCheckboxItem("Invert drift camera", CameraManager.VehicleFirstPersonCameraSettings.GetValue<bool>("GLOBAL", "invertX", false));

        /// <summary>
        /// The slider runs from 0 to 30, and the value is shown to the user as 70 more than it is;
        /// for example, a stored 10 is described as "Max FOV: 80".
        /// </summary>
        public static NativeSliderItem globalMaxFov = new NativeSliderItem("Maximum FOV", "High values may impact perfomance", 30, CameraManager.VehicleFirstPersonCameraSettings.GetValue<int>("GLOBAL", "maxFOV", 0));


        /// <summary>
        /// The Z sliders run from 0 to 80 with 40 as centre, and the Y sliders from 0 to 60 with 30
        /// as centre; the handlers show the value minus the centre, so a Z of 55 reads as 15.
        /// </summary>
        public static NativeSliderItem globalOffsetZ = new NativeSliderItem("Offset Z", 80, CameraManager.VehicleFirstPersonCameraSettings.GetValue<int>("GLOBAL", "offsetZ", 40));
        public static NativeSliderItem globalOffsetY = new NativeSliderItem("Offset Y", 60, CameraManager.VehicleFirstPersonCameraSettings.GetValue<int>("GLOBAL", "offsetY", 30));
        public static NativeSliderItem globalRotationZ = new NativeSliderItem("Rotation Z", 80, CameraManager.VehicleFirstPersonCameraSettings.GetValue<int>("GLOBAL", "maxRotationZ", 40));

        /// <summary>
        /// The G-force sliders run from 0 to 20, and the handlers show the value divided by 10, so
        /// the default 10 reads as 1.
        /// </summary>
        public static NativeSliderItem globalGForceMult = new NativeSliderItem("G-Force Sensitivity", 20, CameraManager.VehicleFirstPersonCameraSettings.GetValue<int>("GLOBAL", "gForceMult", 10));

        /// <summary>
        /// The per-vehicle sliders start from the GLOBAL values; Reload later replaces them with
        /// the current vehicle's own keys.
        /// </summary>
        public static NativeSliderItem individualOffsetY = new NativeSliderItem("Offset Y", 60, CameraManager.VehicleFirstPersonCameraSettings.GetValue<int>("GLOBAL", "offsetY", 30));
        public static NativeSliderItem individualOffsetZ = new NativeSliderItem("Offset Z", 80, CameraManager.VehicleFirstPersonCameraSettings.GetValue<int>("GLOBAL", "offsetZ", 40));       
        public static NativeSliderItem individualRotationZ = new NativeSliderItem("Rotation Z", 80, CameraManager.VehicleFirstPersonCameraSettings.GetValue<int>("GLOBAL", "maxRotationZ", 40));

        public static NativeSliderItem individualGForceMult = new NativeSliderItem("G-Force Sensitivity", 20, CameraManager.VehicleFirstPersonCameraSettings.GetValue<int>("GLOBAL", "gForceMult", 10));

        /// <summary>
        /// Load must run before the handlers are attached, because it builds the submenus that hold
        /// these items.
        /// </summary>
        public VehicleFirstPersonMenu()
        {
            Load();
            Tick += onTick;
            stabilization.CheckboxChanged += Stabilization_CheckboxChanged;
            radar.CheckboxChanged += Radar_CheckboxChanged;
            fovToggleBox.CheckboxChanged += FovToggleBox_CheckboxChanged;
            invertCameraBox.CheckboxChanged += InvertCameraChkBox_CheckboxChanged;
            overlay.CheckboxChanged += Overlay_CheckboxChanged;
            cameraEffect.CheckboxChanged += CameraEffect_CheckboxChanged;
            globalMaxFov.ValueChanged += GlobalMaxFov_ValueChanged;
            globalOffsetY.ValueChanged += GlobalOffsetY_ValueChanged;
            globalOffsetZ.ValueChanged += GlobalOffsetZ_ValueChanged;
            globalRotationZ.ValueChanged += GlobalRotationZ_ValueChanged;
            globalGForceMult.ValueChanged += GlobalGForceMult_ValueChanged;
            individualOffsetY.ValueChanged += IndividualOffsetY_ValueChanged;
            individualOffsetZ.ValueChanged += IndividualOffsetZ_ValueChanged;
            individualRotationZ.ValueChanged += IndividualRotationZ_ValueChanged;
            individualGForceMult.ValueChanged += IndividualGForceMult_ValueChanged;
        }

        /// <summary>
        /// Styles all three menus the same way, nests the two submenus under the main menu, fills
        /// them, pools them and then sets loaded.
        /// </summary>
        public void Load()
        {
            MainVehFPCamMenu.UseMouse = false;
            // Game controls stay active while the menu is closed; Toggle turns them off only while
            // the main menu is visible.
            MainVehFPCamMenu.DisableControls = false;
            MainVehFPCamMenu.Banner.Color = Color.Empty;
            MainVehFPCamMenu.BannerText.Shadow = true;
            MainVehFPCamMenu.BannerText.Font = GTA.UI.Font.Monospace;
            MainVehFPCamMenu.RotateCamera = true;

            GlobalVehicleMenu = new NativeMenu("~q~View~f~Point~w~V", "Global settings");
            // Left without a subtitle here; Reload names this menu after the current vehicle.
            IndividualVehicleMenu = new NativeMenu("~q~View~f~Point~w~V", "");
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

            // Keeps the button for the vehicle submenu so that Reload can retitle it for each
            // vehicle.
            GlobalMenuButton = MainVehFPCamMenu.AddSubMenu(GlobalVehicleMenu);
            IndividualMenuButton = MainVehFPCamMenu.AddSubMenu(IndividualVehicleMenu);

            GlobalVehicleMenu.Add(stabilization);
            GlobalVehicleMenu.Add(globalOffsetY);
            GlobalVehicleMenu.Add(globalOffsetZ);
            GlobalVehicleMenu.Add(globalRotationZ);
            GlobalVehicleMenu.Add(globalGForceMult);
            GlobalVehicleMenu.Add(invertCameraBox);
            GlobalVehicleMenu.Add(fovToggleBox);
            GlobalVehicleMenu.Add(globalMaxFov);
            GlobalVehicleMenu.Add(cameraEffect);
            GlobalVehicleMenu.Add(overlay);
            GlobalVehicleMenu.Add(radar);

            IndividualVehicleMenu.Add(individualOffsetY);
            IndividualVehicleMenu.Add(individualOffsetZ);
            IndividualVehicleMenu.Add(individualRotationZ);
            IndividualVehicleMenu.Add(individualGForceMult);

            pool.Add(MainVehFPCamMenu);
            pool.Add(GlobalVehicleMenu);
            pool.Add(IndividualVehicleMenu);
            loaded = true;
        }

        /// <summary>
        /// All the global checkbox handlers follow the same pattern: write the new state, save to
        /// disk, then reload the camera settings.
        /// </summary>
        private void Stabilization_CheckboxChanged(object sender, EventArgs e)
        {
            CameraManager.VehicleFirstPersonCameraSettings.SetValue("GLOBAL", "stabilizer", stabilization.Checked);
            CameraManager.VehicleFirstPersonCameraSettings.Save();
            VehicleFirstPersonCamera.Load();
        }

        private void Radar_CheckboxChanged(object sender, EventArgs e)
        {
            CameraManager.VehicleFirstPersonCameraSettings.SetValue("GLOBAL", "radar", radar.Checked);
            CameraManager.VehicleFirstPersonCameraSettings.Save();
            VehicleFirstPersonCamera.Load();
        }

        private void FovToggleBox_CheckboxChanged(object sender, EventArgs e)
        {
            CameraManager.VehicleFirstPersonCameraSettings.SetValue("GLOBAL", "dynamicFOV", fovToggleBox.Checked);
            CameraManager.VehicleFirstPersonCameraSettings.Save();
            VehicleFirstPersonCamera.Load();
        }

        private void InvertCameraChkBox_CheckboxChanged(object sender, EventArgs e)
        {
            CameraManager.VehicleFirstPersonCameraSettings.SetValue("GLOBAL", "invertX", invertCameraBox.Checked);
            CameraManager.VehicleFirstPersonCameraSettings.Save();
            VehicleFirstPersonCamera.Load();
        }

        private void Overlay_CheckboxChanged(object sender, EventArgs e)
        {
            CameraManager.VehicleFirstPersonCameraSettings.SetValue("GLOBAL", "overlay", overlay.Checked);
            CameraManager.VehicleFirstPersonCameraSettings.Save();
            VehicleFirstPersonCamera.Load();
        }

        private void CameraEffect_CheckboxChanged(object sender, EventArgs e)
        {
            CameraManager.VehicleFirstPersonCameraSettings.SetValue("GLOBAL", "cameraEffect", cameraEffect.Checked);
            CameraManager.VehicleFirstPersonCameraSettings.Save();
            VehicleFirstPersonCamera.Load();
        }

        /// <summary>
        /// The description shows the value plus 70, but the raw slider value is what gets stored.
        /// </summary>
        private void GlobalMaxFov_ValueChanged(object sender, EventArgs e)
        {
            globalMaxFov.Description = "Max FOV: " + (globalMaxFov.Value + 70).ToString();
            CameraManager.VehicleFirstPersonCameraSettings.SetValue("GLOBAL", "maxFOV", globalMaxFov.Value);
            CameraManager.VehicleFirstPersonCameraSettings.Save();
            VehicleFirstPersonCamera.Load();
        }
        private void IndividualRotationZ_ValueChanged(object sender, EventArgs e)
        {
            // Per-vehicle handlers do nothing when the player is not in a vehicle, because the
            // settings section is named after that vehicle.
            Vehicle veh = Game.Player.Character.CurrentVehicle;
            if (veh == null) { return; }

            // A slider value of 40 is shown as 0 and 80 as 40; the raw value is stored, not the
            // shown value.
            individualRotationZ.Description = "Rotation Z: " + (individualRotationZ.Value - 40).ToString();
            CameraManager.VehicleFirstPersonCameraSettings.SetValue(veh.DisplayName, "maxRotationZ", individualRotationZ.Value);
            CameraManager.VehicleFirstPersonCameraSettings.Save();
            VehicleFirstPersonCamera.Load();
        }
        private void GlobalRotationZ_ValueChanged(object sender, EventArgs e)
        {
            globalRotationZ.Description = "Rotation Z: " + (globalRotationZ.Value - 40).ToString();
            CameraManager.VehicleFirstPersonCameraSettings.SetValue("GLOBAL", "maxRotationZ", globalRotationZ.Value);
            CameraManager.VehicleFirstPersonCameraSettings.Save();
            VehicleFirstPersonCamera.Load();
        }

        private void IndividualOffsetZ_ValueChanged(object sender, EventArgs e)
        {
            Vehicle veh = Game.Player.Character.CurrentVehicle;
            if (veh == null) { return; }

            individualOffsetZ.Description = "Offset Z: " + (individualOffsetZ.Value - 40).ToString();
            CameraManager.VehicleFirstPersonCameraSettings.SetValue(veh.DisplayName, "offsetZ", individualOffsetZ.Value);
            CameraManager.VehicleFirstPersonCameraSettings.Save();
            VehicleFirstPersonCamera.Load();
        }

        private void IndividualOffsetY_ValueChanged(object sender, EventArgs e)
        {
            Vehicle veh = Game.Player.Character.CurrentVehicle;
            if (veh == null) { return; }

            // The Y axis centres on 30: a slider value of 45 is shown as 15.
            individualOffsetY.Description = "Offset Y: " + (individualOffsetY.Value - 30).ToString();
            CameraManager.VehicleFirstPersonCameraSettings.SetValue(veh.DisplayName, "offsetY", individualOffsetY.Value);
            CameraManager.VehicleFirstPersonCameraSettings.Save();
            VehicleFirstPersonCamera.Load();
        }

        private void GlobalOffsetZ_ValueChanged(object sender, EventArgs e)
        {
            globalOffsetZ.Description = "Offset Z: " + (globalOffsetZ.Value - 40).ToString();
            CameraManager.VehicleFirstPersonCameraSettings.SetValue("GLOBAL", "offsetZ", globalOffsetZ.Value);
            CameraManager.VehicleFirstPersonCameraSettings.Save();
            VehicleFirstPersonCamera.Load();
        }

        private void GlobalOffsetY_ValueChanged(object sender, EventArgs e)
        {
            globalOffsetY.Description = "Offset Y: " + (globalOffsetY.Value - 30).ToString();
            CameraManager.VehicleFirstPersonCameraSettings.SetValue("GLOBAL", "offsetY", globalOffsetY.Value);
            CameraManager.VehicleFirstPersonCameraSettings.Save();
            VehicleFirstPersonCamera.Load();
        }

        private void GlobalGForceMult_ValueChanged(object sender, EventArgs e)
        {
            // Dividing by 10f keeps the fraction; a value of 15 is shown as 1.5.
            globalGForceMult.Description = "G-Force Sensitivity Multiplier: " + (globalGForceMult.Value / 10f).ToString();
            CameraManager.VehicleFirstPersonCameraSettings.SetValue("GLOBAL", "gForceMult", globalGForceMult.Value);
            CameraManager.VehicleFirstPersonCameraSettings.Save();
            VehicleFirstPersonCamera.Load();
        }

        private void IndividualGForceMult_ValueChanged(object sender, EventArgs e)
        {
            Vehicle veh = Game.Player.Character.CurrentVehicle;
            if (veh == null) { return; }

            individualGForceMult.Description = "G-Force Sensitivity Multiplier: " + (individualGForceMult.Value / 10f).ToString();
            // This is stored under the vehicle's DisplayName, so vehicles that share a display
            // name share this setting.
            CameraManager.VehicleFirstPersonCameraSettings.SetValue(veh.DisplayName, "gForceMult", individualGForceMult.Value);
            CameraManager.VehicleFirstPersonCameraSettings.Save();
            VehicleFirstPersonCamera.Load();
        }

        /// <summary>
        /// Copies the saved settings back into every item and renames the menus for the current
        /// vehicle. Outside a vehicle it changes nothing, so the items keep their earlier values.
        /// </summary>
        public static void Reload()
        {
            Vehicle veh = Game.Player.Character.CurrentVehicle;
            if (veh != null)
            {
                stabilization.Checked = CameraManager.VehicleFirstPersonCameraSettings.GetValue("GLOBAL", "stabilizer", true);
                fovToggleBox.Checked = CameraManager.VehicleFirstPersonCameraSettings.GetValue("GLOBAL", "dynamicFOV", true);
                invertCameraBox.Checked = CameraManager.VehicleFirstPersonCameraSettings.GetValue("GLOBAL", "invertX", false);
                overlay.Checked = CameraManager.VehicleFirstPersonCameraSettings.GetValue("GLOBAL", "overlay", false);
                cameraEffect.Checked = CameraManager.VehicleFirstPersonCameraSettings.GetValue("GLOBAL", "cameraEffect", false);
                globalOffsetY.Value = CameraManager.VehicleFirstPersonCameraSettings.GetValue("GLOBAL", "offsetY", 30);
                globalOffsetZ.Value = CameraManager.VehicleFirstPersonCameraSettings.GetValue("GLOBAL", "offsetZ", 40);
                globalRotationZ.Value = CameraManager.VehicleFirstPersonCameraSettings.GetValue("GLOBAL", "maxRotationZ", 40);
                globalGForceMult.Value = CameraManager.VehicleFirstPersonCameraSettings.GetValue("GLOBAL", "gForceMult", 10);
                radar.Checked = CameraManager.VehicleFirstPersonCameraSettings.GetValue("GLOBAL", "radar", true);
                // A vehicle with no saved keys gets the fixed defaults (30, 40, 40, 10), not the
                // current GLOBAL values.
                individualOffsetY.Value = CameraManager.VehicleFirstPersonCameraSettings.GetValue(veh.DisplayName, "offsetY", 30);
                individualOffsetZ.Value = CameraManager.VehicleFirstPersonCameraSettings.GetValue(veh.DisplayName, "offsetZ", 40);
                individualRotationZ.Value = CameraManager.VehicleFirstPersonCameraSettings.GetValue(veh.DisplayName, "maxRotationZ", 40);
                individualGForceMult.Value = CameraManager.VehicleFirstPersonCameraSettings.GetValue(veh.DisplayName, "gForceMult", 10);
                // The main menu, the vehicle submenu and its button are all labelled with the
                // vehicle's DisplayName, so they match the section the handlers write to.
                MainVehFPCamMenu.Name = "Current vehicle: " + veh.DisplayName;
                IndividualVehicleMenu.Name = veh.DisplayName + " settings";
                IndividualMenuButton.Title = veh.DisplayName + " settings";
            }
        }

        /// <summary>
        /// Each call flips visibility. Opening refreshes the items from the settings first and then
        /// blocks game controls; closing restores them.
        /// </summary>
        public static void Toggle()
        {            
            MainVehFPCamMenu.Visible = !MainVehFPCamMenu.Visible;
            if (MainVehFPCamMenu.Visible)
            {
                Reload();
                MainVehFPCamMenu.DisableControls = true;
            }
            else { MainVehFPCamMenu.DisableControls = false; }
        }

        /// <summary>
        /// Processing the pool every tick is what draws the menus and handles their input; without
        /// it, Toggle's visibility change would have no visible effect.
        /// </summary>
        private void onTick(object sender, EventArgs e)
        {
            pool.Process();           
        }
    }
}
