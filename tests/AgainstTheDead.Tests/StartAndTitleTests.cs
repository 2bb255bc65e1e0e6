using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace AgainstTheDead.Tests
{
    // The start job and the title screen, through the game as Program creates it.
    public class StartAndTitleTests
    {
        [Fact]
        public void TheGameStartsOnTheTitleWithTheStartUpSetLoaded()
        {
            using var harness = new GameHarness();
            harness.Step(5);
            Assert.Equal("cstGraphicIntro", harness.Phase);
            Assert.NotNull(harness.Get<SpriteFont>("fntTitleFont"));
            Assert.NotNull(harness.Get<Texture2D>("txtBattle4DmnCity1"));
            // LoadAnimations stops at the first missing sequence, so all 224 loads (one name twice) must stand.
            Assert.Equal(224, harness.Get<clsAnimLibrary>("libAnimations").lstSequences.Count);
            Assert.Equal("", harness.Get<string>("strErrors"));
        }

        [Fact]
        public void EnterOnTheTitleOpensTheMainMenu()
        {
            using var harness = new GameHarness();
            harness.ToMainMenu();
            Assert.Equal("cstMainMenu", harness.Phase);
            Assert.IsType<clsMenu>(harness.Get<object>("oMyCurrentWnd"));
        }
    }
}
