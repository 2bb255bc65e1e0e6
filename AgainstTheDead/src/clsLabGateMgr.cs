/*
 * Splits the lab along Z into gate sections kept in lstGateRows. Crossover sections each carry a
 * gate row, a random fail-safe row and a random key row. lstGates separately tracks individual
 * gate cells while they open. DefineGates rebuilds the sections; IsGateRow, IsFailSafeRow and
 * SetKeyLabZ look rows up by Z; FindGate finds gate cells by coordinates; UpdateGates advances
 * opening on each call and drops gates that are fully open. Exceptions in FindGate and UpdateGates
 * are caught into strErrors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AgainstTheDead
{
    internal class clsLabGateMgr
    {
        // *************************************************************************************
        public List<clsLabGateItem> lstGates = new List<clsLabGateItem>();

        // *************************************************************************************
        public List<clsLabGateRow> lstGateRows = new List<clsLabGateRow>();

        // *************************************************************************************
        private string strErrors = "";

        // *************************************************************************************
        // This subroutine is used to define wich cells would be clsLabGateRow entities.
        public void DefineGates(int lngLabSectionLength, int lngLabMaxZ, int lngBossGroundZ,
            int lngIterationsX, int lngSpecialGateCase, ref Random rndRandomMgr)
       {
            int lngIter = 0;
            int lngGateGap = 0;
            int lngCurrGateZ = 0;
            int lngIterToGateZ = 0;
            int lngSectionOffset = clsAgainstTheDeadGame.cstBossGateDefaultZDiv2;            
           
            // Both lists are cleared, so calling this again replaces the previous layout entirely,
            // including any gates still opening.
            lstGateRows.Clear();
            lstGates.Clear();
            
            //Look for Switch
            switch (lngSpecialGateCase)
            { 
                case 1: lngSectionOffset = clsAgainstTheDeadGame.cstBossGateLevel4ZDiv2; break;
            } //switch
            
            // A boss ground at Z 2 or below forces the first section to start at 0, whatever the
            // special case chose.
            if (lngBossGroundZ <= 2) lngSectionOffset = 0;
            
            //Divide the map in gate sections
            if (lngBossGroundZ < lngLabMaxZ && 
                0 < lngLabSectionLength && lngLabSectionLength < lngLabMaxZ - lngBossGroundZ)
            {
                // Example: max Z 100, boss Z 10 and section length 20. The gap is 90 / 20 = 4
                // sections, and the first gate Z is 100 - 80 = 20. Because 10 < 20, a
                // non-crossover row from the offset to 20 is added first. The loop then adds
                // crossover rows 20–40, 40–60, 60–80 and 80–100.
                lngGateGap = (lngLabMaxZ - lngBossGroundZ) / lngLabSectionLength;
                lngCurrGateZ = lngLabMaxZ - (lngGateGap * lngLabSectionLength);

                if (lngBossGroundZ < lngCurrGateZ)
                {                    
                    // This leading row is not a crossover, so it gets no fail-safe or key row. Its
                    // start is the section offset, not the boss ground Z.
                    lstGateRows.Add(new clsLabGateRow(
                        lngSectionOffset, lngCurrGateZ, false, lngIterToGateZ, lngIterToGateZ, 
                        ref rndRandomMgr));
                } //if

                for (lngIter = 0; lngIter < lngGateGap; lngIter++)
                {
                    lngIterToGateZ += 1;
                    // The iteration index counts 1, 2, … and wraps to 0 on reaching
                    // lngIterationsX. With 3 iterations the four rows above get 1, 2, 0, 1.
                    if (lngIterationsX <= lngIterToGateZ) lngIterToGateZ = 0;

                    lstGateRows.Add(new clsLabGateRow(
                        lngCurrGateZ, (lngCurrGateZ + lngLabSectionLength), true, 
                        lngIterToGateZ, lngIterToGateZ, ref rndRandomMgr));
                    lngCurrGateZ += lngLabSectionLength;
                } //for lngIter
            }
            else
            {
                // When the lab is too short for sections, or the inputs are out of range, the
                // whole lab becomes one crossover row from 0 to max Z.
                lstGateRows.Add(new clsLabGateRow(0, lngLabMaxZ, true, lngIterToGateZ, lngIterToGateZ,
                    ref rndRandomMgr));
            } //if
        } //DefineGates

        // *************************************************************************************
        // This function state if a Lab row is a gate row, if it is a 
        // clsLabGateRow entity it would return the lngKeyLevel where 0 is the entrance 
        // and the lngGateGap the boss ground.

        public bool IsGateRow(int lngLabZ, out int lngKeyLevel)
        {
            // Z 0 is never a gate row. A match yields key level Count minus index: with 5 rows,
            // the first row gives 5 and the last gives 1. Otherwise the key level stays -1.
            bool blnReturn = false;
            int lngIter = 0;
            lngKeyLevel = -1;

            if (lngLabZ != 0)
            {
                for (lngIter = 0; lngIter < lstGateRows.Count; lngIter++)
                {
                    if (lstGateRows[lngIter].lngGateLabZ == lngLabZ)
                    {
                        lngKeyLevel = (lstGateRows.Count - lngIter);
                        blnReturn = true;
                        break;
                    } //if                    
                } //for lngIter
            } //if
            return blnReturn;
        } //IsGateRow

        // *************************************************************************************
        // This function state if a Lab row is a fail safe row

        public bool IsFailSafeRow(int lngLabZ)
        {
            bool blnReturn = false;
            int lngIter = 0;
            
            // Z 0 never counts. Only crossover rows have a fail-safe Z other than -1.
            if (lngLabZ != 0)
            {
                for (lngIter = 0; lngIter < lstGateRows.Count; lngIter++)
                {
                    if (lstGateRows[lngIter].lngFailSafeZ == lngLabZ)
                    {
                        blnReturn = true;
                        break;
                    } //if                    
                } //for lngIter
            } //if
            return blnReturn;
        } //IsFailSafeRow

        // *************************************************************************************
        public bool SetKeyLabZ(int lngLabX, int lngLabY, int lngLabZ, int lngIterationX)
        {
            bool blnReturn = false;
            int lngIter = 0;

            // The key cell is recorded in the first row whose key Z and gate iteration both match.
            // The method returns false if none do.
            if (lngLabZ != 0)
            {
                for (lngIter = 0; lngIter < lstGateRows.Count; lngIter++)
                {
                    if (lstGateRows[lngIter].lngKeyLabZ == lngLabZ)
                    {
                        if (lstGateRows[lngIter].lngGateIterX == lngIterationX)
                        {
                            lstGateRows[lngIter].mclKeyLocation.lngIndexX = lngLabX;
                            lstGateRows[lngIter].mclKeyLocation.lngIndexY = lngLabY;
                            lstGateRows[lngIter].mclKeyLocation.lngIndexZ = lngLabZ;  
                            blnReturn = true;
                            break;
                        } //if
                    } //if                    
                } //for lngIter
            } //if
            return blnReturn;
        } //SetKeyLabZ

        // *************************************************************************************
        //This function finds a gate item in the gates list

        public clsLabGateItem FindGate(int lngLabX, int lngLabY, int lngLabZ, 
            ref int lngWallSpecialIndex)
        {
            int lngIndex = 0;
            clsLabGateItem gitGateItem = null;

            try
            { 
                //Find Lab Gate Item

                for (lngIndex = 0; lngIndex < lstGates.Count; lngIndex++)
                {
                    gitGateItem = lstGates[lngIndex];
                    if (gitGateItem.lngLabX == lngLabX && gitGateItem.lngLabY == lngLabY && 
                        gitGateItem.lngLabZ == lngLabZ)
                    {
                        // lngWallSpecialIndex is written only on a match; otherwise the caller's
                        // value is left as it was.
                        lngWallSpecialIndex = lngIndex;
                        if (gitGateItem.lngKeyLevel < 0)
                        {
                            // A missing key level is filled lazily as Count minus index, so the
                            // value depends on how many gates are listed at the first lookup.
                            gitGateItem.lngKeyLevel = (lstGates.Count - lngIndex);
                        } //if
                        break;
                    } //if
                    // The reset makes the method return null when the loop finishes without a
                    // match.
                    gitGateItem = null;
                } //for lngIndex
            }
            catch (Exception e)
            {
                strErrors = e.Message;
                gitGateItem = null;
            }
            return gitGateItem;
        } //FindGate
        // *************************************************************************************
        // This subroutine is used to update the Gate items.

        public void UpdateGates(ref clsDirectionMgr dirMgrHelper)
        {
            int lngIndex = 0;
            int lngHeading = 0;
            clsLabGateItem gitGateItem = null;

            try
            { 
                if (0 < lstGates.Count)
                {
                    // Iterating from the end means RemoveAt does not shift entries that are still
                    // to be visited.
                    for (lngIndex = (lstGates.Count - 1); 0 <= lngIndex; lngIndex--)
                    {
                        gitGateItem = lstGates[lngIndex];
                        // Gates are removed once their count reaches lngQuarterRound; the others
                        // advance by 10. With a lngQuarterRound of 30, the count goes 10, 20, 30
                        // over three calls and the gate is removed on the fourth.
                        if (dirMgrHelper.lngQuarterRound <= gitGateItem.lngOpenCount)
                        { 
                            lstGates.RemoveAt(lngIndex);
                        }
                        else
                        { 
                            gitGateItem.lngOpenCount += 10;
                            lngHeading = gitGateItem.lngOpenCount;
                            // Translating by -90, rotating, then translating by +90 turns each
                            // leaf about the point x = 90 instead of the origin. The left leaf
                            // uses +count and the right leaf uses -count, so the two swing
                            // opposite ways.
                            gitGateItem.mtxGateRotationLeft = 
                                Matrix.CreateTranslation(-90, 0, 0) * 
                                dirMgrHelper.GetDirectionItem(ref lngHeading).mtxHorzRotation * 
                                Matrix.CreateTranslation(90, 0, 0);

                            // lngHeading is passed by ref, so it is reloaded before the second
                            // lookup instead of reusing whatever the first call left in it.
                            lngHeading = - gitGateItem.lngOpenCount;
                            gitGateItem.mtxGateRotationRight =
                                Matrix.CreateTranslation(-90, 0, 0) * 
                                dirMgrHelper.GetDirectionItem(ref lngHeading).mtxHorzRotation * 
                                Matrix.CreateTranslation(90, 0, 0);
                        } //if
                        // The flag is cleared even on the call that removes the gate, so any other
                        // holder of this item sees it as no longer a wall.
                        gitGateItem.blnIsAWall = false;
                    } //for lngIndex
                } //if
            }
            catch (Exception e)
            {
                strErrors = e.Message;
            }
        } //UpdateGates

        // *************************************************************************************
        public clsLabGateItem GateItem(int lngIndex)
        {
            clsLabGateItem gitReturn = null;
            try
            {
                // Out-of-range indexes, including -1, return null instead of throwing.
                if (0 <= lngIndex && lngIndex < lstGates.Count)
                {
                    gitReturn = lstGates[lngIndex];
                } //if
            }
            catch
            { }
            return gitReturn;
        } //GateItem
        
        // *************************************************************************************
    } //clsLabGateMgr
} //AgainstTheDead
