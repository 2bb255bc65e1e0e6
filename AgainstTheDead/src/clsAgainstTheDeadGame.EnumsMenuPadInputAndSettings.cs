/*
 * Declares the enums used across the game and handles gamepad input for the intro screen, select
 * menus, the sound and turn control windows and the credits, then loads and saves the settings
 * file. Each input handler reads the controlling pad once per call. It turns left-stick tilts and
 * D-pad, A and B presses into calls on the current window (oMyCurrentWnd) or into that window's
 * accept and back flags, and plays a short sound for each action. All handlers share the stick
 * direction, tilt and counter fields and the blnKeyPressed latch, so a button acts once per press
 * and auto-repeat timing carries over from one call to the next. Settings I/O is asynchronous:
 * ReadIniFile first gets a storage device through the selector, then ReadIniValues or WriteIniFile
 * opens the game's container. The callbacks ReadIniValuesProc and WriteIniValuesProc then parse
 * lines through ProcessIniValue or write them through WriteIniValues.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using System.IO;

namespace AgainstTheDead
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class clsAgainstTheDeadGame : Microsoft.Xna.Framework.Game
    {
        // Some enum definitions.
        public enum cstAmmoType
        {
            /// <summary>
            /// Members are numbered from 0 in declaration order, so the first member is also the
            /// value of any field of this type that was never assigned; the same holds for every
            /// enum here without explicit values.
            /// </summary>
            cstNone,
            cst09mm,
            cst12ga
        }
        public enum cstChgStatusToParent
        {
            cstNone,
            cstDeadByShoot,
            cstDeadByCounterHold
        }
        public enum cstCopyRotationsToViewerMode
        {
            cstNoCopy,
            cstHorzRotation,
            cstHorzAndVertRotation
        }
        public enum cstCurtainPhase
        {
            cstNoChange,
            cstCurtainUp,
            cstCurtainDown
        }
        public enum cstEchoAdjOrnt
        {
            cstAdjX,
            cstAdjZ
        }
        public enum cstFacialExpression
        {
            cstNone,
            cstWink,
            cstTalk,
            cstDeath
        }
        public enum cstGamePhase
        {
            /// <summary>
            /// cstGraphicIntro is 0, so a game-phase field starts here until it is assigned;
            /// UpdateGraphicIntroGamePadInput moves it to cstMainMenu when Start is pressed.
            /// </summary>
            cstGraphicIntro,
            cstMainMenu,
            cstMenuCloseCurtains,
            cstOnMarks,
            cstGameTheatre,
            cstGameTheatreCloseCurtains,
            cstGameAttackPlay,
            cstGameHoldPlay,
            cstGameVictorEntrance,
            cstGamePlayerDeath,
            cstLoadMovieClip,
            cstGameCloseCurtains,
            cstCredits
        }
        public enum cstHairType
        {
            cstNothingSpecial,
            cstLongHair03,
            cstLongHair04,
            cstBraid01,
            cstPonyTail01,
            cstPonyTail02
        }
        public enum cstHitType
        {
            cstNoHit,
            cstNormalHit,
            cstFatalHit
        }
        public enum cstImpactType
        {
            /// <summary>
            /// Values run from 0 for cstMeleeUpLeft to 20 for cstUnfoldWeaponSnd; inserting a
            /// member in the middle renumbers every member after it.
            /// </summary>
            cstMeleeUpLeft,
            cstMeleeUpRight,
            cstMeleeUpCentre,
            cstMeleeMiddle,
            cstHold,
            cstHKneeKick,
            cstHStrangle,
            cstHStrangle2,
            cstWeaponReload,
            cstWeaponUnload,
            cstOpenGate,
            cstPickItem,
            cstFmStep,
            cstMlStep,
            cstINeedAKey,
            cstRemoveParachute,
            cstPutItemOnCounter,
            cstStrikeWind,
            cstBreakAsphalt,
            cstDrawWeaponSnd,
            cstUnfoldWeaponSnd
        }
        public enum cstLabyrinthEchoMode
        {
            /// <summary>
            /// The eight members take the values 0 to 7 in the order shown.
            /// </summary>
            cstSquareTowardsPZ,
            cstSquareTowardsNZ,
            cstSquareTowardsPX,
            cstSquareTowardsNX,
            cstSquareTowardsPXPZ,
            cstSquareTowardsPXNZ,
            cstSquareTowardsNXPZ,
            cstSquareTowardsNXNZ
        }
        public enum cstLabyrinthEchoStyle
        {
            cstRound,
            cstSquare
        }
        public enum cstLabyrinthResult
        {
            /// <summary>
            /// cstUpdateOK is 0, so an unassigned result of this type reads as cstUpdateOK.
            /// </summary>
            cstUpdateOK,
            cstError,
            cstFlagPassedOK,
            cstFlagMissed,
            cstStartTrack,
            cstCheckPoint,
            cstEndTrack
        }
        public enum cstMenuPhase
        {
            cstMain,
            cstExitGame,
            cstHowToPlay01,
            cstSoundCtrl,
            cstEndLevel,
            cstPlayerDeath,
            cstChooseLevel,
            cstCharacterUnlocked,
            cstPause,
            cstTurnDegreesMainMenu,
            cstTurnDegreesGamePlay,
            cstStoreIntro,
            cstStoreMain,
            cstStoreBuy,
            cstStoreUpgrade,
            cstStoreDowngrade,
            cstStoreShortOnAmmo
        }
        /// <summary>
        /// Menu captions: each value is the ID of the caption's text in the message manager.
        /// </summary>
        public enum cstControlMessages
        {
            /// <summary>
            /// IDs are explicit and have gaps (14, 16 and 17 are absent, for example), so a new
            /// entry must take the number of its text, not the next number in sequence.
            /// </summary>
            cstMainMenu = 1,
            cstHowToPlayMenu = 2,
            cstContentLocked = 3,
            /// <summary>
            /// cstContentLocked and cstTrialWarningMsg both equal 3, so they fetch the same text;
            /// Enum.ToString on the value 3 returns only one of the two names.
            /// </summary>
            cstTrialWarningMsg = 3,
            cstPlayGameMenu = 4,
            cstSoundCtrlMenuSel = 5,
            cstGetContentMenu = 6,
            cstExitGameMenuSel = 7,
            cstExitGameMenu = 8,
            cstMenuOptionYes = 9,
            cstMenuOptionNo = 10,
            cstEndLevelMenu = 11,
            cstPausedMenu = 12,
            cstSoundCtrlMenu = 13,
            cstPlayerDeathMenu = 15,
            cstGoBackMenu = 18,
            cstSoundVolumeMenu = 20,
            // The sound window keeps this row but never shows it, so it has no text of its own.
            cstSoundFXVolumeMenu = 22,
            /// <summary>
            /// Shares 22 with cstSoundFXVolumeMenu, so the two names are interchangeable wherever
            /// the value is used.
            /// </summary>
            cstMenuTextMsgSel = 22,
            cstTrialExitMenu = 23,
            cstStoreIntroMenuYes = 29,
            cstStoreIntroMenuNo = 30,
            cstStoreIntroMenu = 31,
            /// <summary>
            /// cstStoreIntroMenu and cstStoreMainMenu are both 31 and fetch the same caption.
            /// </summary>
            cstStoreMainMenu = 31,
            cstStoreBuyItemMenu = 32,
            cstStoreUpgradePlayerMenu = 33,
            cstStoreContinueMenu = 34,
            cstMoneyAvailableMenu = 54,
            cstMoneyUpgradesMenu = 58,
            cstPauseResumeMenu = 66,
            cstPlayerDeathAnswerNo = 68,
            cstPauseGiveUpMenu = 69,
            cstTurnCtrlMenu = 70,
            cstTurnDegreesMenu = 71,
            cstChooseLevelMenu = 88,
            cstLevelNumMenuSel = 89,
            cstTutorialLevelMenuSel = 90,
            cstMustBuyAmmoMenu = 91,
            cstMustBuyAmmoYes = 92,
            cstMustBuyAmmoNo = 93,
            cstHowToPlay01Msg = 501
        }
        public enum cstNPCharAttackType
        {
            cstNone,
            cstMelee01,
            cstHold
        }
        public enum cstNPCharStatus
        {
            cstAttacking,
            cstDead,
            cstNeutral,
            cstRespawnASAP
        }
        public enum cstOnMarksPhase
        {
            cstNormal,
            cstGameIntro,
            cstStore
        }
        public enum cstOrientation
        {
            cstFront,
            cstBack,
            cstLeft,
            cstRight
        }
        public enum cstParentMode
        {
            cstFullTrxn,
            cstPosAndRtn
        }

        // Our GUI routines...
        void UpdateMenuGamePadInput()
        {
            // Check the GamePad

            GamePadState myGamePadState = GamePad.GetState(lngControllingPlayer);

            // Drives a select-menu window from the controlling pad. The left stick steps the
            // selection with auto-repeat, a D-pad press steps it once per press, and A or B sets
            // the window's accept or back flag. oMyMenu stays null unless the window reports
            // cstSelectMenu and the cast succeeds, and that null check gates every selection
            // change.
            clsMenu oMyMenu = null;

            // Set when a D-pad step was taken in this call, so A and B are not checked as well; at
            // most one button action happens per call.
            bool blnMovementRead = false;
            // Direction for this call: -1 steps up and 1 steps down.
            int lngStickDir = 0;

            // With no current window nothing is read, and the stick and latch fields keep their
            // last values.
            if (oMyCurrentWnd != null)
            {
                // Thumb Sticks - vertical

                if ((myGamePadState.ThumbSticks.Left.Y >= -cstLftThumbStickZero) && (myGamePadState.ThumbSticks.Left.Y < cstLftThumbStickZero))
                {
                    // Inside the dead zone [-cstLftThumbStickZero, cstLftThumbStickZero) the stick
                    // counts as centred. Clearing all three fields lets the next tilt act at once
                    // with a fresh repeat delay.
                    lngLeftThumbStickVertical = 0;
                    blnLeftThumbStickVertTilted = false;
                    lngLeftThumbStickVerticalCounter = 0;
                }
                else
                {
                    // Determine stick direction
                    if (myGamePadState.ThumbSticks.Left.Y > 0.0f)
                        lngStickDir = -1;
                    else
                        lngStickDir = 1;

                    // Pushing up (positive Y) maps to -1 to match SelectedUp below. A change of
                    // direction resets the tilt state, so flipping the stick from up to down steps
                    // at once instead of waiting out the repeat delay.
                    if (lngLeftThumbStickVertical != lngStickDir)
                    {
                        blnLeftThumbStickVertTilted = false;
                        lngLeftThumbStickVertical = lngStickDir;
                        lngLeftThumbStickVerticalCounter = 0;
                    }
                    if (blnLeftThumbStickVertTilted)
                    {
                        // While the stick is held one way, the counter rises once per call. Once
                        // it passes cstThumbStickTiltCountThreshold, the tilt is released and the
                        // counter restarts at cstThumbStickTiltCountRetryLevel. The first repeat
                        // therefore comes threshold+1 calls after the first step, and later
                        // repeats every threshold+1-retry calls: a threshold of 20 with a retry
                        // level of 15 would give 21 calls, then one step every 6.
                        lngLeftThumbStickVerticalCounter++;
                        if (lngLeftThumbStickVerticalCounter > cstThumbStickTiltCountThreshold)
                        {
                            blnLeftThumbStickVertTilted = false;
                            lngLeftThumbStickVerticalCounter = cstThumbStickTiltCountRetryLevel;
                        }
                    }

                    if (!blnLeftThumbStickVertTilted)
                    {
                        // Only a cstSelectMenu window is stepped; for other types the tilt flag
                        // stays clear, so the repeat counter never runs.
                        if (oMyCurrentWnd.lngType == cstQuickWndType.cstSelectMenu)
                        {
                            try
                            {
                                // The explicit cast throws if the window is not a clsMenu. The
                                // empty catch swallows that and leaves oMyMenu null, so the step
                                // is skipped and the update does not fail.
                                oMyMenu = (clsMenu)oMyCurrentWnd;
                            }
                            catch 
                            {
                            }
                            if (oMyMenu != null)
                            {
                                if (lngLeftThumbStickVertical < 0)
                                {
                                    blnLeftThumbStickVertTilted = true;
                                    // Setting the tilt flag starts the repeat countdown for this
                                    // step. The sound has its own try so a playback failure cannot
                                    // interrupt input handling.
                                    oMyMenu.SelectedUp();
                                    try
                                    {
                                        sndClave.Play();
                                    }
                                    catch
                                    {
                                    }
                                }
                                else if (lngLeftThumbStickVertical > 0)
                                {
                                    blnLeftThumbStickVertTilted = true;
                                    // Same as the up branch, with SelectedDown.
                                    oMyMenu.SelectedDown();
                                    try
                                    {
                                        sndClave.Play();
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                        }
                    }
                }

                // D Pad, A and B buttons

                if (!blnKeyPressed)
                {
                    // D-pad steps apply only to select menus, but the A and B checks below run for
                    // any window type.
                    if (oMyCurrentWnd.lngType == cstQuickWndType.cstSelectMenu)
                    {
                        try
                        {
                            oMyMenu = (clsMenu)oMyCurrentWnd;
                        }
                        catch 
                        {
                        }
                        if (oMyMenu != null)
                        {
                            // A D-pad press sets blnKeyPressed, so holding it does nothing more
                            // until all watched buttons are released. Up wins if Up and Down both
                            // read pressed. Stick tilts never touch this latch, so a stick step
                            // and a D-pad step can both happen in one call.
                            if (myGamePadState.DPad.Up == ButtonState.Pressed)
                            {
                                blnKeyPressed = true;
                                oMyMenu.SelectedUp();
                                blnMovementRead = true;
                                try
                                {
                                    sndClave.Play();
                                }
                                catch
                                {
                                }
                            }
                            else if (myGamePadState.DPad.Down == ButtonState.Pressed)
                            {
                                blnKeyPressed = true;
                                oMyMenu.SelectedDown();
                                blnMovementRead = true;
                                try
                                {
                                    sndClave.Play();
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                    if (!blnMovementRead)
                    {
                        // A takes precedence over B. Each only raises a flag on the window
                        // (blnAcceptChoice or blnBack) and leaves acting on it to the code that
                        // reads those flags.
                        if (myGamePadState.Buttons.A == ButtonState.Pressed)
                        {
                            blnKeyPressed = true;
                            oMyCurrentWnd.blnAcceptChoice = true;
                            try
                            {
                                sndTambourine.Play();
                            }
                            catch
                            {
                            }
                        }
                        else if (myGamePadState.Buttons.B == ButtonState.Pressed)
                        {
                            blnKeyPressed = true;
                            oMyCurrentWnd.blnBack = true;
                            try
                            {
                                sndShaker.Play();
                            }
                            catch
                            {
                            }
                        }
                        else
                        {
                            blnKeyPressed = false;
                        }
                    }
                }
                else
                {
                    // The latch clears only when Up, Down, A and B are all released and the pad
                    // reports connected. A disconnected pad reads as all released, so the
                    // IsConnected test keeps the latch set while the pad is unplugged.
                    if (myGamePadState.DPad.Up == ButtonState.Released &&
                        myGamePadState.DPad.Down == ButtonState.Released &&
                        myGamePadState.Buttons.A == ButtonState.Released &&
                        myGamePadState.Buttons.B == ButtonState.Released &&
                        myGamePadState.IsConnected)
                    {
                        blnKeyPressed = false;
                    }
                }
            }
        }

        /// <summary>
        /// Polls all four pads on the intro screen. Start on a pad makes it the controlling pad,
        /// moves the game to the main menu and begins loading settings; Back on any pad exits.
        /// Every later handler reads only lngControllingPlayer, so the pad for the rest of the
        /// session is chosen here.
        /// </summary>
        void UpdateGraphicIntroGamePadInput()
        {
            // Looks for user starting the game.

            PlayerIndex oMyControllingPlayer;

            // Counts down from PlayerIndex.Four (3) to PlayerIndex.One (0) and stops when the
            // decrement goes below One. If Start is down on several pads in the same call, each is
            // handled in turn, and PlayerIndex.One, checked last, is left in lngControllingPlayer.
            for (oMyControllingPlayer = PlayerIndex.Four; oMyControllingPlayer >= PlayerIndex.One; oMyControllingPlayer--)
            {
                if (GamePad.GetState(oMyControllingPlayer).Buttons.Start == ButtonState.Pressed)
                {
                    lngControllingPlayer = oMyControllingPlayer;
                    // Advance to the menu
                    lngGamePhase = cstGamePhase.cstMainMenu;
                    // The latch keeps this Start press from counting as a new press in the menu;
                    // the menu handler clears it once D-pad Up and Down, A and B are all released.
                    blnKeyPressed = true;
                    try
                    {
                        sndClave.Play();
                    }
                    catch
                    {
                    }

                    // ReadIniFile only starts device selection or container opening, so true means
                    // the request was issued. On false, the message already in strErrors gets an
                    // "Error: " prefix.
                    if (!ReadIniFile(ref strErrors))
                    {
                        strErrors = "Error: " + strErrors;
                    }
                }
                else if (GamePad.GetState(oMyControllingPlayer).Buttons.Back == ButtonState.Pressed)
                {
                    // Back is tested per pad inside the same loop, so Back on any pad ends the
                    // game even before a controlling pad is chosen.
                    Exit();
                }
            }
        }

        /// <summary>
        /// Drives the sound control window from the controlling pad. The horizontal stick or D-pad
        /// Left and Right call SelectedLeft and SelectedRight; the vertical stick or D-pad Up and
        /// Down move between rows; A and B set the accept and back flags. The two axes keep
        /// separate direction, tilt and counter fields, so a diagonal tilt can step both in one
        /// call.
        /// </summary>
        void UpdateSoundCtrlGamePadInput()
        {
            // Check the GamePad

            GamePadState myGamePadState = GamePad.GetState(lngControllingPlayer);

            clsWndSoundCtrl oMyWndSoundCtrl = null;

            bool blnMovementRead = false;
            int lngStickDir = 0;

            if (oMyCurrentWnd != null)
            {
                // Thumb Sticks - horizontal

                if ((myGamePadState.ThumbSticks.Left.X >= -cstLftThumbStickZero) && (myGamePadState.ThumbSticks.Left.X < cstLftThumbStickZero))
                {
                    // Dead-zone reset for X, as for Y: a centred stick clears the horizontal state
                    // so the next tilt acts at once.
                    lngLeftThumbStickHorizontal = 0;
                    blnLeftThumbStickHorzTilted = false;
                    lngLeftThumbStickHorizontalCounter = 0;
                }
                else
                {
                    // Determine stick direction
                    if (myGamePadState.ThumbSticks.Left.X > 0.0f)
                        lngStickDir = 1;
                    else
                        lngStickDir = -1;

                    // Right (positive X) is 1 and left is -1, whereas on the vertical axis up is
                    // -1. A change of direction resets the tilt so the new direction acts at once.
                    if (lngLeftThumbStickHorizontal != lngStickDir)
                    {
                        blnLeftThumbStickHorzTilted = false;
                        lngLeftThumbStickHorizontal = lngStickDir;
                        lngLeftThumbStickHorizontalCounter = 0;
                    }
                    if (blnLeftThumbStickHorzTilted)
                    {
                        // Auto-repeat works as in the menu handler, using the same threshold and
                        // retry constants on both axes.
                        lngLeftThumbStickHorizontalCounter++;
                        if (lngLeftThumbStickHorizontalCounter > cstThumbStickTiltCountThreshold)
                        {
                            blnLeftThumbStickHorzTilted = false;
                            lngLeftThumbStickHorizontalCounter = cstThumbStickTiltCountRetryLevel;
                        }
                    }

                    if (!blnLeftThumbStickHorzTilted)
                    {
                        if (oMyCurrentWnd.lngType == cstQuickWndType.cstWndSoundCtrl)
                        {
                            try
                            {
                                oMyWndSoundCtrl = (clsWndSoundCtrl)oMyCurrentWnd;
                            }
                            catch 
                            {
                            }
                            if (oMyWndSoundCtrl != null)
                            {
                                if (lngLeftThumbStickHorizontal < 0)
                                {
                                    blnLeftThumbStickHorzTilted = true;
                                    oMyWndSoundCtrl.SelectedLeft();
                                    try
                                    {
                                        // After the window changes its value, the window's
                                        // dblMusicVolume goes straight to MediaPlayer.Volume
                                        // (range 0 to 1), so the change is heard while the control
                                        // is still being moved. Both lines share one try, so if
                                        // setting the volume throws, the click is skipped too.
                                        MediaPlayer.Volume = oMyWndSoundCtrl.dblMusicVolume;
                                        sndClave.Play();
                                    }
                                    catch
                                    {
                                    }
                                }
                                else if (lngLeftThumbStickHorizontal > 0)
                                {
                                    blnLeftThumbStickHorzTilted = true;
                                    oMyWndSoundCtrl.SelectedRight();
                                    try
                                    {
                                        MediaPlayer.Volume = oMyWndSoundCtrl.dblMusicVolume;
                                        sndClave.Play();
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                        }
                    }
                }

                // Thumb Sticks - vertical

                if ((myGamePadState.ThumbSticks.Left.Y >= -cstLftThumbStickZero) && (myGamePadState.ThumbSticks.Left.Y < cstLftThumbStickZero))
                {
                    // Vertical dead zone: centring the stick clears the vertical state
                    // independently of the horizontal one.
                    lngLeftThumbStickVertical = 0;
                    blnLeftThumbStickVertTilted = false;
                    lngLeftThumbStickVerticalCounter = 0;
                }
                else
                {
                    // Determine stick direction
                    if (myGamePadState.ThumbSticks.Left.Y > 0)
                        lngStickDir = -1;
                    else
                        lngStickDir = 1;

                    if (lngLeftThumbStickVertical != lngStickDir)
                    {
                        blnLeftThumbStickVertTilted = false;
                        lngLeftThumbStickVertical = lngStickDir;
                        lngLeftThumbStickVerticalCounter = 0;
                    }
                    if (blnLeftThumbStickVertTilted)
                    {
                        lngLeftThumbStickVerticalCounter++;
                        if (lngLeftThumbStickVerticalCounter > cstThumbStickTiltCountThreshold)
                        {
                            blnLeftThumbStickVertTilted = false;
                            lngLeftThumbStickVerticalCounter = cstThumbStickTiltCountRetryLevel;
                        }
                    }

                    if (!blnLeftThumbStickVertTilted)
                    {
                        if (oMyCurrentWnd.lngType == cstQuickWndType.cstWndSoundCtrl)
                        {
                            try
                            {
                                oMyWndSoundCtrl = (clsWndSoundCtrl)oMyCurrentWnd;
                            }
                            catch 
                            {
                            }
                            if (oMyWndSoundCtrl != null)
                            {
                                if (lngLeftThumbStickVertical < 0)
                                {
                                    blnLeftThumbStickVertTilted = true;
                                    // Up and down only move between rows; MediaPlayer.Volume is
                                    // reapplied only after left and right steps.
                                    oMyWndSoundCtrl.SelectedUp();
                                    sndClave.Play();
                                }
                                else if (lngLeftThumbStickVertical > 0)
                                {
                                    blnLeftThumbStickVertTilted = true;
                                    oMyWndSoundCtrl.SelectedDown();
                                    sndClave.Play();
                                }
                            }
                        }
                    }
                }

                // D Pad, A and B buttons

                if (!blnKeyPressed)
                {
                    // D-pad presses count only when the window reports cstWndSoundCtrl. All four
                    // directions share one latch, so a press acts once.
                    if (oMyCurrentWnd.lngType == cstQuickWndType.cstWndSoundCtrl)
                    {
                        try
                        {
                            oMyWndSoundCtrl = (clsWndSoundCtrl)oMyCurrentWnd;
                        }
                        catch 
                        {
                        }
                        if (oMyWndSoundCtrl != null)
                        {
                            if (myGamePadState.DPad.Right == ButtonState.Pressed ||
                                myGamePadState.DPad.Left == ButtonState.Pressed ||
                                myGamePadState.DPad.Up == ButtonState.Pressed ||
                                myGamePadState.DPad.Down == ButtonState.Pressed)
                            {
                                blnKeyPressed = true;
                                // Left, Right, Up and Down are checked in that order, and only the
                                // first one pressed acts.
                                if (myGamePadState.DPad.Left == ButtonState.Pressed)
                                    oMyWndSoundCtrl.SelectedLeft();
                                else if (myGamePadState.DPad.Right == ButtonState.Pressed)
                                    oMyWndSoundCtrl.SelectedRight();
                                else if (myGamePadState.DPad.Up == ButtonState.Pressed)
                                    oMyWndSoundCtrl.SelectedUp();
                                else if (myGamePadState.DPad.Down == ButtonState.Pressed)
                                    oMyWndSoundCtrl.SelectedDown();
                                // Marking the movement stops A and B from being checked in the
                                // same call, even if one is held with the D-pad.
                                blnMovementRead = true;
                                try
                                {
                                    sndClave.Play();
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                    if (!blnMovementRead)
                    {
                        // A takes precedence over B; each only sets a flag on the current window.
                        if (myGamePadState.Buttons.A == ButtonState.Pressed)
                        {
                            blnKeyPressed = true;
                            oMyCurrentWnd.blnAcceptChoice = true;
                            try
                            {
                                sndTambourine.Play();
                            }
                            catch
                            {
                            }
                        }
                        else if (myGamePadState.Buttons.B == ButtonState.Pressed)
                        {
                            blnKeyPressed = true;
                            oMyCurrentWnd.blnBack = true;
                            try
                            {
                                sndShaker.Play();
                            }
                            catch
                            {
                            }
                        }
                        else
                        {
                            blnKeyPressed = false;
                        }
                    }
                }
                else
                {
                    // Unlike the menu handler, the latch clears once all six buttons read
                    // released, with no IsConnected test, so it also clears while the pad is
                    // disconnected.
                    if (myGamePadState.DPad.Up == ButtonState.Released &&
                        myGamePadState.DPad.Down == ButtonState.Released &&
                        myGamePadState.DPad.Left == ButtonState.Released &&
                        myGamePadState.DPad.Right == ButtonState.Released &&
                        myGamePadState.Buttons.A == ButtonState.Released &&
                        myGamePadState.Buttons.B == ButtonState.Released)
                    {
                        blnKeyPressed = false;
                    }
                }
            }
        }

        /// <summary>
        /// Applies the sound-control input scheme to a cstWndTurnCtrl window: the stick and D-pad
        /// call SelectedLeft, SelectedRight, SelectedUp and SelectedDown, and A and B set the
        /// accept and back flags. It shares the stick fields and blnKeyPressed with the other
        /// handlers, so a tilt or press held over from the previous window carries over until the
        /// stick is centred or the buttons are released.
        /// </summary>
        void UpdateTurnCtrlGamePadInput()
        {
            // Check the GamePad

            GamePadState myGamePadState = GamePad.GetState(lngControllingPlayer);

            clsWndTurnCtrl oMyWndTurnCtrl= null;

            bool blnMovementRead = false;

            int lngStickDir = 0;

            if (oMyCurrentWnd != null)
            {
                // Thumb Sticks - horizontal

                if ((myGamePadState.ThumbSticks.Left.X >= -cstLftThumbStickZero) && (myGamePadState.ThumbSticks.Left.X < cstLftThumbStickZero))
                {
                    // Centring the stick on X clears the horizontal state so the next tilt steps
                    // at once.
                    lngLeftThumbStickHorizontal = 0;
                    blnLeftThumbStickHorzTilted = false;
                    lngLeftThumbStickHorizontalCounter = 0;
                }
                else
                {
                    // Determine stick direction
                    if (myGamePadState.ThumbSticks.Left.X > 0.0f)
                        lngStickDir = 1;
                    else
                        lngStickDir = -1;

                    // Right is 1 and left is -1; a change of direction resets the tilt and counter
                    // so the new direction acts at once.
                    if (lngLeftThumbStickHorizontal != lngStickDir)
                    {
                        blnLeftThumbStickHorzTilted = false;
                        lngLeftThumbStickHorizontal = lngStickDir;
                        lngLeftThumbStickHorizontalCounter = 0;
                    }
                    if (blnLeftThumbStickHorzTilted)
                    {
                        // Same repeat rule as the other handlers: the first repeat comes after
                        // threshold+1 calls, later ones every threshold+1-retry calls.
                        lngLeftThumbStickHorizontalCounter++;
                        if (lngLeftThumbStickHorizontalCounter > cstThumbStickTiltCountThreshold)
                        {
                            blnLeftThumbStickHorzTilted = false;
                            lngLeftThumbStickHorizontalCounter = cstThumbStickTiltCountRetryLevel;
                        }
                    }

                    if (!blnLeftThumbStickHorzTilted)
                    {
                        if (oMyCurrentWnd.lngType == cstQuickWndType.cstWndTurnCtrl)
                        {
                            try
                            {
                                // A failed cast is swallowed and leaves oMyWndTurnCtrl null, which
                                // skips the step.
                                oMyWndTurnCtrl = (clsWndTurnCtrl)oMyCurrentWnd;
                            }
                            catch 
                            {
                            }
                            if (oMyWndTurnCtrl != null)
                            {
                                if (lngLeftThumbStickHorizontal < 0)
                                {
                                    blnLeftThumbStickHorzTilted = true;
                                    // Unlike the sound window, nothing outside the window is
                                    // updated after a step; only the click plays.
                                    oMyWndTurnCtrl.SelectedLeft();
                                    try
                                    {
                                        sndClave.Play();
                                    }
                                    catch
                                    {
                                    }
                                }
                                else if (lngLeftThumbStickHorizontal > 0)
                                {
                                    blnLeftThumbStickHorzTilted = true;
                                    oMyWndTurnCtrl.SelectedRight();
                                    try
                                    {
                                        sndClave.Play();
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                        }
                    }
                }

                // Thumb Sticks - vertical

                if ((myGamePadState.ThumbSticks.Left.Y >= -cstLftThumbStickZero) && (myGamePadState.ThumbSticks.Left.Y < cstLftThumbStickZero))
                {
                    // Vertical dead zone, handled independently of the horizontal axis.
                    lngLeftThumbStickVertical = 0;
                    blnLeftThumbStickVertTilted = false;
                    lngLeftThumbStickVerticalCounter = 0;
                }
                else
                {
                    // Determine stick direction
                    if (myGamePadState.ThumbSticks.Left.Y > 0.0f)
                        lngStickDir = -1;
                    else
                        lngStickDir = 1;

                    // Up (positive Y) is -1 so that it calls SelectedUp; a change of direction
                    // resets the tilt state.
                    if (lngLeftThumbStickVertical != lngStickDir)
                    {
                        blnLeftThumbStickVertTilted = false;
                        lngLeftThumbStickVertical = lngStickDir;
                        lngLeftThumbStickVerticalCounter = 0;
                    }
                    if (blnLeftThumbStickVertTilted)
                    {
                        lngLeftThumbStickVerticalCounter++;
                        if (lngLeftThumbStickVerticalCounter > cstThumbStickTiltCountThreshold)
                        {
                            blnLeftThumbStickVertTilted = false;
                            lngLeftThumbStickVerticalCounter = cstThumbStickTiltCountRetryLevel;
                        }
                    }

                    if (!blnLeftThumbStickVertTilted)
                    {
                        if (oMyCurrentWnd.lngType == cstQuickWndType.cstWndTurnCtrl)
                        {
                            try
                            {
                                oMyWndTurnCtrl = (clsWndTurnCtrl)oMyCurrentWnd;
                            }
                            catch 
                            {
                            }
                            if (oMyWndTurnCtrl != null)
                            {
                                if (lngLeftThumbStickVertical < 0)
                                {
                                    blnLeftThumbStickVertTilted = true;
                                    oMyWndTurnCtrl.SelectedUp();
                                    sndClave.Play();
                                }
                                else if (lngLeftThumbStickVertical > 0)
                                {
                                    blnLeftThumbStickVertTilted = true;
                                    oMyWndTurnCtrl.SelectedDown();
                                    sndClave.Play();
                                }
                            }
                        }
                    }
                }

                // D Pad, A and B buttons

                if (!blnKeyPressed)
                {
                    // The D-pad is read only for a cstWndTurnCtrl window, with one latch shared by
                    // all four directions.
                    if (oMyCurrentWnd.lngType == cstQuickWndType.cstWndTurnCtrl)
                    {
                        try
                        {
                            oMyWndTurnCtrl = (clsWndTurnCtrl)oMyCurrentWnd;
                        }
                        catch 
                        {
                        }
                        if (oMyWndTurnCtrl != null)
                        {
                            if (myGamePadState.DPad.Right == ButtonState.Pressed ||
                                myGamePadState.DPad.Left == ButtonState.Pressed ||
                                myGamePadState.DPad.Up == ButtonState.Pressed ||
                                myGamePadState.DPad.Down == ButtonState.Pressed)
                            {
                                blnKeyPressed = true;
                                // The first pressed direction in the order Left, Right, Up, Down
                                // is the only one that acts.
                                if (myGamePadState.DPad.Left == ButtonState.Pressed)
                                    oMyWndTurnCtrl.SelectedLeft();
                                else if (myGamePadState.DPad.Right == ButtonState.Pressed)
                                    oMyWndTurnCtrl.SelectedRight();
                                else if (myGamePadState.DPad.Up == ButtonState.Pressed)
                                    oMyWndTurnCtrl.SelectedUp();
                                else if (myGamePadState.DPad.Down == ButtonState.Pressed)
                                    oMyWndTurnCtrl.SelectedDown();
                                blnMovementRead = true;
                                try
                                {
                                    sndClave.Play();
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                    // A and B are checked only when no D-pad step happened in this call.
                    if (!blnMovementRead)
                    {
                        if (myGamePadState.Buttons.A == ButtonState.Pressed)
                        {
                            blnKeyPressed = true;
                            oMyCurrentWnd.blnAcceptChoice = true;
                            try
                            {
                                sndTambourine.Play();
                            }
                            catch
                            {
                            }
                        }
                        else if (myGamePadState.Buttons.B == ButtonState.Pressed)
                        {
                            blnKeyPressed = true;
                            oMyCurrentWnd.blnBack = true;
                            try
                            {
                                sndShaker.Play();
                            }
                            catch
                            {
                            }
                        }
                        else
                        {
                            blnKeyPressed = false;
                        }
                    }
                }
                else
                {
                    // The latch clears once all six watched buttons are released.
                    if (myGamePadState.DPad.Up == ButtonState.Released &&
                        myGamePadState.DPad.Down == ButtonState.Released &&
                        myGamePadState.DPad.Left == ButtonState.Released &&
                        myGamePadState.DPad.Right == ButtonState.Released &&
                        myGamePadState.Buttons.A == ButtonState.Released &&
                        myGamePadState.Buttons.B == ButtonState.Released)
                    {
                        blnKeyPressed = false;
                    }
                }
            }
        }

        /// <summary>
        /// On the credits screen, A or B asks to leave by setting blnExitCredits; the latch keeps a
        /// held button from firing again.
        /// </summary>
        void UpdateCreditsGamePadInput()
        {
            GamePadState myGamePadState = GamePad.GetState(lngControllingPlayer);

            // A press still held from the previous screen keeps blnKeyPressed set, so it cannot
            // end the credits until A and B are both released and one is pressed again.
            if (!blnKeyPressed)
            {
                if (myGamePadState.Buttons.A == ButtonState.Pressed ||
                        myGamePadState.Buttons.B == ButtonState.Pressed)
                {
                    blnExitCredits = true;
                    blnKeyPressed = true;
                    try
                    {
                        sndTambourine.Play();
                    }
                    catch
                    {
                    }
                }
            }
            else if (myGamePadState.Buttons.A == ButtonState.Released &&
                    myGamePadState.Buttons.B == ButtonState.Released)
            {
                // Clears only when both A and B are up; D-pad state plays no part here.
                blnKeyPressed = false;
            }
        }

        /// <summary>
        /// Starts loading settings. With no storage device, it opens the device selector for the
        /// controlling pad and reading continues in fncGetDevice; with a device, it starts opening
        /// the container at once. The result only says whether the request was started: values
        /// arrive later through the callbacks, and any exception message goes into strErrors.
        /// </summary>
        bool ReadIniFile(ref string strErrors)
        {
            bool blnReturn = false;

            // This routine asks user to select storage device and gets running the reading of Ini file.
            try
            {
                // sdvDevice keeps the chosen device after a successful selection, so later calls
                // skip the selector.
                if (sdvDevice == null)
                {
                    // The selector runs asynchronously with objDeviceStatus as the state object,
                    // and fncGetDevice collects the result.
                    StorageDevice.BeginShowSelector(lngControllingPlayer, fncGetDevice, objDeviceStatus);
                    blnReturn = true;
                }
                else
                {
                    blnReturn = ReadIniValues(ref strErrors);
                }
            }
            catch (Exception e)
            {
                strErrors = e.Message;
            }

            return blnReturn;
        }

        /// <summary>
        /// Selector callback: stores the chosen device and, if it is connected, starts reading
        /// settings. A null result leaves sdvDevice null, so the next ReadIniFile call shows the
        /// selector again.
        /// </summary>
        void fncGetDevice(IAsyncResult oMyResult)
        {
            try
            {
                sdvDevice = StorageDevice.EndShowSelector(oMyResult);

                if (sdvDevice != null)
                {
                    if (sdvDevice.IsConnected)
                    {
                        // The return value is dropped, but any error from starting the read is
                        // still recorded in the strErrors field passed by reference.
                        ReadIniValues(ref strErrors);
                    }
                }

            }
            catch (Exception e)
            {
                // This runs in the callback, so the message lands in the strErrors field, not in
                // the argument of the ReadIniFile call that started it.
                strErrors = e.Message;
            }
        }

        /// <summary>
        /// Starts opening the container named cstGameTitle on sdvDevice and returns true once the
        /// request is queued; reading happens in ReadIniValuesProc. A null sdvDevice throws inside
        /// the try, so the message is stored and false is returned.
        /// </summary>
        bool ReadIniValues(ref string strErrors)
        {
            bool blnReturn = false;

            // During the handling of BeginOpenContainer
            try
            {
                sdvDevice.BeginOpenContainer(cstGameTitle, this.ReadIniValuesProc, objDeviceStatusProc);
                blnReturn = true;
            }
            catch (Exception e)
            {
                strErrors = e.Message;
            }

            return blnReturn;
        }

        /// <summary>
        /// Container callback for reading: finishes the open, reads the settings file line by line
        /// and passes each name and value to ProcessIniValue, then disposes the reader and the
        /// container. If the file does not exist, every setting keeps its current value.
        /// </summary>
        void ReadIniValuesProc(IAsyncResult oMyResult)
        {
            string strReadLine = "";
            string strParamName = "";
            string strParamValue = "";
            int intEquals;

            // Open the container for reading
            StorageContainer container = null;
            // A failed open leaves container null, which skips both reading and disposal; the
            // error text is kept in strErrors.
            try
            {
                container = sdvDevice.EndOpenContainer(oMyResult);
            }
            catch (Exception e)
            {
                strErrors = e.Message;
            }

            if (container != null)
            {
                // Check whether the file already exists.
                if (container.FileExists(cstIniFileName))
                {
                    // Open the file.
                    StreamReader myIniFile = null;
                    try
                    {
                        // The file is opened read-only. If that fails, myIniFile is reset to null
                        // so reading is skipped, but the container is still disposed below.
                        myIniFile = new StreamReader(container.OpenFile(cstIniFileName, FileMode.Open, FileAccess.Read));
                    }
                    catch (Exception e)
                    {
                        strErrors = e.Message;
                        myIniFile = null;
                    }

                    // Try to read file first
                    if (myIniFile != null)
                    {
                        try
                        {
                            // Peek returns -1 at the end of the stream, so the loop also ends on a
                            // file without an EOF line.
                            while (myIniFile.Peek() >= 0)
                            {
                                strReadLine = myIniFile.ReadLine();
                                // The split is at the last '=': for "Lvl02Cash = 150", intEquals
                                // is 10, the name becomes "lvl02cash" and the value "150". A line
                                // with no '=' (-1) or starting with '=' (0) fails the test below
                                // and is skipped.
                                intEquals = strReadLine.LastIndexOf("=");
                                if (intEquals > 0)
                                {
                                    if (intEquals < strReadLine.Length)
                                    {
                                        // Names are trimmed and lower-cased so ProcessIniValue can
                                        // match them in lower case; values are only trimmed and
                                        // keep their case, as weapon entries are stored as text.
                                        strParamName = strReadLine.Substring(0, intEquals).Trim().ToLower();
                                        strParamValue = strReadLine.Substring(intEquals + 1).Trim();
                                        ProcessIniValue(strParamName, strParamValue);
                                        // The EOF entry goes to ProcessIniValue like any other (no
                                        // case matches it) and then ends the loop, so nothing
                                        // after it is read.
                                        if (strParamName == "eof")
                                            // Check for EOF
                                            break;
                                    }
                                }
                            }
                            myIniFile.Close();
                        }
                        catch (Exception e)
                        {
                            // A failure stops reading at the failing line; values processed before
                            // it stay applied.
                            strErrors = e.Message;
                        }
                        try
                        {
                            // Dispose has its own try and runs after both success and failure, so
                            // the reader is released either way.
                            myIniFile.Dispose();
                        }
                        catch 
                        {
                        }
                        myIniFile = null;
                    }
                }
            }

            if (container != null)
            {
                try
                {
                    // Disposing releases the container on every path where it was opened,
                    // including a missing or unreadable file.
                    container.Dispose();
                }
                catch 
                {
                }
            }

        }

        /// <summary>
        /// Saves settings by opening the game's container on sdvDevice; WriteIniValuesProc writes
        /// the file. A device must already have been chosen through ReadIniFile: with none, the
        /// call throws inside the try, the message goes into strErrors and false is returned.
        /// </summary>
        bool WriteIniFile(ref string strErrors)
        {
            bool blnReturn = false;

            // During the handling of BeginOpenContainer
            try
            {
                sdvDevice.BeginOpenContainer(cstGameTitle, this.WriteIniValuesProc, objDeviceStatusProc);
                blnReturn = true;
            }
            catch (Exception e)
            {
                strErrors = e.Message;
            }

            return blnReturn;
        }

        /// <summary>
        /// Container callback for writing: creates the settings file, writes every value through
        /// WriteIniValues, then closes the writer and disposes the container.
        /// </summary>
        void WriteIniValuesProc(IAsyncResult oMyResult)
        {
            // Open the container for writing
            StorageContainer container = null;
            try
            {
                container = sdvDevice.EndOpenContainer(oMyResult);
            }
            catch (Exception e)
            {
                strErrors = e.Message;
            }

            if (container != null)
            {
                // Open the file.
                StreamWriter myIniFile = null;
                try
                {
                    // FileMode.Create replaces any existing file, so each save rewrites the whole
                    // file and only what WriteIniValues produces remains.
                    myIniFile = new StreamWriter(container.OpenFile(cstIniFileName, FileMode.Create));
                }
                catch (Exception e)
                {
                    strErrors = e.Message;
                    myIniFile = null;
                }

                if (myIniFile != null)
                {
                    try
                    {
                        // If writing throws partway, the partial file is still closed and the
                        // container disposed below.
                        WriteIniValues(ref myIniFile);
                    }
                    catch (Exception e)
                    {
                        strErrors = e.Message;
                    }

                    try
                    {
                        myIniFile.Close();
                    }
                    catch (Exception e)
                    {
                        strErrors = e.Message;
                    }

                    try
                    {
                        myIniFile.Dispose();
                    }
                    catch 
                    {
                    }
                    myIniFile = null;
                }
            }

            if (container != null)
            {
                try
                {
                    // In XNA, disposing the StorageContainer commits the written file to the
                    // device, so it has to come after the writer is closed.
                    container.Dispose();
                }
                catch 
                {
                }
            }

        }

        /// <summary>
        /// Applies one setting read from the file. Names starting with lvl carry a two-digit level
        /// ID and a key, such as lvl02cash, and go into that level's clsLevelIni from oLevelIniMgr;
        /// other names set game-wide fields. Names that match no case, including eof, have no
        /// effect.
        /// </summary>
        void ProcessIniValue(string strParamName, string strParamValue)
        {
            string strLvlID;
            // Starts at -1 for names without the lvl prefix; for lvl names, TryParse overwrites
            // it, with 0 when the two characters are not digits.
            int lngLvlID = -1;
            clsLevelIni oMyLevelIni = null;

            // Determine if this value belongs to a level
            strLvlID = (strParamName + "   ").Substring(0, 3);
            if (strLvlID == "lvl")
            {
                int.TryParse(strParamName.Substring(3, 2), out lngLvlID);

                // Dropping the five-character prefix leaves the key: "lvl02ammo09mm" gives level 2
                // and key "ammo09mm".
                strParamName = strParamName.Substring(5);

                // Any key starting with weapon becomes "weapon", so "lvl02weapon01" is level 2,
                // key "weapon", and the numbered weapon lines written by WriteIniValues all add to
                // one list. The six-space padding keeps shorter keys from throwing.
                if ((strParamName + "      ").Substring(0, 6) == "weapon")
                    // This is because I simplified/standardized the weapon entries in the ini file. But I don't want to change all the code again.
                    strParamName = "weapon";

                // Every level case below checks oMyLevelIni for null, so a name without the
                // prefix, or an ID for which LevelItem gives null, is ignored.
                oMyLevelIni = oLevelIniMgr.LevelItem(lngLvlID);
            }

            // Switch based on the Param name in lower case
            try 
            {
                // An exception inside any case is caught below and stored in strErrors, so the
                // caller goes on to the next line.
                switch (strParamName)
                {
                    case "musicvolume":
                        // This value will become a float
                        try
                        {
                            // Volume is stored in thousandths: "750" becomes 0.75. A result
                            // outside 0 to 1, such as "1500", is replaced by full volume 1, and
                            // text that does not parse keeps the previous volume.
                            dblMusicVolume = float.Parse(strParamValue) / 1000;
                            if (dblMusicVolume < 0 || dblMusicVolume > 1)
                            {
                                dblMusicVolume = 1;
                            }
                        }
                        catch 
                        {
                        }
                        break;
                    case "maxlevel":
                        // TryParse writes 0 into lngMaxLevel when the text is not an integer.
                        int.TryParse(strParamValue, out lngMaxLevel);
                        break;
                    case "turndegrees":
                        int.TryParse(strParamValue, out lngTurnDegrees);
                        // A value of zero, or text that does not parse (TryParse gives 0), falls
                        // back to cstTurnDegreesDflt, so the file never leaves the turn step at
                        // zero.
                        if (lngTurnDegrees == 0)
                            lngTurnDegrees = cstTurnDegreesDflt;
                        break;
                    case "cash":
                        if (oMyLevelIni != null)
                            int.TryParse(strParamValue, out oMyLevelIni.lngCash);
                        break;
                    case "ammo09mm":
                        if (oMyLevelIni != null)
                            int.TryParse(strParamValue, out oMyLevelIni.lngAmmo09mm);
                        break;
                    case "ammo12ga":
                        if (oMyLevelIni != null)
                            int.TryParse(strParamValue, out oMyLevelIni.lngAmmo12ga);
                        break;
                    case "upgrades":
                        if (oMyLevelIni != null)
                            int.TryParse(strParamValue, out oMyLevelIni.lngUpgrades);
                        break;
                    case "weapon":
                        if (oMyLevelIni != null)
                            oMyLevelIni.lstWeapons.Add(strParamValue);
                        break;
                }
            }
            catch (Exception e)
            {
                strErrors = e.Message;
            }
        }

        /// <summary>
        /// Writes every setting as a "Name = value" line in the form ProcessIniValue reads back:
        /// music volume, turn step and highest level, then one block per clsLevelIni, then an EOF
        /// line.
        /// </summary>
        void WriteIniValues(ref StreamWriter oMyIniFile)
        {
            // The cast truncates: 0.7505 becomes 750, the reverse of the division by 1000 when
            // reading.
            int lngMusicVol = (int)(dblMusicVolume * 1000);
            // Level IDs in the file start at 2 and rise by one for each entry of lstLevelInis in
            // list order, so the first entry is written as Lvl02.
            int lngLvlID = 2;

            // The saved highest level only rises: clearing level 3 gives 4, and a stored 2 becomes
            // 4, while replaying level 1 without clearing it leaves a stored 4 unchanged.
            // lngMaxLevel in memory is updated as well as the file.
            int lngCurrentMaxLevel = lngGameLevel;
            if (blnLevelCleared)
            {
                lngCurrentMaxLevel++;
            }

            if (lngMaxLevel < lngCurrentMaxLevel)
                lngMaxLevel = lngCurrentMaxLevel;

            // Names are written in mixed case; the reader lower-cases them before matching.
            oMyIniFile.WriteLine("MusicVolume = " + lngMusicVol.ToString());
            oMyIniFile.WriteLine("TurnDegrees = " + lngTurnDegrees.ToString());
            oMyIniFile.WriteLine("MaxLevel = " + lngMaxLevel.ToString());
            int lngNdx = 0;
            foreach (clsLevelIni oMyLevelIni in oLevelIniMgr.lstLevelInis)
            {
                // The ID is written as two digits, as in "Lvl02Cash = 150", which the reader
                // splits into level 2 and key cash.
                oMyIniFile.WriteLine("Lvl" + lngLvlID.ToString("00") + "Cash = " + oMyLevelIni.lngCash.ToString());
                oMyIniFile.WriteLine("Lvl" + lngLvlID.ToString("00") + "Ammo09mm = " + oMyLevelIni.lngAmmo09mm.ToString());
                oMyIniFile.WriteLine("Lvl" + lngLvlID.ToString("00") + "Ammo12ga = " + oMyLevelIni.lngAmmo12ga.ToString());
                oMyIniFile.WriteLine("Lvl" + lngLvlID.ToString("00") + "Upgrades = " + oMyLevelIni.lngUpgrades.ToString());
                // Weapon numbering restarts at 00 for each level; the reader ignores the number
                // and appends the values in the order written.
                lngNdx = 0;
                foreach (string strWeapon in oMyLevelIni.lstWeapons)
                {
                    oMyIniFile.WriteLine("Lvl" + lngLvlID.ToString("00") + "Weapon" + lngNdx.ToString("00") + " = " + strWeapon);
                    lngNdx++;
                }
                lngLvlID++;
            }
            // ReadIniValuesProc stops reading at this line.
            oMyIniFile.WriteLine("EOF = Y");
        }

        /// <summary>
        /// Maps true to "Y" and false to "N", the same form as the Y on the EOF line.
        /// </summary>
        string Cbts(bool blnValue)
        {
            if (blnValue)
                return "Y";
            else
                return "N";
        }
    }
}
