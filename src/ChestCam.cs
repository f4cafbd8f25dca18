/*
 * Runs a chest-mounted camera on the player's neck bone, plus a settings menu for it. Set calls
 * Load, hides head and props, then creates a camera and makes it the rendering camera. Update
 * applies the time-cycle effect, hides the radar, draws reticle and overlay, and moves the camera
 * through CalcOffsets. Reset restores head, props and radar and deletes the rendering camera. Each
 * ChestCamMenu control writes its value to ChestCameraSettings, saves the file and calls
 * ChestCam.Load, so the static fields ChestCam reads match the file.
 */
using System.Drawing;
using GTA;
using GTA.Math;
using GTA.Native;
using LemonUI;
using LemonUI.Menus;

namespace ViewPointV
{
    class ChestCam : Script
    {
        /// <summary>
        /// True from Set until Reset.
        /// </summary>
        public static bool isSet = false;
        /// <summary>
        /// Factor passed to LerpAngle for the three rotation angles; stabilized mode uses it
        /// tripled, 0.3, for the gameplay-camera follow.
        /// </summary>
        private static float rotationSpeed = 0.1f;
        /// <summary>
        /// Factor passed to Lerp for the three position offsets.
        /// </summary>
        private static float positionSpeed = 0.1f;
        private static bool stabilization = true;
        private static bool cameraEffect = false;
        private static bool reticle = false;
        private static bool overlay = false;
        private static bool turnWithMouse = false;
        /// <summary>
        /// Added to a base of 60 wherever the field of view is set; the menu slider supplies it.
        /// </summary>
        private static int fov = 0;
        /// <summary>
        /// Current offsets and rotation persist between calls, so CalcOffsets moves them toward
        /// each call's targets instead of jumping.
        /// </summary>
        static float offX;
        static float offY;
        static float offZ;
        static float rotX;
        static float rotY;
        static float rotZ;
        /// <summary>
        /// Smoothed pitch and heading, used only in stabilized mode.
        /// </summary>
        static float lerpedGPCameraPitch = 0.0f;
        static float lerpedGPCameraHeading = 0.0f;
        static string overlayText;

