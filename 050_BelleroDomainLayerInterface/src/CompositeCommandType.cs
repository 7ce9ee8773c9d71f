namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    /// Kind of composite command. The values are implicit, starting at 0 with None.
    /// </summary>
    public enum CompositeCommandType
    {
        /// <summary>
        /// No command
        /// </summary>
        None,

        /// <summary>
        /// Base Command
        /// </summary>
        BaseCommand,

        /// <summary>
        /// Conditional Command
        /// </summary>
        ConditionalCommand
    }
}
