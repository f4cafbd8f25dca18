/*
 * Drives a scripted chase camera that follows the player's vehicle and shifts sideways, drops back
 * and rises with the forces the car feels. Set reads the INI values through Load, creates the
 * camera and makes it the rendering camera. Update, given the frame time, reloads settings when
 * the vehicle's display name changes, applies the radar setting and engine shakes, then hands the
 * frame to one look mode. The default mode turns frame-to-frame velocity changes into smoothed
 * g-forces and steers the three offsets toward targets with a PID step blended along a Catmull-Rom
 * curve. It then attaches the camera with a smoothed rotation. All state is static and carries
 * across calls and across Reset, which only tears down the cameras and restores the radar.
 */
using System;
using System.Collections.Generic;
using GTA;
using GTA.Math;
using GTA.Native;

namespace ViewPointV
{
    class VehicleChaseCam : Script
    {
        public static Vector3 oldVehiclePosition;
        /// <summary>
        /// Previous frame's vehicle-relative speed vector. Vector3.Zero means no usable sample, so
        /// the default mode zeroes that frame's acceleration. Set and every look mode store Zero
        /// here, so returning to the default view starts without a jump.
        /// </summary>
        static Vector3 oldVelocityVector;

        /// <summary>
        /// True from Set until Reset.
        /// </summary>
        public static bool isSet = false;

        // Sizes
        public static float sizeX = 0f;
        public static float sizeY = 0f;
        public static float sizeZ = 0f;

        public static float smoothedLateralGForce = 0f;
        public static float smoothedLongitudinalGForce = 0f;

        // X
        public static List<float> offXHistory = new List<float>();
        /// <summary>
        /// Cap on offXHistory. AddToBufferX drops the oldest entry once the list passes 100, though
        /// this class only ever reads the newest two entries.
        /// </summary>
        public static int MaxBufferSizeX = 100;

        // Y
        public static List<float> offYHistory = new List<float>();
        public static int MaxBufferSizeY = 100;
        // Z
        public static List<float> offZHistory = new List<float>();
        public static int MaxBufferSizeZ = 100;

        /// <summary>
        /// Current camera offsets from the vehicle in its own frame: X is sideways, Y runs along
        /// the length with negative values behind, and Z is up. They carry over between frames and
        /// are the values the PID steps measure against.
        /// </summary>
        public static float offX = 0f;
        private static float offY = 0f;
        private static float offZ = 0f;

        private static int frameSkipCounter = 0;

        //Sounds
        private static int soundTimer = 0;
        /// <summary>
        /// True from the moment the loop shake starts above speed 20 until amp has faded to zero
        /// below it, so the shake is not restarted every frame.
        /// </summary>
        private static bool isShaking = false;
        /// <summary>
        /// Set once the stop shake has played. The start shake plays only while this is set, so
        /// each shake plays once per stop and start.
        /// </summary>
        private static bool engineStopped = false;
        /// <summary>
        /// Amplitude that fades by 0.01 per frame once the speed falls under 20; from 0.7 it
        /// reaches zero after about 70 frames.
        /// </summary>
        private static float amp = 0f;
        // PID
        private static float KpX = 3f;
        private static float KiX = 0.01f;
        private static float KdX = 0.01f;
        private static float KpY = 3f;
        private static float KiY = 0.01f;
        private static float KdY = 0.1f;
        private static float KpZ = 3f;
        private static float KiZ = 0.5f;
        private static float KdZ = 0.01f;
        private static float integralX = 0;
        private static float previousErrorX = 0;
        private static float integralY = 0;
        private static float previousErrorY = 0;
        private static float integralZ = 0;
        private static float previousErrorZ = 0;


        // Buffer for storing past speed differentials along X axis 
        private static int speedBufferSizeX = 5; // Adjust the buffer size as needed
        /// <summary>
        /// Five-slot ring buffer of acceleration samples, averaged each frame. Slots start at zero,
        /// so early averages are diluted: a first sample of 10 on its own gives 2.
        /// </summary>
        private static float[] speedBufferX = new float[speedBufferSizeX];
        private static int speedBufferIndexX = 0;
        // Buffer for storing past speed differentials along Y axis
        private static int speedBufferSizeY = 5; // Adjust the buffer size as needed
        private static float[] speedBufferY = new float[speedBufferSizeY];
        private static int speedBufferIndexY = 0;
        // Buffer for storing past speed differentials along Z axis
        private static int speedBufferSizeZ = 5; // Adjust the buffer size as needed
        private static float[] speedBufferZ = new float[speedBufferSizeZ];
        private static int speedBufferIndexZ = 0;

        // Buffer for storing past gforces for X getLatGForce
        private static int GForceBufferSizeX = 20;
        /// <summary>
        /// Twenty-slot ring buffers of g-force samples with the same averaging, so a step change
        /// needs 20 default-mode frames to show in full.
        /// </summary>
        private static float[] GForceBufferX = new float[GForceBufferSizeX];
        private static int GForceBufferIndexX = 0;

        // Buffer for storing past gforces for Y getLongGForce
        private static int GForceBufferSizeY = 20;
        private static float[] GForceBufferY = new float[GForceBufferSizeY];
        private static int GForceBufferIndexY = 0;

        // Buffer for storing past gforces for Z getVertGForce
        private static int GForceBufferSizeZ = 20;
        private static float[] GForceBufferZ = new float[GForceBufferSizeZ];
        private static int GForceBufferIndexZ = 0;

