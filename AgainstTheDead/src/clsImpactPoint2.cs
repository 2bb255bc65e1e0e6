/*
 * Turns a template impact point into a hit marker placed in world space in front of an attacking
 * puppet, then animates and draws it as a fading, growing sprite. The constructor works out the
 * world position from the puppet's position, facing and side directions and maps the template's
 * integer impact type onto the game's enum. It also decides whether the impact needs
 * blnSparceRequired. Update is expected once per tick and shortens the remaining life while
 * widening the sprite. Draw reads that state to project the point onto the screen and fade the
 * sprite out.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace AgainstTheDead
{
    class clsImpactPoint2
    {
        /// <summary>
        /// Enemy the impact belongs to, stored as passed in, so it may be null.
        /// </summary>
        public clsNPChar npcEnemy = null;
        public Vector3 vecPoint = Vector3.Zero;
        public Vector3 vecDrawPos = Vector3.Zero;
        public int lngHitDamage = 1;
        /// <summary>
        /// Remaining ticks. Update counts it down from 12 and stops at -1, and Draw fades the
        /// sprite over the last six values.
        /// </summary>
        public int lngLiveSpan = 12;
        public int lngHitID = 0;
        public int lngAttHorzRotIndex = 0;
        /// <summary>
        /// Half the on-screen sprite width in pixels. It starts at 14 and grows by 9 per Update
        /// while drawing is on.
        /// </summary>
        public int lngHitWidthHalf = 14;
        public clsAgainstTheDeadGame.cstImpactType lngImpactType = clsAgainstTheDeadGame.cstImpactType.cstMeleeUpCentre;
        /// <summary>
        /// Stays true for the melee, hold and unknown impact types and is cleared by the
        /// constructor for every other type it recognises.
        /// </summary>
        public bool blnSparceRequired = true;
        public bool blnDraw = true;

        /// <summary>
        /// Holds the message of the last exception the constructor caught, instead of letting it
        /// propagate.
        /// </summary>
        private string strErrors = "";

        public clsImpactPoint2(clsImpactPoint oImpactPoint, clsPuppet pptPuppet, clsNPChar Enemy, int lngDamage, float dblPartialLength, int lngSourceID, bool blnShouldBeDrawn)
        {
            // The template's normal is scaled by the partial length, so a shorter partial length
            // pulls the point back toward the puppet.
            float dblMove = dblPartialLength * oImpactPoint.lngImpactNormal;

            try
            {
                npcEnemy = Enemy;
                lngHitID = lngSourceID;
                lngHitDamage = lngDamage;
                blnDraw = blnShouldBeDrawn;
                // Example: puppet at (0,0,0) facing (0,0,1), partial length 2 and normal 50 give
                // the point (0,0,100).
                vecPoint = pptPuppet.vecPosition + (dblMove * pptPuppet.vecDirection);
                // The vertical offset is added unscaled, unlike the forward and sideways offsets,
                // which both depend on dblPartialLength.
                vecPoint.Y += oImpactPoint.lngImpactDirection;
                if (oImpactPoint.lngImpactPerpendicular != 0)
                {
                    // dblMove is reused here for the sideways offset along the puppet's side
                    // direction, and that offset is only applied when the template has one.
                    dblMove = dblPartialLength * oImpactPoint.lngImpactPerpendicular;
                    vecPoint += (dblMove * pptPuppet.vecSideDir);
                }
                // Keeps the attacker's facing index at the moment of impact.
                lngAttHorzRotIndex = pptPuppet.lngHorzRotationIndex;
                blnSparceRequired = true;
                // Maps the template's integer type onto the enum case by case, so a value with no
                // case here falls through to the default.
                switch (oImpactPoint.lngImpactType)
                {
                    case (int)clsAgainstTheDeadGame.cstImpactType.cstMeleeUpCentre:
                        lngImpactType = clsAgainstTheDeadGame.cstImpactType.cstMeleeUpCentre;
                        break;
                    case (int)clsAgainstTheDeadGame.cstImpactType.cstMeleeUpLeft:
                        lngImpactType = clsAgainstTheDeadGame.cstImpactType.cstMeleeUpLeft;
                        break;
                    case (int)clsAgainstTheDeadGame.cstImpactType.cstMeleeUpRight:
                        lngImpactType = clsAgainstTheDeadGame.cstImpactType.cstMeleeUpRight;
                        break;
                    case (int)clsAgainstTheDeadGame.cstImpactType.cstMeleeMiddle:
                        lngImpactType = clsAgainstTheDeadGame.cstImpactType.cstMeleeMiddle;
                        break;
                    case (int)clsAgainstTheDeadGame.cstImpactType.cstStrikeWind:
                        lngImpactType = clsAgainstTheDeadGame.cstImpactType.cstStrikeWind;
                        blnSparceRequired = false;
                        break;
                    case (int)clsAgainstTheDeadGame.cstImpactType.cstHold:
                        lngImpactType = clsAgainstTheDeadGame.cstImpactType.cstHold;
                        break;
                    case (int)clsAgainstTheDeadGame.cstImpactType.cstHKneeKick:
                        lngImpactType = clsAgainstTheDeadGame.cstImpactType.cstHKneeKick;
                        break;
                    case (int)clsAgainstTheDeadGame.cstImpactType.cstHStrangle:
                        lngImpactType = clsAgainstTheDeadGame.cstImpactType.cstHStrangle;
                        break;
                    case (int)clsAgainstTheDeadGame.cstImpactType.cstHStrangle2:
                        lngImpactType = clsAgainstTheDeadGame.cstImpactType.cstHStrangle2;
                        break;
                    case (int)clsAgainstTheDeadGame.cstImpactType.cstWeaponReload:
                        lngImpactType = clsAgainstTheDeadGame.cstImpactType.cstWeaponReload;
                        blnSparceRequired = false;
                        break;
                    case (int)clsAgainstTheDeadGame.cstImpactType.cstOpenGate:
                        lngImpactType = clsAgainstTheDeadGame.cstImpactType.cstOpenGate;
                        blnSparceRequired = false;
                        break;
                    case (int)clsAgainstTheDeadGame.cstImpactType.cstPickItem:
                        lngImpactType = clsAgainstTheDeadGame.cstImpactType.cstPickItem;
                        blnSparceRequired = false;
                        break;
                    case (int)clsAgainstTheDeadGame.cstImpactType.cstFmStep:
                        lngImpactType = clsAgainstTheDeadGame.cstImpactType.cstFmStep;
                        blnSparceRequired = false;
                        break;
                    case (int)clsAgainstTheDeadGame.cstImpactType.cstINeedAKey:
                        lngImpactType = clsAgainstTheDeadGame.cstImpactType.cstINeedAKey;
                        blnSparceRequired = false;
                        break;
                    case (int)clsAgainstTheDeadGame.cstImpactType.cstRemoveParachute:
                        lngImpactType = clsAgainstTheDeadGame.cstImpactType.cstRemoveParachute;
                        blnSparceRequired = false;
                        break;
                    case (int)clsAgainstTheDeadGame.cstImpactType.cstPutItemOnCounter:
                        lngImpactType = clsAgainstTheDeadGame.cstImpactType.cstPutItemOnCounter;
                        blnSparceRequired = false;
                        break;
                    case (int)clsAgainstTheDeadGame.cstImpactType.cstWeaponUnload:
                        lngImpactType = clsAgainstTheDeadGame.cstImpactType.cstWeaponUnload;
                        blnSparceRequired = false;
                        break;
                    case (int)clsAgainstTheDeadGame.cstImpactType.cstMlStep:
                        lngImpactType = clsAgainstTheDeadGame.cstImpactType.cstMlStep;
                        blnSparceRequired = false;
                        break;
                    case (int)clsAgainstTheDeadGame.cstImpactType.cstBreakAsphalt:
                        lngImpactType = clsAgainstTheDeadGame.cstImpactType.cstBreakAsphalt;
                        blnSparceRequired = false;
                        break;
                    case (int)clsAgainstTheDeadGame.cstImpactType.cstDrawWeaponSnd:
                        lngImpactType = clsAgainstTheDeadGame.cstImpactType.cstDrawWeaponSnd;
                        blnSparceRequired = false;
                        break;
                    case (int)clsAgainstTheDeadGame.cstImpactType.cstUnfoldWeaponSnd:
                        lngImpactType = clsAgainstTheDeadGame.cstImpactType.cstUnfoldWeaponSnd;
                        blnSparceRequired = false;
                        break;
                    // Unknown integer types become a middle melee impact and keep
                    // blnSparceRequired true.
                    default:
                        lngImpactType = clsAgainstTheDeadGame.cstImpactType.cstMeleeMiddle;
                        break;
                }
            }
            catch (Exception eError)
            {
                strErrors = eError.Message;
            }
        }

        /// <summary>
        /// Called once per tick, this ages the impact and widens the sprite, and Draw uses the
        /// result.
        /// </summary>
        public void Update()
        {
            if (0 <= lngLiveSpan)
                lngLiveSpan--;

            if (blnDraw)
            {
                // Growth stops once the width passes 599, so the half width settles at 608 (14 + 9
                // × 66).
                if (lngHitWidthHalf < 600)
                {
                    lngHitWidthHalf += 9;
                }
            }
        }

        /// <summary>
        /// Draws nothing unless blnDraw is set, and swallows any failure so that one bad marker
        /// does not interrupt the sprite batch.
        /// </summary>
        public void Draw(Matrix mtxView, Matrix mtxProjection, Matrix mtxWorldRotation, Vector3 vecViewerPosition, Viewport vptGraphDevice, ref SpriteBatch sprSpriteMgr, ref Texture2D txtHit)
        {
            int lngHitWidthHalfAdj = 0;
            if (blnDraw)
            {
                try
                {
                    float dblAlpha = 1f;
                    // With lngLiveSpan at 3 the alpha is 3/6 = 0.5. At 0 or below the sprite is
                    // fully transparent, and from 6 upward it is opaque.
                    if (lngLiveSpan <= 0) dblAlpha = 0f;
                    else if (lngLiveSpan < 6)
                    {
                        dblAlpha = (float)lngLiveSpan / (float)6;
                    }
                    Color clrHit = new Color(1f, 1f, 1f, dblAlpha);
                    // Derives the half height from the texture's aspect ratio scaled by 0.8, using
                    // integer division. For example, a 64×64 texture with half width 14 gives
                    // (64·14·8)/(64·10) = 11.
                    lngHitWidthHalfAdj = ((txtHit.Height * lngHitWidthHalf * 8) / (txtHit.Width * 10));
                    // The point is shifted by the viewer position before projecting, so the
                    // matrices passed in are expected to be relative to the viewer.
                    vecDrawPos = vptGraphDevice.Project(vecPoint - vecViewerPosition, mtxProjection, mtxView, mtxWorldRotation);
                    // The rectangle is centred on the projected point.
                    sprSpriteMgr.Draw(txtHit,
                                    new Rectangle((int)vecDrawPos.X - lngHitWidthHalf, (int)vecDrawPos.Y - lngHitWidthHalfAdj, lngHitWidthHalf * 2, lngHitWidthHalfAdj * 2),
                                    clrHit);
                }
                catch { }
            }

        }
    }
}
