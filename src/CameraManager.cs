/*
 * Runs the camera system once per game frame. It loads a set of INI files into shared static
 * settings objects and builds the lists of enabled on-foot and in-vehicle cameras from the
 * [ACTIVECAMLIST] flags. On each tick it picks the active camera by list index and either switches
 * the game's own follow view mode or sets up and updates one of the script camera classes. Any
 * script camera that is set is torn down through ResetAllCameras before another is set up. The
 * next-camera control cycles the index and saves the chosen name under [CURRENT], holding aim
 * swaps to a separate aim-camera choice, and keys from Controls.ini toggle the menu and steer the
 * chase camera's look flags.
 */
using GTA;
using GTA.Math;
using GTA.Native;
using GTA.UI;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
namespace ViewPointV
{
    /// <summary>
    /// A ScriptHookVDotNet script. The constructor attaches the tick and key handlers, so the game
    /// calls onTick every frame and onKeyDown or onKeyUp on each key event.
    /// </summary>
    public class CameraManager : Script
    {
        /// <summary>
        /// Shared script camera with a 70-degree field of view, created once when the class is
        /// first used. The on-foot script cameras and DashCam are set onto it.
        /// </summary>
        public static Camera cam = World.CreateCamera(Vector3.Zero, Vector3.Zero, 70);
        /// <summary>
        /// Second 70-degree camera, handed to the drone, first-person, head and shoulder cameras
        /// when AimCamera sets them up while the aim control is held.
        /// </summary>
        public static Camera aimCam = World.CreateCamera(Vector3.Zero, Vector3.Zero, 70);
        /// <summary>
        /// Native entry points imported from the ASI library at the given relative path.
        /// ResetAllCameras calls RemoveBoneDraw with the player ped's handle each time it tears
        /// cameras down.
        /// </summary>
        [DllImport("../DismembermentASI.asi")]
        public static extern void AddBoneDraw(int handle, int start, int end);
        [DllImport("../DismembermentASI.asi")]
        public static extern void RemoveBoneDraw(int handle);

        /// <summary>
        /// Holds the main settings: [ACTIVECAMLIST] flags for which cameras are in the cycle,
        /// [CURRENT] for the last chosen cameras, and [MAIN] for switchNotify and link. It and each
        /// settings object below are public statics, filled by LoadScriptSettings from the path
        /// declared beside them.
        /// </summary>
        public static ScriptSettings ViewPointSettings;
        string viewPointPath = @"scripts\ViewPointV\ViewPointV.ini";

        public static ScriptSettings VehicleChaseCamSettings;
        string vehicleChaseCamPath = @"scripts\ViewPointV\VehicleChaseCam.ini";

        public static ScriptSettings HeadCameraSettings;
        string headCameraPath = @"scripts\ViewPointV\HeadCamera.ini";

        public static ScriptSettings VehicleFirstPersonCameraSettings;
        string vehicleFirstPersonCameraPath = @"scripts\ViewPointV\VehicleFirstPersonCamera.ini";

        public static ScriptSettings OnFootFirstPersonCameraSettings;
        string onFootFirstPersonCameraPath = @"scripts\ViewPointV\OnFootFirstPersonCamera.ini";

        public static ScriptSettings ControlsSettings;
        string controlsPath = @"scripts\ViewPointV\Controls.ini";

        public static ScriptSettings ShoulderCameraSettings;
        string shoulderCameraPath = @"scripts\ViewPointV\ShoulderCamera.ini";

        public static ScriptSettings DashCamSettings;
        string dashCamPath = @"scripts\ViewPointV\DashCam.ini";

        public static ScriptSettings ChestCameraSettings;
        string chestCameraPath = @"scripts\ViewPointV\ChestCamera.ini";

        public static ScriptSettings OverlaySettings;
        string overlayPath = @"scripts\ViewPointV\OverlaySettings.ini";

        public static ScriptSettings ThirdPersonCameraSettings;
        string thirdPersonCameraPath = @"scripts\ViewPointV\ThirdPersonCameraSettings.ini";

        public static ScriptSettings CinematicChaseCamSettings;
        string cinematicChaseCamPath = @"scripts\ViewPointV\CinematicChaseCamSettings.ini";

        /// <summary>
        /// Set to true as the last step of LoadMainSettings, once both lists, both indices and the
        /// options have been filled.
        /// </summary>
        public static bool doneLoad = false;

        /// <summary>
        /// Camera names in cycle order; currentOnFootCamera and currentInVehicleCamera index into
        /// these. LoadMainSettings clears and rebuilds both and leaves each with at least one name,
        /// which NextCamera's modulo and the switch lookups depend on.
        /// </summary>
        public static List<string> activeOnFootCameras = new List<string>();
        public static List<string> activeInVehicleCameras = new List<string>();

        /// <summary>
        /// Seconds since the previous unpaused tick, clamped in onTick to the range 0.005 to 0.01
        /// and passed to the vehicle cameras' Update calls.
        /// </summary>
        public static float deltaTime = 0f;

        //Load Cameras from List
        public static int currentOnFootCamera = -1;
        /// <summary>
        /// Indices into the two lists; -1 until LoadMainSettings restores them from the names
        /// stored under [CURRENT].
        /// </summary>
        public static int currentInVehicleCamera = -1;

        /// <summary>
        /// Names read from [CURRENT]. savedOnFootAimCamera picks the camera AimCamera drives while
        /// aiming, and onTick overwrites it with the chosen on-foot camera each on-foot tick when
        /// link is true.
        /// </summary>
        public static string savedOnFootCamera = "";
        public static string savedOnFootAimCamera = "";
        public static string savedInVehicleCamera = "";

