/*
 * Self-tests single-model packaging end to end against a small mod tree written under a fresh temp
 * folder. WriteTree lays out the fixture files, ModelPackager.Build produces the package, and its
 * serialized bytes are parsed back so that section order, entry order, type terminators, the INC
 * excerpt, the trailer and a byte-exact round trip can be checked. It then saves a compressed copy
 * and reloads it through PackageIo, and installs the parsed package into a fake game folder with
 * PackageInstaller. Each check goes to the report callback as pass flag, label and detail. Any
 * exception becomes a single failed check, and the temp folder is removed in the finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace TortaNor.Core
{
    // Self-check for single-model packaging: section order, weapon assets in weapon-chain
    // order, the type terminator on exactly the sections that carry one, and every byte
    // that goes in coming back out unchanged.
    internal static class ModelPackChecks
    {
        public static void Run(Action<string> emit, Action<bool, string, string> report)
        {
            emit("");
            emit("[P] 单台坦克封包（格式对齐原版）");

            // The first 8 hex characters of a new Guid keep runs apart. Everything the test
            // creates lives under this root, so one recursive delete cleans it up.
            string modsRoot = Path.Combine(Path.GetTempPath(), "tortanor_pack_" + Guid.NewGuid().ToString("N").Substring(0, 8));
            try
            {
                string mod = Path.Combine(modsRoot, "Mod_P");
                WriteTree(mod);

                // The model's fields point into the tree that WriteTree creates; Relative and
                // Category match the folder path under resource\entity.
                ModelEntry model = new ModelEntry();
                model.Name = "pmk";
                model.Relative = "-Diy_Mod\\pmk";
                model.Category = "-Diy_Mod";
                model.Folder = Path.Combine(mod, "resource\\entity\\-Diy_Mod\\pmk");
                model.DefPath = Path.Combine(model.Folder, "pmk.def");

                ModelPackResult r;
                QuanoliaPackage built = ModelPackager.Build(mod, model, out r);
                // These serialized bytes feed the parse-back checks P4 to P8.
                byte[] bytes = built.Build();

                string order = TagList(built);
                // The comparison is on the whole comma-joined tag list, so an extra, missing or
                // reordered section fails P1.
                string expectOrder = string.Join(",", new string[] {
                    Secrets.S(Secrets.TagJpg), Secrets.S(Secrets.TagZyb), Secrets.S(Secrets.TagObj), Secrets.S(Secrets.TagObjMtl), Secrets.S(Secrets.TagTankInc),
                    Secrets.S(Secrets.TagAmmo), Secrets.S(Secrets.TagGun), Secrets.S(Secrets.TagSound), Secrets.S(Secrets.TagSound2),
                    Secrets.S(Secrets.TagShell), Secrets.S(Secrets.TagStructure), Secrets.S(Secrets.TagUnitIcon), Secrets.S(Secrets.TagUnitIcon2),
                    PackageBuilder.WotTag, Secrets.S(Secrets.TagWots) });
                report(order == expectOrder, "P1 段顺序与原版一致（空段不写）", order);

                string shells = AmmoOrder(built);
                // The expected list fixes both order and repeats: smoke_dir's def/mdl pair appears
                // twice while 76_ammo appears once, so a change in how repeated directory
                // references are collected fails P2.
                string expectShells = "pickup_dir\\p.def,76_ammo\\m.def,shell_ap_76\\x.def,shell_ap_76\\x.mdl,smoke_dir\\s.def,smoke_dir\\s.mdl,smoke_dir\\s.def,smoke_dir\\s.mdl";
                report(shells == expectShells, "P2 弹药模型按原版顺序收集", shells);
                // pmk_smokescreen_other.ammo names no_such_dir, which WriteTree never creates, and
                // it must not appear among the ammo entries.
                report(shells.IndexOf("no_such_dir") < 0, "P2 不存在的弹药目录不写入", "");

                string ordnance = EntryNames(built, Secrets.S(Secrets.TagShell));
                // The gun's shell files are expected before the rocket's, matching the order of
                // the places in pmk.def.
                string expectOrd = "shell\\76mm_us.ap.ammo,shell\\76mm_us.atgm.ammo,rocket\\pmk_smokescreen.ammo,rocket\\pmk_smokescreen_other.ammo";
                report(ordnance == expectOrd, "P3 炮弹文件按武器链顺序", ordnance);

                // The remaining checks run on the parsed bytes, so they test what was actually
                // written rather than the in-memory package.
                QuanoliaPackage back = QuanoliaPackage.Parse(bytes);
                // For each section named here, the last entry must end with that section's type
                // prefix.
                report(EndsWithType(back, Secrets.S(Secrets.TagAmmo)) && EndsWithType(back, Secrets.S(Secrets.TagGun))
                       && EndsWithType(back, Secrets.S(Secrets.TagSound)) && EndsWithType(back, Secrets.S(Secrets.TagShell)),
                       "P4 ammo/gun/sound/shell 末条带收尾标记", "");
                report(!EndsWithType(back, Secrets.S(Secrets.TagSound2))
                       && !EndsWithType(back, Secrets.S(Secrets.TagStructure)) && !EndsWithType(back, Secrets.S(Secrets.TagUnitIcon)),
                       "P4 sound2/structure/unit_icon 末条不带收尾标记", "");
                // unit_icon2 is expected to end with the marker even though unit_icon does not.
                report(EndsWithType(back, Secrets.S(Secrets.TagUnitIcon2)),
                       "P4 unit_icon2 生成条目补收尾标记", "");

                string zyb = EntryNames(built, Secrets.S(Secrets.TagZyb));
                // The engine sound is referenced only from the INC file's link_sound
                // "vehicle/pmk_eng", and trace9 only from the atgm ammo's view path. Both the .ebm
                // and the .tga must be present.
                report(zyb.Contains("sound\\vehicle\\pmk_eng.wav") && zyb.Contains("texture\\fx\\trace9.ebm") && zyb.Contains("texture\\fx\\trace9.tga"),
                       "P5 载具音效与弹道特效进 zyb", zyb);

                // If the INC section is missing, Find's result is dereferenced here and the
                // exception ends the run as the single failed check.
                string inc = ByteUtil.ToAnsi(back.Find(Secrets.S(Secrets.TagTankInc)).Raw);
                // The fixture INC holds an "other tank" block before "pmk tank". The packed text
                // must start at pmk's block and must not contain the other block. The detail shows
                // at most 40 characters.
                report(inc.StartsWith("{\"pmk tank\"", StringComparison.Ordinal) && inc.IndexOf("other tank") < 0,
                       "P6 INC 只截本模型段落", inc.Length > 40 ? inc.Substring(0, 40) : inc);

                string trailer = TrailerNames(back);
                // These are substring tests on the joined names, so "body.dds" matches
                // pmk_body.dds and "a.def" matches the damage variant's file. 0.png from the same
                // texture folder must be left out.
                report(trailer.Contains("pmk.def") && trailer.Contains("pmk.mdl") && trailer.Contains("body.dds") && trailer.Contains("a.def") && trailer.IndexOf("0.png") < 0,
                       "P7 尾部区含本体/变体/贴图", trailer);

                byte[] reread = back.Build();
                // Rebuilding the parsed package must reproduce the original bytes exactly. On
                // failure the detail shows the two lengths.
                report(reread.Length == bytes.Length && ByteUtil.Equals(bytes, reread), "P8 封包再读出逐字节一致", DiffSize(bytes, reread));

                QuanoliaSection gun = back.Find(Secrets.S(Secrets.TagGun));
                // The gun entry must still carry the "pmk gun marker" text from the fixture file,
                // which shows that content is copied and not regenerated.
                bool gunOk = gun != null && gun.Entries.Count > 0 && ByteUtil.ToAnsi(gun.Entries[0].Data).Contains("pmk gun marker");
                report(gunOk, "P8 段内文件内容原样保留", "");

                string outPath = Path.Combine(modsRoot, "pmk.mow_quanolia");
                // The request is for a .mow_quanolia path with compression on. The check expects
                // the output at a .zip path and the requested path not to be created.
                ModelPackResult saved = ModelPackager.Save(mod, model, outPath, "pmk", true);
                bool zipOk = saved.Compressed && File.Exists(saved.OutputPath)
                             && saved.OutputPath.EndsWith(".zip", StringComparison.OrdinalIgnoreCase)
                             && !File.Exists(outPath);
                string zipLoad = "";
                // Load fills zipLoad with a string that is added to the failure detail.
                byte[] zipBytes = zipOk ? PackageIo.Load(saved.OutputPath, out zipLoad) : new byte[0];
                QuanoliaPackage zipBack = zipOk ? QuanoliaPackage.Parse(zipBytes) : null;
                // The package loaded from the zip must carry the name "pmk" and match the parsed
                // original section by section, trailer included.
                report(zipOk && zipBack != null && zipBack.PackageName == "pmk" && SameShape(zipBack, back),
                       "P10 压缩分支输出 .zip 且各段一致", saved.OutputPath + " / " + (zipBack == null ? "no zip" : zipLoad));

                string game = Path.Combine(modsRoot, "game");
                Directory.CreateDirectory(Path.Combine(game, "mods"));
                // The install goes into a fake game's mods\Reinstall folder. Three files taken
                // from different parts of the package must land at their original resource paths.
                InstallTarget target = PackageInstaller.BuildTarget(game, "Reinstall", "pmk");
                InstallResult run = PackageInstaller.Apply(back, target, false);
                string entity = Path.Combine(game, "mods\\Reinstall\\resource\\entity\\inventory\\-ammo\\smoke_dir\\s.def");
                string shellOut = Path.Combine(game, "mods\\Reinstall\\resource\\set\\stuff\\shell\\76mm_us.ap.ammo");
                string soundOut = Path.Combine(game, "mods\\Reinstall\\resource\\sound\\weapon\\shot\\gun\\pmk\\a.wav");
                report(File.Exists(entity) && File.Exists(shellOut) && File.Exists(soundOut),
                       "P9 封包可被安装器放回原位", run == null ? "" : string.Join("; ", run.Errors.ToArray()));
            }
            catch (Exception ex) { report(false, "P 封包测试异常", ex.Message); }
            finally
            {
                // A cleanup failure is ignored so it cannot replace the results with an exception
                // report.
                try { if (Directory.Exists(modsRoot)) Directory.Delete(modsRoot, true); } catch { }
            }
        }

        private static string DiffSize(byte[] a, byte[] b)
        {
            if (a == null || b == null) return "null";
            return a.Length + " vs " + b.Length;
        }

        /// <summary>
        /// Two packages match only when they have the same number of sections, the same tags in the
        /// same order, equal raw bytes in each section, and equal raw trailers.
        /// </summary>
        private static bool SameShape(QuanoliaPackage a, QuanoliaPackage b)
        {
            if (a == null || b == null) return false;
            if (a.Sections.Count != b.Sections.Count) return false;
            for (int i = 0; i < a.Sections.Count; i++)
            {
                if (!string.Equals(a.Sections[i].Tag, b.Sections[i].Tag, StringComparison.Ordinal)) return false;
                if (!ByteUtil.Equals(a.Sections[i].Raw, b.Sections[i].Raw)) return false;
            }
            return ByteUtil.Equals(a.TrailerRaw, b.TrailerRaw);
        }

        private static string TagList(QuanoliaPackage pkg)
        {
            List<string> tags = new List<string>();
            for (int i = 0; i < pkg.Sections.Count; i++) tags.Add(pkg.Sections[i].Tag);
            return string.Join(",", tags.ToArray());
        }

        private static string EntryNames(QuanoliaPackage pkg, string tag)
        {
            QuanoliaSection s = pkg.Find(tag);
            if (s == null) return "";
            List<string> names = new List<string>();
            for (int i = 0; i < s.Entries.Count; i++) names.Add(s.Entries[i].Name);
            return string.Join(",", names.ToArray());
        }

        private static string AmmoOrder(QuanoliaPackage pkg)
        {
            return EntryNames(pkg, Secrets.S(Secrets.TagAmmo));
        }

        private static string TrailerNames(QuanoliaPackage pkg)
        {
            List<string> names = new List<string>();
            for (int i = 0; i < pkg.TrailerEntries.Count; i++) names.Add(pkg.TrailerEntries[i].Name);
            return string.Join(",", names.ToArray());
        }

        /// <summary>
        /// Returns false when the section is missing or empty or when the tag has no type prefix.
        /// Otherwise it compares the last entry's final bytes, read as ASCII, with the prefix: a
        /// 4-character prefix on 40 bytes of data compares bytes 36 to 39.
        /// </summary>
        private static bool EndsWithType(QuanoliaPackage pkg, string tag)
        {
            QuanoliaSection s = pkg.Find(tag);
            if (s == null || s.Entries.Count == 0) return false;
            string want = QuanoliaLayout.Info(tag).TypePrefix;
            if (want.Length == 0) return false;
            byte[] d = s.Entries[s.Entries.Count - 1].Data;
            if (d.Length < want.Length) return false;
            string tail = ByteUtil.ToAscii(d, d.Length - want.Length, want.Length);
            return tail == want;
        }

        /// <summary>
        /// UTF8Encoding(false) leaves out the byte order mark, so each file holds only the bytes of
        /// its text.
        /// </summary>
        private static void W(string path, string text)
        {
            ByteUtil.EnsureParentDirectory(path);
            File.WriteAllText(path, text, new UTF8Encoding(false));
        }

        /// <summary>
        /// Writes size bytes counting 0 to 250 and wrapping; a size of 40 gives the values 0 to 39.
        /// </summary>
        private static void Wb(string path, int size)
        {
            ByteUtil.EnsureParentDirectory(path);
            byte[] data = new byte[size];
            for (int i = 0; i < size; i++) data[i] = (byte)(i % 251);
            File.WriteAllBytes(path, data);
        }

        private static void WriteTree(string mod)
        {
            string res = Path.Combine(mod, "resource");

            // The def's inventory box item "ammo pickup" leads to pickup.ammo and pickup_dir. Its
            // two weapon places, pmk_gun and pmk_smoke, set the weapon-chain order, and Extension
            // names pmk.mdl.
            W(Path.Combine(res, "entity\\-Diy_Mod\\pmk\\pmk.def"),
              "{entity pmk\n" +
              "\t{extender \"inventory\"\n\t\t{box\n\t\t\t{item \"ammo pickup\" 100}\n\t\t}\n\t}\n" +
              "\t{Weaponry\n" +
              "\t\t{place \"gun\"\n\t\t\t{weapon \"pmk_gun\" filling \"ammo 76mm_us ap\" 1}\n\t\t\t{basic}\n\t\t}\n" +
              "\t\t{place \"gun1\"\n\t\t\t{weapon \"pmk_smoke\" filled}\n\t\t}\n\t}\n" +
              "\t{Extension \"pmk.mdl\"}\n}\n");
            W(Path.Combine(res, "entity\\-Diy_Mod\\pmk\\pmk.mdl"), "mdl bytes");
            // These files in a variant folder under x\pmk_x supply the a.def that P7 expects in
            // the trailer.
            W(Path.Combine(res, "entity\\-Diy_Mod\\x\\pmk_x\\a.def"), "damage def");
            W(Path.Combine(res, "entity\\-Diy_Mod\\x\\pmk_x\\body.mtl"), "damage mtl");

            // The gun's bullet_view, fireSound folder and reloadSound name match the 76_ammo
            // entity folder and the sound files written below.
            W(Path.Combine(res, "set\\stuff\\gun\\pmk_gun"),
              "{from \"pattern gun\"\n {desc \"pmk gun marker\"}\n {filling \"ammo 76mm_us\" 1}\n {bullet_view \"76_ammo\"}\n {fireSound \"gun/pmk/\"}\n {reloadSound \"pmk_reload\"}\n}\n");
            W(Path.Combine(res, "set\\stuff\\rocket\\pmk_smoke"),
              "{weapon_bullet\n {filling \"ammo smokescreen\" 6}\n {entity \"smoke_dir\"}\n {fireSound \"reactive/pmk/\"}\n}\n");
            W(Path.Combine(res, "set\\stuff\\shell\\76mm_us.ap.ammo"), "{from \"pattern ap\"\n {entity \"shell_ap_76\"}\n}\n");
            W(Path.Combine(res, "set\\stuff\\shell\\76mm_us.atgm.ammo"), "{bullet\n {entity \"76_ammo\"}\n {view \"/texture/fx/trace9\"}\n}\n");
            W(Path.Combine(res, "set\\stuff\\rocket\\pmk_smokescreen.ammo"), "{bullet\n {entity \"smoke_dir\"}\n}\n");
            // Points at an entity folder that is never created.
            W(Path.Combine(res, "set\\stuff\\rocket\\pmk_smokescreen_other.ammo"), "{bullet\n {entity \"no_such_dir\"}\n}\n");
            W(Path.Combine(res, "set\\stuff\\ammo\\pickup.ammo"), "{bullet\n {entity \"pickup_dir\"}\n}\n");

            W(Path.Combine(res, "entity\\inventory\\-ammo\\pickup_dir\\p.def"), "pickup def");
            W(Path.Combine(res, "entity\\inventory\\-ammo\\76_ammo\\m.def"), "atgm def");
            W(Path.Combine(res, "entity\\inventory\\-ammo\\shell_ap_76\\x.def"), "ap def");
            W(Path.Combine(res, "entity\\inventory\\-ammo\\shell_ap_76\\x.mdl"), "ap mdl");
            W(Path.Combine(res, "entity\\inventory\\-ammo\\smoke_dir\\s.def"), "smoke def");
            W(Path.Combine(res, "entity\\inventory\\-ammo\\smoke_dir\\s.mdl"), "smoke mdl");

            W(Path.Combine(res, "texture\\fx\\trace9.ebm"), "ebm");
            W(Path.Combine(res, "texture\\fx\\trace9.tga"), "tga");

            // The folder and file names match the gun's "gun/pmk/" fireSound, the rocket's
            // "reactive/pmk/" fireSound and the "pmk_reload" reloadSound. P9 expects a.wav to be
            // installed.
            Wb(Path.Combine(res, "sound\\weapon\\shot\\gun\\pmk\\a.wav"), 40);
            Wb(Path.Combine(res, "sound\\weapon\\shot\\gun\\pmk\\b.wav"), 40);
            Wb(Path.Combine(res, "sound\\weapon\\shot\\reactive\\pmk\\c.wav"), 40);
            Wb(Path.Combine(res, "sound\\weapon\\reload\\pmk_reload.wav"), 40);
            Wb(Path.Combine(res, "sound\\vehicle\\pmk_eng.wav"), 40);

            W(Path.Combine(res, "interface\\scene\\structure\\pmk\\body.mtl"), "structure body");
            W(Path.Combine(res, "interface\\scene\\structure\\pmk\\turret.mtl"), "structure turret");
            Wb(Path.Combine(res, "interface\\scene\\unit_icon\\pmk_00.tga"), 30);
            Wb(Path.Combine(res, "interface\\scene\\unit_icon\\pmk_01.tga"), 30);

            // Three textures in the model's texture folder; P7 requires that 0.png stays out of
            // the trailer.
            Wb(Path.Combine(res, "texture\\common\\model\\pmk\\0.png"), 20);
            Wb(Path.Combine(res, "texture\\common\\model\\pmk\\pmk_body.dds"), 24);
            Wb(Path.Combine(res, "texture\\common\\model\\pmk\\0.jpg"), 18);

            // The INC file name comes from Secrets. The file holds two blocks so that P6 can check
            // that only the "pmk tank" block is taken.
            W(Path.Combine(res, "set\\interaction_entity\\" + Secrets.S(Secrets.IncFileName)),
              "{\"other tank\"\n\t{link_sound \"engine\" \"vehicle/other\"}\n}\n" +
              "{\"pmk tank\"\n\t{on \"add_movement_sound\" overload\n\t\t{link_sound \"engine\" \"vehicle/pmk_eng\"}\n\t}\n}\n");
        }
    }
}
