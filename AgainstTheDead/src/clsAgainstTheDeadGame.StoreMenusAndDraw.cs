/*
 * Runs the store menus and draws every frame. Each Process* method reads the current window as a
 * select menu and acts when a choice is accepted or Back is pressed. Depending on the choice it
 * changes lngMenuPhase, charges the player's cash, marks one item as acquired and queues theatre
 * events. ExitMenusToGameAttack is the shared way out of the store: it sends play either to the
 * next level's marks or back into attack play. Draw dispatches on lngGamePhase. Gameplay is drawn
 * as a sprite background, then 3D models, then a second sprite pass holding health bars, the
 * DrawControls HUD, theatre, credits and the open window.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
#endregion

namespace AgainstTheDead
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class clsAgainstTheDeadGame : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Returns true when an accepted choice changed the menu state. Choice 0 is the exception:
        /// it returns false and drops the window after starting a theatre sub-play. Back does
        /// nothing here.
        /// </summary>
        private Boolean ProcessStoreIntro()
        {
            Boolean blnRet = false;
            clsMenu oMyMenu = null;
            int lngMyChoice = 0;

            // If oMyCurrentWnd is null, the property access throws and the empty catch swallows
            // it, so oMyMenu stays null and the method returns false.
            try
            {
                if (oMyCurrentWnd.lngType == cstQuickWndType.cstSelectMenu)
                {
                    oMyMenu = (clsMenu)oMyCurrentWnd;
                }
            }
            catch { }


            if (oMyMenu != null)
            {
                if (oMyCurrentWnd.blnAcceptChoice)
                {
                    lngMyChoice = oMyMenu.lngSelectedChoice;
                    blnRet = true;
                    // Only the last row counts as going on to the store, so with three choices
                    // index 2 does this. Any other index is handled in the else branch.
                    if (lngMyChoice == (oMyMenu.lstChoices.Count - 1))
                    {
                        lngMenuPhase = cstMenuPhase.cstStoreMain;
                        lngSelectedStoreMain = 0;

                        // Pending theatre events are cleared first so only these three run: a talk
                        // expression, the animation and message 100106 in a bubble 300 pixels
                        // right of and 100 above the display centre.
                        oTheatreMgr.lstEvents.Clear();
                        oTheatreMgr.lstEvents.Add(new clsFacialExpression(cstFacialExpression.cstTalk, 0, 0, 150));
                        oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("WhatYouGot01", 40, 0, 0));
                        oTheatreMgr.lstEvents.Add(new clsMessageBubble(oMsgMgr.GetMsg(100106), lngDisplayCenterX + 300, lngDisplayCenterY - 100, 0, 360, 0, pyrPlayer1.strPlayerName));
                    }
                    else
                    {
                        // Set to 1 for every non-last choice. Only choice 0 does anything further;
                        // other middle rows return true with no other change.
                        lngSelectedStoreIntro = 1;
                        switch (lngMyChoice)
                        {
                            case 0:
                                // Levels 5, 4, 3 and 1 each pick their own sub-play id. Level 2
                                // has no case, so it and any other level use the default id, the
                                // same as level 1.
                                switch (lngGameLevel)
                                {
                                    case 5: TheatreSubPlay(500102, true); break;
                                    case 4: TheatreSubPlay(400102, true); break;
                                    case 3: TheatreSubPlay(300102, true); break;
                                    case 1: TheatreSubPlay(100102, true); break;
                                    default: TheatreSubPlay(100102, true); break;
                                }
                                // Clearing oMyCurrentWnd and returning false hands control to the
                                // sub-play rather than to another menu.
                                blnRet = false;
                                oMyCurrentWnd = null;
                                break;
                        }
                    }
                }
                else if (oMyCurrentWnd.blnBack)
                {

                }
            }


            return blnRet;
        }

        /// <summary>
        /// Switches on the lngID of the chosen row, not on its position, so reordering the menu
        /// rows does not change what each id does. The initial 34 is the fallback: if the lookup
        /// throws or the index is out of range, the method acts as if id 34 was chosen.
        /// </summary>
        private Boolean ProcessStoreMain()
        {
            Boolean blnRet = false;
            clsMenu oMyMenu = null;
            int lngMyChoice = 34;

            try
            {
                if (oMyCurrentWnd.lngType == cstQuickWndType.cstSelectMenu)
                {
                    oMyMenu = (clsMenu)oMyCurrentWnd;
                }
            }
            catch { }


            if (oMyMenu != null)
            {
                if (oMyCurrentWnd.blnAcceptChoice)
                {
                    try
                    {
                        lngSelectedStoreMain = oMyMenu.lngSelectedChoice;
                        // Guards the list index. A selection outside 0..Count-1 keeps lngMyChoice
                        // at 34.
                        if (0 <= lngSelectedStoreMain && lngSelectedStoreMain < oMyMenu.lstChoices.Count)
                        {
                            lngMyChoice = oMyMenu.lstChoices[lngSelectedStoreMain].oChoice.lngID;
                        }
                    }
                    catch { }
                    blnRet = true;

                    switch (lngMyChoice)
                    {
                        // Ids 32, 33 and 57 enter the buy, upgrade and downgrade phases. Each
                        // clears blnItemInCounter and queues the same StandStoreGetItem02
                        // animation.
                        case 32:
                            lngMenuPhase = cstMenuPhase.cstStoreBuy;
                            blnItemInCounter = false;
                            oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("StandStoreGetItem02", 25, 1, 0));
                            break;

                        case 33:
                            lngMenuPhase = cstMenuPhase.cstStoreUpgrade;
                            blnItemInCounter = false;
                            oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("StandStoreGetItem02", 25, 1, 0));
                            break;

                        case 57:
                            lngMenuPhase = cstMenuPhase.cstStoreDowngrade;
                            blnItemInCounter = false;
                            oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("StandStoreGetItem02", 25, 1, 0));
                            break;


                        case 34:
                            // Leaving with fewer than 120 rounds of 9mm diverts to the
                            // short-on-ammo menu. For example, 119 rounds goes there and 120
                            // rounds exits. ExitMenusToGameAttack returns false, so that path
                            // reports no menu change.
                            if (pyrPlayer1.lngAmmo09mm < 120)
                            {
                                lngMenuPhase = cstMenuPhase.cstStoreShortOnAmmo;
                                blnItemInCounter = false;
                            }
                            else
                            {
                                blnRet = ExitMenusToGameAttack();
                            }
                            break;
                        // An unrecognised id still returns true but leaves the phase unchanged.
                        default: break;
                    }

                }
                else if (oMyCurrentWnd.blnBack)
                {

                }
            }


            return blnRet;
        }

        /// <summary>
        /// Always returns false, so callers that return its result report that no further menu is
        /// active. Restoring the acquired item and nulling its reference means no item stays marked
        /// once the store is left.
        /// </summary>
        private Boolean ExitMenusToGameAttack()
        {
            try
            {
                if (pkiShowAcquired != null) pkiShowAcquired.RestoreAquired();
                pkiShowAcquired = null;

                // When the level is cleared, play goes to the marks phase. Otherwise the camera,
                // the weapon belt and the level dialog are set up for attack play.
                if (blnLevelCleared)
                {
                    lngGamePhase = cstGamePhase.cstOnMarks;
                    lngOnMarksPhase = cstOnMarksPhase.cstNormal;
                }
                else
                {
                    SetCameraInAttackMode();
                    armArmory.RefreshBelt(ref pyrPlayer1, ref bltWeaponBelt);
                    TheatreStartLevelDialog();
                }
                // Cleared last, so if any earlier step throws, the window stays open and only the
                // message is kept in strErrors.
                oMyCurrentWnd = null;
            }
            catch (Exception ex)
            {
                strErrors = ex.Message;
            }

            // Has its own try, so the background song call runs even when the exit steps above
            // failed.
            try
            {
                BGSongCutSort();
            }
            catch{ }
            return false;
        }

        /// <summary>
        /// Choice 0 goes to the buy phase with the same counter reset and animation as the main
        /// menu. Any other accepted choice leaves the store and returns false. Back returns to the
        /// store main menu.
        /// </summary>
        private Boolean ProcessShortOnAmmoMenu()
        {
            Boolean blnRet = false;
            clsMenu oMyMenu = null;

            try
            {
                if (oMyCurrentWnd.lngType == cstQuickWndType.cstSelectMenu)
                {
                    oMyMenu = (clsMenu)oMyCurrentWnd;
                }
            }
            catch { }

            if (oMyMenu != null)
            {
                if (oMyCurrentWnd.blnAcceptChoice)
                {
                    int lngMyChoice = oMyMenu.lngSelectedChoice;

                    switch (lngMyChoice)
                    {
                        case 0:
                            lngMenuPhase = cstMenuPhase.cstStoreBuy;
                            blnRet = true;
                            blnItemInCounter = false;
                            oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("StandStoreGetItem02", 25, 1, 0));
                            break;
                        default:
                            blnRet = ExitMenusToGameAttack();
                            break;
                    }
                }
                else if (oMyCurrentWnd.blnBack)
                {
                    lngMenuPhase = cstMenuPhase.cstStoreMain;
                    blnRet = true;
                }
            }

            return blnRet;
        }

        /// <summary>
        /// lngSelectedStoreBuy is updated on every call, not only on accept, so the selection is
        /// always current. Row n of the menu buys pitPurchaseItems.lstPickItems[n], so the menu
        /// rows must follow the list order, with one extra last row for going back.
        /// </summary>
        private Boolean ProcessStoreBuy()
        {
            Boolean blnRet = false;
            clsMenu oMyMenu = null;
            clsPickItem pkiChoice = null;

            try
            {
                if (oMyCurrentWnd.lngType == cstQuickWndType.cstSelectMenu)
                {
                    oMyMenu = (clsMenu)oMyCurrentWnd;
                }
                // Runs only when oMyCurrentWnd is non-null; a null window throws on the line above
                // and skips this update.
                pitPurchaseItems.StaticUpdateScreenCtrl(ref libAnimations, ref dirMgrHelper);
            }
            catch { }


            if (oMyMenu != null)
            {
                lngSelectedStoreBuy = oMyMenu.lngSelectedChoice;
                if (oMyCurrentWnd.blnAcceptChoice)
                {
                    blnRet = true;
                    // The last row returns to the main menu instead of buying.
                    if (lngSelectedStoreBuy == (oMyMenu.lstChoices.Count - 1))
                    {
                        lngMenuPhase = cstMenuPhase.cstStoreMain;
                    }
                    else
                    {
                        if (0 <= lngSelectedStoreBuy && lngSelectedStoreBuy < pitPurchaseItems.lstPickItems.Count)
                        {
                            pkiChoice = pitPurchaseItems.lstPickItems[lngSelectedStoreBuy];
                            // Cash is taken and the item is shown as acquired only when
                            // ProcessItem returns true for the item's type.
                            if (ProcessItem(pkiChoice.lngPickItemType))
                            {
                                pyrPlayer1.lngCash -= pkiChoice.lngPrice;

                                // Only one item is shown as acquired at a time: the previous one
                                // is restored before the new one is marked. The buy path passes 48
                                // here; upgrade and downgrade pass 40.
                                if (pkiShowAcquired != null) pkiShowAcquired.RestoreAquired();
                                pkiShowAcquired = pkiChoice;
                                pkiShowAcquired.SetAsAquiredItem(48);

                                oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("StorePickItem01", 20, 0, 0));
                            }
                        }
                    }
                }
                else if (oMyCurrentWnd.blnBack)
                {
                    blnRet = true;
                    lngMenuPhase = cstMenuPhase.cstStoreMain;
                }
            }


            return blnRet;
        }

        /// <summary>
        /// Both values are taken once, on entry, and bumped by one when the level is cleared. They
        /// are used only to rebuild the upgrade list after a purchase. For example, at level 2 with
        /// 1 upgrade and the level cleared, the rebuild receives 3 and 2, even though lngUpgrades
        /// has already dropped to 0 by then.
        /// </summary>
        private Boolean ProcessStoreUpgrade()
        {
            Boolean blnRet = false;
            clsMenu oMyMenu = null;
            clsPickItem pkiChoice = null;
            int lngWpnLevel = lngGameLevel;
            int lngUpgradeCount = pyrPlayer1.lngUpgrades;
            cstWeapon wpnMyWeapon = cstWeapon.cstHandGun;

            if (blnLevelCleared)
            {
                lngWpnLevel++;
                lngUpgradeCount++;
            }

            try
            {
                if (oMyCurrentWnd.lngType == cstQuickWndType.cstSelectMenu)
                {
                    oMyMenu = (clsMenu)oMyCurrentWnd;
                }
                pitUpgradeStore.StaticUpdateScreenCtrl(ref libAnimations, ref dirMgrHelper);
            }
            catch { }


            if (oMyMenu != null)
            {
                // Recorded before the accept check so the selection is kept each frame.
                lngSelectedStoreUpgrade = oMyMenu.lngSelectedChoice;
                if (oMyCurrentWnd.blnAcceptChoice)
                {
                    blnRet = true;
                    if (lngSelectedStoreUpgrade == (oMyMenu.lstChoices.Count - 1))
                    {
                        lngMenuPhase = cstMenuPhase.cstStoreMain;
                    }
                    else
                    {
                        if (0 <= lngSelectedStoreUpgrade && lngSelectedStoreUpgrade < pitUpgradeStore.lstPickItems.Count)
                        {
                            pkiChoice = pitUpgradeStore.lstPickItems[lngSelectedStoreUpgrade];
                            // The two shotgun item types go to the shotgun slot. Every other type
                            // is given as a handgun.
                            switch (pkiChoice.lngPickItemType)
                            {
                                case clsLevelScriptMgr.cstNPCharType.cstRemingtonShotgun:
                                case clsLevelScriptMgr.cstNPCharType.cstMossbergShotgun:
                                    wpnMyWeapon = cstWeapon.cstShotGun;
                                    break;
                                default:
                                    wpnMyWeapon = cstWeapon.cstHandGun;
                                    break;
                            }

                            // Cash and the upgrade count change only when GiveWeaponToPlayer
                            // returns true. Each upgrade spends one of pyrPlayer1.lngUpgrades.
                            if (armArmory.GiveWeaponToPlayer(wpnMyWeapon, pkiChoice.lngPickItemType))
                            {
                                pyrPlayer1.lngCash -= pkiChoice.lngPrice;
                                pyrPlayer1.lngUpgrades--;

                                if (pkiShowAcquired != null) pkiShowAcquired.RestoreAquired();
                                pkiShowAcquired = pkiChoice;
                                pkiShowAcquired.SetAsAquiredItem(40);

                                oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("StorePickItem01", 20, 0, 0));
                                // The store list is rebuilt after each purchase. When
                                // SetUpgradeStore returns false, the menu falls back to the store
                                // main menu.
                                if (!armArmory.SetUpgradeStore(ref pitUpgradeStore, lngWpnLevel, lngUpgradeCount))
                                {
                                    lngMenuPhase = cstMenuPhase.cstStoreMain;
                                }
                            }
                        }
                    }
                }
                else if (oMyCurrentWnd.blnBack)
                {
                    blnRet = true;
                    lngMenuPhase = cstMenuPhase.cstStoreMain;
                }
            }


            return blnRet;
        }

        /// <summary>
        /// Mirrors ProcessStoreUpgrade, with two differences: a successful purchase gives back one
        /// upgrade, and the list is rebuilt from the weapon level alone.
        /// </summary>
        private Boolean ProcessStoreDowngrade()
        {
            Boolean blnRet = false;
            clsMenu oMyMenu = null;
            clsPickItem pkiChoice = null;
            int lngWpnLevel = lngGameLevel;
            int lngUpgradeCount = pyrPlayer1.lngUpgrades;
            cstWeapon wpnMyWeapon = cstWeapon.cstHandGun;

            if (blnLevelCleared)
            {
                lngWpnLevel++;
                lngUpgradeCount++;
            }

            try
            {
                if (oMyCurrentWnd.lngType == cstQuickWndType.cstSelectMenu)
                {
                    oMyMenu = (clsMenu)oMyCurrentWnd;
                }
                pitDowngradeStore.StaticUpdateScreenCtrl(ref libAnimations, ref dirMgrHelper);
            }
            catch { }


            if (oMyMenu != null)
            {
                lngSelectedStoreDowngrade = oMyMenu.lngSelectedChoice;
                if (oMyCurrentWnd.blnAcceptChoice)
                {
                    blnRet = true;
                    if (lngSelectedStoreDowngrade == (oMyMenu.lstChoices.Count - 1))
                    {
                        lngMenuPhase = cstMenuPhase.cstStoreMain;
                    }
                    else
                    {
                        if (0 <= lngSelectedStoreDowngrade && lngSelectedStoreDowngrade < pitDowngradeStore.lstPickItems.Count)
                        {
                            pkiChoice = pitDowngradeStore.lstPickItems[lngSelectedStoreDowngrade];
                            // Uses the same type-to-slot mapping as the upgrade path.
                            switch (pkiChoice.lngPickItemType)
                            {
                                case clsLevelScriptMgr.cstNPCharType.cstRemingtonShotgun:
                                case clsLevelScriptMgr.cstNPCharType.cstMossbergShotgun:
                                    wpnMyWeapon = cstWeapon.cstShotGun;
                                    break;
                                default:
                                    wpnMyWeapon = cstWeapon.cstHandGun;
                                    break;
                            }

                            if (armArmory.GiveWeaponToPlayer(wpnMyWeapon, pkiChoice.lngPickItemType))
                            {
                                pyrPlayer1.lngCash -= pkiChoice.lngPrice;
                                // The opposite of the upgrade path, so doing a downgrade and then
                                // an upgrade leaves lngUpgrades where it started.
                                pyrPlayer1.lngUpgrades++;

                                if (pkiShowAcquired != null) pkiShowAcquired.RestoreAquired();
                                pkiShowAcquired = pkiChoice;
                                pkiShowAcquired.SetAsAquiredItem(40);

                                oTheatreMgr.lstEvents.Add(new clsTheatreAnimation("StorePickItem01", 20, 0, 0));
                                // When the rebuilt downgrade list cannot be set, the menu returns
                                // to the store main menu.
                                if (!armArmory.SetDowngradeStore(ref pitDowngradeStore, lngWpnLevel))
                                {
                                    lngMenuPhase = cstMenuPhase.cstStoreMain;
                                }
                            }
                        }
                    }
                }
                else if (oMyCurrentWnd.blnBack)
                {
                    blnRet = true;
                    lngMenuPhase = cstMenuPhase.cstStoreMain;
                }
            }


            return blnRet;
        }


        #region Draws
        /// <summary>
        /// The screen is cleared to black every frame before any phase draws. base.Draw runs last,
        /// whatever the phase.
        /// </summary>
        protected override void Draw(GameTime tmrGameTime)
        {
            Boolean blnDrawAll = true;
            GraphicsDevice.Clear(Color.Black);

            switch (lngGamePhase)
            {
                case cstGamePhase.cstGraphicIntro:
                    DrawGraphicIntro();
                    break;
                case cstGamePhase.cstMainMenu:
                case cstGamePhase.cstMenuCloseCurtains:
                    DrawMenus(tmrGameTime);
                    break;
                case cstGamePhase.cstOnMarks:
                    // The curtain index decides what shows while on marks. At 19 the menus are
                    // still drawn; from 20 on the gameplay scene is drawn.
                    if (lngCurtainIndex < 20) DrawMenus(tmrGameTime);
                    else
                    {
                        //Back up to handle any drawn data
                        try
                        {
                            DrawGamePlay(tmrGameTime, ref lstBackgroundItemsDay01);
                        }
                        catch { }
                    }
                    break;
                case cstGamePhase.cstCredits:
                    DrawCredits();
                    break;
                default:
                    // The store replaces the gameplay scene only while a window is open and the
                    // menu phase is one of the four store screens. The short-on-ammo and intro
                    // phases still draw the gameplay scene with their window on top.
                    if (oMyCurrentWnd != null)
                    {
                        if (lngMenuPhase == cstMenuPhase.cstStoreMain ||
                            lngMenuPhase == cstMenuPhase.cstStoreBuy ||
                            lngMenuPhase == cstMenuPhase.cstStoreUpgrade ||
                            lngMenuPhase == cstMenuPhase.cstStoreDowngrade)
                        {
                            blnDrawAll = false;
                            DrawStore(ref lstBackgroundItemsDay01);
                        }
                    }
                    if (blnDrawAll) DrawGamePlay(tmrGameTime, ref lstBackgroundItemsDay01);
                    break;
            }

            base.Draw(tmrGameTime);
        }


        /// <summary>
        /// Draws in three passes, each in its own try so a failure in one pass still lets the later
        /// passes draw. Each failure overwrites strErrors, so only the last message is kept. The
        /// order is background sprites, then 3D models, then 2D overlays, so each layer paints over
        /// the one before.
        /// </summary>
        private void DrawGamePlay(GameTime tmrGameTime, ref List<clsBackGndItem> lstBackgroundItems)
        {
            Vector3 vector3Sun = Vector3.Zero;
            Boolean blnTreatAsInverse = true;
            Boolean blnTreatAsBack = false;
            int lngIndex = 0;
            int lngCount = lstBackgroundItems.Count;
            clsPuppet pptMyPuppet = null;
            clsNPChar nptMyNPChar = null;
            Vector3 vecMyEnemy = Vector3.Zero;
            Vector3 vecMyIndicator = Vector3.Zero;
            Vector2 vecMyHealthMeter = Vector2.Zero;

            try
            {
                sprSpriteMgr.Begin();
                try
                {
                    // Backgrounds are drawn inverse unless the echo mode is cstSquareTowardsPZ,
                    // and drawn as back when the camera looks towards positive Z.
                    if (vwrViewer.lngEchoMode == cstLabyrinthEchoMode.cstSquareTowardsPZ) blnTreatAsInverse = false;
                    if (0.0f < vwrViewer.vwrCameraMan.vecDirection.Z) blnTreatAsBack = true;

                    // Without window walls only the first background item is drawn. An empty list
                    // still gets index 0, which throws and is logged.
                    if (!lbrWorldMap.blnReplaceWallsWithWindows) lngCount = 1;

                    for (lngIndex = 0; lngIndex < lngCount; lngIndex++)
                    {
                        lstBackgroundItems[lngIndex].Draw(lngDisplayCenterX, lngDisplayCenterY, 0f, lngCurtainIndex, blnTreatAsInverse, blnTreatAsBack, ref sprSpriteMgr);
                    }
                }
                catch (Exception ex)
                {
                    strErrors = ex.Message;
                }

                // Kept outside the inner try so Begin and End stay paired even when a background
                // Draw throws.
                sprSpriteMgr.End();


                try
                {
                    // Called after the sprite batch has ended and before any model is drawn.
                    RestoreGraphicsSettings();
                    lbrWorldMap.DrawModel(mtxView, mtxProjection, lngCurtainIndex);
                    // At a curtain index of 10 or below only the world map is drawn. Above 10 the
                    // player, the enemy groups, the pick items and the theatre puppets are added.
                    // A puppet is drawn only when it is both visible to the player and marked for
                    // theatre update.
                    if (10 < lngCurtainIndex)
                    {
                        pyrPlayer1.DrawModel(mtxView, mtxProjection, Matrix.Identity);
                        mobEnemies.DrawModel(mtxView, mtxProjection, Matrix.Identity);
                        mobDeadOnes.DrawModel(mtxView, mtxProjection, Matrix.Identity);
                        mobTeleport.DrawModel(mtxView, mtxProjection, Matrix.Identity);
                        mobHoldTimeOut.DrawModel(mtxView, mtxProjection, Matrix.Identity);
                        pitPickItems.DrawModel(mtxView, mtxProjection, Matrix.Identity);

                        for (lngIndex = 0; lngIndex < lstTheatrePuppets.Count; lngIndex++)
                        {
                            pptMyPuppet = lstTheatrePuppets[lngIndex];
                            if (pptMyPuppet.blnIsVisibleToPlayer && pptMyPuppet.blnTheatreUpdate)
                            {
                                pptMyPuppet.DrawModel(mtxView, mtxProjection, Matrix.Identity);
                            }
                        }
                    }

                    // The shot model shows for as many drawn frames as lngShootTimer holds; for
                    // example, 3 shows it for three frames. The count drops here in Draw, not in
                    // Update.
                    if (0 < lngShootTimer)
                    {
                        lngShootTimer--;
                        if (pyrPlayer1.pptShoot != null)
                        {
                            pyrPlayer1.pptShoot.DrawModel(mtxView, mtxProjection, Matrix.Identity);
                        }
                    }


                }
                catch (Exception ex)
                {
                    strErrors = ex.Message;
                }

                sprSpriteMgr.Begin();
                try
                {
                    htpEnemyHitMgr.Draw(mtxView, mtxProjection, vwrViewer.mtxViewerWorld, vwrViewer.vecViewerPosition, grpGraphics.GraphicsDevice.Viewport, ref sprSpriteMgr, ref txtHit01);

                    // A health bar appears only for enemies with lngShowHealth above zero and a
                    // positive lngHealthMax; the second check also prevents division by zero
                    // below.
                    for (lngIndex = 0; lngIndex < mobEnemies.lstNPChars.Count; lngIndex++)
                    {
                        nptMyNPChar = mobEnemies.lstNPChars[lngIndex];
                        if (0 < nptMyNPChar.lngShowHealth && 0 < nptMyNPChar.lngHealthMax)
                        {
                            // Works from the enemy's position relative to the viewer, raised 260
                            // units above the model. The point is projected with the viewer's
                            // world matrix, and the bar is placed 20 pixels left of and 10 above
                            // that projected point.
                            vecMyEnemy = nptMyNPChar.pptNPChar.vecPosition - vwrViewer.vecViewerPosition;
                            vecMyEnemy.Y += 260;
                            vecMyIndicator = grpGraphics.GraphicsDevice.Viewport.Project(vecMyEnemy,
                                                     mtxProjection,
                                                     mtxView, vwrViewer.mtxViewerWorld);
                            vecMyHealthMeter.X = vecMyIndicator.X - 20;
                            vecMyHealthMeter.Y = vecMyIndicator.Y - 10;

                            boxHealthMeterSmallBG.X = (int)vecMyHealthMeter.X - 1;
                            boxHealthMeterSmallBG.Y = (int)vecMyHealthMeter.Y - 1;
                            sprSpriteMgr.Draw(txtBlackSquare, boxHealthMeterSmallBG, clrTransWhite);
                            if (0 < nptMyNPChar.lngHealth)
                            {
                                // The width scales by health, using integer division. With a
                                // texture 40 pixels wide at 30 of 60 health, Width = 20 and X =
                                // 20. The source is then the right half of the texture and the
                                // destination shifts right by 20, so the bar shrinks from the left
                                // while its right edge stays fixed.
                                boxHealthMeterSmall.Width = (txtHealthMeterSmall.Width * nptMyNPChar.lngHealth) / nptMyNPChar.lngHealthMax;
                                boxHealthMeterSmall.X = txtHealthMeterSmall.Width - boxHealthMeterSmall.Width;
                                vecMyHealthMeter.X = vecMyHealthMeter.X + boxHealthMeterSmall.X;
                                sprSpriteMgr.Draw(txtHealthMeterSmall, vecMyHealthMeter, boxHealthMeterSmall, Color.White);
                            }
                        }
                    }



                    // The HUD appears only once the curtain index reaches 20, the same point at
                    // which the on-marks phase switches to this scene.
                    if (20 <= lngCurtainIndex)
                    {
                        DrawControls(blnCtrDrawNextWeapon, blnCtrDrawScore, blnCtrDrawMap);
                    }

                    if (blnShowControls && lngGamePhase == cstGamePhase.cstGameAttackPlay)
                    {
                        DrawPlayerGameControls();
                    }

                    // Theatre, then credits, then the current window are drawn after the HUD, so a
                    // menu window paints over everything else in this pass.
                    oTheatreMgr.Draw(ref sprSpriteMgr);

                    //Credits
                    if (oMyCredits != null)
                    {
                        if (0 < oMyCredits.lstCredits.Count)
                        {
                            oMyCredits.Draw(ref sprSpriteMgr);
                        }
                    }

                    if (oMyCurrentWnd != null)
                    {
                        oMyCurrentWnd.Draw(ref sprSpriteMgr, ref fntTitleFont, ref fntMenuFont, ref txtMenuBox, ref txtTextBox, ref txtMenuCursor, ref txtButtonA, ref txtButtonB, msgBack, msgNext);
                    }

                    RestoreGraphicsSettings();
                    // The weapon belt model is drawn after graphics settings are restored, and
                    // only when the draw-weapon box is enabled.
                    if (blnCtrDrawNextWeapon)
                    {
                        bltWeaponBelt.Draw(mtxView, mtxProjection, Matrix.Identity);
                    }
                }
                catch (Exception ex)
                {
                    strErrors = ex.Message;
                }

                sprSpriteMgr.End();

            }
            catch (Exception ex)
            {
                strErrors = ex.Message;
            }
        }

        /// <summary>
        /// Uses sprSpriteMgr without calling Begin itself, so it must run inside an open batch, as
        /// it does from DrawGamePlay. The flags choose which fixed panels to draw. After them, the
        /// game phase adds the target, the hold bar or an input button, and the bullet icons.
        /// </summary>
        private void DrawControls(Boolean blnDrawNextWeaponBox, Boolean blnDrawScore, Boolean blnDrawMap)
        {
            try
            {
                Boolean blnDrawTarget = false;
                int lngMyAmmo = 0, lngStockAmmo = 0, lngAmmoInc = 0, lngTextHeight = 24;
                // Numbers sit 306 right and 260 above the display centre. The panel background
                // starts 130 right of centre and 10 above the first row. Rows are 24 pixels apart.
                Vector2 vecMyControlText = new Vector2((lngDisplayCenterX + 306), (lngDisplayCenterY - 260));
                Vector2 vecMyControlTextBG = new Vector2((lngDisplayCenterX + 130), (vecMyControlText.Y - 10));
                Texture2D txtBullet = txtBullet09mm;
                cstAmmoType lngAmmoType = pyrPlayer1.lngAmmoType;
                clsPickItem oPickItem = null;
                clsNPChar oMyNPChar = null;


                if (blnDrawScore)
                {


                    //Message Boxes:
                    sprSpriteMgr.Draw(txtControlTextBG, vecMyControlTextBG, Color.White);
                    // The background is drawn first. The shift of 20 right and 10 down then places
                    // the labels inside it, level with the numbers.
                    vecMyControlTextBG.X += 20;
                    vecMyControlTextBG.Y += 10;

                    sprSpriteMgr.DrawString(fntControlFont, FormatSpaces(mobEnemies.lstNPChars.Count, 5), vecMyControlText, Color.White);
                    sprSpriteMgr.DrawString(fntControlFont, strControlEnemiesInSight, vecMyControlTextBG, Color.White);
                    vecMyControlText.Y += lngTextHeight;
                    // Later rows keep labels and numbers on the same Y.
                    vecMyControlTextBG.Y = vecMyControlText.Y;

                    sprSpriteMgr.DrawString(fntControlFont, FormatSpaces(oLevelMgr.lngEnemiesKilled, 5), vecMyControlText, Color.White);
                    sprSpriteMgr.DrawString(fntControlFont, strControlKills, vecMyControlTextBG, Color.White);
                    vecMyControlText.Y += lngTextHeight;
                    vecMyControlTextBG.Y = vecMyControlText.Y;

                    sprSpriteMgr.DrawString(fntControlFont, FormatSpaces(pyrPlayer1.lngCash, 5), vecMyControlText, Color.White);
                    sprSpriteMgr.DrawString(fntControlFont, strControlScore, vecMyControlTextBG, Color.White);











                    // Picks the stock for the current ammo type. cstNone, and any other value,
                    // leaves the stock at 0.
                    switch (lngAmmoType)
                    {
                        case cstAmmoType.cst09mm:
                            lngStockAmmo = pyrPlayer1.lngAmmo09mm;
                            break;
                        case cstAmmoType.cst12ga:
                            lngStockAmmo = pyrPlayer1.lngAmmo12ga;
                            break;
                        default:
                        case cstAmmoType.cstNone:
                            break;
                    }
                    // The left panel uses the same layout mirrored: numbers 214 left of centre,
                    // background 390 left of centre.
                    vecMyControlText.X = lngDisplayCenterX - 214;
                    vecMyControlText.Y = (lngDisplayCenterY - 260);
                    vecMyControlTextBG.X = (lngDisplayCenterX - 390);
                    vecMyControlTextBG.Y = (vecMyControlText.Y - 10);

                    //Display - Ammunition
                    sprSpriteMgr.Draw(txtControlTextBG, vecMyControlTextBG, Color.White);
                    vecMyControlTextBG.X += 20;
                    vecMyControlTextBG.Y += 10;
                    sprSpriteMgr.DrawString(fntControlFont, FormatSpaces(lngStockAmmo, 5), vecMyControlText, Color.White);
                    sprSpriteMgr.DrawString(fntControlFont, strControlAmmo, vecMyControlTextBG, Color.White);
                    vecMyControlText.Y += lngTextHeight;
                    vecMyControlTextBG.Y = vecMyControlText.Y;

                    //Display - Keys
                    sprSpriteMgr.DrawString(fntControlFont, FormatSpaces(pyrPlayer1.lngKeyCount, 5), vecMyControlText, Color.White);
                    sprSpriteMgr.DrawString(fntControlFont, strControlKeys, vecMyControlTextBG, Color.White);
                    vecMyControlText.Y += lngTextHeight;
                    vecMyControlTextBG.Y = vecMyControlText.Y;

                    //Display - Level Status
                    sprSpriteMgr.DrawString(fntControlFont, oLevelMgr.strLevelMsg, vecMyControlText, Color.White);
                    sprSpriteMgr.DrawString(fntControlFont, strControlWave, vecMyControlTextBG, Color.White);

                    //Display - Health Meter
                    sprSpriteMgr.Draw(txtBlackSquare, boxHealthMeterBG, clrTransWhite);
                    sprSpriteMgr.Draw(txtHealthMeter, vecHealthMeter, boxHealthMeter, Color.White);
                }
                if (blnDrawNextWeaponBox)
                {
                    //Display - Wpn Draw Box
                    vecMyControlTextBG.X = lngDisplayCenterX - 130;
                    vecMyControlTextBG.Y = lngDisplayCenterY - 270;
                    sprSpriteMgr.Draw(txtControlTextBG, vecMyControlTextBG, Color.White);
                    vecMyControlTextBG.X += 20;
                    vecMyControlTextBG.Y += 10;
                    sprSpriteMgr.DrawString(fntControlFont, (strControlDrawWpn + ":"), vecMyControlTextBG, Color.White);
                }

                if (blnDrawMap)
                {
                    //Display - Radar
                    sprSpriteMgr.Draw(txtRadar, vecControlRadar, Color.White);
                    // The compass rotates by dblCompassRotation about vecControlCompassCtr. The
                    // player is a fixed 4×4 dot at the radar origin.
                    sprSpriteMgr.Draw(txtCompass, vecControlCompass, null, Color.White, pyrPlayer1.dblCompassRotation, vecControlCompassCtr, 1.0f, SpriteEffects.None, 0.0f);
                    sprSpriteMgr.Draw(txtPlayerMapDot, new Rectangle(lngControlRadarX, lngControlRadarY, 4, 4), Color.White);
                    for (lngAmmoInc = 0; lngAmmoInc < pitPickItems.lstPickItems.Count; lngAmmoInc++)
                    {//wash through the items
                        oPickItem = pitPickItems.lstPickItems[lngAmmoInc];
                        // Distances are compared squared, so no square root is needed. Items are
                        // placed using the viewer's vecMapOffset; enemies are placed without it.
                        if (oPickItem.dblDistanceSq < cstControlRadarDistSq)
                        {
                            sprSpriteMgr.Draw(txtPickMapDot, oPickItem.MapPosition(lngControlRadarX, lngControlRadarY, vwrViewer.vecMapOffset), Color.White);
                        }
                    }

                    for (lngAmmoInc = 0; lngAmmoInc < mobEnemies.lstNPChars.Count; lngAmmoInc++)
                    {//wash through the enemies
                        oMyNPChar = mobEnemies.lstNPChars[lngAmmoInc];
                        if (oMyNPChar.dblTargetDistanceSq < cstControlRadarDistSq)
                        {
                            sprSpriteMgr.Draw(txtEnemyMapDot, oMyNPChar.MapPosition(lngControlRadarX, lngControlRadarY), Color.White);
                        }
                    }
                }




                switch (lngGamePhase)
                {
                    case cstGamePhase.cstGameAttackPlay:
                        // The target shows only in attack play with a drawn weapon. With no
                        // current ammo type, ammo and type are read from the belt's draw index
                        // instead, after a range check on pyrPlayer1.lstWeapons.
                        if (pyrPlayer1.lngDrawnWeaponIndex >= 0) blnDrawTarget = true;
                        if (lngAmmoType != cstAmmoType.cstNone) lngMyAmmo = pyrPlayer1.WeaponAmmo;
                        else
                        {
                            //No ammo
                            if (0 <= bltWeaponBelt.lngDrawWeaponIndex && bltWeaponBelt.lngDrawWeaponIndex < pyrPlayer1.lstWeapons.Count)
                            {
                                lngMyAmmo = pyrPlayer1.lstWeapons[bltWeaponBelt.lngDrawWeaponIndex].lngAmmo;
                                lngAmmoType = pyrPlayer1.lstWeapons[bltWeaponBelt.lngDrawWeaponIndex].lngAmmoType;
                            }
                        }
                        // The horizontal cursor is centred on the display by half its width, then
                        // moved by vecPointingTo.X.
                        vecPCCursorHorz.X = (lngDisplayCenterX - cstPCCursorWidthDiv2) + vecPointingTo.X;
                        break;
                    default: break;
                }

                switch (lngGamePhase)
                {
                    case cstGamePhase.cstGameHoldPlay:
                        int lngX = (lngDisplayCenterX + 150);
                        int lngY = (lngDisplayCenterY - 60);
                        // The bar grows upward from lngY: the top is lngY minus the height, and
                        // the height plus 1 keeps one pixel row even at zero height. Button B
                        // shows only while lngShowHoldReleaseBtn is negative.
                        sprSpriteMgr.Draw(txtHoldBar, new Rectangle(lngX, lngY - lngHoldBarHeight, 30, lngHoldBarHeight + 1), Color.White);
                        if (lngShowHoldReleaseBtn < 0)
                        {
                            sprSpriteMgr.Draw(txtButtonB, new Rectangle(lngX + 16, lngY - 60, 60, 60), Color.White);
                        }
                        break;
                    case cstGamePhase.cstGameTheatre:
                    case cstGamePhase.cstGameVictorEntrance:
                        // Shown only while lngShowInputBtn is negative and the theatre is waiting
                        // for input. For example, a centre of 640,360 puts the button at 960,540.
                        if (lngShowInputBtn < 0 && oTheatreMgr.thrInput != null)
                        {
                            // The button is placed as a percentage of the center coordinates,
                            // using 150 as the percent.
                            sprSpriteMgr.Draw(txtButtonA, new Rectangle(150 * lngDisplayCenterX / 100, 150 * lngDisplayCenterY / 100, 60, 60), Color.White);
                        }
                        break;
                    default: break;
                }


                if (blnDrawTarget)
                {
                    DrawTarget(ref sprSpriteMgr);
                }




                // One icon is drawn per round, from 378 right of centre moving left by the icon
                // width plus 2. A 12-gauge icon is raised by the height difference so its bottom
                // lines up with the 9mm row; every other type uses the 9mm icon.
                if (0 < lngMyAmmo)
                {
                    vecMyControlText.X = lngDisplayCenterX + 378;
                    vecMyControlText.Y = lngDisplayCenterY - 152;
                    switch (lngAmmoType)
                    {
                        default:
                        case cstAmmoType.cst09mm:
                            break;
                        case cstAmmoType.cst12ga:
                            txtBullet = txtBullet12ga;
                            vecMyControlText.Y -= (txtBullet12ga.Height - txtBullet09mm.Height);
                            break;
                    }
                    for (lngAmmoInc = 0; lngAmmoInc < lngMyAmmo; lngAmmoInc++)
                    {
                        sprSpriteMgr.Draw(txtBullet, vecMyControlText, Color.White);
                        vecMyControlText.X -= txtBullet.Width + 2;
                    }
                }



            }
            catch (Exception ex)
            {
                // Any failure ends the HUD for this frame and keeps only the message.
                strErrors = ex.Message;
            }
        }






        #endregion Draws


    }
}
