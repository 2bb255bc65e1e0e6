/*
 * A theatre event that shows a texture at a given position from a start time for a given duration.
 * Its vanishing animation value is exposed through lngValue01, while the position and size live in
 * public fields outside the interface slots. Text, lngValue02 and lngValue03 are constant and
 * ignore writes.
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
    class clsVanishImage : ITheatreEvent
    {

        public clsAgainstTheDeadGame.cstTheatreEventType lngType { get { return clsAgainstTheDeadGame.cstTheatreEventType.cstVanishingImage; } set { } }
        public string strText01 { get { return ""; } set { } }
        public int lngStart { get { return lngLocalStart; } set { lngLocalStart = value; } }
        public int lngDuration { get { return lngLocalDuration; } set { lngLocalDuration = value; } }
        public int lngValue01 { get { return lngVanishingAnim; } set { lngVanishingAnim = value; } }
        public int lngValue02 { get { return 0; } set { } }
        public int lngValue03 { get { return 0; } set { } }

        //==============================
        //Flow control locals
        //==============================
        public int lngPositionX = 0;
        public int lngPositionY = 0;
        /// <summary>
        /// Width and height default to 60 and are not taken from the texture; the constructor
        /// leaves them as they are.
        /// </summary>
        public int lngHeight = 60;
        public int lngWidth = 60;

        //==============================
        //Normal locals
        //==============================
        private int lngLocalStart = 0;
        private int lngLocalDuration = 100;
        /// <summary>
        /// Defaults to 260 and can be read or replaced through lngValue01.
        /// </summary>
        public int lngVanishingAnim = 260;
        public Texture2D txtImage = null;

        //==============================
        //Init
        //==============================
        public clsVanishImage(Texture2D MyImage, int PositionX, int PositionY, int Start, int Duration)
        {
            txtImage = MyImage;
            // X is shifted left by half the texture width, so PositionX marks the image's
            // horizontal centre while Y stays as given; for example, width 100 at 400 stores 350.
            // MyImage.Width is read here, so the texture must be non-null.
            lngPositionX = PositionX - MyImage.Width/2;
            lngPositionY = PositionY;
            lngStart = Start;
            lngDuration = Duration;
        }

        
    }
}
