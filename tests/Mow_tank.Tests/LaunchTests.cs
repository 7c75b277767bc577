using System;
using System.IO;
using System.Threading;
using TortaNor.Core;
using Xunit;

namespace Mow_tank.Tests
{
    public class LaunchTests
    {
        [Fact]
        public void LaunchGameStartsTheGameExeInItsFolder()
        {
            using (TempDir t = new TempDir())
            {
                string game = Path.Combine(StandIn.Build(t), StandIn.As2);
                Assert.True(File.Exists(Path.Combine(game, "mowas_2.exe")), "stand-in mowas_2.exe not built (needs Mono's mcs)");
                string log = Path.Combine(t.Path, "calls.log");
                // The stub writes to the path in this variable; it is cleared in finally so no
                // later test sees it.
                Environment.SetEnvironmentVariable("MOWTANK_STUB_LOG", log);
                try
                {
                    string err;
                    Assert.True(GameLauncher.LaunchGame(GameRegistry.Detect(game), game, out err), err);
                    // The launch returns before the stub writes, so this waits up to 100 × 100 ms,
                    // ten seconds.
                    for (int i = 0; i < 100 && !File.Exists(log); i++) Thread.Sleep(100);
                }
                finally { Environment.SetEnvironmentVariable("MOWTANK_STUB_LOG", null); }
                // Each log line is tab-separated: field 1 is the exe name and field 2 the folder
                // it ran in.
                string[] call = File.ReadAllLines(log)[0].Split('\t');
                Assert.Equal("mowas_2.exe", call[1]);
                Assert.Equal(game, call[2]);
            }
        }
    }
}
