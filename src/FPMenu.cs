/*
 * Builds an in-game settings menu for the on-foot first person camera and keeps it in step with
 * the CameraManager.OnFootFirstPersonCameraSettings store. Each menu item is a static field seeded
 * from that store. The constructor lays out a main menu with FOV and HUD submenus, registers all
 * three menus in one ObjectPool that onTick processes, and attaches one handler per item. Every
 * handler writes its item's value to the SETTINGS section, saves, calls FirstPersonCamera.Load and
 * rewrites the item's description. Toggle shows or hides the main menu. Each time the menu opens,
 * Reload pulls the stored values back into the items and reapplies the rules that lock
 * stabilization, stabilization on aim and the default reticle against each other.
 */
using GTA;
using GTA.UI;
using LemonUI;
using LemonUI.Menus;
using System;
using System.Drawing;

namespace ViewPointV
{
    internal class FPMenu : Script
    {
        /// <summary>
        /// Set to true at the end of Load, once the menus are built, filled and pooled.
        /// </summary>
        public static bool loaded = false;
        public static bool isOpen = false;

        /// <summary>
        /// Root menu, and the only one Toggle shows directly. The title embeds the game's tilde
        /// formatting codes in the text. The two submenus below are reached through the submenu
        /// items that name this menu as their parent.
        /// </summary>
        public static NativeMenu MainFPCamMenu = new NativeMenu("~q~View~f~Point~w~V", "First Person Camera Settings");
        public static NativeMenu HudSubMenu = new NativeMenu("HUD Settings");
        /// <summary>
        /// Links HudSubMenu to MainFPCamMenu as its parent. The caption it shows is assigned in
        /// Load.
        /// </summary>
        public static NativeSubmenuItem HudSubMenuButton = new NativeSubmenuItem(HudSubMenu, MainFPCamMenu);
        public static NativeMenu FOVSubMenu = new NativeMenu("FOV Settings");
        public static NativeSubmenuItem FOVSubMenuButton = new NativeSubmenuItem(FOVSubMenu, MainFPCamMenu);
        /// <summary>
        /// Holds all three menus and is processed on every tick by onTick, so a menu missing from
        /// it would not be drawn or take input.
        /// </summary>
        public static ObjectPool pool = new ObjectPool();

        /// <summary>
        /// Checkbox start states are read from the store when the class is first used, before the
        /// constructor runs. CameraManager.OnFootFirstPersonCameraSettings must therefore already
        /// exist by then. The last argument of each GetValue is the fallback used when the file
        /// lacks that key.
        /// </summary>
        public static NativeCheckboxItem stabilization = new NativeCheckboxItem("Video Stabilization", "Eliminates excessive shake and movement by keeping rotation fixed relative to the ground", CameraManager.OnFootFirstPersonCameraSettings.GetValue<bool>("SETTINGS", "stabilization", true));
        public static NativeCheckboxItem stabilizationOnAim = new NativeCheckboxItem("Auto Disable Video Stabilization On Aim", CameraManager.OnFootFirstPersonCameraSettings.GetValue<bool>("SETTINGS", "stabilizationOnAim", false));
        public static NativeCheckboxItem hideRadar = new NativeCheckboxItem("Toggle Radar", CameraManager.OnFootFirstPersonCameraSettings.GetValue<bool>("SETTINGS", "hideRadar", false));
        public static NativeCheckboxItem reticle = new NativeCheckboxItem("Draw Reticle", CameraManager.OnFootFirstPersonCameraSettings.GetValue<bool>("SETTINGS", "reticle", true));
        public static NativeCheckboxItem dynamicFOV = new NativeCheckboxItem("Dynamic FOV", "FOV increase on sprint", CameraManager.OnFootFirstPersonCameraSettings.GetValue<bool>("SETTINGS", "dynamicFOV", true));
        public static NativeCheckboxItem defaultReticle = new NativeCheckboxItem("Use Default Game Reticle", CameraManager.OnFootFirstPersonCameraSettings.GetValue<bool>("SETTINGS", "defaultReticle", false));
        public static NativeCheckboxItem cameraEffect = new NativeCheckboxItem("Camera Effect", CameraManager.OnFootFirstPersonCameraSettings.GetValue<bool>("SETTINGS", "cameraEffect", true));
        public static NativeCheckboxItem overlay = new NativeCheckboxItem("Axon Camera Overlay", CameraManager.OnFootFirstPersonCameraSettings.GetValue<bool>("SETTINGS", "overlay", true));

