using Domain.Core.Common;

namespace Domain.Core.SystemArchitecture
{
    /// <summary>The drivers and equipments of the open project, kept with the project's other objects.</summary>
    public class DriverService : StoreService, IDriverService
    {
        public DriverService(ProjectStore store, IDomainServiceProvider domainServiceProvider)
            : base(store, domainServiceProvider)
        {
        }
    }
}
