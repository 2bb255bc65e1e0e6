/*
 * Picks where a new enemy appears near a puppet and what kind it is. Spawn and Teleport each try
 * up to three random distances between the near and far limits along a direction. Each accepts the
 * first point that lies in the labyrinth, on a Z layer above 4 and below lngLabMaxZ minus 4, and
 * on a floor cell. Spawn takes its direction from a spread of rotation indices and may draw the
 * enemy type from the weighted lstCritters list, along with a random pickup. Teleport looks up its
 * direction from the offset between two points and always gives cstZombie01A with no pickup.
 */
namespace AgainstTheDead
{
    using Microsoft.Xna.Framework;
    using System;
    using System.Collections.Generic;

    internal class clsEnemySpawnMgr
    {
        public int lngSpawnDistanceFar;
        public int lngSpawnDistanceNear;
        /// <summary>
        /// Weighted entries that LotteryNPC reads in list order; their odds are summed against a
        /// draw of 0 to 99.
        /// </summary>
        public List<clsSpawnProbItem> lstCritters;
        /// <summary>
        /// Only Spawn sets this, and only when it succeeds, so it keeps the latest spawn that
        /// worked. Teleport never changes it.
        /// </summary>
        public clsNPCDistItem spnLastKnownGood;
        /// <summary>
        /// Receives the message of an exception caught in LotteryNPC.
        /// </summary>
        private string strErrors;

        public clsEnemySpawnMgr()
        {
            this.lngSpawnDistanceNear = clsAgainstTheDeadGame.cstSpawnDistanceNear01;
            this.lngSpawnDistanceFar = clsAgainstTheDeadGame.cstSpawnDistanceFar01;
            this.lstCritters = new List<clsSpawnProbItem>();
            this.spnLastKnownGood = null;
            this.strErrors = "";
        }

        private void FailSafe()
        {
            // Fills an empty list with two entries whose odds add up to 100. A list that has any
            // entries is left as it is.
            if (0 >= this.lstCritters.Count)
            {
                this.lstCritters.Add(new clsSpawnProbItem(clsLevelScriptMgr.cstNPCharType.cstZombie01A, 90));
                this.lstCritters.Add(new clsSpawnProbItem(clsLevelScriptMgr.cstNPCharType.cstZombie02D, 10));
            }
        }

        private clsLevelScriptMgr.cstNPCharType LotteryNPC(ref Random rndRandomMgr)
        {
            clsLevelScriptMgr.cstNPCharType lngNPCCharType = clsLevelScriptMgr.cstNPCharType.cstZombie01A;
            // Next excludes its upper bound, so the draw runs from 0 to 99.
            int lngDraw = rndRandomMgr.Next(0, 100);
            int lngOddsSum = 0;
            int index = 0;
            try
            {
                this.FailSafe();
                // Each step takes the entry's type and adds its odds, and the loop stops once the
                // sum passes the draw. With the default list, a draw of 42 stops after the first
                // entry (sum 90) and gives cstZombie01A. A draw of 95 goes on to the second entry
                // (sum 100) and gives cstZombie02D. If all the odds together add up to no more
                // than the draw, the last entry wins.
                while ((index < this.lstCritters.Count) && (lngOddsSum <= lngDraw))
                {
                    lngNPCCharType = this.lstCritters[index].lngNPCCharType;
                    lngOddsSum += this.lstCritters[index].lngOdds;
                    index++;
                }
            }
            catch (Exception exception)
            {
                // After an exception, the type reached so far is still returned.
                this.strErrors = exception.Message;
            }
            return lngNPCCharType;
        }

        /// <summary>
        /// Out of 50: 2 give a 9mm bullet case, 1 a health pack, 2 a 12-gauge shell case, and the
        /// other 45 give no pickup.
        /// </summary>
        private clsLevelScriptMgr.cstNPCharType LotteryPick(ref Random rndRandomMgr)
        {
            clsLevelScriptMgr.cstNPCharType blank = clsLevelScriptMgr.cstNPCharType.cstNone;
            switch (rndRandomMgr.Next(0, 50))
            {
                case 0:
                case 1:
                    return clsLevelScriptMgr.cstNPCharType.cstBulletCase09mm;
                case 2:
                    return clsLevelScriptMgr.cstNPCharType.cstHealthPack01;

                case 3:
                case 4:
                    return clsLevelScriptMgr.cstNPCharType.cstBulletCase12ga;

                default:
                    return blank;
            }
        }

        /// <summary>
        /// Lets callers make sure lstCritters is filled before any draw.
        /// </summary>
        public void Normalize()
        {
            this.FailSafe();
        }

