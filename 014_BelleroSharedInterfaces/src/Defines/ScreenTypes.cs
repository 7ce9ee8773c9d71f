namespace Bellero.SharedInterfaces.Defines
{
    /// <summary>
    /// Screen is 0 and Script is 1, from implicit numbering.
    /// </summary>
    public enum ScreenTypes
    {
        Screen,
        Script
    }
}
