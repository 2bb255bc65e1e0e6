/*
 * Holds a source or compiled animation: a named list of frames for a model, with its phase count
 * and frames per step. GetParentTransform asks frames from the last back to the first and stops at
 * the first that reports the bone found.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace AgainstTheDead
{
    public class clsAnimSequence
    {
        public Matrix GetParentTransform(int lngBoneIndex, Dictionary<string, int> dicBones, Dictionary<int, int> dicParentBones, ref bool blnFound)
        {
            Matrix mtxParent = Matrix.Identity;

            // If no frame finds the bone, the result is frame 0's, and identity when there are no
            // frames.
            for (int Z = lstFrames.Count - 1; Z >= 0; Z--)
            {
                mtxParent = lstFrames[Z].GetParentTransform(lngBoneIndex, dicBones, dicParentBones, ref blnFound);
                if (blnFound)
                {
                    break;
                }
            }
            return mtxParent;
        }

        public string strName = "";
        /// <summary>
        /// The number of phase units that make one full turn when CompileAnimation converts
        /// rotation values to angles.
        /// </summary>
        public int lngNumberOfPhases = 64;
        public string strModelName = "";
        public int lngFramesPerStep = 1;

        public List<clsAnimFrame> lstFrames = new List<clsAnimFrame>();
    }
}
