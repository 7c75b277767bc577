/*
 * Builds a sorted list of verified game installs by passing candidate folders from several sources
 * through one shared path. Each source normalizes a folder, checks that it exists, records it in a
 * case-insensitive seen set, and keeps it only if GameRegistry.Detect returns a game. Scan owns
 * the list and the seen set for one pass and calls the sources in a fixed order, so the earliest
 * source to reach a folder sets its Source label. Steam entries are then relabelled where a
 * profiles folder exists, and the list is sorted by game index, then by folder. AddManual merges
 * one folder into an existing list outside a scan.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;

namespace TortaNor.Core
{
    /// <summary>
    /// Finds Men of War / WarTech engine game installs across the machine.
    ///
    /// Strategies, in order:
    ///   1. the game directory we are already attached to (or the last one chosen);
    ///   2. Steam libraries, read from Steam's registry + libraryfolders.vdf;
    ///   3. registry uninstall entries (InstallLocation / DisplayName);
    ///   4. a shallow scan of the usual drive folders for well-known game names;
    ///   5. game folders reported by GameLogProbe.
    ///
    /// Every candidate folder is verified through GameRegistry.Detect().
    /// Results are de-duplicated by full path.
    /// </summary>
    internal static class GameScanner
    {
        /// <summary>
        /// Uninstall key paths read under HKLM. ScanUninstall also reads the first entry under HKCU
        /// but never reads the WOW6432Node entry there.
        /// </summary>
        private static readonly string[] UninstallRoots = new string[]
        {
            @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall",
            @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall"
        };

        /// <summary>
        /// A null or empty preferredDir is skipped by AddCandidate. Each call builds a new list and
        /// seen set, so nothing carries over between scans.
        /// </summary>
        public static System.Collections.Generic.List<GameInstall> Scan(string preferredDir)
        {
            var found = new List<GameInstall>();
            // Holds every normalized path already tried, including folders Detect rejected. A
            // folder reached by two sources is probed only once and keeps the first source's
            // label.
            var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            // 1. Whatever the user already has configured always comes first.
            AddCandidate(found, seen, preferredDir, "manual");

            // 2. Steam library folders, including secondary libraries.
            List<string> libraries = SteamLibraries();
            for (int i = 0; i < libraries.Count; i++)
            {
                // Games sit directly under steamapps\common. Only children whose names pass
                // LooksLikeMow are probed.
                string common = Path.Combine(libraries[i], @"steamapps\common");
                ScanChildren(found, seen, common, "steam");
            }

            // 3. Registry uninstall entries.
            ScanUninstall(found, seen);

            // 4. Shallow scan of standard game folders across fixed drives.
            ScanCommonFolders(found, seen);

            // 5. Game folders named in the games' own logs.
            ScanGameLogs(found, seen);

            // Mark profile folders we can see under Documents\My Games so the UI can
            // tell "Steam build" apart from "launcher has used this build".
            MarkProfileFolders(found);

            // Lower Game.Index comes first, and ties fall back to a case-insensitive path compare.
            // Example: index 1 at E:\B sorts before index 2 at C:\A. Two installs of index 1 at
            // D:\X and C:\Y sort as C:\Y, then D:\X.
            found.Sort(delegate(GameInstall a, GameInstall b)
            {
                // Order by game, then by folder.
                int rank = a.Game.Index.CompareTo(b.Game.Index);
                if (rank != 0) return rank;
                return String.Compare(a.Directory, b.Directory, StringComparison.OrdinalIgnoreCase);
            });

            return found;
        }

        /// <summary>Adds one manually chosen folder, verified and de-duplicated. Null if bad.</summary>
        public static GameInstall AddManual(List<GameInstall> list, string dir)
        {
            // A null list or an empty dir returns null and leaves the list unchanged.
            if (list == null || string.IsNullOrEmpty(dir)) return null;
            string full = Normalize(dir);
            if (!Directory.Exists(full)) return null;

            GameInfo g = GameRegistry.Detect(full);
            if (g == null) return null;

            // There is no seen set here, so duplicates are found by a linear, case-insensitive
            // compare of normalized paths. A match gets its Game refreshed from Detect but keeps
            // its original Source.
            for (int i = 0; i < list.Count; i++)
            {
                if (String.Equals(list[i].Directory, full, StringComparison.OrdinalIgnoreCase))
                {
                    list[i].Game = g;
                    return list[i];
                }
            }
            GameInstall inst = new GameInstall();
            inst.Game = g;
            inst.Directory = full;
            inst.Source = "manual";
            list.Add(inst);
            // Uses the same comparer as Scan, so the list stays ordered after the insert.
            list.Sort(delegate(GameInstall a, GameInstall b)
            {
                int rank = a.Game.Index.CompareTo(b.Game.Index);
                if (rank != 0) return rank;
                return String.Compare(a.Directory, b.Directory, StringComparison.OrdinalIgnoreCase);
            });
            return inst;
        }

        /// <summary>
        /// Strips whitespace and quotes, resolves the path to an absolute one, and drops trailing
        /// separators except on a root. Example: "C:\Games\MoW\" becomes C:\Games\MoW. C:\ stays
        /// C:\ because trimming would leave C:, which is drive-relative.
        /// </summary>
        private static string Normalize(string dir)
        {
            // A null dir or an illegal path throws inside the try. The fallback then does the same
            // trimming without resolving the path, and null becomes an empty string.
            try
            {
                string full = Path.GetFullPath(dir.Trim().Trim('"'));
                if (String.Equals(full, Path.GetPathRoot(full), StringComparison.OrdinalIgnoreCase)) return full;
                return full.TrimEnd(Path.DirectorySeparatorChar);
            }
            catch { return (dir ?? "").Trim().Trim('"').TrimEnd(Path.DirectorySeparatorChar); }
        }

        private static void AddCandidate(List<GameInstall> list, HashSet<string> seen,
                                         string dir, string source)
        {
            if (string.IsNullOrEmpty(dir)) return;
            string full = Normalize(dir);
            if (!Directory.Exists(full)) return;
            // seen.Add runs before Detect, so a rejected folder is also never retried by later
            // AddCandidate calls in this scan.
            if (!seen.Add(full)) return;

            GameInfo g = GameRegistry.Detect(full);
            if (g == null) return;

            GameInstall inst = new GameInstall();
            inst.Game = g;
            inst.Directory = full;
            inst.Source = source;
            list.Add(inst);
        }

        private static void ScanChildren(List<GameInstall> list, HashSet<string> seen,
                                         string parent, string source)
        {
            // One dived set is shared by the whole recursion started from this parent.
            HashSet<string> dived = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            ScanChildren(list, seen, parent, source, 0, dived);
        }

        /// <summary>
        /// Children of a folder whose names look like a Men of War game. If such a child
        /// is not detected as a game itself, we dive into it once.
        /// </summary>
        private static void ScanChildren(List<GameInstall> list, HashSet<string> seen,
                                         string parent, string source, int depth,
                                         HashSet<string> dived)
        {
            if (string.IsNullOrEmpty(parent) || !Directory.Exists(parent)) return;
            string[] dirs;
            try { dirs = Directory.GetDirectories(parent); }
            catch { return; }

            // Only the first 400 subfolders of a parent are examined, which bounds the time spent
            // on large folders such as a drive root.
            for (int i = 0; i < dirs.Length && i < 400; i++)
            {
                string name = Path.GetFileName(dirs[i]);
                if (name.StartsWith(".", StringComparison.Ordinal)) continue;
                if (!LooksLikeMow(name)) continue;

                string full = Normalize(dirs[i]);
                // wasListed is read before AddCandidate, so a folder that was already listed, or
                // is added by this call, is not entered. Only name-matching folders that Detect
                // rejects at depth 0 are dived into, so recursion stops at depth 1. Example: if
                // D:\Games\Men of War Pack is not detected, its matching children are probed but
                // never entered.
                bool wasListed = Listed(list, full);
                AddCandidate(list, seen, dirs[i], source);

                if (depth >= 1 || wasListed || Listed(list, full)) continue;
                // Stops the same normalized folder from being entered twice within this tree.
                if (!dived.Add(full)) continue;
                ScanChildren(list, seen, dirs[i], source, depth + 1, dived);
            }
        }

        /// <summary>
        /// Answers whether Detect accepted a path, which seen cannot tell because it also holds
        /// rejected folders.
        /// </summary>
        private static bool Listed(List<GameInstall> list, string full)
        {
            for (int i = 0; i < list.Count; i++)
                if (String.Equals(list[i].Directory, full, StringComparison.OrdinalIgnoreCase))
                    return true;
            return false;
        }

        private static bool LooksLikeMow(string name)
        {
            string n = (name ?? "").ToLowerInvariant();
            // A substring test on the lowercased name, so short keys such as "mow" also match
            // longer folder names that merely contain them. Extra hits only cost a Detect call. A
            // null name returns false.
            return n.Contains("men of war") || n.Contains("mow")
                || n.Contains("faces of war") || n.Contains("soldiers")
                || n.Contains("call to arms") || n.Contains("gates of hell")
                || n.Contains("battle of empires") || n.Contains("assault squad")
                || n.Contains("vietnam") || n.Contains("condemned") || n.Contains("red tide");
        }

        // ---- Steam libraries ---------------------------------------------------

        private static List<string> SteamLibraries()
        {
            // libs keeps discovery order, and add removes duplicates case-insensitively.
            List<string> libs = new List<string>();
            HashSet<string> add = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            // Steam's own install path usually holds the primary steamapps folder.
            List<string> steamRoots = new List<string>();
            // Registry values are gathered first, in this order. AddRegistryPath's duplicate check
            // is case-sensitive, so only exact repeats are dropped at this stage.
            AddRegistryPath(steamRoots, Registry.CurrentUser, @"Software\Valve\Steam", "SteamPath");
            AddRegistryPath(steamRoots, Registry.LocalMachine, @"SOFTWARE\WOW6432Node\Valve\Steam", "InstallPath");
            AddRegistryPath(steamRoots, Registry.LocalMachine, @"SOFTWARE\Valve\Steam", "InstallPath");
            AddRegistryPath(steamRoots, Registry.CurrentUser, @"Software\Valve\Steam", "InstallPath");

            // Fixed fallbacks so the scan still works when the registry is empty.
            AddFixed(steamRoots, Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) + @"\Steam");
            // AddFixed adds a fallback folder only if it exists on disk.
            AddFixed(steamRoots, Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + @"\Steam");
            AddFixed(steamRoots, @"C:\Steam");
            AddFixed(steamRoots, @"D:\Steam");

            for (int i = 0; i < steamRoots.Count; i++)
            {
                string steamPath = steamRoots[i];
                // A root counts as a library only if it holds a steamapps folder, and only then is
                // its libraryfolders.vdf read.
                if (!Directory.Exists(Path.Combine(steamPath, "steamapps"))) continue;
                if (add.Add(steamPath)) libs.Add(steamPath);

                string vdf = Path.Combine(steamPath, @"steamapps\libraryfolders.vdf");
                if (!File.Exists(vdf)) continue;
                string text;
                try
                {
                    text = File.ReadAllText(vdf);
                }
                catch { continue; }

                // Modern format: "path" "D:\\SteamLibrary"
                foreach (System.Text.RegularExpressions.Match m in
                         System.Text.RegularExpressions.Regex.Matches(text, @"""path""\s*""([^""]+)"""))
                {
                    // A matched library is kept only if it holds a steamapps folder, and the add
                    // set drops libraries found more than once.
                    string p = Unescape(m.Groups[1].Value);
                    if (p.Length > 0 && Directory.Exists(Path.Combine(p, "steamapps")))
                        if (add.Add(p)) libs.Add(p);
                }
                // Legacy format: "1" "D:\\SteamLibrary"
                foreach (System.Text.RegularExpressions.Match m in
                         System.Text.RegularExpressions.Regex.Matches(text, @"""\d+""\s*""([^""]+)"""))
                {
                    // In modern files this pattern also matches numeric key/value pairs that are
                    // not paths. Those are dropped unless the value names a folder containing
                    // steamapps.
                    string p = Unescape(m.Groups[1].Value);
                    if (p.Length > 0 && Directory.Exists(Path.Combine(p, "steamapps")))
                        if (add.Add(p)) libs.Add(p);
                }
            }
            return libs;
        }

        /// <summary>VDF stores paths with doubled backslashes; collapse them.</summary>
        private static string Unescape(string s)
        {
            // Example: the raw value D:\\SteamLibrary\\ becomes D:\SteamLibrary. A null input
            // gives an empty string, which the callers then skip.
            return (s ?? "").Replace(@"\\", @"\").TrimEnd(Path.DirectorySeparatorChar);
        }

        private static void AddRegistryPath(List<string> list, RegistryKey root, string key, string value)
        {
            try
            {
                // Any registry error, such as denied access, is swallowed and adds nothing. A
                // value that is not a string becomes null through the as cast and is ignored.
                using (RegistryKey k = root.OpenSubKey(key))
                {
                    if (k == null) return;
                    string v = k.GetValue(value) as string;
                    if (!string.IsNullOrEmpty(v) && !list.Contains(v)) list.Add(v);
                }
            }
            catch { }
        }

        private static void AddFixed(List<string> list, string path)
        {
            if (!string.IsNullOrEmpty(path) && Directory.Exists(path) && !list.Contains(path))
                list.Add(path);
        }

        // ---- Uninstall registry -------------------------------------------------

        private static void ScanUninstall(List<GameInstall> list, HashSet<string> seen)
        {
            for (int r = 0; r < UninstallRoots.Length; r++)
            {
                // The native uninstall path is read under both HKLM and HKCU, and the WOW6432Node
                // path under HKLM only.
                ScanUninstallKey(list, seen, Registry.LocalMachine, UninstallRoots[r]);
                if (r == 0) ScanUninstallKey(list, seen, Registry.CurrentUser, UninstallRoots[r]);
            }
        }

        private static void ScanUninstallKey(List<GameInstall> list, HashSet<string> seen,
                                             RegistryKey root, string path)
        {
            try
            {
                using (RegistryKey parent = root.OpenSubKey(path))
                {
                    if (parent == null) return;
                    string[] subKeys = parent.GetSubKeyNames();
                    // Each subkey has its own try block, so one unreadable entry does not end the
                    // loop.
                    for (int i = 0; i < subKeys.Length; i++)
                    {
                        try
                        {
                            using (RegistryKey k = parent.OpenSubKey(subKeys[i]))
                            {
                                if (k == null) continue;
                                string name = k.GetValue("DisplayName") as string;
                                // Entries with no DisplayName reach LooksLikeMow as null and are
                                // skipped.
                                if (!LooksLikeMow(name)) continue;
                                string loc = k.GetValue("InstallLocation") as string;
                                if (string.IsNullOrEmpty(loc)) continue;
                                // InstallLocation itself is probed, not its children.
                                AddCandidate(list, seen, loc, "registry");
                            }
                        }
                        catch { }
                    }
                }
            }
            catch { }
        }

        // ---- Fixed drives ---------------------------------------------------------

        /// <summary>
        /// Drive-level probe of the usual game and Steam library folders on every fixed drive.
        /// </summary>
        private static void ScanCommonFolders(List<GameInstall> list, HashSet<string> seen)
        {
            DriveInfo[] drives;
            try { drives = DriveInfo.GetDrives(); }
            catch { return; }

            for (int i = 0; i < drives.Length; i++)
            {
                DriveInfo d = drives[i];
                try
                {
                    // Reading DriveType or IsReady can throw for some drives, and such drives are
                    // skipped.
                    if (d.DriveType != DriveType.Fixed || !d.IsReady) continue;
                }
                catch { continue; }

                string root = d.RootDirectory.FullName;
                // The drive root must stay last, because the loop below picks out the root by the
                // final index.
                string[] paths = new string[]
                {
                    Path.Combine(root, "Games"),
                    Path.Combine(root, @"SteamLibrary\steamapps\common"),
                    Path.Combine(root, @"Program Files (x86)\Steam\steamapps\common"),
                    Path.Combine(root, @"Program Files\Steam\steamapps\common"),
                    Path.Combine(root, "GOG Games"),
                    root
                };
                for (int p = 0; p < paths.Length; p++)
                {
                    string path = paths[p];
                    if (!Directory.Exists(path)) continue;
                    // The drive root itself may hold the game; its children are scanned too.
                    if (p == paths.Length - 1)
                    {
                        // The root is probed directly and then its children. The other folders in
                        // the list only have their children probed.
                        AddCandidate(list, seen, path, "folder");
                        ScanChildren(list, seen, path, "folder");
                    }
                    else
                        ScanChildren(list, seen, path, "folder");
                }
            }
        }

        // ---- Game logs -------------------------------------------------------------

        /// <summary>
        /// Adds the game folders reported by GameLogProbe. A folder that GameRegistry does
        /// not recognise is still added when GameLogProbe can match it to a game.
        /// </summary>
        private static void ScanGameLogs(List<GameInstall> list, HashSet<string> seen)
        {
            List<GameLogProbe.Entry> found;
            try { found = GameLogProbe.All(); }
            catch { return; }

            for (int i = 0; i < found.Count; i++)
            {
                GameLogProbe.Entry e = found[i];
                // Entries that are null or report no game folder are ignored.
                if (e == null || !e.HasGameDir) continue;
                string dir = Normalize(e.GameDir);
                // The check uses Listed rather than seen, so a folder that Detect rejected earlier
                // can still be matched by GameLogProbe.
                if (Listed(list, dir)) continue;

                GameInfo g = GameRegistry.Detect(dir);
                if (g == null)
                {
                    g = GameLogProbe.MatchGame(e);
                    if (g == null) continue;
                    GameInstall fromLog = new GameInstall();
                    fromLog.Game = g;
                    fromLog.Directory = dir;
                    fromLog.Source = "gamelog";
                    // The folder is added to seen by hand, since AddCandidate is bypassed on this
                    // branch.
                    seen.Add(dir);
                    list.Add(fromLog);
                    continue;
                }
                // Detected folders still go through AddCandidate for its existence and seen
                // checks.
                AddCandidate(list, seen, dir, "gamelog");
            }
        }

        /// <summary>Tiny cue for the UI: a Steam folder whose game has a profiles folder.</summary>
        private static void MarkProfileFolders(List<GameInstall> list)
        {
            // If the My Games root is missing, no entries are relabelled.
            string docs = GameLogProbe.MyGamesRoot();
            if (!Directory.Exists(docs)) return;

            for (int i = 0; i < list.Count; i++)
            {
                GameInstall inst = list[i];
                if (inst.Game == null || string.IsNullOrEmpty(inst.Game.ProfileFolder)) continue;
                string prof = Path.Combine(docs, inst.Game.ProfileFolder, "profiles");
                // Only entries whose Source is "steam" are relabelled. This runs before the sort,
                // so it does not affect ordering.
                if (Directory.Exists(prof) && inst.Source == "steam")
                    inst.Source = "steam+profiles";
            }
        }
    }
}
