/*
 * Drives a scripted camera that trails the player's vehicle. Set creates the camera and seeds its
 * smoothed position and target from the player and vehicle, Update runs per frame to ease both
 * toward the gameplay camera position and the vehicle position, and Reset deletes it. Load reads
 * the field of view offset and the radar choice from the cinematic chase settings, and Set calls
 * it first. All state is static and shared, with isSet marking whether Set has run since the last
 * Reset.
 */
using LemonUI.Menus;
using GTA;
using GTA.Native;
using System.Windows.Forms;
using GTA.Math;

namespace ViewPointV
{
    internal class VehicleChase2Cam : Script
    {

        public static bool isSet = false;

        private static bool hideRadar = false;
        /// <summary>
        /// Offset added to 60 when Set creates the camera, so 0 gives a 60 degree field of view and
        /// 10 gives 70.
        /// </summary>
        private static int maxFOV = 0;

        private static float lerpSpeed = 0;

        private static float minLerpSpeed = 0.02f;
        private static float maxLerpSpeed = 0.1f;

        private static float minVehSpeed = 0f;
        private static float maxVehSpeed = 80f;

        private static float offX;
        private static float offY;
        private static float offZ;

        private static float vehPosX;
        private static float vehPosY;
        private static float vehPosZ;


        private static float rotX;
        private static float rotY;
        private static float rotZ;


        /// <summary>
        /// Needs the player to be in a vehicle, since CurrentVehicle.Speed and Position are read
        /// without a null check.
        /// </summary>
        public static void Update(float deltaTime, Camera cam)
        {
            Ped player = Game.Player.Character;


            // The radar is set on every frame, so a setting changed through Load shows on the next
            // Update.
            if (hideRadar)
            {
                Function.Call(Hash.DISPLAY_RADAR, false);
            }
            else
            {
                Function.Call(Hash.DISPLAY_RADAR, true);
            }

            Vector3 camPos = GameplayCamera.Position;
            Vector3 camRot = GameplayCamera.Rotation;

            // t places the vehicle speed in the 0 to 80 range and is not clamped. At speed 40, t
            // is 0.5 and lerpSpeed is 0.02 + 0.5 × 0.08 = 0.06. At 120 it reaches 0.14, so the
            // blend factor keeps growing with speed.
            float t = (player.CurrentVehicle.Speed - minVehSpeed) / (maxVehSpeed - minVehSpeed);

            lerpSpeed = minLerpSpeed + t * (maxLerpSpeed - minLerpSpeed);

            // cam
            offX = HelperFunctions.Lerp(offX, camPos.X, lerpSpeed);
            offY = HelperFunctions.Lerp(offY, camPos.Y, lerpSpeed);
            offZ = HelperFunctions.Lerp(offZ, camPos.Z, lerpSpeed);

            // vehicle
            Vector3 vehPos3 = player.CurrentVehicle.Position;
            vehPosX = HelperFunctions.Lerp(vehPosX, vehPos3.X, lerpSpeed);
            vehPosY = HelperFunctions.Lerp(vehPosY, vehPos3.Y, lerpSpeed);
            vehPosZ = HelperFunctions.Lerp(vehPosZ, vehPos3.Z, lerpSpeed);

            // camera rotation
            rotX = HelperFunctions.LerpAngle(rotX, camRot.X, lerpSpeed/2);
            rotY = HelperFunctions.LerpAngle(rotY, camRot.Y, lerpSpeed/2);
            rotZ = HelperFunctions.LerpAngle(rotZ, camRot.Z, lerpSpeed/2);

            // The camera is placed at the smoothed gameplay camera position and aimed at the
            // smoothed vehicle position.
            cam.Position = new Vector3(offX, offY, offZ);
            cam.PointAt(new Vector3(vehPosX,vehPosY,vehPosZ));
        }

        /// <summary>
        /// Requires a current vehicle, because vehicle.Position is read without a null check.
        /// </summary>
        public static void Set(Camera cam)
        {
            Load();
            Ped player = Game.Player.Character;
            Vehicle vehicle = player.CurrentVehicle;

            int fov = maxFOV + 60;

            cam = World.CreateCamera(player.Position, player.Rotation, fov);

            // Seeding the smoothed values here stops the first Update from easing in from zero or
            // from the previous run's last positions.
            offX = player.Position.X;
            offY = player.Position.Y;
            offZ = player.Position.Z;

            vehPosX = vehicle.Position.X;
            vehPosY = vehicle.Position.Y;
            vehPosZ = vehicle.Position.Z;

            cam.NearClip = 0.001f;
            isSet = true;
            World.RenderingCamera = cam;
        }

        /// <summary>
        /// Deletes whichever camera is rendering, not only one made by Set. It then hands rendering
        /// back to the game's camera and turns the radar on again.
        /// </summary>
        public static void Reset()
        {
            World.RenderingCamera.Delete();
            World.RenderingCamera = null;
            isSet = false;
            Function.Call(Hash.DISPLAY_RADAR, true);
        }


        /// <summary>
        /// maxFOV applies the next time Set creates a camera; the radar setting at once.
        /// </summary>
        public static void Load()
        {
            maxFOV = CameraManager.CinematicChaseCamSettings.GetValue("SETTINGS", "maxFOV", 0);
            hideRadar = !CameraManager.CinematicChaseCamSettings.GetValue("SETTINGS", "radar", true);
        }
    }
}
