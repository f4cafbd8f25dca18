/*
 * Renders a first-person camera fixed inside the player's current vehicle, with an optional screen
 * tint, text overlay and hidden radar. Set creates the camera and makes it the rendering camera,
 * Update re-applies the effects and re-attaches the camera to the vehicle's interior light bone,
 * and Reset removes it. Load fills the shared static fields from the settings, and Update calls it
 * again whenever the vehicle's display name changes.
 */
using GTA;
using GTA.Native;
using GTA.UI;

namespace ViewPointV
{
    internal class DashCam : Script
    {
        /// <summary>
        /// Display name seen by the last Update; it starts null, so the first Update always loads.
        /// </summary>
        private static string oldVehicle;

        public static bool isSet = false;

        private static bool cameraEffect = false;

        private static bool overlay = false;

        private static bool hideRadar = false;

        private static int fov = 0;

        private static float offX = 0f;

        private static float baseOffY = 0.6f;

        private static float offZ = 0f;

        private static float offY = 0f;

        private static string overlayText;

        public DashCam()
        {
        }

        public static void Update(Camera cam)
        {
            var playerVehicle = Game.Player.Character.CurrentVehicle;
            if (playerVehicle.DisplayName != oldVehicle)
            {
                Load();
                oldVehicle = playerVehicle.DisplayName;
            }

            if (cameraEffect)
            {
                Function.Call(Hash.SET_TIMECYCLE_MODIFIER, "helicamfirst");
                Function.Call(Hash.SET_TIMECYCLE_MODIFIER_STRENGTH, 0.7f);
            }
            else
            {
                // With the effect off the strength is set to zero each call, so no tint shows even
                // though a modifier may still be set.
                Function.Call(Hash.SET_TIMECYCLE_MODIFIER_STRENGTH, 0f);
            }

            if (hideRadar)
            {
                // This only hides the radar; Reset shows it again.
                Function.Call(Hash.DISPLAY_RADAR, false);
            }

            if (overlay)
            {
                Overlay.DrawOverlay(overlayText);
            }

            var attachment = Function.Call<int>(Hash.GET_ENTITY_BONE_INDEX_BY_NAME, playerVehicle, "interiorlight");
            // Attaches with the offset from Load; offY already includes baseOffY, the 0.6
            // forward base. Re-attaching every frame makes slider changes visible at once.
            Function.Call(Hash.ATTACH_CAM_TO_VEHICLE_BONE, cam, playerVehicle, attachment, true, 0f, 0f, 0f, offX, offY,
                offZ, true);
        }

        public static void Set(Camera cam)
        {
            var player = Game.Player.Character;
            var vehicle = player.CurrentVehicle;
            Load();
            var FOV = 60 + fov;
            cam = World.CreateCamera(player.Position, player.Rotation, FOV);
            // A near clip this small keeps surfaces right next to the lens from being cut away.
            cam.NearClip = 0.0001f;
            isSet = true;
            World.RenderingCamera = cam;
        }

        public static void Reset()
        {
            // Deletes the camera currently rendering, then returns to the gameplay camera.
            World.RenderingCamera.Delete();
            World.RenderingCamera = null;
            if (cameraEffect)
            {
                Function.Call(Hash.SET_TIMECYCLE_MODIFIER_STRENGTH, 0f);
            }

            isSet = false;
            Function.Call(Hash.DISPLAY_RADAR, true);
        }

        /// <summary>
        /// Reads global flags and FOV from the GLOBAL section and offsets from the section named
        /// after the vehicle. On foot it reads nothing; Set loads again in the next vehicle.
        /// </summary>
        public static void Load()
        {
            if (Game.Player.Character.CurrentVehicle == null) { return; }
            var vehicleName = Game.Player.Character.CurrentVehicle.DisplayName;
            cameraEffect = CameraManager.DashCamSettings.GetValue("GLOBAL", "cameraEffect", true);
            overlay = CameraManager.DashCamSettings.GetValue("GLOBAL", "overlay", true);
            hideRadar = CameraManager.DashCamSettings.GetValue("GLOBAL", "hideRadar", true);
            fov = CameraManager.DashCamSettings.GetValue("GLOBAL", "maxFOV", 0);
            World.RenderingCamera.FieldOfView = 60 + fov;
            overlayText =
                CameraManager.OverlaySettings.GetValue("TEXT", "dashCamera", "AXON BODY 3 X071088133");
            // Writing the text back and saving adds the default to the overlay file when the key
            // was missing.
            CameraManager.OverlaySettings.SetValue("TEXT", "dashCamera", overlayText);
            CameraManager.OverlaySettings.Save();
            // Sliders store 0 to 80 with 40 as the centre, and 35 steps make one unit: 75 gives
            // (75 - 40) / 35 = 1.0, and 0 gives about -1.14.
            offX = (CameraManager.DashCamSettings.GetValue(vehicleName, "offsetX", 40) - 40) / 35f;
            // The Y slider runs 0 to 60 centred on 30: 30 gives 0.6, and 60 gives 30 / 35 + 0.6,
            // about 1.46.
            offY = (CameraManager.DashCamSettings.GetValue(vehicleName, "offsetY", 30) + -30) / 35f + baseOffY;
            offZ = (CameraManager.DashCamSettings.GetValue(vehicleName, "offsetZ", 40) - 40) / 35f;
        }
    }
}
