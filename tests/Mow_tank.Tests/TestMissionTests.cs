/*
 * Tests TestMission.Write, which places a unit into the mission file at the mod's map slot, and
 * ParseUnits, which reads the units back. Writing the same unit twice leaves one entity, and each
 * new unit gets the next id. A slot that holds something other than a mission is kept as .bak
 * before it is replaced.
 */
using System.IO;
using System.Text.RegularExpressions;
using TortaNor.Core;
using Xunit;

namespace Mow_tank.Tests
{
    public class TestMissionTests
    {
        [Fact]
        public void UnitIsWrittenOnceIntoTheModsSlotAndTheNextGetsTheNextId()
        {
            using (TempDir t = new TempDir())
            {
                bool b1, b2, b3;
                // The out flag reports whether an existing slot file was backed up; it stays false
                // here because no slot file exists before the first write.
                string p1 = TestMission.Write(t.Path, "0.mi", "t-90_mbt", 1, out b1);
                string p2 = TestMission.Write(t.Path, "0.mi", "t-90_mbt", 1, out b2);
                TestMission.Write(t.Path, "0.mi", "btr-k", 2, out b3);

                Assert.Equal(p1, p2);
                // "0.mi" lands under resource\map\1; slashes are turned to backslashes so the
                // check holds on either separator.
                Assert.EndsWith(@"resource\map\1\0.mi", p1.Replace('/', '\\'));
                Assert.False(b1 || b2 || b3);
                string text = File.ReadAllText(p1);
                Assert.Contains("{Tags \"quanolia_test\" 0x1}", text);
                // Two entities, not three: the repeated t-90_mbt write added none.
                Assert.Equal(2, Regex.Matches(text, "\\{Entity \"").Count);
                var units = TestMission.ParseUnits(text);
                Assert.Equal(new[] { "t-90_mbt", "btr-k" }, units.ConvertAll(u => u.Name).ToArray());
                // Ids start at 0x8001 and rise by one per new unit.
                Assert.Equal(new[] { 0x8001, 0x8002 }, units.ConvertAll(u => u.Id).ToArray());
                Assert.Equal(new[] { 1, 2 }, units.ConvertAll(u => u.Player).ToArray());
            }
        }

        [Fact]
        public void AFileThatIsNoMissionIsKeptAsBak()
        {
            using (TempDir t = new TempDir())
            {
                // The path Write will use for "99.mi"; its folder is created here so a file can be
                // put in the way.
                string slot = TestMission.SlotPath(t.Path, "99.mi");
                Directory.CreateDirectory(Path.GetDirectoryName(slot));
                File.WriteAllText(slot, "not a mission");
                bool backedUp;
                TestMission.Write(t.Path, "99.mi", "btr-k", 2, out backedUp);

                Assert.True(backedUp);
                Assert.Equal("not a mission", File.ReadAllText(slot + ".bak"));
                Assert.StartsWith("{mission", File.ReadAllText(slot));
            }
        }
    }
}
