/*
 * Manages game mod folders on disk: finding the mods root, checking folder names, and creating,
 * copying, renaming, importing and exporting mods while keeping each mod.info's name in step.
 * mod.info is edited in place by locating "{key" tokens and rewriting only their quoted values, so
 * unknown lines survive. Text files are read with BOM, UTF-8 or GBK detection and written back
 * through a temp file, keeping the original encoding when it can hold the new text. A recursive
 * file listing for one mod directory is cached in static fields under a lock for up to 30 seconds;
 * methods that add files clear it, and WriteText patches the saved file's cached size.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace TortaNor.Core
{
    /// <summary>
    /// Object-oriented mod tooling: discover mods, edit mod.info, run a filesystem
    /// explorer and file editor for a user-created mod.
    /// </summary>
    public static class ModEditor
    {
        /// <summary>
        /// Guards _fileCache, _fileCacheDir and _fileCacheAt, which together describe the single
        /// cached listing; ListFiles, UpdateCachedFileSize and InvalidateFileCache all take this
        /// lock.
        /// </summary>
        private static readonly object _fileCacheLock = new object();
        /// <summary>
        /// Trimmed root directory the cached listing belongs to; reset to empty when the cache is
        /// dropped.
        /// </summary>
        private static string _fileCacheDir = "";
        /// <summary>
        /// UTC time the cache was filled; ListFiles ignores the cache once 30 seconds have passed
        /// since then.
        /// </summary>
        private static DateTime _fileCacheAt = DateTime.MinValue;

        // ---------- discovery ----------

        /// <summary>The game's mods directory, falling back to &lt;gameDir&gt;\mods.</summary>
        public static string ModsRoot(string gameDir)
        {
            // An empty string from GameProfile means no existing root was found, so the default
            // path below is used.
            string found = GameProfile.FindExistingRoot(gameDir);
            if (found.Length > 0) return found;
            // A null gameDir yields the relative path "mods".
            return Path.Combine(gameDir ?? "", "mods");
        }

        /// <summary>All mod folder names present under <c>mods</c>, sorted.</summary>
        public static List<string> ListModNames(string gameDir)
        {
            List<string> names = new List<string>();
            string root = ModsRoot(gameDir);
            // A missing root or a failed enumeration both give an empty list rather than an
            // exception.
            if (!Directory.Exists(root)) return names;
            string[] dirs;
            try { dirs = Directory.GetDirectories(root); }
            catch { return names; }
            // Only the last path segment is kept, so the list holds folder names, not full paths.
            for (int i = 0; i < dirs.Length; i++) names.Add(new DirectoryInfo(dirs[i]).Name);
            names.Sort(StringComparer.OrdinalIgnoreCase);
            return names;
        }

        // ---------- mod creation / rename / copy ----------

        /// <summary>
        /// Check that a folder name is safe on NTFS. Returns the problem found,
        /// or <c>ModNameProblem.None</c> when the name can be used.
        /// </summary>
        public static ModNameProblem CheckName(string name)
        {
            // The name is judged after trimming, so " a " passes as "a"; the creating methods also
            // trim before building paths.
            string n = (name ?? "").Trim();
            if (n.Length == 0) return ModNameProblem.Empty;
            if (n == "." || n == "..") return ModNameProblem.Reserved;
            char[] bad = Path.GetInvalidFileNameChars();
            for (int i = 0; i < n.Length; i++)
            {
                char c = n[i];
                // The double quote is rejected explicitly on top of the platform's
                // invalid-character list.
                if (c == '"') return ModNameProblem.InvalidChar;
                for (int j = 0; j < bad.Length; j++) if (c == bad[j]) return ModNameProblem.InvalidChar;
            }
            // Names ending in a dot or a space are rejected as InvalidChar.
            if (n[n.Length - 1] == '.' || n[n.Length - 1] == ' ') return ModNameProblem.InvalidChar;
            // Device names are matched case-insensitively on the part before the first dot, so
            // "con", "CON.txt" and "Nul.mod" are all Reserved.
            string upper = n.ToUpperInvariant();
            string stem = upper;
            int dot = stem.IndexOf('.');
            if (dot >= 0) stem = stem.Substring(0, dot);
            if (stem == "CON" || stem == "PRN" || stem == "AUX" || stem == "NUL") return ModNameProblem.Reserved;
            // Example: "COM1" and "lpt9.x" are Reserved, while "COM0" (digit outside 1-9) and
            // "COM10" (stem length 5) pass.
            if (stem.Length == 4 && (stem.StartsWith("COM") || stem.StartsWith("LPT")) && stem[3] >= '1' && stem[3] <= '9')
                return ModNameProblem.Reserved;
            return ModNameProblem.None;
        }

        /// <summary>
        /// True for any problem, not only reserved names; an empty or invalid-character name also
        /// returns true.
        /// </summary>
        public static bool IsReserved(string name) { return CheckName(name) != ModNameProblem.None; }

        /// <summary>
        /// Create a user mod folder with a valid mod.info, resource folders and a
        /// starter entity.set. Throws ArgumentException on a bad name and
        /// IOException when the folder exists.
        /// </summary>
        public static string CreateMod(GameInfo game, string gameDir, string name, string minVersion, string maxVersion)
        {
            ModNameProblem problem = CheckName(name);
            // The message carries the enum name, e.g. "bad-name:InvalidChar", for the caller to
            // interpret.
            if (problem != ModNameProblem.None) throw new ArgumentException("bad-name:" + problem);

            GameProfile profile = GameProfile.For(game);
            // The mods root is created if absent before the new mod's directory is resolved.
            string root = profile.ModsRoot(gameDir, true);
            Directory.CreateDirectory(root);
            string dir = profile.ModDirectory(gameDir, name.Trim(), false);
            // An existing folder aborts with "exists" before anything is written into it.
            if (Directory.Exists(dir)) throw new IOException("exists");
            Directory.CreateDirectory(dir);

            // The model is given an ANSI document holding the default template, so SaveInfo
            // rewrites fields in that text instead of starting from a null document.
            ModInfoData info = new ModInfoData();
            info.Directory = dir;
            info.Name = name.Trim();
            info.MinVersion = minVersion == null ? "" : minVersion.Trim();
            info.MaxVersion = maxVersion == null ? "" : maxVersion.Trim();
            info.Doc = new TextDocument();
            info.Doc.Path = Path.Combine(dir, "mod.info");
            info.Doc.Encoding = ByteUtil.Ansi;
            info.Doc.EncodingName = "GBK (ANSI)";
            info.Doc.Text = DefaultInfoText(info.Name, info.MinVersion, info.MaxVersion);
            SaveInfo(info);

            // Adds the interaction_entity folder with an entity.set from this game's template plus
            // an empty include file, the same pair FixEntitySet ensures later.
            string sub = Path.Combine(dir, "resource\\set\\interaction_entity");
            Directory.CreateDirectory(sub);
            File.WriteAllBytes(Path.Combine(sub, "entity.set"), ByteUtil.FromAnsi(EntitySetTemplates.For(game)));
            string inc = Path.Combine(sub, Secrets.S(Secrets.IncFileName));
            File.WriteAllBytes(inc, new byte[0]);

            // New files were written, so any cached listing is stale.
            InvalidateFileCache();
            return dir;
        }

        /// <summary>Default mod.info text with version keys only when provided.</summary>
        public static string DefaultInfoText(string name, string minVersion, string maxVersion)
        {
            // Example: name "My Mod", min "1.0", no max gives "{mod", a name line, a blank tab
            // line, a minGameVersion line, another blank tab line and "}", all joined with CRLF.
            StringBuilder sb = new StringBuilder();
            sb.Append("{mod\r\n");
            // CleanValue turns embedded quotes into apostrophes, so the value cannot end the
            // quoted token early.
            sb.Append("\t{name \"").Append(CleanValue(name)).Append("\"}\r\n");
            sb.Append("\t\r\n");
            if (!string.IsNullOrEmpty(minVersion)) sb.Append("\t{minGameVersion \"").Append(CleanValue(minVersion)).Append("\"}\r\n");
            if (!string.IsNullOrEmpty(maxVersion)) sb.Append("\t{maxGameVersion \"").Append(CleanValue(maxVersion)).Append("\"}\r\n");
            sb.Append("\t\r\n}");
            return sb.ToString();
        }

        /// <summary>
        /// Duplicate a whole mod folder under a new name. The copy's mod.info name
        /// is updated. Returns the new directory. Throws when the name is invalid
        /// or the target already exists.
        /// </summary>
        public static string CopyMod(string sourceDir, string newName)
        {
            ModNameProblem problem = CheckName(newName);
            if (problem != ModNameProblem.None) throw new ArgumentException("bad-name:" + problem);
            // Trimming the trailing backslash first makes GetDirectoryName return the real parent,
            // so the copy lands beside the source.
            string parent = Path.GetDirectoryName(sourceDir.TrimEnd('\\'));
            string target = Path.Combine(parent, newName.Trim());
            // Copying onto itself (case-insensitively equal path) is refused with "same".
            if (string.Equals(sourceDir.TrimEnd('\\'), target, StringComparison.OrdinalIgnoreCase)) throw new IOException("same");
            if (Directory.Exists(target)) throw new IOException("exists");
            CopyTree(sourceDir, target);
            // The copied mod.info gets the new name; if the source had none, one is created from
            // the template.
            SetInfoName(target, newName.Trim());
            return target;
        }

        /// <summary>Rename a mod folder on disk and update the stored mod.info name.</summary>
        public static string RenameMod(string modDir, string newName)
        {
            ModNameProblem problem = CheckName(newName);
            if (problem != ModNameProblem.None) throw new ArgumentException("bad-name:" + problem);
            string from = modDir.TrimEnd('\\');
            string parent = Path.GetDirectoryName(from);
            string target = Path.Combine(parent, newName.Trim());
            // The target differs only in letter case, so the folder is moved twice through a
            // unique temporary name.
            if (string.Equals(from, target, StringComparison.OrdinalIgnoreCase))
            {
                // Case-only rename: go through a temp name.
                if (string.Equals(Path.GetFileName(from), newName.Trim(), StringComparison.Ordinal)) return from;
                // The temporary name adds the first 8 hex digits of a new GUID so it is unlikely
                // to clash with an existing folder.
                string tmp = Path.Combine(parent, Path.GetFileName(from) + ".renaming_" + Guid.NewGuid().ToString("N").Substring(0, 8));
                Directory.Move(from, tmp);
                Directory.Move(tmp, target);
            }
            else
            {
                // A different existing folder is never overwritten.
                if (Directory.Exists(target)) throw new IOException("exists");
                Directory.Move(from, target);
            }
            SetInfoName(target, newName.Trim());
            return target;
        }

        // ---------- import / export ----------

        /// <summary>
        /// Copy a mod folder into the game. Nothing is created when mod.info is
        /// missing. When the target already exists the caller decides whether to
        /// overwrite; when approved the old folder is removed first.
        /// Returns the imported mod directory.
        /// </summary>
        public static string ImportMod(string sourceFolder, string gameDir, bool overwrite)
        {
            if (!Directory.Exists(sourceFolder)) throw new DirectoryNotFoundException(sourceFolder);
            string infoPath = Path.Combine(sourceFolder, "mod.info");
            if (!File.Exists(infoPath)) throw new FileNotFoundException("mod.info missing", infoPath);
            // The installed folder takes the source folder's own name.
            string name = new DirectoryInfo(sourceFolder.TrimEnd('\\')).Name;
            string target = Path.Combine(ModsRoot(gameDir), name);
            if (Directory.Exists(target))
            {
                // Without overwrite permission nothing is touched and "exists" is thrown.
                if (!overwrite) throw new IOException("exists");
                string t = target.TrimEnd('\\');
                // Refused when the source already is the target, since the delete below would
                // remove the source itself.
                if (string.Equals(t, sourceFolder.TrimEnd('\\'), StringComparison.OrdinalIgnoreCase)) throw new IOException("same");
                // Deleting first means files dropped from the newer version do not linger in the
                // game copy.
                Directory.Delete(target, true);
            }
            CopyTree(sourceFolder, target);
            return target;
        }

        /// <summary>Copy a mod folder to a chosen external path.</summary>
        public static string ExportMod(string modDir, string targetParent)
        {
            string from = modDir.TrimEnd('\\');
            string name = Path.GetFileName(from);
            string target = Path.Combine(targetParent, name);
            // Exporting a mod into its own parent folder returns at once without copying.
            if (string.Equals(from, target, StringComparison.OrdinalIgnoreCase)) return target;
            // An existing folder of the same name at the destination is deleted without asking.
            if (Directory.Exists(target)) Directory.Delete(target, true);
            CopyTree(from, target);
            return target;
        }

        /// <summary>Recursively copy a directory, overwriting existing files.</summary>
        public static int CopyTree(string source, string destination)
        {
            // Full paths are compared with trailing separators removed, so copying a folder onto
            // itself copies nothing and returns 0.
            if (string.Equals(Path.GetFullPath(source).TrimEnd('\\', '/'), Path.GetFullPath(destination).TrimEnd('\\', '/'), StringComparison.OrdinalIgnoreCase)) return 0;
            // Counts files copied across every level; subfolder counts are added from the
            // recursive calls.
            int count = 0;
            Directory.CreateDirectory(destination);
            string[] files = Directory.GetFiles(source);
            for (int i = 0; i < files.Length; i++)
            {
                // Existing files in the destination are overwritten; files only present there are
                // left alone.
                File.Copy(files[i], Path.Combine(destination, Path.GetFileName(files[i])), true); count++;
            }
            string[] dirs = Directory.GetDirectories(source);
            for (int i = 0; i < dirs.Length; i++)
            {
                count += CopyTree(dirs[i], Path.Combine(destination, Path.GetFileName(dirs[i])));
            }
            // Runs at every level of the recursion, dropping the listing cache each time.
            InvalidateFileCache();
            return count;
        }

        // ---------- mod.info ----------

        /// <summary>Read mod.info for a mod directory. Missing file → empty model.</summary>
        public static ModInfoData ReadInfo(string modDir)
        {
            ModInfoData data = new ModInfoData();
            data.Directory = modDir;
            string path = Path.Combine(modDir, "mod.info");
            // A missing mod.info leaves Exists false and Doc null, which SaveInfo treats as
            // "create from template".
            if (!File.Exists(path)) return data;
            data.Exists = true;
            data.Doc = ReadText(path);
            // Key lookup is case-insensitive, and each field is the first quoted string found
            // after its key.
            data.Name = GetValue(data.Doc.Text, "name");
            data.Description = GetValue(data.Doc.Text, "desc");
            data.MinVersion = GetValue(data.Doc.Text, "minGameVersion");
            data.MaxVersion = GetValue(data.Doc.Text, "maxGameVersion");
            data.FileId = GetValue(data.Doc.Text, "FileId");
            return data;
        }

        /// <summary>
        /// Write the editable fields back into mod.info, preserving every line this
        /// screen does not know about (tabs, blank lines, unknown keys, stat blocks).
        /// A missing file is created from the standard template.
        /// </summary>
        public static void SaveInfo(ModInfoData d)
        {
            string path = Path.Combine(d.Directory, "mod.info");
            TextDocument doc = d.Doc;
            // A null document, such as one from ReadInfo on a mod without mod.info, becomes an
            // ANSI document built from the default template.
            if (doc == null)
            {
                doc = new TextDocument();
                doc.Path = path;
                doc.Encoding = ByteUtil.Ansi;
                doc.EncodingName = "GBK (ANSI)";
                doc.Text = DefaultInfoText(d.Name, d.MinVersion, d.MaxVersion);
            }
            string text = doc.Text == null ? "" : doc.Text;
            // Empty or whitespace-only text is replaced by the template so SetField has a "{mod
            // ... }" block to insert into.
            if (text.Trim().Length == 0) text = DefaultInfoText(d.Name, d.MinVersion, d.MaxVersion);

            // Newly inserted lines follow the file's own line-ending style.
            string nl = text.IndexOf("\r\n") >= 0 ? "\r\n" : "\n";
            // Whether desc and FileId existed is captured before any edit, so clearing one writes
            // empty quotes instead of dropping the key.
            bool hadDesc = FindKey(text, "desc") >= 0;
            bool hadFileId = FindKey(text, "FileId") >= 0;
            // An empty name leaves the existing name line untouched.
            if (!string.IsNullOrEmpty(d.Name)) text = SetField(text, "name", d.Name, nl);
            if (d.Description.Length > 0 || hadDesc) text = SetField(text, "desc", d.Description, nl);
            // The version keys are checked against the text as edited so far; a key already
            // present is rewritten even to an empty value.
            if (!string.IsNullOrEmpty(d.MinVersion) || FindKey(text, "minGameVersion") >= 0) text = SetField(text, "minGameVersion", d.MinVersion, nl);
            if (!string.IsNullOrEmpty(d.MaxVersion) || FindKey(text, "maxGameVersion") >= 0) text = SetField(text, "maxGameVersion", d.MaxVersion, nl);
            if (d.FileId.Length > 0 || hadFileId) text = SetField(text, "FileId", d.FileId, nl);

            // WriteText may switch the document to UTF-8 with BOM when its encoding cannot hold
            // the new characters.
            WriteText(doc, text);
            d.Exists = true;
            d.Doc = doc;
        }

        /// <summary>Update just the stored name of a mod's mod.info.</summary>
        public static void SetInfoName(string modDir, string name)
        {
            ModInfoData d = ReadInfo(modDir);
            d.Directory = modDir;
            d.Name = name;
            // For a mod without mod.info the versions are cleared, so the template written by
            // SaveInfo has no version keys.
            if (!d.Exists) { d.MinVersion = ""; d.MaxVersion = ""; }
            SaveInfo(d);
        }

        /// <summary>Read the first quoted value of a key, or "" when absent.</summary>
        public static string GetValue(string text, string key)
        {
            int k = FindKey(text, key);
            if (k < 0) return "";
            // Searches from the key's "{" for the first pair of double quotes; for "{name
            // \"Alpha\"}" this returns Alpha.
            int q1 = text.IndexOf('"', k);
            if (q1 < 0) return "";
            int q2 = text.IndexOf('"', q1 + 1);
            if (q2 < 0) return "";
            return text.Substring(q1 + 1, q2 - q1 - 1);
        }

        private static int FindKey(string text, string key)
        {
            if (string.IsNullOrEmpty(text)) return -1;
            // Keys are matched as "{" plus the key, ignoring case.
            string needle = "{" + key;
            int i = text.IndexOf(needle, StringComparison.OrdinalIgnoreCase);
            while (i >= 0)
            {
                int c = i + needle.Length;
                if (c >= text.Length) return i;
                char ch = text[c];
                // A hit only counts when followed by whitespace, a quote, "}" or the end of text,
                // so looking up "desc" skips "{description".
                if (char.IsWhiteSpace(ch) || ch == '"' || ch == '}') return i;
                i = text.IndexOf(needle, i + needle.Length, StringComparison.OrdinalIgnoreCase);
            }
            return -1;
        }

        private static string SetField(string text, string key, string value, string nl)
        {
            string v = CleanValue(value);
            int k = FindKey(text, key);
            if (k >= 0)
            {
                // c is the index just past "{key".
                int c = k + 1 + key.Length;
                int q1 = text.IndexOf('"', c);
                int braceClose = text.IndexOf('}', c);
                // The quote belongs to this key only when it comes before the key's closing brace.
                if (q1 >= 0 && (braceClose < 0 || q1 < braceClose))
                {
                    int q2 = text.IndexOf('"', q1 + 1);
                    // Only the text between the two quotes is replaced, keeping everything around
                    // it.
                    if (q2 > q1) return text.Substring(0, q1 + 1) + v + text.Substring(q2);
                }
                if (braceClose >= 0)
                    return text.Substring(0, braceClose) + " \"" + v + "\"" + text.Substring(braceClose);
            }
            // Append before the last closing brace.
            int last = text.LastIndexOf('}');
            // Text with no closing brace gets the field and a closing "}" appended.
            if (last < 0) return text + nl + "\t{" + key + " \"" + v + "\"}" + nl + "}";
            // Trailing whitespace before the last brace is trimmed so the new field follows the
            // previous content directly, then a newline and the brace follow it.
            string before = text.Substring(0, last).TrimEnd('\r', '\n', '\t', ' ');
            return before + nl + "\t{" + key + " \"" + v + "\"}" + nl + text.Substring(last);
        }

        private static string CleanValue(string value)
        {
            string v = value == null ? "" : value;
            // Values must stay a single quoted token on one line, so quotes become apostrophes and
            // line breaks become spaces.
            return v.Replace("\"", "'").Replace("\r", " ").Replace("\n", " ").Trim();
        }

        // ---------- file explorer ----------

        private static List<ModFileEntry> _fileCache;

        /// <summary>Drop the recursive file listing cache (used after import/copy).</summary>
        public static void InvalidateFileCache()
        {
            lock (_fileCacheLock)
            {
                _fileCache = null;
                _fileCacheDir = "";
            }
        }

        private static void UpdateCachedFileSize(string fullPath, long size)
        {
            lock (_fileCacheLock)
            {
                // With no cached listing there is nothing to patch.
                if (_fileCache == null) return;
                for (int i = 0; i < _fileCache.Count; i++)
                {
                    // Cached entries are the same objects ListFiles returned, so callers holding
                    // that list see the new size too.
                    if (string.Equals(_fileCache[i].FullPath, fullPath, StringComparison.OrdinalIgnoreCase))
                    {
                        _fileCache[i].Size = size;
                        return;
                    }
                }
            }
        }

        /// <summary>Recursive listing of all files under a mod directory.</summary>
        public static List<ModFileEntry> ListFiles(string modDir)
        {
            if (string.IsNullOrEmpty(modDir)) return new List<ModFileEntry>();
            string root = modDir.TrimEnd('\\');
            lock (_fileCacheLock)
            {
                // A cache hit needs the same directory (case-insensitive) and an age under 30
                // seconds; the same list instance is returned, not a copy.
                if (_fileCache != null && string.Equals(_fileCacheDir, root, StringComparison.OrdinalIgnoreCase)
                    && (DateTime.UtcNow - _fileCacheAt).TotalSeconds < 30)
                    return _fileCache;
            }
            List<ModFileEntry> result = new List<ModFileEntry>();
            DirectoryInfo info = new DirectoryInfo(root);
            // A missing directory yields an empty list, and nothing is cached.
            if (!info.Exists) return result;

            List<string> subdirs = new List<string>();
            // Each directory FileScan returns is scanned one level deep by CollectDirFiles.
            FileScan.CollectDirectories(root, subdirs);
            string[] subdirArr = subdirs.ToArray();
            // Slot 0 holds root files and slot i+1 holds subdirectory i, so every parallel worker
            // writes only its own slot and needs no lock.
            List<ModFileEntry>[] parts = new List<ModFileEntry>[subdirArr.Length + 1];
            parts[0] = new List<ModFileEntry>();
            CollectDirFiles(root, root, parts[0]); // root-level files on this thread
            // Parallel.For is used only when there are at least two subdirectories.
            if (subdirArr.Length > 1)
            {
                Parallel.For(0, subdirArr.Length, i =>
                {
                    List<ModFileEntry> local = new List<ModFileEntry>();
                    CollectDirFiles(subdirArr[i], root, local);
                    parts[i + 1] = local;
                });
            }
            else
            {
                for (int i = 0; i < subdirArr.Length; i++)
                {
                    List<ModFileEntry> local = new List<ModFileEntry>();
                    CollectDirFiles(subdirArr[i], root, local);
                    parts[i + 1] = local;
                }
            }
            for (int i = 0; i < parts.Length; i++)
                if (parts[i] != null) result.AddRange(parts[i]);

            // Sorting by relative path makes the order independent of thread timing.
            result.Sort((ModFileEntry a, ModFileEntry b) =>
                string.Compare(a.RelativePath, b.RelativePath, StringComparison.OrdinalIgnoreCase));
            lock (_fileCacheLock)
            {
                _fileCache = result;
                _fileCacheDir = root;
                _fileCacheAt = DateTime.UtcNow;
            }
            return result;
        }

        private static void CollectDirFiles(string dir, string root, List<ModFileEntry> into)
        {
            FileInfo[] files;
            // An unreadable directory contributes no entries instead of failing the whole listing.
            try { files = new DirectoryInfo(dir).GetFiles(); }
            catch { return; }
            for (int i = 0; i < files.Length; i++)
            {
                FileInfo fi = files[i];
                string full = fi.FullName;
                ModFileEntry entry = new ModFileEntry();
                // Example: root "C:\m\A" and file "C:\m\A\resource\x.set" give "resource\x.set".
                entry.RelativePath = full.Substring(root.Length).TrimStart('\\', Path.DirectorySeparatorChar);
                entry.FullPath = full;
                entry.Size = fi.Length;
                entry.Ext = Path.GetExtension(full).ToLowerInvariant();
                entry.Image = IsImageExt(entry.Ext);
                // Model marks .def, .mdl, .ply and .obj; .def and .mdl also count as text.
                entry.Model = entry.Ext == ".def" || entry.Ext == ".mdl" || entry.Ext == ".ply" || entry.Ext == ".obj";
                entry.Text = IsTextExt(entry.Ext);
                into.Add(entry);
            }
        }

        /// <summary>All .inc files anywhere in the mod (recursive).</summary>
        public static List<ModFileEntry> FindIncFiles(string modDir)
        {
            List<ModFileEntry> result = new List<ModFileEntry>();
            List<ModFileEntry> all = ListFiles(modDir);
            // Ext is stored lower-cased, so ".INC" files match too.
            for (int i = 0; i < all.Count; i++) if (all[i].Ext == ".inc") result.Add(all[i]);
            return result;
        }

        /// <summary>All .def files anywhere in the mod (recursive).</summary>
        public static List<ModFileEntry> FindModelFiles(string modDir)
        {
            List<ModFileEntry> result = new List<ModFileEntry>();
            List<ModFileEntry> all = ListFiles(modDir);
            // Only .def counts here, although the Model flag covers more extensions.
            for (int i = 0; i < all.Count; i++) if (all[i].Ext == ".def") result.Add(all[i]);
            return result;
        }

        /// <summary>True for extensions this GUI treats as editable text.</summary>
        public static bool IsTextExt(string ext)
        {
            string e = ext == null ? "" : ext.ToLowerInvariant();
            // Accepts the extension with or without a leading dot.
            if (e.StartsWith(".")) e = e.Substring(1);
            switch (e)
            {
                case "def": case "mdl": case "inc": case "set": case "info": case "txt":
                case "mtl": case "lua": case "xml": case "json": case "ini": case "cfg":
                case "fx": case "material": case "ani": case "clip": case "skin": case "desc":
                case "scene":
                    return true;
                default: return false;
            }
        }

        public static bool IsImageExt(string ext)
        {
            string e = ext == null ? "" : ext.ToLowerInvariant();
            // Unlike IsTextExt, the leading dot is required here.
            return e == ".jpg" || e == ".jpeg" || e == ".png" || e == ".bmp" || e == ".gif" || e == ".webp";
        }

        /// <summary>Heuristic that refuses to open binary (or unreadable) files as text.</summary>
        public static bool LooksBinary(string path)
        {
            return IsBinaryFile(path);
        }

        private static bool IsBinaryFile(string path)
        {
            try
            {
                // FileShare.ReadWrite lets the check read a file another process still has open
                // for writing.
                using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    byte[] buf = new byte[4096];
                    int read = fs.Read(buf, 0, buf.Length);
                    // Any zero byte in the first 4096 bytes marks the file binary.
                    for (int i = 0; i < read; i++) if (buf[i] == 0) return true;
                }
            }
            catch { return true; }
            return false;
        }
        /// <summary>
        /// Throws on invalid byte sequences, so a successful GetString proves the bytes are valid
        /// UTF-8.
        /// </summary>
        private static readonly UTF8Encoding Utf8Strict = new UTF8Encoding(false, true);

        /// <summary>Read a file as text, preserving BOM and original encoding.</summary>
        public static TextDocument ReadText(string path)
        {
            TextDocument doc = new TextDocument();
            doc.Path = path;
            byte[] raw;
            try { raw = File.ReadAllBytes(path); }
            catch { return doc; }
            doc.Exists = true;
            doc.OriginalSize = raw.Length;
            int bom;
            string name;
            doc.Encoding = DetectEncoding(raw, out bom, out name);
            // The BOM bytes are kept so WriteText can put the same preamble back.
            doc.Preamble = ByteUtil.Slice(raw, 0, bom);
            doc.EncodingName = name;
            // The zero-byte test applies only without a BOM, because UTF-16 text contains zero
            // bytes for ASCII characters.
            if (bom == 0 && IsBinaryBytes(raw))
            {
                doc.IsBinary = true;
                doc.Text = "";
                return doc;
            }
            // The detected decoders throw on invalid bytes, so undecodable content is also treated
            // as binary.
            try { doc.Text = doc.Encoding.GetString(raw, bom, raw.Length - bom); }
            catch { doc.IsBinary = true; doc.Text = ""; }
            return doc;
        }

        private static bool IsBinaryBytes(byte[] raw)
        {
            int n = raw.Length < 4096 ? raw.Length : 4096;
            for (int i = 0; i < n; i++) if (raw[i] == 0) return true;
            return false;
        }

        /// <summary>Detect the encoding of game text: BOM first, then UTF-8, then ANSI.</summary>
        public static Encoding DetectEncoding(byte[] raw, out int bomLength, out string name)
        {
            bomLength = 0; name = "GBK (ANSI)";
            if (raw == null) return ByteUtil.Ansi;
            // BOMs are checked first: UTF-8, then UTF-16 LE, then BE.
            if (raw.Length >= 3 && raw[0] == 0xEF && raw[1] == 0xBB && raw[2] == 0xBF)
            {
                bomLength = 3; name = "UTF-8 BOM";
                return new UTF8Encoding(false, true);
            }
            if (raw.Length >= 2 && raw[0] == 0xFF && raw[1] == 0xFE)
            {
                bomLength = 2; name = "UTF-16 LE";
                return new UnicodeEncoding(false, false, true);
            }
            if (raw.Length >= 2 && raw[0] == 0xFE && raw[1] == 0xFF)
            {
                bomLength = 2; name = "UTF-16 BE";
                return new UnicodeEncoding(true, false, true);
            }
            // Plain ASCII also passes this strict decode and is reported as UTF-8.
            try { Utf8Strict.GetString(raw); name = "UTF-8"; return new UTF8Encoding(false, true); }
            catch { }
            // Code page 936 encodes with an exception fallback so WriteText can detect characters
            // it cannot hold; when the code page cannot be obtained, ByteUtil.Ansi is used.
            try { return Encoding.GetEncoding(936, EncoderFallback.ExceptionFallback, DecoderFallback.ReplacementFallback); }
            catch { return ByteUtil.Ansi; }
        }

        /// <summary>Write text back, keeping the original BOM and encoding when
        /// they can represent the new text; otherwise switch to UTF-8 with BOM.</summary>
        public static string WriteText(TextDocument doc, string text)
        {
            string content = text == null ? "" : text;
            byte[] body;
            try
            {
                // Encoders from DetectEncoding throw instead of substituting characters they
                // cannot represent.
                body = doc.Encoding.GetBytes(content);
            }
            catch (EncoderFallbackException)
            {
                // The document is switched to UTF-8 with BOM so later saves of it stay UTF-8 too.
                doc.Encoding = new UTF8Encoding(false, true);
                doc.Preamble = new byte[] { 0xEF, 0xBB, 0xBF };
                doc.EncodingName = "UTF-8 BOM";
                body = doc.Encoding.GetBytes(content);
            }
            byte[] all = ByteUtil.Concat(doc.Preamble, body);
            ByteUtil.EnsureParentDirectory(doc.Path);
            // Write through a temp file then replace, so a failed write never
            // leaves a half-written original.
            string tmp = doc.Path + ".tmp_" + Guid.NewGuid().ToString("N").Substring(0, 8);
            File.WriteAllBytes(tmp, all);
            try
            {
                // Replace is called with no backup file.
                if (File.Exists(doc.Path)) File.Replace(tmp, doc.Path, null);
                else File.Move(tmp, doc.Path);
            }
            catch
            {
                // Replace can fail across drives or when the target is locked.
                try
                {
                    File.Copy(tmp, doc.Path, true);
                    File.Delete(tmp);
                }
                catch
                {
                    try { if (File.Exists(tmp)) File.Delete(tmp); } catch { }
                    // As a last resort the file is written directly; an exception here reaches the
                    // caller.
                    File.WriteAllBytes(doc.Path, all);
                }
            }
            doc.Text = content;
            doc.Exists = true;
            doc.OriginalSize = all.Length;
            // Keeps the cached listing's size for this file current without a rescan.
            UpdateCachedFileSize(doc.Path, all.Length);
            return doc.EncodingName;
        }

        // ---------- preview picture (0.jpg) ----------

        /// <summary>Path of the preview image (0.jpg in the mod folder).</summary>
        public static string PreviewPath(string modDir)
        {
            return Path.Combine(modDir, "0.jpg");
        }

        /// <summary>Set the preview image, always saving a canonical JPG as 0.jpg.</summary>
        public static void SetPreview(string modDir, string sourceImage)
        {
            // The cache is dropped before 0.jpg is added or replaced.
            InvalidateFileCache();
            string dest = PreviewPath(modDir);
            string ext = Path.GetExtension(sourceImage).ToLowerInvariant();
            if (ext == ".jpg" || ext == ".jpeg")
            {
                // Choosing the existing 0.jpg itself does nothing.
                if (string.Equals(Path.GetFullPath(sourceImage), Path.GetFullPath(dest), StringComparison.OrdinalIgnoreCase)) return;
                // JPEG sources are copied byte for byte, not re-encoded.
                File.Copy(sourceImage, dest, true);
                return;
            }
            // Other formats are decoded by GDI+ and re-encoded as JPEG.
            using (Image img = Image.FromFile(sourceImage))
            {
                SaveJpeg(img, dest);
            }
        }

        private static void SaveJpeg(Image img, string dest)
        {
            ImageCodecInfo codec = null;
            ImageCodecInfo[] codecs = ImageCodecInfo.GetImageEncoders();
            for (int i = 0; i < codecs.Length; i++)
                if (codecs[i].FormatID == ImageFormat.Jpeg.Guid) { codec = codecs[i]; break; }
            EncoderParameters ep = new EncoderParameters(1);
            // Quality 92 on the usual 0–100 JPEG scale.
            ep.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, 92L);
            try
            {
                ByteUtil.EnsureParentDirectory(dest);
                img.Save(dest, codec, ep);
            }
            finally { ep.Dispose(); }
        }

        /// <summary>Load 0.jpg as an image without holding the file lock.</summary>
        public static Image LoadPreview(string modDir)
        {
            string path = PreviewPath(modDir);
            if (!File.Exists(path)) return null;
            try
            {
                // Reading into memory and copying into a new Bitmap means the returned image
                // depends on neither the file nor the stream; the caller owns and disposes it.
                byte[] raw = File.ReadAllBytes(path);
                using (MemoryStream ms = new MemoryStream(raw))
                using (Image img = Image.FromStream(ms))
                    return new Bitmap(img);
            }
            catch { return null; }
        }

        public static void ClearPreview(string modDir)
        {
            string path = PreviewPath(modDir);
            // A missing preview is not an error.
            if (File.Exists(path)) File.Delete(path);
        }

        /// <summary>
        /// Ensure a mod's entity.set includes the required include file. Creates
        /// the empty include file when missing and appends an include line for it.
        /// Never disables or deletes an existing line. Always returns true; the
        /// out flags tell what was changed.
        /// </summary>
        public static bool FixEntitySet(GameInfo game, string modDir, out bool createdInc, out bool addedLine)
        {
            createdInc = false;
            addedLine = false;
            string subDir = Path.Combine(modDir, "resource\\set\\interaction_entity");
            // Creates the folder path so the include file and entity.set can be written even in a
            // bare mod.
            Directory.CreateDirectory(subDir);
            string inc = Path.Combine(subDir, Secrets.S(Secrets.IncFileName));
            if (!File.Exists(inc))
            {
                // An existing include file is never overwritten; only a missing one is created
                // empty.
                File.WriteAllBytes(inc, new byte[0]);
                createdInc = true;
            }
            string setPath = Path.Combine(subDir, "entity.set");
            // The game's entity.set template is passed along with the include name; the returned
            // flag reports whether a line was added.
            addedLine = PackageInstaller.AddIncludeLine(setPath, Secrets.S(Secrets.IncFileName), EntitySetTemplates.For(game));
            return true;
        }

        // ---------- misc helpers ----------

        /// <summary>Mod folder without a trailing backslash.</summary>
        public static string DescribeModDir(string dir)
        {
            return dir == null ? "" : dir.TrimEnd('\\');
        }

        /// <summary>Replace the contents of one file with another on disk.</summary>
        public static void ImportFile(string sourceFile, string targetPath)
        {
            ByteUtil.EnsureParentDirectory(targetPath);
            // Overwrites any existing target and creates missing parent folders first.
            File.Copy(sourceFile, targetPath, true);
            InvalidateFileCache();
        }

        /// <summary>True when a path stays inside the given directory.</summary>
        public static bool IsInside(string root, string path)
        {
            try
            {
                // Appending a backslash to the root stops "C:\mods\A" from matching
                // "C:\mods\AB\x".
                string r = Path.GetFullPath(root).TrimEnd('\\') + "\\";
                string p = Path.GetFullPath(path);
                return p.StartsWith(r, StringComparison.OrdinalIgnoreCase);
            }
            catch { return false; }
        }
    }
}
