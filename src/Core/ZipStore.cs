/*
 * Reads and writes ZIP archives by hand, using the little-endian record layout. The writers
 * deflate each entry in memory and take the CRC-32 of the uncompressed bytes. They then write
 * every local header with its data, then one central directory record per entry carrying the
 * offset recorded earlier, then an end record pointing back at that directory. The readers load
 * the whole file, scan backward for the end record, and walk the central directory into
 * CentralEntry objects. Extract then seeks each matched entry's local offset and returns Stored
 * data as is or inflates Deflate data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace TortaNor.Core
{
    /// <summary>
    /// 最小的 ZIP 读写：写入时每个条目都用 Deflate 压缩、文件名按 UTF-8 存；
    /// 读取时解析中央目录，支持 Stored 与 Deflate 两种方式。
    /// </summary>
    public static class ZipStore
    {
        /// <summary>
        /// BinaryWriter writes these little-endian, so this value lands on disk as bytes 50 4B 03
        /// 04; ReadCentral's byte scan for 50 4B 05 06 relies on the same order for the end
        /// signature.
        /// </summary>
        private const uint LocalHeaderSignature = 0x04034B50;
        private const uint CentralHeaderSignature = 0x02014B50;
        private const uint EndOfCentralSignature = 0x06054B50;
        /// <summary>
        /// Written as both the "made by" and "needed to extract" version in every header.
        /// </summary>
        private const ushort ZipVersion = 20;
        /// <summary>
        /// General-purpose bit 11 tells readers the name bytes are UTF-8, which matches the
        /// Encoding.UTF8 used for every entry name.
        /// </summary>
        private const ushort Utf8NameFlag = 0x0800;
        private const ushort MethodStored = 0;
        private const ushort MethodDeflate = 8;
        /// <summary>
        /// Fixed byte counts of each record before its variable name, extra and comment fields; the
        /// writers below emit exactly these counts.
        /// </summary>
        private const int LocalHeaderSize = 30;
        private const int CentralHeaderSize = 46;
        private const int EndOfCentralSize = 22;
        /// <summary>
        /// The end record's comment length is a ushort, so the record must start within the last 22
        /// + 65535 bytes; ReadCentral bounds its backward scan with this.
        /// </summary>
        private const int MaxCommentLength = 65535;

        /// <summary>
        /// Filled on the first CRC call and reused afterwards.
        /// </summary>
        private static uint[] _crcTable;

        private static uint[] CrcTable()
        {
            if (_crcTable != null)
            {
                return _crcTable;
            }

            uint[] table = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint value = n;
                for (int bit = 0; bit < 8; bit++)
                {
                    // Standard reflected CRC-32 step with polynomial 0xEDB88320: shift right and
                    // XOR in the polynomial when the dropped low bit was 1; entry 0 stays 0.
                    value = (value & 1u) != 0 ? 0xEDB88320u ^ (value >> 1) : value >> 1;
                }
                table[n] = value;
            }
            _crcTable = table;
            return table;
        }

        public static uint Crc32(byte[] data)
        {
            uint[] table = CrcTable();
            // The register starts at all ones and is inverted at the end, so empty input yields
            // 0xFFFFFFFF ^ 0xFFFFFFFF = 0.
            uint crc = uint.MaxValue;
            for (int i = 0; i < data.Length; i++)
            {
                // One table lookup per byte, indexed by the low byte of register XOR input.
                crc = table[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
            }
            return crc ^ uint.MaxValue;
        }

        /// <summary>写出只含一个条目的 ZIP。</summary>
        public static void CreateFromFile(string zipPath, string entryName, byte[] data)
        {
            // Null data is written as an empty entry rather than rejected; entryName must be
            // non-null.
            if (data == null)
            {
                data = new byte[0];
            }

            // ZIP names use '/' as separator, so Windows-style backslashes are converted before
            // UTF-8 encoding.
            byte[] name = Encoding.UTF8.GetBytes(entryName.Replace('\\', '/'));
            byte[] packed = Deflate(data);
            // The CRC covers the uncompressed bytes, not the deflated ones, as readers verify it
            // after inflating.
            uint crc = Crc32(data);
            ushort time, date;
            DosNow(out time, out date);

            ByteUtil.EnsureParentDirectory(zipPath);
            using (FileStream fs = new FileStream(zipPath, FileMode.Create, FileAccess.Write))
            using (BinaryWriter writer = new BinaryWriter(fs))
            {
                // FileMode.Create truncates, so the only entry's local header always starts at
                // offset 0.
                long localOffset = 0;
                WriteLocalHeader(writer, time, date, crc, (uint)packed.Length, (uint)data.Length, name);
                writer.Write(packed);

                // The central directory begins right after the compressed data; its start and
                // length feed the end record.
                long centralStart = fs.Position;
                WriteCentralHeader(writer, time, date, crc, (uint)packed.Length, (uint)data.Length, name, (uint)localOffset);
                // For one entry named "a.txt" this is 46 + 5 = 51 bytes.
                long centralSize = fs.Position - centralStart;
                WriteEndOfCentral(writer, 1, (uint)centralSize, (uint)centralStart);
            }
        }

        /// <summary>写出多个条目的 ZIP；名字与内容按下标一一对应。</summary>
        public static void CreateFromEntries(string zipPath, IList<string> names, IList<byte[]> datas)
        {
            // Names and datas are paired by index, so unequal counts are rejected before any file
            // is created.
            if (names == null || datas == null || names.Count != datas.Count)
            {
                throw new ArgumentException("names/datas mismatch");
            }
            // The end record stores the entry count as a ushort, which bounds how many entries can
            // be written.
            if (names.Count > 65534)
            {
                throw new InvalidOperationException("too many entries");
            }

            ushort time, date;
            DosNow(out time, out date);

            ByteUtil.EnsureParentDirectory(zipPath);
            using (FileStream fs = new FileStream(zipPath, FileMode.Create, FileAccess.Write))
            using (BinaryWriter writer = new BinaryWriter(fs))
            {
                int count = names.Count;
                // Per-entry results are kept because the central records, written after all data,
                // repeat each entry's CRC, sizes, name and offset.
                long[] offsets = new long[count];
                byte[][] packed = new byte[count][];
                uint[] crcs = new uint[count];
                uint[] sizes = new uint[count];
                byte[][] entryNames = new byte[count][];

                for (int i = 0; i < count; i++)
                {
                    // A null content becomes an empty entry and a null name becomes an empty name.
                    byte[] data = datas[i] ?? new byte[0];
                    packed[i] = Deflate(data);
                    crcs[i] = Crc32(data);
                    sizes[i] = (uint)data.Length;
                    entryNames[i] = Encoding.UTF8.GetBytes((names[i] ?? "").Replace('\\', '/'));
                    // Captured before the local header is written, since the central record must
                    // point at the header's first byte.
                    offsets[i] = fs.Position;

                    WriteLocalHeader(writer, time, date, crcs[i], (uint)packed[i].Length, sizes[i], entryNames[i]);
                    writer.Write(packed[i]);
                }

                long centralStart = fs.Position;
                // Central records follow the same order as the local entries.
                for (int i = 0; i < count; i++)
                {
                    WriteCentralHeader(writer, time, date, crcs[i], (uint)packed[i].Length, sizes[i], entryNames[i], (uint)offsets[i]);
                }
                long centralSize = fs.Position - centralStart;
                WriteEndOfCentral(writer, (ushort)count, (uint)centralSize, (uint)centralStart);
            }
        }

        /// <summary>
        /// Emits the 30-byte fixed part (4+2+2+2+2+2+4+4+4+2+2) followed by the name; the method is
        /// always Deflate, even for empty data.
        /// </summary>
        private static void WriteLocalHeader(BinaryWriter writer, ushort time, ushort date, uint crc, uint packedSize, uint size, byte[] name)
        {
            writer.Write(LocalHeaderSignature);
            writer.Write(ZipVersion);
            writer.Write(Utf8NameFlag);
            writer.Write(MethodDeflate);
            writer.Write(time);
            writer.Write(date);
            writer.Write(crc);
            writer.Write(packedSize);
            writer.Write(size);
            writer.Write((ushort)name.Length);
            writer.Write((ushort)0);   // extra 长度
            writer.Write(name);
        }

        /// <summary>
        /// Emits the 46-byte fixed part plus the name, with comment, disk and attribute fields
        /// zeroed and the offset of the matching local header.
        /// </summary>
        private static void WriteCentralHeader(BinaryWriter writer, ushort time, ushort date, uint crc, uint packedSize, uint size, byte[] name, uint localOffset)
        {
            writer.Write(CentralHeaderSignature);
            writer.Write(ZipVersion);  // made by
            writer.Write(ZipVersion);  // needed
            writer.Write(Utf8NameFlag);
            writer.Write(MethodDeflate);
            writer.Write(time);
            writer.Write(date);
            writer.Write(crc);
            writer.Write(packedSize);
            writer.Write(size);
            writer.Write((ushort)name.Length);
            writer.Write((ushort)0);   // extra 长度
            writer.Write((ushort)0);   // 注释长度
            writer.Write((ushort)0);   // 起始磁盘
            writer.Write((ushort)0);   // 内部属性
            writer.Write(0u);          // 外部属性
            writer.Write(localOffset);
            writer.Write(name);
        }

        /// <summary>
        /// Emits the 22-byte end record: two zero disk numbers, the same count for this disk and in
        /// total, directory size and start, and a zero comment length, so the record ends the file.
        /// </summary>
        private static void WriteEndOfCentral(BinaryWriter writer, ushort count, uint centralSize, uint centralStart)
        {
            writer.Write(EndOfCentralSignature);
            writer.Write((ushort)0);
            writer.Write((ushort)0);
            writer.Write(count);
            writer.Write(count);
            writer.Write(centralSize);
            writer.Write(centralStart);
            writer.Write((ushort)0);
        }

        /// <summary>
        /// DeflateStream writes raw deflate with no zlib header, which is what ZIP method 8
        /// expects.
        /// </summary>
        private static byte[] Deflate(byte[] data)
        {
            using (MemoryStream output = new MemoryStream())
            {
                // leaveOpen is true so disposing the DeflateStream flushes its final block into
                // output while output is still usable for ToArray.
                using (DeflateStream ds = new DeflateStream(output, CompressionMode.Compress, true))
                {
                    ds.Write(data, 0, data.Length);
                }
                return output.ToArray();
            }
        }

        /// <summary>
        /// Only the first count bytes are treated as input; size is just a capacity hint, falling
        /// back to 4096 when it is 0.
        /// </summary>
        private static byte[] Inflate(byte[] data, int count, int size)
        {
            using (MemoryStream input = new MemoryStream(data, 0, count))
            using (DeflateStream ds = new DeflateStream(input, CompressionMode.Decompress))
            using (MemoryStream output = new MemoryStream(size > 0 ? size : 4096))
            {
                ds.CopyTo(output, 81920);
                return output.ToArray();
            }
        }

        private static void DosNow(out ushort time, out ushort date)
        {
            DateTime now = DateTime.Now;
            // DOS time packs hour into 5 bits, minute into 6 and seconds halved into 5; 14:30:45
            // gives (14<<11)|(30<<5)|22 = 29654.
            time = (ushort)((now.Hour << 11) | (now.Minute << 5) | (now.Second / 2));
            // DOS date packs years since 1980 into 7 bits, month into 4 and day into 5, using
            // local time.
            date = (ushort)(((now.Year - 1980) << 9) | (now.Month << 5) | now.Day);
        }

        /// <summary>
        /// Returns names in central directory order, including any duplicates.
        /// </summary>
        public static List<string> List(string zipPath)
        {
            List<CentralEntry> entries = ReadCentral(zipPath);
            List<string> names = new List<string>();
            for (int i = 0; i < entries.Count; i++)
            {
                names.Add(entries[i].Name);
            }
            return names;
        }

        /// <summary>按扩展名的优先顺序找出包里的数据包条目；没有就返回空串。</summary>
        public static string FindPackageName(string zipPath)
        {
            // Suffix order outranks entry order: a ".mow_bak" entry listed first still loses to a
            // later ".mow_quanolia" entry.
            List<CentralEntry> entries = ReadCentral(zipPath);
            string[] suffixes = new string[] { ".mow_quanolia", ".mow_bak" };
            for (int s = 0; s < suffixes.Length; s++)
            {
                for (int i = 0; i < entries.Count; i++)
                {
                    string name = entries[i].Name;
                    if (name.EndsWith(suffixes[s], StringComparison.OrdinalIgnoreCase))
                    {
                        return name;
                    }
                }
            }
            return "";
        }

        /// <summary>把 ZIP 里的一个条目读成内存字节（名字不分大小写）。</summary>
        public static byte[] Extract(string zipPath, string entryName)
        {
            // The central directory is parsed from a full read of the file first; the file is then
            // reopened for seeking to the entry's data.
            List<CentralEntry> entries = ReadCentral(zipPath);
            using (FileStream fs = new FileStream(zipPath, FileMode.Open, FileAccess.Read))
            {
                for (int i = 0; i < entries.Count; i++)
                {
                    CentralEntry entry = entries[i];
                    // Case-insensitive match; with duplicate names the first in directory order
                    // wins.
                    if (!string.Equals(entry.Name, entryName, StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }

                    fs.Position = entry.LocalOffset;
                    BinaryReader reader = new BinaryReader(fs);
                    // The central offset must land on a local header, otherwise the archive is
                    // rejected.
                    if (reader.ReadUInt32() != LocalHeaderSignature)
                    {
                        throw new InvalidDataException("bad local header");
                    }
                    // 版本、标志、方法、时间、日期、CRC、两个长度——以中央目录为准，这里跳过
                    reader.ReadUInt16();
                    reader.ReadUInt16();
                    reader.ReadUInt16();
                    reader.ReadUInt16();
                    reader.ReadUInt16();
                    reader.ReadUInt32();
                    reader.ReadUInt32();
                    reader.ReadUInt32();
                    // The local header's own name and extra lengths are used because the extra
                    // field here can differ in length from the central copy.
                    ushort nameLength = reader.ReadUInt16();
                    ushort extraLength = reader.ReadUInt16();
                    // Data starts after the fixed header and both variable fields; name length 5
                    // and extra length 0 at offset 0 give data at 35.
                    fs.Position = (long)entry.LocalOffset + LocalHeaderSize + nameLength + extraLength;

                    // The compressed size comes from the central record, which the skipped local
                    // fields are not checked against.
                    byte[] buffer = new byte[entry.CompSize];
                    int read = 0;
                    // Stream.Read may return fewer bytes than asked, so it loops; at end of file
                    // it stops with read below the buffer length.
                    while (read < buffer.Length)
                    {
                        int n = fs.Read(buffer, read, buffer.Length - read);
                        if (n <= 0)
                        {
                            break;
                        }
                        read += n;
                    }

                    if (entry.Method == MethodStored)
                    {
                        return buffer;
                    }
                    if (entry.Method != MethodDeflate)
                    {
                        throw new InvalidDataException("unsupported zip method " + entry.Method);
                    }
                    // Passing read keeps Inflate from reading the unfilled tail of the buffer.
                    return Inflate(buffer, read, (int)entry.UncompSize);
                }
            }
            // Reached only when no entry name matched.
            throw new FileNotFoundException("zip entry not found: " + entryName);
        }

        private static List<CentralEntry> ReadCentral(string zipPath)
        {
            byte[] bytes = File.ReadAllBytes(zipPath);

            int endPos = -1;
            // The scan never goes below 0; a file shorter than 22 bytes starts the loop at a
            // negative position, finds nothing and is rejected.
            int lowest = Math.Max(0, bytes.Length - (EndOfCentralSize + MaxCommentLength));
            // Scanning backward takes the signature nearest the end of the file.
            for (int p = bytes.Length - EndOfCentralSize; p >= lowest; p--)
            {
                if (bytes[p] == 0x50 && bytes[p + 1] == 0x4B && bytes[p + 2] == 0x05 && bytes[p + 3] == 0x06)
                {
                    endPos = p;
                    break;
                }
            }
            if (endPos < 0)
            {
                throw new InvalidDataException("not a zip archive");
            }

            // End record fields: +10 total entry count, +12 directory size (read and discarded),
            // +16 directory start offset.
            int count = BitConverter.ToUInt16(bytes, endPos + 10);
            BitConverter.ToUInt32(bytes, endPos + 12);
            uint centralStart = BitConverter.ToUInt32(bytes, endPos + 16);

            List<CentralEntry> entries = new List<CentralEntry>();
            int pos = (int)centralStart;
            // Stops at the declared count or when a full 46-byte header would run past the end of
            // the file.
            for (int i = 0; i < count && pos + CentralHeaderSize <= bytes.Length; i++)
            {
                // A wrong signature ends parsing quietly and returns the entries read so far.
                if (BitConverter.ToUInt32(bytes, pos) != CentralHeaderSignature)
                {
                    break;
                }

                CentralEntry entry = new CentralEntry();
                // Central header offsets: +10 method, +16 CRC, +20 compressed size, +24
                // uncompressed size, +28/+30/+32 name, extra and comment lengths, +42 local header
                // offset.
                entry.Method = BitConverter.ToUInt16(bytes, pos + 10);
                entry.Crc = BitConverter.ToUInt32(bytes, pos + 16);
                entry.CompSize = BitConverter.ToUInt32(bytes, pos + 20);
                entry.UncompSize = BitConverter.ToUInt32(bytes, pos + 24);
                int nameLength = BitConverter.ToUInt16(bytes, pos + 28);
                int extraLength = BitConverter.ToUInt16(bytes, pos + 30);
                int commentLength = BitConverter.ToUInt16(bytes, pos + 32);
                entry.LocalOffset = BitConverter.ToUInt32(bytes, pos + 42);
                // Names are always decoded as UTF-8, whether or not the entry sets bit 11.
                entry.Name = Encoding.UTF8.GetString(bytes, pos + CentralHeaderSize, nameLength);
                entries.Add(entry);

                // Each record's length is the fixed 46 bytes plus its three variable fields.
                pos += CentralHeaderSize + nameLength + extraLength + commentLength;
            }
            return entries;
        }

        /// <summary>
        /// One parsed central directory record, used by List, FindPackageName and Extract.
        /// </summary>
        private sealed class CentralEntry
        {
            public string Name;
            public ushort Method;
            public uint Crc;
            public uint CompSize;
            public uint UncompSize;
            public uint LocalOffset;
        }
    }
}
