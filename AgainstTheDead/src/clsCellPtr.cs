/*
 * A mutable pointer into the labyrinth's cell grid that records a depth level, X/Y/Z indices, four
 * directional echo flags, net echo offsets and a draw restriction, plus an optional cell
 * reference. The constructor and SetPtr fill in the position; SetPtr also resets the derived state
 * so an existing instance can be reused. Clone writes a neighbour into a caller-supplied pointer:
 * one level deeper, stepped one cell along +X, +Z, -X or -Z, with the echo offset moved and the
 * opposite-direction echo flag cleared. TrueClone copies the same position verbatim and shares the
 * cell reference.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using AgainstTheDead;

namespace AgainstTheDead
{
    class clsCellPtr
    {
        public int lngLevel = 0;
        public int lngIndexX = 0;
        public int lngIndexY = 0;
        /// <summary>
        /// Z index; Clone changes it for the PZ and NZ directions, while lngIndexY is never
        /// stepped.
        /// </summary>
        public int lngLabIndexZ = 0;
        public bool blnEchoPX = false;
        public bool blnEchoPZ = false;
        public bool blnEchoNX = false;
        public bool blnEchoNZ = false;
        /// <summary>
        /// Net number of Clone steps along X (and lngEchoZ along Z): +1 per PX, -1 per NX, so PX,
        /// PX, NX from 0 leaves 1.
        /// </summary>
        public int lngEchoX = 0;
        public int lngEchoZ = 0;
        public int lngInFulcrum = 3;
        /// <summary>
        /// SetPtr does not reset this flag, so a reused pointer keeps its previous value; both
        /// clone methods copy it.
        /// </summary>
        public bool blnAddCellSides = true;
        /// <summary>
        /// Reset by SetPtr but copied by neither Clone nor TrueClone, so a target pointer keeps its
        /// own mark.
        /// </summary>
        public bool blnMarked = false;
        /// <summary>
        /// Reset to full draw by SetPtr; neither clone method copies it, so the target keeps
        /// whatever restriction it already had.
        /// </summary>
        public clsCell.cstDrawMode lngDrawRestriction = clsCell.cstDrawMode.cstFullDraw;
        public clsCell oMyCell = null;

        // ------------------------------------------
        public clsCellPtr(int Level, int IndexX, int IndexY, int IndexZ, bool EchoPX, bool EchoPZ, bool EchoNX, bool EchoNZ)
        {
            lngLevel = Level;
            lngIndexX = IndexX;
            lngIndexY = IndexY;
            lngLabIndexZ = IndexZ;
            blnEchoPX = EchoPX;
            blnEchoPZ = EchoPZ;
            blnEchoNX = EchoNX;
            blnEchoNZ = EchoNZ;
            oMyCell = null;
        }

        /// <summary>
        /// Unlike the constructor, this also restores the echo offsets, fulcrum count, mark and
        /// draw restriction to their defaults, so stale values from an earlier use do not leak into
        /// the new position.
        /// </summary>
        public void SetPtr(int Level, int IndexX, int IndexY, int IndexZ, bool EchoPX, bool EchoPZ, bool EchoNX, bool EchoNZ)
        {
            lngLevel = Level;
            lngIndexX = IndexX;
            lngIndexY = IndexY;
            lngLabIndexZ = IndexZ;
            blnEchoPX = EchoPX;
            blnEchoPZ = EchoPZ;
            blnEchoNX = EchoNX;
            blnEchoNZ = EchoNZ;

            lngEchoX = 0;
            lngEchoZ = 0;
            lngInFulcrum = 3;
            blnMarked = false;
            lngDrawRestriction = clsCell.cstDrawMode.cstFullDraw;
            oMyCell = null;
        }

        /// <summary>
        /// Writes into an existing pointer, which must not be null. Example: level 2, X 5, EchoX 0,
        /// cloned with cstClonePX, gives level 3, X 6, EchoX 1 and blnEchoNX false.
        /// </summary>
        public void Clone(cstCloneMode lngMode, ref clsCellPtr oCellPtr)
        {
            // General settings.-
            oCellPtr.lngLevel = lngLevel + 1;
            oCellPtr.lngIndexX = lngIndexX;
            oCellPtr.lngIndexY = lngIndexY;
            oCellPtr.lngLabIndexZ = lngLabIndexZ;
            oCellPtr.blnEchoPX = blnEchoPX;
            oCellPtr.blnEchoPZ = blnEchoPZ;
            oCellPtr.blnEchoNX = blnEchoNX;
            oCellPtr.blnEchoNZ = blnEchoNZ;
            oCellPtr.lngEchoX = lngEchoX;
            oCellPtr.lngEchoZ = lngEchoZ;
            oCellPtr.lngInFulcrum = lngInFulcrum;
            oCellPtr.blnAddCellSides = blnAddCellSides;
            // The copy addresses a different cell, so the source's cell reference is not carried
            // over.
            oCellPtr.oMyCell = null;

            // Step towards the clone direction.-
            switch (lngMode)
            {
                case cstCloneMode.cstClonePX:
                    oCellPtr.lngIndexX += 1;
                    oCellPtr.lngEchoX += 1;
                    oCellPtr.blnEchoNX = false;
                    break;

                case cstCloneMode.cstClonePZ:
                    oCellPtr.lngLabIndexZ += 1;
                    oCellPtr.lngEchoZ += 1;
                    oCellPtr.blnEchoNZ = false;
                    break;

                case cstCloneMode.cstCloneNX:
                    oCellPtr.lngIndexX -= 1;
                    oCellPtr.lngEchoX -= 1;
                    oCellPtr.blnEchoPX = false;
                    break;

                case cstCloneMode.cstCloneNZ:
                    oCellPtr.lngLabIndexZ -= 1;
                    oCellPtr.lngEchoZ -= 1;
                    oCellPtr.blnEchoPZ = false;
                    break;
            }
        }

        /// <summary>
        /// Same level and indices with no step, and the cell reference is shared rather than
        /// cleared.
        /// </summary>
        public void TrueClone(clsCellPtr oCellPtr)
        {
            oCellPtr.lngLevel = lngLevel;
            oCellPtr.lngIndexX = lngIndexX;
            oCellPtr.lngIndexY = lngIndexY;
            oCellPtr.lngLabIndexZ = lngLabIndexZ;
            oCellPtr.blnEchoPX = blnEchoPX;
            oCellPtr.blnEchoPZ = blnEchoPZ;
            oCellPtr.blnEchoNX = blnEchoNX;
            oCellPtr.blnEchoNZ = blnEchoNZ;
            oCellPtr.lngEchoX = lngEchoX;
            oCellPtr.lngEchoZ = lngEchoZ;
            oCellPtr.lngInFulcrum = lngInFulcrum;
            oCellPtr.blnAddCellSides = blnAddCellSides;

            oCellPtr.oMyCell = oMyCell;
        }

        /// <summary>
        /// Values 0 to 3 select a step direction in Clone; cstUndefined (4) causes no step.
        /// </summary>
        public enum cstCloneMode
        {
            cstClonePX = 0,
            cstClonePZ = 1,
            cstCloneNX = 2,
            cstCloneNZ = 3,
            cstUndefined = 4,
        }
    }
}
