using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Content;

namespace AgainstTheDead
{
    /// <summary>
    /// Holds one animated model instance: its mesh and shader effects, the per-bone pose state, its
    /// placement in the labyrinth and optional links to a parent puppet, a complement puppet and a
    /// hair chain. Most members are public fields that other game code reads and writes directly,
    /// so their meaning comes from the methods below.
    /// </summary>
    class clsPuppet
    {
        /// <summary>
        /// Names of hair root bones, tried in this order by FixPonyTailBoneDictionary. The first
        /// one found becomes the hair hook, and the names earlier in the list are added to the name
        /// map as aliases of it, so the hair code can always fetch the root as cstRootName00.
        /// </summary>
        private const string cstRootName00 = "fplBase";
        private const string cstRootName01 = "fplLH03Link00";
        private const string cstRootName02 = "fplBraid01Lnk00";
        private const string cstRootName03 = "fplLH04Link00";
        private const string cstRootName04 = "fplPT02Link00";

        /// <summary>
        /// Bone index where UpdateFrame starts its recursive walk. LoadModel sets it to 2 again,
        /// and the walk only follows children and the funny-bone jump from there.
        /// </summary>
        private int lngStartingBone = 2;
        /// <summary>
        /// A childless bone with this index makes UpdateFrame continue at index lngFunnyBone + 1,
        /// even though the hierarchy has no such link. LoadModel raises it to 3 for the models
        /// whose palette offset is 4.
        /// </summary>
        private int lngFunnyBone = 2;
        /// <summary>
        /// Palette shift: model bone i writes to mtxBoneSkeleton[i - lngBoneOffset]. With the
        /// default 3, bone 5 lands in slot 2 and bones 0 to 2 are never written. UpdateFrame, both
        /// hair copy loops, GetBoneTransform and GetBoneRelativePosition all apply the same shift,
        /// so they must change together.
        /// </summary>
        private int lngBoneOffset = 3;

        /// <summary>
        /// Cached indices of named bones, filled while LoadModel scans bone names. A bone missing
        /// from the model leaves its index at 0, which the ankle helpers treat as absent.
        /// </summary>
        private int lngMainPinIndex = 0;
        private int lngHeadSegIndex = 0;
        private int lngHipsIndex = 0;
        private int lngLeftAnkleIndex = 0;
        private int lngRightAnkleIndex = 0;
        #region "Other puppets (parents and complement)"
        /// <summary>
        /// Uniform scale applied first in every world matrix built here. LoadModel replaces it with
        /// the scale passed in, while bone positions themselves stay in unscaled model units.
        /// </summary>
        public Matrix mtxScale = Matrix.CreateScale(0.5f);
        /// <summary>
        /// Final world matrix handed to the shader by DrawModel. It is rebuilt at the end of
        /// Update, StaticUpdate, StaticUpdatePuppet and StaticUpdateScreenCtrl.
        /// </summary>
        public Matrix mtxMyWorld = Matrix.Identity;
        /// <summary>
        /// Labyrinth cell indices of the current position. Update passes them to every collision
        /// probe and overwrites them only when the new position falls in a floor cell.
        /// </summary>
        public int lngLabPositionX = 0;
        public int lngLabPositionY = 0;
        public int lngLabPositionZ = 0;
        public bool blnIsVisibleToPlayer = false;
        /// <summary>
        /// Probe distances along the facing and sideways directions, used by Update's wall checks.
        /// LoadModel recomputes both from cstDefaultLengthAdjust01 and the puppet scale.
        /// </summary>
        public int lngLengthAdjustFront = 300;
        public int lngLengthAdjustSides = 300;
        /// <summary>
        /// Square of 80 percent of the front probe distance, as set by LoadModel. The initializer
        /// 90000 is the square of the initial 300 before that recomputation.
        /// </summary>
        public float dblLengthAdjustSq = 90000.0f;
        public Vector3 vecPosition = new Vector3(0.0f, 0.0f, 0.0f);
        public Vector3 vecDirection = new Vector3(0.0f, 0.0f, -1.0f);
        public Vector3 vecSideDir = new Vector3(0.0f, -1.0f, 0.0f);
        /// <summary>
        /// Rotation about the vertical axis, taken from the direction manager for
        /// lngHorzRotationIndex. It is used in the world matrix and, through its Left vector, for
        /// the side wall probes.
        /// </summary>
        public Matrix mtxMainHorzRotation = Matrix.Identity;
        /// <summary>
        /// Integer heading looked up in clsDirectionMgr. Turn180 animations add 1440 to it, and
        /// StaticUpdatePuppet copies it from the parent plus lngParentHorzRotOffset in
        /// position-and-rotation mode.
        /// </summary>
        public int lngHorzRotationIndex = 0;
        private float dblLocalLowestPoint = 0.0f;
		public float dblLowestPoint
		{
			get 
            { 
                return dblLocalLowestPoint; 
            }
			set 
            {
                ; // do nothing!!!
            }
		}
        /// <summary>
        /// Proxies the hair chain's stored previous rotation index. With no hair object, the getter
        /// falls back to this puppet's own rotation index and the setter discards the value.
        /// </summary>
        public int lngHairPrevPuppetRotIndex
        {
            get
            {
                int lngResult = lngHorzRotationIndex;
                if (pptHair != null)
                {
                    lngResult = pptHair.lngPreviousPuppetHorzRotIndex;
                }
                return lngResult;
            }
            set
            {
                if (pptHair != null)
                {
                    pptHair.lngPreviousPuppetHorzRotIndex = value;
                }
            }
        }
        public int lngPuppetAnkleGap = clsAgainstTheDeadGame.cstPuppetAnkleGap;
        public clsAgainstTheDeadGame.cstSex lngSex = clsAgainstTheDeadGame.cstSex.cstNA;
        public float dblPuppetScale = 1.0f;
        /// <summary>
        /// Puppet this one is attached to. When set, StaticUpdate and StaticUpdatePuppet take
        /// position and rotation from it, and Update skips gravity.
        /// </summary>
        public clsPuppet pptParent = null;
        /// <summary>
        /// Parent bone index, resolved lazily from strParentBone. Any value of 0 or less makes the
        /// static updates look the name up again every frame, and an unknown name yields 0, so bone
        /// 0 can never serve as an attachment point.
        /// </summary>
        public int lngParentBoneIndex = -1;
        public string strParentBone = "";
        /// <summary>
        /// Read only in position-and-rotation parent mode. The heading offset is added to the
        /// parent's heading, the offset's Y is added as height, and its X is applied along the
        /// parent's facing direction; its Z is not read.
        /// </summary>
        public int lngParentHorzRotOffset = 0;
        public Vector3 vecParentPosOffset = Vector3.Zero;
        /// <summary>
        /// Chooses how StaticUpdatePuppet follows the parent; any value other than cstPosAndRtn
        /// behaves like cstFullTrxn.
        /// </summary>
        public clsAgainstTheDeadGame.cstParentMode lngParentMode = clsAgainstTheDeadGame.cstParentMode.cstFullTrxn;
        /// <summary>
        /// Impact points of the frame just played, cloned from the animation with the puppet scale
        /// applied. The list is replaced on every animated frame and emptied while no animation is
        /// active.
        /// </summary>
        public List<clsImpactPoint> lstImpactPoints = new List<clsImpactPoint>();
        /// <summary>
        /// Gravity state, used only by Update when there is no parent. dblFallSpeed accumulates
        /// downward speed per frame, and dblPuppetHeight is the resting Y at which the fall stops.
        /// </summary>
        public bool blnProcessGravity = false;
        public float dblFallSpeed = 0.0f;
        public float dblPuppetHeight = 0.0f;
        #endregion

        #region "Texture control"
        public bool blnTheatreUpdate = false;
        /// <summary>
        /// Forward displacement of the current frame along vecDirection. It is reset to zero near
        /// the start of each Update.
        /// </summary>
        public Vector3 vecAnimSpeedFwd = Vector3.Zero;
        /// <summary>
        /// Set only when StartNextAnimation switches animations: 1 for a name containing WalkFrnt,
        /// -1 for WalkBack, 0 otherwise.
        /// </summary>
        public int lngIsWalking = 0;
        #endregion
        /// <summary>
        /// Extra sideways movement per frame, supplied from outside. Each update adds the frame's
        /// perpendicular displacement to a local copy and leaves this field unchanged.
        /// </summary>
        public float dblMoveSide = 0.0f;
        public clsAgainstTheDeadGame.cstChgStatusToParent lngChgStatusToParent = clsAgainstTheDeadGame.cstChgStatusToParent.cstNone;
        /// <summary>
        /// True after an Update in which any of the four wall probes hit and moved the candidate
        /// position.
        /// </summary>
        public bool blnWallBump = false;
        /// <summary>
        /// Raised when a Turn180 animation starts. The next Update with viewer updating enabled
        /// clears it and tells the labyrinth to restart its echo processing.
        /// </summary>
        private bool blnRequestEchoProcExpress = false;
        #region "Facial expression control"
        /// <summary>
        /// Expression now playing and the one queued to follow. StartNextExpression moves the
        /// queued one in only while no expression is active.
        /// </summary>
        private clsAgainstTheDeadGame.cstFacialExpression lngCurrentExpression = clsAgainstTheDeadGame.cstFacialExpression.cstNone;
        private clsAgainstTheDeadGame.cstFacialExpression lngNextExpression = clsAgainstTheDeadGame.cstFacialExpression.cstNone;
        private bool blnExpressionActive = false;
        private bool blnExpressionChangePending = false;
        /// <summary>
        /// Updates elapsed in the current expression and its length; only the talk expression reads
        /// the duration.
        /// </summary>
        private int lngExpressionCounter = 0;
        private int lngExpressionDuration = 0;
        private int lngNextExpressionDuration = 0;
        /// <summary>
        /// Face texture slot. UpdateCurrentExpression writes the next slot, and DrawModel copies it
        /// into the current slot before turning it into a shader offset.
        /// </summary>
        private int lngCurrentTxtOffset = 0;
        private int lngNextTxtOffset = 0;
        /// <summary>
        /// Texture coordinate shift per face slot. It is 0.25 for the four-face shader, so slot 3
        /// becomes an offset of 0.75; the PC shader sets it to 0, which keeps the offset at 0.
        /// </summary>
        private float dblTxtOffsetUnit = 0.0f;
        private int lngFaceOffsetCount = 1;
        #endregion
        /// <summary>
        /// Compiled sequence being played; null until CacheAnimation or StartNextAnimation produces
        /// one.
        /// </summary>
        private clsAnimSequence anmSequence = null;
        /// <summary>
        /// First frame of a per-model setup sequence. LoadModel loads it for the model names that
        /// have one and hands it to every CompileAnimation call; it stays null for the others.
        /// </summary>
        private clsAnimFrame frmStart = null;
        /// <summary>
        /// Bone palette sent to the shader's Bones parameter. It is always cstMaxNumberOfBones long
        /// and indexed by model bone index minus lngBoneOffset.
        /// </summary>
        private Matrix[] mtxBoneSkeleton = null;
        /// <summary>
        /// Per-bone local rotation built from the animation. Relative moves multiply into it,
        /// absolute moves replace it, and ResetTrxnfrmAxis returns it to identity.
        /// </summary>
        private Matrix[] mtxTrxnfrmAxis = null;
        /// <summary>
        /// Rest offset of each bone from its parent, taken at load time from the FixOffset tables
        /// rather than from the model's own bone transforms.
        /// </summary>
        private Vector3[] vecTrfrmPosOri = null;
        /// <summary>
        /// Working offset of each bone from its parent. It is reset to the rest offset and then
        /// moved by the animation's position deltas.
        /// </summary>
        private Vector3[] vecTrfrmPosClone = null;
        /// <summary>
        /// Model-space end point of each bone, computed by UpdateFrame and read by the hair update
        /// and the ankle position helpers.
        /// </summary>
        private Vector3[] vecPositionEnd = null; 
        /// <summary>
        /// Index of the frame UpdateCurrentAnimation will play next, chosen by the previous frame's
        /// loop table.
        /// </summary>
        public int lngNextFrame = 0;
        /// <summary>
        /// Column of each frame's arrLoopToFrame table that decides where playback goes.
        /// StartNextAnimation resets it to 0, and landing from a fall sets it to 1.
        /// </summary>
        public int lngCurrentLoop = 0;
        public int lngAnmFramesPerStep = 1;
        public bool blnAnimationActive = false;
        /// <summary>
        /// Set by SetNextAnimation and cleared only when StartNextAnimation actually switches. A
        /// refused switch is therefore retried on every later update until the running animation
        /// allows it or ends.
        /// </summary>
        public bool blnAnimationChangePending = false;
        public string strNextAnimation = "Stand";
        public int lngNextAnmFramesPerStep = 1;
        /// <summary>
        /// Per-frame body displacement of the current frame, scaled by the puppet scale: X along
        /// direction, Y along normal and Z perpendicular, as stored in the frame. Update moves
        /// forward by Y and sideways by Z.
        /// </summary>
        private Vector3 vecAnimationSpeed = new Vector3(0.0f, 0.0f, 0.0f);
        /// <summary>
        /// True when the last UpdateCurrentAnimation changed any bone or the complement reported a
        /// change; only then is the skeleton walk rerun.
        /// </summary>
        private bool blnTransformChanged = false;
        /// <summary>
        /// When true, StartNextAnimation skips the Turn180 heading change.
        /// </summary>
        public bool blnAnimationDenyCustomActions = false;
        /// <summary>
        /// Sum of lngRotateInDirection over relative moves on bones numbered between the hips and
        /// the head, reset at frame 0. The hair update subtracts nine times this sum, plus the
        /// complement's, from the heading it receives.
        /// </summary>
        public int lngRotInDir4Hair = 0;
        private string strAnimName = "";

		private Model mdlPuppetModel = null;
        public string strPuppetModel = "";
        private int lngBonesCount = 0;
        private Texture2D txtEyes = null;
        /// <summary>
        /// Bone name to model bone index. Besides the model's own names it can hold hair root
        /// aliases added by FixPonyTailBoneDictionary, so two names may map to one index.
        /// </summary>
        private Dictionary<string, int> dicBoneNames = new Dictionary<string,int>();
        /// <summary>
        /// Child bone index to parent bone index, built in LoadModel and handed with the name map
        /// to CompileAnimation.
        /// </summary>
        private Dictionary<int, int> dicParentBones = new Dictionary<int,int>();
        /// <summary>
        /// Hair chain; it stays without links unless LoadModel finds one of the hair root bones.
        /// </summary>
        private clsHair pptHair = new clsHair();
        private clsAgainstTheDeadGame.cstPuppetShaderType lngPuppetShaderType = clsAgainstTheDeadGame.cstPuppetShaderType.cstPuppetNoTxt;
        /// <summary>
        /// Optional second puppet built by GetComplement. This puppet updates it first each frame
        /// and folds its axis matrices into its own skeleton walk.
        /// </summary>
        public clsPuppet pptComplement = null;
        /// <summary>
        /// Message of the last exception caught by several methods here; these errors are recorded
        /// rather than thrown.
        /// </summary>
        private string strErrors = "";
        
        public clsPuppet()
        {
        }

