/*
 * Maps a GameInfo to an engine family and answers, for that engine, where mods live under a game
 * folder and which features apply. The constructor derives the engine once from the game Id, and
 * the flag properties compare against it. The path methods go through FindExistingRoot, which
 * prefers a mods folder already on disk in any of three spellings, before falling back to a new
 * lowercase mods folder. Version asks ModManager first and then reads the first mod.info that
 * names a game version. EnsureModInfo writes a default mod.info only when none exists.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace TortaNor.Core
{
    // one place that answers "where do mods live for this release"
    public sealed class GameProfile
    {
        public readonly GameInfo Game;
        /// <summary>
        /// Engine family string from EngineOf; Modern and the flag properties below compare against
        /// it.
        /// </summary>
        public readonly string Engine;

        private GameProfile(GameInfo game)
        {
            Game = game;
            Engine = EngineOf(game);
        }

        public static GameProfile For(GameInfo game)
        {
            return new GameProfile(game);
        }

        /// <summary>
        /// Looks up game.Id after lowercasing it. A null game, a null Id or any unlisted Id gives
        /// "as2". Several Ids share "mow", for example "redtide" and "condemned".
        /// </summary>
        public static string EngineOf(GameInfo game)
        {
            if (game == null) return "as2";
            string id = (game.Id ?? "").ToLowerInvariant();
            if (id == "soldiers") return "soldiers";
            if (id == "fow") return "fow";
            if (id == "mow") return "mow";
            if (id == "redtide") return "mow";
            if (id == "assaultsquad") return "as";
            if (id == "vietnam") return "mow";
            if (id == "condemned") return "mow";
            if (id == "cta") return "cta";
            if (id == "coldwar") return "coldwar";
            if (id == "goh") return "goh";
            return "as2";
        }

        /// <summary>
        /// ModInfoText writes the version only for these engines; the others get an empty version.
        /// </summary>
        public bool Modern
        {
            get { return Engine == "as2" || Engine == "cta" || Engine == "coldwar" || Engine == "goh"; }
        }

        // the install target is always the mods directory
        public bool PrefersModsFolder
        {
            get { return true; }
        }

        /// <summary>
        /// Returns an existing mods folder in any listed spelling unchanged. Otherwise it returns
        /// gameDir\mods and creates it when create is true. A creation failure is ignored, so
        /// callers still get the path.
        /// </summary>
        public string ModsRoot(string gameDir, bool create)
        {
            if (string.IsNullOrEmpty(gameDir)) return "";
            // users sometimes drop a mod into <game>\Mods or <game>\MODS
            string existing = FindExistingRoot(gameDir);
            if (existing.Length > 0) return existing;

            string root = PrefersModsFolder ? Path.Combine(gameDir, "mods") : gameDir.TrimEnd('\\');
            if (create)
            {
                try { Directory.CreateDirectory(root); } catch { }
            }
            return root;
        }

        // "mods", "MODS" and "Mods" are all accepted
        public static string FindExistingRoot(string gameDir)
        {
            if (string.IsNullOrEmpty(gameDir)) return "";
            // Order matters only on case-sensitive file systems; on Windows the first spelling
            // already matches any casing.
            string[] candidates = new string[] { "mods", "MODS", "Mods" };
            for (int i = 0; i < candidates.Length; i++)
            {
                string path = Path.Combine(gameDir, candidates[i]);
                if (Directory.Exists(path)) return path;
            }
            return "";
        }

        public string InstallRoot(string gameDir, bool create)
        {
            return ModsRoot(gameDir, create);
        }

        public string ModDirectory(string gameDir, string modName)
        {
            return ModDirectory(gameDir, modName, false);
        }

        /// <summary>
        /// An empty or whitespace mod name returns the game folder itself, without a trailing
        /// backslash. The create flag goes to ModsRoot, which creates only the mods root, not the
        /// mod's own folder.
        /// </summary>
        public string ModDirectory(string gameDir, string modName, bool create)
        {
            if (string.IsNullOrEmpty(gameDir)) return "";
            string name = (modName ?? "").Trim();
            if (name.Length == 0) return gameDir.TrimEnd('\\');
            return Path.Combine(ModsRoot(gameDir, create), name);
        }

        // where an already installed mod lives, which also catches a stray copy next to the exe
        public string FindModDirectory(string gameDir, string modName)
        {
            if (string.IsNullOrEmpty(gameDir) || string.IsNullOrEmpty(modName)) return "";
            string name = modName.Trim();
            string root = FindExistingRoot(gameDir);
            if (root.Length > 0)
            {
                string p = Path.Combine(root, name);
                if (Directory.Exists(p)) return p;
            }
            // a mod with a mod.info may also sit directly under the game folder
            string loose = Path.Combine(gameDir.TrimEnd('\\'), name);
            // A loose folder counts only if it holds mod.info, so ordinary game subfolders are not
            // taken for mods.
            if (Directory.Exists(loose) && File.Exists(Path.Combine(loose, "mod.info"))) return loose;
            // Checking gameDir\mods last catches a lowercase mods folder when another spelling was
            // picked as the root.
            string nested = Path.Combine(gameDir.TrimEnd('\\'), "mods", name);
            if (Directory.Exists(nested)) return nested;
            return "";
        }

        /// <summary>
        /// Collects folders under the existing mods root, then folders directly under the game
        /// folder that hold mod.info. A name already seen is skipped case-insensitively, so a copy
        /// under the mods root wins over a loose one. The result is full paths sorted
        /// case-insensitively.
        /// </summary>
        public static List<string> FindModDirectories(GameInfo game, string gameDir)
        {
            List<string> found = new List<string>();
            if (string.IsNullOrEmpty(gameDir) || !Directory.Exists(gameDir)) return found;

            HashSet<string> seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            string root = FindExistingRoot(gameDir);
            if (root.Length > 0) AddModDirs(found, seen, root, false);
            AddModDirs(found, seen, gameDir.TrimEnd('\\'), true);
            found.Sort(StringComparer.OrdinalIgnoreCase);
            return found;
        }

        /// <summary>
        /// Hidden dot folders are skipped, and an unreadable root adds nothing. A name is marked
        /// seen only after the mod.info check, so a folder rejected for lacking mod.info does not
        /// block a later one with the same name.
        /// </summary>
        private static void AddModDirs(List<string> list, HashSet<string> seen, string root, bool requireInfo)
        {
            string[] dirs;
            try { dirs = Directory.GetDirectories(root); }
            catch { return; }

            for (int i = 0; i < dirs.Length; i++)
            {
                string name = Path.GetFileName(dirs[i]);
                if (name.StartsWith(".", StringComparison.Ordinal)) continue;
                if (requireInfo && !File.Exists(Path.Combine(dirs[i], "mod.info"))) continue;
                if (!seen.Add(name)) continue;
                list.Add(dirs[i]);
            }
        }

        /// <summary>
        /// ModManager.GameVersion is tried only with both a game and a folder. An empty answer
        /// falls through to the mods, and the result is empty when neither source gives a version.
        /// </summary>
        public string Version(string gameDir)
        {
            string v;
            if (Game != null && !string.IsNullOrEmpty(gameDir))
            {
                v = ModManager.GameVersion(Game, gameDir);
                if (!string.IsNullOrEmpty(v)) return v;
            }

            // otherwise the installed mods tell which build they were made for
            string inferred = VersionFromMods(gameDir);
            if (inferred.Length > 0) return inferred;
            return "";
        }

        /// <summary>
        /// Searches every mod.info below the mods root, or below the whole game folder when there
        /// is none. It returns the first file's maxGameVersion, else its minGameVersion, so the
        /// file order from GetFiles decides which mod wins. Unreadable files are skipped.
        /// </summary>
        private string VersionFromMods(string gameDir)
        {
            if (string.IsNullOrEmpty(gameDir)) return "";
            List<string> roots = new List<string>();
            string mods = FindExistingRoot(gameDir);
            if (mods.Length > 0) roots.Add(mods);
            else roots.Add(gameDir.TrimEnd('\\'));

            for (int r = 0; r < roots.Count; r++)
            {
                string[] infos;
                try { infos = Directory.GetFiles(roots[r], "mod.info", SearchOption.AllDirectories); }
                catch { continue; }
                for (int i = 0; i < infos.Length; i++)
                {
                    string text;
                    try { text = ByteUtil.ToAnsi(File.ReadAllBytes(infos[i])); }
                    catch { continue; }
                    // a mod carries the build it was made for
                    string v = ReadInfoValue(text, "maxGameVersion");
                    if (v.Length == 0) v = ReadInfoValue(text, "minGameVersion");
                    if (v.Length > 0) return v;
                }
            }
            return "";
        }

        /// <summary>
        /// Finds "{key" case-insensitively and returns the trimmed text between the next two double
        /// quotes; for example, {maxGameVersion "1.2.3"} gives 1.2.3. A missing key or quote gives
        /// an empty string.
        /// </summary>
        private static string ReadInfoValue(string text, string key)
        {
            if (text == null) return "";
            int at = text.IndexOf("{" + key, StringComparison.OrdinalIgnoreCase);
            if (at < 0) return "";
            int q1 = text.IndexOf('"', at);
            if (q1 < 0) return "";
            int q2 = text.IndexOf('"', q1 + 1);
            if (q2 < 0) return "";
            return text.Substring(q1 + 1, q2 - q1 - 1).Trim();
        }

        /// <summary>
        /// The name is lowercased, and an empty name becomes "mod". The same version string is
        /// passed twice to DefaultInfoText and is non-empty only for modern engines.
        /// </summary>
        public string ModInfoText(string modName, string version)
        {
            string safe = string.IsNullOrEmpty(modName) ? "MOD" : modName;
            safe = safe.ToLowerInvariant();
            string ver = Modern ? (version ?? "").Trim() : "";
            return ModEditor.DefaultInfoText(safe, ver, ver);
        }

        // only ever creates mod.info, never rewrites one that already exists
        public string EnsureModInfo(string modDir, string modName, string version)
        {
            // Returns the written path, or an empty string when modDir is empty, mod.info already
            // exists or the write fails. A failure is logged, not thrown. The folder is created
            // first so a brand-new mod directory works.
            if (string.IsNullOrEmpty(modDir)) return "";
            string path = Path.Combine(modDir, "mod.info");
            if (File.Exists(path)) return "";
            try
            {
                Directory.CreateDirectory(modDir);
                File.WriteAllText(path, ModInfoText(modName, version), ByteUtil.Ansi);
                return path;
            }
            catch (Exception ex)
            {
                Logger.Error("write mod.info failed: " + path, ex);
                return "";
            }
        }

        public string UnitsetRelative
        {
            get
            {
                // Every engine gets the same relative path.
                return "resource\\set\\multiplayer\\units\\vehicles.set";
            }
        }

        public bool UsesReinforcementUnitset
        {
            // Opposite of UsesConquestReinforcement: only goh skips the reinforcement unitset and
            // uses conquest reinforcement instead.
            get { return Engine != "goh"; }
        }

        public bool UsesConquestReinforcement
        {
            get { return Engine == "goh"; }
        }

        public bool SupportsBotPurchase
        {
            // Bot purchase is turned off for goh, soldiers and fow.
            get { return Engine != "goh" && Engine != "soldiers" && Engine != "fow"; }
        }

        public bool NeedsCrossVersionCompat
        {
            // VersionCompat decides this per engine family.
            get { return VersionCompat.Supported(Engine); }
        }
    }
}
