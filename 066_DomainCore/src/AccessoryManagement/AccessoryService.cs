using Domain.Core.Common;

namespace Domain.Core.AccessoryManagement
{
    /// <summary>The accessories of the open project's target, kept with the project's other objects.</summary>
    public class AccessoryService : StoreService, IAccessoryService
    {
        public AccessoryService(ProjectStore store, IDomainServiceProvider domainServiceProvider)
            : base(store, domainServiceProvider)
        {
        }
    }
}
