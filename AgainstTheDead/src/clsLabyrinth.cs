using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;


namespace AgainstTheDead
{

    /// <summary>
    /// Owns the loaded cell array, the wall pools and the two alternating draw lists. DrawModel
    /// uses the world matrices and light that Update last wrote into each listed wall, so walls
    /// drawn without a fresh Update keep the previous frame's values. Every catch in the class
    /// stores the message in strErrors and carries on, so a failing step leaves the object in
    /// whatever partial state it had reached.
    /// </summary>
    class clsLabyrinth
    {

        /// <summary>
        /// Cells indexed [x, floor y, z - lngMapOffsetZ], sized lngMaxX by lngMaxY by lngArrMaxZ.
        /// ReCreate and MoveOneRow put a cell in every slot they reach, but a step that throws
        /// partway leaves empty slots, so readers check for null.
        /// </summary>
        private clsCell[,,] arrLocalCells;
        /// <summary>
        /// Cell counts along X and along floors Y, taken from the map by ReCreate; they also bound
        /// CellItem and IsCoordInsideMap.
        /// </summary>
        public int lngMaxX = 0;
        public int lngMaxY = 0;
        /// <summary>
        /// Depth of the loaded array along Z: the whole map depth when the map is shorter than
        /// lngArrLength, and lngArrLength otherwise.
        /// </summary>
        private int lngArrMaxZ = 0;
        /// <summary>
        /// Full map depth along Z as reported by the map; MoveOneRow uses it to decide when moving
        /// forward must stop.
        /// </summary>
        public int lngLabMaxZ = 0;
        private Vector3 vecPlayerPosition = new Vector3(0f, 0f, 0f);
        /// <summary>
        /// Player cell used as the echo origin and for light distances. X and Z are refreshed only
        /// when Update starts a new echo or a recall, not every frame, and Z counts labyrinth rows,
        /// not array slots.
        /// </summary>
        public int lngPlayerCellX = 0;
        private int lngPlayerCellY = 0;
        private int lngPlayerCellZ = 0;
        public int lngPlayerCellOldZ = -1;
        /// <summary>
        /// Labyrinth row held in array slot 0. A cell at labyrinth row z lives in slot z -
        /// lngMapOffsetZ, while its world position keeps using z, so sliding the window moves
        /// nothing in the world.
        /// </summary>
        public int lngMapOffsetZ = 0;
        public float dblTargetBackGndPosY=0f;
        public float dblTargetBackGndPosZ=-9000f*2.6f;
        /// <summary>
        /// The table divides by this: arrLightPercent[i] = (18 - i) / 18, so distance 0 gives 1, 9
        /// gives 0.5, 18 gives 0, and 19 to 21 give small negative values down to -3/18.
        /// </summary>
        private float dblLightPercentDenominator=18f;
        /// <summary>
        /// One table step, 1/18, used as the size of each component of a cell's
        /// vecSurroundLightPrcnt.
        /// </summary>
        private float dblLightPercentDelta = 0f;
        /// <summary>
        /// Light given to a freshly built cell; it stays at 0 until an echo reaches the cell and
        /// UpdateLightPercent sets it.
        /// </summary>
        private float dblDefaultLightPercent = 0f;
        /// <summary>
        /// Light by Manhattan cell distance from the player for distances 0 to 21;
        /// UpdateLightPercent uses 0 for anything farther.
        /// </summary>
        private float[] arrLightPercent=new float[22];
        /// <summary>
        /// Mode used by the last echo or recall; a different mode from the viewer starts a new list
        /// even when the player has not moved.
        /// </summary>
        private clsAgainstTheDeadGame.cstLabyrinthEchoMode lngPreviousEchoMode = clsAgainstTheDeadGame.cstLabyrinthEchoMode.cstSquareTowardsNZ;
        /// <summary>
        /// Mode frozen for the echo in progress, so a viewer turning mid echo cannot mix two modes
        /// in one batch; AddCellSide reads it for its distance tests.
        /// </summary>
        private clsAgainstTheDeadGame.cstLabyrinthEchoMode lngEchoProcEchoMode = clsAgainstTheDeadGame.cstLabyrinthEchoMode.cstSquareTowardsNZ;
        /// <summary>
        /// Frames left for the running echo: DefineCellsToDrawRound sets 16, each
        /// UpdateEchoProcRound lowers it by one, and the call that reaches 0 appends the side
        /// entries and flips the lists. While it is above 0, Update continues the echo instead of
        /// starting another.
        /// </summary>
        public int lngEchoProcPhase = 0;
        /// <summary>
        /// Ring being expanded; ring n holds the pointers first reached n steps from the player's
        /// cell, and expansion stops at cstEchoSight.
        /// </summary>
        private int lngEchoProcLevel = 0;
        /// <summary>
        /// Start and exclusive end of the batch slice that forms the current ring. When the step
        /// budget runs out inside a ring, the start moves to where the loop stopped and the end
        /// stays.
        /// </summary>
        private int lngEchoProcStartIndex = 0;
        private int lngEchoProcEndIndex = 1;
        /// <summary>
        /// When true, the next UpdateEchoProcRound runs with a budget of 150 instead of 10,
        /// finishes the echo in that same call and clears the flag. Update also leaves blnEchoEmpty
        /// false while it is set, so the first ring is never postponed.
        /// </summary>
        public bool blnEchoProcExpress = false;
        /// <summary>
        /// Copied from the map by ReCreate; when true, SetCellWalls adds the overlay walls for
        /// office and museum inner walls.
        /// </summary>
        public bool blnReplaceWallsWithWindows = true;
        /// <summary>
        /// Batch size at which the running echo is told to finish on its next call, which bounds
        /// both the work per echo and the list length.
        /// </summary>
        public int lngMaxCellsToUpdate = clsAgainstTheDeadGame.cstMaxCellsToUpdateStd;
        /// <summary>
        /// Fade factor from 0 to 1 derived from the curtain index in Update and passed to each
        /// wall's SetLight.
        /// </summary>
        public float dblGeneralLightCurtain = 1f;
        /// <summary>
        /// Message of the last exception caught anywhere in the class; nothing here reads or clears
        /// it.
        /// </summary>
        private string strErrors = "";
        /// <summary>
        /// The two pointer lists that take turns as current (drawn) and batch (being built).
        /// Entries are never removed: the counts mark the live prefix, and slots past it are reused
        /// by CellToDrawBtchAdd.
        /// </summary>
        private List<clsCellPtr> lstCellToDrawSet1 = new List<clsCellPtr>();
        private List<clsCellPtr> lstCellToDrawSet2 = new List<clsCellPtr>();
        /// <summary>
        /// Aliases of Set1 and Set2 chosen by blnCellSetCurr; they are reassigned only in the
        /// constructor and in FlipEchoCollections.
        /// </summary>
        public List<clsCellPtr> lstCellToDrawCurr = null;
        public List<clsCellPtr> lstCellToDrawBtch = null;
        /// <summary>
        /// Single-face entries that AddCellSide collects during an echo; UpdateEchoProcRound copies
        /// them onto the end of the batch just before the flip.
        /// </summary>
        public List<clsCellPtr> lstCellToDrawSide = new List<clsCellPtr>();
        private int lngCellToDrawSet1Count = 0;
        private int lngCellToDrawSet2Count = 0;
        private int lngCellToDrawSideCount = 0;
        /// <summary>
        /// True while Set1 is current and Set2 is batch. The count, position and mode properties
        /// below read and write the matching Set fields from it, so toggling it swaps all of them
        /// at once.
        /// </summary>
        private bool blnCellSetCurr = true;
        /// <summary>
        /// Live length of the current list; the getter reads Set1's count while blnCellSetCurr is
        /// true and Set2's otherwise.
        /// </summary>
        public int lngCellToDrawCurrCount
        {
            get
            {
                if (this.blnCellSetCurr)
                    return this.lngCellToDrawSet1Count;
                else
                    return this.lngCellToDrawSet2Count;
            }
            set
            {
                if (this.blnCellSetCurr)
                    this.lngCellToDrawSet1Count = value;
                else
                    this.lngCellToDrawSet2Count = value;
            }
        }
        /// <summary>
        /// Live length of the batch list, always the opposite Set's count from
        /// lngCellToDrawCurrCount.
        /// </summary>
        public int lngCellToDrawBtchCount
        {
            get
            {
                if (this.blnCellSetCurr)
                    return this.lngCellToDrawSet2Count;
                else
                    return this.lngCellToDrawSet1Count;
            }
            set
            {
                if (this.blnCellSetCurr)
                    this.lngCellToDrawSet2Count = value;
                else
                    this.lngCellToDrawSet1Count = value;
            }
        }
        /// <summary>
        /// Player X for which the batch-side list was built. After a flip the batch side is the
        /// list drawn before, so Update can compare this with the player's cell and flip back
        /// instead of rebuilding. Example: the list for cell A is current, the player steps to B,
        /// an echo builds B into the batch and flips; stepping back to A then finds A here and
        /// RecallBatchCollection restores A's list at once.
        /// </summary>
        private int lngBatchProcPosXSet1 = 0;
        private int lngBatchProcPosXSet2 = 0;
        /// <summary>
        /// Reads and writes the Set that is currently batch, so the origin written when an echo
        /// starts is stored with the list being built.
        /// </summary>
        public int lngBatchProcPosX
        {
            get
            {
                if (this.blnCellSetCurr)
                    return this.lngBatchProcPosXSet2;
                else
                    return this.lngBatchProcPosXSet1;
            }
            set
            {
                if (this.blnCellSetCurr)
                    this.lngBatchProcPosXSet2 = value;
                else
                    this.lngBatchProcPosXSet1 = value;
            }
        }
        /// <summary>
        /// Player Z stored per set for the same recall test as lngBatchProcPosX.
        /// </summary>
        private int lngBatchProcPosZSet1 = 0;
        private int lngBatchProcPosZSet2 = 0;
        public int lngBatchProcPosZ
        {
            get
            {
                if (this.blnCellSetCurr)
                    return this.lngBatchProcPosZSet2;
                else
                    return this.lngBatchProcPosZSet1;
            }
            set
            {
                if (this.blnCellSetCurr)
                    this.lngBatchProcPosZSet2 = value;
                else
                    this.lngBatchProcPosZSet1 = value;
            }
        }
        /// <summary>
        /// Echo mode stored per set; a recall needs the mode to match as well as the position.
        /// </summary>
        private clsAgainstTheDeadGame.cstLabyrinthEchoMode lngBatchProcEchoModeSet1 = clsAgainstTheDeadGame.cstLabyrinthEchoMode.cstSquareTowardsPX;
        private clsAgainstTheDeadGame.cstLabyrinthEchoMode lngBatchProcEchoModeSet2 = clsAgainstTheDeadGame.cstLabyrinthEchoMode.cstSquareTowardsPX;
        public clsAgainstTheDeadGame.cstLabyrinthEchoMode lngBatchProcEchoMode
        {
            get
            {
                if (this.blnCellSetCurr)
                    return this.lngBatchProcEchoModeSet2;
                else
                    return this.lngBatchProcEchoModeSet1;
            }
            set
            {
                if (this.blnCellSetCurr)
                    this.lngBatchProcEchoModeSet2 = value;
                else
                    this.lngBatchProcEchoModeSet1 = value;
            }
        }
        /// <summary>
        /// Uniform scale from cstCellScale for wall geometry; Update divides the cell translation
        /// by the same scale so cells still land at their true offsets.
        /// </summary>
        private Matrix mtxCellScale = Matrix.CreateScale(clsAgainstTheDeadGame.cstCellScale);
        /// <summary>
        /// Face placements in the cell's unscaled space: each rotates a face and pushes it 100
        /// units along its axis, ceiling up Y, floor down Y, west and east along X, north toward
        /// negative Z and south toward positive Z.
        /// </summary>
        private Matrix mtxCellCeiling = Matrix.CreateRotationX(MathHelper.PiOver2) * Matrix.CreateTranslation(new Vector3(0, 100f, 0));
        private Matrix mtxCellFloor = Matrix.CreateRotationX(-MathHelper.PiOver2) * Matrix.CreateTranslation(new Vector3(0, -100f, 0));
        private Matrix mtxCellWest = Matrix.CreateRotationY(MathHelper.PiOver2) * Matrix.CreateTranslation(new Vector3(-100f, 0, 0));
        private Matrix mtxCellEast = Matrix.CreateRotationY(-MathHelper.PiOver2) * Matrix.CreateTranslation(new Vector3(100f, 0, 0));
        private Matrix mtxCellNorth = Matrix.CreateTranslation(new Vector3(0, 0, -100f));
        private Matrix mtxCellSouth = Matrix.CreateRotationY(MathHelper.Pi) * Matrix.CreateTranslation(new Vector3(0, 0, 100f));
        /// <summary>
        /// One vertical step of cstCellBuildingWallRatio times cstCellDisp up Y, handed to each
        /// cell's DrawModel.
        /// </summary>
        private Matrix mtxVertIteration = Matrix.CreateTranslation(new Vector3(0, clsAgainstTheDeadGame.cstCellBuildingWallRatio * clsAgainstTheDeadGame.cstCellDisp, 0));
        /// <summary>
        /// Powers of mtxVertIteration: entry k is k vertical steps, from the identity at 0 up to 8
        /// steps, filled once in the constructor.
        /// </summary>
        private List<Matrix> lstVertIterations = new List<Matrix>();
        /// <summary>
        /// Set just before a flip; the first Update after it empties pointers whose cell was
        /// already handled in that pass, then resets the flag.
        /// </summary>
        private bool blnFilterDupCells = false;
        /// <summary>
        /// Pass stamp written into each cell Update handles; raised at each flip and wrapped to 0
        /// after 65534.
        /// </summary>
        private int lngRefreshID = 0;
        /// <summary>
        /// One pool per key of wall type plus strExtraEnd01, created the first time a wall with
        /// that key is handed back; GetWall is the only code that adds to or takes from them.
        /// </summary>
        private List<clsCellWallCache> lstWallCaches = new List<clsCellWallCache>();
        /// <summary>
        /// Scratch slots through which ReCreate cycles every wall type to prefill the pools; they
        /// end null.
        /// </summary>
        private clsCellWall[] arrGarbageWalls = new clsCellWall[clsAgainstTheDeadGame.cstLabGarbageWallCount];
        /// <summary>
        /// Count of echo steps that reached a cell already in the batch; reset whenever a new echo
        /// starts.
        /// </summary>
        public int lngWastedCalcs = 0;
        //

        public clsLabyrinth(cls3DMap oMap, int lngArrLength,
            List<cls3DMapCell.cstWallType> lstWallTypes,
            ref clsCellFXMgrCol lstShaders, ContentManager oMyContentMgr, GraphicsDevice grpGraphics)
        {
            // Builds the fixed tables, then loads the map through ReCreate; ReCreate runs even if
            // filling the tables threw, with the message kept in strErrors.
            int i = 0;
            Matrix mtxNextVertIter = Matrix.Identity;
            // Set1 starts as current and Set2 as batch, which matches blnCellSetCurr being true.
            this.lstCellToDrawCurr = this.lstCellToDrawSet1;
            this.lstCellToDrawBtch = this.lstCellToDrawSet2;
            this.blnCellSetCurr = true;
            try
            {
                // Fills all 22 entries: i = 0 gives 1, i = 6 gives 12/18, about 0.667, and i = 21
                // gives -3/18.
                for (i = 0; i <= 21; i++)
                {
                    this.arrLightPercent[i] = ((this.dblLightPercentDenominator - i) / this.dblLightPercentDenominator);
                }//next i
                // Nine matrices for 0 to 8 steps; each pass adds the running product and only then
                // multiplies in one more step.
                for (i = 0; i <= 8; i++)
                {
                    this.lstVertIterations.Add(mtxNextVertIter);
                    mtxNextVertIter *= this.mtxVertIteration;
                }//next i
                this.dblLightPercentDelta = 1f / this.dblLightPercentDenominator;
                //
            }
            catch (Exception ex)
            {
                strErrors = ex.Message;
            }
            this.ReCreate(oMap, lngArrLength, lstWallTypes, ref lstShaders, oMyContentMgr, grpGraphics);
        }//new

