/*
 * Checks ModelSync pulling exported model files into a MOD. Run gathers a model's files from the
 * export root and its entity and weapon layers into the model's folder under the given group, and
 * skips any file the MOD holds in a newer copy. RunCategory writes each named model into the
 * folder it already has under a category.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TortaNor.Core;
using Xunit;

namespace Mow_tank.Tests
{
    public class ModelSyncTests
    {
        [Fact]
        public void OnlyMissingOrNewerFilesArePulledFromEveryExportLayer()
        {
            using (TempDir t = new TempDir())
            {
                string export = Path.Combine(t.Path, "export"), mod = Path.Combine(t.Path, "mod");
                File.WriteAllText(t.Sub(@"export\t34\body.ply"), "NEW-BODY");
                File.WriteAllText(t.Sub(@"export\entity\t34\t34.def"), "NEW-DEF");
                File.WriteAllText(t.Sub(@"export\weapon\t34\gun.mtl"), "NEW-MTL");
                // The MOD's body.ply is dated five minutes ahead, so the exported body must not
                // overwrite it.
                string body = t.Sub(@"mod\resource\entity\-tank\t34\body.ply");
                File.WriteAllText(body, "MOD-NEWER");
                File.SetLastWriteTimeUtc(body, DateTime.UtcNow.AddMinutes(5));

                ModelSync.Result r = ModelSync.Run(export, mod, "-tank", "t34");

                Assert.True(r.Found);
                // Three export folders hold t34, yet only the def and the mtl are copied; the body
                // is skipped because the MOD's copy is newer.
                Assert.Equal(3, r.Sources.Count);
                Assert.Equal(2, r.Copied);
                string target = Path.GetDirectoryName(body);
                Assert.Equal("NEW-DEF", File.ReadAllText(Path.Combine(target, "t34.def")));
                Assert.Equal("MOD-NEWER", File.ReadAllText(body));
                // An unknown model or a missing export root both give Found false.
                Assert.False(ModelSync.Run(export, mod, "-tank", "t35").Found);
                Assert.False(ModelSync.Run(Path.Combine(t.Path, "missing"), mod, "-tank", "t34").Found);
            }
        }

        [Fact]
        public void CategoryRunWritesEachModelIntoTheFolderItHas()
        {
            using (TempDir t = new TempDir())
            {
                File.WriteAllText(t.Sub(@"export\t34\t34.mdl"), "MDL");
                string def = t.Sub(@"mod\resource\entity\vehicle\tank\t34\t34.def");
                File.WriteAllText(def, "{game_entity}");

                // t34's def already sits under vehicle\tank, so the exported mdl is placed beside
                // it.
                ModelSync.Result r = ModelSync.RunCategory(Path.Combine(t.Path, "export"), Path.Combine(t.Path, "mod"), "vehicle", new List<string> { "t34" });

                Assert.Equal(1, r.Copied);
                Assert.Equal("MDL", File.ReadAllText(Path.ChangeExtension(def, ".mdl")));
            }
        }
    }
}
