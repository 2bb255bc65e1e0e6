/*
 * Holds a level's starting resources: cash, 9mm and 12 gauge ammunition, the upgrade count, and
 * weapon names. HasWeapon checks names ignoring case.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace AgainstTheDead
{
    internal class clsLevelIni
    {
        // *************************************************************************************
        public int lngCash = 0;
        public int lngAmmo09mm = 100;
        public int lngAmmo12ga = 24;
        public int lngUpgrades = 0;
        public List<string> lstWeapons = new List<string>();

        // *************************************************************************************
        public bool HasWeapon(string strWeapon)
        {
            bool blnReturn = false;

            foreach (string vrItem in lstWeapons)
            {
                // Both sides are lower-cased, so "Beretta" matches "BERETTA". An empty list
                // returns false.
                if (strWeapon.ToLower() == vrItem.ToLower())
                {
                    blnReturn = true;
                    break;
                } //if
            } //foreach
            return blnReturn;
        } //HasWeapon
        // *************************************************************************************

    } //clsLevelIni
} //AgainstTheDead
