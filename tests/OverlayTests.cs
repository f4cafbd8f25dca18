/*
 * Checks the body-camera overlay on the head camera: the timestamp and device text, the logo
 * sprite and the menu choice that changes it, and the reticle dot, which is drawn only while
 * aiming.
 */
using Xunit;

namespace ViewPointV.Tests
{
    /// <summary>Jobs 13 and 14: the body-camera overlay and the reticle dot.</summary>
    [Collection("game")]
    public class OverlayTests
    {
        public OverlayTests() { Game.Reset(); }

        [Fact]
        public void Job13_OverlayDrawsTheTimeTextAndLogoAndTheMenuChangesTheLogo()
        {
            Game.SwitchTo("onFootHeadGoPro");
            Assert.Matches(@"text: \d{4}-\d\d-\d\d T\d\d:\d\d:\d\dZ \| AXON BODY 3 X071088133", Game.State);
            Assert.Contains("sprite: scripts/ViewPointV/Overlay/logo.png at (1224.3, 15) size 42.7", Game.State);

            Game.Run("key F10");
            // Pressing right on the Logo item picks the next logo, which is saved to
            // OverlaySettings.ini and drawn from logo2.png after a tick; pressing left at the end
            // puts the first logo back.
            Game.Menu("Configure Overlay;accept;Logo;right");
            Assert.Contains("logo = Motorola", Game.Ini("OverlaySettings.ini"));
            Game.Run("run 1");
            Assert.Contains("sprite: scripts/ViewPointV/Overlay/logo2.png", Game.State);
            Game.Menu("left");
        }

        [Fact]
        public void Job14_AimingDrawsTheReticleDot()
        {
            Game.SwitchTo("onFootHeadGoPro");
            Assert.DoesNotContain("hits_dot", Game.State);
            Game.Run("aim on", "run 3");
            Assert.Contains("sprite: srange_gen/hits_dot at (", Game.State);
        }
    }
}