        public bool ReCreate(cls3DMap oMap, int lngArrLength,
            List<cls3DMapCell.cstWallType> lstWallTypes,
            ref clsCellFXMgrCol lstShaders, ContentManager oMyContentMgr, GraphicsDevice grpGraphics)
        {
            // Discards the loaded cells and builds a fresh window from oMap, then warms the wall
            // pools. Sizes come from the map; when any of the three sizes is zero nothing is
            // released or rebuilt, and the old array and lists stay as they were.
            bool blnRetVal = false;
            int i = 0;
            int j = 0;
            int k = 0;
            // The old sizes are saved before MaxCoords overwrites the fields, so the release loop
            // walks the array that actually exists.
            int lngOldMaxX = lngMaxX;
            int lngOldMaxY = lngMaxY;
            int lngOldMaxZ = lngArrMaxZ;
            int lngMapZPos = 0;
            bool blnIsInsideFloor = true;
            clsCell oNewCell = null;
            cls3DMapCell oMyMapCell = null;
            cls3DMapFloor oMyMapFloor = null;
            cls3DMapRow oMyMapRow = null;
            Vector3 vecPosition = Vector3.Zero;
            cls3DMapCell.cstWallType lngCellType;
            // With a null map the previous sizes stay; the build step then fails on oMap inside
            // its try, leaving an array of empty slots and only strErrors set.
            if (oMap != null)
            {
                oMap.MaxCoords(ref lngMaxX, ref lngMaxY, ref lngLabMaxZ);
                blnReplaceWallsWithWindows = oMap.blnReplaceWallsWithWindows;
            }//end if
            //if the dimmension of the map is larger than the alloted array, then we will proceed with a partial
            //reading of the map
            if (lngLabMaxZ < lngArrLength)
            {
                // Short map: the whole depth loads and slot k holds row k. Example with
                // lngArrLength 20: a 15-row map loads 15 rows from offset 0.
                lngArrMaxZ = lngLabMaxZ;
                lngMapOffsetZ = 0;
            }
            else
            {
                // Long map, including one exactly lngArrLength rows deep: the array takes
                // lngArrLength rows and the window starts 18 rows before the reported depth.
                // Example with lngArrLength 20: a 30-row map starts at offset 12, a 20-row map at
                // offset 2.
                lngArrMaxZ = lngArrLength;
                lngMapOffsetZ = lngLabMaxZ - 18;
            }//end if
            //
            if (0 < lngMaxX && 0 < lngMaxY && 0 < lngArrMaxZ)
            {
                // ReleaseCellWalls returns each held wall to its pool and leaves the field
                // null.
                if (arrLocalCells != null && 0 < lngOldMaxX && 0 < lngOldMaxY && 0 < lngOldMaxZ)
                {
                    try
                    {
                        for (i = 0; i < lngOldMaxX; i++)
                        {
                            for (j = 0; j < lngOldMaxY; j++)
                            {
                                for (k = 0; k < lngOldMaxZ; k++)
                                {
                                    oNewCell = arrLocalCells[i, j, k];
                                    if (oNewCell != null)
                                    {
                                        ReleaseCellWalls(oNewCell, ref lstShaders, oMyContentMgr, grpGraphics);
                                    }//end if
                                    arrLocalCells[i, j, k] = null;
                                    oNewCell = null;
                                }//next k
                            }//next j
                        }//next i
                    }
                    catch (Exception ex)
                    {
                        strErrors = ex.Message;
                    }//end try
                }//end if
                //
                for (i = 0; i < this.lstCellToDrawSet1.Count; i++)
                { this.lstCellToDrawSet1[i].oMyCell = null; }//next i
                // Together with the loops on either side, every pointer in the three lists loses
                // its cell because those cells are being replaced; the pointer objects stay for
                // reuse, and Update and DrawModel skip pointers without a cell.
                for (i = 0; i < this.lstCellToDrawSet2.Count; i++)
                { this.lstCellToDrawSet2[i].oMyCell = null; }//next i
                for (i = 0; i < this.lstCellToDrawSide.Count; i++)
                { this.lstCellToDrawSide[i].oMyCell = null; }//next i
                // Create a new array
                try
                {
                    // The loops run by floor, then row, then column, so each map floor and row is
                    // fetched once for its whole stretch of cells.
                    arrLocalCells = new clsCell[lngMaxX, lngMaxY, lngArrMaxZ];
                    for (j = 0; j < lngMaxY; j++)
                    {
                        oMyMapFloor = oMap.lstFloors[j];
                        for (k = 0; k < lngArrMaxZ; k++)
                        {
                            // Labyrinth row for array slot k.
                            lngMapZPos = lngMapOffsetZ + k;
                            if (lngMapZPos < oMyMapFloor.lstRows.Count && 0 <= lngMapZPos)
                            {
                                oMyMapRow = oMyMapFloor.lstRows[lngMapZPos];
                                blnIsInsideFloor = true;
                            }
                            else
                            {
                                // A slot past the floor's last row still gets a cell, built from
                                // the row at the offset but marked not to draw, so floors shorter
                                // than the window leave no gaps in the array.
                                oMyMapRow = oMyMapFloor.lstRows[lngMapOffsetZ];
                                blnIsInsideFloor = false;
                            }//end if
                            for (i = 0; i < lngMaxX; i++)
                            {
                                oNewCell = new clsCell();
                                // Positions use the labyrinth row, not k, so a cell keeps its
                                // world place wherever it sits in the window.
                                vecPosition = clsAgainstTheDeadGame.cstCellDisp * new Vector3(i, j, lngMapOffsetZ + k);
                                // Columns beyond this row's length get a bare cell with a position
                                // and no walls, marked not to draw.
                                if (i < oMyMapRow.lstCells.Count)
                                {
                                    oMyMapCell = oMyMapRow.lstCells[i];
                                    SetCellWalls(ref oNewCell, oMyMapCell, vecPosition, ref lstShaders, oMyContentMgr, grpGraphics);
                                    oNewCell.blnOKToDraw = blnIsInsideFloor;
                                }
                                else
                                {
                                    oNewCell.blnOKToDraw = false;
                                    oNewCell.vecPosition = vecPosition;
                                }//end if
                                // Every new cell starts dark; the echo sets its light when it
                                // reaches the cell.
                                oNewCell.dblLightPercent = dblDefaultLightPercent;
                                arrLocalCells[i, j, k] = oNewCell;
                                oNewCell = null;
                            }//next i
                        }//next k
                    }//next j
                }
                catch (Exception ex)
                {
                    strErrors = ex.Message;
                }//end try
                //
                // Initialize all walls kept in Cache
                try
                {
                    // Prefills the pools: each pass asks for one wall type in every scratch slot,
                    // which hands the previous type's walls back to their pool and takes or builds
                    // the new ones. Example if cstLabGarbageWallCount were 2 and the map types
                    // were [A, B]: B is built twice, then A's request returns both B walls to B's
                    // pool and builds two A walls. On later calls the pools already hold walls, so
                    // types seen before are not built again.
                    if (lstWallTypes != null)
                    {
                        // Runs from the last map wall type down to -16. The negative indices
                        // -15..-1 stand for built-in types the map list may not contain. -16
                        // (cstNone) is last: it sends the final batch back to the pools and
                        // nulls the slots.
                        for (i = lstWallTypes.Count - 1; i > -17; i--)
                        {
                            switch (i)
                            {
                                case -16:
                                    lngCellType = cls3DMapCell.cstWallType.cstNone;
                                    break;
                                case -15:
                                    lngCellType = cls3DMapCell.cstWallType.cstBalk;
                                    break;
                                case -14:
                                    lngCellType = cls3DMapCell.cstWallType.cstSideWalk2000;
                                    break;
                                case -13:
                                    lngCellType = cls3DMapCell.cstWallType.cstSideWalk0200;
                                    break;
                                case -12:
                                    lngCellType = cls3DMapCell.cstWallType.cstSideWalk0020;
                                    break;
                                case -11:
                                    lngCellType = cls3DMapCell.cstWallType.cstSideWalk0002;
                                    break;
                                case -10:
                                    lngCellType = cls3DMapCell.cstWallType.cstSideWalk1010;
                                    break;
                                case -9:
                                    lngCellType = cls3DMapCell.cstWallType.cstSideWalk1001;
                                    break;
                                case -8:
                                    lngCellType = cls3DMapCell.cstWallType.cstSideWalk1000;
                                    break;
                                case -7:
                                    lngCellType = cls3DMapCell.cstWallType.cstSideWalk0110;
                                    break;
                                case -6:
                                    lngCellType = cls3DMapCell.cstWallType.cstSideWalk0101;
                                    break;
                                case -5:
                                    lngCellType = cls3DMapCell.cstWallType.cstSideWalk0100;
                                    break;
                                case -4:
                                    lngCellType = cls3DMapCell.cstWallType.cstSideWalk0010;
                                    break;
                                case -3:
                                    lngCellType = cls3DMapCell.cstWallType.cstSideWalk0001;
                                    break;
                                case -2:
                                    lngCellType = cls3DMapCell.cstWallType.cstAsphalt02;
                                    break;
                                case -1:
                                    lngCellType = cls3DMapCell.cstWallType.cstAsphalt;
                                    break;
                                default:
                                    lngCellType = lstWallTypes[i];
                                    break;
                            }//endSwitch
                            for (j = 0; j < clsAgainstTheDeadGame.cstLabGarbageWallCount; j++)
                            {
                                GetWall(ref arrGarbageWalls[j], lngCellType, cls3DMapCell.cstWallLocation.cstNorth, 0, ref lstShaders, oMyContentMgr, grpGraphics);
                            }//next j
                        }//next i
                    }//end if
                }
                catch (Exception ex)
                {
                    strErrors = ex.Message;
                }//end try
            }//end if
            //

            return blnRetVal;
        }//ReCreate

