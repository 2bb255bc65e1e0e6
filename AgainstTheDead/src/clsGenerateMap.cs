/*
 * Builds a random lab map on a coarse grid and expands it into a cls3DMap whose single floor holds
 * two-by-two sub-cells for every grid cell. GenerateMap first fills the grid with random wall
 * indices. It then walks one carving path per vertical section, where 0 marks an open cell, and
 * joins each section to the one on its left along fail-safe rows. Next it cuts an exit corridor
 * toward row 0 and walls off the middle of wide two-column stretches. Drafting then turns each
 * grid cell into four cls3DMapCell objects, using IdentifyWallType and GetMirrorWall for the faces
 * and CellValue for bounds-checked neighbours. The gate manager is set up by DefineGates before
 * the walk, queried during it and given gate items while drafting. Start, exit, key and bomb cells
 * come back in sub-cell units.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AgainstTheDead
{
    /// <summary>
    /// Settings live in the public fields at the bottom and are read by GenerateMap; strErrors only
    /// keeps the message of the last exception swallowed by one of the try/catch blocks here.
    /// </summary>
    class clsGenerateMap
    {

        // ALL variables from the old module version of this engine were ported to be properties/parameters of the class;

        private string strErrors = "";

        /// <summary>
        /// Both parameters are shared with the caller: the gate manager is configured here and
        /// gains gate items, and rndRandomMgr supplies every random choice. The returned map has
        /// one floor plus a special-cell list holding the start, the exit when one was carved, keys
        /// and bombs.
        /// </summary>
        public cls3DMap GenerateMap(ref clsLabGateMgr gteGateMgr, ref System.Random rndRandomMgr)
        {

            cls3DMap map = new cls3DMap();
            // Receives two rows per grid row in step 4 and is added to the map only when every
            // guard passes.
            cls3DMapFloor flrTemp = new cls3DMapFloor();

            // A section count of zero or less falls back to 2, and the field itself is
            // overwritten, so later calls also see 2.
            if (lngLabIterationsXCount <= 0) lngLabIterationsXCount = 2;
            // Width of one section in grid columns, by integer division: the defaults 6 / 2 give
            // 3. With lngMaxX 7 it is still 3, so column 6 is never visited by the walker.
            int lngLocalMaxX = lngMaxX / lngLabIterationsXCount;
            int lngX = 0;
            int lngZ = 0;
            int lngIterationsLeft = 0;
            int lngCurrentIteration = 0;
            int lngCurrentDirection = 0;
            int lngLocalValue = 0;
            // Also reused later as the loop index over gate rows.
            int lngRandomWall = 1;
            int lngChosenWall = (int)(cls3DMapCell.cstWallType.cstOfficeWall01);
            int lngLocalVerticalIteration = 0;
            int lngLocalBuildingHeight = 0;
            bool blnNorthIsWall = false;
            bool blnSouthIsWall = false;
            bool blnEastIsWall = false;
            bool blnWestIsWall = false;
            bool blnNorthIsExternalCorner = false;
            bool blnSouthIsExternalCorner = false;
            bool blnNorthIsCornerLeft = false;
            bool blnSouthIsCornerLeft = false;
            bool blnFirstRowPass = true;
            int lngFailSafeX = 0;
            int lngFailSafeZ = 0;
            // blnGoBackToFail is raised on a fail-safe row and consumed at the next gate or last
            // row; blnGateBackToPrevious records that the path already touches the previous
            // section.
            bool blnGoBackToFail = false;
            bool blnGateBackToPrevious = false;
            int lngGateIndex = -1;
            int lngCoorX00 = 0;
            int lngCoorX01 = 0;
            int lngCoorIterations = 0;
            // When set, the walker reuses lngRepeatDirection for exactly one more step.
            bool blnRepeatDirection = false;
            int lngRepeatDirection = 0;
            // Step 2 flags; blnSwitchPathForce carries over between blocks, columns and rows.
            bool blnForceAltPath = false;
            bool blnSwitchPathForce = false;
            cls3DMapSpecialCell specKeyLocation = null;

            cls3DMapCell.cstWallType wltFinalInnerWall = cls3DMapCell.cstWallType.cstMuseumInnerWall;
            cls3DMapCell.cstWallType wltFinalBossFloor = cls3DMapCell.cstWallType.cstWoodFloor;
            // Starts at (0, 0, 0) and is moved to every carved cell, so it ends on the last cell
            // carved by the last section.
            cls3DMapSpecialCell specPlayerStart = new cls3DMapSpecialCell(0, 0, 0, clsAgainstTheDeadGame.cst3DMapSpcCellStart);
            cls3DMapSpecialCell specLabExit = null;
            System.Collections.Generic.List<cls3DMapSpecialCell> lstBombs = new System.Collections.Generic.List<cls3DMapSpecialCell>();

            // If any guard fails nothing gets built and specLabExit stays null, so no exit is
            // reported.
            if (0 < lngMaxX)
            {
                if (lngBossGroundZ < lngMaxZ)
                {
                    // Fails when lngMaxX is smaller than the section count, e.g. 1 / 2 gives 0.
                    if (0 < lngLocalMaxX)
                    {
                        // initialize the arrays used to track the map info...

                        int lngCurrentPosition = 0;

                        // Cell codes: 0 open, 1..lstWallTypes.Count a wall index plus one, and 100
                        // / 101 for the start and exit rooms set in step 3.5. The Y dimension is
                        // always 1.
                        int[,,] arrCells = new int[lngMaxX, 1, lngMaxZ];
                        // Holds 1 to 3 for walls; step 3 sets open cells to 0, and step 4 reads
                        // these as neighbour vertical iterations.
                        int[,,] arrVertIterations = new int[lngMaxX, 1, lngMaxZ];

                        // Keeps the list non-empty, so the random pick below and IdentifyWallType
                        // always have an entry and code 1 maps to a real type.
                        if (lstWallTypes.Count <= 0) lstWallTypes.Add(cls3DMapCell.cstWallType.cstOfficeWall01);

                        // Must run before the path loop, which queries IsFailSafeRow, IsGateRow
                        // and SetKeyLabZ on the same manager.
                        gteGateMgr.DefineGates(lngLabSectionLength, lngMaxZ, lngBossGroundZ, lngLabIterationsXCount, lngSpecialGateCase, ref rndRandomMgr);

                        // fill the whole map with random walls and heights

                        for (lngZ = 0; lngZ < lngMaxZ; lngZ++)
                        {
                            for (lngX = 0; lngX < lngMaxX; lngX++)
                            {
                                // The +1 keeps 0 free for open cells: with 3 wall types the codes
                                // are 1, 2 or 3.
                                if (0 < lstWallTypes.Count) lngRandomWall = 1 + rndRandomMgr.Next(0, lstWallTypes.Count);
                                arrCells[lngX, 0, lngZ] = lngRandomWall;
                                // Next(1, 4) gives 1, 2 or 3.
                                arrVertIterations[lngX, 0, lngZ] = rndRandomMgr.Next(1, 4);
                            }
                        }

                        // 1st : build the path...

                        for (lngCurrentIteration = 0; lngCurrentIteration < lngLabIterationsXCount; lngCurrentIteration++)
                        {
                            // The walker's x is local to the section, running 0..lngLocalMaxX-1;
                            // adding lngCurrentIteration * lngLocalMaxX turns it into a grid
                            // column. With width 3 the walk starts at x 1.
                            lngX = lngLocalMaxX / 2; // start in the middle of the section
                            lngZ = lngBossGroundZ; // start one row into the environment from the boss corridor
                            // Lets the boss-ground row be carved once before the walker advances.
                            blnFirstRowPass = true;
                            blnGateBackToPrevious = false;
                            blnGoBackToFail = false;

                            // A forward step on the last row takes z to lngMaxZ and ends the walk
                            // for this section.
                            while (lngZ < lngMaxZ)
                            {
                                // Trace with lngBossGroundZ 4: the first pass leaves z at 4 and
                                // carves (x, 4); the second pass steps z to 5 and carves (x, 5).
                                // From then on the else branch does the walking.
                                if (lngZ == lngBossGroundZ)
                                {
                                    if (!blnFirstRowPass)
                                    {
                                        lngZ++; // this will start the process for real next time we enter the loop; this step is to avoid having an empty row in the middle of the LAB
                                    }
                                    blnFirstRowPass = false;
                                }
                                else
                                {
                                    // Keeps only the latest fail-safe position in this stretch; it
                                    // is used at the next gate or last row.
                                    if (gteGateMgr.IsFailSafeRow(lngZ))
                                    {
                                        blnGoBackToFail = true;
                                        lngFailSafeX = lngX;
                                        lngFailSafeZ = lngZ;
                                    }

                                    // Passes the global column, not the section-local x.
                                    gteGateMgr.SetKeyLabZ(lngCurrentIteration * lngLocalMaxX + lngX, 0, lngZ, lngCurrentIteration);

                                    #region Build lab path
                                    // Gate rows and the last row force a forward step, so the
                                    // walker carves one cell on such a row and moves on. The gate
                                    // index from IsGateRow is not used here.
                                    if (gteGateMgr.IsGateRow(lngZ, out lngGateIndex) || lngZ == lngMaxZ - 1)
                                    {
                                        lngCurrentDirection = 2;

                                        // Joins only sections after the first, only when the paths
                                        // have not already met, and only when a fail-safe row was
                                        // passed since the last gate row.
                                        if (0 < lngCurrentIteration && !blnGateBackToPrevious && blnGoBackToFail)
                                        {
                                            // Walks left along the fail-safe row from its global
                                            // column, clearing walls. Open cells inside this
                                            // section are passed over, and the first open cell
                                            // left of the section start ends the walk, because the
                                            // previous path has been reached. Example: width 3,
                                            // section 1, fail-safe x 1: start at 4, clear 4 and 3
                                            // if walled, then stop at the first open cell at or
                                            // below 2.
                                            lngIterationsLeft = lngFailSafeX + (lngCurrentIteration  * lngLocalMaxX);
                                            while (0 <= lngIterationsLeft)
                                            {

                                                if (arrCells[lngIterationsLeft, 0, lngFailSafeZ] == 0)
                                                {
                                                    if (lngIterationsLeft >= lngCurrentIteration * lngLocalMaxX)
                                                    {
                                                        lngIterationsLeft--;
                                                    }
                                                    else
                                                    {
                                                        break; // we won't fix this side
                                                    }
                                                }
                                                else
                                                {
                                                    arrCells[lngIterationsLeft, 0, lngFailSafeZ] = 0;
                                                    lngIterationsLeft--;
                                                }
                                            }

                                        }

                                        // Both flags reset at every gate or last row, so each
                                        // stretch between gates gets its own join decision.
                                        blnGoBackToFail = false;
                                        blnGateBackToPrevious = false;
                                    }
                                    # endregion
                                    else
                                    {
                                        // On the last two rows the walker only goes sideways or
                                        // stays put, bouncing off the section edges. Forward moves
                                        // come only from the last-row check above, or here when the
                                        // section is one column wide.
                                        if (lngZ >= lngMaxZ - 2)
                                        {
                                            // One-column sections can only move forward; at the
                                            // right edge the walker turns left and at the left
                                            // edge it turns right.
                                            if (lngLocalMaxX <= 1) lngCurrentDirection = 2;
                                            else if (lngX >= lngLocalMaxX - 1) lngCurrentDirection = 0;
                                            else if (0 >= lngX) lngCurrentDirection = 1;
                                            else
                                            {
                                                // Next(0, 3) returns 0, 1 or 2, and the switch below
                                                // treats 2 as a step to the next row.
                                                lngCurrentDirection = rndRandomMgr.Next(0, 3);// randomizer  = left or right or None
                                            }
                                            
                                        }
                                        else
                                        {
                                            // sometimes keep the previous direction for one more step
                                            if (blnRepeatDirection)
                                            {
                                                // The stored direction is used once, then cleared.
                                                lngCurrentDirection = lngRepeatDirection;
                                                blnRepeatDirection = false;
                                            }
                                            else
                                            {
                                                // Each fresh direction has a one-in-two chance of
                                                // being repeated on the next pass.
                                                lngCurrentDirection = rndRandomMgr.Next(0, 3);// randomizer  = left or right or None
                                                lngRepeatDirection = lngCurrentDirection;
                                                blnRepeatDirection = rndRandomMgr.Next(0, 2) == 0;
                                            }
                                        }
                                    }

                                    // Sideways moves are clamped to the section, so a blocked move
                                    // leaves the walker in place and re-carves the same cell.
                                    switch (lngCurrentDirection)
                                    {
                                        case 0: // LEFT
                                            if (lngX > 0) lngX--; // lngLeft
                                            break;
                                        case 1: // RIGHT
                                        if (lngLocalMaxX - 1 > lngX) lngX++; // right
                                            break;
                                        case 2:
                                            lngZ++;
                                            break;

                                    } // end of Select lngCurrentDirection
                                }

                                // Once the paths are known to touch, this check is skipped until
                                // the next gate row resets the flag.
                                if (!blnGateBackToPrevious)
                                {
                                    // The z guard is needed because the forward step can leave z
                                    // at lngMaxZ.
                                    if (0 < lngCurrentIteration && lngZ < lngMaxZ)
                                    {

                                        if (lngX == 0)
                                        {
                                            // Rightmost column of the previous section: width 3 in
                                            // section 1 gives column 2. If it is already open on
                                            // this row, the two paths meet here and the fail-safe
                                            // join is skipped.
                                            lngIterationsLeft = lngCurrentIteration * lngLocalMaxX - 1;
                                            if (arrCells[lngIterationsLeft, 0, lngZ] == 0)
                                            {
                                                blnGateBackToPrevious = true;
                                            }
                                        }
                                        
                                    }
                                }
                                lngCurrentPosition = lngX + (lngCurrentIteration * lngLocalMaxX);
                                // Guards the forward step to lngMaxZ and a negative
                                // lngBossGroundZ.
                                if (0 <= lngCurrentPosition && lngCurrentPosition < lngMaxX && 0 <= lngZ && lngZ < lngMaxZ)
                                {

                                    arrCells[lngCurrentPosition, 0, lngZ] = 0;
                                    // The first in-bounds carve becomes the exit, and
                                    // lngCoorIterations records its section; section 0 walks
                                    // first.
                                    if (specLabExit == null)
                                    {
                                        specLabExit = new cls3DMapSpecialCell(lngCurrentPosition, 0, lngZ, clsAgainstTheDeadGame.cst3DMapSpcCellEnd);
                                        lngCoorIterations = lngCurrentIteration;
                                    }
                                    // Overwritten on every carve, so only the final position
                                    // survives.
                                    specPlayerStart.lngIndexX = lngCurrentPosition;
                                    specPlayerStart.lngIndexZ = lngZ;
                                }


                            } // end of While lngZ < lngMaxZ
                        } // end of For lngCurrentIteration to lngLabIterationsXCount

                        // clean up lab exit and set lab entrance

                        if (lngBossGroundZ > 1) // if the exit has been rerouted...
                        {
                            // Picks the three columns of the exit corridor. In section 0 they run
                            // rightward from the exit column (exit x 1 gives lngLocalValue 1,
                            // lngCoorX00 2, lngCoorX01 3), in the last section leftward, and
                            // otherwise the exit column sits between its two neighbours.
                            if (lngCoorIterations == 0)
                            {
                                lngLocalValue = specLabExit.lngIndexX;
                                lngCoorX00 = lngLocalValue + 1;
                                lngCoorX01 = lngCoorX00 + 1;
                            }
                            else if (lngCoorIterations == lngLabIterationsXCount - 1)
                            {
                                lngLocalValue = specLabExit.lngIndexX;
                                lngCoorX00 = lngLocalValue - 1;
                                lngCoorX01 = lngCoorX00 - 1;
                            }
                            else
                            {
                                lngCoorX00 = specLabExit.lngIndexX;
                                lngLocalValue = lngCoorX00 + 1;
                                lngCoorX01 = lngCoorX00 - 1;
                            }

                            // Clears rows 1..lngBossGroundZ. Column lngCoorX00 is cleared on every
                            // row, while the other two are skipped on row 2, so the corridor
                            // narrows to one column there.
                            for (lngZ = 1; lngZ <= lngBossGroundZ; lngZ++)
                            {
                                arrCells[lngCoorX00, 0, lngZ] = 0;
                                if (0 != lngZ && 2 != lngZ)
                                {
                                    try
                                    {
                                        // A column off the grid throws and is caught, leaving that
                                        // row only partly cleared.
                                        arrCells[lngLocalValue, 0, lngZ] = 0; // make sure no second exit exists
                                        arrCells[lngCoorX01, 0, lngZ] = 0; // make sure no second exit exists
                                    }
                                    catch (System.Exception ex)
                                    {
                                        strErrors = ex.Message;
                                    }
                                    
                                }
                            }

                            // The exit moves to row 0; that cell becomes 101 in step 3.5.
                            specLabExit.lngIndexZ = 0;
                            // Bomb positions are already in sub-cell units and are appended
                            // unchanged at the end. With the columns 1, 2, 3 above they land at x
                            // 4, 3 and 5.
                            lstBombs.Add(new cls3DMapSpecialCell(lngCoorX00 * 2, 0, 7, clsAgainstTheDeadGame.cst3DMapSpcCellBossCell));
                            lstBombs.Add(new cls3DMapSpecialCell(lngCoorX00 + lngLocalValue, 0, 8, clsAgainstTheDeadGame.cst3DMapSpcCellBossCell));
                            lstBombs.Add(new cls3DMapSpecialCell(lngCoorX00 + lngCoorX01, 0, 8, clsAgainstTheDeadGame.cst3DMapSpcCellBossCell));

                        }

                        // 2nd : break the path

                        // behind left path : keep it mostly wall
                        //            1 0 
                        // 0 0 0 0 0 0 0

                        for (lngZ = lngBossGroundZ; lngZ < lngMaxZ - 2; lngZ++)
                        {

                            // Stops at lngMaxX - 2 because x + 1 is read; the row loop stops at
                            // lngMaxZ - 3 because z + 2 is read.
                            for (lngX = 0; lngX < lngMaxX - 1; lngX++)
                            {


                                try
                                {
                                    // Matches a block two columns wide and three rows tall that is
                                    // entirely open; its middle row is where one column gets
                                    // walled.
                                    if (arrCells[lngX, 0, lngZ] == 0 && arrCells[lngX, 0, lngZ + 1] == 0 && arrCells[lngX, 0, lngZ + 2] == 0 && arrCells[lngX + 1, 0, lngZ] == 0 && arrCells[lngX + 1, 0, lngZ + 1] == 0 && arrCells[lngX + 1, 0, lngZ + 2] == 0)
                                    {

                                        lngCurrentIteration = lngZ + 1; // start of a path break middle
                                        blnForceAltPath = false;

                                        // Chooses which column of the pair to close: the right one
                                        // at the right edge, the left one at x 0, and otherwise
                                        // the value carried over from the previous block.
                                        if (lngX == lngMaxX - 2) blnSwitchPathForce = true;
                                        else if (lngX == 0) blnSwitchPathForce = false;
                                        else
                                        {
                                            if (blnSwitchPathForce)
                                            {
                                                // Skips the wall when the column beyond the cell
                                                // being closed is open on the middle row but walled
                                                // above and below. That marks a side passage
                                                // entering there, which the new wall would cut off.
                                                if (arrCells[lngX + 2, 0, lngCurrentIteration] == 0 && arrCells[lngX + 2, 0, lngCurrentIteration-1] != 0 && arrCells[lngX + 2, 0, lngCurrentIteration+1] != 0)
                                                {
                                                    blnForceAltPath = true;
                                                }
                                            }
                                            else
                                            {
                                                if (arrCells[lngX - 1, 0, lngCurrentIteration] == 0 && arrCells[lngX - 1, 0, lngCurrentIteration-1] != 0 && arrCells[lngX - 1, 0, lngCurrentIteration+1] != 0)
                                                {
                                                    blnForceAltPath = true;
                                                }
                                            }
                                        }

                                        #region make door gaps invisible...
                                        if (blnForceAltPath == false)
                                        {

                                            lngLocalValue = lngX;
                                            if (blnSwitchPathForce) lngLocalValue++;

                                            // Code 1 maps to lstWallTypes[0] in IdentifyWallType.
                                            arrCells[lngLocalValue, 0, lngCurrentIteration] = 1;

                                            // A gate key standing on the newly walled cell is
                                            // moved one column into the pair's still-open column.
                                            for (lngRandomWall = 0; lngRandomWall < gteGateMgr.lstGateRows.Count; lngRandomWall++)
                                            {

                                                specKeyLocation = gteGateMgr.lstGateRows[lngRandomWall].mclKeyLocation;
                                                if (specKeyLocation.lngIndexX == lngLocalValue && specKeyLocation.lngIndexZ == lngCurrentIteration)
                                                {
                                                    if (blnSwitchPathForce)
                                                    {
                                                        specKeyLocation.lngIndexX--;
                                                    }
                                                    else
                                                    {
                                                        specKeyLocation.lngIndexX++;
                                                    }
                                                }
                                            }

                                        }
                                        #endregion

                                        // Toggles even when the wall was skipped, so successive
                                        // blocks alternate sides.
                                        blnSwitchPathForce = !blnSwitchPathForce;
                                        
                                    }
                                }
                                catch (System.Exception ex)
                                {
                                    // Any out-of-range read, such as column x - 1 or x + 2, lands
                                    // here and that column is skipped.
                                    strErrors = ex.Message;
                                }

                            } // end of For lngX to lngMaxX

                        } // end of For lngZ to lngMaxZ

                        // 3rd : turn 0s into vertical iterations;

                        for (lngZ = 0; lngZ < lngMaxZ; lngZ++)
                        {

                            for (lngX = 0; lngX < lngMaxX; lngX++)
                            {

                                // Open cells end with vertical iteration 0, while walls keep 1 to
                                // 3.
                                if (arrCells[lngX, 0, lngZ] == 0)
                                {
                                    arrVertIterations[lngX, 0, lngZ] = 0;
                                }
                            }
                        }

                        // 3.5 : repair the vertIterations for the player's / boss' position
                        arrCells[specPlayerStart.lngIndexX, 0, specPlayerStart.lngIndexZ] = 100;
                        // Must come after steps 2 and 3, which test cells against 0. Step 4 draws
                        // 100 and 101 as rooms, and their neighbours see them as door faces.
                        arrCells[specLabExit.lngIndexX, 0, specLabExit.lngIndexZ] = 101;

                        arrVertIterations[specPlayerStart.lngIndexX, 0, specPlayerStart.lngIndexZ] = 0;
                        arrVertIterations[specLabExit.lngIndexX, 0, specLabExit.lngIndexZ] = 0;

                        // 4th : roof and outer wall drafter

                        for (lngZ = 0; lngZ < lngMaxZ; lngZ++)
                        {

                            // Each grid row becomes two map rows: CellRow1 takes the top pair of
                            // every grid cell and CellRow2 the bottom pair, giving 2 * lngMaxZ
                            // rows of 2 * lngMaxX cells.
                            cls3DMapRow CellRow1 = new cls3DMapRow();
                            cls3DMapRow CellRow2 = new cls3DMapRow();


                            for (lngX = 0; lngX < lngMaxX; lngX++)
                            {

                                // The four sub-cells of grid cell (x, z): xNWSE top-left, xN
                                // top-right, xS bottom-left, xSE bottom-right. West faces go on
                                // the left pair, east faces on the right pair, north on the top
                                // and south on the bottom.
                                cls3DMapCell xNWSE = new cls3DMapCell();
                                cls3DMapCell xN = new cls3DMapCell();
                                cls3DMapCell xS = new cls3DMapCell();
                                cls3DMapCell xSE = new cls3DMapCell();

                                // Flags are per grid cell and feed only the sidewalk choice below.
                                blnNorthIsWall = false;
                                blnSouthIsWall = false;
                                blnEastIsWall = false;
                                blnWestIsWall = false;
                                blnNorthIsExternalCorner = false;
                                blnSouthIsExternalCorner = false;
                                blnNorthIsCornerLeft = false;
                                blnSouthIsCornerLeft = false;

                                // get local cell value
                                lngLocalValue = arrCells[lngX, 0, lngZ]; // possible wall
                                // At -10, the second test in every side check holds for any
                                // vertical iteration (0 to 3, or the default 2). So all four sides
                                // are drafted even between equal cells, and two open cells meet
                                // with cstNone.
                                lngLocalBuildingHeight = -10;

                                // get EAST cell
                                lngCurrentIteration = CellValue(lngX + 1, 0, lngZ, -1, arrCells); // possible wall

                                // get EAST iteration value
                                lngLocalVerticalIteration = CellValue(lngX + 1, 0, lngZ, 2, arrVertIterations); // possible wall

                                // do cell and wall drafting...

                                if (lngLocalValue != lngCurrentIteration || lngLocalBuildingHeight < lngLocalVerticalIteration)
                                {
                                    // The face takes the neighbour's type, and a neighbour off the
                                    // map reads -1 and gets a random type. One sub-cell of each
                                    // edge gets the mirrored type, so a door type appears on only
                                    // one half.
                                    lngChosenWall = (int)IdentifyWallType(lngCurrentIteration, ref rndRandomMgr);
                                    xN.wltEast = GetMirrorWall((cls3DMapCell.cstWallType)lngChosenWall); // set the mirror wall type
                                    xN.lngEastVertIteration = lngLocalVerticalIteration;
                                    xN.lngBuildingHeight = lngLocalBuildingHeight;

                                    xSE.wltEast = (cls3DMapCell.cstWallType)lngChosenWall;
                                    xSE.lngEastVertIteration = lngLocalVerticalIteration;
                                    xSE.lngBuildingHeight = lngLocalBuildingHeight;

                                    if (lngChosenWall != (int)cls3DMapCell.cstWallType.cstNone) blnEastIsWall = true;

                                    // For an open cell with an open east neighbour, an open
                                    // north-east diagonal selects the corner sidewalk on xN.
                                    if (lngLocalValue == 0 && lngCurrentIteration == 0)
                                    {
                                        if (CellValue(lngX + 1, 0, lngZ - 1, -1, arrCells) == 0)
                                        {
                                            blnNorthIsCornerLeft = true;
                                        }
                                    }
                                }

                                // get WEST cell
                                lngCurrentIteration = CellValue(lngX - 1, 0, lngZ, -1, arrCells); // possible wall

                                // get WEST iteration value
                                lngLocalVerticalIteration = CellValue(lngX - 1, 0, lngZ, 2, arrVertIterations); // possible wall

                                // do cell and wall drafting...

                                if (lngLocalValue != lngCurrentIteration || lngLocalBuildingHeight < lngLocalVerticalIteration)
                                {
                                    lngChosenWall = (int)IdentifyWallType(lngCurrentIteration, ref rndRandomMgr);
                                    xNWSE.wltWest = (cls3DMapCell.cstWallType)lngChosenWall;
                                    xNWSE.lngWestVertIteration = lngLocalVerticalIteration;
                                    xNWSE.lngBuildingHeight = lngLocalBuildingHeight;

                                    xS.wltWest = GetMirrorWall((cls3DMapCell.cstWallType)lngChosenWall); // set the mirror wall type
                                    xS.lngWestVertIteration = lngLocalVerticalIteration;
                                    xS.lngBuildingHeight = lngLocalBuildingHeight;

                                    if (lngChosenWall != (int)cls3DMapCell.cstWallType.cstNone) blnWestIsWall = true;

                                    // Same corner test on the west side, using the south-west
                                    // diagonal for xS.
                                    if (lngLocalValue == 0 && lngCurrentIteration == 0)
                                    {
                                        if (CellValue(lngX - 1, 0, lngZ + 1, -1, arrCells) == 0)
                                        {
                                            blnSouthIsCornerLeft = true;
                                        }
                                    }
                                }

                                // get NORTH cell
                                lngCurrentIteration = CellValue(lngX, 0, lngZ - 1, -1, arrCells); // possible wall

                                // get NORTH iteration value
                                lngLocalVerticalIteration = CellValue(lngX, 0, lngZ - 1, 2, arrVertIterations); // possible wall

                                // do cell and wall drafting...

                                if (lngLocalValue != lngCurrentIteration || lngLocalBuildingHeight < lngLocalVerticalIteration)
                                {
                                    lngChosenWall = (int)IdentifyWallType(lngCurrentIteration, ref rndRandomMgr);
                                    xNWSE.wltNorth = GetMirrorWall((cls3DMapCell.cstWallType)lngChosenWall); // set the mirror wall type
                                    xNWSE.lngNorthVertIteration = lngLocalVerticalIteration;
                                    xNWSE.lngBuildingHeight = lngLocalBuildingHeight;

                                    xN.wltNorth = (cls3DMapCell.cstWallType)lngChosenWall;
                                    xN.lngNorthVertIteration = lngLocalVerticalIteration;
                                    xN.lngBuildingHeight = lngLocalBuildingHeight;

                                    if (lngChosenWall != (int)cls3DMapCell.cstWallType.cstNone) blnNorthIsWall = true;

                                    // Open north neighbour plus open north-west diagonal marks an
                                    // outside corner for xNWSE.
                                    if (lngLocalValue == 0 && lngCurrentIteration == 0)
                                    {
                                        if (CellValue(lngX - 1, 0, lngZ - 1, -1, arrCells) == 0)
                                        {
                                            blnNorthIsExternalCorner = true;
                                        }
                                    }

                                }

                                // get SOUTH cell
                                lngCurrentIteration = CellValue(lngX, 0, lngZ + 1, -1, arrCells); // possible wall

                                // get SOUTH iteration value
                                lngLocalVerticalIteration = CellValue(lngX, 0, lngZ + 1, 2, arrVertIterations); // possible wall

                                // do cell and wall drafting...

                                if (lngLocalValue != lngCurrentIteration || lngLocalBuildingHeight < lngLocalVerticalIteration)
                                {
                                    lngChosenWall = (int)IdentifyWallType(lngCurrentIteration, ref rndRandomMgr);
                                    xS.wltSouth = (cls3DMapCell.cstWallType)lngChosenWall;
                                    xS.lngSouthVertIteration = lngLocalVerticalIteration;
                                    xS.lngBuildingHeight = lngLocalBuildingHeight;

                                    xSE.wltSouth = GetMirrorWall((cls3DMapCell.cstWallType)lngChosenWall); // set the mirror wall type
                                    xSE.lngSouthVertIteration = lngLocalVerticalIteration;
                                    xSE.lngBuildingHeight = lngLocalBuildingHeight;

                                    if (lngChosenWall != (int)cls3DMapCell.cstWallType.cstNone) blnSouthIsWall = true;

                                    // When the south neighbour is a room door, the door moves
                                    // entirely onto xSE. xS copies xN.wltSouth, which this loop
                                    // never sets, so it keeps whatever a new cls3DMapCell holds.
                                    if (lngChosenWall == (int)cls3DMapCell.cstWallType.cstElevatorGate) // make doors
                                    {
                                        xS.wltSouth = xN.wltSouth;
                                        xSE.wltSouth = (cls3DMapCell.cstWallType)lngChosenWall;
                                    }

                                    // Open south neighbour plus open south-east diagonal marks an
                                    // outside corner for xSE.
                                    if (lngLocalValue == 0 && lngCurrentIteration == 0)
                                    {
                                        if (CellValue(lngX + 1, 0, lngZ + 1, -1, arrCells) == 0)
                                        {
                                            blnSouthIsExternalCorner = true;
                                        }
                                    }
                                }

                                // Open cells get the asphalt floor, and each sub-cell's first
                                // floor extension picks a sidewalk edge from the walls found
                                // around it.
                                if (lngLocalValue == 0) // draw outer walls and floor
                                {
                                    xNWSE.wltFloor = wllAsphaltFloor;
                                    xN.wltFloor = wllAsphaltFloor;
                                    xS.wltFloor = wllAsphaltFloor;
                                    xSE.wltFloor = wllAsphaltFloor;

                                    // Sidewalk suffixes follow the sides handled here: 1000 north,
                                    // 0100 south, 0010 east, 0001 west, with 1010, 0110, 1001 and
                                    // 0101 for two walls and a 2 for the corner variants.
                                    if (blnNorthIsWall) // draw North complementary cell and walls
                                    {
                                        xNWSE.wltFlrExt1 = cls3DMapCell.cstWallType.cstSideWalk1000;
                                        xN.wltFlrExt1 = cls3DMapCell.cstWallType.cstSideWalk1000; // set the mirror wall type

                                        if (blnNorthIsCornerLeft) xN.wltFlrExt1 = cls3DMapCell.cstWallType.cstSideWalk2000;
                                    }

                                    if (blnSouthIsWall) // draw South complementary cell and walls
                                    {
                                        xS.wltFlrExt1 = cls3DMapCell.cstWallType.cstSideWalk0100;
                                        xSE.wltFlrExt1 = cls3DMapCell.cstWallType.cstSideWalk0100; // set the mirror wall type
                                        if (blnSouthIsCornerLeft) xS.wltFlrExt1 = cls3DMapCell.cstWallType.cstSideWalk0200;
                                    }

                                    // East and west run after north and south and overwrite the
                                    // right or left pair, so those pairs end with the combined
                                    // value.
                                    if (blnEastIsWall) // draw East compementary cell and walls
                                    {
                                        if (!(blnNorthIsWall)) xN.wltFlrExt1 = cls3DMapCell.cstWallType.cstSideWalk0010; else xN.wltFlrExt1 = cls3DMapCell.cstWallType.cstSideWalk1010;
                                        
                                        if (!(blnSouthIsWall))
                                        {
                                            if (blnSouthIsExternalCorner) xSE.wltFlrExt1 = cls3DMapCell.cstWallType.cstSideWalk0020;
                                            else xSE.wltFlrExt1 = cls3DMapCell.cstWallType.cstSideWalk0010;
                                        }
                                        else xSE.wltFlrExt1 = cls3DMapCell.cstWallType.cstSideWalk0110;
                                    }

                                    if (blnWestIsWall) // draw West compementary cell and walls
                                    {
                                        if (!blnNorthIsWall)
                                        {
                                            if (blnNorthIsExternalCorner) xNWSE.wltFlrExt1 = cls3DMapCell.cstWallType.cstSideWalk0002;
                                            else xNWSE.wltFlrExt1 = cls3DMapCell.cstWallType.cstSideWalk0001;
                                        }
                                        else xNWSE.wltFlrExt1 = cls3DMapCell.cstWallType.cstSideWalk1001;
                                        if (!blnSouthIsWall) xS.wltFlrExt1 = cls3DMapCell.cstWallType.cstSideWalk0001;
                                        else xS.wltFlrExt1 = cls3DMapCell.cstWallType.cstSideWalk0101;
                                    }


                                    //  draw gate cells
                                    
                                    if (gteGateMgr.IsGateRow(lngZ, out lngGateIndex) && !blnNorthIsWall) // check to see if the room has a gate on the north side
                                    {
                                        // When this is a gate row and the north side is open, both
                                        // top sub-cells get cstGate and two gate items are
                                        // registered at (2x, 2z) and (2x+1, 2z). When the next row
                                        // is a gate row instead, the south faces are drawn as
                                        // gates but no items are registered.
                                        xNWSE.wltNorth = cls3DMapCell.cstWallType.cstGate; // set multi-gate flat wall type
                                        xN.wltNorth = cls3DMapCell.cstWallType.cstGate; // set multi-gate flat wall type
                                        gteGateMgr.lstGates.Add(new clsLabGateItem(lngX * 2, 0, lngZ * 2, lngGateIndex));// register left gate
                                        gteGateMgr.lstGates.Add(new clsLabGateItem(lngX * 2 + 1, 0, lngZ * 2, lngGateIndex));// register right gate

                                    }
                                    else if (gteGateMgr.IsGateRow(lngZ + 1, out lngGateIndex) && !blnSouthIsWall) // check to see if the room has a gate on the south side
                                    {
                                        xS.wltSouth = cls3DMapCell.cstWallType.cstGate; // set multi-gate flat wall type
                                        xSE.wltSouth = cls3DMapCell.cstWallType.cstGate; // set multi-gate flat wall type
                                    }

                                }
                                else if (100 <= lngLocalValue)
                                {
                                    // Start (100) and exit (101) rooms: the final level's exit
                                    // gets the outer wall and high floor, and every other room
                                    // uses the inner wall and wood floor.
                                    if (lngLocalValue == 101 && blnIsFinalLevel) // finall boss
                                    {
                                        wltFinalInnerWall = cls3DMapCell.cstWallType.cstMuseumOutterWall;
                                        wltFinalBossFloor = cls3DMapCell.cstWallType.cstHiFloor;
                                    }
                                    else
                                    {
                                        wltFinalBossFloor = cls3DMapCell.cstWallType.cstWoodFloor;
                                        wltFinalInnerWall = cls3DMapCell.cstWallType.cstMuseumInnerWall;
                                    }

                                    // No ceiling, walls on the outer east and west faces, and open
                                    // faces between the two halves. The right half of both north
                                    // and south is walled.
                                    xNWSE.wltFloor = wltFinalBossFloor;
                                    xN.wltFloor = wltFinalBossFloor;
                                    xS.wltFloor = wltFinalBossFloor;
                                    xSE.wltFloor = wltFinalBossFloor;

                                    xNWSE.wltCeiling = cls3DMapCell.cstWallType.cstNone;
                                    xN.wltCeiling = cls3DMapCell.cstWallType.cstNone;
                                    xS.wltCeiling = cls3DMapCell.cstWallType.cstNone;
                                    xSE.wltCeiling = cls3DMapCell.cstWallType.cstNone;

                                    xNWSE.wltWest = wltFinalInnerWall;
                                    xN.wltEast = wltFinalInnerWall;
                                    xS.wltWest = wltFinalInnerWall;
                                    xSE.wltEast = wltFinalInnerWall;

                                    xN.wltWest = cls3DMapCell.cstWallType.cstNone;
                                    xNWSE.wltEast = cls3DMapCell.cstWallType.cstNone;
                                    xSE.wltWest = cls3DMapCell.cstWallType.cstNone;
                                    xS.wltEast = cls3DMapCell.cstWallType.cstNone;

                                    xN.wltNorth = wltFinalInnerWall;
                                    xSE.wltSouth = wltFinalInnerWall;

                                    // The exit also closes the left half of north and the start
                                    // the left half of south, so the remaining left-half face
                                    // keeps its drafted value.
                                    switch (lngLocalValue)
                                    {
                                        case 101:
                                            xNWSE.wltNorth = wltFinalInnerWall; // N
                                            break;
                                        case 100:
                                            xS.wltSouth = wltFinalInnerWall; // S
                                            break;
                                    }
                                }
                                else
                                {
                                    // Any other value is a wall cell: only its floor is set here,
                                    // and its faces come from the drafting above.
                                    xNWSE.wltFloor = cls3DMapCell.cstWallType.cstBalk;
                                    xN.wltFloor = cls3DMapCell.cstWallType.cstBalk;
                                    xS.wltFloor = cls3DMapCell.cstWallType.cstBalk;
                                    xSE.wltFloor = cls3DMapCell.cstWallType.cstBalk;
                                }

                                // Add order fixes the sub-cell layout: left then right in each of
                                // the two rows.
                                CellRow1.lstCells.Add(xNWSE);
                                CellRow1.lstCells.Add(xN);
                                CellRow2.lstCells.Add(xS);
                                CellRow2.lstCells.Add(xSE);

                            }

                            flrTemp.lstRows.Add(CellRow1);
                            flrTemp.lstRows.Add(CellRow2);

                        } // end of master for

                        map.lstFloors.Add(flrTemp);

                    }
                }
            }

            // Converts grid positions to sub-cell units; if nothing was built the start stays at
            // (0, 0).
            specPlayerStart.lngIndexX = specPlayerStart.lngIndexX * 2;
            specPlayerStart.lngIndexZ = specPlayerStart.lngIndexZ * 2;

            if (specLabExit != null)
            {
                specLabExit.lngIndexX = specLabExit.lngIndexX * 2;
                // Doubling plus one puts the exit on the bottom sub-row of its grid cell.
                specLabExit.lngIndexZ = specLabExit.lngIndexZ * 2 + 1;
            }


            map.lstSpecialCells.Clear();
            map.lstSpecialCells.Add(specPlayerStart);
            if (specLabExit != null) map.lstSpecialCells.Add(specLabExit);

            foreach (clsLabGateRow lbgGateRow in gteGateMgr.lstGateRows)
            {
                // Keys with an index Z of 0 or less are left out; the rest are converted like the
                // exit, with z doubled plus one.
                if (0 < lbgGateRow.mclKeyLocation.lngIndexZ)
                {
                    map.lstSpecialCells.Add(new cls3DMapSpecialCell(lbgGateRow.mclKeyLocation.lngIndexX * 2, lbgGateRow.mclKeyLocation.lngIndexY * 2, lbgGateRow.mclKeyLocation.lngIndexZ * 2 + 1, lbgGateRow.mclKeyLocation.lngType));
                }
            }
            // Bombs were created in sub-cell units, so they are added without conversion.
            map.lstSpecialCells.AddRange(lstBombs);

            return map;

        }

        /// <summary>
        /// Returns the value at (x, z) when it lies inside lngMaxX by lngMaxZ, and otherwise the
        /// default. Step 4 passes -1 for cell codes and 2 for vertical iterations off the map.
        /// Bounds come from the fields, not the array's own size.
        /// </summary>
        private int CellValue(int lngCoorX, int lngCoorY, int lngCoorZ, int lngDefaultValue, int[,,] arrLocalCells)
        {
            int lngReturn = lngDefaultValue;

            try
            {
                if (0 <= lngCoorX && lngCoorX < lngMaxX && 0 <= lngCoorZ && lngCoorZ < lngMaxZ && arrLocalCells != null)
                {
                    lngReturn = arrLocalCells[lngCoorX, 0, lngCoorZ];
                }
            }
            catch (System.Exception ex)
            {
                strErrors =  ex.Message;
            }

            return lngReturn;

        }

        /// <summary>
        /// Maps a cell code to a face type. 1..Count index lstWallTypes (with 3 types, code 2 gives
        /// lstWallTypes[1]), 0 gives cstNone, 100 gives the elevator gate, and 101 gives the
        /// landing wall on the final level or the elevator gate otherwise. Any other code,
        /// including -1, picks a random listed type; an empty list returns cstOfficeWall01.
        /// </summary>
        private cls3DMapCell.cstWallType IdentifyWallType(int lngValue, ref System.Random rndRandomMgr)
        {
            cls3DMapCell.cstWallType lngReturn = cls3DMapCell.cstWallType.cstOfficeWall01;

            try
            {
                if (0 < lstWallTypes.Count)  // if we have wall types to get from, because glitchy
                {

                    if (0 < lngValue && lngValue <= lstWallTypes.Count)
                    {
                        lngReturn = lstWallTypes[lngValue - 1];
                    }
                    else
                    {
                        switch (lngValue)
                        {
                            case 0: // cstNoWall
                                lngReturn = cls3DMapCell.cstWallType.cstNone; // ensure the system works on default or unknown values
                                break;
                            case 100: // cstPlayerStartLabDoorWall
                                lngReturn = cls3DMapCell.cstWallType.cstElevatorGate;
                                break;
                            case 101: // cstlabExitDoorWall
                                if (blnIsFinalLevel) lngReturn = cls3DMapCell.cstWallType.cstLandingWall; // boss door for final level
                                else lngReturn = cls3DMapCell.cstWallType.cstElevatorGate;
                                break;
                            default: // anything else
                                lngValue = rndRandomMgr.Next(0, lstWallTypes.Count);
                                lngReturn = lstWallTypes[lngValue];
                                break;
                        } // end of select
                    }
                }
            }
            catch (System.Exception ex)
            {
                strErrors =  ex.Message;
            }

            return lngReturn;

        }

        /// <summary>
        /// Supplies the type for the other half of an edge. The elevator gate and the landing wall
        /// become cstNone, so a door shows on one sub-cell face only.
        /// </summary>
        private cls3DMapCell.cstWallType GetMirrorWall(cls3DMapCell.cstWallType lngWallType)
        {
            cls3DMapCell.cstWallType lngReturn = lngWallType; 

            switch (lngWallType)
            {
                // Plain walls have no mirrored form: they come back unchanged.
                case cls3DMapCell.cstWallType.cstElevatorGate:
                    lngReturn = cls3DMapCell.cstWallType.cstNone;
                    break;
                case cls3DMapCell.cstWallType.cstLandingWall:
                    lngReturn = cls3DMapCell.cstWallType.cstNone;
                    break;

            } // end of select lngWallType

            return lngReturn; // finally, return the new result.

        }

        /// <summary>
        /// Floor type for every open cell.
        /// </summary>
        public cls3DMapCell.cstWallType wllAsphaltFloor = cls3DMapCell.cstWallType.cstAsphalt;

        /// <summary>
        /// Candidate wall types; a cell code n above 0 refers to entry n - 1.
        /// </summary>
        public System.Collections.Generic.List<cls3DMapCell.cstWallType> lstWallTypes = new System.Collections.Generic.List<cls3DMapCell.cstWallType>();

        /// <summary>
        /// Grid width in coarse cells; the map is twice as wide in sub-cells.
        /// </summary>
        public int lngMaxX = 6;
        public int lngMaxY = 1; // always the same
        /// <summary>
        /// Grid depth; lngBossGroundZ must stay below it or nothing is built.
        /// </summary>
        public int lngMaxZ = 16;
        /// <summary>
        /// Row where each section's walk begins, and the bottom of the exit corridor.
        /// </summary>
        public int lngBossGroundZ = 4;
        /// <summary>
        /// Used only as an argument to DefineGates.
        /// </summary>
        public int lngLabSectionLength = 10;
        /// <summary>
        /// Number of side-by-side sections, each walked separately.
        /// </summary>
        public int lngLabIterationsXCount = 2;
        /// <summary>
        /// Passed through to DefineGates.
        /// </summary>
        public int lngSpecialGateCase = -1;
        /// <summary>
        /// Switches the exit room's walls, floor and door to their final-level types.
        /// </summary>
        public bool blnIsFinalLevel = false;

    }
}
