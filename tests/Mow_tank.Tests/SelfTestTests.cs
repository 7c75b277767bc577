using System.IO;
using System.Linq;
using TortaNor.Core;
using Xunit;

namespace Mow_tank.Tests
{
    // The self-test sets process-wide state that other tests set too (the UI font), so it runs alone.
    [CollectionDefinition("SelfTest", DisableParallelization = true)]
    public class SelfTestCollection { }

    [Collection("SelfTest")]
    public class SelfTestTests
    {
        [Fact]
        public void EveryCheckPassesOrSkips()
        {
            // Program.Main installs the language tables before it runs the self-test.
            if (Loc.Table("en") == null) LocStrings.Install();
            int rc = SelfTest.Run("", false);
            string report = SelfTest.LastReportFile;
            string[] failed = report.Length == 0 ? new string[0]
                : File.ReadAllLines(report).Where(l => l.TrimStart().StartsWith("[FAIL]")).ToArray();
            Assert.True(SelfTest.LastFail == 0 && rc == 0,
                SelfTest.LastFail + " failed, " + SelfTest.LastPass + " passed:\n" + string.Join("\n", failed));
            Assert.True(SelfTest.LastPass > 0);
        }
    }
}
