/*
 * Checks that Settings loaded while another handle held the ini file exclusively still save their
 * change without wiping values an earlier Settings had written there.
 */
using System.IO;
using TortaNor.Core;
using Xunit;

namespace Mow_tank.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void SettingsReadWhileTheFileWasLockedAreSavedOverWhatItHolds()
        {
            using (TempDir t = new TempDir())
            {
                string path = t.Sub("conn.ini");
                Settings first = new Settings(IniFile.Load(path));
                first.Theme = "dark";
                first.Save();

                Settings locked;
                // FileShare.None shuts out the load, so locked starts without the file's values;
                // the asserts below show its Save keeps Theme and adds Language.
                using (new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                    locked = new Settings(IniFile.Load(path));
                locked.Language = "en";
                locked.Save();

                Settings back = new Settings(IniFile.Load(path));
                Assert.Equal("dark", back.Theme);
                Assert.Equal("en", back.Language);
            }
        }
    }
}
