/*
 * Tracks how many enemies a level still owes as the player moves up through rows. Each row step
 * adds lngStandardCrowd to the kill quota and moves any unmet part of the old quota into a penalty
 * crowd. AccKills counts kills, and Crowd reports the quota left plus the penalty. The other
 * public fields hold spawn settings for callers.
 */
namespace AgainstTheDead
{
    internal class clsMobCtrlLevel
    {
        public int lngBackStabberRate;
        private int lngLocalCurrentLevelRow;
        private int lngLocalEnemiesKilled;
        private int lngLocalEnemiesToKill;
        private int lngLocalPenaltyCrowd;
        private int lngLocalRowIncrement;
        public int lngMaxConcurrentNPC;
        public int lngPenaltyIncrCrowdPerRow;
        public int lngSpawnGap;
        public int lngSpawnRotDelta;
        public int lngStandardCrowd;

        /// <summary>
        /// The settings come from the arguments. Only lngSpawnRotDelta is derived.
        /// </summary>
        public clsMobCtrlLevel(int StandardCrowd, int PenaltyCrowdPerRow, int BackStabberRate, int SpawnGap, int RowIncrement, int MaxConcurrentNPC)
        {
            this.lngLocalCurrentLevelRow = 0;
            this.lngLocalPenaltyCrowd = 0;
            this.lngLocalEnemiesKilled = 0;
            this.lngLocalEnemiesToKill = 0;
            this.lngSpawnRotDelta = clsAgainstTheDeadGame.cstSpawnRotDelta;
            this.lngStandardCrowd = StandardCrowd;
            this.lngPenaltyIncrCrowdPerRow = PenaltyCrowdPerRow;
            this.lngBackStabberRate = BackStabberRate;
            this.lngRowIncrement = RowIncrement;
            this.lngSpawnGap = SpawnGap;
            this.lngMaxConcurrentNPC = MaxConcurrentNPC;
            // Crowds of 2 or less, of 5 to 6, and of 7 or more each get their own rotation delta.
            // Crowds of 3 and 4 keep cstSpawnRotDelta.
            if (2 >= this.lngStandardCrowd)
            {
                this.lngSpawnRotDelta = 0x24;
            }
            else if (7 <= this.lngStandardCrowd)
            {
                this.lngSpawnRotDelta = 0x90;
            }
            else if (5 <= this.lngStandardCrowd)
            {
                this.lngSpawnRotDelta = 0x6c;
            }
            // lngRowIncrement must be set before this call, because Reset moves the row to 2 in
            // repeated steps of that size. Its setter keeps the step at 1 or more, so the loop
            // ends. Reset then zeroes the counts that those steps built up.
            this.Reset();
        }

        /// <summary>
        /// Negative counts are ignored.
        /// </summary>
        public void AccKills(int lngKills)
        {
            if (0 > lngKills)
            {
                return;
            }
            this.lngLocalEnemiesKilled += lngKills;
        }

        public int Crowd()
        {
            // With a quota of 15, 7 killed and a penalty of 3, this gives 11. A result below zero
            // is reported as 0.
            int crowd = (this.lngEnemiesToKill - this.lngEnemiesKilled) + this.lngPenaltyCrowd;
            if (0 > crowd)
            {
                crowd = 0;
            }
            return crowd;
        }

        /// <summary>
        /// Clears the counts but never lowers the row. The row setter only moves upward, so a row
        /// already past 2 stays where it is.
        /// </summary>
        public void Reset()
        {
            this.lngCurrentLevelRow = 2;
            this.lngLocalPenaltyCrowd = 0;
            this.lngLocalEnemiesKilled = 0;
            this.lngLocalEnemiesToKill = 0;
        }

        public int lngCurrentLevelRow
        {
            get
            {
                return this.lngLocalCurrentLevelRow;
            }
            set
            {
                // A value at or below the current row does nothing, and a step larger than 1 can
                // go past the value asked for. With a step of 1, a crowd of 5, a quota of 10 and 7
                // kills, setting the row from 2 to 3 adds 3 to the penalty and raises the quota to
                // 15.
                while (this.lngLocalCurrentLevelRow < value)
                {
                    if (this.lngLocalEnemiesKilled < this.lngLocalEnemiesToKill)
                    {
                        int potentialCrowd = this.lngLocalEnemiesToKill - this.lngLocalEnemiesKilled;
                        this.lngLocalPenaltyCrowd = this.lngLocalPenaltyCrowd + potentialCrowd;
                    }
                    this.lngLocalCurrentLevelRow += this.lngLocalRowIncrement;
                    this.lngLocalEnemiesToKill = this.lngLocalEnemiesToKill + this.lngStandardCrowd;
                }
            }
        }

        public int lngEnemiesKilled
        {
            get
            {
                return this.lngLocalEnemiesKilled;
            }
        }

        public int lngEnemiesToKill
        {
            get
            {
                return this.lngLocalEnemiesToKill;
            }
        }

        public int lngPenaltyCrowd
        {
            get
            {
                return this.lngLocalPenaltyCrowd;
            }
        }

        public int lngRowIncrement
        {
            get
            {
                return this.lngLocalRowIncrement;
            }
            set
            {
                if (0 < value)
                {
                    this.lngLocalRowIncrement = value;
                }
                else
                {
                    this.lngLocalRowIncrement = 1;
                }
            }
        }
    }
}
