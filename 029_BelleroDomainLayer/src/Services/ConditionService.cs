namespace Bellero.DomainLayer.Services
{
    /// <summary>
    /// Values of the conditions and binding sources that the services write.
    /// </summary>
    internal static class ConditionService
    {
        /// <summary>
        /// The "Expression" of a binding source that names no stored object by id (a target
        /// binding); the migration writes the same 1 into the target bindings it makes.
        /// </summary>
        internal const int UnknownUpperRelationalOperator = 1;
    }
}
