/*
 * Simulates a strand of hair as a chain of links hanging from a base that follows the puppet.
 * Setting lngHairType decides whether link scales are fixed and whether random turbulence is
 * allowed. PostLoad then derives the strand height and the range of links that turbulence may hit,
 * so it must run after lstLinks is filled. Each Update integrates a swing from the puppet's
 * horizontal turn, takes a second angle from the puppet's speed, may kick two random links, and
 * spreads both angles along the chain so each link rotates relative to its parent. SetMinScales
 * stretches non-fixed links by how far their up axis leans from vertical.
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
    class clsHair
    {
        public clsAgainstTheDeadGame.cstHairType lngHairType 
        { 
            get {return lngLocalHairType; }
            // NothingSpecial and unknown values get fixed scale and no turbulence, and Braid01
            // keeps fixed scale with turbulence. LongHair03, LongHair04 and PonyTail02 get both
            // per-frame rescaling and turbulence.
            set 
            { 
                lngLocalHairType = value;
                switch (lngLocalHairType)
                {
                    case clsAgainstTheDeadGame.cstHairType.cstNothingSpecial:
                        blnFixedScale = true;
                        blnHasTurbulence = false;
                        break;

                    case clsAgainstTheDeadGame.cstHairType.cstBraid01:
                        blnFixedScale = true;
                        blnHasTurbulence = true;
                        break;

                    case clsAgainstTheDeadGame.cstHairType.cstLongHair03:
                        blnFixedScale = false;
                        blnHasTurbulence = true;
                        break;

                    case clsAgainstTheDeadGame.cstHairType.cstLongHair04:
                        blnFixedScale = false;
                        blnHasTurbulence = true;
                        break;

                    case clsAgainstTheDeadGame.cstHairType.cstPonyTail02:
                        blnFixedScale = false;
                        blnHasTurbulence = true;
                        break;

                    default:
                        blnFixedScale = true;
                        blnHasTurbulence = false;
                        break;    
                }
           } 
        }

        /// <summary>
        /// The initializer bypasses the setter, so a new instance reports LongHair03 but has
        /// blnFixedScale and blnHasTurbulence both false until lngHairType is assigned.
        /// </summary>
        private clsAgainstTheDeadGame.cstHairType lngLocalHairType = clsAgainstTheDeadGame.cstHairType.cstLongHair03;
        private bool blnFixedScale = false;
        public int lngRootIndex = 0;
        public int lngParentIndex = 0;
        public bool blnAddTurbulence = false;
        private bool blnHasTurbulence = false;
        public int lngPreviousPuppetHorzRotIndex = 0;
        private float dblFullHeight = 5f;

        /// <summary>
        /// Swing state carried between Update calls: accumulated swing, its speed and the last
        /// acceleration, all as integers in the units Update works in.
        /// </summary>
        private int lngTotalHorzRotationPct = 0;
        private int lngTotalHorzRotationSpeedPct = 0;
        private int lngTotalHorzRotationAccelPct = 0;
        /// <summary>
        /// Exclusive upper link index for random turbulence kicks, set in PostLoad to 70% of the
        /// link count.
        /// </summary>
        private int lngTurbulenceMaxLink = 0;

        /// <summary>
        /// A virtual parent for link 0 with parent index -1; each Update resets its axis to
        /// mtxStartAxis and its end to the given position.
        /// </summary>
        private clsHairLink lnkBase = new clsHairLink("Base", Vector3.Zero, -1);

        public Matrix mtxStartAxis = Matrix.Identity;
        public List<clsHairLink> lstLinks = new List<clsHairLink>();

        //==============================
        // Post Load
        //==============================
        public void PostLoad(ref clsDirectionMgr dirMgrHelper)
        {
            SetMinScales();

            //ajust max height
            dblFullHeight = 5f;
            foreach(clsHairLink oLink in lstLinks)
            {
                // Subtracting Y offsets means links that point downward lengthen the strand:
                // offsets -1, -1.5 and -2 give 5 + 4.5 = 9.5. Upward offsets could shrink it,
                // which the clamp below stops at 5.
                dblFullHeight -= oLink.vecOffset.Y;
            }
            if (5f > dblFullHeight) dblFullHeight = 5f;

            if (true == blnHasTurbulence)
            {
                // Integer math needs at least six links to keep turbulence: 6 gives 42 / 10 = 4,
                // while 5 gives 35 / 10 = 3, which switches it off.
                this.lngTurbulenceMaxLink = (lstLinks.Count * 7) / 10;
                if (3 >= lngTurbulenceMaxLink) blnHasTurbulence = false;
            }
        }

        //==============================
        // Update
        //==============================
        public bool Update(Vector3 vecPositionEnd, int lngPuppetHorzRotIndex, float dblTransHorzRotIndex, ref clsDirectionMgr dirMgrHelper, float dblPuppetSpeed, ref Random rndRandomMgr)
        {
            bool blnReturn = false;
            int lngIndexA = 0;
            int lngIndexB = 0;
            int lngRandTurbulencePower = 1;

            int lngTransTotalRotationPctX = 0;
            
            int lngRotationIndex = 0;
            int lngTransTotalRotationPctZ = 0;

            int lngLastRotationIndexZ = 0;
            int lngLastRotationX = 0;
                                    
            int lngTransRotation = 0;

            int lngRotation = 0;
            int lngTransRotation2 = 0;

            clsHairLink oHairLink = null;


            lnkBase.mtxAxis = mtxStartAxis;
            lnkBase.vecPositionEnd = vecPositionEnd;
            
            // Scales come from the links' axes before this frame's rotations, so they reflect the
            // previous pose.
            SetMinScales();

            //==============================
            //Delta Rotation X
            //==============================
            if (dirMgrHelper.lngHalfRound < lngPuppetHorzRotIndex) lngPuppetHorzRotIndex -= dirMgrHelper.lngFullRound;
            else if (-dirMgrHelper.lngHalfRound > lngPuppetHorzRotIndex) lngPuppetHorzRotIndex += dirMgrHelper.lngFullRound;

            // The turn since last frame is wrapped again so that crossing the seam gives a small
            // step. For example, with a full round of 360, going from 170 to -170 gives -340,
            // which becomes +20.
            lngRotation = lngPuppetHorzRotIndex - lngPreviousPuppetHorzRotIndex;
            if (dirMgrHelper.lngHalfRound < lngRotation) lngRotation -= dirMgrHelper.lngFullRound;
            else if (-dirMgrHelper.lngHalfRound > lngRotation) lngRotation += dirMgrHelper.lngFullRound;

            // The acceleration pulls toward twice the turn step and against the stored swing. For
            // example, a step of 10 with a swing of 500 gives (10 - 5) * 2 = 10, which is then
            // clamped to plus or minus cstHairMaxAccPct.
            lngTotalHorzRotationAccelPct = ((lngRotation - lngTotalHorzRotationPct / 100) * 2);
            if (clsAgainstTheDeadGame.cstHairMaxAccPct < AbsM(lngTotalHorzRotationAccelPct))
            {
                lngTotalHorzRotationAccelPct = clsAgainstTheDeadGame.cstHairMaxAccPct * SignM(lngTotalHorzRotationAccelPct);
            }

            lngTotalHorzRotationSpeedPct += lngTotalHorzRotationAccelPct;
            // A speed whose magnitude exceeds cstHairFrictionPct is reduced by that amount.
            // Otherwise the speed is replaced by a return toward zero swing of at most
            // cstHairFrictionSteadyPct per frame, or exactly minus the swing when the swing is
            // smaller.
            if (clsAgainstTheDeadGame.cstHairFrictionPct < AbsM(lngTotalHorzRotationSpeedPct))
            {
                lngTotalHorzRotationSpeedPct -= clsAgainstTheDeadGame.cstHairFrictionPct * SignM(lngTotalHorzRotationSpeedPct);
            }
            else
            {
                if (clsAgainstTheDeadGame.cstHairFrictionSteadyPct < AbsM(lngTotalHorzRotationPct))
                    lngTotalHorzRotationSpeedPct = -clsAgainstTheDeadGame.cstHairFrictionSteadyPct * SignM(lngTotalHorzRotationPct);
                else
                    lngTotalHorzRotationSpeedPct = -lngTotalHorzRotationPct;
            }
            // The fractional turn is added after friction, so it is not damped in the frame it
            // arrives.
            lngTotalHorzRotationSpeedPct += (int)(dblTransHorzRotIndex * 2);

            lngTotalHorzRotationPct += lngTotalHorzRotationSpeedPct;

            // The wrapped value is stored, so the next frame's step is measured from it.
            lngPreviousPuppetHorzRotIndex = lngPuppetHorzRotIndex;

            //That's all there is to it


            lngTransRotation = lngTotalHorzRotationPct / 2;
            // The second angle comes from dirMgrHelper.GetItemByTangent with the negated puppet
            // speed and a tenth of the strand height. Results above half a round are then shifted
            // down by one full round.
            dirMgrHelper.GetItemByTangent(-dblPuppetSpeed, dblFullHeight / 10f, out lngTransRotation2);
            if (dirMgrHelper.lngHalfRound < lngTransRotation2) lngTransRotation2 -= dirMgrHelper.lngFullRound;

            //==============================
            //Turbulence
            //==============================
            if (true == this.blnAddTurbulence)
            {
                // The flag is cleared first, so each request yields at most one pair of kicks.
                this.blnAddTurbulence = false;

                // Kick power is 1 up to speed 10, 2 above 10, and 3 above 20.
                if (20f < dblPuppetSpeed) lngRandTurbulencePower = 3;
                else if (10f < dblPuppetSpeed) lngRandTurbulencePower = 2;

                // Next needs an upper bound of at least 2; a shorter range gives index 0, which the
                // range check skips.
                lngIndexB = (2 <= this.lngTurbulenceMaxLink) ? rndRandomMgr.Next(2, this.lngTurbulenceMaxLink) : 0;
                if (0 < lngIndexB && lngIndexB < lstLinks.Count)
                {
                    oHairLink = lstLinks[lngIndexB];
                    lngIndexA = rndRandomMgr.Next(-4, 4);
                    // Next(-4, 4) yields -4 to 3, and adding 4 times the sign pushes the value
                    // away from zero: -4 becomes -8, -1 becomes -5, 0 stays 0 and 3 becomes 7. The
                    // result is then multiplied by the power.
                    oHairLink.lngTurbulenceAccX = lngRandTurbulencePower * (lngIndexA + 4 * SignM(lngIndexA));
                }

                lngIndexB = (2 <= this.lngTurbulenceMaxLink) ? rndRandomMgr.Next(2, this.lngTurbulenceMaxLink) : 0;
                if (0 < lngIndexB && lngIndexB < lstLinks.Count)
                {
                    oHairLink = lstLinks[lngIndexB];
                    // Next(-5, -3) yields only -5 or -4, so this kick is never positive; at power
                    // 3 it is -15 or -12.
                    oHairLink.lngTurbulenceAccZ = lngRandTurbulencePower * rndRandomMgr.Next(-5, -3);
                }
            }


            //=========================
            // Link-Wise update
            //=========================

            clsHairLink lnkParent = lnkBase;
            for (lngIndexA = 0; lngIndexA < lstLinks.Count; lngIndexA++)
            {
                oHairLink = lstLinks[lngIndexA];

                // Link i's target is i * total / (Count - 1), and it receives only the difference
                // from link i - 1, so rotations compound through the parents up to the total at
                // the tip. For example, a total of 30 over 4 links gives targets 0, 10, 20, 30 and
                // steps 0, 10, 10, 10.
                lngRotationIndex = lngIndexA * lngTransRotation / (lstLinks.Count - 1);
                lngTransTotalRotationPctX = lngRotationIndex - lngLastRotationX;
                lngLastRotationX = lngRotationIndex;

                lngRotationIndex = lngIndexA * lngTransRotation2 / (lstLinks.Count - 1);
                lngTransTotalRotationPctZ = lngRotationIndex - lngLastRotationIndexZ;
                lngLastRotationIndexZ = lngRotationIndex;
                oHairLink.Update(lnkParent, lngTransTotalRotationPctX, lngTransTotalRotationPctZ, this.blnFixedScale, ref dirMgrHelper);
                // Each link becomes the parent of the next, so link 0 hangs from lnkBase and every
                // later link from its predecessor.
                lnkParent = oHairLink;
            }

            return blnReturn;
        }

        /// <summary>
        /// Runs only for non-fixed hair: scale = 0.35 + profile * (1.5 - up.Y). With profile 0.46,
        /// an upright link (up.Y = 1) gets 0.58 and a horizontal one (up.Y = 0) gets 1.04.
        /// </summary>
        public void SetMinScales()
        {
            int lngIndexA = 0;
            float dblUpY = 0;

            if (false == this.blnFixedScale)
            {
                for (lngIndexA = 0; lngIndexA < lstLinks.Count; lngIndexA++)
                {
                    dblUpY = lstLinks[lngIndexA].mtxAxis.Up.Y;
                    lstLinks[lngIndexA].dblScale = 0.35f
                                                 + LongHairScale(lngIndexA)
                                                 * (1.5f - dblUpY);
                }
            }
        }


        /// <summary>
        /// Gives a per-index profile: LongHair04 and the default have entries for indices 0 to 7,
        /// and PonyTail02 for 0 to 6 scaled by 0.7. Indices past a table keep 0.453431 (times 0.7
        /// for the ponytail).
        /// </summary>
        private float LongHairScale(int lngIndex)
        {
            float dblReturn = 0.453431f;

            switch (this.lngHairType)
            {
                case clsAgainstTheDeadGame.cstHairType.cstLongHair04:
                    //final 8 links end
                    switch (lngIndex)
                    {
                        case 0:
                            dblReturn = 0f;
                            break;
                        case 1:
                            dblReturn = 0.083f;
                            break;
                        case 2:
                            dblReturn = 0.21f;
                            break;
                        case 3:
                            dblReturn = 0.39f;
                            break;
                        case 4:
                            dblReturn = 0.585f;
                            break;
                        case 5:
                            dblReturn = 0.69f;
                            break;
                        case 6:
                            dblReturn = 0.69f;
                            break;
                        case 7:
                            dblReturn = 0.63f;
                            break;
                        default:
                            break;
                    }
                    break;
                case clsAgainstTheDeadGame.cstHairType.cstPonyTail02:
                    //final 7 links
                    switch (lngIndex)
                    {
                        case 0:
                            dblReturn = -0.202f;
                            break;
                        case 1:
                            dblReturn = -0.066f;
                            break;
                        case 2:
                            dblReturn = 0.126f;
                            break;
                        case 3:
                            dblReturn = 0.334f;
                            break;
                        case 4:
                            dblReturn = 0.446f;
                            break;
                        case 5:
                            dblReturn = 0.446f;
                            break;
                        case 6:
                            dblReturn = 0.382f;
                            break;
                        default:
                            break;
                    }
                    dblReturn *= 0.7f;
                    break;
                default:
                    //final 8 links
                    switch (lngIndex)
                    {
                        case 0:
                            dblReturn = 0f;
                            break;
                        case 1:
                            dblReturn = 0.055f;
                            break;
                        case 2:
                            dblReturn = 0.14f;
                            break;
                        case 3:
                            dblReturn = 0.26f;
                            break;
                        case 4:
                            dblReturn = 0.39f;
                            break;
                        case 5:
                            dblReturn = 0.46f;
                            break;
                        case 6:
                            dblReturn = 0.46f;
                            break;
                        case 7:
                            dblReturn = 0.42f;
                            break;
                        default:
                            break;
                    }
                    break;
            }
            return dblReturn;
        }

        /// <summary>
        /// Returns -1, 0 or 1 for negative, zero or positive input.
        /// </summary>
        private int SignM(int lngValue)
        {
            int lngReturn = 0;

            if (0 < lngValue) lngReturn = 1;
            else if (0 > lngValue) lngReturn = -1;

            return lngReturn;
        }

        private int AbsM(int lngValue)
        {
            if (0 <= lngValue) return lngValue; else return -lngValue;
        }

    }
}
