/*
 * Checks that filtering a MOD's models from an in-memory ModIndex snapshot gives the same entries
 * as ModelTools.ListModels reading the disk. It also checks that the vehicle-kind self-test group
 * passes and that every language table carries the English keys. The model tests build entity
 * folders under a temporary MOD and compare FilterSnapshot against ListModels field by field.
 */
using System.Collections.Generic;
using System.IO;
using TortaNor.Core;
using Xunit;

namespace Mow_tank.Tests
{
    public class ModelListTests
    {
        [Fact]
        public void SnapshotIsFilteredLikeTheDiskListing()
        {
            using (TempDir t = new TempDir())
            {
                // Four defs: t34 and sub\t55 under group g, t34b under h, and t34_x inside an x
                // folder under g, which the listing is expected to leave out.
                foreach (string rel in new[] { @"g\t34\t34.def", @"g\sub\t55\t55.def", @"h\t34b\t34b.def", @"g\x\t34_x\t34_x.def" })
                    File.WriteAllText(t.Sub(@"mod\resource\entity\" + rel), "{game_entity}");
                string mod = Path.Combine(t.Path, "mod");

                ModIndex.Snapshot snap = ModIndex.BuildNow(mod);
                List<ModelEntry> list = ModelTools.FilterSnapshot(snap, "g", "");

                // Group g takes in its subgroup g\sub, so t55 is listed; t34_x under g\x is not,
                // and g\x is absent from the snapshot's groups too.
                Assert.Equal(new[] { "t34", "t55" }, list.ConvertAll(m => m.Name).ToArray());
                Assert.Equal(ModelTools.ListModels(mod, "g", "").ConvertAll(m => m.DefPath), list.ConvertAll(m => m.DefPath));
                // An empty group searches every group, and the search ignores case: T34 matches
                // t34 and t34b but not the t34_x variant.
                Assert.Equal(new[] { "t34", "t34b" }, ModelTools.FilterSnapshot(snap, "", "T34").ConvertAll(m => m.Name).ToArray());
                // Under Mono too: relative paths start without a separator, the snapshot's match the
                // disk listing's (the list keeps its selection by them), and groups are split by '\'.
                Assert.Equal(ModelTools.ListModels(mod, "g", "").ConvertAll(m => m.Relative), list.ConvertAll(m => m.Relative));
                Assert.StartsWith("g", list[0].Relative);
                Assert.Equal(new[] { "g", @"g\sub", "h" }, snap.Groups.ToArray());
            }
        }

        [Fact]
        public void ModFolderWhosePathHoldsXStillListsItsModels()
        {
            using (TempDir t = new TempDir())
            {
                // The MOD folder name itself contains _x, yet both the snapshot and the disk
                // listing must still return t34.
                File.WriteAllText(t.Sub(@"tank_xmod\resource\entity\g\t34\t34.def"), "{game_entity}");
                string mod = Path.Combine(t.Path, "tank_xmod");
                Assert.Equal(new[] { "t34" }, ModelTools.FilterSnapshot(ModIndex.BuildNow(mod), "g", "").ConvertAll(m => m.Name).ToArray());
                Assert.Equal(new[] { "t34" }, ModelTools.ListModels(mod, "g", "").ConvertAll(m => m.Name).ToArray());
            }
        }

        [Fact]
        public void VehicleKindSelfTestGroupPasses()
        {
            List<string> failed = new List<string>();
            int passed = 0;
            // Run reports each check through the second callback, and the first, a line sink, is
            // ignored here; exactly five checks are expected, with none failing.
            VehicleKindChecks.Run(line => { }, (ok, name, detail) => { if (ok) passed++; else failed.Add(name + " " + detail); });
            Assert.Empty(failed);
            Assert.Equal(5, passed);
        }

        [Fact]
        public void EveryLanguageHoldsEveryEnglishKey()
        {
            // Install fills the Loc tables before they are read; the failure message names both
            // the language and the missing key.
            LocStrings.Install();
            Dictionary<string, string> en = Loc.Table("en");
            foreach (LanguageInfo li in Loc.Languages)
                foreach (string key in en.Keys)
                    Assert.True(Loc.Table(li.Code).ContainsKey(key), li.Code + " lacks " + key);
        }
    }
}
