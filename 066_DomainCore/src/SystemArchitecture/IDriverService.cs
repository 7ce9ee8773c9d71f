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

    public static class DriverServiceExtensions
    {
        /// <summary>The equipments named <paramref name="name"/>.</summary>
        public static System.Collections.Generic.IAsyncEnumerable<Equipment> GetEquipmentByName(this IDriverService driverService, string name) =>
            driverService.GetByFilterAsync<Equipment>(e => e.Name == name);
    }
}
