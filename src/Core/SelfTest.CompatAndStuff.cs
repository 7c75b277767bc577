/*
 * Builds throwaway game and mod folders under the temp directory and runs five groups of
 * self-tests against them: the cross-version compat fixer, its read-only preview, the conquest
 * reinforcement injector, and the weapon/ammo parameter and curve editors. Each group writes fake
 * official data as zip paks through WriteTestZip and snapshots the pak bytes. It then runs the
 * code under test, checks the resulting mod text with substring searches, and confirms the paks
 * are byte-identical afterwards. Every group turns an exception into one failed Report so later
 * groups still run, and its finally block deletes its temp root. ReadMod is the shared helper that
 * reads mod files back as ANSI text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace TortaNor.Core
{
    internal static partial class SelfTest
    {
        /// <summary>
        /// The target data is chosen so that each mod reference falls into exactly one case.
        /// tank.ext and armor_heavy exist in the GoH pak, while old_tank.ext and armor_old do not.
        /// missing.inc has no counterpart at all. 125mm_2a46m3 has a same-calibre target,
        /// 125mm_2a46m5, and bullet999 has no match. Each assertion checks one case's expected
        /// outcome in the rewritten def.
        /// </summary>
        private static void CrossVersionCompatTests()
        {
            // CTA / GoH MOD 的 def 与武器在另一版本中找不到时的修正
            // 场景：MOD 装在 GoH 里却引用了 CTA 的内容
            Emit("");
            Emit("[X] CTA/GoH 跨版本 DEF 与武器弹药修正");
            // An eight-hex-character GUID suffix gives each run its own folder, so leftover
            // folders from earlier runs cannot collide with this one.
            string root = Path.Combine(Path.GetTempPath(), "tortanor_xver_" + Guid.NewGuid().ToString("N").Substring(0, 8));
            try
            {
                string game = Path.Combine(root, "game");
                Directory.CreateDirectory(Path.Combine(game, "resource"));

                // 目标版本（GoH）的官方数据
                Dictionary<string, byte[]> goh = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
                // tank.ext is the only properties file in the target pak, and it defines
                // armor_heavy and armor_engine. That makes it the mapping target for the missing
                // old_tank.ext include.
                goh["properties/tank.ext"] = ByteUtil.FromAnsi(
                    "(define \"armor_heavy\"\r\n\t{volume \"body\" {thickness 100}}\r\n)\r\n" +
                    "(define \"armor_engine\"\r\n\t{volume \"engine\" {thickness 50}}\r\n)\r\n");
                goh["set/stuff/gun/125mm_2a46m5"] = ByteUtil.FromAnsi("{weapon\r\n\t{name \"125mm_2a46m5\"}\r\n}\r\n");
                goh["set/stuff/shell/bullet125.ap.ammo"] = ByteUtil.FromAnsi("{ammo\r\n\t{entity \"bullet125\"}\r\n}\r\n");
                goh["set/stuff/ammo/bullet125"] = ByteUtil.FromAnsi("{ammo\r\n}\r\n");
                string gohPak = Path.Combine(game, "resource", "gamelogic.pak");
                WriteTestZip(gohPak, goh);
                // The snapshot is taken before Apply so that X9 can prove the game's own archive
                // is untouched.
                byte[] gohPakBefore = File.ReadAllBytes(gohPak);

                // This separate entity pak holds the one official def. Its keys (place, Armor,
                // Engine, Weaponry) are the properties the target is seen to use, which X10 and
                // X11 depend on.
                Dictionary<string, byte[]> gohDef = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
                gohDef["entity/defs/tank.def"] = ByteUtil.FromAnsi(
                    "{game_entity\r\n\t{place \"gun\"}\r\n\t{Armor 100}\r\n\t{Engine 500}\r\n\t{Weaponry}\r\n}\r\n");
                string gohEntityPak = Path.Combine(game, "resource", "entity", "e1.pak");
                WriteTestZip(gohEntityPak, gohDef);
                byte[] gohEntityBefore = File.ReadAllBytes(gohEntityPak);

                // CTA MOD：include 与核心宏指向 CTA 的 properties
                string modDir = Path.Combine(game, "mods", "CrossMod");
                string defDir = Path.Combine(modDir, "resource", "entity", "tank", "t90");
                Directory.CreateDirectory(defDir);
                // Armor appears in the official def and must not be flagged. MysteryParam does not
                // appear there, so it should be listed as unused but left in place.
                string defText =
                    "{game_entity\r\n" +
                    "\t(include \"/properties/tank.ext\")\r\n" +
                    "\t(include \"/properties/old_tank.ext\")\r\n" +
                    "\t(include \"/properties/selection/missing.inc\")\r\n" +
                    "\t(\"armor_heavy\" turret(100 100 100 100) body(100 100 100 100))\r\n" +
                    "\t(\"armor_old\" turret(100 100 100 100))\r\n" +
                    "\t{Armor 100}\r\n" +
                    "\t{MysteryParam 1}\r\n" +
                    "\t{place \"gun\"\r\n" +
                    "\t\t{weapon \"125mm_2a46m3\" filling \"ammo bullet999 ap\" 1}\r\n" +
                    "\t}\r\n" +
                    "}\r\n";
                string defFile = Path.Combine(defDir, "t90.def");
                File.WriteAllText(defFile, defText, ByteUtil.Ansi);

                // Apply is the writing mode: it is expected to rewrite defFile in place and
                // produce a report file. CompatPreviewTests instead uses Analyze, which must not
                // write.
                CompatReport rep = VersionCompat.Apply(modDir, game, "goh");
                // The def is read back with the same ANSI encoding used to write it, so the
                // IndexOf checks compare the characters that were written.
                string after = ByteUtil.ToAnsi(File.ReadAllBytes(defFile));

                Report(rep.Ran && rep.Changes.Count > 0, "X1 兼容修正已执行", "changes=" + rep.Changes.Count);
                Report(after.IndexOf("(include \"/properties/tank.ext\")", StringComparison.Ordinal) >= 0, "X2 目标版本已有的 include 保持不动", null);
                Report(after.IndexOf("old_tank.ext", StringComparison.Ordinal) < 0
                    && after.IndexOf("(include \"/properties/tank.ext\")", StringComparison.Ordinal) >= 0, "X3 缺失的 tank include 映射到目标版本", null);
                // An unmappable include is expected to stay in the text behind a "; [compat] "
                // prefix, so it is disabled rather than deleted.
                Report(after.IndexOf("; [compat] (include \"/properties/selection/missing.inc\"", StringComparison.Ordinal) >= 0, "X4 无法映射的 include 只注释", null);
                Report(after.IndexOf("(\"armor_heavy\"", StringComparison.Ordinal) >= 0
                    && after.IndexOf("; [compat] (\"armor_old\"", StringComparison.Ordinal) >= 0, "X5 核心宏存在则保留、缺失则注释", null);
                Report(after.IndexOf("{weapon \"125mm_2a46m5\"", StringComparison.Ordinal) >= 0, "X6 武器按同口径映射到目标版本", null);
                // This is a plain substring search, so bullet999 must be gone completely,
                // including from any commented-out copy.
                Report(after.IndexOf("bullet999", StringComparison.Ordinal) < 0, "X7 目标版本没有的弹药引用被移除", null);
                Report(rep.ReportPath.Length > 0 && File.Exists(rep.ReportPath), "X8 生成 compat_report.txt", rep.ReportPath);
                Report(ByteUtil.Equals(gohPakBefore, File.ReadAllBytes(gohPak)), "X9 游戏本体 gamelogic.pak 不变", null);

                // 只看目标游戏真实用过的 DEF 属性结构，报告分两类
                bool flaggedUnused = false;
                bool taggedKnown = false;
                CompatChange mappedChange = null;
                for (int i = 0; i < rep.Changes.Count; i++)
                {
                    CompatChange c = rep.Changes[i];
                    if (c.Action == "unused" && c.From.IndexOf("MysteryParam", StringComparison.Ordinal) >= 0)
                    {
                        flaggedUnused = true;
                    }
                    // Matching ignores case, so any unused entry whose From text contains "armor"
                    // in any casing sets the flag.
                    if (c.Action == "unused" && c.From.IndexOf("Armor", StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        taggedKnown = true;
                    }
                    if (c.Action == "map" && c.Param == "weapon" && mappedChange == null)
                    {
                        mappedChange = c;
                    }
                }
                // DefSamples greater than zero shows that official defs were read from the entity
                // pak.
                Report(rep.DefSamples > 0, "X10 读取目标游戏官方 DEF 结构", "samples=" + rep.DefSamples);
                // X11 also requires the line {MysteryParam 1} to survive verbatim. Unused
                // parameters are reported, never edited.
                Report(flaggedUnused && !taggedKnown
                    && after.IndexOf("{MysteryParam 1}", StringComparison.Ordinal) >= 0, "X11 官方未使用的参数单独列出且保留原样", null);
                // The entry must name the target weapon and carry a positive line number. The
                // detail string shows From, To and the line, or "no map entry", to help diagnosis.
                Report(mappedChange != null && mappedChange.To == "125mm_2a46m5"
                    && mappedChange.Line > 0, "X12 报告记录替换前后的参数与行号",
                    mappedChange == null ? "no map entry" : (mappedChange.From + " → " + mappedChange.To + " @" + mappedChange.Line));
                // The rendered text must contain both the arrow used for replacements and the
                // unused parameter name, proving that both kinds of change reach the readable
                // report.
                string reportText = rep.ToText(200);
                Report(reportText.IndexOf("→", StringComparison.Ordinal) >= 0
                    && reportText.IndexOf("MysteryParam", StringComparison.Ordinal) >= 0, "X13 报告同时给出替换结果与未使用项", null);
                Report(ByteUtil.Equals(gohEntityBefore, File.ReadAllBytes(gohEntityPak)), "X14 游戏本体 entity pak 不变", null);

                // This call sits inside the try, so any exception it throws is reported under the
                // X label and the temp root is still removed.
                RealVersionDataChecks();
            }
            catch (Exception e)
            {
                // Any exception ends the X group with a single failure carrying its message.
                // Checks not yet reached produce no report line.
                Report(false, "X 跨版本兼容", e.Message);
            }
            finally
            {
                // Cleanup errors are swallowed so that a locked file cannot crash the run. Any
                // leftover folder simply stays in temp.
                try { if (Directory.Exists(root)) { Directory.Delete(root, true); } } catch { }
            }
        }

        /// <summary>
        /// Analyze, given one def path, is expected to be read-only and limited to that def. It
        /// should also treat includes and macros the mod ships itself as present. The second mod
        /// folder, PrevMod2, holds the same def text without the mod's properties file; it is the
        /// control showing that detection still fires.
        /// </summary>
        private static void CompatPreviewTests()
        {
            Emit("");
            Emit("[Y] 兼容检查（只读预览 / MOD 自带参数）");
            string root = Path.Combine(Path.GetTempPath(), "tortanor_yprev_" + Guid.NewGuid().ToString("N").Substring(0, 8));
            try
            {
                string game = Path.Combine(root, "game");
                Directory.CreateDirectory(Path.Combine(game, "resource"));
                Dictionary<string, byte[]> goh = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
                goh["properties/tank.ext"] = ByteUtil.FromAnsi("(define \"armor_heavy\"\r\n\t{volume \"body\" {thickness 100}}\r\n)\r\n");
                goh["set/stuff/gun/125mm_2a46m5"] = ByteUtil.FromAnsi("{weapon\r\n\t{name \"125mm_2a46m5\"}\r\n}\r\n");
                goh["set/stuff/shell/bullet125.ap.ammo"] = ByteUtil.FromAnsi("{ammo\r\n}\r\n");
                WriteTestZip(Path.Combine(game, "resource", "gamelogic.pak"), goh);
                Dictionary<string, byte[]> gohDef = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
                gohDef["entity/defs/tank.def"] = ByteUtil.FromAnsi("{game_entity\r\n\t{place \"gun\"}\r\n\t{Weaponry}\r\n}\r\n");
                WriteTestZip(Path.Combine(game, "resource", "entity", "e1.pak"), gohDef);

                // MOD 自带同名参数文件：MOD 自己的内容不该被判成缺失
                string modDir = Path.Combine(game, "mods", "PrevMod");
                string defDirA = Path.Combine(modDir, "resource", "entity", "a");
                string defDirB = Path.Combine(modDir, "resource", "entity", "b");
                Directory.CreateDirectory(defDirA);
                Directory.CreateDirectory(defDirB);
                // The mod's own resource/properties folder receives mod_own.ext, which defines
                // armor_local. a.def references both of them.
                Directory.CreateDirectory(Path.Combine(modDir, "resource", "properties"));
                string defFileA = Path.Combine(defDirA, "a.def");
                string defFileB = Path.Combine(defDirB, "b.def");
                string textA = "{game_entity\r\n" +
                    "\t(include \"/properties/tank.ext\")\r\n" +
                    "\t(include \"/properties/mod_own.ext\")\r\n" +
                    "\t(\"armor_heavy\" body(100 100 100 100))\r\n" +
                    "\t(\"armor_local\" body(80 80 80 80))\r\n" +
                    "\t{place \"gun\"\r\n" +
                    "\t\t{weapon \"125mm_2a46m3\" filling \"ammo bullet999 ap\" 1}\r\n" +
                    "\t}\r\n" +
                    "}\r\n";
                // b.def holds only an unresolvable include. If Analyze looked past the given def,
                // a change for b.def would appear and Y4 would fail.
                string textB = "{game_entity\r\n" +
                    "\t(include \"/properties/missing_b.inc\")\r\n" +
                    "}\r\n";
                File.WriteAllText(defFileA, textA, ByteUtil.Ansi);
                File.WriteAllText(defFileB, textB, ByteUtil.Ansi);
                File.WriteAllText(Path.Combine(modDir, "resource", "properties", "mod_own.ext"),
                    "(define \"armor_local\"\r\n\t{volume \"body\" {thickness 80}}\r\n)\r\n", ByteUtil.Ansi);
                // Byte snapshots of both defs let Y2 prove that the preview wrote nothing.
                byte[] beforeA = File.ReadAllBytes(defFileA);
                byte[] beforeB = File.ReadAllBytes(defFileB);

                // 只预览指定的 DEF：不写文件，且只动这一个模型
                CompatReport rep = VersionCompat.Analyze(modDir, game, "goh", defFileA);
                Report(rep.Ran && rep.Preview, "Y1 预览模式已执行且不写盘", "preview=" + rep.Preview);
                Report(ByteUtil.Equals(beforeA, File.ReadAllBytes(defFileA))
                    && ByteUtil.Equals(beforeB, File.ReadAllBytes(defFileB)), "Y2 预览后模型 def 一字节未变", null);
                // Y3 looks for compat_report.txt at the mod root.
                Report(!File.Exists(Path.Combine(modDir, "compat_report.txt")), "Y3 预览不生成 compat_report.txt", null);
                // The flag starts false when there are no changes at all, so an empty result
                // cannot pass Y4. Any change whose File contains "b/b.def", ignoring case and
                // using a forward slash, then clears it.
                bool onlyOneModel = rep.Changes.Count > 0;
                for (int i = 0; i < rep.Changes.Count; i++)
                {
                    if (rep.Changes[i].File.IndexOf("b/b.def", StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        onlyOneModel = false;
                    }
                }
                Report(onlyOneModel, "Y4 只检查指定模型，不涉及其它 def", "changes=" + rep.Changes.Count);

                // MOD 自带的 include / 宏不应被检出
                bool onOwn = false;
                for (int i = 0; i < rep.Changes.Count; i++)
                {
                    CompatChange c = rep.Changes[i];
                    if (c.From.IndexOf("mod_own.ext", StringComparison.OrdinalIgnoreCase) >= 0
                        || c.From.IndexOf("armor_local", StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        onOwn = true;
                    }
                }
                Report(!onOwn, "Y5 MOD 自带 include / 宏不误报", null);

                // 同样的内容放到没有 MOD 参数的地方，确实会被检出（说明检查有效而非总放行）
                string modDir2 = Path.Combine(game, "mods", "PrevMod2");
                string defDir = Path.Combine(modDir2, "resource", "entity", "a");
                Directory.CreateDirectory(defDir);
                string defFile = Path.Combine(defDir, "a.def");
                File.WriteAllText(defFile, textA, ByteUtil.Ansi);
                CompatReport rep2 = VersionCompat.Analyze(modDir2, game, "goh", defFile);
                bool detected = false;
                for (int i = 0; i < rep2.Changes.Count; i++)
                {
                    CompatChange c = rep2.Changes[i];
                    if (c.From.IndexOf("mod_own.ext", StringComparison.OrdinalIgnoreCase) >= 0
                        || c.From.IndexOf("armor_local", StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        detected = true;
                    }
                }
                // This also requires rep2.Preview, confirming that the control run was a preview
                // as well.
                Report(detected && rep2.Preview, "Y6 没有 MOD 参数时同样内容会被检出", "changes=" + rep2.Changes.Count);
            }
            catch (Exception e)
            {
                Report(false, "Y 兼容检查预览", e.Message);
            }
            finally
            {
                try { if (Directory.Exists(root)) { Directory.Delete(root, true); } } catch { }
            }
        }

        /// <summary>
        /// The fake gamelogic pak holds a German conquest units set (pz3, pz4), a research set
        /// containing pz3, and an AI Lua list containing pz3. Catalog.Load reads these from the
        /// game folder. Inject is expected to clone the pz3 row into the mod under the new id and
        /// cost, and to add research and bot entries because both flags are set. IsInjected and
        /// Remove then complete the round trip.
        /// </summary>
        private static void GohReinforceTests()
        {
            // 追加征服增援：克隆官方参考单位的行
            Emit("");
            Emit("[G] 地狱之门征服增援与 AI 出兵");
            string root = Path.Combine(Path.GetTempPath(), "tortanor_goh_" + Guid.NewGuid().ToString("N").Substring(0, 8));
            try
            {
                string game = Path.Combine(root, "game");
                Directory.CreateDirectory(Path.Combine(game, "resource"));
                Dictionary<string, byte[]> entries = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
                // pz3 has cost 200 and min_stage 1. G4 expects the clone to keep min_stage 1 but
                // take the new id in both the name and model slots, along with cost 500.
                entries["set/multiplayer/units/conquest/units_ger.set"] = ByteUtil.FromAnsi(
                    "{units\r\n{\"pz3\" (\"v\" \"pz3\" ) {cost 200} {min_stage 1}}\r\n{\"pz4\" (\"v\" \"pz4\" ) {cost 350} {min_stage 2}}\r\n}\r\n");
                entries["set/dynamic_campaign/unit_research_ger.set"] = ByteUtil.FromAnsi("{research\r\n{\"pz3\" {cost 100}}\r\n}\r\n");
                entries["script/multiplayer/units/ger/conquest.ger.lua"] = ByteUtil.FromAnsi(
                    "local units = {\r\n  {unit = \"pz3\", min = 1},\r\n}\r\n");
                string pak = Path.Combine(game, "resource", "gamelogic.pak");
                WriteTestZip(pak, entries);
                byte[] before = File.ReadAllBytes(pak);

                string modDir = Path.Combine(game, "mods", "GohMod");
                Directory.CreateDirectory(modDir);

                // The catalog is disposed in the inner finally. It is released even if a step
                // throws, and before the outer finally deletes the temp tree.
                GohReinforcement.Catalog cat = GohReinforcement.Catalog.Load(game);
                try
                {
                    // The detail shows the side list on success, or the catalog's error otherwise.
                    Report(cat.Ok && cat.Sides.Contains("ger"), "G1 读取征服国家表", cat.Ok ? string.Join(",", cat.Sides.ToArray()) : cat.Error);
                    // && evaluates LoadSide first, so Units is read only after a successful load.
                    // The count 2 matches pz3 and pz4.
                    Report(cat.LoadSide("ger") && cat.Units.Count == 2, "G2 读取官方参考单位", "units=" + cat.Units.Count);

                    GohOptions opt = new GohOptions();
                    opt.UnitId = "t90_mbt";
                    opt.Side = "ger";
                    opt.ReferenceId = "pz3";
                    opt.Cost = 500;
                    opt.AddResearch = true;
                    opt.AddBot = true;
                    string log;
                    System.Collections.Generic.List<string> ports;
                    bool ok = GohReinforcement.Inject(modDir, cat, opt, out log, out ports);
                    Report(ok, "G3 写入征服增援", log);
                    // The relative paths use backslashes; ReadMod would also convert forward
                    // slashes.
                    string set = ReadMod(modDir, "resource\\set\\multiplayer\\units\\conquest\\units_ger.set");
                    Report(set.IndexOf("{\"t90_mbt\" (\"v\" \"t90_mbt\" ) {cost 500} {min_stage 1}}", StringComparison.Ordinal) >= 0,
                        "G4 克隆官方行并改 id/模型/价格", set.Trim());
                    // G5 asserts that the written units set contains no vehicles.set reference.
                    Report(set.IndexOf("vehicles.set", StringComparison.OrdinalIgnoreCase) < 0, "G5 不使用突击小队 2 的 vehicles.set", null);
                    string research = ReadMod(modDir, "resource\\set\\dynamic_campaign\\unit_research_ger.set");
                    Report(research.IndexOf("{\"t90_mbt\"", StringComparison.Ordinal) >= 0, "G6 写入研究表", research.Trim());
                    string lua = ReadMod(modDir, "resource\\script\\multiplayer\\units\\ger\\conquest.ger.lua");
                    Report(lua.IndexOf("unit = \"t90_mbt\"", StringComparison.Ordinal) >= 0, "G7 写入 AI 出兵脚本", lua.Trim());

                    Report(GohReinforcement.IsInjected(modDir, cat, "ger", "t90_mbt"), "G8 状态检测", null);
                    // log is reused as the out parameter here, so the G9 detail shows Remove's log
                    // rather than Inject's.
                    bool removed = GohReinforcement.Remove(modDir, cat, "ger", "t90_mbt", out log);
                    string after = ReadMod(modDir, "resource\\set\\multiplayer\\units\\conquest\\units_ger.set");
                    Report(removed && after.IndexOf("t90_mbt", StringComparison.Ordinal) < 0, "G9 移除后不残留条目", log);
                }
                finally
                {
                    if (cat != null) { cat.Dispose(); }
                }
                // The pak comparison runs after the catalog has been disposed.
                Report(ByteUtil.Equals(before, File.ReadAllBytes(pak)), "G10 游戏本体 gamelogic.pak 不变", null);
            }
            catch (Exception e)
            {
                Report(false, "G 地狱之门增援", e.Message);
            }
            finally
            {
                try { if (Directory.Exists(root)) { Directory.Delete(root, true); } } catch { }
            }
        }

        /// <summary>
        /// Combines modDir with rel after turning forward slashes into backslashes. It returns an
        /// empty string when the file is missing or reading throws, so callers' IndexOf checks fail
        /// without an exception.
        /// </summary>
        private static string ReadMod(string modDir, string rel)
        {
            string path = Path.Combine(modDir, rel.Replace('/', '\\'));
            if (!File.Exists(path))
            {
                return "";
            }
            try
            {
                return ByteUtil.ToAnsi(File.ReadAllBytes(path));
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Loads a text ammo file and checks that each parameter kind is parsed. It then applies
        /// five span edits through Save, compares the returned text and the disk bytes with an
        /// expected string, and reloads the file to confirm the result still parses.
        /// </summary>
        private static void StuffModelTests()
        {
            Emit("");
            Emit("[S] 图形化武器/弹药参数");
            string dir = Path.Combine(Path.GetTempPath(), "tortanor_stuff_" + Guid.NewGuid().ToString("N").Substring(0, 8));
            try
            {
                Directory.CreateDirectory(dir);
                string file = Path.Combine(dir, "test.ap.ammo");
                // The first line is a comment containing {speed 999} and Chinese text, which needs
                // a non-ASCII ANSI code page. desc holds braces inside quotes. Neither may be
                // parsed as a parameter.
                string content =
                    "; 中文注释 {speed 999} 注释里的键不参与\r\n" +
                    "{\"test\"\r\n" +
                    "\t{from \"shell\"}\r\n" +
                    "\t{tag \"ap\" \"test\"}\r\n" +
                    "\t{speed 600}\r\n" +
                    "\t{spread 0.1 0.2 0.3}\r\n" +
                    "\t{fireSound \"gun/x\"}\r\n" +
                    "\t{aimtype adaptive}\r\n" +
                    "\t{no_ricochet}\r\n" +
                    "\t{desc \"a {x} b\"}\r\n" +
                    "}\r\n";
                byte[] raw = ByteUtil.FromAnsi(content);
                File.WriteAllBytes(file, raw);

                StuffDocument doc = StuffDocument.Load(file);
                Report(!doc.IsBinary, "S1 文本文件识别", doc.Path);
                Report(doc.Pattern == "shell", "S1 from 模板", doc.Pattern);
                Report(doc.Tags == "ap test", "S1 tag 标签", doc.Tags);

                // 注释里的 speed 999 绝不能被当成参数
                StuffParam speed = doc.Find("speed");
                // The expected kinds are: 600 is Number, three numbers is Numbers, a quoted value
                // is Text, a bare word is Ident, and a key with no value is Flag.
                Report(speed != null && speed.Kind == StuffParamKind.Number && speed.FirstValue == "600", "S2 注释里的同名键被忽略", speed == null ? "null" : speed.FirstValue);
                StuffParam spread = doc.Find("spread");
                Report(spread != null && spread.Kind == StuffParamKind.Numbers && spread.Values.Count == 3, "S2 多数值参数", spread == null ? "null" : spread.Values.Count.ToString());
                StuffParam fire = doc.Find("fireSound");
                Report(fire != null && fire.Kind == StuffParamKind.Text && fire.FirstValue == "gun/x", "S2 引号文本", fire == null ? "null" : fire.FirstValue);
                StuffParam aim = doc.Find("aimtype");
                Report(aim != null && aim.Kind == StuffParamKind.Ident && aim.FirstValue == "adaptive", "S2 裸标识符", aim == null ? "null" : aim.FirstValue);
                StuffParam noric = doc.Find("no_ricochet");
                Report(noric != null && noric.Kind == StuffParamKind.Flag, "S2 开关", null);
                // "x" would only be found if the braces inside "a {x} b" were parsed as a block.
                Report(doc.Find("x") == null, "S2 引号内花括号不误判", null);

                // 改四个值并删掉一个开关，只替换这些片段
                List<TextEdit> edits = new List<TextEdit>();
                edits.Add(new TextEdit { Start = speed.Values[0].Start, Length = speed.Values[0].Length, Replacement = "700" });
                edits.Add(new TextEdit { Start = spread.Values[1].Start, Length = spread.Values[1].Length, Replacement = "0.25" });
                edits.Add(new TextEdit { Start = fire.Values[0].Start, Length = fire.Values[0].Length, Replacement = "gun/y" });
                edits.Add(new TextEdit { Start = aim.Values[0].Start, Length = aim.Values[0].Length, Replacement = "direct" });
                edits.Add(new TextEdit { Start = noric.BlockStart, Length = noric.BlockLength, Replacement = "" });
                string enc;
                string saved = doc.Save(edits, out enc);
                // The expected text is built by plain replacement, and each searched substring
                // occurs once in content. Removing "{no_ricochet}" leaves its leading tab and line
                // break, which matches a block-only span.
                string expectRaw = content.Replace("{speed 600}", "{speed 700}")
                    .Replace("0.1 0.2 0.3", "0.1 0.25 0.3")
                    .Replace("gun/x", "gun/y")
                    .Replace("adaptive", "direct")
                    .Replace("{no_ricochet}", "");
                // The file is read back separately so that S3 checks the bytes on disk as well as
                // the returned string.
                string actualRaw = ByteUtil.ToAnsi(File.ReadAllBytes(file));
                Report(saved == expectRaw, "S3 只替换改动片段", saved);
                Report(actualRaw == expectRaw, "S3 落盘字节一致", actualRaw);
                // Because of the Chinese comment, the encoding reported at save time is expected
                // to start with GBK.
                Report(enc.StartsWith("GBK"), "S3 保持原编码", enc);

                // Reloading from disk proves the edited file still parses. spread is checked by
                // Values[1].Text because its FirstValue would still be 0.1.
                StuffDocument again = StuffDocument.Load(file);
                Report(again.Find("speed").FirstValue == "700"
                    && again.Find("spread").Values[1].Text == "0.25"
                    && again.Find("fireSound").FirstValue == "gun/y"
                    && again.Find("aimtype").FirstValue == "direct"
                    && again.Find("no_ricochet") == null, "S4 保存后可重新读取", null);
                // Uppercase AP is expected from a file named test.ap.ammo that carries an "ap"
                // tag.
                Report(again.AmmoType == "AP", "S4 弹药类型识别", again.AmmoType);
            }
            catch (Exception e)
            {
                Report(false, "S 图形化参数", e.Message);
            }
            finally
            {
                try { if (Directory.Exists(dir)) { Directory.Delete(dir, true); } } catch { }
            }
        }

        /// <summary>
        /// A letter curve such as ("damage" a(..) .. e(..)) is read as a five-element array, where
        /// index 0 is a and index 4 is e. Tables of {x y} pairs become CurvePoint lists. The write
        /// methods append TextEdits to a list that one Save applies. The cases cover
        /// layout-preserving edits, a byte-exact round trip, growing a single-line table, shrinking
        /// a multi-line table, and filling in missing letters.
        /// </summary>
        private static void StuffCurveTests()
        {
            Emit("");
            Emit("[K] 数值曲线读写");
            string enc = "";
            string dir = Path.Combine(Path.GetTempPath(), "tortanor_curve_" + Guid.NewGuid().ToString("N").Substring(0, 8));
            try
            {
                Directory.CreateDirectory(dir);
                // 照搬地狱之门火炮文件的格式：单行写法、行尾带注释
                string content =
                    "{from \"pattern gun\"   ;125mm_2a46 m5\r\n" +
                    " {filling \"125mm_rus\" 1}\r\n" +
                    " {spreading{radiusTable {0 0} {47 0.47} {94 0.94} {141 1.41} {188 1.88}}{SpreadXYRatio 0.5}{SpreadPower 0.5}}\r\n" +
                    " (\"damage\" a(1200) b(1080) c(961) d(845) e(726))\r\n" +
                    " {projectileDamageTable {22.5 5} {250 0}}\r\n" +
                    "}\r\n";
                string file = Path.Combine(dir, "curve_gun");
                File.WriteAllBytes(file, ByteUtil.FromAnsi(content));
                StuffDocument doc = StuffDocument.Load(file);

                string[] d = StuffCurves.ReadLetterCurve(doc, "damage");
                Report(d[0] == "1200" && d[1] == "1080" && d[4] == "726", "K1 读五档伤害 a()-e()", string.Join(",", d));
                List<CurvePoint> radius = StuffCurves.ReadTable(doc, "radiusTable");
                List<CurvePoint> pdt = StuffCurves.ReadTable(doc, "projectileDamageTable");
                Report(radius.Count == 5 && radius[1].X == "47" && radius[1].Y == "0.47"
                    && pdt.Count == 2 && pdt[0].X == "22.5", "K2 读散布表与弹丸伤害表",
                    "radius=" + radius.Count + " pdt=" + pdt.Count);
                // TablesIn is expected to find exactly radiusTable and projectileDamageTable.
                Report(StuffCurves.TablesIn(doc).Count == 2, "K2 认出文件里有哪几张表", string.Join(",", StuffCurves.TablesIn(doc).ToArray()));

                // Both writers add to the same edits list, so a single Save applies the damage
                // change at indices 0 and 2 (a and c) and the radius change together.
                List<TextEdit> edits = new List<TextEdit>();
                string[] nd = StuffCurves.ReadLetterCurve(doc, "damage");
                nd[0] = "1300";
                nd[2] = "1000";
                StuffCurves.WriteLetterCurve(doc, "damage", nd, edits);
                List<CurvePoint> nr = StuffCurves.ReadTable(doc, "radiusTable");
                nr[1].Y = "0.55";
                StuffCurves.WriteTable(doc, "radiusTable", nr, edits);
                string saved = doc.Save(edits, out enc);
                // The checks confirm that the new numbers landed and that the untouched parts (the
                // comment, SpreadXYRatio and projectileDamageTable) survived.
                Report(saved.IndexOf("a(1300)", StringComparison.Ordinal) >= 0
                    && saved.IndexOf("c(1000)", StringComparison.Ordinal) >= 0
                    && saved.IndexOf("{47 0.55}", StringComparison.Ordinal) >= 0
                    && saved.IndexOf(";125mm_2a46 m5", StringComparison.Ordinal) >= 0
                    && saved.IndexOf("{SpreadXYRatio 0.5}", StringComparison.Ordinal) >= 0
                    && saved.IndexOf("{projectileDamageTable {22.5 5} {250 0}}", StringComparison.Ordinal) >= 0, "K3 只替换改动数字", "");

                // 改回原值，应当逐字节等于原文件
                StuffDocument doc2 = StuffDocument.Load(file);
                edits = new List<TextEdit>();
                string[] back = new string[] { "1200", "1080", "961", "845", "726" };
                StuffCurves.WriteLetterCurve(doc2, "damage", back, edits);
                List<CurvePoint> rr = StuffCurves.ReadTable(doc2, "radiusTable");
                rr[1].Y = "0.47";
                StuffCurves.WriteTable(doc2, "radiusTable", rr, edits);
                string backSaved = doc2.Save(edits, out enc);
                // On a mismatch, the detail is a TextDiff between the original text and doc2.Text.
                Report(backSaved == content, "K4 改回原值逐字节还原", TextDiff(content, doc2.Text));

                // 单行表增加一个点：应当原地写成单行
                StuffDocument doc3 = StuffDocument.Load(file);
                edits = new List<TextEdit>();
                List<CurvePoint> np = StuffCurves.ReadTable(doc3, "projectileDamageTable");
                CurvePoint added = new CurvePoint();
                added.X = "120";
                added.Y = "3";
                np.Add(added);
                StuffCurves.WriteTable(doc3, "projectileDamageTable", np, edits);
                string grown = doc3.Save(edits, out enc);
                // The missing "\r\n\t\t" shows that growing the table did not switch it to
                // multi-line layout.
                Report(grown.IndexOf("{projectileDamageTable {22.5 5} {250 0} {120 3}}", StringComparison.Ordinal) >= 0
                    && grown.IndexOf("\r\n\t\t", StringComparison.Ordinal) < 0, "K5 增点后仍是单行写法", "");

                // 多行表：改点、删点都要保持多行与缩进
                string multi =
                    "{from \"pattern gun\"\r\n" +
                    "\t{projectileDamageTable\r\n" +
                    "\t\t{10 500}\r\n" +
                    "\t\t{50 400}\r\n" +
                    "\t\t{100 300}\r\n" +
                    "\t}\r\n" +
                    "}\r\n";
                string file2 = Path.Combine(dir, "curve_multi");
                File.WriteAllBytes(file2, ByteUtil.FromAnsi(multi));
                StuffDocument doc4 = StuffDocument.Load(file2);
                List<CurvePoint> mp = StuffCurves.ReadTable(doc4, "projectileDamageTable");
                Report(mp.Count == 3 && mp[2].Y == "300", "K6 读多行表", "n=" + mp.Count);
                edits = new List<TextEdit>();
                // Removing index 1 drops {50 400}. The remaining two points must keep their own
                // lines, their indentation and the closing "\t}".
                mp.RemoveAt(1);
                StuffCurves.WriteTable(doc4, "projectileDamageTable", mp, edits);
                string multiSaved = doc4.Save(edits, out enc);
                Report(multiSaved.IndexOf("{projectileDamageTable\r\n\t\t{10 500}\r\n\t\t{100 300}\r\n\t}", StringComparison.Ordinal) >= 0,
                    "K6 删点后保持多行与缩进", FirstLineOf(multiSaved, 6));
                // 曲线里只有 a、c 两档：缺的按顺序补进同一个 "damage" 里，不另起一行
                string three =
                    "{from \"pattern gun\"\r\n" +
                    "\t(\"damage\" a(900) c(500))\r\n" +
                    "}\r\n";
                string file3 = Path.Combine(dir, "curve_partial");
                File.WriteAllBytes(file3, ByteUtil.FromAnsi(three));
                StuffDocument doc5 = StuffDocument.Load(file3);
                edits = new List<TextEdit>();
                // Only a and c exist in the file. Passing 700 at index 1 must insert b(700)
                // between them inside the same parenthesised curve. The empty strings at d and e
                // are not checked here.
                StuffCurves.WriteLetterCurve(doc5, "damage", new string[] { "900", "700", "500", "", "" }, edits);
                string part = doc5.Save(edits, out enc);
                Report(part.IndexOf("a(900) b(700) c(500)", StringComparison.Ordinal) >= 0, "K7 缺的字母按顺序补进去", FirstLineOf(part, 4));
            }
            catch (Exception e)
            {
                Report(false, "X 曲线读写异常", e.Message);
            }
            finally
            {
                // There is no Exists check here, but the empty catch also absorbs a folder that is
                // already gone.
                try { Directory.Delete(dir, true); } catch { }
            }
        }
    }
}
