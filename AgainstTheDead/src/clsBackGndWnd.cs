/*
 * Draws a menu panel that first unrolls downward as a stretched texture and then, once open, as a
 * nine-slice frame with a title line. Update advances the curtain height by lngCurtainFactor per
 * call and sets blnCurtainOut once the height reaches lngHeight. Draw reads that height and flag,
 * so Update must run before Draw in each frame. Position and size are public and are read on every
 * Draw, so changing them takes effect at once. An exception while drawing is caught and its
 * message kept in strErrors.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Design;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;

namespace AgainstTheDead
{
    /// <summary>
    /// Menu panel that unrolls downward and, once fully open, is drawn as a nine-slice frame from
    /// the box texture.
    /// </summary>
    internal class clsBackGndWnd
    {
        /// <summary>
        /// Size in pixels of each square corner cut from the box texture; the same size is used on
        /// screen, so corners are never scaled.
        /// </summary>
        private const int cstCorner = 12;
        public clsMessage oTitle = new clsMessage(100, "");
        private int lngLocalLeft = 200;
        public int lngTop = 300;
        private int lngLocalWidth = 400;
        public int lngHeight = 0;
        /// <summary>
        /// Grows by lngCurtainFactor per Update and nothing in this class lowers it, so the unroll
        /// runs once; if lngHeight is raised later, the curtain carries on from its current height.
        /// </summary>
        private int lngCurtainIndex = 0;
        /// <summary>
        /// Starts at 1, so a Draw before the first Update shows a one-pixel strip.
        /// </summary>
        private int lngCurtainHeight = 1;
        public bool blnCurtainOut = false;
        public int lngCurtainFactor = 15;
        private string strErrors = "";

        public clsBackGndWnd(clsMessage Title, int Left, int Top, int Width)
        {
            oTitle = Title;
            lngLocalLeft = Left;
            lngTop = Top;
            lngLocalWidth = Width;
        }

        public int lngLeft
        {
            get { return (lngLocalLeft); }
            set { ;  lngLocalLeft = value; }
        }

        public int lngWidth
        {
            get { return (lngLocalWidth); }
            set { ;  lngLocalWidth = value; }
        }

        public void Update()
        {
            // Curtain grows by lngCurtainFactor pixels per call until it reaches lngHeight; panels
            // 10 pixels high or less never count as open.
            lngCurtainHeight = 1 + lngCurtainIndex;
            // Example with lngHeight 100 and factor 15: the computed height runs 1, 16, 31 up to
            // 91, and the eighth call gives 106, which is not below 100, so the panel counts as
            // open.
            if (lngCurtainHeight < lngHeight)
            {
                lngCurtainIndex += lngCurtainFactor;
                // Cleared here too, so raising lngHeight after the panel has opened sends Draw
                // back to the stretched strip until the curtain catches up.
                blnCurtainOut = false;
            }
            else
                if (10 < lngHeight)
            {
                blnCurtainOut = true;
            }
        }

        public void Draw(ref SpriteBatch sprSpriteMgr, ref SpriteFont fntTitleFont, ref Texture2D txtBoxMenu)
        {
            // Uses the curtain height from the last Update, which can pass lngHeight by up to
            // lngCurtainFactor minus 1 pixels; the nine-slice branch below uses lngHeight instead.
            Rectangle TargetRect = new Rectangle(lngLeft, lngTop, lngWidth, lngCurtainHeight);
            Rectangle SourceRect;
            Vector2 vec2NewPos = Vector2.Zero;
            try
            {
                if (blnCurtainOut == false)
                {
                    // While unrolling the whole texture is stretched over the current curtain
                    // height.
                    sprSpriteMgr.Draw(txtBoxMenu, TargetRect, Color.White);
                }
                else
                {
                    // Corners are copied unscaled, edges are stretched along one axis and the
                    // middle along both; the texture and the panel must each be larger than 2
                    // cstCorner.
                    vec2NewPos.X = lngLeft;
                    vec2NewPos.Y = lngTop;
                    SourceRect = new Rectangle(0, 0, cstCorner, cstCorner);     // Top Left Corner
                    sprSpriteMgr.Draw(txtBoxMenu, vec2NewPos, SourceRect, Color.White);
                    // The right corner starts cstCorner pixels before the right edge, both on
                    // screen and in the texture; e.g. left 200 and width 400 put it at X 588.
                    vec2NewPos.X = vec2NewPos.X + (lngWidth - cstCorner);
                    SourceRect.X = SourceRect.X + (txtBoxMenu.Width - cstCorner);
                    sprSpriteMgr.Draw(txtBoxMenu, vec2NewPos, SourceRect, Color.White);     // Top Right Corner
                    vec2NewPos.X = lngLeft;
                    SourceRect.X = 0;
                    // The bottom corners repeat the same X steps, with Y moved to cstCorner above
                    // the bottom edge of the panel and of the texture.
                    vec2NewPos.Y = vec2NewPos.Y + (lngHeight - cstCorner);
                    SourceRect.Y = SourceRect.Y + (txtBoxMenu.Height - cstCorner);
                    sprSpriteMgr.Draw(txtBoxMenu, vec2NewPos, SourceRect, Color.White);     // Bottom Left Corner
                    vec2NewPos.X = vec2NewPos.X + (lngWidth - cstCorner);
                    SourceRect.X = SourceRect.X + (txtBoxMenu.Width - cstCorner);
                    sprSpriteMgr.Draw(txtBoxMenu, vec2NewPos, SourceRect, Color.White);     // Bottom Right Corner
                    // The top and bottom lines take the strip between the corners along the
                    // texture's edge and stretch it to the panel width minus both corners.
                    SourceRect.X = cstCorner;
                    SourceRect.Y = 0;
                    SourceRect.Width = txtBoxMenu.Width - (cstCorner * 2);
                    SourceRect.Height = cstCorner;
                    TargetRect = new Rectangle(lngLeft + cstCorner, lngTop, lngWidth - (cstCorner * 2), cstCorner);
                    sprSpriteMgr.Draw(txtBoxMenu, TargetRect, SourceRect, Color.White);     // top line
                    TargetRect.Y = TargetRect.Y + (lngHeight - cstCorner);
                    SourceRect.Y = SourceRect.Y + (txtBoxMenu.Height - cstCorner);
                    sprSpriteMgr.Draw(txtBoxMenu, TargetRect, SourceRect, Color.White);     // bottom line
                    // The middle keeps the X and Width of the top line and changes only Y and
                    // Height.
                    TargetRect.Y = lngTop + cstCorner;
                    SourceRect.Y = cstCorner;
                    TargetRect.Height = lngHeight - (cstCorner * 2);
                    SourceRect.Height = txtBoxMenu.Height - (cstCorner * 2);
                    sprSpriteMgr.Draw(txtBoxMenu, TargetRect, SourceRect, Color.White);     // middle
                    // The sides reuse the Y and Height set for the middle, on screen and in the
                    // texture, so this block must stay after it.
                    SourceRect.X = 0;
                    SourceRect.Y = cstCorner;
                    SourceRect.Width = cstCorner;
                    TargetRect.X = lngLeft;
                    TargetRect.Y = lngTop + cstCorner;
                    TargetRect.Width = cstCorner;
                    sprSpriteMgr.Draw(txtBoxMenu, TargetRect, SourceRect, Color.White);     // left side
                    TargetRect.X = TargetRect.X + (lngWidth - cstCorner);
                    SourceRect.X = SourceRect.X + (txtBoxMenu.Width - cstCorner);
                    sprSpriteMgr.Draw(txtBoxMenu, TargetRect, SourceRect, Color.White);     // right side
                }
                // The title is drawn only after the curtain is fully open.
                if (lngHeight <= lngCurtainHeight)
                {
                    if (10 < lngHeight)
                    {
                        // Without a font only the title is skipped; the frame has already been
                        // drawn.
                        if (fntTitleFont != null)
                        {
                            sprSpriteMgr.DrawString(fntTitleFont, oTitle.strMessage, new Vector2(lngLeft + clsAgainstTheDeadGame.cstMenuLeftTabTitle, lngTop + 2), Color.White);
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                // The rest of this frame's draw calls are skipped, and the message is kept in
                // strErrors instead of being passed on.
                strErrors = exp.Message;
            }
        }
    }
}
