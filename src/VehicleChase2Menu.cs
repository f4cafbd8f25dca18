/*
 * Builds the settings menu for the cinematic chase camera: a dynamic FOV checkbox, a maximum FOV
 * slider and a radar checkbox, held in one menu inside a shared pool. Each change writes its value
 * to CinematicChaseCamSettings, saves the file and calls VehicleChase2Cam.Load so the camera reads
 * it back. Toggle shows or hides the menu and, on opening, refreshes the items from the file for
 * the current vehicle. The constructor builds the menu through Load, and onTick processes the pool
 * every frame.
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
    internal class VehicleChase2Menu : Script
    {
        /// <summary>
        /// Becomes true once Load has put the items in the menu and the menu in the pool.
        /// </summary>
        public static bool loaded = false;
        public static bool isOpen = false;
        public static NativeMenu MainRacingCamMenu = new NativeMenu("~q~View~f~Point~w~V", "Cinematic Chase Camera Settings");

        public static ObjectPool pool = new ObjectPool();

        /// <summary>
        /// Initial checkbox and slider states come from CinematicChaseCamSettings at type load, the
        /// file the handlers write; Reload reads them again when the menu opens in a vehicle.
        /// </summary>
        public static NativeCheckboxItem radar = new NativeCheckboxItem("Toggle Radar", CameraManager.CinematicChaseCamSettings.GetValue("SETTINGS", "radar", true));
        public static NativeCheckboxItem fovToggleBox = new NativeCheckboxItem("Dynamic FOV", CameraManager.CinematicChaseCamSettings.GetValue("SETTINGS", "dynamicFOV", true));
        /// <summary>
        /// Slider runs 0 to 30; the stored value is an offset, so the description shows Value + 60
        /// (a value of 10 reads as 70).
        /// </summary>
        public static NativeSliderItem maxFOV = new NativeSliderItem("Maximum FOV", "High values may impact perfomance", 30, CameraManager.CinematicChaseCamSettings.GetValue("SETTINGS", "maxFOV", 0));

        /// <summary>
        /// Subscribing to Tick is what keeps the menu working, since pool.Process is only called
        /// from onTick.
        /// </summary>
        public VehicleChase2Menu()
        {
            Load();
            Tick += onTick;

            // Checkbox and slider event handlers
            radar.CheckboxChanged += Radar_CheckboxChanged;
            fovToggleBox.CheckboxChanged += FovToggleBox_CheckboxChanged;

            maxFOV.ValueChanged += GlobalMaxFov_ValueChanged;
        }

        public void Load()
        {

            MainRacingCamMenu.UseMouse = false;
            MainRacingCamMenu.DisableControls = false;

            MainRacingCamMenu.Banner.Color = System.Drawing.Color.Empty;
            MainRacingCamMenu.BannerText.Shadow = true;
            MainRacingCamMenu.BannerText.Font = GTA.UI.Font.Monospace;
            MainRacingCamMenu.RotateCamera = true;


            // Items appear in this order: dynamic FOV, maximum FOV, radar.
            MainRacingCamMenu.Add(fovToggleBox);
            MainRacingCamMenu.Add(maxFOV);
            MainRacingCamMenu.Add(radar);

            // The menu is drawn and handled only because it is in the pool that onTick processes.
            pool.Add(MainRacingCamMenu);

            loaded=true;
        }
        #region Event Handelers

        /// <summary>
        /// The new radar value reaches VehicleChase2Cam through its Load, and Update applies it on
        /// the next frame.
        /// </summary>
        private void Radar_CheckboxChanged(object sender, EventArgs e)
        {
            CameraManager.CinematicChaseCamSettings.SetValue("SETTINGS", "radar", radar.Checked);
            CameraManager.CinematicChaseCamSettings.Save();
            VehicleChase2Cam.Load();
        }

        /// <summary>
        /// Writes dynamicFOV under SETTINGS, then saves the file and reloads the camera settings,
        /// like the other handlers.
        /// </summary>
        private void FovToggleBox_CheckboxChanged(object sender, EventArgs e)
        {
            CameraManager.CinematicChaseCamSettings.SetValue("SETTINGS", "dynamicFOV", fovToggleBox.Checked);
            CameraManager.CinematicChaseCamSettings.Save();
            VehicleChase2Cam.Load();
        }

        private void GlobalMaxFov_ValueChanged(object sender, System.EventArgs e)
        {
            // The camera itself adds 60 to the same stored value, so this label shows the field of
            // view the camera is created with.
            maxFOV.Description = $"Max FOV: {maxFOV.Value + 60}";
            CameraManager.CinematicChaseCamSettings.SetValue("SETTINGS", "maxFOV", maxFOV.Value);
            CameraManager.CinematicChaseCamSettings.Save();
            VehicleChase2Cam.Load();
        }



        #endregion

        /// <summary>
        /// Does nothing on foot, so the items keep their last values and the menu keeps its last
        /// name.
        /// </summary>
        public static void Reload()
        {
            Vehicle vehicle = Game.Player.Character.CurrentVehicle;
            if (vehicle != null)
            {

                radar.Checked = CameraManager.CinematicChaseCamSettings.GetValue("SETTINGS", "radar", true);
                fovToggleBox.Checked = CameraManager.CinematicChaseCamSettings.GetValue("SETTINGS", "dynamicFOV", true);
                maxFOV.Value = CameraManager.CinematicChaseCamSettings.GetValue("SETTINGS", "maxFOV", 0);

                // The menu title names the vehicle's display name.
                MainRacingCamMenu.Name = $"Current vehicle: {vehicle.DisplayName}";
            }
        }

        /// <summary>
        /// Opening refreshes the items and disables game controls while the menu is shown; closing
        /// enables them again.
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
        /// Runs each frame so that visible menus in the pool are drawn and respond to input.
        /// </summary>
        private void onTick(object sender, EventArgs e)
        {
            pool.Process();
        }
    }
}
