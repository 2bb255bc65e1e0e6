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
    /// <summary>
    /// Shared cache of wall models keyed by model name, so each model file is loaded through one
    /// clsCellFXMgr only.
    /// </summary>
    class clsCellFXMgrCol
    {
        public List<clsCellFXMgr> lstEffects = new List<clsCellFXMgr>();
        private GraphicsDevice grpGraphics = null;

        public clsCellFXMgrCol(GraphicsDevice Graphics)
        {
            grpGraphics = Graphics;
        }

        /// <summary>
        /// Names match case-insensitively. If the matching entry returns null, a second entry with
        /// the same name is added and asked again, so duplicates can build up.
        /// </summary>
        public Model GetModel(string strModelName, string strTextureName, clsAgainstTheDeadGame.cstWallShaderType lngWallShaderType, ContentManager oMyContentMgr)
        {
            Model aux = null;
            clsCellFXMgr wlMemoModel= null;

            foreach (clsCellFXMgr l_aux in lstEffects)
            {
                if (l_aux.strModel.ToUpper() == strModelName.ToUpper())
                {
                   aux = l_aux.GetModel(strTextureName, lngWallShaderType, oMyContentMgr, grpGraphics);
                    break;
                }
            }

            if (aux == null)
            {
                wlMemoModel = new clsCellFXMgr(strModelName);
                lstEffects.Add(wlMemoModel);
                aux = wlMemoModel.GetModel(strTextureName, lngWallShaderType, oMyContentMgr, grpGraphics);
            }

            return aux;
        }
    }
}
