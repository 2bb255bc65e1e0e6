/*
 * Builds the game's scripted cut-scenes. One method takes a scene number, empties the shared
 * theatre event list and the staged puppet list, and refills both with timed animations, facial
 * expressions, speech bubbles, camera moves, menus and smoke sprites for that scene. Scenes chain
 * through clsTheatreInput events, each of which carries the number of the scene to build next, so
 * a story runs through a sequence of cases such as 400051 to 400059. State crosses calls through
 * fields rather than locals: lstTheatreBosses holds the cast between steps, vecGarbage1 and
 * vecGarbage2 hold saved positions, and the camera, phase and HUD flags set in one case stay in
 * force for the next. Within a case the puppet list has to be filled before any event that names a
 * puppet by index, and the tick cursor only moves forward, so the order of the Add calls decides
 * both who is addressed and when.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace AgainstTheDead
{
    public partial class clsAgainstTheDeadGame : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Builds one cut-scene step, chosen by lngLoadPlay, and schedules its timed events on
        /// oTheatreMgr.lstEvents. lngMark is the running timeline cursor. Each event gets the
        /// cursor's value at the moment it is added, so the relative offsets between the Add calls
        /// set the pacing. A clsTheatreInput event names the scene number to load next, which
        /// chains the cases into a story. A number that matches no case leaves the event list and
        /// the puppet list empty. Any exception is stored in strErrors instead of being thrown.
        /// </summary>
        private void TheatreSubPlay(int lngLoadPlay, Boolean blnClearInput)
        {
            // The cursor starts at 0 on every call, so each scene's ticks count from that scene's
            // own start and nothing carries over from the case that linked here. A case that never
            // advances it, such as 100052's first event at lngMark + 10, schedules from tick 0.
            int lngMark = 0;
            // vecLocation is scratch space for the boss-minus-player offset used by the facing
            // blocks, and for each guard's spot in 200101.
            Vector3 vecLocation = Vector3.Zero;
            // vecTgtLocation has several roles. In 200101 it is a world position, in 300051 the
            // first guard's position, and in 600062 and 600063 a projected screen point. If the
            // projection throws, it keeps this zero value and the smoke is drawn around screen
            // point 0,0.
            Vector3 vecTgtLocation = Vector3.Zero;

            // lngHorzDir is filled by GetItemByTangent in the facing blocks. 200101 also uses it
            // for each guard's computed facing.
            int lngHorzDir = 0;
            // lngIndex drives the guard, crowd-bubble and smoke loops. In 200102 it also serves
            // directly as the puppet index of each laughing guard.
            int lngIndex = 0;
            // lngExtraIndex is a loop counter over NPCs. In 200101 it holds the list position of
            // the seated character, and in 400057 it holds the ±340 sideways bubble shift.
            int lngExtraIndex = 0;
            // Only 200055 sets lngFirstWeaponIndex. It keeps the list position of the first staged
            // weapon puppet.
            int lngFirstWeaponIndex = 0;

            // lngMaxX and lngGateIndex are both filled by MaxCoords in 200101. In 400059,
            // lngGateIndex is reused to hold the player's lab Y layer during the gate scan.
            int lngMaxX = 0;
            int lngGateIndex = 0;

            // lngFrontBaseZ is filled by MaxCoords and feeds the Z of the seated character's spot.
            // lngLastWorldCellZ holds the player's lab Z layer in 400059.
            int lngFrontBaseZ = 0;
            int lngLastWorldCellZ = 0;
            // These three cell indices are computed once from vecTgtLocation in 200101 and then
            // passed to every NPC added in that case.
            int lngCellPosX = 0;
            int lngCellPosY = 0;
            int lngCellPosZ = 0;

            // strSubCycle is spliced into each guard's animation name, so it has to hold a suffix
            // for which both StandGuardL and StandGuardR animations exist.
            String strSubCycle = "01";
            // pptGarbage is a temporary handle on each NPC's weapon puppet in 200051 and 200055.
            // Changing its flags changes the weapon puppet itself.
            clsPuppet pptGarbage = null;
            // pptICrystal is reassigned to whichever puppet a case is setting up. It starts as
            // null on every call, so in any case that does not assign it, the null checks before
            // the prop placement fail.
            clsPuppet pptICrystal = null;
            // This default type is overwritten in every pass of the 200101 guard switch before it
            // is used.
            clsLevelScriptMgr.cstNPCharType lngTempNPCType = clsLevelScriptMgr.cstNPCharType.cstZombie01A;
            // lngX has two jobs: the message number chosen by the trial-mode test in 200102, and
            // the ref argument FindGate fills in 400059.
            int lngX = 0;

            // errLoading keeps the caught exception only long enough to copy its message into
            // strErrors. Each later failure in the same call replaces the previous message.
            Exception errLoading;

            // The outer try catches whatever the inner try blocks do not wrap, such as a boss
            // index that is out of range in the camera or event code.
            try
            {
                #region Setup Common
                // Clearing here removes any events from an earlier call that are still in the
                // list, including lines that a case queued after its own input link.
                oTheatreMgr.lstEvents.Clear();
                // When blnClearInput is false, a pending input link survives the reload. Only a
                // true value drops it.
                if (blnClearInput) { oTheatreMgr.thrInput = null; }
                // The puppet list is rebuilt from scratch in every case. The integer puppet index
                // passed to animation and expression events is a position in this list, so the
                // order of the Add calls below decides who index 0, 1, 2 and so on refers to.
                lstTheatrePuppets.Clear();
                // Player animation is paused here so the scene's own clsTheatreAnimation events
                // decide what the player plays.
                pyrPlayer1.pptPlayer.blnAnimationActive = false;
                // This flag is set for every scene number, including ones that match no case.
                // 200101 sets it again after it rebuilds the map.
                lbrWorldMap.blnEchoProcExpress = true;
                #endregion

                // The scene numbers are grouped in blocks of 100000. Every case ending in 100
                // (100100, 200100, 300100, 400100, 500100) sets the theatre phase, starts a song,
                // writes the ini file and links to the next number 30 ticks later.
                switch (lngLoadPlay)
                {
                    #region Intro

                    #region Manhunt
                    // Opening scene. Index 0 is the player, and no other puppet is staged.
                    case 100001:
                        // Only the player is staged, so every event in this case targets puppet
                        // index 0.
                        lstTheatrePuppets.Add(pyrPlayer1.pptPlayer);

                        // Height scales with the puppet scale. For example, a scale of 0.5 gives
                        // 432.5, and Y is then set to that height.
                        pyrPlayer1.pptPlayer.dblPuppetHeight = 865 * pyrPlayer1.pptPlayer.dblPuppetScale;
                        pyrPlayer1.pptPlayer.vecPosition.Y = pyrPlayer1.pptPlayer.dblPuppetHeight;
                        // Z is put back to 0, and the height from the line above becomes Y, so the
                        // player starts from a known point whatever the previous scene left.
                        pyrPlayer1.pptPlayer.vecPosition.Z = 0;
                        pyrPlayer1.pptPlayer.lngCurrentLoop = 0;
                        // The lab cell indices are refreshed from the new position so later cell
                        // lookups match where the player now stands.
                        lbrWorldMap.IdentifyCellPosition(pyrPlayer1.pptPlayer.vecPosition, out pyrPlayer1.pptPlayer.lngLabPositionX, out pyrPlayer1.pptPlayer.lngLabPositionY, out pyrPlayer1.pptPlayer.lngLabPositionZ);
                        // The first animation targets puppet 0 at tick 0, so it is queued before
                        // any camera move or line.
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("PhoneCallElevator01", 16, 0, lngMark)); 
                        // Both camera moves start 128 ticks after the cursor. The
                        // second one starts 6 ticks after the first.
                        oTheatreMgr.lstEvents.Add(new clsMoveViewerCam(cstCameraGameIntroZoom02, 1, 121, 1, -100, 1, lngMark + 128));
                        lngMark += 6;
                        oTheatreMgr.lstEvents.Add(new clsMoveViewerCam(cstCameraGameIntroZoom02, 1, cstCameraGameIntroHeight02, 1, -100, 1, lngMark + 128));
                        lngMark += 40;
                        // The talk expression starts at lngMark + 10 = 56, 10 ticks after the
                        // bubble at 46, so the mouth moves only once the text is up.
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 0, lngMark + 10, 92));
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(100005), lngDisplayCenterX - 200,
                            lngDisplayCenterY - 200, lngMark, 2440, 0, pyrPlayer1.strPlayerName));
                        lngMark += 2;
                        // The input link is scheduled 2 ticks after the first speech bubble, while
                        // the remaining lines of this scene are still queued after it.
                        oTheatreMgr.lstEvents.Add(new clsTheatreInput(lngMark, 100002));
                        // Traced from 0, the cursor reaches 48 at the input link. The later events
                        // land at 138, 198, 208, 448, 458, 598 and 658, all of them after the
                        // link.
                        lngMark += 90;
                        // The speaker label is the text of message 35, not a literal, so it
                        // follows the message table.
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(100006), lngDisplayCenterX - 200,
                            lngDisplayCenterY - 90, lngMark, 2420, 1, oMsgMgr.GetMsg(35).strMessage));
                        lngMark += 60;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 0, lngMark, 20));
                        lngMark += 10;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 0, lngMark, 90));
                        lngMark += 240;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 0, lngMark, 20));
                        lngMark += 10;
                        // The phone-turn animation is queued at tick 458 on puppet 0, between two
                        // winks at 448 and 598.
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("StandCellPhoneTurn01", 40, 0, lngMark));
                        lngMark += 140;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 0, lngMark, 20));
                        lngMark += 60;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 0, lngMark, 90));
                        // The camera starts away from its targets (zoom -452, height 123) so the
                        // intro opens with a visible approach.
                        vwrViewer.vwrCameraMan.lngZoomTarget = cstCameraGameIntroZoom02;
                        // Zoom and height are set directly, away from their targets, without
                        // setting any speed. The approach therefore uses whatever zoom and height
                        // speeds the camera already has.
                        vwrViewer.vwrCameraMan.lngZoom = -452;
                        vwrViewer.vwrCameraMan.lngHeightTarget = cstCameraGameIntroHeight02;
                        vwrViewer.vwrCameraMan.lngHeight = 123;
                        // The rotation target is one and a half quarter rounds in the negative
                        // direction.
                        vwrViewer.vwrCameraMan.lngHorzDirDeltaTarget = -dirMgrHelper.lngQuarterRound * 6 / 4;
                        break;
                    #endregion

                    #region Corridor
                    case 100002:
                        // This case only hands over to the close-curtains phase. After the curtain
                        // the game enters the on-marks phase in normal mode and flags that a level
                        // intro scene is due.
                        lngOnMarksPhase = cstOnMarksPhase.cstNormal;
                        // The follow-up phase and the on-marks mode are stored before lngGamePhase
                        // is switched, so by the time the close-curtains phase is in effect, its
                        // destination is already set.
                        lngCloseCurtainsNextPhase = cstGamePhase.cstOnMarks;
                        lngGamePhase = cstGamePhase.cstGameTheatreCloseCurtains;
                        // No puppets or events are added, so after this case both lists stay
                        // empty. Only the phase fields and the level-intro flag change.
                        blnSetLevelIntroTheatre = true;
                        break;
                    #endregion

                    #region Zombie
                    case 100051:
                        //Show intro message
                        BGPlaySong(cstPlayingSong.cstSongBoss);
                        // Index 0 is the player. The bosses follow from index 1 in their
                        // lstTheatreBosses order.
                        lstTheatrePuppets.Add(pyrPlayer1.pptPlayer);
                        // AddRange keeps the bosses' order, so a change to lstTheatreBosses
                        // elsewhere moves every index from 1 up.
                        lstTheatrePuppets.AddRange(lstTheatreBosses);

                        // The phase is switched after the song and the cast are in place, and
                        // before any event is queued.
                        lngGamePhase = cstGamePhase.cstGameTheatre;
                        // Traced from 0, the events fall at 15 (animation), 55 (talk), 47
                        // (bubble), 137 (wink), 167 (talk), 159 (bubble and input link) and 249
                        // (final wink).
                        lngMark += 15;
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("UnderArrest01", 35, 0, lngMark));
                        lngMark += 30;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 0, lngMark + 10, 90));
                        lngMark += 2;
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(100051), lngDisplayCenterX + 180,
                            lngDisplayCenterY - 160, lngMark, 2460, 0, pyrPlayer1.strPlayerName));
                        lngMark += 90;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 0, lngMark, 20));
                        lngMark += 20;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 0, lngMark + 10, 90));
                        lngMark += 2;
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(100052), lngDisplayCenterX + 180,
                            lngDisplayCenterY - 80, lngMark, 2440, 0, pyrPlayer1.strPlayerName));
                        // The input link shares tick 159 with the second bubble. Only the wink at
                        // 249 is queued after it.
                        oTheatreMgr.lstEvents.Add(new clsTheatreInput(lngMark, 100052));
                        lngMark += 90;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 0, lngMark, 20));

                        // The weapon is switched at once, without animation, before the facing is
                        // set.
                        pyrPlayer1.ChangeWeaponImmediate(0);
                        // The facing is only set when at least one boss exists. Without one, the
                        // player and enemies keep their current rotation.
                        if (0 < lstTheatreBosses.Count) 
                        {
                            // This is a world-space offset. For example, a boss at (0, 0, 1000)
                            // and a player at (0, 0, 0) give (0, 0, 1000), and (-0, -1000) is
                            // passed to the tangent lookup.
                            vecLocation = lstTheatreBosses[0].vecPosition - pyrPlayer1.pptPlayer.vecPosition;
                            // The offset is negated before the tangent lookup, so lngHorzDir is
                            // the direction from the boss back toward the player, as the rotation
                            // index expects.
                            dirMgrHelper.GetItemByTangent(-vecLocation.X, -vecLocation.Z, out lngHorzDir);
                            pyrPlayer1.pptPlayer.lngHorzRotationIndex = lngHorzDir;
                            // Adding half a round turns every enemy to face the opposite way from
                            // the player, so they face each other.
                            lngHorzDir += dirMgrHelper.lngHalfRound;
                            // Every NPC, not only the boss, gets both the current and the target
                            // rotation. Setting only one would let the AI turn them back.
                            for (lngExtraIndex = 0; lngExtraIndex < mobEnemies.lstNPChars.Count; lngExtraIndex++)
                            {
                                // Every NPC in mobEnemies, not only the one in lstTheatreBosses,
                                // gets the same facing, so a crowd of enemies all turns the same
                                // way.
                                mobEnemies.lstNPChars[lngExtraIndex].pptNPChar.lngHorzRotationIndex = lngHorzDir;
                                mobEnemies.lstNPChars[lngExtraIndex].lngTargetHorzRotationIndex = lngHorzDir;
                            }
                        }

                        // Zoom and height get targets and a speed of 2, but their current values
                        // are left as they were, so the camera eases from wherever the previous
                        // scene left it.
                        vwrViewer.vwrCameraMan.lngZoomTarget = -600;
                        vwrViewer.vwrCameraMan.lngZoomSpeed = 2;
                        vwrViewer.vwrCameraMan.lngHeightTarget = 100;
                        vwrViewer.vwrCameraMan.lngHeightSpeed = 2;
                        // The rotation target is nine tenths of a half round, short of a full
                        // about-face.
                        vwrViewer.vwrCameraMan.lngHorzDirDeltaTarget = dirMgrHelper.lngHalfRound * 9 / 10;
                        vwrViewer.vwrCameraMan.lngHorzDirDeltaSpeed = 22;
                        break;
                    // Puppet index 1 is the first boss, and it speaks this line.
                    case 100052:
                        //Finished intro message
                        lstTheatrePuppets.Add(pyrPlayer1.pptPlayer);
                        lstTheatrePuppets.AddRange(lstTheatreBosses);
                        // This talk expression targets puppet 1, the first boss, at tick 10. The
                        // boss animation starts at 2 and the bubble at 4.
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 1, lngMark + 10, 80));
                        lngMark += 2;
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("ZombieWorks4Me01", 35, 1, lngMark));
                        lngMark += 2;
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(100053), lngDisplayCenterX + 180,
                            lngDisplayCenterY - 160, lngMark, 2460, 2, "Greg"));
                        lngMark += 46;
                        // The input link sits at tick 50. The boss's wink at 86 only plays if the
                        // scene is still running then.
                        oTheatreMgr.lstEvents.Add(new clsTheatreInput(lngMark, 100053));
                        lngMark += 36;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 1, lngMark, 20));

                        // The boss takes over the camera for this exchange. The next case gives it
                        // back.
                        blnTheatreBossHasViewer = true;
                        // The rotation target is a full half round at speed 2, with no current
                        // delta set, so the camera turns from its present delta.
                        vwrViewer.vwrCameraMan.lngHorzDirDeltaTarget = dirMgrHelper.lngHalfRound;
                        vwrViewer.vwrCameraMan.lngHorzDirDeltaSpeed = 2;
                        vwrViewer.vwrCameraMan.lngZoomTarget = -680;
                        // Zoom starts 2 units past its target and height 2 units below its target.
                        // No zoom or height speed is set here, so the speeds left by 100051 (2
                        // each) still apply.
                        vwrViewer.vwrCameraMan.lngZoom = -682;
                        vwrViewer.vwrCameraMan.lngHeight = 150;
                        vwrViewer.vwrCameraMan.lngHeightTarget = 152;
                        break;
                    // This ends the encounter. The camera offsets are reset to their play values
                    // before attack mode is set, and the player returns to standing.
                    case 100053:
                        blnTheatreBossHasViewer = false;
                        vwrViewer.vwrCameraMan.lngZoom = 0;
                        // Height 60 and zoom and delta 0 are the values restored at the end of
                        // every encounter (100053, 200056, 300054, 400059, 500054).
                        // SetCameraInAttackMode then runs on that baseline.
                        vwrViewer.vwrCameraMan.lngHeight = 60;
                        vwrViewer.vwrCameraMan.lngHorzDirDelta = 0;
                        SetCameraInAttackMode();
                        // No puppets or events are added, so the theatre lists stay empty after
                        // this step.
                        pyrPlayer1.Stand();
                        break;
                    #endregion

                    #region Web Bandites
                    // This is the entry to a shop visit. Settings are saved, then the shop scene
                    // proper is linked 30 ticks later. The true flag is passed to that input link.
                    case 100100:
                        lngGamePhase = cstGamePhase.cstGameTheatre;
                        BGPlaySong(cstPlayingSong.cstSongStore);
                        // Any write error is stored in strErrors through the ref argument. The
                        // case goes on to queue the link either way.
                        WriteIniFile(ref strErrors);
                        lngMark += 30;
                        // Traced from 0, the only event is this link at tick 30. The shop scene
                        // therefore starts half a second of ticks after the save, with no puppets
                        // staged in between.
                        oTheatreMgr.lstEvents.Add(new clsTheatreInput(lngMark, 100101, true));
                        break;
                    case 100101:
                        // The player is turned a quarter round to the negative side. Then a single
                        // Update with no viewer update applies the new animation before positions
                        // are read.
                        pyrPlayer1.pptPlayer.lngHorzRotationIndex = -dirMgrHelper.lngQuarterRound;
                        pyrPlayer1.pptPlayer.SetNextAnimation("WalkCeleb2Store01", 12);
                        // The Update call is passed the cstNoUpdate viewer mode, so the camera is
                        // left alone while the walk animation is applied.
                        pyrPlayer1.pptPlayer.Update(ref libAnimations, ref vwrViewer, ref lbrWorldMap, ref dirMgrHelper, cstPuppetViewerUpdateMode.cstNoUpdate, ref rndRandomMgr);
                        // The sales girl is placed relative to the player's Z after the update.
                        // The total offset is 150 + 100 - 455 = -205.
                        pptSalesGirl.vecPosition.Z = pyrPlayer1.pptPlayer.vecPosition.Z + 150 + 100 - 455;
                        lngMark += 90;
                        // Index 0 is the player and index 1 is the sales girl. Every store case
                        // relies on this order.
                        lstTheatrePuppets.Add(pyrPlayer1.pptPlayer);
                        // The sales girl is the same field object in every store visit, so her
                        // position and any animation left from an earlier visit carry over until
                        // set here.
                        lstTheatrePuppets.Add(pptSalesGirl);
                        // This animation starts at absolute tick 0, not at the cursor, so the
                        // sales girl stands from the first frame.
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("StandStore02", 1, 1, 0));
                        // Traced from the cursor of 90, the greeting bubble and talk start at 90,
                        // the wave at 120, a wink at 190, the second bubble and talk at 230, and
                        // the closing wink and the menu at 320.
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(100101), lngDisplayCenterX - 350, lngDisplayCenterY, lngMark, 560, 1, "Gwen"));
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 1, lngMark, 90));
                        lngMark += 30;
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("StandStoreHi02", 20, 1, lngMark));
                        lngMark += 70;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 1, lngMark, 20));
                        lngMark += 40;
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(100102), lngDisplayCenterX - 230, lngDisplayCenterY + 100, lngMark, 460, 1, "Gwen"));
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 1, lngMark, 150));
                        lngMark += 90;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 1, lngMark, 20));
                        // The store menu opens at the cursor's value, once the greeting is done.
                        oTheatreMgr.lstEvents.Add(new clsTheatreMenu(cstMenuPhase.cstStoreIntro, 300, 100, lngMark));
                        // The store camera is set at build time with false, after every event is
                        // queued. None of those events move the camera.
                        SetCameraInStoreMode(false);
                        break;
                    // Cases 100102 to 100105 are dialogue steps inside the shop. Each one
                    // re-stages the same two puppets because the puppet list is cleared on every
                    // call.
                    case 100102:
                        lstTheatrePuppets.Add(pyrPlayer1.pptPlayer);
                        lstTheatrePuppets.Add(pptSalesGirl);
                        // Traced from 0: bubble and wink at 0, talk at 5, the player's animation,
                        // bubble and talk at 215, the sales girl's wink at 255, her animation at
                        // 257 and the input link at 262, which is the last event.
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(100103), lngDisplayCenterX - 100, lngDisplayCenterY + 30, lngMark, 1410, 0, pyrPlayer1.strPlayerName));
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 0, lngMark, 20));
                        lngMark += 5;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 0, lngMark, 120));
                        lngMark += 210;
                        // The player's animation and second bubble share tick 215 with a 180-tick
                        // talk, so the mouth runs through most of that line.
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("WhatTheHeck01", 35, 0, lngMark));
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(100104), lngDisplayCenterX - 100, lngDisplayCenterY + 165, lngMark, 1200, 0, pyrPlayer1.strPlayerName));
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 0, lngMark, 180));
                        lngMark += 40;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 1, lngMark, 20));
                        lngMark += 2;
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("StandStoreDontBeAngry02", 45, 1, lngMark));
                        lngMark += 5;
                        // The link is 5 ticks after the sales girl's last animation starts, so
                        // that animation is already under way when the next step can load.
                        oTheatreMgr.lstEvents.Add(new clsTheatreInput(lngMark, 100103));
                        break;
                    case 100103:
                        lstTheatrePuppets.Add(pyrPlayer1.pptPlayer);
                        lstTheatrePuppets.Add(pptSalesGirl);
                        // Traced from 0: wink, animation and bubble at 0, talk at 5, the player's
                        // animation at 65, the input link at 85 and a player wink at 105, which
                        // comes after the link.
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 1, lngMark, 20));
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("StandStoreDontKnow02", 40, 1, lngMark));
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(100105), lngDisplayCenterX - 230, lngDisplayCenterY + 60, lngMark, 360, 1, "Gwen"));
                        lngMark += 5;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 1, lngMark, 150));
                        lngMark += 60;
                        // The same WhatTheHeck01B animation appears again in 100104, both times
                        // with speed 28 on puppet 0.
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("WhatTheHeck01B", 28, 0, lngMark));
                        lngMark += 20;
                        oTheatreMgr.lstEvents.Add(new clsTheatreInput(lngMark, 100104));
                        lngMark += 20;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 0, lngMark, 20));
                        break;
                    case 100104:
                        lstTheatrePuppets.Add(pyrPlayer1.pptPlayer);
                        lstTheatrePuppets.Add(pptSalesGirl);
                        // Traced from 0: events at 0, 5 and 65, then the second bubble, the input
                        // link and a wink at 240, and the last animation and two expressions at
                        // 245.
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 1, lngMark, 20));
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("StandStoreGoodMoney02", 30, 1, lngMark));
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(100107), lngDisplayCenterX - 240, lngDisplayCenterY + 20, lngMark, 1050, 1, "Gwen"));
                        lngMark += 5;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 1, lngMark, 210));
                        lngMark += 60;
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("WhatTheHeck01B", 28, 0, lngMark));
                        lngMark += 175;
                        // This second bubble, the input link and a wink all start at 240, so the
                        // player can move on as soon as the line appears.
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(100108), lngDisplayCenterX - 240, lngDisplayCenterY + 155, lngMark, 900, 1, "Gwen"));
                        // The input link is added before the last animation and expressions, so
                        // those can still start at or after the link time.
                        oTheatreMgr.lstEvents.Add(new clsTheatreInput(lngMark, 100105));
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 1, lngMark, 20));
                        lngMark += 5;
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("StandStoreMeh0102", 45, 1, lngMark));
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 1, lngMark, 210));
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 0, lngMark, 20));
                        break;
                    case 100105:
                        lstTheatrePuppets.Add(pyrPlayer1.pptPlayer);
                        lstTheatrePuppets.Add(pptSalesGirl);
                        // Traced from 0: wink, animation and bubble at 0, talk at 5, the sales
                        // girl's bubble at 180, her wink and the menu at 185, and a talk at 205
                        // that comes after the menu.
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 0, lngMark, 20));
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("WTH2Shame01", 40, 0, lngMark));
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(100109), lngDisplayCenterX - 150, lngDisplayCenterY + 60, lngMark, 810, 0, pyrPlayer1.strPlayerName));
                        lngMark += 5;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 0, lngMark, 210));
                        lngMark += 175;
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(100110), lngDisplayCenterX - 300, lngDisplayCenterY + 170, lngMark, 600, 1, "Gwen"));
                        lngMark += 5;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 1, lngMark, 20));
                        // The store menu is offered again at the end of the dialogue chain.
                        oTheatreMgr.lstEvents.Add(new clsTheatreMenu(cstMenuPhase.cstStoreIntro, 300, 100, lngMark));
                        lngMark += 20;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 1, lngMark, 210));
                        break;
                    #endregion

                    #endregion

                    #region Middle

                    #region Lydia & Hope
                    case 200051:
                        //Show intro message
                        BGPlaySong(cstPlayingSong.cstSongBoss);
                        // The player goes in first, so the boss that walks in is index 1, which
                        // the direct index 1 writes below depend on.
                        lstTheatrePuppets.Add(pyrPlayer1.pptPlayer);
                        lstTheatrePuppets.AddRange(lstTheatreBosses);
                        // The bare catch keeps the scene going when fewer than two puppets exist.
                        // In that case the index 1 set-up below is skipped.
                        try
                        {
                            // Animation is paused for the boss at index 1 and its animation is
                            // cleared, so it stays still until the walk event starts it.
                            lstTheatrePuppets[1].blnAnimationActive = false;
                            lstTheatrePuppets[1].SetNextAnimation("", 1);
                            // The boss is moved to a fixed Z of 9750, which it walks forward from.
                            lstTheatrePuppets[1].vecPosition.Z = 9750;
                            // The weapon loop sits inside the same try as the index 1 set-up. If
                            // index 1 is missing, the exception skips the loop and the weapons
                            // stay as they were.
                            for (lngExtraIndex = 0; lngExtraIndex < mobEnemies.lstNPChars.Count; lngExtraIndex++)
                            {
                                // NPCs without a weapon are skipped. Weapon puppets are hidden and
                                // frozen during this scene and are brought back in 200055.
                                if (mobEnemies.lstNPChars[lngExtraIndex].wpnWeapon != null)
                                {
                                    pptGarbage = mobEnemies.lstNPChars[lngExtraIndex].wpnWeapon.pptWeapon;
                                    // Both flags are cleared, so a weapon puppet is neither
                                    // updated by the theatre nor shown while its owner is frozen.
                                    pptGarbage.blnTheatreUpdate = false;
                                    pptGarbage.blnIsVisibleToPlayer = false;
                                }
                            }
                        }
                        catch
                        {
                        }

                        lngGamePhase = cstGamePhase.cstGameTheatre;
                        // The player is given a one-step stand at tick 0 so the frozen player does
                        // not keep a pose from the previous scene.
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("StandStd01", 1, 0, lngMark));
                        // The walk is given 14 frames per step.
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("WalkFrnt01", 14, 1, lngMark));
                        // Traced from 0, the viewer rotation and camera move start at 105, the
                        // loop stop at 195, the bubble at 225 with talk at 235, the pose at 255,
                        // the input link at 285 and the wink at 495.
                        lngMark += 105;
                        oTheatreMgr.lstEvents.Add(new clsRotateViewer(-dirMgrHelper.lngHalfRound * 9 / 10, 6, lngMark));
                        // The arguments are zoom target, zoom speed, height target, height speed,
                        // side target, side speed and start tick, the same order in which 400054
                        // passes the camera's own targets and speeds.
                        oTheatreMgr.lstEvents.Add(new clsMoveViewerCam(-520, 1, 180, 3, 0, 1, lngMark));
                        lngMark += 90;
                        // The animation loop for puppet 1 is stopped 195 ticks after the walk
                        // began.
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimLoop(1, 1, lngMark));
                        lngMark += 30;
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(200051), lngDisplayCenterX - 250,
                            lngDisplayCenterY - 180, lngMark, 2440, 2, "Lydia"));
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 1, lngMark + 10, 210));
                        lngMark += 30;
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("StandGreatHero02", 45, 1, lngMark));
                        lngMark += 30;
                        // The link at 285 comes 30 ticks into the pose, and the wink at 495 only
                        // plays if the scene is not advanced first.
                        oTheatreMgr.lstEvents.Add(new clsTheatreInput(lngMark, 200052));
                        lngMark += 210;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 1, lngMark, 20));
                        pyrPlayer1.ChangeWeaponImmediate(0);
                        // This facing block is the same as in 100051. The player turns to face the
                        // first boss and every NPC turns the opposite way.
                        if (0 < lstTheatreBosses.Count)
                        {
                            vecLocation = lstTheatreBosses[0].vecPosition - pyrPlayer1.pptPlayer.vecPosition;
                            dirMgrHelper.GetItemByTangent(-vecLocation.X, -vecLocation.Z, out lngHorzDir);
                            pyrPlayer1.pptPlayer.lngHorzRotationIndex = lngHorzDir;
                            lngHorzDir += dirMgrHelper.lngHalfRound;
                            for (lngExtraIndex = 0; lngExtraIndex < mobEnemies.lstNPChars.Count; lngExtraIndex++)
                            {
                                mobEnemies.lstNPChars[lngExtraIndex].pptNPChar.lngHorzRotationIndex = lngHorzDir;
                                mobEnemies.lstNPChars[lngExtraIndex].lngTargetHorzRotationIndex = lngHorzDir;
                            }
                        }
                        // The camera's current values sit 1 or 2 units from their targets, so it
                        // drifts slowly instead of cutting.
                        blnTheatreBossHasViewer = true;
                        vwrViewer.vwrCameraMan.lngZoom = -320;
                        vwrViewer.vwrCameraMan.lngZoomTarget = -321;
                        vwrViewer.vwrCameraMan.lngZoomSpeed = 1;
                        vwrViewer.vwrCameraMan.lngHeight = -321;
                        vwrViewer.vwrCameraMan.lngHeightTarget = -320;
                        vwrViewer.vwrCameraMan.lngHeightSpeed = 1;
                        // Only the sideways offset is given a target. With no speed set here, it
                        // drifts the 2 units from 48 to 50 at the speed it already has.
                        vwrViewer.vwrCameraMan.lngRightSide = 48;
                        vwrViewer.vwrCameraMan.lngRightSideTarget = 50;
                        // The rotation target is 0 at speed 22, but the current delta is not
                        // reset, so the camera swings from wherever the previous scene left it.
                        vwrViewer.vwrCameraMan.lngHorzDirDeltaTarget = 0;
                        vwrViewer.vwrCameraMan.lngHorzDirDeltaSpeed = 22;
                        break;
                    case 200052:
                        lstTheatrePuppets.Add(pyrPlayer1.pptPlayer);
                        lstTheatrePuppets.AddRange(lstTheatreBosses);
                        // Traced from 0: animation and bubble at 0, talk at 10, input link at 30
                        // and wink at 240.
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("StandShowSense02", 15, 1, lngMark));
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(200052), lngDisplayCenterX - 250,
                            lngDisplayCenterY - 180, lngMark, 2440, 2, "Lydia"));
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 1, lngMark + 10, 210));
                        lngMark += 30;
                        oTheatreMgr.lstEvents.Add(new clsTheatreInput(lngMark, 200053));
                        lngMark += 210;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 1, lngMark, 20));
                        break;
                    case 200053:
                        lstTheatrePuppets.Add(pyrPlayer1.pptPlayer);
                        lstTheatrePuppets.AddRange(lstTheatreBosses);
                        // Traced from 0: talk at 10, pose at 2, bubble at 4, wink at 124, then the
                        // long talk, the second bubble and the input link together at 149, and the
                        // lowering pose at 449, well after the link.
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 0, lngMark + 10, 80));
                        lngMark += 2;
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("StandMakeAStandUp01", 20, 0, lngMark));
                        lngMark += 2;
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(200053), lngDisplayCenterX - 250,
                            lngDisplayCenterY - 180, lngMark, 2460, 0, pyrPlayer1.strPlayerName));
                        lngMark += 120;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 0, lngMark, 20));
                        lngMark += 25;
                        // This talk runs for 600 ticks, so it covers the second line and continues
                        // after the input link at 149.
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 0, lngMark, 600));
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(200054), lngDisplayCenterX + 250,
                            lngDisplayCenterY - 180, lngMark, 2460, 0, pyrPlayer1.strPlayerName));
                        oTheatreMgr.lstEvents.Add(new clsTheatreInput(lngMark, 200054));
                        lngMark += 300;
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("StandMakeAStandDn01", 20, 0, lngMark));

                        blnTheatreBossHasViewer = false;
                        vwrViewer.vwrCameraMan.lngZoomTarget = -680;
                        vwrViewer.vwrCameraMan.lngZoom = -580;
                        vwrViewer.vwrCameraMan.lngHeight = 150;
                        vwrViewer.vwrCameraMan.lngHeightTarget = 152;
                        // The delta starts at six fifths and eases to four fifths of a half round
                        // at speed 1. For example, a half round of 100 swings from 120 to 80,
                        // across the half-round mark.
                        vwrViewer.vwrCameraMan.lngHorzDirDelta = dirMgrHelper.lngHalfRound * 6 / 5;
                        vwrViewer.vwrCameraMan.lngHorzDirDeltaTarget = dirMgrHelper.lngHalfRound * 4 / 5;
                        vwrViewer.vwrCameraMan.lngHorzDirDeltaSpeed = 1;
                        vwrViewer.vwrCameraMan.lngRightSideTarget = 50;
                        vwrViewer.vwrCameraMan.lngRightSideSpeed = 1;
                        break;
                    case 200054:
                        lstTheatrePuppets.Add(pyrPlayer1.pptPlayer);
                        lstTheatrePuppets.AddRange(lstTheatreBosses);
                        // The viewer rotation and the arrest pose both start at tick 0. The line
                        // follows at 2, and the input link at 92.
                        oTheatreMgr.lstEvents.Add(new clsRotateViewer(dirMgrHelper.lngQuarterRound * 3, 8, lngMark));
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("UnderArrest01", 20, 0, lngMark));
                        lngMark += 2;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 0, lngMark, 120));
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(200055), lngDisplayCenterX - 250,
                            lngDisplayCenterY - 180, lngMark, 2460, 0, pyrPlayer1.strPlayerName));
                        lngMark += 90;
                        oTheatreMgr.lstEvents.Add(new clsTheatreInput(lngMark, 200055));
                        break;
                    case 200055:
                        lstTheatrePuppets.Add(pyrPlayer1.pptPlayer);
                        lstTheatrePuppets.AddRange(lstTheatreBosses);
                        // This records the list position where the first weapon puppet will be
                        // placed. That position is the target of the second ZombieLetsTalk02
                        // animation below.
                        lngFirstWeaponIndex = lstTheatrePuppets.Count;
                        for (lngExtraIndex = 0; lngExtraIndex < mobEnemies.lstNPChars.Count; lngExtraIndex++)
                        {
                            if (mobEnemies.lstNPChars[lngExtraIndex].wpnWeapon != null)
                            {
                                pptGarbage = mobEnemies.lstNPChars[lngExtraIndex].wpnWeapon.pptWeapon;
                                // Unlike 200051, this checks the weapon puppet itself for null
                                // before touching it.
                                if (pptGarbage != null)
                                {
                                    pptGarbage.blnTheatreUpdate = true;
                                    pptGarbage.blnIsVisibleToPlayer = true;
                                    // Only the first visible weapon is staged. After one is added,
                                    // the count no longer equals the recorded index, but the later
                                    // weapons are still made visible.
                                    if (lstTheatrePuppets.Count == lngFirstWeaponIndex) lstTheatrePuppets.Add(pptGarbage);
                                }
                            }
                        }
                        // Traced from 0: the boss's reaction at 0, talk and bubble at 2, wink at
                        // 122, then both talk animations, the talk, the second bubble and the
                        // input link at 272.
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("NotWhatIExpected02", 50, 1, lngMark));
                        lngMark += 2;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 1, lngMark, 110));
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(200056), lngDisplayCenterX - 250,
                            lngDisplayCenterY - 180, lngMark, 2460, 2, "Lydia"));
                        lngMark += 120;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 1, lngMark, 20));
                        lngMark += 150;
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("ZombieLetsTalk02", 40, 1, lngMark));
                        // The same animation plays on the boss and on the staged weapon at the
                        // same tick, so the two stay in step.
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("ZombieLetsTalk02", 40, lngFirstWeaponIndex, lngMark));
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 1, lngMark, 110));
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(200057), lngDisplayCenterX - 250,
                            lngDisplayCenterY, lngMark, 2460, 2, "Lydia"));
                        oTheatreMgr.lstEvents.Add(new clsTheatreInput(lngMark, 200056));

                        blnTheatreBossHasViewer = true;
                        // The delta starts at eleven eighths and settles at seven eighths of a
                        // half round at speed 2. For example, a half round of 800 moves from 1100
                        // to 700.
                        vwrViewer.vwrCameraMan.lngHorzDirDelta = dirMgrHelper.lngHalfRound * 11 / 8;
                        vwrViewer.vwrCameraMan.lngHorzDirDeltaTarget = dirMgrHelper.lngHalfRound * 7 / 8;
                        vwrViewer.vwrCameraMan.lngHorzDirDeltaSpeed = 2;
                        vwrViewer.vwrCameraMan.lngZoomTarget = -680;
                        vwrViewer.vwrCameraMan.lngZoom = -682;
                        vwrViewer.vwrCameraMan.lngHeight = 150;
                        vwrViewer.vwrCameraMan.lngHeightTarget = 152;
                        // Zoom and height again sit 2 units from their targets, so they drift
                        // slowly with no speed set.
                        vwrViewer.vwrCameraMan.lngRightSideTarget = 0;
                        break;
                    // This ends the encounter and restores the play camera, as in 100053.
                    case 200056:
                        blnTheatreBossHasViewer = false;
                        vwrViewer.vwrCameraMan.lngZoom = 0;
                        vwrViewer.vwrCameraMan.lngHeight = 60;
                        vwrViewer.vwrCameraMan.lngHorzDirDelta = 0;
                        // As in 100053, no puppets or events are added, and the base camera values
                        // are put back before attack mode.
                        SetCameraInAttackMode();
                        pyrPlayer1.Stand();
                        break;
                    #endregion

                    #region Lab Interior
                    case 200100:
                        lngGamePhase = cstGamePhase.cstGameTheatre;
                        // The slow song is used here, not the store song that the other
                        // 100-numbered entries play.
                        BGPlaySong(cstPlayingSong.cstSongSlow);
                        WriteIniFile(ref strErrors);
                        lngMark += 30;
                        // The link is the only event, at tick 30, and it passes true, the same as
                        // the store entries.
                        oTheatreMgr.lstEvents.Add(new clsTheatreInput(lngMark, 200101, true));
                        break;
                    // The lab interior is staged on a dedicated map. The HUD map, next-weapon and
                    // score displays are hidden first.
                    case 200101:
                        // The phase is set again in case this step is reached without 200100
                        // running first.
                        lngGamePhase = cstGamePhase.cstGameTheatre;
                        blnCtrDrawMap = false;
                        blnCtrDrawNextWeapon = false;
                        blnCtrDrawScore = false;
                        // The player is index 0. If the map load below throws before the seated
                        // character is added, the guards move down one index, starting at 1
                        // instead of 2.
                        lstTheatrePuppets.Add(pyrPlayer1.pptPlayer);
                        try
                        {
                            // If the load throws, the catch records the message, vecTgtLocation
                            // stays at zero, pptICrystal stays null, and the props below are then
                            // not positioned.
                            mapWorldMap = Content.Load<cls3DMap>("Labyrinths\\MovieIntroClip");
                            // MaxCoords fills the map's extent. lngMaxX is the X range, and
                            // lngFrontBaseZ sets where the seated character is placed.
                            mapWorldMap.MaxCoords(ref lngMaxX, ref lngGateIndex, ref lngFrontBaseZ);
                            // The labyrinth is created on first use and rebuilt in place
                            // afterwards, so existing references to lbrWorldMap stay valid.
                            if (lbrWorldMap == null)
                            {
                                // The new labyrinth is built with the loaded map, 40 and the
                                // shared shader list. ReCreate takes the same arguments, so both
                                // paths give the same layout.
                                lbrWorldMap = new clsLabyrinth(mapWorldMap, 40, null, ref lstShaders, Content, grpGraphics.GraphicsDevice);
                            }
                            else
                            {
                                lbrWorldMap.ReCreate(mapWorldMap, 40, null, ref lstShaders, Content, grpGraphics.GraphicsDevice);
                            }
                            // 650 is half a cell, as cells are 1300 units wide. For example,
                            // lngMaxX = 4 and lngFrontBaseZ = 5 give (4, 0, 7) * 650 = (2600, 0, 4550).
                            vecTgtLocation = new Vector3(lngMaxX, 0, (lngFrontBaseZ * 2) - 3) * 650;
                            // The cell indices come from the seated character's spot, and the
                            // guards below reuse them.
                            lbrWorldMap.IdentifyCellPosition(vecTgtLocation, out lngCellPosX, out lngCellPosY, out lngCellPosZ);
                            // The NPC count is taken before the add, so it equals the list index
                            // of the character added next.
                            lngExtraIndex = mobEnemies.lstNPChars.Count;
                            mobEnemies.AddNPChar(new clsNPCDistItem(clsLevelScriptMgr.cstNPCharType.cstThalia, vecTgtLocation, lngCellPosX, lngCellPosY, lngCellPosZ, dirMgrHelper.lngHalfRound, clsLevelScriptMgr.cstNPCharType.cstNone), ref dirMgrHelper, ref libAnimations, Content, grpGraphics.GraphicsDevice);
                            // This reads the entry at the count taken before AddNPChar, which is
                            // the newly added character if AddNPChar appended exactly one entry.
                            pptICrystal = mobEnemies.lstNPChars[lngExtraIndex].pptNPChar;
                            // The facing is set again to a half round after the add. The
                            // distribution item already carried the same value, so both agree.
                            pptICrystal.lngHorzRotationIndex = dirMgrHelper.lngHalfRound;
                            // The seated pose is set directly at build time. The animation event
                            // at tick 0 below sets the same pose through the theatre.
                            pptICrystal.SetNextAnimation("SitOhMy01", 1);
                            lstTheatrePuppets.Add(pptICrystal);
                            // This NPC becomes the boss by index, and the end cell is reset to
                            // 0,0.
                            mobEnemies.lngBossIndex = lngExtraIndex;
                            mclEndCell.lngIndexX = 0;
                            mclEndCell.lngIndexZ = 0;

                            // The boss viewer flag is set only inside the try, so a failed map
                            // load leaves the flag as the previous scene had it.
                            blnTheatreBossHasViewer = true;
                            // The camera's first follow item is placed on the seated character,
                            // with its facing.
                            vwrViewer.vwrCameraMan.vecFirstItemPos.X = pptICrystal.vecPosition.X;
                            vwrViewer.vwrCameraMan.vecFirstItemPos.Y = pptICrystal.vecPosition.Y;
                            vwrViewer.vwrCameraMan.vecFirstItemPos.Z = pptICrystal.vecPosition.Z;
                            vwrViewer.vwrCameraMan.lngFirstItemDirIndex = pptICrystal.lngHorzRotationIndex;
                        }
                        catch (Exception ex)
                        {
                            errLoading = ex;
                            // The case goes on after this catch, so the props and guards are still
                            // attempted.
                            strErrors = errLoading.Message;
                        }

                        #region Setup Crystal Ball

                        try
                        {
                            // The table is loaded and set up only once. Later visits reuse it and
                            // only move it.
                            if (pptCrystalBallTable == null)
                            {
                                pptCrystalBallTable = new clsPuppet();
                                pptCrystalBallTable.LoadModel("CrystalBallTable", 0.44f, cstPuppetShaderType.cstPuppetNoTxt, ref dirMgrHelper, ref libAnimations, Content, grpGraphics.GraphicsDevice);
                                // Rotation 60 and the other flags are applied only at creation.
                                // Later visits reuse whatever values the table then has.
                                pptCrystalBallTable.lngHorzRotationIndex = 60;
                                pptCrystalBallTable.blnTheatreUpdate = true;
                                // cstAnimationSetup is played with 1, the same call used for the
                                // chair, so both props get the same set-up step.
                                pptCrystalBallTable.SetNextAnimation(cstAnimationSetup, 1);
                                pptCrystalBallTable.blnIsVisibleToPlayer = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            errLoading = ex;
                            strErrors = errLoading.Message;
                        }

                        // The table is positioned only when both it and the character exist. The
                        // offset puts it 200 units to the side and 105 units lower.
                        if (pptCrystalBallTable != null && pptICrystal != null)
                        {
                            // For example, a character at (2600, 0, 4550) puts the table at (2800,
                            // -105, 4550).
                            pptCrystalBallTable.vecPosition = pptICrystal.vecPosition + new Vector3(200, -105, 0);
                        }
                        #endregion

                        #region Setup Chair
                        try
                        {
                            if (pptChair01 == null)
                            {
                                pptChair01 = new clsPuppet();
                                // The chair is created at scale 0.45, just above the table's 0.44,
                                // with the same untextured shader type.
                                pptChair01.LoadModel("Chair01", 0.45f, cstPuppetShaderType.cstPuppetNoTxt, ref dirMgrHelper, ref libAnimations, Content, grpGraphics.GraphicsDevice);
                            }
                            // Unlike the table, the chair's rotation and flags are applied on
                            // every visit. Case 500051 sets a different rotation (900) for the
                            // same chair.
                            pptChair01.lngHorzRotationIndex = 1620;
                            pptChair01.blnTheatreUpdate = true;
                            pptChair01.SetNextAnimation(cstAnimationSetup, 1);
                            pptChair01.blnIsVisibleToPlayer = true;
                        }
                        catch (Exception ex)
                        {
                            errLoading = ex;
                            strErrors = errLoading.Message;
                        }

                        if (pptChair01 != null && pptICrystal != null)
                        {
                            // For example, a character at (2600, 0, 4550) puts the chair at (2540,
                            // -165, 4510), behind and below the seated figure.
                            pptChair01.vecPosition = pptICrystal.vecPosition + new Vector3(-60, -165, -40);
                        }
                        #endregion

                        try
                        {
                            // Six guards are placed. The switch picks each guard's type and
                            // animation set: index 0 and 4 use set "02", and the rest use "01".
                            for (lngIndex = 0; lngIndex < 6; lngIndex++)
                            {
                                // The cases are not in numeric order. Indices 2 and 3 have no case
                                // of their own and fall to the default, so four of the six guards
                                // use set "01".
                                switch (lngIndex)
                                {
                                    #region Difficulty
                                    case 0:
                                        lngTempNPCType = clsLevelScriptMgr.cstNPCharType.cstZombie02A;
                                        strSubCycle = "02";
                                        break;
                                    case 4:
                                        lngTempNPCType = clsLevelScriptMgr.cstNPCharType.cstZombie02D;
                                        strSubCycle = "02";
                                        break;
                                    case 5:
                                        lngTempNPCType = clsLevelScriptMgr.cstNPCharType.cstZombie01C;
                                        strSubCycle = "01";
                                        break;
                                    case 1:
                                        lngTempNPCType = clsLevelScriptMgr.cstNPCharType.cstZombie01B;
                                        strSubCycle = "01";
                                        break;
                                    default:
                                        lngTempNPCType = clsLevelScriptMgr.cstNPCharType.cstZombie01A;
                                        strSubCycle = "01";
                                        break;
                                    #endregion
                                }
                                // Guards 0 to 2 go on one side at X offsets 200*(3+i) = 600, 800
                                // and 1000. Guards 3 to 5 go on the other side at 200*(1-i) =
                                // -400, -600 and -800.
                                if (lngIndex < 3)
                                {
                                    // Next(-10, -4) returns -10 to -5, so Z is jittered by -500 to
                                    // -250.
                                    vecLocation = vecTgtLocation + new Vector3(200 * (3 + lngIndex), 0, 50 * rndRandomMgr.Next(-10, -4));
                                    // Each guard's facing is turned away from a half round by a
                                    // multiple of 60 that grows with its distance. On
                                    // the far side (1-i) is negative, so the turn goes the other
                                    // way.
                                    lngHorzDir = dirMgrHelper.lngHalfRound - 60 * (3 + lngIndex);
                                }
                                else
                                {
                                    // For example, index 4 gives X 200 * (1 - 4) = -600 and facing
                                    // half round - 60 * (-3) = half round + 180.
                                    vecLocation = vecTgtLocation + new Vector3(200 * (1 - lngIndex), 0, 50 * rndRandomMgr.Next(-10, -4));
                                    lngHorzDir = dirMgrHelper.lngHalfRound - 60 * (1 - lngIndex);
                                }
                                // Every guard reuses the cell indices computed for the seated
                                // character's position, not its own.
                                mobEnemies.AddNPChar(new clsNPCDistItem(lngTempNPCType, vecLocation, lngCellPosX, lngCellPosY, lngCellPosZ, dirMgrHelper.lngHalfRound, clsLevelScriptMgr.cstNPCharType.cstNone), ref dirMgrHelper, ref libAnimations, Content, grpGraphics.GraphicsDevice);
                                // The last entry is taken as the guard just added, the same
                                // assumption as for the seated character above.
                                pptICrystal = mobEnemies.lstNPChars[mobEnemies.lstNPChars.Count - 1].pptNPChar;
                                pptICrystal.lngHorzRotationIndex = lngHorzDir;
                                // The guard pose on each side matches its placement: L for the
                                // first three and R for the last three.
                                if (lngIndex < 3)
                                {
                                    // The animation name is built by joining cstAnimZombie, the
                                    // subset suffix and the side, so for index 0 it is
                                    // cstAnimZombie followed by "02StandGuardL".
                                    pptICrystal.SetNextAnimation(cstAnimZombie + strSubCycle + "StandGuardL", 1);
                                }
                                else
                                {
                                    pptICrystal.SetNextAnimation(cstAnimZombie + strSubCycle + "StandGuardR", 1);
                                }
                                // Guards are appended in loop order, so guard i lands at index i +
                                // 2 when the seated character was staged, and at i + 1 otherwise.
                                lstTheatrePuppets.Add(pptICrystal);
                            }
                        }
                        catch (Exception ex)
                        {
                            errLoading = ex;
                            // A failure stops the loop at that guard. The guards already added
                            // stay staged and in the NPC list.
                            strErrors = errLoading.Message;
                        }

                        // The props are added after the guards. So the puppet order is player 0,
                        // seated character 1, guards 2 to 7, then the table and the chair if they
                        // loaded.
                        if (pptCrystalBallTable != null) lstTheatrePuppets.Add(pptCrystalBallTable);
                        if (pptChair01 != null) lstTheatrePuppets.Add(pptChair01);

                        // -1 matches no cell, so the next world update treats the player's cell as
                        // changed.
                        lbrWorldMap.lngPlayerCellX = -1;
                        lbrWorldMap.blnEchoProcExpress = true;

                        // The whole cast is copied into lstTheatreBosses. Case 200102 then
                        // rebuilds the same order with one AddRange and no separate player Add.
                        lstTheatreBosses.Clear();
                        lstTheatreBosses.AddRange(lstTheatrePuppets);
                        // Two camera moves are queued at cursor +30 and +410, independent of the
                        // later cursor advances.
                        oTheatreMgr.lstEvents.Add(new clsMoveViewerCam(-500, 1, -33, 1, 200, 1, lngMark + 30)); 
                        oTheatreMgr.lstEvents.Add(new clsMoveViewerCam(-500, 1, 0, 1, 120, 1, lngMark + 410));
                        // Traced from 0: the seated pose and first bubble at 0, camera moves at 30
                        // and 410, the second bubble at 120, the wave at 210, talk and bubble at
                        // 340, wink at 495, the sigh pose with the death face and a bubble at 635,
                        // talk and bubble at 755, and the input link at 935.
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("SitOhMy01", 1, 1, lngMark));
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(200101), lngDisplayCenterX - 80,
                            lngDisplayCenterY - 200, lngMark, 330, 2, cstThalia));
                        lngMark += 120;
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(200102), lngDisplayCenterX + 80,
                            lngDisplayCenterY - 100, lngMark, 210, 2, cstThalia));
                        lngMark += 90;
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("SitOhMyWave01", 60, 1, lngMark));
                        lngMark += 130;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 1, lngMark, 150));
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(200103), lngDisplayCenterX + 150,
                            lngDisplayCenterY - 200, lngMark, 300, 2, cstThalia));
                        lngMark += 155;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 1, lngMark, 150));
                        lngMark += 140;
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("SitOhWell01", 45, 1, lngMark));
                        // The death expression shares tick 635 with the sigh pose and lasts 100
                        // ticks, ending before the talk at 755.
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstDeath, 1, lngMark, 100));
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(200104), lngDisplayCenterX + 100,
                            lngDisplayCenterY - 200, lngMark, 300, 2, cstThalia));
                        lngMark += 120;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 1, lngMark, 150));
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(200105), lngDisplayCenterX + 240,
                            lngDisplayCenterY - 100, lngMark, 240, 2, cstThalia));
                        lngMark += 180;
                        // This link passes true and is the last event, so the whole 935-tick scene
                        // plays before 200102 can load.
                        oTheatreMgr.lstEvents.Add(new clsTheatreInput(lngMark, 200102, true));
                        // Each current value is set one or two units off its target (201 to 200,
                        // -54 to -56, -34 to -33) with speed 1, so the camera drifts rather than
                        // cuts.
                        vwrViewer.vwrCameraMan.lngRightSide = 201;
                        vwrViewer.vwrCameraMan.lngRightSideTarget = 200;
                        vwrViewer.vwrCameraMan.lngRightSideSpeed = 1;
                        vwrViewer.vwrCameraMan.lngZoom = -54;
                        vwrViewer.vwrCameraMan.lngZoomTarget = -56;
                        vwrViewer.vwrCameraMan.lngZoomSpeed = 1;
                        vwrViewer.vwrCameraMan.lngHeight = -34;
                        vwrViewer.vwrCameraMan.lngHeightTarget = -33;
                        vwrViewer.vwrCameraMan.lngHeightSpeed = 1;
                        vwrViewer.vwrCameraMan.lngHorzDirDeltaTarget = dirMgrHelper.lngHalfRound;
                        vwrViewer.vwrCameraMan.lngHorzDirDeltaSpeed = 10;
                        // Hard follow is chosen before the Update call below so that the update
                        // already uses it.
                        vwrViewer.vwrCameraMan.lngFollowMode = clsViewerCameraMan.cstFollowMode.cstHardFollow;
                        // The viewer is updated once now so the first frame already uses the
                        // hard-follow camera.
                        vwrViewer.Update(ref dirMgrHelper);
                        break;

                    case 200102:
                        // The cast is restored from lstTheatreBosses, which starts with the
                        // player, so index 1 is still the seated character.
                        BGSongCutSort();
                        // There is no separate player Add here. This only works because 200101
                        // copied a list that starts with the player into lstTheatreBosses.
                        lstTheatrePuppets.AddRange(lstTheatreBosses);
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 1, lngMark, 150));
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("SitOhSheCanTry01", 60, 1, lngMark));
                        // The camera aims with cstCameraAimZoom and a height target of 70 at tick
                        // 0, before the line is shown.
                        oTheatreMgr.lstEvents.Add(new clsMoveViewerCam(cstCameraAimZoom, 1, 70, 1, 120, 1, lngMark));
                        lngMark += 15;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 1, lngMark, 150));
                        // Trial mode shows a different line from the full game.
                        if (blnIsTrialMode)
                        {
                            lngX = 200107;
                        }
                        else
                        {
                            lngX = 200106;
                        }
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(lngX), lngDisplayCenterX + 160,
                            lngDisplayCenterY - 280, lngMark, 600, 2, cstThalia));
                        lngMark += 30;
                        oTheatreMgr.lstEvents.Add(new clsTheatreInput(lngMark, 200103));
                        // Indices 2 to 7 are the six guards staged in 200101. Each gets a laugh
                        // animation and four winks at random times within about 600 ticks.
                        for (lngIndex = 2; lngIndex < 8; lngIndex++)
                        {
                            // Each laugh animation name comes from GuardLaugh for that puppet
                            // index, so the guards need not all laugh alike.
                            oTheatreMgr.lstEvents.Add(new clsTheatreAnimation(GuardLaugh(lngIndex), 10, lngIndex, lngMark));
                            // Next(a, b) excludes b, so the four winks for a guard fall in 45 to
                            // 184, 205 to 344, 45 to 484 and 505 to 644.
                            oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, lngIndex, lngMark + rndRandomMgr.Next(0, 140), 10));
                            oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, lngIndex, lngMark + rndRandomMgr.Next(160, 300), 10));
                            oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, lngIndex, lngMark + rndRandomMgr.Next(0, 440), 10));
                            oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, lngIndex, lngMark + rndRandomMgr.Next(460, 600), 10));
                        }
                        // Fifteen pairs of anonymous bubbles appear on both sides. Next(5,12)
                        // gives 5 to 11, so the right-hand X offset is 160 to 352. The left-hand
                        // bubble of each pair starts 30 ticks later.
                        for (lngIndex = 0; lngIndex < 15; lngIndex++)
                        {
                            // Next(0, 7) gives 0 to 6, so each bubble's Y is 100 to 292 below the
                            // centre. The left-hand X from Next(-12, -5) is -384 to -192.
                            oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(200109), lngDisplayCenterX + 32 * rndRandomMgr.Next(5, 12),
                                lngDisplayCenterY + 100 + 32 * rndRandomMgr.Next(0, 7), lngMark + (60 * lngIndex), 300, 2, ""));
                            oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(200109), lngDisplayCenterX + 32 * rndRandomMgr.Next(-12, -5),
                                lngDisplayCenterY + 100 + 32 * rndRandomMgr.Next(0, 7), lngMark + (60 * lngIndex) + 30, 300, 2, ""));
                        }
                        // The last wink is placed 125 ticks after the input link,
                        // so it only plays if the scene is not advanced first.
                        lngMark += 125;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 1, lngMark, 1));
                        break;

                    // This leaves for the store. The curtain comes down and the on-marks phase is
                    // set to store. The staged cast is cleared so it does not leak into later
                    // scenes.
                    case 200103:
                        //Transition to Store
                        lngCurtainIndex = 2;
                        // The curtain phase is set to down before the game phase changes, so the
                        // closing starts from a known curtain state.
                        lngCurtainPhase = cstCurtainPhase.cstCurtainDown;
                        lngGamePhase = cstGamePhase.cstGameTheatreCloseCurtains;
                        lngCloseCurtainsNextPhase = cstGamePhase.cstOnMarks;
                        lngOnMarksPhase = cstOnMarksPhase.cstStore;
                        // Controls are hidden here. Nothing else in the file turns blnShowControls
                        // back on.
                        blnShowControls = false;
                        lstTheatreBosses.Clear();
                        break;
                    #endregion

                    #region Guards
                    case 300051:
                        lstTheatrePuppets.Add(pyrPlayer1.pptPlayer);
                        // The player goes first, then the bosses, so the two guards are indices 1
                        // and 2.
                        lstTheatrePuppets.AddRange(lstTheatreBosses);

                        lngGamePhase = cstGamePhase.cstGameTheatre;
                        BGPlaySong(cstPlayingSong.cstSongBoss);
                        try
                        {
                            // The guard set-up needs at least three puppets (player and two
                            // guards). With fewer, it is skipped.
                            if (2 < lstTheatrePuppets.Count)
                            {
                                lstTheatrePuppets[1].blnAnimationActive = false;
                                lstTheatrePuppets[1].SetNextAnimation("Zombie02StandGuardL", 1);
                                lstTheatrePuppets[2].blnAnimationActive = false;
                                lstTheatrePuppets[2].SetNextAnimation("Zombie02StandGuardR", 1);
                                vecTgtLocation = lstTheatrePuppets[1].vecPosition;
                                // The second guard is placed 300 units along X from the first, so
                                // the pair stands side by side whatever their spawn points were.
                                lstTheatrePuppets[2].vecPosition = vecTgtLocation + new Vector3(300, 0, 0);
                            }
                        }
                        catch (Exception ex)
                        {
                            errLoading = ex;
                            strErrors = errLoading.Message;
                        }
                        // Traced from 0: talk at 10, both greeting animations at 2, the first
                        // bubble and the second guard's wink at 4, then the second bubble, talk
                        // and input link at 184, and a wink at 186.
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 1, lngMark + 10, 150));
                        lngMark += 2;
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("Zombie02Hi502", 35, 1, lngMark));
                        // The two guards play their own greeting animations at the same tick 2, so
                        // the pair moves together.
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("Zombie02Hi501", 35, 2, lngMark));
                        lngMark += 2;
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(300051), lngDisplayCenterX - 280,
                            lngDisplayCenterY + 160, lngMark, 2150, 2, "Tiffany"));
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 2, lngMark, 20));
                        lngMark += 180;
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(300052), lngDisplayCenterX + 200,
                            lngDisplayCenterY + 160, lngMark, 2000, 2, "Lily"));
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 2, lngMark, 20));
                        // The input link shares the tick of the second line, so advancing cuts
                        // that line short.
                        oTheatreMgr.lstEvents.Add(new clsTheatreInput(lngMark, 300052));
                        lngMark += 2;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 1, lngMark, 20));

                        blnTheatreBossHasViewer = true;
                        // The delta starts half a quarter round before a half round and settles
                        // half a quarter round after it. For example, half 100 and quarter 50 move
                        // from 75 to 125.
                        vwrViewer.vwrCameraMan.lngHorzDirDeltaTarget = dirMgrHelper.lngHalfRound + dirMgrHelper.lngQuarterRound / 2;
                        vwrViewer.vwrCameraMan.lngHorzDirDeltaSpeed = 2;
                        vwrViewer.vwrCameraMan.lngHorzDirDelta = dirMgrHelper.lngHalfRound - dirMgrHelper.lngQuarterRound / 2;
                        vwrViewer.vwrCameraMan.lngZoomTarget = -720;
                        // Zoom starts at -580 and eases out to -720 at speed 1, which widens the
                        // shot as the guards speak.
                        vwrViewer.vwrCameraMan.lngZoom = -580;
                        vwrViewer.vwrCameraMan.lngZoomSpeed = 1;
                        vwrViewer.vwrCameraMan.lngHeight = 150;
                        vwrViewer.vwrCameraMan.lngHeightTarget = 152;
                        vwrViewer.vwrCameraMan.lngRightSideTarget = 150;
                        vwrViewer.vwrCameraMan.lngRightSideSpeed = 1;
                        break;
                    case 300052:
                        lstTheatrePuppets.Add(pyrPlayer1.pptPlayer);
                        lstTheatrePuppets.AddRange(lstTheatreBosses);

                        // The weapon is reset at once, before the arrest pose event at tick 0.
                        pyrPlayer1.ChangeWeaponImmediate(0);
                        // The camera starts to rotate three quarter rounds at the cursor, together
                        // with the arrest pose.
                        oTheatreMgr.lstEvents.Add(new clsRotateViewer(dirMgrHelper.lngQuarterRound * 3, 8, lngMark));
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("UnderArrest01", 20, 0, lngMark));
                        lngMark += 2;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 0, lngMark, 200));
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(300053), lngDisplayCenterX - 280,
                            lngDisplayCenterY - 180, lngMark, 2460, 0, pyrPlayer1.strPlayerName));
                        lngMark += 210;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 0, lngMark, 1));
                        oTheatreMgr.lstEvents.Add(new clsTheatreInput(lngMark, 300053));

                        blnTheatreBossHasViewer = false;
                        vwrViewer.vwrCameraMan.lngZoomTarget = -680;
                        vwrViewer.vwrCameraMan.lngZoom = -580;
                        vwrViewer.vwrCameraMan.lngHeight = 150;
                        vwrViewer.vwrCameraMan.lngHeightTarget = 152;
                        vwrViewer.vwrCameraMan.lngHorzDirDelta = dirMgrHelper.lngHalfRound * 6 / 5;
                        vwrViewer.vwrCameraMan.lngHorzDirDeltaTarget = dirMgrHelper.lngHalfRound * 4 / 5;
                        vwrViewer.vwrCameraMan.lngHorzDirDeltaSpeed = 1;
                        // The side offset starts at -150 and eases to 50 at speed 1, sweeping from
                        // one side to the other.
                        vwrViewer.vwrCameraMan.lngRightSide = -150;
                        vwrViewer.vwrCameraMan.lngRightSideTarget = 50;
                        vwrViewer.vwrCameraMan.lngRightSideSpeed = 1;
                        break;
                    case 300053:
                        lstTheatrePuppets.Add(pyrPlayer1.pptPlayer);
                        lstTheatrePuppets.AddRange(lstTheatreBosses);

                        lngGamePhase = cstGamePhase.cstGameTheatre;
                        // The aim pose starts at 30 and the first bubble at 15. The crowd bubbles
                        // run from 0 to 870, the input link is at 90 and the player's reply at
                        // 165.
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("StandAim01Surrounded", 35, 0, lngMark + 30));
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(300056), lngDisplayCenterX - 280,
                            lngDisplayCenterY - 160, lngMark + 15, 2150, 2, "Tiffany"));
                        // This uses the same crowd-bubble pattern as 200102: 15 pairs, 30 ticks
                        // apart within each pair.
                        for (lngIndex = 0; lngIndex < 15; lngIndex++)
                        {
                            oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(300055), lngDisplayCenterX + 32 * rndRandomMgr.Next(5, 12),
                                lngDisplayCenterY + 100 + 32 * rndRandomMgr.Next(0, 7), lngMark + (60 * lngIndex), 300, 2, ""));
                            // The left-hand bubble of pair 14 starts at 60 * 14 + 30 = 870, the
                            // latest of the crowd.
                            oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(300055), lngDisplayCenterX + 32 * rndRandomMgr.Next(-12, -5),
                                lngDisplayCenterY + 100 + 32 * rndRandomMgr.Next(0, 7), lngMark + (60 * lngIndex) + 30, 300, 2, ""));
                        }
                        lngMark += 90;
                        oTheatreMgr.lstEvents.Add(new clsTheatreInput(lngMark, 300054));
                        lngMark += 60;
                        // The reply is at the cursor of 150 plus 15, that is 165, after the input
                        // link at 90.
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(300057), lngDisplayCenterX - 280,
                            lngDisplayCenterY - 20, lngMark + 15, 2150, 0, pyrPlayer1.strPlayerName));
                        break;
                    case 300054:
                        blnTheatreBossHasViewer = false;
                        vwrViewer.vwrCameraMan.lngZoom = 0;
                        vwrViewer.vwrCameraMan.lngHeight = 60;
                        // This ending is the same as 100053, and again no puppets or events are
                        // queued.
                        vwrViewer.vwrCameraMan.lngHorzDirDelta = 0;
                        SetCameraInAttackMode();
                        pyrPlayer1.Stand();
                        break;
                    // This only re-links to 300051 at the current cursor, which replays the guard
                    // encounter from its start.
                    case 300055:
                        // No puppets are staged before the link, and it fires at tick 0 because
                        // the cursor is never advanced.
                        oTheatreMgr.lstEvents.Add(new clsTheatreInput(lngMark, 300051));
                        break;
                    #endregion

                    #region Store
                    // This store entry follows the same save-then-link pattern as 100100.
                    case 300100:
                        lngGamePhase = cstGamePhase.cstGameTheatre;
                        BGPlaySong(cstPlayingSong.cstSongStore);
                        // The save happens before the store link, as in 100100, so a failed write
                        // is only recorded in strErrors.
                        WriteIniFile(ref strErrors);
                        lngMark += 30;
                        oTheatreMgr.lstEvents.Add(new clsTheatreInput(lngMark, 300101, true));
                        break;
                    case 300101:
                        // The turn, walk and single update match 100101, so the player stands
                        // where the sales girl's offset expects.
                        pyrPlayer1.pptPlayer.lngHorzRotationIndex = -dirMgrHelper.lngQuarterRound;
                        pyrPlayer1.pptPlayer.SetNextAnimation("WalkCeleb2Store01", 12);
                        pyrPlayer1.pptPlayer.Update(ref libAnimations, ref vwrViewer, ref lbrWorldMap, ref dirMgrHelper, cstPuppetViewerUpdateMode.cstNoUpdate, ref rndRandomMgr);
                        // The offset is the same as in 100101: -205 in Z from the player.
                        pptSalesGirl.vecPosition.Z = pyrPlayer1.pptPlayer.vecPosition.Z + 150 + 100 - 455;
                        lngMark += 90;
                        lstTheatrePuppets.Add(pyrPlayer1.pptPlayer);
                        lstTheatrePuppets.Add(pptSalesGirl);
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("StandStore02", 1, 1, 0));
                        // The greeting reuses message 100101 from the first store. Only the second
                        // line, 300101, is new.
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(100101), lngDisplayCenterX - 350, lngDisplayCenterY, lngMark, 560, 1, "Genevieve"));
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 1, lngMark, 90));
                        lngMark += 30;
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("StandStoreHi02", 20, 1, lngMark));
                        lngMark += 70;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 1, lngMark, 20));
                        lngMark += 40;
                        // Traced from the cursor of 90: bubble and talk at 90, wave at 120, wink
                        // at 190, second bubble and talk at 230, and the wink and menu at 320.
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(300101), lngDisplayCenterX - 230, lngDisplayCenterY + 110, lngMark, 460, 1, "Genevieve"));
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 1, lngMark, 150));
                        lngMark += 90;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 1, lngMark, 20));
                        oTheatreMgr.lstEvents.Add(new clsTheatreMenu(cstMenuPhase.cstStoreIntro, 300, 100, lngMark));
                        SetCameraInStoreMode(false);
                        break;
                    case 300102:
                        lstTheatrePuppets.Add(pyrPlayer1.pptPlayer);
                        lstTheatrePuppets.Add(pptSalesGirl);
                        // Traced from 0: animation, bubble and wink at 0, talk at 5, the sales
                        // girl's wink at 185, then her bubble, talk and animation at 195, the
                        // player's wink at 285, and the player's bubble, talk and input link at
                        // 295.
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("WhatAMess01", 35, 0, lngMark));
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(300102), lngDisplayCenterX - 100, lngDisplayCenterY + 40, lngMark, 1410, 0, pyrPlayer1.strPlayerName));
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 0, lngMark, 20));
                        lngMark += 5;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 0, lngMark, 120));
                        lngMark += 180;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 1, lngMark, 20));
                        lngMark += 10;
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(300103), lngDisplayCenterX - 220, lngDisplayCenterY + 150, lngMark, 1230, 1, "Genevieve"));
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 1, lngMark, 120));
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("StandStoreDontKnow02", 45, 1, lngMark));
                        lngMark += 90;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 0, lngMark, 20));
                        lngMark += 10;
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(300104), lngDisplayCenterX, lngDisplayCenterY + 235, lngMark, 1140, 0, pyrPlayer1.strPlayerName));
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 0, lngMark, 60));
                        // The input link shares tick 295 with the player's last line, so the
                        // player can move on as soon as it appears.
                        oTheatreMgr.lstEvents.Add(new clsTheatreInput(lngMark, 300103));
                        break;
                    case 300103:
                        lstTheatrePuppets.Add(pyrPlayer1.pptPlayer);
                        lstTheatrePuppets.Add(pptSalesGirl);
                        // Traced from 0: bubble and wink at 0, talk at 5, the player's wink and
                        // animation at 95, talk and bubble at 160, the sales girl's bubble and
                        // pose at 250, her talk and the menu at 255, and the player's wink at 275.
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(300105), lngDisplayCenterX - 32*10, lngDisplayCenterY - 40, lngMark, 1230, 1, "Genevieve"));
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 1, lngMark, 20));
                        lngMark += 5;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 1, lngMark, 150));
                        lngMark += 90;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 0, lngMark, 20));
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("Interesting01", 60, 0, lngMark));
                        lngMark += 65;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 0, lngMark, 90));
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(300106), lngDisplayCenterX - 100, lngDisplayCenterY + 70, lngMark, 1080, 0, pyrPlayer1.strPlayerName));
                        lngMark += 90;
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(300107), lngDisplayCenterX - 230, lngDisplayCenterY + 160, lngMark, 1000, 1, "Genevieve"));
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("StandLegend02", 60, 1, lngMark));
                        lngMark += 5;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 1, lngMark, 300));
                        // There is no input link in this case, so the menu at 255 ends the chain.
                        oTheatreMgr.lstEvents.Add(new clsTheatreMenu(cstMenuPhase.cstStoreIntro, 300, 100, lngMark));
                        lngMark += 20;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 0, lngMark, 20));
                        break;
                    #endregion

                    #region First Confrontation
                    // First confrontation. The HUD is hidden and ChangeWeapon(-1) is called with
                    // animations.
                    case 400051:
                        lstTheatrePuppets.Add(pyrPlayer1.pptPlayer);
                        lstTheatrePuppets.AddRange(lstTheatreBosses);

                        lngGamePhase = cstGamePhase.cstGameTheatre;
                        blnCtrDrawMap = false;
                        blnCtrDrawScore = false;
                        blnCtrDrawNextWeapon = false;

                        // ChangeWeapon gets -1 with the animation library, unlike the immediate
                        // switches in the other encounters.
                        pyrPlayer1.ChangeWeapon(-1, ref libAnimations);
                        try
                        {
                            // If lstTheatreBosses is empty, this throws. The catch skips the rest
                            // of the set-up, but the input link and bubble after the catch are
                            // still queued.
                            pptICrystal = lstTheatreBosses[0];
                            // A zero Z in vecGarbage1 marks the first visit. On that visit both
                            // start positions are saved. On later visits they are restored before
                            // the offsets below, so replays do not add the offsets twice.
                            if (vecGarbage1.Z == 0)
                            {
                                // Vector3 is a struct, so the saved positions are copies. Later
                                // moves of the puppets do not change them.
                                vecGarbage1 = Vector3.Zero + pptICrystal.vecPosition;
                                vecGarbage2 = Vector3.Zero + pyrPlayer1.pptPlayer.vecPosition;
                            }
                            else
                            {
                                pptICrystal.vecPosition = vecGarbage1;
                                pyrPlayer1.pptPlayer.vecPosition = vecGarbage2;
                            }
                            // The boss is moved 2985 along Z and 640 along X away from its saved
                            // spot, and the player walks toward it.
                            pptICrystal.vecPosition.Z += 2985;
                            pptICrystal.vecPosition.X += 640;
                            pptICrystal.blnAnimationActive = false;
                            pptICrystal.SetNextAnimation("StandStd03", 1);
                            // This uses the same facing rule as elsewhere: the player faces the
                            // boss, and the boss gets the opposite direction.
                            vecLocation = pptICrystal.vecPosition - pyrPlayer1.pptPlayer.vecPosition;
                            dirMgrHelper.GetItemByTangent(-vecLocation.X, -vecLocation.Z, out lngHorzDir);
                            pyrPlayer1.pptPlayer.lngHorzRotationIndex = lngHorzDir;
                            // The boss's facing is the player's facing plus a half round, so the
                            // two face each other along the offset.
                            pptICrystal.lngHorzRotationIndex = lngHorzDir + dirMgrHelper.lngHalfRound;
                            pyrPlayer1.WalkFrnt();

                            vwrViewer.vwrCameraMan.lngFollowMode = clsViewerCameraMan.cstFollowMode.cstSoftFollow;
                            vwrViewer.vwrCameraMan.lngHorzDirDeltaSpeed = 2;
                            // The soft follow is set before the small negative rotation target of
                            // a quarter of a quarter round, so the camera trails the walking
                            // player.
                            vwrViewer.vwrCameraMan.lngHorzDirDeltaTarget = -dirMgrHelper.lngQuarterRound / 4;
                        }
                        catch (Exception ex)
                        {
                            errLoading = ex;
                            strErrors = errLoading.Message;
                        }

                        // The link to 400052 is set 240 ticks from the start, before the cursor is
                        // advanced for the bubble.
                        oTheatreMgr.lstEvents.Add(new clsTheatreInput(lngMark + 240, 400052, true));
                        lngMark += 30;
                        // The opening line is at 30, well before the link at 240, so it shows
                        // while the player walks.
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(400051), lngDisplayCenterX + 280, lngDisplayCenterY - 180, lngMark, 2460, 0, pyrPlayer1.strPlayerName));
                        break;
                    case 400052:
                        lstTheatrePuppets.Add(pyrPlayer1.pptPlayer);
                        lstTheatrePuppets.AddRange(lstTheatreBosses);

                        pyrPlayer1.Stand();
                        try
                        {
                            // Index 1 is the first boss, because the player was added before
                            // lstTheatreBosses.
                            pptICrystal = lstTheatrePuppets[1];
                            // The player is snapped 535 units in front of the boss, with X offset
                            // by 1 so the two are never exactly aligned on X.
                            pyrPlayer1.pptPlayer.vecPosition.X = pptICrystal.vecPosition.X + 1;
                            pyrPlayer1.pptPlayer.vecPosition.Z = pptICrystal.vecPosition.Z + 535;
                            // Facing 0 for the player and a half round for the boss point them at
                            // each other along Z. For example, a boss at (740, 0, 3185) puts the
                            // player at (741, Y, 3720).
                            pyrPlayer1.pptPlayer.lngHorzRotationIndex = 0;
                            pptICrystal.lngHorzRotationIndex = dirMgrHelper.lngHalfRound;
                            vwrViewer.vwrCameraMan.lngZoomTarget = -700;
                            vwrViewer.vwrCameraMan.lngHeightTarget = 100;
                            vwrViewer.vwrCameraMan.lngRightSideTarget = 0;
                            vwrViewer.vwrCameraMan.lngHorzDirDeltaSpeed = 5;
                            vwrViewer.vwrCameraMan.lngHorzDirDeltaTarget = 0;
                            // The left orientation is set together with two-item follow, so both
                            // puppets are framed from one side.
                            vwrViewer.vwrCameraMan.lngOrientation = clsViewerCameraMan.cstOrientation.cstLeft;
                            // The boss position is copied into the second follow item for two-item
                            // follow. The copy does not track later boss moves.
                            vwrViewer.vwrCameraMan.vecSecondItemPos = Vector3.Zero + pptICrystal.vecPosition;
                            vwrViewer.vwrCameraMan.lngFollowItems = clsViewerCameraMan.cstFollowItems.cstFollowTwoItems;
                            vwrViewer.vwrCameraMan.lngFollowMode = clsViewerCameraMan.cstFollowMode.cstSoftFollow;
                        }
                        catch (Exception ex)
                        {
                            errLoading = ex;
                            strErrors = errLoading.Message;
                        }

                        lngMark += 60;
                        // Traced from 0: the player's animation and the boss's wink at 60, talk
                        // and bubble at 62, the boss's animation at 167, and the boss's talk,
                        // bubble and input link at 177.
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("WhatsYourName01", 60, 0, lngMark));
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 1, lngMark, 10));
                        lngMark += 2;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 0, lngMark, 105));
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(400052), lngDisplayCenterX, lngDisplayCenterY + 16, lngMark, 2460, 0, pyrPlayer1.strPlayerName));
                        lngMark += 105;
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("MyName03", 60, 1, lngMark));
                        lngMark += 10;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 1, lngMark, 60));
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(400053), lngDisplayCenterX,
                            lngDisplayCenterY + 120, lngMark, 2400, 2, cstThalia));
                        oTheatreMgr.lstEvents.Add(new clsTheatreInput(lngMark, 400053));
                        break;
                    case 400053:
                        lstTheatrePuppets.Add(pyrPlayer1.pptPlayer);
                        lstTheatrePuppets.AddRange(lstTheatreBosses);

                        // Traced from 0: animation and wink at 0, talk and bubble at 2, the boss's
                        // animation at 212, talk and bubble at 222, and the input link at 252.
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("LetMeFindExit01", 60, 0, lngMark));
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 1, lngMark, 10));
                        lngMark += 2;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 0, lngMark, 210));
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(400054), lngDisplayCenterX, lngDisplayCenterY + 16, lngMark, 2270, 0, pyrPlayer1.strPlayerName));
                        lngMark += 210;
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("StandAboutThat03", 80, 1, lngMark));
                        lngMark += 10;
                        // The boss's talk lasts 600 ticks, so it carries on well past the input
                        // link at 252.
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 1, lngMark, 600));
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(400055), lngDisplayCenterX, lngDisplayCenterY + 126, lngMark, 2000, 2, cstThalia));
                        lngMark += 30;
                        oTheatreMgr.lstEvents.Add(new clsTheatreInput(lngMark, 400054));
                        break;
                    case 400054:
                        //Start Dirt Mound scene here!
                        lstTheatrePuppets.Add(pyrPlayer1.pptPlayer);
                        lstTheatrePuppets.AddRange(lstTheatreBosses);

                        lngMark += 1;
                        // Traced from 1: the animation, camera shift, wink, bubble and talk at 1,
                        // the boss's pose at 11, player winks at 61, 111 and 161, bubble and talk
                        // at 166, wink at 196, and bubble, talk and input link at 211.
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("WhoahBokor01", 30, 0, lngMark));

                        // The sign of the sideways camera shift depends on which half of the turn
                        // the camera faces. For example, a rotation index from 0 to a half round
                        // shifts by -35, and any other index shifts by +35.
                        if (0 <= vwrViewer.vwrCameraMan.lngHorzRotationIndex && vwrViewer.vwrCameraMan.lngHorzRotationIndex <= dirMgrHelper.lngHalfRound)
                        {
                            // Passing the camera's own zoom and height targets and speeds keeps
                            // them as they are. Only the side target, ±35 at speed 10, changes.
                            oTheatreMgr.lstEvents.Add(new clsMoveViewerCam(vwrViewer.vwrCameraMan.lngZoomTarget, vwrViewer.vwrCameraMan.lngZoomSpeed,
                                vwrViewer.vwrCameraMan.lngHeightTarget, vwrViewer.vwrCameraMan.lngHeightSpeed,
                                -35, 10, lngMark));
                        }
                        else
                        {
                            oTheatreMgr.lstEvents.Add(new clsMoveViewerCam(vwrViewer.vwrCameraMan.lngZoomTarget, vwrViewer.vwrCameraMan.lngZoomSpeed,
                                vwrViewer.vwrCameraMan.lngHeightTarget, vwrViewer.vwrCameraMan.lngHeightSpeed,
                                35, 10, lngMark));
                        }

                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 0, lngMark, 10));
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(400056), lngDisplayCenterX, lngDisplayCenterY - 250, lngMark, 2300, 2, cstThalia));
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 1, lngMark, 230));
                        lngMark += 10;
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("OnHerDefence03", 60, 1, lngMark));
                        lngMark += 50;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 0, lngMark, 10));
                        lngMark += 50;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 0, lngMark, 10));
                        lngMark += 50;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 0, lngMark, 10));
                        lngMark += 5;
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(400057), lngDisplayCenterX, lngDisplayCenterY + 16, lngMark, 2000, 0, pyrPlayer1.strPlayerName));
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 0, lngMark, 30));
                        lngMark += 30;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 0, lngMark, 10));
                        lngMark += 15;
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(400058), lngDisplayCenterX, lngDisplayCenterY + 120, lngMark, 1970, 0, pyrPlayer1.strPlayerName));
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 0, lngMark, 150));
                        oTheatreMgr.lstEvents.Add(new clsTheatreInput(lngMark, 400055));
                        break;
                    case 400055:
                        //Bokor Reacts to Dirt Mound referral
                        lstTheatrePuppets.Add(pyrPlayer1.pptPlayer);
                        lstTheatrePuppets.AddRange(lstTheatreBosses);

                        lngMark += 1;
                        // Traced from 1: animation, camera, wink, bubble and the boss's animation
                        // at 1, talk at 11, winks at 251 and 311, bubble and animation at 331,
                        // talk and wink at 336, and bubble, talk and input link at 431.
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("BadBokor01", 30, 0, lngMark));
                        // The zoom and height targets and speeds are kept, and only the side shift
                        // is reset to 0.
                        oTheatreMgr.lstEvents.Add(new clsMoveViewerCam(vwrViewer.vwrCameraMan.lngZoomTarget, vwrViewer.vwrCameraMan.lngZoomSpeed,
                            vwrViewer.vwrCameraMan.lngHeightTarget, vwrViewer.vwrCameraMan.lngHeightSpeed, 0, 1, lngMark));

                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 0, lngMark, 10));
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(400059), lngDisplayCenterX, lngDisplayCenterY - 266, lngMark, 2300, 2, cstThalia));
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("BokorToBe03", 45, 1, lngMark));
                        lngMark += 10;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 1, lngMark, 300));
                        lngMark += 240;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 0, lngMark, 10));
                        lngMark += 60;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 0, lngMark, 10));
                        lngMark += 20;
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(400060), lngDisplayCenterX, lngDisplayCenterY + 48, lngMark, 2000, 0, pyrPlayer1.strPlayerName));
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("WhatTheHeck01", 45, 0, lngMark));
                        lngMark += 5;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 0, lngMark, 90));
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 1, lngMark, 10));
                        lngMark += 95;
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(400061), lngDisplayCenterX, lngDisplayCenterY + 152, lngMark, 1970, 2, cstThalia));
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 1, lngMark, 150));
                        oTheatreMgr.lstEvents.Add(new clsTheatreInput(lngMark, 400056));
                        break;
                    case 400056:
                        //Lydia accepts unworthiness
                        lstTheatrePuppets.Add(pyrPlayer1.pptPlayer);
                        lstTheatrePuppets.AddRange(lstTheatreBosses);

                        lngMark += 1;
                        // Traced from 1: wink, bubble and animation at 1, talk at 11, wink at 91,
                        // the player's bubble and animation at 141, talk and wink at 146, the
                        // boss's animation and bubble at 356, and talk, wink and input link at
                        // 366.
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 0, lngMark, 10));
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(400062), lngDisplayCenterX, lngDisplayCenterY - 266, lngMark, 2300, 2, cstThalia));
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("AnyChance03", 45, 1, lngMark));
                        lngMark += 10;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 1, lngMark, 150));
                        lngMark += 80;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 0, lngMark, 10));
                        lngMark += 50;
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(400063), lngDisplayCenterX, lngDisplayCenterY + 24, lngMark, 2150, 0, pyrPlayer1.strPlayerName));
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("WhatTheHeck01B", 45, 0, lngMark));
                        lngMark += 5;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 0, lngMark, 210));
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 1, lngMark, 10));
                        lngMark += 210;
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("CantYouSee03", 60, 1, lngMark));
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(400064), lngDisplayCenterX, lngDisplayCenterY + 152, lngMark, 1950, 2, cstThalia));
                        lngMark += 10;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 1, lngMark, 300));
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 0, lngMark, 10));
                        oTheatreMgr.lstEvents.Add(new clsTheatreInput(lngMark, 400057));
                        break;
                    case 400057:
                        //Confrontation conclusion
                        lstTheatrePuppets.Add(pyrPlayer1.pptPlayer);
                        lstTheatrePuppets.AddRange(lstTheatreBosses);

                        //Bokor
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 1, lngMark, 10));
                        lngMark += 1;
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(400065), lngDisplayCenterX, lngDisplayCenterY - 266, lngMark, 2300, 0, pyrPlayer1.strPlayerName));
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 0, lngMark, 140));
                        lngMark += 150;
                        // The same half-round test places this bubble 340 units to the left or
                        // right of centre.
                        if (0 <= vwrViewer.vwrCameraMan.lngHorzRotationIndex && vwrViewer.vwrCameraMan.lngHorzRotationIndex <= dirMgrHelper.lngHalfRound)
                        {
                            lngExtraIndex = 340;
                        }
                        else
                        {
                            lngExtraIndex = -340;
                        }
                        // For example, a camera rotation index of 0 puts this bubble at centre +
                        // 340, and a rotation above a half round puts it at centre - 340.
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(400066), lngDisplayCenterX + lngExtraIndex, lngDisplayCenterY - 240, lngMark, 2160, 1, "Indie Developer"));
                        lngMark += 15;
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("IHeardThat01", 45, 0, lngMark));
                        // The death expression is given only 10 ticks on the player, a brief flash
                        // alongside the reaction animation.
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstDeath, 0, lngMark, 10));
                        lngMark += 60;
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(400067), lngDisplayCenterX, lngDisplayCenterY + 32, lngMark, 2110, 2, cstThalia));
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 1, lngMark, 30));
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 0, lngMark, 10));
                        lngMark += 45;
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(400068), lngDisplayCenterX, lngDisplayCenterY + 128, lngMark, 2080, 2, cstThalia));
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 1, lngMark, 150));
                        oTheatreMgr.lstEvents.Add(new clsTheatreInput(lngMark, 400058));
                        break;
                    case 400058:
                        //Battle Cry
                        lstTheatrePuppets.Add(pyrPlayer1.pptPlayer);
                        lstTheatrePuppets.AddRange(lstTheatreBosses);

                        BGPlaySong(cstPlayingSong.cstSongBoss);
                        try
                        {
                            pptICrystal = lstTheatrePuppets[1];
                            // The boss copies the player's facing, so it turns the same way as the
                            // player instead of toward them.
                            pptICrystal.lngHorzRotationIndex = pyrPlayer1.pptPlayer.lngHorzRotationIndex;
                            // A negative hair rotation index is made positive before the exit
                            // animation starts.
                            if (pptICrystal.lngHairPrevPuppetRotIndex < 0)
                            {
                                pptICrystal.lngHairPrevPuppetRotIndex = -pptICrystal.lngHairPrevPuppetRotIndex;
                            }
                            pptICrystal.blnAnimationActive = false;
                            // Animation is paused before the exit animation is set, so it does not
                            // start until a theatre event or later code turns it back on.
                            pptICrystal.SetNextAnimation("Bye03", 13);
                        }
                        catch (Exception ex)
                        {
                            errLoading = ex;
                            strErrors = errLoading.Message;
                        }
                        pyrPlayer1.ChangeWeaponImmediate(0);
                        lngMark += 30;
                        // Traced from 0: the boss's wink at 30, the arrest pose, bubble and talk
                        // at 60, the second bubble and talk at 150, and the input link at 160.
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 1, lngMark, 8));
                        lngMark += 30;
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("UnderArrest02", 20, 0, lngMark));
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(400070), lngDisplayCenterX, lngDisplayCenterY - 250, lngMark, 2270, 0, pyrPlayer1.strPlayerName));
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 0, lngMark, 60));
                        lngMark += 90;
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(400071), lngDisplayCenterX, lngDisplayCenterY + 16, lngMark, 2220, 0, pyrPlayer1.strPlayerName));
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 0, lngMark, 90));
                        lngMark += 10;
                        oTheatreMgr.lstEvents.Add(new clsTheatreInput(lngMark, 400059));
                        break;
                    // The battle starts here. All NPCs are moved to the cache, which leaves the
                    // active list empty.
                    case 400059:

                        #region Cache Division Stuff
                        try
                        {
                            // The copy comes before the clear. In the other order the NPCs would
                            // be lost rather than cached.
                            mobEnemies.lstCachedChars.AddRange(mobEnemies.lstNPChars);
                            mobEnemies.lstNPChars.Clear();
                        }
                        catch (Exception ex)
                        {
                            errLoading = ex;
                            strErrors = errLoading.Message;
                        }
                        try
                        {
                            // Only gates on the player's current lab Z and Y layers are taken,
                            // whatever their X.
                            lngLastWorldCellZ = pyrPlayer1.pptPlayer.lngLabPositionZ;
                            lngGateIndex = pyrPlayer1.pptPlayer.lngLabPositionY;
                            // Gates on the player's Y and Z layers are added to the update list.
                            // FindGate prevents a gate from being added twice when this case runs
                            // again.
                            foreach (clsLabGateItem gteItem in gteLabGateMgr.lstGates)
                            {
                                if (gteItem.lngLabZ == lngLastWorldCellZ && gteItem.lngLabY == lngGateIndex)
                                {
                                    // FindGate returns null when no gate at those coordinates is
                                    // in the update list. lngX is only there to receive its ref
                                    // output.
                                    if (gteUpdateGates.FindGate(gteItem.lngLabX, gteItem.lngLabY, gteItem.lngLabZ, ref lngX) == null)
                                    {
                                        gteUpdateGates.lstGates.Add(gteItem);
                                    }
                                }
                            }
                            // The door sound plays only if the gate scan did not throw.
                            sndDoorCrack.Play(0.4f, 0.5f, 0);
                        }
                        catch (Exception ex)
                        {
                            errLoading = ex;
                            strErrors = errLoading.Message;
                        }
                        #endregion
                        // The camera reset and Stand run even if both try blocks failed, so the
                        // player always leaves this scene in attack mode.
                        blnTheatreBossHasViewer = false;
                        vwrViewer.vwrCameraMan.lngZoom = 0;
                        vwrViewer.vwrCameraMan.lngHeight = 60;
                        vwrViewer.vwrCameraMan.lngHorzDirDelta = 0;
                        SetCameraInAttackMode();
                        pyrPlayer1.Stand();
                        break;
                    #endregion

                    #region corridor (closet) & Hope
                    // This store entry follows the same pattern as 100100.
                    case 400100:
                        lngGamePhase = cstGamePhase.cstGameTheatre;
                        // This follows the same save-and-link order as 100100: phase, song, ini
                        // write, then the link at 30.
                        BGPlaySong(cstPlayingSong.cstSongStore);
                        WriteIniFile(ref strErrors);
                        lngMark += 30;
                        oTheatreMgr.lstEvents.Add(new clsTheatreInput(lngMark, 400101, true));
                        break;
                    case 400101:
                        pyrPlayer1.pptPlayer.lngHorzRotationIndex = -dirMgrHelper.lngQuarterRound;
                        pyrPlayer1.pptPlayer.SetNextAnimation("WalkCeleb2Store01", 12);
                        // The single Update with cstNoUpdate applies the walk before the sales
                        // girl's Z is read from the player.
                        pyrPlayer1.pptPlayer.Update(ref libAnimations, ref vwrViewer, ref lbrWorldMap, ref dirMgrHelper, cstPuppetViewerUpdateMode.cstNoUpdate, ref rndRandomMgr);
                        pptSalesGirl.vecPosition.Z = pyrPlayer1.pptPlayer.vecPosition.Z + 150 + 100 - 455;
                        lngMark += 90;
                        lstTheatrePuppets.Add(pyrPlayer1.pptPlayer);
                        lstTheatrePuppets.Add(pptSalesGirl);
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("StandStore02", 1, 1, 0));
                        // Traced from the cursor of 90: bubble and talk at 90, wave at 120, wink
                        // at 190, second bubble and talk at 230, player wink at 320, player bubble
                        // and talk at 370, and the menu at 375.
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(400101), lngDisplayCenterX - 350, lngDisplayCenterY, lngMark, 660, 1, "Gina"));
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 1, lngMark, 90));
                        lngMark += 30;
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("StandStoreHi02", 20, 1, lngMark));
                        lngMark += 70;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 1, lngMark, 20));
                        lngMark += 40;
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(400102), lngDisplayCenterX - 230, lngDisplayCenterY + 100, lngMark, 560, 1, "Gina"));
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 1, lngMark, 150));
                        lngMark += 90;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 0, lngMark, 20));
                        lngMark += 50;
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(400103), lngDisplayCenterX - 100, lngDisplayCenterY + 200,
                            lngMark, 430, 0, pyrPlayer1.strPlayerName));
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 0, lngMark, 90));
                        lngMark += 5;
                        oTheatreMgr.lstEvents.Add(new clsTheatreMenu(cstMenuPhase.cstStoreIntro, 300, 100, lngMark));
                        SetCameraInStoreMode(false);
                        break;
                    case 400102:
                        lstTheatrePuppets.Add(pyrPlayer1.pptPlayer);
                        lstTheatrePuppets.Add(pptSalesGirl);
                        // Traced from 0: animation and wink at 0, bubble and talk at 5, the sales
                        // girl's wink at 285, then three unnamed bubbles with talk at 295, 385 and
                        // 475, and the input link at 480.
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("Interesting01", 45, 0, lngMark));
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 0, lngMark, 20));
                        lngMark += 5;
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(400104), lngDisplayCenterX, lngDisplayCenterY + 64, lngMark, 1280, 0, pyrPlayer1.strPlayerName));
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 0, lngMark, 260));
                        lngMark += 280;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 1, lngMark, 20));
                        lngMark += 10;
                        // The three bubbles below use the same message with no speaker name,
                        // spaced 90 ticks apart.
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(400105), lngDisplayCenterX + 90, lngDisplayCenterY + 180, lngMark, 1000, 0, ""));
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 0, lngMark, 70));
                        lngMark += 90;
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(400105), lngDisplayCenterX + 115, lngDisplayCenterY + 220, lngMark, 920, 0, ""));
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 0, lngMark, 70));
                        lngMark += 90;
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(400105), lngDisplayCenterX + 140, lngDisplayCenterY + 260, lngMark, 840, 0, ""));
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 0, lngMark, 70));
                        lngMark += 5;
                        oTheatreMgr.lstEvents.Add(new clsTheatreInput(lngMark, 400103));
                        break;
                    case 400103:
                        lstTheatrePuppets.Add(pyrPlayer1.pptPlayer);
                        lstTheatrePuppets.Add(pptSalesGirl);
                        // Traced from 0: wink, pose and bubble at 0, talk at 5, the player's
                        // animation at 155, bubble and talk at 165, and the menu at 170 with no
                        // input link.
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 1, lngMark, 20));
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("StandStoreDontKnow02", 40, 1, lngMark));
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(400106), lngDisplayCenterX - 230, lngDisplayCenterY + 60, lngMark, 1150, 1, "Gina"));
                        lngMark += 5;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 1, lngMark, 150));
                        lngMark += 150;
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("Interesting01B", 45, 0, lngMark));
                        lngMark += 10;
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(400107), lngDisplayCenterX - 230, lngDisplayCenterY + 164, lngMark, 1000, 0, pyrPlayer1.strPlayerName));
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 0, lngMark, 150));
                        lngMark += 5;
                        oTheatreMgr.lstEvents.Add(new clsTheatreMenu(cstMenuPhase.cstStoreIntro, 300, 100, lngMark));
                        break;
                        #endregion
                    #endregion

                    #region End
                    #region Interlude Door Stuff
                    case 500051:
                        BGPlaySong(cstPlayingSong.cstSongBoss);
                        // The player is added before the bosses, so the boss that sits is index 1
                        // and the chair added below follows the bosses.
                        lstTheatrePuppets.Add(pyrPlayer1.pptPlayer);
                        lstTheatrePuppets.AddRange(lstTheatreBosses);
                        try
                        {
                            // The bare catch skips the sitting set-up when no boss is at index 1.
                            // Any earlier value of pptICrystal is then used to position the chair.
                            pptICrystal = lstTheatrePuppets[1];
                            pptICrystal.blnAnimationActive = false;
                            // The sit animation is set directly with animation paused, so the boss
                            // holds the sitting set-up from the start.
                            pptICrystal.SetNextAnimation("SitThink03", 60);
                        }
                        catch
                        {
                        }
                        lngGamePhase = cstGamePhase.cstGameTheatre;

                        try
                        {
                            if (pptChair01 == null)
                            {
                                pptChair01 = new clsPuppet();
                                pptChair01.LoadModel("Chair01", 0.45f, cstPuppetShaderType.cstPuppetNoTxt, ref dirMgrHelper, ref libAnimations, Content, grpGraphics.GraphicsDevice);
                            }
                            // The rotation here is 900, while 200101 uses 1620 for the same chair
                            // object. Each visit overwrites the other's value.
                            pptChair01.lngHorzRotationIndex = 900;
                            pptChair01.blnTheatreUpdate = true;
                            pptChair01.SetNextAnimation(cstAnimationSetup, 1);
                            pptChair01.blnIsVisibleToPlayer = true;
                        }
                        catch (Exception ex)
                        {
                            errLoading = ex;
                            strErrors = errLoading.Message;
                        }

                        if (pptChair01 != null && pptICrystal != null)
                        {
                            // The chair is centred under the boss (X offset 0), unlike the lab
                            // scene, which uses -60.
                            pptChair01.vecPosition = pptICrystal.vecPosition + new Vector3(0, -165, -40);
                        }

                        // The chair is staged only if it loaded. It then sits at index 1 + the
                        // number of bosses.
                        if (pptChair01 != null) lstTheatrePuppets.Add(pptChair01);

                        blnCtrDrawMap = false;
                        // Traced from 0: the player's stand at 0, the viewer rotation and bubble
                        // at 10, talk at 20, the input link at 70 and the wink at 280.
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("StandStd01", 1, 0, lngMark));
                        lngMark += 10;
                        oTheatreMgr.lstEvents.Add(new clsRotateViewer(dirMgrHelper.lngHalfRound * 9 / 8, 1, lngMark));
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(500051), lngDisplayCenterX + 250,
                            lngDisplayCenterY - 160, lngMark, 2440, 2, "Carl"));
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 1, lngMark + 10, 210));
                        lngMark += 60;
                        oTheatreMgr.lstEvents.Add(new clsTheatreInput(lngMark, 500052));
                        lngMark += 210;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 1, lngMark, 20));
                        pyrPlayer1.ChangeWeaponImmediate(0);
                        // This facing block is the same as in 100051, done after the events are
                        // queued and before the camera set-up.
                        if (0 < lstTheatreBosses.Count)
                        {
                            vecLocation = lstTheatreBosses[0].vecPosition - pyrPlayer1.pptPlayer.vecPosition;
                            dirMgrHelper.GetItemByTangent(-vecLocation.X, -vecLocation.Z, out lngHorzDir);
                            pyrPlayer1.pptPlayer.lngHorzRotationIndex = lngHorzDir;
                            lngHorzDir += dirMgrHelper.lngHalfRound;
                            for (lngExtraIndex = 0; lngExtraIndex < mobEnemies.lstNPChars.Count; lngExtraIndex++)
                            {
                                mobEnemies.lstNPChars[lngExtraIndex].pptNPChar.lngHorzRotationIndex = lngHorzDir;
                                mobEnemies.lstNPChars[lngExtraIndex].lngTargetHorzRotationIndex = lngHorzDir;
                            }
                        }
                        blnTheatreBossHasViewer = true;
                        vwrViewer.vwrCameraMan.lngZoomTarget = -400;
                        // Each current camera value is set 2 units from its target so the move is
                        // a slight drift rather than a cut.
                        vwrViewer.vwrCameraMan.lngZoom = vwrViewer.vwrCameraMan.lngZoomTarget - 2;
                        vwrViewer.vwrCameraMan.lngZoomSpeed = 1;
                        vwrViewer.vwrCameraMan.lngHeightTarget = 75;
                        vwrViewer.vwrCameraMan.lngHeight = vwrViewer.vwrCameraMan.lngHeightTarget + 2;
                        vwrViewer.vwrCameraMan.lngHeightSpeed = 1;
                        vwrViewer.vwrCameraMan.lngHorzDirDeltaTarget = dirMgrHelper.lngHalfRound * 7 / 8;
                        vwrViewer.vwrCameraMan.lngHorzDirDelta = vwrViewer.vwrCameraMan.lngHorzDirDeltaTarget + 2;
                        vwrViewer.vwrCameraMan.lngHorzDirDeltaSpeed = 1;
                        vwrViewer.vwrCameraMan.lngRightSideTarget = 200;
                        // With the targets above, the current values start at -402, 77, seven
                        // eighths of a half round + 2, and 202.
                        vwrViewer.vwrCameraMan.lngRightSide = vwrViewer.vwrCameraMan.lngRightSideTarget + 2;
                        vwrViewer.vwrCameraMan.lngRightSideSpeed = 1;
                        break;
                    case 500052:
                        //Arrested
                        lstTheatrePuppets.Add(pyrPlayer1.pptPlayer);
                        lstTheatrePuppets.AddRange(lstTheatreBosses);

                        // Traced from 0: arrest pose at 0, talk at 40, bubble at 32, input link at
                        // 77 and wink at 122.
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("UnderArrest01", 30, 0, lngMark));
                        lngMark += 30;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 0, lngMark + 10, 90));
                        lngMark += 2;
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(500052), lngDisplayCenterX + 180,
                            lngDisplayCenterY - 160, lngMark, 2460, 0, pyrPlayer1.strPlayerName));
                        lngMark += 45;
                        oTheatreMgr.lstEvents.Add(new clsTheatreInput(lngMark, 500053));
                        lngMark += 45;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 0, lngMark, 20));
                        blnTheatreBossHasViewer = false;
                        vwrViewer.vwrCameraMan.lngZoomTarget = -680;
                        vwrViewer.vwrCameraMan.lngZoom = -580;
                        vwrViewer.vwrCameraMan.lngHeight = 150;
                        vwrViewer.vwrCameraMan.lngHeightTarget = 152;
                        // The delta starts at a half round and heads to three quarter rounds (1.5
                        // half rounds) at speed 2.
                        vwrViewer.vwrCameraMan.lngHorzDirDelta = dirMgrHelper.lngHalfRound;
                        vwrViewer.vwrCameraMan.lngHorzDirDeltaTarget = dirMgrHelper.lngQuarterRound * 3;
                        vwrViewer.vwrCameraMan.lngHorzDirDeltaSpeed = 2;
                        vwrViewer.vwrCameraMan.lngRightSideTarget = 50;
                        vwrViewer.vwrCameraMan.lngRightSide = 0;
                        vwrViewer.vwrCameraMan.lngRightSideSpeed = 1;
                        break;
                    case 500053:
                        //Post Arrest Farewell
                        lstTheatrePuppets.Add(pyrPlayer1.pptPlayer);
                        lstTheatrePuppets.AddRange(lstTheatreBosses);
                        // The chair is added after the bosses, so its index follows theirs.
                        if (pptChair01 != null) lstTheatrePuppets.Add(pptChair01);

                        // Traced from 0: the boss's animation at 0, bubble and talk at 10, the
                        // second animation and a wink at 100, and the second bubble, talk and
                        // input link at 110.
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("SecretToYourGrave03", 60, 1, lngMark));
                        lngMark += 10;
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(500053), lngDisplayCenterX - 250,
                            lngDisplayCenterY - 160, lngMark, 2460, 2, "Carl"));
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 1, lngMark, 90));
                        lngMark += 90;
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("SecretToYourGrave03B", 20, 1, lngMark));
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 1, lngMark, 20));
                        lngMark += 10;
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(500054), lngDisplayCenterX - 250,
                            lngDisplayCenterY + 30, lngMark, 2460, 2, "Carl"));
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 1, lngMark, 110));
                        oTheatreMgr.lstEvents.Add(new clsTheatreInput(lngMark, 500054));
                        blnTheatreBossHasViewer = true;
                        vwrViewer.vwrCameraMan.lngZoomTarget = -680;
                        vwrViewer.vwrCameraMan.lngZoom = vwrViewer.vwrCameraMan.lngZoomTarget - 2;
                        vwrViewer.vwrCameraMan.lngZoomSpeed = 1;
                        vwrViewer.vwrCameraMan.lngHorzDirDeltaTarget = dirMgrHelper.lngHalfRound;
                        vwrViewer.vwrCameraMan.lngHorzDirDelta = vwrViewer.vwrCameraMan.lngHorzDirDeltaTarget + 2;
                        vwrViewer.vwrCameraMan.lngHorzDirDeltaSpeed = 1;
                        // Height starts at 200 and falls to 152 at speed 1, a slow downward drift,
                        // while zoom and delta sit only 2 units off target.
                        vwrViewer.vwrCameraMan.lngHeight = 200;
                        vwrViewer.vwrCameraMan.lngHeightTarget = 152;
                        vwrViewer.vwrCameraMan.lngHeightSpeed = 1;
                        vwrViewer.vwrCameraMan.lngRightSideTarget = 0;
                        break;
                    case 500054:
                        blnTheatreBossHasViewer = false;
                        // The HUD map hidden in 500051 is shown again here.
                        blnCtrDrawMap = true;
                        vwrViewer.vwrCameraMan.lngZoom = 0;
                        vwrViewer.vwrCameraMan.lngHeight = 60;
                        vwrViewer.vwrCameraMan.lngHorzDirDelta = 0;
                        SetCameraInAttackMode();
                        pyrPlayer1.Stand();
                        break;
                    #endregion

                    #region Last Store
                    // This store entry follows the same pattern as 100100.
                    case 500100:
                        lngGamePhase = cstGamePhase.cstGameTheatre;
                        BGPlaySong(cstPlayingSong.cstSongStore);
                        WriteIniFile(ref strErrors);
                        lngMark += 30;
                        oTheatreMgr.lstEvents.Add(new clsTheatreInput(lngMark, 500101, true));
                        break;
                    case 500101:
                        pyrPlayer1.pptPlayer.lngHorzRotationIndex = -dirMgrHelper.lngQuarterRound;
                        pyrPlayer1.pptPlayer.SetNextAnimation("WalkCeleb2Store01", 12);
                        pyrPlayer1.pptPlayer.Update(ref libAnimations, ref vwrViewer, ref lbrWorldMap, ref dirMgrHelper, cstPuppetViewerUpdateMode.cstNoUpdate, ref rndRandomMgr);
                        pptSalesGirl.vecPosition.Z = pyrPlayer1.pptPlayer.vecPosition.Z + 150 + 100 - 455;
                        lngMark += 90;
                        lstTheatrePuppets.Add(pyrPlayer1.pptPlayer);
                        lstTheatrePuppets.Add(pptSalesGirl);
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("StandStore02", 1, 1, 0));
                        // Traced from the cursor of 90: bubble and talk at 90, wave at 120, wink
                        // at 190, bubble and talk at 230, and wink and menu at 320. Only the
                        // bubble's X (-340) differs from the other store greetings.
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(500101), lngDisplayCenterX - 340, lngDisplayCenterY, lngMark, 560, 1, "Gabriella"));
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 1, lngMark, 90));
                        lngMark += 30;
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("StandStoreHi02", 20, 1, lngMark));
                        lngMark += 70;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 1, lngMark, 20));
                        lngMark += 40;
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(500102), lngDisplayCenterX - 230, lngDisplayCenterY + 100, lngMark, 460, 1, "Gabriella"));
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 1, lngMark, 150));
                        lngMark += 90;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 1, lngMark, 20));
                        oTheatreMgr.lstEvents.Add(new clsTheatreMenu(cstMenuPhase.cstStoreIntro, 300, 100, lngMark));
                        SetCameraInStoreMode(false);
                        break;
                    case 500102:
                        lstTheatrePuppets.Add(pyrPlayer1.pptPlayer);
                        lstTheatrePuppets.Add(pptSalesGirl);
                        // Traced from 0: wink and pose at 0, bubble and talk at 5, the player's
                        // wink at 285, the unnamed bubble and talk at 295, the last bubble and
                        // talk at 415, and the input link at 425.
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 0, lngMark, 20));
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("StandLegend02", 60, 1, lngMark));
                        lngMark += 5;
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(500103), lngDisplayCenterX - 240, lngDisplayCenterY + 80, lngMark, 1260, 1, "Gabriella"));
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 1, lngMark, 260));
                        lngMark += 280;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 0, lngMark, 20));
                        lngMark += 10;
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(500104), lngDisplayCenterX - 240, lngDisplayCenterY + 206, lngMark, 1000, 1, ""));
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 1, lngMark, 110));
                        lngMark += 120;
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(500105), lngDisplayCenterX - 240, lngDisplayCenterY + 280, lngMark, 720, 1, "Gabriella"));
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 1, lngMark, 180));
                        lngMark += 10;
                        oTheatreMgr.lstEvents.Add(new clsTheatreInput(lngMark, 500103));
                        break;
                    case 500103:
                        lstTheatrePuppets.Add(pyrPlayer1.pptPlayer);
                        lstTheatrePuppets.Add(pptSalesGirl);
                        // Traced from 0: animation and wink at 0, bubble and talk at 5, the sales
                        // girl's pose and bubble at 185, talk at 190, and the player's animation
                        // and menu at 250.
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("Interesting01", 45, 0, lngMark));
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 0, lngMark, 20));
                        lngMark += 5;
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(500106), lngDisplayCenterX - 230, lngDisplayCenterY + 16, lngMark, 1280, 0, pyrPlayer1.strPlayerName));
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 0, lngMark, 160));
                        lngMark += 180;
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("StandStoreDontKnow02", 40, 1, lngMark));
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(500107), lngDisplayCenterX - 230, lngDisplayCenterY + 210, lngMark, 1000, 1, "Gabriella"));
                        lngMark += 5;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 1, lngMark, 260));
                        lngMark += 60;
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("Interesting01B", 45, 0, lngMark));
                        oTheatreMgr.lstEvents.Add(new clsTheatreMenu(cstMenuPhase.cstStoreIntro, 300, 100, lngMark));
                        break;
                    #endregion

                    #region Lab mid Lydia & Missed Crystal Ball
                    // The message numbers here start at 600101 even though the scene number is
                    // 600061.
                    case 600061:
                        lstTheatrePuppets.Add(pyrPlayer1.pptPlayer);
                        lstTheatrePuppets.AddRange(lstTheatreBosses);

                        // Traced from 0: bubble at 0, talk at 10, second bubble and the boss's
                        // wink at 130, talk at 140, and input link at 150.
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(600101), lngDisplayCenterX - 190, lngDisplayCenterY - 290, lngMark, 2270, 0, pyrPlayer1.strPlayerName));
                        lngMark += 10;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 0, lngMark, 150));
                        lngMark += 120;
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(600102), lngDisplayCenterX - 130, lngDisplayCenterY - 200, lngMark, 2270, 0, pyrPlayer1.strPlayerName));
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 1, lngMark, 10));
                        lngMark += 10;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 0, lngMark, 240));
                        lngMark += 10;
                        oTheatreMgr.lstEvents.Add(new clsTheatreInput(lngMark, 600062));
                        break;
                    case 600062:
                        lstTheatrePuppets.Add(pyrPlayer1.pptPlayer);
                        lstTheatrePuppets.AddRange(lstTheatreBosses);

                        lngGamePhase = cstGamePhase.cstGameTheatre;
                        // The smoke texture is loaded on first use only, and reused by 600063.
                        if (txtSmokeCloud == null)
                        {
                            // Content caches the texture, and the field keeps it for 600063, which
                            // uses it without a load check of its own.
                            txtSmokeCloud = Content.Load<Texture2D>("Textures\\SmokeCloud01");
                        }
                        lngMark += 10;
                        // Traced from 0: death face and refusal at 10, second refusal and player
                        // wink at 85, boss wink at 235, the next animation at 295, and the bubble
                        // and smoke from 345.
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstDeath, 1, lngMark, 10));
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("StandAngryNo", 30, 1, lngMark));
                        lngMark += 75;
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("StandAngryNoB", 30, 1, lngMark));
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 0, lngMark, 10));
                        lngMark += 150;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 1, lngMark, 10));
                        lngMark += 60;
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("TweetTweet", 30, 1, lngMark));
                        lngMark += 50;
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(600103), lngDisplayCenterX + 200,
                            lngDisplayCenterY - 250, lngMark, 2270, 2, cstThalia));
                        try
                        {
                            // The boss position, relative to the camera, is projected to screen
                            // pixels so the smoke sprites appear over the boss.
                            vecTgtLocation = lstTheatreBosses[0].vecPosition - vwrViewer.vwrCameraMan.vecPosition;
                            vecTgtLocation = GraphicsDevice.Viewport.Project(vecTgtLocation,
                                mtxProjection, mtxView, vwrViewer.mtxViewerWorld);
                        }
                        catch (Exception ex)
                        {
                            errLoading = ex;
                            strErrors = errLoading.Message;
                        }
                        // Twenty rounds of four sprites, one per quadrant around the point, are
                        // offset by small random amounts and started 2 ticks apart. One round
                        // takes 8 ticks, so the cloud spans about 160 ticks.
                        for (lngIndex = 0; lngIndex < 20; lngIndex++)
                        {
                            // Each offset is Square applied to a random pick from Next(0, 9) for X
                            // or Next(0, 16) for Y, and the sign in front picks the quadrant. The
                            // int cast drops the fraction of the projected point.
                            oTheatreMgr.lstEvents.Add(new clsVanishImage(txtSmokeCloud, (int)vecTgtLocation.X + Square(rndRandomMgr.Next(0, 9)),
                                (int)vecTgtLocation.Y + Square(rndRandomMgr.Next(0, 16)), lngMark + lngIndex * 8,
                                12));
                            oTheatreMgr.lstEvents.Add(new clsVanishImage(txtSmokeCloud, (int)vecTgtLocation.X + Square(rndRandomMgr.Next(0, 9)),
                                (int)vecTgtLocation.Y - Square(rndRandomMgr.Next(0, 16)), lngMark + lngIndex * 8 + 2,
                                12));
                            oTheatreMgr.lstEvents.Add(new clsVanishImage(txtSmokeCloud, (int)vecTgtLocation.X - Square(rndRandomMgr.Next(0, 9)),
                                (int)vecTgtLocation.Y + Square(rndRandomMgr.Next(0, 16)), lngMark + lngIndex * 8 + 4,
                                12));
                            oTheatreMgr.lstEvents.Add(new clsVanishImage(txtSmokeCloud, (int)vecTgtLocation.X - Square(rndRandomMgr.Next(0, 9)),
                                (int)vecTgtLocation.Y - Square(rndRandomMgr.Next(0, 16)), lngMark + lngIndex * 8 + 6,
                                12));
                        }

                        // Traced on from 345: talk at 355, player wink at 365, bubble at 375, aim
                        // animation at 385, talk at 395, wink at 425, and the input link with true
                        // at 465.
                        lngMark += 10;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 1, lngMark, 30));
                        lngMark += 10;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 0, lngMark, 10));
                        lngMark += 10;
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(600104), lngDisplayCenterX - 200,
                            lngDisplayCenterY + 200, lngMark, 2270, 0, pyrPlayer1.strPlayerName));
                        lngMark += 10;
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("WhatTheAim01", 30, 0, lngMark));
                        lngMark += 10;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 0, lngMark, 30));
                        lngMark += 30;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 0, lngMark, 10));
                        lngMark += 40;
                        oTheatreMgr.lstEvents.Add(new clsTheatreInput(lngMark, 600063, true));
                        break;
                    case 600063:
                        // Only the player is staged here, so every event in this case targets
                        // index 0, while the boss is changed directly through lstTheatreBosses.
                        lstTheatrePuppets.Add(pyrPlayer1.pptPlayer);

                        //Stop BG Song and last Bokor message and set up cloud explosion
                        BGSongCutSort();

                        try
                        {
                            // The boss position is saved before the boss is sunk to Y -650, and
                            // the projection uses the position from before the move.
                            vecGarbage1 = lstTheatreBosses[0].vecPosition;
                            vecTgtLocation = lstTheatreBosses[0].vecPosition - vwrViewer.vwrCameraMan.vecPosition;
                            vecTgtLocation = GraphicsDevice.Viewport.Project(vecTgtLocation,
                                mtxProjection, mtxView, vwrViewer.mtxViewerWorld);
                            // Y -650 is applied after the projection, so the smoke centres on
                            // where the boss stood, not where it was moved.
                            lstTheatreBosses[0].vecPosition.Y = -650;
                        }
                        catch (Exception ex)
                        {
                            errLoading = ex;
                            strErrors = errLoading.Message;
                        }
                        // Starting at -15 puts half the sprites before the cursor. At a cursor of
                        // 0 the first start would be -120, which is why NoNeg wraps each start
                        // time.
                        for (lngIndex = -15; lngIndex < 15; lngIndex++)
                        {
                            oTheatreMgr.lstEvents.Add(new clsVanishImage(txtSmokeCloud, (int)vecTgtLocation.X + Square(rndRandomMgr.Next(0, 9)),
                                (int)vecTgtLocation.Y + Square(rndRandomMgr.Next(0, 16)), NoNeg(lngMark + lngIndex * 8),
                                12));
                            oTheatreMgr.lstEvents.Add(new clsVanishImage(txtSmokeCloud, (int)vecTgtLocation.X + Square(rndRandomMgr.Next(0, 9)),
                                (int)vecTgtLocation.Y - Square(rndRandomMgr.Next(0, 16)), NoNeg(lngMark + lngIndex * 8 + 2),
                                12));
                            oTheatreMgr.lstEvents.Add(new clsVanishImage(txtSmokeCloud, (int)vecTgtLocation.X - Square(rndRandomMgr.Next(0, 9)),
                                (int)vecTgtLocation.Y + Square(rndRandomMgr.Next(0, 16)), NoNeg(lngMark + lngIndex * 8 + 4),
                                12));
                            oTheatreMgr.lstEvents.Add(new clsVanishImage(txtSmokeCloud, (int)vecTgtLocation.X - Square(rndRandomMgr.Next(0, 9)),
                                (int)vecTgtLocation.Y - Square(rndRandomMgr.Next(0, 16)), NoNeg(lngMark + lngIndex * 8 + 6),
                                12));
                        }

                        // Traced from 0: death face and animation at 100, bubbles at 110 and 170,
                        // input link at 180, and wink at 270.
                        lngMark += 100;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstDeath, 0, lngMark, 10));
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("UnghAim01", 40, 0, lngMark));
                        lngMark += 10;
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(600105), lngDisplayCenterX - 190, lngDisplayCenterY - 290, lngMark, 2270, 0, pyrPlayer1.strPlayerName));
                        lngMark += 60;
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(600106), lngDisplayCenterX - 130, lngDisplayCenterY - 200, lngMark, 2270, 0, pyrPlayer1.strPlayerName));
                        lngMark += 10;
                        oTheatreMgr.lstEvents.Add(new clsTheatreInput(lngMark, 600064));
                        lngMark += 90;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 0, lngMark, 10));
                        break;
                    case 600064:
                        lstTheatrePuppets.Add(pyrPlayer1.pptPlayer);
                        lngMark += 1;
                        // Traced from 0: animation at 1, wink at 2, bubble at 47, talk at 57, and
                        // the last bubble, wink and input link at 267.
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("CityIsNowOurs", 15, 0, lngMark));
                        lngMark += 1;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 0, lngMark, 10));
                        lngMark += 45;
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(600107), lngDisplayCenterX - 190, lngDisplayCenterY - 290, lngMark, 2270, 0, pyrPlayer1.strPlayerName));
                        lngMark += 10;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 0, lngMark, 210));
                        lngMark += 210;
                        // The speaker label is taken from message 35's text, as in the opening
                        // scene.
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(600108), lngDisplayCenterX, lngDisplayCenterY, lngMark, 2270, 1, oMsgMgr.GetMsg(35).strMessage));
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 0, lngMark, 10));
                        oTheatreMgr.lstEvents.Add(new clsTheatreInput(lngMark, 600065));
                        break;
                    // This closes the curtain and moves to the load-movie-clip phase.
                    case 600065:
                        lngGamePhase = cstGamePhase.cstGameTheatreCloseCurtains;
                        // Unlike 200103 and 900006, no curtain phase is set, so the close-curtains
                        // step starts from whatever curtain phase is current.
                        lngCloseCurtainsNextPhase = cstGamePhase.cstLoadMovieClip;
                        break;
                    #endregion

                    #region Store Exit
                    case 900001:
                        lstTheatrePuppets.Add(pyrPlayer1.pptPlayer);
                        lstTheatrePuppets.AddRange(lstTheatreBosses);
                        try
                        {
                            // The first two boss positions are saved for 900011 to restore. The
                            // bare catch skips this if fewer than two bosses exist.
                            vecGarbage1 = lstTheatreBosses[0].vecPosition;
                            vecGarbage2 = lstTheatreBosses[1].vecPosition;
                        }
                        catch
                        {
                        }
                        // Traced from 0: wink at 2, bubble and animation at 4, talk at 14, the
                        // next animation, bubble and wink at 194, talk at 204, the second boss's
                        // animation and wink at 294, bubble at 334, talk at 344 and input link at
                        // 354.
                        lngMark += 2;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 1, lngMark, 10));
                        lngMark += 2;
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(900001), lngDisplayCenterX - 160, lngDisplayCenterY - 260, lngMark, 1300, 2, cstThalia));
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("ILost01", 60, 1, lngMark));
                        lngMark += 10;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 1, lngMark, 120));
                        lngMark += 180;
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("ILost02", 45, 1, lngMark));
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(900002), lngDisplayCenterX + 150, lngDisplayCenterY - 230, lngMark, 1300, 2, cstThalia));
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 1, lngMark, 10));
                        lngMark += 10;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 1, lngMark, 120));
                        lngMark += 90;
                        // Index 2 is the second boss, because the player at index 0 shifts every
                        // boss up by one.
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("DontKnow03", 30, 2, lngMark));
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 2, lngMark, 10));
                        lngMark += 40;
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(900003), lngDisplayCenterX + 280, lngDisplayCenterY - 120, lngMark, 1300, 2, cstThalia));
                        lngMark += 10;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 1, lngMark, 150));
                        lngMark += 10;
                        oTheatreMgr.lstEvents.Add(new clsTheatreInput(lngMark, 900002));
                        break;
                    case 900002:
                        lstTheatrePuppets.Add(pyrPlayer1.pptPlayer);
                        lstTheatrePuppets.AddRange(lstTheatreBosses);

                        // Traced from 0: the second boss's wink at 0, bubble, animation and death
                        // face at 10, wink at 90, talk at 100, the pick-up animation and camera
                        // move at 160, and the input link at 240.
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 2, lngMark, 10));
                        lngMark += 10;
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(900004), lngDisplayCenterX + 150, lngDisplayCenterY - 250, lngMark, 800, 2, cstThalia));
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("ILost03", 35, 1, lngMark));
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstDeath, 1, lngMark, 60));
                        lngMark += 80;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 1, lngMark, 10));
                        lngMark += 10;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 1, lngMark, 60));
                        lngMark += 60;
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("PickUp03A", 75, 1, lngMark));
                        // The zoom target is kept, and the height and side targets both go to 0 at
                        // speed 1.
                        oTheatreMgr.lstEvents.Add(new clsMoveViewerCam(vwrViewer.vwrCameraMan.lngZoomTarget, 1, 0, 1, 0, 1, lngMark));
                        lngMark += 80;
                        // The true flag is passed to this input link, as in the scene entries.
                        oTheatreMgr.lstEvents.Add(new clsTheatreInput(lngMark, 900003, true));
                        break;
                    case 900003:
                        //Trigger dark sphere
                        lstTheatrePuppets.Add(pyrPlayer1.pptPlayer);
                        lstTheatrePuppets.AddRange(lstTheatreBosses);

                        try
                        {
                            pptICrystal = lstTheatreBosses[0];
                            pptICrystal.SetNextAnimation("PickUp03B", 1);
                            // The boss is updated with its new animation first, so the item's own
                            // Update a few lines later runs with the boss already set.
                            pptICrystal.Update(ref libAnimations, ref vwrViewer, ref lbrWorldMap, ref dirMgrHelper, cstPuppetViewerUpdateMode.cstNoUpdate, ref rndRandomMgr);
                            // The third staged item is attached to the left-thumb bone of the
                            // first boss with no offset. A bone index of -1 with full transform
                            // leaves the bone to be found by name.
                            pptICrystal = lstTheatreBosses[2];
                            pptICrystal.pptParent = lstTheatreBosses[0];
                            pptICrystal.strParentBone = "fplLeftThumb";
                            pptICrystal.lngParentBoneIndex = -1;
                            pptICrystal.lngParentMode = cstParentMode.cstFullTrxn;
                            pptICrystal.vecParentPosOffset = new Vector3(0, 0, 0);
                            pptICrystal.SetNextAnimation("ChestOpen", 1);
                            pptICrystal.Update(ref libAnimations, ref vwrViewer, ref lbrWorldMap, ref dirMgrHelper, cstPuppetViewerUpdateMode.cstNoUpdate, ref rndRandomMgr);
                        }
                        catch (Exception ex)
                        {
                            errLoading = ex;
                            strErrors = errLoading.Message;
                        }

                        // Traced from 0: wink at 0, then the item's close and open animations, the
                        // boss's animation and the camera move at 60, bubble at 135, talk at 145
                        // and input link at 235.
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 1, lngMark, 10));
                        lngMark += 60;
                        // Puppet index 3 is that attached item, because the player at index 0
                        // shifts the three bosses to indices 1 to 3.
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("ChestClose", 60, 3, lngMark));
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("PickUp03C", 75, 1, lngMark));
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("ChestOpen", 75, 3, lngMark));

                        // The height target rises to 130 at speed 2 while the zoom target is kept.
                        oTheatreMgr.lstEvents.Add(new clsMoveViewerCam(vwrViewer.vwrCameraMan.lngZoomTarget, 1, 130, 2, 0, 1, lngMark));
                        lngMark += 75;
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(900005), lngDisplayCenterX + 150, lngDisplayCenterY - 250, lngMark, 800, 2, cstThalia));
                        lngMark += 10;
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 1, lngMark, 90));
                        lngMark += 90;
                        oTheatreMgr.lstEvents.Add(new clsTheatreInput(lngMark, 900004, true));
                        break;
                    case 900004:
                        lstTheatrePuppets.Add(pyrPlayer1.pptPlayer);
                        lstTheatrePuppets.AddRange(lstTheatreBosses);

                        BGSongCutSort();
                        try
                        {
                            pptICrystal = lstTheatrePuppets[1];
                            // The hair rotation is zeroed along with the facing so the hair does
                            // not swing when the walk starts.
                            pptICrystal.lngHorzRotationIndex = 0;
                            // The facing is set to 0 before the walk animation is set.
                            pptICrystal.lngHairPrevPuppetRotIndex = 0;
                            pptICrystal.SetNextAnimation("WalkEnd03", 14);
                        }
                        catch
                        {
                        }
                        // Only a wink at 0 and the input link at 45 are queued. The walk is set
                        // directly at build time.
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 1, lngMark, 10));
                        lngMark += 45;
                        oTheatreMgr.lstEvents.Add(new clsTheatreInput(lngMark, 900005, true));
                        break;
                    case 900005:
                        lstTheatrePuppets.Add(pyrPlayer1.pptPlayer);
                        lstTheatrePuppets.AddRange(lstTheatreBosses);

                        try
                        {
                            // Index 2 is the second boss, which gets the same zeroed facing and
                            // hair index before its own walk.
                            pptICrystal = lstTheatrePuppets[2];
                            pptICrystal.lngHorzRotationIndex = 0;
                            pptICrystal.lngHairPrevPuppetRotIndex = 0;
                            pptICrystal.SetNextAnimation("Zombie02EndWalk01", 15);
                        }
                        catch
                        {
                        }
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstWink, 2, lngMark, 10));
                        lngMark += 60;
                        // Unlike the two links before it, this one is built without the true flag.
                        oTheatreMgr.lstEvents.Add(new clsTheatreInput(lngMark, 900006));
                        break;
                    // The curtain comes down and the game returns to the main menu.
                    case 900006:
                        // The menu phase is set before the curtain and game phases, so the main
                        // menu opens on its main page after the curtain.
                        lngCloseCurtainsNextPhase = cstGamePhase.cstMainMenu;
                        lngMenuPhase = cstMenuPhase.cstMain;
                        lngCurtainPhase = cstCurtainPhase.cstCurtainDown;
                        lngGamePhase = cstGamePhase.cstGameTheatreCloseCurtains;
                        break;
                    // Credits set-up. The saved positions are restored, and the third item is
                    // detached and set on the floor at a fixed offset and height. The scene then
                    // links to 900001 at tick 10, which replays the store-exit scenes under the
                    // credits.
                    case 900011:
                        try
                        {
                            pptICrystal = lstTheatreBosses[0];
                            // The first two bosses are put back at the positions 900001 saved. If
                            // that save never ran, the fields still hold whatever was stored in
                            // them last.
                            pptICrystal.vecPosition = vecGarbage1;
                            pptICrystal.blnAnimationActive = false;
                            pptICrystal.SetNextAnimation("Zombie02StandEnd", 1);
                            // The two bosses get facings half a quarter round on either side of a
                            // half round, mirror images of each other.
                            pptICrystal.lngHorzRotationIndex = dirMgrHelper.lngHalfRound - dirMgrHelper.lngQuarterRound / 2;
                            pptICrystal = lstTheatreBosses[1];
                            pptICrystal.vecPosition = vecGarbage2;
                            pptICrystal.blnAnimationActive = false;
                            pptICrystal.SetNextAnimation("Zombie02StandEnd", 1);
                            pptICrystal.lngHorzRotationIndex = dirMgrHelper.lngHalfRound + dirMgrHelper.lngQuarterRound / 2;
                            pptICrystal = lstTheatreBosses[2];
                            // Y is overwritten after the offset. For example, a saved position of
                            // (100, 0, 200) gives (-35, 180, 335).
                            pptICrystal.vecPosition = vecGarbage1 + new Vector3(-135, 0, 135);
                            pptICrystal.vecPosition.Y = 180;
                            // The quarter round is halved before the multiply, so integer division
                            // trims first. For example, a quarter round of 45 gives 3 * 22 = 66.
                            pptICrystal.lngHorzRotationIndex = 3 * (dirMgrHelper.lngQuarterRound / 2);
                            // The parent is cleared after the move, so the item no longer follows
                            // the first boss's thumb.
                            pptICrystal.pptParent = null;
                            pptICrystal.SetNextAnimation("ChestOpen", 1);
                        }
                        catch
                        {
                        }
                        // The credit text starts 300 pixels left of centre, and its first line is
                        // queued at once.
                        oMyCredits = new clsCreditTextCol(lngDisplayCenterX - 300, lngDisplayCenterY, fntCreditFont);
                        oMyCredits.AddNextCreditText();
                        // The link is at absolute tick 10. The cursor is still 0 here, so lngMark
                        // + 10 would give the same tick.
                        oTheatreMgr.lstEvents.Add(new clsTheatreInput(10, 900001));
                        break;
                    #endregion
                    #endregion
                }


            }
            catch (Exception ex)
            {
                // Any failure outside the inner try blocks stops the rest of the current case.
                // Events already added stay queued.
                errLoading = ex;
                // Only the message is kept. The exception itself is dropped when the method
                // returns.
                strErrors = errLoading.Message;
            }
        }

    }
}
