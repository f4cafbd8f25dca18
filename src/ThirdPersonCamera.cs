/*
 * Drives a scripted third-person camera that trails the game's gameplay camera. Set reads settings
 * through Load, creates a camera at the player, makes it the rendering camera, seeds the shared
 * offset and rotation fields from the gameplay camera, and sets isSet. Update is meant to run
 * repeatedly after Set. Each call eases those fields toward the gameplay camera, copies them onto
 * the camera, can aim the camera at the raycast hit or at the player, and can draw a reticle.
 * Reset returns rendering to the game and destroys all scripted cameras.
 */
using System;
using System.Drawing;
using GTA;
using GTA.Math;
using GTA.Native;
using GTA.UI;

namespace ViewPointV
{
    internal class ThirdPersonCamera : Script
    {
        public static bool isSet = false;
        /// <summary>
        /// Smoothed position and rotation carried between Update calls; Set seeds them from the
        /// gameplay camera so the first frame does not ease in from zero.
        /// </summary>
        public static float offX = 0, offY = 0, offZ = 0, rotX = 0, rotY = 0, rotZ = 0;
        public static Vector3 oldVelocity;
        private static float fov;
        private static bool turnWithMouse;

        private static Color col = Color.GhostWhite;
        private static bool reticle = true;
        private static bool defaultReticle = false;
        private static float reticleSizeMult = 1;
        private static bool pointAtAim = true;
        private static bool pointAtPlayer = false;
        /// <summary>
        /// Per-call easing fraction for rotation; position uses half of it, so at 0.05 position
        /// closes 2.5% of the remaining gap each call and rotation 5%.
        /// </summary>
        private static float lerpSpeed = 0.05f;
        private static bool hideRadar = false;
        public static void Set(Camera cam)
        {
            Load();
            Ped playr = Game.Player.Character;
            cam = World.CreateCamera(playr.Position, playr.Rotation, fov);
            // Aiming stays tied to the gameplay camera, which is also what RayCast reads, so the
            // reticle and the aim agree.
            Function.Call(Hash.SET_CAM_AFFECTS_AIMING, cam.Handle, false);
            cam.NearClip = 0.1f;
            World.RenderingCamera = cam;
            offX = GameplayCamera.Position.X;
            offY = GameplayCamera.Position.Y;
            offZ = GameplayCamera.Position.Z;
            rotX = GameplayCamera.Rotation.X;
            rotY = GameplayCamera.Rotation.Y;
            rotZ = GameplayCamera.Rotation.Z;
            isSet = true;
        }

        public static void Update(Camera cam)
        {
            Ped playr = Game.Player.Character;

            if (reticle && playr.IsAiming)
            {
                DrawReticle(cam);
            }

            if (hideRadar)
            {
                Function.Call(Hash.DISPLAY_RADAR, true);
            }
            else
            {
                Function.Call(Hash.DISPLAY_RADAR, false);
            }

            // While aiming, the camera looks at the point under the gameplay camera's centre;
            // otherwise pointing is released.
            if (pointAtAim)
            {
                if (playr.IsAiming)
                {
                    Vector3 Raycast = RayCast(cam);
                    cam.PointAt(Raycast);
                }
                else
                {
                    cam.StopPointing();
                }
            }

            // Runs after the aim block, so with both options on, the player target replaces the
            // aim target.
            if (pointAtPlayer)
            {
                cam.PointAt(playr.Position);
            }
            if (turnWithMouse)
            {
                playr.Heading = GameplayCamera.Rotation.Z;
            }
            Vector3 gameplayCamRot = GameplayCamera.Rotation;
            Vector3 gameplayCamPos = GameplayCamera.Position;

            // Each axis moves part of the way toward the gameplay camera: with offX 0, a target of
            // 10 and a factor of 0.025, offX becomes 0.25.
            offX = HelperFunctions.Lerp(offX, gameplayCamPos.X, lerpSpeed / 2);
            offY = HelperFunctions.Lerp(offY, gameplayCamPos.Y, lerpSpeed / 2);
            offZ = HelperFunctions.Lerp(offZ, gameplayCamPos.Z, lerpSpeed / 2);
            rotX = HelperFunctions.LerpAngle(rotX, gameplayCamRot.X, lerpSpeed);
            rotY = HelperFunctions.LerpAngle(rotY, gameplayCamRot.Y, lerpSpeed);
            rotZ = HelperFunctions.LerpAngle(rotZ, gameplayCamRot.Z, lerpSpeed);

            Vector3 camRotation = new Vector3(rotX, rotY, rotZ);
            Vector3 newOffset = new Vector3(offX, offY, offZ);
            
            cam.Position = newOffset;
            cam.Rotation = camRotation;
            
        }

