/*
 * Drives one non-player zombie that wraps a clsPuppet and, optionally, a weapon. Each frame the
 * caller feeds the target's position into SetTarget, which records distances and the facing to aim
 * for, then either starts the pending attack animation or walks. Update turns the puppet toward
 * that facing, lets SetNextAttack pick a new attack when none is pending, and gradually shortens
 * the walk animation. It also advances the puppet and weapon and counts wall bumps. SetNextAttack,
 * SetTarget and WalkFrnt share the pending-attack fields, and Hit, DeathByParent, HKneeKick and
 * HStrangle override the current animation. UnEarth sets blnUnEarthing, which hides the model and
 * blocks SetTarget's animation choice until the next Update or UpdateTheatre clears it.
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
    class clsNPChar
    {
        public clsLevelScriptMgr.cstNPCharType lngNPCharType = clsLevelScriptMgr.cstNPCharType.cstZombie01A;
        public clsAgainstTheDeadGame.cstNPCharStatus lngNPCStatus = clsAgainstTheDeadGame.cstNPCharStatus.cstAttacking;
        public clsPuppet pptNPChar = null;
        public IWeapon wpnWeapon = null;
        /// <summary>
        /// lngTargetHorzRotationIndex is the facing that SetTarget computes toward the target, and
        /// Update turns the puppet toward it.
        /// </summary>
        public int lngTargetWidth = 130;
        public int lngTargetHorzRotationIndex = 0;
        /// <summary>
        /// dblTargetDistanceSq is the squared horizontal distance to the predicted target position,
        /// while dblNPCharDistanceSq is the squared distance to the current one.
        /// </summary>
        public float dblTargetDistanceSq = 0;
        public float dblNPCharDistanceSq = 0;
        public int lngHealthMax = 10;
        public int lngHealth = 10;
        public int lngHitDamage = 1;
        public int lngKillPoints = 5;
        public bool blnFlockToRight = true;
        /// <summary>
        /// Reset to 0 whenever a death or dig animation starts.
        /// </summary>
        public int lngDeathLingerCount = 0;
        /// <summary>
        /// Set by UnEarth and cleared at the end of Update and UpdateTheatre. While it is set,
        /// DrawModel draws nothing and SetTarget leaves the animation alone.
        /// </summary>
        private bool blnUnEarthing = false;
        public clsAgainstTheDeadGame.cstNPCharAttackType lngNextAttackType = clsAgainstTheDeadGame.cstNPCharAttackType.cstNone;
        public clsAgainstTheDeadGame.cstImpactType lngNextHoldType = clsAgainstTheDeadGame.cstImpactType.cstHKneeKick;
        /// <summary>
        /// These three fields describe the pending attack chosen by SetNextAttack: the animation
        /// name, its frame count and the squared range within which SetTarget starts it.
        /// </summary>
        private string strNextAttackAnimation = "";
        /// <summary>
        /// Used both as the attack's frame count and, in SetTarget, to decide how far ahead to
        /// predict the target's movement.
        /// </summary>
        private int lngNextAttackAnimFrame = 8;
        private float dblNextAttackDistanceSq = 0;
        public bool blnSuccessLastMelee = false;
        public bool blnSkipTarget = false;
        /// <summary>
        /// Ticks of AI updates, capped at 5,000,000, and compared against lngNextWalkThreshold to
        /// speed up walking.
        /// </summary>
        public int lngTimeAlive = 0;
        public int lngAnimWalkFramesOriginal = 8;
        /// <summary>
        /// Frame count passed when starting a walk, so fewer frames give a faster walk. Update
        /// lowers it to a minimum of 3, and SuccessLastMelee restores it to
        /// lngAnimWalkFramesOriginal.
        /// </summary>
        public int lngAnimWalkFrames = 8;
        public int lngWalkThreshold = 450;
        public int lngNextWalkThreshold = 450;
        public bool blnSpeedUpWalk = false;
        public bool blnRotateToAim = true;
        public bool blnSelectedHold = false;
        /// <summary>
        /// Countdown set by a non-fatal hit and decremented on every Update until it reaches 0.
        /// </summary>
        public int lngShowHealth = 0;
        public clsLevelScriptMgr.cstNPCharType lngAfterDeathPickup = clsLevelScriptMgr.cstNPCharType.cstNone;
        /// <summary>
        /// Rises by one per Update while the puppet reports a wall bump, up to
        /// cstWallBumpThreshold, and drops to 0 on the first Update without one.
        /// </summary>
        public int lngWallBumpCounter = 0;
        /// <summary>
        /// Record whether the target lies on the positive side of this character along X and along
        /// Z. Zero counts as positive.
        /// </summary>
        public bool blnPlayerQuadrantX = true;
        public bool blnPlayerQuadrantZ = true;

        private string strErrors = "";

        public clsNPChar(clsPuppet pptPuppet)
        {
            pptNPChar = pptPuppet;
        }

        /// <summary>
        /// Always returns false, and runs only when the puppet exists. The steps go in this order:
        /// turning, then AI, then the puppet and weapon update, then wall bumps.
        /// </summary>
        public bool Update(ref clsAnimLibrary libAnimations, ref clsViewer vwrViewer, ref clsLabyrinth lbrWorldMap,
                            ref clsDirectionMgr dirMgrHelper, bool blnUpdateAI, ref Random rndRandomMgr)
        {
            bool blnReturn = false;
            int lngDir = 0;

            try
            {
                if (pptNPChar != null)
                {
                    //handle the rotation.
                    if (blnRotateToAim)
                    {
                        // The difference is wrapped into the range from minus to plus a half
                        // round, so the puppet turns the short way. Example with a full round of
                        // 64: from 60 to 5 the raw difference is -55, which becomes 9, so the
                        // puppet turns positively.
                        lngDir = lngTargetHorzRotationIndex - pptNPChar.lngHorzRotationIndex;
                        if (dirMgrHelper.lngHalfRound  < lngDir)
                            lngDir -= dirMgrHelper.lngFullRound;
                        else if (lngDir < -dirMgrHelper.lngHalfRound)
                            lngDir += dirMgrHelper.lngFullRound;

                        if (0 < lngDir)
                        {
                            // Snaps onto the target facing when it lies within one turn step, and
                            // otherwise moves by exactly one step.
                            if (clsAgainstTheDeadGame.cstNPCharTurnSpeed >= lngDir)
                                pptNPChar.lngHorzRotationIndex = lngTargetHorzRotationIndex;
                            else
                                pptNPChar.lngHorzRotationIndex += clsAgainstTheDeadGame.cstNPCharTurnSpeed;
                        }
                        else if (lngDir < 0)
                        {
                            if (-clsAgainstTheDeadGame.cstNPCharTurnSpeed <= lngDir)
                                pptNPChar.lngHorzRotationIndex = lngTargetHorzRotationIndex;
                            else
                                pptNPChar.lngHorzRotationIndex -= clsAgainstTheDeadGame.cstNPCharTurnSpeed;
                        }
                    }

                    //handle the AI update when requested.
                    if (blnUpdateAI)
                    {
                        // A new attack is chosen only after the previous one was started or
                        // cleared.
                        if (lngNextAttackType == clsAgainstTheDeadGame.cstNPCharAttackType.cstNone)
                        {
                            SetNextAttack(ref rndRandomMgr);
                        }

                        //Increasingly speeding up
                        if (lngTimeAlive < 5000000)
                        {
                            lngTimeAlive++;
                            // With the default threshold of 450, the walk frames drop from 8 to 7
                            // at tick 451 and then every 450 ticks, reaching the floor of 3 at
                            // tick 2251. After that the thresholds still advance but the frame
                            // count stays put.
                            if (lngNextWalkThreshold < lngTimeAlive)
                            {
                                lngNextWalkThreshold += lngWalkThreshold;
                                if (3 < lngAnimWalkFrames)
                                {
                                    lngAnimWalkFrames--;
                                    // Tells WalkFrnt to restart the walk even though a walk is
                                    // already playing, so the shorter frame count takes effect.
                                    blnSpeedUpWalk = true;
                                }
                            }
                        }
                    }

                    // The viewer is never updated for NPCs in normal play, unlike in
                    // UpdateTheatre.
                    pptNPChar.Update(ref libAnimations, ref vwrViewer, ref lbrWorldMap, ref dirMgrHelper, clsAgainstTheDeadGame.cstPuppetViewerUpdateMode.cstNoUpdate, ref rndRandomMgr);
                    //we update the weapon here too.
                    if (wpnWeapon != null)
                    {
                        wpnWeapon.pptWeapon.StaticUpdate(ref libAnimations, ref vwrViewer, false);
                    }

                    if (pptNPChar.blnWallBump)
                    {
                        if (lngWallBumpCounter < clsAgainstTheDeadGame.cstWallBumpThreshold)
                            lngWallBumpCounter++;
                    }
                    else
                    {
                        lngWallBumpCounter = 0;
                    }

                    // Clearing the flag here means an UnEarth only suppresses drawing and
                    // targeting until the next update.
                    blnUnEarthing = false;
                }

            }
            catch (Exception eError)
            {
                strErrors = eError.Message;
            }

            if (0 < lngShowHealth)
                lngShowHealth--;

            return blnReturn;
        }

        /// <summary>
        /// A scripted variant of Update that skips turning, AI, the weapon and wall bumps, passes
        /// the viewer mode through and returns whatever the puppet's Update returns.
        /// </summary>
        public bool UpdateTheatre(ref clsAnimLibrary libAnimations, ref clsViewer vwrViewer, ref clsLabyrinth lbrWorldMap, ref clsDirectionMgr dirMgrHelper, clsAgainstTheDeadGame.cstPuppetViewerUpdateMode lngUpdateViewer, ref Random rndRandomMgr)
        {
            bool blnReturn = false;
            try
            {
                if (pptNPChar != null)
                {
                    blnReturn = pptNPChar.Update(ref libAnimations, ref vwrViewer, ref lbrWorldMap,
                                                        ref dirMgrHelper, lngUpdateViewer , ref rndRandomMgr);
                    blnUnEarthing = false;

                }
            }
            catch (Exception eError)
            {
                strErrors = eError.Message;
            }

            return blnReturn;
        }


        /// <summary>
        /// The weapon is drawn only together with the character, and only when it is flagged
        /// visible.
        /// </summary>
        public void DrawModel(Matrix mtxView, Matrix mtxProjection, Matrix mtxWorldRotationForNormals)
        {
            if (pptNPChar != null && !blnUnEarthing)
            {
                pptNPChar.DrawModel(mtxView, mtxProjection, mtxWorldRotationForNormals);

                //Draw weapon too, so it doesn't look like we are weaponless.
                if(wpnWeapon != null)
                {
                    if (wpnWeapon.pptWeapon.blnIsVisibleToPlayer)
                    {
                        wpnWeapon.pptWeapon.DrawModel(mtxView, mtxProjection, mtxWorldRotationForNormals);
                    }
                }
            }
        }

        /// <summary>
        /// Returns a 4×4 rectangle at the given origin, offset by the puppet's world X (M41) and Z
        /// (M43) scaled by cstCellDispMapPct. If there is no puppet, it stays at the origin.
        /// </summary>
        public Rectangle MapPosition(int lngLeft, int lngTop)
        {
            Rectangle recMapPosition = new Rectangle(lngLeft, lngTop, 4, 4);
            try
            {
                if (pptNPChar != null)
                {
                    recMapPosition.X += (int)(pptNPChar.mtxMyWorld.M41 * clsAgainstTheDeadGame.cstCellDispMapPct);
                    recMapPosition.Y += (int)(pptNPChar.mtxMyWorld.M43 * clsAgainstTheDeadGame.cstCellDispMapPct);
                }
            }
            catch { }

            return recMapPosition;
        }

        /// <summary>
        /// Assumes pptNPChar is set, because the target offset is computed before the try block.
        /// </summary>
        public void SetTarget(Vector3 vecTarget, Vector3 vecTargetSpeed, ref clsDirectionMgr dirMgrHelper, ref Random rndRandomMgr)
        {
            Vector3 vecNPCharTarget = vecTarget - pptNPChar.vecPosition;
            clsDirectionItem dirItem = new clsDirectionItem(0);
            string strCurrentAnim = pptNPChar.CurrentAnimation();
            // The padding of spaces keeps Substring(8, 4) from throwing on short animation names.
            // In "Zombie01Walk01", characters 8 to 11 are "Walk".
            string strMinAnimation = strCurrentAnim + "                   ";
            bool blnContinueCurAnim = !pptNPChar.blnAnimationActive;

            if (0 <= vecNPCharTarget.X)
            {
                blnPlayerQuadrantX = true;
            }
            else
            {
                blnPlayerQuadrantX = false;
            }

            if (0 <= vecNPCharTarget.Z)
            {
                blnPlayerQuadrantZ = true;
            }
            else
            {
                blnPlayerQuadrantZ = false;
            }

            try
            {
                // Only X and Z are used, so height differences do not affect range checks.
                dblNPCharDistanceSq = (vecNPCharTarget.X * vecNPCharTarget.X) + (vecNPCharTarget.Z * vecNPCharTarget.Z);
                //Calculate distance
                vecNPCharTarget = vecNPCharTarget + (vecTargetSpeed * lngNextAttackAnimFrame * 2);
                dblTargetDistanceSq = (vecNPCharTarget.X * vecNPCharTarget.X) + (vecNPCharTarget.Z * vecNPCharTarget.Z);
                //need to turn the player coordinates into tangents, beware sign change from
                //player to NPC and 'x' controls 'z' and visa-verse.
                dirItem = dirMgrHelper.GetItemByTangent(-vecNPCharTarget.X, -vecNPCharTarget.Z, out lngTargetHorzRotationIndex);
                if (!blnUnEarthing)
                {
                    // For this type, being in range only switches the puppet's loop to 1, and the
                    // attack itself is set up inside WalkFrnt.
                    if (lngNPCharType == clsLevelScriptMgr.cstNPCharType.cstZombie02D)
                    {
                        if (dblTargetDistanceSq < dblNextAttackDistanceSq)
                            pptNPChar.lngCurrentLoop = 1;
                        else
                            pptNPChar.lngCurrentLoop = 0;

                        WalkFrnt();
                    }
                    else
                    {
                        if (dblTargetDistanceSq < dblNextAttackDistanceSq)
                        {
                            // The attack may interrupt only an idle puppet or a walk, so other
                            // active animations finish first.
                            if (!blnContinueCurAnim)
                            {
                                strMinAnimation = strMinAnimation.Substring(8, 4);
                                if (strMinAnimation == "Walk")
                                    blnContinueCurAnim = true;
                            }
                            if (blnContinueCurAnim)
                            {
                                pptNPChar.SetNextAnimation(strNextAttackAnimation, lngNextAttackAnimFrame);
                                // Clearing the type makes the next AI update in Update choose a
                                // fresh attack.
                                lngNextAttackType = clsAgainstTheDeadGame.cstNPCharAttackType.cstNone;
                            }
                        }
                        else
                            WalkFrnt();
                    }
                }
            }
            catch (Exception eError)
            {
                strErrors = eError.Message;
            }
        }

        /// <summary>
        /// Picks the next attack and stores its animation, frame count and scaled squared range for
        /// SetTarget.
        /// </summary>
        public void SetNextAttack(ref Random rndRandomMgr)
        {
            int lngRnd = 0;
            string strLR = "L";
            string strM1M2 = "01";
            string strZType = "01";
            int lngHitType = 0;
            bool blnMelee = true;
            int lngMeleeDistSq = 650 * 650;
            int lngSpeedNeeded = clsAgainstTheDeadGame.cstAnimationZmb01MleFrames;

            try
            {
                if (blnSuccessLastMelee)
                {
                    // Next(1, 3) returns only 1 or 2, so after a successful melee the next attack
                    // is always a hold.
                    lngHitType = rndRandomMgr.Next(1, 3);
                    if (0 < lngHitType)
                        blnMelee = false;
                }

                if (blnMelee)
                {
                    switch (lngNPCharType)
                    {
                        case clsLevelScriptMgr.cstNPCharType.cstZombie02A:
                            // 704900 is already squared, unlike the 650 × 650 used for the other
                            // types.
                            lngMeleeDistSq = 704900;
                            strZType = "02";
                            // This type picks one of two fixed pairs, left 01 or right 02, and
                            // each pair has its own frame count.
                            lngRnd = rndRandomMgr.Next(0, 2);
                            switch (lngRnd)
                            {
                                case 0:
                                    strLR = "L";
                                    strM1M2 = "01";
                                    lngSpeedNeeded = clsAgainstTheDeadGame.cstAnimationZmb02MleFrames01;
                                    break;
                                case 1:
                                    strLR = "R";
                                    strM1M2 = "02";
                                    lngSpeedNeeded = clsAgainstTheDeadGame.cstAnimationZmb02MleFrames02;
                                    break;
                            }
                            break;
                        default:
                            // Next(0, 4) returns 0 to 3, and each value maps to one side and
                            // variant pair. All of these use the default melee frame count.
                            lngRnd = rndRandomMgr.Next(0, 4);
                            lngMeleeDistSq = 650 * 650;
                            switch (lngRnd)
                            {
                                case 0:
                                    strLR = "L";
                                    strM1M2 = "01";
                                    break;
                                case 1:
                                    strLR = "R";
                                    strM1M2 = "01";
                                    break;
                                case 2:
                                    strLR = "L";
                                    strM1M2 = "02";
                                    break;
                                case 3:
                                    strLR = "R";
                                    strM1M2 = "02";
                                    break;
                            }
                            break;
                    }
                    // This builds names such as "Zombie02AttkR02".
                    strNextAttackAnimation = "Zombie" + strZType + "Attk" + strLR + strM1M2;
                    lngNextAttackAnimFrame = lngSpeedNeeded;
                    // The range is squared, so it is scaled by the square of the puppet scale. For
                    // example, a scale of 0.5 turns 650² = 422500 into 105625, which is a reach of
                    // 325.
                    dblNextAttackDistanceSq = pptNPChar.dblPuppetScale * pptNPChar.dblPuppetScale * lngMeleeDistSq;
                    lngNextAttackType = clsAgainstTheDeadGame.cstNPCharAttackType.cstMelee01;
                    blnSuccessLastMelee = false;
                }
                else
                {
                    lngNextAttackType = clsAgainstTheDeadGame.cstNPCharAttackType.cstHold;
                    lngNextAttackAnimFrame = 10;
                    // Hold animations always use the "Zombie01" prefix, whatever the zombie type.
                    strNextAttackAnimation = "Zombie01";
                    dblNextAttackDistanceSq = pptNPChar.dblPuppetScale * pptNPChar.dblPuppetScale;
                    switch (lngHitType)
                    {
                        // A value of 2 selects the strangle grab with a 600 range, and a value of
                        // 1 falls to the default knee-kick grab with a 700 range.
                        case 2:
                            strNextAttackAnimation += "Grab01";
                            dblNextAttackDistanceSq *= 600 * 600;
                            lngNextHoldType = clsAgainstTheDeadGame.cstImpactType.cstHStrangle;
                            break;
                        default:
                            strNextAttackAnimation = "Zombie01Grab02";
                            dblNextAttackDistanceSq *= 700 * 700;
                            lngNextHoldType = clsAgainstTheDeadGame.cstImpactType.cstHKneeKick;
                            break;
                    }
                }
            }
            catch (Exception eError)
            {
                strErrors = eError.Message;
            }
        }

        /// <summary>
        /// The sideways speed grows in proportion to the puppet's scale.
        /// </summary>
        public float MoveSideSpeed()
        {
            float dblMoveSpeedToPlayer = (float)clsAgainstTheDeadGame.cstZombie01MoveSideSpeed * pptNPChar.dblPuppetScale;

            return dblMoveSpeedToPlayer;
        }

        /// <summary>
        /// Besides forcing a hold next time, this undoes the walk speed-up. lngNextWalkThreshold is
        /// left unchanged, so later speed-ups continue from the current tick count.
        /// </summary>
        public void SuccessLastMelee()
        {
            blnSuccessLastMelee = true;
            lngNextAttackType = clsAgainstTheDeadGame.cstNPCharAttackType.cstNone;
            lngAnimWalkFrames = lngAnimWalkFramesOriginal;
        }

        /// <summary>
        /// The animation name comes from ZombieType, for example "Zombie02UnEarth". Clearing
        /// blnAnimationActive lets it start at once.
        /// </summary>
        public void UnEarth()
        {
            string strAnimUnEarth = "Zombie" + ZombieType() + "UnEarth";

            blnUnEarthing = true;
            pptNPChar.blnAnimationActive = false;
            pptNPChar.SetNextAnimation(strAnimUnEarth, clsAgainstTheDeadGame.cstAnimationUnEarthFrames);
        }

        /// <summary>
        /// The stand animation is only restarted if it is not already playing.
        /// </summary>
        public void Stand()
        {
            string strCurAnim = pptNPChar.CurrentAnimation();
            string strNextAnim = "Zombie01Stand01";

            if (strCurAnim != strNextAnim)
                pptNPChar.SetNextAnimation(strNextAnim, 1);
        }

        /// <summary>
        /// Starts or refreshes the walk animation for the zombie's type. It does nothing while a
        /// walk, strike or death animation is active, unless a speed-up is pending on a walk.
        /// </summary>
        public void WalkFrnt()
        {
            string strCurrentAnim = pptNPChar.CurrentAnimation();
            string strCurMinAnim = strCurrentAnim + "                   ";
            bool blnContinue = !pptNPChar.blnAnimationActive;
            string strM1M2 = "01";
            string strWalkMode = "01";
            string strNextAnim = "";
            bool blnUpdateWeapon = false;

            try
            {
                if (!blnContinue)
                {
                    strCurMinAnim = strCurMinAnim.Substring(8, 4);
                    // Any other active animation, such as an attack, is replaced by the walk.
                    if (strCurMinAnim != "Walk" && strCurMinAnim != "Strk" && strCurMinAnim != "Dead")
                    {
                        blnContinue = true;
                    }
                    else if (strCurMinAnim == "Walk" && blnSpeedUpWalk)
                    {
                        blnContinue = true;
                    }
                }
                //Need to set the next walk, but only if we are allowed to continue
                if (blnContinue)
                {
                    switch (lngNPCharType)
                    {
                        case clsLevelScriptMgr.cstNPCharType.cstZombie02D:
                            //Slighty quicker walk for our fast zombies  
                            //NB we're using the speed up to create theme the animation directly
                            //so the values might be quite different than one would originally think.
                            //We animate a walk, but the speed is likes a run.
                            strM1M2 = "02";
                            strWalkMode = "02";
                            blnUpdateWeapon = true;
                            lngNextAttackType = clsAgainstTheDeadGame.cstNPCharAttackType.cstMelee01;
                            // Fast zombies re-arm a melee attack on every walk, with a range of
                            // 1570 scaled by the puppet scale squared.
                            dblNextAttackDistanceSq = pptNPChar.dblPuppetScale * pptNPChar.dblPuppetScale * (1570 * 1570);
                            break;
                        case clsLevelScriptMgr.cstNPCharType.cstZombie02A:
                            strM1M2 = "02";
                            break;
                    }
                    strNextAnim = "Zombie" + strM1M2 + "Walk" + strWalkMode;
                    // Frame counts below the original make the walk play faster.
                    pptNPChar.SetNextAnimation(strNextAnim, lngAnimWalkFrames);
                    blnSpeedUpWalk = false;
                    if (blnUpdateWeapon && wpnWeapon != null)
                    {
                        // Only the fast type moves its weapon in step with its walk.
                        wpnWeapon.SetNextAnimation(strNextAnim, lngAnimWalkFrames);
                    }
                }
            }
            catch (Exception eError)
            {
                strErrors = eError.Message;
            }
        }

        public void HKneeKick(ref clsDirectionMgr dirMgrHelper)
        {

            // The puppet turns by a half round, so it faces the opposite way for the kick.
            pptNPChar.lngHorzRotationIndex += dirMgrHelper.lngHalfRound;
            pptNPChar.blnAnimationActive = false;
            pptNPChar.SetNextAnimation("Zombie01HKneeKick01", 10);
            blnSuccessLastMelee = false;
            lngNextAttackType = clsAgainstTheDeadGame.cstNPCharAttackType.cstNone;
            strNextAttackAnimation = "";
            blnSkipTarget = true;
        }

        public void HStrangle()
        {
            pptNPChar.blnAnimationActive = false;
            pptNPChar.SetNextAnimation("Zombie01HStrangle01", 30);
            blnSuccessLastMelee = false;
            // This stops Update from turning the puppet during the strangle, and nothing in this
            // class turns it back on.
            blnRotateToAim = false;
            lngNextAttackType = clsAgainstTheDeadGame.cstNPCharAttackType.cstNone;
            strNextAttackAnimation = "";
            blnSkipTarget = true;
        }


        /// <summary>
        /// Subtracts the damage and returns a fatal hit once health reaches 0 or below. A negative
        /// side selects the left-hand animations. Example: health 10 with damage 4 leaves 6 and a
        /// normal hit, while damage 10 leaves 0 and a fatal hit.
        /// </summary>
        public clsAgainstTheDeadGame.cstHitType Hit(int lngDamage, int lngSide)
        {
            clsAgainstTheDeadGame.cstHitType lngReturn = clsAgainstTheDeadGame.cstHitType.cstNormalHit;
            string strSide = "R";

            try
            {
                if (lngSide < 0)
                    strSide = "L";

                lngHealth -= lngDamage;
                if (0 < lngHealth)
                {
                    // Non-fatal hits play on the complement puppet, so the main animation carries
                    // on.
                    pptNPChar.pptComplement.SetNextAnimation("HurtZombieMild" + strSide + "01", 10);
                    pptNPChar.SetNextExpression(clsAgainstTheDeadGame.cstFacialExpression.cstWink, 10);
                    lngShowHealth = clsAgainstTheDeadGame.cstNPCShowHealthCounter;
                }
                else
                {
                    lngReturn = clsAgainstTheDeadGame.cstHitType.cstFatalHit;
                    pptNPChar.blnAnimationActive = false;
                    pptNPChar.SetNextAnimation("Zombie01Dead" + strSide + "01", 12);
                    lngDeathLingerCount = 0;
                    lngNPCStatus = clsAgainstTheDeadGame.cstNPCharStatus.cstDead;
                    if (wpnWeapon != null)
                    {
                        if (wpnWeapon.pptWeapon.blnAnimationActive)
                        {
                            // Puts an animating weapon back to its "Setup" pose when its holder
                            // dies.
                            wpnWeapon.SetNextAnimation("Setup", 1);
                        }
                    }
                }

            }
            catch (Exception eError)
            {
                strErrors = eError.Message;
            }

            return lngReturn;
        }


        /// <summary>
        /// Kills the character only when the puppet's parent-status code matches the one given. It
        /// always uses the right-side death animation and reports whether it applied.
        /// </summary>
        public bool DeathByParent(clsAgainstTheDeadGame.cstChgStatusToParent lngDeathByParent)
        {
            bool blnReturn = false;
            string strSide = "R";

            if (pptNPChar.lngChgStatusToParent == lngDeathByParent)
            {
                pptNPChar.blnAnimationActive = false;
                pptNPChar.SetNextAnimation("Zombie01Dead" + strSide + "01", 12);
                lngDeathLingerCount = 0;
                lngNPCStatus = clsAgainstTheDeadGame.cstNPCharStatus.cstDead;
                blnReturn = true;
            }

            return blnReturn;
        }

        public void Dig()
        {
            pptNPChar.blnAnimationActive = false;
            pptNPChar.SetNextAnimation("Zombie01Digg01", 30);
            lngDeathLingerCount = 0;
        }

        /// <summary>
        /// Returns characters 6 and 7 of the model name when the name is at least 9 long, for
        /// example "02" from "Zombie02X". Otherwise it returns "01", as it also does when there is
        /// no puppet or an error.
        /// </summary>
        public string ZombieType()
        {
            string strReturn = "01";
            try
            {
                if (pptNPChar != null)
                {
                    if (8 < pptNPChar.strPuppetModel.Length)
                    {
                        strReturn = pptNPChar.strPuppetModel.Substring(6, 2);
                    }
                }
            }
            catch { }
            return strReturn;
        }


    }
}
