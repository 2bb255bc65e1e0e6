/*
 * Implements IWeapon by wrapping one clsPuppet. The fixed properties return constants for the
 * weapon type, ammo type, animation names, bone names and side speed. The loading, animation,
 * update and drawing calls are passed on to the puppet, and only when it is not null. Until
 * LoadModel runs, vecMainPinOffset stays zero, damage stays 4 and the pickup type stays SigSauer.
 * The class never changes the round count itself; it only exposes lngAmmo for reading and writing.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace AgainstTheDead
{
    /// <summary>
    /// Nine-round handgun using 9mm ammo; the loaded model name can change damage and pickup type.
    /// </summary>
    class clsHandgun : IWeapon
    {
        /// <summary>
        /// Created in the constructor, but pptWeapon can replace it or set it to null; every
        /// forwarding method checks for null and then returns false or does nothing.
        /// </summary>
        clsPuppet   pptLocalWeapon = null;
        /// <summary>
        /// Stays Vector3.Zero until LoadModel reads the main pin bone.
        /// </summary>
        Vector3     vecLocalMainPinOffset = Vector3.Zero;
        /// <summary>
        /// Public magazine size returned as lngMaxAmmAmount; changing it does not refill
        /// lngLocalAmmo.
        /// </summary>
        public int  lngMagazine = 9;
        /// <summary>
        /// Changed only through the lngAmmo setter, which has no clamp, so any value is stored as
        /// given, including a negative one or one above lngMagazine.
        /// </summary>
        int         lngLocalAmmo = 9;
        int         lngLocalDamage = 4;
        clsLevelScriptMgr.cstNPCharType lngLocalPickItemType = clsLevelScriptMgr.cstNPCharType.cstSigSauer;

        /// <summary>
        /// Holds the message of the last exception caught in LoadModel.
        /// </summary>
        string      strErrors = "";

        public clsHandgun()
        {
            pptLocalWeapon = new clsPuppet();
        }

        #region IWeapon Membres

        public clsAgainstTheDeadGame.cstWeapon lngType
        {
            get { return clsAgainstTheDeadGame.cstWeapon.cstHandGun; }
        }

        public int lngDamage
        {
            get { return lngLocalDamage; }
        }

        public clsPuppet pptWeapon
        {
            get
            {
                return pptLocalWeapon;
            }
            set
            {
                pptLocalWeapon = value;
            }
        }

        public Vector3 vecMainPinOffset
        {
            get { return vecLocalMainPinOffset; }
        }

        public int lngAmmo
        {
            get
            {
                return lngLocalAmmo;
            }
            set
            {
                lngLocalAmmo = value;
            }
        }

        public int lngMaxAmmAmount
        {
            get { return lngMagazine; }
        }

        public clsAgainstTheDeadGame.cstAmmoType lngAmmoType
        {
            get { return clsAgainstTheDeadGame.cstAmmoType.cst09mm; }
        }

        public string strUpgrades
        {
            get { return ""; } // No Upgrade for Handgun !!!
            // The setter ignores its value, so upgrades assigned to a handgun are dropped.
            set { }
        }

        public string strAnimationSuffix
        {
            get { return "Aim01"; }
        }

        public bool blnSetShoot
        {
            get { return true; }
        }

        public string strAnimationSetupFold
        {
            get { return "HandgunSetupFold"; }
        }

        public string strBoneSetupDrawn                     //Starting position
        {
            get { return "fplLeftHand"; }
        }

        public string strBoneSetupFold
        {
            get { return "fplHips"; }                       //Resting position
        }

        public int lngSideSpeed
        {
            get { return clsAgainstTheDeadGame.cstPlayerMoveSideSpeed01; }
        }

        public clsLevelScriptMgr.cstNPCharType lngPickItemType
        {
            get { return lngLocalPickItemType; }
        }

        /// <summary>
        /// Frames per step for the reload animation.
        /// </summary>
        public int lngAnimationReloadFrames
        {
            get { return clsAgainstTheDeadGame.cstAnimationReloadFramesHandgun; }
        }

        public bool LoadModel(string strPuppetModelName, float PuppetScale, clsAgainstTheDeadGame.cstPuppetShaderType lngPuppetShaderType, ref clsDirectionMgr dirMgrHelper, ref clsAnimLibrary libAnimations, ContentManager oMyContentMgr, GraphicsDevice grpGraphics)
        {
            bool blnRet = false;
            string strMainPinName = "fplMain_Pin";

            try
            {
                if (pptLocalWeapon != null)
                {
                    // blnRet comes only from the puppet's LoadModel; the pose, pin offset and
                    // model-name checks below still run when it returns false.
                    blnRet = pptLocalWeapon.LoadModel(strPuppetModelName, PuppetScale, lngPuppetShaderType, ref dirMgrHelper, ref libAnimations, oMyContentMgr, grpGraphics);
                    // Puppet starts in its "Setup" pose at one frame per step.
                    pptLocalWeapon.SetNextAnimation("Setup", 1);

                    // Offset of the main pin bone, used to attach the weapon.
                    vecLocalMainPinOffset = pptLocalWeapon.FixOffset(ref strMainPinName);

                    // The "Beretta" model has damage 2 instead of 4 and its own pickup type.
                    switch (strPuppetModelName)
                    {
                        case "Beretta":
                            // There is no branch that restores 4 or SigSauer, so after a Beretta
                            // load this object keeps damage 2 and the Beretta type even if another
                            // model is loaded later.
                            lngLocalDamage = 2;
                            lngLocalPickItemType = clsLevelScriptMgr.cstNPCharType.cstBeretta;
                            break;
                    }
                }
            }
            catch (Exception Ex)
            {
                // Load errors are stored, not thrown; the result is then false, unless it failed
                // after the puppet loaded.
                strErrors = Ex.Message;
            }

            return blnRet;
        }

        public bool StaticUpdate(ref clsAnimLibrary libAnimations, ref clsViewer vwrViewer, bool blnUpdateAnimationsOnly)
        {
            // Each of the three forwarding methods returns false when no puppet is attached, and
            // otherwise returns the puppet's own result.
            bool blnRet = false;

            if (pptLocalWeapon != null)
            {
                blnRet = pptLocalWeapon.StaticUpdate(ref libAnimations, ref vwrViewer, blnUpdateAnimationsOnly);
            }

            return blnRet;
        }

        public bool StaticUpdateScreenCtrl(ref clsAnimLibrary libAnimations, Matrix mtxScreenCtrlWorld)
        {
            bool blnRet = false;

            if (pptLocalWeapon != null)
            {
                blnRet = pptLocalWeapon.StaticUpdateScreenCtrl(ref libAnimations, mtxScreenCtrlWorld);
            }

            return blnRet;
        }

        public void SetNextAnimation(string strNewAnimation, int lngNewAnmFramesPerStep)
        {
            if (pptLocalWeapon != null)
            {
                pptLocalWeapon.SetNextAnimation(strNewAnimation, lngNewAnmFramesPerStep);
            }
        }

        public void DrawModel(Matrix mtxView, Matrix mtxProjection, Matrix mtxWorldRotationForNormals)
        {
            if (pptLocalWeapon != null)
            {
                pptLocalWeapon.DrawModel(mtxView, mtxProjection, mtxWorldRotationForNormals);
            }
        }

        #endregion
    }
}
