/*
 * Shows a fixed, text-only quick window: a titled background panel with one block of text and a
 * single button hint. Type and both menu phases are constants whose setters discard values. The
 * accept, back and auto-accept flags are plain stored values for whatever drives the window.
 * Update only advances the background panel, and Draw adds the text and hint once the panel
 * reports blnCurtainOut.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace AgainstTheDead
{
    class clsWndHowToPlay01 : IQuickWnd
    {
        /// <summary>
        /// Always cstJustText, whatever is assigned.
        /// </summary>
        public clsAgainstTheDeadGame.cstQuickWndType lngType
        {
            get
            {
                return clsAgainstTheDeadGame.cstQuickWndType.cstJustText;
            }
            set
            {
                //Just to force the declaration of a Set (for mandatory implementation of Iface).
            }
        }

        public clsBackGndWnd wndBackground
        {
            get 
            { 
                return wndBackGnd; 
            }
            set 
            {
                //Just to force the declaration of a Set (for mandatory implementation of Iface).
            }
        }

        public bool blnAcceptChoice
        {
            get
            {
                return blnLocalAcceptChoice;
            }

            set
            {
                blnLocalAcceptChoice = value;
            }
        }

        public bool blnBack
        {
            get
            {
                return blnLocalBack;
            }

            set
            {
                blnLocalBack = value;
            }
        }

        public bool blnAutoAccept
        {
            get
            {
                return blnLocalAutoAccept;
            }

            set
            {
                blnLocalAutoAccept = value;
            }
        }

        /// <summary>
        /// Both phase properties return cstMain and ignore assignments.
        /// </summary>
        public clsAgainstTheDeadGame.cstMenuPhase lngPreviousPhase
        {
            get
            {
                return clsAgainstTheDeadGame.cstMenuPhase.cstMain;
            }
            set 
            {
                //Just to force the declaration of a Set (for mandatory implementation of Iface).
            }
        }
        public clsAgainstTheDeadGame.cstMenuPhase lngNextPhase
        {
            get
            {
                return clsAgainstTheDeadGame.cstMenuPhase.cstMain;
            }
            set 
            {
                //Just to force the declaration of a Set (for mandatory implementation of Iface).
            }
        }

        clsBackGndWnd wndBackGnd = null;
        bool blnLocalAcceptChoice = false;
        bool blnLocalBack = false;
        bool blnLocalAutoAccept = false;

		public clsMessage msgText = null;

		public clsWndHowToPlay01(clsMessage oTitle, clsMessage oText, int Center, int Top, int Width, int Height)
		{
			// Center is the horizontal midpoint, so Center 640 and Width 800 give a left edge of
			// 240; integer division drops the half pixel for odd widths.
			wndBackGnd = new clsBackGndWnd(oTitle, Center - Width / 2, Top, Width);
			// Height is set after construction because the background constructor takes only
			// position and width.
			wndBackGnd.lngHeight = Height;

			msgText = oText;
		}

		public void Update()
		{
			wndBackGnd.Update();
		}

        public void Draw(ref SpriteBatch sprSpriteMgr, ref SpriteFont fntTitleFont, ref SpriteFont fntTextFont, ref Texture2D txtMenuBox, ref Texture2D txtTextBox, ref Texture2D txtCursor, ref Texture2D txtButtonA, ref Texture2D txtButtonB, clsMessage msgBack, clsMessage msgNext)
        {
            // Text is placed 20 pixels right of and 40 below the panel's corner, and the hint row
            // 32 pixels above its bottom edge.
            int Left = wndBackGnd.lngLeft + 20;
            int Top = wndBackGnd.lngTop + 40;
            int LeftNext = wndBackGnd.lngLeft + wndBackGnd.lngWidth - 250;
            int Bottom = wndBackGnd.lngTop + wndBackGnd.lngHeight - 32;

            wndBackGnd.Draw(ref sprSpriteMgr, ref fntTitleFont, ref txtTextBox);

            // Until the background's curtain is out, only the panel itself is drawn.
            if (wndBackGnd.blnCurtainOut)
            {
                sprSpriteMgr.DrawString(fntTextFont, msgText.strMessage, new Vector2(Left, Top), Color.White);

                // LeftNext ends 120 pixels from the right edge (250 minus 130); the button icon is
                // scaled from its 83x83 source area to 32x32, and the label starts 12 pixels after
                // it.
                LeftNext += 130;
                sprSpriteMgr.Draw(txtButtonA, new Rectangle(LeftNext, Bottom, 32, 32), new Rectangle(0, 0, 83, 83), Color.White);
                sprSpriteMgr.DrawString(fntTextFont, "- " + msgNext.strMessage, new Vector2(LeftNext + 32 + 12, Bottom), Color.White);

            }
        }
    }
}
