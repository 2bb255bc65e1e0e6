/*
 * Keeps the pick-up items placed in the level: lstPickItems holds the active ones and
 * lstCachedItems holds removed ones for reuse. AddPickItem reuses a cached item of the same type
 * or builds a new puppet for it, then places it at the source record's position; FlushItem moves
 * an item back into the cache. Each frame, UpdatePickItems refreshes visibility and the viewer
 * distance of one item in rotation, StaticUpdateScreenCtrl spins all items through a shared
 * rotation index, and DrawModel draws the visible ones. Exceptions in these methods are caught and
 * only their message is kept.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Collections.Generic;

namespace AgainstTheDead
{
    class clsPickItemList
    {
        /// <summary>
        /// Shared spin index, advanced by 8 per StaticUpdateScreenCtrl call and written into every
        /// item's puppet, so all items turn in step.
        /// </summary>
        int lngHorzRotationIndex = 0;

        public List<clsPickItem> lstPickItems = new List<clsPickItem>();
        public List<clsPickItem> lstCachedItems = new List<clsPickItem>();
        /// <summary>
        /// Index of the one item whose squared viewer distance is recomputed in the current
        /// UpdatePickItems call; with 3 items it runs 1, 2, 0, 1, ...
        /// </summary>
        int lngCalcDistSqIndex = 0;

        /// <summary>
        /// Message of the most recently caught exception, overwritten by each later one.
        /// </summary>
        string strErrors = "";




        /// <summary>
        /// Adds an active item for the given placement record; a null record or a type without a
        /// case adds nothing. Height and lngEffect01 are set only when an item is newly built, so a
        /// reused item keeps the values from its first build.
        /// </summary>
        public void AddPickItem(clsNPCDistItem chrPickItem, ref clsDirectionMgr dirMgrHelper, ref clsAnimLibrary libAnimations, ContentManager oMyContentMgr, GraphicsDevice grpGraphics)
        {
            bool blnResult = false;
            clsPuppet pptPickItem = null;
            clsPickItem oPickItem = null;
            int i = 0;

            if (chrPickItem != null)
            {
                //try if it is in the cached items
                for (i = lstCachedItems.Count-1; 0 <= i; i--)
                {
                    // The cache is walked backwards so RemoveAt does not shift entries still to be
                    // visited; entries whose puppet is null are dropped along the way.
                    oPickItem = lstCachedItems[i];
                    if (oPickItem.pptPickItem == null)
                    {
                        lstCachedItems.RemoveAt(i);
                        oPickItem = null;
                    }
                    else if (oPickItem.lngPickItemType == chrPickItem.lngNPCharType)
                    {
                        // The first match found from the end is taken out of the cache and reused
                        // as is.
                        lstCachedItems.RemoveAt(i);
                        break;
                    }
                    else oPickItem = null;
                }

                // oPickItem is still null here when no cached item matched, because every
                // non-matching entry resets it.
                if (oPickItem == null)
                {
                    switch (chrPickItem.lngNPCharType)
                    {
                        case clsLevelScriptMgr.cstNPCharType.cstGateKey:
                            pptPickItem = new clsPuppet();
                            blnResult = pptPickItem.LoadModel("GateKey01", 2.0f, clsAgainstTheDeadGame.cstPuppetShaderType.cstPuppetNoTxt, ref dirMgrHelper, ref libAnimations, oMyContentMgr, grpGraphics);
                            pptPickItem.SetNextAnimation("Setup", 1);
                            // dblPuppetHeight later becomes the item's Y position, so the key sits
                            // at 0 while the other types sit at 130.
                            pptPickItem.dblPuppetHeight = 0;
                            oPickItem = new clsPickItem(pptPickItem);
                            oPickItem.lngPickItemType = chrPickItem.lngNPCharType;
                            // lngEffect01 holds a per-type amount: game constants for the two
                            // ammunition cases, and the fixed numbers 1, 10 and 3 for the key,
                            // health pack and shotgun.
                            oPickItem.lngEffect01 = 1;
                            break;
                        case clsLevelScriptMgr.cstNPCharType.cstBulletCase09mm:
                            pptPickItem = new clsPuppet();
                            blnResult = pptPickItem.LoadModel("BulletCase09mm", 2.0f, clsAgainstTheDeadGame.cstPuppetShaderType.cstPuppetNoTxt, ref dirMgrHelper, ref libAnimations, oMyContentMgr, grpGraphics);
                            pptPickItem.dblPuppetHeight = 130;
                            oPickItem = new clsPickItem(pptPickItem);
                            oPickItem.lngPickItemType = chrPickItem.lngNPCharType;
                            oPickItem.lngEffect01 = clsAgainstTheDeadGame.cstCase09mmBullets;
                            break;
                        case clsLevelScriptMgr.cstNPCharType.cstBulletCase12ga:
                            pptPickItem = new clsPuppet();
                            blnResult = pptPickItem.LoadModel("BulletCase12ga", 2.0f, clsAgainstTheDeadGame.cstPuppetShaderType.cstPuppetNoTxt, ref dirMgrHelper, ref libAnimations, oMyContentMgr, grpGraphics);
                            pptPickItem.dblPuppetHeight = 130;
                            oPickItem = new clsPickItem(pptPickItem);
                            oPickItem.lngPickItemType = chrPickItem.lngNPCharType;
                            oPickItem.lngEffect01 = clsAgainstTheDeadGame.cstCase12gaShells;
                            break;
                        case clsLevelScriptMgr.cstNPCharType.cstHealthPack01:
                            pptPickItem = new clsPuppet();
                            blnResult = pptPickItem.LoadModel("HealthPack01",1.6f, clsAgainstTheDeadGame.cstPuppetShaderType.cstPuppetNoTxt, ref dirMgrHelper, ref libAnimations, oMyContentMgr, grpGraphics);
                            pptPickItem.dblPuppetHeight = 130;
                            oPickItem = new clsPickItem(pptPickItem);
                            oPickItem.lngPickItemType = chrPickItem.lngNPCharType;
                            oPickItem.lngEffect01 = 10;
                            break;
                        case clsLevelScriptMgr.cstNPCharType.cstRemingtonShotgun:
                            pptPickItem = new clsPuppet();
                            blnResult = pptPickItem.LoadModel("RemingtonShotgun",0.05f, clsAgainstTheDeadGame.cstPuppetShaderType.cstPuppetNoTxt, ref dirMgrHelper, ref libAnimations, oMyContentMgr, grpGraphics);
                            pptPickItem.SetNextAnimation("WeaponBeltSetup", 1);
                            pptPickItem.dblPuppetHeight = 130;
                            oPickItem = new clsPickItem(pptPickItem);
                            oPickItem.lngPickItemType = chrPickItem.lngNPCharType;
                            oPickItem.lngEffect01 = 3;
                            break;
                    }
                }


                if (oPickItem != null)
                {
                    // Y is replaced by the stored height, so a record at (40, 5, 80) puts a health
                    // pack at (40, 130, 80).
                    oPickItem.pptPickItem.vecPosition = Vector3.Zero + chrPickItem.vecPosition;
                    oPickItem.pptPickItem.vecPosition.Y = oPickItem.pptPickItem.dblPuppetHeight;
                    // The labyrinth cell is copied so the visibility check in UpdatePickItems uses
                    // the item's own cell; the spin index starts from the record.
                    oPickItem.pptPickItem.lngLabPositionX = chrPickItem.lngLabPositionX;
                    oPickItem.pptPickItem.lngLabPositionY = chrPickItem.lngLabPositionY;
                    oPickItem.pptPickItem.lngLabPositionZ = chrPickItem.lngLabPositionZ;
                    oPickItem.pptPickItem.lngHorzRotationIndex = chrPickItem.lngStartHorzRotationIndex;
                    lstPickItems.Add(oPickItem);
                }
            }
        }

        /// <summary>
        /// Maps a menu position, counted only over items with blnPurchaseAvailable, to an index in
        /// lstPickItems. With availability [false, true, false, true] and lngMenuIndex 1, index 0
        /// is skipped, index 1 counts as menu 0, index 2 is skipped, and the method returns 3. With
        /// too few available items it returns lstPickItems.Count, which is not a valid index, so
        /// callers must range-check the result.
        /// </summary>
        public int PurchaseModelIndex(int lngMenuIndex)
        {
            int i = 0;
            int Index = 0;
            bool blnFlag = false;
            while (i < lstPickItems.Count && !blnFlag)
            {
                if (lstPickItems[i].blnPurchaseAvailable)
                {
                    if (Index == lngMenuIndex) blnFlag = true;
                    else
                    {
                        i++;
                        Index++;
                    }
                }
                else i++;
            }
            return i;
        }

        /// <summary>
        /// Returns the first item in list order whose squared horizontal distance (X and Z only,
        /// height ignored) is below cstPickLengthLengthSq, or -1 when none is that close or the
        /// list is empty. Comparing squares avoids a square root.
        /// </summary>
        public int TryPick(Vector3 vecPickPossition)
        {
            int Index = -1;
            int i = 0;
            float dblDistSq = 0;
            Vector3 vecDist = Vector3.Zero;


            for (i = 0; i < lstPickItems.Count; i++)
            {
                vecDist = (lstPickItems[i].pptPickItem.vecPosition - vecPickPossition);
                dblDistSq = vecDist.X * vecDist.X + vecDist.Z * vecDist.Z;
                if (dblDistSq < clsAgainstTheDeadGame.cstPickLengthLengthSq)
                {
                    Index = i;
                    break;
                }
            }
            return Index;        
        }

        /// <summary>
        /// Moves the item at lngIndex from the active list into the cache for AddPickItem to reuse;
        /// an out-of-range index does nothing. Later items shift down by one, so an index obtained
        /// before this call is stale afterwards.
        /// </summary>
        public void FlushItem(int lngIndex)
        {
            clsPickItem oPickItem = null;

            try
            {
                if (0 <= lngIndex && lngIndex < lstPickItems.Count)
                {
                    oPickItem = lstPickItems[lngIndex];
                    lstPickItems.RemoveAt(lngIndex);
                    lstCachedItems.Add(oPickItem); 
                }
            }
            catch (Exception exc)
            {
                strErrors = exc.Message;
            }

        }

        /// <summary>
        /// Returns true even when an exception is caught; an exception ends the loop and leaves the
        /// remaining items without an update for that call.
        /// </summary>
        public bool UpdatePickItems(ref clsAnimLibrary libAnimations, ref clsViewer vwrViewer, ref clsDirectionMgr dirMgrHelper, ref clsLabyrinth lbrWorldMap)
        {
            bool blnResult = true;
            int lngWallType = 0;
            clsPuppet ppt = null;
            int i = 0;
            clsPickItem picklstItem;
            Vector3 vecDistance = Vector3.Zero;

            try
            {
                // Advance the rotating index and wrap it to 0 at Count, so each item's
                // dblDistanceSq is refreshed once every Count calls; with an empty list the loop
                // never runs.
                lngCalcDistSqIndex++;
                if (lstPickItems.Count <= lngCalcDistSqIndex) lngCalcDistSqIndex = 0;

                for (i = 0; i < lstPickItems.Count; i++)
                {
                    picklstItem = lstPickItems[i];
                    ppt = picklstItem.pptPickItem;

                    // Visibility is refreshed on every call and later gates DrawModel; the wall
                    // type output is discarded.
                    ppt.blnIsVisibleToPlayer = lbrWorldMap.IsVisibleToPlayer(ppt.lngLabPositionX, ppt.lngLabPositionY, ppt.lngLabPositionZ, out lngWallType);
                    picklstItem.Update(ref libAnimations, ref vwrViewer, ref dirMgrHelper, false);

                    if (i == lngCalcDistSqIndex)
                    {
                        // Only X and Z count, matching the distance rule in TryPick.
                        vecDistance = ppt.vecPosition - vwrViewer.vecViewerPosition;
                        picklstItem.dblDistanceSq = (vecDistance.X * vecDistance.X + vecDistance.Z * vecDistance.Z);
                    }
                }
            }
            catch (Exception exc)
            {
                strErrors = exc.Message;
            }
            return blnResult;
        }

        public void StaticUpdateScreenCtrl(ref clsAnimLibrary libAnimations, ref clsDirectionMgr dirMgrHelper)
        {
            clsPickItem oPickItem = null;
            Matrix mtxHorzRotation = Matrix.Identity;
            int i = 0;

            try
            {
                //Compute the HorzRotation (we will use HorzRotation Transformations related technics)
                lngHorzRotationIndex += 8;
                // The index is passed by ref, so GetDirectionItem can change it, and the value
                // after the call is the one every item receives.
                mtxHorzRotation = dirMgrHelper.GetDirectionItem(ref(lngHorzRotationIndex)).mtxHorzRotation;

                for (i = 0; i < lstPickItems.Count; i++)
                {
                    oPickItem = lstPickItems[i];
                    oPickItem.pptPickItem.lngHorzRotationIndex = lngHorzRotationIndex;


                    // Shotguns not taken from the armory are scaled to 0.45 before the spin and
                    // moved 8 units down after it; every other item uses the plain spin matrix.
                    if (!oPickItem.blnComesFromArmory)
                    {
                        if (oPickItem.lngPickItemType == clsLevelScriptMgr.cstNPCharType.cstRemingtonShotgun ||
                                              oPickItem.lngPickItemType == clsLevelScriptMgr.cstNPCharType.cstMossbergShotgun)
                        {
                            oPickItem.pptPickItem.mtxMainHorzRotation = Matrix.CreateScale(0.45f) * mtxHorzRotation * Matrix.CreateTranslation(new Vector3(0, -8, 0));
                        }
                        else oPickItem.pptPickItem.mtxMainHorzRotation = mtxHorzRotation;
                    }
                    else oPickItem.pptPickItem.mtxMainHorzRotation = mtxHorzRotation;


                    oPickItem.pptPickItem.StaticUpdateScreenCtrl(ref libAnimations, Matrix.Identity);
                }
            }
            catch (Exception exc)
            {
                strErrors = exc.Message;
            }
        }

        /// <summary>
        /// Draws only items flagged visible by the last UpdatePickItems, so that call must run
        /// first for visibility to match the current viewer position.
        /// </summary>
        public void DrawModel(Matrix mtxView, Matrix mtxProjection, Matrix mtxWorldRotationForNormals)
        {
            int i = 0;

            try
            {

                for (i = 0; i < lstPickItems.Count; i++)
                {
                    if (lstPickItems[i].pptPickItem.blnIsVisibleToPlayer)
                    {
                        lstPickItems[i].DrawModel(mtxView, mtxProjection, mtxWorldRotationForNormals);
                    }
                }
            }
            catch (Exception exc)
            {
                strErrors = exc.Message;
            }
        }
    }
}
