/*
 * Builds a lookup table of direction entries for one quarter turn and answers direction queries
 * for any angle index from it. The constructor fills the table and fixes the round sizes.
 * GetDirectionItem uses those sizes to wrap an index and pick a quadrant, and it builds entries
 * outside the first quarter on each call by rotating a stored entry with the fixed 90, 180 and 270
 * matrices. GetItemByTangent turns a pair of vector components into an index by binary search over
 * the stored tangents, then hands that index to GetDirectionItem, so both methods return a new
 * item rather than a table entry.
 */
namespace AgainstTheDead
{
    using Microsoft.Xna.Framework;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Holds one quadrant of directions and builds the other three by rotating it. Index units: 720
    /// per quarter round, 1440 per half, 2880 per full round.
    /// </summary>
    internal class clsDirectionMgr
    {
        /// <summary>
        /// Round sizes in index units come from the table count in the constructor and are read
        /// through the properties at the end of the class. Nothing else assigns them.
        /// </summary>
        private int lngLocalFullRound = 0;
        private int lngLocalHalfRound = 0;
        private int lngLocalQuarterRound = 0;
        private List<clsDirectionItem> lstDirDic = new List<clsDirectionItem>();
        /// <summary>
        /// Fixed quarter, half and three-quarter turns about Y, Z and X. GetDirectionItem
        /// multiplies a stored entry's matching rotation by one of these for quadrants 1 to 3, and
        /// turns vecDirection with the Y set only.
        /// </summary>
        private Matrix mtxHorzRotate180 = Matrix.CreateRotationY(3.141593f);
        private Matrix mtxHorzRotate270 = Matrix.CreateRotationY(4.712389f);
        private Matrix mtxHorzRotate90 = Matrix.CreateRotationY(1.570796f);
        private Matrix mtxLatlRotate180 = Matrix.CreateRotationZ(3.141593f);
        private Matrix mtxLatlRotate270 = Matrix.CreateRotationZ(4.712389f);
        private Matrix mtxLatlRotate90 = Matrix.CreateRotationZ(1.570796f);
        private Matrix mtxVertRotate180 = Matrix.CreateRotationX(3.141593f);
        private Matrix mtxVertRotate270 = Matrix.CreateRotationX(4.712389f);
        private Matrix mtxVertRotate90 = Matrix.CreateRotationX(1.570796f);

        public clsDirectionMgr()
        {
            int index;
            // 720 entries spaced 0.125 apart cover arguments 0 to 89.875.
            double dblStep = 0.125;
            index = 0;
            while (index < clsAgainstTheDeadGame.cstDirMgrNumberOfSlices)
            {
                this.lstDirDic.Add(new clsDirectionItem(dblStep * index));
                index++;
            }
            // The round sizes follow the table length, so changing the slice count rescales every
            // index callers use. With 720 slices: full 2880, half 1440, quarter 720.
            this.lngLocalFullRound = 4 * this.lstDirDic.Count;
            this.lngLocalHalfRound = 2 * this.lstDirDic.Count;
            this.lngLocalQuarterRound = this.lstDirDic.Count;
        }

