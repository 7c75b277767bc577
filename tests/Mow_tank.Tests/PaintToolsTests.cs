/*
 * Tests how PaintTools handles paint variants in a scratch mod tree. Creating a variant copies
 * each base skin image of a model under a "#token" name, and the new token then shows in List and
 * moves NextToken on. Deleting the variant removes those copies again. Importing a folder keeps
 * only the files that carry a skin tag and renames them to the model's slot names.
 */
using System.IO;
using TortaNor.Core;
using Xunit;

namespace Mow_tank.Tests
{
    public class PaintToolsTests
    {
        [Fact]
        public void VariantIsCopiedFromTheBodyImagesAndDeletedAgain()
        {
            using (TempDir t = new TempDir())
            {
                string mod = Path.Combine(t.Path, "mod");
                // Sub creates the folders of the given path and returns the file path, so
                // GetDirectoryName yields the texture folder of model m1; 0.jpg there is a
                // preview, not a skin.
                string tex = Path.GetDirectoryName(t.Sub(@"mod\resource\texture\common\model\m1\0.jpg"));
                File.WriteAllText(Path.Combine(tex, "0.jpg"), "PREVIEW");
                // Two base images, m1_<tag0>.dds and m1_<tag1>.dds, holding BASE0 and BASE1.
                for (int s = 0; s < 2; s++) File.WriteAllText(Path.Combine(tex, "m1_" + Secrets.SkinTag(s).TrimStart('_') + ".dds"), "BASE" + s);

                string made;
                // m2 has no base images, so nothing is copied and the count is 0.
                Assert.Equal(0, PaintTools.Create(mod, "m2", "1", out made));
                // One copy per base image gives 2; the token is cleaned from " #1 " and later
                // listed as "1".
                Assert.Equal(2, PaintTools.Create(mod, "m1", PaintTools.CleanToken(" #1 "), out made));
                // The base set itself is listed with the empty token.
                Assert.Equal(new[] { "", "1" }, PaintTools.List(mod, "m1").ConvertAll(v => v.Token).ToArray());
                Assert.Equal("2", PaintTools.NextToken(mod, "m1"));
                Assert.Equal("BASE1", File.ReadAllText(Path.Combine(tex, "m1_" + Secrets.SkinTag(1).TrimStart('_') + "#1.dds")));

                // The empty token names the base images, which Delete leaves alone and reports as
                // 0 removed.
                Assert.Equal(0, PaintTools.Delete(mod, "m1", ""));
                Assert.Equal(2, PaintTools.Delete(mod, "m1", "1"));
                // After variant 1 is deleted, the preview and the two base images remain: 3 files.
                Assert.Equal(3, Directory.GetFiles(tex).Length);
            }
        }

        [Fact]
        public void ImportedFolderBecomesTheNextVariantUnderTheModelsSlotNames()
        {
            using (TempDir t = new TempDir())
            {
                string mod = Path.Combine(t.Path, "mod");
                string tag = Secrets.SkinTag(0);
                File.WriteAllText(t.Sub(@"mod\resource\texture\common\model\m1\m1_" + tag.TrimStart('_') + ".dds"), "BASE");
                File.WriteAllText(t.Sub(@"paint\winter" + tag + ".png"), "WINTER");
                File.WriteAllText(t.Sub(@"paint\readme.txt"), "x");

                string token, made;
                Assert.Equal(1, PaintTools.Import(mod, "m1", Path.Combine(t.Path, "paint"), out token, out made));
                Assert.Equal("1", token);
                Assert.Equal("WINTER", File.ReadAllText(Path.Combine(made, "m1_" + tag.TrimStart('_') + "#1.png")));
            }
        }
    }
}
