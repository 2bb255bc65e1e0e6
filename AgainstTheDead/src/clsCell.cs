/*
 * Holds the wall pieces of one grid cell and draws each piece that exists and whose bit is set in
 * the lngDrawMode mask. Ceiling and floor pieces are drawn once. Each side wall is drawn once with
 * its own transform and then repeated lngVertIterations times, using matrices taken from the
 * caller's list. When an extension piece is set for a side, it replaces the base wall for those
 * repeats. All four sides share the one list, so the list must hold at least one more entry than
 * the largest iteration count.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using System.Collections.Generic;

namespace AgainstTheDead
{
    class clsCell
    {
        public Matrix mtxWallCellWorld = Matrix.Identity;
        public Matrix mtxFloorCellWorld = Matrix.Identity;
        public Vector3 vecPosition = new Vector3(0, 0, 0);
        public Vector3 vecPositionDelta = new Vector3(0, 0, 0);
        public float dblLightPercent = 0f;
        public Vector4 vecSurroundLightPrcnt = new Vector4(1f, 1f, 1f, 1f);
        public bool blnOKToDraw = true;
        public bool blnIsFloor = true;
        public int lngBuildingHeight = 0;   //* -1 being nothing
                                            //* 0 being floor
                                            //* 1 being 2nd level
                                            //* 2 being 3rd level
                                            //* 3 being field
        public int lngRefreshID = -1;
        public cstDrawMode lngDrawMode = cstDrawMode.cstFullDraw;
        /// <summary>
        /// Each face has its own power-of-two bit, so faces combine by addition: cstNoFloor is
        /// 1+4+8+16+32 = 61 and cstFullDraw is 63, and the draw tests AND the mask against a single
        /// face bit.
        /// </summary>
        public enum cstDrawMode
        {
            cstNone = 0,
            cstCeiling = 1,
            cstFloor = 2,
            cstNorth = 4,
            cstSouth = 8,
            cstEast = 16,
            cstWest = 32,
            cstJustCeilingAndFloor = cstCeiling + cstFloor,
            cstNoFloor = cstCeiling + cstNorth + cstSouth + cstEast + cstWest,
            cstNoCeiling = cstFloor + cstNorth + cstSouth + cstEast + cstWest,
            cstFullDraw = cstCeiling + cstFloor + cstNorth + cstSouth + cstEast + cstWest
        };
        public clsCellWall wllNorth = null;
        public clsCellWall wllSouth = null;
        public clsCellWall wllEast = null;
        public clsCellWall wllWest = null;
        public clsCellWall wllCeiling = null;
        public clsCellWall wllFloor = null;
        //* --> Floor Exts
        public clsCellWall wllFlrExt1 = null;
        //* => Wall Exts
        public clsCellWall wllNorthExt = null;
        public clsCellWall wllSouthExt = null;
        public clsCellWall wllEastExt = null;
        public clsCellWall wllWestExt = null;


        public clsCell()
        {
        }

        public void DrawModel(Matrix mtxVertIteration, Matrix mtxView, Matrix mtxProjection,
                                                            ref List<Matrix> lstVertITerations)
        {
            int lngCounter2 = 0;

            // Only mtxView and mtxProjection are handed to the pieces, and the ceiling gets no
            // repeats.
            if (wllCeiling != null && (lngDrawMode & cstDrawMode.cstCeiling) != 0)
            {
                wllCeiling.DrawModel(mtxView, mtxProjection);
            }

            // The floor bit controls both the floor and its extension, and each is checked for
            // null on its own, so an extension can draw without a base floor.
            if ((lngDrawMode & cstDrawMode.cstFloor) != 0)
            {
                if (wllFloor != null) { wllFloor.DrawModel(mtxView, mtxProjection); }
                if (wllFlrExt1 != null) { wllFlrExt1.DrawModel(mtxView, mtxProjection); }
            }

            if (wllNorth != null && (lngDrawMode & cstDrawMode.cstNorth) != 0)
            {
                wllNorth.DrawModel(mtxView, mtxProjection);
                // Repeats run from index 1 through lngVertIterations inclusive, so a count of 2
                // reads list entries 1 and 2, and a count of 0 or below draws nothing extra. Entry
                // 0 is never read here, and a list that is too short throws
                // ArgumentOutOfRangeException.
                for (lngCounter2 = 1; !(lngCounter2 > wllNorth.lngVertIterations); lngCounter2++)
                {
                    if (wllNorthExt != null)
                    {
                        wllNorthExt.DrawModel(mtxView, mtxProjection, lstVertITerations[lngCounter2]);
                    }
                    else
                    {
                        wllNorth.DrawModel(mtxView, mtxProjection, lstVertITerations[lngCounter2]);
                    }
                }
            }
            // South, east and west follow the north pattern, each using its own iteration count
            // against the same shared list.
            if (wllSouth != null && (lngDrawMode & cstDrawMode.cstSouth) != 0)
            {
                wllSouth.DrawModel(mtxView, mtxProjection);
                for (lngCounter2 = 1; !(lngCounter2 > wllSouth.lngVertIterations); lngCounter2++)
                {
                    if (wllSouthExt != null)
                    {
                        wllSouthExt.DrawModel(mtxView, mtxProjection, lstVertITerations[lngCounter2]);
                    }
                    else
                    {
                        wllSouth.DrawModel(mtxView, mtxProjection, lstVertITerations[lngCounter2]);
                    }
                }
            }
            if (wllEast != null && (lngDrawMode & cstDrawMode.cstEast) != 0)
            {
                wllEast.DrawModel(mtxView, mtxProjection);
                for (lngCounter2 = 1; !(lngCounter2 > wllEast.lngVertIterations); lngCounter2++)
                {
                    if (wllEastExt != null)
                    {
                        wllEastExt.DrawModel(mtxView, mtxProjection, lstVertITerations[lngCounter2]);
                    }
                    else
                    {
                        wllEast.DrawModel(mtxView, mtxProjection, lstVertITerations[lngCounter2]);
                    }
                }
            }
            if (wllWest != null && (lngDrawMode & cstDrawMode.cstWest) != 0)
            {
                wllWest.DrawModel(mtxView, mtxProjection);
                for (lngCounter2 = 1; !(lngCounter2 > wllWest.lngVertIterations); lngCounter2++)
                {
                    if (wllWestExt != null)
                    {
                        wllWestExt.DrawModel(mtxView, mtxProjection, lstVertITerations[lngCounter2]);
                    }
                    else
                    {
                        wllWest.DrawModel(mtxView, mtxProjection, lstVertITerations[lngCounter2]);
                    }
                }
            }
        }
    }
}
