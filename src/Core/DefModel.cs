/*
 * Parses a vehicle definition text into editable values, each of which remembers the offset and
 * length of its number or word in the loaded Text. Changes are not written into the text at once:
 * they are queued as pending replacements. Load reads the file through ModEditor, refuses binary
 * content and runs the Parse steps. It then caches the result per path, together with a stamp
 * built from the file's size and write time. Each Set method compares the new value with the
 * current one and queues a TextEdit at the stored offsets. Save hands every queued edit to
 * TextParams.Apply together with the loaded Text, which is the text those offsets index, and
 * writes the patched text back through ModEditor.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;

namespace TortaNor.Core
{
    /// <summary>
    /// A vehicle definition file parsed for in-place editing of its armor,
    /// shield, movement, trace, rotation and texmod values.
    /// </summary>
    public sealed class DefModel
    {
        // Number of parsed files kept in the load cache.
        private const int LoadCacheSize = 12;

        // Pending in-place replacements, applied on Save.
        private readonly List<TextEdit> _edits = new List<TextEdit>();
        // Number of queued edits already written by Save.
        private int _savedEdits;
        /// <summary>
        /// The result of ModEditor.ReadText. It supplies the text, the binary flag that Load
        /// checks, and the encoding details that Save reports and writes with.
        /// </summary>
        private TextDocument _doc;

        public string Path = "";
        /// <summary>
        /// The full file text. Every stored offset (armor Starts, NumericParam.ValueStart, and the
        /// shield and texmod positions) indexes into it.
        /// </summary>
        public string Text = "";
        /// <summary>
        /// Armor rows are kept in the order they were found, with keys unique ignoring case, so
        /// Find always returns the row a parser added first.
        /// </summary>
        public List<DefArmorRow> Armor = new List<DefArmorRow>();
        /// <summary>
        /// HasShield is set only when {on} or {off} was found near the shield extender. ShieldOn
        /// holds the state read there, or the state last set.
        /// </summary>
        public bool HasShield;
        public bool ShieldOn;
        /// <summary>
        /// The value of a ("shield" args N) line anywhere in the file, or null. It is independent
        /// of HasShield.
        /// </summary>
        public NumericParam ShieldArgs;

        // The vehicle's own include extension, lower-cased; crew add-ons,
        // the selection helper and traces are skipped.
        public string ExtName = "";
        // Armor suffix of an ("armor..." args N) line.
        public string ArmorArgsKey = "";

        /// <summary>
        /// One of the names returned by KindFromExt or KindFromProps, or empty when neither
        /// recognises the file.
        /// </summary>
        public string UnitKind = "";
        /// <summary>
        /// The lower-cased name of the first *_trace line. Only lines of this kind feed TraceStep
        /// and TraceLen.
        /// </summary>
        public string TraceKind = "";
        /// <summary>
        /// Each parameter below stays null when its pattern is not found, and the matching Set call
        /// then does nothing.
        /// </summary>
        public NumericParam MaxSpeed;
        public NumericParam FuelVolume;
        public NumericParam FuelRemain;
        public NumericParam FuelRate;
        public NumericParam NormalSpeed;
        public NumericParam SlowSpeed;
        public NumericParam TrackSpeed;
        // Single ("armor..." args N) value, used only when no other armor row was found.
        public NumericParam ArmorArgs;
        /// <summary>
        /// The first of the collected trace steps. SetTraceStep changes all of them.
        /// </summary>
        public NumericParam TraceStep;
        public NumericParam TraceLen;
        /// <summary>
        /// The speed and the two limits of the turret and gun_rot bones. Each is null when its bone
        /// or its entry is missing.
        /// </summary>
        public NumericParam TurretSpeed;
        public NumericParam TurretLimitA;
        public NumericParam TurretLimitB;
        public NumericParam GunRotSpeed;
        public NumericParam GunRotLimitA;
        public NumericParam GunRotLimitB;
        // All numeric parameters of the {Locomotion} block.
        public List<NumericParam> Loco = new List<NumericParam>();
        /// <summary>
        /// The step values of every trace line of TraceKind, in file order.
        /// </summary>
        private readonly List<NumericParam> _traceSteps = new List<NumericParam>();

        // Skin lever: {texmod "..."}.
        public string Texmod = "";
        public bool HasTexmod;
        /// <summary>
        /// A value of -1 means no texmod value was parsed, and SetTexmod then inserts a new block
        /// instead of replacing.
        /// </summary>
        private int _texmodValueStart = -1;
        private int _texmodValueLength;
        /// <summary>
        /// True when a turret or gun_rot bone block was located, even if it holds no speed or
        /// limits.
        /// </summary>
        public bool HasTurret;
        public bool HasGunRot;

        /// <summary>
        /// The offset and length of the shield state word itself, one character past the opening
        /// brace of {on} or {off}.
        /// </summary>
        private int _shieldStart = -1;
        private int _shieldLength;

        /// <summary>Drops the cached parse of a file.</summary>
        public static void Invalidate(string path)
        {
            // A null path is ignored, because the dictionaries reject null keys.
            if (path == null) return;
            // The three cache collections are always changed together, under the _loadCache lock
            // that all cache code uses.
            lock (_loadCache) { _loadCache.Remove(path); _loadStamp.Remove(path); _loadOrder.Remove(path); }
        }

        private static string FileStamp(string path)
        {
            // For example, a 5120-byte file gives "5120@" followed by its UTC tick count. Any
            // failure gives "", which Load never accepts as a match, so such a file is parsed on
            // every Load.
            try
            {
                var fi = new FileInfo(path);
                return fi.Length.ToString(CultureInfo.InvariantCulture) + "@" +
                       fi.LastWriteTimeUtc.Ticks.ToString(CultureInfo.InvariantCulture);
            }
            catch { return ""; }
        }

        /// <summary>Loads the file into the cache ahead of use, ignoring errors.</summary>
        public static void Warm(string path)
        {
            // Exceptions from Load, such as the one for binary content, are swallowed. They are
            // thrown before insertion, so a failed warm leaves the cache as it was.
            try { Load(path); } catch { }
        }

        public static DefModel Load(string path)
        {
            // The stamp is taken before reading. A file that changes during the read is therefore
            // stored under the older stamp and is parsed again on the next Load.
            string stamp = FileStamp(path);
            lock (_loadCache)
            {
                DefModel hit;
                string hitStamp;
                // A hit returns the cached object itself rather than a copy, so every caller
                // shares its values and its pending edits.
                if (_loadCache.TryGetValue(path, out hit)
                    && stamp.Length > 0 && _loadStamp.TryGetValue(path, out hitStamp)
                    && string.Equals(hitStamp, stamp, StringComparison.Ordinal))
                    return hit;
            }
            // A miss parses outside the lock. Two concurrent loads of one path can both parse, and
            // the later insert replaces the earlier one.
            var m = new DefModel();
            m.Path = path;
            m._doc = ModEditor.ReadText(path);
            // Binary content throws before anything is cached.
            if (m._doc.IsBinary)
                throw new InvalidDataException(Loc.T("msg.defBinary", path));
            m.Text = m._doc.Text;
            // Each parser scans the whole Text on its own. Order matters only inside ParseArmor,
            // whose args fallback checks the rows found before it.
            m.ParseKind();
            m.ParseArmor();
            m.ParseShield();
            m.ParseMovement();
            m.ParseRotation();
            m.ParseTexmod();
            lock (_loadCache)
            {
                _loadCache[path] = m;
                _loadStamp[path] = stamp;
                // Removing and then appending moves a reloaded path to the end. Cache hits do not
                // move it, so eviction follows load order, not use.
                _loadOrder.Remove(path);
                _loadOrder.Add(path);
                // Evicts the oldest loads until at most LoadCacheSize remain. With 12 entries
                // cached, loading a 13th path drops the first one loaded.
                while (_loadOrder.Count > LoadCacheSize)
                {
                    string stale = _loadOrder[0];
                    _loadOrder.RemoveAt(0);
                    _loadCache.Remove(stale);
                    _loadStamp.Remove(stale);
                }
            }
            return m;
        }

        /// <summary>
        /// Models per path, compared ignoring case like the two collections that follow.
        /// </summary>
        private static readonly Dictionary<string, DefModel> _loadCache =
            new Dictionary<string, DefModel>(StringComparer.OrdinalIgnoreCase);
        // File fingerprint per cached path (size + last-write ticks), so a
        // changed file is parsed again.
        private static readonly Dictionary<string, string> _loadStamp =
            new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Paths from oldest to newest load; index 0 is evicted first.
        /// </summary>
        private static readonly List<string> _loadOrder = new List<string>();

        /// <summary>
        /// Captures the suffix after "armor" in a ("armor... opening; for example, ("armor_turret"
        /// gives "_turret".
        /// </summary>
        private static readonly Regex ArmorLine = new Regex(
            "\\(\"armor([A-Za-z0-9_]*)\"",
            RegexOptions.IgnoreCase | RegexOptions.Compiled);
        /// <summary>
        /// Captures name(inner) pairs whose inner text has no parentheses; for example, front(120
        /// 100) gives "front" and "120 100".
        /// </summary>
        private static readonly Regex ArmorPair = new Regex(
            "([A-Za-z_][A-Za-z0-9_]*)\\s*\\(([^()]*)\\)",
            RegexOptions.Compiled);
        private static readonly Regex TexmodBlock = new Regex(
            "\\{\\s*texmod\\s+\"([^\"]*)\"\\s*\\}",
            RegexOptions.IgnoreCase | RegexOptions.Compiled);
        private static readonly Regex ArmorSetting = new Regex(
            "\\{\\s*setting\\s+\"([^\"]*)\"",
            RegexOptions.IgnoreCase | RegexOptions.Compiled);
        private static readonly Regex ArmorThickness = new Regex(
            "\\{\\s*thickness\\s+(-?\\d+(?:\\.\\d+)?)\\s*\\}",
            RegexOptions.IgnoreCase | RegexOptions.Compiled);
        /// <summary>
        /// Captures the include name under /properties/, without the .ext extension.
        /// </summary>
        private static readonly Regex ExtInclude = new Regex(
            "\\(include\\s+\"/properties/([A-Za-z0-9_]+)\\.ext\"",
            RegexOptions.IgnoreCase | RegexOptions.Compiled);
        /// <summary>
        /// Captures a quoted name ending in _trace, and the rest of its line up to the line break.
        /// </summary>
        private static readonly Regex TraceLine = new Regex(
            "\\(\\\"([A-Za-z0-9_]*_trace)\\\"([^\\r\\n]*)",
            RegexOptions.IgnoreCase | RegexOptions.Compiled);
        private static readonly Regex TraceStepRx = new Regex(
            "\\bstep\\s*\\(\\s*(-?\\d+(?:\\.\\d+)?)\\s*\\)",
            RegexOptions.IgnoreCase | RegexOptions.Compiled);
        private static readonly Regex TraceLenRx = new Regex(
            "\\blen\\s*\\(\\s*(-?\\d+(?:\\.\\d+)?)\\s*\\)",
            RegexOptions.IgnoreCase | RegexOptions.Compiled);
        private static readonly Regex ArmorArgsLine = new Regex(
            "\\(\"armor([A-Za-z0-9_]*)\"\\s+args\\s+(-?\\d+(?:\\.\\d+)?)\\s*\\)",
            RegexOptions.IgnoreCase | RegexOptions.Compiled);

        private void ParseKind()
        {
            // Crew add-ons, the selection helper and weapon traces must not
            // be taken for the vehicle include.
            var incs = ExtInclude.Matches(Text);
            for (int i = 0; i < incs.Count; i++)
            {
                // The name is lower-cased so that the exact-string switch in KindFromExt matches
                // whatever the file's casing.
                string e = incs[i].Groups[1].Value.ToLowerInvariant();
                if (e.EndsWith("_crew", StringComparison.Ordinal) || e == "car_crew" ||
                    e == "selection" || e.EndsWith("_trace", StringComparison.Ordinal))
                    continue;
                // For example, includes of "tank_crew" and then "tank" skip the first and set
                // ExtName to "tank", giving UnitKind "Tank".
                ExtName = e;
                break;
            }
            // Only the first qualifying include is tried. If its name is not in the switch, the
            // props fallback decides.
            UnitKind = KindFromExt(ExtName);
            if (UnitKind.Length == 0)
                UnitKind = KindFromProps();
        }

        private static string KindFromExt(string ext)
        {
            if (string.IsNullOrEmpty(ext)) return "";
            // Names must match exactly in lower case. Several aliases share one kind, and anything
            // else returns empty.
            switch (ext)
            {
                case "tank": return "Tank";
                case "armoredcar": return "ArmoredCar";
                case "car": return "Car";
                case "cannon": return "Cannon";
                case "marine": case "boat": return "Marine";
                case "airborne": return "Airborne";
                case "plane": case "airplane": case "aircraft": return "Plane";
                case "train": return "Train";
                default: return "";
            }
        }

        // Fallback: role names inside the {props block.
        private string KindFromProps()
        {
            // Only the first {props occurrence is read, up to its first closing brace, so a nested
            // block ends the segment there.
            int p = Text.IndexOf("{props", StringComparison.OrdinalIgnoreCase);
            if (p < 0) return "";
            int e = Text.IndexOf('}', p);
            if (e < 0) return "";
            string seg = Text.Substring(p, e - p).ToLowerInvariant();
            // Checks run in this order and the first hit wins. The quotes are part of each needle,
            // so "armored_car" never counts as "car".
            if (seg.IndexOf("\"marine\"", StringComparison.Ordinal) >= 0) return "Marine";
            if (seg.IndexOf("\"cannon\"", StringComparison.Ordinal) >= 0) return "Cannon";
            if (seg.IndexOf("\"armored_car\"", StringComparison.Ordinal) >= 0) return "ArmoredCar";
            if (seg.IndexOf("\"truck\"", StringComparison.Ordinal) >= 0 ||
                seg.IndexOf("\"car\"", StringComparison.Ordinal) >= 0) return "Car";
            if (seg.IndexOf("\"tank\"", StringComparison.Ordinal) >= 0) return "Tank";
            return "";
        }

        // Armor rows are read from ("armor..." key(values) ...) lines, then from
        // {setting ".." {thickness N}} entries in {armor blocks, and finally
        // from a single ("armor..." args N) line. A key is never added twice.
        internal void ParseArmor()
        {
            MatchCollection rows = ArmorLine.Matches(Text);
            for (int r = 0; r < rows.Count; r++)
            {
                Match lineMatch = rows[r];
                int rowStart = lineMatch.Index;
                // Each row is read only to the end of its physical line.
                int rowEnd = Text.IndexOf('\n', rowStart);
                if (rowEnd < 0) rowEnd = Text.Length;
                string line = Text.Substring(rowStart, rowEnd - rowStart);

                // Leading underscores are dropped; for example, ("armor_mantlet" gives tier
                // "mantlet".
                string tier = lineMatch.Groups[1].Value
                                       .TrimStart('_').ToLowerInvariant();
                MatchCollection pairs = ArmorPair.Matches(line);
                for (int i = 0; i < pairs.Count; i++)
                {
                    Match pair = pairs[i];
                    string keyword = pair.Groups[1].Value;
                    string displayKey;
                    // Mantlet and engine lines name their row after the tier. Only the first pair
                    // with values is kept, and later pairs on that line or on later lines of that
                    // tier are skipped.
                    if (tier == "mantlet" || tier == "engine")
                    {
                        displayKey = tier;
                        if (Find(displayKey) != null) continue;
                    }
                    else if (string.Equals(keyword, "t", StringComparison.OrdinalIgnoreCase)
                             || Find(keyword) != null)
                        continue;
                    else
                        displayKey = keyword;

                    // Pairs named t never become rows. For example, ("armor" front(120 100)
                    // side(80)) yields a row front with two values and a row side with one. The
                    // offsets are rowStart plus the inner index, which are positions in Text.
                    var row = new DefArmorRow();
                    row.Key = displayKey;
                    ParseValues(pair.Groups[2].Value, rowStart + pair.Groups[2].Index, row);
                    // A pair with empty parentheses adds no row.
                    if (row.Count > 0) Armor.Add(row);
                }
            }
            ParseArmorSettings();
            ParseArmorArgs();
        }

        // Only used when no other armor row was found.
        private void ParseArmorArgs()
        {
            // Returns at once when the earlier steps found any row, so the args row never sits
            // beside other rows.
            if (Armor.Count > 0) return;
            Match args = ArmorArgsLine.Match(Text);
            if (!args.Success) return;
            // Only the first such line is used. Its suffix is kept in ArmorArgsKey, while the row
            // itself is named "args".
            ArmorArgsKey = args.Groups[1].Value.TrimStart('_').ToLowerInvariant();
            string av = args.Groups[2].Value;
            ArmorArgs = MakeParam(args.Groups[2].Index, av);
            var row = new DefArmorRow();
            row.Key = "args";
            // The row's single value and ArmorArgs point at the same number in Text.
            row.Values[0] = av;
            row.Starts[0] = args.Groups[2].Index;
            row.Lengths[0] = av.Length;
            row.Count = 1;
            Armor.Add(row);
        }

        private void ParseArmorSettings()
        {
            int search = 0;
            while (search < Text.Length)
            {
                // The search ignores case, so "{Armor" also opens a block.
                int haveBrace = Text.IndexOf("{armor", search, StringComparison.OrdinalIgnoreCase);
                if (haveBrace < 0) return;
                // {armor must start a token
                if (haveBrace > 0 && !Char.IsWhiteSpace(Text[haveBrace - 1]))
                {
                    search = haveBrace + 1;
                    continue;
                }
                // The block runs to its matching closing brace, or to the end of Text when the
                // braces are unbalanced.
                int blockEnd = BlockEnd(Text, haveBrace);
                string block = Text.Substring(haveBrace, blockEnd - haveBrace);
                MatchCollection settings = ArmorSetting.Matches(block);
                for (int s = 0; s < settings.Count; s++)
                {
                    // Setting names are trimmed and lower-cased before the duplicate check, so
                    // keys already found by the row lines keep their values.
                    string key = settings[s].Groups[1].Value.Trim().ToLowerInvariant();
                    if (key.Length == 0 || Find(key) != null) continue;
                    int after = settings[s].Index + settings[s].Length;
                    // The thickness must appear within 400 characters after the setting and inside
                    // the block. A setting without one adds no row.
                    int remaining = Math.Min(block.Length - after, 400);
                    if (remaining <= 0) continue;
                    Match thickness = ArmorThickness.Match(block, after, remaining);
                    if (!thickness.Success) continue;
                    var row = new DefArmorRow();
                    row.Key = key;
                    row.Values[0] = thickness.Groups[1].Value;
                    // The group index is relative to block, which starts at haveBrace, so adding
                    // haveBrace gives the offset in Text.
                    row.Starts[0] = haveBrace + thickness.Groups[1].Index;
                    row.Lengths[0] = row.Values[0].Length;
                    row.Count = 1;
                    Armor.Add(row);
                }
                // Searching resumes after the whole block, so a nested {armor block is read only
                // as part of its outer block.
                search = blockEnd > haveBrace ? blockEnd : haveBrace + 6;
            }
        }

        /// <summary>
        /// Splits on whitespace into at most four tokens, storing each token's text, Text offset
        /// and length; tokens are not checked to be numeric. For example, inner " 120  100" at
        /// baseOffset 50 gives "120" at 51 and "100" at 56.
        /// </summary>
        private static void ParseValues(string inner, int baseOffset, DefArmorRow row)
        {
            int i = 0;
            while (i < inner.Length && row.Count < 4)
            {
                while (i < inner.Length && Char.IsWhiteSpace(inner[i])) i++;
                int s = i;
                while (i < inner.Length && !Char.IsWhiteSpace(inner[i])) i++;
                if (i > s)
                {
                    string tok = inner.Substring(s, i - s);
                    row.Values[row.Count] = tok;
                    row.Starts[row.Count] = baseOffset + s;
                    row.Lengths[row.Count] = tok.Length;
                    row.Count++;
                }
            }
        }

        private void ParseShield()
        {
            // ("shield" args N) is searched in the whole file, not only in the extender block.
            Match margs = Regex.Match(Text,
                "\\(\"shield\"\\s+args\\s+(-?\\d+(?:\\.\\d+)?)\\)",
                RegexOptions.IgnoreCase);
            if (margs.Success)
                ShieldArgs = MakeParam(margs.Groups[1].Index, margs.Groups[1].Value);

            int b = Text.IndexOf("{extender \"shield\"", StringComparison.OrdinalIgnoreCase);
            if (b < 0) return;
            // The state word must start within 400 characters of the extender.
            int end = Math.Min(Text.Length, b + 400);
            int on = Text.IndexOf("{on}", b, StringComparison.OrdinalIgnoreCase);
            int off = Text.IndexOf("{off}", b, StringComparison.OrdinalIgnoreCase);
            int start;
            bool state;
            // {on} wins only when it comes before any {off}. For example, "{extender "shield"
            // {off} ... {on}" reads as off.
            if (on >= 0 && on < end && (off < 0 || on < off)) { start = on; state = true; }
            else if (off >= 0 && off < end) { start = off; state = false; }
            else return;

            HasShield = true;
            ShieldOn = state;
            // Adding 1 skips the opening brace, so an edit replaces just the word; for example,
            // {off} at 900 gives start 901 and length 3.
            _shieldStart = start + 1;
            _shieldLength = state ? 2 : 3;  // "on" / "off"
        }

        // Movement, fuel and track values, then every numeric parameter of
        // the {Locomotion} block.
        private void ParseMovement()
        {
            // MaxSpeed and TrackSpeed take the first match anywhere in the file.
            MaxSpeed = FindNumber(@"\{\s*MaxSpeed\s+(-?\d+(?:\.\d+)?)\s*\}");
            // Fuel values are searched only in the 600 characters from the first {FuelBag, and the
            // speed pair in 300 characters from {speed; braces are not matched.
            FuelVolume = FindNumberInBlock("{FuelBag", @"\{\s*volume\s+(-?\d+(?:\.\d+)?)\s*\}", 600);
            FuelRemain = FindNumberInBlock("{FuelBag", @"\{\s*remain\s+(-?\d+(?:\.\d+)?)\s*\}", 600);
            FuelRate = FindNumberInBlock("{FuelBag", @"\{\s*rate\s+(-?\d+(?:\.\d+)?)\s*\}", 600);
            NormalSpeed = FindNumberInBlock("{speed", @"\{\s*Normal\s+(-?\d+(?:\.\d+)?)\s*\}", 300);
            SlowSpeed = FindNumberInBlock("{speed", @"\{\s*Slow\s+(-?\d+(?:\.\d+)?)\s*\}", 300);
            // The alternation accepts both {TrackSpeed N} and {Track N}, whichever comes first.
            TrackSpeed = FindNumber(@"\{\s*(?:TrackSpeed|Track)\s+(-?\d+(?:\.\d+)?)\s*\}");
            ParseTrace();

            int loco = Text.IndexOf("{Locomotion", StringComparison.OrdinalIgnoreCase);
            if (loco < 0) return;
            int locoEnd = BlockEnd(Text, loco);
            if (locoEnd > loco)
            {
                string lb = Text.Substring(loco, locoEnd - loco);
                // TextParams.Scan works on the block alone, so each ValueStart is shifted by loco
                // to index Text.
                List<NumericParam> ps = TextParams.Scan(lb);
                for (int i = 0; i < ps.Count; i++)
                {
                    NumericParam p = ps[i];
                    p.ValueStart += loco;
                    Loco.Add(p);
                }
            }
        }

        // Trace lines of the first trace kind found:
        //   ("light_trace" step(0.150) len(20))
        private void ParseTrace()
        {
            MatchCollection hits = TraceLine.Matches(Text);
            if (hits.Count == 0) return;
            // For example, lines ("light_trace" step(0.150) len(20)), ("light_trace" step(0.2))
            // and ("heavy_trace" step(0.5)) give TraceKind "light_trace", two steps and TraceLen
            // 20.
            for (int e = 0; e < hits.Count; e++)
            {
                Match tm = hits[e];
                if (TraceKind.Length == 0) TraceKind = tm.Groups[1].Value.ToLowerInvariant();
                else if (!String.Equals(TraceKind,
                    tm.Groups[1].Value.ToLowerInvariant(), StringComparison.Ordinal)) continue;
                string body = tm.Groups[2].Value;
                // The group 2 index is already a Text offset, so adding the step's index within
                // body locates the number in Text.
                int bodyBase = tm.Groups[2].Index;
                Match sm = TraceStepRx.Match(body);
                // Every line of the kind contributes its step, but the length is taken only from
                // the first line that has one.
                if (sm.Success) _traceSteps.Add(MakeParam(bodyBase + sm.Groups[1].Index, sm.Groups[1].Value));
                if (TraceLen == null)
                {
                    Match lm = TraceLenRx.Match(body);
                    if (lm.Success) TraceLen = MakeParam(bodyBase + lm.Groups[1].Index, lm.Groups[1].Value);
                }
            }
            if (_traceSteps.Count > 0) TraceStep = _traceSteps[0];
        }

        // Every matching trace line gets the same step.
        public void SetTraceStep(string value)
        {
            // Blank input is ignored. Lines whose step already equals the new text are left alone;
            // every other line gets one edit.
            string nv = (value ?? "").Trim();
            if (nv.Length == 0 || _traceSteps.Count == 0) return;
            for (int i = 0; i < _traceSteps.Count; i++)
            {
                NumericParam p = _traceSteps[i];
                if (string.Equals(nv, p.Value, StringComparison.Ordinal)) continue;
                TextEdit e = new TextEdit();
                e.Start = p.ValueStart;
                e.Length = p.ValueLength;
                e.Replacement = nv;
                _edits.Add(e);
                p.Value = nv;
            }
            TraceStep = _traceSteps[0];
        }

        public void SetTraceLen(string value)
        {
            // Goes through SetSpeed, which ignores a null TraceLen.
            SetSpeed(TraceLen, value);
        }

        // Turret traverse + limits and gun elevation, from their {bone} blocks.
        private void ParseRotation()
        {
            // The out arguments write straight into the public fields. A missing bone leaves them
            // null and its Has flag false.
            TurretSpeed = ParseBone("turret", out TurretLimitA, out TurretLimitB, out HasTurret);
            GunRotSpeed = ParseBone("gun_rot", out GunRotLimitA, out GunRotLimitB, out HasGunRot);
        }

        // {texmod "..."}; the value may contain spaces.
        private void ParseTexmod()
        {
            // Only the first texmod block is used, and its value may be empty.
            Match tx = TexmodBlock.Match(Text);
            if (!tx.Success) return;
            HasTexmod = true;
            Texmod = tx.Groups[1].Value;
            _texmodValueStart = tx.Groups[1].Index;
            _texmodValueLength = tx.Groups[1].Length;
        }

        // A leading "#" is dropped from the value.
        public void SetTexmod(string token)
        {
            string nv = (token ?? "").Trim();
            // For example, " #camo " becomes "camo".
            if (nv.StartsWith("#", StringComparison.Ordinal)) nv = nv.Substring(1).Trim();
            // An unchanged value queues nothing, and that includes an empty value when no texmod
            // exists.
            if (nv == Texmod) return;

            // An existing value is replaced in place, and its quotes are kept.
            if (HasTexmod && _texmodValueStart >= 0)
            {
                TextEdit e = new TextEdit();
                e.Start = _texmodValueStart;
                e.Length = _texmodValueLength;
                e.Replacement = nv;
                _edits.Add(e);
                Texmod = nv;
                return;
            }
            // Without a texmod block, one is inserted after {Chassis}, else before the turret bone.
            // A block queued by an earlier call sits at the same place, so Save writes only the newest.
            string nl = Text.IndexOf("\r\n", StringComparison.Ordinal) >= 0 ? "\r\n" : "\n";
            int cIdx = Text.IndexOf("{Chassis", StringComparison.OrdinalIgnoreCase);
            if (cIdx >= 0)
            {
                int cEnd = BlockEnd(Text, cIdx);
                if (cEnd > cIdx && cEnd <= Text.Length)
                {
                    TextEdit ins = new TextEdit();
                    ins.Start = cEnd;
                    ins.Length = 0;
                    // Inserted right after the closing brace of the first {Chassis block, on a new
                    // line with that block's indentation.
                    ins.Replacement = nl + LineIndent(Text, cIdx) + "{texmod \"" + nv + "\"}";
                    _edits.Add(ins);
                    Texmod = nv;
                    return;
                }
            }

            // The second choice inserts at the turret bone's opening brace, followed by a line
            // break. With neither anchor present, nothing is queued and Texmod stays as it was.
            int bIdx = Text.IndexOf("{bone \"turret\"", StringComparison.OrdinalIgnoreCase);
            if (bIdx >= 0)
            {
                TextEdit ins = new TextEdit();
                ins.Start = bIdx;
                ins.Length = 0;
                ins.Replacement = LineIndent(Text, bIdx) + "{texmod \"" + nv + "\"}" + nl;
                _edits.Add(ins);
                Texmod = nv;
            }
        }

        /// <summary>
        /// Walks back to the start of the line holding index and returns the spaces and tabs that
        /// begin it, stopping at index. For example, "\t\t{Chassis" gives two tabs.
        /// </summary>
        private static string LineIndent(string text, int index)
        {
            int s = index;
            while (s > 0 && text[s - 1] != '\n' && text[s - 1] != '\r') s--;
            int i = s;
            while (i < index && (text[i] == ' ' || text[i] == '\t')) i++;
            return text.Substring(s, i - s);
        }

        private NumericParam ParseBone(string name, out NumericParam limitA, out NumericParam limitB, out bool found)
        {
            limitA = null; limitB = null; found = false;
            string tag = "{bone \"" + name + "\"";
            // The exact quoted name is tried first. Failing that, the search takes the first bone
            // whose name begins with it.
            int start = Text.IndexOf(tag, StringComparison.OrdinalIgnoreCase);
            if (start < 0)
            {
                tag = "{bone \"" + name;
                start = Text.IndexOf(tag, StringComparison.OrdinalIgnoreCase);
            }
            if (start < 0) return null;
            int end = BlockEnd(Text, start);
            if (end <= start) return null;
            // found is set as soon as the block is located, even if the block holds neither speed
            // nor limits.
            found = true;

            string block = Text.Substring(start, end - start);
            // Takes the first {speed N} inside the block, nested blocks included. Both it and the
            // limits are shifted by start to become Text offsets.
            NumericParam speed = FindNumberInRange(block, start,
                @"\{\s*speed\s+(-?\d+(?:\.\d+)?)\s*\}");
            Match lm = Regex.Match(block,
                @"\{\s*limits\s+(-?\d+(?:\.\d+)?)\s+(-?\d+(?:\.\d+)?)\s*\}", RegexOptions.IgnoreCase);
            if (lm.Success)
            {
                limitA = MakeParam(start + lm.Groups[1].Index, lm.Groups[1].Value);
                limitB = MakeParam(start + lm.Groups[2].Index, lm.Groups[2].Value);
            }
            return speed;
        }

        private static NumericParam MakeParam(int start, string value)
        {
            // The length comes from the value text, so value must be exactly the substring found
            // at start.
            return new NumericParam { Value = value, ValueStart = start, ValueLength = value.Length };
        }

        private NumericParam FindNumberInRange(string block, int offset, string pattern)
        {
            // offset turns a match position within block into a Text offset; block must be the
            // substring of Text that starts at offset.
            Match m = Regex.Match(block, pattern, RegexOptions.IgnoreCase);
            if (!m.Success) return null;
            return new NumericParam
            {
                Value = m.Groups[1].Value,
                ValueStart = offset + m.Groups[1].Index,
                ValueLength = m.Groups[1].Length
            };
        }

        private NumericParam FindNumber(string pattern)
        {
            // Matches against the whole Text, so the first occurrence in the file wins.
            Match m = Regex.Match(Text, pattern, RegexOptions.IgnoreCase);
            if (!m.Success) return null;
            return new NumericParam { Key = "", Value = m.Groups[1].Value,
                ValueStart = m.Groups[1].Index, ValueLength = m.Groups[1].Length };
        }

        private NumericParam FindNumberInBlock(string blockStart, string pattern, int limit)
        {
            int start = Text.IndexOf(blockStart, StringComparison.OrdinalIgnoreCase);
            if (start < 0) return null;
            // The window is a fixed character count from the first blockStart, clipped at the end
            // of Text. It is not the block's real extent.
            int end = Math.Min(Text.Length, start + limit);
            string block = Text.Substring(start, end - start);
            return FindNumberInRange(block, start, pattern);
        }

        private static int BlockEnd(string text, int openBrace)
        {
            // Counts brace depth from openBrace and ignores braces between double quotes. For
            // example, "{a {b} "}"} x" returns the index just after the final brace. An unbalanced
            // block returns text.Length.
            int depth = 0;
            bool inString = false;
            for (int i = openBrace; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '"') inString = !inString;
                else if (!inString)
                {
                    if (c == '{') depth++;
                    else if (c == '}')
                    {
                        depth--;
                        if (depth == 0) return i + 1;
                    }
                }
            }
            return text.Length;
        }

        public DefArmorRow Find(string key)
        {
            // A linear search that ignores case; keys are unique, so the first match is the only
            // one.
            for (int i = 0; i < Armor.Count; i++)
            {
                if (string.Equals(Armor[i].Key, key, StringComparison.OrdinalIgnoreCase))
                    return Armor[i];
            }
            return null;
        }

        public void SetArmorValue(string key, int index, string value)
        {
            DefArmorRow row = Find(key);
            // Unknown keys, indexes outside the row, blank values and unchanged values are all
            // ignored.
            if (row == null || index < 0 || index >= row.Count) return;
            string nv = (value ?? "").Trim();
            if (nv.Length == 0 || string.Equals(nv, row.Values[index], StringComparison.Ordinal)) return;

            TextEdit e = new TextEdit();
            e.Start = row.Starts[index];
            e.Length = row.Lengths[index];
            e.Replacement = nv;
            _edits.Add(e);
            // The value updates at once, but Starts and Lengths keep their loaded positions, which
            // match the Text that Save passes to Apply.
            row.Values[index] = nv;
        }

        /// <summary>
        /// Works for any NumericParam of this model, including Loco entries and limits. It ignores
        /// a null param, blank input and an unchanged value.
        /// </summary>
        public void SetSpeed(NumericParam param, string value)
        {
            if (param == null) return;
            string nv = (value ?? "").Trim();
            if (nv.Length == 0 || string.Equals(nv, param.Value, StringComparison.Ordinal)) return;
            TextEdit e = new TextEdit();
            e.Start = param.ValueStart;
            e.Length = param.ValueLength;
            e.Replacement = nv;
            _edits.Add(e);
            param.Value = nv;
        }

        public void SetShieldArgs(string value)
        {
            // Does nothing when the file has no ("shield" args N) line.
            if (ShieldArgs == null) return;
            string nv = (value ?? "").Trim();
            if (nv.Length == 0 || string.Equals(nv, ShieldArgs.Value, StringComparison.Ordinal)) return;
            TextEdit e = new TextEdit();
            e.Start = ShieldArgs.ValueStart;
            e.Length = ShieldArgs.ValueLength;
            e.Replacement = nv;
            _edits.Add(e);
            ShieldArgs.Value = nv;
        }

        public void SetShield(bool on)
        {
            if (!HasShield || on == ShieldOn) return;
            TextEdit e = new TextEdit();
            e.Start = _shieldStart;
            e.Length = _shieldLength;
            // The edit length is the old word's length, so "off" (three characters) can become
            // "on" (two characters).
            e.Replacement = on ? "on" : "off";
            _edits.Add(e);
            ShieldOn = on;
        }

        /// <summary>Writes pending edits to disk in the file's original encoding.
        /// Returns false when nothing changed.</summary>
        public bool Save(out string encodingName)
        {
            // The encoding name is reported even when nothing is written.
            encodingName = _doc.EncodingName;
            if (_edits.Count == _savedEdits) return false;
            // All queued edits, including those written by earlier saves, are applied to the
            // loaded Text in one call, so every stored offset still indexes it.
            // Apply sorts the list it gets and, of edits at one place, keeps the first; so it gets
            // a copy holding only the newest edit of each span.
            List<TextEdit> newest = new List<TextEdit>();
            for (int i = _edits.Count - 1; i >= 0; i--)
                if (!newest.Exists(e => e.Start == _edits[i].Start && e.Length == _edits[i].Length)) newest.Add(_edits[i]);
            string patched = TextParams.Apply(Text, newest);
            encodingName = ModEditor.WriteText(_doc, patched);
            // Remembering how many edits were written makes a second Save with no new edits
            // return false.
            _savedEdits = _edits.Count;
            return true;
        }

        public static string Display(DefArmorRow row, int index)
        {
            // A missing row or an index outside the row gives "".
            if (row == null || index < 0 || index >= row.Count) return "";
            return row.Values[index];
        }
    }
}
