/*
 * Each tick, while the player is on foot in the first-person on-foot camera and trying to enter a
 * vehicle, pins CameraManager.cam to the neck bone with FirstPersonCamera's rotation and offsets.
 * Once the player is inside, it resets the entering camera. The static isEnteringVehicle flag ties
 * the start of an entry to its end.
 */
using GTA.Native;
using GTA;
using GTA.Math;

namespace ViewPointV
{
    class AutoCams : Script
    {
        public static bool isEnteringVehicle;
        public AutoCams()
        {
           Tick += onTick;
        }
        private void onTick(object sender, System.EventArgs e)
        {
            EnteringVehicle();
        }
        public static void EnteringVehicle()
        {
            Ped player = Game.Player.Character;
            Vehicle vehicle = player.VehicleTryingToEnter;
            // All three conditions must hold: not yet seated, the active on-foot camera is
            // "onFootFP", and a vehicle is being entered.
            if (!player.IsInVehicle() && CameraManager.activeOnFootCameras[CameraManager.currentOnFootCamera] == "onFootFP" && vehicle != null)
            {
                // The entering camera is set once, when the entry starts.
                if (!isEnteringVehicle) { EnteringVehicleCamera.Set(vehicle); }
                isEnteringVehicle = true;
                // Re-attached every tick during the entry, so the view keeps following the neck
                // bone while the entry plays out.
                Function.Call(Hash.HARD_ATTACH_CAM_TO_PED_BONE, CameraManager.cam, player, (int)Bone.SKEL_Neck_1,
                    FirstPersonCamera.rotX, FirstPersonCamera.rotY, FirstPersonCamera.rotZ,
                    FirstPersonCamera.offX, FirstPersonCamera.offY, FirstPersonCamera.offZ,
                   true);
            }
            else if (player.IsInVehicle() && isEnteringVehicle)
            {
                EnteringVehicleCamera.Reset();
                isEnteringVehicle = false;
            }
        }
    }
}
