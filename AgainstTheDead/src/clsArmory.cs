/*
 * Keeps the game's list of weapons as clsArmoryItem entries, each holding a player copy, a belt
 * copy and a blnPlayerHasIt flag. AddWeapon loads items and registers them. GiveWeaponToPlayer
 * moves ownership within one weapon type. RefreshBelt rebuilds the player's and the belt's weapon
 * lists from those flags, so the two lists show a new ownership state only after RefreshBelt runs.
 * SetUpgradeStore and SetDowngradeStore fill store pick lists with the entries that the private
 * availability checks allow. HasItem, HasWeaponType and PlayerDamageByType read the same ownership
 * flags.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace AgainstTheDead
{
    internal class clsArmory
    {
        // *************************************************************************************
        public List<clsArmoryItem> lstWeapons = new List<clsArmoryItem>();

        // *************************************************************************************
        public bool AddWeapon(
            string strWeaponModelName, float dblGameScale, float dblBeltScale, clsMessage oName,
            int lngUpgradePrice, ref clsDirectionMgr dirMgrHelper, ref clsAnimLibrary libAnimations, 
            ContentManager oMyContentMgr, GraphicsDevice grpGraphics)
        { 
            // Returns whatever LoadModel reports. A new item is appended only when its model
            // loaded, so this method never adds an item that failed to load.
            bool blnReturn = false;
            clsArmoryItem amiItem = new clsArmoryItem();
                                
            blnReturn = amiItem.LoadModel(
                strWeaponModelName, dblGameScale, dblBeltScale, ref dirMgrHelper, ref libAnimations,
                oMyContentMgr, grpGraphics);

            if (blnReturn)
            {
                // Count is read before the Add, so ids are zero-based list positions. The first
                // weapon gets 0 and the third gets 2.
                amiItem.lngID = lstWeapons.Count;

                // A null name leaves the item's existing msgName in place rather than clearing it.
                if (oName != null) amiItem.msgName = oName;

                amiItem.lngUpgradePrice = lngUpgradePrice;

                lstWeapons.Add(amiItem);
            } //if
            return blnReturn;
        } //AddWeapon

        // *************************************************************************************
        public void RefreshBelt(ref clsPlayer pyrPlayer, ref clsWeaponBelt bltWeaponBelt)
        {
            int lngIndex = 0;
            clsArmoryItem amiItem = null;

            // Both lists are emptied first, so repeated calls rebuild them from scratch instead of
            // adding duplicates. Owned weapons are then added in armory order.
            pyrPlayer.lstWeapons.Clear();
            bltWeaponBelt.lstWeapons.Clear();

            for (lngIndex = 0; lngIndex < lstWeapons.Count; lngIndex++)
            {
                amiItem = lstWeapons[lngIndex];
                if (amiItem.blnPlayerHasIt)
                {
                    // Every refresh resets the belt copy's Y position to 40 before it is handed to
                    // the belt.
                    amiItem.wpnBeltWeapon.pptWeapon.vecPosition.Y = 40;
                    pyrPlayer.AddWeapon(amiItem.wpnPlayerWeapon);
                    bltWeaponBelt.AddWeapon(amiItem.wpnBeltWeapon);
                } //if
            } //for lngIndex
        } //RefreshBelt

        // *************************************************************************************
        public bool SetUpgradeStore(
            ref clsPickItemList pitUpgradeStore, int lngPlayerLevel, int lngPlayerUpgrades)
        {
            bool blnReturn = false;
            int lngIndex = 0;
            clsArmoryItem amiArmoryItem = null;
            clsPickItem pikPickItem = null;

            // The store is cleared even when no upgrades are left. A player with zero or negative
            // upgrades therefore sees an empty store and the method returns false.
            pitUpgradeStore.lstPickItems.Clear();
            if (0 < lngPlayerUpgrades)
            { 
                for (lngIndex = 0; lngIndex < lstWeapons.Count; lngIndex++)
                {
                    amiArmoryItem = lstWeapons[lngIndex];
                    if (IsUpgradeAvailable(amiArmoryItem.lngPickItemType, lngPlayerLevel))
                    {
                        // Each store entry is built from the belt weapon's model. It is placed at
                        // x 0, at the display shell's bottom Y minus 8 and at the shell's Z.
                        pikPickItem = new clsPickItem(amiArmoryItem.wpnBeltWeapon.pptWeapon);
                        pikPickItem.msgName = amiArmoryItem.msgName;
                        pikPickItem.pptPickItem.vecPosition 
                            = new Vector3(0, clsAgainstTheDeadGame.cstPickDisplayShellBottomY, clsAgainstTheDeadGame.cstPickDisplayShellZ);
                        pikPickItem.pptPickItem.vecPosition.Y -= 8;

                        // Every entry starts with WeaponBeltSetup. The two shotgun types get a
                        // second SetNextAnimation call with WeaponBeltL1Setup further down.
                        pikPickItem.pptPickItem.SetNextAnimation("WeaponBeltSetup", 1);
                        pikPickItem.lngPrice = amiArmoryItem.lngUpgradePrice;
                        pikPickItem.lngPickItemType = amiArmoryItem.lngPickItemType;
                        // lngEffect01 carries the belt weapon's damage, so the store can show it
                        // next to the price.
                        pikPickItem.lngEffect01 = amiArmoryItem.wpnBeltWeapon.lngDamage;
                        if (pikPickItem.lngPickItemType == clsLevelScriptMgr.cstNPCharType.cstRemingtonShotgun || 
                            pikPickItem.lngPickItemType == clsLevelScriptMgr.cstNPCharType.cstMossbergShotgun)
                        {
                            pikPickItem.pptPickItem.SetNextAnimation("WeaponBeltL1Setup", 1);
                        } //if
                        pikPickItem.blnComesFromArmory = true;

                        pitUpgradeStore.lstPickItems.Add(pikPickItem);
                        // Becomes true once at least one entry is listed. It stays false when
                        // nothing qualifies.
                        blnReturn = true;
                    } //if
                } //for lngIndex
            } //if
            return blnReturn;
        } //SetUpgradeStore

        // *************************************************************************************
        public bool SetDowngradeStore(
            ref clsPickItemList pitDowngradeStore, int lngPlayerLevel)
        {
            bool blnReturn = false;
            int lngIndex = 0;
            clsArmoryItem amiArmoryItem = null;
            clsPickItem pikPickItem = null;

            // Unlike the upgrade store, this list is filled regardless of the player's upgrade
            // count. Prices come from lngDowngradePrice.
            pitDowngradeStore.lstPickItems.Clear();
            for (lngIndex = 0; lngIndex < lstWeapons.Count; lngIndex++)
            {
                amiArmoryItem = lstWeapons[lngIndex];
                if (IsDowngradeAvailable(amiArmoryItem.lngPickItemType, lngPlayerLevel))
                {
                    pikPickItem = new clsPickItem(amiArmoryItem.wpnBeltWeapon.pptWeapon);
                    pikPickItem.msgName = amiArmoryItem.msgName;
                    pikPickItem.pptPickItem.vecPosition 
                        = new Vector3(0, clsAgainstTheDeadGame.cstPickDisplayShellBottomY, clsAgainstTheDeadGame.cstPickDisplayShellZ);
                    pikPickItem.pptPickItem.vecPosition.Y -= 8;
                    pikPickItem.pptPickItem.SetNextAnimation("WeaponBeltSetup", 1);
                    pikPickItem.lngPrice = amiArmoryItem.lngDowngradePrice;
                    pikPickItem.lngPickItemType = amiArmoryItem.lngPickItemType;
                    pikPickItem.lngEffect01 = amiArmoryItem.wpnBeltWeapon.lngDamage;
                    pikPickItem.blnComesFromArmory = true;
                    if (pikPickItem.lngPickItemType == clsLevelScriptMgr.cstNPCharType.cstRemingtonShotgun || 
                        pikPickItem.lngPickItemType == clsLevelScriptMgr.cstNPCharType.cstMossbergShotgun)
                    {
                        pikPickItem.pptPickItem.SetNextAnimation("WeaponBeltL1Setup", 1);
                    } //if

                    pitDowngradeStore.lstPickItems.Add(pikPickItem);
                    blnReturn = true;
                } //if
            } //for lngIndex
            return blnReturn;
        } //SetDowngradeStore

        // *************************************************************************************
        // This function verifies if an upgrade is available for a specific weapon in
        // regards of the player current level.
        private bool IsUpgradeAvailable(
            clsLevelScriptMgr.cstNPCharType lngPickItemType, int lngPlayerLevel)
        {
            // Only two types can ever be upgrades: the SigSauer and the Mossberg shotgun. Any
            // other type falls through the switch and returns false. The loops do not stop at a
            // match, so every entry is scanned.
            bool blnReturn = false;
            clsArmoryItem amiArmoryItem = null;

            switch (lngPickItemType)
            {
                // The SigSauer is offered from level 1 once the player owns the pistol.
                case clsLevelScriptMgr.cstNPCharType.cstSigSauer:
                    if (0 < lngPlayerLevel)
                    {
                        foreach (clsArmoryItem amiItem in lstWeapons)
                        {
                            amiArmoryItem = amiItem;
                            if (amiArmoryItem.lngPickItemType == 
                                clsLevelScriptMgr.cstNPCharType.cstBeretta && amiArmoryItem.blnPlayerHasIt)
                            {
                                blnReturn = true;
                            } //if
                        } //foreach
                    } //if
                    break;
                // 5 < lngPlayerLevel means level 6 or above. With an owned Remington, level 5
                // returns false and level 6 returns true. Whether the Mossberg itself is already
                // owned is not checked here.
                case clsLevelScriptMgr.cstNPCharType.cstMossbergShotgun:
                    if (5 < lngPlayerLevel)
                    {
                        foreach (clsArmoryItem amiItem in lstWeapons)
                        {
                            amiArmoryItem = amiItem;
                            if (amiArmoryItem.lngPickItemType ==
                                clsLevelScriptMgr.cstNPCharType.cstRemingtonShotgun && 
                                amiArmoryItem.blnPlayerHasIt)
                            {
                                blnReturn = true;
                            } //if
                        } //foreach
                    } //if
                    break;
            } //switch
            return blnReturn;
        } //IsUpgradeAvailable

        // *************************************************************************************
        // This function verifies if a Downgrade is available for a specific weapon.
        private bool IsDowngradeAvailable(
            clsLevelScriptMgr.cstNPCharType lngPickItemType, int lngPlayerLevel)
        {
            // Only the Beretta and the Remington can be offered back. Each is gated solely by
            // ownership of its counterpart, and every other type returns false.
            bool blnReturn = false;
            clsArmoryItem amiArmoryItem = null;

            switch (lngPickItemType)
            {
                // The pistol may be bought back only while the SigSauer is owned; shotgun likewise
                // requires the Mossberg.
                case clsLevelScriptMgr.cstNPCharType.cstBeretta:
                    foreach (clsArmoryItem amiItem in lstWeapons)
                    {
                        amiArmoryItem = amiItem;
                        if (amiArmoryItem.lngPickItemType ==
                            clsLevelScriptMgr.cstNPCharType.cstSigSauer && amiArmoryItem.blnPlayerHasIt)
                        {
                            blnReturn = true;
                        } //if
                    } //foreach
                    break;
                case clsLevelScriptMgr.cstNPCharType.cstRemingtonShotgun:
                    foreach (clsArmoryItem amiItem in lstWeapons)
                    {
                        amiArmoryItem = amiItem;
                        if (amiArmoryItem.lngPickItemType ==
                            clsLevelScriptMgr.cstNPCharType.cstMossbergShotgun && 
                            amiArmoryItem.blnPlayerHasIt)
                        {
                            blnReturn = true;
                        } //if
                    } //foreach
                    break; 
            } //switch
            return blnReturn;
        } //IsDowngradeAvailable

        // *************************************************************************************
        // This function verifies if the player owns a specific item

        public bool HasItem(clsLevelScriptMgr.cstNPCharType lngItemType)
        {
            // Returns the ownership flag of the first entry with this pick type and stops there
            // even if that entry is unowned. It returns false when no entry matches.
            bool blnReturn = false;

            foreach (clsArmoryItem amiItem in lstWeapons)
            {
                if (lngItemType == amiItem.lngPickItemType)
                {
                    blnReturn = amiItem.blnPlayerHasIt;
                    break;
                } //if
            } //foreach
            return blnReturn;
        } //HasItem

        // *************************************************************************************
        // This function verifies if the player owns an item of a specific type.

        public bool HasWeaponType(clsAgainstTheDeadGame.cstWeapon lngWeaponType)
        {
            // Unlike HasItem, this keeps searching past unowned matches. It is true if any entry
            // of the weapon type is owned.
            bool blnReturn = false;

            foreach (clsArmoryItem amiItem in lstWeapons)
            {
                if (lngWeaponType == amiItem.lngWeaponType && amiItem.blnPlayerHasIt)
                {
                    blnReturn = true;
                    break;
                } //if
            } //foreach
            return blnReturn;
        } //HasWeaponType

        // *************************************************************************************
        // This function gives a specific weapon to the player.
        public bool GiveWeaponToPlayer(
            clsAgainstTheDeadGame.cstWeapon lngWeaponType, 
            clsLevelScriptMgr.cstNPCharType lngPickItemType)
        {
            // Works in two passes. The first pass finds the first entry that matches both the
            // weapon type and the pick type; if there is none, nothing changes and false is
            // returned. The second pass sets ownership on the found entry.
            bool blnReturn = false;
            int lngIndex = -1;
            int lngIter = 0;

            for (lngIter = 0; lngIter < lstWeapons.Count; lngIter++)
            {
                if (lstWeapons[lngIter].lngWeaponType == lngWeaponType && 
                    lstWeapons[lngIter].lngPickItemType == lngPickItemType)
                { 
                    lngIndex = lngIter;
                    blnReturn = true;
                    break;
                } //if
            } //for lngIter

            if (blnReturn)
            {
                for (lngIter = 0; lngIter < lstWeapons.Count; lngIter++)
                {
                    // Clears ownership for every entry of the same weapon type, then the next
                    // check re-marks the chosen one. Example: entries A and B of one type and C of
                    // another, with A owned; giving B leaves A false, B true and C untouched.
                    if (lstWeapons[lngIter].lngWeaponType == lngWeaponType)
                        lstWeapons[lngIter].blnPlayerHasIt = false;

                    if (lngIter == lngIndex) lstWeapons[lngIter].blnPlayerHasIt = true;
                } //for lngIter
            } //if
            return blnReturn;
        } //GiveWeaponToPlayer

        // *************************************************************************************
        public int PlayerDamageByType(clsAgainstTheDeadGame.cstWeapon lngWeaponType, 
            out string strWeaponName)
        {
            // Reports the damage of the first owned entry of the weapon type, taken from its
            // player copy. It returns 0 and an empty name when nothing of that type is owned.
            int lngReturn = 0;

            strWeaponName = "";
            foreach (clsArmoryItem amiItem in lstWeapons)
            {
                if (amiItem.lngWeaponType == lngWeaponType && amiItem.blnPlayerHasIt)
                {
                    lngReturn = amiItem.wpnPlayerWeapon.lngDamage;
                    strWeaponName = amiItem.strWeaponName;
                    // The message text, when present, takes precedence over strWeaponName.
                    if (amiItem.msgName != null)
                    {
                        strWeaponName = amiItem.msgName.strMessage;
                    } //if
                    break;
                } //if
            } //foreach
            return lngReturn;
        } //PlayerDamageByType

        // *************************************************************************************

    } //clsArmory
} //AgainstTheDead
