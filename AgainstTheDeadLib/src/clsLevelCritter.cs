/*
 * Names one critter type a script item may spawn, with odds defaulting to 100.
 */
namespace AgainstTheDead
{
    public class clsLevelCritter
    {
        public clsLevelScriptMgr.cstNPCharType lngNPCCharType = clsLevelScriptMgr.cstNPCharType.cstZombie01A;
        public int lngOdds = 100;
    }
}
