/*
 * Checks that settings written in one run come back in the next run on the same storage root, and
 * that bad or late entries in the save file are ignored. It also checks that the trial blocks
 * levels beyond the first listed ones until the static Guide.blnTestFullVersion flag is set.
 */
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace AgainstTheDead.Tests
{
    // Settings and progress go through the storage stand-in's files; the trial stays in force.
    public class SettingsAndTrialTests
    {
        [Fact]
        public void TheMusicVolumeSetInOneRunIsReadBackInTheNext()
        {
            // The root outlives the first harness so that the second harness can open the same
            // save file.
            string root;
            using (var first = new GameHarness())
            {
                root = first.StorageRoot;
                first.ToMainMenu();
                first.Choose("Sound");
                // Three Left steps take the volume from 0.7 to 0.4, and Enter keeps it, unlike
                // Escape.
                first.Press(Keys.Left);
                first.Press(Keys.Left);
                first.Press(Keys.Left);
                first.Press(Keys.Enter);
                Assert.Equal("cstMain", first.MenuPhase);
                Assert.Equal(0.4f, first.Get<float>("dblMusicVolume"), 3);
                // The first line of the save file holds the volume in thousandths, so 0.4 is
                // stored as 400, or as 399 after float rounding.
                int lngSaved = int.Parse(File.ReadAllText(first.SaveFile).Split('\n')[0].Split('=')[1]);
                Assert.InRange(lngSaved, 399, 400);
            }
            using var second = new GameHarness(root);
            // The second run still shows 0.7 until it reaches the main menu, where the file is
            // read.
            Assert.Equal(0.7f, second.Get<float>("dblMusicVolume"), 3);
            second.ToMainMenu();
            Assert.Equal(0.4f, second.Get<float>("dblMusicVolume"), 2);
        }

        [Fact]
        public void SavedProgressListsTheLevelsReachedAndADamagedFileKeepsTheDefaults()
        {
            using var harness = new GameHarness();
            Directory.CreateDirectory(Path.GetDirectoryName(harness.SaveFile));
            // Volume 5000 ends as 1 and the unreadable TurnDegrees keeps 16; the MaxLevel 6 after
            // EOF is ignored, so only Level 2 is reached.
            File.WriteAllText(harness.SaveFile, "MusicVolume = 5000\nTurnDegrees = x\nMaxLevel = 2\nLvl02Cash = 120\nLvl02Weapon00 = SigSauer\nEOF = Y\nMaxLevel = 6\n");
            harness.ToMainMenu();
            Assert.Equal(1f, harness.Get<float>("dblMusicVolume"));
            Assert.Equal(16, harness.Get<int>("lngTurnDegrees"));
            var level2 = harness.Get<clsLevelIniMgr>("oLevelIniMgr").LevelItem(2);
            Assert.Equal(120, level2.lngCash);
            Assert.Equal(new[] { "SigSauer" }, level2.lstWeapons);
            harness.Choose("Play");
            Assert.Equal(new[] { "New Game", "Level 1", "Level 2" }, harness.MenuItems);
        }

        [Fact]
        public void TheTrialLocksLaterLevelsAndOnlyATestCanEndIt()
        {
            using var harness = new GameHarness();
            harness.ToMainMenu();
            harness.Choose("Buy Full Version");
            Assert.Equal("cstMain", harness.MenuPhase);
            Assert.True(harness.Get<bool>("blnIsTrialMode"));
            Assert.Contains("Buy Full Version", harness.MenuItems);

            // With MaxLevel 3, choices 2 and 3 (Level 2 and Level 3) carry a trial note.
            harness.Set("lngMaxLevel", 3);
            harness.Choose("Play");
            Assert.NotNull(harness.Menu.lstChoices[2].oTrial);
            Assert.Equal("(Not in Trial)", harness.Menu.lstChoices[3].oTrial.strMessage);
            // Five Up presses never move the selection onto a locked entry.
            for (int i = 0; i < 5; i++)
            {
                harness.Press(Keys.Up);
                Assert.True(harness.Menu.lngSelectedChoice < 2);
            }

            try
            {
                Guide.blnTestFullVersion = true;
                harness.Step();
                Assert.False(harness.Get<bool>("blnIsTrialMode"));
                Assert.Null(harness.Menu.lstChoices[3].oTrial);
            }
            finally
            {
                // The flag is static, so it is reset here to keep it from affecting other tests.
                Guide.blnTestFullVersion = false;
            }
        }
    }
}
