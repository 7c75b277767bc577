/*
 * Runs self-test groups over temporary files: .def model write-back, game-folder detection,
 * Weaponry mount parsing and rewriting, and reinforcement injection into a mod folder. Each group
 * emits a header, builds fixture text or folders under the temp directory with a GUID fragment in
 * the name, calls the tool API, reloads or reparses the result, and sends one pass/fail line per
 * case through Report with a label and a detail string. In the D, R and E groups an exception
 * becomes a single failed line for that group, and the later cases in that group are skipped.
 * Cleanup runs in finally blocks that swallow their own errors.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;

namespace TortaNor.Core
{
    internal static partial class SelfTest
    {
        // ===================== D) 单位 .def 模型写回 =====================

        private static void DefModelTests()
        {
            // The blank Emit separates this group's output from the previous group's.
            Emit("");
            Emit("[D] 模型参数写回测试");

            // Eight hex characters of a fresh GUID give each run its own file name, and the outer
            // finally deletes this file whatever happens in D1 to D4.
            var tmp = Path.Combine(Path.GetTempPath(),
                "tortanor_def_" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".def");
            try
            {
                // The fixture mixes a leading ';' comment, parenthesised armor tuples, a shield
                // extender with {on} and args, and a Movement block with nested Locomotion,
                // FuelBag and speed blocks, so one load exercises every parser path that D1
                // checks.
                string raw =
                    "; keep this comment\r\n" +
                    "{game_entity\r\n" +
                    "\t(\"armor_heavy\" turret(1380 1220 1220 1360) body(1380 1280 1280 1320) body2(1340 1180 1180 1220) )\r\n" +
                    "\t(\"armor_mantlet\" t(1380))\r\n" +
                    "\t(\"armor_engine\" t(1220 1180 1180 1220))\r\n" +
                    "\t{extender \"shield\"\r\n" +
                    "\t\t{on}\r\n" +
                    "\t\t(\"shield\" args 1.0)\r\n" +
                    "\t}\r\n" +
                    "\t{Movement\r\n" +
                    "\t\t{MaxSpeed 21}\r\n" +
                    "\t\t{StartTime 20}\r\n" +
                    "\t\t{TurnTime 13}\r\n" +
                    "\t\t{Locomotion {TurnSpeed 30} {Acceleration 20}}\r\n" +
                    "\t\t{FuelBag {volume 5860} {rate 300}}\r\n" +
                    "\t\t{speed {Normal 10} {Slow 12}}\r\n" +
                    "\t}\r\n" +
                    "}\r\n";
                // FromAnsi turns the fixture into bytes before writing, so DefModel.Load reads the
                // same byte form it reads from real files.
                File.WriteAllBytes(tmp, ByteUtil.FromAnsi(raw));
                // The size before and after the save only goes into the D2 detail string as
                // "before->after" and is never asserted.
                long lenBefore = new FileInfo(tmp).Length;

                var d = DefModel.Load(tmp);
                // D1 queries Find with the short names turret, body and engine, which appear only
                // inside the tuples; Loco.Count >= 2 matches TurnSpeed and Acceleration, and the
                // detail prints the counts to help diagnose a failure.
                Report(d.Find("turret") != null && d.Find("body") != null && d.Find("engine") != null
                       && d.HasShield && d.ShieldOn && d.MaxSpeed != null && d.MaxSpeed.Value == "21"
                       && d.FuelVolume != null && d.Loco.Count >= 2
                       && d.ShieldArgs != null && d.ShieldArgs.Value == "1.0",
                       "D1 解析装甲/速度/Locomotion/shield args",
                       "armor=" + d.Armor.Count + " loco=" + d.Loco.Count);

                // The four edits are made on the in-memory model and written by a single Save;
                // index 0 of turret is its first value, so 1380 becomes 1500.
                d.SetArmorValue("turret", 0, "1500");
                d.SetSpeed(d.MaxSpeed, "23");
                d.SetShieldArgs("2.5");
                d.SetShield(false);
                string msg;
                bool ok = d.Save(out msg);
                // The test reloads from disk instead of reusing d, so the D2 checks see only what
                // actually reached the file.
                var d2 = DefModel.Load(tmp);
                string back = d2.Text;
                long lenAfter = new FileInfo(tmp).Length;
                // body Values[1] is the untouched 1280 from body(1380 1280 1280 1320), so this
                // check proves the neighbouring numbers and the leading comment survive the
                // rewrite.
                Report(ok && d2.Find("turret").Values[0] == "1500" && d2.MaxSpeed.Value == "23"
                       && d2.ShieldOn == false && d2.ShieldArgs != null && d2.ShieldArgs.Value == "2.5"
                       && d2.Find("body").Values[1] == "1280"
                       && back.IndexOf("keep this comment", StringComparison.Ordinal) >= 0,
                       "D2 写回数值/shield args 且保留注释/其它值",
                       msg + "  " + lenBefore + "->" + lenAfter);

                // D3：模型列表大小 = def + mdl
                string root = Path.Combine(Path.GetTempPath(),
                    "tortanor_size_" + Guid.NewGuid().ToString("N").Substring(0, 8));
                // ListModels is called on the fresh root with two empty strings, so the only model
                // under it is the m1 folder in this nested resource\entity\tank path.
                string sdir = Path.Combine(root, "resource\\entity\\tank\\m1");
                Directory.CreateDirectory(sdir);
                string sdef = Path.Combine(sdir, "m1.def");
                string smdl = Path.Combine(sdir, "m1.mdl");
                File.WriteAllBytes(sdef, ByteUtil.FromAnsi("{game_entity\r\n}\r\n"));
                // The .mdl holds 2048 zero bytes because only its length matters to the check.
                var mdl = new byte[2048];
                File.WriteAllBytes(smdl, mdl);
                try
                {
                    var list = ModelTools.ListModels(root, "", "");
                    // The .def text "{game_entity\r\n}\r\n" is 17 bytes, so want is 17 + 2048 =
                    // 2065.
                    long want = new FileInfo(sdef).Length + new FileInfo(smdl).Length;
                    // MdlPath being non-empty confirms the .mdl was paired with the .def, not just
                    // that the size happens to match.
                    Report(list.Count == 1 && list[0].MdlPath.Length > 0 && list[0].Size == want,
                           "D3 列表大小 = def + mdl",
                           "size=" + (list.Count == 1 ? list[0].Size.ToString() : "?") + " want=" + want);
                }
                finally { try { Directory.Delete(root, true); } catch { } }

                // D4：def 内 {armor {setting "名称" …}} 写法：
                //     厚度必须能读到、能写回且只改数字、外围 volumes 等保持不变。
                string fyp = Path.Combine(Path.GetTempPath(),
                    "tortanor_fort_" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".def");
                // D4 uses its own file with an inner finally, so that file is deleted even when an
                // assertion throws.
                try
                {
                    // Here the thickness sits inside {armor {setting "body" ...}} next to a
                    // volumes pattern that also contains the word body.
                    File.WriteAllBytes(fyp, ByteUtil.FromAnsi(
                        "{game_entity\r\n" +
                        "  {armor\r\n" +
                        "    {setting \"body\"\r\n" +
                        "      {thickness 150}\r\n" +
                        "      {volumes \"body*\"}\r\n" +
                        "    }\r\n" +
                        "  }\r\n" +
                        "}\r\n"));
                    var dm = DefModel.Load(fyp);
                    // Armor.Count must be exactly 1, so the volumes line must not produce a second
                    // armor entry.
                    Report(dm.Find("body") != null && dm.Find("body").Values[0] == "150" && dm.Armor.Count == 1,
                           "D4 读取 {armor {setting …}} 厚度写法", "armor=" + dm.Armor.Count);
                    dm.SetArmorValue("body", 0, "220");
                    string em;
                    // The bool from Save is ignored here; em only goes into the detail, and
                    // success is judged from the reload.
                    dm.Save(out em);
                    var dm2 = DefModel.Load(fyp);
                    string back2 = dm2.Text;
                    // The setting header and the volumes line must still appear verbatim, so only
                    // the number 150 may change, to 220.
                    Report(dm2.Find("body") != null && dm2.Find("body").Values[0] == "220"
                           && back2.IndexOf("{volumes \"body*\"}", StringComparison.Ordinal) >= 0
                           && back2.IndexOf("{setting \"body\"", StringComparison.Ordinal) >= 0,
                           "D4 厚度写回只改数字", em);
                }
                finally { try { File.Delete(fyp); } catch { } }
            }
            catch (Exception ex)
            {
                // Any exception in D1 to D4 turns into this single failure line.
                Report(false, "D def 写回异常", ex.Message);
            }
            finally
            {
                // The swallowed catch keeps a locked or missing temp file from failing the run.
                try { File.Delete(tmp); } catch { }
            }
        }

        // =============== R）版本识别（地狱之门不混进战争号令） ===============
        // 回归「地狱之门误报为战争号令」：先战争号令、再地狱之门会命中
        // 「Call to Arms」子串。锁定 GameRegistry.Detect 的判定口令。

        private static void RegistryDetectTests()
        {
            Emit("");
            Emit("[R] 版本识别（目录名 / steam appid 判定）");

            // All R cases share one temp root; DetectIn creates a separate subfolder for each
            // case.
            string root = Path.Combine(Path.GetTempPath(),
                "tortanor_reg_" + Guid.NewGuid().ToString("N").Substring(0, 8));
            try
            {
                Directory.CreateDirectory(root);

                // R1：地狱之门目录（无 PAK，靠目录名）
                var got1 = DetectIn(root, "Call to Arms - Gates of Hell", null);
                // The Gates of Hell folder name contains "Call to Arms" as a substring, so a
                // substring test for that name that runs first would wrongly return cta here.
                Report(got1 == "goh", "R1 地狱之门目录不被认成战争号令", got1);

                // R2：纯战争号令目录
                var got2 = DetectIn(root, "Call to Arms", null);
                Report(got2 == "cta", "R2 纯战争号令目录仍识别为 CTA", got2);

                // R3：地狱之门+共用的 call_to_arms_ed.exe 也不能改判
                var got3 = DetectIn(root, "Call to Arms - Gates of Hell", "call_to_arms_ed.exe");
                // The shared editor exe is present here, but the expected id stays goh.
                Report(got3 == "goh", "R3 共用 call_to_arms_ed.exe 也不改判", got3);

                // R4：steam_appid 优先于目录名
                var got4a = DetectIn(root, "Call to Arms - Gates of Hell", null, "1330600");
                var got4b = DetectIn(root, "Call to Arms", null, "466940");
                Report(got4a == "goh" && got4b == "cta",
                       "R4 steam_appid 优先于目录名", "");

                // R5：冷战版目录优先于突击小队2
                var got5 = DetectIn(root, "Men of War - Assault Squad 2 - Cold War", null);
                // The Cold War folder name begins with the full Assault Squad 2 name, so coldwar
                // must be tested before as2 or it would be reported as as2.
                var got6 = DetectIn(root, "Men of War - Assault Squad 2", null);
                Report(got5 == "coldwar" && got6 == "as2",
                       "R5 冷战仍先于突击小队2判定", "");
            }
            catch (Exception ex)
            {
                Report(false, "R 版本识别异常", ex.Message);
            }
            finally
            {
                // Deleting the shared root recursively removes every folder DetectIn created.
                try { Directory.Delete(root, true); } catch { }
            }
        }

        /// <summary>在 root 下建游戏目录并（可选）放特征文件/steam_appid，跑 Detect。</summary>
        private static string DetectIn(string root, string folder, string exe, string appid = null)
        {
            // The folder name gets "+exe" and "+appid" suffixes, for example "Call to
            // Arms+call_to_arms_ed.exe", so every combination under one root gets its own folder
            // while the name still starts with the game name.
            string dir = Path.Combine(root,
                folder + (exe == null ? "" : "+" + exe) + (string.IsNullOrEmpty(appid) ? "" : "+" + appid));
            Directory.CreateDirectory(dir);
            if (!string.IsNullOrEmpty(exe))
                File.WriteAllBytes(Path.Combine(dir, exe), ByteUtil.FromAnsi("MZ"));
            if (!string.IsNullOrEmpty(appid))
                File.WriteAllText(Path.Combine(dir, "steam_appid.txt"), appid);

            var gi = GameRegistry.Detect(dir);
            // A null result is mapped to "(null)" so the comparison fails cleanly and the report
            // detail still shows something.
            return gi != null ? gi.Id : "(null)";
        }

        // ===================== W) 武器挂载写回 =====================

        private static void WeaponMountTests()
        {
            Emit("");
            Emit("[W] 武器挂载解析/写回测试");

            // 原版风格的 Weaponry 块：方位标记与其它子块都要无损
            string text =
                "{game_entity\r\n" +
                "\t{Weaponry\r\n" +
                "\t\t{place \"gun\"\r\n" +
                "\t\t\t{type \"main\"}\r\n" +
                "\t\t\t{weapon \"88mm_kwk43\" filling \"ammo bullet88 ap\" 25}\r\n" +
                "\t\t\t{foresight \"foresight1\"}\r\n" +
                "\t\t}\r\n" +
                "\t\t{place \"mgun\"\r\n" +
                "\t\t\t{weapon \"mg42\" filling \"ammo mgun\" 100}\r\n" +
                "\t\t}\r\n" +
                "\t}\r\n" +
                "}\r\n";

            // The mgun place has no foresight block, and W1 expects Foresight to be an empty
            // string rather than null, since it reads its Length.
            var mounts = WeaponMounts.Parse(text);
            Report(mounts.Count == 2
                   && mounts[0].Weapon == "88mm_kwk43"
                   && mounts[0].Ammo == "ammo bullet88 ap"
                   && mounts[0].Count == "25"
                   && mounts[1].Place == "mgun" && mounts[1].Foresight.Length == 0,
                   "W1 解析 Weaponry 挂载",
                   "count=" + mounts.Count);

            // 原值写回须逐字节不变（无损）
            string same = WeaponMounts.Apply(text, mounts[0],
                mounts[0].Weapon, mounts[0].Ammo, mounts[0].Count);
            // Apply is given the mount's own parsed values, so any reformatting at all, even of
            // whitespace, fails this exact ordinal comparison.
            Report(string.Equals(same, text, StringComparison.Ordinal), "W2 原值写回逐字节不变",
                   same.Length + " bytes");

            // 真改三项：武器 / 炮弹 / 弹夹，其它挂载与方位标记保留
            string changed = WeaponMounts.Apply(text, mounts[0],
                "100mm_d10", "ammo bullet100 ap", "12");
            // Reparsing the changed text shows the edit landed in mount 0, while mount 1 and the
            // {type "main"} line are left as they were.
            var re = WeaponMounts.Parse(changed);
            Report(re.Count == 2 && re[0].Weapon == "100mm_d10"
                   && re[0].Ammo == "ammo bullet100 ap"
                   && re[0].Count == "12"
                   && re[1].Weapon == "mg42"
                   && changed.IndexOf("{type \"main\"}", StringComparison.Ordinal) >= 0,
                   "W3 改写武器/炮弹/弹夹且保留其它行",
                   changed.Length + " bytes");

            // 整段重建：未改时逐字节不变
            string rebuilt = WeaponMounts.ApplyAll(text, mounts);
            // ApplyAll with the unchanged parsed list must also reproduce the text byte for byte.
            Report(string.Equals(rebuilt, text, StringComparison.Ordinal), "W4 整段重建逐字节不变",
                   rebuilt.Length + " bytes");

            // These two mounts are built from scratch; gun sets Basic and no Type, and mgun sets
            // Type, gunner, charger and both Link fields, so W5 covers which blocks are omitted
            // and in what order the rest are written.
            var wanted = new List<WeaponMount>();
            var g = new WeaponMount();
            g.Place = "gun"; g.Weapon = "88mm_kwk36"; g.Ammo = "ammo bullet88 ap"; g.Count = "1";
            g.Foresight = "foresight1"; g.Basic = true;
            wanted.Add(g);
            var m = new WeaponMount();
            m.Place = "mgun"; m.Weapon = "mg34"; m.Ammo = "ammo mgun"; m.Count = "100";
            m.Type = "mgun_aa"; m.Gunner = "gunner2"; m.Charger = "gunner2";
            m.LinkBone = "mgun_rot"; m.LinkAnimation = "off";
            wanted.Add(m);

            // The arguments are the newline, then the indents for the Weaponry, place and
            // sub-block levels; the expected text fixes the order type, weapon, foresight,
            // LinkBone, LinkAnimation, basic, gunner, charger, and has no newline after the
            // closing "\t}".
            string built = WeaponMounts.BuildWeaponry(wanted, "\r\n", "\t", "\t\t", "\t\t\t");
            string expect =
                "\t{Weaponry\r\n" +
                "\t\t{place \"gun\"\r\n" +
                "\t\t\t{weapon \"88mm_kwk36\" filling \"ammo bullet88 ap\" 1}\r\n" +
                "\t\t\t{foresight \"foresight1\"}\r\n" +
                "\t\t\t{basic}\r\n" +
                "\t\t}\r\n" +
                "\t\t{place \"mgun\"\r\n" +
                "\t\t\t{type \"mgun_aa\"}\r\n" +
                "\t\t\t{weapon \"mg34\" filling \"ammo mgun\" 100}\r\n" +
                "\t\t\t{LinkBone \"mgun_rot\"}\r\n" +
                "\t\t\t{LinkAnimation \"off\"}\r\n" +
                "\t\t\t{gunner \"gunner2\"}\r\n" +
                "\t\t\t{charger \"gunner2\"}\r\n" +
                "\t\t}\r\n" +
                "\t}";
            Report(string.Equals(built, expect, StringComparison.Ordinal), "W5 按原版模板生成",
                   built.Length + " bytes");

            // 重建后再改一个挂载，确认改动落实且其它内容保留
            mounts[0].Weapon = "100mm_d10";
            mounts[0].Count = "12";
            // mounts[0] is changed in place and stays changed, so W9 and W11 below carry 100mm_d10
            // and count 12 into their copies while still applying against the original text.
            string rb = WeaponMounts.ApplyAll(text, mounts);
            var rb2 = WeaponMounts.Parse(rb);
            Report(rb2.Count == 2 && rb2[0].Weapon == "100mm_d10" && rb2[0].Count == "12"
                   && rb.StartsWith("{game_entity", StringComparison.Ordinal)
                   && rb.EndsWith("}\r\n", StringComparison.Ordinal),
                   "W6 重建保留其它内容",
                   rb.Length + " bytes");

            // 底盘无 Weaponry 时插入 game_entity，位于 Extension 之前
            string bare = "{game_entity\r\n\t{Extension \"a.mdl\"}\r\n}\r\n";
            // bare has no Weaponry block, so ApplyAll must insert one before the Extension line
            // and keep the final "}\r\n".
            string ins = WeaponMounts.ApplyAll(bare, wanted);
            Report(ins.IndexOf("{Weaponry", StringComparison.Ordinal) >= 0
                   && ins.IndexOf("{Weaponry", StringComparison.Ordinal)
                      < ins.IndexOf("{Extension", StringComparison.Ordinal)
                   && ins.EndsWith("}\r\n", StringComparison.Ordinal),
                   "W7 无 Weaponry 时插入", ins.Length + " bytes");

            // W8：方位 type 与可直接切换（basic）写回——改第二台为 type hull + basic，
            //      它两台原本都不是 basic。
            var hull = new WeaponMount();
            // hull copies mount 1's weapon, ammo and count but leaves Place unset; only Type and
            // Basic differ from the parsed mount.
            hull.Weapon = mounts[1].Weapon; hull.Ammo = mounts[1].Ammo; hull.Count = mounts[1].Count;
            hull.Type = "mgun_hull"; hull.Basic = true;
            // ApplyFields takes the original text, the parsed mount that locates the block, and
            // the new values, and here rewrites only the second place.
            string withType = WeaponMounts.ApplyFields(text, mounts[1], hull);
            var reType = WeaponMounts.Parse(withType);
            Report(reType.Count == 2 && reType[1].Type == "mgun_hull" && reType[1].Basic
                   && reType[0].Type == "main"
                   && withType.IndexOf("{type \"main\"}", StringComparison.Ordinal) >= 0,
                   "W8 方位/可直接切换写回", withType.Length + " bytes");

            // W9：清空第一台的方位（值空），另一台不动
            var blank = new WeaponMount();
            // The weapon and count copied here are the values changed earlier (100mm_d10, 12); an
            // empty Type means the type block should be removed.
            blank.Weapon = mounts[0].Weapon; blank.Ammo = mounts[0].Ammo; blank.Count = mounts[0].Count;
            blank.Type = "";
            string noType = WeaponMounts.ApplyFields(text, mounts[0], blank);
            var reNo = WeaponMounts.Parse(noType);
            // Removing {type "main"} must leave mount 1 untouched, and its weapon still reads
            // mg42.
            Report(reNo.Count == 2 && reNo[0].Type.Length == 0 && reNo[1].Weapon == "mg42"
                   && noType.IndexOf("{type \"main\"}", StringComparison.Ordinal) < 0,
                   "W9 清空方位保留其它挂载", noType.Length + " bytes");

            // W10：filled 单词 => filling 字段（机枪弹夹/默认装填那种写法）
            string filled = "{game_entity\r\n\t{Weaponry\r\n\t\t{place \"mgun\"\r\n" +
                            "\t\t\t{weapon \"nsvt\" filled}\r\n\t\t}\r\n\t}\r\n}\r\n";
            // The "filled" form has no ammo name or count, so Parse reports neither; W10 then
            // supplies both.
            var fm = WeaponMounts.Parse(filled);
            var ff = new WeaponMount();
            ff.Weapon = fm[0].Weapon; ff.Ammo = "ammo mgun"; ff.Count = "250";
            // ApplyFields must replace the bare word filled with a full filling clause carrying
            // the ammo and 250.
            string full = WeaponMounts.ApplyFields(filled, fm[0], ff);
            var fm2 = WeaponMounts.Parse(full);
            Report(fm2.Count == 1 && fm2[0].Ammo == "ammo mgun" && fm2[0].Count == "250"
                   && full.IndexOf("filled}", StringComparison.Ordinal) < 0,
                   "W10 补 filling", full.Length + " bytes");

            // W11：清空炮弹——filling 段改回 filled，别台不动
            var noAmmo = new WeaponMount();
            // Ammo is empty and Count is left at its default, so the filling clause should fall
            // back to the bare filled form.
            noAmmo.Weapon = mounts[0].Weapon; noAmmo.Ammo = "";
            string stripped = WeaponMounts.ApplyFields(text, mounts[0], noAmmo);
            var reStrip = WeaponMounts.Parse(stripped);
            // Mount 1 must keep "ammo mgun", which proves only the first place's filling was
            // rewritten.
            Report(reStrip.Count == 2 && reStrip[0].Ammo.Length == 0
                   && stripped.IndexOf("filled}", StringComparison.Ordinal) >= 0
                   && reStrip[1].Ammo == "ammo mgun",
                   "W11 清空炮弹", stripped.Length + " bytes");

            // G1：口径替换只换 filling 首段口径，其余字段原样不碰
            Report(TortaNor.UI.GunTabControl.ReplaceCaliber("125mm_rus", "125mm_RUS") == "125mm_rus"
                   && TortaNor.UI.GunTabControl.ReplaceCaliber("125mm_rus", "100mm") == "100mm"
                   && TortaNor.UI.GunTabControl.ReplaceCaliber("ammo bullet88 ap", "bullet100") == "ammo bullet100 ap"
                   && TortaNor.UI.GunTabControl.ReplaceCaliber("ammo mgun", "mgun") == "ammo mgun",
                   "G1 火炮口径只替换 filling 首段", "ok");

            // W12：增加挂载 —— 插在最后一台之后，未知子块保留；删除后逐字节还原
            string acText = "{game_entity\r\n\t{Weaponry\r\n\t\t{place \"flak\"\r\n" +
                            "\t\t\t{weapon \"128mm_kwk44_x2\" filling \"ammo bullet128 fg\" 2}\r\n" +
                            "\t\t\t{Barrels 2}\r\n" +
                            "\t\t\t{shooter \"shella_\"}\r\n" +
                            "\t\t}\r\n\t}\r\n}\r\n";
            // This fixture carries sub-blocks (Barrels, shooter) that the mount fields do not
            // model, so they must survive the add.
            var acm = WeaponMounts.Parse(acText);
            var added = new WeaponMount();
            added.Place = "gun"; added.Weapon = "88mm_kwk43"; added.Ammo = "ammo bullet88 ap"; added.Count = "1";
            // AddPlace should append the new gun place after the existing flak place, which makes
            // it index 1 on reparse.
            string acOut = WeaponMounts.AddPlace(acText, added);
            var acp = WeaponMounts.Parse(acOut);
            Report(acm.Count == 1 && acp.Count == 2 && acp[1].Place == "gun"
                   && acp[1].Weapon == "88mm_kwk43"
                   && acOut.IndexOf("{Barrels 2}", StringComparison.Ordinal) >= 0
                   && acOut.IndexOf("{shooter \"shella_\"}", StringComparison.Ordinal) >= 0,
                   "W12 增加挂载保留未知子块", acOut.Length + " bytes");
            // Removing the place that was just added must give back acText exactly, so any
            // whitespace AddPlace inserted has to be removed as well.
            string acBack = WeaponMounts.RemovePlace(acOut, acp[1]);
            Report(string.Equals(acBack, acText, StringComparison.Ordinal),
                   "W13 删除挂载逐字节还原", acBack.Length + " bytes");
        }

        // ===================== E) 增援单位注入 =====================

        private static void ReinforceTests()
        {
            Emit("");
            Emit("[E] 增援注入测试");

            // The full GUID is used here, and the whole tree, with game, mod and custom folders,
            // is deleted in the finally.
            string tmpRoot = Path.Combine(Path.GetTempPath(),
                "tortanor_rein_" + Guid.NewGuid().ToString("N"));
            try
            {
                string game = Path.Combine(tmpRoot, "game");
                string mod = Path.Combine(tmpRoot, "mod");
                // The game folder gets a resource directory because the vanilla data is supplied
                // as gamelogic.pak inside it.
                Directory.CreateDirectory(Path.Combine(game, "resource"));
                Directory.CreateDirectory(mod);

                // 放一个原版 vehicles.set（含开头注释） => 检查「先抽后改、字节保留」
                string vOrig = ";vanilla\r\n(define \"v\" ...)\r\n(include \"vehicles_rus.set\")\r\n";
                byte[] origBytes = Encoding.ASCII.GetBytes(vOrig);
                // The pak is created holding a single vehicles.set entry with the vanilla text,
                // including its leading ';vanilla' comment.
                ZipStore.CreateFromFile(
                    Path.Combine(game, "resource", "gamelogic.pak"),
                    "set/multiplayer/units/vehicles.set", origBytes);

                var opt = new ReinforceOptions();
                opt.UnitId = "t90_test";
                opt.Side = "rus"; opt.Category = "heavy"; opt.Button = "v4";
                opt.Level = 5; opt.Cost = 800;

                // E1 only checks fragments of the entry text; sc(40.00) is expected even though
                // none of these options sets it.
                string entry = ReinforcementInjector.BuildEntry(opt);
                Report(entry.Contains("t(all heavy)") && entry.Contains("s(rus)")
                       && entry.Contains("b(v4)") && entry.Contains("sc(40.00)")
                       && entry.Contains("{level 5}") && entry.Contains("{cost 800}"),
                       "E1 条目格式", entry);

                string msg;
                // The first injection gets the mod folder and the game folder, so vehicles.set has
                // to come from the pak.
                bool ok = ReinforcementInjector.Inject(mod, game, opt, out msg);
                Report(ok, "E2 首次注入", msg);

                string vp = ReinforcementInjector.VehiclesPath(mod);
                string vNow = File.ReadAllText(vp, Encoding.ASCII);
                // The mod's vehicles.set must gain an include for quanolia_units.set.
                Report(vNow.IndexOf("(include \"quanolia_units.set\")", StringComparison.Ordinal) >= 0,
                       "E3 挂载 include", "");
                // StartsWith proves the vanilla text sits unchanged at the front, with the include
                // placed after it.
                Report(vNow.StartsWith(vOrig, StringComparison.Ordinal), "E4 原版字节保留", "");

                // 重复注入：换阵营 => 不重复 include
                opt.Side = "ger";
                // Same UnitId with a different side: ListInjected must still report one unit, and
                // the include name must appear only once.
                ok = ReinforcementInjector.Inject(mod, game, opt, out msg);
                vNow = File.ReadAllText(vp, Encoding.ASCII);
                int n = CountOf(vNow, "quanolia_units.set");
                Report(ok && ReinforcementInjector.ListInjected(mod).Count == 1 && n == 1,
                       "E5 重复注入不重复",
                       msg + " marks=" + n);

                // 移除
                ok = ReinforcementInjector.Remove(mod, opt.UnitId, out msg);
                // After Remove, the file at UnitsPath must no longer exist.
                Report(ok && !File.Exists(ReinforcementInjector.UnitsPath(mod)),
                       "E6 移除条目文件", msg);
                Report(File.ReadAllText(vp, Encoding.ASCII).IndexOf(
                        "quanolia_units.set", StringComparison.Ordinal) < 0,
                       "E7 摘除 include", "");

                // 模组自有 vehicles.set：注入成功且原有内容保留
                string modC = Path.Combine(tmpRoot, "custom");
                // The custom mod already has its own vehicles.set and is injected with an empty
                // game path, so no pak is read.
                string vpC = ReinforcementInjector.VehiclesPath(modC);
                ByteUtil.EnsureParentDirectory(vpC);
                File.WriteAllText(vpC, ";custom\r\n", Encoding.ASCII);
                opt.UnitId = "custom_tank";
                ok = ReinforcementInjector.Inject(modC, "", opt, out msg);
                string vCont = File.ReadAllText(vpC, Encoding.ASCII);
                // The custom file's ';custom' line must stay at the start after the injection adds
                // to it.
                Report(ok && vCont.StartsWith(";custom", StringComparison.Ordinal),
                       "E8 自定义 vehicles.set 追加", msg);
            }
            catch (Exception ex)
            {
                // An exception here reports one failure for the whole E group.
                Report(false, "E 增援注入异常", ex.Message);
            }
            finally
            {
                // The Exists check and the swallowed catch keep cleanup from throwing if setup
                // never created the folder.
                try { if (Directory.Exists(tmpRoot)) Directory.Delete(tmpRoot, true); }
                catch { }
            }
        }
    }
}
