/*
 * Draws the game's non-gameplay screens: the store, menus, the graphic intro and the credits, plus
 * a crosshair and two controller legends. Each screen wraps its 2D work in sprSpriteMgr.Begin and
 * End, then calls RestoreGraphicsSettings so the device states that SpriteBatch changes are set
 * back to the ones SaveGraphicsMode recorded before any 3D model draws. DrawStore layers its
 * passes in turn: background sprites, then the 3D world, player and puppets, then menu and panel
 * backgrounds, then item models, then panel text on top. The title, menu and credits screens fade
 * in as lngCurtainIndex climbs towards cstCurtainCounter. Exceptions go into strErrors or are
 * dropped, so a failing draw does not stop the frame.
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
    public partial class clsAgainstTheDeadGame : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Draws the store in five ordered passes so each 3D model sits over the sprites before it
        /// and under the text after it. Between batches it calls RestoreGraphicsSettings so models
        /// do not inherit SpriteBatch device states. The menu phase and the selected menu choice
        /// decide which item's model and stats appear. blnItemInCounter must be true for the item
        /// panels or model to show.
        /// </summary>
        void DrawStore(ref List<clsBackGndItem> lstBackgroundItems)
        {
            // Both flags are handed to every background item's Draw. Lights go off only in echo
            // mode cstSquareTowardsPZ, and the toggle is set only when the camera faces positive
            // Z.
            bool blnLightsOn = true;
            bool blnToggleRendering = false;
            int lngCounter = 0;
            // The weapon panel starts 20 pixels below screen centre, and the name text goes 58
            // pixels lower still. With lngDisplayCenterY at 360 the panel is at 380 and the text
            // at 438.
            int lngWpnPanelY = (lngDisplayCenterY + 20);
            int lngTextboxPadY = lngWpnPanelY + 10 + 48;
            // lngShowItemTarget sets how many panel backgrounds are drawn: above 0 draws the name
            // panel, above 1 also draws the detail panel. The code only assigns -1, 0 or 2.
            int lngShowPurchaseItem = -1;
            int lngShowItemTarget = -1;
            int lngDamage = 0;
            int lngPurchaseItemIndex = -1;
            Vector2 vecTargetText = new Vector2(lngDisplayCenterX - 120, lngWpnPanelY);
            // The detail panel sits directly under the name panel, offset by the background
            // texture's height. The acquired-item panel sits 270 pixels above centre.
            Vector2 vecShowItemTarget = new Vector2(lngDisplayCenterX - 120, lngWpnPanelY + txtControlTextBG.Height);
            Vector2 vecShowAcquired = new Vector2(lngDisplayCenterX - 120, lngDisplayCenterY - 270);
            // Stays null unless the current window casts to clsMenu, which keeps the item lookups
            // below from running for other windows.
            clsMenu oMenu = null;
            clsPuppet oPuppet;
            clsPickItem oShowPurchaseItem = null;
            clsLevelScriptMgr.cstNPCharType lngShowAcquiredTag = clsLevelScriptMgr.cstNPCharType.cstNone;

        try
        {
            // First sprite batch: background items only.
            sprSpriteMgr.Begin();


            try
            {
                if (vwrViewer.lngEchoMode == cstLabyrinthEchoMode.cstSquareTowardsPZ)
                    blnLightsOn = false;
                if (0 < vwrViewer.vwrCameraMan.vecDirection.Z)
                    blnToggleRendering = true;

                //Background
                for (lngCounter = 0; lngCounter < lstBackgroundItems.Count; lngCounter++)
                {
                    // Each item receives the display centre, a zero float argument and the curtain
                    // index, along with the two lighting flags worked out above.
                    lstBackgroundItems[lngCounter].Draw(lngDisplayCenterX, lngDisplayCenterY, 0f, lngCurtainIndex, blnLightsOn, blnToggleRendering, ref sprSpriteMgr);
                }

            }
            catch (Exception ex)
            {
                strErrors = ex.Message;
            }

            // The batch is ended before any model draws so its sprites are flushed first and lie
            // behind the 3D scene.
            sprSpriteMgr.End();

            // SpriteBatch leaves its own blend, depth, rasterizer and sampler states on the
            // device. Restoring the saved ones lets the world map, player and puppets depth-test
            // normally.
            RestoreGraphicsSettings();
            lbrWorldMap.DrawModel(mtxView, mtxProjection, lngCurtainIndex);
            pyrPlayer1.DrawModel(mtxView, mtxProjection, Matrix.Identity);

            // A puppet is drawn only when both its visibility flag and its theatre-update flag are
            // set.
            for (lngCounter = 0; lngCounter < lstTheatrePuppets.Count; lngCounter++)
            {
                oPuppet = lstTheatrePuppets[lngCounter];
                //==================================={ Draw PlayableCharacters }=============
                if (oPuppet.blnIsVisibleToPlayer && oPuppet.blnTheatreUpdate)
                {
                    oPuppet.DrawModel(mtxView, mtxProjection, Matrix.Identity);
                }
//==================================={ Draw PlayableCharacters }=============
            }

            // Second sprite batch: theatre overlays, the current window, and the panel backgrounds
            // that must lie under the item models.
            sprSpriteMgr.Begin();

            try
            {
                oTheatreMgr.Draw(ref sprSpriteMgr);

                if (oMyCurrentWnd != null)
                {
                    // The window draws with the shared fonts, box textures, cursor, button icons
                    // and the back and next messages.
                    oMyCurrentWnd.Draw(ref sprSpriteMgr, ref fntTitleFont, ref fntMenuFont, ref txtMenuBox,
                        ref txtTextBox, ref txtMenuCursor, ref txtButtonA, ref txtButtonB, msgBack, msgNext);

                    // Item details are shown only in the buy, upgrade and downgrade store phases.
                    if (lngMenuPhase == cstMenuPhase.cstStoreBuy ||
                        lngMenuPhase == cstMenuPhase.cstStoreUpgrade ||
                        lngMenuPhase == cstMenuPhase.cstStoreDowngrade)
                    {

                        try
                        {
                            // A window that is not a clsMenu throws on this cast. The empty catch
                            // swallows it and oMenu stays null, so no item is chosen this frame.
                            oMenu = (clsMenu)oMyCurrentWnd;
                        }

                        catch
                        {
                        }

                        if (oMenu != null)
                        {
                            // In the buy phase the selected choice is mapped through
                            // PurchaseModelIndex to a pick-item index. It is used only if it falls
                            // below lstPickItems.Count.
                            if (0 <= oMenu.lngSelectedChoice && lngMenuPhase == cstMenuPhase.cstStoreBuy)
                            {
                                lngPurchaseItemIndex = pitPurchaseItems.PurchaseModelIndex(oMenu.lngSelectedChoice);

                                if (lngPurchaseItemIndex < pitPurchaseItems.lstPickItems.Count)
                                {
                                    lngShowPurchaseItem = lngPurchaseItemIndex;
                                    oShowPurchaseItem = pitPurchaseItems.lstPickItems[lngShowPurchaseItem];
                                    lngShowItemTarget = 2;

                                }
                            }
                            // Upgrade and downgrade use the selected choice directly as an index
                            // into their own stores, checked at both ends against that store's
                            // count.
                            if (0 <= oMenu.lngSelectedChoice && oMenu.lngSelectedChoice < pitUpgradeStore.lstPickItems.Count && lngMenuPhase == cstMenuPhase.cstStoreUpgrade)
                            {
                                lngShowPurchaseItem = oMenu.lngSelectedChoice;
                                oShowPurchaseItem = pitUpgradeStore.lstPickItems[lngShowPurchaseItem];
                                lngShowItemTarget = 2;
                            }
                            if (0 <= oMenu.lngSelectedChoice && oMenu.lngSelectedChoice < pitDowngradeStore.lstPickItems.Count && lngMenuPhase == cstMenuPhase.cstStoreDowngrade)
                            {
                                lngShowPurchaseItem = oMenu.lngSelectedChoice;
                                oShowPurchaseItem = pitDowngradeStore.lstPickItems[lngShowPurchaseItem];
                                lngShowItemTarget = 2;
                            }

                            // With no item in the counter both panels are hidden.
                            // oShowPurchaseItem may still be set, but its model and text are
                            // skipped because later steps also test blnItemInCounter or
                            // lngShowItemTarget.
                            if (!blnItemInCounter)
                            {
                                lngShowItemTarget = 0;
                            }


                        }
                    }
                    // After the name background is drawn, its text position moves 16 pixels right
                    // and down to lngTextboxPadY. The background is drawn before the position
                    // changes.
                    if (0 < lngShowItemTarget)
                    {
                        sprSpriteMgr.Draw(txtControlTextBG, vecTargetText, Color.White);
                        vecTargetText.X += 16;
                        vecTargetText.Y = lngTextboxPadY;
                    }
                    // The detail background is drawn, then its text origin is inset 16 pixels
                    // across and 10 down. Later description lines start from that point.
                    if (1 < lngShowItemTarget)
                    {
                        sprSpriteMgr.Draw(txtControlTextBG, vecShowItemTarget, Color.White);
                        vecShowItemTarget.X += 16;
                        vecShowItemTarget.Y += 10;
                    }

                    // The acquired panel is shown whenever an acquired item exists, whatever the
                    // menu phase, as long as a window is open.
                    if (pkiShowAcquired != null)
                    {
                        sprSpriteMgr.Draw(txtControlTextBG, vecShowAcquired, Color.White);
                        vecShowAcquired.X += 16;
                        vecShowAcquired.Y += 10;
                    }

                }

            }
            catch (Exception ex)
            {
                strErrors = ex.Message;
            }

            // Closing the batch and restoring states here lets the item models draw over the panel
            // backgrounds with normal depth settings.
            sprSpriteMgr.End();
            RestoreGraphicsSettings();

            // The acquired item's type is kept so the check below can skip a store item of the
            // same type.
            if (pkiShowAcquired != null)
            {
                pkiShowAcquired.DrawModel(mtxView, mtxProjection, Matrix.Identity);
                lngShowAcquiredTag = pkiShowAcquired.lngPickItemType;
            }
            // The store item is skipped when it has the same pick item type as the acquired item
            // already drawn, so one model is not drawn twice in the same place. When nothing was
            // acquired the tag keeps its cstNone value and every store item type is drawn.
            if (oShowPurchaseItem != null && blnItemInCounter)
            {
                if (!(oShowPurchaseItem.lngPickItemType == lngShowAcquiredTag))
                {
                    oShowPurchaseItem.DrawModel(mtxView, mtxProjection, Matrix.Identity);
                }
            }

            // A third batch is opened only when there is panel text to write, so frames with no
            // panels skip it.
            if (0 < lngShowItemTarget || pkiShowAcquired != null)
            {
                sprSpriteMgr.Begin();

                try
                {
                    //XTarget Info
                    if (0 < lngShowItemTarget)
                    {
                        // Both checks are needed. lngShowPurchaseItem stays -1 when no branch
                        // picked an item, and the item reference must exist to read its name and
                        // type.
                        if (0 <= lngShowPurchaseItem && oShowPurchaseItem != null)
                        {
                            // An empty name draws nothing, leaving the name panel blank.
                            if (!string.Equals(oShowPurchaseItem.msgName.strMessage, ""))
                            {
                                sprSpriteMgr.DrawString(fntControlFont, oShowPurchaseItem.msgName.strMessage, vecTargetText, Color.White);
                            }

                            // Outside the upgrade and downgrade phases, lines two and three are
                            // cleared every frame so their old text does not linger.
                            // strDescription1 is not cleared, so an item type missing from the
                            // switch keeps whatever line one was set to last.
                            if (lngMenuPhase != cstMenuPhase.cstStoreDowngrade && lngMenuPhase != cstMenuPhase.cstStoreUpgrade)
                            {
                                if (!string.Equals(strDescription2, "")) strDescription2 = "";
                                if (!string.Equals(strDescription3, "")) strDescription3 = "";
                            }


                            // Fills up to three description lines from the item type. Only the
                            // listed types change them.
                            switch (oShowPurchaseItem.lngPickItemType)
                            {
                                case clsLevelScriptMgr.cstNPCharType.cstBulletCase09mm:
                                    // The "*1" token in the message is replaced with the player's
                                    // current 9mm ammo count. The next case does the same for 12
                                    // gauge.
                                    strDescription1 = oMsgMgr.GetMsg(62).strMessage.Replace("*1", pyrPlayer1.lngAmmo09mm.ToString());
                                    break;


                                case clsLevelScriptMgr.cstNPCharType.cstBulletCase12ga:
                                    strDescription1 = oMsgMgr.GetMsg(63).strMessage.Replace("*1", pyrPlayer1.lngAmmo12ga.ToString());
                                    break;

                                case clsLevelScriptMgr.cstNPCharType.cstHealthPack01:
                                    // Builds the message, a colon, and current over maximum
                                    // health, for example ": 75/100" after the message text.
                                    strDescription1 = oMsgMgr.GetMsg(56).strMessage + ": " + pyrPlayer1.lngHealth.ToString() + "/" + pyrPlayer1.lngHealthMax.ToString();
                                    break;

                                case clsLevelScriptMgr.cstNPCharType.cstBeretta:
                                case clsLevelScriptMgr.cstNPCharType.cstSigSauer:
                                    // PlayerDamageByType returns the player's current handgun
                                    // damage and writes line three through the out parameter. A
                                    // return of 0 shows no comparison.
                                    lngDamage = armArmory.PlayerDamageByType(cstWeapon.cstHandGun, out strDescription3);
                                    strDescription1 = "";
                                    if (!(0 == lngDamage))
                                    {
                                        // The difference is the item's lngEffect01 minus the
                                        // current damage, and a sign is added when it is not
                                        // negative. Effect 30 against 25 gives " (+5)", 20 against
                                        // 25 gives " (-5)", and equal values give " (+0)".
                                        lngDamage = (oShowPurchaseItem.lngEffect01 - lngDamage);
                                        strDescription1 = lngDamage.ToString();
                                        if (!(0 > lngDamage)) strDescription1 = "+" + strDescription1;
                                        strDescription1 = " (" + strDescription1 + ")";
                                    }
                                    // The comparison is appended after the effect value, for
                                    // example message ": 30 (+5)". Line two then gets a label
                                    // chosen by whether the phase is downgrade.
                                    strDescription1 = oMsgMgr.GetMsg(59).strMessage + ": " + oShowPurchaseItem.lngEffect01.ToString() + strDescription1;
                                    if (lngMenuPhase == cstMenuPhase.cstStoreDowngrade)
                                        strDescription2 = oMsgMgr.GetMsg(65).strMessage + ":";
                                    else
                                        strDescription2 = oMsgMgr.GetMsg(64).strMessage + ":";
                                    break;

                                case clsLevelScriptMgr.cstNPCharType.cstRemingtonShotgun:
                                case clsLevelScriptMgr.cstNPCharType.cstMossbergShotgun:
                                    // Shotguns use the same comparison, but when the current
                                    // damage is 0 line two is cleared and line one shows only the
                                    // effect value. The handgun case sets line two in both paths.
                                    lngDamage = armArmory.PlayerDamageByType(cstWeapon.cstShotGun, out strDescription3);

                                    if (!(0 == lngDamage))
                                    {
                                        lngDamage = (oShowPurchaseItem.lngEffect01 - lngDamage);
                                        strDescription1 = lngDamage.ToString();
                                        if (!(0 > lngDamage)) strDescription1 = "+" + strDescription1;
                                        strDescription1 = " (" + strDescription1 + ")";
                                        strDescription1 = oMsgMgr.GetMsg(59).strMessage + ": " + oShowPurchaseItem.lngEffect01.ToString() + strDescription1;

                                        if (lngMenuPhase == cstMenuPhase.cstStoreDowngrade)
                                            strDescription2 = oMsgMgr.GetMsg(65).strMessage + ":";
                                        else
                                            strDescription2 = oMsgMgr.GetMsg(64).strMessage + ":";
                                    }
                                    else
                                    {
                                        strDescription1 = oMsgMgr.GetMsg(59).strMessage + ": " + oShowPurchaseItem.lngEffect01.ToString();
                                        strDescription2 = "";
                                    }
                                    break;
                            }

                            // Lines are stacked 24 pixels apart from the detail origin. An empty
                            // line takes no space, so the lines after it move up.
                            if (!string.Equals(strDescription1, ""))
                            {
                                sprSpriteMgr.DrawString(fntControlFont, strDescription1, vecShowItemTarget, Color.White);
                            }

                            if (!string.Equals(strDescription2, ""))
                            {
                                vecShowItemTarget.Y += 24;
                                sprSpriteMgr.DrawString(fntControlFont, strDescription2, vecShowItemTarget, Color.White);
                            }

                            if (!string.Equals(strDescription3, ""))
                            {
                                vecShowItemTarget.Y += 24;
                                sprSpriteMgr.DrawString(fntControlFont, strDescription3, vecShowItemTarget, Color.White);
                            }

                        }
                    }
                    if (pkiShowAcquired != null)
                    {
                        // The acquired panel shows one fixed message, not the item's name.
                        sprSpriteMgr.DrawString(fntControlFont, oMsgMgr.GetMsg(55).strMessage, vecShowAcquired, Color.White);
                    }


                }
                catch (Exception ex)
                {
                    strErrors = ex.Message;
                }

                // End is called only inside this branch, matching the Begin that is also opened
                // only here.
                sprSpriteMgr.End();
            }

        }
        catch (Exception ex)
        {
            // Any exception not caught inside is stored in strErrors, and the rest of the store
            // frame is skipped.
            strErrors = ex.Message;
        }

        }
        /// <summary>
        /// Left-pads the number with two spaces for each digit it lacks against lngSpaces. Value 7
        /// with lngSpaces 3 gives length 1, a pad of 4, and "    7". When the text is already as
        /// long as lngSpaces or longer, it is returned unchanged. A minus sign counts as one of the
        /// characters.
        /// </summary>
        string FormatSpaces (int lngValue, int lngSpaces)
        {
            string strValue = lngValue.ToString();

            int lngLength = strValue.Length;
            int lngSearchSpot = (lngSpaces - lngLength) * 2;
            int lngInsertCounter = 0;

            if (0 < lngSearchSpot)
            {
                for (lngInsertCounter = 0; lngInsertCounter < lngSearchSpot; lngInsertCounter++)
                {
                    strValue = " " + strValue;
                }
            }
            return strValue;
        }

        /// <summary>
        /// Draws a crosshair of four line textures around a point 10 pixels above centre, with a
        /// 20-pixel gap on each side. The parameter shadows the field of the same name, and the
        /// batch must already have been begun by the caller.
        /// </summary>
        void DrawTarget(ref SpriteBatch sprSpriteMgr)
        {

            int lngSpaceIncr = 20;
            int lngTargetY = lngDisplayCenterY + -10;
            Vector2 vecTarget = new Vector2(lngDisplayCenterX, lngTargetY);

            // The left segment ends 20 pixels left of centre and the right one starts 20 pixels
            // right of it. With centre X 640, a 30-wide line and gap 20, they span 590 to 620 and
            // 660 to 690.
            vecTarget.X = (lngDisplayCenterX - (txtBlackLineH01.Width) - lngSpaceIncr);
            sprSpriteMgr.Draw(txtBlackLineH01, vecTarget, Color.White);

            vecTarget.X = (lngDisplayCenterX + lngSpaceIncr);
            sprSpriteMgr.Draw(txtBlackLineH01, vecTarget, Color.White);
            // Vertical segments have their left edge at centre X, so they reach rightward by the
            // texture width. The top one ends 20 pixels above the target point and the bottom one
            // starts 20 below it.
            vecTarget.X = lngDisplayCenterX;

            vecTarget.Y = (lngTargetY - (txtBlackLineV01.Height) - lngSpaceIncr);
            sprSpriteMgr.Draw(txtBlackLineV01, vecTarget, Color.White);

            vecTarget.Y = (lngTargetY + lngSpaceIncr);
            sprSpriteMgr.Draw(txtBlackLineV01, vecTarget, Color.White);
        }

        //===================================================================================
        void DrawMenus(GameTime tmrGameTime)
        {
            // Draws the menu backdrop, the character intro image and the current window. Two
            // separate fades apply: the city background brightens with lngCurtainIndex, and the
            // intro image's alpha follows lngCharIntroTrxnIndex while taking the background's
            // brightness as its tint.
            Color color = new Color(1f, 1f, 1f, 1f);
            float alpha = 1;
            Color tempColor = new Color(1f, 1f, 1f, 1f);
            float tempAlpha = 1;

            // The float cast keeps the division from truncating to 0. If cstCurtainCounter were
            // 30, an index of 15 would give 0.5, and at or past 30 the value stays 1.
            if (lngCurtainIndex < cstCurtainCounter) // the Curtain has not fully risen
            {
                tempAlpha = (lngCurtainIndex / (float)cstCurtainCounter);
            }

            if (lngCharIntroTrxnIndex < cstCurtainCounter) // the Curtain has not fully risen
            {
                alpha = lngCharIntroTrxnIndex / (float)cstCurtainCounter;
            }


            sprSpriteMgr.Begin();
            try
            {
                if (0 < tempAlpha)
                {
                    // Only the colour channels scale and alpha stays 1, so the backdrop fades in
                    // from black rather than turning see-through.
                    color = new Color(tempAlpha, tempAlpha, tempAlpha, 1);
                    sprSpriteMgr.Draw(txtBattle4DmnCity1, recBattle4DmnCity1, null, color);
                    sprSpriteMgr.Draw(txtBattle4DmnCityRd, recBattle4DmnCity2, null, color);
                }

                if (0 < alpha)
                {
                    // The intro image is darkened along with the backdrop and faded by its own
                    // transition, so it cannot show brighter than the scene behind it.
                    tempColor = new Color(tempAlpha, tempAlpha, tempAlpha, alpha);
                    sprSpriteMgr.Draw(txtAliciaIntro, vecAliciaIntro, tempColor);
                }


                if (oMyCurrentWnd != null)
                {
                    // In the first how-to-play phase the controller legend is drawn before the
                    // window, so the window lies on top of it.
                    if (lngMenuPhase == cstMenuPhase.cstHowToPlay01)
                    {
                        DrawPlayerGameControls();
                    }

                    oMyCurrentWnd.Draw(ref sprSpriteMgr, ref fntTitleFont, ref fntMenuFont, ref txtMenuBox,
                        ref txtTextBox, ref txtMenuCursor, ref txtButtonA, ref txtButtonB, msgBack, msgNext);

                }




            }
            catch
            {
            }

            // The batch is ended even when an exception was swallowed above, so Begin and End stay
            // paired.
            sprSpriteMgr.End();
            RestoreGraphicsSettings();

        }
        //===================================================================================
        void DrawGraphicIntro()
        {
            // Fades the title backdrop in from black as the curtain rises. Once the curtain is
            // fully up, an optional intro message is written over it.
            Color color = new Color(1f, 1f, 1f, 1f);
            float alpha = 1;

            if (lngCurtainIndex < cstCurtainCounter) // the Curtain has not fully risen
            {
                alpha = (lngCurtainIndex / (float)cstCurtainCounter);
            }

            sprSpriteMgr.Begin();
            try
            {
                if (0 < alpha)
                {
                    color = new Color(alpha, alpha, alpha, 1);
                    sprSpriteMgr.Draw(txtBattle4DmnCity1, recBattle4DmnCity1, null, color);
                    sprSpriteMgr.Draw(txtBattle4DmnCityRd, recBattle4DmnCity2, null, color);

                    // The message appears only once the curtain index reaches the counter.
                    // Multiplying before dividing keeps integer precision: with centre 640,360 the
                    // text is centred on X 960 and its top is at Y 504.
                    if (cstCurtainCounter <= lngCurtainIndex && msgGraphicIntro != null)
                    {
                        sprSpriteMgr.DrawString(fntTitleFont, msgGraphicIntro.strMessage, new Vector2(lngDisplayCenterX * 75 / 50 - msgGraphicIntro.lngWidth / 2, lngDisplayCenterY * 70 / 50), clrOutsideText);
                    }
                }

            }
            catch
            {
            }

            sprSpriteMgr.End();
            RestoreGraphicsSettings();
        }
        //===================================================================================
        void DrawPlayerMenuControls()
        {
            //====================
            int lngCtrlButtonX = lngDisplayCenterX + cstDisplayCtrlButtonsX;
            // Draws the menu button legend for A, B and the D-pad in the current sprite batch; it
            // calls no Begin or End itself. The source rectangles take the top-left 83×83 of the
            // button textures and 134×134 of the D-pad texture and scale them to the target sizes.
            int lngCtrlButtonY = lngDisplayCenterY + cstDisplayCtrlButtonsY;
            //==============
            try
            {
                //Controls
                sprSpriteMgr.Draw(txtButtonA, new Rectangle(lngCtrlButtonX, lngCtrlButtonY + 32, 32, 32),
                    new Rectangle(0, 0, 83, 83), Color.White);
                // Each label starts 12 pixels past the icon's right edge. A sits one 32-pixel row
                // below B and is offset 32 pixels to its left.
                sprSpriteMgr.DrawString(fntPlayerControlFont, "- " + strControlAccept, new Vector2((lngCtrlButtonX + 32 + 12),
                    (lngCtrlButtonY + 32)), clrPlayerControlText);

                sprSpriteMgr.Draw(txtButtonB, new Rectangle(lngCtrlButtonX + 32, lngCtrlButtonY, 32, 32),
                    new Rectangle(0, 0, 83, 83), Color.White);

                sprSpriteMgr.DrawString(fntPlayerControlFont, "- " + strControlBack,
                    new Vector2((lngCtrlButtonX + cstShowControlsBtnSizeTms2 + 12), lngCtrlButtonY), clrPlayerControlText);

                // The D-pad is placed 192 pixels left of the button column, with its label 76
                // pixels to its right.
                lngCtrlButtonX = lngDisplayCenterX + cstDisplayCtrlButtonsX - 192;

                sprSpriteMgr.Draw(txtDPad, new Rectangle(lngCtrlButtonX, lngCtrlButtonY,
                    cstShowControlsBtnSizeTms2, cstShowControlsBtnSizeTms2), new Rectangle(0, 0, 134, 134), Color.White);

                sprSpriteMgr.DrawString(fntPlayerControlFont, "- " + strControlSelect, new Vector2(
                    (lngCtrlButtonX + 76), (lngCtrlButtonY + 12)), clrPlayerControlText);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Draws the in-game controller diagram inside the caller's open sprite batch, as DrawMenus
        /// does. Every icon is positioned from the anchor lngDisplayCenter plus
        /// cstDisplayCtrlButtons. Shoulder buttons, sticks and the D-pad sit in a column about 400
        /// pixels left of the anchor or just right of it, and the face buttons form a diamond at
        /// the anchor. Each label is drawn twice, a shadow 2 pixels down and right in the
        /// background colour and then the text on top. The field strString holds the current label.
        /// </summary>
        void DrawPlayerGameControls()
        {
            //====================
            int lngCtrlButtonX = lngDisplayCenterX;
            int lngCtrlButtonY = lngDisplayCenterY;
            Vector2 vecStrPos = new Vector2(0, 0);
            Color StringColor = new Color(255, 255, 255, 255);
            Vector2 vecBackgroundOffSet = new Vector2(2, 2);
            //==============
            try
            {
                //===============================================================
                lngCtrlButtonX = lngDisplayCenterX + cstDisplayCtrlButtonsX - 400 + 32 - cstShowControlsBumperW;

                lngCtrlButtonY = lngDisplayCenterY + cstDisplayCtrlButtonsY - cstShowControlsBtnSizeTms2 - cstShowControlsBumperH - 16;
                sprSpriteMgr.Draw(txtLeftBumper, new Rectangle(lngCtrlButtonX, lngCtrlButtonY,
                    cstShowControlsBumperW, cstShowControlsBumperH), StringColor);

                vecStrPos.X = (lngCtrlButtonX + cstShowControlsBumperW + 6);
                vecStrPos.Y = (lngCtrlButtonY + 6);


                lngCtrlButtonX = lngDisplayCenterX + cstDisplayCtrlButtonsX - 400 + 32 - cstShowControlsTriggerW;

                lngCtrlButtonY = lngDisplayCenterY + cstDisplayCtrlButtonsY - cstShowControlsBtnSizeTms2 - 16;
                sprSpriteMgr.Draw(txtLeftTrigger, new Rectangle(lngCtrlButtonX, lngCtrlButtonY,
                    cstShowControlsTriggerW, cstShowControlsTriggerH), StringColor);



                vecStrPos.X = (lngCtrlButtonX + cstShowControlsTriggerW + 6);
                vecStrPos.Y = (lngCtrlButtonY + 6);

                // The back button sits right of the left column, with its label 6 pixels past the
                // icon.
                lngCtrlButtonX = lngDisplayCenterX + cstDisplayCtrlButtonsX - 400 + cstShowControlsBtnSizeTms2 + 32;
                lngCtrlButtonY = lngDisplayCenterY + cstDisplayCtrlButtonsY + 32 - 8;
                sprSpriteMgr.Draw(txtButtonBack, new Rectangle(lngCtrlButtonX, lngCtrlButtonY, cstShowControlsBackW, cstShowControlsBackH), StringColor);

                vecStrPos.X = (lngCtrlButtonX + cstShowControlsBackW + 6);
                vecStrPos.Y = (lngCtrlButtonY);
                strString = "- " + strControlShowControls;
                sprSpriteMgr.DrawString(fntPlayerControlFont, strString, vecStrPos + vecBackgroundOffSet, clrPlayerControlTextBkg);
                sprSpriteMgr.DrawString(fntPlayerControlFont, strString, vecStrPos, clrPlayerControlText);

                //==============
                lngCtrlButtonX = (lngDisplayCenterX + cstDisplayCtrlButtonsX - cstDisplayCtrlButtonsX - 6);

                // The two cstDisplayCtrlButtonsX terms cancel, so the start button lies 6 pixels
                // left of screen centre. Labels ending in " -" are placed to the left of their
                // icon, here 110 pixels.
                lngCtrlButtonY = (lngDisplayCenterY + cstDisplayCtrlButtonsY + 32 + 12);
                sprSpriteMgr.Draw(txtButtonStart, new Rectangle(lngCtrlButtonX, lngCtrlButtonY,
                    40, 21), StringColor);

                vecStrPos.X = (lngCtrlButtonX - 110);
                vecStrPos.Y = (lngCtrlButtonY);

                strString = strControlGameMenu + " -";
                sprSpriteMgr.DrawString(fntPlayerControlFont, strString, vecStrPos + vecBackgroundOffSet, clrPlayerControlTextBkg);
                sprSpriteMgr.DrawString(fntPlayerControlFont, strString, vecStrPos, clrPlayerControlText);
                //===============================================================
                lngCtrlButtonX = lngDisplayCenterX + cstDisplayCtrlButtonsX + 32;
                // The right bumper and trigger mirror the left ones, 32 pixels right of the
                // anchor, with labels 6 pixels past each icon.
                lngCtrlButtonY = lngDisplayCenterY + cstDisplayCtrlButtonsY - cstShowControlsBtnSizeTms2 - cstShowControlsBumperH - 16;
                sprSpriteMgr.Draw(txtRightBumper, new Rectangle(lngCtrlButtonX, lngCtrlButtonY,
                    cstShowControlsBumperW, cstShowControlsBumperH), StringColor);

                vecStrPos.X = (lngCtrlButtonX + cstShowControlsBumperW + 6);
                vecStrPos.Y = (lngCtrlButtonY + 6);

                strString = "- " + strControlDrawHolster;
                sprSpriteMgr.DrawString(fntPlayerControlFont, strString, vecStrPos + vecBackgroundOffSet, clrPlayerControlTextBkg);
                sprSpriteMgr.DrawString(fntPlayerControlFont, strString, vecStrPos, clrPlayerControlText);
                
                lngCtrlButtonX = lngDisplayCenterX + cstDisplayCtrlButtonsX + 32;
                lngCtrlButtonY = lngDisplayCenterY + cstDisplayCtrlButtonsY - cstShowControlsBtnSizeTms2 - 16;
                sprSpriteMgr.Draw(txtRightTrigger, new Rectangle(lngCtrlButtonX, lngCtrlButtonY,
                    cstShowControlsTriggerW, cstShowControlsTriggerH), StringColor);

                vecStrPos.X = (lngCtrlButtonX + cstShowControlsTriggerW + 6);
                vecStrPos.Y = (lngCtrlButtonY + 6);

                strString = "- " + strControlShoot;
                sprSpriteMgr.DrawString(fntPlayerControlFont, strString, vecStrPos + vecBackgroundOffSet, clrPlayerControlTextBkg);
                sprSpriteMgr.DrawString(fntPlayerControlFont, strString, vecStrPos, clrPlayerControlText);
                //===============================================================

                lngCtrlButtonX = lngDisplayCenterX + cstDisplayCtrlButtonsX - 400;
                // The left stick sits 400 pixels left of the anchor and 32 above it.
                lngCtrlButtonY = lngDisplayCenterY + cstDisplayCtrlButtonsY - 32;
                sprSpriteMgr.Draw(txtThumbStickL, new Rectangle(lngCtrlButtonX, lngCtrlButtonY,
                    48, 72), StringColor);


                vecStrPos.X = (lngCtrlButtonX + cstShowControlsBtnSizeTms2 - 10);
                vecStrPos.Y = (lngCtrlButtonY + 12);

                strString = "- " + strControlMove;
                sprSpriteMgr.DrawString(fntPlayerControlFont, strString, vecStrPos + vecBackgroundOffSet, clrPlayerControlTextBkg);
                sprSpriteMgr.DrawString(fntPlayerControlFont, strString, vecStrPos, clrPlayerControlText);

                // The right stick sits below and left of the anchor, with its label placed further
                // left.
                lngCtrlButtonX = lngDisplayCenterX + cstDisplayCtrlButtonsX - cstShowControlsBtnSizeTms2 - 6;
                lngCtrlButtonY = lngDisplayCenterY + cstDisplayCtrlButtonsY + 32 + 6;
                sprSpriteMgr.Draw(txtThumbStickR, new Rectangle(lngCtrlButtonX, lngCtrlButtonY,
                    48, 72), StringColor);

                vecStrPos.X = (lngCtrlButtonX - cstShowControlsBtnSizeTms2 + 10);
                vecStrPos.Y = (lngCtrlButtonY + 20 + 6);

                strString = strControlTurn + " -";
                sprSpriteMgr.DrawString(fntPlayerControlFont, strString, vecStrPos + vecBackgroundOffSet, clrPlayerControlTextBkg);
                sprSpriteMgr.DrawString(fntPlayerControlFont, strString, vecStrPos, clrPlayerControlText);


                // The D-pad goes below the left stick, with its label 70 pixels to its right.
                lngCtrlButtonX = lngDisplayCenterX + cstDisplayCtrlButtonsX - 400 + 32;

                lngCtrlButtonY = lngDisplayCenterY + cstDisplayCtrlButtonsY + 32 + 12;
                sprSpriteMgr.Draw(txtDPad, new Rectangle(lngCtrlButtonX, lngCtrlButtonY, 
                    cstShowControlsBtnSizeTms2, cstShowControlsBtnSizeTms2), StringColor);

                vecStrPos.X = (lngCtrlButtonX + 70);
                vecStrPos.Y = (lngCtrlButtonY + 20);

                strString = "- " + strControlSelectWpn;
                sprSpriteMgr.DrawString(fntPlayerControlFont, strString, vecStrPos + vecBackgroundOffSet, clrPlayerControlTextBkg);
                sprSpriteMgr.DrawString(fntPlayerControlFont, strString, vecStrPos, clrPlayerControlText);

                //================================================================
                lngCtrlButtonX = lngDisplayCenterX + cstDisplayCtrlButtonsX;

                // The four face buttons form a diamond around the anchor: Y above, X to the left,
                // A below and B to the right, each 32 pixels out. Only X has its label on the
                // left.
                lngCtrlButtonY = lngDisplayCenterY + cstDisplayCtrlButtonsY - 32;
                sprSpriteMgr.Draw(txtButtonY, new Rectangle(lngCtrlButtonX, lngCtrlButtonY,
                    32, 32), StringColor);
                vecStrPos.X = (lngCtrlButtonX + 32 + 6);
                vecStrPos.Y = (lngCtrlButtonY + 6);

                strString = "- " + strControl180Turn;
                sprSpriteMgr.DrawString(fntPlayerControlFont, strString, vecStrPos + vecBackgroundOffSet, clrPlayerControlTextBkg);
                sprSpriteMgr.DrawString(fntPlayerControlFont, strString, vecStrPos, clrPlayerControlText);

                //===============================================================
                lngCtrlButtonX = lngDisplayCenterX + cstDisplayCtrlButtonsX - 32;
                lngCtrlButtonY = lngDisplayCenterY + cstDisplayCtrlButtonsY;
                sprSpriteMgr.Draw(txtButtonX, new Rectangle(lngCtrlButtonX, lngCtrlButtonY,
                    32, 32), StringColor);
                vecStrPos.X = (lngCtrlButtonX - 74);
                vecStrPos.Y = (lngCtrlButtonY + 6);

                strString = strControlReload + " -";
                sprSpriteMgr.DrawString(fntPlayerControlFont, strString, vecStrPos + vecBackgroundOffSet, clrPlayerControlTextBkg);
                sprSpriteMgr.DrawString(fntPlayerControlFont, strString, vecStrPos, clrPlayerControlText);

                //===============================================================
                lngCtrlButtonX = lngDisplayCenterX + cstDisplayCtrlButtonsX;
                lngCtrlButtonY = lngDisplayCenterY + cstDisplayCtrlButtonsY + 32;
                sprSpriteMgr.Draw(txtButtonA, new Rectangle(lngCtrlButtonX, lngCtrlButtonY,
                    32, 32), StringColor);
                vecStrPos.X = (lngCtrlButtonX + 32 + 6);
                vecStrPos.Y = (lngCtrlButtonY + 6);

                strString = "- " + strControlAction;
                sprSpriteMgr.DrawString(fntPlayerControlFont, strString, vecStrPos + vecBackgroundOffSet, clrPlayerControlTextBkg);
                sprSpriteMgr.DrawString(fntPlayerControlFont, strString, vecStrPos, clrPlayerControlText);

                //===============================================================
                lngCtrlButtonX = lngDisplayCenterX + cstDisplayCtrlButtonsX + 32;
                lngCtrlButtonY = lngDisplayCenterY + cstDisplayCtrlButtonsY;
                sprSpriteMgr.Draw(txtButtonB, new Rectangle(lngCtrlButtonX, lngCtrlButtonY,
                    32, 32), StringColor);
                vecStrPos.X = (lngCtrlButtonX + 32 + 6);
                vecStrPos.Y = (lngCtrlButtonY + 6);

                strString = "- " + strControlCancel;
                sprSpriteMgr.DrawString(fntPlayerControlFont, strString, vecStrPos + vecBackgroundOffSet, clrPlayerControlTextBkg);
                sprSpriteMgr.DrawString(fntPlayerControlFont, strString, vecStrPos, clrPlayerControlText);
            }


            catch
            {
            }
        }


        /// <summary>
        /// Fades the credits background in from black with the curtain index, like the title
        /// screens, then lets oMyCredits draw over it when it exists.
        /// </summary>
        void DrawCredits()
        {
            float dblAlphaLevel = 1;

            sprSpriteMgr.Begin();


            if (lngCurtainIndex < cstCurtainCounter) // the Curtain has not fully risen
            {
                dblAlphaLevel = (lngCurtainIndex / (float)cstCurtainCounter);
            }

            if (0 < dblAlphaLevel)
            {
                sprSpriteMgr.Draw(txtCreditsBG, recCreditsBG, null, new Color(dblAlphaLevel, dblAlphaLevel, dblAlphaLevel, 1));
            }

            if (oMyCredits != null)
            {
                oMyCredits.Draw(ref sprSpriteMgr);
            }
            sprSpriteMgr.End();
            RestoreGraphicsSettings();
        }

        //===================================================================================
        void SaveGraphicsMode ()
        {
            // Records the device's current blend, depth-stencil, rasterizer and slot-0 sampler
            // states so RestoreGraphicsSettings can put them back after sprite batches. Only
            // sampler slot 0 is captured.
            gstBlendState = GraphicsDevice.BlendState;
            gstDepthStencilState = GraphicsDevice.DepthStencilState;
            gstRasterizerState = GraphicsDevice.RasterizerState;
            gstSamplerState = GraphicsDevice.SamplerStates[0];
        }
        //===================================================================================
        void RestoreGraphicsSettings ()
        {
            //Clear 3d settings
            if (! (GraphicsDevice.BlendState == gstBlendState)) GraphicsDevice.BlendState = gstBlendState;
            // The states saved by SaveGraphicsMode must be in place before this runs. Each state
            // object is compared by reference and assigned only when a different object is set, so
            // device state is not reassigned when nothing changed.
            if (!(GraphicsDevice.DepthStencilState == gstDepthStencilState)) GraphicsDevice.DepthStencilState = gstDepthStencilState;
            if (!(GraphicsDevice.RasterizerState == gstRasterizerState)) GraphicsDevice.RasterizerState = gstRasterizerState;
            if (!(GraphicsDevice.SamplerStates[0] == gstSamplerState)) GraphicsDevice.SamplerStates[0] = gstSamplerState;
        }

        //===================================================================================
    } //class
} //Namespace
