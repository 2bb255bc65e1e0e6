/*
 * Runs the per-frame updates for the scripted, non-combat phases: the victory entrance, the
 * player's death, the final clip, theatre cutscenes and the credits. It also holds the camera
 * presets and the curtain counters these phases use. Each update method first calls
 * oTheatreMgr.Update, then updates the player, the world map, the mob lists, the background and
 * the weapon belt. Any exception is stored in strErrors and the method returns false. Characters
 * are moved from mobEnemies, mobTeleport and mobHoldTimeOut into mobDeadOnes, whose FlushDeadCount
 * result feeds oLevelMgr.AccKills. The camera setters only write targets and speeds into
 * vwrViewer.vwrCameraMan, and most of them also switch lngGamePhase unless the curtains are
 * closing.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace AgainstTheDead
{
    public partial class clsAgainstTheDeadGame : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Applies a picked-up item to the player and returns true only when the item was used.
        /// Types not matched by a case, a health pack taken at full health, and a shotgun already
        /// in the armory all return false, and the caller decides what happens to the item.
        /// </summary>
        private bool ProcessItem(clsLevelScriptMgr.cstNPCharType lngItemType)
        {
            bool blnProcessed = false;

            switch (lngItemType)
            {
                case clsLevelScriptMgr.cstNPCharType.cstGateKey:
                    pyrPlayer1.lngKeyCount++;
                    blnProcessed = true;
                    // The key is counted before the sound plays, so a failure in Play cannot undo
                    // the pickup.
                    try
                    {
                        sndPickKeys.Play(0.4f, 0.5f, 0.0f);
                    }
                    catch { }  //---bury this error. good enough
                    break;
                case clsLevelScriptMgr.cstNPCharType.cstBulletCase09mm:
                    // Ammo has no upper limit here, unlike health below.
                    pyrPlayer1.lngAmmo09mm += cstCase09mmBullets;
                    blnProcessed = true;
                    break;
                case clsLevelScriptMgr.cstNPCharType.cstBulletCase12ga:
                    pyrPlayer1.lngAmmo12ga += cstCase12gaShells;
                    blnProcessed = true;
                    break;
                case clsLevelScriptMgr.cstNPCharType.cstHealthPack01:
                    // Health is added only when below the maximum and is then clamped. For
                    // example, if the pack were worth 25, health 90 of 100 becomes 115 and is cut
                    // back to 100.
                    if (pyrPlayer1.lngHealth < pyrPlayer1.lngHealthMax)
                    {
                        pyrPlayer1.lngHealth += cstHealthPack01Health; //---regular health kit.
                        if (pyrPlayer1.lngHealthMax < pyrPlayer1.lngHealth)
                        {
                            pyrPlayer1.lngHealth = pyrPlayer1.lngHealthMax;
                        }
                        blnProcessed = true;
                    }
                    break;
                case clsLevelScriptMgr.cstNPCharType.cstRemingtonShotgun:
                    // Owning a shotgun already blocks a second pickup, and the result then comes
                    // from GiveWeaponToPlayer.
                    if (!armArmory.HasItem(lngItemType))
                    {
                        blnProcessed = armArmory.GiveWeaponToPlayer(cstWeapon.cstShotGun, lngItemType);
                    }
                    break;
            }
            return blnProcessed;
        }						   

        /// <summary>
        /// Walks the player sideways toward the centre of its cell, plays the entrance theatre
        /// once, and drains the enemy lists into mobDeadOnes at one character per list per frame.
        /// Returns false if any step throws.
        /// </summary>
        private bool UpdateGameVictorEntrance(GameTime tmrGameTime, ref List<clsBackGndItem> lstBackgroundItems)
        {
            bool blnSucessfulUpdate = false;
            clsNPChar npcKilled = null;
            clsTheatreInput tmoInput = null;
            clsLevelIni itmIni = null;

            try
            {
                oTheatreMgr.Update(ref lstTheatrePuppets, ref vwrViewer, ref rndRandomMgr);

                pyrPlayer1.pptPlayer.dblMoveSide = 0.0f;
                // The player moves 2 units per frame along X until it passes the cell centre,
                // lngLabPositionX * cstCellDisp + cstCellDispHalf. After that the position is no
                // longer changed here.
                if (pyrPlayer1.pptPlayer.vecPosition.X < pyrPlayer1.pptPlayer.lngLabPositionX * cstCellDisp + cstCellDispHalf)
                {
                    pyrPlayer1.pptPlayer.vecPosition.X += 2.0f;
                }
                pyrPlayer1.VictorEntrance(ref dirMgrHelper);
                pyrPlayer1.Update(ref libAnimations, ref vwrViewer, ref lbrWorldMap, ref dirMgrHelper, cstPuppetViewerUpdateMode.cstBasic, ref rndRandomMgr);

                // Runs once. Setting lngVictorEntrStage to 1 stops it from repeating, and it waits
                // until the player has flagged the entrance animation.
                if (lngVictorEntrStage == 0 && pyrPlayer1.blnSetVictorEntranceAnim)
                {

                    TheatreVictorEntrance();
                    lngVictorEntrStage = 1;
                    lngSelectedStoreIntro = 0;

                    // This inner try keeps an error in the level data from aborting the rest of
                    // the frame. The message still lands in strErrors.
                    try
                    {
                        // Carries cash, ammo and upgrades into the next level's settings, with one
                        // extra upgrade. The weapons list is rebuilt from only the armory weapons
                        // the player owns, so stale names from an earlier write do not remain.
                        itmIni = oLevelIniMgr.LevelItem(lngGameLevel + 1);
                        if (itmIni != null)
                        {
                            itmIni.lngCash = pyrPlayer1.lngCash;
                            itmIni.lngAmmo09mm = pyrPlayer1.lngAmmo09mm;
                            itmIni.lngAmmo12ga = pyrPlayer1.lngAmmo12ga;
                            itmIni.lngUpgrades = pyrPlayer1.lngUpgrades + 1;
                            itmIni.lstWeapons.Clear();
                            foreach (clsArmoryItem itmArm in armArmory.lstWeapons)
                            {
                                if (itmArm.blnPlayerHasIt)
                                {
                                    itmIni.lstWeapons.Add(itmArm.strWeaponName);
                                }
                            }  
                        }
                    }
                    catch (Exception objException)
                    {
                        strErrors = objException.Message;
                    }
                }

                lbrWorldMap.Update(ref pyrPlayer1.pptPlayer, ref vwrViewer, ref gteLabGateMgr, lngCurtainIndex, 0.0f);

                // Only the first enemy is removed each frame. A mob of n enemies takes n frames to
                // clear, each one dug out and set neutral before it joins the dead list.
                if (0 < mobEnemies.lstNPChars.Count)
                {
                    npcKilled = mobEnemies.lstNPChars[0];
                    mobEnemies.lstNPChars.RemoveAt(0);
                    npcKilled.Dig();
                    npcKilled.lngNPCStatus = cstNPCharStatus.cstNeutral;
                    mobDeadOnes.lstNPChars.Add(npcKilled);
                }

                // Teleporting and held characters are also moved one per frame, but without Dig.
                // Their pass lists are moved across in one step and then cleared, so nothing is
                // added twice.
                if (0 < mobTeleport.lstNPChars.Count)
                {
                    npcKilled = mobTeleport.lstNPChars[0];
                    mobTeleport.lstNPChars.RemoveAt(0);
                    npcKilled.lngNPCStatus = cstNPCharStatus.cstNeutral;
                    mobDeadOnes.lstNPChars.Add(npcKilled);
                }

                if (0 < mobTeleport.lstCharsToPass.Count)
                {
                    mobDeadOnes.lstCharsToPass.AddRange(mobTeleport.lstCharsToPass);
                    mobTeleport.lstCharsToPass.Clear();
                }

                if (0 < mobHoldTimeOut.lstNPChars.Count)
                {
                    npcKilled = mobHoldTimeOut.lstNPChars[0];
                    mobHoldTimeOut.lstNPChars.RemoveAt(0);
                    npcKilled.lngNPCStatus = cstNPCharStatus.cstNeutral;
                    mobDeadOnes.lstNPChars.Add(npcKilled);
                }

                if (0 < mobHoldTimeOut.lstCharsToPass.Count)
                {
                    mobDeadOnes.lstCharsToPass.AddRange(mobHoldTimeOut.lstCharsToPass);
                    mobHoldTimeOut.lstCharsToPass.Clear();
                }

                // Kills made while the cutscene clears the mob still count toward the level total.
                oLevelMgr.AccKills(mobDeadOnes.FlushDeadCount(ref pitPickItems, ref dirMgrHelper, ref libAnimations, this.Content, grpGraphics.GraphicsDevice));
                mobDeadOnes.UpdateDeadChars(ref libAnimations, ref vwrViewer, ref lbrWorldMap, ref dirMgrHelper, ref rndRandomMgr);

                pptSalesGirl.UpdateMtxHorzRotation(ref dirMgrHelper);
                pptSalesGirl.StaticUpdatePuppet(ref libAnimations, ref vwrViewer, ref dirMgrHelper, ref rndRandomMgr);

                UpdateBackgrownd(ref lstBackgroundItems);
                // Clears the map flag on every frame of this phase.
                blnCtrDrawMap = false;

                // An automatic input is taken off oTheatreMgr before TheatreSubPlay runs, so any
                // input the next sub-play sets is not wiped afterward. A manual input only
                // advances the button counter.
                if (oTheatreMgr.thrInput != null)
                {
                    if (oTheatreMgr.thrInput.lngAutomatic == 1)
                    {
                        tmoInput = oTheatreMgr.thrInput;

                        oTheatreMgr.thrInput = null;

                        TheatreSubPlay(tmoInput.lngNextOk, true);
                    }
                    else
                    {
                        // The counter runs from -cstShowInputBtnTimer up to cstShowInputBtnTimer
                        // and then wraps. With a timer of T it passes through the 2T+1 values
                        // -T..T, so reaching T+1 resets it to -T.
                        lngShowInputBtn++;
                        if (cstShowInputBtnTimer < lngShowInputBtn)
                            lngShowInputBtn = -cstShowInputBtnTimer;
                    }
                }
                bltWeaponBelt.Update(ref libAnimations, ref dirMgrHelper);

                blnSucessfulUpdate = true;
            }
            catch (Exception objException)
            {
                strErrors = objException.Message;
            }
            return blnSucessfulUpdate;
        }

        /// <summary>
        /// Handles the death sequence. The first pass sets the death camera; later passes rotate it
        /// and open the death menu once the player's animation ends. Enemies keep surfacing into
        /// the hold list meanwhile.
        /// </summary>
        private bool UpdateGamePlayerDeath(GameTime tmrGameTime, ref List<clsBackGndItem> lstBackgroundItems)
        {
            bool blnSucessfulUpdate = false;
            clsNPChar npcKilled = null;

            try
            {
                oTheatreMgr.Update(ref lstTheatrePuppets, ref vwrViewer, ref rndRandomMgr);

                if (blnPlayerDeath1stPass)
                {
                    pyrPlayer1.pptPlayer.pptParent = null;  //---SetCameraInPlayerDeathMode needs this to be null
                    SetCameraInPlayerDeathMode();
                    blnPlayerDeath1stPass = false;
                }
                else
                {
                    // The oMyCurrentWnd null check means LoadMenu is called only once, even though
                    // the animation stays inactive on later frames.
                    UpdateViewerPlayerDeath();

                    if (oMyCurrentWnd == null)
                    {
                        if (!pyrPlayer1.pptPlayer.blnAnimationActive)
                        {
                            lngMenuPhase = cstMenuPhase.cstPlayerDeath;
                            oMyCurrentWnd = LoadMenu();
                        }
                    }
                }

                pyrPlayer1.pptPlayer.dblMoveSide = 0.0f;
                pyrPlayer1.Update(ref libAnimations, ref vwrViewer, ref lbrWorldMap, ref dirMgrHelper, cstPuppetViewerUpdateMode.cstBasic, ref rndRandomMgr);

                // The stage only moves from 0 to 1 here, when the death animation has finished.
                if (lngPlayerDeathStage == 0 && !pyrPlayer1.pptPlayer.blnAnimationActive)
                {
                    lngPlayerDeathStage = 1;
                }

                lbrWorldMap.Update(ref pyrPlayer1.pptPlayer, ref vwrViewer, ref gteLabGateMgr, lngCurtainIndex, 0.0f);

                //--Coffins appear until player is dead and dead is finished
                if (0 < mobEnemies.lstNPChars.Count)
                {
                    // Unlike the victory path, enemies here go into mobHoldTimeOut and keep their
                    // status. Teleport updates, with a rate of -1, run only on frames when no
                    // enemy is left to move.
                    npcKilled = mobEnemies.lstNPChars[0];
                    mobEnemies.lstNPChars.RemoveAt(0);
                    npcKilled.Dig();
                    mobHoldTimeOut.lstNPChars.Add(npcKilled);
                }
                else mobTeleport.UpdateTeleport(-1, ref mobEnemies, ref libAnimations, ref vwrViewer, ref lbrWorldMap, ref dirMgrHelper, ref rndRandomMgr);

                oLevelMgr.AccKills(mobDeadOnes.FlushDeadCount(ref pitPickItems, ref dirMgrHelper, ref libAnimations, this.Content, grpGraphics.GraphicsDevice));

                mobDeadOnes.UpdateDeadChars(ref libAnimations, ref vwrViewer, ref lbrWorldMap, ref dirMgrHelper, ref rndRandomMgr);
                mobHoldTimeOut.UpdateHoldTimeOut(ref libAnimations, ref vwrViewer, ref lbrWorldMap, ref dirMgrHelper, ref rndRandomMgr);

                // Of the phases in this document, only the death phase updates the enemy hit
                // manager.
                htpEnemyHitMgr.Update();

                UpdateBackgrownd(ref lstBackgroundItems);

                if (oTheatreMgr.thrInput != null)
                {
                    lngShowInputBtn++;
                    if (cstShowInputBtnTimer < lngShowInputBtn)
                        lngShowInputBtn = -cstShowInputBtnTimer;
                }

                bltWeaponBelt.Update(ref libAnimations, ref dirMgrHelper);

                blnSucessfulUpdate = true;
            }
            catch (Exception objException)
            {
                strErrors = objException.Message;
            }
            return blnSucessfulUpdate;
        }

        /// <summary>
        /// Turns the camera by 2 direction units per frame. Once the target passes lngHalfRound,
        /// both the target and the current delta drop by a full round. Because both change by the
        /// same amount, their gap stays the same while the value stays near the half-round limit.
        /// For example, with a half round of 100 and a full round of 200, a target of 101 becomes
        /// -99.
        /// </summary>
        private void UpdateViewerPlayerDeath()
        {
            try  //--only rotates the camera
            {
                vwrViewer.vwrCameraMan.lngHorzDirDeltaTarget += 2;
                if (dirMgrHelper.lngHalfRound < vwrViewer.vwrCameraMan.lngHorzDirDeltaTarget)
                {
                    vwrViewer.vwrCameraMan.lngHorzDirDeltaTarget -= dirMgrHelper.lngFullRound;
                    vwrViewer.vwrCameraMan.lngHorzDirDelta -= dirMgrHelper.lngFullRound;
                }
            }
            catch { }
        }

        /// <summary>
        /// Plays the final clip. On the first frame, while lngVictorEntrStage is 0, it clears every
        /// enemy at once, spawns the boss and starts the clip. Later frames only update the enemies
        /// in theatre mode and drain the teleport and hold lists.
        /// </summary>
        private bool UpdateGameFinalClip(ref List<clsBackGndItem> lstBackgroundItems)
        {
            bool blnSucessfulUpdate = false;
            bool blnEnemyAdded = false;
            clsNPChar npcKilled = null;
            clsTheatreInput tmoInput = null;
            clsNPCDistItem ndiBoss;
            clsPuppet pptBoss;
            Vector3 vecRelBossPosition = Vector3.Zero;
            int lngBossLabPositionX;
            int lngBossLabPositionY;
            int lngBossLabPositionZ;

            int lngNPCIndex;

            try
            {
                oTheatreMgr.Update(ref lstTheatrePuppets, ref vwrViewer, ref rndRandomMgr);

                pyrPlayer1.pptPlayer.dblMoveSide = 0.0f;
                // The player is forced to stand with no sideways movement for the whole clip.
                pyrPlayer1.Stand();
                pyrPlayer1.Update(ref libAnimations, ref vwrViewer, ref lbrWorldMap, ref dirMgrHelper, cstPuppetViewerUpdateMode.cstBasic, ref rndRandomMgr);
                lbrWorldMap.Update(ref pyrPlayer1.pptPlayer, ref vwrViewer, ref gteLabGateMgr, lngCurtainIndex, 0.0f);

                if (lngVictorEntrStage == 0)
                {
                    // The loop walks backward so that RemoveAt never shifts an element that has
                    // not been visited yet. The whole mob is cleared in one frame.
                    for (lngNPCIndex = mobEnemies.lstNPChars.Count - 1; 0 <= lngNPCIndex; lngNPCIndex--)
                    {
                        npcKilled = mobEnemies.lstNPChars[lngNPCIndex];
                        mobEnemies.lstNPChars.RemoveAt(lngNPCIndex);
                        npcKilled.Dig();
                        npcKilled.lngNPCStatus = cstNPCharStatus.cstNeutral;
                        mobDeadOnes.lstNPChars.Add(npcKilled);
                    }
                }
                else
                {
                    mobEnemies.UpdateTheatre(ref libAnimations, ref vwrViewer, ref lbrWorldMap, ref dirMgrHelper, cstPuppetViewerUpdateMode.cstNoUpdate, ref rndRandomMgr);
                }

                if (0 < mobTeleport.lstNPChars.Count)
                {
                    npcKilled = mobTeleport.lstNPChars[0];
                    mobTeleport.lstNPChars.RemoveAt(0);
                    npcKilled.lngNPCStatus = cstNPCharStatus.cstNeutral;
                    mobDeadOnes.lstNPChars.Add(npcKilled);
                }

                if (0 < mobTeleport.lstCharsToPass.Count)
                {
                    mobDeadOnes.lstCharsToPass.AddRange(mobTeleport.lstCharsToPass);
                    mobTeleport.lstCharsToPass.Clear();
                }

                if (0 < mobHoldTimeOut.lstNPChars.Count)
                {
                    npcKilled = mobHoldTimeOut.lstNPChars[0];
                    mobHoldTimeOut.lstNPChars.RemoveAt(0);
                    npcKilled.lngNPCStatus = cstNPCharStatus.cstNeutral;
                    mobDeadOnes.lstNPChars.Add(npcKilled);
                }

                if (0 < mobHoldTimeOut.lstCharsToPass.Count)
                {
                    mobDeadOnes.lstCharsToPass.AddRange(mobHoldTimeOut.lstCharsToPass);
                    mobHoldTimeOut.lstCharsToPass.Clear();
                }

                oLevelMgr.AccKills(mobDeadOnes.FlushDeadCount(ref pitPickItems, ref dirMgrHelper, ref libAnimations, this.Content, grpGraphics.GraphicsDevice));

                mobDeadOnes.UpdateDeadChars(ref libAnimations, ref vwrViewer, ref lbrWorldMap, ref dirMgrHelper, ref rndRandomMgr);
                UpdateBackgrownd(ref lstBackgroundItems);
                blnCtrDrawMap = false;

                if (oTheatreMgr.thrInput != null)
                {
                    if (oTheatreMgr.thrInput.lngAutomatic == 1)
                    {
                        tmoInput = oTheatreMgr.thrInput;

                        oTheatreMgr.thrInput = null;

                        TheatreSubPlay(tmoInput.lngNextOk, true);
                    }
                    else
                    {
                        lngShowInputBtn++;
                        if (cstShowInputBtnTimer < lngShowInputBtn)
                            lngShowInputBtn = -cstShowInputBtnTimer;
                    }
                }
                bltWeaponBelt.Update(ref libAnimations, ref dirMgrHelper);

                // The boss is added after the loop above has emptied mobEnemies on the same frame.
                // lstTheatreBosses is cleared first so that only this boss is in it.
                if (lngVictorEntrStage == 0)
                {
                    lstTheatreBosses.Clear();

                    // The boss spawns 975 units back along Z and 2 along X from the player, turned
                    // a half round.
                    vecRelBossPosition = pyrPlayer1.pptPlayer.vecPosition - new Vector3(2, 0, 975);
                    // The boss's cell indices come from its world position, so the spawn item
                    // matches the map cell it stands in.
                    lbrWorldMap.IdentifyCellPosition(vecRelBossPosition, out lngBossLabPositionX, out lngBossLabPositionY, out lngBossLabPositionZ);

                    ndiBoss = new clsNPCDistItem(clsLevelScriptMgr.cstNPCharType.cstThalia, vecRelBossPosition,
                                                lngBossLabPositionX, lngBossLabPositionY, lngBossLabPositionZ, dirMgrHelper.lngHalfRound,
                                                clsLevelScriptMgr.cstNPCharType.cstNone);

                    // The boss is taken as the last list entry, and only when AddNPChar reported
                    // success. A failed add leaves lstTheatreBosses empty while the clip still
                    // starts.
                    blnEnemyAdded = mobEnemies.AddNPChar(ndiBoss, ref dirMgrHelper, ref libAnimations, this.Content, grpGraphics.GraphicsDevice);

                    if (0 < mobEnemies.lstNPChars.Count && blnEnemyAdded)
                    {
                        pptBoss = mobEnemies.lstNPChars[mobEnemies.lstNPChars.Count - 1].pptNPChar;
                        pptBoss.SetNextAnimation("StandAngry03", 1);
                        pptBoss.blnIsVisibleToPlayer = true;
                        lstTheatreBosses.Add(pptBoss);
                    }

                    // Setting the stage to 1 after the clip starts keeps later frames from
                    // clearing enemies or spawning another boss.
                    TheatreFinalClip();
                    lngVictorEntrStage = 1;
                }

                blnSucessfulUpdate = true;
            }
            catch (Exception objException)
            {
                strErrors = objException.Message;
            }
            return blnSucessfulUpdate;
        }

        /// <summary>
        /// Shifts every background item by an offset built from the angle between the player's
        /// heading and the camera's delta. The boss's heading is used instead while the boss holds
        /// the viewer.
        /// </summary>
        private void UpdateBackgrownd(ref List<clsBackGndItem> lstBackgroundItems)
        {
            Vector3 vecSkyAdjustment = Vector3.Zero;
            int lngPlayerViewerDeltaDir;
            int iBgItm;

            try
            {
                lngPlayerViewerDeltaDir = pyrPlayer1.pptPlayer.lngHorzRotationIndex -
                                            vwrViewer.vwrCameraMan.lngHorzDirDelta;

                if (blnTheatreBossHasViewer) //--if the viewer is in boss mode, than use the boss direction and not the player's
                {
                    // The boss index is checked against the list bounds. If reading the boss still
                    // fails, the inner catch keeps the player's direction.
                    if (0 <= mobEnemies.lngBossIndex && mobEnemies.lngBossIndex < mobEnemies.lstNPChars.Count)
                    {
                        try
                        {
                            lngPlayerViewerDeltaDir = mobEnemies.lstNPChars[mobEnemies.lngBossIndex].pptNPChar.lngHorzRotationIndex -
                                                        vwrViewer.vwrCameraMan.lngHorzDirDelta;
                        }
                        catch { }
                    }
                }

                // Brings the difference to the range above -lngHalfRound and up to lngHalfRound.
                // Each check adds or removes at most one full round.
                if (dirMgrHelper.lngHalfRound < lngPlayerViewerDeltaDir)
                    lngPlayerViewerDeltaDir -= dirMgrHelper.lngFullRound;

                if (!(lngPlayerViewerDeltaDir > -dirMgrHelper.lngHalfRound))
                    lngPlayerViewerDeltaDir += dirMgrHelper.lngFullRound;

                // X moves 4 units per direction step. Z changes only when the difference is past a
                // quarter round, measured from the half round. For example, with a half round of
                // 100 and a quarter of 50, a difference of 60 gives X=240 and Z=(60-100)*4=-160. A
                // difference of 30 leaves Z at 0.
                vecSkyAdjustment.X = lngPlayerViewerDeltaDir * 4;

                if (dirMgrHelper.lngQuarterRound < lngPlayerViewerDeltaDir)
                {
                    vecSkyAdjustment.Z = (lngPlayerViewerDeltaDir - dirMgrHelper.lngHalfRound) * 4;
                }
                else if (lngPlayerViewerDeltaDir < -dirMgrHelper.lngQuarterRound)
                {
                    vecSkyAdjustment.Z = (lngPlayerViewerDeltaDir + dirMgrHelper.lngHalfRound) * 4;
                }

                // Every item gets the same adjustment vector.
                for (iBgItm = 0; iBgItm < lstBackgroundItems.Count; iBgItm++)
                {
                    lstBackgroundItems[iBgItm].Update(vecSkyAdjustment);
                }
            }
            catch (Exception objException)
            {
                strErrors = objException.Message;
            }
        }

        /// <summary>
        /// Runs one frame of a theatre cutscene. It updates the player, streams map rows, updates
        /// all mobs and the theatre puppets, processes hits and credits, and then handles the
        /// theatre's pending input or menu.
        /// </summary>
        private bool UpdateGameTheatre(GameTime tmrGameTime, ref List<clsBackGndItem> lstBackgroundItems)
        {
            bool blnSucessfulUpdate = false;
            bool blnRebuild = true;
            int iImpactPoint;
            int iPuppet;

            clsTheatreInput tmoInput = null;
            clsPuppet pptPuppet;
            cstPuppetViewerUpdateMode puvPlayerMode = cstPuppetViewerUpdateMode.cstBasic;
            cstPuppetViewerUpdateMode puvEnemyMode = cstPuppetViewerUpdateMode.cstNoUpdate;

            try
            {
                oTheatreMgr.Update(ref lstTheatrePuppets, ref vwrViewer, ref rndRandomMgr);

                // When the boss holds the viewer, the player and enemy update modes swap. The
                // enemies get cstBasic and the player gets cstNoUpdate.
                if (blnTheatreBossHasViewer)
                {
                    puvPlayerMode = cstPuppetViewerUpdateMode.cstNoUpdate;
                    puvEnemyMode = cstPuppetViewerUpdateMode.cstBasic;
                }

                pyrPlayer1.pptPlayer.dblMoveSide = 0.0f;
                pyrPlayer1.Update(ref libAnimations, ref vwrViewer, ref lbrWorldMap, ref dirMgrHelper, puvPlayerMode, ref rndRandomMgr);
                ProcessPlayerImpactPoints(pyrPlayer1.pptPlayer.lstImpactPoints);
                ProcessPlayerImpactPoints(pyrPlayer1.pptPlayer.pptComplement.lstImpactPoints);

                // Streams map rows until the player's Z, measured from lngMapOffsetZ, lies between
                // 19 and 21. A value of 18 or less steps back a row, and a value above 21 (18 <
                // value-3) steps forward. The loop repeats while the map call returns true, so
                // several rows can be rebuilt in one frame.
                while (blnRebuild)
                {
                    if (pyrPlayer1.pptPlayer.lngLabPositionZ - lbrWorldMap.lngMapOffsetZ <= 18)
                    {
                        blnRebuild = lbrWorldMap.GoBackOneRow(ref mapWorldMap, ref lstShaders, this.Content, grpGraphics.GraphicsDevice);
                    }
                    else if (18 < pyrPlayer1.pptPlayer.lngLabPositionZ - lbrWorldMap.lngMapOffsetZ - 3)
                    {
                        blnRebuild = lbrWorldMap.GoForthOneRow(ref mapWorldMap, ref lstShaders, this.Content, grpGraphics.GraphicsDevice);
                    }
                    else blnRebuild = false;
                }

                // While the boss holds the viewer, the map is centred on the second theatre
                // puppet. This needs at least two puppets, and otherwise the player is used.
                if (blnTheatreBossHasViewer && 1 < lstTheatrePuppets.Count)
                {
                    pptPuppet = lstTheatrePuppets[1];
                    lbrWorldMap.Update(ref pptPuppet, ref vwrViewer, ref gteLabGateMgr, lngCurtainIndex, 0.0f);
                }
                else
                {
                    lbrWorldMap.Update(ref pyrPlayer1.pptPlayer, ref vwrViewer, ref gteLabGateMgr, lngCurtainIndex, 0.0f);
                }
                mobEnemies.UpdateTheatre(ref libAnimations, ref vwrViewer, ref lbrWorldMap, ref dirMgrHelper, puvEnemyMode, ref rndRandomMgr);
                mobDeadOnes.UpdateDeadChars(ref libAnimations, ref vwrViewer, ref lbrWorldMap, ref dirMgrHelper, ref rndRandomMgr);
                mobTeleport.UpdateTeleport(oLevelMgr.ctlMobLevel.lngBackStabberRate, ref mobEnemies, ref libAnimations, ref vwrViewer, ref lbrWorldMap, ref dirMgrHelper, ref rndRandomMgr);
                mobHoldTimeOut.UpdateHoldTimeOut(ref libAnimations, ref vwrViewer, ref lbrWorldMap, ref dirMgrHelper, ref rndRandomMgr);

                bltWeaponBelt.Update(ref libAnimations, ref dirMgrHelper);

                // Only puppets that are both visible and flagged for theatre updates are animated
                // here. Their impact points go through the player-hit handler.
                for (iPuppet = 0; iPuppet < lstTheatrePuppets.Count; iPuppet++)
                {
                    pptPuppet = lstTheatrePuppets[iPuppet];

                    if (pptPuppet.blnIsVisibleToPlayer && pptPuppet.blnTheatreUpdate)
                    {
                        pptPuppet.UpdateMtxHorzRotation(ref dirMgrHelper);
                        pptPuppet.StaticUpdatePuppet(ref libAnimations, ref vwrViewer, ref dirMgrHelper, ref rndRandomMgr);
                        if (0 < pptPuppet.lstImpactPoints.Count)
                        {
                            ProcessPlayerImpactPoints(pptPuppet.lstImpactPoints);
                        }
                    }
                }

                for (iImpactPoint = 0; iImpactPoint < mobEnemies.lstImpactPoints.Count; iImpactPoint++)
                {
                    ProcessEnemyImpactPoint(mobEnemies.lstImpactPoints[iImpactPoint]);
                }
                UpdateBackgrownd(ref lstBackgroundItems);

                // The credits' return value is ignored here. Only UpdateCredits acts on the end of
                // the credits.
                if (oMyCredits != null)
                {
                    oMyCredits.Update();
                }

                if (oTheatreMgr.thrInput != null)
                {
                    if (oTheatreMgr.thrInput.lngAutomatic == 1)
                    {
                        tmoInput = oTheatreMgr.thrInput;

                        oTheatreMgr.thrInput = null;

                        TheatreSubPlay(tmoInput.lngNextOk, true);
                    }
                    else
                    {
                        lngShowInputBtn++;
                        if (cstShowInputBtnTimer < lngShowInputBtn)
                            lngShowInputBtn = -cstShowInputBtnTimer;
                    }
                }
                else if (oTheatreMgr.thrMenu != null)
                {
                    oMyCurrentWnd = LoadTheatreMenu(oTheatreMgr.thrMenu);
                    oTheatreMgr.thrMenu = null;
                }

                blnSucessfulUpdate = true;
            }
            catch (Exception objException)
            {
                strErrors = objException.Message;
            }
            return blnSucessfulUpdate;
        }

        /// <summary>
        /// Sets up the hold: when there is an enemy, the camera softly follows both the player and
        /// that enemy. With a null enemy the camera is left unchanged, but the hold counters and
        /// the phase are still set.
        /// </summary>
        private void SetCameraInHoldMode(clsNPChar npcEnemy, int lngHoldCount, int lngHoldGrabPower)
        {
            if (npcEnemy != null)
            {
                vwrViewer.vwrCameraMan.lngFollowItems = clsViewerCameraMan.cstFollowItems.cstFollowTwoItems;
                vwrViewer.vwrCameraMan.lngFollowMode = clsViewerCameraMan.cstFollowMode.cstSoftFollow;
                vwrViewer.vwrCameraMan.lngZoomTarget = cstCameraHoldZoom;
                vwrViewer.vwrCameraMan.lngHeightTarget = cstCameraHoldHeight;
                vwrViewer.vwrCameraMan.lngRightSideTarget = 0;
                vwrViewer.vwrCameraMan.vecSecondItemPos = npcEnemy.pptNPChar.vecPosition;
                vwrViewer.vwrCameraMan.lngHorzDirDeltaSpeed = 5;
            }

            pyrPlayer1.lngHoldCounter = lngHoldCount;
            pyrPlayer1.lngHoldGrabPower = lngHoldGrabPower;
            // The release button counter starts at its negative limit.
            lngShowHoldReleaseBtn = -cstHoldReleaseBtnTimer;

            // A pending curtain close is never overridden, so the phase it will switch to is kept.
            if (lngGamePhase != cstGamePhase.cstGameCloseCurtains)
                lngGamePhase = cstGamePhase.cstGameHoldPlay;

            lngUpdateControlGrphs = 0;
        }

        /// <summary>
        /// Puts the camera behind the player for aiming. It snaps the viewer to the player, locks
        /// the follow, sets the aim targets and their speeds, turns the rotation target to 0 and
        /// shows the map, score and next-weapon widgets.
        /// </summary>
        private void SetCameraInAttackMode()
        {
            vwrViewer.vecViewerPosition = pyrPlayer1.pptPlayer.vecPosition - new Vector3(0, 0, 0);
            vwrViewer.vwrCameraMan.lngFollowItems = clsViewerCameraMan.cstFollowItems.cstFollowSingeItem;
            vwrViewer.vwrCameraMan.lngFollowMode = clsViewerCameraMan.cstFollowMode.cstLockFollow;
            vwrViewer.vwrCameraMan.lngZoomTarget = cstCameraAimZoom;
            vwrViewer.vwrCameraMan.lngZoomSpeed = cstCameraAimZoomSpeed;
            vwrViewer.vwrCameraMan.lngHeightTarget = cstCameraAimHeight;
            vwrViewer.vwrCameraMan.lngHeightSpeed = cstCameraAimHeightSpeed;
            vwrViewer.vwrCameraMan.lngRightSideTarget = cstCameraAimRight;
            vwrViewer.vwrCameraMan.lngRightSideSpeed = cstCameraAimRightSpeed;
            vwrViewer.vwrCameraMan.lngHorzDirDeltaTarget = 0;
            vwrViewer.vwrCameraMan.lngHorzDirDeltaSpeed = 10;
            if (lngGamePhase != cstGamePhase.cstGameCloseCurtains)
                lngGamePhase = cstGamePhase.cstGameAttackPlay;

            blnCtrDrawNextWeapon = true;
            blnCtrDrawScore = true;
            blnCtrDrawMap = true;
            lngUpdateControlGrphs = 0;
        }

        /// <summary>
        /// Sets both the targets and the current zoom, height, side and turn values, so the intro
        /// camera always starts from this fixed pose rather than where the last mode left it.
        /// Unlike the other setters, it switches to the theatre phase even during a curtain close,
        /// and it hides the widgets.
        /// </summary>
        private void SetCameraInGameIntroMode()
        {
            vwrViewer.vecViewerPosition = pyrPlayer1.pptPlayer.vecPosition - new Vector3(0, 0, 0);
            vwrViewer.vwrCameraMan.lngFollowItems = clsViewerCameraMan.cstFollowItems.cstFollowSingeItem;
            vwrViewer.vwrCameraMan.lngFollowMode = clsViewerCameraMan.cstFollowMode.cstLockFollow;
            vwrViewer.vwrCameraMan.lngZoomTarget = cstCameraGameIntroZoom;
            vwrViewer.vwrCameraMan.lngZoom = -1102;
            vwrViewer.vwrCameraMan.lngHeightTarget = cstCameraGameIntroHeight;
            vwrViewer.vwrCameraMan.lngHeight = -12;
            vwrViewer.vwrCameraMan.lngRightSideTarget = cstCameraGameIntroRight;
            vwrViewer.vwrCameraMan.lngRightSide = -2;
            vwrViewer.vwrCameraMan.lngHorzDirDeltaTarget = 0;
            vwrViewer.vwrCameraMan.lngHorzDirDelta = 1;
            vwrViewer.vwrCameraMan.lngFirstItemDirIndex = 0;
            vwrViewer.vwrCameraMan.lngHorzRotationIndex = 0;
            pyrPlayer1.pptPlayer.lngHorzRotationIndex = 0;
            lngGamePhase = cstGamePhase.cstGameTheatre;
            blnCtrDrawNextWeapon = false;
            blnCtrDrawScore = false;
            blnCtrDrawMap = false;
        }

        /// <summary>
        /// Only moves the camera. The game phase and the widget flags are left as they are.
        /// </summary>
        private void SetCameraInPlayerDeathMode()
        {
            vwrViewer.vecViewerPosition = pyrPlayer1.pptPlayer.vecPosition - new Vector3(0, 0, 0);
            vwrViewer.vwrCameraMan.lngFollowItems = clsViewerCameraMan.cstFollowItems.cstFollowSingeItem;
            vwrViewer.vwrCameraMan.lngFollowMode = clsViewerCameraMan.cstFollowMode.cstLockFollow;
            vwrViewer.vwrCameraMan.lngZoomTarget = cstCameraDeathZoom;
            vwrViewer.vwrCameraMan.lngZoomSpeed = cstCameraDeathZoomSpeed;
            vwrViewer.vwrCameraMan.lngHeightTarget = cstCameraDeathHeight;
            vwrViewer.vwrCameraMan.lngHeightSpeed = cstCameraDeathHeightSpeed;
            vwrViewer.vwrCameraMan.lngRightSideTarget = 0;
            vwrViewer.vwrCameraMan.lngRightSideSpeed = 2;
            vwrViewer.vwrCameraMan.lngHorzDirDeltaTarget = 0;
            vwrViewer.vwrCameraMan.lngHorzDirDeltaSpeed = 10;
        }

        /// <summary>
        /// Frames the player and the sales girl together. Without blnFullSet only the targets, the
        /// side shift and the second follow point change. With it, the side is fixed at 20, turning
        /// stops, the rotation is set to a half round and the widgets are hidden.
        /// </summary>
        private void SetCameraInStoreMode(bool blnFullSet)
        {
            vwrViewer.vwrCameraMan.lngZoomTarget = -700;
            vwrViewer.vwrCameraMan.lngHeightTarget = 100;
            vwrViewer.vwrCameraMan.lngRightSideTarget = 0;
            // The offset is half the player-to-sales-girl X gap taken from vecPosition, not from
            // lngLabPositionX, which moves in coarse 1300-unit cell steps. With blnFullSet this
            // shift is overwritten by the fixed 20 below.
            vwrViewer.vwrCameraMan.lngRightSide -= (int)(pyrPlayer1.pptPlayer.vecPosition.X - pptSalesGirl.vecPosition.X) / 2;  //---you can't use lngLabPositionX because vecPosition is
            vwrViewer.vwrCameraMan.lngRightSideSpeed = 10;                                                                      //--is not with 1300 steps. This is way more accutate

            // Adding the position to Vector3.Zero yields a new value equal to the girl's position.
            vwrViewer.vwrCameraMan.vecSecondItemPos = Vector3.Zero + pptSalesGirl.vecPosition;

            vwrViewer.vwrCameraMan.lngFollowItems = clsViewerCameraMan.cstFollowItems.cstFollowTwoItems;
            vwrViewer.vwrCameraMan.lngFollowMode = clsViewerCameraMan.cstFollowMode.cstSoftFollow;

            if (blnFullSet)
            {
                vwrViewer.vwrCameraMan.lngRightSide = 20;
                vwrViewer.vwrCameraMan.lngHorzDirDeltaTarget = 0;  //--cool it off, you're no longer turning
                vwrViewer.vwrCameraMan.lngHorzDirDeltaSpeed = 5;   //--default it back to slowness
                vwrViewer.vwrCameraMan.lngOrientation = clsViewerCameraMan.cstOrientation.cstRight;
                vwrViewer.vwrCameraMan.lngHorzRotationIndex = dirMgrHelper.lngHalfRound;
                if (lngGamePhase != cstGamePhase.cstGameCloseCurtains)
                    lngGamePhase = cstGamePhase.cstGameTheatre;

                blnCtrDrawNextWeapon = false;
                blnCtrDrawScore = false;
                blnCtrDrawMap = false;
            }
        }

        /// <summary>
        /// Moves the curtain index one step per call. Raising stops at cstCurtainCounter. Lowering
        /// stops at 0, and the phase switches on the call after 0 is reached: from 2 the calls give
        /// 1, 0 and then the switch. Other curtain phases do nothing.
        /// </summary>
        private void UpdateCurtain(cstGamePhase lngOnCloseNextGamePhase)
        {
            switch (lngCurtainPhase)
            {
                case cstCurtainPhase.cstCurtainUp:
                    if (lngCurtainIndex < cstCurtainCounter)
                        lngCurtainIndex++;
                    break;
                case cstCurtainPhase.cstCurtainDown:
                        if (0 < lngCurtainIndex)
                        lngCurtainIndex--;
                    else
                        lngGamePhase = lngOnCloseNextGamePhase;
                    break;
            }
        }

        private void UpdateCharGraphicIntro()
        {
            try
            {
                // The index rises by two per call, and each step is capped separately so it lands
                // exactly on the cap. With a counter of 5, the values from 0 are 2, 4, 5.
                if (lngCharIntroTrxnIndex < cstCurtainCounter)
                    lngCharIntroTrxnIndex++;
                if (lngCharIntroTrxnIndex < cstCurtainCounter)
                    lngCharIntroTrxnIndex++;
            }
            catch { }
        }

        /// <summary>
        /// On the first call it creates the credits, keeps the curtain up and the boss song
        /// playing, and updates them until Update reports the end. Every call after that turns the
        /// credits off, updates them once more and lowers the curtain. An exception returns the
        /// game to the main menu.
        /// </summary>
        private void UpdateCredits()
        {
            bool blnCreditsEnd = false;

            try
            {
                if (!blnExitCredits)
                {
                    // Both checks run each frame, so the curtain and the song are forced back if
                    // something else changed them.
                    if (lngCurtainPhase != cstCurtainPhase.cstCurtainUp) lngCurtainPhase = cstCurtainPhase.cstCurtainUp;
                    if (lngPlayingSong != cstPlayingSong.cstSongBoss) BGPlaySong(cstPlayingSong.cstSongBoss);

                    if (oMyCredits == null)
                    {
                        oMyCredits = new clsCreditTextCol(lngDisplayCenterX, lngDisplayCenterY, fntCreditFont);
                        oMyCredits.AddNextCreditText();
                    }

                    blnCreditsEnd = oMyCredits.Update();
                    if (blnCreditsEnd) blnExitCredits = true;
                }
                else
                {
                    // This branch runs on every call once blnExitCredits is set, so TurnOff and
                    // the curtain-down step repeat until the phase changes elsewhere.
                    oMyCredits.TurnOff();
                    oMyCredits.Update();  //--update one more time so the while clsCreditText isn't rendered
                    lngCurtainPhase = cstCurtainPhase.cstCurtainDown;
                }
            }
            catch (Exception objException)
            {
                strErrors = objException.Message;
                lngGamePhase = cstGamePhase.cstMainMenu;
            }
        }
    }
}
