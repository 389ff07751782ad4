namespace LanroTor
{
    /// <summary>
    /// The saved game that GameGlobals.gameSave holds; nothing is saved in it yet.
    /// </summary>
    public class GameSave
    {
    }
}
