/*
 * Reads and edits text-format stuff definitions, and finds those definitions in a mod folder, a
 * game folder or the game's pak archives. StuffSemantics scans the document text with regexes and
 * the parsed Params list to answer questions such as the shell pattern, the tag words, the trace
 * view and whether a flag is on. Its setters never change the text: they append TextEdit records
 * (start, length, replacement) to a list the caller passes in. All offsets in those records refer
 * to doc.Text as it was when the call ran. StuffSource looks files up by stem or by relative path,
 * checking the mod first, then the game folder, then the paks, through static per-game indexes and
 * static open pak handles that all instances share until ClearCache.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace TortaNor.Core
{
    public static class StuffSemantics
    {
        /// <summary>
        /// Looks the pattern up case-insensitively in QuickPatterns and puts the label at the same
        /// index in front of it, so "fg" gives "HE (fg) = pattern fg" and "rifle" gives "pattern
        /// rifle". QuickPatterns and QuickLabelsEn are paired by index, so they must keep the same
        /// length and order.
        /// </summary>
        public static string PatternLabel(string pattern)
		{
			for (int i = 0; i < QuickPatterns.Length; i++) {
				if (string.Equals(QuickPatterns[i], pattern, StringComparison.OrdinalIgnoreCase))
                    return QuickLabelsEn[i] + " = pattern " + pattern;
            }
            return "pattern " + pattern;
        }

        /// <summary>
        /// Compares Id exactly and case-sensitively. Returns null when no entry of Flags matches.
        /// </summary>
        public static StuffFlagDef FindFlag(string id)
		{
			for (int i = 0; i < Flags.Length; i++)
				if (Flags[i].Id == id)
                    return Flags[i];
            return null;
        }

        /// <summary>
        /// Reads the first {from "..."} string, trims it and strips a leading "pattern " prefix, so
        /// {from "pattern ap"} gives "ap" and {from "base"} gives "base". A null doc or a missing
        /// from gives "".
        /// </summary>
        public static string GetPattern(StuffDocument doc)
		{
			if (doc == null) return "";
            var m = FromValue.Match(doc.Text ?? "");
			if (!m.Success) return "";
            string text = m.Groups[1].Value.Trim();
			if (text.StartsWith("pattern ", StringComparison.OrdinalIgnoreCase))
                return text.Substring(8).Trim();
            return text;
        }

        /// <summary>
        /// True when there is a from value that is either not a plain run of letters and
        /// underscores or not in AmmoPatterns. For example "apcr" gives false, "ap2" fails the
        /// regex and gives true, and "heat" passes the regex but is unknown, so it gives true. An
        /// empty pattern gives false.
        /// </summary>
        public static bool HasCustomFrom(StuffDocument doc)
		{
			string p = GetPattern(doc);
			if (p.Length == 0) return false;
			return !System.Text.RegularExpressions.Regex.IsMatch(p, "^[a-z_]+$",
				   System.Text.RegularExpressions.RegexOptions.IgnoreCase) || !IsKnownPattern(p);
        }

        /// <summary>
        /// Checks the full AmmoPatterns list, not only the quick subset, ignoring case.
        /// </summary>
        public static bool IsKnownPattern(string pattern)
		{
			for (int i = 0; i < AmmoPatterns.Length; i++)
				if (string.Equals(AmmoPatterns[i], pattern, StringComparison.OrdinalIgnoreCase))
                    return true;
            return false;
        }

		public static bool HasKey(StuffDocument doc, string key)
		{
			return FindParam(doc, key) != null;
		}

        /// <summary>
        /// fireEffect is judged by a damage line that mentions fire rather than by its Key
        /// "damage", so a damage block without fire does not count as on. Every other flag is on
        /// when a param with its Key exists.
        /// </summary>
        public static bool IsOn(StuffDocument doc, StuffFlagDef def)
		{
			if (doc == null || def == null) return false;
			if (def.Id == "fireEffect") return FindFireBlock(doc) != null;
			return HasKey(doc, def.Key);
        }

        public static string GetValue(StuffDocument doc, string key)
		{
			var p = FindParam(doc, key);
			// Gives an empty string both when the key is missing and when the param has no first
			// value.
			return p != null ? p.FirstValue : "";
        }

        /// <summary>
        /// Finds the first {trace, bounds it with BlockEnd and searches for {view "..."} only
        /// inside that span, so a view block elsewhere in the file is never returned.
        /// </summary>
        public static string GetTraceView(StuffDocument doc)
		{
			if (doc == null) return "";
			var trace = System.Text.RegularExpressions.Regex.Match(doc.Text ?? "",
				@"\{\s*trace\b", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
			if (!trace.Success) return "";
			int close = BlockEnd(doc.Text, trace.Index);
			var view = System.Text.RegularExpressions.Regex.Match(
				doc.Text.Substring(trace.Index, close - trace.Index),
				@"\{\s*view\s+""([^""]*)""", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
			return view.Success ? view.Groups[1].Value : "";
        }

        /// <summary>
        /// Splits every quoted string of the first tag block on spaces and tabs, so {tag "a b"} and
        /// {tag "a" "b"} both give [a, b]. Duplicates are dropped with a case-sensitive check and
        /// the first-seen order is kept. With no tag block the list is empty.
        /// </summary>
        public static System.Collections.Generic.List<string> GetTagWords(StuffDocument doc)
		{
			var words = new System.Collections.Generic.List<string>();
			var block = FirstTagBlock(doc != null ? doc.Text : null);
			if (!block.Success) return words;
			foreach (System.Text.RegularExpressions.Match m in
				 System.Text.RegularExpressions.Regex.Matches(block.Groups[1].Value, "\"([^\"]*)\""))
			{
				string[] parts = m.Groups[1].Value.Split(
					new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
				for (int i = 0; i < parts.Length; i++)
				{
					string t = parts[i].Trim();
					if (t.Length > 0 && !words.Contains(t)) words.Add(t);
				}
			}
			return words;
        }

        /// <summary>
        /// The regex accepts only quoted strings and whitespace between "tag" and the closing
        /// brace, so a tag block holding anything else does not match at all. Null or empty text
        /// gives Match.Empty, whose Success is false.
        /// </summary>
        private static System.Text.RegularExpressions.Match FirstTagBlock(string text)
		{
			if (string.IsNullOrEmpty(text)) return System.Text.RegularExpressions.Match.Empty;
			return System.Text.RegularExpressions.Regex.Match(text,
				@"\{\s*tag\s+((?:""[^""]*""[\s]*)+)\}",
				System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        }

        /// <summary>True if the file uses the "word word word" single-string tag style.</summary>
        private static bool SingleStringTagStyle(string text)
		{
			var block = FirstTagBlock(text);
			if (!block.Success) return false;
			var strings = System.Text.RegularExpressions.Regex.Matches(
				block.Groups[1].Value, "\"[^\"]*\"");
			// Exactly one quoted string is required; two or more strings mean the multi-string
			// style.
			if (strings.Count != 1) return false;
			string single = strings[0].Value.Trim().Trim('"');
			// A lone one-word string such as {tag "tank"} counts as multi-string style, so adding
			// "heavy" writes {tag "tank" "heavy"}.
			return single.IndexOf(' ') >= 0;
        }

        /// <summary>
        /// Cleans the words first, then handles three cases: with no tag block it inserts a new
        /// one, with an empty word list it removes the existing block, and otherwise it rewrites
        /// the whole block in the file's current style. It returns whether an edit was added. words
        /// must not be null, because its Count is read.
        /// </summary>
        public static bool SetTagWords(StuffDocument doc, System.Collections.Generic.List<string> words,
			System.Collections.Generic.List<TextEdit> edits)
		{
			if (doc == null) return false;
			var clean = new System.Collections.Generic.List<string>();
			for (int i = 0; i < words.Count; i++)
			{
				// A null entry becomes empty and is dropped. Surrounding quotes are stripped so
				// they are not doubled when the word is re-quoted.
				string w = (words[i] ?? "").Trim().Trim('"').Trim();
				if (w.Length > 0 && !clean.Contains(w)) clean.Add(w);
			}
			string text = doc.Text ?? "";
			var match = FirstTagBlock(text);
			if (!match.Success)
			{
				// There is nothing to write and nothing to remove, so no edit is made.
				if (clean.Count == 0) return false;
				var merged = new System.Text.StringBuilder();
				for (int i = 0; i < clean.Count; i++)
				{
					if (merged.Length > 0) merged.Append(' ');
					merged.Append('"').Append(clean[i]).Append('"');
				}
				InsertBlock(doc, "{tag " + merged + "}", edits);
				return true;
			}
			if (clean.Count == 0)
			{
				RemoveSpan(text, match.Index, match.Index + match.Length, edits);
				return true;
			}
			string replacement;
			if (SingleStringTagStyle(text))
				replacement = "{tag \"" + string.Join(" ", clean.ToArray()) + "\"}";
			else
			{
				var sb = new System.Text.StringBuilder();
				for (int i = 0; i < clean.Count; i++)
				{
					if (sb.Length > 0) sb.Append(' ');
					sb.Append('"').Append(clean[i]).Append('"');
				}
				replacement = "{tag " + sb + "}";
			}
			// The comparison is ordinal over the whole matched block, so spacing alone counts as a
			// change: {tag "a"  "b"} with two spaces differs from the rebuilt {tag "a" "b"} and
			// gets rewritten.
			if (string.Equals(match.Value, replacement, StringComparison.Ordinal)) return false;
			AddEdit(edits, match.Index, match.Length, replacement);
			return true;
        }

        /// <summary>
        /// When a from string exists, only its quoted content is replaced by "pattern X". {from
        /// "pattern ap"} with pattern "ap" compares equal and gives no edit. Without a from, the
        /// root word captured by RootToken is itself replaced by from "pattern X", so {gun ...
        /// becomes {from "pattern ap" .... Returns false when neither a from nor a known root word
        /// is found.
        /// </summary>
        public static bool SetPattern(StuffDocument doc, string pattern,
				System.Collections.Generic.List<TextEdit> edits)
		{
			if (doc == null || string.IsNullOrEmpty(pattern)) return false;
			string text = doc.Text ?? "";
			var m = FromValue.Match(text);
			if (m.Success)
			{
				// Accepts the pattern with or without its "pattern " prefix, so "ap" and "pattern
				// ap" write the same text.
				string wanted = pattern.StartsWith("pattern ", StringComparison.OrdinalIgnoreCase)
                    ? pattern : "pattern " + pattern;
				if (string.Equals(m.Groups[1].Value, wanted, StringComparison.Ordinal)) return false;
				AddEdit(edits, m.Groups[1].Index, m.Groups[1].Length, wanted);
				return true;
			}
			var root = RootToken.Match(text);
			if (!root.Success) return false;
			string wantedFrom = pattern.StartsWith("pattern ", StringComparison.OrdinalIgnoreCase)
                ? pattern : "pattern " + pattern;
			AddEdit(edits, root.Groups[1].Index, root.Groups[1].Length, "from \"" + wantedFrom + "\"");
			return true;
        }

        /// <summary>
        /// Turning on a flag that is already on only updates its value, and only for NeedsValue
        /// flags, through SetValue on ValueKey. Otherwise the Template is inserted with {value}
        /// replaced by the trimmed value, or by "50" when it is empty, so lockRange with "" inserts
        /// {aimRange 50}. Turning off removes the whole fire damage block for fireEffect, and the
        /// Key param plus every ExtraKeys param for the other flags.
        /// </summary>
        public static bool SetFlag(StuffDocument doc, StuffFlagDef def, bool on, string value,
				 System.Collections.Generic.List<TextEdit> edits)
		{
			if (doc == null || def == null) return false;
			if (on)
			{
				if (IsOn(doc, def))
				{
					if (!def.NeedsValue) return false;
					return SetValue(doc, def.ValueKey, value, edits);
				}
				string block = def.Template.Replace("{value}",
									string.IsNullOrEmpty(value) ? "50" : value.Trim());
				InsertBlock(doc, block, edits);
				return true;
			}
			bool changed = false;
			if (def.Id == "fireEffect")
			{
				var fire = FindFireBlock(doc);
				if (fire != null) { RemoveSpan(doc.Text, fire[0], fire[1], edits); changed = true; }
				return changed;
			}
			// The |= form runs each RemoveKey even after an earlier one has already succeeded.
			changed |= RemoveKey(doc, def.Key, edits);
			for (int i = 0; i < def.ExtraKeys.Length; i++)
				changed |= RemoveKey(doc, def.ExtraKeys[i], edits);
			return changed;
        }

        /// <summary>
        /// A missing key inserts a new {key value} block. A present key has only the text span of
        /// its first value replaced, so {aimRange 40} with " 60 " becomes {aimRange 60}. A present
        /// param with no values is left unchanged and gives false.
        /// </summary>
        public static bool SetValue(StuffDocument doc, string key, string value,
				  System.Collections.Generic.List<TextEdit> edits)
		{
			if (doc == null || string.IsNullOrEmpty(key)) return false;
			value = (value ?? "").Trim();
			var p = FindParam(doc, key);
			if (p == null)
			{
				InsertBlock(doc, "{" + key + " " + value + "}", edits);
				return true;
			}
			if (p.Values.Count == 0) return false;
			if (string.Equals(p.Values[0].Text, value, StringComparison.Ordinal)) return false;
			AddEdit(edits, p.Values[0].Start, p.Values[0].Length, value);
			return true;
        }

        /// <summary>
        /// With no trace block and a non-empty path, inserts a default trace block holding the
        /// view, Light, ScaleY and length. With a trace block but no view inside it, nothing is
        /// added. With an existing view, its path is replaced, and an empty fxPath writes an empty
        /// string.
        /// </summary>
        public static bool SetTraceView(StuffDocument doc, string fxPath,
					  System.Collections.Generic.List<TextEdit> edits)
		{
			if (doc == null) return false;
			fxPath = (fxPath ?? "").Trim();
			string text = doc.Text ?? "";
			var trace = System.Text.RegularExpressions.Regex.Match(text,
				@"\{\s*trace\b", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
			if (!trace.Success)
			{
				if (fxPath.Length == 0) return false;
				InsertBlock(doc, "{trace\r\n\t{view \"" + fxPath + "\"\r\n\t\t{Light 8}\r\n" +
					"\t\t{ScaleY 0.35}\r\n\t}\r\n\t{length 3.5}\r\n}", edits);
				return true;
			}
			int close = BlockEnd(text, trace.Index);
			var view = System.Text.RegularExpressions.Regex.Match(
				text.Substring(trace.Index, close - trace.Index),
				@"\{\s*view\s+""([^""]*)""", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
			if (!view.Success) return false;
			// view.Groups[1].Index counts from the start of the substring, so trace.Index is added
			// to map it back into the full text.
			int start = trace.Index + view.Groups[1].Index;
			if (string.Equals(text.Substring(start, view.Groups[1].Length), fxPath, StringComparison.Ordinal))
				return false;
			AddEdit(edits, start, view.Groups[1].Length, fxPath);
			return true;
        }

        /// <summary>
        /// Compares keys case-insensitively and returns the first matching param in Params order.
        /// </summary>
        private static StuffParam FindParam(StuffDocument doc, string key)
		{
			if (doc == null || string.IsNullOrEmpty(key)) return null;
			for (int i = 0; i < doc.Params.Count; i++)
				if (string.Equals(doc.Params[i].Key, key, StringComparison.OrdinalIgnoreCase))
                    return doc.Params[i];
            return null;
        }

        /// <summary>[start, end) of the first { damage ... fire ... } block, or null.</summary>
		private static int[] FindFireBlock(StuffDocument doc)
		{
			if (doc == null) return null;
			string text = doc.Text ?? "";
			// Multiline anchors ^ at each line start, and "fire" must be a whole word on the same
			// line as "{damage". The returned span starts at the line start, so it includes the
			// indentation.
			var m = System.Text.RegularExpressions.Regex.Match(text,
				@"^[ \t]*\{\s*damage[^\r\n]*\bfire\b",
				System.Text.RegularExpressions.RegexOptions.IgnoreCase |
				System.Text.RegularExpressions.RegexOptions.Multiline);
			if (!m.Success) return null;
			int open = text.IndexOf('{', m.Index);
			int close = BlockEnd(text, open);
			return new[] { m.Index, close };
        }

        /// <summary>
        /// Removes the param's whole BlockStart..BlockStart+BlockLength span through RemoveSpan.
        /// Returns false when the key is missing.
        /// </summary>
        private static bool RemoveKey(StuffDocument doc, string key,
				System.Collections.Generic.List<TextEdit> edits)
		{
			var p = FindParam(doc, key);
			if (p == null) return false;
			RemoveSpan(doc.Text, p.BlockStart, p.BlockStart + p.BlockLength, edits);
			return true;
		}

        /// <summary>Remove a whole {...} group plus its trailing line break.</summary>
		private static void RemoveSpan(string text, int start, int end,
				System.Collections.Generic.List<TextEdit> edits)
		{
			// An empty, reversed or out-of-range span is ignored and no edit is added.
			if (text == null || start < 0 || end <= start || end > text.Length) return;
			// swallow the indentation before the opening brace
			int a = start;
			while (a > 0 && (text[a - 1] == ' ' || text[a - 1] == '\t')) a--;
			// Consumes one trailing CRLF, or a lone LF, after the block.
			int b = end;
			if (b < text.Length && text[b] == '\r') b++;
			if (b < text.Length && text[b] == '\n') b++;
			else if (a > 0 && (text[a - 1] == '\n' || text[a - 1] == '\r'))
			{
				// last line of the block: swallow the break before it instead
				a--;
				if (a > 0 && text[a - 1] == '\r') a--;
			}
			AddEdit(edits, a, b - a, "");
        }

        /// <summary>Insert a new block just inside the root, matching its indentation.</summary>
		private static void InsertBlock(StuffDocument doc, string block, System.Collections.Generic.List<TextEdit> edits)
		{
			string text = doc.Text ?? "";
			// Empty text, or text with no '}' after position 0, gets no edit.
			if (text.Length == 0) return;
			int lastBrace = text.LastIndexOf('}');
			if (lastBrace <= 0) return;
			string indent = LeadingIndentOfLastParam(doc);
			// add the indent after every line break of the block, for nicer indenting
			string indented = block.Replace("\r\n", "\r\n" + indent);
			// Inserts at the start of the line holding the last '}', so "{gun\r\n\t{a 1}\r\n}"
			// gets the new block on its own line just before the final brace. If no line break
			// comes before that brace, the block goes directly in front of it.
			int lineStart = text.LastIndexOfAny(new[] { '\n' }, Math.Max(0, lastBrace - 1));
			int insertAt = lineStart < 0 ? lastBrace : lineStart + 1;
			AddEdit(edits, insertAt, 0, indent + indented + "\r\n");
        }

        /// <summary>
        /// Walks the params from last to first and returns the spaces and tabs between the start of
        /// that param's line and its BlockStart. Scanning stops at the first other character, so
        /// text before the param on the same line cuts the indent short. With no params, or none
        /// preceded by a line break, it returns a single tab.
        /// </summary>
        private static string LeadingIndentOfLastParam(StuffDocument doc)
		{
			string text = doc.Text ?? "";
			string fallback = "\t";
			for (int i = doc.Params.Count - 1; i >= 0; i--)
			{
				int lineStart = text.LastIndexOf('\n', Math.Max(0, doc.Params[i].BlockStart));
				if (lineStart >= 0)
				{
					int j = lineStart + 1;
					while (j < doc.Params[i].BlockStart && (text[j] == ' ' || text[j] == '\t')) j++;
					return text.Substring(lineStart + 1, j - lineStart - 1);
				}
			}
			return fallback;
        }

        private static void AddEdit(System.Collections.Generic.List<TextEdit> edits, int start, int length, string replacement)
		{
			// Only appends. Edits are neither sorted nor merged, and the list must not be null.
			edits.Add(new TextEdit { Start = start, Length = length, Replacement = replacement });
        }

        /// <summary>
        /// Returns the index just past the brace that closes the one at openBrace, counting only
        /// braces outside double quotes, so in {a "}"} the quoted brace is skipped. Quotes toggle
        /// without any escape handling. Unbalanced text gives text.Length.
        /// </summary>
        private static int BlockEnd(string text, int openBrace)
		{
			int depth = 0;
			bool inStr = false;
			for (int i = openBrace; i < text.Length; i++)
			{
				char c = text[i];
				if (c == '"') inStr = !inStr;
				else if (!inStr)
				{
					if (c == '{') depth++;
                    else if (c == '}') { depth--; if (depth == 0) return i + 1; }
                }
            }
            return text.Length;
        }

        private static string FlattenForCompare(string s)
		{
			return System.Text.RegularExpressions.Regex.Replace(s ?? "", @"\s+", " ").Trim();
        }
        #region Static tables

        /// <summary>
        /// The full list of patterns IsKnownPattern accepts, compared case-insensitively.
        /// </summary>
        public static readonly string[] AmmoPatterns = new string[]
        {
            "ap", "apcr", "fg", "rpg_ammo", "mgun", "bullet", "rifle", "smg", "pistol",
            "at_rifle", "sniper_rifle", "throwable", "grenade_at", "grenade_ap", "grenade_smoke"
        };

        /// <summary>
        /// A subset of the patterns, paired by index with QuickLabelsEn for PatternLabel.
        /// </summary>
        public static readonly string[] QuickPatterns = new string[] { "ap", "apcr", "fg", "rpg_ammo" };

        private static readonly string[] QuickLabelsEn = new string[] { "AP", "APCR", "HE (fg)", "ATGM / rocket" };

        /// <summary>
        /// Key is the param whose presence marks the flag as on, Template is the text SetFlag
        /// inserts and ExtraKeys are removed together with Key. The NeedsValue entries use {value}
        /// in their template and set ValueKey equal to Key. fireEffect is detected and removed
        /// through FindFireBlock instead of its Key.
        /// </summary>
        public static readonly StuffFlagDef[] Flags = new StuffFlagDef[]
        {
            new StuffFlagDef { Id="cannonCursor", LocKey="stuff.flag.cannonCursor", Key="cursor",
                ExtraKeys=new[]{"cursorReloading"},
                Template="{cursor \"cannon_on\"}\r\n\t{cursorReloading \"cannon_reload\"}",
                AppliesTo="gun" },
            new StuffFlagDef { Id="curveGun", LocKey="stuff.flag.curveGun", Key="curve",
                Template="{curve \"gun_std\"}", AppliesTo="gun" },
            new StuffFlagDef { Id="lockRange", LocKey="stuff.flag.lockRange", Key="aimRange",
                Template="{aimRange {value}}", AppliesTo="gun", NeedsValue=true, ValueKey="aimRange" },
            new StuffFlagDef { Id="aimTolerance", LocKey="stuff.flag.aimTolerance", Key="AimingTolerance",
                Template="{AimingTolerance {value}}", AppliesTo="gun", NeedsValue=true, ValueKey="AimingTolerance" },
            new StuffFlagDef { Id="noView", LocKey="stuff.flag.noView", Key="noView",
                Template="{noView}", AppliesTo="any" },
            new StuffFlagDef { Id="fireEffect", LocKey="stuff.flag.fireEffect", Key="damage",
                Template="{damage add fire\r\n\t{radius 3}\r\n\t{heating 950}\r\n\t{time 5}\r\n}", AppliesTo="ammo" }
        };

        /// <summary>
        /// Group 1 is the content of the first {from "..."} string, which cannot contain a quote.
        /// </summary>
        private static readonly System.Text.RegularExpressions.Regex FromValue =
            new System.Text.RegularExpressions.Regex(@"\{\s*from\s+""([^""]*)""",
                System.Text.RegularExpressions.RegexOptions.IgnoreCase);

        /// <summary>
        /// Without Multiline the ^ anchors only at the very start of the text, so only the file's
        /// first block, after any whitespace, can match. Group 1 is the root word.
        /// </summary>
        private static readonly System.Text.RegularExpressions.Regex RootToken =
            new System.Text.RegularExpressions.Regex(@"^\s*\{\s*(bullet|weapon_bullet|gun|entity|projectile)\b",
                System.Text.RegularExpressions.RegexOptions.IgnoreCase);

		#endregion
	}

		/// <summary>
		/// Resolves stuff files for one mod and game pair. Mod folder files come first, game folder
		/// files next and game pak entries last. Found files are returned as bytes, together with a
		/// relative path using forward slashes.
		/// </summary>
		internal sealed class StuffSource : IDisposable
		{
			/// <summary>
			/// Pak entries are read as this prefix plus a relative path. Every rel value in the pak
			/// indexes is stored without it.
			/// </summary>
			private const string StuffPrefix = "set/stuff/";

			/// <summary>
			/// Lookup tables for one game: DiskByStem maps a stem to a full path, PakByRel maps a
			/// rel to a pak file path, PakByStem maps a stem to a rel, and the Shells lists hold
			/// the .ammo rel paths.
			/// </summary>
			private sealed class GameStuffIndex
			{
				public string GameDir = "";
				public string DiskRoot = "";
				public Dictionary<string, string> DiskByStem;
				public List<string> DiskShells;

				public Dictionary<string, string> PakByRel;
				public Dictionary<string, string> PakByStem;
				public List<string> PakShells;
			}

			/// <summary>
			/// Keyed by game directory, ignoring case, and shared by every instance. Files added
			/// afterwards are not seen until ClearCache runs.
			/// </summary>
			private static readonly Dictionary<string, GameStuffIndex> _gameCache =
				new Dictionary<string, GameStuffIndex>(StringComparer.OrdinalIgnoreCase);

			/// <summary>
			/// Pak handles kept open between calls and reused by OpenPak, keyed by pak path.
			/// </summary>
			private static readonly Dictionary<string, GamePak> _openPaks =
				new Dictionary<string, GamePak>(StringComparer.OrdinalIgnoreCase);

			private readonly string _modRoot;          // resource\set\stuff of the mod
			private readonly string _gameDir;
			private readonly GameStuffIndex _game;

			/// <summary>
			/// Built lazily by EnsureMod. Null means it has not been built yet.
			/// </summary>
			private Dictionary<string, string> _modIndex;   // stem -> path
			private List<string> _modShells;

			/// <summary>
			/// An empty gameDir falls back to ModPreflight.OwnerGameDir. If the game directory is
			/// still empty, _game stays null and only the mod folder is used. The game index is
			/// built here, on first use of each game directory.
			/// </summary>
			public StuffSource(string modDir, string gameDir)
			{
				_modRoot = string.IsNullOrEmpty(modDir)
					? "" : System.IO.Path.Combine(modDir, @"resource\set\stuff");
				string g = gameDir ?? "";
				g = g.TrimEnd('\\');
				if (g.Length == 0 && !string.IsNullOrEmpty(modDir))
					g = (ModPreflight.OwnerGameDir(modDir) ?? "").TrimEnd('\\');
				_gameDir = g;
				_game = g.Length == 0 ? null : IndexOfGame(g);
			}

			public string GameDir { get { return _gameDir; } }

			private static GameStuffIndex IndexOfGame(string gameDir)
			{
				GameStuffIndex idx;
				// A cache hit returns the shared index; a miss builds the disk index and then the
				// pak index.
				if (_gameCache.TryGetValue(gameDir, out idx)) return idx;
				idx = new GameStuffIndex();
				idx.GameDir = gameDir;
				idx.DiskRoot = System.IO.Path.Combine(gameDir, @"resource\set\stuff");
				BuildDiskIndex(idx);
				BuildPakIndex(idx);
				_gameCache[gameDir] = idx;
				return idx;
			}

			/// <summary>
			/// Files are sorted by path ignoring case, so when two subfolders hold the same stem,
			/// the one earlier in that order wins. A missing folder or a failed listing leaves the
			/// tables empty.
			/// </summary>
			private static void BuildDiskIndex(GameStuffIndex idx)
			{
				idx.DiskByStem = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				idx.DiskShells = new List<string>();
				if (!System.IO.Directory.Exists(idx.DiskRoot)) return;
				string[] files;
				try { files = System.IO.Directory.GetFiles(idx.DiskRoot, "*", System.IO.SearchOption.AllDirectories); }
				catch { files = new string[0]; }
				Array.Sort(files, StringComparer.OrdinalIgnoreCase);
				for (int i = 0; i < files.Length; i++)
				{
					string path = files[i];
					if (IsJunkFile(path)) continue;
					string rel = Relative(idx.DiskRoot, path);
					string stem = System.IO.Path.GetFileNameWithoutExtension(path);
					if (stem.Length > 0 && !idx.DiskByStem.ContainsKey(stem)) idx.DiskByStem[stem] = path;
					if (IsShell(rel)) idx.DiskShells.Add(rel);
				}
			}

			/// <summary>
			/// gamelogic.pak is read first and the other paks follow in path order, and the first
			/// pak holding a rel or a stem wins. Paks that fail to open or list are closed and
			/// skipped. Paks holding no stuff entries are closed to release their handles. The rest
			/// stay open in _openPaks for ReadPak.
			/// </summary>
			private static void BuildPakIndex(GameStuffIndex idx)
			{
				idx.PakByRel = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);   // rel → pak path
				idx.PakByStem = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);  // stem → rel
				idx.PakShells = new List<string>();

				string resRoot = System.IO.Path.Combine(idx.GameDir, "resource");
				if (!System.IO.Directory.Exists(resRoot)) return;
				string[] paks;
				try { paks = System.IO.Directory.GetFiles(resRoot, "*.pak", System.IO.SearchOption.AllDirectories); }
				catch { return; }

				// gamelogic.pak first, so it wins over every other pak
				Array.Sort(paks, delegate(string a, string b)
				{
					bool ga = string.Equals(System.IO.Path.GetFileName(a), "gamelogic.pak", StringComparison.OrdinalIgnoreCase);
					bool gb = string.Equals(System.IO.Path.GetFileName(b), "gamelogic.pak", StringComparison.OrdinalIgnoreCase);
					if (ga != gb) return ga ? -1 : 1;
					return string.Compare(a, b, StringComparison.OrdinalIgnoreCase);
				});

				for (int i = 0; i < paks.Length; i++)
				{
					GamePak pak = null;
					try { pak = OpenPak(paks[i]); if (pak == null) continue; }
					catch { ClosePak(paks[i]); continue; }
					List<string> names;
					try { names = pak.Names(); }
					catch { ClosePak(paks[i]); continue; }

					bool hadStuff = false;
					for (int n = 0; n < names.Count; n++)
					{
						string name = names[n];
						if (name == null) continue;
						string norm = name.Replace('\\', '/');
						if (!norm.StartsWith(StuffPrefix, StringComparison.OrdinalIgnoreCase)) continue;
						string rel = norm.Substring(StuffPrefix.Length);
						if (rel.Length == 0 || rel.IndexOf('/') < 0) continue;   // skip entries without a subfolder
						if (IsJunkFile(rel)) continue;
						hadStuff = true;
						if (!idx.PakByRel.ContainsKey(rel)) idx.PakByRel[rel] = paks[i];
						string stem = System.IO.Path.GetFileNameWithoutExtension(rel);
						if (stem.Length > 0 && !idx.PakByStem.ContainsKey(stem)) idx.PakByStem[stem] = rel;
						if (IsShell(rel) && !idx.PakShells.Contains(rel)) idx.PakShells.Add(rel);
					}
					if (!hadStuff) ClosePak(paks[i]);
				}
			}

			/// <summary>
			/// A constructor failure returns null without caching, so a later call tries to open
			/// the pak again.
			/// </summary>
			private static GamePak OpenPak(string path)
			{
				GamePak pak;
				if (_openPaks.TryGetValue(path, out pak)) return pak;
				try { pak = new GamePak(path); } catch { return null; }
				_openPaks[path] = pak;
				return pak;
			}

			private static void ClosePak(string path)
			{
				GamePak pak;
				// The entry is removed before Dispose, so a failing Dispose still leaves no stale
				// handle.
				if (!_openPaks.TryGetValue(path, out pak)) return;
				_openPaks.Remove(path);
				try { pak.Dispose(); } catch { }
			}

			/// <summary>Drop the static cache.</summary>
			public static void ClearCache()
			{
				// The keys are copied first because ClosePak changes the dictionary. Instances
				// already holding an index keep using it, and ReadPak reopens paks as needed.
				var paths = new List<string>(_openPaks.Keys);
				for (int i = 0; i < paths.Count; i++) ClosePak(paths[i]);   // close file handles first
				_gameCache.Clear();
			}

			// ---- mod folder (disk only) ----

			private void EnsureMod()
			{
				// Built once per instance with the same scheme as BuildDiskIndex. An empty
				// _modRoot fails the Exists check and leaves the index empty.
				if (_modIndex != null) return;
				_modIndex = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				_modShells = new List<string>();
				if (!System.IO.Directory.Exists(_modRoot)) return;
				string[] files;
				try { files = System.IO.Directory.GetFiles(_modRoot, "*", System.IO.SearchOption.AllDirectories); }
				catch { files = new string[0]; }
				Array.Sort(files, StringComparer.OrdinalIgnoreCase);
				for (int i = 0; i < files.Length; i++)
				{
					string path = files[i];
					if (IsJunkFile(path)) continue;
					string rel = Relative(_modRoot, path);
					string stem = System.IO.Path.GetFileNameWithoutExtension(path);
					if (stem.Length > 0 && !_modIndex.ContainsKey(stem)) _modIndex[stem] = path;
					if (IsShell(rel)) _modShells.Add(rel);
				}
			}

			// ---- resolve by file stem ----

			public bool TryGet(string name, out byte[] data, out string relPath, out bool official)
			{
				data = null; relPath = ""; official = false;
				if (string.IsNullOrEmpty(name)) return false;

				EnsureMod();
				string path;
				if (_modIndex.TryGetValue(name, out path))
				{
					data = ReadFile(path);
					relPath = Relative(_modRoot, path);
					return data != null;
				}
				if (_game != null)
				{
					if (_game.DiskByStem.TryGetValue(name, out path))   // folder override wins
					{
						data = ReadFile(path);
						if (data != null) { relPath = Relative(_game.DiskRoot, path); official = true; return true; }
					}
					string rel;
					if (_game.PakByStem.TryGetValue(name, out rel))
					{
						data = ReadPak(rel);
						if (data != null) { relPath = rel; official = true; return true; }
					}
				}
				return false;
			}

			/// <summary>All .ammo files in the mod folder first, then the game (folder and pak).</summary>
			public List<string> ShellRels()
			{
				// Mod shells come first. Game folder and pak entries are then added only if no
				// entry equal ignoring case is already present, so a mod copy hides the game copy.
				EnsureMod();
				var list = new List<string>(_modShells.Count + 16);
				for (int i = 0; i < _modShells.Count; i++)
					if (!list.Contains(_modShells[i])) list.Add(_modShells[i]);
				if (_game != null)
				{
					for (int i = 0; i < _game.DiskShells.Count; i++)
						if (!Contains(list, _game.DiskShells[i])) list.Add(_game.DiskShells[i]);
					for (int i = 0; i < _game.PakShells.Count; i++)
						if (!Contains(list, _game.PakShells[i])) list.Add(_game.PakShells[i]);
				}
				return list;
			}

			/// <summary>
			/// Uses the same priority as TryGet, but by relative path. A mod file that exists but
			/// cannot be read gives false, with no game fallback.
			/// </summary>
			public bool TryGetByRel(string rel, out byte[] data, out bool official)
			{
				data = null; official = false;
				if (string.IsNullOrEmpty(rel)) return false;
				EnsureMod();
				string path = System.IO.Path.Combine(_modRoot, rel.Replace('/', '\\'));
				try
				{
					if (System.IO.File.Exists(path)) { data = ReadFile(path); return data != null; }
				}
				catch { }
				if (_game != null)
				{
					path = System.IO.Path.Combine(_game.DiskRoot, rel.Replace('/', '\\'));
					try
					{
						if (System.IO.File.Exists(path))
						{
							data = ReadFile(path);
							if (data != null) { official = true; return true; }
						}
					}
					catch { }
					data = ReadPak(rel);
					if (data != null) { official = true; return true; }
				}
				return false;
			}

			/// <summary>
			/// Gives the path a rel would have in the mod folder, or "" when there is no mod root
			/// or Combine throws.
			/// </summary>
			public string ModPath(string rel)
			{
				if (string.IsNullOrEmpty(rel) || _modRoot.Length == 0) return "";
				try
				{
					return System.IO.Path.Combine(_modRoot, rel.Replace('/', '\\'));
				}
				catch { return ""; }
			}

			/// <summary>
			/// Gives "" when the name is missing or found only in the mod. Otherwise SourceOfRel
			/// describes where the game copy lives.
			/// </summary>
			public string OfficialSource(string name)
			{
				byte[] data; string rel; bool official;
				if (!TryGet(name, out data, out rel, out official) || !official) return "";
				return SourceOfRel(rel);
			}

			/// <summary>
			/// Prefers the loose game-folder path. Otherwise it gives the pak path, " ! " and the
			/// full entry name, as in "...\x.pak ! set/stuff/gun/a.ammo".
			/// </summary>
			private string SourceOfRel(string rel)
			{
				if (_game == null || string.IsNullOrEmpty(rel)) return "";
				string path = System.IO.Path.Combine(_game.DiskRoot, rel.Replace('/', '\\'));
				try { if (System.IO.File.Exists(path)) return path; } catch { }
				string pakPath;
				if (_game.PakByRel.TryGetValue(rel, out pakPath))
					return pakPath + " ! " + StuffPrefix + rel;
				return "";
			}

			public bool HasInMod(string rel)
			{
				if (string.IsNullOrEmpty(rel)) return false;
				try { return System.IO.File.Exists(System.IO.Path.Combine(_modRoot, rel.Replace('/', '\\'))); }
				catch { return false; }
			}

			// ---- reading ----

			private byte[] ReadPak(string rel)
			{
				if (_game == null) return null;
				string pakPath;
				if (!_game.PakByRel.TryGetValue(rel, out pakPath)) return null;   // absence via the index, no throw
				GamePak pak = OpenPak(pakPath);
				if (pak == null) return null;
				try { return pak.Read(StuffPrefix + rel); }
				catch { return null; }
			}


			/// <summary>
			/// Rejects empty names, names starting with a dot, and texture, model, volume and sound
			/// extensions. Slashes are normalized first, so the check works on both disk paths and
			/// pak entry names.
			/// </summary>
			private static bool IsJunkFile(string pathOrName)
			{
				string name = System.IO.Path.GetFileName((pathOrName ?? "").Replace('/', '\\'));
				if (name.Length == 0) return true;
				if (name.StartsWith(".", StringComparison.Ordinal)) return true;   // editor temp / hidden
				string ext = System.IO.Path.GetExtension(name).ToLowerInvariant();
				return ext == ".dds" || ext == ".tga" || ext == ".png" || ext == ".jpg" ||
					   ext == ".mdl" || ext == ".ply" || ext == ".vol" || ext == ".wav";
			}

			private static bool IsShell(string rel)
			{
				return rel.EndsWith(".ammo", StringComparison.OrdinalIgnoreCase);
			}

			private static bool Contains(List<string> list, string item)
			{
				for (int i = 0; i < list.Count; i++)
					if (string.Equals(list[i], item, StringComparison.OrdinalIgnoreCase)) return true;
				return false;
			}

			/// <summary>
			/// Gives the path under root with '/' separators, so root "...\stuff" and full
			/// "...\stuff\gun\a.ammo" give "gun/a.ammo". A path outside the root gives just its
			/// file name.
			/// </summary>
			private static string Relative(string root, string full)
			{
				string r = (root ?? "").Replace('/', '\\').TrimEnd('\\');
				string f = (full ?? "").Replace('/', '\\');
				if (r.Length > 0 && f.StartsWith(r + "\\", StringComparison.OrdinalIgnoreCase))
					return f.Substring(r.Length + 1).Replace('\\', '/');
				return System.IO.Path.GetFileName(f);
			}

			/// <summary>
			/// Any read failure gives null, which the callers treat as not found.
			/// </summary>
			private static byte[] ReadFile(string path)
			{
				try { return System.IO.File.ReadAllBytes(path); }
				catch { return null; }
			}

			public void Dispose() { }
		}
}
