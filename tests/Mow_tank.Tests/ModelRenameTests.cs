/*
 * Tests ModelRename on a model whose name appears all over a MOD: its folder and def, a material
 * path, a variant def, an image beside the folder, a texture folder, a unit icon and an inc file.
 * MakeModel lays these out, and Snapshot records every file's bytes keyed by path. Comparing
 * snapshots proves that a rename round-trips exactly and that a copy leaves the source untouched.
 * Refused requests make Build return null with a reason code in why.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TortaNor.Core;
using Xunit;

namespace Mow_tank.Tests
{
    public class ModelRenameTests
    {
        // GBK bytes whose trail byte is 'm': "<lead>m1" must not be taken for the name m1.
        static readonly byte[] Trap = { (byte)';', 0xB0, (byte)'m', (byte)'1', (byte)'\r', (byte)'\n' };

        static string MakeModel(TempDir t, string name)
        {
            string mod = Path.Combine(t.Path, "mod");
            byte[] def = ByteUtil.FromAnsi("{Vehicle\r\n\t{Extension \"" + name + ".mdl\"}\r\n}\r\n");
            File.WriteAllBytes(t.Sub(@"mod\resource\entity\g\" + name + @"\" + name + ".def"), ByteUtil.Concat(Trap, def));
            File.WriteAllText(t.Sub(@"mod\resource\entity\g\" + name + @"\body.mtl"), "{diffuse \"$/model/" + name + "/" + name + "_body_am\"}\r\n");
            File.WriteAllText(t.Sub(@"mod\resource\entity\g\" + name + ".png"), "PNG");
            File.WriteAllText(t.Sub(@"mod\resource\entity\g\x\" + name + @"_x\" + name + "_x.def"), "{Extension \"" + name + "_x.mdl\"}\r\n");
            File.WriteAllText(t.Sub(@"mod\resource\texture\common\model\" + name + @"\" + name + "_body_am#1.dds"), "DDS");
            File.WriteAllText(t.Sub(@"mod\resource\interface\scene\unit_icon\" + name + "_00.tga"), "ICON");
            // tank.inc names both m1 and m1_extra, and only the exact m1 entry is expected to
            // change.
            File.WriteAllText(t.Sub(@"mod\resource\set\interaction_entity\tank.inc"), "{\"" + name + " tank\"\r\n}\r\n{\"" + name + "_extra tank\"\r\n}\r\n");
            return mod;
        }

        static SortedDictionary<string, byte[]> Snapshot(string dir)
        {
            // Ordinal ordering keeps key order independent of culture, so two snapshots' key
            // sequences can be compared directly.
            var d = new SortedDictionary<string, byte[]>(System.StringComparer.Ordinal);
            // Keys keep the separator that follows dir; both snapshots are taken from the same
            // dir, so their keys still line up.
            foreach (string f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories)) d[f.Substring(dir.Length)] = File.ReadAllBytes(f);
            return d;
        }

        static string Folder(string mod, string name) { return Path.Combine(mod, "resource", "entity", "g", name); }

        [Fact]
        public void RenameFollowsEveryReferenceAndRenamingBackRestoresEveryByte()
        {
            using (TempDir t = new TempDir())
            {
                string mod = MakeModel(t, "m1");
                var before = Snapshot(mod);
                string why;

                ModelRename.RenamePlan p = ModelRename.Build(mod, Folder(mod, "m1"), "m1", "m2", false, out why);
                // Apply reports 4 for this layout; the asserts below then check each renamed
                // reference one by one.
                Assert.Equal(4, ModelRename.Apply(p));

                string g = Path.Combine(mod, "resource", "entity", "g");
                byte[] def = File.ReadAllBytes(Path.Combine(g, "m2", "m2.def"));
                // The first Trap.Length bytes of the renamed def are unchanged, so the lead byte
                // followed by m1 was not treated as the name.
                Assert.Equal(Trap, ByteUtil.Slice(def, 0, Trap.Length));
                Assert.Contains("{Extension \"m2.mdl\"}", ByteUtil.ToAnsi(def));
                Assert.Contains("$/model/m2/m2_body_am", File.ReadAllText(Path.Combine(g, "m2", "body.mtl")));
                Assert.Contains("m2_x.mdl", File.ReadAllText(Path.Combine(g, "x", "m2_x", "m2_x.def")));
                Assert.True(File.Exists(Path.Combine(g, "m2.png")));
                Assert.True(File.Exists(Path.Combine(mod, "resource", "texture", "common", "model", "m2", "m2_body_am#1.dds")));
                Assert.True(File.Exists(Path.Combine(mod, "resource", "interface", "scene", "unit_icon", "m2_00.tga")));
                // Only the exact m1 tank entry becomes m2; m1_extra is left as it was.
                Assert.Equal("{\"m2 tank\"\r\n}\r\n{\"m1_extra tank\"\r\n}\r\n", File.ReadAllText(Path.Combine(mod, "resource", "set", "interaction_entity", "tank.inc")));
                Assert.False(Directory.Exists(Folder(mod, "m1")));

                // Renaming m2 back to m1 must restore the same file set with identical bytes, so
                // nothing was lost or reformatted on the way.
                ModelRename.Apply(ModelRename.Build(mod, Folder(mod, "m2"), "m2", "m1", false, out why));
                var after = Snapshot(mod);
                Assert.Equal(before.Keys, after.Keys);
                foreach (var kv in before) Assert.Equal(kv.Value, after[kv.Key]);
            }
        }

        [Fact]
        public void CopyLeavesTheSourceAndAnExistingOrSameNameIsRefused()
        {
            using (TempDir t = new TempDir())
            {
                string mod = MakeModel(t, "m1");
                var before = Snapshot(mod);
                string why;

                // true asks for a copy: every file that existed before keeps its bytes, and a new
                // m3 folder gets the rewritten def.
                ModelRename.Apply(ModelRename.Build(mod, Folder(mod, "m1"), "m1", "m3", true, out why));

                var after = Snapshot(mod);
                foreach (var kv in before) Assert.Equal(kv.Value, after[kv.Key]);
                Assert.Contains("{Extension \"m3.mdl\"}", ByteUtil.ToAnsi(File.ReadAllBytes(Path.Combine(Folder(mod, "m3"), "m3.def"))));
                // m3 now exists, so Build returns null and sets why to exists: followed by the
                // name.
                Assert.Null(ModelRename.Build(mod, Folder(mod, "m1"), "m1", "m3", false, out why));
                Assert.Equal("exists:m3", why);
                // M1 differs from m1 only in case and is refused as same, so the comparison
                // ignores case.
                Assert.Null(ModelRename.Build(mod, Folder(mod, "m1"), "m1", "M1", false, out why));
                Assert.Equal("same", why);
            }
        }

        [Fact]
        public void ANameOfAnOfficialUnitIsFoundInTheEntityPaks()
        {
            using (TempDir t = new TempDir())
            {
                // A pak under resource\entity holds vehicle/tank/t-34/t-34.def; the lookup finds
                // T-34 regardless of case but does not match the prefix t-3.
                ZipStore.CreateFromFile(t.Sub(@"resource\entity\e1.pak"), "vehicle/tank/t-34/t-34.def", ByteUtil.FromAnsi("{game_entity}"));
                Assert.True(ModelRename.ExistsInOfficialPaks(t.Path, "T-34"));
                Assert.False(ModelRename.ExistsInOfficialPaks(t.Path, "t-3"));
            }
        }

        [Fact]
        public void NamesAreLettersDigitsDashAndUnderscoreWithoutVariantSuffix()
        {
            string why;
            // Letters, digits, dash and underscore pass; a dot or Chinese letters fail as charset,
            // a trailing underscore as tail, and an _xx ending as variant.
            Assert.True(ModelRename.ValidateName("T-90_mbt2", out why));
            Assert.False(ModelRename.ValidateName("m1.obj", out why)); Assert.Equal("charset", why);
            Assert.False(ModelRename.ValidateName("坦克", out why)); Assert.Equal("charset", why);
            Assert.False(ModelRename.ValidateName("m1_", out why)); Assert.Equal("tail", why);
            Assert.False(ModelRename.ValidateName("tank_xx", out why)); Assert.Equal("variant", why);
        }
    }
}
