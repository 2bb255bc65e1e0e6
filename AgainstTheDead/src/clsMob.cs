/*
 * Manages a group of non-player characters using three lists: lstNPChars holds the active
 * characters, lstCachedChars holds built characters waiting for reuse, and lstCharsToPass holds
 * characters handed to this group that have not yet been moved into its active list. AddNPChar and
 * AddCachedNPChar build characters or take them from the pool and place them in the world. One of
 * the Update methods runs each frame, chosen by the caller's game mode, and collects impact points
 * into lstImpactPoints under IDs from a wrapping counter. SetTarget re-aims one character at a
 * time and reinserts it so the active list stays ordered by distance to the target. Several
 * methods take another clsMob by reference and move characters into it, such as CheckHit,
 * CleanDeathByParent, UpdateTeleport and the hold methods. FlushDeadCount later empties a group's
 * hand-off queue into its active list and spawns any pickups the characters carry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;

namespace AgainstTheDead
{
    class clsMob
    {
        /// <summary>
        /// Round-robin cursor for re-targeting. UpdateEnemyChars uses it only under load, and it
        /// cycles over indices from lngStressThreshold up to the end of lstNPChars.
        /// </summary>
        public int lngAnalysisIndex1 = 0;
        /// <summary>
        /// Second round-robin cursor. It cycles over indices from 0 up to below lngStressThreshold,
        /// or up to the list end if that comes first.
        /// </summary>
        public int lngAnalysisIndex2 = 0;
        /// <summary>
        /// Split point between the two cursors' ranges, recomputed from the active count at the
        /// start of each UpdateEnemyChars call.
        /// </summary>
        public int lngStressThreshold = clsAgainstTheDeadGame.cstDefaultStressThreshold;

        /// <summary>
        /// Active characters. SetTarget reinserts each re-aimed character ahead of the first entry
        /// with a larger dblTargetDistanceSq, so the list tends toward nearest first.
        /// </summary>
        public List<clsNPChar> lstNPChars = new List<clsNPChar>();
        /// <summary>
        /// Pool of built characters kept for reuse. AddNPChar takes one of a matching type from
        /// here before building a new one, and UpdateDeadChars returns characters here once their
        /// death has lingered long enough.
        /// </summary>
        public List<clsNPChar> lstCachedChars = new List<clsNPChar>();
        /// <summary>
        /// Hand-off queue filled by other groups (CheckHit, CleanDeathByParent) or by this group's
        /// own teleport and hold updates. FlushDeadCount drains it into lstNPChars.
        /// </summary>
        public List<clsNPChar> lstCharsToPass = new List<clsNPChar>();
        /// <summary>
        /// Rebuilt from scratch by each UpdateEnemyChars or UpdateTheatre call, so readers must use
        /// it before the next update clears it.
        /// </summary>
        public List<clsImpactPoint2> lstImpactPoints = new List<clsImpactPoint2>();

        /// <summary>
        /// Keeps only the message of the most recent caught exception; every catch block that
        /// writes it overwrites the previous value.
        /// </summary>
        private string strErrors = "";

        /// <summary>
        /// Next value GetHitID hands out; it cycles through 1 to 1000.
        /// </summary>
        private int lngNextHitID = 1;
        /// <summary>
        /// Flipped after every character placed by the builder overload of AddNPChar, so
        /// consecutive spawns get opposite flocking sides.
        /// </summary>
        private bool blnFlockToRightAdd = true;
        public int lngSpawnGapCounter = 0;
        /// <summary>
        /// Counts down once per UpdateTeleport call. When it reaches zero, one teleport check runs
        /// and the counter is reloaded.
        /// </summary>
        public int lngTeleportCounter = clsAgainstTheDeadGame.cstTeleportCounter;
        /// <summary>
        /// Index in lstNPChars of the one character that UpdateTheatre passes the caller's viewer
        /// update mode to.
        /// </summary>
        public int lngBossIndex = 0;

        /// <summary>
        /// Counts active characters plus those still waiting in lstCharsToPass; pooled characters
        /// in lstCachedChars are not counted.
        /// </summary>
        public int lngTotalNPChars
        {
            get { return lstNPChars.Count + lstCharsToPass.Count; }
        }

        /// <summary>
        /// Places every item in lstAddList in order through AddNPChar, reusing pooled characters
        /// where a type matches. The per-item result is ignored, an empty list does nothing, and
        /// lstAddList itself must not be null.
        /// </summary>
        public void AddList(List<clsNPCDistItem> lstAddList, 
                            ref clsDirectionMgr dirMgrHelper, 
                            ref clsAnimLibrary libAnimations,
                            ContentManager oMyContentMgr,
                            GraphicsDevice grpGraphics)
        {
            int i = 0; //Collection loop variable
            clsNPCDistItem itmNPC = null;

            if (0 < lstAddList.Count)
            {
                for (i = 0; i < lstAddList.Count; i++)
                {
                    itmNPC = lstAddList[i];
                    AddNPChar(itmNPC, ref dirMgrHelper, ref libAnimations, oMyContentMgr, grpGraphics);
                }
            }
        }

        /// <summary>
        /// Pre-builds characters of one type into the pool until it holds at least lngTimes of
        /// them. For example, with 2 of the type already cached and lngTimes 5, the loop starts at
        /// 2 and builds 3 more; with 5 or more cached, nothing is built. Characters built here get
        /// type, stats and model but no position; AddNPChar sets that when it takes them out.
        /// </summary>
        public void AddCachedNPChar(clsLevelScriptMgr.cstNPCharType lngNPCharType, int lngTimes,
                                    ref clsDirectionMgr dirMgrHelper, 
                                    ref clsAnimLibrary libAnimations,
                                    ContentManager oMyContentMgr,
                                    GraphicsDevice grpGraphics)
        {
            bool blnLoaded = false; //Flags if model is loaded
            int i = 0; //Collection loop variable

            int lngCachedCount = 0; //Count of chars of this type in the cache
            clsPuppet pptCharacter = null;
            clsNPChar npcCharacter = null;
            IWeapon wpnWhip = null;

            for (i = 0; i < lstCachedChars.Count; i++)
            {
                if (lstCachedChars[i].lngNPCharType == lngNPCharType) lngCachedCount++;
            }
            if (lngCachedCount < lngTimes)
            {
                for (i = lngCachedCount; i < lngTimes; i++)
                {
                    // Each case loads a model and sets height, hit width, health and kill points;
                    // the values here must stay in step with the identical table in AddNPChar. The
                    // health and kill points differ per type.
                    switch (lngNPCharType)
                    {
                        case clsLevelScriptMgr.cstNPCharType.cstZombie02D: //7
                            pptCharacter = new clsPuppet();
                            blnLoaded = pptCharacter.LoadModel("Zombie02D", clsAgainstTheDeadGame.cstZombie02Scale,
                                                               clsAgainstTheDeadGame.cstPuppetShaderType.cstPuppet4Faces,
                                                               ref dirMgrHelper, ref libAnimations,
                                                               oMyContentMgr, grpGraphics);
                            pptCharacter.GetComplement();
                            // Standing height is a fixed model height of 865 times the puppet's
                            // scale; AddNPChar later uses it as the spawn Y coordinate.
                            pptCharacter.dblPuppetHeight = 865 * pptCharacter.dblPuppetScale;

                            npcCharacter = new clsNPChar(pptCharacter);
                            // Hit width is .13 times the scale, kept as an integer in thousandths.
                            // For a scale of 2: .13 × 2 × 1000000 = 260000, then dividing by 1000
                            // gives 260. CheckHit compares the sideways miss distance against this
                            // value.
                            npcCharacter.lngTargetWidth = (int)(.13 * pptCharacter.dblPuppetScale * 1000000.0);
                            npcCharacter.lngTargetWidth /= 1000;

                            npcCharacter.lngNPCharType = lngNPCharType;
                            npcCharacter.lngHealthMax = 12;
                            npcCharacter.lngHealth = 12;
                            npcCharacter.lngKillPoints = 15;

                            // Only this type gets a weapon. The whip is parented to the
                            // character's puppet at its drawn-setup bone with full transform
                            // parenting, so it follows the character's bone movement.
                            wpnWhip = new clsWhip();
                            wpnWhip.LoadModel("Whip01", .55F,
                                              clsAgainstTheDeadGame.cstPuppetShaderType.cstPuppetNoTxt,
                                              ref dirMgrHelper, ref libAnimations,
                                              oMyContentMgr, grpGraphics);
                            wpnWhip.pptWeapon.strParentBone = wpnWhip.strBoneSetupDrawn;
                            wpnWhip.pptWeapon.lngParentBoneIndex = 0;
                            wpnWhip.pptWeapon.pptParent = pptCharacter;
                            wpnWhip.pptWeapon.lngParentMode = clsAgainstTheDeadGame.cstParentMode.cstFullTrxn;
                            wpnWhip.pptWeapon.blnIsVisibleToPlayer = true;
                            npcCharacter.wpnWeapon = wpnWhip;
                            break;
                        case clsLevelScriptMgr.cstNPCharType.cstThalia: //8
                            pptCharacter = new clsPuppet();
                            blnLoaded = pptCharacter.LoadModel("Thalia", clsAgainstTheDeadGame.cstThaliaScale,
                                                               clsAgainstTheDeadGame.cstPuppetShaderType.cstPuppet4Faces,
                                                               ref dirMgrHelper, ref libAnimations,
                                                               oMyContentMgr, grpGraphics);
                            pptCharacter.GetComplement();
                            pptCharacter.dblPuppetHeight = 865 * pptCharacter.dblPuppetScale;
                            npcCharacter = new clsNPChar(pptCharacter);
                            npcCharacter.lngTargetWidth = (int)(.13 * pptCharacter.dblPuppetScale * 1000000.0);
                            npcCharacter.lngTargetWidth /= 1000;

                            npcCharacter.lngNPCharType = lngNPCharType;
                            npcCharacter.lngHealthMax = 10;
                            npcCharacter.lngHealth = 10;
                            npcCharacter.lngKillPoints = 10;
                            break;
                        case clsLevelScriptMgr.cstNPCharType.cstZombie01C: //4
                            pptCharacter = new clsPuppet();
                            blnLoaded = pptCharacter.LoadModel("Zombie01C", clsAgainstTheDeadGame.cstZombie01Scale,
                                                               clsAgainstTheDeadGame.cstPuppetShaderType.cstPuppet4Faces,
                                                               ref dirMgrHelper, ref libAnimations,
                                                               oMyContentMgr, grpGraphics);
                            pptCharacter.GetComplement();
                            pptCharacter.dblPuppetHeight = 840 * pptCharacter.dblPuppetScale;

                            npcCharacter = new clsNPChar(pptCharacter);
                            npcCharacter.lngTargetWidth = (int)(.13 * pptCharacter.dblPuppetScale * 1000000.0);
                            npcCharacter.lngTargetWidth /= 1000;
                            
                            npcCharacter.lngNPCharType = lngNPCharType;
                            npcCharacter.lngHealthMax = 10;
                            npcCharacter.lngHealth = 10;
                            npcCharacter.lngKillPoints = 10;
                            break;
                        case clsLevelScriptMgr.cstNPCharType.cstZombie01D: //5
                            pptCharacter = new clsPuppet();
                            blnLoaded = pptCharacter.LoadModel("Zombie01D", clsAgainstTheDeadGame.cstZombie01Scale2,
                                                               clsAgainstTheDeadGame.cstPuppetShaderType.cstPuppet4Faces,
                                                               ref dirMgrHelper, ref libAnimations,
                                                               oMyContentMgr, grpGraphics);
                            pptCharacter.GetComplement();
                            pptCharacter.dblPuppetHeight = 840 * pptCharacter.dblPuppetScale;

                            npcCharacter = new clsNPChar(pptCharacter);
                            npcCharacter.lngTargetWidth = (int)(.13 * pptCharacter.dblPuppetScale * 1000000.0);
                            npcCharacter.lngTargetWidth /= 1000;

                            npcCharacter.lngNPCharType = lngNPCharType;
                            npcCharacter.lngHealthMax = 100;
                            npcCharacter.lngHealth = 100;
                            npcCharacter.lngKillPoints = 100;
                            break;
                        case clsLevelScriptMgr.cstNPCharType.cstZombie02A: //6
                            pptCharacter = new clsPuppet();
                            blnLoaded = pptCharacter.LoadModel("Zombie02A", clsAgainstTheDeadGame.cstZombie02Scale,
                                                               clsAgainstTheDeadGame.cstPuppetShaderType.cstPuppet4Faces,
                                                               ref dirMgrHelper, ref libAnimations,
                                                               oMyContentMgr, grpGraphics);
                            pptCharacter.GetComplement();
                            pptCharacter.dblPuppetHeight = 865 * pptCharacter.dblPuppetScale;

                            npcCharacter = new clsNPChar(pptCharacter);
                            npcCharacter.lngTargetWidth = (int)(.13 * pptCharacter.dblPuppetScale * 1000000.0);
                            npcCharacter.lngTargetWidth /= 1000;

                            npcCharacter.lngNPCharType = lngNPCharType;
                            npcCharacter.lngHealthMax = 4;
                            npcCharacter.lngHealth = 4;
                            npcCharacter.lngKillPoints = 4;
                            break;
                        // Any type not listed above, including an unrecognised one, builds the
                        // low-health Zombie01A model.
                        default:
                            pptCharacter = new clsPuppet();
                            blnLoaded = pptCharacter.LoadModel("Zombie01A", clsAgainstTheDeadGame.cstZombie01Scale,
                                                               clsAgainstTheDeadGame.cstPuppetShaderType.cstPuppet4Faces,
                                                               ref dirMgrHelper, ref libAnimations,
                                                               oMyContentMgr, grpGraphics);
                            pptCharacter.GetComplement();
                            pptCharacter.dblPuppetHeight = 840 * pptCharacter.dblPuppetScale;

                            npcCharacter = new clsNPChar(pptCharacter);
                            npcCharacter.lngTargetWidth = (int)(.13 * pptCharacter.dblPuppetScale * 1000000.0);
                            npcCharacter.lngTargetWidth /= 1000;
                            
                            npcCharacter.lngNPCharType = lngNPCharType;
                            npcCharacter.lngHealthMax = 4;
                            npcCharacter.lngHealth = 4;
                            npcCharacter.lngKillPoints = 4;
                            break;
                    }
                    // The new character goes into the pool right away, and the local is cleared so
                    // the next pass of the loop starts fresh.
                    if (npcCharacter != null) { lstCachedChars.Add(npcCharacter); npcCharacter = null; }
                }
                if (npcCharacter != null && pptCharacter != null)
                {
                    pptCharacter.CacheAnimation("Zombie" + npcCharacter.ZombieType() + "UnEarth",clsAgainstTheDeadGame.cstAnimationUnEarthFrames, ref libAnimations);
                }
            }
        }

        /// <summary>
        /// Spawns one character for a distribution item and returns true, or returns false and
        /// changes nothing when chrNPC is null. It reuses a pooled character of the same type if
        /// there is one, and builds one otherwise. It then resets all per-life state, places the
        /// character at the item's position, calls UnEarth and appends it to the active list.
        /// </summary>
        public bool AddNPChar(clsNPCDistItem chrNPC, 
                              ref clsDirectionMgr dirMgrHelper, 
                              ref clsAnimLibrary libAnimations,
                              ContentManager oMyContentMgr,
                              GraphicsDevice grpGraphics)
        {
            bool blnAdded = false;
            bool blnLoaded = false; //Flags if model is loaded
            clsPuppet pptCharacter = null;
            clsNPChar npcCharacter = null;
            IWeapon wpnWhip = null;
            int i = 0; //Collection loop variable

            if (chrNPC != null)
            {
                // Scans the pool from the end so that RemoveAt does not shift entries not yet
                // visited. The last pooled character of the matching type is the one taken.
                for (i = lstCachedChars.Count - 1; i >= 0; i--)
                {
                    npcCharacter = lstCachedChars[i];

                    // A pooled character without a puppet cannot be placed, so it is dropped from
                    // the pool for good and the scan goes on.
                    if (npcCharacter.pptNPChar == null)
                    {
                        lstCachedChars.RemoveAt(i);
                        npcCharacter = null;
                        continue;
                    }
                    if (npcCharacter.lngNPCharType == chrNPC.lngNPCharType)
                    {
                        lstCachedChars.RemoveAt(i);
                        break;
                    }
                    // Cleared on every non-matching entry, so a scan that finds no match leaves
                    // the local null, and the switch below builds a new character.
                    npcCharacter = null;
                }
                if (npcCharacter == null)
                {
                    // Same type table as AddCachedNPChar; only used when the pool had no character
                    // of this type.
                    switch (chrNPC.lngNPCharType)
                    {
                        case clsLevelScriptMgr.cstNPCharType.cstZombie02D: //7
                            pptCharacter = new clsPuppet();
                            blnLoaded = pptCharacter.LoadModel("Zombie02D", clsAgainstTheDeadGame.cstZombie02Scale,
                                                               clsAgainstTheDeadGame.cstPuppetShaderType.cstPuppet4Faces,
                                                               ref dirMgrHelper, ref libAnimations,
                                                               oMyContentMgr, grpGraphics);
                            pptCharacter.GetComplement();
                            pptCharacter.dblPuppetHeight = 865 * pptCharacter.dblPuppetScale;

                            npcCharacter = new clsNPChar(pptCharacter);
                            npcCharacter.lngTargetWidth = (int)(.13 * pptCharacter.dblPuppetScale * 1000000.0);
                            npcCharacter.lngTargetWidth /= 1000;
                           
                            npcCharacter.lngNPCharType = chrNPC.lngNPCharType;
                            npcCharacter.lngHealthMax = 12;
                            npcCharacter.lngHealth = 12;
                            npcCharacter.lngKillPoints = 15;

                            wpnWhip = new clsWhip();
                            wpnWhip.LoadModel("Whip01", .55F,
                                              clsAgainstTheDeadGame.cstPuppetShaderType.cstPuppetNoTxt,
                                              ref dirMgrHelper, ref libAnimations,
                                              oMyContentMgr, grpGraphics);
                            wpnWhip.pptWeapon.strParentBone = wpnWhip.strBoneSetupDrawn;
                            wpnWhip.pptWeapon.lngParentBoneIndex = 0;
                            wpnWhip.pptWeapon.pptParent = pptCharacter;
                            wpnWhip.pptWeapon.lngParentMode = clsAgainstTheDeadGame.cstParentMode.cstFullTrxn;
                            wpnWhip.pptWeapon.blnIsVisibleToPlayer = true;
                            npcCharacter.wpnWeapon = wpnWhip;
                            break;
                        case clsLevelScriptMgr.cstNPCharType.cstThalia: //8
                            pptCharacter = new clsPuppet();
                            blnLoaded = pptCharacter.LoadModel("Thalia", clsAgainstTheDeadGame.cstThaliaScale,
                                                               clsAgainstTheDeadGame.cstPuppetShaderType.cstPuppet4Faces,
                                                               ref dirMgrHelper, ref libAnimations,
                                                               oMyContentMgr, grpGraphics);
                            pptCharacter.GetComplement();
                            pptCharacter.dblPuppetHeight = 865 * pptCharacter.dblPuppetScale;

                            npcCharacter = new clsNPChar(pptCharacter);
                            npcCharacter.lngTargetWidth = (int)(.13 * pptCharacter.dblPuppetScale * 1000000.0);
                            npcCharacter.lngTargetWidth /= 1000;

                            npcCharacter.lngNPCharType = chrNPC.lngNPCharType;
                            npcCharacter.lngHealthMax = 10;
                            npcCharacter.lngHealth = 10;
                            npcCharacter.lngKillPoints = 10;
                            break;
                        case clsLevelScriptMgr.cstNPCharType.cstZombie01C: //4
                            pptCharacter = new clsPuppet();
                            blnLoaded = pptCharacter.LoadModel("Zombie01C", clsAgainstTheDeadGame.cstZombie01Scale,
                                                               clsAgainstTheDeadGame.cstPuppetShaderType.cstPuppet4Faces,
                                                               ref dirMgrHelper, ref libAnimations,
                                                               oMyContentMgr, grpGraphics);
                            pptCharacter.GetComplement();
                            pptCharacter.dblPuppetHeight = 840 * pptCharacter.dblPuppetScale;

                            npcCharacter = new clsNPChar(pptCharacter);
                            npcCharacter.lngTargetWidth = (int)(.13 * pptCharacter.dblPuppetScale * 1000000.0);
                            npcCharacter.lngTargetWidth /= 1000;
                            npcCharacter.lngNPCharType = chrNPC.lngNPCharType;
                            npcCharacter.lngHealthMax = 10;
                            npcCharacter.lngHealth = 10;
                            npcCharacter.lngKillPoints = 10;
                            break;
                        case clsLevelScriptMgr.cstNPCharType.cstZombie01D: //5
                            pptCharacter = new clsPuppet();
                            blnLoaded = pptCharacter.LoadModel("Zombie01D", clsAgainstTheDeadGame.cstZombie01Scale2,
                                                               clsAgainstTheDeadGame.cstPuppetShaderType.cstPuppet4Faces,
                                                               ref dirMgrHelper, ref libAnimations,
                                                               oMyContentMgr, grpGraphics);
                            pptCharacter.GetComplement();
                            pptCharacter.dblPuppetHeight = 840 * pptCharacter.dblPuppetScale;

                            npcCharacter = new clsNPChar(pptCharacter);
                            npcCharacter.lngTargetWidth = (int)(.13 * pptCharacter.dblPuppetScale * 1000000.0);
                            npcCharacter.lngTargetWidth /= 1000;

                            npcCharacter.lngNPCharType = chrNPC.lngNPCharType;
                            npcCharacter.lngHealthMax = 100;
                            npcCharacter.lngHealth = 100;
                            npcCharacter.lngKillPoints = 100;
                            break;
                        case clsLevelScriptMgr.cstNPCharType.cstZombie02A: //6
                            pptCharacter = new clsPuppet();
                            blnLoaded = pptCharacter.LoadModel("Zombie02A", clsAgainstTheDeadGame.cstZombie02Scale,
                                                               clsAgainstTheDeadGame.cstPuppetShaderType.cstPuppet4Faces,
                                                               ref dirMgrHelper, ref libAnimations,
                                                               oMyContentMgr, grpGraphics);
                            pptCharacter.GetComplement();
                            pptCharacter.dblPuppetHeight = 865 * pptCharacter.dblPuppetScale;

                            npcCharacter = new clsNPChar(pptCharacter);
                            npcCharacter.lngTargetWidth = (int)(.13 * pptCharacter.dblPuppetScale * 1000000.0);
                            npcCharacter.lngTargetWidth /= 1000;

                            npcCharacter.lngNPCharType = chrNPC.lngNPCharType;
                            npcCharacter.lngHealthMax = 4;
                            npcCharacter.lngHealth = 4;
                            npcCharacter.lngKillPoints = 4;
                            break;
                        default:
                            pptCharacter = new clsPuppet();
                            blnLoaded = pptCharacter.LoadModel("Zombie01A", clsAgainstTheDeadGame.cstZombie01Scale,
                                                               clsAgainstTheDeadGame.cstPuppetShaderType.cstPuppet4Faces,
                                                               ref dirMgrHelper, ref libAnimations,
                                                               oMyContentMgr, grpGraphics);
                            pptCharacter.GetComplement();
                            pptCharacter.dblPuppetHeight = 840 * pptCharacter.dblPuppetScale;

                            npcCharacter = new clsNPChar(pptCharacter);
                            npcCharacter.lngTargetWidth = (int)(.13 * pptCharacter.dblPuppetScale * 1000000.0);
                            npcCharacter.lngTargetWidth /= 1000;

                            npcCharacter.lngNPCharType = chrNPC.lngNPCharType;
                            npcCharacter.lngHealthMax = 4;
                            npcCharacter.lngHealth = 4;
                            npcCharacter.lngKillPoints = 4;
                            break;
                    }
                }
                // Position is taken from the item, but Y is overwritten with the puppet's standing
                // height, so the item's own Y value has no effect.
                npcCharacter.pptNPChar.vecPosition = Vector3.Zero + chrNPC.vecPosition;
                npcCharacter.pptNPChar.vecPosition.Y = npcCharacter.pptNPChar.dblPuppetHeight;
                npcCharacter.pptNPChar.lngLabPositionX = chrNPC.lngLabPositionX;
                npcCharacter.pptNPChar.lngLabPositionY = chrNPC.lngLabPositionY;
                npcCharacter.pptNPChar.lngLabPositionZ = chrNPC.lngLabPositionZ;
                // Starting facing comes from the item. It is a rotation index handled by
                // clsDirectionMgr, not an angle in degrees.
                npcCharacter.pptNPChar.lngHorzRotationIndex = chrNPC.lngStartHorzRotationIndex;
                npcCharacter.pptNPChar.dblMoveSide = 0;
                // Takes the group's current flocking side before the flag flips at the end, so
                // spawns alternate sides.
                npcCharacter.blnFlockToRight = blnFlockToRightAdd;
                // Health is restored to the maximum because a pooled character may come back with
                // whatever health it had when it left play.
                npcCharacter.lngHealth = npcCharacter.lngHealthMax;
                npcCharacter.lngTimeAlive = 0;
                // Walk animation and walk thresholds are reset to fixed starting values, undoing
                // any change made during a previous life.
                npcCharacter.lngAnimWalkFramesOriginal = 8;
                npcCharacter.lngAnimWalkFrames = 8;
                npcCharacter.lngWalkThreshold = 450;
                npcCharacter.lngNextWalkThreshold = 450;
                // New characters start in the attacking state with no pending attack or
                // parent-status change, so the next update treats them as fresh active enemies.
                npcCharacter.lngNPCStatus = clsAgainstTheDeadGame.cstNPCharStatus.cstAttacking;
                npcCharacter.pptNPChar.lngChgStatusToParent = clsAgainstTheDeadGame.cstChgStatusToParent.cstNone;
                npcCharacter.blnRotateToAim = true;
                npcCharacter.blnSuccessLastMelee = false;
                npcCharacter.lngNextAttackType = clsAgainstTheDeadGame.cstNPCharAttackType.cstNone;
                npcCharacter.lngShowHealth = 0;
                npcCharacter.lngWallBumpCounter = 0;
                // Only this overload copies the after-death pickup from the item; FlushDeadCount
                // reads it when the character is later handed over.
                npcCharacter.lngAfterDeathPickup = chrNPC.lngAfterDeathPickup;
                // Reset to a large value so a reused character does not keep the distance it had
                // in its previous life.
                npcCharacter.dblNPCharDistanceSq = 100000000F;
                // UnEarth runs after all state is reset and before the character joins the active
                // list.
                npcCharacter.UnEarth();
                lstNPChars.Add(npcCharacter);
                blnAdded = true;
                blnFlockToRightAdd = !blnFlockToRightAdd;
            }
            return blnAdded;
        }
        /// <summary>
        /// Re-spawns an existing character at an item's position without using the pool. Unlike the
        /// builder overload, it leaves health, flocking side and after-death pickup unchanged, and
        /// it does not flip blnFlockToRightAdd. Any exception is swallowed without recording it in
        /// strErrors, so a null argument leaves the active list unchanged.
        /// </summary>
        public void AddNPChar(clsNPChar npcNPC, clsNPCDistItem chrNPC)
        {
            try
            {
                npcNPC.pptNPChar.vecPosition = Vector3.Zero + chrNPC.vecPosition;
                npcNPC.pptNPChar.vecPosition.Y = npcNPC.pptNPChar.dblPuppetHeight;
                npcNPC.pptNPChar.lngLabPositionX = chrNPC.lngLabPositionX;
                npcNPC.pptNPChar.lngLabPositionY = chrNPC.lngLabPositionY;
                npcNPC.pptNPChar.lngLabPositionZ = chrNPC.lngLabPositionZ;
                npcNPC.pptNPChar.lngHorzRotationIndex = chrNPC.lngStartHorzRotationIndex;
                npcNPC.pptNPChar.dblMoveSide = 0;
                npcNPC.lngTimeAlive = 0;
                npcNPC.lngAnimWalkFramesOriginal = 8;
                npcNPC.lngAnimWalkFrames = 8;
                npcNPC.lngWalkThreshold = 450;
                npcNPC.lngNextWalkThreshold = 450;
                npcNPC.lngNPCStatus = clsAgainstTheDeadGame.cstNPCharStatus.cstAttacking;
                npcNPC.pptNPChar.lngChgStatusToParent = clsAgainstTheDeadGame.cstChgStatusToParent.cstNone;
                npcNPC.blnRotateToAim = true;
                npcNPC.blnSuccessLastMelee = false;
                npcNPC.lngNextAttackType = clsAgainstTheDeadGame.cstNPCharAttackType.cstNone;
                npcNPC.lngShowHealth = 0;
                npcNPC.lngWallBumpCounter = 0;
                npcNPC.dblNPCharDistanceSq = 100000000F;
                npcNPC.UnEarth();
                lstNPChars.Add(npcNPC);
            }
            catch 
            {
            }
        }

        /// <summary>
        /// Per-frame update for the active group. It first sizes lngStressThreshold from the active
        /// count, then re-targets at most two characters, one per cursor. It then updates every
        /// character and collects its impact points into lstImpactPoints. Each phase has its own
        /// try block, so a failure in one phase does not stop the later ones. The return value is
        /// true on every path.
        /// </summary>
        public bool UpdateEnemyChars(ref clsAnimLibrary libAnimations, 
                                    ref clsViewer vwrViewer,
                                    ref clsLabyrinth lbrWorldMap,
                                    ref clsDirectionMgr dirMgrHelper,
                                    ref clsPuppet pptTarget,
                                    ref Random rndRandomMgr)
        {
            bool blnHasEncounter = true;
            int lngHitID = 0;
            bool blnSetTargetFlag = true;
            int lngHitPointIndex = 0;

            clsNPChar npcCharacter = null;
            clsImpactPoint2 ipt2Point = null;
            clsImpactPoint ipt1Point = null;

            try
            {
                // Below the default threshold, only cursor 2 runs, and it covers the whole list
                // because the count is under the threshold. Between the default and three times
                // the default, the split is 1 + count / 3 with integer division. For example, a
                // count of 20 in that range gives 7, so cursor 2 cycles 0–6 and cursor 1 cycles
                // 7–19. At three times the default or more, the split goes back to the default.
                if (lstNPChars.Count < clsAgainstTheDeadGame.cstDefaultStressThreshold) 
                {
                    blnSetTargetFlag = false;
                    lngStressThreshold = clsAgainstTheDeadGame.cstDefaultStressThreshold;
                }
                else if (lstNPChars.Count < clsAgainstTheDeadGame.cstDefaultStressThresholdx3)
                {
                    lngStressThreshold = (1 + lstNPChars.Count / 3);
                }
                else
                {
                    lngStressThreshold = clsAgainstTheDeadGame.cstDefaultStressThreshold;
                }
            }
            catch (Exception e) 
            {
                strErrors = e.Message;
            }

            try
            {
                if (blnSetTargetFlag)
                {
                    // Cursor 1 wraps to lngStressThreshold rather than 0, so it only ever visits
                    // the rear part of the list. The front part is served separately, and more
                    // often per character, by cursor 2.
                    lngAnalysisIndex1++;
                    if (lngAnalysisIndex1 >= lstNPChars.Count)
                    {
                        lngAnalysisIndex1 = lngStressThreshold;
                    }
                    // Guards against an empty list and against a threshold that is at or past the
                    // end after wrapping.
                    if (0 <= lngAnalysisIndex1 && lngAnalysisIndex1 < lstNPChars.Count)
                    {
                        // A set blnSkipTarget makes the character miss exactly one re-target turn
                        // and is cleared at the same time, so it is not skipped twice.
                        if (lstNPChars[lngAnalysisIndex1].blnSkipTarget)
                        {
                            blnSetTargetFlag = false;
                            lstNPChars[lngAnalysisIndex1].blnSkipTarget = false;
                        }
                    }
                    // SetTarget removes the character and reinserts it at a new position by
                    // distance, so this index may refer to another character afterwards.
                    if (blnSetTargetFlag) SetTarget(lngAnalysisIndex1, pptTarget.vecPosition, pptTarget.vecAnimSpeedFwd, ref dirMgrHelper, ref rndRandomMgr);
                }
            }
            catch (Exception e)
            {
                strErrors = e.Message;
            }

            try
            {
                // Reset because phase 2 may have cleared the flag for its own character.
                blnSetTargetFlag = true;
                lngAnalysisIndex2++;
                // Cursor 2 wraps to 0 at whichever comes first: the list end or the split point.
                if (lngAnalysisIndex2 >= lstNPChars.Count || lngAnalysisIndex2 >= lngStressThreshold)
                {
                    lngAnalysisIndex2 = 0;
                }
                if (0 <= lngAnalysisIndex2 && lngAnalysisIndex2 < lstNPChars.Count)
                {
                    if (lstNPChars[lngAnalysisIndex2].blnSkipTarget)
                    {
                        blnSetTargetFlag = false;
                        lstNPChars[lngAnalysisIndex2].blnSkipTarget = false;
                    }
                }
                if (blnSetTargetFlag) SetTarget(lngAnalysisIndex2, pptTarget.vecPosition, pptTarget.vecAnimSpeedFwd, ref dirMgrHelper, ref rndRandomMgr);
            }
            catch (Exception e)
            {
                strErrors = e.Message;
            }

            try
            {
                if (0 < lstImpactPoints.Count) lstImpactPoints.Clear();
                for (lngHitPointIndex = 0; lngHitPointIndex < lstNPChars.Count; lngHitPointIndex++)
                {
                    npcCharacter = lstNPChars[lngHitPointIndex];

                    // Every active character is updated each frame, whether or not it was
                    // re-targeted this frame.
                    npcCharacter.Update(ref libAnimations, ref vwrViewer, ref lbrWorldMap,
                                        ref dirMgrHelper, true, ref rndRandomMgr);

                    if (0 < npcCharacter.pptNPChar.lstImpactPoints.Count)
                    {
                        for (int lngPointIndex2 = 0; lngPointIndex2 < npcCharacter.pptNPChar.lstImpactPoints.Count; lngPointIndex2++)
                        {
                            ipt1Point = npcCharacter.pptNPChar.lstImpactPoints[lngPointIndex2];
                            // One hit ID is drawn per source impact and shared by the primary
                            // point and any copies made from it, so they carry the same ID. For
                            // example, a character reporting one step and one strike impact adds 1
                            // + 4 = 5 entries under two IDs.
                            lngHitID = GetHitID();
                            ipt2Point = new clsImpactPoint2(ipt1Point,
                                                            npcCharacter.pptNPChar, npcCharacter,
                                                            npcCharacter.lngHitDamage, 1,
                                                            lngHitID, true);
                            lstImpactPoints.Add(ipt2Point);
                            // Steps, wind and weapon sounds get one point only. Every other impact
                            // also adds copies at 0.7, 0.4 and 0.1 of the reach, flagged false.
                            if ((ipt2Point.lngImpactType != clsAgainstTheDeadGame.cstImpactType.cstFmStep) &&
                                (ipt2Point.lngImpactType != clsAgainstTheDeadGame.cstImpactType.cstMlStep) &&
                                (ipt2Point.lngImpactType != clsAgainstTheDeadGame.cstImpactType.cstStrikeWind) &&
                                (ipt2Point.lngImpactType != clsAgainstTheDeadGame.cstImpactType.cstBreakAsphalt) &&
                                (ipt2Point.lngImpactType != clsAgainstTheDeadGame.cstImpactType.cstDrawWeaponSnd) &&
                                (ipt2Point.lngImpactType != clsAgainstTheDeadGame.cstImpactType.cstUnfoldWeaponSnd))
                            {
                                lstImpactPoints.Add(new clsImpactPoint2(ipt1Point,
                                                                        npcCharacter.pptNPChar, npcCharacter,
                                                                        npcCharacter.lngHitDamage, .7F,
                                                                        lngHitID, false));
                                lstImpactPoints.Add(new clsImpactPoint2(ipt1Point,
                                                                        npcCharacter.pptNPChar, npcCharacter,
                                                                        npcCharacter.lngHitDamage, .4F,
                                                                        lngHitID, false));
                                lstImpactPoints.Add(new clsImpactPoint2(ipt1Point,
                                                                        npcCharacter.pptNPChar, npcCharacter,
                                                                        npcCharacter.lngHitDamage, .1F,
                                                                        lngHitID, false));
                            }
                        }
                    }//End: if (0 < npcCharacter.pptNPChar.lstImpactPoints.Count)
                }//End: for (lngHitPointIndex = 0; lngHitPointIndex < lstNPChars.Count; lngHitPointIndex++)
            }//End: try
            catch (Exception e)
            {
                strErrors = e.Message;
            }
            return blnHasEncounter;
        }//End: public bool UpdateEnemyChars(ref clsAnimLibrary libAnimations,

        /// <summary>
        /// Per-frame update for a group of dying characters, walked from the end so removals do not
        /// skip entries. A character whose animation has stopped gains one linger count per call.
        /// On reaching cstDeathLinger, it moves to this group's pool and is not updated again. All
        /// others are updated with the flag set to false.
        /// </summary>
        public bool UpdateDeadChars(ref clsAnimLibrary libAnimations,
                                    ref clsViewer vwrViewer,
                                    ref clsLabyrinth lbrWorldMap,
                                    ref clsDirectionMgr dirMgrHelper,
                                    ref Random rndRandomMgr)
        {
            bool blnHasEncounter = true;
            bool blnContinue = true;

            int lngHitPointIndex = 0;
            clsNPChar npcCharacter = null;
            try
            {
                for (lngHitPointIndex = lstNPChars.Count - 1; lngHitPointIndex >= 0; lngHitPointIndex--)
                {
                    blnContinue = true;
                    npcCharacter = lstNPChars[lngHitPointIndex];
                    if (!npcCharacter.pptNPChar.blnAnimationActive)
                    {
                        npcCharacter.lngDeathLingerCount++;
                        if (clsAgainstTheDeadGame.cstDeathLinger <= npcCharacter.lngDeathLingerCount)
                        {
                            lstNPChars.RemoveAt(lngHitPointIndex);
                            lstCachedChars.Add(npcCharacter);
                            blnContinue = false;
                        }
                    }
                    if (blnContinue) npcCharacter.Update(ref libAnimations, ref vwrViewer, ref lbrWorldMap,
                                                         ref dirMgrHelper, false, ref rndRandomMgr);
                }//:End: for (lngHitPointIndex 
            }//End: try
            catch (Exception e)
            {
                strErrors = e.Message;
            }
            return blnHasEncounter;
        }//End: public bool UpdateDeadChars(

        /// <summary>
        /// Scripted-scene update for the whole group, walked from the end. Only the character at
        /// lngBossIndex receives the caller's viewer update mode; all others get cstNoUpdate, and
        /// if lngBossIndex is past the end, no character does. Impact points are collected once
        /// each at full reach under their own hit IDs, without the extra copies UpdateEnemyChars
        /// makes.
        /// </summary>
        public bool UpdateTheatre(ref clsAnimLibrary libAnimations,
                                    ref clsViewer vwrViewer,
                                    ref clsLabyrinth lbrWorldMap,
                                    ref clsDirectionMgr dirMgrHelper,
                                    clsAgainstTheDeadGame.cstPuppetViewerUpdateMode lngUpdateViewer,
                                    ref Random rndRandomMgr)
        {
            bool blnHasEncounter = true;
            int lngHitPointIndex = 0;
            int lngHitID = 0;

            clsAgainstTheDeadGame.cstPuppetViewerUpdateMode lngUpdateFlag = clsAgainstTheDeadGame.cstPuppetViewerUpdateMode.cstNoUpdate;
            clsNPChar npcCharacter = null;
            clsImpactPoint2 ipt2Point = null;
            try
            {
                if (0 < lstImpactPoints.Count) lstImpactPoints.Clear();
                for (lngHitPointIndex = lstNPChars.Count - 1; lngHitPointIndex >= 0; lngHitPointIndex--)
                {
                    if (lngHitPointIndex == lngBossIndex) lngUpdateFlag = lngUpdateViewer;
                    else lngUpdateFlag = clsAgainstTheDeadGame.cstPuppetViewerUpdateMode.cstNoUpdate;

                    npcCharacter = lstNPChars[lngHitPointIndex];

                    npcCharacter.UpdateTheatre(ref libAnimations, ref vwrViewer, ref lbrWorldMap,
                                               ref dirMgrHelper, lngUpdateFlag, ref rndRandomMgr);

                    if (0 < npcCharacter.pptNPChar.lstImpactPoints.Count)
                    {
                        for (int lngPointIndex2 = 0; lngPointIndex2 < npcCharacter.pptNPChar.lstImpactPoints.Count; lngPointIndex2++)
                        {
                            lngHitID = GetHitID();
                            ipt2Point = new clsImpactPoint2(npcCharacter.pptNPChar.lstImpactPoints[lngPointIndex2],
                                                            npcCharacter.pptNPChar, npcCharacter,
                                                            npcCharacter.lngHitDamage, 1,
                                                            lngHitID, true);
                            lstImpactPoints.Add(ipt2Point);
                        }
                    }//End: if (0 < npcCharacter.pptNPChar.lstImpactPoints.Count)
                }//End: for (lngHitPointIndex = lstNPChars.Count - 1; lngHitPointIndex >= 0; lngHitPointIndex--)
            }//End: try
            catch (Exception e)
            {
                strErrors = e.Message;
            }
            return blnHasEncounter;
        }//End: public bool UpdateTheatre(

        /// <summary>
        /// Called on a receiving group with the source group as mobEnemies. Once every
        /// cstTeleportCounter calls, it pulls characters out of the source, calls Dig on them and
        /// adds them here. On every call, it then updates its own characters and queues those whose
        /// animation has finished into lstCharsToPass.
        /// </summary>
        public bool UpdateTeleport(int lngBackStabberRate,
                                    ref clsMob mobEnemies,
                                    ref clsAnimLibrary libAnimations,
                                    ref clsViewer vwrViewer,
                                    ref clsLabyrinth lbrWorldMap,
                                    ref clsDirectionMgr dirMgrHelper,
                                    ref Random rndRandomMgr)
        {
            bool blnHasEncounter = true;
            int lngHitPointIndex = 0;
            bool blnDoTeletranspot = false;
            bool blnDoIt = false;
            clsNPChar npcCharacter = null;

            lngTeleportCounter--;
            if (lngTeleportCounter <= 0)
            {
                lngTeleportCounter = clsAgainstTheDeadGame.cstTeleportCounter;
                // Back-stab moves are allowed only when the source group agrees through
                // DoTeleport. With a rate of 0 or below, DoTeleport is not asked and no back-stab
                // move happens.
                if (0 < lngBackStabberRate) blnDoTeletranspot = mobEnemies.DoTeleport(lngBackStabberRate);

                // Walks the source from its end, so the highest indices (the farthest ones in its
                // distance ordering) are tried first.
                for (lngHitPointIndex = mobEnemies.lstNPChars.Count - 1; lngHitPointIndex >= 0; lngHitPointIndex--)
                {
                    blnDoIt = false;
                    npcCharacter = mobEnemies.lstNPChars[lngHitPointIndex];
                    // A character stuck against walls for cstWallBumpThreshold bumps is always
                    // moved. Otherwise it needs to have been alive more than 90, and its index
                    // must be above the back-stab rate. For example, with rate 3 and six
                    // characters, only indices 4 and 5 qualify.
                    if (clsAgainstTheDeadGame.cstWallBumpThreshold <= npcCharacter.lngWallBumpCounter)
                        blnDoIt = true;
                    else if (90 < npcCharacter.lngTimeAlive &&
                             0 < lngBackStabberRate &&
                             lngBackStabberRate < lngHitPointIndex)
                    {
                        blnDoIt = blnDoTeletranspot;
                    }
                    if (blnDoIt)
                    {
                        mobEnemies.lstNPChars.RemoveAt(lngHitPointIndex);
                        lstNPChars.Add(npcCharacter);
                        npcCharacter.Dig();
                        // Any move, including a wall-bump move, uses up the single back-stab
                        // allowance, so at most one back-stab move happens per cycle.
                        blnDoTeletranspot = false;
                    }
                }//End: for (lngHitPointIndex = mobEnemies.lstNPChars.Count - 1; lngHitPointIndex >= 0; lngHitPointIndex--)
            }

            try
            {
                for (lngHitPointIndex = lstNPChars.Count - 1; lngHitPointIndex >= 0; lngHitPointIndex--)
                {
                    npcCharacter = lstNPChars[lngHitPointIndex];
                    npcCharacter.Update(ref libAnimations, ref vwrViewer, ref lbrWorldMap,
                                        ref dirMgrHelper, false, ref rndRandomMgr);
                    // A pulled character stays here only while its animation runs; once it ends,
                    // the character goes to this group's hand-off queue.
                    if (!npcCharacter.pptNPChar.blnAnimationActive)
                    {
                        lstNPChars.RemoveAt(lngHitPointIndex);
                        lstCharsToPass.Add(npcCharacter);
                    }
                }//End: for (lngHitPointIndex = lstNPChars.Count - 1; lngHitPointIndex >= 0; lngHitPointIndex--)
            }//End: try
            catch (Exception e)
            {
                strErrors = e.Message;
            }
            return blnHasEncounter;
        }//End: public bool UpdateTeleport(

        /// <summary>
        /// Hold-time-out update: runs each character's scene update with no viewer update, walking
        /// from the end so removals are safe. Characters whose animation has ended move to
        /// lstCharsToPass.
        /// </summary>
        public bool UpdateHoldTimeOut(ref clsAnimLibrary libAnimations,
                                    ref clsViewer vwrViewer,
                                    ref clsLabyrinth lbrWorldMap,
                                    ref clsDirectionMgr dirMgrHelper,
                                    ref Random rndRandomMgr)
        {
            bool blnHasEncounter = true;
            int lngHitPointIndex = 0;
            clsNPChar npcCharacter = null;

            try
            {
                for (lngHitPointIndex = lstNPChars.Count - 1; lngHitPointIndex >= 0; lngHitPointIndex--)
                {
                    npcCharacter = lstNPChars[lngHitPointIndex];
                    npcCharacter.UpdateTheatre(ref libAnimations, ref vwrViewer, ref lbrWorldMap,
                                               ref dirMgrHelper,
                                               clsAgainstTheDeadGame.cstPuppetViewerUpdateMode.cstNoUpdate,
                                               ref rndRandomMgr);
                    if (!npcCharacter.pptNPChar.blnAnimationActive)
                    {
                        lstNPChars.RemoveAt(lngHitPointIndex);
                        lstCharsToPass.Add(npcCharacter);
                    }
                }//End: for (lngHitPointIndex = lstNPChars.Count - 1; lngHitPointIndex >= 0; lngHitPointIndex--)
            }//End: try
            catch (Exception e)
            {
                strErrors = e.Message;
            }
            return blnHasEncounter;
        }//End: public bool UpdateHoldTimeOut(

        /// <summary>
        /// Draws every active character in list order with the same view, projection and
        /// normal-rotation matrices.
        /// </summary>
        public void DrawModel(Matrix mtxView, Matrix mtxProjection, Matrix mtxWorldRotationForNormals)
        {
            int i = 0; //Collection loop variable

            for (i = 0; i < lstNPChars.Count; i++)
            {
                lstNPChars[i].DrawModel(mtxView, mtxProjection, mtxWorldRotationForNormals);
            }
        }

        /// <summary>
        /// Re-aims the character at lngIndex and moves it to its place in the distance ordering. It
        /// is inserted before the first entry whose stored distance is larger; on a tie it goes
        /// after the equal entries, and if nothing is larger it goes at the end. Other entries keep
        /// the distances from their own last re-target, so the ordering is only as fresh as those
        /// values. Afterwards i holds the character's new index, and the nearer characters before
        /// it decide whether it sidesteps.
        /// </summary>
        public void SetTarget(int lngIndex, Vector3 vecTarget, Vector3 vecTargetSpeed,
                             ref clsDirectionMgr dirMgrHelper, 
                             ref Random rndRandomMgr)
        {
            int i = 0; //Collection loop variable
            int j = 0; //Collection loop variable

            int lngCloserRotIndex = 0;

            bool blnInsertedInOrder = false;
            clsNPChar npcNPChar = null;

            int lngFlockSideAngle = 0;
            bool blnFoundClose = false;
            try
            {
                if (0 <= lngIndex && lngIndex < lstNPChars.Count)
                {
                    blnInsertedInOrder = false;

                    npcNPChar = lstNPChars[lngIndex];
                    lstNPChars.RemoveAt(lngIndex);
                    // The character is out of the list while SetTarget runs, so the search below
                    // never compares it with itself.
                    npcNPChar.SetTarget(vecTarget, vecTargetSpeed, ref dirMgrHelper, ref rndRandomMgr);

                    for (i = 0; i < lstNPChars.Count; i++)
                    {
                        if (npcNPChar.dblTargetDistanceSq < lstNPChars[i].dblTargetDistanceSq)
                        {
                            lstNPChars.Insert(i, npcNPChar);
                            blnInsertedInOrder = true;
                            break;
                        }
                    }
                    if (!blnInsertedInOrder)
                    {
                        i = lstNPChars.Count;
                        lstNPChars.Add(npcNPChar);
                    }
                    // Sidestep is cleared first, so it remains only if a nearer neighbour is found
                    // on this call.
                    npcNPChar.pptNPChar.dblMoveSide = 0;
                    // The nearest character (new index 0) never sidesteps.
                    if (0 < i)
                    {
                        for (j = 0; j < i; j++)
                        {
                            // Each nearer neighbour's tolerance comes from that neighbour's own
                            // distance band. For example, a neighbour at rotation index 100 with a
                            // tolerance of 5 makes a character at 103 sidestep, because the
                            // difference is 3.
                            lngFlockSideAngle = FlockSideAngle(lstNPChars[j].dblTargetDistanceSq);
                            lngCloserRotIndex = lstNPChars[j].lngTargetHorzRotationIndex;
                            {
                                if (AbsI(npcNPChar.lngTargetHorzRotationIndex - lngCloserRotIndex) <= lngFlockSideAngle)
                                {
                                    blnFoundClose = true;
                                    break;
                                }
                            }
                        }
                        if (blnFoundClose)
                        {
                            // Sidestep speed comes from the character; its sign is flipped for
                            // right-flocking characters, so alternating spawns split to opposite
                            // sides.
                            npcNPChar.pptNPChar.dblMoveSide = npcNPChar.MoveSideSpeed();
                            if (npcNPChar.blnFlockToRight) npcNPChar.pptNPChar.dblMoveSide = -npcNPChar.pptNPChar.dblMoveSide;
                        }
                    }
                }//End: if (0 <= lngIndex && lngIndex < lstNPChars.Count)
            }//End: try
            catch (Exception e)
            {
                strErrors = e.Message;
            }
        }//End: public void SetTarget(

        /// <summary>
        /// Maps a squared distance to a rotation-index tolerance. The first band whose squared
        /// limit exceeds the value wins; anything beyond the third limit gets
        /// cstFlockSideRangeAngle3.
        /// </summary>
        private int FlockSideAngle(float dblFlockSideDist)
        {
            int lngFlockSideAngle = clsAgainstTheDeadGame.cstFlockSideRangeAngle3;
            if (dblFlockSideDist < clsAgainstTheDeadGame.cstFlockSideRangeDistSq0) lngFlockSideAngle = clsAgainstTheDeadGame.cstFlockSideRangeAngle0;
            else if (dblFlockSideDist < clsAgainstTheDeadGame.cstFlockSideRangeDistSq1) lngFlockSideAngle = clsAgainstTheDeadGame.cstFlockSideRangeAngle1;
            else if (dblFlockSideDist < clsAgainstTheDeadGame.cstFlockSideRangeDistSq2) lngFlockSideAngle = clsAgainstTheDeadGame.cstFlockSideRangeAngle2;
            return lngFlockSideAngle;
        }

        /// <summary>
        /// Hands over to mobDeadOnes the first active character whose DeathByParent accepts the
        /// given status change. It stops after one, so a caller wanting all of them repeats until
        /// it returns false. Exceptions are caught into a local and not into strErrors.
        /// </summary>
        public bool CleanDeathByParent(ref clsMob mobDeadOnes, 
                                        clsAgainstTheDeadGame.cstChgStatusToParent lngChgStatusToParent)
        {
            bool blnPassPuppet = false;
            int lngCollectionIndex = 0;

            clsNPChar npcNPC = null;
            string strMsgBuilder = "";

            try
            {
                for (lngCollectionIndex = 0; lngCollectionIndex < lstNPChars.Count; lngCollectionIndex++)
                {
                    npcNPC = lstNPChars[lngCollectionIndex];
                    if (npcNPC.DeathByParent(lngChgStatusToParent))
                    {
                        mobDeadOnes.lstCharsToPass.Add(npcNPC);
                        lstNPChars.RemoveAt(lngCollectionIndex);
                        blnPassPuppet = true;
                        break;
                    }//End: if (npcNPC.DeathByParent(lngChgStatusToParent))
                }
            }
            catch (Exception e)
            {
                strMsgBuilder = e.Message;
            }
            return blnPassPuppet;
        }//End: public bool CleanDeathByParent(

        /// <summary>
        /// Resolves one shot from the hunter against the active list in order, so nearer characters
        /// are normally tested first. Each character must pass an angle window and then a
        /// sideways-distance check; the first one that passes takes the hit, and no character
        /// behind it is hit. A fatal hit moves the character to mobDeadOnes and adds its kill
        /// points to lngGameScore; any other hit adds 1. The result is cstNoHit when nothing
        /// passes.
        /// </summary>
        public clsAgainstTheDeadGame.cstHitType CheckHit(Vector3 vecHunterPos, Vector3 vecHunterDir, int lngHunterRotIndex, 
                                            int lngDamage, ref int lngGameScore, 
                                            ref clsDirectionMgr dirMgrHelper, 
                                            ref clsMob mobDeadOnes)
        {
            clsAgainstTheDeadGame.cstHitType lngCheckHit = clsAgainstTheDeadGame.cstHitType.cstNoHit;
            int lngCollectionIndex = 0;

            clsNPChar npcNPC = null;
            Vector3 vecDistPlaces = Vector3.Zero;
            int lngHitFullGapAngle = 720;
            int lngGapRightLim = 0;
            int lngGapLeftLim = 0;
            int lngHitDir = 0;
            float dblIntercepX = 0;
            float dblWidthHit = 0;
            int lngHitSide = 1;

            try
            {
                for (lngCollectionIndex = 0; lngCollectionIndex < lstNPChars.Count; lngCollectionIndex++)
                {
                    npcNPC = lstNPChars[lngCollectionIndex];

                    // The half-width of the angle window shrinks or grows with the character's
                    // distance band.
                    lngHitFullGapAngle = IdentifyHitGap(npcNPC.dblTargetDistanceSq);

                    // Subtracting half a round turns the character's own direction-to-target
                    // around. For example, with a full round of 360, a target index of 30 and a
                    // gap of 10: 30 − 10 − 180 = −160, wrapped to 200, so the window runs from 200
                    // to 220.
                    lngGapLeftLim = npcNPC.lngTargetHorzRotationIndex - lngHitFullGapAngle - dirMgrHelper.lngHalfRound;
                    while (lngGapLeftLim < 0) lngGapLeftLim += dirMgrHelper.lngFullRound;
                    lngGapRightLim = lngGapLeftLim + 2 * lngHitFullGapAngle;
                    lngHitDir = lngHunterRotIndex;
                    // The hunter index is lifted by one round when it lies below the left limit,
                    // so windows that cross the wrap point still compare correctly. For example,
                    // with limits 350–370 and a hunter index of 5, the index becomes 365 and falls
                    // inside.
                    if (lngHitDir < lngGapLeftLim) lngHitDir += dirMgrHelper.lngFullRound;

                    // Strict comparisons: a hunter index exactly on either limit misses.
                    if (lngGapLeftLim < lngHitDir && lngHitDir < lngGapRightLim)
                    {
                        // The offset to the character is projected on the aiming line along the
                        // hunter direction's larger component, so the division never uses the
                        // smaller one.
                        vecDistPlaces = npcNPC.pptNPChar.vecPosition - vecHunterPos;
                        // If the chosen component is zero, the width stays at 20000 and the side
                        // at 1. The hit then registers only if lngTargetWidth is at least 20000.
                        dblWidthHit = 20000F;
                        lngHitSide = 1;
                        if (AbsM(vecHunterDir.X) < AbsM(vecHunterDir.Z))
                        {
                            if (vecHunterDir.Z != 0)
                            {
                                // For example, a direction of (0.5, 0, −1) and an offset of (3, 0,
                                // −4) give an intercept of 0.5 × −4 / −1 = 2 and a miss width of 3
                                // − 2 = 1. The side is HitSideM(1, 1) = 1.
                                dblIntercepX = (vecHunterDir.X * vecDistPlaces.Z) / vecHunterDir.Z;
                                dblWidthHit = vecDistPlaces.X - dblIntercepX;
                                lngHitSide = HitSideM(SignM(dblWidthHit), SignM(-vecHunterDir.Z));
                            }
                        }
                        else
                        {
                            if (vecHunterDir.X != 0)
                            {
                                dblIntercepX = (vecHunterDir.Z * vecDistPlaces.X) / vecHunterDir.X;
                                dblWidthHit = vecDistPlaces.Z - dblIntercepX;
                                lngHitSide = HitSideM(SignM(dblWidthHit), SignM(vecHunterDir.X));
                            }
                        }

                        if (AbsM(dblWidthHit) <= npcNPC.lngTargetWidth)
                        {
                            // Hit decides the hit type from damage and side. The break after it
                            // means one shot damages at most one character.
                            lngCheckHit = npcNPC.Hit(lngDamage, lngHitSide);
                            if (lngCheckHit == clsAgainstTheDeadGame.cstHitType.cstFatalHit)
                            {
                                npcNPC.lngNPCStatus = clsAgainstTheDeadGame.cstNPCharStatus.cstDead;
                                mobDeadOnes.lstCharsToPass.Add(npcNPC);
                                // The removal is followed by the break, so the loop index never
                                // advances past a shifted entry.
                                lstNPChars.RemoveAt(lngCollectionIndex);
                                lngGameScore += npcNPC.lngKillPoints;
                            }
                            else lngGameScore++;
                            break;
                        }//End: if (AbsM(dblWidthHit) <= npcNPC.lngTargetWidth)
                    }//End: if (lngGapLeftLim < lngHitDir && lngHitDir < lngGapRightLim)
                }//End: for (lngCollectionIndex = 0; lngCollectionIndex < lstNPChars.Count; lngCollectionIndex++)
            }//End: try
            catch (Exception e)
            {
                strErrors = e.Message;
            }
            return lngCheckHit;
        }

        /// <summary>
        /// Maps a squared distance to the angle-window half-width used by CheckHit. The first band
        /// whose limit exceeds the value wins; beyond the third limit, cstCheckHitRotGap3 is used.
        /// </summary>
        private int IdentifyHitGap(float dblLengthSq)
        {
            int lngFullHitGap = clsAgainstTheDeadGame.cstCheckHitRotGap3;
            if (dblLengthSq < clsAgainstTheDeadGame.cstCheckHitLengthSq0) lngFullHitGap = clsAgainstTheDeadGame.cstCheckHitRotGap0;
            else if (dblLengthSq < clsAgainstTheDeadGame.cstCheckHitLengthSq1) lngFullHitGap = clsAgainstTheDeadGame.cstCheckHitRotGap1;
            else if (dblLengthSq < clsAgainstTheDeadGame.cstCheckHitLengthSq2) lngFullHitGap = clsAgainstTheDeadGame.cstCheckHitRotGap2;
            return lngFullHitGap;
        }

        /// <summary>
        /// Returns the first sign unchanged, or negated when the second sign is negative; a zero
        /// second sign counts as positive.
        /// </summary>
        private int HitSideM(int lngDiffSign, int lngInvSign)
        {
            int lngHitSideSign = Math.Sign(lngInvSign);
            if (lngHitSideSign < 0) return -lngDiffSign;
            return lngDiffSign;
        }

        /// <summary>
        /// Drains the hand-off queue into the active list, from the end, so the last queued entries
        /// are appended first. It returns how many of them have dead status. Any moved character
        /// carrying one of the four pickup types spawns that pickup at its position, whether or not
        /// it is dead. For example, a queue of [A dead with a health pack, B alive] appends B then
        /// A, returns 1 and adds one pickup at A's position.
        /// </summary>
        public int FlushDeadCount( ref clsPickItemList pitPickItems, 
                                    ref clsDirectionMgr dirMgrHelper, 
                                    ref clsAnimLibrary libAnimations,
                                    ContentManager oMyContentMgr,
                                    GraphicsDevice grpGraphics)
        {
            int lngDeadCount = 0;
            int lngCollectionIndex = 0;
            clsNPChar npcCharacter = null;
            if (0 < lstCharsToPass.Count)
            {
                for (lngCollectionIndex = lstCharsToPass.Count - 1; lngCollectionIndex >= 0; lngCollectionIndex--)
                {
                    npcCharacter = lstCharsToPass[lngCollectionIndex];
                    lstCharsToPass.RemoveAt(lngCollectionIndex);
                    lstNPChars.Add(npcCharacter);
                    if (npcCharacter.lngNPCStatus == clsAgainstTheDeadGame.cstNPCharStatus.cstDead)
                    {
                        lngDeadCount++;
                    }
                    // Only these four pickup types spawn anything; any other value, including
                    // cstNone, adds no pickup.
                    switch (npcCharacter.lngAfterDeathPickup)
                    {
                        case clsLevelScriptMgr.cstNPCharType.cstHealthPack01:
                        case clsLevelScriptMgr.cstNPCharType.cstBulletCase12ga:
                        case clsLevelScriptMgr.cstNPCharType.cstBulletCase09mm:
                        case clsLevelScriptMgr.cstNPCharType.cstGateKey:
                            pitPickItems.AddPickItem(new clsNPCDistItem(
                                                            npcCharacter.lngAfterDeathPickup,
                                                            npcCharacter.pptNPChar.vecPosition,
                                                            npcCharacter.pptNPChar.lngLabPositionX,
                                                            npcCharacter.pptNPChar.lngLabPositionY,
                                                            npcCharacter.pptNPChar.lngLabPositionZ,
                                                            0, clsLevelScriptMgr.cstNPCharType.cstNone), ref dirMgrHelper, ref libAnimations, oMyContentMgr, grpGraphics);
                            break;
                    }//End: switch (npcCharacter.lngAfterDeathPickup)
                }//End: for (lngCollectionIndex = lstCharsToPass.Count - 1; lngCollectionIndex >= 0; lngCollectionIndex--)
            }//End: if (0 < lstCharsToPass.Count)
            return lngDeadCount;
        }//End: public int FlushDeadCount(

        /// <summary>
        /// Clears the hold-selection flag on every active character, so a later
        /// RemoveAllButSelectedHold keeps none unless some are flagged again.
        /// </summary>
        public void ClearSelectedHold()
        {
            int lngMobIndex = 0; //Collection loop variable
            for (lngMobIndex = 0; lngMobIndex < lstNPChars.Count; lngMobIndex++)
            {
                lstNPChars[lngMobIndex].blnSelectedHold = false;
            }
        }
        /// <summary>
        /// Keeps at most one selected character in this group and moves every other one to
        /// mobHoldTimeOut after calling Dig. Walking from the end, the kept one is the
        /// highest-index selected character. For example, with flags at indices 1 and 3 of five
        /// entries, index 3 stays and 4, 2, 1 and 0 are moved. Returns true when one was kept.
        /// </summary>
        public bool RemoveAllButSelectedHold(ref clsMob mobHoldTimeOut)
        {
            bool blnHasDone = false;
            int lngMobIndex = 0; //index loop variable
            clsNPChar npcHoldCollar = null; //enemy puppet container

            try
            {
                for (lngMobIndex = lstNPChars.Count - 1; lngMobIndex >= 0; lngMobIndex--)
                {
                    npcHoldCollar = lstNPChars[lngMobIndex];

                    // blnHasDone also marks that a character has already been kept, so later
                    // selected characters are moved like the rest.
                    if (npcHoldCollar.blnSelectedHold && !blnHasDone) blnHasDone = true;
                    else
                    {
                        lstNPChars.RemoveAt(lngMobIndex);
                        npcHoldCollar.Dig();
                        mobHoldTimeOut.lstNPChars.Add(npcHoldCollar);
                    }
                    npcHoldCollar = null;
                }//End: for (lngMobIndex = lstNPChars.Count - 1; lngMobIndex >= 0; lngMobIndex--)
            }//End: try
            catch (Exception e)
            {
                strErrors = e.Message;
            }

            return blnHasDone;
        }//End: public bool RemoveAllButSelectedHold(

        /// <summary>
        /// Moves every active character to mobHoldTimeOut after calling Dig, walking from the end.
        /// Returns true on completion, including for an empty list, and false only if an exception
        /// stops it.
        /// </summary>
        public bool RemoveAllToHold(ref clsMob mobHoldTimeOut)
        {
            bool blnHasDone = false;
            int lngMobIndex = 0; //index loop variable
            clsNPChar npcHoldCollar = null; //enemy puppet container

            try
            {
                for (lngMobIndex = lstNPChars.Count - 1; lngMobIndex >= 0; lngMobIndex--)
                {
                    npcHoldCollar = lstNPChars[lngMobIndex];

                    lstNPChars.RemoveAt(lngMobIndex);
                    npcHoldCollar.Dig();
                    mobHoldTimeOut.lstNPChars.Add(npcHoldCollar);
                    npcHoldCollar = null;
                }//End: for (lngMobIndex = lstNPChars.Count - 1; lngMobIndex >= 0; lngMobIndex--)
                blnHasDone = true;
            }//End: try
            catch (Exception e)
            {
                strErrors = e.Message;
            }

            return blnHasDone;
        }//End: public bool RemoveAllToHold(

        #region WHO CARES
        private float AbsM(float dblValue)
        {
            if (0 <= dblValue) return dblValue;
            return -dblValue;
        }
        private int AbsI(int lngValue)
        {
            if (0 <= lngValue) return lngValue;
            return -lngValue;
        }
        /// <summary>
        /// Returns 1, −1 or 0; a NaN input fails both comparisons and also yields 0.
        /// </summary>
        private int SignM(float dblValue)
        {
            int lngValue = 0;
            if (0 < dblValue) lngValue = 1;
            else if (dblValue < 0) lngValue = -1;
            return lngValue;
        }
        /// <summary>
        /// Returns the current ID and then advances. After 1000 is handed out, the counter goes
        /// past 1000 and resets, so IDs run 1 to 1000 and repeat. UpdateEnemyChars and
        /// UpdateTheatre draw from this one counter.
        /// </summary>
        private int GetHitID()
        {
            int lngValue = lngNextHitID;
            lngNextHitID++;
            if (1000 < lngNextHitID) lngNextHitID = 1;
            return lngValue;
        }
        #endregion

        /// <summary>
        /// Allows a back-stab teleport only when the rate is above 1 and no larger than the active
        /// count, and every active character shares the first one's two player-quadrant flags. For
        /// example, rate 2 with three characters all in the same quadrant gives true; one character
        /// in a different quadrant, or a rate of 1, gives false.
        /// </summary>
        public bool DoTeleport(int lngBackStabberRate)
        {
            bool blnDoTeletranspot = true;
            int lngHitPointIndex = 0;
            bool blnFirstPlayerQuadrantX = true;
            bool blnFirstPlayerQuadrantZ = true;
            clsNPChar npcCharacter = null;

            if (1 < lngBackStabberRate && lngBackStabberRate <= lstNPChars.Count)
            {
                npcCharacter = lstNPChars[0];
                blnFirstPlayerQuadrantX = npcCharacter.blnPlayerQuadrantX;
                blnFirstPlayerQuadrantZ = npcCharacter.blnPlayerQuadrantZ;
                for (lngHitPointIndex = 1; lngHitPointIndex < lstNPChars.Count; lngHitPointIndex++)
                {
                    npcCharacter = lstNPChars[lngHitPointIndex];
                    if (npcCharacter.blnPlayerQuadrantX != blnFirstPlayerQuadrantX ||
                        npcCharacter.blnPlayerQuadrantZ != blnFirstPlayerQuadrantZ)
                    {
                        blnDoTeletranspot = false;
                        break;
                    }
                }//End: for (lngHitPointIndex = 1; lngHitPointIndex < lstNPChars.Count; lngHitPointIndex++)
            }//End: if (1 < lngBackStabberRate && lngBackStabberRate <= lstNPChars.Count)
            else blnDoTeletranspot = false;
            return blnDoTeletranspot;
        }//End: public bool DoTeleport(int lngBackStabberRate)
    }
}
