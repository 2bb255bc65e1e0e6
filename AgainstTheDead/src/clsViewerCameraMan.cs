/*
 * Places and turns a viewer camera so that each frame it follows one item, or the midpoint of two
 * items. Update first derives a target position and a target turn index from the item positions.
 * It then applies the follow mode: hard snaps the turn, soft eases it, and lock steps it and falls
 * back to hard once close or when the step overshoots. After that, an extra turn offset, zoom,
 * height and sideways shift each move toward their targets by a velocity that changes by 1 per
 * call, and the results are written to the caller's position and rotation. Callers set the item
 * positions, direction index and targets before each Update; StoreZoomTarget and RestoreZoomTarget
 * save and bring back one zoom target.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Design;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;


namespace AgainstTheDead
{
    /// <summary>
    /// Camera rig that follows one or two positions each frame and eases its turn index, zoom,
    /// height and sideways shift toward their targets, one step of acceleration per call.
    /// </summary>
    internal class clsViewerCameraMan
    {
        /// <summary>
        /// Chooses whether Update follows vecFirstItemPos alone or the midpoint of both item
        /// positions.
        /// </summary>
        public enum cstFollowItems
        {
            cstFollowSingeItem = 0,
            cstFollowTwoItems = 1
        }

        /// <summary>
        /// Sets how the turn index reaches its target; in every mode the position is copied
        /// straight from the target.
        /// </summary>
        public enum cstFollowMode
        {
            cstHardFollow = 0,
            cstSoftFollow = 1,
            cstLockFollow = 2
        }

        /// <summary>
        /// Sets the side of the item pair the camera looks from in two-item mode; soft follow can
        /// swap it on its own.
        /// </summary>
        public enum cstOrientation
        {
            cstLeft = 0,
            cstRight = 1
        }

        public cstFollowMode lngFollowMode = cstFollowMode.cstHardFollow;
        public cstFollowItems lngFollowItems = cstFollowItems.cstFollowSingeItem;
        public cstOrientation lngOrientation = cstOrientation.cstLeft;
        public Vector3 vecPosition = new Vector3(0, 0, 0);
        public Vector3 vecTargetPosition = new Vector3(0, 0, 0);
        public Vector3 vecDirection = new Vector3(0, 0, 0);
        /// <summary>
        /// Current and target turn indexes into the direction table of clsDirectionMgr, where one
        /// full turn is lngFullRound steps.
        /// </summary>
        public int lngHorzRotationIndex = 0;
        public int lngHorzRotationTargetIndex = 0;
        /// <summary>
        /// Index actually used for the last rotation, including any lngHorzDirDelta offset.
        /// </summary>
        public int lngHorzRotIndexForEcho = 0;
        public Vector3 vecFirstItemPos = Vector3.Zero;
        public Vector3 vecSecondItemPos = Vector3.Zero;
        public int lngFirstItemDirIndex = 0;
        /// <summary>
        /// Extra turn added on top of the follow angle, eased toward lngHorzDirDeltaTarget at up to
        /// lngHorzDirDeltaSpeed per frame; each private field ending in Delta holds the current
        /// per-frame velocity of its value.
        /// </summary>
        public int lngHorzDirDelta = 0;
        public int lngHorzDirDeltaTarget = 0;
        private int lngHorzDirDeltaDelta = 0;
        public int lngHorzDirDeltaSpeed = 10;
        /// <summary>
        /// Translation of minus lngRightSide along X and lngZoom along Z, multiplied after the
        /// rotation only while lngZoom is non-zero.
        /// </summary>
        public Matrix mtxZoom = Matrix.Identity;
        public int lngZoom = 0;
        public int lngZoomTarget = 0;
        private int lngZoomDelta = 0;
        public int lngZoomSpeed = 6;
        /// <summary>
        /// Zoom target saved by StoreZoomTarget; the flag stops a second store from overwriting it.
        /// </summary>
        public int lngZoomTargetStored = 0;
        public bool blnZoomTargetStored = false;
        /// <summary>
        /// Added to the Y of the followed position; Update reads it before easing it, so each frame
        /// uses the value eased in the previous call.
        /// </summary>
        public int lngHeight = 0;
        public int lngHeightTarget = 0;
        private int lngHeightDelta = 0;
        public int lngHeightSpeed = 6;
        public int lngRightSide = 0;
        public int lngRightSideTarget = 0;
        private int lngRightSideDelta = 0;
        public int lngRightSideSpeed = 6;
        /// <summary>
        /// Step taken by lock follow in the previous frame, or 0 when there is none; its sign is
        /// compared with the next step to detect an overshoot.
        /// </summary>
        private int lngPreviousDiffDelta = 0;

        /// <summary>
        /// Writes the eased position and rotation into the two ref arguments; always returns true.
        /// Call once per frame, after setting the item positions and targets.
        /// </summary>
        public bool Update(ref clsDirectionMgr dirMgrHelper, ref Vector3 vecViewerPosition, ref Matrix mtxViewerRotation)
        {
            clsDirectionItem ItemOne = new clsDirectionItem(0);
            Vector3 DiffItems = Vector3.Zero;
            Vector3 vecHeight = new Vector3(0, lngHeight, 0);
            int lngDirItem = 0;
            int lngDelta = 0;
            int lngDiffDelta = 0;
            int lngLocalDirIndex = 0;

            switch (lngFollowItems)
            {
                case cstFollowItems.cstFollowSingeItem:
                    vecTargetPosition = vecHeight + vecFirstItemPos;
                    // Single-item mode faces the camera along the item's own direction, mirrored
                    // as lngFullRound minus its index.
                    lngHorzRotationTargetIndex = dirMgrHelper.lngFullRound - (lngFirstItemDirIndex);
                    break;
                case cstFollowItems.cstFollowTwoItems:
                    // Two-item mode centres on the midpoint and looks across the line between the
                    // items, so both stay in view.
                    vecTargetPosition = (vecFirstItemPos + vecSecondItemPos) / 2;
                    vecTargetPosition = vecHeight + vecTargetPosition;
                    DiffItems = vecSecondItemPos - vecFirstItemPos;
                    // Only the Z and X differences feed the angle, so a difference in height
                    // between the items does not change the turn.
                    dirMgrHelper.GetItemByTangent(DiffItems.Z, DiffItems.X, out lngDirItem);
                    switch (lngOrientation)
                    {
                        case cstOrientation.cstLeft:
                            break;
                        case cstOrientation.cstRight:
                            // Right orientation views the pair from the opposite side, half a
                            // round further on.
                            lngDirItem += dirMgrHelper.lngHalfRound;
                            break;
                    }
                    // Keeps the target index at or below lngHalfRound; e.g. with a full round of
                    // 360, 300 becomes -60.
                    while (dirMgrHelper.lngHalfRound < lngDirItem)
                        lngDirItem -= dirMgrHelper.lngFullRound;
                    lngHorzRotationTargetIndex = lngDirItem;
                    break;
            }
            switch (lngFollowMode)
            {
                case cstFollowMode.cstHardFollow:
                    // Position and turn both reach their targets in a single frame.
                    vecPosition.X = vecTargetPosition.X;
                    vecPosition.Y = vecTargetPosition.Y;
                    vecPosition.Z = vecTargetPosition.Z;
                    lngHorzRotationIndex = lngHorzRotationTargetIndex;
                    break;
                case cstFollowMode.cstSoftFollow:
                    // Only the turn eases in soft mode; the position still snaps.
                    vecPosition.X = vecTargetPosition.X;
                    vecPosition.Y = vecTargetPosition.Y;
                    vecPosition.Z = vecTargetPosition.Z;
                    // Shortest signed turn: with a full round of 360, a raw delta of 350 becomes
                    // -10.
                    lngDelta = lngHorzRotationTargetIndex - lngHorzRotationIndex;
                    if (dirMgrHelper.lngHalfRound < lngDelta)
                        lngDelta -= dirMgrHelper.lngFullRound;
                    else if (lngDelta < -dirMgrHelper.lngHalfRound)
                        lngDelta += dirMgrHelper.lngFullRound;
                    switch (lngOrientation)
                    {
                        case cstOrientation.cstLeft:
                        case cstOrientation.cstRight:
                            // Within a quarter round, or when following a single item, the camera
                            // eases toward the target; otherwise it only swaps sides, so the next
                            // frame measures against the mirrored target instead of swinging round
                            // behind the pair.
                            if (lngFollowItems == cstFollowItems.cstFollowSingeItem || (-dirMgrHelper.lngQuarterRound <= lngDelta && lngDelta <= dirMgrHelper.lngQuarterRound))
                            {
                                // Each frame moves about a fifth of the remaining turn, at least
                                // one step and no more than cstMaxRotDiffDelta, so the turn slows
                                // as it closes in.
                                lngHorzRotationIndex += GetDiffDelta(lngDelta, 1);
                            }
                            else
                            {
                                // The turn index is left unchanged on the frame the side swaps.
                                switch (lngOrientation)
                                {
                                    case cstOrientation.cstLeft:
                                        lngOrientation = cstOrientation.cstRight;
                                        break;
                                    case cstOrientation.cstRight:
                                        lngOrientation = cstOrientation.cstLeft;
                                        break;
                                }
                            }
                            break;
                        default:
                            lngHorzRotationIndex += GetDiffDelta(lngDelta, 1);
                            break;
                    }
                    break;
                case cstFollowMode.cstLockFollow:
                    vecPosition.X = vecTargetPosition.X;
                    vecPosition.Y = vecTargetPosition.Y;
                    vecPosition.Z = vecTargetPosition.Z;
                    // Uses the same shortest-turn wrap as soft follow, done before the size tests.
                    lngDelta = lngHorzRotationTargetIndex - lngHorzRotationIndex;
                    if (dirMgrHelper.lngHalfRound < lngDelta)
                        lngDelta -= dirMgrHelper.lngFullRound;
                    else if (lngDelta < -dirMgrHelper.lngHalfRound)
                        lngDelta += dirMgrHelper.lngFullRound;
                    // Magnitude of the remaining turn, used only for the thresholds; the sign
                    // stays in lngDelta.
                    lngDiffDelta = lngDelta;
                    if (lngDiffDelta < 0)
                        lngDiffDelta = -lngDiffDelta;
                    // Lock mode snaps and falls back to hard follow once within 4 steps.
                    if (lngDiffDelta <= clsAgainstTheDeadGame.cstLockTrap)
                    {
                        lngHorzRotationIndex = lngHorzRotationTargetIndex;
                        lngFollowMode = cstFollowMode.cstHardFollow;
                        // Clearing the previous step means a later lock session starts with no old
                        // sign to compare against.
                        lngPreviousDiffDelta = 0;
                    }
                    else
                    {
                        // lngDiffDelta > 4
                        if (lngDiffDelta < clsAgainstTheDeadGame.cstLockPLL)
                        {
                            // Under 20 steps a fixed 4-step move is used; its sign is the opposite
                            // of lngDelta's.
                            if (lngDelta < 0)
                                lngDiffDelta = 4;
                            else
                                lngDiffDelta = -4;
                        }
                        else
                        {
                            // Larger gaps use the proportional step from GetDiffDelta, which keeps
                            // the sign of lngDelta.
                            lngDiffDelta = GetDiffDelta(lngDelta, 2);
                        }
                        // A change of step sign against the previous frame means the turn has
                        // overshot, so it snaps to the target rather than oscillating.
                        if (lngPreviousDiffDelta != 0 && SignM(lngPreviousDiffDelta) != SignM(lngDiffDelta))
                        {
                            lngHorzRotationIndex = lngHorzRotationTargetIndex;
                            lngFollowMode = cstFollowMode.cstHardFollow;
                            lngPreviousDiffDelta = 0;
                        }
                        else
                        {
                            // The step is stored so the next frame can compare signs.
                            lngHorzRotationIndex += lngDiffDelta;
                            lngPreviousDiffDelta = lngDiffDelta;
                        }
                    }
                    break;
            }
            // The offset eases only while it differs from its target; the velocity is kept as it
            // is once they match, so the next move starts from that velocity.
            if (lngHorzDirDeltaTarget != lngHorzDirDelta)
            {
                // Each eased value moves by a velocity that changes by at most 1 per frame toward
                // the size given by the distance table, so motion ramps up and down smoothly.
                lngDelta = CalcTargetDeltaDelta(lngHorzDirDeltaTarget - lngHorzDirDelta, lngHorzDirDeltaSpeed);
                if (lngDelta < lngHorzDirDeltaDelta)
                    lngHorzDirDeltaDelta--;
                else if (lngHorzDirDeltaDelta < lngDelta)
                    lngHorzDirDeltaDelta++;
                lngHorzDirDelta += lngHorzDirDeltaDelta;
            }
            if (lngZoomTarget != lngZoom)
            {
                // Any other speed value uses the ten-step table, capped at that speed.
                switch (lngZoomSpeed)
                {
                    // Zoom speed 101 selects the finer 17-step table, and that table has no speed
                    // cap.
                    case 101:
                        lngDelta = CalcTargetDeltaDeltaTwice(lngZoomTarget - lngZoom);
                        break;
                    default:
                        lngDelta = CalcTargetDeltaDelta(lngZoomTarget - lngZoom, lngZoomSpeed);
                        break;
                }
                if (lngDelta < lngZoomDelta)
                    lngZoomDelta--;
                else if (lngZoomDelta < lngDelta)
                    lngZoomDelta++;
                lngZoom += lngZoomDelta;
            }
            // Example with height going from 0 to 100 at speed 6: the table gives 4, the velocity
            // climbs 1, 2, 3, 4 and the height reads 1, 3, 6, 10; with 90 left the table gives 3
            // and the velocity drops by one.
            if (lngHeightTarget != lngHeight)
            {
                lngDelta = CalcTargetDeltaDelta(lngHeightTarget - lngHeight, lngHeightSpeed);
                if (lngDelta < lngHeightDelta)
                    lngHeightDelta--;
                else if (lngHeightDelta < lngDelta)
                    lngHeightDelta++;
                lngHeight += lngHeightDelta;
            }
            if (lngRightSideTarget != lngRightSide)
            {
                // The side shift uses the same scheme; mtxZoom applies it as a negative X
                // translation.
                lngDelta = CalcTargetDeltaDelta(lngRightSideTarget - lngRightSide, lngRightSideSpeed);
                if (lngDelta < lngRightSideDelta)
                    lngRightSideDelta--;
                else if (lngRightSideDelta < lngDelta)
                    lngRightSideDelta++;
                lngRightSide += lngRightSideDelta;
            }
            // The translation is rebuilt only while zoom or side shift is still moving; otherwise
            // the last matrix is kept.
            if (lngZoomTarget != lngZoom || lngRightSideTarget != lngRightSide)
            {
                mtxZoom = Matrix.CreateTranslation(new Vector3((float)-lngRightSide, 0, (float)lngZoom));
            }
            // The position output is the follow position, which already includes the height
            // offset; the rotation comes from the direction table for the current turn index.
            vecViewerPosition = vecPosition;
            // The field is passed by reference, so the lookup can write back to
            // lngHorzRotationIndex.
            ItemOne = dirMgrHelper.GetDirectionItem(ref lngHorzRotationIndex);
            mtxViewerRotation = ItemOne.mtxHorzRotation;
            vecDirection = ItemOne.vecDirection;
            lngHorzRotIndexForEcho = lngHorzRotationIndex;
            // An extra horizontal offset is added on top of the follow angle; if the lookup
            // throws, the unshifted rotation from above stays in effect.
            if (lngHorzDirDelta != 0)
            {
                try
                {
                    // A local index keeps the offset out of lngHorzRotationIndex, so it does not
                    // build up from frame to frame.
                    lngLocalDirIndex = lngHorzDirDelta + lngHorzRotationIndex;
                    ItemOne = dirMgrHelper.GetDirectionItem(ref lngLocalDirIndex);
                    mtxViewerRotation = ItemOne.mtxHorzRotation;
                    vecDirection = ItemOne.vecDirection;
                    lngHorzRotIndexForEcho = lngLocalDirIndex;
                }
                catch
                {
                }
            }
            // Zero zoom skips the multiply, so any sideways shift in mtxZoom is not applied then.
            if (lngZoom != 0)
            {
                // XNA matrices compose from left to right, so the zoom and side shift are applied
                // after the rotation.
                mtxViewerRotation = mtxViewerRotation * mtxZoom;
            }

            return true;
        }

        /// <summary>
        /// Older step rule: maps the size of the value to a step of 1 to 4 using the three camera
        /// turn thresholds, then restores the sign; 0 gives 0.
        /// </summary>
        private int GetDiffDeltaOld(int lngValue)
        {
            int iReturn = 0;
            bool blnNeg = false;
            if (lngValue < 0)
            {
                blnNeg = true;
                lngValue = -lngValue;
            }
            if (0 < lngValue)
            {
                if (clsAgainstTheDeadGame.cstCameraTurnThres02 < lngValue)
                    iReturn = 4;
                else
                    if (clsAgainstTheDeadGame.cstCameraTurnThres01 < lngValue)
                        iReturn = 3;
                    else
                        if (clsAgainstTheDeadGame.cstCameraTurnThres00 < lngValue)
                            iReturn = 2;
                        else
                            iReturn = 1;
                if (blnNeg)
                    iReturn = -iReturn;
            }
            return (iReturn);
        }

        /// <summary>
        /// Returns 20% of the value, at least 1 away from zero and at most 10 in size; e.g. 3 gives
        /// 1, 30 gives 6, 200 gives 10. lngSpeed is not read.
        /// </summary>
        private int GetDiffDelta(int lngValue, int lngSpeed)
        {
            int iReturn = 0;
            // Integer division truncates toward zero, so any non-zero value from -4 to 4 gives 0
            // here and falls to the plus or minus 1 case below; e.g. -4 gives -1.
            iReturn = lngValue * 20 / 100;
            if (iReturn == 0)
            {
                if (0 < lngValue)
                    iReturn = 1;
                else
                    if (lngValue < 0)
                        iReturn = -1;
            }
            else
                if (clsAgainstTheDeadGame.cstMaxRotDiffDelta < iReturn || iReturn < -clsAgainstTheDeadGame.cstMaxRotDiffDelta)
            {
                // The clamp keeps the sign of the value, so a large negative turn gives minus the
                // cap.
                if (0 < lngValue)
                    iReturn = clsAgainstTheDeadGame.cstMaxRotDiffDelta;
                else
                    if (lngValue < 0)
                        iReturn = -clsAgainstTheDeadGame.cstMaxRotDiffDelta;
            }
            return (iReturn);
        }
        
        /// <summary>
        /// Maps a remaining distance to a target step of 1..10 (e.g. 100 gives 4, 400 gives 10),
        /// capped by lngDeltaSpeed and signed like the input; zero gives 0.
        /// </summary>
        private int CalcTargetDeltaDelta(int lngDeltaDiffMag, int lngDeltaSpeed)
        {
            int iReturn = 0;
            bool blnNeg = false;
            if (lngDeltaDiffMag != 0)
            {
                if (lngDeltaDiffMag < 0)
                {
                    lngDeltaDiffMag = -lngDeltaDiffMag;
                    blnNeg = true;
                }
                // Each band excludes its lower bound: exactly 90 gives 3, and 91 gives 4.
                if (350 < lngDeltaDiffMag)
                    iReturn = 10;
                else
                    if (300 < lngDeltaDiffMag)
                        iReturn = 9;
                    else
                        if (250 < lngDeltaDiffMag)
                            iReturn = 8;
                        else
                            if (200 < lngDeltaDiffMag)
                                iReturn = 7;
                            else
                                if (150 < lngDeltaDiffMag)
                                    iReturn = 6;
                                else
                                    if (120 < lngDeltaDiffMag)
                                        iReturn = 5;
                                    else
                                        if (90 < lngDeltaDiffMag)
                                            iReturn = 4;
                                        else
                                            if (60 < lngDeltaDiffMag)
                                                iReturn = 3;
                                            else
                                                if (30 < lngDeltaDiffMag)
                                                    iReturn = 2;
                                                else
                                                    iReturn = 1;
                // The speed cap applies to the size before the sign is restored; e.g. 400 at speed
                // 6 gives 6, and -400 gives -6.
                if (lngDeltaSpeed < iReturn)
                    iReturn = lngDeltaSpeed;
                if (blnNeg)
                    iReturn = -iReturn;
            }
            return (iReturn);
        }
        /// <summary>
        /// Finer table for zoom: 1..17 in bands of 15 or 25; e.g. 80 gives 6, 400 gives 17.
        /// </summary>
        private int CalcTargetDeltaDeltaTwice(int lngDeltaDiffMag)
        {
            int iReturn = 0;
            bool blnNeg = false;
            if (lngDeltaDiffMag != 0)
            {
                if (lngDeltaDiffMag < 0)
                {
                    lngDeltaDiffMag = -lngDeltaDiffMag;
                    blnNeg = true;
                }
                // Signs are handled as in CalcTargetDeltaDelta, but with no cap; e.g. 15 gives 1,
                // 16 gives 2, and -400 gives -17.
                if (350 < lngDeltaDiffMag)
                    iReturn = 17;
                else
                    if (325 < lngDeltaDiffMag)
                        iReturn = 16;
                    else
                        if (300 < lngDeltaDiffMag)
                            iReturn = 15;
                        else
                            if (275 < lngDeltaDiffMag)
                                iReturn = 14;
                            else
                                if (250 < lngDeltaDiffMag)
                                    iReturn = 13;
                                else
                                    if (225 < lngDeltaDiffMag)
                                        iReturn = 12;
                                    else
                                        if (200 < lngDeltaDiffMag)
                                            iReturn = 11;
                                        else
                                            if (175 < lngDeltaDiffMag)
                                                iReturn = 10;
                                            else
                                                if (150 < lngDeltaDiffMag)
                                                    iReturn = 9;
                                                else
                                                    if (125 < lngDeltaDiffMag)
                                                        iReturn = 8;
                                                    else
                                                        if (100 < lngDeltaDiffMag)
                                                            iReturn = 7;
                                                        else
                                                            if (75 < lngDeltaDiffMag)
                                                                iReturn = 6;
                                                            else
                                                                if (60 < lngDeltaDiffMag)
                                                                    iReturn = 5;
                                                                else
                                                                    if (45 < lngDeltaDiffMag)
                                                                        iReturn = 4;
                                                                    else
                                                                        if (30 < lngDeltaDiffMag)
                                                                            iReturn = 3;
                                                                        else
                                                                            if (15 < lngDeltaDiffMag)
                                                                                iReturn = 2;
                                                                            else
                                                                                iReturn = 1;
                if (blnNeg)
                    iReturn = -iReturn;
            }
            return (iReturn);
        }

        private int SignM(int lngValue)
        {
            int iReturn = 0;
            // 0 -> 0; -25 -> -1; 36 -> 1
            if (0 < lngValue)
                iReturn = 1;
            else
                if (lngValue < 0)
                    iReturn = -1;
            return (iReturn);
        }

        /// <summary>
        /// Saves the zoom target only once; later calls keep the first value until
        /// RestoreZoomTarget clears the flag.
        /// </summary>
        public void StoreZoomTarget()
        {
            if (blnZoomTargetStored == false)
            {
                lngZoomTargetStored = lngZoomTarget;
                blnZoomTargetStored = true;
            }

        }

        /// <summary>
        /// Puts back the saved target rather than the current zoom, so the zoom eases back over the
        /// following Updates; without an earlier store it does nothing.
        /// </summary>
        public void RestoreZoomTarget()
        {
            if (blnZoomTargetStored)
            {
                lngZoomTarget = lngZoomTargetStored;
                blnZoomTargetStored = false;
            }

        }
    }
}
