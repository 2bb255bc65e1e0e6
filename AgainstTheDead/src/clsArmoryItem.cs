/*
 * Holds one armory entry: a weapon loaded twice from the same model name, once at game scale for
 * the player's hands and once at belt scale, along with store prices and ownership flags.
 * LoadModel builds the player copy first and copies its weapon type, pick item type and name from
 * it. Only then does it build the belt copy, and it reports success only when both copies exist.
 * LoadWeapon maps the model name to a handgun or shotgun class and loads that class's model with
 * the untextured puppet shader.
 */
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
    class clsArmoryItem
    {
        public int lngID = -1;
        public string strWeaponName = "";
        public IWeapon wpnPlayerWeapon = null;
        public IWeapon wpnBeltWeapon = null;
        public clsAgainstTheDeadGame.cstWeapon lngWeaponType = clsAgainstTheDeadGame.cstWeapon.cstHandGun;
        public clsLevelScriptMgr.cstNPCharType lngPickItemType = 0;

        public clsMessage msgName = new clsMessage(10, "");

        public int lngUpgradePrice = 10;
        public int lngDowngradePrice = 1;

        public bool blnPlayerHasIt = false;
        public bool blnUpgradeStoreHasIt = false;
        public bool blnDowngradeStoreHasIt = false;

        public bool LoadModel(string strWeaponModelName, float dblGameScale, float dblBeltScale, ref clsDirectionMgr dirMgrHelper, ref clsAnimLibrary libAnimations, ContentManager oMyContentMgr, GraphicsDevice grpGraphics)
        {
            bool blnLoaded = false;

            // An unrecognised name leaves wpnPlayerWeapon null, so the method returns false
            // without touching the type, pick item type or name fields.
            wpnPlayerWeapon = LoadWeapon(strWeaponModelName, dblGameScale, ref dirMgrHelper, ref libAnimations, oMyContentMgr, grpGraphics);
            if (null != wpnPlayerWeapon) 
            { 
                this.lngWeaponType = wpnPlayerWeapon.lngType;
                this.lngPickItemType = wpnPlayerWeapon.lngPickItemType;
                strWeaponName = strWeaponModelName;
                
                // Same name and shader as the player copy; only the scale differs. If this load
                // fails, the player copy and the fields copied from it stay set even though false
                // is returned.
                this.wpnBeltWeapon = LoadWeapon(strWeaponModelName, dblBeltScale, ref dirMgrHelper, ref libAnimations, oMyContentMgr, grpGraphics);
                if (null != wpnBeltWeapon) 
                { 
                    blnLoaded = true; 
                }
            }
           
            return blnLoaded;
        }

        private IWeapon LoadWeapon(string strWeaponModelName, float dblScale, ref clsDirectionMgr dirMgrHelper, ref clsAnimLibrary libAnimations, ContentManager oMyContentMgr, GraphicsDevice grpGraphics)
        {
            IWeapon oWeapon = null;
            clsAgainstTheDeadGame.cstPuppetShaderType lngShader = clsAgainstTheDeadGame.cstPuppetShaderType.cstPuppetNoTxt;

            // Exactly four names are matched, and string comparison is case-sensitive; any other
            // string falls to default and yields null with no model load.
            switch(strWeaponModelName)
            { 
                case "Beretta":
                    oWeapon = new clsHandgun();
                    break;
                case "SigSauer":
                    oWeapon = new clsHandgun();
                    break;
                case "RemingtonShotgun":
                    oWeapon = new clsShotgun();
                    break;
                case "MossbergShotgun":
                    oWeapon = new clsShotgun();
                    break;
                default:
                    break;
            }

            if (null != oWeapon)
            {
                // The shader is always cstPuppetNoTxt here, so the caller can only vary the model
                // name and the scale.
                oWeapon.LoadModel(strWeaponModelName, dblScale, lngShader, ref dirMgrHelper, ref libAnimations, oMyContentMgr, grpGraphics);
            }

            return oWeapon;
        }


    }
}
