/*
 * Groups bosses into mobs with a theatre-play number; each boss gives its character type and the
 * pickup it leaves when killed, a gate key by default.
 */
using System.Collections.Generic;

namespace AgainstTheDead
{
    public class clsLevelBossMob
    {
        public int lngTheatrePlay = 0;
        public List<clsLevelBoss> lstBosses = new List<clsLevelBoss>();
    }
    public class clsLevelBoss
    {
        public clsLevelScriptMgr.cstNPCharType lngNPCCharType = clsLevelScriptMgr.cstNPCharType.cstZombie01C;
        public clsLevelScriptMgr.cstNPCharType lngAfterDeathPickup = clsLevelScriptMgr.cstNPCharType.cstGateKey;
    }
}
