using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using TortaNor.Core;
using TortaNor.UI;
using Xunit;

namespace Mow_tank.Tests
{
    // The main window's jobs open modal windows that these tests answer; they run alone.
    [CollectionDefinition("MainWindow", DisableParallelization = true)]
    public class MainWindowCollection { }

    /// <summary>Jobs of the main window, its tabs and the dialogs they open, driven through their own handlers.</summary>
    [Collection("MainWindow")]
    public class MainWindowTests
    {
        /// <summary>
        /// Installs the localised strings if the English table is missing, so the Loc.T button
        /// texts the tests look up exist.
        /// </summary>
        public MainWindowTests() { if (Loc.Table("en") == null) LocStrings.Install(); }

        /// <summary>
        /// Invokes a private instance method by name; a wrong name yields a null MethodInfo and the
        /// call throws.
        /// </summary>
        static void Call(object o, string method, params object[] args)
        {
            o.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args);
        }

        /// <summary>
        /// Reads a private instance field by name and casts it to T.
        /// </summary>
        static T Get<T>(object o, string field)
        {
            return (T)o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        /// <summary>
        /// Depth-first search that compares button text with the &amp; mnemonic markers removed, so
        /// "&amp;Yes" matches "Yes"; the first match is returned.
        /// </summary>
        static Button FindButton(Control c, string text)
        {
            if (c is Button && c.Text.Replace("&", "") == text) return (Button)c;
            foreach (Control k in c.Controls) { Button b = FindButton(k, text); if (b != null) return b; }
            return null;
        }

        /// <summary>
        /// Answers the modal windows the next call opens: each new one gets its button with the first
        /// of these texts clicked; one without such a button, or still up after 5 s, is closed.
        /// </summary>
        static Timer Answer(params string[] texts)
        {
            // Forms already answered; finding one of these on top again means it is still up from
            // an earlier tick.
            HashSet<Form> done = new HashSet<Form>();
            // Counts ticks that found an answered form still on top; past 50 ticks of 100 ms,
            // about 5 s, that form is closed.
            int stuck = 0;
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += delegate
            {
                Form top = null;
                // The last visible modal form in OpenForms is taken as the top one.
                foreach (Form f in Application.OpenForms) if (f.Modal && f.Visible) top = f;
                if (top == null) return;
                if (done.Contains(top)) { if (++stuck > 50) top.Close(); return; }
                done.Add(top);
                stuck = 0;
                Button b = null;
                // Texts are tried in the order given, so the earliest text a window has wins.
                foreach (string text in texts) if (b == null) b = FindButton(top, text);
                // Clicked after the tick returns: Mono fires no tick while one runs, and the click may open the next window.
                if (b != null) top.BeginInvoke((MethodInvoker)b.PerformClick); else top.Close();
            };
            // Ticks arrive while a modal window runs its own message loop, so a test blocked
            // inside a handler still gets answers; disposing the returned timer stops it.
            timer.Start();
            return timer;
        }

        static void Drop(MainForm form, string path)
        {
            // A file drop whose only entry is the path, handed straight to the window's private
            // drop handler.
            var e = new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { path }), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy);
            Call(form, "OnDropFiles", form, e);
        }

        static Settings StandInSettings(TempDir t, string game)
        {
            // Settings backed by an ini in the temp folder, pointing at the given game, mod_diy
            // and the tank model folder.
            Settings s = new Settings(IniFile.Load(t.Sub("conn.ini")));
            s.GameDirectory = game;
            s.ModName = "mod_diy";
            s.ModelSubdir = "tank";
            return s;
        }

        [Fact]
        public void PackageDroppedOnTheWindowIsInstalledIntoTheSelectedMod()
        {
            using (TempDir t = new TempDir())
            {
                string game = Path.Combine(StandIn.Build(t), StandIn.As2);
                QuanoliaPackage built = PackageBuilder.Build(PackageTests.MakeModel(t, "m35"), "m35", "M35 truck");
                string file = PackageIo.Save(Path.Combine(t.Path, "m35.mow_quanolia"), built.Build(), false);
                using (MainForm form = new MainForm(StandInSettings(t, game)))
                {
                    // Each window the drop opens is answered with install, OK or skip, preferring
                    // them in that order.
                    using (Answer(Loc.T("btn.install"), Loc.T("btn.ok"), Loc.T("btn.skip")))
                        Drop(form, file);
                    // The installed model shows up in the model page's list.
                    Assert.Contains("m35", Get<ModelPage>(form, "_modelPage").VisibleModelNames());
                }
                string model = Path.Combine(game, "mods", "mod_diy", "resource", "entity", "tank", "m35");
                Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(model, "m35.mdl")));
            }
        }

        [Fact]
        public void InstallWindowNamesTheUnitOfEachPackageItLoads()
        {
            using (TempDir t = new TempDir())
            {
                string game = Path.Combine(StandIn.Build(t), StandIn.As2);
                string m35 = PackageIo.Save(Path.Combine(t.Path, "m35.mow_quanolia"), PackageBuilder.Build(PackageTests.MakeModel(t, "m35"), "m35", "").Build(), false);
                string t34 = PackageIo.Save(Path.Combine(t.Path, "t34.mow_quanolia"), PackageBuilder.Build(PackageTests.MakeModel(t, "t34"), "t34", "").Build(), false);
                using (InstallForm f = new InstallForm(StandInSettings(t, game), GameRegistry.Detect(game), game))
                {
                    // The name box starts as the package name because the package was built with
                    // an empty display name.
                    f.PresetTarget(m35, "mod_diy");
                    TextBox name = (TextBox)typeof(InstallForm).GetField("_nameBox", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
                    Assert.Equal("m35", name.Text);
                    name.Text = "My truck";
                    // Loading another package replaces the typed name with the new package's name.
                    f.LoadPackageFile(t34);
                    Assert.Equal("t34", name.Text);
                }
            }
        }

        [Fact]
        public void ModFolderDroppedOnTheWindowIsCopiedIntoModsAndSelected()
        {
            using (TempDir t = new TempDir())
            {
                string game = Path.Combine(StandIn.Build(t), StandIn.As2);
                string src = Path.Combine(t.Path, "drop", "winter");
                // A folder with a resource tree but no mod.info.
                File.WriteAllText(t.Sub(@"drop\winter\resource\entity\a.def"), "{game_entity}");
                Settings settings = StandInSettings(t, game);
                using (MainForm form = new MainForm(settings))
                using (Answer("Yes"))
                    Drop(form, src);
                // The folder is copied into mods, a mod.info is added, and the settings switch to
                // the new mod.
                Assert.Equal("{game_entity}", File.ReadAllText(Path.Combine(game, "mods", "winter", "resource", "entity", "a.def")));
                Assert.True(File.Exists(Path.Combine(game, "mods", "winter", "mod.info")));
                Assert.Equal("winter", settings.ModName);
            }
        }

        static MainContext ModContext(TempDir t)
        {
            // Every tab test works on mod m under a game folder in temp.
            return new MainContext { GameDir = Path.Combine(t.Path, "game"), SelectedModName = "m" };
        }

        [Fact]
        public void StuffTabListsTheModsGunAndShellFilesAndAppendsAnOfficialGunInTheFilesLineBreaks()
        {
            using (TempDir t = new TempDir())
            {
                File.Copy(Path.Combine(StandIn.Build(t), StandIn.As2, "resource", "gamelogic.pak"), t.Sub(@"game\resource\gamelogic.pak"));
                string gun = t.Sub(@"game\mods\m\resource\set\stuff\gun\85mm_x");
                File.WriteAllText(gun, "{from \"pattern gun\"\r\n\t{caliber 85}\r\n}\r\n");
                File.WriteAllText(t.Sub(@"game\mods\m\resource\set\stuff\shell\85mm_x.ap.ammo"), "{from \"pattern shell\"\r\n\t{caliber 85}\r\n}\r\n");
                // The file cache is dropped so the listing sees the files just written.
                ModEditor.InvalidateFileCache();
                using (StuffEditorControl page = new StuffEditorControl(ModContext(t)))
                {
                    page.RefreshList();
                    ListView list = Get<ListView>(page, "_list");
                    // The list shows the gun file first, then the shell.
                    Assert.Equal(new[] { "85mm_x", "85mm_x.ap.ammo" }, new[] { Path.GetFileName(list.Items[0].Text), Path.GetFileName(list.Items[1].Text) });

                    page.CreateControl();
                    list.Items[0].Selected = true;
                    // Official names are filled before appending, and the append lands in the
                    // selected gun file.
                    Call(page, "FillOfficialNames");
                    Call(page, "AppendOfficial");
                    // The appended block follows a blank line below the file's last brace and
                    // starts with a ; comment line, all with CRLF.
                    Assert.Contains("}\r\n\r\n; ", File.ReadAllText(gun));
                }
            }
        }

        [Fact]
        public void StuffTabSavesNothingWhileACurveCellIsNoNumberAndOffersNoTextActionsOnABinaryFile()
        {
            using (TempDir t = new TempDir())
            {
                File.Copy(Path.Combine(StandIn.Build(t), StandIn.As2, "resource", "gamelogic.pak"), t.Sub(@"game\resource\gamelogic.pak"));
                string shell = t.Sub(@"game\mods\m\resource\set\stuff\shell\85mm_x.ap.ammo");
                string text = "{from \"pattern shell\"\r\n\t{caliber 85}\r\n\t{radiusTable {0 100} {10 50}}\r\n}\r\n";
                File.WriteAllText(shell, text);
                // A second shell file holds zero bytes, which makes it a binary file.
                File.WriteAllBytes(t.Sub(@"game\mods\m\resource\set\stuff\shell\85mm_y.ap.ammo"), new byte[] { 0, 1, 0, 2 });
                ModEditor.InvalidateFileCache();
                using (StuffEditorControl page = new StuffEditorControl(ModContext(t)))
                {
                    page.RefreshList();
                    page.CreateControl();
                    ListView list = Get<ListView>(page, "_list");
                    list.Items[0].Selected = true;
                    Call(page, "FillOfficialNames");
                    // The caliber box in the first file's rows is set to 90, and the first curve
                    // point's Y cell gets the non-number x.
                    foreach (object row in Get<System.Collections.IList>(page, "_rows"))
                        if (((StuffParam)row.GetType().GetField("Param").GetValue(row)).Key == "caliber")
                            ((TextBox[])row.GetType().GetField("Boxes").GetValue(row))[0].Text = "90";
                    object point = Get<System.Collections.IList>(page, "_curveRows")[0];
                    ((TextBox)point.GetType().GetField("Y").GetValue(point)).Text = "x";
                    // The refusal message is dismissed with OK; the file keeps its original text,
                    // caliber 85 included, so no field was saved.
                    using (Answer("OK"))
                        Call(page, "SaveEdits");
                    Assert.Equal(text, File.ReadAllText(shell));

                    // With the binary file selected, appending official text and applying a preset
                    // are both disabled.
                    list.Items[1].Selected = true;
                    Assert.False(Get<Button>(page, "_bAppendOfficial").Enabled);
                    Assert.False(Get<Button>(page, "_bPresetApply").Enabled);
                }
            }
        }

        [Fact]
        public void TextTabKeepsUnsavedEditsWhenAnotherFileIsPickedAndWritesThemBeforeARefresh()
        {
            using (TempDir t = new TempDir())
            {
                File.WriteAllText(t.Sub(@"game\mods\m\a.txt"), "alpha");
                File.WriteAllText(t.Sub(@"game\mods\m\b.txt"), "beta");
                ModEditor.InvalidateFileCache();
                using (ExtPage page = new ExtPage(ModContext(t)))
                {
                    // Refresh lists the mod's text files and opens the first, a.txt.
                    Call(page, "RefreshFiles");
                    ComboBox files = Get<ComboBox>(page, "_fileCombo");
                    TextBox text = Get<TextBox>(page, "_text");
                    Assert.Equal("a.txt", Path.GetFileName(files.Text));
                    text.Text = "alpha, edited";
                    // Declining the prompt on a file switch sends the combo back to a.txt and
                    // keeps the typed text.
                    using (Answer("No"))
                        files.SelectedIndex = 1;
                    Assert.Equal(0, files.SelectedIndex);
                    Assert.Equal("alpha, edited", text.Text);
                    // Even with this prompt answered No, the refresh leaves the edit written to
                    // a.txt.
                    using (Answer("No"))
                        Call(page, "RefreshFiles");
                    Assert.Equal("alpha, edited", File.ReadAllText(t.Sub(@"game\mods\m\a.txt")));
                }
            }
        }

        [Fact]
        public void FxTabTurnsTheModsBmpTracersIntoTga()
        {
            using (TempDir t = new TempDir())
            {
                string bmp = t.Sub(@"game\mods\m\resource\texture\fx\trail.bmp");
                // A 4×2 bitmap with one red pixel, saved as BMP among the mod's fx textures.
                using (Bitmap b = new Bitmap(4, 2)) { b.SetPixel(1, 1, Color.Red); b.Save(bmp, ImageFormat.Bmp); }
                using (FxPage page = new FxPage(ModContext(t)))
                using (Answer("Yes"))
                    Call(page, "Convert");
                byte[] tga = File.ReadAllBytes(Path.ChangeExtension(bmp, ".tga"));
                // Standard TGA header bytes: image type 2 is uncompressed true colour, width 4 and
                // height 2 are little-endian 16-bit values, and 32 is the bits per pixel.
                Assert.Equal(new byte[] { 2, 4, 0, 2, 0, 32 }, new[] { tga[2], tga[12], tga[13], tga[14], tga[15], tga[16] });
            }
        }
    }
}
