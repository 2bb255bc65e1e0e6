/*
 * Carries a camera move for the theatre event sequence through the ITheatreEvent interface. The
 * type is fixed as cstMoveViewerCam, and the interface's generic slots map onto fields. lngValue01
 * is the zoom target, lngValue02 is the height target, and lngDuration is the right side target.
 * The three speeds can be reached only through their public fields.
 */
namespace AgainstTheDead
{

    internal class clsMoveViewerCam : ITheatreEvent
    {
        public int lngRightSideSpeed;
        public int lngRightSideTarget;
        public int lngHeightSpeed;
        public int lngHeightTarget;
        public int lngZoomSpeed;
        public int lngZoomTarget;
        private int lngLocalStart;

        public clsMoveViewerCam(int ZoomTarget, int ZoomSpeed, int HeightTarget, int HeightSpeed, int RightSideTarget, int RightSideSpeed, int Start)
        {
            this.lngZoomTarget = ZoomTarget;
            this.lngZoomSpeed = ZoomSpeed;
            this.lngHeightTarget = HeightTarget;
            this.lngHeightSpeed = HeightSpeed;
            this.lngRightSideTarget = RightSideTarget;
            this.lngRightSideSpeed = RightSideSpeed;
            this.lngStart = Start;
        }

        /// <summary>
        /// The setter ignores writes, so the type cannot change.
        /// </summary>
        public clsAgainstTheDeadGame.cstTheatreEventType lngType
        {
            get
            {
                return clsAgainstTheDeadGame.cstTheatreEventType.cstMoveViewerCam;
            }
            set
            {
            }
        }

        /// <summary>
        /// Always empty, since this event carries no text.
        /// </summary>
        public string strText01
        {
            get
            {
                return "";
            }
            set
            {
            }
        }

        public int lngStart
        {
            get
            {
                return this.lngLocalStart;
            }
            set
            {
                this.lngLocalStart = value;
            }
        }

        /// <summary>
        /// Reads and writes lngRightSideTarget rather than a separate duration.
        /// </summary>
        public int lngDuration
        {
            get
            {
                return this.lngRightSideTarget;
            }
            set
            {
                this.lngRightSideTarget = value;
            }
        }

        public int lngValue01
        {
            get
            {
                return this.lngZoomTarget;
            }
            set
            {
                this.lngZoomTarget = value;
            }
        }

        public int lngValue02
        {
            get
            {
                return this.lngHeightTarget;
            }
            set
            {
                this.lngHeightTarget = value;
            }
        }

        /// <summary>
        /// Always 0, and written values are dropped.
        /// </summary>
        public int lngValue03
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }
    }
}
