/*
 * Decides what the process does for one run: it takes a machine-wide single-instance mutex, loads
 * localised strings and settings, parses the command line into a CliOptions, and installs
 * protection and the UI watch threshold. It then dispatches to exactly one mode. Probe, self-test,
 * help, version and snapshot are handled here after attaching a console; the other non-GUI modes
 * go to CliRunner, and the default opens the GUI. Any exception in that chain is logged and
 * reported either on the console or in a message box, and the process exits with 96. The mutex is
 * released in a finally block whichever way Main leaves.
 */
using System;
using System.Threading;
using System.Windows.Forms;

namespace TortaNor
{
    /// <summary>
    /// Entry point. Its return value is the process exit code: 0 or a mode's own result on success,
    /// and 96 on a fatal exception.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// The "Global\" prefix puts the mutex in the machine-wide kernel namespace, so a copy
        /// started in another Windows session also sees it.
        /// </summary>
        private const string MutexName = "Global\\TortaNor_SingleInstance_v1";

        [STAThread]
        private static int Main(string[] args)
        {
            bool isFirst = true;
            Mutex mutex = null;
            try
            {
                // Asks for initial ownership; isFirst comes back false when another process
                // already created the mutex, and in that case this thread does not own it.
                mutex = new Mutex(true, MutexName, out isFirst);
            }
            catch
            {
                // Because mutex stays null here, the finally block has nothing to release or
                // dispose.
                isFirst = true; // fail open: never block running entirely
            }

            // Stays null until parsing succeeds; the catch block reads it to choose between
            // console output and a message box, so a failure before parsing always shows a box.
            CliOptions cli = null;
            try
            {
                // BootTrace records each phase as the time since the previous mark, so this first
                // entry measures the time from its clock starting to reaching Main.
                Core.BootTrace.Mark("到 Main 入口");
                // String tables are installed before Settings.Load and Loc.Apply, so the language
                // chosen in settings can be applied straight away.
                Core.LocStrings.Install();
                Core.Settings settings = Core.Settings.Load();
                Core.Loc.Apply(settings.Language);
                Core.BootTrace.Mark("语言包与配置");
                cli = CliOptions.Parse(args);

                // Only a second GUI launch is turned away; command-line modes still run while
                // another instance holds the mutex.
                if (cli.Mode == RunMode.Gui && !isFirst)
                {
                    MessageBox.Show(
                        Core.Loc.T("app.title") + " " + AppInfo.VersionString + "\r\n" + Core.Loc.T("msg.nothingSelected"),
                        Core.Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return 0;
                }

                // The --no-protect flag overrides the saved protection level for this run only;
                // the settings are not changed.
                Core.ProtectionLevel protection = cli.NoProtect ? Core.ProtectionLevel.Off : settings.Protection;
                Core.Protection.Install(protection);
                Core.UiWatch.ThresholdMs = settings.SlowUiMs;
                Core.BootTrace.Mark("启动防护探测");

                // Each of these in-process console modes attaches a console before writing,
                // because the process otherwise runs as a GUI program.
                if (cli.Mode == RunMode.Probe)
                {
                    Core.ConsoleKit.EnsureAttached(false);
                    // Probe and self-test share SelfTest.Run and differ only in the second
                    // argument: true for a probe, false for a self-test.
                    return Core.SelfTest.Run(cli.Target, true);
                }
                if (cli.Mode == RunMode.SelfTest)
                {
                    Core.ConsoleKit.EnsureAttached(false);
                    return Core.SelfTest.Run(cli.Target, false);
                }
                if (cli.Mode == RunMode.Help)
                {
                    Core.ConsoleKit.EnsureAttached(false);
                    PrintHelp();
                    return 0;
                }
                if (cli.Mode == RunMode.Version)
                {
                    Core.ConsoleKit.EnsureAttached(false);
                    Core.ConsoleKit.WriteLine(AppInfo.VersionString);
                    return 0;
                }
                if (cli.Mode == RunMode.Snapshot)
                {
                    Core.ConsoleKit.EnsureAttached(false);
                    return UI.Snapshot.Run(settings, cli.Dialog, cli.Target);
                }
                // Every remaining non-GUI mode (pack, install, list, enable, reinforce,
                // compat-check, pak, entries, gamelog, audit-read, test-mission, preflight) is
                // handled by CliRunner with the parsed options.
                if (cli.Mode != RunMode.Gui)
                {
                    return CliRunner.Run(cli);
                }
                return UI.App.Run(settings);
            }
            catch (Exception ex)
            {
                Core.Logger.Error("fatal", ex);
                // A parsed non-GUI run reports on the console and flushes it so the message is
                // written before exit; a GUI run, or a failure before parsing, shows a message
                // box.
                if (cli != null && cli.Mode != RunMode.Gui)
                {
                    Core.ConsoleKit.WriteLine("fatal: " + ex.Message);
                    Core.ConsoleKit.Flush();
                }
                else
                {
                    // The box sits in its own try so that a failure to show it cannot replace the
                    // original exception's exit code.
                    try { MessageBox.Show(ex.Message, Core.Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Error); }
                    catch { }
                }
                return 96;
            }
            finally
            {
                if (mutex != null)
                {
                    // ReleaseMutex throws when the calling thread does not own the mutex, so it is
                    // called only when this process created it with ownership.
                    if (isFirst)
                    {
                        try { mutex.ReleaseMutex(); } catch { }
                    }
                    mutex.Dispose();
                }
            }
        }

        /// <summary>
        /// Writes the usage text through ConsoleKit; the descriptions come from localised string
        /// keys, and the last line lists the supported games.
        /// </summary>
        private static void PrintHelp()
        {
            Core.ConsoleKit.WriteLine(AppInfo.VersionString + " — " + Core.Loc.T("app.subtitle"));
            Core.ConsoleKit.WriteLine("");
            Core.ConsoleKit.WriteLine("Mow_tank.exe                       " + Core.Loc.T("app.title"));
            Core.ConsoleKit.WriteLine("Mow_tank.exe --probe <file>        " + Core.Loc.T("probe.title"));
            Core.ConsoleKit.WriteLine("Mow_tank.exe --selftest [file]     " + Core.Loc.T("menu.runSelfTest"));
            Core.ConsoleKit.WriteLine("Mow_tank.exe --pack <dir> --name <n> --out <file> [--compress] [--game <dir>]");
            Core.ConsoleKit.WriteLine("Mow_tank.exe --install <pkg> --game <dir> [--mod <name>] [--group <folder>] [--optional] [--yes] [--no-compat]");
            Core.ConsoleKit.WriteLine("Mow_tank.exe --install <dir> --each --game <dir> --mod <name> [--group <folder>]  (批量装整个目录)");
            Core.ConsoleKit.WriteLine("Mow_tank.exe --list --game <dir>");
            Core.ConsoleKit.WriteLine("Mow_tank.exe --reinforce <modDir> --game <dir> --name <unit> [--side rus] [--category medium] [--button v3] [--level 1] [--cost 350] [--bot [--class Tank] [--priority 1.0] [--phase 0]] [--remove]");
            Core.ConsoleKit.WriteLine("Mow_tank.exe --reinforce <modDir> --game <dir> --name <unit> --ref <officialUnit> [--side ger] [--cost N] [--bot] [--no-research]   (Gates of Hell)");
            Core.ConsoleKit.WriteLine("Mow_tank.exe --compat-check <modDir> --game <dir> [--model <name|file.def>]   (read-only preview)");
            Core.ConsoleKit.WriteLine("Mow_tank.exe --pak <file.pak> [--find <子串>] [--entry <条目名> [--out <file>]]  (只读看官方 pak)");
            Core.ConsoleKit.WriteLine("Mow_tank.exe --entries <包裹> [--find <子串>]  (逐条目列 段/名字/字节/md5，与原版包对照用)");
            Core.ConsoleKit.WriteLine("Mow_tank.exe --gamelog [--game <dir>]        (读游戏自己的 game.log：目录/版本/MOD 加载结论/崩溃原因)");
            Core.ConsoleKit.WriteLine("Mow_tank.exe --audit-read <modDir> [--game <dir>]  (逐台跑一遍读取链，点名哪台模型会出错)");
            Core.ConsoleKit.WriteLine("Mow_tank.exe --test-mission <modDir> --name <单位> [--slot 0|99] [--player N]");
            Core.ConsoleKit.WriteLine("                                             把单位写进 MOD 自己的测试任务 map\\1\\0.mi");
            Core.ConsoleKit.WriteLine("Mow_tank.exe --preflight <modDir> [--repair]  (体检：这个 MOD 会不会让游戏启动就崩)");
            Core.ConsoleKit.WriteLine("                                             --repair 自动修可修项，改过的文件先留 .bak");
            Core.ConsoleKit.WriteLine("Mow_tank.exe --snapshot <png> [--dialog main|install|pack|modeditor|settings|about|sysinfo|license|paint|compat|compatpreview]");
            Core.ConsoleKit.WriteLine("Mow_tank.exe --no-protect          " + Core.Loc.T("dlg.settingsProtection"));
            Core.ConsoleKit.WriteLine("Mow_tank.exe --console             (force a console window)");
            Core.ConsoleKit.WriteLine("");
            Core.ConsoleKit.WriteLine(Core.GameRegistry.DescribeGameList());
        }
    }

