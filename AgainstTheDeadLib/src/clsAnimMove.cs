/*
 * A value-type record of one bone move. It holds integer rotations and displacements as authored,
 * plus the bone index, matrix, position and pro-rate that compilation fills in. Because it is a
 * struct, a move read from a list is a copy and must be written back for the list to change.
 */
using Microsoft.Xna.Framework;

namespace AgainstTheDead
{
    public struct clsAnimMove
    {
        public enum cstRotationType
        {
            cstAbsolute = 0,
            cstRelative = 1,
        }

        public cstRotationType lngRotationType;
        public string strBoneName;
        public int lngRotateInPerpendicular;
        public int lngRotateInDirection;
        public int lngRotateInNormal;
        public int lngDisplaceInDirection;
        public int lngDisplaceInNormal;
        public int lngDisplaceInPerpendicular;
        public int lngBoneIndex;
        public int lngProRate;
        public Matrix mtxTrxnfrmAxis;
        public Vector3 vecTrfrmPos;

        /// <summary>
        /// Resets every field. The rotation type becomes Relative, whereas a default-constructed
        /// struct is Absolute, value 0.
        /// </summary>
        public void Clear()
        {
            lngRotationType = cstRotationType.cstRelative;
            strBoneName = "";
            lngRotateInPerpendicular = 0;
            lngRotateInDirection = 0;
            lngRotateInNormal = 0;
            lngDisplaceInDirection = 0;
            lngDisplaceInNormal = 0;
            lngDisplaceInPerpendicular = 0;
            lngBoneIndex = 0;
            lngProRate = 0;
            mtxTrxnfrmAxis = Matrix.Identity;
            vecTrfrmPos = new Vector3(0, 0, 0);
        }

        /// <summary>
        /// Absolute moves never count as empty. A relative move is empty only when all its
        /// rotations and displacements are zero, with a rotation of exactly 128 counted as zero.
        /// </summary>
        public bool IsRotEmpty()
        {
            if (lngRotationType == cstRotationType.cstAbsolute)
                return false;

            if (Remove128(lngRotateInPerpendicular) != 0 || (Remove128(lngRotateInDirection) != 0 || Remove128(lngRotateInNormal) != 0) || (lngDisplaceInDirection != 0 || lngDisplaceInNormal != 0 || lngDisplaceInPerpendicular != 0))
                return false;

            return true;
        }
        private int Remove128(int lngValue)
        {
            if (lngValue == 128)
                return 0;
            else
                return lngValue;
        }
    }
}
