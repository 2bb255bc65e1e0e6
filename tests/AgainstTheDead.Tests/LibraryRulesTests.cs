/*
 * Checks clsLevelScriptMgr, cls3DMap.MaxCoords and clsAnimLibrary on hand-built data, with no
 * running game: which band a row falls in, how big a ragged map is, and how named sequences are
 * looked up and compiled. The assembly attribute turns off parallel test runs for the whole test
 * assembly.
 */
using AgainstTheDead;
using Microsoft.Xna.Framework;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AgainstTheDead.Tests
{
    // The content library's own rules, which the level and animation jobs rest on.
    public class LibraryRulesTests
    {
        /// <summary>
        /// Only lngStartRow is set on each band.
        /// </summary>
        static clsLevelScriptItem Band(int lngStartRow) => new clsLevelScriptItem { lngStartRow = lngStartRow };

        [Fact]
        public void SetIndexPicksTheBandHoldingThePlayerRowAndReportsOnlyChanges()
        {
            var mgr = new clsLevelScriptMgr();
            mgr.lstLevelRows.AddRange(new[] { Band(0), Band(10), Band(25) });

            // Row 12 lies in the band starting at 10 (index 1), and row 13 stays there, so no
            // change is reported. Row 99 falls in the last band, and -5, before every start, falls
            // back to band 0.
            Assert.True(mgr.SetIndex(12));
            Assert.Equal(1, mgr.lngCurrentIndex);
            Assert.False(mgr.SetIndex(13));
            Assert.True(mgr.SetIndex(99));
            Assert.Equal(2, mgr.lngCurrentIndex);
            Assert.True(mgr.SetIndex(-5));
            Assert.Equal(0, mgr.lngCurrentIndex);
        }

        [Fact]
        public void MaxCoordsMeasuresARaggedMap()
        {
            var map = new cls3DMap();
            Assert.Equal((0, 0, 0), Coords(map));
            map.lstFloors.Add(new cls3DMapFloor());
            map.lstFloors.Add(new cls3DMapFloor());
            for (int z = 0; z < 3; z++)
                map.lstFloors[0].lstRows.Add(new cls3DMapRow());
            map.lstFloors[1].lstRows.Add(new cls3DMapRow());
            for (int x = 0; x < 5; x++)
                map.lstFloors[1].lstRows[0].lstCells.Add(new cls3DMapCell());
            // Floor 0 has 3 rows with no cells, and floor 1 has one row of 5 cells. So x takes the
            // widest row (5), y counts the 2 floors, and z takes the 3 rows of the deepest floor.
            Assert.Equal((5, 2, 3), Coords(map));
        }

        static (int, int, int) Coords(cls3DMap map)
        {
            // MaxCoords replaces the -1s, so an empty map reads (0, 0, 0).
            int x = -1, y = -1, z = -1;
            map.MaxCoords(ref x, ref y, ref z);
            return (x, y, z);
        }

        /// <summary>
        /// Adds one frame per turn value, each turning fplHead by it.
        /// </summary>
        static clsAnimSequence Sequence(string strName, params int[] arrTurns)
        {
            var seq = new clsAnimSequence { strName = strName };
            foreach (int lngTurn in arrTurns)
            {
                var frame = new clsAnimFrame();
                frame.lstMoves.Add(new clsAnimMove { strBoneName = "fplHead", lngRotateInDirection = lngTurn });
                seq.lstFrames.Add(frame);
            }
            return seq;
        }

        [Fact]
        public void TheFirstSequenceOfANameWinsAndLookupsAreExact()
        {
            var lib = new clsAnimLibrary();
            Assert.False(lib.RefreshDictionary());
            lib.lstSequences.Add(Sequence("Walk", 1));
            lib.lstSequences.Add(Sequence("Walk", 1, 2));
            // A sequence is unknown until RefreshDictionary runs. The duplicate Walk maps to the
            // first one (index 0), and names are matched case by case.
            Assert.False(lib.AnimationExists("Walk"));
            Assert.True(lib.RefreshDictionary());
            Assert.True(lib.AnimationExists("Walk"));
            Assert.False(lib.AnimationExists("walk"));
            Assert.Equal(0, lib.dicSequenceNames["Walk"]);
        }

        [Fact]
        public void CompileAnimationSpreadsEachLaterFrameOverItsStepsAndCaches()
        {
            var lib = new clsAnimLibrary();
            lib.lstSequences.Add(Sequence("Turn", 4, 10));
            var dicBones = new Dictionary<string, int> { { "fplHead", 3 } };
            var dicParents = new Dictionary<int, int> { { 3, 2 } };

            // With 3 steps, the second frame's turn of 10 becomes three frames of 3, 3 and 4,
            // which sum to 10 with the remainder on the last. With the first frame, that makes 4
            // frames in all.
            var compiled = lib.CompileAnimation("Turn", 3, "Alicia", dicBones, dicParents, new clsAnimFrame());

            Assert.Equal(4, compiled.lstFrames.Count);
            Assert.Equal(new[] { 3, 3, 4 }, compiled.lstFrames.Skip(1).Select(f => f.lstMoves[0].lngRotateInDirection));
            // A call with the name and character in other case returns the same cached object,
            // while an unknown name gives null.
            Assert.Same(compiled, lib.CompileAnimation("TURN", 3, "alicia", dicBones, dicParents, new clsAnimFrame()));
            Assert.Null(lib.CompileAnimation("Missing", 3, "Alicia", dicBones, dicParents, new clsAnimFrame()));
        }
    }
}
