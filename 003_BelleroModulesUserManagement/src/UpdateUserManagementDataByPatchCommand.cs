/*
 * Makes edits to user management objects (users, user groups or user settings) undoable by
 * applying property patches. Each PatchInfo names one object by UniqueId and lists, for each
 * changed property, its old and new value. Undo builds one patch per PatchInfo that replaces every
 * listed property with its old value; redo does the same with the new value. Redo is wrapped so
 * that an ApplicationLimitExceededException shows a limit dialog and yields false instead of
 * throwing. After undo or redo, navigation targets the first patched object and its first property
 * in the configured view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Bellero.Core;
using Bellero.Core.ApplicationServices;
using Bellero.Core.Events;
using Bellero.Core.UndoRedo;
using Bellero.Shared;
using Bellero.UI.Shared.Common;
using Domain.Core.Common;
using Domain.Core.UserManagement;


namespace Bellero.Modules.UserManagement
{

  internal class UpdateUserManagementDataByPatchCommand<T> : UpdateByPatchUndoCommand<T> where T : class
  {
    /// <summary>
    /// Creates one patch per object id for both the undo and the redo direction.
    /// </summary>
    private readonly IPatchFactory _patchFactory;

    private readonly string _viewKey;

    /// <summary>
    /// Optional parent id handed on to the navigation arguments.
    /// </summary>
    private readonly Guid? _parentId;

    public UpdateUserManagementDataByPatchCommand(
      IServiceBase serviceBase,
      IList<PatchInfo> patchesInfo,
      IPatchFactory patchFactory,
      string viewKey,
      string objectName,
      string propertyName,
      Guid? parentId,
      UndoableAction actionType = UndoableAction.Edit)
      : base(serviceBase,
        patchesInfo,
        new UpdateByPatchDescriptionInfo(objectName, propertyName),
        actionType)
    {
      // Only the factory is checked; viewKey and parentId may be null.
      _patchFactory = patchFactory ?? throw Exceptions.ArgumentNull(nameof(patchFactory));
      _viewKey = viewKey;
      _parentId = parentId;
    }

    protected override NavigateToViewEventArgs GetViewToNavigateOverride()
    {
      // Uses only the first PatchInfo and its first property; an empty list makes First throw.
      var objInfo = PatchesInfo.First().ObjectInfo;
      var propertyName = PatchesInfo.First().PatchPropertyInfos.First().PropertyInfo.PropertyFullName;

      return UserManagementHelper.GetNavigationArgs(_viewKey, objInfo.Type, objInfo.UniqueId, propertyName, _parentId);
    }

    protected override ObjectType ObjectType => GetObjectTypeFromType();

    /// <summary>
    /// UserGroup and UserSettings map to their own object types; T = User or any other class falls
    /// through to ObjectType.User.
    /// </summary>
    private static ObjectType GetObjectTypeFromType()
    {
      if (typeof(T) == typeof(UserGroup))
        return ObjectType.UserGroup;

      if (typeof(T) == typeof(UserSettings))
        return ObjectType.UserSettings;

      return ObjectType.User;
    }

    /// <summary>
    /// This command holds nothing that needs releasing.
    /// </summary>
    protected override void InternalCleanUp()
    {
    }

    /// <summary>
    /// Example: a PatchInfo for object X whose Name changed from "a" to "b" yields a patch for X
    /// that sets Name back to "a"; the redo method yields one setting "b".
    /// </summary>
    protected override IList<IPatch<T>> GetPatchesToApplyForUndo(IList<PatchInfo> patchInfos)
    {
      // Capacity matches the input, since exactly one patch is added per PatchInfo.
      IList<IPatch<T>> backupPatch = new List<IPatch<T>>(patchInfos.Count);

      foreach (var patchInfo in patchInfos)
      {
        var patchToModelPair = _patchFactory.CreatePatch<T>(patchInfo.ObjectInfo.UniqueId);

        foreach (var patchPropertyInfo in patchInfo.PatchPropertyInfos)
        {
          patchToModelPair.Replace(patchPropertyInfo.PropertyInfo.PropertyFullName, patchPropertyInfo.OldValue);
        }

        backupPatch.Add(patchToModelPair);
      }

      return backupPatch;
    }

    /// <summary>
    /// Mirrors the undo method but writes NewValue instead of OldValue.
    /// </summary>
    protected override IList<IPatch<T>> GetPatchesToApplyForRedo(IList<PatchInfo> patchInfos)
    {
      IList<IPatch<T>> backupPatch = new List<IPatch<T>>(patchInfos.Count);

      foreach (var patchInfo in patchInfos)
      {
        var patchToModelPair = _patchFactory.CreatePatch<T>(patchInfo.ObjectInfo.UniqueId);

        foreach (var patchPropertyInfo in patchInfo.PatchPropertyInfos)
        {
          patchToModelPair.Replace(patchPropertyInfo.PropertyInfo.PropertyFullName, patchPropertyInfo.NewValue);
        }

        backupPatch.Add(patchToModelPair);
      }

      return backupPatch;
    }

    /// <summary>
    /// Only redo goes through the limit handler here; undo is left to the base class.
    /// </summary>
    protected override Task<bool> RedoOverrideAsync(CancellationToken cancellationToken = default)
    {
      return HandleApplicationLimitAsync(async () =>
      {
        return await base.RedoOverrideAsync(cancellationToken);
      });
    }

    /// <summary>
    /// Public and static, so other callers can wrap any Boolean async action the same way;
    /// exceptions of other types still propagate.
    /// </summary>
    public static async Task<bool> HandleApplicationLimitAsync(Func<Task<bool>> action)
    {
      try
      {
        return await action().ConfigureAwait(true);
      }
      catch (ApplicationLimitExceededException ex)
      {
        // The exception's Key and MaxCount fill the dialog text, which is looked up in the project
        // localization resources.
        ApplicationLimitMessageHelper.ShowApplicationLimitMessageDialog(GetMessageDialogService(), ex.Key, ex.MaxCount, "Bellero.Project.Localization");

        // Return false because the operation should be ignored and command should not be applied.
        return false;
      }
    }

    private static IMessageDialogService GetMessageDialogService()
    {
      // Resolved on each call through the UI service provider singleton.
      return UIServiceProvider.Instance.Resolve<IApplicationService>().MessageDialogService;
    }
  }

}