        /// <summary>
        /// switchNotify enables a notification when the next-camera control switches camera; link
        /// makes the aim camera follow the chosen on-foot camera. Both are read from [MAIN].
        /// </summary>
        private static bool switchNotify = false;
        private static bool link = false;

        /// <summary>
        /// Times the gap between ticks for deltaTime. It is restarted only on ticks that are
        /// neither loading nor paused, so the first tick after a pause sees a long elapsed time,
        /// which the clamp cuts to 0.01.
        /// </summary>
        public Stopwatch stopwatch = new Stopwatch();
        /// <summary>
        /// Keys read from Controls.ini in the constructor; onKeyDown and onKeyUp compare each
        /// event's key code against them.
        /// </summary>
        private Keys menuKey, lookLeftKey, lookRightKey;
        public CameraManager()
        {
            // LoadScriptSettings must fill the static settings objects first, because
            // LoadMainSettings reads ViewPointSettings and the key bindings below read
            // ControlsSettings.
            LoadScriptSettings();
            LoadMainSettings();
            stopwatch.Start();
            Tick += onTick;
            // Key bindings come from Controls.ini [CONTROLS].
            menuKey = ControlsSettings.GetValue("CONTROLS", "menuKey", Keys.F10);
            lookLeftKey = ControlsSettings.GetValue("CONTROLS", "lookLeftKey", Keys.NumPad4);
            lookRightKey = ControlsSettings.GetValue("CONTROLS", "lookRightKey", Keys.NumPad6);
            KeyDown += onKeyDown;
            KeyUp += onKeyUp;
        }