        private static float vehicleDimensionsMultiplier = 2.0f; // RegularCar

        // Angle of steering wheel
        private static int steeringBufferSize = 50; // angleBuffer
        /// <summary>
        /// Steering values divided by 13, averaged over the last 50 default-mode frames, which
        /// spreads the sideways steering shift over 50 frames.
        /// </summary>
        private static float[] steeringBuffer = new float[steeringBufferSize];
        private static int steeringBufferIndex = 0;

        private static int rotationBufferSize = 50; // angleBuffer
        /// <summary>
        /// Last 50 driver-seat bone rotations, which SmootheRotation averages component by
        /// component.
        /// </summary>
        private static Vector3[] rotationBuffer = new Vector3[rotationBufferSize];
        private static int rotationBufferIndex = 0;

        /// <summary>
        /// FOV range in degrees. 60 is the base and the fixed value when dynamic FOV is off, 70 is
        /// the ceiling before the INI maxFOV is added, and maxSpeedFOV is the speed at which the
        /// speed share reaches that ceiling.
        /// </summary>
        private static float minFOV = 60f;
        private static float currentFOV = 60f;
        private static float maxFOV = 70f;
        private static float maxSpeedFOV = 50.0f;
        private static float FOVTransitionSpeed = 5.0f;

        private static float transitionSpeedX = 10.0f;
        /// <summary>
        /// The default mode clamps its sideways target to plus or minus maxOffsetX (2). The look
        /// modes and the yaw and roll scaling use _maxOffsetX instead, which is this value plus the
        /// half width.
        /// </summary>
        private static float maxOffsetX = 2f;
        private static float rotX = 0f;
        /// <summary>
        /// Pitch is finally clamped to minRotationXBraking..maxRotationX, that is -15..0.
        /// </summary>
        private static float maxRotationX = 0f;
        private static float minRotationXBraking = -15f;

        private static float transitionSpeedY = 10f;
        private static float minOffsetY = -1.6f;
        /// <summary>
        /// Resting distance behind the vehicle. Load shifts it, together with the near (-1.6) and
        /// far (-5) limits, by the half length and the INI offsets.
        /// </summary>
        private static float vehFollowCamOffsetY = -2.3f;
        private static float maxOffsetY = -5f;
        /// <summary>
        /// Roll reached at full sideways offset. The look modes use only its magnitude, while the
        /// default mode also uses its sign.
        /// </summary>
        private static float maxRotationY = -10f;


        private static float transitionSpeedZ = 8f;
        private static float minOffsetZ = 0.4f;
        private static float rotZ = 0f;
        /// <summary>
        /// Yaw at full sideways offset, adjusted in Load by the maxRotationZ INI values.
        /// </summary>
        private static float maxRotationZ = -25f;
        private static float maxOffsetZ = 0.5f;

        /// <summary>
        /// Look requests that Update checks in this order: lookLeft or showRotation, lookRight,
        /// lookBack, lookTransition. The first flag that is set wins, and the default mode runs
        /// only when none is set.
        /// </summary>
        public static bool lookLeft = false;
        public static bool lookRight = false;
        public static bool lookBack = false;
        public static bool lookTransition = false;
        public static bool showRotation = false;

        /// <summary>
        /// Display name of the vehicle last loaded. It starts null, so the first Update always
        /// loads; after that, any change of name reloads the settings.
        /// </summary>
        private static string oldVehicle;

