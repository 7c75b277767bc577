using TortaNor.Core;
using Xunit;

namespace Mow_tank.Tests
{
    public class ProtectionTests
    {
        [Fact]
        public void OffRunsNoProbeAndWarnOrBlockFindNothingOnANormalRun()
        {
            // The tables are in before the first Loc.T, so a test installing them alongside can't change its text midway.
            if (Loc.Table("en") == null) LocStrings.Install();
            try
            {
                Protection.Install(ProtectionLevel.Off);
                Assert.Equal(ProtectionLevel.Off, Protection.CurrentLevel);
                Assert.Equal(Loc.T("prot.level0"), Protection.ActiveSummary());

                foreach (ProtectionLevel level in new[] { ProtectionLevel.Warn, ProtectionLevel.Block })
                {
                    Protection.Install(level);   // Block would end the test run if a probe fired
                    Assert.Equal(level, Protection.CurrentLevel);
                    Assert.Empty(Protection.Findings);
                    Assert.False(Protection.IntegrityFailed);
                    Assert.False(Protection.DebuggerAttached);
                    Assert.Contains("integrity probe", Protection.ActiveSummary());
                }
            }
            finally { Protection.Install(ProtectionLevel.Off); }
        }
    }
}
