/*
 * Compiles authored animation sequences into frame lists for each model and speed, and caches the
 * results. Source sequences sit in lstSequences, and dicSequenceNames maps each name to its index.
 * CompileAnimation fills that map on first use only when it is empty, so RefreshDictionary must be
 * called again if the list changes after that. A compiled result is cached under its name and
 * model, compared without case, plus its frames per step. FlushCachedSequences drops a model's
 * entries so the next request recompiles. Compilation turns integer phase rotations into matrices
 * and spreads each source frame after the first across lngFramesPerStep frames.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace AgainstTheDead
{
    public class clsAnimLibrary
    {
        public List<clsAnimSequence> lstSequences = new List<clsAnimSequence>();
        /// <summary>
        /// Maps names to indexes in lstSequences; lookups here are case-sensitive.
        /// </summary>
        public Dictionary<string, int> dicSequenceNames = new Dictionary<string, int>();
        private List<clsAnimSequence> lstCachedSequences = new List<clsAnimSequence>();
        private string strErrors = "";

        public enum cstAnimCompilationMode
        {
            cstNormalAcc = 0,
            cstCartesian = 1,
        }

        /// <summary>
        /// Rebuilds the map. A duplicate name throws on Add, which is caught, so the first index
        /// wins. Returns true if at least one name went in.
        /// </summary>
        public bool RefreshDictionary()
        {
            bool blnResult = false;
            dicSequenceNames.Clear();

            for (int X = 0; X < lstSequences.Count; X++)
            {
                try
                {
                    dicSequenceNames.Add(lstSequences[X].strName, X);
                    blnResult = true;
                }
                catch { }
            }

            return blnResult;
        }
        /// <summary>
        /// True only when the name is a key in the map; a missing or null name is caught and gives
        /// false.
        /// </summary>
        public bool AnimationExists(string strSequenceName)
        {
            bool blnResult = false;
            int lngIndex = -1;
            try
            {
                lngIndex = dicSequenceNames[strSequenceName];
                blnResult = true;
            }
            catch { }
            return blnResult;
        }
        /// <summary>
        /// Returns the cached sequence for this name, speed and model, or compiles a new one;
        /// returns null when the name is unknown. The first source frame is merged with frmStart
        /// and emitted once. Every later source frame becomes lngFramesPerStep compiled frames, so
        /// 3 source frames at 4 per step give 1 + 4 + 4 = 9.
        /// </summary>
        public clsAnimSequence CompileAnimation(string strSequenceName, int lngFramesPerStep, string strModelName, Dictionary<string, int> dicBones, Dictionary<int, int> dicParentBones, clsAnimFrame frmStart)
        {
            clsAnimSequence clsResult = null;
            clsAnimFrame frmExisting = null;
            int lngAnimSequenceIndex = -1;
            int lngNumberOfPhases = 128;
            int lngNumberOfPhasesBy2 = 64;
            int lngNumberOfPhasesByN2 = -64;
            int lngHalfNumberOfPhases = 64;
            int lngXOverTime = 0;

            bool blnAddStartNext = true;
            int lngSplitTo = 0;
            int lngLooper = 1;
            int lngStepValueStart = 0;
            int lngStepValueFinal = 0;
            cstAnimCompilationMode lngCompilationMode = cstAnimCompilationMode.cstNormalAcc;

            int Y = 0;

            string strLookupName = strSequenceName.ToUpper();
            string strLookupModelName = strModelName.ToUpper();
            Matrix mtxStartFrm = Matrix.Identity;

            // The cache match ignores case in both names, but the frames per step must be equal. A
            // difference only in case is recorded in strErrors, and the cached result is still
            // used.
            for (Y = 0; Y < lstCachedSequences.Count; Y++)
            {
                if (lstCachedSequences[Y].strName.ToUpper() == strLookupName && lstCachedSequences[Y].lngFramesPerStep == lngFramesPerStep && lstCachedSequences[Y].strModelName.ToUpper() == strLookupModelName )
                {
                    clsResult = lstCachedSequences[Y];
                    if (lstCachedSequences[Y].strName != strSequenceName || lstCachedSequences[Y].strModelName != strModelName)
                    {
                        strErrors = "Holy Smokes!!!!!";
                    }
                    break;
                }
            }
            if (clsResult == null)
            {
                // This only fills an empty map; a map built earlier is not refreshed here.
                if (dicSequenceNames.Count == 0)
                    RefreshDictionary();
                try
                {
                    // Unknown names throw KeyNotFoundException. It is caught, so the index stays
                    // -1 and null is returned.
                    lngAnimSequenceIndex = dicSequenceNames[strSequenceName];
                }
                catch { }
                if (lngAnimSequenceIndex >= 0)
                {
                    // The sequence's own phase count replaces the starting value of 128. For 64
                    // phases, half is 32, the wrap range is -32 to 32, and lngXOverTime is 32
                    // times the frames per step; that product is the divisor that splits angles
                    // across sub-frames.
                    if (lngNumberOfPhases > 16)
                    {
                        lngNumberOfPhases = lstSequences[lngAnimSequenceIndex].lngNumberOfPhases;
                        lngNumberOfPhasesBy2 = lngNumberOfPhases / 2;
                        lngNumberOfPhasesByN2 = -lngNumberOfPhasesBy2;
                        lngXOverTime = lngNumberOfPhasesBy2 * lngFramesPerStep;
                    }
                    clsResult = new clsAnimSequence();
                    clsResult.strName = lstSequences[lngAnimSequenceIndex].strName;
                    clsResult.strModelName = strModelName;
                    clsResult.lngFramesPerStep = lngFramesPerStep;
                    lngCompilationMode = CheckCompilationMode(strSequenceName, strModelName);
                    foreach (clsAnimFrame frmOriginal in lstSequences[lngAnimSequenceIndex].lstFrames)
                    {
                        // The first source frame gives one compiled frame with the full angle,
                        // after frmStart is folded in. Each later frame gives lngFramesPerStep
                        // sub-frames, each with 1/fps of the angle. A value of 0 or less makes
                        // later frames produce none.
                        if (blnAddStartNext)
                        {
                            lngLooper = 1;
                            lngHalfNumberOfPhases = lngNumberOfPhasesBy2;
                            frmExisting = frmOriginal.GetMergedClone(frmStart, false);
                        }
                        else
                        {
                            lngLooper = lngFramesPerStep;
                            lngHalfNumberOfPhases = lngXOverTime;
                            frmExisting = frmOriginal;
                        }

                        for (Y = 0; Y < lngLooper; Y++)
                        {
                            clsAnimFrame frmCompiled = new clsAnimFrame();
                            foreach (clsAnimMove fAnimMove in frmExisting.lstMoves)
                            {
                                // Skips moves that carry nothing and moves for bones the model
                                // lacks. Bone index 0 is also skipped by the check below.
                                if (!fAnimMove.IsRotEmpty() && dicBones.ContainsKey(fAnimMove.strBoneName))
                                {
                                    clsAnimMove fAnimCompiled = new clsAnimMove();
                                    try
                                    {
                                        fAnimCompiled.lngBoneIndex = dicBones[fAnimMove.strBoneName];

                                        fAnimCompiled.lngRotationType = fAnimMove.lngRotationType;

                                        if (fAnimCompiled.lngBoneIndex > 0)
                                        {
                                            Matrix mtxBuilder = Matrix.Identity;
                                            if (fAnimMove.lngRotateInPerpendicular != 0)
                                            {
                                                // Rotation values are wrapped into the half-phase
                                                // range before conversion. Example with 64 phases on
                                                // the first frame: 40 gives -40, adding 64 gives 24,
                                                // and 24 * PI / 32 is 0.75 PI about X.
                                                lngSplitTo = -fAnimMove.lngRotateInPerpendicular;
                                                while (lngSplitTo > lngNumberOfPhasesBy2)
                                                    lngSplitTo -= lngNumberOfPhases;
                                                while (lngSplitTo < lngNumberOfPhasesByN2)
                                                    lngSplitTo += lngNumberOfPhases;
                                                mtxBuilder *= Matrix.CreateRotationX((float)(Math.PI * lngSplitTo) / lngHalfNumberOfPhases);
                                            }
                                            if (fAnimMove.lngRotateInNormal != 0)
                                            {
                                                lngSplitTo = -fAnimMove.lngRotateInNormal;
                                                while (lngSplitTo > lngNumberOfPhasesBy2)
                                                    lngSplitTo -= lngNumberOfPhases;
                                                while (lngSplitTo < lngNumberOfPhasesByN2)
                                                    lngSplitTo += lngNumberOfPhases;
                                                // Cartesian mode rotates about the fixed Z axis with
                                                // the sign restored. Otherwise the axis is the
                                                // builder's current Forward, which already carries
                                                // the perpendicular rotation applied above.
                                                switch (lngCompilationMode)
                                                {
                                                    case cstAnimCompilationMode.cstCartesian:
                                                        mtxBuilder *= Matrix.CreateRotationZ((float)(Math.PI * -lngSplitTo) / lngHalfNumberOfPhases);
                                                        break;
                                                    default:
                                                        mtxBuilder *= Matrix.CreateFromAxisAngle(mtxBuilder.Forward, (float)(Math.PI * lngSplitTo) / lngHalfNumberOfPhases);
                                                        break;
                                                }
                                            }
                                            if (fAnimMove.lngRotateInDirection != 0)
                                            {
                                                lngSplitTo = fAnimMove.lngRotateInDirection;
                                                while (lngSplitTo > lngNumberOfPhasesBy2)
                                                    lngSplitTo -= lngNumberOfPhases;
                                                while (lngSplitTo < lngNumberOfPhasesByN2)
                                                    lngSplitTo += lngNumberOfPhases;
                                                // The direction rotation uses the builder's current
                                                // Up axis, taken after the other two rotations.
                                                mtxBuilder *= Matrix.CreateFromAxisAngle(mtxBuilder.Up, (float)(Math.PI * lngSplitTo) / lngHalfNumberOfPhases);
                                                // The integer value is also kept, split so that the
                                                // sub-frame parts add up exactly: 10 over 3
                                                // sub-frames gives 3, 3 and 4.
                                                if (lngLooper > 1)
                                                {
                                                    lngStepValueStart = lngSplitTo * Y / lngLooper;
                                                    lngStepValueFinal = lngSplitTo * (Y + 1) / lngLooper;
                                                    fAnimCompiled.lngRotateInDirection = lngStepValueFinal - lngStepValueStart;
                                                }
                                                else fAnimCompiled.lngRotateInDirection = lngSplitTo;
                                            }
                                            fAnimCompiled.mtxTrxnfrmAxis = mtxBuilder;
                                            // Displacement goes in as perpendicular, direction and
                                            // normal on X, Y and Z, scaled to 1/fps per sub-frame.
                                            fAnimCompiled.vecTrfrmPos = new Vector3(fAnimMove.lngDisplaceInPerpendicular, fAnimMove.lngDisplaceInDirection, fAnimMove.lngDisplaceInNormal);

                                            if (lngLooper > 1)
                                            {
                                                fAnimCompiled.vecTrfrmPos = fAnimCompiled.vecTrfrmPos * (1.0f / lngLooper);
                                            }
                                            // Absolute moves get a countdown of the remaining
                                            // sub-frames: with 4 per step, the values are 4, 3, 2
                                            // and 1.
                                            if (fAnimMove.lngRotationType == clsAnimMove.cstRotationType.cstAbsolute)
                                            {
                                                fAnimCompiled.lngProRate = lngLooper - Y;
                                            }
                                            frmCompiled.lstMoves.Add(fAnimCompiled);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        strErrors = ex.Message;
                                    }
                                }
                            }
                            // Body displacement is split evenly across the sub-frames as floats.
                            if (lngLooper > 0)
                            {
                                frmCompiled.lngBodyDisplacementInDirection = frmExisting.lngBodyDisplacementInDirection / lngLooper;
                                frmCompiled.lngBodyDisplacementInNormal = frmExisting.lngBodyDisplacementInNormal / lngLooper;
                                frmCompiled.lngBodyDisplacementInPerpendicular = frmExisting.lngBodyDisplacementInPerpendicular / lngLooper;
                            }
                            // Loop targets and impact point copies go only on the last sub-frame
                            // of each source frame.
                            if (Y == lngLooper - 1)
                            {
                                try
                                {
                                    frmCompiled.arrLoopToFrame[0] = FixLoopToFrame(lngFramesPerStep, frmExisting.arrLoopToFrame[0]);
                                    frmCompiled.arrLoopToFrame[1] = FixLoopToFrame(lngFramesPerStep, frmExisting.arrLoopToFrame[1]);
                                    frmCompiled.arrLoopToFrame[2] = FixLoopToFrame(lngFramesPerStep, frmExisting.arrLoopToFrame[2]);
                                    frmCompiled.arrLoopToFrame[3] = FixLoopToFrame(lngFramesPerStep, frmExisting.arrLoopToFrame[3]);
                                }
                                catch { }

                                try
                                {
                                    if( frmExisting.lstImpactPoints.Count >0 )
                                        foreach (clsImpactPoint fImpactPoint in frmExisting.lstImpactPoints)
                                        {
                                            frmCompiled.lstImpactPoints.Add(fImpactPoint.Clone());
                                        }
                                }
                                catch { }

                            }
                            clsResult.lstFrames.Add(frmCompiled);
                        }

                        // Every source frame after the first uses the sub-frame path.
                        blnAddStartNext = false;
                    }
                    if (clsResult != null)
                    {
                        try
                        {
                            // Empty results are returned but not cached, so the next call compiles
                            // again.
                            if (clsResult.lstFrames.Count > 0)
                            {
                                lstCachedSequences.Add(clsResult);
                            }
                        }
                        catch (Exception ex)
                        {
                            strErrors = ex.Message;
                        }
                    }
                }
            }
            return clsResult;
        }

        /// <summary>
        /// Maps a source frame number to the compiled index of its first sub-frame. -1 and 0 stay
        /// as they are. A positive n becomes (n - 1) * fps + 1, because source frame 0 compiles to
        /// a single frame. With 4 per step, 3 becomes 9.
        /// </summary>
        private int FixLoopToFrame(int lngFramesPerStep, int lngLoopToFrame)
        {
            int lngResult = lngLoopToFrame;
            if (lngResult != -1)
            {
                if (lngResult > 0)
                {
                    lngResult = (lngResult - 1) * lngFramesPerStep + 1;
                }
            }
            return lngResult;
        }
        /// <summary>
        /// Cartesian mode is chosen only when the sequence name contains SkiingTilt, matched with
        /// case; the model name is not consulted.
        /// </summary>
        private cstAnimCompilationMode CheckCompilationMode(string strAnimSequenceName, string strModelName)
        {
            cstAnimCompilationMode resultMode = cstAnimCompilationMode.cstNormalAcc;
            if (strAnimSequenceName.Contains("SkiingTilt")) resultMode = cstAnimCompilationMode.cstCartesian;
            return resultMode;
        }
        /// <summary>
        /// Removes cached sequences whose model name matches exactly, with case. It walks backward
        /// so that removals keep the remaining indices valid.
        /// </summary>
        public void FlushCachedSequences(string strModelName)
        {
            try
            {
                for (int Y = lstCachedSequences.Count - 1; Y >= 0; Y--)
                {
                    if (lstCachedSequences[Y].strModelName == strModelName)
                    {
                        lstCachedSequences.RemoveAt(Y);
                    }
                }
            }
            catch (Exception ex)
            {
                strErrors = ex.Message;
            }
        }
    }
}
