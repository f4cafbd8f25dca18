/*
 * Drives a scripted camera attached to a bone of the player's ped, configured from
 * CameraManager.HeadCameraSettings. Set loads the settings, creates the camera and makes it the
 * rendering camera. Update is then called with the camera to apply the screen effect, the reticle
 * and overlay drawing, and the attachment and rotation. Reset deletes the rendering camera and
 * restores the cinematic button. Load fills private static fields that the other three methods
 * share, and isSet records whether the camera is active.
 */
using GTA;
using GTA.Math;
using GTA.Native;
using GTA.UI;

namespace ViewPointV
{
    internal class HeadCamera : Script
    {
        public static bool isSet = false;
        private static bool cameraEffect = false;
        private static bool reticle = false;
        private static bool overlay = false; 
        private static int fov = 0;
        private static bool stabilization = false;
        private static bool turnWithMouse = false;
        /// <summary>
        /// Bone-relative position offsets that Update uses in both attachment modes.
        /// </summary>
        private static float offX = 0.2f;
        private static float offY = -0.05f;
        private static float offZ = 0.08f;
        /// <summary>
        /// Multiplied by 3 in Update, giving a smoothing factor of 0.3 per call.
        /// </summary>
        private static float rotationSpeed = 0.1f;
        private static string overlayText;
        /// <summary>
        /// Smoothed rotation carried between Update calls. Both start at 0, so the first calls ease
        /// in from zero.
        /// </summary>
        private static float lerpedGPCameraPitch;
        private static float lerpedGPCameraHeading;
        /// <summary>
        /// Reapplies every effect on each call, so it must keep being called for as long as the
        /// camera is active.
        /// </summary>
        public static void Update(Camera cam)
        {
            Ped player = Game.Player.Character;

            // The timecycle modifier itself stays set; turning the effect off only drops its
            // strength to 0.
            if (cameraEffect)
            {
                Function.Call(Hash.SET_TIMECYCLE_MODIFIER, "helicamfirst");
                Function.Call(Hash.SET_TIMECYCLE_MODIFIER_STRENGTH, 0.7f);
            }
            else
            {
                Function.Call(Hash.SET_TIMECYCLE_MODIFIER_STRENGTH, 0.0f);
            }

            Function.Call(Hash.SET_CINEMATIC_BUTTON_ACTIVE, false);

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

            // Forces the Ballistic weapon animation set on the player on every call.
            Hash currentWeaponGroup =
                Function.Call<Hash>(Hash.GET_HASH_KEY, "Ballistic");
            Function.Call(Hash.SET_WEAPON_ANIMATION_OVERRIDE,
                player,
                currentWeaponGroup);

            // Stabilized mode attaches by position only and sets the rotation itself. Pitch
            // follows the gameplay camera, and heading follows the player's heading normalized to
            // 0..360 (for example, -90 becomes 270). Each moves 30% of the remaining gap per call.
            if (stabilization)
            {
                Function.Call(Hash.ATTACH_CAM_TO_PED_BONE, cam, player, 31086, offX, offY, offZ, true);
                float currPitch = GameplayCamera.Rotation.X;
                float normalizedHead = (player.Heading + 360) % 360;
                lerpedGPCameraPitch = HelperFunctions.Lerp(lerpedGPCameraPitch, currPitch, rotationSpeed * 3.0f);
                lerpedGPCameraHeading = HelperFunctions.LerpAngle(lerpedGPCameraHeading, normalizedHead, rotationSpeed * 3.0f);
                cam.Rotation = new Vector3(lerpedGPCameraPitch, GameplayCamera.Rotation.Y, lerpedGPCameraHeading);
            }
            else
            {
                // Unstabilized mode hard-attaches with a fixed rotation, so the view follows every
                // movement of the bone.
                Function.Call(Hash.HARD_ATTACH_CAM_TO_PED_BONE, cam, player, 31086, 0.0f, 90.0f, 0.0f, offX, offY, offZ, true);
            }             
                     
            Function.Call(Hash.SET_CAM_AFFECTS_AIMING, cam, false);

            // Turns the body to face the gameplay camera's yaw.
            if (turnWithMouse)
            {
                player.Heading = GameplayCamera.Rotation.Z;
            }
        }

        /// <summary>
        /// Loads the settings before creating the camera, so its FOV is 60 plus the stored maxFOV;
        /// the default of 0 gives 60.
        /// </summary>
        public static void Set(Camera cam)
        {
            Ped player = Game.Player.Character;
            Load();
            int adaptedFOV = 60 + fov;
            float yRot = 90f;
            float offX = 0.2f;
            float offY = -0.05f;
            float offZ = 0.08f;

            cam = World.CreateCamera(player.Position, player.Rotation, adaptedFOV);
            Function.Call(Hash.HARD_ATTACH_CAM_TO_PED_BONE, cam, player, 31086, 90.0f, yRot, 90.0f, offX, offY, offZ, true);
            Function.Call(Hash.SET_CAM_AFFECTS_AIMING, cam, false);
            // A very small near clip keeps geometry directly in front of the bone from being cut
            // away.
            cam.NearClip = 0.001f;
            isSet = true;        
            World.RenderingCamera = cam;            
        }

        /// <summary>
        /// The camera is deleted before its reference is cleared. The timecycle strength is reset
        /// only if cameraEffect is on.
        /// </summary>
        public static void Reset()
        {
            World.RenderingCamera.Delete();
            World.RenderingCamera = null;           

            if (cameraEffect)
            {
                Function.Call(Hash.SET_TIMECYCLE_MODIFIER_STRENGTH, 0.0f);
            }

            isSet = false;

            Function.Call(Hash.SET_CINEMATIC_BUTTON_ACTIVE, true);
        }
        /// <summary>
        /// Reads the settings into the static fields and applies 60 plus maxFOV to the rendering
        /// camera. The overlay text is written back and saved, so its key exists in the overlay
        /// file after the first load.
        /// </summary>
        public static void Load()
        {
            stabilization = CameraManager.HeadCameraSettings.GetValue("SETTINGS", "stabilization", false);
            reticle = CameraManager.HeadCameraSettings.GetValue("SETTINGS", "reticle", true);
            cameraEffect = CameraManager.HeadCameraSettings.GetValue("SETTINGS", "cameraEffect", true);
            overlay = CameraManager.HeadCameraSettings.GetValue("SETTINGS", "overlay", true);
            turnWithMouse = CameraManager.HeadCameraSettings.GetValue("SETTINGS", "mouseTurn", false);
            fov = CameraManager.HeadCameraSettings.GetValue("SETTINGS", "maxFOV", 0);
            World.RenderingCamera.FieldOfView = 60 + fov;
            overlayText = CameraManager.OverlaySettings.GetValue("TEXT", "headCamera", "AXON BODY 3 X071088133");
            CameraManager.OverlaySettings.SetValue("TEXT", "headCamera", overlayText);
            CameraManager.OverlaySettings.Save();
        }
    }
}
