/*
 * Exercises ModEditor's folder operations (copying, renaming and importing a MOD folder) on MODs
 * built inside a temporary directory, checking each result by reading mod.info back through
 * ModEditor.ReadInfo. The copy-and-rename test chains its calls, so each step works on the folder
 * the previous step returned. The import test first places an existing MOD under the game folder,
 * so the replace flag decides the outcome.
 */
using System;
using System.IO;
using TortaNor.Core;
using Xunit;

namespace Mow_tank.Tests
{
    public class ModEditorTests
    {
        [Fact]
        public void DuplicateAndRenameCarryTheNameIntoModInfo()
        {
            using (TempDir t = new TempDir())
            {
                string src = Path.Combine(t.Path, "mods", "Tanks");
                // The mod.info uses CRLF and tab indentation and carries a desc entry, so the
                // asserts can show that only the name changes and the description is kept.
                File.WriteAllText(t.Sub(@"mods\Tanks\mod.info"), "{mod\r\n\t{name \"Tanks\"}\r\n\t{desc \"keep me\"}\r\n}");
                File.WriteAllText(t.Sub(@"mods\Tanks\resource\a.def"), "{a}");

                string copy = ModEditor.CopyMod(src, "Tanks2");
                Assert.Equal("Tanks2", ModEditor.ReadInfo(copy).Name);
                Assert.Equal("keep me", ModEditor.ReadInfo(copy).Description);
                Assert.True(File.Exists(Path.Combine(copy, "resource", "a.def")));
                // The source still reads Tanks, so the copy rewrote only its own mod.info.
                Assert.Equal("Tanks", ModEditor.ReadInfo(src).Name);

                string renamed = ModEditor.RenameMod(copy, "Tanks3");
                Assert.False(Directory.Exists(copy));
                Assert.Equal("Tanks3", ModEditor.ReadInfo(renamed).Name);

                // Tanks3 exists as a sibling after the rename, so copying to that name is refused
                // with IOException instead of overwriting it.
                Assert.Throws<IOException>(() => ModEditor.CopyMod(src, "Tanks3"));
                // CON is a reserved Windows device name, so renaming to it is refused with
                // ArgumentException.
                Assert.Throws<ArgumentException>(() => ModEditor.RenameMod(renamed, "CON"));
            }
        }

        [Fact]
        public void ImportNeedsModInfoAndReplacesOnlyWhenAllowed()
        {
            using (TempDir t = new TempDir())
            {
                string game = Path.Combine(t.Path, "game");
                File.WriteAllText(t.Sub(@"game\mods\Skin\mod.info"), "{mod {name \"old\"}}");
                File.WriteAllText(t.Sub(@"in\Skin\mod.info"), "{mod {name \"new\"}}");
                Directory.CreateDirectory(Path.Combine(t.Path, "in", "Bare"));

                // A folder without mod.info is rejected with FileNotFoundException even when
                // replacing is allowed.
                Assert.Throws<FileNotFoundException>(() => ModEditor.ImportMod(Path.Combine(t.Path, "in", "Bare"), game, true));
                // mods\Skin already exists under the game folder, so the import throws with
                // replace false; with true on the next call it overwrites, and the name reads back
                // as new.
                Assert.Throws<IOException>(() => ModEditor.ImportMod(Path.Combine(t.Path, "in", "Skin"), game, false));
                string dir = ModEditor.ImportMod(Path.Combine(t.Path, "in", "Skin"), game, true);
                Assert.Equal("new", ModEditor.ReadInfo(dir).Name);
            }
        }
    }
}
