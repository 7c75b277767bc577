/*
 * Self-tests for four areas: settings persistence and font fallback; reading the real game
 * catalogs and detecting the game version from package content; the install-gate precheck; and the
 * options.set and quick-edit preset logic. Each test reports a pass or fail through Report and
 * prints headings or SKIP lines through Emit. File-based tests work in a temp directory named with
 * eight GUID hex characters and delete it in a finally block. Checks that need game data run only
 * when this machine has a gamelogic.pak or options.set. Every write is followed by a fresh load
 * from disk, so the checks compare persisted state, not in-memory objects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using TortaNor.UI;

namespace TortaNor.Core
{
    internal static partial class SelfTest
    {
        /// <summary>目录整棵复制。</summary>
        private static void CopyTree(string from, string to)
        {
            // The target directory is created before copying so File.Copy has somewhere to write,
            // and it is harmless if the directory already exists.
            Directory.CreateDirectory(to);
            // Existing files with the same name are overwritten, then each subdirectory is copied
            // by recursing with the matching subpath under the target.
            foreach (var f in Directory.GetFiles(from))
                File.Copy(f, Path.Combine(to, Path.GetFileName(f)), true);
            foreach (var d in Directory.GetDirectories(from))
                CopyTree(d, Path.Combine(to, Path.GetFileName(d)));
        }

        /// <summary>开关写进 conn.ini 后真能读回。</summary>
        private static void TogglePersistenceTests()
        {
            Emit("");
            Emit("[J] 开关持久化与编辑器交接");

            // The "N" GUID format gives 32 hex digits with no dashes; the first eight keep the
            // temp folder name short while still making a clash between runs unlikely.
            string dir = Path.Combine(Path.GetTempPath(), "tortanor_tg_" + Guid.NewGuid().ToString("N").Substring(0, 8));
            try
            {
                Directory.CreateDirectory(dir);
                string ini = Path.Combine(dir, "conn.ini");

                // J1~J2 三个开关默认值，以及写了再读的往返
                var s1 = new Settings(IniFile.Load(ini));
                // conn.ini does not exist yet at this point, so this load sees the defaults:
                // handoff off, admin off, icons on.
                Report(!s1.EditorHandoff && !s1.AdminMode && s1.ShowModelIcons,
                    "J1 默认值：copy / 开发者模式关、小图标开", "");
                s1.EditorHandoff = true; s1.AdminMode = true; s1.ShowModelIcons = false;
                // Save has to happen before the reload; without it s2 would just see the defaults
                // again and J2 would fail.
                s1.Save();
                var s2 = new Settings(IniFile.Load(ini));
                Report(s2.EditorHandoff && s2.AdminMode && !s2.ShowModelIcons,
                    "J2 三个开关都能写回 conn.ini 并读回", "Copy/Admin/ShowIcons");

                // J3 写开关不能碰到别的条目（压缩 / 备份原本都是默认关、默认开）
                Report(!s2.CompressOnPack && s2.WriteBackupWithPackage,
                    "J3 写开关不会串到其它条目（压缩默认关、备份默认开）", "");

                // J4 交接程序：路径取本程序自身目录而不是工作目录
                string player = EditorHandoff.PlayerPath();
                // BaseDirectory normally ends with a separator while GetDirectoryName does not, so
                // trailing slashes are trimmed before the case-insensitive comparison.
                Report(player.EndsWith("Mow_Player.exe", StringComparison.OrdinalIgnoreCase) &&
                       string.Equals(Path.GetDirectoryName(player), AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/'),
                           StringComparison.OrdinalIgnoreCase),
                    "J4 交接程序按原版取本程序同目录", Path.GetFileName(player));

                // J5 字号按不变文化读写；J6 写坏了回到默认
                s2.FontSize = 9.5f; s2.Save();
                var s3 = new Settings(IniFile.Load(ini));
                // A float is compared with a 0.01 tolerance rather than ==. The value 9.5 is used
                // because reading it with a comma-decimal culture would not give 9.5.
                Report(Math.Abs(s3.FontSize - 9.5f) < 0.01f, "J5 字号按不变文化读写（9.5 不被区域设置坑掉）",
                    s3.FontSize.ToString());
                // A second FontSize line is appended with a leading CRLF so it starts on its own
                // line. The test expects this bad value to be the one read, and its parse failure
                // to fall back to 9.
                File.AppendAllText(ini, "\r\nFontSize=abc\r\n");
                var s4 = new Settings(IniFile.Load(ini));
                Report(Math.Abs(s4.FontSize - 9f) < 0.01f,
                    "J6 字号写坏时回到默认 9", s4.FontSize.ToString());

                // J7 没装的字体回退默认、字号夹到下限
                float keep = UiKit.ActiveFontSize;
                // An unknown family and a size of 3 should give Segoe UI at the lower limit of 6.
                // The earlier size is saved in keep so the real UI font can be put back on the
                // next call.
                UiKit.ApplyFont("NoSuchFont At All_zzz", 3f);
                Report(UiKit.ActiveFontFamily == "Segoe UI" &&
                       Math.Abs(UiKit.ActiveFontSize - 6f) < 0.01f,
                    "J7 没装的字体回退默认、字号夹到下限", UiKit.ActiveFontFamily + " " + UiKit.ActiveFontSize);
                UiKit.ApplyFont("Segoe UI", keep);

                // J8 右侧面板折叠开关的读写
                var s5 = new Settings(IniFile.Load(ini));
                // The file already holds the J2 to J6 writes, but the side-panel entry has not
                // been written yet, so it must still read as the default.
                Report(!s5.SidePanelHidden, "J8 右侧面板默认展开（原版进程序就是带参数面板的）", "");
                s5.SidePanelHidden = true; s5.Save();
                var s6 = new Settings(IniFile.Load(ini));
                Report(s6.SidePanelHidden, "J9 「显示隐藏」的选择记进 conn.ini，下次开程序还是这样", "HidePanel");
            }
            catch (Exception ex)
            {
                // Any exception ends the whole J group with one failure carrying the exception
                // message; the checks after the throwing step do not run.
                Report(false, "J5 开关持久化测试可运行", ex.Message);
            }
            finally
            {
                // Cleanup errors are swallowed so a locked temp file cannot hide the test results.
                try { Directory.Delete(dir, true); } catch { }
            }
        }

        // ------------------------------------------------------------
        // 真实版本数据校验（本地有游戏才跑）
        // ------------------------------------------------------------

        // ANSI 读写（GBK/CP936）。

        private static void WriteAnsi(string path, string text)
        {
            // Text goes through ByteUtil.FromAnsi and is written as raw bytes, so the code page is
            // applied here and not by File.WriteAllText.
            File.WriteAllBytes(path, ByteUtil.FromAnsi(text));
        }

        private static string ReadAnsi(string path)
        {
            // A missing file reads as an empty string instead of throwing.
            if (!File.Exists(path)) return "";
            return ByteUtil.ToAnsi(File.ReadAllBytes(path));
        }

        /// <summary>整个 Mod 目录的快照：相对路径 → 原始字节。</summary>
        private static Dictionary<string, byte[]> Snapshot(string mod)
        {
            // Keys compare ignoring case so that relative paths differing only in letter case
            // count as the same file.
            var map = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
            foreach (string f in Directory.GetFiles(mod, "*", SearchOption.AllDirectories))
            {
                // The relative key comes from removing the mod prefix and any leading backslash;
                // for example, mod C:\m and file C:\m\a\b.def give a\b.def.
                string rel = f.Substring(mod.Length).TrimStart('\\');
                map[rel] = File.ReadAllBytes(f);
            }
            return map;
        }

        /// <summary>对比两份快照，返回差异（缺 / 变 / 多 的头几个），没差返回空串。</summary>
        private static string CompareSnapshot(Dictionary<string, byte[]> a, Dictionary<string, byte[]> b)
        {
            // Differences are collected as missing (in a only), changed (bytes differ) and extra
            // (in b only), each prefixed with its kind and the relative path.
            var diff = new List<string>();
            byte[] other;
            foreach (var kv in a)
            {
                if (!b.TryGetValue(kv.Key, out other)) diff.Add("缺:" + kv.Key);
                else if (!ByteUtil.Equals(other, kv.Value)) diff.Add("变:" + kv.Key);
            }
            foreach (string k in b.Keys)
                if (!a.ContainsKey(k)) diff.Add("多:" + k);
            if (diff.Count == 0) return "";
            // An ordinal sort keeps the message stable between runs; only the first four entries
            // are joined, so six differences still produce a four-item string.
            diff.Sort(StringComparer.Ordinal);
            return string.Join(" , ", diff.ToArray(), 0, Math.Min(4, diff.Count));
        }

        private static void RealVersionDataChecks()
        {
            // The configured game directory is tried first, then three fixed install paths; an
            // empty configured directory is skipped in the loop.
            string[] roots = { Settings.Load().GameDirectory, "C:\\MOW", "C:\\Call to Arms", "C:\\Call to Arms - Gates of Hell" };

            // Each slot keeps the first catalog classified as that game. Catalogs held in a slot
            // are disposed only in the finally block below.
            OfficialCatalog as2 = null, war = null, goh = null;
            try
            {
                // 突击小队2 / 战争号令 / 地狱之门各找一个出来
                for (int i = 0; i < roots.Length; i++)
                {
                    if (string.IsNullOrEmpty(roots[i])) continue;
                    string pak = Path.Combine(roots[i], "resource\\gamelogic.pak");
                    if (!File.Exists(pak)) continue;
                    OfficialCatalog cat = null;
                    // A load that throws is treated like a directory without usable data.
                    try { cat = OfficialCatalog.Load(roots[i], ""); }
                    catch { cat = null; }
                    // A catalog that loaded but is not Ok is disposed right away so it is not
                    // leaked.
                    if (cat == null || !cat.Ok) { if (cat != null) cat.Dispose(); continue; }
                    int guns = cat.StuffNames("gun").Count;
                    int ammos = cat.StuffNames("ammo").Count;
                    // The classification relies on counts alone: no ammo entries and more than 150
                    // guns means goh; otherwise no mgun entries means war; otherwise as2. A
                    // catalog whose slot is already filled falls through to the later branches,
                    // and one matching no free slot is disposed.
                    if (ammos == 0 && guns > 150 && goh == null) goh = cat;
                    else if (cat.StuffNames("mgun").Count == 0 && war == null) war = cat;
                    else if (as2 == null) as2 = cat;
                    else cat.Dispose();
                }

                // X15 and X16 run only when a catalog landed in the as2 slot; 100mm_d10c is a
                // stuff name read from that catalog.
                if (as2 != null)
                {
                    Report(as2.HasMacro("range_maximum") && as2.HasMacro("caliber_maximum") && as2.HasMacro("accuracy_high"),
                        "X15 AS2 的 gun 宏从 set/stuff/gun/.presets 认全（不是只扫 properties）", "range_maximum=" + as2.HasMacro("range_maximum"));
                    Report(as2.StuffNames("gun").Count > 50 && as2.ReadStuff("100mm_d10c").Length > 40,
                        "X16 AS2 官方 stuff 正文可读", "gun=" + as2.StuffNames("gun").Count);
                }
                else Emit("  [SKIP] 没找到突击小队2 的 gamelogic.pak");

                if (war != null)
                {
                    Report(war.HasMacro("speed") && war.StuffNames("gun").Count > 0 && war.StuffNames("mgun").Count == 0,
                        "X17 战争号令清单与 AS2 不同（mgun 目录为空是实测事实）", "gun=" + war.StuffNames("gun").Count);
                }
                else Emit("  [SKIP] 本机没有战争号令数据，跳过交叉校验");

                if (goh != null)
                {
                    Report(goh.HasProperty("armor.ext"), "X18 地狱之门的属性从独立 properties.pak 读到", "armor.ext=" + goh.HasProperty("armor.ext"));
                    Report(goh.HasMacro("speed") && !goh.HasMacro("range_maximum"),
                        "X19 地狱之门宏体系与 AS2 不同（不能拿 AS2 的宏当通用）",
                        "speed=" + goh.HasMacro("speed") + " range_maximum=" + goh.HasMacro("range_maximum"));
                }
                else Emit("  [SKIP] 本机没有地狱之门数据，跳过 properties.pak 校验");

                // These two run inside the same try, so an exception thrown by them is reported as
                // X20 and the kept catalogs are still disposed.
                ContentDetectChecks();
                InstallGateChecks();
            }
            catch (Exception ex)
            {
                Report(false, "X20 真实版本交叉校验", ex.Message);
            }
            finally
            {
                // Disposal happens here so it also runs when a check throws.
                if (as2 != null) as2.Dispose();
                if (war != null) war.Dispose();
                if (goh != null) goh.Dispose();
            }
        }

        /// <summary>
        /// 突击2 / 战争号令没有 exe，按包内容判版本：能判出两版，
        /// 按内容读不出时交回界面而不是乱判。
        /// </summary>
        private static void ContentDetectChecks()
        {
            // roots and ids are parallel arrays, and index i pairs an install path with the id
            // expected from it.
            string[] roots = { "C:\\Call to Arms", "C:\\Call to Arms - Gates of Hell" };
            string[] ids = { "cta", "goh" };

            for (int i = 0; i < roots.Length; i++)
            {
                // A root without resource\gamelogic.pak is skipped, not failed.
                if (!File.Exists(Path.Combine(roots[i], "resource\\gamelogic.pak")))
                {
                    Emit("  [SKIP] 本机没有 " + roots[i] + "，跳过内容判版本");
                    continue;
                }
                GameInfo got = GameRegistry.DetectByContent(roots[i]);
                Report(got != null && got.Id == ids[i], "X21 无 exe 的 " + ids[i] + " 目录按包内容认出（不再靠 exe 名）",
                    got == null ? "null" : got.Id);

                // Detect must agree with DetectByContent on the same directory for the test to
                // pass.
                GameInfo smart = GameRegistry.Detect(roots[i]);
                Report(smart != null && smart.Id == ids[i], "X22 Detect() 对同一目录给出一致结果",
                    smart == null ? "null" : smart.Id);
            }

            string as2Root = Settings.Load().GameDirectory;
            // The as2 check uses the configured game directory and runs only when that directory
            // has a gamelogic.pak.
            if (!string.IsNullOrEmpty(as2Root) && File.Exists(Path.Combine(as2Root, "resource\\gamelogic.pak")))
            {
                GameInfo got = GameRegistry.DetectByContent(as2Root);
                Report(got != null && got.Id == "as2", "X23 突击小队2 也按内容认出",
                    got == null ? "null" : got.Id);
            }

            // 读不出正文的包不能将就着猜
            string junk = Path.Combine(Path.GetTempPath(), "tortanor_det_" + Guid.NewGuid().ToString("N").Substring(0, 8));
            try
            {
                // The resource subfolder has to exist before WriteAllBytes can create the pak
                // inside it.
                Directory.CreateDirectory(junk + "\\resource");
                // Four arbitrary bytes stand in for an unreadable package; detection is expected
                // to return null, not a guess.
                File.WriteAllBytes(Path.Combine(junk, "resource\\gamelogic.pak"), new byte[] { 1, 2, 3, 4 });
                Report(GameRegistry.DetectByContent(junk) == null,
                    "X24 读不出内容的包不猜版本，交回界面提示手动指定", "");
            }
            catch (Exception ex) { Report(false, "X25 内容判版本异常保护", ex.Message); }
            finally { try { Directory.Delete(junk, true); } catch { } }
        }

        // ------------------------------------------------------------
        // 安装闸门（X26~X34）
        // ------------------------------------------------------------

        /// <summary>用人造的探针 Mod 对照官方清单做安装闸门预检。</summary>
        private static void InstallGateChecks()
        {
            string current = Settings.Load().GameDirectory;
            // Without the configured game's gamelogic.pak there is no official list to check
            // against, so the whole gate group is skipped.
            if (string.IsNullOrEmpty(current) || !File.Exists(Path.Combine(current, "resource\\gamelogic.pak")))
            {
                Emit("  [SKIP] 没有可用的官方 gamelogic.pak，跳过安装闸门校验");
                return;
            }

            string root = Path.Combine(Path.GetTempPath(), "tortanor_gate_" + Guid.NewGuid().ToString("N").Substring(0, 8));
            try
            {
                // 用官方自己的清单里的条目，保证「目标版本里存在」是真的
                OfficialCatalog cat = OfficialCatalog.Load(current, "");
                string realAmmo, realGun;
                try
                {
                    // 从清单里取官方真实存在的枚举值
                    realAmmo = "bullet100";
                    foreach (string fl in cat.StuffNames("filling"))
                        if (fl.Length > 0) { realAmmo = fl; break; }
                    var guns = cat.StuffNames("gun");
                    // An empty gun list gives an empty realGun, and the check below then skips;
                    // that return still runs the finally block that deletes root.
                    realGun = guns.Count > 0 ? guns[0] : "";
                }
                finally { cat.Dispose(); }
                if (realGun.Length == 0) { Emit("  [SKIP] 官方 gun 清单为空，跳过安装闸门校验"); return; }

                // 人造一个缺依赖的 Mod
                string badMod = Path.Combine(root, "badmod");
                // The bad mod has two weapon lines: an unknown gun with a real ammo, and a real
                // gun with an unknown ammo. That guarantees at least one reference missing from
                // the target version.
                WriteProbeDef(badMod, "probe_bad",
                    "\t{Weaponry\r\n" +
                    "\t\t{place \"gun\"\r\n" +
                    "\t\t\t{weapon \"gun_zzz_not_exist\" filling \"ammo " + realAmmo + "\" 1}\r\n" +
                    "\t\t\t{weapon \"" + realGun + "\" filling \"ammo bullet_zzz_not_exist\" 1}\r\n" +
                    "\t\t}\r\n" +
                    "\t}\r\n");
                // The def bytes are captured before Analyze so X28 can prove the precheck wrote
                // nothing.
                byte[] beforeBad = File.ReadAllBytes(Path.Combine(badMod, "resource\\entity\\g\\probe_bad\\probe_bad.def"));

                CompatReport bad = VersionCompat.Analyze(badMod, current, "");
                Report(bad.Ran && bad.DroppedCount >= 1, "X26 目标版本不存在的引用被闸门数出来", "dropped=" + bad.DroppedCount);

                string badText = bad.ToText(60);
                Report(badText.IndexOf("gun_zzz_not_exist", StringComparison.Ordinal) >= 0,
                    "X27 报告点名缺的是哪个武器", badText.Replace("\r\n", " / "));

                // 报告只是报告：一个字节都不许多动
                Report(ByteUtil.Equals(beforeBad,
                        File.ReadAllBytes(Path.Combine(badMod, "resource\\entity\\g\\probe_bad\\probe_bad.def"))),
                    "X28 预检只读，不改任何文件", null);

                // 只缺弹药：报告要点名那条弹药
                string fillMod = Path.Combine(root, "fillmod");
                // This mod breaks only the ammo reference, so the report must name
                // bullet_zzz_not_exist.
                WriteProbeDef(fillMod, "probe_fill",
                    "\t{Weaponry\r\n" +
                    "\t\t{place \"gun\"\r\n" +
                    "\t\t\t{weapon \"" + realGun + "\" filling \"ammo bullet_zzz_not_exist\" 1}\r\n" +
                    "\t\t}\r\n" +
                    "\t}\r\n");
                CompatReport fill = VersionCompat.Analyze(fillMod, current, "");
                Report(fill.DroppedCount >= 1 && fill.ToText(60).IndexOf("bullet_zzz_not_exist", StringComparison.Ordinal) >= 0,
                    "X27b 缺弹药时会点名那条弹药", "dropped=" + fill.DroppedCount + " " + fill.ToText(6).Replace("\r\n", " / "));

                // 引用都在：不能出现缺失项（把「有」判成「没有」才是这个闸门最该防的误报）
                string goodMod = Path.Combine(root, "goodmod");
                // Every name in this mod comes from the official list, so no filling change on
                // probe_ok.def should mention realAmmo.
                WriteProbeDef(goodMod, "probe_ok",
                    "\t{Weaponry\r\n" +
                    "\t\t{place \"gun\"\r\n" +
                    "\t\t\t{weapon \"" + realGun + "\" filling \"ammo " + realAmmo + "\" 1}\r\n" +
                    "\t\t}\r\n" +
                    "\t}\r\n");
                CompatReport good = VersionCompat.Analyze(goodMod, current, "");
                // oneFalse stays true unless some change is a filling entry in probe_ok.def whose
                // From text contains realAmmo, ignoring case; one such change fails X29.
                bool oneFalse = true;
                for (int i = 0; i < good.Changes.Count; i++)
                    if (good.Changes[i].Param == "filling" && good.Changes[i].File.EndsWith("probe_ok.def", StringComparison.OrdinalIgnoreCase) &&
                        good.Changes[i].From.IndexOf(realAmmo, StringComparison.OrdinalIgnoreCase) >= 0)
                    { oneFalse = false; break; }
                Report(oneFalse, "X29 目标版本里存在的弹药不误报（" + realAmmo + "）",
                    oneFalse ? "" : "被当成缺失");

                // ---------- LF 归一 ----------
                string lf = "{from \"pattern gun\"\n\t{speed 1000}\n}\n";
                string lfFixed = StuffSample.Normalize(lf, true);
                bool everyLfIsCrLf = true;
                // Each LF must have a CR just before it; the i == 0 test keeps the lookback from
                // indexing before the start.
                for (int i = 0; i < lfFixed.Length; i++)
                    if (lfFixed[i] == '\n' && (i == 0 || lfFixed[i - 1] != '\r')) { everyLfIsCrLf = false; break; }
                Report(everyLfIsCrLf && lfFixed.EndsWith("\r\n", StringComparison.Ordinal) && lfFixed.IndexOf("{speed 1000}", StringComparison.Ordinal) >= 0,
                    "X31 LF 官方正文按 CRLF 文件归一（不留半截行尾）", lfFixed.Replace("\r\n", "\\r\\n"));
                // Normalising with false must leave no CR at all, and HostUsesCrlf must tell
                // "a\r\nb" apart from "a\nb".
                Report(!StuffSample.Normalize(lf, false).Contains("\r") &&
                       StuffSample.HostUsesCrlf("a\r\nb") && !StuffSample.HostUsesCrlf("a\nb"),
                    "X32 行尾判定与反向归一", null);

                // 按路径认官方分类
                Report(StuffSample.CategoryForPath("C:\\mod\\resource\\set\\stuff\\mgun\\dshk") == "mgun" &&
                       StuffSample.CategoryForPath("C:\\mod\\resource\\set\\stuff\\shell\\a.ammo") == "shell" &&
                       StuffSample.CategoryForPath("C:\\mod\\readme.txt") == "gun",
                    "X33 按正在编辑的路径认官方分类，认不出退回 gun", null);

                // 官方 gun 正文原样可读
                OfficialCatalog real = OfficialCatalog.Load(current, "");
                // A second catalog is loaded here because the first one was already disposed after
                // the names were taken.
                try
                {
                    var gunNames = real.StuffNames("gun");
                    string gunSrc = gunNames.Count > 0 ? real.ReadStuff(gunNames[0]) : "";
                    // The first listed gun's text must contain "pattern gun"; the detail shows at
                    // most its first 60 characters with CRLF made visible.
                    Report(gunSrc.IndexOf("pattern gun", StringComparison.Ordinal) >= 0,
                        "X34 官方 gun 正文原样可读（" + gunNames.Count + " 条清单）",
                        gunSrc.Length == 0 ? "空" : gunSrc.Substring(0, Math.Min(60, gunSrc.Length)).Replace("\r\n", "\\r\\n"));
                }
                finally { real.Dispose(); }
            }
            catch (Exception ex)
            {
                Report(false, "X30 安装闸门校验", ex.Message);
            }
            finally
            {
                // The temp tree holding all three probe mods is removed whether the checks passed,
                // failed or were skipped.
                try { Directory.Delete(root, true); } catch { }
            }
        }

        /// <summary>
        /// Writes resource\entity\g\&lt;model&gt;\&lt;model&gt;.def, the same path the gate test
        /// reads back, wrapping body in a game_entity block with an Extension line and CRLF line
        /// ends, encoded with ByteUtil.Ansi.
        /// </summary>
        private static void WriteProbeDef(string modDir, string model, string body)
        {
            string dir = Path.Combine(modDir, "resource\\entity\\g\\" + model);
            Directory.CreateDirectory(dir);
            var sb = new StringBuilder();
            sb.Append("{game_entity\r\n");
            sb.Append("\t{Extension \"").Append(model).Append(".mdl\"}\r\n");
            sb.Append(body);
            sb.Append("}\r\n");
            File.WriteAllText(Path.Combine(dir, model + ".def"), sb.ToString(), ByteUtil.Ansi);
        }

        /// <summary>用本机真实的 options.set 的副本做一次完整的启用校验。</summary>
        private static void RealOptionsCheck()
        {
            // An empty string means no options.set was found on this machine.
            string src = FindRealOptionsSet();
            if (src.Length == 0) { Emit("  [SKIP] 本机没有 options.set，跳过真实配置校验"); return; }

            // All edits go to a temp copy, so the player's real options.set is only ever read.
            string copy = Path.Combine(Path.GetTempPath(), "tortanor_real_" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".set");
            try
            {
                File.Copy(src, copy, true);
                string text = File.ReadAllText(copy);
                // The first quoted string after "{mods" is taken as an entry that is already
                // enabled; for example, text {mods "foo"} gives entry foo.
                int mods = text.IndexOf("{mods", StringComparison.OrdinalIgnoreCase);
                // With no "{mods" found, Match.Empty is used; its Success is false, so the check
                // skips.
                Match m = mods < 0 ? Match.Empty : Regex.Match(text.Substring(mods), "\"([^\"]+)\"");
                if (!m.Success) { Emit("  [SKIP] " + src + " 的 {mods} 里没有条目"); return; }

                string entry = m.Groups[1].Value;
                string key = ModManager.ModKeyOf(entry);
                // Both the derived key and the raw entry are tried. Each call must return false,
                // and the copy must stay exactly equal to the original text.
                bool r1 = ModManager.UpdateOptions(copy, key, key, true);   // 已启用的那条，应当不动
                bool r2 = ModManager.UpdateOptions(copy, entry, entry, true);
                Report(!r1 && !r2 && File.ReadAllText(copy) == text,
                    "O11 真实 options.set 已启用项不再被误判", src + " -> \"" + entry + "\"");
            }
            catch (Exception ex)
            {
                Report(false, "O11 真实 options.set 校验", ex.Message);
            }
            finally
            {
                try { if (File.Exists(copy)) File.Delete(copy); } catch { }
                // A sibling file with ".backup" appended is also removed if it exists.
                try { if (File.Exists(copy + ".backup")) File.Delete(copy + ".backup"); } catch { }
            }
        }

        private static string FindRealOptionsSet()
        {
            try
            {
                // Personal is the user's Documents folder; with no Documents folder there is
                // nowhere to search.
                string docs = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                if (string.IsNullOrEmpty(docs)) return "";
                // Each game folder under "my games" is searched first, then each folder directly
                // under Documents.
                string[] roots = { Path.Combine(docs, "my games"), docs };
                for (int i = 0; i < roots.Length; i++)
                {
                    if (!Directory.Exists(roots[i])) continue;
                    string[] games;
                    // An unreadable folder is skipped instead of ending the search.
                    try { games = Directory.GetDirectories(roots[i]); } catch { continue; }
                    for (int g = 0; g < games.Length; g++)
                    {
                        string profilesRoot = Path.Combine(games[g], "profiles");
                        if (!Directory.Exists(profilesRoot)) continue;
                        string[] profiles;
                        try { profiles = Directory.GetDirectories(profilesRoot); } catch { continue; }
                        for (int p = 0; p < profiles.Length; p++)
                        {
                            // Within each profile, options.set directly inside it is tried before
                            // player\options.set. The first file found, in directory enumeration
                            // order, is returned.
                            string set = Path.Combine(profiles[p], "options.set");
                            if (File.Exists(set)) return set;
                            set = Path.Combine(profiles[p], "player\\options.set");
                            if (File.Exists(set)) return set;
                        }
                    }
                }
            }
            catch { }
            // Any unexpected error, or finding nothing, gives an empty string.
            return "";
        }

        /// <summary>快捷修改预设：解析、套用、抓取、保存。改完每次都重读回来核对。</summary>
        private static void StuffPresetTests()
        {
            Emit("");
            Emit("[N] 快捷修改预设");
            string dir = Path.Combine(Path.GetTempPath(), "tortanor_pre_" + Guid.NewGuid().ToString("N").Substring(0, 8));
            try
            {
                Directory.CreateDirectory(dir);
                // The sample holds a leading comment, an inline comment, a filling with a string
                // value, a two-value range, a speed and a valueless Automatic flag, so each later
                // test has a matching line to hit.
                string body =
                    "; 125mm 炮\r\n{from \"pattern gun\"   ;125mm_2a46 m5\r\n" +
                    " {filling \"125mm_rus\" 1}\r\n {rechargeTime 8}\r\n {range 180 190}\r\n {speed 1000}\r\n {Automatic}\r\n}\r\n";
                string path = Path.Combine(dir, "gun_file");
                // The file is written as ANSI bytes so StuffDocument.Load reads it the same way it
                // reads real files.
                File.WriteAllBytes(path, ByteUtil.FromAnsi(body));

                // N1 预设文本解析
                List<PresetItem> items = StuffPresets.Parse("range = 200 210\r\n; 注释\r\nmass 16\r\nnosuch 5\r\n");
                Report(items.Count == 3 && items[0].Key == "range" && items[0].Values.Count == 2 && items[2].Key == "nosuch",
                    "N1 解析预设文本（键=值 / 键 值 / 注释）", items.Count.ToString());

                // N2 套用：只改命中的值，其它文字逐字不动；改回去逐字节还原
                StuffDocument doc = StuffDocument.Load(path);
                var edits = new List<TextEdit>(); int hit; string fail;
                // Apply fills edits and reports how many keys it matched in hit. Two matches are
                // expected, range and speed; Save then turns the edits into text.
                bool ok = StuffPresets.Apply(doc, StuffPresets.Parse("range 200 210\r\nspeed 1200\r\n"), edits, out hit, out fail);
                // When Apply fails, the unchanged text is checked instead, so N2 fails and shows
                // the reason in fail.
                string applied = ok ? doc.Save(edits, out fail) : doc.Text;
                Report(hit == 2 && applied.IndexOf("{range 200 210}", StringComparison.Ordinal) >= 0 &&
                       applied.IndexOf("{speed 1200}", StringComparison.Ordinal) >= 0 &&
                       applied.IndexOf(";125mm_2a46 m5", StringComparison.Ordinal) >= 0 &&
                       applied.IndexOf("{filling \"125mm_rus\" 1}", StringComparison.Ordinal) >= 0 &&
                       applied.IndexOf("{rechargeTime 8}", StringComparison.Ordinal) >= 0,
                    "N2 套用只改命中的值", fail);

                StuffDocument doc2 = StuffDocument.Load(path);
                edits = new List<TextEdit>();
                StuffPresets.Apply(doc2, StuffPresets.Parse("range 180 190\r\nspeed 1000\r\n"), edits, out hit, out fail);
                string back = doc2.Save(edits, out fail);
                // Applying the original values 180 190 and 1000 must give text byte-identical to
                // body; on a mismatch the detail shows TextDiff between body and doc2.Text.
                Report(back == body, "N2 用预设改回原值逐字节还原", TextDiff(body, doc2.Text));

                // N3 值的个数变了也能整段替换
                StuffDocument doc3 = StuffDocument.Load(path);
                edits = new List<TextEdit>();
                // One value replaces the two-value range, so the old second value 190 must not
                // survive as "{range 150 190}".
                StuffPresets.Apply(doc3, StuffPresets.Parse("range 150\r\n"), edits, out hit, out fail);
                string n3 = doc3.Save(edits, out fail);
                Report(n3.IndexOf("{range 150}", StringComparison.Ordinal) >= 0 &&
                       n3.IndexOf("{range 150 190}", StringComparison.Ordinal) < 0, "N3 值的个数变了也能整段替换", fail);

                // N4 缺键时插入新参数
                StuffDocument doc4 = StuffDocument.Load(path);
                edits = new List<TextEdit>();
                // aimRange is not in the sample, so it must be inserted while the closing
                // {Automatic} line stays.
                StuffPresets.Apply(doc4, StuffPresets.Parse("aimRange 55\r\n"), edits, out hit, out fail);
                string n4 = doc4.Save(edits, out fail);
                Report(n4.IndexOf("{aimRange 55}", StringComparison.Ordinal) >= 0 &&
                       n4.IndexOf("{Automatic}", StringComparison.Ordinal) >= 0, "N4 缺键时插入新参数", fail);

                // N5 开关参数可补值
                StuffDocument doc5 = StuffDocument.Load(path);
                edits = new List<TextEdit>();
                // Automatic has no value in the sample, and the preset must give it one.
                StuffPresets.Apply(doc5, StuffPresets.Parse("Automatic 3\r\n"), edits, out hit, out fail);
                Report(doc5.Save(edits, out fail).IndexOf("{Automatic 3}", StringComparison.Ordinal) >= 0, "N5 开关参数可补值", fail);

                // N6 抓取：只抓当前文件有的
                string path2 = Path.Combine(dir, "gun_capture");
                // Capture gets its own copy of the sample file.
                File.WriteAllBytes(path2, ByteUtil.FromAnsi(body));
                StuffDocument doc6 = StuffDocument.Load(path2);
                // The suggested keys must include range and speed from the sample, and the
                // captured text must keep range's two values in order.
                var suggested = StuffPresets.SuggestedKeys(doc6);
                string captured = StuffPresets.Capture(doc6, suggested);
                Report(suggested.Contains("range") && suggested.Contains("speed") &&
                       captured.IndexOf("range 180 190", StringComparison.Ordinal) >= 0,
                    "N6 从当前文件抓预设", captured.Replace("\r\n", " / "));

                // N7 conn.ini 往返，两个条目同区共存
                string ini = Path.Combine(dir, "conn.ini");
                // conn.ini in the fresh temp directory starts out missing, so only the two presets
                // set here should come back.
                var s1 = new Settings(IniFile.Load(ini));
                s1.SetPreset("穿甲加强", "range 200 210\r\nspeed 1200\r\ncaliber 125\r\n");
                s1.SetPreset("轻量化", "mass 16\r\n");
                s1.Save();
                // Reading through a new Settings proves both presets were written into the same
                // section and survive a round trip.
                var s2 = new Settings(IniFile.Load(ini));
                var names = s2.PresetNames();
                Report(names.Count == 2 && names.Contains("穿甲加强") &&
                       s2.GetPreset("穿甲加强").IndexOf("speed 1200", StringComparison.Ordinal) >= 0 &&
                       s2.GetPreset("轻量化").Trim() == "mass 16",
                    "N7 预设存进 conn.ini 并可读回", String.Join(",", names.ToArray()));
                // Removing one preset and saving must leave the other one readable after the next
                // reload.
                s2.RemovePreset("轻量化"); s2.Save();
                var s3 = new Settings(IniFile.Load(ini));
                Report(s3.PresetNames().Count == 1 && s3.GetPreset("穿甲加强").Length > 0,
                    "N7 删除预设不影响其它条目", String.Join(",", s3.PresetNames().ToArray()));
            }
            catch (Exception ex)
            {
                // An exception anywhere in the N group becomes one failure, and the steps after it
                // do not run.
                Report(false, "N 预设异常", ex.Message);
            }
            finally
            {
                // The temp directory with both sample files and conn.ini is removed, and delete
                // errors are ignored.
                try { Directory.Delete(dir, true); } catch { }
            }
        }
    }
}
