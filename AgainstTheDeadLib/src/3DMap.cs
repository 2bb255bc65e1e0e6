/*
 * Holds the level map as nested lists and the level script that paces spawning along it. A
 * cls3DMap has floors, each floor has rows and each row has cells, so MaxCoords reads the grid
 * size straight from list counts: Y counts floors, Z counts rows and X counts cells. Each cell
 * stores a wall type per side, ceiling and floor, plus a building height and per-side iteration
 * counts. Special cells are addressed by X, Y and Z indices with an integer type.
 * clsLevelScriptMgr keeps the script items, and SetIndex maps the player's row onto one of them,
 * reporting when the active item changes.
 */
using System;
using System.Resources;
using System.Collections.Generic;
using System.Linq;

namespace AgainstTheDead
{
    public class cls3DMap
    {
        public bool blnReplaceWallsWithWindows = true;
        public List<cls3DMapFloor> lstFloors = new List<cls3DMapFloor>();
        public List<cls3DMapSpecialCell> lstSpecialCells = new List<cls3DMapSpecialCell>();

        /// <summary>
        /// Reports the grid extents through the ref arguments. Y is the number of floors, Z is the
        /// most rows on any floor and X is the most cells in any row. Two floors of 3 and 5 rows,
        /// with rows of up to 8 cells, give X 8, Y 2, Z 5. With no floors, all three are 0.
        /// </summary>
        public void MaxCoords(ref int lngMaxX, ref int lngMaxY, ref int lngMaxZ)
        {
            lngMaxX = 0;
            lngMaxY = lstFloors.Count;
            lngMaxZ = 0;

            foreach (cls3DMapFloor A in lstFloors)
            {
                if (lngMaxZ < A.lstRows.Count)
                    lngMaxZ = A.lstRows.Count;

                foreach (cls3DMapRow B in A.lstRows)
                {
                    if (lngMaxX < B.lstCells.Count)
                        lngMaxX = B.lstCells.Count;
                }
            }
        }
    }
    /// <summary>
    /// Pacing settings for one stretch of the level, taking effect from lngStartRow, with the
    /// critters that may spawn there.
    /// </summary>
    public class clsLevelScriptItem
    {
        public int lngStartRow = 0;
        public int lngStandardCrowd = 4;
        public int lngPenaltyCrowd = 0;
        public int lngBackStabberRate = 3;
        public int lngSpawnGap = 30;
        public int lngRowIncrement = 1;
        public int lngMaxConcurrentNPC = 7;
        public int lngBossIndex = -1;
        public List<clsLevelCritter> lstCritters = new List<clsLevelCritter>();
    }
    /// <summary>
    /// Level script: map size defaults, wall types, boss mobs and the script items that SetIndex
    /// chooses between.
    /// </summary>
    public class clsLevelScriptMgr
    {
        public int lngMaxX = 6;
        public int lngMaxY = 1;
        public int lngMaxZ = 12;

        public int lngBossGroundZ = 6;

        public int lngLabSectionLength = 10;
        public int lngLabIterationsXCount = 2;
        /// <summary>
        /// Index of the active script item. Because it starts at -1, the first SetIndex call always
        /// reports a change.
        /// </summary>
        public int lngCurrentIndex = -1;
        public cls3DMapCell.cstWallType wllAsphaltFloor = cls3DMapCell.cstWallType.cstAsphalt;
        public List<cls3DMapCell.cstWallType> lstWallTypes = new List<cls3DMapCell.cstWallType>();
        public List<clsLevelBossMob> lstLevelBossMobs = new List<clsLevelBossMob>();

        public List<clsLevelScriptItem> lstLevelRows = new List<clsLevelScriptItem>();

        /// <summary>
        /// Picks the item whose range holds lngPlayerRow and returns true only when that differs
        /// from the current index. The test compares against the next item's start, so items must
        /// be ordered by ascending lngStartRow. With starts 0, 20 and 50, row 25 gives 1, row 60
        /// gives the last item 2, and row -5 gives 0.
        /// </summary>
        public bool SetIndex(int lngPlayerRow)
        {
            bool blnChanged = false;
            int lngValueOut = 0;
            // An empty list leaves the result at 0, so the index becomes 0 even when there are no
            // items.
            for (int X = 0; X < lstLevelRows.Count; X++)
            {
                if (X < lstLevelRows.Count - 1)
                {
                    if (lngPlayerRow < lstLevelRows[X + 1].lngStartRow)
                    {
                        lngValueOut = X;
                        break;
                    }
                }
                else lngValueOut = X;
            }

            if (lngCurrentIndex != lngValueOut)
            {
                lngCurrentIndex = lngValueOut;
                blnChanged = true;
            }
            return blnChanged;
        }

