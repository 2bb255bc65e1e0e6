/*
 * Tracks the current level and wave and drives enemy spawning from a level script keyed by player
 * row. Update receives the player's row. When that row is past the last one handled, the script
 * entry for it is copied into the mob-control settings, the spawn probability table and the boss
 * mob. SetLevel resets the wave, the message and the mob control for a new level. Crowd, AccKills
 * and lngEnemiesKilled pass through to the mob control, returning 0 or doing nothing while it is
 * null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AgainstTheDead
{
    internal class clsLevelMgr
    {
        private int lngLocalLevel = 0;
        public int lngWave  = 0;
        public clsMobCtrlLevel ctlMobLevel = new clsMobCtrlLevel(1, 1, -2, 30, 1, 5);
        public clsEnemySpawnMgr spwEnemies = new clsEnemySpawnMgr();
        public clsLevelScriptMgr lvlScriptMgr = null;
        public clsLevelBossMob lvlBossMob = null;
        public string strLevelMsg = "";
        private string strErrors = "";


        public clsLevelMgr()
        {
        }

        public int lngEnemiesKilled
        {
            get 
            {
                int iReturn = 0;
                if (ctlMobLevel != null)
                {
                    iReturn = ctlMobLevel.lngEnemiesKilled;
                }
                return (iReturn); 
            }
        }

        public void Update(int lngPlayerRow)
        {
            int iLocIndex = 0;
            clsLevelScriptItem ItemOne = null;
            List<clsLevelCritter> lstCritters = null;
            if (ctlMobLevel != null)
            {
                // Only forward progress does any work; a row at or behind the last handled row is
                // ignored.
                if (ctlMobLevel.lngCurrentLevelRow < lngPlayerRow)
                {
                    try
                    {
                        // When SetIndex returns true, lngCurrentIndex is read as the entry to
                        // apply. When it returns false, only the stored row advances below.
                        if (lvlScriptMgr.SetIndex(lngPlayerRow))
                        {
                            ItemOne = lvlScriptMgr.lstLevelRows[lvlScriptMgr.lngCurrentIndex];
                            ctlMobLevel.lngStandardCrowd = ItemOne.lngStandardCrowd;
                            ctlMobLevel.lngPenaltyIncrCrowdPerRow = ItemOne.lngPenaltyCrowd;
                            ctlMobLevel.lngBackStabberRate = ItemOne.lngBackStabberRate;
                            ctlMobLevel.lngSpawnGap = ItemOne.lngSpawnGap;
                            ctlMobLevel.lngRowIncrement = ItemOne.lngRowIncrement;
                            ctlMobLevel.lngMaxConcurrentNPC = ItemOne.lngMaxConcurrentNPC;
                            // Waves count from 1 and only move up. Script index 2 gives wave 3 and
                            // the message "  <level>-03". Returning to an earlier index leaves the
                            // wave as it is.
                            if (lngWave <= lvlScriptMgr.lngCurrentIndex)
                            {
                                lngWave = lvlScriptMgr.lngCurrentIndex + 1;
                                strLevelMsg = "  " + lngLocalLevel.ToString() + "-" + lngWave.ToString("00");
                            }
                            lstCritters = ItemOne.lstCritters;
                            // An entry with no critters keeps the previous spawn table instead of
                            // emptying it.
                            if (0 < lstCritters.Count)
                            {
                                spwEnemies.lstCritters.Clear();
                                for (iLocIndex = 0; iLocIndex < lstCritters.Count; iLocIndex++)
                                {
                                    spwEnemies.lstCritters.Add(new clsSpawnProbItem(lstCritters[iLocIndex].lngNPCCharType, lstCritters[iLocIndex].lngOdds));
                                }
                            }
                            // An out-of-range boss index, such as -1, keeps the current boss mob.
                            if (0 <= ItemOne.lngBossIndex && ItemOne.lngBossIndex < lvlScriptMgr.lstLevelBossMobs.Count)
                            {
                                lvlBossMob = lvlScriptMgr.lstLevelBossMobs[ItemOne.lngBossIndex];
                            }
                        }
                        // Stored even when no script entry applied, so the same row is not
                        // processed twice.
                        ctlMobLevel.lngCurrentLevelRow = lngPlayerRow;
                    }
                    catch (Exception exp)
                    {
                        // Only the last error message is kept. The row is not marked as handled,
                        // so the next Update with that row tries again.
                        strErrors = exp.Message;
                    }
                }
            }
        }

        public void SetLevel(int lngLevel)
        {
            lngLocalLevel = lngLevel;
            strLevelMsg = "  " + lngLocalLevel.ToString();
            lngWave = 0;
            // Builds new mob control with the same arguments as the field initializer, replacing
            // the old object's row progress and kill count.
            ctlMobLevel = new clsMobCtrlLevel(1, 1, -2, 30, 1, 5);
        }

        public int Crowd()
        {
            int iReturn = 0;
            if (ctlMobLevel != null)
            {
                iReturn = ctlMobLevel.Crowd();
            }
            return (iReturn);
        }

        public void AccKills(int lngKills)
        {
            if (ctlMobLevel != null)
            {
                ctlMobLevel.AccKills(lngKills);
            }
        }
    }
}
