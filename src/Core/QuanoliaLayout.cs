/*
 * Maps section tags to layout rules and converts section payloads between raw bytes and lists of
 * named entries. A static table, built once and keyed by tag, tells QuanoliaSection which byte
 * layout to use. An entry list is split by a bracketed separator, with optional type prefixes on
 * names. A resource pack is split by record and name markers. A single blob takes its name from a
 * path embedded at its start or end. Where names have no delimiter, they are found as runs of path
 * bytes ending in a known extension. Reader and writer pairs also handle a trailer of named
 * records, in a separator-delimited form or an older marker-only form, and QuanoliaSection keeps
 * raw bytes and parsed entries in step.
 */
using System;
using System.Collections.Generic;

namespace TortaNor.Core
{
    /// <summary>
    /// Layout rules for one tag. For registered tags, QuanoliaLayout.Info returns the shared
    /// instance from the table, so changing a field here changes it for every later lookup.
    /// </summary>
    public sealed class QuanoliaLayoutInfo
    {
        /// <summary>
        /// Only AddEntry sets this; tags registered through Add alone keep the enum's default
        /// value.
        /// </summary>
        public QuanoliaNameScheme NameScheme;
        public string Tag = "";
        /// <summary>
        /// Text placed between square brackets to form the entry-list separator; it is empty for
        /// tags registered through Add alone.
        /// </summary>
        public string SeparatorTag = "";
        /// <summary>
        /// Text expected before entry names in an entry list; the reader strips it and records
        /// whether it was present, so the writer can restore it.
        /// </summary>
        public string TypePrefix = "";
        /// <summary>
        /// Set only for the tank include tag, whose install path has a name from Secrets appended
        /// to its folder.
        /// </summary>
        public bool SingleFile;
        /// <summary>
        /// Set for the Jpg and Wots tags only; entry-list registrations always leave it false.
        /// </summary>
        public bool PreviewOnly;
        /// <summary>
        /// Set after registration for the ammo, gun, shell and sound tags.
        /// </summary>
        public bool TrailingTypeMarker;
        public QuanoliaSectionKind Kind = QuanoliaSectionKind.Unknown;
        /// <summary>
        /// Path under the install root with backslash separators; folder paths end in a backslash.
        /// </summary>
        public string InstallRelative = "";
        public string ForceExtension = "";
        /// <summary>
        /// Defaults to true, and no code here changes it.
        /// </summary>
        public bool Localizable = true;
    }

    public static class QuanoliaLayout
    {
        /// <summary>
        /// Lookups ignore case, so tags that differ only in letter case share one entry.
        /// </summary>
        private static readonly Dictionary<string, QuanoliaLayoutInfo> Map =
            new Dictionary<string, QuanoliaLayoutInfo>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Registers every known tag once, before the class is first used. A later registration
        /// with an equal tag replaces the earlier one, because Add stores through the indexer.
        /// </summary>
        static QuanoliaLayout()
        {
            // Arguments after the tag are: separator, type prefix, kind, install path, single
            // file, forced extension and preview only.
            Add(Secrets.S(Secrets.TagJpg), "", "", QuanoliaSectionKind.Single, "", false, "", true);
            // This is the only tag registered as ResourcePack, so QuanoliaSection parses it with
            // ReadResourcePack.
            Add(Secrets.S(Secrets.TagZyb), "", "", QuanoliaSectionKind.ResourcePack, "resource\\", false, "", false);
            Add(Secrets.S(Secrets.TagObj), "", "", QuanoliaSectionKind.Single, "resource\\entity\\", false, "", false);
            Add(Secrets.S(Secrets.TagObjMtl), "", "", QuanoliaSectionKind.Single, "resource\\entity\\", false, "", false);
            Add(Secrets.S(Secrets.TagTankInc), "", "", QuanoliaSectionKind.Single, "resource\\set\\interaction_entity\\" + Secrets.S(Secrets.IncFileName), true, "", false);
            Add(Secrets.S(Secrets.TagWots), "", "", QuanoliaSectionKind.Single, "", false, "", true);
            AddEntry(Secrets.S(Secrets.TagAmmo), Secrets.S(Secrets.TagAmmos), Secrets.S(Secrets.TypeAmmo), "resource\\entity\\inventory\\-ammo\\", "");
            AddEntry(Secrets.S(Secrets.TagGun), Secrets.S(Secrets.TagGuns), Secrets.S(Secrets.TypeGun), "resource\\set\\stuff\\", "");
            AddEntry(Secrets.S(Secrets.TagShell), Secrets.S(Secrets.TagShells), Secrets.S(Secrets.TypeShell), "resource\\set\\stuff\\", "");
            AddEntry(Secrets.S(Secrets.TagSound), Secrets.S(Secrets.TagSounds), Secrets.S(Secrets.TypeSound), "resource\\sound\\weapon\\shot\\", ".wav");
            // AddEntry has no parameter for this flag, so it is set on the stored info; indexing a
            // tag that was not yet added would throw KeyNotFoundException.
            Map[Secrets.S(Secrets.TagAmmo)].TrailingTypeMarker = true;
            Map[Secrets.S(Secrets.TagGun)].TrailingTypeMarker = true;
            Map[Secrets.S(Secrets.TagShell)].TrailingTypeMarker = true;
            Map[Secrets.S(Secrets.TagSound)].TrailingTypeMarker = true;

            AddEntry(Secrets.S(Secrets.TagSound2), Secrets.S(Secrets.TagSounds2), Secrets.S(Secrets.TypeSound2), "resource\\sound\\weapon\\reload\\", ".wav");
            // The extra argument picks a name scheme other than the Plain scheme that the
            // five-argument AddEntry passes.
            AddEntry(Secrets.S(Secrets.TagStructure), Secrets.S(Secrets.TagStructures), Secrets.S(Secrets.TypeStructure), "resource\\interface\\scene\\structure\\", "", QuanoliaNameScheme.ModelFolder);
            AddEntry(Secrets.S(Secrets.TagVehicleView), Secrets.S(Secrets.TagVehicleViews), Secrets.S(Secrets.TypeVehicleView), "resource\\interface\\scene\\vehicle_view\\", "", QuanoliaNameScheme.ModelFolder);
            AddEntry(Secrets.S(Secrets.TagVvDamage), Secrets.S(Secrets.TagVvDamages), Secrets.S(Secrets.TypeVehicleViewDamage), "resource\\interface\\scene\\vehicle_view\\", "", QuanoliaNameScheme.ModelFolderDamage);
            AddEntry(Secrets.S(Secrets.TagUnitIcon), Secrets.S(Secrets.TagUnitIcons), Secrets.S(Secrets.TypeUnitIcon), "resource\\interface\\scene\\unit_icon\\", ".tga", QuanoliaNameScheme.ModelIcon);
            AddEntry(Secrets.S(Secrets.TagUnitIcon2), Secrets.S(Secrets.TagUnitIcons2), Secrets.S(Secrets.TypeUnitIcon2), "resource\\interface\\scene\\unit_icon2\\", ".tga", QuanoliaNameScheme.ModelIcon);
            AddEntry(Secrets.S(Secrets.TagUnitIconSmall), Secrets.S(Secrets.TagUnitIconSmalls), Secrets.S(Secrets.TypeUnitIconSmall), "resource\\interface\\scene\\unit_icon_small\\", ".tga", QuanoliaNameScheme.ModelIcon);
        }

