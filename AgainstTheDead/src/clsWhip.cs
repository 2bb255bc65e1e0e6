/*
 * Implements IWeapon for a weapon with no ammunition by wrapping one clsPuppet model. LoadModel
 * loads that model, starts its setup animation and records the main pin offset. The update,
 * animation and draw methods forward to the same puppet, and do nothing or return false when it is
 * null. Most properties return fixed values, and the setters for ammo and upgrades discard what
 * they are given.
 */
using System;

using static AgainstTheDead.clsAgainstTheDeadGame;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace AgainstTheDead
{
    /// <summary>
    /// Melee weapon with no ammunition; its damage and pickup type default to 3 and none.
    /// </summary>
    internal class clsWhip : IWeapon
    {
        /// <summary>
        /// Created in the constructor, so it is null only if pptWeapon is set to null.
        /// </summary>
        private clsPuppet pptLocalWeapon = null;
        private Vector3 vecLocalMainPinOffset = Vector3.Zero;
        /// <summary>
        /// Set only by LoadModel, for one model name; no later load resets it.
        /// </summary>
        private int lngLocalDamage = 3;
        private clsLevelScriptMgr.cstNPCharType lngLocalPickItemType = clsLevelScriptMgr.cstNPCharType.cstNone;
        /// <summary>
        /// Holds the message of the last exception caught in LoadModel.
        /// </summary>
        private string strErrors = "";

        public clsWhip()
        {
            pptLocalWeapon = new clsPuppet();
        }

        // as of IWeapon
        public cstWeapon lngType
        {
            // The type stays fixed even when the loaded model changes the damage and the pickup.
            get { return cstWeapon.cstWhip; }
        }

        public int lngDamage
        {
            get { return lngLocalDamage; }
        }

        public clsPuppet pptWeapon
        {
            get { return pptLocalWeapon; }
            set { ;  pptLocalWeapon = value; }
        }

        public Vector3 vecMainPinOffset
        {
            get { return vecLocalMainPinOffset; }
        }

        public int lngAmmo
        {
            get { return 0; }
            // Assignments are ignored, so lngAmmo always reads 0.
            set { ; }
        }

        public int lngMaxAmmAmount
        {
            get { return 0; }
        }

        public cstAmmoType lngAmmoType
        {
            get { return cstAmmoType.cstNone; }
        }

        public string strUpgrades
        {
            get { return ""; }
            set { }
        }

        public string strAnimationSuffix
        {
            get { return ("Whp01"); }
        }

        public bool blnSetShoot
        {
            get { return true; }
        }

        public string strAnimationSetupFold
        {
            get { return ""; }
        }

        public string strBoneSetupDrawn
        {
            get { return "fplLeftHand"; }
        }

        public string strBoneSetupFold
        {
            get { return "fplHips"; }
        }

        public int lngSideSpeed
        {
            get { return 38; }
        }

        public clsLevelScriptMgr.cstNPCharType lngPickItemType
        {
            get { return lngLocalPickItemType; }
        }

        public int lngAnimationReloadFrames
        {
            get { return 15; }
        }

        /// <summary>
        /// Loads the puppet with the given scale and shader type through the caller's direction
        /// manager, animation library, content manager and graphics device; returns the puppet's
        /// load result.
        /// </summary>
        public bool LoadModel(string strPuppetModelName, float PuppetScale, clsAgainstTheDeadGame.cstPuppetShaderType lngPuppetShaderType, ref clsDirectionMgr dirMgrHelper, ref clsAnimLibrary libAnimations, Microsoft.Xna.Framework.Content.ContentManager oMyContentMgr, Microsoft.Xna.Framework.Graphics.GraphicsDevice grpGraphics)
        {
            bool blnReturn = false;
            string strMainPinName = "fplMain_Pin";
            string strInternalName = strPuppetModelName;

            try
            {
                if (pptLocalWeapon != null)
                {
                    // If a later step throws, this result is still returned, and the message goes
                    // to strErrors; if the load itself throws, false is returned.
                    blnReturn = pptLocalWeapon.LoadModel(strPuppetModelName, PuppetScale, lngPuppetShaderType, ref dirMgrHelper, ref libAnimations, oMyContentMgr, grpGraphics);
                    pptLocalWeapon.SetNextAnimation("Setup", 1);
                    // The offset of the main pin bone places the weapon model in the hand; it is
                    // read after the setup animation is set.
                    vecLocalMainPinOffset = pptLocalWeapon.FixOffset(ref strMainPinName);
                    switch (strInternalName)
                    {
                        // Loading the model named "Beretta" through this class gives damage 2 and
                        // a pistol pickup.
                        case "Beretta":
                            lngLocalDamage = 2;
                            lngLocalPickItemType = clsLevelScriptMgr.cstNPCharType.cstBeretta;
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception exp)
            {
                strErrors = exp.Message;
            }
            return (blnReturn);
        }

        public bool StaticUpdate(ref clsAnimLibrary libAnimations, ref clsViewer vwrViewer, bool blnUpdateAnimationsOnly)
        {
            bool blnReturn = false;
            // Forwards to the puppet; returns false when there is none.
            if (pptLocalWeapon != null)
            {
                blnReturn = pptLocalWeapon.StaticUpdate(ref libAnimations, ref vwrViewer, blnUpdateAnimationsOnly);
            }
            return (blnReturn);
        }

        public bool StaticUpdateScreenCtrl(ref clsAnimLibrary libAnimations, Matrix mtxScreenCtrlWorld)
        {
            bool blnReturn = false;
            if (pptLocalWeapon != null)
            {
                blnReturn = pptLocalWeapon.StaticUpdateScreenCtrl(ref libAnimations, mtxScreenCtrlWorld);
            }
            return (blnReturn);
        }

        /// <summary>
        /// Passes the animation name and frames per step straight to the puppet.
        /// </summary>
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
    }
}
