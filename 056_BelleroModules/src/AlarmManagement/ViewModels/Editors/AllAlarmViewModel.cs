/*
 * Backs an editor that lists every alarm object, not just those under one parent: rows come from a
 * paged item source with the parent filter off, and each AlarmObject is wrapped in an
 * AllAlarmItem. Copy, paste and adding rows are switched off, while delete and property edits go
 * to the base class or to a patch command. Objects the base class asks for are fetched from the
 * alarm service in groups by type, and the single AllAlarm record is fetched whole. Change
 * notifications carrying the AllAlarm type mark the view as impacted, and OnObjectModifiedAsync
 * hands them to HandleModification.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.DataVirtualization;
using Bellero.Core.Localization;
using Bellero.Core.TabManagement;
using Bellero.Core.UndoRedo;
using Bellero.Modules.AlarmManagement.DataVirtualization;
using Bellero.Modules.AlarmManagement.Navigation;
using Bellero.Modules.AlarmManagement.Undo;
using Bellero.Modules.AlarmManagement.ViewModels.Editors.RowItems;
using Bellero.Shared.Extensions;
using Bellero.UI.Shared.Common;
using Domain.Core.AlarmManagement;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Bellero.Shared;

namespace Bellero.Modules.AlarmManagement.ViewModels.Editors
{
    internal class AllAlarmViewModel : AlarmViewModelBase, IRequiresObjectModifiedNotification
    {
        private readonly IPatchFactory _patchFactory;
        private readonly IAlarmService _service;

        /// <summary>
        /// Both services are resolved here and a missing one throws InvalidOperation, so the other
        /// methods use _service and _patchFactory without null checks.
        /// </summary>
        public AllAlarmViewModel(IUIServiceProvider uiServiceProvider, IServiceClientFactory serviceClientFactory)
            : base(uiServiceProvider, serviceClientFactory)
        {
            if (serviceClientFactory == null)
            {
                throw Exceptions.ArgumentNull(nameof(serviceClientFactory));
            }

            _service = serviceClientFactory.GetInstance<IAlarmService>();
            if (_service == null)
            {
                throw Exceptions.InvalidOperation("Alarm Service is not initialized.", null);
            }

            _patchFactory = serviceClientFactory.GetInstance<IPatchFactory>();
            if (_patchFactory == null)
            {
                throw Exceptions.InvalidOperation("PatchFactory is not initialized.", null);
            }

            var appEnvService = uiServiceProvider.Resolve<IDomainServiceProvider>()
                .GetService<IAppEnvService>();
            // CreateAlarmItem is the row factory for each loaded alarm; IsParentFilterRequired =
            // false lets the source load alarms without a selected parent object.
            PageSource = new AlarmObjectItemSourceProvider(StoreInfo, serviceClientFactory, appEnvService, CreateAlarmItem, true)
            { 
                IsParentFilterRequired = false 
            };
        }

        public override string DisplayName =>
            LocalizationTextProvider.Default.GetLocalizedText("Bellero.Alarm.Localization", "TXT_ALARMS_UNIVERSE");

        public override bool IsObjectHandled(PropertyObject currentObject)
        {
            return currentObject is AlarmObject;
        }

        /// <summary>
        /// BeforePaste, CanCopy and CanPaste all return false, and Copy and Paste only return a
        /// null backup or a completed task, so clipboard actions never change data here.
        /// </summary>
        public override bool BeforePaste(ClipboardInfo clipboardInfo)
        {
            return false;
        }

        public override bool CanCopy()
        {
            return false;
        }

        public override bool CanPaste(ClipboardInfo clipboardInfo)
        {
            return false;
        }

        public override Task<BackupData> Copy(UndoableAction undoableAction,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            return Task.FromResult((BackupData)null);
        }

        /// <summary>
        /// The check runs outside the async method, so a null argument throws at the call instead
        /// of inside the returned task.
        /// </summary>
        protected override Task<IList<PropertyObject>> GetPropertyObjectsOverrideAsync(
            IList<ObjectInfo> objectInfo,
            CancellationToken cancellationToken)
        {
            if (objectInfo == null)
            {
                throw new ArgumentNullException(nameof(objectInfo));
            }

            return GetPropertyObjectsCoreAsync(objectInfo, cancellationToken);
        }

        private async Task<IList<PropertyObject>> GetPropertyObjectsCoreAsync(
            IList<ObjectInfo> objectInfo,
            CancellationToken cancellationToken)
        {
            List<PropertyObject> result = new List<PropertyObject>();
            // Grouping sends all AlarmObject ids in one batch call; for example [AllAlarm, alarm
            // 1, alarm 2] gives one GetAllAlarmAsync call plus one fetch of two ids. Groups of any
            // other type are skipped, and results follow group order, not input order.
            foreach (var objectInfoByType in objectInfo.GroupBy(o => o.Type))
            {
                var uniqueIds = objectInfoByType.Select(g => g.UniqueId).ToList();
                switch (objectInfoByType.Key)
                {
                    case ObjectType.AllAlarm:
                        // The ids in this group are not used, and AllAlarm is added once per call
                        // however many times it appears in the input.
                        var allAlarm = await _service.GetAllAlarmAsync(cancellationToken).ConfigureAwait(true);
                        result.Add(allAlarm);
                        break;
                    case ObjectType.AlarmObject:
                        // IncludeAdditionalData asks the service to return each alarm with its
                        // additional data.
                        await result.AddRangeAsync(_service.GetByIdsAsync<AlarmObject>(uniqueIds,
                            new GetOptions { IncludeAdditionalData = true }, cancellationToken)).ConfigureAwait(true);
                        break;
                }
            }

            return result;
        }

        public override async Task Delete(UndoableAction undoableAction,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // Delete always acts on the AlarmObject type, since the AllAlarm record is not a row
            // that can be removed.
            await DeleteAsync(ObjectType.AlarmObject, undoableAction, cancellationToken).ConfigureAwait(true);
        }

        public override bool IsViewImpactedByChange(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            // A null ObjectTypes list gives null, and the == true check turns that into false.
            return objectModifiedEventArgs.ObjectTypes?.Any(o => o == ObjectType.AllAlarm) == true;
        }

        public override Task Paste(ClipboardInfo clipboardInfo, CancellationToken cancellationToken = default(CancellationToken))
        {
            return Task.CompletedTask;
        }

        protected override Task<UndoCommand> CreatePatchCommandOverrideAsync(ApplyPatchParamsBase patchParams)
        {
            // Only ApplyPatchParams yields a command; any other kind of patch parameters gives
            // null.
            if (patchParams is ApplyPatchParams setValueParams)
            {
                return CreatePatchCommandCoreAsync(setValueParams);
            }

            return Task.FromResult<UndoCommand>(null);
        }

        private async Task<UndoCommand> CreatePatchCommandCoreAsync(ApplyPatchParams setValueParams)
        {
            // Only the first object in Objects is edited, and its new value is looked up by that
            // object's UniqueId; a null value yields no command.
            PropertyObject currentObject = setValueParams.Objects[0];
            string propertyFullName = setValueParams.PropertyFullName;
            var newValue = setValueParams.GetValue(currentObject.UniqueId);

            if (newValue == null)
            {
                return null;
            }

            switch (currentObject)
            {
                // AlarmObject edits use the base SetValueAsync; an AllAlarm edit is built here as
                // a one-property patch wrapped in an AllAlarmUpdateByPatchCommand marked as
                // ChangeProperty.
                case AlarmObject _:
                    return await SetValueAsync(currentObject, propertyFullName, newValue, ObjectType.AlarmObject).ConfigureAwait(true);
                case AllAlarm _:
                    List<PatchPropertyInfo> patchPropertyInfos =
                        new List<PatchPropertyInfo> { PatchPropertyInfo.Create(currentObject, propertyFullName, newValue) };
                    List<PatchInfo> patchInfo = new List<PatchInfo> { PatchInfo.Create(currentObject, patchPropertyInfos) };

                    return new AllAlarmUpdateByPatchCommand(currentObject, _service, propertyFullName, patchInfo,
                        _patchFactory, UndoableAction.ChangeProperty);
            }

            return null;
        }

        /// <summary>
        /// This view has no per-variable alarm count, so the call throws NotSupportedException.
        /// </summary>
        protected override int GetAlarmPerVariableCount()
        {
            throw new NotSupportedException();
        }

        protected override AlarmChangeOwnerView GetAlarmViewType()
        {
            // Marks changes as coming from the AllAlarm view.
            return AlarmChangeOwnerView.AllAlarm;
        }

        protected override AlarmRecordType GetAlarmType()
        {
            // No single alarm record type applies to this view, so this also throws
            // NotSupportedException.
            throw new NotSupportedException();
        }

        protected override bool CanAdd(object context)
        {
            // Returning false switches off adding new alarms from this view.
            return false;
        }

        protected override GridViewItem CreateAlarmItem(AlarmObject arg)
        {
            return new AllAlarmItem(arg);
        }

        protected override void RefreshEditor(Action action)
        {
            // Forwards to the two-argument overload with null as its first argument.
            RefreshEditor(null, action);
        }

        public Task OnObjectModifiedAsync(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            // The change is handled synchronously, so a completed task is returned.
            HandleModification(objectModifiedEventArgs);
            return Task.CompletedTask;
        }
    }
}