        // Changable in Ini File
        private static bool invertX = false;
        private static bool fovToggle = false;
        private static float _maxFOV = 0f;
        private static float _maxOffsetX = 0f;
        private static float _offsetY = 0f;
        private static float _maxOffsetY = 0f;
        private static float _minOffsetY = 0f;
        private static float _minOffsetZ = 0f;
        private static float _maxOffsetZ = 0f;
        private static float _maxRotationZ = 0f;
        private static float GForceMult = 1f;
        private static bool radar = false;
        /// <summary>
        /// Reads the GLOBAL section and a section named after the vehicle's display name, and adds
        /// per-vehicle values to the global ones. Offset-like values are stored as integers around
        /// a neutral default and turned into shifts away from the built-in limits.
        /// </summary>
        public static void Load()
        {
            Vehicle veh = Game.Player.Character.CurrentVehicle;
            // On foot nothing is read; Set loads again in the next vehicle.
            if (veh == null) { return; }
            string vehicle = veh.DisplayName;


            Vector3 maxCorner = veh.Model.Dimensions.Item2;
            Vector3 minCorner = veh.Model.Dimensions.Item1;
            // Dimensions gives the model's min and max corners, and dividing each span by 2 gives
            // half extents. For example, a car 4.6 long gets sizeY 2.3, which moves every Y limit
            // that much further back.
            sizeX = (maxCorner.X - minCorner.X) / vehicleDimensionsMultiplier;
            sizeY = (maxCorner.Y - minCorner.Y) / vehicleDimensionsMultiplier;
            sizeZ = (maxCorner.Z - minCorner.Z) / vehicleDimensionsMultiplier;

            // Values come from ScriptSettings.GetValue, so a missing key yields the default passed
            // in.
            invertX = CameraManager.VehicleChaseCamSettings.GetValue<bool>("GLOBAL", "invertX", false);

            fovToggle = CameraManager.VehicleChaseCamSettings.GetValue<bool>("GLOBAL", "dynamicFOV", true);

            // The "maxFOV" setting is added to the 70-degree ceiling.
            float globalFOVmod = CameraManager.VehicleChaseCamSettings.GetValue<int>("GLOBAL", "maxFOV", 0);
            _maxFOV = maxFOV + globalFOVmod;
            // Half width plus 2. This is the look-mode side offset and the divisor for the yaw and
            // roll scaling.
            _maxOffsetX = sizeX + maxOffsetX;

            float globalOffY = CameraManager.VehicleChaseCamSettings.GetValue<int>("GLOBAL", "offsetY", 30);
            float localOffY = CameraManager.VehicleChaseCamSettings.GetValue<int>(vehicle, "offsetY", 30);
            // The INI value is neutral at 30, and each step above it moves the camera forward by
            // 1/0.9, so 39 gives (39-30)/0.9 = 10. Global and per-vehicle shifts add, and the same
            // shift goes to the rest, far and near positions, so their spacing stays fixed.
            globalOffY -= 30;
            localOffY -= 30;
            globalOffY /= 0.9f;
            localOffY /= 0.9f;
            // With sizeY 2.3 and neutral INI values this gives _offsetY = -4.6, _maxOffsetY = -7.3
            // and _minOffsetY = -3.9.
            _offsetY = -sizeY + (vehFollowCamOffsetY + globalOffY + localOffY);
            _maxOffsetY = -sizeY + (maxOffsetY + globalOffY + localOffY);
            _minOffsetY = -sizeY + (minOffsetY + globalOffY + localOffY);

            float globalOffZ = CameraManager.VehicleChaseCamSettings.GetValue<int>("GLOBAL", "offsetZ", 40);
            float localOffZ = CameraManager.VehicleChaseCamSettings.GetValue<int>(vehicle, "offsetZ", 40);
            // Height is neutral at 40 and scaled ten times smaller than Y: 49 gives (9/0.9)/10 = 1
            // unit higher for both Z limits.
            globalOffZ -= 40; localOffZ -= 40;
            globalOffZ /= 0.9f; localOffZ /= 0.9f;
            // Both height limits sit sizeZ above the vehicle origin and start 0.1 apart before the
            // INI shift.
            _minOffsetZ = sizeZ + minOffsetZ + (globalOffZ + localOffZ) / 10;
            _maxOffsetZ = sizeZ + maxOffsetZ + (globalOffZ + localOffZ) / 10;

            float globalMaxRotZ = CameraManager.VehicleChaseCamSettings.GetValue<int>("GLOBAL", "maxRotationZ", 40);
            float localMaxRotZ = CameraManager.VehicleChaseCamSettings.GetValue<int>(vehicle, "maxRotationZ", 40);
            // Neutral at 40 and added in degrees: a global 45 with a local 40 gives -25 + 5 = -20,
            // which means less yaw at full offset.
            globalMaxRotZ -= 40; localMaxRotZ -= 40;
            _maxRotationZ = maxRotationZ + globalMaxRotZ + localMaxRotZ;

            // Neutral at 10, which means 1.0. The global and local values multiply and the product
            // is halved, so the defaults give 0.5 and a global 20 gives 1.0.
            float globalGMult = CameraManager.VehicleChaseCamSettings.GetValue<int>("GLOBAL", "gForceMult", 10) / 10f;
            float localGMult = CameraManager.VehicleChaseCamSettings.GetValue<int>(vehicle, "gForceMult", 10) / 10f;
            GForceMult = (globalGMult * localGMult) * 0.5f;

            radar = CameraManager.VehicleChaseCamSettings.GetValue<bool>("GLOBAL", "radar", true);
        }
        // Update vehicle chase cam based on the current state
        public static void Update(float deltaTime, Camera cam)
        {
            // Reading DisplayName on the next line requires the player to be in a vehicle when
            // Update is called.
            Vehicle veh = Game.Player.Character.CurrentVehicle;
            if(veh.DisplayName != oldVehicle) { Load(); oldVehicle = veh.DisplayName; }
            // The radar state is re-applied every frame from the INI value; Reset turns the radar
            // back on.
            if (radar) { Function.Call(Hash.DISPLAY_RADAR, true); }
            else { Function.Call(Hash.DISPLAY_RADAR, false); }

            

            // A running engine clears the flag. The stop shake plays once when the engine is
            // neither running nor starting, and the start shake plays once when it begins starting
            // after that. A start seen without a prior stop plays no shake.
            if (veh.IsEngineRunning) { engineStopped = false; }
            else
            {
                if (engineStopped && veh.IsEngineStarting)
                {
                    Function.Call(Hash.SHAKE_CAM, cam, "GUNRUNNING_ENGINE_START_SHAKE", 0.6f);
                    engineStopped = false;
                }
                if (!engineStopped && !veh.IsEngineStarting && !veh.IsEngineRunning)
                {
                    Function.Call(Hash.SHAKE_CAM, cam, "GUNRUNNING_ENGINE_STOP_SHAKE", 0.4f);
                    engineStopped = true;
                }
            }



            if (lookLeft || showRotation) { UpdateLookLeft(deltaTime, cam); }
            else if (lookRight) { UpdateLookRight(deltaTime, cam); }
            else if (lookBack) { UpdateLookBack(deltaTime, cam); }
            else if (lookTransition) { UpdateLookTransition(deltaTime, cam); }
            else { UpdateDefaultCam(deltaTime, cam); }
            
        }

