/*
 * Tracks the viewer. Each Update lets the camera man move the position and world matrix, then
 * sorts the horizontal rotation index into one of four quarter-turn ranges. That range picks the
 * labyrinth echo mode and the sides of the first cell to draw: always ceiling and floor, two sides
 * for the range, and one more when the angle lies near an edge of the range. Finally it records
 * the world X/Z translation as the map offset.
 */
using System;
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
    class clsViewer
    {
        // --------------- Object active controls ------------------
        public Matrix mtxViewerWorld = Matrix.Identity; // Updated by Viewer Camera Man

        public Vector3 vecViewerPosition = new Vector3(0, 0, 0); // Updated by Viewer Camera Man
        public clsViewerCameraMan vwrCameraMan = new clsViewerCameraMan();

        public clsAgainstTheDeadGame.cstLabyrinthEchoStyle lngEchoStyle = clsAgainstTheDeadGame.cstLabyrinthEchoStyle.cstRound;
        public clsAgainstTheDeadGame.cstLabyrinthEchoMode lngEchoMode = clsAgainstTheDeadGame.cstLabyrinthEchoMode.cstSquareTowardsNZ;

        /// <summary>
        /// A flag set combined with |; Update rebuilds it from scratch on every call.
        /// </summary>
        public clsCell.cstDrawMode lng1stCellDrawRest = clsCell.cstDrawMode.cstFullDraw;

        public Vector2 vecMapOffset = Vector2.Zero;
        
        // ================================================================================
        public bool Update(ref clsDirectionMgr dirMgrHelper)
        {
            // Never set false, so Update always reports a change.
            bool blnSomethingChanged = true;

            int lngCamRotIndex = 0;

            lng1stCellDrawRest = clsCell.cstDrawMode.cstJustCeilingAndFloor;

            vwrCameraMan.Update(ref dirMgrHelper, ref vecViewerPosition, ref mtxViewerWorld);

            lngCamRotIndex = vwrCameraMan.lngHorzRotIndexForEcho;
            // Negative indices are brought into range by adding whole rounds; with a full round of
            // 360, -5 becomes 355. Indices at or above a full round are not reduced and end up in
            // the last branch.
            while (lngCamRotIndex < 0) { lngCamRotIndex += dirMgrHelper.lngFullRound; }

            // Ranges: [0, Q) gives PX/NZ, [Q, H) PX/PZ, [H, H+Q) NX/PZ, and everything else NX/NZ,
            // where Q and H are the quarter and half round.
            if (lngCamRotIndex < dirMgrHelper.lngQuarterRound)
            {
                lngEchoMode = clsAgainstTheDeadGame.cstLabyrinthEchoMode.cstSquareTowardsPXNZ;

                lng1stCellDrawRest = lng1stCellDrawRest | clsCell.cstDrawMode.cstNorth | clsCell.cstDrawMode.cstEast;
                // RotAbs gets the angle measured from the start of this range; -1 or 1 adds one
                // more side and 0 adds none.
                switch (RotAbs(lngCamRotIndex))
                {
                    case -1: lng1stCellDrawRest = lng1stCellDrawRest | clsCell.cstDrawMode.cstWest; break;
                    case 1: lng1stCellDrawRest = lng1stCellDrawRest | clsCell.cstDrawMode.cstSouth; break;
                }
            }
            else if (lngCamRotIndex < dirMgrHelper.lngHalfRound)
            {
                lngEchoMode = clsAgainstTheDeadGame.cstLabyrinthEchoMode.cstSquareTowardsPXPZ;

                lng1stCellDrawRest = lng1stCellDrawRest | clsCell.cstDrawMode.cstSouth | clsCell.cstDrawMode.cstEast;
                switch (RotAbs(lngCamRotIndex - dirMgrHelper.lngQuarterRound))
                {
                    case -1: lng1stCellDrawRest = lng1stCellDrawRest | clsCell.cstDrawMode.cstNorth; break;
                    case 1: lng1stCellDrawRest = lng1stCellDrawRest | clsCell.cstDrawMode.cstWest; break;
                }
            }
            else if (lngCamRotIndex < dirMgrHelper.lngHalfRound + dirMgrHelper.lngQuarterRound)
            {
                lngEchoMode = clsAgainstTheDeadGame.cstLabyrinthEchoMode.cstSquareTowardsNXPZ;

                lng1stCellDrawRest = lng1stCellDrawRest | clsCell.cstDrawMode.cstSouth | clsCell.cstDrawMode.cstWest;
                switch (RotAbs(lngCamRotIndex - dirMgrHelper.lngHalfRound))
                {
                    case -1: lng1stCellDrawRest = lng1stCellDrawRest | clsCell.cstDrawMode.cstEast; break;
                    case 1: lng1stCellDrawRest = lng1stCellDrawRest | clsCell.cstDrawMode.cstNorth; break;
                }
            }
            else
            {
                lngEchoMode = clsAgainstTheDeadGame.cstLabyrinthEchoMode.cstSquareTowardsNXNZ;

                lng1stCellDrawRest = lng1stCellDrawRest | clsCell.cstDrawMode.cstNorth | clsCell.cstDrawMode.cstWest;
                switch (RotAbs(lngCamRotIndex - (dirMgrHelper.lngHalfRound + dirMgrHelper.lngQuarterRound)))
                {
                    case -1: lng1stCellDrawRest = lng1stCellDrawRest | clsCell.cstDrawMode.cstSouth; break;
                    case 1: lng1stCellDrawRest = lng1stCellDrawRest | clsCell.cstDrawMode.cstEast; break;
                }
            }

            // The map offset uses the X and Z translations of the world matrix; Y holds Z.
            vecMapOffset.X = mtxViewerWorld.M41;
            vecMapOffset.Y = mtxViewerWorld.M43;

            return blnSomethingChanged;
        }

        /// <summary>
        /// Returns -1 below cstEchoRotAbsLow, 1 above cstEchoRotAbsHi, and 0 within or on those
        /// bounds.
        /// </summary>
        private int RotAbs(int lngRotationIndex)
        {
            int lngRotAbs = 0;
            if (lngRotationIndex < clsAgainstTheDeadGame.cstEchoRotAbsLow) lngRotAbs = -1;
            else if (clsAgainstTheDeadGame.cstEchoRotAbsHi < lngRotationIndex) lngRotAbs = 1;
            return lngRotAbs;
        }
    }
}
