/*
 * A theatre event that tells a target to run an animation loop from a given start time. It carries
 * the loop number in lngValue01 and the target in lngValue02 through the ITheatreEvent slots,
 * reports empty text and zero duration, and silently discards writes to those unused slots.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
//for debugging only

namespace AgainstTheDead
{
    class clsTheatreAnimLoop : ITheatreEvent
    {

        /// <summary>
        /// The type is constant; like the other fixed slots, its setter ignores assignments.
        /// </summary>
        public clsAgainstTheDeadGame.cstTheatreEventType lngType { get { return clsAgainstTheDeadGame.cstTheatreEventType.cstAnimLoop; } set { } }
        public string strText01 { get { return ""; } set { } }
        public int lngStart { get { return lngLocalStart; } set { lngLocalStart = value; } }
        public int lngDuration { get { return 0; } set { } }
        /// <summary>
        /// These slots read and write the public fields directly, so changing a field or the slot
        /// changes the same value.
        /// </summary>
        public int lngValue01 { get { return lngAnimLoop; } set { lngAnimLoop = value; } }
        public int lngValue02 { get { return lngTarget; } set { lngTarget = value; } }
        public int lngValue03 { get { return 0; } set { } }

        //==============================
        //Normal locals
        //==============================
        private int lngLocalStart = 0;
        public int lngAnimLoop = 0;
        public int lngTarget = -1;

        //==============================
        //Init
        //==============================
        public clsTheatreAnimLoop(int AnimLoop, int Target, int Start)
        {
            lngAnimLoop = AnimLoop;
            lngTarget = Target;
            // Set through the property, which stores the value in lngLocalStart.
            lngStart = Start;
        }


    }
}