        public static void Update(Camera cam)
        {
            Ped player = Game.Player.Character;
            // Evaluated on every call: strength 0.70 when on, 0 when off, so switching the option
            // off while the camera is live clears the effect.
            if (cameraEffect)
            {
                Function.Call(Hash.SET_TIMECYCLE_MODIFIER, "helicamfirst");
                Function.Call(Hash.SET_TIMECYCLE_MODIFIER_STRENGTH, 0.70f);
            }
            else { Function.Call(Hash.SET_TIMECYCLE_MODIFIER_STRENGTH, 0.00f); }

            Function.Call(Hash.DISPLAY_RADAR, false);
            // The reticle needs both the option and the player aiming or reloading.
            if (player.IsAiming || player.IsReloading)
            {
                if (reticle)
                {
                    Overlay.DrawReticle();
                }
            }
            if (overlay)
            {
                Overlay.DrawOverlay(overlayText);
            }

            CalcOffsets(cam);
            if (turnWithMouse)
            {
                // With mouse turning on, the body heading follows the gameplay camera's yaw, and
                // the chest view turns with it.
                player.Heading = GameplayCamera.Rotation.Z;
            }
        }
        public static void Set(Camera cam)
        {
            Ped player = Game.Player.Character;
            // Load runs first so fov holds the saved value before the field of view is computed.
            Load();
            HelperFunctions.HideHeadAndProps();
            // For example, a saved fov of 20 gives a field of view of 80.
            int fieldOfView = 60 + fov;
            cam = World.CreateCamera(player.Position, player.Rotation, fieldOfView);
            // The created camera does not drive aiming.
            Function.Call(Hash.SET_CAM_AFFECTS_AIMING, cam, false);
            // A very small near clip keeps geometry close to the lens from being cut away.
            cam.NearClip = 0.001f;
            isSet = true;
            World.RenderingCamera = cam;
        }
        public static void Reset()
        {
            HelperFunctions.RestoreHeadAndProps();
            // Deletes whatever camera is rendering; assigning null afterwards returns rendering to
            // the gameplay camera.
            World.RenderingCamera.Delete();
            World.RenderingCamera = null;
            // The modifier strength is zeroed only when the effect option is on.
            if (cameraEffect)
            {
                Function.Call(Hash.SET_TIMECYCLE_MODIFIER_STRENGTH, 0.00f);
            }
            isSet = false;
            Function.Call(Hash.DISPLAY_RADAR, true);
        }
        /// <summary>
        /// Each option is read with its default when the key is absent.
        /// </summary>
        public static void Load()
        {
            stabilization = CameraManager.ChestCameraSettings.GetValue("SETTINGS", "stabilization", false);
            reticle = CameraManager.ChestCameraSettings.GetValue("SETTINGS", "reticle", true);
            cameraEffect = CameraManager.ChestCameraSettings.GetValue("SETTINGS", "cameraEffect", true);
            overlay = CameraManager.ChestCameraSettings.GetValue("SETTINGS", "overlay", true);
            turnWithMouse = CameraManager.ChestCameraSettings.GetValue("SETTINGS", "mouseTurn", false);
            fov = CameraManager.ChestCameraSettings.GetValue("SETTINGS", "maxFOV", 0);
            overlayText = CameraManager.OverlaySettings.GetValue("TEXT", "chestCamera", "AXON BODY 3 X071088133");
            // The overlay text is written back and saved, so the key exists in the file after the
            // first load.
            CameraManager.OverlaySettings.SetValue("TEXT", "chestCamera", overlayText);
            CameraManager.OverlaySettings.Save();

            // Applies the FOV to the live rendering camera, so a slider change takes effect at
            // once.
            World.RenderingCamera.FieldOfView = 60 + fov;
        }
        private static void CalcOffsets(Camera cam)
        {
            Ped player = Game.Player.Character;
            //Determine offsets for XYZ and Pitch/Heading/Roll per weapon category
            float setOffX = 0f;
            // Targets when not aiming: offsets (0, 0.11, 0.09) and rotation (0, 90, -20).
            float setOffY = 0.11f;
            float setOffZ = 0.09f;
            float setRotX = 0f;
            float setRotY = 90f;
            float setRotZ = -20f;
            //hip stuff
            float hipOffX = 0.1f;
            float hipOffY = -0.08f;

            if (player.IsAiming)
            {
                // Pistol example: offsets (0.1, 0.03, 0.09), rotation (50, 80, -10). The other
                // groups in this chain reach rotation (30, 70, 0). A weapon matching none of them
                // keeps the base targets.
                if (player.Weapons.Current.Group == WeaponGroup.Pistol)
                {
                    setOffX += hipOffX; setOffY += hipOffY; setOffZ += 0;
                    setRotX += 50; setRotY += -10; setRotZ += 10;
                }
                else if (player.Weapons.Current.Group == WeaponGroup.AssaultRifle)
                {
                    setOffX += hipOffX; setOffY += hipOffY; setOffZ += 0;
                    setRotX += 30; setRotY += -20; setRotZ += 20;
                }
                else if (player.Weapons.Current == WeaponHash.StunGun)
                {
                    setOffX += hipOffX; setOffY += hipOffY; setOffZ += 0;
                    setRotX += 30; setRotY += -20; setRotZ += 20;
                }
                else if (player.Weapons.Current.Group == WeaponGroup.MG)
                {
                    setOffX += hipOffX; setOffY += hipOffY; setOffZ += 0;
                    setRotX += 30; setRotY += -20; setRotZ += 20;
                }
                else if (player.Weapons.Current.Group == WeaponGroup.SMG)
                {
                    setOffX += hipOffX; setOffY += hipOffY; setOffZ += 0;
                    setRotX += 30; setRotY += -20; setRotZ += 20;
                }
                else if (player.Weapons.Current.Group == WeaponGroup.Heavy)
                {
                    setOffX += hipOffX; setOffY += hipOffY; setOffZ += 0f;
                    setRotX += 30; setRotY += -20; setRotZ += 20;
                }
                else if (player.Weapons.Current.Group == WeaponGroup.Shotgun)
                {
                    setOffX += hipOffX; setOffY += hipOffY; setOffZ += 0;
                    setRotX += 30; setRotY += -20; setRotZ += 20;
                }
                else if (player.Weapons.Current.Group == WeaponGroup.Sniper)
                {
                    setOffX += hipOffX; setOffY += hipOffY; setOffZ += 0;
                    setRotX += 30; setRotY += -20; setRotZ += 20;
                }

                // Separate from the chain above; aiming with this group yields rotation (40, 70,
                // -20).
                if (player.Weapons.Current.Group == WeaponGroup.DigiScanner)
                {
                    setOffX += hipOffX; setOffY += hipOffY; setOffZ += 0;
                    setRotX += 40; setRotY += -20; setRotZ += 0;
                }
            }

            // Holds the stored pitch between 70 and 91 before smoothing, a range that covers the
            // targets 70, 80 and 90.
            rotY = HelperFunctions.Clamp(rotY, 70, 91);

            // Positions go through Lerp and angles through LerpAngle.
            offX = HelperFunctions.Lerp(offX, setOffX, positionSpeed);
            offY = HelperFunctions.Lerp(offY, setOffY, positionSpeed);
            offZ = HelperFunctions.Lerp(offZ, setOffZ, positionSpeed);
            rotX = HelperFunctions.LerpAngle(rotX, setRotX, rotationSpeed);
            rotY = HelperFunctions.LerpAngle(rotY, setRotY, rotationSpeed);
            rotZ = HelperFunctions.LerpAngle(rotZ, setRotZ, rotationSpeed);

            // Unstabilized: a hard attach with full rotation, so the camera takes on the neck
            // bone's movement.
            if (!stabilization)
            {
                //Apply
                Function.Call(Hash.HARD_ATTACH_CAM_TO_PED_BONE, cam, player, (int)Bone.SKEL_Neck_1,
                    rotX, rotY, rotZ, offX, offY, offZ,
                    true);
            }
            else if (stabilization)
            {
                // Stabilized: attached by offset only; rotation is set separately below from the
                // gameplay camera, so the bone's sway is not inherited.
                Function.Call(Hash.ATTACH_CAM_TO_PED_BONE, cam, player, (int)Bone.SKEL_Neck_1,
                    offX, offY, offZ,
                    true);

                float gameplayCamPitch = GameplayCamera.Rotation.X;
                // Puts the heading into 0..360 when it is at least -360, for example -90 becomes
                // 270.
                float gameplayCamHeading = (player.Heading + 360) % 360;
                lerpedGPCameraPitch = HelperFunctions.Lerp(lerpedGPCameraPitch, gameplayCamPitch, rotationSpeed * 3);
                lerpedGPCameraHeading = HelperFunctions.LerpAngle(lerpedGPCameraHeading, gameplayCamHeading, rotationSpeed * 3);

                // Roll comes straight from the gameplay camera, unsmoothed.
                Vector3 camRot = new Vector3(lerpedGPCameraPitch, GameplayCamera.Rotation.Y, lerpedGPCameraHeading);
                cam.Rotation = camRot;
            }
        }
    }
    class ChestCamMenu : Script
    {
        public static bool loaded = false;
        public static bool isOpen = false;
        /// <summary>
        /// All menu items are static and built once, during static initialization, from the values
        /// saved at that time.
        /// </summary>
        public static NativeMenu MainChestCamMenu = new NativeMenu("~q~View~f~Point~w~V", "Chest Camera Settings");
        public static ObjectPool pool = new ObjectPool();
        public static NativeCheckboxItem stabilization = new NativeCheckboxItem("Video Stabilization", "Eliminates excessive shake and movement by keeping rotation fixed relative to the ground", CameraManager.ChestCameraSettings.GetValue("SETTINGS", "stabilization", false));
        public static NativeCheckboxItem reticle = new NativeCheckboxItem("Draw Reticle", CameraManager.ChestCameraSettings.GetValue("SETTINGS", "reticle", true));
        public static NativeCheckboxItem cameraEffect = new NativeCheckboxItem("Camera Effect", CameraManager.ChestCameraSettings.GetValue("SETTINGS", "cameraEffect", true));
        public static NativeCheckboxItem overlay = new NativeCheckboxItem("Axon Bodycam Overlay", CameraManager.ChestCameraSettings.GetValue("SETTINGS", "overlay", true));
        /// <summary>
        /// The slider maximum is 30; added to the base of 60, the field of view ranges from 60 to
        /// 90.
        /// </summary>
        public static NativeSliderItem fov = new NativeSliderItem("FOV", 30, CameraManager.ChestCameraSettings.GetValue("SETTINGS", "maxFOV", 0));
        private static NativeCheckboxItem mouseTurn = new NativeCheckboxItem("Toggle Mouse Turning", CameraManager.ChestCameraSettings.GetValue("SETTINGS", "mouseTurn", false));
        public ChestCamMenu()
        {
            // Adds the items and registers the menu in the pool before ticks begin processing it.
            Load();
            Tick += onTick;

            reticle.CheckboxChanged += Reticle_CheckboxChanged;
            cameraEffect.CheckboxChanged += CameraEffect_CheckboxChanged;
            overlay.CheckboxChanged += Overlay_CheckboxChanged;
            fov.ValueChanged += Fov_ValueChanged;
            mouseTurn.CheckboxChanged += MouseTurn_CheckboxChanged;
            stabilization.CheckboxChanged += Stabilization_CheckboxChanged;
        }

