/*
 * Builds a plain-text support report covering the app, environment, paths, games, game logs,
 * settings, protection, self-test and slow UI, and shows it in a read-only monospaced box with
 * copy, open-logs and close buttons. The constructor calls the static Compose once to fill the
 * box. FromText reuses the same window for any ready-made body by passing nulls, which Compose
 * tolerates by skipping or marking the parts that need them. Almost every reader is wrapped so
 * that a failure yields an empty or "none" value instead of stopping the report. CopyAll briefly
 * changes the title and restores it from _baseTitle.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using TortaNor.Core;

namespace TortaNor.UI
{
    /// <summary>
    /// Everything a support request needs in one place. Best-effort throughout:
    /// a field that cannot be read does not stop the rest from showing.
    /// </summary>
    internal sealed class SystemInfoForm : Form
    {
        private readonly TextBox _text;
        /// <summary>
        /// Title that the copy flash returns to; it is kept apart from Text because CopyAll
        /// temporarily appends a suffix to Text.
        /// </summary>
        private string _baseTitle;

        /// <summary>
        /// Runs the full constructor with null settings, game and installs, so Compose still builds
        /// a report, which is then replaced by body; a null body becomes an empty box.
        /// </summary>
        public static SystemInfoForm FromText(string title, string body)
        {
            SystemInfoForm f = new SystemInfoForm(null, null, "", "", null);
            f.Text = title;
            f._baseTitle = title;
            f._text.Text = body ?? "";
            return f;
        }

        public SystemInfoForm(Settings settings, GameInfo game, string gameDir, string modName,
            List<GameInstall> installs)
        {
            Font = UiKit.UiFont;
            UiKit.StyleForm(this);

            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(760, 560);
            MinimumSize = new Size(560, 420);
            ShowInTaskbar = false;
            MinimizeBox = false;
            _baseTitle = Loc.T("dlg.systemInfoTitle");
            Text = _baseTitle;

            _text = new TextBox();
            _text.Multiline = true;
            _text.ReadOnly = true;
            _text.ScrollBars = ScrollBars.Both;
            _text.WordWrap = false;
            _text.Dock = DockStyle.Fill;
            _text.BackColor = Theme.Surface;
            _text.ForeColor = Theme.Text;
            // a mono font so the aligned two-column layout holds together
            _text.Font = new Font("Consolas", 9f, FontStyle.Regular, GraphicsUnit.Point);

            // With right-to-left flow, close is added first and sits at the far right, and copy
            // ends up leftmost.
            FlowLayoutPanel row = new FlowLayoutPanel();
            row.Dock = DockStyle.Bottom;
            row.Height = 44;
            row.Padding = new Padding(8, 8, 8, 6);
            row.FlowDirection = FlowDirection.RightToLeft;

            Button close = UiKit.Button(Loc.T("btn.close"));
            close.Size = new Size(92, 26);
            close.Click += delegate { Close(); };

            Button logs = UiKit.Button(Loc.T("menu.openLogs"));
            logs.Size = new Size(150, 26);
            logs.Click += delegate { OpenLogs(); };

            Button copy = UiKit.Button(Loc.T("btn.copyAll"));
            copy.Size = new Size(120, 26);
            copy.Font = new Font(UiKit.UiFont, FontStyle.Bold);
            copy.Click += delegate { CopyAll(); };

            row.Controls.Add(close);
            row.Controls.Add(logs);
            row.Controls.Add(copy);

            // The fill box is added before the bottom row, so the row is docked first and the box
            // takes the remaining space.
            Controls.Add(_text);
            Controls.Add(row);
            // Enter and Escape both close the dialog.
            AcceptButton = close;
            CancelButton = close;

            _text.Text = Compose(settings, game, gameDir, modName, installs);
            Shown += delegate
            {
                // Puts the caret at the start on first show so the view begins at the top of the
                // report; any failure here is ignored.
                try
                {
                    _text.SelectionStart = 0;
                    _text.SelectionLength = 0;
                    _text.ScrollToCaret();
                }
                catch { }
            };
        }

        private void CopyAll()
        {
            try
            {
                Clipboard.SetText(_text.Text);
                // a title-bar flash instead of a MessageBox
                Text = _baseTitle + "  ·  " + Loc.T("msg.sysInfoCopied");
                // Each click makes its own timer, which stops and disposes itself on its first
                // tick after 2000 ms and restores the base title.
                System.Windows.Forms.Timer t = new System.Windows.Forms.Timer();
                t.Interval = 2000;
                t.Tick += delegate { t.Stop(); t.Dispose(); Text = _baseTitle; };
                t.Start();
            }
            catch (Exception ex)
            {
                // A clipboard failure is only logged, and the title is left unchanged.
                Logger.Warn("clipboard failed: " + ex.Message);
            }
        }

        private void OpenLogs()
        {
            try
            {
                string dir = Logger.LogDirectory;
                // A missing log directory does nothing, and any error while opening the folder is
                // swallowed.
                if (!Directory.Exists(dir)) return;
                GameLauncher.OpenFolder(dir);
            }
            catch { }
        }

        // --- the report -------------------------------------------------------------

        internal static string Compose(Settings settings, GameInfo game, string gameDir,
            string modName, List<GameInstall> installs)
        {
            StringBuilder sb = new StringBuilder();
            // Localized placeholder used for every value that is empty or unavailable.
            string none = Loc.T("sysinfo.none");

            Section(sb, Loc.T("sysinfo.app"));
            Line(sb, "Name", "Mow_tank 1.0  (build 1.0.0.0)");
            Line(sb, "Author", "quanolia");
            string exe = "";
            try { exe = Application.ExecutablePath; } catch { }
            // If reading the executable path fails, exe stays empty, so "none" is printed and the
            // File line below is skipped.
            Line(sb, "Path", exe.Length == 0 ? none : exe);
            if (exe.Length > 0 && File.Exists(exe))
            {
                try
                {
                    FileInfo fi = new FileInfo(exe);
                    Line(sb, "File", ByteUtil.DescribeBytes(fi.Length) + "   "
                        + fi.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss"));
                }
                catch { }
            }
            Line(sb, "Integrity", Protection.IntegrityFailed ? "FAILED" : "OK");

            Section(sb, Loc.T("sysinfo.env"));
            Line(sb, "CLR", Environment.Version.ToString());
            Line(sb, "64-bit OS", Environment.Is64BitOperatingSystem ? "yes" : "no");
            Line(sb, "OS", Environment.OSVersion.VersionString);
            // Codepage 936 is annotated as GBK; any other codepage is printed as a bare number.
            Line(sb, "ANSI codepage", Encoding.Default.CodePage
                + (Encoding.Default.CodePage == 936 ? " (GBK)" : ""));
            Line(sb, "User @ machine", Environment.UserDomainName + "\\" + Environment.UserName
                + "  @  " + Environment.MachineName);
            Line(sb, "Skin", Theme.Skin + (Theme.IsDark ? " (dark)" : " (light)"));

            Section(sb, Loc.T("sysinfo.paths"));
            Line(sb, "Program dir", AppPaths.Root);
            Line(sb, "Config", AppPaths.ConfigFile);
            Line(sb, "Logs", Logger.LogDirectory);
            Line(sb, "Temp", AppPaths.TempDirectory);
            Line(sb, "Icon templates", SafeRoot());
            if (settings != null) Line(sb, "Export dir", OrNone(settings.ExportDirectory, none));

            Section(sb, Loc.T("sysinfo.games"));
            // A null list counts as empty. Null entries are skipped, so a list holding only nulls
            // prints nothing under the heading rather than "none".
            int ni = installs == null ? 0 : installs.Count;
            if (ni == 0)
            {
                sb.AppendLine("  " + none);
            }
            else for (int i = 0; i < ni; i++)
            {
                GameInstall g = installs[i];
                if (g == null) continue;
                sb.AppendLine("  · " + g.Display + "   [" + g.Source + "]");
                sb.AppendLine("      " + g.Directory);
            }
            Line(sb, "Selected game", game == null ? none : game.Year + "  " + game.LocalizedName);
            Line(sb, "Game dir", OrNone(gameDir, none));
            Line(sb, "Current MOD", OrNone(modName, none));

            Section(sb, Loc.T("sysinfo.gamelog"));
            // one entry per game log found; a game dir on a drive this machine lacks is flagged
            List<GameLogProbe.Entry> entries = null;
            try { entries = GameLogProbe.All(); } catch { }
            // A probe that throws or returns nothing prints "none" along with the hint path
            // pattern.
            if (entries == null || entries.Count == 0)
            {
                sb.AppendLine("  " + none + "  (%USERPROFILE%\\Documents\\my games\\*\\log\\game.log)");
            }
            else for (int i = 0; i < entries.Count && i < 8; i++)
            {
                GameLogProbe.Entry e = entries[i];
                if (e == null) continue;
                GameInfo gg = GameLogProbe.MatchGame(e);
                // The name falls back from the matched game to the product when it is usable, and
                // then to the profile folder.
                string gname = gg != null ? gg.Year + "  " + gg.LocalizedName
                    : (e.ProductUsable ? e.Product : e.ProfileFolder);
                sb.AppendLine("  · " + gname + "   [" + e.ProfileFolder + "]");
                if (e.ExePath.Length > 0) sb.AppendLine("      exe      : " + e.ExePath);
                // An empty game dir prints a dash. The drive note appears only when a dir is
                // recorded but HasGameDir is false.
                sb.AppendLine("      game dir : " + (e.GameDir.Length > 0 ? e.GameDir : "—")
                    + (e.GameDir.Length > 0 && !e.HasGameDir ? "  （这台机器上没这个盘）" : ""));
                // Optional fields are appended only when non-empty; note that version and edition
                // depend on Product being non-empty, not on Version.
                sb.AppendLine("      run      : " + e.Written.ToString("yyyy-MM-dd HH:mm:ss")
                    + (e.Product.Length > 0 ? "   v" + e.Version + " " + e.Edition : "")
                    + (e.AppId.Length > 0 ? "   appid " + e.AppId : "")
                    + (e.ProfileId.Length > 0 ? "   profile " + e.ProfileId : "")
                    + (e.Resources.Length > 0 ? "   " + e.Resources + " resources" : ""));
                // A negative count omits the mods line entirely.
                if (e.AvailableMods >= 0)
                    sb.AppendLine("      mods     : 扫到 " + e.AvailableMods + " 个"
                        + (e.ModsDir.Length > 0 ? "   " + e.ModsDir : ""));
                for (int k = 0; k < e.Mods.Count && k < 10; k++)
                {
                    GameLogProbe.ModLine m = e.Mods[k];
                    // The explanation is appended only when Explain returns a non-empty string.
                    string why = GameLogProbe.Explain(m);
                    sb.AppendLine("      MOD      : " + m.Name + (why.Length > 0 ? "  —  " + why : ""));
                }
                for (int k = 0; k < e.Exceptions.Count && k < 4; k++)
                    sb.AppendLine("      ! 崩溃     : " + e.Exceptions[k]);
            }

            // The whole settings section is omitted when settings is null, as it is for FromText.
            if (settings != null)
            {
                Section(sb, Loc.T("sysinfo.settings"));
                Line(sb, "Language", Loc.Current + "  (pref " + Loc.Preference + ")");
                Line(sb, "Font", settings.FontFamily + "  " + settings.FontSize.ToString("0.#"));
                Line(sb, "Protection", settings.Protection.ToString());
                Line(sb, "Quick repair", OnOff(settings.QuickRepair));
                Line(sb, "copy (handoff)", OnOff(settings.EditorHandoff));
                Line(sb, "developer mode", OnOff(settings.AdminMode));
                Line(sb, "model icons", OnOff(settings.ShowModelIcons));
                Line(sb, "compress on pack", OnOff(settings.CompressOnPack));
                Line(sb, "editor hotkey", OrNone(settings.EditorHotkey, none));
                Line(sb, "model subdir", OrNone(settings.ModelSubdir, none));
            }

            Section(sb, Loc.T("sysinfo.protection"));
            sb.AppendLine("  " + Protection.ActiveSummary());
            if (Protection.DebuggerAttached) sb.AppendLine("  ! debugger detected");
            for (int i = 0; i < Protection.Findings.Count; i++)
                sb.AppendLine("  ! " + Protection.Findings[i]);

            Section(sb, Loc.T("sysinfo.selftest"));
            string st = LastSelfTest();
            sb.AppendLine("  " + (st.Length == 0 ? none : st));

            Section(sb, Loc.T("sysinfo.slowui"));
            string slow = UiWatch.Summary();
            // The hint line with the threshold is always printed, even when there are no slow
            // entries.
            sb.AppendLine("  " + Loc.T("sysinfo.slowHint", UiWatch.ThresholdMs.ToString()));
            if (slow.Length == 0) sb.AppendLine("  " + none); else sb.AppendLine(slow);

            // what has been verified so far, one non-empty line of the localized text each
            Section(sb, Loc.T("sysinfo.verified"));
            // Line endings are normalized to LF before splitting, then each line is trimmed and
            // blank lines are dropped; "a\r\n\r\n b" gives "a" and "b".
            string[] vlines = Loc.T("sysinfo.verifiedBody").Replace("\r\n", "\n").Split('\n');
            for (int i = 0; i < vlines.Length; i++)
                if (vlines[i].Trim().Length != 0) sb.AppendLine("  " + vlines[i].Trim());

            return sb.ToString();
        }

        private static string SafeRoot()
        {
            // On failure this returns an empty string, which is printed as-is rather than as
            // "none".
            try { return IconTemplate.Root(); } catch { return ""; }
        }

        /// <summary>
        /// Null and empty both map to the placeholder.
        /// </summary>
        private static string OrNone(string v, string none) { return string.IsNullOrEmpty(v) ? none : v; }
        private static string OnOff(bool v) { return v ? "on" : "off"; }
        /// <summary>
        /// Writes a blank line before each header, so the report begins with an empty line.
        /// </summary>
        private static void Section(StringBuilder sb, string title) { sb.AppendLine(); sb.AppendLine("== " + title + " =="); }
        private static void Line(StringBuilder sb, string key, string value) { sb.AppendLine("  " + key + ": " + value); }

        /// <summary>
        /// Reads selftest.txt from the log directory with the ANSI codepage and scans from the end
        /// for the last non-blank line containing either pass marker. For example, with lines "run
        /// 1 passed" and "run 2 failed", it returns "run 1 passed". It returns "" if the file is
        /// missing, no line matches, or the read fails.
        /// </summary>
        private static string LastSelfTest()
        {
            try
            {
                string path = Path.Combine(Logger.LogDirectory, "selftest.txt");
                if (!File.Exists(path)) return "";
                string[] lines = File.ReadAllLines(path, Encoding.Default);
                for (int i = lines.Length - 1; i >= 0; i--)
                {
                    string t = (lines[i] ?? "").Trim();
                    if (t.Length > 0 && (t.IndexOf("通过") >= 0 || t.IndexOf("passed") >= 0)) return t;
                }
            }
            catch { }
            return "";
        }
    }
}
