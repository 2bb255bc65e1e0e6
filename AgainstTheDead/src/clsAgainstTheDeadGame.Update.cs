/*
 * Each frame, Update picks the work to run from the game phase when no menu window is open, or
 * from the menu phase when one is. It uses the pad handlers if the controlling player's pad is
 * connected and the keyboard handlers if not, then checks whether trial mode has ended.
 * UpdateOnMarks builds a level: it empties the pickups, loads the intro labyrinth or generates a
 * map from the level script, and rebuilds the logical labyrinth. It then scans the special cells,
 * places the player and the sales girl, moves live characters into the enemy cache, and sets the
 * camera, menu and song for the on-marks phase. CacheMessages copies control texts from the
 * message manager into fields, and it runs until it has succeeded once. Each stage stores its
 * exception message in strErrors instead of throwing, so later stages still run.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;


namespace AgainstTheDead
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class clsAgainstTheDeadGame : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Called when graphics resources need to be unloaded.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="tmrGameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime tmrGameTime)
        {
            // Any exception in a phase update is kept in strErrors, and the frame goes on to the
            // trial check and base.Update.
            // With no pad connected for the controlling player, the keyboard and mouse handlers
            // read the input instead of the pad handlers.
            bool blnPadConnected = GamePad.GetState(lngControllingPlayer).IsConnected;
            // An exception in any phase handler stops the remaining handlers for this frame only;
            // the next frame dispatches again from the phase fields.
            try
            {
                // A null oMyCurrentWnd selects the phase switch, which still calls UpdateMenus for
                // cstMainMenu.
                if (oMyCurrentWnd == null)
                {
                    //no menus to update, animated intro and game only
                    switch (lngGamePhase)
                    {
                        // The intro reads pad and keyboard input together, whether or not the pad
                        // is connected.
                        case cstGamePhase.cstGraphicIntro:  //simple animated intro
                            UpdateGraphicIntroGamePadInput();
                            UpdateGraphicIntroKeyboardInput();
                            UpdateCurtain(lngGamePhase);
                            break;
                        // With no window open, the main menu phase reads no input and only runs
                        // UpdateMenus.
                        case cstGamePhase.cstMainMenu:
                            UpdateMenus();
                            break;
                        // The curtain is forced down each frame, and UpdateCurtain gets
                        // lngCloseCurtainsNextPhase instead of the current phase, so the stored
                        // value decides where the game goes once the curtain has closed.
                        case cstGamePhase.cstMenuCloseCurtains:
                            lngCurtainPhase = cstCurtainPhase.cstCurtainDown;
                            UpdateCurtain(lngCloseCurtainsNextPhase);
                            break;
                        // Attack play runs input first, then the world update, then the curtain
                        // with the current phase.
                        case cstGamePhase.cstGameAttackPlay:
                            if (blnPadConnected) UpdateGameAttackGamePadInput(); else UpdateGameAttackKeyboardInput();
                            UpdateGamePlay(tmrGameTime, ref lstBackgroundItemsDay01);
                            UpdateCurtain(lngGamePhase);
                            break;
                        // Hold play differs from attack play only by its input handlers and by not
                        // updating the curtain.
                        case cstGamePhase.cstGameHoldPlay:
                            if (blnPadConnected) UpdateGameHoldGamePadInput(); else UpdateGameHoldKeyboardInput();
                            UpdateGamePlay(tmrGameTime, ref lstBackgroundItemsDay01);
                            break;
                        // The entrance scene reuses the theatre input handlers.
                        case cstGamePhase.cstGameVictorEntrance:
                            if (blnPadConnected) UpdateGameTheatreGamePadInput(); else UpdateGameTheatreKeyboardInput();

                            //final victory

                            if (6 <= lngGameLevel)
                            {
                                // For example, at level 6 the final clip runs; at level 5 the
                                // entrance scene runs instead.
                                UpdateGameFinalClip(ref lstBackgroundItemsDay01);
                            }
                            else
                            {
                                //i wish it to be equipped before entering the store

                                UpdateGameVictorEntrance(tmrGameTime, ref lstBackgroundItemsDay01);
                            }

                            break;
                        // No input handler runs while the death sequence plays.
                        case cstGamePhase.cstGamePlayerDeath:
                            UpdateGamePlayerDeath(tmrGameTime, ref lstBackgroundItemsDay01);
                            break;
                        // The labyrinth is passed by ref so UpdateOnMarks can construct it when
                        // the field is still null.
                        case cstGamePhase.cstOnMarks:
                            UpdateOnMarks(ref lbrWorldMap);
                            break;
                        case cstGamePhase.cstGameTheatre:
                            if (blnPadConnected) UpdateGameTheatreGamePadInput(); else UpdateGameTheatreKeyboardInput();
                            UpdateGameTheatre(tmrGameTime, ref lstBackgroundItemsDay01);
                            UpdateCurtain(lngGamePhase);
                            break;
                        // Unlike cstMenuCloseCurtains, the theatre keeps updating while the
                        // curtain drops, so the clips go on playing under it.
                        case cstGamePhase.cstGameTheatreCloseCurtains:
                            //update the clips
                            lngCurtainPhase = cstCurtainPhase.cstCurtainDown;
                            UpdateGameTheatre(tmrGameTime, ref lstBackgroundItemsDay01);
                            UpdateCurtain(lngCloseCurtainsNextPhase);
                            break;
                        // The target phase is fixed to the main menu, and gameplay keeps updating
                        // beneath the closing curtain.
                        case cstGamePhase.cstGameCloseCurtains:
                            lngCurtainPhase = cstCurtainPhase.cstCurtainDown;
                            UpdateCurtain(cstGamePhase.cstMainMenu);
                            UpdateGamePlay(tmrGameTime, ref lstBackgroundItemsDay01);
                            break;
                        // The clip load runs with no input or curtain update.
                        case cstGamePhase.cstLoadMovieClip:
                            LoadMovieClip();
                            break;
                        // Credits read input, advance, and pass cstMainMenu as the curtain target.
                        case cstGamePhase.cstCredits:
                            if (blnPadConnected) UpdateCreditsGamePadInput(); else UpdateCreditsKeyboardInput();
                            UpdateCredits();
                            UpdateCurtain(cstGamePhase.cstMainMenu);
                            break;
                    }
                }
                else
                {
                    //menu mode ( rather sophisticated)
                    if (lngMenuPhase == cstMenuPhase.cstSoundCtrl)
                    {
                        // Sound control has its own handlers, and only one of the three handler
                        // pairs runs per frame.
                        if (blnPadConnected) UpdateSoundCtrlGamePadInput(); else UpdateSoundCtrlKeyboardInput();
                    }
                    else
                    {
                        // Both turn-degree phases, from gameplay and from the main menu, share the
                        // same handlers.
                        if ((lngMenuPhase == cstMenuPhase.cstTurnDegreesGamePlay) ||
                            (lngMenuPhase == cstMenuPhase.cstTurnDegreesMainMenu))
                        {
                            if (blnPadConnected) UpdateTurnCtrlGamePadInput(); else UpdateTurnCtrlKeyboardInput();
                        }
                        else
                        {
                            // General menu input runs for any menu phase other than sound and turn
                            // control.
                            if (blnPadConnected) UpdateMenuGamePadInput(); else UpdateMenuKeyboardInput();

                            // The curtain is raised here only in the main menu and only while
                            // lngCurtainIndex is still below cstCurtainCounter; once the index
                            // reaches the counter, this step is skipped.
                            if (lngGamePhase == cstGamePhase.cstMainMenu)
                            {
                                if (lngCurtainIndex < cstCurtainCounter)
                                {
                                    lngCurtainPhase = cstCurtainPhase.cstCurtainUp;
                                    UpdateCurtain(lngGamePhase);
                                }
                            }
                        }                        
                    }

                    // UpdateMenus runs after whichever input handler ran, in every menu phase.
                    UpdateMenus();

                    //using menu pad input

                    //the pause mode has to affect the background animation pace as well

                    switch (lngGamePhase)
                    {
                        // With a menu open, the theatre and death scenes keep animating under it;
                        // every other phase only runs UpdateCharGraphicIntro.
                        case cstGamePhase.cstGameTheatre:   //already calls curtain
                            UpdateCurtain(lngGamePhase);    //2009-09-15                        
                            UpdateGameTheatre(tmrGameTime, ref lstBackgroundItemsDay01);
                            break;
                        case cstGamePhase.cstGamePlayerDeath:
                            UpdateGamePlayerDeath(tmrGameTime, ref lstBackgroundItemsDay01);
                            break;
                        default:
                            UpdateCharGraphicIntro();
                            break;
                    }
                }
            }
            catch (Exception exError)
            {
                // Only the message is kept, and it replaces any earlier one.
                strErrors = exError.Message;
            }

            // The trial check runs after the phase work, even in a frame whose phase update threw.
            if (blnIsTrialMode)
            {
                try
                {
                    // When Guide no longer reports trial mode, the flag is cleared, so this check
                    // stops running on later frames.
                    if (false == Guide.IsTrialMode)
                    {
                        // An open select menu is told through ClearTrial; a window of any other
                        // type is left as it is.
                        blnIsTrialMode = false;

                        if (oMyCurrentWnd != null)
                        {
                            if (oMyCurrentWnd.lngType == cstQuickWndType.cstSelectMenu)
                            {
                                clsMenu oMenu;

                                // The cast relies on lngType having been checked as cstSelectMenu
                                // just above.
                                oMenu = (clsMenu) oMyCurrentWnd;

                                oMenu.ClearTrial();
                            }
                        }
                    }
                }
                catch
                {
                }
            }

            // base.Update runs last in every frame, after both try blocks.
            base.Update(tmrGameTime);
        }

        /// <summary>
        /// The labyrinth comes in by ref: a null value is replaced by a new instance, and an
        /// existing one is rebuilt in place.
        /// </summary>
        private void UpdateOnMarks(ref clsLabyrinth lbrWorldMap)
        {
            Vector3 vecCellCentre = Vector3.Zero;
            cls3DMapSpecialCell mclBornCell = null;
            clsArmoryItem oItem;
            clsLevelIni oLevelIni;
            // MaxCoords fills these three bounds from the loaded or generated map.
            int lngMapMaxX = 0;
            int lngMapMaxY = 0;
            int lngMapMaxZ = 0;
            int lngIterator = 0;

            //when creating walls this is the texture list to use
            List<cls3DMapCell.cstWallType> lstWallTypes = null;

            // An exception anywhere in map building skips the rest of it, but player placement
            // below still runs in its own try.
            try
            {
                //this is usefull if the player died...
                for (lngIterator = pitPickItems.lstPickItems.Count - 1; lngIterator >= 0; lngIterator--)
                {
                    // The loop counts down from the last index, so if FlushItem removes entries,
                    // the lower indices still point at unflushed items.
                    pitPickItems.FlushItem(lngIterator);
                }

                // The intro branch leaves lstWallTypes null, and that null reaches the labyrinth
                // constructor or ReCreate.
                if (lngOnMarksPhase == cstOnMarksPhase.cstGameIntro)
                {
                    //load introductory labyrinth

                    mapWorldMap = Content.Load<cls3DMap>("Labyrinths\\GameIntroLabyrinth");

                    // The intro labyrinth counts as level 1. Its closing scene leaves the cleared
                    // flag unset, so the next on-marks pass builds level 1 itself.
                    lngGameLevel = 1;

                    //in case the player died before in the first game level
                    //2010-08-04
                    pyrPlayer1.lngHealth = pyrPlayer1.lngHealthMax;
                }
                else
                {
                    // Clearing the flag keeps a repeated on-marks pass from advancing twice: a
                    // cleared level 3 becomes level 4 with one more upgrade, and the next pass
                    // stays on 4.
                    if (blnLevelCleared)
                    {
                        lngGameLevel++;
                        pyrPlayer1.lngUpgrades++;
                        blnLevelCleared = false;
                    }

                    // The generator settings below are read from oLevelMgr.lvlScriptMgr after
                    // SetLevel has run for the current level.
                    SetLevel(lngGameLevel);

                    //in this mode if it was defined to play the movie
                    //at the start of the stage it fails if the boss
                    //has been executed at that time, therefore we need
                    //to catch it...

                    blnSetLevelIntroTheatre = false;
                    mapGenerator.wllAsphaltFloor = oLevelMgr.lvlScriptMgr.wllAsphaltFloor;
                    mapGenerator.lstWallTypes = oLevelMgr.lvlScriptMgr.lstWallTypes;
                    mapGenerator.lngMaxX = oLevelMgr.lvlScriptMgr.lngMaxX;
                    mapGenerator.lngMaxY = oLevelMgr.lvlScriptMgr.lngMaxY;
                    mapGenerator.lngMaxZ = oLevelMgr.lvlScriptMgr.lngMaxZ;
                    mapGenerator.lngBossGroundZ = oLevelMgr.lvlScriptMgr.lngBossGroundZ;
                    mapGenerator.lngLabSectionLength = oLevelMgr.lvlScriptMgr.lngLabSectionLength;
                    mapGenerator.lngLabIterationsXCount = oLevelMgr.lvlScriptMgr.lngLabIterationsXCount;
                    // Both special settings are reset on every pass, so a gate case or final flag
                    // from an earlier level does not carry over.
                    mapGenerator.lngSpecialGateCase = -1;
                    mapGenerator.blnIsFinalLevel = false;

                    // Level 4 gets gate case 1, level 6 is marked final, and all other levels keep
                    // the defaults.
                    if (4 == lngGameLevel)
                    {
                        mapGenerator.lngSpecialGateCase = 1;
                    }
                    else if (6 == lngGameLevel)
                    {
                        mapGenerator.blnIsFinalLevel = true;
                    }

                    // The gate manager and random manager are handed to the generator by ref.
                    mapWorldMap = mapGenerator.GenerateMap(ref gteLabGateMgr, ref rndRandomMgr);
                    // The generator's wall types go to the labyrinth, so the textures match the
                    // generated map.
                    lstWallTypes = mapGenerator.lstWallTypes;
                }

                mapWorldMap.MaxCoords(ref lngMapMaxX, ref lngMapMaxY, ref lngMapMaxZ);

                //this is the logical map... all the cells here are way bigger than in the 3D one...

                if (lbrWorldMap == null)
                {
                    // The first call constructs the labyrinth, and later calls rebuild the same
                    // instance with the same arguments.
                    lbrWorldMap = new clsLabyrinth(mapWorldMap,
                        40, lstWallTypes, ref lstShaders, Content, grpGraphics.GraphicsDevice);
                }
                else
                {
                    lbrWorldMap.ReCreate(mapWorldMap, 40, lstWallTypes, ref lstShaders, Content, grpGraphics.GraphicsDevice);
                }

                // Boss cells from the previous map are dropped before the new map's special cells
                // are scanned.
                lstBossCells.Clear();

                // If the map has several start or end cells, the last one in the list is the one
                // kept.
                for (lngIterator = 0; lngIterator < mapWorldMap.lstSpecialCells.Count; lngIterator++)
                {
                    switch (mapWorldMap.lstSpecialCells[lngIterator].lngType)
                    {
                        case cst3DMapSpcCellStart:
                            mclBornCell = mapWorldMap.lstSpecialCells[lngIterator];
                            break;
                        case cst3DMapSpcCellEnd:
                            mclEndCell = mapWorldMap.lstSpecialCells[lngIterator];
                            break;
                        case cst3DMapSpcCellGateKey:

                            // For a cell at index X 3 and Z 5, the centre is (3.5, 0, 5.5) in cell
                            // units before scaling.
                            vecCellCentre.X = 0.5f + mapWorldMap.lstSpecialCells[lngIterator].lngIndexX;
                            vecCellCentre.Y = 0;
                            vecCellCentre.Z = 0.5f + mapWorldMap.lstSpecialCells[lngIterator].lngIndexZ;

                            // Every gate-key cell gets a gate key pickup at its centre.
                            pitPickItems.AddPickItem(new clsNPCDistItem(clsLevelScriptMgr.cstNPCharType.cstGateKey,
                                cstCellDisp * vecCellCentre, mapWorldMap.lstSpecialCells[lngIterator].lngIndexX,
                                mapWorldMap.lstSpecialCells[lngIterator].lngIndexY, //2009 09-09
                                mapWorldMap.lstSpecialCells[lngIterator].lngIndexZ,
                                0, clsLevelScriptMgr.cstNPCharType.cstNone), ref dirMgrHelper, ref libAnimations,
                                Content, grpGraphics.GraphicsDevice);
                            break;
                        case cst3DMapSpcCellBossCell:
                            // Boss cells are only collected here; no pickup or character is placed
                            // for them.
                            lstBossCells.Add(mapWorldMap.lstSpecialCells[lngIterator]);
                            break;
                    }
                }

                // The credits object is dropped each time a level is set up.
                oMyCredits = null;
            }
            catch (Exception exError)
            {
                strErrors = exError.Message;
            }

            // This reset runs even when map building failed.
            blnTheatreBossHasViewer = false;

            //////////...now particular emplacements

            try
            {
                // With no player or labyrinth, nothing is placed and strErrors gets a fixed
                // message.
                if (pyrPlayer1 != null && lbrWorldMap != null)
                {
                    pyrPlayer1.pptPlayer.blnProcessGravity = true;
                    // The height scales with the puppet: a scale of 2 gives 1730.
                    pyrPlayer1.pptPlayer.dblPuppetHeight = 865.0f * pyrPlayer1.pptPlayer.dblPuppetScale;
                    // The player is born at the centre of the cst3DMapSpcCellStart cell, using the
                    // same 1300-per-cell scale, cstCellDisp, as the gate-key pickups above.
                    pyrPlayer1.pptPlayer.vecPosition = cstCellDisp * new Vector3(mclBornCell.lngIndexX + 0.5f,
                        0,
                        mclBornCell.lngIndexZ + 0.5f);
                    // Y is set after the horizontal placement, so the puppet height replaces the 0
                    // used there.
                    pyrPlayer1.pptPlayer.vecPosition.Y = pyrPlayer1.pptPlayer.dblPuppetHeight;
                    pyrPlayer1.pptPlayer.pptParent = null;
                    // The key count is reset on every level, and the weapon is switched at once
                    // with -1.
                    pyrPlayer1.lngKeyCount = 0;
                    pyrPlayer1.ChangeWeaponImmediate(-1);

                    pyrPlayer1.Stand();
                    pyrPlayer1.pptPlayer.SetNextExpression(cstFacialExpression.cstWink, 1);

                    // The world position is turned into labyrinth cell indices, which are written
                    // straight into the player puppet's fields.
                    lbrWorldMap.IdentifyCellPosition(pyrPlayer1.pptPlayer.vecPosition,
                        out pyrPlayer1.pptPlayer.lngLabPositionX,
                        out pyrPlayer1.pptPlayer.lngLabPositionY,
                        out pyrPlayer1.pptPlayer.lngLabPositionZ);

                    // The ini values apply once, since the flag is cleared below; health is
                    // restored in this branch whether or not an entry exists for the level.
                    if (blnApplyIniFile)
                    {
                        oLevelIni = oLevelIniMgr.LevelItem(lngGameLevel);

                        if (oLevelIni != null)
                        {
                            ///aDD AMMO AND STUFF WEAPKON

                            pyrPlayer1.lngAmmo09mm = oLevelIni.lngAmmo09mm;
                            pyrPlayer1.lngAmmo12ga = oLevelIni.lngAmmo12ga;

                            pyrPlayer1.lngCash = oLevelIni.lngCash;
                            pyrPlayer1.lngUpgrades = oLevelIni.lngUpgrades;

                            // An empty weapon list gets cstBeretta added to the loaded entry
                            // itself, so that entry lists at least one weapon from then on.
                            if (oLevelIni.lstWeapons.Count <= 0)
                                oLevelIni.lstWeapons.Add(cstBeretta);

                            // Every armory weapon has its owned flag set from the ini entry and
                            // its ammo refilled to the maximum, owned or not.
                            for (lngIterator = 0; lngIterator < armArmory.lstWeapons.Count; lngIterator++)
                            {
                                oItem = armArmory.lstWeapons[lngIterator];

                                if (oLevelIni.HasWeapon(oItem.strWeaponName))
                                    oItem.blnPlayerHasIt = true;
                                else
                                    oItem.blnPlayerHasIt = false;

                                oItem.wpnPlayerWeapon.lngAmmo =
                                    oItem.wpnPlayerWeapon.lngMaxAmmAmount;
                            }
                        }

                        pyrPlayer1.lngHealth = pyrPlayer1.lngHealthMax;

                        blnApplyIniFile = false;
                    }

                    // The belt is rebuilt after the ownership flags change, so it reflects the new
                    // armory state.
                    armArmory.RefreshBelt(ref pyrPlayer1, ref bltWeaponBelt);

                    // The window is closed here; the store case below opens a new menu.
                    lngCurtainPhase = cstCurtainPhase.cstCurtainUp;
                    oMyCurrentWnd = null;

                    // Characters from the three mobs go into mobEnemies' cache and their source
                    // lists are emptied, so no character from the last level stays active.
                    try
                    {
                        ///dump to reflection cache if needed...
                        if (mobEnemies.lstNPChars.Count > 0)
                        {
                            mobEnemies.lstCachedChars.AddRange(mobEnemies.lstNPChars);
                            mobEnemies.lstNPChars.Clear();
                        }

                        if (mobTeleport.lstNPChars.Count > 0)
                        {
                            mobEnemies.lstCachedChars.AddRange(mobTeleport.lstNPChars);
                            mobTeleport.lstNPChars.Clear();
                        }

                        if (mobTeleport.lstCharsToPass.Count > 0)
                        {
                            mobEnemies.lstCachedChars.AddRange(mobTeleport.lstCharsToPass);
                            mobTeleport.lstCharsToPass.Clear();
                        }

                        if (mobHoldTimeOut.lstNPChars.Count > 0)
                        {
                            mobEnemies.lstCachedChars.AddRange(mobHoldTimeOut.lstNPChars);
                            mobHoldTimeOut.lstNPChars.Clear();
                        }

                        if (mobHoldTimeOut.lstCharsToPass.Count > 0)
                        {
                            mobEnemies.lstCachedChars.AddRange(mobHoldTimeOut.lstCharsToPass);
                            mobHoldTimeOut.lstCharsToPass.Clear();
                        }
                    }
                    catch (Exception exError)
                    {
                        // If caching fails, all five source lists are still emptied, and entries
                        // not yet copied are not cached.
                        strErrors = exError.Message;
                        mobEnemies.lstNPChars.Clear();
                        mobTeleport.lstNPChars.Clear();
                        mobTeleport.lstCharsToPass.Clear();
                        mobHoldTimeOut.lstNPChars.Clear();
                        mobHoldTimeOut.lstCharsToPass.Clear();
                    }

                    // The sales girl starts at the same start-cell centre as the player, then
                    // moves by the two offsets and a further 650 on X.
                    pptSalesGirl.vecPosition = cstCellDisp * new Vector3(mclBornCell.lngIndexX + 0.5f,
                       0,
                       mclBornCell.lngIndexZ + 0.5f);

                    //if the player is not exactly in the center, s/he will see the character sprite moving

                    pptSalesGirl.vecPosition += new Vector3(cstSalesGirlOffsetX, 0.0f, cstSalesGirlOffsetZ);
                    pptSalesGirl.vecPosition.Y = pptSalesGirl.dblPuppetHeight;
                    pptSalesGirl.vecPosition.X += 650;
                    // The sales girl's visibility flag is set to true on every level, not only in
                    // the store.
                    pptSalesGirl.blnIsVisibleToPlayer = true;

                    // The sales girl's cell indices are worked out the same way as the player's.
                    lbrWorldMap.IdentifyCellPosition(pptSalesGirl.vecPosition,
                        out pptSalesGirl.lngLabPositionX,
                        out pptSalesGirl.lngLabPositionY,
                        out pptSalesGirl.lngLabPositionZ);

                    //just in case
                    if (pptChest01 != null)
                    {
                        // A failure while detaching the chest is ignored, so it cannot stop the
                        // setup that follows.
                        try
                        {
                            pptChest01.pptParent = null;
                        }
                        catch
                        {
                        }
                    }

                    // Only a positive zoom is reset to -400; zero or a negative zoom is kept.
                    if (0 < vwrViewer.vwrCameraMan.lngZoom)
                        vwrViewer.vwrCameraMan.lngZoom = -400;

                    switch (lngOnMarksPhase)
                    {
                        // The intro caps labyrinth cell updates at 300, unlike the
                        // cstMaxCellsToUpdateStd used by the other phases.
                        case cstOnMarksPhase.cstGameIntro:
                            lbrWorldMap.lngMaxCellsToUpdate = 300;
                            SetCameraInGameIntroMode();
                            TheatreGameIntro();
                            if (lngPlayingSong != cstPlayingSong.cstSongIntro)
                                BGPlaySong(cstPlayingSong.cstSongIntro);
                            break;
                        case cstOnMarksPhase.cstStore:
                            // The sales girl is lined up on the player's Z, and the player is then
                            // moved 510 along X.
                            pptSalesGirl.vecPosition.Z = pyrPlayer1.pptPlayer.vecPosition.Z;

                            pyrPlayer1.pptPlayer.vecPosition.X += 510.0f;

                            SetCameraInStoreMode(true);

                            // The menu phase must be set before LoadMenu, which opens the store
                            // window that the menu branch of Update then drives.
                            lngMenuPhase = cstMenuPhase.cstStoreMain;
                            oMyCurrentWnd = LoadMenu();

                            pyrPlayer1.pptPlayer.SetNextAnimation("StandStore01", 1);
                            pyrPlayer1.pptPlayer.lngHorzRotationIndex = -dirMgrHelper.lngQuarterRound;

                            // The theatre list is rebuilt with just the player and the sales girl.
                            lstTheatrePuppets.Clear();
                            lstTheatrePuppets.Add(pyrPlayer1.pptPlayer);
                            lstTheatrePuppets.Add(pptSalesGirl);

                            
                            lngCurtainPhase = cstCurtainPhase.cstCurtainUp;
                            // The store and default paths set the same three labyrinth fields.
                            lbrWorldMap.lngPlayerCellX = -1;
                            lbrWorldMap.blnEchoProcExpress = true;
                            lbrWorldMap.lngMaxCellsToUpdate = cstMaxCellsToUpdateStd;   //for faster loading         

                            // The store song is started only when a different song is playing, so
                            // it does not restart.
                            if (lngPlayingSong != cstPlayingSong.cstSongStore)
                            {
                                BGPlaySong(cstPlayingSong.cstSongStore);
                            }


                            break;
                        default:
                            // The default path, used for gameplay levels, turns the camera by a
                            // quarter round before switching to attack mode.
                            vwrViewer.vwrCameraMan.lngHorzDirDelta = dirMgrHelper.lngQuarterRound;
                            lbrWorldMap.lngPlayerCellX = -1;
                            lbrWorldMap.blnEchoProcExpress = true;
                            lbrWorldMap.lngMaxCellsToUpdate = cstMaxCellsToUpdateStd;   //for faster loading                

                            SetCameraInAttackMode();

                            //start random song from game on hold...

                            BGSongCutSort();
                            break;
                    }
                }
                else
                {
                    // This message replaces any error stored earlier in this pass.
                    strErrors = "There is some issue going on...";
                }
            }
            catch (Exception exError)
            {
                strErrors = exError.Message;
            }

            // The flag check sits outside both try blocks, so messages are cached even on a pass
            // where level setup failed.
            if (!blnMessagesCached)
            {
                CacheMessages();
            }
        }


        /// <summary>
        /// If any lookup throws, the flag stays false and the next on-marks pass tries again;
        /// fields assigned before the failure keep their new values.
        /// </summary>
        private void CacheMessages()
        {
            try
            {
                // The message numbers run 17 to 87.
                strControlEnemiesInSight = oMsgMgr.GetMsg(24).strMessage;
                strControlKills = oMsgMgr.GetMsg(25).strMessage;
                strControlScore = oMsgMgr.GetMsg(26).strMessage;
                strControlDrawWpn = oMsgMgr.GetMsg(27).strMessage;
                strControlDrawHolster = oMsgMgr.GetMsg(85).strMessage;
                strControlAmmo = oMsgMgr.GetMsg(36).strMessage;
                strControlKeys = oMsgMgr.GetMsg(37).strMessage;
                strControlWave = oMsgMgr.GetMsg(87).strMessage;
                strControlAccept = oMsgMgr.GetMsg(17).strMessage;
                strControlBack = oMsgMgr.GetMsg(18).strMessage;
                strControlSelect = oMsgMgr.GetMsg(19).strMessage;
                strControlTurn = oMsgMgr.GetMsg(72).strMessage;
                strControlMove = oMsgMgr.GetMsg(73).strMessage;
                strControlForward = oMsgMgr.GetMsg(74).strMessage;
                strControlBackward = oMsgMgr.GetMsg(75).strMessage;
                strControlSideStep = oMsgMgr.GetMsg(76).strMessage;
                strControlCancel = oMsgMgr.GetMsg(77).strMessage;
                strControlChangeWpn = oMsgMgr.GetMsg(78).strMessage;
                strControlAction = oMsgMgr.GetMsg(79).strMessage;
                strControlShowControls = oMsgMgr.GetMsg(80).strMessage;
                strControlSelectWpn = oMsgMgr.GetMsg(81).strMessage;
                strControlShoot = oMsgMgr.GetMsg(82).strMessage;
                strControl180Turn = oMsgMgr.GetMsg(83).strMessage;
                strControlReload = oMsgMgr.GetMsg(84).strMessage;
                strControlGameMenu = oMsgMgr.GetMsg(86).strMessage;
                // msgBack keeps the whole message object for number 18, the same number as
                // strControlBack, and msgNext keeps number 21.
                msgBack = oMsgMgr.GetMsg(18);
                msgNext = oMsgMgr.GetMsg(21);

                blnMessagesCached = true;
            }
            catch (Exception exError)
            {
                strErrors = exError.Message;
            }
        }
    }
}
