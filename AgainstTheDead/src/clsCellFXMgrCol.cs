/*
 * Keeps one clsCellFXMgr per model name and hands out models through it, creating and appending a
 * manager when no existing one yields a model. The graphics device given at construction is passed
 * to every manager call.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Collections.Generic;

namespace AgainstTheDead
{
    class clsCellFXMgrCol
    {
        public List<clsCellFXMgr> lstEffects = new List<clsCellFXMgr>();
        private GraphicsDevice grpGraphics = null;

        public clsCellFXMgrCol(GraphicsDevice Graphics)
        {
            grpGraphics = Graphics;
        }

        public Model GetModel(string strModelName, string strTextureName, clsAgainstTheDeadGame.cstWallShaderType lngWallShaderType, ContentManager oMyContentMgr)
        {
            Model mdlModel = null;
            clsCellFXMgr oNewFXMgr= null;

            foreach (clsCellFXMgr oFXMgr in lstEffects)
            {
                // The name match ignores case, so "Wall" and "WALL" are served by the same
                // manager.
                if (oFXMgr.strModel.ToUpper() == strModelName.ToUpper())
                {
                   mdlModel = oFXMgr.GetModel(strTextureName, lngWallShaderType, oMyContentMgr, grpGraphics);
                    break;
                }
            }

            // Reached when no manager matched or when the matching manager returned null; in the
            // second case another manager with the same name is appended.
            if (mdlModel == null)
            {
                oNewFXMgr = new clsCellFXMgr(strModelName);
                lstEffects.Add(oNewFXMgr);
                mdlModel = oNewFXMgr.GetModel(strTextureName, lngWallShaderType, oMyContentMgr, grpGraphics);
            }

            return mdlModel;
        }
    }
}
