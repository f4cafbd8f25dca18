using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Host;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ViewPointV.Tests
{
    [CollectionDefinition("game")]
    public class GameCollection { }

    /// <summary>
    /// The mod, started once through the host stand-in in a copy of the game folder (its state is
    /// static), driven with the same commands a player types.
    /// </summary>
    public static class Game
    {
        static readonly ScriptHost host = new ScriptHost();
        public static readonly string Folder = CopyGameFolder();
        public static readonly string StartLog;

        static Game()
        {
            var log = new StringWriter();
            host.Start(Folder, log);
            StartLog = log.ToString();
        }

        /// <summary>The built game folder (game/ at the top of the checkout), copied without ini files.</summary>
        public static string CopyGameFolder()
        {
            string source = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(source, "game", "Host.exe"))) { source = Path.GetDirectoryName(source.TrimEnd('/')); }
            source = Path.Combine(source, "game");
            string target = Path.Combine(Path.GetTempPath(), "viewpointv-" + Guid.NewGuid().ToString("N"));
            foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories).Where(f => !f.EndsWith(".ini")))
            {
                string copy = Path.Combine(target, file.Substring(source.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            return target;
        }

        public static ScriptHost Host => host;

        /// <summary>Starts the host program as a player does, in the given game folder, with typed input.</summary>
        public static string RunProgram(string folder, string input)
        {
            var start = new System.Diagnostics.ProcessStartInfo("mono", $"Host.exe \"{folder}\"")
            {
                WorkingDirectory = folder, RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false,
            };
            using (var program = System.Diagnostics.Process.Start(start))
            {
                program.StandardInput.Write(input + "\nquit\n");
                program.StandardInput.Close();
                string output = program.StandardOutput.ReadToEnd();
                program.WaitForExit();
                return output;
            }
        }

        public static string Run(params string[] commands)
        {
            var output = new StringWriter();
            foreach (string command in commands) { host.Command(command, output); }
            return output.ToString();
        }

        public static string State => ScriptHost.State();

        public static string Line(string prefix) => State.Split('\n').FirstOrDefault(l => l.StartsWith(prefix))?.TrimEnd() ?? "";

        public static string Camera => Line("camera:");

        public static float Fov => float.Parse(Regex.Match(Camera, @"fov ([\d.]+)").Groups[1].Value, CultureInfo.InvariantCulture);

        public static object Static(string type, string field) =>
            host.Mod.GetType("ViewPointV." + type).GetField(field, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).GetValue(null);

        public static string OnFootCamera =>
            ((System.Collections.Generic.List<string>)Static("CameraManager", "activeOnFootCameras"))[(int)Static("CameraManager", "currentOnFootCamera")];

        public static string InVehicleCamera =>
            ((System.Collections.Generic.List<string>)Static("CameraManager", "activeInVehicleCameras"))[(int)Static("CameraManager", "currentInVehicleCamera")];

        public static string Ini(string file) => File.ReadAllText(Path.Combine(Folder, "scripts", "ViewPointV", file));

        /// <summary>The player on foot, idle and unarmed, every menu closed.</summary>
        public static void Reset()
        {
            Run("onfoot", "aim off", "shoot off", "sprint off", "reload off", "weapon Unarmed", "speed 0", "steer 0",
                "camrot 0 0 0", "release Aim", "release VehLookBehind", "run 1");
            for (int i = 0; i < 4 && State.Contains("text: menu:"); i++) { Run("press FrontendCancel"); }
        }

        /// <summary>Presses the next-camera control until the named camera is the current one.</summary>
        public static void SwitchTo(string camera)
        {
            for (int i = 0; i < 12 && Current() != camera; i++) { Run("press NextCamera"); }
            Assert.Equal(camera, Current());
            Run("run 3");
        }

        static string Current() => SHVDN.Sim.Place == SHVDN.PlayerPlace.InVehicle ? InVehicleCamera : OnFootCamera;

        /// <summary>
        /// Menu input, steps split by ';': up, down, left, right, accept or cancel, pressed once or
        /// "right*5" times; any other step selects the visible item of that title by pressing down.
        /// </summary>
        public static void Menu(string steps)
        {
            foreach (string step in steps.Split(';'))
            {
                string[] move = step.Split('*');
                if (new[] { "up", "down", "left", "right", "accept", "cancel" }.Contains(move[0]))
                {
                    for (int i = 0; i < (move.Length > 1 ? int.Parse(move[1]) : 1); i++)
                    {
                        Run("press Frontend" + char.ToUpper(move[0][0]) + move[0].Substring(1));
                    }
                    continue;
                }
                var selected = new Regex("^text: > " + Regex.Escape(step) + @"( \[.\]| <[^>]*>| >>| < .* >)?( \(disabled\))?$", RegexOptions.Multiline);
                for (int i = 0; i < 20 && !selected.IsMatch(State.Replace("\r", "")); i++) { Run("press FrontendDown"); }
                Assert.Matches(selected, State.Replace("\r", ""));
            }
        }

        public static string MenuTitle => Line("text: menu:");
    }
}