        /// <summary>
        /// Builds a new info and stores it under the tag, overwriting any earlier one; NameScheme
        /// stays at its default.
        /// </summary>
        private static void Add(string tag, string sep, string prefix, QuanoliaSectionKind kind,
            string installRelative, bool singleFile, string forceExt, bool previewOnly)
        {
            QuanoliaLayoutInfo info = new QuanoliaLayoutInfo();
            info.Tag = tag;
            info.SeparatorTag = sep;
            info.TypePrefix = prefix;
            info.Kind = kind;
            info.InstallRelative = installRelative;
            info.SingleFile = singleFile;
            info.ForceExtension = forceExt;
            info.PreviewOnly = previewOnly;
            Map[tag] = info;
        }

        private static void AddEntry(string tag, string sep, string prefix, string installRelative, string forceExt)
        {
            AddEntry(tag, sep, prefix, installRelative, forceExt, QuanoliaNameScheme.Plain);
        }

        /// <summary>
        /// Entry lists are never single-file or preview-only; the scheme is written onto the stored
        /// info after Add creates it.
        /// </summary>
        private static void AddEntry(string tag, string sep, string prefix, string installRelative, string forceExt,
            QuanoliaNameScheme scheme)
        {
            Add(tag, sep, prefix, QuanoliaSectionKind.EntryList, installRelative, false, forceExt, false);
            Map[tag].NameScheme = scheme;
        }

        /// <summary>
        /// For null or unregistered tags, returns a new detached info with Kind Unknown and default
        /// fields, so callers need no null check. A null tag becomes an empty Tag.
        /// </summary>
        public static QuanoliaLayoutInfo Info(string tag)
        {
            QuanoliaLayoutInfo info;
            if (tag != null && Map.TryGetValue(tag, out info))
            {
                return info;
            }
            return new QuanoliaLayoutInfo { Tag = tag ?? "", Kind = QuanoliaSectionKind.Unknown, InstallRelative = "" };
        }

        public static QuanoliaSectionKind KindOf(string tag)
        {
            return Info(tag).Kind;
        }

        /// <summary>
        /// Builds a new array on every call, listing the same seventeen tag constants the static
        /// constructor registers. Callers may modify it without affecting the table.
        /// </summary>
        public static string[] KnownSectionTags()
        {
            return new string[]
            {
                Secrets.S(Secrets.TagJpg), Secrets.S(Secrets.TagZyb), Secrets.S(Secrets.TagObj), Secrets.S(Secrets.TagObjMtl), Secrets.S(Secrets.TagTankInc),
                Secrets.S(Secrets.TagAmmo), Secrets.S(Secrets.TagGun), Secrets.S(Secrets.TagSound), Secrets.S(Secrets.TagSound2), Secrets.S(Secrets.TagShell),
                Secrets.S(Secrets.TagStructure), Secrets.S(Secrets.TagVehicleView), Secrets.S(Secrets.TagVvDamage), Secrets.S(Secrets.TagUnitIcon), Secrets.S(Secrets.TagUnitIcon2), Secrets.S(Secrets.TagUnitIconSmall), Secrets.S(Secrets.TagWots),
            };
        }

        /// <summary>
        /// Matching here is ordinal and case-sensitive, whereas Info ignores case. Null or empty
        /// input returns false.
        /// </summary>
        public static bool IsSectionTag(string tag)
        {
            if (string.IsNullOrEmpty(tag))
            {
                return false;
            }
            string[] all = KnownSectionTags();
            for (int i = 0; i < all.Length; i++)
            {
                if (string.Equals(all[i], tag, StringComparison.Ordinal))
                {
                    return true;
                }
            }
            return false;
        }

        // ---------- entry-list reading ----------

