/*
 * Sets a fixed camera on the driver's front door bone of a given vehicle, with a 70 degree field
 * of view and a near clip of 0.01, and makes it the rendering camera; Reset returns to the
 * gameplay camera. The camera is stored in CameraManager.cam, and isSet records whether it is
 * active.
 */
using GTA;
using GTA.Native;

namespace ViewPointV
{
    internal class EnteringVehicleCamera : Script
    {
        public static bool isSet;

        public static void Set(Vehicle veh)
        {
            var player = Game.Player.Character;
            var attachBoneIndex = Function.Call<int>(Hash.GET_ENTITY_BONE_INDEX_BY_NAME, veh, "door_dside_f");
            var relativeRotation = true;
            var fixedDirection = true;
            var rotX = 0.0f;
            var rotY = 0.0f;
            var rotZ = 0.0f;
            // The attach offset from the bone.
            var offX = -0.1f;
            var offY = -0.3f;
            var offZ = 0.2f;
            CameraManager.cam = World.CreateCamera(player.Position, player.Rotation, 70);
            Function.Call(Hash.ATTACH_CAM_TO_VEHICLE_BONE, CameraManager.cam, veh, attachBoneIndex,
                relativeRotation, rotX, rotY, rotZ,
                offX, offY, offZ, fixedDirection);
            Function.Call(Hash.SET_CAM_AFFECTS_AIMING, CameraManager.cam, false);
            CameraManager.cam.NearClip = 0.01f;
            World.RenderingCamera = CameraManager.cam;
            isSet = true;
        }

        public static void Reset()
        {
            World.RenderingCamera = null;
            // Destroys every script camera, not only this one.
            World.DestroyAllCameras();
            isSet = false;
        }
    }
}
