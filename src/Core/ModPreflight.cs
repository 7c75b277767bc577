/*
 * Scans a mod folder for problems that stop the game from loading it, and can repair the
 * mechanical ones. Check walks the mod's resource tree for text files whose last line is a lone
 * <tag>. It then resolves every (include "...") in .set and .inc files against the mod, the game's
 * resource folder and the game's .pak archives, and finally inspects mod.info; all findings go
 * into one Report. Repair and VerifyWritten reuse the same marker test, rewrite files in place,
 * and keep a one-time .bak copy first. ToText renders a Report for display, and OwnerGameDir
 * supplies the game folder when the caller gives none.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace TortaNor.Core
{
    /// <summary>
    /// 发包前体检：
    /// - 文本资源末行是单独的段尾标记 &lt;xxx&gt;，游戏崩 “End of SDL file expected”。
    /// - (include "...") 引用的文件在 MOD 和游戏资料里都找不到。
    /// - mod.info 缺失，或 {name} 和文件夹名对不上 = “无法使用：未安装”。
    ///
    /// 信息默认不动，只报；修复只做游戏机械上能认的改动。
    /// </summary>
    internal static class ModPreflight
    {
        /// <summary>
        /// Issue kinds stored in Issue.Kind; Repair and ToText both branch on these values, so a
        /// new kind needs handling in both.
        /// </summary>
        internal const int KindMarkerTail = 1, KindMissingInclude = 2, KindNoModInfo = 3, KindModInfoName = 4;

        /// <summary>二进制资源扩展名；这些文件不做文本体检。</summary>
        private static bool BinaryExtension(string path)
        {
            // The extension is lower-cased, so "X.DDS" and "x.dds" are both skipped; a null path
            // gives an empty extension and is treated as text.
            string ext = Path.GetExtension(path ?? "").ToLowerInvariant();
            switch (ext)
            {
                case ".dds": case ".tga": case ".png": case ".jpg": case ".jpeg": case ".bmp":
                case ".mdl": case ".ply": case ".vol": case ".psd":
                case ".wav": case ".mp3": case ".ogg": case ".ebm":
                case ".pak": case ".net": case ".mow_quanolia": case ".mow_bak":
                case ".zip": case ".7z": case ".rar": case ".dll": case ".exe":
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>备份和压缩包同样跳过。</summary>
        private static bool IsBackupOrPackage(string path)
        {
            // Plain suffix test on the whole lower-cased path; it is needed because .bak and .orig
            // are not in the binary extension list, so "a.set.bak" is caught here.
            string p = (path ?? "").ToLowerInvariant();
            return p.EndsWith(".bak") || p.EndsWith(".orig") || p.EndsWith(".quanolia")
                || p.EndsWith(".zip") || p.EndsWith(".7z") || p.EndsWith(".rar");
        }

        /// <summary>
        /// The trimmed last line must match exactly: one tag of letters, digits, underscore or
        /// hyphen inside angle brackets, and nothing else.
        /// </summary>
        private static readonly Regex MarkerLine = new Regex(@"^<[A-Za-z0-9_\-]+>$", RegexOptions.Compiled);
        /// <summary>
        /// Group 1 captures the quoted include target, which cannot itself contain a double quote.
        /// </summary>
        private static readonly Regex IncludeRef = new Regex(@"\(include\s+""([^""]+)""\)", RegexOptions.Compiled);
        /// <summary>
        /// Group 1 is the mod name and may be empty; CollectModInfoIssues reports an empty or
        /// absent name separately.
        /// </summary>
        private static readonly Regex ModName = new Regex(@"\{name\s+""([^""]*)""\}", RegexOptions.Compiled);

        public static Report Check(string modDir)
        {
            // The game folder is derived from the mod's location through OwnerGameDir.
            return Check(modDir, OwnerGameDir(modDir));
        }

        public static Report Check(string modDir, string gameDir)
        {
            Report r = new Report();
            r.ModDir = modDir ?? "";
            // A missing or nonexistent mod path returns an empty Report with no issues and
            // IncludeCheckSkipped left false.
            if (string.IsNullOrEmpty(modDir) || !Directory.Exists(modDir)) return r;

            string resRoot = Path.Combine(modDir, "resource");
            if (Directory.Exists(resRoot))
            {
                string[] hits;
                // If enumeration throws (for example on an unreadable subfolder), the whole marker
                // scan is dropped rather than failing the check.
                try { hits = Directory.GetFiles(resRoot, "*", SearchOption.AllDirectories); }
                catch { hits = new string[0]; }
                for (int i = 0; i < hits.Length; i++)
                {
                    // FilesScanned counts only files that actually reach the marker test.
                    if (BinaryExtension(hits[i]) || IsBackupOrPackage(hits[i])) continue;
                    r.FilesScanned++;
                    Issue bad = CheckMarkerTail(hits[i]);
                    if (bad != null) r.Issues.Add(bad);
                }

                // include 那项要拿游戏自己的 pak 垫底；没有游戏目录就据实说“没查”
                string g = string.IsNullOrEmpty(gameDir) ? OwnerGameDir(modDir) : gameDir.TrimEnd('\\');
                ArchiveResolver res = null;
                try
                {
                    // Only a game folder that has its own resource subfolder enables include
                    // checking; otherwise res stays null and CollectMissingIncludes records the
                    // check as skipped.
                    if (g.Length > 0 && Directory.Exists(Path.Combine(g, "resource")))
                    {
                        r.GameDir = g;
                        res = new ArchiveResolver(r.ModDir, g);
                    }
                    // Runs inside try so that the resolver, which holds opened .pak files, is
                    // disposed even if collection throws.
                    CollectMissingIncludes(r, res, Path.Combine(modDir, "resource"));
                }
                finally
                {
                    if (res != null) res.Dispose();
                }
            }
            // mod.info is checked even when the mod has no resource folder; in that case neither
            // the marker check nor the include check runs, and IncludeCheckSkipped stays false.
            CollectModInfoIssues(r, modDir);
            return r;
        }

        /// <summary>
        /// 去掉末尾换行后，最后一行整行只有一个 &lt;tag&gt;（行首只允许空白）→ 段尾标记。
        /// </summary>
        private static Issue CheckMarkerTail(string path)
        {
            byte[] data;
            try { data = File.ReadAllBytes(path); } catch { return null; }
            // Files shorter than four bytes are never reported.
            if (data.Length < 4) return null;

            // hi walks back over trailing CR and LF bytes to the last real byte, which must be '>'
            // (0x3E).
            int hi = data.Length - 1;
            while (hi >= 0 && (data[hi] == 10 || data[hi] == 13)) hi--;
            if (hi < 0 || data[hi] != 0x3E) return null;
            // lt searches backwards for the nearest '<' (0x3C); a gap under two bytes, as in "<>",
            // is rejected.
            int lt = hi;
            while (lt >= 0 && data[lt] != 0x3C) lt--;
            if (lt < 0 || (hi - lt) < 2) return null;
            // head backs up to the byte after the previous LF, which is the start of the last
            // line; the bytes between head and '<' may only be space, tab or CR.
            int head = lt - 1;
            while (head >= 0 && data[head] != 0x0A) head--;
            head++;
            for (int i = head; i < lt; i++)
            {
                byte b = data[i];
                if (b != 0x20 && b != 0x09 && b != 0x0D) return null;
            }

            // Example: a file ending abc\r\n<end>\r\n gives hi at '>', lt at '<', head right after
            // the first LF with no indent, and the tag "<end>", which MarkerLine accepts.
            string tag = ByteUtil.ToAnsi(ByteUtil.Slice(data, head, (hi - head) + 1)).Trim();
            if (!MarkerLine.IsMatch(tag)) return null;
            // Always fixable; Repair removes the line with TrimMarker.
            return new Issue { Kind = KindMarkerTail, Path = path, Detail = tag, Fixable = true };
        }

        /// <summary>
        /// (include "...") 的文件不在 MOD 里时，再去游戏自己的 resource 目录和 pak 里查；
        /// 一个资源都不查就报“缺片段”是硬伤。
        /// </summary>
        private static void CollectMissingIncludes(Report r, ArchiveResolver res, string resRoot)
        {
            if (res == null) { r.IncludeCheckSkipped = true; return; }   // 没读游戏目录 = 半截体检，要说出来
            List<string> scanned = new List<string>();
            try
            {
                // Only .set and .inc files are read for includes; if the second enumeration
                // throws, the files gathered by the first are still checked.
                foreach (string f in Directory.GetFiles(resRoot, "*.set", SearchOption.AllDirectories)) scanned.Add(f);
                foreach (string f in Directory.GetFiles(resRoot, "*.inc", SearchOption.AllDirectories)) scanned.Add(f);
            }
            catch { }

            for (int i = 0; i < scanned.Count; i++)
            {
                string text;
                // Files are read with ByteUtil's ANSI encoding, and a file that fails to read is
                // skipped without a report.
                try { text = File.ReadAllText(scanned[i], ByteUtil.Ansi); }
                catch { continue; }
                MatchCollection refs = IncludeRef.Matches(text ?? "");
                for (int k = 0; k < refs.Count; k++)
                {
                    string rel = refs[k].Groups[1].Value.Trim();
                    // Empty targets and targets containing '$' are not resolved and are never
                    // reported.
                    if (rel.Length == 0 || rel.IndexOf('$') >= 0) continue;
                    if (IncludeExists(res, scanned[i], rel)) continue;
                    // One issue is added per unresolved reference, so the same missing target
                    // referenced twice in a file is reported twice.
                    r.Issues.Add(new Issue { Kind = KindMissingInclude, Path = scanned[i],
                        Detail = "(include \"" + rel + "\")", Fixable = false });
                }
            }
        }

        /// <summary>优先按引用文件自己的目录查；落空再去 MOD/游戏的 resource 目录和游戏 pak 里垫底。</summary>
        private static bool IncludeExists(ArchiveResolver res, string includingFile, string rel)
        {
            // The first attempt is a plain file-system lookup relative to the including file's
            // folder, with '/' converted; a matching folder also counts.
            string fileDir = Path.GetDirectoryName(includingFile);
            if (!string.IsNullOrEmpty(fileDir))
            {
                try
                {
                    string p = Path.Combine(fileDir, rel.Replace('/', Path.DirectorySeparatorChar));
                    if (File.Exists(p) || Directory.Exists(p)) return true;
                }
                catch { }
            }
            // The fallback normalizes the path against a resource root and then searches the
            // roots, followed by the archives.
            return res.Exists(includingFile, rel);
        }

        // -------- archive resolver --------

        /// <summary>
        /// 在 MOD 和游戏的 resource 目录以及游戏的 pak 里查 include 目标；pak 按需打开并缓存。
        /// </summary>
        private sealed class ArchiveResolver : System.IDisposable
        {
            /// <summary>
            /// Holds the mod and game resource folders that exist, mod first, so lookups try the
            /// mod before the game.
            /// </summary>
            private readonly List<string> _roots = new List<string>();
            /// <summary>
            /// Game .pak paths are sorted case-insensitively, which gives a stable search order.
            /// </summary>
            private readonly List<string> _pakFiles = new List<string>();
            /// <summary>
            /// Cache of opened archives keyed by path; a failed open is stored as null, so it is
            /// not retried.
            /// </summary>
            private readonly Dictionary<string, GamePak> _open = new Dictionary<string, GamePak>(StringComparer.OrdinalIgnoreCase);

            public ArchiveResolver(string modDir, string gameDir)
            {
                AddRoot(Path.Combine(modDir, "resource"));
                AddRoot(Path.Combine(gameDir, "resource"));
                string resDir = Path.Combine(gameDir, "resource");
                if (Directory.Exists(resDir))
                {
                    string[] pak;
                    // Archives are collected recursively under the game's resource folder; an
                    // enumeration error leaves the list empty.
                    try { pak = Directory.GetFiles(resDir, "*.pak", SearchOption.AllDirectories); }
                    catch { pak = new string[0]; }
                    Array.Sort(pak, StringComparer.OrdinalIgnoreCase);
                    for (int i = 0; i < pak.Length; i++) _pakFiles.Add(pak[i]);
                }
            }

            private void AddRoot(string dir)
            {
                // Trailing backslashes are removed so that ArchivePath can append exactly one
                // separator when testing prefixes.
                try { if (Directory.Exists(dir)) _roots.Add(dir.TrimEnd('\\')); } catch { }
            }

            public bool Exists(string includingFile, string rel)
            {
                if (string.IsNullOrEmpty(rel)) return false;
                // a is the target folded to a '/'-separated path relative to a resource root; ""
                // means the including file lies under no known root, and the target then counts as
                // missing.
                string a = ArchivePath(includingFile, rel);
                if (a.Length == 0) return false;

                // 带扩展名的按文件查；目录名不能当文件名打开。
                bool wantFile = Path.GetFileName(a).IndexOf('.') >= 0;
                // Each root is tried in order; File.Exists is checked first, and a folder match is
                // accepted only for names without a dot.
                for (int i = 0; i < _roots.Count; i++)
                {
                    string p = Path.Combine(_roots[i], a.Replace('/', Path.DirectorySeparatorChar));
                    try
                    {
                        if (File.Exists(p)) return true;
                        if (!wantFile && Directory.Exists(p)) return true;
                    }
                    catch { }
                }

                // Archives are opened lazily through Open, so a lookup satisfied by the roots
                // never opens a .pak.
                for (int i = 0; i < _pakFiles.Count; i++)
                {
                    GamePak pak = Open(_pakFiles[i]);
                    if (pak == null) continue;
                    if (pak.Contains(a)) return true;

                    // sibling include 常引用目录汇总入口，例如 include "Suspension/"。
                    if (!wantFile)
                    {
                        // For dot-less names, each proper ancestor is tried as a prefix ending in
                        // '/'. Example: "cars/Suspension" tests only "cars/", because m stops
                        // before the last segment.
                        string[] seg = a.Split('/');
                        for (int m = 1; m < seg.Length; m++)
                        {
                            string prefix = string.Join("/", SubArray(seg, 0, m)) + "/";
                            if (pak.Contains(prefix)) return true;
                        }
                    }
                }
                return false;
            }

            private static string[] SubArray(string[] src, int off, int len)
            {
                // Returns a copy of len elements starting at off.
                string[] o = new string[len];
                Array.Copy(src, off, o, 0, len);
                return o;
            }

            /// <summary>
            /// 把 include 路径折成相对 resource 根的规范路径：
            /// 分隔符换 '/'，"." 跳过，".." 弹回上一段。绝对路径从 resource/ 根起算。
            /// </summary>
            public string ArchivePath(string includingFile, string rel)
            {
                // Backslashes become '/', so mixed separators in the include text fold the same
                // way.
                string raw = (rel ?? "").Replace('\\', '/');
                if (raw.Length == 0) return "";

                // A leading '/' resolves from the resource root itself, ignoring the including
                // file's location.
                if (raw.StartsWith("/"))
                    return Fold("", raw.Substring(1));

                // dir is the including file's folder with backslash separators; it is compared
                // against each root plus one backslash, so a folder named "resource2" does not
                // match root "resource".
                string dir = (Path.GetDirectoryName(includingFile) ?? "").TrimEnd('\\').Replace('/', '\\');
                // dir 必须落在某个 resource 根底下（用 dir\ 再做大小写不敏感前缀判断）
                int rootIdx = -1; string rootRel = "";
                for (int i = 0; i < _roots.Count; i++)
                {
                    if (dir.StartsWith(_roots[i].Replace('/', '\\') + "\\", StringComparison.OrdinalIgnoreCase))
                    {
                        rootIdx = i;
                        // rootRel is the folder relative to the first matching root. Example: root
                        // M\resource and file M\resource\cars\a.set give rootRel "cars".
                        rootRel = dir.Substring(_roots[i].Length + 1).Replace('\\', '/');
                        break;
                    }
                }
                if (rootIdx < 0) return "";
                return Fold(rootRel, raw);
            }

            private static string Fold(string baseDir, string rel)
            {
                // baseDir becomes a stack of segments and rel is applied on top of it: empty and
                // "." segments are dropped, and ".." pops one segment but never goes above the
                // root.
                List<string> stack = new List<string>();
                if (baseDir.Length > 0)
                {
                    string[] bp = baseDir.Split('/');
                    for (int i = 0; i < bp.Length; i++) if (bp[i].Length > 0) stack.Add(bp[i]);
                }
                string[] rp = (rel ?? "").Split('/');
                for (int i = 0; i < rp.Length; i++)
                {
                    string seg = rp[i];
                    if (seg.Length == 0 || seg == ".") continue;
                    if (seg == "..")
                    {
                        if (stack.Count > 0) stack.RemoveAt(stack.Count - 1);
                        continue;
                    }
                    stack.Add(seg);
                }
                // Example: baseDir "cars/a" with rel "../b/./c.inc" gives "cars/b/c.inc"; a
                // trailing '/' in rel leaves no empty segment, so "Suspension/" folds to
                // "cars/a/Suspension".
                return string.Join("/", stack.ToArray());
            }

            private GamePak Open(string pakPath)
            {
                GamePak g;
                if (_open.TryGetValue(pakPath, out g)) return g;
                try { g = new GamePak(pakPath); }
                catch { g = null; }
                _open[pakPath] = g;
                return g;
            }

            public void Dispose()
            {
                // Disposes every opened archive, ignoring individual errors, and clears the cache
                // so that a second call does nothing.
                foreach (KeyValuePair<string, GamePak> kv in _open)
                {
                    if (kv.Value == null) continue;
                    try { kv.Value.Dispose(); } catch { }
                }
                _open.Clear();
            }
        }

        /// <summary>
        /// mod.info 缺失，或其中的 {name} 与 MOD 文件夹名（原样或小写）对不上。
        /// </summary>
        private static void CollectModInfoIssues(Report r, string modDir)
        {
            string info = Path.Combine(modDir, "mod.info");
            // The folder's own name, after trailing backslashes are stripped, is what {name} is
            // compared with.
            string folder = new DirectoryInfo(modDir.TrimEnd('\\')).Name;
            if (!File.Exists(info))
            {
                // A missing mod.info is fixable, and Detail carries the folder name.
                r.Issues.Add(new Issue { Kind = KindNoModInfo, Path = info, Detail = folder, Fixable = true });
                return;
            }

            string text;
            // An unreadable mod.info produces no issue at all.
            try { text = File.ReadAllText(info, ByteUtil.Ansi); }
            catch { return; }
            Match m = ModName.Match(text ?? "");
            string name = m.Success ? m.Groups[1].Value : "";
            // A present file without {name} reuses KindNoModInfo but is not fixable, so Repair
            // leaves it alone.
            if (name.Length == 0) { r.Issues.Add(new Issue { Kind = KindNoModInfo, Path = info, Detail = "mod.info 里没有 {name}", Fixable = false }); return; }

            // Accepted names are the folder name exactly or its lower-case form. Example: folder
            // "MyMod" accepts "MyMod" and "mymod" but not "MYMOD".
            if (!string.Equals(name, folder.ToLowerInvariant(), StringComparison.Ordinal)
             && !string.Equals(name, folder, StringComparison.Ordinal))
            {
                r.Issues.Add(new Issue { Kind = KindModInfoName, Path = info,
                    Detail = "{name \"" + name + "\"} vs 文件夹 \"" + folder + "\"", Fixable = true });
            }
        }

        // -------- repair --------

        public static int Repair(string modDir, Report r, out int failed)
        {
            // Returns how many fixable issues were handled; failed counts TrimMarker rejections
            // and thrown exceptions, and each exception is logged with the issue path.
            failed = 0;
            if (r == null) return 0;
            int fixedOne = 0;
            for (int i = 0; i < r.Issues.Count; i++)
            {
                Issue it = r.Issues[i];
                if (!it.Fixable) continue;
                try
                {
                    if (it.Kind == KindMarkerTail)
                    {
                        // 只把末行那一截摘掉；文件其余内容和整行换行原样保留
                        byte[] data = File.ReadAllBytes(it.Path);
                        // The current bytes are re-read, so a file that no longer ends in '>'
                        // becomes a failure instead of being cut.
                        byte[] trimmed = TrimMarker(data);
                        if (trimmed == null) { failed++; continue; }
                        // The backup is taken after the new content is computed and before the
                        // overwrite.
                        BackupOnce(it.Path);
                        File.WriteAllBytes(it.Path, trimmed);
                        fixedOne++;
                    }
                    else if (it.Kind == KindNoModInfo)
                    {
                        string folder = new DirectoryInfo((modDir ?? "").TrimEnd('\\')).Name;
                        string gameDir = OwnerGameDir(modDir);
                        // The new mod.info text comes from the profile of the game detected in
                        // OwnerGameDir, given the folder name and that game's version.
                        GameInfo gi = GameRegistry.Detect(gameDir);
                        GameProfile go = GameProfile.For(gi);
                        string text = go.ModInfoText(folder, go.Version(gameDir));
                        // If a mod.info has appeared since Check ran, it is backed up before being
                        // replaced.
                        BackupOnce(Path.Combine(modDir, "mod.info"));
                        File.WriteAllText(Path.Combine(modDir, "mod.info"), text, ByteUtil.Ansi);
                        fixedOne++;
                    }
                    else if (it.Kind == KindModInfoName)
                    {
                        // The folder name is lower-cased, which is one of the two forms the check
                        // accepts.
                        string folder = new DirectoryInfo((modDir ?? "").TrimEnd('\\')).Name.ToLowerInvariant();
                        string info = File.ReadAllText(it.Path, ByteUtil.Ansi);
                        // Regex.Replace rewrites every {name "..."} in the file, not only the
                        // first one.
                        string replaced = ModName.Replace(info, "{name \"" + folder + "\"}");
                        if (!string.Equals(replaced, info, StringComparison.Ordinal))
                        {
                            BackupOnce(it.Path);
                            File.WriteAllText(it.Path, replaced, ByteUtil.Ansi);
                        }
                        // Counted as fixed even when the text was already equal and nothing was
                        // written.
                        fixedOne++;
                    }
                }
                catch (Exception ex)
                {
                    failed++;
                    Logger.Error("preflight repair failed: " + it.Path, ex);
                }
            }
            return fixedOne;
        }

        /// <summary>从末行行首起剪掉段尾标记那一行（之前的换行保留）；不是段尾标记 → null。</summary>
        private static byte[] TrimMarker(byte[] data)
        {
            // Same backward scan as CheckMarkerTail but without the length, indent and tag-pattern
            // checks, so callers run CheckMarkerTail first.
            int hi = data.Length - 1;
            while (hi >= 0 && (data[hi] == 10 || data[hi] == 13)) hi--;
            if (hi < 0 || data[hi] != 0x3E) return null;
            int lt = hi;
            while (lt >= 0 && data[lt] != 0x3C) lt--;
            if (lt < 0) return null;
            int head = lt - 1;
            while (head >= 0 && data[head] != 0x0A) head--;
            head++;                                       // 整行，不留行内缩进
            // Keeps bytes 0..head-1, so the line break ending the previous line stays. Example:
            // abc\r\n<end>\r\n becomes abc\r\n; a marker on the only line leaves an empty file.
            byte[] o = new byte[head];
            Array.Copy(data, o, head);
            return o;
        }

        // -------- path helpers (static) --------

        /// <summary>MOD 目录的拥有游戏：MOD 放在 …\mods\{name} 时取 mods 的上一级，
        /// 否则退回 MOD 目录的上一层。识别不了返回 ""，绝不硬编码某一款游戏。</summary>
        public static string OwnerGameDir(string modDir)
        {
            // Any exception from path parsing returns "", which Check treats as having no known
            // game folder.
            try
            {
                if (string.IsNullOrEmpty(modDir)) return "";
                DirectoryInfo d = new DirectoryInfo(modDir.TrimEnd('\\'));
                if (d.Parent == null) return "";
                // Example: D:\Game\mods\foo gives D:\Game, while D:\Other\foo gives D:\Other; the
                // comparison with "mods" ignores case.
                if (string.Equals(d.Parent.Name, "mods", StringComparison.OrdinalIgnoreCase)
                    && d.Parent.Parent != null)
                    return d.Parent.Parent.FullName;
                return d.Parent.FullName;
            }
            catch { return ""; }
        }

        private static void BackupOnce(string path)
        {
            if (!File.Exists(path)) return;
            // The backup sits beside the file with ".bak" appended, which IsBackupOrPackage
            // excludes from later scans.
            string bak = path + ".bak";
            if (File.Exists(bak)) return;     // 第一次就是修改前的原样，之后不再覆盖
            File.Copy(path, bak, false);
        }

        /// <summary>
        /// 安装后自查：刚写进 MOD 的文件再扫一遍，段尾标记就地剥掉。
        /// </summary>
        public static void VerifyWritten(InstallTarget target, InstallResult r)
        {
            if (r == null) return;

            // Only files listed in r.Written are checked, and each one trimmed increments
            // r.Repaired.
            for (int i = 0; i < r.Written.Count; i++)
            {
                string p = r.Written[i];
                if (BinaryExtension(p) || IsBackupOrPackage(p)) continue;
                Issue bad = CheckMarkerTail(p);
                // A file is trimmed only after CheckMarkerTail has recognized the full marker
                // line; errors are logged per file and the loop continues.
                if (bad == null) continue;
                try
                {
                    byte[] data = File.ReadAllBytes(p);
                    byte[] trimmed = TrimMarker(data);
                    if (trimmed == null) { Logger.Warn("安装后自查：段尾标记没认出来，未修改 " + p); continue; }
                    BackupOnce(p);
                    File.WriteAllBytes(p, trimmed);
                    r.Repaired++;
                    Logger.Info("安装后自查：已剥掉 " + p + " 末行的 " + bad.Detail + "（原文件留 .bak）");
                }
                catch (Exception ex) { Logger.Error("安装后自查修复失败: " + p, ex); }
            }
        }

        public static string ToText(Report r)
        {
            if (r == null) return "";
            StringBuilder sb = new StringBuilder();

            // At most the first 40 issues are listed; any remainder is summarized as a count.
            for (int i = 0; i < r.Issues.Count && i < 40; i++)
            {
                Issue it = r.Issues[i];
                sb.Append("  ! ");
                if (it.Kind == KindMarkerTail)
                    sb.Append(RelTo(r.ModDir, it.Path)).Append("  末行是 ").Append(it.Detail).Append("  → 游戏会 “End of SDL file expected” 崩掉");
                else if (it.Kind == KindMissingInclude)
                    sb.Append(RelTo(r.ModDir, it.Path)).Append("  引用的文件在 MOD 和游戏资料里都没有 ").Append(it.Detail);
                else if (it.Kind == KindNoModInfo)
                    sb.Append("mod.info 有问题：").Append(it.Detail);
                else
                    sb.Append("mod.info 的 ").Append(it.Detail).Append(" 对不上，游戏会报 “无法使用：未安装”");
                // A line break follows an entry only when another entry or the skipped-include
                // note comes next, so the text never ends with a newline.
                if (i + 1 < r.Issues.Count || r.IncludeCheckSkipped) sb.Append("\r\n");
            }
            if (r.Issues.Count > 40) { sb.Append("  ... 还有 ").Append(r.Issues.Count - 40).Append(" 条"); if (r.IncludeCheckSkipped) sb.Append("\r\n"); }
            // 没查游戏资料时要明说，不能当成“没有缺失的 include”
            if (r.IncludeCheckSkipped)
                sb.Append("  （include 这项没查：没找到这个游戏的 resource 目录，也就看不到游戏 pak 里的")
                  .Append("通用 .inc，硬查只会当成一片缺失）");
            return sb.ToString();
        }

        private static string RelTo(string root, string path)
        {
            // Shows a path relative to the mod folder when it lies beneath it (case-insensitive);
            // otherwise the full path is returned.
            string r = (root ?? "").TrimEnd('\\').Replace('/', '\\');
            string p = (path ?? "").Replace('/', '\\');
            if (r.Length > 0 && p.StartsWith(r + "\\", StringComparison.OrdinalIgnoreCase)) return p.Substring(r.Length + 1);
            return p;
        }

        /// <summary>
        /// One finding: Kind selects the message and the repair, Path is the file concerned, Detail
        /// holds the tag, include text or name mismatch, and Fixable decides whether Repair acts on
        /// it.
        /// </summary>
        internal sealed class Issue
        {
            public int Kind;
            public bool Fixable;
            public string Path = "";
            public string Detail = "";
        }

        internal sealed class Report
        {
            public int FilesScanned;
            public bool IncludeCheckSkipped;
            /// <summary>
            /// Any issue, fixable or not, makes the report fatal; a skipped include check on its
            /// own does not.
            /// </summary>
            public bool Fatal { get { return Issues.Count > 0; } }
            public readonly List<Issue> Issues = new List<Issue>();
            public string ModDir = "";
            public string GameDir = "";
        }
    }
}