        /// <summary>
        /// Returns null when pptTarget is null, or when three tries find no usable floor cell.
        /// </summary>
        public clsNPCDistItem Spawn(clsPuppet pptTarget, bool blnBackStabber, int lngRotationDelta, clsLevelScriptMgr.cstNPCharType lngAfterDeathPickup, bool blnLotteryDraw, ref clsLabyrinth lbrWorldMap, ref clsDirectionMgr dirMgrHelper, ref Random rndRandomMgr)
        {
            clsNPCDistItem item = null;
            Vector3 vecSpawnPosition = Vector3.Zero;
            Vector3 vecDirection = Vector3.Zero;
            int lngRotIndex = 0;
            int lngSpawnDistance = this.lngSpawnDistanceNear;
            int lngPosX = 0;
            int lngPosY = 0;
            int lngPosZ = 0;
            int lngAttempts = 3;
            bool blnDone = false;
            bool blnInsideMap = false;
            clsCell cell = null;
            clsLevelScriptMgr.cstNPCharType lngNPCCharType = clsLevelScriptMgr.cstNPCharType.cstZombie01A;
            if (pptTarget != null)
            {
                while (!blnDone)
                {
                    // The distance falls between near and far, with far excluded.
                    lngSpawnDistance = rndRandomMgr.Next(this.lngSpawnDistanceNear, this.lngSpawnDistanceFar);
                    // The index is lngRotationDelta times a whole number from -5 to +5. With a
                    // delta of 10, it lands in -50..50 in steps of 10.
                    lngRotIndex = (rndRandomMgr.Next(0, 11) - 5) * lngRotationDelta;
                    if (blnBackStabber)
                    {
                        // For a back stabber, the spread is shifted by half a round.
                        lngRotIndex += dirMgrHelper.lngHalfRound;
                    }
                    // The index is passed by ref, so the facing set below uses whatever value this
                    // call leaves in it.
                    vecDirection = dirMgrHelper.GetDirectionItem(ref lngRotIndex).vecDirection;
                    vecSpawnPosition = pptTarget.vecPosition + (vecDirection * lngSpawnDistance);
                    blnInsideMap = lbrWorldMap.IdentifyCellPosition(vecSpawnPosition, out lngPosX, out lngPosY, out lngPosZ);
                    if (blnInsideMap)
                    {
                        if ((4 < lngPosZ) && (lngPosZ < (lbrWorldMap.lngLabMaxZ - 4)))
                        {
                            cell = lbrWorldMap.CellItem(lngPosX, lngPosY, lngPosZ);
                            if (cell != null)
                            {
                                if (cell.blnIsFloor)
                                {
                                    // A random pickup is resolved only once a floor cell has been
                                    // found, and the result replaces the argument.
                                    if (lngAfterDeathPickup == clsLevelScriptMgr.cstNPCharType.cstRandom)
                                    {
                                        lngAfterDeathPickup = this.LotteryPick(ref rndRandomMgr);
                                    }
                                    // Without a lottery draw, the enemy stays cstZombie01A.
                                    if (blnLotteryDraw)
                                    {
                                        lngNPCCharType = this.LotteryNPC(ref rndRandomMgr);
                                    }
                                    // The facing is the rotation index plus half a round.
                                    item = new clsNPCDistItem(lngNPCCharType, vecSpawnPosition, lngPosX, lngPosY, lngPosZ, dirMgrHelper.lngHalfRound + lngRotIndex, lngAfterDeathPickup);
                                }
                            }
                        }
                        else
                        {
                            blnInsideMap = false;
                        }
                    }
                    if (item == null)
                    {
                        lngAttempts--;
                        if (0 >= lngAttempts)
                        {
                            blnDone = true;
                        }
                    }
                    else
                    {
                        blnDone = true;
                    }
                }
            }
            if (item != null)
            {
                this.spnLastKnownGood = item;
            }
            return item;
        }

        /// <summary>
        /// The direction comes from vecOrigin and vecTarget, which do not change between tries, so
        /// only the distance is drawn again. All three tries therefore lie along one direction from
        /// vecTarget.
        /// </summary>
        public clsNPCDistItem Teleport(Vector3 vecTarget, Vector3 vecOrigin, ref clsLabyrinth lbrWorldMap, ref clsDirectionMgr dirMgrHelper, ref Random rndRandomMgr)
        {
            Vector3 vecSpawnPosition;
            Vector3 vecDirection;
            clsNPCDistItem item = null;
            clsDirectionItem directionItem = new clsDirectionItem(0.0);
            Vector3 vecOffset = vecTarget - vecOrigin;
            vecSpawnPosition = Vector3.Zero;
            vecDirection = Vector3.Zero;
            int lngRotIndex = 0;
            int lngSpawnDistance = this.lngSpawnDistanceNear;
            int lngPosX = 0;
            int lngPosY = 0;
            int lngPosZ = 0;
            int lngAttempts = 3;
            bool blnDone = false;
            bool blnInsideMap = false;
            clsCell cell = null;
            while (!blnDone)
            {
                lngSpawnDistance = rndRandomMgr.Next(this.lngSpawnDistanceNear, this.lngSpawnDistanceFar);
                // The negated offset is vecOrigin minus vecTarget, on its X and Z parts.
                directionItem = dirMgrHelper.GetItemByTangent(-vecOffset.X, -vecOffset.Z, out lngRotIndex);
                vecDirection = directionItem.vecDirection;
                vecSpawnPosition = vecTarget + (vecDirection * lngSpawnDistance);
                blnInsideMap = lbrWorldMap.IdentifyCellPosition(vecSpawnPosition, out lngPosX, out lngPosY, out lngPosZ);
                if (blnInsideMap)
                {
                    if ((4 < lngPosZ) && (lngPosZ < (lbrWorldMap.lngLabMaxZ - 4)))
                    {
                        if ((cell = lbrWorldMap.CellItem(lngPosX, lngPosY, lngPosZ)) != null)
                        {
                            if (cell.blnIsFloor)
                            {
                                item = new clsNPCDistItem(clsLevelScriptMgr.cstNPCharType.cstZombie01A, vecSpawnPosition, lngPosX, lngPosY, lngPosZ, dirMgrHelper.lngHalfRound + lngRotIndex, clsLevelScriptMgr.cstNPCharType.cstNone);
                            }
                        }
                    }
                    else
                    {
                        blnInsideMap = false;
                    }
                }
                if (item == null)
                {
                    lngAttempts--;
                    if (0 >= lngAttempts)
                    {
                        blnDone = true;
                    }
                }
                else
                {
                    blnDone = true;
                }
            }
            return item;
        }
    }
}
