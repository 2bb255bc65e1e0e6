/*
 * Runs a small settings window for turning sensitivity: a titled frame, one adjustable value shown
 * both as text and as a horizontal bar, and a blank row. Left and right input change
 * lngTurnDegreesDiv2 within the game's minimum and maximum. Up and down move the highlighted row,
 * skipping rows that carry an oTrial. Draw renders the rows and the bar only once the background
 * window's curtain is out. The accept, back and phase values are only stored here, for whatever
 * code drives the window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace AgainstTheDead
{
    class clsWndTurnCtrl : IQuickWnd
    {
        /// <summary>
        /// The window type is fixed and the setter ignores assignments; wndBackground likewise
        /// always returns the window built in the constructor.
        /// </summary>
        public clsAgainstTheDeadGame.cstQuickWndType lngType { get { return clsAgainstTheDeadGame.cstQuickWndType.cstWndTurnCtrl; } set { } }

        public clsBackGndWnd wndBackground { get { return wndBackGnd; } set { } }

        public bool blnAcceptChoice
        {
            get { return blnLocalAcceptChoice; }
            set { blnLocalAcceptChoice = value; }
        }

        public bool blnBack
        {
            get { return blnLocalBack; }
            set { blnLocalBack = value; }
        }

        public bool blnAutoAccept
        {
            get { return blnLocalAutoAccept; }
            set { blnLocalAutoAccept = value; }
        }

        public clsAgainstTheDeadGame.cstMenuPhase lngPreviousPhase
        {
            get { return lngLocalPreviousPhase; }
            set { lngLocalPreviousPhase = value; }
        }

        public clsAgainstTheDeadGame.cstMenuPhase lngNextPhase
        {
            get { return lngLocalNextPhase; }
            set { lngLocalNextPhase = value; }
        }

        clsBackGndWnd wndBackGnd = null;
        bool blnLocalAcceptChoice = false;
        bool blnLocalBack = false;
        bool blnLocalAutoAccept = false;
        /// <summary>
        /// Index into lstChoices of the highlighted row; it starts on the sensitivity row.
        /// </summary>
        int lngSelectedChoice = 0;
        clsAgainstTheDeadGame.cstMenuPhase lngLocalPreviousPhase = clsAgainstTheDeadGame.cstMenuPhase.cstMain;
        clsAgainstTheDeadGame.cstMenuPhase lngLocalNextPhase = clsAgainstTheDeadGame.cstMenuPhase.cstMain;

        /// <summary>
        /// The current sensitivity, shown after the first row's caption and used to size the bar;
        /// IncSensitivity and DecSensitivity clamp it to cstTurnDegreesMinDiv2 and
        /// cstTurnDegreesMaxDiv2.
        /// </summary>
        public int lngTurnDegreesDiv2 = 0x8;
        public Texture2D txtTurnDegrees = null;
        public Texture2D txtBlackFrame = null;
        public List<clsMenuItem> lstChoices = new List<clsMenuItem>();

        string strErrors = "";

        public clsWndTurnCtrl(clsMessage Title, int Centre, int Top, int Width, int Height, Texture2D BlackFrame,
            Texture2D TurnDegrees, clsMessage TurnSensitivity, clsMessage BlankSpace)
        {
            // The window is centred on Centre, so its left edge is Centre minus half the width;
            // for Centre 640 and Width 400 it starts at 440.
            wndBackGnd = new clsBackGndWnd(Title, Centre - Width / 2, Top, Width);
            wndBackGnd.lngHeight = Height;
            wndBackGnd.lngCurtainFactor = clsAgainstTheDeadGame.cstMenuCurtainFactor;

            txtBlackFrame = BlackFrame;
            txtTurnDegrees = TurnDegrees;
            lstChoices.Clear();
            // Row 0 holds the sensitivity caption; row 1 is built from the blank-space message.
            lstChoices.Add(new clsMenuItem(TurnSensitivity, null));
            lstChoices.Add(new clsMenuItem(BlankSpace, BlankSpace));
        }

        public void Update()
        {
            wndBackGnd.Update();
        }

        public void ClearTrial()
        {
        }

        public void Draw(ref SpriteBatch sprSpriteMgr, ref SpriteFont fntTitleFont, ref SpriteFont fntTextFont, ref Texture2D txtMenuBox, ref Texture2D txtTextBox,
            ref Texture2D txtCursor, ref Texture2D txtButtonA, ref Texture2D txtButtonB, clsMessage msgBack, clsMessage msgNext)
        {
            int lngTop = 0;
            int lngItemIndex = 0;
            int lngBarWidth = 0;
            string strBlankSpace = "";

            lngTop = wndBackGnd.lngTop + clsAgainstTheDeadGame.cstMenuTitleGap;

            try
            {
                // The bar width scales linearly with the value across the allowed range, using the
                // window width less 80 pixels. Multiplying before the integer division keeps
                // precision. For a 480-wide window and a value halfway between minimum and
                // maximum, the bar is 400 * 1 / 2 = 200 pixels.
                lngBarWidth = (wndBackGnd.lngWidth - 80) * (lngTurnDegreesDiv2 - clsAgainstTheDeadGame.cstTurnDegreesMinDiv2) / (clsAgainstTheDeadGame.cstTurnDegreesMaxDiv2 - clsAgainstTheDeadGame.cstTurnDegreesMinDiv2);
                strBlankSpace = lstChoices[2].Description();
            }
            catch 
            {
            }

            try
            {
                wndBackGnd.Draw(ref sprSpriteMgr, ref fntTitleFont, ref txtMenuBox);
                // While the curtain is still moving, only the background window's own drawing
                // happens.
                if (wndBackGnd.blnCurtainOut)
                {
                    foreach (clsMenuItem item in lstChoices)
                    {
                        // Rows with an empty message are skipped, and row 1 is never drawn.
                        // lngItemIndex still advances for every row, so each row's position stays
                        // fixed by its index.
                        if (!string.IsNullOrEmpty(item.oChoice.strMessage) && (lngItemIndex != 1))
                        {
                            if (lngItemIndex == lngSelectedChoice)
                            {
                                // The highlight spans the full window width and is 28 pixels tall,
                                // one pixel below the row's text position.
                                sprSpriteMgr.Draw(txtCursor, new Rectangle(wndBackGnd.lngLeft, wndBackGnd.lngTop + clsAgainstTheDeadGame.cstMenuTitleGap + 1 + clsAgainstTheDeadGame.cstChoiceGap * lngItemIndex, wndBackGnd.lngWidth, 28), Color.White);
                            }

                            if (lngItemIndex == 2)
                            {
                                sprSpriteMgr.DrawString(fntTextFont, strBlankSpace, new Vector2(wndBackGnd.lngLeft + clsAgainstTheDeadGame.cstMenuLeftTabChoice, wndBackGnd.lngTop + clsAgainstTheDeadGame.cstMenuTitleGap + clsAgainstTheDeadGame.cstChoiceGap * lngItemIndex), Color.White);
                            }
                            else
                            {
                                sprSpriteMgr.DrawString(fntTextFont, item.Description() + ": " + lngTurnDegreesDiv2.ToString(), new Vector2(wndBackGnd.lngLeft + clsAgainstTheDeadGame.cstMenuLeftTabChoice, wndBackGnd.lngTop + clsAgainstTheDeadGame.cstMenuTitleGap + clsAgainstTheDeadGame.cstChoiceGap * lngItemIndex), Color.White);
                            }
                        }
                        lngItemIndex++;
                    }

                    // The frame stretches a 2x2 corner of txtBlackFrame so it sits one pixel
                    // outside the bar on every side. The bar itself is at least one pixel wide,
                    // even at the minimum value.
                    sprSpriteMgr.Draw(txtBlackFrame, new Rectangle(wndBackGnd.lngLeft + clsAgainstTheDeadGame.cstMenuLeftTabChoice - 1, lngTop + 32 - 1, 3 + lngBarWidth, 32), new Rectangle(0, 0, 2, 2), Color.White);
                    sprSpriteMgr.Draw(txtTurnDegrees, new Rectangle(wndBackGnd.lngLeft + clsAgainstTheDeadGame.cstMenuLeftTabChoice, lngTop + 32, 1 + lngBarWidth, 30), new Rectangle(0, 0, 30, 30), Color.White);
                }
            }
            catch (Exception excError)
            {
                // Drawing errors are kept in strErrors rather than passed to the caller.
                strErrors = excError.Message;
            }
        }

        /// <summary>
        /// Moves the highlight up, wrapping from the first row to the last, and recurses past any
        /// row whose oTrial is set.
        /// </summary>
        public void SelectedUp()
        {
            lngSelectedChoice--;
            if (lngSelectedChoice < 0) lngSelectedChoice = lstChoices.Count - 1;
            if (lstChoices[lngSelectedChoice].oTrial != null) SelectedUp();
        }

        public void SelectedDown()
        {
            lngSelectedChoice++;
            if (lngSelectedChoice >= lstChoices.Count) lngSelectedChoice = 0;
            if (lstChoices[lngSelectedChoice].oTrial != null) SelectedDown();
        }

        /// <summary>
        /// Only the sensitivity row reacts to right and left input; other rows ignore it.
        /// </summary>
        public void SelectedRight()
        {
            switch (lngSelectedChoice)
            {
                case 0x0: IncSensitivity(); break;
            }
        }

        public void SelectedLeft()
        {
            switch (lngSelectedChoice)
            {
                case 0x0: DecSensitivity(); break;
            }
        }

        /// <summary>
        /// Raises the value by one up to the maximum; a value already at or above the maximum is
        /// set back to it.
        /// </summary>
        private void IncSensitivity()
        {
            if (lngTurnDegreesDiv2 < clsAgainstTheDeadGame.cstTurnDegreesMaxDiv2)
            {
                lngTurnDegreesDiv2++;
            }
            else lngTurnDegreesDiv2 = clsAgainstTheDeadGame.cstTurnDegreesMaxDiv2;
        }
        
        /// <summary>
        /// Mirrors IncSensitivity toward the minimum, so an out-of-range low value snaps back to
        /// it.
        /// </summary>
        private void DecSensitivity()
        {
            if (lngTurnDegreesDiv2 > clsAgainstTheDeadGame.cstTurnDegreesMinDiv2)
            {
                lngTurnDegreesDiv2--;
            }
            else lngTurnDegreesDiv2 = clsAgainstTheDeadGame.cstTurnDegreesMinDiv2;
        }
    }
}
