/*
 * Makes deleting user groups undoable, restoring the groups on undo from a serialized backup and
 * putting back user passwords that the backup leaves out. The group backup stores each user as a
 * small dictionary with no password. So before every redo, the command reads the users whose
 * GroupId is among the backed-up group ids and keeps their passwords as SecureStrings keyed by
 * user UniqueId. When the base class re-adds the groups through Add, it deserializes them, writes
 * the stored passwords into matching users, and adds them through the AddAsync override. Add and
 * InternalCleanUp both use the password map without a null check, so a redo is expected to have
 * filled it first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Threading.Tasks;
using System.Threading;
using Bellero.Core;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.Events;
using Bellero.Core.Localization;
using Bellero.Core.UndoRedo;
using Bellero.Modules.UserManagement.ViewModels;
using Bellero.Shared;
using Bellero.Shared.Extensions;
using Domain.Core.Common;
using Domain.Core.UserManagement;


namespace Bellero.Modules.UserManagement
{
  public class DeleteUserGroupCommand : DeletePropertyObjectUndoCommandByBackup<UserGroup>
  {
    /// <summary>
    /// Group ids taken from the backup data; they select the users whose passwords must be kept.
    /// </summary>
    private readonly ICollection<Guid> _ids;

    /// <summary>
    /// Built from scratch on every redo; its SecureStrings are disposed and the map emptied in
    /// InternalCleanUp.
    /// </summary>
    private IDictionary<Guid, SecureString> _passwordBackup;

    public DeleteUserGroupCommand(
      IServiceBase serviceBase,
      string itemDescription,
      PropertyObjectBackupData backupData,
      UndoableAction actionType = UndoableAction.Delete)
      : base(serviceBase, backupData, actionType)
    {
      // The base constructor has already received backupData by the time this check runs.
      if (backupData == null)
        throw Exceptions.ArgumentNull(nameof(backupData));

      _ids = backupData.Ids;

      ItemDescription = itemDescription;
    }

    protected override string ItemDescription { get; }

    protected override string ModuleDescriptionSingular =>
      LocalizationTextProvider.Default.GetLocalizedText(
        "Bellero.UserManagement.Localization",
        UserManagementLocalizationKeys.AddUserGroupLabel);

    protected override string ModuleDescriptionPlural =>
      LocalizationTextProvider.Default.GetLocalizedText(
        "Bellero.UserManagement.Localization",
        UserManagementLocalizationKeys.AddUserGroupsLabel);

    protected override NavigateToViewEventArgs GetViewToNavigateOverride()
    {
      // Navigates to the user group explorer with no object, property or parent selected.
      return UserManagementHelper.GetNavigationArgs("UserGroupExplorer", null, null, null, null);
    }

    protected override ObjectType ObjectType => ObjectType.UserGroup;

    protected override async Task<bool> RedoOverrideAsync(CancellationToken cancellationToken = default)
    {
      // The snapshot is taken before the base redo performs the deletion, so it reflects the users
      // as they stand before deletion.
      await UpdatePasswordBackup().ConfigureAwait(true);

      return await base.RedoOverrideAsync(cancellationToken).ConfigureAwait(true);
    }

    protected override async Task<bool> Add(CancellationToken cancellationToken)
    {
      var userGroups = new List<UserGroup>();

      // For example, if a group holds users A and B and the map only has A, only A gets a
      // password; B keeps whatever the deserialized object holds.
      foreach (var user in await DeserializePropertyObjectsAsync<UserGroup>(cancellationToken).ToListAsync(cancellationToken).ConfigureAwait(true))
      {
        foreach (var item in user.Users)
        {
          if (_passwordBackup.TryGetValue(item.UniqueId, out SecureString value))
          {
            item.Password = value.ConvertToUnSecureString();
          }
        }

        userGroups.Add(user);
      }

      await AddAsync(userGroups, cancellationToken).ConfigureAwait(true);

      // Returns true whenever AddAsync completes; exceptions from deserializing or adding
      // propagate to the caller.
      return true;
    }

    private async Task UpdatePasswordBackup()
    {
      // Selects every user whose GroupId is one of the deleted groups' ids.
      var allUsers = await ServiceBase.GetByFilterAsync<User>(item => _ids.Contains(item.GroupId), null).ToListAsync().ConfigureAwait(true);

      // ToDictionary throws if two users share a UniqueId.
      _passwordBackup = allUsers.ToDictionary(user => user.UniqueId, user => user.Password.ConvertToSecureString());
    }

    protected override void InternalCleanUp()
    {
      _passwordBackup.Values.ForEach(p => p?.Dispose());
      _passwordBackup.Clear();
    }

    protected override Task<ChangeInfoCollection> AddAsync(
      IList<UserGroup> models,
      CancellationToken cancellationToken = default)
    {
      // Re-adds the groups with the BackupAndKeepIds option and IgnoreLimits set.
      return ServiceBase.AddRangeAsync(
        models,
        new AddOperationOptions(AddOperationOption.BackupAndKeepIds) { IgnoreLimits = true },
        cancellationToken);
    }
  }

}
