/*
 * Reads and writes a package file held as bytes: Parse or Load splits the data at a container
 * marker into raw header bytes, an ordered list of bracket-tagged sections and raw trailer bytes,
 * and Build or Save joins them back in that order. The header is read as a name and display pair,
 * split at the first '='. The trailer is decoded into entries by QuanoliaLayout only when first
 * asked for. Edits to those entries reach the bytes only through the dirty flag, which the
 * TrailerRaw getter checks before re-encoding.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace TortaNor.Core
{
    /// <summary>
    /// A whole package file: a header ("name=display"), a start marker, a chain of tagged sections,
    /// an end marker and a dds trailer.
    ///
    /// Named sections can be repeated, so we parse them into an ordered list rather than a map.
    /// </summary>
    public sealed class QuanoliaPackage
    {
        private byte[] _headerRaw = new byte[0];
        private readonly List<QuanoliaSection> _sections = new List<QuanoliaSection>();

        /// <summary>Bytes before the first marker.</summary>
        public byte[] HeaderRaw
        {
            get { return _headerRaw; }
            // Never null, because the setter swaps null for an empty array, so Build and the name
            // getters can read it directly.
            set { _headerRaw = value ?? new byte[0]; }
        }

        public List<QuanoliaSection> Sections
        {
            get { return _sections; }
        }

        private byte[] _trailerRaw = new byte[0];
        /// <summary>
        /// Decoded trailer cache; null means the entries have not yet been decoded from
        /// _trailerRaw, and the next TrailerEntries read decodes them.
        /// </summary>
        private List<QuanoliaEntry> _trailerEntries;
        /// <summary>
        /// Set when the entries are newer than _trailerRaw; cleared once the getter re-encodes them
        /// or new raw trailer bytes are assigned.
        /// </summary>
        private bool _trailerDirty;

        public byte[] TrailerRaw
        {
            get
            {
                if (_trailerDirty)
                {
                    // Re-encoding happens here, when the bytes are read, so every reader of
                    // TrailerRaw, including Build, HasContent and TotalPayload, sees entry edits
                    // once the dirty flag is set.
                    _trailerRaw = QuanoliaLayout.WriteDdsTrailer(TrailerEntries);
                    _trailerDirty = false;
                }
                return _trailerRaw;
            }
            set
            {
                _trailerRaw = value ?? new byte[0];
                // Dropping the cached entries makes the next TrailerEntries read decode these new
                // bytes instead of returning stale entries.
                _trailerEntries = null;
                _trailerDirty = false;
            }
        }

        public List<QuanoliaEntry> TrailerEntries
        {
            get { return _trailerEntries ?? (_trailerEntries = QuanoliaLayout.ReadDdsTrailer(_trailerRaw)); }
        }

        /// <summary>
        /// Needed after changing the list from TrailerEntries in place; without it TrailerRaw keeps
        /// returning the old bytes.
        /// </summary>
        public void MarkTrailerDirty() { _trailerDirty = true; }

        public void SetTrailerEntries(List<QuanoliaEntry> entries)
        {
            _trailerEntries = entries ?? new List<QuanoliaEntry>();
            _trailerDirty = true;
        }

        /// <summary>
        /// The header is "NAME" or "NAME=Display Name".
        /// </summary>
        public string PackageName
        {
            get
            {
                string h = ByteUtil.ToAnsi(_headerRaw);
                int e = h.IndexOf('=');
                // For header bytes "ABC=Alpha" this returns "ABC"; with no '=' the whole header is
                // both name and display.
                return e >= 0 ? h.Substring(0, e) : h;
            }
            // Setting the name to "X" on header "ABC" gives "X=ABC", because DisplayName still
            // reads the whole old header.
            set { RebuildHeader(value, DisplayName); }
        }

        public string DisplayName
        {
            get
            {
                string h = ByteUtil.ToAnsi(_headerRaw);
                int e = h.IndexOf('=');
                return e >= 0 ? h.Substring(e + 1) : h;
            }
            set { RebuildHeader(PackageName, value); }
        }

        private void RebuildHeader(string name, string display)
        {
            name = name ?? "";
            // An empty display falls back to the name, so the header always takes the
            // "name=display" form, e.g. "X=X".
            display = string.IsNullOrEmpty(display) ? name : display;
            _headerRaw = ByteUtil.FromAnsi(name + "=" + display);
        }

        public QuanoliaSection Find(string tag)
        {
            // Matching is case-insensitive and returns the first match only, so later sections
            // with a repeated tag are not reached here.
            for (int i = 0; i < _sections.Count; i++)
                if (string.Equals(_sections[i].Tag, tag, StringComparison.OrdinalIgnoreCase)) return _sections[i];
            return null;
        }

        public QuanoliaSection Ensure(string tag)
        {
            QuanoliaSection s = Find(tag);
            if (s == null)
            {
                // A new section starts with an empty body and is appended, so Build writes it
                // last, just before the end marker.
                s = new QuanoliaSection(tag, new byte[0], QuanoliaLayout.KindOf(tag));
                _sections.Add(s);
            }
            return s;
        }

        public bool HasContent
        {
            get
            {
                for (int i = 0; i < _sections.Count; i++)
                    if (_sections[i].Size > 0) return true;
                // Reading TrailerRaw may first re-encode pending trailer entries.
                return TrailerRaw.Length > 0;
            }
        }

        public long TotalPayload
        {
            get
            {
                long n = _headerRaw.Length + TrailerRaw.Length;
                for (int i = 0; i < _sections.Count; i++) n += _sections[i].Size;
                // Adds two markers, each counted as the container tag plus its two bracket bytes,
                // for the start and end markers that Build writes.
                return n + ((2 + Secrets.S(Secrets.Container).Length) * 2);
            }
        }

        /// <summary>
        /// Split a package file into header, section contents and trailer by walking the marker chain.
        /// </summary>
        public static QuanoliaPackage Parse(byte[] data)
        {
            if (data == null || data.Length == 0) throw new InvalidDataException("empty package stream");

            byte[] marker = Secrets.Marker(Secrets.Container);
            int firstMarker = ByteUtil.IndexOf(data, marker, 0);

            var pkg = new QuanoliaPackage();
            // Without a start marker there is no header, and the whole input is searched for known
            // tagged sections instead.
            if (firstMarker < 0)
            {
                pkg._headerRaw = new byte[0];
                pkg._trailerRaw = new byte[0];
                ParseTrailerAsSections(pkg, data);
                return pkg;
            }

            pkg._headerRaw = ByteUtil.Slice(data, 0, firstMarker);
            int pos = firstMarker + marker.Length;
            // safety caps the walk at 4096 sections, so malformed data cannot keep the loop going
            // without end.
            int safety = 0;

            while (pos < data.Length && safety++ < 4096)
            {
                // Anything that is not a tag stops the walk, and the bytes from here on become the
                // trailer.
                if (data[pos] != (byte)'[') break;
                int end = pos + 1;
                while (end < data.Length && data[end] != (byte)']')
                {
                    byte b = data[end];
                    // Tag characters are ASCII letters, digits, underscore and dot; any other byte
                    // before ']' means this is not a tag.
                    bool word = (b >= 'a' && b <= 'z') || (b >= 'A' && b <= 'Z') || (b >= '0' && b <= '9') || b == '_' || b == '.';
                    if (!word) break;
                    end++;
                }
                if (end >= data.Length || data[end] != (byte)']') break;
                string tag = ByteUtil.ToAscii(data, pos + 1, end - pos - 1);
                int after = end + 1;
                // The container tag closes the section chain, and the bytes after it become the
                // trailer.
                if (tag == Secrets.S(Secrets.Container)) { pos = after; break; }

                byte[] markerThere = ByteUtil.FromAnsi("[" + tag + "]");
                // A section's body ends at the next copy of its own tag, e.g. "[abc]body[abc]"
                // gives tag "abc" and body "body".
                int closing = ByteUtil.IndexOf(data, markerThere, after);
                if (closing < 0)
                {
                    // No closing marker: take everything up to the next known section tag or the end marker.
                    int nextTag = NextSectionStart(data, after, tag);
                    // HasClosingMarker false makes Build write back no closing tag, so the rebuilt
                    // bytes keep this layout.
                    var s2 = new QuanoliaSection(tag, ByteUtil.Slice(data, after, (nextTag < 0 ? data.Length : nextTag) - after),
                                             QuanoliaLayout.KindOf(tag)) { HasClosingMarker = false };
                    pkg._sections.Add(s2);
                    // With no later tag the section runs to the end of the input, which leaves an
                    // empty trailer.
                    if (nextTag < 0) { pos = data.Length; break; }
                    pos = nextTag;
                    continue;
                }

                byte[] body = ByteUtil.Slice(data, after, closing - after);
                pkg._sections.Add(new QuanoliaSection(tag, body, QuanoliaLayout.KindOf(tag)));
                pos = closing + markerThere.Length;
            }

            pkg._trailerRaw = ByteUtil.Slice(data, pos, data.Length - pos);
            return pkg;
        }

        private static int NextSectionStart(byte[] data, int from, string selfTag)
        {
            Secrets.Marker(Secrets.Container);
            // Scans byte by byte for a bracketed tag, skipping the section's own tag and tags
            // unknown to QuanoliaLayout; the position of the container tag or a known section tag
            // is returned.
            for (int p = from; p + 1 < data.Length; p++)
            {
                if (data[p] != (byte)'[') continue;
                int e = p + 1;
                while (e < data.Length && data[e] != (byte)']')
                {
                    byte b = data[e];
                    bool word = (b >= 'a' && b <= 'z') || (b >= 'A' && b <= 'Z') || (b >= '0' && b <= '9') || b == '_' || b == '.';
                    if (!word) break;
                    e++;
                }
                if (e >= data.Length || data[e] != (byte)']') continue;
                string tag = ByteUtil.ToAscii(data, p + 1, e - p - 1);
                // Jumping to the closing bracket resumes the scan just after this tag.
                if (tag == selfTag) { p = e; continue; }
                if (tag == Secrets.S(Secrets.Container)) return p;
                if (QuanoliaLayout.IsSectionTag(tag)) return p;
                p = e;
            }
            return -1;
        }

        /// <summary>
        /// A package without the start marker: pick known sections, each enclosed by its tag, out of the data.
        /// </summary>
        private static void ParseTrailerAsSections(QuanoliaPackage pkg, byte[] data)
        {
            string[] tags = QuanoliaLayout.KnownSectionTags();
            int from = 0;
            // Tags are tried in the order KnownSectionTags gives them, and each search starts
            // after the last section found, so a section lying before an earlier match is not
            // picked up.
            foreach (string t in tags)
            {
                byte[] m = ByteUtil.FromAnsi("[" + t + "]");
                int at = ByteUtil.IndexOf(data, m, from);
                if (at < 0) continue;
                int closing = ByteUtil.IndexOf(data, m, at + m.Length);
                // A tag with no second copy is skipped, and its bytes stay in the trailer.
                if (closing < 0) continue;
                pkg._sections.Add(new QuanoliaSection(t, ByteUtil.Slice(data, at + m.Length, closing - at - m.Length),
                                                 QuanoliaLayout.KindOf(t)));
                from = closing + m.Length;
            }
            // If nothing matched, the whole input is the trailer; otherwise only the bytes after
            // the last matched section are.
            if (pkg.Sections.Count == 0) pkg._trailerRaw = data;
            else pkg._trailerRaw = ByteUtil.Slice(data, from, data.Length - from);
        }

        public byte[] Build()
        {
            byte[] marker = Secrets.Marker(Secrets.Container);
            var parts = new List<byte[]>();
            parts.Add(_headerRaw);
            // Markers are always written, so a package parsed without them gains start and end
            // markers on Build.
            parts.Add(marker);
            for (int i = 0; i < _sections.Count; i++)
            {
                QuanoliaSection sec = _sections[i];
                // An empty tag writes no bracket bytes at all.
                byte[] tag = sec.Tag.Length == 0 ? new byte[0] : ByteUtil.FromAnsi("[" + sec.Tag + "]");
                parts.Add(tag);
                parts.Add(sec.Raw);
                // The same tag bytes close the section, matching the form that Parse looks for.
                if (sec.HasClosingMarker) parts.Add(tag);
            }
            parts.Add(marker);
            parts.Add(TrailerRaw);
            return ByteUtil.Concat(parts.ToArray());
        }

        public static QuanoliaPackage Load(string path) { return Parse(File.ReadAllBytes(path)); }

        public void Save(string path)
        {
            // The parent directory is created first so that WriteAllBytes has somewhere to write.
            ByteUtil.EnsureParentDirectory(path);
            File.WriteAllBytes(path, Build());
        }

        public string Describe()
        {
            var b = new StringBuilder();
            b.AppendLine("header      : " + ByteUtil.ToAnsi(_headerRaw) + "   (name=" + PackageName + ", display=" + DisplayName + ")");
            b.AppendLine("sections    : " + _sections.Count);
            for (int i = 0; i < _sections.Count; i++)
            {
                QuanoliaSection s = _sections[i];
                // Sections of kind Unknown or Raw count as one entry when non-empty and zero
                // otherwise, and their entries are not listed.
                int n = (s.Kind == QuanoliaSectionKind.Unknown || s.Kind == QuanoliaSectionKind.Raw)
                      ? (s.Raw.Length == 0 ? 0 : 1) : s.Entries.Count;
                b.AppendLine(string.Format("  [{0}]  kind={1}  bytes={2}  entries={3}", s.Tag, s.Kind, s.Raw.Length, n));
                if (s.Kind == QuanoliaSectionKind.Unknown || s.Kind == QuanoliaSectionKind.Raw) continue;
                List<QuanoliaEntry> ents = s.Entries;
                // At most six entries per section, and below at most twelve trailer entries, are
                // listed to keep the text short.
                int show = Math.Min(ents.Count, 6);
                for (int j = 0; j < show; j++)
                    b.AppendLine(string.Format("       #{0} {1} ({2}) typeTag={3}", j, ents[j].Name, ByteUtil.DescribeBytes(ents[j].Size), ents[j].HasTypePrefix));
                if (ents.Count > show) b.AppendLine("       ... " + (ents.Count - show) + " more");
            }
            byte[] trailer = TrailerRaw;
            b.AppendLine("trailer     : " + trailer.Length + " bytes, " + TrailerEntries.Count + " dds entries");
            for (int i = 0; i < TrailerEntries.Count && i < 12; i++)
                b.AppendLine(string.Format("       * {0} ({1})", TrailerEntries[i].Name, ByteUtil.DescribeBytes(TrailerEntries[i].Size)));
            return b.ToString();
        }
    }
}