    /// <summary>
    /// Everything parsed from the command line in one place, so the entry point
    /// does not carry a separate variable per flag.
    /// </summary>
    internal sealed class CliOptions
    {
        /// <summary>
        /// Gui is the mode when no mode flag appears; when several mode flags are given, the last
        /// one wins.
        /// </summary>
        public RunMode Mode = RunMode.Gui;
        public string Target = "";
        public string GameDir = "";
        public string ModName = "";
        public string Name = "";
        public string DisplayName = "";
        public string ModelName = "";
        public string Group = "";
        public string Out = "";
        public string Entry = "";
        public string Find = "";
        public string Slot = "0";
        /// <summary>
        /// Zero means no limit was given; --max accepts only a positive integer.
        /// </summary>
        public int Max = 0;
        public int Player = 1;
        public bool Repair;
        public bool Bot;
        public int BotPhase = 0;
        public bool Remove;
        public string Dialog = "main";
        public bool PackEach = false;
        public string Side = "rus";
        public string ReferenceId = "";
        public string Category = "medium";
        public string Button = "v3";
        public int Level = 1;
        public int Cost = 350;
        public string BotClass = "Tank";
        public double BotPriority = 1.0;
        public bool Compress;
        public bool AssumeYes;
        public bool PackWholeMod;
        /// <summary>
        /// Already true by default, so --optional changes nothing; only --no-optional turns
        /// optional content off.
        /// </summary>
        public bool IncludeOptional = true;
        public string OutDir = "";
        public string Profile = "";
        public bool Disable;
        public bool NoCompat;
        public bool NoResearch;
        public bool NoProtect;
        public bool ForceConsole;