        /// <summary>
        /// Loads the shader chosen by the shader type and then the model, and swaps every mesh
        /// part's effect for a clone of that shader carrying the part's material colours. It then
        /// builds the bone arrays, name and parent maps, hair chain and per-model settings, and
        /// poses the model once. Returns true only when the first mesh has at least one effect. A
        /// failure while loading the shader or a face texture is caught and leaves the parts with
        /// their original effects, but a failure loading the model itself is not caught.
        /// </summary>
        public bool LoadModel(string strPuppetModelName, float PuppetScale, clsAgainstTheDeadGame.cstPuppetShaderType PuppetShaderType, 
            ref clsDirectionMgr dirMgrHelper, ref clsAnimLibrary libAnimations,
            ContentManager oMyContentMgr, GraphicsDevice grpGraphics)
        {
            bool blnReturn = false;
            bool blnLoadOK = false;
            int i = 0;
            string strNameHolder = "";
            string strStatusMsg = "";
            BasicEffect modelEffect = null; // temporal var for compiling the effect from texture
            Vector3 vecToGetColor;
            Vector4 colMatColor = new Vector4(0.0f, 0.0f, 0.0f, 0.0f);
            Vector4 colMatColorHighLight = new Vector4(0.0f, 0.0f, 0.0f, 0.0f);
            Vector4 colMatColorLowLight = new Vector4(0.0f, 0.0f, 0.0f, 0.0f);
            Effect shaderPuppetModelEffect = null;

            // The four-face shader also fixes the per-slot texture shift; the PC shader sets it to
            // 0, and the plain shader leaves whatever value it held.
            lngPuppetShaderType = PuppetShaderType;
            dblPuppetScale = PuppetScale;
            try
            {
                switch (lngPuppetShaderType)
                {
                    case clsAgainstTheDeadGame.cstPuppetShaderType.cstPuppetNoTxt:
                        shaderPuppetModelEffect = oMyContentMgr.Load<Effect>("PuppetShaderNoTxt");
                        break;
                    case clsAgainstTheDeadGame.cstPuppetShaderType.cstPuppetPC:
                        shaderPuppetModelEffect = oMyContentMgr.Load<Effect>("PuppetShaderPC");
                        dblTxtOffsetUnit = 0.0f;
                        break;
                    case clsAgainstTheDeadGame.cstPuppetShaderType.cstPuppet4Faces:
                        shaderPuppetModelEffect = oMyContentMgr.Load<Effect>("PuppetShader4Faces");
                        dblTxtOffsetUnit = 0.25f;
                        break;
                }
            }
            catch (Exception excError)
            {
                // A missing shader is only recorded. The effect stays null, and the mesh set-up
                // below fails inside its own catch.
                strStatusMsg = excError.Message; //#1
            }
            strPuppetModel = strPuppetModelName;
            mdlPuppetModel = oMyContentMgr.Load<Model>("Models\\" + strPuppetModelName);

            // blnReturn becomes true as soon as the first mesh has an effect, whatever happens in
            // the set-up that follows.
            if (0 < mdlPuppetModel.Meshes.Count)
            {
                if (0 < mdlPuppetModel.Meshes[0].Effects.Count)
                {
                    blnReturn = true;
                    try
                    {
                        // The cast requires BasicEffect materials, whose colours are read below;
                        // any other effect type stops the set-up here.
                        modelEffect = (BasicEffect)mdlPuppetModel.Meshes[0].Effects[0];
                        blnLoadOK = true;
                    }
                    catch (Exception excError)
                    {
                        strStatusMsg = excError.Message; //#2
                    }

                    if (blnLoadOK)
                    {
                        // Textured shaders need a face texture. A model-specific one is tried
                        // first and the shared default is the fallback; if both fail, no mesh part
                        // gets the new shader.
                        if (lngPuppetShaderType != clsAgainstTheDeadGame.cstPuppetShaderType.cstPuppetNoTxt)
                        {
                            // Search for named texture file (is not necessary, but it's safe to 
                            //  check there is an animation for i.e. Tabitha, who has no "PC" version
                            blnLoadOK = false; // assume it's not there - then rethink
                            try
                            {
                                txtEyes = oMyContentMgr.Load<Texture2D>("Textures\\" + strPuppetModelName + "Face01"); // eyes - use a puppet's specific texture file, if exists
                                blnLoadOK = true; // no error means the file was found and it's ok
                            }
                            catch (Exception excError)
                            {
                                strStatusMsg = excError.Message; //#3: alas, in this case it's ok 'not to catch'
                            }

                            if (!blnLoadOK)
                            {
                                try
                                {
                                    txtEyes = oMyContentMgr.Load<Texture2D>("Textures\\" + "Face01"); // eyes - use a default face, if a puppet's specific texture file doesn't exists
                                    blnLoadOK = true;
                                }
                                catch (Exception excError)
                                {
                                    strStatusMsg = excError.Message; //#4: not a big deal, since not textured faces are using this
                                }
                            }
                        }

                        if (blnLoadOK)
                        {
                            // The technique is selected once on the source effect and carried into
                            // each clone. If any step throws, the parts already processed keep the
                            // new effect and the remaining ones keep their BasicEffect.
                            try
                            {
                                // Set up each mesh part to draw appropriately
                                // Forget about default shader, a new one will be set 
                                shaderPuppetModelEffect.CurrentTechnique = shaderPuppetModelEffect.Techniques["tchBones"];
                                foreach (ModelMesh modMesh in mdlPuppetModel.Meshes)
                                {
                                    // Similar to "prepare" effects of the Render method, the ModelMesh objects are disassembled into ModelMeshParts
                                    foreach (ModelMeshPart prtMesh in modMesh.MeshParts)
                                    {
                                        modelEffect = (BasicEffect)prtMesh.Effect;

                                        // The shader receives three colours derived from the
                                        // BasicEffect material: diffuse as the base, specular
                                        // minus diffuse as the highlight, and diffuse minus
                                        // emissive as the low light, with W left at 0 in all
                                        // three. For example, diffuse 0.6 and specular 1.0 on one
                                        // channel give a highlight of 0.4.
                                        vecToGetColor = modelEffect.DiffuseColor;
                                        colMatColor.X = vecToGetColor.X;
                                        colMatColor.Y = vecToGetColor.Y;
                                        colMatColor.Z = vecToGetColor.Z;

                                        vecToGetColor = modelEffect.SpecularColor - modelEffect.DiffuseColor;
                                        colMatColorHighLight.X = vecToGetColor.X;
                                        colMatColorHighLight.Y = vecToGetColor.Y;
                                        colMatColorHighLight.Z = vecToGetColor.Z;

                                        vecToGetColor = modelEffect.DiffuseColor - modelEffect.EmissiveColor;
                                        colMatColorLowLight.X = vecToGetColor.X;
                                        colMatColorLowLight.Y = vecToGetColor.Y;
                                        colMatColorLowLight.Z = vecToGetColor.Z;

                                        modelEffect = null;

                                        // With the changed a new shader effect is assigned to each mesh part
                                        prtMesh.Effect = shaderPuppetModelEffect.Clone();
                                        prtMesh.Effect.Parameters["MatColor"].SetValue(colMatColor);
                                        prtMesh.Effect.Parameters["MatColorHighLight"].SetValue(colMatColorHighLight);
                                        prtMesh.Effect.Parameters["MatColorLowLight"].SetValue(colMatColorLowLight);
                                        if (lngPuppetShaderType != clsAgainstTheDeadGame.cstPuppetShaderType.cstPuppetNoTxt)
                                        {
                                            prtMesh.Effect.Parameters["Texture"].SetValue(txtEyes);
                                            if (lngPuppetShaderType == clsAgainstTheDeadGame.cstPuppetShaderType.cstPuppet4Faces)
                                            {
                                                // The face offset starts at slot 0; DrawModel sets
                                                // it each frame from the expression state.
                                                prtMesh.Effect.Parameters["FaceOffset"].SetValue(0.0f);
                                            }
                                        }
                                    }
                                }
                            }
                            catch (Exception excError)
                            {
                                strStatusMsg = excError.Message; //#5
                            }
                        }
                    }
                }
            }

            // Replica of Bones Transforms Matrix array is created
            if (mtxBoneSkeleton == null)
            {
                // The palette is allocated once per puppet and filled with identity, so slots no
                // bone writes to hold identity. A second LoadModel keeps the existing palette.
                mtxBoneSkeleton = new Matrix[clsAgainstTheDeadGame.cstMaxNumberOfBones];
                for (i = 0; i < clsAgainstTheDeadGame.cstMaxNumberOfBones; i++)
                {
                    mtxBoneSkeleton[i] = Matrix.Identity;
                }
            }

            // Prepare world of objects
            mtxScale = Matrix.CreateScale(dblPuppetScale);
            // Until the first update, the world matrix is the bare scale.
            mtxMyWorld = mtxScale;

            // Dictionary to query bones by name
            lngBonesCount = mdlPuppetModel.Bones.Count;
            // Per-bone work arrays sized to the model's bone count. Unlike the palette, they are
            // indexed by raw model bone index.
            mtxTrxnfrmAxis = new Matrix[lngBonesCount];
            vecTrfrmPosOri = new Vector3[lngBonesCount];
            vecTrfrmPosClone = new Vector3[lngBonesCount];
            vecPositionEnd = new Vector3[lngBonesCount];
            for (i = 0; i < lngBonesCount; i++)
            {
                mtxTrxnfrmAxis[i] = Matrix.Identity;
                vecTrfrmPosOri[i] = new Vector3(0.0f, 0.0f, 0.0f);
                vecTrfrmPosClone[i] = new Vector3(0.0f, 0.0f, 0.0f);
                vecPositionEnd[i] = new Vector3(0.0f, 0.0f, 0.0f);
            }

            // The name map is rebuilt from scratch. A model with two bones of the same name makes
            // Add throw out of LoadModel, because this loop has no catch.
            dicBoneNames.Clear();
            for (i = 0; i < lngBonesCount; i++)
            {
                strNameHolder = mdlPuppetModel.Bones[i].Name;
                dicBoneNames.Add(strNameHolder, i);

                // Set arrays vecTrfrmPosOri from a field to a function
                // which can be overriden for specific puppet models 
                // when their bone constructions differ
                vecTrfrmPosOri[i] = this.FixOffset(ref strNameHolder);

                // Some short-cuts to useful bones
                switch (strNameHolder)
                {
                    case "fplHead":
                        this.lngHeadSegIndex = i;
                        break;
                    case "fplMain_Pin":
                        this.lngMainPinIndex = i;
                        break;
                    case "fplHips":
                        this.lngHipsIndex = i;
                        break;
                    case "fplLeftAnkle":
                        this.lngLeftAnkleIndex = i;
                        break;
                    case "fplRightAnkle":
                        this.lngRightAnkleIndex = i;
                        break;
                }
            }

            //Store more information for pony tail hair, in this constructor since it is
            //almost the same as anywhere else while very different for zombies etc.
            FixPonyTailBoneDictionary(ref dirMgrHelper);

            // Skeleton tweaks
            lngStartingBone = 2; // this has "MM02_Pin" as name
            // lngFunnyBone defaults to the starting bone and is raised to 3 below for some models.
            lngFunnyBone = lngStartingBone; // not all models have an even number of bones
            // Parent map: for each bone, every named child is recorded as child index to this
            // bone's index. Unnamed children are skipped, and a child name missing from the name
            // map or already recorded throws and is caught per child.
            dicParentBones.Clear();
            for (i = 0; i < lngBonesCount; i++)
            {
                foreach (ModelBone mdlbnChild in mdlPuppetModel.Bones[i].Children)
                {
                    try
                    {
                        strNameHolder = mdlbnChild.Name;
                        if (!string.IsNullOrEmpty(strNameHolder))
                        {
                            dicParentBones.Add(dicBoneNames[strNameHolder], i);
                        }
                    }
                    catch (Exception excError)
                    {
                        strStatusMsg = excError.Message; //#9
                    }
                }
            }

            // For non standard puppets need to know in advance what each mesh is for
            switch (strPuppetModel)
			{
				// It would be nice if Game class could read actors.xml, but it can't, then
				// use specific load for somehow "custom" puppets
				case "Tabitha":
                    // Per-model settings: sex, face slot count and, for the models whose palette
                    // starts one bone later, lngFunnyBone 3 and lngBoneOffset 4. Models with a
                    // setup sequence also load its first frame for animation compilation. Names
                    // not listed keep lngBoneOffset and lngFunnyBone as they are.
                    lngSex = clsAgainstTheDeadGame.cstSex.cstWoman; 
					lngFaceOffsetCount = 4;
					break;
				// These three names share one setup sequence and the shifted palette layout.
				case "Alicia":
				case "Gwen":
				case "Thalia":
                    lngSex = clsAgainstTheDeadGame.cstSex.cstWoman; 
					lngFaceOffsetCount = 4;
					lngFunnyBone = 3; // funny bone is 3rd
					lngBoneOffset = 4; // need to move to the 4th in the array
                    frmStart = GetStartFrame("Alicia\\AliciaSetup", oMyContentMgr);
					break;
				case "Zombie01A":
				case "Zombie01B":
				case "Zombie01C":
                    lngSex = clsAgainstTheDeadGame.cstSex.cstMan;
					lngFaceOffsetCount = 4;
					lngFunnyBone = 3; // funny bone is 3rd
					lngBoneOffset = 4; // need to move to the 4th in the array
                    frmStart = GetStartFrame("Zombie\\01\\Zombie01Setup", oMyContentMgr);
					break;
				case "Zombie01D":
					lngSex = clsAgainstTheDeadGame.cstSex.cstMan;
					lngFaceOffsetCount = 4;
					lngFunnyBone = 3; // funny bone is 3rd
					lngBoneOffset = 4; // need to move to the 4th in the array
                    frmStart = GetStartFrame("Zombie\\01\\Zombie01DSetup", oMyContentMgr);
					break;
				case "Zombie02A":
				case "Zombie02D":
					lngSex = clsAgainstTheDeadGame.cstSex.cstWoman; 
					lngFaceOffsetCount = 4;
					lngFunnyBone = 3; // funny bone is 3rd
					lngBoneOffset = 4; // need to move to the 4th in the array
                    frmStart = GetStartFrame("Zombie\\02\\Zombie02Setup", oMyContentMgr);
					break;
				// Each pair of weapon names shares a setup sequence and keeps the default palette
				// offset.
				case "SigSauer":
				case "Beretta":
                    lngSex = clsAgainstTheDeadGame.cstSex.cstNA;
                    frmStart = GetStartFrame("Weapons\\SigSauerSetup", oMyContentMgr);
					break;
				case "RemingtonShotgun":
				case "MossbergShotgun":
                    lngSex = clsAgainstTheDeadGame.cstSex.cstNA;
                    frmStart = GetStartFrame("Weapons\\RemingtonShotgunSetup", oMyContentMgr);
					break;
				// No setup frame is loaded for these names, so animation compilation gets a null
				// start frame.
				case "Parachute":
                    lngSex = clsAgainstTheDeadGame.cstSex.cstNA;
					break;
				case "GateKey01":
                    lngSex = clsAgainstTheDeadGame.cstSex.cstNA;
                    frmStart = GetStartFrame("GateKeySetup", oMyContentMgr);
					break;
				case "Whip01":
                    lngSex = clsAgainstTheDeadGame.cstSex.cstNA;
					break;
				case "Chest01":
					lngSex = clsAgainstTheDeadGame.cstSex.cstNA;
                    frmStart = GetStartFrame("ChestSetup", oMyContentMgr);
					break;
				default:
					// All other cases
                    lngSex = clsAgainstTheDeadGame.cstSex.cstNA;
					break;
			}

			// Quick fix to walk & ammo counter load
			dblLengthAdjustSq = clsAgainstTheDeadGame.cstDefaultLengthAdjust01;
			// Probe distances scale with the puppet. For example, a constant of 300 and a scale of
			// 0.5 give 150 for both front and side probes, and dblLengthAdjustSq becomes (150 ×
			// 0.8)² = 14400.
			dblLengthAdjustSq *= dblPuppetScale;
			lngLengthAdjustFront = (int)dblLengthAdjustSq;
			lngLengthAdjustSides = lngLengthAdjustFront;
			dblLengthAdjustSq *= 0.8f;
			dblLengthAdjustSq *= dblLengthAdjustSq;

            // Poses the model once at its rest offsets, so that vecPositionEnd and the palette are
            // valid before any animation runs.
            ResetTrxnfrmAxis();
            UpdateFrame(lngStartingBone, Matrix.Identity, Vector3.Zero);

            return blnReturn;
        }

        /// <summary>
        /// This method will clone a the first frame of an animation, that will be used for 
        /// animation transitions (step zero for direct tweens, or a method for smooth transitions
        /// could be developed)
        /// </summary>
        /// <param name="strAnimSeqSetup">The name of a sequence of animation frames 
        /// that can be loaded disk as an asset</param>
        /// <param name="oMyContentMgr">The content manager</param>
        /// <returns>The first frame of the first sub-sequence of a given animation</returns>
        private clsAnimFrame GetStartFrame(string strAnimSeqSetup, ContentManager oMyContentMgr)
        {
            clsAnimFrame frmReturn = null;
            clsAnimSequence anmTmpSequence = null;

            try
            {
                // Only a clone of the first frame is kept. A missing asset is recorded in
                // strErrors, and both that case and an empty sequence return null.
                anmTmpSequence = oMyContentMgr.Load<clsAnimSequence>("Animations\\" + strAnimSeqSetup);
                if (0 < anmTmpSequence.lstFrames.Count)
                {
                    frmReturn = anmTmpSequence.lstFrames[0].Clone(false);
                }
            }
            catch (Exception excError)
            {
                strErrors = excError.Message;
            }

            return frmReturn;
        }

        /// <summary>
        /// Builds a second puppet that shares this one's Model instance and both bone dictionaries
        /// by reference, with its own identity axes, zero offsets and palette. It never goes
        /// through LoadModel, so it gets no shader set-up, no hair links and no per-model offsets.
        /// Its role is an extra layer of axis matrices, which this puppet's UpdateFrame multiplies
        /// in while the complement is animating. Its cached ankle indices are not copied.
        /// </summary>
        public void GetComplement()
        {
            pptComplement = new clsPuppet();
            pptComplement.lngBonesCount = lngBonesCount;
            pptComplement.strPuppetModel = strPuppetModel;
            pptComplement.mdlPuppetModel = mdlPuppetModel; // Cool, this is not a bare copy of the model
            pptComplement.mtxBoneSkeleton = new Matrix[clsAgainstTheDeadGame.cstMaxNumberOfBones];
            for (int i = 0; i < clsAgainstTheDeadGame.cstMaxNumberOfBones; i++)
            {
                pptComplement.mtxBoneSkeleton[i] = Matrix.Identity;
            }

            // Replica of Bones Transforms Matrix array is created
            pptComplement.mtxTrxnfrmAxis = new Matrix[lngBonesCount];
            pptComplement.vecTrfrmPosOri = new Vector3[lngBonesCount];
            pptComplement.vecTrfrmPosClone = new Vector3[lngBonesCount];
            pptComplement.vecPositionEnd = new Vector3[lngBonesCount];
            for (int i = 0; i < lngBonesCount; i++)
            {
                pptComplement.mtxTrxnfrmAxis[i] = Matrix.Identity;
                pptComplement.vecTrfrmPosOri[i] = new Vector3(0.0f, 0.0f, 0.0f);
                pptComplement.vecTrfrmPosClone[i] = new Vector3(0.0f, 0.0f, 0.0f);
                pptComplement.vecPositionEnd[i] = new Vector3(0.0f, 0.0f, 0.0f);
            }

            // These maps are shared, not copied, so hair aliases or other changes to either map
            // show up in both puppets.
            pptComplement.dicBoneNames = dicBoneNames;
            pptComplement.dicParentBones = dicParentBones;

            // The complement needs the same start bone, funny bone and palette offset, so its own
            // skeleton walk and bone lookups address the same slots.
            pptComplement.lngStartingBone = lngStartingBone;
            pptComplement.lngFunnyBone = lngFunnyBone;
            pptComplement.lngBoneOffset = lngBoneOffset;

            pptComplement.lngMainPinIndex = lngMainPinIndex;
            pptComplement.lngHeadSegIndex = lngHeadSegIndex;
            pptComplement.lngHipsIndex = lngHipsIndex;
        }

