/*
 * Names the four phases a screen passes through while shown, hidden or transitioning.
 */
#region File Description
#endregion
namespace LanroTor
{
    public enum ScreenState
    {
        TransitionOn,
        Active,
        TransitionOff,
        Hidden,
    }
}
