/*
 * Builds a package from a small MOD folder, then writes and reloads it to check that names,
 * sections and bytes survive. It also parses a package lacking its start marker to check that no
 * bytes are duplicated when it is rebuilt.
 */
using System.IO;
using TortaNor.Core;
using Xunit;

namespace Mow_tank.Tests
{
    public class PackageTests
    {
        /// <summary>A MOD folder holding one model with a gun, the way a user lays one out.</summary>
        internal static string MakeModel(TempDir t, string name)
        {
            string mod = Path.Combine(t.Path, "src", name);
            // Three files: a def, a three-byte mdl, and a gun file named name_gun under
            // set\stuff\gun.
            File.WriteAllText(t.Sub(@"src\" + name + @"\resource\entity\tank\" + name + @"\" + name + ".def"), "{game_entity\r\n}\r\n");
            File.WriteAllBytes(t.Sub(@"src\" + name + @"\resource\entity\tank\" + name + @"\" + name + ".mdl"), new byte[] { 1, 2, 3 });
            File.WriteAllText(t.Sub(@"src\" + name + @"\resource\set\stuff\gun\" + name + "_gun"), "{from \"pattern gun\"}\n");
            return mod;
        }

        [Fact]
        public void BuiltPackageIsWrittenAndReadBackWithItsSections()
        {
            using (TempDir t = new TempDir())
            {
                string src = MakeModel(t, "m35");
                QuanoliaPackage built = PackageBuilder.Build(src, "m35", "M35 truck");
                byte[] data = built.Build();
                string written = PackageIo.Save(Path.Combine(t.Path, "out", "m35.mow_quanolia"), data, false);

                string format;
                QuanoliaPackage back = PackageIo.LoadPackage(written, out format);
                Assert.Equal("raw", format);
                Assert.Equal("m35", back.PackageName);
                Assert.Equal("M35 truck", back.DisplayName);
                Assert.Equal(built.Sections.Count, back.Sections.Count);
                // Rebuilding the parsed package yields exactly the written bytes, so parsing and
                // building round-trip.
                Assert.Equal(data, back.Build());
                // The gun section, found by its tag from Secrets, lists the m35_gun file.
                Assert.Contains(back.Find(Secrets.S(Secrets.TagGun)).Entries, e => e.Name.Contains("m35_gun"));
            }
        }

        [Fact]
        public void PackageWithoutItsStartMarkerIsRebuiltWithEachByteOnce()
        {
            string tag = "[" + Secrets.S(Secrets.TagGun) + "]";
            // The input opens with the gun tag and repeats it before tail, with no start marker;
            // after rebuilding, g1 body must appear once and the text must still end with tail.
            QuanoliaPackage back = QuanoliaPackage.Parse(ByteUtil.FromAnsi(tag + "gun\\g1 body" + tag + "tail"));
            string text = ByteUtil.ToAnsi(back.Build());
            Assert.Equal(text.IndexOf("g1 body"), text.LastIndexOf("g1 body"));
            Assert.EndsWith("tail", text);
        }
    }
}
