/*
 * Runs the installed 7z command-line tool to build real .7z archives. It checks that
 * ExternalArchive lists and extracts them, that ArchiveModImporter recognises and imports a mod
 * inside one, and that PackageIo loads a package found deep inside one. The tests need 7z
 * reachable on the PATH, since the process is started without the shell.
 */
using System.Diagnostics;
using System.IO;
using TortaNor.Core;
using Xunit;

namespace Mow_tank.Tests
{
    public class ExternalArchiveTests
    {
        /// <summary>A .7z of the files under t.Path\src, made by the installed 7z.</summary>
        static string SevenZip(TempDir t, string name)
        {
            string archive = Path.Combine(t.Path, name);
            // a adds files, -bd turns off the progress indicator, and . packs everything under the
            // working folder, so entry names start below src.
            ProcessStartInfo si = new ProcessStartInfo("7z", "a -bd \"" + archive + "\" .");
            si.WorkingDirectory = Path.Combine(t.Path, "src");
            si.UseShellExecute = false;
            si.RedirectStandardOutput = true;
            using (Process p = Process.Start(si))
            {
                // Standard output is drained before waiting, so a full pipe can't stall 7z.
                p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                Assert.Equal(0, p.ExitCode);
            }
            return archive;
        }

        [Fact]
        public void ModIn7zIsListedAndImportedThroughTheInstalled7z()
        {
            using (TempDir t = new TempDir())
            {
                File.WriteAllText(t.Sub(@"src\MyMod\mod.info"), "{mod {name \"mymod\"}}");
                File.WriteAllText(t.Sub(@"src\MyMod\resource\entity\tank\t1\t1.def"), "{game_entity\r\n}\r\n");
                string archive = SevenZip(t, "mod.7z");

                // Entry names are compared with forward slashes, so either separator passes.
                Assert.Contains("MyMod/resource/entity/tank/t1/t1.def", ExternalArchive.List(archive).ConvertAll(n => n.Replace('\\', '/')));
                Assert.True(ArchiveModImporter.LooksLikeModArchive(archive));

                string mod = Path.Combine(t.Path, "mods", "target");
                // Two files are written, mod.info and the def, and the archive's MyMod folder is
                // dropped so they land straight under the target mod.
                ArchiveImportResult r = ArchiveModImporter.ImportArchive(archive, mod);
                Assert.Equal(2, r.Written);
                Assert.Equal("{game_entity\r\n}\r\n", File.ReadAllText(t.Sub(@"mods\target\resource\entity\tank\t1\t1.def")));

                string credit;
                // ExtractAll unpacks to a folder of its own, which the test deletes itself; the
                // credit text names 7z as the tool used.
                string root = ExternalArchive.ExtractAll(archive, out credit);
                Assert.True(File.Exists(Path.Combine(root, "MyMod", "mod.info")));
                Assert.Contains("7z", credit);
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void PackageIn7zLoadsWithItsShellName()
        {
            using (TempDir t = new TempDir())
            {
                byte[] data = ByteUtil.FromAnsi("name=mk\r\n[quanolia.com]\r\n");
                File.WriteAllBytes(t.Sub(@"src\deep\mk.mow_quanolia"), data);
                string format;
                // The package sits two folders deep, yet Load returns its exact bytes and reports
                // the format as 7z.
                Assert.Equal(data, PackageIo.Load(SevenZip(t, "mk.7z"), out format));
                Assert.Equal("7z", format);
            }
        }
    }
}
