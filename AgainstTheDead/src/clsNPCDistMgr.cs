/*
 * Keeps a list of NPC distribution items along with a count field and lab X, Y, Z and width
 * fields. IsThisCellBusy scans the list and reports true at the first item sharing all three lab
 * coordinates with the given one, and AbsM returns an int's absolute value.
 */
using System.Collections.Generic;

namespace AgainstTheDead
{
    class clsNPCDistMgr
    {
        public List<clsNPCDistItem> lstDistribution = new List<clsNPCDistItem>();
        public int lngGenCountZombie01 = 1;
        public int lngNoZoneLabX = 0;
        public int lngNoZoneLabY = 0;
        public int lngNoZoneLabZ = 0;
        public int lngNoZoneWidth = 5;

        private bool IsThisCellBusy(clsNPCDistItem oMyNPC)
        {
            bool blnRet = false;

            foreach (clsNPCDistItem oItem in this.lstDistribution)
            {
                if ((oMyNPC.lngLabPositionX == oItem.lngLabPositionX) && (oMyNPC.lngLabPositionY == oItem.lngLabPositionY) && (oMyNPC.lngLabPositionZ == oItem.lngLabPositionZ))
                {
                    blnRet = true;
                    break;
                }
            }

            return blnRet;
        }

        private int AbsM(int lngValue)
        {
            return (0 > lngValue) ? -lngValue : lngValue;
        }
    }
}
