/*
 * Runs one frame of gameplay for the game class. The frame covers, in order: the theatre, a fired
 * shot, the player, the scrolling world grid, gates, enemies, dead characters, pick items, the
 * teleport and hold queues, the sales girl, melee hits on the player, friendly bumps, the level
 * manager, spawning and boss placement, the background, hold state and HUD meters. Impact points
 * from the player's puppets go through ProcessPlayerImpactPoints. It acts on event points at once
 * and queues the rest into htpPlayerHitMgr. Enemy points are filtered by ProcessEnemyImpactPoint
 * before they reach htpEnemyHitMgr. Frames share state only through class fields such as
 * lngGamePhase, lngShootTimer, lngBackStabberCount and strErrors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SysMath = System.Math;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Media;


namespace AgainstTheDead
{
  public partial class clsAgainstTheDeadGame : Microsoft.Xna.Framework.Game
  {

    /// <summary>
    /// Returns true only when every step ran without throwing. Any uncaught exception stores its
    /// message in strErrors, skips the remaining steps for this frame and returns false. Some steps
    /// have their own try blocks, so their errors land in strErrors without ending the frame.
    /// lstBackgroundItems is only forwarded to UpdateBackgrownd near the end.
    /// </summary>
    private bool UpdateGamePlay( GameTime tmrGameTime, ref List<clsBackGndItem> lstBackgroundItems) 
    {
      bool blnRetVal = false;
      bool blnBossAdded = false;
      // Starts true so the grid row check in step 4 runs at least once per frame.
      bool blnRebuild = true;
      int lngHorzRotationIndex = 0;
      // Reset every frame and set only when the back-stabber counter runs out. Once set, it stays
      // true for the rest of the frame, so the regular spawn in step 17 also receives it if the
      // hold spawn set it.
      bool blnNPCChooseTeleport = false;
      float sngBumpPitch = 1.0F;
      float sngBumpPAN = 0.0F;
      int lngMapIndex = 0;
      int lngBossCellIndex = 0;
      bool blnHitPlayer = false;
      cstHitType lngHitType = cstHitType.cstNoHit;
      clsDirectionItem dirDirItem = new clsDirectionItem(0);
      Vector3 vecPointOfShot = new Vector3(0, 0, 0);
      clsImpactPoint2 impImpactPoint = null;
      IWeapon iwpPlayerWeapon = null;
      clsNPChar npcHoldBuddy = null;
      clsNPCDistItem itmChar = null;
      clsNPCDistItem itmBossChar = null;
      clsLevelBoss oBoss = null;
      // Stays at knee kick unless the impact is a hold from an enemy that is still attacking; it
      // is always passed to pyrPlayer1.Hit.
      cstImpactType lngNPCImpactType = cstImpactType.cstHKneeKick;
      clsNPCDistItem itmTeleportChar = null;
      clsNPChar npcChar = null;
      Vector3 vecCellAdjust = Vector3.Zero;
      cls3DMapSpecialCell mclBossCell = null;

      try
      {
        // 1) Theatre Play
        oTheatreMgr.Update(ref lstTheatrePuppets, ref vwrViewer, ref rndRandomMgr);

        // 2) GunShot & RayCast optional
        if (0 <= pyrPlayer1.lngDrawnWeaponIndex && 
            pyrPlayer1.lngDrawnWeaponIndex < pyrPlayer1.lstWeapons.Count)
        {
          // Reached only while the drawn weapon index lies inside lstWeapons, so a negative index
          // skips all shot handling.
          iwpPlayerWeapon = pyrPlayer1.lstWeapons[pyrPlayer1.lngDrawnWeaponIndex];
          if (pyrPlayer1.blnWeapon01Fired)
          {
            // The fired flag is cleared before anything else, so a shot is handled once even if a
            // later step throws.
            pyrPlayer1.blnWeapon01Fired = false;
            // A failed sound is swallowed so that audio problems cannot stop the rest of the
            // update.
            try
            {
              switch (iwpPlayerWeapon.lngType)
              {
                case cstWeapon.cstShotGun:
                  sndGunshot02.Play();
                  break;

                default:
                  sndGunshot01.Play();
                  break;
              }
            }
            catch { }

            // Ammo is only counted for weapons with a positive lngMaxAmmAmount. Example: with
            // lngAmmo at 1, the decrement gives 0, the test fails and Reload(true) starts a
            // reload.
            if (0 < iwpPlayerWeapon.lngMaxAmmAmount)
            {
              iwpPlayerWeapon.lngAmmo--;
              if (!(0 < iwpPlayerWeapon.lngAmmo))
              {
                pyrPlayer1.Reload(true, ref libAnimations);
              }
            }

            // The ray hit check on live enemies runs only when CleanDeathByParent returns false.
            if (!mobEnemies.CleanDeathByParent(ref mobDeadOnes, cstChgStatusToParent.cstDeadByShoot))
            {
              // Departure Point and Direction ...
              lngHorzRotationIndex = dirMgrHelper.lngQuarterRound - vwrViewer.vwrCameraMan.lngHorzRotationIndex + dirMgrHelper.lngHalfRound;
              dirDirItem = dirMgrHelper.GetDirectionItem(ref lngHorzRotationIndex);
              vecPointOfShot = vwrViewer.vecViewerPosition + (dirDirItem.vecDirection * vwrViewer.vwrCameraMan.lngRightSide);
              // Do Hit and Hitted which are close to player axis within wep range....
              mobEnemies.CheckHit(vecPointOfShot, pyrPlayer1.pptPlayer.vecDirection, pyrPlayer1.pptPlayer.lngHorzRotationIndex,
                pyrPlayer1.WeaponDamage, ref pyrPlayer1.lngCash, ref dirMgrHelper, ref mobDeadOnes);
            }

            // A true result starts an 8-frame shot timeline. Step 3 then replays ShootUpdate with
            // the decreasing timer.
            if (pyrPlayer1.ShootUpdate(true, 8, ref vwrViewer)) lngShootTimer = 8;
          }
        }
        // 3) Player

        // Status Updates
        pyrPlayer1.Update(ref libAnimations, ref vwrViewer, ref lbrWorldMap, ref dirMgrHelper, cstPuppetViewerUpdateMode.cstRearCrashCheck, ref rndRandomMgr);
        // A player parented to another puppet, such as during a strangle hold, is released once
        // its Y falls more than 160 below its puppet height.
        if (pyrPlayer1.pptPlayer.pptParent != null)
        {
          if (pyrPlayer1.pptPlayer.vecPosition.Y < pyrPlayer1.pptPlayer.dblPuppetHeight - 160)
          {
            pyrPlayer1.pptPlayer.pptParent = null;
          }
        }

        // Check for the End Entrance Play:
        if (pyrPlayer1.pptPlayer.lngLabPositionX == mclEndCell.lngIndexX && 
            pyrPlayer1.pptPlayer.lngLabPositionY == mclEndCell.lngIndexY && 
            pyrPlayer1.pptPlayer.lngLabPositionZ == mclEndCell.lngIndexZ &&
            lngGamePhase == cstGamePhase.cstGameAttackPlay)
        {
          // Reaching the end cell during attack play clears the level and starts the victory
          // entrance at stage 0.
          blnLevelCleared = true;

          if (lngGamePhase != cstGamePhase.cstGameCloseCurtains) lngGamePhase = cstGamePhase.cstGameVictorEntrance;
          lngVictorEntrStage = 0;
          pyrPlayer1.blnSetVictorEntranceAnim = false;
          // Walking and side movement are stopped so the victory animation starts from a standing
          // pose.
          if (pyrPlayer1.pptPlayer.blnAnimationActive)
          {
            if (0 != pyrPlayer1.pptPlayer.lngIsWalking) pyrPlayer1.Stand();
            pyrPlayer1.pptPlayer.dblMoveSide = 0;
            pyrPlayer1.WalkSideStop();
          }

          // The camera is retargeted for the victory shot and turned by a half round at a delta
          // speed of 10.
          vwrViewer.vwrCameraMan.lngHeightTarget = cstCameraVictoryHeight;
          vwrViewer.vwrCameraMan.lngZoomTarget = cstCameraVictoryZoom;
          vwrViewer.vwrCameraMan.lngRightSideTarget = cstCameraVictoryRight;
          vwrViewer.vwrCameraMan.lngHorzDirDeltaTarget = dirMgrHelper.lngHalfRound;
          vwrViewer.vwrCameraMan.lngHorzDirDeltaSpeed = 10;

          // The sales girl is placed at the centre of the end cell: each index plus 0.5, scaled by
          // cstCellDisp, plus the fixed offsets. Her Y is then set to the player's height and X
          // moved 650 further.
          pptSalesGirl.vecPosition = (cstCellDisp * new Vector3(mclEndCell.lngIndexX + 0.5F, 0, mclEndCell.lngIndexZ + 0.5F)) + new Vector3(cstSalesGirlOffsetX, 0, cstSalesGirlOffsetZ);
          pptSalesGirl.vecPosition.Y = pyrPlayer1.pptPlayer.dblPuppetHeight;
          pptSalesGirl.vecPosition.X += 650;
          pptSalesGirl.blnIsVisibleToPlayer = true;
          // Her lab cell indices are recomputed from the new position because step 10 decides her
          // visibility from those indices.
          lbrWorldMap.IdentifyCellPosition(pptSalesGirl.vecPosition,
            out pptSalesGirl.lngLabPositionX, out pptSalesGirl.lngLabPositionY, out pptSalesGirl.lngLabPositionZ);
        }

        // Show or hide insterted weapon
        if (pyrPlayer1.lngDrawnWeaponIndex == bltWeaponBelt.lngDrawWeaponIndex)
        {
          // While the belt shows the drawn weapon, its display index moves on and wraps at
          // lngCount, unless blnUnFoldSkipCheck holds it. Example: lngCount 3 and index 2 gives 3,
          // which is not below 3, so it wraps to 0. A mismatch only clears the skip flag.
          if (!blnUnFoldSkipCheck)
          {
            bltWeaponBelt.lngDrawWeaponIndex++;
            if (!(bltWeaponBelt.lngCount > bltWeaponBelt.lngDrawWeaponIndex))
            {
              bltWeaponBelt.lngDrawWeaponIndex = 0;
            }
          }
        }
        else blnUnFoldSkipCheck = false;

        // Is there a shot to be taken on timeline?
        if (0 < lngShootTimer)
        {
          // Traced from a shot: the shot frame sets 8, no call happens here because 8 < 8 fails,
          // and the timer drops to 7. The next frames call ShootUpdate(false) with 7, 6 and so on
          // down to 1, seven calls in all, before the timer reaches 0.
          if (lngShootTimer < 8) pyrPlayer1.ShootUpdate(false, lngShootTimer, ref vwrViewer);
          lngShootTimer--;
        }

        // Process new points of impact list.
        ProcessPlayerImpactPoints(pyrPlayer1.pptPlayer.lstImpactPoints);
        // The complement puppet raises its own impact points, so both lists are processed.
        ProcessPlayerImpactPoints(pyrPlayer1.pptPlayer.pptComplement.lstImpactPoints);

        // Playing of present Points of Impact for Player
        htpPlayerHitMgr.Update();

        // 4) World Grid -- Is player inside current Area of 3D Cell Grid?
        while (blnRebuild)
        {
          // *** Relative Grid Update
          if (pyrPlayer1.pptPlayer.lngLabPositionZ - lbrWorldMap.lngMapOffsetZ <= 
              18) // Underflow Check (Moving backward)
          {
            // The relative row is the player's Z minus lngMapOffsetZ. A value of 18 or less shifts
            // one row back. A value above 21 (18 < rel - 3) shifts one row forth. Values 19 to 21
            // leave the grid alone. The loop repeats while a shift call returns true, so several
            // rows can move in one frame.
            blnRebuild = lbrWorldMap.GoBackOneRow(ref mapWorldMap, ref lstShaders, Content, grpGraphics.GraphicsDevice);
          }
          else if (18 < pyrPlayer1.pptPlayer.lngLabPositionZ - lbrWorldMap.lngMapOffsetZ - 3) // Overflow Check (Moving forward)
          {
            blnRebuild = lbrWorldMap.GoForthOneRow(ref mapWorldMap, ref lstShaders, Content, grpGraphics.GraphicsDevice);
          }
          else blnRebuild = false;
        }
        // Runs only after the grid settles, so the map update sees the final offsets for this
        // frame.
        lbrWorldMap.Update(ref pyrPlayer1.pptPlayer, ref vwrViewer, ref gteLabGateMgr, lngCurtainIndex, 0F);
        gteUpdateGates.UpdateGates(ref dirMgrHelper);

        // 5) a.Enemies
        mobEnemies.UpdateEnemyChars(ref libAnimations, ref vwrViewer, ref lbrWorldMap, ref dirMgrHelper, ref pyrPlayer1.pptPlayer, ref rndRandomMgr);

        // 6) Dead Ones
        oLevelMgr.AccKills(mobDeadOnes.FlushDeadCount(ref pitPickItems, ref dirMgrHelper, ref libAnimations, 
          Content, grpGraphics.GraphicsDevice));
        // The kill count from FlushDeadCount is added to the level before the remaining dead
        // characters are updated.
        mobDeadOnes.UpdateDeadChars(ref libAnimations, ref vwrViewer, ref lbrWorldMap, ref dirMgrHelper, ref rndRandomMgr);
        // * Reborts
        if (0 < mobDeadOnes.lstCachedChars.Count)
        {
          // Cached characters move to the enemy cache and the dead list is cleared, so each one is
          // handed over only once.
          mobEnemies.lstCachedChars.AddRange(mobDeadOnes.lstCachedChars);
          mobDeadOnes.lstCachedChars.Clear();
        }

        // 7) Movable Pick Items
        pitPickItems.UpdatePickItems(ref libAnimations, ref vwrViewer, ref dirMgrHelper, ref lbrWorldMap);

        // 8) Teleport
        mobTeleport.UpdateTeleport(
          oLevelMgr.ctlMobLevel.lngBackStabberRate, ref mobEnemies, 
          ref libAnimations, ref vwrViewer, ref lbrWorldMap, ref dirMgrHelper, ref rndRandomMgr
        );

        // At most one teleporting character is placed per frame, and only during attack play. It
        // leaves the queue only when Teleport returns a position item; otherwise it is retried
        // next frame.
        if (0 < mobTeleport.lstCharsToPass.Count && lngGamePhase == cstGamePhase.cstGameAttackPlay)
        {
          try
          {
            npcChar = mobTeleport.lstCharsToPass[0];
            itmTeleportChar = oLevelMgr.spwEnemies.Teleport(
              pyrPlayer1.pptPlayer.vecPosition, npcChar.pptNPChar.vecPosition, 
              ref lbrWorldMap, ref dirMgrHelper, ref rndRandomMgr);
            if (itmTeleportChar != null)
            {
              mobTeleport.lstCharsToPass.RemoveAt(0);
              mobEnemies.AddNPChar(npcChar, itmTeleportChar);
            }
          }
          catch (Exception ex)
          {
            // A failed teleport only records the message, and the frame goes on.
            strErrors = ex.Message;
          }
        }

        // 9) Hold Meantime
        mobHoldTimeOut.UpdateHoldTimeOut(ref libAnimations, ref vwrViewer, ref lbrWorldMap, ref dirMgrHelper, ref rndRandomMgr);
        // Counts down by one per frame and stops at 0; the hold release below waits until it
        // reaches 0.
        if (0 < mobHoldTimeOut.lngSpawnGapCounter) mobHoldTimeOut.lngSpawnGapCounter--;
        // * Hold in Place
        if (lngGamePhase == cstGamePhase.cstGameAttackPlay)
        {
          try
          {
            // Releases at most one held character per frame. The release needs an elapsed gap, a
            // non-empty queue and attack play.
            if (mobHoldTimeOut.lngSpawnGapCounter <= 0 && 0 < mobHoldTimeOut.lstCharsToPass.Count)
            {
              // A rate below zero disables back-stabbers. Otherwise the counter drops once per
              // release attempt, even if the spawn then fails. Example: with rate 3 and counter 3,
              // the third attempt reaches 0, sets the teleport choice and reloads the counter to
              // 3.
              if (0 <= oLevelMgr.ctlMobLevel.lngBackStabberRate)
              {
                lngBackStabberCount--;
                if (lngBackStabberCount <= 0)
                {
                  blnNPCChooseTeleport = true;
                  lngBackStabberCount = oLevelMgr.ctlMobLevel.lngBackStabberRate;
                }
              }
              if (null != oLevelMgr.spwEnemies)
              {
                itmChar = oLevelMgr.spwEnemies.Spawn(pyrPlayer1.pptPlayer, blnNPCChooseTeleport, 
                  oLevelMgr.ctlMobLevel.lngSpawnRotDelta, clsLevelScriptMgr.cstNPCharType.cstRandom, 
                  false, ref lbrWorldMap, ref dirMgrHelper, ref rndRandomMgr);
                if (null != itmChar)
                {
                  // The first queued character is added with the spawn item, then removed from the
                  // queue, so the queue keeps its order.
                  mobEnemies.AddNPChar(mobHoldTimeOut.lstCharsToPass[0], itmChar);
                  mobHoldTimeOut.lstCharsToPass.RemoveAt(0);
                  // Only a successful spawn restarts the gap, which spaces later releases by
                  // lngSpawnGap frames.
                  mobHoldTimeOut.lngSpawnGapCounter = oLevelMgr.ctlMobLevel.lngSpawnGap;
                }
              }
            }
          }
          catch (Exception ex)
          {
            strErrors = ex.Message;
          }
        }
        else if (lngGamePhase == cstGamePhase.cstGameHoldPlay) // Spawn Gap Update during hold
        {
          // Pinned at 120 during hold play, so after the hold ends the first release waits 120
          // frames of the countdown above.
          mobHoldTimeOut.lngSpawnGapCounter = 120;
        }

        // 10) Sales Girl
        pptSalesGirl.blnIsVisibleToPlayer = lbrWorldMap.IsVisibleToPlayer(
          pptSalesGirl.lngLabPositionX, pptSalesGirl.lngLabPositionY, pptSalesGirl.lngLabPositionZ, out lngMapIndex);
        // Only a visible sales girl is rotated and animated; the map index returned by the
        // visibility call is not used afterwards, as the variable is reused as a loop counter.
        if (pptSalesGirl.blnIsVisibleToPlayer)
        {
          pptSalesGirl.UpdateMtxHorzRotation(ref dirMgrHelper);
          pptSalesGirl.StaticUpdatePuppet(ref libAnimations, ref vwrViewer, ref dirMgrHelper, ref rndRandomMgr);
        }

        // 11) Enemy HitPoints Lister
        if (0 < mobEnemies.lstImpactPoints.Count)
        {
          // Each enemy impact point is filtered. Sound-only points are played by
          // ProcessEnemyImpactPoint and left out of the hit manager.
          for (lngMapIndex = 0; lngMapIndex < mobEnemies.lstImpactPoints.Count; lngMapIndex++)
          {
            impImpactPoint = mobEnemies.lstImpactPoints[lngMapIndex];
            if (ProcessEnemyImpactPoint(impImpactPoint))
            {
              htpEnemyHitMgr.lstDHits.Add(impImpactPoint);
            }
          }
        }

        // 12) Enemy HitPoints Manager
        htpEnemyHitMgr.Update();

        // 13) Player HitPoints Manager
        impImpactPoint = htpEnemyHitMgr.CheckHit(ref pyrPlayer1.pptPlayer, pyrPlayer1.lngHitByHitID);

        // 14) Enemy Hits Player ...
        if (null != impImpactPoint)
        {
          // A hold counts only while its enemy is still attacking; then the enemy's next hold type
          // replaces the knee kick default. Otherwise npcHoldBuddy is cleared and no hold action
          // follows.
          if (impImpactPoint.lngImpactType == cstImpactType.cstHold && null != impImpactPoint.npcEnemy)
          {
            npcHoldBuddy = impImpactPoint.npcEnemy;
            if (npcHoldBuddy.lngNPCStatus == cstNPCharStatus.cstAttacking)
              lngNPCImpactType = npcHoldBuddy.lngNextHoldType;
            else npcHoldBuddy = null;
          }

          lngHitType = pyrPlayer1.Hit(
            ref dirMgrHelper, impImpactPoint.lngHitDamage, impImpactPoint.lngImpactType, lngNPCImpactType, 
            impImpactPoint.lngAttHorzRotIndex, impImpactPoint.lngHitID, ref libAnimations);
          // The hit result picks the reaction: no hit does nothing; a fatal hit starts the death
          // phase; any other result plays the hit sounds and applies the impact.
          switch (lngHitType)
          {
            case cstHitType.cstNoHit:
              break;

            case cstHitType.cstFatalHit:
              // Setting lngUpdateControlGrphs to 0 forces the HUD meters to refresh later in this
              // same frame; the death phase is not entered while the curtains are closing.
              blnHitPlayer = true;
              if (lngGamePhase != cstGamePhase.cstGameCloseCurtains) lngGamePhase = cstGamePhase.cstGamePlayerDeath;
              blnPlayerDeath1stPass = true;
              lngUpdateControlGrphs = 0;
              // Sound Handling ... 
              sngBumpPitch = rndRandomMgr.Next(6, 10) / 10.0F;
              sngBumpPAN = rndRandomMgr.Next(-5, 0) / 10.0F;
              try
              {
                sndMeleeHit01A.Play(sngBumpPitch / 4, sngBumpPAN, 0);
                sndMeleeHit01B.Play(sngBumpPitch, sngBumpPAN, 0);
              }
              catch { }
              break;

            case cstHitType.cstNormalHit:
            default: // This is a Default ...
              blnHitPlayer = true;
              try
              {
                sngBumpPitch = rndRandomMgr.Next(6, 10) / 10.0F;
                sngBumpPAN = rndRandomMgr.Next(-5, 0) / 10.0F;
                sndMeleeHit01A.Play(sngBumpPitch / 4, sngBumpPAN, 0);
                sndMeleeHit01B.Play(sngBumpPitch, sngBumpPAN, 0);
              }
              catch { }
              try
              {
                switch (impImpactPoint.lngImpactType)
                {
                  case cstImpactType.cstHold:
                    switch (lngNPCImpactType)
                    {
                      case cstImpactType.cstHKneeKick:
                        if (null != npcHoldBuddy)
                        {
                          // The knee kick turns the player to the holder's rotation plus 200 and
                          // locks the camera to follow.
                          npcHoldBuddy.HKneeKick(ref dirMgrHelper);
                          pyrPlayer1.pptPlayer.lngHorzRotationIndex = npcHoldBuddy.pptNPChar.lngHorzRotationIndex + 200;
                          vwrViewer.vwrCameraMan.lngFollowMode = clsViewerCameraMan.cstFollowMode.cstLockFollow;
                        }
                        break;
                      case cstImpactType.cstHStrangle:
                        // A strangle starts only outside hold play. The enemy's hold selection is
                        // cleared and this enemy marked, and RemoveAllButSelectedHold, given
                        // mobHoldTimeOut, decides whether the hold goes ahead.
                        if (null != npcHoldBuddy && lngGamePhase != cstGamePhase.cstGameHoldPlay)
                        {
                          mobEnemies.ClearSelectedHold();
                          npcHoldBuddy.blnSelectedHold = true;
                          if (mobEnemies.RemoveAllButSelectedHold(ref mobHoldTimeOut))
                          {
                            // On success the player is parented to the holder's left hand bone,
                            // turned a half round and offset by (10, -109, 0). The check in step 3
                            // can later release this parent when the player's Y drops.
                            npcHoldBuddy.HStrangle();
                            pyrPlayer1.pptPlayer.pptParent = npcHoldBuddy.pptNPChar;
                            pyrPlayer1.pptPlayer.strParentBone = "fplLeftHand";
                            pyrPlayer1.pptPlayer.lngParentBoneIndex = 0;
                            pyrPlayer1.pptPlayer.lngParentMode = cstParentMode.cstPosAndRtn;
                            pyrPlayer1.pptPlayer.lngParentHorzRotOffset = dirMgrHelper.lngHalfRound;
                            pyrPlayer1.pptPlayer.vecParentPosOffset = new Vector3(10, -109, 0);

                            SetCameraInHoldMode(npcHoldBuddy, 1000, 1);
                          }
                        }
                        break;

                    }
                    break;
                  case cstImpactType.cstHKneeKick:
                    // A plain knee kick hit only locks the camera follow.
                    vwrViewer.vwrCameraMan.lngFollowMode = clsViewerCameraMan.cstFollowMode.cstLockFollow;
                    break;
                  default:
                    // For any other impact type the attacking enemy, when known, is told its last
                    // melee succeeded.
                    if (null != impImpactPoint.npcEnemy)
                    {
                      impImpactPoint.npcEnemy.SuccessLastMelee();
                    }
                    break;
                }
              }
              catch { }
              break;
          } 
        }

        // 15) Extras Attack by friendlies
        if (!blnHitPlayer)
        {
          // Bumps apply only in a frame without a hit and while no hurt animation plays. Each
          // close enemy bumps the player along its own heading, so several bumps can stack in one
          // frame.
          try
          {
            if (0 < mobEnemies.lstNPChars.Count)
            {
              if (!pyrPlayer1.pptPlayer.blnAnimationActive || 
                  !pyrPlayer1.pptPlayer.CurrentAnimation().Contains(cstAnimationHurt))
              {
                for (lngMapIndex = 0; lngMapIndex < mobEnemies.lstNPChars.Count; lngMapIndex++)
                {
                  npcChar = mobEnemies.lstNPChars[lngMapIndex];
                  // cstPlayerDefaultBumpGapSq (14400) is a squared distance, so the push only
                  // applies to enemies closer than 120 units.
                  if (npcChar.dblNPCharDistanceSq < cstPlayerDefaultBumpGapSq)
                  {
                    pyrPlayer1.Bump(ref dirMgrHelper, npcChar.pptNPChar.lngHorzRotationIndex, ref libAnimations);
                  }
                }
              }
            }
          }
          catch(Exception ex) 
          {
            strErrors = ex.Message;
          }
        }
        
        // 16) Level Controller Update
        oLevelMgr.Update((lbrWorldMap.lngLabMaxZ - pyrPlayer1.pptPlayer.lngLabPositionZ - 1) / 2);

        // 17) Update Control
        if (0 < mobEnemies.lngSpawnGapCounter) mobEnemies.lngSpawnGapCounter--;
        // During attack play a pending boss mob takes priority over regular spawning. It is
        // handled once, and lvlBossMob is set to null afterwards even when an exception
        // interrupted it.
        if (lngGamePhase == cstGamePhase.cstGameAttackPlay)
        {
          if (null != oLevelMgr.lvlBossMob)
          {
            try
            {
              lstTheatreBosses.Clear();
              if (0 < oLevelMgr.lvlBossMob.lngTheatrePlay) 
              {
                // A boss with a theatre play first moves every current enemy into the hold queue.
                mobEnemies.RemoveAllToHold(ref mobHoldTimeOut);
              }
              lngBossCellIndex = 0;
              // Stays -1 unless the first boss in the list is added; only that boss sets the
              // index.
              mobEnemies.lngBossIndex = -1;
              for (lngMapIndex = 0; lngMapIndex < oLevelMgr.lvlBossMob.lstBosses.Count; lngMapIndex++)
              {
                oBoss = oLevelMgr.lvlBossMob.lstBosses[lngMapIndex];
                // mclBossCell keeps its last value once the boss cells run out. Extra bosses
                // therefore reuse the last cell, and the fallback spawn runs only when the list is
                // empty.
                if (lngBossCellIndex < lstBossCells.Count) 
                {
                  mclBossCell = lstBossCells[lngBossCellIndex];
                }
                if (null != mclBossCell)
                {
                  // The boss stands at the cell centre: (x + 0.5, y, z + 0.5) scaled by
                  // cstCellDisp. Example: cell x 2 gives 2.5 cell lengths.
                  vecCellAdjust = new Vector3(mclBossCell.lngIndexX, mclBossCell.lngIndexY, mclBossCell.lngIndexZ) + 
                    new Vector3(0.5F, 0, 0.5F);
                  itmBossChar = new clsNPCDistItem(
                    oBoss.lngNPCCharType,
                    vecCellAdjust * cstCellDisp, // center of cell offseted by half a cell (1300*0.5)
                    mclBossCell.lngIndexX, mclBossCell.lngIndexY, mclBossCell.lngIndexZ,
                    dirMgrHelper.lngHalfRound, // shound be visible immediately!!! (PI IindexValue)
                    oBoss.lngAfterDeathPickup
                  );
                  blnBossAdded = mobEnemies.AddNPChar(itmBossChar, ref dirMgrHelper, ref libAnimations, Content, 
                    grpGraphics.GraphicsDevice);
                  // The boss is listed for the theatre, and the next cell taken, only when
                  // AddNPChar reports success; after a failed add, the next boss tries the same
                  // cell again.
                  if (0 < mobEnemies.lstNPChars.Count && blnBossAdded)
                  {
                    lstTheatreBosses.Add(mobEnemies.lstNPChars[mobEnemies.lstNPChars.Count - 1].pptNPChar);
                    if (lngMapIndex == 0) mobEnemies.lngBossIndex = mobEnemies.lstNPChars.Count - 1;
                    lngBossCellIndex++;
                  }
                }
                else
                {
                  // Boss Spawn FAILED!!!! --- 
                  strErrors = ("My my, no boss cells!!!!");
                  // MANUAL SPAWNING - SPECIAL
                  itmBossChar = oLevelMgr.spwEnemies.Spawn(pyrPlayer1.pptPlayer, false, oLevelMgr.ctlMobLevel.lngSpawnRotDelta,
                    clsLevelScriptMgr.cstNPCharType.cstGateKey, true, ref lbrWorldMap, ref dirMgrHelper, ref rndRandomMgr);
                  // The fallback chain is a gate-key spawn without teleport, then one with
                  // teleport, then the spawner's last known good item. If all three are null, the
                  // player is given a key instead.
                  if (null == itmBossChar)
                  {
                    itmBossChar = oLevelMgr.spwEnemies.Spawn(pyrPlayer1.pptPlayer, true, oLevelMgr.ctlMobLevel.lngSpawnRotDelta,
                    clsLevelScriptMgr.cstNPCharType.cstGateKey, true, ref lbrWorldMap, ref dirMgrHelper, ref rndRandomMgr);
                  }
                  if (null == itmBossChar)
                  {
                    itmBossChar = oLevelMgr.spwEnemies.spnLastKnownGood;
                  }
                  if (null != itmBossChar)
                  {
                    mobEnemies.AddNPChar(itmBossChar, ref dirMgrHelper, ref libAnimations, Content, grpGraphics.GraphicsDevice);
                  }
                  else
                  {
                    pyrPlayer1.lngKeyCount++;
                  }
                }
              }
              // The theatre sub-play runs after all bosses are placed, so it can use
              // lstTheatreBosses.
              if (0 < oLevelMgr.lvlBossMob.lngTheatrePlay) 
              {
                TheatreSubPlay(oLevelMgr.lvlBossMob.lngTheatrePlay, false);
              }
            }
            catch(Exception ex) 
            {
              strErrors = ex.Message;
            }
            oLevelMgr.lvlBossMob = null;
          }
          else if (
              (mobEnemies.lngSpawnGapCounter <= 0) && 
              (mobEnemies.lstNPChars.Count + mobTeleport.lngTotalNPChars + mobHoldTimeOut.lngTotalNPChars < oLevelMgr.Crowd())
              )
          {
            // Regular spawning needs an elapsed gap, a total of live, teleporting and held
            // characters below Crowd(), and live enemies below lngMaxConcurrentNPC.
            if (mobEnemies.lstNPChars.Count < oLevelMgr.ctlMobLevel.lngMaxConcurrentNPC)
            {
              // Control BackStabber...
              if (0 <= oLevelMgr.ctlMobLevel.lngBackStabberRate)
              {
                lngBackStabberCount--;
                if (lngBackStabberCount <= 0)
                {
                  blnNPCChooseTeleport = true;
                  lngBackStabberCount = oLevelMgr.ctlMobLevel.lngBackStabberRate;
                }
              }
              if (null != oLevelMgr.spwEnemies)
              {
                // The gap counter restarts only when AddNPChar accepts the spawned item, so a
                // failed spawn is retried next frame.
                if (mobEnemies.AddNPChar(oLevelMgr.spwEnemies.Spawn(pyrPlayer1.pptPlayer, 
                  blnNPCChooseTeleport, oLevelMgr.ctlMobLevel.lngSpawnRotDelta, clsLevelScriptMgr.cstNPCharType.cstRandom, 
                  true, ref lbrWorldMap, ref dirMgrHelper, ref rndRandomMgr), 
                  ref dirMgrHelper, ref libAnimations, Content, grpGraphics.GraphicsDevice)) 
                  mobEnemies.lngSpawnGapCounter = oLevelMgr.ctlMobLevel.lngSpawnGap;
              }
            }
          }
        }
        UpdateBackgrownd(ref lstBackgroundItems);

        if (lngGamePhase == cstGamePhase.cstGameHoldPlay)
        {
          // The counter cycles from -cstHoldReleaseBtnTimer up to cstHoldReleaseBtnTimer, then
          // jumps back. Example: with a timer of 30, the value after 30 is 31, which resets to
          // -30.
          lngShowHoldReleaseBtn++;
          if (cstHoldReleaseBtnTimer < lngShowHoldReleaseBtn) lngShowHoldReleaseBtn = -cstHoldReleaseBtnTimer;
          // When UpdateHold reports true, the camera returns to attack mode.
          if (pyrPlayer1.UpdateHold())
          {
            SetCameraInAttackMode();
          }
        }

        // HUD meters refresh every cstUpdateControlGrphsRate frames: the counter reloads here and
        // drops once per frame below.
        if (0 >= lngUpdateControlGrphs)
        {
          lngUpdateControlGrphs = cstUpdateControlGrphsRate;
          // Control Status Bars etc.
          lngHoldBarHeight = pyrPlayer1.lngHoldCounter / 20;
          if (lngHoldBarHeight < 0) lngHoldBarHeight = 0;
          // A zero maximum health skips the meter, avoiding a division by zero.
          if (0 < pyrPlayer1.lngHealthMax)
          {
            if (pyrPlayer1.lngHealth < pyrPlayer1.lngHealthMax)
            {
              // Multiplying before dividing keeps integer precision, and the bar is right-aligned.
              // Example: texture width 200 and health 30 of 100 give a width of 60 and X of 140.
              boxHealthMeter.Width = txtHealthMeter.Width * pyrPlayer1.lngHealth / pyrPlayer1.lngHealthMax;
              boxHealthMeter.X = txtHealthMeter.Width - boxHealthMeter.Width;
              vecHealthMeter.X = lngDisplayCenterX + cstControlHealthPosX + boxHealthMeter.X;
            }
            else
            {
              boxHealthMeter.Width = txtHealthMeter.Width;
              boxHealthMeter.X = 0;
              vecHealthMeter.X = lngDisplayCenterX + cstControlHealthPosX;
            }
          }
        }
        lngUpdateControlGrphs--;
        // 18)--- Weapon Change Icons Update
        bltWeaponBelt.Update(ref libAnimations, ref dirMgrHelper);

        // OKAY - All Updated!!!
        blnRetVal = true;
      }
      catch (Exception ex)
      {
        strErrors = ex.Message;
      }
      return blnRetVal;
    }

    /// <summary>
    /// Converts each raw player impact point into a clsImpactPoint2 owned by the player. Gate,
    /// pickup, reload, step, key, parachute, counter and weapon sound points are handled here and
    /// not queued. Unload and all other types are queued into htpPlayerHitMgr. Errors end the loop
    /// and are stored in strErrors. The incoming list is only read.
    /// </summary>
    private void ProcessPlayerImpactPoints(List<clsImpactPoint> lstImpactPoints)
    {
      // Reset to true for each point; a case sets it false when the point is fully handled here.
      bool blnEnqueue = true;
      int lngPickItemIndex = 0;
      clsImpactPoint2 impPoint = null;
      clsLabGateItem gitGateItem = null;
      int lngArrayIndex = 0;
      int lngArrayIndex2 = 0;
      clsImpactPoint oImpactPoint = null;

      try 
      {
        if (0 < lstImpactPoints.Count)
        {
          for (lngArrayIndex2 = 0; lngArrayIndex2 < lstImpactPoints.Count; lngArrayIndex2++)
          {
            oImpactPoint = lstImpactPoints[lngArrayIndex2];
            // Hit Subjects
            blnEnqueue = true; // default
            impPoint = new clsImpactPoint2(oImpactPoint, pyrPlayer1.pptPlayer, null, 1, 1.0F, 0, true); // handle as friendly so no loop back ...
            // Select Points of impacted case of ...
            switch (impPoint.lngImpactType)
            {
              case cstImpactType.cstOpenGate:
                blnEnqueue = false;
                // Gates are looked up at the player's current cell. A gate is added to the opening
                // list only when it is not already there, so the crack sound also plays only once.
                gitGateItem = gteLabGateMgr.FindGate(pyrPlayer1.pptPlayer.lngLabPositionX, 
                  pyrPlayer1.pptPlayer.lngLabPositionY, pyrPlayer1.pptPlayer.lngLabPositionZ, ref lngArrayIndex);
                if (null != gitGateItem)
                {
                  if (null == gteUpdateGates.FindGate(pyrPlayer1.pptPlayer.lngLabPositionX,
                    pyrPlayer1.pptPlayer.lngLabPositionY, pyrPlayer1.pptPlayer.lngLabPositionZ, ref lngArrayIndex)) 
                  {
                    gteUpdateGates.lstGates.Add(gitGateItem);
                    try
                    {
                      sndDoorCrack.Play(0.4F, 0.5F, 0.0F);
                    }
                    catch { }
                  }
                }
                break;

              // Looking for movable item impacts...
              case cstImpactType.cstPickItem:
                blnEnqueue = false;
                // A negative index means nothing was picked. The item's type is read and processed
                // before FlushItem is called on that index.
                lngPickItemIndex = pitPickItems.TryPick(pyrPlayer1.pptPlayer.vecPosition);
                if (0 <= lngPickItemIndex) 
                {
                  ProcessItem(pitPickItems.lstPickItems[lngPickItemIndex].lngPickItemType);
                  pitPickItems.FlushItem(lngPickItemIndex);
                }

                break;

              case cstImpactType.cstWeaponReload:
                blnEnqueue = false;
                pyrPlayer1.ReloadCommit();
                try
                {
                  sndLoadHandgun.Play(0.2F, 0, 0);
                }
                catch { }
                break;

              // Plays the unload sound but leaves blnEnqueue true, so the point is still queued as
              // a hit.
              case cstImpactType.cstWeaponUnload:
                try
                {
                  sndUnloadHandgun.Play(0.1F, 1, 0);
                }
                catch { }
                break;

              case cstImpactType.cstFmStep:
                blnEnqueue = false;
                // A female step also stirs the player's hair before the step sound plays.
                if (null != pyrPlayer1.pptPlayer) pyrPlayer1.pptPlayer.AddHairTurbulence();
                try
                {
                  sndStepF01.Play(rndRandomMgr.Next(6, 10) / 10F, rndRandomMgr.Next(1, 5) / 10.0F, 0);
                }
                catch { }
                break;

              case cstImpactType.cstINeedAKey:
                blnEnqueue = false;
                // The "need a key" message appears as a bubble offset from the display centre,
                // attributed to the player's name.
                oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(28), lngDisplayCenterX + 70, lngDisplayCenterY - 120,
                  0, 220, 0, pyrPlayer1.strPlayerName));
                break;

              case cstImpactType.cstRemoveParachute:
                blnEnqueue = false;
                try
                {
                  // Acts on the second theatre puppet, and only while it is still parented: the
                  // parent is released, the landing animation queued and the current animation
                  // stopped.
                  if (1 < lstTheatrePuppets.Count)
                  {
                    if (null != lstTheatrePuppets[1].pptParent)
                    {
                      lstTheatrePuppets[1].pptParent = null;
                      lstTheatrePuppets[1].SetNextAnimation("ParachuteLand03", 20);
                      lstTheatrePuppets[1].blnAnimationActive = false;
                    }
                  }
                }
                catch(Exception ex)
                {
                  strErrors = ex.Message;
                }
                break;

              case cstImpactType.cstPutItemOnCounter:
                blnEnqueue = false;
                // Sets blnItemInCounter as a field, so the change lasts beyond this frame.
                blnItemInCounter = true;
                try
                {
                  sndPickKeys.Play(0.4F, 0.5F, 0.0F);
                }
                catch { }
                break;

              case cstImpactType.cstDrawWeaponSnd:
                blnEnqueue = false;
                try
                {
                  sndDrawWeaponSnd.Play(0.6F, 0.0F, 0.0F);
                }
                catch { }
                break;

              case cstImpactType.cstUnfoldWeaponSnd:
                blnEnqueue = false;
                try
                {
                  sndUnfoldWeaponSnd.Play(0.4F, 0.0F, 0.0F);
                }
                catch { }
                break;

            }
            if (blnEnqueue)
            {
              htpPlayerHitMgr.lstDHits.Add(impPoint);
              // A point that needs sparks adds three more copies with its damage and hit ID at
              // factors 0.7, 0.4 and 0.1, flagged false.
              if (impPoint.blnSparceRequired)
              {
                htpPlayerHitMgr.lstDHits.Add(new clsImpactPoint2(oImpactPoint, pyrPlayer1.pptPlayer, null, impPoint.lngHitDamage, 0.7F, impPoint.lngHitID, false));
                htpPlayerHitMgr.lstDHits.Add(new clsImpactPoint2(oImpactPoint, pyrPlayer1.pptPlayer, null, impPoint.lngHitDamage, 0.4F, impPoint.lngHitID, false));
                htpPlayerHitMgr.lstDHits.Add(new clsImpactPoint2(oImpactPoint, pyrPlayer1.pptPlayer, null, impPoint.lngHitDamage, 0.1F, impPoint.lngHitID, false));
              }
            }
          }
        }
      }
      catch(Exception ex) 
      {
        strErrors = ex.Message;
      }
    }

    /// <summary>
    /// Returns false for enemy step, strike-wind and asphalt points after playing their sounds,
    /// which keeps them out of the enemy hit manager. Every other type returns true and is queued
    /// as a hit.
    /// </summary>
    private bool ProcessEnemyImpactPoint(clsImpactPoint2 impImpactPoint)
    {
      bool blnRetVal = true;

      try
      {
        switch (impImpactPoint.lngImpactType)
        {
          case cstImpactType.cstFmStep:
            blnRetVal = false;
            // The hair stirs only when both the enemy and its puppet are present; the step sound
            // still plays without them.
            if (null != impImpactPoint.npcEnemy)
            {
              if (null != impImpactPoint.npcEnemy.pptNPChar)
              {
                impImpactPoint.npcEnemy.pptNPChar.AddHairTurbulence();
              }
            }
            try
            {
              sndStepF01.Play(rndRandomMgr.Next(3, 5) / 10F, rndRandomMgr.Next(1, 5) / 10F, 0);
            }
            catch { }
            break;

          case cstImpactType.cstMlStep:
            blnRetVal = false;
            try
            {
              sndStepM01.Play(rndRandomMgr.Next(1, 4) / 10F, rndRandomMgr.Next(-9, -4) / 10F, 0);
            }
            catch { }
            break;

          case cstImpactType.cstStrikeWind:
            blnRetVal = false;
            try
            {
              sndStrikeWind.Play(0.9F, rndRandomMgr.Next(8, 10) / 10F, 0);
            }
            catch { }
            break;

          case cstImpactType.cstBreakAsphalt:
            blnRetVal = false;
            try
            {
              sndBreakAsphalt.Play(0.05F, -1, 0);
            }
            catch { }
            break;
        }
      }
      catch(Exception ex)
      {
        strErrors = ex.Message;
      }
      return blnRetVal;
    }
  }
}