        public static void Reset()
        {
            // Rendering goes back to the gameplay camera before the cameras are destroyed, and the
            // radar is shown again whatever Update last set.
            World.RenderingCamera = null;
            World.DestroyAllCameras();
            isSet = false;
            Function.Call(Hash.DISPLAY_RADAR, true);
        }

        public static void Load()
        {
            hideRadar = CameraManager.ThirdPersonCameraSettings.GetValue("SETTINGS", "hideRadar", false);
            pointAtPlayer = CameraManager.ThirdPersonCameraSettings.GetValue("SETTINGS", "pointAtPlayer", false);
            reticle = CameraManager.ThirdPersonCameraSettings.GetValue("SETTINGS", "reticle", true);
            turnWithMouse = CameraManager.ThirdPersonCameraSettings.GetValue("SETTINGS", "mouseTurn", false);
            fov = CameraManager.ThirdPersonCameraSettings.GetValue("SETTINGS", "maxFOV", 0);
            // The stored maxFOV is an offset from 50: a stored 0 gives a field of view of 50, and
            // 30 gives 80.
            fov = fov + 50;
            World.RenderingCamera.FieldOfView = fov;
        }

        private static void DrawReticle(Camera cam)
        {
            if (defaultReticle)
            {
                Function.Call(Hash.SHOW_HUD_COMPONENT_THIS_FRAME, 14);
                Function.Call(Hash.SET_HUD_COMPONENT_POSITION, 14, 0f, 0f);
                return;
            }
            var pos = HelperFunctions.World3DToScreen2D(RayCast(cam));
            float x = pos.X;
            float y = pos.Y;

            string textureDict = "srange_gen"; 
            string textureName = "hits_dot";

            Vector3 size = Function.Call<Vector3>(Hash.GET_TEXTURE_RESOLUTION, textureDict, textureName);

            // The base size is the texture's pixel size as a fifth of a screen fraction; for
            // example, a 32 px wide texture on a 1920 px screen gives 32/1920/5 ≈ 0.0033.
            float w = (size.X / Screen.Resolution.Width / 5) ;
            float h = (size.Y / Screen.Resolution.Height / 5) ;

            w *= reticleSizeMult;
            h *= reticleSizeMult;

            float r = 0f; // rotation in degrees

            // The sprite is drawn only after its dictionary has loaded; until then each call
            // requests it, so the reticle can be absent for the first frames.
            if (Function.Call<bool>(Hash.HAS_STREAMED_TEXTURE_DICT_LOADED, textureDict))
            {
                Function.Call(Hash.DRAW_SPRITE, textureDict, textureName, x, y, w, h, r, col.R, col.G, col.B, col.A);
            }
            else
            {
                Function.Call(Hash.REQUEST_STREAMED_TEXTURE_DICT, textureDict, false);
            }
        }

        private static Vector3 RayCast(Camera cam)
        {
            Vector3 camPos = GameplayCamera.Position;
            Vector3 camRot = Function.Call<Vector3>(Hash.GET_GAMEPLAY_CAM_ROT);
            // Converts degrees to radians.
            float heading = camRot.Z * 0.01745329f;
            float pitch = camRot.X * 0.01745329f;
            // The horizontal part shrinks with cos(pitch): heading 0 and pitch 0 give (0,1,0),
            // heading 90 gives (-1,0,0), and pitch 90 gives (0,0,1).
            float horizontalScale = Math.Abs((float)Math.Cos(pitch));
            Vector3 vector = new Vector3((float)Math.Sin(heading) * horizontalScale * -1f, (float)Math.Cos(heading) * horizontalScale, (float)Math.Sin(pitch));
            vector.Normalize();
            float distance = 1000f;
            // On a miss the far end of the 1000-unit ray is returned, so callers always get a
            // point.
            RaycastResult raycast = World.Raycast(camPos, camPos + vector * distance, IntersectFlags.Everything, null);
            if (raycast.DidHit)
            {
                return raycast.HitPosition;
            }

            return camPos + vector * distance;
        }
    }

}