        /// <summary>
        /// Each handler follows the same steps: store the value, save, then ChestCam.Load so a
        /// running chest camera picks up the change.
        /// </summary>
        private void Stabilization_CheckboxChanged(object sender, System.EventArgs e)
        {
            CameraManager.ChestCameraSettings.SetValue("SETTINGS", "stabilization", stabilization.Checked);
            CameraManager.ChestCameraSettings.Save();
            ChestCam.Load();
        }

        private void MouseTurn_CheckboxChanged(object sender, System.EventArgs e)
        {
            CameraManager.ChestCameraSettings.SetValue("SETTINGS", "mouseTurn", mouseTurn.Checked);
            CameraManager.ChestCameraSettings.Save();
            ChestCam.Load();

            string _enabled = "~g~Enabled";
            string _disabled = "~r~Disabled";
            if (mouseTurn.Checked) { mouseTurn.Description = "Mouse Turning: " + _enabled; } else { mouseTurn.Description = "Mouse Turning: " + _disabled; }
        }

        private void Fov_ValueChanged(object sender, System.EventArgs e)
        {
            // The description shows the resulting field of view, for example slider 15 gives "FOV:
            // 75".
            fov.Description = "FOV: " + (60 + fov.Value).ToString();
            CameraManager.ChestCameraSettings.SetValue("SETTINGS", "maxFOV", fov.Value);
            CameraManager.ChestCameraSettings.Save();
            ChestCam.Load();
        }

