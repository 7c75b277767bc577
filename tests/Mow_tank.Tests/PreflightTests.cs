/*
 * Tests ModPreflight on a scratch mods folder. Check returns a Report of issues, and Repair takes
 * that same report, fixes each issue and counts the backups it wrote. One case is a .set file with
 * text after its last closing brace; the other is a mod folder without mod.info.
 */
using System.IO;
using System.Text;
using TortaNor.Core;
using Xunit;

namespace Mow_tank.Tests
{
    public class PreflightTests
    {
        [Fact]
        public void CheckFindsMarkerTailAndRepairKeepsBackup()
        {
            using (TempDir t = new TempDir())
            {
                string mod = Path.Combine(t.Path, "mods", "pfmod");
                File.WriteAllText(t.Sub(@"mods\pfmod\mod.info"), "mod {name \"pfmod\"}", Encoding.Default);
                string set = t.Sub(@"mods\pfmod\resource\set\stuff\a.set");
                // ASCII keeps the bytes exact for the later comparisons; the "<gun>" after the
                // final line is the one issue Check must find.
                File.WriteAllText(set, "{a}\r\n}\r\n<gun>", Encoding.ASCII);

                // The second argument is the scratch root above mods.
                ModPreflight.Report r = ModPreflight.Check(mod, t.Path);
                Assert.Single(r.Issues);
                Assert.Equal(ModPreflight.KindMarkerTail, r.Issues[0].Kind);

                int backups;
                // One issue fixed; Repair cuts the trailing text and leaves the old file beside it
                // as .bak.
                Assert.Equal(1, ModPreflight.Repair(mod, r, out backups));
                Assert.Equal("{a}\r\n}\r\n", File.ReadAllText(set, Encoding.ASCII));
                Assert.Equal("{a}\r\n}\r\n<gun>", File.ReadAllText(set + ".bak", Encoding.ASCII));
                // A second Check shows the repaired file is no longer flagged.
                Assert.Empty(ModPreflight.Check(mod, t.Path).Issues);
            }
        }

        [Fact]
        public void RepairWritesMissingModInfoUnderTheFolderName()
        {
            using (TempDir t = new TempDir())
            {
                string mod = Path.Combine(t.Path, "mods", "pfnew");
                // Only a resource folder exists, so mod.info is the single issue.
                Directory.CreateDirectory(Path.Combine(mod, "resource"));
                ModPreflight.Report r = ModPreflight.Check(mod, t.Path);
                Assert.Equal(ModPreflight.KindNoModInfo, Assert.Single(r.Issues).Kind);
                int backups;
                ModPreflight.Repair(mod, r, out backups);
                // The mod.info that Repair writes carries the folder name pfnew.
                Assert.Contains("pfnew", File.ReadAllText(Path.Combine(mod, "mod.info"), Encoding.Default));
            }
        }
    }
}
