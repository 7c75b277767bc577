/*
 * Runs each command-line job end to end on the games StandIn.Build lays out in a temporary folder,
 * then checks the exit code, the captured console text and the files written. Run and Main both
 * redirect Console.Out into a StringWriter and leave what was printed in _out, so each assertion
 * on _out refers to the most recent call. Run goes through CliOptions.Parse and CliRunner.Run;
 * Main goes through the assembly's entry point. Pack builds the kv_85 package that the install,
 * probe and entries tests start from.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using TortaNor;
using TortaNor.Core;
using Xunit;

namespace Mow_tank.Tests
{
    /// <summary>Each command-line job as Main runs it: the parsed command line handed to CliRunner.Run
    /// (or, for the modes Main answers itself, Main), on the stand-in games. They swap Console.Out, Main sets
    /// the protection level and the language, --probe runs the self-test: so they run in the self-test's collection.</summary>
    [Collection("SelfTest")]
    public class CliTests
    {
        /// <summary>
        /// Console text of the latest Run or Main; each call overwrites it, so it must be read
        /// before the next one.
        /// </summary>
        string _out = "";

        int Run(params string[] args)
        {
            // Restored in finally, so a job that throws does not leave later tests writing into
            // this StringWriter.
            TextWriter was = Console.Out;
            StringWriter sw = new StringWriter();
            Console.SetOut(sw);
            // Returns CliRunner's exit code; the modes Main answers itself are reached through
            // Main below instead.
            try { return CliRunner.Run(CliOptions.Parse(args)); }
            finally { Console.SetOut(was); _out = sw.ToString(); }
        }

        int Main(params string[] args)
        {
            TextWriter was = Console.Out;
            StringWriter sw = new StringWriter();
            Console.SetOut(sw);
            // The entry point is called by reflection with the arguments as its single string[]
            // parameter, hence the one-element object array; its return value is unboxed to the
            // exit code.
            try { return (int)typeof(CliOptions).Assembly.EntryPoint.Invoke(null, new object[] { args }); }
            finally { Console.SetOut(was); _out = sw.ToString(); }
        }

        /// <summary>The stand-in kv_85 packed by --pack; returns the package file.</summary>
        string Pack(TempDir t, string game)
        {
            // The package goes into the temporary folder, so it is deleted along with it.
            string pkg = Path.Combine(t.Path, "kv_85.mow_quanolia");
            // Packs mods/mod_diy of the given game under the name kv_85; the assertion stops the
            // calling test if packing fails.
            Assert.Equal(0, Run("--pack", Path.Combine(game, "mods", "mod_diy"), "--name", "kv_85", "--out", pkg, "--game", game));
            return pkg;
        }

        [Fact]
        public void HelpAndVersionAreAnsweredByMain()
        {
            // Every Main call here starts with --no-protect. --version prints only the version
            // string, so the trimmed output must equal it exactly.
            Assert.Equal(0, Main("--no-protect", "--version"));
            Assert.Equal(AppInfo.VersionString, _out.Trim());
            Assert.Equal(0, Main("--no-protect", "--help"));
            // The help text must include the install usage and the game table row checked below.
            Assert.Contains("--install <pkg> --game <dir>", _out);
            Assert.Contains("as2           2014", _out);
        }

        [Fact]
        public void PackWritesTheModelWithTheGamesStuffEachModelAndTheWholeMod()
        {
            using (TempDir t = new TempDir())
            {
                string game = Path.Combine(StandIn.Build(t), StandIn.As2), mod = Path.Combine(game, "mods", "mod_diy");
                string format;
                // format receives the detected package format; only the package contents are
                // checked here.
                QuanoliaPackage pkg = PackageIo.LoadPackage(Pack(t, game), out format);
                Assert.Equal("kv_85", pkg.PackageName);
                Assert.Contains(pkg.Find(Secrets.S(Secrets.TagGun)).Entries, e => e.Name.EndsWith("85mm_d5t"));
                // The summary ends with the package size as ByteUtil.DescribeBytes writes it,
                // taken from the file actually written.
                Assert.Contains("段 / " + ByteUtil.DescribeBytes(new FileInfo(Path.Combine(t.Path, "kv_85.mow_quanolia")).Length), _out);

                // --each with --outdir writes one package per model, named after the model, and
                // --compress makes it a zip, as the format check below confirms.
                Assert.Equal(0, Run("--pack", mod, "--each", "--compress", "--outdir", Path.Combine(t.Path, "each"), "--game", game));
                PackageIo.Load(Path.Combine(t.Path, "each", "kv_85.zip"), out format);
                Assert.Equal("zip", format);
                Assert.Equal(0, Run("--pack", mod, "--all", "--name", "kv_85", "--out", Path.Combine(t.Path, "all.mow_quanolia")));
                // --all packs the whole mod; the result must carry three trailer entries.
                Assert.Equal(3, PackageIo.LoadPackage(Path.Combine(t.Path, "all.mow_quanolia"), out format).TrailerEntries.Count);
            }
        }

        [Fact]
        public void InstallWritesModelStuffAndNameAsksBeforeOverwritingAndTakesAFolder()
        {
            using (TempDir t = new TempDir())
            {
                string game = Path.Combine(StandIn.Build(t), StandIn.As2), pkg = Pack(t, game);
                // --model renames the model folder to kv85x, while the .def inside keeps its kv_85
                // name, as the checks below show.
                string[] args = { "--install", pkg, "--game", game, "--mod", "mod_new", "--group", "tank", "--model", "kv85x" };
                Assert.Equal(0, Run(args));
                string mod = Path.Combine(game, "mods", "mod_new");
                Assert.True(File.Exists(Path.Combine(mod, "resource", "entity", "tank", "kv85x", "kv_85.def")));
                // The gun's stuff file is copied into the new mod alongside the model.
                Assert.True(File.Exists(Path.Combine(mod, "resource", "set", "stuff", "gun", "85mm_d5t")));
                // the unit is the .def's name, shown under its folder's name, inside the entity block
                Assert.Equal("{tags\r\n\t{\"entity\"\r\n\t{\"kv_85\" \"kv85x\"}\r\n\t}\r\n}\r\n", File.ReadAllText(Path.Combine(mod, "localization", "desc.lng")));

                // Same arguments again: the target files now exist, so without --yes the install
                // stops with exit code 3 and prints the message.
                Assert.Equal(3, Run(args));
                Assert.Contains("aborted (pass --yes to overwrite)", _out);
                // Only the first six arguments plus --yes, so --group and --model are dropped, and
                // the overwrite goes through.
                Assert.Equal(0, Run(args[0], args[1], args[2], args[3], args[4], args[5], "--yes"));

                string folder = Path.Combine(t.Path, "batch");
                // Packs a zip into a new folder, so --install with --each has one package to take
                // from it.
                Assert.Equal(0, Run("--pack", Path.Combine(game, "mods", "mod_diy"), "--name", "kv_85", "--compress", "--out", Path.Combine(folder, "kv_85.zip")));
                Assert.Equal(0, Run("--install", folder, "--each", "--game", game, "--mod", "mod_batch", "--group", "tank"));
                // Without --model, the model folder keeps the package's model name kv_85.
                Assert.True(File.Exists(Path.Combine(game, "mods", "mod_batch", "resource", "entity", "tank", "kv_85", "kv_85.mdl")));
            }
        }

        [Fact]
        public void InstalledModelWithoutIncBlockPassesPreflight()
        {
            using (TempDir t = new TempDir())
            {
                string game = Path.Combine(StandIn.Build(t), StandIn.As2), pkg = Pack(t, game);
                // Installed without --group or --model; preflight on the new mod must then end
                // with exit code 0.
                Assert.Equal(0, Run("--install", pkg, "--game", game, "--mod", "mod_new"));
                Assert.Equal(0, Run("--preflight", Path.Combine(game, "mods", "mod_new"), "--game", game));
            }
        }

        [Fact]
        public void EnableAndDisableEditTheProfilesAndListShowsIt()
        {
            using (TempDir t = new TempDir())
            {
                string game = Path.Combine(StandIn.Build(t), StandIn.As2);
                // A second mod whose mod.info only names itself, so --enable has something to
                // switch on.
                File.WriteAllText(t.Sub(StandIn.As2 + @"\mods\mod_two\mod.info"), "{mod\r\n\t{name \"mod_two\"}\r\n}\r\n");
                // The profile's options.set is where the enabled mods are recorded.
                string options = Path.Combine(game, "profiles", "100200301", "options.set");

                Assert.Equal(0, Run("--enable", "mod_two", "--game", game));
                // Enabling writes the mod into the profile as "mod_two:0".
                Assert.Contains("\"mod_two:0\"", File.ReadAllText(options));
                Assert.Equal(0, Run("--list", "--game", game));
                // --list prints the folder, the name and the enabled state on one line, separated
                // by whitespace.
                Assert.Matches(@"mod_two\s+name=mod_two\s+enabled=yes", _out);
                Assert.Equal(0, Run("--enable", "mod_two", "--disable", "--game", game));
                // --disable leaves no mention of the mod at all in the profile.
                Assert.DoesNotContain("mod_two", File.ReadAllText(options));
            }
        }

        [Fact]
        public void ReinforceAddsUnitAndBotRemovesThemAndOnGatesOfHellClonesTheReference()
        {
            using (TempDir t = new TempDir())
            {
                string root = StandIn.Build(t), game = Path.Combine(root, StandIn.As2), mod = Path.Combine(game, "mods", "mod_diy");
                string lua = Path.Combine(mod, "resource", "script", "multiplayer", "bot.data.lua");
                // --bot adds the unit to the bot script as well as to the reinforcements.
                Assert.Equal(0, Run("--reinforce", mod, "--game", game, "--name", "kv_85", "--bot"));
                Assert.Equal(new[] { "kv_85" }, ReinforcementInjector.ListInjected(mod).ToArray());
                // After one injection, the bot script must name the unit twice.
                Assert.Equal(2, Regex.Matches(File.ReadAllText(lua), "unit = \"kv_85\"").Count);
                Assert.Equal(0, Run("--reinforce", mod, "--game", game, "--name", "kv_85", "--bot", "--remove"));
                Assert.Empty(ReinforcementInjector.ListInjected(mod));
                // Removing the only injected unit deletes the bot script rather than leaving it
                // empty.
                Assert.False(File.Exists(lua));

                string goh = Path.Combine(root, StandIn.Goh), gmod = Path.Combine(goh, "mods", "mod_goh");
                Directory.CreateDirectory(gmod);
                // On the second game, the unit copies the reference pz4_h for side ger at cost
                // 450, and each of the three files below gets an entry.
                Assert.Equal(0, Run("--reinforce", gmod, "--game", goh, "--name", "kv_85", "--ref", "pz4_h", "--side", "ger", "--cost", "450", "--bot"));
                Assert.Contains("{\"kv_85\" (\"v\" \"kv_85\") {cost 450} {min_stage 1}}", File.ReadAllText(Path.Combine(gmod, "resource", "set", "multiplayer", "units", "conquest", "units_ger.set")));
                // research_cost 40 and stage 2 are not passed on the command line, yet the
                // research file must carry them.
                Assert.Contains("{\"kv_85\" {research_cost 40} {stage 2}}", File.ReadAllText(Path.Combine(gmod, "resource", "set", "dynamic_campaign", "unit_research_ger.set")));
                Assert.Contains("{unit = \"kv_85\", class = \"tank\"", File.ReadAllText(Path.Combine(gmod, "resource", "script", "multiplayer", "units", "ger", "conquest.ger.lua")));
            }
        }

        [Fact]
        public void CompatCheckPreviewsTheModelAgainstGatesOfHellWithoutWriting()
        {
            using (TempDir t = new TempDir())
            {
                string root = StandIn.Build(t), mod = Path.Combine(root, StandIn.As2, "mods", "mod_diy");
                string def = Path.Combine(mod, "resource", "entity", "tank", "kv_85", "kv_85.def");
                // The .def is read first so the comparison below proves the check left it byte for
                // byte unchanged.
                byte[] before = File.ReadAllBytes(def);
                Assert.Equal(0, Run("--compat-check", mod, "--game", Path.Combine(root, StandIn.Goh), "--model", "kv_85"));
                // The preview names the weapon the other game does not use and the action it would
                // take.
                Assert.Contains("weapon  85mm_d5t  disable (not used)", _out);
                Assert.Equal(before, File.ReadAllBytes(def));
                // No report file is left in the mod either.
                Assert.False(File.Exists(Path.Combine(mod, "compat_report.txt")));
            }
        }

        [Fact]
        public void InstallIntoGatesOfHellDisablesUnknownWeaponsAndTheirPlacesOnly()
        {
            using (TempDir t = new TempDir())
            {
                string root = StandIn.Build(t), game = Path.Combine(root, StandIn.As2), goh = Path.Combine(root, StandIn.Goh);
                string def = Path.Combine(game, "mods", "mod_diy", "resource", "entity", "tank", "kv_85", "kv_85.def");
                // An unknown weapon outside any place, after a closed place; one commented out in a place whose
                // gun is known; and an unknown one in a place that also holds an unknown macro.
                File.WriteAllText(def, File.ReadAllText(def).Replace("\t{Movement", "\t{weapon \"zz_rail\"}\n\t{Movement")
                    .Replace("\t\t\t{weapon \"85mm_d5t\"", "\t\t\t;{weapon \"old_gun\"}\n\t\t\t{weapon \"85mm_d5t\"")
                    .Replace("\t\t{place \"mgun\"", "\t\t{place \"zz\"\n\t\t\t(\"zz_macro\")\n\t\t\t{weapon \"zz_gun\"}\n\t\t}\n\t\t{place \"mgun\""));
                // Packs the edited model and installs it into the second game.
                Assert.Equal(0, Run("--install", Pack(t, game), "--game", goh, "--mod", "mod_goh"));
                // In this game the model lands directly under resource/entity, with no group
                // folder.
                string text = File.ReadAllText(Path.Combine(goh, "mods", "mod_goh", "resource", "entity", "kv_85", "kv_85.def"));
                Assert.Contains("\t\t{place \"mgun\"", text);
                // The weapon outside any place is commented out on its own line, leaving the
                // surrounding places active.
                Assert.Matches(";[^\n]*\\{weapon \"zz_rail\"\\}", text);
                // The place holding the known 85mm_d5t stays active, although it also holds the
                // commented-out old_gun line.
                Assert.Contains("\t\t{place \"gun\"", text);
                // The place with the unknown macro and weapon is commented out as a whole with the
                // [compat] marker, and so is its weapon line.
                Assert.Contains("\t\t; [compat] {place \"zz\"", text);
                Assert.Contains("\t\t\t; [compat] {weapon \"zz_gun\"}", text);
            }
        }

        [Fact]
        public void PakFindsAndWritesAnEntryAndEntriesListThePackage()
        {
            using (TempDir t = new TempDir())
            {
                string game = Path.Combine(StandIn.Build(t), StandIn.As2), pak = Path.Combine(game, "resource", "gamelogic.pak");
                // --find lists the pak entries whose path contains the text, followed by a matched
                // count.
                Assert.Equal(0, Run("--pak", pak, "--find", "units"));
                Assert.Contains("set/multiplayer/units/vehicles.set", _out);
                Assert.Contains("matched    : 1 / ", _out);
                string outFile = Path.Combine(t.Path, "gun.txt");
                Assert.Equal(0, Run("--pak", pak, "--entry", "set/stuff/gun/85mm_d5t", "--out", outFile));
                // --entry writes the entry's bytes unchanged: the same bytes ZipStore.Extract
                // returns.
                Assert.Equal(ZipStore.Extract(pak, "set/stuff/gun/85mm_d5t"), File.ReadAllBytes(outFile));

                Assert.Equal(0, Run("--entries", Pack(t, game), "--find", "85mm_rus.ap"));
                // A package's entries are listed tab-separated, and the find keeps only the one
                // ammo file.
                Assert.Contains("shell\\85mm_rus.ap.ammo\t154\t", _out);
                Assert.Contains("entries    : 1 ", _out);
                // a file without sections is read as an old-style trailer, whose entries carry no marker
                File.WriteAllText(Path.Combine(t.Path, "old.mow_quanolia"), "no sections");
                // Only exit code 0 is asserted for it.
                Assert.Equal(0, Run("--entries", Path.Combine(t.Path, "old.mow_quanolia")));
            }
        }

        [Fact]
        public void AuditReadLoadsEveryModelIntoTheDetailPanel()
        {
            using (TempDir t = new TempDir())
            {
                string game = Path.Combine(StandIn.Build(t), StandIn.As2);
                Assert.Equal(0, Run("--audit-read", Path.Combine(game, "mods", "mod_diy"), "--game", game));
                Assert.Contains("models     : 1 ", _out);
                // Backslashes are turned into slashes first, so the expected path matches
                // whichever separator the output uses.
                Assert.Contains("（tank/kv_85/kv_85.def）", _out.Replace('\\', '/'));
            }
        }

        [Fact]
        public void TestMissionWritesTheSlotAndPreflightRepairsTheModInfo()
        {
            using (TempDir t = new TempDir())
            {
                string mod = Path.Combine(StandIn.Build(t), StandIn.As2, "mods", "mod_diy");
                // Writes test mission slot 99 with unit kv_85 for player 2, then reads it back
                // with TestMission's own parser.
                Assert.Equal(0, Run("--test-mission", mod, "--name", "kv_85", "--slot", "99", "--player", "2"));
                var units = TestMission.ParseUnits(File.ReadAllText(TestMission.SlotPath(mod, "99.mi")));
                Assert.Equal("kv_85", units[0].Name);
                Assert.Equal(2, units[0].Player);

                string copy = Path.Combine(Path.GetDirectoryName(mod), "mod_copy");
                // After the move, the folder name no longer matches the name in its mod.info, and
                // preflight reports this with exit code 1.
                Directory.Move(mod, copy);
                Assert.Equal(1, Run("--preflight", copy));
                // --repair rewrites the name to the new folder name and keeps the old file as
                // mod.info.bak.
                Assert.Equal(0, Run("--preflight", copy, "--repair"));
                Assert.Contains("{name \"mod_copy\"}", File.ReadAllText(Path.Combine(copy, "mod.info")));
                Assert.True(File.Exists(Path.Combine(copy, "mod.info.bak")));
            }
        }

        [Fact]
        public void ProbeReportsThePackageAndRebuildsItByteForByte()
        {
            using (TempDir t = new TempDir())
            {
                string pkg = Pack(t, Path.Combine(StandIn.Build(t), StandIn.As2));
                // A package path that does not exist ends with exit code 2.
                Assert.Equal(2, Main("--no-protect", "--probe", Path.Combine(t.Path, "none")));
                // Its exit code is not checked; only the report lines are.
                Main("--no-protect", "--probe", pkg);
                Assert.Contains("header      : kv_85=kv_85", _out);
                // The report must mark step B3 as OK.
                Assert.Matches(@"\[OK\]\s+B3 ", _out);
            }
        }

        [Fact]
        public void HarmlessMistakesEndWithTheirErrorCode()
        {
            using (TempDir t = new TempDir())
            {
                string game = Path.Combine(StandIn.Build(t), StandIn.As2), mod = Path.Combine(game, "mods", "mod_diy");
                string none = Path.Combine(t.Path, "none");
                // The calls run in order while the array is built. Each one gets missing or wrong
                // input: the --list and --gamelog jobs end with 1 and the rest with 2. Example:
                // --install of a mod folder with --each gives 2, and --list on a missing game
                // gives 1.
                Assert.Equal(new[] { 2, 2, 2, 2, 2, 1, 2, 2, 2, 2, 1, 2, 2, 2 }, new[] {
                    Run("--pack", none, "--name", "kv_85", "--out", Path.Combine(t.Path, "x.mow_quanolia")),
                    Run("--install", none, "--game", game),
                    Run("--install", mod, "--each", "--game", game),
                    Run("--install", Path.Combine(mod, "mod.info"), "--mod", "m"),
                    Run("--enable"),
                    Run("--list", "--game", none),
                    Run("--reinforce", mod, "--game", game),
                    Run("--compat-check", mod),
                    Run("--pak", none),
                    Run("--entries", none),
                    Run("--gamelog", "--game", none),
                    Run("--audit-read", none),
                    Run("--test-mission", mod),
                    Run("--preflight", none) });
            }
        }
    }
}
