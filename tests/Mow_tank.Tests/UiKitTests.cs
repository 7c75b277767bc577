/*
 * Checks UiKit font and theme handling and its move to the recycle bin. Font and skin are
 * process-wide, so those tests save the active value first and restore it in finally. An unknown
 * font family falls back to Segoe UI, and sizes are clamped (3 becomes 6, 40 becomes 16). Theme
 * names are trimmed and lowercased, and unknown or null names give "system".
 */
using System.IO;
using TortaNor.Core;
using TortaNor.UI;
using Xunit;

namespace Mow_tank.Tests
{
    public class UiKitTests
    {
        [Fact]
        public void UnknownFontFallsBackToSegoeUiAndTheSizeIsClamped()
        {
            string family = UiKit.ActiveFontFamily;
            float size = UiKit.ActiveFontSize;
            try
            {
                // Both the family and the size are out of range: the family does not exist and 3
                // is below the lowest size.
                UiKit.ApplyFont("NoSuchFont At All_zzz", 3f);
                Assert.Equal("Segoe UI", UiKit.ActiveFontFamily);
                Assert.Equal(6f, UiKit.ActiveFontSize);
                // Where Segoe UI is not installed the font is drawn with a family that is.
                Assert.Contains(UiKit.UiFont.FontFamily.Name, UiKit.FontFamilies());

                // The first family listed is surely installed, so no fallback applies and only the
                // size is clamped.
                string installed = UiKit.FontFamilies()[0];
                UiKit.ApplyFont(installed, 40f);
                Assert.Equal(installed, UiKit.ActiveFontFamily);
                Assert.Equal(16f, UiKit.ActiveFontSize);
                Assert.Equal(installed, UiKit.UiFont.FontFamily.Name);
            }
            finally
            {
                UiKit.ApplyFont(family, size);
            }
        }

        [Fact]
        public void SkinsHaveCaptionsAndNormalizeFallsBackToSystem()
        {
            if (Loc.Table("en") == null) LocStrings.Install();
            Assert.Equal(new[] { "system", "light", "dark", "steel", "warm" }, Theme.Skins);
            // Each skin needs an English caption under the key "theme.<skin>".
            foreach (string skin in Theme.Skins) Assert.True(Loc.Table("en").ContainsKey("theme." + skin), skin);

            Assert.Equal("dark", Theme.Normalize(" Dark "));
            Assert.Equal("system", Theme.Normalize("neon"));
            Assert.Equal("system", Theme.Normalize(null));

            string keep = Theme.Skin;
            try
            {
                // Apply normalizes too, so "DARK" becomes "dark".
                Theme.Apply("DARK");
                Assert.Equal("dark", Theme.Skin);
                Assert.True(Theme.IsDark);
                Theme.Apply("warm");
                Assert.False(Theme.IsDark);
            }
            finally
            {
                Theme.Apply(keep);
            }
        }

        [Fact]
        public void MoveToRecycleBinTakesTheModFolderAway()
        {
            using (TempDir t = new TempDir())
            {
                // Sub creates mods\m1, and GetDirectoryName gives the mod folder itself.
                string mod = Path.GetDirectoryName(t.Sub(@"mods\m1\mod.info"));
                File.WriteAllText(Path.Combine(mod, "mod.info"), "mod {name \"m1\"}");
                Assert.True(UiKit.MoveToRecycleBin(mod));
                Assert.False(Directory.Exists(mod));
                // The folder is gone, so a second move reports false.
                Assert.False(UiKit.MoveToRecycleBin(mod));
            }
        }
    }
}
