using Domain.Core.Common;

namespace Domain.Core.SystemArchitecture
{
    /// <summary>The drivers of a project's target and the equipments under them.</summary>
    public interface IDriverService : IServiceBase
    {
    }
}
