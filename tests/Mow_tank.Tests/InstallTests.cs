using System.IO;
using TortaNor.Core;
using Xunit;

namespace Mow_tank.Tests
{
    public class InstallTests
    {
        [Fact]
        public void PackageInstallsItsFilesIntoTheStandInMod()
        {
            using (TempDir t = new TempDir())
            {
                string game = Path.Combine(StandIn.Build(t), StandIn.As2);
                string modInfo = File.ReadAllText(Path.Combine(game, "mods", "mod_diy", "mod.info"));
                QuanoliaPackage built = PackageBuilder.Build(PackageTests.MakeModel(t, "m35"), "m35", "M35 truck");
                string file = PackageIo.Save(Path.Combine(t.Path, "m35.mow_quanolia"), built.Build(), true);

                string format;
                QuanoliaPackage pkg = PackageIo.LoadPackage(file, out format);
                // The target is built from the game folder, the mod name, the package name and the
                // tank subfolder; its game is detected as as2.
                InstallTarget target = PackageInstaller.BuildTarget(game, "mod_diy", pkg.PackageName, "tank");
                Assert.Equal("as2", target.Game.Id);
                // a plan for a MOD that isn't there yet leaves the disk alone
                PackageInstaller.Plan(pkg, PackageInstaller.BuildTarget(game, "mod_n", pkg.PackageName, "tank"));
                Assert.False(Directory.Exists(Path.Combine(game, "mods", "mod_n")));
                // Only this plan is applied; the one made for mod_n above is discarded.
                InstallResult r = PackageInstaller.ApplyPlan(target, PackageInstaller.Plan(pkg, target), false);

                Assert.Empty(r.Errors);
                string mod = Path.Combine(game, "mods", "mod_diy");
                Assert.Equal("{game_entity\r\n}\r\n", File.ReadAllText(Path.Combine(mod, "resource", "entity", "tank", "m35", "m35.def")));
                Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(mod, "resource", "entity", "tank", "m35", "m35.mdl")));
                Assert.True(File.Exists(Path.Combine(mod, "resource", "set", "stuff", "gun", "m35_gun")));
                Assert.Equal(modInfo, File.ReadAllText(Path.Combine(mod, "mod.info")));
                Assert.True(File.Exists(Path.Combine(mod, "resource", "entity", "tank", "kv_85", "kv_85.def")));
            }
        }
    }
}
