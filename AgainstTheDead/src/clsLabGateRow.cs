/*
 * Describes one gate section from lngGateLabZ up to lngSectionEndZ. For crossover rows, the
 * constructor picks a random fail-safe Z and a random key Z after it, while non-crossover rows
 * keep -1 for both.
 */
using System;

namespace AgainstTheDead
{
    internal class clsLabGateRow
    {
        // *************************************************************************************
        public int lngGateLabZ = -1;           //Lab Z
        public int lngSectionEndZ = -1;           //Lab Z
        public int lngSectionLength = -1;      //Canvas height
        public int lngFailSafeZ = -1;          //Lab Z
        public bool blnIsCrossOver = true;     //Pass threw one of the two main walls
        public int lngEntranceIterX = 0;       
        public int lngGateIterX = 0;           
        public int lngKeyLabZ = -1;            //Lab Z
        public cls3DMapSpecialCell mclKeyLocation = new cls3DMapSpecialCell(-1, -1, -1, clsAgainstTheDeadGame.cst3DMapSpcCellGateKey);

        // *************************************************************************************
        public clsLabGateRow(
            int GateLabZ, int SectionEndZ, bool IsCrossOver, int EntranceIterX, int GateIterX,
            ref Random rndRandomMgr)
        {
            lngGateLabZ = GateLabZ;
            lngSectionEndZ = SectionEndZ;
            lngSectionLength = lngSectionEndZ - lngGateLabZ;
            blnIsCrossOver = IsCrossOver;
            lngEntranceIterX = EntranceIterX;
            lngGateIterX = GateIterX;
            if (IsCrossOver)
            {
                // Example: gate 20 and end 40 give length 20. The fail-safe Z is 20 + Next(0, 10)
                // + 6, so between 26 and 35. The key Z is then drawn from fail-safe + 1 up to 39.
                lngFailSafeZ = lngGateLabZ + rndRandomMgr.Next(0, lngSectionLength / 2) +
                    (lngSectionLength * 3 / 10);
                lngKeyLabZ = rndRandomMgr.Next(lngFailSafeZ + 1, SectionEndZ);
            } //if
        } //clsLabGateRow

        // *************************************************************************************
    } //clsLabGateRow
} //AgainstTheDead
