/*
 * Drives one player character: it owns the body puppet pptPlayer, an optional shot-effect puppet
 * pptShoot and a list of weapons, and turns movement, turning, combat, hold and weapon-change
 * requests into named animation requests. Names are built from an action prefix plus the drawn
 * weapon's suffix, and many decisions compare a prefix or the last five characters of the current
 * animation name. Body moves, hurts and holds run on pptPlayer, while firing, reloading, drawing,
 * unfolding and picking up run on pptPlayer.pptComplement. A weapon change is staged: ChangeWeapon
 * or VictorEntrance stores a target and starts an UnFld animation, and Update commits the swap on
 * that animation's last frame and re-suffixes the running body animation. Many methods catch
 * exceptions and keep only the message in strErrors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AgainstTheDead
{
    /// <summary>
    /// Update is expected to run every tick, because the fire-wait countdown and the commit of a
    /// change staged through an UnFld animation happen only there; the action methods below only
    /// request animations or adjust fields.
    /// </summary>
    class clsPlayer
    {
        public String strPlayerName = "Alice";
        
        /// <summary>
        /// Body puppet given to the constructor. Most methods dereference it without a null check;
        /// only DrawModel and MapPosition test it. Its pptComplement is the second animation
        /// channel, used for firing, reloading, drawing, unfolding and picking up.
        /// </summary>
        public clsPuppet pptPlayer = null;
        /// <summary>
        /// Shot-effect puppet. SetWeapon hangs it on the drawn weapon's fplShoot bone or detaches
        /// it, and ShootUpdate builds its world matrix. Fire and ShootUpdate test it for null,
        /// SetWeapon tests it before attaching, and SetWeapon's detach step catches the exception
        /// raised when it is null.
        /// </summary>
        public clsPuppet pptShoot = null;

        /// <summary>
        /// Weapons keep their list position, which is what lngDrawnWeaponIndex and
        /// lngNextWeaponIndex refer to. Position 0 is special: UpdateHold forces that weapon into
        /// the hand and refills it during the strangle sequence.
        /// </summary>
        public List<IWeapon> lstWeapons = new List<IWeapon>();
        /// <summary>
        /// Transform of the drawn weapon's shoot bone, taken by Fire at the moment a shot starts
        /// and read by ShootUpdate when it snapshots the shot orientation.
        /// </summary>
        private Matrix mtxWeaponSnapshotRot = Matrix.Identity;
        /// <summary>
        /// Full shot orientation composed by ShootUpdate on its blnInherit call and reused on later
        /// calls, so the shot keeps the pose it had when fired even as the player and weapon move.
        /// </summary>
        private Matrix mtxShootSnapshotRot = Matrix.Identity;
        /// <summary>
        /// Index into lstWeapons of the weapon in hand; -1 means empty-handed. Every weapon-derived
        /// property and AnimationWeaponSufix range-check it and fall back to a default, so any
        /// out-of-range value reads as no weapon.
        /// </summary>
        public int lngDrawnWeaponIndex = -1; 
        /// <summary>
        /// Target of a staged weapon change, consumed by CommitChangeWeapon, which always resets it
        /// to -1. A target of -1 holsters the current weapon.
        /// </summary>
        public int lngNextWeaponIndex = -1;

        /// <summary>
        /// Health starts full; Hit subtracts damage from lngHealth and switches to a death
        /// animation once it reaches 0 or less.
        /// </summary>
        public int lngHealthMax = clsAgainstTheDeadGame.cstPlayerHealthMaxDefault;
        public int lngHealth = clsAgainstTheDeadGame.cstPlayerHealthMaxDefault;
        public int lngHitDamage = 1;
        /// <summary>
        /// Ticks left before Fire and Reload accept input. Update sets it to cstFireWait on every
        /// tick while a StandFire animation plays on the complement and counts it down by one per
        /// tick afterwards, so the wait runs from the end of the shot.
        /// </summary>
        public int lngFireWait = 0;

        /// <summary>
        /// Set true by Fire when a shot animation starts and by UpdateHold when the strangle
        /// release shot fires.
        /// </summary>
        public Boolean blnWeapon01Fired = false;

        /// <summary>
        /// ID of the last hit that reached Hit with a positive ID; a zero or negative ID stores -1.
        /// </summary>
        public int lngHitByHitID = -1;

        /// <summary>
        /// Alternates on each one-unit turn request in Turn, so only every second such request
        /// rotates the player.
        /// </summary>
        Boolean blnSmallStepToogle = false;

        /// <summary>
        /// Hold struggle counter. While it is positive, UpdateHold only adds lngHoldGrabPower on
        /// each call and the strangle sequence does not advance; ReleaseHold adds the negative
        /// lngHoldReleasePower to bring it down.
        /// </summary>
        public int lngHoldCounter = 0;

        /// <summary>
        /// Amounts ReleaseHold and UpdateHold add to lngHoldCounter; with the defaults a release
        /// lowers it by 100 and each held call raises it by 2.
        /// </summary>
        public int lngHoldReleasePower = -100;
        public int lngHoldGrabPower = 2;

        /// <summary>
        /// Stage of the strangle sequence: UpdateHold sets PreRelease when the first strangle-fire
        /// animation starts and PostRelease when the release shot fires, and Hit does not restart
        /// the strangle animation while it is PreRelease.
        /// </summary>
        public clsAgainstTheDeadGame.cstReleasePhase lngReleasePhase = clsAgainstTheDeadGame.cstReleasePhase.cstNone;

        /// <summary>
        /// Makes VictorEntrance request its celebration animation only once.
        /// </summary>
        public Boolean blnSetVictorEntranceAnim = false;

        /// <summary>
        /// Set by Update when the complement is seen playing an UnFld animation, and cleared when
        /// the change is committed on that animation's last frame or by ChangeWeapon's direct draw.
        /// </summary>
        Boolean blnIsChangingWeapons = false;

        /// <summary>
        /// Compared with a gate's key level in OpenGate.
        /// </summary>
        public int lngKeyCount = 0;

        public int lngCash = 0;
        public int lngUpgrades = 0;

        public List<clsImpactPoint2> lstImpactPoints = new List<clsImpactPoint2>();

        /// <summary>
        /// Spare ammunition pools by calibre; ReloadCommit moves rounds from the pool matching the
        /// drawn weapon's ammo type into the weapon.
        /// </summary>
        public int lngAmmo09mm = 100;
        public int lngAmmo12ga = 24;

        /// <summary>
        /// Only the body puppet is set here; weapons come through AddWeapon and the shot puppet
        /// through the public pptShoot field, so the player starts empty-handed with
        /// lngDrawnWeaponIndex at -1.
        /// </summary>
        public clsPlayer(clsPuppet pptPuppet)
        {
            pptPlayer = pptPuppet;
        }

        /// <summary>
        /// Type of the drawn weapon, or cstNone when lngDrawnWeaponIndex is -1 or otherwise outside
        /// lstWeapons. The four properties below use the same range check and fall back to their
        /// own defaults.
        /// </summary>
        public clsAgainstTheDeadGame.cstWeapon lngWeaponType {
            get {
                clsAgainstTheDeadGame.cstWeapon result = clsAgainstTheDeadGame.cstWeapon.cstNone;
                if (0 <= lngDrawnWeaponIndex && lngDrawnWeaponIndex < lstWeapons.Count)
                {
                    result = lstWeapons[lngDrawnWeaponIndex].lngType;
                }
                return result;
            }
        }

        /// <summary>
        /// Damage of the drawn weapon; 1 when nothing is drawn.
        /// </summary>
        public int WeaponDamage
        {
            get{
                int result = 1;
                if (0 <= lngDrawnWeaponIndex && lngDrawnWeaponIndex < lstWeapons.Count)
                {
                    result = lstWeapons[lngDrawnWeaponIndex].lngDamage;
                }
                return result;
            }
        }

        /// <summary>
        /// Rounds loaded in the drawn weapon; 0 when nothing is drawn.
        /// </summary>
        public int WeaponAmmo
        {
            get
            {
                int result = 0;
                if (0 <= lngDrawnWeaponIndex && lngDrawnWeaponIndex < lstWeapons.Count)
                {
                    result = lstWeapons[lngDrawnWeaponIndex].lngAmmo;
                }
                return result;
            }
        }

        /// <summary>
        /// Ammo type of the drawn weapon, or cstNone; ReloadCommit switches on the weapon's own
        /// ammo type rather than on this property.
        /// </summary>
        public clsAgainstTheDeadGame.cstAmmoType lngAmmoType
        {
            get
            {
                clsAgainstTheDeadGame.cstAmmoType result = clsAgainstTheDeadGame.cstAmmoType.cstNone;
                if (0 <= lngDrawnWeaponIndex && lngDrawnWeaponIndex < lstWeapons.Count)
                {
                    result = lstWeapons[lngDrawnWeaponIndex].lngAmmoType;
                }
                return result;
            }
        }

        /// <summary>
        /// Sidestep speed read by WalkSideRgt and WalkSideLft: the drawn weapon's value, or
        /// cstPlayerMoveSideSpeed00 when nothing is drawn.
        /// </summary>
        public int lngSideSpeed
        {
            get
            {
                int result = clsAgainstTheDeadGame.cstPlayerMoveSideSpeed00;
                if (0 <= lngDrawnWeaponIndex && lngDrawnWeaponIndex < lstWeapons.Count)
                {
                    result = lstWeapons[lngDrawnWeaponIndex].lngSideSpeed;
                }
                return result;
            }
        }

        /// <summary>
        /// Message of the most recently caught exception, or of a missing death animation in Hit;
        /// each catch overwrites it, so only the last failure is kept.
        /// </summary>
        private String strErrors = "";
        /// <summary>
        /// Hangs the weapon puppet on the player at its fold bone and plays its fold setup
        /// animation, so a newly added weapon starts put away. The drawn index is not changed, so
        /// the weapon stays folded until ChangeWeapon or ChangeWeaponImmediate selects its list
        /// position.
        /// </summary>
        public void AddWeapon(IWeapon wpnWeapon)
        {
            wpnWeapon.pptWeapon.pptParent = this.pptPlayer;

            wpnWeapon.pptWeapon.strParentBone = wpnWeapon.strBoneSetupFold;
            wpnWeapon.pptWeapon.SetNextAnimation(wpnWeapon.strAnimationSetupFold, 1);
            if (wpnWeapon.pptWeapon != null)
            {
                lstWeapons.Add(wpnWeapon);
            }

        }

        /// <summary>
        /// Moves one weapon to a bone of the player puppet. With blnSetAsDrawn true it also makes
        /// that weapon the drawn one, plays Setup and attaches the shot puppet; with false it only
        /// re-parents the weapon and plays its fold setup animation, leaving lngDrawnWeaponIndex
        /// alone. CommitChangeWeapon calls it twice, fold then draw.
        /// </summary>
        private void SetWeapon(int lngWeaponIndex, String strParentBone, Boolean blnSetAsDrawn)
        {
            // blnSetAsDrawn == TRUE, means we are commiting the change to the drawn weapon.
            // blnSetAsDrawn == FALSE, means we are setting the folded weapon
            int lngShootIndex = 0;
            Boolean blnClearShoot = false;
            String strFinalAnim = "Setup";
            IWeapon wpnWeapon = null;
            try
            {
                if (0 <= lngWeaponIndex && lngWeaponIndex < lstWeapons.Count)
                {
                    wpnWeapon = lstWeapons[lngWeaponIndex];
                    // An empty bone name picks the weapon's own drawn or folded setup bone, which
                    // is how every caller in this class uses it.
                    if (strParentBone == "")
                    {
                        if (blnSetAsDrawn)
                            strParentBone = wpnWeapon.strBoneSetupDrawn;
                        else
                            strParentBone = wpnWeapon.strBoneSetupFold;
                    }
                    wpnWeapon.pptWeapon.strParentBone = strParentBone;
                    wpnWeapon.pptWeapon.lngParentBoneIndex = 0;
                    // Drawing starts by assuming the shot puppet must be detached; only a
                    // successful attach below clears that.
                    if (blnSetAsDrawn)
                    {
                        blnClearShoot = true;
                        lngDrawnWeaponIndex = lngWeaponIndex;
                        if (wpnWeapon.blnSetShoot && pptShoot != null)
                        {
                            // The attach needs both a weapon flagged with blnSetShoot and an
                            // fplShoot bone with a positive index; an index of 0 or less leaves
                            // blnClearShoot set, so the shot puppet is detached.
                            lngShootIndex = wpnWeapon.pptWeapon.GetBoneIndex("fplShoot");
                            if (0 < lngShootIndex)
                            {
                                pptShoot.pptParent = wpnWeapon.pptWeapon;
                                pptShoot.strParentBone = "fplShoot";
                                pptShoot.lngParentBoneIndex = lngShootIndex;
                                blnClearShoot = false;
                            }
                        }
                    }
                    else
                    {
                        // Only folding uses the weapon's own fold animation; a drawn weapon plays
                        // the shared Setup animation.
                        strFinalAnim = wpnWeapon.strAnimationSetupFold;
                    }
                    wpnWeapon.pptWeapon.SetNextAnimation(strFinalAnim, 1);
                }
                else
                {
                    // Out-of-range indexes do nothing, except -1 while drawing, which empties the
                    // hand and detaches the shot puppet. Folding with -1 is therefore a no-op,
                    // which lets CommitChangeWeapon run from an empty hand.
                    if (blnSetAsDrawn && lngWeaponIndex == -1)
                    {
                        lngDrawnWeaponIndex = -1;
                        blnClearShoot = true;
                    }
                }
            }
            catch (Exception ex)
            {
                strErrors = ex.Message;
            }
            // The detach runs outside the first try, so it still happens if the code above failed
            // after setting blnClearShoot. With a null pptShoot the first assignment throws and
            // only the message is stored.
            if (blnClearShoot)
            {
                try
                {
                    pptShoot.pptParent = null;
                    pptShoot.strParentBone = "";
                    pptShoot.lngParentBoneIndex = 0;
                }
                catch (Exception ex)
                {
                    strErrors = ex.Message;
                }
            }
        }

        /// <summary>
        /// Factor that turns the wrapped direction index into dblCompassRotation at the end of
        /// Update.
        /// </summary>
        private float dblRotationAngle = 0.0021816615f;
        /// <summary>
        /// Compass rotation recomputed at the end of every Update from the player's facing.
        /// </summary>
        public float dblCompassRotation = 0.0f;

        

        /// <summary>
        /// Per-tick step for the player, run in this order: read the complement's animation to
        /// track firing and unfolding, commit a staged weapon change on the UnFld animation's last
        /// frame, advance the body puppet and every weapon, then recompute the compass rotation.
        /// Each of the first three phases has its own try, so a failure in one does not skip the
        /// later ones.
        /// </summary>
        public Boolean Update(ref clsAnimLibrary libAnimations, ref clsViewer vwrViewer, ref clsLabyrinth lbrWorldMap, ref clsDirectionMgr dirMgrHelper, clsAgainstTheDeadGame.cstPuppetViewerUpdateMode lngUpdateViewer, ref System.Random rndRandomMgr)
        {
            Boolean blnCalledToFire = false;
            Boolean blnIsFiring = false;
            String strSubAnim = "";
            int lngFramesPerStep = 0;
            String strNextAnimation = "";
            int lngNextFramesPerStep = 0;
            Boolean blnAnimationChangePending = false;
            int lngNextFrame = 0;
            int lngIterator = 0;
            String strAnimationSufix;
            int lngTargetHorzRotationIndex;

            try
            {
                if (pptPlayer.pptComplement.blnAnimationActive)
                {
                    // The ten-space pad lets Substring(0, 9) and Substring(0, 5) run on short
                    // names; a four-character name becomes fourteen characters and simply fails
                    // the comparison instead of throwing.
                    strSubAnim = pptPlayer.pptComplement.CurrentAnimation() + "          ";
                    if (strSubAnim.Substring(0, 9) == "StandFire")
                    {
                        blnIsFiring = true;
                    }
                    else if (strSubAnim.Substring(0, 5) == "UnFld")
                    {
                        blnIsChangingWeapons = true;
                    }
                }

                // While a shot plays, the wait is pinned at its maximum; it counts down one per
                // tick only once the StandFire animation is over, and stops at 0.
                if (blnIsFiring)
                    lngFireWait = clsAgainstTheDeadGame.cstFireWait;
                else if (0 < lngFireWait)
                    lngFireWait--;
            }
            catch (Exception ex)
            {
                strErrors = ex.Message;
            }

            try
            {
                // The commit waits until the UnFld animation on the complement reaches its last
                // frame, so the swap happens when that animation finishes.
                if (blnIsChangingWeapons && pptPlayer.pptComplement.blnAnimationActive && pptPlayer.pptComplement.LastFrame())
                {
                    // Change weapon.
                    strAnimationSufix = AnimationWeaponSufix();

                    // The old suffix is read just before this commit because afterwards
                    // AnimationWeaponSufix reports the new weapon, and the running body animation
                    // could no longer be matched by its old suffix.
                    CommitChangeWeapon();

                    // Change the animation variations if any (aiming, confused pointing, etc).
                    blnIsChangingWeapons = false;
                    // The new weapon's Draw animation goes on the complement, which is then marked
                    // inactive and advanced once in this same tick.
                    pptPlayer.pptComplement.SetNextAnimation("Draw" + AnimationWeaponSufix(), clsAgainstTheDeadGame.cstAnimationDrawFrames);
                    pptPlayer.pptComplement.blnAnimationActive = false;
                    pptPlayer.pptComplement.UpdateCurrentAnimation();
                    // A running body animation tied to the old weapon is rebuilt under the new
                    // suffix at the same point: for example WalkFrntStd01 with a new suffix Aim01
                    // becomes WalkFrntAim01. An idle body falls back to Stand, which picks the
                    // stand animation for the new weapon.
                    if (pptPlayer.blnAnimationActive)
                    {
                        strSubAnim = pptPlayer.CurrentAnimation();
                            if (strSubAnim.Contains(strAnimationSufix))
                            {
                                // The frame rate, the pending follow-up animation and the frame
                                // position are saved first so they can be restored after the
                                // restart.
                                lngFramesPerStep = pptPlayer.lngAnmFramesPerStep;
                                strNextAnimation = pptPlayer.strNextAnimation;
                                lngNextFramesPerStep = pptPlayer.lngNextAnmFramesPerStep;
                                blnAnimationChangePending = pptPlayer.blnAnimationChangePending;
                                lngNextFrame = pptPlayer.lngNextFrame;

                                // blnAnimationDenyCustomActions stays raised only while the
                                // animation is rebuilt; the catch below lowers it too, so an
                                // exception cannot leave it set.
                                pptPlayer.blnAnimationDenyCustomActions = true;
                                pptPlayer.blnAnimationActive = false;
                                pptPlayer.SetNextAnimation(strSubAnim.Replace(strAnimationSufix, AnimationWeaponSufix()), lngFramesPerStep);
                                pptPlayer.StartNextAnimation(ref libAnimations);
                                // Replaying lngNextFrame updates moves the new animation to where
                                // the old one was; with lngNextFrame at 6 it is advanced six
                                // times.
                                for (lngIterator = 0; lngIterator < lngNextFrame; lngIterator++)
                                {
                                    pptPlayer.UpdateCurrentAnimation();
                                }
                                // A follow-up animation that was pending on the old body animation
                                // is requested again after the restart.
                                if (blnAnimationChangePending)
                                {
                                    pptPlayer.SetNextAnimation(strNextAnimation, lngNextFramesPerStep);
                                }
                                pptPlayer.blnAnimationDenyCustomActions = false;
                            }
                    }
                    else
                        Stand();
                }
            }
            catch (Exception ex)
            {
                strErrors = ex.Message;
                pptPlayer.blnAnimationDenyCustomActions = false;
            }

            try
            {
                // A puppet without a parent runs its own full update, which receives the map and
                // the viewer mode. A parented puppet gets only a static update, so the camera
                // target is copied here from its position and facing and the viewer updated,
                // unless the mode is cstNoUpdate. UpdateHold clears the parent when the strangle
                // release fires.
                if (pptPlayer.pptParent == null)
                {
                    pptPlayer.Update(ref libAnimations, ref  vwrViewer, ref  lbrWorldMap, ref  dirMgrHelper, lngUpdateViewer, ref  rndRandomMgr);
                }
                else
                {
                    pptPlayer.StaticUpdatePuppet( ref libAnimations, ref  vwrViewer, ref dirMgrHelper, ref rndRandomMgr);
                    if (lngUpdateViewer != clsAgainstTheDeadGame.cstPuppetViewerUpdateMode.cstNoUpdate)
                    {
                        vwrViewer.vwrCameraMan.vecFirstItemPos.X = pptPlayer.vecPosition.X; 
                        vwrViewer.vwrCameraMan.vecFirstItemPos.Y = pptPlayer.vecPosition.Y; 
                        vwrViewer.vwrCameraMan.vecFirstItemPos.Z = pptPlayer.vecPosition.Z;
                        vwrViewer.vwrCameraMan.lngFirstItemDirIndex = pptPlayer.lngHorzRotationIndex;
                        vwrViewer.Update(ref dirMgrHelper);
                    }
                }
                // Every weapon, drawn or folded, gets a static update after the body has been
                // updated.
                for (lngIterator = 0; lngIterator < lstWeapons.Count; lngIterator++)
                {
                    lstWeapons[lngIterator].StaticUpdate(ref libAnimations, ref  vwrViewer, false);
                }
            }
            catch (Exception ex)
            {
                strErrors = ex.Message;
            }

            // Update viewer compass info
            lngTargetHorzRotationIndex = pptPlayer.lngHorzRotationIndex + dirMgrHelper.lngQuarterRound / 2;
            // The facing plus half a quarter round is wrapped into the range from minus to plus
            // half a round before scaling. With an illustrative full round of 360 units, facing
            // 350 gives 395, wrapped to 35, and the rotation becomes 35 times dblRotationAngle.
            while (lngTargetHorzRotationIndex < -dirMgrHelper.lngHalfRound)
                lngTargetHorzRotationIndex += dirMgrHelper.lngFullRound;
            while (dirMgrHelper.lngHalfRound < lngTargetHorzRotationIndex)
                lngTargetHorzRotationIndex -= dirMgrHelper.lngFullRound;

            dblCompassRotation = lngTargetHorzRotationIndex * dblRotationAngle;
            
            return blnCalledToFire;
        }

        /// <summary>
        /// Fold must run before draw: SetWeapon takes lngDrawnWeaponIndex as its argument here, and
        /// drawing first would overwrite it, so the new weapon would be folded straight away and
        /// the old one left on its drawn bone. With a target of -1 the old weapon is folded and the
        /// hand emptied; with nothing drawn the fold call does nothing.
        /// </summary>
        private void CommitChangeWeapon()
        {
            SetWeapon(lngDrawnWeaponIndex, "", false);
            SetWeapon(lngNextWeaponIndex, "", true );

            lngNextWeaponIndex = -1;
        }

        /// <summary>
        /// Places and orients the shot puppet for the drawn weapon. A call with blnInherit true
        /// snapshots the shot position and orientation and returns true; later calls with false
        /// reuse that snapshot and only change the scale from lngShootTimer. Without a shot puppet
        /// or a drawn weapon it does nothing and returns false.
        /// </summary>
        public Boolean ShootUpdate(Boolean blnInherit, int lngShootTimer, ref clsViewer vwrViewer)
        {
            Boolean blnIsShooting = false;
            IWeapon wpnWeapon = null;

            if (pptShoot != null && 0 <= lngDrawnWeaponIndex && lngDrawnWeaponIndex < lstWeapons.Count)
            {
                try
                {
                    wpnWeapon = lstWeapons[lngDrawnWeaponIndex];
                    if (blnInherit)
                    {
                        // Snapshot current shoot values
                        pptShoot.vecPosition = wpnWeapon.pptWeapon.vecPosition - wpnWeapon.vecMainPinOffset;
                        // The orientation chains the weapon bone transform taken by Fire, the
                        // player's transform for the bone the weapon hangs on, and the player's
                        // horizontal rotation, applied in that order under the row-vector
                        // convention of XNA matrices.
                        mtxShootSnapshotRot = mtxWeaponSnapshotRot * pptPlayer.GetBoneTransform(wpnWeapon.pptWeapon.lngParentBoneIndex) * pptPlayer.mtxMainHorzRotation;
                        blnIsShooting = true;
                    }
                    // Scale first, then the snapshot rotation, then a translation relative to the
                    // viewer position, and finally the viewer's world matrix, so the shot grows
                    // and shrinks about its own origin as ShootScale changes.
                    pptShoot.mtxMyWorld = Matrix.CreateScale(ShootScale(lngShootTimer))  
                            * mtxShootSnapshotRot
                            * Matrix.CreateTranslation(pptShoot.vecPosition - vwrViewer.vecViewerPosition) 
                            * vwrViewer.mtxViewerWorld;
                }
                catch (Exception ex)
                {
                    strErrors = ex.Message;
                }
            }
            return blnIsShooting; // Fly the bullet
        }

        /// <summary>
        /// Advances the strangle hold sequence once per call and returns true on the call that
        /// fires the release shot. It acts only while lngHoldCounter is 0 or less and the body
        /// animation starts with HoldStra; any other HoldStra animation starts
        /// HoldStrangleFire01Aim01, which leads to HoldStrangleFire02Aim01, where the shot fires.
        /// </summary>
        public Boolean UpdateHold()
        {
            Boolean blnCalledToFire = false;
            String strAnimation = pptPlayer.CurrentAnimation();
            // The eight-space pad lets Substring(0, 8) run on names shorter than eight characters.
            String strPrefix = (strAnimation + "        ").Substring(0, 8);

            String strAnim = "";
            int lngDrawSteps = 10;

            try
            {
                if (lngHoldCounter <= 0)
                {
                    if (strPrefix == "HoldStra")
                    {
                        // Final stage: weapon 0 is forced into the hand if something else is
                        // drawn, and the release happens only once because the phase moves from
                        // PreRelease to PostRelease. The parent is told cstDeadByShoot through
                        // lngChgStatusToParent and then detached, which returns the player to the
                        // full update path in Update.
                        if (strAnimation == "HoldStrangleFire02Aim01")
                        {
                            if (lngDrawnWeaponIndex != 0)
                            {
                                lngNextWeaponIndex = 0;
                                CommitChangeWeapon();
                            }
                            if (lngReleasePhase == clsAgainstTheDeadGame.cstReleasePhase.cstPreRelease)
                            {
                                blnWeapon01Fired = true;
                                lngReleasePhase = clsAgainstTheDeadGame.cstReleasePhase.cstPostRelease;
                                blnCalledToFire = true;
                                pptPlayer.pptParent.lngChgStatusToParent = clsAgainstTheDeadGame.cstChgStatusToParent.cstDeadByShoot;
                                pptPlayer.pptParent = null;
                            }
                        }
                        else if (strAnimation == "HoldStrangleFire01Aim01")
                        {
                            // Middle stage: after frame 20 of this animation weapon 0 is put in
                            // the hand at once and its ammo refilled to lngMaxAmmAmount; the
                            // follow-up Fire02 animation is requested on each call while this one
                            // plays.
                            if (lngDrawnWeaponIndex != 0 && 20 < pptPlayer.lngNextFrame)
                            {
                                lngNextWeaponIndex = 0;
                                CommitChangeWeapon();
                                if (0 < lstWeapons.Count)
                                {
                                    lstWeapons[0].lngAmmo = lstWeapons[0].lngMaxAmmAmount;
                                }
                            }
                            strAnim = "HoldStrangleFire02Aim01";
                            lngDrawSteps = 10;
                        }
                        else
                        {
                            // First stage: the current hold animation is cut off and the sequence
                            // is armed by setting PreRelease.
                            pptPlayer.blnAnimationActive = false;
                            strAnim = "HoldStrangleFire01Aim01";
                            lngReleasePhase = clsAgainstTheDeadGame.cstReleasePhase.cstPreRelease;
                        }
                        if (strAnim != "")
                        {
                            pptPlayer.SetNextAnimation(strAnim, lngDrawSteps);
                        }
                    }
                }
                else
                    lngHoldCounter += lngHoldGrabPower;
            }
            catch (Exception ex)
            {
                strErrors = ex.Message;
            }
            return blnCalledToFire;
        }


        /// <summary>
        /// Draws the body and then every weapon, folded ones included; each weapon draw has its own
        /// try so one failure does not stop the rest. The shot puppet is not drawn here.
        /// </summary>
        public void DrawModel(Matrix mtxView, Matrix mtxProjection, Matrix mtxWorldRotationForNormals)
        {
            int lngLoop = 0;
            if (pptPlayer != null)
            {
                pptPlayer.DrawModel(mtxView, mtxProjection, mtxWorldRotationForNormals);
            }
            for (lngLoop = 0; lngLoop < lstWeapons.Count; lngLoop++)
            {
                try
                {
                    lstWeapons[lngLoop].DrawModel(mtxView, mtxProjection, mtxWorldRotationForNormals);
                }
                catch (Exception ex)
                {
                    strErrors = ex.Message;
                }
            }
        }

        /// <summary>
        /// Returns a 4 by 4 rectangle for the player's marker on a map whose corner is lngLeft,
        /// lngTop, scaling world X and Z by 6/1300 plus a 1-pixel offset. For example X 650 and Z
        /// 1300 with corner 10, 20 give a rectangle at 14, 27. Without a body puppet, or on any
        /// failure, it returns the rectangle at 0, 0.
        /// </summary>
        public Rectangle MapPosition(int lngLeft, int lngTop)
        {
            Rectangle result = new Rectangle(0, 0, 4, 4);
            try
            {
                if (pptPlayer != null)
                {
                    result = new Rectangle(lngLeft + 1 + (int)(pptPlayer.vecPosition.X * 6 / 1300f),
                        lngTop + 1 + (int)(pptPlayer.vecPosition.Z * 6 / 1300f),
                        4, 4);
                }
            }
            catch
            {
                // Do Nothing
            }
            return result;
        }

        /// <summary>
        /// Requests the forward walk for the current weapon. It starts it when the body is idle, or
        /// cuts in when the body is coming to a stop from a forward walk, turning in place,
        /// sidestepping or walking back; a forward walk already running, or any other animation
        /// such as a hurt or hold, is left to play.
        /// </summary>
        public void WalkFrnt()
        {
            String strAnimation = pptPlayer.CurrentAnimation();
            // The 19-space pad keeps the 14- and 8-character prefix tests from throwing on short
            // names.
            String strPrefix = strAnimation + "                   ";
            Boolean blnUpdateAnimation = !pptPlayer.blnAnimationActive;

            try
            {
                if (!blnUpdateAnimation)
                {
                    if (strPrefix.Substring(0, 14) == "WalkFrnt2Stand")
                        blnUpdateAnimation = true;
                    else
                        switch (strPrefix.Substring(0, 8))
                        {
                            case "StandTrn":
                            case "WalkSide":
                            case "WalkBack":
                                blnUpdateAnimation = true;
                                break;
                        }
                }
                if (blnUpdateAnimation)
                {

                    pptPlayer.SetNextAnimation("WalkFrnt" + AnimationWeaponSufix(), clsAgainstTheDeadGame.cstAnimationWalkFrntFrames);
                }
            }
            catch (Exception ex)
            {
                strErrors = ex.Message;
            }
        }

        /// <summary>
        /// Mirror of WalkFrnt for walking back: it cuts in on WalkBack2Stand, turns in place,
        /// sidesteps and forward walks, and otherwise waits for the body to go idle.
        /// </summary>
        public void WalkBack()
        {
            String strAnimation = pptPlayer.CurrentAnimation();
            String strPrefix = strAnimation + "                   ";
            Boolean blnUpdateAnimation = !pptPlayer.blnAnimationActive;

            try
            {
                if (!blnUpdateAnimation)
                {
                    if (strPrefix.Substring(0, 14) == "WalkBack2Stand")
                        blnUpdateAnimation = true;
                    else
                        switch (strPrefix.Substring(0, 8))
                        {
                            case "StandTrn":
                            case "WalkSide":
                            case "WalkFrnt":
                                blnUpdateAnimation = true;
                                break;
                        }
                }

                if (blnUpdateAnimation)
                {
                    pptPlayer.SetNextAnimation("WalkBack" + AnimationWeaponSufix(), clsAgainstTheDeadGame.cstAnimationWalkBackFrames);
                }
            }
            catch (Exception ex)
            {
                strErrors = ex.Message;
            }
        }

        /// <summary>
        /// Chooses how to come to rest. An idle body gets the plain stand animation; a body walking
        /// forward or back (positive or negative lngIsWalking) gets the matching walk-to-stand
        /// transition at the walk frame rate; a body turning in place is sent straight to stand.
        /// Any other running animation, such as a hurt, is left alone.
        /// </summary>
        public void Stand()
        {
            String strAnimation = pptPlayer.CurrentAnimation();
            String strPrefix = strAnimation + "                   ";
            String strNewAnimation = "";
            int lngStandFrames = 1;

            try
            {
                if (!pptPlayer.blnAnimationActive)
                {
                    strNewAnimation = "Stand" + AnimationWeaponSufix();
                }
                else
                {
                    if (0 < pptPlayer.lngIsWalking)
                    {
                        strNewAnimation = "WalkFrnt2Stand" + AnimationWeaponSufix();
                        lngStandFrames = clsAgainstTheDeadGame.cstAnimationWalkFrntFrames;
                    }
                    else if (pptPlayer.lngIsWalking < 0)
                    {
                        strNewAnimation = "WalkBack2Stand" + AnimationWeaponSufix();
                        lngStandFrames = clsAgainstTheDeadGame.cstAnimationWalkBackFrames;
                    }
                    else if (strPrefix.Substring(0, 6) == "StandT")
                    {
                        strNewAnimation = "Stand" + AnimationWeaponSufix();
                    }
                }
                // Requesting only when the name differs keeps a stand or transition that is
                // already the current animation from being requested again on every call.
                if (strNewAnimation != "" && strNewAnimation != strAnimation)
                {
                    pptPlayer.SetNextAnimation(strNewAnimation, lngStandFrames);
                }
            }
            catch (Exception ex)
            {
                strErrors = ex.Message;
            }
        }

        /// <summary>
        /// Turns by half of lngTurnMagnitude per call and picks the turn animation rate from the
        /// size of that half: up to 4 units uses cstAnimationPlayerTurnFrames0, up to 8 uses
        /// cstAnimationPlayerTurnFrames1, anything larger cstAnimationPlayerTurnFrames2. For
        /// example a magnitude of 12 turns left by 6 with Frames1; -20 turns right by 10 with
        /// Frames2.
        /// </summary>
        public void Turn(ref clsDirectionMgr dirMgrHelper, int lngTurnMagnitude)
        {
            int lngFrames = clsAgainstTheDeadGame.cstAnimationPlayerTurnFrames2;
            int lngHalfMagnitude = lngTurnMagnitude / 2;

            int lngTurnDegress = lngHalfMagnitude;

            // Integer halving turns a magnitude of 1 or -1 into 0, so these small inputs
            // alternate: every second call turns by the full magnitude and the others do nothing.
            // The frame choice still sees 0 and uses Frames0.
            if (lngTurnMagnitude != 0 && lngHalfMagnitude == 0)
            {
                blnSmallStepToogle = !blnSmallStepToogle;
                if (blnSmallStepToogle)
                {
                    lngHalfMagnitude = lngTurnMagnitude;
                }
            }

            if (lngTurnDegress < 0) lngTurnDegress = -lngTurnDegress;
            if (lngTurnDegress <= 4)
                lngFrames = clsAgainstTheDeadGame.cstAnimationPlayerTurnFrames0;
            else if (lngTurnDegress <= 8)
                lngFrames = clsAgainstTheDeadGame.cstAnimationPlayerTurnFrames1;

            if (lngHalfMagnitude != 0)
            {
                // The new facing is wrapped into 0 up to but not including a full round; the turn
                // helpers then get false so they do not add their own fixed step on top.
                pptPlayer.lngHorzRotationIndex += lngHalfMagnitude;
                while (pptPlayer.lngHorzRotationIndex < 0)
                    pptPlayer.lngHorzRotationIndex += dirMgrHelper.lngFullRound;
                while (dirMgrHelper.lngFullRound <= pptPlayer.lngHorzRotationIndex)
                    pptPlayer.lngHorzRotationIndex -= dirMgrHelper.lngFullRound;

                // A negative step is shown as a right turn, a positive one as a left turn.
                if (lngHalfMagnitude < 0)
                    TurnRight(ref dirMgrHelper, false, lngFrames);
                else
                    TurnLeft(ref dirMgrHelper, false, lngFrames);
            }
        }

        /// <summary>
        /// Fixed turn of 8 units to the right with cstAnimationPlayerTurnFrames2.
        /// </summary>
        public void TurnRight(ref clsDirectionMgr dirMgrHelper)
        {
            TurnRight(ref dirMgrHelper, true, clsAgainstTheDeadGame.cstAnimationPlayerTurnFrames2);
        }

        /// <summary>
        /// With blnApplyTurn the facing drops by 8 units and wraps up from below 0; only the lower
        /// bound is checked because the value only decreases. The turn animation then cuts into any
        /// other Stand animation at once, but a right turn already playing, or any non-Stand
        /// animation, is replaced only once the body is idle.
        /// </summary>
        public void TurnRight(ref clsDirectionMgr dirMgrHelper, Boolean blnApplyTurn, int lngAnimationFrames)
        {
            String strAnimation = pptPlayer.CurrentAnimation();
            String strPrefix = strAnimation + "                   ";
            Boolean blnUpdateAnimation = false;

            try
            {

                if (blnApplyTurn)
                {
                    pptPlayer.lngHorzRotationIndex -= 8;
                    while (pptPlayer.lngHorzRotationIndex < 0) 
                        pptPlayer.lngHorzRotationIndex += dirMgrHelper.lngFullRound;
                }

                if (strPrefix.Substring(0, 11) == "StandTrnRgt")
                    blnUpdateAnimation = !pptPlayer.blnAnimationActive;
                else if (strPrefix.Substring(0, 5) == "Stand")
                    blnUpdateAnimation = true;
                else
                    blnUpdateAnimation = !pptPlayer.blnAnimationActive;

                if (blnUpdateAnimation)
                {
                    pptPlayer.SetNextAnimation("StandTrnRgt" + AnimationWeaponSufix(), lngAnimationFrames);
                }
            }
            catch (Exception ex)
            {
                strErrors = ex.Message;
            }
        }

        /// <summary>
        /// Fixed turn of 8 units to the left with cstAnimationPlayerTurnFrames2.
        /// </summary>
        public void TurnLeft(ref clsDirectionMgr dirMgrHelper)
        {
            TurnLeft(ref dirMgrHelper, true, clsAgainstTheDeadGame.cstAnimationPlayerTurnFrames2);
        }

        /// <summary>
        /// Mirror of the right turn: with blnApplyTurn the facing rises by 8 and wraps down from a
        /// full round, and the same interruption rules apply to StandTrnLft.
        /// </summary>
        public void TurnLeft(ref clsDirectionMgr dirMgrHelper, Boolean blnApplyTurn, int lngAnimationFrames)
        {
            String strAnimation = pptPlayer.CurrentAnimation();
            String strPrefix = strAnimation + "                   ";
            Boolean blnUpdateAnimation = false;

            try
            {

                if (blnApplyTurn)
                {
                    pptPlayer.lngHorzRotationIndex += 8;
                    while (dirMgrHelper.lngFullRound <= pptPlayer.lngHorzRotationIndex)
                        pptPlayer.lngHorzRotationIndex -= dirMgrHelper.lngFullRound;
                }

                if (strPrefix.Substring(0, 11) == "StandTrnLft")
                    blnUpdateAnimation = !pptPlayer.blnAnimationActive;
                else if (strPrefix.Substring(0, 5) == "Stand")
                    blnUpdateAnimation = true;
                else
                    blnUpdateAnimation = !pptPlayer.blnAnimationActive;

                if (blnUpdateAnimation)
                {
                    pptPlayer.SetNextAnimation("StandTrnLft" + AnimationWeaponSufix(), lngAnimationFrames);
                }
            }
            catch (Exception ex)
            {
                strErrors = ex.Message;
            }
        }

        /// <summary>
        /// Requests the half-turn unless one is already playing; it interrupts any other animation,
        /// and its Turn prefix then blocks Fire until it ends.
        /// </summary>
        public void Turn180()
        {
            Boolean blnUpdateAnimation = true;

            try
            {
                if (pptPlayer.blnAnimationActive && pptPlayer.CurrentAnimation().Contains("Turn180"))
                {
                    blnUpdateAnimation = false;
                }
                if (blnUpdateAnimation)
                {
                    pptPlayer.SetNextAnimation("Turn180" + AnimationWeaponSufix(), clsAgainstTheDeadGame.cstAnimationTurn180Frames);
                }
            }
            catch (Exception ex)
            {
                strErrors = ex.Message;
            }
        }

        /// <summary>
        /// Starts or keeps a right sidestep and sets the sideways move speed. A left sidestep is
        /// replaced at once, while a right sidestep or any other animation is replaced only once
        /// the body is idle.
        /// </summary>
        public void WalkSideRgt(float dblMoveAdj)
        {
            String strAnimation = pptPlayer.CurrentAnimation();
            String strPrefix = strAnimation + "                   ";
            Boolean blnUpdateAnimation = false;
            Boolean blnSetSpeed = false;

            try
            {
                // From here strPrefix holds the first 11 characters of the animation that was
                // playing before this call, and the speed test below uses it too.
                strPrefix = strPrefix.Substring(0, 11);
                if (strPrefix == "WalkSideRgt")
                {
                    if (!pptPlayer.blnAnimationActive)
                        blnUpdateAnimation = true;
                }
                else if (strPrefix == "WalkSideLft")
                    blnUpdateAnimation = true;
                else
                {
                    if (!pptPlayer.blnAnimationActive)
                        blnUpdateAnimation = true;
                }

                if (blnUpdateAnimation)
                {
                    pptPlayer.SetNextAnimation("WalkSideRgt" + AnimationWeaponSufix(), clsAgainstTheDeadGame.cstAnimationWalkSideFrames);
                }

                // Sideways speed is zeroed and then set only if that earlier animation was a walk
                // or an in-place turn, so the first call from a plain stand moves nothing. Right
                // steps are negative: with a side speed of 3, puppet scale 2 and dblMoveAdj -0.5,
                // dblMoveSide becomes -3.
                pptPlayer.dblMoveSide = 0.0f;
                if (strPrefix.Substring(0, 4) == "Walk")
                    blnSetSpeed = true;
                else if (strPrefix.Substring(0, 8) == "StandTrn")
                    blnSetSpeed = true;

                if (blnSetSpeed )
                    pptPlayer.dblMoveSide = -lngSideSpeed * pptPlayer.dblPuppetScale * MAbs(dblMoveAdj);
            }
            catch (Exception ex)
            {
                strErrors = ex.Message;
            }
        }

        
        /// <summary>
        /// Mirror of WalkSideRgt: a right sidestep is replaced at once, and the sideways speed
        /// comes out positive.
        /// </summary>
        public void WalkSideLft(float dblMoveAdj)
        {
            String strAnimation = pptPlayer.CurrentAnimation();
            String strPrefix = strAnimation + "                   ";
            Boolean blnUpdateAnimation = false;
            Boolean blnSetSpeed = false;

            try
            {
                strPrefix = strPrefix.Substring(0, 11);
                if (strPrefix == "WalkSideLft")
                {
                    if (!pptPlayer.blnAnimationActive)
                        blnUpdateAnimation = true;
                }
                else if (strPrefix == "WalkSideRgt")
                    blnUpdateAnimation = true;
                else
                {
                    if (!pptPlayer.blnAnimationActive)
                        blnUpdateAnimation = true;
                }

                if (blnUpdateAnimation)
                {
                    pptPlayer.SetNextAnimation("WalkSideLft" + AnimationWeaponSufix(), clsAgainstTheDeadGame.cstAnimationWalkSideFrames);
                }

                pptPlayer.dblMoveSide = 0.0f;
                if (strPrefix.Substring(0, 4) == "Walk")
                    blnSetSpeed = true;
                else if (strPrefix.Substring(0, 8) == "StandTrn")
                    blnSetSpeed = true;

                if (blnSetSpeed)
                    pptPlayer.dblMoveSide = lngSideSpeed * pptPlayer.dblPuppetScale * MAbs(dblMoveAdj);
            }
            catch (Exception ex)
            {
                strErrors = ex.Message;
            }
        }

        
        /// <summary>
        /// If a sidestep is playing, advances it 21 minus lngNextFrame times; at frame 15 that is
        /// six updates. At frame 21 or later, or for any other animation, nothing changes.
        /// </summary>
        public void WalkSideStop()
        {
            String strAnimation = pptPlayer.CurrentAnimation();
            String strPrefix = strAnimation + "                   ";
            int lngIterator = 0;

            try
            {
                strPrefix = strPrefix.Substring(0, 8);
                if (strPrefix == "WalkSide")
                {
                    for (lngIterator = (21 - pptPlayer.lngNextFrame); 0 < lngIterator; lngIterator--)
                    {
                        pptPlayer.UpdateCurrentAnimation();
                    }
                }
            }
            catch (Exception ex)
            {
                strErrors = ex.Message;
            }
        }

        /// <summary>
        /// Suffix that ties animation names to the drawn weapon, or Std01 when nothing is drawn.
        /// Fire and Reload compare it with the last five characters of the body animation, so a
        /// suffix of another length never matches there.
        /// </summary>
        public String AnimationWeaponSufix()
        {
            String strAnimSuffix = "Std01";

            try
            {
                if (0 <= lngDrawnWeaponIndex && lngDrawnWeaponIndex < lstWeapons.Count)
                {
                    strAnimSuffix = lstWeapons[lngDrawnWeaponIndex].strAnimationSuffix;
                }
            }
            catch
            { 
                // Do nothing
            }
            return strAnimSuffix;
        }

        /// <summary>
        /// Reload frame rate of the drawn weapon, or the handgun default when nothing is drawn.
        /// </summary>
        public int AnimationReloadFrames()
        {
            int lngReloadFrames = clsAgainstTheDeadGame.cstAnimationReloadFramesHandgun;

            try
            {
                if (0 <= lngDrawnWeaponIndex && lngDrawnWeaponIndex < lstWeapons.Count)
                {
                    lngReloadFrames = lstWeapons[lngDrawnWeaponIndex].lngAnimationReloadFrames;
                }
            }
            catch
            {
                // Do nothing
            }
            return lngReloadFrames;
        }

        /// <summary>
        /// Starts a shot on the complement. It needs a drawn weapon, a complement, an elapsed fire
        /// wait, a body animation that is idle or does not start with Hurt, Pick, Dead, Open, Need
        /// or Turn, a body animation ending with the drawn weapon's suffix, and an idle complement.
        /// A weapon with no rounds gets a reload instead.
        /// </summary>
        public void Fire(ref clsAnimLibrary libAnimations)
        {
            String strAnimation = pptPlayer.CurrentAnimation();
            String strFire = "";
            String strSufix = "";
            Boolean blnAllowChange = true;
            IWeapon wpnWeapon = null;

            try
            {
                if (0 <= lngDrawnWeaponIndex && lngDrawnWeaponIndex < lstWeapons.Count
                    && pptPlayer.pptComplement != null
                    && lngFireWait <= 0)
                {
                    if (pptPlayer.blnAnimationActive)
                    {
                        strFire = (strAnimation + "    ").Substring(0, 4);
                        if (strFire == "Hurt" || strFire == "Pick" || strFire == "Dead"
                            || strFire == "Open" || strFire == "Need" || strFire == "Turn")
                        {
                            blnAllowChange = false;
                        }
                    }

                    if (blnAllowChange)
                    {
                        wpnWeapon = lstWeapons[lngDrawnWeaponIndex];
                        strSufix = wpnWeapon.strAnimationSuffix;
                        // Prepending five spaces makes Substring(strAnimation.Length, 5) return
                        // the last five characters of the name, or a space-padded form of a
                        // shorter name; for example StandAim01 yields Aim01.
                        strFire = "     " + strAnimation;
                        if (strFire.Substring(strAnimation.Length, 5) == strSufix)
                        {
                            if (!pptPlayer.pptComplement.blnAnimationActive)
                            {
                                // A weapon whose lngMaxAmmAmount is 0 or less fires regardless of
                                // lngAmmo; others need at least one loaded round.
                                if (wpnWeapon.lngMaxAmmAmount <= 0 || 0 < wpnWeapon.lngAmmo)
                                {
                                    pptPlayer.pptComplement.SetNextAnimation("StandFire" + strSufix, 12);
                                    blnWeapon01Fired = true;

                                    // The shoot bone's transform is captured now, at the start of
                                    // the shot, for ShootUpdate; it is skipped when the shot
                                    // puppet's parent bone index is 0 or less.
                                    if (wpnWeapon != null && pptShoot != null)
                                    {
                                        if (wpnWeapon.pptWeapon != null && 0 < pptShoot.lngParentBoneIndex)
                                        {
                                            mtxWeaponSnapshotRot = wpnWeapon.pptWeapon.GetBoneTransform(pptShoot.lngParentBoneIndex);
                                        }
                                    }
                                }
                                else
                                {
                                    // Reload(false) applies the same fire-wait, suffix and
                                    // idle-complement checks, all of which already hold here.
                                    Reload(false, ref libAnimations);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                strErrors = ex.Message;
            }
        }

        /// <summary>
        /// Requests the reload animation on the complement, at the drawn weapon's reload frame
        /// rate, when the fire wait is over, the body animation ends with the current weapon suffix
        /// and the complement is idle. It moves no rounds; ReloadCommit does that.
        /// </summary>
        public void Reload(Boolean blnCommitShoot, ref clsAnimLibrary libAnimations)
        {
            String strAnimation = pptPlayer.CurrentAnimation();
            String strNewAnim = "";
            String strSufix = AnimationWeaponSufix();

            try
            {
                if (pptPlayer.pptComplement != null && lngFireWait <= 0)
                {
                    strNewAnim = "     " + strAnimation;
                        if (strNewAnim.Substring(strAnimation.Length, 5) == strSufix)
                        {
                            if (!pptPlayer.pptComplement.blnAnimationActive)
                            {
                                if (blnCommitShoot)
                                {
                                    // With blnCommitShoot, a StandFire animation still pending on
                                    // the complement is started first, before the reload request
                                    // is set.
                                    if (pptPlayer.pptComplement.blnAnimationChangePending
                                        && (pptPlayer.pptComplement.strNextAnimation + "         ").Substring(0, 9) == "StandFire")
                                    {
                                        pptPlayer.pptComplement.StartNextAnimation(ref libAnimations);
                                    }
                                }

                                pptPlayer.pptComplement.SetNextAnimation("StandReload" + strSufix, AnimationReloadFrames());
                            }
                        }
                }
            }
            catch (Exception ex)
            {
                strErrors = ex.Message;
            }
        }

        /// <summary>
        /// Tops up the drawn weapon from the matching spare pool, never beyond lngMaxAmmAmount and
        /// never more than the pool holds. For example with a maximum of 15, 4 loaded and 7 spare
        /// cst09mm rounds, 7 are moved: the weapon holds 11 and the pool is empty. Ammo types other
        /// than cst09mm and cst12ga find 0 available and are not refilled.
        /// </summary>
        public void ReloadCommit()
        {
            IWeapon wpnWeapon = null;
            int lngRealBulAmm = 0;
            int lngOptBulAmm = 0;
            try
            {
                if (0 <= lngDrawnWeaponIndex && lngDrawnWeaponIndex < lstWeapons.Count)
                {
                    wpnWeapon = lstWeapons[lngDrawnWeaponIndex];
                    lngOptBulAmm = wpnWeapon.lngMaxAmmAmount - wpnWeapon.lngAmmo;  // How much bulet the weapon could use
                    // Count the amount of available ammo
                    switch (wpnWeapon.lngAmmoType)
                    {
                        case clsAgainstTheDeadGame.cstAmmoType.cst09mm:
                            lngRealBulAmm = lngAmmo09mm;
                            break;
                        case clsAgainstTheDeadGame.cstAmmoType.cst12ga:
                            lngRealBulAmm = lngAmmo12ga;
                            break;
                    }
                    // Taking the smaller of need and stock caps the transfer; a weapon already at
                    // or over its maximum gives 0 or less and nothing moves.
                    if (lngRealBulAmm < lngOptBulAmm)
                        lngOptBulAmm = lngRealBulAmm;

                    if (0 < lngOptBulAmm)
                    {
                        wpnWeapon.lngAmmo += lngOptBulAmm;
                        switch (wpnWeapon.lngAmmoType)
                        {
                            case clsAgainstTheDeadGame.cstAmmoType.cst09mm:
                                lngAmmo09mm -= lngOptBulAmm;
                                break;
                            case clsAgainstTheDeadGame.cstAmmoType.cst12ga:
                                lngAmmo12ga -= lngOptBulAmm;
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                strErrors = ex.Message;
            }
        }

        /// <summary>
        /// Applies an attack to the player and picks the reaction animation. The facing difference
        /// decides the side the hit comes from, the impact and hold types pick the nature part of
        /// the animation name, damage is taken except for the knee-kick and strangle holds, and a
        /// fatal blow swaps in a death animation. Returns cstFatalHit only when that death
        /// animation exists.
        /// </summary>
        public clsAgainstTheDeadGame.cstHitType Hit(ref clsDirectionMgr dirMgrHelper, int lngDamage, clsAgainstTheDeadGame.cstImpactType lngImpactType, clsAgainstTheDeadGame.cstImpactType lngHoldType, int lngAttHorzRotIndex, int lngHitID, ref clsAnimLibrary libAnimations)
        {
            clsAgainstTheDeadGame.cstHitType lngResult = clsAgainstTheDeadGame.cstHitType.cstNormalHit;
            Boolean blnUpdateAnim = true;
            String strType = "Hurt";
            String strNature = "";
            String strNewAnim = "";
            String strDeadAnim = "";
            clsAgainstTheDeadGame.cstFacialExpression lngExpression = clsAgainstTheDeadGame.cstFacialExpression.cstWink;
            int lngFrames = clsAgainstTheDeadGame.cstAnimationHurtMleFrames;
            // Difference between the player's facing and the attacker's; 0 means both face the
            // same way.
            int lngVictimDrctnIndex = pptPlayer.lngHorzRotationIndex - lngAttHorzRotIndex;
            int lngHalfQuarter = dirMgrHelper.lngQuarterRound / 2;
            clsAgainstTheDeadGame.cstOrientation lngOrientation = clsAgainstTheDeadGame.cstOrientation.cstFront;
            Boolean blnModulateDamage = true;
            try
            {
                if (0 < lngHitID)
                    lngHitByHitID = lngHitID;
                else
                    lngHitByHitID = -1;

                // Wrapping keeps the difference between 0 and a full round inclusive; a value
                // exactly equal to a full round is kept and counts as behind in the next test.
                while (dirMgrHelper.lngFullRound < lngVictimDrctnIndex)
                    lngVictimDrctnIndex -= dirMgrHelper.lngFullRound;
                while (lngVictimDrctnIndex < 0)
                    lngVictimDrctnIndex += dirMgrHelper.lngFullRound;
                
                // Within half a quarter round of 0 or a full round is cstBack, the band above that
                // up to half a round minus it is cstRight, the band beyond half a round plus it is
                // cstLeft, and the band around half a round stays cstFront. With an illustrative
                // full round of 360: player 10 and attacker 350 give 20, cstBack; a difference of
                // 100 is cstRight; 180 is cstFront.
                if (lngVictimDrctnIndex <= lngHalfQuarter || (dirMgrHelper.lngFullRound - lngHalfQuarter) <= lngVictimDrctnIndex)
                {
                    lngOrientation = clsAgainstTheDeadGame.cstOrientation.cstBack;
                }
                else if (lngVictimDrctnIndex < (dirMgrHelper.lngHalfRound - lngHalfQuarter))
                    lngOrientation = clsAgainstTheDeadGame.cstOrientation.cstRight;
                else if ((dirMgrHelper.lngHalfRound + lngHalfQuarter) < lngVictimDrctnIndex)
                    lngOrientation = clsAgainstTheDeadGame.cstOrientation.cstLeft;

                // Impact types not listed here leave the nature empty, so the animation becomes
                // Hurt plus the weapon suffix.
                switch (lngImpactType)
                {
                    case clsAgainstTheDeadGame.cstImpactType.cstMeleeUpRight:
                        switch (lngOrientation)
                        {
                            case clsAgainstTheDeadGame.cstOrientation.cstLeft:
                                strNature = "MleSLf";
                                break;
                            case clsAgainstTheDeadGame.cstOrientation.cstRight:
                                strNature = "MleSRg";
                                break;
                            case clsAgainstTheDeadGame.cstOrientation.cstBack:
                                strNature = "MleTBk";
                                break;
                            default:
                                strNature = "MleLft";
                                break;
                        }
                        break;
                    case clsAgainstTheDeadGame.cstImpactType.cstMeleeUpLeft:
                        switch (lngOrientation)
                        {
                            case clsAgainstTheDeadGame.cstOrientation.cstLeft:
                                strNature = "MleSLf";
                                break;
                            case clsAgainstTheDeadGame.cstOrientation.cstRight:
                                strNature = "MleSRg";
                                break;
                            case clsAgainstTheDeadGame.cstOrientation.cstBack:
                                strNature = "MleTBk";
                                break;
                            default:
                                strNature = "MleRgt";
                                break;
                        }
                        break;
                    case clsAgainstTheDeadGame.cstImpactType.cstMeleeMiddle:
                        switch (lngOrientation)
                        {
                            case clsAgainstTheDeadGame.cstOrientation.cstLeft:
                                strNature = "MleMSL";
                                break;
                            case clsAgainstTheDeadGame.cstOrientation.cstRight:
                                strNature = "MleMSR";
                                break;
                            case clsAgainstTheDeadGame.cstOrientation.cstBack:
                                strNature = "MleMBk";
                                break;
                            default:
                                strNature = "MleMid";
                                break;
                        }
                        break;
                    case clsAgainstTheDeadGame.cstImpactType.cstHKneeKick:
                        // A knee kick plays PllKne at 8 frames per step and also turns the player
                        // back by a quarter round.
                        strNature = "PllKne";
                        lngFrames = 8;
                            pptPlayer.lngHorzRotationIndex -= dirMgrHelper.lngQuarterRound; 
                            break;
                    case clsAgainstTheDeadGame.cstImpactType.cstHStrangle2:
                        // The second strangle stage uses the Hold type and 15 frames per step, and
                        // it still takes damage.
                        strType = "Hold";
                        strNature = "Strangle02";
                            lngFrames = 15;
                            break;
                    case clsAgainstTheDeadGame.cstImpactType.cstHold:
                        // Hold grabs choose by lngHoldType; neither listed grab takes damage,
                        // while any other hold type keeps Hurt with an empty nature and takes
                        // damage.
                        switch (lngHoldType)
                        {
                            case clsAgainstTheDeadGame.cstImpactType.cstHKneeKick:
                            strType = "Hold";
                                strNature = "Pull";
                                lngFrames = 7;
                                blnModulateDamage = false;
                                break;
                            case clsAgainstTheDeadGame.cstImpactType.cstHStrangle:
                                // A strangle puts away any drawn weapon at once. While the release
                                // sequence is armed (PreRelease) the running animation is not
                                // replaced, so a repeated strangle does not restart the sequence
                                // UpdateHold is driving.
                                if (0 <= lngDrawnWeaponIndex)
                                {
                                    lngNextWeaponIndex = -1;
                                    CommitChangeWeapon();
                                }
                                if (lngReleasePhase != clsAgainstTheDeadGame.cstReleasePhase.cstPreRelease)
                                {
                                    strType = "Hold";
                                    strNature = "Strangle01";
                                    lngFrames = 20;
                                }
                                else
                                    blnUpdateAnim = false;
                                blnModulateDamage = false;
                                break;
                        }
                        break;
                }

                // For example a middle melee hit from the front with the Std01 suffix gives
                // HurtMleMidStd01.
                strNewAnim = strType + strNature + AnimationWeaponSufix();

                if (blnModulateDamage && 0 < lngDamage)
                {
                    lngHealth -= lngDamage;
                    if (lngHealth <= 0)
                    {
                        // The death name uses the nature with a fixed Aim01 suffix; for a middle
                        // melee hit it is DeadMleMidAim01. If the library lacks it, the hit plays
                        // as a normal hurt and only the message is kept, even though health is 0
                        // or less.
                        strDeadAnim = "Dead" + strNature + "Aim01";
                        if (libAnimations.AnimationExists(strDeadAnim))
                        {
                            // Dying holsters the weapon, which empties the hand and detaches the
                            // shot puppet.
                            lngNextWeaponIndex = -1;
                            CommitChangeWeapon();
                            lngResult = clsAgainstTheDeadGame.cstHitType.cstFatalHit;
                            strNewAnim = strDeadAnim;
                            lngFrames = clsAgainstTheDeadGame.cstAnimationDeadMleFrames;
                            lngExpression = clsAgainstTheDeadGame.cstFacialExpression.cstDeath;
                        }
                        else {
                            strErrors = "Death animation does not exist: " + strDeadAnim; 
                        }
                    }
                }
                // Only the armed strangle case clears blnUpdateAnim; every other hit sets both the
                // animation and the facial expression.
                if (blnUpdateAnim)
                {
                    pptPlayer.SetNextAnimation(strNewAnim, lngFrames);
                    pptPlayer.SetNextExpression(lngExpression, 1);
                }
            }
            catch (Exception ex)
            {
                strErrors = ex.Message;
            }
            return lngResult;
        }

        /// <summary>
        /// Push reaction with no damage: the same side bands as Hit choose PshTBk, PshSRg or
        /// PshSLf, the front band keeps PshFnt, and the animation plays at 7 frames per step.
        /// </summary>
        public Boolean Bump(ref clsDirectionMgr dirMgrHelper, int lngAttHorzRotIndex, ref clsAnimLibrary libAnimations)
        {
            Boolean blnDead = false;
            Boolean blnUpdateAnim = true;
            String strType = "Hurt";
            String strNature = "PshFnt";
            String strNewAnim = "";
            clsAgainstTheDeadGame.cstFacialExpression lngExpression = clsAgainstTheDeadGame.cstFacialExpression.cstWink;
            int lngFrames = 7;
            int lngVictimDrctnIndex = pptPlayer.lngHorzRotationIndex - lngAttHorzRotIndex;
            int lngHalfQuarter = dirMgrHelper.lngQuarterRound / 2;
            try
            {

                while (dirMgrHelper.lngFullRound < lngVictimDrctnIndex)
                    lngVictimDrctnIndex -= dirMgrHelper.lngFullRound;
                while (lngVictimDrctnIndex < 0)
                    lngVictimDrctnIndex += dirMgrHelper.lngFullRound;
                
                if (lngVictimDrctnIndex <= lngHalfQuarter || (dirMgrHelper.lngFullRound - lngHalfQuarter) <= lngVictimDrctnIndex)
                {
                    strNature = "PshTBk";
                }
                else if (lngVictimDrctnIndex < (dirMgrHelper.lngHalfRound - lngHalfQuarter))
                {
                    strNature = "PshSRg";
                }
                else if ((dirMgrHelper.lngHalfRound + lngHalfQuarter) < lngVictimDrctnIndex)
                {
                    strNature = "PshSLf";
                }
                strNewAnim = strType + strNature + AnimationWeaponSufix();

                if (blnUpdateAnim)
                {
                    pptPlayer.SetNextAnimation(strNewAnim, lngFrames);
                    pptPlayer.SetNextExpression(lngExpression, 1);
                }
            }
            catch (Exception ex)
            {
                strErrors = ex.Message;
            }
            return blnDead;
        }

        /// <summary>
        /// Adds lngHoldReleasePower to lngHoldCounter while the counter is at or above that value;
        /// with the default -100, 0 becomes -100 and then -200, after which further calls change
        /// nothing.
        /// </summary>
        public void ReleaseHold()
        {
            if (!(lngHoldReleasePower > lngHoldCounter))
            {
                lngHoldCounter += lngHoldReleasePower;
            }
        }

        /// <summary>
        /// Switches to the weapon at lngNewWeaponIndex, or to none with -1; other indexes are
        /// ignored. From an empty hand the weapon is drawn at once with its Draw animation;
        /// otherwise the change is staged, the UnFld animation started, and Update finishes it.
        /// </summary>
        public void ChangeWeapon(int lngNewWeaponIndex, ref clsAnimLibrary libAnimations)
        {
            String strAnimSuffix;
            String strAnimation;
            int lngFramesPerStep;
            String strNextAnimation;
            int lngNextFramesPerStep;
            Boolean blnAnimationChangePending;
            int lngNextFrame;
            int lngIterator;

            if (-1 <= lngNewWeaponIndex && lngNewWeaponIndex < lstWeapons.Count)
            {
                try
                {
                    // Same re-suffixing as Update's commit: the running body animation is
                    // restarted under the new suffix at the same frame, keeping its frame rate and
                    // pending follow-up, or the body is sent to Stand when idle.
                    if (lngDrawnWeaponIndex == -1)
                    {
                        strAnimSuffix = AnimationWeaponSufix();
                        SetWeapon(lngNewWeaponIndex, "", true);
                        lngNextWeaponIndex = -1;

                        blnIsChangingWeapons = false;
                        pptPlayer.pptComplement.SetNextAnimation("Draw" + AnimationWeaponSufix(), clsAgainstTheDeadGame.cstAnimationDrawFrames);
                        pptPlayer.pptComplement.blnAnimationActive = false;
                        pptPlayer.pptComplement.UpdateCurrentAnimation();
                        if (pptPlayer.blnAnimationActive)
                        {
                            strAnimation = pptPlayer.CurrentAnimation();
                            if (strAnimation.Contains(strAnimSuffix))
                            {
                                lngFramesPerStep = pptPlayer.lngAnmFramesPerStep;
                                strNextAnimation = pptPlayer.strNextAnimation;
                                lngNextFramesPerStep = pptPlayer.lngNextAnmFramesPerStep;
                                blnAnimationChangePending = pptPlayer.blnAnimationChangePending;
                                lngNextFrame = pptPlayer.lngNextFrame;

                                pptPlayer.blnAnimationDenyCustomActions = true;
                                pptPlayer.blnAnimationActive = false;
                                pptPlayer.SetNextAnimation(strAnimation.Replace(strAnimSuffix, AnimationWeaponSufix()), lngFramesPerStep);
                                pptPlayer.StartNextAnimation(ref libAnimations);
                                for (lngIterator = 0; lngIterator < lngNextFrame; lngIterator++)
                                {
                                    pptPlayer.UpdateCurrentAnimation();
                                }
                                if (blnAnimationChangePending)
                                {
                                    pptPlayer.SetNextAnimation(strNextAnimation, lngNextFramesPerStep);
                                }
                                pptPlayer.blnAnimationDenyCustomActions = false;
                            }
                        }
                        else
                            Stand();
                    }
                    else
                    {
                        // Only the target is stored here; a request during an UnFld that is
                        // already current just changes the target, because UnFold does not restart
                        // it.
                        lngNextWeaponIndex = lngNewWeaponIndex;
                        UnFold();
                    }
                }
                catch (Exception ex)
                {
                    strErrors = ex.Message;
                    pptPlayer.blnAnimationDenyCustomActions = false;
                }
            }
        }

        /// <summary>
        /// Commits the change at once, with no put-away or draw animation and without re-suffixing
        /// the body animation.
        /// </summary>
        public void ChangeWeaponImmediate(int lngNewWeaponIndex)
        {
            if (-1 <= lngNewWeaponIndex && lngNewWeaponIndex < lstWeapons.Count)
            {
                try
                {
                    lngNextWeaponIndex = lngNewWeaponIndex;
                    CommitChangeWeapon();
                }
                catch (Exception ex)
                {
                    strErrors = ex.Message;
                }
            }
        }

        /// <summary>
        /// Starts the UnFld animation on the complement at 8 frames per step when a weapon is
        /// drawn, unless the complement's current animation already starts with UnFld; Update
        /// watches for it to commit the change.
        /// </summary>
        private void UnFold()
        {
            String strPrefix = "";

            if (lngDrawnWeaponIndex != -1)
            {
                strPrefix = pptPlayer.pptComplement.CurrentAnimation() + "      ";
                if (strPrefix.Substring(0, 5) != "UnFld")
                {
                    pptPlayer.pptComplement.SetNextAnimation("UnFld" + AnimationWeaponSufix(), 8);
                }
            }
        }

        /// <summary>
        /// Each call turns the player toward facing 0 and then celebrates. A drawn weapon is first
        /// put away through UnFold with target -1. While the facing is more than
        /// cstAnimationVictorTurnSpeed from 0 it turns through Turn, which moves half that speed
        /// per call; once within it, the facing snaps to 0 and, if the hand is empty,
        /// StandCelebStd01 is requested once.
        /// </summary>
        public void VictorEntrance(ref clsDirectionMgr dirMgrHelper)
        {
            int lngTargetHorzRotationIndex = pptPlayer.lngHorzRotationIndex;
            int lngRotOffsetIndex = 0;
            if (lngDrawnWeaponIndex != -1)
            {
                lngNextWeaponIndex = -1;
                UnFold();
            }

            
            // A single wrap maps a facing above half a round to its negative equivalent, so the
            // sign shows the shorter way back to 0.
            if (dirMgrHelper.lngHalfRound < lngTargetHorzRotationIndex)
                lngTargetHorzRotationIndex -= dirMgrHelper.lngFullRound;
            else if (lngTargetHorzRotationIndex < -dirMgrHelper.lngHalfRound )
                lngTargetHorzRotationIndex += dirMgrHelper.lngFullRound;

            
            lngRotOffsetIndex = lngTargetHorzRotationIndex;
            if (lngRotOffsetIndex < 0) lngRotOffsetIndex = -lngRotOffsetIndex;

            if (clsAgainstTheDeadGame.cstAnimationVictorTurnSpeed < lngRotOffsetIndex)
            {

                // The step has the opposite sign to the offset, pushing the facing toward 0: an
                // illustrative facing of 300 in a 360 round becomes -60, so Turn receives the
                // positive speed and turns left by half of it.
                if (lngTargetHorzRotationIndex < 0)
                    lngTargetHorzRotationIndex = clsAgainstTheDeadGame.cstAnimationVictorTurnSpeed;
                else
                    lngTargetHorzRotationIndex = -clsAgainstTheDeadGame.cstAnimationVictorTurnSpeed;

                Turn(ref dirMgrHelper, lngTargetHorzRotationIndex);
            }
            else
            {
                // Within one step of 0 the facing is set to exactly 0.
                pptPlayer.lngHorzRotationIndex = 0;
                if (!blnSetVictorEntranceAnim && lngDrawnWeaponIndex == -1)
                {
                    pptPlayer.SetNextAnimation("StandCelebStd01", 20);
                    blnSetVictorEntranceAnim = true;
                }
            }
        }

        /// <summary>
        /// Plays OpenGate when lngKeyCount is at least the gate's key level and NeedAKey otherwise;
        /// with level 2, a count of 2 opens. Both names start with prefixes that block Fire while
        /// they play.
        /// </summary>
        public void OpenGate(int lngKeyLevel)
        {
            if (lngKeyLevel <= lngKeyCount)
            {
                pptPlayer.SetNextAnimation("OpenGate" + AnimationWeaponSufix(), 20);
            }
            else
                pptPlayer.SetNextAnimation("NeedAKey" + AnimationWeaponSufix(), 25);
        }

        /// <summary>
        /// Requests the pick-up animation on the complement, which also keeps Fire and Reload
        /// waiting until the complement is idle.
        /// </summary>
        public void PickUp()
        {
            try
            {
                pptPlayer.pptComplement.SetNextAnimation("PickUp" + AnimationWeaponSufix(), 20);
            }
            catch (Exception ex)
            {
                strErrors = ex.Message;
            }
        }

        /// <summary>
        /// Absolute value so dblMoveAdj only scales the sideways speed and each sidestep method
        /// alone sets its direction.
        /// </summary>
        private float MAbs(float dblValue)
        {
            if (dblValue < 0)
                return -dblValue;
            else
                return dblValue;
        }

        /// <summary>
        /// Scale for the shot puppet by timer value: 1 through 8 follow a curve that is highest at
        /// 4 and 5 and mirrored around them, 0 gives a smaller value, and any other value gives 1.
        /// </summary>
        public float ShootScale(int lngShootTimer)
        {
            float dblReturnValue = 1.0f;
            switch (lngShootTimer)
            {
                case 8:
                    dblReturnValue = 1.118f;
                    break;
                case 7:
                    dblReturnValue = 1.55f;
                    break;
                case 6:
                    dblReturnValue = 1.838f;
                    break;
                case 5:
                    dblReturnValue = 1.982f;
                    break;
                case 4:
                    dblReturnValue = 1.982f;
                    break;
                case 3:
                    dblReturnValue = 1.838f;
                    break;
                case 2:
                    dblReturnValue = 1.55f;
                    break;
                case 1:
                    dblReturnValue = 1.118f;
                    break;
                case 0:
                    dblReturnValue = 0.542f;
                    break;
            }
            return dblReturnValue;
        }
    }
}
