/*
 * Keeps a menu of six head-camera options in step with the SETTINGS section of
 * CameraManager.HeadCameraSettings. The static items read their starting values from that file
 * when the class is first used. The constructor adds them to the menu, registers the menu with the
 * pool, hooks each item's change event to Save, and processes the pool every tick. Toggle reads
 * the file back into the items each time the menu opens. The menu, the pool and the items are
 * static fields, so they are shared by every instance.
 */
using System.Drawing;
using GTA;
using LemonUI;
using LemonUI.Menus;

namespace ViewPointV
{
    /// <summary>
    /// Settings menu for the head camera. Each change is saved and then applied at once through
    /// HeadCamera.Load, which reads the same keys and defaults.
    /// </summary>
    class HeadCamMenu : Script
    {
        public static NativeMenu MainHeadCamMenu = new NativeMenu("~q~View~f~Point~w~V", "Head Camera Settings");
        public static ObjectPool pool = new ObjectPool();
        /// <summary>
        /// Each starting value is read once, when the static fields are first initialized; these
        /// keys and defaults must match those in Reload, or the menu will show different values
        /// after its first reopening.
        /// </summary>
        public static NativeCheckboxItem stabilization = new NativeCheckboxItem("Video Stabilization", "Eliminates excessive shake and movement by keeping rotation fixed relative to the ground", CameraManager.HeadCameraSettings.GetValue("SETTINGS", "stabilization", false));
        public static NativeCheckboxItem reticle = new NativeCheckboxItem("Draw Reticle", CameraManager.HeadCameraSettings.GetValue("SETTINGS", "reticle", true));
        public static NativeCheckboxItem cameraEffect = new NativeCheckboxItem("Camera Effect", CameraManager.HeadCameraSettings.GetValue("SETTINGS", "cameraEffect", true));
        public static NativeCheckboxItem overlay = new NativeCheckboxItem("Axon Bodycam Overlay", CameraManager.HeadCameraSettings.GetValue("SETTINGS", "overlay", true));
        /// <summary>
        /// The slider runs from 0 to 30 and holds an offset that is added to 60, so the default 0
        /// means FOV 60 and 30 means FOV 90; the offset itself is what gets stored under maxFOV.
        /// </summary>
        public static NativeSliderItem fov = new NativeSliderItem("FOV", 30, CameraManager.HeadCameraSettings.GetValue("SETTINGS", "maxFOV", 0));
        private static NativeCheckboxItem mouseTurn = new NativeCheckboxItem("Toggle Mouse Turning", CameraManager.HeadCameraSettings.GetValue("SETTINGS", "mouseTurn", false));

        public HeadCamMenu()
        {
            Load();
            Tick += onTick;

            // Each handler saves only its own key, with the item's state after the change.
            stabilization.CheckboxChanged += (sender, e) => Save("stabilization", stabilization.Checked);
            mouseTurn.CheckboxChanged += (sender, e) => Save("mouseTurn", mouseTurn.Checked);
            reticle.CheckboxChanged += (sender, e) => Save("reticle", reticle.Checked);
            cameraEffect.CheckboxChanged += (sender, e) => Save("cameraEffect", cameraEffect.Checked);
            overlay.CheckboxChanged += (sender, e) => Save("overlay", overlay.Checked);
            fov.ValueChanged += (sender, e) =>
            {
                // Example: moving the slider to 12 shows "FOV: 72" and saves 12. The description
                // is set only here, so it stays as constructed until the slider first moves.
                fov.Description = "FOV: " + (60 + fov.Value).ToString();
                Save("maxFOV", fov.Value);
            };
        }

        /// <summary>
        /// Settings are written before HeadCamera.Load, because Load reads them back.
        /// </summary>
        private static void Save<T>(string key, T value)
        {
            // Every single change writes the whole settings file to disk and then reloads the
            // camera.
            CameraManager.HeadCameraSettings.SetValue("SETTINGS", key, value);
            CameraManager.HeadCameraSettings.Save();
            HeadCamera.Load();
        }

        /// <summary>
        /// Pulls the stored values back into the items, using the same keys and defaults as the
        /// field initializers, so changes made to the file outside this menu show when it reopens.
        /// </summary>
        private static void Reload()
        {
            stabilization.Checked = CameraManager.HeadCameraSettings.GetValue("SETTINGS", "stabilization", false);
            mouseTurn.Checked = CameraManager.HeadCameraSettings.GetValue("SETTINGS", "mouseTurn", false);
            fov.Value = CameraManager.HeadCameraSettings.GetValue("SETTINGS", "maxFOV", 0);
            reticle.Checked = CameraManager.HeadCameraSettings.GetValue("SETTINGS", "reticle", true);
            cameraEffect.Checked = CameraManager.HeadCameraSettings.GetValue("SETTINGS", "cameraEffect", true);
            overlay.Checked = CameraManager.HeadCameraSettings.GetValue("SETTINGS", "overlay", true);
        }

        private void Load()
        {
            MainHeadCamMenu.Width = 520f;
            MainHeadCamMenu.Banner.Color = Color.Empty;
            MainHeadCamMenu.BannerText.Shadow = true;
            MainHeadCamMenu.BannerText.Font = GTA.UI.Font.Monospace;
            MainHeadCamMenu.RotateCamera = true;
            MainHeadCamMenu.UseMouse = false;
            MainHeadCamMenu.DisableControls = false;

            // Items appear in the order they are added here, not in the order the fields are
            // declared.
            MainHeadCamMenu.Add(stabilization);
            MainHeadCamMenu.Add(mouseTurn);
            MainHeadCamMenu.Add(fov);
            MainHeadCamMenu.Add(reticle);
            MainHeadCamMenu.Add(cameraEffect);
            MainHeadCamMenu.Add(overlay);
            // Only menus registered with the pool are processed by onTick.
            pool.Add(MainHeadCamMenu);
        }

        public static void Toggle()
        {
            MainHeadCamMenu.Visible = !MainHeadCamMenu.Visible;

            // Reload runs only on opening, so each visit starts from the saved file; game controls
            // are blocked only while the menu is showing.
            if (MainHeadCamMenu.Visible)
            {
                Reload();
                MainHeadCamMenu.DisableControls = true;
            }
            else { MainHeadCamMenu.DisableControls = false; }
        }

        /// <summary>
        /// Without this per-tick call the menu would never be drawn or respond to input.
        /// </summary>
        private void onTick(object sender, System.EventArgs e)
        {
            pool.Process();
        }
    }
}
