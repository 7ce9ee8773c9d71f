using System;

namespace Domain.Core.Common
{
    /// <summary>
    /// The application's environment: the project that is open and the edition the designer runs as.
    /// </summary>
    public interface IAppEnvService
    {
        /// <summary>The id of the open project, or null when none is open.</summary>
        Guid? CurrentProjectId { get; }

        bool IsPelteTro { get; }
    }
}
