/*
 * Runs the host program as a separate process, each time in a fresh copy of the game folder seeded
 * with one ini file, and reads its printed output. This way each test sees a clean start of the
 * mod instead of the shared in-process one.
 */
using System.IO;
using Xunit;

namespace ViewPointV.Tests
{
    /// <summary>Job 15: the ini files, read at a start of the host program, each in a fresh game folder.</summary>
    [Collection("game")]
    public class SettingsTests
    {
        /// <summary>
        /// The copy holds no ini files, so apart from the one written here, every setting takes its
        /// default.
        /// </summary>
        static string FolderWith(string file, string text)
        {
            string folder = Game.CopyGameFolder();
            Directory.CreateDirectory(Path.Combine(folder, "scripts", "ViewPointV"));
            File.WriteAllText(Path.Combine(folder, "scripts", "ViewPointV", file), text);
            return folder;
        }

        [Fact]
        public void Job15_ASwitchAndTheKeyBindingsAreKeptBetweenStarts()
        {
            string folder = FolderWith("Controls.ini", "[CONTROLS]\nmenuKey = F11\n");
            // Two presses from the default close view give view mode 2; a second start with the
            // same folder must still show that mode, read back from the saved ini.
            Assert.Contains("view modes: on foot 2", Game.RunProgram(folder, "press NextCamera\npress NextCamera\nstate"));

            string output = Game.RunProgram(folder, "run 2\nstate\nkey F11\nstate");
            Assert.Contains("view modes: on foot 2", output);
            Assert.Contains("text: menu: ~q~View~f~Point~w~V / Main Menu", output);
            Assert.DoesNotContain("stopped", output);
        }

        [Fact]
        public void ASavedCameraThatIsNoLongerEnabledStartsFromTheFirstEnabledOne()
        {
            string folder = FolderWith("ViewPointV.ini", "[ACTIVECAMLIST]\nonFootDrone = False\n[CURRENT]\nonFoot = onFootDrone\n");
            string output = Game.RunProgram(folder, "run 3\nstate");
            Assert.Contains("camera: gameplay", output);
            Assert.Contains("view modes: on foot 0", output);
        }

        [Fact]
        public void CinematicChaseCameraUsesItsSavedFovFromTheStart()
        {
            string folder = FolderWith("CinematicChaseCamSettings.ini", "[SETTINGS]\nmaxFOV = 10\n");
            string output = Game.RunProgram(folder, "vehicle SULTAN\n" + string.Concat(System.Linq.Enumerable.Repeat("press NextCamera\n", 6)) + "state");
            Assert.Matches(@"camera: \d+ fov 70 ", output);
        }
    }
}
