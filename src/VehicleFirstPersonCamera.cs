/*
 * Drives a scripted first-person camera inside the player's vehicle, with all state held in static
 * fields shared across calls. Set calls Load and then creates the camera, Update runs once per
 * frame, and Reset tears it down. Load turns global and per-vehicle settings into the underscored
 * limits the frame code reads, and Update calls it again whenever the vehicle's display name
 * changes. The default path turns the frame-to-frame velocity change into smoothed g-forces. These
 * drive the field of view and target offsets, which three PID loops and a Catmull-Rom blend follow
 * before Attach places the camera on a ped bone.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Eventing.Reader;
using System.Runtime.ExceptionServices;
using GTA;
using GTA.Math;
using GTA.Native;
using GTA.UI;

namespace ViewPointV
{
    /// <summary>
    /// Everything here is static, so only one camera state exists at a time. Update and Set read
    /// the player's current vehicle without checking it, so they expect the player to be in a
    /// vehicle.
    /// </summary>
    class VehicleFirstPersonCamera : Script
    {
        /// <summary>
        /// Set makes this true and Reset makes it false.
        /// </summary>
        public static bool isSet = false;
        /// <summary>
        /// Current camera offsets, fed back into the PID loops each frame and passed to Attach.
        /// UpdateLookBack also lerps offX and offY toward its own targets.
        /// </summary>
        public static float offX = 0f;
        public static float offY = 0f;
        private static float offZ = 0f;
        /// <summary>
        /// Velocity from the previous frame. Vector3.Zero marks "no previous sample", so the first
        /// default-camera frame after Set or look-back reports zero acceleration instead of a jump
        /// from zero.
        /// </summary>
        private static Vector3 oldVelocityVector = Vector3.Zero;

        /// <summary>
        /// Recent offsets, capped at 100 entries with the oldest dropped first. Only the last two
        /// entries are read, as Catmull-Rom control points.
        /// </summary>
        static List<float> offXHistory = new List<float>();
        static List<float> offYHistory = new List<float>();
        static List<float> offZHistory = new List<float>();
        static int MaxBufferSizeX = 100;
        static int MaxBufferSizeY = 100;
        static int MaxBufferSizeZ = 100;
        /// <summary>
        /// Cycles 0 through 6 in UpdateDefaultCam.
        /// </summary>
        static int frameSkipCounter = 0;
        static int soundTimer = 0;
        /// <summary>
        /// Remembers that the engine-stop shake was played, so each shake fires once per stop or
        /// start and not every frame.
        /// </summary>
        static bool engineStopped = false;
        /// <summary>
        /// Counts consecutive calls to ResetFreeLook with no look input. Once it passes
        /// recenterDelay, yaw is clamped back toward the front.
        /// </summary>
        static int recenterTimer = 0;
        static int recenterDelay = 200;

        //axis x pid
        static float KpX = 15;
        /// <summary>
        /// PID gains per axis. UpdateDefaultCam doesn't scale error, integral or derivative by
        /// deltaTime, so their effect depends on frame rate.
        /// </summary>
        static float KiX = 2f;
        static float KdX = 10;
        //axis y pid
        static float KpY = 15;
        static float KiY = 3f;
        static float KdY = 5;
        //axis z pid
        static float KpZ = 10;
        static float KiZ = 11;
        static float KdZ = 5;
        //integral part pid
        static float integralX = 0.0f;
        /// <summary>
        /// PID state per axis. Neither Set nor Reset clears it, so a new camera starts with the
        /// integral left from the last one.
        /// </summary>
        static float previousErrorX = 0.0f;
        static float integralY = 0.0f;
        static float previousErrorY = 0.0f;
        static float integralZ = 0.0f;
        static float previousErrorZ = 0.0f;

        // Buffer for smooth speed

        // Y moving average array
        static int speedBufferSizeY = 3;
        /// <summary>
        /// Ring buffers for moving averages. Each array starts zeroed, so a new value is diluted
        /// until the buffer fills: with size 3, a first sample of 3 averages to 1.
        /// </summary>
        static float[] speedBufferY = new float[speedBufferSizeY];
        static int speedBufferIndexY = 0;

        // X moving average array
        static int speedBufferSizeX = 4;
        static float[] speedBufferX = new float[speedBufferSizeX];
        static int speedBufferIndexX = 0;

        // Z moving average array
        static int speedBufferSizeZ = 3;
        static float[] speedBufferZ = new float[speedBufferSizeZ];
        static int speedBufferIndexZ = 0;

        // Buffer for smooth GForce

        // X moving average array
        static int GForceBufferSizeX = 3;
        static float[] GForceBufferX = new float[GForceBufferSizeX];
        static int GForceBufferIndexX = 0;

        // Y moving average array
        static int GForceBufferSizeY = 4;
        static float[] GForceBufferY = new float[GForceBufferSizeY];
        static int GForceBufferIndexY = 0;

        // Z moving average array
        static int GForceBufferSizeZ = 1;
        /// <summary>
        /// Size 1, so SmootheGForceZ returns its input unchanged.
        /// </summary>
        static float[] GForceBufferZ = new float[GForceBufferSizeZ];
        static int GForceBufferIndexZ = 0;

        //Rotation array
        static int rotationBufferSize = 50;
        /// <summary>
        /// Holds the driver-seat bone rotation for the last 50 frames, averaged component by
        /// component in SmootheRotation.
        /// </summary>
        static Vector3[] rotationBuffer = new Vector3[rotationBufferSize];
        static int rotationBufferIndex = 0;

        //FOV
        static float minFOV = 60;
        static float currentFOV = 60;
        static float maxFOV = 70;
        /// <summary>
        /// Vehicle speed at which the speed part of the target FOV reaches _maxFOV.
        /// </summary>
        static float maxSpeedFOV = 50;
        static float FOVTransitionSpeed = 5f;

        //offset X
        static float transitionSpeedX = 10;
        /// <summary>
        /// Bound on the lateral target offset. Load copies it into _maxOffsetX, which also scales
        /// the roll and yaw angles.
        /// </summary>
        static float maxOffsetX = 0.05f;

        //offset Y
        static float rotX = 0f;
        /// <summary>
        /// Pitch from the Y offset runs from minRotationXBraking up to 5 before clamping to these
        /// bounds. UpdateLookBack reuses the last value.
        /// </summary>
        static float maxRotationX = 30f;
        static float minRotationXBraking = -20f;

        //offset Y
        static float transitionSpeedY = 10;
        /// <summary>
        /// Offsets are negative and maxOffsetY is the most negative, so clamps take the max value
        /// as the lower bound and the min value as the upper bound.
        /// </summary>
        static float minOffsetY = -0.05f;
        static float offsetY = -0.12f;
        static float maxOffsetY = -0.16f;
        static float maxRotationY = -5f;

        //offset Z
        static float transitionSpeedZ = 10;
        /// <summary>
        /// Base for _minOffsetZ; the per-frame code uses _maxOffsetZ instead.
        /// </summary>
        static float offsetZ = 0.6f;
        static float rotZ = 0f;
        static float maxRotationZ = 10f;
        static float maxOffsetZ = 0.7f;

        //Settings
        public static bool lookBack = false;
        /// <summary>
        /// Not read from settings, so the reticle always shows while the ped is aiming.
        /// </summary>
        static bool reticle = true;

        static bool invertX = false;
        static bool fovToggle = false;
        static bool overlay = false;
        static bool cameraEffect = false;

        /// <summary>
        /// Effective limits computed by Load from the base values above plus user settings. The
        /// per-frame code reads these, not the bases.
        /// </summary>
        static float _maxFOV = 0f;

        static float _maxOffsetX = 0f;
        static float _offsetY = 0f;
        static float _maxOffsetY = 0f;
        static float _minOffsetY = 0f;
        static float _minOffsetZ = 0f;
        static float _maxOffsetZ = 0f;

        static float _maxRotationZ = 0f;

        /// <summary>
        /// Scale applied to raw acceleration before any smoothing. It is 0.2 with default settings.
        /// </summary>
        static float GForceMult = 1f;

        static string overlayText;
        /// <summary>
        /// Display name of the vehicle last loaded. It starts null, so the first Update after Set
        /// loads a second time.
        /// </summary>
        private static string oldVehicle;
        private static bool radar = false;
        private static bool stabilizer = false;

        /// <summary>
        /// Every numeric setting has a neutral default that is subtracted before use, so default
        /// values leave the base constants unchanged. Global and per-vehicle values are added
        /// together.
        /// </summary>
        public static void Load()
        {
            // The menus call this on foot too, where nothing is read; Set loads again in the next
            // vehicle.
            if (Game.Player.Character.CurrentVehicle == null) { return; }
            String currentVehicle = Game.Player.Character.CurrentVehicle.DisplayName;
            radar = CameraManager.VehicleFirstPersonCameraSettings.GetValue("GLOBAL", "radar", true);
            invertX = CameraManager.VehicleFirstPersonCameraSettings.GetValue("GLOBAL", "invertX", false);
            fovToggle = CameraManager.VehicleFirstPersonCameraSettings.GetValue("GLOBAL", "dynamicFOV", true);
            overlay = CameraManager.VehicleFirstPersonCameraSettings.GetValue("GLOBAL", "overlay", false);
            cameraEffect = CameraManager.VehicleFirstPersonCameraSettings.GetValue("GLOBAL", "cameraEffect", false);
            stabilizer = CameraManager.VehicleFirstPersonCameraSettings.GetValue("GLOBAL", "stabilizer", true);

            float maxFOV_Global = CameraManager.VehicleFirstPersonCameraSettings.GetValue("GLOBAL", "maxFOV", 0);
            _maxFOV = maxFOV + maxFOV_Global;

            _maxOffsetX = maxOffsetX;

            // With the default 30 both terms become 0, leaving _offsetY -0.12, _maxOffsetY -0.16
            // and _minOffsetY -0.05. A global 40.5 gives (40.5-30)/10.5 = 1.0, which is added to
            // all three.
            float offsetY_Global = CameraManager.VehicleFirstPersonCameraSettings.GetValue("GLOBAL", "offsetY", 30);
            float offsetY_Vehicle = CameraManager.VehicleFirstPersonCameraSettings.GetValue(currentVehicle, "offsetY", 30);
            offsetY_Global -= 30f;
            offsetY_Vehicle -= 30f;
            offsetY_Global /= 10.5f;
            offsetY_Vehicle /= 10.5f;

            _offsetY = offsetY + offsetY_Global + offsetY_Vehicle;
            _maxOffsetY = maxOffsetY + offsetY_Global + offsetY_Vehicle;
            _minOffsetY = minOffsetY + offsetY_Global + offsetY_Vehicle;

            float offsetZ_Global = CameraManager.VehicleFirstPersonCameraSettings.GetValue("GLOBAL", "offsetZ", 40);
            float offsetZ_Vehicle = CameraManager.VehicleFirstPersonCameraSettings.GetValue(currentVehicle, "offsetZ", 40);
            offsetZ_Global -= 40f;
            offsetZ_Vehicle -= 40f;
            // Attach uses a different bone when the stabilizer is off, and both Z terms drop by 30
            // more. With defaults each becomes -60/10.5 = -5.714, so the sum over 10 is -1.143,
            // giving _maxOffsetZ 0.7-1.143 = -0.443.
            if (stabilizer == false)
            {
                offsetZ_Global -= 30;
                offsetZ_Vehicle -= 30;
            }
            offsetZ_Global /= 10.5f;
            offsetZ_Vehicle /= 10.5f;
            // The extra division by 10 means each 10.5-step of a setting moves the Z offsets by
            // 0.1.
            _minOffsetZ = offsetZ + (offsetZ_Global + offsetZ_Vehicle) / 10;
            _maxOffsetZ = maxOffsetZ + (offsetZ_Global + offsetZ_Vehicle) / 10;

            float maxRotationZValue_Global = CameraManager.VehicleFirstPersonCameraSettings.GetValue("GLOBAL", "maxRotationZ", 40);
            float maxRotationZValue_Vehicle = CameraManager.VehicleFirstPersonCameraSettings.GetValue(currentVehicle, "maxRotationZ", 40);
            maxRotationZValue_Global -= 40f;
            maxRotationZValue_Vehicle -= 40f;
            // With both settings at 40, _maxRotationZ stays 10.
            _maxRotationZ = maxRotationZ + maxRotationZValue_Global + maxRotationZValue_Vehicle;

            // Defaults give 1 * 1 * 0.2 = 0.2. A global 20 with the vehicle at 10 gives 0.4.
            float GForceMultValue_Global = CameraManager.VehicleFirstPersonCameraSettings.GetValue("GLOBAL", "gForceMult", 10) / 10.0f;
            float GForceMultValue_Vehicle = CameraManager.VehicleFirstPersonCameraSettings.GetValue(currentVehicle, "gForceMult", 10) / 10.0f;
            GForceMult = GForceMultValue_Global * GForceMultValue_Vehicle * 0.2f;
            overlayText = CameraManager.OverlaySettings.GetValue<string>("TEXT", "vehFpCamera", "AXON BODY 3 X071088133");
            // Writes the text back and saves, so the key is present in the overlay settings after
            // the first load.
            CameraManager.OverlaySettings.SetValue("TEXT", "vehFpCamera", overlayText);
            CameraManager.OverlaySettings.Save();

        }

        /// <summary>
        /// Must run every frame while the camera is active, since several natives below only last
        /// one frame.
        /// </summary>
        public static void Update(float deltaTime)
        {
            Ped ped = Game.Player.Character;
            Vehicle vehicle = ped.CurrentVehicle;
            if(vehicle.DisplayName != oldVehicle)
            {
                Load();
                oldVehicle = vehicle.DisplayName;
            }
            // Plays the stop shake once when the engine goes from running to off. Plays the start
            // shake once when it begins starting after a stop.
            if (vehicle.IsEngineRunning == true)
            {
                engineStopped = false;
            } else if (engineStopped == true)
            {
                if (vehicle.IsEngineStarting)
                {
                    Function.Call(Hash.SHAKE_CAM, CameraManager.cam, "GUNRUNNING_ENGINE_START_SHAKE", 0.6f);
                    engineStopped = false;
                }
            } else if (engineStopped == false)
            {
                if(!vehicle.IsEngineStarting && !vehicle.IsEngineRunning)
                {
                    Function.Call(Hash.SHAKE_CAM, CameraManager.cam, "GUNRUNNING_ENGINE_STOP_SHAKE", 0.4f);
                    engineStopped = true;
                }
            }

            // These per-frame calls lapse unless repeated, so Update issues them every frame.
            Function.Call(Hash.SET_SCRIPTED_CAMERA_IS_FIRST_PERSON_THIS_FRAME, true);
            Function.Call(Hash.SET_CAM_IS_INSIDE_VEHICLE, CameraManager.cam, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 79, true);

            if (overlay)
            {
                Overlay.DrawOverlay(overlayText);
            }

            if (radar == true)
            {
                Function.Call(Hash.DISPLAY_RADAR, true);
            }
            else if (radar == false)
            {
                Function.Call(Hash.DISPLAY_RADAR, false);
            }


            if (reticle && ped.IsAiming)
            {
                Overlay.DrawReticle();
            }
            // Timecycle strength is set every frame, so turning the setting off takes effect on
            // the next frame.
            if (cameraEffect)
            {
                Function.Call(Hash.SET_TIMECYCLE_MODIFIER, "helicamfirst");
                Function.Call(Hash.SET_TIMECYCLE_MODIFIER_STRENGTH, 0.7f);
            }
            else
            {
                Function.Call(Hash.SET_TIMECYCLE_MODIFIER_STRENGTH, 0f);
            }

            // Look-back and the default camera attach to different things, a vehicle bone and a
            // ped bone, so only one runs per frame.
            if (VehicleFirstPersonCamera.lookBack == true)
            {
                UpdateLookBack(deltaTime);
            }
            else
            {
                UpdateDefaultCam(deltaTime);
            }



        }
        /// <summary>
        /// Load must run before the offsets are reset, because they read _offsetY and _maxOffsetZ.
        /// The position given here only holds until the first Update attaches the camera.
        /// </summary>
        public static void Set()
        {
            Ped ped = Game.Player.Character;
            Vehicle vehicle = ped.CurrentVehicle;
            int driverSeat = Function.Call<int>(Hash.GET_ENTITY_BONE_INDEX_BY_NAME, vehicle, "seat_dside_f");

            Load();
            HelperFunctions.HideHeadAndProps();

            offX = 0f;
            offY = _offsetY;
            offZ = _maxOffsetZ;
            oldVelocityVector = Vector3.Zero;

            // Zeroes the gameplay camera's relative heading and pitch, which UpdateDefaultCam adds
            // to the camera rotation each frame.
            GameplayCamera.RelativeHeading = 0;
            GameplayCamera.RelativePitch = 0;
            Vector3 pedpos = Function.Call<Vector3>(Hash.GET_WORLD_POSITION_OF_ENTITY_BONE, vehicle, driverSeat);
            // Adds the offsets along world axes, not the vehicle's.
            pedpos.Y += _offsetY;
            pedpos.Z += _maxOffsetZ;

            Vector3 vehrot = Function.Call<Vector3>(Hash.GET_ENTITY_BONE_ROTATION, vehicle, driverSeat);

            CameraManager.cam = World.CreateCamera(pedpos, vehrot, minFOV);
            // Keeps this scripted camera from affecting aiming.
            Function.Call(Hash.SET_CAM_AFFECTS_AIMING, CameraManager.cam, false);
            CameraManager.cam.NearClip = 0.01f;
            CameraManager.cam.FarClip = 1000f;

            World.RenderingCamera = CameraManager.cam;
            isSet = true;

        }

        /// <summary>
        /// The locals shadow the static fields of the same names. Each frame moves the statics
        /// halfway to these targets without deltaTime: offX goes 0, 0.2, 0.3, 0.35 toward 0.4.
        /// </summary>
        private static void UpdateLookBack(float deltaTime)
        {
            Vehicle vehicle = Game.Player.Character.CurrentVehicle;
            int driverSeat = Function.Call<int>(Hash.GET_ENTITY_BONE_INDEX_BY_NAME, vehicle, "seat_dside_f");

            float rotY = 0f;
            float offX = 0.4f;
            float offY = -0.4f;
            float rotZ = -180f;

            // Cleared so the first default frame after looking back reports no acceleration.
            oldVelocityVector = Vector3.Zero;

            VehicleFirstPersonCamera.offX = HelperFunctions.Lerp(VehicleFirstPersonCamera.offX, offX, 0.5f);
            VehicleFirstPersonCamera.offY = HelperFunctions.Lerp(VehicleFirstPersonCamera.offY, offY, 0.5f);
            VehicleFirstPersonCamera.rotZ = HelperFunctions.Lerp(VehicleFirstPersonCamera.rotZ, rotZ, 0.5f);

            // rotX and offZ keep whatever values the default camera last left in them.
            Function.Call(Hash.ATTACH_CAM_TO_VEHICLE_BONE, CameraManager.cam, vehicle, driverSeat, true, rotX, rotY, VehicleFirstPersonCamera.rotZ, VehicleFirstPersonCamera.offX, VehicleFirstPersonCamera.offY, VehicleFirstPersonCamera.offZ, true);
        }

        /// <summary>
        /// The default camera runs once per frame. Steps are: free-look limits, acceleration to
        /// g-force, FOV, X, Y and Z offsets through PID and Catmull-Rom, then pitch and a 10% angle
        /// blend before Attach.
        /// </summary>
        private static void UpdateDefaultCam(float deltaTime)
        {
            Ped ped = Game.Player.Character;
            Vehicle vehicle = ped.CurrentVehicle;
            int driverSeat = Function.Call<int>(Hash.GET_ENTITY_BONE_INDEX_BY_NAME, vehicle, "seat_dside_f");

            Function.Call(Hash.SET_CAM_INHERIT_ROLL_VEHICLE, CameraManager.cam, true);
            Function.Call(Hash.SET_CAR_HIGH_SPEED_BUMP_SEVERITY_MULTIPLIER, 0f);

            //Camera Settings
            if (ResetFreeLook())
            {
                // After more than 200 idle frames, yaw is squeezed to ±5, pulling the view back to
                // the front.
                GameplayCamera.ClampYaw(-5, 5);
            }
            else
            {
                GameplayCamera.ClampYaw(-120, 120);
                // Downward pitch limit tightens as the head turns: a heading of 90 gives abs 30,
                // so pitch may go down only to -20 and not -50.
                float abs = Math.Abs(GameplayCamera.RelativeHeading / 3);
                GameplayCamera.ClampPitch(-50 + abs, 20);
            }

            //G force calculation
            Vector3 velocityVector = Function.Call<Vector3>(Hash.GET_ENTITY_SPEED_VECTOR, vehicle, true);

            // Acceleration per axis in units per second squared, from the change in the entity
            // speed vector read with the relative flag.
            Vector3 currentDeltaSpeed = (velocityVector - oldVelocityVector) / deltaTime;
            if (oldVelocityVector == Vector3.Zero)
            {
                currentDeltaSpeed = Vector3.Zero;
            }
            oldVelocityVector = velocityVector;
            // Scaling happens before the moving averages, so the dead zone in
            // SmootheLongitudinalAcceleration applies to the scaled value.
            currentDeltaSpeed *= GForceMult;

            // Each axis is smoothed twice: a moving average of acceleration here, then a moving
            // average of g-force below.
            currentDeltaSpeed.Y = SmootheLongitudinalAcceleration(currentDeltaSpeed.Y);
            currentDeltaSpeed.X = SmootheLateralAcceleration(currentDeltaSpeed.X);
            currentDeltaSpeed.Z = SmootheVerticalAcceleration(currentDeltaSpeed.Z);
            float gravityAcceleration = 9.81f;
            float longitudinalGForce = currentDeltaSpeed.Y / gravityAcceleration;

            //gforce smoother
            float longitudinalSmoothingFactor = 0.1f;
            float lateralSmoothingFactor = 0.1f;
            float verticalSmoothingFactor = 0.1f;


            //stabilization mods by GForce
            float gForceY = SmootheGForceY(longitudinalGForce);
            // The blend weight is 1 - 0.1^deltaTime, about 0.038 at 60 fps and 0.9 at one-second
            // frames. The result therefore stays mostly the averaged g and leans to the raw value
            // only on long frames.
            gForceY = HelperFunctions.Lerp(gForceY, longitudinalGForce, 1f - (float)Math.Pow(longitudinalSmoothingFactor, deltaTime));
            gForceY = HelperFunctions.Clamp(gForceY, -1f, 1f);

            float lateralGForce = currentDeltaSpeed.X / gravityAcceleration;
            float gForceX = HelperFunctions.Clamp(HelperFunctions.Lerp(SmootheGForceX(lateralGForce), lateralGForce, 1f - (float)Math.Pow(lateralSmoothingFactor, deltaTime)), -1f, 1f);

            float verticalGForce = currentDeltaSpeed.Z / gravityAcceleration;
            float gForceZ = SmootheGForceZ(verticalGForce);
            gForceZ = HelperFunctions.Lerp(gForceZ, verticalGForce, 1f - (float)Math.Pow(verticalSmoothingFactor, deltaTime));
            gForceZ = HelperFunctions.Clamp(gForceZ, -1f, 1f);

            //FOV
            if (fovToggle)
            {
                float minAcceleration = 0f;
                float maxAcceleration = 1f;
                float speedMinFOVMultiplier = 0f;
                float speedMaxFOVMultiplier = 3f;

                // Example with defaults: speed 25 maps to 65 on 60..70. A longitudinal g of 0.5
                // adds 1.5, giving 66.5, approached by deltaTime*5 per frame and clamped to
                // [minFOV, _maxFOV].
                float targetFOV = HelperFunctions.Remap(vehicle.Speed, 0f, maxSpeedFOV, minFOV, _maxFOV);

                float fovChange = HelperFunctions.Remap(longitudinalGForce, minAcceleration, maxAcceleration, speedMinFOVMultiplier, speedMaxFOVMultiplier);
                targetFOV += fovChange;

                currentFOV = HelperFunctions.Lerp(currentFOV, targetFOV, deltaTime * FOVTransitionSpeed);
                currentFOV = HelperFunctions.Clamp(currentFOV, minFOV, _maxFOV);

                CameraManager.cam.FieldOfView = currentFOV;
            }
            else
            {
                currentFOV = minFOV;
                CameraManager.cam.FieldOfView = currentFOV;
            }


            //X offset calculation
            float speedX = vehicle.Speed / 10f;
            speedX = HelperFunctions.Clamp(speedX, 1, 50f);

            float sideOffsetX = gForceX * _maxOffsetX / speedX;
            sideOffsetX = HelperFunctions.Clamp(sideOffsetX, -maxOffsetX, maxOffsetX);
            if (invertX)
            {
                sideOffsetX *= -1;
            }

            // The blend parameter is clamped to [0,1] so a long frame can't push it past the end
            // of the spline segment.
            float currentTransitionSpeed = deltaTime * transitionSpeedX;
            currentTransitionSpeed = HelperFunctions.Clamp(currentTransitionSpeed, 0f, 1f);
            currentTransitionSpeed = HelperFunctions.CubicEaseInOut(currentTransitionSpeed);

            //PID (X)
            float errorX = sideOffsetX - offX;
            integralX += errorX;
            float derivativeX = errorX - previousErrorX;
            float pidOutputX = (KpX * errorX) + (KiX * integralX) + (KdX * derivativeX);


            // The last history entry is the offX appended last frame, so the fourth control point
            // equals offX unless look-back changed it since. With fewer than two entries, both
            // outer points fall back to offX.
            offX = HelperFunctions.CatmullRom(GetPreviousOffX(), offX, offX + pidOutputX, GetNextOffX(), currentTransitionSpeed);
            previousErrorX = errorX;
            AddToBufferX(offX);





            //Z Rotation angle calculation at lateral acceleration
            rotZ = -offX * (_maxRotationZ / _maxOffsetX);

            //Y Rotation angle calculation at lateral acceleration
            float rotY = -offX * (maxRotationY / _maxOffsetX);

            //Y offset calculation
            float emphasisPower = 2.0f;
            // Only positive g is squared, which damps small values (0.5 becomes 0.25); negative g
            // stays linear.
            if (gForceY > 0)
                gForceY = (float)Math.Pow(gForceY, emphasisPower);

            // With defaults, gForceY -0.5 gives -0.12 + (-0.5)(-0.11) = -0.065, and +0.5 squared
            // to 0.25 gives -0.1475. The clamp keeps the result in [-0.16, -0.05].
            float offsetY = _offsetY + (gForceY * (_maxOffsetY - _minOffsetY));
            offsetY = HelperFunctions.Clamp(offsetY, _maxOffsetY, _minOffsetY);

            currentTransitionSpeed = deltaTime * transitionSpeedY;
            currentTransitionSpeed = HelperFunctions.Clamp(currentTransitionSpeed, 0f, 1f);
            currentTransitionSpeed = HelperFunctions.CubicEaseInOut(currentTransitionSpeed);

            //PID (Y)
            float errorY = offsetY - offY;
            integralY += errorY;
            float derivativeY = errorY - previousErrorY;
            float pidOutputY = (KpY * errorY) + (KiY * integralY) + (KdY * derivativeY);

            offY = HelperFunctions.CatmullRom(GetPreviousOffY(), offY, offY + pidOutputY, GetNextOffY(), currentTransitionSpeed);
            previousErrorY = errorY;
            AddToBufferY(offY);






            //Z Offset calculation
            float offsetZ = HelperFunctions.Clamp(_maxOffsetZ - gForceZ, _maxOffsetZ - 0.001f, _maxOffsetZ + 0.001f);

            currentTransitionSpeed = deltaTime * transitionSpeedZ;
            currentTransitionSpeed = HelperFunctions.Clamp(currentTransitionSpeed, 0f, 1f);
            currentTransitionSpeed = HelperFunctions.CubicEaseInOut(currentTransitionSpeed);

            //PID (Z)
            float errorZ = offsetZ - offZ;
            integralZ += errorZ;
            float derivativeZ = errorZ - previousErrorZ;
            float pidOutputZ = (KpZ * errorZ) + (KiZ * integralZ) + (KdZ * derivativeZ);

            offZ = HelperFunctions.CatmullRom(GetPreviousOffZ(), offZ, offZ + pidOutputZ, GetNextOffZ(), currentTransitionSpeed);
            previousErrorZ = errorZ;

            AddToBufferZ(offZ);




            //rotX calculation
            float footDistance = _minOffsetY - _maxOffsetY;
            float rotXY = (_minOffsetY - offY) / footDistance; //from 0 to 1
            rotX = minRotationXBraking + rotXY * (5f - minRotationXBraking);
            rotX = HelperFunctions.Clamp(rotX, minRotationXBraking, maxRotationX);

            // Only the pitch of the 50-frame average bone rotation is used.
            Vector3 smoothedRotation = SmootheRotation(Function.Call<Vector3>(Hash.GET_ENTITY_BONE_ROTATION, vehicle, driverSeat));
            rotX += GameplayCamera.RelativePitch + smoothedRotation.X;
            rotY += ped.Rotation.Y;
            rotZ += ped.Heading + GameplayCamera.RelativeHeading;
            Vector3 rot = new Vector3(rotX, rotY, rotZ);

            // Each component moves 10% of the way per frame toward its target angle, without
            // deltaTime scaling.
            float lerpFactor = 0.1f;
            Attach(new Vector3
            (
                HelperFunctions.LerpAngle(CameraManager.cam.Rotation.X, rot.X, lerpFactor),
                HelperFunctions.LerpAngle(CameraManager.cam.Rotation.Y, rot.Y, lerpFactor),
                HelperFunctions.LerpAngle(CameraManager.cam.Rotation.Z, rot.Z, lerpFactor)
            ));

            if (frameSkipCounter > 5)
            {
                frameSkipCounter = 0;
            }
            else
            {
                frameSkipCounter++;
            }



        }
        /// <summary>
        /// Offsets are applied relative to the chosen ped bone. The rotation is set after
        /// attaching, so it is the angle the camera shows this frame.
        /// </summary>
        private static void Attach(Vector3 smoothedRotation)
        {
            Ped ped = Game.Player.Character;

            int bone = 0;
            if(stabilizer == true)
            {
                 bone = 99;
            }
            else
            {
                bone = 31086;
            }
            Function.Call(Hash.ATTACH_CAM_TO_PED_BONE, CameraManager.cam, ped, bone, offX, offY, offZ, true);
            CameraManager.cam.Rotation = smoothedRotation;
        }

        /// <summary>
        /// Destroys every scripted camera, not just this one, and turns the radar back on. Callers
        /// must run Set again before Update, since isSet is cleared.
        /// </summary>
        public static void Reset()
        {
            HelperFunctions.RestoreHeadAndProps();
            World.RenderingCamera = null;
            World.DestroyAllCameras();

            if (cameraEffect)
            {
                Function.Call(Hash.SET_TIMECYCLE_MODIFIER_STRENGTH, 0f);
            }

            isSet = false;
            Function.Call(Hash.DISPLAY_RADAR, true);
        }
        /// <summary>
        /// Values under 0.01 in magnitude count as zero before averaging. This dead zone exists
        /// only on the longitudinal axis.
        /// </summary>
        private static float SmootheLongitudinalAcceleration(float deltaSpeedY)
        {
            if (Math.Abs(deltaSpeedY) < 0.01f)
            {
                deltaSpeedY = 0f;
            }
            speedBufferY[speedBufferIndexY] = deltaSpeedY;
            speedBufferIndexY = (speedBufferIndexY + 1) % speedBufferSizeY;

            float averageSpeedY = 0f;
            for (int i = 0; i < speedBufferSizeY; i++)
            {
                averageSpeedY += speedBufferY[i];
            }
            averageSpeedY /= speedBufferSizeY;
            return averageSpeedY;

        }
        /// <summary>
        /// Same ring-buffer average as the longitudinal one, over 4 slots and without a dead zone.
        /// </summary>
        private static float SmootheLateralAcceleration(float deltaSpeedX)
        {
            speedBufferX[speedBufferIndexX] = deltaSpeedX;
            speedBufferIndexX = (speedBufferIndexX + 1) % speedBufferSizeX;

            float averageSpeedX = 0f;
            for (int i = 0; i < speedBufferSizeX; i++)
            {
                averageSpeedX += speedBufferX[i];
            }
            averageSpeedX /= speedBufferSizeX;
            return averageSpeedX;

        }
        private static float SmootheVerticalAcceleration(float deltaSpeedZ)
        {
            speedBufferZ[speedBufferIndexZ] = deltaSpeedZ;
            speedBufferIndexZ = (speedBufferIndexZ + 1) % speedBufferSizeZ;

            float averageSpeedZ = 0f;
            for (int i = 0; i < speedBufferSizeZ; i++)
            {
                averageSpeedZ += speedBufferZ[i];
            }
            averageSpeedZ /= speedBufferSizeZ;
            return averageSpeedZ;

        }
        /// <summary>
        /// Averages g-force over the last 3 frames, zero-filled until the ring fills.
        /// </summary>
        private static float SmootheGForceX(float currentGForce)
        {
            GForceBufferX[GForceBufferIndexX] = currentGForce;
            GForceBufferIndexX = (GForceBufferIndexX + 1) % GForceBufferSizeX;

            float averageGForce = 0f;
            for (int i = 0; i < GForceBufferSizeX; i++)
            {
                averageGForce += GForceBufferX[i];
            }
            averageGForce /= GForceBufferSizeX;
            return averageGForce;

        }
        private static float SmootheGForceY(float currentGForce)
        {
            GForceBufferY[GForceBufferIndexY] = currentGForce;
            GForceBufferIndexY = (GForceBufferIndexY + 1) % GForceBufferSizeY;

            float averageGForce = 0f;
            for (int i = 0; i < GForceBufferSizeY; i++)
            {
                averageGForce += GForceBufferY[i];
            }
            averageGForce /= GForceBufferSizeY;
            return averageGForce;

        }
        private static float SmootheGForceZ(float currentGForce)
        {
            GForceBufferZ[GForceBufferIndexZ] = currentGForce;
            GForceBufferIndexZ = (GForceBufferIndexZ + 1) % GForceBufferSizeZ;

            float averageGForce = 0f;
            for (int i = 0; i < GForceBufferSizeZ; i++)
            {
                averageGForce += GForceBufferZ[i];
            }
            averageGForce /= GForceBufferSizeZ;
            return averageGForce;

        }
        /// <summary>
        /// Reads the two disabled-control inputs stored in crosshairY and crosshairX. The count is
        /// per call, so the delay is in frames: true first comes on the 201st idle frame.
        /// </summary>
        private static bool ResetFreeLook()
        {
            float crosshairY = Function.Call<float>(Hash.GET_DISABLED_CONTROL_NORMAL, 0, 1);
            float crosshairX = Function.Call<float>(Hash.GET_DISABLED_CONTROL_NORMAL, 0, 2);
            if (Math.Abs(crosshairY) > 0.0f || Math.Abs(crosshairX) > 0.0f)
            {
                recenterTimer = 0;
            }
            else
            {
                recenterTimer++;
            }
            if (recenterTimer > recenterDelay)
            {
                return true;
            }


            return false;
        }
        /// <summary>
        /// Append, then trim from the front, so the list holds at most 100 values with the newest
        /// last.
        /// </summary>
        private static void AddToBufferX(float value)
        {
            offXHistory.Add(value);
            if (offXHistory.Count > MaxBufferSizeX)
            {
                offXHistory.RemoveAt(0);
            }
        }
        private static void AddToBufferY(float value)
        {
            offYHistory.Add(value);
            if (offYHistory.Count > MaxBufferSizeY)
            {
                offYHistory.RemoveAt(0);
            }
        }
        private static void AddToBufferZ(float value)
        {
            offZHistory.Add(value);
            if (offZHistory.Count > MaxBufferSizeZ)
            {
                offZHistory.RemoveAt(0);
            }
        }
        /// <summary>
        /// Second-to-last history entry. With fewer than two entries it falls back to the current
        /// offset.
        /// </summary>
        private static float GetPreviousOffX()
        {
            return offXHistory.Count >= 2 ? offXHistory[offXHistory.Count - 2] : offX;
        }
        private static float GetNextOffX()
        {
            return offXHistory.Count >= 2 ? offXHistory[offXHistory.Count - 1] : offX;
        }
        private static float GetPreviousOffY()
        {
            return offYHistory.Count >= 2 ? offYHistory[offYHistory.Count - 2] : offY;
        }
        private static float GetNextOffY()
        {
            return offYHistory.Count >= 2 ? offYHistory[offYHistory.Count - 1] : offY;
        }
        private static float GetPreviousOffZ()
        {
            return offZHistory.Count >= 2 ? offZHistory[offZHistory.Count - 2] : offZ;
        }
        private static float GetNextOffZ()
        {
            return offZHistory.Count >= 2 ? offZHistory[offZHistory.Count - 1] : offZ;
        }
        /// <summary>
        /// Averages the raw angles of all 50 slots. Zeroed slots dilute early results: after one
        /// frame the average is the rotation divided by 50.
        /// </summary>
        private static Vector3 SmootheRotation(Vector3 currentRotation)
        {
            rotationBuffer[rotationBufferIndex] = currentRotation;
            rotationBufferIndex = (rotationBufferIndex + 1) % rotationBufferSize;

            Vector3 averageRotation = Vector3.Zero;
            for (int i = 0; i < rotationBufferSize; i++)
            {
                averageRotation += rotationBuffer[i];
            }
            averageRotation /= rotationBufferSize;
            return averageRotation;
        }
    }


}
