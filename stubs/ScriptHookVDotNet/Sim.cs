// Stand-in: not the game. A plain in-memory world that the GTA namespaces of this stand-in read and
// write, and that the host program (Host/) drives frame by frame from typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GTA;
using GTA.Math;

namespace SHVDN
{
    public enum PlayerPlace { OnFoot, Approaching, InVehicle }

    /// <summary>A scripted camera as the world holds it.</summary>
    public class CamState
    {
        public Vector3 Position, Rotation;
        public float Fov, NearClip, FarClip;
        public string Attachment = "none";
        public Vector3? PointAt;
    }

    public static class Sim
    {
        public const int PlayerHandle = 1, VehicleHandle = 2, WeaponHandle = 3;

        public static int Frame;

        // The player and the one vehicle of this world.
        public static Vector3 PlayerPosition = new Vector3(100f, 200f, 30f);
        public static Vector3 PlayerVelocity;
        public static float PlayerHeading;
        public static bool Aiming, Shooting, Sprinting, Reloading;
        public static WeaponGroup Weapon = WeaponGroup.Unarmed;
        public static PlayerPlace Place = PlayerPlace.OnFoot;
        public static string VehicleName = "SULTAN";
        public static bool VehicleIsAircraft;
        public static float VehicleSpeed, VehicleSteering;

        // Cameras: scripted ones by handle, the active one (-1 for none), and whether scripted cameras
        // render; the rendering camera is the active one while they do and it exists, else -1, the gameplay camera.
        public static readonly Dictionary<int, CamState> Cameras = new Dictionary<int, CamState>();
        public static int ActiveCamera = -1;
        public static bool RenderScriptCams;
        public static int RenderingCamera => RenderScriptCams && Cameras.ContainsKey(ActiveCamera) ? ActiveCamera : -1;
        static int nextCameraHandle = 1;
        public static Vector3 GameplayRotation;

        // View modes: the on-foot follow mode and one follow mode for each vehicle context.
        public static int FollowPedViewMode = 1;
        public static readonly Dictionary<int, int> ContextViewModes = new Dictionary<int, int>();
        public static int ViewModeContext => Place != PlayerPlace.InVehicle ? 0 : VehicleIsAircraft ? 6 : 1;

        // Controls: held ones (typed), the ones held last frame, and the ones scripts disabled this frame.
        public static readonly HashSet<int> Holds = new HashSet<int>(), Presses = new HashSet<int>();
        static HashSet<int> held = new HashSet<int>(), heldBefore = new HashSet<int>();
        public static readonly HashSet<int> Disabled = new HashSet<int>();

        public static bool RadarShown = true;
        public static string Timecycle = "";
        public static float TimecycleStrength;
        public static readonly HashSet<string> LoadedTextureDicts = new HashSet<string>();

        // What was drawn this frame, and the notifications not yet printed.
        public static readonly List<string> Texts = new List<string>(), Sprites = new List<string>(), HudShown = new List<string>();
        public static readonly List<string> Notifications = new List<string>();

        public static Vector3 PlayerForward => new Vector3(-Sin(PlayerHeading), Cos(PlayerHeading), 0f);
        public static Vector3 PlayerRight => new Vector3(Cos(PlayerHeading), Sin(PlayerHeading), 0f);

        /// <summary>The gameplay camera orbits 3.5 m behind the player, along its own heading.</summary>
        public static Vector3 GameplayPosition
        {
            get
            {
                float h = GameplayRotation.Z, p = GameplayRotation.X;
                var back = new Vector3(Sin(h) * Cos(p), -Cos(h) * Cos(p), -Sin(p));
                return PlayerPosition + new Vector3(0f, 0f, 0.7f) + back * 3.5f;
            }
        }

        /// <summary>Starts a frame: the typed controls take effect and last frame's drawing is cleared.</summary>
        public static void BeginFrame()
        {
            Frame++;
            heldBefore = held;
            held = new HashSet<int>(Holds.Concat(Presses));
            Presses.Clear();
            Disabled.Clear();
            Texts.Clear();
            Sprites.Clear();
            HudShown.Clear();
        }

        public static bool IsHeld(int control) => held.Contains(control);
        public static bool IsJustPressed(int control) => held.Contains(control) && !heldBefore.Contains(control);

        public static int CreateCamera(Vector3 position, Vector3 rotation, float fov)
        {
            Cameras[nextCameraHandle] = new CamState { Position = position, Rotation = rotation, Fov = fov };
            ActiveCamera = nextCameraHandle;
            return nextCameraHandle++;
        }

        public static CamState Cam(int handle) => Cameras.TryGetValue(handle, out CamState c) ? c : null;

        public static void DestroyCamera(int handle)
        {
            Cameras.Remove(handle);
            if (ActiveCamera == handle) { ActiveCamera = -1; }
        }

        /// <summary>Where a point lands on the screen (0..1) as the rendering camera sees it.</summary>
        public static bool WorldToScreen(Vector3 point, out float x, out float y)
        {
            CamState c = Cam(RenderingCamera);
            Vector3 from = c?.Position ?? GameplayPosition, rot = c?.Rotation ?? GameplayRotation;
            float fov = c?.Fov ?? 50f;
            Vector3 d = point - from;
            float heading = (float)(Math.Atan2(-d.X, d.Y) * 180 / Math.PI);
            float pitch = (float)(Math.Atan2(d.Z, Math.Sqrt(d.X * d.X + d.Y * d.Y)) * 180 / Math.PI);
            float yaw = ((heading - rot.Z) % 360 + 540) % 360 - 180;
            x = 0.5f - yaw / fov;
            y = 0.5f - (pitch - rot.X) / (fov * 9 / 16);
            return x >= 0 && x <= 1 && y >= 0 && y <= 1;
        }

        public static string Describe(Vector3 v) =>
            string.Format(CultureInfo.InvariantCulture, "({0:0.####}, {1:0.####}, {2:0.####})", v.X, v.Y, v.Z);

        static float Sin(float degrees) => (float)Math.Sin(degrees * Math.PI / 180);
        static float Cos(float degrees) => (float)Math.Cos(degrees * Math.PI / 180);
    }
}
