/*
 * Places a 2D background sprite on screen with a parallax shift and draws it with a grey fade.
 * vecOriginalPos holds the base offset, and its Z component is a multiplier on the screen's
 * central point. Update turns these into vecPosition, which Draw then reads, so Update must run
 * before Draw for the current view to show. A sky item, set up by SetAsSky, also draws a second
 * sprite that is placed horizontally by vecPosition.Z and turns the opposite way.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace AgainstTheDead
{
    class clsBackGndItem
    {
        public Vector3 vecOriginalPos   = Vector3.Zero;
        public Vector3 vecPosition      = Vector3.Zero;
        public Texture2D txtSprite      = null;
        public Texture2D txtSpriteB     = null;
        public bool blnIsSky            = false;
        int lngSpriteWidth              = 0;
        int lngSpriteWidthHalf          = 0;
        int lngSpriteHeight             = 0;
        int lngSpriteHeightHalf         = 0;


        public clsBackGndItem(Vector3 OriginalPos, Texture2D Sprite)
        {
            SetThisBGItem(OriginalPos, Sprite);
        }







        public clsBackGndItem(Vector3 OriginalPos, Texture2D Sprite, bool blnSubstractSpriteHeight)
        {
            // SetThisBGItem must run first because it fills lngSpriteHeightHalf; a 64-pixel-high
            // sprite then has its base Y raised by 32.
            SetThisBGItem(OriginalPos, Sprite);

            if (blnSubstractSpriteHeight)
            {
                vecOriginalPos.Y = vecOriginalPos.Y + lngSpriteHeightHalf;
            }
        }








        void SetThisBGItem(Vector3 OriginalPos, Texture2D Sprite)
        {
            // Copies the position and caches the whole and half sprite sizes, where integer
            // halving drops the odd pixel (width 101 gives 50); Sprite is dereferenced here, so a
            // null texture throws.
            vecOriginalPos = Vector3.Zero + OriginalPos;

            txtSprite = Sprite;
            lngSpriteWidth = Sprite.Width;
            lngSpriteWidthHalf = lngSpriteWidth / 2;
            lngSpriteHeight = Sprite.Height;
            lngSpriteHeightHalf = lngSpriteHeight / 2;
        }


        public void SetAsSky(Texture2D SpriteB, int lngFullRound)
        {
            txtSpriteB = SpriteB;
            blnIsSky = true;
            // The multiplier becomes sprite width over four times lngFullRound, for example 1024 /
            // (64 * 4) = 4; the division is in float, so a zero lngFullRound gives infinity rather
            // than an exception.
            vecOriginalPos.Z = ((float) lngSpriteWidth) / 
                                (float) (lngFullRound *4);
        }







        public bool Update(Vector3 vecCentralScreenPnt)
        {
            bool blnReturn = true;
            float dblElevation = 0f;

            // Each axis is the central point scaled by the multiplier plus the base offset: with
            // multiplier 0.5, base X 100 and central X 40, X becomes 120.
            vecPosition.X = vecCentralScreenPnt.X * vecOriginalPos.Z + vecOriginalPos.X;
            if (!blnIsSky)
            {
                vecPosition.Y = vecCentralScreenPnt.Y * vecOriginalPos.Z + vecOriginalPos.Y + dblElevation;
            }
            else
            {
                vecPosition.Y = vecCentralScreenPnt.Y * vecOriginalPos.Z + vecOriginalPos.Y;
                // For a sky, the back sprite's horizontal place is the central point's Z scaled by
                // the same multiplier and offset by the base X.
                vecPosition.Z = vecCentralScreenPnt.Z * vecOriginalPos.Z + vecOriginalPos.X;
            }

            return blnReturn;
        }








        public void Draw(int lngDisplayCenterX, int lngDisplayCenterY, float dblWorldRotation,
                            int lngCurtainIndex, bool blnDrawFront, bool blnDrawBack, 
                                                    ref SpriteBatch sprSpriteMgr)
        {
            int lngPosX = (int)vecPosition.X;
            int lngPosY = (int)vecPosition.Y;
            int lngPosZ = (int)vecPosition.Z;
            int lngSprtWHalf = lngSpriteWidthHalf;
            int lngSprtHHalf = lngSpriteHeightHalf;
            int lngDisplayCenter2X = 2 * lngDisplayCenterX;
            int lngDisplayCenter2Y = 2 * lngDisplayCenterY;
            int lngIndex = 255;
            byte bytColor = 0;
            Color clsColor = Color.White;


            // Once the curtain index reaches cstCurtainCounter the colour stays white; below that
            // the grey rises linearly, so with a counter of 32 an index of 16 gives 256*16/32 =
            // 128, and the clamp keeps the byte within 0 to 255.
            if (lngCurtainIndex < clsAgainstTheDeadGame.cstCurtainCounter)
            {
                lngIndex = 256 * lngCurtainIndex / clsAgainstTheDeadGame.cstCurtainCounter;
                if (!(256 > lngIndex)) { lngIndex = 255; }
                else if (lngIndex < 0) { lngIndex = 0; };

                try
                {
                    bytColor = (byte)lngIndex;
                }
                catch
                {
                    bytColor = 255;
                }
                clsColor = new Color(bytColor, bytColor, bytColor);
            }

            //* Back First, if needed
            if (blnIsSky && blnDrawBack != false && txtSpriteB != null)
            {
                // The half-size terms cancel, so the sprite's centre lands at display centre plus
                // position, and the origin at the texture centre makes it rotate about that point;
                // the back sprite uses vecPosition.Z and the negated rotation.
                sprSpriteMgr.Draw(txtSpriteB,
                        new Rectangle(lngDisplayCenterX + lngPosZ - lngSpriteWidthHalf + lngSprtWHalf,
                                    lngDisplayCenterY + lngPosY - lngSpriteHeightHalf + lngSprtHHalf,
                                    lngSpriteWidth, lngSpriteHeight),
                                    null, //* OK
                                    clsColor,
                                    -dblWorldRotation, //*orientation
                                    new Vector2(lngSprtWHalf, lngSprtHHalf), //* rotation around this
                                    SpriteEffects.None, //*no effects
                                    1f); //* layer depth
            }


            if (blnDrawFront)
            {
                sprSpriteMgr.Draw(txtSprite,
                        new Rectangle(lngDisplayCenterX + lngPosX - lngSpriteWidthHalf + lngSprtWHalf,
                                    lngDisplayCenterY + lngPosY - lngSpriteHeightHalf + lngSprtHHalf,
                                    lngSpriteWidth, lngSpriteHeight),
                                    null, //* OK
                                    clsColor,
                                    dblWorldRotation, //*orientation
                                    new Vector2(lngSprtWHalf, lngSprtHHalf), //* rotation around this
                                    SpriteEffects.None, //*no effects
                                    1f); //* layer depth
            }
        }
    }
    //* END: class clsBackGndItem
}