        // Set vehicle chase cam parameters
        public static void Set(Camera cam)
        {
            // Load refreshes the settings, then rotation and offsets go to their resting values
            // (sideways 0, the rest distance, the lower height) so the first default frame starts
            // from them. PID sums, history lists and averaging buffers keep their contents.
            Ped player = Game.Player.Character;

            Load();

            rotX = 0f;
            rotZ = 0f;
            offX = 0f;
            offY = _offsetY;
            offZ = _minOffsetZ;
            oldVelocityVector = Vector3.Zero;

            // Created at the player's position and rotation with the base FOV and made the
            // rendering camera. It does not affect aiming, and the 0.01 near clip keeps very close
            // geometry visible.
            cam = World.CreateCamera(player.Position, player.Rotation, minFOV);
            Function.Call(Hash.SET_CAM_AFFECTS_AIMING, cam, false);
            cam.NearClip = 0.01f;
            cam.FarClip = 1000f;
            World.RenderingCamera = cam;
            isSet = true;
        }

        // Update look left mode
        private static void UpdateLookLeft(float deltaTime, Camera cam)
        {
            // Puts the camera at the full left offset and derives yaw and roll from it: offX =
            // -_maxOffsetX makes rotZ = -|_maxRotationZ| (for example -25) and angle = -10. The
            // camera is attached to the chassis bone, while rotX, offY and offZ keep their last
            // default-mode values.
            Vehicle veh = Game.Player.Character.CurrentVehicle;
            int bone = Function.Call<int>(Hash.GET_ENTITY_BONE_INDEX_BY_NAME, veh, "chassis");

            offX = -_maxOffsetX;    
            rotZ = offX * (Math.Abs(_maxRotationZ) / _maxOffsetX);
            float max = Math.Abs(maxRotationY);
            float angle = offX * (max / _maxOffsetX);
            oldVelocityVector = Vector3.Zero;
            // Update camera attributes
            Function.Call(Hash.ATTACH_CAM_TO_VEHICLE_BONE, cam, veh, bone, true, rotX, angle, rotZ, offX, offY, offZ, true);
        }

        // Update look right mode
        private static void UpdateLookRight(float deltaTime, Camera cam)
        {
            // Mirror of look left: offX = +_maxOffsetX, so rotZ = +|_maxRotationZ| and angle =
            // +10.
            Vehicle veh = Game.Player.Character.CurrentVehicle;
            int bone = Function.Call<int>(Hash.GET_ENTITY_BONE_INDEX_BY_NAME, veh, "chassis");

            offX = _maxOffsetX;      
            rotZ = offX * Math.Abs(_maxRotationZ) / _maxOffsetX;
            float max = Math.Abs(maxRotationY);
            float angle = offX * (max / _maxOffsetX); 
            oldVelocityVector = Vector3.Zero;
            // Update camera attributes
            Function.Call(Hash.ATTACH_CAM_TO_VEHICLE_BONE, cam, veh, bone, true, rotX, angle, rotZ, offX, offY, offZ, true);
        }

        // Update look back mode
        private static void UpdateLookBack(float deltaTime, Camera cam)
        {
            // Faces backward from in front of the vehicle: offY becomes |_offsetY|, the rest
            // distance placed ahead, with yaw 180. Back in the default mode, the Y PID step pulls
            // offY back from there.
            Vehicle veh = Game.Player.Character.CurrentVehicle;
            int bone = Function.Call<int>(Hash.GET_ENTITY_BONE_INDEX_BY_NAME, veh, "chassis");

            float angle = 0;
            offX = 0f;
            offY = Math.Abs(_offsetY);
            rotZ = 180; 
            oldVelocityVector = Vector3.Zero;
            // Update camera attributes
            Function.Call(Hash.ATTACH_CAM_TO_VEHICLE_BONE, cam, veh, bone, true, rotX, angle, rotZ, offX, offY, offZ, true);
        }

        // Update look transition mode
        private static void UpdateLookTransition(float deltaTime, Camera cam)
        {
            // Places the camera 20 units straight behind at the lower height, facing forward.
            Vehicle veh = Game.Player.Character.CurrentVehicle;
            int bone = Function.Call<int>(Hash.GET_ENTITY_BONE_INDEX_BY_NAME, veh, "chassis");

            float angle = 0;
            offX = 0;
            offY = -20f;
            offZ = _minOffsetZ;
            rotZ = 0;
            oldVelocityVector = Vector3.Zero;
            // Update camera attributes
            Function.Call(Hash.ATTACH_CAM_TO_VEHICLE_BONE, cam, veh, bone, true, rotX, angle, rotZ, offX, offY, offZ, true);
        }

