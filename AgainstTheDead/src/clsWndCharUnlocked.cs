/*
 * A quick pop-up window showing a title in a background window sized to that title. Update only
 * advances the background window. Once the background's curtain is out, Draw adds an A-button icon
 * with the next caption, and both phase properties return the single phase given to the
 * constructor.
 */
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
    class clsWndCharUnlocked : IQuickWnd
    {
        public clsAgainstTheDeadGame.cstQuickWndType lngType { get { return clsAgainstTheDeadGame.cstQuickWndType.cstSavePopUp; } set { } }
        public clsBackGndWnd wndBackground { get { return wndBackGnd; } set { } }
        public bool blnAcceptChoice { get { return blnLocalAcceptChoice; } set { blnLocalAcceptChoice = value; } }
        public bool blnBack { get { return blnLocalBack; } set { blnLocalBack = value; } }
        public bool blnAutoAccept { get { return blnLocalAutoAccept; } set { blnLocalAutoAccept = value; } }
        /// <summary>
        /// Previous and next phase both return the stored next phase, and their setters ignore the
        /// value.
        /// </summary>
        public clsAgainstTheDeadGame.cstMenuPhase lngPreviousPhase { get { return lngLocalNextPhase; } set { } }
        public clsAgainstTheDeadGame.cstMenuPhase lngNextPhase { get { return lngLocalNextPhase; } set { } }

        private clsBackGndWnd wndBackGnd = null;

        private bool blnLocalAcceptChoice = false;
        private bool blnLocalBack = false;
        private bool blnLocalAutoAccept = false;
        private clsAgainstTheDeadGame.cstMenuPhase lngLocalNextPhase = clsAgainstTheDeadGame.cstMenuPhase.cstMain;

        // -----------------------------------

        public clsWndCharUnlocked(clsMessage oTitle, int Center, int Top, clsAgainstTheDeadGame.cstMenuPhase NextPhase)
        {
            // Width is the title width plus 20, centred on Center: a 180 wide title gives width
            // 200, and Center 640 gives left 540. Height is always 74.
            int lngWidth;
            int lngHeight;

            lngWidth = oTitle.lngWidth + 20;
            lngHeight = 74;

            wndBackGnd = new clsBackGndWnd(oTitle, Center - (lngWidth / 2), Top, lngWidth);
            wndBackGnd.lngHeight = lngHeight;
            wndBackGnd.lngCurtainFactor = clsAgainstTheDeadGame.cstMenuCurtainFactor;

            lngLocalNextPhase = NextPhase;
        }

        public void Update()
        {
            wndBackGnd.Update();
        }

        public void Draw(ref SpriteBatch sprSpriteMgr, ref SpriteFont fntTitleFont, ref SpriteFont fntTextFont, ref Texture2D txtMenuBox, ref Texture2D txtTextBox, ref Texture2D txtCursor, ref Texture2D txtButtonA, ref Texture2D txtButtonB, clsMessage msgBack, clsMessage msgNext)
        {
            int lngOpRight = 0;
            int lngConBot = 0;

            // The button ends up at right edge - 250 + 130: left 540 and width 200 put it at x
            // 620; top 100 and height 74 put its top at 142, so the 32-pixel icon sits on the
            // bottom edge.
            lngOpRight = wndBackGnd.lngLeft + wndBackGnd.lngWidth - 250;
            lngConBot = (wndBackGnd.lngTop + wndBackGnd.lngHeight) - 32;

            wndBackGnd.Draw(ref sprSpriteMgr, ref fntTitleFont, ref txtMenuBox);

            // The button and caption appear only once the background reports its curtain out.
            if (wndBackGnd.blnCurtainOut)
            {
                lngOpRight += 130;
                // The 83x83 source area of the button texture is scaled down into a 32x32 square.
                sprSpriteMgr.Draw(txtButtonA, new Rectangle(lngOpRight, lngConBot, 32, 32), new Rectangle(00000, 00000, 00083, 00083), Color.White); // Draw A Button
                // The caption begins 12 pixels to the right of the 32-pixel icon.
                sprSpriteMgr.DrawString(fntTextFont, "- " + msgNext.strMessage, new Vector2(lngOpRight + 32 + 12, lngConBot), Color.White);
            }
        }
    }
}
