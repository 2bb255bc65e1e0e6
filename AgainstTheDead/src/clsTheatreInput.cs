/*
 * Input-wait step in a theatre event sequence, exposed through ITheatreEvent. The generic value
 * slots carry the next step on OK (lngValue01), the next step on cancel (lngValue02) and an
 * automatic flag (lngValue03). Type and text are fixed. Setters for type, text and the first two
 * values discard what is written.
 */
using static AgainstTheDead.clsAgainstTheDeadGame;

namespace AgainstTheDead
{
    internal class clsTheatreInput : ITheatreEvent
    {
        private int lngLocalStart = 0;
        /// <summary>
        /// Duration is 1 unless changed through lngDuration.
        /// </summary>
        private int lngLocalDuration = 1;
        public int lngNextOk = 0;
        public int lngNextCancel = 0;
        public int lngAutomatic = 0;

        /// <summary>
        /// With no cancel target given, lngNextCancel stays 0.
        /// </summary>
        public clsTheatreInput(int Start, int NextOk)
        {
            lngStart = Start;
            lngNextOk = NextOk;
            lngAutomatic = 0;
        }

        public clsTheatreInput(int Start, int NextOk, int NextCancel)
        {
            lngStart = Start;
            lngNextOk = NextOk;
            lngNextCancel = NextCancel;
            lngAutomatic = 0;
        }

        /// <summary>
        /// Both outcomes lead to NextOk. The flag is stored as 1 or 0 so it fits the int slot
        /// lngValue03.
        /// </summary>
        public clsTheatreInput(int Start, int NextOk, bool blnAutomatic)
        {
            lngStart = Start;
            lngNextOk = NextOk;
            lngNextCancel = NextOk;
            if (blnAutomatic)
                lngAutomatic = 1;
            else
                lngAutomatic = 0;
        }

        // as of ITheatreEvent
        public clsAgainstTheDeadGame.cstTheatreEventType lngType
        {
            get { return clsAgainstTheDeadGame.cstTheatreEventType.cstInput; }
            set { }
        }

        public string strText01
        {
            get { return ""; }
            set { }
        }

        public int lngStart
        {
            get { return lngLocalStart; }
            set
            {
                lngLocalStart = value;
            }
        }

        public int lngDuration
        {
            get { return lngLocalDuration; }
            set
            {
                lngLocalDuration = value;
            }
        }

        public int lngValue01
        {
            get { return lngNextOk; }
            set { }
        }

        public int lngValue02
        {
            get { return lngNextCancel; }
            set { }
        }

        public int lngValue03
        {
            get { return lngAutomatic; }
            set
            {
                lngAutomatic = value;
            }
        }

    }
}
