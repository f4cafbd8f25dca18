/*
 * Drives a script camera placed on the player's current weapon. Set loads two settings, creates a
 * camera and makes it the rendering camera. Update runs with a camera each frame, and Reset
 * deletes the rendering camera and shows the radar again. On each frame Update turns the scanline
 * timecycle effect on or off. While the player aims or reloads, it may draw a dot where the
 * gameplay camera's line of sight meets the world, and it hides the radar. For weapons outside the
 * unarmed and thrown groups, it moves the camera onto the gun bone through lerp helpers whose
 * state lives in static fields kept between frames.
 */
using GTA;
using GTA.Math;
using GTA.Native;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ViewPointV
{
    class WeaponCam : Script
    {
        /// <summary>
        /// True from the end of Set until Reset runs.
        /// </summary>
        public static bool isSet = false;
        /// <summary>
        /// Starts at the world origin and keeps the last applied camera position between Update
        /// calls.
        /// </summary>
        public static Vector3 lerpedPosition = Vector3.Zero;
        public static Vector3 lerpedRotation = Vector3.Zero;
        static Color col = Color.White;
        static bool cameraEffect = false;
        static bool reticle = false;
        public static void Update(Camera cam)
        {
            var ped = Game.Player.Character;

            if (cameraEffect)
            {
                Function.Call(Hash.SET_TIMECYCLE_MODIFIER, "scanline_cam_cheap");
                Function.Call(Hash.SET_TIMECYCLE_MODIFIER_STRENGTH, 1f);//SCANLINE_CAM_CHEAP
            }
            else
            {
                Function.Call(Hash.SET_TIMECYCLE_MODIFIER_STRENGTH, 0f);//SCANLINE_CAM_CHEAP
            }

            // The radar is hidden once aiming or reloading starts and stays hidden until Reset
            // shows it again.
            if (ped.IsAiming || ped.IsReloading) // Do while aiming or reloading condition
            {
                if (reticle)
                {
                    DrawReticle();
                }
                Function.Call(Hash.DISPLAY_RADAR, false);
            }
            
            if (ped.Weapons.Current.Group != WeaponGroup.Unarmed && ped.Weapons.Current.Group != WeaponGroup.Thrown)
            {
                UpdatePositionRotation(cam);
            }
        }
        static Vector3 RayCast()
        {
            var camPos = Function.Call<Vector3>(Hash.GET_GAMEPLAY_CAM_COORD);
            var camRot = Function.Call<Vector3>(Hash.GET_GAMEPLAY_CAM_ROT); // Rotation

            // Converts degrees to radians (0.0174532924 is pi/180). At heading 90 and pitch 0 the
            // direction comes out as (-1, 0, 0).
            float heading = camRot.Z * 0.0174532924f;
            float pitch = camRot.X * 0.0174532924f;
            // Scales the horizontal part by cos(pitch) so the direction stays unit length as the
            // view tilts up or down.
            float horizontalScale = (float)Math.Abs(Math.Cos(pitch));

            Vector3 direction = new Vector3((float)(-Math.Sin(heading) * horizontalScale), (float)(Math.Cos(heading) * horizontalScale), (float)Math.Sin(pitch));
            direction.Normalize();

            float distance = 1000f;
            // If nothing is hit within 1000 units, the far end of the ray is returned instead, so
            // the reticle always has a point to sit on.
            var rayHit = World.Raycast(camPos, camPos + (direction * distance), IntersectFlags.Everything);
            if (rayHit.DidHit)
            {
                return rayHit.HitPosition;
            }
            else
            {
                return camPos + (direction * distance);
            }
        }
        static Vector2 World3DToScreen2D(Vector3 pos)
        {
            // Convert world 3D position to 2D screen position
            OutputArgument outX = new OutputArgument();
            OutputArgument outY = new OutputArgument();

            // The outputs are normalized screen coordinates from 0 to 1, the same space
            // DRAW_SPRITE uses, so they are passed on unchanged.
            Function.Call<bool>(Hash.GET_SCREEN_COORD_FROM_WORLD_COORD, pos.X, pos.Y, pos.Z, outX, outY);

            // Get results as float
            float x = outX.GetResult<float>();
            float y = outY.GetResult<float>();

            return new Vector2(x, y);
        }
        static void DrawReticle()
        {
            var rayPos = RayCast();
            var screenpos = World3DToScreen2D(rayPos);
            float rtx = screenpos.X;
            float rty = screenpos.Y;

            var dictionary = "srange_gen";
            var textureName = "hits_dot";

            // Get texture dimensions
            var textureDim = Function.Call<Vector3>(Hash.GET_TEXTURE_RESOLUTION, dictionary, textureName);
            // The sprite size is one fifth of the texture's pixel size as a share of the screen. A
            // 64-pixel texture on a 1920-wide screen gives 64/1920/5, about 0.0067.
            float ratioX = textureDim.X / GTA.UI.Screen.Resolution.Width / 5.0f; // Horizontal resolution
            float ratioY = textureDim.Y / GTA.UI.Screen.Resolution.Height / 5.0f; // Vertical resolution
            float heading = 0.0f;

            // On the first calls the dictionary is only requested, so the dot appears a few frames
            // after aiming starts.
            if (Function.Call<bool>(Hash.HAS_STREAMED_TEXTURE_DICT_LOADED, dictionary))
            {
                // Draw the sprite
                Function.Call(Hash.DRAW_SPRITE, dictionary, textureName, rtx, rty, ratioX, ratioY, heading, col.R, col.G, col.B, col.A);
            }
            else 
            {
                Function.Call(Hash.REQUEST_STREAMED_TEXTURE_DICT, dictionary, false); // Request dict             
            }
        }
        public static void Set(Camera cam)
        {
            var ped = Game.Player.Character;

            //Load settings
            Load();

            int fieldofview = 70; // Set FOV
            cam = World.CreateCamera(ped.Position, ped.Rotation, fieldofview);
            // Keeps aiming tied to the gameplay camera, which RayCast also reads, rather than to
            // this camera.
            Function.Call(Hash.SET_CAM_AFFECTS_AIMING, cam, false);
            // A tiny near clip keeps weapon geometry right in front of the lens from being cut
            // away.
            cam.NearClip = 0.001f;

            isSet = true;
            World.RenderingCamera = cam;
        }
        public static void Reset()
        {
            // CLEAN UP
            World.RenderingCamera.Delete();
            World.RenderingCamera = null;
            if (cameraEffect)
            {
                Function.Call(Hash.SET_TIMECYCLE_MODIFIER_STRENGTH, 0f);//SCANLINE_CAM_CHEAP
            }
            isSet = false;
            Function.Call(Hash.DISPLAY_RADAR, true);//Restore
        }

        public static void Load()
        {
            // Apply attribute
            reticle = CameraManager.HeadCameraSettings.GetValue<bool>("SETTINGS", "reticle", true);
            cameraEffect = CameraManager.HeadCameraSettings.GetValue<bool>("SETTINGS", "cameraEffect", true);
        }

        static void UpdatePositionRotation(Camera cam)
        {
            Prop w = Game.Player.Character.Weapons.CurrentWeaponObject;
            var gunBone = Function.Call<int>(Hash.GET_ENTITY_BONE_INDEX_BY_NAME, w, "Gun_Main_Bone");

            Function.Call(Hash.SET_CAM_AFFECTS_AIMING, cam, false);
            cam.NearClip = 0.001f;

            Vector3 boneRotation = Function.Call<Vector3>(Hash.GET_ENTITY_BONE_ROTATION, w, gunBone);
            // Reorders the bone angles into camera angles: X takes -Y, Y takes X, and Z is shifted
            // by -90 degrees.
            Vector3 tRot = new Vector3(-boneRotation.Y, boneRotation.X, boneRotation.Z - 90);
            Vector3 bonePosition = Function.Call<Vector3>(Hash.GET_WORLD_POSITION_OF_ENTITY_BONE, w, gunBone);

            // Adjust the camera position for body
            bonePosition += w.UpVector / 15f; // Lift the camera up
            bonePosition -= w.ForwardVector / 15f; // Move the camera backward

            // Define the lerp speed (adjust this value as needed)
            float lerpSpeed = 1f;

            // Interpolate position
            lerpedPosition.X = Lerp(lerpedPosition.X, bonePosition.X, lerpSpeed);
            lerpedPosition.Y = Lerp(lerpedPosition.Y, bonePosition.Y, lerpSpeed);
            lerpedPosition.Z = Lerp(lerpedPosition.Z, bonePosition.Z, lerpSpeed);

            // Interpolate rotation
            lerpedRotation.X = LerpAngle(lerpedRotation.X, tRot.X, lerpSpeed);
            lerpedRotation.Y = LerpAngle(lerpedRotation.Y, tRot.Y, lerpSpeed);
            lerpedRotation.Z = LerpAngle(lerpedRotation.Z, tRot.Z, lerpSpeed);

            // Apply interpolated position and rotation to the camera
            cam.Position = lerpedPosition;
            cam.Rotation = lerpedRotation;
        }

        // Lerp function for smooth transition
        static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * t; // Simple linear interpolation
        }

        // LerpAngle function for smooth transition of angles
        static float LerpAngle(float a, float b, float t)
        {
            // C# % keeps the sign of the dividend, so 540 is added before the second modulo. For a
            // = 350 and b = 10: -340 % 360 = -340, plus 540 is 200, 200 % 360 = 200, minus 180
            // gives delta = 20, the short way round.
            float delta = ((b - a) % 360 + 540) % 360 - 180; // Normalize the difference to the range [-180, 180]
            // Adding 360 before the modulo keeps the result in [0, 360). Continuing the example,
            // (350 + 20 + 360) % 360 = 10.
            return (a + delta * t + 360) % 360; // Interpolate the angle
        }
    }
}
