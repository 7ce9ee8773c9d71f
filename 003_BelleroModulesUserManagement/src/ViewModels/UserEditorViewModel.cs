/*
 * Editor for the users of a user group, registered under the UserGroupEditor key. It builds the
 * same virtualized User page source as the all-user editor, including deleted users and applying
 * no project filter, but wraps each record in a UserItem. Import and export are off, while adding
 * and deleting users are on.
 */
using Bellero.Core;
using Bellero.Core.DataVirtualization;
using Bellero.Core.TabManagement;
using Bellero.Modules.UserManagement.Models;
using Bellero.Shared;
using Bellero.UI.Shared.Common;
using Domain.Core;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.UserManagement;

namespace Bellero.Modules.UserManagement.ViewModels
{
    public class UserEditorViewModel : UserEditorViewModelBase
    {
        public UserEditorViewModel(IUIServiceProvider uiServiceProvider, IServiceClientFactory serviceClientFactory) : base(uiServiceProvider, serviceClientFactory)
        {
            var appEnvService = uiServiceProvider.Resolve<IDomainServiceProvider>().GetService<IAppEnvService>();

            PageSource = new ItemsSourceProvider<User, IUserManagementService>(
                StoreInfo,
                serviceClientFactory,
                appEnvService,
                CreateUserItem,
                showDeleted: true,
                projectId: null);
        }

        protected override bool CanImport => false;

        protected override bool CanExport => false;

        protected override bool CanAddUser => true;

        protected override bool CanDeleteUser => true;

        protected override string ViewKey => ViewKeys.UserGroupEditor;

        /// <summary>
        /// Null users are rejected. The current ShowPassword value is passed into each row as it is
        /// created, and the password template selector reads that value.
        /// </summary>
        protected override GridViewItem CreateUserItem(User user)
        {
            if (user == null)
            {
                throw Exceptions.ArgumentNull(nameof(user));
            }

            return new UserItem(user, ShowPassword);
        }

        public override bool IsObjectHandled(PropertyObject currentObject)
        {
            return currentObject is User;
        }
    }
}
