using System.Threading.Tasks;
using Domain.Core.Common;

namespace Domain.Core.SystemArchitecture
{
    /// <summary>The drivers of a project's target and the equipments under them.</summary>
    public interface IDriverService : IServiceBase
    {
        /// <summary>Whether the project's panel runs the driver.</summary>
        Task<bool> IsDriverSupported(string driverInternalName);
    }
}