        public bool DisposeArray(ref clsCellFXMgrCol lstShaders, ContentManager oMyContentMgr, GraphicsDevice grpGraphics)
        {
            // Walks the array at floor index 0, returning each cell's walls to the pools, then
            // drops the array. Returns true once the array is set to null, and false when nothing
            // was loaded or a step threw.
            bool blnRetVal = false;
            int i = 0;
            int k = 0;
            clsCell oNewCell = null;
            //
            if (arrLocalCells != null && 0 < lngMaxX && 0 < lngArrMaxZ)
            {
                // Empty memory before start
                try
                {
                    for (i = 0; i < lngMaxX; i++)
                    {
                        for (k = 0; k < lngArrMaxZ; k++)
                        {
                            oNewCell = arrLocalCells[i, 0, k];
                            if (oNewCell != null)
                            {
                                ReleaseCellWalls(oNewCell, ref lstShaders, oMyContentMgr, grpGraphics);
                            }//end if
                            arrLocalCells[i, 0, k] = null;
                            oNewCell = null;
                        }//next k
                    }//next i
                    //
                    blnRetVal = true;
                    // The array is dropped only after every slot was walked without a throw.
                    arrLocalCells = null;
                }
                catch (Exception ex)
                {
                    strErrors = ex.Message;
                }//end try
            }//end if
            //
            return blnRetVal;
        }//DisposeArray
        //
        /// <summary>
        /// Moves the loaded window one row back: the last loaded row is released and the row before
        /// the window is built in front. Returns false, with nothing changed, at the map start.
        /// </summary>
        public bool GoBackOneRow(ref cls3DMap oMap, ref clsCellFXMgrCol lstShaders, ContentManager oMyContentMgr, GraphicsDevice grpGraphics)
        {
            return MoveOneRow(-1, oMap, ref lstShaders, oMyContentMgr, grpGraphics);
        }//GoBackOneRow
        //
        /// <summary>
        /// Moves the loaded window one row forth: the first loaded row is released and the row after
        /// the window is built at the end. Returns false, with nothing changed, once the window
        /// stands where ReCreate puts it for a long map, 18 rows before the map's last row.
        /// </summary>
        public bool GoForthOneRow(ref cls3DMap oMap, ref clsCellFXMgrCol lstShaders, ContentManager oMyContentMgr, GraphicsDevice grpGraphics)
        {
            return MoveOneRow(1, oMap, ref lstShaders, oMyContentMgr, grpGraphics);
        }//GoForthOneRow
        //
        private bool MoveOneRow(int lngStep, cls3DMap oMap, ref clsCellFXMgrCol lstShaders, ContentManager oMyContentMgr, GraphicsDevice grpGraphics)
        {
            // Shared body of the two row moves; the sign of lngStep picks the slot to free and the
            // slot to build, and the offset moves by lngStep. Example with lngArrMaxZ 20, offset 5
            // and step 1: slot 0 (row 5) is freed, slots 1 to 19 slide to 0 to 18 in ascending
            // order so none is overwritten before it moves, the offset becomes 6, and slot 19 is
            // built from row 25.
            bool blnRetVal = false;
            int i = 0;
            int j = 0;
            int k = 0;
            int lngFreeSlot = (lngStep < 0) ? lngArrMaxZ - 1 : 0;
            int lngNewSlot = (lngStep < 0) ? 0 : lngArrMaxZ - 1;
            int lngMapZPos = 0;
            bool blnIsInsideFloor = true;
            clsCell oNewCell = null;
            cls3DMapFloor oMyMapFloor = null;
            cls3DMapRow oMyMapRow = null;
            // Without a loaded array, a map or a depth there is nothing to move; these returns
            // leave the window untouched.
            if (arrLocalCells == null || oMap == null || lngArrMaxZ <= 0) return false;
            if (lngStep < 0 && lngMapOffsetZ <= 0) return false;
            // Example: with lngLabMaxZ 40 the window stops at offset 22, the offset ReCreate uses
            // for a long map.
            if (0 < lngStep && lngLabMaxZ - 18 <= lngMapOffsetZ) return false;
            try
            {
                // Cells of the row released here may still be in the draw lists. The other rows keep
                // their cells, so their pointers stay and the maze goes on being drawn.
                for (i = 0; i < this.lstCellToDrawSet1.Count; i++)
                { if (this.lstCellToDrawSet1[i].lngLabIndexZ == lngMapOffsetZ + lngFreeSlot) this.lstCellToDrawSet1[i].oMyCell = null; }//next i
                // These loops match on the leaving row's labyrinth Z, so they must run before
                // lngMapOffsetZ changes.
                for (i = 0; i < this.lstCellToDrawSet2.Count; i++)
                { if (this.lstCellToDrawSet2[i].lngLabIndexZ == lngMapOffsetZ + lngFreeSlot) this.lstCellToDrawSet2[i].oMyCell = null; }//next i
                for (i = 0; i < this.lstCellToDrawSide.Count; i++)
                { if (this.lstCellToDrawSide[i].lngLabIndexZ == lngMapOffsetZ + lngFreeSlot) this.lstCellToDrawSide[i].oMyCell = null; }//next i
                // The offset changes before the new row is built, so lngMapZPos, the new cell
                // positions and CellItem already use the new window.
                lngMapOffsetZ += lngStep;
                lngMapZPos = lngMapOffsetZ + lngNewSlot;
                for (j = 0; j < lngMaxY; j++)
                {
                    oMyMapFloor = oMap.lstFloors[j];
                    for (i = 0; i < lngMaxX; i++)
                    {
                        // The cell in the freed slot gives back its walls; ReleaseCellWalls does
                        // not cover wllEastExt and wllWestExt, so those two overlays go back to
                        // their pool here.
                        oNewCell = arrLocalCells[i, j, lngFreeSlot];
                        if (oNewCell != null)
                        {
                            ReleaseCellWalls(oNewCell, ref lstShaders, oMyContentMgr, grpGraphics);
                            if (oNewCell.wllEastExt != null) GetWall(ref oNewCell.wllEastExt, cls3DMapCell.cstWallType.cstNone, cls3DMapCell.cstWallLocation.cstEast, 0, ref lstShaders, oMyContentMgr, grpGraphics);
                            if (oNewCell.wllWestExt != null) GetWall(ref oNewCell.wllWestExt, cls3DMapCell.cstWallType.cstNone, cls3DMapCell.cstWallLocation.cstWest, 0, ref lstShaders, oMyContentMgr, grpGraphics);
                        }//end if
                        // The other rows slide one slot towards the released one.
                        for (k = lngFreeSlot; k != lngNewSlot; k += lngStep)
                        { arrLocalCells[i, j, k] = arrLocalCells[i, j, k + lngStep]; }//next k
                        // The row that enters is built as ReCreate builds it.
                        oNewCell = new clsCell();
                        // Positions use the labyrinth row, as in ReCreate, so moving the window
                        // does not shift the world.
                        oNewCell.vecPosition = clsAgainstTheDeadGame.cstCellDisp * new Vector3(i, j, lngMapZPos);
                        // A row past the floor's end borrows the row at the offset and is not drawn.
                        blnIsInsideFloor = (lngMapZPos < oMyMapFloor.lstRows.Count && 0 <= lngMapZPos);
                        oMyMapRow = oMyMapFloor.lstRows[blnIsInsideFloor ? lngMapZPos : lngMapOffsetZ];
                        if (i < oMyMapRow.lstCells.Count)
                        {
                            SetCellWalls(ref oNewCell, oMyMapRow.lstCells[i], oNewCell.vecPosition, ref lstShaders, oMyContentMgr, grpGraphics);
                            oNewCell.blnOKToDraw = blnIsInsideFloor;
                        }
                        else
                        {
                            oNewCell.blnOKToDraw = false;
                        }//end if
                        oNewCell.dblLightPercent = dblDefaultLightPercent;
                        arrLocalCells[i, j, lngNewSlot] = oNewCell;
                        oNewCell = null;
                    }//next i
                }//next j
                // True only when every floor was rebuilt without an exception; a throw partway
                // leaves the offset already moved.
                blnRetVal = true;
            }
            catch (Exception ex)
            {
                strErrors = ex.Message;
            }//end try
            return blnRetVal;
        }//MoveOneRow
        //
        /// <summary>
        /// Passing cstNone returns each wall the cell holds to its pool and leaves the field null.
        /// </summary>
        private void ReleaseCellWalls(clsCell oNewCell, ref clsCellFXMgrCol lstShaders, ContentManager oMyContentMgr, GraphicsDevice grpGraphics)
        {
            if (oNewCell.wllNorth != null) GetWall(ref oNewCell.wllNorth, cls3DMapCell.cstWallType.cstNone, cls3DMapCell.cstWallLocation.cstNorth, 0, ref lstShaders, oMyContentMgr, grpGraphics);
            if (oNewCell.wllSouth != null) GetWall(ref oNewCell.wllSouth, cls3DMapCell.cstWallType.cstNone, cls3DMapCell.cstWallLocation.cstSouth, 0, ref lstShaders, oMyContentMgr, grpGraphics);
            if (oNewCell.wllEast != null) GetWall(ref oNewCell.wllEast, cls3DMapCell.cstWallType.cstNone, cls3DMapCell.cstWallLocation.cstEast, 0, ref lstShaders, oMyContentMgr, grpGraphics);
            if (oNewCell.wllWest != null) GetWall(ref oNewCell.wllWest, cls3DMapCell.cstWallType.cstNone, cls3DMapCell.cstWallLocation.cstWest, 0, ref lstShaders, oMyContentMgr, grpGraphics);
            if (oNewCell.wllCeiling != null) GetWall(ref oNewCell.wllCeiling, cls3DMapCell.cstWallType.cstNone, cls3DMapCell.cstWallLocation.cstCeiling, 0, ref lstShaders, oMyContentMgr, grpGraphics);
            if (oNewCell.wllFloor != null) GetWall(ref oNewCell.wllFloor, cls3DMapCell.cstWallType.cstNone, cls3DMapCell.cstWallLocation.cstFloor, 0, ref lstShaders, oMyContentMgr, grpGraphics);
            // The floor extension goes back under the cstFloor location. The pool key is the wall's
            // type only, so the location does not matter here.
            if (oNewCell.wllFlrExt1 != null) GetWall(ref oNewCell.wllFlrExt1, cls3DMapCell.cstWallType.cstNone, cls3DMapCell.cstWallLocation.cstFloor, 0, ref lstShaders, oMyContentMgr, grpGraphics);
            // Only the north and south overlays are handled here; MoveOneRow returns wllEastExt
            // and wllWestExt itself.
            if (oNewCell.wllNorthExt != null) GetWall(ref oNewCell.wllNorthExt, cls3DMapCell.cstWallType.cstNone, cls3DMapCell.cstWallLocation.cstNorth, 0, ref lstShaders, oMyContentMgr, grpGraphics);
            if (oNewCell.wllSouthExt != null) GetWall(ref oNewCell.wllSouthExt, cls3DMapCell.cstWallType.cstNone, cls3DMapCell.cstWallLocation.cstSouth, 0, ref lstShaders, oMyContentMgr, grpGraphics);
        }//ReleaseCellWalls
        //
        // Object Methods
        private bool SetCellWalls(ref clsCell oMyCell, cls3DMapCell oMyMapCell, Vector3 vecCellPosition,
            ref clsCellFXMgrCol lstShaders, ContentManager oMyContentMgr, GraphicsDevice grpGraphics)
        {
            // Fills a cell's wall slots from one map cell. Side walls carry the map's vertical
            // step count for that side, while ceiling, floor and the floor extension always use 0.
            // A map side of cstNone leaves that slot null, which RestrictCellPtr treats as open
            // and the crash tests as no wall.
            bool blnRetVal = false;
            oMyCell.vecPosition = vecCellPosition;
            GetWall(ref oMyCell.wllNorth, oMyMapCell.wltNorth, cls3DMapCell.cstWallLocation.cstNorth, oMyMapCell.lngNorthVertIteration, ref lstShaders, oMyContentMgr, grpGraphics);
            GetWall(ref oMyCell.wllSouth, oMyMapCell.wltSouth, cls3DMapCell.cstWallLocation.cstSouth, oMyMapCell.lngSouthVertIteration, ref lstShaders, oMyContentMgr, grpGraphics);
            GetWall(ref oMyCell.wllEast, oMyMapCell.wltEast, cls3DMapCell.cstWallLocation.cstEast, oMyMapCell.lngEastVertIteration, ref lstShaders, oMyContentMgr, grpGraphics);
            GetWall(ref oMyCell.wllWest, oMyMapCell.wltWest, cls3DMapCell.cstWallLocation.cstWest, oMyMapCell.lngWestVertIteration, ref lstShaders, oMyContentMgr, grpGraphics);
            GetWall(ref oMyCell.wllCeiling, oMyMapCell.wltCeiling, cls3DMapCell.cstWallLocation.cstCeiling, 0, ref lstShaders, oMyContentMgr, grpGraphics);
            GetWall(ref oMyCell.wllFloor, oMyMapCell.wltFloor, cls3DMapCell.cstWallLocation.cstFloor, 0, ref lstShaders, oMyContentMgr, grpGraphics);
            GetWall(ref oMyCell.wllFlrExt1, oMyMapCell.wltFlrExt1, cls3DMapCell.cstWallLocation.cstFloor, 0, ref lstShaders, oMyContentMgr, grpGraphics);
            //
            //Custom cases
            if (blnReplaceWallsWithWindows)
            {
                // cstOfficeWall01 and cstMuseumInnerWall sides get a cstDarkGreyWall01 overlay in
                // the matching Ext slot. Update places it with the same matrix as the base wall.
                if (oMyMapCell.wltNorth == cls3DMapCell.cstWallType.cstOfficeWall01 || oMyMapCell.wltNorth == cls3DMapCell.cstWallType.cstMuseumInnerWall)
                {
                    GetWall(ref oMyCell.wllNorthExt, cls3DMapCell.cstWallType.cstDarkGreyWall01, cls3DMapCell.cstWallLocation.cstNorth, oMyMapCell.lngNorthVertIteration, ref lstShaders, oMyContentMgr, grpGraphics);
                }
                if (oMyMapCell.wltSouth == cls3DMapCell.cstWallType.cstOfficeWall01 || oMyMapCell.wltSouth == cls3DMapCell.cstWallType.cstMuseumInnerWall)
                {
                    GetWall(ref oMyCell.wllSouthExt, cls3DMapCell.cstWallType.cstDarkGreyWall01, cls3DMapCell.cstWallLocation.cstSouth, oMyMapCell.lngSouthVertIteration, ref lstShaders, oMyContentMgr, grpGraphics);
                }
                if (oMyMapCell.wltEast == cls3DMapCell.cstWallType.cstOfficeWall01 || oMyMapCell.wltEast == cls3DMapCell.cstWallType.cstMuseumInnerWall)
                {
                    GetWall(ref oMyCell.wllEastExt, cls3DMapCell.cstWallType.cstDarkGreyWall01, cls3DMapCell.cstWallLocation.cstEast, oMyMapCell.lngEastVertIteration, ref lstShaders, oMyContentMgr, grpGraphics);
                }
                if (oMyMapCell.wltWest == cls3DMapCell.cstWallType.cstOfficeWall01 || oMyMapCell.wltWest == cls3DMapCell.cstWallType.cstMuseumInnerWall)
                {
                    GetWall(ref oMyCell.wllWestExt, cls3DMapCell.cstWallType.cstDarkGreyWall01, cls3DMapCell.cstWallLocation.cstWest, oMyMapCell.lngWestVertIteration, ref lstShaders, oMyContentMgr, grpGraphics);
                }
            }//end if
            //
            //Other labels
            oMyCell.blnIsFloor = true;
            oMyCell.lngBuildingHeight = oMyMapCell.lngBuildingHeight;
            // blnIsFloor marks a cell AddCellSide may spread the echo into; a missing floor or a
            // cstBalk floor makes it false, and such a cell can then only add a single-face entry.
            if (oMyMapCell.wltFloor == cls3DMapCell.cstWallType.cstNone || oMyMapCell.wltFloor == cls3DMapCell.cstWallType.cstBalk)
            {
                oMyCell.blnIsFloor = false;
            }
            //
            return blnRetVal;
        }//SetCellWalls