        /// <summary>
        /// Sliders run from 0 to the given maximum. For example, recoilShakeAmplitude spans 0..2
        /// and starts at the stored value or 1. Values are raw integers; several handlers shift or
        /// convert them only for the description text.
        /// </summary>
        public static NativeSliderItem recoilShakeAmplitude = new NativeSliderItem("Recoil Shake Amplitude", 2, CameraManager.OnFootFirstPersonCameraSettings.GetValue<int>("SETTINGS", "recoilShakeAmplitude", 1));
        public static NativeSliderItem sprintShakeAmplitude = new NativeSliderItem("Sprint Shake Amplitude", 20, CameraManager.OnFootFirstPersonCameraSettings.GetValue<int>("SETTINGS", "sprintShakeAmplitude", 10));
        public static NativeSliderItem deltaMult = new NativeSliderItem("Camera Movement Multiplier", "Camera Movement in relation to the weapon", 8, CameraManager.OnFootFirstPersonCameraSettings.GetValue<int>("SETTINGS", "deltaMult", 4));
        public static NativeSliderItem reticleSize = new NativeSliderItem("Reticle Size", 9, CameraManager.OnFootFirstPersonCameraSettings.GetValue<int>("SETTINGS", "reticleSize", 2));
        /// <summary>
        /// Stored under the key reticleSmoothingFactor rather than the field's name; its handler
        /// displays 1/(value+1) instead of the raw number.
        /// </summary>
        public static NativeSliderItem reticleSmoothness = new NativeSliderItem("Reticle Movement Smoothing", 29, CameraManager.OnFootFirstPersonCameraSettings.GetValue<int>("SETTINGS", "reticleSmoothingFactor", 4));
        /// <summary>
        /// Holds the FOV added on top of a base of 60. With a maximum of 30, the FOV shown in the
        /// description ranges from 60 to 90.
        /// </summary>
        public static NativeSliderItem extraFOV = new NativeSliderItem("FOV", "Minimum value is game's default FOV", 30, CameraManager.OnFootFirstPersonCameraSettings.GetValue<int>("SETTINGS", "extraFOV", 10));
        public static NativeSliderItem aimFOV = new NativeSliderItem("Aim FOV Zoom", "How Much FOV zoom to apply on aim", 15, CameraManager.OnFootFirstPersonCameraSettings.GetValue<int>("SETTINGS", "aimFOV", 10));

        /// <summary>
        /// Builds and pools the menus before subscribing to Tick, so the first onTick already
        /// processes a filled pool. Each item then gets exactly one change handler.
        /// </summary>
        public FPMenu()
        {
            Load();
            Tick += onTick;
            stabilization.CheckboxChanged += headBob_CheckboxChanged;
            stabilizationOnAim.CheckboxChanged += StabilizationOnAim_CheckboxChanged;
            hideRadar.CheckboxChanged += HideRadar_CheckboxChanged;
            reticle.CheckboxChanged += Reticle_CheckboxChanged;
            reticleSmoothness.ValueChanged += ReticleSmoothness_ValueChanged;
            dynamicFOV.CheckboxChanged += DynamicFOV_CheckboxChanged;
            reticleSize.ValueChanged += ReticleSize_ValueChanged;
            recoilShakeAmplitude.ValueChanged += RecoilShakeAmplitude_ValueChanged;
            sprintShakeAmplitude.ValueChanged += SprintShakeAmplitude_ValueChanged;
            deltaMult.ValueChanged += DeltaMult_ValueChanged;
            extraFOV.ValueChanged += ExtraFOV_ValueChanged;
            aimFOV.ValueChanged += AimFOV_ValueChanged;
            defaultReticle.CheckboxChanged += DefaultReticle_CheckboxChanged;
            cameraEffect.CheckboxChanged += CameraEffect_CheckboxChanged;
            overlay.CheckboxChanged += Overlay_CheckboxChanged;

        }

