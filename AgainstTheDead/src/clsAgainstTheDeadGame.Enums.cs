/*
 * Declares the enumerations nested in the game class that the other files use as typed choices.
 * For example, they give the shader type used when loading pick-item and wall models, and the
 * window type a quick window reports.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.IO.IsolatedStorage;

namespace AgainstTheDead
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class clsAgainstTheDeadGame : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Members take implicit values counting up from 0, so cstNone is 0 and is the value an
        /// unassigned field of this type holds.
        /// </summary>
        public enum cstPlayingSong
        {
            cstNone,
            cstSongIntro,
            cstSongStore,
            cstSongBoss,
            cstSongSlow
        }

        /// <summary>
        /// clsPickItemList loads every pick-item puppet with cstPuppetNoTxt.
        /// </summary>
        public enum cstPuppetShaderType
        {
            cstPuppetNoTxt,
            cstPuppetPC,
            cstPuppet4Faces
        }

        public enum cstPuppetViewerUpdateMode
        {
            cstNoUpdate,
            cstBasic,
            cstRearCrashCheck
        }

        /// <summary>
        /// clsWndHowToPlay01 reports cstJustText from its lngType property regardless of what is
        /// assigned.
        /// </summary>
        public enum cstQuickWndType
        {
            cstJustText,
            cstSelectMenu,
            cstWndSoundCtrl,
            cstWndTurnCtrl,
            cstSavePopUp
        }

        public enum cstReleasePhase
        {
            cstNone,
            cstPreRelease,
            cstPostRelease
        }

        public enum cstSex
        {
            cstNA, cstWoman, cstMan
        }

        public enum cstTheatreEventType
        {
            cstMessageBubble, cstAnimation, cstAnimLoop, cstMoveViewerCam, cstRotateViewer, cstVanishingImage, cstSound, cstFacialExpression, cstInput, cstMenu
        }

        public enum cstWallShaderType
        {
            cstStandard, cstGate, cstGradient
        }

        /// <summary>
        /// As in cstPlayingSong, cstNone is 0 and is the default of any field of this type.
        /// </summary>
        public enum cstWeapon
        {
            cstNone, cstHandGun, cstShotGun, cstWhip
        }

    }
}
