/*
 * Keeps a list of weapons with one selected index, and only the selected weapon is animated and
 * drawn. AddWeapon prepares each weapon's puppet for belt display, and IncWeaponIndex and
 * DecWeaponIndex cycle the selection with wraparound. Update spins the selected weapon by
 * advancing a rotation index, and Draw renders the selected entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace AgainstTheDead
{
    class clsWeaponBelt
    {
        public List<IWeapon> lstWeapons = new List<IWeapon>();
        public int lngDrawWeaponIndex = 0;
        int lngHorzRotationIndex = 0;
        string strErrors = "";

        public int lngCount { get { return lstWeapons.Count; } }


        public void AddWeapon(IWeapon wpnWeapon)
        {
            clsPuppet pptPuppet = null;
            string strErr = "";

            if (wpnWeapon != null)
            {
                if (wpnWeapon.pptWeapon != null)
                {
                    try
                    {
                        pptPuppet = wpnWeapon.pptWeapon;

                        // A weapon without a puppet is ignored. The list add comes after the
                        // animation and position setup, so a weapon whose setup throws is never
                        // added.
                        pptPuppet.SetNextAnimation("WeaponBeltSetup", 1);
                        pptPuppet.vecPosition.X = 0f;
                        pptPuppet.vecPosition.Y = 40f;
                        pptPuppet.vecPosition.Z = -200f;

                        lstWeapons.Add(wpnWeapon);
                    }
                    catch (Exception err)
                    {
                        strErr = err.Message;
                    }
                }
            }
        }




        public void IncWeaponIndex()
        {
            if (lstWeapons.Count == 1)
            {
                lngDrawWeaponIndex = 0;
            }
            else if (0 < lstWeapons.Count)
            {
                // Stepping past the end wraps to the start: with 3 weapons, index 2 moves to 3 and
                // resets to 0. An empty list leaves the index unchanged.
                lngDrawWeaponIndex = lngDrawWeaponIndex + 1;
                if (!(lstWeapons.Count > lngDrawWeaponIndex)) { lngDrawWeaponIndex = 0; }
            }
        }





        public void DecWeaponIndex()
        {
            if (lstWeapons.Count == 1)
            {
                lngDrawWeaponIndex = 0;
            }
            else if (0 < lstWeapons.Count)
            {
                lngDrawWeaponIndex = lngDrawWeaponIndex - 1;
                // Stepping below zero wraps to the last entry, so index 0 with 3 weapons becomes
                // 2.
                if (lngDrawWeaponIndex < 0) { lngDrawWeaponIndex = lstWeapons.Count - 1; }
            }
        }





        public void Update(ref clsAnimLibrary libAnimations, ref clsDirectionMgr dirMgrHelper)
        {
            IWeapon wpnWeapon = null;
            Matrix mtxHorzRotation = Matrix.Identity;

            try
            {
                // The index grows by 8 on each call and is passed by ref, so any value
                // GetDirectionItem writes back carries into the next call. Any exception is stored
                // in strErrors instead of leaving Update.
                lngHorzRotationIndex = lngHorzRotationIndex + 8;
                mtxHorzRotation = dirMgrHelper.GetDirectionItem(
                                                        ref lngHorzRotationIndex).mtxHorzRotation;

                if (0 <= lngDrawWeaponIndex && lngDrawWeaponIndex < lstWeapons.Count)
                {
                    wpnWeapon = lstWeapons[lngDrawWeaponIndex];
                    wpnWeapon.pptWeapon.lngHorzRotationIndex = lngHorzRotationIndex;
                    wpnWeapon.pptWeapon.mtxMainHorzRotation = mtxHorzRotation;
                    wpnWeapon.StaticUpdateScreenCtrl(ref libAnimations, Matrix.Identity);
                }
            }
            catch (Exception err)
            {
                strErrors = err.Message;
            }
        }








        public void Draw(Matrix mtxView, Matrix mtxProjection, 
                                                Matrix mtxWorldRotationForNormals)
        {
            if (0 <= lngDrawWeaponIndex && lngDrawWeaponIndex < lstWeapons.Count)
            {
                lstWeapons[lngDrawWeaponIndex].DrawModel(mtxView, mtxProjection, 
                                                                mtxWorldRotationForNormals);
            }
            else
            {
                // An out-of-range index draws nothing this frame and is reset to 0 for the next
                // one.
                lngDrawWeaponIndex = 0;
            }
        }
    }
}
