using Domain.Core.Common;

namespace Domain.Core.UserManagement
{
    /// <summary>The users, user groups and user settings of the open project.</summary>
    public class UserManagementService : StoreService, IUserManagementService
    {
        public UserManagementService(ProjectStore store, IDomainServiceProvider domainServiceProvider)
            : base(store, domainServiceProvider)
        {
        }
    }
}
