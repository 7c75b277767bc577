/*
 * Builds a model package from a mod directory and writes it to disk. Build reads the model's
 * definition and its block in the tank .inc file, then follows weapon, shell and ammo references
 * through a StuffSource. It also gathers sounds, FX, scene files, icons and textures and adds them
 * to a QuanoliaPackage as tagged sections, plus a trailer of model, costume and texture files.
 * Files read through ReadFile, and mod-side weapon and shell files, are recorded in a
 * thread-static claimed set. CollectUnclaimed then sweeps leftover resource files into the
 * resource-pack section, and a second thread-static set makes each missing dependency count once.
 * Save wraps Build, serializes the package and writes it through PackageIo, reporting progress
 * through an optional callback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace TortaNor.Core
{
    /// <summary>
    /// Collects a model together with the weapons, shells, ammo, sounds,
    /// scene files, icons and textures it needs into a .quanolia package.
    /// </summary>
    public static class ModelPackager
    {
        /// <summary>
        /// One weapon block from the definition: its quoted name and, when one is found, its
        /// filling value. Both start empty, so a block without a filling leaves Filling as "".
        /// </summary>
        private sealed class WeaponRef
        {
            public string Name = "";
            public string Filling = "";
        }

        /// <summary>
        /// Group 1 is the weapon name and group 2 is the text after it up to the first "}". A
        /// nested block therefore cuts group 2 short, which is why ReadWeapons searches group 2
        /// first and then the whole match.
        /// </summary>
        private static readonly Regex WeaponBlock = new Regex(@"\{\s*weapon\s+""([^""]+)""([^}]*)\}", RegexOptions.IgnoreCase);
        /// <summary>
        /// Like the other key patterns, this matches only the opening "{key "value"" and does not
        /// need the closing brace, so it also finds keys inside nested blocks.
        /// </summary>
        private static readonly Regex FillingValue = new Regex(@"\{\s*filling\s+""([^""]+)""", RegexOptions.IgnoreCase);
        /// <summary>
        /// The fire and reload sound patterns accept an empty quoted value, which TraceSounds then
        /// ignores.
        /// </summary>
        private static readonly Regex FireSound = new Regex(@"\{\s*fireSound\s+""([^""]*)""", RegexOptions.IgnoreCase);
        private static readonly Regex ReloadSound = new Regex(@"\{\s*reloadSound\s+""([^""]*)""", RegexOptions.IgnoreCase);
        private static readonly Regex EntityValue = new Regex(@"\{\s*entity\s+""([^""]+)""", RegexOptions.IgnoreCase);
        private static readonly Regex BulletViewValue = new Regex(@"\{\s*bullet_view\s+""([^""]+)""", RegexOptions.IgnoreCase);
        private static readonly Regex InventoryItem = new Regex(@"\{\s*item\s+""([^""]+)""", RegexOptions.IgnoreCase);
        private static readonly Regex ViewValue = new Regex(@"\{\s*view\s+""([^""]+)""", RegexOptions.IgnoreCase);
        /// <summary>
        /// Skips the first quoted value of a link_sound block and captures the second one as the
        /// sound path.
        /// </summary>
        private static readonly Regex LinkSound = new Regex(@"\{\s*link_sound\s+""[^""]*""\s+""([^""]+)""", RegexOptions.IgnoreCase);
        private static readonly Regex TexmodValue = new Regex(@"\{\s*texmod\s+""([^""]*)""", RegexOptions.IgnoreCase);

        /// <summary>Absolute paths already packed in this run.</summary>
        [ThreadStatic]
        private static HashSet<string> _claimed;

        /// <summary>Dependencies that were not found already in this run.</summary>
        [ThreadStatic]
        private static HashSet<string> _missingKeys;

        /// <summary>
        /// Convenience overload: no compression, no progress callback and no game directory.
        /// </summary>
        public static ModelPackResult Save(
            string modDir,
            ModelEntry model,
            string outPath,
            string displayName)
        {
            return Save(modDir, model, outPath, displayName, false);
        }

        /// <summary>
        /// Overload without a progress callback or game directory.
        /// </summary>
        public static ModelPackResult Save(
            string modDir,
            ModelEntry model,
            string outPath,
            string displayName,
            bool compress)
        {
            return Save(modDir, model, outPath, displayName, compress, null);
        }

        /// <summary>
        /// Build, then write. onPhase is told about the packing step and then
        /// about the compressing or writing step.
        /// </summary>
        public static ModelPackResult Save(
            string modDir,
            ModelEntry model,
            string outPath,
            string displayName,
            bool compress,
            Action<string, string> onPhase)
        {
            return Save(modDir, model, "", outPath, displayName, compress, onPhase);
        }

        /// <summary>
        /// Order of work: the packing callback fires, Build runs and the names are set, the package
        /// is serialized, the parent folder is created, the second callback fires, and the file is
        /// written. An ArgumentException from Build stops everything before any folder or file is
        /// touched.
        /// </summary>
        public static ModelPackResult Save(
            string modDir,
            ModelEntry model,
            string gameDir,
            string outPath,
            string displayName,
            bool compress,
            Action<string, string> onPhase)
        {
            ModelPackResult report = new ModelPackResult();
            if (onPhase != null)
            {
                // A null model still reaches the callback with an empty name; Build then throws
                // for it.
                onPhase("busy.packing", model == null ? "" : model.Name);
            }

            QuanoliaPackage pkg = Build(modDir, model, gameDir, out report);

            // The display name is the trimmed caller value when one is given and the model name
            // otherwise. PackageName is always the model name.
            string name = string.IsNullOrEmpty(displayName) ? report.ModelName : displayName.Trim();
            pkg.PackageName = report.ModelName;
            pkg.DisplayName = name;

            // Serialization comes before creating the output folder, so a failure here leaves
            // nothing on disk.
            byte[] bytes = pkg.Build();

            ByteUtil.EnsureParentDirectory(outPath);
            if (onPhase != null)
            {
                onPhase(compress ? "busy.compressing" : "busy.writing", report.ModelName);
            }
            // PackageIo.Save returns the path it actually wrote, and the report keeps that path
            // rather than outPath.
            string written = PackageIo.Save(outPath, bytes, compress);

            report.OutputPath = written;
            report.Compressed = compress;
            // Bytes is the length of the serialized package before any compression.
            report.Bytes = bytes.Length;
            return report;
        }

        /// <summary>
        /// Overload that passes an empty game directory to the main Build.
        /// </summary>
        public static QuanoliaPackage Build(string modDir, ModelEntry model, out ModelPackResult report)
        {
            return Build(modDir, model, "", out report);
        }

        public static QuanoliaPackage Build(string modDir, ModelEntry model, string gameDir, out ModelPackResult report)
        {
            report = new ModelPackResult();
            // Rejected before any disk access: no mod directory, no model, or a model without a
            // name.
            if (string.IsNullOrEmpty(modDir) || model == null || string.IsNullOrEmpty(model.Name))
            {
                throw new ArgumentException("model not selected");
            }

            string name = model.Name;
            // resource\entity serves as the fallback base for the model folder and, in
            // BuildTrailer, as the fallback costume root.
            string resRoot = Path.Combine(modDir, "resource\\entity");
            string modelDir = model.Folder;
            // The model's own Folder wins when it exists. Otherwise Relative is resolved under
            // resource\entity; for example, "tank\t34" becomes <mod>\resource\entity\tank\t34.
            if (string.IsNullOrEmpty(modelDir) || !Directory.Exists(modelDir))
            {
                modelDir = Path.Combine(resRoot, model.Relative);
            }

            // The texture folder is named after the model, for example
            // resource\texture\common\model\t34.
            string textureDir = Path.Combine(modDir, "resource\\texture\\common\\model\\" + name);
            string ammoRoot = Path.Combine(modDir, "resource\\entity\\inventory\\-ammo");
            string soundRoot = Path.Combine(modDir, "resource\\sound");
            string sceneRoot = Path.Combine(modDir, "resource\\interface\\scene");

            report.ModelName = name;

            QuanoliaPackage pkg = new QuanoliaPackage();
            // Both run-wide sets are reset here, before LoadPreview and every later ReadFile call,
            // so that claims and miss counts from an earlier Build on this thread do not leak into
            // this one.
            _claimed = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            _missingKeys = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            // The preview section comes first and holds an empty array when no 0.png or 0.jpg
            // exists.
            pkg.Sections.Add(Single(Secrets.S(Secrets.TagJpg), LoadPreview(modelDir, textureDir)));

            List<QuanoliaEntry> guns = new List<QuanoliaEntry>();
            List<QuanoliaEntry> shells = new List<QuanoliaEntry>();
            List<QuanoliaEntry> ammo = new List<QuanoliaEntry>();
            List<QuanoliaEntry> sounds = new List<QuanoliaEntry>();
            List<QuanoliaEntry> reloadSounds = new List<QuanoliaEntry>();
            // ammoDirNames and entityAmmoDirs hold folder names relative to ammoRoot, in the form
            // ResolveAmmoDir returns.
            List<string> ammoDirNames = new List<string>();
            List<string> entityAmmoDirs = new List<string>();
            HashSet<string> seenGuns = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            HashSet<string> seenShells = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            // zybNames and zybData are parallel lists: the same index pairs a resource-pack name
            // with its bytes. ResourcePack relies on this pairing.
            List<string> zybNames = new List<string>();
            List<byte[]> zybData = new List<byte[]>();

            // The .inc block is read first, so its link_sound files are the first entries of the
            // resource pack.
            byte[] incBlock = ReadTankIncBlock(modDir, name, report);
            TraceVehicleSounds(incBlock, modDir, soundRoot, zybNames, zybData, report);

            // A missing or unreadable definition yields "", which gives no weapons and no
            // inventory ammo, but the rest of the package is still built.
            string defText = ReadTextSafe(model.DefPath);
            List<WeaponRef> weapons = ReadWeapons(defText);

            // StuffSource resolves weapon and shell files from the mod and, when given, the game
            // directory. Its GameDir is copied into the report.
            StuffSource stuff = new StuffSource(modDir, gameDir);
            List<string> shellRels = stuff.ShellRels();
            report.StuffGameDir = stuff.GameDir;

            // Inventory ammo tokens only contribute ammo folders and FX through their matching
            // shells; those shells are not added to the shell section here.
            foreach (string token in GenericInventoryAmmo(defText))
            {
                List<string> matched = MatchShells(token, shellRels);
                CollectAmmoOfShells(matched, modDir, stuff, ammoRoot, ammoDirNames, zybNames, zybData, report);
            }

            for (int i = 0; i < weapons.Count; i++)
            {
                WeaponRef wep = weapons[i];
                // Reduces the weapon reference to its last path or space-separated token before
                // the lookup.
                string stuffName = ResolveWeaponName(wep.Name);

                byte[] stuffData; string rel; bool fromMain;
                // An empty resolved name and a failed lookup are treated alike: the miss is
                // counted once per raw weapon name under a "gun|" key, and the weapon is skipped.
                if (stuffName.Length == 0 || !stuff.TryGet(stuffName, out stuffData, out rel, out fromMain))
                {
                    if (IsNewMissing("gun|" + wep.Name))
                    {
                        report.MissingWeapons++;
                    }
                    continue;
                }
                // Guns are deduplicated by entry name. Two weapons that resolve to the same file
                // add one entry, count official stuff once and trace sounds once, but their shells
                // and ammo are still processed for each weapon.
                bool firstGun = seenGuns.Add(StuffEntryName(rel));
                if (firstGun)
                {
                    guns.Add(new QuanoliaEntry(StuffEntryName(rel), stuffData, false));
                }
                // Files from the main source are counted, not claimed. Mod files are claimed so
                // that the later sweep does not pack them a second time.
                if (fromMain)
                {
                    if (firstGun)
                    {
                        report.OfficialStuff++;
                    }
                }
                else
                {
                    Claim(stuff.ModPath(rel));
                }

                // The gun file is decoded as ANSI text for the regex scans below.
                string gunText = ByteUtil.ToAnsi(stuffData);

                // bullet_view values go through ResolveAmmoDir, so near-miss folder names can
                // still resolve; names that do not resolve are dropped silently.
                MatchCollection ammoDirs = BulletViewValue.Matches(gunText);
                for (int d = 0; d < ammoDirs.Count; d++)
                {
                    AddAmmoDir(ammoDirs[d].Groups[1].Value, ammoRoot, ammoDirNames, report);
                }

                // A weapon's own "entity" may name a live ammo tree directly.
                MatchCollection entHits = EntityValue.Matches(gunText);
                for (int e = 0; e < entHits.Count; e++)
                {
                    // Entity values are normalized first; an empty value cannot name a folder.
                    string hit = NormalizeRel(entHits[e].Groups[1].Value);
                    if (hit.Length == 0)
                    {
                        continue;
                    }
                    // Unlike bullet_view, only an exact existing folder under ammoRoot is accepted
                    // here.
                    if (AmmoDirExists(hit, ammoRoot))
                    {
                        AddAmmoDir(hit, ammoRoot, ammoDirNames, report);
                        entityAmmoDirs.Add(ResolveAmmoDir(hit, ammoRoot));
                    }
                }

                // The gun file's own filling takes precedence; the definition's filling for this
                // weapon block is used only when the gun file has none.
                string fill = GunFilling(gunText);
                if (fill.Length == 0)
                {
                    fill = NormalizeFilling(wep.Filling);
                }
                // Matching is a case-insensitive substring test on shell file names, so one token
                // can match several shells; for example, "m19" matches both "w071_us_m19.inc" and
                // "w071_us_m19a1.inc".
                List<string> matched = MatchShells(fill, shellRels);
                for (int m = 0; m < matched.Count; m++)
                {
                    // seenShells deduplicates by relative path across all weapons, so a shared
                    // shell is added and counted once.
                    if (!seenShells.Add(matched[m]))
                    {
                        continue;
                    }
                    byte[] shellData; bool shellMain;
                    // A matched shell that cannot be read is counted as missing once per path
                    // under a "shellio|" key.
                    if (!stuff.TryGetByRel(matched[m], out shellData, out shellMain))
                    {
                        if (IsNewMissing("shellio|" + matched[m]))
                        {
                            report.MissingShells++;
                        }
                        continue;
                    }
                    shells.Add(new QuanoliaEntry(StuffEntryName(matched[m]), shellData, false));
                    if (shellMain)
                    {
                        report.OfficialStuff++;
                    }
                    else
                    {
                        Claim(stuff.ModPath(matched[m]));
                    }
                }
                // A filling that matches no shell file name is counted once per weapon and filling
                // pair. For example, weapon "t34_gun" with filling "he" uses the key
                // "ammo|t34_gun|he".
                if (matched.Count == 0 && fill.Length > 0 && IsNewMissing("ammo|" + wep.Name + "|" + fill))
                {
                    report.MissingShells++;
                }
                // This runs for every matched shell, including shells already seen; AddAmmoDir and
                // AddFx ignore names they already hold.
                CollectAmmoOfShells(matched, modDir, stuff, ammoRoot, ammoDirNames, zybNames, zybData, report);

                // Sounds are traced only the first time a gun file appears, so a shared gun does
                // not add its sound entries twice.
                if (firstGun)
                {
                    TraceSounds(gunText, soundRoot, sounds, false);
                    TraceSounds(gunText, soundRoot, reloadSounds, true);
                }
            }

            // Ammo files are read only after all weapons are processed, when the folder lists are
            // complete.
            for (int n = 0; n < ammoDirNames.Count; n++)
            {
                AddAmmoDirFiles(ammoDirNames[n], ammoRoot, ammo);
            }
            for (int n = 0; n < entityAmmoDirs.Count; n++)
            {
                AddAmmoDirFiles(entityAmmoDirs[n], ammoRoot, ammo);
            }

            // This sweep must follow the typed collection, because it skips what ReadFile and
            // Claim have recorded. Scene, icon and trailer files are read only after it, so the
            // sweep keeps them out through IsOwnModelFile rather than through the claimed set.
            CollectUnclaimed(modDir, name, zybNames, zybData, report);
            pkg.Sections.Add(ResourcePack(zybNames, zybData));
            // These two sections are added with empty data.
            pkg.Sections.Add(Single(Secrets.S(Secrets.TagObj), new byte[0]));
            pkg.Sections.Add(Single(Secrets.S(Secrets.TagObjMtl), new byte[0]));
            // The .inc block is stored as raw bytes, exactly as extracted.
            pkg.Sections.Add(Single(Secrets.S(Secrets.TagTankInc), incBlock));

            // AddList adds nothing for an empty list, so these sections exist only when something
            // was found. Sections added through Single are always present.
            AddList(pkg, Secrets.S(Secrets.TagAmmo), ammo);
            AddList(pkg, Secrets.S(Secrets.TagGun), guns);
            // Sound entry names are switched to forward slashes in place before their sections are
            // built.
            UseSlashNames(sounds);
            UseSlashNames(reloadSounds);
            AddList(pkg, Secrets.S(Secrets.TagSound), sounds);
            AddList(pkg, Secrets.S(Secrets.TagSound2), reloadSounds);
            AddList(pkg, Secrets.S(Secrets.TagShell), shells);

            // Scene entries are named relative to the model's own folder, because stripModel is
            // false.
            AddList(pkg, Secrets.S(Secrets.TagStructure), ScanSceneDir(Path.Combine(sceneRoot, "structure\\" + name), name, false));
            AddList(pkg, Secrets.S(Secrets.TagVehicleView), ScanSceneDir(Path.Combine(sceneRoot, "vehicle_view\\" + name), name, false));
            // The recursive vehicle_view scan above also reaches these files, where they are named
            // with a damage\ prefix.
            AddList(pkg, Secrets.S(Secrets.TagVvDamage), ScanSceneDir(Path.Combine(sceneRoot, "vehicle_view\\" + name + "\\damage"), name, false));

            // Icon entries are named by the part after "<Name>_", for example "t34_main.tga"
            // becomes "main".
            List<QuanoliaEntry> icons = ScanIcons(Path.Combine(sceneRoot, "unit_icon"), name);
            AddList(pkg, Secrets.S(Secrets.TagUnitIcon), icons);

            List<QuanoliaEntry> icons2 = ScanIcons(Path.Combine(sceneRoot, "unit_icon2"), name);
            if (icons2.Count == 0)
            {
                // Without secondary icons, reuse the main icon names with empty
                // data and give the last entry the section's type marker.
                for (int i = 0; i < icons.Count; i++)
                {
                    icons2.Add(new QuanoliaEntry(icons[i].Name, new byte[0], false));
                }
                if (icons2.Count > 0)
                {
                    // The marker comes from the layout info of the secondary icon tag; an empty
                    // marker leaves the placeholder data empty.
                    string marker = QuanoliaLayout.Info(Secrets.S(Secrets.TagUnitIcon2)).TypePrefix;
                    if (marker.Length > 0)
                    {
                        QuanoliaEntry last = icons2[icons2.Count - 1];
                        icons2[icons2.Count - 1] = new QuanoliaEntry(
                            last.Name, ByteUtil.Concat(last.Data, ByteUtil.FromAnsi(marker)), false);
                    }
                }
            }
            AddList(pkg, Secrets.S(Secrets.TagUnitIcon2), icons2);
            AddList(pkg, Secrets.S(Secrets.TagUnitIconSmall), ScanIcons(Path.Combine(sceneRoot, "unit_icon_small"), name));

            // A fixed section with the text "off" under PackageBuilder.WotTag and kind Unknown.
            pkg.Sections.Add(new QuanoliaSection(PackageBuilder.WotTag, ByteUtil.FromAnsi("off"), QuanoliaSectionKind.Unknown));

            pkg.Sections.Add(Single(Secrets.S(Secrets.TagWots), new byte[0]));

            // The trailer is built last; it reads the model folder, its costume folders and the
            // texture folder.
            pkg.SetTrailerEntries(BuildTrailer(modelDir, resRoot, model, textureDir, report));

            // The StuffSource is released once no further lookups are needed.
            stuff.Dispose();

            // Counts are taken after AddList, which replaces the last entry of a list but never
            // changes the list's length.
            report.Guns = guns.Count;
            report.Shells = shells.Count;
            report.AmmoFiles = ammo.Count;
            report.Sounds = sounds.Count;
            report.ReloadSounds = reloadSounds.Count;
            // ZybFiles covers link_sound files, shell FX and swept files alike.
            report.ZybFiles = zybNames.Count;
            report.TrailerFiles = pkg.TrailerEntries.Count;

            // When the package header still decodes to empty text, both names fall back to the
            // model name.
            if (ByteUtil.ToAnsi(pkg.HeaderRaw).Length == 0)
            {
                pkg.PackageName = report.ModelName;
                pkg.DisplayName = report.ModelName;
            }

            return pkg;
        }

        #region Shells and weapons

        /// <summary>
        /// Weapons are read only from the "{Weaponry" block when one exists, and from the whole
        /// definition otherwise. Blocks come back in file order, duplicates included.
        /// </summary>
        private static List<WeaponRef> ReadWeapons(string defText)
        {
            List<WeaponRef> list = new List<WeaponRef>();
            if (string.IsNullOrEmpty(defText))
            {
                return list;
            }

            int weaponryAt = defText.IndexOf("{Weaponry", StringComparison.OrdinalIgnoreCase);
            // BlockEnd counts braces from the "{Weaponry" position; an unbalanced block runs to
            // the end of the text.
            int end = weaponryAt < 0 ? defText.Length : BlockEnd(defText, weaponryAt);
            string weaponry = weaponryAt < 0 ? defText : defText.Substring(weaponryAt, end - weaponryAt);

            MatchCollection blocks = WeaponBlock.Matches(weaponry);
            for (int i = 0; i < blocks.Count; i++)
            {
                WeaponRef wr = new WeaponRef();
                wr.Name = blocks[i].Groups[1].Value.Trim();

                // The filling is searched in group 2 first and then in the whole match; when
                // neither has one, Filling stays empty.
                Match m = FillingValue.Match(blocks[i].Groups[2].Value);
                if (!m.Success)
                {
                    m = FillingValue.Match(blocks[i].Value);
                }
                if (m.Success)
                {
                    wr.Filling = m.Groups[1].Value;
                }

                list.Add(wr);
            }
            return list;
        }

        /// <summary>
        /// Strips a leading "weapon " or "gun ", then keeps what follows the last slash, then what
        /// follows the last space. For example, "weapon guns\t34 f34" becomes "guns\t34 f34", then
        /// "t34 f34", then "f34". Null or blank input gives "".
        /// </summary>
        private static string ResolveWeaponName(string raw)
        {
            string name = (raw ?? "").Trim();
            if (name.Length == 0)
            {
                return "";
            }
            if (name.StartsWith("weapon ", StringComparison.OrdinalIgnoreCase))
            {
                name = name.Substring(7).Trim();
            }
            else if (name.StartsWith("gun ", StringComparison.OrdinalIgnoreCase))
            {
                name = name.Substring(4).Trim();
            }
            int slash = name.LastIndexOfAny(new char[] { '\\', '/' });
            if (slash >= 0)
            {
                name = name.Substring(slash + 1);
            }
            int space = name.LastIndexOf(' ');
            if (space >= 0)
            {
                name = name.Substring(space + 1);
            }
            return name.Trim();
        }

        /// <summary>
        /// Uses only the first filling in the gun text, normalized the same way as the definition's
        /// filling.
        /// </summary>
        private static string GunFilling(string gunText)
        {
            Match m = FillingValue.Match(gunText);
            if (!m.Success)
            {
                return "";
            }
            return NormalizeFilling(m.Groups[1].Value);
        }

        /// <summary>
        /// Stuff entries are stored with backslash separators; the same form is used as the key in
        /// seenGuns.
        /// </summary>
        private static string StuffEntryName(string rel)
        {
            return (rel ?? "").Replace('/', '\\');
        }

        /// <summary>
        /// A leading "ammo " is removed first; for example, "ammo w071_us_m19 25" ends as
        /// "w071_us_m19". A space at index 0 is not possible after Trim, hence the test space &gt;
        /// 0.
        /// </summary>
        private static string NormalizeFilling(string value)
        {
            string filling = (value ?? "").Trim();
            if (filling.StartsWith("ammo ", StringComparison.OrdinalIgnoreCase))
            {
                filling = filling.Substring(5).Trim();
            }
            // Drop a trailing shell count: "w071_us_m19 25" -> "w071_us_m19".
            int space = filling.IndexOf(' ');
            if (space > 0)
            {
                filling = filling.Substring(0, space);
            }
            return filling;
        }

        /// <summary>Single-token ammo names from "ammo ..." inventory items in the definition.</summary>
        private static List<string> GenericInventoryAmmo(string defText)
        {
            // Accepts only items whose value is "ammo" followed by exactly one token. For example,
            // "ammo he" yields "he", while "ammo he 40" is skipped because of the count. The
            // duplicate check is case-sensitive.
            List<string> list = new List<string>();
            if (string.IsNullOrEmpty(defText))
            {
                return list;
            }
            MatchCollection hits = InventoryItem.Matches(defText);
            for (int i = 0; i < hits.Count; i++)
            {
                string value = (hits[i].Groups[1].Value ?? "").Trim();
                if (!value.StartsWith("ammo ", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                string token = value.Substring(5).Trim();
                if (token.Length > 0 && token.IndexOf(' ') < 0 && !list.Contains(token))
                {
                    list.Add(token);
                }
            }
            return list;
        }

        /// <summary>Shell .inc paths whose file name contains the ammo token.</summary>
        private static List<string> MatchShells(string token, List<string> shellRels)
        {
            // Only the file name is tested, not the folders above it, and matches keep the order
            // of shellRels. An empty token matches nothing.
            List<string> matched = new List<string>();
            if (string.IsNullOrEmpty(token))
            {
                return matched;
            }
            for (int i = 0; i < shellRels.Count; i++)
            {
                string fileName = Path.GetFileName(shellRels[i]);
                if (fileName.IndexOf(token, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    matched.Add(shellRels[i]);
                }
            }
            return matched;
        }

        /// <summary>Turn shell entries into packed ammo: their entity ammo folders
        /// and the FX files their views name.</summary>
        private static void CollectAmmoOfShells(
            List<string> matchedRels,
            string modDir,
            StuffSource stuff,
            string ammoRoot,
            List<string> ammoDirs,
            List<string> zybNames,
            List<byte[]> zybData,
            ModelPackResult report)
        {
            // Shells that cannot be read are skipped here without being counted. The shell loop in
            // Build does its own counting.
            for (int i = 0; i < matchedRels.Count; i++)
            {
                byte[] data; bool fromMain;
                if (!stuff.TryGetByRel(matchedRels[i], out data, out fromMain) || data == null)
                {
                    continue;
                }
                string ini = ByteUtil.ToAnsi(data);

                // Each entity value names an ammo folder, which is resolved with variants through
                // AddAmmoDir.
                MatchCollection ents = EntityValue.Matches(ini);
                for (int e = 0; e < ents.Count; e++)
                {
                    AddAmmoDir(ents[e].Groups[1].Value, ammoRoot, ammoDirs, report);
                }

                // Each view value may name FX files; AddFx keeps only rooted "/..." references.
                MatchCollection refs = ViewValue.Matches(ini);
                for (int v = 0; v < refs.Count; v++)
                {
                    AddFx(refs[v].Groups[1].Value, modDir, zybNames, zybData);
                }
            }
        }

        #endregion

        #region FX helpers

        /// <summary>
        /// Exact existence check under ammoRoot, without the name variants that ResolveAmmoDir
        /// tries.
        /// </summary>
        private static bool AmmoDirExists(string rel, string ammoRoot)
        {
            string clean = NormalizeRel(rel);
            if (clean.Length == 0)
            {
                return false;
            }
            return Directory.Exists(Path.Combine(ammoRoot, clean));
        }

        /// <summary>
        /// Returns whether the entity resolved to a folder. The resolved name is stored once; the
        /// duplicate check is case-sensitive.
        /// </summary>
        private static bool AddAmmoDir(string entity, string ammoRoot, List<string> ammoDirs, ModelPackResult report)
        {
            string actual = ResolveAmmoDir(entity, ammoRoot);
            if (actual.Length == 0)
            {
                return false;
            }
            if (!ammoDirs.Contains(actual))
            {
                ammoDirs.Add(actual);
            }
            return true;
        }

        /// <summary>
        /// Tries the normalized name as is, then a fixed list of variants, and returns the first
        /// one that exists under ammoRoot, or "" when none does.
        /// </summary>
        private static string ResolveAmmoDir(string entity, string ammoRoot)
        {
            string rel = NormalizeRel(entity);
            if (rel.Length == 0 || string.IsNullOrEmpty(ammoRoot))
            {
                return "";
            }

            try
            {
                // An exception from the exact check, for example on illegal path characters, ends
                // the search with no result.
                if (Directory.Exists(Path.Combine(ammoRoot, rel)))
                {
                    return rel;
                }
            }
            catch
            {
                return "";
            }

            // Worked example: entity "ammo he shell" becomes "ammo_he_shell". The candidates are
            // then "ammo_he_shell_ammo", "ammo_he_shell_AMMO", "he_shell", "he_shell_ammo", then
            // "ammo_he_ammo", "ammo_he", "ammo_ammo" and "ammo".
            string spaceToUnderscore = rel.Replace(' ', '_');
            List<string> candidates = new List<string>();
            candidates.Add(spaceToUnderscore + "_ammo");
            candidates.Add(spaceToUnderscore + "_AMMO");

            // The installed folder name may differ from the referenced path by an
            // "ammo_" prefix or by trailing tokens; try those variants in turn.
            if (spaceToUnderscore.StartsWith("ammo_", StringComparison.OrdinalIgnoreCase))
            {
                string afterAmmo = spaceToUnderscore.Substring("ammo_".Length);
                candidates.Add(afterAmmo);
                candidates.Add(afterAmmo + "_ammo");
            }

            string[] parts = spaceToUnderscore.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
            // At most two trailing tokens are dropped, and at least one token always remains, so a
            // single-token name adds no stems.
            for (int i = 1; i <= 2 && parts.Length - i >= 1; i++)
            {
                string stem = string.Join("_", parts, 0, parts.Length - i);
                candidates.Add(stem + "_ammo");
                candidates.Add(stem);
            }

            for (int i = 0; i < candidates.Count; i++)
            {
                string candidate = candidates[i];
                if (candidate.Length == 0)
                {
                    continue;
                }
                try
                {
                    if (Directory.Exists(Path.Combine(ammoRoot, candidate)))
                    {
                        return candidate;
                    }
                }
                catch
                {
                    // Impossible paths are skipped; the remaining candidates are still tried.
                }
            }
            return "";
        }

        /// <summary>
        /// Everything left under resource that no zone claimed and that belongs
        /// neither to the scaffold, this model nor any other model.
        /// </summary>
        private static void CollectUnclaimed(string modDir, string model, List<string> names, List<byte[]> data, ModelPackResult report)
        {
            string resRoot = Path.Combine(modDir.TrimEnd('\\'), "resource");
            if (!Directory.Exists(resRoot))
            {
                return;
            }
            string[] files;
            try
            {
                files = Directory.GetFiles(resRoot, "*", SearchOption.AllDirectories);
            }
            catch
            {
                return;
            }

            // Two guards are used. The first uses prefixes from the model list; the second uses
            // names found by scanning entity folders for <Name>.def files.
            List<string> foreignPrefixes = ForeignModelPrefixes(modDir, model);
            List<string> otherModelNames = OtherModelNames(resRoot, model);
            int swept = 0;
            for (int i = 0; i < files.Length; i++)
            {
                string full = files[i];
                if (IsClaimed(full))
                {
                    continue;
                }
                string rel = RelativeTo(resRoot, full);
                // An empty relative path would be the root itself; scaffold files are never
                // packed.
                if (rel.Length == 0 || IsScaffoldFile(rel))
                {
                    continue;
                }
                // Never sweep another installed model's tree.
                if (IsForeignModelFile(rel, foreignPrefixes))
                {
                    continue;
                }
                // The model's own files travel in their typed zones, not in the sweep.
                if (IsOwnModelFile(rel, model))
                {
                    continue;
                }
                bool otherModelTree = false;
                for (int oi = 0; oi < otherModelNames.Count; oi++)
                {
                    if (IsOwnModelFile(rel, otherModelNames[oi]))
                    {
                        otherModelTree = true;
                        break;
                    }
                }
                if (otherModelTree)
                {
                    continue;
                }
                names.Add(rel);
                data.Add(ReadFile(full));
                swept++;
            }
            // The report is updated only when the sweep added something.
            if (swept > 0)
            {
                report.ZybFiles = names.Count;
            }
        }

        /// <summary>
        /// Relative paths of scaffold files (entity set, tank_quanolia.inc, localisation,
        /// unit registry) that are never packed.
        /// </summary>
        private static bool IsScaffoldFile(string rel)
        {
            // Compares backslash forms case-insensitively. The whole localization tree is
            // excluded, as well as three fixed files under set.
            string r = rel.Replace('/', '\\');

            if (r.Equals("set\\interaction_entity\\entity.set", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            if (r.Equals("set\\interaction_entity\\" + Secrets.S(Secrets.IncFileName), StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            if (r.StartsWith("localization\\", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            if (r.Equals("set\\registry\\unit.reg", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            return false;
        }

        /// <summary>Path prefixes every OTHER installed model owns on disk. A file under
        /// one of these is someone else's model and never this pack's business.</summary>
        private static List<string> ForeignModelPrefixes(string modDir, string model)
        {
            List<string> prefixes = new List<string>();

            List<ModelEntry> models;
            try
            {
                // When the model list cannot be read, no prefix guard applies and only the other
                // checks remain.
                models = ModelTools.ListModels(modDir);
            }
            catch
            {
                return prefixes;
            }

            for (int i = 0; i < models.Count; i++)
            {
                ModelEntry m = models[i];
                if (m == null || string.Equals(m.Name, model, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                string name = m.Name ?? "";
                string rel = (m.Relative ?? "").TrimEnd('\\');

                if (rel.Length > 0)
                {
                    prefixes.Add("entity\\" + rel + "\\");
                    // Costume roots live next to the vehicle: <parent>\x\<Name>_x and _xx.
                    int slash = rel.LastIndexOf('\\');
                    // With no backslash in Relative, the parent is Relative itself; for example,
                    // "t34" gives "entity\t34\x\t34_x\".
                    string parent = slash > 0 ? rel.Substring(0, slash) : rel;
                    prefixes.Add("entity\\" + parent + "\\x\\" + name + "_x\\");
                    prefixes.Add("entity\\" + parent + "\\x\\" + name + "_xx\\");
                }
                if (name.Length > 0)
                {
                    prefixes.Add("texture\\common\\model\\" + name + "\\");
                    prefixes.Add("interface\\scene\\structure\\" + name + "\\");
                    prefixes.Add("interface\\scene\\vehicle_view\\" + name + "\\");
                    prefixes.Add("interface\\scene\\unit_icon\\" + name + "_");
                    prefixes.Add("interface\\scene\\unit_icon2\\" + name + "_");
                    prefixes.Add("interface\\scene\\unit_icon_small\\" + name + "_");
                }
            }
            return prefixes;
        }

        /// <summary>Names of every other model found under resource/entity: folders that
        /// hold a &lt;Name&gt;.def and do not sit under an inventory, ammo or FX container.</summary>
        private static List<string> OtherModelNames(string resRoot, string model)
        {
            // Only folders named <Name> that contain <Name>.def count, excluding this model. "x"
            // and "inventory" folders, anything under entity\inventory, and anything under an
            // ammo, inventory, fx or particle container are also excluded. Names are collected
            // once each, ignoring case.
            List<string> names = new List<string>();
            string entityRoot = Path.Combine(resRoot, "entity");
            if (!Directory.Exists(entityRoot))
            {
                return names;
            }
            try
            {
                // An exception anywhere in the scan keeps the names found so far.
                foreach (string dir in Directory.GetDirectories(entityRoot, "*", SearchOption.AllDirectories))
                {
                    string name = new DirectoryInfo(dir).Name;
                    if (name.Length == 0 || name.Equals("x", StringComparison.OrdinalIgnoreCase)
                        || name.Equals("inventory", StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }
                    string full = Path.GetFullPath(dir).Replace('/', '\\');
                    if (full.IndexOf("\\entity\\inventory\\", StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        continue;
                    }
                    string parentName = new DirectoryInfo(dir).Parent == null ? "" : new DirectoryInfo(dir).Parent.Name;
                    if (parentName.Equals("-ammo", StringComparison.OrdinalIgnoreCase)
                        || parentName.Equals("ammo", StringComparison.OrdinalIgnoreCase)
                        || parentName.Equals("inventory", StringComparison.OrdinalIgnoreCase)
                        || parentName.Equals("fx", StringComparison.OrdinalIgnoreCase)
                        || parentName.Equals("particle", StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }
                    // Descendant trees under an inventory/fx container are not vehicle
                    // models even when they contain .def files.
                    if (UnderInventoryChain(dir, entityRoot))
                    {
                        continue;
                    }
                    if (string.Equals(name, model, StringComparison.OrdinalIgnoreCase)
                        || !File.Exists(Path.Combine(dir, name + ".def")))
                    {
                        continue;
                    }
                    bool dup = false;
                    for (int ni = 0; ni < names.Count; ni++)
                    {
                        if (string.Equals(names[ni], name, StringComparison.OrdinalIgnoreCase))
                        {
                            dup = true;
                            break;
                        }
                    }
                    if (!dup)
                    {
                        names.Add(name);
                    }
                }
            }
            catch
            {
                // Resource layout varies by mod; a missing scan only loses the extra guard.
            }
            return names;
        }

        /// <summary>True for trees that sit under an inventory, ammo, fx or particle
        /// container below the entity root.</summary>
        private static bool UnderInventoryChain(string dir, string entityRoot)
        {
            // Walks from dir itself up through its parents and stops at the entity root. A
            // container name at any level, including dir itself, returns true.
            DirectoryInfo di;
            try
            {
                di = new DirectoryInfo(dir);
            }
            catch
            {
                return false;
            }

            // The root is normalized like cur below, so the stop test compares matching forms.
            string rootFull = Path.GetFullPath(entityRoot).TrimEnd('\\').Replace('/', '\\');
            while (di != null)
            {
                string cur;
                try
                {
                    cur = di.FullName.Replace('/', '\\').TrimEnd('\\');
                }
                catch
                {
                    break;
                }
                if (string.Equals(cur, rootFull, StringComparison.OrdinalIgnoreCase))
                {
                    break;
                }
                string nm = di.Name;
                if (nm.Equals("-ammo", StringComparison.OrdinalIgnoreCase)
                    || nm.Equals("ammo", StringComparison.OrdinalIgnoreCase)
                    || nm.Equals("-AMMO", StringComparison.OrdinalIgnoreCase)
                    || nm.Equals("inventory", StringComparison.OrdinalIgnoreCase)
                    || nm.Equals("fx", StringComparison.OrdinalIgnoreCase)
                    || nm.Equals("particle", StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
                di = di.Parent;
            }
            return false;
        }

        /// <summary>True when rel belongs to the given model: entity/.../&lt;Name&gt;,
        /// entity/.../x/&lt;Name&gt;_x(x), its texture folder, its structure and
        /// vehicle-view files and its .tga icons.</summary>
        private static bool IsOwnModelFile(string rel, string model)
        {
            // The model name must be a folder segment between "entity" and the file name. A
            // costume folder "<Name>_x" or "<Name>_xx" directly under an "x" folder also counts.
            // For example, "entity\tank\t34\t34.def" and "entity\tank\x\t34_x\a.dds" both match
            // "t34".
            if (string.IsNullOrEmpty(model))
            {
                return false;
            }
            string[] parts = (rel ?? "").Replace('/', '\\').Split(
                new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length < 2)
            {
                return false;
            }

            string lc = "interface\\scene\\";
            if (parts.Length >= 3 && parts[0].Equals("entity", StringComparison.OrdinalIgnoreCase))
            {
                string name = model.ToLowerInvariant();
                // The loop stops before the last part, so a file merely named like the model does
                // not match.
                for (int i = 1; i <= parts.Length - 2; i++)
                {
                    if (parts[i].Equals(name, StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                    if (parts[i].Equals("x", StringComparison.OrdinalIgnoreCase)
                        && i + 1 <= parts.Length - 2)
                    {
                        string costume = parts[i + 1];
                        if (costume.Equals(name + "_x", StringComparison.OrdinalIgnoreCase)
                            || costume.Equals(name + "_xx", StringComparison.OrdinalIgnoreCase))
                        {
                            return true;
                        }
                    }
                }
            }

            // Beyond the entity tree, the model's texture folder, its structure and vehicle_view
            // folders, and flat vehicle_view files containing "\<Name>_" also count as its own.
            string restAll = string.Join("\\", parts, 0, parts.Length);
            if (restAll.StartsWith("texture\\common\\model\\" + model + "\\", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            if (restAll.StartsWith(lc + "structure\\" + model + "\\", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            if (restAll.StartsWith(lc + "vehicle_view\\" + model + "\\", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            // Flat view files are named vehicle_view\...\<Model>_*.
            if (restAll.StartsWith(lc + "vehicle_view\\", StringComparison.OrdinalIgnoreCase)
                && restAll.IndexOf("\\" + model + "_", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return true;
            }

            // Icons named <Model>_* count as the model's own only when they are .tga files.
            for (int i = 0; i < 3; i++)
            {
                string icons = i == 1 ? "unit_icon2" : (i == 0 ? "unit_icon" : "unit_icon_small");
                string pre = lc + icons + "\\" + model + "_";
                if (restAll.StartsWith(pre, StringComparison.OrdinalIgnoreCase))
                {
                    string ext = Path.GetExtension(restAll).ToLowerInvariant();
                    if (ext == ".tga")
                    {
                        return true;
                    }
                    return false;
                }
            }

            return false;
        }

        private static bool IsForeignModelFile(string rel, List<string> prefixes)
        {
            // Plain case-insensitive prefix test against the list from ForeignModelPrefixes.
            string path = rel.Replace('/', '\\');
            for (int i = 0; i < prefixes.Count; i++)
            {
                if (path.StartsWith(prefixes[i], StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        private static void AddAmmoDirFiles(string rel, string ammoRoot, List<QuanoliaEntry> ammo)
        {
            // Entries are named relative to ammoRoot, so the ammo folder name is part of the name;
            // for example, "he_shell\model.ebm". Identical file names in different ammo folders
            // therefore stay distinct.
            string clean = NormalizeRel(rel);
            string dir = Path.Combine(ammoRoot, clean);
            if (clean.Length == 0 || !Directory.Exists(dir))
            {
                return;
            }
            string[] files;
            try
            {
                files = Directory.GetFiles(dir, "*", SearchOption.AllDirectories);
            }
            catch
            {
                return;
            }
            // Files are sorted case-insensitively so that entry order does not depend on the file
            // system's enumeration order.
            Array.Sort(files, StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < files.Length; i++)
            {
                ammo.Add(new QuanoliaEntry(RelativeTo(ammoRoot, files[i]), ReadFile(files[i]), false));
            }
        }

        private static string NormalizeRel(string value)
        {
            // Trims spaces, converts separators and removes outer backslashes; for example, "
            // /fx/smoke/ " becomes "fx\smoke". Null gives "".
            return (value ?? "").Trim().Replace('/', '\\').Trim('\\');
        }

        /// <summary>
        /// Add the .ebm and .tga files a rooted view reference ("/...") names.
        /// </summary>
        private static void AddFx(string view, string modDir, List<string> names, List<byte[]> data)
        {
            // Only rooted references starting with "/" are followed. The path is tried with .ebm
            // and .tga under resource; for example, "/fx/trail" looks for resource\fx\trail.ebm
            // and resource\fx\trail.tga.
            string src = (view ?? "").Trim();
            if (src.Length == 0 || src[0] != '/')
            {
                return;
            }
            string stem = src.TrimStart('/').Replace('/', '\\');
            string rel = stem.Trim('\\');

            string[] exts = new string[] { ".ebm", ".tga" };
            for (int e = 0; e < exts.Length; e++)
            {
                string name = rel + exts[e];
                // A name already in the resource pack is skipped; files that do not exist are
                // skipped without being counted.
                if (ContainsName(names, name))
                {
                    continue;
                }
                string src2 = Path.Combine(modDir, "resource\\" + name);
                if (!File.Exists(src2))
                {
                    continue;
                }
                names.Add(name);
                data.Add(ReadFile(src2));
            }
        }

        private static void TraceSounds(string gunText, string soundRoot, List<QuanoliaEntry> list, bool reload)
        {
            // Only the first fireSound or reloadSound in the gun text is used, looked up under
            // sound\weapon\shot or sound\weapon\reload.
            Regex rx = reload ? ReloadSound : FireSound;
            Match m = rx.Match(gunText);
            if (!m.Success)
            {
                return;
            }
            string value = m.Groups[1].Value.Trim();
            if (value.Length == 0)
            {
                return;
            }

            string sub = reload ? "weapon\\reload\\" : "weapon\\shot\\";
            string stem = Path.Combine(soundRoot, sub + value.Replace('/', '\\').Trim('\\'));

            // A value ending in "/" names a folder, so only its top-level .wav files are added.
            if (value.EndsWith("/", StringComparison.Ordinal))
            {
                AddSoundDir(stem, value, list);
                return;
            }

            // Otherwise both <stem>.wav and a folder named <stem> may be added. Entry names carry
            // no ".wav"; for example, "mg/dt" packs weapon\shot\mg\dt.wav as "mg\dt", spelled as
            // on disk.
            string wav = stem + ".wav";
            if (File.Exists(wav))
            {
                string path = RealCaseValue(value, Path.GetDirectoryName(wav), Path.GetFileName(wav));
                list.Add(new QuanoliaEntry(path, ReadFile(wav), false));
            }
            if (Directory.Exists(stem))
            {
                AddSoundDir(stem, value + "\\", list);
            }
        }

        private static string RealCaseValue(string value, string parentDir, string fileName)
        {
            // Keeps the folder part of value with backslashes and takes the leaf from the file on
            // disk. For example, value "mg/DT" with "dt.wav" on disk gives "mg\dt". When no file
            // matches or an exception occurs, value is returned unchanged.
            try
            {
                if (!string.IsNullOrEmpty(parentDir) && Directory.Exists(parentDir))
                {
                    string[] files = Directory.GetFiles(parentDir);
                    for (int i = 0; i < files.Length; i++)
                    {
                        string candidate = Path.GetFileName(files[i]);
                        if (string.Equals(candidate, fileName, StringComparison.OrdinalIgnoreCase))
                        {
                            string path = (value ?? "").Replace('/', '\\');
                            int slash = path.LastIndexOf('\\');
                            string leaf = Path.GetFileNameWithoutExtension(candidate);
                            return slash < 0 ? leaf : path.Substring(0, slash + 1) + leaf;
                        }
                    }
                }
            }
            catch
            {
            }
            return value;
        }

        private static void UseSlashNames(List<QuanoliaEntry> list)
        {
            // Changes entry names in place; entries without a backslash are left as they are.
            for (int i = 0; i < list.Count; i++)
            {
                QuanoliaEntry e = list[i];
                if (e != null && !string.IsNullOrEmpty(e.Name) && e.Name.IndexOf('\\') >= 0)
                {
                    e.Name = e.Name.Replace('\\', '/');
                }
            }
        }

        private static void AddSoundDir(string dir, string prefix, List<QuanoliaEntry> list)
        {
            // Only .wav files directly in dir are added, in enumeration order. Each is named
            // prefix plus its name without extension.
            if (!Directory.Exists(dir))
            {
                return;
            }
            string[] wavs;
            try
            {
                wavs = Directory.GetFiles(dir, "*.wav");
            }
            catch
            {
                return;
            }
            for (int i = 0; i < wavs.Length; i++)
            {
                string name = prefix + Path.GetFileNameWithoutExtension(wavs[i]);
                list.Add(new QuanoliaEntry(name, ReadFile(wavs[i]), false));
            }
        }

        /// <summary>Sounds the tank .inc block names under link_sound.</summary>
        private static void TraceVehicleSounds(
            byte[] incBlock,
            string modDir,
            string soundRoot,
            List<string> names,
            List<byte[]> data,
            ModelPackResult report)
        {
            // Each link_sound path becomes "sound\<path>.wav" in the resource pack. Names already
            // present and files missing under the sound folder are skipped without being counted.
            if (incBlock == null || incBlock.Length == 0)
            {
                return;
            }
            string ini = ByteUtil.ToAnsi(incBlock);
            MatchCollection hits = LinkSound.Matches(ini);
            for (int i = 0; i < hits.Count; i++)
            {
                string value = hits[i].Groups[1].Value.Trim();
                string rel = value.Replace('/', '\\').Trim('\\');
                if (rel.Length == 0)
                {
                    continue;
                }
                string zybName = "sound\\" + rel + ".wav";
                if (ContainsName(names, zybName))
                {
                    continue;
                }
                string src = Path.Combine(soundRoot, rel + ".wav");
                if (!File.Exists(src))
                {
                    continue;
                }
                names.Add(zybName);
                data.Add(ReadFile(src));
            }
        }

        #endregion

        #region Trailer: model body + costumes + texture

        /// <summary>
        /// Build the file trailer: the model folder, its _x costume folder, and its
        /// _xx costume folder together with the body_x textures, each zone sorted by name.
        /// </summary>
        private static List<QuanoliaEntry> BuildTrailer(
            string modelDir,
            string entityRoot,
            ModelEntry model,
            string textureDir,
            ModelPackResult report)
        {
            // body_x textures go into the _xx zone. Zones are concatenated in the order model, _x,
            // _xx, each sorted after the .mtl rewrite.
            List<QuanoliaEntry> zoneModel = new List<QuanoliaEntry>();
            List<QuanoliaEntry> zoneX = new List<QuanoliaEntry>();
            List<QuanoliaEntry> zoneXX = new List<QuanoliaEntry>();

            AddDirFiles(modelDir, "", QuanoliaLayout.TrailerTagModel, zoneModel);

            // Costume folders sit under x\ beside the model folder.
            string costumeRoot = entityRoot;
            try
            {
                if (!string.IsNullOrEmpty(modelDir))
                {
                    string parent = Path.GetDirectoryName(modelDir.TrimEnd('\\'));
                    if (!string.IsNullOrEmpty(parent))
                    {
                        costumeRoot = parent;
                    }
                }
            }
            catch
            {
                // An unusable model path keeps the entity root.
            }
            AddDirFiles(Path.Combine(costumeRoot, "x\\" + model.Name + "_x"), "", QuanoliaLayout.TrailerTagModelX, zoneX);
            AddDirFiles(Path.Combine(costumeRoot, "x\\" + model.Name + "_xx"), "", QuanoliaLayout.TrailerTagModelXX, zoneXX);

            AddTextures(textureDir, model.Name, zoneModel, zoneXX);

            // RestoreMtlZone compares mtl texture names against the packed textures.
            HashSet<string> packedTextures = TextureStems(zoneModel, zoneXX);
            RestoreMtlZone(zoneModel, model.Name, packedTextures);
            RestoreMtlZone(zoneX, model.Name, packedTextures);
            RestoreMtlZone(zoneXX, model.Name, packedTextures);

            zoneModel.Sort(ByName);
            zoneX.Sort(ByName);
            zoneXX.Sort(ByName);

            List<QuanoliaEntry> trailer = new List<QuanoliaEntry>();
            trailer.AddRange(zoneModel);
            trailer.AddRange(zoneX);
            trailer.AddRange(zoneXX);
            return trailer;
        }

        /// <summary>
        /// Case-insensitive ordinal comparison of entry names, used for sorting the trailer zones.
        /// </summary>
        private static int ByName(QuanoliaEntry a, QuanoliaEntry b)
        {
            return string.Compare(a.Name, b.Name, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Add every file under dir with its name relative to dir (plus an optional
        /// prefix), tagged with the given marker.
        /// </summary>
        private static void AddDirFiles(string dir, string prefix, string marker, List<QuanoliaEntry> zone)
        {
            // Files are added in enumeration order and sorted later by BuildTrailer. Every call
            // shown passes an empty prefix.
            if (string.IsNullOrEmpty(dir) || !Directory.Exists(dir))
            {
                return;
            }
            string[] files;
            try
            {
                files = Directory.GetFiles(dir, "*", SearchOption.AllDirectories);
            }
            catch
            {
                return;
            }
            for (int i = 0; i < files.Length; i++)
            {
                string rel = RelativeTo(dir, files[i]);
                QuanoliaEntry entry = new QuanoliaEntry(prefix + rel, ReadFile(files[i]), false);
                entry.Marker = marker;
                zone.Add(entry);
            }
        }

        /// <summary>
        /// Rewrite the zone's .mtl files against the set of packed texture names.
        /// </summary>
        private static void RestoreMtlZone(List<QuanoliaEntry> zone, string modelName, HashSet<string> packedTextures)
        {
            // Only non-empty .mtl entries are passed to PackageInstaller.RestoreMtl. The data is
            // replaced only when it returns a different array.
            for (int i = 0; i < zone.Count; i++)
            {
                QuanoliaEntry entry = zone[i];
                if (entry == null || entry.Data == null || entry.Data.Length == 0)
                {
                    continue;
                }
                if (!entry.Name.EndsWith(".mtl", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                byte[] restored = PackageInstaller.RestoreMtl(entry.Data, modelName, packedTextures);
                if (!ReferenceEquals(restored, entry.Data))
                {
                    entry.Data = restored;
                }
            }
        }

        private static void AddTextures(
            string textureDir,
            string modelName,
            List<QuanoliaEntry> zoneModel,
            List<QuanoliaEntry> bodyXZone)
        {
            // Only top-level files are used and 0.png is skipped. A leading "<Name>_" is removed;
            // for example, "t34_body_x.dds" becomes "body_x.dds" and goes to the _xx zone, while
            // "t34_track.dds" becomes "track.dds" in the model zone.
            if (string.IsNullOrEmpty(textureDir) || !Directory.Exists(textureDir))
            {
                return;
            }

            // Top-level files only; the preview image is skipped.
            string[] files;
            try
            {
                files = Directory.GetFiles(textureDir, "*", SearchOption.TopDirectoryOnly);
            }
            catch
            {
                return;
            }

            string prefix = modelName + "_";
            for (int i = 0; i < files.Length; i++)
            {
                string fileName = Path.GetFileName(files[i]);
                if (string.Equals(fileName, "0.png", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                string name = fileName;
                if (name.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                {
                    name = name.Substring(prefix.Length);
                }
                QuanoliaEntry entry = new QuanoliaEntry(name, ReadFile(files[i]), false);
                entry.Marker = QuanoliaLayout.TrailerTagTexture;
                if (name.StartsWith("body_x", StringComparison.OrdinalIgnoreCase))
                {
                    bodyXZone.Add(entry);
                }
                else
                {
                    zoneModel.Add(entry);
                }
            }
        }

        #endregion

        #region Scene scans

        private static HashSet<string> TextureStems(List<QuanoliaEntry> a, List<QuanoliaEntry> b)
        {
            // Stems are collected case-insensitively from both zones into one set.
            HashSet<string> set = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            AddStems(a, set);
            AddStems(b, set);
            return set;
        }

        private static void AddStems(List<QuanoliaEntry> list, HashSet<string> set)
        {
            if (list == null)
            {
                return;
            }
            for (int i = 0; i < list.Count; i++)
            {
                QuanoliaEntry e = list[i];
                // Only entries carrying a texture marker and named without a folder part count.
                if (e == null || !QuanoliaLayout.IsTextureMarker(e.Marker))
                {
                    continue;
                }
                string name = (e.Name ?? "").Replace('/', '\\');
                if (name.IndexOf('\\') >= 0)
                {
                    continue;
                }
                string stem = Path.GetFileNameWithoutExtension(name);
                if (stem.Length > 0)
                {
                    set.Add(stem);
                }
            }
        }

        /// <summary>
        /// Every file under dir, sorted, named relative to dir; stripModel also
        /// drops a leading "&lt;Model&gt;\" from the name.
        /// </summary>
        private static List<QuanoliaEntry> ScanSceneDir(string dir, string modelName, bool stripModel)
        {
            // A missing or unlistable folder gives an empty list. With stripModel, "t34\a.scn"
            // becomes "a.scn"; every call shown passes false.
            List<QuanoliaEntry> list = new List<QuanoliaEntry>();
            if (string.IsNullOrEmpty(dir) || !Directory.Exists(dir))
            {
                return list;
            }
            string[] files;
            try
            {
                files = Directory.GetFiles(dir, "*", SearchOption.AllDirectories);
            }
            catch
            {
                return list;
            }
            Array.Sort(files, StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < files.Length; i++)
            {
                string rel = RelativeTo(dir, files[i]);
                if (stripModel)
                {
                    string lead = modelName + "\\";
                    if (rel.StartsWith(lead, StringComparison.OrdinalIgnoreCase))
                    {
                        rel = rel.Substring(lead.Length);
                    }
                }
                list.Add(new QuanoliaEntry(rel, ReadFile(files[i]), false));
            }
            return list;
        }

        private static List<QuanoliaEntry> ScanIcons(string dir, string modelName)
        {
            // Only top-level files matching "<Name>_*.tga" are used, sorted case-insensitively.
            // The prefix is checked again on the name stem before the suffix becomes the entry
            // name.
            List<QuanoliaEntry> list = new List<QuanoliaEntry>();
            if (string.IsNullOrEmpty(dir) || !Directory.Exists(dir))
            {
                return list;
            }
            string[] files;
            try
            {
                files = Directory.GetFiles(dir, modelName + "_*.tga");
            }
            catch
            {
                return list;
            }
            Array.Sort(files, StringComparer.OrdinalIgnoreCase);
            string lead = modelName + "_";
            for (int i = 0; i < files.Length; i++)
            {
                string stem = Path.GetFileNameWithoutExtension(files[i]);
                if (!stem.StartsWith(lead, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                string track = stem.Substring(lead.Length);
                list.Add(new QuanoliaEntry(track, ReadFile(files[i]), false));
            }
            return list;
        }

        #endregion

        #region Plumbing

        private static QuanoliaSection Single(string tag, byte[] raw)
        {
            // A null raw becomes an empty array; the section kind comes from the layout for the
            // tag.
            return new QuanoliaSection(tag, raw == null ? new byte[0] : raw, QuanoliaLayout.KindOf(tag));
        }

        private static void AddList(QuanoliaPackage pkg, string tag, List<QuanoliaEntry> entries)
        {
            // Adds nothing for an empty list. When the layout asks for a trailing type marker, it
            // is appended once to the last entry's data, keeping that entry's HasTypePrefix. The
            // caller's list is changed in place.
            if (entries == null || entries.Count == 0)
            {
                return;
            }
            QuanoliaLayoutInfo info = QuanoliaLayout.Info(tag);
            if (info.TrailingTypeMarker && info.TypePrefix.Length > 0)
            {
                // The type marker is appended once, to the last entry of the list.
                QuanoliaEntry last = entries[entries.Count - 1];
                entries[entries.Count - 1] = new QuanoliaEntry(
                    last.Name, ByteUtil.Concat(last.Data, ByteUtil.FromAnsi(info.TypePrefix)), last.HasTypePrefix);
            }
            QuanoliaSection section = new QuanoliaSection(tag, new byte[0], info.Kind);
            section.SetEntries(entries);
            pkg.Sections.Add(section);
        }

        private static QuanoliaSection ResourcePack(List<string> names, List<byte[]> data)
        {
            // Always returns a section, even an empty one, unlike AddList; each names[i] is paired
            // with data[i].
            QuanoliaSection section = new QuanoliaSection(Secrets.S(Secrets.TagZyb), new byte[0], QuanoliaSectionKind.ResourcePack);
            if (names.Count == 0)
            {
                return section;
            }
            List<QuanoliaEntry> entries = new List<QuanoliaEntry>(names.Count);
            for (int i = 0; i < names.Count; i++)
            {
                entries.Add(new QuanoliaEntry(names[i], data[i], false));
            }
            section.SetEntries(entries);
            return section;
        }

        private static byte[] LoadPreview(string modelDir, string textureDir)
        {
            // Search order is the texture folder before the model folder, and .png before .jpg.
            // The chosen file is claimed through ReadFile.
            string[] candidates = new string[]
            {
                Path.Combine(textureDir, "0.png"),
                Path.Combine(textureDir, "0.jpg"),
                Path.Combine(modelDir, "0.png"),
                Path.Combine(modelDir, "0.jpg")
            };
            for (int i = 0; i < candidates.Length; i++)
            {
                if (File.Exists(candidates[i]))
                {
                    return ReadFile(candidates[i]);
                }
            }
            return new byte[0];
        }

        /// <summary>
        /// Pull the model's own block out of the tank .inc. Kept raw (binary-safe)
        /// so no text round-trip can alter its encoding.
        /// </summary>
        private static byte[] ReadTankIncBlock(string modDir, string modelName, ModelPackResult report)
        {
            // When the .inc file is missing or unreadable, the result is empty but IncBlockMissing
            // stays false. The flag is set only when the file was read but holds no block for this
            // model.
            string incPath = Path.Combine(modDir, "resource\\set\\interaction_entity\\" + Secrets.S(Secrets.IncFileName));
            if (!File.Exists(incPath))
            {
                return new byte[0];
            }
            byte[] raw;
            try
            {
                raw = File.ReadAllBytes(incPath);
            }
            catch
            {
                return new byte[0];
            }
            byte[] block = ExtractBlock(raw, modelName);
            if (block.Length == 0)
            {
                report.IncBlockMissing = true;
            }
            return block;
        }

        private static int IndexOfCi(byte[] data, byte[] token, int from)
        {
            // Only ASCII letters are folded, because their two cases differ by exactly 32 ('A' is
            // 65, 'a' is 97); other bytes must match exactly. Returns the first hit at or after
            // from, or -1.
            if (data == null || token == null || token.Length == 0)
            {
                return -1;
            }
            for (int i = Math.Max(0, from); i <= data.Length - token.Length; i++)
            {
                bool same = true;
                for (int j = 0; j < token.Length; j++)
                {
                    byte a = data[i + j];
                    byte b = token[j];
                    if (a != b)
                    {
                        bool fold = (a >= 'A' && a <= 'Z' && b >= 'a' && b <= 'z' && a + 32 == b)
                            || (a >= 'a' && a <= 'z' && b >= 'A' && b <= 'Z' && a == b + 32);
                        if (!fold)
                        {
                            same = false;
                            break;
                        }
                    }
                }
                if (same)
                {
                    return i;
                }
            }
            return -1;
        }

        private static int FindBlockStart(byte[] data, string modelName)
        {
            // Try the {"<Model> tank" head first, then the bare {"<Model>" head,
            // each only at the start of a line.
            string[] heads = new string[]
            {
                "{\"" + modelName + " tank\"",
                "{\"" + modelName + "\""
            };
            // Heads are tried in order, and a hit counts only at the start of the data or right
            // after CR or LF. The search then resumes one byte past a rejected hit.
            for (int h = 0; h < heads.Length; h++)
            {
                byte[] token = ByteUtil.FromAnsi(heads[h]);
                int from = 0;
                while (true)
                {
                    int at = IndexOfCi(data, token, from);
                    if (at < 0)
                    {
                        break;
                    }
                    from = at + 1;
                    if (at > 0 && data[at - 1] != 10 && data[at - 1] != 13)
                    {
                        continue;
                    }
                    int end = at + token.Length;
                    if (heads[h].EndsWith("tank\"", StringComparison.Ordinal))
                    {
                        return at;
                    }
                    // A bare head followed by a space is skipped; a bare head followed by anything
                    // else, or a "tank" head, is accepted.
                    if (end < data.Length && data[end] == ' ')
                    {
                        continue;
                    }
                    return at;
                }
            }
            return -1;
        }

        /// <summary>Text of the model's {"&lt;Model&gt; tank"...} block, or none.</summary>
        private static byte[] ExtractBlock(byte[] data, string modelName)
        {
            // Brace depth is counted from the head while quote characters toggle a string state,
            // so braces inside quotes are ignored. Any CR or LF bytes after the closing brace are
            // kept with the block. An unbalanced block yields an empty result.
            int at = FindBlockStart(data, modelName);
            if (at < 0)
            {
                return new byte[0];
            }
            if (at > 0 && data[at - 1] != 10 && data[at - 1] != 13)
            {
                return new byte[0];
            }
            int depth = 0;
            bool inString = false;
            for (int i = at; i < data.Length; i++)
            {
                byte b = data[i];
                if (b == '"')
                {
                    inString = !inString;
                    continue;
                }
                if (inString)
                {
                    continue;
                }
                if (b == '{')
                {
                    depth++;
                }
                else if (b == '}')
                {
                    depth--;
                    if (depth == 0)
                    {
                        int end = i + 1;
                        while (end < data.Length && (data[end] == '\r' || data[end] == '\n'))
                        {
                            end++;
                        }
                        return ByteUtil.Slice(data, at, end - at);
                    }
                }
            }
            return new byte[0];
        }

        private static string ReadTextSafe(string path)
        {
            // A missing, empty or unreadable path gives "".
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return "";
            }
            try
            {
                return ByteUtil.ToAnsi(File.ReadAllBytes(path));
            }
            catch
            {
                return "";
            }
        }

        /// <summary>Remember an absolute path so the coarse sweep skips it.</summary>
        private static void Claim(string path)
        {
            // Paths are stored as full paths without a trailing backslash in a case-insensitive
            // set, the same form IsClaimed checks. Nothing is recorded before Build creates the
            // set.
            if (_claimed == null || string.IsNullOrEmpty(path))
            {
                return;
            }
            try
            {
                _claimed.Add(Path.GetFullPath(path).TrimEnd('\\'));
            }
            catch
            {
                // Unusable paths are simply not claimed.
            }
        }

        /// <summary>True the first time a missing dependency key is seen in this run,
        /// so each miss is counted only once.</summary>
        private static bool IsNewMissing(string key)
        {
            // The set is created here when IsNewMissing is called on a thread where Build has not
            // run.
            if (_missingKeys == null)
            {
                _missingKeys = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            }
            return _missingKeys.Add(key ?? "");
        }

        private static bool IsClaimed(string path)
        {
            // Uses the same normalization as Claim; an unusable path counts as not claimed.
            if (_claimed == null)
            {
                return false;
            }
            try
            {
                return _claimed.Contains(Path.GetFullPath(path).TrimEnd('\\'));
            }
            catch
            {
                return false;
            }
        }

        private static byte[] ReadFile(string path)
        {
            // The path is claimed before reading, so even a file that fails to read is skipped by
            // the sweep; a failed read gives an empty array.
            Claim(path);
            try
            {
                return File.ReadAllBytes(path);
            }
            catch
            {
                return new byte[0];
            }
        }

        private static bool ContainsName(List<string> list, string name)
        {
            // Linear case-insensitive search; the resource-pack name lists are plain lists, not
            // sets.
            for (int i = 0; i < list.Count; i++)
            {
                if (string.Equals(list[i], name, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        private static string RelativeTo(string root, string full)
        {
            // Expects full to start with root. For example, root "C:\m\res\" and full
            // "C:\m\res\a\b.txt" give "a\b.txt".
            string rel = full.Substring(root.TrimEnd('\\').Length);
            string trimmed = rel.TrimStart('\\', '/');
            return trimmed.Replace('/', '\\');
        }

        /// <summary>Index just past the brace that closes the block opened at openBrace.</summary>
        private static int BlockEnd(string text, int openBrace)
        {
            // Same brace and quote counting as ExtractBlock, on text. For example, "{a{b}}c" from
            // 0 returns 6; an unbalanced block returns text.Length.
            int depth = 0;
            bool inString = false;
            for (int i = openBrace; i < text.Length; i++)
            {
                char ch = text[i];
                if (ch == '"')
                {
                    inString = !inString;
                    continue;
                }
                if (inString)
                {
                    continue;
                }
                if (ch == '{')
                {
                    depth++;
                }
                else if (ch == '}')
                {
                    depth--;
                    if (depth == 0)
                    {
                        return i + 1;
                    }
                }
            }
            return text.Length;
        }

        #endregion
    }
}
