/*
 * Runs a timed list of scripted scene events for puppets, the camera, sound, speech bubbles and
 * images. Update walks the shared event list each frame, counting down each event's start delay
 * and, once it goes negative, applying it and usually removing it; message bubbles and vanishing
 * images stay until their own timers run out. Draw reads the same list without removing anything,
 * rendering open bubbles as nine-slice frames with text and fading images, and sets the typing
 * flag that Update turns into a periodic typing sound. Input and menu events are handed off into
 * thrInput and thrMenu.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;

namespace AgainstTheDead
{
    internal class clsTheatreMgr
    {
        /// <summary>
        /// Pixel size of the square corner tiles cut from a bubble texture; both the texture and
        /// the drawn bubble need to be at least twice this in each dimension for the edge and
        /// centre pieces to have positive size.
        /// </summary>
        private const int cstCorner = 22;
        /// <summary>
        /// Number of Update calls skipped between typing sounds; with 5 the sound plays on every
        /// sixth call while typing.
        /// </summary>
        private const int cstTypeGap = 5;

        /// <summary>
        /// Pending and active events. Update removes finished events; Draw only reads them.
        /// </summary>
        public List<ITheatreEvent> lstEvents = new List<ITheatreEvent>();
        public SpriteFont fntBubbleFont = null, fntBubbleSpeaker = null;
        /// <summary>
        /// Bubble textures indexed by a message event's lngValue03; Draw does nothing at all while
        /// this list is empty, vanishing images included.
        /// </summary>
        public List<Texture2D> lstBubbles = new List<Texture2D>();
        public SoundEffect sndTypeCast = null;
        /// <summary>
        /// Most recent input and menu events taken off the list by Update; this class only assigns
        /// them and never clears them.
        /// </summary>
        public clsTheatreInput  thrInput = null;
        public clsTheatreMenu   thrMenu  = null;

        /// <summary>
        /// Set by Draw when an open bubble is still typing, and read by Update to decide whether to
        /// play the typing sound.
        /// </summary>
        private bool blnIsTyping = false;
        private int lngTypeGap = 0;
        public clsTheatreMgr()
        {
        }

        /// <summary>
        /// Walks the list from the end so that RemoveAt on the current index never shifts an item
        /// not yet visited. An event fires only once lngStart is negative: one starting at 2 is
        /// decremented over three calls (2, 1, 0 to -1) and fires on the fourth. Most event kinds
        /// act once and are removed in the same call.
        /// </summary>
        public void Update(ref List<clsPuppet> lstPuppets, ref clsViewer vwrViewer, ref System.Random rndRandomMgr)
        {
            int                 lngIndex = 0, lngPuppetIndex = 0;
            ITheatreEvent       thrItem = null;
            clsTheatreSound     thrSound = null;
            clsMoveViewerCam    thrMoveViewerCam = null;

            if (0 < lstEvents.Count)
            {
                lngIndex = lstEvents.Count - 1;
                while (0 <= lngIndex)
                {
                    thrItem = lstEvents[lngIndex];
                    if (thrItem.lngStart < 0)
                    {
                        switch (thrItem.lngType)
                        {
                            case clsAgainstTheDeadGame.cstTheatreEventType.cstAnimation:
                                // lngValue02 is the puppet index and lngValue01 the animation
                                // argument; an index outside the puppet list skips the call and
                                // errors from the puppet are swallowed, but the event is removed
                                // either way.
                                lngPuppetIndex = thrItem.lngValue02; //puppet to send animation to
                                if ((0 <= lngPuppetIndex) && (lngPuppetIndex < lstPuppets.Count))
                                {
                                    try
                                    {
                                        lstPuppets[lngPuppetIndex].SetNextAnimation(thrItem.strText01, thrItem.lngValue01);
                                    }
                                    catch { }
                                }
                                lstEvents.RemoveAt(lngIndex);
                                break;
                            case clsAgainstTheDeadGame.cstTheatreEventType.cstAnimLoop:
                                lngPuppetIndex = thrItem.lngValue02; //puppet to send event to
                                if ((0 <= lngPuppetIndex) && (lngPuppetIndex < lstPuppets.Count))
                                {
                                    lstPuppets[lngPuppetIndex].lngCurrentLoop = thrItem.lngValue01;
                                }
                                lstEvents.RemoveAt(lngIndex);
                                break;
                            // Same pattern as animations, passing lngValue01 and lngDuration to
                            // the puppet's expression setter.
                            case clsAgainstTheDeadGame.cstTheatreEventType.cstFacialExpression:
                                lngPuppetIndex = thrItem.lngValue02; //puppet to send animation to
                                if ((0 <= lngPuppetIndex) && (lngPuppetIndex < lstPuppets.Count))
                                {
                                    try
                                    {
                                        lstPuppets[lngPuppetIndex].SetNextExpression(thrItem.lngValue01, thrItem.lngDuration);
                                    }
                                    catch { }
                                }
                                lstEvents.RemoveAt(lngIndex);
                                break;
                            case clsAgainstTheDeadGame.cstTheatreEventType.cstMessageBubble:
                                // The bubble lives until lngDuration drops below zero, losing one
                                // per call. lngValue01 counts the pop-open animation up to
                                // cstBubblePopAnimation, and only after that does lngValue02 grow
                                // by one per call, lengthening the revealed message.
                                thrItem.lngDuration -= 1;
                                if (thrItem.lngValue01 < clsAgainstTheDeadGame.cstBubblePopAnimation)
                                    thrItem.lngValue01 += 1;
                                else
                                    thrItem.lngValue02 += 1; //increasing the length of the message
                                if (thrItem.lngDuration < 0)
                                {
                                    lstEvents.RemoveAt(lngIndex); //message has expired
                                }
                                break;
                            case clsAgainstTheDeadGame.cstTheatreEventType.cstRotateViewer:
                                // Hands the target and speed to the camera man, which does the
                                // actual turning; lngDuration carries the speed here.
                                vwrViewer.vwrCameraMan.lngHorzDirDeltaTarget = thrItem.lngValue01;
                                vwrViewer.vwrCameraMan.lngHorzDirDeltaSpeed = thrItem.lngDuration;
                                lstEvents.RemoveAt(lngIndex);
                                break;
                            case clsAgainstTheDeadGame.cstTheatreEventType.cstMoveViewerCam:
                                // A failed cast is caught, and the camera is changed only when
                                // thrMoveViewerCam is non-null; zoom, height and right-side
                                // targets and speeds are copied as a set.
                                try
                                {
                                    thrMoveViewerCam = (clsMoveViewerCam)thrItem;
                                }
                                catch { }
                                if (thrMoveViewerCam != null)
                                {
                                    vwrViewer.vwrCameraMan.lngZoomTarget = thrMoveViewerCam.lngZoomTarget;
                                    vwrViewer.vwrCameraMan.lngZoomSpeed = thrMoveViewerCam.lngZoomSpeed;
                                    vwrViewer.vwrCameraMan.lngHeightTarget = thrMoveViewerCam.lngHeightTarget;
                                    vwrViewer.vwrCameraMan.lngHeightSpeed = thrMoveViewerCam.lngHeightSpeed;
                                    vwrViewer.vwrCameraMan.lngRightSideTarget = thrMoveViewerCam.lngRightSideTarget;
                                    vwrViewer.vwrCameraMan.lngRightSideSpeed = thrMoveViewerCam.lngRightSideSpeed;
                                }
                                lstEvents.RemoveAt(lngIndex);
                                break;
                            case clsAgainstTheDeadGame.cstTheatreEventType.cstVanishingImage:
                                // Holds for lngDuration calls, then lowers lngValue01 by 10 per
                                // call and removes the event once it is no longer positive.
                                // Starting at 255 the value reaches -5 after 26 steps, and the
                                // event goes on the next call.
                                if (0 < thrItem.lngDuration)
                                    thrItem.lngDuration -= 1;
                                else
                                {
                                    if (0 < thrItem.lngValue01)
                                        thrItem.lngValue01 -= 10;
                                    else
                                        lstEvents.RemoveAt(lngIndex);
                                }
                                break;
                            case clsAgainstTheDeadGame.cstTheatreEventType.cstSound:
                                // Simple sounds play with default settings; others use the event's
                                // volume and pitch with centred pan. Playback errors are swallowed
                                // and the event is removed regardless.
                                try
                                {
                                    thrSound = (clsTheatreSound)thrItem;
                                }
                                catch { }
                                if (thrSound != null)
                                {
                                    try
                                    {
                                        if (thrSound.blnSimple)
                                            thrSound.sndSound.Play();
                                        else
                                            thrSound.sndSound.Play(thrSound.dblVolume, thrSound.dblPitch, 0.0f);
                                    }
                                    catch { }
                                }
                                lstEvents.RemoveAt(lngIndex);
                                break;
                            // The event object itself becomes the current input; the list only
                            // drops its reference.
                            case clsAgainstTheDeadGame.cstTheatreEventType.cstInput:
                                try
                                {
                                    this.thrInput = (clsTheatreInput)lstEvents[lngIndex];
                                }
                                catch { }
                                lstEvents.RemoveAt(lngIndex);
                                break;
                            case clsAgainstTheDeadGame.cstTheatreEventType.cstMenu:
                                try
                                {
                                    this.thrMenu = (clsTheatreMenu)lstEvents[lngIndex];
                                }
                                catch {}
                                lstEvents.RemoveAt(lngIndex);
                                break;
                            // Any other type is dropped as soon as its start delay ends.
                            default:
                                lstEvents.RemoveAt(lngIndex); //clear all other events
                                break;
                        }
                    }
                    else lstEvents[lngIndex].lngStart -= 1;

                    lngIndex--;
                }
            }

            //Typecast sound
            if (0 < lngTypeGap)
                lngTypeGap--;
            else
            {
                if (blnIsTyping)
                {
                    lngTypeGap = cstTypeGap;
                    try
                    {
                        sndTypeCast.Play(0.5f, (float)rndRandomMgr.Next(-9, 9) / 10.0f, 0.0f);
                    }
                    catch { }
                }
            }
        }
        /// <summary>
        /// Draws active events in list order without changing the list, so later events paint over
        /// earlier ones. Unlike Update, it treats a lngStart of 0 as active. Clearing blnIsTyping
        /// first means only bubbles drawn in this call can keep the typing sound going.
        /// </summary>
        public void Draw(ref SpriteBatch sprSpriteMgr)
        {
            Vector2             vecLabelPosition;
            Rectangle           rctFrame, rctCurrent;
            Texture2D           txtBubble = null;
            bool                blnBubble = false;
            int                 lngCurrentWidth = 0, lngCurrentHeight = 0;
            int                 lngIndex = 0, lngBubbleIndex = 0;
            clsMessageBubble    thrMessage = null;
            clsVanishImage      thrImage = null;
            //Text
            Color               tmpBackColor = Color.White;
            Vector2             tmpPosition = Vector2.Zero;

            ITheatreEvent       thrItem = null;

            //Text typing
            blnIsTyping = false;

            if (0 < lstBubbles.Count)
            {
                lngIndex = 0;
                while (lngIndex < lstEvents.Count)
                {
                    thrItem = lstEvents[lngIndex];
                    if (thrItem.lngStart <= 0)
                    {
                        switch (thrItem.lngType)
                        {
                            case clsAgainstTheDeadGame.cstTheatreEventType.cstMessageBubble:
                                // lngValue03 picks the bubble texture; values past the end fall
                                // back to the last texture.
                                lngBubbleIndex = thrItem.lngValue03; //Bubble type
                                if (lstBubbles.Count <= lngBubbleIndex)
                                    lngBubbleIndex = lstBubbles.Count - 1;
                                txtBubble = lstBubbles[lngBubbleIndex];
                                blnBubble = true;
                                break;
                            case clsAgainstTheDeadGame.cstTheatreEventType.cstVanishingImage:
                                thrImage = null;
                                try
                                {
                                    thrImage = (clsVanishImage)thrItem;
                                }
                                catch { }
                                if (thrImage != null)
                                {
                                    // lngVanishingAnim acts as opacity: below 256 it becomes the
                                    // tint's alpha byte, from 256 up the alpha is left unchanged,
                                    // and at zero or below the image is not drawn.
                                    if (0 < thrImage.lngVanishingAnim) //image is visible
                                    {
                                        if (thrImage.lngVanishingAnim < 256)
                                        {
                                            try
                                            {
                                                tmpBackColor.A = ((byte)thrImage.lngVanishingAnim);
                                            }
                                            catch { }
                                        }
                                        sprSpriteMgr.Draw(thrImage.txtImage, new Vector2(thrImage.lngPositionX, thrImage.lngPositionY), tmpBackColor);
                                    }
                                }
                                break;
                        }

                        if (blnBubble)
                        {
                            thrMessage = null;
                            try
                            {
                                thrMessage = (clsMessageBubble)thrItem;
                            }
                            catch { }
                            if (thrMessage != null)
                            {
                                // While opening, the whole texture is scaled by lngPopAnimation /
                                // cstBubblePopAnimation and centred on the final frame. For a 200
                                // by 100 bubble at half progress it draws 100 by 50 offset by 50
                                // and 25; integer division rounds the sizes down.
                                if (thrMessage.lngPopAnimation < clsAgainstTheDeadGame.cstBubblePopAnimation)
                                {
                                    lngCurrentWidth = thrMessage.lngPopAnimation * thrMessage.oMessage.lngWidth / clsAgainstTheDeadGame.cstBubblePopAnimation;
                                    lngCurrentHeight = thrMessage.lngPopAnimation * thrMessage.lngHeight / clsAgainstTheDeadGame.cstBubblePopAnimation;
                                    rctFrame = new Rectangle(thrMessage.lngPositionX + ((thrMessage.oMessage.lngWidth - lngCurrentWidth) / 2), 
                                                             thrMessage.lngPositionY + ((thrMessage.lngHeight - lngCurrentHeight) / 2),
                                                             lngCurrentWidth, lngCurrentHeight);
                                    sprSpriteMgr.Draw(txtBubble, rctFrame, Color.White);
                                }
                                else
                                {
                                    //Corners
                                    vecLabelPosition = new Vector2(thrMessage.lngPositionX, thrMessage.lngPositionY);
                                    rctCurrent = new Rectangle(0, 0, cstCorner, cstCorner);
                                    //Top Left
                                    sprSpriteMgr.Draw(txtBubble, vecLabelPosition, rctCurrent, Color.White);
                                    //Top Right
                                    vecLabelPosition.X += (thrMessage.oMessage.lngWidth - cstCorner);
                                    rctCurrent.X += (txtBubble.Width - cstCorner);
                                    sprSpriteMgr.Draw(txtBubble, vecLabelPosition, rctCurrent, Color.White);
                                    //Bottom Left
                                    vecLabelPosition.X = thrMessage.lngPositionX;
                                    rctCurrent.X = 0;
                                    vecLabelPosition.Y += (thrMessage.lngHeight - cstCorner);
                                    rctCurrent.Y += (txtBubble.Height - cstCorner);
                                    sprSpriteMgr.Draw(txtBubble, vecLabelPosition, rctCurrent, Color.White);
                                    //Bottom Right
                                    vecLabelPosition.X += (thrMessage.oMessage.lngWidth - cstCorner);
                                    rctCurrent.X += (txtBubble.Width - cstCorner);
                                    sprSpriteMgr.Draw(txtBubble, vecLabelPosition, rctCurrent, Color.White);
                                    //Borders
                                    //Top
                                    rctCurrent.X = cstCorner;
                                    rctCurrent.Y = 0;
                                    rctCurrent.Width = txtBubble.Width - (cstCorner * 2);
                                    rctCurrent.Height = cstCorner;
                                    rctFrame = new Rectangle(thrMessage.lngPositionX + cstCorner, thrMessage.lngPositionY, thrMessage.oMessage.lngWidth - (cstCorner * 2), cstCorner);
                                    sprSpriteMgr.Draw(txtBubble, rctFrame, rctCurrent, Color.White);
                                    //Bottom
                                    rctFrame.Y += (thrMessage.lngHeight - cstCorner);
                                    rctCurrent.Y += (txtBubble.Height - cstCorner);
                                    sprSpriteMgr.Draw(txtBubble, rctFrame, rctCurrent, Color.White);
                                    //Center
                                    rctFrame.Y = thrMessage.lngPositionY + cstCorner;
                                    rctCurrent.Y = cstCorner;
                                    rctFrame.Height = thrMessage.lngHeight - (cstCorner * 2);
                                    rctCurrent.Height = txtBubble.Height - (cstCorner * 2);
                                    sprSpriteMgr.Draw(txtBubble, rctFrame, rctCurrent, Color.White);
                                    //Left
                                    rctCurrent.X = 0;
                                    rctCurrent.Y = cstCorner;
                                    rctCurrent.Width = cstCorner;
                                    rctFrame.X = thrMessage.lngPositionX;
                                    rctFrame.Y = thrMessage.lngPositionY + cstCorner;
                                    rctFrame.Width = cstCorner;
                                    sprSpriteMgr.Draw(txtBubble, rctFrame, rctCurrent, Color.White);
                                    //Right
                                    rctFrame.X += (thrMessage.oMessage.lngWidth - cstCorner);
                                    rctCurrent.X += (txtBubble.Width - cstCorner);
                                    sprSpriteMgr.Draw(txtBubble, rctFrame, rctCurrent, Color.White);
                                    //Text
                                    tmpPosition = new Vector2(thrMessage.lngPositionX + thrMessage.lngTextMargin, thrMessage.lngPositionY + 12);
                                    //Speaker:
                                    if (!string.IsNullOrEmpty(thrMessage.strSpeakerName))
                                    {
                                        // A missing speaker font is replaced with the bubble font
                                        // and stays replaced for later calls.
                                        if (fntBubbleSpeaker == null)
                                            fntBubbleSpeaker = fntBubbleFont;
                                        sprSpriteMgr.DrawString(fntBubbleSpeaker, thrMessage.strSpeakerName + ":", tmpPosition, Color.DarkRed);
                                        tmpPosition.Y += (float)clsAgainstTheDeadGame.cstBubbleTxtRowHeight;
                                    }
                                    //Text of the message
                                    sprSpriteMgr.DrawString(fntBubbleFont, thrMessage.strMessage, tmpPosition, Color.Black);
                                    // Any open, typing bubble switches the flag on for this frame.
                                    if (thrMessage.blnIsTyping)
                                        blnIsTyping = true;
                                }
                            }
                        }
                    }
                    lngIndex++;
                }
            }
        }

    }
}
