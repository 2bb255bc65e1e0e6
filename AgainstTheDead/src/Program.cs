#region Using Statements
#endregion

namespace AgainstTheDead
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main( string[] args )
        {
            // using disposes the game and its graphics resources when Run returns.
            using( clsAgainstTheDeadGame game = new clsAgainstTheDeadGame() )
            {
                game.Run();
            }
        }
    }
}
