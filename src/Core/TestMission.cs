using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace TortaNor.Core
{
    /// <summary>
    /// The MOD's own test mission: resource\map\1\0.mi or 99.mi, a bare mission with one
    /// Entity block per unit, so a model can be driven in game without menus.
    /// </summary>
    internal static class TestMission
    {
        private const string Tag = "quanolia_test";
        private const int FirstId = 0x8001;

        public sealed class Unit
        {
            public string Name = "";
            public int Id;
            public int Player = 1;
        }

        /// <summary>Mission skeleton as the game's own 1.mi writes it, holding the units.</summary>
        public static string Build(string tag, List<Unit> units)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("{mission\r\n");
            sb.Append("\t{Tags \"").Append(tag).Append("\" 0x1}\r\n");
            sb.Append("\t{Environment \"m10/night1\"}\r\n");
            sb.Append("\t{Fog 1}\r\n");
            sb.Append("\t{reinforcements\r\n\t}\r\n");
            for (int i = 0; i < units.Count; i++) sb.Append(EntityBlock(units[i], i));
            sb.Append("}\r\n");
            return sb.ToString();
        }

        // One unit as in skirmish_units: name, id, place, owner.
        private static string EntityBlock(Unit u, int index)
        {
            return "\t{Entity \"" + u.Name + "\" 0x" + u.Id.ToString("x") + "\r\n"
                + "\t\t{Position " + (100 + index * 20) + " " + (u.Player == 1 ? 100 : 200) + "}\r\n"
                + "\t\t{Player " + u.Player + "}\r\n"
                + "\t\t{MID 1}\r\n"
                + "\t}\r\n";
        }

        /// <summary>
        /// Adds a unit before the mission's closing brace with the next free id. A unit already
        /// in the mission is not added again.
        /// </summary>
        public static string InsertUnit(string missionText, string unitName, int player)
        {
            List<Unit> units = ParseUnits(missionText);
            int id = FirstId;
            for (int i = 0; i < units.Count; i++)
            {
                if (string.Equals(units[i].Name, unitName, StringComparison.OrdinalIgnoreCase)) return missionText;
                if (units[i].Id >= id) id = units[i].Id + 1;
            }
            Unit u = new Unit();
            u.Name = unitName; u.Id = id; u.Player = player;
            int close = missionText.LastIndexOf('}');
            if (close < 0) return missionText;
            return missionText.Substring(0, close) + EntityBlock(u, units.Count) + missionText.Substring(close);
        }

        /// <summary>The units of a mission, in file order.</summary>
        public static List<Unit> ParseUnits(string missionText)
        {
            List<Unit> list = new List<Unit>();
            const string open = "{Entity \"";
            int at = 0;
            while (true)
            {
                int p = missionText.IndexOf(open, at, StringComparison.OrdinalIgnoreCase);
                if (p < 0) break;
                int nameStart = p + open.Length;
                int nameEnd = missionText.IndexOf('"', nameStart);
                if (nameEnd < 0) break;
                Unit u = new Unit();
                u.Name = missionText.Substring(nameStart, nameEnd - nameStart);
                int end = BlockEnd(missionText, p);
                string block = missionText.Substring(nameEnd + 1, end - nameEnd - 1);
                string head = block.TrimStart();
                int sp = 0;
                while (sp < head.Length && !char.IsWhiteSpace(head[sp]) && head[sp] != '{' && head[sp] != '}') sp++;
                string idText = head.Substring(0, sp);
                if (idText.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                    int.TryParse(idText.Substring(2), System.Globalization.NumberStyles.HexNumber, null, out u.Id);
                else
                    int.TryParse(idText, out u.Id);
                int pl = block.IndexOf("{Player ", StringComparison.OrdinalIgnoreCase);
                if (pl >= 0)
                {
                    int ps = pl + 8, pe = ps;
                    while (pe < block.Length && char.IsDigit(block[pe])) pe++;
                    int.TryParse(block.Substring(ps, pe - ps), out u.Player);
                }
                list.Add(u);
                at = end;
            }
            return list;
        }

        // Index just past the brace that closes the block opening at 'open' (or the text end).
        private static int BlockEnd(string text, int open)
        {
            int depth = 0;
            for (int i = open; i < text.Length; i++)
            {
                if (text[i] == '{') depth++;
                else if (text[i] == '}' && --depth == 0) return i + 1;
            }
            return text.Length;
        }

        /// <summary>&lt;mod&gt;\resource\map\1\&lt;slot&gt;.</summary>
        public static string SlotPath(string modDir, string slot)
        {
            return Path.Combine(modDir, "resource", "map", "1", slot);
        }

        /// <summary>
        /// Writes the unit into the slot and returns the path. A slot file that is no mission is
        /// kept as .bak first (backedUp true) and replaced by a fresh mission.
        /// </summary>
        public static string Write(string modDir, string slot, string unitName, int player, out bool backedUp)
        {
            backedUp = false;
            string path = SlotPath(modDir, slot);
            ByteUtil.EnsureParentDirectory(path);
            string text = "";
            if (File.Exists(path))
            {
                text = ByteUtil.ToAnsi(File.ReadAllBytes(path));
                if (text.IndexOf("{mission", StringComparison.OrdinalIgnoreCase) < 0)
                {
                    File.Copy(path, path + ".bak", true);
                    backedUp = true;
                    text = "";
                }
            }
            if (text.Length == 0) text = Build(Tag, new List<Unit>());
            File.WriteAllBytes(path, ByteUtil.FromAnsi(InsertUnit(text, unitName, player)));
            return path;
        }
    }
}
