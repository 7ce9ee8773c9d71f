/*
 * Editor for the full user list. A virtualized page source loads User records through the user
 * management service, includes deleted users, applies no project filter, and wraps each record in
 * an AllUserItem. Before the base initialization runs, it counts users to decide whether export is
 * allowed and loads all user groups, so group data and the export state are ready when the base
 * view initializes. Import is enabled, while adding and deleting users are not.
 */
using Bellero.Core;
using Bellero.Core.Annotations;
using Bellero.Core.DataVirtualization;
using Bellero.Core.Events;
using Bellero.Core.ExplorerManagement;
using Bellero.Core.PropertyInspector;
using Bellero.Core.TabManagement;
using Bellero.Modules.UserManagement.Models;
using Bellero.Shared;
using Bellero.Shared.Extensions;
using Bellero.UI.Shared.Common;
using Domain.Core;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.UserManagement;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Bellero.Modules.UserManagement.ViewModels
{
    public class AllUserEditorViewModel : UserEditorViewModelBase
    {
        public AllUserEditorViewModel([NotNull] IUIServiceProvider uiServiceProvider, IServiceClientFactory serviceClientFactory)
            : base(uiServiceProvider, serviceClientFactory)
        {
            // CanImport is get-only, so it can be set only in a constructor. CanAddUser and
            // CanDeleteUser are never set and therefore read false.
            CanImport = true;

            if (uiServiceProvider == null)
            {
                throw new ArgumentNullException(nameof(uiServiceProvider));
            }

            var appEnvService = uiServiceProvider.Resolve<IDomainServiceProvider>().GetService<IAppEnvService>();

            PageSource = new ItemsSourceProvider<User, IUserManagementService>(
                StoreInfo,
                serviceClientFactory,
                appEnvService,
                CreateUserItem,
                showDeleted: true,
                projectId: null);
        }

        public IEnumerable<UserGroupItem> UserGroups { get; private set; }

        protected override bool CanImport { get; }

        protected override bool CanExport => HasAnyUser;

        protected override bool CanAddUser { get; }

        protected override bool CanDeleteUser { get; }

        protected override string ViewKey => ViewKeys.AllUserEditor;

        protected override bool CanShowUserGroups()
        {
            return true;
        }

        /// <summary>
        /// Null users are rejected, and each row receives the current ShowPassword value when it is
        /// created.
        /// </summary>
        protected override GridViewItem CreateUserItem(User user)
        {
            if (user == null)
            {
                throw Exceptions.ArgumentNull(nameof(user));
            }

            return new AllUserItem(user, ShowPassword);
        }

        public override bool IsObjectHandled(PropertyObject currentObject)
        {
            return currentObject is User;
        }

        protected override async Task InitializeViewOverrideAsync(ExplorerItemBase selectedExplorerItem, NavigateToViewEventArgs arg, bool selectionRequired, bool isSameEditorSelectedAgain)
        {
            var userManagementService = GetUserManagementService();

            // The always-true predicate counts every User, so HasAnyUser is true from one user
            // upward and a count of zero disables export.
            var userCount = await userManagementService.GetCountAsync<User>(
                    x => true)
                .ConfigureAwait(true);

            HasAnyUser = userCount > 0;

            var allUserGroups = await UserManagementHelper.GetGroupItemsAsync(
                    userManagementService).ToListAsync()
                .ConfigureAwait(true);

            UserGroups = allUserGroups;

            // The command is invalidated after HasAnyUser changes, so the UI queries CanExport
            // again.
            ExportCommand.InvalidateCanExecute();

            await base.InitializeViewOverrideAsync(selectedExplorerItem, arg, selectionRequired, isSameEditorSelectedAgain)
                .ConfigureAwait(true);
        }

        public override IPropertyEditorProvider GetPropertyEditorProvider()
        {
            return PropertyEditorProvider.Default<UserManagementPropertyEditorProvider>();
        }
    }
}
