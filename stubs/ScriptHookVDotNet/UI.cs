// Stand-in for ScriptHookVDotNet v3's GTA.UI: drawing and notifications are recorded in Sim.cs for
// the host's state print instead of being shown on a screen.
using System.Drawing;
using System.Globalization;
using System.IO;
using SHVDN;

namespace GTA.UI
{
    public static class Notification
    {
        /// <summary>
        /// Records only subject and message; nothing is shown on screen.
        /// </summary>
        public static void Show(NotificationIcon icon, string sender, string subject, string message, bool fadeIn, bool blinking) =>
            Sim.Notifications.Add(subject + " " + message);
    }

    public static class Screen
    {
        /// <summary>
        /// Always 1920 by 1080, whatever the real screen is.
        /// </summary>
        public static Size Resolution => new Size(1920, 1080);
    }

    public class TextElement
    {
        readonly string caption;
        readonly PointF position;
        /// <summary>
        /// Scale, color, font and alignment are ignored; Draw only records the caption.
        /// </summary>
        public TextElement(string caption, PointF position, float scale, Color color, Font font, Alignment alignment)
        {
            this.caption = caption;
            this.position = position;
        }
        public bool Enabled { get; set; }
        public void Draw()
        {
            if (Enabled) { Sim.Texts.Add(caption.Replace("\n", " | ")); }
        }
    }

    /// <summary>A texture file drawn on screen; as in the game, the file must exist.</summary>
    public class CustomSprite
    {
        readonly string file;
        readonly SizeF size;
        readonly PointF position;
        public CustomSprite(string filename, SizeF size, PointF position)
        {
            file = filename.Replace('\\', Path.DirectorySeparatorChar);
            if (!File.Exists(file)) { throw new FileNotFoundException(file); }
            this.size = size;
            this.position = position;
        }
        public bool Enabled { get; set; }
        public void Draw()
        {
            if (Enabled)
            {
                Sim.Sprites.Add(string.Format(CultureInfo.InvariantCulture, "{0} at ({1:0.#}, {2:0.#}) size {3:0.#}",
                    file.Replace(Path.DirectorySeparatorChar, '/'), position.X, position.Y, size.Width));
            }
        }
    }

    public enum Font { ChaletLondon = 0, HouseScript = 1, Monospace = 2, ChaletComprimeCologne = 4, Pricedown = 7 }
    public enum Alignment { Center, Left, Right }
    public enum NotificationIcon { GTAO }
}
