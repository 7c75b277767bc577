/*
 * Builds a throwaway game install and mod tree under the temp folder, packages the mod's tank with
 * ModelPackager, and uses the report callback to check one rule: weapon and shell files the tank
 * references but the mod lacks are taken from the game disk first and the pak second. Run writes
 * the fixtures with WriteOfficialGame and WriteMod, describes the model with OffModel, and reads
 * sections back through EntryNames and MatchEntryBytes. A second mod with no game files around it
 * checks the missing count, and a rebuild checks that repeated packaging matches. The finally
 * block clears StuffSource's cache and deletes the temp tree.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace TortaNor.Core
{
    internal static class OfficialStuffChecks
    {
        /// <summary>
        /// emit writes a plain log line, and report takes a pass flag, a check label and detail
        /// text; any exception stops the remaining checks and is reported as a single failure.
        /// </summary>
        public static void Run(Action<string> emit, Action<bool, string, string> report)
        {
            emit("");
            emit("[P] 官方武器弹药：MOD 里没有那份武器文件");

            // The root name carries the first 8 hex characters of a new GUID ("N" format has no
            // hyphens), so separate runs get separate folders.
            string root = Path.Combine(Path.GetTempPath(), "tortanor_off_" + Guid.NewGuid().ToString("N").Substring(0, 8));
            try
            {
                string game = Path.Combine(root, "game");
                // The mod lives inside the fake game folder, while mod2 later sits under a folder
                // with no game files; the checks on the two packages rely on that difference.
                string mod = Path.Combine(game, "mods\\OFF");
                WriteOfficialGame(game);
                WriteMod(mod);

                ModelPackResult rep;
                QuanoliaPackage pkg = ModelPackager.Build(mod, OffModel(mod), out rep);

                // 坦克引用的武器：官方和 MOD 自带的两种都要在包里。
                string gNames = EntryNames(pkg, Secrets.S(Secrets.TagGun));
                // All three gun sources must show up: dshk exists only in the pak, 105mm_l31 on
                // disk and in the pak, and local_gun only in the mod; package entry names use
                // backslashes.
                report(gNames.IndexOf("mgun\\dshk", StringComparison.Ordinal) >= 0
                    && gNames.IndexOf("gun\\105mm_l31", StringComparison.Ordinal) >= 0
                    && gNames.IndexOf("gun\\local_gun", StringComparison.Ordinal) >= 0,
                    "P119 官方武器按 游戏磁盘/pak 补进 [gun]，不再整条链丢失",
                    gNames);
                report(rep.MissingWeapons == 0 && rep.MissingShells == 0 && rep.Warnings.Count == 0,
                    "P120 官方武器齐全时不报错也不写警告",
                    WarnText(rep));

                // Pak entry names use forward slashes, unlike the backslash names inside the
                // package.
                byte[] fromPak = ZipStore.Extract(Path.Combine(game, "resource\\gamelogic.pak"), "set/stuff/mgun/dshk");
                string match = MatchEntryBytes(pkg, Secrets.S(Secrets.TagGun), "mgun\\dshk");
                // Package entries carry the section's type prefix at the end of their data, so it
                // is stripped before comparing text with the raw pak bytes; on a mismatch the
                // detail gives both lengths.
                report(fromPak != null && match.Length > 0 && StripTypeTail(Secrets.S(Secrets.TagGun), match) == Ansi(fromPak),
                    "P121 从 pak 取到的武器文件逐字节进包", fromPak == null ? "pak 读不到条目" : Ansi(fromPak).Length + " vs " + match.Length);

                // The disk file and the pak hold different desc text for 105mm_l31, so matching
                // the disk text proves the disk copy won.
                byte[] disk = File.ReadAllBytes(Path.Combine(game, "resource\\set\\stuff\\gun\\105mm_l31"));
                string match2 = MatchEntryBytes(pkg, Secrets.S(Secrets.TagGun), "gun\\105mm_l31");
                report(match2.Length > 0 && StripTypeTail(Secrets.S(Secrets.TagGun), match2) == Ansi(disk),
                    "P122 官方资料优先游戏磁盘，其次 pak（与游戏一致）",
                    "磁盘=" + Ansi(disk).Substring(0, Math.Min(12, Ansi(disk).Length)));

                // 官方 .ap.ammo 由坦克那份武器文件里的 filling 引用，
                // 与炮弹 .ap 不同名，必须按名查，不是按类型。
                string sNames = EntryNames(pkg, Secrets.S(Secrets.TagShell));
                report((sNames.IndexOf("shell\\bullet999.ap.ammo", StringComparison.Ordinal) >= 0),
                    "P123 官方炮弹定义收进 [shell]", sNames);

                // The fixture has two official weapon files and one official shell file, three in
                // all.
                report(rep.OfficialStuff == 3, "P124 报告区分“官方自带”与 MOD 自己的武器文件", "OfficialStuff=" + rep.OfficialStuff);

                string junk = gNames + "," + sNames + "," + EntryNames(pkg, Secrets.S(Secrets.TagZyb));
                // The .presets file sits in the pak's gun folder, so all three sections are joined
                // and searched case-insensitively wherever it might land.
                report(junk.IndexOf(".presets", StringComparison.OrdinalIgnoreCase) < 0, "P125 stuff 里的 .presets 等杂项不进包", junk);

                // MOD 自己的武器文件只该进 [gun] 一次，不能因为官方那份没有它就跌到 [zyb]。
                string zNames = EntryNames(pkg, Secrets.S(Secrets.TagZyb));
                report((zNames.IndexOf("local_gun", StringComparison.OrdinalIgnoreCase) < 0), "P126 MOD 自己的 gun 文件不会重复落到 [zyb]", zNames);

                byte[] bytes = pkg.Build();
                report(bytes != null && bytes.Length > 0, "P127 官方武器弹药齐全时包能正常构建", bytes == null ? "null" : bytes.Length + " B");

                // 没装游戏时：缺的武器文件数量要体现在报告里，且不写警告。
                string mod2 = Path.Combine(root, "nogame\\mods\\OFF2");
                // No app id file or pak exists near mod2, so dshk and 105mm_l31 cannot be found,
                // which gives the expected count of 2 while the mod's own local_gun still goes in.
                WriteMod(mod2);
                ModelPackResult rep2;
                QuanoliaPackage pkg2 = ModelPackager.Build(mod2, OffModel(mod2), out rep2);
                string names2 = EntryNames(pkg2, Secrets.S(Secrets.TagGun));
                report(rep2.MissingWeapons == 2
                    && names2.IndexOf("local_gun", StringComparison.OrdinalIgnoreCase) >= 0
                    && rep2.Warnings.Count == 0
                    && names2.IndexOf("dshk", StringComparison.OrdinalIgnoreCase) < 0,
                    "P128 找不到官方资料时静默少收：不抛异常、不写警告，只记数量",
                    "缺 " + rep2.MissingWeapons + " / 警告 " + rep2.Warnings.Count);

                // rep is overwritten here; the check compares the built bytes and the gun name
                // list in order against the first package.
                QuanoliaPackage pkg3 = ModelPackager.Build(mod, OffModel(mod), out rep);
                report(ByteUtil.Equals(pkg.Build(), pkg3.Build()) && EntryNames(pkg3, Secrets.S(Secrets.TagGun)) == gNames,
                    "P129 同一 MOD 连续打包两次结果一致（游戏索引走缓存）", EntryNames(pkg3, Secrets.S(Secrets.TagGun)));
            }
            catch (Exception ex) { report(false, "P 官方武器弹药测试异常", ex.Message); }
            finally
            {
                // This runs on success and failure alike; a failed delete is swallowed so cleanup
                // cannot replace the test results.
                StuffSource.ClearCache();
                try { if (Directory.Exists(root)) Directory.Delete(root, true); } catch { }
            }
        }

        // ---------------------------------------------------------------- data

        private static void WriteOfficialGame(string game)
        {
            // The app id file sits at the game root, so this also creates the game folder itself.
            ByteUtil.EnsureParentDirectory(Path.Combine(game, "steam_appid.txt"));
            File.WriteAllText(Path.Combine(game, "steam_appid.txt"), "239980");

            W(Path.Combine(game, "resource\\set\\stuff\\gun\\105mm_l31"),
                "{from \"pattern gun\"\n {desc \"GAME DISK 105mm\"}\n}\n");

            List<string> names = new List<string>();
            List<byte[]> datas = new List<byte[]>();
            // dshk's filling names ammo bullet999, and that is how bullet999.ap.ammo gets pulled
            // into the shell section.
            AddPak(names, datas, "set/stuff/mgun/dshk", "{from \"pattern mgun\"\n {desc \"PAK DSHK\"}\n {filling \"ammo bullet999\" 1}\n}\n");
            // A second copy with different text, kept so the disk-over-pak order can be checked.
            AddPak(names, datas, "set/stuff/gun/105mm_l31", "{from \"pattern gun\"\n {desc \"PAK 105mm SHOULD NOT WIN\"}\n}\n");
            AddPak(names, datas, "set/stuff/shell/bullet999.ap.ammo", "{from \"pattern ap\"\n {entity \"off_ammo\"}\n}\n");
            AddPak(names, datas, "set/stuff/gun/.presets", "junk not a weapon file");
            // names and datas are paired by index when the pak archive is written.
            ZipStore.CreateFromEntries(Path.Combine(game, "resource\\gamelogic.pak"), names, datas);
        }

        /// <summary>
        /// Adding to both lists together keeps each name at the same index as its data.
        /// </summary>
        private static void AddPak(List<string> names, List<byte[]> datas, string name, string text)
        {
            names.Add(name);
            datas.Add(ByteUtil.FromAnsi(text));
        }

        /// <summary>
        /// The def references three weapons, but only local_gun is written under the mod's
        /// set\stuff\gun; the .mdl file is a short text body.
        /// </summary>
        private static void WriteMod(string mod)
        {
            string res = Path.Combine(mod, "resource");
            // Weaponry 里坦克自己带了一把武器，官方那两把由它引用；
            // 这种结构正是实机坦克 MOD 的常态。
            W(Path.Combine(res, "entity\\-Diy_Mod\\offw\\offw.def"),
                ";SDL\nactor\n"
                + "{Chassis \"track\"\n\t{speed {Slow 15}{Normal 25}{Fast 25}}\n}\n"
                + "\t{Weaponry\n"
                + "\t\t{place \"gun\"\n\t\t\t{weapon \"105mm_l31\" filling \"ammo bullet999 ap\" 1}\n\t\t\t{basic}\n\t\t}\n"
                + "\t\t{place \"mgun\"\n\t\t\t{weapon \"dshk\" filled}\n\t\t}\n"
                + "\t\t{place \"gun1\"\n\t\t\t{weapon \"local_gun\" filled}\n\t\t}\n\t}\n"
                + "{inventory {box {Size 6 10}{Weight 15000}}}\n"
                + "{armor {body {front 90}{side 60}{rear 40}{top 20}}}\n");
            W(Path.Combine(res, "entity\\-Diy_Mod\\offw\\offw.mdl"), "mdl bytes");
            W(Path.Combine(res, "set\\stuff\\gun\\local_gun"),
                "{from \"pattern gun\"\n {desc \"MOD OWN GUN\"}\n}\n");
            W(Path.Combine(res, "set\\interaction_entity\\tank_quanolia.inc"),
                "{\"offw tank\"\n\t{on \"add_movement_sound\" overload\n\t\t{link_sound \"engine\" \"vehicle/offw\"}\n\t}\n}\n");
        }

        /// <summary>
        /// Relative, Category, Folder and DefPath follow the entity\-Diy_Mod\offw layout that
        /// WriteMod creates under mod.
        /// </summary>
        private static ModelEntry OffModel(string mod)
        {
            ModelEntry m = new ModelEntry();
            m.Name = "offw";
            m.Relative = "-Diy_Mod\\offw";
            m.Category = "-Diy_Mod";
            m.Folder = Path.Combine(mod, "resource\\entity\\-Diy_Mod\\offw");
            m.DefPath = Path.Combine(m.Folder, "offw.def");
            return m;
        }

        // -------------------------------------------------------------- utils

        private static string WarnText(ModelPackResult rep)
        {
            // An empty warning list gives an empty string.
            return string.Join(" | ", rep.Warnings.ToArray());
        }

        /// <summary>
        /// Names come back comma-joined in section order, or empty when the tag's section is
        /// missing; callers compare whole strings, so order counts.
        /// </summary>
        private static string EntryNames(QuanoliaPackage pkg, string tag)
        {
            QuanoliaSection sec = pkg.Find(tag);
            if (sec == null) return "";
            List<string> names = new List<string>();
            for (int i = 0; i < sec.Entries.Count; i++)
            {
                names.Add(sec.Entries[i].Name);
            }
            return string.Join(",", names.ToArray());
        }

        // 取包里第一条同名条目的内容，找不到返回空串。
        private static string MatchEntryBytes(QuanoliaPackage pkg, string tag, string name)
        {
            QuanoliaSection sec = pkg.Find(tag);
            if (sec == null) return "";
            for (int i = 0; i < sec.Entries.Count; i++)
            {
                // Names are compared case-insensitively, and the first match wins.
                if (string.Equals(sec.Entries[i].Name, name, StringComparison.OrdinalIgnoreCase))
                {
                    return Ansi(sec.Entries[i].Data);
                }
            }
            return "";
        }

        /// <summary>
        /// If data ends with the section's TypePrefix, that text is removed once; an empty prefix,
        /// shorter data or a different ending returns data unchanged, and null or empty data gives
        /// "".
        /// </summary>
        private static string StripTypeTail(string tag, string data)
        {
            if (string.IsNullOrEmpty(data)) return "";
            string pre = QuanoliaLayout.Info(tag).TypePrefix;
            if (pre.Length == 0 || data.Length < pre.Length) return data;
            if (data.Substring(data.Length - pre.Length, pre.Length) != pre) return data;
            return data.Substring(0, data.Length - pre.Length);
        }

        private static string Ansi(byte[] data)
        {
            return data == null ? "" : ByteUtil.ToAnsi(data);
        }

        private static void W(string path, string text)
        {
            ByteUtil.EnsureParentDirectory(path);
            // Writes UTF-8 without a byte order mark, so the file bytes begin directly with the
            // text.
            File.WriteAllText(path, text, new UTF8Encoding(false));
        }
    }
}