        public enum cstNPCharType
        {
            cstNone = 0,
            cstRandom = 1,
            cstZombie01A = 2,
            cstZombie01B = 3,
            cstZombie01C = 4,
            cstZombie01D = 5,
            cstZombie02A = 6,
            cstZombie02D = 7,
            cstThalia = 8,
            cstGateKey = 9,
            cstBulletCase09mm = 10,
            cstBulletCase12ga = 11,
            cstHealthPack01 = 12,
            cstBeretta = 13,
            cstSigSauer = 14,
            cstRemingtonShotgun = 15,
            cstMossbergShotgun = 16,
        }
    }
    public class cls3DMapFloor
    {
        public List<cls3DMapRow> lstRows = new List<cls3DMapRow>();
    }
    /// <summary>
    /// One grid cell: a wall type per side, ceiling and floor, one further type field, a building
    /// height and per-side iteration counts.
    /// </summary>
    public class cls3DMapCell
    {
        public cstWallType wltNorth = cstWallType.cstNone;
        public cstWallType wltSouth = cstWallType.cstNone;
        public cstWallType wltEast = cstWallType.cstNone;
        public cstWallType wltWest = cstWallType.cstNone;
        public cstWallType wltCeiling = cstWallType.cstNone;
        public cstWallType wltFloor = cstWallType.cstNone;
        public cstWallType wltFlrExt1 = cstWallType.cstNone;
        public int lngBuildingHeight = 0;
        public int lngNorthVertIteration = 0;
        public int lngSouthVertIteration = 0;
        public int lngEastVertIteration = 0;
        public int lngWestVertIteration = 0;

        /// <summary>
        /// Each location is a single distinct bit value.
        /// </summary>
        public enum cstWallLocation
        {
            cstCeiling = 1,
            cstFloor = 2,
            cstNorth = 4,
            cstSouth = 8,
            cstEast = 16,
            cstWest = 32,
        }
        public enum cstWallType
        {
            cstNone = 0,
            cstAsphalt = 1,
            cstAsphalt02 = 2,
            cstBalk = 3,
            cstWoodFloor = 4,
            cstOfficeCeiling = 5,
            cstOfficeWall01 = 6,
            cstPoliceWall01 = 7,
            cstYellowWall01 = 8,
            cstBrownWall01 = 9,
            cstBrownWall02 = 10,
            cstRedWall01 = 11,
            cstRedWall02 = 12,
            cstGreyWall01 = 13,
            cstCyanWall01 = 14,
            cstDarkGreyWall01 = 15,
            cstDarkGreyWall02 = 16,
            cstBrickWall01 = 17,
            cstGate = 18,
            cstCounterTable = 19,
            cstHiFloor = 20,
            cstHiWoodFloor = 21,
            cstHiOfficeCeiling = 22,
            cstLandingWall = 23,
            cstElevatorGate = 24,
            cstElevatorWall = 25,
            cstElevatorCeiling = 26,
            cstMuseumInnerWall = 27,
            cstMuseumOutterWall = 28,
            cstClipBlackWall01 = 29,
            cstClipBlackWall02 = 30,
            cstClipBlackCeiling01 = 31,
            cstClipBlackFloor01 = 32,
            cstSideWalk0001 = 33,
            cstSideWalk0010 = 34,
            cstSideWalk0100 = 35,
            cstSideWalk0101 = 36,
            cstSideWalk0110 = 37,
            cstSideWalk1000 = 38,
            cstSideWalk1001 = 39,
            cstSideWalk1010 = 40,
            cstSideWalk0002 = 41,
            cstSideWalk0020 = 42,
            cstSideWalk0200 = 43,
            cstSideWalk2000 = 44,
        }
    }
    /// <summary>
    /// Marks one cell by its X, Y and Z indices in the map grid, with an integer type.
    /// </summary>
    public class cls3DMapSpecialCell
    {
        public int lngIndexX = 0;
        public int lngIndexY = 0;
        public int lngIndexZ = 0;
        public int lngType = 0;
        public cls3DMapSpecialCell()
        {
            lngIndexX = 0;
            lngIndexY = 0;
            lngIndexZ = 0;
        }
        public cls3DMapSpecialCell(int IndexX, int IndexY, int IndexZ, int CellType)
        {
            lngIndexX = IndexX;
            lngIndexY = IndexY;
            lngIndexZ = IndexZ;
            lngType = CellType;
        }
    }
}
