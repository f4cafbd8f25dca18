/*
 * Checks that the started mod runs one instance of each script type it defines and keeps them all
 * through five host ticks, and that it has written its main ini with the listed cameras enabled.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace ViewPointV.Tests
{
    [Collection("game")]
    public class HostTests
    {
        [Fact]
        public void EveryScriptStartsAndRunsAndTheMainSettingsAreWritten()
        {
            int scripts = Game.Host.Mod.GetTypes().Count(t => typeof(GTA.Script).IsAssignableFrom(t));
            Assert.Equal(scripts, Game.Host.Running.Count());
            // The count is taken again after the ticks, so a script that drops out while running
            // fails the test as well as one that never started.
            Assert.DoesNotContain("stopped", Game.Run("run 5"));
            Assert.Equal(scripts, Game.Host.Running.Count());
            string ini = Game.Ini("ViewPointV.ini");
            Assert.Contains("[ACTIVECAMLIST]", ini);
            foreach (string key in new[] { "defaultOnFootClose", "onFootFP", "onFootWeaponGoPro", "inVehicleFP", "inVehicleDashCam" })
            {
                Assert.Contains(key + " = True", ini);
            }
        }
    }
}