        /// <summary>
        /// Shares the pattern of the other checkbox handlers: store the value, save the file, call
        /// FirstPersonCamera.Load, then describe the new state in green or red text.
        /// </summary>
        private void Overlay_CheckboxChanged(object sender, EventArgs e)
        {
            CameraManager.OnFootFirstPersonCameraSettings.SetValue("SETTINGS", "overlay", overlay.Checked);
            CameraManager.OnFootFirstPersonCameraSettings.Save();
            FirstPersonCamera.Load();

            string Enabled = "~g~Enabled";
            string Disabled = "~r~Disabled";

            if (overlay.Checked)
            {
                overlay.Description = "Axon Overlay: " + Enabled;
            }
            else
            {
                overlay.Description = "Axon Overlay: " + Disabled;
            }
        }

        /// <summary>
        /// Checking this greys out the plain stabilization checkbox and forces the default reticle
        /// off and disabled. Unchecking re-enables both items but leaves defaultReticle unchecked,
        /// so the player must turn it back on by hand.
        /// </summary>
        private void StabilizationOnAim_CheckboxChanged(object sender, EventArgs e)
        {
            CameraManager.OnFootFirstPersonCameraSettings.SetValue("SETTINGS", "stabilizationOnAim", stabilizationOnAim.Checked);
            CameraManager.OnFootFirstPersonCameraSettings.Save();
            FirstPersonCamera.Load();

            string Enabled = "~g~Enabled";
            string Disabled = "~r~Disabled";

            if (stabilizationOnAim.Checked)
            {
                stabilization.Enabled = false;
                defaultReticle.Checked = false;
                defaultReticle.Enabled = false;
                stabilizationOnAim.Description = "Auto disable video stabilization on aim: " + Enabled;
            }
            else
            {
                stabilization.Enabled = true;
                defaultReticle.Enabled = true;
                stabilizationOnAim.Description = "Auto disable video stabilization on aim: " + Disabled;
            }
        }

        /// <summary>
        /// Only persists the flag and updates the description; no other item depends on it.
        /// </summary>
        private void CameraEffect_CheckboxChanged(object sender, EventArgs e)
        {
            CameraManager.OnFootFirstPersonCameraSettings.SetValue("SETTINGS", "cameraEffect", cameraEffect.Checked);
            CameraManager.OnFootFirstPersonCameraSettings.Save();
            FirstPersonCamera.Load();

            string Enabled = "~g~Enabled";
            string Disabled = "~r~Disabled";

            if (cameraEffect.Checked)
            {
                cameraEffect.Description = "Camera Effect: " + Enabled;
            }
            else
            {
                cameraEffect.Description = "Camera Effect: " + Disabled;
            }
        }

        /// <summary>
        /// While the game's own reticle is chosen, the reticle size and smoothing sliders are
        /// disabled. Unchecking makes them editable again.
        /// </summary>
        private void DefaultReticle_CheckboxChanged(object sender, EventArgs e)
        {
            CameraManager.OnFootFirstPersonCameraSettings.SetValue("SETTINGS", "defaultReticle", defaultReticle.Checked);
            CameraManager.OnFootFirstPersonCameraSettings.Save();
            FirstPersonCamera.Load();

            string Enabled = "~g~Enabled";
            string Disabled = "~r~Disabled";

            if (defaultReticle.Checked)
            {
                reticleSize.Enabled = false;
                reticleSmoothness.Enabled = false;
                defaultReticle.Description = "Default Game Reticle: " + Enabled;
            }
            else
            {
                reticleSize.Enabled = true;
                reticleSmoothness.Enabled = true;
                defaultReticle.Description = "Default Game Reticle: " + Disabled;
            }
        }

        /// <summary>
        /// Stored and shown as the raw slider value, 0..15.
        /// </summary>
        private void AimFOV_ValueChanged(object sender, EventArgs e)
        {
            CameraManager.OnFootFirstPersonCameraSettings.SetValue("SETTINGS", "aimFOV", aimFOV.Value);
            CameraManager.OnFootFirstPersonCameraSettings.Save();
            FirstPersonCamera.Load();
            aimFOV.Description = "FOV Zoom: " + aimFOV.Value;
        }

        /// <summary>
        /// The description adds the base of 60: slider 10 reads "FOV: 70" and slider 30 reads "FOV:
        /// 90". Only the raw offset is stored.
        /// </summary>
        private void ExtraFOV_ValueChanged(object sender, EventArgs e)
        {
            CameraManager.OnFootFirstPersonCameraSettings.SetValue("SETTINGS", "extraFOV", extraFOV.Value);
            CameraManager.OnFootFirstPersonCameraSettings.Save();
            FirstPersonCamera.Load();
            extraFOV.Description = "FOV: " + (60 + extraFOV.Value);
        }

