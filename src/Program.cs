/*
 * Creates the game, runs its loop until it exits, then disposes it.
 */
#region File Description
#endregion

#region Using Statements
#endregion

namespace LanroTor
{
    static class Program
    {
        static void Main(string[] args)
        {
            using (Game1 game = new Game1())
            {
                game.Run();
            }
        }
    }
}
