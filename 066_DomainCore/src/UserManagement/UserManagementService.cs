using System.Linq;
using System.Threading;
using System.Threading.Tasks;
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

        public Task<UserSettings> GetUserSettingAsync(CancellationToken cancellationToken = default) => Task.FromResult(Select<UserSettings>(null).FirstOrDefault());
    }
}
