/*
 * Runs three groups of self-tests: reading a game's unitset and bot purchase table, syncing
 * exported model files into a mod, and generating icon PSDs from a template library. Each group
 * builds a throwaway tree under the temp directory and drives the production classes on it. Every
 * check goes through Report with a label and a detail string. An exception inside a group becomes
 * a single failed Report, and a finally block deletes the tree. The icon group also points
 * IconTemplate at a temporary library and restores the previous root and measurement cache when it
 * finishes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace TortaNor.Core
{
    internal static partial class SelfTest
    {
        // ---------------- 游戏内容发现：读官方 unitset，不再硬编码字段表 ----------------

        // 这个测试先把一份预制战斗结构的 unitset，再把一份结构不同的 unitset（模板带 cd/ci、
        // 条目多了 research_stage 与 squad_cost_factor）包进内置 pak 的布局里，证明
        // 增援与采购表的字段次序都取自当前装载模组的 gamelogic.pak，而不是本工具固化的。
        private static void GameUnitsetTests()
        {
            // A blank line and then a heading separate this group's Report lines from the previous
            // group's output.
            Emit("");
            Emit("[U] 官方 unitset / 机器人采购");

            // The random 8-character hex suffix keeps separate runs from sharing a folder; the
            // finally block deletes everything under root.
            string root = Path.Combine(Path.GetTempPath(), "tortanor_official_" + Guid.NewGuid().ToString("N").Substring(0, 8));
            try
            {
                string game = Path.Combine(root, "game");
                Directory.CreateDirectory(Path.Combine(game, "resource"));

                // Line endings are CRLF and the text is pure ASCII, because U5 later compares the
                // restored vehicles.set with this exact string. Template "v" takes ten parameters:
                // c, sc, t, s, g, b, cw, cp, n1 and n2, where t(%t %s) supplies both t and s. The
                // three entries use sides rus, rus and ger, so two sides are expected.
                string model =
                    "(define \"generic_v\"\r\n" +
                    "    {charge %c}\r\n" +
                    "    {score %sc}\r\n" +
                    "    {tags \"%t\"}\r\n" +
                    "    {group \"%g\"}\r\n" +
                    "    {button \"%b\"}\r\n" +
                    "    {cw %cw}\r\n" +
                    "    {cp %cp}\r\n" +
                    ")\r\n" +
                    "(define \"v\"\r\n" +
                    "    (\"generic_v\" c(%c) sc(%sc) t(%t %s) g(%g) b(%b) cw(%cw) cp(%cp))\r\n" +
                    "    {content \"* ( mp/%s/tankman:%n1 mp/%s/tankman2:%n2)\"}\r\n" +
                    ")\r\n" +
                    "{\"off_med\" (\"v\" c(0) sc(70.00) t(all medium) s(rus) g(d8) b(v3) cw(0) cp(15) n1(3) n2(1)) {level 1} {cost 1400} {fore 1.0}}\r\n" +
                    "{\"off_light\" (\"v\" c(0) sc(55.00) t(all light) s(rus) g(c2) b(v2) cw(0) cp(12) n1(3) n2(1)) {level 2} {cost 1100} {fore 1.0}}\r\n" +
                    "{\"off_heavy\" (\"v\" c(0) sc(90.00) t(all heavy) s(ger) g(e4) b(v4) cw(0) cp(18) n1(3) n2(1)) {level 3} {cost 1800} {fore 1.0}}\r\n";
                // Defines a UnitClass table with four classes and a Purchases list with two
                // phases. The first phase (Repeat 1) lists rus and ger units; the second (Repeat
                // 2) lists only rus, so PurchaseCount is expected to be 2.
                string bot = "UnitClass = {\r\n    Infantry = 1,\r\n    Vehicle = 2,\r\n    Tank = 3,\r\n    ArtilleryTank = 4,\r\n}\r\nPurchases = {\r\n    {\r\n        Repeat = 1,\r\n        Units = {\r\n            [\"rus\"] = {\r\n                {priority = 1.0, class = UnitClass.Vehicle, unit = \"gaz67\"},\r\n                {priority = 1.0, class = UnitClass.Tank, unit = \"t34\"}\r\n            },\r\n            [\"ger\"] = {\r\n                {priority = 1.0, class = UnitClass.Tank, unit = \"pzkpfw3\"}\r\n            }\r\n        }\r\n    },\r\n    {\r\n        Repeat = 2,\r\n        Units = {\r\n            [\"rus\"] = {\r\n                {priority = 1.0, class = UnitClass.Tank, unit = \"kv1\"}\r\n            }\r\n        }\r\n    }\r\n}\r\n";

                // The keys are paths inside the pak. WriteTestZip packs them into
                // resource/gamelogic.pak under the game folder, which is the folder later passed
                // to GameUnitset.Load.
                Dictionary<string, byte[]> entries = new Dictionary<string, byte[]>();
                entries.Add("set/multiplayer/units/vehicles.set", ByteUtil.FromAnsi(model));
                entries.Add("script/multiplayer/bot.data.lua", ByteUtil.FromAnsi(bot));
                WriteTestZip(Path.Combine(Path.Combine(game, "resource"), "gamelogic.pak"), entries);

                GameUnitset unitset = GameUnitset.Load(game);
                Report(unitset.Ok, "U1 读取本游戏 unitset", unitset.Error);
                // The check expects 10 parameters, matching the c/sc/t/s/g/b/cw/cp/n1/n2 list of
                // template "v", and requires cp to be one of them.
                Report(unitset.TemplateName == "v" && unitset.TemplateParams.Count == 10 && unitset.TemplateParams.Contains("cp"),
                    "U1 模板参数",
                    unitset.TemplateName + " (" + string.Join(",", unitset.TemplateParams.ToArray()) + ")");
                Report(unitset.Sides.Count == 2 && unitset.Sides.Contains("rus") && unitset.Tags.Contains("heavy") && unitset.Buttons.Contains("v4"),
                    "U1 阵营/标签/按钮",
                    "sides=" + unitset.Sides.Count + " tags=" + unitset.Tags.Count + " buttons=" + unitset.Buttons.Count);
                Report(unitset.PurchaseCount == 2 && unitset.Classes.Contains("Tank") && unitset.BotText.Length > 0,
                    "U1 机器人采购表", "phases=" + unitset.PurchaseCount + " classes=" + unitset.Classes.Count);

                // ---- 按官方模板生成条目，不能带出结构不同的别的游戏 ----
                ReinforceOptions opt = new ReinforceOptions();
                // Group and score are left unset here. The check below expects BuildEntry to
                // supply g(d9) and sc(40.00) by itself, and to copy level, cost and {fore 1.0}
                // into the entry in the template's form.
                opt.UnitId = "t90_test";
                opt.Side = "rus";
                opt.Category = "heavy";
                opt.Button = "v3";
                opt.Level = 5;
                opt.Cost = 800;
                string entry = unitset.BuildEntry(opt);
                Report(entry.Contains("\"v\"") && entry.Contains("t(all heavy)") && entry.Contains("s(rus)") && entry.Contains("g(d9)") && entry.Contains("sc(40.00)")
                    && entry.Contains("{level 5}") && entry.Contains("{cost 800}") && entry.Contains("{fore 1.0}"),
                    "U2 按官方模板生成条目", entry);
                // cd(, ci( and research_stage only appear in the differently shaped cta unitset
                // used later, so none of them may leak into an entry built from this game's
                // template.
                Report(entry.IndexOf("cd(", StringComparison.Ordinal) < 0 && entry.IndexOf("ci(", StringComparison.Ordinal) < 0 && entry.IndexOf("research_stage", StringComparison.Ordinal) < 0,
                    "U2 不混入其它版本参数", entry);

                // ---- 机器人采购表：每批都进，不动原条目 ----
                BotSpawnOptions spawn = new BotSpawnOptions();
                // Taken together, the checks expect PurchaseIndex 0 to write into every phase (two
                // occurrences with two phases), 2 to write into the second phase alone (one
                // occurrence), and 3 to be rejected as out of range.
                spawn.UnitId = "t90_test";
                spawn.Side = "rus";
                spawn.ClassName = "Tank";
                spawn.Priority = 1.0;
                spawn.PurchaseIndex = 0;
                string error;
                // Both directory arguments are the same temp game folder in every call here.
                bool applied = BotPurchaseInjector.Inject(game, game, spawn, out error);
                string modFile = BotPurchaseInjector.ModFilePath(game, unitset);
                // If injection failed or the file is absent, written stays empty, so the count
                // checks report 0 instead of throwing.
                string written = applied && File.Exists(modFile) ? File.ReadAllText(modFile, Encoding.ASCII) : "";
                Report(applied, "U3 机器人首次注入", error);
                Report(CountOf(written, "unit = \"t90_test\"") == 2, "U3 全部批次各写一次", "occurrences=" + CountOf(written, "unit = \"t90_test\""));
                // The t34 line still ending in "}" shows the original entries are kept. The
                // t90_test match with the same closing brace shows the new line follows that
                // layout.
                Report(written.IndexOf("unit = \"t34\"}", StringComparison.Ordinal) >= 0 && written.IndexOf("unit = \"t90_test\"}", StringComparison.Ordinal) >= 0,
                    "U3 原条目保留", null);
                Report(BotPurchaseInjector.IsInjected(game, game, "t90_test"), "U3 可检测已注入", null);

                // 改批次不留旧副本
                spawn.PurchaseIndex = 2;
                // Re-injecting with a different index must replace the earlier copies rather than
                // add to them, so exactly one occurrence may remain.
                applied = BotPurchaseInjector.Inject(game, game, spawn, out error);
                written = File.ReadAllText(modFile, Encoding.ASCII);
                Report(applied && CountOf(written, "unit = \"t90_test\"") == 1, "U4 改批次不重复", "occurrences=" + CountOf(written, "unit = \"t90_test\""));

                // 越界批次号应拒绝，而不是静默写进最后一批
                spawn.PurchaseIndex = 3;
                applied = BotPurchaseInjector.Inject(game, game, spawn, out error);
                Report(!applied, "U4 超出批次报错", error);

                // 摘掉后文件字节应回到官方原文
                bool removed = BotPurchaseInjector.Remove(game, game, "t90_test", out error);
                // After a complete removal the mod copy should no longer exist, and after stays
                // empty.
                string after = File.Exists(modFile) ? File.ReadAllText(modFile, Encoding.ASCII) : "";
                // diff starts as Remove's own error text, so a failed removal still reports its
                // message when no file is left behind.
                string diff = error;
                if (after.Length > 0)
                {
                    diff = "file remains " + after.Length + "/" + unitset.BotText.Length + " bytes";
                    int at = 0;
                    // Walks both strings to the first character that differs. For example, a
                    // leftover file of 600 characters against an official 580, differing at 312,
                    // reports "file remains 600/580 bytes diff@312" followed by the text near that
                    // point in each.
                    while (at < after.Length && at < unitset.BotText.Length && after[at] == unitset.BotText[at])
                    {
                        at++;
                    }
                    diff += " diff@" + at + ": [" + Nearby(after, at) + "] vs [" + Nearby(unitset.BotText, at) + "]";
                }
                // Passing needs all three: Remove returned true, the mod copy was deleted, and
                // IsInjected no longer finds the unit.
                Report(removed && !File.Exists(modFile) && !BotPurchaseInjector.IsInjected(game, game, "t90_test"), "U5 移除后删除官方副本", diff);

                // ---- 新建增援条目也跟随本游戏的参数次序 ----
                ReinforceOptions build = new ReinforceOptions();
                build.UnitId = "t90_test";
                build.Side = "rus";
                build.Category = "heavy";
                build.Button = "v3";
                build.Group = "d9";
                build.Level = 2;
                build.Cost = 400;
                // The check expects the mod's vehicles.set to reference quanolia_units.set after
                // Inject. UnitsPath is a separate file, which must be gone after Remove.
                string unitsPath = ReinforcementInjector.VehiclesPath(game);
                Report(ReinforcementInjector.Inject(game, game, build, out error) && File.Exists(unitsPath) && File.ReadAllText(unitsPath, Encoding.ASCII).IndexOf("quanolia_units.set", StringComparison.Ordinal) >= 0,
                    "U5 MOD 的 vehicles.set 挂上 include", error);
                bool unitsRemoved = ReinforcementInjector.Remove(game, "t90_test", out error);
                // The file is decoded as ASCII and compared ordinally with model, so any change to
                // a single character, including a CRLF, makes restored false.
                bool restored = File.Exists(unitsPath) && string.Equals(Encoding.ASCII.GetString(File.ReadAllBytes(unitsPath)), model, StringComparison.Ordinal);
                Report(unitsRemoved && restored && !File.Exists(ReinforcementInjector.UnitsPath(game)),
                    "U5 摘除 include 后逐字节还原", error + (restored ? "" : " vehicles.set differs from official"));

                // ---- 参数回填 ----
                build.UnitId = "t90_test";
                // The same options object is reused with different values. TryRead must parse
                // every field back from the written entry and not keep earlier values.
                build.Side = "ger";
                build.Category = "heavy";
                build.Button = "v4";
                build.Group = "e9";
                build.Level = 3;
                build.Cost = 950;
                ReinforceOptions backfill = null;
                bool filled = ReinforcementInjector.Inject(game, game, build, out error) && ReinforcementInjector.TryRead(game, "t90_test", out backfill);
                // The && chain stops on filled, so backfill is never dereferenced when Inject or
                // TryRead failed; the detail then shows error instead.
                Report(filled && backfill.Side == "ger" && backfill.Category == "heavy" && backfill.Button == "v4" && backfill.Group == "e9" && backfill.Level == 3 && backfill.Cost == 950,
                    "U8 增援参数回填", backfill == null ? error : backfill.Side + "/" + backfill.Group + "/" + backfill.Cost);

                // 机器人条目同样从采购表回填 阵营/类型/优先级/批次
                spawn.UnitId = "t90_test";
                spawn.Side = "rus";
                spawn.ClassName = "ArtilleryTank";
                // Priority is read back from text as a double, hence the 0.001 tolerance in the
                // check instead of exact equality.
                spawn.Priority = 1.5;
                spawn.PurchaseIndex = 2;
                BotSpawnOptions backfillSpawn = null;
                Report(BotPurchaseInjector.Inject(game, game, spawn, out error) && BotPurchaseInjector.TryRead(game, game, "t90_test", out backfillSpawn)
                    && backfillSpawn.Side == "rus" && backfillSpawn.ClassName == "ArtilleryTank" && Math.Abs(backfillSpawn.Priority - 1.5) < 0.001 && backfillSpawn.PurchaseIndex == 2,
                    "U8 机器人参数回填", backfillSpawn == null ? error : backfillSpawn.Side + "/" + backfillSpawn.ClassName + "/" + backfillSpawn.PurchaseIndex);
                // Both injections are removed before switching games, and their results are not
                // checked.
                ReinforcementInjector.Remove(game, "t90_test", out error);
                BotPurchaseInjector.Remove(game, game, "t90_test", out error);

                // ---- 换游戏：另一份结构不同的 unitset（静态战斗）不得写入红色战线字段 ----
                string game2 = Path.Combine(root, "cta");
                Directory.CreateDirectory(Path.Combine(game2, "resource"));
                // In this unitset the template calls generic_cd with cd and ci in place of c. Its
                // entries carry research_stage and squad_cost_factor and have no fore field.
                string cta = "(define \"v\"\r\n    (\"generic_cd\" cd(%cd) ci(%ci) sc(%sc) t(%t %s) g(%g) b(%b) cw(%cw) cp(%cp))\r\n    {content \"* ( mp/%s/tankman:%n1 mp/%s/tankman2:%n2)\"}\r\n)\r\n{\"cta_med\" (\"v\" cd(600) ci(240) sc(60.00) t(all medium) s(usa) g(cv4) b(v2) cw(0) cp(10) n1(3) n2(1)) {level 1} {cost 1200} {research_stage 2} {squad_cost_factor 1}}\r\n";
                Dictionary<string, byte[]> ctaEntries = new Dictionary<string, byte[]>();
                ctaEntries.Add("set/multiplayer/units/vehicles.set", ByteUtil.FromAnsi(cta));
                WriteTestZip(Path.Combine(Path.Combine(game2, "resource"), "gamelogic.pak"), ctaEntries);

                GameUnitset unitset2 = GameUnitset.Load(game2);
                ReinforceOptions ctaOpt = new ReinforceOptions();
                ctaOpt.UnitId = "cta_tank";
                ctaOpt.Side = "usa";
                ctaOpt.Category = "medium";
                ctaOpt.Button = "v2";
                ctaOpt.Level = 1;
                ctaOpt.Cost = 1200;
                string ctaEntry = unitset2.BuildEntry(ctaOpt);
                // The expectations are: cd(600) and ci(240) as in the sample entry,
                // {research_stage 10} although the sample has 2, {squad_cost_factor 1}, and no
                // {fore or " c(". The leading space keeps sc( from matching the c( test.
                Report(unitset2.Ok && ctaEntry.Contains("cd(600)") && ctaEntry.Contains("ci(240)") && ctaEntry.Contains("{research_stage 10}") && ctaEntry.Contains("{squad_cost_factor 1}")
                    && ctaEntry.IndexOf("{fore", StringComparison.Ordinal) < 0 && ctaEntry.IndexOf(" c(", StringComparison.Ordinal) < 0,
                    "U6 另一版本按自己的模板生成", ctaEntry);

                // ---- 没有 unitset 时明确报错，而不是退回硬编码字段 ----
                GameUnitset missing = GameUnitset.Load(Path.Combine(root, "empty"));
                Report(!missing.Ok && missing.Error.Length > 0, "U7 缺 gamelogic.pak 时明确报错", missing.Error);
            }
            catch (Exception ex)
            {
                // Any exception ends the group at that point; the checks after the throwing line
                // do not run.
                Report(false, "U 官方 unitset 异常", ex.Message);
            }
            finally
            {
                // Cleanup errors are swallowed so that a file that is still locked cannot fail the
                // test run.
                try
                {
                    if (Directory.Exists(root))
                    {
                        Directory.Delete(root, true);
                    }
                }
                catch
                {
                }
            }
        }

        // ---------------- Y2：更新模型文件 ----------------

        // Y21 / Y22：导出目录原样带着三种层级（工程/实体/武器），按 MOD 里两种叫法都试的目录下去找。
        private static void ModelSyncTests()
        {
            Emit("");
            Emit("[Y2] 更新模型文件（3dsmax 导出目录 → MOD）");

            // Same random-suffix layout as the unitset test, removed in the finally block.
            string root = Path.Combine(Path.GetTempPath(), "tortanor_sync_" + Guid.NewGuid().ToString("N").Substring(0, 8));
            try
            {
                // 导出目录里三种层级都有这个模型
                string export = Path.Combine(root, "export");
                // Paths are built with backslash literals, so this group assumes Windows path
                // separators.
                string mod = Path.Combine(root, "mods\\M");
                // The export folder holds the same model in three layouts: export/t34,
                // export/entity/t34 and export/weapon/t34, with one file in each. That gives three
                // expected sources.
                Directory.CreateDirectory(Path.Combine(export, "t34"));
                File.WriteAllText(Path.Combine(export, "t34\\body.ply"), "NEW-BODY");
                Directory.CreateDirectory(Path.Combine(export, "entity\\t34"));
                File.WriteAllText(Path.Combine(export, "entity\\t34\\t34.def"), "NEW-DEF");
                Directory.CreateDirectory(Path.Combine(export, "weapon\\t34"));
                File.WriteAllText(Path.Combine(export, "weapon\\t34\\gun.mtl"), "NEW-MTL");

                // MOD 侧：真实归档是 -tank（前缀保留）；body.ply 在游戏里已手改过、比导出的新
                string target = Path.Combine(mod, "resource\\entity\\-tank\\t34");
                Directory.CreateDirectory(target);
                File.WriteAllText(Path.Combine(target, "body.ply"), "MOD-NEWER");
                string modBody = Path.Combine(target, "body.ply");
                DateTime newer = DateTime.UtcNow;
                // The mod's body.ply is stamped five minutes ahead, so it is newer than the
                // exported copy. Only t34.def and gun.mtl should be copied, giving Copied == 2 out
                // of 3 sources.
                File.SetLastWriteTimeUtc(modBody, newer.AddMinutes(5));
                // keep.me has no counterpart in the export folder and must survive the sync
                // unchanged.
                File.WriteAllText(Path.Combine(target, "keep.me"), "KEEP");

                ModelSync.Result first = ModelSync.Run(export, mod, "-tank", "t34");
                Report(first.Found && first.Sources.Count == 3 && first.Copied == 2, "Y21 三种导出层级都能找到，只补缺/更新的",
                    "sources=" + first.Sources.Count + " copied=" + first.Copied);
                Report(File.ReadAllText(Path.Combine(target, "t34.def")) == "NEW-DEF" && File.ReadAllText(Path.Combine(target, "gun.mtl")) == "NEW-MTL",
                    "Y22 新文件按分类目录落位", target);
                Report(File.ReadAllText(Path.Combine(target, "body.ply")) == "MOD-NEWER" && File.ReadAllText(Path.Combine(target, "keep.me")) == "KEEP",
                    "Y23 MOD 里更新过的文件与无关文件都不被动", null);

                // Y24：找不到就原样返回，不当成是自己的错
                ModelSync.Result none = ModelSync.Run(export, mod, "-tank", "no_such_model");
                Report(!none.Found && none.Copied == 0, "Y24 导出目录里没有该模型时不做任何事", "");

                // Y25：导出目录不存在
                ModelSync.Result missing = ModelSync.Run(Path.Combine(root, "missing"), mod, "-tank", "t34");
                Report(!missing.Found, "Y25 导出目录不存在时安全返回", "");
            }
            catch (Exception ex)
            {
                Report(false, "Y26 更新模型文件测试可运行", ex.Message);
            }
            finally
            {
                // Deletion failures are ignored so cleanup cannot turn a passing group into a
                // failure.
                try { Directory.Delete(root, true); } catch { }
            }
        }

        // ---------------- P2：生成图标psd ----------------

        // 关键回归点：
        //   1) 112x48 有两套尺寸完全一样的图，必须让用户选，不许自己拿一张来盖；
        //   2) 尺寸读不出来就明确报“读不出”，绝不猜一个近似值顶上；
        //   3) 生成出来的文件名、目录布局逐字符对得上 MOD 资源表；
        //   4) 只在 MOD 里写，游戏目录一个字节都不产生。
        private static void IconPsdTests()
        {
            Emit("");
            Emit("[P2] 生成图标psd（模板库按实测尺寸匹配）");

            string root = Path.Combine(Path.GetTempPath(), "tortanor_psd_" + Guid.NewGuid().ToString("N").Substring(0, 8));
            // The current library root is saved before the override and restored in finally, so
            // later code sees the library it had before.
            string savedTemplateRoot = IconTemplateRootForTest();
            try
            {
                Directory.CreateDirectory(root);

                // 构造一套等同于真实模板库的目录：尺寸和成组方式按实测资产还原
                string libRoot = Path.Combine(root, "icon");
                // Four template groups are created. 104x52 has 4 files marked "0". 112x48_a and
                // 112x48_b have 4 files each, marked "5" and "6", so they share a size. 97x140 has
                // a single file marked "s".
                WriteTemplate(Path.Combine(libRoot, "104x52"), "0", 4);
                WriteTemplate(Path.Combine(libRoot, "112x48_a"), "5", 4);
                WriteTemplate(Path.Combine(libRoot, "112x48_b"), "6", 4);
                WriteTemplate(Path.Combine(libRoot, "97x140"), "s", 1);
                IconTemplate.SetRootOverride(libRoot);
                // The cache is cleared after redirecting the root, so sizes measured against the
                // previous library cannot answer for this one.
                IconTemplate.ClearMeasureCache();

                string modRoot = Path.Combine(root, "mods\\M");
                string gameDir = Path.Combine(root, "game");
                Directory.CreateDirectory(gameDir);

                // ---- 尺寸读取：三种真实格式都按各自字节序读得出 ----
                int w, h;
                // The TGA header stores width and height as 16-bit little-endian values at offsets
                // 12 and 14.
                Report(IconTemplate.ParseImageSize(TgaHeader(104, 52, 32), out w, out h) && w == 104 && h == 52,
                    "P21 TGA 头按小端宽高解析", w + "x" + h);
                // The PNG header stores width and height as 32-bit big-endian values at offsets 16
                // and 20.
                Report(IconTemplate.ParseImageSize(PngHeader(112, 140), out w, out h) && w == 112 && h == 140,
                    "P22 PNG 头按大端宽高解析", w + "x" + h);
                Report(IconTemplate.ParseImageSize(DdsHeader(144, 72), out w, out h) && w == 144 && h == 72,
                    "P23 DDS 头按小端宽高解析（height 在 width 前）", w + "x" + h);
                // The JPEG bytes carry only start markers and no frame header, so parsing must
                // return false and not guess a size.
                Report(!IconTemplate.ParseImageSize(JpegHeader(), out w, out h),
                    "P24 JPEG 头量不到尺寸就返回假，不猜", "");

                // ---- MOD 里放一张 104x52 的单位图标 → 应取 unit_icon 这一组 ----
                string iconDir = Path.Combine(modRoot, "resource\\interface\\scene\\unit_icon");
                Directory.CreateDirectory(iconDir);
                // Only a 32-byte header is written. Measuring the image needs nothing beyond the
                // width and height fields.
                File.WriteAllBytes(Path.Combine(iconDir, "t34_00.tga"), TgaHeader(104, 52, 32));
                // 同时放一张 112x48 的小图标
                string iconSmall = Path.Combine(modRoot, "resource\\interface\\scene\\unit_icon_small");
                Directory.CreateDirectory(iconSmall);
                File.WriteAllBytes(Path.Combine(iconSmall, "t34_00.tga"), TgaHeader(112, 48, 32));

                // The size comes from the mod's exported t34_00.tga (104x52). It must pick the
                // 104x52 group's four templates.
                IconTemplate.Request req = IconTemplate.Resolve(modRoot, gameDir, "as2", IconTemplate.FindRole("unit_icon"));
                Report(req.Measured && req.Width == 104 && req.Height == 52 && req.Ready && req.Files.Count == 4,
                    "P25 单位图标按 MOD 已导出的 TGA 定尺寸，取同尺寸组的 4 张模板",
                    req.Width + "x" + req.Height + " files=" + req.Files.Count + " " + req.Reason);

                IconTemplate.Request small = IconTemplate.Resolve(modRoot, gameDir, "as2", IconTemplate.FindRole("unit_icon_small"));
                // Both 112x48 groups must be listed as candidates. Ready is still expected, with
                // one group selected by default.
                Report(small.Ready && small.Groups.Count == 2, "P26 112x48 有两组同尺寸模板时列出候选让人选", "groups=" + string.Join(",", small.Groups.ToArray()));

                // 选组：换到另一组必须切换，候选里不存在的组不许选
                string first = small.Group;
                string firstFile = small.Files[0];
                // Switches to whichever of the two groups is not current. The file names differ by
                // marker (5_00.psd against 6_00.psd), so Files[0] must change as well.
                IconTemplate.SelectGroup(small, first == "112x48_a" ? "112x48_b" : "112x48_a");
                Report(small.Group != first && small.Files[0] != firstFile,
                    "P27 换组后用的确实是另一组的模板文件", small.Group);
                // 128x64 is not a candidate, so the selection must stay on a listed group.
                IconTemplate.SelectGroup(small, "128x64");
                Report(small.Group != "128x64", "P28 不许切换到没有候选的组（防手滑写错尺寸）", small.Group);

                // ---- 结构图：单张模板，按模型建目录 ----
                IconTemplate.Request structure = IconTemplate.Resolve(modRoot, gameDir, "as2", IconTemplate.FindRole("structure"));
                Report(structure.Ready && structure.Files.Count == 1 && structure.Role.PerModelDir,
                    "P29 结构图取单张模板并按模型建目录", structure.Width + "x" + structure.Height + " " + structure.Reason);

                // ---- 本机没有该尺寸的模板：报缺，不拿相近尺寸顶替 ----
                string modRoot2 = Path.Combine(root, "mods2\\M2");
                string iconDir2 = Path.Combine(modRoot2, "resource\\interface\\scene\\unit_icon");
                Directory.CreateDirectory(iconDir2);
                // A 144x72 icon matches no template group. The request must stay not ready, list
                // no files, and name 144x72 in its Reason.
                File.WriteAllBytes(Path.Combine(iconDir2, "t34_00.tga"), TgaHeader(144, 72, 32));
                IconTemplate.Request unmatched = IconTemplate.Resolve(modRoot2, gameDir, "cta", IconTemplate.FindRole("unit_icon"));
                Report(!unmatched.Ready && unmatched.Reason.Length > 0 && unmatched.Files.Count == 0 && unmatched.Reason.IndexOf("144x72", StringComparison.Ordinal) >= 0,
                    "P30 本机没有 144x72 模板时报缺，绝不拿 128x64 顶替", unmatched.Reason);

                // ---- 该游戏没有的图标类别：只说明，不生成 ----
                IconTemplate.Request portrait = IconTemplate.Resolve(modRoot, gameDir, "as2", IconTemplate.FindRole("portrait_squad"));
                Report(!portrait.Ready && portrait.Reason.Length > 0, "P31 突击小队2 没有兵员肖像，状态里说明而不生成", portrait.Reason);

                // ---- 文件名与目录布局对齐 MOD 资源表 ----
                string target = IconPsdGenerator.TargetFor(req, modRoot, "t34", 2);
                // Slashes are normalised and the comparison ignores case, so either path separator
                // passes. Index 2 must produce the two-digit name t34_02.psd.
                Report(target.Replace('/', '\\').EndsWith("resource\\interface\\scene\\unit_icon\\t34_02.psd", StringComparison.OrdinalIgnoreCase),
                    "P32 四态图标写成 <模型>_NN.psd", Path.GetFileName(target));
                string structTarget = IconPsdGenerator.TargetFor(structure, modRoot, "t34", 0);
                // For the structure role the expected name is scheme.psd inside a folder named
                // after the model.
                Report(structTarget.Replace('/', '\\').EndsWith("structure\\t34\\scheme.psd", StringComparison.OrdinalIgnoreCase),
                    "P33 结构图写成 structure\\<模型>\\scheme.psd", structTarget);

                // ---- 生成：逐字节复制，不改模板本身 ----
                IconPsdGenerator.Result result = IconPsdGenerator.Write(req, modRoot, "t34");
                Report(result.Written == 4 && result.Error.Length == 0, "P34 一套四态全部写出", result.Error);
                byte[] sourceBytes = File.ReadAllBytes(req.Files[0]);
                // Each template file begins with its group marker and index, so comparing the
                // first source with the first target also confirms the pairing.
                byte[] targetBytes = File.ReadAllBytes(result.Items[0].Target);
                Report(sourceBytes.Length == targetBytes.Length && SameBytes(sourceBytes, targetBytes),
                    "P35 复制是逐字节相同（模板内容没被改）", sourceBytes.Length + " vs " + targetBytes.Length);

                // ---- 游戏目录一个字节都不能产生 ----
                Report(Directory.GetFileSystemEntries(gameDir).Length == 0, "P36 只在 MOD 里写，游戏目录一个文件都不产生",
                    string.Join(",", Directory.GetFileSystemEntries(gameDir)));

                // ---- 重新生成：覆盖前原文件留一份 .bak ----
                File.WriteAllText(result.Items[0].Target, "USER-DRAFT");
                IconPsdGenerator.Result overwrite = IconPsdGenerator.Write(req, modRoot, "t34");
                Report(File.ReadAllText(overwrite.Items[0].Backup) == "USER-DRAFT" && File.ReadAllText(overwrite.Items[0].Target) != "USER-DRAFT",
                    "P37 覆盖前把原来的 psd 备份成 .bak（不会丢掉正在画的稿子）", overwrite.Items[0].Backup);

                // ---- 清理：只删本次生成的文件，同目录别人的文件不动 ----
                string unrelated = Path.Combine(iconDir, "other_model_00.psd");
                File.WriteAllText(unrelated, "KEEP");
                // After Cleanup the first target must again read USER-DRAFT and its .bak must be
                // gone, so the check expects the backup to be put back over the generated copy.
                // Four files must be counted as deleted, and the unrelated psd must remain.
                int deleted = IconPsdGenerator.Cleanup(overwrite, 1);
                Report(deleted == 4 && File.Exists(unrelated) && File.ReadAllText(result.Items[0].Target) == "USER-DRAFT" && !File.Exists(overwrite.Items[0].Backup),
                    "P38 等待后只删自己复制出来的 4 张，同目录别人的文件不动", "deleted=" + deleted);

                // ---- 没模板就明确失败，不写任何东西 ----
                IconPsdGenerator.Result empty = IconPsdGenerator.Write(unmatched, modRoot, "t34");
                Report(empty.Written == 0 && empty.Error.Length > 0, "P39 没匹配到模板时不写任何东西", empty.Error);

                // These further checks run inside the same try block, so any exception they throw
                // is reported as P40 and the same cleanup applies.
                RealIconSizeChecks();
                PackRoutingFromRealPackages();
                CatchAllAndMarkerTests();
            }
            catch (Exception ex)
            {
                Report(false, "P40 生成图标psd 测试可运行", ex.Message);
            }
            finally
            {
                // Restores the saved root and clears the cache so that later code does not measure
                // against the deleted temp library.
                IconTemplate.SetRootOverride(savedTemplateRoot);
                IconTemplate.ClearMeasureCache();
                try { Directory.Delete(root, true); } catch { }
            }
        }

        private static string IconTemplateRootForTest()
        {
            // Falls back to an empty string when Root throws, so the test can still start and
            // later restore that value.
            try { return IconTemplate.Root(); } catch { return ""; }
        }

        /// <summary>
        /// Each file is 64 bytes of the repeating 1..7 pattern. The first byte is the marker's
        /// first character and the second is the index digit, so every file differs from the
        /// others. For example, marker "5" with i = 2 gives 5_02.psd starting with '5' and '2'.
        /// </summary>
        private static void WriteTemplate(string dir, string marker, int count)
        {
            Directory.CreateDirectory(dir);
            for (int i = 0; i < count; i++)
            {
                byte[] bytes = new byte[64];
                for (int k = 0; k < bytes.Length; k++)
                {
                    bytes[k] = (byte)((k % 7) + 1);
                }
                bytes[0] = (byte)marker[0];
                bytes[1] = (byte)('0' + i);
                File.WriteAllBytes(Path.Combine(dir, marker + "_" + i.ToString("00") + ".psd"), bytes);
            }
        }

        /// <summary>
        /// Byte 2 = 2 sets the TGA image type to uncompressed true-colour, and byte 16 holds the
        /// pixel depth. Width and height are written as 16-bit little-endian values, so 104 becomes
        /// 0x68, 0x00, and values above 65535 lose their high bits.
        /// </summary>
        private static byte[] TgaHeader(int w, int h, int depth)
        {
            byte[] bytes = new byte[32];
            bytes[2] = 2;
            bytes[12] = (byte)(w & 0xFF);
            bytes[13] = (byte)((w >> 8) & 0xFF);
            bytes[14] = (byte)(h & 0xFF);
            bytes[15] = (byte)((h >> 8) & 0xFF);
            bytes[16] = (byte)depth;
            return bytes;
        }

        /// <summary>
        /// Only the first four signature bytes are set. Width and height go at offsets 16 and 20,
        /// where the IHDR chunk holds them after the 8-byte signature and the chunk length and
        /// type. For example, 112 is written as 00 00 00 70.
        /// </summary>
        private static byte[] PngHeader(int w, int h)
        {
            byte[] bytes = new byte[32];
            bytes[0] = 0x89; bytes[1] = 0x50; bytes[2] = 0x4E; bytes[3] = 0x47;
            bytes[16] = (byte)((w >> 24) & 0xFF);
            bytes[17] = (byte)((w >> 16) & 0xFF);
            bytes[18] = (byte)((w >> 8) & 0xFF);
            bytes[19] = (byte)(w & 0xFF);
            bytes[20] = (byte)((h >> 24) & 0xFF);
            bytes[21] = (byte)((h >> 16) & 0xFF);
            bytes[22] = (byte)((h >> 8) & 0xFF);
            bytes[23] = (byte)(h & 0xFF);
            return bytes;
        }

        /// <summary>
        /// This writes the "DDS " magic and the header size 124. The DDS header stores height at
        /// offset 12 before width at offset 16, both little-endian, which is the order P23 checks.
        /// </summary>
        private static byte[] DdsHeader(int w, int h)
        {
            byte[] bytes = new byte[32];
            bytes[0] = 0x44; bytes[1] = 0x44; bytes[2] = 0x53; bytes[3] = 0x20;
            bytes[4] = 124;
            bytes[12] = (byte)(h & 0xFF);
            bytes[13] = (byte)((h >> 8) & 0xFF);
            bytes[14] = (byte)((h >> 16) & 0xFF);
            bytes[15] = (byte)((h >> 24) & 0xFF);
            bytes[16] = (byte)(w & 0xFF);
            bytes[17] = (byte)((w >> 8) & 0xFF);
            bytes[18] = (byte)((w >> 16) & 0xFF);
            bytes[19] = (byte)((w >> 24) & 0xFF);
            return bytes;
        }

        /// <summary>
        /// Only the start-of-image and APP0 markers are set. There is no frame segment, so the
        /// bytes contain no dimensions at all.
        /// </summary>
        private static byte[] JpegHeader()
        {
            byte[] bytes = new byte[32];
            bytes[0] = 0xFF; bytes[1] = 0xD8; bytes[2] = 0xFF; bytes[3] = 0xE0;
            return bytes;
        }

        private static bool SameBytes(byte[] a, byte[] b)
        {
            // A null array or a length mismatch counts as different. Otherwise the arrays are
            // compared element by element and the first mismatch returns false.
            if (a == null || b == null || a.Length != b.Length)
            {
                return false;
            }
            for (int i = 0; i < a.Length; i++)
            {
                if (a[i] != b[i])
                {
                    return false;
                }
            }
            return true;
        }
    }
}
