/*
 * Drives the Models page and its sub-tab controls in a live WinForms host against a MOD laid out
 * by StandIn.Build, then checks what each save wrote to disk. Private fields and handlers are
 * reached by reflection through Get and Call, so renaming a control field or handler breaks these
 * tests at run time, not at compile time. Page builds the fixture, hosts the page in a shown Form
 * and refreshes it, so each test starts with kv_85 listed and selected. Sub-tabs are switched with
 * SelectSubTabForSnapshot before their controls are used.
 */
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
    /// <summary>
    /// The Models tab's jobs on the stand-in MOD (mod_diy, one tank kv_85), through the page's and
    /// its sub-tabs' own handlers. WinForms controls, so the class runs alone.
    /// </summary>
    [Collection("SelfTest")]
    public class ModelPageTests
    {
        /// <summary>
        /// Reads a private instance field; GetField returns null for an unknown name, so a renamed
        /// field shows up as a NullReferenceException here.
        /// </summary>
        static T Get<T>(object o, string field)
        {
            return (T)o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        /// <summary>
        /// Invokes a private instance method; an exception thrown inside the handler arrives
        /// wrapped in a TargetInvocationException.
        /// </summary>
        static void Call(object o, string method, params object[] args)
        {
            o.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args);
        }

        /// <summary>The stand-in games under t, with the model page shown on the as2 MOD and kv_85 selected.</summary>
        static ModelPage Page(TempDir t, Form host)
        {
            StandIn.Build(t);
            var ctx = new MainContext { GameDir = Path.Combine(t.Path, StandIn.As2), SelectedModName = "mod_diy" };
            var page = new ModelPage(ctx);
            // The host is sized and shown before RefreshView, so the page fills its list while its
            // controls are created and visible.
            host.ClientSize = new Size(900, 700);
            host.Controls.Add(page);
            host.Show();
            page.RefreshView();
            return page;
        }

        static string Mod(TempDir t, string rel)
        {
            // Backslashes in the relative path become the platform separator, so the same path
            // strings work on any file system.
            return Path.Combine(t.Path, StandIn.As2, "mods", "mod_diy", rel.Replace('\\', Path.DirectorySeparatorChar));
        }

        static string Def(TempDir t)
        {
            // Read as raw bytes and decoded with ByteUtil.ToAnsi, the same way the tests write
            // defs, so byte-exact comparisons hold.
            return ByteUtil.ToAnsi(File.ReadAllBytes(Mod(t, @"resource\entity\tank\kv_85\kv_85.def")));
        }

        [Fact]
        public void ListShowsTheModelsAndTheSearchFiltersThem()
        {
            using (TempDir t = new TempDir())
            using (Form host = new Form())
            {
                ModelPage page = Page(t, host);
                // kv_85 is the only model in mod_diy and starts out selected.
                Assert.Equal(new[] { "kv_85" }, page.VisibleModelNames().ToArray());
                Assert.Equal("kv_85", page.SelectedModel.Name);

                // ApplySearch is called directly after setting the text: T34 matches nothing, and
                // KV matches kv_85 regardless of case.
                Get<TextBox>(page, "_searchBox").Text = "T34";
                Call(page, "ApplySearch");
                Assert.Empty(page.VisibleModelNames());
                Get<TextBox>(page, "_searchBox").Text = "KV";
                Call(page, "ApplySearch");
                Assert.Equal(new[] { "kv_85" }, page.VisibleModelNames().ToArray());

                // Another MOD, picked while the first one's index is still awaited, is listed once it is indexed.
                ModEditor.CopyTree(Mod(t, ""), Path.Combine(t.Path, StandIn.As2, "mods", "mod_two"));
                // The context is pointed at mod_two while the page is live; its list may still be
                // empty right after RefreshView, so the loop pumps messages up to 100 times at 100
                // ms, about ten seconds, until a model shows.
                Get<MainContext>(page, "_ctx").SelectedModName = "mod_two";
                page.RefreshView(false);
                for (int i = 0; i < 100 && page.VisibleModelNames().Count == 0; i++) { System.Threading.Thread.Sleep(100); Application.DoEvents(); }
                Assert.Equal(new[] { "kv_85" }, page.VisibleModelNames().ToArray());

                // A model added on disk and Refresh: a group picked afterwards lists it too.
                string tank = Path.Combine(t.Path, StandIn.As2, "mods", "mod_two", "resource", "entity", "tank");
                // kv_86 is a copy of kv_85 whose def is renamed to match its folder, so it counts
                // as a separate model.
                ModEditor.CopyTree(Path.Combine(tank, "kv_85"), Path.Combine(tank, "kv_86"));
                File.Move(Path.Combine(tank, "kv_86", "kv_85.def"), Path.Combine(tank, "kv_86", "kv_86.def"));
                // After Refresh is clicked, the group combo is polled until it has items, again
                // for at most about ten seconds.
                Get<Button>(page, "_bRefresh").PerformClick();
                for (int i = 0; i < 100 && Get<ComboBox>(page, "_groupBox").Items.Count == 0; i++) { System.Threading.Thread.Sleep(100); Application.DoEvents(); }
                // Settings are replaced from conn.ini under the temp folder before unticking
                // all-groups; the group combo then shows tank, and its list includes kv_86 added
                // on disk.
                Get<MainContext>(page, "_ctx").Settings = new Settings(IniFile.Load(t.Sub("conn.ini")));
                Get<CheckBox>(page, "_allGroups").Checked = false;
                Assert.Equal("tank", Get<ComboBox>(page, "_groupBox").Text);
                Assert.Contains("kv_86", page.VisibleModelNames());
            }
        }

        [Fact]
        public void WeaponsTabRewritesTheChosenMountsMagazine()
        {
            using (TempDir t = new TempDir())
            using (Form host = new Form())
            {
                ModelPage page = Page(t, host);
                MountsTabControl mounts = Get<MountsTabControl>(page, "_mounts");
                // A save made on another tab since this one was shown is kept.
                page.SelectSubTabForSnapshot(4);
                Get<TextBox>(Get<TankTabControl>(page, "_tank"), "_max").Text = "46";
                Get<Button>(Get<TankTabControl>(page, "_tank"), "_bSave").PerformClick();
                page.SelectSubTabForSnapshot(0);
                // Item 1 is the mount whose weapon dt gets a filling of 70, while MaxSpeed 46 from
                // the earlier save stays in the def.
                Get<ListView>(mounts, "_list").Items[1].Selected = true;
                Get<NumericUpDown>(mounts, "_mag").Value = 70;
                Get<Button>(mounts, "_bSave").PerformClick();
                Assert.Contains("{weapon \"dt\" filling \"ammo 762mm_rus\" 70}", Def(t));
                Assert.Contains("{MaxSpeed 46}", Def(t));
            }
        }

        [Fact]
        public void GunTabSavesTheMountsGunAndShellsTabListsItsCaliber()
        {
            using (TempDir t = new TempDir())
            using (Form host = new Form())
            {
                ModelPage page = Page(t, host);
                // A gun file 85mm_d5t with rechargeTime 6.5 is written into the MOD for the gun
                // tab to edit.
                string gun = Mod(t, @"resource\set\stuff\gun\85mm_d5t");
                Directory.CreateDirectory(Path.GetDirectoryName(gun));
                File.WriteAllText(gun, "{from \"pattern gun\"\r\n\t{filling \"ammo 85mm_rus\" 1}\r\n\t{rechargeTime 6.5}\r\n}\r\n");
                Directory.CreateDirectory(Path.GetDirectoryName(Mod(t, @"resource\set\stuff\shell\x")));
                // Two 85mm shells and one 76mm shell, so the related tab must keep only the two
                // whose caliber matches the gun's filling.
                foreach (string s in new[] { "85mm_rus.ap.ammo", "85mm_rus.he.ammo", "76mm_rus.ap.ammo" })
                    File.WriteAllText(Mod(t, @"resource\set\stuff\shell\" + s), "{from \"pattern shell\"}");

                page.SelectSubTabForSnapshot(2);
                GunTabControl gunTab = Get<GunTabControl>(page, "_gun");
                // The gun tab keeps one text box per key in _boxes; only rechargeTime is changed
                // before saving.
                Get<Dictionary<string, TextBox>>(gunTab, "_boxes")["rechargeTime"].Text = "7.5";
                Get<Button>(gunTab, "_bSave").PerformClick();
                Assert.Contains("{rechargeTime 7.5}", File.ReadAllText(gun));

                page.SelectSubTabForSnapshot(3);
                ListView shells = Get<ListView>(Get<RelatedAmmoTabControl>(page, "_related"), "_list");
                Assert.Equal(new[] { "85mm_rus.ap.ammo", "85mm_rus.he.ammo" },
                    new[] { shells.Items[0].Text, shells.Items[1].Text });
                Assert.Equal(2, shells.Items.Count);
            }
        }

        [Fact]
        public void TankTabWritesOnlyTheEditedNumbers()
        {
            using (TempDir t = new TempDir())
            using (Form host = new Form())
            {
                ModelPage page = Page(t, host);
                // A rotation speed with more decimals than the box shows is written back as it was.
                string before = Def(t).Replace("\t{Movement", "\t{bone \"turret\" {speed 0.0012345} {limits -180 180}}\n\t{Movement");
                File.WriteAllBytes(Mod(t, @"resource\entity\tank\kv_85\kv_85.def"), ByteUtil.FromAnsi(before));
                page.SelectSubTabForSnapshot(4);
                TankTabControl tank = Get<TankTabControl>(page, "_tank");
                Get<TextBox>(tank, "_max").Text = "46";
                Get<Button>(tank, "_bSave").PerformClick();
                // The only change allowed is MaxSpeed 42 becoming 46; every other byte, including
                // the inserted line's bare LF, must match.
                Assert.Equal(before.Replace("{MaxSpeed 42}", "{MaxSpeed 46}"), Def(t));
            }
        }

        [Fact]
        public void IncTabAppendsTheModelsBlock()
        {
            using (TempDir t = new TempDir())
            using (Form host = new Form())
            {
                ModelPage page = Page(t, host);
                page.SelectSubTabForSnapshot(5);
                IncTabControl inc = Get<IncTabControl>(page, "_inc");
                // The text typed on the inc tab must land byte for byte in the interaction_entity
                // file whose name comes from Secrets.S.
                Get<TextBox>(inc, "_text").Text = "{\"kv_85 tank\"\r\n\t{\"mgun\" 1}\r\n}";
                Get<Button>(inc, "_bSave").PerformClick();
                string path = Mod(t, @"resource\set\interaction_entity\" + Secrets.S(Secrets.IncFileName));
                Assert.Equal("{\"kv_85 tank\"\r\n\t{\"mgun\" 1}\r\n}", ByteUtil.ToAnsi(File.ReadAllBytes(path)));
            }
        }

        [Fact]
        public void ImageDroppedOnThePreviewBecomesTheModsJpeg()
        {
            using (TempDir t = new TempDir())
            {
                StandIn.Build(t);
                string mod = Mod(t, "");
                string png = Path.Combine(t.Path, "shot.png");
                // A 64 by 32 PNG, which the drop must turn into a JPEG instead of copying it as it
                // is.
                using (Bitmap b = new Bitmap(64, 32)) b.Save(png, ImageFormat.Png);
                var ctx = new MainContext { GameDir = Path.Combine(t.Path, StandIn.As2), SelectedModName = "mod_diy" };
                // ModelPanel is used without a host form; LoadModel gives it the def and the MOD
                // folder before the drop handler runs.
                using (var panel = new ModelPanel(ctx))
                {
                    panel.LoadModel(Mod(t, @"resource\entity\tank\kv_85\kv_85.def"), mod);
                    var drop = new DataObject(DataFormats.FileDrop, new[] { png });
                    // DropPreview is invoked directly with a FileDrop payload holding the PNG
                    // path, the way a drag onto the preview delivers it.
                    Call(panel, "DropPreview", new DragEventArgs(drop, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy));
                }
                // Checking RawFormat of the file at PreviewPath proves it holds JPEG data, not a
                // PNG under another name.
                using (Image jpg = Image.FromFile(ModEditor.PreviewPath(mod)))
                    Assert.Equal(ImageFormat.Jpeg.Guid, jpg.RawFormat.Guid);
            }
        }

        [Fact]
        public void IconPsdCopyOnlyPutsTheTemplatesUnderTheModelsName()
        {
            using (TempDir t = new TempDir())
            {
                StandIn.Build(t);
                string lib = Path.Combine(t.Path, "icon");
                // Four templates, f0 to f3, under the 104x52 folder, each with distinct content so
                // the copy can be traced to its source.
                for (int i = 0; i < 4; i++) File.WriteAllText(t.Sub(@"icon\104x52\f" + i + ".psd"), "PSD" + i);
                // The template root points at the temp library, and the measure cache is cleared
                // so earlier measurements are not reused; finally resets the root for other tests.
                IconTemplate.SetRootOverride(lib);
                IconTemplate.ClearMeasureCache();
                try
                {
                    // Start is called with false on a form that is never shown.
                    using (var f = new IconPsdForm(Mod(t, ""), Path.Combine(t.Path, StandIn.As2), "as2", new List<string> { "kv_85" }))
                        Call(f, "Start", false);
                }
                finally { IconTemplate.SetRootOverride(""); }
                // The fourth template, f3, ends up as kv_85_03.psd under unit_icon, named after
                // the model with index 03.
                Assert.Equal("PSD3", File.ReadAllText(Mod(t, @"resource\interface\scene\unit_icon\kv_85_03.psd")));
            }
        }
    }
}
