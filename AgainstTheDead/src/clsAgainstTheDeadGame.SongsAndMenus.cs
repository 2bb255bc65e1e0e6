/*
 * Runs the game's background music and its menu state machine. UpdateMenus is called repeatedly
 * and works on the open window (oMyCurrentWnd). It updates that window, then hands it to the
 * Process method chosen by lngMenuPhase. Each Process method reads the window's accept and back
 * flags and moves lngMenuPhase or the game phase. It returns true when a new window must be built;
 * it returns false and sets oMyCurrentWnd to null when the window should just close. LoadMenu then
 * builds the window for the new phase, while BGPlaySong and BGSongCutSort swap tracks through the
 * shared lngPlayingSong field.
 */
using System;

using System.Linq;
using Microsoft.Xna.Framework;

namespace AgainstTheDead
{
    public partial class clsAgainstTheDeadGame
    {
        #region Songs

        /// <summary>
        /// Returns the default "Zombie01StandGuardLLaugh" unless lngIndex lies from 2 up to
        /// lstTheatrePuppets.Count - 1 and that puppet has a non-empty strNextAnimation. In that
        /// case it returns that animation with "Laugh" appended, so a next animation "X" gives
        /// "XLaugh". Indexes 0 and 1, out-of-range indexes and empty names all give the default.
        /// </summary>
        private string GuardLaugh(int lngIndex)
        {
            string strOutput;
            string strAnimation;

            strAnimation = "";
            strOutput = "Zombie01StandGuardLLaugh";
            if ((1 < lngIndex) && (lngIndex < lstTheatrePuppets.Count))
            {
                strAnimation = lstTheatrePuppets[lngIndex].strNextAnimation;
                if (strAnimation != "")
                    strOutput = strAnimation + "Laugh";
            }
            return strOutput;
        }
        /// <summary>
        /// Values whose magnitude is above 46340 have a square larger than int can hold; 46340 *
        /// 46340 = 2147395600 still fits.
        /// </summary>
        private int Square(int lngValue)
        {
            return lngValue * lngValue;
        }
        /// <summary>
        /// Clamps to zero from below: -5 and 0 both give 0, while 7 gives 7.
        /// </summary>
        private int NoNeg(int lngValue)
        {
            if (0 < lngValue)
                return lngValue;
            else
                return 0;
        }
        /// <summary>
        /// Stops whatever is playing, then starts the looping track for lngSong, but only while
        /// dblMusicVolume is above zero. cstSongStore maps to bgmSong01 and cstSongSlow to
        /// bgmSong02. With the volume at zero or less nothing starts, and lngPlayingSong is left at
        /// cstNone.
        /// </summary>
        private void BGPlaySong(cstPlayingSong lngSong)
        {
            try
            {
                // Errors from the media player are swallowed here. If Stop itself throws, the
                // reset on the next line is skipped and lngPlayingSong keeps its previous value.
                Microsoft.Xna.Framework.Media.MediaPlayer.Stop();
                lngPlayingSong = cstPlayingSong.cstNone;
            }
            catch
            {
            }
            if (0 < dblMusicVolume)
            {
                try
                {
                    // Repeating stays on until BGSongCutSort turns it off to play a short version
                    // once.
                    Microsoft.Xna.Framework.Media.MediaPlayer.IsRepeating = true;
                    Microsoft.Xna.Framework.Media.MediaPlayer.Volume = dblMusicVolume;
                    switch (lngSong)
                    {
                        case cstPlayingSong.cstSongBoss:
                            Microsoft.Xna.Framework.Media.MediaPlayer.Play(bgmSongBoss);
                            break;
                        case cstPlayingSong.cstSongStore:
                            Microsoft.Xna.Framework.Media.MediaPlayer.Play(bgmSong01);
                            break;
                        case cstPlayingSong.cstSongIntro:
                            Microsoft.Xna.Framework.Media.MediaPlayer.Play(bgmSongIntro);
                            break;
                        case cstPlayingSong.cstSongSlow:
                            Microsoft.Xna.Framework.Media.MediaPlayer.Play(bgmSong02);
                            break;
                    }
                    // This is reached only if Play did not throw, so lngPlayingSong names a track
                    // only after it has actually started. A value with no case here, such as
                    // cstNone, is still stored.
                    lngPlayingSong = lngSong;
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// Replaces the tracked song with its short, non-repeating version, and does so only when a
        /// song is tracked, the player was actually playing and the volume is above zero.
        /// cstSongSlow maps to bgmSongBossCutShortExt rather than to a bgmSong02 variant. The
        /// method always finishes with lngPlayingSong at cstNone. The short version is therefore
        /// not tracked, and UpdateMenus will not cut it again.
        /// </summary>
        private void BGSongCutSort()
        {
            bool blnWasPlaying;

            // Starts as true so that the short version is still attempted if reading the player
            // state throws.
            blnWasPlaying = true;
            if (lngPlayingSong != cstPlayingSong.cstNone)
            {
                try
                {
                    // A paused or stopped track is not replaced, because blnWasPlaying becomes
                    // false.
                    blnWasPlaying = Microsoft.Xna.Framework.Media.MediaPlayer.State == Microsoft.Xna.Framework.Media.MediaState.Playing;
                    Microsoft.Xna.Framework.Media.MediaPlayer.Stop();
                }
                catch
                {
                }
                if (0f < dblMusicVolume && blnWasPlaying)
                {
                    try
                    {
                        Microsoft.Xna.Framework.Media.MediaPlayer.IsRepeating = false;
                        Microsoft.Xna.Framework.Media.MediaPlayer.Volume = dblMusicVolume;
                        switch (lngPlayingSong)
                        {
                            case cstPlayingSong.cstSongBoss:
                                Microsoft.Xna.Framework.Media.MediaPlayer.Play(bgmSongBossCutShort);
                                break;
                            case cstPlayingSong.cstSongStore:
                                Microsoft.Xna.Framework.Media.MediaPlayer.Play(bgmSong01CutShort);
                                break;
                            case cstPlayingSong.cstSongIntro:
                                Microsoft.Xna.Framework.Media.MediaPlayer.Play(bgmSongIntroCutShort);
                                break;
                            case cstPlayingSong.cstSongSlow:
                                Microsoft.Xna.Framework.Media.MediaPlayer.Play(bgmSongBossCutShortExt);
                                break;
                        }
                    }
                    catch (Exception eX)
                    {
                        // This is the only catch in the music code that keeps the exception
                        // message, storing it in strErrors.
                        strErrors = eX.Message;
                    }

                }
                // The field is cleared whether or not the short version started.
                lngPlayingSong = cstPlayingSong.cstNone;
            }
        }
        #endregion

        #region Menus
        /// <summary>
        /// Each call first updates the open window and lets the Process method for lngMenuPhase
        /// react to it. blnMenuSongCutShort stays true only for the exit, main, choose-level and
        /// default phases. In those phases any tracked song is cut to its short version once,
        /// because BGSongCutSort clears lngPlayingSong. When no window is open, or the Process
        /// method returns true, LoadMenu builds a window for whatever lngMenuPhase now holds.
        /// </summary>
        private void UpdateMenus()
        {
            bool blnMenuProcessed = false;
            bool blnMenuSongCutShort = true;

            if (oMyCurrentWnd != null)
            {
                // The window must update before dispatch, because the Process methods read the
                // accept and back flags it sets.
                oMyCurrentWnd.Update();
                switch (lngMenuPhase)
                {
                    case cstMenuPhase.cstExitGame:
                        blnMenuProcessed = ProcessExitMenu();
                        break;
                    case cstMenuPhase.cstMain:
                        blnMenuProcessed = ProcessMainMenu();
                        break;
                    case cstMenuPhase.cstPause:
                        blnMenuProcessed = ProcessPauseMenu();
                        blnMenuSongCutShort = false;
                        break;
                    case cstMenuPhase.cstEndLevel:
                        blnMenuProcessed = ProcessEndLevelMenu();
                        blnMenuSongCutShort = false;
                        break;
                    case cstMenuPhase.cstPlayerDeath:
                        blnMenuProcessed = ProcessPlayerDeathMenu();
                        blnMenuSongCutShort = false;
                        break;
                    case cstMenuPhase.cstSoundCtrl:
                        blnMenuProcessed = ProcessSoundCtrlMenu();
                        blnMenuSongCutShort = false;
                        break;
                    case cstMenuPhase.cstTurnDegreesMainMenu:
                    case cstMenuPhase.cstTurnDegreesGamePlay:
                        blnMenuProcessed = ProcessTurnDegreesMenu();
                        blnMenuSongCutShort = false;
                        break;
                    case cstMenuPhase.cstStoreIntro:
                        blnMenuProcessed = ProcessStoreIntro();
                        blnMenuSongCutShort = false;
                        break;
                    case cstMenuPhase.cstStoreMain:
                        blnMenuProcessed = ProcessStoreMain();
                        blnMenuSongCutShort = false;
                        break;
                    case cstMenuPhase.cstStoreBuy:
                        blnMenuProcessed = ProcessStoreBuy();
                        blnMenuSongCutShort = false;
                        break;
                    case cstMenuPhase.cstStoreUpgrade:
                        blnMenuProcessed = ProcessStoreUpgrade();
                        blnMenuSongCutShort = false;
                        break;
                    case cstMenuPhase.cstStoreDowngrade:
                        blnMenuProcessed = ProcessStoreDowngrade();
                        blnMenuSongCutShort = false;
                        break;
                    case cstMenuPhase.cstStoreShortOnAmmo:
                        blnMenuProcessed = ProcessShortOnAmmoMenu();
                        blnMenuSongCutShort = false;
                        break;
                    case cstMenuPhase.cstChooseLevel:
                        blnMenuProcessed = ProcessChooseLevelMenu();
                        break;
                    default:
                        // Phases with no case here, such as the how-to-play window, follow the
                        // window's own lngNextPhase and lngPreviousPhase.
                        blnMenuProcessed = ProcessQuickWnd();
                        break;
                }
                if (blnMenuSongCutShort && lngPlayingSong != cstPlayingSong.cstNone)
                {
                    BGSongCutSort();
                }
            }
            else
                blnMenuProcessed = true;

            if (blnMenuProcessed)
            {
                // LoadMenu returns null for phases it does not build. The next call then finds no
                // window and tries again.
                oMyCurrentWnd = LoadMenu();
            }

            // This call runs every time, whether or not a window is open.
            UpdateShowAcquired(ref libAnimations, ref vwrViewer, ref dirMgrHelper);
        }

        /// <summary>
        /// Builds the window for lngMenuPhase. Most phases build a clsMenu, which gets
        /// HasOptionsInTrial and becomes the result. The sound and turn-control phases return their
        /// own window types directly, and cstHowToPlay01 builds its help window. Exceptions are
        /// stored in strErrors. A menu that was created before the exception is still returned with
        /// whatever choices it had by then.
        /// </summary>
        private IQuickWnd LoadMenu()
        {
            clsMenu oMenu;
            IQuickWnd oQuickWnd;
            int lngMenuPosX;
            int lngMenuPosY;
            int lngMenuNTPosX;
            int lngMenuNTPosY;
            clsMessage oNotTrialMessage;
            int i;
            clsPickItem oPickItem;
            int lngLevelTemp;
            int lngUpgradeTemp;
            clsWndTurnCtrl oWndTurnCtrl;

            oMenu = null;
            oQuickWnd = null;
            // cstMenuPosPercent is read as a percentage of the full screen width, so 50 puts the
            // menu at the centre. For example, with a centre of 640 and a percent of 25 the menu
            // sits at x = 640 * 25 / 50 = 320. Integer division rounds toward zero.
            lngMenuPosX = lngDisplayCenterX * cstMenuPosPercent / 50;
            lngMenuPosY = lngDisplayCenterY;
            // Store menus sit further left, at 20% of the screen width, and are raised by 150.
            lngMenuNTPosX = lngDisplayCenterX * 20 / 50;
            lngMenuNTPosY = lngDisplayCenterY - 150;
            oNotTrialMessage = null;
            i = 0;
            oPickItem = null;
            // Work copies of the level and upgrade count, so the store can look ahead without
            // changing lngGameLevel or pyrPlayer1.lngUpgrades.
            lngLevelTemp = lngGameLevel;
            lngUpgradeTemp = pyrPlayer1.lngUpgrades;
            oWndTurnCtrl = null;

            // Outside trial mode oNotTrialMessage stays null, and the level entries below get no
            // second message.
            if (blnIsTrialMode)
                oNotTrialMessage = oMsgMgr.GetMsg((int)cstControlMessages.cstTrialWarningMsg);

            // After a cleared level the store offers stock for the next level and one more
            // upgrade. For example, level 3 with 2 upgrades is treated as level 4 with 3 upgrades.
            if (blnLevelCleared)
            {
                lngLevelTemp++;
                lngUpgradeTemp++;
            }
            try
            {
                switch (lngMenuPhase)
                {
                    case cstMenuPhase.cstMain:
                        // Choice indexes: 0 play, 1 sound, 2 how to play, 3 get content, then the
                        // trial-only entry at 4 when present, and exit last. Exit is at index 4 in
                        // full mode and index 5 in trial mode, which ProcessMainMenu tells apart
                        // by the choice count.
                        oMenu = new clsMenu(oMsgMgr.GetMsg((int)cstControlMessages.cstMainMenu), lngMenuPosX, lngMenuPosY);
                        oMenu.lstChoices.Add(new clsMenuItem(oMsgMgr.GetMsg((int)cstControlMessages.cstPlayGameMenu))); 
                        oMenu.lstChoices.Add(new clsMenuItem(oMsgMgr.GetMsg((int)cstControlMessages.cstSoundCtrlMenuSel))); 
                        oMenu.lstChoices.Add(new clsMenuItem(oMsgMgr.GetMsg((int)cstControlMessages.cstHowToPlayMenu))); 

                        oMenu.lstChoices.Add(new clsMenuItem(oMsgMgr.GetMsg((int)cstControlMessages.cstGetContentMenu))); 
                        if (blnIsTrialMode)
                        {
                            oMenu.lstChoices.Add(new clsMenuItem(oMsgMgr.GetMsg((int)cstControlMessages.cstTrialExitMenu)));
                            // Flags the entry just added, which is always the last one in the
                            // list.
                            oMenu.lstChoices[oMenu.lstChoices.Count - 1].blnRemoveIfNoTrial = true;
                        }
                        oMenu.lstChoices.Add(new clsMenuItem(oMsgMgr.GetMsg((int)cstControlMessages.cstExitGameMenuSel))); 
                        // Reopens on the choice the player last accepted.
                        oMenu.SetSelected(lngSelectedMain, 2);
                        break;
                    case cstMenuPhase.cstChooseLevel:
                        // Index 0 is the tutorial and index i is level i. ProcessChooseLevelMenu
                        // can therefore use the selected index directly as the level number.
                        oMenu = new clsMenu(oMsgMgr.GetMsg((int)cstControlMessages.cstChooseLevelMenu), lngMenuPosX, lngMenuPosY);
                        oMenu.lstChoices.Add(new clsMenuItem(oMsgMgr.GetMsg((int)cstControlMessages.cstTutorialLevelMenuSel)));
                        // This clamp writes back to lngMaxLevel, so the field itself never stays
                        // above cstNumberOfLevels once this menu is built.
                        if (cstNumberOfLevels < lngMaxLevel)
                            lngMaxLevel = cstNumberOfLevels;
                        for (i = 1; i <= lngMaxLevel; i++)
                        {
                            // In trial mode only level 1 is shown plainly. Levels from 2 up carry
                            // oNotTrialMessage as their second message.
                            if (i < 2 || !blnIsTrialMode)
                            {
                                oMenu.lstChoices.Add(new clsMenuItem(oMsgMgr.GetMsg((int)cstControlMessages.cstLevelNumMenuSel, i.ToString(), 10)));
                            }
                            else if (blnIsTrialMode)
                            {
                                oMenu.lstChoices.Add(new clsMenuItem(oMsgMgr.GetMsg((int)cstControlMessages.cstLevelNumMenuSel, i.ToString(), 10), oNotTrialMessage));
                            }
                        }
                        // Opens on the last entry, which is the highest level listed, or the
                        // tutorial if lngMaxLevel is 0 or less.
                        oMenu.SetSelected(oMenu.lstChoices.Count - 1, 0);
                        break;
                    case cstMenuPhase.cstExitGame:
                        oMenu = new clsMenu(oMsgMgr.GetMsg((int)cstControlMessages.cstExitGameMenu), lngMenuPosX, lngMenuPosY);
                        // Yes is index 0 and No is index 1. ProcessExitMenu treats every index
                        // other than 1 as exit.
                        oMenu.lstChoices.Add(new clsMenuItem(oMsgMgr.GetMsg((int)cstControlMessages.cstMenuOptionYes)));
                        oMenu.lstChoices.Add(new clsMenuItem(oMsgMgr.GetMsg((int)cstControlMessages.cstMenuOptionNo)));
                        // Opens on No.
                        oMenu.SetSelected(1, 1);
                        break;
                    case cstMenuPhase.cstEndLevel:
                        // Yes is index 0 and No is index 1. ProcessEndLevelMenu acts only on index
                        // 0 and treats every other index as No.
                        oMenu = new clsMenu(oMsgMgr.GetMsg((int)cstControlMessages.cstEndLevelMenu), lngDisplayCenterX, lngDisplayCenterY - 100);
                        oMenu.lstChoices.Add(new clsMenuItem(oMsgMgr.GetMsg((int)cstControlMessages.cstMenuOptionYes)));
                        oMenu.lstChoices.Add(new clsMenuItem(oMsgMgr.GetMsg((int)cstControlMessages.cstMenuOptionNo)));
                        oMenu.SetSelected(1, 1);
                        oMenu.blnAutoAccept = false;
                        break;
                    case cstMenuPhase.cstPlayerDeath:
                        oMenu = new clsMenu(oMsgMgr.GetMsg((int)cstControlMessages.cstPlayerDeathMenu), lngDisplayCenterX, lngDisplayCenterY - 270);
                        // Index 0 resumes, 1 restarts the level and 2 gives up, matching the cases
                        // in ProcessPlayerDeathMenu.
                        oMenu.lstChoices.Add(new clsMenuItem(oMsgMgr.GetMsg((int)cstControlMessages.cstPauseResumeMenu)));
                        oMenu.lstChoices.Add(new clsMenuItem(oMsgMgr.GetMsg((int)cstControlMessages.cstPlayerDeathAnswerNo)));
                        oMenu.lstChoices.Add(new clsMenuItem(oMsgMgr.GetMsg((int)cstControlMessages.cstPauseGiveUpMenu)));
                        oMenu.SetSelected(0, 0);
                        oMenu.blnAutoAccept = false;
                        break;
                    case cstMenuPhase.cstSoundCtrl:
                        clsWndSoundCtrl oWndSoundCtrl;

                        // The window starts from the current volumes. ProcessSoundCtrlMenu copies
                        // only dblMusicVolume back on accept.
                        oWndSoundCtrl = new clsWndSoundCtrl(oMsgMgr.GetMsg((int)cstControlMessages.cstSoundCtrlMenu), lngMenuPosX, lngMenuPosY, 300, 140, txtBlackSquare, txtMusicVolume, oMsgMgr.GetMsg((int)cstControlMessages.cstSoundVolumeMenu), oMsgMgr.GetMsg((int)cstControlMessages.cstSoundFXVolumeMenu), oMsgMgr.GetMsg((int)cstControlMessages.cstMenuTextMsgSel), oNotTrialMessage, oMsgMgr.GetMsg((int)cstControlMessages.cstMenuOptionYes), oMsgMgr.GetMsg((int)cstControlMessages.cstMenuOptionNo));
                        oWndSoundCtrl.dblMusicVolume = dblMusicVolume;
                        oWndSoundCtrl.dblSoundFXVolume = dblSoundFXVolume;
                        oQuickWnd = oWndSoundCtrl;
                        break;
                    case cstMenuPhase.cstTurnDegreesGamePlay:
                        oWndTurnCtrl = new clsWndTurnCtrl(oMsgMgr.GetMsg((int)cstControlMessages.cstTurnCtrlMenu), lngMenuPosX, lngDisplayCenterY - 160, 300, 140, txtBlackSquare, txtMusicVolume, oMsgMgr.GetMsg((int)cstControlMessages.cstTurnDegreesMenu), oMsgMgr.GetMsg((int)cstControlMessages.cstMenuTextMsgSel));
                        // The window works in halved degrees. ProcessTurnDegreesMenu doubles the
                        // value back, so an odd lngTurnDegrees loses 1 on the way: 45 becomes 22,
                        // then 44.
                        oWndTurnCtrl.lngTurnDegreesDiv2 = lngTurnDegrees / 2;
                        // Both the next and previous phase are the pause menu, so accepting or
                        // backing out of the in-game turn window returns there.
                        oWndTurnCtrl.lngNextPhase = cstMenuPhase.cstPause;
                        oWndTurnCtrl.lngPreviousPhase = cstMenuPhase.cstPause;
                        oQuickWnd = oWndTurnCtrl;
                        break;
                    case cstMenuPhase.cstTurnDegreesMainMenu:
                        oWndTurnCtrl = new clsWndTurnCtrl(oMsgMgr.GetMsg((int)cstControlMessages.cstTurnCtrlMenu), lngMenuPosX, lngMenuPosY, 300, 140, txtBlackSquare, txtMusicVolume, oMsgMgr.GetMsg((int)cstControlMessages.cstTurnDegreesMenu), oMsgMgr.GetMsg((int)cstControlMessages.cstMenuTextMsgSel));
                        // This variant sets no next or previous phase here. Where it goes
                        // afterwards depends on the defaults in clsWndTurnCtrl.
                        oWndTurnCtrl.lngTurnDegreesDiv2 = lngTurnDegrees / 2;
                        oQuickWnd = oWndTurnCtrl;
                        break;
                    case cstMenuPhase.cstHowToPlay01:
                        oQuickWnd = new clsWndHowToPlay01(oMsgMgr.GetMsg((int)cstControlMessages.cstHowToPlayMenu), oMsgMgr.GetMsg((int)cstControlMessages.cstHowToPlay01Msg), lngDisplayCenterX + 170, lngDisplayCenterY - 170, 660, 224);
                        // CacheMessages is called only while blnMessagesCached is still false.
                        if (!blnMessagesCached)
                        {
                            CacheMessages();
                        }
                        break;
                    case cstMenuPhase.cstPause:
                        // Index 0 resumes, 1 opens the turn control and 2 asks to end the level,
                        // matching ProcessPauseMenu.
                        oMenu = new clsMenu(oMsgMgr.GetMsg((int)cstControlMessages.cstPausedMenu), lngDisplayCenterX, lngDisplayCenterY - 160);
                        oMenu.lstChoices.Add(new clsMenuItem(oMsgMgr.GetMsg((int)cstControlMessages.cstPauseResumeMenu)));
                        oMenu.lstChoices.Add(new clsMenuItem(oMsgMgr.GetMsg((int)cstControlMessages.cstTurnCtrlMenu)));
                        oMenu.lstChoices.Add(new clsMenuItem(oMsgMgr.GetMsg((int)cstControlMessages.cstPauseGiveUpMenu)));
                        oMenu.SetSelected(0, 0);
                        oQuickWnd = oMenu;
                        break;
                    case cstMenuPhase.cstStoreMain:
                        // Buy is always first and Continue always last. The upgrade entry and the
                        // entry for message 57 appear only when the armory reports stock, so the
                        // index of Continue varies from 1 to 3.
                        oMenu = new clsMenu(oMsgMgr.GetMsg((int)cstControlMessages.cstStoreMainMenu), lngMenuNTPosX, lngMenuNTPosY);
                        oMenu.lstChoices.Add(new clsMenuItem(oMsgMgr.GetMsg((int)cstControlMessages.cstStoreBuyItemMenu)));
                        // These calls fill pitUpgradeStore and pitDowngradeStore by reference.
                        // Store main must therefore be built before the upgrade and downgrade
                        // menus, which only read those lists.
                        if (armArmory.SetUpgradeStore(ref pitUpgradeStore, lngLevelTemp, lngUpgradeTemp))
                        {
                            oMenu.lstChoices.Add(new clsMenuItem(oMsgMgr.GetMsg((int)cstControlMessages.cstStoreUpgradePlayerMenu)));
                        }
                        if (armArmory.SetDowngradeStore(ref pitDowngradeStore, lngLevelTemp))
                        {
                            oMenu.lstChoices.Add(new clsMenuItem(oMsgMgr.GetMsg(57)));
                        }
                        oMenu.lstChoices.Add(new clsMenuItem(oMsgMgr.GetMsg((int)cstControlMessages.cstStoreContinueMenu)));
                        oMenu.SetSelected(lngSelectedStoreMain, 0);
                        break;
                    case cstMenuPhase.cstStoreBuy:
                        // The title shows the cash as whole dollars, for example ": $120.00".
                        oMenu = new clsMenu(oMsgMgr.GetMsg((int)cstControlMessages.cstMoneyAvailableMenu, ": $" + pyrPlayer1.lngCash.ToString() + ".00", 70), lngMenuNTPosX, lngMenuPosY + 20);
                        for (i = 0; i < pitPurchaseItems.lstPickItems.Count; i++)
                        {
                            oPickItem = pitPurchaseItems.lstPickItems[i];
                            // Availability is reset on every build, so only the current level and
                            // armory decide it. The item itself keeps the flag.
                            oPickItem.blnPurchaseAvailable = true;

                            // A shotgun item is hidden while the level is below its lngEffect01,
                            // for example level 2 against 3. At or above that level it is hidden
                            // once the armory already holds a shotgun.
                            if (oPickItem.lngPickItemType == clsLevelScriptMgr.cstNPCharType.cstRemingtonShotgun)
                            {
                                if (lngLevelTemp < oPickItem.lngEffect01)
                                {
                                    oPickItem.blnPurchaseAvailable = false;
                                }
                                else
                                    oPickItem.blnPurchaseAvailable = !armArmory.HasWeaponType(cstWeapon.cstShotGun);
                            }
                            // Hidden items add no entry. Menu indexes then no longer match
                            // lstPickItems indexes after the first skipped item.
                            if (oPickItem.blnPurchaseAvailable)
                            {
                                if (oPickItem.lngPrice <= pyrPlayer1.lngCash)
                                {
                                    oMenu.lstChoices.Add(new clsMenuItem(oMsgMgr.GetMsg(oPickItem.msgName.lngID, ": $" + oPickItem.lngPrice.ToString() + ".00", 60)));
                                }
                                else
                                {
                                    // An item the player cannot afford is still listed, carrying
                                    // the cstMenuTextMsgSel message as its second message.
                                    oMenu.lstChoices.Add(new clsMenuItem(oMsgMgr.GetMsg(oPickItem.msgName.lngID, ": $" + oPickItem.lngPrice.ToString() + ".00", 60), oMsgMgr.GetMsg((int)cstControlMessages.cstMenuTextMsgSel)));
                                }
                            }
                        }

                        oMenu.lstChoices.Add(new clsMenuItem(oMsgMgr.GetMsg((int)cstControlMessages.cstGoBackMenu)));

                        // Only the remembered selection is cleared when it points at Go Back; this
                        // menu always opens on its first entry.
                        if (lngSelectedStoreBuy == (oMenu.lstChoices.Count - 1))
                            lngSelectedStoreBuy = 0;
                        oMenu.SetSelected(0, 0);
                        break;
                    case cstMenuPhase.cstStoreUpgrade:
                        // The title shows the upgrade count already raised by one when the level
                        // was cleared.
                        oMenu = new clsMenu(oMsgMgr.GetMsg((int)cstControlMessages.cstMoneyUpgradesMenu, ": " + lngUpgradeTemp.ToString(), 20), lngMenuNTPosX, lngDisplayCenterY + 20);
                        // Every upgrade item is listed, and the ones the player cannot afford
                        // carry the cstMenuTextMsgSel message.
                        for (i = 0; i < pitUpgradeStore.lstPickItems.Count; i++)
                        {
                            oPickItem = pitUpgradeStore.lstPickItems[i];
                            if (oPickItem.lngPrice <= pyrPlayer1.lngCash)
                            {
                                oMenu.lstChoices.Add(new clsMenuItem(oMsgMgr.GetMsg(oPickItem.msgName.lngID, ": $" + oPickItem.lngPrice.ToString() + ".00", 60)));
                            }
                            else
                            {
                                oMenu.lstChoices.Add(new clsMenuItem(oMsgMgr.GetMsg(oPickItem.msgName.lngID, ": $" + oPickItem.lngPrice.ToString() + ".00", 60), oMsgMgr.GetMsg((int)cstControlMessages.cstMenuTextMsgSel)));
                            }
                        }
                        oMenu.lstChoices.Add(new clsMenuItem(oMsgMgr.GetMsg((int)cstControlMessages.cstGoBackMenu)));
                        oMenu.SetSelected(0, 0);
                        break;
                    case cstMenuPhase.cstStoreDowngrade:
                        // Built the same way as the upgrade list, from the pitDowngradeStore
                        // filled when store main was built.
                        oMenu = new clsMenu(oMsgMgr.GetMsg(57), lngMenuNTPosX, lngDisplayCenterY + 20);
                        for (i = 0; i < pitDowngradeStore.lstPickItems.Count; i++)
                        {
                            oPickItem = pitDowngradeStore.lstPickItems[i];
                            if (oPickItem.lngPrice <= pyrPlayer1.lngCash)
                            {
                                oMenu.lstChoices.Add(new clsMenuItem(oMsgMgr.GetMsg(oPickItem.msgName.lngID, ": $" + oPickItem.lngPrice.ToString() + ".00", 60)));
                            }
                            else
                            {
                                oMenu.lstChoices.Add(new clsMenuItem(oMsgMgr.GetMsg(oPickItem.msgName.lngID, ": $" + oPickItem.lngPrice.ToString() + ".00", 60), oMsgMgr.GetMsg((int)cstControlMessages.cstMenuTextMsgSel)));
                            }
                        }
                        oMenu.lstChoices.Add(new clsMenuItem(oMsgMgr.GetMsg((int)cstControlMessages.cstGoBackMenu)));
                        oMenu.SetSelected(0, 0);
                        break;
                    case cstMenuPhase.cstStoreShortOnAmmo:
                        oMenu = new clsMenu(oMsgMgr.GetMsg((int)cstControlMessages.cstMustBuyAmmoMenu), lngMenuNTPosX, lngDisplayCenterY + 20);
                        // Yes is index 0 and No is index 1.
                        oMenu.lstChoices.Add(new clsMenuItem(oMsgMgr.GetMsg((int)cstControlMessages.cstMustBuyAmmoYes)));
                        oMenu.lstChoices.Add(new clsMenuItem(oMsgMgr.GetMsg((int)cstControlMessages.cstMustBuyAmmoNo)));
                        oMenu.SetSelected(0, 0);
                        break;
                }
            }
            catch (Exception eX)
            {
                strErrors = eX.Message;
            }

            // Only clsMenu results get this call. The sound, turn and how-to-play windows skip it.
            if (oMenu != null)
            {
                oMenu.HasOptionsInTrial();
                oQuickWnd = oMenu;
            }
            return oQuickWnd;
        }

        /// <summary>
        /// Builds a menu requested by a theatre event. It uses the same x position as LoadMenu and
        /// the display centre plus the event's lngRelPositionY for y. Only cstStoreIntro is
        /// handled. On success it switches lngMenuPhase to that menu, so UpdateMenus sends the next
        /// frames to ProcessStoreIntro. Any other value returns null and leaves the phase
        /// unchanged.
        /// </summary>
        private IQuickWnd LoadTheatreMenu(clsTheatreMenu oMenu)
        {
            clsMenu oRealMenu;
            IQuickWnd oQuickWnd;
            int lngMenuPosX;
            int lngMenuPosY;

            oRealMenu = null;
            oQuickWnd = null;

            lngMenuPosX = lngDisplayCenterX * cstMenuPosPercent / 50;
            lngMenuPosY = lngDisplayCenterY + oMenu.lngRelPositionY;
            try
            {
                switch (oMenu.lngMenu)
                {
                    case cstMenuPhase.cstStoreIntro:
                        oRealMenu = new clsMenu(oMsgMgr.GetMsg((int)cstControlMessages.cstStoreIntroMenu), lngMenuPosX, lngMenuPosY);
                        oRealMenu.lstChoices.Add(new clsMenuItem(oMsgMgr.GetMsg((int)cstControlMessages.cstStoreIntroMenuYes)));
                        oRealMenu.lstChoices.Add(new clsMenuItem(oMsgMgr.GetMsg((int)cstControlMessages.cstStoreIntroMenuNo)));
                        // Reopens on the choice stored in lngSelectedStoreIntro.
                        oRealMenu.SetSelected(lngSelectedStoreIntro, 0);
                        break;
                }
            }
            catch (Exception eX)
            {
                strErrors = eX.Message;
            }
            if (oRealMenu != null)
            {
                oRealMenu.HasOptionsInTrial();
                oQuickWnd = oRealMenu;
                // The phase changes only after the menu was actually built.
                lngMenuPhase = oMenu.lngMenu;
            }
            return oQuickWnd;
        }
        /// <summary>
        /// Returns the content-locked message when blnLocked is true, and null otherwise.
        /// </summary>
        private clsMessage GetLockedMsg(bool blnLocked)
        {
            clsMessage oOutput;

            oOutput = null;
            if (blnLocked)
            {
                oOutput = oMsgMgr.GetMsg((int)cstControlMessages.cstContentLocked);
            }
            return oOutput;
        }
        /// <summary>
        /// Generic handler that follows the window's own lngNextPhase on accept or lngPreviousPhase
        /// on back. Accept is checked first, so it wins if both flags are set. It returns false
        /// while neither flag is set.
        /// </summary>
        bool ProcessQuickWnd()
        {
            bool blnProcessed;

            blnProcessed = false;
            if (oMyCurrentWnd != null)
            {
                if (oMyCurrentWnd.blnAcceptChoice)
                {
                    lngMenuPhase = oMyCurrentWnd.lngNextPhase;
                    blnProcessed = true;
                }
                else if (oMyCurrentWnd.blnBack)
                {
                    lngMenuPhase = oMyCurrentWnd.lngPreviousPhase;
                    blnProcessed = true;
                }
            }
            return blnProcessed;
        }
        /// <summary>
        /// Reacts to the main menu. Accept stores the choice in lngSelectedMain, which LoadMenu
        /// uses as the starting selection, and picks the next phase by index. Back goes to the exit
        /// confirmation. A window that is not a select menu leaves oMenu null, and the method then
        /// returns false.
        /// </summary>
        private bool ProcessMainMenu()
        {
            bool blnMenuProcessed;
            clsMenu oMenu;

            blnMenuProcessed = false;
            oMenu = null;

            try
            {
                // A window of another type is skipped rather than cast. The empty catch swallows
                // any exception this check or the cast might raise.
                if (oMyCurrentWnd.lngType == cstQuickWndType.cstSelectMenu)
                {
                    oMenu = (clsMenu)oMyCurrentWnd;
                }
            }
            catch
            {
            }
            if (oMenu != null)
            {
                if (oMyCurrentWnd.blnAcceptChoice)
                {
                    lngSelectedMain = oMenu.lngSelectedChoice;
                    blnMenuProcessed = true;
                    switch (lngSelectedMain)
                    {
                        case 0:
                            lngMenuPhase = cstMenuPhase.cstChooseLevel;
                            break;
                        case 1:
                            lngMenuPhase = cstMenuPhase.cstSoundCtrl;
                            break;
                        case 2:
                            lngMenuPhase = cstMenuPhase.cstHowToPlay01;
                            break;
                        case 3:
                            // Get content hands control to the curtain phase, with the credits
                            // queued next. It returns false with no window, and clears oMyCredits.
                            lngGamePhase = cstGamePhase.cstMenuCloseCurtains;
                            lngCloseCurtainsNextPhase = cstGamePhase.cstCredits;
                            blnExitCredits = false;
                            blnMenuProcessed = false;
                            oMyCurrentWnd = null;
                            oMyCredits = null;
                            break;
                        case 4:
                            // In full mode index 4 is the last entry, Exit. In trial mode it is
                            // the trial entry, which resets the selection to 0, rebuilds the main
                            // menu and opens the marketplace for lngControllingPlayer. Any error
                            // from the marketplace is ignored.
                            if (oMenu.lstChoices.Count - 1 <= lngSelectedMain)
                            {
                                lngMenuPhase = cstMenuPhase.cstExitGame;
                            }
                            else
                            {
                                oMenu.lngSelectedChoice = 0;
                                lngSelectedMain = 0;
                                lngMenuPhase = cstMenuPhase.cstMain;
                                try
                                {
                                    Microsoft.Xna.Framework.GamerServices.Guide.ShowMarketplace(lngControllingPlayer);
                                }
                                catch
                                {

                                }
                            }
                            //Get full version menu choice
                            break;
                        // Index 5 exists only in trial mode, where it is Exit.
                        case 5:
                            lngMenuPhase = cstMenuPhase.cstExitGame;
                            break;
                    }
                }
                else if (oMyCurrentWnd.blnBack)
                {
                    lngMenuPhase = cstMenuPhase.cstExitGame;
                    blnMenuProcessed = true;
                }
            }
            return blnMenuProcessed;
        }

        /// <summary>
        /// Starts the chosen level. The selected index is used directly as lngGameLevel, and the
        /// phase moves to closing curtains with cstOnMarks queued. The window is closed and false
        /// returned, so no menu is built meanwhile. Index 0 runs the game intro and 1 plays
        /// normally. Index 2 and above go through the store first with the controls hidden. Back
        /// returns to the main menu.
        /// </summary>
        private bool ProcessChooseLevelMenu()
        {
            bool blnMenuProcessed;
            clsMenu oMenu;

            blnMenuProcessed = false;
            oMenu = null;

            try
            {
                if (oMyCurrentWnd.lngType == cstQuickWndType.cstSelectMenu)
                {
                    oMenu = (clsMenu)oMyCurrentWnd;
                }
            }
            catch
            {
            }
            if (oMenu != null)
            {
                if (oMyCurrentWnd.blnAcceptChoice)
                {
                    blnApplyIniFile = true;
                    lngSelectedChooseLevel = oMenu.lngSelectedChoice;
                    lngGameLevel = lngSelectedChooseLevel;
                    lngGamePhase = cstGamePhase.cstMenuCloseCurtains;
                    lngCloseCurtainsNextPhase = cstGamePhase.cstOnMarks;
                    blnLevelCleared = false;
                    switch (lngSelectedChooseLevel)
                    {
                        case 0:
                            lngOnMarksPhase = cstOnMarksPhase.cstGameIntro;
                            break;
                        case 1:
                            lngOnMarksPhase = cstOnMarksPhase.cstNormal;
                            break;
                        default:
                            blnShowControls = false;
                            lngOnMarksPhase = cstOnMarksPhase.cstStore;
                            break;
                    }

                    blnMenuProcessed = false;
                    oMyCurrentWnd = null;
                }
                else if (oMyCurrentWnd.blnBack)
                {
                    lngMenuPhase = cstMenuPhase.cstMain;
                    blnMenuProcessed = true;
                }
            }
            return blnMenuProcessed;
        }
 /// <summary>
 /// Plays the boss song while the sound window is open and nothing is tracked, so volume changes
 /// can be heard. Accept copies the music volume back and writes the ini file. When the write
 /// fails, "Error: " is put before the message that WriteIniFile placed in strErrors. Accept and
 /// back both return to the main menu, stop the music and clear lngPlayingSong.
 /// </summary>
 private bool ProcessSoundCtrlMenu()
        {
            bool blnMenuProcessed;
            clsWndSoundCtrl oWndSoundCtrl;

            blnMenuProcessed = false;
            oWndSoundCtrl = null;

            try
            {
                if (oMyCurrentWnd.lngType == cstQuickWndType.cstWndSoundCtrl)
                {
                    oWndSoundCtrl = (clsWndSoundCtrl)oMyCurrentWnd;
                }
            }
            catch
            {
            }
            if (oWndSoundCtrl != null)
            {
                if (lngPlayingSong == cstPlayingSong.cstNone)
                {
                    BGPlaySong(cstPlayingSong.cstSongBoss);
                }
                if (oMyCurrentWnd.blnAcceptChoice)
                {
                    lngMenuPhase = cstMenuPhase.cstMain;
                    blnMenuProcessed = true;
                    dblMusicVolume = oWndSoundCtrl.dblMusicVolume;
                    if (!WriteIniFile(ref strErrors))
                    {
                        strErrors = "Error: " + strErrors;
                    }
                }
                else if (oMyCurrentWnd.blnBack)
                {
                    lngMenuPhase = cstMenuPhase.cstMain;
                    blnMenuProcessed = true;
                }
                if (blnMenuProcessed)
                {
                    try
                    {
                        Microsoft.Xna.Framework.Media.MediaPlayer.Stop();
                    }
                    catch
                    {
                    }
                    lngPlayingSong = cstPlayingSong.cstNone;
                }
            }
            return blnMenuProcessed;
        }

        /// <summary>
        /// Accept stores the halved value doubled, for example 30 back to 60. It then moves to the
        /// window's lngNextPhase. The ini file is written only when that next phase is
        /// cstTurnDegreesMainMenu. The in-game window's next phase is cstPause, so a change made
        /// there is not saved here. Back goes to lngPreviousPhase.
        /// </summary>
        private bool ProcessTurnDegreesMenu()
        {
            bool blnMenuProcessed;
            clsWndTurnCtrl oMenu;

            blnMenuProcessed = false;
            oMenu = null;

            try
            {
                if (oMyCurrentWnd.lngType == cstQuickWndType.cstWndTurnCtrl)
                {
                    oMenu = (clsWndTurnCtrl)oMyCurrentWnd;
                }
            }
            catch
            {
            }
            if (oMenu != null)
            {
                if (oMyCurrentWnd.blnAcceptChoice)
                {
                    lngMenuPhase = oMyCurrentWnd.lngNextPhase;
                    blnMenuProcessed = true;
                    lngTurnDegrees = oMenu.lngTurnDegreesDiv2 * 2;
                    if (lngMenuPhase == cstMenuPhase.cstTurnDegreesMainMenu)
                    {
                        if (!WriteIniFile(ref strErrors))
                        {
                            strErrors = "Error: " + strErrors;
                        }
                    }
                }
                else if (oMyCurrentWnd.blnBack)
                {
                    lngMenuPhase = oMyCurrentWnd.lngPreviousPhase;
                    blnMenuProcessed = true;
                }
            }
            return blnMenuProcessed;
        }
        /// <summary>
        /// Resume (index 0) and back both close the window and return false. Index 1 opens the
        /// in-game turn control and index 2 the end-level confirmation, and both return true so
        /// LoadMenu builds them.
        /// </summary>
        private bool ProcessPauseMenu()
        {
            bool blnMenuProcessed;
            clsMenu oMenu;

            blnMenuProcessed = false;
            oMenu = null;

            try
            {
                if (oMyCurrentWnd.lngType == cstQuickWndType.cstSelectMenu)
                {
                    oMenu = (clsMenu)oMyCurrentWnd;
                }
            }
            catch
            {
            }
            if (oMenu != null)
            {
                if (oMyCurrentWnd.blnAcceptChoice)
                {
                    lngSelectedPause = oMenu.lngSelectedChoice;
                    blnMenuProcessed = true;
                    switch (lngSelectedPause)
                    {
                        case 0:
                            blnMenuProcessed = false;
                            oMyCurrentWnd = null;
                            break;
                        case 1:
                            lngMenuPhase = cstMenuPhase.cstTurnDegreesGamePlay;
                            break;
                        case 2:
                            lngMenuPhase = cstMenuPhase.cstEndLevel;
                            break;
                    }
                }
                else if (oMyCurrentWnd.blnBack)
                {
                    oMyCurrentWnd = null;
                }
            }
            return blnMenuProcessed;
        }
        /// <summary>
        /// Yes hands control to the curtain phase with the main menu queued. No either goes back to
        /// the death menu, returning true so that menu is built again, or simply closes the window.
        /// </summary>
        private bool ProcessEndLevelMenu()
        {
            bool blnMenuProcessed;
            clsMenu oMenu;
            int lngSelected;

            blnMenuProcessed = false;
            oMenu = null;

            try
            {
                if (oMyCurrentWnd.lngType == cstQuickWndType.cstSelectMenu)
                {
                    oMenu = (clsMenu)oMyCurrentWnd;
                }
            }
            catch
            {
            }
            if (oMenu != null)
            {
                if (oMyCurrentWnd.blnAcceptChoice)
                {
                    lngSelected = oMenu.lngSelectedChoice;
                    switch (lngSelected)
                    {
                        case 0:
                            // Clears pending theatre events before the game phase switches to
                            // closing the curtains, while the main menu is queued as the next
                            // menu.
                            oTheatreMgr.lstEvents.Clear();
                            lngGamePhase = cstGamePhase.cstGameCloseCurtains;
                            lngMenuPhase = cstMenuPhase.cstMain;
                            oMyCurrentWnd = null;
                            break;
                        default:
                            // No leads back to the death menu only while the game is in the
                            // player-death phase; anywhere else the window just closes.
                            if (lngGamePhase == cstGamePhase.cstGamePlayerDeath)
                            {
                                lngMenuPhase = cstMenuPhase.cstPlayerDeath;
                                blnMenuProcessed = true;
                            }
                            else
                            {
                                oMyCurrentWnd = null;
                            }
                            break;
                    }
                }
                else if (oMyCurrentWnd.blnBack)
                {
                    oMyCurrentWnd = null;
                }
            }
            return blnMenuProcessed;
        }

        /// <summary>
        /// Handles the death menu. Resume refills health to the maximum and puts the player back
        /// into attack play with the window closed. It also raises 9mm ammo to 50 when below 10: 7
        /// becomes 50 and 12 stays 12. Index 1 restarts lngGameLevel through the curtains, using
        /// the same intro, normal or store mapping as ProcessChooseLevelMenu. Index 2 opens the
        /// end-level confirmation, whose No returns here because the game phase is still player
        /// death. Back does nothing, so the window stays open.
        /// </summary>
        private bool ProcessPlayerDeathMenu()
        {
            bool blnMenuProcessed;
            clsMenu oMenu;

            blnMenuProcessed = false;
            oMenu = null;

            try
            {
                if (oMyCurrentWnd.lngType == cstQuickWndType.cstSelectMenu)
                {
                    oMenu = (clsMenu)oMyCurrentWnd;
                }
            }
            catch
            {
            }
            if (oMenu != null)
            {
                if (oMyCurrentWnd.blnAcceptChoice)
                {
                    lngSelectedPlayerDeath = oMenu.lngSelectedChoice;
                    blnMenuProcessed = true;
                    int lngSelected = lngSelectedPlayerDeath;
                    switch (lngSelected)
                    {
                        case 0:
                            // pyrPlayer1 is changed before the phase switch, so the player is
                            // already restored when attack play resumes.
                            pyrPlayer1.lngHealth = pyrPlayer1.lngHealthMax;
                            if (pyrPlayer1.lngAmmo09mm < 10)
                                pyrPlayer1.lngAmmo09mm = 50;
                            pyrPlayer1.pptPlayer.SetNextExpression(cstFacialExpression.cstWink, 1);
                            pyrPlayer1.Stand();
                            lngGamePhase = cstGamePhase.cstGameAttackPlay;
                            SetCameraInAttackMode();
                            blnMenuProcessed = false;
                            oMyCurrentWnd = null;
                            break;
                        case 1:
                            // The level number is not changed here, so the level the player died
                            // on is the one restarted.
                            blnApplyIniFile = true;
                            lngGamePhase = cstGamePhase.cstMenuCloseCurtains;
                            lngCloseCurtainsNextPhase = cstGamePhase.cstOnMarks;
                            switch (lngGameLevel)
                            {
                                case 0:
                                    lngOnMarksPhase = cstOnMarksPhase.cstGameIntro;
                                    break;
                                case 1:
                                    lngOnMarksPhase = cstOnMarksPhase.cstNormal;
                                    break;
                                default:
                                    blnShowControls = false;
                                    lngOnMarksPhase = cstOnMarksPhase.cstStore;
                                    break;
                            }
                            blnMenuProcessed = false;
                            oMyCurrentWnd = null;
                            break;
                        case 2:
                            lngMenuPhase = cstMenuPhase.cstEndLevel;
                            break;
                    }
                }
                else if (oMyCurrentWnd.blnBack)
                {
                }
            }
            return blnMenuProcessed;
        }
        /// <summary>
        /// Index 1 (No) and back both return to the main menu. Every other selected index, Yes
        /// included, calls Exit on the game.
        /// </summary>
        private bool ProcessExitMenu()
        {
            bool blnMenuProcessed;
            clsMenu oMenu;
            int lngSelected;

            blnMenuProcessed = false;
            oMenu = null;

            try
            {
                if (oMyCurrentWnd.lngType == cstQuickWndType.cstSelectMenu)
                {
                    oMenu = (clsMenu)oMyCurrentWnd;
                }
            }
            catch
            {
            }
            if (oMenu != null)
            {
                if (oMyCurrentWnd.blnAcceptChoice)
                {
                    lngSelected = oMenu.lngSelectedChoice;
                    switch (lngSelected)
                    {
                        case 1:
                            lngMenuPhase = cstMenuPhase.cstMain;
                            blnMenuProcessed = true;
                            break;
                        default:
                            this.Exit();
                            break;
                    }
                }
                else if (oMyCurrentWnd.blnBack)
                {
                    lngMenuPhase = cstMenuPhase.cstMain;
                    blnMenuProcessed = true;
                }
            }
            return blnMenuProcessed;
        }
        #endregion
    }
}
