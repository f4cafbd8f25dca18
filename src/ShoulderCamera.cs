/*
 * Drives a scripted shoulder-mounted camera on the player ped. Set loads the settings, creates a
 * camera with a 60-degree base field of view plus the configured extra, and makes it the rendering
 * camera. Update is meant to run each frame: it reattaches the camera to a bone, smooths its
 * rotation when stabilization is on, applies the screen filter, overlay and reticle, and hides the
 * radar. Reset goes back to the gameplay camera and shows the radar again. All options sit in
 * static fields filled by Load, so Update always uses whatever Load last read.
 */
using GTA;
using GTA.Math;
using GTA.Native;
using System.Windows.Forms;
using System.Drawing;

namespace ViewPointV
{
    class ShoulderCamera : Script
    {
        /// <summary>
        /// Set makes this true and Reset makes it false.
        /// </summary>
        public static bool isSet = false;
        public static Color col = Color.GhostWhite;

        /// <summary>
        /// Stabilization uses three times this factor, so each Update moves the smoothed pitch and
        /// heading 30% of the remaining gap toward their targets.
        /// </summary>
        static float rotationSpeed = 0.1f;

        static bool cameraEffect = false;
        static bool reticle = false;
        static bool overlay = false;
        static bool turnWithMouse = false;

        static int fov = 0;

        /// <summary>
        /// Fixed offsets that the configured adjustments from Load are added to.
        /// </summary>
        const float baseOffX = 0.2f;
        const float baseOffY = 0.0f;
        const float baseOffZ = 0.1f;
        static float boneOffX = 0.0f;
        static float boneOffY = 0.0f;
        static float boneOffZ = 0.0f;

        /// <summary>
        /// The smoothed angles persist between Update calls and start at zero, so the first frames
        /// swing from zero toward the target.
        /// </summary>
        static float lerpedGPCameraPitch;
        static float lerpedGPCameraHeading;

        static bool stabilization;
        static string overlayText;

        public static void Update(Camera cam)
        {
            Ped player = Game.Player.Character;

            if (stabilization)
            {
                //Attach the camera to player's neck
                Function.Call(Hash.ATTACH_CAM_TO_PED_BONE, cam, player, (int)Bone.SKEL_Neck_1, boneOffX, boneOffY, boneOffZ, true);

                float currentPitch = GameplayCamera.Rotation.X;
                // Adding 360 and taking the remainder maps headings from -360 upward into the 0 to
                // 360 range, so -90 becomes 270.
                float currentHeading = (player.Heading + 360f) % 360f;

                //Lerp the pitch and heading values individually to the current GameplayCamera pitch/heading

                //Lerp between current pitch and gameplay camera pitch
                lerpedGPCameraPitch = HelperFunctions.Lerp(lerpedGPCameraPitch, currentPitch, rotationSpeed * 3f);
                //Lerp between current player heading and gameplay camera heading
                lerpedGPCameraHeading = HelperFunctions.LerpAngle(lerpedGPCameraHeading, currentHeading, rotationSpeed * 3f);

                // Roll comes straight from the gameplay camera without smoothing.
                Vector3 lerpedGPCameraRotation = new Vector3(lerpedGPCameraPitch, GameplayCamera.Rotation.Y, lerpedGPCameraHeading);

                cam.Rotation = lerpedGPCameraRotation;
            }
            else
            {
                //Attach the camera to player's right clavicle (bonetag 10706)
                Function.Call(Hash.ATTACH_CAM_TO_PED_BONE_2, cam, player, 10706, 0.0, 0.0, 30f, boneOffX, boneOffY, boneOffZ, true);
            }

            if (cameraEffect)
            {
                Function.Call(Hash.SET_TIMECYCLE_MODIFIER, "helicamfirst");
                Function.Call(Hash.SET_TIMECYCLE_MODIFIER_STRENGTH, 0.7f);
            }
            else
            {
                // With the effect off, the strength is zeroed every frame, so a modifier set
                // earlier no longer shows.
                Function.Call(Hash.SET_TIMECYCLE_MODIFIER_STRENGTH, 0.0f);
            }

            if (overlay)
            {
                Overlay.DrawOverlay(overlayText);
            }
                

            if (player.IsAiming && reticle)
                Overlay.DrawReticle();

            //Hide the radar
            Function.Call(Hash.DISPLAY_RADAR, false);

            // Turns the ped to the gameplay camera's yaw on every frame.
            if (turnWithMouse)
                player.Heading = GameplayCamera.Rotation.Z;
        }

        public static void Set(Camera cam)
        {
            Ped player = Game.Player.Character;


            Load();
            // The maxFOV setting is added to the base of 60, so a setting of 20 gives 80.
            int bonusFOV = 60 + fov;

            cam = World.CreateCamera(player.Position, player.Rotation, bonusFOV);

            //Keep the camera from affecting aiming
            Function.Call(Hash.SET_CAM_AFFECTS_AIMING, cam, false);

            //Recommended
            cam.NearClip = 0.01f;

            //Render
            World.RenderingCamera = cam;

            isSet = true;
        }

        public static void Reset()
        {
            //Destroy all cameras and go back to Gameplay Camera
            World.RenderingCamera = null;
            World.DestroyAllCameras();

            // The strength is only zeroed here when the effect was on, because Update already
            // keeps it at zero otherwise.
            if (cameraEffect)
            {
                Function.Call(Hash.SET_TIMECYCLE_MODIFIER_STRENGTH, 0.0f);
            }

            isSet = false;
            Function.Call(Hash.DISPLAY_RADAR, true);
        }

        public static void Load()
        {
            fov = CameraManager.ShoulderCameraSettings.GetValue<int>("SETTINGS", "maxFOV", 0);
            // Also changes the current rendering camera's field of view, so reloaded settings take
            // effect at once.
            World.RenderingCamera.FieldOfView = 60 + fov;

            stabilization = CameraManager.ShoulderCameraSettings.GetValue<bool>("SETTINGS", "stabilization", false);
            reticle = CameraManager.ShoulderCameraSettings.GetValue<bool>("SETTINGS", "reticle", true);
            cameraEffect = CameraManager.ShoulderCameraSettings.GetValue<bool>("SETTINGS", "cameraEffect", true);

            overlay = CameraManager.ShoulderCameraSettings.GetValue<bool>("SETTINGS", "overlay", true);
            turnWithMouse = CameraManager.ShoulderCameraSettings.GetValue<bool>("SETTINGS", "mouseTurn", false);

            overlayText = CameraManager.OverlaySettings.GetValue<string>("TEXT", "shoulderCamera", "AXON BODY 3 X071088133");
            // Writing the value back and saving stores the default text in the overlay settings
            // whenever it was absent.
            CameraManager.OverlaySettings.SetValue<string>("TEXT", "shoulderCamera", overlayText);
            CameraManager.OverlaySettings.Save();

            // Each setting is centred on 10 and scaled by 1/50, so 10 gives 0, 15 gives 0.1 and 0
            // gives -0.2.
            float offX = (CameraManager.ShoulderCameraSettings.GetValue<int>("SETTINGS", "offX", 10) - 10) / 50.0f;
            float offY = (CameraManager.ShoulderCameraSettings.GetValue<int>("SETTINGS", "offY", 10) - 10) / 50.0f;
            float offZ = (CameraManager.ShoulderCameraSettings.GetValue<int>("SETTINGS", "offZ", 10) - 10) / 50.0f;

            // For example, offX set to 15 gives 0.2 + 0.1 = 0.3.
            boneOffX = baseOffX + offX;
            boneOffY = baseOffY + offY;
            boneOffZ = baseOffZ + offZ;
        }
    }
}
