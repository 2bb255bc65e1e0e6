/*
 * A shotgun weapon that meets IWeapon by wrapping a single clsPuppet for loading, animating,
 * updating and drawing. LoadModel must run first: it loads the puppet, starts its Setup animation
 * and records the offset of the main pin bone. Loading a model named "MossbergShotgun" also raises
 * the damage and changes the pick item type. Most other properties return fixed values: 12-gauge
 * ammo, a magazine of 1 and fixed animation and bone names. The update, animation and draw calls
 * pass straight through to the puppet and do nothing, or return false, when it is null.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace AgainstTheDead
{
    /// <summary>
    /// Shotgun weapon wrapping one puppet model; damage and pick item type change when the model
    /// loaded is the Mossberg.
    /// </summary>
    internal class clsShotgun : IWeapon
    {
        // *************************************************************************************
        public clsAgainstTheDeadGame.cstWeapon lngType 
        { get { return clsAgainstTheDeadGame.cstWeapon.cstShotGun; } }

        // *************************************************************************************
        private clsPuppet pptLocalWeapon = null;
        /// <summary>
        /// Reads lngLocalDamage, which is 15 until LoadModel loads "MossbergShotgun" and sets it to
        /// 30.
        /// </summary>
        public int lngDamage
        { get { return lngLocalDamage; } }

        // *************************************************************************************
        public clsPuppet pptWeapon
        { get { return pptLocalWeapon; } set { pptLocalWeapon = value; } }

        // *************************************************************************************
        private Vector3 vecLocalMainPinOffset = Vector3.Zero;
        /// <summary>
        /// Stays Vector3.Zero until LoadModel stores the offset returned for the fplMain_Pin bone.
        /// </summary>
        public Vector3 vecMainPinOffset { get { return vecLocalMainPinOffset; } }

        // *************************************************************************************
        public int lngMagazine = 1;
        private int lngLocalAmmo = 2;
        /// <summary>
        /// The setter stores any value as given; lngMaxAmmAmount reports lngMagazine and is not
        /// checked here.
        /// </summary>
        public int lngAmmo { get { return lngLocalAmmo; } set { lngLocalAmmo = value; } }
        
        // *************************************************************************************
        public int lngMaxAmmAmount { get { return lngMagazine; } } 

        // *************************************************************************************
        public clsAgainstTheDeadGame.cstAmmoType lngAmmoType
        { get { return clsAgainstTheDeadGame.cstAmmoType.cst12ga; } }

        // *************************************************************************************
        public string strUpgrades { get { return ""; } set { } }

        // *************************************************************************************
        public string strAnimationSuffix { get { return "Aim02"; } }

        // *************************************************************************************
        public bool blnSetShoot { get { return true; } }

        // *************************************************************************************
        public string strAnimationSetupFold { get { return "ShotgunSetupFold"; } }
        public string strBoneSetupDrawn { get { return "fplLeftHand"; } }
        public string strBoneSetupFold { get { return "fplTorax"; } }
        public int lngSideSpeed { get { return clsAgainstTheDeadGame.cstPlayerMoveSideSpeed01; } }

        // *************************************************************************************
        private int lngLocalDamage = 15;
        /// <summary>
        /// Starts as the Remington type and is changed only by the Mossberg case in LoadModel;
        /// lngPickItemType exposes it read-only.
        /// </summary>
        private clsLevelScriptMgr.cstNPCharType lngLocalPickItemType = 
            clsLevelScriptMgr.cstNPCharType.cstRemingtonShotgun;
        public clsLevelScriptMgr.cstNPCharType lngPickItemType { get { return lngLocalPickItemType; } }

        // *************************************************************************************
        public int lngAnimationReloadFrames { get { return clsAgainstTheDeadGame.cstAnimationReloadFramesShotgun; } }

        private string strErrors = "";

        // *************************************************************************************
        public clsShotgun()
        {
            // The puppet is created here, so the null checks below only matter if pptWeapon is
            // later set to null.
            pptLocalWeapon = new clsPuppet();
        } //clsShotgun
        // *************************************************************************************	
        public bool LoadModel(string strPuppetModelName, float PuppetScale, 
            clsAgainstTheDeadGame.cstPuppetShaderType lngPuppetShaderType, 
            ref clsDirectionMgr dirMgrHelper, ref clsAnimLibrary libAnimations,
            ContentManager oMyContentMgr, GraphicsDevice grpGraphics)
        {
            bool blnReturn = false;
            // Held in a local variable because FixOffset takes the bone name by reference.
            string strBoneName = "fplMain_Pin";

            try
            { 
                if (pptLocalWeapon != null)
                {
                    // The result comes only from the puppet's own load. The animation, offset and
                    // Mossberg steps below still run when this returns false.
                    blnReturn = pptLocalWeapon.LoadModel(
                        strPuppetModelName, PuppetScale, lngPuppetShaderType, 
                        ref dirMgrHelper, ref libAnimations, oMyContentMgr, grpGraphics);
                    // The Setup animation starts at once so the model has a pose before its first
                    // update.
                    pptLocalWeapon.SetNextAnimation("Setup", 1);

                    // The offset of the main pin bone is kept for attaching the weapon; FixOffset
                    // receives the bone name by reference.
                    vecLocalMainPinOffset = pptLocalWeapon.FixOffset(ref strBoneName);

                    // Any model name other than "MossbergShotgun" keeps the base damage and pick
                    // item type.
                    switch (strPuppetModelName)
                    { 
                        // The match is exact and case-sensitive, so "mossbergshotgun" keeps damage
                        // 15 and the Remington type.
                        case "MossbergShotgun":
                            lngLocalDamage = 30;
                            lngLocalPickItemType = 
                                clsLevelScriptMgr.cstNPCharType.cstMossbergShotgun;
                            break;
                    } //switch
                } //if
            }
            catch (Exception e)
            {
                // Load errors are swallowed and kept only in strErrors; the caller sees false.
                strErrors = e.Message;
            }
            // This is false when the puppet load fails, when an exception was caught, or when
            // there is no puppet.
            return blnReturn;
        } // LoadModel

        // *************************************************************************************
        public bool StaticUpdate(
            ref clsAnimLibrary libAnimations, ref clsViewer vwrViewer, bool blnUpdateAnimationsOnly)
        {
            bool blnReturn = false;
            if (pptLocalWeapon != null)
            {
                // The viewer and library pass by reference to the puppet, which does all the work.
                // With no puppet, the method returns false.
                blnReturn = pptLocalWeapon.StaticUpdate(ref libAnimations, ref vwrViewer, blnUpdateAnimationsOnly);
            }
            return blnReturn;
        } // StaticUpdate
        // *************************************************************************************
        public bool StaticUpdateScreenCtrl(ref clsAnimLibrary libAnimations, Matrix mtxScreenCtrlWorld)
        {
            bool blnReturn = false;
            if (pptLocalWeapon != null)
            {
                // Same pass-through as StaticUpdate, but with an explicit world matrix for
                // on-screen control display.
                blnReturn = pptLocalWeapon.StaticUpdateScreenCtrl(ref libAnimations, mtxScreenCtrlWorld);
            }
            return blnReturn;
        } // StaticUpdateScreenCtrl
        // *************************************************************************************	
        public void SetNextAnimation(string strNewAnimation, int lngNewAnmFramesPerStep)
        {
            if (pptLocalWeapon != null)
            {
                // The animation name and frames-per-step go to the puppet unchanged. With no
                // puppet, the call is ignored.
                pptLocalWeapon.SetNextAnimation(strNewAnimation, lngNewAnmFramesPerStep);
            }
        } // SetNextAnimation
        // *************************************************************************************	
        public void DrawModel(Matrix mtxView, Matrix mtxProjection, Matrix mtxWorldRotationForNormals)
        {
            if (pptLocalWeapon != null)
            {
                // The weapon adds no transform of its own; the puppet draws with the matrices
                // exactly as given.
                pptLocalWeapon.DrawModel(mtxView, mtxProjection, mtxWorldRotationForNormals);
            }
        } // DrawModel

        // *************************************************************************************
    } //clsShotgun
} //AgainstTheDead
