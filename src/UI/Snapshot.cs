/*
 * Renders one of the tool's dialogs to a PNG and reports the outcome as an exit code. Run sets up
 * visual styles, theme, font and toolbar renderer, then asks Create to build the form for a kind
 * string. It moves that form to the requested tab or model, forces its handles into existence with
 * CreateHandles, pumps messages and captures the pixels. Create maps each kind to a form and fills
 * it with sample data found on disk: scanned installs, the first mod folder, a package located by
 * FindSample, or the fixed report from SampleCompatReport. Most lookup failures are caught and
 * replaced by fallbacks, so the dialog still renders.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using TortaNor.Core;

namespace TortaNor.UI
{
    /// <summary>
    /// Render UI forms to PNG without an interactive <c>Application.Run</c> loop. The form is
    /// shown and messages are pumped briefly so layout and text measurement finish before
    /// the bitmap is drawn.
    /// </summary>
    internal static class Snapshot
    {
        /// <summary>Render the form(s) for <paramref name="kind"/> to <paramref name="file"/>.</summary>
        public static int Run(Settings settings, string kind, string file)
        {
            // Global rendering and theme settings are applied before any form exists, so the form
            // is built with them from the start.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // A null settings object falls back to the "system" theme and skips the font override.
            Theme.Apply(settings == null ? "system" : settings.Theme);
            if (settings != null) UiKit.ApplyFont(settings.FontFamily, settings.FontSize);
            ToolStripManager.Renderer = new ThemeRenderer();

            Form form = Create(settings, kind);
            // Exit codes: 2 for an unknown kind, 1 when capture throws, 0 on success. This check
            // sits outside the try, so the finally block never calls Close on a null form.
            if (form == null) { ConsoleKit.WriteLine("unknown dialog: " + kind); return 2; }

            try
            {
                Logger.Info("snapshot: created " + kind);
                // Place it at a fixed position; it is never run through Application.Run.
                form.StartPosition = FormStartPosition.Manual;
                form.Location = new Point(0, 0);
                form.Show();
                Logger.Info("snapshot: shown");
                // mod editor: put focus on the requested tab before rendering it.
                var mew = form as ModEditorForm;
                if (mew != null)
                {
                    string etab = (kind == null ? "" : kind).Trim().ToLowerInvariant();
                    // Only the suffix is checked. For example "modeditor-inc" gives 2 and
                    // "modeditor-preview" gives 3, while plain "modeditor" falls through to tab 0.
                    int etopTab = etab.EndsWith("-info") ? 1 : etab.EndsWith("-inc") ? 2 : etab.EndsWith("-preview") ? 3 : 0;
                    mew.SelectTabForSnapshot(etopTab);
                }
                if (form is MainForm)
                {
                    string mtab = (kind == null ? "" : kind).Trim().ToLowerInvariant();
                    // Exact matches pick the top tab, as in "main-ext" giving 3. Any other "main-"
                    // kind, including the model sub-tab kinds below, stays on tab 0.
                    int mtopTab = mtab == "main-mod" ? 1 : mtab == "main-stuff" ? 2 : mtab == "main-ext" ? 3 : mtab == "main-inc" ? 4 : mtab == "main-fx" ? 5 : 0;
                    ((MainForm)form).SelectTabForSnapshot(mtopTab);
                    if (mtab == "main-mount") ((MainForm)form).SelectModelForSnapshot("p-1500");
                    // Maps kinds to model sub-tabs. For example "main-tank" gives 4, and -1 means
                    // no sub-tab is selected.
                    int mmsub = mtab == "main-weapon" ? 0 : mtab == "main-inv" ? 1 : mtab == "main-gun" ? 2 : mtab == "main-related" ? 3 : mtab == "main-tank" ? 4 : mtab == "main-incmodel" ? 5 : mtab == "main-tex" ? 6 : -1;
                    if (mmsub >= 0) ((MainForm)form).SelectModelSubTabForSnapshot(mmsub);
                    // For these three kinds a sample model is loaded, and the sub-tab is selected
                    // again afterwards so it is the last selection made before rendering.
                    if (mtab == "main-tex" || mtab == "main-weapon" || mtab == "main-tank")
                    {
                        ((MainForm)form).SelectModelForSnapshot("t-90_mbt");
                        if (mmsub >= 0) ((MainForm)form).SelectModelSubTabForSnapshot(mmsub);
                    }
                }
                // Create every control handle, lay the form out, and pump messages a few
                // rounds so dock/layout passes and text measurement finish before
                // DrawToBitmap; this loop stands in for Application.Run's pump.
                CreateHandles(form);
                // Layout is forced once here. The loop below then lets queued layout and paint
                // messages run.
                form.PerformLayout();
                // Eight rounds of DoEvents with a 40 ms sleep each give at least about 320 ms of
                // settling time.
                for (int pump = 0; pump < 8; pump++)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(40);
                }
                Logger.Info("snapshot: laid out " + form.Width + "x" + form.Height);
                Logger.Info("snapshot: pumped");
                // Mono's DrawToBitmap paints the form alone, none of its child controls: there
                // the shown window's client area is copied from the screen instead.
                bool mono = Type.GetType("Mono.Runtime") != null;
                // On Mono the capture area is the client area in screen coordinates. Elsewhere it
                // is the whole window, frame included, drawn from the origin.
                Rectangle shot = mono ? form.RectangleToScreen(form.ClientRectangle) : new Rectangle(0, 0, form.Width, form.Height);
                using (var bmp = new Bitmap(shot.Width, shot.Height))
                {
                    if (!mono) form.DrawToBitmap(bmp, shot);
                    else using (Graphics g = Graphics.FromImage(bmp)) g.CopyFromScreen(shot.Location, Point.Empty, shot.Size);
                    Logger.Info("snapshot: drawn");
                    // A bare file name resolves against the current directory. The null-or-empty
                    // guard covers paths whose directory name comes back empty. CreateDirectory
                    // does nothing if the folder already exists.
                    string dir = Path.GetDirectoryName(Path.GetFullPath(file));
                    if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
                    bmp.Save(file, ImageFormat.Png);
                }
                ConsoleKit.WriteLine("snapshot: " + file);
                return 0;
            }
            catch (Exception ex)
            {
                // Any failure after the form exists is logged with its exception and turned into
                // exit code 1 instead of propagating.
                Logger.Error("snapshot failed", ex);
                ConsoleKit.WriteLine("snapshot failed: " + ex.Message);
                return 1;
            }
            finally
            {
                // Close can itself throw on a half-built form, and that exception is ignored so it
                // cannot replace the return value.
                try { form.Close(); } catch { }
            }
        }

        /// <summary>Force every window handle to materialise so DrawToBitmap sees the full
        /// control tree; handle-less children come out blank.</summary>
        static void CreateHandles(Control c)
        {
            // The try wraps only this control's handle creation. A failing control still lets the
            // recursion continue into its children and siblings.
            try { c.CreateControl(); } catch { }
            for (int i = 0; i < c.Controls.Count; i++) CreateHandles(c.Controls[i]);
        }

        /// <summary>
        /// Returns null for any kind it does not know, and Run reports that as "unknown dialog".
        /// </summary>
        static Form Create(Settings settings, string kind)
        {
            // Kind is matched trimmed and lower-cased. A null kind becomes "main", and a blank one
            // trims to "" and also opens the main form.
            string k = (kind == null ? "main" : kind).Trim().ToLowerInvariant();
            if (k == "blank")
            {
                // Plain probe to check whether the snapshot machinery itself works.
                var b = new Form();
                b.ClientSize = new Size(360, 200);
                var l = new Label();
                l.Text = "snapshot probe";
                l.AutoSize = true;
                l.Location = new Point(20, 20);
                b.Controls.Add(l);
                return b;
            }
            if (k == "main" || k.Length == 0) return new MainForm(settings);
            // Every "main-" kind opens the same form. Run picks the tab and model from the suffix
            // afterwards.
            if (k.StartsWith("main-")) return new MainForm(settings);
            if (k == "settings") return new SettingsForm(settings);
            if (k == "about") return new AboutForm();
            if (k == "preflight")
            {
                // The game directory and mod name default to "" when there is no settings object.
                string gd = settings == null ? "" : settings.GameDirectory;
                string pmod = "";
                // A populated mod dir gives a realistic scan; fall back to a missing one.
                string mn = settings == null ? "" : settings.ModName;
                try
                {
                    // the mod may live under any scanned install root.
                    var pws = GameScanner.Scan(gd);
                    // The loop ends at the first install whose mods folder holds the named mod. It
                    // stops at once if no mod name is set. For a mod "X" under install directory
                    // D, the candidate path is D, then mods\X.
                    for (int pi = 0; pi < pws.Count && pmod.Length == 0; pi++)
                    {
                        if (mn.Length == 0) break;
                        string pcand = Path.Combine(pws[pi].Directory, "mods\\" + mn);
                        // On a match, the game directory is switched to that install's directory
                        // so it agrees with the mod path.
                        if (Directory.Exists(pcand)) { gd = pws[pi].Directory; pmod = pcand; }
                    }
                }
                catch { }
                // If nothing matched or the scan threw, the preflight check runs with an empty mod
                // path and the settings game directory.
                return new PreflightForm(pmod, gd, ModPreflight.Check(pmod, gd));
            }
            if (k == "sysinfo" || k == "systeminfo")
            {
                string sgd = settings == null ? "" : settings.GameDirectory;
                var scans = new System.Collections.Generic.List<GameInstall>();
                try { scans = GameScanner.Scan(sgd); } catch { }
                // The first scanned install supplies the game and directory. With no scan results
                // the game is null and the settings directory is used.
                GameInstall first = scans.Count > 0 ? scans[0] : null;
                return new SystemInfoForm(settings, first == null ? null : first.Game,
                    first == null ? sgd : first.Directory,
                    settings == null ? "" : settings.ModName, scans);
            }
            if (k == "license" || k == "licenses") return new LicenseForm();
            if (k == "paint") return new PaintForm(true);
            if (k == "reinforce")
            {
                // This branch, like those after it, reads settings without a null check, so it
                // needs a settings object.
                string rgd = settings.GameDirectory;
                string rmod = "";
                try { if (!string.IsNullOrEmpty(settings.ModName)) rmod = Path.Combine(Path.Combine(rgd, "mods"), settings.ModName); }
                catch { }
                // An empty mod name leaves rmod as "", which Directory.Exists rejects, so the game
                // directory stands in as the mod folder.
                if (!Directory.Exists(rmod)) rmod = rgd;
                return new ReinforceForm(rmod, rgd, "t90_mbt", "\\rus\\", "heavy", "heavy", null);
            }
            if (k == "gohreinforce")
            {
                string rgd = settings.GameDirectory;
                string rmod = "";
                try { if (!string.IsNullOrEmpty(settings.ModName)) rmod = Path.Combine(Path.Combine(rgd, "mods"), settings.ModName); }
                catch { }
                if (!Directory.Exists(rmod)) rmod = rgd;
                return new GohReinforceForm(rmod, rgd, "t90_mbt", "ger", "", "");
            }
            if (k == "psd")
            {
                string pgd = settings.GameDirectory;
                string pmod = "";
                try { if (!string.IsNullOrEmpty(settings.ModName)) pmod = Path.Combine(Path.Combine(pgd, "mods"), settings.ModName); }
                catch { }
                if (!Directory.Exists(pmod)) pmod = pgd;
                var ptanks = new System.Collections.Generic.List<string>();
                ptanks.Add("t-90_mbt");
                // The engine string comes from the profile of whatever game is detected in the
                // game directory.
                string pengine = GameProfile.For(GameRegistry.Detect(pgd)).Engine;
                return new IconPsdForm(pmod, pgd, pengine, ptanks);
            }
            if (k == "compat") return new CompatReportForm(SampleCompatReport(false));
            if (k == "compatpreview") return new CompatReportForm(SampleCompatReport(true));
            if (k == "install")
            {
                string gdir = settings.GameDirectory;
                var install = GameRegistry.Detect(gdir);
                var form = new InstallForm(settings, install, gdir);
                // Try to find a sample .mow_quanolia / .mow_bak to preview with; fall
                // back gracefully when there isn't one so the kind always
                // renders.
                string f = FindSample(gdir);
                // When FindSample returns "" the install form is shown with no package loaded.
                if (f.Length > 0) form.LoadPackageFile(f);
                return form;
            }
            if (k == "optional")
            {
                string gdir = settings.GameDirectory;
                string f = FindSample(gdir);
                // With no sample package this kind yields null, so Run reports it as unknown and
                // returns 2.
                if (f.Length == 0) return null;
                string err; QuanoliaPackage pkg = PackageIo.LoadPackage(f, out err);
                // Missing settings values fall back to "Mod_Diy" for the mod name and "tank" for
                // the model subfolder.
                string modName = string.IsNullOrEmpty(settings.ModName) ? "Mod_Diy" : settings.ModName;
                string sub = string.IsNullOrEmpty(settings.ModelSubdir) ? "tank" : settings.ModelSubdir;
                InstallTarget tgt = PackageInstaller.BuildTarget(gdir, modName, pkg.PackageName, sub);
                InstallResult r = PackageInstaller.Plan(pkg, tgt);
                return new OptionalFilesForm(r);
            }
            if (k == "modeditor" || k == "modeditor-info" || k == "modeditor-inc"
                || k == "modeditor-preview")
            {
                string mdgd = settings.GameDirectory;
                var install = GameRegistry.Detect(mdgd);
                // First mod dir under <game>/mods as the sample project.
                string mdmod = "";
                try
                {
                    string modsRoot = Path.Combine(mdgd, "mods");
                    if (Directory.Exists(modsRoot))
                    {
                        string[] dirs = Directory.GetDirectories(modsRoot);
                        // Only the folder name is passed, taken from whichever directory
                        // GetDirectories lists first.
                        if (dirs.Length > 0) mdmod = new DirectoryInfo(dirs[0]).Name;
                    }
                }
                catch { }
                var form = new ModEditorForm(install, mdgd, mdmod);
                // The same tab is selected again in Run from the kind suffix, after the form is
                // shown.
                if (k == "modeditor-info") form.SelectTabForSnapshot(1);
                else if (k == "modeditor-inc") form.SelectTabForSnapshot(2);
                else if (k == "modeditor-preview") form.SelectTabForSnapshot(3);
                return form;
            }
            if (k == "pack")
            {
                string moddir = "";
                string pgd = settings.GameDirectory;
                if (Directory.Exists(Path.Combine(pgd, "mods")))
                {
                    string[] dirs = Directory.GetDirectories(Path.Combine(pgd, "mods"));
                    // Unlike the mod editor branch, the full path of the first mod folder is used.
                    // This lookup is not wrapped in a try.
                    if (dirs.Length > 0) moddir = dirs[0];
                }
                if (moddir.Length == 0) moddir = pgd;
                // The pack name is the folder's last segment. "model" is used only when both the
                // mod folder and the game directory are empty.
                string pname = moddir.Length > 0 ? new DirectoryInfo(moddir).Name : "model";
                return new PackForm(settings, moddir, pname, pname, false);
            }
            return null;
        }

        /// <summary>Build sample data for the compat report dialog snapshot. With
        /// <paramref name="preview"/> true, no report path is set; otherwise the
        /// report points at a file in the temp directory.</summary>
        static CompatReport SampleCompatReport(bool preview)
        {
            // Fixed data gives the dialog entries from each of the Map, Drop and Unused calls. In
            // preview mode no report path is set.
            var r = new CompatReport();
            r.Ran = true;
            r.Preview = preview;
            r.Engine = "goh";
            r.DefSamples = 187;
            if (!preview)
                r.ReportPath = Path.Combine(Path.GetTempPath(), "compat_report.txt");
            r.Map("resource/entity/tank/t90/t90.def", 12, "include", "/properties/old_tank.ext", "/properties/tank.ext");
            r.Map("resource/entity/tank/t90/t90.def", 24, "weapon", "125mm_2a46m3", "125mm_2a46m5");
            r.Map("resource/set/stuff/gun/125mm_2a46m3", 16, "ammo", "bullet999 ap", "bullet125 ap");
            r.Drop("resource/entity/tank/t90/t90.def", 31, "macro", "armor_old", true);
            r.Drop("resource/entity/tank/t90/t90.def", 38, "ammo", "ammo bullet999", false);
            r.Unused("resource/entity/tank/t90/t90.def", 44, "block", "{MysteryParam}");
            r.Unused("resource/set/stuff/shell/bullet125.ap.ammo", 7, "pattern", "bullet_missing");
            return r;
        }

        /// <summary>
        /// Returns the first match from a fixed search order, or "" when nothing is found. Errors
        /// in each stage are caught so the later stages still run.
        /// </summary>
        static string FindSample(string gameDir)
        {
            try
            {
                // Search the tool root recursively for any saved package.
                string[] vl = Directory.GetFiles(AppPaths.Root, "*.mow_quanolia", SearchOption.AllDirectories);
                // A saved .mow_quanolia package in the tool root is preferred over a .mow_bak
                // backup. An exception in the first search also skips the backup search, because
                // both share one try.
                if (vl.Length > 0) return vl[0];
                string[] bk = Directory.GetFiles(AppPaths.Root, "*.mow_bak", SearchOption.AllDirectories);
                if (bk.Length > 0) return bk[0];
            }
            catch { }
            try
            {
                // Try the parent dir too, recursively.
                DirectoryInfo parent = Directory.GetParent(AppPaths.Root);
                if (parent != null)
                {
                    // The parent search is recursive, so it covers the tool root again along with
                    // its sibling folders.
                    string[] vl = Directory.GetFiles(parent.FullName, "*.mow_quanolia", SearchOption.AllDirectories);
                    if (vl.Length > 0) return vl[0];
                }
            }
            catch { }
            // Last fallback: any .mow_quanolia at the top level of the game dir.
            if (!string.IsNullOrEmpty(gameDir) && Directory.Exists(gameDir))
            {
                try
                {
                    // Only the game directory's top level is searched here, not its subfolders.
                    string[] vl = Directory.GetFiles(gameDir, "*.mow_quanolia", SearchOption.TopDirectoryOnly);
                    if (vl.Length > 0) return vl[0];
                }
                catch { }
            }
            // An empty string, not null, signals "no sample". Callers test it with Length.
            return "";
        }
    }
}
