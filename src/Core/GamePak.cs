using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace TortaNor.Core
{
    // Read-only access to the game archive, a standard ZIP. The central directory is located through
    // the end-of-central-directory record near the end of the file, all member names/offsets/sizes/
    // methods are read into an index, and lookups are a dictionary hit plus a seek+read (+deflate).
    // Names are matched case-insensitively; slashes are normalised to '/'. Only STORED and DEFLATEd
    // members are decoded; any other method yields null for that member.
    internal sealed class GamePak : IDisposable
    {
        private sealed class Entry
        {
            public string Name;
            public ushort Method;     // 0 = stored, 8 = deflate, anything else = unsupported
            public uint CompSize;
            public uint UncompSize;
            public uint LocalOffset;  // offset of the local file header within the pak
        }

        public readonly string Path;
        private readonly FileStream _fs;
        private readonly List<Entry> _entries = new List<Entry>();                               // central-dir order
        private readonly Dictionary<string, Entry> _byName = new Dictionary<string, Entry>(StringComparer.OrdinalIgnoreCase);

        public GamePak(string path)
        {
            Path = path;
            _fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            try { LoadIndex(); }
            catch { _fs.Dispose(); throw; }
        }

        public int Count { get { return _entries.Count; } }

        public List<string> Names()
        {
            var r = new List<string>(_entries.Count);
            for (int i = 0; i < _entries.Count; i++) r.Add(_entries[i].Name);
            return r;
        }

        public bool Contains(string name)
        {
            return !string.IsNullOrEmpty(name) && _byName.ContainsKey(name.Replace('\\', '/').TrimStart('/'));
        }

        // The full uncompressed content of a member, or null if it does not exist / cannot be decoded.
        public byte[] Read(string name)
        {
            Entry e;
            if (string.IsNullOrEmpty(name) || !_byName.TryGetValue(name.Replace('\\', '/').TrimStart('/'), out e)) return null;
            lock (_fs)
            {
                _fs.Position = e.LocalOffset;
                byte[] lfh = new byte[30];
                ReadFull(lfh, 0, 30);
                if (BitConverter.ToUInt32(lfh, 0) != 0x04034b50) return null;        // "PK\x03\x04"
                int nameLen = BitConverter.ToUInt16(lfh, 26), extraLen = BitConverter.ToUInt16(lfh, 28);
                _fs.Position = e.LocalOffset + 30 + nameLen + extraLen;             // data follows the variable header
                byte[] comp = new byte[e.CompSize];
                ReadFull(comp, 0, comp.Length);
                if (e.Method == 0) return comp;                                      // stored
                if (e.Method == 8) return Inflate(comp, (int)e.UncompSize);          // deflate
                return null;
            }
        }

        // Read() decoded as ANSI text.
        public string ReadText(string name)
        {
            byte[] b = Read(name);
            return b == null ? "" : ByteUtil.ToAnsi(b);
        }

        // The first `maxBytes` of the member's content (stored → a plain prefix read; deflated → a
        // partial inflate that stops early). Returns null for a missing member or an unsupported
        // method; may return fewer than maxBytes for short members.
        public byte[] ReadHead(string name, int maxBytes)
        {
            Entry e;
            if (string.IsNullOrEmpty(name) || maxBytes <= 0 || !_byName.TryGetValue(name.Replace('\\', '/').TrimStart('/'), out e)) return null;
            lock (_fs)
            {
                _fs.Position = e.LocalOffset;
                byte[] lfh = new byte[30];
                ReadFull(lfh, 0, 30);
                if (BitConverter.ToUInt32(lfh, 0) != 0x04034b50) return null;
                int nameLen = BitConverter.ToUInt16(lfh, 26), extraLen = BitConverter.ToUInt16(lfh, 28);
                long dataPos = e.LocalOffset + 30 + nameLen + extraLen;
                _fs.Position = dataPos;

                if (e.Method == 0)                                                   // stored: plain prefix
                {
                    int want = (int)Math.Min(maxBytes, (long)e.CompSize);
                    if (want <= 0) return null;
                    byte[] prefix = new byte[want];
                    ReadFull(prefix, 0, want);
                    return prefix;
                }
                if (e.Method == 8)
                {
                    // Deflate: inflate only until `maxBytes` are out, then stop (no pass over the
                    // whole member). One continuous stream straight from the pak — no member buffer.
                    byte[] head = new byte[maxBytes];
                    int got = 0;
                    using (var ds = new DeflateStream(_fs, CompressionMode.Decompress, true))
                    {
                        while (got < head.Length)
                        {
                            int r = ds.Read(head, got, head.Length - got);
                            if (r <= 0) break;
                            got += r;
                        }
                    }
                    if (got == 0) return null;
                    if (got < head.Length) Array.Resize(ref head, got);
                    return head;
                }
                return null;
            }
        }

        // Locate the central directory and load every central-dir record into the index.
        private void LoadIndex()
        {
            long len = _fs.Length;
            int cmtScan = (int)Math.Min(65557L, len);                                // EOCD is within the last 22+65535 bytes
            byte[] tail = new byte[cmtScan];
            _fs.Position = len - cmtScan;
            ReadFull(tail, 0, cmtScan);

            int eocd = -1;                                                           // latest EOCD signature (scan back)
            for (int i = cmtScan - 22; i >= 0; i--)
                if (tail[i] == 0x50 && tail[i + 1] == 0x4b && tail[i + 2] == 0x05 && tail[i + 3] == 0x06) { eocd = i; break; }
            if (eocd < 0) throw new InvalidDataException("not a zip: " + Path);

            int total = BitConverter.ToUInt16(tail, eocd + 10);
            long cdSize = BitConverter.ToUInt32(tail, eocd + 12);
            long cdOffset = BitConverter.ToUInt32(tail, eocd + 16);
            if (cdSize <= 0 || cdOffset <= 0 || cdOffset + cdSize > len) return;
            byte[] cd = new byte[cdSize];
            _fs.Position = cdOffset;
            ReadFull(cd, 0, cd.Length);

            int p = 0;
            for (int n = 0; n < total && p + 46 <= cd.Length; n++)                   // stop cleanly if the list is cut short
            {
                if (BitConverter.ToUInt32(cd, p) != 0x02014b50) return;              // "PK\x01\x02" (else: padding/garbage)
                var e = new Entry();
                e.Method = BitConverter.ToUInt16(cd, p + 10);
                e.CompSize = BitConverter.ToUInt32(cd, p + 20);
                e.UncompSize = BitConverter.ToUInt32(cd, p + 24);
                int nameLen = BitConverter.ToUInt16(cd, p + 28), extraLen = BitConverter.ToUInt16(cd, p + 30), commLen = BitConverter.ToUInt16(cd, p + 32);
                e.LocalOffset = BitConverter.ToUInt32(cd, p + 42);
                if (p + 46 + nameLen > cd.Length) return;
                e.Name = Encoding.UTF8.GetString(cd, p + 46, nameLen).Replace('\\', '/').TrimStart('/');
                if (e.Name.Length > 0 && !_byName.ContainsKey(e.Name)) { _byName[e.Name] = e; _entries.Add(e); }
                p += 46 + nameLen + extraLen + commLen;
            }
        }

        // Read until `count` bytes arrive or EOF (a plain Read may legally return fewer).
        private void ReadFull(byte[] buffer, int offset, int count)
        {
            int done = 0;
            while (done < count)
            {
                int r = _fs.Read(buffer, offset + done, count - done);
                if (r <= 0) return;
                done += r;
            }
        }

        private static byte[] Inflate(byte[] data, int size)
        {
            using (var ms = new MemoryStream(data))
            using (var ds = new DeflateStream(ms, CompressionMode.Decompress))
            using (var outMs = new MemoryStream(size > 0 ? size : 4096))
            {
                var buf = new byte[81920];
                for (; ; ) { int r = ds.Read(buf, 0, buf.Length); if (r <= 0) break; outMs.Write(buf, 0, r); }
                return outMs.ToArray();
            }
        }

        public void Dispose()
        {
            try { _fs.Dispose(); } catch { }
        }
    }
}
