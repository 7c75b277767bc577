/*
 * Checks PackageIo writing package bytes either raw or wrapped in a zip, and reading them back
 * along with the format it found. A zip with no package entry is refused with an error naming the
 * file.
 */
using System.IO;
using TortaNor.Core;
using Xunit;

namespace Mow_tank.Tests
{
    public class PackageIoTests
    {
        static readonly byte[] Data = ByteUtil.FromAnsi("name=mk\r\n[quanolia.com]\r\n");

        [Fact]
        public void CompressWritesOnlyAZipHoldingThePackageUnderItsOwnName()
        {
            using (TempDir t = new TempDir())
            {
                string asked = Path.Combine(t.Path, "mk1.mow_quanolia");
                // Asking for mk1.mow_quanolia with compression writes mk1.zip instead, leaves no
                // raw file, and puts a single entry named after the package inside.
                string zip = PackageIo.Save(asked, Data, true);
                Assert.Equal(Path.Combine(t.Path, "mk1.zip"), zip);
                Assert.False(File.Exists(asked));
                Assert.Equal(new[] { "mk1.mow_quanolia" }, ZipStore.List(zip).ToArray());
                string format;
                Assert.Equal(Data, PackageIo.Load(zip, out format));
                Assert.Equal("zip", format);

                // Asking for a .zip path still names the entry with the package extension,
                // mk2.mow_quanolia.
                Assert.Equal(new[] { "mk2.mow_quanolia" }, ZipStore.List(PackageIo.Save(Path.Combine(t.Path, "mk2.zip"), Data, true)).ToArray());

                // Without compression the bytes are written as given, no zip appears, and Load
                // reports raw.
                string plain = PackageIo.Save(Path.Combine(t.Path, "mk3.mow_quanolia"), Data, false);
                Assert.Equal(Data, File.ReadAllBytes(plain));
                Assert.False(File.Exists(Path.Combine(t.Path, "mk3.zip")));
                Assert.Equal(Data, PackageIo.Load(plain, out format));
                Assert.Equal("raw", format);
            }
        }

        [Fact]
        public void AZipWithoutAPackageIsRefusedWithItsReason()
        {
            using (TempDir t = new TempDir())
            {
                string zip = Path.Combine(t.Path, "other.zip");
                ZipStore.CreateFromFile(zip, "readme.txt", Data);
                string format;
                // The exception message must contain other.zip.
                InvalidDataException e = Assert.Throws<InvalidDataException>(() => PackageIo.LoadPackage(zip, out format));
                Assert.Contains("other.zip", e.Message);
            }
        }
    }
}
