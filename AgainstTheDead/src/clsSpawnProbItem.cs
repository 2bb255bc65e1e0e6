/*
 * Pairs a character type with a whole-number weight, which LotteryNPC adds up against a draw from
 * 0 to 99.
 */
namespace AgainstTheDead
{
    internal class clsSpawnProbItem
    {
        public clsLevelScriptMgr.cstNPCharType lngNPCCharType = clsLevelScriptMgr.cstNPCharType.cstZombie01A;
        public int lngOdds = 100;

        public clsSpawnProbItem(clsLevelScriptMgr.cstNPCharType NPCCharType, int Odds)
        {
            this.lngNPCCharType = NPCCharType;
            this.lngOdds = Odds;
        }
    }
}
