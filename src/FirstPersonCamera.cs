/*
 * Drives a scripted first-person camera for the player on foot, attached to the neck bone. Set
 * loads the settings through Load, creates a camera, hides the head and makes that camera the
 * rendering camera. Update then runs each frame with a camera: it applies radar, timecycle and
 * aiming flags, lets Scope switch between that camera and the game's sniper scope, overrides back
 * and side movement through Movement, places the camera through CalcOffsets and draws a reticle
 * aimed by RayCast. All state sits in static fields shared across calls, and Reset gives rendering
 * back to the game's camera.
 */
using System;
using System.Drawing;
using GTA;
using GTA.Math;
using GTA.Native;
using GTA.UI;

namespace ViewPointV
{
    internal class FirstPersonCamera : Script
    {
        /// <summary>
        /// Counts up to 5 at the end of CalcOffsets and returns to 0 on the call after that.
        /// </summary>
        private static int frameSkipCounter = 0;

        /// <summary>
        /// Tint for the sprite reticle, passed to DRAW_SPRITE as its R, G, B and A channels.
        /// </summary>
        private static Color col = Color.GhostWhite;

        /// <summary>
        /// Set by Set and cleared by Reset.
        /// </summary>
        public static bool isSet = false;

        /// <summary>
        /// Neck-bone offsets of the camera, eased each frame toward clamped targets in CalcOffsets
        /// and zeroed by Set.
        /// </summary>
        public static float offX = 0.0f;
        public static float offY = 0.0f;
        public static float offZ = 0.0f;

        /// <summary>
        /// Bone-relative rotation used only by the hard attach when stabilization is off; Set
        /// starts rotY at 90, which matches the base rotationY in CalcOffsets.
        /// </summary>
        public static float rotX = 0.0f;
        public static float rotY = 0.0f;
        public static float rotZ = 0.0f;

        /// <summary>
        /// Eased copies of the gameplay camera's pitch and heading, used as the camera rotation in
        /// stabilized mode.
        /// </summary>
        private static float lerpedGPCameraPitch, lerpedGPCameraHeading = 0.0f;

        /// <summary>
        /// Fractions passed to the Lerp helpers on each call; the stabilized branch triples
        /// rotationSpeed for the gameplay-camera angles.
        /// </summary>
        private static float rotationSpeed = 0.1f;
        private static float positionSpeed = 0.1f;

        /// <summary>
        /// World position of the weapon prop from the previous CalcOffsets call, compared with the
        /// prop's current frame to measure how the weapon moved.
        /// </summary>
        private static Vector3 oldPosition;

        /// <summary>
        /// True while a shake started here is running, so SHAKE_CAM is not restarted on every frame
        /// and STOP_CAM_SHAKING is only sent once.
        /// </summary>
        private static bool shaking = false;

        /// <summary>
        /// True while the sniper scope view is toggled on; the scripted camera stops rendering
        /// then.
        /// </summary>
        private static bool scope = false;

        /// <summary>
        /// currentFOV starts at 0, so the field of view eases up from 0 toward its target over the
        /// first frames.
        /// </summary>
        private static float FOVTransitionSpeed = 0.05f;
        private static float currentFOV = 0;
        private static float normalFOV = 60f;

        private const float maxRaycastDistance = 1000f;

        /// <summary>
        /// Ring buffer of the last 10 weapon-velocity samples. Unfilled slots stay zero, so the
        /// first averages come out small.
        /// </summary>
        private static int bufferSize = 10;
        private static Vector3[] positionBuffer = new Vector3[bufferSize];
        private static int bufferIndex = 0;

        /// <summary>
        /// Rotation the reticle ray follows, eased toward the real camera rotation in RayCast.
        /// </summary>
        private static Vector3 smoothedCamRot = Vector3.Zero;

        /// <summary>
        /// Set by Load to 1/(n+1), the share of the remaining gap that the reticle closes each
        /// frame.
        /// </summary>
        public static float reticleSmoothingFactor = 1f;

        private static float mouseX = 0f;
        private static float mouseZ = 0f;

        private static int recenterTimer = 0;
        private static int recenterDelay = 70;


        /// <summary>
        /// Settings fields, filled by Load from the first-person settings file.
        /// </summary>
        public static bool stabilization = false;
        public static bool stabilizationOnAim = false;
        public static bool cameraEffect = false;
        public static bool hideRadar = false;
        public static bool reticle = false;
        public static bool defaultReticle = false;
        public static bool dynamicFOV = false;
        public static bool focusOnWeapon = false;
        /// <summary>
        /// extraFOV is added to the 60-degree base FOV; aimFOV is subtracted from that while
        /// aiming.
        /// </summary>
        public static float extraFOV = 0f;
        public static float aimFOV = 0f;
        public static bool overlay = false;

