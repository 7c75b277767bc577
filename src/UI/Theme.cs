using System;
using System.Drawing;

namespace TortaNor.UI
{
    /// <summary>
    /// The interface skin, chosen once at start (Settings.Theme) and read by every form for its
    /// colours. "system" takes the Windows colours; the others are fixed tables.
    /// </summary>
    internal static class Theme
    {
        /// <summary>The skins in the order the settings list them (each has a "theme." string).</summary>
        public static readonly string[] Skins = { "system", "light", "dark", "steel", "warm" };

        private static string _skin = "system";
        // Bg, Surface, Text, Muted, Success, Danger, Accent (selected menu item / tab).
        private static Color[] _c = Table("system");

        public static string Skin { get { return _skin; } }
        public static Color Bg { get { return _c[0]; } }
        public static Color Surface { get { return _c[1]; } }
        public static Color Text { get { return _c[2]; } }
        public static Color Muted { get { return _c[3]; } }
        public static Color Success { get { return _c[4]; } }
        public static Color Danger { get { return _c[5]; } }
        internal static Color Accent { get { return _c[6]; } }
        public static bool IsDark { get { return Bg.GetBrightness() < 0.5f; } }

        /// <summary>A known skin name in lower case; anything else is "system".</summary>
        public static string Normalize(string skin)
        {
            string s = (skin ?? "").Trim().ToLowerInvariant();
            return Array.IndexOf(Skins, s) >= 0 ? s : "system";
        }

        public static void Apply(string skin)
        {
            _skin = Normalize(skin);
            _c = Table(_skin);
        }

        private static Color[] Table(string skin)
        {
            switch (skin)
            {
                case "light": return new[] { C(0xF3F3F3), C(0xFFFFFF), C(0x1F1F1F), C(0x6E6E6E), C(0x1E7B34), C(0xC0392B), C(0xCCE4F7) };
                case "dark": return new[] { C(0x1F2124), C(0x2B2E33), C(0xE6E6E6), C(0x9AA0A6), C(0x6CCB7F), C(0xF28B82), C(0x3A4F6B) };
                case "steel": return new[] { C(0x2C3A4A), C(0x364859), C(0xE4EAF1), C(0xA3B1C2), C(0x7FD18F), C(0xF4978E), C(0x4A6A8C) };
                case "warm": return new[] { C(0xF1E8D8), C(0xFBF6EC), C(0x3B2F23), C(0x7D6B57), C(0x3E7D2C), C(0xB03A2E), C(0xE3CFA8) };
                default: return new[] { SystemColors.Control, SystemColors.Window, SystemColors.ControlText, SystemColors.GrayText,
                    C(0x1E7B34), C(0xC0392B), SystemColors.Highlight };
            }
        }

        private static Color C(int rgb) { return Color.FromArgb(255, Color.FromArgb(rgb)); }
    }
}
