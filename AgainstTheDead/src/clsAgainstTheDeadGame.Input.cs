/*
 * Turns the keyboard, mouse and gamepad state of each frame into player actions, menu moves and
 * phase changes, with one handler per screen: play, being held, cutscene, selection menu, sound
 * and turn settings, intro and credits. Play and being-held handlers first call
 * MainKeyboardButtons or MainGamePadButtons, which toggle the controls overlay or open the pause
 * menu, and they skip the rest of the frame when that returns true. Every action fires once per
 * press through shared latch flags, chiefly blnKeyPressed, blnActionPressed and the weapon, turn
 * and release flags. A latch is set when a press is used and cleared only on a later frame once
 * the key or button is up. Because blnKeyPressed is shared by the pause, menu, cutscene and intro
 * handlers, a press that one screen used cannot also act on the next screen.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;

namespace AgainstTheDead {
    public partial class clsAgainstTheDeadGame : Microsoft.Xna.Framework.Game   {
        /// <summary>
        /// Reads keyboard and mouse each frame during play and drives turning, walking, strafing,
        /// the half turn, weapon choice, reload, fire, holster or draw, pick-up and gate opening on
        /// pyrPlayer1, in that order.
        /// </summary>
        private void UpdateGameAttackKeyboardInput() {

            int lngPointingToX = 0;
            int lngPointingToY = 0;
            bool blnMainBefore = false;
            bool blnUnFoldProcessed = false;
            KeyboardState kbdKeyState = Keyboard.GetState();
            MouseState mseState = Mouse.GetState();
            int lngCellPosX = 0;
            int lngCellPosY = 0;
            int lngCellPosZ = 0;
            clsLabGateItem oGate = null;
            int lngGateIndex = 0;

            try {
                // A true result means Escape opened the pause menu this frame, so no movement or
                // action runs and only the strafe value is cleared.
                blnMainBefore = MainKeyboardButtons(kbdKeyState);
                if ((!(blnMainBefore))) {
                    // Fills lngPointingToX with the mouse offset from the display center, clamped
                    // to plus or minus lngDisplayCenterX.
                    MainKeyboardPointer(mseState, ref lngPointingToX, ref lngPointingToY);
                    // Integer division makes a proportional turn with a small dead zone near the
                    // center. If lngTurnDegrees were 10 and lngDisplayCenterX 400, an offset of
                    // 200 gives -2000 / 400 = -5, and an offset of 30 gives -300 / 400, which
                    // truncates to 0, so there is no turn. The sign is flipped, so a pointer right
                    // of center gives a negative magnitude.
                    lngTurnMagnitude = ((((lngPointingToX * -1) * lngTurnDegrees) / lngDisplayCenterX));
                    if ((!(lngTurnMagnitude == 0))) 
                        pyrPlayer1.Turn(ref dirMgrHelper, lngTurnMagnitude);
                    // Keys 38 and 40 are Up and Down. WalkFrnt is called only when the player is
                    // not already walking forward (lngIsWalking above 0) with its animation
                    // running, so holding the key does not restart the walk every frame.
                    if ((kbdKeyState.IsKeyDown(((Keys)(38))))) {
                        if (((!((0 < pyrPlayer1.pptPlayer.lngIsWalking)) || (!(pyrPlayer1.pptPlayer.blnAnimationActive))))) {
                            pyrPlayer1.WalkFrnt();
                        }
                    }
                    else  {
                        if ((kbdKeyState.IsKeyDown(((Keys)(40))))) {
                            // Same guard for walking backward, which is marked by a negative
                            // lngIsWalking.
                            if (((!((0 > pyrPlayer1.pptPlayer.lngIsWalking)) || (!(pyrPlayer1.pptPlayer.blnAnimationActive))))) {
                                pyrPlayer1.WalkBack();
                            }
                        }
                        else {
                            // With neither key held, Stand is called only while some walk is in
                            // progress, that is while lngIsWalking is not 0.
                            if ((!(pyrPlayer1.pptPlayer.lngIsWalking == 0))) 
pyrPlayer1.Stand();
                        }
                    }
                    // The strafe value is cleared every frame so strafing stops as soon as no side
                    // key is held; the calls below set it again while a key is down.
                    pyrPlayer1.pptPlayer.dblMoveSide = 0;
                    // Keys 39 and 37 are Right and Left and strafe at a fixed 0.8 speed. Right
                    // wins when both are held. WalkSideStop runs only while an animation is
                    // active.
                    if ((kbdKeyState.IsKeyDown(((Keys)(39))))) 
pyrPlayer1.WalkSideRgt(0.8f);
                    else  if ((kbdKeyState.IsKeyDown(((Keys)(37))))) 
pyrPlayer1.WalkSideLft(0.8f);
                    else  if ((pyrPlayer1.pptPlayer.blnAnimationActive)) 
pyrPlayer1.WalkSideStop();
                    // The right mouse button turns the player 180 degrees once per press;
                    // blnKeyTurn180Pressed blocks further turns until the button is released.
                    if ((mseState.RightButton == ButtonState.Pressed)) {
                        if ((!(blnKeyTurn180Pressed))) {
                            pyrPlayer1.Turn180();
                            blnKeyTurn180Pressed = true;
                        }
                    }
                    else 
blnKeyTurn180Pressed = false;
                    // Keys 219 and 221 are the open and close bracket keys and step the belt
                    // selection down or up once per press. The latch clears only when both keys
                    // are up.
                    if ((!(blnChangeWeaponPressed))) {
                        if ((kbdKeyState.IsKeyDown(((Keys)(219))))) {
                            blnChangeWeaponPressed = true;
                            bltWeaponBelt.DecWeaponIndex();
                        }
                        else  if ((kbdKeyState.IsKeyDown(((Keys)(221))))) {
                            blnChangeWeaponPressed = true;
                            bltWeaponBelt.IncWeaponIndex();
                        }
                    }
                    else  {
                        if (((!(kbdKeyState.IsKeyDown(((Keys)(219))))) 
                                    && (!(kbdKeyState.IsKeyDown(((Keys)(221))))))) 
blnChangeWeaponPressed = false;
                    }
                    // Reload (163 Right Control or 165 Right Alt), fire (left button) and switch
                    // (middle button) are exclusive in that priority order. With no weapon drawn
                    // (lngDrawnWeaponIndex below 0), reload or fire instead sets
                    // blnUnFoldProcessed, so the belt's selected weapon is drawn further down.
                    if ((kbdKeyState.IsKeyDown(((Keys)(163))) || kbdKeyState.IsKeyDown(((Keys)(165))))) {
                        if ((!((0 > pyrPlayer1.lngDrawnWeaponIndex)))) 
pyrPlayer1.Reload(false, ref libAnimations);
                        else 
blnUnFoldProcessed = true;
                    }
                    else  if ((mseState.LeftButton == ButtonState.Pressed)) {
                        if ((!((0 > pyrPlayer1.lngDrawnWeaponIndex)))) 
pyrPlayer1.Fire(ref libAnimations);
                        else 
blnUnFoldProcessed = true;
                    }
                    else  if ((mseState.MiddleButton == ButtonState.Pressed)) {
                        // The middle button switches only when the belt selection differs from the
                        // weapon in hand, so holding it does not restart the change every frame.
                        if ((!(bltWeaponBelt.lngDrawWeaponIndex == pyrPlayer1.lngDrawnWeaponIndex))) {
                            pyrPlayer1.ChangeWeapon(bltWeaponBelt.lngDrawWeaponIndex, ref libAnimations);
                        }
                    }
                    // Key 161 is Right Shift. With a weapon drawn, its index is first saved as the
                    // belt selection so a later draw brings back the same weapon, then
                    // ChangeWeapon(-1) puts it away. With none drawn, the press asks for a draw
                    // instead.
                    if ((!(blnDrawWeaponPressed))) {
                        if ((kbdKeyState.IsKeyDown(((Keys)(161))))) {
                            blnDrawWeaponPressed = true;
                            if ((!((0 > pyrPlayer1.lngDrawnWeaponIndex)))) {
                                bltWeaponBelt.lngDrawWeaponIndex = pyrPlayer1.lngDrawnWeaponIndex;
                                blnUnFoldSkipCheck = true;
                                pyrPlayer1.ChangeWeapon(-1, ref libAnimations);
                            }
                            else 
blnUnFoldProcessed = true;
                        }
                    }
                    else  
                        if ((!((kbdKeyState.IsKeyDown(((Keys)(161))))))) 
blnDrawWeaponPressed = false;
                    // Any draw requested above this frame, by reload, fire or Right Shift, is
                    // carried out here from the belt selection.
                    if (blnUnFoldProcessed) {
                        pyrPlayer1.ChangeWeapon(bltWeaponBelt.lngDrawWeaponIndex, ref libAnimations);
                    }
                    // Key 13 is Enter. Picking up an item comes first, and only if none is in
                    // reach is a gate ahead tried. blnActionPressed is set only when one of them
                    // succeeds, so holding Enter with nothing in reach tries again every frame.
                    if ((!(blnActionPressed))) {
                        if ((kbdKeyState.IsKeyDown(((Keys)(13))))) {
                            // TryPick returns a negative value when nothing can be picked at the
                            // player's position.
                            if ((!((0 > pitPickItems.TryPick(pyrPlayer1.pptPlayer.vecPosition))))) {
                                pyrPlayer1.PickUp();
                                blnActionPressed = true;
                            }
                            if ((!(blnActionPressed))) {
                                // Probes a point 1.5 times lngLengthAdjustFront along vecDirection
                                // from the player. For example, with lngLengthAdjustFront 2 and a
                                // direction of length 1, the probe is 3 units ahead, and the map
                                // turns it into cell coordinates.
                                lbrWorldMap.IdentifyCellPosition((pyrPlayer1.pptPlayer.vecPosition + (1.5f * pyrPlayer1.pptPlayer.lngLengthAdjustFront * pyrPlayer1.pptPlayer.vecDirection)), out lngCellPosX, out lngCellPosY, out lngCellPosZ);
                                // The gate is looked up only when the probed cell's Z is below the
                                // player's lab Z, and then at Z + 1; otherwise no gate counts as
                                // found.
                                if ((lngCellPosZ < pyrPlayer1.pptPlayer.lngLabPositionZ)) 
oGate = gteLabGateMgr.FindGate(lngCellPosX, lngCellPosY, (lngCellPosZ + 1), ref lngGateIndex);
                                else 
oGate = null;
                                // OpenGate receives the gate's key level, and the action latch is
                                // set whatever OpenGate then does.
                                if ((!(oGate == null))) {
                                    pyrPlayer1.OpenGate(oGate.lngKeyLevel);
                                    blnActionPressed = true;
                                }
                            }
                        }
                    }
                    else  
                        if ((!((kbdKeyState.IsKeyDown(((Keys)(13))))))) 
blnActionPressed = false;
                }
                else 
                    pyrPlayer1.pptPlayer.dblMoveSide = 0;
            }
            catch ( Exception ex) {
                 // An exception ends this frame's input handling at the step that failed; its
                 // message is kept only in this local.
                 string strMessage = ex.Message;
            }
        }
        /// <summary>
        /// While the player is held, the only action is breaking free with key 163, Right Control,
        /// once per press; pause and the controls toggle still work through MainKeyboardButtons.
        /// </summary>
        private void UpdateGameHoldKeyboardInput()  {

            bool blnMainBefore = false;
            KeyboardState kbdKeyState = Keyboard.GetState();

            try {
                blnMainBefore = MainKeyboardButtons(kbdKeyState);
                if ((!(blnMainBefore))) {
                    if ((kbdKeyState.IsKeyDown(((Keys)(163))))) {
                        if ((!(blnReleaseHoldKeyPressed))) {
                            pyrPlayer1.ReleaseHold();
                            blnReleaseHoldKeyPressed = true;
                        }
                    }
                    else  
blnReleaseHoldKeyPressed = false;
                } 
                // The strafe value is cleared on every frame in this state, paused or not, so no
                // sideways movement carries over from the attack state.
                pyrPlayer1.pptPlayer.dblMoveSide = 0;
            }
            catch ( Exception ex) {
                 string strMessage = ex.Message;
            }
        }
        /// <summary>
        /// During a cutscene, the confirm key moves to the scene given by thrInput.lngNextOk.
        /// Nothing happens while thrInput is null. The key must be released before it can advance
        /// again, and before a menu that opens meanwhile reads it.
        /// </summary>
        private void UpdateGameTheatreKeyboardInput()  {
            KeyboardState kbdKeyState = Keyboard.GetState();

            // Unlike the other latches, this one is cleared as soon as Enter is up, even if
            // thrInput was null when it was pressed.
            if ((!(blnActionPressed))) {
                if ((kbdKeyState.IsKeyDown(((Keys)(13))))) 
                    if ((!(oTheatreMgr.thrInput == null))) {
                        TheatreSubPlay(oTheatreMgr.thrInput.lngNextOk, true);
                        blnActionPressed = true;
                        blnKeyPressed = true;
                    }
            }
            else  if ((!((kbdKeyState.IsKeyDown(((Keys)(13))))))) {
                blnActionPressed = false;
            }
        }
        /// <summary>
        /// Handles the two keys shared by the play states: 67 (C) toggles the controls overlay and
        /// 27 (Escape) opens the pause menu. Returns true only on the frame Escape is taken.
        /// </summary>
        private bool MainKeyboardButtons(KeyboardState kbdKeyState) {

            bool blnMainBefore = false;

            try {
                // Both keys use the shared blnKeyPressed latch, so a press already used by a menu
                // or cutscene is not taken again here.
                if ((!(blnKeyPressed))) {
                    if ((kbdKeyState.IsKeyDown(((Keys)(67))))) {
                        blnKeyPressed = true;
                        blnShowControls = !blnShowControls;
                    }
                    else  if ((kbdKeyState.IsKeyDown(((Keys)(27))))) {
                        blnKeyPressed = true;
                        blnMainBefore = true;
                        // The pause menu is loaded only when no window is open, which keeps an
                        // existing window in place; the frame still counts as paused.
                        if ((oMyCurrentWnd == null)) {
                            lngMenuPhase = cstMenuPhase.cstPause;
                            oMyCurrentWnd = LoadMenu();
                        }
                    }
                }
                else 
                    if ((!(kbdKeyState.IsKeyDown(((Keys)(67)))))) {
                        if ((!(kbdKeyState.IsKeyDown(((Keys)(27)))))) {
                             blnKeyPressed = false;
                        }
                    }
            }
            catch ( Exception ex) {
                 strErrors = ex.Message;
            }
             return blnMainBefore;
        }
        /// <summary>
        /// Turns the mouse position into an offset from the display center, with X positive to the
        /// right and Y positive upward, and stores it in vecPointingTo as well as in the two ref
        /// values.
        /// </summary>
        private void MainKeyboardPointer(MouseState mseState, ref int lngPointingToX, ref int lngPointingToY)  {
            try {

                // The mouse X plus 10 is measured against Window.ClientBounds.X. At or left of
                // that edge the offset is pinned to -lngDisplayCenterX; otherwise it is never
                // smaller, so the range is -lngDisplayCenterX to lngDisplayCenterX.
                if ((!((mseState.X + 10) > Window.ClientBounds.X))) 
                    lngPointingToX = -lngDisplayCenterX;
                else  {
                    // For example, with ClientBounds.X 0, lngDisplayCenterX 400 and mouse X 590,
                    // the offset is 600 - 0 - 400 = 200; a mouse X of 900 gives 510, which is
                    // clamped to 400.
                    lngPointingToX = (mseState.X + 10 - Window.ClientBounds.X) - lngDisplayCenterX;
                    if ((lngDisplayCenterX < lngPointingToX)) 
                        lngPointingToX = lngDisplayCenterX;
                }
                // Y is flipped so that up is positive: at or above the top edge it is
                // lngDisplayCenterY, and further down it falls until it is clamped at
                // -lngDisplayCenterY.
                if ((!((mseState.Y + 10) > Window.ClientBounds.Y))) {
                    lngPointingToY = lngDisplayCenterY;
                }
                else  {
                    // For example, with ClientBounds.Y 0 and lngDisplayCenterY 300, mouse Y 190
                    // gives 300 - 200 = 100, and mouse Y 800 gives -510, which is clamped to -300.
                    lngPointingToY = (lngDisplayCenterY - ((mseState.Y + 10) - Window.ClientBounds.Y));
                    if ((!((lngPointingToY > (-lngDisplayCenterY))))) 
                        lngPointingToY = -lngDisplayCenterY;
                }

                // Any exception is swallowed, so the ref values and vecPointingTo may keep their
                // earlier values.
                vecPointingTo.X = lngPointingToX;
                vecPointingTo.Y = lngPointingToY;
            }
            catch {
            }
        }
        /// <summary>
        /// Drives the open selection window from the keyboard. Up and Down (38, 40) move the
        /// selection only when the window's type is a select menu; Enter accepts and Escape goes
        /// back for any window type. Each action plays its own sound.
        /// </summary>
        private void UpdateMenuKeyboardInput()  {

            KeyboardState kbdKeyState = Keyboard.GetState();
            MouseState mseState = Mouse.GetState();
            clsMenu oMyMenu = null;
            bool blnMainAfter = false;

            if ((!(oMyCurrentWnd == null))) {
                if ((!(blnKeyPressed))) {
                    // The explicit cast throws if the window is not a clsMenu; the empty catch
                    // then leaves oMyMenu null, and the null check skips the arrow keys.
                    if ((oMyCurrentWnd.lngType == cstQuickWndType.cstSelectMenu)) {
                        try {
                            oMyMenu = (clsMenu)oMyCurrentWnd;
                        }
                        catch {
                        }

                        if ((!(oMyMenu == null))) {
                            if ((kbdKeyState.IsKeyDown(((Keys)(38))))) {
                                blnKeyPressed = true;
                                oMyMenu.SelectedUp();
                                blnMainAfter = true;
                                try {
                                    sndClave.Play();
                                }
                                catch {
                                }
                            }
                            else  if ((kbdKeyState.IsKeyDown(((Keys)(40))))) {
                                blnKeyPressed = true;
                                oMyMenu.SelectedDown();
                                blnMainAfter = true;
                                try {
                                    sndClave.Play();
                                }
                                catch {
                                }
                            }
                        }
                    }
                    // blnMainAfter keeps Enter or Escape from also acting on a frame where an
                    // arrow key moved the selection.
                    if ((!(blnMainAfter))) {
                        if ((kbdKeyState.IsKeyDown(((Keys)(13))))) {
                            blnKeyPressed = true;
                            oMyCurrentWnd.blnAcceptChoice = true;
                            try {
                                sndTambourine.Play();
                            }
                            catch {
                            }
                        }
                        else  if ((kbdKeyState.IsKeyDown(((Keys)(27))))) {
                            blnKeyPressed = true;
                            oMyCurrentWnd.blnBack = true;
                            try {
                                sndShaker.Play();
                            }
                            catch {
                            }
                        }
                        else {
                            // No handled key is down, so the latch stays clear and the next press
                            // is read at once.
                            blnKeyPressed = false;
                        }
                    }
                }
                else {
                    // Release check: the latch stays set while any key other than Keys.None (value
                    // 0) is down, so every key, not just the handled ones, must be let go before
                    // the next action. An empty list clears it directly.
                    Keys[] KeyList = kbdKeyState.GetPressedKeys();
                    if (KeyList.Length == 0)
                        blnKeyPressed = false;
                    else {
                        blnKeyPressed = false;
                        foreach (var lngIndex in KeyList) {
                            if (!(lngIndex == ((Keys)0))) {
                                blnKeyPressed = true;
                                break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// On the intro screen Enter moves to the main menu and reads the ini file, and Escape
        /// exits the game; no latch is checked, so a held key acts on every frame.
        /// </summary>
        private void UpdateGraphicIntroKeyboardInput()  {
            KeyboardState kbdKeyState = Keyboard.GetState();

            if ((kbdKeyState.IsKeyDown(((Keys)(13))))) {
                lngGamePhase = cstGamePhase.cstMainMenu;
                // Setting the shared latch stops the main menu from taking this same Enter press
                // as an accept.
                blnKeyPressed = true;
                try {
                    sndTambourine.Play();
                }
                catch {
                }
                // ReadIniFile reports failure by returning false and writing its message to
                // strErrors, which gets an "Error: " prefix here.
                if ((!(ReadIniFile(ref strErrors)))) {
                    strErrors = "Error: " + strErrors;
                } 
            }
            else  if ((kbdKeyState.IsKeyDown(((Keys)(27))))) {
                Exit();
            }
        }
        /// <summary>
        /// Works like UpdateMenuKeyboardInput for the sound settings window. Left and Right (37,
        /// 39) also change a setting and copy the window's music volume to MediaPlayer.Volume right
        /// away, while Up and Down only move the selection.
        /// </summary>
        private void UpdateSoundCtrlKeyboardInput()  {

            KeyboardState kbdKeyState = Keyboard.GetState();
            clsWndSoundCtrl wndSoundCtrl = null;
            bool blnMainAfter = false;

            if ((!(oMyCurrentWnd == null))) {
                if ((!(blnKeyPressed))) {
                    if ((oMyCurrentWnd.lngType == cstQuickWndType.cstWndSoundCtrl)) {
                        try {
                            wndSoundCtrl = (clsWndSoundCtrl)oMyCurrentWnd;
                        }
                        catch {
                        }

                        if ((!(wndSoundCtrl == null))) {
                            if ((kbdKeyState.IsKeyDown(((Keys)(37))))) {
                                blnKeyPressed = true;
                                wndSoundCtrl.SelectedLeft();
                                blnMainAfter = true;
                                try {
                                    // The volume is applied on every Left or Right press,
                                    // whichever row is selected, so the music follows the window's
                                    // dblMusicVolume at once.
                                    MediaPlayer.Volume = wndSoundCtrl.dblMusicVolume;
                                    sndClave.Play();
                                }
                                catch {
                                }
                            }
                            else  if ((kbdKeyState.IsKeyDown(((Keys)(39))))) {
                                blnKeyPressed = true;
                                wndSoundCtrl.SelectedRight();
                                blnMainAfter = true;
                                try {
                                    MediaPlayer.Volume = wndSoundCtrl.dblMusicVolume;
                                    sndClave.Play();
                                }
                                catch {
                                }
                            }
                            else  if ((kbdKeyState.IsKeyDown(((Keys)(40))))) {
                                blnKeyPressed = true;
                                wndSoundCtrl.SelectedDown();
                                blnMainAfter = true;
                                sndClave.Play();
                            }
                            else  if ((kbdKeyState.IsKeyDown(((Keys)(38))))) {
                                blnKeyPressed = true;
                                wndSoundCtrl.SelectedUp();
                                blnMainAfter = true;
                                sndClave.Play();
                            }
                        }
                    }
                    if ((!(blnMainAfter))) {
                        if ((kbdKeyState.IsKeyDown(((Keys)(13))))) {
                            blnKeyPressed = true;
                            oMyCurrentWnd.blnAcceptChoice = true;
                            try {
                                sndTambourine.Play();
                            }
                            catch {
                            }
                        }
                        else  if ((kbdKeyState.IsKeyDown(((Keys)(27))))) {
                            blnKeyPressed = true;
                            oMyCurrentWnd.blnBack = true;
                            try {
                                sndShaker.Play();
                            }
                            catch {
                            }
                        }
                        else {
                            blnKeyPressed = false;
                        }
                    }
                }
                else {
                    Keys[] KeyList = kbdKeyState.GetPressedKeys();
                    if (KeyList.Length == 0)
                        blnKeyPressed = false;
                    else {
                        blnKeyPressed = false;
                        foreach (var lngIndex in KeyList) {
                            if (!(lngIndex == ((Keys)0))) {
                                blnKeyPressed = true;
                                break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Works like the sound settings handler for the turn settings window, with Left, Right,
        /// Down and Up passed to the window's selection methods and no setting applied here.
        /// </summary>
        private void UpdateTurnCtrlKeyboardInput()  {

            KeyboardState kbdKeyState = Keyboard.GetState();
            clsWndTurnCtrl wndTurnCtrl = null;
            bool blnMainAfter = false;

            if ((!(oMyCurrentWnd == null))) {
                if ((!(blnKeyPressed))) {
                    if ((oMyCurrentWnd.lngType == cstQuickWndType.cstWndTurnCtrl)) {
                        try {
                            wndTurnCtrl = (clsWndTurnCtrl)oMyCurrentWnd;
                        }
                        catch {
                        }

                        if ((!(wndTurnCtrl == null))) {
                            if ((kbdKeyState.IsKeyDown(((Keys)(37))))) {
                                blnKeyPressed = true;
                                wndTurnCtrl.SelectedLeft();
                                blnMainAfter = true;
                                sndClave.Play();
                            }
                            else  if ((kbdKeyState.IsKeyDown(((Keys)(39))))) {
                                blnKeyPressed = true;
                                wndTurnCtrl.SelectedRight();
                                blnMainAfter = true;
                                sndClave.Play();
                            }
                            else  if ((kbdKeyState.IsKeyDown(((Keys)(40))))) {
                                blnKeyPressed = true;
                                wndTurnCtrl.SelectedDown();
                                blnMainAfter = true;
                                sndClave.Play();
                            }
                            else  if ((kbdKeyState.IsKeyDown(((Keys)(38))))) {
                                blnKeyPressed = true;
                                wndTurnCtrl.SelectedUp();
                                blnMainAfter = true;
                                sndClave.Play();
                            }
                        }
                    }
                    if ((!(blnMainAfter))) {
                        if ((kbdKeyState.IsKeyDown(((Keys)(13))))) {
                            blnKeyPressed = true;
                            oMyCurrentWnd.blnAcceptChoice = true;
                            try {
                                sndTambourine.Play();
                            }
                            catch {
                            }
                        }
                        else  if ((kbdKeyState.IsKeyDown(((Keys)(27))))) {
                            blnKeyPressed = true;
                            oMyCurrentWnd.blnBack = true;
                            try {
                                sndShaker.Play();
                            }
                            catch {
                            }
                        }
                        else {
                            blnKeyPressed = false;
                        }
                    }
                }
                else {
                    Keys[] KeyList = kbdKeyState.GetPressedKeys();
                    if (KeyList.Length == 0)
                        blnKeyPressed = false;
                    else {
                        blnKeyPressed = false;
                        foreach (var lngIndex in KeyList) {
                            if (!(lngIndex == ((Keys)0))) {
                                blnKeyPressed = true;
                                break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// On the credits screen, either Enter or Escape sets blnExitCredits once per press. The
        /// latch is released with the same any-key check as the menus.
        /// </summary>
        private void UpdateCreditsKeyboardInput()  {
            KeyboardState kbdKeyState = Keyboard.GetState();

            if ((!(blnKeyPressed))) {
                if ((kbdKeyState.IsKeyDown(((Keys)(13))) || kbdKeyState.IsKeyDown(((Keys)(27))))) {
                    blnExitCredits = true;
                    blnKeyPressed = true;
                    try {
                        sndTambourine.Play();
                    }
                    catch {
                    }
                }
            }
            else {
                Keys[] KeyList = kbdKeyState.GetPressedKeys();
                if (KeyList.Length == 0)
                    blnKeyPressed = false;
                else {
                    blnKeyPressed = false;
                    foreach (var lngIndex in KeyList) {
                        if (!(lngIndex == ((Keys)0))) {
                            blnKeyPressed = true;
                            break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Does the same job as UpdateGameAttackKeyboardInput from the gamepad of
        /// lngControllingPlayer. The right stick turns, the left stick walks and strafes, Y turns
        /// around, the D-pad picks and switches weapons, X reloads, the right trigger fires, the
        /// right shoulder holsters or draws and A picks up or opens gates.
        /// </summary>
        private void UpdateGameAttackGamePadInput()  {

            float dblPointingToX = 0;
            int lngPointingToY = 0;
            bool blnMainBefore = false;
            bool blnUnFoldProcessed = false;
            GamePadState gpdState = GamePad.GetState(lngControllingPlayer);
            int lngCellPosX = 0;
            int lngCellPosY = 0;
            int lngCellPosZ = 0;
            clsLabGateItem oGate = null;
            int lngGateIndex = 0;
            float dblLeftStickX = 0;
            int lngLeftStickStepY = 0;
            string strMessage = "";

            try {
                // A true result means Start, a lost connection or an inactive window paused the
                // game this frame.
                blnMainBefore = MainGamePadButtons(gpdState);
                if ((!(blnMainBefore))) {
                    MainGamePadPointer(gpdState, ref dblPointingToX, ref lngPointingToY);
                    SecondGamePadPointerBin(gpdState, ref dblLeftStickX, ref lngLeftStickStepY);
                    // The stick X, from -1 to 1, is scaled by the turn step and truncated. If
                    // lngTurnDegrees were 10, a stick X of 0.35 gives (int)(-3.5) = -3, and any
                    // value whose product stays under 1 in size gives no turn.
                    lngTurnMagnitude = (int)(dblPointingToX * -lngTurnDegrees);
                    if ((!(lngTurnMagnitude == 0))) {
                        pyrPlayer1.Turn(ref dirMgrHelper, lngTurnMagnitude);
                    }
                    // lngLeftStickStepY holds the forward/back direction from the left stick: 1, -1, or
                    // 0 inside the dead zone.
                    if ((lngLeftStickStepY == 1)) {
                        if (((!((0 < pyrPlayer1.pptPlayer.lngIsWalking)) || (!(pyrPlayer1.pptPlayer.blnAnimationActive))))) {
                            pyrPlayer1.WalkFrnt();
                        }
                    }
                    else  {
                        if ((lngLeftStickStepY == -1)) {
                            if (((!((0 > pyrPlayer1.pptPlayer.lngIsWalking)) || (!(pyrPlayer1.pptPlayer.blnAnimationActive))))) {
                                pyrPlayer1.WalkBack();
                            }
                        }
                        else {
                            if ((!(pyrPlayer1.pptPlayer.lngIsWalking == 0))) {
                                pyrPlayer1.Stand();
                            }
                        }
                    }
                    pyrPlayer1.pptPlayer.dblMoveSide = 0;
                    // dblLeftStickX holds the left stick X, or 0 inside the dead zone. Its sign
                    // picks the strafe direction and the value is passed through as the speed.
                    if ((0F < dblLeftStickX)) 
pyrPlayer1.WalkSideRgt(dblLeftStickX);
                    else  if ((dblLeftStickX < 0F)) 
pyrPlayer1.WalkSideLft(dblLeftStickX);
                    else  if ((pyrPlayer1.pptPlayer.blnAnimationActive)) 
pyrPlayer1.WalkSideStop();
                    // Y turns the player 180 degrees once per press, sharing the latch with the
                    // mouse right button.
                    if ((gpdState.Buttons.Y == ButtonState.Pressed)) {
                        if ((!(blnKeyTurn180Pressed))) {
                            pyrPlayer1.Turn180();
                            blnKeyTurn180Pressed = true;
                        }
                    }
                    else 
blnKeyTurn180Pressed = false;
                    if ((!(blnChangeWeaponPressed))) {
                        if ((gpdState.DPad.Left == ButtonState.Pressed)) {
                            blnChangeWeaponPressed = true;
                            bltWeaponBelt.DecWeaponIndex();
                        }
                        else  if ((gpdState.DPad.Right == ButtonState.Pressed)) {
                            blnChangeWeaponPressed = true;
                            bltWeaponBelt.IncWeaponIndex();
                        }
                    }
                    else  {
                        if (((!(gpdState.DPad.Left == ButtonState.Pressed)) 
                                    && (!(gpdState.DPad.Right == ButtonState.Pressed)))) 
blnChangeWeaponPressed = false;
                    }
                    // X (reload), the right trigger (fire, once past cstTriggerPulled) and D-pad
                    // Down (switch) have the same priority and the same draw-when-empty rule as
                    // the keyboard version.
                    if ((gpdState.Buttons.X == ButtonState.Pressed)) {
                        if ((!((0 > pyrPlayer1.lngDrawnWeaponIndex)))) {
pyrPlayer1.Reload(false, ref libAnimations);
}
                        else 
blnUnFoldProcessed = true;
                    }
                    else  if ((cstTriggerPulled < gpdState.Triggers.Right)) {
                        if ((!((0 > pyrPlayer1.lngDrawnWeaponIndex)))) {
pyrPlayer1.Fire(ref libAnimations);
}
                        else 
blnUnFoldProcessed = true;
                    }
                    else if ((gpdState.DPad.Down == ButtonState.Pressed)) {
                        if ((!(bltWeaponBelt.lngDrawWeaponIndex == pyrPlayer1.lngDrawnWeaponIndex))) {
                            pyrPlayer1.ChangeWeapon(bltWeaponBelt.lngDrawWeaponIndex, ref libAnimations);
                        }
                    }
                    // The right shoulder holsters the drawn weapon or asks for a draw, once per
                    // press.
                    if ((!(blnDrawWeaponPressed))) {
                        if ((gpdState.Buttons.RightShoulder == ButtonState.Pressed)) {
                            blnDrawWeaponPressed = true;
                            if ((!((0 > pyrPlayer1.lngDrawnWeaponIndex)))) {
                                bltWeaponBelt.lngDrawWeaponIndex = pyrPlayer1.lngDrawnWeaponIndex;
                                blnUnFoldSkipCheck = true;
                                pyrPlayer1.ChangeWeapon(-1, ref libAnimations);
                            }
                            else 
blnUnFoldProcessed = true;
                        }
                    }
                    else  
                        if ((!((gpdState.Buttons.RightShoulder == ButtonState.Pressed)))) 
blnDrawWeaponPressed = false;
                    if (blnUnFoldProcessed) {
                        pyrPlayer1.ChangeWeapon(bltWeaponBelt.lngDrawWeaponIndex, ref libAnimations);
                    }
                    // A repeats the keyboard Enter logic: pick up if possible, otherwise open a
                    // gate found in the cell just ahead on the level below.
                    if ((!(blnActionPressed))) {
                        if ((gpdState.Buttons.A == ButtonState.Pressed)) {
                            if ((!((0 > pitPickItems.TryPick(pyrPlayer1.pptPlayer.vecPosition))))) {
                                pyrPlayer1.PickUp();
                                blnActionPressed = true;
                            }
                            if ((!(blnActionPressed))) {
                                lbrWorldMap.IdentifyCellPosition((pyrPlayer1.pptPlayer.vecPosition + (1.5f * pyrPlayer1.pptPlayer.lngLengthAdjustFront * pyrPlayer1.pptPlayer.vecDirection)), out lngCellPosX, out lngCellPosY, out lngCellPosZ);
                                if ((lngCellPosZ < pyrPlayer1.pptPlayer.lngLabPositionZ)) {
                                    oGate = gteLabGateMgr.FindGate(lngCellPosX, lngCellPosY, (lngCellPosZ + 1), ref lngGateIndex);
                                }
                                else 
oGate = null;
                                if ((!(oGate == null))) {
                                    pyrPlayer1.OpenGate(oGate.lngKeyLevel);
                                    blnActionPressed = true;
                                }
                            }
                        }
                    }
                    else  
                        if ((!((gpdState.Buttons.A == ButtonState.Pressed)))) 
blnActionPressed = false;
                }
                else 
                    pyrPlayer1.pptPlayer.dblMoveSide = 0;
            }
            catch ( Exception ex) {
                 // An exception ends this frame's gamepad handling; the message stays in this
                 // local.
                 strMessage = ex.Message;
            }
        }
        /// <summary>
        /// Gamepad counterpart of UpdateGameHoldKeyboardInput: B breaks the hold once per press,
        /// and the strafe value is cleared on every frame.
        /// </summary>
        private void UpdateGameHoldGamePadInput()  {

            bool blnMainBefore = false;
            GamePadState gpdState = GamePad.GetState(lngControllingPlayer);
            string strMessage = "";

            try {
                blnMainBefore = MainGamePadButtons(gpdState);
                if ((!(blnMainBefore))) {
                    if ((gpdState.Buttons.B == ButtonState.Pressed)) {
                        if ((!(blnReleaseHoldKeyPressed))) {
                            pyrPlayer1.ReleaseHold();
                            blnReleaseHoldKeyPressed = true;
                        }
                    }
                    else 
blnReleaseHoldKeyPressed = false;
                }
                pyrPlayer1.pptPlayer.dblMoveSide = 0;
            }
            catch ( Exception ex) {
                 strMessage = ex.Message;
            }
        }
        /// <summary>
        /// Gamepad counterpart of UpdateGameTheatreKeyboardInput, with A as the confirm button and
        /// the same latches.
        /// </summary>
        private void UpdateGameTheatreGamePadInput()  {

            GamePadState gpdState = GamePad.GetState(lngControllingPlayer);

            if ((!(blnActionPressed))) {
                if ((gpdState.Buttons.A == ButtonState.Pressed)) {
                    if ((!(oTheatreMgr.thrInput == null))) {
                        TheatreSubPlay(oTheatreMgr.thrInput.lngNextOk, true);
                        blnActionPressed = true;
                        blnKeyPressed = true;
                    } 
                }
            }
            else  
                if ((!((gpdState.Buttons.A == ButtonState.Pressed)))) {
                    blnActionPressed = false;
                }
        }
        /// <summary>
        /// Gamepad counterpart of MainKeyboardButtons: Back toggles the controls overlay, and
        /// Start, a disconnected pad or an inactive game window opens the pause menu and returns
        /// true.
        /// </summary>
        private bool MainGamePadButtons(GamePadState gpdState)  {

            bool blnMainBefore = false;

            try {
                if ((!(blnKeyPressed))) {
                    if ((gpdState.Buttons.Back == ButtonState.Pressed)) {
                        blnKeyPressed = true;
                        blnShowControls = !blnShowControls;
                    }
                    else if ((((gpdState.Buttons.Start == ButtonState.Pressed) 
                                || ((gpdState.IsConnected == false) || (IsActive == false))))) {
                        // Like Escape on the keyboard, this loads the pause menu only when no
                        // window is open.
                        blnKeyPressed = true;
                        blnMainBefore = true;
                        if ((oMyCurrentWnd == null)) {
                            lngMenuPhase = cstMenuPhase.cstPause;
                            oMyCurrentWnd = LoadMenu();
                        }
                    }
                }
                else 
                    if ((gpdState.Buttons.Back != ButtonState.Pressed)) {
                        // The latch clears once both Back and Start are up, whatever the
                        // connection state.
                        if ((gpdState.Buttons.Start != ButtonState.Pressed)) {
                             blnKeyPressed = false;
                        }
                    }
            }
            catch ( Exception ex) {
                 strErrors = ex.Message;
            }
             return blnMainBefore;
        }
        /// <summary>
        /// Passes the raw right stick X (-1 to 1) back for turning and scales both axes by the
        /// display center into vecPointingTo. For example, X 0.5 with lngDisplayCenterX 400 gives
        /// 200; stick up gives positive Y, as the mouse does.
        /// </summary>
        private void MainGamePadPointer(GamePadState gpdState, ref float dblPointingToX, ref int lngPointingToY)  {
            try {
                dblPointingToX = gpdState.ThumbSticks.Right.X;
                vecPointingTo.X = dblPointingToX * lngDisplayCenterX;
                vecPointingTo.Y = gpdState.ThumbSticks.Right.Y * lngDisplayCenterY;
                lngPointingToY = (int)vecPointingTo.Y;
            }
            catch {
            }
        }
        /// <summary>
        /// Reduces the left stick to movement input: Y becomes 1, -1 or 0, and X is either its raw
        /// value or 0, each measured against the cstLftThumbStickZero dead zone. Both outputs are
        /// reset to 0 first, so a swallowed exception leaves no movement.
        /// </summary>
        private void SecondGamePadPointerBin(GamePadState gpdState, ref float dblPointingToX, ref int lngPointingToY)  {
            float dblLookTemp = 0;

            try {
                dblPointingToX = 0;
                lngPointingToY = 0;
                dblLookTemp = gpdState.ThumbSticks.Left.Y;
                // The inequalities are strict, so a reading exactly equal to the threshold counts
                // as outside the dead zone. If the threshold were 0.25, Y 0.25 gives 1, Y -0.6
                // gives -1 and Y 0.1 gives 0.
                if ((!((((-cstLftThumbStickZero < dblLookTemp) 
                                && (dblLookTemp < cstLftThumbStickZero)))))) {
                    if ((0F < dblLookTemp)) 
                        lngPointingToY = 1;
                    else 
                        lngPointingToY = -1;
                }
                // X keeps its size outside the dead zone because the caller uses it as the strafe
                // speed, not just as a direction.
                dblLookTemp = gpdState.ThumbSticks.Left.X;
                if ((!((((-cstLftThumbStickZero < dblLookTemp) 
                                && (dblLookTemp < cstLftThumbStickZero)))))) {
                    dblPointingToX = dblLookTemp;
                }
            }
            catch {
            }
        }
    }
}
