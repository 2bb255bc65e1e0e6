/*
 * Holds the state of one gate cell in the lab: its X, Y and Z position, its key level, how far it
 * has opened, and one rotation matrix for each of its left and right leaves.
 * clsLabGateMgr.UpdateGates advances these fields on each call.
 */
using Microsoft.Xna.Framework;

namespace AgainstTheDead
{
    internal class clsLabGateItem
    {
        // *************************************************************************************
        //The Cell position in the Lab
        public int lngLabX = -1;

        // *************************************************************************************
        public int lngLabY = -1;

        // *************************************************************************************
        public int lngLabZ = -1;

        // *************************************************************************************
        //Percent opened
        public int lngOpenCount = 0;

        // *************************************************************************************
        public bool blnIsAWall = true;

        // *************************************************************************************
        public int lngKeyLevel = -1;

        // *************************************************************************************
        public Matrix mtxGateRotationLeft = Matrix.Identity;
        
        // *************************************************************************************
        public Matrix mtxGateRotationRight = Matrix.Identity;

        // *************************************************************************************
        public clsLabGateItem(int LabX, int LabY, int LabZ, int KeyLevel)
        {
            // Only coordinates and key level are set here. The gate starts with an open count of
            // 0, counts as a wall, and has identity rotations until UpdateGates changes them. A
            // key level of -1 lets FindGate assign one later.
            lngLabX = LabX;
            lngLabY = LabY;
            lngLabZ = LabZ;
            lngKeyLevel = KeyLevel;
        } //clsLabGateItem

        // *************************************************************************************
    } //clsLabGateItem
} //AgainstTheDead