        /// <summary>
        /// Persists the sprint FOV flag and labels its state.
        /// </summary>
        private void DynamicFOV_CheckboxChanged(object sender, EventArgs e)
        {
            CameraManager.OnFootFirstPersonCameraSettings.SetValue("SETTINGS", "dynamicFOV", dynamicFOV.Checked);
            CameraManager.OnFootFirstPersonCameraSettings.Save();
            FirstPersonCamera.Load();
            string Enabled = "~g~Enabled";
            string Disabled = "~r~Disabled";

            if (dynamicFOV.Checked)
            {
                dynamicFOV.Description = "Dynamic FOV: " + Enabled;
            }
            else
            {
                dynamicFOV.Description = "Dynamic FOV: " + Disabled;
            }
        }

        /// <summary>
        /// Stored as an integer 0..8; the description shows that same number.
        /// </summary>
        private void DeltaMult_ValueChanged(object sender, EventArgs e)
        {
            CameraManager.OnFootFirstPersonCameraSettings.SetValue("SETTINGS", "deltaMult", deltaMult.Value);
            CameraManager.OnFootFirstPersonCameraSettings.Save();
            FirstPersonCamera.Load();
            deltaMult.Description = "Camera Movement Multiplier: " + deltaMult.Value;
        }

        /// <summary>
        /// Stored and shown as the raw 0..20 slider value.
        /// </summary>
        private void SprintShakeAmplitude_ValueChanged(object sender, EventArgs e)
        {
            CameraManager.OnFootFirstPersonCameraSettings.SetValue("SETTINGS", "sprintShakeAmplitude", sprintShakeAmplitude.Value);
            CameraManager.OnFootFirstPersonCameraSettings.Save();
            FirstPersonCamera.Load();
            sprintShakeAmplitude.Description = "Sprint Shake: " + sprintShakeAmplitude.Value;
        }

        /// <summary>
        /// Stored and shown as the raw 0..2 slider value.
        /// </summary>
        private void RecoilShakeAmplitude_ValueChanged(object sender, EventArgs e)
        {
            CameraManager.OnFootFirstPersonCameraSettings.SetValue("SETTINGS", "recoilShakeAmplitude", recoilShakeAmplitude.Value);
            CameraManager.OnFootFirstPersonCameraSettings.Save();
            FirstPersonCamera.Load();
            recoilShakeAmplitude.Description = "Recoil Shake: " + recoilShakeAmplitude.Value;
        }

        /// <summary>
        /// Here the description is written before saving and shows value+1: slider 0 reads as size
        /// 1, and the default 2 reads as 3. The stored value is the raw slider number.
        /// </summary>
        private void ReticleSize_ValueChanged(object sender, EventArgs e)
        {
            reticleSize.Description = "Reticle Size: " + (reticleSize.Value + 1);
            CameraManager.OnFootFirstPersonCameraSettings.SetValue("SETTINGS", "reticleSize", reticleSize.Value);
            CameraManager.OnFootFirstPersonCameraSettings.Save();
            FirstPersonCamera.Load();
        }

        /// <summary>
        /// Shows the factor as the float 1/(value+1): 0 gives 1, the default 4 gives 0.2, and the
        /// maximum 29 gives about 0.033. The +1 keeps the divisor from ever being zero. The raw
        /// slider value is what gets stored.
        /// </summary>
        private void ReticleSmoothness_ValueChanged(object sender, EventArgs e)
        {
            reticleSmoothness.Description = "Smoothing Factor: " + (1.0f / (reticleSmoothness.Value + 1));
            CameraManager.OnFootFirstPersonCameraSettings.SetValue("SETTINGS", "reticleSmoothingFactor", reticleSmoothness.Value);
            CameraManager.OnFootFirstPersonCameraSettings.Save();
            FirstPersonCamera.Load();
        }

        /// <summary>
        /// Persists whether the custom reticle is drawn and labels its state.
        /// </summary>
        private void Reticle_CheckboxChanged(object sender, EventArgs e)
        {
            CameraManager.OnFootFirstPersonCameraSettings.SetValue("SETTINGS", "reticle", reticle.Checked);
            CameraManager.OnFootFirstPersonCameraSettings.Save();
            FirstPersonCamera.Load();
            string Enabled = "~g~Enabled";
            string Disabled = "~r~Disabled";

            if (reticle.Checked)
            {
                reticle.Description = "Show Reticle: " + Enabled;
            }
            else
            {
                reticle.Description = "Show Reticle: " + Disabled;
            }
        }

