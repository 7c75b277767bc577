/*
 * Builds and caches, per mod directory, a snapshot of the resource\entity and resource\set trees:
 * model rows from .def files, group directories, files bucketed by extension, and two
 * folder-specific file lists. A second cache holds directory, pattern and whole-tree listings,
 * keyed by a descriptor string that embeds the directory. One lock guards both caches. Entries
 * older than a fixed age are no longer served, and Invalidate or InvalidateAll drop them after
 * edits, while UpdateFileSize patches sizes in place. Get and Peek only read. BuildNow walks on
 * the caller's thread and BuildAsync on a background thread, with at most one async build per mod
 * at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace TortaNor.Core
{
    // Shared, cached view of the currently selected mod's file tree.
    //
    // Walking resource\entity means thousands of file stats. This builds
    // one snapshot per mod, optionally off-thread, shared by every
    // consumer, and everything else is derived from it in memory.
    internal static class ModIndex
    {
        /// <summary>
        /// Guards _snaps, _building and _lists. The disk walks run outside it and only publishing
        /// takes it, so readers never wait on file I/O.
        /// </summary>
        private static readonly object _lock = new object();

        // keyed by normalized mod directory
        private static readonly Dictionary<string, Snapshot> _snaps =
            new Dictionary<string, Snapshot>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Keys with a BuildAsync thread in flight; a second BuildAsync for the same key returns at
        /// once instead of starting another walk.
        /// </summary>
        private static readonly HashSet<string> _building =
            new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        // Invalidation counters, per mod key and global; a background walk publishes only if
        // neither changed while it ran.
        private static readonly Dictionary<string, int> _gen =
            new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        private static int _genAll;

        private static int Gen(string key)
        {
            int g;
            _gen.TryGetValue(key, out g);
            return g;
        }

        // Results of ListDir/ListPattern/ListAllFiles keyed by a descriptor
        // holding the directory. All consumers share one walk; any
        // mutation path invalidates.
        private static readonly Dictionary<string, CachedList> _lists =
            new Dictionary<string, CachedList>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// A stored listing plus the UTC time it was stored; Fresh(At) decides whether it is still
        /// handed out.
        /// </summary>
        private sealed class CachedList
        {
            public DateTime At;
            public List<ModFileEntry> List;
        }

        /// <summary>
        /// One walk's results. Its lists are returned by reference to every caller, so all of them
        /// see the in-place size updates made later.
        /// </summary>
        internal sealed class Snapshot
        {
            public string ModDir = "";
            public string EntityRoot = "";
            /// <summary>
            /// MinValue marks a snapshot that was never stamped; Fresh always rejects it.
            /// </summary>
            public DateTime At = DateTime.MinValue;
            public List<ModelEntry> Models = new List<ModelEntry>();
            public List<string> Groups = new List<string>();
            // extension (".def") -> files with that extension
            public Dictionary<string, List<ModFileEntry>> ByExt =
                new Dictionary<string, List<ModFileEntry>>(StringComparer.OrdinalIgnoreCase);
            /// <summary>
            /// Stuff holds every file below subfolders of resource\set\stuff, and AmmoDir every
            /// file below subfolders of resource\entity\inventory\-ammo, whatever the extension.
            /// </summary>
            public List<ModFileEntry> Stuff = new List<ModFileEntry>();
            public List<ModFileEntry> AmmoDir = new List<ModFileEntry>();
            /// <summary>
            /// Takes the dotted extension, as in ".def". An unknown extension yields a new empty
            /// list, not null, and adding to that list does not change ByExt.
            /// </summary>
            public List<ModFileEntry> Ext(string ext)
            {
                List<ModFileEntry> l;
                return ByExt.TryGetValue(ext, out l) ? l : new List<ModFileEntry>();
            }
        }

        // snapshots and listings older than this are no longer served, so
        // creations/deletions made outside the editor show up.
        private const int TtlSeconds = 180;

        /// <summary>
        /// Only files with these extensions enter ByExt, and therefore ListTextFiles; other files
        /// are kept only when they fall under the stuff or -ammo folders.
        /// </summary>
        private static readonly string[] IndexedExts = new string[] {
            ".def", ".mdl", ".ply", ".obj", ".weapon", ".ammo", ".fx", ".inc",
            ".set", ".ext", ".mtl", ".desc", ".ani", ".clip", ".skin", ".txt",
            ".info", ".lua", ".xml", ".json", ".ini", ".cfg", ".material",
            ".scene"
        };
        // Directories matching these are parts/projectiles/assets, not
        // callable units.
        private static readonly string[] ExcludedGroups = new string[] {
            "construction", "-fauna", "flora", "fx", "humanskins",
            "humanskin", "inventory", "landscape", "particle", "service",
            "_ammo", "_weapon", "\\ammo", "\\weapon", "-ammo", "-weapon", "\\x"
        };

        /// <summary>
        /// Cache key for a mod: surrounding whitespace and every trailing backslash are removed, so
        /// " C:\Mods\A\\" and "C:\Mods\a" share one entry under the case-insensitive comparers.
        /// Null gives "", which callers treat as no mod.
        /// </summary>
        private static string Key(string modDir)
        {
            string s = (modDir ?? "").Trim();
            while (s.EndsWith("\\", StringComparison.Ordinal)) s = s.Substring(0, s.Length - 1);
            return s;
        }

        /// <summary>
        /// Example with TtlSeconds 180: a stamp from 100 seconds ago is served; one from 180 or
        /// more seconds ago is not.
        /// </summary>
        private static bool Fresh(DateTime at)
        {
            return at != DateTime.MinValue && (DateTime.UtcNow - at).TotalSeconds < TtlSeconds;
        }

        // Current snapshot for a mod, or null when none exists yet. Never
        // blocks and never walks; a null simply means "ask the worker".
        public static Snapshot Get(string modDir)
        {
            string key = Key(modDir);
            if (key.Length == 0) return null;
            lock (_lock)
            {
                Snapshot s;
                // A stale snapshot stays stored but is not returned here; Peek can still reach it.
                if (_snaps.TryGetValue(key, out s) && Fresh(s.At)) return s;
            }
            return null;
        }

        // Snapshot for a mod regardless of its age, or null when none exists.
        public static Snapshot Peek(string modDir)
        {
            string key = Key(modDir);
            if (key.Length == 0) return null;
            lock (_lock)
            {
                Snapshot s;
                if (_snaps.TryGetValue(key, out s)) return s;
            }
            return null;
        }

        // Does the walk for the mod on the calling thread and publishes
        // the snapshot.
        public static Snapshot BuildNow(string modDir)
        {
            string key = Key(modDir);
            // An empty key or a missing directory returns null without touching the cache.
            if (key.Length == 0 || !Directory.Exists(key)) return null;
            Snapshot built = Build(key);
            // Overwrites any stored snapshot. This path does not mark _building, so it can overlap
            // a BuildAsync for the same key; whichever publishes last stays.
            lock (_lock) _snaps[key] = built;
            return built;
        }

        // Repair/refresh in background. done is invoked on the worker
        // thread with the new snapshot; the UI should hop back itself.
        public static void BuildAsync(string modDir, Action<Snapshot> done)
        {
            string key = Key(modDir);
            if (key.Length == 0 || !Directory.Exists(key)) return;
            int gen, genAll;
            lock (_lock)
            {
                // Check and add happen under one lock, so two callers racing here cannot both
                // start a thread.
                if (_building.Contains(key)) return;
                _building.Add(key);
                gen = Gen(key);
                genAll = _genAll;
            }
            Thread th = new Thread(() =>
            {
                Snapshot s = null;
                // If Build throws, s stays null, the older snapshot (if any) remains stored, and
                // done receives null. A walk that was invalidated while it ran walks again.
                try
                {
                    while (true)
                    {
                        s = Build(key);
                        lock (_lock)
                        {
                            if (gen == Gen(key) && genAll == _genAll) { _snaps[key] = s; break; }
                            gen = Gen(key); genAll = _genAll;
                        }
                    }
                }
                catch { }
                finally { lock (_lock) _building.Remove(key); }
                // The callback runs after the flag is cleared and outside the lock; any exception
                // it throws is swallowed so it cannot end the thread with an unhandled error.
                if (done != null) { try { done(s); } catch { } }
            });
            // A background thread does not keep the process alive when the application exits.
            th.IsBackground = true;
            th.Priority = ThreadPriority.BelowNormal;
            th.Name = "ModIndex";
            th.Start();
        }

        // Any file mutation (save, copy, rename, attribute scan) must drop
        // the snapshot so the next consumer sees reality.
        public static void Invalidate(string modDir)
        {
            string key = Key(modDir);
            lock (_lock)
            {
                // An empty or null mod path drops every snapshot and every listing.
                if (key.Length == 0) { _genAll++; _snaps.Clear(); _lists.Clear(); return; }
                _gen[key] = Gen(key) + 1;
                _snaps.Remove(key);
                // Listing keys hold a directory after a "|", as in "D|C:\Mods\A\resource|S" or
                // "ALL|C:\Mods\A", so any key containing "|" plus the mod key goes, including
                // listings of its subfolders. Keys are gathered first because removing during the
                // foreach would throw.
                List<string> gone = new List<string>();
                foreach (var kv in _lists)
                    if (kv.Key.IndexOf("|" + key, StringComparison.OrdinalIgnoreCase) >= 0) gone.Add(kv.Key);
                for (int i = 0; i < gone.Count; i++) _lists.Remove(gone[i]);
            }
        }

        public static void InvalidateAll()
        {
            lock (_lock) { _genAll++; _snaps.Clear(); _lists.Clear(); }
        }

        // Make freshly measured sizes visible to cached snapshot consumers
        // (dynamic Size columns) without a full re-walk.
        public static void UpdateFileSize(string fullPath, long size)
        {
            if (string.IsNullOrEmpty(fullPath)) return;
            lock (_lock)
            {
                // The same path can appear in several cached listings, and every matching entry is
                // updated.
                foreach (var kv in _lists)
                {
                    List<ModFileEntry> list = kv.Value.List;
                    for (int i = 0; i < list.Count; i++)
                        if (string.Equals(list[i].FullPath, fullPath, StringComparison.OrdinalIgnoreCase)) list[i].Size = size;
                }
                foreach (var kv in _snaps)
                {
                    Snapshot s = kv.Value;
                    // ByExt lists are scanned fully. Stuff and AmmoDir may hold the very same
                    // entry objects, which makes the TouchSize calls below repeat a harmless
                    // assignment.
                    foreach (var e in s.ByExt)
                    {
                        List<ModFileEntry> list = e.Value;
                        for (int i = 0; i < list.Count; i++)
                            if (string.Equals(list[i].FullPath, fullPath, StringComparison.OrdinalIgnoreCase)) list[i].Size = size;
                    }
                    TouchSize(s.Stuff, fullPath, size);
                    TouchSize(s.AmmoDir, fullPath, size);
                }
            }
        }

        /// <summary>
        /// Stops at the first match, because a single walk adds each file to Stuff or AmmoDir at
        /// most once.
        /// </summary>
        private static void TouchSize(List<ModFileEntry> list, string fullPath, long size)
        {
            for (int i = 0; i < list.Count; i++)
                if (string.Equals(list[i].FullPath, fullPath, StringComparison.OrdinalIgnoreCase)) { list[i].Size = size; return; }
        }

        // ---- the single build ----

        private static Snapshot Build(string modDir)
        {
            Snapshot s = new Snapshot();
            s.ModDir = modDir;
            // Stamped before the walk starts, so the snapshot's age counts from the beginning of
            // the walk.
            s.At = DateTime.UtcNow;
            s.EntityRoot = Path.Combine(modDir, @"resource\entity");
            DirectoryInfo entityRoot = new DirectoryInfo(s.EntityRoot);
            // The entity walk yields models, groups and files; the set walk yields files only. A
            // missing root leaves the matching lists empty.
            if (entityRoot.Exists) Walk(entityRoot, s, true);
            DirectoryInfo setRoot = new DirectoryInfo(Path.Combine(modDir, @"resource\set"));
            if (setRoot.Exists) Walk(setRoot, s, false);
            // Models are ordered by SortKey, with ties broken by case-insensitive name; every file
            // list is ordered by relative path, giving a stable order whatever the walk order.
            s.Models.Sort(delegate(ModelEntry a, ModelEntry b) {
                int c = a.SortKey.CompareTo(b.SortKey);
                return c != 0 ? c : string.Compare(a.Name, b.Name, StringComparison.OrdinalIgnoreCase);
            });
            foreach (var kv in s.ByExt)
                kv.Value.Sort(delegate(ModFileEntry a, ModFileEntry b) { return string.Compare(a.RelativePath, b.RelativePath, StringComparison.OrdinalIgnoreCase); });
            s.Stuff.Sort(delegate(ModFileEntry a, ModFileEntry b) { return string.Compare(a.RelativePath, b.RelativePath, StringComparison.OrdinalIgnoreCase); });
            s.AmmoDir.Sort(delegate(ModFileEntry a, ModFileEntry b) { return string.Compare(a.RelativePath, b.RelativePath, StringComparison.OrdinalIgnoreCase); });
            return s;
        }

        /// <summary>
        /// Iterative depth-first walk over an explicit stack, so deep trees cannot overflow the
        /// call stack.
        /// </summary>
        private static void Walk(DirectoryInfo root, Snapshot s, bool isEntity)
        {
            string modDir = s.ModDir;
            // Deduplicates group paths within this walk; it is null for the set walk, which
            // records no groups.
            HashSet<string> seenGroups = isEntity ? new HashSet<string>(StringComparer.OrdinalIgnoreCase) : null;
            Stack<DirectoryInfo> stack = new Stack<DirectoryInfo>();
            stack.Push(root);
            while (stack.Count > 0)
            {
                DirectoryInfo current = stack.Pop();
                string full = current.FullName;
                // Directory path relative to the mod folder, for example "resource\set\stuff\a";
                // the prefix tests below use it.
                string rel = full.Length > modDir.Length ? full.Substring(modDir.Length).Replace('/', '\\').TrimStart('\\') : "";
                FileInfo[] files = null;
                // An unreadable directory contributes no files, but its subdirectories are still
                // attempted below.
                try { files = current.GetFiles(); } catch (Exception) { files = null; }

                if (isEntity && seenGroups != null)
                {
                    // Path relative to the entity root. The root itself gives "", so it is never
                    // recorded as a group.
                    string entityRel = full.Length > s.EntityRoot.Length
                        ? full.Substring(s.EntityRoot.Length).Replace('/', '\\').TrimStart('\\') : "";
                    if (entityRel.Length > 0 && IsGroupDir(entityRel, files) && seenGroups.Add(entityRel))
                        s.Groups.Add(entityRel);
                }

                // .mdl sizes keyed by full path so .def rows can add them
                // without a second enumeration or extra stats
                Dictionary<string, long> mdls = isEntity
                    ? new Dictionary<string, long>(StringComparer.OrdinalIgnoreCase) : null;
                if (files != null && files.Length > 0)
                {
                    // First pass over the directory: record each .mdl size so that a .def met
                    // later in the same array can pair with its sibling without another stat.
                    if (mdls != null)
                        for (int i = 0; i < files.Length; i++)
                            if (string.Equals(files[i].Extension, ".mdl", StringComparison.OrdinalIgnoreCase))
                                mdls[files[i].FullName] = files[i].Length;

                    for (int i = 0; i < files.Length; i++)
                    {
                        FileInfo fi = files[i];
                        // Lowercased, so ".DEF" and ".def" share one ByExt bucket.
                        string ext = fi.Extension.ToLowerInvariant();
                        ModFileEntry entry = null;
                        if (IsIndexedExt(ext))
                        {
                            // The same entry object can go into ByExt and into Stuff or AmmoDir,
                            // so one size update reaches every list that holds it.
                            entry = MakeEntry(modDir, fi);
                            List<ModFileEntry> bucket;
                            if (!s.ByExt.TryGetValue(ext, out bucket)) { bucket = new List<ModFileEntry>(); s.ByExt[ext] = bucket; }
                            bucket.Add(entry);
                        }

                        // rel is the directory's path, and the prefix ends in a backslash, so
                        // files lying directly in resource\set\stuff do not match; only files in
                        // its subfolders do. The -ammo test behaves the same way.
                        if (rel.StartsWith(@"resource\set\stuff\", StringComparison.OrdinalIgnoreCase))
                        {
                            if (entry == null) entry = MakeEntry(modDir, fi);
                            s.Stuff.Add(entry);
                        }
                        else if (rel.StartsWith(@"resource\entity\inventory\-ammo\", StringComparison.OrdinalIgnoreCase))
                        {
                            if (entry == null) entry = MakeEntry(modDir, fi);
                            s.AmmoDir.Add(entry);
                        }

                        // Only the entity walk builds model rows, and only from .def files.
                        if (!isEntity) continue;
                        if (!string.Equals(ext, ".def", StringComparison.OrdinalIgnoreCase)) continue;
                        string defPath = fi.FullName;
                        // Skips any .def whose path below the mod folder contains "_x", whether
                        // in a folder name or in the file name.
                        if ((rel + "\\" + fi.Name).IndexOf("_x", StringComparison.OrdinalIgnoreCase) >= 0) continue;
                        ModelEntry model = new ModelEntry();
                        model.DefPath = defPath;
                        model.Name = Path.GetFileNameWithoutExtension(defPath);
                        model.Folder = current.FullName;
                        // The sibling .mdl has the same folder and stem. Without one, MdlPath is
                        // "" and mdlSize stays 0.
                        string mdlPath = Path.ChangeExtension(defPath, ".mdl");
                        long mdlSize = 0;
                        bool hasMdl = mdls != null && mdls.TryGetValue(mdlPath, out mdlSize);
                        model.MdlPath = hasMdl ? mdlPath : "";
                        // Path relative to the entity root, for example "units\t34\t34.def"; a
                        // .def exactly at the root falls back to its name plus ".def".
                        string relDef = defPath.Length > s.EntityRoot.Length ? defPath.Substring(s.EntityRoot.Length).TrimStart('\\', '/') : model.Name + ".def";
                        model.Relative = relDef;
                        // Category strips the name, ".def" and the preceding backslash:
                        // "units\t34\t34.def" is 17 characters, minus 3 for "t34", minus 5, which
                        // leaves "units\t34". "t34.def" is not longer than 7, so it gives "".
                        model.Category = relDef.Length > model.Name.Length + 4
                            ? relDef.Substring(0, relDef.Length - model.Name.Length - 5) : "";
                        DirectoryInfo parent = current.Parent;
                        // Name of the folder above the .def's folder, for example "units" for
                        // units\t34\t34.def.
                        model.Group = parent == null ? "" : parent.Name;
                        // Relative holds no leading backslash, so this is true only when a folder
                        // named "entity" sits between two other segments below the entity root.
                        model.IsTank = model.Relative.IndexOf(@"\entity\", StringComparison.OrdinalIgnoreCase) >= 0;
                        // Combined .def and sibling .mdl size; for a .def without an .mdl this is
                        // just the .def size.
                        model.Size = fi.Length + mdlSize;
                        model.Modified = fi.LastWriteTime;
                        model.Created = fi.CreationTime;
                        s.Models.Add(model);
                    }
                }

                DirectoryInfo[] subs = null;
                try { subs = current.GetDirectories(); } catch (Exception) { subs = null; }
                if (subs != null && subs.Length > 0)
                {
                    // The names are sorted, then pushed in reverse so they pop in ascending order,
                    // which makes the walk depth-first and alphabetical. Folders whose names start
                    // with "." are skipped together with their subtrees.
                    Array.Sort(subs, delegate(DirectoryInfo a, DirectoryInfo b) { return string.Compare(a.Name, b.Name, StringComparison.OrdinalIgnoreCase); });
                    for (int i = subs.Length - 1; i >= 0; i--)
                    {
                        string name = subs[i].Name;
                        if (name.StartsWith(".", StringComparison.Ordinal)) continue;
                        stack.Push(subs[i]);
                    }
                }
            }
        }

        private static bool IsIndexedExt(string ext)
        {
            for (int i = 0; i < IndexedExts.Length; i++)
                if (string.Equals(ext, IndexedExts[i], StringComparison.OrdinalIgnoreCase)) return true;
            return false;
        }

        /// <summary>
        /// The leading backslash lets entries such as "\ammo" also match a top-level folder.
        /// Excluded entries match as substrings anywhere in the path, so "fx" rejects any path
        /// containing it. A top-level folder that survives is always a group.
        /// </summary>
        private static bool IsGroupDir(string rel, FileInfo[] files)
        {
            string r = @"\" + rel;
            for (int i = 0; i < ExcludedGroups.Length; i++)
                if (r.IndexOf(ExcludedGroups[i], StringComparison.OrdinalIgnoreCase) >= 0) return false;
            if (rel.IndexOf('\\') < 0) return true;
            // A deeper folder counts as a group unless it holds a .def named after itself, as
            // "army\t34" holding t34.def, which marks it as a unit folder. If its files could not
            // be read, it counts as a group.
            string leaf = rel.Substring(rel.LastIndexOf('\\') + 1);
            if (files == null) return true;
            for (int i = 0; i < files.Length; i++)
                if (string.Equals(files[i].Name, leaf + ".def", StringComparison.OrdinalIgnoreCase)) return false;
            return true;
        }

        /// <summary>
        /// Listing of one folder, recursive or not, with entries relative to the mod key. The dir
        /// value is used as given, so differently spelled paths are cached separately. Unlike Walk,
        /// this does not skip dot-folders.
        /// </summary>
        public static List<ModFileEntry> ListDir(string modDir, string dir, bool recursive)
        {
            string key = Key(modDir);
            if (key.Length == 0 || string.IsNullOrEmpty(dir) || !Directory.Exists(dir))
                return new List<ModFileEntry>();
            // Example key: "D|C:\Mods\A\resource|R". The "|" before the directory is what
            // Invalidate searches for.
            string ck = "D|" + dir + "|" + (recursive ? "R" : "S");
            lock (_lock)
            {
                CachedList hit;
                // A hit returns the shared list object. Every caller receives the same instance,
                // and UpdateFileSize patches it.
                if (_lists.TryGetValue(ck, out hit) && Fresh(hit.At)) return hit.List;
            }
            List<ModFileEntry> list = new List<ModFileEntry>();
            Stack<string> stack = new Stack<string>();
            stack.Push(dir);
            while (stack.Count > 0)
            {
                string current = stack.Pop();
                FileInfo[] files = null;
                try { files = new DirectoryInfo(current).GetFiles(); } catch (Exception) { files = null; }
                if (files != null) for (int i = 0; i < files.Length; i++) list.Add(MakeEntry(key, files[i]));
                if (recursive)
                {
                    string[] subs = null;
                    try { subs = Directory.GetDirectories(current); } catch (Exception) { subs = null; }
                    if (subs != null) for (int i = subs.Length - 1; i >= 0; i--) stack.Push(subs[i]);
                }
            }
            list.Sort(delegate(ModFileEntry a, ModFileEntry b) { return string.Compare(a.RelativePath, b.RelativePath, StringComparison.OrdinalIgnoreCase); });
            lock (_lock) { _lists[ck] = new CachedList { At = DateTime.UtcNow, List = list }; }
            return list;
        }

        public static List<ModFileEntry> ListPattern(string modDir, string subRoot, string pattern)
        {
            string key = Key(modDir);
            if (key.Length == 0 || string.IsNullOrEmpty(pattern)) return new List<ModFileEntry>();
            // Backslashes are trimmed from subRoot so that Path.Combine does not treat a leading
            // "\" as a rooted path and discard the mod folder.
            string dir = string.IsNullOrEmpty(subRoot) ? key : Path.Combine(key, subRoot.Trim('\\'));
            if (!Directory.Exists(dir)) return new List<ModFileEntry>();
            string ck = "P|" + dir + "|" + pattern;
            lock (_lock)
            {
                CachedList hit;
                if (_lists.TryGetValue(ck, out hit) && Fresh(hit.At)) return hit.List;
            }
            // One recursive enumeration; when it fails (for example on an
            // inaccessible subtree) fall back to walking directory by
            // directory and skipping what cannot be read.
            List<ModFileEntry> list = new List<ModFileEntry>();
            string[] all = null;
            // Fast path: one recursive call. Any exception, such as one unreadable subtree,
            // discards it entirely in favour of the folder-by-folder walk below.
            try { all = Directory.GetFiles(dir, pattern, SearchOption.AllDirectories); }
            catch (Exception) { all = null; }
            if (all != null)
            {
                // Path-based entries cost one stat each to fill Size.
                for (int i = 0; i < all.Length; i++) list.Add(MakeEntry(key, all[i]));
            }
            else
            {
                Stack<string> stack = new Stack<string>();
                stack.Push(dir);
                while (stack.Count > 0)
                {
                    string current = stack.Pop();
                    string[] local = null;
                    // A folder that cannot be read contributes no files, and the walk carries on
                    // with the rest.
                    try { local = Directory.GetFiles(current, pattern); } catch (Exception) { local = null; }
                    if (local != null) for (int i = 0; i < local.Length; i++) list.Add(MakeEntry(key, local[i]));
                    string[] subs = null;
                    try { subs = Directory.GetDirectories(current); } catch (Exception) { subs = null; }
                    if (subs != null) for (int i = subs.Length - 1; i >= 0; i--) stack.Push(subs[i]);
                }
            }
            lock (_lock) { _lists[ck] = new CachedList { At = DateTime.UtcNow, List = list }; }
            return list;
        }

        // Entry from a bare path; the size costs one stat per file.
        private static ModFileEntry MakeEntry(string root, string fullPath)
        {
            ModFileEntry entry = new ModFileEntry();
            entry.FullPath = fullPath;
            entry.RelativePath = fullPath.Length > root.Length ? fullPath.Substring(root.Length).TrimStart('\\') : fullPath;
            entry.Ext = Path.GetExtension(fullPath).ToLowerInvariant();
            try { entry.Size = new FileInfo(fullPath).Length; } catch (Exception) { entry.Size = 0; }
            entry.Text = ModEditor.IsTextExt(entry.Ext);
            entry.Image = ModEditor.IsImageExt(entry.Ext);
            // Ext is already lowercased, so plain equality is enough for these four model
            // extensions.
            entry.Model = entry.Ext == ".def" || entry.Ext == ".mdl" || entry.Ext == ".ply" || entry.Ext == ".obj";
            return entry;
        }

        // FileInfo-direct: DirectoryInfo.GetFiles already returns sizes.
        private static ModFileEntry MakeEntry(string root, FileInfo fi)
        {
            ModFileEntry entry = new ModFileEntry();
            entry.FullPath = fi.FullName;
            entry.RelativePath = fi.FullName.Length > root.Length ? fi.FullName.Substring(root.Length).TrimStart('\\') : fi.FullName;
            entry.Ext = fi.Extension.ToLowerInvariant();
            entry.Size = fi.Length;
            entry.Text = ModEditor.IsTextExt(entry.Ext);
            entry.Image = ModEditor.IsImageExt(entry.Ext);
            entry.Model = entry.Ext == ".def" || entry.Ext == ".mdl" || entry.Ext == ".ply" || entry.Ext == ".obj";
            return entry;
        }

        // EVERY file under modDir, recursive, with the per-directory file
        // enumeration run in parallel.
        public static List<ModFileEntry> ListAllFiles(string modDir)
        {
            // Whole-tree listing cached under "ALL|" plus the mod key. Dot-folders are included
            // here.
            string root = Key(modDir);
            if (root.Length == 0 || !Directory.Exists(root)) return new List<ModFileEntry>();
            string ck = "ALL|" + root;
            lock (_lock)
            {
                CachedList hit;
                if (_lists.TryGetValue(ck, out hit) && Fresh(hit.At)) return hit.List;
            }
            List<ModFileEntry> res = new List<ModFileEntry>();
            // enumerate directories SEQUENTIALLY (cheap), then fan out the
            // per-directory file enumeration across all cores. Each worker
            // fills only its own slot, so no synchronization is needed; the
            // merged result is sorted afterwards.
            List<string> dirsAll = new List<string>();
            // The root is listed first, then every reachable folder; a folder whose subfolders
            // cannot be read simply adds no children.
            dirsAll.Add(root);
            Stack<string> stack = new Stack<string>();
            stack.Push(root);
            while (stack.Count > 0)
            {
                string current = stack.Pop();
                string[] subs = null;
                try { subs = Directory.GetDirectories(current); } catch (Exception) { subs = null; }
                if (subs != null)
                    for (int i = 0; i < subs.Length; i++) { dirsAll.Add(subs[i]); stack.Push(subs[i]); }
            }
            string[] all = dirsAll.ToArray();
            // One slot per folder index, so each parallel worker writes only its own list.
            List<ModFileEntry>[] parts = new List<ModFileEntry>[all.Length];
            // A lone folder is collected inline, avoiding Parallel.For overhead.
            if (all.Length > 1)
            {
                Parallel.For(0, all.Length, delegate(int i) {
                    List<ModFileEntry> mine = new List<ModFileEntry>();
                    CollectFiles(all[i], root, mine);
                    parts[i] = mine;
                });
            }
            else
            {
                for (int i = 0; i < all.Length; i++)
                {
                    List<ModFileEntry> mine = new List<ModFileEntry>();
                    CollectFiles(all[i], root, mine);
                    parts[i] = mine;
                }
            }
            // Slots are merged in folder order and then sorted by relative path, so the result
            // does not depend on how the workers were scheduled.
            for (int i = 0; i < parts.Length; i++)
                if (parts[i] != null) res.AddRange(parts[i]);
            res.Sort(delegate(ModFileEntry a, ModFileEntry b) {
                return string.Compare(a.RelativePath, b.RelativePath, StringComparison.OrdinalIgnoreCase);
            });
            // cache only moderately sized results; huge lists are not kept
            if (res.Count <= 300000)
                lock (_lock) { _lists[ck] = new CachedList { At = DateTime.UtcNow, List = res }; }
            // A result above 300000 entries is returned but not stored, so every such call walks
            // the disk again.
            return res;
        }

        private static void CollectFiles(string dir, string root, List<ModFileEntry> into)
        {
            FileInfo[] fs;
            // A folder that cannot be read contributes nothing and raises no error.
            try { fs = new DirectoryInfo(dir).GetFiles(); } catch (Exception) { return; }
            for (int i = 0; i < fs.Length; i++) into.Add(MakeEntry(root, fs[i]));
        }

        // Text corpus for the raw search tab: the index already classified
        // every file by extension, so this is a merge + filter, no I/O.
        public static List<ModFileEntry> ListTextFiles(string modDir, int max)
        {
            // Uses a fresh snapshot when there is one. Otherwise it walks synchronously on the
            // calling thread through BuildNow, which can take a while on a large mod. It returns
            // empty when the mod folder is missing.
            Snapshot snap = Get(modDir);
            if (snap == null) snap = BuildNow(modDir);
            if (snap == null) return new List<ModFileEntry>();
            List<ModFileEntry> all = new List<ModFileEntry>();
            foreach (var kv in snap.ByExt)
            {
                // Only ByExt buckets count, so a file qualifies only if its extension is in
                // IndexedExts and IsTextExt accepts it.
                if (ModEditor.IsTextExt(kv.Key)) all.AddRange(kv.Value);
            }
            all.Sort(delegate(ModFileEntry a, ModFileEntry b) { return string.Compare(a.RelativePath, b.RelativePath, StringComparison.OrdinalIgnoreCase); });
            // A max of zero or less means no limit. With max 500 and 1200 matches, the first 500
            // by relative path are returned.
            if (max > 0 && all.Count > max) return all.GetRange(0, max);
            return all;
        }
    }
}
