/*
 * Holds one character placement: its type, world position, the lngLabPosition X, Y and Z values,
 * its starting horizontal rotation index and the type given as a pickup after death. The only
 * constructor copies every argument into the matching public field, so the field defaults are
 * always overwritten during construction.
 */
using Microsoft.Xna.Framework;

namespace AgainstTheDead
{
    internal class clsNPCDistItem
    {
        public clsLevelScriptMgr.cstNPCharType lngNPCharType = clsLevelScriptMgr.cstNPCharType.cstZombie01A;
        public int lngLabPositionX = 0;
        public int lngLabPositionY = 0;
        public int lngLabPositionZ = 0;
        public Vector3 vecPosition = Vector3.Zero;
        public int lngStartHorzRotationIndex = 0;
        public clsLevelScriptMgr.cstNPCharType lngAfterDeathPickup = clsLevelScriptMgr.cstNPCharType.cstNone;

        public clsNPCDistItem(clsLevelScriptMgr.cstNPCharType lngType, Vector3 Position, int lngLabPosX, int lngLabPosY, int lngLabPosZ, int lngHorzRotIndex, clsLevelScriptMgr.cstNPCharType lngAfterDeathPick)
        {
            lngNPCharType = lngType;
            // Adding to Vector3.Zero yields the same value as Position.
            vecPosition = Vector3.Zero + Position;
            lngLabPositionX = lngLabPosX;
            lngLabPositionY = lngLabPosY;
            lngLabPositionZ = lngLabPosZ;
            lngStartHorzRotationIndex = lngHorzRotIndex;
            lngAfterDeathPickup = lngAfterDeathPick;
        }
    }
}
