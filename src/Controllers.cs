namespace LanroTor
{
    /// <summary>
    /// The four seats, as indexes into GameGlobals.players in the order GameplayScreen.LoadContent
    /// adds them: Green, Red, Blue, Yellow.
    /// </summary>
    enum Controllers
    {
        player1,
        player2,
        player3,
        player4,
    }
}
