/*
 * Holds the game's tuning constants and shared state, and starts the XNA game loop. The constants
 * fix sizes, thresholds, timers, camera offsets and animation names. Several are derived from
 * others at compile time, so changing a base value such as cstCellSizeInPx, cstCellScale or
 * cstLabDefaultStoriesCnt moves every constant built from it. The fields carry world, menu, input,
 * caption, content and storage state, and many start null, zero or empty. The constructor creates
 * the graphics device manager, points content loading at the Content folder, requests a 1280x720
 * back buffer and registers the gamer services component; Initialize then builds the projection
 * and view matrices before handing control to the base class.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
#endregion

namespace AgainstTheDead
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class clsAgainstTheDeadGame : Microsoft.Xna.Framework.Game
    {


    #region Constants

        public const float cstScreenRate = 1.8F;

        public const string cstIniFileName = "B4DCData.sav";
        public const string cstGameTitle = "Battle For Demon City";
        public const int cstMaxNumberOfBones = 58;

        public const float cstPlayerScale = 0.5F;
        public const float cstZombie02Scale = 0.52F;
        public const float cstZombie01Scale = 0.55F;
        public const float cstZombie01Scale2 = 0.575F;
        public const float cstThaliaScale = 0.475F;

        public const float cstHandgunScale = 0.5F;
        public const float cstShotgunScale = 0.55F;

        public const float cstShootHandgunScale = 1F;

        /// <summary>
        /// Base cell size. cstCellSizeInPx feeds cstCellSizeHalfInPx, cstCellDisp, cstHalfCellGate
        /// and, through cstCellDisp, cstCellDispHalf and cstSpawnDistanceFar01, so changing it
        /// moves all of them.
        /// </summary>
        public const int cstCellSizeInPx = 200;
        /// <summary>
        /// Computed as 200 / 2F = 100, truncated to int and then stored as a float. An odd cell
        /// size would lose its half pixel: 201 would give 100, not 100.5.
        /// </summary>
        public const float cstCellSizeHalfInPx = (int)(cstCellSizeInPx / 2F);
        /// <summary>
        /// C# constants may refer to ones declared later, so cstCellScale below is usable here:
        /// (int)(200 * 6.5) = 1300. The cast drops any fraction a non-integer product would have.
        /// </summary>
        public const int cstCellDisp = (int)(cstCellSizeInPx * cstCellScale);
        /// <summary>
        /// (int)(1300 / 2F) = 650; it follows cstCellDisp.
        /// </summary>
        public const int cstCellDispHalf = (int)(cstCellDisp / 2F);
        public const float cstCellScale = 6.5F;
        /// <summary>
        /// 1 / 6.5 ≈ 0.1538, so multiplying by this undoes a multiplication by cstCellScale without
        /// a division.
        /// </summary>
        public const float cstCellScaleInverted = 1F / cstCellScale;
        public const int cstNearCellDrawThreshldZ = 8450;

        /// <summary>
        /// The product is truncated to a whole number by the int cast and then widened back to
        /// float, so this constant never carries a fraction.
        /// </summary>
        public const float cstHalfCellGate = (int)(cstCellSizeInPx * 0.45F);

        public const float cstCellGravity = 40F;

        public const float cstCellDispMapPct = 0.010769F;


        /// <summary>
        /// Kept as a square: 5850 * 5850 = 34,222,500, which is exactly representable as a float.
        /// </summary>
        public const float cstControlRadarDistSq = 5850F * 5850F;


        public const int cstEchoSight = 18;
        public const int cstEchoSightSquareShort = 3;
        public const int cstEchoSightSquareMiddle = 5;

        /// <summary>
        /// With cstLabDefaultStoriesCnt at 2 this is (int)(2 * 90F) = 180, the low end paired with
        /// cstEchoRotAbsHi at 540.
        /// </summary>
        public const int cstEchoRotAbsLow = (int)(cstLabDefaultStoriesCnt * 90F);
        /// <summary>
        /// 4 * 90 + 2 * 90 = 540. It depends on cstMaxBuildingStories and cstLabDefaultStoriesCnt,
        /// so changing either one moves this range.
        /// </summary>
        public const int cstEchoRotAbsHi = (int)((cstMaxBuildingStories * 90F)+(cstLabDefaultStoriesCnt * 90F));

        public const int cstMaxCellsToUpdateStd = 80;

        /// <summary>
        /// Together with cstAdjIsZeroN this forms a symmetric band from -0.0005 to 0.0005 around
        /// zero.
        /// </summary>
        public const float cstAdjIsZeroP = 0.0005F;
        public const float cstAdjIsZeroN = -0.0005F;

        public const int cstPuppetAnkleGap = 350;

        public const int cstDefaultLengthAdjust01 = 400;

        /// <summary>
        /// 400 * 400 = 160,000, evaluated in int arithmetic. Constant expressions are checked at
        /// compile time, so squaring a value above 46,340 here would overflow int and fail to
        /// compile.
        /// </summary>
        public const int cstPickLengthLengthSq = 400*400;

        public const int cstViewerBGItemTransFctr = 4;

        public const int cstCameraTurnThres00 = 10;
        public const int cstCameraTurnThres01 = 20;
        public const int cstCameraTurnThres02 = 40;

        public const int cstMaxRotDiffDelta = 10;


        public const int cstLockTrap = 4;
        public const int cstLockPLL = 20;

        public const int cstFireWait = 12;
        public const int cstShootWait = 8;
        public const string cstShootBone = "fplShoot";

        public const int cstMaxBuildingStories = 4;
        public const float cstCellBuildingWallRatio = 0.7F;

        public const int cstDefaultTargetWidth = 130;

        public const int cstPlayerNeck01 = 109;

        public const int cstNPCShowHealthCounter = 150;
        public const int cstPlayerHealthMaxDefault = 20;

        public const int cstTeleportCounter = 31;

        public const int cstDefaultStressThreshold = 5;
        /// <summary>
        /// 5 * 3 = 15, and it follows any change to cstDefaultStressThreshold.
        /// </summary>
        public const int cstDefaultStressThresholdx3 = cstDefaultStressThreshold * 3;


        public const int cstViewerRearCrashChkGap = 280;


        public const int cstLabGarbageWallCount = 32;


        public const int cstGraphicIntroGap = 0;



    #region menu Constants

        public const int cstBubblePopAnimation = 10;

        public const int cstChoiceGap = 32;

        public const int cstShowControlsBtnSize = 32;
        /// <summary>
        /// Written as a literal rather than derived, so it equals 2 * cstShowControlsBtnSize only
        /// while that constant stays 32.
        /// </summary>
        public const int cstShowControlsBtnSizeTms2 = 64;
        public const int cstShowControlsLeftWing = 400;

        public const int cstShowControlsTriggerW = 42;
        public const int cstShowControlsTriggerH = 57;

        public const int cstShowControlsBumperW = 58;
        public const int cstShowControlsBumperH = 31;

        public const int cstShowControlsBackW = 40;
        public const int cstShowControlsBackH = 21;

        public const int cstMenuCurtainFactor = 6;

        public const int cstTextCurtainFactor = 15;

        public const int cstMenuTitleGap = 40;

        public const int cstMenuLeftTabTitle = 20;
        public const int cstMenuLeftTabChoice = 40;

        public const float cstVolumeIncrement = 0.1F;


        public const int cstCenterXAdjust = 10;
        public const int cstCenterYAdjust = 10;


        /// <summary>
        /// (int)(32 / 1.5F) = (int)21.33 = 21; the cast drops the fraction.
        /// </summary>
        public const int cstPCCursorWidthDiv2 = (int)(32 / 1.5F);


        /// <summary>
        /// The default of 16 lies between the min value of 4 and the max value of 25, and
        /// lngTurnDegrees starts from it.
        /// </summary>
        public const int cstTurnDegreesDflt = 16;
        public const int cstTurnDegreesMaxDiv2 = 25;
        public const int cstTurnDegreesMinDiv2 = 4;


        public const int cstRightLineControls = 220;
        public const int cstMenuPosPercent = 63;


        /// <summary>
        /// lngShowHoldReleaseBtn starts at the negative of this value, -20.
        /// </summary>
        public const int cstHoldReleaseBtnTimer = 20;


        /// <summary>
        /// lngShowInputBtn starts at the negative of this value, -30.
        /// </summary>
        public const int cstShowInputBtnTimer = 30;


        /// <summary>
        /// lngUpdateControlGrphs starts at this full value, 5.
        /// </summary>
        public const int cstUpdateControlGrphsRate = 5;


        public const int cstControlTextSpace = 24;
        public const int cstBubbleTxtRowHeight = 26;

        public const int cstBubbleTxtMargin = 12;


        public const int cstSalesGirlOffsetX = 120;
        public const int cstSalesGirlOffsetZ = 250;

        public const int cstControlHealthPosX  = -6;
        public const int cstControlHealthPosY  = -174;
        public const int cstControlRadarPosY  = -118;


        public const int cstPickDisplayShellTopY = 40;
        public const int cstPickDisplayShellBottomY = -38;
        public const int cstPickDisplayShellMiddleY = 1;
        public const int cstPickDisplayShellZ = -200;


        public const int cstBossGateDefaultZDiv2 = 2;
        public const int cstBossGateLevel4ZDiv2 = 5;
        public const int cstBossCellDefaultZ = 7;

        /// <summary>
        /// Six levels. lngGameLevel and lngMaxLevel both start at 0.
        /// </summary>
        public const int cstNumberOfLevels = 6;


    #endregion



        public const int cstAfterHoldBreathe = 120;


        /// <summary>
        /// 0.2 is a fifth of full deflection on XNA's thumbstick axis scale, which runs from -1 to
        /// 1.
        /// </summary>
        public const float cstRgtThumbStickZero = 0.2F;

        public const float cstLftThumbStickZero = 0.2F;


        /// <summary>
        /// XNA reports trigger pressure from 0 to 1, so 0.2 is a fifth of a full pull.
        /// </summary>
        public const float cstTriggerPulled = 0.2F;


        /// <summary>
        /// The threshold of 30 sits above the retry level of 20 declared next.
        /// </summary>
        public const int cstThumbStickTiltCountThreshold = 30;
        public const int cstThumbStickTiltCountRetryLevel = 20;


        public const int cstDisplayCtrlButtonsX = 128;
        public const int cstDisplayCtrlButtonsY = 200;

        public const int cstDisplayCtrlTextGapX = 6;
        public const int cstDisplayCtrlTextGapY = 6;

        public const int cstCurtainCounter = 75;

        public const int cstCurtainPlayerDraw = 20;


        public const int cstCreditTextCounter = 2;

        public const int cstCreditTextColHeight = 120;
        public const int cstCreditNewTextLimit = 3;
        public const int cstCreditTextHeight = 32;

        public const int cstCreditLowestCurtain = 25;

        
        public const int cstNPCharTurnSpeed = 12;
        public const int cstCheckHitRotGap0 = 360;
        public const int cstCheckHitRotGap1 = 240;
        public const int cstCheckHitRotGap2 = 180;
        public const int cstCheckHitRotGap3 = 120;

        /// <summary>
        /// Each square is an int product converted to float. Each base length doubles the one
        /// before, so each square is four times the previous: 422,500, then 1,690,000, then
        /// 6,760,000.
        /// </summary>
        public const float cstCheckHitLengthSq0 = 650*650;
        public const float cstCheckHitLengthSq1 = 1300 * 1300;
        public const float cstCheckHitLengthSq2 = 2600 * 2600;

        public const int cstSpawnDistanceNear01 = 1900;
        /// <summary>
        /// cstCellDisp * 5 = 1300 * 5 = 6500, so this distance scales with cstCellSizeInPx and
        /// cstCellScale.
        /// </summary>
        public const int cstSpawnDistanceFar01 = cstCellDisp * 5;
        public const int cstWallBumpThreshold = 120;
        /// <summary>
        /// 120 * 120 = 14,400. The base 120 matches cstWallBumpThreshold but is written separately,
        /// so changing one leaves the other as it is.
        /// </summary>
        public const int cstPlayerDefaultBumpGapSq = 120 * 120;


        /// <summary>
        /// Feeds both cstEchoRotAbsLow and cstEchoRotAbsHi, so changing it shifts both.
        /// </summary>
        public const int cstLabDefaultStoriesCnt = 2;


        /// <summary>
        /// 13500 * 13500 = 182,250,000, which is exactly representable as a float.
        /// </summary>
        public const float cstRadarSq = 13500F * 13500F;


        //Monster Attributes

        //Zombie 01
        public const float cstZombie01MoveSideSpeed = 16F;

        /// <summary>
        /// The angle values shrink (240, 134, 74, 50) while the matching squared distances below
        /// grow, index by index.
        /// </summary>
        public const int cstFlockSideRangeAngle0 = 240;
        public const int cstFlockSideRangeAngle1 = 134;
        public const int cstFlockSideRangeAngle2 = 74;
        public const int cstFlockSideRangeAngle3 = 50;

        public const int cstFlockSideRangeDistSq0 = 579400;
        public const int cstFlockSideRangeDistSq1 = 2272500;
        public const int cstFlockSideRangeDistSq2 = 9028900;
        public const int cstFlockSideRangeDistSq3 = 20278900;


        public const int cstDeathLinger = 60;

        public const int cstSpawnRotDelta = 72;




        public const int cstPuppetHeightTabitha = 865;
        public const int cstPuppetHeightGeorge = 840;


    #region Weapons

        public const string cstBeretta = "Beretta";
        public const string cstSigSauer = "SigSauer";
        public const string cstRemingtonShotgun = "RemingtonShotgun";
        public const string cstMossbergShotgun = "MossbergShotgun";

        public const int cstCase09mmBullets = 25;
        public const int cstCase12gaShells = 10;

        public const int cstHealthPack01Health = 5;


    #endregion


    #region animation


        public const string cstAnimationSetup = "Setup";

        public const string cstAnimationStand = "Stand";
        public const string cstAnimationStandTrn = "StandTrn";
        public const string cstAnimationStandTrnRgt = "StandTrnRgt";
        public const string cstAnimationStandTrnLft = "StandTrnLft";
        public const string cstAnimationStandFire = "StandFire";
        public const string cstAnimationStandReload = "StandReload";

        public const string cstAnimationWalk = "Walk";
        public const string cstAnimationWalkFrnt = "WalkFrnt";
        public const string cstAnimationWalkBack = "WalkBack";
        public const string cstAnimationWalkSide = "WalkSide";
        public const string cstAnimationWalkSideRgt = "WalkSideRgt";
        public const string cstAnimationWalkSideLft = "WalkSideLft";
        public const string cstAnimationWalkAim = "WalkAim";
        public const string cstAnimationWalkFrnt2Stand = "WalkFrnt2Stand";
        public const string cstAnimationWalkBack2Stand = "WalkBack2Stand";
        public const string cstAnimationTurn180 = "Turn180";
        public const string cstAnimationTurn = "Turn";

        public const string cstAnimationHurt = "Hurt";

        public const string cstAnimationHold = "Hold";
        public const string cstAnimationStrk = "Strk";
        public const string cstAnimationDead = "Dead";

        public const string cstAnimationPick = "Pick";
        public const string cstAnimationOpen = "Open";
        public const string cstAnimationNeed = "Need";

        public const string cstAnimationUnEarth = "UnEarth";

        public const string cstAnimationShortGrab = "Grab01";
        public const string cstAnimationLongGrab = "Grab02";

        public const string cstAnimationHoldStrangleFire = "HoldStrangleFire";

        public const string cstAnimationUnFold = "UnFld";

        //Generic Names
        public const string cstAnimZombie = "Zombie";
        public const string cstAnimMild = "Mild";


    #endregion


        public const int cstHairFrictionPct = 12;
        public const int cstHairFrictionSteadyPct = 16;

        public const int cstHairMaxAccPct = 180;


        public const int cstAnimationPlayerTurnFrames0 = 30;
        public const int cstAnimationPlayerTurnFrames1 = 22;
        public const int cstAnimationPlayerTurnFrames2 = 16;
        public const int cstAnimationWalkFrntFrames = 5;
        public const int cstAnimationWalkBackFrames = 7;
        public const int cstAnimationWalkSideFrames = 14;
        public const int cstAnimationTurn180Frames = 12;
        public const int cstAnimationReloadFramesHandgun = 15;
        public const int cstAnimationReloadFramesShotgun = 10;

        public const int cstAnimationHurtMleFrames = 7;
        public const int cstAnimationDeadMleFrames = 18;
        public const int cstAnimationZmb01MleFrames = 8;
        public const int cstAnimationZmb02MleFrames01 = 4;
        public const int cstAnimationZmb02MleFrames02 = 10;

        public const int cstAnimationZmbStartWalkFrames = 8;

        public const int cstAnimationUnEarthFrames = 22;



        public const int cstAnimationDrawFrames = 8;



        public const int cstPlayerMoveSideSpeed00 = 38;
        public const int cstPlayerMoveSideSpeed01 = 25;



        public const int cstAnimationVictorTurnSpeed = 12;



        public const int cstCameraAimZoom = -900;
        public const int cstCameraAimZoomSpeed = 10;

        public const int cstCameraAimHeight = 260;
        public const int cstCameraAimHeightSpeed = 3;

        public const int cstCameraAimRight = 50;
        public const int cstCameraAimRightSpeed = 2;


        public const int cstCameraHoldZoom = -650;

        public const int cstCameraHoldHeight = 160;


        public const int cstCameraVictoryZoom = -700;
        public const int cstCameraVictoryHeight = 100;
        public const int cstCameraVictoryRight = -200;


        public const int cstCameraArmoryZoom = -700;
        public const int cstCameraArmoryHeight = 100;

        public const int cstCameraGameIntroZoom = -1100;
        public const int cstCameraGameIntroHeight = -10;
        public const int cstCameraGameIntroRight = 0;


        public const int cstCameraGameIntroZoom02 = -450;
        public const int cstCameraGameIntroHeight02 = 125;
        public const int cstCameraGameIntroRight02 = -100;


        public const int cstCameraDeathZoom = -650;
        public const int cstCameraDeathZoomSpeed = 2;

        public const int cstCameraDeathHeight = -100;
        public const int cstCameraDeathHeightSpeed = 2;


        public const int cstTargetGapDown = -10;


        /// <summary>
        /// Four special-cell codes, 0 to 3; mclEndCell is built with code 1.
        /// </summary>
        public const int cst3DMapSpcCellStart = 0;
        public const int cst3DMapSpcCellEnd = 1;
        public const int cst3DMapSpcCellGateKey = 2;
        public const int cst3DMapSpcCellBossCell = 3;


        /// <summary>
        /// 720 slices cover a quarter turn, an eighth of a degree each. clsDirectionMgr builds the
        /// other three quarters from them, 2880 for a full turn.
        /// </summary>
        public const int cstDirMgrNumberOfSlices = 720;


        public const int cstLabIterationsXLvl1 = 2;


        public const string cstThalia = "Thalia";

        #endregion


    #region Members

        #region Drawing

        //COM
        Rectangle boxHealthMeter;
        Rectangle boxHealthMeterBG;

        Rectangle boxHealthMeterSmall;
        Rectangle boxHealthMeterSmallBG;

        GraphicsDeviceManager grpGraphics;
        SpriteBatch sprSpriteMgr;
        BlendState gstBlendState;
        DepthStencilState gstDepthStencilState;
        RasterizerState gstRasterizerState;
        SamplerState gstSamplerState;

    #endregion



    #region World Management

        /// <summary>
        /// The game starts in the cstGraphicIntro phase.
        /// </summary>
        private cstGamePhase lngGamePhase = cstGamePhase.cstGraphicIntro;

        private cstGamePhase lngCloseCurtainsNextPhase = cstGamePhase.cstOnMarks;
        private cstOnMarksPhase lngOnMarksPhase = cstOnMarksPhase.cstNormal;

        //Building Generator
        clsGenerateMap mapGenerator = new clsGenerateMap();

        //World Map
        cls3DMap mapWorldMap = null;

        /// <summary>
        /// Created once at (0, 0, 0) with the end-cell code, cst3DMapSpcCellEnd.
        /// </summary>
        cls3DMapSpecialCell mclEndCell = new cls3DMapSpecialCell(0,0,0,cst3DMapSpcCellEnd);

        clsLabyrinth lbrWorldMap = null;

        /// <summary>
        /// Two separate gate manager instances are created; neither refers to the other when
        /// constructed.
        /// </summary>
        clsLabGateMgr gteLabGateMgr = new clsLabGateMgr();
        clsLabGateMgr gteUpdateGates = new clsLabGateMgr();

        //The Viewer
        clsViewer vwrViewer = null;
        //The Animations
        clsAnimLibrary libAnimations = null;

        clsPlayer pyrPlayer1 = null;

        clsTheatreMgr oTheatreMgr = new clsTheatreMgr();

        /// <summary>
        /// Declared through the IMessageMgr interface, so every use of this field goes through that
        /// interface, and another implementation can replace clsMessageMgrEng by changing only this
        /// initializer.
        /// </summary>
        IMessageMgr oMsgMgr = new clsMessageMgrEng();

        clsLevelMgr oLevelMgr = new clsLevelMgr();

        clsLevelIniMgr oLevelIniMgr = new clsLevelIniMgr();

        /// <summary>
        /// This and the other three clsMob fields start null.
        /// </summary>
        clsMob mobEnemies = null;
        clsMob mobDeadOnes = null;

        clsMob mobTeleport = null;
        clsMob mobHoldTimeOut = null;

        clsPickItemList pitPickItems = null;

        /// <summary>
        /// All four puppet fields start null.
        /// </summary>
        clsPuppet pptSalesGirl = null;
        clsPuppet pptCrystalBallTable = null;
        clsPuppet pptChair01 = null;
        clsPuppet pptChest01 = null;

        clsDirectionMgr dirMgrHelper = null;

        //Collision About
        clsDHitMgr htpEnemyHitMgr = new clsDHitMgr();
        clsDHitMgr htpPlayerHitMgr = new clsDHitMgr();

        /// <summary>
        /// Both puppet lists start empty.
        /// </summary>
        List<clsPuppet> lstTheatrePuppets = new List<clsPuppet>();
        List<clsPuppet> lstTheatreBosses = new List<clsPuppet>();

        //Weapons
        clsWeaponBelt bltWeaponBelt = new clsWeaponBelt();

        //Ammo store
        clsArmory armArmory = new clsArmory();

        //Boss Cell Management
        List<cls3DMapSpecialCell> lstBossCells = new List<cls3DMapSpecialCell>();

        //Helpers
        System.Random rndRandomMgr = new System.Random();

    #endregion


    #region Counters

        int lngCurtainIndex = 0;


        int lngCharIntroTrxnIndex = 0;

        Vector3 vecPointingTo = Vector3.Zero;

        int lngTurnMagnitude = 0;

        int lngShootTimer = 0;

        Vector2 vecPCCursorHorz = Vector2.Zero;

        Vector2 vecAliciaIntro = Vector2.Zero;

        Rectangle recBattle4DmnCity1 = new Rectangle();
        Rectangle recBattle4DmnCity2 = new Rectangle();
        Rectangle recCreditsBG = new Rectangle();

    #endregion



    #region Flags

        private int lngGameLevel = 0;

        private bool blnLevelCleared = false;

        private bool blnSetLevelIntroTheatre = false;


        private bool blnApplyIniFile = true;


        private bool blnPlayerDeath1stPass = true;


        /// <summary>
        /// Starts at cstTurnDegreesDflt, which is 16.
        /// </summary>
        private int lngTurnDegrees = cstTurnDegreesDflt;


        private bool blnTheatreBossHasViewer = false;


        /// <summary>
        /// Curtains start in the up phase and no song is marked as playing.
        /// </summary>
        cstCurtainPhase lngCurtainPhase = cstCurtainPhase.cstCurtainUp;
        cstPlayingSong lngPlayingSong = cstPlayingSong.cstNone;



        private bool blnDrawWeaponPressed = false;
        private bool blnKeyTurn180Pressed = false;
        private bool blnReleaseHoldKeyPressed = false;
        private bool blnChangeWeaponPressed = false;
        private bool blnUnFoldSkipCheck = false;
        private bool blnActionPressed = false;


        private int lngBackStabberCount = -2;


        /// <summary>
        /// Starts at -cstHoldReleaseBtnTimer, which is -20, so it follows any change to that timer.
        /// </summary>
        private int lngShowHoldReleaseBtn = -cstHoldReleaseBtnTimer;


        /// <summary>
        /// Starts at -cstShowInputBtnTimer, which is -30.
        /// </summary>
        private int lngShowInputBtn = -cstShowInputBtnTimer;


        /// <summary>
        /// Starts at the full cstUpdateControlGrphsRate value, 5.
        /// </summary>
        private int lngUpdateControlGrphs = cstUpdateControlGrphsRate;


        private int lngHoldBarHeight = 1;


        private int lngVictorEntrStage = 0;
        private int lngPlayerDeathStage = 0;

    #endregion


    #region Captions

        clsMessage msgBack = null;
        clsMessage msgNext = null;


        int lngControlRadarX = 0;
        int lngControlRadarY = 0;

        Vector2 vecControlRadar = Vector2.Zero;

        Vector2 vecControlCompass = Vector2.Zero;
        Vector2 vecControlCompassCtr = Vector2.Zero;

        Vector2 vecHealthMeter = Vector2.Zero;


        /// <summary>
        /// Every caption string in this group starts empty.
        /// </summary>
        String strControlEnemiesInSight = "";
        String strControlKills = "";
        String strControlScore = "";
        String strControlDrawWpn = "";
        String strControlDrawHolster = "";
        String strControlAmmo = "";
        String strControlKeys = "";
        String strControlWave = "";

        String strControlAccept = "";
        String strControlBack = "";
        String strControlSelect = "";
        String strControlTurn = "";
        String strControlMove = "";
        String strControlForward =  "";
        String strControlBackward = "";
        String strControlSideStep = "";
        String strControlCancel = "";
        String strControlChangeWpn = "";
        String strControlAction = "";
        String strControlShowControls = "";
        String strControlSelectWpn = "";
        String strControlShoot = "";
        String strControl180Turn = "";
        String strControlReload = "";
        String strControlGameMenu = "";


        bool blnMessagesCached = false;


        bool blnShowControls = true;


        bool blnCtrDrawNextWeapon = true;
        bool blnCtrDrawScore = true;
        bool blnCtrDrawMap = true;


        /// <summary>
        /// Starts as an empty list.
        /// </summary>
        List<clsBackGndItem> lstBackgroundItemsDay01 = new List<clsBackGndItem>();


        String strErrors = "";

        String strDescription1 = "";
        String strDescription2 = "";
        String strDescription3 = "";

        String strString = "";

    #endregion


    #region Menu Screens

        IQuickWnd oMyCurrentWnd = null;

        cstMenuPhase lngMenuPhase = cstMenuPhase.cstMain;

        bool blnKeyPressed = false;

        int lngLeftThumbStickHorizontal = 0;
        int lngLeftThumbStickHorizontalCounter = 0;

        int lngLeftThumbStickVertical = 0;
        int lngLeftThumbStickVerticalCounter = 0;

        bool blnLeftThumbStickHorzTilted = false;
        bool blnLeftThumbStickVertTilted = false;


        //Used for menus
        int lngSelectedMain = 0;

        int lngSelectedPlayerDeath = 0;

        int lngSelectedPause = 0;


        int lngSelectedChooseLevel = 0;


        int lngSelectedStoreIntro = 0;
        int lngSelectedStoreMain = 0;
        int lngSelectedStoreBuy = 0;
        int lngSelectedStoreUpgrade = 0;
        int lngSelectedStoreDowngrade = 0;


        bool blnExitCredits = false;

        clsCreditTextCol oMyCredits = null;



        clsMessage msgGraphicIntro = null;

        /// <summary>
        /// Opaque mid grey, with 128 on each colour channel.
        /// </summary>
        Color clrOutsideText = new Color(128, 128, 128, 255);

        Color clrPlayerControlText = Color.White;
        /// <summary>
        /// Black with alpha 255 - 64 = 191, about 75% opaque.
        /// </summary>
        Color clrPlayerControlTextBkg = new Color(0, 0, 0, 255 - 64);

        Color clrTransWhite = Color.White;


        /// <summary>
        /// pitPurchaseItems starts null, while the upgrade and downgrade lists are created empty.
        /// </summary>
        clsPickItemList pitPurchaseItems = null;
        clsPickItemList pitUpgradeStore = new clsPickItemList();
        clsPickItemList pitDowngradeStore = new clsPickItemList();

        clsPickItem pkiShowAcquired = null;
        bool blnItemInCounter = false;



        Vector3 vecGarbage1 = Vector3.Zero;
        Vector3 vecGarbage2 = Vector3.Zero;


        //Matrices
        Matrix mtxView = Matrix.Identity;
        /// <summary>
        /// Both matrices start as identity; Initialize replaces them.
        /// </summary>
        Matrix mtxProjection = Matrix.Identity;

        /// <summary>
        /// These start as 800 / 2 = 400 and 600 / 2 = 300.
        /// </summary>
        int lngDisplayCenterX = 800 / 2;
        int lngDisplayCenterY = 600 / 2;

    #endregion


    #region Game Data

        /// <summary>
        /// Music volume starts at 0.7 and sound effects volume at 1.
        /// </summary>
        float dblMusicVolume = 0.7F;
        float dblSoundFXVolume = 1F;

        int lngMaxLevel = 0;

        bool blnIsTrialMode = true;

        /// <summary>
        /// Not initialized, so it holds the enum default, PlayerIndex.One.
        /// </summary>
        PlayerIndex lngControllingPlayer;

    #endregion


    #region Storage

        StorageDevice sdvDevice = null;

        object objDeviceStatus = "Battle For Demon City Read File";
        object objDeviceStatusProc = "Battle For Demon City Read File Proc";

    #endregion


    #region Graphic Effects

        clsCellFXMgrCol lstShaders = null;

    #endregion


    #region Content

        //Fonts
        SpriteFont fntTitleFont = null;
        /// <summary>
        /// This font and every other font, texture, song and sound effect field in this region
        /// start null.
        /// </summary>
        SpriteFont fntMenuFont = null;
        SpriteFont fntBubbleSpeaker = null;
        SpriteFont fntControlFont = null;
        SpriteFont fntCreditFont = null;
        SpriteFont fntPlayerControlFont = null;

        //Textures
        Texture2D txtMenuBox = null;
        Texture2D txtTextBox = null;
        Texture2D txtMenuCursor = null;
        Texture2D txtPCCursorHorz = null;

        Texture2D txtBlackLineH01 = null;
        Texture2D txtBlackLineV01 = null;

        Texture2D txtPlayerMapDot = null;
        Texture2D txtEnemyMapDot = null;
        Texture2D txtPickMapDot = null;

        Texture2D txtMusicVolume = null;

        Texture2D txtHoldBar = null;

        Texture2D txtBlackSquare = null;

        Texture2D txtThumbStickL = null;
        Texture2D txtThumbStickR = null;

        Texture2D txtButtonA = null;
        Texture2D txtButtonB = null;
        Texture2D txtButtonX  =null;
        Texture2D txtButtonY = null;

        Texture2D txtDPad = null;

        Texture2D txtRightTrigger = null;
        Texture2D txtRightBumper = null;

        Texture2D txtLeftTrigger = null;
        Texture2D txtLeftBumper = null;

        Texture2D txtButtonStart = null;
        Texture2D txtButtonBack = null;

        Texture2D txtHit01 = null;

        Texture2D txtRadar = null;
        Texture2D txtCompass = null;

        Texture2D txtSmokeCloud = null;

        Texture2D txtBattle4DmnCity1 = null;
        Texture2D txtBattle4DmnCityRd = null;

        Texture2D txtCreditsBG = null;

        Texture2D txtImgStageCleared = null;

        Texture2D txtAliciaIntro = null;



        Texture2D txtBullet09mm = null;
        Texture2D txtBullet12ga = null;

        Texture2D txtControlTextBG = null;

        Texture2D txtHealthMeter = null;
        Texture2D txtHealthMeterSmall = null;

        //Songs
        Song bgmSongIntro = null;
        Song bgmSongIntroCutShort = null;

        Song bgmSongBoss = null;
        Song bgmSongBossCutShort = null;
        Song bgmSongBossCutShortExt = null;

        Song bgmSong01 = null;
        Song bgmSong01CutShort = null;

        Song bgmSong02 = null;

        //Sfx
        SoundEffect sndClave = null;
        SoundEffect sndShaker = null;
        SoundEffect sndTambourine = null;

        SoundEffect sndGunshot01 = null;
        SoundEffect sndGunshot02 = null;

        SoundEffect sndMeleeHit01A = null;
        SoundEffect sndMeleeHit01B = null;

        SoundEffect sndStepF01 = null;
        SoundEffect sndStepM01 = null;

        SoundEffect sndStrikeWind = null;

        SoundEffect sndLoadHandgun = null;
        SoundEffect sndUnloadHandgun = null;

        SoundEffect sndPickKeys = null;

        SoundEffect sndDoorCrack = null;

        //Various

        SoundEffect sndBreakAsphalt = null;

        SoundEffect sndDrawWeaponSnd = null;
        SoundEffect sndUnfoldWeaponSnd = null;

    #endregion

    #endregion   


    #region Constructor

        /// <summary>
        /// Runs before Initialize. Only objects that need no graphics device are set up here.
        /// </summary>
        public clsAgainstTheDeadGame() : base() {
            // XNA needs the GraphicsDeviceManager created in the constructor so the device exists
            // by Initialize. The preferred back buffer size set below is a request that takes
            // effect when the device is created.
            grpGraphics = new GraphicsDeviceManager(this);
            // Content.Load paths are resolved under this folder.
            Content.RootDirectory = "Content";

            grpGraphics.PreferredBackBufferWidth = 1280;
            grpGraphics.PreferredBackBufferHeight = 720;

            // Adding the component to Components means base.Initialize initializes it and the base
            // Update ticks it each frame.
            Components.Add(new Microsoft.Xna.Framework.GamerServices.GamerServicesComponent(this));
        }

    #endregion


    #region Game Overrides

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize() {
            //Setup View

            mtxProjection = Matrix.CreatePerspectiveFieldOfView(
                MathHelper.ToRadians(60),
                1.35F,
                1f,23400f);

            //We couldn't set this from the constructor we had to wait until the frustum was set.
            mtxView = Matrix.CreateLookAt(new Vector3(0, 0, 0), new Vector3(0, -250, -2600), Vector3.Up);


            // The projection uses a 60° field of view, aspect 1.35, near plane 1 and far plane
            // 23,400; the far plane equals cstEchoSight × cstCellDisp (18 × 1300). The view looks
            // from the origin toward (0, -250, -2600), downward along -Z. base.Initialize comes
            // last because it initializes components and then calls LoadContent, so LoadContent
            // already sees both matrices.
            base.Initialize();
        }

    #endregion
    }
}
