// Stand-in for the game and its script host. It loads the mod from scripts/, creates its Script
// classes, runs frames (typed input first, then Tick on every script) and prints the world's state.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using GTA;
using SHVDN;

namespace Host
{
    public class ScriptHost
    {
        static readonly Dictionary<string, int> ControlNames = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase)
        {
            ["NextCamera"] = 0, ["Sprint"] = 21, ["Aim"] = 25, ["MoveUpOnly"] = 32, ["MoveDownOnly"] = 33,
            ["MoveLeftOnly"] = 34, ["MoveRightOnly"] = 35, ["Duck"] = 36, ["VehLookBehind"] = 79,
            ["FrontendUp"] = 172, ["FrontendDown"] = 173, ["FrontendLeft"] = 174, ["FrontendRight"] = 175,
            ["FrontendAccept"] = 201, ["FrontendCancel"] = 202,
        };

        readonly List<Script> scripts = new List<Script>();
        public Assembly Mod { get; private set; }

        /// <summary>Loads scripts/*.dll of the game folder and creates their scripts in name order.</summary>
        public void Start(string gameFolder, TextWriter output)
        {
            Directory.SetCurrentDirectory(gameFolder);
            // Only ViewPointV.dll is loaded from scripts, whereas ScriptHookVDotNet loads every
            // script assembly it finds in that folder.
            Mod = Assembly.LoadFrom(Path.GetFullPath(Path.Combine("scripts", "ViewPointV.dll")));
            foreach (Type type in Mod.GetTypes().Where(t => typeof(Script).IsAssignableFrom(t) && !t.IsAbstract).OrderBy(t => t.Name, StringComparer.Ordinal))
            {
                try { scripts.Add((Script)Activator.CreateInstance(type, true)); }
                catch (Exception e) { output.WriteLine($"script {type.Name} failed to start: {(e.InnerException ?? e)}"); }
            }
            output.WriteLine($"started {scripts.Count} scripts: {string.Join(", ", scripts.Select(s => s.GetType().Name))}");
        }

        public IEnumerable<string> Running => scripts.Select(s => s.GetType().Name);

        /// <summary>One frame: typed input takes effect, then every script ticks. A script that throws stops.</summary>
        public void RunFrames(int count, TextWriter output)
        {
            for (int n = 0; n < count; n++)
            {
                var started = DateTime.UtcNow;
                Sim.BeginFrame();
                // Ticks run one after another on this thread in a fixed name order, while
                // ScriptHookVDotNet runs each script separately and can space its ticks by an
                // interval.
                foreach (Script script in scripts.ToList())
                {
                    if (!Raise(script, s => s.RaiseTick(), output)) { scripts.Remove(script); }
                }
                // Frames are paced at about 60 a second, like a running game.
                int wait = 16 - (int)(DateTime.UtcNow - started).TotalMilliseconds;
                if (wait > 0) { Thread.Sleep(wait); }
            }
        }

        bool Raise(Script script, Action<Script> action, TextWriter output)
        {
            try { action(script); return true; }
            catch (Exception e)
            {
                output.WriteLine($"script {script.GetType().Name} stopped: {(e is TargetInvocationException ? e.InnerException : e)}");
                return false;
            }
        }