        private void Overlay_CheckboxChanged(object sender, System.EventArgs e)
        {
            CameraManager.ChestCameraSettings.SetValue("SETTINGS", "overlay", overlay.Checked);
            CameraManager.ChestCameraSettings.Save();
            ChestCam.Load();

            string _enabled = "~g~Enabled";
            string _disabled = "~r~Disabled";
            if (overlay.Checked) { overlay.Description = "Axon Bodycam Overlay: " + _enabled; } else { overlay.Description = "Axon Bodycam Overlay: " + _disabled; }
        }

        private void CameraEffect_CheckboxChanged(object sender, System.EventArgs e)
        {
            CameraManager.ChestCameraSettings.SetValue("SETTINGS", "cameraEffect", cameraEffect.Checked);
            CameraManager.ChestCameraSettings.Save();
            ChestCam.Load();

            string _enabled = "~g~Enabled";
            string _disabled = "~r~Disabled";
            if (cameraEffect.Checked) { cameraEffect.Description = "Camera Effect: " + _enabled; } else { cameraEffect.Description = "Camera Effect: " + _disabled; }
        }

        private void Reticle_CheckboxChanged(object sender, System.EventArgs e)
        {
            CameraManager.ChestCameraSettings.SetValue("SETTINGS", "reticle", reticle.Checked);
            CameraManager.ChestCameraSettings.Save();
            ChestCam.Load();

            string _enabled = "~g~Enabled";
            string _disabled = "~r~Disabled";
            if (reticle.Checked) { reticle.Description = "Default Game Reticle: " + _enabled; } else { reticle.Description = "Default Game Reticle: " + _disabled; }
        }

