/*
 * Edits the alarms that belong to one alarm group, showing them as paged grid rows and routing
 * copy, paste, delete and property patches through the alarm service. The constructor resolves the
 * alarm service and patch factory and builds a page source that wraps each fetched AlarmObject in
 * an AlarmGroupItem. InitFilters and RefreshEditor both narrow that source to alarms whose
 * AlarmGroupId equals GroupDetails.Item1. Clipboard and delete operations are fixed to
 * ObjectType.Alarm. Property patches are dispatched by object type: alarms go through the base
 * SetValueAsync and groups through a dedicated undo command, while adding rows is turned off.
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
using Bellero.Shared;
using Bellero.Shared.Extensions;
using Bellero.UI.Shared.Common;
using Domain.Core.AlarmManagement;
using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Bellero.Modules.AlarmManagement.ViewModels.Editors
{
    /// <summary>
    /// View model for the AlarmGroup Editor
    /// </summary>
    /// <seealso cref="AlarmViewModelBase" />
    /// <seealso cref="IRequiresObjectModifiedNotification" />
    internal sealed class AlarmGroupViewModel : AlarmViewModelBase, IRequiresObjectModifiedNotification
    {
        /// <summary>
        /// Builds the patch objects used when a property change on an AlarmGroup is turned into an
        /// undo command.
        /// </summary>
        private readonly IPatchFactory _patchFactory;
        private readonly IAlarmService _service;

        public AlarmGroupViewModel(IUIServiceProvider uiServiceProvider,
                                   IServiceClientFactory serviceClientFactory)
            : base(uiServiceProvider, serviceClientFactory)
        {
            if (serviceClientFactory == null)
            {
                throw Exceptions.ArgumentNull(nameof(serviceClientFactory));
            }

            
            // Both services are resolved once here and are required; if the factory cannot supply
            // either one, construction fails with InvalidOperationException.
            _service = serviceClientFactory.GetInstance<IAlarmService>();
            if (_service == null)
            {
                throw Exceptions.InvalidOperation("Alarm Service is not initialized.");
            }


            _patchFactory = serviceClientFactory.GetInstance<IPatchFactory>();
            if (_patchFactory == null)
            {
                throw Exceptions.InvalidOperation("PatchFactory is not initialized.");
            }

            var envService = uiServiceProvider.Resolve<IDomainServiceProvider>()
                                              .GetService<IAppEnvService>();
            // The page source fetches alarms from the store and uses CreateAlarmItem to turn each
            // one into a row. It is flagged as needing a parent filter, which InitFilters supplies
            // as the AlarmGroupId filter.
            PageSource = new AlarmObjectItemSourceProvider(StoreInfo,
                                                           serviceClientFactory,
                                                           envService,
                                                           CreateAlarmItem)
                { IsParentFilterRequired = true };
            
        }

        /// <inheritdoc />
        public override string DisplayName => LocalizationTextProvider.Default.GetLocalizedText("Bellero.Alarm.Localization", "TXT_ALARMS_UNIVERSE");

        /// <inheritdoc />
        public override bool CanPaste(ClipboardInfo clipboardInfo)
        {
            // Paste is checked against alarm content only, because the rows of this editor are
            // alarms.
            return CanPaste(clipboardInfo, ObjectType.Alarm);
        }

        /// <inheritdoc />
        public override async Task<BackupData> Copy(UndoableAction undoableAction, CancellationToken cancellationToken = default)
        {
            return await CopyAsync(ObjectType.Alarm,cancellationToken).ConfigureAwait(true);
        }

        /// <inheritdoc />
        public override async Task Delete(UndoableAction undoableAction, CancellationToken cancellationToken = default)
        {
            await DeleteAsync(ObjectType.Alarm, undoableAction, cancellationToken).ConfigureAwait(true);
        }

        
        /// <summary>
        /// A null list is rejected before any service call; because this override is not async, the
        /// exception is thrown directly to the caller and does not end up inside the returned task.
        /// </summary>
        protected override Task<IList<PropertyObject>> GetPropertyObjectsOverrideAsync(IList<ObjectInfo> objectInfo, CancellationToken cancellationToken)
        {
            if (objectInfo == null)
            {
                throw new ArgumentNullException(nameof(objectInfo));
            }

            

            return GetPropertyObjectsCoreAsync(objectInfo, cancellationToken);
        }

        private async Task<IList<PropertyObject>> GetPropertyObjectsCoreAsync(IList<ObjectInfo> objectInfo, CancellationToken cancellationToken)
        {
            var propertyObjects = new List<PropertyObject>();
            // One batched service call is made per object type. Example: [Alarm a1, AlarmGroup g1,
            // Alarm a2] gives one call for Alarm with [a1, a2] and then one for AlarmGroup with
            // [g1], so results follow the first appearance of each type; objects of any other type
            // are dropped.
            foreach (var group in objectInfo.GroupBy(o => o.Type))
            {
                var guids = group.Select(g => g.UniqueId).ToList();
                switch (group.Key)
                {
                    case ObjectType.AlarmGroup:
                        await propertyObjects.AddRangeAsync(_service.GetByIdsAsync<AlarmGroup>(guids, new GetOptions { IncludeAdditionalData = true }, cancellationToken)).ConfigureAwait(true);
                        break;
                    case ObjectType.Alarm:
                        await propertyObjects.AddRangeAsync(_service.GetByIdsAsync<AlarmObject>(guids, new GetOptions { IncludeAdditionalData = true }, cancellationToken)).ConfigureAwait(true);
                        break;
                }

            }

            return propertyObjects;
        }


        /// <inheritdoc />
        public Task OnObjectModifiedAsync(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            HandleModification(objectModifiedEventArgs);
            return Task.CompletedTask;
        }

        /// <summary>
        /// A change matters to this editor when its type list contains an AlarmGroup or an Alarm; a
        /// null list means no impact.
        /// </summary>
        public override bool IsViewImpactedByChange(ObjectModifiedEventArgs objectModifiedEventArgs) => objectModifiedEventArgs.ObjectTypes != null
                                                                                                        && objectModifiedEventArgs.ObjectTypes.Any(
                                                                                                                                                   o => o == ObjectType.AlarmGroup ||
                                                                                                                                                        o == ObjectType.Alarm);

        public override async Task Paste(ClipboardInfo clipboardInfo, CancellationToken cancellationToken = default)
        {
            await PasteAsync(clipboardInfo, ObjectType.Alarm, cancellationToken).ConfigureAwait(true);
        }

        /// <inheritdoc />
        protected override Task<UndoCommand> CreatePatchCommandOverrideAsync(ApplyPatchParamsBase patchParams)
        {
            // Only ApplyPatchParams carries values to set; any other patch kind produces no undo
            // command.
            if (patchParams is ApplyPatchParams setValueParams)
            {
                return CreatePatchCommandCoreAsync(setValueParams);
            }

            return Task.FromResult<UndoCommand>(null);
        }

        private async Task<UndoCommand> CreatePatchCommandCoreAsync(ApplyPatchParams setValueParams)
        {
            // Only the first target object is patched; its new value is looked up by its UniqueId,
            // and a null value produces no command.
            var patchObject = setValueParams.Objects[0];
            var propertyName = setValueParams.PropertyFullName;
            var value = setValueParams.GetValue(patchObject.UniqueId);
            if (value == null)
            {
                return null;
            }

            switch (patchObject)
            {
                case AlarmObject _:
                    return await SetValueAsync(patchObject, propertyName, value, ObjectType.Alarm).ConfigureAwait(true);
                case AlarmGroup _:

                    // A group change is wrapped as a one-property patch for one object and passed
                    // to an undo command that applies it through the alarm service and patch
                    // factory, marked as a design action.
                    var propertyInfos = new List<PatchPropertyInfo> { PatchPropertyInfo.Create(patchObject, propertyName, value) };
                    var patchInfos = new List<PatchInfo> { PatchInfo.Create(patchObject, propertyInfos) };
                    return new AlarmGroupUpdateByPatchUndoCommand(patchObject, _service, propertyName, patchInfos, _patchFactory, UndoableAction.Design);
            }

            return null;
        }

        #region Overrides of AlarmViewModelBase

        /// <inheritdoc />
        protected override int GetAlarmPerVariableCount()
        {
            // Not supported by the group editor: this hook and GetAlarmType throw
            // NotSupportedException if they are called.
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        protected override AlarmChangeOwnerView GetAlarmViewType() => AlarmChangeOwnerView.AlarmGroup;

        /// <inheritdoc />
        protected override AlarmRecordType GetAlarmType()
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        protected override bool CanAdd(object context) => false;

        /// <inheritdoc />
        protected override GridViewItem CreateAlarmItem(AlarmObject arg)
        {
            // Callback given to the page source in the constructor; every alarm it returns becomes
            // an AlarmGroupItem row.
            return new AlarmGroupItem(arg);
        }

        /// <inheritdoc />
        protected override AlarmObject CreateNewItemToAdd() => null;

        protected override IServiceBase GetService() => _service;
        
        protected override void RefreshEditor(Action action)
        {
            // Reloads with the same AlarmGroupId filter that InitFilters installs, so a refresh
            // keeps the view limited to the current group.
            List<PageFilterItem> filterItems = new List<PageFilterItem>()
            {
                new PageFilterItem(nameof(AlarmObject.AlarmGroupId), new List<Guid>(){ GroupDetails.Item1})
            };
            RefreshEditor(filterItems, action);
        }

        protected override void InitFilters()
        {
            base.InitFilters();
            // Runs after the base filters are set up and adds the group filter on top of them.
            PageSource.AddAdditionalFilter(new PageFilterItem(nameof(AlarmObject.AlarmGroupId), new List<Guid>() { GroupDetails.Item1 }));
        }

        /// <summary>
        /// Only alarms count as this editor's objects; an AlarmGroup object does not.
        /// </summary>
        public override bool IsObjectHandled(PropertyObject currentObject) => currentObject is AlarmObject;

        #endregion
    }
}