        /// <summary>
        /// Rebuilds both camera lists from the [ACTIVECAMLIST] flags and restores the chosen
        /// indices and options. It clears the lists first, so calling it again starts from scratch
        /// rather than adding duplicate names.
        /// </summary>
        public static void LoadMainSettings()
        {
            // View mode 0 is the close on-foot follow view, the same mode the defaultOnFootClose
            // case applies.
            Function.Call(Hash.SET_FOLLOW_PED_CAM_VIEW_MODE, 0);
            
            activeInVehicleCameras.Clear();
            activeOnFootCameras.Clear();

            //OnFoot
            bool defaultOnFootClose = ViewPointSettings.GetValue("ACTIVECAMLIST", "defaultOnFootClose", true);
            ViewPointSettings.SetValue("ACTIVECAMLIST", "defaultOnFootClose", defaultOnFootClose);
            bool defaultOnFootMid = ViewPointSettings.GetValue("ACTIVECAMLIST", "defaultOnFootMid", true);
            ViewPointSettings.SetValue("ACTIVECAMLIST", "defaultOnFootMid", defaultOnFootMid);
            bool defaultOnFootFar = ViewPointSettings.GetValue("ACTIVECAMLIST", "defaultOnFootFar", true);
            ViewPointSettings.SetValue("ACTIVECAMLIST", "defaultOnFootFar", defaultOnFootFar);
            bool OnFootDrone = ViewPointSettings.GetValue("ACTIVECAMLIST", "onFootDrone", true);
            ViewPointSettings.SetValue("ACTIVECAMLIST", "onFootDrone", OnFootDrone);
            bool defaultOnFootFP = ViewPointSettings.GetValue("ACTIVECAMLIST", "defaultOnFootFP", true);
            ViewPointSettings.SetValue("ACTIVECAMLIST", "defaultOnFootFP", defaultOnFootFP);
            bool FPOnFootCamera = ViewPointSettings.GetValue("ACTIVECAMLIST", "onFootFP", true);
            ViewPointSettings.SetValue("ACTIVECAMLIST", "onFootFP", FPOnFootCamera);
            bool HeadOnFootCamera = ViewPointSettings.GetValue("ACTIVECAMLIST", "onFootHeadGoPro", true);
            ViewPointSettings.SetValue("ACTIVECAMLIST", "onFootHeadGoPro", HeadOnFootCamera);
            bool ShoulderOnFootCamera = ViewPointSettings.GetValue("ACTIVECAMLIST", "onFootShoulderGoPro", true);
            ViewPointSettings.SetValue("ACTIVECAMLIST", "onFootShoulderGoPro", ShoulderOnFootCamera);
            bool OnFootWeaponCam = ViewPointSettings.GetValue("ACTIVECAMLIST", "onFootWeaponGoPro", true);
            ViewPointSettings.SetValue("ACTIVECAMLIST", "onFootWeaponGoPro", OnFootWeaponCam);
            bool ChestOnFootCamera = ViewPointSettings.GetValue("ACTIVECAMLIST", "onFootChestCamera", true);
            ViewPointSettings.SetValue("ACTIVECAMLIST", "onFootChestCamera", ChestOnFootCamera);

            //InVehicle
            bool defaultInVehicleClose = ViewPointSettings.GetValue("ACTIVECAMLIST", "inVehicleDefaultClose", true);
            ViewPointSettings.SetValue("ACTIVECAMLIST", "inVehicleDefaultClose", defaultInVehicleClose);
            bool defaultInVehicleMid = ViewPointSettings.GetValue("ACTIVECAMLIST", "inVehicleDefaultMid", true);
            ViewPointSettings.SetValue("ACTIVECAMLIST", "inVehicleDefaultMid", defaultInVehicleMid);
            bool defaultInVehicleFar = ViewPointSettings.GetValue("ACTIVECAMLIST", "inVehicleDefaultFar", true);
            ViewPointSettings.SetValue("ACTIVECAMLIST", "inVehicleDefaultFar", defaultInVehicleFar);
            bool defaultInVehicleFP = ViewPointSettings.GetValue("ACTIVECAMLIST", "inVehicleDefaultFP", true);
            ViewPointSettings.SetValue("ACTIVECAMLIST", "inVehicleDefaultFP", defaultInVehicleFP);
            bool FPInVehicleCamera = ViewPointSettings.GetValue("ACTIVECAMLIST", "inVehicleFP", true);
            ViewPointSettings.SetValue("ACTIVECAMLIST", "inVehicleFP", FPInVehicleCamera);
            bool ChaseInVehicleCamera = ViewPointSettings.GetValue("ACTIVECAMLIST", "inVehicleRacingCam", true);
            ViewPointSettings.SetValue("ACTIVECAMLIST", "inVehicleRacingCam", ChaseInVehicleCamera);
            // Writes the flags gathered so far to ViewPointV.ini; the two later flags below follow
            // the same read, write-back and save steps.
            ViewPointSettings.Save();

            bool ChaseInVehicle2Camera = ViewPointSettings.GetValue("ACTIVECAMLIST", "INVEHICLECINEMATICCHASECAM", true);
            ViewPointSettings.SetValue("ACTIVECAMLIST", "INVEHICLECINEMATICCHASECAM", ChaseInVehicle2Camera);
            ViewPointSettings.Save();

            bool DashCamInVehicleCamera = ViewPointSettings.GetValue("ACTIVECAMLIST", "inVehicleDashCam", true);
            ViewPointSettings.SetValue("ACTIVECAMLIST", "inVehicleDashCam", DashCamInVehicleCamera);
            ViewPointSettings.Save();
            //Create List

            //OnFoot
            if (defaultOnFootClose) { activeOnFootCameras.Add("defaultOnFootClose"); }
            if (defaultOnFootMid) { activeOnFootCameras.Add("defaultOnFootMid"); }
            if (defaultOnFootFar) { activeOnFootCameras.Add("defaultOnFootFar"); }
            if (OnFootDrone) { activeOnFootCameras.Add("onFootDrone"); }
            if (defaultOnFootFP) { activeOnFootCameras.Add("defaultOnFootFP"); }                 
            if (FPOnFootCamera) { activeOnFootCameras.Add("onFootFP"); }
            if (HeadOnFootCamera) { activeOnFootCameras.Add("onFootHeadGoPro"); }
            if (ShoulderOnFootCamera) { activeOnFootCameras.Add("onFootShoulderGoPro"); } 
            if (OnFootWeaponCam) { activeOnFootCameras.Add("onFootWeaponGoPro"); }
            if (ChestOnFootCamera) { activeOnFootCameras.Add("onFootChestCamera"); }
            // With every flag off the list would be empty, so the close default camera is forced
            // in and its menu checkbox ticked. The INI flag itself is left false.
            if (activeOnFootCameras.Count < 1)
            {
                activeOnFootCameras.Add("defaultOnFootClose");
                MainMenu.defaultOnFoot0_CheckBox.Checked = true;
                Notification.Show(NotificationIcon.GTAO, "~q~View~f~Point~w~V", "~y~WARNING:", "At least one on foot camera should be selected", true, false);
            }
            
            //InVehicle
            if (defaultInVehicleClose) { activeInVehicleCameras.Add("defaultInVehicleClose"); }
            if (defaultInVehicleMid) { activeInVehicleCameras.Add("defaultInVehicleMid"); }
            if (defaultInVehicleFar) { activeInVehicleCameras.Add("defaultInVehicleFar"); }
            if (defaultInVehicleFP) { activeInVehicleCameras.Add("defaultInVehicleFP"); }
            if (FPInVehicleCamera) { activeInVehicleCameras.Add("inVehicleFP"); }
            if (ChaseInVehicleCamera) { activeInVehicleCameras.Add("inVehicleRacingCam"); }
            if (ChaseInVehicle2Camera) { activeInVehicleCameras.Add("INVEHICLECINEMATICCHASECAM"); }
            if (DashCamInVehicleCamera) { activeInVehicleCameras.Add("inVehicleDashCam"); }
            if (activeInVehicleCameras.Count < 1)
            {                
                activeInVehicleCameras.Add("defaultInVehicleClose");
                MainMenu.defaultVeh0_CheckBox.Checked = true;
                Notification.Show(NotificationIcon.GTAO, "~q~View~f~Point~w~V", "~y~WARNING:", "At least one vehicle camera should be selected", true, false);
            }

            // FindIndex returns -1 when the saved name is not in the list, for example a camera
            // that has since been disabled, and the check below turns that into 0, the first
            // camera. A saved onFootHeadGoPro with all flags on gives 6 and is kept.
            savedOnFootCamera = ViewPointSettings.GetValue("CURRENT", "onFoot", "defaultOnFootClose");
            currentOnFootCamera = activeOnFootCameras.FindIndex(cam => cam == savedOnFootCamera);
            if (currentOnFootCamera < 1) { currentOnFootCamera = 0; }
            savedInVehicleCamera = ViewPointSettings.GetValue("CURRENT", "inVehicle", "defaultInVehicleClose");
            currentInVehicleCamera = activeInVehicleCameras.FindIndex(cam => cam == savedInVehicleCamera);
            if (currentInVehicleCamera < 1) { currentInVehicleCamera = 0; }
            switchNotify = ViewPointSettings.GetValue("MAIN", "switchNotify", true);
            // This name is not checked against the active list. A name that no case in AimCamera
            // matches changes no camera while aiming.
            savedOnFootAimCamera = ViewPointSettings.GetValue("CURRENT", "savedOnFootAimCamera", "defaultOnFootClose");
            link = ViewPointSettings.GetValue("MAIN", "link", false);
            doneLoad = true;
        }
        /// <summary>
        /// Loads every INI file into its static settings object. It must run before
        /// LoadMainSettings and the key-binding reads, which use these objects.
        /// </summary>
        void LoadScriptSettings()
        {
            ViewPointSettings = ScriptSettings.Load(viewPointPath);
            VehicleChaseCamSettings = ScriptSettings.Load(vehicleChaseCamPath);
            HeadCameraSettings = ScriptSettings.Load(headCameraPath);
            VehicleFirstPersonCameraSettings = ScriptSettings.Load(vehicleFirstPersonCameraPath);
            OnFootFirstPersonCameraSettings = ScriptSettings.Load(onFootFirstPersonCameraPath);
            ControlsSettings = ScriptSettings.Load(controlsPath);
            ShoulderCameraSettings = ScriptSettings.Load(shoulderCameraPath);
            DashCamSettings = ScriptSettings.Load(dashCamPath);
            ChestCameraSettings = ScriptSettings.Load(chestCameraPath);
            OverlaySettings = ScriptSettings.Load(overlayPath);
            ThirdPersonCameraSettings = ScriptSettings.Load(thirdPersonCameraPath);
            CinematicChaseCamSettings = ScriptSettings.Load(cinematicChaseCamPath);
        }
        /// <summary>
        /// Runs every frame: it blocks the game's own next-camera input, updates deltaTime, then
        /// hands over to the on-foot or the in-vehicle camera path.
        /// </summary>
        void onTick(object sender, EventArgs e)
        {
            Ped playerPed = Game.Player.Character;
            if (playerPed.CurrentVehicle != null)
            {
                // Control 0 is the game's next-camera input. Disabling it each frame stops the
                // game cycling its own views, while the IS_DISABLED_CONTROL_* checks used here can
                // still read the press; aircraft keep the game's normal handling.
                if (!playerPed.CurrentVehicle.IsAircraft && !playerPed.CurrentVehicle.IsPlane && !playerPed.CurrentVehicle.IsHelicopter)
                {                 
                    Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 0, true);
                }
            }
            else if (playerPed.IsOnFoot)
            {
                Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 0, true);
            }
            // The control is disabled before this early return, so the game cannot cycle views on
            // loading or paused frames either.
            if (Game.IsLoading || Game.IsPaused) { return; }
            // Example: a 33 ms frame gives 0.033 s, clamped to 0.01; a 2 ms frame gives 0.002 s,
            // raised to 0.005.
            deltaTime = (float)stopwatch.Elapsed.TotalSeconds;
            deltaTime = HelperFunctions.Clamp(deltaTime, 0.005f, 0.01f);
            stopwatch.Restart();
            if (playerPed == null) { return; }

