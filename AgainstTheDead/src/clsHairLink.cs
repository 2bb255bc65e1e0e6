/*
 * Models one link of a hair chain as a bone that follows the link before it. Each Update adds a
 * decaying sideways and vertical wobble to the link's rotation steps, composes that rotation onto
 * the previous link's axis, and places the link's end at the previous end plus its rotated offset.
 * Links must be updated from root to tip in the same frame, because each link reads the previous
 * link's mtxAxis, vecPositionEnd and turbulence as already updated.
 */
using Microsoft.Xna.Framework;
using System.Xml.Serialization;

namespace AgainstTheDead
{
    class clsHairLink
    {
        public int lngBoneIndex = 0x0;
        public float dblScale = 0.4f;
        public string strName = "";
        public int lngTurbulenceAccX = 0x0;
        public int lngTurbulenceX = 0x0;
        public int lngPrevLnkTurbX = 0x0;
        public int lngTurbulenceAccZ = 0x0;
        public int lngTurbulenceZ = 0x0;
        public int lngPrevLnkTurbZ = 0x0;
        public Vector3 vecOffset = Vector3.Zero;
        public Vector3 vecPositionEnd = Vector3.Zero;
        public Matrix mtxBoneSkeleton = Matrix.Identity;
        public Matrix mtxAxis = Matrix.Identity;
        public Matrix mtxTrxnfrmAxis = Matrix.Identity;

        public clsHairLink(string Name, Vector3 Offset, int BoneIndex)
        {
            strName = Name;
            vecOffset = Offset + Vector3.Zero;
            lngBoneIndex = BoneIndex;
        }

        /// <summary>
        /// Always returns true. lngHorzRotDiff and lngVertRotDiff are the link's own rotation
        /// steps, and turbulence is added on top of them before they are turned into matrices.
        /// </summary>
        public bool Update(clsHairLink lnkPreviousLink, int lngHorzRotDiff, int lngVertRotDiff, bool blnFixedScale,
            ref clsDirectionMgr dirMgrHelper)
        {
            bool blnRes = true;
            int lngSign = 0;

            // Turbulence moves by its acceleration, which pulls it back toward zero by 2 each
            // frame while the acceleration is under 15 in size. Once the value reaches or crosses
            // zero, both are reset, so the wobble stops instead of swinging back. For example, a
            // value of 20 with acceleration 0 runs 20, 18, 14, 8, 0 and then stops.
            lngSign = LSign(lngTurbulenceX);
            lngPrevLnkTurbX = lnkPreviousLink.lngTurbulenceX;
            lngTurbulenceX = lngTurbulenceX + lngTurbulenceAccX;
            if ((lngSign != 0) & (lngSign != LSign(lngTurbulenceX)))
            {
                lngTurbulenceX = 0;
                lngTurbulenceAccX = 0;
            }
            if (lngTurbulenceX != 0)
            {
                if (lngTurbulenceX > 0)
                {
                    if (lngTurbulenceAccX > -15) lngTurbulenceAccX = lngTurbulenceAccX - 2;
                }
                else
                {
                    if (lngTurbulenceAccX < 15) lngTurbulenceAccX = lngTurbulenceAccX + 2;
                }
                // The previous link's current and lagged turbulence are added as well, so a
                // disturbance spreads down the chain over later frames.
                lngHorzRotDiff += this.lngTurbulenceX + lnkPreviousLink.lngTurbulenceX + lnkPreviousLink.lngPrevLnkTurbX;
            }

            lngSign = LSign(lngTurbulenceZ);
            lngPrevLnkTurbZ = lnkPreviousLink.lngTurbulenceZ;
            lngTurbulenceZ = lngTurbulenceZ + lngTurbulenceAccZ;
            if ((lngSign != 0) & (lngSign != LSign(lngTurbulenceZ)))
            {
                lngTurbulenceZ = 0;
                lngTurbulenceAccZ = 0;
            }
            if (lngTurbulenceZ != 0)
            {
                if (lngTurbulenceZ > 0)
                {
                    if (lngTurbulenceAccZ > -15) lngTurbulenceAccZ = lngTurbulenceAccZ - 2;
                }
                else
                {
                    if (lngTurbulenceAccZ < 15) lngTurbulenceAccZ = lngTurbulenceAccZ + 2;
                }
                lngVertRotDiff += this.lngTurbulenceZ + lnkPreviousLink.lngTurbulenceZ + lnkPreviousLink.lngPrevLnkTurbZ;
            }

            mtxTrxnfrmAxis = dirMgrHelper.GetDirectionItem(ref lngVertRotDiff).mtxVertRotation;
            // The lateral rotation is applied before the vertical one. The result is then composed
            // onto the previous link's axis, so rotations accumulate from root to tip.
            mtxTrxnfrmAxis = Matrix.Multiply(dirMgrHelper.GetDirectionItem(ref lngHorzRotDiff).mtxLatlRotation, mtxTrxnfrmAxis);
            mtxAxis = Matrix.Multiply(mtxTrxnfrmAxis, lnkPreviousLink.mtxAxis);
            if (blnFixedScale == false)
            {
                vecPositionEnd = lnkPreviousLink.vecPositionEnd + Vector3.Transform(vecOffset, mtxAxis);
                mtxBoneSkeleton = Matrix.CreateScale(dblScale) * mtxAxis * Matrix.CreateTranslation(vecPositionEnd);
            }
            else
            {
                // With a fixed scale, the offset follows the parent's axis rather than this link's
                // own, and no scaling is applied to the bone.
                vecPositionEnd = lnkPreviousLink.vecPositionEnd + Vector3.Transform(vecOffset, lnkPreviousLink.mtxAxis);
                mtxBoneSkeleton = mtxAxis * Matrix.CreateTranslation(vecPositionEnd);
            }
            return blnRes;
        }

        private int LSign(int lngValue)
        {
            if (lngValue < 0) return -1;
            else if (lngValue > 0) return 1;
            else return 0;
        }

        private int LAbs(int lngValue)
        {
            if (lngValue < 0) return -lngValue;
            else return lngValue;
        }
    }
}
