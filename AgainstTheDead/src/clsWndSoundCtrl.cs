/*
 * A menu window for music volume. The constructor builds a background window centred on Centre and
 * adds two menu rows. Update advances only that background window. Draw shows the rows, the cursor
 * and a volume bar, but only once the window's curtain is out. SelectedUp and SelectedDown move
 * the cursor with wrap-around and skip rows whose oTrial is set. SelectedLeft and SelectedRight
 * change dblMusicVolume only on row 0, clamped to 0..1. Both phase properties give the main menu,
 * and the type, background and phase setters ignore their values.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace AgainstTheDead
{
    /// <summary>
    /// Music volume window: row 0 is the volume slider, row 1 is a blank spacer.
    /// </summary>
    class clsWndSoundCtrl : IQuickWnd
    {
        /// <summary>
        /// Created once in the constructor; the wndBackground setter discards any value assigned to
        /// it.
        /// </summary>
        clsBackGndWnd   wndBackGnd = null;

        /// <summary>
        /// These three flags are only stored and returned through the interface properties; no
        /// other code in this class sets or reads them.
        /// </summary>
        bool            blnLocalAcceptChoice = false;  // true, when an menu item has been selected
        bool            blnLocalBack = false;
        bool            blnLocalAutoAccept = false;

        /// <summary>
        /// Index of the highlighted row. It starts at 0, the volume row, and changes only in
        /// SelectedUp and SelectedDown, which wrap at both ends.
        /// </summary>
        int             lngSelectedChoice = 0;

        /// <summary>
        /// IncBGVolume and DecBGVolume keep this within 0..1, but a value assigned directly from
        /// outside is not clamped, and Draw scales the bar by it.
        /// </summary>
        public float    dblMusicVolume = 1.0f;
        public float    dblSoundFXVolume = 1.0f;

        public Texture2D txtMusicVolume = null, txtBlackFrame = null;

        public clsMessage   msgYes = null, msgNo = null;

        public List<clsMenuItem> lstChoices = new List<clsMenuItem>();

        string      strErrors = "";

        #region IQuickWnd Membres

        public clsAgainstTheDeadGame.cstQuickWndType lngType
        {
            get
            {
                return clsAgainstTheDeadGame.cstQuickWndType.cstWndSoundCtrl;
            }
            set {}
        }

        public clsBackGndWnd wndBackground
        {
            get { return wndBackGnd; }
            set {}
        }

        public bool blnAcceptChoice
        {
            get
            {
                return this.blnLocalAcceptChoice;
            }
            set
            {
                this.blnLocalAcceptChoice = value;
            }
        }
        public bool blnBack
        {
            get { return this.blnLocalBack; }
            set { this.blnLocalBack = value; }
        }
        public bool blnAutoAccept
        {
            get { return this.blnLocalAutoAccept; }
            set { this.blnLocalAutoAccept = value; }
        }

        public clsAgainstTheDeadGame.cstMenuPhase lngPreviousPhase
        {
            get { return clsAgainstTheDeadGame.cstMenuPhase.cstMain; }
            set { }
        }
        public clsAgainstTheDeadGame.cstMenuPhase lngNextPhase
        {
            get { return clsAgainstTheDeadGame.cstMenuPhase.cstMain; }
            set { }
        }

        #endregion

        public clsWndSoundCtrl(clsMessage Title, int Centre, int Top, int Width, int Height, Texture2D BlackFrame, Texture2D MusicVolume, clsMessage BackgroundMusic, clsMessage Voice, clsMessage BlankSpace, clsMessage Trial, clsMessage mYes, clsMessage mNo)
        {
            // The left edge is Centre minus half the width, so a 400-wide window with Centre 640
            // starts at x 440.
            this.wndBackGnd = new clsBackGndWnd(Title, (Centre - (Width / 2)), Top, Width);
            this.wndBackGnd.lngHeight = Height;
            // Curtain factor sets how fast the background window opens.
            this.wndBackGnd.lngCurtainFactor = clsAgainstTheDeadGame.cstMenuCurtainFactor;

            this.txtBlackFrame = BlackFrame;
            this.txtMusicVolume = MusicVolume;

            this.msgYes = mYes;
            this.msgNo = mNo;

            this.lstChoices.Clear();
            // Row 0 is the only row that the left and right keys act on.
            this.lstChoices.Add(new clsMenuItem(BackgroundMusic, null));
            // Row 1: Draw skips index 1 whatever its text is.
            this.lstChoices.Add(new clsMenuItem(BlankSpace, BlankSpace));
        }

        public void Update()
        {
            this.wndBackGnd.Update();
        }

        public void ClearTrial()
        {
            try
            {
                // Index 2 does not exist with the two rows added above, so the exception is
                // swallowed.
                this.lstChoices[2].oTrial = null;
            }
            catch { }
        }

        public void Draw(ref SpriteBatch sprSpriteMgr, ref SpriteFont fntTitleFont, ref SpriteFont fntTextFont, ref Texture2D txtMenuBox, ref Texture2D txtTextBox, ref Texture2D txtCursor, ref Texture2D txtButtonA, ref Texture2D txtButtonB, clsMessage msgBack, clsMessage msgNext)
        {
            int lngExtraLeft = this.wndBackGnd.lngLeft + 20;
            int lngExtraInTop = this.wndBackGnd.lngTop + clsAgainstTheDeadGame.cstMenuTitleGap;
            int lngExtraInLeft = this.wndBackGnd.lngLeft + this.wndBackGnd.lngWidth - (25 * 10);
            int lngExtraBottom = this.wndBackGnd.lngTop + this.wndBackGnd.lngHeight - 32;
            int lngVolume = 0, lngIndex = 0;
            string strExtraText = "";

            try
            {
                // Slider length in pixels: volume times window width less 80, so 0.5 in a 400-wide
                // window gives 160.
                lngVolume = (int)(this.dblMusicVolume * ((this.wndBackGnd.lngWidth - 80)));
                // With the two rows built by the constructor this index throws and strExtraText
                // stays empty; lngVolume is assigned first, so its value survives the caught
                // exception.
                strExtraText = this.lstChoices[2].Description();
            }
            catch { }

            try
            {
                this.wndBackGnd.Draw(ref sprSpriteMgr, ref fntTitleFont, ref txtMenuBox);

                // While the background window is still opening, only the window itself is drawn,
                // with no rows, cursor or bar.
                if (this.wndBackGnd.blnCurtainOut)
                {
                    foreach (clsMenuItem oItem in this.lstChoices)
                    {
                        // Row 1 is never drawn; it only adds vertical space.
                        if (!string.IsNullOrEmpty(oItem.oChoice.strMessage) && lngIndex != 1)
                        {
                            // The cursor spans the full window width, is 28 pixels high and sits
                            // one pixel below the row's text, stepping cstChoiceGap pixels per row
                            // index.
                            if (lngIndex == lngSelectedChoice)
                            {
                                sprSpriteMgr.Draw(txtCursor,
                                                    new Rectangle(this.wndBackGnd.lngLeft, this.wndBackGnd.lngTop + clsAgainstTheDeadGame.cstMenuTitleGap + 1 + (clsAgainstTheDeadGame.cstChoiceGap * lngIndex), this.wndBackGnd.lngWidth, 28),
                                                    Color.White);
                            }
                            if (lngIndex == 2)
                                sprSpriteMgr.DrawString(fntTextFont, strExtraText, new Vector2(this.wndBackGnd.lngLeft + clsAgainstTheDeadGame.cstMenuLeftTabChoice, this.wndBackGnd.lngTop + clsAgainstTheDeadGame.cstMenuTitleGap + (clsAgainstTheDeadGame.cstChoiceGap * lngIndex)), Color.White);
                            else
                                sprSpriteMgr.DrawString(fntTextFont, oItem.Description(), new Vector2(this.wndBackGnd.lngLeft + clsAgainstTheDeadGame.cstMenuLeftTabChoice, this.wndBackGnd.lngTop + clsAgainstTheDeadGame.cstMenuTitleGap + (clsAgainstTheDeadGame.cstChoiceGap * lngIndex)), Color.White);
                        }

                        lngIndex += 1;
                    }
                    
                    // The black frame is 2 pixels wider and taller than the volume bar, giving it
                    // a 1-pixel border.
                    sprSpriteMgr.Draw(this.txtBlackFrame,
                        new Rectangle(this.wndBackGnd.lngLeft + 39, lngExtraInTop + 32 - 1, 3 + lngVolume, 32), new Rectangle(0, 0, 2, 2), Color.White);
                    // The bar starts at cstMenuLeftTabChoice and is 1 + lngVolume wide, so at
                    // volume 0 it is still 1 pixel wide; the texture's top-left 30 by 30 area is
                    // stretched to fill it.
                    sprSpriteMgr.Draw(this.txtMusicVolume,
                        new Rectangle(this.wndBackGnd.lngLeft + clsAgainstTheDeadGame.cstMenuLeftTabChoice, lngExtraInTop + 32, 1 + lngVolume, 30), new Rectangle(0, 0, 30, 30), Color.White);
                }
            }
            catch (Exception Ex)
            {
                // An exception here skips the rest of this window's drawing for the frame, and
                // only its message is kept.
                strErrors = Ex.Message;
            }
        }

        /// <summary>
        /// Skips rows that carry a trial object; the spacer holds one, so it is skipped. If every
        /// row had one this would recurse without end.
        /// </summary>
        public void SelectedUp()
        {
            // The cursor wraps from row 0 to the last row. For example, from row 0 it goes to row
            // 1, and if row 1 has oTrial set, the recursive call lands back on row 0.
            this.lngSelectedChoice--;
            if (this.lngSelectedChoice < 0)
                this.lngSelectedChoice = this.lstChoices.Count - 1;
            if (lstChoices[this.lngSelectedChoice].oTrial != null)
                SelectedUp();
        }

        public void SelectedDown()
        {
            // Same wrap going down: past the last row it returns to 0, then skips again if that
            // row has oTrial set.
            this.lngSelectedChoice++;
            if (this.lstChoices.Count <= this.lngSelectedChoice)
                this.lngSelectedChoice = 0;
            if (lstChoices[this.lngSelectedChoice].oTrial != null)
                SelectedDown();
        }

        public void SelectedRight()
        {
            // Only row 0 reacts; index 2 and any other index do nothing.
            switch (lngSelectedChoice)
            {
                case 0:
                    IncBGVolume();
                    break;
                case 2:
                    break;
            }
        }

        public void SelectedLeft()
        {
            switch (lngSelectedChoice)
            {
                case 0:
                    DecBGVolume();
                    break;
                case 2:
                    break;
            }
        }

        void IncBGVolume()
        {
            // Steps of 0.1 clamped to 1, so float rounding cannot go past the range.
            this.dblMusicVolume += clsAgainstTheDeadGame.cstVolumeIncrement;
            // The clamp is checked after adding, so a step that overshoots lands exactly on 1.0
            // instead of being refused.
            if (1.0f < this.dblMusicVolume)
                this.dblMusicVolume = 1.0f;
        }

        void DecBGVolume()
        {
            this.dblMusicVolume -= clsAgainstTheDeadGame.cstVolumeIncrement;
            // Mirrors the ceiling: a step below zero lands on 0, so the volume term Draw adds to
            // the bar width is never negative.
            if (this.dblMusicVolume < 0.0f)
                this.dblMusicVolume = 0.0f;
        }
    }
}