        /// <summary>
        /// Compiles a sequence into anmSequence without touching the frame counters, the active
        /// flag or the pending request; it does not start playback. Errors are only recorded.
        /// </summary>
        public void CacheAnimation(string strAnimationToCache, int lngAnmFramesPerStepToCache, ref clsAnimLibrary libAnimations)
        {
            try
            {
                anmSequence = libAnimations.CompileAnimation(strAnimationToCache, lngAnmFramesPerStepToCache, strPuppetModel, 
                    dicBoneNames, dicParentBones, frmStart);
            }
            catch (Exception excError)
            {
                strErrors = excError.Message;
            }
        }

        /// <summary>
        /// Queues an animation by name with its frames-per-step. A name that is empty or only
        /// spaces cancels any queued request instead.
        /// </summary>
        public void SetNextAnimation(string strNewAnimation, int lngNewAnmFramesPerStep)
        {
            strNextAnimation = strNewAnimation;
            lngNextAnmFramesPerStep = lngNewAnmFramesPerStep;
            if (strNextAnimation.Trim() != "")
                blnAnimationChangePending = true;
            else
            {
                blnAnimationChangePending = false;
            }
        }

        /// <summary>
        /// Switches to the queued animation if allowed: always when nothing is playing or no named
        /// sequence is loaded, otherwise only for the cases tested below. On a switch it compiles
        /// the sequence, resets loop and frame to 0, and sets lngIsWalking from the new name. If
        /// libAnimations is null, nothing happens and the request stays queued.
        /// </summary>
        public void StartNextAnimation(ref clsAnimLibrary libAnimations)
        {
            bool blnMakeTransition = !blnAnimationActive;

            if (libAnimations != null)
            {
                if (anmSequence == null)
                    blnMakeTransition = true;
                if (!blnMakeTransition)
                {
                    if (anmSequence.strName == "")
                        blnMakeTransition = true;
                    else
                    {
                        // Padding the current name with 19 spaces lets the fixed-position
                        // Substring tests below run on short names; for example, "Stand" becomes
                        // long enough for Substring(0, 9) and Substring(8, 4). A running animation
                        // that matches none of the tests keeps playing, and the request stays
                        // pending.
                        strAnimName = anmSequence.strName + "                   ";

                        // Some animation transitions are made under any circumstance:
                        //    No substitutions of hurt animations
                        if (strNextAnimation.Substring(0, 4) == "Hurt")
                            blnMakeTransition = true;

                        //    Ongoing walk >= new Walk; somehow 
                        //     a "Step" animation it's also a walking animation
                        else if (strAnimName.Substring(0, 4) == "Walk")
                            blnMakeTransition = true;

                        //    Ongoing stand >= new stand; this is not really needed: 
                        //     there's already a postation to rotate the animation
                        //     when is called in SetStandAnim, but just in case...
                        //     OTOH, the next "if" doesn't apply to Stand + Fire                        
                        else if (strAnimName.Substring(0, 5) == "Stand")
                        {
                            // A running StandFire is not interrupted by a non-hurt request, while
                            // other Stand animations are.
                            if (strAnimName.Substring(0, 9) != "StandFire")
                                blnMakeTransition = true;
                        }
                        //    Ongoing crouch walk >= new crouch walk
                        else if (strAnimName.Substring(8, 4) == "Walk")
                            blnMakeTransition = true;

                        //    Ongoing hold+pull swap didn't work
                        else if (strAnimName.Substring(0, 8) == "HoldPull")
                        {
                            if (strNextAnimation.StartsWith("HurtPll", StringComparison.Ordinal))
                                blnMakeTransition = true;
                        }
                    }
                }

                //
                // Some specific hook-ups
                //

                if (blnMakeTransition)
                {
                    // Compilation exceptions are swallowed. In that case the counters and the
                    // pending flag stay untouched, so the same request is tried again next update,
                    // while the name-based flags below are still updated.
                    try
                    {
                        anmSequence = libAnimations.CompileAnimation(strNextAnimation, lngNextAnmFramesPerStep, strPuppetModel, 
                            dicBoneNames, dicParentBones, frmStart);

                        lngAnmFramesPerStep = lngNextAnmFramesPerStep;
                        lngCurrentLoop = 0; // start at first loop
                        lngNextFrame = 0;
                        blnAnimationChangePending = false;
                        // A null compilation result stops playback instead of leaving the old
                        // sequence running.
                        if (anmSequence != null)
                            blnAnimationActive = true;
                        else
                        {
                            blnAnimationActive = false;
                        }
                    }
                    catch
                    {
                    }

                    // Special case for these very-animation-dependent actions
                    if (strNextAnimation.Contains("WalkFrnt"))
                        lngIsWalking = 1;
                    else if (strNextAnimation.Contains("WalkBack"))
                        lngIsWalking = -1;
                    else
                        lngIsWalking = 0;

                    if (!blnAnimationDenyCustomActions)
                    {
                        if (strNextAnimation.Contains("Turn180"))
                        {
                            // Turn180 turns the heading itself by 1440 index steps when the
                            // animation starts, and asks for echo reprocessing on the next Update.
                            lngHorzRotationIndex += 1440;
                            blnRequestEchoProcExpress = true; // All currently on screen will change too
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns every bone to its rest pose: identity axes, offsets copied back from the rest
        /// table, and the hair rotation sum cleared.
        /// </summary>
        private void ResetTrxnfrmAxis()
        {
            int i = 0;
            lngRotInDir4Hair = 0;
            for (i = 0; i < lngBonesCount; i++)
            {
                mtxTrxnfrmAxis[i] = Matrix.Identity;
                vecTrfrmPosClone[i].X = vecTrfrmPosOri[i].X;
                vecTrfrmPosClone[i].Y = vecTrfrmPosOri[i].Y;
                vecTrfrmPosClone[i].Z = vecTrfrmPosOri[i].Z;
            }
        }

        /// <summary>
        /// This is central for the whole animation sequence
        /// </summary>
        public bool UpdateCurrentAnimation()
        {
            // Plays one frame. It applies the frame's moves to the per-bone axes and offsets,
            // records the frame's speed and impact points, picks the next frame from the loop
            // table and, if any bone changed, reruns the skeleton walk. Always returns true.
            int i = 0;
            int j = 0;
			Vector3 vecHolder = new Vector3(0.0f, 0.0f, 0.0f);
            clsAnimMove aniMoveAct = new clsAnimMove();
            aniMoveAct.Clear();

            // With no animation, no impact points from a stale frame are kept.
            if (!blnAnimationActive)
            {
                if (0 < lstImpactPoints.Count)
                {
                    lstImpactPoints.Clear();
                }
            }

            blnTransformChanged = false;
            if ((anmSequence != null) && blnAnimationActive)
            {
                // Relative moves accumulate, so each pass through frame 0 restarts them from the
                // rest pose; a loop that jumps back to any other frame keeps accumulating.
                if (lngNextFrame == 0)
                {
                    ResetTrxnfrmAxis();
                }
                // An out-of-range frame index skips the whole frame, including the loop step.
                if ((0 <= lngNextFrame) && (lngNextFrame < anmSequence.lstFrames.Count))
                {
                    // Displacements are stored per frame in model units and scaled here, so a
                    // puppet at scale 0.5 covers half the distance.
                    vecAnimationSpeed.X = anmSequence.lstFrames[lngNextFrame].lngBodyDisplacementInDirection;
                    vecAnimationSpeed.Y = anmSequence.lstFrames[lngNextFrame].lngBodyDisplacementInNormal;
                    vecAnimationSpeed.Z = anmSequence.lstFrames[lngNextFrame].lngBodyDisplacementInPerpendicular;
                    vecAnimationSpeed *= dblPuppetScale;

                    for (i = 0; i < anmSequence.lstFrames[lngNextFrame].lstMoves.Count; i++)
                    {
                        aniMoveAct = anmSequence.lstFrames[lngNextFrame].lstMoves[i];
                        // Moves on bone 0 or beyond the model's bone count are ignored.
                        if ((0 < aniMoveAct.lngBoneIndex) && (aniMoveAct.lngBoneIndex < mtxTrxnfrmAxis.Length))
                        {
                            switch (aniMoveAct.lngRotationType)
                            {
                                // Relative: the move's rotation multiplies onto the bone's
                                // accumulated axis and its offset is added to the working offset,
                                // so repeating the frame keeps turning and shifting the bone.
                                case clsAnimMove.cstRotationType.cstRelative: // Acumulates 
                                    mtxTrxnfrmAxis[aniMoveAct.lngBoneIndex] = mtxTrxnfrmAxis[aniMoveAct.lngBoneIndex] * aniMoveAct.mtxTrxnfrmAxis;
                                    vecTrfrmPosClone[aniMoveAct.lngBoneIndex] = 
                                        vecTrfrmPosClone[aniMoveAct.lngBoneIndex] + aniMoveAct.vecTrfrmPos;
                                    blnTransformChanged = true;
                                    // The test compares indices, so only bones numbered after the
                                    // hips and up to the head add their in-direction rotation to
                                    // the hair sum.
                                    if ((lngHipsIndex < aniMoveAct.lngBoneIndex)
                                         && (aniMoveAct.lngBoneIndex <= lngHeadSegIndex))
                                    {
                                        // This affects bones that descend from fplHips, at most up to fplHead,
                                        // If necessary, children of fplHead will receive this accumulated value
                                        if (aniMoveAct.lngRotateInDirection != 0)
                                        {
                                            lngRotInDir4Hair += aniMoveAct.lngRotateInDirection;
                                        }
                                    }
                                    break;
                                // Absolute: the axis is replaced outright, and the working offset
                                // goes to the rest offset plus the move's offset, either at once
                                // or a fraction at a time.
                                case clsAnimMove.cstRotationType.cstAbsolute:  // Absolute
                                    mtxTrxnfrmAxis[aniMoveAct.lngBoneIndex] = aniMoveAct.mtxTrxnfrmAxis;
                                    // With lngProRate n above 1, the offset moves 1/n of the
                                    // remaining distance each frame. For example, with n = 3 and a
                                    // target 30 units from the working offset, it moves 10, then
                                    // 20 / 3 ≈ 6.7, approaching the target without reaching it
                                    // exactly.
                                    if (1 < aniMoveAct.lngProRate)
                                    {
                                        vecHolder = vecTrfrmPosOri[aniMoveAct.lngBoneIndex] + aniMoveAct.vecTrfrmPos
                                                     - vecTrfrmPosClone[aniMoveAct.lngBoneIndex];
                                        vecHolder = vecHolder / (float)aniMoveAct.lngProRate;
                                        vecTrfrmPosClone[aniMoveAct.lngBoneIndex] =  vecTrfrmPosClone[aniMoveAct.lngBoneIndex] + vecHolder;
                                    }
                                    else
                                    {
                                        vecTrfrmPosClone[aniMoveAct.lngBoneIndex] = 
                                            vecTrfrmPosOri[aniMoveAct.lngBoneIndex] + aniMoveAct.vecTrfrmPos;
                                    }
                                    blnTransformChanged = true;
                                    break;
                            }
                        }
                    }
                    // The previous frame's impact points are dropped and this frame's are cloned
                    // with the puppet scale, so the list only reflects the frame just played.
                    if (0 < lstImpactPoints.Count)
                        lstImpactPoints.Clear();

                    if (0 < anmSequence.lstFrames[lngNextFrame].lstImpactPoints.Count)
                    {
                        for (j = 0; j < anmSequence.lstFrames[lngNextFrame].lstImpactPoints.Count; j++)
                        {
                            lstImpactPoints.Add(anmSequence.lstFrames[lngNextFrame].lstImpactPoints[j].CloneAdj(dblPuppetScale));
                        }
                    }

                    // Loop table entry for the current column: 0 or more jumps to that frame, -1
                    // advances one frame and wraps to 0 after the last, and anything below -1 ends
                    // the animation, leaving this frame's pose in place.
                    if (!(anmSequence.lstFrames[lngNextFrame].arrLoopToFrame[lngCurrentLoop] < 0))
                    {
                        lngNextFrame = anmSequence.lstFrames[lngNextFrame].arrLoopToFrame[lngCurrentLoop];
                    }
                    else if (anmSequence.lstFrames[lngNextFrame].arrLoopToFrame[lngCurrentLoop] == -1)
                    {
                        lngNextFrame++;
                        if (!(anmSequence.lstFrames.Count > lngNextFrame))
                        {
                            // Keep cycling if no other loop option
                            lngNextFrame = 0;
                        }
                    }
                    else
                    {
                        blnAnimationActive = false; // end of animation
                    }
                }
            }

            // Extra work load only if actual change in information
            if (pptComplement != null)
            {
                // Even without changes of its own, the skeleton is rebuilt when the complement
                // changed, because UpdateFrame multiplies the complement's axes into every bone.
                // Update and StaticUpdatePuppet advance the complement before this puppet, so its
                // flag is current.
                if (!blnTransformChanged)
                {
                    // if actual matrices do not change but there is a changed trigerred from outside
                    blnTransformChanged = pptComplement.blnTransformChanged;
                }
            }

            if (blnTransformChanged)
                UpdateFrame(lngStartingBone, Matrix.Identity, Vector3.Zero);

            return true;
        }

        /// <summary>
        /// It is in charge of concatenating the method calls
        /// </summary>
        /// <param name="lngBoneIndex">index of the current bone</param>
        /// <param name="mtxAxis">Current axis matrix</param>
        /// <param name="vecStart">Current starting point in 3d space </param>
        private void UpdateFrame(int lngBoneIndex, Matrix mtxAxis, Vector3 vecStart)
        {
            // Walks the bone tree depth first from lngBoneIndex. Each bone's end point is its
            // parent's end point plus its working offset rotated by the parent's accumulated axis,
            // and its axis is its local axis times the parent's. For example, offset (0, 87, 0)
            // under an identity parent ending at (0, 300, 0) ends at (0, 387, 0). An exception
            // skips the rest of that bone's call, including its unvisited children, and is only
            // recorded.
            int i = 0;
            int lngBoneTransIndex = 0;
            try
            {
                if ((0 <= lngBoneIndex) && (lngBoneIndex < mdlPuppetModel.Bones.Count))
                {
                    // Position of child nodes are calculated by transforming position of their offset with their parent's 
                    // total axes transformation
                    vecPositionEnd[lngBoneIndex] = vecStart + 
                        Vector3.Transform(vecTrfrmPosClone[lngBoneIndex], mtxAxis);

                    // Axis matrix for any bone in the hierarchy is pre-multiplied by its parent bones 
                    Matrix mtxMyAxis = Matrix.Multiply(mtxTrxnfrmAxis[lngBoneIndex], mtxAxis);
                    // While the complement is animating, its local axis for the same bone index is
                    // multiplied in front, layering its pose over this one.
                    if (pptComplement != null)
                    {
                        if (pptComplement.blnAnimationActive)
                        {
                            mtxMyAxis = Matrix.Multiply(pptComplement.mtxTrxnfrmAxis[lngBoneIndex], mtxMyAxis);
                        }
                    }

                    // Bone Transform matrix is pre-multiplied by the general axis transform and placed at its final position
                    // this in an attempt to imitate some sort of matrix concatenation
                    // Once multiplied, this matrix axis don't have to be rotated about the puppet's vertical axis, so:
                    lngBoneTransIndex = lngBoneIndex - lngBoneOffset;
                    // The palette slot is the bone index minus lngBoneOffset. With offset 3, bone
                    // 3 goes to slot 0 and bones 0 to 2 get no slot; slots past
                    // cstMaxNumberOfBones are dropped.
                    if ((0 <= lngBoneTransIndex ) && (lngBoneTransIndex < clsAgainstTheDeadGame.cstMaxNumberOfBones)) 
                    {
                        // The palette entry is the bone's accumulated rotation followed by a
                        // translation to its end point, in unscaled model space; the puppet scale
                        // comes in through the world matrix.
                        mtxBoneSkeleton[lngBoneTransIndex] = Matrix.Multiply(mtxMyAxis, Matrix.CreateTranslation(vecPositionEnd[lngBoneIndex]));
                    }

                    // The else pairs with this if, not with the loop. The walk does not descend
                    // past the hair root: the root's own slot is written above, and its axis is
                    // handed to the hair, whose update later overwrites those slots.
                    if (lngBoneIndex != pptHair.lngRootIndex)
                        for (i = 0; i < mdlPuppetModel.Bones[lngBoneIndex].Children.Count; i++)
                        {
                            // Apply transforms up to first branches of skeleton
                            UpdateFrame(mdlPuppetModel.Bones[lngBoneIndex].Children[i].Index, mtxMyAxis, vecPositionEnd[lngBoneIndex]);
                        }
                    else
                        pptHair.mtxStartAxis = mtxMyAxis;
                    // A childless bone equal to lngFunnyBone continues the walk at the next bone
                    // index with its own axis and end point; for example, funny bone 3 carries on
                    // at bone 4.
                    if (0 == mdlPuppetModel.Bones[lngBoneIndex].Children.Count)
                    {
                        // Apply transforms all the way to edge of skeleton
						if (lngBoneIndex == lngFunnyBone)
						{
                            UpdateFrame(lngFunnyBone + 1, mtxMyAxis, vecPositionEnd[lngBoneIndex]);
						}
                    }
                }
            }
            catch (Exception excError)
            {
                strErrors = excError.Message; //#10: Ignore it, no harm is done
            }
        }

        /// <summary>
        /// Facial expression used instead of animation (i.e. only head is changed)
        /// </summary>
        /// <param name="lngExpression">0 = none, 1 = wink, 2 = talk (duration), 3 = die</param>
        /// <param name="lngDuration">Number of animation frames to display expression</param>
        public void SetNextExpression(int lngExpression, int lngDuration)
        {
            // Numeric form: 1 is wink, 2 is talk and 3 is death, and other values are ignored.
            // Only talk takes the duration, so wink and death leave any earlier queued duration in
            // place.
            switch (lngExpression)
            {
                case 1:
                    lngNextExpression = clsAgainstTheDeadGame.cstFacialExpression.cstWink;
                    blnExpressionChangePending = true;
                    break;
                case 2:
                    lngNextExpression = clsAgainstTheDeadGame.cstFacialExpression.cstTalk;
                    lngNextExpressionDuration = lngDuration;
                    blnExpressionChangePending = true;
                    break;
                case 3:
                    lngNextExpression = clsAgainstTheDeadGame.cstFacialExpression.cstDeath;
                    blnExpressionChangePending = true;
                    break;
            }
        }
        /// <summary>
        /// Queues any expression value with its duration; it starts only after the current
        /// expression ends.
        /// </summary>
        public void SetNextExpression(clsAgainstTheDeadGame.cstFacialExpression lngExpression, int lngDuration)
        {
            lngNextExpression = lngExpression;
            lngNextExpressionDuration = lngDuration;
            blnExpressionChangePending = true;
        }

        /// <summary>
        /// Called only while a change is pending. If an expression is still running, the request
        /// stays pending and is retried each update.
        /// </summary>
        private void StartNextExpression()
        {
            bool blnMakeTransition = !blnExpressionActive;

            if (blnMakeTransition)
            {
                lngCurrentExpression = lngNextExpression;
                lngExpressionDuration = lngNextExpressionDuration;

                lngNextExpression = clsAgainstTheDeadGame.cstFacialExpression.cstNone;
                lngExpressionCounter = 0;
                blnExpressionActive = true;
                blnExpressionChangePending = false;
            }
        }

        /// <summary>
        /// Number of textures depends on each puppet construction. 
        /// Every texture is represented by an offset (floating point) and the main vertex
        /// shader will interpolate the texture coordinate(s) with this offset
        /// </summary>
        private void UpdateCurrentExpression()
        {
            // Advances the running expression by one update and chooses the face slot DrawModel
            // will show. An expression that ends sets the slot back to 0, except death, which
            // keeps slot 2.
            int i = 0;
            if (blnExpressionActive)
            {
                switch (lngCurrentExpression)
                {
                    case clsAgainstTheDeadGame.cstFacialExpression.cstWink:
                        // Wink: slot = 1 + counter / 6, folded to 5 - slot above 2. Counters 1 to
                        // 5 give slot 1, 6 to 17 give 2, and 18 to 23 give 1; at 24 the slot drops
                        // to 0 and the wink ends.
                        lngExpressionCounter++;

                        //Wink: 1-1-2-2-3-3-2-2-1-1
                        lngNextTxtOffset = 1 + lngExpressionCounter / 6;
                        if (2 < lngNextTxtOffset)
                        {
                            lngNextTxtOffset = 5 - lngNextTxtOffset;
                            if (lngNextTxtOffset <= 0)
                            {
                                blnExpressionActive = false;
                                lngNextTxtOffset = 0;
                                lngCurrentExpression = clsAgainstTheDeadGame.cstFacialExpression.cstNone;
                            }
                        }
                        break;
                    case clsAgainstTheDeadGame.cstFacialExpression.cstTalk:
                        // Talk alternates every 10 updates between slot 3 and slot 0, starting on
                        // 3: counters 1 to 9 show 3, 10 to 19 show 0, and so on. Once the counter
                        // reaches the duration, it ends on 0.
                        lngExpressionCounter++;
                        if (lngExpressionCounter < lngExpressionDuration)
                        {
                            // Talk: 3,0,3,0,3,0 for lngExpressionDuration /10 -- /10 number of ticks to display the same img
                            // Type of improvisation, make conditions min. number of cycles, but ultimately it will depend on the
                            // duration of the recorded sourunce
                            i = lngExpressionCounter / 10;
                            if ((i & 1) == 0)
                                lngNextTxtOffset = 3;
                            else
                                lngNextTxtOffset = 0;
                        }
                        else
                        {
                            blnExpressionActive = false;
                            lngNextTxtOffset = 0;
                            lngCurrentExpression = clsAgainstTheDeadGame.cstFacialExpression.cstNone;
                        }
                        break;
                    case clsAgainstTheDeadGame.cstFacialExpression.cstDeath:
                        //Death: 2
                        if (lngNextTxtOffset != 2)
                        {
                            lngNextTxtOffset = 2;
                        }
                        else
                        {
                            blnExpressionActive = false;
                        }
                        break;
                    default:
                        // Any other expression, including none, ends without changing the slot.
                        blnExpressionActive = false; // do nothing this means face remain the same
                        break;
                }
            }
        }

		/// <summary>
		/// Update method that has several potential uses.
		/// New strategy is to accumulate the whole animation matrix transforms before attempting to display the model.
		/// Included facial expression control based on last frame texture id (simple but somehow useful method).
		/// </summary>
		/// <param name="vwrViewer">Viewer's position has place on child model to fire child's update</param>
		/// <returns>Returned value is not used, cool</returns>
        /// <remarks>
        /// In regards to rotation: 
        /// Minima path involved Delta rotation (consider almost absolute rotation when computing several addend transforms) 
        /// and quaternions only for specific task (rotation of dependant objects, as back end of a bow)
        /// </remarks>
        public bool Update(ref clsAnimLibrary libAnimations, ref clsViewer vwrViewer, 
            ref clsLabyrinth lbrWorldMap, ref clsDirectionMgr dirMgrHelper, 
            clsAgainstTheDeadGame.cstPuppetViewerUpdateMode lngUpdateViewer, 
            ref Random rndRandomMgr)
		{
			// Full per-frame update for a free-moving puppet. It updates the complement, animation
			// and expression, then builds a candidate position from the frame's displacement,
			// pushes it out of walls and applies gravity. The candidate is committed only onto a
			// floor cell; then the hair is updated, the camera optionally, and the world matrix is
			// rebuilt. Returns false in all cases.
			bool blnReturn = false;
			bool blnMoveAhead = false;
			Vector3 vecMoveOptionTemp = Vector3.Zero;
			Vector3 vecCrashDistance = Vector3.Zero;
			Vector3 vecCrashDistanceCorrection = Vector3.Zero;
            Vector3 vecMoveSide = Vector3.Zero;
            Vector3 vecMoveFwdSide = Vector3.Zero;

            // Local copies let each frame's animated sideways speed and hair rotation be added
            // without accumulating in the fields.
            float dblMoveSideHolder = dblMoveSide;

			int lngCellIndexX = 0;
			int lngCellIndexY = 0;
			int lngCellIndexZ = 0;
			int lngBoneTransIndex = 0;
            int j = 0;
            int lngMoveSidewaysHolder = 0;

            clsDirectionItem dirMoveSideBlip = new clsDirectionItem(0.0);
            clsDirectionItem dirMoveSideMain = new clsDirectionItem(0.0);

            int lngRotInDir4HairHolder = lngRotInDir4Hair;

            // Rear crash check
            bool blnChangedDir = false;

            // Allows to "dress up" or add gear to a puppet through the author's fancy 
            // Custom Puppet half baked interface;
            if (pptComplement != null)
            {
                // The complement is advanced first, animations only, so its flags and axes are
                // current when this puppet's skeleton walk reads them; its hair rotation sum joins
                // this one's.
                pptComplement.StaticUpdate(ref libAnimations, ref vwrViewer, true);
                lngRotInDir4HairHolder += pptComplement.lngRotInDir4Hair;
            }

            try
            {
                // Errors in starting or playing the animation are recorded, and the rest of the
                // update still runs with the previous pose.
                if (blnAnimationChangePending)
                {
                    StartNextAnimation(ref libAnimations);
                }
                UpdateCurrentAnimation();
            }
            catch (Exception excError)
            {
                strErrors = excError.Message; //#6
            }

            // The facial expression is updated after the animation.
            try
            {
                // The expression advances after the animation in the same update; a queued
                // expression starts only once the current one has ended.
                if (blnExpressionChangePending)
                    StartNextExpression();
                UpdateCurrentExpression();
            }
            catch (Exception excError)
            {
                strErrors = excError.Message; //#7
            }

            vecAnimSpeedFwd = Vector3.Zero;

            // Update world matrix
            dirMoveSideMain = dirMgrHelper.GetDirectionItem(ref lngHorzRotationIndex);

            // The heading matrix and facing direction are refreshed from the rotation index before
            // any movement, so a Turn180 started above already applies this frame.
            mtxMainHorzRotation = dirMoveSideMain.mtxHorzRotation;

            vecDirection = dirMoveSideMain.vecDirection;
            
            // While animating, the candidate moves by the frame's Y displacement along the facing
            // direction and by the sideways amount along the direction a quarter round away. With
            // no animation, the candidate is the current position and dblMoveSide does not move
            // it.
            if (blnAnimationActive)
            {
                // 3 Axis advance
                vecAnimSpeedFwd = vecAnimationSpeed.Y * vecDirection;
                vecMoveOptionTemp = vecPosition + vecAnimSpeedFwd;

                dblMoveSideHolder += vecAnimationSpeed.Z;
                if ((dblMoveSideHolder != 0.0f) 
                    || (0 < lstImpactPoints.Count) 
                    || (lngUpdateViewer == clsAgainstTheDeadGame.cstPuppetViewerUpdateMode.cstRearCrashCheck))
                {
                    // vecSideDir is refreshed whenever sideways movement, impact points or the
                    // rear crash check need it, and otherwise keeps its previous value.
                    lngMoveSidewaysHolder = lngHorzRotationIndex + dirMgrHelper.lngQuarterRound;

                    dirMoveSideBlip = dirMgrHelper.GetDirectionItem(ref lngMoveSidewaysHolder); 

                    // Keep records for this useful variable
                    vecSideDir = Vector3.Zero + dirMoveSideBlip.vecDirection;
                    
                    if (dblMoveSideHolder != 0.0f)
                    {
                        vecMoveOptionTemp = vecMoveOptionTemp + (dblMoveSideHolder * dirMoveSideBlip.vecDirection);
                    }
                }
            }
            else
                vecMoveOptionTemp = Vector3.Zero + vecPosition;

            // Adjust position of player, if collided with wall
            blnWallBump = false; // assume no bump

            // front
            vecMoveFwdSide = (float)lngLengthAdjustFront * vecDirection;
            // Front and back probes sit lngLengthAdjustFront ahead of and behind the candidate.
            // Each hit adds the returned correction to the candidate, and the back probe uses the
            // already corrected point.
            if (lbrWorldMap.CheckIfCrash2D(vecMoveOptionTemp + vecMoveFwdSide, lngLabPositionX, lngLabPositionY, lngLabPositionZ, out vecCrashDistanceCorrection))
            {
                vecMoveOptionTemp += vecCrashDistanceCorrection;
                blnWallBump = true;
            }

            // back
            if (lbrWorldMap.CheckIfCrash2D(vecMoveOptionTemp - vecMoveFwdSide, lngLabPositionX, lngLabPositionY, lngLabPositionZ, out vecCrashDistanceCorrection))
            {
                vecMoveOptionTemp += vecCrashDistanceCorrection;
                blnWallBump = true;
            }
         
            // sides (--> face)
            vecMoveSide = (float)lngLengthAdjustSides * mtxMainHorzRotation.Left;
            // The side probes are taken around the current position, along the heading matrix's
            // Left vector.
            if (lbrWorldMap.CheckIfCrash2D(vecPosition + vecMoveSide, lngLabPositionX, lngLabPositionY, lngLabPositionZ, out vecCrashDistanceCorrection))
            {
                vecMoveOptionTemp += vecCrashDistanceCorrection;
                blnWallBump = true;
            }
            
            // <-- back
            if (lbrWorldMap.CheckIfCrash2D(vecPosition - vecMoveSide, lngLabPositionX, lngLabPositionY, lngLabPositionZ, out vecCrashDistanceCorrection))
            {
                vecMoveOptionTemp += vecCrashDistanceCorrection;
                blnWallBump = true;
            }

            // Gravity
            if (blnProcessGravity && (pptParent == null))
            {
                // Above the resting height, the fall speed grows by cstCellGravity each frame and
                // moves the candidate, so with gravity g the first three frames drop g, 2g and 3g.
                // Reaching or passing the height snaps to it, clears the speed and switches the
                // loop column to 1.
                if (dblPuppetHeight < vecMoveOptionTemp.Y)
                {
                    dblFallSpeed -= clsAgainstTheDeadGame.cstCellGravity;
                    vecMoveOptionTemp.Y += dblFallSpeed;
                    if (vecMoveOptionTemp.Y <= dblPuppetHeight)
                    {
                        vecMoveOptionTemp.Y = dblPuppetHeight;
                        dblFallSpeed = 0.0f;
                        lngCurrentLoop = 1; //2014-03-12 get loop out of a model animation without harsch jumps
                    }
                }
                else if (vecMoveOptionTemp.Y < (dblPuppetHeight - 40.0f))
                {
                    // More than 40 units below the resting height snaps straight back up to it,
                    // with the same reset.
                    dblFallSpeed = 0.0f; //2014-05-26: test if a parachute model will keep motionless
                    lngCurrentLoop = 1;
                    vecMoveOptionTemp.Y = dblPuppetHeight;
                }
            }
			
			// Update position
            blnMoveAhead = lbrWorldMap.IdentifyCellPosition(vecMoveOptionTemp, out lngCellIndexX, out lngCellIndexY, out lngCellIndexZ);
            // The candidate is kept only if it lies in an identifiable labyrinth cell that is a
            // floor; otherwise position and cell indices stay as they were.
            if (blnMoveAhead)
            {
				if (lbrWorldMap.CellItem(lngCellIndexX, lngCellIndexY, lngCellIndexZ).blnIsFloor)
				{
					// Sanity check: move on, only if player position index change is allowed
					vecPosition = vecMoveOptionTemp;
					lngLabPositionX = lngCellIndexX;
					lngLabPositionY = lngCellIndexY;
					lngLabPositionZ = lngCellIndexZ;
				}
				else
				{
                    blnMoveAhead = false;
				}
            }

            // Update hair with new tip to root offset
            if (0 < pptHair.lstLinks.Count)
			{
                // The hair is driven from its parent bone's end point, produced by the skeleton
                // walk in UpdateCurrentAnimation. It also receives the negated heading minus nine
                // times the combined spine rotation, the sideways speed and the forward speed, and
                // its links then overwrite their palette slots.
                pptHair.Update(vecPositionEnd[pptHair.lngParentIndex], -lngHorzRotationIndex - 9 * lngRotInDir4HairHolder, dblMoveSideHolder, 
                    ref dirMgrHelper, vecAnimationSpeed.Y, ref rndRandomMgr);

                for (j = 0; j < pptHair.lstLinks.Count; j++)
                {
                    // Download new information for all links
                    if (0 < pptHair.lstLinks[j].lngBoneIndex)
                    {
                        // Same slot mapping as UpdateFrame; links with bone index 0 or less are
                        // skipped.
                        lngBoneTransIndex = pptHair.lstLinks[j].lngBoneIndex - lngBoneOffset;
                        if ((0 <= lngBoneTransIndex) && (lngBoneTransIndex < clsAgainstTheDeadGame.cstMaxNumberOfBones)) 
                        {
                            mtxBoneSkeleton[lngBoneTransIndex] = pptHair.lstLinks[j].mtxBoneSkeleton;
                        }
                    }
                }
            }

            // Viewer update
            if (lngUpdateViewer != clsAgainstTheDeadGame.cstPuppetViewerUpdateMode.cstNoUpdate)
			{
                // 1st update in-puppet camera with each prospective new position
                vwrViewer.vwrCameraMan.vecFirstItemPos.X = vecPosition.X;
                vwrViewer.vwrCameraMan.vecFirstItemPos.Y = vecPosition.Y;
                vwrViewer.vwrCameraMan.vecFirstItemPos.Z = vecPosition.Z;
                vwrViewer.vwrCameraMan.lngFirstItemDirIndex = lngHorzRotationIndex;
                // The camera follows the committed position and heading before the viewer
                // recomputes its own state.
                vwrViewer.Update(ref dirMgrHelper);

                // A pending Turn180 request is handed to the labyrinth here. If its echo
                // processing is partway through, it is restarted from phase 0.
                if (blnRequestEchoProcExpress)
                {
                    blnRequestEchoProcExpress = false;
                    lbrWorldMap.blnEchoProcExpress = true;
                    if (0 < lbrWorldMap.lngEchoProcPhase)
                    {
                        lbrWorldMap.lngEchoProcPhase = 0;
                        lbrWorldMap.lngBatchProcPosX = -2; // -2 to really take off fast from any point, -1 to start from beginning
                    }
                }

                // Last, check if it is possible to zoom in back-end of a player
                // due to the specific momment in animation execution: back end close to a wall
                if (lngUpdateViewer == clsAgainstTheDeadGame.cstPuppetViewerUpdateMode.cstRearCrashCheck)
                {
                    // Part 1 move away viewer
                    vecCrashDistanceCorrection = vwrViewer.vwrCameraMan.vecDirection * (float)(vwrViewer.vwrCameraMan.lngZoom / 2);
                    // Rear check point: from the position, back by half the zoom along the camera
                    // direction, with that offset's Z negated before subtracting.
                    vecCrashDistanceCorrection.Z = 0.0f - vecCrashDistanceCorrection.Z;

                    // Side offsets for the two extra probes run along vecSideDir scaled by
                    // cstViewerRearCrashChkGap, with X negated.
                    vecMoveFwdSide = vecSideDir * clsAgainstTheDeadGame.cstViewerRearCrashChkGap;
                    vecMoveFwdSide.X = 0.0f - vecMoveFwdSide.X;

                    vecCrashDistanceCorrection = vecPosition - vecCrashDistanceCorrection;
                    
                    // A wall hit by any of the three probes behind the puppet counts as blocked.
                    if (lbrWorldMap.CheckIfCrash2D(vecCrashDistanceCorrection, lngLabPositionX, lngLabPositionY, lngLabPositionZ, out vecCrashDistance))
                    // Part 2: check crash against each point
                    {
                        blnChangedDir = true;
                    }
                    else
                    {
                        if (lbrWorldMap.CheckIfCrash2D(vecCrashDistanceCorrection + vecMoveFwdSide, lngLabPositionX, lngLabPositionY, lngLabPositionZ, out vecCrashDistance))
                        {
                            blnChangedDir = true;
                        }
                        else
                        {
                            if (lbrWorldMap.CheckIfCrash2D(vecCrashDistanceCorrection - vecMoveFwdSide, lngLabPositionX, lngLabPositionY, lngLabPositionZ, out vecCrashDistance))
                            {
                                blnChangedDir = true;
                            }
                        }
                    }

                    // Blocked: the current zoom target is stored and the camera zooms in fast. A
                    // zoom of -500 gets a target of -350, while anything from -350 upward gets
                    // -200.
                    if (blnChangedDir)
                    {
                        vwrViewer.vwrCameraMan.StoreZoomTarget();
                        vwrViewer.vwrCameraMan.lngZoomSpeed = 101;
                        if (vwrViewer.vwrCameraMan.lngZoom < -350)
                            vwrViewer.vwrCameraMan.lngZoomTarget = vwrViewer.vwrCameraMan.lngZoom + 150;
                        else
                            vwrViewer.vwrCameraMan.lngZoomTarget = -200;
                    }
                    else
                    {
                        // Not blocked, with a zoom target stored earlier: the same three probes
                        // are repeated at half the stored zoom. Only if all three are clear is the
                        // stored zoom restored, at the slower speed 6.
                        if (vwrViewer.vwrCameraMan.blnZoomTargetStored)
                        {
                            vecCrashDistanceCorrection = vwrViewer.vwrCameraMan.vecDirection * (float)(vwrViewer.vwrCameraMan.lngZoomTargetStored / 2);
                            vecCrashDistanceCorrection.Z = 0.0f - vecCrashDistanceCorrection.Z;
                            blnChangedDir = true;

                            vecCrashDistanceCorrection = vecPosition - vecCrashDistanceCorrection;

                            // Part 2: check crash against each point
                            if (!lbrWorldMap.CheckIfCrash2D(vecCrashDistanceCorrection, lngLabPositionX, lngLabPositionY, lngLabPositionZ, out vecCrashDistance))
                            {
                                if (!lbrWorldMap.CheckIfCrash2D(vecCrashDistanceCorrection + vecMoveFwdSide, lngLabPositionX, lngLabPositionY, lngLabPositionZ, out vecCrashDistance))
                                {
                                    if (!lbrWorldMap.CheckIfCrash2D(vecCrashDistanceCorrection - vecMoveFwdSide, lngLabPositionX, lngLabPositionY, lngLabPositionZ, out vecCrashDistance))
                                    {
                                        blnChangedDir = false;
                                    }
                                }
                            }

                            if (!blnChangedDir)
                            {
                                vwrViewer.vwrCameraMan.RestoreZoomTarget();
                                vwrViewer.vwrCameraMan.lngZoomSpeed = 6;
                            }
                        }
                    }
                }
            }

            // XNA composes row-vector matrices left to right: scale, then heading, then
            // translation relative to the viewer position, then the viewer's world matrix.
            mtxMyWorld = mtxScale * mtxMainHorzRotation * 
            Matrix.CreateTranslation(vecPosition - vwrViewer.vecViewerPosition) * vwrViewer.mtxViewerWorld;

            return blnReturn;
        }

        /// <summary>
        /// Advances only the animation and, unless blnUpdateAnimationsOnly is true, rebuilds the
        /// world matrix. With a parent, the puppet takes the parent's position and the parent
        /// bone's transform combined with the parent's heading. Update and StaticUpdatePuppet call
        /// it on the complement with animations only. Returns false.
        /// </summary>
        public bool StaticUpdate(ref clsAnimLibrary libAnimations, ref clsViewer vwrViewer, bool blnUpdateAnimationsOnly)
        {
            bool blnReturn = false;
            Matrix mtxTempRotation = mtxMainHorzRotation;

            try
            {
                if (blnAnimationChangePending)
                {
                    StartNextAnimation(ref libAnimations);
                }
                UpdateCurrentAnimation();
            }
            catch (Exception excError)
            {
                strErrors = excError.Message; //#8
            }

            if (!blnUpdateAnimationsOnly)
            {
                // Allow for accepting a state from parent Puppet, if so
                if (pptParent != null)
                {
                    try
                    {
                        // The bone index is looked up by name only while it is 0 or less. Once
                        // resolved it is kept, so changing strParentBone later also needs
                        // lngParentBoneIndex reset.
                        if (lngParentBoneIndex <= 0)
                            lngParentBoneIndex = pptParent.GetBoneIndex(strParentBone);
                        if (0 < lngParentBoneIndex)
                        {
                            // For full stick CZentre as parent's CZentre and rotation
                            vecPosition = Vector3.Zero + pptParent.vecPosition;
                            // Full attachment: the bone transform, with translation scaled by the
                            // parent's scale, followed by the parent's heading, replaces this
                            // puppet's rotation for this frame only; mtxMainHorzRotation itself is
                            // not changed.
                            mtxTempRotation = pptParent.GetBoneTransform(lngParentBoneIndex) * pptParent.mtxMainHorzRotation;
                        }
                    }
                    catch (Exception excError)
                    {
                        strErrors = excError.Message; //#11: Ignore it, no harm is done
                    }
                }

                // Without a parent, the puppet's own heading is used, with the translation taken
                // relative to the viewer position as in Update.
                mtxMyWorld = mtxScale * mtxTempRotation * 
                    Matrix.CreateTranslation(vecPosition - vwrViewer.vecViewerPosition) * vwrViewer.mtxViewerWorld;
            }

            return blnReturn;
        }

        /// <summary>
        /// Group of common elements in animation update
        /// Copied from scene cyclinder display + character animation update
        /// </summary>
        /// <returns></returns>
        public bool StaticUpdatePuppet(ref clsAnimLibrary libAnimations, ref clsViewer vwrViewer, ref clsDirectionMgr dirMgrHelper, 
            ref Random rndRandomMgr)
        {
            // Per-frame update for puppets that neither collide nor fall: complement, animation
            // and expression as in Update, then attachment to a parent if any, the hair chain and
            // the world matrix. It reads the rotation index only when following a parent in
            // position-and-rotation mode. Returns false.
            bool blnReturn = false;
            int lngBoneTransIndex = 0;
            int i = 0;
            Matrix mtxTempRotation = mtxMainHorzRotation;
            float dblMoveSideHolder = dblMoveSide;
            int lngRotInDir4HairHolder = lngRotInDir4Hair;
    
            // Allows to "dress up" or add gear to a puppet through the author's fancy 
            // Custom Puppet half baked interface;
            if (pptComplement != null)
            {
                // As in Update, the complement is advanced first with animations only.
                pptComplement.StaticUpdate(ref libAnimations, ref vwrViewer, true);
                lngRotInDir4HairHolder += pptComplement.lngRotInDir4Hair;
            }

            try
            {
                if (blnAnimationChangePending)
                {
                    StartNextAnimation(ref libAnimations);
                }
                UpdateCurrentAnimation();
            }
            catch (Exception excError)
            {
                strErrors = excError.Message; //#12
            }

            // The facial expression is updated after the animation.
            try
            {
                if (blnExpressionChangePending)
                    StartNextExpression();
                UpdateCurrentExpression();
            }
            catch (Exception excError)
            {
                strErrors = excError.Message; //#13
            }

            // Only the animated sideways speed is added here; it feeds the hair, since this method
            // never moves the puppet sideways.
            if (blnAnimationActive)
            {
                dblMoveSideHolder += vecAnimationSpeed.Z;
            }

            // Allow for accepting a state from parent Puppet, if so
            if (pptParent != null)
            {
                try
                {
                    if (lngParentBoneIndex <= 0)
                        lngParentBoneIndex = pptParent.GetBoneIndex(strParentBone);
                    if (0 < lngParentBoneIndex)
                    {
                        switch (lngParentMode)
                        {
                            // Position-and-rotation mode: the heading follows the parent's plus an
                            // offset and refreshes this puppet's heading matrix. The position is
                            // the parent position plus the bone's scaled end point turned by the
                            // parent's heading, and then the offsets are applied. For example, an
                            // X offset of 50 with a parent facing (0, 0, -1) moves the puppet 50
                            // units toward -Z.
                            case clsAgainstTheDeadGame.cstParentMode.cstPosAndRtn:
                                // For syncing position and rotation with parent --> 
                                // this time as an adapted full transform
                                lngHorzRotationIndex = pptParent.lngHorzRotationIndex + lngParentHorzRotOffset;
                                UpdateMtxHorzRotation(ref dirMgrHelper); 
                                mtxTempRotation = mtxMainHorzRotation;
                                vecPosition = pptParent.vecPosition + pptParent.GetBoneRelativePosition(lngParentBoneIndex); 
                                vecPosition.Y += vecParentPosOffset.Y;
                                if (0.0f != vecParentPosOffset.X)
                                {
                                    vecPosition += vecParentPosOffset.X * pptParent.vecDirection;
                                }
                                break;
                            // Full transform mode, also the fallback for other modes, attaches
                            // exactly as StaticUpdate does.
                            case clsAgainstTheDeadGame.cstParentMode.cstFullTrxn:
                            default:
                                // For full stick CZentre as parent's CZentre and rotation
                                vecPosition = Vector3.Zero + pptParent.vecPosition;
                                mtxTempRotation = pptParent.GetBoneTransform(lngParentBoneIndex) * pptParent.mtxMainHorzRotation;
                                break;
                        }
                    }
                }
                catch (Exception excError)
                {
                    strErrors = excError.Message; //#14
                }
            }

            // Update hair with new tip to root offset
            if (pptHair != null)
                if (0 < pptHair.lstLinks.Count)
                {
                    // Same hair drive and palette copy as in Update.
                    pptHair.Update(vecPositionEnd[pptHair.lngParentIndex],
                      -lngHorzRotationIndex - 9 * lngRotInDir4HairHolder, dblMoveSideHolder,
                      ref dirMgrHelper, vecAnimationSpeed.Y, ref rndRandomMgr);

                    for (i = 0; i < pptHair.lstLinks.Count; i++)
                    {
                        if (0 < pptHair.lstLinks[i].lngBoneIndex)
                        {
                            lngBoneTransIndex = pptHair.lstLinks[i].lngBoneIndex - lngBoneOffset;
                            if ((0 <= lngBoneTransIndex) && (lngBoneTransIndex < clsAgainstTheDeadGame.cstMaxNumberOfBones))
                            {
                                mtxBoneSkeleton[lngBoneTransIndex] = pptHair.lstLinks[i].mtxBoneSkeleton;
                            }
                        }
                    }
                }

            mtxMyWorld = mtxScale * mtxTempRotation * 
                Matrix.CreateTranslation(vecPosition - vwrViewer.vecViewerPosition) * vwrViewer.mtxViewerWorld;

            return blnReturn;
        }

        /// <summary>
        /// Variant for puppets drawn inside a screen control: animation only, with the world matrix
        /// placed in the given control matrix instead of relative to the viewer.
        /// </summary>
        public bool StaticUpdateScreenCtrl(ref clsAnimLibrary libAnimations, Matrix mtxScreenCtrlWorld)
        {
            bool blnReturn = false;

            try
            {
                if (blnAnimationChangePending)
                {
                    StartNextAnimation(ref libAnimations);
                }
                UpdateCurrentAnimation();
            }
            catch (Exception excError)
            {
                strErrors = excError.Message; //#15
            }

            mtxMyWorld = mtxScale * mtxMainHorzRotation *
                Matrix.CreateTranslation(vecPosition) * mtxScreenCtrlWorld;

            return blnReturn;
        }

        /// <summary>
        /// Refreshes the heading matrix and facing direction from the current rotation index; an
        /// error is recorded and leaves the previous values.
        /// </summary>
        public void UpdateMtxHorzRotation(ref clsDirectionMgr dirMgrHelper)
        {
            try
            {
                clsDirectionItem dirTempHolder = dirMgrHelper.GetDirectionItem(ref lngHorzRotationIndex);
                mtxMainHorzRotation = dirTempHolder.mtxHorzRotation;
                vecDirection = dirTempHolder.vecDirection;
            }
            catch (Exception excError)
            {
                strErrors = excError.Message; //#16
            }
        }
        /// <summary>
        /// Returns 0 for an unknown name, so 0 stands for both bone 0 and not found; callers test
        /// for a value above 0.
        /// </summary>
        public int GetBoneIndex(string strBoneName)
        {
            int intResult = 0;
            try 
            {
                intResult = dicBoneNames[strBoneName];
            }
            catch (Exception excError)
            {
                strErrors = excError.Message; //#17
            }
            return intResult;
        }
        /// <summary>
        /// Returns a bone's palette matrix with its translation scaled by this puppet's scale; for
        /// example, a translation of (0, 387, 0) at scale 0.5 comes back as (0, 193.5, 0). M44
        /// stays 1 from the identity start. An index below lngBoneOffset or past the palette yields
        /// identity.
        /// </summary>
        public Matrix GetBoneTransform(int lngBoneIndex)
        {
            Matrix mtxResult = Matrix.Identity;
            int lngBoneTransIndex = -1;
            try
            {
                lngBoneTransIndex = lngBoneIndex - lngBoneOffset;
                if ((0 <= lngBoneTransIndex) && (lngBoneTransIndex < clsAgainstTheDeadGame.cstMaxNumberOfBones))
                {
                    Matrix mtxHolder = mtxBoneSkeleton[lngBoneTransIndex];

                    mtxResult.M11 = mtxHolder.M11;
                    mtxResult.M12 = mtxHolder.M12;
                    mtxResult.M13 = mtxHolder.M13;
                    mtxResult.M14 = mtxHolder.M14;
                    mtxResult.M21 = mtxHolder.M21;
                    mtxResult.M22 = mtxHolder.M22;
                    mtxResult.M23 = mtxHolder.M23;
                    mtxResult.M24 = mtxHolder.M24;
                    mtxResult.M31 = mtxHolder.M31;
                    mtxResult.M32 = mtxHolder.M32;
                    mtxResult.M33 = mtxHolder.M33;
                    mtxResult.M34 = mtxHolder.M34;
                    mtxResult.M41 = (mtxHolder.M41 * dblPuppetScale);
                    mtxResult.M42 = (mtxHolder.M42 * dblPuppetScale);
                    mtxResult.M43 = (mtxHolder.M43 * dblPuppetScale);
                }
            }
            catch (Exception excError)
            {
                strErrors = excError.Message; //#18
            }

            return mtxResult;
        }
        /// <summary>
        /// Returns the bone's palette translation, scaled and then turned by this puppet's heading,
        /// which is the bone's offset from the puppet position in world orientation. Out-of-range
        /// indices give zero.
        /// </summary>
        public Vector3 GetBoneRelativePosition(int lngBoneIndex)
        {
            Vector3 vecResult = Vector3.Zero;
            Matrix mtxHolder = Matrix.Identity;
            int lngBoneTransIndex = -1;
            try
            {
                lngBoneTransIndex = lngBoneIndex - lngBoneOffset;
                if ((0 <= lngBoneTransIndex) && (lngBoneTransIndex < clsAgainstTheDeadGame.cstMaxNumberOfBones))
                {
                    mtxHolder = mtxBoneSkeleton[lngBoneTransIndex];
                    vecResult = Vector3.Transform(
                        new Vector3(mtxHolder.M41, mtxHolder.M42, mtxHolder.M43) * dblPuppetScale, 
                        mtxMainHorzRotation);
                }
            }
            catch (Exception excError)
            {
                strErrors = excError.Message; //#19
            }

            return vecResult;
        }

        // Drawing: helper
        public void DrawModel(Matrix mtxView, Matrix mtxProjection, Matrix mtxWorldRotationForNormals)
        {
            // Sets Bones, World, View, Projection and WorldRotation on every part's effect, plus
            // FaceOffset for the four-face shader, then draws each mesh. These parameters exist
            // only on the effects LoadModel installed. An exception stops drawing the remaining
            // meshes for this call and is only recorded.
            float dblOffset = 0.0f;
            bool blnFaceTexture = false;
            int j = 0;
            int k = 0;
            ModelMesh modMesh = null;
            ModelMeshPart mshPart = null;
     
            try
            {
                if (lngPuppetShaderType == clsAgainstTheDeadGame.cstPuppetShaderType.cstPuppet4Faces)
                {
                    blnFaceTexture = true;
                    // The face slot chosen by the expression update takes effect here. An offset
                    // outside 0 to 1 falls back to 0; for example, slot 5 at 0.25 would give 1.25
                    // and is replaced.
                    lngCurrentTxtOffset = lngNextTxtOffset;
                    dblOffset = dblTxtOffsetUnit * lngCurrentTxtOffset;
                    if ((dblOffset < 0.0f) || (1.0f < dblOffset))
                        dblOffset = 0.0f;
                }
                for (j = 0; j < mdlPuppetModel.Meshes.Count; j++)
                {
                    modMesh = mdlPuppetModel.Meshes[j];

                    // Each mesh reference has to update each effect
                    for (k = 0; k < modMesh.MeshParts.Count; k++)
                    {
                        mshPart = modMesh.MeshParts[k];

                        // The full palette is sent even when the model uses fewer bones.
                        mshPart.Effect.Parameters["Bones"].SetValue(mtxBoneSkeleton);
                        mshPart.Effect.Parameters["World"].SetValue(mtxMyWorld);
                        mshPart.Effect.Parameters["View"].SetValue(mtxView);
                        mshPart.Effect.Parameters["Projection"].SetValue(mtxProjection);
                        mshPart.Effect.Parameters["WorldRotation"].SetValue(mtxWorldRotationForNormals);

                        if (blnFaceTexture)
                        {
                            mshPart.Effect.Parameters["FaceOffset"].SetValue(dblOffset);
                        }
                    }

                    // Then the whole mesh
                    modMesh.Draw();
                }
            }
            catch (Exception excError)
            {
                strErrors = excError.Message; //#20
                ; //consider - do nothing here - intended (believe it)
            }
        }

        /// <summary>
        /// Returned value is somehow an "internal value", no need to convert to
        /// world np coordinates
        /// </summary>
        /// <returns>lowest point of all visible body parts</returns>
        private float GetLowestPoint()
        {
            float dblReturn = vecPosition.Y; // default value is CZentre's height
            try 
            {
            if (0 < lngLeftAnkleIndex)
                if (vecPositionEnd[lngLeftAnkleIndex].Y < dblReturn)
                    dblReturn = vecPositionEnd[lngLeftAnkleIndex].Y;
            if (0 < lngRightAnkleIndex)
                if (vecPositionEnd[lngRightAnkleIndex].Y < dblReturn)
                    dblReturn = vecPositionEnd[lngRightAnkleIndex].Y;
            if (0 < lngHeadSegIndex)
                if (vecPositionEnd[lngHeadSegIndex].Y < dblReturn)
                    dblReturn = vecPositionEnd[lngHeadSegIndex].Y;
            }
            catch (Exception excError)
            {
                strErrors = excError.Message; //#24
            }

            return dblReturn - lngPuppetAnkleGap;
        }

		/// <summary>
		/// Returns the puppet position plus the left ankle's end point from the last skeleton walk,
		/// or the position alone when no left ankle bone was found.
		/// </summary>
		public Vector3 LeftAnkePos()
		{
			Vector3 vecHolder = Vector3.Zero + vecPosition;
            try
            {
                if (0 < lngLeftAnkleIndex)
                    vecHolder = vecHolder + vecPositionEnd[lngLeftAnkleIndex];
            }
            catch
            { ; }
			return vecHolder;
		}

		/// <summary>
		/// Mirror of LeftAnkePos for the right ankle.
		/// </summary>
		public Vector3 RightAnkePos()
		{
			Vector3 vecHolder = Vector3.Zero + vecPosition;
            try
            {
                if (0 < lngRightAnkleIndex)
                    vecHolder = vecHolder + vecPositionEnd[lngRightAnkleIndex];
            }
            catch
            { ; }
			return vecHolder;
		}

        /// <summary>
        /// Returns the running sequence's name or an empty string. As a side effect, it clears the
        /// active flag when no sequence exists.
        /// </summary>
        public string CurrentAnimation()
        {
            string strResult = "";
            if (anmSequence != null)
            {
                if (!string.IsNullOrEmpty(anmSequence.strName))
                {
                    strResult = anmSequence.strName;
                }
            }
            else if (blnAnimationActive)
            {
                blnAnimationActive = false;
            }

            return strResult;
        }

        /// <summary>
        /// True once the frame queued next is the last one or beyond; with 10 frames, lngNextFrame
        /// 9 gives true. Because it looks at the next frame, it turns true right after the
        /// second-to-last frame has played.
        /// </summary>
        public bool LastFrame()
        {
            bool blnResult = false;
            
            if (anmSequence != null)
            {
                if (!((anmSequence.lstFrames.Count - 1) > lngNextFrame))
                {
                    blnResult = true;
                }
            }

            return blnResult;
        }

        /// <summary>
        /// Only raises a flag on the hair chain.
        /// </summary>
        public void AddHairTurbulence()
        {
            if (pptHair != null)
                pptHair.blnAddTurbulence = true;
        }
        
        /// <summary>
        /// With this function it is very easy to calibrate each puppet's skeleton 
        /// after loading it in the game, given a sanity state of the skeleton
		/// (most puppet skeleton are just copies of MMaster01 skeleton state).  
        /// </summary>
        /// <param name="strThisName">Bone's name for which fixed values are supposed to be issued</param>
        /// <returns>A vector representing the position of a bone relative to its parent</returns>
        public Vector3 FixOffset(ref string strThisName)
        {
            // Picks the rest-offset table by model name. Unlisted names fall to the default table,
            // the same one used by the first group of names, and every table returns zero for
            // bones it does not list. LoadModel calls it once per bone and again for each hair
            // link.
            Vector3 vecReturn = Vector3.Zero;
            switch (strPuppetModel)
            {
                default:
                    vecReturn = this.FixTabithaOffset(ref strThisName);
                    break;
                case "Alicia":
                case "Gwen":
                case "Thalia":
                case "Zombie02D":
                    vecReturn = this.FixTabithaOffset(ref strThisName);
                    break;
                case "Zombie01A":
                case "Zombie01B":
                case "Zombie01C":
                    vecReturn = this.FixGeorgeOffset(ref strThisName);
                    break;
                case "Zombie01D":
                    vecReturn = this.FixGeorge2Offset(ref strThisName);
                    break;
                case "SigSauer":
                    vecReturn = this.FixSigSauerOffset(ref strThisName);
                    break;
                case "Beretta":
                    vecReturn = this.FixBerettaOffset(ref strThisName);
                    break;
                case "RemingtonShotgun":
                case "MossbergShotgun":
                    vecReturn = this.FixRemingtonShotgunOffset(ref strThisName);
                    break;
                case "Shoot01":
                    vecReturn = this.FixShoot01Offset(ref strThisName);
                    break;
                case "GateKey01":
                    vecReturn = this.FixGateKey(ref strThisName);
                    break;
                case "Parachute":
                    vecReturn = this.FixParachute(ref strThisName);
                    break;
                case "Whip01":
                    vecReturn = this.FixWhipOffset(ref strThisName);
                    break;
                case "Chest01":
                    vecReturn = this.FixChestOffset(ref strThisName);
                    break;
                case "Chair01":
                    vecReturn = this.FixChairOffset(ref strThisName);
                    break;
                case "CrystalBallTable":
                    vecReturn = this.FixTableOffset(ref strThisName);
                    break;
            }
            
            return vecReturn;
        }

        /// <summary>
        /// Default humanoid rest offsets, each relative to the parent bone in unscaled model units,
        /// covering spine, legs, arms, fingers, ears, several hair styles, horns and a skirt. A
        /// bone with a zero vector sits exactly at its parent's end point, so only its rotation
        /// matters unless an animation moves it.
        /// </summary>
        private Vector3 FixTabithaOffset(ref string strThisName)
        {
            Vector3 vecReturn = new Vector3(0.0f, 0.0f, 0.0f);

            switch (strThisName)
            {
                // Principal bone offsets (for lower seg of a mesh, doesn't ever to have changed)
                case "fplMain_Pin": // MM01_Pin
                    vecReturn = new Vector3(0.0f, 0.0f, 0.0f);
                    break;
                case "fplMain_Rotation": // Main_Rotation
                    vecReturn = new Vector3(0.0f, 0.0f, 0.0f);
                    break;
                case "fplHips": // MM02_Hips
                    vecReturn = new Vector3(0.0f, 0.0f, 0.0f);
                    break;
                case "fplWaist": // MM03_Waist
                    // The waist sits 15 units back on Z, and the torax, chest, neck base and head
                    // entries lift 86, 112, 132 and 87 units on Y from their parents.
                    vecReturn = new Vector3(0.0f, 0.0f, -15.0f);
                    break;
                case "fplTorax": // MM04_Torax
                    vecReturn = new Vector3(0.0f, 86.0f, 0.0f);
                    break;
                case "fplChest": // MM05_Chest
                    vecReturn = new Vector3(0.0f, 112.0f, 0.0f);
                    break;
                case "fplNeck_Base": // MM06_Neck
                    vecReturn = new Vector3(0.0f, 132.0f, 0.0f);
                    break;
                case "fplHead": // MM07_Head
                    vecReturn = new Vector3(0.0f, 87.0f, 0.0f);
                    break;
                
                // Proper offset for legs
                case "fplUpperLeftThighDir":
                    // Due to askew upper cylinders, it might be regarded as
                    //   UpperLeftThighFlap (for a clearer picture):
                    vecReturn = new Vector3(47.0f, -46.0f, -12.0f);
                    break;
                case "fplUpperLeftThighPer":
                    vecReturn = new Vector3(0.0f, 0.0f, 0.0f); //remarks - no offset
                    break;
                case "fplUpperLeftThighNorm":
                    vecReturn = new Vector3(0.0f, 0.0f, 0.0f);
                    break;
                case "fplLowerLeftCalf":
                    // Legs: each thigh joint sits 47 units to the side and 46 down, then the calf
                    // drops 295, the ankle 294 and the tarsus 87.
                    vecReturn = new Vector3(0.0f, -295.0f, 0.0f);
                    break;
                case "fplLeftAnkle":
                    vecReturn = new Vector3(0.0f, -294.0f, 10.0f);
                    break;
                case "fplLeftAnkleDisp":
                    vecReturn = new Vector3(0.0f, 0.0f, -17.0f);
                    break;
                case "fplLeftTarzus":
                    vecReturn = new Vector3(0.0f, -87.0f, 0.0f);
                    break;
                case "fplUpperRightThighDir":
                    vecReturn = new Vector3(-47.0f, -46.0f, -12.0f);
                    break;
                case "fplUpperRightThighPer":
                    vecReturn = new Vector3(0.0f, 0.0f, 0.0f);
                    break;
                case "fplUpperRightThighNorm":
                    vecReturn = new Vector3(0.0f, 0.0f, 0.0f);
                    break;
                case "fplLowerRightCalf":
                    vecReturn = new Vector3(0.0f, -295.0f, 0.0f);
                    break;
                case "fplRightAnkle":
                    vecReturn = new Vector3(0.0f, -294.0f, 10.0f);
                    break;
                case "fplRightAnkleDisp":
                    vecReturn = new Vector3(0.0f, 0.0f, -17.0f);
                    break;
                case "fplRightTarzus":
                    vecReturn = new Vector3(0.0f, -87.0f, 0.0f);
                    break;
                
                // Proper offset for arms
                case "fplLeftArmPole":
                    // Arms mirror each other on X: the pole sits 52 out and 97 up, and the forearm
                    // and hand add 160 and 134 along Y.
                    vecReturn = new Vector3(52.0f, 97.0f, 0.0f);
                    break;
                case "fplLeftArmUpDown":
                    vecReturn = new Vector3(10.0f, 0.0f, 0.0f);
                    break;
                case "fplLeftArmRotate":
                    vecReturn = new Vector3(-8.0f, 0.0f, 0.0f);
                    break;
                case "fplLeftForearm":
                    vecReturn = new Vector3(0.0f, 160.0f, 0.0f);
                    break;
                case "fplLeftWrist":
                    vecReturn = new Vector3(0.0f, 0.0f, 0.0f);
                    break;
                case "fplLeftHand":
                    vecReturn = new Vector3(0.0f, 134.0f, 0.0f);
                    break;
                case "fplRightArmPole":
                    vecReturn = new Vector3(-52.0f, 97.0f, 0.0f);
                    break;
                case "fplRightArmUpDown":
                    vecReturn = new Vector3(-10.0f, 0.0f, 0.0f);
                    break;
                case "fplRightArmRotate":
                    vecReturn = new Vector3(8.0f, 0.0f, 0.0f);
                    break;
                case "fplRightForearm":
                    vecReturn = new Vector3(0.0f, 160.0f, 0.0f);
                    break;
                case "fplRightWrist":
                    vecReturn = new Vector3(0.0f, 0.0f, 0.0f);
                    break;
                case "fplRightHand":
                    vecReturn = new Vector3(0.0f, 134.0f, 0.0f);
                    break;

                // Tweaks for fingers
                case "fplLeftFingersBase":
                    vecReturn = new Vector3(0.0f, 34.0f, 0.0f);
                    break;
                case "fplLeftFingersMiddle":
                    vecReturn = new Vector3(0.0f, 18.0f, 0.0f);
                    break;
                case "fplLeftThumb":
                    vecReturn = new Vector3(0.0f, 25.0f, -18.0f);
                    break;

                case "fplRightFingersBase":
                    vecReturn = new Vector3(0.0f, 34.0f, 0.0f);
                    break;
                case "fplRightFingersMiddle":
                    vecReturn = new Vector3(0.0f, 18.0f, 0.0f);
                    break;
                case "fplRightThumb":
                    vecReturn = new Vector3(0.0f, 25.0f, -18.0f);
                    break;


                //  Head related identifiers/accessories
                case "fplLeftEar":  // Typical configuration:
                    // From this point, there is a different set of calibration for each type of hair
                    vecReturn = new Vector3(50.0f, 17.0f, -15.0f);
                    break;
                case "fplRightEar":
                    vecReturn = new Vector3(-50.0f, 17.0f, -15.0f);
                    break;

                case "fplTail01Link00":
                    // Tail links: the first is pushed 10 on Z, the second hangs 90 below it, and
                    // each later link hangs 80 below the last.
                    vecReturn = new Vector3(0.0f, 0.0f, 10.0f);
                    break;
                case "fplTail01Link01":
                    vecReturn = new Vector3(0.0f, -90.0f, 0.0f);
                    break;
                case "fplTail01Link02":
                    vecReturn = new Vector3(0.0f, -80.0f, 0.0f);
                    break;
                case "fplTail01Link03":
                    vecReturn = new Vector3(0.0f, -80.0f, 0.0f);
                    break;
                case "fplTail01Link04":
                    vecReturn = new Vector3(0.0f, -80.0f, 0.0f);
                    break;
                case "fplTail01Link05":
                    vecReturn = new Vector3(0.0f, -80.0f, 0.0f);
                    break;
                case "fplTail01Link06":
                    vecReturn = new Vector3(0.0f, -80.0f, 0.0f);
                    break;

                    // Bangs helper
                case "fplBangs04_01":  // MM07_Head
                    vecReturn = new Vector3(0.0f, 97.0f, 0.0f);
                    break;
                case "fplBangs05_01":  // MM07_Head
                    vecReturn = new Vector3(0.0f, 72.0f, -44.0f);
                    break;

                // Hair 02: "Longhair 03"
                case cstRootName01:
                    // Long hair roots sit above their parent and offset on Z, and each following
                    // link hangs a fixed step below: 35 units for this style, 45 for the next.
                    // FixPonyTailBoneDictionary reads these same offsets for the hair links.
                    vecReturn = new Vector3(0.0f, 27.0f, 20.0f);
                    break;
                case "fplLH03Link01":
                    vecReturn = new Vector3(0.0f, -35.0f, 0.0f);
                    break;
                case "fplLH03Link02":
                    vecReturn = new Vector3(0.0f, -35.0f, 0.0f);
                    break;
                case "fplLH03Link03":
                    vecReturn = new Vector3(0.0f, -35.0f, 0.0f);
                    break;
                case "fplLH03Link04":
                    vecReturn = new Vector3(0.0f, -35.0f, 0.0f);
                    break;
                case "fplLH03Link05":
                    vecReturn = new Vector3(0.0f, -35.0f, 0.0f);
                    break;
                case "fplLH03Link06":
                    vecReturn = new Vector3(0.0f, -35.0f, 0.0f);
                    break;
                case "fplLH03Link07":
                    vecReturn = new Vector3(0.0f, -35.0f, 0.0f);
                    break;

                // Hair 03: "Longhair 04"
                case cstRootName03:
                    vecReturn = new Vector3(0.0f, 29.0f, 20.0f);
                    break;
                case "fplLH04Link01":
                    vecReturn = new Vector3(0.0f, -45.0f, 0.0f);
                    break;
                case "fplLH04Link02":
                    vecReturn = new Vector3(0.0f, -45.0f, 0.0f);
                    break;
                case "fplLH04Link03":
                    vecReturn = new Vector3(0.0f, -45.0f, 0.0f);
                    break;
                case "fplLH04Link04":
                    vecReturn = new Vector3(0.0f, -45.0f, 0.0f);
                    break;
                case "fplLH04Link05":
                    vecReturn = new Vector3(0.0f, -45.0f, 0.0f);
                    break;
                case "fplLH04Link06":
                    vecReturn = new Vector3(0.0f, -45.0f, 0.0f);
                    break;
                case "fplLH04Link07":
                    vecReturn = new Vector3(0.0f, -45.0f, 0.0f);
                    break;


                // Hair 04: "Braid with Ribbon 01"
                case cstRootName02:
                    // Braid links shorten as they go: 30 for the first, then 59 down to 27.
                    vecReturn = new Vector3(0.0f, 37.0f, 40.0f);
                    break;
                case "fplBraid01Lnk01":
                    vecReturn = new Vector3(0.0f, -30.0f, 0.0f);
                    break;
                case "fplBraid01Lnk02":
                    vecReturn = new Vector3(0.0f, -59.0f, 0.0f);
                    break;
                case "fplBraid01Lnk03":
                    vecReturn = new Vector3(0.0f, -53.0f, 0.0f);
                    break;
                case "fplBraid01Lnk04":
                    vecReturn = new Vector3(0.0f, -48.0f, 0.0f);
                    break;
                case "fplBraid01Lnk05":
                    vecReturn = new Vector3(0.0f, -38.0f, 0.0f);
                    break;
                case "fplBraid01Lnk06":
                    vecReturn = new Vector3(0.0f, -32.0f, 0.0f);
                    break;
                case "fplBraid01Lnk07":
                    vecReturn = new Vector3(0.0f, -27.0f, 0.0f);
                    break;


                // Hair 05: "Ponytail 02"
                case "fplPonyTail":  // MM07_Head
                    // The pony tail base sits above and behind the head; its root hangs 65 below
                    // it, followed by links of 35.
                    vecReturn = new Vector3(0.0f, 17.0f, 32.0f);
                    break;
                case cstRootName04:  // MM07_Head
                    vecReturn = new Vector3(0.0f, -65.0f, 20.0f);
                    break;
                case "fplPT02Link01":  
                    vecReturn = new Vector3(0.0f, -35.0f, 0.0f);
                    break;
                case "fplPT02Link02":  
                    vecReturn = new Vector3(0.0f, -35.0f, 0.0f);
                    break;
                case "fplPT02Link03":  
                    vecReturn = new Vector3(0.0f, -35.0f, 0.0f);
                    break;
                case "fplPT02Link04":  
                    vecReturn = new Vector3(0.0f, -35.0f, 0.0f);
                    break;
                case "fplPT02Link05":  
                    vecReturn = new Vector3(0.0f, -35.0f, 0.0f);
                    break;
                case "fplPT02Link06":  
                    vecReturn = new Vector3(0.0f, -35.0f, 0.0f);
                    break;
                case "fplHorn01":  // MM07_Head
                    vecReturn = new Vector3(-35.0f, 57.0f, -45.0f);
                    break;
                case "fplHorn02":  // MM07_Head
                    vecReturn = new Vector3(35.0f, 57.0f, -45.0f);
                    break;


                // Costume skirt
                case "fplSkirtBase":
                    // The skirt base hangs 44 below its parent, and its first link 110 further.
                    vecReturn = new Vector3(0.0f, -44.0f, 0.0f);
                    break;
                case "fplSkirtLink01":
                    vecReturn = new Vector3(0.0f, -110.0f, 0.0f);
                    break;
                default:
                    ;
                    break;
            }

            return vecReturn;
        }

        /// <summary>
        /// Rest offsets for the first group of zombie models: the same bone set as the default
        /// table with a larger build, such as thighs 57 apart instead of 47, ankles 252 below the
        /// calf and arm poles 85 out, plus horn and helmet bones.
        /// </summary>
        private Vector3 FixGeorgeOffset(ref string strThisName)
        {
            Vector3 vecReturn = new Vector3(0.0f, 0.0f, 0.0f);

            switch (strThisName)
            {
                case "fplMain_Pin":
                    vecReturn = new Vector3(0.0f, 0.0f, 0.0f);
                    break;
                case "fplMain_Rotation":
                    vecReturn = new Vector3(0.0f, 0.0f, 0.0f);
                    break;
                case "fplHips":
                    vecReturn = new Vector3(0.0f, 0.0f, 0.0f);
                    break;

                case "fplWaist":
                    // Unlike the default table, the waist rises 6 units instead of sitting back,
                    // and there is no chest entry, so a chest bone in these models gets zero.
                    vecReturn = new Vector3(0.0f, 6.0f, 0.0f);
                    break;
                case "fplTorax":
                    vecReturn = new Vector3(0.0f, 96.0f, 0.0f);
                    break;
                case "fplNeck_Base":
                    vecReturn = new Vector3(0.0f, 150.0f, 0.0f);
                    break;
                case "fplHead":
                    vecReturn = new Vector3(0.0f, 87.0f, 0.0f);
                    break;

                case "fplLowerLeftCalf":
                    vecReturn = new Vector3(0.0f, -295.0f, 0.0f);
                    break;
                case "fplLeftAnkle":
                    vecReturn = new Vector3(0.0f, -252.0f, 10.0f);
                    break;
                case "fplLeftAnkleDisp":
                    vecReturn = new Vector3(0.0f, 0.0f, -17.0f);
                    break;
                case "fplLeftTarzus":
                    vecReturn = new Vector3(0.0f, -87.0f, 0.0f);
                    break;

                case "fplLowerRightCalf":
                    vecReturn = new Vector3(0.0f, -295.0f, 0.0f);
                    break;
                case "fplRightAnkle":
                    vecReturn = new Vector3(0.0f, -252.0f, 10.0f);
                    break;
                case "fplRightAnkleDisp":
                    vecReturn = new Vector3(0.0f, 0.0f, -17.0f);
                    break;
                case "fplRightTarzus":
                    vecReturn = new Vector3(0.0f, -87.0f, 0.0f);
                    break;

                case "fplUpperLeftThighDir":
                    vecReturn = new Vector3(57.0f, -46.0f, -12.0f);
                    break;
                case "fplUpperLeftThighPer":
                    vecReturn = new Vector3(0.0f, 0.0f, 0.0f); //remarks - no offset
                    break;
                case "fplUpperLeftThighNorm":
                    vecReturn = new Vector3(0.0f, 0.0f, 0.0f);
                    break;
                case "fplUpperRightThighDir":
                    vecReturn = new Vector3(-57.0f, -46.0f, -12.0f);
                    break;
                case "fplUpperRightThighPer":
                    vecReturn = new Vector3(0.0f, 0.0f, 0.0f);
                    break;
                case "fplUpperRightThighNorm":
                    vecReturn = new Vector3(0.0f, 0.0f, 0.0f);
                    break;

                case "fplLeftArmPole":
                    vecReturn = new Vector3(85.0f, 112.0f, 0.0f);
                    break;
                case "fplLeftArmUpDown":
                    vecReturn = new Vector3(10.0f, 0.0f, 0.0f);
                    break;
                case "fplLeftArmRotate":
                    vecReturn = new Vector3(-8.0f, 0.0f, 0.0f);
                    break;
                case "fplLeftForearm":
                    vecReturn = new Vector3(0.0f, 166.0f, 0.0f);
                    break;
                case "fplLeftWrist":
                    vecReturn = new Vector3(0.0f, 32.0f, 0.0f);
                    break;
                case "fplLeftHand":
                    vecReturn = new Vector3(0.0f, 102.0f, 0.0f);
                    break;
                case "fplRightArmPole":
                    vecReturn = new Vector3(-85.0f, 112.0f, 0.0f);
                    break;
                case "fplRightArmUpDown":
                    vecReturn = new Vector3(-10.0f, 0.0f, 0.0f);
                    break;
                case "fplRightArmRotate":
                    vecReturn = new Vector3(8.0f, 0.0f, 0.0f);
                    break;
                case "fplRightForearm":
                    vecReturn = new Vector3(0.0f, 166.0f, 0.0f);

                    break;
                case "fplRightWrist":
                    vecReturn = new Vector3(0.0f, 32.0f, 0.0f);
                    break;
                case "fplRightHand":
                    vecReturn = new Vector3(0.0f, 102.0f, 0.0f);
                    break;

                case "fplLeftFingersBase":
                    vecReturn = new Vector3(0.0f, 44.0f, 0.0f);
                    break;
                case "fplLeftFingersMiddle":
                    vecReturn = new Vector3(0.0f, 23.0f, 0.0f);
                    break;
                case "fplLeftThumb":
                    vecReturn = new Vector3(0.0f, 32.0f, -23.0f);
                    break;

                case "fplRightFingersBase":
                    vecReturn = new Vector3(0.0f, 44.0f, 0.0f);
                    break;
                case "fplRightFingersMiddle":
                    vecReturn = new Vector3(0.0f, 23.0f, 0.0f);
                    break;
                case "fplRightThumb":
                    vecReturn = new Vector3(0.0f, 32.0f, -23.0f);
                    break;

                // begin horns, etc.
                case "fplHorn01":
                    vecReturn = new Vector3(-35.0f, 64.0f, -45.0f);
                    break;
                case "fplHorn02":
                    vecReturn = new Vector3(35.0f, 64.0f, -45.0f);
                    break;

                // begin helmet
                case "fplHelmetBase":
                    vecReturn = new Vector3(0.0f, 104.0f, 0.0f);
                    break;
                case "fplHelmetFront01":
                    vecReturn = new Vector3(0.0f, 104.0f, 0.0f);
                    break;

                default:
                    ;
                    break;
            }

            return vecReturn;
        }

        /// <summary>
        /// Same as the previous table, except arm poles 100 out instead of 85, plus entries for a
        /// second main rotation bone and a helmet brush.
        /// </summary>
        private Vector3 FixGeorge2Offset(ref string strThisName)
        {
            Vector3 vecReturn = new Vector3(0.0f, 0.0f, 0.0f);

            switch (strThisName)
            {
                case "fplMain_Pin":
                    vecReturn = new Vector3(0.0f, 0.0f, 0.0f);
                    break;
                case "fplMain_Rotation":
                    vecReturn = new Vector3(0.0f, 0.0f, 0.0f);
                    break;
                case "fplMain_Rot2":
                    vecReturn = new Vector3(0.0f, 0.0f, 0.0f);
                    break;
                case "fplHips":
                    vecReturn = new Vector3(0.0f, 0.0f, 0.0f);
                    break;

                case "fplWaist":
                    vecReturn = new Vector3(0.0f, 6.0f, 0.0f);
                    break;
                case "fplTorax":
                    vecReturn = new Vector3(0.0f, 96.0f, 0.0f);
                    break;
                case "fplNeck_Base":
                    vecReturn = new Vector3(0.0f, 150.0f, 0.0f);
                    break;
                case "fplHead":
                    vecReturn = new Vector3(0.0f, 87.0f, 0.0f);
                    break;
                case "fplHorn01":
                    vecReturn = new Vector3(-35.0f, 64.0f, -45.0f);
                    break;
                case "fplHorn02":
                    vecReturn = new Vector3(35.0f, 64.0f, -45.0f);
                    break;

                case "fplUpperLeftThighDir":
                    vecReturn = new Vector3(57.0f, -46.0f, -12.0f);
                    break;
                case "fplUpperLeftThighPer":
                    vecReturn = new Vector3(0.0f, 0.0f, 0.0f); //remarks - no offset
                    break;
                case "fplUpperLeftThighNorm":
                    vecReturn = new Vector3(0.0f, 0.0f, 0.0f);
                    break;
                case "fplLowerLeftCalf":
                    vecReturn = new Vector3(0.0f, -295.0f, 0.0f);
                    break;
                case "fplLeftAnkle":
                    vecReturn = new Vector3(0.0f, -252.0f, 10.0f);
                    break;
                case "fplLeftAnkleDisp":
                    vecReturn = new Vector3(0.0f, 0.0f, -17.0f);
                    break;
                case "fplLeftTarzus":
                    vecReturn = new Vector3(0.0f, -87.0f, 0.0f);
                    break;
                case "fplUpperRightThighDir":
                    vecReturn = new Vector3(-57.0f, -46.0f, -12.0f);
                    break;
                case "fplUpperRightThighPer":
                    vecReturn = new Vector3(0.0f, 0.0f, 0.0f);
                    break;
                case "fplUpperRightThighNorm":
                    vecReturn = new Vector3(0.0f, 0.0f, 0.0f);
                    break;
                case "fplLowerRightCalf":
                    vecReturn = new Vector3(0.0f, -295.0f, 0.0f);
                    break;
                case "fplRightAnkle":
                    vecReturn = new Vector3(0.0f, -252.0f, 10.0f);
                    break;
                case "fplRightAnkleDisp":
                    vecReturn = new Vector3(0.0f, 0.0f, -17.0f);
                    break;
                case "fplRightTarzus":
                    vecReturn = new Vector3(0.0f, -87.0f, 0.0f);
                    break;

                case "fplLeftArmPole":
                    vecReturn = new Vector3(100.0f, 112.0f, 0.0f);
                    break;
                case "fplLeftArmUpDown":
                    vecReturn = new Vector3(10.0f, 0.0f, 0.0f);
                    break;
                case "fplLeftArmRotate":
                    vecReturn = new Vector3(-8.0f, 0.0f, 0.0f);
                    break;
                case "fplLeftForearm":
                    vecReturn = new Vector3(0.0f, 166.0f, 0.0f);
                    break;
                case "fplLeftWrist":
                    vecReturn = new Vector3(0.0f, 32.0f, 0.0f);
                    break;
                case "fplLeftHand":
                    vecReturn = new Vector3(0.0f, 102.0f, 0.0f);
                    break;
                case "fplRightArmPole":
                    vecReturn = new Vector3(-100.0f, 112.0f, 0.0f);
                    break;
                case "fplRightArmUpDown":
                    vecReturn = new Vector3(-10.0f, 0.0f, 0.0f);
                    break;
                case "fplRightArmRotate":
                    vecReturn = new Vector3(8.0f, 0.0f, 0.0f);
                    break;
                case "fplRightForearm":
                    vecReturn = new Vector3(0.0f, 166.0f, 0.0f);
                    break;
                case "fplRightWrist":
                    vecReturn = new Vector3(0.0f, 32.0f, 0.0f);
                    break;
                case "fplRightHand":
                    vecReturn = new Vector3(0.0f, 102.0f, 0.0f);
                    break;

                case "fplLeftFingersBase":
                    vecReturn = new Vector3(0.0f, 44.0f, 0.0f);
                    break;
                case "fplLeftFingersMiddle":
                    vecReturn = new Vector3(0.0f, 23.0f, 0.0f);
                    break;
                case "fplLeftThumb":
                    vecReturn = new Vector3(0.0f, 32.0f, -23.0f);
                    break;

                case "fplRightFingersBase":
                    vecReturn = new Vector3(0.0f, 44.0f, 0.0f);
                    break;
                case "fplRightFingersMiddle":
                    vecReturn = new Vector3(0.0f, 23.0f, 0.0f);
                    break;
                case "fplRightThumb":
                    vecReturn = new Vector3(0.0f, 32.0f, -23.0f);
                    break;

                // begin helmet
                case "fplHelmetBase":
                    vecReturn = new Vector3(0.0f, 104.0f, 0.0f);
                    break;
                case "fplHelmetFront01":
                    vecReturn = new Vector3(0.0f, 104.0f, 0.0f);
                    break;
                case "fplHelmetBrush":
                    vecReturn = new Vector3(0.0f, 49.0f, -30.0f);
                    break;

                default:
                    ;
                    break;
            }

            return vecReturn;
        }

        /// <summary>
        /// First handgun table: the pin is lifted 10 on X and 30 on Y, and the barrel, shoot point,
        /// handle and release are placed from there.
        /// </summary>
        private Vector3 FixSigSauerOffset(ref string strThisName)
        {
            Vector3 vecReturn = new Vector3(0.0f, 0.0f, 0.0f);

            switch (strThisName)
            {
                case "fplMain_Pin":
                    vecReturn = new Vector3(10.0f, 30.0f, 0.0f);
                    break;
                case "fplMain_Rotation":
                    vecReturn = new Vector3(0.0f, 0.0f, 0.0f);
                    break;
                case "fplCannon":
                    vecReturn = new Vector3(0.0f, 0.0f, -40.0f);
                    break;
                case "fplShoot":
                    vecReturn = new Vector3(0.0f, 125.0f, -12.0f);
                    break;
                case "fplHandle":
                    vecReturn = new Vector3(0.0f, -2.0f, -30.0f);
                    break;
                case "fplRelease":
                    vecReturn = new Vector3(0.0f, 5.0f, -30.0f);
                    break;

                default:
                    ;
                    break;
            }

            return vecReturn;
        }

        /// <summary>
        /// Second handgun: like the first, plus a second cannon bone, with the shoot point 89 up
        /// instead of 125.
        /// </summary>
        private Vector3 FixBerettaOffset(ref string strThisName)
        {
            Vector3 vecReturn = new Vector3(0.0f, 0.0f, 0.0f);

            switch (strThisName)
            {
                case "fplMain_Pin":
                    vecReturn = new Vector3(10.0f, 30.0f, 0.0f);
                    break;
                case "fplMain_Rotation":
                    vecReturn = new Vector3(0.0f, 0.0f, 0.0f);
                    break;
                case "fplCannon":
                    vecReturn = new Vector3(0.0f, 0.0f, -40.0f);
                    break;
                case "fplCannon02":
                    vecReturn = new Vector3(0.0f, 5.0f, -9.0f);
                    break;
                case "fplShoot":
                    vecReturn = new Vector3(0.0f, 89.0f, 0.0f);
                    break;
                case "fplHandle":
                    vecReturn = new Vector3(0.0f, -2.0f, -30.0f);
                    break;
                case "fplRelease":
                    vecReturn = new Vector3(0.0f, 5.0f, -31.0f);
                    break;

                default:
                    ;
                    break;
            }

            return vecReturn;
        }

        /// <summary>
        /// Both shotgun names share this table; the shoot point is 175 up and the forend hangs 138
        /// below its parent.
        /// </summary>
        private Vector3 FixRemingtonShotgunOffset(ref string strThisName)
        {
            Vector3 vecReturn = new Vector3(0.0f, 0.0f, 0.0f);

            switch (strThisName)
            {
                // Navigated
                case "fplMain_Pin":
                    vecReturn = new Vector3(10.0f, 30.0f, 0.0f);
                    break;
                case "fplMain_Rotation":
                    vecReturn = new Vector3(0.0f, 0.0f, 0.0f);
                    break;
                case "fplCannon":
                    vecReturn = new Vector3(0.0f, 0.0f, -40.0f);
                    break;
                case "fplUpperCannon":
                    vecReturn = new Vector3(0.0f, 65.0f, -14.0f);
                    break;
                case "fplShoot":
                    vecReturn = new Vector3(0.0f, 175.0f, 0.0f);
                    break;
                case "fplForend":
                    vecReturn = new Vector3(0.0f, -138.0f, 14.0f);
                    break;
                case "fplButt":
                    vecReturn = new Vector3(0.0f, -13.0f, -40.0f);
                    break;
                case "fplButt02":
                    vecReturn = new Vector3(0.0f, 100.0f, -9.0f);
                    break;
                case "fplHandle":
                    vecReturn = new Vector3(0.0f, -2.0f, -30.0f);
                    break;
                case "fplRelease":
                    vecReturn = new Vector3(0.0f, 5.0f, -30.0f);
                    break;

                default:
                    ;
                    break;
            }

            return vecReturn;
        }

        /// <summary>
        /// Only three bones are listed, with the shoot base 40 back on Z.
        /// </summary>
        private Vector3 FixShoot01Offset(ref string strThisName)
        {
            Vector3 vecReturn = new Vector3(0.0f, 0.0f, 0.0f);

            switch (strThisName)
            {
                case "fplMain_Pin":
                    vecReturn = new Vector3(0.0f, 0.0f, 0.0f);
                    break;
                case "fplMain_Rotation":
                    vecReturn = new Vector3(0.0f, 0.0f, 0.0f);
                    break;
                case "fplShootBase":
                    vecReturn = new Vector3(0.0f, 0.0f, -40.0f);
                    break;
                default:
                    ;
                    break;
            }

            return vecReturn;
        }

        /// <summary>
        /// Key model: the flag base sits 134 above its parent.
        /// </summary>
        private Vector3 FixGateKey(ref string strThisName)
        {
            Vector3 vecReturn = new Vector3(0.0f, 0.0f, 0.0f);

            switch (strThisName)
            {
                case "fplMain_Pin":
                    vecReturn = new Vector3(0.0f, 0.0f, 0.0f);
                    break;
                case "fplMain_Rotation":
                    vecReturn = new Vector3(0.0f, 0.0f, 0.0f);
                    break;
                case "fplFlagBase":
                    vecReturn = new Vector3(0.0f, 134.0f, 3.0f);
                    break;

                default:
                    ;
                    break;
            }

            return vecReturn;
        }

        /// <summary>
        /// Each string hangs from its side in three steps, 300, 330 and 330 up, with the five
        /// strings per side fanned on Z from +8 to -8.
        /// </summary>
        private Vector3 FixParachute(ref string strThisName)
        {
            Vector3 vecReturn = new Vector3(0.0f, 0.0f, 0.0f);

            switch (strThisName)
            {
                case "fplMain_Pin":
                    vecReturn = new Vector3(0.0f, 0.0f, 20.0f);
                    break;
                case "fplMain_Rotation":
                    vecReturn = new Vector3(0.0f, 0.0f, 0.0f);
                    break;
                case "fplTop":
                    vecReturn = new Vector3(0.0f, 99.0f, 15.0f);
                    break;
                case "fplHoldBase":
                    vecReturn = new Vector3(0.0f, -29.0f, 0.0f);
                    break;
                
				case "fplLeftMainHang01":
                    vecReturn = new Vector3(0.0f, 0.0f, 0.0f);
                    break;
                case "fplRightMainHang01":
                    vecReturn = new Vector3(0.0f, 0.0f, 0.0f);
                    break;              

                case "fplLeftStringA01":
                    vecReturn = new Vector3(0.0f, 300.0f, 8.0f);
                    break;
                case "fplLeftStringA02":
                    vecReturn = new Vector3(0.0f, 330.0f, 0.0f);
                    break;
                case "fplLeftStringA03":
                    vecReturn = new Vector3(0.0f, 330.0f, 0.0f);
                    break;
                case "fplLeftStringB01":
                    vecReturn = new Vector3(0.0f, 300.0f, 4.0f);
                    break;
                case "fplLeftStringB02":
                    vecReturn = new Vector3(0.0f, 330.0f, 0.0f);
                    break;
                case "fplLeftStringB03":
                    vecReturn = new Vector3(0.0f, 330.0f, 0.0f);
                    break;
                case "fplLeftStringC01":
                    vecReturn = new Vector3(0.0f, 300.0f, 0.0f);
                    break;
                case "fplLeftStringC02":
                    vecReturn = new Vector3(0.0f, 330.0f, 0.0f);
                    break;
                case "fplLeftStringC03":
                    vecReturn = new Vector3(0.0f, 330.0f, 0.0f);
                    break;
                case "fplLeftStringD01":
                    vecReturn = new Vector3(0.0f, 300.0f, -4.0f);
                    break;
                case "fplLeftStringD02":
                    vecReturn = new Vector3(0.0f, 330.0f, 0.0f);
                    break;
                case "fplLeftStringD03":
                    vecReturn = new Vector3(0.0f, 330.0f, 0.0f);
                    break;
                case "fplLeftStringE01":
                    vecReturn = new Vector3(0.0f, 300.0f, -8.0f);
                    break;
                case "fplLeftStringE02":
                    vecReturn = new Vector3(0.0f, 330.0f, 0.0f);
                    break;
                case "fplLeftStringE03":
                    vecReturn = new Vector3(0.0f, 330.0f, 0.0f);
                    break;

                case "fplRightStringA01":
                    vecReturn = new Vector3(0.0f, 300.0f, 8.0f);
                    break;
                case "fplRightStringA02":
                    vecReturn = new Vector3(0.0f, 330.0f, 0.0f);
                    break;
                case "fplRightStringA03":
                    vecReturn = new Vector3(0.0f, 330.0f, 0.0f);
                    break;
                case "fplRightStringB01":
                    vecReturn = new Vector3(0.0f, 300.0f, 4.0f);
                    break;
                case "fplRightStringB02":
                    vecReturn = new Vector3(0.0f, 330.0f, 0.0f);
                    break;
                case "fplRightStringB03":
                    vecReturn = new Vector3(0.0f, 330.0f, 0.0f);
                    break;
                case "fplRightStringC01":
                    vecReturn = new Vector3(0.0f, 300.0f, 0.0f);
                    break;
                case "fplRightStringC02":
                    vecReturn = new Vector3(0.0f, 330.0f, 0.0f);
                    break;
                case "fplRightStringC03":
                    vecReturn = new Vector3(0.0f, 330.0f, 0.0f);
                    break;
                case "fplRightStringD01":
                    vecReturn = new Vector3(0.0f, 300.0f, -4.0f);
                    break;
                case "fplRightStringD02":
                    vecReturn = new Vector3(0.0f, 330.0f, 0.0f);
                    break;
                case "fplRightStringD03":
                    vecReturn = new Vector3(0.0f, 330.0f, 0.0f);
                    break;
                case "fplRightStringE01":
                    vecReturn = new Vector3(0.0f, 300.0f, -8.0f);
                    break;
                case "fplRightStringE02":
                    vecReturn = new Vector3(0.0f, 330.0f, 0.0f);
                    break;
                case "fplRightStringE03":
                    vecReturn = new Vector3(0.0f, 330.0f, 0.0f);
                    break;

                default:
                    ;
                    break;
            }

            return vecReturn;
        }

        /// <summary>
        /// Each whip segment's a bone is placed 200 along Y (100 for the first), while its b and c
        /// bones have zero offset.
        /// </summary>
        private Vector3 FixWhipOffset(ref string strThisName)
        {
            Vector3 vecReturn = new Vector3(0.0f, 0.0f, 0.0f);

            switch (strThisName)
            {
                case "fplMain_Pin":
                    vecReturn = new Vector3(0.0f, 0.0f, 0.0f);
                    break;
                case "fplWeaponRot":
                    vecReturn = new Vector3(0.0f, 0.0f, 0.0f);
                    break;

                case "fplWhipBase":
                    vecReturn = new Vector3(8.0f, -8.0f, 0.0f);
                    break;
                case "fplWhipBase2":
                    vecReturn = new Vector3(0.0f, 0.0f, 0.0f);
                    break;
							
				case "fplWhip01a":
					vecReturn = new Vector3(0.0f, 100.0f, 0.0f);
                    break;
				case "fplWhip01b":
					vecReturn = new Vector3(0.0f, 0.0f, 0.0f);
                    break;
				case "fplWhip01c":
					vecReturn = new Vector3(0.0f, 0.0f, 0.0f);
                    break;
						
				case "fplWhip02a":
					vecReturn = new Vector3(0.0f, 200.0f, 0.0f);
                    break;
				case "fplWhip02b":
					vecReturn = new Vector3(0.0f, 0.0f, 0.0f);
                    break;
				case "fplWhip02c":
					vecReturn = new Vector3(0.0f, 0.0f, 0.0f);
                    break;
						
				case "fplWhip03a":
					vecReturn = new Vector3(0.0f, 200.0f, 0.0f);
                    break;
				case "fplWhip03b":
					vecReturn = new Vector3(0.0f, 0.0f, 0.0f);
                    break;
				case "fplWhip03c":
					vecReturn = new Vector3(0.0f, 0.0f, 0.0f);
                    break;
						
				case "fplWhip04a":
					vecReturn = new Vector3(0.0f, 200.0f, 0.0f);
                    break;
				case "fplWhip04b":
					vecReturn = new Vector3(0.0f, 0.0f, 0.0f);
                    break;
				case "fplWhip04c":
					vecReturn = new Vector3(0.0f, 0.0f, 0.0f);
                    break;
						
				case "fplWhip05a":
					vecReturn = new Vector3(0.0f, 200.0f, 0.0f);
                    break;
				case "fplWhip05b":
					vecReturn = new Vector3(0.0f, 0.0f, 0.0f);
                    break;

				case "fplWhip06a":
					vecReturn = new Vector3(0.0f, 200.0f, 0.0f);
                    break;
				case "fplWhip06b":
					vecReturn = new Vector3(0.0f, 0.0f, 0.0f);
                    break;

				case "fplWhip07a":
					vecReturn = new Vector3(0.0f, 200.0f, 0.0f);
                    break;
				case "fplWhip07b":
					vecReturn = new Vector3(0.0f, 0.0f, 0.0f);
                    break;
						
				case "fplWhip08a":
					vecReturn = new Vector3(0.0f, 200.0f, 0.0f);
                    break;
				case "fplWhip08b":
					vecReturn = new Vector3(0.0f, 0.0f, 0.0f);
                    break;

                default:
                    ;
                    break;
            }

            return vecReturn;
        }
  
 		/// <summary>
 		/// Chair: fixed offsets for the back and four legs, the legs set 140 out on X or Z.
 		/// </summary>
 		private Vector3 FixChairOffset(ref string strThisName)
		{
            Vector3 vecReturn = new Vector3(0.0f, 0.0f, 0.0f);

            switch (strThisName)
            {
                case "fplMain_Pin":
                    vecReturn = new Vector3(0.0f, 0.0f, 0.0f);
                    break;
                case "fplMain_Rotation":
                    vecReturn = new Vector3(0.0f, 0.0f, 0.0f);
                    break;

                case "fplLeg00":
                    vecReturn = new Vector3(0.0f, 314.0f, 140.0f);
                    break;
                case "fplBack":
                    vecReturn = new Vector3(0.0f, 194.0f, 0.0f);
                    break;
                case "fplLeg10":
                    vecReturn = new Vector3(140.0f, 314.0f, 0.0f);
                    break;
                    
                case "fplLeg01":
                    vecReturn = new Vector3(-140.0f, 14.0f, 0.0f);
                    break;
                case "fplLeg11":
                    vecReturn = new Vector3(0.0f, 14.0f, -140.0f);
                    break;
                
                default:
                    ;
                    break;
            }

            return vecReturn;
        }

  		/// <summary>
  		/// Table: four legs 280 out on X or Z and 14 up, with the ball and its base 44 up.
  		/// </summary>
  		private Vector3 FixTableOffset(ref string strThisName)
		{
            Vector3 vecReturn = new Vector3(0.0f, 0.0f, 0.0f);

            switch (strThisName)
            {
                case "fplMain_Pin":
                    vecReturn = new Vector3(0.0f, 0.0f, 0.0f);
                    break;
                case "fplMain_Rotation":
                    vecReturn = new Vector3(0.0f, 0.0f, 0.0f);
                    break;

                case "fplCrystalBall":
                    vecReturn = new Vector3(0.0f, 44.0f, 0.0f);
                    break;
                case "fplBallBase":
                    vecReturn = new Vector3(0.0f, 44.0f, 0.0f);
                    break;

                case "fplLeg10":
                    vecReturn = new Vector3(280.0f, 14.0f, 0.0f);
                    break;
                case "fplLeg01":
                    vecReturn = new Vector3(-280.0f, 14.0f, 0.0f);
                    break;
                case "fplLeg00":
                    vecReturn = new Vector3(0.0f, 14.0f, 280.0f);
                    break;
                case "fplLeg11":
                    vecReturn = new Vector3(0.0f, 14.0f, -280.0f);
                    break;

                default:
                    ;
                    break;
            }

            return vecReturn;
        }

 		/// <summary>
 		/// Chest: the lid is placed through two placement bones around a zero-offset lid bone.
 		/// </summary>
 		private Vector3 FixChestOffset(ref string strThisName)
		{
            Vector3 vecReturn = new Vector3(0.0f, 0.0f, 0.0f);

            switch (strThisName)
            {
                case "fplMain_Pin":
                    vecReturn = new Vector3(0.0f, 0.0f, 0.0f);
                    break;
                case "fplMain_Rotation":
                    vecReturn = new Vector3(0.0f, 0.0f, 0.0f);
                    break;

                case "fplPlaceLid01":
                    vecReturn = new Vector3(-15.0f, 14.0f, -15.0f);
                    break;
                case "fplLid":
                    vecReturn = new Vector3(0.0f, 0.0f, 0.0f);
                    break;
                case "fplPlaceLid02":
                    vecReturn = new Vector3(21.0f, 0.0f, 0.0f);
                    break;
                default:
                    ;
                    break;
            }

            return vecReturn;
        }

        /// <summary>
        /// Finds which hair root bone the model has, in the order of the root name constants, and
        /// maps cstRootName00 to it (and, for the later roots, cstRootName01 as well). It then
        /// looks for the bone whose child is the hook. If one is found, it builds the hair chain:
        /// the hook first, then links named by the style's prefix plus a two-digit number, counting
        /// up until a name is missing, before letting the hair finish its own set-up.
        /// </summary>
        private void FixPonyTailBoneDictionary(ref clsDirectionMgr dirMgrHelper)
        {
            string strRuleBoneName = "fplPonyTail01Lnk";
            int lngLinkNumber = 0;
            string strTempBoneName = "";
            int i = 0;
            string strHook = "";
            clsAgainstTheDeadGame.cstHairType lngHairHolder = clsAgainstTheDeadGame.cstHairType.cstNothingSpecial;

            // A model that has the cstRootName00 bone itself uses it directly, with the pony tail
            // prefix and links starting at 00.
            if (dicBoneNames.ContainsKey(cstRootName00))
            {
                strHook = cstRootName00;
                lngHairHolder = clsAgainstTheDeadGame.cstHairType.cstPonyTail01;
            }
			else if (dicBoneNames.ContainsKey(cstRootName01))
			{
                try
                {
                    strHook = cstRootName01;
				    // With the alias, the hair root can be fetched as cstRootName00 below, and the
				    // links use this style's prefix starting at 01.
				    dicBoneNames.Add(cstRootName00, dicBoneNames[cstRootName01]);
				    //with this bone hook-up, we could work just fine the link name for ponytail-1      
				    strRuleBoneName = "fplLH03Link";
				    lngLinkNumber = 1;
                    lngHairHolder = clsAgainstTheDeadGame.cstHairType.cstLongHair03;
                }
                catch
                {
                }
			}
            else if (dicBoneNames.ContainsKey(cstRootName02))
			{
                try
                {
                    strHook = cstRootName02;
                    dicBoneNames.Add(cstRootName00, dicBoneNames[cstRootName02]);	
				    dicBoneNames.Add(cstRootName01, dicBoneNames[cstRootName02]);		
				    strRuleBoneName = "fplBraid01Lnk";
				    lngLinkNumber = 1;
                    lngHairHolder = clsAgainstTheDeadGame.cstHairType.cstBraid01;
			    }
                catch
                {
                }
            }
			else if (dicBoneNames.ContainsKey(cstRootName03))
			{
                try
                {
                    strHook = cstRootName03;
                    dicBoneNames.Add(cstRootName00, dicBoneNames[cstRootName03]);
				    dicBoneNames.Add(cstRootName01, dicBoneNames[cstRootName03]);
				    strRuleBoneName = "fplLH04Link";
				    lngLinkNumber = 1;
                    lngHairHolder = clsAgainstTheDeadGame.cstHairType.cstLongHair04;
                }
                catch
                {
                }
			}
			else if (dicBoneNames.ContainsKey(cstRootName04))
			{
                try
                {
                    strHook = cstRootName04;
				    dicBoneNames.Add(cstRootName00, dicBoneNames[cstRootName04]);
				    //with this bone hook-up, we could work just fine the link name for ponytail-1		
				    dicBoneNames.Add(cstRootName01, dicBoneNames[cstRootName04]);               	
				    strRuleBoneName = "fplPT02Link";
				    lngLinkNumber = 1;
                    lngHairHolder = clsAgainstTheDeadGame.cstHairType.cstPonyTail02;
                }
                catch
                {
                }
			}

            // For example, a model with only the braid root gets cstRootName00 and cstRootName01
            // mapped to the braid root's index, and links fplBraid01Lnk01, 02 and onward.
            if (dicBoneNames.ContainsKey(cstRootName00))
            {
                // Find the parent bone of the hair hook
                pptHair.lngParentIndex = 0;
                // The parent search starts at bone 1 and stops at the first bone that lists the
                // hook among its children; a result of 0 means no parent was found, and no hair is
                // built.
                for (i = 1; i < this.mdlPuppetModel.Bones.Count; i++)
                {
                    foreach (ModelBone bnChildBone in this.mdlPuppetModel.Bones[i].Children)
                    {
                        if (bnChildBone.Name == strHook)
                        {
                            pptHair.lngParentIndex = i;
                            break; // bone loop
                        }
                    }
                    if (0 < pptHair.lngParentIndex)
                    {
                        break; // model bones loop
                    }
                }

                // Assemble hair system
                if (0 < pptHair.lngParentIndex)
                {
                    // The root index is the hook's own index, reached through the alias;
                    // UpdateFrame stops descending there and leaves the chain to the hair object.
                    pptHair.lngHairType = lngHairHolder;
                    pptHair.lngRootIndex = dicBoneNames[cstRootName00];

                    pptHair.lstLinks.Add(new clsHairLink(strHook, this.FixOffset(ref strHook), pptHair.lngRootIndex)); 
                    // ToString("00") gives two-digit numbers, so link 1 is named prefix01 and link
                    // 12 prefix12; the chain stops at the first missing number.
                    strTempBoneName = strRuleBoneName + (lngLinkNumber).ToString("00");
                    while (dicBoneNames.ContainsKey(strTempBoneName))
                    {
                        pptHair.lstLinks.Add(new clsHairLink(
                            strTempBoneName, this.FixOffset(ref strTempBoneName), dicBoneNames[strTempBoneName])); 
                        lngLinkNumber++;
                        strTempBoneName = strRuleBoneName + (lngLinkNumber).ToString("00");
                    }

                    // PostLoad runs once all links exist.
                    pptHair.PostLoad(ref dirMgrHelper);
                }
            }
        }
    }
}
