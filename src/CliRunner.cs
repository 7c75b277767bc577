/*
 * Dispatches a parsed command line to one handler per run mode and prints line-oriented "label :
 * value" reports to the console, returning a process exit code. Handlers check their arguments
 * first and return 2 for usage errors, 1 for failures or leftover problems, and 0 on success;
 * Install can also return 3 when it refuses to overwrite files. Most handlers pass the real work
 * to Core types (package IO, installers, injectors, log probes) and only format what comes back.
 * AuditRead instead builds an offscreen WinForms host and drives the UI's model page and detail
 * panel directly. Private helpers resolve models inside a MOD folder, choose default output paths
 * and pull short text out of files or stack traces.
 */
using TortaNor.Core;
using TortaNor.UI;
using System;
using System.Collections.Generic;
using System.IO;

namespace TortaNor {
    internal static class CliRunner {
        /// <summary>
        /// Entry point for every non-interactive mode. It attaches the console before anything is
        /// written, then checks the mode against each handled value in turn. The first match
        /// returns that handler's exit code.
        /// </summary>
        public static int Run(CliOptions cli) {
            // Must run before any output, because every handler writes through ConsoleKit.
            ConsoleKit.EnsureAttached(cli.ForceConsole);
            if (cli.Mode == RunMode.Pack) return Pack(cli);
            if (cli.Mode == RunMode.Install) return Install(cli);
            if (cli.Mode == RunMode.List) return ListMods(cli);
            if (cli.Mode == RunMode.Enable) return EnableMod(cli);
            if (cli.Mode == RunMode.Reinforce) return Reinforce(cli);
            if (cli.Mode == RunMode.CompatCheck) return CompatCheck(cli);
            if (cli.Mode == RunMode.Pak) return Pak(cli);
            if (cli.Mode == RunMode.TestMission) return InsertTestMission(cli);
            if (cli.Mode == RunMode.Preflight) return PreflightCheck(cli);
            if (cli.Mode == RunMode.Entries) return Entries(cli);
            if (cli.Mode == RunMode.GameLog) return GameLog(cli);
            if (cli.Mode == RunMode.AuditRead) return AuditRead(cli);
            // Reached for any mode with no handler here. The run ends with the usage exit code 2
            // instead of doing nothing silently.
            ConsoleKit.WriteLine("error      : 模式 " + cli.Mode + " 没有命令行处理器（别直接双击带参数运行，用 --help 看用法）");
            return 2;
        }

