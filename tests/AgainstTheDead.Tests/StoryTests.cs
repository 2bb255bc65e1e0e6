/*
 * Each story job is driven from the title through the game's real code by a GameHarness, which
 * reads and writes the game's fields by name, steps frames, presses keys and picks menu items.
 * AtMainMenu builds the starting state every test shares: an optional settings file written first,
 * a seeded random, and the main menu on screen. PlayLevel enters a level through the menus,
 * unlocks the full version for levels from 2 on and skips the store, while StepUntil and Advance
 * move through scenes by waiting on the theatre's pending Enter target lngNextOk. Each test
 * disposes its harness through using.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace AgainstTheDead.Tests
{
    // The story jobs (tutorial, boss scenes, stage cleared, store, lab interior, ending), each from the
    // title through the game's own code. Levels are entered through Choose Level; the walk to a boss row
    // or an end cell is replaced by placing Alicia on that cell, as UpdateOnMarks places her on the born cell.
    public class StoryTests
    {
        // The title, then the main menu. The random is seeded so the generated maps repeat, and each
        // Step is exactly one Update and one Draw.
        static GameHarness AtMainMenu(string saveFile = null)
        {
            // The harness is not disposed here; the calling test owns it and disposes it with
            // using var.
            var harness = new GameHarness();
            // The settings text is put on disk before ToMainMenu runs, so a test can start from a
            // given max level and carried-over gear.
            if (saveFile != null)
            {
                // CreateDirectory does nothing when the folder already exists, so this is harmless
                // on repeated runs.
                Directory.CreateDirectory(Path.GetDirectoryName(harness.SaveFile));
                File.WriteAllText(harness.SaveFile, saveFile);
            }
            // With a variable time step XNA calls Update once per tick instead of catching up on
            // missed fixed steps, which keeps one Step at one Update.
            harness.Game.IsFixedTimeStep = false;
            // The seed replaces the game's own random before any level is entered, so the map
            // generated for a given level is the same on every run.
            harness.Set("rndRandomMgr", new Random(8));
            harness.ToMainMenu();
            return harness;
        }

        /// <summary>
        /// done is checked before every frame, so no frame is stepped once it holds; if the cap
        /// (3000 by default) runs out first, the final assert fails the test instead of letting it
        /// hang.
        /// </summary>
        static void StepUntil(GameHarness harness, Func<bool> done, int frames = 3000)
        {
            for (int i = 0; i < frames && !done(); i++)
                harness.Step();
            Assert.True(done());
        }

        static clsTheatreMgr Theatre(GameHarness harness) => harness.Get<clsTheatreMgr>("oTheatreMgr");
        /// <summary>
        /// Only message bubbles are kept from the theatre's event list, which also holds other
        /// events such as vanishing images.
        /// </summary>
        static IEnumerable<clsMessageBubble> Bubbles(GameHarness harness) => Theatre(harness).lstEvents.OfType<clsMessageBubble>();
        static List<clsPuppet> Cast(GameHarness harness) => harness.Get<List<clsPuppet>>("lstTheatrePuppets");
        /// <summary>
        /// Content.Load returns the cached object for an asset the game has already loaded, so the
        /// result can be compared with Assert.Same against the game's own field.
        /// </summary>
        static T Load<T>(GameHarness harness, string asset) => GameThread.Run(() => harness.Game.Content.Load<T>(asset));

        // Waits until the scene on screen asks for Enter to go on to the given scene, then presses it.
        static void Advance(GameHarness harness, int scene)
        {
            // Between scenes thrInput can be null; the null-conditional then compares null with
            // the scene number, which is false, so stepping simply goes on.
            StepUntil(harness, () => Theatre(harness).thrInput?.lngNextOk == scene);
            harness.Press(Keys.Enter);
        }

        static void ChooseWhenShown(GameHarness harness, string item)
        {
            // The wait needs both a menu and the named item, since a menu of an earlier phase can
            // still be open with other items.
            StepUntil(harness, () => harness.Menu != null && harness.MenuItems.Contains(item));
            harness.Step(2);
            harness.Choose(item);
        }

        // Choose Level. From level 2 on the store opens first; it is left at once, past the short-on-ammo
        // prompt. Levels from 2 on are outside the trial, so the test buys the game first.
        static void PlayLevel(GameHarness harness, int level)
        {
            // Math.Max never lowers a max level already read from a settings file, e.g. a saved 3
            // stays 3 when level 2 is played.
            harness.Set("lngMaxLevel", Math.Max(level, harness.Get<int>("lngMaxLevel")));
            if (level >= 2)
            {
                Guide.blnTestFullVersion = true;    // picked up by the next frame's trial check
                // One frame is stepped so the trial check sees the flag before Play is chosen.
                harness.Step();
            }
            harness.Choose("Play");
            harness.Choose("Level " + level);
            if (level >= 2)
            {
                // Both choices are waited for because the store and its short-on-ammo prompt each
                // appear only after some frames.
                ChooseWhenShown(harness, "Leave");
                ChooseWhenShown(harness, "Leave anyway");
            }
            StepUntil(harness, () => harness.Phase == "cstGameAttackPlay");
        }

        // A floor cell on the map row where the level script's row lngStartRow begins.
        static void PlaceAliciaOnScriptRow(GameHarness harness, int startRow) =>
            harness.PlaceOnRow(harness.Get<clsLabyrinth>("lbrWorldMap").lngLabMaxZ - 1 - 2 * startRow);

        static void PlaceAliciaOnTheEndCell(GameHarness harness)
        {
            // mclEndCell is the generated level's exit cell; standing on it is what the next
            // frame's update treats as reaching the end.
            var end = harness.Get<cls3DMapSpecialCell>("mclEndCell");
            harness.PlaceOnCell(end.lngIndexX, end.lngIndexZ);
        }

        [Fact]
        public void NewGameLandsAliciaInTheIntroLabyrinthAndThePhoneCallLeadsIntoLevelOne()
        {
            using var harness = AtMainMenu();
            harness.Choose("Play");
            harness.Choose("New Game");
            StepUntil(harness, () => harness.Phase == "cstGameTheatre");
            // Because the loaded asset is the cached instance, the Same check proves the game's
            // world map is the intro labyrinth itself.
            var introMap = Load<cls3DMap>(harness, "Labyrinths\\GameIntroLabyrinth");
            Assert.Same(introMap, harness.Get<cls3DMap>("mapWorldMap"));
            var alicia = harness.Get<clsPlayer>("pyrPlayer1").pptPlayer;
            var parachute = Cast(harness)[1];
            Assert.Equal("Parachute", parachute.strPuppetModel);
            Assert.Same(alicia, parachute.pptParent);

            // StandRemPrchStd01's impact type 15 drops the parachute before H.Q. calls.
            StepUntil(harness, () => Theatre(harness).thrInput?.lngNextOk == 100001);
            Assert.Null(parachute.pptParent);
            Assert.Equal("ParachuteLand03", parachute.CurrentAnimation());
            harness.Press(Keys.Enter);
            // The phone-call animation is already set once the Enter press for scene 100001 has
            // been handled.
            Assert.Equal("PhoneCallElevator01", alicia.CurrentAnimation());

            Advance(harness, 100002);
            StepUntil(harness, () => harness.Phase == "cstGameAttackPlay");
            Assert.Equal(1, harness.Get<int>("lngGameLevel"));
            // Level 1 builds a new world map, so it differs from the intro labyrinth object.
            Assert.NotSame(introMap, harness.Get<cls3DMap>("mapWorldMap"));
            Assert.Contains(Bubbles(harness), b => b.oMessage.strMessage == "Roger that, H.Q.");
            // An empty strErrors means nothing went wrong in the game's loading along the way.
            Assert.Equal("", harness.Get<string>("strErrors"));
        }

        [Fact]
        public void TheBossRowPlaysTheLevelsBossSceneAndPlayResumes()
        {
            using var harness = AtMainMenu();
            PlayLevel(harness, 1);
            // Level01's script row from start row 13 on names boss group 0, whose scene is 100051.
            PlaceAliciaOnScriptRow(harness, 13);
            // A single frame on the boss row is enough for the game to switch into the theatre.
            harness.Step();

            Assert.Equal("cstGameTheatre", harness.Phase);
            var greg = Assert.Single(harness.Get<List<clsPuppet>>("lstTheatreBosses"));
            Assert.Equal("Zombie01C", greg.strPuppetModel);
            Assert.Contains(Bubbles(harness), b => b.oMessage.strMessage == "All right, dirtbag!!");
            var camera = harness.Get<clsViewer>("vwrViewer").vwrCameraMan;
            // The boss scene pulls the camera's zoom target out to -600.
            Assert.Equal(-600, camera.lngZoomTarget);

            Advance(harness, 100052);
            Assert.True(harness.Get<bool>("blnTheatreBossHasViewer"));
            Assert.Contains(Bubbles(harness), b => b.strSpeakerName == "Greg");

            Advance(harness, 100053);
            Assert.Equal("cstGameAttackPlay", harness.Phase);
            // When the boss scene ends the boss no longer holds the viewer, and the same puppet
            // object joins the enemy mob, so play goes on against Greg.
            Assert.False(harness.Get<bool>("blnTheatreBossHasViewer"));
            Assert.Contains(greg, harness.Get<clsMob>("mobEnemies").lstNPChars.Select(n => n.pptNPChar));
        }

        // Level 4's boss scene turns Alicia toward the boss; the camera, following her alone, eases
        // round to her new facing even when that is more than a quarter round away.
        [Fact]
        public void TheFirstConfrontationsCameraTurnsRoundToAlicia()
        {
            using var harness = AtMainMenu();
            PlayLevel(harness, 4);
            PlaceAliciaOnScriptRow(harness, 24);
            // 120 frames give the camera time to finish easing; equal current and target indices
            // show that it got there.
            harness.Step(120);
            Assert.Equal("cstGameTheatre", harness.Phase);
            var camera = harness.Get<clsViewer>("vwrViewer").vwrCameraMan;
            Assert.Equal(camera.lngHorzRotationTargetIndex, camera.lngHorzRotationIndex);
        }

        [Fact]
        public void TheEndCellShowsStageClearedCarriesTheGearOverAndWritesTheSettingsFile()
        {
            using var harness = AtMainMenu();
            PlayLevel(harness, 1);
            var player = harness.Get<clsPlayer>("pyrPlayer1");
            // Setting cash directly lets the carried-over amount be checked exactly.
            player.lngCash = 140;   // as kills pay it
            PlaceAliciaOnTheEndCell(harness);
            harness.Step();
            Assert.Equal("cstGameVictorEntrance", harness.Phase);
            Assert.True(harness.Get<bool>("blnLevelCleared"));

            StepUntil(harness, () => Theatre(harness).thrInput?.lngNextOk == 100100);
            Assert.Contains(Theatre(harness).lstEvents.OfType<clsVanishImage>(), i => i.txtImage == harness.Get<Texture2D>("txtImgStageCleared"));
            Assert.Equal("StandCelebStd01", player.pptPlayer.CurrentAnimation());
            var level2 = harness.Get<clsLevelIniMgr>("oLevelIniMgr").LevelItem(2);
            Assert.Equal(140, level2.lngCash);
            Assert.Equal(player.lngAmmo09mm, level2.lngAmmo09mm);
            Assert.Equal(player.lngAmmo12ga, level2.lngAmmo12ga);
            // Clearing a level grants one more upgrade to the next level's entry.
            Assert.Equal(player.lngUpgrades + 1, level2.lngUpgrades);
            Assert.Equal(new[] { "Beretta" }, level2.lstWeapons);

            harness.Press(Keys.Enter);
            // The Enter press that ends the stage-cleared scene is what writes the settings file.
            var saved = File.ReadAllLines(harness.SaveFile);
            // Lines are filtered by prefix so other keys in the file do not matter, but the kept
            // lines must appear in this order.
            Assert.Equal(new[] { "MaxLevel = 2", "Lvl02Cash = 140", "Lvl02Ammo09mm = " + player.lngAmmo09mm,
                                 "Lvl02Upgrades = " + level2.lngUpgrades, "Lvl02Weapon00 = Beretta", "EOF = Y" },
                saved.Where(l => l.StartsWith("MaxLevel") || l.StartsWith("Lvl02Cash") || l.StartsWith("Lvl02Ammo09") ||
                                 l.StartsWith("Lvl02Upgrades") || l.StartsWith("Lvl02Weapon") || l.StartsWith("EOF")));
            // The store scene follows by itself and the clerk offers her menu.
            StepUntil(harness, () => harness.Menu != null);
            Assert.Equal("cstStoreIntro", harness.MenuPhase);
        }

        [Fact]
        public void TheStoreTalksSellsEachItemTradesAHandgunAndLeavesIntoTheNextLevel()
        {
            // Level 3 starts with 500 cash, 50 rounds of 9mm, no shells, one upgrade and the
            // Beretta; the level 2 entry keeps the file valid up to MaxLevel 3.
            using var harness = AtMainMenu("MaxLevel = 3\nLvl02Cash = 0\nLvl02Ammo09mm = 100\nLvl02Upgrades = 1\nLvl02Weapon00 = Beretta\n" +
                                           "Lvl03Cash = 500\nLvl03Ammo09mm = 50\nLvl03Ammo12ga = 0\nLvl03Upgrades = 1\nLvl03Weapon00 = Beretta\nEOF = Y\n");
            PlayLevel(harness, 3);
            var player = harness.Get<clsPlayer>("pyrPlayer1");
            var armory = harness.Get<clsArmory>("armArmory");
            string[] Owned() => armory.lstWeapons.Where(w => w.blnPlayerHasIt).Select(w => w.strWeaponName).ToArray();
            Assert.Equal(500, player.lngCash);
            // The boss is met on the way, so no boss group is left pending for the next level.
            PlaceAliciaOnScriptRow(harness, 21);
            // Row 21 starts level 3's boss scenes, which run 300052 to 300054 before play resumes.
            Advance(harness, 300052);
            Advance(harness, 300053);
            Advance(harness, 300054);
            PlaceAliciaOnTheEndCell(harness);
            Advance(harness, 300100);

            // Choosing the talk option closes the menu while the dialogue plays.
            ChooseWhenShown(harness, "Care to explain?");
            Assert.Null(harness.Menu);
            Assert.Contains(Bubbles(harness), b => b.strSpeakerName == player.strPlayerName);
            Advance(harness, 300103);
            Assert.Contains(Bubbles(harness), b => b.strSpeakerName == "Genevieve");
            ChooseWhenShown(harness, "Let's see what you got.");
            Assert.Equal(new[] { "Buy", "Upgrade", "Leave" }, harness.MenuItems);

            harness.Choose("Buy");
            player.lngHealth = player.lngHealthMax - 10;   // a health pack is only used on a wounded player
            void Buy(string item, int price)
            {
                int cash = player.lngCash;
                harness.Choose(harness.MenuItems.First(i => i.StartsWith(item)));
                Assert.Equal(cash - price, player.lngCash);
            }
            // 9mm goes from 50 to 75 after the 25-round case.
            Buy("Case of 25 bullets, 9mm", 25);
            Assert.Equal(75, player.lngAmmo09mm);
            Buy("Case of 10 shells, 12ga", 30);
            Assert.Equal(10, player.lngAmmo12ga);
            // The pack raises health from max - 10 to max - 5, so it heals 5.
            Buy("Health Pack", 30);
            Assert.Equal(player.lngHealthMax - 5, player.lngHealth);
            // The farm shotgun is owned as RemingtonShotgun and leaves the buy list once owned.
            Buy("Farm Shotgun", 30);
            Assert.Equal(new[] { "Beretta", "RemingtonShotgun" }, Owned());
            Assert.DoesNotContain(harness.MenuItems, i => i.StartsWith("Farm Shotgun"));

            harness.Choose("Back");
            harness.Choose("Upgrade");
            // The upgrade swaps the Beretta for the SigSauer and spends the only upgrade, so the
            // store offers Downgrade in place of Upgrade.
            Buy("Street Edge Handgun", 50);
            Assert.Equal(new[] { "SigSauer", "RemingtonShotgun" }, Owned());
            Assert.Equal(0, player.lngUpgrades);
            Assert.Equal(new[] { "Buy", "Downgrade", "Leave" }, harness.MenuItems);
            harness.Choose("Downgrade");
            // Downgrading for 1 gives the Beretta back and returns the upgrade.
            Buy("Reg. Issue Handgun", 1);
            Assert.Equal(new[] { "Beretta", "RemingtonShotgun" }, Owned());
            Assert.Equal(1, player.lngUpgrades);

            harness.Choose("Leave");
            // With few rounds left the store asks before letting her leave.
            Assert.Equal("cstStoreShortOnAmmo", harness.MenuPhase);
            harness.Choose("Leave anyway");
            StepUntil(harness, () => harness.Phase == "cstGameAttackPlay");
            Assert.Equal(4, harness.Get<int>("lngGameLevel"));
            // 500 - 166 = 334 cash is carried into level 4.
            Assert.Equal(500 - 25 - 30 - 30 - 30 - 50 - 1, player.lngCash);
        }

        [Fact]
        public void ClearingLevelTwoPlaysTheLabInteriorAndOpensTheNextStore()
        {
            using var harness = AtMainMenu();
            PlayLevel(harness, 2);
            PlaceAliciaOnTheEndCell(harness);
            // Scene 200100 ends the stage-cleared display; the lab interior follows from it.
            Advance(harness, 200100);

            // The chair is the last puppet added to the lab cast, so its presence means the cast
            // is complete.
            StepUntil(harness, () => Cast(harness).Any(p => p.strPuppetModel == "Chair01"));
            Assert.Same(Load<cls3DMap>(harness, "Labyrinths\\MovieIntroClip"), harness.Get<cls3DMap>("mapWorldMap"));
            var cast = Cast(harness).Select(p => p.strPuppetModel).ToArray();
            Assert.Equal("Thalia", cast[1]);
            Assert.All(cast.Skip(2).Take(6), model => Assert.StartsWith("Zombie", model));
            // The cast holds 10 puppets: index 1 is Thalia, then six zombies, then the table and
            // chair.
            Assert.Equal(new[] { "CrystalBallTable", "Chair01" }, cast.Skip(8));
            // The seated animation is set one frame after the chair appears.
            harness.Step();
            Assert.Equal("SitOhMy01", Cast(harness)[1].CurrentAnimation());

            // 200102 follows by itself; Enter on its wait closes the curtain on the next level's store,
            // which waits for the key to be released even when it is held over several frames.
            StepUntil(harness, () => Theatre(harness).thrInput?.lngNextOk == 200103);
            // Enter is held for 10 frames to show the store does not read the same press as a menu
            // choice.
            harness.Press(Keys.Enter, 10);
            Assert.Equal("cstStoreMain", harness.MenuPhase);
            Assert.Equal(3, harness.Get<int>("lngGameLevel"));
            harness.Choose("Leave");
            harness.Choose("Leave anyway");
            Assert.Null(harness.Menu);
        }

        [Fact]
        public void ClearingTheFinalLevelPlaysTheEndingAndTheCreditsAndReturnsToTheMainMenu()
        {
            using var harness = AtMainMenu();
            PlayLevel(harness, 6);
            PlaceAliciaOnTheEndCell(harness);
            // 600061 starts the last level's final scene, in which Thalia is the sole boss.
            Advance(harness, 600061);
            Assert.Equal("Thalia", Assert.Single(harness.Get<List<clsPuppet>>("lstTheatreBosses")).strPuppetModel);
            Advance(harness, 600062);
            var smoke = harness.Get<Texture2D>("txtSmokeCloud");
            Assert.NotNull(smoke);
            Assert.Contains(Theatre(harness).lstEvents.OfType<clsVanishImage>(), i => i.txtImage == smoke);
            Advance(harness, 600064);
            Advance(harness, 600065);

            // The ending plays in its own map and waits on 900002 once it is loaded.
            StepUntil(harness, () => Theatre(harness).thrInput?.lngNextOk == 900002);
            Assert.Same(Load<cls3DMap>(harness, "Labyrinths\\MovieEndClip"), harness.Get<cls3DMap>("mapWorldMap"));
            var chest = harness.Get<clsPuppet>("pptChest01");
            Assert.Contains(chest, Cast(harness));
            Assert.Equal("ChestOpen", chest.CurrentAnimation());
            Assert.NotNull(harness.Get<clsCreditTextCol>("oMyCredits"));
            Advance(harness, 900002);
            StepUntil(harness, () => Theatre(harness).thrInput?.lngNextOk == 900006);
            Assert.Equal("ChestClose", chest.CurrentAnimation());
            // The last Enter after the chest closes leads back to the main menu.
            harness.Press(Keys.Enter);

            StepUntil(harness, () => harness.Menu != null);
            Assert.Equal("cstMainMenu", harness.Phase);
            Assert.Equal("cstMain", harness.MenuPhase);
        }
    }
}