        /// <summary>Carries out one typed command; returns false on quit.</summary>
        public bool Command(string line, TextWriter output)
        {
            string[] w = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0 || w[0].StartsWith("#")) { return true; }
            string arg(int i, string fallback = null) => w.Length > i ? w[i] : fallback ?? throw new ArgumentException("missing argument");
            bool on(int i) => arg(i, "on") == "on";
            float number(int i) => float.Parse(arg(i), CultureInfo.InvariantCulture);
            try
            {
                switch (w[0].ToLowerInvariant())
                {
                    case "run": RunFrames(int.Parse(arg(1, "1")), output); break;
                    case "press": Sim.Presses.Add(Control(arg(1))); RunFrames(2, output); break;
                    case "hold": Sim.Holds.Add(Control(arg(1))); break;
                    case "release": Sim.Holds.Remove(Control(arg(1))); break;
                    case "key": Key(arg(1), int.Parse(arg(2, "1")), output); break;
                    case "onfoot": Sim.Place = PlayerPlace.OnFoot; break;
                    case "approach": Sim.Place = PlayerPlace.Approaching; Sim.VehicleName = arg(1, Sim.VehicleName); break;
                    case "vehicle":
                        Sim.Place = PlayerPlace.InVehicle;
                        Sim.VehicleName = arg(1, Sim.VehicleName);
                        Sim.VehicleIsAircraft = arg(2, "car") == "aircraft";
                        break;
                    case "speed": Sim.VehicleSpeed = number(1); break;
                    case "steer": Sim.VehicleSteering = number(1); break;
                    case "aim": Sim.Aiming = on(1); break;
                    case "shoot": Sim.Shooting = on(1); break;
                    case "sprint": Sim.Sprinting = on(1); break;
                    case "reload": Sim.Reloading = on(1); break;
                    case "weapon": Sim.Weapon = (WeaponGroup)Enum.Parse(typeof(WeaponGroup), arg(1), true); break;
                    case "camrot": Sim.GameplayRotation = new GTA.Math.Vector3(number(1), number(2), number(3)); break;
                    case "state": output.Write(State()); break;
                    case "quit": return false;
                    default: output.WriteLine("unknown command: " + w[0]); break;
                }
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is KeyNotFoundException)
            {
                output.WriteLine($"bad command '{line}': {e.Message}");
            }
            return true;
        }

        static int Control(string name) => int.TryParse(name, out int index) ? index : ControlNames[name];

        /// <summary>KeyDown on every script, the given frames with the key down, then KeyUp.</summary>
        void Key(string name, int frames, TextWriter output)
        {
            var args = new KeyEventArgs((Keys)Enum.Parse(typeof(Keys), name, true));
            foreach (Script script in scripts.ToList()) { Raise(script, s => s.RaiseKeyDown(args), output); }
            RunFrames(frames, output);
            foreach (Script script in scripts.ToList()) { Raise(script, s => s.RaiseKeyUp(args), output); }
        }

        /// <summary>What a player would see after the last frame.</summary>
        public static string State()
        {
            var s = new StringBuilder();
            CamState cam = Sim.Cam(Sim.RenderingCamera);
            s.AppendLine($"frame {Sim.Frame}");
            s.AppendLine(cam == null ? "camera: gameplay" : string.Format(CultureInfo.InvariantCulture,
                "camera: {0} fov {1:0.##} position {2} rotation {3} attached {4}",
                Sim.RenderingCamera, cam.Fov, Sim.Describe(cam.Position), Sim.Describe(cam.Rotation), cam.Attachment));
            s.AppendLine($"view modes: on foot {Sim.FollowPedViewMode}, vehicle {string.Join(" ", Sim.ContextViewModes.Select(c => $"{c.Key}:{c.Value}"))}");
            s.AppendLine($"radar: {(Sim.RadarShown ? "shown" : "hidden")}");
            s.AppendLine(string.Format(CultureInfo.InvariantCulture, "timecycle: {0} {1:0.##}", Sim.Timecycle, Sim.TimecycleStrength));
            foreach (string t in Sim.Texts) { s.AppendLine("text: " + t); }
            foreach (string t in Sim.Sprites) { s.AppendLine("sprite: " + t); }
            foreach (string t in Sim.HudShown) { s.AppendLine("hud: " + t); }
            foreach (string t in Sim.Notifications) { s.AppendLine("notification: " + t); }
            Sim.Notifications.Clear();
            return s.ToString();
        }
    }

    static class Program
    {
        static int Main(string[] args)
        {
            string gameFolder = args.Length > 0 ? args[0] : AppDomain.CurrentDomain.BaseDirectory;
            var host = new ScriptHost();
            host.Start(gameFolder, Console.Out);
            string line;
            while ((line = Console.ReadLine()) != null && host.Command(line, Console.Out)) { }
            return 0;
        }
    }
}
