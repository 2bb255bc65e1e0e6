/*
 * Drives the game from the title through the main menu and its windows with a fresh GameHarness
 * for each test, pressing keys and choosing items as a player would. Each test then checks the
 * window's phase name, the listed items, game fields read by name, or whether the game asked to
 * exit.
 */
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace AgainstTheDead.Tests
{
    // The title, the main menu and its windows, driven by the keyboard as a player drives them.
    public class MenuTests
    {
        /// <summary>
        /// The harness is returned already on the main menu; the caller owns it and disposes it
        /// with using.
        /// </summary>
        static GameHarness AtMainMenu()
        {
            var harness = new GameHarness();
            harness.ToMainMenu();
            return harness;
        }

        [Fact]
        public void EscapeOnTheTitleEndsTheProgram()
        {
            using var harness = new GameHarness();
            harness.Step(2);
            harness.Press(Keys.Escape);
            Assert.True(harness.ExitAsked);
        }

        [Fact]
        public void TheMainMenuOffersItsItemsAndChooseLevelListsTheLevelsReached()
        {
            using var harness = AtMainMenu();
            Assert.Equal(new[] { "Play", "Sound", "How to Play", "Credits", "Buy Full Version", "Exit Game" }, harness.MenuItems);
            // With MaxLevel 2, Choose Level lists New Game followed by one entry for each level up
            // to 2.
            harness.Set("lngMaxLevel", 2);
            harness.Choose("Play");
            Assert.Equal("cstChooseLevel", harness.MenuPhase);
            Assert.Equal(new[] { "New Game", "Level 1", "Level 2" }, harness.MenuItems);
            harness.Press(Keys.Escape);
            Assert.Equal("cstMain", harness.MenuPhase);
        }

        [Fact]
        public void TheSoundWindowPlaysTheBarsVolumeAndBackKeepsTheSetOne()
        {
            using var harness = AtMainMenu();
            harness.Choose("Sound");
            Assert.Equal("cstSoundCtrl", harness.MenuPhase);
            // Each Left step lowers the playing volume by 0.1, so two steps take the default 0.7
            // to 0.5.
            harness.Press(Keys.Left);
            harness.Press(Keys.Left);
            Assert.Equal(0.5f, Microsoft.Xna.Framework.Media.MediaPlayer.Volume, 3);
            // Escape leaves the window without storing the new volume, so dblMusicVolume still
            // reads 0.7.
            harness.Press(Keys.Escape);
            Assert.Equal("cstMain", harness.MenuPhase);
            Assert.Equal(0.7f, harness.Get<float>("dblMusicVolume"), 3);
        }

        [Fact]
        public void HowToPlayShowsItsTextAndGoesBack()
        {
            using var harness = AtMainMenu();
            harness.Choose("How to Play");
            Assert.Equal("cstHowToPlay01", harness.MenuPhase);
            Assert.Equal("Next", harness.Get<clsMessage>("msgNext").strMessage);
            harness.Step(10);
            // Ten drawn frames of the window must add nothing to the error text.
            Assert.Equal("", harness.Get<string>("strErrors"));
            harness.Press(Keys.Enter);
            Assert.Equal("cstMain", harness.MenuPhase);
        }

        [Fact]
        public void TheCreditsRollAndEndAtTheMainMenu()
        {
            using var harness = AtMainMenu();
            harness.Choose("Credits");
            // Choosing Credits changes the game phase only after some frames, so the loop steps
            // until it does; the cap of 200 frames keeps a stuck phase from hanging the test.
            for (int i = 0; i < 200 && harness.Phase != "cstCredits"; i++)
                harness.Step();
            Assert.Equal("cstCredits", harness.Phase);
            harness.Step(30);
            harness.Press(Keys.Enter);
            // After Enter the credits take a number of frames to close, capped at 300.
            for (int i = 0; i < 300 && harness.Phase != "cstMainMenu"; i++)
                harness.Step();
            Assert.Equal("cstMainMenu", harness.Phase);
        }

        [Fact]
        public void ExitGameAsksFirstNoReturnsAndYesEndsTheProgram()
        {
            using var harness = AtMainMenu();
            harness.Choose("Exit Game");
            Assert.Equal("cstExitGame", harness.MenuPhase);
            harness.Choose("No");
            Assert.Equal("cstMain", harness.MenuPhase);
            Assert.False(harness.ExitAsked);
            harness.Choose("Exit Game");
            harness.Choose("Yes");
            Assert.True(harness.ExitAsked);
        }
    }
}
