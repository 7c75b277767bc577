using System.IO;
using TortaNor.Core;
using Xunit;

namespace Mow_tank.Tests
{
    public class GameRegistryTests
    {
        /// <summary>
        /// Makes parent\folder, optionally with an exe stub and a steam_appid.txt. It returns the
        /// detected id, or "(null)" so that failed matches compare as strings too.
        /// </summary>
        static string DetectIn(TempDir t, string parent, string folder, string exe, string appId)
        {
            string dir = Path.Combine(t.Path, parent, folder);
            Directory.CreateDirectory(dir);
            if (exe != null) File.WriteAllText(Path.Combine(dir, exe), "MZ");
            if (appId != null) File.WriteAllText(Path.Combine(dir, "steam_appid.txt"), appId);
            GameInfo g = GameRegistry.Detect(dir);
            return g == null ? "(null)" : g.Id;
        }

        [Fact]
        public void SteamAppIdThenFolderNameThenExeNamesDecide()
        {
            using (TempDir t = new TempDir())
            {
                // Folder names alone: the Gates of Hell name wins over the plain Call to Arms it
                // contains, and Cold War wins over Assault Squad 2 the same way.
                Assert.Equal("goh", DetectIn(t, "r1", "Call to Arms - Gates of Hell", null, null));
                Assert.Equal("cta", DetectIn(t, "r2", "Call to Arms", null, null));
                // An editor exe in the folder doesn't change the folder-name answer.
                Assert.Equal("goh", DetectIn(t, "r3", "Call to Arms - Gates of Hell", "call_to_arms_ed.exe", null));
                // An app id overrides the folder name in both directions.
                Assert.Equal("cta", DetectIn(t, "r4", "Call to Arms - Gates of Hell", null, "466940"));
                Assert.Equal("goh", DetectIn(t, "r4", "Call to Arms", null, "1330600"));
                Assert.Equal("coldwar", DetectIn(t, "r5", "Men of War - Assault Squad 2 - Cold War", null, null));
                Assert.Equal("as2", DetectIn(t, "r5", "Men of War - Assault Squad 2", null, null));
                // A neutral folder is named by a known exe alone; with nothing known there is no
                // game.
                Assert.Equal("as2", DetectIn(t, "r6", "D1", "mowas_2.exe", null));
                Assert.Equal("(null)", DetectIn(t, "r6", "D2", null, null));
            }
        }

        [Fact]
        public void GamelogicPakTellsTheStandInsApartAndSettlesASharedExe()
        {
            using (TempDir t = new TempDir())
            {
                // Build returns the temp root itself, so the t.Sub paths below reach the same
                // folders as root.
                string root = StandIn.Build(t);
                Assert.Equal("as2", GameRegistry.DetectByContent(Path.Combine(root, StandIn.As2)).Id);
                Assert.Equal("goh", GameRegistry.DetectByContent(Path.Combine(root, StandIn.Goh)).Id);
                Assert.Equal("as2", GameRegistry.Detect(Path.Combine(root, StandIn.As2)).Id);

                // call_to_arms.exe belongs to cta and goh: the folder name says nothing, the pak decides
                string renamed = Path.Combine(root, "D1");
                Directory.Move(Path.Combine(root, StandIn.Goh), renamed);
                // call_to_arms.exe alone can't decide and D1 says nothing, so the moved pak
                // settles it.
                File.WriteAllText(t.Sub(@"D1\binaries\x64\call_to_arms.exe"), "MZ");
                Assert.Equal("goh", GameRegistry.Detect(renamed).Id);

                // A pak of four junk bytes matches no game.
                File.WriteAllBytes(t.Sub(@"D2\resource\gamelogic.pak"), new byte[] { 1, 2, 3, 4 });
                Assert.Null(GameRegistry.DetectByContent(Path.Combine(root, "D2")));
            }
        }

        [Fact]
        public void GameLogsOfTheStandInsNameTheirGames()
        {
            using (TempDir t = new TempDir())
            {
                string myGames = Path.Combine(StandIn.Build(t), "home", "my games");
                GameLogProbe.Entry as2 = GameLogProbe.Read(Path.Combine(myGames, "men of war - assault squad 2", "log", "game.log"));
                GameLogProbe.Entry goh = GameLogProbe.Read(Path.Combine(myGames, "gates of hell", "log", "game.log"));
                Assert.Equal("as2", GameLogProbe.MatchGame(as2).Id);
                Assert.Equal("goh", GameLogProbe.MatchGame(goh).Id);
                // The log also tells where the game is installed.
                Assert.Equal(Path.Combine(t.Path, StandIn.As2), as2.GameDir);

                // the longest name found in the Product line wins; an unknown product is no game
                Assert.Equal("assaultsquad", GameRegistry.ByProductName("Men of War: Assault Squad - v1.5.1 - standard").Id);
                Assert.Equal("coldwar", GameRegistry.ByProductName("Men of War: Assault Squad 2 - Cold War - v3.700.0 - standard").Id);
                Assert.Null(GameRegistry.ByProductName("Some Other Game - v1.0"));
            }
        }
    }
}