        /// <summary>
        /// Reads args in one pass and ignores unknown tokens. Mode flags take the next token as
        /// Target only when it does not start with "--"; value flags take the next token whatever
        /// it is. For example, "--install --game D:\g" leaves Target empty and GameDir set to D:\g,
        /// while "--name --bot" sets Name to "--bot".
        /// </summary>
        public static CliOptions Parse(string[] args)
        {
            CliOptions o = new CliOptions();
            if (args == null) { return o; }
            for (int i = 0; i < args.Length; i++)
            {
                string a = args[i];
                // Null entries are skipped; without this, Trim on a null element would throw.
                if (a == null) { continue; }
                // Only the flag is trimmed for matching; values are stored as given.
                string t = a.Trim();
                string next = (i + 1 < args.Length) ? args[i + 1] : null;
                if (t == "--probe")
                {
                    o.Mode = RunMode.Probe;
                    if (next != null && !next.StartsWith("--")) { o.Target = next; i++; }
                }
                else if (t == "--selftest")
                {
                    o.Mode = RunMode.SelfTest;
                    if (next != null && !next.StartsWith("--")) { o.Target = next; i++; }
                }
                else if (t == "--pack")
                {
                    o.Mode = RunMode.Pack;
                    if (next != null && !next.StartsWith("--")) { o.Target = next; i++; }
                }
                else if (t == "--install")
                {
                    o.Mode = RunMode.Install;
                    if (next != null && !next.StartsWith("--")) { o.Target = next; i++; }
                }
                else if (t == "--list") { o.Mode = RunMode.List; }
                else if (t == "--enable") { o.Mode = RunMode.Enable; if (next != null && !next.StartsWith("--")) { o.Target = next; i++; } }
                else if (t == "--disable") { o.Disable = true; }
                else if (t == "--profile") { if (next != null) { o.Profile = next; i++; } }
                else if (t == "--reinforce")
                {
                    o.Mode = RunMode.Reinforce;
                    if (next != null && !next.StartsWith("--")) { o.Target = next; i++; }
                }
                else if (t == "--compat-check")
                {
                    o.Mode = RunMode.CompatCheck;
                    if (next != null && !next.StartsWith("--")) { o.Target = next; i++; }
                }
                else if (t == "--pak")
                {
                    o.Mode = RunMode.Pak;
                    if (next != null && !next.StartsWith("--")) { o.Target = next; i++; }
                }
                else if (t == "--entries")
                {
                    o.Mode = RunMode.Entries;
                    if (next != null && !next.StartsWith("--")) { o.Target = next; i++; }
                }
                else if (t == "--gamelog") { o.Mode = RunMode.GameLog; }
                else if (t == "--audit-read")
                {
                    o.Mode = RunMode.AuditRead;
                    if (next != null && !next.StartsWith("--")) { o.Target = next; i++; }
                }
                else if (t == "--max") { int mx; if (next != null && int.TryParse(next, out mx) && mx > 0) { o.Max = mx; i++; } }
                else if (t == "--test-mission")
                {
                    o.Mode = RunMode.TestMission;
                    if (next != null && !next.StartsWith("--")) { o.Target = next; i++; }
                }
                else if (t == "--preflight")
                {
                    o.Mode = RunMode.Preflight;
                    if (next != null && !next.StartsWith("--")) { o.Target = next; i++; }
                }
                else if (t == "--repair") { o.Repair = true; }
                else if (t == "--slot") { if (next != null) { o.Slot = next; i++; } }
                else if (t == "--player") { if (next != null) { int pl; if (int.TryParse(next, out pl)) { o.Player = pl; } i++; } }
                else if (t == "--side") { if (next != null) { o.Side = next; i++; } }
                else if (t == "--ref") { if (next != null) { o.ReferenceId = next; i++; } }
                else if (t == "--category") { if (next != null) { o.Category = next; i++; } }
                else if (t == "--button") { if (next != null) { o.Button = next; i++; } }
                else if (t == "--level") { if (next != null) { int lv; if (int.TryParse(next, out lv)) { o.Level = lv; } i++; } }
                else if (t == "--cost") { if (next != null) { int c; if (int.TryParse(next, out c)) { o.Cost = c; } i++; } }
                else if (t == "--bot") { o.Bot = true; }
                else if (t == "--class") { if (next != null) { o.BotClass = next; i++; } }
                else if (t == "--priority") { if (next != null) { double pr; if (double.TryParse(next, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out pr)) { o.BotPriority = pr; } i++; } }
                else if (t == "--phase") { if (next != null) { int ph; if (int.TryParse(next, out ph)) { o.BotPhase = ph; } i++; } }
                else if (t == "--remove") { o.Remove = true; }
                else if (t == "--snapshot")
                {
                    o.Mode = RunMode.Snapshot;
                    if (next != null && !next.StartsWith("--")) { o.Target = next; i++; }
                }
                else if (t == "--dialog") { if (next != null) { o.Dialog = next; i++; } }
                else if (t == "--game") { if (next != null) { o.GameDir = next; i++; } }
                else if (t == "--mod") { if (next != null) { o.ModName = next; i++; } }
                else if (t == "--name") { if (next != null) { o.Name = next; i++; } }
                else if (t == "--display") { if (next != null) { o.DisplayName = next; i++; } }
                else if (t == "--model") { if (next != null) { o.ModelName = next; i++; } }
                else if (t == "--group") { if (next != null) { o.Group = next; i++; } }
                else if (t == "--out") { if (next != null) { o.Out = next; i++; } }
                else if (t == "--entry") { if (next != null) { o.Entry = next; i++; } }
                else if (t == "--find") { if (next != null) { o.Find = next; i++; } }
                else if (t == "--compress") { o.Compress = true; }
                else if (t == "--yes") { o.AssumeYes = true; }
                else if (t == "--all") { o.PackWholeMod = true; }
                else if (t == "--each") { o.PackEach = true; }
                else if (t == "--outdir") { if (next != null) { o.OutDir = next; i++; } }
                else if (t == "--optional") { o.IncludeOptional = true; }
                else if (t == "--no-optional") { o.IncludeOptional = false; }
                else if (t == "--no-compat") { o.NoCompat = true; }
                else if (t == "--no-research") { o.NoResearch = true; }
                else if (t == "--no-protect") { o.NoProtect = true; }
                else if (t == "--console") { o.ForceConsole = true; }
                else if (t == "--help" || t == "/?") { o.Mode = RunMode.Help; }
                else if (t == "--version") { o.Mode = RunMode.Version; }
            }
            return o;
        }
    }

    /// <summary>
    /// Constants behind the version and help output; VersionString joins the name with the build
    /// number.
    /// </summary>
    internal static class AppInfo
    {
        public const string Version = "1.0.0.0";
        /// <summary>User facing name: Mow_tank, current release 1.0.</summary>
        public const string VersionName = "Mow_tank 1.0";
        public const string Author = "quanolia";
        public static string VersionString { get { return VersionName + " (build " + Version + ")"; } }
    }
}
