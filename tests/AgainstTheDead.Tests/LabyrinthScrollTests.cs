/*
 * Builds a 60-row, one-column map and checks that clsLabyrinth keeps a 40-row window of it. The
 * test moves the window back to row 0 and then forth again, one row per call, and after each move
 * checks that every loaded cell sits at its depth with the right floor state.
 */
using AgainstTheDead;
using Xunit;

namespace AgainstTheDead.Tests
{
    // A map longer than the loaded window scrolls one row at a time as the player walks it.
    public class LabyrinthScrollTests
    {
        /// <summary>
        /// This is longer than the 40-row window, so the window can move: it opens at 60 - 18 = 42
        /// and needs 42 steps back to reach 0.
        /// </summary>
        const int cstRows = 60;

        static cls3DMap LongMap()
        {
            var map = new cls3DMap();
            var floor = new cls3DMapFloor();
            map.lstFloors.Add(floor);
            for (int z = 0; z < cstRows; z++)
            {
                var row = new cls3DMapRow();
                // Every third row is a column block, so each row can be told from its neighbours.
                row.lstCells.Add(new cls3DMapCell { wltFloor = z % 3 == 0 ? cls3DMapCell.cstWallType.cstBalk : cls3DMapCell.cstWallType.cstAsphalt });
                floor.lstRows.Add(row);
            }
            return map;
        }

        static void AssertWindow(clsLabyrinth lab)
        {
            // Every row from lngMapOffsetZ up to 40 rows on holds a cell at Z = 1300 per row. Rows
            // past the map's last row still exist, so only their position is checked, and the rows
            // just outside the window give null.
            for (int z = lab.lngMapOffsetZ; z < lab.lngMapOffsetZ + 40; z++)
            {
                var cell = lab.CellItem(0, 0, z);
                Assert.Equal(1300f * z, cell.vecPosition.Z);
                if (z < cstRows)
                    Assert.Equal(z % 3 != 0, cell.blnIsFloor);
            }
            Assert.Null(lab.CellItem(0, 0, lab.lngMapOffsetZ - 1));
            Assert.Null(lab.CellItem(0, 0, lab.lngMapOffsetZ + 40));
        }

        [Fact]
        public void TheWindowScrollsBackToTheStartAndForthToTheEnd()
        {
            var map = LongMap();
            var shaders = new clsCellFXMgrCol(null);
            var lab = new clsLabyrinth(map, 40, null, ref shaders, null, null);
            // The window opens near the map's end, so going forth at once is refused.
            Assert.Equal(cstRows - 18, lab.lngMapOffsetZ);
            Assert.False(lab.GoForthOneRow(ref map, ref shaders, null, null));

            int lngSteps = 0;
            while (lab.GoBackOneRow(ref map, ref shaders, null, null))
            {
                lngSteps++;
                AssertWindow(lab);
            }
            Assert.Equal(cstRows - 18, lngSteps);
            Assert.Equal(0, lab.lngMapOffsetZ);

            Assert.True(lab.GoForthOneRow(ref map, ref shaders, null, null));
            Assert.Equal(1, lab.lngMapOffsetZ);
            AssertWindow(lab);
        }
    }
}
