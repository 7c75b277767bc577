/*
 * Scans a game's mod folders, reads each folder's mod.info for a display name and a game-version
 * range, and marks a mod enabled when its folder name or display name matches an entry in the
 * "mods" block of profile options files. List combines GameVersion, EnabledMods and the game's
 * directory enumeration into ModEntry objects. It keeps the last result in a lock-guarded static
 * cache, reused for 20 seconds while the key stays the same. SetEnabled resolves the entry name,
 * gathers options files through OptionsFiles and rewrites only the mods block bytes of each file,
 * making a one-time .backup copy first. It clears the cache when any file changed. Entries may
 * carry a ":digits" suffix, which matching ignores.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace TortaNor.Core
{
    /// <summary>
    /// Mod detection and activation. A mod counts as enabled when its id is listed in the "mods" block
    /// of a profile's options.set; its mod.info may name a minGameVersion / maxGameVersion range.
    /// </summary>
    public static class ModManager
    {
        // mods 扫描缓存：Mod 页切换过滤 / 排序 / 勾选时，不必每次重扫磁盘、重解析 mod.info、重读 options.set。
        // 短 TTL 兜底外部改动；InvalidateCache() 在会写盘的操作之后立刻失效。
        private static readonly object _cacheLock = new object();
        /// <summary>
        /// Key of the stored scan; an empty value can never equal a real key, because every real
        /// key contains two '|' separators.
        /// </summary>
        private static string _cacheKey = "";
        /// <summary>
        /// UTC time the cache was filled; List treats a cache older than 20 seconds as stale.
        /// </summary>
        private static DateTime _cacheAt = DateTime.MinValue;
        /// <summary>
        /// The list last built by List; on a cache hit callers receive this same list object, not a
        /// copy.
        /// </summary>
        private static List<ModEntry> _cache;

        /// <summary>
        /// Forces the next List call to rescan; SetEnabled calls it whenever at least one file was
        /// written. Clearing both the list and the key makes the hit test fail on two conditions.
        /// </summary>
        public static void InvalidateCache()
        {
            lock (_cacheLock)
            {
                _cache = null;
                _cacheKey = "";
            }
        }

        /// <summary>
        /// Uses no profile filter, so enabled state is merged from every profile's options files,
        /// and folder sizes are computed.
        /// </summary>
        public static List<ModEntry> List(GameInfo game, string gameDir)
        {
            return List(game, gameDir, "");
        }

        /// <summary>
        /// Keeps folder sizes on, the slowest part of a scan.
        /// </summary>
        public static List<ModEntry> List(GameInfo game, string gameDir, string profileName)
        {
            return List(game, gameDir, profileName, true);
        }

        /// <summary>
        /// In-memory hot cache, keyed by gameDir + profile + whether size is needed. Mod page's search /
        /// sort / tick reuse the already-scanned list instead of re-walking the disk; the short
        /// TTL is the safety net for external changes.
        /// </summary>
        public static List<ModEntry> List(GameInfo game, string gameDir, string profileName, bool withSize)
        {
            // Example: gameDir "C:\G", profile "" and sizes wanted give "C:\G||1"; null and empty
            // inputs produce the same key.
            string key = (gameDir ?? "") + "|" + (profileName ?? "") + "|" + (withSize ? "1" : "0");
            lock (_cacheLock)
            {
                // A hit needs a stored list, an identical key and an age under 20 seconds. The
                // lock is not held during the scan, so two concurrent misses may both scan, and
                // the later store replaces the earlier one.
                if (_cache != null && _cacheKey == key && (DateTime.UtcNow - _cacheAt).TotalSeconds < 20)
                    return _cache;
            }

            List<ModEntry> result = new List<ModEntry>();
            // An empty or absent game directory yields an empty list, which is returned without
            // being cached.
            if (string.IsNullOrEmpty(gameDir) || !Directory.Exists(gameDir)) return result;

            // Read once per scan and shared by every entry's compatibility check.
            string gameVersion = GameVersion(game, gameDir);
            // Read once per scan; with an empty profile name it is the union of entries from all
            // profiles.
            List<string> enabled = EnabledMods(game, gameDir, profileName);

            // 走所属游戏指定的枚举方式
            List<string> modDirs = GameProfile.FindModDirectories(game, gameDir);
            for (int i = 0; i < modDirs.Count; i++)
            {
                string dir = modDirs[i];
                // The folder name serves as both id and display name until mod.info supplies a
                // name.
                string folder = new DirectoryInfo(dir).Name;
                ModEntry e = new ModEntry();
                e.Name = folder;
                e.Directory = dir;
                e.DisplayName = folder;

                // Must run before the Enabled test below, because that test also uses the
                // DisplayName which ReadInfo may replace.
                ReadInfo(e, Path.Combine(dir, "mod.info"));

                // Example: the entry "TestMod:0" marks the folder "TestMod" enabled, because
                // matching ignores case and strips a numeric suffix from the entry.
                e.Enabled = Contains(enabled, folder) || Contains(enabled, e.DisplayName);
                if (withSize)
                    e.SizeBytes = DirSize(dir);

                // CheckVersion may overwrite the Note set by ReadInfo, for example replacing
                // "mod.info missing" with "game version unknown".
                CheckVersion(e, gameVersion);

                result.Add(e);
            }
            // Stored under the key computed before the scan.
            lock (_cacheLock)
            {
                _cache = result;
                _cacheKey = key;
                _cacheAt = DateTime.UtcNow;
            }
            return result;
        }

        private static bool Contains(List<string> list, string name)
        {
            // Null or empty names never match anything.
            if (string.IsNullOrEmpty(name)) return false;
            for (int i = 0; i < list.Count; i++)
            {
                if (Matches(list[i], name))
                    return true;
            }
            return false;
        }

        // 一个 options.set 条目要和某个 mod 对上号：完全一致算匹配，或者它的去掉 "active 标记" 之后的 id 一致。
        private static bool Matches(string entry, string name)
        {
            // Only the entry is stripped of its suffix, never the name, so the entry "A" does not
            // match the name "A:0".
            return string.Equals(entry, name, StringComparison.OrdinalIgnoreCase)
                || string.Equals(ModKeyOf(entry), name, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// options.set 里 mods 段的条目可能写成 "TestMod" 或者 "TestMod:0"：冒号后面是数字标记，前面那段是 id。
        /// 冒号后不是纯数字时，整段就是 id。
        /// </summary>
        internal static string ModKeyOf(string entry)
        {
            if (string.IsNullOrEmpty(entry)) return "";
            // Uses the last colon, so "Ns:Mod:3" yields "Ns:Mod".
            int colon = entry.LastIndexOf(':');
            // No colon, or a colon in the first position, keeps the whole entry; ":5" stays ":5".
            if (colon <= 0) return entry;
            for (int i = colon + 1; i < entry.Length; i++)
            {
                char c = entry[i];
                if (c < '0' || c > '9') return entry;   // 冒号后不是数字，不算标记
            }
            // "TestMod:0" yields "TestMod". "TestMod:" also yields "TestMod", because the digit
            // loop runs zero times.
            return entry.Substring(0, colon);
        }

        /// <summary>
        /// 按文件夹名或 mod.info 里的 name 找到对应的 mod，返回它的 name（options.set 里写的是这个）；
        /// 找不到就原样返回。
        /// </summary>
        internal static string EntryNameFor(GameInfo game, string gameDir, string modName)
        {
            if (string.IsNullOrEmpty(modName)) return modName;
            List<string> modDirs;
            // If enumeration fails, the caller's name is used unchanged.
            try { modDirs = GameProfile.FindModDirectories(game, gameDir); }
            catch { return modName; }
            for (int i = 0; i < modDirs.Count; i++)
            {
                string folder = new DirectoryInfo(modDirs[i]).Name;
                string display = folder;
                try
                {
                    string info = Path.Combine(modDirs[i], "mod.info");
                    if (File.Exists(info))
                    {
                        // Same "name" lookup as ReadInfo; a read failure leaves the folder name as
                        // the display name.
                        string value = ReadValue(ByteUtil.ToAnsi(File.ReadAllBytes(info)), "name");
                        if (!string.IsNullOrEmpty(value)) display = value;
                    }
                }
                catch { }

                // The first directory whose folder name, display name or suffix-stripped display
                // name equals modName wins. Its display name is returned, since that is the form
                // written into options.set.
                if (string.Equals(folder, modName, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(display, modName, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(ModKeyOf(display), modName, StringComparison.OrdinalIgnoreCase))
                    return display;
            }
            return modName;
        }

        private static void ReadInfo(ModEntry e, string infoPath)
        {
            // HasInfo is left unchanged and DisplayName stays the folder name.
            if (!File.Exists(infoPath))
            {
                e.Note = "mod.info missing";
                return;
            }
            e.HasInfo = true;

            string text;
            // HasInfo is already true here, so an unreadable file leaves a mod marked as having
            // info but with no name or version range.
            try { text = ByteUtil.ToAnsi(File.ReadAllBytes(infoPath)); }
            catch { return; }

            string name = ReadValue(text, "name");
            if (!string.IsNullOrEmpty(name)) e.DisplayName = name;
            // A missing key gives an empty string, which CheckVersion treats as no bound.
            e.MinVersion = ReadValue(text, "minGameVersion");
            e.MaxVersion = ReadValue(text, "maxGameVersion");
        }

        private static string ReadValue(string text, string key)
        {
            // Finds "{key" ignoring case and returns the text between the next two double quotes.
            // Example: {name = "Cool Mod"} yields Cool Mod. Without the key or without a closing
            // quote it returns "".
            int i = text.IndexOf("{" + key, StringComparison.OrdinalIgnoreCase);
            if (i < 0) return "";
            int q1 = text.IndexOf('"', i);
            if (q1 < 0) return "";
            int q2 = text.IndexOf('"', q1 + 1);
            if (q2 < 0) return "";
            return text.Substring(q1 + 1, q2 - q1 - 1);
        }

        private static void CheckVersion(ModEntry e, string gameVersion)
        {
            // Without a known game version no range check runs, and Compatible is left as it is.
            if (string.IsNullOrEmpty(gameVersion))
            {
                e.Note = "game version unknown";
                return;
            }
            // Example: game "1.2" with minimum "1.10" compares 2 with 10, gets -1, and produces
            // the note "needs >= 1.10 (game 1.2)".
            if (!string.IsNullOrEmpty(e.MinVersion) && CompareVersion(gameVersion, e.MinVersion) < 0)
            {
                e.Compatible = false;
                e.Note = "needs >= " + e.MinVersion + " (game " + gameVersion + ")";
                return;
            }
            // The maximum is checked only when the minimum passed, so at most one range note is
            // written.
            if (!string.IsNullOrEmpty(e.MaxVersion) && CompareVersion(gameVersion, e.MaxVersion) > 0)
            {
                e.Compatible = false;
                e.Note = "needs <= " + e.MaxVersion + " (game " + gameVersion + ")";
            }
        }

        public static int CompareVersion(string a, string b)
        {
            // Compares dot-separated parts as integers, with null treated as "" and missing parts
            // as 0. Examples: "1.2" against "1.2.0" gives 0, and "1.10" against "1.9" gives 1.
            string[] pa = (a ?? "").Split('.');
            string[] pb = (b ?? "").Split('.');
            int count = Math.Max(pa.Length, pb.Length);
            for (int i = 0; i < count; i++)
            {
                int x = i < pa.Length ? ToInt(pa[i]) : 0;
                int y = i < pb.Length ? ToInt(pb[i]) : 0;
                if (x != y) return x < y ? -1 : 1;
            }
            return 0;
        }

        private static int ToInt(string s)
        {
            int v;
            // The part is trimmed first; anything int.TryParse rejects, such as "3b" or "", counts
            // as 0.
            return int.TryParse(s.Trim(), out v) ? v : 0;
        }

        private static long DirSize(string dir)
        {
            // 统计一个 mod 目录的总大小：先收集它下面所有子目录，多于一个时并行统计各目录里的文件再加总。
            long size = 0;
            try
            {
                List<string> dirs = new List<string>();
                dirs.Add(dir);
                // The mod folder itself is first, so parts[0] always belongs to it, and the
                // collected subdirectories follow it.
                FileScan.CollectDirectories(dir, dirs);

                // One slot per directory lets each parallel worker write only its own index
                // without locking; the slots are summed serially afterwards.
                long[] parts = new long[dirs.Count];
                if (dirs.Count > 1)
                {
                    // Inside the parallel body a failing directory contributes 0 instead of
                    // aborting the other directories.
                    Parallel.For(0, dirs.Count, i =>
                    {
                        try
                        {
                            FileInfo[] files = new DirectoryInfo(dirs[i]).GetFiles();
                            foreach (FileInfo f in files) parts[i] += f.Length;
                        }
                        catch { }
                    });
                }
                else
                {
                    // Single-directory case, read inline; an exception here reaches the outer
                    // catch.
                    FileInfo[] files = new DirectoryInfo(dirs[0]).GetFiles();
                    foreach (FileInfo f in files) parts[0] += f.Length;
                }
                for (int i = 0; i < parts.Length; i++) size += parts[i];
            }
            catch { }
            // Returns 0 when collecting the directories fails, and never throws.
            return size;
        }

        public static string GameVersion(GameInfo game, string gameDir)
        {
            // last profile by name with a settings.set -> lastGameVersion
            string root = GameRegistry.ProfilesRoot(game);
            if (!string.IsNullOrEmpty(root) && Directory.Exists(root))
            {
                string[] profiles;
                try { profiles = Directory.GetDirectories(root); }
                catch { profiles = new string[0]; }
                // Profiles are sorted by name ignoring case and walked from last to first. The
                // alphabetically greatest profile with a non-empty lastGameVersion wins: with
                // "alpha" and "zed" both set, zed's value is returned.
                Array.Sort(profiles, StringComparer.OrdinalIgnoreCase);
                for (int i = profiles.Length - 1; i >= 0; i--)
                {
                    // The profile's own folder is checked before its "player" subfolder.
                    string[] candidates = new string[]
                    {
                        Path.Combine(profiles[i], "settings.set"),
                        Path.Combine(profiles[i], "player\\settings.set")
                    };
                    foreach (string c in candidates)
                    {
                        if (!File.Exists(c)) continue;
                        try
                        {
                            string v = ReadValue(ByteUtil.ToAnsi(File.ReadAllBytes(c)), "lastGameVersion");
                            if (!string.IsNullOrEmpty(v)) return v;
                        }
                        catch { }
                    }
                }
            }
            // "" means the version is unknown; CheckVersion then only adds a note.
            return "";
        }

        /// <summary>The "mods" entries of the profiles' options.set files.</summary>
        public static List<string> EnabledMods(GameInfo game, string gameDir)
        {
            return EnabledMods(game, gameDir, "");
        }

        public static List<string> EnabledMods(GameInfo game, string gameDir, string profileName)
        {
            // Duplicates across files are skipped through Contains, and the first spelling seen is
            // kept. An existing "A:0" absorbs a later "A", but an existing "A" does not absorb a
            // later "A:0".
            List<string> result = new List<string>();
            List<string> optionsPaths = OptionsFiles(game, gameDir, profileName);
            for (int p = 0; p < optionsPaths.Count; p++)
            {
                List<string> names = ReadModNames(optionsPaths[p]);
                for (int j = 0; j < names.Count; j++)
                {
                    if (!Contains(result, names[j]))
                        result.Add(names[j]);
                }
            }
            return result;
        }

        /// <summary>Enables or disables a mod in the options.set files of the given profile (all profiles when empty); returns how many files changed.</summary>
        public static int SetEnabled(GameInfo game, string gameDir, string modName, bool enabled)
        {
            return SetEnabled(game, gameDir, "", modName, enabled);
        }

        public static int SetEnabled(GameInfo game, string gameDir, string profileName, string modName, bool enabled)
        {
            int changed = 0;
            // 写进 options.set 的得是 mod.info 里的 name；只写文件夹名可能和已有条目对不上。
            string entryName = EntryNameFor(game, gameDir, modName);
            List<string> files = OptionsFiles(game, gameDir, profileName);
            for (int i = 0; i < files.Count; i++)
            {
                // The count includes a file whose options_x86.set sibling alone changed. When
                // OptionsFiles also lists that sibling, the later visit finds it already in the
                // target state and returns false.
                if (UpdateOptions(files[i], modName, entryName, enabled)) changed++;
            }
            // The cache is cleared only when something was actually written.
            if (changed > 0) InvalidateCache();
            return changed;
        }

        private static List<string> OptionsFiles(GameInfo game, string gameDir)
        {
            return OptionsFiles(game, gameDir, "");
        }

        private static List<string> OptionsFiles(GameInfo game, string gameDir, string profileName)
        {
            List<string> result = new List<string>();
            bool onlyThisProfile = !string.IsNullOrEmpty(profileName);

            // Two roots are searched: the registry's profiles root, with four candidate files per
            // profile, and gameDir\profiles, with only options.set.
            string root = GameRegistry.ProfilesRoot(game);
            if (!string.IsNullOrEmpty(root) && Directory.Exists(root))
            {
                string[] profiles;
                try { profiles = Directory.GetDirectories(root); }
                catch { profiles = new string[0]; }
                for (int i = 0; i < profiles.Length; i++)
                {
                    // 指定了档名时只动那一档的文件。
                    if (onlyThisProfile && !string.Equals(Path.GetFileName(profiles[i]), profileName, StringComparison.OrdinalIgnoreCase))
                        continue;
                    // AddIfExists skips files that do not exist and paths already listed (compared
                    // ignoring case), so a file reached from both roots appears once.
                    AddIfExists(result, Path.Combine(profiles[i], "options.set"));
                    AddIfExists(result, Path.Combine(profiles[i], "options_x86.set"));
                    AddIfExists(result, Path.Combine(profiles[i], "player\\options.set"));
                    AddIfExists(result, Path.Combine(profiles[i], "player\\options_x86.set"));
                }
            }

            string sir = string.IsNullOrEmpty(gameDir) ? "" : Path.Combine(gameDir, "profiles");
            if (!string.IsNullOrEmpty(sir) && Directory.Exists(sir))
            {
                string[] profiles;
                try { profiles = Directory.GetDirectories(sir); }
                catch { profiles = new string[0]; }
                for (int i = 0; i < profiles.Length; i++)
                {
                    if (onlyThisProfile && !string.Equals(Path.GetFileName(profiles[i]), profileName, StringComparison.OrdinalIgnoreCase))
                        continue;
                    AddIfExists(result, Path.Combine(profiles[i], "options.set"));
                }
            }
            return result;
        }

        public static List<ProfileEntry> Profiles(GameInfo game, string gameDir)
        {
            List<ProfileEntry> result = new List<ProfileEntry>();
            // The registry root is collected first, so when both roots hold a profile with the
            // same name, its directory is the one kept.
            CollectProfiles(GameRegistry.ProfilesRoot(game), result);
            if (!string.IsNullOrEmpty(gameDir))
                CollectProfiles(Path.Combine(gameDir, "profiles"), result);
            result.Sort(delegate(ProfileEntry a, ProfileEntry b) { return string.Compare(a.Name, b.Name, StringComparison.OrdinalIgnoreCase); });
            return result;
        }

        private static void CollectProfiles(string root, List<ProfileEntry> list)
        {
            if (string.IsNullOrEmpty(root) || !Directory.Exists(root)) return;
            string[] profiles;
            try { profiles = Directory.GetDirectories(root); }
            catch { return; }
            for (int i = 0; i < profiles.Length; i++)
            {
                string name = Path.GetFileName(profiles[i]);
                bool exists = false;
                for (int k = 0; k < list.Count; k++)
                {
                    if (string.Equals(list[k].Name, name, StringComparison.OrdinalIgnoreCase))
                    {
                        exists = true;
                        break;
                    }
                }
                if (exists) continue;
                ProfileEntry profile = new ProfileEntry();
                profile.Name = name;
                profile.Directory = profiles[i];
                list.Add(profile);
            }
        }

        private static void AddIfExists(List<string> list, string path)
        {
            if (!File.Exists(path)) return;
            for (int i = 0; i < list.Count; i++)
            {
                if (string.Equals(list[i], path, StringComparison.OrdinalIgnoreCase))
                    return;
            }
            list.Add(path);
        }

        /// <summary>Reads the string entries of the options.set "mods" block.</summary>
        private static List<string> ReadModNames(string optionsPath)
        {
            try
            {
                // A read failure yields an empty list, so that file counts as having no enabled
                // mods.
                return ReadModNames(File.ReadAllBytes(optionsPath));
            }
            catch
            {
                return new List<string>();
            }
        }

        private static List<string> ReadModNames(byte[] raw)
        {
            List<string> result = new List<string>();
            int start, open, close;
            if (!FindModsBlock(raw, out start, out open, out close))
                return result;

            int cursor = open + 1;
            while (cursor < close)
            {
                // Every quoted string between the block's braces becomes an entry, nested
                // sub-blocks included. The bytes are decoded and trimmed, and empty strings are
                // dropped. Example: {mods "A:0" "B" } gives ["A:0", "B"].
                int q1 = IndexOfByte(raw, (byte)'"', cursor, close);
                if (q1 < 0) break;
                int q2 = IndexOfByte(raw, (byte)'"', q1 + 1, close);
                if (q2 < 0) break;
                string name = ByteUtil.ToAnsi(raw, q1 + 1, q2 - q1 - 1).Trim();
                // This duplicate check is exact and case-sensitive, unlike the Contains helper.
                if (name.Length > 0 && !result.Contains(name))
                    result.Add(name);
                cursor = q2 + 1;
            }
            return result;
        }

        // options.set 中 mods 段所有位置：左花括号到匹配的右花括号之间（含两侧花括号）
        private static bool FindModsBlock(byte[] raw, out int start, out int open, out int close)
        {
            start = -1;
            open = -1;
            close = -1;
            byte[] key = Encoding.ASCII.GetBytes("{mods");
            int from = 0;
            while (true)
            {
                // Searches ignoring ASCII case; a match followed by a word byte, such as
                // "{modsExtra", is skipped and the search resumes after it.
                int idx = IndexOfAscii(raw, key, from, raw.Length);
                if (idx < 0) return false;
                int after = idx + key.Length;
                // A key that ends the file is also accepted; the brace matching below then finds
                // no close and the method returns false.
                if (after >= raw.Length || !IsWordByte(raw[after]))
                {
                    start = idx;
                    break;
                }
                from = idx + key.Length;
            }
            // The block begins at the '{' of "{mods", so start and open are the same index.
            open = start;
            int depth = 0;
            bool inString = false;
            for (int i = open; i < raw.Length; i++)
            {
                byte b = raw[i];
                // Quotes toggle string mode, so braces inside names are not counted. Depth rises
                // to 1 at the opening brace, and close is the '}' that brings it back to 0.
                if (b == '"') { inString = !inString; continue; }
                if (inString) continue;
                if (b == '{')
                {
                    depth++;
                }
                else if (b == '}')
                {
                    depth--;
                    if (depth == 0) { close = i; return true; }
                }
            }
            return false;
        }

        private static bool IsWordByte(byte b)
        {
            // Bytes of 128 and above count as word bytes, so a key followed by non-ASCII text is
            // not taken as a boundary.
            return (b >= (byte)'a' && b <= (byte)'z')
                || (b >= (byte)'A' && b <= (byte)'Z')
                || (b >= (byte)'0' && b <= (byte)'9')
                || b >= 128;
        }

        private static int IndexOfByte(byte[] raw, byte value, int from, int to)
        {
            // Searches the half-open range [from, to), clamped to the array; returns -1 when the
            // byte is absent.
            for (int i = Math.Max(0, from); i < to && i < raw.Length; i++)
            {
                if (raw[i] == value) return i;
            }
            return -1;
        }

        private static int IndexOfAscii(byte[] raw, byte[] needle, int from, int to)
        {
            // The last start at which the needle still fits; if the range is shorter than the
            // needle, the loop does not run and -1 is returned.
            int limit = Math.Min(to, raw.Length) - needle.Length;
            for (int i = Math.Max(0, from); i <= limit; i++)
            {
                int k = 0;
                // Both sides are folded to ASCII lowercase; other bytes must match exactly.
                while (k < needle.Length && LowerAscii(raw[i + k]) == LowerAscii(needle[k]))
                    k++;
                if (k == needle.Length) return i;
            }
            return -1;
        }

        private static byte LowerAscii(byte b)
        {
            if (b >= (byte)'A' && b <= (byte)'Z') return (byte)(b + 32);
            return b;
        }

        /// <summary>
        /// Returns true if options.set itself or its options_x86.set sibling was rewritten.
        /// </summary>
        internal static bool UpdateOptions(string optionsPath, string modName, string entryName, bool enable)
        {
            // Edit on raw bytes, only replacing the "mods" block text: everything outside it keeps
            // its exact original bytes.
            bool changed = UpdateOneOptions(optionsPath, modName, entryName, enable);

            // An options_x86.set next to options.set holds the same mod list; update it too.
            try
            {
                string dir = Path.GetDirectoryName(optionsPath) ?? "";
                string fileName = Path.GetFileName(optionsPath) ?? "";
                // Only a file named options.set pulls in its sibling; editing options_x86.set
                // directly touches only that file.
                if (string.Equals(fileName, "options.set", StringComparison.OrdinalIgnoreCase))
                {
                    string sibling = Path.Combine(dir, "options_x86.set");
                    if (File.Exists(sibling))
                    {
                        if (UpdateOneOptions(sibling, modName, entryName, enable)) changed = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure on the sibling is logged and does not change the result for the main
                // file.
                Logger.Error("update options_x86.set skipped", ex);
            }

            return changed;
        }

        private static bool UpdateOneOptions(string optionsPath, string modName, string entryName, bool enable)
        {
            try
            {
                byte[] raw = File.ReadAllBytes(optionsPath);
                List<string> names = ReadModNames(raw);
                // The mod counts as present if any entry matches either the caller's name or the
                // resolved entry name.
                bool alreadyEnabled = Contains(names, modName) || Contains(names, entryName);
                if (enable == alreadyEnabled) return false;   // 状态已经是目标状态：不落盘，也不再造备份

                if (enable)
                {
                    // NewEntry chooses between the bare form and the ":0" form based on the
                    // entries already there.
                    names.Add(NewEntry(names, entryName));
                }
                else
                {
                    // Removes every entry matching either name, so several spellings of the same
                    // mod all go.
                    names.RemoveAll(delegate(string s) { return Matches(s, modName) || Matches(s, entryName); });
                }

                int start, open, close;
                // The block is located again to get its byte positions for splicing.
                bool hasBlock = FindModsBlock(raw, out start, out open, out close);

                // 全部去掉时把整个 {mods 段摘掉，连同它前面的缩进和换行。
                if (!enable && names.Count == 0 && hasBlock)
                {
                    // Walks back over spaces and tabs, then over one CRLF or LF, so the block's
                    // whole line is removed and the preceding line keeps its ending. Example:
                    // "x\r\n\t{mods\r\n\t\t\"A\"\r\n\t}\r\n}" becomes "x\r\n}".
                    int removeStart = start;
                    while (removeStart > 0 && (raw[removeStart - 1] == (byte)' ' || raw[removeStart - 1] == (byte)'\t'))
                        removeStart--;
                    if (removeStart >= 2 && raw[removeStart - 2] == (byte)'\r' && raw[removeStart - 1] == (byte)'\n')
                        removeStart -= 2;
                    else if (removeStart >= 1 && raw[removeStart - 1] == (byte)'\n')
                        removeStart -= 1;
                    byte[] removed = ByteUtil.Concat(
                        ByteUtil.Slice(raw, 0, removeStart),
                        ByteUtil.Slice(raw, close + 1, raw.Length - close - 1));

                    // The backup is created only if none exists, so it keeps the file as it was
                    // before the first change.
                    string backupPath = optionsPath + ".backup";
                    if (!File.Exists(backupPath)) File.Copy(optionsPath, backupPath, false);
                    File.WriteAllBytes(optionsPath, removed);
                    return true;
                }

                // With no existing block, raw.Length is passed as both bounds. Entries then get
                // "\t\t", and the closing brace gets the spaces and tabs that end the file, or
                // "\t" if there are none.
                string newBlock = BuildModsBlock(names, raw, hasBlock ? open : raw.Length, hasBlock ? close : raw.Length);
                byte[] blockBytes = ByteUtil.FromAnsi(newBlock);

                byte[] rebuilt;
                if (hasBlock)
                {
                    // Replaces exactly the bytes from start to close inclusive; all other bytes
                    // are kept unchanged.
                    rebuilt = ByteUtil.Concat(
                        ByteUtil.Slice(raw, 0, start),
                        blockBytes,
                        ByteUtil.Slice(raw, close + 1, raw.Length - close - 1));
                }
                else
                {
                    // With no block, the new one is inserted just before the file's last '}'.
                    int lastBrace = LastIndexOfByte(raw, (byte)'}');
                    if (lastBrace < 0)
                    {
                        // A file with no '}' at all gets CRLF and the block appended at its end.
                        rebuilt = ByteUtil.Concat(raw, ByteUtil.FromAnsi("\r\n"), blockBytes);
                    }
                    else
                    {
                        // Whitespace before that brace is replaced by CRLF and a tab, the block,
                        // and CRLF. Example: "{x\r\n}" with no entries becomes
                        // "{x\r\n\t{mods\r\n\t\t\"A:0\"\r\n\t}\r\n}".
                        int insertStart = lastBrace;
                        while (insertStart > 0 && IsSpaceByte(raw[insertStart - 1]))
                            insertStart--;
                        rebuilt = ByteUtil.Concat(
                            ByteUtil.Slice(raw, 0, insertStart),
                            ByteUtil.FromAnsi("\r\n\t"),
                            blockBytes,
                            ByteUtil.FromAnsi("\r\n"),
                            ByteUtil.Slice(raw, lastBrace, raw.Length - lastBrace));
                    }
                }

                string backup = optionsPath + ".backup";
                if (!File.Exists(backup)) File.Copy(optionsPath, backup, false);
                File.WriteAllBytes(optionsPath, rebuilt);
                return true;
            }
            catch (Exception ex)
            {
                // Any read, backup or write failure is logged and reported as no change for this
                // file.
                Logger.Error("update options failed: " + optionsPath, ex);
                return false;
            }
        }

        private static int LastIndexOfByte(byte[] raw, byte value)
        {
            for (int i = raw.Length - 1; i >= 0; i--)
            {
                if (raw[i] == value) return i;
            }
            return -1;
        }

        private static bool IsSpaceByte(byte b)
        {
            return b == (byte)' ' || b == (byte)'\t' || b == (byte)'\r' || b == (byte)'\n';
        }

        // 启用一个新 mod 时，它的条目写成 "Name" 还是 "Name:0"：还没有条目或已有条目带冒号时写 "Name:0"，
        // 否则和已有条目一样写裸名。
        private static string NewEntry(List<string> existing, string name)
        {
            // Examples: no existing entries gives "C:0"; ["A", "B:1"] gives "C:0"; ["A", "B"]
            // gives "C".
            if (existing == null || existing.Count == 0) return name + ":0";
            for (int i = 0; i < existing.Count; i++)
            {
                if (!string.IsNullOrEmpty(existing[i]) && existing[i].IndexOf(':') >= 0)
                    return name + ":0";
            }
            return name;
        }

        private static string BuildModsBlock(List<string> names, byte[] raw, int start, int close)
        {
            // A CRLF anywhere in the file makes the whole new block use CRLF; otherwise it uses
            // LF.
            bool crlf = IndexOfAscii(raw, new byte[] { 13, 10 }, 0, raw.Length) >= 0;
            string nl = crlf ? "\r\n" : "\n";

            // With start at the "{mods" brace, the entry indent is copied from the line after that
            // brace.
            string itemIndent = EntryIndent(raw, start, close);
            string closeIndent = IndentBefore(raw, close);

            StringBuilder sb = new StringBuilder();
            sb.Append("{mods").Append(nl);
            for (int i = 0; i < names.Count; i++)
            {
                sb.Append(itemIndent).Append('"').Append(names[i]).Append('"').Append(nl);
            }
            // The closing brace reuses the indentation found before the old block's closing brace.
            sb.Append(closeIndent).Append('}');
            return sb.ToString();
        }

        private static string EntryIndent(byte[] raw, int start, int close)
        {
            // Copies the spaces and tabs that begin the line after the first '{'. Example:
            // "{mods\r\n\t\t\"A\"" gives "\t\t". A block with no line break, or an empty indent,
            // falls back to "\t\t".
            int brace = IndexOfByte(raw, (byte)'{', start, close);
            if (brace < 0) return "\t\t";
            int lineEnd = IndexOfByte(raw, (byte)'\n', brace, close);
            if (lineEnd < 0 || lineEnd + 1 >= close) return "\t\t";
            int indentStart = lineEnd + 1;
            StringBuilder sb = new StringBuilder();
            for (int i = indentStart; i < close && IsIndentByte(raw[i]); i++)
                sb.Append((char)raw[i]);
            return sb.Length > 0 ? sb.ToString() : "\t\t";
        }

        private static string IndentBefore(byte[] raw, int close)
        {
            // Reads spaces and tabs backwards from just before close. Example: "\r\n\t}" gives
            // "\t"; if there are none, or close is 0, the result is "\t".
            if (close <= 0) return "\t";
            int scan = close - 1;
            StringBuilder sb = new StringBuilder();
            while (scan >= 0 && IsIndentByte(raw[scan]))
            {
                sb.Insert(0, (char)raw[scan]);
                scan--;
            }
            return sb.Length > 0 ? sb.ToString() : "\t";
        }

        private static bool IsIndentByte(byte b)
        {
            return b == (byte)' ' || b == (byte)'\t';
        }

    }
}
