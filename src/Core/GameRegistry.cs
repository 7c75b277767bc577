/*
 * Holds the fixed list of supported games and works out which one a folder, Steam app id, product
 * name or profile folder belongs to. Detect tries steam_appid.txt first, then the folder name
 * matched against FolderKeys, then the game and editor exes, and finally the set/stuff layout
 * inside resource\gamelogic.pak. When several games share an exe, the pak decides between them.
 * The static constructor numbers the games by release year into Index, and DescribeGameList sorts
 * by it. Lookups return null or "" instead of throwing when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace TortaNor.Core
{
    /// <summary>
    /// The catalogue of the series' games and the rules that tell which one a folder holds:
    /// steam_appid.txt first, then the folder name, then the exe names, then the content of
    /// resource\gamelogic.pak.
    /// </summary>
    internal static class GameRegistry
    {
        /// <summary>
        /// Entries are not in year order (as2 comes last), and Index supplies that order. Call to
        /// Arms and Gates of Hell list the same exe names. BinariesLayout marks games whose exes
        /// are searched under binaries first.
        /// </summary>
        public static readonly List<GameInfo> Games = new List<GameInfo>
        {
            G("soldiers", "Soldiers: Heroes of World War II", "盟军敢死队：二战英雄", 2004, "soldiers - heroes of world war ii",
              new[] { "3510" }, new[] { "soldiers.exe" }, new[] { "soldiers_ed.exe" }, false),
            G("fow", "Faces of War", "战争之人：战争前线", 2006, "faces of war",
              new[] { "3520" }, new[] { "facesofwar.exe", "fow.exe" }, new[] { "facesofwar_ed.exe", "fow_ed.exe" }, false),
            G("mow", "Men of War", "战争之人", 2009, "men of war",
              new[] { "7830" }, new[] { "mow.exe" }, new[] { "mow_ed.exe", "editor.exe" }, false),
            G("redtide", "Men of War: Red Tide", "战争之人：红潮", 2009, "men of war - red tide",
              new[] { "3700" }, new[] { "redtide.exe" }, new[] { "redtide_ed.exe" }, false),
            G("assaultsquad", "Men of War: Assault Squad", "战争之人：突击小队", 2011, "men of war - assault squad",
              new[] { "64000" }, new[] { "mow_assault_squad.exe" }, new[] { "mow_assault_squad_ed.exe" }, false),
            G("vietnam", "Men of War: Vietnam", "战争之人：越南", 2011, "men of war - vietnam",
              new[] { "63940" }, new[] { "vietnam.exe" }, new[] { "vietnam_ed.exe" }, false),
            G("condemned", "Men of War: Condemned Heroes", "战争之人：罪人英雄", 2012, "men of war - condemned heroes",
              new[] { "204860" }, new[] { "condemned_heroes.exe" }, new[] { "condemned_heroes_ed.exe" }, false),
            G("cta", "Call to Arms", "战争号令", 2018, "call to arms",
              new[] { "302670", "466940" }, new[] { "call_to_arms.exe" }, new[] { "call_to_arms_ed.exe" }, true),
            G("coldwar", "Men of War: Assault Squad 2 - Cold War", "突击小队2：冷战", 2019, "men of war - assault squad 2 - cold war",
              new[] { "1135240" }, new[] { "mowas2_cw.exe", "cold_war.exe" }, new[] { "mowas2_cw_ed.exe", "cold_war_ed.exe" }, true),
            G("goh", "Call to Arms - Gates of Hell: Ostfront", "战争号令：地狱之门", 2021, "gates of hell",
              new[] { "400750", "1330600" }, new[] { "call_to_arms.exe" }, new[] { "call_to_arms_ed.exe" }, true),
            G("as2", "Men of War: Assault Squad 2", "突击小队2", 2014, "men of war - assault squad 2",
              new[] { "244450" }, new[] { "mowas_2.exe" }, new[] { "mowas_2_ed.exe" }, false),
        };

        // Folder-name keys, most specific first: "Gates of Hell" before "Call to Arms",
        // "Cold War" before "Assault Squad 2" before "Assault Squad", "Men of War" last.
        private static readonly string[][] FolderKeys =
        {
            new[] { "gatesofhell", "goh" },
            new[] { "ostfront", "goh" },
            new[] { "coldwar", "coldwar" },
            new[] { "assaultsquad2", "as2" },
            new[] { "mowas2", "as2" },
            new[] { "calltoarms", "cta" },
            new[] { "assaultsquad", "assaultsquad" },
            new[] { "vietnam", "vietnam" },
            new[] { "condemnedheroes", "condemned" },
            new[] { "redtide", "redtide" },
            new[] { "facesofwar", "fow" },
            new[] { "soldiers", "soldiers" },
            new[] { "menofwar", "mow" },
        };

        /// <summary>
        /// Bundles the constructor arguments into a GameInfo. Index keeps its default until the
        /// static constructor sets it.
        /// </summary>
        private static GameInfo G(string id, string en, string zh, int year, string profile,
            string[] appIds, string[] exes, string[] editors, bool binaries)
        {
            return new GameInfo
            {
                Id = id, NameEn = en, NameZh = zh, Year = year, ProfileFolder = profile,
                SteamAppIds = appIds, GameExes = exes, EditorExes = editors, BinariesLayout = binaries
            };
        }

        static GameRegistry()
        {
            // A copy is sorted so that Games keeps its declared order, which the lookups scan
            // first match first. Only the Index values follow the years.
            List<GameInfo> byYear = new List<GameInfo>(Games);
            byYear.Sort(delegate(GameInfo a, GameInfo b) { return a.Year.CompareTo(b.Year); });
            // For example, soldiers (2004) gets 0, fow (2006) gets 1, and goh (2021) gets the last
            // index, 10.
            for (int i = 0; i < byYear.Count; i++) byYear[i].Index = i;
        }

        public static GameInfo ById(string id)
        {
            for (int i = 0; i < Games.Count; i++)
                if (string.Equals(Games[i].Id, id, StringComparison.OrdinalIgnoreCase)) return Games[i];
            return null;
        }

        /// <summary>The game in a folder, or null when the folder holds none of the series.</summary>
        public static GameInfo Detect(string gameDir)
        {
            // Trailing slashes are trimmed so that GetFileName returns the folder's own name
            // rather than an empty string.
            if (string.IsNullOrEmpty(gameDir) || !Directory.Exists(gameDir)) return null;
            string dir = gameDir.TrimEnd('\\', '/');

            // Any error reading steam_appid.txt is swallowed and detection moves on. An id that
            // matches no game also falls through.
            try
            {
                string appIdFile = Path.Combine(dir, "steam_appid.txt");
                if (File.Exists(appIdFile))
                {
                    GameInfo byApp = BySteamAppId(File.ReadAllText(appIdFile).Trim());
                    if (byApp != null) return byApp;
                }
            }
            catch { }

            GameInfo byName = ByFolderName(Path.GetFileName(dir));
            if (byName != null) return byName;

            // call_to_arms.exe is both cta's and goh's: when more than one game owns the exe found,
            // the content of gamelogic.pak picks among them.
            List<GameInfo> byExe = new List<GameInfo>();
            // A game qualifies when any of its game or editor exes exists in one of its usual
            // folders.
            for (int i = 0; i < Games.Count; i++)
                if (FindExe(dir, Games[i].GameExes, Games[i].BinariesLayout).Length > 0
                    || FindExe(dir, Games[i].EditorExes, Games[i].BinariesLayout).Length > 0) byExe.Add(Games[i]);
            // With exactly one exe owner the pak is never read.
            GameInfo byContent = byExe.Count == 1 ? null : DetectByContent(dir);
            // With no owner, the pak's verdict is returned and may be null. Otherwise the pak's
            // pick wins only if it owns a found exe, else the first owner in Games order is
            // returned. For example, call_to_arms.exe alone yields cta and goh, and a pak judged
            // goh gives goh.
            return byExe.Count == 0 || byExe.Contains(byContent) ? byContent : byExe[0];
        }

        private static GameInfo ByFolderName(string folder)
        {
            string key = Squash(folder);
            if (key.Length == 0) return null;
            // The first key contained in the name wins. For example, "Men of War - Assault Squad
            // 2" squashes to "menofwarassaultsquad2", which meets "assaultsquad2" before
            // "assaultsquad" or "menofwar" and so gives as2.
            for (int i = 0; i < FolderKeys.Length; i++)
                if (key.IndexOf(FolderKeys[i][0], StringComparison.Ordinal) >= 0) return ById(FolderKeys[i][1]);
            return null;
        }

        private static string Squash(string s)
        {
            StringBuilder sb = new StringBuilder();
            // Only letters and digits survive, lower-cased, so spaces, dashes and colons never
            // affect a match.
            foreach (char c in (s ?? "").ToLowerInvariant())
                if (char.IsLetterOrDigit(c)) sb.Append(c);
            return sb.ToString();
        }

        /// <summary>
        /// The game told by resource\gamelogic.pak alone: Gates of Hell keeps its properties in a
        /// pak of their own and has no ammo folder, Call to Arms has no mgun folder, the rest is
        /// Assault Squad 2. Null when the pak can't be read.
        /// </summary>
        public static GameInfo DetectByContent(string gameDir)
        {
            // A null gameDir becomes "" so that Path.Combine does not throw, and File.Exists then
            // decides.
            string pakPath = Path.Combine(gameDir ?? "", "resource\\gamelogic.pak");
            if (!File.Exists(pakPath)) return null;
            List<string> names;
            try
            {
                // Any failure to open or list the pak gives null, the same result as a missing
                // pak.
                using (GamePak pak = new GamePak(pakPath)) names = pak.Names();
            }
            catch { return null; }
            if (names == null || names.Count == 0) return null;

            bool stuff = false, ammo = false, mgun = false;
            for (int i = 0; i < names.Count; i++)
            {
                // Names are brought to lower case with forward slashes and no leading slash before
                // the prefix tests.
                string rel = names[i].Replace('\\', '/').TrimStart('/').ToLowerInvariant();
                if (!rel.StartsWith("set/stuff/", StringComparison.Ordinal)) continue;
                stuff = true;
                if (rel.StartsWith("set/stuff/ammo/", StringComparison.Ordinal)) ammo = true;
                if (rel.StartsWith("set/stuff/mgun/", StringComparison.Ordinal)) mgun = true;
            }
            // Without any set/stuff entry the pak is not judged at all.
            if (!stuff) return null;
            // A pak without an ammo folder is goh only when properties.pak also exists. Otherwise
            // it falls to the mgun test, which gives cta without mgun and as2 with it.
            if (!ammo && File.Exists(Path.Combine(gameDir, "resource\\properties.pak"))) return ById("goh");
            if (!mgun) return ById("cta");
            return ById("as2");
        }

        public static GameInfo BySteamAppId(string appId)
        {
            // Matching is exact on the trimmed text. For example, "466940" finds cta through its
            // second id.
            string id = (appId ?? "").Trim();
            if (id.Length == 0) return null;
            for (int i = 0; i < Games.Count; i++)
                if (Array.IndexOf(Games[i].SteamAppIds, id) >= 0) return Games[i];
            return null;
        }

        /// <summary>
        /// The game whose English name (or the part before its colon) is the longest one found in a
        /// log's Product line; null when none is.
        /// </summary>
        public static GameInfo ByProductName(string product)
        {
            string p = Squash(product);
            if (p.Length == 0) return null;
            GameInfo best = null;
            int bestLen = 0;
            for (int i = 0; i < Games.Count; i++)
            {
                string n = Squash(Games[i].NameEn);
                int colon = Games[i].NameEn.IndexOf(':');
                string head = colon > 0 ? Squash(Games[i].NameEn.Substring(0, colon)) : n;
                // The full squashed name is tried before the part before the colon. The longest
                // hit wins, and ties keep the earlier game. For example, "Men of War: Red Tide"
                // squashes to "menofwarredtide": mow hits 8 characters and redtide's full name
                // hits 15, so redtide wins.
                string hit = p.IndexOf(n, StringComparison.Ordinal) >= 0 ? n
                    : p.IndexOf(head, StringComparison.Ordinal) >= 0 ? head : "";
                if (hit.Length > bestLen) { best = Games[i]; bestLen = hit.Length; }
            }
            return best;
        }

        public static GameInfo ByProfileFolderName(string folder)
        {
            if (string.IsNullOrEmpty(folder)) return null;
            for (int i = 0; i < Games.Count; i++)
                if (string.Equals(Games[i].ProfileFolder, folder.Trim(), StringComparison.OrdinalIgnoreCase)) return Games[i];
            return null;
        }

        /// <summary>&lt;my games&gt;\&lt;profile folder&gt;\profiles, or "" when there is no my-games folder.</summary>
        public static string ProfilesRoot(GameInfo game)
        {
            // A game without a profile folder, or an empty my-games root, yields "" rather than a
            // partial path.
            if (game == null || game.ProfileFolder.Length == 0) return "";
            string docs = GameLogProbe.MyGamesRoot();
            if (docs.Length == 0) return "";
            return Path.Combine(docs, game.ProfileFolder, "profiles");
        }

        public static string FindGameExe(GameInfo game, string gameDir)
        {
            return game == null ? "" : FindExe(gameDir, game.GameExes, game.BinariesLayout);
        }

        public static string FindEditorExe(GameInfo game, string gameDir)
        {
            return game == null ? "" : FindExe(gameDir, game.EditorExes, game.BinariesLayout);
        }

        private static string FindExe(string gameDir, string[] exes, bool binaries)
        {
            if (string.IsNullOrEmpty(gameDir)) return "";
            // Binaries-layout games look in binaries\x64, then binaries\x86, then the root, while
            // other games start at the root. Folders form the outer loop, so a later exe name in
            // an earlier folder beats an earlier name in a later folder.
            string[] subs = binaries ? new[] { "binaries\\x64", "binaries\\x86", "" } : new[] { "", "binaries\\x64", "binaries\\x86" };
            for (int s = 0; s < subs.Length; s++)
                for (int i = 0; i < exes.Length; i++)
                {
                    string p = subs[s].Length == 0 ? Path.Combine(gameDir, exes[i]) : Path.Combine(gameDir, subs[s], exes[i]);
                    if (File.Exists(p)) return p;
                }
            return "";
        }

        /// <summary>resource\set\interaction_entity of a MOD or game folder; "" when absent and not created.
        /// It is created only under a folder that exists: a plan for a MOD not yet there leaves the disk alone.</summary>
        public static string FindEntitySetDirectory(string baseDir, bool create)
        {
            if (string.IsNullOrEmpty(baseDir)) return "";
            string dir = Path.Combine(baseDir, "resource\\set\\interaction_entity");
            if (Directory.Exists(dir)) return dir;
            if (!create) return "";
            // The path is returned even when nothing was created, so callers can plan writes into
            // it.
            if (Directory.Exists(baseDir)) Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>The list printed by --help: id, year and name of every game.</summary>
        public static string DescribeGameList()
        {
            List<GameInfo> byIndex = new List<GameInfo>(Games);
            // Sorted by Index, the list runs in release-year order, and ids are padded to 14
            // characters so the years line up.
            byIndex.Sort(delegate(GameInfo a, GameInfo b) { return a.Index.CompareTo(b.Index); });
            StringBuilder sb = new StringBuilder("Games:");
            for (int i = 0; i < byIndex.Count; i++)
                sb.Append("\r\n  ").Append(byIndex[i].Id.PadRight(14)).Append(byIndex[i].Year).Append("  ").Append(byIndex[i].LocalizedName);
            return sb.ToString();
        }
    }
}
