/*
 * Wraps a puppet as a pickable, priced item. Update advances the puppet's animation and spins it
 * on every call; DrawModel passes straight through to the puppet. MapPosition turns the puppet's
 * world position into a small rectangle relative to the viewer for a map display.
 * PreSetDisplayShell places the item for display with a name, price and optional scale, and
 * SetAsAquiredItem and RestoreAquired form a pair that saves the position once, moves the item,
 * and later puts it back.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using AgainstTheDead;

namespace AgainstTheDead
{
    class clsPickItem
    {
        public clsPuppet pptPickItem = null;
        public clsLevelScriptMgr.cstNPCharType lngPickItemType = clsLevelScriptMgr.cstNPCharType.cstNone;
        public clsMessage msgName = null;
        public int lngPrice = 0;

        public int lngEffect01 = 0;
        /// <summary>
        /// Set to 500 when the item is first marked as acquired; nothing here counts it down.
        /// </summary>
        public int lngShowAcquired = 0;
        public Vector3 vecAcquiredOrigPos = Vector3.Zero;
        public int lngAcquiredHorzRotationIndex = 0;
        /// <summary>
        /// Stops a repeated SetAsAquiredItem from overwriting the saved position; only
        /// RestoreAquired clears it.
        /// </summary>
        private bool blnHasAcquiredCache = false;

        public float dblDistanceSq = 0;
        public bool blnPurchaseAvailable = true;
        public bool blnComesFromArmory = false;

        private string strErrors = "";

        // --------------------------------------

        public clsPickItem(clsPuppet pptPuppet)
        {
            pptPickItem = pptPuppet;
            msgName = new clsMessage(0, "");
        }

        /// <summary>
        /// Returns what the puppet's StaticUpdate reported, or false if there is no puppet or
        /// StaticUpdate throws; exception messages are kept in strErrors rather than passed on.
        /// </summary>
        public bool Update(ref clsAnimLibrary libAnimations, ref clsViewer vwrViewer, ref clsDirectionMgr dirMgrHelper, bool blnUpdateAnimationsOnly)
        {
            bool blnUpdated = false;
            try
            {
                if (pptPickItem != null)
                {
                    blnUpdated = pptPickItem.StaticUpdate(ref libAnimations, ref vwrViewer, blnUpdateAnimationsOnly);
                    // The spin advances by 12 rotation index steps per call, even when only
                    // animations are updated, and the matrix is then rebuilt from the new index.
                    pptPickItem.lngHorzRotationIndex += 12;
                    pptPickItem.UpdateMtxHorzRotation(ref dirMgrHelper);
                }
            }
            catch (Exception e)
            {
                strErrors = e.Message;
            }

            return blnUpdated;
        }

        public void DrawModel(Matrix mtxView, Matrix mtxProjection, Matrix mtxWorldRotationForNormals)
        {
            if (pptPickItem != null)
            {
                pptPickItem.DrawModel(mtxView, mtxProjection, mtxWorldRotationForNormals);
            }
        }

        /// <summary>
        /// Starts as a 4x4 rectangle at lngLeft/lngTop and shifts it by the puppet's X (M41) and Z
        /// (M43) translation minus the viewer offset, scaled by cstCellDispMapPct and truncated
        /// toward zero; with a difference of 10 and scale p the X moves by (int)(10 * p). On any
        /// failure the unshifted rectangle is returned.
        /// </summary>
        public Rectangle MapPosition(int lngLeft, int lngTop, Vector2 vecViewerOffset)
        {
            Rectangle recMapPos = new Rectangle(lngLeft, lngTop, 4, 4); ;
            try
            {
                if (pptPickItem != null)
                {
                    recMapPos.X += (int)((pptPickItem.mtxMyWorld.M41 - vecViewerOffset.X) * clsAgainstTheDeadGame.cstCellDispMapPct);
                    recMapPos.Y += (int)((pptPickItem.mtxMyWorld.M43 - vecViewerOffset.Y) * clsAgainstTheDeadGame.cstCellDispMapPct);
                }
            }
            catch
            {
            }

            return recMapPos;
        }

        /// <summary>
        /// These overloads, unlike Update, do not check for a null puppet. This one also fixes the
        /// scale and zeroes the puppet height.
        /// </summary>
        public void PreSetDisplayShell(clsMessage oName, int lngShellPosY, float dblScale, int lngPrice)
        {
            msgName = oName;
            pptPickItem.dblPuppetScale = dblScale;
            pptPickItem.mtxScale = Matrix.CreateScale(dblScale);
            pptPickItem.dblPuppetHeight = 0;
            pptPickItem.vecPosition.Y = lngShellPosY;
            this.lngPrice = lngPrice;
        }

        public void PreSetDisplayShell(clsMessage oName, int lngShellPosY, int lngPrice)
        {
            msgName = oName;
            pptPickItem.vecPosition.Y = lngShellPosY;
            this.lngPrice = lngPrice;
        }

        public void PreSetDisplayShell(int lngShellPosY)
        {
            pptPickItem.vecPosition.Y = lngShellPosY;
        }

        /// <summary>
        /// The first call saves the current position and rotation index, moves the item to
        /// lngPositionY and starts the acquired counter; later calls do nothing until
        /// RestoreAquired runs, and exceptions are swallowed.
        /// </summary>
        public void SetAsAquiredItem(int lngPositionY)
        {
            try
            {
                if (blnHasAcquiredCache == false)
                {
                    vecAcquiredOrigPos = Vector3.Zero + pptPickItem.vecPosition;
                    pptPickItem.vecPosition.Y = lngPositionY;
                    lngShowAcquired = 500;
                    blnHasAcquiredCache = true;
                    lngAcquiredHorzRotationIndex = pptPickItem.lngHorzRotationIndex;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Restores only the position; the saved rotation index and lngShowAcquired are left
        /// unchanged.
        /// </summary>
        public void RestoreAquired()
        {
            pptPickItem.vecPosition = Vector3.Zero + vecAcquiredOrigPos;
            blnHasAcquiredCache = false;
        }
    }
}