        /// <summary>
        /// Size multiplier for the reticle, set by Load to the setting plus one.
        /// </summary>
        public static float reticleSizeMult = 0f;
        /// <summary>
        /// Scales the measured weapon movement before the per-axis divisions in CalcOffsets.
        /// </summary>
        public static int deltaMult = 0;
        public static float sprintShakeAmplitude = 0f;
        public static float recoilShakeAmplitude = 0f;



        public static string overlayText = "";

        public static bool fixRotation = false;

        /// <summary>
        /// Per-frame entry point. The order matters: Scope picks the rendering camera before
        /// CalcOffsets moves it, and the reticle is drawn last from the camera's final pose.
        /// </summary>
        public static void Update(Camera cam)
        {
            var playerPed = Game.Player.Character;
            // Keeps the player model at a full level of detail even though the camera sits inside
            // it.
            Function.Call(Hash.SET_PED_LOD_MULTIPLIER, playerPed, 1f);
            // The camera sits at the neck, so a tiny near plane keeps nearby arms and the weapon
            // from being cut away.
            cam.NearClip = 0.01f;
            Audio.SetAudioFlag(AudioFlags.ForceSniperAudio, true);

            Function.Call(Hash.SET_MOVEMENT_MODE_OVERRIDE, playerPed, "move_ballistic");

            // Control 36 is disabled every frame so the game ignores it; Scope then reads it with
            // IS_DISABLED_CONTROL_JUST_PRESSED as the scope toggle.
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 36, true);

            if (overlay)
            {
                Overlay.DrawOverlay(overlayText);
            }


            Function.Call(unchecked((Hash)0xF511F759238A5122), true);

            // The radar is shown when hideRadar is true and hidden when it is false.
            if (hideRadar)
            {
                Function.Call(Hash.DISPLAY_RADAR, true);
            }
            else
            {
                Function.Call(Hash.DISPLAY_RADAR, false);
            }

            // The filter is switched off through a strength of 0 rather than cleared, so it can
            // come back at once after the scope closes.
            if (cameraEffect && !scope)
            {
                Function.Call(Hash.SET_TIMECYCLE_MODIFIER, "helicamfirst");
                Function.Call(Hash.SET_TIMECYCLE_MODIFIER_STRENGTH, 0.7f);
            }
            else
            {
                Function.Call(Hash.SET_TIMECYCLE_MODIFIER_STRENGTH, 0f);
            }   
            
            // Lets the scripted camera steer aiming only in stabilized mode while aiming;
            // otherwise aiming follows the gameplay camera.
            if (playerPed.IsAiming && stabilization)
            {
                Function.Call(Hash.SET_CAM_AFFECTS_AIMING, cam, true);
            }
            else
            {
                Function.Call(Hash.SET_CAM_AFFECTS_AIMING, cam, false);
            }

            Scope(cam);

            // The custom back and side movement is left out while aiming or reloading, so the
            // game's own aim movement applies.
            if (!playerPed.IsAiming && !playerPed.IsReloading)
            {
                Movement();
            }

            CalcOffsets(cam);

