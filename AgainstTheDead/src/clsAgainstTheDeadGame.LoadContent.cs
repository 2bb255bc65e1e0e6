/*
 * Loads every texture, font, song and sound effect the game uses from the content pipeline, then
 * works out the screen positions of the HUD pieces from the back-buffer centre. After that it
 * builds the 3D objects: the direction helper, the animation library, the shop puppet, the player
 * and shooting puppets, the armory weapons, the enemy mobs and the purchasable pick-up items. The
 * order matters, because later steps read earlier results: HUD placement needs the centre values
 * and loaded texture sizes, and models need dirMgrHelper and libAnimations. The camera is placed
 * last, relative to the player's loaded position. These symbols apply only to this source file,
 * since a C# #define never reaches other files.
 */
#define ShootExtended
#define BulletTrace
#define NEWLOADSONGSTYLE

using System.Collections.Generic;
using System.Runtime.ConstrainedExecution;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;

using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;

namespace AgainstTheDead
{
    public partial class clsAgainstTheDeadGame : Microsoft.Xna.Framework.Game
    {
        #region Load Content
        /// <summary>
        /// XNA's Game calls this once its graphics device is ready. Everything it builds is kept in
        /// fields of the partial class for the update and draw code to use.
        /// </summary>
        protected override void LoadContent()
        {

            // Holds the return value of the player's LoadModel call.
            bool blnResults;
            // Records where the day-one sky item will sit in lstBackgroundItemsDay01, so it can be
            // found after it is added.
            int lngSkyItemIndex;
            // Factor that stretches a texture's width to the full back-buffer width, used for the
            // background city rectangles.
            float sngScale;

            //------------------------
            sprSpriteMgr = new SpriteBatch(grpGraphics.GraphicsDevice);
            //------------------------

            lstShaders = new clsCellFXMgrCol(grpGraphics.GraphicsDevice);

            #region Set graphics device to graphics manager

            // Runs before the centre values are read, so they come from the back-buffer size that
            // is current at this point.
            SaveGraphicsMode();

            // Integer division, so an odd width loses half a pixel: 1280 gives 640. Many later
            // lines use 2 * centre as the full screen size.
            lngDisplayCenterX = grpGraphics.PreferredBackBufferWidth / 2;
            lngDisplayCenterY = grpGraphics.PreferredBackBufferHeight / 2;

            #endregion

            #region Set sprites

            txtPCCursorHorz = Content.Load<Texture2D>(@"Textures\ScreenControls\PCCursorHorz");
            // Puts the horizontal PC cursor three quarters of the way down the screen: a height of
            // 720 gives centre 360, and 360 * 2 * 0.75 = 540.
            vecPCCursorHorz.Y = lngDisplayCenterY * 2 * 0.75f;

            // Thin black line textures, one horizontal and one vertical.
            txtBlackLineH01 = Content.Load<Texture2D>(@"Textures\BlackLineH01");
            txtBlackLineV01 = Content.Load<Texture2D>(@"Textures\BlackLineV01");

            // Map dots are plain coloured squares: red for enemies, white for the player and blue
            // for pick-ups.
            txtEnemyMapDot = Content.Load<Texture2D>(@"Textures\ScreenControls\RedSquare");
            txtPlayerMapDot = Content.Load<Texture2D>(@"Textures\ScreenControls\WhiteSquare");
            txtPickMapDot = Content.Load<Texture2D>(@"Textures\ScreenControls\BlueSquare");

            txtMenuCursor = Content.Load<Texture2D>(@"Textures\ScreenControls\MenuCursor");
            txtMenuBox = Content.Load<Texture2D>(@"Textures\ScreenControls\MenuBox");

            txtBlackSquare = Content.Load<Texture2D>(@"Textures\ScreenControls\BlackSquare");

            //for controls
            txtTextBox = Content.Load<Texture2D>(@"Textures\ScreenControls\TextBox");

            // Pad button and stick images used for the on-screen control hints.
            txtDPad = Content.Load<Texture2D>(@"Textures\ScreenControls\DPad");
            txtButtonA = Content.Load<Texture2D>(@"Textures\ScreenControls\ButtonA");
            txtButtonB = Content.Load<Texture2D>(@"Textures\ScreenControls\ButtonB");
            txtButtonX = Content.Load<Texture2D>(@"Textures\ScreenControls\ButtonX");
            txtButtonY = Content.Load<Texture2D>(@"Textures\ScreenControls\ButtonY");

            txtThumbStickL = Content.Load<Texture2D>(@"Textures\ScreenControls\ThumbStickL");
            txtThumbStickR = Content.Load<Texture2D>(@"Textures\ScreenControls\ThumbStickR");


            txtRightTrigger = Content.Load<Texture2D>(@"Textures\ScreenControls\RightTrigger");
            txtRightBumper = Content.Load<Texture2D>(@"Textures\ScreenControls\RightBumper");

            txtLeftTrigger = Content.Load<Texture2D>(@"Textures\ScreenControls\LeftTrigger");
            txtLeftBumper = Content.Load<Texture2D>(@"Textures\ScreenControls\LeftBumper");

            txtButtonStart = Content.Load<Texture2D>(@"Textures\ScreenControls\ButtonStart");
            txtButtonBack = Content.Load<Texture2D>(@"Textures\ScreenControls\ButtonBack");



            // Bar image used to show the music volume.
            txtMusicVolume = Content.Load<Texture2D>(@"Textures\ScreenControls\MusicBar");

            //ATTACK HOLD BAR
            txtHoldBar = Content.Load<Texture2D>(@"Textures\ScreenControls\HoldBar");


            txtCreditsBG = Content.Load<Texture2D>(@"Textures\CreditsBG");


            // City backdrop and the asphalt road image. Their screen rectangles are computed
            // further down.
            txtBattle4DmnCity1 = Content.Load<Texture2D>(@"Textures\Battle4DmnCity1");
            txtBattle4DmnCityRd = Content.Load<Texture2D>(@"Textures\AsphaltGrad");

            txtAliciaIntro = Content.Load<Texture2D>(@"Textures\AliciaIntro");
            txtImgStageCleared = Content.Load<Texture2D>(@"Textures\StageCleared");

            // Ammunition icons, one for each of the two ammo types sold in the shop below.
            txtBullet09mm = Content.Load<Texture2D>(@"Textures\ScreenControls\Bullet09mm");
            txtBullet12ga = Content.Load<Texture2D>(@"Textures\ScreenControls\Bullet12ga");

            txtControlTextBG = Content.Load<Texture2D>(@"Textures\ScreenControls\ControlTextBG01");

            // The full and small health meter textures. Their sizes set the health meter
            // rectangles below.
            txtHealthMeter = Content.Load<Texture2D>(@"Textures\ScreenControls\HealthMeter");
            txtHealthMeterSmall = Content.Load<Texture2D>(@"Textures\ScreenControls\HealthMeterSmall");

            txtHit01 = Content.Load<Texture2D>(@"Textures\Hit01");

            // Radar and compass images. The radar's size sets the radar and compass positions
            // below.
            txtRadar = Content.Load<Texture2D>(@"Textures\ScreenControls\Radar");
            txtCompass = Content.Load<Texture2D>(@"Textures\ScreenControls\Compass");
            

            #endregion
            #region Set bubble images
            // The theatre manager keeps speech bubble images in a list, so the order of these
            // three adds sets each bubble's index.
            oTheatreMgr.lstBubbles.Add(Content.Load<Texture2D>(@"Textures\ScreenControls\Bubble"));
            oTheatreMgr.lstBubbles.Add(Content.Load<Texture2D>(@"Textures\ScreenControls\BubbleHQ"));
            oTheatreMgr.lstBubbles.Add(Content.Load<Texture2D>(@"Textures\ScreenControls\BubbleMob"));

            #endregion


            #region Effects : Translucent Colors
            // Only the alpha byte is set, to 152 of 255, which makes the colour roughly 60%
            // opaque. The colour channels keep whatever values the field already holds.
            clrTransWhite.A = (byte)152;
            #endregion

            #region Intro graphic message

            // The intro image is anchored to the bottom edge: its top is the screen height minus
            // the texture height. The X is the centre shifted left by 350, so
            // txtAliciaIntro must be loaded before this line.
            vecAliciaIntro = new Vector2(lngDisplayCenterX - 350, 2 * lngDisplayCenterY - txtAliciaIntro.Height);
            // Message 16 from the message manager is the text shown with the intro image.
            msgGraphicIntro = oMsgMgr.GetMsg(16);

            #endregion

            #region Background city

            // The scale makes txtControlTextBG's width fill the screen. A 640-wide texture on a
            // 1280-wide screen gives 2.0.
            sngScale = (float)(2 * lngDisplayCenterX) / (float)txtControlTextBG.Width;
            // Keeps the texture's aspect ratio: a 640x100 texture at scale 2 becomes a 1280x200
            // rectangle at the top-left corner.
            recBattle4DmnCity1 = new Rectangle(0, 0, (int)(txtControlTextBG.Width * sngScale), (int)(txtControlTextBG.Height * sngScale));
            // The second rectangle starts where the first one ends, and is first given the full
            // screen size.
            recBattle4DmnCity2 = new Rectangle(0, recBattle4DmnCity1.Height, 2 * lngDisplayCenterX, 2 * lngDisplayCenterY);

            // Shrinks the height by the top offset so the rectangle ends at the bottom of the
            // screen. With a 720 screen and a top of 200, the height becomes 520.
            recBattle4DmnCity2.Height -= recBattle4DmnCity2.Top;
            #endregion 

            #region HealthMeter
            // The health meter is placed by fixed offsets from the screen centre, so it stays in
            // the same place relative to the centre at any resolution.
            vecHealthMeter = new Vector2(lngDisplayCenterX + cstControlHealthPosX, lngDisplayCenterY + cstControlHealthPosY);

            // Source rectangle covering the whole meter texture, anchored at the origin.
            boxHealthMeter = new Rectangle(0, 0, txtHealthMeter.Width, txtHealthMeter.Height);
            // The background box is the meter's box grown by 2 pixels on every side: it moves 2
            // left and 2 up and is 4 wider and 4 taller. It uses the same X offset as
            // vecHealthMeter, cstControlHealthPosX.
            boxHealthMeterBG = new Rectangle(lngDisplayCenterX + cstControlHealthPosX - 2, lngDisplayCenterY + cstControlHealthPosY - 2, txtHealthMeter.Width + 4, txtHealthMeter.Height + 4);

            // Source rectangle for the small health meter, covering its whole texture.
            boxHealthMeterSmall = new Rectangle(0, 0, txtHealthMeterSmall.Width, txtHealthMeterSmall.Height);

            // Background for the small meter: 2 pixels wider and taller than the texture, and left
            // at the origin here.
            boxHealthMeterSmallBG = new Rectangle(0, 0, txtHealthMeterSmall.Width + 2, txtHealthMeterSmall.Height + 2);
            #endregion

            // Centres the credits image horizontally: an 800-wide image on a 1280 screen gives X =
            // 640 - 400 = 240.
            recCreditsBG.X = lngDisplayCenterX - txtCreditsBG.Width / 2;
            // Anchors the credits image to the bottom edge of the screen.
            recCreditsBG.Y = 2 * lngDisplayCenterY - txtCreditsBG.Height;
            recCreditsBG.Width = txtCreditsBG.Width;
            recCreditsBG.Height = txtCreditsBG.Height;

            int lngTmpHalfX;
            int lngTmpHalfY;


            #region Radar area back ground and life meter initializations
            // Half sizes of the radar texture, used both for its centre point and for the compass
            // pivot.
            lngTmpHalfX = txtRadar.Width / 2;
            lngTmpHalfY = txtRadar.Height / 2;
            // The radar's left edge sits cstRightLineControls plus 40 pixels in from the right
            // edge of the screen. Its Y is a fixed offset from the centre.
            vecControlRadar = new Vector2(2 * lngDisplayCenterX - cstRightLineControls - 40, lngDisplayCenterY + cstControlRadarPosY);

            // Radar centre in screen pixels, shifted 2 up and left. A 200x200 radar at (1000, 300)
            // gives (1098, 398).
            lngControlRadarX = (int)vecControlRadar.X + lngTmpHalfX - 2;
            lngControlRadarY = (int)vecControlRadar.Y + lngTmpHalfY - 2;

     
            // Half the radar size, used as a pivot point inside the compass texture.
            vecControlCompassCtr = new Vector2(lngTmpHalfX, lngTmpHalfY);
            // Top-left of the radar plus half its size is the radar's centre on screen, which is
            // where the compass is drawn.
            vecControlCompass = vecControlRadar + vecControlCompassCtr;

            #endregion

            #region Menu & Control Fonts
            // The menu font comes from the BubbleFont asset. The theatre manager gets the same
            // font objects below, not separate loads.
            fntMenuFont = Content.Load<SpriteFont>("BubbleFont");
            fntBubbleSpeaker = Content.Load<SpriteFont>("BubbleSpeaker");
            fntTitleFont = Content.Load<SpriteFont>("TitleFont");
            fntControlFont = Content.Load<SpriteFont>("ControlFont");
            fntCreditFont = Content.Load<SpriteFont>("CreditFont");
            fntPlayerControlFont = Content.Load<SpriteFont>("PlayerControlFont");

            oTheatreMgr.fntBubbleFont = fntMenuFont;
            oTheatreMgr.fntBubbleSpeaker = fntBubbleSpeaker;
            #endregion

            #region Background music

            // Each track has a full version and shortened CutShort versions; the boss track also
            // has an extended short version.
            bgmSongIntro = Content.Load<Song>("Music\\B4DCSongIntro");

            bgmSongIntroCutShort = Content.Load<Song>("Music\\B4DCSongIntroCutShort");

            bgmSongBoss = Content.Load<Song>("Music\\B4DCSongBoss");
            bgmSongBossCutShort = Content.Load<Song>("Music\\B4DCSongBossCutShort");
            bgmSongBossCutShortExt = Content.Load<Song>("Music\\B4DCSongBossCutShortExt");

            bgmSong01 = Content.Load<Song>("Music\\B4DCSong01");
            bgmSong01CutShort = Content.Load<Song>("Music\\B4DCSong01CutShort");
            bgmSong02 = Content.Load<Song>("Music\\B4DCSong02");
            #endregion

            #region Clave Sound FX

            // Percussion samples plus gunshot, melee, step, weapon and environment sound effects.
            sndClave = Content.Load<SoundEffect>("Music\\Clave");
            sndShaker = Content.Load<SoundEffect>("Music\\Shaker");
            sndTambourine = Content.Load<SoundEffect>("Music\\Tambourine");

            sndGunshot01 = Content.Load<SoundEffect>("Music\\Gunshot01");
            sndGunshot02 = Content.Load<SoundEffect>("Music\\Gunshot02");

            sndMeleeHit01A = Content.Load<SoundEffect>("Music\\MeleeHit01A");
            sndMeleeHit01B = Content.Load<SoundEffect>("Music\\MeleeHit01B");

            sndStepF01 = Content.Load<SoundEffect>("Music\\StepF01");
            sndStepM01 = Content.Load<SoundEffect>("Music\\StepM01");

            sndStrikeWind = Content.Load<SoundEffect>("Music\\StrikeWind");

            sndLoadHandgun = Content.Load<SoundEffect>("Music\\LoadHandgun");
            sndUnloadHandgun = Content.Load<SoundEffect>("Music\\UnloadHandgun");

            sndPickKeys = Content.Load<SoundEffect>("Music\\PickKeys");
            sndDoorCrack = Content.Load<SoundEffect>("Music\\DoorCrack");
            sndBreakAsphalt = Content.Load<SoundEffect>("Music\\BreakAsphalt");

            sndDrawWeaponSnd = Content.Load<SoundEffect>("Music\\DrawWeaponSnd");
            sndUnfoldWeaponSnd = Content.Load<SoundEffect>("Music\\UnfoldWeaponSnd");

            // The typing sound is given straight to the theatre manager and is not kept in a game
            // field.
            oTheatreMgr.sndTypeCast = Content.Load<SoundEffect>("Music\\TypeCast");

            #endregion

            #region Background Items Day 01
            // Taking the count before the add gives the index of the sky item even if the list
            // already held items.
            lngSkyItemIndex = lstBackgroundItemsDay01.Count;

            // The Vector3 holds an X offset, a Y offset and a third value that differs between
            // layers: 0.4 for the sky and 0.35 for the buildings.
            lstBackgroundItemsDay01.Add(new clsBackGndItem(new Vector3(0f, -290, 0.4f), Content.Load<Texture2D>(@"Textures\BGSkyD01")));
            // Turns the item just added into a sky, passing a second sky texture and the value
            // 2880.
            lstBackgroundItemsDay01[lngSkyItemIndex].SetAsSky(Content.Load<Texture2D>(@"Textures\BGSkyD01B"), 2880);

            // Three building strips placed 1440 apart, at -1440, 0 and 1440. The repeated
            // Content.Load returns the asset the ContentManager has already cached under that
            // name.
            lstBackgroundItemsDay01.Add(new clsBackGndItem(new Vector3(0f, -37, 0.35f), Content.Load<Texture2D>(@"Textures\BGBuildings")));

            lstBackgroundItemsDay01.Add(new clsBackGndItem(new Vector3(1440, -37, 0.35f), Content.Load<Texture2D>(@"Textures\BGBuildings")));
            lstBackgroundItemsDay01.Add(new clsBackGndItem(new Vector3(-1440, -37, 0.35f), Content.Load<Texture2D>(@"Textures\BGBuildings")));

            #endregion 

            #region Directions Helper
            // Must exist before any LoadModel or AddWeapon call, because they all take it by ref.
            dirMgrHelper = new clsDirectionMgr();
            #endregion
            #region Create Viewer
            vwrViewer = new clsViewer();
            #endregion

            #region Pick Up list
            // Pick-up list for in-level items, separate from pitPurchaseItems built below.
            pitPickItems = new clsPickItemList();
            #endregion

            #region Load Animations Library
            // Fills libAnimations, which every later model load takes by ref, so this call must
            // stay ahead of them.
            LoadAnimations();
            #endregion
            #region Puppet List *start Load Model

            pptSalesGirl = new clsPuppet();
            // Shop puppet "Gwen", loaded at scale 0.5 with the four-faces shader.
            pptSalesGirl.LoadModel("Gwen", 0.5f, clsAgainstTheDeadGame.cstPuppetShaderType.cstPuppet4Faces, ref dirMgrHelper, ref libAnimations, this.Content, grpGraphics.GraphicsDevice);

            // Height comes from 865 units times the puppet's scale, so a scale of 0.5 gives 432.5.
            pptSalesGirl.dblPuppetHeight = 865 * pptSalesGirl.dblPuppetScale;

            // The flag set here turns on theatre updates for this puppet.
            pptSalesGirl.blnTheatreUpdate = true;

            // Starts the puppet on the "StandStore02" animation and sets its horizontal rotation
            // index to the direction helper's quarter turn.
            pptSalesGirl.SetNextAnimation("StandStore02", 1);
            pptSalesGirl.lngHorzRotationIndex = dirMgrHelper.lngQuarterRound;

            #endregion
            #region Player1 *Load Model

            // The player object is only created when missing, so if it already exists it is kept
            // and only its puppet model is reloaded.
            if (pyrPlayer1 == null) pyrPlayer1 = new clsPlayer(new clsPuppet());

            blnResults = pyrPlayer1.pptPlayer.LoadModel("Alicia", cstPlayerScale, clsAgainstTheDeadGame.cstPuppetShaderType.cstPuppet4Faces, ref dirMgrHelper, ref libAnimations, this.Content, grpGraphics.GraphicsDevice);

            pyrPlayer1.pptShoot = new clsPuppet();
            // A separate shooting puppet, loaded at scale 1 with the PC shader rather than the
            // four-faces shader.
            pyrPlayer1.pptShoot.LoadModel("Shoot01", 1f, clsAgainstTheDeadGame.cstPuppetShaderType.cstPuppetPC, ref dirMgrHelper, ref libAnimations, this.Content, grpGraphics.GraphicsDevice);

            // Called only after the player model has loaded.
            pyrPlayer1.pptPlayer.GetComplement();

            #endregion
            #region Armory

            // Four weapons. The handguns share cstHandgunScale and 0.115, and the shotguns share
            // cstShotgunScale and 0.099. Each has its own message text and its own last number:
            // 50, 50, 300 and 800.
            armArmory.AddWeapon(cstBeretta, cstHandgunScale, 0.115f, oMsgMgr.GetMsg(41), 50, ref dirMgrHelper, ref libAnimations, this.Content, grpGraphics.GraphicsDevice);
            armArmory.AddWeapon(cstSigSauer, cstHandgunScale, 0.115f, oMsgMgr.GetMsg(42), 50, ref dirMgrHelper, ref libAnimations, this.Content, grpGraphics.GraphicsDevice);
            armArmory.AddWeapon(cstRemingtonShotgun, cstShotgunScale, 0.09900001f, oMsgMgr.GetMsg(46), 300, ref dirMgrHelper, ref libAnimations, this.Content, grpGraphics.GraphicsDevice);
            armArmory.AddWeapon(cstMossbergShotgun, cstShotgunScale, 0.09900001f, oMsgMgr.GetMsg(47), 800, ref dirMgrHelper, ref libAnimations, this.Content, grpGraphics.GraphicsDevice);
            #endregion


            #region Create Mobs

            // Four separate mobs are created, but only mobEnemies gets cached characters here.
            mobDeadOnes = new clsMob();
            mobEnemies = new clsMob();
            mobTeleport = new clsMob();
            mobHoldTimeOut = new clsMob();

            //cached load npchar Zombie
            mobEnemies.AddCachedNPChar(clsLevelScriptMgr.cstNPCharType.cstZombie01A, 8, ref dirMgrHelper, ref libAnimations, this.Content, grpGraphics.GraphicsDevice);
            //cached load npchar Lunatic
            mobEnemies.AddCachedNPChar(clsLevelScriptMgr.cstNPCharType.cstZombie02A, 6, ref dirMgrHelper, ref libAnimations, this.Content, grpGraphics.GraphicsDevice);
            //cached NPChar Robber
            mobEnemies.AddCachedNPChar(clsLevelScriptMgr.cstNPCharType.cstZombie01C, 3, ref dirMgrHelper, ref libAnimations, this.Content, grpGraphics.GraphicsDevice);
            //cached NPChar Militant
            mobEnemies.AddCachedNPChar(clsLevelScriptMgr.cstNPCharType.cstZombie02D, 3, ref dirMgrHelper, ref libAnimations, this.Content, grpGraphics.GraphicsDevice);
            //cached NPChar Watchguard
            mobEnemies.AddCachedNPChar(clsLevelScriptMgr.cstNPCharType.cstZombie01D, 2, ref dirMgrHelper, ref libAnimations, this.Content, grpGraphics.GraphicsDevice);

            #endregion

            #region PickUp List -- Purchable

            clsPickItem pckItem = null;
            // Shop items, kept apart from the in-level pick-up list.
            pitPurchaseItems = new clsPickItemList();

            // Each shop item is built at (0, 0, -200) with zeroed numeric fields and no linked
            // character type.
            pitPurchaseItems.AddPickItem(new clsNPCDistItem(clsLevelScriptMgr.cstNPCharType.cstBulletCase09mm,
                                                                   new Vector3(0, 0, -200),
                                                                   0, 0, 0, 0, clsLevelScriptMgr.cstNPCharType.cstNone),
                                                                ref dirMgrHelper, ref libAnimations, this.Content, grpGraphics.GraphicsDevice);

            // Takes the last list entry, which relies on AddPickItem appending the new item to the
            // end of lstPickItems.
            pckItem = pitPurchaseItems.lstPickItems[pitPurchaseItems.lstPickItems.Count - 1];
            // Sets the display text, bottom Y and the two numeric values for the 9 mm ammo item.
            // The other items follow the same add-then-preset pattern.
            pckItem.PreSetDisplayShell(oMsgMgr.GetMsg(52), clsAgainstTheDeadGame.cstPickDisplayShellBottomY, 0.26f, 25);

            //-----
            pitPurchaseItems.AddPickItem(new clsNPCDistItem(clsLevelScriptMgr.cstNPCharType.cstBulletCase12ga,
                                                                   new Vector3(0, 0, -200),
                                                                   0, 0, 0, 0, clsLevelScriptMgr.cstNPCharType.cstNone),
                                                                ref dirMgrHelper, ref libAnimations, this.Content, grpGraphics.GraphicsDevice);

            pckItem = pitPurchaseItems.lstPickItems[pitPurchaseItems.lstPickItems.Count - 1];
            pckItem.PreSetDisplayShell(oMsgMgr.GetMsg(53), clsAgainstTheDeadGame.cstPickDisplayShellBottomY, 0.28f, 30);
            //-----
            pitPurchaseItems.AddPickItem(new clsNPCDistItem(clsLevelScriptMgr.cstNPCharType.cstHealthPack01,
                                                                   new Vector3(0, 0, -200),
                                                                   0, 0, 0, 0, clsLevelScriptMgr.cstNPCharType.cstNone),
                                                                ref dirMgrHelper, ref libAnimations, this.Content, grpGraphics.GraphicsDevice);

            pckItem = pitPurchaseItems.lstPickItems[pitPurchaseItems.lstPickItems.Count - 1];
            // Health pack shown with message 40. The shotgun item below reuses message 46, the
            // same text as the Remington in the armory.
            pckItem.PreSetDisplayShell(oMsgMgr.GetMsg(40), clsAgainstTheDeadGame.cstPickDisplayShellBottomY, 0.224f, 30);

            //-----
            pitPurchaseItems.AddPickItem(new clsNPCDistItem(clsLevelScriptMgr.cstNPCharType.cstRemingtonShotgun,
                                                                   new Vector3(0, 0, -200),
                                                                   0, 0, 0, 0, clsLevelScriptMgr.cstNPCharType.cstNone),
                                                                ref dirMgrHelper, ref libAnimations, this.Content, grpGraphics.GraphicsDevice);
            
            pckItem = pitPurchaseItems.lstPickItems[pitPurchaseItems.lstPickItems.Count - 1];
            pckItem.PreSetDisplayShell(oMsgMgr.GetMsg(46), clsAgainstTheDeadGame.cstPickDisplayShellBottomY, 0.224f, 30);
            #endregion

            #region Viewer Set Camera Properties & 3D Manager Properties

            // Places the camera 200 units back along Z from the player, so the player model must
            // be loaded before this line.
            vwrViewer.vecViewerPosition = pyrPlayer1.pptPlayer.vecPosition - new Vector3(0, 0, 200);
            // The camera follows a single item and uses the hard-follow mode.
            vwrViewer.vwrCameraMan.lngFollowItems = clsViewerCameraMan.cstFollowItems.cstFollowSingeItem;
            vwrViewer.vwrCameraMan.lngFollowMode = clsViewerCameraMan.cstFollowMode.cstHardFollow;

            // Zoom, height and right-side offsets each get a target value and a speed to move
            // toward it.
            vwrViewer.vwrCameraMan.lngZoomTarget = cstCameraAimZoom;
            vwrViewer.vwrCameraMan.lngZoomSpeed = cstCameraAimZoomSpeed;

            vwrViewer.vwrCameraMan.lngHeightTarget = cstCameraAimHeight;
            vwrViewer.vwrCameraMan.lngHeightSpeed = cstCameraAimHeightSpeed;

            vwrViewer.vwrCameraMan.lngRightSideTarget = cstCameraAimRight;
            vwrViewer.vwrCameraMan.lngRightSideSpeed = cstCameraAimRightSpeed;
            // Echo style and mode for the viewer, chosen from the labyrinth echo enums.
            vwrViewer.lngEchoStyle = clsAgainstTheDeadGame.cstLabyrinthEchoStyle.cstRound;
            vwrViewer.lngEchoMode = clsAgainstTheDeadGame.cstLabyrinthEchoMode.cstSquareTowardsNZ;

            #endregion

        }
        #endregion 
    }
}