        /// <summary>
        /// Wraps lngRotIndex into the range 0 to 2879 in place and returns a new item. Example:
        /// -100 becomes 2780, which is quadrant 3, offset 620.
        /// </summary>
        public clsDirectionItem GetDirectionItem(ref int lngRotIndex)
        {
            int lngQuadrant;
            int lngOffset;
            clsDirectionItem item;
            clsDirectionItem baseItem;
            item = new clsDirectionItem(0.0);
            baseItem = new clsDirectionItem(0.0);
            // These two loops bring any index, however far out of range, into 0 to one round less.
            // The caller's variable is changed through ref, so it holds the wrapped value
            // afterwards.
            while (this.lngLocalFullRound <= lngRotIndex)
            {
                lngRotIndex -= this.lngLocalFullRound;
            }
            while (0 > lngRotIndex)
            {
                lngRotIndex += this.lngLocalFullRound;
            }
            // The quadrant picks a rotation of 90, 180 or 270 applied to the base entry at the
            // offset.
            lngQuadrant = lngRotIndex / this.lstDirDic.Count;
            // The offset is the remainder within the quarter. Example: 1500 gives quadrant 2 and
            // offset 60, so stored entry 60 is turned by half a round.
            lngOffset = lngRotIndex - (this.lstDirDic.Count * lngQuadrant);
            if ((0 <= lngOffset) && (lngOffset < this.lstDirDic.Count))
            {
                // Matrix and Vector3 are structs, so the values read from this entry are copies,
                // and later changes to item never touch the table.
                baseItem = this.lstDirDic.ElementAt<clsDirectionItem>(lngOffset);
                switch (lngQuadrant)
                {
                    case 1:
                        item.mtxHorzRotation = baseItem.mtxHorzRotation * this.mtxHorzRotate90;
                        item.mtxVertRotation = baseItem.mtxVertRotation * this.mtxVertRotate90;
                        item.mtxLatlRotation = baseItem.mtxLatlRotation * this.mtxLatlRotate90;
                        item.vecDirection = Vector3.Transform(baseItem.vecDirection, this.mtxHorzRotate90);
                        // A quarter turn swaps sine and cosine and negates one of them.
                        item.lngSinTimes1000 = baseItem.lngCosTimes1000;
                        item.lngCosTimes1000 = -baseItem.lngSinTimes1000;
                        break;

                    // A half turn negates both sine and cosine but leaves their ratio unchanged,
                    // so the tangent is copied as is.
                    case 2:
                        item.mtxHorzRotation = baseItem.mtxHorzRotation * this.mtxHorzRotate180;
                        item.mtxVertRotation = baseItem.mtxVertRotation * this.mtxVertRotate180;
                        item.mtxLatlRotation = baseItem.mtxLatlRotation * this.mtxLatlRotate180;
                        item.vecDirection = Vector3.Transform(baseItem.vecDirection, this.mtxHorzRotate180);
                        item.lngSinTimes1000 = -baseItem.lngSinTimes1000;
                        item.lngCosTimes1000 = -baseItem.lngCosTimes1000;
                        item.lngTangTimes1000 = baseItem.lngTangTimes1000;
                        break;

                    case 3:
                        item.mtxHorzRotation = baseItem.mtxHorzRotation * this.mtxHorzRotate270;
                        item.mtxVertRotation = baseItem.mtxVertRotation * this.mtxVertRotate270;
                        item.mtxLatlRotation = baseItem.mtxLatlRotation * this.mtxLatlRotate270;
                        item.vecDirection = Vector3.Transform(baseItem.vecDirection, this.mtxHorzRotate270);
                        item.lngSinTimes1000 = -baseItem.lngCosTimes1000;
                        item.lngCosTimes1000 = baseItem.lngSinTimes1000;
                        break;

                    // Quadrant 0 copies the stored entry field by field into the new item.
                    default:
                        item.mtxHorzRotation = Matrix.Identity * baseItem.mtxHorzRotation;
                        item.mtxVertRotation = Matrix.Identity * baseItem.mtxVertRotation;
                        item.mtxLatlRotation = Matrix.Identity * baseItem.mtxLatlRotation;
                        item.vecDirection = new Vector3(0f, 0f, 0f) + baseItem.vecDirection;
                        item.lngTangTimes1000 = baseItem.lngTangTimes1000;
                        item.lngSinTimes1000 = baseItem.lngSinTimes1000;
                        item.lngCosTimes1000 = baseItem.lngCosTimes1000;
                        break;
                }
            }
            return item;
        }

