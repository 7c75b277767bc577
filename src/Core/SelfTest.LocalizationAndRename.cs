/*
 * Runs self-test groups for four areas: localization tables, editing the mod-enable list in
 * options files, finding and decoding model art, and model rename and copy. Each group prints a
 * header with Emit, then calls Report once per check with a pass flag, a label and a detail
 * string. Groups that need files build them under a randomly named folder in the temp directory
 * and delete it in a finally block. Checks that need the configured game directory print a SKIP
 * line when the directory or the expected content is absent. Round trips snapshot a tree, apply an
 * operation and its reverse, then compare the bytes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.Win32;

namespace TortaNor.Core
{
    internal static partial class SelfTest
    {
        // ================================================================
        // 三) 多语言集成测试
        //
        // 目标：各语言的词条是否与英语主表一一对应。
        // 漏词条 → 该语言界面里显示英文；
        // 占位符个数不对或多余花括号 → 格式化时出错。
        // ================================================================
        private static void LocCompletenessTests()
        {
            Emit("");
            Emit("[L] 多语言词条完整性");

            // English is the reference table. L0 requires more than 300 keys, so a nearly empty
            // table fails. On null the method returns at once, because every later check iterates
            // over en.
            Dictionary<string, string> en = Loc.Table("en");
            Report(en != null && en.Count > 300, "L0 英语主表已装载", "keys=" + (en == null ? 0 : en.Count));
            if (en == null) return;

            StringBuilder gaps = new StringBuilder();
            int gapLangs = 0, checkedLangs = 0;
            foreach (LanguageInfo li in Loc.Languages)
            {
                // English is skipped because it would only be compared with itself. checkedLangs
                // therefore counts only the other languages, and that count goes into the pass
                // detail.
                if (string.Equals(li.Code, "en", StringComparison.OrdinalIgnoreCase)) continue;
                checkedLangs++;
                Dictionary<string, string> t = Loc.Table(li.Code);
                // A language with no table counts as one gap and is tagged in the detail. The
                // continue skips the key scan, which would fail on a null table.
                if (t == null) { gapLangs++; gaps.Append(li.Code).Append("=(无表) "); continue; }
                List<string> miss = new List<string>();
                foreach (KeyValuePair<string, string> kv in en)
                    if (!t.ContainsKey(kv.Key)) miss.Add(kv.Key);
                if (miss.Count > 0)
                {
                    gapLangs++;
                    // Missing keys are sorted ordinally so the sample is the same on every run.
                    // Only the first four are listed after the total. For example, nine missing
                    // keys give "xx=9 例:" followed by four keys.
                    miss.Sort(StringComparer.Ordinal);
                    gaps.Append(li.Code).Append('=').Append(miss.Count).Append(" 例:")
                        .Append(string.Join(",", miss.ToArray(), 0, Math.Min(4, miss.Count))).Append("; ");
                }
            }
            Report(gapLangs == 0, "L1 每种语言都覆盖英语全部键",
                gapLangs == 0 ? (checkedLangs + " 种语言 × " + en.Count + " 键 全部齐全") : gaps.ToString());

            // 新增词条必须出现在每种语言里且不为空
            string[] mustHave = {
                "stuff.tab.sem","stuff.tab.curve","stuff.tab.preset","stuff.sem.pattern",
                "stuff.flag.cannonCursor","stuff.curve.damage","fx.group.particles",
                "fx.copyToMod","tex.toLens","tex.fromLens","stuff.preset.apply","armor.none"};
            {
                // Unlike L1, this loop covers English too, so an empty English value also fails.
                // Languages with no table are skipped here because L1 has already reported them.
                StringBuilder bad = new StringBuilder();
                foreach (LanguageInfo li in Loc.Languages)
                {
                    Dictionary<string, string> t = Loc.Table(li.Code);
                    if (t == null) continue;
                    for (int i = 0; i < mustHave.Length; i++)
                    {
                        string v;
                        // An empty string counts as a failure, the same as a missing key, since an
                        // empty string would show as a blank label.
                        if (!t.TryGetValue(mustHave[i], out v) || string.IsNullOrEmpty(v))
                            bad.Append(li.Code).Append('/').Append(mustHave[i]).Append(' ');
                    }
                }
                Report(bad.Length == 0, "L2 新增词条都有非空译文", bad.ToString());
            }

            // 占位符个数必须与英语一致；错了会抛 FormatException
            {
                StringBuilder phBad = new StringBuilder();
                foreach (LanguageInfo li in Loc.Languages)
                {
                    Dictionary<string, string> t = Loc.Table(li.Code);
                    if (t == null) continue;
                    foreach (KeyValuePair<string, string> kv in en)
                    {
                        string v;
                        // Keys missing from the translation are skipped here; L1 reports them, so
                        // each fault appears under only one check.
                        if (!t.TryGetValue(kv.Key, out v)) continue;
                        // Only totals are compared, not which indexes are used. English "{0} of
                        // {1}" has two and a translation "{1} {1}" also has two, so it passes. The
                        // detail records the change, for example "(2→1)".
                        int n1 = CountPlaceholder(kv.Value), n2 = CountPlaceholder(v);
                        if (n1 != n2) phBad.Append(li.Code).Append('/').Append(kv.Key).Append('(').Append(n1).Append("→").Append(n2).Append(") ");
                    }
                }
                Report(phBad.Length == 0, "L3 各语言的 {0} 占位符数量与英语一致", phBad.ToString());
            }

            // 译文里不能有其它花括号（会被当成格式串吃掉）
            {
                StringBuilder braces = new StringBuilder();
                foreach (LanguageInfo li in Loc.Languages)
                {
                    Dictionary<string, string> t = Loc.Table(li.Code);
                    if (t == null) continue;
                    // This loop walks the translation's own keys, so keys absent from English are
                    // checked as well. English itself is included.
                    foreach (KeyValuePair<string, string> kv in t)
                    {
                        string v = kv.Value;
                        if (string.IsNullOrEmpty(v)) continue;
                        if (v.IndexOf('{') < 0 && v.IndexOf('}') < 0) continue;
                        // Placeholders of the form {digits} are removed first, so any brace left
                        // over is stray. "{0} {x}" becomes " {x}" and fails. Escaped "{{0}}"
                        // leaves "{}" and fails too.
                        string stripped = Regex.Replace(v, @"\{\d+\}", "");
                        if (stripped.IndexOf('{') >= 0 || stripped.IndexOf('}') >= 0)
                            braces.Append(li.Code).Append('/').Append(kv.Key).Append(' ');
                    }
                }
                Report(braces.Length == 0, "L4 译文中的花括号只能是 {0} 这类占位符", braces.ToString());
            }
        }

        /// <summary>
        /// Counts every match of {digits}, not distinct indexes: "{0} and {0}" gives 2. A
        /// placeholder with a format part such as "{0:N}" does not match and is not counted. Null
        /// or empty input gives 0.
        /// </summary>
        private static int CountPlaceholder(string s)
        {
            if (string.IsNullOrEmpty(s)) return 0;
            int n = 0;
            foreach (Match m in Regex.Matches(s, @"\{\d+\}"))
            {
                _ = m;
                n++;
            }
            return n;
        }

        // ================================================================
        // 四) MOD 启用状态的 options.set 读写
        //
        // 条目形如「"mod_diy:0"」，冒号后是数字后缀。
        // 文件夹名与 {name} 可能不一致（例如 Mod_Diy vs mod_diy），
        // 所以判断「是不是已启用」必须把 ":0" 剥掉，同时接受文件夹名和 {name}。
        // ================================================================
        private static void ModOptionsTests()
        {
            Emit("");
            Emit("[O] MOD 启用列表读写");

            // ModKeyOf strips a trailing colon and digits, so "mod_diy:0" gives "mod_diy".
            Report(ModManager.ModKeyOf("mod_diy:0") == "mod_diy", "O1 条目去掉 :数字 后缀", "mod_diy:0 -> " + ModManager.ModKeyOf("mod_diy:0"));
            // Only a final, all-digit suffix is removed. "730:workshop:12" loses just ":12", and
            // "a:b" is returned unchanged because "b" is not a number.
            Report(ModManager.ModKeyOf("mod_diy") == "mod_diy" && ModManager.ModKeyOf("a:b") == "a:b" && ModManager.ModKeyOf("730:workshop:12") == "730:workshop",
                "O2 无冒号或冒号后非数字时原样保留", "");

            // The 8-hex-character random folder keeps concurrent runs apart. Everything under it
            // is removed in the finally block.
            string tmp = Path.Combine(Path.GetTempPath(), "tortanor_opt_" + Guid.NewGuid().ToString("N").Substring(0, 8));
            try
            {
                Directory.CreateDirectory(tmp);
                string p = Path.Combine(tmp, "options.set");
                // The sample uses CRLF and tab indents. It is written without a BOM through
                // UTF8Encoding(false), so later byte and string comparisons see only the content.
                string orig = "{game\r\n\t{mods\r\n\t\t\"mod_diy:0\"\r\n\t}\r\n}\r\n";
                File.WriteAllText(p, orig, new UTF8Encoding(false));

                // 启用 = 与列表相同，文件不能被改写（包括换行符）
                bool changed = ModManager.UpdateOptions(p, "Mod_Diy", "mod_diy", true);
                // UpdateOptions returns whether it rewrote the file. Passing the folder name
                // "Mod_Diy" together with the listed name must count as already enabled and return
                // false.
                Report(!changed, "O3 文件夹名也能识别为已启用（不再重复写入）", changed ? "又写了一遍" : "未改动");
                // Encoding.UTF8.GetBytes emits no BOM, so exp lines up with the BOM-less file. The
                // pass flag compares the text, and DiffHint only builds the detail shown on
                // failure.
                byte[] after = File.ReadAllBytes(p), exp = Encoding.UTF8.GetBytes(orig);
                Report(File.ReadAllText(p) == orig, "O4 判为已启用时文件逐字节不变", DiffHint(after, exp));

                // 启用新的 → 多一行，其余原样
                Report(ModManager.UpdateOptions(p, "other", "other", true), "O5 新 MOD 能加入列表", "");
                // After the add, the original entry must remain and the new one must carry the
                // same ":0" suffix as the existing entry.
                string s = File.ReadAllText(p);
                Report(s.IndexOf("\"mod_diy:0\"", StringComparison.Ordinal) >= 0 && s.IndexOf("\"other:0\"", StringComparison.Ordinal) >= 0, "O6 新增沿用 :0 格式且不动已有条目", s.Replace("\r\n", "\\r\\n"));

                // 取消启用 → 只少这一行
                Report(ModManager.UpdateOptions(p, "Mod_Diy", "mod_diy", false), "O7 用文件夹名也能取消启用", "");
                // After disabling by folder name, no "mod_diy" substring may remain anywhere,
                // while the other entry stays.
                s = File.ReadAllText(p);
                Report(s.IndexOf("mod_diy", StringComparison.Ordinal) < 0 && s.IndexOf("\"other:0\"", StringComparison.Ordinal) >= 0, "O8 只删掉目标条目并保留 {mods} 结构", s.Replace("\r\n", "\\r\\n"));

                // 老格式（无冒号）里新增时不加 :0，保持格式一致
                string pl = Path.Combine(tmp, "plain.set");
                // A second file in the older style, with no numeric suffix, checks that new
                // entries copy the file's own format.
                File.WriteAllText(pl, "{game\r\n\t{mods\r\n\t\t\"old_mod\"\r\n\t}\r\n}\r\n", new UTF8Encoding(false));
                ModManager.UpdateOptions(pl, "new_mod", "new_mod", true);
                string pt = File.ReadAllText(pl);
                // The absence of "new_mod:" shows that no suffix was appended in the suffix-free
                // file.
                Report(pt.IndexOf("\"old_mod\"", StringComparison.Ordinal) >= 0 && pt.IndexOf("\"new_mod\"", StringComparison.Ordinal) >= 0 && pt.IndexOf("new_mod:", StringComparison.Ordinal) < 0,
                    "O9 老格式（无冒号）里新增也不加后缀", pt.Replace("\r\n", "\\r\\n"));

                // mod.info 的 {name} 必须写小写，启用列表才认得
                GameInfo gi = new GameInfo();
                // Only Id is set on the GameInfo before the profile is obtained from it.
                gi.Id = "assaultsquad2";
                GameProfile gp = GameProfile.For(gi);
                string miText = gp.ModInfoText("Mod_RoundTrip", "3.260.0");
                // The {name} value must be the lowercased form, and the original mixed-case
                // spelling must not appear anywhere in the generated text.
                Report(miText.IndexOf("{name \"mod_roundtrip\"}", StringComparison.Ordinal) >= 0 && miText.IndexOf("Mod_RoundTrip", StringComparison.Ordinal) < 0,
                    "O15 新建 mod.info 的 {name} 按小写登记（游戏才认）", miText.Replace("\r\n", " ").Trim());

                string caseDir = Path.Combine(tmp, "Mod_Case");
                // EnsureModInfo returns the path it wrote. The check treats an empty string as
                // nothing written, and then reads no file.
                string written = gp.EnsureModInfo(caseDir, "Mod_Case", "3.260.0");
                Report(written.Length > 0 && File.ReadAllText(written).IndexOf("{name \"mod_case\"}", StringComparison.Ordinal) >= 0,
                    "O16 EnsureModInfo 写出的名字与启用条目一致（目录名大小写不动）",
                    written.Length > 0 ? File.ReadAllText(written).Replace("\r\n", " ").Trim() : "没写文件");

                // 游戏自己写的 options.set：照抄缩进，启用再取消要逐字节回到原样
                string gameDir = Path.Combine(tmp, "as1");
                Directory.CreateDirectory(gameDir);
                string gameOpt = Path.Combine(gameDir, "options.set");
                // This sample has a different root block and a hyphenated entry. Disabling later
                // must leave both exactly as written.
                string gameOrig = "{options\r\n\t{mods\r\n\t\t\"mod-diy:0\"\r\n\t}\r\n}\r\n";
                File.WriteAllText(gameOpt, gameOrig, new UTF8Encoding(false));
                ModManager.UpdateOptions(gameOpt, "Mod_Quanolia", "mod_quanolia", true);
                string enabled = File.ReadAllText(gameOpt);
                // The exact expected text puts the new entry directly after the last one, with the
                // same two-tab indent and ":0" suffix, and adds no blank line.
                Report(enabled == "{options\r\n\t{mods\r\n\t\t\"mod-diy:0\"\r\n\t\t\"mod_quanolia:0\"\r\n\t}\r\n}\r\n",
                    "O17 启用时照抄这份文件自己的缩进，不多写空行也不改游戏那行", enabled.Replace("\r\n", "\\r\\n"));
                ModManager.UpdateOptions(gameOpt, "Mod_Quanolia", "mod_quanolia", false);
                // Disabling the entry just added must restore the file byte for byte, so enabling
                // and then disabling leaves no trace.
                Report(File.ReadAllText(gameOpt) == gameOrig, "O18 取消启用后回到逐字节一致（启用→取消不留痕）",
                    DiffHint(File.ReadAllBytes(gameOpt), Encoding.UTF8.GetBytes(gameOrig)));

                // 同目录有 options_x86.set 时一起改
                string x86 = Path.Combine(gameDir, "options_x86.set");
                File.WriteAllText(x86, gameOrig, new UTF8Encoding(false));
                // The companion file only exists from this point on. twoChanged must be true, and
                // the companion must also gain the entry.
                bool twoChanged = ModManager.UpdateOptions(gameOpt, "Mod_Two", "mod_two", true);
                Report(twoChanged && File.ReadAllText(x86).IndexOf("\"mod_two:0\"", StringComparison.Ordinal) >= 0,
                    "O19 同目录 options_x86.set 存在时一起改（32 位引擎读的才是这份）", File.ReadAllText(x86).Replace("\r\n", "\\r\\n"));

                // 没有 options_x86.set 时不新建
                string noX86Dir = Path.Combine(tmp, "nox86");
                Directory.CreateDirectory(noX86Dir);
                string noX86Opt = Path.Combine(noX86Dir, "options.set");
                File.WriteAllText(noX86Opt, gameOrig, new UTF8Encoding(false));
                ModManager.UpdateOptions(noX86Opt, "Mod_Three", "mod_three", true);
                // Here no companion file exists, so UpdateOptions must not create one.
                Report(!File.Exists(Path.Combine(noX86Dir, "options_x86.set")), "O20 游戏没写过 options_x86.set 时不替它造一份", "");

                // 没有 {mods} 块：启用时新建，取消最后一条时整块删掉
                string emptyDir = Path.Combine(tmp, "empty");
                Directory.CreateDirectory(emptyDir);
                string emptyOpt = Path.Combine(emptyDir, "options.set");
                // This sample has no {mods} block at all. Enabling must create one, and disabling
                // the only entry must remove it.
                string noMods = "{options\r\n\t{video\r\n\t\t{detail detail_low}\r\n\t}\r\n}\r\n";
                File.WriteAllText(emptyOpt, noMods, new UTF8Encoding(false));
                ModManager.UpdateOptions(emptyOpt, "Mod_A", "mod_a", true);
                string withMods = File.ReadAllText(emptyOpt);
                ModManager.UpdateOptions(emptyOpt, "Mod_A", "mod_a", false);
                // withMods is captured between the two calls, which proves the block existed
                // before the disable restored the original bytes.
                Report(withMods.IndexOf("{mods", StringComparison.Ordinal) >= 0 && File.ReadAllText(emptyOpt) == noMods,
                    "O21 取消到最后一条时整块 {mods} 一起删掉，启用→取消逐字节回到原样", File.ReadAllText(emptyOpt).Replace("\r\n", "\\r\\n"));

                // RealOptionsCheck runs inside the same try, so an exception from it is reported
                // under the same failure label.
                RealOptionsCheck();
            }
            catch (Exception ex)
            {
                // Any exception ends the group with a single failed report, and the checks after
                // the throwing one do not run.
                Report(false, "O10 临时 options.set 测试可运行", ex.Message);
            }
            finally
            {
                // Cleanup errors are swallowed, so a locked file leaves the temp folder behind
                // instead of failing the run.
                try { Directory.Delete(tmp, true); } catch { }
            }
        }

        // ================================================================
        // 五) 模型定位图：列表图标 40px + 右侧预览大图
        // ================================================================
        private static void ModelArtTests()
        {
            Emit("");
            Emit("[Q] 模型图标定位");

            // Searches the local game's mods for a model that has art. An empty string means there
            // is none, and the real checks are skipped.
            string bigModel = FindRealModelWithArt();
            if (bigModel.Length > 0)
            {
                string icon = ModelArt.FindIconAt(bigModel);
                string pv = ModelArt.FindPreviewAt(bigModel);
                // The icon passes if it is a .jpg or if its file is no larger than the preview
                // file.
                Report(icon.Length > 0 && (icon.EndsWith(".jpg", StringComparison.OrdinalIgnoreCase)
                    || new FileInfo(icon).Length <= new FileInfo(pv).Length),
                    "Q1 列表图标挑小的那份", Path.GetFileName(icon));
                // decPng is the "<model>.png" file that sits beside the model folder in its
                // category folder. Q2 passes if the preview is a .png or if that file does not
                // exist.
                string decPng = Path.Combine(Path.GetDirectoryName(bigModel), Path.GetFileName(bigModel) + ".png");
                Report(pv.EndsWith(".png", StringComparison.OrdinalIgnoreCase) || !File.Exists(decPng),
                    "Q2 右侧大图优先无损 .png", Path.GetFileName(pv));
                Bitmap bm = ModelArt.LoadIcon(icon);
                Report(bm != null && bm.Width == 40 && bm.Height == 40,
                    "Q3 图标解码成 40x40", bm == null ? "null" : (bm.Width + "x" + bm.Height));
                // A second load must return the very same Bitmap instance, which shows that the
                // decode was served from the cache.
                Report(ReferenceEquals(bm, ModelArt.LoadIcon(icon)), "Q4 同一文件命中解码缓存", "");
            }
            else
            {
                Emit("  [SKIP] 本机 MOD 里没有带图片的模型，跳过真实校准");
            }

            string tmpDir = Path.Combine(Path.GetTempPath(), "tortanor_art_" + Guid.NewGuid().ToString("N").Substring(0, 8));
            try
            {
                // The synthetic layout is mods\M\resource\entity\g\m1, with m1.png placed in the
                // category folder g rather than inside m1.
                string synth = Path.Combine(tmpDir, "mods\\M"); string cat = Path.Combine(synth, "resource\\entity\\g"); string mm = Path.Combine(cat, "m1");
                Directory.CreateDirectory(mm);
                File.WriteAllBytes(Path.Combine(synth, "mod.info"), Encoding.ASCII.GetBytes("{mod {name \"M\"}}"));
                File.WriteAllBytes(Path.Combine(cat, "m1.png"), SmallPng());
                Report(ModelArt.FindIconAt(mm).EndsWith("m1.png", StringComparison.OrdinalIgnoreCase),
                    "Q5 只有分类目录同级 .png 时也能找到", Path.GetFileName(ModelArt.FindIconAt(mm)));
                // A model folder that does not exist must yield an empty string, not an exception.
                Report(ModelArt.FindIconAt(Path.Combine(cat, "nope")).Length == 0, "Q6 没有图片返回空串而不是异常", "");
                Report(ModelArt.LoadIcon("") == null, "Q7 空路径不解码", "");
            }
            catch (Exception ex)
            {
                Report(false, "Q8 临时图片目录测试可运行", ex.Message);
            }
            finally
            {
                // The cache is cleared before the folder is deleted, so bitmaps decoded from temp
                // files do not outlive it.
                ModelArt.ClearCache();
                try { Directory.Delete(tmpDir, true); } catch { }
            }
        }

        /// <summary>
        /// Encodes a blank 8x8 bitmap as a real PNG, so the lookup checks work on a decodable
        /// image.
        /// </summary>
        private static byte[] SmallPng()
        {
            using (Bitmap b = new Bitmap(8, 8))
            using (MemoryStream ms = new MemoryStream()) { b.Save(ms, ImageFormat.Png); return ms.ToArray(); }
        }

        /// <summary>
        /// Walks mods\&lt;mod&gt;\resource\entity\&lt;category&gt;\&lt;model&gt; and returns the
        /// first model that has an icon. Any exception, such as a denied directory, ends the search
        /// with an empty string.
        /// </summary>
        private static string FindRealModelWithArt()
        {
            try
            {
                string dir = Settings.Load().GameDirectory;
                if (string.IsNullOrEmpty(dir) || !Directory.Exists(dir)) return "";
                string mods = Path.Combine(dir, "mods");
                if (!Directory.Exists(mods)) return "";
                // 找一个带图片的模型，用来做真实校准
                foreach (string m in Directory.GetDirectories(mods))
                {
                    string ent = Path.Combine(m, "resource\\entity");
                    if (!Directory.Exists(ent)) continue;
                    foreach (string cat in Directory.GetDirectories(ent))
                        foreach (string mdl in Directory.GetDirectories(cat))
                            if (ModelArt.FindIconAt(mdl).Length > 0) return mdl;
                }
            }
            catch { }
            return "";
        }

        // ================================================================
        // 5b) 模型改名 / 复名
        //
        // 名字分散在多个地方：目录、.def 的 Extension、变体 .def、
        // body.mtl 里的贴图路径、贴图目录与文件名、界面图标、
        // interaction_entity/*.inc 里的段名和 quanolia_units.set 里的 unit 名。
        // 改名要全部跟着改，改回要整棵目录逐字节还原；.def 读写一律 GBK。
        // ================================================================
        private static void ModelRenameTests()
        {
            Emit("");
            Emit("[H] 模型改名 / 复名");

            string tmp = Path.Combine(Path.GetTempPath(), "tortanor_rn_" + Guid.NewGuid().ToString("N").Substring(0, 8));
            try
            {
                string mod = Path.Combine(tmp, "mods\\M");
                // The fake model exercises every kind of reference listed above. Its tree is
                // snapshotted first so the reverse rename can be compared byte for byte.
                BuildFakeModel(mod, "m1");
                Dictionary<string, byte[]> before = Snapshot(mod);

                string why;
                // Build takes the mod root, the model folder, the old and new names, and a copy
                // flag (false here means rename). It returns null and sets why when it refuses.
                ModelRename.RenamePlan p1 = ModelRename.Build(mod, Path.Combine(mod, "resource\\entity\\g\\m1"),
                                                              "m1", "m2", false, out why);
                Report(p1 != null, "H1 改名计划能算出来", why);
                // Every later check needs a plan. Returning here still runs the finally block that
                // deletes tmp.
                if (p1 == null) return;
                // The fake model has its own folder, a variant folder, a structure folder and a
                // texture folder, hence at least four folders. Its files are renamed alongside
                // them.
                Report(p1.Directories >= 4 && p1.Files >= 6, "H2 计划覆盖模型/变体/界面/贴图目录",
                    "dirs=" + p1.Directories + " files=" + p1.Files + " text=" + p1.TextFiles.Count);

                // Apply returns how many text files it rewrote. The fixture has several .def,
                // .mdl, .mtl, .inc and .set files that mention the name.
                int edited = ModelRename.Apply(p1);
                Report(edited >= 6, "H3 引用文本被改写", "edited=" + edited);

                string cat = Path.Combine(mod, "resource\\entity\\g");
                Report(File.Exists(Path.Combine(cat, "m2\\m2.def"))
                    && File.Exists(Path.Combine(cat, "m2.png"))
                    && File.Exists(Path.Combine(cat, "x\\m2_x\\m2_x.def"))
                    && File.Exists(Path.Combine(mod, "resource\\interface\\scene\\structure\\m2\\scheme.tga"))
                    && File.Exists(Path.Combine(mod, "resource\\interface\\scene\\unit_icon\\m2_00.tga"))
                    && File.Exists(Path.Combine(mod, "resource\\texture\\common\\model\\m2\\m2_body_am#1.dds")),
                    "H4 每一处都跟着改名", "");
                Report(!Directory.Exists(Path.Combine(cat, "m1"))
                    && !File.Exists(Path.Combine(cat, "m1.png"))
                    && !Directory.Exists(Path.Combine(mod, "resource\\texture\\common\\model\\m1")),
                    "H5 旧名字的路径全部消失", "");

                // H6 requires that no "m1" remains while the Chinese comment line and its CRLF
                // survive unchanged. ReadAnsi has to decode with the same code page that WriteAnsi
                // used.
                string d2 = ReadAnsi(Path.Combine(cat, "m2\\m2.def"));
                Report(d2.IndexOf("{Extension \"m2.mdl\"}", StringComparison.Ordinal) >= 0
                    && d2.IndexOf("m1", StringComparison.Ordinal) < 0
                    && d2.IndexOf("; 中文注释：涂装 A\r\n", StringComparison.Ordinal) >= 0,
                    "H6 .def 只换名字，GBK 注释与 CRLF 原样保留", d2.Replace("\r\n", "\\r\\n"));
                string mt2 = ReadAnsi(Path.Combine(cat, "m2\\body.mtl"));
                Report(mt2.IndexOf("\"$/model/m2/m2_body_am\"", StringComparison.Ordinal) >= 0
                    && mt2.IndexOf("m1", StringComparison.Ordinal) < 0,
                    "H7 材质里的贴图路径同步换", mt2);
                // Only the renamed model's section may change; the "other tank" section must
                // remain as written.
                string inc = ReadAnsi(Path.Combine(mod, "resource\\set\\interaction_entity\\tank_quanolia.inc"));
                Report(inc.IndexOf("{\"m2 tank\"", StringComparison.Ordinal) >= 0
                    && inc.IndexOf("{\"other tank\"", StringComparison.Ordinal) >= 0,
                    "H8 INC 只改本模型的段，不动别的段", "");
                string xmdl = ReadAnsi(Path.Combine(cat, "x\\m2_x\\m2_x.def"));
                Report(xmdl.IndexOf("{Extension \"m2_x.mdl\"}", StringComparison.Ordinal) >= 0,
                    "H9 变体 def 的 名_x.mdl 也跟着换", xmdl.Replace("\r\n", "\\r\\n"));

                // 反向改名应当回到原状（整棵目录逐字节相等）
                ModelRename.RenamePlan p2 = ModelRename.Build(mod, Path.Combine(cat, "m2"), "m2", "m1", false, out why);
                Report(p2 != null, "H10 能反向改名", why);
                if (p2 != null)
                {
                    ModelRename.Apply(p2);
                    Dictionary<string, byte[]> after = Snapshot(mod);
                    string diff = CompareSnapshot(before, after);
                    Report(diff.Length == 0, "H11 改名再改回，整棵目录逐字节还原", diff);
                }

                // 复名：原件不动，多出一只同 MOD 里的副本
                ModelRename.RenamePlan p3 = ModelRename.Build(mod, Path.Combine(cat, "m1"), "m1", "m3", true, out why);
                Report(p3 != null, "H12 复名计划能算出来", why);
                if (p3 != null)
                {
                    ModelRename.Apply(p3);
                    Dictionary<string, byte[]> after = Snapshot(mod);
                    bool srcIntact = true;
                    foreach (KeyValuePair<string, byte[]> kv in before)
                    {
                        // Only snapshot entries under the original model folder are compared. The
                        // first missing or changed file ends the loop.
                        if (kv.Key.StartsWith("resource\\entity\\g\\m1", StringComparison.OrdinalIgnoreCase))
                        {
                            byte[] cur;
                            if (!after.TryGetValue(kv.Key, out cur) || !ByteUtil.Equals(cur, kv.Value)) { srcIntact = false; break; }
                        }
                    }
                    Report(srcIntact
                        && File.Exists(Path.Combine(cat, "m3\\m3.def"))
                        && ReadAnsi(Path.Combine(cat, "m3\\m3.def")).IndexOf("{Extension \"m3.mdl\"}", StringComparison.Ordinal) >= 0,
                        "H13 复名不动原模型，副本引用正确", "");
                }

                // 名字规则：只许英文/数字/- _，以 _ 结尾或走 _x 变体后缀的被拒
                Report(!ModelRename.ValidateName("坦克", out why) && why == "charset"
                    && !ModelRename.ValidateName("m1.obj", out why) && why == "charset"
                    && !ModelRename.ValidateName("m1_", out why) && why == "tail"
                    && !ModelRename.ValidateName("tank_x", out why) && why == "variant"
                    && !ModelRename.ValidateName("tank_xx", out why) && why == "variant"
                    && ModelRename.ValidateName("T-90_mbt2", out why),
                    "H14 名字规则：只许英文数字 - _，且不能以 _x/_xx 结尾", why);
                Report(ModelRename.Build(mod, Path.Combine(cat, "m1"), "m1", "m1", false, out why) == null && why == "same", "H15 同名直接拒绝", why);
                // m3 exists only because the copy in H12 created it. If that plan was null, this
                // check fails because the target is missing.
                Report(ModelRename.Build(mod, Path.Combine(cat, "m1"), "m1", "m3", false, out why) == null && why.StartsWith("exists", StringComparison.Ordinal), "H16 目标已存在时不动手", why);

                // ---- 真实 MOD 校验：用 Mod_Diy/t-90_mbt 的真实目录（复制到临时目录改）----
                RealModRenameCheck(tmp);
            }
            catch (Exception ex)
            {
                // The stack trace is added because one try wraps many steps, so the message alone
                // would not show which one threw.
                Report(false, "H17 改名测试可运行", ex.Message + " @ " + ex.StackTrace);
            }
            finally
            {
                try { Directory.Delete(tmp, true); } catch { }
            }
        }

        // 造一只最小但覆盖各类引用的模型
        private static void BuildFakeModel(string mod, string name)
        {
            // Lays out every place a model name appears: the model folder, the x\<name>_x variant,
            // the interface structure folder, unit icons, textures, interaction .inc and the
            // multiplayer unit list.
            string cat = Path.Combine(mod, "resource\\entity\\g");
            string mm = Path.Combine(cat, name);
            string vr = Path.Combine(cat, "x\\" + name + "_x");
            string st = Path.Combine(mod, "resource\\interface\\scene\\structure\\" + name);
            string icon = Path.Combine(mod, "resource\\interface\\scene\\unit_icon");
            string tex = Path.Combine(mod, "resource\\texture\\common\\model\\" + name);
            string inc = Path.Combine(mod, "resource\\set\\interaction_entity");
            string up = Path.Combine(mod, "resource\\set\\multiplayer\\units");
            Directory.CreateDirectory(mm); Directory.CreateDirectory(vr);
            Directory.CreateDirectory(st); Directory.CreateDirectory(icon);
            Directory.CreateDirectory(tex); Directory.CreateDirectory(inc);
            Directory.CreateDirectory(up);

            // The .def starts with a Chinese comment line, which lets H6 check that the file's
            // encoding and line endings survive the rewrite.
            WriteAnsi(Path.Combine(mm, name + ".def"),
                "; 中文注释：涂装 A\r\n{Vehicle\r\n\t{Extension \"" + name + ".mdl\"}\r\n\t{texmod \"" + name + "\"}\r\n}\r\n");
            WriteAnsi(Path.Combine(mm, name + ".mdl"), ";Exported by: quanolia\r\n;File:        " + name + ".obj\r\n{Skeleton\r\n}\r\n");
            WriteAnsi(Path.Combine(mm, "body.mtl"), "{material bump\r\n\t{diffuse \"$/model/" + name + "/" + name + "_body_am\"}\r\n}\r\n");
            // Image and texture files hold short text, not real image data, since only their names
            // and bytes matter for the rename round trip.
            WriteAnsi(Path.Combine(cat, name + ".png"), "PNG-" + name);
            WriteAnsi(Path.Combine(vr, name + "_x.def"),
                "{Vehicle\r\n\t{Extension \"" + name + "_x.mdl\"}\r\n}\r\n");
            WriteAnsi(Path.Combine(vr, name + "_x.mdl"), ";File: " + name + "_x.obj\r\n");
            WriteAnsi(Path.Combine(vr, "body.mtl"), "{diffuse \"$/model/" + name + "/" + name + "_body_am\"}\r\n");
            WriteAnsi(Path.Combine(st, "scheme.tga"), "SCHEME");
            WriteAnsi(Path.Combine(st, "body.mtl"), "{diffuse \"$/model/" + name + "/" + name + "_body_am\"}\r\n");
            WriteAnsi(Path.Combine(icon, name + "_00.tga"), "I0");
            WriteAnsi(Path.Combine(icon, name + "_01.tga"), "I1");
            WriteAnsi(Path.Combine(tex, "0.jpg"), "PREVIEW");
            WriteAnsi(Path.Combine(tex, name + "_body_am.dds"), "DDS-A");
            WriteAnsi(Path.Combine(tex, name + "_body_am#1.dds"), "DDS-A1");
            // Two sections are written so the test can check that only the model's own section is
            // renamed.
            WriteAnsi(Path.Combine(inc, "tank_quanolia.inc"), "{\"" + name + " tank\"\r\n\t{on spawn {add_view \"x\"}}\r\n}\r\n\r\n{\"other tank\"\r\n\t{on spawn {add_view \"y\"}}\r\n}\r\n");
            WriteAnsi(Path.Combine(up, "quanolia_units.set"), "{units\r\n\t{unit \"" + name + "\" side rus}\r\n\t{unit \"other_tank\" side ger}\r\n}\r\n");
            // This file and its section name are always the literal "m1_extra", whatever name is
            // passed, so they only share a prefix with the default model name.
            WriteAnsi(Path.Combine(inc, "m1_extra.inc"), "{\"m1_extra tank\"\r\n}\r\n");
        }

        // 真实 MOD 校验：复制 t-90_mbt 到临时目录做改名、改回并逐字节还原
        private static void RealModRenameCheck(string root)
        {
            string dir = Settings.Load().GameDirectory;
            if (string.IsNullOrEmpty(dir)) { Emit("  [SKIP] 未设置游戏目录，跳过真实改名校验"); return; }
            // Relative path of a known model inside a mod on the user's machine. When the game
            // directory or this path is missing, the check prints SKIP and returns.
            string rel = "resource\\entity\\-Diy_Mod\\t-90_mbt";
            string src = Path.Combine(dir, "mods\\Mod_Diy");
            if (!Directory.Exists(Path.Combine(src, rel))) { Emit("  [SKIP] 本机没有 mods\\Mod_Diy\\" + rel + "，跳过真实改名校验"); return; }

            string mod = Path.Combine(root, "RealMod");
            try
            {
                // The mod is copied into the caller's temp root, so the rename never touches the
                // installed files. The caller's finally block deletes the copy.
                CopyTree(src, mod);
                Dictionary<string, byte[]> before = Snapshot(mod);
                string op = "t-90_mbt", np = "zzz_probe";
                string mr = Path.Combine(mod, rel), why;
                ModelRename.RenamePlan p = ModelRename.Build(mod, mr, op, np, false, out why);
                Report(p != null, "H17 真实 MOD 的改名计划能算出来", why);
                if (p == null) return;
                ModelRename.Apply(p);

                // newCat is the category folder, the parent of rel. Renamed model and variant
                // folders are expected under it.
                string newCat = Path.Combine(mod, rel.Substring(0, rel.LastIndexOf('\\')));
                // The real model has both _x and _xx variants, and each must follow the new name,
                // as must the icon, texture and structure paths.
                bool tree = File.Exists(Path.Combine(newCat, np + "\\" + np + ".def"))
                    && File.Exists(Path.Combine(newCat, "x\\" + np + "_x\\" + np + "_x.def"))
                    && File.Exists(Path.Combine(newCat, "x\\" + np + "_xx\\" + np + "_xx.def"))
                    && File.Exists(Path.Combine(newCat, np + ".png"))
                    && File.Exists(Path.Combine(mod, "resource\\texture\\common\\model\\" + np + "\\" + np + "_body_am.dds"))
                    && File.Exists(Path.Combine(mod, "resource\\interface\\scene\\unit_icon\\" + np + "_00.tga"))
                    && Directory.Exists(Path.Combine(mod, "resource\\interface\\scene\\structure\\" + np));
                Report(tree, "H18 真实 MOD 的变体/贴图/界面全部跟着改名", "");
                string inc = ReadAnsi(Path.Combine(mod, "resource\\set\\interaction_entity\\tank_quanolia.inc"));
                string def = ReadAnsi(Path.Combine(newCat, np + "\\" + np + ".def"));
                Report(inc.IndexOf("{\"" + np + " tank\"", StringComparison.Ordinal) >= 0
                    && def.IndexOf("{Extension \"" + np + ".mdl\"}", StringComparison.Ordinal) >= 0,
                    "H19 真实 INC 段名与 .def 的 mdl 引用已改写", "");
                string mtl = ReadAnsi(Path.Combine(newCat, np + "\\body.mtl"));
                // The material must contain the new name and no trace of the old one anywhere, not
                // just in one path.
                Report(mtl.IndexOf(op, StringComparison.Ordinal) < 0 && mtl.IndexOf(np, StringComparison.Ordinal) >= 0,
                    "H20 材质里没有残留旧贴图路径", mtl);

                // 改回去
                string why2;
                // Reverses the rename using the new folder, so the tree can be compared with the
                // snapshot taken right after the copy.
                ModelRename.RenamePlan p2 = ModelRename.Build(mod, Path.Combine(newCat, np), np, op, false, out why2);
                Report(p2 != null, "H21 真实 MOD 能反向改名", why2);
                if (p2 == null) return;
                ModelRename.Apply(p2);
                Dictionary<string, byte[]> after = Snapshot(mod);
                string diff = CompareSnapshot(before, after);
                Report(diff.Length == 0, "H22 真实 MOD 改名再改回，整棵目录逐字节还原", diff);
            }
            catch (Exception ex)
            {
                // Exceptions are caught here so that a failure in the real-mod check is reported
                // on its own and does not trigger the caller's general failure report.
                Report(false, "H23 真实改名校验可运行", ex.Message);
            }
        }
    }
}
