/*
 * Sets up the game's scripted scenes: the spin of a freshly acquired item, level loading, and the
 * cutscenes for the intro, a cleared stage, the final arrest and the closing movie. Each Theatre
 * method fills oTheatreMgr.lstEvents with timed events, usually after clearing it. Each step's
 * start tick comes from a local counter that grows as events are added, and the theatre manager
 * plays them later. lstTheatrePuppets and lstTheatreBosses hold the puppets a scene acts on. The
 * camera fields of vwrViewer.vwrCameraMan are set to targets and speeds for the viewer to move
 * toward. Errors are caught and only their message is kept in strErrors, so a failed setup leaves
 * a partly built scene instead of throwing.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;

namespace AgainstTheDead
{
    public partial class clsAgainstTheDeadGame : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Called once per update while an item is on show. lngShowAcquired counts down one per
        /// call: a start value of 3 gives spinning calls at 2, 1 and 0, and the fourth call
        /// restores the item and clears pkiShowAcquired. This ends the display.
        /// </summary>
        private void UpdateShowAcquired(ref clsAnimLibrary libAnimations, ref clsViewer vwrViewer, ref clsDirectionMgr dirMgrHelper)
        {
            Matrix mtxTmpHRot = Matrix.Identity;
            if (pkiShowAcquired != null)
            {
                try
                {
                    pkiShowAcquired.lngShowAcquired -= 1;

                    // Restoring before nulling matters: after the null the item can no longer be
                    // reached, and later calls skip all work.
                    if (pkiShowAcquired.lngShowAcquired < 0)
                    {
                        pkiShowAcquired.RestoreAquired();
                        pkiShowAcquired = null;
                    }
                    else
                    {
                        // The rotation only advances when the item's index still equals the value
                        // stored on the previous call. If something else changed the index in
                        // between, this call only records the new value.
                        if (pkiShowAcquired.lngAcquiredHorzRotationIndex == pkiShowAcquired.pptPickItem.lngHorzRotationIndex)
                        {
                            pkiShowAcquired.pptPickItem.lngHorzRotationIndex += 8;
                            mtxTmpHRot = dirMgrHelper.GetDirectionItem(ref pkiShowAcquired.pptPickItem.lngHorzRotationIndex).mtxHorzRotation;

                            if (!pkiShowAcquired.blnComesFromArmory)
                            {
                                // Remington and Mossberg shotguns that do not come from the armory
                                // are shrunk to 0.45 and lowered by 10 units while spinning. All
                                // other items get the plain rotation.
                                if (pkiShowAcquired.lngPickItemType == clsLevelScriptMgr.cstNPCharType.cstRemingtonShotgun || pkiShowAcquired.lngPickItemType == clsLevelScriptMgr.cstNPCharType.cstMossbergShotgun)
                                {
                                    pkiShowAcquired.pptPickItem.mtxMainHorzRotation = Matrix.CreateScale(0.45f) * mtxTmpHRot * Matrix.CreateTranslation(new Vector3(0.0f, -10.0f, 0.0f));
                                }
                                else pkiShowAcquired.pptPickItem.mtxMainHorzRotation = mtxTmpHRot;
                            }
                            else pkiShowAcquired.pptPickItem.mtxMainHorzRotation = mtxTmpHRot;
                            // Rebuilds the item's screen transform from the new main rotation.
                            // Without it the spin would not show until some other update ran.
                            pkiShowAcquired.pptPickItem.StaticUpdateScreenCtrl(ref libAnimations, Matrix.Identity);
                        }
                        // Stores the index for the comparison on the next call. This runs whether
                        // or not a step was taken.
                        pkiShowAcquired.lngAcquiredHorzRotationIndex = pkiShowAcquired.pptPickItem.lngHorzRotationIndex;
                    }
                }
                catch (Exception Ex)
                {
                    strErrors = Ex.Message;
                }
            }
        }


        /// <summary>
        /// Resets the level manager for lngLevel and starts the level's script from its first
        /// entry. When blnSetLevelIntroTheatre is set, it also queues an intro bubble 20 ticks in.
        /// </summary>
        private void SetLevel(Int32 lngLevel)
        {
            String strLevelFile = "Levels\\Level";
            Int32 lngTimer = 0;

            try
            {
                oLevelMgr.SetLevel(lngLevel);
                // Only levels up to 6 load a script file here. The number is zero-padded to two
                // digits, so level 3 reads "Levels\Level03". For higher levels lvlScriptMgr keeps
                // whatever object it already holds.
                if (lngLevel <= 6)
                {
                    strLevelFile += lngLevel.ToString("00");
                    oLevelMgr.lvlScriptMgr = Content.Load<clsLevelScriptMgr>(strLevelFile);
                }

                // An index of -1 puts the script before its first entry, so the next advance lands
                // on entry 0.
                oLevelMgr.lvlScriptMgr.lngCurrentIndex = -1;
                oLevelMgr.ctlMobLevel.Reset();

                if (blnSetLevelIntroTheatre)
                {
                    lngTimer += 20;
                    oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(100007), lngDisplayCenterX - 200, lngDisplayCenterY - 80, lngTimer, 300, 0, pyrPlayer1.strPlayerName));
                }
            }
            catch (Exception Ex)
            {
                strErrors = Ex.Message;
            }

            // This is outside the try, so the map is switched on even when loading failed.
            blnCtrDrawMap = true;
        }


        /// <summary>
        /// Queues the stage-cleared scene with the player as the only puppet. The banner and the
        /// celebration start at tick 0, the wink at 160 and the input wait at 190. It then calls
        /// BGSongCutSort for the music.
        /// </summary>
        private void TheatreVictorEntrance()
        {
            Int32 lngTimer = 0;

            try
            {
                // Preparation
                lstTheatrePuppets.Clear();
                lstTheatrePuppets.Add(pyrPlayer1.pptPlayer);

                // Clearing first drops any events left from the level, so the banner starts this
                // scene's timeline at tick 0.
                oTheatreMgr.lstEvents.Clear();
                oTheatreMgr.lstEvents.Add(new clsVanishImage(txtImgStageCleared, lngDisplayCenterX - 100, lngDisplayCenterY - 50, lngTimer, 4000));
                oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("StandCelebStd01", 40, 0, lngTimer));
                lngTimer += 160;
                oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 0, lngTimer, 1));
                lngTimer += 30;
                // The input wait ID is derived from the level: level 3 gives 300100. The wink and
                // the input wait are offset from the banner by 160, and the wait by a further 30.
                oTheatreMgr.lstEvents.Add(new clsTheatreInput(lngTimer, 100000 * lngGameLevel + 100));

                BGSongCutSort();
            }
            catch (Exception Ex)
            {
                strErrors = Ex.Message;
            }
        }


        /// <summary>
        /// Builds the opening cutscene. The player drops by parachute, lands, puts the weapons away
        /// and then talks through a sequence of message bubbles and faces.
        /// </summary>
        private void TheatreGameIntro()
        {
            Boolean blnResult = false;
            Int32 lngTimer = 0;
            Int32 lngBoneIndex = 0;
            clsPuppet pptTmpParachute = new clsPuppet();

            try
            {
                lstTheatrePuppets.Clear();
                lstTheatrePuppets.Add(pyrPlayer1.pptPlayer);
                lngBoneIndex = pyrPlayer1.pptPlayer.GetBoneIndex("fplTorax");
                // The parachute is only attached when the torso bone is found with an index above
                // 0, so a bone at index 0 is treated as absent. It hangs from that bone of the
                // player's puppet.
                if (0 < lngBoneIndex)
                {
                    blnResult = pptTmpParachute.LoadModel("Parachute", 0.8f, cstPuppetShaderType.cstPuppetNoTxt, ref dirMgrHelper, ref libAnimations, Content, grpGraphics.GraphicsDevice);
                    pptTmpParachute.blnTheatreUpdate = true;
                    pptTmpParachute.blnIsVisibleToPlayer = true;
                    pptTmpParachute.pptParent = pyrPlayer1.pptPlayer;
                    pptTmpParachute.strParentBone = "fplTorax";
                    pptTmpParachute.lngParentBoneIndex = lngBoneIndex;
                    pptTmpParachute.SetNextAnimation("ParachuteSetup", 1);
                    lstTheatrePuppets.Add(pptTmpParachute);
                }
            }
            catch(Exception errCreateParachute)
            {
                // The parachute has its own try block, so a failed model load still lets the scene
                // below be built, only without the parachute.
                strErrors = errCreateParachute.Message;
            }


            try
            {
                // Places the player high above the floor for the drop. The height is 865 times the
                // puppet scale plus 1690.00006, so a scale of 1 gives about 2555.
                pyrPlayer1.pptPlayer.dblPuppetHeight = 865f * pyrPlayer1.pptPlayer.dblPuppetScale + 910f + 780.00006f;
                pyrPlayer1.pptPlayer.vecPosition.Y = pyrPlayer1.pptPlayer.dblPuppetHeight;
                pyrPlayer1.pptPlayer.blnAnimationActive = false;
                // -1 leaves no weapon drawn. Each weapon is then moved to its fold bone and given
                // its fold animation, so the player lands unarmed.
                pyrPlayer1.lngDrawnWeaponIndex = -1; 
                foreach (IWeapon wpnWeapon in pyrPlayer1.lstWeapons)
                {
                    wpnWeapon.pptWeapon.blnAnimationActive = false;
                    wpnWeapon.pptWeapon.strParentBone = wpnWeapon.strBoneSetupFold;
                    wpnWeapon.pptWeapon.lngParentBoneIndex = 0;
                    wpnWeapon.pptWeapon.SetNextAnimation(wpnWeapon.strAnimationSetupFold, 1);
                }

                // Prepare the theatre
                // We have to get rid of the initial events
                oTheatreMgr.lstEvents.Clear();
                // Timeline ticks: fly at 0, viewer turn at 120, Prch01 at 170, ParachuteLand01 at
                // 353 (170 + 183), ParachuteLand02 at 400 (440 - 40), then stand at 440.
                oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("PrchFly01", 16, 0, lngTimer));
                lngTimer += 120;
                oTheatreMgr.lstEvents.Add(new clsRotateViewer(-dirMgrHelper.lngQuarterRound, 3, lngTimer));
                lngTimer += 50;

                // Let's start the description of the theatre
                oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("Prch01", 16, 0, lngTimer));
                oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("ParachuteLand01", 16, 1, lngTimer + 183));
                lngTimer += 270;
                // Subtracting 40 places this event before the stand at 440 that is queued after
                // it, so events do not have to be added in time order.
                oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("ParachuteLand02", 20, 1, lngTimer - 40));
                oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("Prch2StandStd01", 20, 0, lngTimer));
                lngTimer += 60;
                oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 1, lngTimer, 20));
                oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("StandRemPrchStd01", 20, 0, lngTimer));
                lngTimer += 100;
                oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("WalkFrntSlowPhone01", 10, 0, lngTimer));
                // The walk and the camera move both start at tick 600.
                oTheatreMgr.lstEvents.Add(new clsMoveViewerCam(clsAgainstTheDeadGame.cstCameraGameIntroZoom, 1, -90, 1, -100, 1, lngTimer));
                lngTimer += 20;
                oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 0, lngTimer + 10, 46));

                oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(100001),
                    lngDisplayCenterX - 240, lngDisplayCenterY - 200, lngTimer, 2460, 0, pyrPlayer1.strPlayerName));
                lngTimer += 2;
                // The input wait comes 2 ticks after the first bubble at 620. The later bubbles
                // then start at 683, 904 and 961.
                oTheatreMgr.lstEvents.Add(new clsTheatreInput(lngTimer, 100001));
                lngTimer += 61;

                oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(100002),
                    lngDisplayCenterX - 240, lngDisplayCenterY - 120, lngTimer, 2440, 1, oMsgMgr.GetMsg(35).strMessage));
                lngTimer += 221;
                    oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 0, lngTimer + 10, 42));

                oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(100003),
                    lngDisplayCenterX - 240, lngDisplayCenterY + 20, lngTimer, 2420, 0, pyrPlayer1.strPlayerName));
                lngTimer += 57;


                oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(100004),
                    lngDisplayCenterX - 80, lngDisplayCenterY + 100, lngTimer, 2400, 1, oMsgMgr.GetMsg(35).strMessage));
                lngTimer += 10;
                oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 1, lngTimer, 20));


                // From 971 on, talk and wink events repeat in steps of 240 (winks at 1451, 1941,
                // 2191 and 2621, each followed by talk 10 ticks later). The animation loop is
                // queued at 2381.
                lngTimer += 240;
                oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 0, lngTimer, 150));

                lngTimer += 240;
                oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 1, lngTimer, 20));
                lngTimer += 10;
                oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 0, lngTimer, 150));

                lngTimer += 240;
                oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 0, lngTimer, 150));

                lngTimer += 240;
                oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 1, lngTimer, 20));
                lngTimer += 10;
                oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 0, lngTimer, 150));

                lngTimer += 240;
                oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 1, lngTimer, 20));
                lngTimer += 10;
                oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 0, lngTimer, 150));
                lngTimer += 180;
                oTheatreMgr.lstEvents.Add(new clsTheatreAnimLoop(1, 0, lngTimer));

                lngTimer += 240;
                oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 1, lngTimer, 20));
                lngTimer += 10;
                oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 0, lngTimer, 150));
            }
            catch (Exception errTheatre)
            {
                strErrors = errTheatre.Message;
            }
        }


        /// <summary>
        /// Starts the closing arrest scene. The player faces direction 0 with weapon 0 in hand, the
        /// bosses join the puppet list, and an input wait 11 ticks in holds the scene. The camera
        /// is then aimed between the player and the first boss.
        /// </summary>
        private void TheatreFinalClip()
        {
            Int32 lngTimer = 0;
            Vector3 vecBossCentre = pyrPlayer1.pptPlayer.vecPosition;

            try
            {
                BGPlaySong(cstPlayingSong.cstSongIntro);

                oTheatreMgr.lstEvents.Clear();
                // Clearing thrInput together with the events drops any pending input wait from an
                // earlier scene.
                oTheatreMgr.thrInput = null;
                pyrPlayer1.pptPlayer.blnAnimationActive = false;
                pyrPlayer1.pptPlayer.lngHorzRotationIndex = 0;
                pyrPlayer1.pptPlayer.lngHairPrevPuppetRotIndex = 0;
                pyrPlayer1.ChangeWeaponImmediate(0);

                lstTheatrePuppets.Clear();
                lstTheatrePuppets.Add(pyrPlayer1.pptPlayer);
                lstTheatrePuppets.AddRange(lstTheatreBosses);

                if (0 < lstTheatreBosses.Count) vecBossCentre = lstTheatreBosses[0].vecPosition;

                lngTimer += 1;
                oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("UnderArrest02", 30, 0, lngTimer));
                lngTimer += 10;
                oTheatreMgr.lstEvents.Add(new clsTheatreInput(lngTimer, 600061));

                vwrViewer.vwrCameraMan.lngZoomTarget = cstCameraAimZoom;
                vwrViewer.vwrCameraMan.lngZoomSpeed = 1;
                vwrViewer.vwrCameraMan.lngHeightTarget = 200;
                vwrViewer.vwrCameraMan.lngHeightSpeed = 1;
                vwrViewer.vwrCameraMan.lngRightSideTarget = 0;
                // The cast binds before the division, so the Z gap is truncated first and then
                // halved as an integer. A gap of 301.7 gives 301, then 150. The camera starts that
                // far to one side and eases back to a target of 0 at speed 2.
                vwrViewer.vwrCameraMan.lngRightSide -= (Int32)(pyrPlayer1.pptPlayer.vecPosition.Z - vecBossCentre.Z) / 2;
                vwrViewer.vwrCameraMan.lngRightSideSpeed = 2;
                // The camera follows two items, the player and this copy of the boss centre, with
                // soft follow.
                vwrViewer.vwrCameraMan.vecSecondItemPos = Vector3.Zero + vecBossCentre;
                vwrViewer.vwrCameraMan.lngFollowItems = clsViewerCameraMan.cstFollowItems.cstFollowTwoItems;
                vwrViewer.vwrCameraMan.lngFollowMode = clsViewerCameraMan.cstFollowMode.cstSoftFollow;
                vwrViewer.vwrCameraMan.lngHorzDirDeltaTarget = 0;
                vwrViewer.vwrCameraMan.lngHorzDirDeltaSpeed = 5;

                // Switches off the next-weapon, score and map overlays for the scene.
                blnCtrDrawNextWeapon = false;
                blnCtrDrawScore = false;
                blnCtrDrawMap = false;
            }
            catch (Exception Ex)
            {
                strErrors = Ex.Message;
            }

        }


        /// <summary>
        /// Appends the opening dialogue for levels 3 and 5 to the current event list without
        /// clearing it. Any other level adds nothing. There is no try block here.
        /// </summary>
        private void TheatreStartLevelDialog()
        {
            Int32 lngTimed = 0;
            Int32 lngCounter;

            switch (lngGameLevel)
            {
                case 3:
                    // Level 3 shows two player bubbles, at ticks 150 and 840.
                    lngTimed += 150;
                    oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(300001),
                        lngDisplayCenterX - 120, lngDisplayCenterY + 190, lngTimed, 660, 0, pyrPlayer1.strPlayerName));
                    lngTimed += 690;
                    oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(300002),
                        lngDisplayCenterX - 300, lngDisplayCenterY + 190, lngTimed, 330, 0, pyrPlayer1.strPlayerName));
                    break;

                case 5:
                    // Level 5 alternates between the player and a second speaker, whose name comes
                    // from message 35, at ticks 150, 300, 890 and 1040.
                    lngTimed += 150;
                    oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(500001),
                        lngDisplayCenterX - 290, lngDisplayCenterY + 190, lngTimed, 670, 0, pyrPlayer1.strPlayerName));
                    lngTimed += 150;
                    oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(500002),
                        lngDisplayCenterX + 200, lngDisplayCenterY + 190, lngTimed, 570, 1, oMsgMgr.GetMsg(35).strMessage));
                    lngTimed += 590;
                    oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(500003),
                        lngDisplayCenterX - 200, lngDisplayCenterY + 190, lngTimed, 660, 0, pyrPlayer1.strPlayerName));
                    lngTimed += 150;
                    oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(500004),
                        lngDisplayCenterX + 200, lngDisplayCenterY + 206, lngTimed, 490, 1, oMsgMgr.GetMsg(35).strMessage));
                    // The loop makes 24 short bubbles of message 500005 in two rows, starting at
                    // 1040. The upper row starts every 32 ticks and the lower row 16 ticks later,
                    // so the last one starts at 1408. Next(-3, 4) gives -3 to 3, which shifts each
                    // bubble by up to 96 pixels either way.
                    for (lngCounter = 0; lngCounter < 12; lngCounter++)
                    {
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(500005),
                            lngDisplayCenterX + 200 + rndRandomMgr.Next(-3, 4) * 32, lngDisplayCenterY + 166, lngTimed + lngCounter * 32, 64, 1, ""));
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(500005),
                            lngDisplayCenterX + 200 + rndRandomMgr.Next(-3, 4) * 32, lngDisplayCenterY + 272, lngTimed + lngCounter * 32 + 16, 64, 1, ""));
                    }
                    // The final bubble starts at 1530.
                    lngTimed += 490;
                    oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(500006),
                        lngDisplayCenterX + 200, lngDisplayCenterY + 190, lngTimed, 490, 1, oMsgMgr.GetMsg(35).strMessage));
                    break;
            }
        }


        /// <summary>
        /// Only runs after level 4. It loads the end-clip map, places the player, two zombies and a
        /// chest, and switches to the theatre phase with the curtain up. It then queues two winks
        /// and an input wait, eases the camera in and starts the credits.
        /// </summary>
        private void LoadMovieClip()
        {
            Int32 lngUpperX = 0;
            Int32 lngUpperY = 0;
            Int32 lngUpperZ = 0;
            Int32 lngCellIndexX = 0;
            Int32 lngCellIndexY = 0;
            Int32 lngCellIndexZ = 0;
            Int32 lngTimer = 0;
            Vector3 vecPosition = Vector3.Zero;
            clsPuppet pptTmp = null;


            if (4 < lngGameLevel)
            {
                try
                {
                    BGPlaySong(cstPlayingSong.cstSongSlow);

                    mapWorldMap = Content.Load<cls3DMap>("Labyrinths\\MovieEndClip");
                    mapWorldMap.MaxCoords(ref lngUpperX, ref lngUpperY, ref lngUpperZ);
                    // The labyrinth object is created on first use and rebuilt from the new map
                    // afterwards.
                    if (lbrWorldMap == null)
                    {
                        lbrWorldMap = new clsLabyrinth(mapWorldMap, 40, null,
                            ref lstShaders, Content, this.GraphicsDevice);
                    }
                    else
                    {
                        lbrWorldMap.ReCreate(mapWorldMap, 40, null, ref lstShaders, Content, this.GraphicsDevice);
                    }

                    lngCurtainPhase = cstCurtainPhase.cstCurtainUp;
                    lngGamePhase = cstGamePhase.cstGameTheatre;
                    oMyCurrentWnd = null;
                    // The scene anchor is the map's upper X and Z scaled by 650 with Z doubled
                    // less 2. Upper X = 3 and Z = 4 give (1950, 0, 3900), and the player keeps its
                    // height and stands at Z 4550.
                    vecPosition = new Vector3(lngUpperX, 0, lngUpperZ * 2 - 2) * 650.0f;
                    vecPosition.Y = pyrPlayer1.pptPlayer.vecPosition.Y;
                    pyrPlayer1.pptPlayer.vecPosition = new Vector3(0, 0, 650) + vecPosition;
                    pyrPlayer1.pptPlayer.lngHorzRotationIndex = 0;

                    lstTheatreBosses.Clear();
                    if (0 < mobEnemies.lstNPChars.Count)
                    {
                        mobEnemies.lstCachedChars.AddRange(mobEnemies.lstNPChars);
                        mobEnemies.lstNPChars.Clear();
                    }

                    vecPosition += new Vector3(120.0f, 0, -150f);
                    // The cell indices are still their initial zeros for this first zombie. They
                    // are only computed from the position for the second one.
                    mobEnemies.AddNPChar(new clsNPCDistItem(clsLevelScriptMgr.cstNPCharType.cstZombie01A, vecPosition,
                        lngCellIndexX, lngCellIndexY, lngCellIndexZ, dirMgrHelper.lngHalfRound, clsLevelScriptMgr.cstNPCharType.cstNone), ref dirMgrHelper, ref libAnimations, Content, this.GraphicsDevice);
                    pptTmp = mobEnemies.lstNPChars[mobEnemies.lstNPChars.Count - 1].pptNPChar;
                    // The two zombies face half a turn minus and plus one eighth of a turn, which
                    // is symmetric about the half turn.
                    pptTmp.lngHorzRotationIndex = dirMgrHelper.lngHalfRound - dirMgrHelper.lngQuarterRound / 2;
                    pptTmp.SetNextAnimation("ILost00", 1);
                    lstTheatreBosses.Add(pptTmp);
                    lstTheatrePuppets.Add(pptTmp);
                    mobEnemies.lngBossIndex = mobEnemies.lstNPChars.Count - 1;

                    vecPosition += new Vector3(-240.0f, 0, -80.0f);
                    lbrWorldMap.IdentifyCellPosition(vecPosition, out lngCellIndexX, out lngCellIndexY, out lngCellIndexZ);
                    mobEnemies.AddNPChar(new clsNPCDistItem(clsLevelScriptMgr.cstNPCharType.cstZombie02A, vecPosition,
                        lngCellIndexX, lngCellIndexY, lngCellIndexZ, dirMgrHelper.lngHalfRound, clsLevelScriptMgr.cstNPCharType.cstNone), ref dirMgrHelper, ref libAnimations, Content, this.GraphicsDevice);
                    pptTmp = mobEnemies.lstNPChars[mobEnemies.lstNPChars.Count - 1].pptNPChar;
                    pptTmp.lngHorzRotationIndex = dirMgrHelper.lngHalfRound + dirMgrHelper.lngQuarterRound / 2;
                    pptTmp.SetNextAnimation("Zombie02StandEnd", 1);
                    lstTheatreBosses.Add(pptTmp);
                    lstTheatrePuppets.Add(pptTmp);


                    // The chest is loaded once and kept in pptChest01 for later calls. It is set
                    // 135 units from the first boss on X and Z at a fixed height of 180.
                    if (pptChest01 == null)
                    {
                        pptChest01 = new clsPuppet();
                        pptChest01.LoadModel("Chest01", 0.9f, cstPuppetShaderType.cstPuppetNoTxt, ref dirMgrHelper, ref libAnimations, Content, this.GraphicsDevice);
                    }
                    if (pptChest01 != null)
                    {
                        pptChest01.SetNextAnimation("ChestOpen", 1);
                        vecPosition = lstTheatreBosses[0].vecPosition + new Vector3(-135.0f, 0, 135);
                        pptChest01.vecPosition = vecPosition;
                        pptChest01.vecPosition.Y = 180.0f;
                        pptChest01.blnTheatreUpdate = true;
                        pptChest01.blnIsVisibleToPlayer = true;
                        pptChest01.lngHorzRotationIndex = 3 * (dirMgrHelper.lngQuarterRound / 2);
                        // Only lstTheatreBosses was cleared above. lstTheatrePuppets is appended
                        // to, so it also keeps whatever it held before this call.
                        lstTheatreBosses.Add(pptChest01);
                        lstTheatrePuppets.Add(pptChest01);
                    }

                    mclEndCell.lngIndexX = 0;
                    mclEndCell.lngIndexZ = 0;

                    lngTimer += 10;
                    oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 1, lngTimer, 10));
                    lngTimer += 10;
                    oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 2, lngTimer, 10));
                    lngTimer += 10;
                    // The input wait starts at tick 30, after winks at 10 and 20. The extra true
                    // argument is passed to the wait event.
                    oTheatreMgr.lstEvents.Add(new clsTheatreInput(lngTimer, 900001, true));


                    blnTheatreBossHasViewer = false;
                    // Each camera value starts 3 away from its target (zoom 197 toward 200, height
                    // 133 toward 130, side and direction 3 toward 0) and moves at speed 1, which
                    // gives a short settling move onto the player.
                    vwrViewer.vwrCameraMan.lngFollowItems = clsViewerCameraMan.cstFollowItems.cstFollowSingeItem;
                    vwrViewer.vwrCameraMan.lngFollowMode = clsViewerCameraMan.cstFollowMode.cstHardFollow;
                    vwrViewer.vwrCameraMan.lngHorzDirDeltaTarget = 0;
                    vwrViewer.vwrCameraMan.lngHorzDirDeltaSpeed = 1;
                    vwrViewer.vwrCameraMan.lngHorzDirDelta = 3;
                    vwrViewer.vwrCameraMan.lngZoomTarget = 200;
                    vwrViewer.vwrCameraMan.lngZoom = vwrViewer.vwrCameraMan.lngZoomTarget - 3;
                    vwrViewer.vwrCameraMan.lngZoomSpeed = 1;
                    vwrViewer.vwrCameraMan.lngHeightTarget = 130;
                    vwrViewer.vwrCameraMan.lngHeight = vwrViewer.vwrCameraMan.lngHeightTarget + 3;
                    vwrViewer.vwrCameraMan.lngRightSideTarget = 0;
                    vwrViewer.vwrCameraMan.lngRightSideSpeed = 1;
                    vwrViewer.vwrCameraMan.lngRightSide = 3;

                    #region Win Edition
                    // The credits are created at this point, and the first text is added right
                    // away.
                    oMyCredits = new clsCreditTextCol(lngDisplayCenterX - 300, lngDisplayCenterY, fntCreditFont);
                    oMyCredits.AddNextCreditText();
                    #endregion
                }
                catch (Exception Ex)
                {
                    strErrors = Ex.Message;
                }
            }
        }
    }
}
