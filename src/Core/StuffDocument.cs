/*
 * Loads a text file through ModEditor and indexes its innermost `{key ...}` blocks as typed params
 * with absolute character offsets. It also reads the first `{from "..."}` pattern and every quoted
 * tag. Load reads the file, stops early for binary content, and otherwise runs Scan once. Callers
 * use the stored offsets to build TextEdits, and Save applies them to Text and writes the result
 * back. Save replaces Text but does not rescan, so the offsets in Params still describe the text
 * as last scanned.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace TortaNor.Core
{
    /// <summary>
    /// Scan tests the kinds in this order: Flag, Text, Number, Numbers, Ident. A block whose inner
    /// text passes none of these tests becomes no param at all.
    /// </summary>
    public enum StuffParamKind
    {
        Flag,      // { rain }
        Number,    // { caliber 40 }
        Numbers,   // { projectileDamage 60 15 0 }
        Ident,     // { coaxialSignature _7_62_mm_Ammo_SOVIET_ };
        Text       // { signature "_105_mm_1369_c_Ammo_SOVIET_HE_EFP_020_lin" }
    }

    public sealed class StuffValue
    {
        public string Text = "";
        /// <summary>
        /// For a Text value, Start points just past the opening quote and Length excludes both
        /// quotes, so `{ signature "abc" }` gives Text abc with Length 3.
        /// </summary>
        public int Start;     // absolute char offset of the value text itself
        public int Length;
    }

    /// <summary>
    /// One leaf param: <c>{ key v1 v2 ... }</c>. Nested blocks (rocket's <c>{ shell_0 {type "AP" ...} }</c>,
    /// gun's <c>aggregates {...}</c>) are not Params, so the round-tripper never touches them.
    /// </summary>
    public sealed class StuffParam
    {
        public string Key = "";
        public string Raw = "";          // text between key and closing brace, verbatim
        public StuffParamKind Kind;
        /// <summary>
        /// This list is empty for a Flag, holds one entry for Number, Text and Ident, and holds two
        /// or more for Numbers.
        /// </summary>
        public readonly List<StuffValue> Values = new List<StuffValue>();
        /// <summary>
        /// BlockStart is the index of the opening brace, and BlockLength runs through the closing
        /// brace inclusive.
        /// </summary>
        public int BlockStart;            // absolute offsets of the whole { }
        public int BlockLength;
        public string FirstValue => Values.Count > 0 ? Values[0].Text : "";
    }

    public sealed class StuffDocument
    {
        public string Path = "";
        public string Text = "";
        public bool IsBinary;
        public string Pattern = "";   // material pattern from { from "..." }
        public string Tags = "";      // projectile tags joined by space
        public readonly List<StuffParam> Params = new List<StuffParam>();

        /// <summary>
        /// Save needs this to write back. It stays null for a document not built by Load, and Save
        /// then returns an empty string.
        /// </summary>
        private TextDocument _doc;

        /// <summary>
        /// The pattern forbids braces inside the block, so only innermost blocks match: `{ shell_0
        /// {type "AP"} }` yields just `{type "AP"}`. The key must start with a letter or
        /// underscore.
        /// </summary>
        private static readonly Regex Leaf = new Regex(
            @"\{\s*([A-Za-z_][A-Za-z0-9_]*)([^{}]*)\}",
            RegexOptions.Compiled);

        private static readonly Regex NumberOnly = new Regex(@"^-?\d+(?:\.\d+)?$", RegexOptions.Compiled);
        /// <summary>
        /// This requires at least two whitespace-separated numbers, so a single number falls to
        /// NumberOnly. Forms such as `.5` or `1e3` match neither pattern.
        /// </summary>
        private static readonly Regex NumbersOnly = new Regex(@"^-?\d+(?:\.\d+)?(?:\s+-?\d+(?:\.\d+)?)+$",
            RegexOptions.Compiled);
        private static readonly Regex NumberToken = new Regex(@"-?\d+(?:\.\d+)?", RegexOptions.Compiled);
        private static readonly Regex IdentOnly = new Regex(@"^[A-Za-z_][A-Za-z0-9_]*$", RegexOptions.Compiled);
        /// <summary>
        /// The word "from" is matched case-sensitively here, unlike the tag keyword below.
        /// </summary>
        private static readonly Regex FromPattern = new Regex(@"\{\s*from\s+""([^""]*)""",
            RegexOptions.Compiled);
        /// <summary>
        /// The body must consist only of quoted strings, so a tag block with any unquoted token is
        /// not read.
        /// </summary>
        private static readonly Regex TagBlock = new Regex(
            @"\{\s*tag\s+((?:""[^""]*""\s*)+)\}",
            RegexOptions.IgnoreCase | RegexOptions.Compiled);

        public static StuffDocument Load(string path)
        {
            var d = new StuffDocument();
            d.Path = path;
            d._doc = ModEditor.ReadText(path);
            // A binary file keeps an empty Text and no Params, Pattern or Tags.
            if (d._doc.IsBinary) { d.IsBinary = true; return d; }
            d.Text = d._doc.Text;
            d.Scan();
            return d;
        }

        private void Scan()
        {
            Params.Clear();
            Pattern = "";
            Tags = "";

            Match m = FromPattern.Match(Text);
            if (m.Success) Pattern = m.Groups[1].Value;

            // Tags from all tag blocks are joined with single spaces, so `{tag "ap" "tracer"}`
            // gives "ap tracer".
            MatchCollection tags = TagBlock.Matches(Text);
            for (int t = 0; t < tags.Count; t++)
            {
                string body = tags[t].Groups[1].Value;
                MatchCollection toks = Regex.Matches(body, "\"([^\"]*)\"");
                for (int i = 0; i < toks.Count; i++)
                {
                    if (Tags.Length > 0) Tags += " ";
                    Tags += toks[i].Groups[1].Value;
                }
            }

            foreach (Match b in Leaf.Matches(Text))
            {
                // The regex sees neither quotes nor comments, so each match is filtered
                // afterwards. InQuote rescans the text from the start for each match.
                if (InQuote(b.Index)) continue;
                if (InComment(b.Index)) continue;

                string key = b.Groups[1].Value;
                string inner = b.Groups[2].Value;
                int innerStart = b.Groups[2].Index;

                string trimmed = inner.Trim();
                if (trimmed.Length == 0)
                {
                    StuffParam p = NewParam(b, "");
                    p.Key = key; p.Raw = inner; p.Kind = StuffParamKind.Flag;
                    Params.Add(p);
                    continue;
                }

                // The characters before trimmed[0] in inner are whitespace, so IndexOf finds its
                // first real position. For `{ caliber 40 }`, inner is " 40 " and the value starts
                // one character after the inner text.
                int valueStart = innerStart + inner.IndexOf(trimmed[0]);

                // Exactly two quotes, one at each end, are required. Inner text like `"a" "b"` has
                // four quotes and passes no later test either, so it yields no param.
                if (trimmed.Length >= 2 && trimmed[0] == '"' && trimmed[trimmed.Length - 1] == '"'
                    && CountQuotes(trimmed) == 2)
                {
                    StuffParam p = NewParam(b, "");
                    p.Key = key; p.Raw = inner; p.Kind = StuffParamKind.Text;
                    var v = new StuffValue();
                    v.Start = valueStart + 1;
                    v.Length = trimmed.Length - 2;
                    v.Text = trimmed.Substring(1, trimmed.Length - 2);
                    p.Values.Add(v);
                    Params.Add(p);
                    continue;
                }

                if (NumberOnly.IsMatch(trimmed))
                {
                    StuffParam p = NewParam(b, "");
                    p.Key = key; p.Raw = inner; p.Kind = StuffParamKind.Number;
                    var v = new StuffValue();
                    v.Start = valueStart;
                    v.Length = trimmed.Length;
                    v.Text = trimmed;
                    p.Values.Add(v);
                    Params.Add(p);
                    continue;
                }

                if (NumbersOnly.IsMatch(trimmed))
                {
                    StuffParam p = NewParam(b, "");
                    p.Key = key; p.Raw = inner; p.Kind = StuffParamKind.Numbers;
                    MatchCollection ms = NumberToken.Matches(trimmed);
                    for (int i = 0; i < ms.Count; i++)
                    {
                        var v = new StuffValue();
                        // Token indexes are relative to trimmed, so adding valueStart makes them
                        // absolute.
                        v.Start = valueStart + ms[i].Index;
                        v.Length = ms[i].Length;
                        v.Text = ms[i].Value;
                        p.Values.Add(v);
                    }
                    Params.Add(p);
                    continue;
                }

                // Mixed inner text such as `40 mm` fails this last test and is dropped.
                if (IdentOnly.IsMatch(trimmed))
                {
                    StuffParam p = NewParam(b, "");
                    p.Key = key; p.Raw = inner; p.Kind = StuffParamKind.Ident;
                    var v = new StuffValue();
                    v.Start = valueStart;
                    v.Length = trimmed.Length;
                    v.Text = trimmed;
                    p.Values.Add(v);
                    Params.Add(p);
                }
            }

            TrimDuplicateFlags();
        }

        private static StuffParam NewParam(Match m, string raw)
        {
            return new StuffParam { Key = m.Groups[1].Value, Raw = m.Groups[2].Value,
                BlockStart = m.Index, BlockLength = m.Length };
        }

        // keeps only the last occurrence of each flag key
        private void TrimDuplicateFlags()
        {
            // Walking backwards lets the last occurrence claim its key first, and removing an item
            // does not shift the indexes still to visit. Keys compare case-insensitively, and only
            // Flag params are removed, so a flag and a valued param sharing a key both stay.
            var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            for (int i = Params.Count - 1; i >= 0; i--)
            {
                if (Params[i].Kind != StuffParamKind.Flag) continue;
                if (!seen.Add(Params[i].Key)) Params.RemoveAt(i);
            }
        }

        // count quotes before this index on the same line; a brace inside a quoted string
        // must not count as a real param
        private bool InQuote(int index)
        {
            int quotes = 0;
            for (int i = 0, n = Math.Min(index, Text.Length); i < n; i++)
            {
                if (Text[i] == '"') quotes++;
                if (Text[i] == '\r' || Text[i] == '\n') quotes = 0; // quotes never span lines in stuff
            }
            // An odd count of quotes since the last line break means the index sits inside a
            // string; for `"a{b}"` the brace follows one quote.
            return (quotes % 2) == 1;
        }

        // a line whose first non-blank character is ';' is a comment, so a commented "{ horizon }"
        // does not show up as a param
        private bool InComment(int index)
        {
            // Searching from index - 1 finds the line break before the brace, so a brace at the
            // very start of a line scans nothing and returns false.
            int lineStart = Text.LastIndexOf('\n', Math.Max(0, index - 1));
            int from = lineStart < 0 ? 0 : lineStart + 1;
            for (int i = from; i < index; i++)
            {
                char c = Text[i];
                if (c == ' ' || c == '\t' || c == '\r') continue;
                // Only the first non-blank character decides, so a `;` later on the same line does
                // not make a brace a comment.
                return c == ';';
            }
            return false;
        }

        private static int CountQuotes(string s)
        {
            int n = 0;
            for (int i = 0; i < s.Length; i++) if (s[i] == '"') n++;
            return n;
        }

        /// <summary>
        /// Keys compare case-insensitively, and results keep document order.
        /// </summary>
        public List<StuffParam> FindAll(string key)
        {
            var res = new List<StuffParam>();
            for (int i = 0; i < Params.Count; i++)
                if (string.Equals(Params[i].Key, key, StringComparison.OrdinalIgnoreCase))
                    res.Add(Params[i]);
            return res;
        }

        public StuffParam Find(string key)
        {
            List<StuffParam> all = FindAll(key);
            // With duplicate valued keys the first in file order wins. A duplicated flag has
            // already been reduced to its last occurrence by Scan.
            return all.Count > 0 ? all[0] : null;
        }

        public string Save(List<TextEdit> edits, out string encodingName)
        {
            encodingName = "";
            if (_doc == null) return "";
            // The edits are applied to Text as last scanned. Text is replaced afterwards, but
            // Params is not rebuilt.
            string result = TextParams.Apply(Text, edits);
            encodingName = ModEditor.WriteText(_doc, result);
            Text = result;
            return result;
        }

        /// <summary>ammo / weapon / gun|mgun|rocket / other</summary>
        public string FileFamily
        {
            get
            {
                // The extension is checked before the path. The folder tests look only for
                // backslashes, so a path written with forward slashes and no matching extension
                // falls to "other".
                string ext = (System.IO.Path.GetExtension(Path) ?? "").ToLowerInvariant();
                string p = Path.ToLowerInvariant();
                if (ext == ".ammo") return "ammo";
                if (ext == ".weapon") return "weapon";
                if (p.IndexOf("\\stuff\\gun\\") >= 0 || p.IndexOf("\\stuff\\mgun\\") >= 0
                    || p.IndexOf("\\stuff\\rocket\\") >= 0) return "gun";
                return "other";
            }
        }

        /// <summary>
        /// AP / APCR / HEAT / HE / smoke / ATGM / rocket, derived from the file name and tags.
        /// </summary>
        public string AmmoType
        {
            get
            {
                // File-name suffixes are checked before tags. Tag tests are plain substring
                // matches, so their order matters: "apcr" is tried before "ap", and "heat" before
                // "he". For example, Tags "apcr" returns APCR, not AP.
                string n = Path.ToLowerInvariant();
                if (n.EndsWith(".ap.ammo")) return "AP";
                if (n.EndsWith(".apcr.ammo")) return "APCR";
                if (n.EndsWith(".heat.ammo")) return "HEAT";
                if (n.EndsWith(".fg.ammo")) return "HE";
                if (n.EndsWith(".he.ammo")) return "HE";
                if (n.EndsWith(".atgm.ammo")) return "ATGM";
                if (n.EndsWith(".rocket.ammo") || n.IndexOf("\\rocket\\") >= 0) return "rocket";
                if (n.EndsWith(".smoke.ammo") || n.IndexOf("smoke") >= 0) return "smoke";
                if (Tags.IndexOf("apcr", StringComparison.OrdinalIgnoreCase) >= 0) return "APCR";
                if (Tags.IndexOf("heat", StringComparison.OrdinalIgnoreCase) >= 0) return "HEAT";
                if (Tags.IndexOf("ap", StringComparison.OrdinalIgnoreCase) >= 0) return "AP";
                if (Tags.IndexOf("fg", StringComparison.OrdinalIgnoreCase) >= 0
                    || Tags.IndexOf("he", StringComparison.OrdinalIgnoreCase) >= 0) return "HE";
                return "";
            }
        }
    }
}
