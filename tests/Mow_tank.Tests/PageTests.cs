/*
 * Tests two pages against files in a temporary game folder: ModLoadPage saving which MODs are
 * ticked into profile options.set files, and InventoryTabControl rewriting a def's inventory box.
 * Private members are reached by reflection, so the tests depend on names such as _list, _profiles
 * and SaveSelection. Each check reads the written files back and compares their text.
 */
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using TortaNor.Core;
using TortaNor.UI;
using Xunit;

namespace Mow_tank.Tests
{
    /// <summary>The rules the MOD load tab and the inventory tab add; they need UiKit and Theme.</summary>
    public class PageTests
    {
        static T Get<T>(object o, string field)
        {
            return (T)o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        /// <summary>
        /// Invokes a private parameterless instance method, passing null as the argument array.
        /// </summary>
        static void Call(object o, string method)
        {
            o.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, null);
        }

        static string Options(TempDir t, string profile)
        {
            return File.ReadAllText(Path.Combine(t.Path, "profiles", profile, "options.set"));
        }

        [Fact]
        public void SaveSelectionWritesTheTicksToTheChosenProfileOrToAll()
        {
            using (TempDir t = new TempDir())
            {
                File.WriteAllText(t.Sub(@"mods\A\mod.info"), "{mod {name \"A\"}}");
                File.WriteAllText(t.Sub(@"mods\B\mod.info"), "{mod {name \"B\"}}");
                File.WriteAllText(t.Sub(@"profiles\p1\options.set"), "{options\r\n\t{mods\r\n\t\t\"A:0\"\r\n\t}\r\n}\r\n");
                File.WriteAllText(t.Sub(@"profiles\p2\options.set"), "{options\r\n\t{mods\r\n\t\t\"A:0\"\r\n\t}\r\n}\r\n");
                // The ModManager cache is cleared so the MODs and profiles written above are read
                // fresh, not taken from an earlier cached result.
                ModManager.InvalidateCache();
                // With ProfileName p1, the page's saves go to p1 only.
                var ctx = new MainContext { GameDir = t.Path, ProfileName = "p1" };
                using (var page = new ModLoadPage(ctx))
                {
                    Call(page, "RefreshProfiles");
                    ListView list = Get<ListView>(page, "_list");
                    // A is listed first and starts ticked because p1's mods list holds A:0.
                    Assert.True(list.Items[0].Checked);

                    // Game user p1: only p1 gets A off and B on.
                    list.Items[0].Checked = false;
                    list.Items[1].Checked = true;
                    Call(page, "SaveSelection");
                    // B is written with the :0 suffix, while p2 keeps only A:0.
                    Assert.Contains("\"B:0\"", Options(t, "p1"));
                    Assert.DoesNotContain("\"A", Options(t, "p1"));
                    Assert.Contains("\"A:0\"", Options(t, "p2"));
                    Assert.DoesNotContain("\"B", Options(t, "p2"));

                    // (all profiles): every profile gets the same list.
                    Get<ComboBox>(page, "_profiles").SelectedIndex = 0;
                    Assert.Equal("", ctx.ProfileName);
                    list.Items[0].Checked = false;
                    list.Items[1].Checked = true;
                    Call(page, "SaveSelection");
                    Assert.DoesNotContain("\"A", Options(t, "p2"));
                    Assert.Contains("\"B:0\"", Options(t, "p2"));
                    Assert.Contains("\"B:0\"", Options(t, "p1"));
                }
            }
        }

        [Fact]
        public void InventoryEditsRewriteOnlyTheirPartOfTheDef()
        {
            // The box holds two items and a Size but no Weight, so saving a weight must insert a
            // new line before Size.
            const string Def = "{game_entity\r\n\t{extender \"inventory\"\r\n\t\t{box\r\n\t\t\t{item \"ammo 85mm\" 20}\r\n\t\t\t{item \"ammo 7.62mm\" 500}\r\n\t\t\t{Size 8 6}\r\n\t\t}\r\n\t}\r\n}\r\n";
            using (TempDir t = new TempDir())
            using (var host = new Form { ClientSize = new Size(700, 400) })
            {
                string path = t.Sub(@"mod\resource\entity\tank\t34\t34.def");
                File.WriteAllBytes(path, ByteUtil.FromAnsi(Def));
                var inv = new InventoryTabControl(new MainContext { GameDir = t.Path });
                host.Controls.Add(inv);
                host.Show();
                // SetModel loads the def's inventory into the list, where item 1 is the 7.62mm
                // line.
                inv.SetModel(new ModelEntry { Name = "t34", DefPath = path });

                Get<ListView>(inv, "_list").Items[1].Selected = true;
                Get<TextBox>(inv, "_item").Text = "{item \"ammo 7.62mm\" 750}";
                // Modify replaces the selected item with the edited text; Save then writes both
                // the item and the weight.
                Get<Button>(inv, "_bModify").PerformClick();
                Get<TextBox>(inv, "_weight").Text = "14000";
                Get<Button>(inv, "_bSave").PerformClick();

                // Only 500 becomes 750, and a Weight line with the same tab indentation and CRLF
                // is added before Size; every other byte must match.
                string expected = Def.Replace("500}", "750}").Replace("\t\t\t{Size 8 6}\r\n", "\t\t\t{Weight 14000}\r\n\t\t\t{Size 8 6}\r\n");
                Assert.Equal(expected, ByteUtil.ToAnsi(File.ReadAllBytes(path)));
            }
        }
    }
}
