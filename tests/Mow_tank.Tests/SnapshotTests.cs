using System.Collections.Generic;
using System.Drawing;
using System.IO;
using TortaNor;
using TortaNor.Core;
using TortaNor.UI;
using Xunit;

namespace Mow_tank.Tests
{
    // A snapshot shows a window on the screen and sets the theme and UI font for the whole process, so it runs alone.
    [CollectionDefinition("Snapshot", DisableParallelization = true)]
    public class SnapshotCollection { }

    [Collection("Snapshot")]
    public class SnapshotTests
    {
        [Theory]
        [InlineData("about")]
        [InlineData("compat")]
        public void SnapshotDrawsTheWindowWithItsControls(string kind)
        {
            using (TempDir t = new TempDir())
            {
                // As Program.Main: the language tables, the settings, the command line, then Snapshot.Run.
                if (Loc.Table("en") == null) LocStrings.Install();
                string png = Path.Combine(t.Path, kind + ".png");
                CliOptions cli = CliOptions.Parse(new[] { "--snapshot", png, "--dialog", kind });
                Assert.Equal(0, Snapshot.Run(Settings.Load(), cli.Dialog, cli.Target));

                // The form's background alone is one colour; its labels, buttons and lists add many.
                var colours = new HashSet<int>();
                using (var bmp = new Bitmap(png))
                    for (int y = 0; y < bmp.Height; y += 2)
                        for (int x = 0; x < bmp.Width; x += 2) colours.Add(bmp.GetPixel(x, y).ToArgb());
                Assert.True(colours.Count > 20, kind + ": " + colours.Count + " colour(s)");
            }
        }
    }
}
