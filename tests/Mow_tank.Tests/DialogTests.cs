/*
 * Drives dialogs and their static helpers without showing them. It covers the optional-files
 * picker and KeepOptional trimming an install plan, and PackForm writing package, zip and backup
 * copies. It also covers the text page's wrapping find and case-blind replace, the text editor
 * saving in each file's own encoding, and the reinforcement form writing and then removing a units
 * entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using TortaNor.Core;
using TortaNor.UI;
using Xunit;

namespace Mow_tank.Tests
{
    public class DialogTests
    {
        static PlannedFile File_(string path, bool optional, string group)
        {
            PlannedFile pf = new PlannedFile();
            pf.FullPath = path; pf.Optional = optional; pf.OptionalGroup = group;
            return pf;
        }

        [Fact]
        public void OptionalFilesAreAllKeptUntilUnticked()
        {
            InstallResult plan = new InstallResult();
            plan.Planned.Add(File_(@"C:\m\model.def", false, ""));
            plan.Planned.Add(File_(@"C:\m\gun\a", true, "shared"));
            plan.Planned.Add(File_(@"C:\m\sound\b.ogg", true, "pack"));
            using (OptionalFilesForm f = new OptionalFilesForm(plan))
            {
                // The picker opens with every optional file ticked and the required model.def left
                // out.
                Assert.Equal(new[] { @"C:\m\gun\a", @"C:\m\sound\b.ogg" }, new List<string>(f.Selected).ToArray());
                f.Invert();
                Assert.Empty(f.Selected);
                // After SetAll(true) and Invert nothing is ticked, so KeepOptional drops both
                // optional files from the plan.
                f.SetAll(true);
                f.Invert();
                PackageInstaller.KeepOptional(plan, f.Selected);
            }
            Assert.Equal(@"C:\m\model.def", Assert.Single(plan.Planned).FullPath);
        }

        [Fact]
        public void PackWritesPlainPackageAndOnlyTheTickedExtras()
        {
            using (TempDir t = new TempDir())
            {
                string mod = PackageTests.MakeModel(t, "m35");
                string outDir = Path.Combine(t.Path, "out");
                // With both flags on, the package, a zip and a .mow_bak copy come back in that
                // order, and written[0], [1] and [2] index them below.
                List<string> written = PackForm.Write(mod, "m35", "M35 truck", outDir, true, true);
                Assert.Equal(new[] { "m35.mow_quanolia", "m35.zip", "m35.mow_bak" }, written.ConvertAll(Path.GetFileName).ToArray());
                string format;
                QuanoliaPackage back = PackageIo.LoadPackage(written[2], out format);
                Assert.Equal("raw", format);
                Assert.Equal("M35 truck", back.DisplayName);
                // The zip holds only the package, and the backup is a byte-for-byte copy of it.
                Assert.Equal(new[] { "m35.mow_quanolia" }, ZipStore.List(written[1]).ToArray());
                Assert.Equal(File.ReadAllBytes(written[0]), File.ReadAllBytes(written[2]));

                // With both flags off only the package is written and no zip appears.
                Assert.Single(PackForm.Write(mod, "m36", "", outDir, false, false));
                Assert.False(File.Exists(Path.Combine(outDir, "m36.zip")));
            }
        }

        [Fact]
        public void FindWrapsBothWaysAndReplaceAllIgnoresCase()
        {
            const StringComparison ic = StringComparison.OrdinalIgnoreCase;
            string text = "ab xab AB";
            // Searching forward from the hit at 0 skips it and returns 4; the upper-case AB at 7
            // also counts because the comparison ignores case.
            Assert.Equal(4, ExtPage.FindFrom(text, "ab", 0, 2, true, ic));
            Assert.Equal(0, ExtPage.FindFrom(text, "ab", 7, 2, true, ic));     // past the last one: wraps to the top
            Assert.Equal(7, ExtPage.FindFrom(text, "ab", 0, 2, false, ic));    // before the first one: wraps to the end
            // No hit anywhere gives -1, even after wrapping.
            Assert.Equal(-1, ExtPage.FindFrom(text, "zz", 3, 0, true, ic));
            int count;
            // Case-blind, "AB" matches the leading "ab", the "ab" inside "xab" and the final "AB":
            // three replacements.
            Assert.Equal("c xc c", ExtPage.ReplaceEvery(text, "AB", "c", ic, out count));
            Assert.Equal(3, count);
        }

        [Fact]
        public void EditorSaveKeepsTheFileEncoding()
        {
            using (TempDir t = new TempDir())
            {
                string gbk = t.Sub("a.def"), utf = t.Sub("b.def");
                // One file is non-ASCII text in the ANSI code page and the other is ASCII behind a
                // UTF-8 byte order mark; each must come back in its own encoding.
                File.WriteAllBytes(gbk, ByteUtil.Ansi.GetBytes("{name \"坦克\"}"));
                File.WriteAllBytes(utf, new byte[] { 0xEF, 0xBB, 0xBF, (byte)'{', (byte)'}' });
                foreach (string path in new[] { gbk, utf })
                    using (TextEditorForm f = new TextEditorForm(ModEditor.ReadText(path)))
                    {
                        TextBox text = Editor(f);
                        // A child block is inserted before every closing brace, so the saved text
                        // differs in both files.
                        text.Text = text.Text.Replace("}", " {fore 1}}");
                        Assert.True(f.Save());
                    }
                Assert.Equal(ByteUtil.Ansi.GetBytes("{name \"坦克\" {fore 1}}"), File.ReadAllBytes(gbk));
                // The BOM stays in front, and the 11 bytes after it are the edited text "{ {fore
                // 1}}".
                Assert.Equal(new byte[] { 0xEF, 0xBB, 0xBF }, new List<byte>(File.ReadAllBytes(utf)).GetRange(0, 3).ToArray());
                Assert.Equal("{ {fore 1}}", Encoding.UTF8.GetString(File.ReadAllBytes(utf), 3, 11));
            }
        }

        /// <summary>
        /// Depth-first search for the first multiline TextBox, taken here as the editor's text
        /// area; returns null if there is none.
        /// </summary>
        static TextBox Editor(Control c)
        {
            foreach (Control child in c.Controls)
            {
                TextBox tb = child as TextBox;
                if (tb != null && tb.Multiline) return tb;
                tb = Editor(child);
                if (tb != null) return tb;
            }
            return null;
        }

        [Fact]
        public void ReinforceWritesTheGuessedSideAndCategoryThenRemovesIt()
        {
            using (TempDir t = new TempDir())
            {
                string mod = Path.Combine(t.Path, "mod");
                string vehicles = t.Sub(@"mod\resource\set\multiplayer\units\vehicles.set");
                File.WriteAllText(vehicles, "(define \"v\")", Encoding.ASCII);
                string status = "";
                // The unit path holds a ger folder and both category arguments are heavy; the
                // expected entry carries s(ger) and t(all heavy).
                using (ReinforceForm f = new ReinforceForm(mod, t.Path, "t90_mbt", @"tank\ger\t90_mbt", "heavy", "heavy", null))
                {
                    // Captures the form's status text instead of showing it.
                    f.StatusSink = s => status = s;
                    f.DoWrite();
                }
                string units = File.ReadAllText(ReinforcementInjector.UnitsPath(mod), Encoding.ASCII);
                Assert.Contains("{\"t90_mbt\" (\"v\" c(0) t(all heavy) s(ger)", units);
                Assert.Contains("{cost 350}", units);
                Assert.Equal(Loc.T("rein.added", "t90_mbt"), status);
                // vehicles.set now names the units file.
                Assert.Contains(ReinforcementInjector.UnitsFileName, File.ReadAllText(vehicles, Encoding.ASCII));

                // Removal needs only the mod, the root and the unit name.
                using (ReinforceForm f = new ReinforceForm(mod, t.Path, "t90_mbt", "", "", "", null))
                    f.DoRemove();
                Assert.False(File.Exists(ReinforcementInjector.UnitsPath(mod)));
                // Removal deletes the units file and leaves vehicles.set with only its original
                // define, now ending in CRLF.
                Assert.Equal("(define \"v\")\r\n", File.ReadAllText(vehicles, Encoding.ASCII));
            }
        }
    }
}
