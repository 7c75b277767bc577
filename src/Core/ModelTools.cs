/*
 * Walks a mod's resource\entity tree to list folder groups and the model .def files below them,
 * splitting the top-level subfolders across Parallel.For and merging the per-folder results by
 * index, so the output never depends on thread timing. Groups come back in case-insensitive name
 * order, depth first and without repeats. Models are sorted by SortKey and then by name.
 * FilterSnapshot applies the same group and name filter to a cached snapshot instead of the disk.
 * Smaller helpers guess a vehicle type from a def's opening text, find a model's sibling files,
 * and map Mod tab categories to folders or file filters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace TortaNor.Core
{
    /// <summary>
    /// Browsing and searching a mod's model folders under resource\entity.
    /// </summary>
    public static class ModelTools
    {
        /// <summary>
        /// Each term is matched as a case-insensitive substring of the group's relative path with a
        /// leading backslash, so "\\x" drops any folder whose name starts with x at any level, e.g.
        /// "\vehicle\xtra", and "fx" also drops "sfx".
        /// </summary>
        private static readonly string[] ExcludedGroups = new string[] {
            "construction", "-fauna", "flora", "fx", "humanskins", "humanskin",
            "inventory", "landscape", "particle", "service", "_ammo", "_weapon", "\\ammo", "\\weapon", "-ammo", "-weapon", "\\x"
        };

        /// <summary>
        /// Distinct folder groups inside resource\entity, as paths relative to it with
        /// backslashes, e.g. "weapon" or "vehicle\tank". Each group shows up once.
        ///
        /// Folders matching one of the excluded terms above are never shown, and a model's
        /// own folder (one holding a .def named after the folder) is not a group.
        /// </summary>
        public static List<string> ListGroups(string modDir)
        {
            List<string> list = new List<string>();
            // A null, empty or missing mod folder gives an empty list rather than an exception.
            if (String.IsNullOrEmpty(modDir) || !Directory.Exists(modDir)) return list;

            // The trailing backslash is trimmed so "C:\m\" and "C:\m" build the same root;
            // AddGroup cuts relative paths by this string's length, so it must be the prefix of
            // every scanned FullName.
            string entityRoot = Path.Combine(modDir.TrimEnd('\\'), "resource\\entity");
            if (!Directory.Exists(entityRoot)) return list;

            DirectoryInfo[] top;
            try { top = new DirectoryInfo(entityRoot).GetDirectories(); }
            catch { return list; }
            // Sorting here fixes the order in which the per-folder parts are merged below.
            Array.Sort(top, (a, b) => String.Compare(a.Name, b.Name, StringComparison.OrdinalIgnoreCase));

            List<DirectoryInfo> jobs = new List<DirectoryInfo>();
            for (int i = 0; i < top.Length; i++)
            {
                // Folders whose names start with a dot are skipped at every level.
                if (!top[i].Name.StartsWith(".", StringComparison.Ordinal)) jobs.Add(top[i]);
            }

            // Each job writes only its own slot, so the threads share no list and need no lock.
            List<string>[] parts = new List<string>[jobs.Count];
            // With zero or one folder the work runs inline, without Parallel.For.
            if (jobs.Count <= 1)
            {
                for (int i = 0; i < jobs.Count; i++) parts[i] = CollectGroups(jobs[i], entityRoot);
            }
            else
            {
                // One top-level folder per parallel job.
                Parallel.For(0, jobs.Count, i => { parts[i] = CollectGroups(jobs[i], entityRoot); });
            }

            // The first occurrence of a path wins, compared without case.
            HashSet<string> seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            for (int k = 0; k < parts.Length; k++)
            {
                if (parts[k] == null) continue;
                for (int i = 0; i < parts[k].Count; i++)
                {
                    if (seen.Add(parts[k][i])) list.Add(parts[k][i]);
                }
            }
            return list;
        }

        /// <summary>
        /// One top-level folder's groups, depth first: the folder itself, then every
        /// non-hidden folder below it down to a limited depth.
        /// </summary>
        private static List<string> CollectGroups(DirectoryInfo top, string entityRoot)
        {
            List<string> list = new List<string>();
            HashSet<string> seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            // The top folder itself is added without the own-.def check, so a top folder holding
            // its own .def still counts as a group.
            AddGroup(list, seen, entityRoot, top.FullName, false);
            ScanGroups(list, seen, entityRoot, top.FullName, 1);
            return list;
        }

        private static void ScanGroups(List<string> list, HashSet<string> seen, string entityRoot, string dir, int depth)
        {
            string[] subs;
            try { subs = Directory.GetDirectories(dir); }
            catch { return; } // a folder we cannot read is skipped, never fatal

            // Sorted so that siblings are visited in case-insensitive name order, keeping the
            // depth-first output stable.
            Array.Sort(subs, StringComparer.OrdinalIgnoreCase);

            for (int i = 0; i < subs.Length; i++)
            {
                string name = Path.GetFileName(subs[i]);
                if (name.StartsWith(".", StringComparison.Ordinal)) continue;
                // Depth starts at 1, so every folder below the top one gets the own-.def check.
                AddGroup(list, seen, entityRoot, subs[i], depth >= 1);
                // Recursion continues even when AddGroup rejected the folder; children of an
                // excluded folder still carry the excluded term in their path and are rejected
                // too. Folders deeper than eight levels below the top folder are never added.
                if (depth < 8) ScanGroups(list, seen, entityRoot, subs[i], depth + 1);
            }
        }

        private static void AddGroup(List<string> list, HashSet<string> seen, string entityRoot, string full, bool checkSelfDef)
        {
            // With entityRoot "C:\m\resource\entity" and full "C:\m\resource\entity\vehicle\tank",
            // rel is "vehicle\tank".
            string rel = full.Substring(entityRoot.Length).Replace('/', '\\').TrimStart('\\');
            if (rel.Length == 0) return;

            // The leading backslash lets terms like "\\ammo" match the first segment as well, e.g.
            // "ammo\box" becomes "\ammo\box".
            string key = "\\" + rel;
            for (int i = 0; i < ExcludedGroups.Length; i++)
            {
                if (key.IndexOf(ExcludedGroups[i], StringComparison.OrdinalIgnoreCase) >= 0)
                    return;
            }

            // A model's own folder is not a group. The caller still descends into it.
            if (checkSelfDef)
            {
                // For "tank\t55" this looks for "tank\t55\t55.def"; if it exists the folder is
                // skipped.
                string self = Path.Combine(full, Path.GetFileName(full) + ".def");
                if (File.Exists(self)) return;
            }

            if (seen.Add(rel)) list.Add(rel);
        }

        /// <summary>
        /// Every .def in entity\<group and below>, one ModelEntry per file, at any depth.
        /// The search filters by model name, case-insensitive, against the name without
        /// its extension.
        /// </summary>
        public static List<ModelEntry> ListModels(string modDir, string group, string search)
        {
            List<ModelEntry> list = new List<ModelEntry>();
            if (String.IsNullOrEmpty(modDir) || !Directory.Exists(modDir)) return list;

            string entityRoot = Path.Combine(modDir.TrimEnd('\\'), "resource\\entity");
            // An empty group scans the whole entity tree; surrounding backslashes in the group are
            // trimmed before combining.
            string top = String.IsNullOrEmpty(group) ? entityRoot : Path.Combine(entityRoot, group.Trim('\\'));
            DirectoryInfo root;
            // The DirectoryInfo constructor throws on a malformed path, which gives an empty list.
            try { root = new DirectoryInfo(top); }
            catch { return list; }
            if (!root.Exists) return list;

            // A null search is treated as empty, which disables name filtering.
            string term = search == null ? "" : search.Trim();

            // The root's own files are scanned here, so the jobs below only cover its subfolders.
            ScanFiles(root, entityRoot, term, list);

            List<DirectoryInfo> jobs = new List<DirectoryInfo>();
            DirectoryInfo[] dirs;
            // If the root's subfolders cannot be listed, only the root's own files are returned.
            try { dirs = root.GetDirectories(); }
            catch { dirs = new DirectoryInfo[0]; }
            for (int i = 0; i < dirs.Length; i++)
            {
                if (!dirs[i].Name.StartsWith(".", StringComparison.Ordinal)) jobs.Add(dirs[i]);
            }

            // One subfolder of the root per parallel job.
            if (jobs.Count <= 1)
            {
                for (int i = 0; i < jobs.Count; i++) ScanTree(jobs[i], entityRoot, term, list);
            }
            else
            {
                // Each job fills a private list, and the lists are appended in folder order after
                // all jobs finish.
                List<ModelEntry>[] parts = new List<ModelEntry>[jobs.Count];
                Parallel.For(0, jobs.Count, i =>
                {
                    List<ModelEntry> mine = new List<ModelEntry>();
                    ScanTree(jobs[i], entityRoot, term, mine);
                    parts[i] = mine;
                });
                for (int i = 0; i < parts.Length; i++)
                {
                    if (parts[i] != null) list.AddRange(parts[i]);
                }
            }
            // The final sort makes the result independent of scan and merge order: SortKey first,
            // then name ignoring case.
            list.Sort((a, b) =>
            {
                int c = a.SortKey.CompareTo(b.SortKey);
                if (c != 0) return c;
                return String.Compare(a.Name, b.Name, StringComparison.OrdinalIgnoreCase);
            });
            return list;
        }

        /// <summary>
        /// The snapshot's models filtered the way ListModels filters the disk: below
        /// entity\&lt;group&gt; at any depth, and by name.
        /// </summary>
        internal static List<ModelEntry> FilterSnapshot(ModIndex.Snapshot snap, string group, string search)
        {
            List<ModelEntry> list = new List<ModelEntry>();
            if (snap == null) return list;
            // Surrounding backslashes are trimmed as in ListModels, and an empty group keeps every
            // model under the entity root.
            string g = String.IsNullOrEmpty(group) ? "" : group.Trim('\\');
            // The path ends in exactly one backslash, so group "tank" matches
            // "...\entity\tank\t55.def" but not "...\entity\tanker\x.def".
            string top = (g.Length == 0 ? snap.EntityRoot : Path.Combine(snap.EntityRoot, g)).Replace('/', '\\').TrimEnd('\\') + "\\";
            string term = search == null ? "" : search.Trim();
            for (int i = 0; i < snap.Models.Count; i++)
            {
                ModelEntry m = snap.Models[i];
                // Slashes are normalized before the prefix test so forward-slash paths still
                // match.
                if (!m.DefPath.Replace('/', '\\').StartsWith(top, StringComparison.OrdinalIgnoreCase)) continue;
                if (term.Length > 0 && m.Name.IndexOf(term, StringComparison.OrdinalIgnoreCase) < 0) continue;
                list.Add(m);
            }
            // The result keeps the snapshot's order; nothing is re-sorted here.
            return list;
        }

        private static void ScanTree(DirectoryInfo start, string entityRoot, string term, List<ModelEntry> into)
        {
            // An explicit stack replaces recursion, so unlike group scanning there is no depth
            // limit.
            Stack<string> work = new Stack<string>();
            work.Push(start.FullName);
            while (work.Count > 0)
            {
                DirectoryInfo d;
                // A folder whose DirectoryInfo cannot be built is skipped and the walk continues.
                try { d = new DirectoryInfo(work.Pop()); }
                catch { continue; }

                ScanFiles(d, entityRoot, term, into);

                DirectoryInfo[] kids;
                try { kids = d.GetDirectories(); }
                catch { kids = null; }
                if (kids != null)
                {
                    // Children are pushed in reverse, so they are popped and scanned in the order
                    // GetDirectories returned them.
                    for (int i = kids.Length - 1; i >= 0; i--)
                    {
                        if (!kids[i].Name.StartsWith(".", StringComparison.Ordinal)) work.Push(kids[i].FullName);
                    }
                }
            }
        }

        private static void ScanFiles(DirectoryInfo d, string entityRoot, string term, List<ModelEntry> into)
        {
            FileInfo[] files;
            try { files = d.GetFiles(); }
            catch { return; }
            if (files == null || files.Length == 0) return;

            // Maps each .mdl's full path to its size, built only when the folder holds at least
            // one .mdl, so pairing a def with its .mdl needs no further disk access.
            Dictionary<string, long> mdlSize = null;
            for (int i = 0; i < files.Length; i++)
            {
                if (files[i].Extension.Equals(".mdl", StringComparison.OrdinalIgnoreCase))
                {
                    if (mdlSize == null) mdlSize = new Dictionary<string, long>(StringComparer.OrdinalIgnoreCase);
                    mdlSize[files[i].FullName] = files[i].Length;
                }
            }

            for (int i = 0; i < files.Length; i++)
            {
                FileInfo f = files[i];
                if (!f.Extension.Equals(".def", StringComparison.OrdinalIgnoreCase)) continue;
                string full = f.FullName;
                // Paths containing "_x" are skipped.
                if (full.Substring(entityRoot.Length).IndexOf("_x", StringComparison.OrdinalIgnoreCase) >= 0) continue;
                string name = Path.GetFileNameWithoutExtension(full);
                if (term.Length > 0 && name.IndexOf(term, StringComparison.OrdinalIgnoreCase) < 0) continue;

                ModelEntry m = new ModelEntry();
                m.DefPath = full;
                m.Name = name;
                m.Folder = d.FullName;
                string mdl = Path.ChangeExtension(full, ".mdl");
                long mdlLen = 0;
                // mdlLen stays 0 when no matching .mdl sits in the same folder, and MdlPath is
                // then empty.
                bool hasMdl = mdlSize != null && mdlSize.TryGetValue(mdl, out mdlLen);
                m.MdlPath = hasMdl ? mdl : "";
                // For "C:\m\resource\entity\tank\t55\t55.def" Relative is "tank\t55\t55.def".
                m.Relative = full.Substring(entityRoot.Length).TrimStart('\\', '/');
                // Category is the def's folder relative to the entity root, empty for a def lying
                // directly in the root.
                m.Category = m.Folder.Length > entityRoot.Length
                    ? m.Folder.Substring(entityRoot.Length).TrimStart('\\', '/')
                    : "";
                // The class of the model is the folder above its own: "tank" for
                // resource\entity\tank\t55\t55.def.
                var parent = d.Parent;
                // For a def directly in resource\entity the parent is "resource", so Group is
                // "resource".
                m.Group = (parent == null) ? "" : parent.Name;
                m.IsTank = m.Relative.IndexOf("\\entity\\", StringComparison.OrdinalIgnoreCase) >= 0;
                // Size counts the def plus its paired .mdl, if any.
                m.Size = f.Length + mdlLen;
                m.Modified = f.LastWriteTime;
                m.Created = f.CreationTime;
                into.Add(m);
            }
        }

        /// <summary>Read the first bytes of a text file as ANSI.</summary>
        private static string ReadHead(string path, int maxBytes)
        {
            // FileShare.ReadWrite lets the file be read while another process holds it open for
            // writing.
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                // The cast is safe because the value never exceeds maxBytes.
                int n = (int)Math.Min(fs.Length, maxBytes);
                if (n <= 0) return "";
                byte[] b = new byte[n];
                int read = 0;
                // Read may return fewer bytes than asked, so it loops until n bytes are read or
                // the stream ends.
                while (read < n)
                {
                    int r = fs.Read(b, read, n - read);
                    if (r <= 0) break;
                    read += r;
                }
                return ByteUtil.ToAnsi(b, 0, read);
            }
        }

        /// <summary>
        /// Vehicle type read from the def file: a type in the {props} block wins
        /// (light/heavy/medium/armored_car/car); otherwise the type comes from the
        /// external the file references (armoredcar/airborne/cannon/car/marine/railway).
        /// </summary>
        internal static string DetectType(string defPath)
        {
            string head;
            // Only the first 256 KiB are read; any read error yields "".
            try { head = ReadHead(defPath, 262144); }
            catch { return ""; }
            int props = head.IndexOf("{props", StringComparison.OrdinalIgnoreCase);
            if (props >= 0)
            {
                // The props block runs to the first closing brace after "{props", or to the end of
                // the read text when there is none.
                int close = head.IndexOf('}', props);
                string block = close < 0 ? head.Substring(props) : head.Substring(props, close - props);
                // The quoted names keep "car" from matching inside "armored_car"; when several
                // appear, the first check in this order wins, not the first in the text.
                if (block.IndexOf("\"light\"", StringComparison.OrdinalIgnoreCase) >= 0) return "light";
                if (block.IndexOf("\"heavy\"", StringComparison.OrdinalIgnoreCase) >= 0) return "heavy";
                if (block.IndexOf("\"medium\"", StringComparison.OrdinalIgnoreCase) >= 0) return "medium";
                if (block.IndexOf("\"armored_car\"", StringComparison.OrdinalIgnoreCase) >= 0) return "armored_car";
                if (block.IndexOf("\"car\"", StringComparison.OrdinalIgnoreCase) >= 0) return "car";
            }
            // "armoredcar.ext" contains "car.ext", so it must be tested before the car check
            // below.
            if (head.IndexOf("armoredcar.ext", StringComparison.OrdinalIgnoreCase) >= 0) return "armoredcar";
            if (head.IndexOf("airborne.ext", StringComparison.OrdinalIgnoreCase) >= 0) return "airborne";
            if (head.IndexOf("cannon.ext", StringComparison.OrdinalIgnoreCase) >= 0) return "cannon";
            if (head.IndexOf("car.ext", StringComparison.OrdinalIgnoreCase) >= 0) return "car";
            if (head.IndexOf("marine.ext", StringComparison.OrdinalIgnoreCase) >= 0) return "marine";
            if (head.IndexOf("railway.ext", StringComparison.OrdinalIgnoreCase) >= 0) return "railway";
            return "";
        }

        /// <summary>Every model in the whole mod; kept for callers that want no grouping.</summary>
        public static List<ModelEntry> ListModels(string modDir)
        {
            return ListModels(modDir, "", "");
        }

        /// <summary>
        /// A file belonging to a model: prefer the file with <paramref name="ext"/> next to
        /// the def with the same base name, then the only file with that extension in the folder.
        /// </summary>
        public static string FindSibling(string defPath, string ext)
        {
            if (String.IsNullOrEmpty(defPath)) return "";
            // The file with the same base name is tried first, e.g. "t55.def" with ".mdl" gives
            // "t55.mdl".
            string exact = Path.ChangeExtension(defPath, ext);
            if (File.Exists(exact)) return exact;
            string folder = Path.GetDirectoryName(defPath);
            try
            {
                string[] hits = Directory.GetFiles(folder, "*" + ext);
                // Zero or several candidates give ""; a missing or unreadable folder also gives
                // "".
                if (hits.Length == 1) return hits[0];
            }
            catch { }
            return "";
        }

        /// <summary>One of the Mod tab categories, addressed by its kind of content.</summary>
        public static string CategoryDirectory(string modDir, string category)
        {
            string mod = modDir.TrimEnd('\\');
            switch (category)
            {
                case "weapon":  return Path.Combine(mod, "resource\\set\\stuff");
                case "ammo":    return Path.Combine(mod, "resource\\entity\\inventory\\-ammo");
                case "fx":      return Path.Combine(mod, "resource\\texture\\fx");
                case "texture": return Path.Combine(mod, "resource\\texture\\common");
                case "inc":     return Path.Combine(mod, "resource\\set\\interaction_entity");
            }
            // Categories not listed above, including "fire", "shell" and "tank", resolve to the
            // mod root.
            return mod;
        }

        /// <summary>
        /// The mod's files that belong to a category, chosen by folder and extension.
        /// An unknown category keeps every file.
        /// </summary>
        public static List<ModFileEntry> ListCategory(string modDir, string category)
        {
            List<ModFileEntry> all = ModEditor.ListFiles(modDir);
            List<ModFileEntry> res = new List<ModFileEntry>();
            for (int i = 0; i < all.Count; i++)
            {
                ModFileEntry e = all[i];
                // Lowercasing and backslash normalization make the path tests below
                // case-insensitive.
                string rel = e.RelativePath.Replace('/', '\\').ToLowerInvariant();
                bool keep = false;
                switch (category)
                {
                    case "weapon":  keep = rel.StartsWith("resource\\set\\stuff\\") || rel.EndsWith(".weapon"); break;
                    // e.Ext is compared exactly, so the match depends on how ModFileEntry stores
                    // its extension.
                    case "ammo":    keep = rel.IndexOf("\\inventory\\-ammo\\") >= 0 || e.Ext == ".ammo"; break;
                    case "fire":    keep = rel.EndsWith(".fx") || rel.IndexOf("\\fx\\") >= 0; break;
                    case "shell":   keep = rel.EndsWith(".ammo") || rel.IndexOf("shell") >= 0; break;
                    case "tank":    keep = e.Ext == ".def" || e.Ext == ".mdl" || e.Ext == ".ply"; break;
                    case "inc":     keep = e.Ext == ".inc" || e.Ext == ".set"; break;
                    case "texture": keep = rel.StartsWith("resource\\texture\\"); break;
                    default:        keep = true; break;
                }
                if (keep) res.Add(e);
            }
            return res;
        }
    }
}
