/*
 * A selectable menu window that draws a title frame through a clsBackGndWnd and lists clsMenuItem
 * choices with a cursor on the selected one. Update sizes the frame once: height from the choice
 * count, width from the widest text, centred on the centre given at construction. Draw shows the
 * choices only after the frame's curtain is out. Selection wraps around and skips items that carry
 * a trial, and ClearTrial drops trial marks and flagged items, then forces the width to be
 * refitted on the next Update.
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
    class clsMenu : IQuickWnd
    {
        #region IQuickWnds
        #region Quick Wnd Methods
        /// <summary>
        /// Always reports the select-menu type; assignments are ignored.
        /// </summary>
        public clsAgainstTheDeadGame.cstQuickWndType lngType
        {
            get
            {
                return clsAgainstTheDeadGame.cstQuickWndType.cstSelectMenu;
            }
            set
            {
                // do nothing
            }
        }

        // the Menu object's title is displayed by the backGnd, so there is no need to write it twice...

        private bool blnHasBeenResized = false;
        /// <summary>
        /// Horizontal centre from the constructor; Update recentres the frame around it after
        /// computing the width.
        /// </summary>
        private int lngOriginalCentre = 0;

        /// <summary>
        /// When false, ClearTrial leaves the choices untouched.
        /// </summary>
        public bool blnOkToClearTrial = true;


        private clsBackGndWnd wndBackGnd = null;

        /// <summary>
        /// Assignments are ignored, so the frame built in the constructor is the one always
        /// returned.
        /// </summary>
        public clsBackGndWnd wndBackground
        {
            get
            {
                return wndBackGnd;
            }
            set
            {
                //do nothing
            }
        }

        #endregion
        #region Menu-Specific methods, variables
        // selecting Menu Options
        public List<clsMenuItem> lstChoices = new List<clsMenuItem>();

        /// <summary>
        /// Index into lstChoices; SelectedUp and SelectedDown wrap it, and SetSelected falls back
        /// to 0.
        /// </summary>
        public int lngSelectedChoice = 0;
        private bool blnLocalAcceptChoice = false;
        private bool blnLocalBack = false;
        private bool blnLocalAutoAccept = false;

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

        /// <summary>
        /// With no choices, Draw sets blnAcceptChoice while this is true.
        /// </summary>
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

        // BACK And NEXT

        public clsAgainstTheDeadGame.cstMenuPhase lngPreviousPhase
        {
            get
            {
                return clsAgainstTheDeadGame.cstMenuPhase.cstMain;
            }
            set
            {
                // do nothing
            }
        }

        /// <summary>
        /// Both phase properties always report the main phase and ignore assignments.
        /// </summary>
        public clsAgainstTheDeadGame.cstMenuPhase lngNextPhase
        {
            get
            {
                return clsAgainstTheDeadGame.cstMenuPhase.cstMain;
            }
            set
            {
                // do nothing
            }
        }
        #endregion
        #endregion

        public clsMenu(clsMessage Title, int Centre, int Top)
        {

            lngOriginalCentre = Centre;
            // Only the title, centre and top are known here; height and width are filled in by the
            // first Update.
            wndBackGnd = new clsBackGndWnd(Title, Centre, Top, 50);
            wndBackGnd.lngCurtainFactor = clsAgainstTheDeadGame.cstMenuCurtainFactor;
        }


        public void Update()
        {

            int lngMaxWidth = 0;
            int lngLocalValue = 0;

            try
            {
                // Runs while the height is still no more than the title gap. Example: 3 choices
                // give cstMenuTitleGap + 3 * cstChoiceGap + 2.
                if (wndBackGnd.lngHeight <= clsAgainstTheDeadGame.cstMenuTitleGap) // processed on 1st update
                {
                    wndBackGnd.lngHeight = clsAgainstTheDeadGame.cstMenuTitleGap + (lstChoices.Count * clsAgainstTheDeadGame.cstChoiceGap) + 2;
                }

                if (!(blnHasBeenResized)) // handle a resize: to be run once...
                {
                    // Width is the larger of the title width plus 20 and each choice width plus
                    // 40. Example: centre 400 and width 300 put the left edge at 250.
                    lngMaxWidth = wndBackGnd.oTitle.lngWidth + 20; // 10 + 10 for padding before and after

                    foreach (clsMenuItem mnuOptn in lstChoices)
                    {
                        lngLocalValue = mnuOptn.Width() + 40;
                        if (lngMaxWidth < lngLocalValue)
                        {
                            lngMaxWidth = lngLocalValue;
                        }
                    }

                    wndBackGnd.lngWidth = lngMaxWidth;
                    // recentering of the menu window;
                    wndBackGnd.lngLeft = lngOriginalCentre - (lngMaxWidth / 2);

                    blnHasBeenResized = true;
                }


                // Runs every call, after any resize.
                wndBackGnd.Update();
            }
            catch (System.Exception ex)
            {
                strErrors = ex.Message;
            }
        }

        private string strErrors = "";



        /// <summary>
        /// Prefers lngOption, then lngDefault, then 0. If that choice has a trial, moves down to
        /// the next choice without one; with an empty list the indexer throws and the empty catch
        /// swallows it.
        /// </summary>
        public void SetSelected(int lngOption, int lngDefault)
        {
            if ((0 <= lngOption) && (lngOption < lstChoices.Count))
            {
                lngSelectedChoice = lngOption;
            }
            else if ((0 <= lngDefault) && (lngDefault < lstChoices.Count))
            {
                lngSelectedChoice = lngDefault;
            }
            else lngSelectedChoice = 0;

            try
            {
                if (null != lstChoices[lngSelectedChoice].oTrial) SelectedDown();
            }
            catch
            {

            }
        }

        /// <summary>
        /// True as soon as any choice has a trial or is marked for removal when it has none.
        /// </summary>
        public bool HasOptionsInTrial()
        {

            bool blnReturn = false;

            foreach (clsMenuItem mnuOption in lstChoices)
            {
                if ((mnuOption.oTrial != null))
                {
                    blnReturn = true;
                    break; 
                }
                else if (mnuOption.blnRemoveIfNoTrial)
                {
                    blnReturn = true;
                    break;
                }
            }

            return blnReturn;

        }

        public void ClearTrial()
        {

            int lngIndex = 0;

            if (blnOkToClearTrial)
            {
                // Walking backwards keeps RemoveAt from shifting indices that are still to be
                // visited.
                lngIndex = lstChoices.Count - 1;

                for (; 0 <= lngIndex; lngIndex--) // clear the list in reverse index order
                {
                    lstChoices[lngIndex].oTrial = null;
                    if (lstChoices[lngIndex].blnRemoveIfNoTrial)
                    {
                        lstChoices.RemoveAt(lngIndex);
                    }
                }


                // Lets the next Update refit the width to the remaining choices.
                blnHasBeenResized = false;
            }
        }

        public void Draw(ref SpriteBatch sprSpriteMgr, ref SpriteFont fntTitleFont, ref SpriteFont fntTextFont, ref Texture2D txtMenuBox, ref Texture2D txtTextBox, ref Texture2D txtCursor, ref Texture2D txtButtonA, ref Texture2D txtButtonB, clsMessage msgBack, clsMessage msgNext)
        {

            int i = 0;

            wndBackGnd.Draw(ref sprSpriteMgr, ref fntTitleFont, ref txtMenuBox);

            // Choices appear only once the curtain is out and both fonts are set.
            if (wndBackGnd.blnCurtainOut && null != fntTextFont && null != fntTitleFont) // option or menu list; not in fif
            {

                foreach (clsMenuItem mnuOptn in lstChoices)
                {

                    // Choices with empty text are not drawn, but i still advances, so later rows
                    // keep their slots.
                    if (!(string.IsNullOrEmpty(mnuOptn.oChoice.strMessage)))
                    {

                        if (i == lngSelectedChoice)
                        {
                            // A cursor bar 28 pixels high spans the frame width, one pixel below
                            // the row's text position.
                            sprSpriteMgr.Draw(txtCursor, new Rectangle(wndBackGnd.lngLeft, wndBackGnd.lngTop + clsAgainstTheDeadGame.cstMenuTitleGap + 1 + clsAgainstTheDeadGame.cstChoiceGap * i, wndBackGnd.lngWidth, 28), Color.White);
                        }

                        sprSpriteMgr.DrawString(fntTextFont, mnuOptn.Description(), new Vector2(wndBackGnd.lngLeft + clsAgainstTheDeadGame.cstMenuLeftTabChoice, wndBackGnd.lngTop + clsAgainstTheDeadGame.cstMenuTitleGap + (clsAgainstTheDeadGame.cstChoiceGap * i)), Color.White);
                    }
                    i++;
                }

                if (lstChoices.Count == 0)
                {
                    if (blnAutoAccept)
                    {
                        blnAcceptChoice = true;
                    }
                }


            } // end of If .Opened
            // end of menus

        }

        public void SelectedUp()
        {

            // Wraps from the first choice to the last, and recurses past choices that have a
            // trial.
            lngSelectedChoice--;
            if (lngSelectedChoice < 0) lngSelectedChoice = lstChoices.Count - 1;

            if (null != lstChoices[lngSelectedChoice].oTrial)
            {
                SelectedUp();
            }

        }

        public void SelectedDown()
        {

            // Wraps from the last choice to the first, and recurses past choices that have a
            // trial.
            lngSelectedChoice++;
            if (!(lstChoices.Count > lngSelectedChoice)) lngSelectedChoice = 0;

            if (null != lstChoices[lngSelectedChoice].oTrial)
            {
                SelectedDown();
            }

        }
    }

}