        public static List<QuanoliaEntry> ReadEntryList(byte[] payload, string separatorTag, string typePrefix)
        {
            // After splitting on "[separator]", the first chunk is the first entry's name and the
            // last chunk is the last entry's data. Each middle chunk holds the previous entry's
            // data followed by the next name. Example with prefix "<A>" and separator S:
            // "<A>foo[S]D1<A>bar[S]D2" splits into "<A>foo", "D1<A>bar" and "D2". That gives foo
            // with data D1 and bar with data D2, both flagged as prefixed.
            List<QuanoliaEntry> list = new List<QuanoliaEntry>();
            if (payload == null || payload.Length == 0)
            {
                return list;
            }
            // An empty separator tag yields an empty marker array.
            byte[] mark = BytesMarker(separatorTag);
            byte[] prefix = ByteUtil.FromAnsi(typePrefix);
            List<byte[]> chunks = ByteUtil.SplitAll(payload, mark, true);
            if (chunks.Count == 0)
            {
                return list;
            }

            bool firstHadPrefix;
            // For the first chunk the type prefix is matched on decoded text; later names are
            // matched on bytes in FindNameStart.
            string firstName = TrimTypePrefix(ByteUtil.ToAnsi(chunks[0]), typePrefix, out firstHadPrefix);
            QuanoliaEntry current = new QuanoliaEntry(firstName, new byte[0], firstHadPrefix);

            // A payload with no separator becomes one entry whose name is the whole payload and
            // whose data is empty.
            if (chunks.Count == 1)
            {
                list.Add(current);
                return list;
            }

            for (int i = 1; i < chunks.Count; i++)
            {
                byte[] region = chunks[i];
                bool last = (i == chunks.Count - 1);
                // The final chunk is taken whole as data; no name is searched for after the last
                // separator.
                if (last)
                {
                    current.Data = region;
                    list.Add(current);
                    break;
                }
                // Only the first middle chunk may fall back to a bare path that lacks the prefix.
                int nameStart = FindNameStart(region, prefix, i == 1);
                // When no name is found, the whole region becomes data and the next entry starts
                // with an empty name and no prefix flag.
                if (nameStart < 0)
                {
                    current.Data = region;
                    list.Add(current);
                    current = new QuanoliaEntry("", new byte[0], false);
                    continue;
                }
                current.Data = ByteUtil.Slice(region, 0, nameStart);
                list.Add(current);
                // A start found by the prefix search points at the prefix bytes. A bare path from
                // TrailingPathStart cannot begin with '<', because IsAsciiPathChar rejects it, so
                // the first byte tells which case applied.
                bool entryHadPrefix = (region[nameStart] == (byte)'<');
                // Prefixed names skip the prefix bytes; everything from there to the separator is
                // the name.
                int nameBodyStart = entryHadPrefix ? nameStart + prefix.Length : nameStart;
                current = new QuanoliaEntry(ByteUtil.ToAnsi(region, nameBodyStart, region.Length - nameBodyStart),
                    new byte[0], entryHadPrefix);
            }
            return list;
        }

        /// <summary>
        /// Returns where the next entry's name begins in a middle chunk, or -1. Prefix hits are
        /// tried from the end backwards, and the last one is accepted whose following bytes, up to
        /// the region's end, are 1 to 300 path bytes. If none qualifies and allowNoPrefix is set, a
        /// trailing path ending in a known extension is accepted instead.
        /// </summary>
        private static int FindNameStart(byte[] region, byte[] prefix, bool allowNoPrefix)
        {
            if (prefix != null && prefix.Length > 0)
            {
                int search = region.Length;
                while (true)
                {
                    search = ByteUtil.LastIndexOf(region, prefix, 0, search);
                    if (search < 0)
                    {
                        break;
                    }
                    if (IsPathRun(region, search + prefix.Length, region.Length))
                    {
                        return search;
                    }
                    // Stepping back makes the next search look below the rejected hit instead of
                    // finding it again.
                    search--;
                }
            }
            if (allowNoPrefix)
            {
                int start = TrailingPathStart(region);
                if (start >= 0)
                {
                    return start;
                }
            }
            return -1;
        }

