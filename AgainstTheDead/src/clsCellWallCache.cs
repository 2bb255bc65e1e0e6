/*
 * Holds one wall type and one extra string, set by the constructor, together with a list of walls
 * that starts out empty.
 */
using System.Collections.Generic;


namespace AgainstTheDead
{
    internal class clsCellWallCache
    {
        public cls3DMapCell.cstWallType lngWallType = cls3DMapCell.cstWallType.cstNone;
        public List<clsCellWall> lstWalls = new List<clsCellWall>();
        public string strExtraEnd01 = "";

        public clsCellWallCache(cls3DMapCell.cstWallType WallType, string ExtraEnd)
        {
            lngWallType = WallType;
            strExtraEnd01 = ExtraEnd;
        }
    }
}
