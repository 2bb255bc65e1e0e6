/*
 * Animates one credit entry, a heading line over an indented value line, that fades in, rises from
 * a bottom line and fades out. Status moves New to Normal in Update, Normal to Vanishing in Lift,
 * and Vanishing to ToDelete in Update, so both must be called each frame for an entry to finish.
 * Lift's result tells the caller when the last entry has risen far enough for the next one to
 * start.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AgainstTheDead
{
    class clsCreditText
    {
        public string strName = "";
        public string strValue = "";
        public int lngHeight = 0;
        /// <summary>
        /// The fade index starts at 25 (cstCreditLowestCurtain) and climbs to 75 for full brightness.
        /// </summary>
        public int lngCurtainIndex = clsAgainstTheDeadGame.cstCreditLowestCurtain;
        public int lngLineSpacing = 0;
        public clsCreditTextCol.cstCreditTextStatus lngStatus = clsCreditTextCol.cstCreditTextStatus.cstNew;

        public clsCreditText(string Name, string Value)
        {
            strName = Name;
            strValue = Value;
        }
        
        /// <summary>
        /// LineSpacing is stored minus one as extra gap rows for Lift: 1 adds none, 3 adds two, and
        /// zero or less keeps 0.
        /// </summary>
        public clsCreditText(string Name, string Value, int LineSpacing)
        {
            strName = Name;
            strValue = Value;
            if (0 < LineSpacing)
                lngLineSpacing = LineSpacing - 1;
        }

        /// <summary>
        /// Only Normal entries move, 2 pixels per call, so they reach the 240-pixel ceiling after
        /// 120 calls and then switch to Vanishing. True is returned only for the last entry once
        /// lngHeight exceeds (cstCreditNewTextLimit + lngLineSpacing) text rows, and on each later
        /// call until it stops rising.
        /// </summary>
        public bool Lift(bool blnLast)
        {
            bool blnRet = false;

            if (lngStatus == clsCreditTextCol.cstCreditTextStatus.cstNormal)
            {
                if (lngHeight < (100 + 32 + 8 + 100))
                {
                    lngHeight += 2;
                    if (blnLast)
                    {
                        if ((clsAgainstTheDeadGame.cstCreditNewTextLimit + lngLineSpacing) * clsAgainstTheDeadGame.cstCreditTextHeight < lngHeight)
                        {
                            blnRet = true;
                        }
                    }
                }
                else
                    lngStatus = clsCreditTextCol.cstCreditTextStatus.cstVanishing;
            }
            return blnRet;
        }

        /// <summary>
        /// New entries brighten one step per call until the index reaches cstCurtainCounter;
        /// Vanishing ones darken one step per call down to cstCreditLowestCurtain, then become
        /// ToDelete.
        /// </summary>
        public void Update()
        {
            switch (lngStatus)
            {
                case clsCreditTextCol.cstCreditTextStatus.cstNew:
                    lngCurtainIndex += 1;
                    if (clsAgainstTheDeadGame.cstCurtainCounter <= lngCurtainIndex)
                    {
                        lngStatus = clsCreditTextCol.cstCreditTextStatus.cstNormal;
                    }
                    break;
                case clsCreditTextCol.cstCreditTextStatus.cstVanishing:
                    if (clsAgainstTheDeadGame.cstCreditLowestCurtain < lngCurtainIndex)
                        lngCurtainIndex -= 1;
                    else
                        lngStatus = clsCreditTextCol.cstCreditTextStatus.cstToDelete;
                    break;
            }
        }

        public void Draw(int lngLeftLine, int lngBottomLine, ref SpriteBatch sprSpriteMgr, ref SpriteFont fntCreditFont)
        {
            float Ratio = 1.0f, ColorSlice = 0.8f;
            Vector2 Position01 = new Vector2(0f, 0f), Displacement = new Vector2(2f, 2f);
            Color BackColor = new Color(0, 0, 0, 191);

            if (lngStatus != clsCreditTextCol.cstCreditTextStatus.cstToDelete)
            {
                // Ratio is the brightness fraction, 1.0 once the index reaches cstCurtainCounter;
                // an index at half the counter gives Ratio 0.5 and ColorSlice 0.4, so the heading
                // is tinted blue.
                if (lngCurtainIndex < clsAgainstTheDeadGame.cstCurtainCounter)
                {
                    Ratio = (float)lngCurtainIndex / (float)clsAgainstTheDeadGame.cstCurtainCounter;
                }

                if (0 < Ratio)
                {
                    ColorSlice = Ratio * 0.8f;

                    //Credit Type
                    Position01.X = lngLeftLine;
                    Position01.Y = lngBottomLine - lngHeight;
                    sprSpriteMgr.DrawString(fntCreditFont, strName, Position01 + Displacement, BackColor);
                    sprSpriteMgr.DrawString(fntCreditFont, strName, Position01, new Color(ColorSlice, ColorSlice, Ratio, 1.0f));
                    //Credit Value
                    Position01.X = lngLeftLine + 32;
                    Position01.Y = lngBottomLine - lngHeight + clsAgainstTheDeadGame.cstCreditTextHeight;
                    sprSpriteMgr.DrawString(fntCreditFont, strValue, Position01 + Displacement, BackColor);
                    sprSpriteMgr.DrawString(fntCreditFont, strValue, Position01, new Color(Ratio, Ratio, Ratio, 1.0f));
                }
            }
        }
    }
}
