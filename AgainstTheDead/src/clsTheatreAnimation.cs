/*
 * A theatre event that names an animation to play on a target, carrying the name in strText01,
 * frames per step in lngValue01 and the target in lngValue02. Each of these slots is backed by a
 * public field, so writing through the interface or to the field changes the same value. Duration
 * defaults to 100 and can be set, while lngValue03 always reads 0 and ignores writes.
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
    class clsTheatreAnimation : ITheatreEvent
    {

        public clsAgainstTheDeadGame.cstTheatreEventType lngType { get { return clsAgainstTheDeadGame.cstTheatreEventType.cstAnimation; } set { } }
        public string strText01 { get { return strAnimation; } set { strAnimation = value; } }
        public int lngStart { get { return lngLocalStart; } set { lngLocalStart = value; } }
        public int lngDuration { get { return lngLocalDuration; } set { lngLocalDuration = value; } }
        public int lngValue01 { get { return lngFramesPerStep; } set { lngFramesPerStep = value; } }
        public int lngValue02 { get { return lngTarget; } set { lngTarget = value; } }
        public int lngValue03 { get { return 0; } set { } }

        //==============================
        //Flow control locals
        //==============================
        public string strAnimation = "";

        //==============================
        //Normal locals
        //==============================
        private int lngLocalStart = 0;
        /// <summary>
        /// The constructor never sets the duration, so every new instance starts at 100 until
        /// lngDuration is assigned.
        /// </summary>
        private int lngLocalDuration = 100;
        public int lngFramesPerStep = 0;
        public int lngTarget = -1;

        //==============================
        //Init
        //==============================
        public clsTheatreAnimation(string Animation, int FramesPerStep, int Target, int Start)
        {
            strAnimation = Animation;
            lngFramesPerStep = FramesPerStep;
            lngTarget = Target;
            // Set through the property, which stores the value in lngLocalStart.
            lngStart = Start;
        }


    }
}
