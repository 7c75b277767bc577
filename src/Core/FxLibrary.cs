/*
 * Lists particle definitions and fx textures from two sources, loose files in a mod folder and
 * entries inside game pak archives, and merges them so a mod file hides a pak entry of the same
 * name. Pak listings are cached per pak path and kind together with the pak's last write time, all
 * under a lock on _pakCache. ReadBytes loads an entry from disk or its pak; SaveToMod and
 * CopyToMod write entries to the place ModPathFor gives inside the mod folder.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace TortaNor.Core
{
    /// <summary>
    /// Name is the relative entry name such as "fx\smoke.def" or "texture\fx\spark.dds"; mod files
    /// set FullPath, pak entries set PakPath and keep Size 0.
    /// </summary>
    public sealed class FxFile
    {
        public string Name = "";
        public string FullPath = "";
        public bool FromMod;
        public long Size;
        public string Kind = "particle";
        public string PakPath = "";
    }

    public static class FxLibrary
    {
        private const string ParticleRootInMod = "resource\\entity\\";
        private const string TextureRootInMod = "resource\\";

        /// <summary>
        /// Keyed by pak path plus "|" plus kind, ignoring case; _pakStamp holds the pak's write
        /// time when its entries were cached.
        /// </summary>
        private static readonly Dictionary<string, List<FxFile>> _pakCache =
            new Dictionary<string, List<FxFile>>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, DateTime> _pakStamp =
            new Dictionary<string, DateTime>(StringComparer.OrdinalIgnoreCase);

        public static void ClearCache()
        {
            // Under the lock PakFiles holds, since the Fx page lists on worker threads.
            lock (_pakCache) { _pakCache.Clear(); _pakStamp.Clear(); }
        }

        /// <summary>
        /// Mod files get the "fx\" prefix so their names line up with pak entries, letting Combine
        /// match them.
        /// </summary>
        public static List<FxFile> ListParticles(string modDir, string gameDir)
        {
            return Combine(DiskFiles(modDir, "resource\\entity\\fx", "fx\\", "particle"), PakFiles(gameDir, "particle"));
        }

        public static List<FxFile> ListTextures(string modDir, string gameDir)
        {
            return Combine(DiskFiles(modDir, "resource\\texture\\fx", "texture\\fx\\", "texture"), PakFiles(gameDir, "texture"));
        }

        // mod files win over pak entries of the same name; mod files sort first
        private static List<FxFile> Combine(List<FxFile> modFiles, List<FxFile> pakFiles)
        {
            // Names are compared ignoring case. Mod files are added first, so a pak entry with a
            // mod file's name is dropped, and among paks the first one from CandidatePaks keeps a
            // shared name. Example: mod "fx\b.def" with pak "fx\a.def" and "fx\b.def" gives [mod
            // fx\b.def, pak fx\a.def].
            List<FxFile> list = new List<FxFile>();
            Dictionary<string, bool> full = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < modFiles.Count; i++)
                if (!full.ContainsKey(modFiles[i].Name)) { full[modFiles[i].Name] = true; list.Add(modFiles[i]); }
            for (int i = 0; i < pakFiles.Count; i++)
                if (!full.ContainsKey(pakFiles[i].Name)) { full[pakFiles[i].Name] = true; list.Add(pakFiles[i]); }
            list.Sort(delegate(FxFile a, FxFile b)
            {
                return a.FromMod == b.FromMod
                    ? string.Compare(a.Name, b.Name, StringComparison.OrdinalIgnoreCase)
                    : (a.FromMod ? -1 : 1);
            });
            return list;
        }

        private static List<FxFile> DiskFiles(string modDir, string sub, string namePrefix, string kind)
        {
            List<FxFile> list = new List<FxFile>();
            // A missing mod folder or failed enumeration just gives an empty list.
            if (string.IsNullOrEmpty(modDir)) return list;
            string root = Path.Combine(modDir, sub);
            if (!Directory.Exists(root)) return list;
            string[] files;
            try { files = Directory.GetFiles(root, "*.*", SearchOption.AllDirectories); }
            catch { return list; }
            for (int i = 0; i < files.Length; i++)
            {
                if ((File.GetAttributes(files[i]) & FileAttributes.Directory) != 0) continue;
                FxFile f = new FxFile();
                // Example: root "M\resource\entity\fx" and file "M\resource\entity\fx\smoke\a.def"
                // give "fx\smoke\a.def".
                f.Name = namePrefix + files[i].Substring(root.Length).TrimStart('\\', '/').Replace('/', '\\');
                f.FullPath = files[i];
                f.FromMod = true;
                f.Kind = kind;
                // An unreadable size is recorded as 0 rather than dropping the file.
                try { f.Size = new FileInfo(files[i]).Length; } catch { f.Size = 0; }
                list.Add(f);
            }
            return list;
        }

        private static List<FxFile> PakFiles(string gameDir, string kind)
        {
            List<FxFile> list = new List<FxFile>();
            if (string.IsNullOrEmpty(gameDir) || !Directory.Exists(gameDir)) return list;
            // The lock spans reading every pak, so concurrent listings run one after another and
            // see a consistent cache.
            lock (_pakCache)
            {
                foreach (string pak in CandidatePaks(gameDir, kind))
                {
                    string key = pak + "|" + kind;
                    DateTime stamp = SafeWriteTime(pak);
                    List<FxFile> cached;
                    // A hit needs both cache entries and a stored write time equal to the pak's
                    // current one; a pak that changed on disk is reread.
                    if (_pakCache.TryGetValue(key, out cached) && _pakStamp.TryGetValue(key, out stamp) && stamp == SafeWriteTime(pak))
                    {
                        list.AddRange(cached);
                        continue;
                    }
                    List<FxFile> fresh = ReadPakEntries(pak, kind);
                    // A pak that fails to open is skipped and not cached, so it is tried again on
                    // the next listing.
                    if (fresh == null) continue;
                    _pakCache[key] = fresh;
                    _pakStamp[key] = SafeWriteTime(pak);
                    list.AddRange(fresh);
                }
            }
            return list;
        }

        private static List<string> CandidatePaks(string gameDir, string kind)
        {
            List<string> paks = new List<string>();
            // Particles come from every .pak directly under resource\entity plus
            // resource\entity.pak; textures from .pak files directly in resource whose lowercase
            // name starts with "texture" or "interface".
            if (kind == "particle")
            {
                string dir = Path.Combine(gameDir, "resource\\entity");
                if (Directory.Exists(dir))
                {
                    try { paks.AddRange(Directory.GetFiles(dir, "*.pak", SearchOption.TopDirectoryOnly)); } catch { }
                }
                string single = Path.Combine(gameDir, "resource\\entity.pak");
                if (File.Exists(single)) paks.Add(single);
            }
            else
            {
                string dir = Path.Combine(gameDir, "resource");
                if (Directory.Exists(dir))
                {
                    try
                    {
                        foreach (string p in Directory.GetFiles(dir, "*.pak", SearchOption.TopDirectoryOnly))
                        {
                            string n = Path.GetFileName(p).ToLowerInvariant();
                            if (n.StartsWith("texture") || n.StartsWith("interface")) paks.Add(p);
                        }
                    }
                    catch { }
                }
            }
            return paks;
        }

        private static List<FxFile> ReadPakEntries(string pakPath, string kind)
        {
            List<FxFile> list = new List<FxFile>();
            try
            {
                using (GamePak pak = new GamePak(pakPath))
                {
                    foreach (string raw in pak.Names())
                    {
                        // Names get backslashes for matching and output; filtering uses the
                        // lowercase copy while the stored name keeps its case.
                        string name = raw.Replace('/', '\\');
                        string lower = name.ToLowerInvariant();
                        if (kind == "particle")
                        {
                            if (!lower.StartsWith("fx\\") || !lower.EndsWith(".def")) continue;
                            FxFile f = new FxFile();
                            f.Name = name;
                            f.Kind = "particle";
                            f.FromMod = false;
                            f.PakPath = pakPath;
                            f.Size = 0;
                            list.Add(f);
                        }
                        else
                        {
                            // The name is cut to start at "texture\fx\", so
                            // "data\texture\fx\spark.dds" becomes "texture\fx\spark.dds";
                            // ReadBytes has to undo this cut.
                            int at = lower.IndexOf("texture\\fx\\");
                            if (at < 0) continue;
                            FxFile f = new FxFile();
                            f.Name = name.Substring(at);
                            f.Kind = "texture";
                            f.FromMod = false;
                            f.PakPath = pakPath;
                            f.Size = 0;
                            list.Add(f);
                        }
                    }
                }
            }
            catch { return null; }
            return list;
        }

        private static DateTime SafeWriteTime(string path)
        {
            // Any failure yields DateTime.MinValue, so a pak that stays unreadable compares equal
            // to its stored stamp.
            try { return File.GetLastWriteTimeUtc(path); } catch { return DateTime.MinValue; }
        }

        public static byte[] ReadBytes(FxFile f)
        {
            // Every failure path returns an empty array, never null; CopyToMod treats empty as
            // failure.
            if (f == null) return new byte[0];
            if (f.FromMod && f.FullPath.Length > 0)
            {
                try { return File.ReadAllBytes(f.FullPath); } catch { return new byte[0]; }
            }
            if (f.PakPath.Length == 0) return new byte[0];
            try
            {
                using (GamePak pak = new GamePak(f.PakPath))
                {
                    byte[] data = pak.Read(f.Name);
                    // A trimmed texture name may not read directly, so names equal to it or ending
                    // in "\" plus it are tried, e.g. "data/texture/fx/spark.dds" for
                    // "texture\fx\spark.dds", stopping at the first one that reads.
                    if (data == null && f.Kind == "texture")
                    {
                        foreach (string raw in pak.Names())
                            if (string.Equals(raw.Replace('/', '\\'), f.Name, StringComparison.OrdinalIgnoreCase)
                                || raw.Replace('/', '\\').EndsWith("\\" + f.Name, StringComparison.OrdinalIgnoreCase))
                            {
                                data = pak.Read(raw);
                                if (data != null) break;
                            }
                    }
                    return data ?? new byte[0];
                }
            }
            catch { return new byte[0]; }
        }

        // where the game expects this entry inside a loose mod folder
        public static string ModPathFor(string modDir, FxFile f)
        {
            if (modDir == null || f == null) return "";
            // Mirrors where DiskFiles looks: "fx\smoke.def" maps to
            // modDir\resource\entity\fx\smoke.def and "texture\fx\a.tga" to
            // modDir\resource\texture\fx\a.tga. Null inputs give "".
            string rel = f.Kind == "particle" ? ParticleRootInMod + f.Name : TextureRootInMod + f.Name;
            return Path.Combine(modDir, rel.Replace('/', '\\'));
        }

        public static bool SaveToMod(string modDir, FxFile f, string text, bool overwrite, out string target, out string error)
        {
            // A file already in the mod is rewritten in place through ModEditor; anything else is
            // written fresh as ANSI bytes at the mapped path.
            bool already = f != null && f.FromMod && f.FullPath.Length > 0;
            target = already ? f.FullPath : ModPathFor(modDir, f);
            error = "";
            if (f == null || target.Length == 0) { error = "no file"; return false; }
            // The overwrite check only applies to new targets, since rewriting an existing mod
            // file is the point.
            if (!already && File.Exists(target) && !overwrite) { error = "exists"; return false; }
            try
            {
                ByteUtil.EnsureParentDirectory(target);
                long size;
                if (already)
                {
                    TextDocument doc = ModEditor.ReadText(target);
                    ModEditor.WriteText(doc, text);
                    size = new FileInfo(target).Length;
                }
                else
                {
                    byte[] data = ByteUtil.FromAnsi(text);
                    File.WriteAllBytes(target, data);
                    size = data.Length;
                }
                // After success the same FxFile object points at the disk copy, so later ReadBytes
                // calls read the file instead of the pak.
                f.FullPath = target;
                f.FromMod = true;
                f.Size = size;
                return true;
            }
            catch (Exception ex) { error = ex.Message; return false; }
        }

        public static bool CopyToMod(string modDir, FxFile f, bool overwrite, out string target, out string error)
        {
            target = ModPathFor(modDir, f);
            error = "";
            if (f == null || target.Length == 0) { error = "no file"; return false; }
            // Only pak entries can be copied; a mod file already has its place.
            if (f.FromMod) { error = "already in mod"; return false; }
            if (File.Exists(target) && !overwrite) { error = "exists"; return false; }
            byte[] data = ReadBytes(f);
            // ReadBytes turns any read error into an empty array, so this also catches unreadable
            // pak entries.
            if (data.Length == 0) { error = "empty source"; return false; }
            try
            {
                ByteUtil.EnsureParentDirectory(target);
                File.WriteAllBytes(target, data);
                return true;
            }
            catch (Exception ex) { error = ex.Message; return false; }
        }

        private static bool SameText(string path, string text)
        {
            // Any read or decode failure counts as different text.
            try { return ByteUtil.ToAnsi(File.ReadAllBytes(path)) == text; }
            catch { return false; }
        }
    }
}
