/*
 * Shows the level alarms of one alarm group as a paged grid, each loaded AlarmObject becoming a
 * LevelAlarmItem row through the page source's factory. The page source loads only rows matching
 * the group id in GroupDetails.Item1 and the LevelAlarm record type, set in InitFilters and
 * repeated in RefreshEditor. Grid edits come in as patch parameters and are turned into undo
 * commands by SetValueAsync, while copy, paste, delete and change notifications are passed to the
 * shared alarm editor base. The base class is told that each variable carries four alarms and that
 * no new item is created for adding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.TabManagement;
using Bellero.Core.UndoRedo;
using Bellero.Modules.AlarmManagement.DataVirtualization;
using Bellero.Modules.AlarmManagement.Navigation;
using Bellero.Modules.AlarmManagement.ViewModels.Editors.RowItems;
using Bellero.UI.Shared.Common;
using Domain.Core.AlarmManagement;
using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Bellero.Modules.AlarmManagement.ViewModels.Editors
{
    internal sealed class LevelAlarmViewModel : AlarmViewModelBase, IRequiresObjectModifiedNotification
    {
        /// <summary>
        /// Number of alarms per variable reported to the base class through
        /// GetAlarmPerVariableCount; the bool alarm editor uses one.
        /// </summary>
        private const int CountOfAlarmType = 4;

        public LevelAlarmViewModel(IUIServiceProvider uiServiceProvider, IServiceClientFactory serviceClientFactory)
            : base(uiServiceProvider, serviceClientFactory)
        {
            // The app environment service is only passed to the page source and is not stored.
            var appEnvService = uiServiceProvider.Resolve<IDomainServiceProvider>().GetService<IAppEnvService>();

            PageSource = new AlarmObjectItemSourceProvider(StoreInfo, serviceClientFactory, appEnvService,
                CreateAlarmItem)
            {
                IsParentFilterRequired = true,
            };
        }

        public override bool IsObjectHandled(PropertyObject currentObject)
        {
            // Only AlarmObjects with the LevelAlarm record type are claimed, so bool alarms of the
            // same group are left to their own editor.
            return currentObject is AlarmObject item && item.AlarmRecordType == AlarmRecordType.LevelAlarm;
        }

        public override bool CanPaste(ClipboardInfo clipboardInfo)
        {
            return CanPaste(clipboardInfo, ObjectType.LevelAlarm);
        }

        public override async Task<BackupData> Copy(UndoableAction undoableAction,
            CancellationToken cancellationToken = default)
        {
            return await CopyAsync(ObjectType.LevelAlarm, cancellationToken).ConfigureAwait(true);
        }

        public override async Task Delete(UndoableAction undoableAction,
            CancellationToken cancellationToken = default)
        {
            await DeleteAsync(ObjectType.AlarmGroup, undoableAction, cancellationToken).ConfigureAwait(true);
        }

        public override bool IsViewImpactedByChange(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            // A null ObjectTypes list gives false, so only notifications that list AlarmGroup
            // count as affecting this view.
            return objectModifiedEventArgs.ObjectTypes?.Any(o => o == ObjectType.AlarmGroup) ?? false;
        }

        public override async Task Paste(ClipboardInfo clipboardInfo, CancellationToken cancellationToken = default)
        {
            await PasteAsync(clipboardInfo, ObjectType.AlarmGroup, cancellationToken).ConfigureAwait(true);
        }

        protected override Task<UndoCommand> CreatePatchCommandOverrideAsync(ApplyPatchParamsBase patchParams)
        {
            // Any other patch parameter type results in a null command.
            if (patchParams is ApplyPatchParams setValueParams)
            {
                return CreatePatchCommandCoreAsync(setValueParams);
            }
            return Task.FromResult<UndoCommand>(null);
        }

        private async Task<UndoCommand> CreatePatchCommandCoreAsync(ApplyPatchParams setValueParams)
        {
            // Only the first object in the patch is changed; further objects in Objects are
            // ignored.
            var singleObject = setValueParams.Objects[0];
            var propertyName = setValueParams.PropertyFullName;
            var newValue = setValueParams.GetValue(singleObject.UniqueId);
            // When no value is stored for that object's UniqueId, no command is built and null is
            // returned.
            if (newValue == null)
            {
                return null;
            }
            return await SetValueAsync(singleObject, propertyName, newValue, ObjectType.AlarmGroup).ConfigureAwait(true);
        }

        protected override AlarmObject CreateNewItemToAdd()
        {
            // Returns null, so the base class receives no template object for adding a new level
            // alarm from this editor.
            return null;
        }

        protected override IServiceBase GetService()
        {
            // Hands the base class the Service instance it already holds instead of a separate
            // one.
            return Service;
        }

        protected override AlarmRecordType GetAlarmType()
        {
            return AlarmRecordType.LevelAlarm;
        }

        protected override int GetAlarmPerVariableCount()
        {
            return CountOfAlarmType;
        }

        protected override AlarmChangeOwnerView GetAlarmViewType()
        {
            return AlarmChangeOwnerView.LevelAlarm;
        }

        public Task OnObjectModifiedAsync(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            // Runs the base HandleModification synchronously and returns a completed task.
            HandleModification(objectModifiedEventArgs);
            return Task.CompletedTask;
        }

        protected override GridViewItem CreateAlarmItem(AlarmObject arg)
        {
            return new LevelAlarmItem(arg);
        }

        protected override void RefreshEditor(Action action)
        {
            // The group id and the record type, cast to its int value, are the same two filters
            // that InitFilters adds to the page source.
            RefreshEditor(new List<PageFilterItem>
            {
                new PageFilterItem("AlarmGroupId", new List<Guid> {GroupDetails.Item1}),
                new PageFilterItem("AlarmRecordType", new List<int> {(int)AlarmRecordType.LevelAlarm})
            }, action);
        }

        protected override void InitFilters()
        {
            // Base filters come first; the group and LevelAlarm filters are then added so loading
            // is limited to this group's level alarms.
            base.InitFilters();
            PageSource.AddAdditionalFilter(new PageFilterItem("AlarmGroupId", new List<Guid> {GroupDetails.Item1}));
            PageSource.AddAdditionalFilter(new PageFilterItem("AlarmRecordType", new List<int>
            {
                (int) AlarmRecordType.LevelAlarm
            }));
        }
    }
}
