/*
 * Round-trips a .def through DefModel: the text is written as ANSI bytes, loaded, changed through
 * the model's setters, saved and read back. The result must equal the input with only the edited
 * numbers changed, so the leading comment, the tabs and the CRLF line ends all survive. The second
 * test saves one model several times and checks that each write lands where the text now is.
 */
using System.IO;
using TortaNor.Core;
using Xunit;

namespace Mow_tank.Tests
{
    public class DefModelTests
    {
        /// <summary>
        /// Armor lists for turret and body, a MaxSpeed leaf, and a nested Locomotion block whose
        /// two children become the Loco list in file order.
        /// </summary>
        const string Def =
            "; keep this comment\r\n{game_entity\r\n" +
            "\t(\"armor_heavy\" turret(1380 1220 1220 1360) body(1380 1280 1280 1320))\r\n" +
            "\t{Movement\r\n\t\t{MaxSpeed 21}\r\n\t\t{Locomotion {TurnSpeed 30} {Acceleration 20}}\r\n\t}\r\n}\r\n";

        [Fact]
        public void EditedValuesAreWrittenBackAndTheRestIsKept()
        {
            using (TempDir t = new TempDir())
            {
                string path = t.Sub("m1.def");
                File.WriteAllBytes(path, ByteUtil.FromAnsi(Def));
                DefModel d = DefModel.Load(path);
                Assert.Equal(new[] { "TurnSpeed", "Acceleration" }, d.Loco.ConvertAll(p => p.Key).ToArray());

                d.SetArmorValue("turret", 0, "1500");
                d.SetSpeed(d.MaxSpeed, "23");
                d.SetSpeed(d.Loco[1], "25");
                string msg;
                Assert.True(d.Save(out msg), msg);

                string back = ByteUtil.ToAnsi(File.ReadAllBytes(path));
                Assert.Equal(Def.Replace("turret(1380", "turret(1500").Replace("MaxSpeed 21", "MaxSpeed 23").Replace("Acceleration 20", "Acceleration 25"), back);
            }
        }

        [Fact]
        public void LaterSavesOfOneModelWriteAtTheRightPlacesAndKeepTheNewestValue()
        {
            using (TempDir t = new TempDir())
            {
                string path = t.Sub("m1.def");
                File.WriteAllBytes(path, ByteUtil.FromAnsi(Def));
                DefModel d = DefModel.Load(path);
                string msg;
                // 900 is one digit shorter than 1380, so every later offset shifts by one; the
                // following saves must still find MaxSpeed.
                d.SetArmorValue("turret", 0, "900");
                Assert.True(d.Save(out msg), msg);
                d.SetSpeed(d.MaxSpeed, "23");
                Assert.True(d.Save(out msg), msg);
                d.SetSpeed(d.MaxSpeed, "25");
                Assert.True(d.Save(out msg), msg);
                // With nothing changed since the last save, Save reports false.
                Assert.False(d.Save(out msg));
                Assert.Equal(Def.Replace("turret(1380", "turret(900").Replace("MaxSpeed 21", "MaxSpeed 25"), ByteUtil.ToAnsi(File.ReadAllBytes(path)));
            }
        }
    }
}
