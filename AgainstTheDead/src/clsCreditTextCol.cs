/*
 * Runs a scrolling credit roll made of a list of credit texts. Update ticks every text each call
 * and, when its counter runs out, lifts the texts from the end of the list to the start and drops
 * any that reach cstToDelete. Whenever a lifted text reports that its vanishing has ended,
 * AddNextCreditText appends the next entry of a fixed sequence tracked by lngMessageIndex. The
 * list starts empty, so a caller must add the first entry or Update reports completion at once.
 * TurnOff sends all live lines into vanishing, and Draw hands the shared left line, bottom line
 * and font to each text.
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
//for debugging only

namespace AgainstTheDead
{
    class clsCreditTextCol
    {

        /// <summary>
        /// Of these transitions, this class only moves cstNew and cstNormal to cstVanishing (in
        /// TurnOff) and removes cstToDelete lines (in Update); other status changes are not made
        /// here.
        /// </summary>
        public enum cstCreditTextStatus : int
        {
            cstNew = 0,
            cstNormal = 1,
            cstVanishing = 2,
            cstToDelete = 3
        }

        public List<clsCreditText> lstCredits = new List<clsCreditText>();
        public int lngCreditCounter = 0;
        public int lngCreditPhase = 0;

        public int lngLeftLine = 400;
        public int lngBottomLine = 500;

        public int lngMessageIndex = 0;

        public bool blnTurnOff = false;

        public SpriteFont fntCreditFont = null;

        /// <summary>
        /// The anchor sits left of and below the display centre; for example, centre (640, 360)
        /// gives a left line of 520 and a bottom line of 360 + 120 - 50 = 430.
        /// </summary>
        public clsCreditTextCol(int lngDisplayCenterX, int lngDisplayCenterY, SpriteFont fntFont)
        {
            lngLeftLine = lngDisplayCenterX - 120;
            lngBottomLine = lngDisplayCenterY + 120 - 50;
            fntCreditFont = fntFont;
        }

        public bool Update()
        {
            bool blnReturn = false;

            int lngIndex = 0;
            bool blnEndVanishing = false;
            bool blnNewAdded = false;
            clsCreditText oCreditText = null;

            foreach (clsCreditText oCredit in lstCredits)
            {
                oCredit.Update();
            }

            // Lines are lifted only every fourth call: the counter runs 2, 1, 0, -1 and triggers
            // when it is below zero.
            if (0 > lngCreditCounter)
            {
                // The counter is reloaded from the game-wide constant before lifting, so the time
                // between lifts depends only on that constant.
                lngCreditCounter = clsAgainstTheDeadGame.cstCreditTextCounter;

                // Walking backwards keeps RemoveAt from shifting entries that have not been
                // visited yet. The entry at the end of the list is the one told it is newest
                // through the true argument.
                lngIndex = lstCredits.Count;
                for ( ; 0 < lngIndex; lngIndex--)
                {
                    try
                    {
                        oCreditText = lstCredits[lngIndex - 1];

                        blnEndVanishing = oCreditText.Lift(lngIndex == lstCredits.Count);
                        if (blnEndVanishing)
                        {
                            // The new entry goes to the end of the list while the loop moves
                            // toward the start, so it is not lifted in this pass. It also makes
                            // the Count comparison false for every remaining entry.
                            blnNewAdded = AddNextCreditText();
                        }

                        if (oCreditText.lngStatus == clsCreditTextCol.cstCreditTextStatus.cstToDelete)
                        {
                            lstCredits.RemoveAt(lngIndex - 1);
                        }
                    }
                    catch { }
                }
            }
            else lngCreditCounter--;

            
            // An empty list means the roll has finished; that is also the result before any entry
            // has been added.
            if (0 >= lstCredits.Count)
            {
                blnReturn = true;
            }

            return blnReturn;
        }

        public bool AddNextCreditText()
        {
            bool blnReturn = false;

            // Indices 0 to 8 each add one entry, and cases 7 and 8 pass an extra third argument.
            // From index 9 on nothing is added, true is returned, and the index stops advancing,
            // so every later call also returns true.
            switch (lngMessageIndex)
            {
                case 0:
                    lstCredits.Add(new clsCreditText("Game Design & Development", "Sam Rivera"));
                    break;
                case 1:
                    lstCredits.Add(new clsCreditText("2D Artwork & Graphics", "Sam Rivera"));
                    break;
                case 2:
                    lstCredits.Add(new clsCreditText("3D Modeling", "Sam Rivera"));
                    break;
                case 3:
                    lstCredits.Add(new clsCreditText("Puppet & Animation Engine", "Sam Rivera"));
                    break;
                case 4:
                    lstCredits.Add(new clsCreditText("Maze Engine", "Sam Rivera"));
                    break;
                case 5:
                    lstCredits.Add(new clsCreditText("Story & Script", "Sam Rivera"));
                    break;
                case 6:
                    lstCredits.Add(new clsCreditText("Music", "Sam Rivera"));
                    break;
                case 7:
                    lstCredits.Add(new clsCreditText("Web Page", "It's on Sam's TO-DO List", 2));
                    break;

                case 8:
                    lstCredits.Add(new clsCreditText("Thank you for playing", "", 5));
                    break;
                default:
                    blnReturn = true;
                    break;
            }

            if (false == blnReturn) lngMessageIndex++;
            return blnReturn;
        }

        public void TurnOff()
        {
            // The flag makes TurnOff act only once. Entries appended later by Update through
            // AddNextCreditText are not forced into vanishing.
            if (false == blnTurnOff)
            {
                blnTurnOff = true;

                foreach (clsCreditText oCredit in lstCredits)
                {
                    if (clsCreditTextCol.cstCreditTextStatus.cstNormal == oCredit.lngStatus ||
                        clsCreditTextCol.cstCreditTextStatus.cstNew == oCredit.lngStatus)
                    {
                        oCredit.lngStatus = clsCreditTextCol.cstCreditTextStatus.cstVanishing;
                    }
                }
            }
        }


        public void Draw(ref SpriteBatch sprSpriteMgr)
        {
            foreach (clsCreditText oCredit in lstCredits)
            {
                oCredit.Draw(lngLeftLine, lngBottomLine, ref sprSpriteMgr, ref fntCreditFont);
            }
        }

    }
}
