/*
 * One wall piece of a labyrinth cell. Its constructor loads the model through the effects
 * collection for the chosen shader type, and callers then set mtxWorld and the light values before
 * drawing. SetLight picks which incoming light figures to keep depending on the shader type. Both
 * DrawModel overloads skip everything when the light percent is zero or below; otherwise they push
 * matrices and shader-specific parameters into every effect of every mesh and draw each mesh,
 * reporting whether anything was drawn.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using AgainstTheDead;

namespace AgainstTheDead
{
    class clsCellWall
    {
        private Model mdlWall = null;
        public bool blnIsAHole = false;
        public bool blnIsAWall = true;
        public cls3DMapCell.cstWallType lngWallType = default(cls3DMapCell.cstWallType);
        /// <summary>
        /// Fixed at construction; it decides which inputs SetLight keeps and which extra shader
        /// parameters DrawModel sets.
        /// </summary>
        private clsAgainstTheDeadGame.cstWallShaderType lngWallShaderType = clsAgainstTheDeadGame.cstWallShaderType.cstStandard;
        public string strExtraEnd01 = "";
        public int lngVertIterations = 0;
        public int lngSpecialIndex = -1;
        public Matrix mtxGateRotation = Matrix.Identity;
        public Matrix mtxWorld = Matrix.Identity;
        /// <summary>
        /// Sent to the shader only for the gradient shader type.
        /// </summary>
        public Vector4 vecSurroundLightPrcnt = Vector4.Zero;
        /// <summary>
        /// Also acts as the draw gate: a value of 0 or less makes both DrawModel overloads draw
        /// nothing and return false.
        /// </summary>
        public float dblLightPercent = 1f;
        /// <summary>
        /// Updated by SetLight only for non-standard shaders and sent only for the gradient shader.
        /// </summary>
        public float dblLightCurtain = 1f;

        // --------------------------------------

        public clsCellWall(string strWallModelName, string strTextureName, bool blnHole, bool blnWall, clsAgainstTheDeadGame.cstWallShaderType lngShaderType, clsCellFXMgrCol oMyEffects, ContentManager oMyContentMgr)
        {
            lngWallShaderType = lngShaderType;
            mdlWall = oMyEffects.GetModel(strWallModelName, strTextureName, lngWallShaderType, oMyContentMgr);
            blnIsAHole = blnHole;
            blnIsAWall = blnWall;
        }

        /// <summary>
        /// For the standard shader only the third argument is used: SetLight(0.4f, 0.7f, 0.9f) sets
        /// dblLightPercent to 0.9 and leaves the curtain as it was. Gradient and gate shaders take
        /// the first two arguments instead.
        /// </summary>
        public void SetLight(float dblCellLightPercent, float dblCellLightCurtain, float dblCellStandardLight)
        {
            if (lngWallShaderType == clsAgainstTheDeadGame.cstWallShaderType.cstStandard)
            {
                dblLightPercent = dblCellStandardLight;
            }
            else
            {
                dblLightPercent = dblCellLightPercent;
                dblLightCurtain = dblCellLightCurtain;
            }
        }

        /// <summary>
        /// Returns true once at least one mesh has been drawn; false if the light gate is closed or
        /// the model has no meshes.
        /// </summary>
        public bool DrawModel(Matrix mtxView, Matrix mtxProjection)
        {
            bool blnDrawn = false;

            if (0f < dblLightPercent)
            {
                foreach (ModelMesh mshMesh in mdlWall.Meshes)
                {
                    foreach (Effect fxEffect in mshMesh.Effects)
                    {
                        // Every effect on the mesh is expected to declare World, View, Projection
                        // and LightPercent, plus the parameters named for its shader type.
                        fxEffect.Parameters["World"].SetValue(mtxWorld);
                        fxEffect.Parameters["View"].SetValue(mtxView);
                        fxEffect.Parameters["Projection"].SetValue(mtxProjection);

                        // A shader type with no case here receives only the three matrices.
                        switch (lngWallShaderType)
                        {
                            case clsAgainstTheDeadGame.cstWallShaderType.cstStandard:
                                fxEffect.Parameters["LightPercent"].SetValue(dblLightPercent);
                                break;
                            case clsAgainstTheDeadGame.cstWallShaderType.cstGradient:
                                fxEffect.Parameters["LightPercent"].SetValue(dblLightPercent);
                                fxEffect.Parameters["SurroundLightPrcnt"].SetValue(vecSurroundLightPrcnt);
                                fxEffect.Parameters["LightCurtain"].SetValue(dblLightCurtain);
                                break;
                            case clsAgainstTheDeadGame.cstWallShaderType.cstGate:
                                fxEffect.Parameters["LightPercent"].SetValue(dblLightPercent);
                                fxEffect.Parameters["GateRotation"].SetValue(mtxGateRotation);
                                break;
                        }
                    }

                    // Called after every effect of the mesh has its parameters set, so all of its
                    // parts draw with the same values.
                    mshMesh.Draw();
                    blnDrawn = true;
                }
            }

            return blnDrawn;
        }

        /// <summary>
        /// Same as the other overload except for the world matrix passed to the shaders.
        /// </summary>
        public bool DrawModel(Matrix mtxView, Matrix mtxProjection, Matrix mtxVertIteration)
        {
            bool blnDrawn = false;

            if (0f < dblLightPercent)
            {
                foreach (ModelMesh mshMesh in mdlWall.Meshes)
                {
                    foreach (Effect fxEffect in mshMesh.Effects)
                    {
                        // With XNA's row-vector convention, mtxWorld is applied first and
                        // mtxVertIteration afterwards, so the extra matrix moves the already
                        // placed wall.
                        fxEffect.Parameters["World"].SetValue(mtxWorld * mtxVertIteration);
                        fxEffect.Parameters["View"].SetValue(mtxView);
                        fxEffect.Parameters["Projection"].SetValue(mtxProjection);

                        switch (lngWallShaderType)
                        {
                            case clsAgainstTheDeadGame.cstWallShaderType.cstStandard:
                                fxEffect.Parameters["LightPercent"].SetValue(dblLightPercent);
                                break;
                            case clsAgainstTheDeadGame.cstWallShaderType.cstGradient:
                                fxEffect.Parameters["LightPercent"].SetValue(dblLightPercent);
                                fxEffect.Parameters["SurroundLightPrcnt"].SetValue(vecSurroundLightPrcnt);
                                fxEffect.Parameters["LightCurtain"].SetValue(dblLightCurtain);
                                break;
                            case clsAgainstTheDeadGame.cstWallShaderType.cstGate:
                                fxEffect.Parameters["LightPercent"].SetValue(dblLightPercent);
                                fxEffect.Parameters["GateRotation"].SetValue(mtxGateRotation);
                                break;
                        }
                    }

                    mshMesh.Draw();
                    blnDrawn = true;
                }
            }

            return blnDrawn;
        }
    }
}
