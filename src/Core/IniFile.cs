/*
 * Holds an ordered, case-insensitive ini model. Load parses a file into sections of key/value
 * pairs, callers read with Get, GetInt and GetBool, change values with Set and Remove, and Save
 * writes everything back. Set and Remove raise the dirty flag only when content actually changes,
 * and Save clears it. If the file existed but could not be read, the instance remembers this, and
 * Save merges its keys over a fresh read of the disk instead of replacing the file. Comments,
 * blank lines and spacing around '=' are not kept on save.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace TortaNor.Core
{
    /// <summary>
    /// 极简 ini：分节 [section]，键 = 值（原版 ybpz.ini）。
    /// 读时自动补齐缺失的"配置"节。
    /// </summary>
    internal sealed class IniFile
    {
        /// <summary>
        /// Sections in file order; each name appears once because every lookup and insert compares
        /// names case-insensitively.
        /// </summary>
        private readonly List<Section> _sections = new List<Section>();
        private string _path = "";
        private bool _dirty;
        /// <summary>
        /// Set by Load when reading an existing file threw; Save then overlays this model's keys on
        /// the disk content instead of overwriting it.
        /// </summary>
        private bool _readFailed;

        public bool Dirty { get { return _dirty; } }

        public static IniFile Load(string path)
        {
            IniFile f = new IniFile();
            f._path = path;
            // A missing file yields a model with the '配置' section and four empty keys, flagged
            // dirty so the first Save creates the file.
            if (!File.Exists(path))
            {
                // 首次运行：确保"配置"节存在，并标记为待保存。
                f.EnsureSection("配置");
                f.Set("配置", "目录", "");
                f.Set("配置", "-1", "");
                f.Set("配置", "你的MOD", "");
                f.Set("配置", "指定目录", "");
                f._dirty = true;
                return f;
            }
            string[] lines;
            try { lines = File.ReadAllLines(path, ByteUtil.Ansi); }
            catch { lines = new string[0]; f._readFailed = true; }
            Section cur = null;
            foreach (string raw in lines)
            {
                if (raw == null) continue;
                string line = raw.Trim();
                // Lines are trimmed first, so indented headers and ';' comments are still
                // recognised; comment lines are dropped and never written back.
                if (line.Length == 0 || line.StartsWith(";")) continue;
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    string name = line.Substring(1, line.Length - 2).Trim();
                    cur = f.EnsureSection(name);
                    continue;
                }
                int eq = line.IndexOf('=');
                if (eq < 0) continue;
                string key = line.Substring(0, eq).Trim();
                // Only the key is trimmed, and the value keeps everything after the first '=', so
                // 'a = b=c' gives key 'a' and value ' b=c'; lines without '=' are skipped.
                string val = line.Substring(eq + 1);
                // Pairs that appear before any section header land in '配置'.
                if (cur == null) cur = f.EnsureSection("配置");
                // A repeated key keeps its first position but takes the last value.
                int existing = cur.IndexOf(key);
                if (existing >= 0) cur.Items[existing] = new KeyValuePair<string, string>(key, val);
                else cur.Items.Add(new KeyValuePair<string, string>(key, val));
            }
            // 兜底：始终存在"配置"节（原版所有键都在这里）。
            f.EnsureSection("配置");
            return f;
        }

        /// <summary>
        /// Returns the section whose name matches case-insensitively, or appends a new empty one;
        /// unlike FindSection it never returns null.
        /// </summary>
        private Section EnsureSection(string name)
        {
            for (int i = 0; i < _sections.Count; i++)
                if (string.Equals(_sections[i].Name, name, StringComparison.OrdinalIgnoreCase)) return _sections[i];
            Section s = new Section();
            s.Name = name;
            _sections.Add(s);
            return s;
        }

        public string Get(string section, string key, string fallback)
        {
            Section s = FindSection(section);
            if (s == null) return fallback;
            int i = s.IndexOf(key);
            if (i < 0) return fallback;
            string v = s.Items[i].Value;
            return v ?? fallback;
        }

        /// <summary>
        /// Returns key names in stored order; Load and Set already prevent case-insensitive
        /// duplicates, so the Contains check only catches exact repeats.
        /// </summary>
        public List<string> Keys(string section)
        {
            List<string> r = new List<string>();
            Section s = FindSection(section);
            if (s == null) return r;
            for (int i = 0; i < s.Items.Count; i++)
                if (!r.Contains(s.Items[i].Key)) r.Add(s.Items[i].Key);
            return r;
        }

        /// <summary>删除一个键；存在并已删除时返回 true。</summary>
        public bool Remove(string section, string key)
        {
            Section s = FindSection(section);
            if (s == null) return false;
            int i = s.IndexOf(key);
            if (i < 0) return false;
            s.Items.RemoveAt(i);
            // The dirty flag is raised only when something was actually removed.
            _dirty = true;
            return true;
        }

        public void Set(string section, string key, string value)
        {
            Section s = EnsureSection(section);
            // Null is stored as an empty string, so a key written by Set never holds null.
            value = value == null ? "" : value;
            int i = s.IndexOf(key);
            if (i >= 0)
            {
                // Comparison is ordinal, so writing the same value leaves the flag untouched, but
                // a change in letter case alone counts; the caller's key casing replaces the
                // stored one.
                if (string.Equals(s.Items[i].Value, value, StringComparison.Ordinal)) return;
                s.Items[i] = new KeyValuePair<string, string>(key, value);
            }
            else s.Items.Add(new KeyValuePair<string, string>(key, value));
            _dirty = true;
        }

        public int GetInt(string section, string key, int fallback)
        {
            // Empty or non-numeric values fall back: ' 42 ' gives 42, '4x' gives fallback.
            string v = Get(section, key, null);
            if (string.IsNullOrEmpty(v)) return fallback;
            int r;
            if (int.TryParse(v.Trim(), out r)) return r;
            return fallback;
        }

        public bool GetBool(string section, string key, bool fallback)
        {
            string v = Get(section, key, null);
            if (string.IsNullOrEmpty(v)) return fallback;
            v = v.Trim().ToLowerInvariant();
            // The trimmed, lower-cased value must be one of these words; anything else, such as
            // '2', returns fallback.
            if (v == "1" || v == "true" || v == "yes" || v == "on" || v == "是") return true;
            if (v == "0" || v == "false" || v == "no" || v == "off" || v == "否") return false;
            return fallback;
        }

        private Section FindSection(string name)
        {
            for (int i = 0; i < _sections.Count; i++)
                if (string.Equals(_sections[i].Name, name, StringComparison.OrdinalIgnoreCase)) return _sections[i];
            return null;
        }

        public void Save()
        {
            if (string.IsNullOrEmpty(_path)) return;
            // After a failed read the model holds only the keys set since Load, so writing it
            // alone would drop everything else on disk.
            if (_readFailed)
            {
                // 读失败时内存里只有本次设过的键：叠到磁盘现有内容上再写，不整份覆盖。
                IniFile disk = Load(_path);
                // If the second read also fails, throwing leaves the existing file untouched.
                if (disk._readFailed) throw new IOException("cannot read " + _path);
                foreach (Section s in _sections)
                    foreach (KeyValuePair<string, string> kv in s.Items) disk.Set(s.Name, kv.Key, kv.Value);
                _sections.Clear();
                // The merged disk model replaces this one, so later saves write the full content.
                _sections.AddRange(disk._sections);
                _readFailed = false;
            }
            StringBuilder sb = new StringBuilder();
            for (int si = 0; si < _sections.Count; si++)
            {
                Section s = _sections[si];
                // Output is '[name]' followed by 'key=value' lines with CRLF endings, with no
                // blank lines and no spaces around '='.
                sb.Append('[').Append(s.Name).Append(']').Append("\r\n");
                for (int i = 0; i < s.Items.Count; i++)
                {
                    sb.Append(s.Items[i].Key).Append('=').Append(s.Items[i].Value).Append("\r\n");
                }
            }
            ByteUtil.EnsureParentDirectory(_path);
            // Written in the same ByteUtil.Ansi encoding that Load reads with.
            File.WriteAllText(_path, sb.ToString(), ByteUtil.Ansi);
            _dirty = false;
        }

        private sealed class Section
        {
            public string Name;
            public readonly List<KeyValuePair<string, string>> Items = new List<KeyValuePair<string, string>>();
            /// <summary>
            /// Case-insensitive linear search; returns -1 when the key is absent.
            /// </summary>
            public int IndexOf(string key)
            {
                for (int i = 0; i < Items.Count; i++)
                    if (string.Equals(Items[i].Key, key, StringComparison.OrdinalIgnoreCase)) return i;
                return -1;
            }
        }
    }
}
