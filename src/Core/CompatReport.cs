/*
 * Collects compatibility changes as CompatChange rows and turns them into text. Map, Drop,
 * DropPlace and Unused each record a row through Add, tagged with one of four action strings and a
 * localized message. The count properties and ToText then group rows by those strings, so the
 * strings in the recording methods and in the Group calls must match exactly. Within each group,
 * rows keep the order they were added in.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace TortaNor.Core
{
    /// <summary>One line of a compatibility report. Action is map, comment, remove or unused.</summary>
    internal sealed class CompatChange
    {
        public string File = "";
        public int Line;
        public string Message = "";
        public string Action = "";
        public string Param = "";
        /// <summary>
        /// From holds the model's value. To is filled only for map rows and stays empty on every
        /// other action.
        /// </summary>
        public string From = "";
        public string To = "";
    }

    /// <summary>What VersionCompat changed, or would change, in a MOD for the target version.</summary>
    internal sealed class CompatReport
    {
        public bool Ran;
        public bool Preview;
        public string Engine = "";
        public string CatalogError = "";
        public string ReportPath = "";
        public int DefSamples;
        public readonly List<CompatChange> Changes = new List<CompatChange>();
        public readonly List<string> Warnings = new List<string>();

        public int MappedCount { get { return Count("map"); } }
        /// <summary>
        /// Both comment and remove rows count as dropped, and that includes the comment rows made
        /// by DropPlace. Unused rows count toward neither this nor Touch.
        /// </summary>
        public int DroppedCount { get { return Count("comment") + Count("remove"); } }
        public int UnusedCount { get { return Count("unused"); } }

        /// <summary>True when a file was (or would be) changed.</summary>
        public bool Touch { get { return MappedCount + DroppedCount > 0; } }

        public void Map(string file, int line, string param, string from, string to)
        {
            Add(file, line, "map", param, from, to, Loc.T("compat.mapName", param, from, to));
        }

        public void Drop(string file, int line, string param, string value, bool comment)
        {
            // The comment flag picks both the action and the message key. True records a disabled
            // line; false records a removed attribute.
            Add(file, line, comment ? "comment" : "remove", param, value, "",
                Loc.T(comment ? "compat.comment" : "compat.removeAttr", param, value));
        }

        public void DropPlace(string file, int line, string param, string value)
        {
            Add(file, line, "comment", param, value, "", Loc.T("compat.removePlace", param, value));
        }

        public void Unused(string file, int line, string param, string value)
        {
            // A param of exactly "block" selects the block wording. Any other param uses the value
            // wording.
            Add(file, line, "unused", param, value, "",
                Loc.T(param == "block" ? "compat.unusedBlock" : "compat.unusedValue", param, value));
        }

        /// <summary>The report as text: a header, then the three groups, at most maxLines lines.</summary>
        public string ToText(int maxLines)
        {
            List<string> lines = new List<string>();
            lines.Add(Loc.T("compat.header", VersionCompat.EngineLabel(Engine)));
            Group(lines, "compat.groupMapped", "map", null);
            Group(lines, "compat.groupDropped", "comment", "remove");
            Group(lines, "compat.groupUnused", "unused", null);
            for (int i = 0; i < Warnings.Count; i++) lines.Add(Loc.T("compat.warning", Warnings[i]));
            StringBuilder sb = new StringBuilder();
            // At least one line is always shown, so a maxLines of zero or less still prints the
            // header. For example, 12 lines with maxLines 5 print five lines and then "... +7".
            int shown = Math.Min(lines.Count, Math.Max(1, maxLines));
            for (int i = 0; i < shown; i++) sb.Append(lines[i]).Append("\r\n");
            if (shown < lines.Count) sb.Append("... +").Append(lines.Count - shown).Append("\r\n");
            return sb.ToString();
        }

        private void Group(List<string> lines, string titleKey, string action, string action2)
        {
            // The title shows the combined count of both actions. A group with no rows adds
            // nothing, not even its blank separator line.
            int n = Count(action) + (action2 == null ? 0 : Count(action2));
            if (n == 0) return;
            lines.Add("");
            lines.Add(Loc.T(titleKey, n));
            for (int i = 0; i < Changes.Count; i++)
            {
                CompatChange c = Changes[i];
                if (c.Action != action && c.Action != action2) continue;
                // Line numbers of zero or below are left out, so a row reads "file  message"
                // instead of "file:12  message".
                lines.Add("  " + c.File + (c.Line > 0 ? ":" + c.Line : "") + "  " + c.Message);
            }
        }

        private int Count(string action)
        {
            int n = 0;
            for (int i = 0; i < Changes.Count; i++) if (Changes[i].Action == action) n++;
            return n;
        }

        private void Add(string file, int line, string action, string param, string from, string to, string message)
        {
            // Null file, param, from and to become empty strings, so every field but Message is
            // non-null.
            Changes.Add(new CompatChange
            {
                File = file ?? "", Line = line, Action = action, Param = param ?? "",
                From = from ?? "", To = to ?? "", Message = message
            });
        }
    }
}