        /// <summary>
        /// True when start..end holds 1 to 300 bytes that all pass IsPathChar; unlike IsPathTail,
        /// no extension is required.
        /// </summary>
        private static bool IsPathRun(byte[] region, int start, int end)
        {
            int count = end - start;
            if (count < 1 || count > 300)
            {
                return false;
            }
            for (int i = start; i < end; i++)
            {
                if (!IsPathChar(region[i]))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Finds a file path at the end of the buffer: the trailing run of ASCII path characters,
        /// extended backwards over double-byte pairs, and kept only if IsPathTail accepts the whole
        /// span. Example: a 00 byte followed by "ui\a.tga" gives start 1. Returns -1 when the
        /// buffer ends in a non-path byte or the span fails the checks.
        /// </summary>
        private static int TrailingPathStart(byte[] region)
        {
            int length = region.Length;
            if (length == 0)
            {
                return -1;
            }
            int asciiStart = AsciiPathRunStart(region, length);
            if (asciiStart < 0)
            {
                return -1;
            }
            int start = ExtendBackOverGbk(region, asciiStart);
            if (!IsPathTail(region, start, length))
            {
                return -1;
            }
            return start;
        }

        /// <summary>
        /// Walks back from end while bytes are ASCII path characters; returns -1 when the byte just
        /// before end is not one.
        /// </summary>
        private static int AsciiPathRunStart(byte[] data, int end)
        {
            int i = end - 1;
            while (i >= 0 && IsAsciiPathChar(data[i]))
            {
                i--;
            }
            int start = i + 1;
            return start < end ? start : -1;
        }

        /// <summary>
        /// Moves start back two bytes at a time while both bytes of the pair lie in 0x81–0xFE. A
        /// single such byte before the run stops the extension, so only whole pairs are taken, and
        /// the buffer start is never passed.
        /// </summary>
        private static int ExtendBackOverGbk(byte[] data, int asciiStart)
        {
            int start = asciiStart;
            while (true)
            {
                int pairStart = start - 2;
                if (pairStart < 0)
                {
                    break;
                }
                byte lead = data[pairStart];
                byte trail = data[pairStart + 1];
                if (lead < 0x81 || lead > 0xFE || trail < 0x81 || trail > 0xFE)
                {
                    break;
                }
                start = pairStart;
            }
            return start;
        }

        /// <summary>
        /// Accepts start..end as a file path when it holds 4 to 300 path bytes and its text has a
        /// dot that is not last, followed by an extension from KnownExtensions. Example: "a.dds"
        /// passes, while "readme" and "file." fail.
        /// </summary>
        private static bool IsPathTail(byte[] region, int start, int end)
        {
            int count = end - start;
            if (count < 4 || count > 300)
            {
                return false;
            }
            int i;
            for (i = start; i < end; i++)
            {
                if (!IsPathChar(region[i]))
                {
                    return false;
                }
            }
            string s = ByteUtil.ToAnsi(region, start, count);
            int dot = s.LastIndexOf('.');
            if (dot < 0 || dot == s.Length - 1)
            {
                return false;
            }
            string ext = s.Substring(dot + 1).ToLowerInvariant();
            return KnownImageOrDataExtension(ext);
        }

        /// <summary>
        /// Extensions are listed without dots, in lowercase; the comparison ignores case.
        /// </summary>
        private static readonly string[] KnownExtensions = new string[]
        {
            "dds", "tga", "png", "jpg", "jpeg", "bmp", "wav", "ogg", "mp3",
            "def", "mdl", "ply", "vol", "anm", "mtl", "obj", "ammo", "set",
            "inc", "mi", "ext", "ebm", "txt", "xml", "info", "ini",
        };

        /// <summary>
        /// Null or empty returns false; the argument must not include the leading dot.
        /// </summary>
        public static bool KnownImageOrDataExtension(string ext)
        {
            if (string.IsNullOrEmpty(ext))
            {
                return false;
            }
            for (int i = 0; i < KnownExtensions.Length; i++)
            {
                if (string.Equals(KnownExtensions[i], ext, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Bytes 0x81–0xFE count as path bytes so that double-byte names pass; 0x80 and 0xFF never
        /// do.
        /// </summary>
        private static bool IsPathChar(byte b)
        {
            if (b < 0x80)
            {
                return IsAsciiPathChar(b);
            }
            return b >= 0x81 && b <= 0xFE;
        }

        /// <summary>
        /// Accepts printable ASCII 0x20–0x7E, including space, slash and backslash, except the
        /// listed wildcard, quote, pipe and bracket characters. So a run never absorbs a bracketed
        /// marker, and '&lt;' can mark a prefixed name in ReadEntryList.
        /// </summary>
        private static bool IsAsciiPathChar(byte b)
        {
            if (b < 0x20 || b > 0x7E)
            {
                return false;
            }
            switch (b)
            {
                case (byte)'*':
                case (byte)'"':
                case (byte)'?':
                case (byte)'<':
                case (byte)'>':
                case (byte)'|':
                case (byte)'[':
                case (byte)']':
                case (byte)'{':
                case (byte)'}':
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Removes the type prefix from the start of the decoded name using an ordinal comparison;
        /// had reports whether it was removed. Null text becomes an empty name.
        /// </summary>
        private static string TrimTypePrefix(string raw, string typePrefix, out bool had)
        {
            had = false;
            if (raw == null)
            {
                return "";
            }
            if (typePrefix.Length > 0 && raw.StartsWith(typePrefix, StringComparison.Ordinal))
            {
                had = true;
                return raw.Substring(typePrefix.Length);
            }
            return raw;
        }

        /// <summary>
        /// An empty tag yields an empty array rather than the bytes of "[]".
        /// </summary>
        private static byte[] BytesMarker(string tag)
        {
            return tag.Length == 0 ? new byte[0] : ByteUtil.FromAnsi("[" + tag + "]");
        }

        /// <summary>
        /// Writes each entry as optional prefix, name, separator marker, then data, with no marker
        /// after the last data; this is the layout ReadEntryList splits. Every entry after the
        /// first gets the prefix whenever one is defined, while the first keeps its recorded flag.
        /// A null or empty list gives an empty array.
        /// </summary>
        public static byte[] WriteEntryList(List<QuanoliaEntry> entries, string separatorTag, string typePrefix)
        {
            if (entries == null || entries.Count == 0)
            {
                return new byte[0];
            }
            byte[] mark = BytesMarker(separatorTag);
            byte[] prefix = ByteUtil.FromAnsi(typePrefix);
            List<byte[]> parts = new List<byte[]>();
            for (int i = 0; i < entries.Count; i++)
            {
                QuanoliaEntry e = entries[i];
                bool withPrefix = typePrefix.Length > 0 && (i == 0 ? e.HasTypePrefix : true);
                if (withPrefix)
                {
                    parts.Add(prefix);
                }
                parts.Add(ByteUtil.FromAnsi(e.Name));
                parts.Add(mark);
                parts.Add(e.Data);
            }
            return ByteUtil.Concat(parts.ToArray());
        }

        // ---------- ResourcePack ----------

        public static List<QuanoliaEntry> ReadResourcePack(byte[] payload)
        {
            // Splits the payload into records on the record marker, then splits each record at its
            // first name marker into name and data. A record with no name marker is all name. Only
            // the text after the last NUL in the name part is kept. Records with neither name nor
            // data are skipped, so an empty piece after a trailing record marker adds no entry.
            List<QuanoliaEntry> list = new List<QuanoliaEntry>();
            if (payload == null || payload.Length == 0)
            {
                return list;
            }
            List<byte[]> records = ByteUtil.SplitAll(payload, Secrets.Marker(Secrets.ResMod), false);
            byte[] nameMark = Secrets.Marker(Secrets.ResPair);
            for (int i = 0; i < records.Count; i++)
            {
                byte[] rec = records[i];
                int split = ByteUtil.IndexOf(rec, nameMark, 0);
                string nameChunk;
                byte[] data;
                if (split < 0)
                {
                    nameChunk = ByteUtil.ToAnsi(rec);
                    data = new byte[0];
                }
                else
                {
                    nameChunk = ByteUtil.ToAnsi(rec, 0, split);
                    data = ByteUtil.Slice(rec, split + nameMark.Length, rec.Length - split - nameMark.Length);
                }
                int nul = nameChunk.LastIndexOf('\0');
                if (nul >= 0)
                {
                    nameChunk = nameChunk.Substring(nul + 1);
                }
                if (nameChunk.Length == 0 && data.Length == 0)
                {
                    continue;
                }
                list.Add(new QuanoliaEntry(nameChunk, data));
            }
            return list;
        }

        /// <summary>
        /// Emits name, name marker, data and record marker for each entry, so the output ends with
        /// a record marker.
        /// </summary>
        public static byte[] WriteResourcePack(List<QuanoliaEntry> entries)
        {
            if (entries == null || entries.Count == 0)
            {
                return new byte[0];
            }
            byte[] nameMark = Secrets.Marker(Secrets.ResPair);
            byte[] recMark = Secrets.Marker(Secrets.ResMod);
            List<byte[]> parts = new List<byte[]>();
            for (int i = 0; i < entries.Count; i++)
            {
                parts.Add(ByteUtil.FromAnsi(entries[i].Name));
                parts.Add(nameMark);
                parts.Add(entries[i].Data);
                parts.Add(recMark);
            }
            return ByteUtil.Concat(parts.ToArray());
        }

        // ---------- single-file leading embedded path extraction ----------

        public static List<QuanoliaEntry> ReadSingleAsEntry(byte[] raw, string tag)
        {
            // Gives a single-file payload exactly one entry. A leading path that stops before the
            // end takes priority as the name, with the rest as data. Otherwise a trailing path
            // after position 0 becomes the name, with the bytes before it as data. Failing both,
            // the entry is unnamed and holds all the bytes. Example: "fx\a.dds" followed by a 00
            // byte and content gives name "fx\a.dds" and data starting at the 00.
            List<QuanoliaEntry> list = new List<QuanoliaEntry>();
            if (raw == null || raw.Length == 0)
            {
                return list;
            }
            int trailStart = TrailingPathStart(raw);
            int leadEnd = LeadingPathEnd(raw);
            // A path spanning the whole payload is not taken as a name, since no data would
            // remain.
            if (leadEnd > 0 && leadEnd < raw.Length)
            {
                string path = ByteUtil.ToAnsi(raw, 0, leadEnd);
                list.Add(new QuanoliaEntry(path, ByteUtil.Slice(raw, leadEnd, raw.Length - leadEnd), false));
                return list;
            }
            // A trailing path starting at 0 spans the whole payload and is likewise ignored.
            if (trailStart > 0)
            {
                list.Add(new QuanoliaEntry(ByteUtil.ToAnsi(raw, trailStart, raw.Length - trailStart),
                    ByteUtil.Slice(raw, 0, trailStart), false));
                return list;
            }
            list.Add(new QuanoliaEntry("", raw, false));
            return list;
        }

        /// <summary>
        /// Returns the count of leading path bytes when it is 5 to 300 and IsPathTail accepts the
        /// span, otherwise -1. The minimum of 5 is stricter than IsPathTail's 4.
        /// </summary>
        private static int LeadingPathEnd(byte[] raw)
        {
            int i = 0;
            while (i < raw.Length && IsPathChar(raw[i]))
            {
                i++;
            }
            if (i < 5 || i > 300)
            {
                return -1;
            }
            if (!IsPathTail(raw, 0, i))
            {
                return -1;
            }
            return i;
        }

        /// <summary>
        /// Rebuilds single-file bytes from the first entry only. An unnamed first entry yields its
        /// Data array itself. For a named entry, originalRaw decides placement, using the same
        /// tests as ReadSingleAsEntry: with no usable leading path but a trailing one, the name
        /// goes after the data, otherwise before it.
        /// </summary>
        public static byte[] WriteSingleFromEntries(List<QuanoliaEntry> entries, string tag, byte[] originalRaw)
        {
            if (entries == null || entries.Count == 0)
            {
                return new byte[0];
            }
            QuanoliaEntry first = entries[0];
            if (first.Name.Length == 0)
            {
                return first.Data;
            }
            int leadEnd = originalRaw == null ? -1 : LeadingPathEnd(originalRaw);
            bool trailing = originalRaw != null && !(leadEnd > 0 && leadEnd < originalRaw.Length)
                && TrailingPathStart(originalRaw) > 0;
            if (trailing)
            {
                return ByteUtil.Concat(new byte[][] { first.Data, ByteUtil.FromAnsi(first.Name) });
            }
            return ByteUtil.Concat(new byte[][] { ByteUtil.FromAnsi(first.Name), first.Data });
        }

        // ---------- trailer readers ----------

        public static string TrailerTagModel { get { return Secrets.S(Secrets.TagPlainQuanolia); } }
        /// <summary>
        /// The variant model markers are the base model marker text with "_x" or "_xx" appended;
        /// each property builds its string anew on every read.
        /// </summary>
        public static string TrailerTagModelX { get { return Secrets.S(Secrets.TagPlainQuanolia) + "_x"; } }
        public static string TrailerTagModelXX { get { return Secrets.S(Secrets.TagPlainQuanolia) + "_xx"; } }
        public static string TrailerTagTexture { get { return Secrets.S(Secrets.TagDds); } }

        /// <summary>
        /// Maps a trailer marker to the install folder for its files, ending in a backslash, or
        /// returns "" for an unrecognised marker. Group and model name are trimmed of spaces and
        /// backslashes, and the texture folder ignores the group. Example: the "_x" marker with
        /// group "tank\" and model "t34" gives resource\entity\tank\x\t34_x\.
        /// </summary>
        public static string TrailerRoot(string marker, string entityGroup, string modelName)
        {
            string g = entityGroup == null ? "" : entityGroup.Trim().Trim('\\');
            string n = modelName == null ? "" : modelName.Trim().Trim('\\');
            if (string.Equals(marker, TrailerTagModelX, StringComparison.OrdinalIgnoreCase))
            {
                return "resource\\entity\\" + Join(g, "x", n + "_x") + "\\";
            }
            if (string.Equals(marker, TrailerTagModelXX, StringComparison.OrdinalIgnoreCase))
            {
                return "resource\\entity\\" + Join(g, "x", n + "_xx") + "\\";
            }
            if (string.Equals(marker, TrailerTagTexture, StringComparison.OrdinalIgnoreCase))
            {
                return "resource\\texture\\common\\model\\" + n + "\\";
            }
            if (string.Equals(marker, TrailerTagModel, StringComparison.OrdinalIgnoreCase))
            {
                return "resource\\entity\\" + Join(g, n) + "\\";
            }
            return "";
        }

        /// <summary>
        /// Drops trailing backslashes from the first part and skips an empty part, so no stray
        /// separator appears.
        /// </summary>
        private static string Join(string a, string b)
        {
            if (string.IsNullOrEmpty(a))
            {
                return b;
            }
            if (string.IsNullOrEmpty(b))
            {
                return a;
            }
            return a.TrimEnd('\\') + "\\" + b;
        }

        /// <summary>
        /// An empty group is skipped, so the result starts at "x\".
        /// </summary>
        private static string Join(string a, string b, string c)
        {
            string mid = Join(a, b);
            return Join(mid, c);
        }

        public static bool IsTrailerTag(string marker)
        {
            return string.Equals(marker, TrailerTagModel, StringComparison.OrdinalIgnoreCase)
                || string.Equals(marker, TrailerTagModelX, StringComparison.OrdinalIgnoreCase)
                || string.Equals(marker, TrailerTagModelXX, StringComparison.OrdinalIgnoreCase)
                || string.Equals(marker, TrailerTagTexture, StringComparison.OrdinalIgnoreCase);
        }

        public static bool IsTextureMarker(string marker)
        {
            return string.Equals(marker, TrailerTagTexture, StringComparison.OrdinalIgnoreCase);
        }

        public static bool IsModelMarker(string marker)
        {
            return string.Equals(marker, TrailerTagModel, StringComparison.OrdinalIgnoreCase)
                || string.Equals(marker, TrailerTagModelX, StringComparison.OrdinalIgnoreCase)
                || string.Equals(marker, TrailerTagModelXX, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Fixed byte sequence that ends each record in the current trailer format; finding it
        /// anywhere in a trailer selects that format when reading.
        /// </summary>
        public static readonly byte[] TrailerSeparator = ByteUtil.FromHex(
            "89504E470D0A1A0A0000000D49484452000000010000000108060000001F15C489" +
            "000000097048597300000B1300000B1301009A9C180000000467414D410000B18E" +
            "7CFB5193000000206348524D00007A25000080830000F9FF000080E9000075300000" +
            "EA6000003A980000176F925FC546000000134944415478DA62F8FFFF3F03000000" +
            "FFFF030008FC02FED3A575610000000049454E44AE426082");

        /// <summary>
        /// Without any separator, the older marker-only format is parsed. Otherwise each span
        /// between separators is parsed as one chunk, and empty spans are skipped, such as the one
        /// after the final separator that WriteDdsTrailer appends.
        /// </summary>
        public static List<QuanoliaEntry> ReadDdsTrailer(byte[] trailer)
        {
            List<QuanoliaEntry> list = new List<QuanoliaEntry>();
            if (trailer == null || trailer.Length == 0)
            {
                return list;
            }
            if (ByteUtil.IndexOf(trailer, TrailerSeparator, 0) < 0)
            {
                return ReadLegacyDdsTrailer(trailer);
            }
            int pos = 0;
            while (pos < trailer.Length)
            {
                int sep = ByteUtil.IndexOf(trailer, TrailerSeparator, pos);
                int end = sep < 0 ? trailer.Length : sep;
                if (end > pos)
                {
                    list.Add(ParseTrailerChunk(ByteUtil.Slice(trailer, pos, end - pos)));
                }
                if (sep < 0)
                {
                    break;
                }
                // Resuming after the whole separator keeps its bytes out of the next chunk.
                pos = sep + TrailerSeparator.Length;
            }
            return list;
        }

        /// <summary>
        /// Each bracketed marker is searched for within the first scan bytes, at most 512, and the
        /// earliest hit after position 0 wins; a hit at 0 would leave no name. Example: a 7-byte
        /// name followed by a 5-character marker gives tagPos 7, tagLen 7 (the two brackets
        /// included), and data from offset 14. With no hit, or a name IsPrintableName rejects, the
        /// whole chunk becomes a RawTail entry with no marker, so WriteDdsTrailer writes it back
        /// unchanged.
        /// </summary>
        private static QuanoliaEntry ParseTrailerChunk(byte[] chunk)
        {
            string[] markers = new string[] { TrailerTagTexture, TrailerTagModelX, TrailerTagModelXX, TrailerTagModel };
            int tagPos = -1;
            int tagLen = 0;
            string tag = "";
            int scan = Math.Min(chunk.Length, 512);
            for (int m = 0; m < markers.Length; m++)
            {
                byte[] mk = ByteUtil.FromAnsi("[" + markers[m] + "]");
                int found = ByteUtil.IndexOf(chunk, mk, 0, scan);
                if (found > 0 && (tagPos < 0 || found < tagPos))
                {
                    tagPos = found;
                    tagLen = mk.Length;
                    tag = markers[m];
                }
            }
            if (tagPos < 0)
            {
                return new QuanoliaEntry("", chunk, false) { RawTail = true };
            }
            if (!IsPrintableName(chunk, 0, tagPos))
            {
                return new QuanoliaEntry("", chunk, false) { RawTail = true };
            }
            string name = ByteUtil.ToAnsi(chunk, 0, tagPos);
            byte[] data = ByteUtil.Slice(chunk, tagPos + tagLen, chunk.Length - tagPos - tagLen);
            QuanoliaEntry e = new QuanoliaEntry(name, data, false);
            e.Marker = tag;
            return e;
        }

        /// <summary>
        /// Accepts 1 to 300 bytes with no control byte below 0x20 and no square or angle brackets;
        /// bytes 0x7F and above are allowed.
        /// </summary>
        private static bool IsPrintableName(byte[] data, int start, int count)
        {
            if (count < 1 || count > 300)
            {
                return false;
            }
            int end = start + count;
            for (int i = start; i < end; i++)
            {
                byte b = data[i];
                if (b < 0x20)
                {
                    return false;
                }
                switch (b)
                {
                    case (byte)'[':
                    case (byte)']':
                    case (byte)'<':
                    case (byte)'>':
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Each record is a name, the marker bytes from Secrets.Marker, then data up to the next
        /// record. Names carry no delimiter, so each data span ends where a path is found at the
        /// end of the bytes before the next marker, and that path becomes the next name. If no path
        /// is found, the data runs to the next marker and the next name is empty. A trailer with no
        /// marker at all becomes a single RawTail entry.
        /// </summary>
        private static List<QuanoliaEntry> ReadLegacyDdsTrailer(byte[] trailer)
        {
            List<QuanoliaEntry> list = new List<QuanoliaEntry>();
            byte[] prefix = Secrets.Marker(Secrets.TagDds);
            int pos = 0;
            while (pos < trailer.Length)
            {
                int next = ByteUtil.IndexOf(trailer, prefix, pos);
                if (next < 0)
                {
                    QuanoliaEntry e = new QuanoliaEntry("", ByteUtil.Slice(trailer, pos, trailer.Length - pos), false);
                    e.RawTail = true;
                    list.Add(e);
                    break;
                }
                // The name is the leading bytes on the first pass, and afterwards the path found
                // by the previous iteration.
                string name = ByteUtil.ToAnsi(trailer, pos, next - pos);
                int dataStart = next + prefix.Length;
                int nextRecord = ByteUtil.IndexOf(trailer, prefix, dataStart);
                int dataEnd;
                if (nextRecord < 0)
                {
                    dataEnd = trailer.Length;
                }
                else
                {
                    // Only the bytes between this record's data start and the next marker are
                    // searched, so the found path cannot reach back into the marker itself.
                    int adj = TrailingPathStartSlice(trailer, dataStart, nextRecord);
                    dataEnd = adj < 0 ? nextRecord : adj;
                }
                list.Add(new QuanoliaEntry(name, ByteUtil.Slice(trailer, dataStart, dataEnd - dataStart), false));
                if (nextRecord < 0)
                {
                    break;
                }
                // Resuming at the found path's start makes that path the next record's name.
                pos = dataEnd;
            }
            return list;
        }

        /// <summary>
        /// If no entry has a marker, the older marker-only form is written; otherwise every entry
        /// is followed by TrailerSeparator. Entries without a marker, such as RawTail chunks from
        /// ParseTrailerChunk, are written as data only; the rest as name, bracketed marker and
        /// data.
        /// </summary>
        public static byte[] WriteDdsTrailer(List<QuanoliaEntry> entries)
        {
            if (entries == null || entries.Count == 0)
            {
                return new byte[0];
            }
            bool anyMarker = false;
            for (int i = 0; i < entries.Count; i++)
            {
                if (!string.IsNullOrEmpty(entries[i].Marker))
                {
                    anyMarker = true;
                    break;
                }
            }
            if (!anyMarker)
            {
                return WriteLegacyDdsTrailer(entries);
            }
            List<byte[]> parts = new List<byte[]>();
            for (int i = 0; i < entries.Count; i++)
            {
                QuanoliaEntry e = entries[i];
                if (string.IsNullOrEmpty(e.Marker))
                {
                    parts.Add(e.Data);
                }
                else
                {
                    parts.Add(ByteUtil.FromAnsi(e.Name));
                    parts.Add(ByteUtil.FromAnsi("[" + e.Marker + "]"));
                    parts.Add(e.Data);
                }
                parts.Add(TrailerSeparator);
            }
            return ByteUtil.Concat(parts.ToArray());
        }

        /// <summary>
        /// Writes name, marker and data for each entry, copying RawTail data unchanged; no
        /// separator is used.
        /// </summary>
        private static byte[] WriteLegacyDdsTrailer(List<QuanoliaEntry> entries)
        {
            byte[] prefix = Secrets.Marker(Secrets.TagDds);
            List<byte[]> parts = new List<byte[]>();
            for (int i = 0; i < entries.Count; i++)
            {
                QuanoliaEntry e = entries[i];
                if (e.RawTail)
                {
                    parts.Add(e.Data);
                    continue;
                }
                parts.Add(ByteUtil.FromAnsi(e.Name));
                parts.Add(prefix);
                parts.Add(e.Data);
            }
            return ByteUtil.Concat(parts.ToArray());
        }

        /// <summary>
        /// Works like TrailingPathStart but confined to start..end: neither the ASCII run nor the
        /// backward pair extension goes below start. Returns -1 for an empty span, a span not
        /// ending in a path byte, or one IsPathTail rejects.
        /// </summary>
        private static int TrailingPathStartSlice(byte[] data, int start, int end)
        {
            if (end <= start)
            {
                return -1;
            }
            int ascii = end - 1;
            while (ascii >= start && IsAsciiPathChar(data[ascii]))
            {
                ascii--;
            }
            int asciiStart = ascii + 1;
            if (asciiStart >= end)
            {
                return -1;
            }
            int s = ExtendBackOverGbkLimited(data, asciiStart, start);
            if (!IsPathTail(data, s, end))
            {
                return -1;
            }
            return s;
        }

        private static int ExtendBackOverGbkLimited(byte[] data, int asciiStart, int floor)
        {
            int start = asciiStart;
            while (true)
            {
                int pairStart = start - 2;
                if (pairStart < floor)
                {
                    break;
                }
                byte lead = data[pairStart];
                byte trail = data[pairStart + 1];
                if (lead < 0x81 || lead > 0xFE || trail < 0x81 || trail > 0xFE)
                {
                    break;
                }
                start = pairStart;
            }
            return start;
        }

        /// <summary>
        /// Returns "?" for an unknown tag, otherwise the kind's name plus "/" and the separator tag
        /// when one exists. Example: a tag registered as Single gives "Single".
        /// </summary>
        public static string DescribeTag(string tag)
        {
            QuanoliaLayoutInfo info = Info(tag);
            if (info.Kind == QuanoliaSectionKind.Unknown)
            {
                return "?";
            }
            return info.Kind + (info.SeparatorTag.Length > 0 ? "/" + info.SeparatorTag : "");
        }
    }

    /// <summary>
    /// Named byte payload; the constructors and setters turn null into empty values, so Name and
    /// Data are never null.
    /// </summary>
    public sealed class QuanoliaEntry
    {
        private string _name;
        private byte[] _data;
        /// <summary>
        /// Set by ReadEntryList; WriteEntryList consults it for the first entry only.
        /// </summary>
        private bool _hasTypePrefix;

        public QuanoliaEntry()
        {
            _name = "";
            _data = new byte[0];
        }

        public QuanoliaEntry(string name, byte[] data)
        {
            _name = name ?? "";
            _data = data ?? new byte[0];
        }

        public QuanoliaEntry(string name, byte[] data, bool hasTypePrefix) : this(name, data)
        {
            _hasTypePrefix = hasTypePrefix;
        }

        public string Name
        {
            get { return _name; }
            set { _name = value ?? ""; }
        }

        public byte[] Data
        {
            get { return _data; }
            set { _data = value ?? new byte[0]; }
        }

        public bool HasTypePrefix
        {
            get { return _hasTypePrefix; }
            set { _hasTypePrefix = value; }
        }

        /// <summary>
        /// Marks bytes that did not parse as a named record; the trailer writers copy them out as
        /// data only.
        /// </summary>
        public bool RawTail { get; set; }

        /// <summary>
        /// Trailer marker text set by ParseTrailerChunk; a non-empty value on any entry makes
        /// WriteDdsTrailer use the separator format.
        /// </summary>
        public string Marker { get; set; }

        /// <summary>
        /// Treats forward slashes as backslashes when taking the last path segment; Name itself is
        /// unchanged.
        /// </summary>
        public string FileName
        {
            get
            {
                string n = _name.Replace('/', '\\');
                int slash = n.LastIndexOf('\\');
                return slash < 0 ? n : n.Substring(slash + 1);
            }
        }

        /// <summary>
        /// Example: "a/b/C.DDS" gives "dds"; a file name with no dot gives "".
        /// </summary>
        public string Extension
        {
            get
            {
                string fn = FileName;
                int dot = fn.LastIndexOf('.');
                return dot < 0 ? "" : fn.Substring(dot + 1).ToLowerInvariant();
            }
        }

        public long Size
        {
            get { return _data == null ? 0 : _data.Length; }
        }

        public override string ToString()
        {
            return _name + "  [" + ByteUtil.DescribeBytes(Size) + "]";
        }
    }

    /// <summary>
    /// Holds one section's payload as raw bytes and as a parsed entry list. Entries are parsed
    /// lazily from the bytes on first access. After SetEntries or MarkDirty, the next Raw read
    /// reserializes them with the writer that matches Kind.
    /// </summary>
    public sealed class QuanoliaSection
    {
        /// <summary>
        /// The tag selects the layout info that supplies the entry-list separator and prefix for
        /// parsing and writing.
        /// </summary>
        private string _tag;
        private byte[] _raw;
        private List<QuanoliaEntry> _entries;
        /// <summary>
        /// True when the entries may differ from _raw; cleared when Raw is rebuilt or replaced.
        /// </summary>
        private bool _entriesDirty;

        public bool HasClosingMarker = true;

        /// <summary>
        /// A null tag or null raw becomes an empty value. Kind is passed in rather than looked up,
        /// so it can differ from the kind registered for the tag.
        /// </summary>
        public QuanoliaSection(string tag, byte[] raw, QuanoliaSectionKind kind)
        {
            _tag = tag ?? "";
            _raw = raw ?? new byte[0];
            Kind = kind;
        }

        public string Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        public QuanoliaSectionKind Kind { get; set; }

        /// <summary>
        /// Reading rebuilds and caches the bytes when the entries are dirty, so in-place edits show
        /// up only after MarkDirty. Assigning drops the parsed entries, so the next Entries read
        /// reparses the new bytes.
        /// </summary>
        public byte[] Raw
        {
            get
            {
                if (_entriesDirty)
                {
                    _raw = BuildRawFromEntries();
                    _entriesDirty = false;
                }
                return _raw;
            }
            set
            {
                _raw = value ?? new byte[0];
                _entries = null;
                _entriesDirty = false;
            }
        }

        /// <summary>
        /// Reading Size can trigger a rebuild through Raw.
        /// </summary>
        public long Size
        {
            get { return Raw.Length; }
        }

        /// <summary>
        /// Returns the same list on every later access; editing it leaves Raw unchanged until
        /// MarkDirty or SetEntries is called.
        /// </summary>
        public List<QuanoliaEntry> Entries
        {
            get
            {
                if (_entries == null)
                {
                    _entries = ParseEntries();
                }
                return _entries;
            }
        }

        /// <summary>
        /// A null list becomes an empty one, which reserializes to an empty array.
        /// </summary>
        public void SetEntries(List<QuanoliaEntry> entries)
        {
            _entries = entries ?? new List<QuanoliaEntry>();
            _entriesDirty = true;
        }

        /// <summary>
        /// Call this after editing entries in place. If the entries were never read, the rebuild
        /// parses the current bytes and writes them back out.
        /// </summary>
        public void MarkDirty()
        {
            _entriesDirty = true;
        }

        /// <summary>
        /// Any kind other than ResourcePack and EntryList, including Unknown, is parsed as a single
        /// file.
        /// </summary>
        private List<QuanoliaEntry> ParseEntries()
        {
            if (Kind == QuanoliaSectionKind.ResourcePack)
            {
                return QuanoliaLayout.ReadResourcePack(_raw);
            }
            if (Kind == QuanoliaSectionKind.EntryList)
            {
                QuanoliaLayoutInfo info = QuanoliaLayout.Info(_tag);
                return QuanoliaLayout.ReadEntryList(_raw, info.SeparatorTag, info.TypePrefix);
            }
            return QuanoliaLayout.ReadSingleAsEntry(_raw, _tag);
        }

        /// <summary>
        /// This runs before _raw is replaced, so the single-file writer sees the previous bytes
        /// when deciding where the name goes.
        /// </summary>
        private byte[] BuildRawFromEntries()
        {
            if (Kind == QuanoliaSectionKind.ResourcePack)
            {
                return QuanoliaLayout.WriteResourcePack(Entries);
            }
            if (Kind == QuanoliaSectionKind.EntryList)
            {
                QuanoliaLayoutInfo info = QuanoliaLayout.Info(_tag);
                return QuanoliaLayout.WriteEntryList(Entries, info.SeparatorTag, info.TypePrefix);
            }
            return QuanoliaLayout.WriteSingleFromEntries(Entries, _tag, _raw);
        }
    }
}