        // Update default mode
        private static void UpdateDefaultCam(float deltaTime, Camera cam)
        {
            Ped player = Game.Player.Character;
            Vehicle veh = player.CurrentVehicle;
            float gravity = 9.81f;
            // Driver-seat bone. Its rotation, averaged over 50 frames, is added to the camera's
            // pitch and roll.
            int bone = Function.Call<int>(Hash.GET_ENTITY_BONE_INDEX_BY_NAME, veh, "seat_dside_f");

            // Called every default-mode frame to keep the game's idle vehicle camera from
            // starting.
            Function.Call(Hash.INVALIDATE_VEHICLE_IDLE_CAM, player);

            // Smoothe Rotation
            float rollAngle = 0;

            // Velocity in the vehicle's own frame (relative flag true), so X is sideways, Y is
            // forward and Z is up.
            Vector3 velocityVector = Function.Call<Vector3>(Hash.GET_ENTITY_SPEED_VECTOR, veh, true);
            // Calculate the change in velocity
            Vector3 acceleration = (velocityVector - oldVelocityVector) / deltaTime;
            // Acceleration is the velocity change divided by the frame time, then scaled by
            // GForceMult: a gain of 0.5 in 1/60 s gives 30, and times 0.5 that is 15. When the
            // stored vector is zero after a reset or look mode, the next line discards this spike.
            acceleration *= GForceMult;
            if (oldVelocityVector == Vector3.Zero) { acceleration = Vector3.Zero; }
            oldVelocityVector = velocityVector;


            // Steering divided by 13 and averaged over 50 frames: a steady 39 settles at a
            // sideways shift of 3 after 50 frames.
            float currentDeltaAngle = veh.SteeringAngle / 13;
            float DeltaAngle = SmootheDeltaSteeringAngle(currentDeltaAngle);


            // Get Smoothed Speed Differencial
            acceleration.Y = SmootheLongitudinalAcceleration(acceleration.Y);
            acceleration.X = SmootheLateralAcceleration(acceleration.X);
            acceleration.Z = SmootheVerticalAcceleration(acceleration.Z);

            // Dividing by 9.81 turns the smoothed accelerations into g.
            float latForce = acceleration.X / gravity;
            float longForce = acceleration.Y / gravity;
            float vertForce = acceleration.Z / gravity;

            float transXY = 0.1f;
            float transXZ = 0.1f;
            float transYZ = 0.1f;

            // Each g-force is averaged over 20 frames, then pulled toward the raw value by 1 -
            // 0.1^deltaTime, which is about 0.037 at 1/60 s, so the raw value adds a small share
            // that depends on frame time. The result is clamped to plus or minus 1 g.
            float targetGForceY = SmootheGForceY(longForce);
            targetGForceY = HelperFunctions.Lerp(targetGForceY, longForce, 1.0f - (float)Math.Pow(transYZ, deltaTime));
            targetGForceY = HelperFunctions.Clamp(targetGForceY, -1f, 1f);

            float targetGForceX = SmootheGForceX(latForce);
            targetGForceX = HelperFunctions.Lerp(targetGForceX, latForce, 1.0f - (float)Math.Pow(transXY, deltaTime));
            targetGForceX = HelperFunctions.Clamp(targetGForceX, -1f, 1f);

            float targetGForceZ = SmootheGForceZ(vertForce);
            targetGForceZ = HelperFunctions.Lerp(targetGForceZ, vertForce, 1.0f - (float)Math.Pow(transXZ, deltaTime));
            targetGForceZ = HelperFunctions.Clamp(targetGForceZ, -1f, 1f);

            
            float targetOffSetX = 0;
            float targetOffSetZ = 0;
            // The speed share maps 0..maxSpeedFOV onto 60.._maxFOV, and the forward-force share
            // maps 0..1 g onto 0..3 degrees. Their sum is approached at deltaTime × 5 per frame
            // and kept within 60.._maxFOV.
            if (fovToggle) 
            {
                float minSpeed = 0f;
                float maxSpeed = 1f;

                float minForceFOV = 0f;
                float maxForceFOV = 3f;

                float speedFOVRatio = HelperFunctions.Remap(veh.Speed, 0f, maxSpeedFOV, minFOV, _maxFOV);
                float forceFOVRatio = HelperFunctions.Remap(longForce, minSpeed, maxSpeed, minForceFOV, maxForceFOV);
                float FOVRatio = speedFOVRatio + forceFOVRatio;
                currentFOV = HelperFunctions.Lerp(currentFOV, FOVRatio, deltaTime * FOVTransitionSpeed);  
                currentFOV = HelperFunctions.Clamp(currentFOV, minFOV, _maxFOV);
                cam.FieldOfView = currentFOV;
            }
            else 
            {
                // With dynamic FOV off, the field of view is held at 60.
                currentFOV = minFOV;
                cam.FieldOfView = currentFOV;
            }
            

            float vehicleSpeed = veh.Speed;
            float vehicleHeight = veh.HeightAboveGround;
            // Above speed 20 the looping shake starts once with amp set to 0.7. Below 20, amp
            // falls by 0.01 per frame until the shake is marked done. At exactly 20 neither branch
            // runs.
            if(vehicleSpeed > 20 &&  !isShaking) 
            {
                amp = 0.7f;
                Function.Call(Hash.SHAKE_CAM, cam, "GUNRUNNING_LOOP_SHAKE", 0.1f);
                isShaking = true;
            }

            else if (vehicleSpeed < 20 && isShaking) 
            { 
                amp -= 0.01f;
                Function.Call(Hash.SET_CAM_SHAKE_AMPLITUDE, cam, amp);
                if(amp <= 0) { isShaking = false; }
            }

            float clampedCameraSpeed = HelperFunctions.Clamp(vehicleSpeed, 1f, 50f);



            // X

            // Calculate offset X
            targetOffSetX = -targetGForceX * _maxOffsetX - DeltaAngle;
            // The target moves the camera against the lateral force and the smoothed steering:
            // with gX 0.5, _maxOffsetX 3 and no steering, it is -0.5 × 3 = -1.5. The clamp uses
            // maxOffsetX (2), not _maxOffsetX.
            targetOffSetX = HelperFunctions.Clamp(targetOffSetX, -maxOffsetX, maxOffsetX);
            
            if (invertX == true) { targetOffSetX *= -1f; }






            // Smoothing PID

            float totalSpeedX = transitionSpeedX;
            // The blend factor grows with frame time (0.16 at 1/60 s), is capped at 1 and then
            // eased. It sets how far along the curve offX moves this frame.
            float transitionSpeedXValue = deltaTime * totalSpeedX;
            transitionSpeedXValue = HelperFunctions.Clamp(transitionSpeedXValue, 0f, 1f);
            transitionSpeedXValue = HelperFunctions.CubicEaseInOut(transitionSpeedXValue);

            // Proportional term
            float errorX = targetOffSetX - offX;
            // The PID output is not applied directly. Instead, offX + outputX becomes the control
            // point that the curve moves toward.
            integralX += errorX;
            float derivativeX = errorX - previousErrorX;
            float outputX = KpX * errorX + KiX * integralX + KdX * derivativeX;

            // Catmull-Rom through the second-newest history entry, offX, offX + outputX and the
            // newest entry. The newest entry is usually the current offX, and with fewer than two
            // entries both outer points fall back to offX.
            offX = HelperFunctions.CatmullRom(GetPreviousOffX(), offX, offX + outputX, GetNextOffX(), transitionSpeedXValue);
            previousErrorX = errorX;
            // Recording after the update keeps the history one step behind the next call. Yaw and
            // roll below follow offX linearly: offX -1.5 with _maxRotationZ -25 and _maxOffsetX 3
            // gives rotZ -12.5 and roll -5.
            AddToBufferX(offX);

            // Calculate Rotation Z

            rotZ = -offX * (_maxRotationZ / _maxOffsetX);

            // Calculate Rotation Y (camera angle)
            rollAngle = -offX * (maxRotationY / _maxOffsetX);

            // Y
            float invertedTargetGForceY = targetGForceY;
            // The forward g-force is squared with its sign kept, so small forces barely move the
            // camera: 0.5 gives 0.25 and -0.5 gives -0.25.
            float emphasisPower = 2f;
            if (invertedTargetGForceY > 0)
            {
                invertedTargetGForceY = (float)Math.Pow(invertedTargetGForceY, emphasisPower);
            }
            else if (invertedTargetGForceY < 0) 
            {
                invertedTargetGForceY = (float)Math.Pow(invertedTargetGForceY, emphasisPower);
                invertedTargetGForceY *= -1;
            }

            // Speeding up pushes the target back toward _maxOffsetY, and braking pulls it toward
            // _minOffsetY. With the Load example, 0.25 × (-7.3 + 3.9) = -0.85 turns -4.6 into
            // -5.45, while braking at -0.25 gives -3.75, which is clamped to -3.9. The more
            // negative bound is passed first.
            float currentY = HelperFunctions.Clamp(_offsetY + invertedTargetGForceY * (_maxOffsetY - _minOffsetY), _maxOffsetY, _minOffsetY);

            float totalSpeedY = transitionSpeedY;
            float transitionSpeedYValue = deltaTime * totalSpeedY;
            transitionSpeedYValue = HelperFunctions.Clamp(transitionSpeedYValue, 0f, 1f);
            transitionSpeedYValue = HelperFunctions.CubicEaseInOut(transitionSpeedYValue);
            // Proportional term
            float errorY = currentY - offY;
            integralY += errorY;
            float derivativeY = errorY - previousErrorY;
            float outputY = KpY * errorY + KiY * integralY + KdY * derivativeY;

            // Same scheme as X: the PID output becomes the third control point, and the history
            // supplies the two outer ones.
            offY = HelperFunctions.CatmullRom(GetPreviousOffY(), offY, offY + outputY, GetNextOffY(), transitionSpeedYValue);
            previousErrorY = errorY;
            AddToBufferY(offY);

            // Z
            float totalSpeedZ = deltaTime * transitionSpeedZ;
            // Above speed 1, the target is the upper height minus the vertical g, so upward
            // acceleration lowers the camera. At or below 1, the target starts from the field
            // minOffsetZ (0.4), and the clamp lifts it to _minOffsetZ - 0.1 whenever that is
            // higher: sizeZ 0.7 gives 1.0.
            if (veh.Speed > 1f) { targetOffSetZ = _maxOffsetZ - targetGForceZ; targetOffSetZ = HelperFunctions.Clamp(targetOffSetZ, _minOffsetZ - 0.1f, _maxOffsetZ + 0.1f); }
            else if (veh.Speed <= 1f)
            {
                targetOffSetZ = minOffsetZ - targetGForceZ; targetOffSetZ = HelperFunctions.Clamp(targetOffSetZ, _minOffsetZ - 0.1f, _maxOffsetZ + 0.1f);
            }
            // Z's eased blend factor uses deltaTime × 8. Its integral gain of 0.5 is fifty times
            // that of X and Y.
            totalSpeedZ = HelperFunctions.Clamp(totalSpeedZ, 0f, 1f);
            totalSpeedZ = HelperFunctions.CubicEaseInOut(totalSpeedZ);
            // Proportional term
            float errorZ = targetOffSetZ - offZ;
            integralZ += errorZ;
            float derivativeZ = errorZ - previousErrorZ;
            float outputZ = KpZ * errorZ + KiZ * integralZ + KdZ * derivativeZ;

            
            offZ = HelperFunctions.CatmullRom(GetPreviousOffZ(), offZ, offZ + outputZ, GetNextOffZ(), totalSpeedZ);
            previousErrorZ = errorZ;
            AddToBufferZ(offZ);

            float minMaxOy = _maxOffsetY - _minOffsetY;
            // Maps offY linearly onto pitch: at _minOffsetY the pitch is -15 degrees, and it grows
            // as the camera drops back. The clamp below keeps the pitch within -15..0.
            rotX = minRotationXBraking + (offY - _minOffsetY) * ((1 - minRotationXBraking) / minMaxOy);
            // The averaged bone rotation adds its X to pitch and its Y to roll, and the player's
            // heading is added to the offset-based yaw.
            Vector3 angleVector = SmootheRotation(Function.Call<Vector3>(Hash.GET_ENTITY_BONE_ROTATION, veh, bone));
            rotX += angleVector.X;
            rollAngle += angleVector.Y;
            rotZ += player.Heading;

            // Pitch is clamped after the bone pitch is added, so slopes cannot take it outside
            // -15..0.
            rotX = HelperFunctions.Clamp(rotX, minRotationXBraking, maxRotationX);

            Vector3 currentRotation = new Vector3(rotX, rollAngle, rotZ);
            // Each axis moves halfway from the camera's current rotation to the target every
            // frame, regardless of deltaTime.
            float lerpTimeAngle = 0.5f;
            Vector3 rotation = new Vector3(
            HelperFunctions.LerpAngle(cam.Rotation.X, currentRotation.X, lerpTimeAngle),
            HelperFunctions.LerpAngle(cam.Rotation.Y, currentRotation.Y, lerpTimeAngle),
            HelperFunctions.LerpAngle(cam.Rotation.Z, currentRotation.Z, lerpTimeAngle)
            );

            // Offsets are applied relative to the vehicle, and the rotation is set separately
            // right after.
            Function.Call(Hash.ATTACH_CAM_TO_ENTITY, cam, veh, offX, offY, offZ, true);
            cam.Rotation = rotation;


            if (frameSkipCounter <= 5)
            { frameSkipCounter += 1; }
        }

