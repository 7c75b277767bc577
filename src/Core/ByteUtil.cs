/*
 * Helpers for handling raw game bytes: converting between bytes and strings through one cached
 * code page, searching and slicing byte arrays, formatting hex and sizes, and building Windows
 * path names. SplitAll uses IndexOf and Slice, and the ToAnsi overloads share the clamped range
 * logic. The only shared state is the lazily filled encoding cache.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace TortaNor.Core
{
    // Byte-oriented helpers around System.Text.Encoding. Game data is GBK, so every
    // string conversion funnels through `Ansi` (CP936) rather than .NET's UTF-8 default.
    internal static class ByteUtil
    {
        /// <summary>
        /// Filled on the first read of Ansi and reused afterwards, so the GetEncoding lookup and
        /// its fallback run once.
        /// </summary>
        private static Encoding _ansi;

        // Code page 936 (GBK), or the system ANSI code page where that is unavailable.
        public static Encoding Ansi
        {
            get
            {
                if (_ansi == null)
                {
                    // If code page 936 cannot be obtained and the call throws, Encoding.Default is
                    // used instead.
                    try { _ansi = Encoding.GetEncoding(936); }
                    catch { _ansi = Encoding.Default; }
                }
                return _ansi;
            }
        }

        public static byte[] FromAnsi(string text)
        {
            // A null string yields an empty array rather than an exception.
            if (text == null) return new byte[0];
            return Ansi.GetBytes(text);
        }

        public static string ToAnsi(byte[] data)
        {
            return ToAnsi(data, 0, data == null ? 0 : data.Length);
        }

        public static string ToAnsi(byte[] data, int offset, int count)
        {
            if (data == null || count <= 0) return "";
            if (offset < 0) offset = 0;
            // Shortens count so the read stops at the end of the array; a null array or a count of
            // zero or less gives "".
            if (offset + count > data.Length) count = data.Length - offset;
            return Ansi.GetString(data, offset, count);
        }

        // Render bytes as printable ASCII, '?' for anything else.
        public static string ToAscii(byte[] data, int offset, int count)
        {
            if (data == null || count <= 0) return "";
            var sb = new StringBuilder(count);
            for (int i = 0; i < count; i++)
            {
                byte b = data[offset + i];
                // Control bytes and anything above '~' become '?', so one character is appended
                // per byte.
                if (b < 0x20 || b > 0x7e) sb.Append('?');
                else sb.Append((char)b);
            }
            return sb.ToString();
        }

        // First index where `pattern` occurs in `data` at or after `start`. Naïve scan —
        // fine for small patterns.
        public static int IndexOf(byte[] data, byte[] pattern, int start)
        {
            return IndexOf(data, pattern, start, data == null ? 0 : data.Length);
        }

        public static int IndexOf(byte[] data, byte[] pattern, int start, int end)
        {
            if (data == null || pattern == null || pattern.Length == 0) return -1;
            if (start < 0) start = 0;
            if (end > data.Length) end = data.Length;
            // end is exclusive, so the last possible start is end minus the pattern length; for 10
            // bytes and a 3-byte pattern, i runs up to 7.
            int last = end - pattern.Length;
            if (last < start) return -1;
            byte first = pattern[0];
            for (int i = start; i <= last; i++)
            {
                // Checks the first byte before comparing the rest of the pattern.
                if (data[i] != first) continue;
                bool ok = true;
                for (int j = 1; j < pattern.Length; j++)
                {
                    if (data[i + j] != pattern[j]) { ok = false; break; }
                }
                if (ok) return i;
            }
            return -1;
        }

        // Last index where `pattern` occurs in `data` ending at or before `end` (start of
        // the occurrence). Scans backwards down to `start`.
        public static int LastIndexOf(byte[] data, byte[] pattern, int start, int end)
        {
            if (data == null || pattern == null || pattern.Length == 0) return -1;
            if (end > data.Length) end = data.Length;
            int last = end - pattern.Length;
            if (last < start) return -1;
            byte first = pattern[0];
            // Walks from the highest possible start down to start, so the first hit found is the
            // one nearest end.
            for (int i = last; i >= start; i--)
            {
                if (data[i] != first) continue;
                bool ok = true;
                for (int j = 1; j < pattern.Length; j++)
                {
                    if (data[i + j] != pattern[j]) { ok = false; break; }
                }
                if (ok) return i;
            }
            return -1;
        }

        public static byte[] Slice(byte[] data, int offset, int count)
        {
            if (data == null || count <= 0) return new byte[0];
            if (offset < 0) offset = 0;
            // Clamps count as ToAnsi does, so a request past the end returns the bytes that
            // remain.
            if (offset + count > data.Length) count = data.Length - offset;
            var r = new byte[count];
            Buffer.BlockCopy(data, offset, r, 0, count);
            return r;
        }

        public static byte[] Concat(params byte[][] parts)
        {
            int total = 0;
            for (int i = 0; i < parts.Length; i++)
                if (parts[i] != null) total += parts[i].Length;
            var r = new byte[total];
            int pos = 0;
            for (int i = 0; i < parts.Length; i++)
            {
                if (parts[i] == null || parts[i].Length == 0) continue;
                Buffer.BlockCopy(parts[i], 0, r, pos, parts[i].Length);
                pos += parts[i].Length;
            }
            return r;
        }

        public static bool Equals(byte[] a, byte[] b)
        {
            // Two nulls are equal; a null and a non-null are not.
            if (a == null || b == null) return a == null && b == null;
            if (a.Length != b.Length) return false;
            for (int i = 0; i < a.Length; i++) if (a[i] != b[i]) return false;
            return true;
        }

        public static string ToHex(byte[] data)
        {
            if (data == null) return "";
            StringBuilder sb = new StringBuilder(data.Length * 2);
            for (int i = 0; i < data.Length; i++)
                sb.Append(data[i].ToString("X2"));
            return sb.ToString();
        }

        public static byte[] FromHex(string hex)
        {
            if (string.IsNullOrEmpty(hex)) return new byte[0];
            // Integer division drops a trailing odd digit: "ABC" gives one byte, 0xAB; a non-hex
            // pair makes Convert.ToByte throw.
            int n = hex.Length / 2;
            byte[] r = new byte[n];
            for (int i = 0; i < n; i++)
                r[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            return r;
        }

        // Make a string safe to use as a single path component.
        public static string SafeFileName(string name)
        {
            if (string.IsNullOrEmpty(name)) return "unnamed";
            StringBuilder sb = new StringBuilder(name.Length);
            for (int i = 0; i < name.Length; i++)
            {
                char c = name[i];
                // Control characters and the characters Windows forbids in file names each become
                // '_'; for example "a:b." becomes "a_b" once the trailing dot is trimmed.
                if (c < ' ' || c == '"' || c == '<' || c == '>' || c == '|' || c == '?' || c == '*' || c == '/' || c == '\\' || c == ':')
                    sb.Append('_');
                else
                    sb.Append(c);
            }
            // Trim trailing dots/spaces (invalid on Windows).
            string s = sb.ToString().TrimEnd('.', ' ');
            return s.Length == 0 ? "unnamed" : s;
        }

        // Combine a root directory with a relative file (game-relative, may use '/').
        public static string CombineRelative(string baseDir, string relative)
        {
            if (string.IsNullOrEmpty(relative)) return baseDir;
            // "C:\game\" with "/data/x.txt" gives "C:\game\data\x.txt": slashes are flipped and
            // separators trimmed on both sides so exactly one backslash joins the two parts.
            string rel = relative.Replace('/', '\\').TrimStart('\\');
            return baseDir.TrimEnd('\\') + "\\" + rel;
        }

        public static void EnsureParentDirectory(string fullPath)
        {
            string dir = Path.GetDirectoryName(fullPath);
            // GetDirectoryName gives null or empty for a bare file name or a root, and nothing is
            // created then.
            if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
                Directory.CreateDirectory(dir);
        }

        // Human friendly size: 900 B, 142.9 KB, 3.8 MB.
        public static string DescribeBytes(long bytes)
        {
            if (bytes < 1024L) return bytes.ToString() + " B";
            // 146330 bytes gives 142.90 KB and prints as "142.9 KB"; ToString with no culture uses
            // the current culture's decimal separator.
            double kb = bytes / 1024.0;
            if (kb < 1024) return kb.ToString("0.#") + " KB";
            double mb = kb / 1024.0;
            if (mb < 1024) return mb.ToString("0.##") + " MB";
            return (mb / 1024.0).ToString("0.###") + " GB";
        }

        // Splits `data` on a byte separator; empty segments are kept only when asked.
        public static List<byte[]> SplitAll(byte[] data, byte[] separator, bool keepEmpty)
        {
            var parts = new List<byte[]>();
            if (data == null) return parts;
            int start = 0;
            while (true)
            {
                // IndexOf returns -1 for a null or empty separator, so the whole input then
                // becomes a single part.
                int i = IndexOf(data, separator, start);
                if (i < 0)
                {
                    byte[] tail = Slice(data, start, data.Length - start);
                    // With keepEmpty, a trailing separator yields a final empty part: "a," gives
                    // "a" and "".
                    if (keepEmpty || tail.Length > 0) parts.Add(tail);
                    break;
                }
                byte[] seg = Slice(data, start, i - start);
                if (keepEmpty || seg.Length > 0) parts.Add(seg);
                // Jumps past the whole separator, so matches never overlap; "a,,b" split on ","
                // gives "a", "", "b" with keepEmpty, or just "a" and "b" without it.
                start = i + separator.Length;
            }
            return parts;
        }
    }
}