        /// <summary>
        /// Maps a vector given as opposite and adjacent to the nearest table index. The index is
        /// returned through lngReturnIndex and also normalized.
        /// </summary>
        public clsDirectionItem GetItemByTangent(float dblOpposed, float dblAdjacent, out int lngReturnIndex)
        {
            clsDirectionItem item;
            int lngLow;
            int lngFound;
            int lngHigh;
            int lngMiddle;
            int lngTangent;
            int lngQuadrant;
            bool blnFound;
            item = new clsDirectionItem(0.0);
            lngLow = 0;
            lngFound = 0;
            lngHigh = this.lstDirDic.Count - 1;
            lngMiddle = 0;
            lngTangent = 0;
            blnFound = false;
            lngQuadrant = 0;
            lngReturnIndex = 0;
            // The signs of the two components choose the quadrant.
            if ((dblOpposed < 0f) && (dblAdjacent < 0f))
            {
                lngQuadrant = 2;
            }
            else if (dblAdjacent < 0f)
            {
                lngQuadrant = 1;
            }
            else if (dblOpposed < 0f)
            {
                lngQuadrant = 3;
            }
            // A near-zero adjacent would make the tangent unbounded, so that case takes the fixed
            // quarter or three-quarter index below.
            if ((dblAdjacent < clsAgainstTheDeadGame.cstAdjIsZeroN) || (clsAgainstTheDeadGame.cstAdjIsZeroP < dblAdjacent))
            {
                // The tangent is scaled by 1000 and truncated to an integer, then made positive,
                // since the quadrant already holds the sign. Example: opposed 3 and adjacent -4
                // give -750, then 750, in quadrant 1.
                lngTangent = (int) ((dblOpposed * 1000f) / dblAdjacent);
                if (0 > lngTangent)
                {
                    lngTangent = -lngTangent;
                }
                // Binary search that relies on lngTangTimes1000 rising through the table. It ends
                // once the bounds are within one of each other.
                while (!blnFound)
                {
                    // The middle is recomputed from the clamped bounds on each pass. The clamps
                    // keep both bounds within the table, so ElementAt never reads past either end
                    // here or in the final comparison.
                    lngMiddle = (lngLow + lngHigh) / 2;
                    item = this.lstDirDic.ElementAt<clsDirectionItem>(lngMiddle);
                    if (item.lngTangTimes1000 == lngTangent)
                    {
                        lngFound = lngMiddle;
                        blnFound = true;
                    }
                    else if (lngTangent < item.lngTangTimes1000)
                    {
                        lngHigh = lngMiddle - 1;
                        if (0 > lngHigh)
                        {
                            lngHigh = 0;
                        }
                    }
                    else
                    {
                        lngLow = lngMiddle + 1;
                        if (this.lstDirDic.Count <= lngLow)
                        {
                            lngLow = this.lstDirDic.Count - 1;
                        }
                    }
                    // Once the window holds two entries or fewer, the lower bound is taken if the
                    // tangent lies below its stored value, otherwise the upper bound.
                    if ((lngHigh - lngLow) <= 1)
                    {
                        if (lngTangent < this.lstDirDic.ElementAt<clsDirectionItem>(lngLow).lngTangTimes1000)
                        {
                            lngFound = lngLow;
                        }
                        else
                        {
                            lngFound = lngHigh;
                        }
                        blnFound = true;
                    }
                }
                if ((0 <= lngFound) && (lngFound < this.lstDirDic.Count))
                {
                    item = this.lstDirDic.ElementAt<clsDirectionItem>(lngFound);
                    switch (lngQuadrant)
                    {
                        case 1:
                            // Each quadrant mirrors or offsets the first-quadrant index. Example:
                            // found 100 in quadrant 1 gives 1340.
                            lngReturnIndex = (2 * this.lstDirDic.Count) - lngFound;
                            break;

                        case 2:
                            // Quadrant 2 adds half a round. Example: found 100 gives 1540.
                            lngReturnIndex = (2 * this.lstDirDic.Count) + lngFound;
                            break;

                        case 3:
                            // Quadrant 3 counts back from a full round. Found 0 gives 2880, which
                            // GetDirectionItem wraps to 0.
                            lngReturnIndex = this.lngFullRound - lngFound;
                            break;

                        default:
                            lngReturnIndex = lngFound;
                            break;
                    }
                }
            }
            else
            {
                // With no usable adjacent, the vector lies along the opposite axis. That gives a
                // quarter round, 720, for a positive or zero opposed, and three quarters, 2160,
                // for a negative one.
                lngReturnIndex = this.lstDirDic.Count;
                if (0f > dblOpposed)
                {
                    lngReturnIndex = lngReturnIndex + this.lngLocalHalfRound;
                }
            }
            // This call normalizes lngReturnIndex through ref and builds the returned item, so the
            // out value always ends up in the wrapped range.
            return this.GetDirectionItem(ref lngReturnIndex);
        }

        /// <summary>
        /// Read-only views of the round sizes set in the constructor. Spawn placement adds
        /// lngHalfRound to an index to face the opposite way.
        /// </summary>
        public int lngFullRound
        {
            get
            {
                return this.lngLocalFullRound;
            }
        }

        public int lngHalfRound
        {
            get
            {
                return this.lngLocalHalfRound;
            }
        }

        public int lngQuarterRound
        {
            get
            {
                return this.lngLocalQuarterRound;
            }
        }
    }
}
