/*
 * Loads a text definition file and pulls out editable values: armor thicknesses, shield state,
 * speeds, fuel, trace step and length, turret and gun rotation, locomotion parameters and the
 * texture modifier. It finds them with regexes and brace matching, and records each value's
 * character offset and length in Text. Setters leave Text alone. They update the in-memory value
 * and queue a TextEdit for that offset. Save applies the whole queue at once, writes the result
 * with the document's original encoding, and reparses so every recorded offset matches the new
 * text again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace TortaNor.Core
{
    public sealed class DefModel
    {
        public string Path = "";
        public string Text = "";
        public List<DefArmorRow> Armor = new List<DefArmorRow>();

        /// <summary>
        /// Holds the document as read; Save reuses it so the rewritten file keeps the encoding it
        /// was loaded with.
        /// </summary>
        private TextDocument _doc;

        public string ExtName = "";
        public string UnitKind = "";

        public bool HasShield;
        public bool ShieldOn;
        public NumericParam ShieldArgs;

        public NumericParam MaxSpeed;
        public NumericParam FuelVolume;
        public NumericParam FuelRemain;
        public NumericParam FuelRate;
        public NumericParam NormalSpeed;
        public NumericParam SlowSpeed;
        public NumericParam TrackSpeed;

        public NumericParam ArmorArgs;
        /// <summary>
        /// Lowercased armor suffix with leading underscores removed; set only when armor comes from
        /// the single-number args form.
        /// </summary>
        public string ArmorArgsKey = "";

        public NumericParam TraceStep;
        public NumericParam TraceLen;
        public string TraceKind = "";

        public NumericParam TurretSpeed;
        public NumericParam TurretLimitA;
        public NumericParam TurretLimitB;
        public NumericParam GunRotSpeed;
        public NumericParam GunRotLimitA;
        public NumericParam GunRotLimitB;
        public bool HasTurret;
        public bool HasGunRot;

        public List<NumericParam> Loco = new List<NumericParam>();

        /// <summary>
        /// Pending replacements. Every Start refers to Text as it stood at the last Load or Save,
        /// so all of them must be applied together by Save.
        /// </summary>
        private readonly List<TextEdit> _edits = new List<TextEdit>();

        public bool HasTexmod;
        public string Texmod = "";
        /// <summary>
        /// -1 means the file had no texmod value to replace in place.
        /// </summary>
        private int _texmodValueStart = -1;
        private int _texmodValueLength;
        /// <summary>
        /// Index in _edits of a queued texmod insertion, so a later SetTexmod can drop it instead
        /// of inserting a second block.
        /// </summary>
        private int _texmodInsertEdit = -1;

        /// <summary>
        /// For a line starting ("armor_front", group 1 captures "_front"; an empty suffix is
        /// allowed.
        /// </summary>
        private static readonly Regex ArmorLine = new Regex(
            "\\(\"armor([A-Za-z0-9_]*)\"", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        /// <summary>
        /// Matches a name followed by a parenthesised list without nested parentheses: front(40 30)
        /// gives name "front" and contents "40 30".
        /// </summary>
        private static readonly Regex ArmorPair = new Regex(
            "([A-Za-z_][A-Za-z0-9_]*)\\s*\\(([^()]*)\\)", RegexOptions.Compiled);
        private static readonly Regex TexmodBlock = new Regex(
            "\\{\\s*texmod\\s+\"([^\"]*)\"\\s*\\}", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        private static readonly Regex ArmorSetting = new Regex(
            "\\{\\s*setting\\s+\"([^\"]*)\"", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        private static readonly Regex ArmorThickness = new Regex(
            "\\{\\s*thickness\\s+(-?\\d+(?:\\.\\d+)?)\\s*\\}", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        private static readonly Regex ExtInclude = new Regex(
            "\\(include\\s+\"/properties/([A-Za-z0-9_]+)\\.ext\"", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        /// <summary>
        /// The one-number form ("armor..." args N); group 2 is the number whose span becomes
        /// editable.
        /// </summary>
        private static readonly Regex ArmorArgsLine = new Regex(
            "\\(\"armor([A-Za-z0-9_]*)\"\\s+args\\s+(-?\\d+(?:\\.\\d+)?)\\s*\\)", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        /// <summary>
        /// Throws InvalidDataException for binary documents. Each parser reads Text independently
        /// and fills its own fields; ParseArmor also runs its settings and args fallbacks.
        /// </summary>
        public static DefModel Load(string path)
        {
            var m = new DefModel();
            m.Path = path;
            m._doc = ModEditor.ReadText(path);
            if (m._doc.IsBinary) throw new InvalidDataException(Loc.T("msg.defBinary", path));
            m.Text = m._doc.Text;
            m.ParseKind();
            m.ParseArmor();
            m.ParseShield();
            m.ParseMovement();
            m.ParseRotation();
            m.ParseTexmod();
            return m;
        }

        private void ParseKind()
        {
            var matches = ExtInclude.Matches(Text);
            for (int i = 0; i < matches.Count; i++)
            {
                string ext = matches[i].Groups[1].Value.ToLowerInvariant();
                if (ext.EndsWith("_crew", StringComparison.Ordinal)) continue;
                if (ext == "car_crew") continue;
                if (ext == "selection") continue;
                if (ext.EndsWith("_trace", StringComparison.Ordinal)) continue;
                ExtName = ext;
                break;
            }
            UnitKind = KindFromExt(ExtName);
            if (UnitKind.Length == 0) UnitKind = KindFromProps();
        }

        /// <summary>
        /// Maps an ext name to a unit kind; unknown or empty names yield "", which tells ParseKind
        /// to fall back to the props list.
        /// </summary>
        private static string KindFromExt(string ext)
        {
            if (string.IsNullOrEmpty(ext)) return "";
            switch (ext)
            {
                case "tank": return "Tank";
                case "armoredcar": return "ArmoredCar";
                case "car": return "Car";
                case "cannon": return "Cannon";
                case "marine":
                case "boat": return "Marine";
                case "airborne": return "Airborne";
                case "plane":
                case "airplane":
                case "aircraft": return "Plane";
                case "train": return "Train";
                default: return "";
            }
        }

        /// <summary>
        /// Reads from the first "{props" to the next '}' and lowercases it. Quoted tokens are
        /// tested in a fixed priority, so a props list holding both "cannon" and "tank" yields
        /// "Cannon". Returns "" if either brace is missing.
        /// </summary>
        private string KindFromProps()
        {
            int p = Text.IndexOf("{props", StringComparison.OrdinalIgnoreCase);
            if (p < 0) return "";
            int e = Text.IndexOf('}', p);
            if (e < 0) return "";
            string s = Text.Substring(p, e - p).ToLowerInvariant();
            if (s.IndexOf("\"marine\"", StringComparison.Ordinal) >= 0) return "Marine";
            if (s.IndexOf("\"cannon\"", StringComparison.Ordinal) >= 0) return "Cannon";
            if (s.IndexOf("\"armored_car\"", StringComparison.Ordinal) >= 0) return "ArmoredCar";
            if (s.IndexOf("\"truck\"", StringComparison.Ordinal) >= 0 ||
                s.IndexOf("\"car\"", StringComparison.Ordinal) >= 0) return "Car";
            if (s.IndexOf("\"tank\"", StringComparison.Ordinal) >= 0) return "Tank";
            return "";
        }

        /// <summary>
        /// Each armor line is scanned only up to its newline, and each name(values) pair becomes a
        /// row. Lines suffixed mantlet or engine key every pair by the suffix, so only their first
        /// pair survives. Other lines key by the pair name and skip pairs named t. Across all lines
        /// the first row for a key wins. Rows with no tokens are dropped. Settings blocks and then
        /// the args form run afterwards as fallbacks.
        /// </summary>
        internal void ParseArmor()
        {
            var lines = ArmorLine.Matches(Text);
            for (int li = 0; li < lines.Count; li++)
            {
                Match line = lines[li];
                int start = line.Index;
                int end = Text.IndexOf('\n', start);
                if (end < 0) end = Text.Length;
                string lineStr = Text.Substring(start, end - start);

                // For example "_Mantlet" becomes "mantlet".
                string suffix = line.Groups[1].Value.TrimStart('_').ToLowerInvariant();

                var pairs = ArmorPair.Matches(lineStr);
                for (int i = 0; i < pairs.Count; i++)
                {
                    Match pair = pairs[i];
                    string name = pair.Groups[1].Value;

                    string key;
                    if (suffix == "mantlet" || suffix == "engine")
                    {
                        key = suffix;
                        if (Find(key) != null) continue;
                    }
                    else
                    {
                        key = name;
                        if (string.Equals(name, "t", StringComparison.OrdinalIgnoreCase)) continue;
                        if (Find(key) != null) continue;
                    }

                    var row = new DefArmorRow();
                    row.Key = key;
                    // Group 2's index is relative to lineStr, so adding the line's start gives the
                    // absolute offset in Text.
                    ParseValues(pair.Groups[2].Value, start + pair.Groups[2].Index, row);
                    if (row.Count > 0) Armor.Add(row);
                }
            }
            ParseArmorSettings();
            ParseArmorArgs();
        }

        /// <summary>
        /// Runs only when neither armor lines nor settings blocks produced a row, and uses only the
        /// first args line. ArmorArgs and the "args" row both point at the same number span.
        /// </summary>
        private void ParseArmorArgs()
        {
            if (Armor.Count > 0) return;
            Match m = ArmorArgsLine.Match(Text);
            if (!m.Success) return;
            ArmorArgsKey = m.Groups[1].Value.TrimStart('_').ToLowerInvariant();
            string v = m.Groups[2].Value;
            ArmorArgs = MakeParam(m.Groups[2].Index, v);
            var row = new DefArmorRow();
            row.Key = "args";
            row.Values[0] = v;
            row.Starts[0] = m.Groups[2].Index;
            row.Lengths[0] = v.Length;
            row.Count = 1;
            Armor.Add(row);
        }

        /// <summary>
        /// Visits every "{armor" at the start of the text or after whitespace and brace-matches its
        /// block. For each quoted setting name not already present, it takes the first thickness
        /// number within 400 characters after the setting, without going past the block end. The
        /// setting name, lowercased, becomes the row key.
        /// </summary>
        private void ParseArmorSettings()
        {
            int search = 0;
            while (search < Text.Length)
            {
                int start = Text.IndexOf("{armor", search, StringComparison.OrdinalIgnoreCase);
                if (start < 0) break;
                // An occurrence glued to a preceding non-space character is skipped, and the
                // search resumes one character later.
                if (start > 0 && !char.IsWhiteSpace(Text[start - 1])) { search = start + 1; continue; }

                int end = BlockEnd(Text, start);
                string block = Text.Substring(start, end - start);
                var settings = ArmorSetting.Matches(block);
                for (int i = 0; i < settings.Count; i++)
                {
                    string key = settings[i].Groups[1].Value.Trim().ToLowerInvariant();
                    if (key.Length == 0 || Find(key) != null) continue;

                    int from = settings[i].Index + settings[i].Length;
                    int len = Math.Min(block.Length - from, 400);
                    if (len <= 0) continue;
                    // The match index is relative to block, not to the window, so only the block's
                    // start needs adding below.
                    Match th = ArmorThickness.Match(block, from, len);
                    if (!th.Success) continue;

                    var row = new DefArmorRow();
                    row.Key = key;
                    row.Values[0] = th.Groups[1].Value;
                    row.Starts[0] = start + th.Groups[1].Index;
                    row.Lengths[0] = row.Values[0].Length;
                    row.Count = 1;
                    Armor.Add(row);
                }
                // Resumes after the block's closing brace; BlockEnd always returns a position past
                // start, so the scan keeps moving.
                search = end > start ? end : start + 6;
            }
        }

        /// <summary>
        /// Splits the contents on whitespace into at most four tokens, each with its absolute
        /// offset. For example, inner " 40 30" at baseOffset 100 gives "40" at 101 and "30" at 104.
        /// Any tokens after the fourth are ignored.
        /// </summary>
        private static void ParseValues(string inner, int baseOffset, DefArmorRow row)
        {
            int i = 0;
            while (i < inner.Length && row.Count < 4)
            {
                while (i < inner.Length && char.IsWhiteSpace(inner[i])) i++;
                int s = i;
                while (i < inner.Length && !char.IsWhiteSpace(inner[i])) i++;
                if (i > s)
                {
                    string t = inner.Substring(s, i - s);
                    row.Values[row.Count] = t;
                    row.Starts[row.Count] = baseOffset + s;
                    row.Lengths[row.Count] = t.Length;
                    row.Count++;
                }
            }
        }

        /// <summary>
        /// Offset of the letters inside {on} or {off}, just past the opening brace, and their
        /// length (2 or 3).
        /// </summary>
        private int _shieldStart = -1;
        private int _shieldLength;

        /// <summary>
        /// The shield args number is looked up on its own, whether or not an extender exists. For
        /// the extender, whichever of {on} and {off} appears first within 400 characters of its
        /// start decides the state. If neither appears in that window, HasShield stays false.
        /// </summary>
        private void ParseShield()
        {
            Match args = Regex.Match(Text,
                "\\(\"shield\"\\s+args\\s+(-?\\d+(?:\\.\\d+)?)\\)", RegexOptions.IgnoreCase);
            if (args.Success) ShieldArgs = MakeParam(args.Groups[1].Index, args.Groups[1].Value);

            int bs = Text.IndexOf("{extender \"shield\"", StringComparison.OrdinalIgnoreCase);
            if (bs < 0) return;
            int be = Math.Min(Text.Length, bs + 400);
            int on = Text.IndexOf("{on}", bs, StringComparison.OrdinalIgnoreCase);
            int off = Text.IndexOf("{off}", bs, StringComparison.OrdinalIgnoreCase);
            int pos; bool isOn;
            if (on >= 0 && on < be && (off < 0 || on < off)) { pos = on; isOn = true; }
            else if (off >= 0 && off < be) { pos = off; isOn = false; }
            else return;

            HasShield = true;
            ShieldOn = isOn;
            _shieldStart = pos + 1;
            _shieldLength = isOn ? 2 : 3;
        }

        /// <summary>
        /// MaxSpeed and TrackSpeed take the first match anywhere in the text. Fuel values are
        /// searched only in the 600 characters from the first "{FuelBag", and Normal and Slow only
        /// in the 300 characters from the first "{speed".
        /// </summary>
        private void ParseMovement()
        {
            MaxSpeed = FindNumber("\\{\\s*MaxSpeed\\s+(-?\\d+(?:\\.\\d+)?)\\s*\\}");

            FuelVolume = FindNumberInBlock("{FuelBag", "\\{\\s*volume\\s+(-?\\d+(?:\\.\\d+)?)\\s*\\}", 600);
            FuelRemain = FindNumberInBlock("{FuelBag", "\\{\\s*remain\\s+(-?\\d+(?:\\.\\d+)?)\\s*\\}", 600);
            FuelRate = FindNumberInBlock("{FuelBag", "\\{\\s*rate\\s+(-?\\d+(?:\\.\\d+)?)\\s*\\}", 600);

            NormalSpeed = FindNumberInBlock("{speed", "\\{\\s*Normal\\s+(-?\\d+(?:\\.\\d+)?)\\s*\\}", 300);
            SlowSpeed = FindNumberInBlock("{speed", "\\{\\s*Slow\\s+(-?\\d+(?:\\.\\d+)?)\\s*\\}", 300);

            TrackSpeed = FindNumber("\\{\\s*(?:TrackSpeed|Track)\\s+(-?\\d+(?:\\.\\d+)?)\\s*\\}");

            ParseTrace();

            int loc = Text.IndexOf("{Locomotion", StringComparison.OrdinalIgnoreCase);
            if (loc < 0) return;
            int locEnd = BlockEnd(Text, loc);
            if (locEnd <= loc) return;
            string locBlock = Text.Substring(loc, locEnd - loc);
            // TextParams.Scan works on the brace-matched block, so its offsets are block-relative
            // and get shifted by loc below.
            var ps = TextParams.Scan(locBlock);
            for (int i = 0; i < ps.Count; i++)
            {
                NumericParam q = ps[i];
                q.ValueStart += loc;
                Loco.Add(q);
            }
        }

        /// <summary>
        /// Group 1 is the quoted name ending in _trace; group 2 is the rest of that line, where
        /// step and len are searched.
        /// </summary>
        private static readonly Regex TraceLine = new Regex(
            "\\(\\\"([A-Za-z0-9_]*_trace)\\\"([^\\r\\n]*)", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        private static readonly Regex TraceStepRx = new Regex(
            "\\bstep\\s*\\(\\s*(-?\\d+(?:\\.\\d+)?)\\s*\\)", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        private static readonly Regex TraceLenRx = new Regex(
            "\\blen\\s*\\(\\s*(-?\\d+(?:\\.\\d+)?)\\s*\\)", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        /// <summary>
        /// Every step value on trace lines of the chosen kind; SetTraceStep rewrites all of them,
        /// while TraceStep exposes only the first.
        /// </summary>
        private readonly List<NumericParam> _traceSteps = new List<NumericParam>();

        /// <summary>
        /// The first trace line fixes TraceKind, and lines of any other trace kind are ignored. A
        /// step is collected from every matching line. The length is taken only from the first line
        /// that has one.
        /// </summary>
        private void ParseTrace()
        {
            MatchCollection lines = TraceLine.Matches(Text);
            if (lines.Count == 0) return;
            for (int i = 0; i < lines.Count; i++)
            {
                Match m = lines[i];
                if (TraceKind.Length == 0) TraceKind = m.Groups[1].Value.ToLowerInvariant();
                else if (!string.Equals(TraceKind, m.Groups[1].Value.ToLowerInvariant(), StringComparison.Ordinal))
                    continue;
                string rest = m.Groups[2].Value;
                // Group 2 was matched against Text, so its index is already absolute; only the
                // step or len group index is added.
                int baseOff = m.Groups[2].Index;

                Match st = TraceStepRx.Match(rest);
                if (st.Success) _traceSteps.Add(MakeParam(baseOff + st.Groups[1].Index, st.Groups[1].Value));

                if (TraceLen == null)
                {
                    Match ln = TraceLenRx.Match(rest);
                    if (ln.Success) TraceLen = MakeParam(baseOff + ln.Groups[1].Index, ln.Groups[1].Value);
                }
            }
            if (_traceSteps.Count > 0) TraceStep = _traceSteps[0];
        }

        /// <summary>
        /// Writes the same value into every collected step that differs, queueing one edit per
        /// occurrence. An empty or null value, or no steps at all, changes nothing.
        /// </summary>
        public void SetTraceStep(string value)
        {
            string v = (value ?? "").Trim();
            if (v.Length == 0 || _traceSteps.Count == 0) return;
            for (int i = 0; i < _traceSteps.Count; i++)
            {
                NumericParam p = _traceSteps[i];
                if (string.Equals(v, p.Value, StringComparison.Ordinal)) continue;
                _edits.Add(new TextEdit { Start = p.ValueStart, Length = p.ValueLength, Replacement = v });
                p.Value = v;
            }
            TraceStep = _traceSteps[0];
        }

        /// <summary>
        /// Uses SetSpeed's single-value edit; a file with no trace length makes this a no-op.
        /// </summary>
        public void SetTraceLen(string value) { SetSpeed(TraceLen, value); }

        private void ParseRotation()
        {
            // The out arguments write the limit and presence fields directly.
            TurretSpeed = ParseBone("turret", out TurretLimitA, out TurretLimitB, out HasTurret);
            GunRotSpeed = ParseBone("gun_rot", out GunRotLimitA, out GunRotLimitB, out HasGunRot);
        }

        /// <summary>
        /// Only the first {texmod "..."} block counts, and only the text between its quotes is
        /// recorded, so a replacement keeps the quotes.
        /// </summary>
        private void ParseTexmod()
        {
            Match m = TexmodBlock.Match(Text);
            if (!m.Success) return;
            HasTexmod = true;
            Texmod = m.Groups[1].Value;
            _texmodValueStart = m.Groups[1].Index;
            _texmodValueLength = m.Groups[1].Length;
        }

        /// <summary>
        /// A leading '#' and surrounding whitespace are stripped, and an unchanged value does
        /// nothing. An existing texmod is replaced in place. Otherwise a new block is inserted on
        /// its own line after the Chassis block, with the Chassis line's indentation, or else just
        /// before the turret bone. If the file has neither, nothing is queued and Texmod keeps its
        /// old value.
        /// </summary>
        public void SetTexmod(string token)
        {
            string v = (token ?? "").Trim();
            if (v.StartsWith("#", StringComparison.Ordinal)) v = v.Substring(1).Trim();
            if (v == Texmod) return;

            if (HasTexmod && _texmodValueStart >= 0)
            {
                _edits.Add(new TextEdit { Start = _texmodValueStart, Length = _texmodValueLength, Replacement = v });
                Texmod = v;
                return;
            }

            // Drops a previously queued insertion so repeated calls before saving leave exactly
            // one new texmod block.
            if (_texmodInsertEdit >= 0) { _edits.RemoveAt(_texmodInsertEdit); _texmodInsertEdit = -1; }

            // Uses CRLF if the text contains it anywhere, otherwise LF, so the inserted line
            // matches the file.
            string nl = Text.IndexOf("\r\n", StringComparison.Ordinal) >= 0 ? "\r\n" : "\n";

            int chassis = Text.IndexOf("{Chassis", StringComparison.OrdinalIgnoreCase);
            if (chassis >= 0)
            {
                int end = BlockEnd(Text, chassis);
                if (end > chassis && end <= Text.Length)
                {
                    _texmodInsertEdit = _edits.Count;
                    _edits.Add(new TextEdit
                    {
                        Start = end,
                        Length = 0,
                        Replacement = nl + LineIndent(Text, chassis) + "{texmod \"" + v + "\"}",
                    });
                    Texmod = v;
                    return;
                }
            }

            int bone = Text.IndexOf("{bone \"turret\"", StringComparison.OrdinalIgnoreCase);
            if (bone >= 0)
            {
                // Insertion point is the bone's opening brace; the replacement ends with a line
                // break so the bone starts on the next line.
                _texmodInsertEdit = _edits.Count;
                _edits.Add(new TextEdit
                {
                    Start = bone,
                    Length = 0,
                    Replacement = LineIndent(Text, bone) + "{texmod \"" + v + "\"}" + nl,
                });
                Texmod = v;
            }
        }

        /// <summary>
        /// Walks back to the start of the line and returns its leading spaces and tabs, stopping at
        /// index. For "\n\t  {Chassis" with index at '{', it returns "\t  ".
        /// </summary>
        private static string LineIndent(string text, int index)
        {
            int s = index;
            while (s > 0 && text[s - 1] != '\n' && text[s - 1] != '\r') s--;
            int i = s;
            while (i < index && (text[i] == ' ' || text[i] == '\t')) i++;
            return text.Substring(s, i - s);
        }

        /// <summary>
        /// Looks for {bone "name" exactly, and otherwise for a bone whose name merely starts with
        /// name. found becomes true once a brace-matched block exists, even if it has no speed or
        /// limits. Speed and the two limit numbers are searched inside that block and converted to
        /// absolute offsets.
        /// </summary>
        private NumericParam ParseBone(string name, out NumericParam limitA, out NumericParam limitB, out bool found)
        {
            limitA = null; limitB = null; found = false;
            string key = "{bone \"" + name + "\"";
            int b = Text.IndexOf(key, StringComparison.OrdinalIgnoreCase);
            if (b < 0)
            {
                key = "{bone \"" + name;
                b = Text.IndexOf(key, StringComparison.OrdinalIgnoreCase);
            }
            if (b < 0) return null;
            int e = BlockEnd(Text, b);
            if (e <= b) return null;
            found = true;
            string block = Text.Substring(b, e - b);

            NumericParam speed = FindNumberInRange(
                block, b, "\\{\\s*speed\\s+(-?\\d+(?:\\.\\d+)?)\\s*\\}");
            Match lim = Regex.Match(block,
                "\\{\\s*limits\\s+(-?\\d+(?:\\.\\d+)?)\\s+(-?\\d+(?:\\.\\d+)?)\\s*\\}",
                RegexOptions.IgnoreCase);
            if (lim.Success)
            {
                limitA = MakeParam(b + lim.Groups[1].Index, lim.Groups[1].Value);
                limitB = MakeParam(b + lim.Groups[2].Index, lim.Groups[2].Value);
            }
            return speed;
        }

        /// <summary>
        /// Key is left unset, and the length is taken from the value string itself.
        /// </summary>
        private static NumericParam MakeParam(int start, string value)
        {
            return new NumericParam { Value = value, ValueStart = start, ValueLength = value.Length };
        }

        /// <summary>
        /// offset is where block starts in Text; adding it turns the block-relative group index
        /// into a Text offset.
        /// </summary>
        private NumericParam FindNumberInRange(string block, int offset, string pattern)
        {
            Match m = Regex.Match(block, pattern, RegexOptions.IgnoreCase);
            if (!m.Success) return null;
            return new NumericParam
            {
                Value = m.Groups[1].Value,
                ValueStart = offset + m.Groups[1].Index,
                ValueLength = m.Groups[1].Length,
            };
        }

        /// <summary>
        /// First match in the whole text; offsets need no adjustment.
        /// </summary>
        private NumericParam FindNumber(string pattern)
        {
            Match m = Regex.Match(Text, pattern, RegexOptions.IgnoreCase);
            if (!m.Success) return null;
            return new NumericParam
            {
                Key = "",
                Value = m.Groups[1].Value,
                ValueStart = m.Groups[1].Index,
                ValueLength = m.Groups[1].Length,
            };
        }

        /// <summary>
        /// Searches only the first limit characters from the first occurrence of blockStart, not a
        /// brace-matched block. A value beyond the limit, or in a later block of the same name, is
        /// not found.
        /// </summary>
        private NumericParam FindNumberInBlock(string blockStart, string pattern, int limit)
        {
            int idx = Text.IndexOf(blockStart, StringComparison.OrdinalIgnoreCase);
            if (idx < 0) return null;
            int end = Math.Min(Text.Length, idx + limit);
            string seg = Text.Substring(idx, end - idx);
            Match m = Regex.Match(seg, pattern, RegexOptions.IgnoreCase);
            if (!m.Success) return null;
            return new NumericParam
            {
                Value = m.Groups[1].Value,
                ValueStart = idx + m.Groups[1].Index,
                ValueLength = m.Groups[1].Length,
            };
        }

        /// <summary>
        /// Counts brace depth from openBrace and ignores braces inside double quotes, with each
        /// quote toggling string mode. Returns the index just past the matching '}', or the text
        /// length if the block never closes. For example, {a "}" {b}} returns 11, its full length.
        /// </summary>
        private static int BlockEnd(string text, int openBrace)
        {
            int depth = 0;
            bool str = false;
            for (int i = openBrace; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '"') { str = !str; continue; }
                if (str) continue;
                if (c == '{') depth++;
                else if (c == '}')
                {
                    depth--;
                    if (depth == 0) return i + 1;
                }
            }
            return text.Length;
        }

        /// <summary>
        /// Case-insensitive linear search that returns the first row with the key, or null.
        /// </summary>
        public DefArmorRow Find(string key)
        {
            for (int i = 0; i < Armor.Count; i++)
                if (string.Equals(Armor[i].Key, key, StringComparison.OrdinalIgnoreCase)) return Armor[i];
            return null;
        }

        /// <summary>
        /// An unknown key, an index outside the row's token count, or an empty or unchanged value
        /// leaves everything untouched. Otherwise one replacement over that token's original span
        /// is queued, and the row shows the new value before saving.
        /// </summary>
        public void SetArmorValue(string key, int index, string value)
        {
            DefArmorRow row = Find(key);
            if (row == null || index < 0 || index >= row.Count) return;
            string v = (value ?? "").Trim();
            if (v.Length == 0 || string.Equals(v, row.Values[index], StringComparison.Ordinal)) return;
            _edits.Add(new TextEdit { Start = row.Starts[index], Length = row.Lengths[index], Replacement = v });
            row.Values[index] = v;
        }

        /// <summary>
        /// Works for any NumericParam taken from this model, because its span refers to Text; a
        /// null param means the value was not found and nothing is done.
        /// </summary>
        public void SetSpeed(NumericParam param, string value)
        {
            if (param == null) return;
            string v = (value ?? "").Trim();
            if (v.Length == 0 || string.Equals(v, param.Value, StringComparison.Ordinal)) return;
            _edits.Add(new TextEdit { Start = param.ValueStart, Length = param.ValueLength, Replacement = v });
            param.Value = v;
        }

        public void SetShieldArgs(string value)
        {
            if (ShieldArgs == null) return;
            string v = (value ?? "").Trim();
            if (v.Length == 0 || string.Equals(v, ShieldArgs.Value, StringComparison.Ordinal)) return;
            _edits.Add(new TextEdit { Start = ShieldArgs.ValueStart, Length = ShieldArgs.ValueLength, Replacement = v });
            ShieldArgs.Value = v;
        }

        /// <summary>
        /// Replaces only the letters inside the braces, so {on} with start at 'o' and length 2
        /// becomes {off} when turned off.
        /// </summary>
        public void SetShield(bool on)
        {
            if (!HasShield) return;
            if (on == ShieldOn) return;
            _edits.Add(new TextEdit { Start = _shieldStart, Length = _shieldLength, Replacement = (on ? "on" : "off") });
            ShieldOn = on;
        }

        /// <summary>
        /// Clears the fields that parsers fill only when empty or that they skip through Find, then
        /// repeats Load's parse sequence. Fields assigned unconditionally by ParseMovement and
        /// ParseRotation need no reset.
        /// </summary>
        private void Reparse()
        {
            Armor.Clear(); Loco.Clear(); _traceSteps.Clear();
            ExtName = ""; UnitKind = ""; TraceKind = ""; ArmorArgsKey = "";
            ArmorArgs = null; TraceStep = null; TraceLen = null;
            HasShield = false; ShieldOn = false; ShieldArgs = null; _shieldStart = -1; _shieldLength = 0;
            HasTexmod = false; Texmod = ""; _texmodValueStart = -1; _texmodValueLength = 0;
            ParseKind();
            ParseArmor();
            ParseShield();
            ParseMovement();
            ParseRotation();
            ParseTexmod();
        }

        /// <summary>
        /// encodingName gets the document's encoding even when there is nothing to save, and then
        /// the method returns false without writing. The queue is copied before being applied. If
        /// writing throws, the edits stay queued. After a write, Text takes the new content and a
        /// reparse refreshes every offset for further edits.
        /// </summary>
        public bool Save(out string encodingName)
        {
            encodingName = _doc.EncodingName;
            if (_edits.Count == 0) return false;
            string newText = TextParams.Apply(Text, new List<TextEdit>(_edits));
            encodingName = ModEditor.WriteText(_doc, newText);
            _edits.Clear();
            _texmodInsertEdit = -1;
            Text = newText;
            Reparse();
            return true;
        }

        /// <summary>
        /// Returns "" for a null row or an index outside its token count, otherwise the current
        /// token value.
        /// </summary>
        public static string Display(DefArmorRow row, int index)
        {
            if (row == null || index < 0 || index >= row.Count) return "";
            return row.Values[index];
        }
    }
}
