/*
 * Undoable deletion of User objects that carries their passwords across undo. Before each redo, it
 * reads the users listed in the backup data from the service and keeps their passwords as
 * SecureString values. Restoring deserializes the backed-up users, writes each kept password back
 * onto its matching user, re-adds the users and reselects them. Cleanup disposes and clears the
 * kept passwords.
 */
using Bellero.Core.CutCopyPaste;
using Bellero.Core.Events;
using Bellero.Core.Localization;
using Bellero.Core.UndoRedo;
using Bellero.Shared;
using Bellero.Shared.Extensions;
using Domain.Core.Common;
using Domain.Core.UserManagement;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Threading;
using System.Threading.Tasks;

namespace Bellero.Modules.UserManagement
{
    /// <summary>
    /// <see cref="UndoCommand"/> for deleting <see cref="User"/> objects
    /// </summary>
    public class DeleteUserCommand : DeletePropertyObjectUndoCommandByBackup<User>
    {
        /// <summary>
        /// Maps a user id to the password captured by UpdatePasswordBackup. It is null until the
        /// first redo, so Add and InternalCleanUp rely on a redo having run first.
        /// </summary>
        private IDictionary<Guid, SecureString> _passwordBackup;
        private readonly ICollection<Guid> _ids;
        private readonly Guid? _parentId;
        private readonly string _viewKey;

        public DeleteUserCommand(IServiceBase serviceBase, string itemDescription, Guid? parentId, PropertyObjectBackupData backupData, string viewKey, UndoableAction actionType = UndoableAction.Delete) : base(serviceBase, backupData, actionType)
        {
            if (backupData == null) 
            { 
                throw Shared.Exceptions.ArgumentNull(nameof(backupData)); 
            }

            // The ids are taken once from the backup data and decide which users get their
            // passwords captured.
            _ids = backupData.Ids;
            _parentId = parentId;
            ItemDescription = itemDescription;
            _viewKey = viewKey;
        }

        protected override string ModuleDescriptionSingular
        {
            get
            {
                return LocalizationTextProvider.Default.GetLocalizedText("Bellero.UserManagement.Localization", UserManagementLocalizationKeys.AddUserLabel);
            }
        }

        protected override string ModuleDescriptionPlural
        {
            get
            {
                return LocalizationTextProvider.Default.GetLocalizedText("Bellero.UserManagement.Localization", UserManagementLocalizationKeys.UsersLabel);
            }
        }

        protected override string ItemDescription { get; }

        protected override NavigateToViewEventArgs GetViewToNavigateOverride()
        {
            // The parent id becomes the UserGroup to select in the view named by _viewKey.
            return UserManagementHelper.GetNavigationArgs(_viewKey, ObjectType.UserGroup, _parentId);
        }

        protected override ObjectType ObjectType => ObjectType.User;

        protected override async Task<bool> Add(CancellationToken cancellationToken)
        {
            var userList = new List<User>();
            foreach (var user in await DeserializePropertyObjectsAsync<User>(cancellationToken).ToListAsync(cancellationToken).ConfigureAwait(true))
            {
                // A user with no entry in the map keeps whatever password came from
                // deserialization.
                if (_passwordBackup.TryGetValue(user.UniqueId, out var password))
                {
                    user.Password = password.ConvertToUnSecureString();
                }

                userList.Add(user);
            }

            await AddAsync(userList, cancellationToken).ConfigureAwait(true);
            return true;
        }

        private async Task UpdatePasswordBackup()
        {
            // The filter matches every stored user whose id is in _ids. ToDictionary throws if two
            // results share an id.
            List<User> users = await ServiceBase.GetByFilterAsync<User>(item => _ids.Contains(item.UniqueId)).ToListAsync().ConfigureAwait(true);
            _passwordBackup = users.ToDictionary(user => user.UniqueId, user => user.Password.ConvertToSecureString());
        }

        protected override async Task<bool> RedoOverrideAsync(CancellationToken cancellationToken = default)
        {
            // Passwords are captured before the base redo runs, and they are captured again on
            // every redo, so they reflect the stored users at that point.
            await UpdatePasswordBackup().ConfigureAwait(true);
            return await base.RedoOverrideAsync(cancellationToken).ConfigureAwait(true);
        }

        protected override void InternalCleanUp()
        {
            // Each SecureString is disposed before the map is emptied, and null entries are
            // skipped.
            _passwordBackup.Values.ForEach(p => p?.Dispose());
            _passwordBackup.Clear();
        }

        protected override async Task<ChangeInfoCollection> AddAsync(IList<User> models, CancellationToken cancellationToken = default)
        {
            // Restored users are added with the BackupAndKeepIds option and IgnoreLimits set. The
            // returned changes drive the selection that follows.
            var changes = await ServiceBase.AddRangeAsync(models, new AddOperationOptions(AddOperationOption.BackupAndKeepIds) { IgnoreLimits = true }, cancellationToken).ConfigureAwait(true);

            // Update the selection
            await this.PerformObjectSelectionAsync(ChangeType.Added, changes, cancellationToken).ConfigureAwait(true);

            return changes;
        }
    }
}
