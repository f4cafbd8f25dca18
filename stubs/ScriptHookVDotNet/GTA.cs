// Stand-in for ScriptHookVDotNet v3's GTA namespace: only the members the mod calls, each reading or
// writing the in-memory world of Sim.cs instead of the game.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GTA.Math;
using SHVDN;

namespace GTA
{
    public abstract class Script
    {
        public event EventHandler Tick;
        public event KeyEventHandler KeyDown;
        public event KeyEventHandler KeyUp;

        // Raised by the host program, as the real script host does.
        public void RaiseTick() => Tick?.Invoke(this, EventArgs.Empty);
        public void RaiseKeyDown(KeyEventArgs e) => KeyDown?.Invoke(this, e);
        public void RaiseKeyUp(KeyEventArgs e) => KeyUp?.Invoke(this, e);
    }

    public static class World
    {
        public static Camera CreateCamera(Vector3 position, Vector3 rotation, float fov) =>
            new Camera(Sim.CreateCamera(position, rotation, fov));

        /// <summary>
        /// Never null: it wraps the rendering camera's handle, -1 for the gameplay camera. Null stops
        /// rendering scripted cameras; any other camera is made active, if it exists, and they render again.
        /// </summary>
        public static Camera RenderingCamera
        {
            get => new Camera(Sim.RenderingCamera);
            set
            {
                if (value != null && Sim.Cam(value.Handle) != null) { Sim.ActiveCamera = value.Handle; }
                Sim.RenderScriptCams = value != null;
            }
        }

        public static void DestroyAllCameras()
        {
            Sim.Cameras.Clear();
            Sim.ActiveCamera = -1;
        }

        /// <summary>
        /// Always returns a result that hit nothing, where ScriptHookVDotNet casts a ray through
        /// the game world.
        /// </summary>
        public static RaycastResult Raycast(Vector3 source, Vector3 target, IntersectFlags flags, Entity ignore = null) => new RaycastResult();
    }

    public static class Game
    {
        public static Player Player { get; } = new Player();
        /// <summary>
        /// Both are fixed to false here, while the game reports its actual loading and pause state.
        /// </summary>
        public static bool IsLoading => false;
        public static bool IsPaused => false;
    }

    public class Player
    {
        public Ped Character { get; } = new Ped();
    }

    public class Entity
    {
        public int Handle { get; protected set; }
        /// <summary>
        /// Every entity, vehicles and peds alike, reports the player's position and heading here,
        /// unlike the game, where each entity has its own.
        /// </summary>
        public virtual Vector3 Position => Sim.PlayerPosition;
        public virtual Vector3 Rotation => new Vector3(0f, 0f, Sim.PlayerHeading);
        public float Heading { get => Sim.PlayerHeading; set => Sim.PlayerHeading = (value % 360 + 360) % 360; }
        public Vector3 Velocity { get => Sim.PlayerVelocity; set => Sim.PlayerVelocity = value; }
        public Vector3 ForwardVector => Sim.PlayerForward;
        public Vector3 RightVector => Sim.PlayerRight;
        /// <summary>
        /// The up vector and the height above ground are fixed in this stub; in the game they
        /// follow the entity's tilt and the ground beneath it.
        /// </summary>
        public Vector3 UpVector => new Vector3(0f, 0f, 1f);
        public float HeightAboveGround => 0.5f;
        public Model Model => new Model();
    }

    public struct Model
    {
        /// <summary>
        /// Every model has the same fixed size here, where the game gives each model its own
        /// dimensions.
        /// </summary>
        public (Vector3 rearBottomLeft, Vector3 frontTopRight) Dimensions =>
            (new Vector3(-0.95f, -2.3f, -0.7f), new Vector3(0.95f, 2.3f, 0.7f));
    }

    public class Ped : Entity
    {
        public Ped() { Handle = Sim.PlayerHandle; }
        public Vehicle CurrentVehicle => Sim.Place == PlayerPlace.InVehicle ? new Vehicle() : null;
        public Vehicle VehicleTryingToEnter => Sim.Place == PlayerPlace.Approaching ? new Vehicle() : null;
        public bool IsInVehicle() => Sim.Place == PlayerPlace.InVehicle;
        public bool IsOnFoot => Sim.Place != PlayerPlace.InVehicle;
        public bool IsAiming => Sim.Aiming;
        public bool IsReloading => Sim.Reloading;
        public bool IsSprinting => Sim.Sprinting;
        public bool IsShooting => Sim.Shooting;
        /// <summary>
        /// Falling, being in the air and getting up are always false here, whatever the ped is
        /// doing.
        /// </summary>
        public bool IsFalling => false;
        public bool IsInAir => false;
        public bool IsGettingUp => false;
        public WeaponCollection Weapons { get; } = new WeaponCollection();
    }

    public class Vehicle : Entity
    {
        public Vehicle() { Handle = Sim.VehicleHandle; }
        public string DisplayName => Sim.VehicleName;
        public float Speed => Sim.VehicleSpeed;
        public float SteeringAngle => Sim.VehicleSteering;
        /// <summary>
        /// The engine always reads as running and never starting, and no vehicle is ever a
        /// helicopter, unlike the game.
        /// </summary>
        public bool IsEngineRunning => true;
        public bool IsEngineStarting => false;
        public bool IsAircraft => Sim.VehicleIsAircraft;
        public bool IsPlane => Sim.VehicleIsAircraft;
        public bool IsHelicopter => false;
    }

    public class Prop : Entity
    {
        public Prop() { Handle = Sim.WeaponHandle; }
        public override Vector3 Position => Sim.PlayerPosition + Sim.PlayerForward * 0.4f + new Vector3(0f, 0f, 1.3f);
    }

