/*
 * Caches wall-cell models per texture for one model base name, strModel. GetModel asks
 * GetTextureIndex for the texture's 1-based position, matched case-insensitively. A known texture
 * loads the model named strModel plus that two-digit number. A new texture is appended to
 * lstTextures, and its new position selects the numbered model, which gets a cloned wall shader
 * bound to that texture. As a result, the nth distinct texture requested is tied to model asset n.
 * Exceptions are stored in strErrors, and the method returns whatever model had been loaded by
 * then, or null if loading failed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;

namespace AgainstTheDead
{
    internal class clsCellFXMgr
    {
        // *************************************************************************************
        public List<string> lstTextures = new List<string>();

        // *************************************************************************************
        private string strErrors = "";

        // *************************************************************************************
        public string strModel = "";

        // *************************************************************************************
        public clsCellFXMgr(string Model)
        {
            strModel = Model;
        } //clsCellFXMgr

        // ********************************************************************************
        // This subroutine gets the model of the wall cell of a specific texture. The first
        // time that this subroutine is executed with an unexisting texture it defines this
        // specific texture for its model.

        public Model GetModel(string strTextureName,
            clsAgainstTheDeadGame.cstWallShaderType lngWallShaderType,
            ContentManager oMyContentMgr, GraphicsDevice grpGraphics)
        {
            Model mdlModel = null;
            Effect oCustomEffect = null;
            Texture2D texTexture = null;
            // 0 means the texture has not been registered yet. Any positive value is already a
            // model number.
            int lngIndex = GetTextureIndex(strTextureName, oMyContentMgr);

            try
            { 
                if (0 < lngIndex) //Display this texture
                {
                    // The "00" format pads to two digits. With strModel "Wall", index 3 loads
                    // Models\Walls\Wall03, while 12 gives Wall12 and 100 gives Wall100.
                    mdlModel = oMyContentMgr.Load<Model>(
                        "Models\\Walls\\" + strModel + lngIndex.ToString("00"));
                }
                else
                {
                    //Load texture onto shader

                    texTexture = oMyContentMgr.Load<Texture2D>("Textures\\Walls\\" + strTextureName);
                    lstTextures.Add(strTextureName);
                    // The name is added first, so the new Count is this texture's 1-based number
                    // and matches what GetTextureIndex will return for it later.
                    lngIndex = lstTextures.Count();

                    switch (lngWallShaderType)
                    { 
                        case clsAgainstTheDeadGame.cstWallShaderType.cstGradient:
                            // ContentManager returns one shared Effect per asset, so each texture
                            // clones its own copy. Setting WallTexture on the clone does not
                            // retexture walls that use other textures.
                            oCustomEffect = oMyContentMgr.Load<Effect>(@"WallShaderGrad").Clone();
                            break;
                        case clsAgainstTheDeadGame.cstWallShaderType.cstGate:
                            oCustomEffect = oMyContentMgr.Load<Effect>(@"WallShaderGate").Clone();
                            // The gate shader starts with an identity GateRotation, that is, no
                            // rotation.
                            oCustomEffect.Parameters["GateRotation"].SetValue(Matrix.Identity);
                            break;
                        default:
                            oCustomEffect = oMyContentMgr.Load<Effect>(@"WallShaderPC").Clone();
                            break;
                    } //switch

                    oCustomEffect.CurrentTechnique = oCustomEffect.Techniques["tchWallShader"];
                    oCustomEffect.Parameters["WallTexture"].SetValue(texTexture);
                    // Every new effect starts at full light (1.0).
                    oCustomEffect.Parameters["LightPercent"].SetValue(1.0f);

                    // Load model for this texture
                    mdlModel = oMyContentMgr.Load<Model>(
                        "Models\\Walls\\" + strModel + lngIndex.ToString("00"));

                    // Load custom effect for texture shader
                    foreach (ModelMesh mesh in mdlModel.Meshes)
                    {
                        foreach (ModelMeshPart meshPart in mesh.MeshParts)
                        {
                            // All mesh parts of this model share the one cloned effect, so a later
                            // change to its parameters affects the whole model.
                            meshPart.Effect = oCustomEffect;
                        } //foreach
                    } //foreach
                } //if
            }
            catch (Exception e)
            {
                strErrors = e.Message;                
            }
            return mdlModel;
        } //GetModel

        // ********************************************************************************
        // Look for texture by name and returns the index if it exits

        int GetTextureIndex(string strTextureName, ContentManager oMyContentMgr)
        {
            int lngReturn = 0;
            int lngIndex = 0;

            // Both sides are upper-cased, so "Brick" and "BRICK" map to the same entry. The return
            // is position + 1, or 0 when nothing matches.
            strTextureName = strTextureName.ToUpper();
            for (lngIndex = 0; lngIndex < lstTextures.Count; lngIndex++)
            {
                if (lstTextures[lngIndex].ToUpper() == strTextureName)
                {
                    lngReturn = lngIndex + 1;
                    break;
                } //if
            } //for lngIndex
            return lngReturn;
        } //GetTextureIndex
        // ********************************************************************************

    } //clsCellFXMgr
} //AgainstTheDead