            // The reticle is not drawn while the scope is up, because the game's scope overlay is
            // shown then.
            if (reticle && playerPed.IsAiming && !scope)
            {
                DrawReticle(cam);
            }
        }
        /// <summary>
        /// Loads the settings first so every flag is current before the camera is built. It then
        /// zeroes the offsets, sets rotY to 90 to match the base rotation CalcOffsets aims for,
        /// creates a camera at the ped's position and rotation with a 60-degree FOV and makes it
        /// the rendering camera. The created camera is kept only in the local parameter.
        /// </summary>
        public static void Set(Camera cam)
        {
            var playerPed = Game.Player.Character;
            Load();

            float FOV = normalFOV;
            rotY = 90f;
            offX = 0f;
            offY = 0f;
            offZ = 0f;
            cam = World.CreateCamera(playerPed.Position, playerPed.Rotation, FOV);
            cam.NearClip = 0.01f;
            isSet = true;
            HelperFunctions.HideHeadAndProps();
            World.RenderingCamera = cam;
        }
        /// <summary>
        /// Undoes Set and Update: turns off the timecycle filter and forced sniper audio, restores
        /// the head, hands rendering back to the game, destroys every scripted camera and shows the
        /// radar.
        /// </summary>
        public static void Reset()
        {
            Function.Call(Hash.SET_TIMECYCLE_MODIFIER_STRENGTH, 0f);

            HelperFunctions.RestoreHeadAndProps();
            Audio.SetAudioFlag(AudioFlags.ForceSniperAudio, false);
            World.RenderingCamera = null;
            World.DestroyAllCameras();
            isSet = false;
            Function.Call(Hash.DISPLAY_RADAR, true);
        }
        /// <summary>
        /// Reads every setting with a default for missing keys. Integer settings are stored as
        /// floats where the math needs them.
        /// </summary>
        public static void Load()
        {
            stabilization = CameraManager.OnFootFirstPersonCameraSettings.GetValue<bool>("SETTINGS", "stabilization", true);
            hideRadar = CameraManager.OnFootFirstPersonCameraSettings.GetValue<bool>("SETTINGS", "hideRadar", true);
            reticle = CameraManager.OnFootFirstPersonCameraSettings.GetValue<bool>("SETTINGS", "reticle", true);
            int reticleSmoothing = CameraManager.OnFootFirstPersonCameraSettings.GetValue<int>("SETTINGS", "reticleSmoothingFactor", 4);
            // Example: a setting of 4 gives 1/5 = 0.2, and a setting of 0 gives 1, so the reticle
            // follows the camera at once.
            reticleSmoothingFactor = 1f / (reticleSmoothing + 1);
            // Example: the default of 2 gives a multiplier of 3.
            reticleSizeMult = CameraManager.OnFootFirstPersonCameraSettings.GetValue<int>("SETTINGS", "reticleSize", 2) + 1;




            recoilShakeAmplitude = CameraManager.OnFootFirstPersonCameraSettings.GetValue<int>("SETTINGS", "recoilShakeAmplitude", 1);
            sprintShakeAmplitude = CameraManager.OnFootFirstPersonCameraSettings.GetValue<int>("SETTINGS", "sprintShakeAmplitude", 10);
            deltaMult = CameraManager.OnFootFirstPersonCameraSettings.GetValue<int>("SETTINGS", "deltaMult", 4);
            dynamicFOV = CameraManager.OnFootFirstPersonCameraSettings.GetValue<bool>("SETTINGS", "dynamicFOV", true);
            extraFOV = CameraManager.OnFootFirstPersonCameraSettings.GetValue<int>("SETTINGS", "extraFOV", 10);
            aimFOV = CameraManager.OnFootFirstPersonCameraSettings.GetValue<int>("SETTINGS", "aimFOV", 10);
            focusOnWeapon = CameraManager.OnFootFirstPersonCameraSettings.GetValue<bool>("SETTINGS", "focusOnWeapon", false);
            defaultReticle = CameraManager.OnFootFirstPersonCameraSettings.GetValue<bool>("SETTINGS", "defaultReticle", false);
            cameraEffect = CameraManager.OnFootFirstPersonCameraSettings.GetValue<bool>("SETTINGS", "cameraEffect", true);
            stabilizationOnAim = CameraManager.OnFootFirstPersonCameraSettings.GetValue<bool>("SETTINGS", "stabilizationOnAim", false);
            overlay = CameraManager.OnFootFirstPersonCameraSettings.GetValue<bool>("SETTINGS", "overlay", true);
            overlayText = CameraManager.OverlaySettings.GetValue<string>("TEXT", "fpCamera", "AXON BODY 3 X071088133");
            // The overlay text is written back and saved, so the key exists in the overlay file
            // even when the default was used.
            CameraManager.OverlaySettings.SetValue<string>("TEXT", "fpCamera", overlayText);
            CameraManager.OverlaySettings.Save();

            // The default HUD reticle is only allowed while both stabilization and
            // stabilizationOnAim are off, as the menu offers it. Otherwise the custom sprite
            // reticle is used.
            if (stabilization || stabilizationOnAim)
            {
                defaultReticle = false;
            }
        }
        /// <summary>
        /// Computes target neck offsets and rotations from the weapon's recent motion and group,
        /// eases the stored values toward them, attaches the camera in stabilized or hard mode and
        /// applies the eased FOV.
        /// </summary>
        private static void CalcOffsets(Camera cam)
        {
            // rotZ is zeroed on every call, so the eased roll always starts from 0 rather than
            // from last frame's value.
            rotZ = 0f;
            var playerPed = Game.Player.Character;

            // Base neck-bone offset and rotation used when not aiming; the aiming branches change
            // copies of these.
            float posX = 0f;
            float posY = 0.13f;
            float posZ = 0.09f;

            float relPosX = posX;
            float relPosY = posY;
            float relPosZ = posZ;

            float rotationX = 0f;
            float rotationY = 90f;
            float rotationZ = 50f;


            // Limits the gameplay camera's yaw relative to the player to ±50 degrees.
            GameplayCamera.ClampYaw(-50f, 50f);

            // Example with the defaults: 60 + 10 = 70 when not aiming and 60 + 10 − 10 = 60 when
            // aiming, plus 5 in either case while sprinting if dynamicFOV is on.
            if (!playerPed.IsAiming)
            {
                float targetFOV = normalFOV + extraFOV;

                if (dynamicFOV)
                {
                    if (playerPed.IsSprinting)
                    {
                        targetFOV += 5f;
                    }
                }

                currentFOV = HelperFunctions.Lerp(currentFOV, targetFOV, FOVTransitionSpeed);
            }
            else
            {
                float targetFOV = normalFOV + extraFOV - aimFOV;

                if (dynamicFOV)
                {
                    if (playerPed.IsSprinting)
                    {
                        targetFOV += 5f;
                    }
                }

                currentFOV = HelperFunctions.Lerp(currentFOV, targetFOV, FOVTransitionSpeed);
            }

            // Only weapons with a held prop have motion to measure; when unarmed or holding a
            // thrown weapon, the targets stay at the base values.
            if (playerPed.Weapons.Current.Group != WeaponGroup.Unarmed && playerPed.Weapons.Current.Group != WeaponGroup.Thrown)
            {
                Vector3 velocity = new Vector3(0f, 0f, 0f);

                Prop currentWeapon = playerPed.Weapons.CurrentWeaponObject;

                Vector3 currentPosition = currentWeapon.Position;

                // Expresses last frame's world position in the weapon's local axes. The result is
                // how far the weapon moved, along its own axes with the sign reversed.
                velocity = Function.Call<Vector3>(Hash.GET_OFFSET_FROM_ENTITY_GIVEN_WORLD_COORDS, currentWeapon, oldPosition.X, oldPosition.Y, oldPosition.Z);

                // Example: with deltaMult 4, a local offset of (0.05, 0.21, 0.06) becomes (0.2,
                // 0.84, 0.24), then (0.04, 0.08, 0.04) after the divisions by 5, 10.5 and 6.
                velocity *= deltaMult;

                velocity.Y /= 10.5f;
                velocity.X /= 5f;
                velocity.Z /= 6f;


                // Stored after the offset is taken, so the next call measures against this frame.
                oldPosition = currentPosition;



                // Averages the sample with the previous nine to remove frame-to-frame jitter.
                velocity = SmootheVelocity(velocity);




                // Recoil shake starts on every shooting frame. When shooting stops, the shake is
                // stopped if the shaking flag is set, and that flag is also the one set by the
                // sprint shake.
                if (playerPed.IsAiming || playerPed.IsReloading)
                {
                    if (shaking && !playerPed.IsShooting)
                    {
                        Function.Call(Hash.STOP_CAM_SHAKING, cam, true);
                        shaking = false;
                    }
                    else if (playerPed.IsShooting)
                    {
                        Function.Call(Hash.SHAKE_CAM, cam, "GUNRUNNING_BUMP_SHAKE", recoilShakeAmplitude);
                    }
                }

                // Example: a weapon Y rotation of 20 gives rotationZ 5 and lowers relPosZ from
                // 0.09 to 0.05.
                if (playerPed.IsAiming)
                {
                    rotationZ = currentWeapon.Rotation.Y - 15f;

                    relPosZ -= currentWeapon.Rotation.Y / 500f;

                    relPosX -= 0.05f;



                    // Shared aiming adjustments. Each weapon-group branch below combines them with
                    // the smoothed velocity and a few group-specific extra degrees or metres.
                    float adjustmentX = 0.1f;

                    float adjustmentY = 0.01f;

                    float adjustmentZ = -0.1f;

                    float adjustmentRotY = 30f;

                    float adjustmentRotX = -15f;

                    // Without stabilization the aim pitch target tilts 5 degrees further.
                    if (!stabilization)
                    {
                        adjustmentRotX = -20f;
                    }


                    float adjustmentRotZ = 20f;

                    //pistol group
                    if (playerPed.Weapons.Current.Group == WeaponGroup.Pistol)
                    {
                        // Pistol, assault rifle and stun gun subtract adjustmentZ and velocity.Z,
                        // which raises the camera. Example with zero velocity and weapon Y
                        // rotation 20: 0.05 + 0.1 = 0.15, inside the clamp range.
                        relPosX = relPosX + adjustmentX + velocity.Y;

                        relPosY = relPosY + adjustmentY + velocity.X;

                        relPosZ = relPosZ - adjustmentZ - velocity.Z;


                        rotationX = rotationX + adjustmentRotY + 15f - velocity.X * 150;

                        rotationY = rotationY + adjustmentRotX + velocity.Y * 100;

                        rotationZ = rotationZ + adjustmentRotZ - 60f - velocity.Z * 10;
                    }
                    else if (playerPed.Weapons.Current.Group == WeaponGroup.AssaultRifle)
                    {
                        relPosX = relPosX + adjustmentX + velocity.Y;
                        relPosY = relPosY + adjustmentY + velocity.X;
                        relPosZ = relPosZ - adjustmentZ - velocity.Z;


                        rotationX = rotationX + adjustmentRotY - velocity.X * 150;
                        rotationY = rotationY + adjustmentRotX + velocity.Y * 100;
                        rotationZ = rotationZ + adjustmentRotZ - velocity.Z * 10;
                        
                    }
                    else if (playerPed.Weapons.Current.Group == WeaponGroup.MG)
                    {
                        // The other groups add adjustmentZ instead. Example: 0.05 − 0.1 = −0.05,
                        // which the later clamp lifts to 0.1.
                        Function.Call(Hash.SET_PED_STEALTH_MOVEMENT, playerPed, false, 0);
                        relPosX = relPosX + adjustmentX + velocity.Y;
                        relPosY = relPosY + adjustmentY + velocity.X;
                        relPosZ = relPosZ + adjustmentZ + velocity.Z;


                        rotationX = rotationX + adjustmentRotY - velocity.X * 150;

                        rotationY = rotationY + adjustmentRotX + 10f + velocity.Y * 100;

                        rotationZ = rotationZ + adjustmentRotZ - velocity.Z * 10;
                    }
                    else if (playerPed.Weapons.Current.Group == WeaponGroup.SMG)
                    {
                        // SMG, shotgun, sniper and the group matched by raw value below set
                        // stealth movement on; MG sets it off.
                        Function.Call(Hash.SET_PED_STEALTH_MOVEMENT, playerPed, true, 0);
                        relPosX = relPosX + adjustmentX + velocity.Y;
                        relPosY = relPosY + adjustmentY - 0.1f + velocity.X;
                        relPosZ = relPosZ + adjustmentZ + velocity.Z;


                        rotationX = rotationX + adjustmentRotY - velocity.X * 150;

                        rotationY = rotationY + adjustmentRotX + velocity.Y * 100;

                        rotationZ = rotationZ + adjustmentRotZ - velocity.Z * 10f;
                    }
                    else if (playerPed.Weapons.Current.Group == WeaponGroup.Heavy)
                    {
                        relPosX = relPosX + adjustmentX + velocity.Y;

                        relPosY = relPosY + adjustmentY + velocity.X;

                        relPosZ = relPosZ + adjustmentZ + velocity.Z;


                        rotationX = rotationX + adjustmentRotY - velocity.X * 150;

                        rotationY = rotationY + adjustmentRotX + 15f + velocity.Y * 100;

                        rotationZ = rotationZ + adjustmentRotZ - velocity.Z * 10f;
                    }
                    else if (playerPed.Weapons.Current.Group == WeaponGroup.Shotgun)
                    {
                        Function.Call(Hash.SET_PED_STEALTH_MOVEMENT, playerPed, true, 0);
                        relPosX = relPosX + adjustmentX + velocity.Y;

                        relPosY = relPosY + adjustmentY + 0.08f + velocity.X;

                        relPosZ = relPosZ + adjustmentZ + velocity.Z;


                        rotationX = rotationX + adjustmentRotY - velocity.X * 150;

                        rotationY = rotationY + adjustmentRotX + velocity.Y * 100;

                        rotationZ = rotationZ + adjustmentRotZ - velocity.Z * 10;
                    }
                    else if (playerPed.Weapons.Current.Group == WeaponGroup.Sniper)
                    {
                        Function.Call(Hash.SET_PED_STEALTH_MOVEMENT, playerPed, true, 0);
                        relPosX = relPosX + adjustmentX + velocity.Y;
                        relPosY = relPosY + adjustmentY + velocity.X;
                        relPosZ = relPosZ + adjustmentZ + velocity.Z;


                        rotationX = rotationX + adjustmentRotY - velocity.X * 150;

                        rotationY = rotationY + adjustmentRotX + velocity.Y * 100;

                        rotationZ = rotationZ + adjustmentRotZ - velocity.Z * 10;
                    }
                    else if ((int)playerPed.Weapons.Current.Group == -755518101)
                    {
                        Function.Call(Hash.SET_PED_STEALTH_MOVEMENT, playerPed, true, 0);
                        relPosX = relPosX + adjustmentX + velocity.Y;
                        relPosY = relPosY + adjustmentY + velocity.X;
                        relPosZ = relPosZ + adjustmentZ + velocity.Z;


                        rotationX = rotationX + adjustmentRotY + 10f - velocity.X * 150;

                        rotationY = rotationY + adjustmentRotZ + velocity.Y * 100;

                        rotationZ = rotationZ - velocity.Z * 10;
                    }
                    else if (playerPed.Weapons.Current.Hash == WeaponHash.StunGun)
                    {
                        relPosX = relPosX + adjustmentX + velocity.Y;

                        relPosY = relPosY + adjustmentY + velocity.X;

                        relPosZ = relPosZ - adjustmentZ - velocity.Z;


                        rotationX = rotationX + adjustmentRotY - velocity.X * 150;

                        rotationY = rotationY + adjustmentRotX + velocity.Y * 100;

                        rotationZ = rotationZ + adjustmentRotZ - velocity.Z * 10;
                    }
                }
            }


            // Clamps limit how far the camera can drift from the neck. Example: the base relPosY
            // of 0.13 is clamped to 0.05. rotationY and rotationZ are not clamped here.
            float targetX = HelperFunctions.Clamp(relPosX, -0.2f, 0.2f);
            float targetY = HelperFunctions.Clamp(relPosY, -0.02f, 0.05f);
            float targetZ = HelperFunctions.Clamp(relPosZ, 0.1f, 0.2f);

            float targetRotX = HelperFunctions.Clamp(rotationX, -90f, 90f);


            // With focusOnWeapon off, the offsets and rotations hold still during a reload; with
            // it on, they keep easing.
            if (!focusOnWeapon)
            {
                if (!playerPed.IsReloading)
                {
                    offX = HelperFunctions.Lerp(offX, targetX, positionSpeed);
                    offY = HelperFunctions.Lerp(offY, targetY, positionSpeed);
                    offZ = HelperFunctions.Lerp(offZ, targetZ, positionSpeed);


                    rotX = HelperFunctions.LerpAngle(rotX, targetRotX, rotationSpeed);

                    // Stabilized aiming raises the rotY target by 15 degrees.
                    if (stabilization && playerPed.IsAiming)
                    {
                        rotationY += 15f;
                    }

                    rotY = HelperFunctions.LerpAngle(rotY, rotationY, rotationSpeed);
                    rotZ = HelperFunctions.LerpAngle(rotZ, rotationZ, rotationSpeed);
                }
            }
            else
            {
                offX = HelperFunctions.Lerp(offX, targetX, positionSpeed);
                offY = HelperFunctions.Lerp(offY, targetY, positionSpeed);
                offZ = HelperFunctions.Lerp(offZ, targetZ, positionSpeed);


                rotX = HelperFunctions.LerpAngle(rotX, targetRotX, rotationSpeed);

                if (stabilization && playerPed.IsAiming)
                {
                    rotationY += 15f;
                }

                rotY = HelperFunctions.LerpAngle(rotY, rotationY, rotationSpeed);
                rotZ = HelperFunctions.LerpAngle(rotZ, rotationZ, rotationSpeed);
            }

            // When stabilizationOnAim is on, the loaded stabilization value is overwritten each
            // frame: off while aiming, on otherwise. For this reason Load turns off defaultReticle
            // when either option is set.
            if (stabilizationOnAim)
            {
                if (playerPed.IsAiming)
                {
                    if (stabilization)
                    {
                        stabilization = false;
                    }
                }
                else
                {
                    stabilization = true;
                }
            }

            // Stabilized mode attaches by offset only and takes its rotation from eased
            // gameplay-camera angles. The sprint shake is started once, when sprinting begins, and
            // stopped when it ends.
            if (stabilization)
            {
                if (playerPed.IsSprinting)
                {
                    if (!shaking)
                    {
                        Function.Call(Hash.SHAKE_CAM, cam, "GUNRUNNING_LOOP_SHAKE", sprintShakeAmplitude);
                        shaking = true;
                    }
                }
                else
                {
                    if (shaking)
                    {
                        Function.Call(Hash.STOP_CAM_SHAKING, cam, true);
                        shaking = false;
                    }
                }

                // The ped turns to face the gameplay camera's yaw, so the body follows the view.
                playerPed.Heading = GameplayCamera.Rotation.Z;


                GameplayCamera.ClampPitch(-60f, 50f);

                float targetPitch = GameplayCamera.Rotation.X;
                // Maps the heading into 0–360, for example −30 becomes 330, before the angle lerp.
                float targetHeading = (playerPed.Heading + 360) % 360;

                lerpedGPCameraPitch = HelperFunctions.Lerp(lerpedGPCameraPitch, targetPitch, rotationSpeed * 3);
                lerpedGPCameraHeading = HelperFunctions.LerpAngle(lerpedGPCameraHeading, targetHeading, rotationSpeed * 3);

                // A soft attach that places the camera at the neck offsets; the rotation is set
                // separately on the next lines.
                Function.Call(Hash.ATTACH_CAM_TO_PED_BONE, cam, playerPed, (int)Bone.SKEL_Neck_1, offX, offY, offZ, true);

                // Pitch and heading are eased, while the roll comes straight from the gameplay
                // camera.
                Vector3 rotation = new Vector3(lerpedGPCameraPitch, GameplayCamera.Rotation.Y, lerpedGPCameraHeading);

                cam.Rotation = rotation;
            }
            else
            {
                playerPed.Heading = GameplayCamera.Rotation.Z;

                // The condition is false only when aiming and reloading at the same time, so the
                // roll clamp to −80..−10 applies in almost every frame.
                if (!playerPed.IsAiming || !playerPed.IsReloading)
                {
                    rotZ = HelperFunctions.Clamp(rotZ, -80f, -10f);
                }
               
                // A hard attach fixes rotX/rotY/rotZ relative to the bone, so the camera turns
                // with the neck.
                Function.Call(Hash.HARD_ATTACH_CAM_TO_PED_BONE, cam, playerPed, (int)Bone.SKEL_Neck_1, rotX, rotY, rotZ, offX, offY, offZ, true);
            }





            // Applied on every call, after the attach, so the FOV lerp advances once per frame.
            cam.FieldOfView = currentFOV;

            if (frameSkipCounter < 5)
            {
                frameSkipCounter++;
                return;
            }
            else
            {
                frameSkipCounter = 0;
            }
        }
        /// <summary>
        /// Sniper weapons only: each fresh press of control 36 while aiming flips the scope, and
        /// stopping aiming or switching weapon closes it. Scoped, rendering goes back to the game's
        /// camera so its scope overlay is seen; otherwise the scripted camera is restored on every
        /// frame.
        /// </summary>
        private static void Scope(Camera cam)
        {
            var playerPed = Game.Player.Character;

            if (playerPed.Weapons.Current.Group == WeaponGroup.Sniper)
            {
                if (playerPed.IsAiming)
                {
                    bool scopeKeyJustPressed = Function.Call<bool>(Hash.IS_DISABLED_CONTROL_JUST_PRESSED, 0, 36);

                    if (scopeKeyJustPressed)
                    {
                        scope = !scope; // Toggle scope state
                    }
                }
                else
                {
                    scope = false;
                }
            }
            else
            {
                scope = false;
            }

            if (scope)
            {
                Function.Call(Hash.DISPLAY_SNIPER_SCOPE_THIS_FRAME);
                World.RenderingCamera = null;
            }
            else
            {
                World.RenderingCamera = cam;
            }
        }
        /// <summary>
        /// Replaces the game's back, left and right input with direct velocity. Those three
        /// controls are disabled so the game ignores them and are read back through the
        /// disabled-pressed query. Forward is left to the game.
        /// </summary>
        private static void Movement()
        {
            var playerPed = Game.Player.Character;


            OutputArgument outValue = new OutputArgument();
            OutputArgument outNormal = new OutputArgument();
            Function.Call<bool>(GTA.Native.Hash.GET_GROUND_Z_AND_NORMAL_FOR_3D_COORD, playerPed.Position.X, playerPed.Position.Y, playerPed.Position.Z, outValue, outNormal);
            Vector3 rVel = new Vector3(0f, 0f, outValue.GetResult<float>());
            Vector3 normal = outNormal.GetResult<Vector3>();


            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, (int)GTA.Control.MoveDownOnly, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, (int)GTA.Control.MoveLeftOnly, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, (int)GTA.Control.MoveRightOnly, true);
            Function.Call<bool>(Hash.IS_DISABLED_CONTROL_PRESSED, 0, (int)GTA.Control.MoveUpOnly);
            bool S = Function.Call<bool>(Hash.IS_DISABLED_CONTROL_PRESSED, 0, (int)GTA.Control.MoveDownOnly);
            bool A = Function.Call<bool>(Hash.IS_DISABLED_CONTROL_PRESSED, 0, (int)GTA.Control.MoveLeftOnly);
            bool D = Function.Call<bool>(Hash.IS_DISABLED_CONTROL_PRESSED, 0, (int)GTA.Control.MoveRightOnly);
            float maxSpeed = 5f;
            float walkSpeed = 1.8f;