    public class WeaponCollection
    {
        public Weapon Current => new Weapon();
        public Prop CurrentWeaponObject => new Prop();
    }

    public class Weapon
    {
        public WeaponGroup Group => Sim.Weapon;
        /// <summary>
        /// Every weapon reports Unarmed as its hash here, so a comparison with any other hash is
        /// false.
        /// </summary>
        public WeaponHash Hash => WeaponHash.Unarmed;
        public static bool operator ==(Weapon weapon, WeaponHash hash) => weapon?.Hash == hash;
        public static bool operator !=(Weapon weapon, WeaponHash hash) => !(weapon == hash);
        public override bool Equals(object obj) => obj is Weapon;
        public override int GetHashCode() => (int)Hash;
    }

    /// <summary>A scripted camera by handle; members of a handle that doesn't exist do nothing.</summary>
    public class Camera
    {
        public Camera(int handle) { Handle = handle; }
        public int Handle { get; }
        CamState State => Sim.Cam(Handle);
        public float NearClip { set { if (State != null) State.NearClip = value; } }
        public float FarClip { set { if (State != null) State.FarClip = value; } }
        public float FieldOfView { set { if (State != null) State.Fov = value; } }
        public Vector3 Position { set { if (State != null) State.Position = value; } }
        public Vector3 Rotation
        {
            get => State?.Rotation ?? Vector3.Zero;
            set { if (State != null) State.Rotation = value; }
        }
        public void PointAt(Vector3 target) { if (State != null) State.PointAt = target; }
        public void StopPointing() { if (State != null) State.PointAt = null; }
        public void Delete() => Sim.DestroyCamera(Handle);

        public static bool operator ==(Camera a, Camera b) => a is null ? b is null : !(b is null) && a.Handle == b.Handle;
        public static bool operator !=(Camera a, Camera b) => !(a == b);
        public override bool Equals(object obj) => obj is Camera c && c.Handle == Handle;
        public override int GetHashCode() => Handle;
    }

    public static class GameplayCamera
    {
        public static Vector3 Position => Sim.GameplayPosition;
        public static Vector3 Rotation => Sim.GameplayRotation;
        public static float RelativeHeading
        {
            get => ((Sim.GameplayRotation.Z - Sim.PlayerHeading) % 360 + 540) % 360 - 180;
            set => Sim.GameplayRotation.Z = Sim.PlayerHeading + value;
        }
        public static float RelativePitch { get => Sim.GameplayRotation.X; set => Sim.GameplayRotation.X = value; }
        public static void ClampYaw(float min, float max) => RelativeHeading = System.Math.Max(min, System.Math.Min(max, RelativeHeading));
        public static void ClampPitch(float min, float max) => RelativePitch = System.Math.Max(min, System.Math.Min(max, RelativePitch));
    }

    /// <summary>An ini file: sections and keys are case-insensitive, and Save writes it back.</summary>
    public class ScriptSettings
    {
        readonly string path;
        readonly Dictionary<string, Dictionary<string, string>> sections =
            new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

        ScriptSettings(string path) { this.path = path; }

        public static ScriptSettings Load(string path)
        {
            var settings = new ScriptSettings(path.Replace('\\', Path.DirectorySeparatorChar));
            if (!File.Exists(settings.path)) { return settings; }
            string section = "";
            foreach (string raw in File.ReadAllLines(settings.path))
            {
                string line = raw.Trim();
                if (line.StartsWith("[") && line.EndsWith("]")) { section = line.Substring(1, line.Length - 2).Trim(); }
                else if (line.Contains("=") && !line.StartsWith(";"))
                {
                    int i = line.IndexOf('=');
                    settings.SetValue(section, line.Substring(0, i).Trim(), line.Substring(i + 1).Trim());
                }
            }
            return settings;
        }

        public T GetValue<T>(string section, string name, T defaultValue)
        {
            if (!sections.TryGetValue(section, out var keys) || !keys.TryGetValue(name, out string text)) { return defaultValue; }
            try
            {
                if (typeof(T).IsEnum) { return (T)Enum.Parse(typeof(T), text, true); }
                return (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is InvalidCastException || e is OverflowException)
            {
                return defaultValue;
            }
        }

        public void SetValue<T>(string section, string name, T value)
        {
            if (!sections.TryGetValue(section, out var keys))
            {
                sections[section] = keys = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            }
            keys[name] = Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public void Save()
        {
            string folder = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(folder)) { Directory.CreateDirectory(folder); }
            File.WriteAllLines(path, sections.SelectMany(s =>
                new[] { "[" + s.Key + "]" }.Concat(s.Value.Select(k => k.Key + " = " + k.Value)).Concat(new[] { "" })));
        }
    }

    public struct RaycastResult
    {
        public bool DidHit => false;
        public Vector3 HitPosition => Vector3.Zero;
    }

    public static class Audio
    {
        /// <summary>
        /// The body is empty, so no audio flag takes effect, unlike the game, which sets the flag.
        /// </summary>
        public static void SetAudioFlag(AudioFlags flag, bool toggle) { }
    }

    public enum Bone { SKEL_Neck_1 = 39317 }
    public enum Control { Sprint = 21, MoveUpOnly = 32, MoveDownOnly = 33, MoveLeftOnly = 34, MoveRightOnly = 35 }
    public enum IntersectFlags { Everything = -1 }
    public enum WeaponGroup { Unarmed, Pistol, SMG, AssaultRifle, MG, Shotgun, Sniper, Heavy, Thrown, DigiScanner }
    public enum WeaponHash { Unarmed, StunGun }
    public enum AudioFlags { ForceSniperAudio }
    public enum DrivingStyle { Normal }
}
