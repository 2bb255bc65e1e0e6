// Stand-in for Microsoft.Xna.Framework.GamerServices, which MonoGame does not have. It is XNA's
// sign-in and marketplace (billing) service, and it is not rebuilt here: the game always runs in
// trial (unpaid), the marketplace opens no store, and only a test's own call may change the answer.
using System;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// A plain game component standing for the gamer services the game adds at its start.
    /// </summary>
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }
    }

    /// <summary>
    /// The members of XNA's Guide that the game calls.
    /// </summary>
    public static class Guide
    {
        // Set only by a test's own call; nothing in the game, a setting or a file sets it.
        internal static bool blnTestFullVersion = false;

        /// <summary>
        /// True while the game is unpaid. There is no billing service, so it stays true.
        /// </summary>
        public static bool IsTrialMode
        {
            get { return !blnTestFullVersion; }
        }

        /// <summary>
        /// Opens no store: the game stays in trial.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
        }
    }
}
