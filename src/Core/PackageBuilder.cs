/*
 * Turns a model's source folder into a QuanoliaPackage. Build normalizes the source path, settles
 * the model name, then walks the folder tree recursively and sorts each file into one FileBucket
 * slot or list by its relative path. The bucket is then emitted as sections in a fixed order,
 * followed by the trailer entries, while a BuildReport collects per-tag file and byte counts plus
 * warnings for skipped or unpacked files. Save runs Build and writes the serialized package to
 * disk. Classification rules are checked in a fixed sequence and the first match wins, so
 * reordering them changes where files land.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using IO = System.IO;
using System.Text;

namespace TortaNor.Core
{
    public static class PackageBuilder
    {
        /// <summary>
        /// Tag of the raw section inserted just before the wots entries; its payload is the ANSI
        /// text "off".
        /// </summary>
        public const string WotTag = "wot";

        /// <summary>
        /// Throws ArgumentNullException for a null request, and DirectoryNotFoundException when the
        /// normalized source is empty or not an existing folder. The report is created first and
        /// filled as the build proceeds, ending with the trailer count.
        /// </summary>
        public static QuanoliaPackage Build(BuildRequest req, out BuildReport report)
        {
            report = new BuildReport();
            if (req == null) throw new ArgumentNullException("req");

            // NormalizeSource strips surrounding quotes and trailing backslashes, so a pasted
            // "T34\" becomes T34 before the existence check.
            string src = NormalizeSource(req.SourceDirectory);
            if (src.Length == 0 || !IO.Directory.Exists(src))
                throw new IO.DirectoryNotFoundException("source directory not found: " + req.SourceDirectory);

            // Prefer a real game tree that has a resource\ subfolder; otherwise the selected folder itself.
            string resourceRoot = IO.Path.Combine(src, "resource");
            bool hasResourceDir = IO.Directory.Exists(resourceRoot);
            // All relative paths, and so every classification prefix such as entity\ or
            // interface\scene\, are measured from scanRoot; when a resource folder exists, files
            // lying directly in src beside it are not scanned.
            string scanRoot = hasResourceDir ? resourceRoot : src;

            // An explicit model name wins; a blank or whitespace-only one falls through to
            // detection.
            string model = req.ModelName == null ? "" : req.ModelName.Trim();
            if (model.Length == 0) model = DetectModelName(src, resourceRoot);
            if (model.Length == 0) model = new IO.DirectoryInfo(src).Name;   // last resort: folder name
            report.ModelName = model;
            report.SourceDirectory = src;

            // ---- collect raw files --------------------------------------------------
            FileBucket bucket = new FileBucket(model);
            // The model name must be final before this call, because classification matches folder
            // and file names against it.
            Scan(scanRoot, scanRoot, bucket, req.IncludeUnclaimed, report);

            // pad icon slots 00..03
            bool hasIcons = bucket.UnitIcon.Count > 0 || bucket.UnitIcon2.Count > 0 || bucket.UnitIconSmall.Count > 0;
            // Padding only happens when at least one icon of any kind was found, and then all
            // three icon lists get slots 00 to 03, so a model with only small icons still gets
            // full slot sets in unit_icon and unit_icon2.
            if (hasIcons)
            {
                PadIconSlots(bucket.UnitIcon);
                PadIconSlots(bucket.UnitIcon2);
                PadIconSlots(bucket.UnitIconSmall);
            }

            // ---- emit package -------------------------------------------------------
            QuanoliaPackage pkg = new QuanoliaPackage();
            pkg.PackageName = model;
            pkg.DisplayName = string.IsNullOrEmpty(req.DisplayName) ? model : req.DisplayName.Trim();

            // Sections are appended in this exact order, which is the order they take in the
            // package: preview image, resource pack, geometry, material, inc block, then the list
            // sections. Single-entry sections and most list sections are added even when empty;
            // the reload sound list and both vehicle view lists are left out when they hold
            // nothing.
            AddSingle(pkg, Secrets.S(Secrets.TagJpg), LoadPreview(req, src, model), bucket, report);
            AddResourcePack(pkg, bucket, report);
            AddSingle(pkg, Secrets.S(Secrets.TagObj), bucket.Obj, bucket, report);
            AddSingle(pkg, Secrets.S(Secrets.TagObjMtl), bucket.ObjMtl, bucket, report);
            AddSingle(pkg, Secrets.S(Secrets.TagTankInc), bucket.TankInc, bucket, report);
            AddEntries(pkg, Secrets.S(Secrets.TagAmmo), bucket.Ammo, bucket, report);
            AddEntries(pkg, Secrets.S(Secrets.TagGun), bucket.Gun, bucket, report);
            AddEntries(pkg, Secrets.S(Secrets.TagSound), bucket.Sound, bucket, report);
            if (bucket.Sound2.Count > 0) AddEntries(pkg, Secrets.S(Secrets.TagSound2), bucket.Sound2, bucket, report);
            AddEntries(pkg, Secrets.S(Secrets.TagShell), bucket.Shell, bucket, report);
            AddEntries(pkg, Secrets.S(Secrets.TagStructure), bucket.Structure, bucket, report);
            if (bucket.VehicleView.Count > 0) AddEntries(pkg, Secrets.S(Secrets.TagVehicleView), bucket.VehicleView, bucket, report);
            if (bucket.VehicleViewDamage.Count > 0) AddEntries(pkg, Secrets.S(Secrets.TagVvDamage), bucket.VehicleViewDamage, bucket, report);
            AddEntries(pkg, Secrets.S(Secrets.TagUnitIcon), bucket.UnitIcon, bucket, report);
            AddEntries(pkg, Secrets.S(Secrets.TagUnitIcon2), bucket.UnitIcon2, bucket, report);
            AddEntries(pkg, Secrets.S(Secrets.TagUnitIconSmall), bucket.UnitIconSmall, bucket, report);

            // Raw section with no entries, placed between the small unit icons and the wots list.
            QuanoliaSection off = new QuanoliaSection(WotTag, ByteUtil.FromAnsi("off"), QuanoliaSectionKind.Unknown);
            pkg.Sections.Add(off);
            AddEntries(pkg, Secrets.S(Secrets.TagWots), bucket.Wots, bucket, report);

            // Trailer entries come from model entity folders and model textures; they are handed
            // to the package apart from the sections, each carrying its own marker.
            pkg.SetTrailerEntries(bucket.Trailer);
            report.TrailerCount = bucket.Trailer.Count;
            return pkg;
        }

        /// <summary>
        /// Convenience overload that drops the report, so its callers never see warnings such as
        /// files that were not packed.
        /// </summary>
        public static QuanoliaPackage Build(string sourceDirectory, string modelName, string displayName)
        {
            BuildReport dummy;
            return Build(new BuildRequest { SourceDirectory = sourceDirectory, ModelName = modelName, DisplayName = displayName }, out dummy);
        }

        /// <summary>
        /// Returns the number of bytes written, which is the length of the serialized package; the
        /// parent folder of outPath is created first so WriteAllBytes does not fail on a new
        /// directory.
        /// </summary>
        public static long Save(BuildRequest req, string outPath, out BuildReport report)
        {
            QuanoliaPackage pkg = Build(req, out report);
            byte[] data = pkg.Build();
            ByteUtil.EnsureParentDirectory(outPath);
            IO.File.WriteAllBytes(outPath, data);
            return data.Length;
        }

        // ---- model detection ------------------------------------------------------

        public static string NormalizeSource(string dir)
        {
            // Null or empty input yields "", which Build rejects as a missing directory. Only
            // trailing backslashes are removed, so a trailing forward slash stays.
            if (string.IsNullOrEmpty(dir)) return "";
            string d = dir.Trim().Trim('"');
            return d.TrimEnd('\\');
        }

        /// <summary>
        /// Tries three layouts in turn under resourceRoot: a single folder under
        /// interface\scene\structure, then the first unit_icon file named *_00.*, then a single
        /// folder under texture\common\model. Any I/O exception ends detection early, and that case
        /// as well as finding nothing falls back to the source folder name. Example:
        /// unit_icon\T34_00.tga gives the stem T34_00 and the model T34.
        /// </summary>
        private static string DetectModelName(string src, string resourceRoot)
        {
            string structureRoot = IO.Path.Combine(resourceRoot, "structure");
            try
            {
                string scene = IO.Path.Combine(resourceRoot, "interface\\scene");
                structureRoot = IO.Path.Combine(scene, "structure");
                if (IO.Directory.Exists(structureRoot))
                {
                    string[] dirs = IO.Directory.GetDirectories(structureRoot);
                    // With zero or several structure folders the name is ambiguous, so detection
                    // moves on to the icons.
                    if (dirs.Length == 1) return new IO.DirectoryInfo(dirs[0]).Name;
                }
                string iconRoot = IO.Path.Combine(scene, "unit_icon");
                if (IO.Directory.Exists(iconRoot))
                {
                    // The first match returned by GetFiles is used; if icons of several models sit
                    // here, which one wins depends on that order.
                    string[] names = IO.Directory.GetFiles(iconRoot, "*_00.*");
                    if (names.Length >= 1)
                    {
                        string stem = IO.Path.GetFileNameWithoutExtension(names[0]);
                        if (stem.EndsWith("_00", StringComparison.OrdinalIgnoreCase))
                            return stem.Substring(0, stem.Length - 3);
                    }
                }
                string texRoot = IO.Path.Combine(resourceRoot, "texture\\common\\model");
                if (IO.Directory.Exists(texRoot))
                {
                    string[] dirs = IO.Directory.GetDirectories(texRoot);
                    if (dirs.Length == 1) return new IO.DirectoryInfo(dirs[0]).Name;
                }
            }
            catch { }
            return new IO.DirectoryInfo(src).Name;
        }

        /// <summary>
        /// Picks the preview bytes: an explicit existing PreviewImagePath, then a model image found
        /// by FindLargePreview, then fixed names beside the source and in the model texture folder.
        /// Returns an empty array when nothing exists, and that empty payload still becomes the
        /// preview section.
        /// </summary>
        private static byte[] LoadPreview(BuildRequest req, string src, string model)
        {
            if (!string.IsNullOrEmpty(req.PreviewImagePath) && IO.File.Exists(req.PreviewImagePath))
                return IO.File.ReadAllBytes(req.PreviewImagePath);

            string entityLarge = FindLargePreview(src, model);
            if (entityLarge.Length > 0) return ReadFileOrNull(entityLarge);

            string[] candidates = new string[]
            {
                IO.Path.Combine(src, "0.jpg"),
                IO.Path.Combine(src, model + ".jpg"),
                IO.Path.Combine(src, "resource\\texture\\common\\model\\" + model + "\\0.jpg"),
                IO.Path.Combine(src, "resource\\texture\\common\\model\\" + model + "\\0.png")
            };
            for (int i = 0; i < candidates.Length; i++)
                if (IO.File.Exists(candidates[i])) return IO.File.ReadAllBytes(candidates[i]);
            return new byte[0];
        }

        /// <summary>
        /// Searches resource\entity and then entity: first each immediate subfolder for
        /// &lt;model&gt;.png or .jpg, then the root itself, and finally 0.png or 0.jpg in the model
        /// texture folder. PNG is preferred over JPG at every spot, subfolders are visited in the
        /// unsorted order GetDirectories gives, and "" means nothing was found.
        /// </summary>
        private static string FindLargePreview(string src, string model)
        {
            string[] roots = new string[]
            {
                IO.Path.Combine(src, "resource\\entity"),
                IO.Path.Combine(src, "entity"),
            };
            for (int r = 0; r < roots.Length; r++)
            {
                if (!IO.Directory.Exists(roots[r])) continue;
                // A folder that cannot be enumerated is skipped, but the root-level check below
                // still runs.
                try
                {
                    foreach (string dir in IO.Directory.GetDirectories(roots[r]))
                    {
                        string pngSub = FirstExisting(
                            IO.Path.Combine(dir, model + ".png"),
                            IO.Path.Combine(dir, model + ".jpg"));
                        if (pngSub.Length > 0) return pngSub;
                    }
                }
                catch { }
                string atRoot = FirstExisting(
                    IO.Path.Combine(roots[r], model + ".png"),
                    IO.Path.Combine(roots[r], model + ".jpg"));
                if (atRoot.Length > 0) return atRoot;
            }
            return FirstExisting(
                IO.Path.Combine(src, "resource\\texture\\common\\model\\" + model + "\\0.png"),
                IO.Path.Combine(src, "resource\\texture\\common\\model\\" + model + "\\0.jpg"));
        }

        /// <summary>
        /// Returns the first path that is non-empty and exists, in argument order; a path that
        /// throws counts as absent, and no match returns "".
        /// </summary>
        private static string FirstExisting(params string[] paths)
        {
            if (paths == null) return "";
            for (int i = 0; i < paths.Length; i++)
            {
                try { if (paths[i].Length > 0 && IO.File.Exists(paths[i])) return paths[i]; }
                catch { }
            }
            return "";
        }

        /// <summary>
        /// Returns the file's bytes, or an empty array when the path is empty, missing or
        /// unreadable; it never returns null.
        /// </summary>
        private static byte[] ReadFileOrNull(string path)
        {
            try { return path.Length > 0 && IO.File.Exists(path) ? IO.File.ReadAllBytes(path) : new byte[0]; }
            catch { return new byte[0]; }
        }

        // ---- file scan / classify -------------------------------------------------

        private static void Scan(string root, string dir, FileBucket bucket, bool includeUnclaimed, BuildReport report)
        {
            // Depth-first walk that classifies this folder's files before descending into
            // subfolders. A folder that cannot be listed adds one warning and its whole subtree is
            // skipped; a file that fails to read or classify adds a warning and the walk goes on.
            string[] files, dirs;
            try
            {
                files = IO.Directory.GetFiles(dir);
                dirs = IO.Directory.GetDirectories(dir);
            }
            catch (Exception ex)
            {
                report.Warnings.Add("skip " + dir + " : " + ex.Message);
                return;
            }
            // Case-insensitive sorting keeps entry order inside each list stable across runs, and
            // it decides which file wins where a later match overwrites a single slot such as Obj.
            Array.Sort(files, StringComparer.OrdinalIgnoreCase);
            Array.Sort(dirs, StringComparer.OrdinalIgnoreCase);

            for (int i = 0; i < files.Length; i++)
            {
                string full = files[i];
                string rel = Relative(root, full);
                try { Classify(root, full, rel, bucket, includeUnclaimed, report); }
                catch (Exception ex) { report.Warnings.Add("skip " + rel + " : " + ex.Message); }
            }
            for (int i = 0; i < dirs.Length; i++)
                Scan(root, dirs[i], bucket, includeUnclaimed, report);
        }

        /// <summary>
        /// Assumes full starts with root, which holds for paths that GetFiles returns under root.
        /// Example: root R and full R\entity\a.obj give entity\a.obj; forward slashes become
        /// backslashes so prefix tests need only one separator.
        /// </summary>
        private static string Relative(string root, string full)
        {
            string rel = full.Substring(root.Length).TrimStart('\\', '/');
            return rel.Replace('/', '\\');
        }

        /// <summary>
        /// The first matching rule returns, so a file fitting several rules goes to the earliest:
        /// the inc file, the model's own .obj or .mtl, model entity folders, model textures, ammo,
        /// set\stuff, sounds, interface\scene, then the unclaimed fallback. Patterns are tested on
        /// the lowercase path, while entry names are cut from rel and keep their original case.
        /// </summary>
        private static void Classify(string root, string full, string rel, FileBucket bucket, bool includeUnclaimed, BuildReport report)
        {
            string low = rel.ToLowerInvariant();
            string name = IO.Path.GetFileName(rel);
            string model = bucket.Model;
            long size = new IO.FileInfo(full).Length;

            // The entity.set file is dropped silently, with no warning and no count.
            if (low == "set\\interaction_entity\\entity.set")
                return;

            // multiple models share one tank_quanolia.inc (MM_2ART, M60A1120, M60A1120B1, M60A1120E1…),
            // so keep only this model's block.
            if (low == "set\\interaction_entity\\tank_quanolia.inc")
            {
                // The report counts the extracted block's length rather than the file size, and
                // the entry name is empty. If this model has no block, the entry holds no bytes
                // and AddSingle emits the section without entries.
                byte[] all = IO.File.ReadAllBytes(full);
                byte[] blk = ExtractIncBlock(all, model);
                bucket.TankInc = new QuanoliaEntry("", blk, false);
                Count(report, Secrets.S(Secrets.TagTankInc), blk.Length, 1);
                return;
            }

            // model geometry
            if (IsModelOwnFile(low, model.ToLowerInvariant(), ".obj"))
            {
                bucket.Obj = new QuanoliaEntry(rel, Read(full), false);
                Count(report, Secrets.S(Secrets.TagObj), size, 1);
                return;
            }
            if (IsModelOwnFile(low, model.ToLowerInvariant(), ".mtl"))
            {
                bucket.ObjMtl = new QuanoliaEntry(rel, Read(full), false);
                Count(report, Secrets.S(Secrets.TagObjMtl), size, 1);
                return;
            }

            // files under the model's own entity folders
            string trailerMarker, trailerRel;
            if (TryModelTrailer(low, rel, model.ToLowerInvariant(), out trailerMarker, out trailerRel))
            {
                AddTrailer(bucket, trailerMarker, trailerRel, full, report, size);
                return;
            }
            // model textures
            string textDir = "texture\\common\\model\\" + model.ToLowerInvariant() + "\\";
            if (low.StartsWith(textDir, StringComparison.Ordinal))
            {
                // Example: texture\common\model\T34\T34_body.dds gives inner T34_body.dds, then
                // body.dds after stripping. The length check keeps a file named exactly like the
                // prefix from becoming an empty name.
                string inner = rel.Substring(textDir.Length);
                // strip redundant "<model>_" prefix
                string prefix = model + "_";
                if (inner.Length > prefix.Length && inner.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                    inner = inner.Substring(prefix.Length);
                AddTrailer(bucket, QuanoliaLayout.TrailerTagTexture, inner, full, report, size);
                return;
            }

            // ammo variants
            if (low.StartsWith("entity\\inventory\\" + "-ammo\\", StringComparison.Ordinal))
            {
                // Only the part after entity\inventory\-ammo\ is kept as the entry name,
                // subfolders included.
                string inner = rel.Substring(("entity\\inventory\\-ammo\\").Length);
                bucket.Ammo.Add(new QuanoliaEntry(inner, Read(full), false));
                Count(report, Secrets.S(Secrets.TagAmmo), size, 1);
                return;
            }

            // guns, tracks, engine… under set/stuff/
            if (low.StartsWith("set\\stuff\\", StringComparison.Ordinal))
            {
                // Both outcomes keep the path below set\stuff\ as the name, subfolders included.
                string ext = IO.Path.GetExtension(rel);
                // .ammo files go with the shells, the rest with the guns
                if (string.Equals(ext, ".ammo", StringComparison.OrdinalIgnoreCase))
                {
                    bucket.Shell.Add(new QuanoliaEntry(rel.Substring(("set\\stuff\\").Length), Read(full), false));
                    Count(report, Secrets.S(Secrets.TagShell), size, 1);
                    return;
                }
                bucket.Gun.Add(new QuanoliaEntry(rel.Substring(("set\\stuff\\").Length), Read(full), false));
                Count(report, Secrets.S(Secrets.TagGun), size, 1);
                return;
            }

            // sounds
            if (low.StartsWith("sound\\weapon\\shot\\", StringComparison.Ordinal))
            {
                // Shot sounds fill the first sound list and reload sounds below the second, which
                // Build emits only when non-empty; only a .wav extension is dropped from the name.
                string inner = StripWav(rel.Substring(("sound\\weapon\\shot\\").Length));
                bucket.Sound.Add(new QuanoliaEntry(inner, Read(full), false));
                Count(report, Secrets.S(Secrets.TagSound), size, 1);
                return;
            }
            if (low.StartsWith("sound\\weapon\\reload\\", StringComparison.Ordinal))
            {
                string inner = StripWav(rel.Substring(("sound\\weapon\\reload\\").Length));
                bucket.Sound2.Add(new QuanoliaEntry(inner, Read(full), false));
                Count(report, Secrets.S(Secrets.TagSound2), size, 1);
                return;
            }

            // interface\scene\...
            if (ClassifyScene(rel, low, full, bucket, report, size))
                return;

            // everything else: only kept when explicitly asked for.
            if (includeUnclaimed)
            {
                bucket.Zyb.Add(new QuanoliaEntry(rel, Read(full), false));
                Count(report, Secrets.S(Secrets.TagZyb), size, 1);
            }
            else
            {
                report.Warnings.Add("not packed: " + rel);
            }
        }

        /// <summary>
        /// Handles paths under interface\scene\ and returns true once it has stored the file, so
        /// Classify stops; false lets the file fall through to the unclaimed rule. Checks run as
        /// structure, vehicle_view, the three icon folders, then wots.
        /// </summary>
        private static bool ClassifyScene(string rel, string lower, string full, FileBucket bucket, BuildReport report, long size)
        {
            string model = bucket.Model.ToLowerInvariant();
            string sceneRoot = "interface\\scene\\";

            // structure\<model>\...
            if (lower.StartsWith(sceneRoot + "structure\\", StringComparison.Ordinal))
            {
                // Structure names lose a leading <model>\ folder when present; files of other
                // models keep their folder name.
                string inner = rel.Substring((sceneRoot + "structure\\").Length);
                inner = StripModel(inner, bucket.Model);
                bucket.Structure.Add(new QuanoliaEntry(inner, Read(full), false));
                Count(report, Secrets.S(Secrets.TagStructure), size, 1);
                return true;
            }
            // vehicle_view + damage split
            string vvRoot = sceneRoot + "vehicle_view\\";
            if (lower.StartsWith(vvRoot, StringComparison.Ordinal))
            {
                string inner = rel.Substring(vvRoot.Length);
                string dmgPrefix = bucket.Model + "\\damage\\";
                // Example: vehicle_view\T34\damage\hull.dds goes to the damage list as hull.dds,
                // while vehicle_view\T34\hull.dds goes to the plain list, also as hull.dds.
                if (inner.StartsWith(dmgPrefix, StringComparison.OrdinalIgnoreCase))
                {
                    bucket.VehicleViewDamage.Add(new QuanoliaEntry(inner.Substring(dmgPrefix.Length), Read(full), false));
                    Count(report, Secrets.S(Secrets.TagVvDamage), size, 1);
                }
                else
                {
                    bucket.VehicleView.Add(new QuanoliaEntry(StripModel(inner, bucket.Model), Read(full), false));
                    Count(report, Secrets.S(Secrets.TagVehicleView), size, 1);
                }
                return true;
            }
            // unit icons / unit_icon2 / unit_icon_small
            string[] iconRoots = new string[] { sceneRoot + "unit_icon\\", sceneRoot + "unit_icon2\\", sceneRoot + "unit_icon_small\\" };
            List<QuanoliaEntry>[] iconLists = new List<QuanoliaEntry>[] { bucket.UnitIcon, bucket.UnitIcon2, bucket.UnitIconSmall };
            // Each root pairs with the list at the same index, and the trailing backslash in each
            // root keeps unit_icon\ from matching unit_icon2\ or unit_icon_small\.
            for (int i = 0; i < iconRoots.Length; i++)
            {
                if (lower.StartsWith(iconRoots[i], StringComparison.Ordinal))
                {
                    string inner = rel.Substring(iconRoots[i].Length);
                    // Example: unit_icon\T34_00.tga becomes 00, the name PadIconSlots later looks
                    // for.
                    inner = StripIconPrefix(inner, bucket.Model);
                    iconLists[i].Add(new QuanoliaEntry(inner, Read(full), false));
                    Count(report, i == 0 ? Secrets.S(Secrets.TagUnitIcon) : i == 1 ? Secrets.S(Secrets.TagUnitIcon2) : Secrets.S(Secrets.TagUnitIconSmall), size, 1);
                    return true;
                }
            }
            // wots\...
            if (lower.StartsWith(sceneRoot + "wots\\", StringComparison.Ordinal))
            {
                string inner = rel.Substring((sceneRoot + "wots\\").Length);
                bucket.Wots.Add(new QuanoliaEntry(inner, Read(full), false));
                Count(report, Secrets.S(Secrets.TagWots), size, 1);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Forward slashes in the name become backslashes, and the marker doubles as the report
        /// key, so trailer totals appear per marker.
        /// </summary>
        private static void AddTrailer(FileBucket bucket, string marker, string inner, string full, BuildReport report, long size)
        {
            QuanoliaEntry e = new QuanoliaEntry(inner.Replace('/', '\\'), Read(full), false);
            e.Marker = marker;
            bucket.Trailer.Add(e);
            Count(report, marker, size, 1);
        }

        /// <summary>
        /// Empty segments from doubled separators are dropped, so indexes agree with SplitOriginal
        /// on a path of the same shape.
        /// </summary>
        private static string[] Segments(string rel)
        {
            return rel.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Joins parts from index from onward with backslashes; a from at or past the end yields
        /// "".
        /// </summary>
        private static string JoinFrom(string[] parts, int from)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = from; i < parts.Length; i++)
            {
                if (i > from) sb.Append('\\');
                sb.Append(parts[i]);
            }
            return sb.ToString();
        }

        /// <summary>
        /// True for entity\...\&lt;model&gt;\&lt;model&gt;&lt;ext&gt; at any depth, or for
        /// entity\&lt;folder&gt;\&lt;model&gt;&lt;ext&gt; one level down; a path that reaches an
        /// inventory segment before the model folder is refused. Example with model t34:
        /// entity\tanks\t34\t34.obj is accepted at segment 2, while entity\t34.obj has only two
        /// segments and is refused.
        /// </summary>
        private static bool IsModelOwnFile(string lowerRel, string lowerModel, string ext)
        {
            if (!lowerRel.StartsWith("entity\\", StringComparison.Ordinal)) return false;
            if (!lowerRel.EndsWith(ext, StringComparison.Ordinal)) return false;
            string[] p = Segments(lowerRel);
            if (p.Length < 2) return false;                       // entity\<name>  is not a model file
            if (p[p.Length - 1] != lowerModel + ext) return false; // must be the model's own file name
            for (int i = 1; i < p.Length - 1; i++)
            {
                if (p[i] == lowerModel) return true;
                if (p[i] == "inventory") return false;            // e.g. entity\inventory\obj\...
            }
            // entity\<folder>\<modelfile>
            return p.Length == 3;
        }

        /// <summary>
        /// Looks at the folder segments between entity and the file name, returning false at
        /// inventory. A segment equal to the model gives the model marker; an x segment followed by
        /// &lt;model&gt;_x or &lt;model&gt;_xx gives the matching x marker. ToLowerInvariant keeps
        /// segment positions, so indexes from the lowercase split fit the original-case split used
        /// for the inner name.
        /// </summary>
        private static bool TryModelTrailer(string lowerRel, string rel, string lowerModel, out string marker, out string inner)
        {
            marker = "";
            inner = "";
            if (!lowerRel.StartsWith("entity\\", StringComparison.Ordinal)) return false;
            string[] p = Segments(lowerRel);
            for (int i = 1; i <= p.Length - 2; i++)   // the last segment is the file name
            {
                if (p[i] == "inventory") return false;

                if (p[i] == lowerModel)
                {
                    marker = QuanoliaLayout.TrailerTagModel;
                    // Example with model T34: entity\tanks\T34\parts\a.dds yields the model marker
                    // and inner parts\a.dds.
                    inner = JoinFrom(SplitOriginal(rel), i + 1);
                    return true;
                }
                // x\<model>_x\...  or  x\<model>_xx\...
                if (p[i] == "x" && i + 1 <= p.Length - 2)
                {
                    if (p[i + 1] == lowerModel + "_x")
                    {
                        marker = QuanoliaLayout.TrailerTagModelX;
                        inner = JoinFrom(SplitOriginal(rel), i + 2);
                        return true;
                    }
                    if (p[i + 1] == lowerModel + "_xx")
                    {
                        marker = QuanoliaLayout.TrailerTagModelXX;
                        inner = JoinFrom(SplitOriginal(rel), i + 2);
                        return true;
                    }
                }
            }
            return false;
        }

        private static string[] SplitOriginal(string rel)
        {
            return rel.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
        }

        // tank_quanolia.inc may be shared by several models —
        // keep only this model's brace-balanced block.
        private static byte[] ExtractIncBlock(byte[] ansi, string model)
        {
            // Empty input or an empty model returns the input unchanged, with null turned into an
            // empty array.
            if (ansi == null || ansi.Length == 0 || string.IsNullOrEmpty(model)) return ansi ?? new byte[0];
            string text = ByteUtil.ToAnsi(ansi);
            int start = FindIncBlockStart(text, model);
            if (start < 0) return new byte[0];

            // Counts every brace from the block start, so the block ends at the close brace that
            // brings depth back to zero. Example: {"T34" { a } } followed by CR LF and {"KV" gives
            // depths 1, 2, 1, 0, and the cut includes the CR LF but not the next block; if the
            // braces never balance, an empty array is returned.
            int depth = 0, i = start;
            for (; i < text.Length; i++)
            {
                char ch = text[i];
                if (ch == '{') depth++;
                else if (ch == '}')
                {
                    depth--;
                    if (depth == 0)
                    {
                        int e = i + 1;
                        while (e < text.Length && (text[e] == '\r' || text[e] == '\n')) e++;
                        return ByteUtil.FromAnsi(text.Substring(start, e - start));
                    }
                }
            }
            return new byte[0];
        }

        /// <summary>
        /// Searches case-insensitively for a brace, a quote and the model name, and accepts a hit
        /// only when the next character is a quote or whitespace; otherwise it resumes after that
        /// hit. Returns -1 when no hit qualifies, including one that ends the text.
        /// </summary>
        private static int FindIncBlockStart(string text, string model)
        {
            string needle = "{\"" + model;
            int from = 0;
            while (true)
            {
                int at = text.IndexOf(needle, from, StringComparison.OrdinalIgnoreCase);
                if (at < 0) return -1;
                int after = at + needle.Length;
                // "{APC"  must not match inside  "{APCE1_120"
                char next = after < text.Length ? text[after] : '\0';
                if (next == '"' || next == ' ' || next == '\t' || next == '\r' || next == '\n') return at;
                from = after;
            }
        }

        /// <summary>
        /// Makes sure entries named 00, 01, 02 and 03 exist, adding missing ones with no data; slot
        /// 00 gets false as the third constructor argument and the others true. The list is then
        /// sorted by ordinal name, so the four slots end up in numeric order among the other
        /// entries.
        /// </summary>
        private static void PadIconSlots(List<QuanoliaEntry> list)
        {
            for (int n = 0; n < 4; n++)
            {
                string want = n.ToString("00");
                bool found = false;
                for (int i = 0; i < list.Count; i++)
                    if (string.Equals(list[i].Name, want, StringComparison.OrdinalIgnoreCase)) { found = true; break; }
                if (!found) list.Add(new QuanoliaEntry(want, new byte[0], n > 0));
            }
            list.Sort(delegate(QuanoliaEntry a, QuanoliaEntry b) { return string.CompareOrdinal(a.Name, b.Name); });
        }

        /// <summary>
        /// Removes one leading &lt;model&gt;\ folder, case-insensitively; other paths are returned
        /// unchanged.
        /// </summary>
        private static string StripModel(string rel, string model)
        {
            string prefix = model + "\\";
            if (rel.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)) return rel.Substring(prefix.Length);
            return rel;
        }

        /// <summary>
        /// Example: T34_small.tga becomes small, while a .png keeps its extension, and the prefix
        /// is only removed when it starts the name.
        /// </summary>
        private static string StripIconPrefix(string rel, string model)
        {
            // drop a .tga extension and the "<model>_" prefix
            string ext = IO.Path.GetExtension(rel);
            if (string.Equals(ext, ".tga", StringComparison.OrdinalIgnoreCase))
                rel = rel.Substring(0, rel.Length - 4);
            string prefix = model + "_";
            if (rel.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)) rel = rel.Substring(prefix.Length);
            return rel;
        }

        private static string StripWav(string rel)
        {
            if (rel.EndsWith(".wav", StringComparison.OrdinalIgnoreCase)) return rel.Substring(0, rel.Length - 4);
            return rel;
        }

        private static byte[] Read(string full)
        {
            return IO.File.ReadAllBytes(full);
        }

        // ---- section emission ---------------------------------------------------

        // Single-entry sections are always emitted, even when empty.
        private static void AddSingle(QuanoliaPackage pkg, string tag, QuanoliaEntry entry, FileBucket bucket, BuildReport report)
        {
            // An empty section of the tag's kind is always added; it receives the entry only when
            // that entry exists and has data, so an empty inc block yields a section with no
            // entries.
            QuanoliaSection sec = new QuanoliaSection(tag, new byte[0], QuanoliaLayout.KindOf(tag));
            if (entry != null && entry.Data.Length > 0)
            {
                List<QuanoliaEntry> one = new List<QuanoliaEntry>();
                one.Add(entry);
                sec.SetEntries(one);
            }
            pkg.Sections.Add(sec);
        }

        private static void AddSingle(QuanoliaPackage pkg, string tag, byte[] raw, FileBucket bucket, BuildReport report)
        {
            // The raw bytes become the section payload; null becomes an empty payload.
            QuanoliaSection sec = new QuanoliaSection(tag, raw == null ? new byte[0] : raw, QuanoliaLayout.KindOf(tag));
            pkg.Sections.Add(sec);
        }

        private static void AddEntries(QuanoliaPackage pkg, string tag, List<QuanoliaEntry> entries, FileBucket bucket, BuildReport report)
        {
            // The bucket's list itself is passed to SetEntries when non-empty; an empty list
            // leaves the section without entries.
            QuanoliaSection sec = new QuanoliaSection(tag, new byte[0], QuanoliaLayout.KindOf(tag));
            if (entries.Count > 0) sec.SetEntries(entries);
            pkg.Sections.Add(sec);
        }

        private static void AddResourcePack(QuanoliaPackage pkg, FileBucket bucket, BuildReport report)
        {
            // Unclaimed files form the resource pack section, which is added even when
            // IncludeUnclaimed was off and the list is empty.
            QuanoliaSection sec = new QuanoliaSection(Secrets.S(Secrets.TagZyb), new byte[0], QuanoliaSectionKind.ResourcePack);
            if (bucket.Zyb.Count > 0) sec.SetEntries(bucket.Zyb);
            pkg.Sections.Add(sec);
        }

        /// <summary>
        /// TryGetValue leaves 0 for a tag not seen yet, so the first call starts that tag's totals.
        /// Example: files of 10 and 30 bytes under one tag give a count of 2 and 40 bytes.
        /// </summary>
        private static void Count(BuildReport report, string tag, long size, int count)
        {
            int c; report.SectionCounts.TryGetValue(tag, out c);
            report.SectionCounts[tag] = c + count;
            long b; report.SectionBytes.TryGetValue(tag, out b);
            report.SectionBytes[tag] = b + size;
            report.TotalFiles += count;
            report.TotalBytes += size;
        }

        /// <summary>
        /// Holds the classified entries of one build: single slots for the inc block, geometry and
        /// material that later matches overwrite, and lists that keep every file in scan order.
        /// Model is never null, since a null name becomes "".
        /// </summary>
        private sealed class FileBucket
        {
            public FileBucket(string model) { Model = model == null ? "" : model; }

            public readonly string Model;
            public QuanoliaEntry TankInc, Obj, ObjMtl;
            public readonly List<QuanoliaEntry> Ammo = new List<QuanoliaEntry>();
            public readonly List<QuanoliaEntry> Gun = new List<QuanoliaEntry>();
            public readonly List<QuanoliaEntry> Shell = new List<QuanoliaEntry>();
            public readonly List<QuanoliaEntry> Sound = new List<QuanoliaEntry>();
            public readonly List<QuanoliaEntry> Sound2 = new List<QuanoliaEntry>();
            public readonly List<QuanoliaEntry> Structure = new List<QuanoliaEntry>();
            public readonly List<QuanoliaEntry> VehicleView = new List<QuanoliaEntry>();
            public readonly List<QuanoliaEntry> VehicleViewDamage = new List<QuanoliaEntry>();
            public readonly List<QuanoliaEntry> UnitIcon = new List<QuanoliaEntry>();
            public readonly List<QuanoliaEntry> UnitIcon2 = new List<QuanoliaEntry>();
            public readonly List<QuanoliaEntry> UnitIconSmall = new List<QuanoliaEntry>();
            public readonly List<QuanoliaEntry> Wots = new List<QuanoliaEntry>();
            public readonly List<QuanoliaEntry> Zyb = new List<QuanoliaEntry>();
            public readonly List<QuanoliaEntry> Trailer = new List<QuanoliaEntry>();
            public readonly HashSet<string> Claimed = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        }
    }
}
