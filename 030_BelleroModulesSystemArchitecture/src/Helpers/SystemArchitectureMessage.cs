namespace Bellero.Modules.SystemArchitecture.Helpers
{
    /// <summary>The messages that the system architecture's parts send one another through <see cref="SystemArchitectureMediator"/> (by name).</summary>
    internal enum SystemArchitectureMessage
    {
        /// <summary>Add the driver the toolbar's dialog chose.</summary>
        AddDriver
    }
}
