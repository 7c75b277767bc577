/*
 * Holds more self-test groups and the helpers they share. Icon-size checks run against fixed local
 * install folders, and each is skipped with a message when its folder is absent. Name and
 * model-deletion tests run against game and mod folders built under the temp directory.
 * Parse-and-rebuild checks run on a real package file. Each check passes a condition, a label and
 * a detail string to Report, Emit writes plain lines, and the string helpers here turn sections,
 * tags and byte differences into those detail strings.
 */
using System;
using System.Text;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace TortaNor.Core
{
    /// <summary>闭环自检：对比本工具的解析结果。</summary>
    internal static partial class SelfTest
    {
        /// <summary>
        /// Names are joined with commas in entry order so callers can test membership by substring
        /// search; a name containing a comma would blur the split.
        /// </summary>
        private static string EntryNamesOf(QuanoliaSection s)
        {
            List<string> l = new List<string>();
            for (int i = 0; i < s.Entries.Count; i++) l.Add(s.Entries[i].Name);
            return string.Join(",", l.ToArray());
        }

        /// <summary>
        /// Section tags are joined in package order; the tag-order check in the pack routing test
        /// depends on that order being kept.
        /// </summary>
        private static string TagListOf(QuanoliaPackage pkg)
        {
            List<string> l = new List<string>();
            for (int i = 0; i < pkg.Sections.Count; i++) l.Add(pkg.Sections[i].Tag);
            return string.Join(",", l.ToArray());
        }

        /// <summary>真实游戏目录与模板库的图标尺寸校验。</summary>
        private static void RealIconSizeChecks()
        {
            // Fixed install paths; each block below first checks that the path's resource folder
            // exists, so a machine without these installs only gets a SKIP line.
            string mow = @"C:\MOW";
            string coa = @"C:\Call to Arms";
            if (Directory.Exists(Path.Combine(mow, "resource")))
            {
                IconTemplate.Info icon = IconTemplate.Measure("", mow, "as2", IconTemplate.FindRole("unit_icon"));
                IconTemplate.Info small = IconTemplate.Measure("", mow, "as2", IconTemplate.FindRole("unit_icon_small"));
                IconTemplate.Info building = IconTemplate.Measure("", mow, "as2", IconTemplate.FindRole("structure"));
                // All three measurements must succeed with exact sizes; the detail lists them as
                // WxH in icon, small icon, structure order.
                Report(icon.Measured && icon.Width == 104 && icon.Height == 52
                    && small.Measured && small.Width == 112 && small.Height == 48
                    && building.Measured && building.Width == 97 && building.Height == 140,
                    "P41 突击小队2 真实包里量到 104x52 / 112x48 / 结构图 97x140", icon.Width + "x" + icon.Height + " " + small.Width + "x" + small.Height + " " + building.Width + "x" + building.Height);
            }
            else Emit("  [SKIP] 本机没有突击小队2，跳过真实图标尺寸校验");
            if (Directory.Exists(Path.Combine(coa, "resource")))
            {
                IconTemplate.Info i = IconTemplate.Measure("", coa, "cta", IconTemplate.FindRole("unit_icon"));
                Report(i.Measured && i.Width == 144 && i.Height == 72, "P42 战争号令真实 unit_icon 是 144x72（本机模板库没有这组，必须报缺）", i.Width + "x" + i.Height + " 来源 " + i.Source);
            }
            else Emit("  [SKIP] 本机没有战争号令，跳过 144x72 校验");
            string diy = @"C:\MOW\mods\Mod_Diy";
            // Clears the root override and the measure cache before resolving; this block runs
            // only when both the mod folder and IconTemplate.Root() exist.
            IconTemplate.SetRootOverride("");
            IconTemplate.ClearMeasureCache();
            if (Directory.Exists(diy) && Directory.Exists(IconTemplate.Root()))
            {
                IconTemplate.Request r = IconTemplate.Resolve(diy, mow, "as2", IconTemplate.FindRole("unit_icon"));
                IconTemplate.Request s = IconTemplate.Resolve(diy, mow, "as2", IconTemplate.FindRole("unit_icon_small"));
                IconTemplate.Request st = IconTemplate.Resolve(diy, mow, "as2", IconTemplate.FindRole("structure"));
                // Icon and small icon each need four template files and the structure image one;
                // group names are checked only for icon and structure.
                Report(r.Ready && r.Group == "104x52" && r.Files.Count == 4
                    && s.Ready && s.Files.Count == 4
                    && st.Ready && st.Files.Count == 1 && st.Group == "97x140",
                    "P43 发布的 icon\\ 模板库配得上真实 MOD 量到的尺寸（图标 4 张 + 小图标 4 张 + 结构图 1 张）",
                    r.Group + "/" + r.Files.Count + " " + s.Group + "/" + s.Files.Count + " " + st.Group + "/" + st.Files.Count);
                bool psd = true;
                for (int i = 0; i < r.Files.Count; i++)
                {
                    // The buffer starts zeroed, so a file shorter than four bytes leaves zeros in
                    // it and fails the signature test rather than throwing.
                    byte[] sig = new byte[4];
                    using (FileStream f = File.OpenRead(r.Files[i])) f.Read(sig, 0, 4);
                    // Compares against the four-byte 8BPS signature the label names; a single
                    // mismatch marks the whole set as failing.
                    if (!(sig[0] == 0x38 && sig[1] == 0x42 && sig[2] == 0x50 && sig[3] == 0x53)) psd = false;
                }
                Report(psd, "P44 复制用的确实是 Photoshop 文件（8BPS 签名），不是占位数据", r.Files.Count + " 个");
            }
            else Emit("  [SKIP] 本机没有 Mod_Diy 或程序目录旁没有 icon\\，跳过模板库配对校验");
        }

        /// <summary>单位名称和完整删除：临时游戏/MOD，不碰用户数据。</summary>
        private static void LocalizationDeleteTests()
        {
            Emit(""); Emit("[W] 单位名称与删除模型");
            string tmp = Path.Combine(Path.GetTempPath(), "tortanor_name_" + Guid.NewGuid().ToString("N").Substring(0, 8));
            try
            {
                string g = Path.Combine(tmp, "game"), m = Path.Combine(tmp, "mod");
                Directory.CreateDirectory(Path.Combine(g, "resource")); Directory.CreateDirectory(m);
                // A minimal tags file with one existing entry; W1 and W4 check that keep_me
                // survives each write.
                string lng = "{tags\r\n\t{\"entity\"\r\n\t\t{\"keep_me\" \"Keep\"}\r\n\t}\r\n}\r\n";
                // The game pak stores desc.lng as UTF-8 without a byte-order mark, the same
                // encoding the test uses when it reads the loose file back.
                ZipStore.CreateFromFile(Path.Combine(g, "localization.pak"), "desc.lng", new System.Text.UTF8Encoding(false).GetBytes(lng));
                string msg;
                bool set = LocalizationInjector.SetName(m, g, "t90_test", "T-90 测试", out msg);
                // If SetName wrote no loose file, got stays empty and W1 fails instead of
                // throwing.
                string loose = LocalizationInjector.LoosePath(m), got = File.Exists(loose)
                    ? File.ReadAllText(loose, new System.Text.UTF8Encoding(false)) : "";
                Report(set && got.IndexOf("{\"t90_test\" \"T-90 测试\"}", StringComparison.Ordinal) >= 0
                    && got.IndexOf("keep_me", StringComparison.Ordinal) >= 0, "W1 写 MOD 名称且保留原条目", msg);
                Report(LocalizationInjector.GetName(m, g, "t90_test") == "T-90 测试", "W2 读回名称",
                    LocalizationInjector.GetName(m, g, "t90_test"));
                // Renaming the same id must replace its line rather than add one; CountOf counts
                // matches, so a duplicate entry would give 2.
                LocalizationInjector.SetName(m, g, "t90_test", "T-90 改名", out msg);
                got = File.ReadAllText(loose, new System.Text.UTF8Encoding(false));
                Report(CountOf(got, "t90_test") == 1 && got.IndexOf("T-90 改名", StringComparison.Ordinal) >= 0,
                    "W3 改名不重复", "count=" + CountOf(got, "t90_test"));
                bool removed = LocalizationInjector.RemoveName(m, g, "t90_test", out msg);
                got = File.ReadAllText(loose, new System.Text.UTF8Encoding(false));
                Report(removed && got.IndexOf("t90_test", StringComparison.Ordinal) < 0 && got.IndexOf("keep_me", StringComparison.Ordinal) >= 0,
                    "W4 删除名称", msg);
                // With the loose file gone and a pak created inside the mod, W5 checks that
                // SetName edits that pak, leaves no loose file and keeps the pak's "other" entry.
                File.Delete(loose);
                string pak = LocalizationInjector.PakPath(m);
                ZipStore.CreateFromFile(pak, "desc.lng", new System.Text.UTF8Encoding(false)
                    .GetBytes("{tags\r\n\t{\"entity\"\r\n\t\t{\"other\" \"Other\"}\r\n\t}\r\n}\r\n"));
                bool pakSet = LocalizationInjector.SetName(m, g, "pak_unit", "Pack Unit", out msg) && !File.Exists(loose)
                    && LocalizationInjector.GetName(m, g, "pak_unit") == "Pack Unit";
                string packText = pakSet ? System.Text.Encoding.UTF8.GetString(ZipStore.Extract(pak, "desc.lng")) : "";
                Report(pakSet && packText.IndexOf("{\"other\" \"Other\"}", StringComparison.Ordinal) >= 0,
                    "W5 改写 MOD localization.pak", msg);

                // A second game folder holding only a vanilla vehicles.set inside gamelogic.pak,
                // for the injection step below.
                string g2 = Path.Combine(tmp, "game2");
                Directory.CreateDirectory(Path.Combine(g2, "resource"));
                ZipStore.CreateFromFile(Path.Combine(g2, "resource", "gamelogic.pak"), "set/multiplayer/units/vehicles.set", Encoding.ASCII.GetBytes(";vanilla\r\n"));
                string m2 = Path.Combine(tmp, "mod2");
                string ent = Path.Combine(m2, "resource", "entity");
                string folder = Path.Combine(ent, "tank", "t90_test");
                Directory.CreateDirectory(folder);
                string def = Path.Combine(folder, "t90_test.def");
                File.WriteAllText(def, "{game_entity}\r\n", Encoding.ASCII);
                File.WriteAllText(Path.Combine(folder, "body.ply"), "ply", Encoding.ASCII);
                // Two wreck folders, t90_test_x and t90_test_xx, under an x folder; W7 expects
                // both removed along with the model folder.
                string wreck = Path.Combine(ent, "tank", "x", "t90_test_x");
                string twice = Path.Combine(ent, "tank", "x", "t90_test_xx");
                Directory.CreateDirectory(wreck);
                Directory.CreateDirectory(twice);
                File.WriteAllText(Path.Combine(wreck, "body.ply"), "x", Encoding.ASCII);
                File.WriteAllText(Path.Combine(twice, "body.ply"), "xx", Encoding.ASCII);
                // Another model and a shared ammo definition, which W8 requires to survive the
                // delete.
                string other = Path.Combine(ent, "tank", "other_tank");
                Directory.CreateDirectory(other);
                File.WriteAllText(Path.Combine(other, "other_tank.def"), "{game_entity}\r\n", Encoding.ASCII);
                string shared = Path.Combine(ent, "inventory", "-ammo", "shell");
                Directory.CreateDirectory(shared);
                string sharedDef = Path.Combine(shared, "shell.def");
                File.WriteAllText(sharedDef, "shared", Encoding.ASCII);
                string tex = Path.Combine(new string[] { m2, "resource", "texture", "common", "model", "t90_test" });
                Directory.CreateDirectory(tex);
                File.WriteAllText(Path.Combine(tex, "t90_test_body_am.dds"), "dds", Encoding.ASCII);
                string setDir = Path.Combine(m2, "resource", "set", "interaction_entity");
                Directory.CreateDirectory(setDir);
                string inc = Path.Combine(setDir, Secrets.S(Secrets.IncFileName));
                // Three blocks: a template, this model's block and another model's; W9 expects
                // only the t90_test block to be removed.
                File.WriteAllText(inc, "{\"tank1\"\r\n\t{on spawn}\r\n}\r\n{\"t90_test tank\"\r\n\t{on spawn}\r\n}\r\n{\"other_tank tank\"\r\n\t{on spawn}\r\n}\r\n", Encoding.ASCII);
                ModelEntry model = new ModelEntry(); model.Name = "t90_test"; model.Folder = folder; model.DefPath = def;
                ReinforceOptions opt = new ReinforceOptions();
                opt.UnitId = "t90_test"; opt.Side = "rus"; opt.Category = "heavy"; opt.Button = "v3"; opt.Level = 1; opt.Cost = 300;
                // A menu injection and a name are added first so W10 can confirm the delete
                // removes both.
                bool injected = ReinforcementInjector.Inject(m2, g2, opt, out msg);
                LocalizationInjector.SetName(m2, g2, "t90_test", "T-90", out msg);
                List<string> targets = ModelDeleter.Preview(m2, model);
                // Only a lower bound is checked; the model folder, the two wreck folders and the
                // texture folder already make four.
                Report(targets.Count >= 4, "W6 删除预览列出目标", "count=" + targets.Count);
                DeleteModelReport report;
                // Delete runs only if injection succeeded; otherwise deleted is false and W7
                // fails.
                bool deleted = injected && ModelDeleter.Delete(m2, g2, model, out report, out msg);
                Report(deleted && !Directory.Exists(folder) && !Directory.Exists(wreck)
                    && !Directory.Exists(twice) && !Directory.Exists(tex), "W7 删除模型/损毁/贴图", msg);
                Report(File.Exists(sharedDef) && File.Exists(Path.Combine(other, "other_tank.def")), "W8 共用资料与其它模型保留", null);
                string incAfter = File.Exists(inc) ? File.ReadAllText(inc, Encoding.ASCII) : "";
                Report(incAfter.IndexOf("t90_test", StringComparison.Ordinal) < 0
                    && incAfter.IndexOf("other_tank", StringComparison.Ordinal) >= 0
                    && incAfter.IndexOf("tank1", StringComparison.Ordinal) >= 0, "W9 inc 只摘自己的块", incAfter);
                Report(!ReinforcementInjector.IsInjected(m2, "t90_test")
                    && LocalizationInjector.GetName(m2, g2, "t90_test").Length == 0, "W10 菜单与名称条目一起移除", null);
                // Points a model at the shared tank group folder; W11 expects Delete to return
                // false and the folder to remain.
                ModelEntry root = new ModelEntry(); root.Name = "rootish"; root.Folder = Path.Combine(ent, "tank"); root.DefPath = "";
                bool refused = ModelDeleter.Delete(m2, g2, root, out report, out msg);
                Report(!refused && Directory.Exists(Path.Combine(ent, "tank")), "W11 拒绝删除组目录/共用目录", msg);
            }
            catch (Exception ex) { Report(false, "W 名称/删除异常", ex.Message); }
            finally { try { if (Directory.Exists(tmp)) Directory.Delete(tmp, true); } catch { } }
        }

        /// <summary>
        /// Returns a window of at most 48 characters starting 20 before index, with CR, LF and tab
        /// shown as escapes. For a 30-character text and index 25, start is 5 and length is 25.
        /// </summary>
        private static string Nearby(string text, int index)
        {
            if (text == null || text.Length == 0) return "";
            int start = Math.Max(0, index - 20), length = Math.Min(48, text.Length - start);
            return text.Substring(start, length).Replace("\r", "\\r").Replace("\n", "\\n").Replace("\t", "\\t");
        }

        private static int CountOf(string text, string needle)
        {
            // Null or empty text or needle counts as 0. Each search resumes after the previous
            // match, so matches never overlap: "aaaa" with needle "aa" counts 2.
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(needle)) return 0;
            int c = 0, at = 0;
            while (true)
            {
                int i = text.IndexOf(needle, at, StringComparison.Ordinal);
                if (i < 0) break;
                c++;
                at = i + needle.Length;
            }
            return c;
        }

        /// <summary>对真实单位包跑一遍解析 + 往返，输出关键信息。</summary>
        private static void RealPackageTests(string path)
        {
            Emit("");
            Emit("[B] 真实包测试: " + Path.GetFileName(path));
            // 压缩包自身必须能列目录，且不被当作 MOD 目录导入。
            string ext = Path.GetExtension(path).ToLowerInvariant();
            // Only .rar and .7z are listed; an empty listing is taken as the external tool being
            // unavailable and is skipped, not failed.
            if (ext == ".rar" || ext == ".7z")
            {
                List<string> inner = ExternalArchive.List(path);
                if (inner.Count == 0) Emit("  [SKIP] 压缩包列目录（本机未装 7-Zip / WinRAR）");
                else
                {
                    Report(true, "B0 压缩包可列出条目", inner.Count + " 条");
                    Report(!ArchiveModImporter.LooksLikeModArchive(path),
                        "B0 含 .mow_quanolia 的压缩包不按 MOD 目录导入", null);
                }
            }
            byte[] src;
            string fmt;
            // A load failure skips the rest of this test with a SKIP line instead of a failed
            // report.
            try { src = PackageIo.Load(path, out fmt); }
            catch (Exception e) { Emit("  [SKIP] 无法读取: " + e.Message); return; }

            QuanoliaPackage pkg = QuanoliaPackage.Parse(src);
            Report(pkg.Sections.Count > 0, "B1 解析出段", "共 " + pkg.Sections.Count + " 段");

            // Build on an untouched parse tests the direct write-out; B4 below forces every
            // section through its entries.
            byte[] rebuilt = pkg.Build();
            Report(rebuilt.Length == src.Length, "B2 原样再写出长度一致",
                rebuilt.Length + " vs " + src.Length);
            Report(RawEquals(src, rebuilt), "B3 原样再写出逐字节一致", DiffHint(src, rebuilt));

            // 条目级重建（不走快速路径）
            StringBuilder bad = new StringBuilder();
            QuanoliaPackage pkg2 = new QuanoliaPackage();
            pkg2.HeaderRaw = pkg.HeaderRaw;
            for (int i = 0; i < pkg.Sections.Count; i++)
            {
                QuanoliaSection s = pkg.Sections[i];
                // Each clone starts from the original tag, raw bytes and kind. SetEntries then
                // rebuilds its bytes from the entries, and any section whose rebuild differs is
                // named in the detail.
                QuanoliaSection clone = new QuanoliaSection(s.Tag, s.Raw, s.Kind);
                clone.SetEntries(s.Entries);   // 强制重建
                byte[] b = clone.Raw;
                if (!RawEquals(s.Raw, b)) bad.Append(s.Tag).Append("(bytes) ");
                if (s.Kind == QuanoliaSectionKind.EntryList && s.Entries.Count > 0)
                {
                    long sum = 0;
                    for (int k = 0; k < s.Entries.Count; k++) sum += s.Entries[k].Size;
                    // An entry list whose entry sizes sum to zero while the section has raw bytes
                    // suggests the entries were parsed without their payload.
                    if (sum == 0 && s.Raw.Length > 0) bad.Append(s.Tag).Append("(no-payload) ");
                }
                pkg2.Sections.Add(clone);
            }
            // Trailer entries are set as well, so the final comparison covers the whole rebuilt
            // package, from the header through the trailer.
            pkg2.SetTrailerEntries(pkg.TrailerEntries);
            bool ok = RawEquals(src, pkg2.Build());
            Report(ok, "B4 条目级重建逐字节一致", bad.Length == 0 ? null : "可疑段: " + bad);

            int entryTotal = 0;
            long payload = 0;
            for (int i = 0; i < pkg.Sections.Count; i++)
            {
                entryTotal += pkg.Sections[i].Entries.Count;
                // Payload counts section raw bytes only; trailer bytes are reported separately on
                // the next line.
                payload += pkg.Sections[i].Raw.Length;
            }
            entryTotal += pkg.TrailerEntries.Count;
            Emit("       段 " + pkg.Sections.Count + " 个 / 条目 " + entryTotal +
                " 个 / 负载 " + ByteUtil.DescribeBytes(payload) +
                "，贴图尾部 " + pkg.TrailerEntries.Count + " 个 / " + ByteUtil.DescribeBytes(pkg.TrailerRaw.Length));
            // Every line of Describe is indented to sit under the summary line.
            Emit("       " + pkg.Describe().Replace(Environment.NewLine, Environment.NewLine + "       "));
        }

        private static bool RawEquals(byte[] a, byte[] b) { return ByteUtil.Equals(a, b); }

        /// <summary>
        /// Returns "" when the arrays are equal and both lengths when they differ in length.
        /// Otherwise it returns the index of the first differing byte, with up to 48 bytes of each
        /// array starting 24 before it. A first difference at index 10 gives context starting at 0.
        /// </summary>
        private static string DiffHint(byte[] a, byte[] b)
        {
            if (a == null || b == null) return "null";
            if (a.Length != b.Length) return string.Format("长度不同 {0}/{1}", a.Length, b.Length);
            for (int i = 0; i < a.Length; i++)
            {
                if (a[i] != b[i])
                {
                    int ctx = Math.Max(0, i - 24);
                    return string.Format("首个差异 @{0} 上下文: …{1}… vs …{2}…",
                        i, ByteUtil.ToAnsi(a, ctx, Math.Min(48, a.Length - ctx)),
                        ByteUtil.ToAnsi(b, ctx, Math.Min(48, b.Length - ctx)));
                }
            }
            return "";
        }

        /// <summary>
        /// These fields are static, so their values last for the whole process and are shared by
        /// every self-test call.
        /// </summary>
        private static readonly StringBuilder _report = new StringBuilder();
        private static string _reportFile = "";
    }	
}