        // Reset the vehicle chase cam
        public static void Reset()
        {
            // Hands rendering back to the game camera and destroys every script camera, then
            // zeroes the timecycle modifier strength and shows the radar. Offsets, buffers and PID
            // sums stay for the next Set.
            World.RenderingCamera = null;
            World.DestroyAllCameras();
            Function.Call(Hash.SET_TIMECYCLE_MODIFIER_STRENGTH, 0f);

            isSet = false;
            Function.Call(Hash.DISPLAY_RADAR, true);
        }


        /// <summary>
        /// Writes the newest rotation over the oldest slot and returns the component-wise mean of
        /// all 50 slots. Unfilled slots count as zero, so a first pitch of 5 returns 0.1.
        /// </summary>
        private static Vector3 SmootheRotation(Vector3 currentRotation)
        {
            rotationBuffer[rotationBufferIndex] = currentRotation;
            rotationBufferIndex = (rotationBufferIndex + 1) % rotationBufferSize;

            Vector3 sumRotation = Vector3.Zero;
            for (int i = 0; i < rotationBufferSize; i++)
            {
                sumRotation += rotationBuffer[i];
            }

            sumRotation /= rotationBufferSize;
            return sumRotation;
        }

        private static float SmootheLateralAcceleration(float deltaSpeedX)
        {
            // Values under 0.01 in magnitude are stored as 0, so tiny sideways noise adds nothing;
            // the Y and Z versions below have no such cut.
            if (Math.Abs(deltaSpeedX) < 0.01f) { deltaSpeedX = 0; }
            // Store the current speed differential in the buffer
            
            speedBufferX[speedBufferIndexX] = deltaSpeedX;
            speedBufferIndexX = (speedBufferIndexX + 1) % speedBufferSizeX;

            // Calculate the average speed differential over the buffer
            float sumSpeed = 0f;
            for (int i = 0; i < speedBufferSizeX; i++)
            {
                sumSpeed += speedBufferX[i];
            }

            sumSpeed /= speedBufferSizeX;
            return sumSpeed;
        }
        private static float SmootheLongitudinalAcceleration(float deltaSpeedY)
        {

            // Store the current speed differential in the buffer
            speedBufferY[speedBufferIndexY] = deltaSpeedY;
            speedBufferIndexY = (speedBufferIndexY + 1) % speedBufferSizeY;

            // Calculate the average speed differential over the buffer
            float sumSpeed = 0f;
            for (int i = 0; i < speedBufferSizeY; i++)
            {
                sumSpeed += speedBufferY[i];
            }

            sumSpeed /= speedBufferSizeY;
            return sumSpeed;
        }
        private static float SmootheVerticalAcceleration(float deltaSpeedZ)
        {

            // Store the current speed differential in the buffer
            speedBufferZ[speedBufferIndexZ] = deltaSpeedZ;
            speedBufferIndexZ = (speedBufferIndexZ + 1) % speedBufferSizeZ;

            // Calculate the average speed differential over the buffer
            float sumSpeed = 0f;
            for (int i = 0; i < speedBufferSizeZ; i++)
            {
                sumSpeed += speedBufferZ[i];
            }

            sumSpeed /= speedBufferSizeZ;
            return sumSpeed;
        }
        /// <summary>
        /// Mean of the last 20 lateral g values. SmootheGForceY and SmootheGForceZ repeat this for
        /// their own axes with their own buffers.
        /// </summary>
        private static float SmootheGForceX(float currentGForce)
        {

            // Store the current gforce in the buffer
            GForceBufferX[GForceBufferIndexX] = currentGForce;
            GForceBufferIndexX = (GForceBufferIndexX + 1) % GForceBufferSizeX;

            // Calculate the average speed differential over the buffer
            float sumGForce = 0f;
            for (int i = 0; i < GForceBufferSizeX; i++)
            {
                sumGForce += GForceBufferX[i];
            }
            sumGForce /= GForceBufferSizeX;
            return sumGForce;
        }
        private static float SmootheGForceY(float currentGForce)
        {

            // Store the current gforce in the buffer
            GForceBufferY[GForceBufferIndexY] = currentGForce;
            GForceBufferIndexY = (GForceBufferIndexY + 1) % GForceBufferSizeY;

            // Calculate the average speed differential over the buffer
            float sumGForce = 0f;
            for (int i = 0; i < GForceBufferSizeY; i++)
            {
                sumGForce += GForceBufferY[i];
            }
            sumGForce /= GForceBufferSizeY;
            return sumGForce;
        }

