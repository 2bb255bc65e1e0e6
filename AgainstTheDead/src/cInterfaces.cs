/*
 * Declares four contracts used across the game: message lookup by numeric id, small menu windows
 * that report a user decision and the menu phases around them, timed theatre events, and weapons
 * that carry a puppet model, ammo and animation setup. The interfaces hold no state, so
 * implementers such as the turn-control window supply the fields behind each property.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace AgainstTheDead
{
    interface IMessageMgr
    {
        clsMessage GetMsg(int lngID);
        clsMessage GetMsg(int lngID, string strExtraText, int lngExtraLength);
    }

    /// <summary>
    /// Properties pair the user's decision (blnAcceptChoice, blnBack) with the menu phases before
    /// and after the window. Draw receives every font and texture by reference, plus the captions
    /// for the back and next prompts.
    /// </summary>
    interface IQuickWnd
    {
        clsAgainstTheDeadGame.cstQuickWndType lngType { get; set; }
        clsBackGndWnd wndBackground { get; set; }
        bool blnAcceptChoice { get; set; }
        bool blnBack { get; set; }
        clsAgainstTheDeadGame.cstMenuPhase lngPreviousPhase { get; set; }
        clsAgainstTheDeadGame.cstMenuPhase lngNextPhase { get; set; }

        void Update();
        void Draw(ref SpriteBatch sprSpriteMgr, ref SpriteFont fntTitleFont, ref SpriteFont fntTextFont,
            ref Texture2D txtMenuBox, ref Texture2D txtTextBox, ref Texture2D txtCursor,
            ref Texture2D txtButtonA, ref Texture2D txtButtonB, clsMessage msgBack, clsMessage msgNext);
    }

    /// <summary>
    /// lngStart and lngDuration give the timing; one text slot and three integer slots carry the
    /// event's data.
    /// </summary>
    public interface ITheatreEvent
    {
        clsAgainstTheDeadGame.cstTheatreEventType lngType { get; set; }
        int lngStart { get; set; }
        int lngDuration { get; set; }
        string strText01 { get; set; }
        int lngValue01 { get; set; }
        int lngValue02 { get; set; }
        int lngValue03 { get; set; }
    }

    interface IWeapon
    {
        clsAgainstTheDeadGame.cstWeapon lngType { get; }
        clsPuppet pptWeapon { get; set; }
        int lngDamage { get; }
        Vector3 vecMainPinOffset { get; }
        int lngAmmo { get; set; }
        int lngMaxAmmAmount { get; }
        clsAgainstTheDeadGame.cstAmmoType lngAmmoType { get; }
        string strUpgrades { get; set; }
        string strAnimationSuffix { get; }
        string strAnimationSetupFold { get; }
        string strBoneSetupDrawn { get; }
        string strBoneSetupFold { get; }
        bool blnSetShoot { get; }
        int lngSideSpeed { get; }
        int lngAnimationReloadFrames { get; }
        clsLevelScriptMgr.cstNPCharType lngPickItemType { get; }

        /// <summary>
        /// Model setup takes the shared direction helper and animation library by reference and
        /// reports success through its return value.
        /// </summary>
        bool LoadModel(string strPuppetModelName, float PuppetScale, clsAgainstTheDeadGame.cstPuppetShaderType lngPuppetShaderType,
            ref clsDirectionMgr dirMgrHelper, ref clsAnimLibrary libAnimations, ContentManager oMyContentMgr,
            GraphicsDevice grpGraphics);
        bool StaticUpdate(ref clsAnimLibrary libAnimations, ref clsViewer vwrViewer, bool blnUpdateAnimationsOnly);
        bool StaticUpdateScreenCtrl(ref clsAnimLibrary libAnimations, Matrix mtxScreenCtrlWorld);
        void SetNextAnimation(string strNewAnimation, int lngNewAnmFramesPerStep);
        void DrawModel(Matrix mtxView, Matrix mtxProjection, Matrix mtxWorldRotationForNormals);
    }
}
