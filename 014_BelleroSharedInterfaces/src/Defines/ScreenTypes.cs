namespace Bellero.SharedInterfaces.Defines
{
    /// <summary>
    /// Screen is 0 and Script is 1, from implicit numbering.
    /// </summary>
    public enum ScreenTypes
    {
        Screen,
        Script,

        /// <summary>Neither editor is active (the screen tool bar before a screen opens, and after a jump to a feedback entry).</summary>
        None,

        /// <summary>A popup screen that the older cross-reference search jumps to (a normal screen is Screen).</summary>
        Popup
    }
}
