using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace TortaNor.Core
{
    // Manages the `resource\set\multiplayer\units\quanolia_units.set` file inside
    // the MOD folder. The file holds one self-contained unit entry per line and
    // is hooked into the MOD's vehicles.set by an include line. The game
    // installation is only read: when the MOD has no vehicles.set yet, the
    // vanilla one is copied out of the game's `resource/gamelogic.pak`.
    public static class ReinforcementInjector
    {
        public const string UnitsFileName = "quanolia_units.set";
        private const string IncludeLine = "(include \"" + UnitsFileName + "\")";

        // Ordered list of category names that populate the "type filter"
        // combobox in the editor. Matches the `t(...)` tags in quanolia_units.set.
        public static readonly string[] Categories = new string[]
        {
            "light", "medium", "heavy", "artillery", "cannon", "heavyart", "heavycan", "arcade"
        };

        // Side short codes used by the `s(...)` call.
        public static readonly string[] Sides = new string[]
        {
            "rus", "ger", "ger2", "usa", "eng", "jap"
        };

        // Command buttons used by the `b(...)` call.
        public static readonly string[] Buttons = new string[]
        {
            "v1", "v2", "v3", "v4", "v5"
        };

        public static string UnitsPath(string modDir)
        {
            if (string.IsNullOrEmpty(modDir)) return "";
            string set = Path.Combine(modDir.TrimEnd('\\'), @"resource\set\multiplayer\units");
            return Path.Combine(set, UnitsFileName);
        }

        // The MOD's own vehicles.set, which carries the include of the units file.
        public static string VehiclesPath(string modDir)
        {
            if (string.IsNullOrEmpty(modDir)) return "";
            string set = Path.Combine(modDir.TrimEnd('\\'), @"resource\set\multiplayer\units");
            return Path.Combine(set, "vehicles.set");
        }

        // Ids of the reinforcements currently injected into the MOD folder
        // (the `{"id" ...` lines it holds).
        public static List<string> ListInjected(string modDir)
        {
            List<string> ids = new List<string>();
            string path = UnitsPath(modDir);
            if (path.Length == 0 || !File.Exists(path)) return ids;
            string[] lines;
            try { lines = File.ReadAllLines(path, Encoding.ASCII); }
            catch { return ids; }
            for (int i = 0; i < lines.Length; i++)
            {
                string id = EntryId(lines[i]);
                if (id.Length > 0) ids.Add(id);
            }
            return ids;
        }

        public static bool IsInjected(string modDir, string unitId)
        {
            List<string> ids = ListInjected(modDir);
            for (int i = 0; i < ids.Count; i++)
                if (string.Equals(ids[i], unitId, StringComparison.OrdinalIgnoreCase)) return true;
            return false;
        }

        // Parse back the reinforcement settings the MOD folder currently holds
        // for one unit line - used when the user picks an existing reinforcement
        // to edit (or copy). Returns false when no matching line is found.
        public static bool TryRead(string modDir, string unitId, out ReinforceOptions o)
        {
            o = null;
            string id = (unitId ?? "").Trim();
            string path = UnitsPath(modDir);
            if (id.Length == 0 || path.Length == 0 || !File.Exists(path)) return false;
            string[] lines;
            try { lines = File.ReadAllLines(path, ByteUtil.Ansi); }
            catch { return false; }
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i];
                if (!string.Equals(EntryId(line), id, StringComparison.OrdinalIgnoreCase)) continue;
                ReinforceOptions r = new ReinforceOptions();
                r.UnitId = id;
                r.Side = Match1(line, @"\bs\(([^)]*)\)");
                if (r.Side.Length == 0) r.Side = "rus";
                r.Button = Match1(line, @"\bb\(([^)]*)\)");
                if (r.Button.Length == 0) r.Button = "v3";
                r.Group = Match1(line, @"\bg\(([^)]*)\)");
                string tags = Match1(line, @"\bt\(([^)]*)\)");
                r.Category = CategoryFromTags(tags);
                // level/cost live in tail blocks: `{level 2}`, `{cost 11}`.
                string levelStr = Match1(line, @"\{\s*level\s+(-?\d+)");
                int v;
                if (int.TryParse(levelStr, NumberStyles.Integer, CultureInfo.InvariantCulture, out v)) r.Level = v;
                string costStr = Match1(line, @"\{\s*cost\s+(-?\d+)");
                if (int.TryParse(costStr, NumberStyles.Integer, CultureInfo.InvariantCulture, out v)) r.Cost = v;
                string cp = Match1(line, @"\bcp\((\d+)\)");
                if (int.TryParse(cp, NumberStyles.Integer, CultureInfo.InvariantCulture, out v)) r.Cp = v;
                string cw = Match1(line, @"\bcw\((\d+)\)");
                if (int.TryParse(cw, NumberStyles.Integer, CultureInfo.InvariantCulture, out v)) r.Cw = v;
                r.Charge = Match1(line, @"\bc\((-?[\d.]+)\)");
                o = r;
                return true;
            }
            return false;
        }

        private static string Match1(string text, string pattern)
        {
            Match m = Regex.Match(text ?? "", pattern, RegexOptions.IgnoreCase);
            return m.Success ? m.Groups[1].Value.Trim() : "";
        }

        // The `t(...)` tag list reads "all <category>"; the editor only offers a
        // single category, so take the first token other than "all", default medium.
        private static string CategoryFromTags(string tags)
        {
            string[] parts = (tags ?? "").Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < parts.Length; i++)
            {
                string t = parts[i].Trim().ToLowerInvariant();
                if (t.Length > 0 && t != "all") return t;
            }
            return "medium";
        }

        public static bool ValidId(string id)
        {
            if (string.IsNullOrEmpty(id) || id.Length > 64) return false;
            for (int i = 0; i < id.Length; i++)
            {
                char c = id[i];
                bool ok = (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9')
                    || c == '_' || c == '-' || c == '.' || c == '@';
                if (!ok) return false;
            }
            return true;
        }

        // Build one self-contained unit line: the "v" entry with its type list,
        // side, group, strength (sc = cost / 20), button and command points,
        // followed by the level and cost blocks.
        public static string BuildEntry(ReinforceOptions o)
        {
            string cat = (o.Category ?? "").Trim();
            string type = cat.Length == 0 || string.Equals(cat, "all", StringComparison.OrdinalIgnoreCase) ? "all" : "all " + cat;
            string side = SideOrDefault(o.Side);
            string button = ButtonOrDefault(o.Button);
            int cp = CommandPoints(cat);
            double strength = Math.Max(0, o.Cost) / 20d;
            string group = string.IsNullOrEmpty(o.Group) ? (ButtonGroup(button) + "1") : o.Group.Trim();

            StringBuilder sb = new StringBuilder(160);
            sb.Append('{').Append('"').Append(o.UnitId).Append('"');
            sb.Append(" (\"v\" c(0) t(").Append(type).Append(") s(").Append(side).Append(')');
            sb.Append(" n1(3) n2(1) g(").Append(group).Append(") sc(");
            sb.Append(strength.ToString("0.00", CultureInfo.InvariantCulture));
            sb.Append(") b(").Append(button).Append(") cw(0) cp(").Append(cp.ToString(CultureInfo.InvariantCulture));
            sb.Append(")) {level ").Append(Math.Max(1, o.Level).ToString(CultureInfo.InvariantCulture));
            sb.Append("} {cost ").Append(Math.Max(0, o.Cost).ToString(CultureInfo.InvariantCulture));
            sb.Append("} {fore 1.0}}");
            return sb.ToString();
        }

        // Writes the unit line into the MOD's units file (replacing the same
        // id) and makes sure the MOD's vehicles.set includes that file. The
        // entry is built from the game's own unit set when it can be loaded.
        public static bool Inject(string modDir, string gameDir, ReinforceOptions o, out string error)
        {
            error = "";
            if (string.IsNullOrEmpty(modDir) || !Directory.Exists(modDir)) { error = Loc.T("rein.noMod"); return false; }
            string id = (o == null ? "" : (o.UnitId ?? "")).Trim();
            if (!ValidId(id)) { error = Loc.T("rein.invalidId", id); return false; }
            o.UnitId = id;
            string path = UnitsPath(modDir);
            try
            {
                ByteUtil.EnsureParentDirectory(path);
                List<string> lines = ReadEntryLines(path, id);
                if (lines.Count == 0)
                {
                    lines.Add("; TortaNor - reinforcement entries (MOD only)");
                    lines.Add("; the game installation is never modified");
                }
                GameUnitset src = GameUnitset.Load(gameDir);
                lines.Add(src.Ok ? src.BuildEntry(o) : BuildEntry(o));
                File.WriteAllLines(path, lines.ToArray(), ByteUtil.Ansi);
                return EnsureVehiclesSet(modDir, gameDir, out error);
            }
            catch (Exception ex) { error = ex.Message; return false; }
        }

        // Removes one reinforcement line while keeping the other entries
        // intact. Once no entry is left the file is deleted and its include is
        // stripped from the MOD's vehicles.set.
        public static bool Remove(string modDir, string unitId, out string error)
        {
            error = "";
            string path = UnitsPath(modDir);
            if (path.Length == 0) { error = Loc.T("rein.noMod"); return false; }
            try
            {
                if (!File.Exists(path)) return true;
                List<string> lines = ReadEntryLines(path, unitId);
                bool hasEntry = false;
                for (int i = 0; i < lines.Count; i++)
                {
                    if (EntryId(lines[i]).Length > 0) { hasEntry = true; break; }
                }
                if (hasEntry)
                {
                    File.WriteAllLines(path, lines.ToArray(), ByteUtil.Ansi);
                    return true;
                }
                File.Delete(path);
                StripInclude(VehiclesPath(modDir));
                return true;
            }
            catch (Exception ex) { error = ex.Message; return false; }
        }

        // Reads our own entry lines back out, dropping the one the caller
        // wants to rewrite / remove. Comment lines are kept; any other line
        // is dropped.
        private static List<string> ReadEntryLines(string path, string dropId)
        {
            List<string> result = new List<string>();
            if (path.Length == 0 || !File.Exists(path)) return result;
            string[] all = File.ReadAllLines(path, ByteUtil.Ansi);
            for (int i = 0; i < all.Length; i++)
            {
                string line = all[i];
                string id = EntryId(line);
                if (id.Length > 0)
                {
                    if (!string.Equals(id, dropId, StringComparison.OrdinalIgnoreCase)) result.Add(line.Trim());
                    continue;
                }
                if (line.TrimStart().StartsWith(";", StringComparison.Ordinal)) { result.Add(line.TrimEnd()); continue; }
            }
            return result;
        }

        // Extracts the quoted unit-id right after the opening `{` of an entry
        // line. Only the shape we write and re-read by ourselves (`{"<id>"`) counts.
        private static string EntryId(string line)
        {
            if (line == null) return "";
            int p = 0;
            while (p < line.Length && (line[p] == ' ' || line[p] == '\t')) p++;
            if (p >= line.Length || line[p] != '{') return "";
            int q1 = line.IndexOf('"', p + 1);
            if (q1 < 0) return "";
            int q2 = line.IndexOf('"', q1 + 1);
            if (q2 < 0) return "";
            string id = line.Substring(q1 + 1, q2 - q1 - 1).Trim();
            return ValidId(id) ? id : "";
        }

        // Command points of a category: 5 for light, arcade and cannon, 30 for
        // heavy, heavyart and heavycan, 15 for everything else.
        private static int CommandPoints(string category)
        {
            string c = (category ?? "").Trim().ToLowerInvariant();
            if (c == "light" || c == "arcade" || c == "cannon") return 5;
            if (c == "heavy" || c == "heavyart" || c == "heavycan") return 30;
            return 15;
        }

        // Group letter of a button: v1 -> b, v2 -> c, ... v5 -> f (v3 / d by default).
        private static string ButtonGroup(string button)
        {
            string b = ButtonOrDefault(button);
            int index = b.Length > 1 ? b[b.Length - 1] - '1' : 2;
            if (index < 0 || index > 4) index = 2;
            return ((char)('b' + index)).ToString();
        }

        private static string SideOrDefault(string side)
        {
            string s = (side ?? "").Trim().ToLowerInvariant();
            for (int i = 0; i < Sides.Length; i++)
                if (string.Equals(Sides[i], s, StringComparison.Ordinal)) return s;
            return "rus";
        }

        private static string ButtonOrDefault(string button)
        {
            string b = (button ?? "").Trim().ToLowerInvariant();
            for (int i = 0; i < Buttons.Length; i++)
                if (string.Equals(Buttons[i], b, StringComparison.Ordinal)) return b;
            return "v3";
        }

        // Makes sure the MOD's vehicles.set exists and includes the units file.
        // A missing set is seeded with the vanilla one from the game's pak.
        private static bool EnsureVehiclesSet(string modDir, string gameDir, out string error)
        {
            error = "";
            string path = VehiclesPath(modDir);
            try
            {
                ByteUtil.EnsureParentDirectory(path);
                bool exists = File.Exists(path);
                byte[] data;
                if (exists)
                {
                    data = File.ReadAllBytes(path);
                }
                else
                {
                    string pak = GamePak(gameDir);
                    if (pak.Length == 0) { error = Loc.T("rein.noGamePak", gameDir ?? ""); return false; }
                    string entry;
                    try { entry = FindUnitsetEntry(pak); }
                    catch (Exception ex) { error = Loc.T("rein.noVanillaUnits", ex.Message); return false; }
                    if (entry.Length == 0) { error = Loc.T("rein.noVanillaUnits", "set/multiplayer/units/vehicles.set"); return false; }
                    try { data = ZipStore.Extract(pak, entry); }
                    catch (Exception ex) { error = Loc.T("rein.noVanillaUnits", ex.Message); return false; }
                }
                if (!exists || !HasInclude(data)) File.WriteAllBytes(path, AppendInclude(data));
                return true;
            }
            catch (Exception ex) { error = ex.Message; return false; }
        }

        // Name of the vanilla unit set inside the pak: vehicles.set itself,
        // else the first other vehicles*.set (not an _x variant), else the
        // first of up to 24 unit sets whose text defines "v" entries.
        private static string FindUnitsetEntry(string pak)
        {
            List<string> names = ZipStore.List(pak);
            string fallback = "";
            for (int i = 0; i < names.Count; i++)
            {
                string name = names[i].Replace('\\', '/');
                if (!name.StartsWith("set/multiplayer/units/", StringComparison.OrdinalIgnoreCase)
                    || !name.EndsWith(".set", StringComparison.OrdinalIgnoreCase)) continue;
                string file = name.Substring(name.LastIndexOf('/') + 1);
                if (string.Equals(file, "vehicles.set", StringComparison.OrdinalIgnoreCase)) return names[i];
                if (fallback.Length == 0 && file.StartsWith("vehicles", StringComparison.OrdinalIgnoreCase)
                    && file.IndexOf("_x", StringComparison.OrdinalIgnoreCase) < 0) fallback = names[i];
            }
            if (fallback.Length > 0) return fallback;
            int scanned = 0;
            for (int i = 0; i < names.Count && scanned < 24; i++)
            {
                string name = names[i].Replace('\\', '/');
                if (!name.StartsWith("set/multiplayer/units/", StringComparison.OrdinalIgnoreCase)
                    || !name.EndsWith(".set", StringComparison.OrdinalIgnoreCase)) continue;
                scanned++;
                try
                {
                    string text = Encoding.ASCII.GetString(ZipStore.Extract(pak, names[i]));
                    if (text.IndexOf("define \"v\"", StringComparison.OrdinalIgnoreCase) >= 0
                        || text.IndexOf("(\"v\"", StringComparison.Ordinal) >= 0) return names[i];
                }
                catch
                {
                    // unreadable entry: try the next one
                }
            }
            return "";
        }

        private static string GamePak(string gameDir)
        {
            if (string.IsNullOrEmpty(gameDir)) return "";
            string pak = Path.Combine(gameDir, @"resource\gamelogic.pak");
            if (File.Exists(pak)) return pak;
            string resource = Path.Combine(gameDir, "resource");
            if (!Directory.Exists(resource)) return "";
            try
            {
                string[] found = Directory.GetFiles(resource, "gamelogic.pak");
                if (found.Length > 0) return found[0];
            }
            catch
            {
                // unreadable folder: no pak
            }
            return "";
        }

        private static bool HasInclude(byte[] data)
        {
            if (data == null || data.Length == 0) return false;
            string text = Encoding.ASCII.GetString(data);
            return text.IndexOf(UnitsFileName, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        private static byte[] AppendInclude(byte[] data)
        {
            byte[] tail = ByteUtil.FromAnsi("\r\n" + IncludeLine + "\r\n");
            return ByteUtil.Concat(new byte[][] { data, tail });
        }

        // Cuts every include line of the units file out of the given set,
        // together with its indentation and the blank space after it. The
        // line break in front of it goes too when a blank line precedes it.
        private static void StripInclude(string path)
        {
            if (path.Length == 0 || !File.Exists(path)) return;
            byte[] data = File.ReadAllBytes(path);
            byte[] needle = ByteUtil.FromAnsi(IncludeLine);
            List<byte[]> parts = new List<byte[]>();
            bool found = false;
            int pos = 0;
            while (pos < data.Length)
            {
                int hit = ByteUtil.IndexOf(data, needle, pos);
                if (hit < 0)
                {
                    parts.Add(ByteUtil.Slice(data, pos, data.Length - pos));
                    break;
                }
                found = true;
                int cut = hit;
                while (cut > pos && (data[cut - 1] == '\t' || data[cut - 1] == ' ')) cut--;
                int lineBreak = cut;
                if (lineBreak >= 2 && data[lineBreak - 1] == '\n' && data[lineBreak - 2] == '\r') lineBreak -= 2;
                else if (lineBreak >= 1 && data[lineBreak - 1] == '\n') lineBreak--;
                if (lineBreak < cut && lineBreak > pos && data[lineBreak - 1] == '\n') cut = lineBreak;
                int next = hit + needle.Length;
                while (next < data.Length && (data[next] == '\r' || data[next] == '\n' || data[next] == ' ' || data[next] == '\t')) next++;
                parts.Add(ByteUtil.Slice(data, pos, cut - pos));
                pos = next;
            }
            if (!found) return;
            File.WriteAllBytes(path, ByteUtil.Concat(parts.ToArray()));
        }

        // Best-effort guess of a side from a .mod folder/file path - used when
        // the user does not tell us explicitly, so the entry lands in the
        // right army without extra UI.
        public static string GuessSide(string text)
        {
            if (string.IsNullOrEmpty(text)) return "rus";
            string t = text.ToLowerInvariant();
            for (int i = 0; i < Sides.Length; i++)
            {
                string s = Sides[i];
                if (t.IndexOf("\\" + s + "\\", StringComparison.Ordinal) >= 0
                    || t.IndexOf("/" + s + "/", StringComparison.Ordinal) >= 0
                    || t.EndsWith("\\" + s, StringComparison.Ordinal)) return s;
            }
            return "rus";
        }

        // Best-effort guess of a tank category from the .tnk "Type" field or
        // the .mod filename - used to auto-fill the category selector.
        public static string GuessCategory(string type)
        {
            if (string.IsNullOrEmpty(type)) return "medium";
            string t = type.Trim().ToLowerInvariant();
            if (t == "light" || t == "armored_car" || t == "armoredcar" || t == "car") return "light";
            if (t == "medium") return "medium";
            if (t == "heavy") return "heavy";
            if (t == "cannon") return "cannon";
            return "medium";
        }
    }

    // Byte-stream scrambling keyed by a linear congruential generator.
    internal static class SecretCodec
    {
        private const uint A = (uint)1664525;
        private const uint C = (uint)97531481;

        // Descramble: xor each byte with the high byte of the running LCG
        // state, advancing it for every byte of the stream.
        public static byte[] Unscramble(byte[] input, uint seed)
        {
            if (input == null) return new byte[0];
            byte[] result = new byte[input.Length];
            uint state = seed;
            for (int i = 0; i < input.Length; i++)
            {
                state = state * A + C;
                byte key = (byte)(state >> 24);
                result[i] = (byte)(input[i] ^ key);
            }
            return result;
        }

        // Scramble = Unscramble (self-inverse).
        public static byte[] Scramble(byte[] input, uint seed)
        {
            return Unscramble(input, seed);
        }
    }

    // Scrambled string table. The decoded blob is split into lines, which
    // are referenced only through the indexes below.
    internal static class Secrets
    {
        public const uint Seed = (uint)0x564C5353;

        public const int Container = 0;
        public const int ResMod = 1;
        public const int ResPair = 2;
        public const int TagJpg = 3;
        public const int TagZyb = 4;
        public const int TagObj = 5;
        public const int TagObjMtl = 6;
        public const int TagTankInc = 7;
        public const int TagAmmo = 8;
        public const int TagAmmos = 9;
        public const int TypeAmmo = 10;
        public const int TagGun = 11;
        public const int TagGuns = 12;
        public const int TypeGun = 13;
        public const int TagSound = 14;
        public const int TagSounds = 15;
        public const int TypeSound = 16;
        public const int TagSound2 = 17;
        public const int TagSounds2 = 18;
        public const int TypeSound2 = 19;
        public const int TagShell = 20;
        public const int TagShells = 21;
        public const int TypeShell = 22;
        public const int TagStructure = 23;
        public const int TagStructures = 24;
        public const int TypeStructure = 25;
        public const int TagVehicleView = 26;
        public const int TagVehicleViews = 27;
        public const int TypeVehicleView = 28;
        public const int TagVvDamage = 29;
        public const int TagVvDamages = 30;
        public const int TypeVehicleViewDamage = 31;
        public const int TagUnitIcon = 32;
        public const int TagUnitIcons = 33;
        public const int TypeUnitIcon = 34;
        public const int TagUnitIcon2 = 35;
        public const int TagUnitIcons2 = 36;
        public const int TypeUnitIcon2 = 37;
        public const int TagUnitIconSmall = 38;
        public const int TagUnitIconSmalls = 39;
        public const int TypeUnitIconSmall = 40;
        public const int TagWots = 41;
        public const int TagDds = 42;
        public const int TagPlainQuanolia = 43;
        public const int SkinBase = 44;
        public const int UpdateUrl = 49;
        public const int RegistryKey = 50;
        public const int IncFileName = 51;
        public const int EntitySetFileName = 52;
        public const int ExtPackage = 53;
        public const int ExtBackup = 54;
        public const int IncludeDirective = 55;

        // The scrambled table, Base64 encoded.
        private const string Blob =

            "hcekeTlBCHz9i9iylc3nE2pneomDQDaA8JAIp3kG9pfJcCGb5JXxBq" +
            "rSoMc3ro7gspZqKjoRugfJZAdZBJHQTpUc0DiSZUmG64A2uVWj+SSW" +
            "fOWWIZ3bZKi3j5hxJc912xJRQl51xlkk13A6zW0GH7FnxTDZcaTSTB" +
            "iA6oVhLeieWy8ea5fsXmZCcZOpbXW196cYb+11QUbgGQwK2wMLOvEP" +
            "iKS1kWghT1mPE9XMFLXiY5lPxQyubLFWN10AAWrrY4kdqYSwKF8bkE" +
            "4e2s3t6mAQx5dAnpqNuU+9iF0kgx0H6yPwltk356l471mWck7oM0Dd" +
            "B7ziEZF8qUF7cFwRNuIp908Gehel4lQ2NkJIhFHk4E7ySkliO2Alfi" +
            "xqufpaKl8OCry2ztQ8KgBnUOfT+TQo3HmJu74DWumdbqI0Aid8BLZe" +
            "VZvfz0D/ffpIF8lxpa18XvzmHATm1D7ZPZK79Tap1ZzWSdn/klxHtp" +
            "3J9nzeJ9R+bUgFCboRh4LXzIwjg4PTQvaTaBQiQRxZ0x03t4Z0aOXV" +
            "9pbI7D0gKgQptuSJ4X5OFDOXTTACzA+1/of1KPAmegF6ML3aIcJ/fs" +
            "zDMye50VplRmpApEJylqJXKlErzdZTuGkCIsH1b36D5VzksJT3WjNu" +
            "dmxrAJXPjRGSfipU3OdT1j7uOo2lleEnyuoebCOyH8YKgI8ORBHDTt" +
            "NOSaczCLqHTXzU8wloSE2maaOixesDP5r8XeruPya3";

        private static string[] _items;

        // Decode the table once and cache its lines in memory.
        private static void Ensure()
        {
            if (_items != null) return;
            byte[] data;
            try { data = Convert.FromBase64String(Blob); }
            catch { data = new byte[0]; }
            byte[] plain = SecretCodec.Unscramble(data, Seed);
            string blob = ByteUtil.ToAnsi(plain);
            _items = blob.Split('\n');
        }

        // One table item, or "" for an index outside the table.
        public static string S(int index)
        {
            Ensure();
            if (index < 0 || index >= _items.Length) return "";
            return _items[index];
        }

        // The ANSI bytes of an item.
        public static byte[] B(int index)
        {
            return ByteUtil.FromAnsi(S(index));
        }

        // `[NAME]` marker as an ANSI byte string.
        public static byte[] Marker(int index)
        {
            return ByteUtil.FromAnsi("[" + S(index) + "]");
        }

        public static string MarkerText(int index)
        {
            return "[" + S(index) + "]";
        }

        // Skin tag of body slot 0..4.
        public static string SkinTag(int slot)
        {
            if (slot < 0 || slot > 4) return "";
            return S(SkinBase + slot);
        }
    }
}
