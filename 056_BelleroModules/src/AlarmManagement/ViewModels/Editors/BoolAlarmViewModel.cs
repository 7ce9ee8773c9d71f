/*
 * Shows the bool alarms of one alarm group as a paged grid and wires grid edits, copy, paste and
 * delete to the shared alarm editor base. The constructor builds the page source with
 * CreateAlarmItem as its row factory, so each loaded AlarmObject becomes a BoolAlarmItem row.
 * InitFilters and RefreshEditor both narrow loading to the group id in GroupDetails.Item1 and to
 * the BoolAlarm record type, so the two filter lists must be kept in step. Grid edits arrive as
 * patch parameters and become undo commands through SetValueAsync. Change notifications go to the
 * base HandleModification.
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
    internal sealed class BoolAlarmViewModel : AlarmViewModelBase, IRequiresObjectModifiedNotification
    {
        public BoolAlarmViewModel(IUIServiceProvider uiServiceProvider, IServiceClientFactory serviceClientFactory)
            : base(uiServiceProvider, serviceClientFactory)
        {
            // The app environment service is resolved only to be handed to the page source; the
            // view model does not keep it.
            var appEnvService = uiServiceProvider.Resolve<IDomainServiceProvider>().GetService<IAppEnvService>();

            PageSource = new AlarmObjectItemSourceProvider(StoreInfo, serviceClientFactory, appEnvService,
                CreateAlarmItem)
            {
                IsParentFilterRequired = true
            };
        }

        public override bool IsObjectHandled(PropertyObject currentObject)
        {
            // An object is handled only when it is an AlarmObject whose record type is BoolAlarm,
            // so level alarms in the same group are left to the level editor.
            return currentObject is AlarmObject item && item.AlarmRecordType == AlarmRecordType.BoolAlarm;
        }

        public override bool CanPaste(ClipboardInfo clipboardInfo)
        {
            return CanPaste(clipboardInfo, ObjectType.BoolAlarm);
        }

        public override async Task<BackupData> Copy(UndoableAction undoableAction,
            CancellationToken cancellationToken = default)
        {
            return await CopyAsync(ObjectType.BoolAlarm, cancellationToken).ConfigureAwait(true);
        }

        public override async Task Delete(UndoableAction undoableAction,
            CancellationToken cancellationToken = default)
        {
            await DeleteAsync(ObjectType.AlarmGroup, undoableAction, cancellationToken).ConfigureAwait(true);
        }

        public override bool IsViewImpactedByChange(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            // A null ObjectTypes list falls through to false, so such a notification never marks
            // this view as impacted; only lists containing AlarmGroup do.
            return objectModifiedEventArgs.ObjectTypes?.Any(o => o == ObjectType.AlarmGroup) ?? false;
        }

        public override async Task Paste(ClipboardInfo clipboardInfo, CancellationToken cancellationToken = default)
        {
            await PasteAsync(clipboardInfo, ObjectType.AlarmGroup, cancellationToken).ConfigureAwait(true);
        }

        protected override Task<UndoCommand> CreatePatchCommandOverrideAsync(ApplyPatchParamsBase patchParams)
        {
            // Patch parameters of any other ApplyPatchParamsBase type yield a null command rather
            // than an exception.
            if (patchParams is ApplyPatchParams setValueParams)
            {
                return CreatePatchCommandCoreAsync(setValueParams);
            }
            return Task.FromResult<UndoCommand>(null);
        }

        private async Task<UndoCommand> CreatePatchCommandCoreAsync(ApplyPatchParams setValueParams)
        {
            // Only the first object of the patch is used, so a multi-object patch changes just
            // Objects[0].
            var singleObject = setValueParams.Objects[0];
            var propertyName = setValueParams.PropertyFullName;
            var newValue = setValueParams.GetValue(singleObject.UniqueId);
            // A null value for that object's UniqueId means no undo command is built and null is
            // returned to the caller.
            if (newValue == null)
            {
                return null;
            }
            return await SetValueAsync(singleObject, propertyName, newValue, ObjectType.AlarmGroup).ConfigureAwait(true);
        }

        protected override AlarmRecordType GetAlarmType()
        {
            return AlarmRecordType.BoolAlarm;
        }

        protected override int GetAlarmPerVariableCount()
        {
            // The base class gets one alarm per variable here, where the level alarm editor
            // returns four.
            return 1;
        }

        protected override AlarmChangeOwnerView GetAlarmViewType()
        {
            return AlarmChangeOwnerView.BoolAlarm;
        }

        public Task OnObjectModifiedAsync(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            // Modification handling runs synchronously, so the returned task is already complete
            // when the caller awaits it.
            HandleModification(objectModifiedEventArgs);
            return Task.CompletedTask;
        }

        protected override GridViewItem CreateAlarmItem(AlarmObject arg)
        {
            return new BoolAlarmItem(arg);
        }

        protected override void RefreshEditor(Action action)
        {
            // The record type filter is passed as an int list because PageFilterItem takes plain
            // values; BoolAlarm is cast to its enum number.
            RefreshEditor(new List<PageFilterItem>
            {
                new PageFilterItem("AlarmGroupId", new List<Guid> {GroupDetails.Item1}),
                new PageFilterItem("AlarmRecordType", new List<int> {(int)AlarmRecordType.BoolAlarm})
            }, action);
        }

        protected override void InitFilters()
        {
            // The base filters are set first and the group and record type filters are added after
            // them, so both apply on top of whatever the base sets up.
            base.InitFilters();
            PageSource.AddAdditionalFilter(new PageFilterItem("AlarmGroupId", new List<Guid> {GroupDetails.Item1}));
            PageSource.AddAdditionalFilter(new PageFilterItem("AlarmRecordType", new List<int>
            {
                (int) AlarmRecordType.BoolAlarm
            }));
        }
    }
}