            // Starts from the ped's current velocity, so the new direction blends existing motion
            // with the keys. Example: standing still with only S held gives −forward, normalized
            // and scaled to 1.8.
            Vector3 velocity = playerPed.Velocity;
            if (S)
            {
                velocity -= playerPed.ForwardVector;
            }
            if (A)
            {
                velocity -= playerPed.RightVector;
            }
            if (D)
            {
                velocity += playerPed.RightVector;
            }

            // Holding sprint raises the set speed from 1.8 to 5.
            float speed = Function.Call<bool>(GTA.Native.Hash.IS_CONTROL_PRESSED, 0, (int)GTA.Control.Sprint) ? maxSpeed : walkSpeed;
            if (velocity != Vector3.Zero && (S || A || D))
            {
                // Velocity is set only on the ground, so falls and jumps keep the game's own
                // physics.
                if (!playerPed.IsFalling && !playerPed.IsInAir && !playerPed.IsGettingUp)
                {
                    velocity = Vector3.Normalize(velocity);
                    playerPed.Velocity = velocity * speed;
                }
            }




        }
        /// <summary>
        /// Finds the world point the view is aimed at. In stabilized mode it uses the scripted
        /// camera's pose, otherwise the gameplay camera's, and the rotation is eased before it is
        /// used.
        /// </summary>
        private static Vector3 RayCast(Camera cam)
        {
            Vector3 camPos, camRot;
            if (stabilization)
            {
                camPos = Function.Call<Vector3>(Hash.GET_CAM_COORD, cam);
                camRot = Function.Call<Vector3>(Hash.GET_CAM_ROT, cam, 2);
            }
            else
            {
                camPos = Function.Call<Vector3>(Hash.GET_GAMEPLAY_CAM_COORD);
                camRot = Function.Call<Vector3>(Hash.GET_GAMEPLAY_CAM_ROT);
            }
            // The ray follows an eased rotation, so the reticle trails quick turns: each frame
            // closes reticleSmoothingFactor of the gap, and a factor of 1 follows at once.
            smoothedCamRot += (camRot - smoothedCamRot) * reticleSmoothingFactor;
            camRot = smoothedCamRot;



            // Convert camera rotation to direction
            float heading = camRot.Z * 0.017453292f;
            float pitch = camRot.X * 0.017453292f;

            // Cosine of pitch scales the horizontal part. Example: heading 0 and pitch 0 give (0,
            // 1, 0); heading 90 gives (−1, 0, 0); pitch 90 gives straight up.
            float horizontalScale = (float)Math.Abs(Math.Cos(pitch));



            Vector3 camDir = new Vector3(
                (float)(Math.Sin(heading) * horizontalScale * -1f), // X direction
                (float)(Math.Cos(heading) * horizontalScale),         // Y direction
                (float)Math.Sin(pitch)              // Z direction
            );

            camDir.Normalize();

            float distance = maxRaycastDistance;

            float minDistance = 1.0f; // Minimum distance to prevent hitting the player or nearby objects

            // Casts 1000 units along the view against all geometry and entities.
            RaycastResult raycastResult = World.Raycast(camPos, camPos + (camDir * distance), IntersectFlags.Everything);

            if (raycastResult.DidHit)
            {
                // Hits closer than 1 unit are skipped, so the player's own body or weapon does not
                // pull the reticle in; the far end point is used instead.
                if ((raycastResult.HitPosition - camPos).Length() >= minDistance)
                {
                    return raycastResult.HitPosition;
                }
            }

            Vector3 targetPos = camPos + (camDir * distance);
            if (targetPos.Length() >= minDistance)
            {
                return targetPos;
            }
            else
            {
                return camPos + (camDir * minDistance); // Default to a minimum distance ahead
            }
        }
        /// <summary>
        /// With defaultReticle, HUD component 14 is shown and the method returns. Otherwise the
        /// ray's end point is projected to the screen and a sprite is drawn there.
        /// </summary>
        private static void DrawReticle(Camera cam)
        {
            if (defaultReticle)
            {
                Function.Call(GTA.Native.Hash.SHOW_HUD_COMPONENT_THIS_FRAME, 14);
                Function.Call(Hash.SET_HUD_COMPONENT_POSITION, 14, 0f, 0f);
                return;
            }

            Vector2 reticlePos = HelperFunctions.World3DToScreen2D(RayCast(cam));

            float posX = reticlePos.X;
            float posY = reticlePos.Y;





            string textureDict = "srange_gen";
            string textureName = "hits_dot";
            Vector3 size = Function.Call<Vector3>(GTA.Native.Hash.GET_TEXTURE_RESOLUTION, textureDict, textureName);
            // Pixel size divided by screen size gives the sprite's screen fraction. Example: a
            // 32-pixel texture on a 1920-wide screen gives 0.0167, then 0.0033 after dividing by
            // 5, then 0.01 with multiplier 3.
            float width = size.X / Screen.Resolution.Width;
            float height = size.Y / Screen.Resolution.Height;

            width /= 5f;
            height /= 5f;

            width *= reticleSizeMult;
            height *= reticleSizeMult;

            float heading = 0f;



            // The dictionary is requested when it is not yet loaded; no reticle is drawn on those
            // frames, and drawing starts once it is loaded.
            if (Function.Call<bool>(GTA.Native.Hash.HAS_STREAMED_TEXTURE_DICT_LOADED, textureDict))
            {
                Function.Call(GTA.Native.Hash.DRAW_SPRITE, textureDict, textureName, posX, posY, width, height, heading, col.R, col.G, col.B, col.A);
            }
            else
            {
                Function.Call(GTA.Native.Hash.REQUEST_STREAMED_TEXTURE_DICT, textureDict, false);
            }
        }
        /// <summary>
        /// Stores the sample over the oldest slot and returns the mean of all 10 slots. Example:
        /// the first sample v, with nine zero slots, returns v/10.
        /// </summary>
        private static Vector3 SmootheVelocity(Vector3 currentPosition)
        {
            positionBuffer[bufferIndex] = currentPosition;

            // Update the buffer index
            bufferIndex = (bufferIndex + 1) % bufferSize;

            // Calculate the average position over the buffer
            Vector3 averagePosition = new Vector3(0, 0, 0);
            for (int i = 0; i < bufferSize; i++)
            {
                averagePosition += positionBuffer[i];
            }
            averagePosition /= bufferSize;

            // Return the average position as the smoothed velocity
            return averagePosition;
        }
    }
}
