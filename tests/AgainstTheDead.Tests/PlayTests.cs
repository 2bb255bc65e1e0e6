using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace AgainstTheDead.Tests
{
    // Playing Level 1 (jobs A.7-A.16, A.27), through the game as Program creates it: Level 1 is chosen
    // in the menus, keys come through SDL, the mouse is set where a player would hold it, and long
    // stretches of play are stepped undrawn with one update per frame, so a seed gives the same run.
    public class PlayTests
    {
        static clsPlayer Player(GameHarness h) => h.Get<clsPlayer>("pyrPlayer1");
        static clsMob Enemies(GameHarness h) => h.Get<clsMob>("mobEnemies");
        static clsLabyrinth Lab(GameHarness h) => h.Get<clsLabyrinth>("lbrWorldMap");
        static string WaveText(GameHarness h) => h.Get<clsLevelMgr>("oLevelMgr").strLevelMsg;
        static int Kills(GameHarness h) => h.Get<clsLevelMgr>("oLevelMgr").lngEnemiesKilled;

        // Title, main menu, Play, Level 1: Level 1 is listed once the save says it was reached
        // (MaxLevel), and the game's dice are seeded so the generator builds the same map each run.
        static GameHarness AtLevel1()
        {
            var h = new GameHarness();
            GameThread.Run(() => { h.Game.IsFixedTimeStep = false; return 0; });
            h.ToMainMenu();
            h.Set("lngMaxLevel", 1);
            h.Set("rndRandomMgr", new Random(1));
            h.Choose("Play");
            h.Choose("Level 1");
            for (int i = 0; i < 100 && h.Phase != "cstGameAttackPlay"; i++) h.Run();
            Assert.Equal("cstGameAttackPlay", h.Phase);
            SetMouse(h, 0);
            h.Run(3);
            return h;
        }

        // The mouse turns the player by its distance from the centre of the window (X + 10 is read).
        static void SetMouse(GameHarness h, int lngRightOfCentre) => GameThread.Run(() =>
        {
            var b = h.Game.Window.ClientBounds;
            Microsoft.Xna.Framework.Input.Mouse.SetPosition(b.X + h.Get<int>("lngDisplayCenterX") - 10 + lngRightOfCentre, b.Y + h.Get<int>("lngDisplayCenterY") - 10);
            return 0;
        });

        // Left and right mouse buttons cannot be pressed offscreen (SDL ignores pushed button
        // events); on a left click the attack input calls pyrPlayer1.Fire(ref libAnimations), and on a
        // right click pyrPlayer1.Turn180(), so the tests make those same calls on the game thread.
        static void Fire(GameHarness h) => GameThread.Run(() =>
        {
            var lib = h.Get<clsAnimLibrary>("libAnimations");
            Player(h).Fire(ref lib);
            return 0;
        });

        // Turns with the mouse, as a player would, until the player faces the point; with the left
        // button held (blnFire) the attack input fires on every frame the weapon is ready.
        static bool FaceTowards(GameHarness h, Vector3 vecTarget, int lngFrames, bool blnFire = false, clsNPChar npcTarget = null)
        {
            var p = Player(h).pptPlayer;
            var dir = h.Get<clsDirectionMgr>("dirMgrHelper");
            for (int f = 0; f < lngFrames; f++)
            {
                if (npcTarget != null)
                {
                    if (npcTarget.lngNPCStatus == clsAgainstTheDeadGame.cstNPCharStatus.cstDead) break;
                    vecTarget = npcTarget.pptNPChar.vecPosition;
                }
                var d = vecTarget - p.vecPosition;
                dir.GetItemByTangent(-d.X, -d.Z, out int lngWanted);
                int lngDiff = lngWanted - p.lngHorzRotationIndex;
                while (lngDiff > dir.lngHalfRound) lngDiff -= dir.lngFullRound;
                while (lngDiff < -dir.lngHalfRound) lngDiff += dir.lngFullRound;
                if (Math.Abs(lngDiff) <= 2 && !blnFire)
                {
                    SetMouse(h, 0);
                    return true;
                }
                // A turn of n steps a frame wants 2n * centre / sensitivity pixels to the left.
                SetMouse(h, -2 * Math.Clamp(lngDiff, -8, 8) * h.Get<int>("lngDisplayCenterX") / h.Get<int>("lngTurnDegrees"));
                if (blnFire && Math.Abs(lngDiff) <= 8) Fire(h);
                h.Run();
            }
            SetMouse(h, 0);
            return blnFire;
        }

        // Lets enemies come until the death menu is up.
        static void PlayUntilDeathMenu(GameHarness h)
        {
            for (int i = 0; i < 20000 && h.Menu == null; i++) h.Run();
            Assert.Equal("cstPlayerDeath", h.MenuPhase);
        }

        [Fact]
        public void A7_Level1IsBuiltWhereTheGeneratorPutItsWallsAndFloorsWithWavesAndHud()
        {
            using var h = AtLevel1();
            Assert.Equal(1, h.Get<int>("lngGameLevel"));
            var map = h.Get<cls3DMap>("mapWorldMap");
            var lab = Lab(h);
            var p = Player(h).pptPlayer;
            var born = map.lstSpecialCells.Single(c => c.lngType == 0);
            Assert.Equal((born.lngIndexX, born.lngIndexZ), (p.lngLabPositionX, p.lngLabPositionZ));

            // Every loaded cell has the floor and the walls the generator wrote for it.
            var rows = map.lstFloors[0].lstRows;
            Assert.Equal(rows.Count, lab.lngLabMaxZ);
            for (int z = lab.lngMapOffsetZ; z < rows.Count; z++)
            {
                for (int x = 0; x < rows[z].lstCells.Count; x++)
                {
                    var c = rows[z].lstCells[x];
                    var cell = lab.CellItem(x, 0, z);
                    Assert.Equal(c.wltFloor != cls3DMapCell.cstWallType.cstNone && c.wltFloor != cls3DMapCell.cstWallType.cstBalk, cell.blnIsFloor);
                    Assert.Equal(c.wltFloor, cell.wllFloor?.lngWallType ?? cls3DMapCell.cstWallType.cstNone);
                    Assert.Equal(c.wltNorth, cell.wllNorth?.lngWallType ?? cls3DMapCell.cstWallType.cstNone);
                    Assert.Equal(c.wltSouth, cell.wllSouth?.lngWallType ?? cls3DMapCell.cstWallType.cstNone);
                    Assert.Equal(c.wltEast, cell.wllEast?.lngWallType ?? cls3DMapCell.cstWallType.cstNone);
                    Assert.Equal(c.wltWest, cell.wllWest?.lngWallType ?? cls3DMapCell.cstWallType.cstNone);
                    Assert.Equal(c.wltCeiling, cell.wllCeiling?.lngWallType ?? cls3DMapCell.cstWallType.cstNone);
                }
            }

            // The HUD is drawn with its labels, and the wave line shows the level until a wave starts.
            h.Step(25);
            Assert.Equal(("Kills", "Wave"), (h.Get<string>("strControlKills"), h.Get<string>("strControlWave")));
            Assert.Equal("  1", WaveText(h));
            Assert.Equal("", h.Get<string>("strErrors"));

            // Three rows into the maze the level script's first band starts wave 1 and enemies come;
            // past its sixth row the second band starts wave 2.
            h.PlaceOnRow(33);
            h.Run(120);
            Assert.Equal("  1-01", WaveText(h));
            Assert.NotEmpty(Enemies(h).lstNPChars);
            h.PlaceOnRow(27);
            h.Run(2);
            Assert.Equal("  1-02", WaveText(h));
        }

        [Fact]
        public void A8_TheKeysWalkAndStrafeTheMouseTurnsAndWallsStopThePlayer()
        {
            using var h = AtLevel1();
            var p = Player(h).pptPlayer;
            var lab = Lab(h);

            // Up walks north (rotation 0 looks along -Z) until a wall of the generated map stops it.
            var start = p.vecPosition;
            h.Hold(Keys.Up, 30);
            Assert.True(p.vecPosition.Z < start.Z - 250);
            Assert.Equal(start.X, p.vecPosition.X);
            h.Hold(Keys.Up, 1000);
            float dblStopZ = p.vecPosition.Z;
            h.Hold(Keys.Up, 30);
            Assert.Equal(dblStopZ, p.vecPosition.Z);
            var cell = lab.CellItem(p.lngLabPositionX, 0, p.lngLabPositionZ);
            Assert.True(cell.wllNorth != null && cell.wllNorth.blnIsAWall);
            Assert.InRange(dblStopZ - 1300f * p.lngLabPositionZ, 150, 250);

            // Down walks back, Right and Left strafe without turning.
            h.Hold(Keys.Down, 30);
            Assert.True(p.vecPosition.Z > dblStopZ + 150);
            float dblX = p.vecPosition.X;
            h.Hold(Keys.Right, 30);
            Assert.True(p.vecPosition.X > dblX + 200);
            dblX = p.vecPosition.X;
            h.Hold(Keys.Left, 30);
            Assert.True(p.vecPosition.X < dblX - 200);
            Assert.Equal(0, p.lngHorzRotationIndex);

            // The mouse right of centre turns right (the index goes down), left of centre turns left.
            SetMouse(h, 320);
            h.Run(10);
            Assert.Equal(2880 - 40, p.lngHorzRotationIndex);
            SetMouse(h, -320);
            h.Run(10);
            Assert.Equal(0, p.lngHorzRotationIndex);
            SetMouse(h, 0);

            // 180-degree turn (right mouse button).
            GameThread.Run(() => { Player(h).Turn180(); return 0; });
            h.Run(30);
            Assert.Equal(1440, p.lngHorzRotationIndex);
            Assert.Equal("", h.Get<string>("strErrors"));
        }

        [Fact]
        public void A9_TheBeltSelectsTheWeaponThatIsDrawnFiredAtAnEnemyReloadedAndHolstered()
        {
            using var h = AtLevel1();
            var player = Player(h);
            var belt = h.Get<clsWeaponBelt>("bltWeaponBelt");
            // Level 1 starts with the handgun only; a second weapon joins the belt the way gun parts
            // and the level start give it.
            GameThread.Run(() =>
            {
                var armory = h.Get<clsArmory>("armArmory");
                var beltRef = belt;
                armory.GiveWeaponToPlayer(clsAgainstTheDeadGame.cstWeapon.cstShotGun, clsLevelScriptMgr.cstNPCharType.cstRemingtonShotgun);
                armory.RefreshBelt(ref player, ref beltRef);
                return 0;
            });
            Assert.Equal(2, belt.lngCount);

            // ] and [ step the belt; Right Shift draws the weapon the belt shows.
            Assert.Equal(0, belt.lngDrawWeaponIndex);
            h.Press(Keys.OemCloseBrackets);
            Assert.Equal(1, belt.lngDrawWeaponIndex);
            h.Press(Keys.OemOpenBrackets);
            Assert.Equal(0, belt.lngDrawWeaponIndex);
            h.Press(Keys.RightShift);
            h.Run(20);
            Assert.Equal(0, player.lngDrawnWeaponIndex);
            Assert.Equal(clsAgainstTheDeadGame.cstWeapon.cstHandGun, player.lngWeaponType);
            // The belt then shows the other weapon, to be drawn next.
            Assert.Equal(1, belt.lngDrawWeaponIndex);

            // A shot spends a round; Right Control reloads the magazine from the 9 mm stock.
            int lngStock = player.lngAmmo09mm;
            Fire(h);
            h.Run(2);
            Assert.Equal(8, player.WeaponAmmo);
            // The key is read once the shot's animation is over.
            h.Run(60);
            h.Press(Keys.RightControl);
            h.Run(40);
            Assert.Equal(9, player.WeaponAmmo);
            Assert.Equal(lngStock - 1, player.lngAmmo09mm);

            // Right Shift holsters the weapon and draws it again.
            h.Press(Keys.RightShift);
            h.Run(30);
            Assert.Equal(-1, player.lngDrawnWeaponIndex);
            h.Press(Keys.RightShift);
            h.Run(20);
            Assert.Equal(0, player.lngDrawnWeaponIndex);

            // Turned towards an enemy coming up, a shot hits it.
            h.PlaceOnRow(32);
            for (int i = 0; i < 1000 && !Enemies(h).lstNPChars.Any(e => e.pptNPChar.CurrentAnimation().Contains("Walk")); i++) h.Run();
            var enemy = Enemies(h).lstNPChars.First(e => e.pptNPChar.CurrentAnimation().Contains("Walk"));
            Assert.True(FaceTowards(h, enemy.pptNPChar.vecPosition, 500));
            int lngHealth = enemy.lngHealth;
            int lngAmmo = player.WeaponAmmo;
            Fire(h);
            h.Run(2);
            Assert.Equal(lngAmmo - 1, player.WeaponAmmo);
            Assert.True(enemy.lngHealth < lngHealth);
        }

        [Fact]
        public void A10_CShowsAndHidesTheControls()
        {
            using var h = AtLevel1();
            Assert.True(h.Get<bool>("blnShowControls"));
            h.Press(Keys.C);
            Assert.False(h.Get<bool>("blnShowControls"));
            h.Press(Keys.C);
            Assert.True(h.Get<bool>("blnShowControls"));
        }

        [Fact]
        public void A11_EnterPicksUpKeysAmmoAndHealthAndOpensAGateOnlyWithAKey()
        {
            using var h = AtLevel1();
            var player = Player(h);
            var p = player.pptPlayer;
            var items = h.Get<clsPickItemList>("pitPickItems");
            var gates = h.Get<clsLabGateMgr>("gteLabGateMgr");
            var lab = Lab(h);

            // Ammunition and health dropped at the player's feet, as a dead enemy drops them (no
            // enemy comes this near the start).
            player.lngHealth = 10;
            foreach (var lngType in new[] { clsLevelScriptMgr.cstNPCharType.cstBulletCase09mm, clsLevelScriptMgr.cstNPCharType.cstHealthPack01 })
            {
                GameThread.Run(() =>
                {
                    var dir = h.Get<clsDirectionMgr>("dirMgrHelper");
                    var lib = h.Get<clsAnimLibrary>("libAnimations");
                    items.AddPickItem(new clsNPCDistItem(lngType, p.vecPosition, p.lngLabPositionX, p.lngLabPositionY, p.lngLabPositionZ, 0, clsLevelScriptMgr.cstNPCharType.cstNone), ref dir, ref lib, h.Game.Content, h.Game.GraphicsDevice);
                    return 0;
                });
            }
            int lngAmmo = player.lngAmmo09mm;
            h.Press(Keys.Enter);
            h.Run(30);
            h.Press(Keys.Enter);
            h.Run(30);
            Assert.Equal(lngAmmo + 25, player.lngAmmo09mm);
            Assert.Equal(15, player.lngHealth);
            Assert.Single(items.lstPickItems);

            // Without a key the gate nearest the start refuses: "I need a key."
            var gate = gates.lstGates.OrderByDescending(g => g.lngLabZ).First();
            h.PlaceOnCell(gate.lngLabX, gate.lngLabZ);
            h.Hold(Keys.Up, 60);
            h.Press(Keys.Enter);
            h.Run(30);
            Assert.StartsWith("NeedAKey", p.CurrentAnimation());
            Assert.Contains(h.Get<clsTheatreMgr>("oTheatreMgr").lstEvents, e => e is clsMessageBubble b && b.oMessage.strMessage == "I need a key.");
            Assert.True(gate.blnIsAWall);

            // The key lies on the generator's key cell.
            var key = items.lstPickItems.Single(i => i.lngPickItemType == clsLevelScriptMgr.cstNPCharType.cstGateKey);
            h.Place(key.pptPickItem.vecPosition.X, key.pptPickItem.vecPosition.Z);
            h.Press(Keys.Enter);
            h.Run(30);
            Assert.Equal(1, player.lngKeyCount);
            Assert.DoesNotContain(key, items.lstPickItems);

            // With the key the gate swings open and the player walks through.
            h.PlaceOnCell(gate.lngLabX, gate.lngLabZ);
            h.Hold(Keys.Up, 60);
            h.Press(Keys.Enter);
            h.Run(30);
            Assert.False(gate.blnIsAWall);
            // The door swings a quarter round, 10 steps a frame, and then lets the player through.
            h.Run(60);
            h.Hold(Keys.Up, 40);
            Assert.Equal(gate.lngLabZ - 1, p.lngLabPositionZ);
        }

        [Fact]
        public void A12_EnemiesDigOutWalkToThePlayerAttackAndHurtAndKillsAreCounted()
        {
            using var h = AtLevel1();
            var player = Player(h);
            var p = player.pptPlayer;
            h.Press(Keys.RightShift);
            h.PlaceOnRow(32);

            // Enemies dig out of the asphalt and walk up to the player; every third (the script's
            // back-stabber rate) comes up behind.
            var seen = new Dictionary<clsNPChar, (string strFirstAnim, float dblFirstDistance, float dblFirstZ)>();
            var walked = new HashSet<clsNPChar>();
            void Watch()
            {
                foreach (var e in Enemies(h).lstNPChars)
                {
                    float dblDistance = Vector3.Distance(e.pptNPChar.vecPosition, p.vecPosition);
                    if (!seen.ContainsKey(e) && e.pptNPChar.CurrentAnimation() != "") seen[e] = (e.pptNPChar.CurrentAnimation(), dblDistance, e.pptNPChar.vecPosition.Z - p.vecPosition.Z);
                    if (seen.ContainsKey(e) && e.pptNPChar.CurrentAnimation().Contains("Walk") && dblDistance < seen[e].dblFirstDistance - 100) walked.Add(e);
                }
            }
            for (int i = 0; i < 2000 && walked.Count == 0; i++)
            {
                h.Run();
                Watch();
            }
            var enemy = walked.First();

            // Shot down, it counts as a kill and pays its points.
            int lngCash = player.lngCash;
            for (int i = 0; i < 600 && enemy.lngNPCStatus != clsAgainstTheDeadGame.cstNPCharStatus.cstDead; i++)
            {
                FaceTowards(h, Vector3.Zero, 1, true, enemy);
                Watch();
            }
            Assert.Equal(clsAgainstTheDeadGame.cstNPCharStatus.cstDead, enemy.lngNPCStatus);
            Assert.Equal(1, Kills(h));
            Assert.True(player.lngCash >= lngCash + enemy.lngKillPoints);

            // The others come on and hurt the player.
            int lngHealth = player.lngHealth;
            for (int i = 0; i < 3000 && (player.lngHealth == lngHealth || seen.Count < 4); i++)
            {
                h.Run();
                Watch();
            }
            Assert.True(player.lngHealth < lngHealth);
            Assert.All(seen.Values, s => Assert.Equal("Zombie01UnEarth", s.strFirstAnim));
            Assert.Contains(seen.Values, s => s.dblFirstZ < 0);
            Assert.Contains(seen.Values, s => s.dblFirstZ > 0);
        }

        [Fact]
        public void A12_TheScriptsBossDigsOutOnABossCellWithItsScene()
        {
            using var h = AtLevel1();
            var map = h.Get<cls3DMap>("mapWorldMap");
            // The script's third band (row 13 of the player's progress) brings boss group 0.
            h.PlaceOnRow(12);
            h.Run(3);
            Assert.Equal("cstGameTheatre", h.Phase);
            var boss = Enemies(h).lstNPChars.Single(e => e.lngNPCharType == clsLevelScriptMgr.cstNPCharType.cstZombie01C);
            Assert.Contains(map.lstSpecialCells, c => c.lngType == 3 && c.lngIndexX == boss.pptNPChar.lngLabPositionX && c.lngIndexZ == boss.pptNPChar.lngLabPositionZ);
            Assert.Equal(clsLevelScriptMgr.cstNPCharType.cstGateKey, boss.lngAfterDeathPickup);
            Assert.Equal("  1-03", WaveText(h));

            // Enter moves through the scene's lines back to play.
            var theatre = h.Get<clsTheatreMgr>("oTheatreMgr");
            var scenes = new List<int>();
            for (int i = 0; i < 2000 && h.Phase == "cstGameTheatre"; i++)
            {
                h.Run();
                if (theatre.thrInput != null && (scenes.Count == 0 || scenes[^1] != theatre.thrInput.lngNextOk))
                {
                    scenes.Add(theatre.thrInput.lngNextOk);
                    h.Press(Keys.Enter);
                }
            }
            Assert.Equal(new[] { 100052, 100053 }, scenes);
            Assert.Equal("cstGameAttackPlay", h.Phase);
        }

        [Fact]
        public void A13_AStrangledPlayerBreaksFreeWithRightControl()
        {
            using var h = AtLevel1();
            var player = Player(h);
            h.PlaceOnRow(32);
            for (int i = 0; i < 20000 && h.Phase != "cstGameHoldPlay"; i++)
            {
                h.Run();
                if (h.Menu != null) h.Choose("Continue");
            }
            Assert.Equal("cstGameHoldPlay", h.Phase);
            var holder = Enemies(h).lstNPChars.Single();
            Assert.Same(holder.pptNPChar, player.pptPlayer.pptParent);
            h.Run(10);
            Assert.StartsWith("HoldStrangle", player.pptPlayer.CurrentAnimation());

            // Each press pushes the hold back; at the end the player shoots the holder.
            for (int i = 0; i < 40 && h.Phase == "cstGameHoldPlay"; i++) h.Press(Keys.RightControl, 1);
            for (int i = 0; i < 300 && h.Phase == "cstGameHoldPlay"; i++) h.Run();
            Assert.Equal("cstGameAttackPlay", h.Phase);
            Assert.Null(player.pptPlayer.pptParent);
            Assert.True(player.lngHealth > 0);
            h.Run(5);
            Assert.Equal(1, Kills(h));
        }

        [Fact]
        public void A14_A15_A16_EscapePausesControlSettingsSetTheTurnAndQuitEndsTheLevel()
        {
            using var h = AtLevel1();
            var p = Player(h).pptPlayer;
            h.Press(Keys.Escape);
            Assert.Equal("cstPause", h.MenuPhase);
            Assert.Equal(new[] { "Continue", "Control Settings", "Quit" }, h.MenuItems);
            var vecAt = p.vecPosition;
            h.Hold(Keys.Up, 30);
            Assert.Equal(vecAt, p.vecPosition);

            // Control Settings: two steps right raise the sensitivity from 8 to 10 (16 to 20 degrees).
            h.Choose("Control Settings");
            Assert.Equal("cstTurnDegreesGamePlay", h.MenuPhase);
            h.Press(Keys.Right);
            h.Press(Keys.Right);
            h.Press(Keys.Enter);
            Assert.Equal("cstPause", h.MenuPhase);
            Assert.Equal(20, h.Get<int>("lngTurnDegrees"));
            h.Choose("Continue");
            Assert.Null(h.Get<object>("oMyCurrentWnd"));
            // The same mouse offset now turns 5 steps a frame instead of 4.
            SetMouse(h, 320);
            h.Run(10);
            SetMouse(h, 0);
            Assert.Equal(2880 - 50, p.lngHorzRotationIndex);

            // Quit asks first; No goes back to play, Yes closes the level to the main menu.
            h.Press(Keys.Escape);
            h.Choose("Quit");
            Assert.Equal("cstEndLevel", h.MenuPhase);
            Assert.Equal("No", h.MenuItems[h.Menu.lngSelectedChoice]);
            h.Choose("No");
            Assert.Null(h.Get<object>("oMyCurrentWnd"));
            Assert.Equal("cstGameAttackPlay", h.Phase);
            h.Press(Keys.Escape);
            h.Choose("Quit");
            h.Choose("Yes");
            for (int i = 0; i < 200 && h.Menu == null; i++) h.Run();
            Assert.Equal(("cstMainMenu", "cstMain"), (h.Phase, h.MenuPhase));
        }

        [Fact]
        public void A27_DeathOpensTheDeathMenuToContinueRestartOrQuit()
        {
            using var h = AtLevel1();
            var player = Player(h);
            h.PlaceOnRow(32);
            PlayUntilDeathMenu(h);
            Assert.Equal("cstGamePlayerDeath", h.Phase);
            Assert.True(player.lngHealth <= 0);
            Assert.Equal(new[] { "Continue", "Restart level", "Quit" }, h.MenuItems);

            // Continue: back on the spot with full health.
            var vecAt = player.pptPlayer.vecPosition;
            h.Choose("Continue");
            Assert.Equal("cstGameAttackPlay", h.Phase);
            Assert.Equal(player.lngHealthMax, player.lngHealth);
            Assert.Equal(vecAt, player.pptPlayer.vecPosition);

            // Restart level: the curtain closes and Level 1 is built again, the player on its born cell.
            PlayUntilDeathMenu(h);
            h.Choose("Restart level");
            for (int i = 0; i < 200 && h.Phase != "cstGameAttackPlay"; i++) h.Run();
            Assert.Equal("cstGameAttackPlay", h.Phase);
            var born = h.Get<cls3DMap>("mapWorldMap").lstSpecialCells.Single(c => c.lngType == 0);
            Assert.Equal((born.lngIndexX, born.lngIndexZ), (player.pptPlayer.lngLabPositionX, player.pptPlayer.lngLabPositionZ));
            Assert.Equal(player.lngHealthMax, player.lngHealth);
            Assert.Empty(Enemies(h).lstNPChars);

            // Quit asks first; No returns to the death menu, Yes to the main menu.
            h.PlaceOnRow(32);
            PlayUntilDeathMenu(h);
            h.Choose("Quit");
            Assert.Equal("cstEndLevel", h.MenuPhase);
            h.Choose("No");
            Assert.Equal(("cstGamePlayerDeath", "cstPlayerDeath"), (h.Phase, h.MenuPhase));
            Assert.Equal(new[] { "Continue", "Restart level", "Quit" }, h.MenuItems);
            h.Choose("Quit");
            h.Choose("Yes");
            for (int i = 0; i < 200 && h.Menu == null; i++) h.Run();
            Assert.Equal(("cstMainMenu", "cstMain"), (h.Phase, h.MenuPhase));
        }
    }
}
