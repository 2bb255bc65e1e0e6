/*
 * Finds the settings for a level by its number, where level 2 is the first list entry, and grows
 * the list when a level is asked for past its end.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AgainstTheDead
{
    internal class clsLevelIniMgr
    {
        public List<clsLevelIni> lstLevelInis = new List<clsLevelIni>();

        public clsLevelIni LevelItem(int lngLevel)
        {
            clsLevelIni clsReturn = new clsLevelIni();
            // Level 2 maps to index 0. Levels below 2 get a new object that is not stored. With 3
            // entries, asking for level 7 (index 5) appends one entry at index 3.
            lngLevel-= 2;   // no 0 or 1
            if (0 <= lngLevel)
            {
                if (lngLevel < lstLevelInis.Count)
                {
                    clsReturn = lstLevelInis[lngLevel];
                }
                else
                {
                    lstLevelInis.Add(clsReturn);
                }
            }
            return (clsReturn);
        }
    }
}