        /// <summary>
        /// Re-reads every option from the file, so an open menu shows saved values rather than what
        /// was set at construction.
        /// </summary>
        private static void Reload()
        {
            reticle.Checked = CameraManager.ChestCameraSettings.GetValue("SETTINGS", "reticle", true);
            cameraEffect.Checked = CameraManager.ChestCameraSettings.GetValue("SETTINGS", "cameraEffect", true);
            overlay.Checked = CameraManager.ChestCameraSettings.GetValue("SETTINGS", "overlay", true);
            fov.Value = CameraManager.ChestCameraSettings.GetValue("SETTINGS", "maxFOV", 0);
            mouseTurn.Checked = CameraManager.ChestCameraSettings.GetValue("SETTINGS", "mouseTurn", false);
            stabilization.Checked = CameraManager.ChestCameraSettings.GetValue("SETTINGS", "stabilization", false);
        }

        private void Load()
        {
            ////Menu Stuff////
            MainChestCamMenu.Width = 520f;
            // Color.Empty leaves the banner with no visible fill colour.
            MainChestCamMenu.Banner.Color = Color.Empty;
            MainChestCamMenu.BannerText.Shadow = true;
            MainChestCamMenu.BannerText.Font = GTA.UI.Font.Monospace;

            // With DisableControls starting false, the menu does not block game input at load.
            MainChestCamMenu.RotateCamera = true;
            MainChestCamMenu.UseMouse = false;
            MainChestCamMenu.DisableControls = false;

            MainChestCamMenu.Add(stabilization);
            MainChestCamMenu.Add(mouseTurn);
            MainChestCamMenu.Add(fov);
            MainChestCamMenu.Add(reticle);
            MainChestCamMenu.Add(cameraEffect);
            MainChestCamMenu.Add(overlay);
            pool.Add(MainChestCamMenu);

            loaded = true;
        }

        /// <summary>
        /// Each call flips visibility; Reload runs only on opening, and game controls are disabled
        /// only while the menu is open.
        /// </summary>
        public static void Toggle()
        {
            MainChestCamMenu.Visible = !MainChestCamMenu.Visible;

            if (MainChestCamMenu.Visible)
            {
                Reload();
                MainChestCamMenu.DisableControls = true;
            }
            else { MainChestCamMenu.DisableControls = false; }
        }

        private void onTick(object sender, System.EventArgs e)
        {
            // Processing the pool every tick is what draws the menu and handles its input while it
            // is visible.
            pool.Process();
        }
    }
}