        /// <summary>
        /// 把一个目录里的整批游戏包全部装进 MOD。每个包都会露出唯一顶层模型名，所以操作人不必指定
        /// 这批包到底是哪一个模型。
        /// </summary>
        private static int InstallMany(CliOptions cli) {
            // Both values are required because the destination is built as <game>\mods\<mod>, as
            // the "target" line below shows.
            if (string.IsNullOrEmpty(cli.GameDir) || string.IsNullOrEmpty(cli.ModName)) {
                ConsoleKit.WriteLine("error      : 批量安装要同时给 --game <dir> 和 --mod <MOD名>");
                return 2;
            }
            // Here Target is a folder, not a file. An empty result ends the run with 2 before any
            // install work starts.
            List<string> files = PackageBatch.CollectPackages(cli.Target);
            if (files.Count == 0) {
                ConsoleKit.WriteLine("error      : 这个目录里没有 .mow_quanolia / .mow_bak / zip / 7z / rar");
                return 2;
            }
            ConsoleKit.WriteLine("folder     : " + cli.Target);
            ConsoleKit.WriteLine("target     : " + cli.GameDir + @"\mods\" + cli.ModName + (string.IsNullOrEmpty(cli.Group) ? "" : "  group=" + cli.Group));
            ConsoleKit.WriteLine("packages   : " + files.Count);
            // Progress is printed as each package starts, as "[idx/total] name". The per-package
            // outcome is printed afterwards from the report.
            PackageBatch.Report report = PackageBatch.Run(cli.GameDir, cli.ModName, cli.Group, files, null,
                delegate(string name, int idx, int total) { ConsoleKit.WriteLine("  [" + idx + "/" + total + "] " + name); });
            for (int i = 0; i < report.Items.Count; i++) {
                PackageBatch.Item it = report.Items[i];
                if (it.Ok) {
                    // The cross-version part is appended only when at least one mapping or drop
                    // happened. The note count is appended only when there are placement
                    // corrections.
                    ConsoleKit.WriteLine("  ok       : " + it.Package + "  " + it.Files + " 文件 / " + ByteUtil.DescribeBytes(it.Bytes)
                        + (it.CompatMapped + it.CompatDropped > 0 ? "  跨版本 改" + it.CompatMapped + " 禁" + it.CompatDropped : "")
                        + (it.Notes.Count > 0 ? "  ! " + it.Notes.Count + " 条落点修正" : ""));
                } else {
                    ConsoleKit.WriteLine("  FAILED   : " + it.Package + " — " + it.Error);
                }
            }
            ConsoleKit.WriteLine("result     : 成功 " + report.Succeeded + " 失败 " + report.Failed + (report.Cancelled ? "（已取消）" : ""));
            // A partial batch still exits 1. Exit 0 needs zero failures and no cancellation.
            return report.Failed == 0 && !report.Cancelled ? 0 : 1;
        }

        /// <summary>
        /// 往一个解开的 MOD 目录里写一份调试任务。让这台机器的游戏直接进这个任务，而不是去点菜单。
        /// 插槽只有 0.mi 和 99.mi 两个。
        /// </summary>
        private static int InsertTestMission(CliOptions cli) {
            // Target must be an existing unpacked MOD folder, since the mission file is written
            // inside it.
            if (string.IsNullOrEmpty(cli.Target) || !Directory.Exists(cli.Target)) {
                ConsoleKit.WriteLine("usage: --test-mission <modDir> --name <单位> [--slot 0|99] [--player N]");
                return 2;
            }
            if (string.IsNullOrEmpty(cli.Name)) {
                ConsoleKit.WriteLine("error      : 要用 --name 指定写进任务的单位名（就是模型目录名）");
                return 2;
            }
            // Zero or negative --player values fall back to player 1.
            int player = cli.Player > 0 ? cli.Player : 1;
            // Only the exact text "99" selects 99.mi. Null, "0" or any other value writes 0.mi.
            string slot = cli.Slot == "99" ? "99.mi" : "0.mi";
            bool backedUp;
            // Write returns the path it wrote. backedUp reports whether an existing mission file
            // was kept as .bak, which the "written" line mentions.
            string path = TestMission.Write(cli.Target, slot, cli.Name, player, out backedUp);
            ConsoleKit.WriteLine("slot       : " + slot);
            ConsoleKit.WriteLine("unit       : " + cli.Name + "  player=" + player);
            ConsoleKit.WriteLine("written    : " + path + (backedUp ? "  (原文件已备份成 .bak)" : ""));
            return 0;
        }

        /// <summary>
        /// 静态预检：不开游戏，扫一遍 MOD 目录里的文本文件，
        /// 把"游戏一开就抛异常"的那一类问题在装 MOD 之前亮出来。
        /// </summary>
        private static int PreflightCheck(CliOptions cli) {
            // A null Target is treated as empty, so it falls into the usage branch.
            string modDir = (cli.Target ?? "").Trim();
            if (modDir.Length == 0 || !Directory.Exists(modDir)) {
                ConsoleKit.WriteLine("usage: --preflight <modDir> [--repair]");
                return 2;
            }
            ConsoleKit.WriteLine("moddir     : " + modDir);
            // Without --game the one-argument Check runs. The report's GameDir may then be empty,
            // which the next line turns into a warning that include checks are skipped.
            ModPreflight.Report r = string.IsNullOrEmpty(cli.GameDir) ? ModPreflight.Check(modDir) : ModPreflight.Check(modDir, cli.GameDir);
            ConsoleKit.WriteLine("game       : " + (r.GameDir.Length > 0 ? r.GameDir : "（没认出来：include 这项不查，pak 里的通用 .inc 会被误判）"));
            ConsoleKit.WriteLine("scanned    : " + r.FilesScanned + " 个文本文件");
            string text = ModPreflight.ToText(r);
            if (text.Length > 0) ConsoleKit.WriteLine(text);
            // With no issues the command exits 0 and never touches files, even when --repair was
            // given.
            if (r.Issues.Count == 0) {
                ConsoleKit.WriteLine("verdict    : 没发现问题（游戏启动这一关是干净的）");
                return 0;
            }
            int fixable = 0;
            // Counts issues marked Fixable, so the user can see how many --repair would handle.
            for (int i = 0; i < r.Issues.Count; i++) if (r.Issues[i].Fixable) fixable++;
            ConsoleKit.WriteLine("issues     : " + r.Issues.Count + " 条，其中可自动修 " + fixable + " 条");
            // Without --repair any issue gives exit 1, whether or not it is fatal.
            if (!cli.Repair) {
                ConsoleKit.WriteLine("hint       : 加 --repair 把能自动修的改掉（改过的文件留 .bak，不会覆盖已有 .bak）");
                return 1;
            }
            int failed;
            // Repair returns the number of fixes applied and reports the failures through the out
            // parameter.
            int done = ModPreflight.Repair(modDir, r, out failed);
            ConsoleKit.WriteLine("repaired   : 改掉 " + done + " 处，失败 " + failed + " 处");
            // The check runs again with the same arguments, so "remaining" reflects the files
            // after repair rather than the old report.
            ModPreflight.Report after = string.IsNullOrEmpty(cli.GameDir) ? ModPreflight.Check(modDir) : ModPreflight.Check(modDir, cli.GameDir);
            ConsoleKit.WriteLine("remaining  : " + after.Issues.Count + " 条" + (after.Issues.Count > 0 ? "（这些得手工补，工具不猜文件内容）" : "（修干净了）"));
            // The final code depends only on Fatal in the second report. Non-fatal leftovers still
            // give exit 0.
            return after.Fatal ? 1 : 0;
        }

        /// <summary>
        /// `--entries` 列出包里每个条目的名字、大小、MD5。诊断要分清两种事：一个条目
        /// *根本不在包里*，和它*在但游戏不读*。只列名字分不出这两种，列出大小和 MD5 才分得清。
        /// </summary>
        private static int Entries(CliOptions cli) {
            // Target must be an existing file. PackageIo.Load also accepts wrapped containers such
            // as zip.
            if (string.IsNullOrEmpty(cli.Target) || !File.Exists(cli.Target)) { ConsoleKit.WriteLine("usage: --entries <file.mow_quanolia|zip> [--find <子串>]"); return 2; }
            byte[] bytes;
            string shell;
            // Load reports the outer wrapper through shell. Any load exception is printed and
            // gives exit 1; Parse below is not guarded.
            try { bytes = PackageIo.Load(cli.Target, out shell); }
            catch (Exception e) { ConsoleKit.WriteLine("error      : " + e.Message); return 1; }
            QuanoliaPackage pkg = QuanoliaPackage.Parse(bytes);
            // The wrapper name is shown only when it is non-empty and not "raw",
            // case-insensitively.
            ConsoleKit.WriteLine("package    : " + Path.GetFileName(cli.Target) + "  " + ByteUtil.DescribeBytes(bytes.Length) + (string.IsNullOrEmpty(shell) || shell.Equals("raw", StringComparison.OrdinalIgnoreCase) ? "" : "  [" + shell + "]"));
            // The filter is lower-cased once here and each name is lower-cased below, so --find
            // matches substrings case-insensitively. An empty filter shows everything.
            string find = (cli.Find ?? "").ToLowerInvariant();
            int shown = 0;
            // Section entries are printed as "[tag] name<TAB>size<TAB>hash". A null Data counts as
            // size 0.
            for (int s = 0; s < pkg.Sections.Count; s++) {
                QuanoliaSection sec = pkg.Sections[s];
                List<QuanoliaEntry> list = sec.Entries;
                for (int i = 0; i < list.Count; i++) {
                    QuanoliaEntry e = list[i];
                    string n = e.Name ?? "";
                    if (find.Length > 0 && n.ToLowerInvariant().IndexOf(find) < 0) continue;
                    shown++;
                    ConsoleKit.WriteLine(string.Format("[{0}] {1}\t{2}\t{3}", sec.Tag, n, e.Data == null ? 0 : e.Data.Length, Md5Of(e.Data)));
                }
            }
            // Trailer entries use angle brackets. An empty Marker is printed as "quanolia", so
            // both kinds stay apart in the output.
            List<QuanoliaEntry> trailer = pkg.TrailerEntries;
            for (int i = 0; i < trailer.Count; i++) {
                QuanoliaEntry e = trailer[i];
                string n = e.Name ?? "";
                if (find.Length > 0 && n.ToLowerInvariant().IndexOf(find) < 0) continue;
                shown++;
                ConsoleKit.WriteLine(string.Format("<{0}> {1}\t{2}\t{3}", string.IsNullOrEmpty(e.Marker) ? "quanolia" : e.Marker, n, e.Data == null ? 0 : e.Data.Length, Md5Of(e.Data)));
            }
            // The count covers only the entries that passed the filter, across sections and
            // trailer together.
            ConsoleKit.WriteLine("entries    : " + shown + " 条（过滤后）");
            return 0;
        }

        /// <summary>
        /// 没 MD5 的运行时就用一个固定串顶上。这条命令是给人读的。
        /// </summary>
        private static string Md5Of(byte[] data) {
            // Null or empty data returns eight zeros without hashing, so every empty entry shows
            // the same value.
            if (data == null || data.Length == 0) return "00000000";
            try {
                using (System.Security.Cryptography.MD5 md = System.Security.Cryptography.MD5.Create()) {
                    byte[] h = md.ComputeHash(data);
                    var sb = new System.Text.StringBuilder(8);
                    // Only the first 4 of the 16 hash bytes are printed, as 8 lowercase hex
                    // digits. For example, a hash starting 0x0A 0xFF 0x10 0x02 prints "0aff1002".
                    for (int i = 0; i < 4; i++) sb.Append(h[i].ToString("x2"));
                    return sb.ToString();
                }
            } catch { return "????????"; }
        }

        /// <summary>
        /// 历史运行出来的实况：游戏装包出错时自己怎么说。
        /// </summary>
        private static int GameLog(CliOptions cli) {
            // Without --game every game.log found is shown. With --game only that directory's log
            // is looked up, and Single turns a null result into an empty list.
            List<GameLogProbe.Entry> all = string.IsNullOrEmpty(cli.GameDir)
                ? GameLogProbe.All()
                : Single(GameLogProbe.ForGameDir(cli.GameDir));
            // An empty list exits 1. The message shows the wildcard location under the My Games
            // root that was searched.
            if (all.Count == 0) {
                ConsoleKit.WriteLine("none       : 没找到 game.log（" + System.IO.Path.Combine(GameLogProbe.MyGamesRoot(), "*\\log\\game.log") + "）");
                return 1;
            }
            for (int i = 0; i < all.Count; i++) {
                GameLogProbe.Entry e = all[i];
                ConsoleKit.WriteLine("存档目录   : " + e.ProfileFolder);
                ConsoleKit.WriteLine("log        : " + e.LogPath);
                ConsoleKit.WriteLine("written    : " + e.Written.ToString("yyyy-MM-dd HH:mm:ss"));
                ConsoleKit.WriteLine("exe        : " + (e.ExePath.Length > 0 ? e.ExePath : "—"));
                // HasGameDir marks a path recorded in the log that does not exist on this machine.
                ConsoleKit.WriteLine("game dir   : " + (e.GameDir.Length > 0 ? e.GameDir : "—") + (e.HasGameDir ? "" : "  （这台机器上没这个盘/目录）"));
                // Version and edition are shown only when a product name was logged. A name that
                // is not usable gets the localization-key note.
                ConsoleKit.WriteLine("product    : " + (e.Product.Length > 0 ? e.Product + "  v" + e.Version + "  " + e.Edition : "—") + (e.Product.Length > 0 && !e.ProductUsable ? "  （旧作的名字在日志里是本地化键编码）" : ""));
                if (e.AppId.Length > 0) ConsoleKit.WriteLine("app id     : " + e.AppId);
                // MatchGame can return null. The line then says the title was not recognised
                // instead of forcing a match.
                GameInfo g = GameLogProbe.MatchGame(e);
                ConsoleKit.WriteLine("matched    : " + (g == null ? "认不出是哪一作（不硬套）" : g.Year + "  " + g.LocalizedName + "  [" + g.Id + "]"));
                ConsoleKit.WriteLine("profile    : " + (e.ProfileId.Length > 0 ? e.ProfileId : "—") + (e.ProfileFilePrefix.Length > 0 ? "  (" + e.ProfileFilePrefix + ".profile*)" : "") + (e.Resources.Length > 0 ? "   resources=" + e.Resources : ""));
                // Negative AvailableMods values are skipped entirely. The mods folder is appended
                // only when one was logged.
                if (e.AvailableMods >= 0) ConsoleKit.WriteLine("mods       : 扫到 " + e.AvailableMods + " 个" + (e.ModsDir.Length > 0 ? "  目录 " + e.ModsDir : ""));
                for (int m = 0; m < e.Mods.Count; m++) {
                    GameLogProbe.ModLine mod = e.Mods[m];
                    // Explain may return empty text, in which case only the MOD name is printed.
                    string why = GameLogProbe.Explain(mod);
                    ConsoleKit.WriteLine("  MOD      : " + mod.Name + (why.Length > 0 ? "  —  " + why : ""));
                }
                for (int k = 0; k < e.Exceptions.Count; k++) ConsoleKit.WriteLine("  ! 崩溃    : " + e.Exceptions[k]);
                // A blank line separates entries but is not written after the last one.
                if (i + 1 < all.Count) ConsoleKit.WriteLine("");
            }
            // Exits 0 even when crash lines were printed, because this command only reports.
            return 0;
        }

        /// <summary>
        /// Wraps a possibly null entry in a list of zero or one element, so GameLog can use the
        /// same Count check for both lookup paths.
        /// </summary>
        private static List<GameLogProbe.Entry> Single(GameLogProbe.Entry e) {
            var list = new List<GameLogProbe.Entry>();
            if (e != null) list.Add(e);
            return list;
        }

        /// <summary>
        /// 在一个屏幕外的窗口里，把 MOD 里每台模型都让详情面板加载一遍，记下出错的和耗时，
        /// 再测一下改窗口尺寸的开销。只读，不写 MOD 里的文件。</summary>
        /// <returns>0 = 全部可装配到详情面板；1 = 有台失败；2 = 用法错误或目录不存在。</returns>
        private static int AuditRead(CliOptions cli) {
            // Surrounding whitespace and trailing backslashes are removed before the existence
            // check and before the folder name is used below.
            string modDir = (cli.Target ?? "").Trim().TrimEnd('\\');
            if (modDir.Length == 0 || !Directory.Exists(modDir)) { ConsoleKit.WriteLine("usage: --audit-read <modDir> [--game <dir>] [--group <目录>] [--max <台数>]"); return 2; }
            string game = (cli.GameDir ?? "").Trim();
            if (game.Length == 0) {
                // 检测不到就不传。
                try { game = GameLogProbe.All().Count > 0 ? "" : ""; } catch { game = ""; }
            }
            // A missing or non-positive --max means at most 100000 models.
            int max = cli.Max > 0 ? cli.Max : 100000;
            // The group filter limits which models are examined. The empty third argument is
            // passed through unchanged.
            List<ModelEntry> models = ModelTools.ListModels(modDir, cli.Group, "");
            ConsoleKit.WriteLine("moddir     : " + modDir);
            ConsoleKit.WriteLine("models     : " + models.Count + " 台" + (models.Count > max ? "（本次只看前 " + max + " 台）" : ""));
            // With no models the command exits 0 before any settings load or window creation.
            if (models.Count == 0) return 0;
            Settings settings = Settings.Load();
            MainContext ctx = new MainContext();
            ctx.Settings = settings;
            ctx.GameDir = game;
            // Game detection runs only when a game directory is known. Otherwise ctx.Game stays
            // null.
            ctx.Game = game.Length > 0 ? GameRegistry.Detect(game) : null;
            ctx.SelectedModName = new DirectoryInfo(modDir).Name;
            // Status messages from the UI controls are thrown away, so only this method's lines
            // reach the console.
            ctx.StatusSink = delegate(string s) { };
            int bad = 0;
            int logged = 0;
            using (System.Windows.Forms.Form host = new System.Windows.Forms.Form()) {
                host.ShowInTaskbar = false;
                host.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
                // Placed at -4000,-4000 and hidden from the taskbar, so the real controls can be
                // laid out without a visible window.
                host.Location = new System.Drawing.Point(-4000, -4000);
                host.Size = new System.Drawing.Size(1000, 700);
                // 详情面板原本就住在模型页边上，这里照搬布局。
                using (ModelPanel panel = new ModelPanel(ctx))
                using (ModelPage page = new ModelPage(ctx)) {
                    // The panel is docked right at 340 pixels and the page fills the rest. Docking
                    // order follows the order the controls are added.
                    panel.Dock = System.Windows.Forms.DockStyle.Right;
                    panel.Width = 340;
                    page.Dock = System.Windows.Forms.DockStyle.Fill;
                    host.Controls.Add(panel);
                    host.Controls.Add(page);
                    // Handles are created and pending messages pumped before the timed loop, so
                    // setup work is done before the first model is timed.
                    host.CreateControl();
                    System.Windows.Forms.Application.DoEvents();
                    var sw = new System.Diagnostics.Stopwatch();
                    long total = 0, worst = 0;
                    string worstName = "";
                    // Stops at whichever comes first, the model count or the --max cap.
                    for (int i = 0; i < models.Count && i < max; i++) {
                        ModelEntry m = models[i];
                        // The stopwatch restarts for each model, so a model that throws is still
                        // timed and counted toward the average.
                        sw.Restart();
                        try {
                            // AuditSelect selects the model on the page and calls back to load its
                            // DEF into the panel, the way the UI would. A null model loads an
                            // empty path.
                            page.AuditSelect(m, delegate(ModelEntry mm) {
                                panel.LoadModel(mm == null ? "" : mm.DefPath, modDir);
                            });
                        } catch (Exception ex) {
                            bad++;
                            if (logged < 40) {
                                logged++;
                                ConsoleKit.WriteLine("  ! " + m.Relative + "  →  " + ex.GetType().Name + ": " + ex.Message);
                                string at = TopFrame(ex.StackTrace);
                                if (at.Length > 0) ConsoleKit.WriteLine("      位置: " + at);
                                Core.Logger.Error("audit-read failed: " + m.DefPath, ex);
                            }
                        }
                        long ms = sw.ElapsedMilliseconds;
                        total += ms;
                        if (ms > worst) { worst = ms; worstName = m.Relative; }
                        // Every 200 models a running average is printed and messages are pumped.
                        // For example, 400 models totalling 10000 ms print an average of 25 ms.
                        if ((i + 1) % 200 == 0) {
                            ConsoleKit.WriteLine("  … 已看 " + (i + 1) + " 台（平均每台 " + (total / (i + 1)) + "ms）");
                            System.Windows.Forms.Application.DoEvents();
                        }
                    }
                    // n is the number of models actually examined. It guards the average against
                    // division by zero.
                    int n = Math.Min(models.Count, max);
                    ConsoleKit.WriteLine("read       : 平均 " + (n > 0 ? total / n : 0) + "ms/台，最慢 " + worst + "ms（" + worstName + "）");
                    var small = new System.Drawing.Size(760, 520);
                    var big = new System.Drawing.Size(1400, 900);
                    long rtotal = 0, rworst = 0;
                    // The window starts at the small size. The 12 passes then alternate: even
                    // passes go big and odd passes go small, six of each.
                    host.Size = small;
                    System.Windows.Forms.Application.DoEvents();
                    for (int r = 0; r < 12; r++) {
                        sw.Restart();
                        host.Size = (r % 2 == 0) ? big : small;
                        System.Windows.Forms.Application.DoEvents();
                        // PerformLayout forces layout inside the timed part, so each measurement
                        // includes relayout and not just the size change.
                        host.PerformLayout();
                        long ms = sw.ElapsedMilliseconds;
                        rtotal += ms;
                        if (ms > rworst) rworst = ms;
                    }
                    // Integer division by 12, so the average is truncated to whole milliseconds.
                    ConsoleKit.WriteLine("resize     : 平均 " + (rtotal / 12) + "ms/次，最慢 " + rworst + "ms/次");
                }
            }
            // "Normal" is the number examined minus the failures, not the total number of models
            // found.
            ConsoleKit.WriteLine("result     : " + bad + " 台出错，" + (Math.Min(models.Count, max) - bad) + " 台正常");
            if (logged >= 40 && bad > logged) ConsoleKit.WriteLine("             （只列前 40 条，完整堆栈在 logs 目录）");
            // Exit 1 when any model failed. Usage problems already returned 2 above.
            return bad == 0 ? 0 : 1;
        }
        /// <summary>
        /// 把异常 StackTrace 里第一行以 at 开头的帧提出来，只用于输出方便读的一行。
        /// </summary>
        private static string TopFrame(string trace) {
            // Null or empty traces give an empty string, and the caller then skips the location
            // line.
            if (string.IsNullOrEmpty(trace)) return "";
            // CRLF is normalised so the split on '\n' leaves no stray '\r' on each line.
            string[] lines = trace.Replace("\r\n", "\n").Split('\n');
            for (int i = 0; i < lines.Length; i++) {
                string L = lines[i].Trim();
                // Returns the first trimmed line starting with "at ". If no line matches, the
                // result is empty.
                if (L.StartsWith("at ")) return L;
            }
            return "";
        }

        private static int Pak(CliOptions cli) {
            if (string.IsNullOrEmpty(cli.Target) || !File.Exists(cli.Target)) { ConsoleKit.WriteLine("usage: --pak <file.pak> [--find <子串>] [--entry <条目名> --out <落地文件>]"); return 2; }
            // The pak is disposed on every return path inside this block.
            using (GamePak pak = new GamePak(cli.Target)) {
                // With --entry the command extracts a single entry, and --find is ignored.
                if (!string.IsNullOrEmpty(cli.Entry)) {
                    byte[] data = pak.Read(cli.Entry);
                    // Read returns null for a missing entry, which gives exit 1.
                    if (data == null) { ConsoleKit.WriteLine("error      : 包里没这个条目：" + cli.Entry); return 1; }
                    // Without --out the entry's bytes are printed as ANSI text after a size line.
                    if (string.IsNullOrEmpty(cli.Out)) { ConsoleKit.WriteLine("entry      : " + cli.Entry + "  (" + ByteUtil.DescribeBytes(data.Length) + ")"); ConsoleKit.WriteLine(ByteUtil.ToAnsi(data)); return 0; }
                    // The parent folder is created first. An existing file at --out is
                    // overwritten.
                    ByteUtil.EnsureParentDirectory(cli.Out); File.WriteAllBytes(cli.Out, data);
                    ConsoleKit.WriteLine("wrote      : " + cli.Out + "  (" + ByteUtil.DescribeBytes(data.Length) + ")");
                    return 0;
                }
                // List mode uses the same case-insensitive substring filter as --entries.
                List<string> names = pak.Names(); string find = (cli.Find ?? "").ToLowerInvariant(); int shown = 0;
                for (int i = 0; i < names.Count; i++) { if (find.Length > 0 && names[i].ToLowerInvariant().IndexOf(find) < 0) continue; ConsoleKit.WriteLine(names[i]); shown++; }
                // Prints matched against total, so the filter's effect is visible.
                ConsoleKit.WriteLine("matched    : " + shown + " / " + names.Count); return 0;
            }
        }

        private static int Pack(CliOptions cli) {
            if (string.IsNullOrEmpty(cli.Target)) { ConsoleKit.WriteLine("usage: --pack <dir> [--name <model>] [--out <file.mow_quanolia>] [--all] [--game <游戏目录>]"); return 2; }
            // Trailing backslashes are stripped from the MOD folder. The --all branch below uses
            // the untrimmed Target instead.
            string dir = cli.Target.TrimEnd('\\');

            // --each：把这个 MOD 能造的每台都单独打成一份包
            if (cli.PackEach) {
                // Without --out-dir the packages go to the current working directory.
                string outDir = string.IsNullOrEmpty(cli.OutDir)
                    ? System.IO.Directory.GetCurrentDirectory() : cli.OutDir;
                // Lists models with the group filter. An empty list is a usage-style error with
                // exit 2.
                List<ModelEntry> all = ModelTools.ListModels(dir, cli.Group, "");
                if (all.Count == 0) {
                    ConsoleKit.WriteLine("error      : 这个 MOD 的 resource\\entity 里没有模型" + (string.IsNullOrEmpty(cli.Group) ? "" : "（分组 " + cli.Group + "）"));
                    return 2;
                }
                ConsoleKit.WriteLine("source     : " + dir);
                ConsoleKit.WriteLine("outdir     : " + outDir);
                ConsoleKit.WriteLine("models     : " + all.Count);
                // Compression and the game directory pass straight through. The callback prints
                // each model as it starts.
                ModelPackBatch.Report batch = ModelPackBatch.Run(dir, all, outDir, cli.Compress, cli.GameDir, null,
                    delegate(string name, int idx, int total) {
                        ConsoleKit.WriteLine("  [" + idx + "/" + total + "] " + name);
                    });
                for (int i = 0; i < batch.Items.Count; i++) {
                    ModelPackBatch.Item it = batch.Items[i];
                    if (it.Ok) ConsoleKit.WriteLine("  ok       : " + it.Model + " -> " + Path.GetFileName(it.Path));
                    else ConsoleKit.WriteLine("  FAILED   : " + it.Model + " — " + it.Error);
                }
                ConsoleKit.WriteLine("result     : 成功 " + batch.Succeeded + " 失败 " + batch.Failed + (batch.Cancelled ? "（已取消）" : ""));
                // Counts how many models needed weapons or ammo shipped with the game.
                ConsoleKit.WriteLine("stuff      : 用到游戏自带武器弹药 " + batch.ModelsWithOfficialStuff + " 台");
                // Same rule as the batch install: any failure or a cancellation gives exit 1.
                return batch.Failed == 0 && !batch.Cancelled ? 0 : 1;
            }

            // 默认只打"这一台模型"，不把整个 MOD 一起塞进包里；
            // 游戏自带的武器弹药照旧被带上，否则拿出去没法用。
            if (!cli.PackWholeMod) {
                // See ResolveModel: with no --name this succeeds only when the MOD holds exactly
                // one model.
                ModelEntry me = ResolveModel(dir, cli.Name);
                if (me == null) {
                    ConsoleKit.WriteLine("error      : 在这个 MOD 里找不到模型" + (string.IsNullOrEmpty(cli.Name) ? "（请用 --name 指定，或加 --all 打整个 MOD）" : "：" + cli.Name));
                    // Up to 12 candidate names are printed so the user can retry with a valid
                    // --name.
                    List<string> near = NearbyModels(dir, cli.Name);
                    for (int i = 0; i < near.Count && i < 12; i++) ConsoleKit.WriteLine("  可选      : " + near[i]);
                    return 2;
                }
                ModelPackResult result;
                // Builds an in-memory package for this one model. The game directory lets
                // game-supplied weapons and ammo be included.
                QuanoliaPackage single = ModelPackager.Build(dir, me, cli.GameDir, out result);
                string outPath = PickOutPath(cli, result.ModelName);
                byte[] sdata = single.Build();
                result.Bytes = sdata.Length;
                // The path returned by Save, not outPath, is what gets printed and measured on
                // disk below.
                string sWritten = PackageIo.Save(outPath, sdata, cli.Compress);
                ConsoleKit.WriteLine("model      : " + result.ModelName);
                ConsoleKit.WriteLine("source     : " + dir);
                ConsoleKit.WriteLine("game       : " + (result.StuffGameDir.Length > 0 ? result.StuffGameDir : "（没认出游戏目录 → 游戏自带的武器弹药收不到，加 --game <游戏目录>）"));
                ConsoleKit.WriteLine("output     : " + sWritten);
                ConsoleKit.WriteLine("size       : " + ByteUtil.DescribeBytes(new System.IO.FileInfo(sWritten).Length));
                ConsoleKit.WriteLine("files      : 本体 " + result.TrailerFiles + "  武器 " + result.Guns + "  炮弹 " + result.Shells
                    + "  弹药 " + result.AmmoFiles + "  音效 " + result.Sounds + "  装填音 " + result.ReloadSounds + "  资源包 " + result.ZybFiles);
                ConsoleKit.WriteLine("stuff      : 官方自带 " + result.OfficialStuff);
                ConsoleKit.WriteLine("           : 共 " + single.Sections.Count + " 段 / " + ByteUtil.DescribeBytes(result.Bytes));
                return 0;
            }

            // --all packs the whole MOD through PackageBuilder. The model and display names are
            // optional overrides.
            BuildRequest req = new BuildRequest(); req.SourceDirectory = cli.Target; req.ModelName = cli.Name; req.DisplayName = cli.DisplayName;
            BuildReport report; QuanoliaPackage package = PackageBuilder.Build(req, out report);
            string outFile = PickOutPath(cli, report.ModelName);
            byte[] data = package.Build();
            string written = PackageIo.Save(outFile, data, cli.Compress);
            ConsoleKit.WriteLine("model      : " + report.ModelName + "  (--all：整个 MOD 一起打)");
            ConsoleKit.WriteLine("source     : " + report.SourceDirectory);
            ConsoleKit.WriteLine("output     : " + written);
            ConsoleKit.WriteLine("size       : " + ByteUtil.DescribeBytes(new System.IO.FileInfo(written).Length));
            ConsoleKit.WriteLine("files      : " + report.TotalFiles + "  (" + ByteUtil.DescribeBytes(report.TotalBytes) + ")");
            // Section names are sorted case-insensitively so the per-section table comes out in a
            // stable order.
            List<string> names = new List<string>(report.SectionCounts.Keys); names.Sort(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < names.Count; i++) ConsoleKit.WriteLine(string.Format("  {0,-16} {1,5} file(s)  {2}", names[i], report.SectionCounts[names[i]], ByteUtil.DescribeBytes(report.SectionBytes[names[i]])));
            // The trailer line uses the label returned by Secrets.S for TagDds, followed by the
            // trailer file count.
            ConsoleKit.WriteLine("  " + Secrets.S(Secrets.TagDds) + " (trailer) " + report.TrailerCount + " file(s)");
            return 0;
        }

        private static string PickOutPath(CliOptions cli, string modelName) {
            // An explicit --out always wins.
            if (!string.IsNullOrEmpty(cli.Out)) return cli.Out;
            string desktop = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            // Otherwise the package goes to the desktop as model name plus the extension returned
            // by Secrets.S for ExtPackage.
            return Path.Combine(desktop, modelName + Secrets.S(Secrets.ExtPackage));
        }

        /// <summary>
        /// Matching order: with no name, a single model is picked only when it is the only one.
        /// Then an exact Name match is tried, then a Relative or Group match, all case-insensitive,
        /// and the first hit in list order wins.
        /// </summary>
        private static ModelEntry ResolveModel(string modDir, string name) {
            List<ModelEntry> models = ModelTools.ListModels(modDir);
            if (models.Count == 0) return null;
            // For example, with two models and no --name this returns null and Pack prints the
            // error with suggestions.
            if (string.IsNullOrEmpty(name)) return models.Count == 1 ? models[0] : null;
            for (int i = 0; i < models.Count; i++) if (string.Equals(models[i].Name, name, StringComparison.OrdinalIgnoreCase)) return models[i];
            // A Group match returns the first model in that group, so a group holding several
            // models resolves to whichever is listed first.
            for (int i = 0; i < models.Count; i++) if (string.Equals(models[i].Relative, name, StringComparison.OrdinalIgnoreCase) || string.Equals(models[i].Group, name, StringComparison.OrdinalIgnoreCase)) return models[i];
            return null;
        }

        /// <summary>
        /// Builds up to 12 suggestions. Names containing the query come first (all names when the
        /// query is empty), then the rest fill the remaining places without duplicates.
        /// </summary>
        private static List<string> NearbyModels(string modDir, string name) {
            var outp = new List<string>();
            try {
                List<ModelEntry> models = ModelTools.ListModels(modDir);
                // For example, query "t34" over [kv1, t34_85, t34_76] gives t34_85, t34_76, then
                // kv1 from the second loop.
                for (int i = 0; i < models.Count && outp.Count < 12; i++) if (string.IsNullOrEmpty(name) || models[i].Name.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0) outp.Add(models[i].Name);
                for (int i = 0; i < models.Count && outp.Count < 12; i++) if (!outp.Contains(models[i].Name)) outp.Add(models[i].Name);
            } catch { }
            return outp;
        }

        private static int Install(CliOptions cli) {
            // 一个目录而不是一个包 + --each = 批量安装
            if (cli.PackEach && !string.IsNullOrEmpty(cli.Target) && Directory.Exists(cli.Target))
                return InstallMany(cli);

            if (string.IsNullOrEmpty(cli.Target) || !File.Exists(cli.Target)) { ConsoleKit.WriteLine("usage: --install <package> --game <dir> [--mod <name>] [--group <folder>] [--model <name>] [--display <unit name>] [--optional] [--yes]"); ConsoleKit.WriteLine("       --install <目录> --each --game <dir> --mod <name> [--group <目录>]   批量装整个目录的包"); return 2; }
            if (string.IsNullOrEmpty(cli.GameDir)) { ConsoleKit.WriteLine("--game <dir> is required"); return 2; }
            string shell; QuanoliaPackage package = PackageIo.LoadPackage(cli.Target, out shell);
            // Without --model the name stored in the package is used. It decides the install
            // target and the fallback unit id.
            string modelName = string.IsNullOrEmpty(cli.ModelName) ? package.PackageName : cli.ModelName;
            InstallTarget target = PackageInstaller.BuildTarget(cli.GameDir, cli.ModName, modelName, cli.Group);
            // Plan only decides which files go where. Nothing is written until ApplyPlan.
            InstallResult plan = PackageInstaller.Plan(package, target);
            // The count is taken before filtering so the number of excluded optional files can be
            // reported.
            int plannedWithOptional = plan.Planned.Count;
            if (!cli.IncludeOptional) {
                // Removes optional items from the plan in place when optional files are not
                // requested.
                PackageInstaller.KeepOptional(plan, false, false);
                ConsoleKit.WriteLine("optional   : 已排除 " + (plannedWithOptional - plan.Planned.Count) + " 个共用资料/资源包（去掉 --no-optional 即与界面一致，默认全装）");
            }
            ConsoleKit.WriteLine("package    : " + Path.GetFileName(cli.Target) + "  (" + package.PackageName + ")" + (shell.Length > 0 ? "  [" + shell + "]" : ""));
            ConsoleKit.WriteLine("game       : " + target.FriendlyName); ConsoleKit.WriteLine("target     : " + target.BaseDirectory);
            ConsoleKit.WriteLine("files      : " + plan.Planned.Count);
            // Up to 10 conflicting paths are listed, with the total count shown in the header.
            List<string> conflicts = PackageInstaller.ExistingConflicts(plan);
            if (conflicts.Count > 0) { ConsoleKit.WriteLine("overwrite  : " + conflicts.Count + " existing file(s)"); for (int i = 0; i < conflicts.Count && i < 10; i++) ConsoleKit.WriteLine("  ~ " + conflicts[i]); }
            // Exits 3 before any file is written, so a refused overwrite leaves the game folder
            // unchanged.
            if (conflicts.Count > 0 && !cli.AssumeYes) { ConsoleKit.WriteLine("aborted (pass --yes to overwrite)"); return 3; }
            InstallResult result = PackageInstaller.ApplyPlan(target, plan, false);
            ConsoleKit.WriteLine("written    : " + result.Written.Count + "  (" + ByteUtil.DescribeBytes(result.BytesWritten) + ")");
            // Compatibility rewriting runs only after a write with no errors, when --no-compat is
            // absent and the target profile asks for cross-version fixes.
            if (!result.HasErrors && !cli.NoCompat
                && target.Profile != null && target.Profile.NeedsCrossVersionCompat) {
                CompatReport compat = VersionCompat.Apply(target.BaseDirectory, cli.GameDir, target.Profile.Engine);
                // A catalog error suppresses the detailed lines. The install result itself is
                // unchanged.
                if (compat.CatalogError.Length > 0) ConsoleKit.WriteLine("compat     : official data unavailable (" + compat.CatalogError + ")");
                else {
                    ConsoleKit.WriteLine("compat     : " + compat.MappedCount + " replaced, " + compat.DroppedCount + " disabled, " + compat.UnusedCount + " unused   (official DEF samples: " + compat.DefSamples + ")");
                    // At most 30 changes are printed, followed by a count of the rest. At most 20
                    // warnings are printed.
                    for (int i = 0; i < compat.Changes.Count && i < 30; i++) {
                        CompatChange ch = compat.Changes[i];
                        string where = ch.File.Length > 0 ? "  [" + ch.File + (ch.Line > 0 ? ":" + ch.Line : "") + "]" : "";
                        ConsoleKit.WriteLine("  * " + ch.Message + where);
                    }
                    if (compat.Changes.Count > 30) ConsoleKit.WriteLine("  ... +" + (compat.Changes.Count - 30));
                    for (int i = 0; i < compat.Warnings.Count && i < 20; i++) ConsoleKit.WriteLine("  ! " + compat.Warnings[i]);
                    if (compat.ReportPath.Length > 0) ConsoleKit.WriteLine("report     : " + compat.ReportPath);
                }
            }

            // 给单位写显示名：单位 id 取顶层 DEF 的文件名，显示名默认取它所在的目录名。
            string unitDefPath = FindUnitDef(plan);
            // The unit id is the DEF file name without extension. Without a DEF the model name is
            // used.
            string unit = unitDefPath.Length > 0 ? Path.GetFileNameWithoutExtension(unitDefPath) : modelName;
            string display = cli.DisplayName == null ? "" : cli.DisplayName.Trim();
            // For example, ...\resource\entity\vehicle\T-34\t34_85.def gives unit "t34_85" and,
            // without --display, display name "T-34".
            if (display.Length == 0) display = unitDefPath.Length > 0 ? new DirectoryInfo(Path.GetDirectoryName(unitDefPath)).Name : modelName;
            // The name is written only after an error-free install, with both values non-empty. A
            // write failure is printed but does not change the exit code.
            if (!result.HasErrors && unit.Length > 0 && display.Length > 0) {
                string werr;
                if (LocalizationInjector.SetName(target.BaseDirectory, cli.GameDir, unit, display, out werr)) ConsoleKit.WriteLine("name       : " + unit + " = " + display);
                else ConsoleKit.WriteLine("  ! name: " + werr);
            }
            // Reports whether the entity.set include was newly added or was already there.
            if (result.IncludeAdded) ConsoleKit.WriteLine("entity.set : include added -> " + result.EntitySetPath);
            else if (result.EntitySetUpdated) ConsoleKit.WriteLine("entity.set : include already present");
            for (int i = 0; i < result.Errors.Count; i++) ConsoleKit.WriteLine("  ! " + result.Errors[i]);
            // Exit 1 when ApplyPlan recorded any error, even though some files may have been
            // written.
            return result.HasErrors ? 1 : 0;
        }

        /// <summary>
        /// Returns the first planned file that is neither optional nor special, ends in .def and
        /// lies under \resource\entity\. Slashes are normalised first, and plan order decides ties.
        /// Returns an empty string when there is none.
        /// </summary>
        private static string FindUnitDef(InstallResult plan) {
            for (int i = 0; i < plan.Planned.Count; i++) {
                PlannedFile f = plan.Planned[i];
                if (f.Optional || !string.IsNullOrEmpty(f.SpecialKind)) continue;
                string p = f.FullPath ?? "";
                if (p.EndsWith(".def", StringComparison.OrdinalIgnoreCase) && p.Replace('/', '\\').IndexOf(@"\resource\entity\", StringComparison.OrdinalIgnoreCase) >= 0) return p;
            }
            return "";
        }
        private static int Reinforce(CliOptions cli) {
            if (string.IsNullOrEmpty(cli.Target) || !Directory.Exists(cli.Target)) { ConsoleKit.WriteLine("usage: --reinforce <modDir> --name <unit> [--game <dir>] [--side rus] [--category medium] [--button v3] [--level 1] [--cost 350] [--bot [--class Tank] [--priority 1.0] [--phase 0]] [--remove]"); return 2; }
            if (string.IsNullOrEmpty(cli.Name)) { ConsoleKit.WriteLine("--name <unit> is required"); return 2; }
            // The detected game's profile decides which reinforcement format applies.
            GameProfile gprof = GameProfile.For(GameRegistry.Detect(cli.GameDir));
            // Games using conquest-style reinforcements go to ReinforceGoh, which handles --remove
            // itself.
            if (gprof.UsesConquestReinforcement) return ReinforceGoh(cli);
            // Removal drops the units entry first. With --bot it then removes the bot purchase,
            // and a bot failure exits 1 after the unit entry is already gone.
            if (cli.Remove) {
                string err;
                if (!ReinforcementInjector.Remove(cli.Target, cli.Name, out err)) { ConsoleKit.WriteLine("failed     : " + err); return 1; }
                ConsoleKit.WriteLine("removed    : " + cli.Name);
                if (cli.Bot) {
                    if (!BotPurchaseInjector.Remove(cli.Target, cli.GameDir, cli.Name, out err)) { ConsoleKit.WriteLine("bot failed : " + err); return 1; }
                    ConsoleKit.WriteLine("bot removed: " + cli.Name);
                }
            } else {
                // The official unitset is loaded to print its template, sides, tags, buttons and
                // bot script. Injection is still attempted when loading fails.
                GameUnitset official = GameUnitset.Load(cli.GameDir);
                ConsoleKit.WriteLine("official   : " + (official.Ok ? "ok" : official.Error));
                if (official.Ok) {
                    ConsoleKit.WriteLine("template   : " + official.TemplateName + " (" + string.Join(", ", official.TemplateParams.ToArray()) + ")");
                    ConsoleKit.WriteLine("sides      : " + string.Join(", ", official.Sides.ToArray()));
                    ConsoleKit.WriteLine("tags       : " + string.Join(", ", official.Tags.ToArray()));
                    ConsoleKit.WriteLine("buttons    : " + string.Join(", ", official.Buttons.ToArray()));
                    ConsoleKit.WriteLine("bot script : " + official.BotEntry + "  phases=" + official.PurchaseCount);
                }
                ReinforceOptions ro = new ReinforceOptions();
                ro.UnitId = cli.Name;
                ro.Side = cli.Side;
                ro.Category = cli.Category;
                ro.Button = cli.Button;
                ro.Level = cli.Level;
                ro.Cost = cli.Cost;
                string inj;
                // Inject validates and writes the unit entry. On failure its message is printed
                // and the run exits 1.
                if (!ReinforcementInjector.Inject(cli.Target, cli.GameDir, ro, out inj)) { ConsoleKit.WriteLine("failed     : " + inj); return 1; }
                // Shows the last line starting with "{" in the units file as the visible result of
                // the injection.
                ConsoleKit.WriteLine("entry      : " + LastEntry(ReinforcementInjector.UnitsPath(cli.Target)));
                if (cli.Bot) {
                    BotSpawnOptions bo = new BotSpawnOptions();
                    bo.UnitId = cli.Name;
                    bo.Side = cli.Side;
                    bo.ClassName = cli.BotClass;
                    bo.Priority = cli.BotPriority;
                    bo.PurchaseIndex = cli.BotPhase;
                    string botErr;
                    // A bot failure exits 1 even though the unit entry above was already written.
                    if (!BotPurchaseInjector.Inject(cli.Target, cli.GameDir, bo, out botErr)) { ConsoleKit.WriteLine("bot failed : " + botErr); return 1; }
                    // Looks up the line for this unit id in the bot file whose path is derived
                    // from the official unitset.
                    ConsoleKit.WriteLine("bot entry  : " + FindUnitLine(BotPurchaseInjector.ModFilePath(cli.Target, official), cli.Name));
                }
            }
            // The summary is printed after both removal and injection, and lists every unit
            // currently injected into the MOD.
            ConsoleKit.WriteLine("mod        : " + cli.Target);
            ConsoleKit.WriteLine("units      : " + ReinforcementInjector.UnitsPath(cli.Target));
            ConsoleKit.WriteLine("vehicles   : " + ReinforcementInjector.VehiclesPath(cli.Target));
            List<string> injected = ReinforcementInjector.ListInjected(cli.Target);
            ConsoleKit.WriteLine("injected   : " + injected.Count);
            for (int i = 0; i < injected.Count; i++) ConsoleKit.WriteLine("  " + injected[i]);
            return 0;
        }
        private static int CompatCheck(CliOptions cli) {
            // Missing arguments give 2, while missing folders below give 1.
            if (string.IsNullOrEmpty(cli.Target) || string.IsNullOrEmpty(cli.GameDir)) {
                ConsoleKit.WriteLine("usage: --compat-check <modDir> --game <dir> [--model <name|file.def>]");
                return 2;
            }
            if (!Directory.Exists(cli.Target)) { ConsoleKit.WriteLine("failed     : mod folder not found: " + cli.Target); return 1; }
            if (!Directory.Exists(cli.GameDir)) { ConsoleKit.WriteLine("failed     : game folder not found: " + cli.GameDir); return 1; }
            GameInfo game = GameRegistry.Detect(cli.GameDir);
            string engine = GameProfile.For(game).Engine;
            string def = null;
            if (!string.IsNullOrEmpty(cli.ModelName)) {
                // --model may be a path, a path relative to the MOD, or a bare unit name. See
                // ResolveModelDef.
                def = ResolveModelDef(cli.Target, cli.ModelName);
                if (def == null) { ConsoleKit.WriteLine("failed     : model not found: " + cli.ModelName); return 1; }
            }
            ConsoleKit.WriteLine("engine     : " + VersionCompat.EngineLabel(engine));
            // Analyze only previews changes. Without --model the whole MOD is analysed, otherwise
            // just that DEF.
            CompatReport r = def == null ? VersionCompat.Analyze(cli.Target, cli.GameDir, engine) : VersionCompat.Analyze(cli.Target, cli.GameDir, engine, def);
            if (!r.Ran) { ConsoleKit.WriteLine("failed     : compatibility check did not run"); return 1; }
            ConsoleKit.WriteLine("preview    : read-only, no files were written");
            ConsoleKit.WriteLine("official   : " + (r.CatalogError.Length == 0 ? "ok" : r.CatalogError) + "  samples=" + r.DefSamples);
            if (def != null) ConsoleKit.WriteLine("model      : " + def);
            ConsoleKit.WriteLine("changes    : " + r.Changes.Count + "  (replace " + r.MappedCount + ", disable " + r.DroppedCount + ", official-unused " + r.UnusedCount + ")");
            // At most 200 changes are printed, followed by a count of the rest.
            for (int i = 0; i < r.Changes.Count && i < 200; i++) {
                CompatChange c = r.Changes[i];
                string after;
                // Action "map" shows the replacement, "comment" and "remove" describe what would
                // be disabled, and any other action is shown as official-unused and kept.
                if (c.Action == "map") after = "-> " + c.To;
                else if (c.Action == "comment") after = "disable (not used)";
                else if (c.Action == "remove") after = "remove attribute";
                else after = "official-unused (kept)";
                ConsoleKit.WriteLine("  " + c.File + ":" + c.Line + "  " + c.Param + "  " + c.From + "  " + after);
            }
            if (r.Changes.Count > 200) ConsoleKit.WriteLine("  ... " + (r.Changes.Count - 200) + " more");
            for (int i = 0; i < r.Warnings.Count; i++) ConsoleKit.WriteLine("- ! " + r.Warnings[i]);
            // Exits 0 whenever the analysis ran, however many changes it found.
            return 0;
        }
        /// <summary>
        /// Lookup order: the path as given (relative to the current directory), then the path
        /// relative to the MOD, then a recursive search by file name under resource\entity. Returns
        /// null when nothing is found.
        /// </summary>
        private static string ResolveModelDef(string modDir, string model) {
            if (File.Exists(model)) return Path.GetFullPath(model);
            string direct = Path.Combine(modDir, model);
            if (File.Exists(direct)) return Path.GetFullPath(direct);
            string want = Path.GetFileName(model);
            // ".def" is appended when missing, so "t34" searches for t34.def.
            if (!want.EndsWith(".def", StringComparison.OrdinalIgnoreCase)) want += ".def";
            string entity = Path.Combine(modDir, @"resource\entity");
            try {
                if (Directory.Exists(entity)) {
                    string[] hits = Directory.GetFiles(entity, want, SearchOption.AllDirectories);
                    // Hits are sorted case-insensitively so the same DEF is picked on every run
                    // when several share a name.
                    Array.Sort(hits, StringComparer.OrdinalIgnoreCase);
                    if (hits.Length > 0) return hits[0];
                }
            } catch { }
            return null;
        }

        private static int ReinforceGoh(CliOptions cli) {
            ConsoleKit.WriteLine("engine     : gates of hell (conquest units)");
            // The catalog is disposed on every return path.
            using (GohReinforcement.Catalog cat = GohReinforcement.Catalog.Load(cli.GameDir)) {
                ConsoleKit.WriteLine("official   : " + (cat.Ok ? "ok" : cat.Error));
                if (!cat.Ok) return 1;
                ConsoleKit.WriteLine("sides      : " + string.Join(", ", cat.Sides.ToArray()));
                // Without --side the side defaults to "ger".
                string side = string.IsNullOrEmpty(cli.Side) ? "ger" : cli.Side;
                if (cli.Remove) {
                    string err;
                    if (!GohReinforcement.Remove(cli.Target, cat, side, cli.Name, out err)) { ConsoleKit.WriteLine("failed     : " + err); return 1; }
                    ConsoleKit.WriteLine("removed    : " + cli.Name);
                    return 0;
                }
                GohOptions opt = new GohOptions();
                opt.UnitId = cli.Name;
                opt.Side = side;
                opt.ReferenceId = cli.ReferenceId;
                opt.Cost = cli.Cost;
                // Research entries are added unless --no-research is given. Bot entries are added
                // only with --bot.
                opt.AddResearch = !cli.NoResearch;
                opt.AddBot = cli.Bot;
                string err2; List<string> warnings;
                if (!GohReinforcement.Inject(cli.Target, cat, opt, out err2, out warnings)) { ConsoleKit.WriteLine("failed     : " + err2); return 1; }
                // The side is loaded after Inject, and the relative paths printed below are read
                // from the catalog after this call.
                cat.LoadSide(side);
                ConsoleKit.WriteLine("side       : " + side);
                ConsoleKit.WriteLine("reference  : " + (string.IsNullOrEmpty(opt.ReferenceId) ? "(first official unit)" : opt.ReferenceId));
                // Each path is printed only when the catalog has one. Forward slashes become
                // backslashes before joining under resource\.
                if (cat.UnitsRel.Length > 0) ConsoleKit.WriteLine("units      : " + Path.Combine(cli.Target, @"resource\" + cat.UnitsRel.Replace('/', '\\')));
                if (cat.ResearchRel.Length > 0 && opt.AddResearch) ConsoleKit.WriteLine("research   : " + Path.Combine(cli.Target, @"resource\" + cat.ResearchRel.Replace('/', '\\')));
                if (cat.BotRel.Length > 0 && opt.AddBot) ConsoleKit.WriteLine("ai script  : " + Path.Combine(cli.Target, @"resource\" + cat.BotRel.Replace('/', '\\')));
                for (int i = 0; i < warnings.Count; i++) ConsoleKit.WriteLine("  ! " + warnings[i]);
                // Re-checks the MOD after injection instead of trusting the Inject result alone.
                ConsoleKit.WriteLine("injected   : " + (GohReinforcement.IsInjected(cli.Target, cat, side, cli.Name) ? "yes" : "no"));
                return 0;
            }
        }
        private static string LastEntry(string path) {
            // Scans from the end for the last trimmed line starting with "{". Missing files and
            // read errors give an empty string.
            try { if (string.IsNullOrEmpty(path) || !File.Exists(path)) return ""; string[] lines = File.ReadAllLines(path); for (int i = lines.Length - 1; i >= 0; i--) { string t = lines[i].Trim(); if (t.StartsWith("{")) return t; } } catch { }
            return "";
        }
        private static string FindUnitLine(string path, string id) {
            // Returns the first trimmed line containing unit = "id" with an exact, case-sensitive
            // match. Otherwise returns an empty string.
            try { if (string.IsNullOrEmpty(path) || !File.Exists(path)) return ""; string[] lines = File.ReadAllLines(path); for (int i = 0; i < lines.Length; i++) if (lines[i].IndexOf("unit = \"" + id + "\"", StringComparison.Ordinal) >= 0) return lines[i].Trim(); } catch { }
            return "";
        }

        private static int EnableMod(CliOptions cli) {
            // Here Target is the MOD's name, not a path.
            if (string.IsNullOrEmpty(cli.Target)) { ConsoleKit.WriteLine("usage: --enable <MOD name> --game <dir> [--disable] [--profile <name>]"); return 2; }
            // Without --game the directory saved in settings is used.
            string gameDir = string.IsNullOrEmpty(cli.GameDir) ? Settings.Load().GameDirectory : cli.GameDir;
            // 按这个目录里实际有的那一作来认 options.set。
            GameInfo game = GameRegistry.Detect(gameDir);
            // The run stops with 1 when the folder cannot be matched to a known game, because the
            // options.set location depends on the game.
            if (game == null) { ConsoleKit.WriteLine("game       : 认不出这是哪个作品的目录（" + gameDir + "），中止"); return 1; }
            bool enable = !cli.Disable;
            // With --profile only that profile's options are changed. The result is the number of
            // files changed.
            int changed = string.IsNullOrEmpty(cli.Profile) ? ModManager.SetEnabled(game, gameDir, cli.Target, enable) : ModManager.SetEnabled(game, gameDir, cli.Profile, cli.Target, enable);
            ConsoleKit.WriteLine("game       : " + (game.LocalizedName ?? game.Id));
            ConsoleKit.WriteLine("mod        : " + cli.Target);
            ConsoleKit.WriteLine("action     : " + (enable ? "enable" : "disable"));
            // Re-reads the enabled list after the change so the output shows the actual state.
            ConsoleKit.WriteLine("options.set: " + changed + " file(s) changed"); List<string> e = ModManager.EnabledMods(game, gameDir); ConsoleKit.WriteLine("enabled now: " + string.Join(" , ", e.ToArray())); return 0;
        }

        private static int ListMods(CliOptions cli) {
            // Fills cli.GameDir from saved settings when it is empty, changing the options object
            // itself.
            if (string.IsNullOrEmpty(cli.GameDir)) cli.GameDir = Settings.Load().GameDirectory;
            GameInfo game = GameRegistry.Detect(cli.GameDir);
            ConsoleKit.WriteLine("game       : " + (game == null ? "(unknown)" : game.LocalizedName));
            ConsoleKit.WriteLine("directory  : " + cli.GameDir);
            // Exits 1 for an unrecognised game after printing the directory that was tried.
            if (game == null) return 1;
            List<ModEntry> mods = ModManager.List(game, cli.GameDir, "", false);
            ConsoleKit.WriteLine("mods       : " + mods.Count);
            // Each row shows a two-wide index and the name and display name left-aligned to 24
            // characters. A missing mod.info gets a note.
            for (int i = 0; i < mods.Count; i++) { ModEntry m = mods[i]; ConsoleKit.WriteLine(string.Format("  {0}.{1,-24} name={2,-24} enabled={3}{4}", (i + 1).ToString().PadLeft(2), m.Name, m.DisplayName, m.Enabled ? "yes" : "no", m.HasInfo ? "" : "  (mod.info missing)")); }
            List<string> enabled = ModManager.EnabledMods(game, cli.GameDir);
            ConsoleKit.WriteLine("options.set mods[] : " + string.Join(" , ", enabled.ToArray()));
            return 0;
        }
    }
}