            if (playerPed.IsOnFoot)
            {
                // The index moves only on the frame the next-camera control goes down, so holding
                // it steps once.
                currentOnFootCamera = NextCamera(activeOnFootCameras, currentOnFootCamera, "onFoot");
                // With link on, the aim camera is set to the current on-foot camera each tick,
                // before the aim check reads it.
                if (link) { savedOnFootAimCamera = activeOnFootCameras[currentOnFootCamera]; }
                // Control 25 is the aim input. While it is held, AimCamera drives the camera named
                // by savedOnFootAimCamera instead of the on-foot choice.
                if (!Function.Call<bool>(Hash.IS_DISABLED_CONTROL_PRESSED, 0, 25))
                {
                    OnFootCamera();
                }
                else { AimCamera(); }
            }
            else if (playerPed.IsInVehicle() && playerPed.CurrentVehicle != null)
            {
                // Planes, helicopters and other aircraft get no script camera: ResetAllCameras
                // runs each tick and leaves the view to the game.
                if (!playerPed.CurrentVehicle.IsAircraft && !playerPed.CurrentVehicle.IsPlane && !playerPed.CurrentVehicle.IsHelicopter)
                {
                    currentInVehicleCamera = NextCamera(activeInVehicleCameras, currentInVehicleCamera, "inVehicle");
                    // The vehicle cameras' own look-behind views replace the game's while control
                    // 79 is held.
                    VehicleChaseCam.lookBack = VehicleFirstPersonCamera.lookBack = Function.Call<bool>(Hash.IS_DISABLED_CONTROL_PRESSED, 0, 79);
                    InVehicleCamera();
                }
                else { ResetAllCameras(); }
            }
        }
        /// <summary>
        /// The game's next-camera control (0) moves to the next camera of the list, wrapping
        /// round, and saves its name under [CURRENT] so the next start restores it.
        /// </summary>
        static int NextCamera(List<string> cameras, int current, string key)
        {
            // Only the frame the control is first pressed counts, so the key has to be released
            // and pressed again to move on.
            if (!Function.Call<bool>(Hash.IS_DISABLED_CONTROL_JUST_PRESSED, 0, 0)) { return current; }
            // Wraps round: with 3 cameras, index 2 becomes 0. LoadMainSettings leaves each list
            // with at least one name, so Count is not zero after it.
            current = (current + 1) % cameras.Count;
            ViewPointSettings.SetValue("CURRENT", key, cameras[current]);
            // The INI file is written on every switch, so LoadMainSettings restores this camera on
            // the next start.
            ViewPointSettings.Save();
            return current;
        }
        void onKeyDown(object sender, KeyEventArgs e)
        {
            // The look keys set flags on VehicleChaseCam that stay true until onKeyUp clears them,
            // so they act only while the key is held. The menu key toggles on key down alone.
            if (e.KeyCode == menuKey) { MainMenu.Toggle(); }
            if (e.KeyCode == lookLeftKey) { VehicleChaseCam.lookLeft = true; }
            if (e.KeyCode == lookRightKey) { VehicleChaseCam.lookRight = true; }
        }
        void onKeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == lookLeftKey) { VehicleChaseCam.lookLeft = false; }
            if (e.KeyCode == lookRightKey) { VehicleChaseCam.lookRight = false; }
        }
        /// <summary>
        /// Drives the camera at currentOnFootCamera. Default-game cases switch the follow view
        /// mode, while script-camera cases reset the others and call Set on the first tick, then
        /// call Update on later ticks while that camera's isSet flag stays true.
        /// </summary>
        void OnFootCamera()
        {
            int CameraNow = Function.Call<int>(Hash.GET_FOLLOW_PED_CAM_VIEW_MODE);
            // currentOnFootCamera must be a valid index into activeOnFootCameras; LoadMainSettings
            // and NextCamera keep it in range.
            switch (activeOnFootCameras[currentOnFootCamera])
            {
                case "defaultOnFootClose":
                    // The mode is applied again when a script camera is still rendering or the
                    // game's view mode differs. Otherwise the case does nothing, so the reset and
                    // notification happen once per switch, not every frame.
                    if (World.RenderingCamera != null || CameraNow != 0)
                    {
                        Function.Call(Hash.SET_FOLLOW_PED_CAM_VIEW_MODE, 0);
                        ResetAllCameras();
                        // The notification appears only when the next-camera control is held on
                        // this frame. A change caused by loading settings or releasing aim stays
                        // silent.
                        if (switchNotify && Function.Call<bool>(Hash.IS_DISABLED_CONTROL_PRESSED, 0, 0))
                            Notification.Show(NotificationIcon.GTAO, "~q~View~f~Point~w~V", "ACTIVE ON FOOT CAMERA:", "~c~Default Game Camera: ~s~Close", true, false);
                    }
                    break;
                case "defaultOnFootMid":
                    if (World.RenderingCamera != null || CameraNow != 1)
                    {
                        Function.Call(Hash.SET_FOLLOW_PED_CAM_VIEW_MODE, 1);
                        ResetAllCameras();
                        if (switchNotify && Function.Call<bool>(Hash.IS_DISABLED_CONTROL_PRESSED, 0, 0))
                            Notification.Show(NotificationIcon.GTAO, "~q~View~f~Point~w~V", "ACTIVE ON FOOT CAMERA:", "~c~Default Game Camera: ~s~Medium", true, false);
                    }
                    break;
                case "defaultOnFootFar":
                    if (World.RenderingCamera != null || CameraNow != 2)
                    {
                        Function.Call(Hash.SET_FOLLOW_PED_CAM_VIEW_MODE, 2);
                        ResetAllCameras();
                        if (switchNotify && Function.Call<bool>(Hash.IS_DISABLED_CONTROL_PRESSED, 0, 0))
                            Notification.Show(NotificationIcon.GTAO, "~q~View~f~Point~w~V", "ACTIVE ON FOOT CAMERA:", "~c~Default Game Camera: ~s~Far", true, false);
                    }
                    break;
                case "onFootDrone":
                    // The drone camera is built on cam, and after ResetAllCameras it also puts the
                    // game's follow view back to mode 0.
                    if (!ThirdPersonCamera.isSet)
                    {
                        ResetAllCameras();
                        ThirdPersonCamera.Set(cam);
                        Function.Call(Hash.SET_FOLLOW_PED_CAM_VIEW_MODE, 0);
                        if (switchNotify && Function.Call<bool>(Hash.IS_DISABLED_CONTROL_PRESSED, 0, 0))
                            Notification.Show(NotificationIcon.GTAO, "~q~View~f~Point~w~V", "ACTIVE ON FOOT CAMERA:", "~q~View~f~Point~w~V: ~s~Third Person Camera", true, false);
                        break;
                    }
                    else
                    {
                        // While the camera is set, the game's on-foot first-person view is blocked
                        // for this frame. Update receives the camera the world is rendering now
                        // rather than the cam field.
                        Function.Call(Hash.DISABLE_ON_FOOT_FIRST_PERSON_VIEW_THIS_UPDATE);
                        ThirdPersonCamera.Update(World.RenderingCamera);
                    }
                    break;
                case "defaultOnFootFP":
                    // Mode 4 is the first-person follow view. In this case ResetAllCameras runs
                    // before the mode change rather than after it.
                    if (World.RenderingCamera != null || CameraNow != 4)
                    {
                        ResetAllCameras();
                        Function.Call(Hash.SET_FOLLOW_PED_CAM_VIEW_MODE, 4);
                        if (switchNotify && Function.Call<bool>(Hash.IS_DISABLED_CONTROL_PRESSED, 0, 0))
                            Notification.Show(NotificationIcon.GTAO, "~q~View~f~Point~w~V", "ACTIVE ON FOOT CAMERA:", "~c~Default Game Camera: ~s~First Person Camera", true, false);
                    }
                    break;
                case "onFootFP":
                    // Same set-then-update pattern as the drone case, without the view-mode
                    // change; the head, shoulder, weapon and chest cases below follow it too.
                    if (!FirstPersonCamera.isSet)
                    {
                        ResetAllCameras();
                        FirstPersonCamera.Set(cam);
                        if (switchNotify && Function.Call<bool>(Hash.IS_DISABLED_CONTROL_PRESSED, 0, 0))
                            Notification.Show(NotificationIcon.GTAO, "~q~View~f~Point~w~V", "ACTIVE ON FOOT CAMERA:", "~q~View~f~Point~w~V: ~s~First Person", true, false);
                        break;
                    }
                    else
                    {
                        Function.Call(Hash.DISABLE_ON_FOOT_FIRST_PERSON_VIEW_THIS_UPDATE);
                        FirstPersonCamera.Update(World.RenderingCamera);
                    }
                    break;
                case "onFootHeadGoPro":
                    if (!HeadCamera.isSet)
                    {
                        ResetAllCameras();
                        HeadCamera.Set(cam);
                        if (switchNotify && Function.Call<bool>(Hash.IS_DISABLED_CONTROL_PRESSED, 0, 0))
                            Notification.Show(NotificationIcon.GTAO, "~q~View~f~Point~w~V", "ACTIVE ON FOOT CAMERA:", "~q~View~f~Point~w~V: ~s~Head Camera", true, false);
                        break;
                    }
                    else
                    {
                        Function.Call(Hash.DISABLE_ON_FOOT_FIRST_PERSON_VIEW_THIS_UPDATE);
                        HeadCamera.Update(World.RenderingCamera);
                    }
                    break;
                case "onFootShoulderGoPro":
                    if (!ShoulderCamera.isSet)
                    {
                        ResetAllCameras();
                        ShoulderCamera.Set(cam);
                        if (switchNotify && Function.Call<bool>(Hash.IS_DISABLED_CONTROL_PRESSED, 0, 0))
                            Notification.Show(NotificationIcon.GTAO, "~q~View~f~Point~w~V", "ACTIVE ON FOOT CAMERA:", "~q~View~f~Point~w~V: ~s~Shoulder Camera", true, false);
                        break;
                    }
                    else
                    {
                        Function.Call(Hash.DISABLE_ON_FOOT_FIRST_PERSON_VIEW_THIS_UPDATE);
                        ShoulderCamera.Update(World.RenderingCamera);
                    }
                    break;
                case "onFootWeaponGoPro":
                    if (!WeaponCam.isSet)
                    {
                        ResetAllCameras();
                        WeaponCam.Set(cam);
                        if (switchNotify && Function.Call<bool>(Hash.IS_DISABLED_CONTROL_PRESSED, 0, 0))
                            Notification.Show(NotificationIcon.GTAO, "~q~View~f~Point~w~V", "ACTIVE ON FOOT CAMERA:", "~q~View~f~Point~w~V: ~s~Weapon GoPro", true, false);
                        break;
                    }
                    else
                    {
                        Function.Call(Hash.DISABLE_ON_FOOT_FIRST_PERSON_VIEW_THIS_UPDATE);
                        WeaponCam.Update(World.RenderingCamera);
                    }
                    break;
                case "onFootChestCamera":
                    if (!ChestCam.isSet)
                    {
                        ResetAllCameras();
                        ChestCam.Set(cam);
                        if (switchNotify && Function.Call<bool>(Hash.IS_DISABLED_CONTROL_PRESSED, 0, 0))
                            Notification.Show(NotificationIcon.GTAO, "~q~View~f~Point~w~V", "ACTIVE ON FOOT CAMERA:", "~q~View~f~Point~w~V: ~s~Chest Camera", true, false);
                        break;
                    }
                    else
                    {
                        Function.Call(Hash.DISABLE_ON_FOOT_FIRST_PERSON_VIEW_THIS_UPDATE);
                        ChestCam.Update(World.RenderingCamera);
                    }
                    break;
            }
        }
        /// <summary>
        /// Same selection as OnFootCamera, but keyed by savedOnFootAimCamera and mostly without
        /// notifications. Both paths share each camera class's isSet flag, so aiming with the
        /// camera type already running skips Set and keeps updating it. A different type resets and
        /// sets a new one, and releasing aim makes OnFootCamera switch back the same way.
        /// </summary>
        void AimCamera()
        {
            Ped playerPed = Game.Player.Character;

                int CameraNow = Function.Call<int>(Hash.GET_FOLLOW_PED_CAM_VIEW_MODE);
                switch (savedOnFootAimCamera)
                {
                    case "defaultOnFootClose":
                        // With a default game view chosen for aiming, the script camera is dropped
                        // and the follow view mode is set, just as in the on-foot path.
                        if (World.RenderingCamera != null || CameraNow != 0)
                        {
                            Function.Call(Hash.SET_FOLLOW_PED_CAM_VIEW_MODE, 0);
                            ResetAllCameras();
                        }
                        break;
                    case "defaultOnFootMid":
                        if (World.RenderingCamera != null || CameraNow != 1)
                        {
                            Function.Call(Hash.SET_FOLLOW_PED_CAM_VIEW_MODE, 1);
                            ResetAllCameras();

                        }
                        break;
                    case "defaultOnFootFar":
                        if (World.RenderingCamera != null || CameraNow != 2)
                        {
                            Function.Call(Hash.SET_FOLLOW_PED_CAM_VIEW_MODE, 2);
                            ResetAllCameras();

                        }
                        break;
                    case "onFootDrone":
                        // The drone, first-person, head and shoulder cameras are set onto aimCam
                        // here. The weapon and chest cases below set theirs onto cam.
                        if (!ThirdPersonCamera.isSet)
                        {
                            ResetAllCameras();
                            ThirdPersonCamera.Set(aimCam);
                        }
                        else
                        {
                            Function.Call(Hash.DISABLE_ON_FOOT_FIRST_PERSON_VIEW_THIS_UPDATE);
                            ThirdPersonCamera.Update(World.RenderingCamera);
                        }
                        break;
                    case "defaultOnFootFP":
                        if (World.RenderingCamera != null || CameraNow != 4)
                        {
                            Function.Call(Hash.SET_FOLLOW_PED_CAM_VIEW_MODE, 4);
                            ResetAllCameras();
                        }
                        break;
                    case "onFootFP":
                        if (!FirstPersonCamera.isSet)
                        {
                            ResetAllCameras();
                            FirstPersonCamera.Set(aimCam);
                        }
                        else
                        {
                            Function.Call(Hash.DISABLE_ON_FOOT_FIRST_PERSON_VIEW_THIS_UPDATE);
                            FirstPersonCamera.Update(World.RenderingCamera);
                        }
                        break;
                    case "onFootHeadGoPro":
                        if (!HeadCamera.isSet)
                        {
                            ResetAllCameras();
                            HeadCamera.Set(aimCam);
                        }
                        else
                        {
                            Function.Call(Hash.DISABLE_ON_FOOT_FIRST_PERSON_VIEW_THIS_UPDATE);
                            HeadCamera.Update(World.RenderingCamera);
                        }
                        break;
                    case "onFootShoulderGoPro":
                        if (!ShoulderCamera.isSet)
                        {
                            ResetAllCameras();
                            ShoulderCamera.Set(aimCam);
                        }
                        else
                        {
                            Function.Call(Hash.DISABLE_ON_FOOT_FIRST_PERSON_VIEW_THIS_UPDATE);
                            ShoulderCamera.Update(World.RenderingCamera);
                        }
                        break;
                    case "onFootWeaponGoPro":
                        if (!WeaponCam.isSet)
                        {
                            ResetAllCameras();
                            WeaponCam.Set(cam);
                        }
                        else
                        {
                            Function.Call(Hash.DISABLE_ON_FOOT_FIRST_PERSON_VIEW_THIS_UPDATE);
                            WeaponCam.Update(World.RenderingCamera);
                        }
                        break;
                    case "onFootChestCamera":
                        if (!ChestCam.isSet)
                        {
                            ResetAllCameras();
                            ChestCam.Set(cam);
                            // Of the aim cases, only the chest camera shows a switch notification,
                            // under the same switchNotify and control-0 condition.
                            if (switchNotify && Function.Call<bool>(Hash.IS_DISABLED_CONTROL_PRESSED, 0, 0))
                                Notification.Show(NotificationIcon.GTAO, "~q~View~f~Point~w~V", "ACTIVE ON FOOT CAMERA:", "~q~View~f~Point~w~V: ~s~Chest Camera", true, false);
                        }
                        else
                        {
                            Function.Call(Hash.DISABLE_ON_FOOT_FIRST_PERSON_VIEW_THIS_UPDATE);
                            ChestCam.Update(World.RenderingCamera);
                        }
                        break;
                }
        }
        /// <summary>
        /// Drives the camera at currentInVehicleCamera. CameraNow is the follow-vehicle view mode
        /// and VehicleNow is the game's active view-mode context, so the default cases set the mode
        /// for the context in use at that moment rather than for one fixed context.
        /// </summary>
        void InVehicleCamera()
        {
            int CameraNow = Function.Call<int>(Hash.GET_FOLLOW_VEHICLE_CAM_VIEW_MODE);
            int VehicleNow = Function.Call<int>(Hash.GET_CAM_ACTIVE_VIEW_MODE_CONTEXT);
            switch (activeInVehicleCameras[currentInVehicleCamera])
            {
                case "defaultInVehicleClose":
                    // Same test as on foot: the mode is applied again only when a script camera is
                    // rendering or the current view mode differs from the one wanted.
                    if (World.RenderingCamera != null || CameraNow != 0)
                    {
                        Function.Call(Hash.SET_CAM_VIEW_MODE_FOR_CONTEXT, VehicleNow, 0);
                        ResetAllCameras();
                        if (switchNotify && Function.Call<bool>(Hash.IS_DISABLED_CONTROL_PRESSED, 0, 0))
                            Notification.Show(NotificationIcon.GTAO, "~q~View~f~Point~w~V", "ACTIVE VEHICLE CAMERA VIEW:", "~c~Default Game Camera: ~s~Close", true, false);
                    }
                    break;
                case "defaultInVehicleMid":
                    if (World.RenderingCamera != null || CameraNow != 1)
                    {
                        Function.Call(Hash.SET_CAM_VIEW_MODE_FOR_CONTEXT, VehicleNow, 1);
                        ResetAllCameras();
                        if (switchNotify && Function.Call<bool>(Hash.IS_DISABLED_CONTROL_PRESSED, 0, 0))
                            Notification.Show(NotificationIcon.GTAO, "~q~View~f~Point~w~V", "ACTIVE VEHICLE CAMERA VIEW:", "~c~Default Game Camera: ~s~Medium", true, false);
                    }
                    break;
                case "defaultInVehicleFar":
                    if (World.RenderingCamera != null || CameraNow != 2)
                    {
                        Function.Call(Hash.SET_CAM_VIEW_MODE_FOR_CONTEXT, VehicleNow, 2);
                        ResetAllCameras();
                        if (switchNotify && Function.Call<bool>(Hash.IS_DISABLED_CONTROL_PRESSED, 0, 0))
                            Notification.Show(NotificationIcon.GTAO, "~q~View~f~Point~w~V", "ACTIVE VEHICLE CAMERA VIEW:", "~c~Default Game Camera: ~s~Far", true, false);
                    }
                    break;
                case "defaultInVehicleFP":
                    if (World.RenderingCamera != null || CameraNow != 4)
                    {
                        ResetAllCameras();
                        Function.Call(Hash.SET_CAM_VIEW_MODE_FOR_CONTEXT, VehicleNow, 4);
                        if (switchNotify && Function.Call<bool>(Hash.IS_DISABLED_CONTROL_PRESSED, 0, 0))
                            Notification.Show(NotificationIcon.GTAO, "~q~View~f~Point~w~V", "ACTIVE VEHICLE CAMERA VIEW:", "~c~Default Game Camera: ~s~First Person", true, false);

                    }
                    break;
                case "inVehicleRacingCam":
                    // Each script vehicle camera first resets the others and puts the
                    // follow-vehicle view back to mode 0. It then sets up on whatever
                    // World.RenderingCamera returns after that reset, and later ticks pass
                    // deltaTime to Update.
                    if (!VehicleChaseCam.isSet)
                    {
                        ResetAllCameras();
                        Function.Call(Hash.SET_FOLLOW_VEHICLE_CAM_VIEW_MODE, 0);
                        VehicleChaseCam.Set(World.RenderingCamera);
                        if (switchNotify && Function.Call<bool>(Hash.IS_DISABLED_CONTROL_PRESSED, 0, 0))
                            Notification.Show(NotificationIcon.GTAO, "~q~View~f~Point~w~V", "ACTIVE VEHICLE CAMERA VIEW:", "~q~View~f~Point~w~V: ~s~Chase Camera", true, false);
                        break;
                    }
                    else { VehicleChaseCam.Update(deltaTime, World.RenderingCamera); }
                    break;
                case "INVEHICLECINEMATICCHASECAM":
                    if (!VehicleChase2Cam.isSet)
                    {
                        ResetAllCameras();
                        Function.Call(Hash.SET_FOLLOW_VEHICLE_CAM_VIEW_MODE, 0);
                        VehicleChase2Cam.Set(World.RenderingCamera);
                        if (switchNotify && Function.Call<bool>(Hash.IS_DISABLED_CONTROL_PRESSED, 0, 0))
                            Notification.Show(NotificationIcon.GTAO, "~q~View~f~Point~w~V", "ACTIVE VEHICLE CAMERA VIEW:", "~q~View~f~Point~w~V: ~s~Cinematic Chase Camera", true, false);
                        break;
                    }
                    else { VehicleChase2Cam.Update(deltaTime, World.RenderingCamera); }
                    break;
                case "inVehicleFP":
                    // VehicleFirstPersonCamera takes no camera in Set and only deltaTime in
                    // Update.
                    if (!VehicleFirstPersonCamera.isSet)
                    {
                        ResetAllCameras();
                        Function.Call(Hash.SET_FOLLOW_VEHICLE_CAM_VIEW_MODE, 0);
                        VehicleFirstPersonCamera.Set();
                        if (switchNotify && Function.Call<bool>(Hash.IS_DISABLED_CONTROL_PRESSED, 0, 0))
                            Notification.Show(NotificationIcon.GTAO, "~q~View~f~Point~w~V", "ACTIVE VEHICLE CAMERA VIEW:", "~q~View~f~Point~w~V: ~s~First Person Camera", true, false);
                        break;
                    }
                    else { VehicleFirstPersonCamera.Update(deltaTime); }
                    break;
                case "inVehicleDashCam":
                    // DashCam is set onto the shared cam, like the on-foot script cameras, and its
                    // Update takes the rendering camera without deltaTime.
                    if (!DashCam.isSet)
                    {
                        ResetAllCameras();
                        Function.Call(Hash.SET_FOLLOW_VEHICLE_CAM_VIEW_MODE, 0);
                        DashCam.Set(cam);
                        if (switchNotify && Function.Call<bool>(Hash.IS_DISABLED_CONTROL_PRESSED, 0, 0))
                            Notification.Show(NotificationIcon.GTAO, "~q~View~f~Point~w~V", "ACTIVE VEHICLE CAMERA VIEW:", "~q~View~f~Point~w~V: ~s~DashCam", true, false);
                        break;
                    }
                    else { DashCam.Update(World.RenderingCamera); }
                    break;
            }
        }
        /// <summary>
        /// Tears down each script camera whose isSet flag is true, then hands the view back to the
        /// game. Every camera switch in this class calls it, as does every tick spent in an
        /// aircraft.
        /// </summary>
        public static void ResetAllCameras()
        {
            // Asks the ASI library to stop any bone drawing tied to the player's ped, before the
            // cameras themselves are reset.
            RemoveBoneDraw(Game.Player.Character.Handle);
            if (FirstPersonCamera.isSet)
            {
                FirstPersonCamera.Reset();
            }
            if (HeadCamera.isSet)
            {
                HeadCamera.Reset();
            }
            if (ShoulderCamera.isSet)
            {
                ShoulderCamera.Reset();
            }
            if (ThirdPersonCamera.isSet)
            {
                ThirdPersonCamera.Reset();
            }
            if (VehicleFirstPersonCamera.isSet)
            {
                VehicleFirstPersonCamera.Reset();
            }
            if (VehicleChaseCam.isSet)
            {
                VehicleChaseCam.Reset();
            }
            if (VehicleChase2Cam.isSet)
            {
                VehicleChase2Cam.Reset();
            }
            if (WeaponCam.isSet)
            {
                WeaponCam.Reset();
            }
            if (DashCam.isSet)
            {
                DashCam.Reset();
            }
            if (ChestCam.isSet)
            {
                ChestCam.Reset();
            }
            // Runs after all the Reset calls, so no script camera is left rendering and the game's
            // gameplay camera takes over.
            World.RenderingCamera = null;
        }
    }
}