        /// <summary>
        /// Persists the radar checkbox under the key hideRadar; the description labels the checked
        /// state as "Show Radar".
        /// </summary>
        private void HideRadar_CheckboxChanged(object sender, EventArgs e)
        {
            CameraManager.OnFootFirstPersonCameraSettings.SetValue("SETTINGS", "hideRadar", hideRadar.Checked);
            CameraManager.OnFootFirstPersonCameraSettings.Save();
            FirstPersonCamera.Load();
            string Enabled = "~g~Enabled";
            string Disabled = "~r~Disabled";

            if (hideRadar.Checked)
            {
                hideRadar.Description = "Show Radar: " + Enabled;
            }
            else
            {
                hideRadar.Description = "Show Radar: " + Disabled;
            }
        }

        /// <summary>
        /// Handler for the stabilization checkbox, mirroring StabilizationOnAim_CheckboxChanged.
        /// Checking it disables the stabilization-on-aim item and forces defaultReticle unchecked
        /// and disabled; unchecking re-enables both.
        /// </summary>
        private void headBob_CheckboxChanged(object sender, EventArgs e)
        {
            CameraManager.OnFootFirstPersonCameraSettings.SetValue("SETTINGS", "stabilization", stabilization.Checked);
            CameraManager.OnFootFirstPersonCameraSettings.Save();
            FirstPersonCamera.Load();

            string Enabled = "~g~Enabled";
            string Disabled = "~r~Disabled";

            if (stabilization.Checked)
            {
                stabilizationOnAim.Enabled = false;
                defaultReticle.Checked = false;
                defaultReticle.Enabled = false;
                stabilization.Description = "Video Stabilizer: " + Enabled;
            }
            else
            {
                stabilizationOnAim.Enabled = true;
                defaultReticle.Enabled = true;
                stabilization.Description = "Video Stabilizer: " + Disabled;
            }
        }

        /// <summary>
        /// Copies every stored value into its item, so the open menu reflects the settings file at
        /// that moment. Afterwards it reapplies the same Enabled and Checked locking rules the
        /// handlers enforce.
        /// </summary>
        private static void Reload()
        {
            stabilization.Checked = CameraManager.OnFootFirstPersonCameraSettings.GetValue<bool>("SETTINGS", "stabilization", true);
            stabilizationOnAim.Checked = CameraManager.OnFootFirstPersonCameraSettings.GetValue<bool>("SETTINGS", "stabilizationOnAim", false);
            hideRadar.Checked = CameraManager.OnFootFirstPersonCameraSettings.GetValue<bool>("SETTINGS", "hideRadar", true);
            reticle.Checked = CameraManager.OnFootFirstPersonCameraSettings.GetValue<bool>("SETTINGS", "reticle", true);
            dynamicFOV.Checked = CameraManager.OnFootFirstPersonCameraSettings.GetValue<bool>("SETTINGS", "dynamicFOV", true);
            reticleSmoothness.Value = CameraManager.OnFootFirstPersonCameraSettings.GetValue<int>("SETTINGS", "reticleSmoothingFactor", 4);
            reticleSize.Value = CameraManager.OnFootFirstPersonCameraSettings.GetValue<int>("SETTINGS", "reticleSize", 2);
            recoilShakeAmplitude.Value = CameraManager.OnFootFirstPersonCameraSettings.GetValue<int>("SETTINGS", "recoilShakeAmplitude", 1);
            sprintShakeAmplitude.Value = CameraManager.OnFootFirstPersonCameraSettings.GetValue<int>("SETTINGS", "sprintShakeAmplitude", 10);
            deltaMult.Value = CameraManager.OnFootFirstPersonCameraSettings.GetValue<int>("SETTINGS", "deltaMult", 4);
            extraFOV.Value = CameraManager.OnFootFirstPersonCameraSettings.GetValue<int>("SETTINGS", "extraFOV", 10);
            aimFOV.Value = CameraManager.OnFootFirstPersonCameraSettings.GetValue<int>("SETTINGS", "aimFOV", 10);
            defaultReticle.Checked = CameraManager.OnFootFirstPersonCameraSettings.GetValue<bool>("SETTINGS", "defaultReticle", false);
            cameraEffect.Checked = CameraManager.OnFootFirstPersonCameraSettings.GetValue<bool>("SETTINGS", "cameraEffect", true);
            overlay.Checked = CameraManager.OnFootFirstPersonCameraSettings.GetValue<bool>("SETTINGS", "overlay", true);

            // Either stabilization mode rules out the default reticle, which is unchecked and
            // locked. It can be chosen only when both modes are off.
            if (stabilization.Checked || stabilizationOnAim.Checked)
            {
                defaultReticle.Checked = false;
                defaultReticle.Enabled = false;
            }
            else
            {
                defaultReticle.Enabled = true;
            }
            // With stabilization on aim active, the plain stabilization checkbox cannot be
            // changed.
            if (stabilizationOnAim.Checked)
            {
                stabilization.Enabled = false;
            }
            else
            {
                stabilization.Enabled = true;
            }
        }

