namespace Bellero.Infrastructure.Defines
{
    /// <summary>
    /// The kind of an item in the data logging universe. The tree builds its root and group items
    /// as Root and Group; the item itself reads them as AllLogging and LoggingGroup.
    /// </summary>
    public enum LoggingUniverseItems
    {
        Module,
        AllLogging,
        LoggingGroup,
        Root = AllLogging,
        Group = LoggingGroup
    }
}
