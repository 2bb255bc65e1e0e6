/*
 * A theatre event that turns the viewer toward a target rotation index at a given speed. It fits
 * ITheatreEvent by reusing the generic slots: lngDuration reads and writes lngTargetRotSpeed, and
 * lngValue01 reads and writes lngTargetRotIndex. The type is fixed to cstRotateViewer. The text
 * slot and the other value slots return "" or 0 and ignore writes.
 */
using Microsoft.Xna.Framework.Graphics;

namespace AgainstTheDead
{
    internal class clsRotateViewer : ITheatreEvent
    {
        // *************************************************************************************
        public clsAgainstTheDeadGame.cstTheatreEventType lngType
        { get { return clsAgainstTheDeadGame.cstTheatreEventType.cstRotateViewer; } set { } }

        // *************************************************************************************
        public string strText01 { get { return ""; } set { } }

        // *************************************************************************************
        private int lngLocalStart = 0;
        public int lngStart { get { return lngLocalStart; } set { lngLocalStart = value; } }

        // *************************************************************************************
        public int lngDuration { get { return lngTargetRotSpeed; } set { lngTargetRotSpeed = value; } }

        // *************************************************************************************
        public int lngValue01 { get { return lngTargetRotIndex; } set { lngTargetRotIndex = value; } }

        // *************************************************************************************
        public int lngValue02 { get { return 0; } set { } }

        // *************************************************************************************
        public int lngValue03 { get { return 0; } set { } }

        // *************************************************************************************
        public int lngTargetRotIndex = 0;

        // *************************************************************************************
        public int lngTargetRotSpeed = 10;

        // *************************************************************************************
        public clsRotateViewer(
            int TargetRotIndex, int TargetRotSpeed, int Start)
        {
            // Since lngDuration shares storage with lngTargetRotSpeed, a later write to either one
            // changes both views. When not overwritten, the speed defaults to 10.
            lngTargetRotIndex = TargetRotIndex;
            lngTargetRotSpeed = TargetRotSpeed;
            lngStart = Start;
        } //clsRotateViewer

        // *************************************************************************************
		
    } //clsRotateViewer
} //AgainstTheDead
