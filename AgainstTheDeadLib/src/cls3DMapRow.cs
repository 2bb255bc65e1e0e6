/*
 * A map row: the list of cells whose count gives the X extent.
 */
using System.Collections.Generic;

namespace AgainstTheDead
{
    public class cls3DMapRow
    {
        public List<cls3DMapCell> lstCells = new List<cls3DMapCell>();
    }
}