        /// <summary>
        /// Swaps wllWall for a wall of lngWallType. It keeps the same object if the type already
        /// matches, otherwise it returns the old one to its pool and takes a pooled one or builds a
        /// new one. The pool key is type plus strExtraEnd01, which is always "" here. cstNone,
        /// and any type missing from the switch, leaves wllWall null. Returns true in every case.
        /// </summary>
        private bool GetWall(ref clsCellWall wllWall,
            cls3DMapCell.cstWallType lngWallType,
            cls3DMapCell.cstWallLocation lngWallLocation,
            int lngVertIterations,
            ref clsCellFXMgrCol lstShaders,
            ContentManager oMyContentMgr, GraphicsDevice grpGraphics)
        {
            bool blnRetVal = true;
            string strExtraEnd01 = "";
            bool blnReadingNext = true;
            bool blnFound = false;
            int lngTargetIndex = 0;
            int i = 0;
            clsCellWallCache oNewWallCache = null;
            // Step one hands the held wall back to the pool of its own type, unless that type
            // already matches the request.
            if (wllWall != null)
            {
                // A matching wall is kept as it is, but it still gets the common settings below,
                // so its vertical step count and hole flag follow the new request.
                if (wllWall.lngWallType == lngWallType)
                {
                    blnReadingNext = false;
                }
                else
                {
                    // Pools are searched linearly; a pool is created only when none matches, so
                    // each key has at most one pool.
                    for (i = 0; i < this.lstWallCaches.Count; i++)
                    {
                        oNewWallCache = this.lstWallCaches[i];
                        if (oNewWallCache.lngWallType == wllWall.lngWallType && oNewWallCache.strExtraEnd01 == wllWall.strExtraEnd01)
                        {
                            oNewWallCache.lstWalls.Add(wllWall);
                            wllWall = null;
                            blnFound = true;
                            break;
                        }//end if
                    }//next i
                    if (!blnFound)
                    {
                        lngTargetIndex = this.lstWallCaches.Count;
                        this.lstWallCaches.Add(new clsCellWallCache(wllWall.lngWallType, wllWall.strExtraEnd01));
                        this.lstWallCaches[lngTargetIndex].lstWalls.Add(wllWall);
                        wllWall = null;
                    }//end if
                }//end if
            }//end if
            //
            if (blnReadingNext)
            {
                // Step two takes the last wall of the matching pool, so walls come back last in,
                // first out, and removing from the list end moves no other entries.
                blnFound = false;
                for (i = 0; i < this.lstWallCaches.Count; i++)
                {
                    oNewWallCache = this.lstWallCaches[i];
                    if (oNewWallCache.lngWallType == lngWallType && oNewWallCache.strExtraEnd01 == strExtraEnd01)
                    {
                        lngTargetIndex = oNewWallCache.lstWalls.Count;
                        if (0 < lngTargetIndex)
                        {
                            lngTargetIndex--;
                            wllWall = oNewWallCache.lstWalls[lngTargetIndex];
                            oNewWallCache.lstWalls.RemoveAt(lngTargetIndex);
                            blnFound = true;
                        }//end if
                        // The search stops at the first pool with the key even when it is empty;
                        // it is the only pool for that key, so a fresh wall is built next.
                        break;
                    }//end if
                }//next i
                if (!blnFound)
                {
                    // Each type maps to a fixed constructor argument set; several types share the
                    // first argument and differ only in the second, and the side-walk types using
                    // a 2 reuse the second argument of the matching type using a 1.
                    switch (lngWallType)
                    {
                        case cls3DMapCell.cstWallType.cstAsphalt:
                            wllWall=new clsCellWall("PlainWall", "Asphalt", false, true, clsAgainstTheDeadGame.cstWallShaderType.cstGradient, lstShaders, oMyContentMgr);
                            break;
                        case cls3DMapCell.cstWallType.cstAsphalt02:
                            wllWall = new clsCellWall("PlainWall", "Asphalt02", false, true, clsAgainstTheDeadGame.cstWallShaderType.cstGradient, lstShaders, oMyContentMgr);
                            break;
                        case cls3DMapCell.cstWallType.cstWoodFloor:
                            wllWall = new clsCellWall("PlainWall", "Wood03", false, true, clsAgainstTheDeadGame.cstWallShaderType.cstGradient, lstShaders, oMyContentMgr);
                            break;
                        case cls3DMapCell.cstWallType.cstBalk:
                            wllWall = new clsCellWall("BalkA", "BlackWall", false, true, clsAgainstTheDeadGame.cstWallShaderType.cstGradient, lstShaders, oMyContentMgr);
                            break;
                        case cls3DMapCell.cstWallType.cstOfficeWall01:
                            wllWall = new clsCellWall("WallWithColumn", "OfficeWall01", false, true, clsAgainstTheDeadGame.cstWallShaderType.cstGradient, lstShaders, oMyContentMgr);
                            break;
                        case cls3DMapCell.cstWallType.cstPoliceWall01:
                            wllWall = new clsCellWall("WallStd", "PoliceWall01", true, true, clsAgainstTheDeadGame.cstWallShaderType.cstGradient, lstShaders, oMyContentMgr);
                            break;
                        case cls3DMapCell.cstWallType.cstOfficeCeiling:
                            wllWall = new clsCellWall("LowCeiling", "OfficeCeiling", false, true, clsAgainstTheDeadGame.cstWallShaderType.cstGradient, lstShaders, oMyContentMgr);
                            break;
                        case cls3DMapCell.cstWallType.cstYellowWall01:
                            wllWall = new clsCellWall("WallWithWindowA", "YellowWall", false, true, clsAgainstTheDeadGame.cstWallShaderType.cstGradient, lstShaders, oMyContentMgr);
                            break;
                        case cls3DMapCell.cstWallType.cstBrownWall01:
                            wllWall = new clsCellWall("WallWithColumnWindowA", "BrownWall", false, true, clsAgainstTheDeadGame.cstWallShaderType.cstGradient, lstShaders, oMyContentMgr);
                            break;
                        case cls3DMapCell.cstWallType.cstBrownWall02:
                            wllWall = new clsCellWall("WallWithColumnWindowB", "BrownWall", false, true, clsAgainstTheDeadGame.cstWallShaderType.cstGradient, lstShaders, oMyContentMgr);
                            break;
                        //
                        case cls3DMapCell.cstWallType.cstRedWall01:
                            wllWall = new clsCellWall("WallWithColumnWindowA", "RedWall", false, true, clsAgainstTheDeadGame.cstWallShaderType.cstGradient, lstShaders, oMyContentMgr);
                            break;
                        case cls3DMapCell.cstWallType.cstRedWall02:
                            wllWall = new clsCellWall("WallWithColumnWindowB", "RedWall", false, true, clsAgainstTheDeadGame.cstWallShaderType.cstGradient, lstShaders, oMyContentMgr);
                            break;
                        case cls3DMapCell.cstWallType.cstBrickWall01:
                            wllWall = new clsCellWall("WallWithWindowA", "BrickWall", false, true, clsAgainstTheDeadGame.cstWallShaderType.cstGradient, lstShaders, oMyContentMgr);
                            break;
                        //
                        case cls3DMapCell.cstWallType.cstGreyWall01:
                            wllWall = new clsCellWall("WallWithWindowA", "GreyWall", false, true, clsAgainstTheDeadGame.cstWallShaderType.cstGradient, lstShaders, oMyContentMgr);
                            break;
                        case cls3DMapCell.cstWallType.cstCyanWall01:
                            wllWall = new clsCellWall("WallWithWindowA", "CyanWall", false, true, clsAgainstTheDeadGame.cstWallShaderType.cstGradient, lstShaders, oMyContentMgr);
                            break;
                        case cls3DMapCell.cstWallType.cstDarkGreyWall01:
                            wllWall = new clsCellWall("WallWithWindowA", "DarkGreyWall1", false, true, clsAgainstTheDeadGame.cstWallShaderType.cstGradient, lstShaders, oMyContentMgr);
                            break;
                        case cls3DMapCell.cstWallType.cstDarkGreyWall02:
                            wllWall = new clsCellWall("WallWithWindowA", "DarkGreyWall2", false, true, clsAgainstTheDeadGame.cstWallShaderType.cstGradient, lstShaders, oMyContentMgr);
                            break;
                        //
                        case cls3DMapCell.cstWallType.cstGate:
                            wllWall = new clsCellWall("Gate", "Gate", true, true, clsAgainstTheDeadGame.cstWallShaderType.cstGate, lstShaders, oMyContentMgr);
                            break;
                        case cls3DMapCell.cstWallType.cstCounterTable:
                            wllWall = new clsCellWall("CounterTable", "CounterTable", true, true, clsAgainstTheDeadGame.cstWallShaderType.cstGradient, lstShaders, oMyContentMgr);
                            break;
                        //
                        case cls3DMapCell.cstWallType.cstHiFloor:
                            wllWall = new clsCellWall("PlainHiWall", "HiFloor", false, true, clsAgainstTheDeadGame.cstWallShaderType.cstGradient, lstShaders, oMyContentMgr);
                            break;
                        case cls3DMapCell.cstWallType.cstHiWoodFloor:
                            wllWall = new clsCellWall("PlainHiWall", "Wood03", false, true, clsAgainstTheDeadGame.cstWallShaderType.cstGradient, lstShaders, oMyContentMgr);
                            break;
                        case cls3DMapCell.cstWallType.cstHiOfficeCeiling:
                            wllWall = new clsCellWall("HiCeiling", "OfficeCeiling", false, true, clsAgainstTheDeadGame.cstWallShaderType.cstGradient, lstShaders, oMyContentMgr);
                            break;
                        //
                        case cls3DMapCell.cstWallType.cstLandingWall:
                            wllWall = new clsCellWall("WallSlimWindowA", "DarkGreyWall1", true, false, clsAgainstTheDeadGame.cstWallShaderType.cstGradient, lstShaders, oMyContentMgr);
                            break;
                        case cls3DMapCell.cstWallType.cstElevatorGate:
                            wllWall = new clsCellWall("WallWithColumn", "DarkGreyWall1", true, true, clsAgainstTheDeadGame.cstWallShaderType.cstGradient, lstShaders, oMyContentMgr);
                            break;
                        //
                        case cls3DMapCell.cstWallType.cstElevatorWall:
                            wllWall = new clsCellWall("WallStd", "ElevatorWall", false, true, clsAgainstTheDeadGame.cstWallShaderType.cstGradient, lstShaders, oMyContentMgr);
                            break;
                        case cls3DMapCell.cstWallType.cstElevatorCeiling:
                            wllWall = new clsCellWall("LowCeiling", "Lamp", false, true, clsAgainstTheDeadGame.cstWallShaderType.cstGradient, lstShaders, oMyContentMgr);
                            break;
                        case cls3DMapCell.cstWallType.cstMuseumInnerWall:
                            wllWall = new clsCellWall("WallStd", "MuseumInnerWall", false, true, clsAgainstTheDeadGame.cstWallShaderType.cstGradient, lstShaders, oMyContentMgr);
                            break;
                        case cls3DMapCell.cstWallType.cstMuseumOutterWall:
                            wllWall = new clsCellWall("WallStd", "MuseumOutterWall", true, true, clsAgainstTheDeadGame.cstWallShaderType.cstGradient, lstShaders, oMyContentMgr);
                            break;
                        //
                        case cls3DMapCell.cstWallType.cstClipBlackCeiling01:
                            wllWall = new clsCellWall("LowCeiling", "BlackWall", false, true, clsAgainstTheDeadGame.cstWallShaderType.cstGradient, lstShaders, oMyContentMgr);
                            break;
                        case cls3DMapCell.cstWallType.cstClipBlackWall02:
                            wllWall = new clsCellWall("PlainWall", "DarkWood01", false, true, clsAgainstTheDeadGame.cstWallShaderType.cstGradient, lstShaders, oMyContentMgr);
                            break;
                        //
                        //
                        case cls3DMapCell.cstWallType.cstClipBlackWall01:
                            wllWall = new clsCellWall("WallStd", "DarkWall", false, true, clsAgainstTheDeadGame.cstWallShaderType.cstGradient, lstShaders, oMyContentMgr);
                            break;
                        case cls3DMapCell.cstWallType.cstClipBlackFloor01:
                            wllWall = new clsCellWall("PlainWall", "BlackWall", false, true, clsAgainstTheDeadGame.cstWallShaderType.cstGradient, lstShaders, oMyContentMgr);
                            break;
                        //
                        case cls3DMapCell.cstWallType.cstSideWalk0001:
                            wllWall = new clsCellWall("SideWalk0001", "SideWalk0001", false, true, clsAgainstTheDeadGame.cstWallShaderType.cstGradient, lstShaders, oMyContentMgr);
                            break;
                        case cls3DMapCell.cstWallType.cstSideWalk0010:
                            wllWall = new clsCellWall("SideWalk0010", "SideWalk0010", false, true, clsAgainstTheDeadGame.cstWallShaderType.cstGradient, lstShaders, oMyContentMgr);
                            break;
                        case cls3DMapCell.cstWallType.cstSideWalk0100:
                            wllWall = new clsCellWall("SideWalk0100", "SideWalk0100", false, true, clsAgainstTheDeadGame.cstWallShaderType.cstGradient, lstShaders, oMyContentMgr);
                            break;
                        case cls3DMapCell.cstWallType.cstSideWalk0101:
                            wllWall = new clsCellWall("SideWalk0101", "SideWalk0101", false, true, clsAgainstTheDeadGame.cstWallShaderType.cstGradient, lstShaders, oMyContentMgr);
                            break;
                        case cls3DMapCell.cstWallType.cstSideWalk0110:
                            wllWall = new clsCellWall("SideWalk0110", "SideWalk0110", false, true, clsAgainstTheDeadGame.cstWallShaderType.cstGradient, lstShaders, oMyContentMgr);
                            break;
                        case cls3DMapCell.cstWallType.cstSideWalk1000:
                            wllWall = new clsCellWall("SideWalk1000", "SideWalk1000", false, true, clsAgainstTheDeadGame.cstWallShaderType.cstGradient, lstShaders, oMyContentMgr);
                            break;
                        case cls3DMapCell.cstWallType.cstSideWalk1001:
                            wllWall = new clsCellWall("SideWalk1001", "SideWalk1001", false, true, clsAgainstTheDeadGame.cstWallShaderType.cstGradient, lstShaders, oMyContentMgr);
                            break;
                        case cls3DMapCell.cstWallType.cstSideWalk1010:
                            wllWall = new clsCellWall("SideWalk1010", "SideWalk1010", false, true, clsAgainstTheDeadGame.cstWallShaderType.cstGradient, lstShaders, oMyContentMgr);
                            break;
                        case cls3DMapCell.cstWallType.cstSideWalk0002:
                            wllWall = new clsCellWall("SideWalk0002", "SideWalk0001", false, true, clsAgainstTheDeadGame.cstWallShaderType.cstGradient, lstShaders, oMyContentMgr);
                            break;
                        case cls3DMapCell.cstWallType.cstSideWalk0020:
                            wllWall = new clsCellWall("SideWalk0020", "SideWalk0010", false, true, clsAgainstTheDeadGame.cstWallShaderType.cstGradient, lstShaders, oMyContentMgr);
                            break;
                        case cls3DMapCell.cstWallType.cstSideWalk0200:
                            wllWall = new clsCellWall("SideWalk0200", "SideWalk0100", false, true, clsAgainstTheDeadGame.cstWallShaderType.cstGradient, lstShaders, oMyContentMgr);
                            break;
                        case cls3DMapCell.cstWallType.cstSideWalk2000:
                            wllWall = new clsCellWall("SideWalk2000", "SideWalk1000", false, true, clsAgainstTheDeadGame.cstWallShaderType.cstGradient, lstShaders, oMyContentMgr);
                            break;
                        //
                        case cls3DMapCell.cstWallType.cstNone:
                            wllWall = null;
                            break;
                    }//endSwitch
                }//end if
            }//end if
            //
            if (wllWall != null)
            {
                //Common assignements
                wllWall.lngWallType = lngWallType;
                // These settings, with the type just above, are applied to reused and new walls
                // alike, so they never keep the values of the cell that held the wall before.
                // lngSpecialIndex goes back to -1 so a reused gate wall forgets its old gate;
                // Update asks GateItem with this index and, when that yields nothing, calls
                // FindGate, which writes the index back through its ref argument.
                wllWall.strExtraEnd01 = strExtraEnd01;
                //
                wllWall.lngVertIterations = lngVertIterations;
                //Custom attributes
                wllWall.lngSpecialIndex = -1;
                // cstOfficeWall01 lets the visibility pass see through it only on north and south
                // faces. East, west and other locations are solid. Other types keep whatever
                // blnIsAHole their constructor set.
                if (wllWall.lngWallType == cls3DMapCell.cstWallType.cstOfficeWall01)
                {
                    wllWall.blnIsAHole = false;
                    if (lngWallLocation == cls3DMapCell.cstWallLocation.cstNorth || lngWallLocation == cls3DMapCell.cstWallLocation.cstSouth)
                    {
                        wllWall.blnIsAHole = true;
                    }//end if
                }//end if
                //
            }//end if
            return blnRetVal;
        }//GetWall
        //
        public bool IsCoordInsideMap(int lngIndexX, int lngIndexY, int lngIndexZ)
        {
            // Takes a labyrinth Z and tests the array slot it maps to. Example with offset 12 and
            // lngArrMaxZ 20: Z 15 is slot 3 and passes if that slot holds a cell, while Z 11 gives
            // slot -1 and Z 32 gives slot 20, both false.
            bool blnRetVal = false;
            lngIndexZ -= lngMapOffsetZ;
            //
            if (0 <= lngIndexX && 0 <= lngIndexY && 0 <= lngIndexZ &&
                lngIndexX < lngMaxX && lngIndexY < lngMaxY && lngIndexZ < lngArrMaxZ)
            {
                if (arrLocalCells[lngIndexX, lngIndexY, lngIndexZ] != null)
                {
                    blnRetVal = true;
                }//end if
            }//end if
            return blnRetVal;
        }//IsCoordInsideMap
        //
        public bool IdentifyCellPosition(Vector3 vecPosition, out int lngIndexX, out int lngIndexY, out int lngIndexZ)
        {
            // Maps a world position to cell indices: the coordinate is cast to int, then divided
            // by cstCellDisp. X and Z below 0 become -1 because truncation toward zero would
            // otherwise put a point just below 0 into cell 0. Y is always reported as 0, and the
            // result says whether that cell is loaded.
            bool blnRetVal = false;
            //
            if (0 <= vecPosition.X) lngIndexX = (int)vecPosition.X / clsAgainstTheDeadGame.cstCellDisp; else lngIndexX = -1;
            lngIndexY = 0;
            if (0 <= vecPosition.Z) lngIndexZ = (int)vecPosition.Z / clsAgainstTheDeadGame.cstCellDisp; else lngIndexZ = -1;
            //
            blnRetVal = IsCoordInsideMap(lngIndexX, lngIndexY, lngIndexZ);
            return blnRetVal;
        }//IdentifyCellPosition
        //
        public clsAgainstTheDeadGame.cstLabyrinthResult Update(ref clsPuppet pptPlayer1,ref clsViewer vwrViewer, ref clsLabGateMgr gteLabGateMgr, int lngCurtainIndex, float dblPlayerY)
        {
            // Runs once per frame: sets the fade factor, advances or starts the echo, then places
            // and lights every face of each listed cell. The echo origin comes from the player's
            // labyrinth cell fields, not from vecPosition, and the result is cstUpdateOK on every
            // path.
            clsAgainstTheDeadGame.cstLabyrinthResult lngRetVal = clsAgainstTheDeadGame.cstLabyrinthResult.cstUpdateOK;
            clsCell oMyCell=null;
            clsAgainstTheDeadGame.cstLabyrinthEchoMode lngEchoMode = vwrViewer.lngEchoMode;
            clsCellPtr oMyPtr = null;
            clsLabGateItem oMyGateItem = null;
            int i = 0;
            bool blnFilterLoop = false;
            bool blnEchoEmpty = false;
            float dblLocalLightCurtain = 1f;
            // Cell scale times viewer world; every wall matrix set below ends in this product.
            Matrix mtxBase = this.mtxCellScale * vwrViewer.mtxViewerWorld;
            Matrix mtxNextCell=Matrix.Identity;
            Vector4 vecLightCoreX;
            Vector4 vecLightCoreZ;
            Vector4 vecLightRingPX;
            Vector4 vecLightRingNX;
            Vector4 vecLightCorner;
            clsCell.cstDrawMode lngCellDrawMode = clsCell.cstDrawMode.cstFullDraw;
            //
            #region First procedure
            //
            if (lngCurtainIndex < clsAgainstTheDeadGame.cstCurtainCounter)
            {
                // Fade: an index one quarter of cstCurtainCounter gives 0.25, negative indices
                // clamp to 0, and any index at or past cstCurtainCounter gives full light.
                dblGeneralLightCurtain = lngCurtainIndex / (float)clsAgainstTheDeadGame.cstCurtainCounter;
                if (1f < dblGeneralLightCurtain) dblGeneralLightCurtain = 1f;
                else if (dblGeneralLightCurtain < 0f) dblGeneralLightCurtain = 0f;
            }
            else dblGeneralLightCurtain = 1f;
            //
            vecPlayerPosition = Vector3.Zero + pptPlayer1.vecPosition;
            //
            if (0 < lngEchoProcPhase)
            { UpdateEchoProcRound(); }
            else
            {
                // While an echo runs this test is not reached, so a move made during an echo is
                // seen only after the flip, because the stored player cell still holds the echo's
                // origin. Otherwise a new list is needed when the cell's X or Z changed, the
                // viewer's echo mode changed, or the current list is empty.
                if (pptPlayer1.lngLabPositionX != lngPlayerCellX || pptPlayer1.lngLabPositionZ != lngPlayerCellZ ||
                    lngPreviousEchoMode != lngEchoMode || lngCellToDrawCurrCount <= 0)
                {
                    // A change of row makes DefineCellsToDrawRound only seed the batch and leave
                    // the first ring to the next frame; a change of column alone runs the first
                    // ring at once.
                    if (!blnEchoProcExpress)
                        blnEchoEmpty = (lngPlayerCellZ != pptPlayer1.lngLabPositionZ);
                    //
                    lngPlayerCellX = pptPlayer1.lngLabPositionX;
                    lngPlayerCellY = pptPlayer1.lngLabPositionY;
                    lngPlayerCellZ = pptPlayer1.lngLabPositionZ;
                    // When the batch side was built for this very cell and mode, swapping the
                    // lists is enough and no echo runs.
                    if (lngPlayerCellX == lngBatchProcPosX && lngPlayerCellZ == lngBatchProcPosZ &&
                        lngEchoMode == lngBatchProcEchoMode)
                    {
                        RecallBatchCollection();
                    }
                    else
                    {
                        DefineCellsToDraw(vwrViewer.lngEchoStyle, lngEchoMode, blnEchoEmpty);
                    }//end if
                    //
                    lngPreviousEchoMode = lngEchoMode;
                }//end if
            }//end if
            //
            if (0 < lstCellToDrawCurr.Count)
            {
                //
                lstCellToDrawCurr[0].lngDrawRestriction = vwrViewer.lng1stCellDrawRest;
                //
            }//end if
            //
            #endregion
            //
            #region Second Procedure
            //
            i = 0;
            // Walks the live prefix of the current list; the index checks below guard against a
            // count larger than the list.
            while(i < this.lngCellToDrawCurrCount)
            {
                try
                {
                    // Duplicate filter, active only in the first Update after a flip: a pointer
                    // whose cell already carries this pass's stamp has its cell cleared and is
                    // skipped, so a cell is placed once, and later frames skip that emptied
                    // pointer without the filter. The stamp is written just after the light below.
                    // Example: a cell listed both by the echo and as a side entry is handled at
                    // its first pointer, and the second one is emptied.
                    if (this.blnFilterDupCells)
                    {
                        blnFilterLoop = false;
                        while (!blnFilterLoop)
                        {
                            oMyCell = null;
                            blnFilterLoop = true;
                            if (i < lstCellToDrawCurr.Count && i < this.lngCellToDrawCurrCount)
                            {
                                oMyPtr = lstCellToDrawCurr[i];
                                oMyCell = oMyPtr.oMyCell;
                                if (oMyCell != null)
                                {
                                    if (oMyCell.lngRefreshID == this.lngRefreshID)
                                    { oMyPtr.oMyCell = null; oMyPtr = null; blnFilterLoop = false; }//end if
                                }//end if
                            }//end if
                        }//End While
                    }
                    else
                    {
                        if (i < lstCellToDrawCurr.Count)
                        {
                            oMyPtr = lstCellToDrawCurr[i];
                            oMyCell = oMyPtr.oMyCell;
                        }//end if
                    }//end if
                    if (oMyCell != null)
                    {
                        // Per cell light, dimmed by the fade factor while the curtain runs.
                        if (lngCurtainIndex < clsAgainstTheDeadGame.cstCurtainCounter)
                        {
                            dblLocalLightCurtain = oMyCell.dblLightPercent * dblGeneralLightCurtain;
                        }
                        else dblLocalLightCurtain = oMyCell.dblLightPercent;
                        //
                        oMyCell.lngRefreshID = this.lngRefreshID;

                        lngCellDrawMode = oMyPtr.lngDrawRestriction;
                        // Cells more than one cell (1300 units, at the 6.5 scale the delta keeps,
                        // so cstNearCellDrawThreshldZ = 6.5 * 1300) behind the viewer and at least
                        // one level out draw only ceiling and floor. This test uses the delta left
                        // from the previous Update, because the delta is recomputed below.
                        if (lngCellDrawMode == clsCell.cstDrawMode.cstFullDraw && oMyCell.vecPositionDelta.Z > clsAgainstTheDeadGame.cstNearCellDrawThreshldZ && 1 <= oMyPtr.lngLevel)
                        { lngCellDrawMode = clsCell.cstDrawMode.cstJustCeilingAndFloor; }//
                        oMyCell.lngDrawMode = lngCellDrawMode;
                        //
                        //
                        vecLightCoreX = new Vector4(oMyCell.vecSurroundLightPrcnt.X, oMyCell.vecSurroundLightPrcnt.Y, 0, 0);
                        vecLightCoreZ = new Vector4(-oMyCell.vecSurroundLightPrcnt.Y, -oMyCell.vecSurroundLightPrcnt.X, 0, 0);
                        vecLightRingPX = new Vector4(oMyCell.vecSurroundLightPrcnt.Z, oMyCell.vecSurroundLightPrcnt.W, 0, 0);
                        vecLightRingNX = new Vector4(-oMyCell.vecSurroundLightPrcnt.W, -oMyCell.vecSurroundLightPrcnt.Z, 0, 0);
                        vecLightCorner = new Vector4(oMyCell.vecSurroundLightPrcnt.X, oMyCell.vecSurroundLightPrcnt.Y, -oMyCell.vecSurroundLightPrcnt.W, -oMyCell.vecSurroundLightPrcnt.Z);
                        //
                        #region Draw Calculations - Third procedure
                        //
                        //Lighting calculation
                        oMyCell.vecPositionDelta = oMyCell.vecPosition - vwrViewer.vecViewerPosition;
                        // The offset from the viewer is shifted by half a cell on each axis. The
                        // translation is then divided by cstCellScale before mtxBase scales it
                        // back, so the cell lands at its true offset while only the face geometry
                        // is scaled.
                        oMyCell.vecPositionDelta += new Vector3(clsAgainstTheDeadGame.cstCellDispHalf, clsAgainstTheDeadGame.cstCellDispHalf, clsAgainstTheDeadGame.cstCellDispHalf);
                        oMyCell.mtxWallCellWorld = Matrix.CreateTranslation(oMyCell.vecPositionDelta * 1f / clsAgainstTheDeadGame.cstCellScale) * mtxBase;
                        oMyCell.mtxFloorCellWorld = oMyCell.mtxWallCellWorld;
                        // Kept in view space at the 6.5 scale. The far-cell test above reads its Z.
                        oMyCell.vecPositionDelta = Vector3.Transform(oMyCell.vecPositionDelta, mtxBase);
                        //
                        //Ceiling
                        if (oMyCell.wllCeiling != null && (lngCellDrawMode & clsCell.cstDrawMode.cstCeiling)!=0)
                        {
                            // A face is placed only when it exists and its bit is set in the draw
                            // mode; a face left out keeps the matrix and light from the last frame
                            // that placed it.
                            oMyCell.wllCeiling.mtxWorld = this.mtxCellCeiling * oMyCell.mtxWallCellWorld;                            
                            oMyCell.wllCeiling.vecSurroundLightPrcnt = vecLightCorner;
                            oMyCell.wllCeiling.SetLight(oMyCell.dblLightPercent, this.dblGeneralLightCurtain, dblLocalLightCurtain);
                        }//end if
                        //
                        //Floor
                        if ((lngCellDrawMode & clsCell.cstDrawMode.cstFloor)!=0)
                        {
                            // One floor matrix serves both the floor and its extension.
                            mtxNextCell = mtxCellFloor * oMyCell.mtxFloorCellWorld;
                            if(oMyCell.wllFloor!=null)
                            {
                                oMyCell.wllFloor.mtxWorld = mtxNextCell;                                
                                oMyCell.wllFloor.vecSurroundLightPrcnt = oMyCell.vecSurroundLightPrcnt;
                                oMyCell.wllFloor.SetLight(oMyCell.dblLightPercent, this.dblGeneralLightCurtain, dblLocalLightCurtain);
                            }//end if
                            if (oMyCell.wllFlrExt1 != null)
                            {
                                oMyCell.wllFlrExt1.mtxWorld = mtxNextCell;
                                oMyCell.wllFlrExt1.vecSurroundLightPrcnt = oMyCell.vecSurroundLightPrcnt;
                                oMyCell.wllFlrExt1.SetLight(oMyCell.dblLightPercent, this.dblGeneralLightCurtain, dblLocalLightCurtain);
                            }//end if
                        }//end if
                        //
                        //Wall North
                        if (oMyCell.wllNorth != null && (lngCellDrawMode & clsCell.cstDrawMode.cstNorth)!=0)
                        {
                            oMyCell.wllNorth.mtxWorld = mtxCellNorth * oMyCell.mtxWallCellWorld;                            
                            oMyCell.wllNorth.vecSurroundLightPrcnt = vecLightCoreX;
                            oMyCell.wllNorth.SetLight(oMyCell.dblLightPercent, this.dblGeneralLightCurtain, dblLocalLightCurtain);
                            if (oMyCell.wllNorthExt != null)
                            {
                                oMyCell.wllNorthExt.mtxWorld = oMyCell.wllNorth.mtxWorld;
                                oMyCell.wllNorthExt.vecSurroundLightPrcnt = vecLightCoreX;
                                oMyCell.wllNorthExt.SetLight(oMyCell.dblLightPercent, this.dblGeneralLightCurtain, dblLocalLightCurtain);
                            }//end if
                        }//end if
                        //
                        //Wall South
                        if (oMyCell.wllSouth != null && (lngCellDrawMode & clsCell.cstDrawMode.cstSouth)!=0)
                        {
                            oMyCell.wllSouth.mtxWorld = mtxCellSouth * oMyCell.mtxWallCellWorld;
                            oMyCell.wllSouth.vecSurroundLightPrcnt = vecLightCoreZ;
                            oMyCell.wllSouth.SetLight(oMyCell.dblLightPercent, this.dblGeneralLightCurtain, dblLocalLightCurtain);
                            if (oMyCell.wllSouthExt != null)
                            {
                                oMyCell.wllSouthExt.mtxWorld = oMyCell.wllSouth.mtxWorld;
                                oMyCell.wllSouthExt.vecSurroundLightPrcnt = vecLightCoreZ;
                                oMyCell.wllSouthExt.SetLight(oMyCell.dblLightPercent, this.dblGeneralLightCurtain, dblLocalLightCurtain);

                            }//end if
                        }//end if
                        //
                        //Wall East
                        if (oMyCell.wllEast != null && (lngCellDrawMode & clsCell.cstDrawMode.cstEast)!=0)
                        {
                            oMyCell.wllEast.mtxWorld = mtxCellEast * oMyCell.mtxWallCellWorld;
                            oMyCell.wllEast.vecSurroundLightPrcnt = vecLightRingPX;
                            oMyCell.wllEast.SetLight(oMyCell.dblLightPercent, this.dblGeneralLightCurtain, dblLocalLightCurtain);
                            if (oMyCell.wllEastExt != null)
                            {
                                oMyCell.wllEastExt.mtxWorld = oMyCell.wllEast.mtxWorld;
                                oMyCell.wllEastExt.vecSurroundLightPrcnt = vecLightRingPX;
                                oMyCell.wllEastExt.SetLight(oMyCell.dblLightPercent, this.dblGeneralLightCurtain, dblLocalLightCurtain);
                            }//end if
                        }//end if
                        //
                        //Wall West
                        if (oMyCell.wllWest != null && (lngCellDrawMode & clsCell.cstDrawMode.cstWest)!=0)
                        {
                            oMyCell.wllWest.mtxWorld = mtxCellWest * oMyCell.mtxWallCellWorld;                            
                            oMyCell.wllWest.vecSurroundLightPrcnt = vecLightRingNX;
                            oMyCell.wllWest.SetLight(oMyCell.dblLightPercent, this.dblGeneralLightCurtain, dblLocalLightCurtain);
                            if (oMyCell.wllWestExt != null)
                            {
                                oMyCell.wllWestExt.mtxWorld = oMyCell.wllWest.mtxWorld;
                                oMyCell.wllWestExt.vecSurroundLightPrcnt = vecLightRingNX;
                                oMyCell.wllWestExt.SetLight(oMyCell.dblLightPercent, this.dblGeneralLightCurtain, dblLocalLightCurtain);
                            }//end if
                        }//end if
                        //
                        //Gate rotations, for sliding graphics
                        if (gteLabGateMgr != null)
                        {
                            // Gate faces follow the gate manager: the cached lngSpecialIndex is
                            // tried first and FindGate fills it when that fails. The north face
                            // looks the gate up at the cell's own row and the south face at the
                            // next row, so one gate between rows z and z+1 drives the south face
                            // of z and the north face of z+1 with opposite rotations. Copying
                            // blnIsAWall makes the crash tests follow the gate's state.
                            if (oMyCell.wllNorth != null)
                            {
                                if (oMyCell.wllNorth.lngWallType == cls3DMapCell.cstWallType.cstGate)
                                {
                                    oMyGateItem = gteLabGateMgr.GateItem(oMyCell.wllNorth.lngSpecialIndex);
                                    if (oMyGateItem == null)
                                    {
                                        oMyGateItem = gteLabGateMgr.FindGate(oMyPtr.lngIndexX, oMyPtr.lngIndexY, oMyPtr.lngLabIndexZ, ref oMyCell.wllNorth.lngSpecialIndex);
                                    }//end if
                                    if (oMyGateItem != null)
                                    {
                                        oMyCell.wllNorth.mtxGateRotation = oMyGateItem.mtxGateRotationRight;
                                        oMyCell.wllNorth.blnIsAWall = oMyGateItem.blnIsAWall;
                                    }//end if
                                }//end if
                            }//end if
                            //
                            if (oMyCell.wllSouth != null)
                            {
                                if (oMyCell.wllSouth.lngWallType == cls3DMapCell.cstWallType.cstGate)
                                {
                                    oMyGateItem = gteLabGateMgr.GateItem(oMyCell.wllSouth.lngSpecialIndex);
                                    if (oMyGateItem == null)
                                    {
                                        oMyGateItem = gteLabGateMgr.FindGate(oMyPtr.lngIndexX, oMyPtr.lngIndexY, oMyPtr.lngLabIndexZ + 1, ref oMyCell.wllSouth.lngSpecialIndex);
                                    }//end if
                                    if (oMyGateItem != null)
                                    {
                                        oMyCell.wllSouth.mtxGateRotation = oMyGateItem.mtxGateRotationLeft;
                                        oMyCell.wllSouth.blnIsAWall = oMyGateItem.blnIsAWall;
                                    }//end if
                                }//end if
                            }//end if
                        }//end if

                        #endregion
                    }//end if
                }
                catch (Exception ex)
                { strErrors = ex.Message; }//end try
                // The index advances outside the try, so a cell that throws is skipped instead of
                // stalling the loop.
                i++;
            }//end while
            //
            this.blnFilterDupCells = false;
            //
            #endregion
            //
            return lngRetVal;
        }//Update
        //
        private void RecallBatchCollection()
        {
            // Restores the other list as current without recomputing it; its cells keep the light
            // values last written by UpdateLightPercent, whichever echo wrote them.
            try
            {
                FlipEchoCollections();
            }
            catch (Exception ex)
            { this.strErrors = ex.Message; }//end try
        }//RecallBatchCollection
        //
        public bool DrawModel(Matrix mtxView, Matrix mtxProjection, int lngCurtainIndex)
        {
            // Draws the current list from its last pointer down to index 0, so the outer rings and
            // the side entries appended last are drawn before the player's own cell. Pointers
            // emptied by the filter or by a rebuild are skipped.
            bool blnRetVal = true;
            int i = 0;
            clsCell oNewCell = null;
            if (lngCurtainIndex < 0) lngCurtainIndex = 0;
            // Clamps the count to the list length before indexing.
            if (this.lstCellToDrawCurr.Count < this.lngCellToDrawCurrCount)
            { this.lngCellToDrawCurrCount = this.lstCellToDrawCurr.Count; }//End If
            for (i = this.lngCellToDrawCurrCount-1; 0 <= i; i--)
            {
                oNewCell = this.lstCellToDrawCurr[i].oMyCell;
                if (oNewCell != null)
                {
                    // Each cell draws its faces with the single vertical step and the shared list
                    // of step powers.
                    oNewCell.DrawModel(this.mtxVertIteration, mtxView, mtxProjection, ref this.lstVertIterations);
                }//end if
            }//next i
            //
            return blnRetVal;
        }//DrawModel
        //
        public bool IsVisibleToPlayer(int lngIndexX, int lngIndexY, int lngIndexZ, out int lngHowClose)
        {
            // Finds the first current-list pointer at these X, Y and labyrinth Z indices and
            // returns its level as lngHowClose; with no match it returns false and lngHowClose 19.
            // Example: a cell first reached two steps from the player's cell reports 2.
            bool blnRetVal = false;
            int i = 0;
            clsCellPtr oMyCellPointer = null;
            lngHowClose = 19;
            if (this.lstCellToDrawCurr.Count < this.lngCellToDrawCurrCount)
            { this.lngCellToDrawCurrCount = this.lstCellToDrawCurr.Count; }//End If
            for (i = 0; i < this.lngCellToDrawCurrCount; i++)
            {
                oMyCellPointer = this.lstCellToDrawCurr[i];
                if (oMyCellPointer.lngIndexX == lngIndexX && oMyCellPointer.lngIndexY == lngIndexY && oMyCellPointer.lngLabIndexZ == lngIndexZ)
                {
                    lngHowClose = oMyCellPointer.lngLevel;
                    blnRetVal = true;
                    break;
                }//end if
            }//next i
            return blnRetVal;
        }//IsVisibleToPlayer
        //
        #region Labyrinth Echo Function
        //
        private bool DefineCellsToDraw(clsAgainstTheDeadGame.cstLabyrinthEchoStyle lngEchoStyle, clsAgainstTheDeadGame.cstLabyrinthEchoMode lngEchoMode, bool blnSkipFirstRound)
        {
            // Only the cstRound style builds a list; any other style returns false and leaves both
            // lists as they were.
            bool blnRetVal = false;
            //
            try
            {
                if (lngEchoStyle == clsAgainstTheDeadGame.cstLabyrinthEchoStyle.cstRound)
                {
                    blnRetVal = DefineCellsToDrawRound(lngEchoMode, blnSkipFirstRound);
                }
                else
                {
                    blnRetVal = false;
                }//end if
            }
            catch (Exception ex)
            {
                strErrors = ex.Message;
            }//end try
            //
            return blnRetVal;
        }//DefineCellsToDraw
        //
        private bool DefineCellsToDrawRound(clsAgainstTheDeadGame.cstLabyrinthEchoMode lngEchoMode, bool blnSkipFirstRound)
        {
            // Starts a new echo in the batch list: the counts are reset, the player's cell is
            // seeded at index 0, and the phase is set so the work spreads over the following
            // frames. If the player's cell is not loaded, the batch stays empty and no echo
            // starts.
            bool blnRetVal = false;
            this.lngEchoProcEchoMode = lngEchoMode;
            this.lngCellToDrawBtchCount = 0;
            this.lngCellToDrawSideCount = 0;
            //
            if (IsCoordInsideMap(lngPlayerCellX, lngPlayerCellY, lngPlayerCellZ))
            {
                this.lngBatchProcPosX = lngPlayerCellX;
                this.lngBatchProcPosZ = lngPlayerCellZ;
                this.lngBatchProcEchoMode = lngEchoMode;
                //
                CellToDrawBtchAdd();
                // Level 0 with all four directions open; AddCellToDraw then closes the directions
                // blocked by solid walls of the player's cell.
                lstCellToDrawBtch[0].SetPtr(0, this.lngPlayerCellX, this.lngPlayerCellY, this.lngPlayerCellZ,
                    true, true, true, true);
                // With a count of 1 the duplicate search finds nothing, and the guard in
                // AddCellToDraw keeps this seed even if its cell is not drawable.
                AddCellToDraw(lstCellToDrawBtch[0], true, lngEchoMode);
                //
                this.lngEchoProcPhase = 16;
                // With the phase at 16, at most 16 calls: 15 calls expand up to 10 parent pointers
                // each, and the call that brings the phase to 0 finishes the batch; express mode
                // does the same 150 expansions in one call.
                this.lngEchoProcLevel = 0;
                this.lngEchoProcStartIndex = 0;
                this.lngEchoProcEndIndex = 1;
                //
                if (!blnSkipFirstRound)
                {
                    // When skipped, the first ring waits for the next Update, which sees the phase
                    // above 0 and continues the echo.
                    blnRetVal = UpdateEchoProcRound();
                }//end if
            }//end if
            this.lngWastedCalcs = 0;
            return blnRetVal;
        }//DefineCellsToDrawRound
        //
        private bool UpdateEchoProcRound()
        {
            // Advances the echo by one frame, ring by ring and breadth first: each pointer in the
            // current slice appends a neighbour for every open direction, and the new pointers
            // form the next slice. Work stops when the budget is spent, the ring reaches
            // cstEchoSight or the phase reaches 0; at phase 0 the side entries are appended and
            // the lists flip. Returns true in every case.
            bool blnRetVal = true;
            int i = 0;
            int j = 0;
            bool blnEcho = false;
            clsCellPtr oMyPtr = null;
            clsCellPtr oNewPtr = null;
            int lngRoundSize = this.lngEchoProcEndIndex - this.lngEchoProcStartIndex;
            int lngEchoCalcs = 10;
            bool blnAllowPX = true;
            bool blnAllowNX = true;
            bool blnAllowPZ = true;
            bool blnAllowNZ = true;
            try
            {
                // Express mode finishes the whole echo in this call with a budget of 150 and does
                // not count down the phase.
                if (this.blnEchoProcExpress)
                {
                    this.lngEchoProcPhase = 0;
                    this.blnEchoProcExpress = false;
                    lngEchoCalcs = 150;
                }
                else
                {
                    // The call that brings the phase to 0 does no expansion and goes straight to
                    // finishing the batch.
                    if (0 < lngEchoProcPhase) { this.lngEchoProcPhase--; }//end if
                    if (this.lngEchoProcPhase == 0) blnEcho = true;
                }//end if
                while (!blnEcho)
                {
                    // Rings beyond cstEchoSight are never expanded.
                    if (this.lngEchoProcLevel < clsAgainstTheDeadGame.cstEchoSight)
                    {
                        for (i = this.lngEchoProcStartIndex; i < this.lngEchoProcEndIndex; i++)
                        {
                            oMyPtr = lstCellToDrawBtch[i];
                            blnAllowPX = true;
                            blnAllowNX = true;
                            blnAllowPZ = true;
                            blnAllowNZ = true;
                            // Diagonal modes only let a pointer spread backwards (blnAllowNX or
                            // blnAllowNZ, or blnAllowPX or blnAllowPZ) while it is still inside the
                            // fulcrum. This keeps the spread as a cone toward the facing quadrant.
                            // The axis modes do no trimming.
                            switch (lngEchoProcEchoMode)
                            {
                                // Example for cstSquareTowardsPXPZ: a pointer with lngEchoX -1 and
                                // lngInFulcrum 1 may not go NX, since -1 > -1 fails, while the
                                // same pointer with lngInFulcrum 2 still may.
                                case clsAgainstTheDeadGame.cstLabyrinthEchoMode.cstSquareTowardsPXPZ:
                                    if (!(oMyPtr.lngEchoX > -oMyPtr.lngInFulcrum)) blnAllowNX = false;
                                    if (!(oMyPtr.lngEchoZ > -oMyPtr.lngInFulcrum)) blnAllowNZ = false;
                                    break;
                                case clsAgainstTheDeadGame.cstLabyrinthEchoMode.cstSquareTowardsPXNZ:
                                    if (!(oMyPtr.lngEchoX > -oMyPtr.lngInFulcrum)) blnAllowNX = false;
                                    if (!(oMyPtr.lngInFulcrum > oMyPtr.lngEchoZ)) blnAllowPZ = false;
                                    break;
                                case clsAgainstTheDeadGame.cstLabyrinthEchoMode.cstSquareTowardsNXPZ:
                                    if (!(oMyPtr.lngInFulcrum > oMyPtr.lngEchoX)) blnAllowPX = false;
                                    if (!(oMyPtr.lngEchoZ > -oMyPtr.lngInFulcrum)) blnAllowNZ = false;
                                    break;
                                case clsAgainstTheDeadGame.cstLabyrinthEchoMode.cstSquareTowardsNXNZ:
                                    if (!(oMyPtr.lngInFulcrum > oMyPtr.lngEchoX)) blnAllowPX = false;
                                    if (!(oMyPtr.lngInFulcrum > oMyPtr.lngEchoZ)) blnAllowPZ = false;
                                    break;
                            }//endSwitch
                            // Each open direction takes a new batch slot, copies the parent
                            // stepped one cell that way, and raises lngInFulcrum when the step
                            // heads toward the facing quadrant and lowers it otherwise. On ring 0
                            // the child may not echo straight back toward the player's cell.
                            if (oMyPtr.blnEchoPX && blnAllowPX)
                            {
                                CellToDrawBtchAdd();
                                oNewPtr = lstCellToDrawBtch[this.lngCellToDrawBtchCount - 1];
                                oMyPtr.Clone(clsCellPtr.cstCloneMode.cstClonePX, ref oNewPtr);
                                if (lngEchoProcEchoMode == clsAgainstTheDeadGame.cstLabyrinthEchoMode.cstSquareTowardsPXNZ ||
                                    lngEchoProcEchoMode == clsAgainstTheDeadGame.cstLabyrinthEchoMode.cstSquareTowardsPXPZ)
                                {
                                    oNewPtr.lngInFulcrum += 1;
                                }
                                else oNewPtr.lngInFulcrum -= 1;
                                if (this.lngEchoProcLevel == 0) oNewPtr.blnEchoNX = false;
                                // False means the cell was already in the batch; the parent's flag
                                // for that direction is then cleared.
                                if (!AddCellToDraw(oNewPtr, oMyPtr.blnAddCellSides,lngEchoProcEchoMode)) oMyPtr.blnEchoPX = false;
                                oNewPtr = null;
                            }//end if
                            //
                            if (oMyPtr.blnEchoPZ && blnAllowPZ)
                            {
                                CellToDrawBtchAdd();
                                oNewPtr = lstCellToDrawBtch[this.lngCellToDrawBtchCount - 1];
                                oMyPtr.Clone(clsCellPtr.cstCloneMode.cstClonePZ, ref oNewPtr);
                                if (lngEchoProcEchoMode == clsAgainstTheDeadGame.cstLabyrinthEchoMode.cstSquareTowardsPXPZ ||
                                    lngEchoProcEchoMode == clsAgainstTheDeadGame.cstLabyrinthEchoMode.cstSquareTowardsNXPZ)
                                {
                                    oNewPtr.lngInFulcrum += 1;
                                }
                                else oNewPtr.lngInFulcrum -= 1;
                                if (this.lngEchoProcLevel == 0) oNewPtr.blnEchoNZ = false;
                                if (!AddCellToDraw(oNewPtr, oMyPtr.blnAddCellSides, lngEchoProcEchoMode)) oMyPtr.blnEchoPZ = false;
                                oNewPtr = null;
                            }//end if
                            //
                            if (oMyPtr.blnEchoNX && blnAllowNX)
                            {
                                CellToDrawBtchAdd();
                                oNewPtr = lstCellToDrawBtch[this.lngCellToDrawBtchCount - 1];
                                oMyPtr.Clone(clsCellPtr.cstCloneMode.cstCloneNX, ref oNewPtr);
                                if (lngEchoProcEchoMode == clsAgainstTheDeadGame.cstLabyrinthEchoMode.cstSquareTowardsNXNZ ||
                                    lngEchoProcEchoMode == clsAgainstTheDeadGame.cstLabyrinthEchoMode.cstSquareTowardsNXPZ)
                                {
                                    oNewPtr.lngInFulcrum += 1;
                                }
                                else oNewPtr.lngInFulcrum -= 1;
                                if (this.lngEchoProcLevel == 0) oNewPtr.blnEchoPX = false;
                                if (!AddCellToDraw(oNewPtr, oMyPtr.blnAddCellSides,lngEchoProcEchoMode)) oMyPtr.blnEchoNX = false;
                                oNewPtr = null;
                            }//end if
                            //
                            if (oMyPtr.blnEchoNZ && blnAllowNZ)
                            {
                                CellToDrawBtchAdd();
                                oNewPtr = lstCellToDrawBtch[this.lngCellToDrawBtchCount - 1];
                                oMyPtr.Clone(clsCellPtr.cstCloneMode.cstCloneNZ, ref oNewPtr);
                                if (lngEchoProcEchoMode == clsAgainstTheDeadGame.cstLabyrinthEchoMode.cstSquareTowardsPXNZ ||
                                    lngEchoProcEchoMode == clsAgainstTheDeadGame.cstLabyrinthEchoMode.cstSquareTowardsNXNZ)
                                {
                                    oNewPtr.lngInFulcrum += 1;
                                }
                                else oNewPtr.lngInFulcrum -= 1;
                                if (this.lngEchoProcLevel == 0) oNewPtr.blnEchoPZ = false;
                                if (!AddCellToDraw(oNewPtr, oMyPtr.blnAddCellSides,lngEchoProcEchoMode)) oMyPtr.blnEchoNZ = false;
                                oNewPtr = null;
                            }//end if
                            //
                            lngEchoCalcs--;
                            // One unit of budget per parent pointer, however many children it
                            // added.
                            if (lngEchoCalcs <= 0) { blnEcho = true; break; }//end if
                        }//next i
                        // When the budget ran out inside the slice, the start moves to the index
                        // where the loop stopped. Otherwise the slice is done and the pointers
                        // appended during it become the next ring; an empty slice just advances
                        // the ring, so the loop ends at cstEchoSight.
                        if (lngEchoCalcs <= 0 && i < this.lngEchoProcEndIndex)
                        {
                            this.lngEchoProcStartIndex = i;
                        }
                        else
                        {
                            this.lngEchoProcStartIndex = this.lngEchoProcEndIndex;
                            this.lngEchoProcEndIndex = this.lngCellToDrawBtchCount;
                            this.lngEchoProcLevel++;
                        }//end if
                    }
                    else
                    {
                        // Sight limit reached: the phase is cut to 1 so the next call finishes the
                        // batch.
                        blnEcho = true;
                        if (1 < this.lngEchoProcPhase) this.lngEchoProcPhase = 1;
                    }//end if
                }//end while
                //
                if (!(this.lngMaxCellsToUpdate > this.lngCellToDrawBtchCount))
                {
                    // A batch of lngMaxCellsToUpdate pointers or more also ends the echo on the
                    // next call.
                    if (1 < this.lngEchoProcPhase) this.lngEchoProcPhase = 1;
                }//end if
                //
                #region Sides
                //
                if (this.lngEchoProcPhase == 0)
                {
                    //
                    if (0 < lngCellToDrawSideCount)
                    {
                        // Side entries are clamped to the list length, then copied with TrueClone
                        // onto fresh slots at the batch end, so they are drawn with the rest of
                        // the new list.
                        if (lstCellToDrawSide.Count < this.lngCellToDrawSideCount)
                        {
                            this.lngCellToDrawSideCount = lstCellToDrawSide.Count;
                        }//end if
                        for (i = 0; i < lngCellToDrawSideCount; i++)
                        {
                            CellToDrawBtchAdd();
                            lstCellToDrawSide[i].TrueClone(lstCellToDrawBtch[this.lngCellToDrawBtchCount - 1]);
                            //
                        }//next i
                    }//end if
                    //
                    this.blnFilterDupCells = true;
                    // The stamp moves on so the filter armed just above starts fresh, then the
                    // lists flip and Update draws the new batch.
                    this.lngRefreshID++;
                    if (lngRefreshID > 65534) lngRefreshID = 0;
                    FlipEchoCollections();
                }//end if
                #endregion
            }
            catch (Exception ex)
            {
                this.strErrors = ex.Message;
            }//end try
            //
            return blnRetVal;
        }//UpdateEchoProcRound
        //
        private void FlipEchoCollections()
        {
            // Toggling blnCellSetCurr swaps the list aliases here and, through the properties,
            // also the counts, stored positions and stored modes, so the two sides exchange roles
            // in one step.
            this.blnCellSetCurr = !this.blnCellSetCurr;
            if (this.blnCellSetCurr)
            {
                this.lstCellToDrawCurr = this.lstCellToDrawSet1;
                this.lstCellToDrawBtch = this.lstCellToDrawSet2;
            }
            else
            {
                this.lstCellToDrawCurr = this.lstCellToDrawSet2;
                this.lstCellToDrawBtch = this.lstCellToDrawSet1;
            }//end if
        }//FlipEchoCollections
        //
        private bool RestrictCellPtr(ref clsCellPtr oMyPtr, clsCell oMyCell, bool blnAddCellSides, clsAgainstTheDeadGame.cstLabyrinthEchoMode lngEchoMode)
        {
            // Closes each direction whose face holds a solid wall, one without blnIsAHole, and
            // when asked adds the cell beyond that wall through AddCellSide at the next level; a
            // missing face stays open. Example: a solid east wall closes PX and passes AddCellSide
            // the cell at X+1 with NX off, so that cell does not echo back through the wall.
            // Returns true when both cell and pointer exist.
            bool blnRetVal=false;
            int lngNextLevel = oMyPtr.lngLevel + 1;
            //
            if (oMyCell != null && oMyPtr!=null)
            {
                if (oMyCell.wllEast != null)
                {
                    if (!oMyCell.wllEast.blnIsAHole)
                    {
                        oMyPtr.blnEchoPX = false;
                        if (blnAddCellSides)AddCellSide(
                            oMyPtr.lngIndexX + 1, oMyPtr.lngIndexY, oMyPtr.lngLabIndexZ,
                            clsAgainstTheDeadGame.cstEchoAdjOrnt.cstAdjZ, lngEchoMode, lngNextLevel,
                            true, true, false, true);
                    }//end if
                }//end if
                if (oMyCell.wllWest != null)
                {
                    if (!oMyCell.wllWest.blnIsAHole)
                    {
                        oMyPtr.blnEchoNX = false;
                        if (blnAddCellSides) 
                            AddCellSide(
                            oMyPtr.lngIndexX - 1, oMyPtr.lngIndexY, oMyPtr.lngLabIndexZ,
                            clsAgainstTheDeadGame.cstEchoAdjOrnt.cstAdjZ, lngEchoMode, lngNextLevel,
                            false, true, true, true);
                    }//end if
                }//end if
                if (oMyCell.wllSouth != null)
                {
                    if (!oMyCell.wllSouth.blnIsAHole)
                    {
                        oMyPtr.blnEchoPZ = false;
                        if (blnAddCellSides)
                            AddCellSide(
                            oMyPtr.lngIndexX, oMyPtr.lngIndexY, oMyPtr.lngLabIndexZ + 1,
                            clsAgainstTheDeadGame.cstEchoAdjOrnt.cstAdjX, lngEchoMode, lngNextLevel,
                            true, true, true, false);
                    }//end if
                }//end if
                if (oMyCell.wllNorth != null)
                {
                    if (!oMyCell.wllNorth.blnIsAHole)
                    {
                        oMyPtr.blnEchoNZ = false;
                        if (blnAddCellSides)
                            AddCellSide(
                            oMyPtr.lngIndexX, oMyPtr.lngIndexY, oMyPtr.lngLabIndexZ - 1,
                            clsAgainstTheDeadGame.cstEchoAdjOrnt.cstAdjX, lngEchoMode,lngNextLevel,
                            true, false, true, true);
                    }//end if
                }//end if
                blnRetVal = true;
            }//end if
            //
            return blnRetVal;
        }//RestrictCellPtr
        //
        private bool AddCellToDraw(clsCellPtr oMyPtr, bool blnAddCellSides, clsAgainstTheDeadGame.cstLabyrinthEchoMode lngEchoMode)
        {
            // Takes the newest batch pointer, which every caller passes as the last live entry.
            // For a drawable cell it attaches the cell and sets its light, then searches earlier
            // entries for the same X and Z. A match receives the new pointer's closed directions
            // and side flag and the new pointer is dropped; with no match the pointer stays and
            // wall restrictions apply. Returns false only for a match.
            bool blnRetVal = false;
            int i = 0;
            bool blnNewPtr = true;
            clsCell oMyCell = CellItem(oMyPtr.lngIndexX, oMyPtr.lngIndexY, oMyPtr.lngLabIndexZ);
            clsCellPtr oOldPtr = null;
            //
            if (oMyCell != null)
            {
                if (oMyCell.blnOKToDraw)
                {
                    oMyPtr.oMyCell = oMyCell;
                    UpdateLightPercent(ref oMyCell, ref oMyPtr);
                    //
                    for (i = lngCellToDrawBtchCount - 2; 0 <= i; i--)
                    {
                        oOldPtr = lstCellToDrawBtch[i];
                        // Only X and Z are compared, and the search starts one before the last
                        // entry so it skips the pointer itself.
                        if (oOldPtr.lngIndexX == oMyPtr.lngIndexX && oOldPtr.lngLabIndexZ == oMyPtr.lngLabIndexZ)
                        {
                            blnRetVal = true;
                            if (!oMyPtr.blnEchoPX) oOldPtr.blnEchoPX = false;
                            if (!oMyPtr.blnEchoPZ) oOldPtr.blnEchoPZ = false;
                            if (!oMyPtr.blnEchoNX) oOldPtr.blnEchoNX = false;
                            if (!oMyPtr.blnEchoNZ) oOldPtr.blnEchoNZ = false;
                            if (oMyPtr.blnAddCellSides) oOldPtr.blnAddCellSides = true;
                            lngWastedCalcs++;
                            break;
                        }//end if
                    }//next i
                    if (!blnRetVal)
                    {
                        blnNewPtr = false;
                        RestrictCellPtr(ref oMyPtr, oMyCell, blnAddCellSides,lngEchoMode);
                    }//end if
                }//end if
            }//end if
            //
            if (blnNewPtr && 1 < this.lngCellToDrawBtchCount)
            {
                // Dropping shrinks the count by one and frees the last slot for reuse; an unloaded
                // or undrawable cell is dropped as well, but never the only entry, so the seed
                // survives.
                oMyPtr.oMyCell = null; //recycling
                this.lngCellToDrawBtchCount -= 1;
            }//end if
            //
            return (!blnRetVal);
        }//AddCellToDraw
        //
        private void AddCellSide(int lngIndexX, int lngIndexY, int lngIndexZ,
            clsAgainstTheDeadGame.cstEchoAdjOrnt lngAdjOrnt, clsAgainstTheDeadGame.cstLabyrinthEchoMode lngEchoMode,int lngLevel,
            bool blnEchoPX, bool blnEchoPZ, bool blnEchoNX, bool blnEchoNZ)
        {
            // Adds up to two neighbours of a cell found beyond a solid wall, both at lngLevel. The
            // first lies one step back along lngAdjOrnt relative to the facing quadrant: a floor
            // cell there joins the batch, otherwise one face of it may join the side list. The
            // second lies one step forward and joins the batch only if it is a floor cell. Neither
            // is added when it lies more than one diagonal step behind the player.
            int lngStartIndexX = lngIndexX;
            int lngStartIndexZ = lngIndexZ;
            int lngDiagDistance = 0;
            // The four echo flags are copied so that each branch can close the one facing back
            // toward the origin.
            bool blnAdjEchoPX = blnEchoPX;
            bool blnAdjEchoPZ = blnEchoPZ;
            bool blnAdjEchoNX = blnEchoNX;
            bool blnAdjEchoNZ = blnEchoNZ;            
            bool blnSide = true;
            clsCell oMyAdjCell = null;
            clsCellPtr oMyAdjPtr = null;
            cls3DMapCell.cstWallLocation lngWallLoc = cls3DMapCell.cstWallLocation.cstNorth;
            //
            if (0 <= lngLevel)
            {
                //Backwards One
                switch (lngAdjOrnt)
                {
                    case clsAgainstTheDeadGame.cstEchoAdjOrnt.cstAdjX:
                        if (lngEchoMode == clsAgainstTheDeadGame.cstLabyrinthEchoMode.cstSquareTowardsPXPZ ||
                            lngEchoMode == clsAgainstTheDeadGame.cstLabyrinthEchoMode.cstSquareTowardsPXNZ)
                        { lngIndexX -= 1; lngWallLoc = cls3DMapCell.cstWallLocation.cstEast; blnAdjEchoPX = false; }
                        else
                        { lngIndexX += 1; lngWallLoc = cls3DMapCell.cstWallLocation.cstWest; blnAdjEchoNX = false; }
                        break;
                    case clsAgainstTheDeadGame.cstEchoAdjOrnt.cstAdjZ:
                        if (lngEchoMode == clsAgainstTheDeadGame.cstLabyrinthEchoMode.cstSquareTowardsPXPZ ||
                            lngEchoMode == clsAgainstTheDeadGame.cstLabyrinthEchoMode.cstSquareTowardsNXPZ)
                        { lngIndexZ -= 1; lngWallLoc = cls3DMapCell.cstWallLocation.cstSouth; blnAdjEchoPZ = false; }
                        else
                        { lngIndexZ += 1; lngWallLoc = cls3DMapCell.cstWallLocation.cstNorth; blnAdjEchoNZ = false; }
                        break;
                }//endSwitch
                // Diagonal distance along the facing quadrant, plus one. Example in
                // cstSquareTowardsPXPZ with the player at (5, 5): cell (4, 5) scores -1 + 0 + 1 =
                // 0 and is kept, while (4, 4) scores -1 and is skipped. The axis modes match no
                // case, so the value stays positive and the test always passes.
                switch (lngEchoProcEchoMode)
                {
                    case clsAgainstTheDeadGame.cstLabyrinthEchoMode.cstSquareTowardsPXPZ:
                        lngDiagDistance = lngIndexX - lngPlayerCellX + (lngIndexZ - lngPlayerCellZ);
                        break;
                    case clsAgainstTheDeadGame.cstLabyrinthEchoMode.cstSquareTowardsPXNZ:
                        lngDiagDistance = lngIndexX - lngPlayerCellX - (lngIndexZ - lngPlayerCellZ);
                        break;
                    case clsAgainstTheDeadGame.cstLabyrinthEchoMode.cstSquareTowardsNXPZ:
                        lngDiagDistance = lngPlayerCellX - lngIndexX + (lngIndexZ - lngPlayerCellZ);
                        break;
                    case clsAgainstTheDeadGame.cstLabyrinthEchoMode.cstSquareTowardsNXNZ:
                        lngDiagDistance = lngPlayerCellX - lngIndexX - (lngIndexZ - lngPlayerCellZ);
                        break;
                }//endSwitch
                lngDiagDistance++;
                //
                if (!(0 > lngDiagDistance))
                {
                    // An unloaded neighbour adds nothing.
                    oMyAdjCell = CellItem(lngIndexX, lngIndexY, lngIndexZ);
                    if (oMyAdjCell != null)
                    {
                        if (oMyAdjCell.blnIsFloor)
                        {
                            CellToDrawBtchAdd();
                            oMyAdjPtr = lstCellToDrawBtch[this.lngCellToDrawBtchCount - 1];
                            oMyAdjPtr.SetPtr(lngLevel, lngIndexX, lngIndexY, lngIndexZ, blnAdjEchoPX, blnAdjEchoPZ, blnAdjEchoNX, blnAdjEchoNZ);
                            // A backwards neighbour's fulcrum is its score plus one, so the kept
                            // cell in the example above gets lngInFulcrum 1.
                            oMyAdjPtr.lngInFulcrum = lngDiagDistance + 1;
                            // Its own walls restrict it, but it adds no further side cells.
                            AddCellToDraw(oMyAdjPtr, false,lngEchoProcEchoMode);
                            oMyAdjPtr = null;
                        }
                        else
                        {
                            // A neighbour without floor contributes only its face toward the
                            // original cell, and only when that wall has more vertical steps than
                            // the cell's building height; the entry's draw restriction limits it
                            // to that single face.
                            switch (lngWallLoc)
                            {
                                case cls3DMapCell.cstWallLocation.cstNorth:
                                    if (oMyAdjCell.wllNorth != null)
                                    {
                                        if (oMyAdjCell.lngBuildingHeight < oMyAdjCell.wllNorth.lngVertIterations)
                                        {
                                            //Add Sides
                                            CellToDrawSideAdd();
                                            oMyAdjPtr = lstCellToDrawSide[this.lngCellToDrawSideCount - 1];
                                            oMyAdjPtr.SetPtr(lngLevel, lngIndexX, lngIndexY, lngIndexZ, false, false, false, false);
                                            oMyAdjPtr.lngDrawRestriction = clsCell.cstDrawMode.cstNorth;
                                            oMyAdjPtr.oMyCell = oMyAdjCell;
                                        }//end if
                                    }//end if
                                    break;
                                case cls3DMapCell.cstWallLocation.cstSouth:
                                    if (oMyAdjCell.wllSouth != null)
                                    {
                                        if (oMyAdjCell.lngBuildingHeight < oMyAdjCell.wllSouth.lngVertIterations)
                                        {
                                            //Add Sides
                                            CellToDrawSideAdd();
                                            oMyAdjPtr = lstCellToDrawSide[this.lngCellToDrawSideCount - 1];
                                            oMyAdjPtr.SetPtr(lngLevel, lngIndexX, lngIndexY, lngIndexZ, false, false, false, false);
                                            oMyAdjPtr.lngDrawRestriction = clsCell.cstDrawMode.cstSouth;
                                            oMyAdjPtr.oMyCell = oMyAdjCell;
                                        }//end if
                                    }//end if
                                    break;
                                case cls3DMapCell.cstWallLocation.cstEast:
                                    if (oMyAdjCell.wllEast != null)
                                    {
                                        if (oMyAdjCell.lngBuildingHeight < oMyAdjCell.wllEast.lngVertIterations)
                                        {
                                            //Add Sides
                                            CellToDrawSideAdd();
                                            oMyAdjPtr = lstCellToDrawSide[this.lngCellToDrawSideCount - 1];
                                            oMyAdjPtr.SetPtr(lngLevel, lngIndexX, lngIndexY, lngIndexZ, false, false, false, false);
                                            oMyAdjPtr.lngDrawRestriction = clsCell.cstDrawMode.cstEast;
                                            oMyAdjPtr.oMyCell = oMyAdjCell;
                                        }//end if
                                    }//end if
                                    break;
                                case cls3DMapCell.cstWallLocation.cstWest:
                                    if (oMyAdjCell.wllWest != null)
                                    {
                                        if (oMyAdjCell.lngBuildingHeight < oMyAdjCell.wllWest.lngVertIterations)
                                        {
                                            //Add Sides
                                            CellToDrawSideAdd();
                                            oMyAdjPtr = lstCellToDrawSide[this.lngCellToDrawSideCount - 1];
                                            oMyAdjPtr.SetPtr(lngLevel, lngIndexX, lngIndexY, lngIndexZ, false, false, false, false);
                                            oMyAdjPtr.lngDrawRestriction = clsCell.cstDrawMode.cstWest;
                                            oMyAdjPtr.oMyCell = oMyAdjCell;
                                        }//end if
                                    }//end if
                                    break;
                            }//endSwitch
                            // Side entries get their light here because they are drawn from the
                            // side list without passing AddCellToDraw.
                            if(oMyAdjPtr!=null)UpdateLightPercent(ref oMyAdjCell, ref oMyAdjPtr);
                        }//end if
                    }//end if
                }//end if
                //
                //
                //Force Forwards One and No walls
                lngIndexX = lngStartIndexX;
                // The forward step restarts from the original cell and the caller's flags.
                lngIndexZ = lngStartIndexZ;
                blnAdjEchoPX = blnEchoPX;
                blnAdjEchoPZ = blnEchoPZ;
                blnAdjEchoNX = blnEchoNX;
                blnAdjEchoNZ = blnEchoNZ;
                //
                switch (lngAdjOrnt)
                {
                    case clsAgainstTheDeadGame.cstEchoAdjOrnt.cstAdjX:
                        if (lngEchoMode == clsAgainstTheDeadGame.cstLabyrinthEchoMode.cstSquareTowardsPXPZ ||
                            lngEchoMode == clsAgainstTheDeadGame.cstLabyrinthEchoMode.cstSquareTowardsPXNZ)
                        { lngIndexX += 1; blnAdjEchoNX = false; }
                        else
                        { lngIndexX -= 1; blnAdjEchoPX = false; }
                        break;
                    case clsAgainstTheDeadGame.cstEchoAdjOrnt.cstAdjZ:
                        if (lngEchoMode == clsAgainstTheDeadGame.cstLabyrinthEchoMode.cstSquareTowardsPXPZ ||
                            lngEchoMode == clsAgainstTheDeadGame.cstLabyrinthEchoMode.cstSquareTowardsNXPZ)
                        { lngIndexZ += 1; blnSide = blnAdjEchoNZ; blnAdjEchoNZ = false; }
                        else
                        { lngIndexZ -= 1; blnSide = blnAdjEchoPZ; blnAdjEchoPZ = false; }
                        break;
                }//endSwitch
                //
                switch (lngEchoProcEchoMode)
                {
                    case clsAgainstTheDeadGame.cstLabyrinthEchoMode.cstSquareTowardsPXPZ:
                        lngDiagDistance = lngIndexX - lngPlayerCellX + (lngIndexZ - lngPlayerCellZ);
                        break;
                    case clsAgainstTheDeadGame.cstLabyrinthEchoMode.cstSquareTowardsPXNZ:
                        lngDiagDistance = lngIndexX - lngPlayerCellX - (lngIndexZ - lngPlayerCellZ);
                        break;
                    case clsAgainstTheDeadGame.cstLabyrinthEchoMode.cstSquareTowardsNXPZ:
                        lngDiagDistance = lngPlayerCellX - lngIndexX + (lngIndexZ - lngPlayerCellZ);
                        break;
                    case clsAgainstTheDeadGame.cstLabyrinthEchoMode.cstSquareTowardsNXNZ:
                        lngDiagDistance = lngPlayerCellX - lngIndexX - (lngIndexZ - lngPlayerCellZ);
                        break;
                }//endSwitch
                lngDiagDistance++;
                //
                if (!(0 > lngDiagDistance))
                {
                    oMyAdjCell = CellItem(lngIndexX, lngIndexY, lngIndexZ);
                    if (oMyAdjCell != null)
                    {
                        if (oMyAdjCell.blnIsFloor)
                        {
                            CellToDrawBtchAdd();
                            oMyAdjPtr = lstCellToDrawBtch[this.lngCellToDrawBtchCount - 1];
                            oMyAdjPtr.SetPtr(lngLevel, lngIndexX, lngIndexY, lngIndexZ, blnAdjEchoPX, blnAdjEchoPZ, blnAdjEchoNX, blnAdjEchoNZ);
                            
                            // For cstAdjZ the forward cell's fulcrum depends on the backward Z
                            // flag the caller passed: open gives 0 and closed gives 1; for cstAdjX
                            // blnSide stays true, giving 0.
                            if(blnSide)
                                oMyAdjPtr.lngInFulcrum = 0;
                            else
                                oMyAdjPtr.lngInFulcrum = 1;
                            AddCellToDraw(oMyAdjPtr, false,lngEchoProcEchoMode);
                            oMyAdjPtr = null;
                        }//end if
                    }//end if
                }//end if
            }//end if
            //
        }//AddCellSide
        //
        private void UpdateLightPercent(ref clsCell cllCell, ref clsCellPtr ptrCellPtr)
        {
            // Sets a cell's light from its Manhattan distance to the player's cell over X and Z; Y
            // does not count. Distance 0 gives 1 and surround (-d, d, -d, d) with d = 1/18, and 22
            // or more gives 0 and a zero vector. Otherwise it takes the table value with all four
            // at d, made negative for X and Y when the cell has greater X than the player and for
            // Z and W when it has greater Z. Example: player (5, 5), cell (7, 4): distance 3,
            // light 15/18, surround (-d, -d, d, d).
            int lngLightDistance = 0;
            //
            try
            {
                lngLightDistance = CAbs(this.lngPlayerCellX - ptrCellPtr.lngIndexX) + CAbs(this.lngPlayerCellZ - ptrCellPtr.lngLabIndexZ);
                if (!(0 < lngLightDistance))
                {
                    //
                    cllCell.dblLightPercent = 1.0f;
                    cllCell.vecSurroundLightPrcnt = new Vector4(
                        -dblLightPercentDelta, dblLightPercentDelta, -dblLightPercentDelta, dblLightPercentDelta);
                    //
                }
                else if (!(this.arrLightPercent.Length > lngLightDistance))
                {
                    cllCell.dblLightPercent = 0f;
                    cllCell.vecSurroundLightPrcnt = new Vector4(0f, 0f, 0, 0);
                }
                else
                {
                    cllCell.dblLightPercent = this.arrLightPercent[lngLightDistance];
                    cllCell.vecSurroundLightPrcnt = new Vector4(dblLightPercentDelta, dblLightPercentDelta,
                        dblLightPercentDelta, dblLightPercentDelta);
                    if (this.lngPlayerCellX < ptrCellPtr.lngIndexX)
                    {
                        cllCell.vecSurroundLightPrcnt.X = -dblLightPercentDelta;
                        cllCell.vecSurroundLightPrcnt.Y = -dblLightPercentDelta;
                    }//end if
                    if (this.lngPlayerCellZ < ptrCellPtr.lngLabIndexZ)
                    {
                        cllCell.vecSurroundLightPrcnt.Z = -dblLightPercentDelta;
                        cllCell.vecSurroundLightPrcnt.W = -dblLightPercentDelta;
                    }//end if
                }//end if
            }
            catch (Exception ex)
            {
                strErrors = ex.Message;
            }//end try
        }//UpdateLightPercent
        //
        private void CellToDrawBtchAdd()
        {
            // Grows the live batch by one; the slot may still hold a pointer from an earlier echo,
            // so every caller overwrites it with SetPtr, Clone or TrueClone.
            lngCellToDrawBtchCount += 1;
            CellToDrawBtchCheckSize(lngCellToDrawBtchCount); //Ensures the list is never shorter than the array
        }//CellToDrawBtchAdd
        //
        private void CellToDrawBtchCheckSize(int lngIndex)
        {
            // Keeps Count above lngIndex, so the list always holds one spare pointer beyond the
            // live count; new pointers start at the player's cell with all directions open.
            while (!(this.lstCellToDrawBtch.Count > lngIndex))
            {
                lstCellToDrawBtch.Add(new clsCellPtr(0, lngPlayerCellX, lngPlayerCellY, lngPlayerCellZ, true, true, true, true));
            }//end while
        }//CellToDrawBtchCheckSize
        //
        private void CellToDrawSideAdd()
        {
            // Same growth rule for the side list; AddCellSide overwrites the slot with SetPtr and
            // then sets its restriction and cell.
            lngCellToDrawSideCount += 1;
            CellToDrawSideCheckSize(lngCellToDrawSideCount); //Ensures the list is never shorter than the array
        }//CellToDrawSideAdd
        //
        private void CellToDrawSideCheckSize(int lngIndex)
        {
            while (!(this.lstCellToDrawSide.Count > lngIndex))
            {
                lstCellToDrawSide.Add(new clsCellPtr(0, lngPlayerCellX, lngPlayerCellY, lngPlayerCellZ, true, true, true, true));
            }//end while
        }//CellToDrawSideCheckSize
        //
        private int CAbs(int lngValue)
        {
            if (0 <= lngValue) return lngValue; else return -lngValue;
        }//CAbs
        //
        #endregion
        //
        #region Collision Detection - Fourth procedure
        //
        //
        public bool CheckIfCrash3D(Vector3 vecTestPosition, int lngLabPositionX, int lngLabPositionY, int lngLabPositionZ,
            out bool blnWallCrashX, out bool blnWallCrashY, out bool blnWallCrashZ, 
            out Vector3 vecByHowMuch)
        {
            // Tests a move from the cell at the given labyrinth indices to vecTestPosition axis by
            // axis: when the test point lies in a lower or higher cell along an axis and the face
            // on that side is a wall, it sets that axis flag and puts in vecByHowMuch the signed
            // distance from the point back to the shared boundary. Example along X from cell 3: a
            // point 5 units below 3 * cstCellDisp lies in cell 2, and a west wall gives 5; a point
            // 7 units past 4 * cstCellDisp lies in cell 4, and an east wall gives -7.
            bool blnRetVal = false;
            clsCell oMyCell = null;
            int lngTestIndexX = 0;
            int lngTestIndexY = 0;
            int lngTestIndexZ = 0;
                        
            bool blnIsInsideMap = false;
            
            //
            vecByHowMuch = new Vector3(0, 0, 0);
            blnWallCrashX = false;
            blnWallCrashY = false;
            blnWallCrashZ = false;
            //
            blnIsInsideMap = IdentifyCellPosition(vecTestPosition, out lngTestIndexX, out lngTestIndexY, out lngTestIndexZ);
            // Nothing is reported unless the standing cell is loaded; each axis is checked on its
            // own, so a diagonal move can set two flags.
            if (IsCoordInsideMap(lngLabPositionX, lngLabPositionY, lngLabPositionZ))
            {
                oMyCell = CellItem(lngLabPositionX, lngLabPositionY, lngLabPositionZ);
                if (oMyCell != null)
                {
                    //
                    if (lngTestIndexX < lngLabPositionX)
                    {
                        if (oMyCell.wllWest!=null)
                        {
                            if (oMyCell.wllWest.blnIsAWall)
                            {
                                vecByHowMuch.X = lngLabPositionX * clsAgainstTheDeadGame.cstCellDisp - vecTestPosition.X;
                                blnWallCrashX = true;
                                blnRetVal = true;
                            }//end if
                        }//end if
                    }
                    else if (lngLabPositionX < lngTestIndexX)
                    {
                        if (oMyCell.wllEast != null)
                        {
                            if (oMyCell.wllEast.blnIsAWall)
                            {
                                vecByHowMuch.X = lngTestIndexX * clsAgainstTheDeadGame.cstCellDisp - vecTestPosition.X;
                                blnWallCrashX = true;
                                blnRetVal = true;
                            }//end if
                        }//end if
                    }//end if
                    //
                    if (lngTestIndexY < lngLabPositionY)
                    {
                        // IdentifyCellPosition always reports Y index 0, so this floor test runs
                        // whenever lngLabPositionY is 1 or more.
                        if (oMyCell.wllFloor != null)
                        {
                            if (oMyCell.wllFloor.blnIsAWall)
                            {
                                vecByHowMuch.Y = lngLabPositionY * clsAgainstTheDeadGame.cstCellDisp - vecTestPosition.Y;
                                blnWallCrashY = true;
                                blnRetVal = true;
                            }//end if
                        }//end if
                    }
                    else if (lngLabPositionY < lngTestIndexY)
                    {
                        if (oMyCell.wllCeiling != null)
                        {
                            if (oMyCell.wllCeiling.blnIsAWall)
                            {
                                vecByHowMuch.Y = lngTestIndexY * clsAgainstTheDeadGame.cstCellDisp - vecTestPosition.Y;
                                blnWallCrashY = true;
                                blnRetVal = true;
                            }//end if
                        }//end if
                    }//end if
                    //
                    if (lngTestIndexZ < lngLabPositionZ)
                    {
                        // A lower Z index is the north side, matching mtxCellNorth's placement
                        // toward negative Z.
                        if (oMyCell.wllNorth != null)
                        {
                            if (oMyCell.wllNorth.blnIsAWall)
                            {
                                vecByHowMuch.Z = lngLabPositionZ * clsAgainstTheDeadGame.cstCellDisp - vecTestPosition.Z;
                                blnWallCrashZ = true;
                                blnRetVal = true;
                            }//end if
                        }//end if
                    }
                    else if (lngLabPositionZ < lngTestIndexZ)
                    {
                        if (oMyCell.wllSouth != null)
                        {
                            if (oMyCell.wllSouth.blnIsAWall)
                            {
                                vecByHowMuch.Z = lngTestIndexZ * clsAgainstTheDeadGame.cstCellDisp - vecTestPosition.Z;
                                blnWallCrashZ = true;
                                blnRetVal = true;
                            }//end if
                        }//end if
                    }//end if
                }//end if
            }//end if
            //
            return blnRetVal;
        }//CheckIfCrash3D
        //
        public bool CheckIfCrash2D(Vector3 vecTestPosition, int lngLabPositionX, int lngLabPositionY, int lngLabPositionZ,
           out Vector3 vecByHowMuch)
        {
            // Same X and Z tests as CheckIfCrash3D without the Y axis or per-axis flags; a
            // standing cell outside the loaded window gives no crash.
            bool blnRetVal = false;
            clsCell oMyCell = null;
            int lngTestIndexX = 0;
            int lngTestIndexY = 0;
            int lngTestIndexZ = 0;
            bool blnIsInsideMap = false;
            //
            vecByHowMuch = new Vector3(0, 0, 0);
            //
            oMyCell = CellItem(lngLabPositionX, lngLabPositionY, lngLabPositionZ);
            if (oMyCell != null)
            {
                blnIsInsideMap = IdentifyCellPosition(vecTestPosition, out lngTestIndexX, out lngTestIndexY, out lngTestIndexZ);
                if (lngTestIndexX < lngLabPositionX)
                {
                    if (oMyCell.wllWest != null)
                    {
                        if (oMyCell.wllWest.blnIsAWall)
                        {
                            vecByHowMuch.X = lngLabPositionX * clsAgainstTheDeadGame.cstCellDisp - vecTestPosition.X;
                            blnRetVal = true;
                        }//end if
                    }//end if
                }
                else if (lngLabPositionX < lngTestIndexX)
                {
                    if (oMyCell.wllEast != null)
                    {
                        if (oMyCell.wllEast.blnIsAWall)
                        {
                            vecByHowMuch.X = lngTestIndexX * clsAgainstTheDeadGame.cstCellDisp - vecTestPosition.X;
                            blnRetVal = true;
                        }//end if
                    }//end if
                }//end if
                //
                if (lngTestIndexZ < lngLabPositionZ)
                {
                    if (oMyCell.wllNorth != null)
                    {
                        if (oMyCell.wllNorth.blnIsAWall)
                        {
                            vecByHowMuch.Z = lngLabPositionZ * clsAgainstTheDeadGame.cstCellDisp - vecTestPosition.Z;
                            blnRetVal = true;
                        }//end if
                    }//end if
                }
                else if (lngLabPositionZ < lngTestIndexZ)
                {
                    if (oMyCell.wllSouth != null)
                    {
                        if (oMyCell.wllSouth.blnIsAWall)
                        {
                            vecByHowMuch.Z = lngTestIndexZ * clsAgainstTheDeadGame.cstCellDisp - vecTestPosition.Z;
                            blnRetVal = true;
                        }//end if
                    }//end if
                }//end if
            }//end if
            //
            return blnRetVal;
        }//CheckIfCrash2D
        //
        #endregion

        #region Inner Functions
        //
        public clsCell CellItem(int lngX, int lngY, int lngZ)
        {
            // Returns the cell at labyrinth indices, converting Z to an array slot; anything
            // outside the loaded window gives null, so callers treat unloaded rows like missing
            // cells.
            clsCell oRetVal = null;
            //
            lngZ -= lngMapOffsetZ;
            try
            {
                if (0 <= lngX && 0 <= lngY && 0 <= lngZ &&
                    lngX < lngMaxX && lngY < lngMaxY && lngZ < lngArrMaxZ)
                {
                    oRetVal = arrLocalCells[lngX, lngY, lngZ];
                }//end if
            }
            catch (Exception ex)
            {
                strErrors = ex.Message;
            }//end try
            return oRetVal;
        }//CellItem

        //
        #endregion


    }//end clsLabyrinth
}//end namespace