        private static float SmootheGForceZ(float currentGForce)
        {

            // Store the current gforce in the buffer
            GForceBufferZ[GForceBufferIndexZ] = currentGForce;
            GForceBufferIndexZ = (GForceBufferIndexZ + 1) % GForceBufferSizeZ;

            // Calculate the average speed differential over the buffer
            float sumGForce = 0f;
            for (int i = 0; i < GForceBufferSizeZ; i++)
            {
                sumGForce += GForceBufferZ[i];
            }
            sumGForce /= GForceBufferSizeZ;
            return sumGForce;
        }

        /// <summary>
        /// Mean of the last 50 steering values. The index wraps with modulo, so the buffer size
        /// must stay above zero.
        /// </summary>
        private static float SmootheDeltaSteeringAngle(float currentDeltaAngle)
        {
            // Store the current angle in the buffer
            steeringBuffer[steeringBufferIndex] = currentDeltaAngle;
            steeringBufferIndex = (steeringBufferIndex + 1) % steeringBufferSize;

            // Calculate the average angle over the buffer
            float sumAngle = 0f;
            for (int i = 0; i < steeringBufferSize; i++)
            {
                sumAngle += steeringBuffer[i];
            }

            sumAngle /= steeringBufferSize;
            return sumAngle;
        }


