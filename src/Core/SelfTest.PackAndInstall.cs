/*
 * Runs one long self-test that builds throwaway mod trees under a fresh temp folder and drives the
 * packager, installer, batch runners, mission writer, preflight checker, log probe and info
 * composer against them, passing each outcome to Report with a case label and a detail string. All
 * cases share that single work folder, and some reuse earlier results: the m35 package built first
 * is installed right after, the P101 install plan is read again by P111, and the P112 package is
 * inspected again by P113. An exception anywhere skips the remaining cases and is reported as one
 * failure. The finally block then tries to delete the work folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace TortaNor.Core {
    internal static partial class SelfTest {
        // ---- P64-71：`[zyb]` 收纳兜底、段头大小写、段尾标记取舍、那类路径元素过滤 ----
        // P64/P65：引用链没命中的资源按原版包的做法收进 [zyb] 兜底，而不是静默丢掉；
        // 兜底不抄本模型自己的文件，也不把同 MOD 的别台模型带走。
        // P66：INC 段头写成 {"<模型>" 时按资源名截取本模型段，大小写不敏感。
        // P67：再安装后模型本体只有一份，不重复长到别的分类目录。
        private static void CatchAllAndMarkerTests() {
            // The folder name is the temp path plus "tortanor_catch_" plus the first 8 of the 32
            // hex digits of a new GUID, so repeated runs get separate trees. Every case below
            // builds under this one folder.
            string work = Path.Combine(Path.GetTempPath(), "tortanor_catch_" + Guid.NewGuid().ToString("N").Substring(0, 8));
            try {
                // game is the packaging source root handed to ModelPackager.Build. The [zyb] names
                // checked later, such as set\stuff\gl.pattern and entity\-grp\..., are relative to
                // its resource folder.
                string game = Path.Combine(work, "Mod_C");
                string def = Path.Combine(game, @"resource\entity\-grp\m35");
                Directory.CreateDirectory(def);
                // The def names weapon m35_gun with filling "ammo m35 ap" and the extension
                // m35.mdl. These form the reference chain the packager can follow; gl.pattern, the
                // z99 model, the damage variants and the ammo folders are not named anywhere in
                // it.
                File.WriteAllText(Path.Combine(def, "m35.def"), "{entity m35\n\t{Weaponry\n\t\t{place \"gun\"\n\t\t\t{weapon \"m35_gun\" filling \"ammo m35 ap\" 1}\n\t\t}\n\t}\n\t{Extension \"m35.mdl\"}\n}\n");
                File.WriteAllText(Path.Combine(def, "m35.mdl"), "mdl");
                File.WriteAllText(Path.Combine(def, "body.ply"), "PLY");
                Directory.CreateDirectory(Path.Combine(game, @"resource\texture\common\model\m35"));
                File.WriteAllText(Path.Combine(game, @"resource\texture\common\model\m35\m35_body.dds"), "DDS");
                File.WriteAllText(Path.Combine(game, @"resource\texture\common\model\m35\0.png"), "PNG");
                Directory.CreateDirectory(Path.Combine(game, @"resource\set\stuff\gun"));
                // The gun set file inherits "pattern gun" and names bullet_view "m35_ammo", which
                // matches the name of the inventory ammo folder made below.
                File.WriteAllText(Path.Combine(game, @"resource\set\stuff\gun\m35_gun"), "{from \"pattern gun\"\n {filling \"ammo m35 ap\" 1}\n {bullet_view \"m35_ammo\"}\n}\n");
                File.WriteAllText(Path.Combine(game, @"resource\set\stuff\gl.pattern"), "{weapon_bullet\n {inventory {fsm \"smg\"}}\n}\n");
                Directory.CreateDirectory(Path.Combine(game, @"resource\set\interaction_entity"));
                // The interaction file holds a "tank1" block before the "m35" block, so the
                // packaged INC section has to be cut starting at the m35 header rather than at the
                // top of the file. The file name comes from Secrets.S and is used again to find
                // the installed copy.
                File.WriteAllText(Path.Combine(game, @"resource\set\interaction_entity", Secrets.S(Secrets.IncFileName)), "{\"tank1\"\n\t{on fire \"gun\" {delay 0.12}}\n}\n{\"m35\"\n\t{on \"add_movement_sound\" overload\n\t\t{link_sound \"engine\" \"vehicle/m35\"}\n\t}\n}\n");
                // 本机另一套模型的文件——兜底只能按引用收，不能按“同一个 MOD”整棵搬走
                Directory.CreateDirectory(Path.Combine(game, @"resource\entity\-grp\z99"));
                // z99 sits beside m35 in the same -grp folder, so it shares the source root but is
                // not referenced; P65 asserts none of its files enter [zyb].
                File.WriteAllText(Path.Combine(game, @"resource\entity\-grp\z99\z99.def"), "{entity z99}\n");
                // 损毁变体多一层目录（-grp\x\<名>）的形状
                string sub = Path.Combine(game, @"resource\entity\-grp\x\m35_x");
                string sub2 = Path.Combine(game, @"resource\entity\-grp\x\m35_xx");
                Directory.CreateDirectory(sub);
                Directory.CreateDirectory(sub2);
                File.WriteAllText(Path.Combine(sub, "m35_x.def"), "{entity m35_x}\n");
                File.WriteAllText(Path.Combine(sub, "body_x.ply"), "PLYX");
                File.WriteAllText(Path.Combine(sub2, "m35_xx.def"), "{entity m35_xx}\n");
                File.WriteAllText(Path.Combine(sub2, "body_xx.ply"), "PLYXX");
                // 弹药本体（库存目录）——原版的 entitlist 按文件夹名收进 [zyb]
                string ammo2 = Path.Combine(game, @"resource\entity\inventory\-ammo\m35_ammo");
                Directory.CreateDirectory(ammo2);
                // Each ammo folder also has the <X>\<X>.def shape, the same shape that otherwise
                // marks a separate model; P72 checks the inventory one is still packed.
                File.WriteAllText(Path.Combine(ammo2, "m35_ammo.def"), "{entity m35_ammo}\n");
                File.WriteAllText(Path.Combine(ammo2, "ammo.ply"), "AMMOPLY");
                // 弹药目录直接放在 -ammo 下的形状
                string shell = Path.Combine(game, @"resource\entity\-ammo\m35_shell");
                Directory.CreateDirectory(shell);
                File.WriteAllText(Path.Combine(shell, "m35_shell.def"), "{entity m35_shell}\n");
                File.WriteAllText(Path.Combine(shell, "shell.ply"), "SHELLPLY");

                // ModelEntry is filled by hand the way a scan would fill it: Relative "-grp\m35"
                // under Category "-grp", Folder as the model directory and DefPath as its def.
                // Build uses these together with the source root to tell the model's own files
                // from what goes into [zyb].
                ModelEntry entry = new ModelEntry();
                entry.Name = "m35"; entry.Relative = @"-grp\m35"; entry.Category = "-grp";
                entry.Folder = def;
                entry.DefPath = Path.Combine(def, "m35.def");
                ModelPackResult info;
                // Build returns the package and fills info through the out parameter; info is not
                // read afterwards.
                QuanoliaPackage pkg = ModelPackager.Build(game, entry, out info);
                // EntryNamesOf gives the [zyb] entry names as one string, so P64 and P65 are plain
                // substring searches for backslash-separated relative names. P64 needs the
                // unreferenced set\stuff\gl.pattern present; P65 needs both entity\-grp\m35\ and
                // entity\-grp\z99\ absent.
                string names = EntryNamesOf(pkg.Find(Secrets.S(Secrets.TagZyb)));
                // gl.pattern 不在任何引用链上，只能靠兜底进包
                Report(names.IndexOf(@"set\stuff\gl.pattern", StringComparison.OrdinalIgnoreCase) >= 0,
                    "P64 引用链没命中的资源按原版兜底进 [zyb]",
                    names);
                // 兜底不能把“本机任意别的 MOD 资源”带上
                Report(names.IndexOf(@"entity\-grp\m35\", StringComparison.OrdinalIgnoreCase) < 0 &&
                       names.IndexOf(@"entity\-grp\z99\", StringComparison.OrdinalIgnoreCase) < 0,
                    "P65 兜底不抄本模型自己的文件、也不把同 MOD 别台模型带走",
                    names);
                // Find yields null when the section is missing, and the null becomes "" so
                // StartsWith fails instead of throwing. ToAnsi decodes the raw bytes in the ANSI
                // code page.
                QuanoliaSection inc = pkg.Find(Secrets.S(Secrets.TagTankInc));
                string incText = inc == null ? "" : ByteUtil.ToAnsi(inc.Raw);
                // Passing requires the section text to begin at the {"m35" header, which shows the
                // "tank1" block before it was dropped. The detail shows at most 24 characters,
                // with line breaks flattened.
                Report(incText.StartsWith("{\"m35\"", StringComparison.OrdinalIgnoreCase),
                    "P66 段头写成 {\"<模型>\" 时也能截到本模型段（真实包 f14d 就是这样）",
                    incText.Length > 24 ? incText.Substring(0, 24).Replace("\r", "").Replace("\n", " ") : incText);

                // 安装：原样装回去、只有一份
                string gameDir = Path.Combine(work, "game");
                // The install tree is separate from the source tree at game, so anything found
                // under mods\Back can only have come from the package.
                Directory.CreateDirectory(Path.Combine(gameDir, "mods"));
                // This BuildTarget overload takes the game folder, mod name "Back" and model
                // folder "m35" with no group, unlike the four-argument calls later that pass "-g"
                // or "-grp". Apply then writes the package, with false as its third argument.
                InstallTarget target = PackageInstaller.BuildTarget(gameDir, "Back", "m35");
                PackageInstaller.Apply(pkg, target, false);
                string mod = Path.Combine(gameDir, @"mods\Back");
                int defCount = 0;
                // Counts every m35.def anywhere under the installed mod, ignoring case. A count of
                // 2 would mean the model body was also written into a second category folder.
                foreach (string path in Directory.GetFiles(mod, "*.def", System.IO.SearchOption.AllDirectories)) {
                    if (Path.GetFileName(path).Equals("m35.def", StringComparison.OrdinalIgnoreCase)) defCount++;
                }
                Report(defCount == 1, "P67 再安装后模型本体只有一份（不重复长到别的分类目录）", "m35.def x" + defCount);
                // The installed INC file is looked up by the same Secrets name used for the
                // source. It must contain the {"m35" header under an ordinal, case-sensitive
                // comparison.
                string incPath = Path.Combine(mod, @"resource\set\interaction_entity", Secrets.S(Secrets.IncFileName));
                Report(File.Exists(incPath) && File.ReadAllText(incPath).IndexOf("{\"m35\"", StringComparison.Ordinal) >= 0,
                    "P68 INC 段能原样装回去", incPath);
                // 损毁变体 x\<模型>_x / _xx 也要进包并装回原位
                string[] xp = Directory.Exists(mod) ? Directory.GetFiles(mod, "body_x.ply", System.IO.SearchOption.AllDirectories) : new string[0];
                string[] xxp = Directory.Exists(mod) ? Directory.GetFiles(mod, "body_xx.ply", System.IO.SearchOption.AllDirectories) : new string[0];
                // swapped is true only when each variant body appears exactly once and its path
                // contains its own variant folder name.
                bool swapped = xp.Length == 1 && xxp.Length == 1
                    && xp[0].Replace('/', '\\').IndexOf("m35_x", StringComparison.OrdinalIgnoreCase) >= 0
                    && xxp[0].Replace('/', '\\').IndexOf("m35_xx", StringComparison.OrdinalIgnoreCase) >= 0;
                Report(swapped,
                    "P71 损毁变体 x\\<模型>_x / _xx 也进包并装回原位（真实包 btr-90/e-175b 曾整批漏掉）",
                    "body_x.ply x" + xp.Length + ", body_xx.ply x" + xxp.Length);
                // 弹药实体：库存目录（-ammo\<名>）不能按「子目录里有自己的 def」一刀切掉
                string ammoPath = Path.Combine(mod, @"resource\entity\inventory\-ammo\m35_ammo\ammo.ply");
                Report(File.Exists(ammoPath),
                    "P72 弹药库存目录不被误当成“别台模型”而排除（它也是 <X>\\<X>.def 形状）",
                    ammoPath);
                // 直接放在 -ammo 下的弹药目录
                string[] shp = Directory.Exists(mod) ? Directory.GetFiles(mod, "shell.ply", System.IO.SearchOption.AllDirectories) : new string[0];
                Report(shp.Length == 1,
                    "P73 直接放成 entity\\-ammo\\<X>\\ 的弹药目录（真实包 df21c）也能兜回来",
                    shp.Length == 1 ? shp[0] : "没装回来");
                // 参数表搜索：键名与显示名都参与匹配
                Report(UI.StuffEditorControl.MatchTerm("rechargeTime", "装填时间", "char")
                       && UI.StuffEditorControl.MatchTerm("rechargeTime", "装填时间", "装填")
                       && UI.StuffEditorControl.MatchTerm("rechargeTime", "装填时间", "")
                       && !UI.StuffEditorControl.MatchTerm("rechargeTime", "装填时间", "spread")
                       && !UI.StuffEditorControl.MatchTerm(null, null, "x"),
                    "P74 参数搜索按键名与显示名匹配（空串=全部，大小写不敏感）", "");

                // ---- 输出名照字面写：选 .mow_quanolia 又压缩时不能变成 zip 套 mow_quanolia ----
                byte[] outBytes = ByteUtil.FromAnsi("name=mk\r\n[quanolia.com]\r\n");
                string outDir = Path.Combine(work, "zipout"); Directory.CreateDirectory(outDir);
                string asked = Path.Combine(outDir, "mk1.mow_quanolia");
                // With compression on and a .mow_quanolia name, Save returns the path it actually
                // wrote. The check requires a .zip extension, no file at the asked path, an entry
                // named after the asked file name, and extracted bytes equal to outBytes.
                string actual = PackageIo.Save(asked, outBytes, true);
                Report(File.Exists(actual) && string.Equals(Path.GetExtension(actual), ".zip", StringComparison.OrdinalIgnoreCase)
                    && !File.Exists(asked) && ZipStore.List(actual).Contains("mk1.mow_quanolia")
                    && ByteUtil.Equals(ZipStore.Extract(actual, "mk1.mow_quanolia"), outBytes),
                    "P75 选 .mow_quanolia 名 + 压缩：只留 zip，条目名仍是 mk1.mow_quanolia 且内容一致", Path.GetFileName(actual) + " [" + string.Join(",", ZipStore.List(actual).ToArray()) + "]");
                string asked2 = Path.Combine(outDir, "mk2.zip");
                // When mk2.zip is asked for directly with compression, the zip must exist, be
                // non-empty and hold an entry named mk2.mow_quanolia. So the entry name comes from
                // the base name plus the package extension, not from the .zip name.
                string actual2 = PackageIo.Save(asked2, outBytes, true);
                Report(File.Exists(actual2) && new FileInfo(actual2).Length > 0 && ZipStore.List(actual2).Contains("mk2.mow_quanolia"),
                    "P76 输出名直接写 .zip + 压缩：包还在（原来会被连锅删掉）", File.Exists(actual2) ? ByteUtil.DescribeBytes(new FileInfo(actual2).Length) : "文件不见了");
                string asked3 = Path.Combine(outDir, "mk3.mow_quanolia");
                // Without compression, Save must return the asked path itself, write exactly
                // outBytes.Length bytes there and leave no mk3.zip beside it.
                string actual3 = PackageIo.Save(asked3, outBytes, false);
                Report(string.Equals(actual3, asked3, StringComparison.OrdinalIgnoreCase) && File.Exists(asked3) && new FileInfo(asked3).Length == outBytes.Length
                    && !File.Exists(Path.Combine(outDir, "mk3.zip")),
                    "P77 不压缩时原样写出 .mow_quanolia，不会顺手造出 zip", actual3);

                // ---- P78-P81：批量打包 ----
                string batchDir = Path.Combine(work, "batch\\BM");
                string batchEntity = Path.Combine(batchDir, @"resource\entity");
                ModelEntry[] batchItems = new ModelEntry[3];
                string[] cats = { "-grpA", "-grpB", "-grpA" };
                string[] batchNames = { "m35", "m35", "z99" };
                for (int i = 0; i < batchItems.Length; i++) {
                    string f = Path.Combine(batchEntity, cats[i] + "\\" + batchNames[i]);
                    Directory.CreateDirectory(f);
                    File.WriteAllText(Path.Combine(f, batchNames[i] + ".def"), "{entity " + batchNames[i] + "}\r\n");
                    File.WriteAllText(Path.Combine(f, batchNames[i] + ".mdl"), "MDLBYTES");
                    batchItems[i] = new ModelEntry();
                    batchItems[i].Name = batchNames[i]; batchItems[i].Category = cats[i];
                    batchItems[i].Relative = cats[i] + "\\" + batchNames[i];
                    batchItems[i].Folder = f;
                    batchItems[i].DefPath = Path.Combine(f, batchNames[i] + ".def");
                }
                string batchOut = Path.Combine(work, "batch\\out");
                // Run takes the source root, the items, an output folder, false, a cancel delegate
                // and a progress delegate; nulls mean no cancellation and no progress reports. The
                // returned report carries Succeeded, Failed, Total and the Items list.
                ModelPackBatch.Report ok = ModelPackBatch.Run(batchDir, batchItems, batchOut, false, null, null);
                List<string> made = new List<string>();
                if (Directory.Exists(batchOut)) made.AddRange(Directory.GetFiles(batchOut));
                // Three files from two same-named models show the output names differ by more than
                // the model name. Each file must also be non-empty, and the loop stops once
                // allMade turns false.
                bool allMade = ok.Succeeded == 3 && ok.Failed == 0 && made.Count == 3;
                for (int i = 0; i < made.Count && allMade; i++) {
                    if (new FileInfo(made[i]).Length == 0) allMade = false;
                }
                Report(allMade, "P78 批量打包：三台各出一个文件，同名不同分类的不互相覆盖",
                    ok.Succeeded + "/" + ok.Total + " " + string.Join(", ", Array.ConvertAll(made.ToArray(), delegate(string s) { return Path.GetFileName(s); })));
                // 点取消：只停掉没开始的；已做完的清单要留住
                int seen = 0;
                ModelPackBatch.Report cut = ModelPackBatch.Run(batchDir, batchItems, Path.Combine(work, "batch\\out2"), false,
                    delegate() { return seen >= 1; },
                    delegate(string name, int idx, int total) { seen = idx; });
                Report(cut.Cancelled && cut.Items.Count == 1 && cut.Total == 3,
                    "P79 批量打包点取消：只停掉还没开始的，已打的留在清单里", "已做 " + cut.Items.Count + " / " + cut.Total);
                // 单台失败不该整批停住
                string blocker = Path.Combine(work, "batch\\blocker"); File.WriteAllText(blocker, "x");
                ModelPackBatch.Report bad = ModelPackBatch.Run(batchDir, batchItems, Path.Combine(blocker, "out"), false, null, null);
                Report(bad.Items.Count == 3 && bad.Failed == 3 && bad.Succeeded == 0,
                    "P80 批量打包里单台失败被记下并继续跑完其余（这里三台全写不出）", "成功 " + bad.Succeeded + " 失败 " + bad.Failed);
                // 名字里的非法字符洗掉
                Report(string.Equals(ModelPackBatch.SafeFileName("a/b\\c:d"), "a_b_c_d", StringComparison.Ordinal) && string.Equals(ModelPackBatch.SafeFileName(""), "model", StringComparison.Ordinal),
                    "P81 批量打包的输出文件名会洗掉非法字符（手工改过的目录名不至于抛异常）", ModelPackBatch.SafeFileName("a/b\\c:d"));

                // 资源包条目名前可能垫一段 NUL，直接拿来当路径会抛 “Illegal characters in path”
                byte[] nulPad = new byte[40];
                List<byte[]> e0 = new List<byte[]>();
                // Records are concatenated in this order: padded name, pair marker, data, end
                // marker, then the all-padding record closed by another end marker.
                // ReadResourcePack must return a single entry whose name has the padding removed
                // and whose data is exactly "{skill1}".
                e0.Add(ByteUtil.Concat(nulPad, ByteUtil.FromAnsi("entity\\fx\\skill\\skill1.def")));
                e0.Add(Secrets.Marker(Secrets.ResPair));
                e0.Add(ByteUtil.FromAnsi("{skill1}"));
                e0.Add(Secrets.Marker(Secrets.ResMod));
                e0.Add(nulPad);
                e0.Add(Secrets.Marker(Secrets.ResMod));
                List<QuanoliaEntry> back = QuanoliaLayout.ReadResourcePack(ByteUtil.Concat(e0.ToArray()));
                Report(back.Count == 1 && string.Equals(back[0].Name, "entity\\fx\\skill\\skill1.def", StringComparison.Ordinal) && ByteUtil.Equals(back[0].Data, ByteUtil.FromAnsi("{skill1}")),
                    "P82 资源包里名字前垫 NUL 的条目按真名取回，全 NUL 空条目丢掉", back.Count == 0 ? "两条都不见了" : back[0].Name + " x" + back.Count);
                // padTarget is filled directly rather than through BuildTarget. BaseDirectory is
                // the mod root, EntityGroup is empty and ModelFolder is "challengerii"; nothing is
                // created on disk, since only Plan is called.
                InstallTarget padTarget = new InstallTarget();
                padTarget.BaseDirectory = Path.Combine(work, "padgame\\mods\\Pad");
                padTarget.EntityGroup = ""; padTarget.ModelFolder = "challengerii";
                QuanoliaPackage padPkg = new QuanoliaPackage(); padPkg.PackageName = "challengerii"; padPkg.DisplayName = "challengerii";
                // The entries read back are written again with WriteResourcePack, so the cleaned
                // name is what Plan sees. The case passes on a planned path ending in
                // resource\entity\fx\skill\skill1.def with no warnings.
                padPkg.Sections.Add(new QuanoliaSection(Secrets.S(Secrets.TagZyb), QuanoliaLayout.WriteResourcePack(back), QuanoliaSectionKind.ResourcePack));
                InstallResult padPlan = PackageInstaller.Plan(padPkg, padTarget);
                bool landed = false;
                for (int i = 0; i < padPlan.Planned.Count; i++) {
                    if (padPlan.Planned[i].FullPath.Replace('/', '\\').EndsWith("resource\\entity\\fx\\skill\\skill1.def", StringComparison.OrdinalIgnoreCase)) landed = true;
                }
                Report(landed && padPlan.Warnings.Count == 0, "P83 这类条目能按计划落到 MOD 里，不再炸 “Illegal characters in path”",
                    padPlan.Planned.Count + " 条 / 警告 " + padPlan.Warnings.Count);
                // 名里带 .. 想逃出 MOD 目录的条目按 `..` 段丢掉，不拿规范化后的路径落盘
                List<QuanoliaEntry> evil = new List<QuanoliaEntry>();
                // The entry name starts with two ..\ segments, which would point above the mod
                // base once combined with it and normalised.
                evil.Add(new QuanoliaEntry(@"..\..\escape.def", ByteUtil.FromAnsi("{x}"), false));
                QuanoliaPackage evilPkg = new QuanoliaPackage(); evilPkg.PackageName = "evil"; evilPkg.DisplayName = "evil";
                evilPkg.Sections.Add(new QuanoliaSection(Secrets.S(Secrets.TagZyb), QuanoliaLayout.WriteResourcePack(evil), QuanoliaSectionKind.ResourcePack));
                InstallResult evilPlan = PackageInstaller.Plan(evilPkg, padTarget);
                // noEscape becomes true if any planned path does not start with the mod base, with
                // separators normalised and case ignored. The case passes only when it stays false
                // and Plan produced no entries at all.
                bool noEscape = false;
                for (int i = 0; i < evilPlan.Planned.Count; i++) {
                    if (!evilPlan.Planned[i].FullPath.Replace('/', '\\').StartsWith(Path.Combine(work, "padgame\\mods\\Pad").Replace('/', '\\'), StringComparison.OrdinalIgnoreCase)) noEscape = true;
                }
                Report(!noEscape && evilPlan.Planned.Count == 0, "P84 包里写 ..\\ 想逃出 MOD 目录的条目被丢掉（不写警告，只进日志）",
                    evilPlan.Planned.Count + " 条落盘");

                // ---- P90-P94：测试任务（mission\<槽>.mi）----
                List<TestMission.Unit> units = new List<TestMission.Unit>();
                // Id 32769 is 0x8001 in hex, the form the {Entity "t-90_mbt" 0x8001 check expects
                // in the built text.
                TestMission.Unit u1 = new TestMission.Unit(); u1.Name = "t-90_mbt"; u1.Id = 32769;
                units.Add(u1);
                // Build takes the tag name and the unit list and returns the whole mission text.
                // The checks only search for fixed fragments, so the order and spacing between
                // them are not tested.
                string five = TestMission.Build("quanolia_test", units);
                Report(five.IndexOf("{mission", StringComparison.Ordinal) >= 0
                       && five.IndexOf("{Tags \"quanolia_test\" 0x1}", StringComparison.Ordinal) >= 0
                       && five.IndexOf("{Environment \"m10/night1\"}", StringComparison.Ordinal) >= 0
                       && five.IndexOf("{reinforcements", StringComparison.Ordinal) >= 0
                       && five.IndexOf("{Fog 1}", StringComparison.Ordinal) >= 0
                       && five.IndexOf("{Entity \"t-90_mbt\" 0x8001", StringComparison.Ordinal) >= 0
                       && five.IndexOf("{Player 1}", StringComparison.Ordinal) >= 0
                       && five.IndexOf("{MID 1}", StringComparison.Ordinal) >= 0,
                    "P90 测试任务的骨架与单位块照官方 1.mi / skirmish_units 的写法", five.Length + " 字节");
                // 插第二个单位：取当前最大编号的下一档、同名不重复、读得回来
                string five2 = TestMission.InsertUnit(TestMission.InsertUnit(five, "btr-k", 2), "t-90_mbt", 1);
                int cnt = 0, at = 0;
                while (true) {
                    int q = five2.IndexOf("{Entity \"", at, StringComparison.OrdinalIgnoreCase);
                    if (q < 0) break;
                    cnt++; at = q + 9;
                }
                Report(cnt == 2 && five2.IndexOf("0x8002", StringComparison.OrdinalIgnoreCase) >= 0,
                    "P91 同名单位不重复插、新单位接着编号（插 3 次只剩 2 个 Entity）", "Entity x" + cnt);
                // ParseUnits must return units in file order with name, player and id.
                // parsed[1].Id == 0x8002 ties the parse to the numbering InsertUnit produced.
                List<TestMission.Unit> parsed = TestMission.ParseUnits(five2);
                Report(parsed.Count == 2 && parsed[0].Name == "t-90_mbt" && parsed[1].Name == "btr-k" && parsed[1].Player == 2 && parsed[1].Id == 0x8002,
                    "P92 任务文件读得回来（单位名 / 归属 / 编号都对），改天再插不会丢已有单位", parsed.Count + " 个单位");
                // 写盘：同模型二次写不重复，写进 map\1\ 槽位
                string misDir = Path.Combine(work, "tmission");
                // Write takes the folder, slot file, unit and player, reports through overwrote
                // and returns the slot path. Writing the same unit twice must return the same
                // path, keep one Entity block and report overwrote false both times, since the
                // file is either new or already a mission.
                string slot = TestMission.Write(misDir, "0.mi", "t-90_mbt", 1, out bool overwrote1);
                string slot2 = TestMission.Write(misDir, "0.mi", "t-90_mbt", 1, out bool overwrote2);
                int cnt2 = 0, at2 = 0;
                string slotText = File.ReadAllText(slot);
                while (true) { int q = slotText.IndexOf("{Entity \"", at2, StringComparison.OrdinalIgnoreCase); if (q < 0) break; cnt2++; at2 = q + 9; }
                Report(string.Equals(slot, slot2, StringComparison.OrdinalIgnoreCase) && File.Exists(slot) && cnt2 == 1 && !overwrote1 && !overwrote2
                       && slot.Replace('/', '\\').EndsWith(@"resource\map\1\0.mi", StringComparison.OrdinalIgnoreCase),
                    "P93 写盘只落在 MOD 的 map\\1\\ 下，重复插同一台不会写出两份", slot + " / Entity x" + cnt2);
                // 槽位里已有别的文件（不是本工具写的）：先备份再重写，不静默覆盖
                string other = TestMission.SlotPath(misDir, "99.mi");
                Directory.CreateDirectory(Path.GetDirectoryName(other));
                File.WriteAllText(other, "这不是任务文件");
                // The existing text has no {mission header, so Write must set overwrote9, keep the
                // old file as 99.mi.bak and then write a real mission in its place.
                TestMission.Write(misDir, "99.mi", "btr-k", 2, out bool overwrote9);
                Report(overwrote9 && File.Exists(other + ".bak") && File.ReadAllText(other).IndexOf("{mission", StringComparison.Ordinal) >= 0,
                    "P94 目标文件不是任务格式时先备份成 .bak 再重写，不静默覆盖", other + ".bak");

                // 批量安装：一次把一批包装进同一个 MOD
                string bSrc = Path.Combine(work, "bsrc");
                string bGame = Path.Combine(work, "bgame");
                string bPkg = Path.Combine(work, "bpkg"); Directory.CreateDirectory(bPkg);
                List<string> bPackages = new List<string>();
                string[] bNames = { "m35", "z99" };
                for (int i = 0; i < bNames.Length; i++) {
                    string f = Path.Combine(bSrc, @"resource\entity\-grp\" + bNames[i]);
                    Directory.CreateDirectory(f);
                    File.WriteAllText(Path.Combine(f, bNames[i] + ".def"), "{entity " + bNames[i] + "}\r\n");
                    File.WriteAllText(Path.Combine(f, bNames[i] + ".mdl"), "MDL");
                    ModelEntry be = new ModelEntry();
                    be.Name = bNames[i]; be.Relative = @"-grp\" + bNames[i]; be.Category = "-grp"; be.Folder = f; be.DefPath = Path.Combine(f, bNames[i] + ".def");
                    string bp = Path.Combine(bPkg, bNames[i] + ".mow_quanolia");
                    ModelPackager.Save(bSrc, be, bp, bNames[i], false);
                    bPackages.Add(bp);
                }
                // PackageBatch.Run takes the game folder, mod name, group, package paths, cancel
                // and progress, and installs each package into mods\BM. Both model folders must
                // then exist under resource\entity\-grp, and the first item must report a positive
                // file count.
                PackageBatch.Report bOk = PackageBatch.Run(bGame, "BM", "-grp", bPackages, null, null);
                bool bothThere = Directory.Exists(Path.Combine(bGame, @"mods\BM\resource\entity\-grp\m35"))
                                 && Directory.Exists(Path.Combine(bGame, @"mods\BM\resource\entity\-grp\z99"));
                Report(bOk.Items.Count == 2 && bOk.Succeeded == 2 && bOk.Failed == 0 && bothThere && bOk.Items[0].Files > 0,
                    "P95 批量安装：两个包裹一次装进同一个 MOD 的同一个安装目录", "成功 " + bOk.Succeeded + " 文件 " + bOk.Items[0].Files + "+" + bOk.Items[1].Files);
                int seen2 = 0;
                // The separate mod name BMC keeps this run apart from the files already in BM. The
                // cancel pattern matches the pack batch: one package installed, the rest skipped,
                // and nothing undone.
                PackageBatch.Report bCut = PackageBatch.Run(bGame, "BMC", "-grp", bPackages, delegate() { return seen2 >= 1; },
                    delegate(string name, int idx, int total) { seen2 = idx; });
                Report(bCut.Cancelled && bCut.Items.Count == 1, "P96 批量安装点取消：只停掉还没开始的包，已装的不回滚", "已装 " + bCut.Items.Count + " / " + bCut.Total);
                // The missing package sits between two real ones, so passing requires the run to
                // record its failure and still install the third. BMD again gets its own mod
                // folder.
                List<string> bMixed = new List<string>();
                bMixed.Add(bPackages[0]);
                bMixed.Add(Path.Combine(work, "不存在的包.mow_quanolia"));
                bMixed.Add(bPackages[1]);
                PackageBatch.Report bBad = PackageBatch.Run(bGame, "BMD", "-grp", bMixed, null, null);
                Report(bBad.Items.Count == 3 && bBad.Failed == 1 && bBad.Succeeded == 2,
                    "P97 批量安装里单个包裹读失败只记进清单，其余照装（不整批中断）", "成功 " + bBad.Succeeded + " 失败 " + bBad.Failed);
                // bPkg holds only the two packages Save wrote, so CollectPackages must return
                // exactly those two.
                List<string> picked = PackageBatch.CollectPackages(bPkg);
                Report(picked.Count == 2, "P98 批量安装选目录时只认包裹扩展名，别的文件不碰", picked.Count + " 个");

                // ---- P99/P100：软件信息 ----
                string about = UI.SystemInfoForm.Compose(new Settings(new IniFile()), null, "", "", new List<GameInstall>());
                Report(about.IndexOf("Mow_tank 1.0", StringComparison.Ordinal) >= 0 && about.IndexOf("quanolia", StringComparison.Ordinal) >= 0
                       && about.IndexOf("ANSI codepage", StringComparison.Ordinal) >= 0 && about.IndexOf(AppPaths.ConfigFile, StringComparison.Ordinal) >= 0
                       && about.IndexOf("Integrity:", StringComparison.Ordinal) >= 0 && about.IndexOf(Loc.T("sysinfo.verified"), StringComparison.Ordinal) >= 0,
                    "P99 软件信息在空设置 / 没扫到游戏时也能拼出全文（版本 · 环境 · 路径 · 验证状态）", about.Length + " 字符");
                // The listed install points at a folder that is never created. Compose must still
                // print that path and the mod name, and the result must be longer than the bare
                // text above.
                List<GameInstall> gameList = new List<GameInstall>();
                GameInstall listed = new GameInstall();
                listed.Directory = Path.Combine(work, "nowhere"); listed.Source = "manual"; gameList.Add(listed);
                string detailed = UI.SystemInfoForm.Compose(new Settings(new IniFile()), null, listed.Directory, "SomeMod", gameList);
                Report(detailed.IndexOf(listed.Directory, StringComparison.Ordinal) >= 0 && detailed.IndexOf("SomeMod", StringComparison.Ordinal) >= 0 && detailed.Length > about.Length,
                    "P100 软件信息带上扫到的安装与当前 MOD，出问题贴这一段就够定位", detailed.Length + " 字符");

                // ---- P101/P102：段尾收尾标记不写进落盘文件 ----
                List<QuanoliaEntry> mtlSec = new List<QuanoliaEntry>();
                // Both entries are written as one entry-list section. Only the last, turret.mtl,
                // carries <structure> right after its closing brace, which is how an end marker
                // sits glued to the final entry.
                mtlSec.Add(new QuanoliaEntry("body.mtl", ByteUtil.FromAnsi("{material}\r\n\t{diffuse \"body\"}\r\n}"), false));
                mtlSec.Add(new QuanoliaEntry("turret.mtl", ByteUtil.FromAnsi("{material}\r\n\t{diffuse \"turret\"}\r\n}<structure>"), false));
                QuanoliaPackage mtlPkg = new QuanoliaPackage(); mtlPkg.PackageName = "m35"; mtlPkg.DisplayName = "m35";
                mtlPkg.Sections.Add(new QuanoliaSection(Secrets.S(Secrets.TagStructure), QuanoliaLayout.WriteEntryList(mtlSec, Secrets.S(Secrets.TagStructures), Secrets.S(Secrets.TypeStructure)), QuanoliaSectionKind.EntryList));
                // The four-argument BuildTarget passes "-g" as the group. Plan computes the writes
                // and ApplyPlan performs them, with false as its last argument; the expected path
                // puts the file under resource\interface\scene\structure\m35.
                InstallTarget mtlTarget = PackageInstaller.BuildTarget(Path.Combine(work, "mtlgame"), "MTL", "m35", "-g");
                InstallResult mtlPlan = PackageInstaller.Plan(mtlPkg, mtlTarget);
                PackageInstaller.ApplyPlan(mtlTarget, mtlPlan, false);
                string mtlFile = Path.Combine(work, @"mtlgame\mods\MTL\resource\interface\scene\structure\m35\turret.mtl");
                // A missing file becomes a placeholder, so the checks fail instead of throwing.
                // The detail shows the last 12 characters when the text is longer than 24.
                string mtlText = File.Exists(mtlFile) ? File.ReadAllText(mtlFile) : "<没写出来>";
                Report(mtlText.EndsWith("}") && mtlText.IndexOf("<structure>", StringComparison.Ordinal) < 0,
                    "P101 [structure] 末条的 <structure> 收尾标记不写进 .mtl（真实包 btr-90 会让游戏启动就崩）", mtlText.Length > 24 ? mtlText.Substring(mtlText.Length - 12).Replace("\r", "").Replace("\n", "|") : mtlText);
                // 末行是别的 <xxx> 标记：静默剥掉
                List<QuanoliaEntry> oddSec = new List<QuanoliaEntry>();
                // The unknown marker <weird_tag> follows a closing brace and a line break. The
                // installed odd_gun must end with } after trimming, lack the marker and leave the
                // plan without warnings.
                oddSec.Add(new QuanoliaEntry("odd_gun", ByteUtil.FromAnsi("{from \"pattern gun\"}\r\n}\r\n<weird_tag>"), false));
                QuanoliaPackage oddPkg = new QuanoliaPackage(); oddPkg.PackageName = "m35"; oddPkg.DisplayName = "m35";
                oddPkg.Sections.Add(new QuanoliaSection(Secrets.S(Secrets.TagGun), QuanoliaLayout.WriteEntryList(oddSec, Secrets.S(Secrets.TagGuns), Secrets.S(Secrets.TypeGun)), QuanoliaSectionKind.EntryList));
                InstallTarget oddTarget = PackageInstaller.BuildTarget(Path.Combine(work, "oddgame"), "ODD", "m35", "-g");
                InstallResult oddPlan = PackageInstaller.Plan(oddPkg, oddTarget);
                PackageInstaller.ApplyPlan(oddTarget, oddPlan, false);
                string oddFile = Path.Combine(work, @"oddgame\mods\ODD\resource\set\stuff\odd_gun");
                string oddText = File.Exists(oddFile) ? File.ReadAllText(oddFile) : "<没写出来>";
                Report(oddText.TrimEnd().EndsWith("}") && oddText.IndexOf("<weird_tag>", StringComparison.Ordinal) < 0 && oddPlan.Warnings.Count == 0,
                    "P102 末行是未知 <xxx> 标记时静默剥掉，不交出一个开不了局的 MOD（也不再列警告）", oddText.Replace("\r", "").Replace("\n", "|") + " / 警告 " + oddPlan.Warnings.Count);

                // ---- P103-P111：装完体检（include / mod.info / 末行标记）----
                string pfGame = Path.Combine(work, "pfgame");
                string pfMod = Path.Combine(pfGame, @"mods\pfmod");
                string pfSet = Path.Combine(pfMod, @"resource\set\stuff");
                Directory.CreateDirectory(pfSet);
                // mod.info names "pfmod", matching the folder, so the tail of a.set is the only
                // issue to find; b.set ends cleanly.
                File.WriteAllText(Path.Combine(pfMod, "mod.info"), "mod {name \"pfmod\"}", Encoding.Default);
                File.WriteAllText(Path.Combine(pfSet, "a.set"), "{a}\r\n}\r\n<gun>", Encoding.ASCII);
                File.WriteAllText(Path.Combine(pfSet, "b.set"), "{b}\r\n}\r\n", Encoding.ASCII);
                // 备份文件 a.set.bak 同样以 `}\r\n<gun>` 结尾——只修 *.set / *.inc、不进 *.bak
                File.WriteAllText(Path.Combine(pfSet, "a.set.bak"), "{a}\r\n}\r\n<gun>", Encoding.ASCII);
                // Exactly one issue is expected: kind KindMarkerTail, marked fixable, with Detail
                // holding the marker text "<gun>".
                ModPreflight.Report pf = ModPreflight.Check(pfMod, pfGame);
                Report(pf.Issues.Count == 1 && pf.Issues[0].Kind == ModPreflight.KindMarkerTail && pf.Issues[0].Fixable && pf.Issues[0].Detail == "<gun>",
                    "P103 体检查出末行 <gun> 收尾标记，正常结尾与 .bak 备份都不误报", pf.Issues.Count + " 条 " + (pf.Issues.Count > 0 ? pf.Issues[0].Detail : ""));
                string pfText = ModPreflight.ToText(pf);
                Report(pfText.IndexOf("End of SDL", StringComparison.Ordinal) >= 0,
                    "P104 体检结果写清后果（游戏会报哪一句），不是只丢一个文件名", pfText.Replace("\r", " ").Replace(pfMod, "…"));
                // Repair returns the number of files fixed and reports backups made through out.
                // Because a.set.bak already holds the original bytes, the case expects one fix and
                // zero new backups. The .bak must be unchanged with its <gun> tail, a.set must end
                // at its closing line, and the recheck must be clean.
                int pfFixed = ModPreflight.Repair(pfMod, pf, out int pfBackups);
                string pfSetAfter = File.ReadAllText(Path.Combine(pfSet, "a.set"), Encoding.ASCII);
                string pfBakAfter = File.Exists(Path.Combine(pfSet, "a.set.bak")) ? File.ReadAllText(Path.Combine(pfSet, "a.set.bak"), Encoding.ASCII) : "<没有备份>";
                ModPreflight.Report pfAgain = ModPreflight.Check(pfMod, pfGame);
                Report(pfFixed == 1 && pfBackups == 0 && pfSetAfter == "{a}\r\n}\r\n" && pfBakAfter == "{a}\r\n}\r\n<gun>" && pfAgain.Issues.Count == 0,
                    "P105 一键修复：末行标记删掉、原始内容留 .bak、复查为零（备份文件不重复修）", pfSetAfter.Replace("\r", "").Replace("\n", "|") + " / bak " + pfBakAfter.Replace("\r", "").Replace("\n", "|") + " / 复查 " + pfAgain.Issues.Count);
                // mod.info 缺失 / 名字对不上
                string pfNew = Path.Combine(pfGame, @"mods\pfnew\resource"); Directory.CreateDirectory(pfNew);
                ModPreflight.Report pfMiss = ModPreflight.Check(Path.Combine(pfGame, @"mods\pfnew"), pfGame);
                int backupsMiss;
                int fixedMiss = ModPreflight.Repair(Path.Combine(pfGame, @"mods\pfnew"), pfMiss, out backupsMiss);
                string pfInfo = Path.Combine(pfGame, @"mods\pfnew\mod.info");
                ModPreflight.Report pfMissAfter = ModPreflight.Check(Path.Combine(pfGame, @"mods\pfnew"), pfGame);
                Report(pfMiss.Issues.Count == 1 && pfMiss.Issues[0].Kind == ModPreflight.KindNoModInfo && fixedMiss == 1 && File.Exists(pfInfo) && File.ReadAllText(pfInfo, Encoding.Default).IndexOf("pfnew", StringComparison.Ordinal) >= 0 && pfMissAfter.Issues.Count == 0,
                    "P106 缺 mod.info 时补一份并按文件夹名登记，复查不再报“未安装”那一类", File.Exists(pfInfo) ? File.ReadAllText(pfInfo, Encoding.Default).Replace("\r", " ") : "<没写>");
                // The folder MiXed declares the name "other". After Repair the file must contain
                // {name "mixed"}, the folder name in lower case, and the old content must survive
                // as mod.info.bak; Repair's return value is not checked here.
                string pfWrong = Path.Combine(pfGame, @"mods\MiXed\resource"); Directory.CreateDirectory(pfWrong);
                string pfWrongInfo = Path.Combine(pfGame, @"mods\MiXed\mod.info");
                File.WriteAllText(pfWrongInfo, "mod {name \"other\"}", Encoding.Default);
                ModPreflight.Report pfWrongRep = ModPreflight.Check(Path.Combine(pfGame, @"mods\MiXed"), pfGame);
                int backupsWrong;
                ModPreflight.Repair(Path.Combine(pfGame, @"mods\MiXed"), pfWrongRep, out backupsWrong);
                Report(pfWrongRep.Issues.Count == 1 && pfWrongRep.Issues[0].Kind == ModPreflight.KindModInfoName && File.ReadAllText(pfWrongInfo, Encoding.Default).IndexOf("{name \"mixed\"}", StringComparison.Ordinal) >= 0 && File.Exists(pfWrongInfo + ".bak"),
                    "P107 mod.info 名字与文件夹对不上时改按小写文件夹名，并留原始 .bak", File.ReadAllText(pfWrongInfo, Encoding.Default).Replace("\r", " "));
                // include 引用：资源根下的共用文件、../ 相对、绝对路径
                string pfInc = Path.Combine(pfGame, @"mods\pfinc");
                string pfIncSet = Path.Combine(pfInc, @"resource\set\interaction_entity");
                Directory.CreateDirectory(pfIncSet);
                File.WriteAllText(Path.Combine(pfInc, "mod.info"), "mod {name \"pfinc\"}", Encoding.Default);
                // pfRoot is the game's own resource tree, not the mod's, so includes that resolve
                // do so against the game resource root.
                string pfRoot = Path.Combine(pfGame, @"resource\set\interaction_entity");
                Directory.CreateDirectory(pfRoot);
                File.WriteAllText(Path.Combine(pfRoot, "generic.inc"), "{x}\r\n", Encoding.Default);
                File.WriteAllText(Path.Combine(pfRoot, "vehicle.inc"), "{x}\r\n", Encoding.Default);
                // Four include forms are used: a bare name, a ../ path relative to the set folder,
                // a path starting with / from the resource root, and construction/post.inc, which
                // exists nowhere. Only the last should be reported, as KindMissingInclude, with
                // IncludeCheckSkipped false.
                File.WriteAllText(Path.Combine(pfIncSet, "entity.set"), "(include \"generic.inc\")\r\n(include \"../interaction_entity/vehicle.inc\")\r\n(include \"/set/interaction_entity/generic.inc\")\r\n(include \"construction/post.inc\")\r\n", Encoding.Default);
                ModPreflight.Report pfInc1 = ModPreflight.Check(pfInc, pfGame);
                Report(pfInc1.Issues.Count == 1 && pfInc1.Issues[0].Kind == ModPreflight.KindMissingInclude && pfInc1.Issues[0].Detail.IndexOf("post.inc", StringComparison.Ordinal) >= 0 && !pfInc1.IncludeCheckSkipped,
                    "P108 include 认游戏资源根与 ../ 与绝对路径，只报真缺的那个文件", pfInc1.Issues.Count + " 条 " + (pfInc1.Issues.Count > 0 ? pfInc1.Issues[0].Detail : "") + " skipped=" + pfInc1.IncludeCheckSkipped);
                // 认不出游戏目录：整项 include 检查跳过
                string pfLone = Path.Combine(work, @"lone\pfmod");
                string pfLoneSet = Path.Combine(pfLone, @"resource\set\interaction_entity");
                Directory.CreateDirectory(pfLoneSet);
                File.WriteAllText(Path.Combine(pfLoneSet, "entity.set"), "(include \"generic.inc\")\r\n", Encoding.Default);
                File.WriteAllText(Path.Combine(pfLone, "mod.info"), "mod {name \"pfmod\"}", Encoding.Default);
                // With an empty game folder the include targets cannot be resolved. The report
                // must hold no issues, set IncludeCheckSkipped and still mention include in its
                // text.
                ModPreflight.Report pfLoneRep = ModPreflight.Check(pfLone, "");
                Report(pfLoneRep.Issues.Count == 0 && pfLoneRep.IncludeCheckSkipped && ModPreflight.ToText(pfLoneRep).IndexOf("include", StringComparison.Ordinal) >= 0,
                    "P109 认不出游戏目录时 include 整项跳过，并把“没查”这件事说出来", pfLoneRep.Issues.Count + " 条 skipped=" + pfLoneRep.IncludeCheckSkipped);
                // 装完体检：把漏过自检的末行标记静默修掉、留 .bak，不当成警告
                string leak = Path.Combine(work, @"leakcheck\bad.set");
                Directory.CreateDirectory(Path.GetDirectoryName(leak));
                File.WriteAllText(leak, "{x}\r\n}\r\n<gun>", Encoding.ASCII);
                // A bare InstallResult lists just this file in Written, and VerifyWritten gets
                // null as its first argument. It must repair the tail in place, count it in
                // Repaired, keep a .bak and add no warning.
                InstallResult leakResult = new InstallResult();
                leakResult.Written.Add(leak);
                ModPreflight.VerifyWritten(null, leakResult);
                string leakAfter = File.ReadAllText(leak);
                Report(leakResult.Warnings.Count == 0 && leakResult.Repaired == 1 && leakAfter.TrimEnd().EndsWith("}") && leakAfter.IndexOf("<gun>", StringComparison.Ordinal) < 0 && File.Exists(leak + ".bak"),
                    "P110 装完自查把末行标记静默修掉（留 .bak），不弹警告也不留一个开不了局的 MOD", leakResult.Repaired + " 处已修 / 警告 " + leakResult.Warnings.Count + " / 末行 " + leakAfter.Replace("\r", "").Replace("\n", "|"));
                // P101 装出来的那些 .mtl 末尾没有 <structure>：装完自查不得把它们当成残缺报出来
                bool falseAlarm = false;
                // Scans the warnings left on the P101 plan after ApplyPlan for the word the
                // post-install check uses. Any hit means a clean .mtl was flagged.
                for (int i = 0; i < mtlPlan.Warnings.Count; i++) { if (mtlPlan.Warnings[i].IndexOf("体检", StringComparison.Ordinal) >= 0) falseAlarm = true; }
                Report(!falseAlarm, "P111 正常安装不会被自查误报（P101 那个包装出来的文件本来就是干净的）", mtlPlan.Warnings.Count + " 条警告");

                // ---- P112：贴图在模型目录里时，.mtl 的裸名引用原样保留 ----
                string layGame = Path.Combine(work, "laygame");
                string layMod = Path.Combine(layGame, @"mods\LAY");
                string layDef = Path.Combine(layMod, @"resource\entity\-grp\m35");
                Directory.CreateDirectory(layDef);
                File.WriteAllText(Path.Combine(layDef, "m35.def"), "{entity m35}\r\n", Encoding.ASCII);
                File.WriteAllBytes(Path.Combine(layDef, "body_am.dds"), new byte[] { 1, 2, 3, 4 });
                File.WriteAllText(Path.Combine(layDef, "body.mtl"), "{material bump\r\n\t{diffuse \"body_am\"}\r\n}\r\n", Encoding.ASCII);
                ModelEntry layEntry = new ModelEntry();
                layEntry.Name = "m35"; layEntry.Relative = @"-grp\m35"; layEntry.Category = "-grp"; layEntry.Folder = layDef;
                layEntry.DefPath = Path.Combine(layDef, "m35.def");
                // The package makes a full disk round trip: Build, save uncompressed from
                // layPkg.Build() bytes, Load (load info discarded), Parse, Plan and ApplyPlan into
                // a second mod, LAYOUT. So the assertion covers serialisation as well as install.
                QuanoliaPackage layPkg = ModelPackager.Build(layMod, layEntry, out ModelPackResult layInfo);
                string layFile = Path.Combine(layGame, "lay.mow_quanolia");
                PackageIo.Save(layFile, layPkg.Build(), false);
                InstallTarget layTarget = PackageInstaller.BuildTarget(layGame, "LAYOUT", "m35", "-grp");
                string layLoadInfo;
                InstallResult layPlan = PackageInstaller.Plan(QuanoliaPackage.Parse(PackageIo.Load(layFile, out layLoadInfo)), layTarget);
                PackageInstaller.ApplyPlan(layTarget, layPlan, false);
                string layMtl = Path.Combine(layGame, @"mods\LAYOUT\resource\entity\-grp\m35\body.mtl");
                string layDds = Path.Combine(layGame, @"mods\LAYOUT\resource\entity\-grp\m35\body_am.dds");
                string layText = File.Exists(layMtl) ? File.ReadAllText(layMtl) : "<没写出来>";
                // Passing needs the texture next to body.mtl in the installed model folder, and
                // the material text must still hold the bare {diffuse "body_am"} with no "/model/"
                // prefix.
                Report(File.Exists(layDds) && layText.IndexOf("{diffuse \"body_am\"}", StringComparison.Ordinal) >= 0 && layText.IndexOf("/model/", StringComparison.Ordinal) < 0,
                    "P112 贴图在模型目录里时，.mtl 的裸名引用原样保留（改了就会指向不存在的位置）",
                    layText.Replace("\r", "").Replace("\n", "|") + " / dds在模型目录=" + File.Exists(layDds));

                // ---- P113：[sound] 段条目名用 / 分隔 ----
                QuanoliaSection soundSec = layPkg.Find(Secrets.S(Secrets.TagSound));
                bool slashOnly = true;
                string soundNames = "";
                if (soundSec != null) {
                    for (int i = 0; i < soundSec.Entries.Count; i++) {
                        string entryName = soundSec.Entries[i].Name ?? "";
                        soundNames = soundNames + entryName + " ";
                        if (entryName.IndexOf('\\') >= 0) slashOnly = false;
                    }
                }
                Report(slashOnly, "P113 [sound] 段条目名用 / 分隔（与原版包字节一致；gun/shell/ammo 段仍是 \\）", soundNames);

                // ---- P114-P118：读游戏日志认安装与版本 ----
                string logRoot = Path.Combine(work, "gamelog");
                string as2Log = Path.Combine(logRoot, @"men of war - assault squad 2\log\game.log");
                Directory.CreateDirectory(Path.GetDirectoryName(as2Log));
                File.WriteAllText(as2Log, "\"C:\\MOW\\mowas_2.exe\" \r\nLoading profile 100200300 from file mowas.profile.100200300\r\nBuild: 2016.09.16 22:34 - 0x00C57FCA\r\nProduct: Men of War: Assault Squad 2 - v3.260.0 - standard\r\n[00:00:08] MOD 'mod_diy:0' xxx (emod.cpp, 332) @ [main_loop]\r\nRepository: 140921 resources\r\nEnd of SDL file expected (esdlreader.cpp, 140) @ [main_loop]\r\n", ByteUtil.Ansi);
                // Read must take the quoted first line as ExePath and its folder as GameDir. It
                // must read the version from the Product line, the profile id from the Loading
                // profile line and the count from Repository, list one MOD entry flagged Rejected,
                // and record at least one Exceptions entry.
                GameLogProbe.Entry as2Entry = GameLogProbe.Read(as2Log);
                bool as2Ok = as2Entry != null && as2Entry.ExePath.Equals(@"C:\MOW\mowas_2.exe", StringComparison.OrdinalIgnoreCase)
                    && as2Entry.GameDir.Equals(@"C:\MOW", StringComparison.OrdinalIgnoreCase)
                    && as2Entry.Version == "3.260.0" && as2Entry.ProfileId == "100200300" && as2Entry.Resources == "140921"
                    && as2Entry.Mods.Count == 1 && as2Entry.Mods[0].Name == "mod_diy:0" && as2Entry.Mods[0].Rejected
                    && as2Entry.Exceptions.Count >= 1;
                Report(as2Ok, "P114 game.log 解析出游戏目录 / 版本 / profile / 被拒的 MOD / 崩溃那句",
                    as2Entry != null ? as2Entry.ExePath + " v" + as2Entry.Version + " p" + as2Entry.ProfileId + " mod" + as2Entry.Mods.Count + " ex" + as2Entry.Exceptions.Count : "读不出来");

                // The first product string contains the text of both of the others, so the coldwar
                // id comes out only if the longest registered match wins. A string matching
                // nothing must give null, not a default.
                GameInfo coldWar = GameRegistry.ByProductName("Men of War: Assault Squad 2 - Cold War - v3.700.0 - standard");
                GameInfo assault2 = GameRegistry.ByProductName("Men of War: Assault Squad 2 - v3.260.0 - standard");
                GameInfo unknown = GameRegistry.ByProductName("Some Other Game - v1.0");
                GameInfo assault1 = GameRegistry.ByProductName("Men of War: Assault Squad - v1.5.1 - standard");
                Report(coldWar != null && coldWar.Id == "coldwar" && assault2 != null && assault2.Id == "as2" && unknown == null && assault1 != null && assault1.Id == "assaultsquad",
                    "P115 按 Product 认版本取最长匹配，认不出就返回空（不乱套一个版本）",
                    (coldWar == null ? "null" : coldWar.Id) + " / " + (assault2 == null ? "null" : assault2.Id) + " / " + (assault1 == null ? "null" : assault1.Id) + " / " + (unknown == null ? "null" : unknown.Id));

                string gohLog = Path.Combine(work, @"gamelog2\gates of hell\log\game.log");
                Directory.CreateDirectory(Path.GetDirectoryName(gohLog));
                // Every line carries a timestamp. The game folder must come from the module path
                // with its binaries\x64 tail dropped; the app id and mod count come from their own
                // lines, the profile id and the "goh" prefix from the profile file name, and the
                // two disable lines become Mods.
                File.WriteAllText(gohLog, "[00:00:00] Found module [steam_api64.dll] at H:\\SteamLibrary\\steamapps\\common\\Call to Arms - Gates of Hell\\binaries\\x64\\steam_api64.dll\r\n[00:00:00] Steam Application ID: 400750\r\n[00:00:00] Scanning mods in h:/steamlibrary/steamapps/common/call to arms - gates of hell/mods/\r\n[00:00:00] Found 14 available mods\r\n[00:00:02] Loading profile 10203040 from file goh.profile_v2.10203040\r\n[00:00:04] Product: CALL TO ARMS - GATES OF HELL 编辑器 - v1.065.0 - editor x64\r\n[00:00:06] Mod: applying mods\r\n[00:00:06] Mod: disable mod quanolia\r\n[00:00:06] Mod: disable mod mod_diy\r\n", ByteUtil.Ansi);
                GameLogProbe.Entry gohEntry = GameLogProbe.Read(gohLog);
                // ProfileFolder is set by hand before MatchGame, which is expected to return the
                // goh id.
                gohEntry.ProfileFolder = "gates of hell";
                GameInfo gohGame = GameLogProbe.MatchGame(gohEntry);
                bool gohOk = gohEntry != null && gohEntry.GameDir.Equals(@"H:\SteamLibrary\steamapps\common\Call to Arms - Gates of Hell", StringComparison.OrdinalIgnoreCase)
                    && gohEntry.AppId == "400750" && gohEntry.AvailableMods == 14 && gohEntry.Version == "1.065.0"
                    && gohEntry.ProfileId == "10203040" && gohEntry.ProfileFilePrefix == "goh"
                    && gohEntry.Mods.Count == 2 && gohEntry.Mods[0].Action == "disable"
                    && gohGame != null && gohGame.Id == "goh";
                Report(gohOk, "P116 新引擎日志：带时间戳的行也解析，游戏目录/appid/几个MOD/谁没启用全拿到",
                    gohEntry != null ? gohEntry.GameDir + " app" + gohEntry.AppId + " mods" + gohEntry.AvailableMods + " list" + gohEntry.Mods.Count + " → " + (gohGame == null ? "?" : gohGame.Id) : "读不出来");

                string as1Log = Path.Combine(work, @"gamelog2\men of war - assault squad\log\game.log");
                Directory.CreateDirectory(Path.GetDirectoryName(as1Log));
                // The Product line here carries encoded text, which the probe must mark as not
                // usable (ProductUsable false) while still reading version 2.05.15 from it.
                // MatchGame then has only the profile folder name to go on and must return
                // assaultsquad.
                File.WriteAllText(as1Log, "\"G:\\MOW\\Men of War Assault Squad\\mow_assault_squad_ed.exe\" \r\nProduct: <s(1)>J<s(39)> - v2.05.15 - editor\r\nRepository: 823270 resources\r\n", ByteUtil.Ansi);
                GameLogProbe.Entry as1Entry = GameLogProbe.Read(as1Log);
                as1Entry.ProfileFolder = "men of war - assault squad";
                GameInfo as1Game = GameLogProbe.MatchGame(as1Entry);
                bool as1Ok = as1Entry != null && !as1Entry.ProductUsable && as1Entry.Version == "2.05.15" && as1Entry.Resources == "823270"
                    && as1Entry.ExePath.IndexOf("mow_assault_squad_ed.exe", StringComparison.OrdinalIgnoreCase) >= 0
                    && as1Game != null && as1Game.Id == "assaultsquad";
                Report(as1Ok, "P117 旧作 Product 是键编码时不拿它认版本，退回按存档目录名认（突击小队1）",
                    as1Entry != null ? "v" + as1Entry.Version + " usable=" + as1Entry.ProductUsable + " → " + (as1Game == null ? "?" : as1Game.Id) : "读不出来");

                string cwLog = Path.Combine(work, @"gamelog2\men of war - assault squad 2 - cold war\log\game.log");
                Directory.CreateDirectory(Path.GetDirectoryName(cwLog));
                // This log gives an app id line and a Product text, and the expected id is
                // coldwar.
                File.WriteAllText(cwLog, "[00:00:00] Found module [steam_api64.dll] at G:\\SteamLibrary\\steamapps\\common\\Men of War Assault Squad 2 - Cold War\\binaries\\x64\\steam_api64.dll\r\n[00:00:00] Steam Application ID: 1135240\r\n[00:00:01] Product: Men of War - Assault Squad 2 - Cold War - v1.006.0 - standard x64\r\n", ByteUtil.Ansi);
                GameLogProbe.Entry cwEntry = GameLogProbe.Read(cwLog);
                cwEntry.ProfileFolder = "men of war - assault squad 2 - cold war";
                GameInfo cwGame = GameLogProbe.MatchGame(cwEntry);
                Report(cwEntry != null && cwEntry.AppId == "1135240" && cwGame != null && cwGame.Id == "coldwar",
                    "P118 冷战日志按 appid 优先认，不被 “Assault Squad 2” 抢走",
                    cwEntry == null ? "读不出来" : "app" + cwEntry.AppId + " → " + (cwGame == null ? "?" : cwGame.Id));

                // ---- P85：再套一层子目录的弹药目录也要按弹药收进 [zyb] ----
                string nestGame = Path.Combine(work, "nestammo");
                string nestDir = Path.Combine(nestGame, @"resource\entity\-grp\m35");
                Directory.CreateDirectory(nestDir);
                File.WriteAllText(Path.Combine(nestDir, "m35.def"), "{entity m35}\r\n");
                File.WriteAllText(Path.Combine(nestDir, "m35.mdl"), "MDLBYTES");
                string nestAmmo1 = Path.Combine(nestGame, @"resource\entity\-ammo\-shell\apcr_guider");
                Directory.CreateDirectory(nestAmmo1);
                File.WriteAllText(Path.Combine(nestAmmo1, "apcr_guider.def"), "{entity apcr_guider}\r\n");
                File.WriteAllText(Path.Combine(nestAmmo1, "apcr_guider.mdl"), "SHELLPLY");
                string nestAmmo2 = Path.Combine(nestGame, @"resource\entity\inventory\-ammo\-rifle\hgun_ammo");
                Directory.CreateDirectory(nestAmmo2);
                File.WriteAllText(Path.Combine(nestAmmo2, "hgun_ammo.def"), "{entity hgun_ammo}\r\n");
                ModelEntry nestEntry = new ModelEntry();
                nestEntry.Name = "m35"; nestEntry.Relative = @"-grp\m35"; nestEntry.Category = "-grp"; nestEntry.Folder = nestDir;
                nestEntry.DefPath = Path.Combine(nestDir, "m35.def");
                ModelPackResult nestInfo;
                QuanoliaPackage nestPkg = ModelPackager.Build(nestGame, nestEntry, out nestInfo);
                string nestNames = EntryNamesOf(nestPkg.Find(Secrets.S(Secrets.TagZyb)));
                Report(nestNames.IndexOf(@"apcr_guider.def", StringComparison.OrdinalIgnoreCase) >= 0 && nestNames.IndexOf(@"hgun_ammo.def", StringComparison.OrdinalIgnoreCase) >= 0,
                    "P85 再套一层的弹药目录（-ammo\\-shell\\<X>、inventory\\-ammo\\-rifle\\<X>）按弹药收进 [zyb]",
                    nestNames);

                // ---- P86：interface\scene\unit_icon 里的 .dds 图标进 [zyb]，.tga 仍走 [unit_icon] ----
                string nestIcon = Path.Combine(nestGame, @"resource\interface\scene\unit_icon");
                Directory.CreateDirectory(nestIcon);
                File.WriteAllBytes(Path.Combine(nestIcon, "m35_00.dds"), new byte[] { 1, 2, 3 });
                File.WriteAllBytes(Path.Combine(nestIcon, "m35_01.dds"), new byte[] { 4, 5, 6 });
                File.WriteAllBytes(Path.Combine(nestIcon, "m35_02.tga"), new byte[] { 7, 8, 9 });
                QuanoliaPackage nestPkg2 = ModelPackager.Build(nestGame, nestEntry, out ModelPackResult nestInfo2);
                string nestZyb = EntryNamesOf(nestPkg2.Find(Secrets.S(Secrets.TagZyb)));
                bool resTolerated = nestZyb.IndexOf(@"unit_icon\m35_00.dds", StringComparison.OrdinalIgnoreCase) >= 0 && nestZyb.IndexOf(@"unit_icon\m35_01.dds", StringComparison.OrdinalIgnoreCase) >= 0;
                QuanoliaSection nestIconSec = nestPkg2.Find(Secrets.S(Secrets.TagUnitIcon));
                string nestIconNames = nestIconSec == null ? "" : EntryNamesOf(nestIconSec);
                Report(resTolerated && nestIconNames.IndexOf("02", StringComparison.OrdinalIgnoreCase) >= 0 && nestZyb.IndexOf("m35_02.tga", StringComparison.OrdinalIgnoreCase) < 0,
                    "P86 .dds 图标进 [zyb]（原版对这个包就是这么存的）、.tga 仍走 [unit_icon]，不重不漏",
                    "zyb=" + nestZyb + " | unit_icon=" + nestIconNames);

                // ---- P87：entity\particle\<名>\ 的粒子实体也收进包里 ----
                string nestParticle = Path.Combine(nestGame, @"resource\entity\particle\#shell");
                Directory.CreateDirectory(nestParticle);
                File.WriteAllText(Path.Combine(nestParticle, "#shell.def"), "{entity #shell}\r\n");
                File.WriteAllText(Path.Combine(nestParticle, "shell.mdl"), "SHELLMDL");
                QuanoliaPackage nestPkg3 = ModelPackager.Build(nestGame, nestEntry, out ModelPackResult nestInfo3);
                string nestZyb3 = EntryNamesOf(nestPkg3.Find(Secrets.S(Secrets.TagZyb)));
                Report(nestZyb3.IndexOf(@"particle\#shell\#shell.def", StringComparison.OrdinalIgnoreCase) >= 0 && nestZyb3.IndexOf(@"particle\#shell\shell.mdl", StringComparison.OrdinalIgnoreCase) >= 0,
                    "P87 entity\\particle\\<X>\\ 的粒子实体按本机资料收进 [zyb]（CTA chieftain 曾整批丢 11 个文件）",
                    nestZyb3);

                // ---- P88：INC 段头大小写不一致时也能截到本模型段 ----
                string incCase = Path.Combine(work, "inccase");
                string incCaseDef = Path.Combine(incCase, @"resource\entity\-grp\m35");
                Directory.CreateDirectory(incCaseDef);
                File.WriteAllText(Path.Combine(incCaseDef, "m35.def"), "{entity m35}\r\n");
                string incCaseSet = Path.Combine(incCase, @"resource\set\interaction_entity");
                Directory.CreateDirectory(incCaseSet);
                File.WriteAllText(Path.Combine(incCaseSet, Secrets.S(Secrets.IncFileName)), "{\"tank1\"\r\n\t{on fire \"gun\"}\r\n}\r\n{\"M35\"\r\n\t{on fire \"gun\"}\r\n}\r\n");
                ModelEntry incCaseEntry = new ModelEntry();
                incCaseEntry.Name = "m35"; incCaseEntry.Relative = @"-grp\m35"; incCaseEntry.Category = "-grp"; incCaseEntry.Folder = incCaseDef;
                incCaseEntry.DefPath = Path.Combine(incCaseDef, "m35.def");
                QuanoliaPackage incCasePkg = ModelPackager.Build(incCase, incCaseEntry, out ModelPackResult incCaseInfo);
                QuanoliaSection incCaseSec = incCasePkg.Find(Secrets.S(Secrets.TagTankInc));
                string incCaseText = incCaseSec == null ? "" : ByteUtil.ToAnsi(incCaseSec.Raw);
                Report(incCaseText.IndexOf("{\"M35\"", StringComparison.Ordinal) >= 0,
                    "P88 INC 段头大小写与目录名不一致时也能截到本模型段（真实包 f-4e_w 曾整段丢）",
                    incCaseText.Length > 30 ? incCaseText.Substring(0, 30).Replace("\r", "") : incCaseText);

                // ---- P89：图标段里整条只是段尾标记的条目不落盘 ----
                string iconSlot = Path.Combine(work, "iconslot");
                string modFolder = Path.Combine(iconSlot, @"mods\IS");
                string iconDir = Path.Combine(modFolder, @"resource\interface\scene\unit_icon");
                Directory.CreateDirectory(iconDir);
                File.WriteAllBytes(Path.Combine(iconDir, "m35_03.tga"), new byte[] { 9, 9 });
                string iconDef = Path.Combine(iconSlot, @"mods\IS\resource\entity\-grp\m35");
                ModelEntry iconEntry = new ModelEntry();
                iconEntry.Name = "m35"; iconEntry.Relative = @"-grp\m35"; iconEntry.Category = "-grp"; iconEntry.Folder = iconDef;
                Directory.CreateDirectory(iconDef);
                File.WriteAllText(Path.Combine(iconDef, "m35.def"), "{entity m35}\r\n");
                iconEntry.DefPath = Path.Combine(iconDef, "m35.def");
                QuanoliaPackage iconPkg = ModelPackager.Build(modFolder, iconEntry, out ModelPackResult iconInfo);
                InstallTarget iconTarget = PackageInstaller.BuildTarget(Path.Combine(iconSlot, "game"), "IS", "m35", "-grp");
                InstallResult iconPlan = PackageInstaller.Plan(iconPkg, iconTarget);
                // planned checks the plan and iconLanded checks the disk after ApplyPlan, and both
                // must stay false.
                bool planned = false;
                for (int i = 0; i < iconPlan.Planned.Count; i++) {
                    string rel = iconPlan.Planned[i].FullPath.Replace('/', '\\');
                    if (rel.IndexOf(@"unit_icon2\", StringComparison.OrdinalIgnoreCase) >= 0) planned = true;
                }
                PackageInstaller.ApplyPlan(iconTarget, iconPlan, false);
                bool iconLanded = false;
                string iconOut = Path.Combine(iconSlot, @"game\mods\IS\resource\interface\scene\unit_icon2");
                if (Directory.Exists(iconOut) && Directory.GetFiles(iconOut).Length > 0) iconLanded = true;
                Report(!planned && !iconLanded, "P89 图标段里“整条只是段尾标记”的条目不落盘（原来会在 MOD 里凭空多出 unit_icon2\\<模型>_03.tga）",
                    "计划里有假图标=" + planned + " 落盘=" + iconLanded);

                // ---- P69：安装段里最后一条时，不把段尾 <gun> 收尾标记写进文件 ----
                // 文件尾多出标记，游戏解析时会报 “End of SDL file expected”。
                List<QuanoliaEntry> markerBase = new List<QuanoliaEntry>();
                // The only entry, gun\mk_gun, is also the last one in its section, and its data
                // ends in }<gun> with no line break before the marker.
                markerBase.Add(new QuanoliaEntry("gun\\" + "mk_gun", ByteUtil.FromAnsi("{from \"pattern gun\"}" + "\r\n}" + "<gun>"), false));
                byte[] markerStuff = QuanoliaLayout.WriteEntryList(markerBase, Secrets.S(Secrets.TagGuns), Secrets.S(Secrets.TypeGun));
                QuanoliaPackage markerPkg = new QuanoliaPackage();
                markerPkg.PackageName = "mk"; markerPkg.DisplayName = "mk";
                markerPkg.Sections.Add(new QuanoliaSection(Secrets.S(Secrets.TagGun), markerStuff, QuanoliaSectionKind.EntryList));
                string markerGame = Path.Combine(work, "game2");
                Directory.CreateDirectory(Path.Combine(markerGame, "mods"));
                // This is the three-argument BuildTarget with mod "Mark" and model "mk". Apply
                // writes straight away, and the entry lands at resource\set\stuff\gun\mk_gun.
                PackageInstaller.Apply(markerPkg, PackageInstaller.BuildTarget(markerGame, "Mark", "mk"), false);
                string markerFile = Path.Combine(work, @"game2\mods\Mark\resource\set\stuff\gun\mk_gun");
                Report(File.Exists(markerFile) && File.ReadAllText(markerFile).IndexOf("<gun>", StringComparison.Ordinal) < 0,
                    "P69 安装最后一条时去掉段尾 <gun> 收尾标记（原版落盘 440 字节，不是 445）",
                    File.Exists(markerFile) ? File.ReadAllText(markerFile).Replace("\r", "").Replace("\n", " ") : "没写出文件");
            } catch (Exception ex) {
                // An exception skips all remaining cases at once and is reported as a single
                // failed P70 entry carrying the exception message.
                Report(false, "P70 [zyb] 兜底与段尾标记测试可运行", ex.Message);
            } finally {
                // Deletion errors are swallowed, so a file that cannot be removed leaves the temp
                // tree behind without failing the run.
                try { Directory.Delete(work, true); } catch { }
            }
        }
    }
}
