/*
 * One animation frame: bone moves, impact points, a body displacement and four loop-to-frame
 * targets. GetBoneTransform returns the compiled matrix of the first move for a bone index.
 * GetParentTransform looks up the bone's parent through a child-to-parent index map and returns
 * that parent's transform. Clone copies a frame, and GetMergedClone adds a second frame onto that
 * copy bone by bone; CompileAnimation uses it to fold a start pose into the first frame of a
 * sequence.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace AgainstTheDead
{
    public class clsAnimFrame
    {
        /// <summary>
        /// Four jump targets given in source frame numbers. -1 marks an empty slot; the constructor
        /// sets it, and compilation keeps it as -1.
        /// </summary>
        public int[] arrLoopToFrame = new int[4];
        public float lngBodyDisplacementInDirection = 0;
        public float lngBodyDisplacementInNormal = 0;
        public float lngBodyDisplacementInPerpendicular = 0;

        public List<clsAnimMove> lstMoves = new List<clsAnimMove>();
        public List<clsImpactPoint> lstImpactPoints = new List<clsImpactPoint>();

        private string strErrors = "";
        public clsAnimFrame()
        {
            for (int X = 0; X < 4; X++)
            {
                arrLoopToFrame[X] = -1;
            }
        }

        /// <summary>
        /// Returns the matrix of the first move with this bone index, or identity if there is none.
        /// blnFound is only ever set true here, so the caller must clear it beforehand.
        /// </summary>
        public Matrix GetBoneTransform(int lngBoneIndex, ref bool blnFound)
        {
            Matrix mtxResult = Matrix.Identity;

            for (int X = 0; X < lstMoves.Count; X++)
            {
                if (lstMoves[X].lngBoneIndex == lngBoneIndex)
                {
                    mtxResult *= lstMoves[X].mtxTrxnfrmAxis;
                    blnFound = true;
                    break;
                }
            }
            return mtxResult;
        }

        /// <summary>
        /// Steps once from the bone to its parent in dicParentBones and returns that parent's
        /// transform from this frame. A bone with no parent gives identity and leaves blnFound
        /// untouched.
        /// </summary>
        public Matrix GetParentTransform(int lngBoneIndex, Dictionary<string, int> dicBones, Dictionary<int, int> dicParentBones, ref bool blnFound)
        {
            Matrix mtxResult = Matrix.Identity;

            int lngLimitCounter = 0;

            while (dicParentBones.ContainsKey(lngBoneIndex))
            {
                lngBoneIndex = dicParentBones[lngBoneIndex];
                mtxResult *= GetBoneTransform(lngBoneIndex, ref blnFound);
                lngLimitCounter++;
                break;
            }
            return mtxResult;
        }

        /// <summary>
        /// Copies loop targets, body displacement and moves. The moves are struct values, so the
        /// copy's list holds its own copies and can be changed without touching this frame. Impact
        /// points are not copied, and an exception leaves a partly filled frame.
        /// </summary>
        public clsAnimFrame Clone(bool blnCompiledToo)
        {
            int Y = 0;

            clsAnimFrame newAnimFrame = new clsAnimFrame();

            try
            {
                newAnimFrame.arrLoopToFrame[0] = arrLoopToFrame[0];
                newAnimFrame.arrLoopToFrame[1] = arrLoopToFrame[1];
                newAnimFrame.arrLoopToFrame[2] = arrLoopToFrame[2];
                newAnimFrame.arrLoopToFrame[3] = arrLoopToFrame[3];

                newAnimFrame.lngBodyDisplacementInDirection = lngBodyDisplacementInDirection;
                newAnimFrame.lngBodyDisplacementInNormal = lngBodyDisplacementInNormal;
                newAnimFrame.lngBodyDisplacementInPerpendicular = lngBodyDisplacementInPerpendicular;

                for (Y = 0; Y < lstMoves.Count; Y++)
                {
                    newAnimFrame.lstMoves.Add(lstMoves[Y]);
                }
            }
            catch { }
            return newAnimFrame;
        }

        /// <summary>
        /// Builds this frame plus frmSecond. Displacements add, and each of frmSecond's moves
        /// either merges into the move for the same bone name or is appended. A null frmSecond
        /// returns a plain clone.
        /// </summary>
        public clsAnimFrame GetMergedClone(clsAnimFrame frmSecond, bool blnCompiledToo)
        {
            clsAnimFrame frmMerged = Clone(blnCompiledToo);
            clsAnimMove fScanMove;
            fScanMove = new clsAnimMove();

            clsAnimMove fMoveSecond;
            fMoveSecond = new clsAnimMove();

            clsAnimMove fMoveMerged;
            fMoveMerged = new clsAnimMove();

            bool blnMatched = false;
            int Y = 0;
            int X = 0;
            int Z = 0;

            fScanMove.Clear();
            fMoveSecond.Clear();
            fMoveMerged.Clear();

            if (frmSecond != null)
            {
                try
                {
                    frmMerged.lngBodyDisplacementInDirection += frmSecond.lngBodyDisplacementInDirection;
                    frmMerged.lngBodyDisplacementInNormal += frmSecond.lngBodyDisplacementInNormal;
                    frmMerged.lngBodyDisplacementInPerpendicular += frmSecond.lngBodyDisplacementInPerpendicular;

                    // Example: this frame rotates a bone by 10 in direction and frmSecond by -10,
                    // both relative, with no other values. The merged move then sums to zero, and
                    // the cleanup pass below removes it.
                    for (Y = frmSecond.lstMoves.Count - 1; Y >= 0; Y--)
                    {
                        fMoveSecond = frmSecond.lstMoves[Y];

                        blnMatched = false;
                        for (Z = frmMerged.lstMoves.Count - 1; Z >= 0; Z--)
                        {
                            fMoveMerged = frmMerged.lstMoves[Z];
                            if (fMoveMerged.strBoneName == fMoveSecond.strBoneName)
                            {
                                // When the rotation types differ, the merged frame's move stays
                                // unchanged and frmSecond's move for that bone is dropped.
                                if (fMoveMerged.lngRotationType == fMoveSecond.lngRotationType)
                                {
                                    fMoveMerged.lngRotateInPerpendicular = fMoveMerged.lngRotateInPerpendicular + fMoveSecond.lngRotateInPerpendicular;
                                    fMoveMerged.lngRotateInDirection = fMoveMerged.lngRotateInDirection + fMoveSecond.lngRotateInDirection;
                                    fMoveMerged.lngRotateInNormal = fMoveMerged.lngRotateInNormal + fMoveSecond.lngRotateInNormal;
                                    fMoveMerged.lngDisplaceInDirection = fMoveMerged.lngDisplaceInDirection + fMoveSecond.lngDisplaceInDirection;
                                    fMoveMerged.lngDisplaceInNormal = fMoveMerged.lngDisplaceInNormal + fMoveSecond.lngDisplaceInNormal;
                                    fMoveMerged.lngDisplaceInPerpendicular = fMoveMerged.lngDisplaceInPerpendicular + fMoveSecond.lngDisplaceInPerpendicular;
                                }

                                // The struct was changed as a copy, so it is put back by removing
                                // the old entry and appending the new one, which moves it to the
                                // end of the list.
                                frmMerged.lstMoves.RemoveAt(Z);
                                frmMerged.lstMoves.Add(fMoveMerged);

                                blnMatched = true;
                                break;
                            }
                        }
                        if (!blnMatched)
                        {
                            frmMerged.lstMoves.Add(fMoveSecond);
                        }
                    }

                    // Drops every move whose six rotation and displacement values are all zero,
                    // absolute ones included.
                    for (Y = frmMerged.lstMoves.Count - 1; Y >= 0; Y--)
                    {
                        fMoveMerged = frmMerged.lstMoves[Y];
                        if (fMoveMerged.lngRotateInPerpendicular == 0 && fMoveMerged.lngRotateInDirection == 0 && fMoveMerged.lngRotateInNormal == 0
                            && fMoveMerged.lngDisplaceInDirection == 0 && fMoveMerged.lngDisplaceInNormal == 0 && fMoveMerged.lngDisplaceInPerpendicular == 0)
                        {
                            frmMerged.lstMoves.RemoveAt(Y);
                        }
                    }
                }
                catch (Exception exTryMergeFrames)
                {
                    strErrors = exTryMergeFrames.Message;
                }
            }
            return frmMerged;
        }
    }
}