        // BufferX
        private static void AddToBufferX(float value)
        {
            // Appends the newest offset; once the count passes MaxBufferSizeX, the entry at index
            // 0 is removed, so the list holds at most 100. The Y and Z versions below work the
            // same way.
            offXHistory.Add(value);
            if (offXHistory.Count > MaxBufferSizeX)
            {
                offXHistory.RemoveAt(0);
            }
        }

        // BufferY
        private static void AddToBufferY(float value)
        {
            offYHistory.Add(value);
            if (offYHistory.Count > MaxBufferSizeY)
            {
                offYHistory.RemoveAt(0);
            }
        }

        // BufferZ
        private static void AddToBufferZ(float value)
        {
            offZHistory.Add(value);
            if (offZHistory.Count > MaxBufferSizeZ)
            {
                offZHistory.RemoveAt(0);
            }
        }

        /// <summary>
        /// Second-newest history entry, the curve point before offX. With fewer than two entries
        /// the current offX is returned.
        /// </summary>
        private static float GetPreviousOffX()
        {
            if (offXHistory.Count >= 2)
            {
                return offXHistory[offXHistory.Count - 2];
            }
            else
            {
                return offX;
            }
        }

        /// <summary>
        /// Newest history entry, the curve point after offX + output. With fewer than two entries
        /// the current offX is returned.
        /// </summary>
        private static float GetNextOffX()
        {
            if (offXHistory.Count >= 2)
            {
                return offXHistory[offXHistory.Count - 1];
            }
            else
            {
                return offX;
            }
        }

        /// <summary>
        /// The Y and Z lookups below follow the same two-entry rule as X.
        /// </summary>
        private static float GetPreviousOffY()
        {
            if (offYHistory.Count >= 2)
            {
                return offYHistory[offYHistory.Count - 2];
            }
            else
            {
                return offY;
            }
        }

        private static float GetNextOffY()
        {
            if (offYHistory.Count >= 2)
            {
                return offYHistory[offYHistory.Count - 1];
            }
            else
            {
                return offY;
            }
        }

        private static float GetPreviousOffZ()
        {
            if (offZHistory.Count >= 2)
            {
                return offZHistory[offZHistory.Count - 2];
            }
            else
            {
                return offZ;
            }
        }

        private static float GetNextOffZ()
        {
            if (offZHistory.Count >= 2)
            {
                return offZHistory[offZHistory.Count - 1];
            }
            else
            {
                return offZ;
            }
        }
    }
}