        /// <summary>
        /// Lets LemonUI draw whichever pooled menu is visible and handle its input on each script
        /// tick.
        /// </summary>
        private void onTick(object sender, EventArgs e)
        {
            pool.Process();
        }

        /// <summary>
        /// One-time layout called from the constructor. The mouse is off, and game controls stay
        /// enabled while the menu is hidden; Toggle switches DisableControls when the menu opens.
        /// Banners get an empty colour with shadowed monospace text, and RotateCamera lets the
        /// camera turn while the menu is open.
        /// </summary>
        private void Load()
        {
            MainFPCamMenu.UseMouse = false;
            MainFPCamMenu.DisableControls = false;

            MainFPCamMenu.Width = 500;
            MainFPCamMenu.Banner.Color = Color.Empty;
            MainFPCamMenu.BannerText.Shadow = true;
            MainFPCamMenu.BannerText.Font = GTA.UI.Font.Monospace;

            FOVSubMenu.Banner.Color = Color.Empty;
            FOVSubMenu.BannerText.Shadow = true;
            FOVSubMenu.BannerText.Font = GTA.UI.Font.Monospace;

            HudSubMenu.Banner.Color = Color.Empty;
            HudSubMenu.BannerText.Shadow = true;
            HudSubMenu.BannerText.Font = GTA.UI.Font.Monospace;

            // Items appear in the order they are added: stabilization options and camera motion
            // sliders first, then the two submenu buttons.
            MainFPCamMenu.RotateCamera = true;
            MainFPCamMenu.Add(stabilization);
            MainFPCamMenu.Add(stabilizationOnAim);
            MainFPCamMenu.Add(cameraEffect);
            MainFPCamMenu.Add(deltaMult);
            MainFPCamMenu.Add(recoilShakeAmplitude);
            MainFPCamMenu.Add(sprintShakeAmplitude);

            // Captions shown on the main menu's two submenu entries.
            FOVSubMenuButton.Title = "FOV Settings";
            HudSubMenuButton.Title = "HUD Settings";
            MainFPCamMenu.Add(FOVSubMenuButton);
            MainFPCamMenu.Add(HudSubMenuButton);

            HudSubMenu.Add(reticle);
            HudSubMenu.Add(defaultReticle);
            HudSubMenu.Add(reticleSize);
            HudSubMenu.Add(reticleSmoothness);
            HudSubMenu.Add(overlay);
            HudSubMenu.Add(hideRadar);

            FOVSubMenu.Add(extraFOV);
            FOVSubMenu.Add(aimFOV);
            FOVSubMenu.Add(dynamicFOV);

            // The submenus are pooled as well, so they are processed once opened from the main
            // menu.
            pool.Add(MainFPCamMenu);
            pool.Add(HudSubMenu);
            pool.Add(FOVSubMenu);

            loaded = true;
        }

        /// <summary>
        /// Public entry point for opening and closing the settings; only the main menu's visibility
        /// is flipped.
        /// </summary>
        public static void Toggle()
        {
            MainFPCamMenu.Visible = !MainFPCamMenu.Visible;

            if (MainFPCamMenu.Visible)
            {
                // Reload runs on every opening, so the items match the stored settings. Game
                // controls are blocked only while the menu is visible and are given back when it
                // closes.
                Reload();
                MainFPCamMenu.DisableControls = true;
            }
            else
            {
                MainFPCamMenu.DisableControls = false;
            }
        }
    }
}
