namespace Bellero.Modules.SystemArchitecture.ViewModels
{
    using System;
    using System.Threading.Tasks;

    /// <summary>
    /// Runs an edit of accessories and tells the user when it went past the application's limit for their type.
    /// </summary>
    internal interface IAccessoryLimitExceptionHandler
    {
        /// <summary>False when <paramref name="action"/> went past the limit (the user has been told).</summary>
        Task<bool> HandleApplicationLimitAsync(Func<Task> action);
    }
}
