/*
 * Finds each game's log under the user's "my games" folder and turns it into an Entry describing
 * what the game saw on its last run. All lists the profile folders under MyGamesRoot, parses each
 * log with Read and sorts the results newest first. ForGameDir picks the entry for an install
 * folder, and falls back to MatchGame when the logged folder no longer matches. Read walks the log
 * line by line, filling each field from the first line that matches its regex and collecting mod
 * and exception lines as it goes. Explain and ToText turn an Entry into a plain-text report.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace TortaNor.Core
{
    // each game writes a log under <my games>\<profile folder>\log\game.log
    // and it records which exe, which mod dir, which components and which mods it saw
    internal static class GameLogProbe
    {
        /// <summary>
        /// Returns an empty list, not null, when Documents, the my games folder or its listing is
        /// unavailable. Folders without a readable, non-empty game.log are skipped. ProfileFolder
        /// is set here from the folder name because Read only knows the file path.
        /// </summary>
        public static List<Entry> All()
        {
            List<Entry> list = new List<Entry>();
            string root = MyGamesRoot();
            if (root.Length == 0 || !Directory.Exists(root)) return list;

            string[] dirs;
            try { dirs = Directory.GetDirectories(root); }
            catch { return list; }

            for (int i = 0; i < dirs.Length; i++)
            {
                Entry e = Read(Path.Combine(dirs[i], "log\\game.log"));
                if (e == null) continue;
                e.ProfileFolder = new DirectoryInfo(dirs[i]).Name;
                list.Add(e);
            }
            // Sorts by last write time, descending, so index 0 is the most recently written log;
            // ForGameDir returns the first hit and so prefers the newest.
            list.Sort(delegate(Entry a, Entry b) { return b.Written.CompareTo(a.Written); });
            return list;
        }

        /// <summary>
        /// Tries the two common spellings first, then scans every child of Documents with a
        /// case-insensitive compare, which matters on case-sensitive file systems. Any failure
        /// yields an empty string, which callers treat as not found.
        /// </summary>
        public static string MyGamesRoot()
        {
            try
            {
                string docs = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                if (string.IsNullOrEmpty(docs)) return "";

                string cand = Path.Combine(docs, "my games");
                if (Directory.Exists(cand)) return cand;
                cand = Path.Combine(docs, "My Games");
                if (Directory.Exists(cand)) return cand;

                string[] kids;
                try { kids = Directory.GetDirectories(docs); }
                catch { return ""; }
                for (int i = 0; i < kids.Length; i++)
                {
                    string n = new DirectoryInfo(kids[i]).Name;
                    if (string.Equals(n, "my games", StringComparison.OrdinalIgnoreCase)) return kids[i];
                }
                return "";
            }
            catch { return ""; }
        }

        /// <summary>
        /// Returns null for a missing, unreadable or empty file. Each scalar field starts empty,
        /// with AvailableMods at -1, and is filled from the first matching line, so later lines
        /// never overwrite it; mod lines and exceptions accumulate instead.
        /// </summary>
        public static Entry Read(string logPath)
        {
            if (string.IsNullOrEmpty(logPath) || !File.Exists(logPath)) return null;
            string text;
            try { text = File.ReadAllText(logPath, ByteUtil.Ansi); }
            catch { return null; }
            if (string.IsNullOrEmpty(text)) return null;

            Entry e = new Entry();
            e.LogPath = logPath;
            // If this throws, Written stays at DateTime.MinValue, which sorts such an entry last
            // in All.
            try { e.Written = File.GetLastWriteTime(logPath); } catch { }

            // Turns CRLF and lone CR into LF so any line-ending style splits into the same lines.
            string[] lines = text.Replace("\r\n", "\n").Replace("\r", "\n").Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                string ln = lines[i];
                if (string.IsNullOrEmpty(ln)) continue;

                // "*** The application "X:\...\awesomenium.exe" has started. ***"
                // the exe is looked for on the first lines only
                if (e.ExePath.Length == 0 && i <= 2)
                {
                    Match m = ExeLine.Match(ln);
                    if (m.Success)
                    {
                        e.ExePath = m.Groups[1].Value;
                        // A null result or an exception leaves GameDir empty, so the module and
                        // scan-mods lines below can still supply it.
                        try { e.GameDir = Path.GetDirectoryName(e.ExePath) ?? ""; }
                        catch { e.GameDir = ""; }
                        // a Windows path read where '\' is not the separator (Mono on Linux)
                        if (Path.DirectorySeparatorChar != '\\' && e.ExePath.LastIndexOf('\\') > 0) e.GameDir = e.ExePath.Substring(0, e.ExePath.LastIndexOf('\\'));
                    }
                }

                // the binaries are next to the game exe, so the install folder can come from these
                if (e.GameDir.Length == 0)
                {
                    // ModuleAt captures the part before \binaries\; for example, "Found module [x]
                    // at D:\g\binaries\a.dll" gives D:\g. ModuleAtAny otherwise takes the folder
                    // of the listed file. This runs only while GameDir is still empty.
                    Match m = ModuleAt.Match(ln);
                    if (!m.Success) m = ModuleAtAny.Match(ln);
                    if (m.Success) e.GameDir = CleanDir(m.Groups[1].Value);
                }
                if (e.ModsDir.Length == 0)
                {
                    Match m = ScanMods.Match(ln);
                    if (m.Success)
                    {
                        // The captured folder plus \mods becomes ModsDir; for example, "Scanning
                        // mods in D:\g\mods\" gives D:\g\mods. The same folder also fills GameDir
                        // if nothing earlier did.
                        e.ModsDir = CleanDir(m.Groups[1].Value) + "\\mods";
                        if (e.GameDir.Length == 0) e.GameDir = CleanDir(m.Groups[1].Value);
                    }
                }
                if (e.AvailableMods < 0)
                {
                    Match m = FoundMods.Match(ln);
                    // AvailableMods stays -1 until a "Found N available mods" line is seen, and
                    // ToText prints the mods line only once this is set.
                    if (m.Success) e.AvailableMods = int.Parse(m.Groups[1].Value);
                }
                if (e.AppId.Length == 0)
                {
                    Match m = SteamAppId.Match(ln);
                    if (m.Success) e.AppId = m.Groups[1].Value;
                }
                // The ordinal substring check avoids running the regex on most lines. "Product:
                // Name - v1.2.3 - Gold" splits into name, version without the v, and edition.
                if (e.Product.Length == 0 && ln.IndexOf("Product:", StringComparison.Ordinal) >= 0)
                {
                    Match m = ProductLine.Match(ln);
                    if (m.Success)
                    {
                        e.Product = m.Groups[1].Value.Trim();
                        e.Version = m.Groups[2].Value.Trim();
                        e.Edition = m.Groups[3].Value.Trim();
                    }
                }
                if (e.ProfileId.Length == 0)
                {
                    Match m = ProfileLine.Match(ln);
                    if (m.Success)
                    {
                        // For "Loading profile abc from file abc.profile", ProfileId is abc and
                        // the prefix is abc. A file name without ".profile", or one starting with
                        // it, leaves the prefix empty.
                        e.ProfileId = m.Groups[1].Value;
                        string f = m.Groups[2].Value;
                        int dot = f.IndexOf(".profile", StringComparison.OrdinalIgnoreCase);
                        e.ProfileFilePrefix = dot > 0 ? f.Substring(0, dot) : "";
                    }
                }
                if (e.Resources.Length == 0)
                {
                    Match m = RepoLine.Match(ln);
                    // Resources keeps only the digits from a "Repository: N resources" line.
                    if (m.Success) e.Resources = m.Groups[1].Value;
                }
                if (e.Build.Length == 0)
                {
                    Match m = BuildLine.Match(ln);
                    // Build takes the rest of the first line containing "Build:", trimmed.
                    if (m.Success) e.Build = m.Groups[1].Value.Trim();
                }

                // MOD 'mongolia'  not found!  (.\source\code\esdlreader\esdlmod.cpp:332)
                // these lines tell whether the game would load the mod
                if (ln.IndexOf("MOD '", StringComparison.Ordinal) >= 0)
                {
                    // The line must end in a parenthesised source containing .cpp. For the sample
                    // above, Name is mongolia, Message is "not found!" and Source is the .cpp
                    // location.
                    Match m = ModRejected.Match(ln);
                    if (m.Success)
                    {
                        ModLine ml = new ModLine();
                        ml.Name = m.Groups[1].Value;
                        ml.Message = (m.Groups[2].Value ?? "").Trim();
                        ml.Source = m.Groups[3].Value.Trim();
                        ml.Action = "rejected";
                        e.Mods.Add(ml);
                    }
                }
                else if (ln.IndexOf("Mod: ", StringComparison.Ordinal) >= 0)
                {
                    // Mod: disable mod no4bot (profile found), Mod: enable mod 440_CW25 (profile found)
                    Match m = ModAction.Match(ln);
                    if (m.Success)
                    {
                        // Group 2 is the mod name up to the first whitespace, and group 1 is the
                        // action, lowercased because the regex ignores case. Message is one of two
                        // fixed texts for disable versus enable. Several lines naming the same mod
                        // each add an entry.
                        ModLine ml = new ModLine();
                        ml.Name = m.Groups[2].Value;
                        ml.Action = m.Groups[1].Value.ToLowerInvariant();
                        ml.Message = ml.Action == "disable" ? "游戏扫到了但没启用" : "游戏已启用";
                        e.Mods.Add(ml);
                    }
                }

                // ExceptionLine needs 7 to 61 letters or spaces followed by a parenthesis that
                // starts with esdlreader, eentityraw or emod. The stored text is that message plus
                // only the matched source name in brackets, and repeats are dropped.
                if (ln.IndexOf("Exception", StringComparison.OrdinalIgnoreCase) >= 0
                    || ln.IndexOf("esdlreader", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    Match m = ExceptionLine.Match(ln);
                    if (m.Success)
                    {
                        string x = m.Groups[1].Value.Trim() + " (" + m.Groups[2].Value + ")";
                        if (!e.Exceptions.Contains(x)) e.Exceptions.Add(x);
                    }
                }
            }
            return e;
        }

        // the directory in the log can carry a bracketed tag, which is cut off:
        //   D:\games\WinGame\men_of_war_condemned_heroes\bin.Gold\awesomenium.dll [coherent.ui_pub.dll]
        private static string CleanDir(string raw)
        {
            // Strips quotes, turns slashes into backslashes, cuts at the first '[' or ']', then
            // trims trailing backslashes and spaces. For example, D:/g/bin/ [x] becomes D:\g\bin.
            string s = (raw ?? "").Trim().Trim('"').Replace('/', '\\');
            int cut = s.Length;
            for (int i = 0; i < s.Length; i++)
            {
                char ch = s[i];
                if (ch == '[' || ch == ']') { cut = i; break; }
            }
            s = s.Substring(0, cut).TrimEnd('\\', ' ');
            return s;
        }

        /// <summary>
        /// The checks run in order. A source containing "332" gets a fixed explanation for the
        /// not-found case quoted in Read. Any other source is reported as a game error with that
        /// source. Enable or disable lines have no source and fall back to their Message.
        /// </summary>
        public static string Explain(ModLine ml)
        {
            if (ml == null) return "";
            if (ml.Source.IndexOf("332", StringComparison.Ordinal) >= 0) return "游戏拒绝加载：未安装或 mod.info 的名字与游戏记的名字对不上";
            if (ml.Source.Length > 0) return "游戏报错：" + ml.Source;
            return ml.Message;
        }

        /// <summary>
        /// Tries the most specific key first: the Steam app id, then the product name only when it
        /// is readable, and finally the profile folder name. The last result is returned as is and
        /// may be null.
        /// </summary>
        public static GameInfo MatchGame(Entry e)
        {
            if (e == null) return null;
            if (e.AppId.Length > 0)
            {
                GameInfo g = GameRegistry.BySteamAppId(e.AppId);
                if (g != null) return g;
            }
            if (e.ProductUsable)
            {
                GameInfo g = GameRegistry.ByProductName(e.Product);
                if (g != null) return g;
            }
            return GameRegistry.ByProfileFolderName(e.ProfileFolder);
        }

        /// <summary>
        /// The argument has slashes turned into backslashes and trailing backslashes trimmed, then
        /// it is compared case-insensitively with each logged GameDir. Each call runs All again, so
        /// it rereads every log.
        /// </summary>
        public static Entry ForGameDir(string gameDir)
        {
            if (string.IsNullOrEmpty(gameDir)) return null;
            string dir = gameDir.TrimEnd('\\').Replace('/', '\\');

            List<Entry> all = All();
            for (int i = 0; i < all.Count; i++)
            {
                if (!string.Equals(all[i].GameDir.TrimEnd('\\'), dir, StringComparison.OrdinalIgnoreCase)) continue;
                return all[i];
            }

            // the directory goes stale when the game was moved; the detected game is still a good key
            GameInfo hit = GameRegistry.Detect(dir);
            // When no logged folder matches, the game detected in the folder is compared with each
            // log's MatchGame result by Id, again taking the newest log.
            if (hit != null)
            {
                for (int i = 0; i < all.Count; i++)
                {
                    GameInfo g = MatchGame(all[i]);
                    if (g != null && g.Id == hit.Id) return all[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Builds a CRLF-separated report with one labelled line per non-empty field. Fixed notes
        /// are appended when the logged game folder is gone or the product name is not readable.
        /// Each mod line carries Explain's text.
        /// </summary>
        public static string ToText(Entry e)
        {
            if (e == null) return "";
            StringBuilder sb = new StringBuilder();
            sb.Append("log          : ").Append(e.LogPath).Append("\r\n");
            if (e.ExePath.Length > 0) sb.Append("exe          : ").Append(e.ExePath).Append("\r\n");
            // HasGameDir checks the disk, so the note appears when the logged folder does not
            // exist on this machine.
            if (e.GameDir.Length > 0) sb.Append("game dir     : ").Append(e.GameDir).Append(e.HasGameDir ? "" : "  （这台机器上已经没这个盘/目录了）").Append("\r\n");
            if (e.Product.Length > 0)
            {
                sb.Append("product      : ").Append(e.Product).Append("  v").Append(e.Version).Append("  ").Append(e.Edition);
                if (!e.ProductUsable) sb.Append("  （旧作的名字在日志里是本地化键编码，读出来是乱码）");
                sb.Append("\r\n");
            }
            if (e.AppId.Length > 0) sb.Append("app id       : ").Append(e.AppId).Append("\r\n");
            if (e.Build.Length > 0) sb.Append("build        : ").Append(e.Build).Append("\r\n");
            if (e.ProfileId.Length > 0)
            {
                sb.Append("profile      : ").Append(e.ProfileId);
                if (e.ProfileFilePrefix.Length > 0) sb.Append("  (").Append(e.ProfileFilePrefix).Append(".profile*)");
                if (e.Resources.Length > 0) sb.Append("   resources=").Append(e.Resources);
                sb.Append("\r\n");
            }
            if (e.AvailableMods >= 0)
            {
                sb.Append("mods         : 扫到 ").Append(e.AvailableMods).Append(" 个");
                if (e.ModsDir.Length > 0) sb.Append("  目录 ").Append(e.ModsDir);
                sb.Append("\r\n");
            }
            for (int i = 0; i < e.Mods.Count; i++)
            {
                ModLine m = e.Mods[i];
                sb.Append("  MOD        : ").Append(m.Name);
                string why = Explain(m);
                if (why.Length > 0) sb.Append("  —  ").Append(why);
                sb.Append("\r\n");
            }
            for (int i = 0; i < e.Exceptions.Count; i++) sb.Append("  ! 崩溃      : ").Append(e.Exceptions[i]).Append("\r\n");
            return sb.ToString();
        }

        /// <summary>
        /// Each pattern is compiled once and shared by every Read call. Read takes groups by
        /// number, so changing a pattern's groups means updating those indexes.
        /// </summary>
        private static readonly Regex ExeLine = new Regex("\"([^\"]+\\.exe)\"", RegexOptions.Compiled);
        private static readonly Regex ModuleAt = new Regex(@"Found module \[[^\]]+\] at (.+?)\\binaries\\", RegexOptions.Compiled | RegexOptions.IgnoreCase);
        private static readonly Regex ModuleAtAny = new Regex(@"Found module \[[^\]]+\] at (\S[^\r\n]*?)\\[^\\]+$", RegexOptions.Compiled | RegexOptions.IgnoreCase);
        private static readonly Regex ScanMods = new Regex(@"Scanning mods in (\S[^\r\n]*?)[/\\]mods[/\\]?", RegexOptions.Compiled | RegexOptions.IgnoreCase);
        private static readonly Regex FoundMods = new Regex(@"Found ([0-9]+) available mods", RegexOptions.Compiled | RegexOptions.IgnoreCase);
        private static readonly Regex SteamAppId = new Regex(@"Steam Application ID:\s*([0-9]+)", RegexOptions.Compiled | RegexOptions.IgnoreCase);
        private static readonly Regex ProductLine = new Regex(@"Product:\s*(.+?)\s*-\s*v?([0-9][0-9.]*)\s*-\s*([A-Za-z0-9 _]+?)\s*$", RegexOptions.Compiled);
        private static readonly Regex ProfileLine = new Regex(@"Loading profile\s+([0-9A-Za-z_\-]+)\s+from file\s+([A-Za-z0-9_.\-]+)", RegexOptions.Compiled);
        private static readonly Regex RepoLine = new Regex(@"Repository:\s*([0-9]+)\s*resources", RegexOptions.Compiled);
        private static readonly Regex BuildLine = new Regex(@"Build:\s*(.+)", RegexOptions.Compiled);
        private static readonly Regex ModRejected = new Regex(@"MOD\s+'([^']+)'\s*(.*?)\s*\(([^)]*\.cpp[^)]*)\)", RegexOptions.Compiled);
        private static readonly Regex ModAction = new Regex(@"Mod:\s*(disable|enable) mod (\S+)", RegexOptions.Compiled | RegexOptions.IgnoreCase);
        private static readonly Regex ExceptionLine = new Regex(@"([A-Za-z][A-Za-z ]{6,60})\s*\((esdlreader|eentityraw|emod)[^)]*\)", RegexOptions.Compiled);

        /// <summary>
        /// One parsed log. String fields default to empty rather than null, so Read and ToText can
        /// test Length directly.
        /// </summary>
        internal sealed class Entry
        {
            public string LogPath = "";
            public string ProfileFolder = "";
            public string ExePath = "";
            public string GameDir = "";
            public string ModsDir = "";
            public string Product = "";
            public string Version = "";
            public string Edition = "";
            public string ProfileId = "";
            public string ProfileFilePrefix = "";
            public string Resources = "";
            public string Build = "";
            public string AppId = "";
            public int AvailableMods = -1;
            public DateTime Written;
            public readonly List<ModLine> Mods = new List<ModLine>();
            public readonly List<string> Exceptions = new List<string>();

            /// <summary>
            /// True only when a folder was logged and it exists now.
            /// </summary>
            public bool HasGameDir { get { return GameDir.Length > 0 && Directory.Exists(GameDir); } }
            // a product name written as a <s(...)> localisation key is not readable
            public bool ProductUsable { get { return Product.Length > 0 && Product.IndexOf("<s(", StringComparison.Ordinal) < 0; } }
        }

        /// <summary>
        /// One mod mention from the log. Source is filled only from rejection lines, so a non-empty
        /// Source marks a rejection.
        /// </summary>
        internal sealed class ModLine
        {
            public string Name = "";
            public string Message = "";
            public string Source = "";
            public string Action = "";   // rejected / disable / enable
            public bool Rejected { get { return Source.Length > 0; } }
        }
    }
}
