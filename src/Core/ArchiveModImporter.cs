using System;
using System.Collections.Generic;
using System.IO;

namespace TortaNor.Core
{
    /// <summary>Result of merging an archive into a mod folder.</summary>
    public sealed class ArchiveImportResult
    {
        public int Written;
        public int Kept;
        public int Failed;
        public readonly List<string> Errors = new List<string>();
        public string Root = "";
    }

    /// <summary>
    /// Merges a third party mod archive, or an already extracted mod folder, into a
    /// mod folder. An existing mod.info and existing shared weapon files are kept;
    /// every other file is written over.
    /// </summary>
    public static class ArchiveModImporter
    {
        /// <summary>True when the zip's content is a mod: it carries a mod.info, or
        /// entries under resource/.</summary>
        public static bool LooksLikeModZip(string zipPath)
        {
            try { return LooksLikeModList(ZipStore.List(zipPath)); } catch { }
            return false;
        }

        /// <summary>True for a mod archive of any format a user can hand over: .zip,
        /// .rar, or .7z. The extension decides which reader lists its entries.</summary>
        public static bool LooksLikeModArchive(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path)) { return false; }
            string ext = Path.GetExtension(path).ToLowerInvariant();
            if (ext != ".zip" && ext != ".rar" && ext != ".7z") { return false; }
            List<string> names;
            try
            {
                names = ext == ".zip" ? ZipStore.List(path) : ExternalArchive.List(path);
            }
            catch { return false; }
            if (names.Count == 0) { return false; }
            // An archive carrying a compiled container or its backup is a pack,
            // not a mod to merge into a mod folder.
            for (int i = 0; i < names.Count; i++)
            {
                string m = names[i].Replace('\\', '/');
                if (m.EndsWith(".mow_quanolia", StringComparison.OrdinalIgnoreCase)
                    || m.EndsWith(".mow_bak", StringComparison.OrdinalIgnoreCase)) { return false; }
            }
            return LooksLikeModList(names);
        }

        private static bool LooksLikeModList(List<string> names)
        {
            for (int i = 0; i < names.Count; i++)
            {
                string m = names[i].Replace('\\', '/').TrimStart('/');
                if (m.EndsWith("mod.info", StringComparison.OrdinalIgnoreCase)) { return true; }
                if (m.IndexOf("resource/", StringComparison.OrdinalIgnoreCase) >= 0) { return true; }
            }
            return false;
        }

        /// <summary>Import a .rar or .7z mod archive: extracts it to a scratch folder,
        /// finds the mod root inside, merges it, and removes the scratch. Any other
        /// extension goes through <see cref="Import"/>. An archive without mod content
        /// throws rather than writing anything.</summary>
        public static ArchiveImportResult ImportArchive(string path, string modDir)
        {
            string ext = Path.GetExtension(path).ToLowerInvariant();
            if (ext != ".rar" && ext != ".7z") { return Import(path, modDir); }
            string credit;
            string root = ExternalArchive.ExtractAll(path, out credit);
            try
            {
                string modRoot = FindModRoot(root, 0);
                if (modRoot.Length == 0) { throw new InvalidDataException("archive has no MOD content (mod.info / resource)"); }
                return ImportFolder(modRoot, modDir);
            }
            finally
            {
                try { Directory.Delete(root, true); } catch { }
            }
        }

        /// <summary>Merge an already extracted folder into the mod, the same way
        /// <see cref="Import"/> merges an archive.</summary>
        public static ArchiveImportResult ImportFolder(string folder, string modDir)
        {
            ArchiveImportResult r = new ArchiveImportResult();
            string root = FindModRoot(folder, 0);
            if (root.Length == 0) { throw new InvalidDataException("folder has no MOD content (mod.info / resource)"); }
            r.Root = root;
            foreach (string fp in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
            {
                string rel = fp.Substring(root.Length).TrimStart(new char[] { '\\', '/' }).Replace('\\', '/');
                if (rel.Length == 0 || rel.IndexOf("..", StringComparison.Ordinal) >= 0) { continue; }
                string dest = Path.Combine(modDir, rel.Replace('/', '\\'));
                bool shared = IsSharedPath(rel) || rel.IndexOf("mod.info", StringComparison.OrdinalIgnoreCase) == 0;
                if (shared && File.Exists(dest)) { r.Kept++; continue; }
                try { ByteUtil.EnsureParentDirectory(dest); File.Copy(fp, dest, true); r.Written++; }
                catch (Exception ex)
                {
                    r.Failed++;
                    if (r.Errors.Count < 8) { r.Errors.Add(rel + ": " + ex.Message); }
                }
            }
            return r;
        }

        private static string FindModRoot(string dir, int depth)
        {
            if (HasModLayout(dir)) { return dir; }
            if (depth >= 2) { return ""; }
            string[] subs;
            try { subs = Directory.GetDirectories(dir); } catch { return ""; }
            for (int i = 0; i < subs.Length; i++)
            {
                string hit = FindModRoot(subs[i], depth + 1);
                if (hit.Length > 0) { return hit; }
            }
            return "";
        }

        /// <summary>A folder is a mod root when it carries a mod.info or a resource folder.</summary>
        public static bool HasModLayout(string dir)
        {
            if (string.IsNullOrEmpty(dir) || !Directory.Exists(dir)) { return false; }
            return File.Exists(Path.Combine(dir, "mod.info")) || Directory.Exists(Path.Combine(dir, "resource"));
        }

        public static ArchiveImportResult Import(string zipPath, string modDir)
        {
            ArchiveImportResult r = new ArchiveImportResult();
            if (string.IsNullOrEmpty(zipPath) || !File.Exists(zipPath)) { throw new FileNotFoundException("archive not found", zipPath); }
            if (string.IsNullOrEmpty(modDir)) { throw new ArgumentException("modDir"); }
            List<string> names = ZipStore.List(zipPath);
            string trim = DetectRootPrefix(names);
            r.Root = Path.Combine(modDir, trim.Replace('/', '\\'));
            for (int i = 0; i < names.Count; i++)
            {
                string orig = names[i].Replace('\\', '/');
                if (orig.EndsWith("/", StringComparison.Ordinal)) { continue; }   // directory entry
                string rel = orig;
                if (trim.Length > 0)
                {
                    if (!rel.StartsWith(trim, StringComparison.OrdinalIgnoreCase)) { continue; }   // stray top file
                    rel = rel.Substring(trim.Length);
                }
                if (rel.Length == 0 || rel.IndexOf("..", StringComparison.Ordinal) >= 0 || rel.StartsWith("/") || Path.IsPathRooted(rel.Replace('/', '\\'))) { continue; }
                if (string.Equals(rel, "mod.info", StringComparison.OrdinalIgnoreCase) && File.Exists(Path.Combine(modDir, "mod.info")))
                {
                    r.Kept++;
                    continue;
                }
                string dest = Path.Combine(modDir, rel.Replace('/', '\\'));
                bool shared = IsSharedPath(rel) || rel.IndexOf("mod.info", StringComparison.OrdinalIgnoreCase) == 0;
                if (shared && File.Exists(dest)) { r.Kept++; continue; }
                try
                {
                    ByteUtil.EnsureParentDirectory(dest);
                    File.WriteAllBytes(dest, ZipStore.Extract(zipPath, names[i]));
                    r.Written++;
                }
                catch (Exception ex)
                {
                    r.Failed++;
                    if (r.Errors.Count < 8) { r.Errors.Add(rel + ": " + ex.Message); }
                }
            }
            return r;
        }

        /// <summary>Some archives wrap everything in ONE folder; find that prefix so it is
        /// not copied in as a junk folder. Returns "" when content already sits at the root.</summary>
        private static string DetectRootPrefix(List<string> names)
        {
            string prefix = null;
            for (int i = 0; i < names.Count; i++)
            {
                string m = names[i].Replace('\\', '/').TrimStart('/');
                if (m.Length == 0 || m.EndsWith("/", StringComparison.Ordinal)) { continue; }
                int slash = m.IndexOf('/');
                string top = slash < 0 ? "" : m.Substring(0, slash + 1);
                if (top.Length == 0) { return ""; }                 // a file at the very root
                if (prefix == null) { prefix = top; }
                else if (!string.Equals(prefix, top, StringComparison.OrdinalIgnoreCase)) { return ""; }   // more than one top level entry
            }
            if (prefix == null) { return ""; }
            // Only strip a wrapper, never legitimate game content that happens to be one folder.
            string p = prefix.ToLowerInvariant();
            if (p.StartsWith("resource/") || p.StartsWith("mod.info")) { return ""; }
            // and only when what is inside it really looks like an MOD
            for (int i = 0; i < names.Count; i++)
            {
                string m = names[i].Replace('\\', '/');
                if (string.Equals(m, prefix + "mod.info", StringComparison.OrdinalIgnoreCase)) { return prefix; }
                if (m.StartsWith(prefix + "resource/", StringComparison.OrdinalIgnoreCase)) { return prefix; }
            }
            return "";
        }

        /// <summary>True for shared gun, shell, ammo and weapon sound files. A merge
        /// keeps the copy the user already had.</summary>
        public static bool IsSharedPath(string relative)
        {
            string r = (relative ?? "").Replace('/', '\\').ToLowerInvariant();
            return r.StartsWith("resource\\set\\stuff\\gun\\")
                || r.StartsWith("resource\\set\\stuff\\shell\\")
                || r.StartsWith("resource\\entity\\inventory\\-ammo\\")
                || r.StartsWith("resource\\sound\\weapon\\");
        }
    }
}
