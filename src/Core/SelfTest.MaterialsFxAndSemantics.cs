/*
 * Self-tests, run without UI, for four editing features: switching material blocks between bump
 * and envmap (lens) form, listing and copying Fx code and textures from game paks and a mod
 * folder, semantic edits to stuff definitions, and the MOD editor's create, save, encoding,
 * preview, rename, copy and repair steps. Each group builds its fixtures under a freshly named
 * temp path, feeds them through the library calls, and records every check as one Report call with
 * a label and a detail string. An exception ends a group with a single failed Report, and a
 * finally block deletes the temp files whether or not the checks passed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;

namespace TortaNor.Core
{
    /// <summary>
    /// 自检（非 UI）：T 材质类型切换；F Fx 特效代码与贴图；M stuff 语义操作；C MOD 编辑器。
    /// </summary>
    internal static partial class SelfTest
    {
        /// <summary>
        /// Works on in-memory strings except T6, which goes through a file on disk; bump and envmap
        /// are reused as fixed inputs, so changing those literals changes what T2, T3 and T6
        /// expect.
        /// </summary>
        private static void MtlMaterialTests()
        {
            Emit("");
            Emit("[T] 材质类型切换（改成镜片）");

            // T1 认识两种材质块，并区分开哪些能改成镜片
            string bump = "{material bump\r\n"
                + "\t{diffuse \"$/model/t-90_mbt/t-90_mbt_body_am\"}\r\n"
                + "\t{bump \"$/model/t-90_mbt/t-90_mbt_body_nm\"}\r\n"
                + "\t{specular \"$/model/t-90_mbt/t-90_mbt_body_gmm\"}\r\n"
                + "\t{color \"229 229 229 25\"}\r\n"
                + "\t{blend test}\r\n}\r\n";
            // This lens sample has a mask but no bump tag, plus an Axis block nested inside
            // diffuse, so T3 also checks that conversion leaves nested content alone.
            string envmap = "{material envmap\r\n\t{diffuse \"/entity/landscape/stamp/cover/pool_dirt2\"\r\n\t\t{Axis 128 128}\r\n\t}\r\n"
                + "\t{mask \"/entity/landscape/stamp/cover/pool_dirt2_mask\"}\r\n\t{Blend blend}\r\n}\r\n";
            // CanBecomeLens must be true for bump and false for envmap, which is already a lens.
            Report(MtlMaterial.TypeOf(bump) == "bump"
                && MtlMaterial.TypeOf(envmap) == "envmap"
                && MtlMaterial.CanBecomeLens(bump) && !MtlMaterial.CanBecomeLens(envmap),
                "T1 认出 bump / envmap", MtlMaterial.TypeOf(bump) + " / " + MtlMaterial.TypeOf(envmap));

            // T2 bump -> 镜片：材质名与掩码标签一起换，其余原样
            string lens = MtlMaterial.ToLens(bump);
            // Each IndexOf checks one line: the material name turns to envmap and the bump path
            // moves into a mask tag, while the diffuse, specular, color and blend lines must stay
            // exactly as written.
            Report(lens.IndexOf("{material envmap", StringComparison.Ordinal) >= 0
                && lens.IndexOf("{mask \"$/model/t-90_mbt/t-90_mbt_body_nm\"}", StringComparison.Ordinal) >= 0
                && lens.IndexOf("{diffuse \"$/model/t-90_mbt/t-90_mbt_body_am\"}", StringComparison.Ordinal) >= 0
                && lens.IndexOf("{specular \"$/model/t-90_mbt/t-90_mbt_body_gmm\"}", StringComparison.Ordinal) >= 0
                && lens.IndexOf("{color \"229 229 229 25\"}", StringComparison.Ordinal) >= 0
                && lens.IndexOf("{blend test}", StringComparison.Ordinal) >= 0,
                "T2 改成镜片：材质名与 bump→mask 一起换", "");

            // T2' 可逆：镜片 -> bump 必须与原文逐字节一致
            Report(MtlMaterial.FromLens(lens) == bump, "T2 镜片→非镜片逐字节还原", TextDiff(bump, MtlMaterial.FromLens(lens)));

            // T3 官方镜片样本往返
            string fromEnvmap = MtlMaterial.FromLens(envmap);
            // Going the other way, mask becomes bump; converting back must then equal the original
            // envmap text, and TextDiff names the length change or first differing index when it
            // doesn't.
            Report(fromEnvmap.IndexOf("{material bump", StringComparison.Ordinal) >= 0
                && fromEnvmap.IndexOf("{bump \"/entity/landscape/stamp/cover/pool_dirt2_mask\"}", StringComparison.Ordinal) >= 0
                && MtlMaterial.ToLens(fromEnvmap) == envmap,
                "T3 官方 envmap 样本往返一致", TextDiff(envmap, MtlMaterial.ToLens(fromEnvmap)));

            // T4 同一份中两个材质块一起切换
            string two = "{material bump\r\n\t{bump \"a\"}\r\n}\r\n{material bump\r\n\t{bump \"b\"}\r\n}\r\n";
            // Both blocks in one text must convert in one call.
            string twoLens = MtlMaterial.ToLens(two);
            // A count of one means both blocks now report the same type, so neither was skipped;
            // the reverse call must then restore the exact two-block text.
            Report(MtlMaterial.TypesOf(twoLens).Count == 1
                && twoLens.IndexOf("{mask \"a\"}", StringComparison.Ordinal) >= 0
                && twoLens.IndexOf("{mask \"b\"}", StringComparison.Ordinal) >= 0
                && MtlMaterial.FromLens(twoLens) == two,
                "T4 多材质块一起切换且可还原", string.Join(",", MtlMaterial.TypesOf(twoLens).ToArray()));

            // T5 注释与未知字段原样保留
            string keep = "; 用户注释不要动\r\n{material simple\r\n\t{diffuse \"x\"}\r\n\t{blend none}\r\n}\r\n";
            // A simple material also converts to a lens, but coming back yields bump rather than
            // simple, so this step checks that the comment and blend lines survive instead of
            // requiring an exact round trip.
            string keptLens = MtlMaterial.ToLens(keep);
            Report(keptLens.IndexOf("; 用户注释不要动", StringComparison.Ordinal) >= 0
                && keptLens.IndexOf("{material envmap", StringComparison.Ordinal) >= 0
                && keptLens.IndexOf("{blend none}", StringComparison.Ordinal) >= 0
                && MtlMaterial.FromLens(keptLens).IndexOf("{material bump", StringComparison.Ordinal) >= 0,
                "T5 simple→镜片→非镜片(bump) 保留注释与排版", "");

            // T6 保存落盘：GBK、换行、逻辑等于预期
            string path = Path.Combine(Path.GetTempPath(),
                "tortanor_mtl_" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".mtl");
            // The temp file name carries a random eight-character suffix, and the finally below
            // deletes it even when a step throws.
            try
            {
                // The file is written through ByteUtil.FromAnsi, so ReadText has to detect that
                // ANSI encoding and WriteText has to save in it again, which the byte comparison
                // below confirms.
                File.WriteAllBytes(path, ByteUtil.FromAnsi(bump));
                TextDocument doc = ModEditor.ReadText(path);
                ModEditor.WriteText(doc, MtlMaterial.ToLens(doc.Text));
                StuffDocument back = StuffDocument.Load(path);
                byte[] after = File.ReadAllBytes(path);
                // Passes only when StuffDocument sees a lens and the raw bytes decode to exactly
                // the converted text; the detail shows the encoding name that ReadText detected.
                Report(MtlMaterial.IsLens(back.Text)
                    && ByteUtil.ToAnsi(after) == MtlMaterial.ToLens(bump),
                    "T6 保存后仍是 GBK 且内容正确", doc.EncodingName);
            }
            catch (Exception ex)
            {
                // Any exception in the disk steps becomes one failed check carrying its message.
                Report(false, "T6 落盘异常", ex.Message);
            }
            finally
            {
                try { File.Delete(path); } catch { }
            }
        }

        /// <summary>
        /// Builds a game folder with two paks and a mod folder with one loose file, then checks
        /// listing, reading, copying and saving through FxLibrary. ClearCache is called before the
        /// first listing and again in finally, around every use of these temp folders.
        /// </summary>
        private static void FxLibraryTests()
        {
            Emit("");
            Emit("[F] Fx 特效代码与贴图");

            // root holds game and mods\FxMod side by side; the mod folder itself first appears
            // when EnsureParentDirectory runs for its loose file.
            string root = Path.Combine(Path.GetTempPath(),
                "tortanor_fx_" + Guid.NewGuid().ToString("N").Substring(0, 8));
            try
            {
                string game = Path.Combine(root, "game");
                string mod = Path.Combine(root, "mods\\FxMod");
                Directory.CreateDirectory(Path.Combine(game, "resource\\entity"));
                Directory.CreateDirectory(Path.Combine(game, "resource"));

                // 官方 pak 里有一份真实特效代码和一份空特效
                List<string> pn = new List<string>();
                // Names and bodies are kept in two parallel lists, matched by index, for
                // CreateFromEntries.
                List<byte[]> pb = new List<byte[]>();
                // The shock effect text stays in a variable so F4 can compare the copied bytes
                // against it.
                string code = "{fx\r\n\t{#+ particleview shock\r\n"
                    + "\t\t{generator {totalparticles 1}}\r\n"
                    + "\t\t{visualizer\r\n\t\t\t{stage\r\n\t\t\t\t{sprite \"$/flash/supershock\"}\r\n\t\t\t}\r\n\t\t}\r\n\t}\r\n}\r\n";
                pn.Add("fx/Dust/official_shot.def");
                pb.Add(ByteUtil.FromAnsi(code));
                pn.Add("fx/fire/official_fire.def");
                pb.Add(ByteUtil.FromAnsi("{fx}\r\n"));
                // e1.pak holds two entries, a real effect and an empty {fx}; together with the
                // mod's loose file that makes the three particles F1 expects.
                ZipStore.CreateFromEntries(Path.Combine(game, "resource\\entity\\e1.pak"), pn, pb);

                // 官方 pak 里有一张贴图
                List<string> tn = new List<string>();
                // Texture bytes are a simple counting sequence; F2 checks only the listed name and
                // origin.
                List<byte[]> tb = new List<byte[]>();
                byte[] tga = new byte[64];
                for (int i = 0; i < tga.Length; i++) { tga[i] = (byte)(i + 3); }
                tn.Add("texture/fx/trace_official.tga");
                tb.Add(tga);
                ZipStore.CreateFromEntries(Path.Combine(game, "resource\\texture.pak"), tn, tb);

                // MOD 里自带一份散文件，必须排在最前
                string modFile = Path.Combine(mod, "resource\\entity\\fx\\Dust\\mine.def");
                // The loose file sits under resource\entity\fx\Dust, the same relative layout as
                // the pak entries.
                ByteUtil.EnsureParentDirectory(modFile);
                File.WriteAllText(modFile, "{fx\r\n\t{#+ particleview mine}\r\n}\r\n", new UTF8Encoding(false));
                FxLibrary.ClearCache();

                // F1 列表：合并两处；官方条目带 pak，MOD 条目不带
                List<FxFile> parts = FxLibrary.ListParticles(mod, game);
                // Three entries with the mod file first; its Name is relative to resource\entity
                // with backslashes, and official entries carry a non-empty PakPath.
                Report(parts.Count == 3
                    && parts[0].FromMod && parts[0].Name == "fx\\Dust\\mine.def"
                    && !parts[1].FromMod && parts[1].PakPath.Length > 0,
                    "F1 列出 MOD 散文件与官方 pak 条目", "n=" + parts.Count);

                // F2 贴图列表合并（官方条目路径是 texture\fx\...）
                List<FxFile> tx = FxLibrary.ListTextures(mod, game);
                // The official texture name comes back with backslashes and its texture\fx prefix,
                // though the pak entry used forward slashes.
                Report(tx.Count == 1 && tx[0].Name == "texture\\fx\\trace_official.tga" && !tx[0].FromMod,
                    "F2 列出特效贴图", "n=" + tx.Count);

                // F3 读官方条目，只读 pak
                FxFile official = null;
                // Picks the official shot entry by name; official stays null if no entry matches.
                foreach (FxFile f in parts) { if (!f.FromMod && f.Name.EndsWith("official_shot.def")) { official = f; } }
                string text = ByteUtil.ToAnsi(FxLibrary.ReadBytes(official));
                Report(text.IndexOf("particleview shock", StringComparison.Ordinal) >= 0,
                    "F3 官方 pak 条目可读（只读，不解整包）", "");

                // F4 另存一份到 MOD
                string savedPath, savedRel;
                // The copy must match the pak bytes exactly and land under resource\entity\fx\Dust
                // in the mod; the path is turned to backslashes before the suffix check.
                bool ok = FxLibrary.CopyToMod(mod, official, false, out savedPath, out savedRel);
                Report(ok && File.Exists(savedPath)
                    && ByteUtil.Equals(File.ReadAllBytes(savedPath), ByteUtil.FromAnsi(code))
                    && savedPath.Replace('/', '\\').EndsWith("resource\\entity\\fx\\Dust\\official_shot.def"),
                    "F4 官方特效复制到 MOD 且字节一致", savedRel);

                // F5 保存只写 MOD 目录，绝不改游戏 pak
                long pakSize = new FileInfo(Path.Combine(game, "resource\\entity\\e1.pak")).Length;
                FxFile modOne = null;
                // A fresh listing is needed because F4 put official_shot.def into the mod; the
                // loop keeps the last mod entry it meets.
                foreach (FxFile f in FxLibrary.ListParticles(mod, game)) { if (f.FromMod) { modOne = f; } }
                string outPath, outRel;
                // The pak length taken just before this save is compared afterwards, to show
                // SaveToMod wrote only into the mod folder.
                bool saved = FxLibrary.SaveToMod(mod, modOne, "{fx\r\n\t{#+ particleview edited}\r\n}\r\n", true, out outPath, out outRel);
                // When saving fails outText stays empty, so the report fails instead of reading a
                // file that may not exist.
                string outText = saved ? File.ReadAllText(outPath, new UTF8Encoding(false)) : "";
                Report(saved && outText.IndexOf("particleview edited", StringComparison.Ordinal) >= 0
                    && new FileInfo(Path.Combine(game, "resource\\entity\\e1.pak")).Length == pakSize,
                    "F5 保存只写 MOD，游戏 pak 不变", outRel);

                // F6 已有同名文件时不覆盖
                string p2, r2;
                // Copying the same official entry again must return false with the relative-path
                // out value set to exists.
                bool again = FxLibrary.CopyToMod(mod, official, false, out p2, out r2);
                Report(!again && r2 == "exists", "F6 MOD 里已有同名文件时不覆盖", r2);
            }
            catch (Exception ex)
            {
                Report(false, "F Fx 数据层异常", ex.Message);
            }
            finally
            {
                FxLibrary.ClearCache();
                try { Directory.Delete(root, true); } catch { }
            }
        }

        /// <summary>
        /// Each case writes ANSI bytes to a temp file, loads a StuffDocument, queues TextEdit items
        /// through StuffSemantics and calls Save, which returns the new text. Documents are
        /// reloaded from disk before a new round of edits, and base64 only receives Save's out
        /// value.
        /// </summary>
        private static void StuffSemanticsTests()
        {
            Emit("");
            Emit("[M] stuff 语义操作（照官方写法）");

            string base64 = "";
            string dir = Path.Combine(Path.GetTempPath(), "tortanor_sem_" + Guid.NewGuid().ToString("N").Substring(0, 8));
            try
            {
                Directory.CreateDirectory(dir);

                // 一份接近官方的炮定义，原样写回必须逐字节一致
                string gun = "{from \"pattern gun\"   ;125mm_2a46 m5\r\n"
                    + " {desc \"125mm_2a46 m5\"}\r\n"
                    + " {filling \"125mm_rus\" 1}\r\n"
                    + " {fireSound \"gun/125MM_2A46M-4\"}\r\n"
                    + " {rechargeTime 8}\r\n"
                    + " {range 180 190}\r\n"
                    + " {parameters \"fg\"{range 150 160}}\r\n}\r\n";
                // The gun text has a trailing semicolon comment and a parameters block with its
                // own nested range, all of which the off step must reproduce byte for byte.
                string gunPath = Path.Combine(dir, "shared_gun");
                File.WriteAllBytes(gunPath, ByteUtil.FromAnsi(gun));
                StuffDocument back = StuffDocument.Load(gunPath);

                // M1 默认：官方炮没有大炮光标
                StuffFlagDef cannon = StuffSemantics.FindFlag("cannonCursor");
                Report(!StuffSemantics.IsOn(back, cannon) && cannon != null,
                    "M1 官方炮默认无大炮光标", "");
                List<TextEdit> edits = new List<TextEdit>();
                // null is passed as the value for the cursor flag; edits collect in the list until
                // Save applies them.
                StuffSemantics.SetFlag(back, cannon, true, null, edits);
                back.Save(edits, out base64);
                // Read after Save, so Text holds the edited version.
                string with = back.Text;
                Report(with.IndexOf("{cursor \"cannon_on\"}", StringComparison.Ordinal) >= 0
                    && with.IndexOf("{cursorReloading \"cannon_reload\"}", StringComparison.Ordinal) >= 0,
                    "M1 开启后写入官方光标写法", FirstLineOf(with, 6));
                // Reloading picks up the saved cursor lines, and turning the flag off must give
                // back exactly the original gun text.
                StuffDocument b2 = StuffDocument.Load(gunPath);
                edits = new List<TextEdit>();
                StuffSemantics.SetFlag(b2, cannon, false, null, edits);
                string off = b2.Save(edits, out base64);
                Report(off == gun, "M1 关闭后逐字节还原", TextDiff(gun, off));

                // M2 数值写回
                b2 = StuffDocument.Load(gunPath);
                edits = new List<TextEdit>();
                // Flag names differ from the keys they write: lockRange writes aimRange and
                // aimTolerance writes AimingTolerance, each with the given value.
                StuffSemantics.SetFlag(b2, StuffSemantics.FindFlag("lockRange"), true, "55", edits);
                StuffSemantics.SetFlag(b2, StuffSemantics.FindFlag("aimTolerance"), true, "3", edits);
                b2.Save(edits, out base64);
                // Reloaded so GetValue reads what actually reached the disk.
                b2 = StuffDocument.Load(gunPath);
                Report(StuffSemantics.GetValue(b2, "aimRange") == "55"
                    && StuffSemantics.GetValue(b2, "AimingTolerance") == "3",
                    "M2 锁定射程/瞄器容差按官方键写入",
                    "aimRange=" + StuffSemantics.GetValue(b2, "aimRange"));
                edits = new List<TextEdit>();
                // SetValue changes the existing key by its written name, here from 55 to 80.
                StuffSemantics.SetValue(b2, "aimRange", "80", edits);
                b2.Save(edits, out base64);
                Report(File.ReadAllText(gunPath).IndexOf("{aimRange 80}", StringComparison.Ordinal) >= 0,
                    "M2 数值可单独改回", "");

                // M3 换弹药类型：只改 from，其余原样
                string ap = "{from \"pattern ap\"\r\n"
                    + "\t{tag \"big\" \"size_small\" \"pierce\"}\r\n"
                    + "\t{mass 15.5}\r\n\t(\"ap\" args 0.9)\r\n"
                    + "\t{entity \"shell_ap_125mm_RUS\"}\r\n}\r\n";
                string apPath = Path.Combine(dir, "125mm_RUS.ap.ammo");
                File.WriteAllBytes(apPath, ByteUtil.FromAnsi(ap));
                StuffDocument sap = StuffDocument.Load(apPath);
                // The pattern is the word after pattern in the from line, so this file reads as
                // ap.
                Report(StuffSemantics.GetPattern(sap) == "ap", "M3 读出当前弹药类型", StuffSemantics.GetPattern(sap));
                edits = new List<TextEdit>();
                // Switching to apcr must rewrite only the from line; tag, mass, the args call and
                // entity stay.
                StuffSemantics.SetPattern(sap, "apcr", edits);
                sap.Save(edits, out base64);
                string apText = File.ReadAllText(apPath);
                Report(apText.IndexOf("{from \"pattern apcr\"", StringComparison.Ordinal) >= 0
                    && apText.IndexOf("{entity \"shell_ap_125mm_RUS\"}", StringComparison.Ordinal) >= 0
                    && apText.IndexOf("(\"ap\" args 0.9)", StringComparison.Ordinal) >= 0,
                    "M3 切到 APCR 只改 from", "");

                // M4 {bullet 根块 -> {from
                string atgm = "{bullet\r\n"
                    + "\t{tag \"ammo shell itemin2hands big size_big shell_verybig fg rocketlauncher dropboxed no_ricochet cumulative size4\"}\r\n"
                    + "\t{entity \"9m119_ammo\"}\r\n\t{mass 22.6}\r\n}\r\n";
                string atgmPath = Path.Combine(dir, "125mm_RUS.atgm.ammo");
                File.WriteAllBytes(atgmPath, ByteUtil.FromAnsi(atgm));
                StuffDocument sat = StuffDocument.Load(atgmPath);
                // A {bullet root has no from line, so GetPattern must return an empty string,
                // which the Length check requires to be non-null.
                Report(StuffSemantics.GetPattern(sat).Length == 0, "M4 无 pattern 时读成空", "");
                edits = new List<TextEdit>();
                // On a {bullet file this replaces the root with a from line, so the new text must
                // start with it.
                StuffSemantics.SetPattern(sat, "rpg_ammo", edits);
                sat.Save(edits, out base64);
                string atgmText = File.ReadAllText(atgmPath);
                Report(atgmText.StartsWith("{from \"pattern rpg_ammo\"", StringComparison.Ordinal)
                    && atgmText.IndexOf("{entity \"9m119_ammo\"}", StringComparison.Ordinal) >= 0,
                    "M4 {bullet 根块改成官方 from 写法", FirstLineOf(atgmText, 1));

                // M5 带参数的伤害块，位置写回
                string fg = "{from \"pattern fg\"\r\n"
                    + "\t(\"fg\" args 7.0)\r\n"
                    + "\t{damage add fire\r\n\t\t{radius 3}\r\n\t\t{heating 950}\r\n\t\t{time 5}\r\n\t}\r\n"
                    + "\t{mass 16}\r\n}\r\n";
                string fgPath = Path.Combine(dir, "125mm_RUS.fg.ammo");
                File.WriteAllBytes(fgPath, ByteUtil.FromAnsi(fg));
                StuffDocument sfg = StuffDocument.Load(fgPath);
                StuffFlagDef fire = StuffSemantics.FindFlag("fireEffect");
                // The damage add fire block with radius, heating and time is what marks the fire
                // effect as on.
                Report(StuffSemantics.IsOn(sfg, fire), "M5 认出燃烧伤害块", "");
                edits = new List<TextEdit>();
                StuffSemantics.SetFlag(sfg, fire, false, null, edits);
                string fgOff = sfg.Save(edits, out base64);
                // Turning it off removes the whole damage block with its nested lines, leaving the
                // args call and mass in their original order.
                string fgOffExpect = "{from \"pattern fg\"\r\n"
                    + "\t(\"fg\" args 7.0)\r\n\t{mass 16}\r\n}\r\n";
                Report(fgOff == fgOffExpect, "M5 关闭燃烧后只剩官方余下的块", TextDiff(fgOffExpect, fgOff)
                    + " || " + FirstLineOf(fgOff, 6));

                // M6 弹道光效
                string pick = "{bullet\r\n\t{tag \"bullet stackable pierce\"}\r\n\t{entity \"ammo_pickup\"}\r\n"
                    + "\t{trace\r\n\t\t{view \"/texture/fx/trace3\"\r\n"
                    + "\t\t\t{ScaleY 0.22}\r\n\t\t\t{Light 2}\r\n\t\t}\r\n\t\t{length 3.5}\r\n\t}\r\n}\r\n";
                string pickPath = Path.Combine(dir, "mgun.pickup.ammo");
                File.WriteAllBytes(pickPath, ByteUtil.FromAnsi(pick));
                StuffDocument spick = StuffDocument.Load(pickPath);
                // GetTraceView returns the quoted path after view inside the trace block.
                Report(StuffSemantics.GetTraceView(spick) == "/texture/fx/trace3", "M6 读出弹道特效", StuffSemantics.GetTraceView(spick));
                edits = new List<TextEdit>();
                // Only the quoted path changes; ScaleY and length inside the trace block are
                // checked to stay.
                StuffSemantics.SetTraceView(spick, "/texture/fx/trace_apcr", edits);
                spick.Save(edits, out base64);
                string pickText = File.ReadAllText(pickPath);
                Report(pickText.IndexOf("\"/texture/fx/trace_apcr\"", StringComparison.Ordinal) >= 0
                    && pickText.IndexOf("{ScaleY 0.22}", StringComparison.Ordinal) >= 0
                    && pickText.IndexOf("{length 3.5}", StringComparison.Ordinal) >= 0,
                    "M6 换弹道只改路径", "");
                // 没有 trace 时补上官方整块
                spick = StuffDocument.Load(atgmPath);
                edits = new List<TextEdit>();
                // The atgm file, already rewritten in M4, has no trace block, so setting a view
                // inserts a whole block, which must include Light 8.
                StuffSemantics.SetTraceView(spick, "/texture/fx/trace", edits);
                spick.Save(edits, out base64);
                Report(File.ReadAllText(atgmPath).IndexOf("{view \"/texture/fx/trace\"", StringComparison.Ordinal) >= 0
                    && File.ReadAllText(atgmPath).IndexOf("{Light 8}", StringComparison.Ordinal) >= 0,
                    "M6 无 trace 时补官方曳光块", "");

                // M7 tag 列表：增/删，保持原来的引号风格
                spick = StuffDocument.Load(pickPath);
                // The pickup's tag is one quoted string holding three words, so it splits into
                // three.
                List<string> tags = StuffSemantics.GetTagWords(spick);
                Report(tags.Count == 3 && tags.Contains("pierce"), "M7 读出 tag 词", string.Join(",", tags.ToArray()));
                edits = new List<TextEdit>();
                tags.Add("size_small");
                // SetTagWords writes the list back in the quoting style of the existing tag, here
                // one string for all words.
                StuffSemantics.SetTagWords(spick, tags, edits);
                spick.Save(edits, out base64);
                Report(File.ReadAllText(pickPath).IndexOf("{tag \"bullet stackable pierce size_small\"}", StringComparison.Ordinal) >= 0,
                    "M7 tag 追加保持单引号串风格", "");
                string miscPath = Path.Combine(dir, "multi_tag.ammo");
                File.WriteAllBytes(miscPath, ByteUtil.FromAnsi(
                    "{from \"pattern ap\"\r\n\t{tag \"big\" \"size_small\" \"pierce\"}\r\n\t{mass 15.5}\r\n}\r\n"));
                StuffDocument mtag = StuffDocument.Load(miscPath);
                // Here each word is quoted on its own, so the added word must get its own quotes.
                List<string> thew = StuffSemantics.GetTagWords(mtag);
                edits = new List<TextEdit>();
                thew.Add("no_ricochet");
                StuffSemantics.SetTagWords(mtag, thew, edits);
                mtag.Save(edits, out base64);
                Report(File.ReadAllText(miscPath).IndexOf("{tag \"big\" \"size_small\" \"pierce\" \"no_ricochet\"}", StringComparison.Ordinal) >= 0,
                    "M7 tag 追加保持多引号风格", "");

                // M8 没动就不落盘
                long sizeBefore = new FileInfo(apPath).Length;
                // Saving with an empty edit list must leave the file length unchanged; only the
                // length is compared.
                StuffDocument noop = StuffDocument.Load(apPath);
                noop.Save(new List<TextEdit>(), out base64);
                Report(new FileInfo(apPath).Length == sizeBefore, "M8 空改动不改文件", sizeBefore + " -> " + new FileInfo(apPath).Length);
            }
            catch (Exception ex)
            {
                Report(false, "S 语义操作异常", ex.Message);
            }
            finally
            {
                try { Directory.Delete(dir, true); } catch { }
            }
        }

        private static string TextDiff(string want, string got)
        {
            if (want == null) { want = ""; }
            if (got == null) { got = "(null)"; }
            if (want.Length != got.Length)
            {
                return string.Format("长度 {0} -> {1}", want.Length, got.Length);
            }
            for (int i = 0; i < want.Length; i++)
            {
                if (want[i] != got[i]) { return "首个差异 @" + i; }
            }
            return "";
        }

        /// <summary>
        /// Joins up to count lines, trimmed, with a bar between them; null text gives an empty
        /// result. Example: a\r\n b\r\nc with count 2 gives a | b.
        /// </summary>
        private static string FirstLineOf(string text, int count)
        {
            string[] lines = (text ?? "").Replace("\r\n", "\n").Split('\n');
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < lines.Length && i < count; i++)
            {
                if (i > 0) { sb.Append(" | "); }
                sb.Append(lines[i].Trim());
            }
            return sb.ToString();
        }

        /// <summary>
        /// Uses a game folder under temp that only has a mods subfolder; steps build on each other,
        /// since C5 renames and copies the mod from C1 that already holds the files written in C3,
        /// and C7 lists the copy.
        /// </summary>
        private static void ModEditorTests()
        {
            Emit("");
            Emit("[C] MOD 编辑器测试");

            string root = Path.Combine(Path.GetTempPath(),
                "tortanor_modtest_" + Guid.NewGuid().ToString("N").Substring(0, 8));
            try
            {
                Directory.CreateDirectory(root);
                // 假的游戏目录：只要 mods 存在就行，真实游戏目录不参与测试
                string gameRoot = Path.Combine(root, "game");
                Directory.CreateDirectory(Path.Combine(gameRoot, "mods"));

                // C1 创建 MOD
                string modDir = ModEditor.CreateMod(null, gameRoot, "Test Mod", "3.260.0", "3.260.0");
                Report(Directory.Exists(modDir), "C1 创建 MOD 目录", modDir);
                // ReadInfo must give back the name and both version strings passed to CreateMod.
                ModInfoData info = ModEditor.ReadInfo(modDir);
                Report(info.Exists && info.Name == "Test Mod"
                    && info.MinVersion == "3.260.0" && info.MaxVersion == "3.260.0",
                    "C1 mod.info 字段", info.Name + " / " + info.MinVersion);
                string setDir = Path.Combine(modDir, "resource\\set\\interaction_entity");
                string setFile = Path.Combine(setDir, "entity.set");
                // The include file name comes from Secrets.S; the mod counts as enabled only when
                // both files exist and entity.set mentions that name, in any case.
                string incFile = Path.Combine(setDir, Secrets.S(Secrets.IncFileName));
                bool enabled = File.Exists(setFile) && File.Exists(incFile)
                    && ByteUtil.ToAnsi(File.ReadAllBytes(setFile)).IndexOf(Secrets.S(Secrets.IncFileName), StringComparison.OrdinalIgnoreCase) >= 0;
                Report(enabled, "C1 entity.set 与 INC", setDir);

                // C2 字段保存：不动未知字段，desc 可写中文
                string infoPath = Path.Combine(modDir, "mod.info");
                string raw = ByteUtil.ToAnsi(File.ReadAllBytes(infoPath));
                // An unknown custom field goes in before the last closing brace, so C2 can check
                // that SaveInfo keeps fields it doesn't model; with no brace the file is left
                // unchanged.
                int cut = raw.LastIndexOf('}');
                if (cut >= 0)
                {
                    File.WriteAllBytes(infoPath, ByteUtil.FromAnsi(raw.Substring(0, cut)
                        + "\t{custom \"keep-me\"}\r\n}"));
                }
                info = ModEditor.ReadInfo(modDir);
                info.Description = "测试说明";
                ModEditor.SaveInfo(info);
                ModInfoData back = ModEditor.ReadInfo(modDir);
                string kept = ModEditor.GetValue(back.Doc.Text, "custom");
                Report(back.Description == "测试说明" && kept == "keep-me",
                    "C2 mod.info 中文 desc 与未知字段保留", back.Description + " / " + kept);

                // C3 GBK 原文往返
                string gbkPath = Path.Combine(modDir, "gbk.txt");
                // GBK text with a CRLF is written raw; reading and rewriting the unchanged text
                // must give identical bytes and an encoding name starting with GBK.
                byte[] gbkBytes = ByteUtil.FromAnsi("中文 CRLF\r\n第二行");
                File.WriteAllBytes(gbkPath, gbkBytes);
                TextDocument gbk = ModEditor.ReadText(gbkPath);
                ModEditor.WriteText(gbk, gbk.Text);
                Report(ByteUtil.Equals(File.ReadAllBytes(gbkPath), gbkBytes) && gbk.EncodingName.StartsWith("GBK"),
                    "C3 GBK 原文往返", gbk.EncodingName);
                string utf8Path = Path.Combine(modDir, "utf8.txt");
                // The UTF-8 file starts with the EF BB BF byte-order mark, which WriteText must
                // keep; the detected name must be exactly UTF-8 BOM.
                byte[] utf8Bytes = ByteUtil.Concat(new byte[] { 0xEF, 0xBB, 0xBF }, Encoding.UTF8.GetBytes("中文 BOM"));
                File.WriteAllBytes(utf8Path, utf8Bytes);
                TextDocument utf8 = ModEditor.ReadText(utf8Path);
                ModEditor.WriteText(utf8, utf8.Text);
                Report(ByteUtil.Equals(File.ReadAllBytes(utf8Path), utf8Bytes) && utf8.EncodingName == "UTF-8 BOM",
                    "C3 UTF-8 BOM 原文往返", utf8.EncodingName);

                // C4 预览图
                string sourcePng = Path.Combine(root, "preview.png");
                // A blank 32 by 32 PNG is the source; the stored preview must exist and load back
                // with the same size.
                using (Bitmap bmp = new Bitmap(32, 32))
                {
                    bmp.Save(sourcePng, ImageFormat.Png);
                }
                ModEditor.SetPreview(modDir, sourcePng);
                bool hasPreview = File.Exists(ModEditor.PreviewPath(modDir));
                bool readable;
                // A null image makes readable false without throwing, since using accepts null.
                using (Image loaded = ModEditor.LoadPreview(modDir))
                {
                    readable = loaded != null && loaded.Width == 32 && loaded.Height == 32;
                }
                Report(hasPreview && readable, "C4 预览图 0.jpg", ModEditor.PreviewPath(modDir));
                ModEditor.ClearPreview(modDir);
                Report(!File.Exists(ModEditor.PreviewPath(modDir)), "C4 移除预览图", null);

                // C5 重命名与复制
                string renamed = ModEditor.RenameMod(modDir, "Test Renamed");
                // modDir is not used after the rename; later steps use the returned path.
                Report(Directory.Exists(renamed) && ModEditor.ReadInfo(renamed).Name == "Test Renamed",
                    "C5 重命名 MOD", renamed);
                string copied = ModEditor.CopyMod(renamed, "Test Copy");
                Report(Directory.Exists(copied) && ModEditor.ReadInfo(copied).Name == "Test Copy",
                    "C5 复制 MOD", copied);

                // C6 修复 entity.set
                string setPath = Path.Combine(renamed, "resource\\set\\interaction_entity\\entity.set");
                // entity.set is cut down to an empty entities block; FixEntitySet must report it
                // repaired and not enabled, and write the include name back.
                File.WriteAllBytes(setPath, ByteUtil.FromAnsi(
                    "{entities\r\n}"));
                bool enabled2, repaired;
                ModEditor.FixEntitySet(null, renamed, out enabled2, out repaired);
                string fixedSet = ByteUtil.ToAnsi(File.ReadAllBytes(setPath));
                Report(repaired && !enabled2 && fixedSet.IndexOf(Secrets.S(Secrets.IncFileName), StringComparison.OrdinalIgnoreCase) >= 0,
                    "C6 修复 entity.set", fixedSet.Replace("\r\n", " "));

                // C7 目录名校验与文件列表
                Report(ModEditor.CheckName("My Mod") == ModNameProblem.None
                    && ModEditor.CheckName("") == ModNameProblem.Empty
                    && ModEditor.CheckName("CON") == ModNameProblem.Reserved
                    && ModEditor.CheckName("bad/name") == ModNameProblem.InvalidChar,
                    "C7 目录名校验", null);
                // The copy carries the files written earlier, including gbk.txt, which must be
                // listed with Text set; at least four entries are required.
                List<ModFileEntry> files = ModEditor.ListFiles(copied);
                bool gbkDetected = false;
                for (int i = 0; i < files.Count; i++)
                {
                    if (files[i].RelativePath == "gbk.txt" && files[i].Text)
                    {
                        gbkDetected = true;
                    }
                }
                Report(files.Count >= 4 && gbkDetected, "C7 文件列表", files.Count + " 个文件");
            }
            catch (Exception ex)
            {
                Report(false, "C MOD 编辑器测试异常", ex.Message);
            }
            finally
            {
                // Removes the whole temp tree, including the renamed and copied mods; a failed
                // delete is ignored.
                try { Directory.Delete(root, true); } catch { }
            }
        }
    }
}
