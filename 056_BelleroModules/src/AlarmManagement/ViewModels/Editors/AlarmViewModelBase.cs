/*
 * Shared logic for grid editors that list the alarm records of one alarm group. The constructor
 * pulls every service it needs from the factories and stops at once if one is missing.
 * InitializeViewAsync records the current group from explorer navigation. Add, paste, delete and
 * property edits are all wrapped in undoable commands tied to that group. Adding opens a binding
 * selector whose variable list hides variables that already hold the allowed number of alarms of
 * this record type. Derived editors supply the record type, the per-variable limit, the view kind,
 * row creation and the grid refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core;
using Bellero.Core.Annotations;
using Bellero.Core.ApplicationServices;
using Bellero.Core.BindingManagement;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.Events;
using Bellero.Core.ExplorerManagement;
using Bellero.Core.Localization;
using Bellero.Core.PropertyInspector;
using Bellero.Core.TabManagement;
using Bellero.Core.UndoRedo;
using Bellero.Modules.AlarmManagement.Interfaces;
using Bellero.Modules.AlarmManagement.Navigation;
using Bellero.Modules.AlarmManagement.Undo;
using Bellero.Modules.AlarmManagement.ViewModels.Explorer;
using Bellero.Shared;
using Bellero.Shared.Extensions;
using Bellero.UI.Shared.Common;
using Bellero.UI.Shared.Interfaces;
using Domain.Core.AlarmManagement;
using Domain.Core.BindingSystem;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.Serialization;

namespace Bellero.Modules.AlarmManagement.ViewModels.Editors
{
    /// <summary>
    /// Grid view model over AlarmObject rows backed by IAlarmService; abstract because the alarm
    /// kind, the per-variable limit and the way rows and refreshes are produced are left to derived
    /// editors.
    /// </summary>
    internal abstract class AlarmViewModelBase : DataGridViewModelBaseWithStateSave<AlarmObject, IAlarmService>, IDocumentViewModel
    {
        /// <summary>
        /// Id and name of the group the editor shows, set by InitializeViewAsync; the id is the
        /// target group for adds, pastes and deletes. Until the first navigation it holds the tuple
        /// default, an empty Guid and a null name.
        /// </summary>
        protected (Guid, string) GroupDetails;
        protected readonly IApplicationLimits ApplicationLimits;
        protected readonly IPatchFactory PatchFactory;
        protected readonly IPropertyObjectFactory PropertyObjectFactory;
        protected readonly IPropertyObjectSerializer PropertyObjectSerializer;
        protected readonly IAlarmService Service;
        protected readonly IBindingSelectorDialogManager BindingSelectorDialogManager;

        /// <summary>
        /// Record type this editor handles; it chooses the analog or per-alarm-type path in
        /// AddAlarmsAsync, the factory subtype in CreateAlarm and the binding subtype counted in
        /// GetVariableNamesFilterAsync.
        /// </summary>
        protected abstract AlarmRecordType GetAlarmType();

        /// <summary>
        /// Number of alarms of this record type one variable may carry; once a variable's existing
        /// bindings reach it, the add dialog filters that variable out.
        /// </summary>
        protected abstract int GetAlarmPerVariableCount();

        /// <summary>
        /// View kind handed to every undo command built here, so each command records which editor
        /// owns the change.
        /// </summary>
        protected abstract AlarmChangeOwnerView GetAlarmViewType();

        protected abstract GridViewItem CreateAlarmItem(AlarmObject arg);

        /// <summary>
        /// Refreshes the grid with an optional follow-up action; InitializeViewAsync passes its row
        /// selection as that action, while HandleModification and the language handler pass null.
        /// </summary>
        protected abstract void RefreshEditor(Action action);

        public IServiceClientFactory ServiceClientFactory { get; }

        protected AlarmViewModelBase(
            IUIServiceProvider uiServiceProvider,
            IServiceClientFactory serviceClientFactory)
            : base(uiServiceProvider)
        {
            // Each dependency is resolved once here, and a missing one fails construction, so
            // later members use these fields without null checks.
            ServiceClientFactory = serviceClientFactory ?? throw Exceptions.ArgumentNull(nameof(serviceClientFactory));
            Service = serviceClientFactory.GetInstance<IAlarmService>();

            if (Service is null)
            {
                throw Exceptions.InvalidOperation("AlarmService is not initialized.");
            }

            PropertyObjectFactory = serviceClientFactory.GetInstance<IPropertyObjectFactory>();

            if (PropertyObjectFactory is null)
            {
                throw Exceptions.InvalidOperation($"{nameof(PropertyObjectFactory)} is not initialized.");
            }

            PropertyObjectSerializer = serviceClientFactory.GetInstance<IPropertyObjectSerializer>();

            if (PropertyObjectSerializer is null)
            {
                throw Exceptions.InvalidOperation($"{nameof(PropertyObjectSerializer)} is not initialized.");
            }

            ApplicationLimits = serviceClientFactory.GetInstance<IApplicationLimits>();

            if (ApplicationLimits is null)
            {
                throw Exceptions.InvalidOperation($"{nameof(ApplicationLimits)} is not initialized.");
            }

            PatchFactory = serviceClientFactory.GetInstance<IPatchFactory>();

            if (PatchFactory is null)
            {
                throw Exceptions.InvalidOperation($"{nameof(PatchFactory)} is not initialized.");
            }

            BindingSelectorDialogManager = uiServiceProvider.Resolve<IBindingSelectorDialogManager>();

            if (BindingSelectorDialogManager is null)
            {
                throw Exceptions.InvalidOperation($"{nameof(BindingSelectorDialogManager)} is not initialized.");
            }

            var eventManager = uiServiceProvider.Resolve<IEventManager>();
            // Refreshes the grid whenever the selected language changes.
            eventManager.Subscribe<SelectedLanguageChangedArgs>(OnLanguageTableChanged);
        }

        /// <summary>
        /// Looked up again on every read, so the name follows the current language.
        /// </summary>
        public override string DisplayName => LocalizationTextProvider.Default.GetLocalizedText("Bellero.Alarm.Localization", "TXT_ALARMS_UNIVERSE");

        internal static object GetPropertyValue(PropertyObject propertyObject, string propertyFullName)
        {
            // Name is read straight from the property rather than through GetValue; every other
            // name is resolved by its full property path.
            if (propertyFullName == "Name")
            {
                return propertyObject.Name;
            }

            return propertyObject.GetValue(propertyFullName);
        }

        /// <summary>
        /// Edits to these alarm properties are reported to the base class as needing a full grid
        /// refresh.
        /// </summary>
        protected override string[] PropertyChangesRequireRefresh =>
            new[]
            {
                "VariableName",
                "Value",
                "AlarmRecordType",
                "AlarmType"
            };

        /// <summary>
        /// Always accepted; type checks happen in CanPaste.
        /// </summary>
        public override bool BeforePaste(ClipboardInfo clipboardInfo) => true;

        public override bool CanCopy()
        {
            // Copy and delete both need at least one selected range, and a null range collection
            // counts as empty.
            if (SelectedRanges is null)
            {
                return false;
            }

            return SelectedRanges.Any();
        }

        public override bool CanDelete()
        {
            if (SelectedRanges is null)
            {
                return false;
            }

            return SelectedRanges.Any();
        }

        public override async Task Delete(UndoableAction undoableAction, CancellationToken cancellationToken = default)
        {
            // Resolves the selection to AlarmObject ids and pushes a delete command through
            // DeleteAsync.
            await DeleteAsync(ObjectType.AlarmObject, undoableAction, cancellationToken).ConfigureAwait(true);
        }

        public override IPropertyEditorProvider GetPropertyEditorProvider()
        {
            return PropertyEditorProvider.Default<AlarmPropertyEditorProvider>();
        }

        protected override Task<IList<PropertyObject>> GetPropertyObjectsOverrideAsync(
            [NotNull] IList<ObjectInfo> objectInfo, CancellationToken cancellationToken)
        {
            // Kept out of the async method so a null argument throws when the method is called,
            // not when the returned task is awaited.
            if (objectInfo is null)
            {
                throw new ArgumentNullException(nameof(objectInfo));
            }

            return GetPropertyObjectsCoreAsync(objectInfo, cancellationToken);
        }

        private async Task<IList<PropertyObject>> GetPropertyObjectsCoreAsync(
            IList<ObjectInfo> objectInfo, CancellationToken cancellationToken)
        {
            var result = new List<PropertyObject>();
            // Requests are grouped by type so each type is fetched in one service call; only
            // AlarmObject groups are loaded, and other types add nothing to the result.
            foreach (var objectGroup in objectInfo.GroupBy(o => o.Type))
            {
                var ids = objectGroup.Select(g => g.UniqueId).ToList();
                switch (objectGroup.Key)
                {
                    case ObjectType.AlarmObject:
                        // Additional data is requested so the property inspector receives fully
                        // populated alarms.
                        await result.AddRangeAsync(Service.GetByIdsAsync<AlarmObject>(ids, new GetOptions
                        {
                            IncludeAdditionalData = true
                        }, cancellationToken)).ConfigureAwait(true);
                        break;
                }
            }

            return result;
        }

        public override bool IsViewImpactedByChange(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            // True only when the change includes an AlarmObject; a null argument yields false.
            return objectModifiedEventArgs?.ObjectTypes.Any(o => o == ObjectType.AlarmObject) ?? false;
        }

        public Task InitializeViewAsync(
            ExplorerItemBase selectedExplorerItem,
            NavigateToViewEventArgs arg,
            bool selectionRequired)
        {
            // The previous group id is kept so the selection is cleared only when navigation moves
            // to another group.
            var oldGroup = GroupDetails.Item1;
            if (selectedExplorerItem is AlarmGroupExplorerItem groupExplorerItem)
            {
                // A group item gives its own id; an alarm item gives its parent group's id. Any
                // other item leaves GroupDetails as it was.
                GroupDetails = (groupExplorerItem.Id, groupExplorerItem.Name);
            }
            else if (selectedExplorerItem is IAlarmExplorerItem alarmExplorerItem)
            {
                GroupDetails = (alarmExplorerItem.ParentId, alarmExplorerItem.Name);
            }

            // Only the first AlarmObject navigation target counts; null when none is listed.
            var objectInfoToNavigate =
                arg.ObjectsToNavigate.FirstOrDefault(x => x.ObjectType == ObjectType.AlarmObject);
            PendingSelectionId = objectInfoToNavigate;

            if (oldGroup != GroupDetails.Item1)
            {
                ClearSelectedItems();
            }

            RefreshEditor(() =>
            {
                // With no selection requested or no target, the refresh runs without selecting a
                // row.
                if (!selectionRequired || objectInfoToNavigate is null)
                {
                    return;
                }

                // The column is found from the target property name, so the cell for the navigated
                // property is selected, not just the row.
                var columnIndex = BaseGrid.GetColumnIndex(objectInfoToNavigate.PropertyFullName);
                SelectRowByUniqueId(objectInfoToNavigate.UniqueId, columnIndex, false,
                    objectInfoToNavigate.PropertyFullName);
            });

            // All work is queued through RefreshEditor, so the returned task is already complete.
            return Task.CompletedTask;
        }

        protected override bool CanAdd(object context) => true;

        protected static bool CanPaste(ClipboardInfo clipboardInfo, ObjectType objectType)
        {
            // False when there is no clipboard or no data; otherwise true only when the
            // clipboard's object type matches the requested one.
            if (clipboardInfo?.ClipboardData == null)
            {
                return false;
            }

            return clipboardInfo.ClipboardData.ObjectType == objectType;
        }

        public override async Task<BackupData> Copy(UndoableAction undoableAction,
            CancellationToken cancellationToken = default)
        {
            return await CopyAsync(ObjectType.AlarmObject, cancellationToken).ConfigureAwait(true);
        }

        protected async Task<BackupData> CopyAsync(ObjectType objectType, CancellationToken cancellationToken = default)
        {
            // The grid's selected ranges, together with the current page request, are resolved to
            // ids on the service side, and the ids are wrapped in a backup together with the
            // service.
            var ids = await Service.GetIdsByRangeAsync<AlarmObject>(PageSource.GetPageRequest(),
                    ConvertToDomainObject(SelectedRanges), false, cancellationToken)
                .ConfigureAwait(true);

            return new AlarmDataBackup(Service, ids, objectType);
        }

        /// <summary>
        /// Provides no blank item; new alarms come only from the binding dialog in OnAdd.
        /// </summary>
        protected override AlarmObject CreateNewItemToAdd() => null;

        protected async Task DeleteAsync(
            ObjectType objectType,
            UndoableAction undoableAction,
            CancellationToken cancellationToken = default)
        {
            var ids = await Service.GetIdsByRangeAsync<AlarmObject>(PageSource.GetPageRequest(),
                ConvertToDomainObject(SelectedRanges), true, cancellationToken).ConfigureAwait(true);

            // With nothing selected, no command is created and nothing reaches the undo stack.
            if (!ids.Any())
            {
                return;
            }

            string name = null;
            // A single deletion carries the alarm's name into the command; if that alarm can no
            // longer be found, the delete is dropped. For several ids the name stays null.
            if (ids.Count == 1)
            {
                var id = ids[0];
                var expression = await Service.GetNamesAndIdsAsync<AlarmObject>(x => x.UniqueId == id,cancellationToken)
                    .FirstOrDefaultAsync(cancellationToken).ConfigureAwait(true);
                if (expression == null)
                {
                    return;
                }

                name = expression.Name;
            }

            // The progress label reads Cut or Delete depending on the action that triggered the
            // removal.
            var message = LocalizationTextProvider.Default.GetLocalizedText(
                "Bellero.Main.Localization",
                undoableAction == UndoableAction.Cut ? "BTN_CUT_LABEL" : "BTN_DELETE_LABEL");
            await ExecuteUndoableCommandAsync(new AlarmDeleteCommand(Service, GroupDetails.Item1,
                new AlarmDataBackup(Service, ids, objectType), GetAlarmViewType(), name, undoableAction),
                true, message).ConfigureAwait(true);
        }

        protected override IServiceBase GetService()
        {
            return Service;
        }

        protected override async void OnAdd(object context)
        {
            // Options are built first so the variable filter reflects the bindings that exist now.
            var bindingDialogOptions = await PrepareBindingOptionsAsync().ConfigureAwait(true);
            var result = BindingSelectorDialogManager.ShowDialog(bindingDialogOptions);
            // A null result or any dialog result other than true cancels the add.
            if (result is not { DialogResult: true })
            {
                return;
            }

            // Alarm types come only from a result that implements IAlarmTypeProvider; otherwise
            // this is null.
            var selectedAlarmTypes = (result as IAlarmTypeProvider)?.SelectedAlarmTypes;

            await AddAlarmsAsync(result.BindingValues, selectedAlarmTypes).ConfigureAwait(true);
        }

        protected async Task AddAlarmsAsync(IList<BindingValue> bindingValues, ICollection<AlarmType> selectedAlarmTypes)
        {
            var alarmType = GetAlarmType();
            var alarms = new List<AlarmObject>();

            // The group is loaded once and shared by every alarm created in this batch.
            var alarmGroup = await Service.GetByIdAsync<AlarmGroup>(GroupDetails.Item1).ConfigureAwait(true);
            foreach (var bindingValue in bindingValues)
            {
                // Analog records create one alarm per variable with AlarmType.None. Other records
                // create one alarm per variable per selected type, so 3 variables with 2 types
                // give 6 alarms.
                if (alarmType == AlarmRecordType.Analog)
                {
                    alarms.Add(CreateAlarm(bindingValue, alarmType, AlarmType.None, alarmGroup));
                }
                else if (selectedAlarmTypes != null)
                {
                    // selectedAlarmTypes comes from an optional cast of the dialog result and can
                    // be null for non-analog types, in which case no alarm is added here.
                    alarms.AddRange(selectedAlarmTypes.Select(selectedAlarmType =>
                        CreateAlarm(bindingValue, alarmType, selectedAlarmType, alarmGroup)));
                }
            }

            var message = LocalizationTextProvider.Default.GetLocalizedText(
                "Bellero.Main.Localization",
                "BTN_ADD_LABEL");
            // The whole batch goes into one undo command, so it is undone as one step.
            await ExecuteUndoableCommandAsync(new AddAlarmUndoCommandByBackup(Service, alarms,
                new AlarmDataBackup(Service, null, ObjectType.AlarmObject),
                GetAlarmViewType(), default), true, message).ConfigureAwait(true);
        }

        private AlarmObject CreateAlarm(BindingValue bindingValue, AlarmRecordType alarmType,
            AlarmType selectedAlarmType, AlarmGroup alarmGroup)
        {
            // The record type's name is the factory subtype, so the created object matches this
            // editor's alarm kind.
            var alarm = (AlarmObject)PropertyObjectFactory.CreatePropertyObject(
                ObjectType.AlarmObject, alarmType.ToString(), null);

            alarm.VariableName = bindingValue;
            alarm.AlarmGroupId = alarmGroup.UniqueId;
            alarm.AlarmGroupName = alarmGroup.Name;
            // Each alarm gets a fresh id, so alarms created in one batch never share an id.
            alarm.UniqueId = Guid.NewGuid();
            alarm.AlarmRecordType = alarmType;
            alarm.AlarmType = selectedAlarmType;

            return alarm;
        }

        protected async Task<BindingSelectorDialogOptions> PrepareBindingOptionsAsync()
        {
            var filters = await GetVariableNamesFilterAsync().ConfigureAwait(true);
            var alarmRecordType = GetAlarmType();
            // Limits the dialog to variable bindings for the VariableName property of this alarm
            // subtype. It allows several variables at once and hides the text, converter and mode
            // controls.
            var options = new BindingSelectorDialogOptions(BindingType.Variable, ObjectType.AlarmObject,
                alarmRecordType.ToString(), "VariableName", StoreInfo)
            {
                ShowBindingText = false,
                ShowAddOption = true,
                ShowConverter = false,
                ShowBindingMode = false,
                AllowMultiSelection = true,
                Filters = filters
            };

            return options;
        }

        private async Task<List<PageFilterItem>> GetVariableNamesFilterAsync()
        {
            var filters = new List<PageFilterItem>();
            var alarmRecordType = GetAlarmType().ToString();
            var allowedCountPerVariable = GetAlarmPerVariableCount();
            var variableNameCountMap = new Dictionary<string, int>();
            // Yields the source variable name of every variable binding on an alarm of this record
            // type, one entry per binding, so a variable used by several alarms appears several
            // times.
            var servicesDict = await ServiceClientFactory.GetInstance<IBindingService>(StoreInfo)
                .GetByTargetFilterAsync<string>(
                    targetFilter => targetFilter.ObjectType == ObjectType.AlarmObject &&
                                    targetFilter.SubType == alarmRecordType,
                    binding => binding.Type == BindingType.Variable,
                    binding => binding.BindingSources[0].ObjectFullName).ConfigureAwait(true);

            var variableNamesExceedingLimit = new HashSet<string>();
            foreach (var targetObjectName in servicesDict)
            {
                // An unseen name leaves the count at 0, so its first occurrence counts as 1. With
                // a limit of 2 and names A, B, A, the counts for A run 1 then 2, so A is excluded
                // while B at 1 stays.
                variableNameCountMap.TryGetValue(targetObjectName, out var targetObjectNameCount);
                var count = ++targetObjectNameCount;
                variableNameCountMap[targetObjectName] = count;
                if (count >= allowedCountPerVariable)
                {
                    variableNamesExceedingLimit.Add(targetObjectName);
                }
            }

            // A filter is added only when some variable is at its limit; it excludes those names
            // through FullName NOT_IN.
            if (variableNamesExceedingLimit.Any())
            {
                filters.Add(new PageFilterItem("FullName",
                    variableNamesExceedingLimit.ToList(),
                    FilterConditionType.NOT_IN, false));
            }

            return filters;
        }

        protected virtual async Task PasteAsync(ClipboardInfo clipboardInfo, ObjectType objectType, CancellationToken cancellationToken = default)
        {
            // Every alarm in the clipboard file is read into memory before the paste command is
            // built.
            var alarms = await PropertyObjectSerializer
                .DeserializeAllNonBlockingAsync<AlarmObject>(clipboardInfo.ClipboardFilePath)
                .ToListAsync(cancellationToken).ConfigureAwait(true);
            await PasteAsync(alarms, objectType).ConfigureAwait(true);
        }

        protected override async Task<SelectedObjectArgs> PrepareSelectedObjectArgsAsync(
            IList<PropertyObject> selectedObjects)
        {
            var selectedObjectArgs = await base.PrepareSelectedObjectArgsAsync(selectedObjects).ConfigureAwait(true);

            // Only the first selected object decides the display options; a null or empty
            // selection keeps the base defaults.
            if (selectedObjects != null && selectedObjects.Any())
            {
                var firstPropertyObject = selectedObjects[0];
                if (firstPropertyObject is AlarmObject || firstPropertyObject is AllAlarm)
                {
                    // Alarm rows hide both name and description, groups show an editable name, and
                    // any other type shows a read-only name.
                    selectedObjectArgs.PropertyDisplayOptions.ShowDescriptionProperty = false;
                    selectedObjectArgs.PropertyDisplayOptions.ShowNameProperty = false;
                }
                else if (firstPropertyObject is AlarmGroup)
                {
                    selectedObjectArgs.PropertyDisplayOptions.ShowDescriptionProperty = false;
                    selectedObjectArgs.PropertyDisplayOptions.ShowNameProperty = true;
                    selectedObjectArgs.PropertyDisplayOptions.IsNamePropertyEditable = true;
                }
                else
                {
                    selectedObjectArgs.PropertyDisplayOptions.ShowDescriptionProperty = false;
                    selectedObjectArgs.PropertyDisplayOptions.ShowNameProperty = true;
                    selectedObjectArgs.PropertyDisplayOptions.IsNamePropertyEditable = false;
                }
            }

            return selectedObjectArgs;
        }

        protected void RefreshEditor(IEnumerable<PageFilterItem> pageFilterItems, Action action)
        {
            using (EnterBusy())
            {
                // Additional filters are cleared first, so each call replaces the previous filter
                // set instead of adding to it; a null list just clears them.
                PageSource.ClearAdditionalFilters();
                if (pageFilterItems != null)
                {
                    foreach (var pageFilterItem in pageFilterItems)
                    {
                        PageSource.AddAdditionalFilter(pageFilterItem);
                    }
                }

                if (action != null)
                {
                    PageSource.RequestRefresh(action, true);
                }
                else
                {
                    PageSource.RequestRefresh(null, true);
                }
            }
        }

        /// <summary>
        /// Turns one property edit into an undo command, or returns a null command when the edit is
        /// ignored.
        /// </summary>
        protected Task<UndoCommand> SetValueAsync(
            PropertyObject propertyObject,
            string propertyFullName,
            object value,
            ObjectType objectType)
        {
            // A null value, an object that is not an alarm, or an array-indirect binding on
            // VariableName produces no command.
            if (value == null)
            {
                return Task.FromResult<UndoCommand>(null);
            }

            if (propertyObject is not AlarmObject alarmObject)
            {
                return Task.FromResult<UndoCommand>(null);
            }

            if (propertyFullName == "VariableName" &&
                value is BindingValue bindingValue &&
                bindingValue.BindingText.IsArrayIndirect())
            {
                return Task.FromResult<UndoCommand>(null);
            }

            // The edit becomes one patch with one property change, which the undo command applies
            // and can reverse.
            var propertyInfos = new List<PatchPropertyInfo>
            {
                PatchPropertyInfo.Create(propertyObject, propertyFullName, value)
            };

            var changeInfo = new List<PatchInfo>
            {
                PatchInfo.Create(propertyObject, propertyInfos)
            };

            return Task.FromResult<UndoCommand>(new AlarmUpdateByPatchUndoCommand(Service, alarmObject, changeInfo,
                propertyFullName, PatchFactory, GetAlarmViewType()));
        }

        protected void HandleModification(ObjectModifiedEventArgs args)
        {
            // Group or variable changes always refresh the grid. Alarm changes refresh it only
            // while this view is not focused.
            if (args.ObjectTypes.Contains(ObjectType.AlarmGroup) ||
                args.ObjectTypes.Contains(ObjectType.Variable) ||
                args.ObjectTypes.Contains(ObjectType.Variable) ||
                (!IsFocusedView && args.ObjectTypes.Contains(ObjectType.AlarmObject)))
            {
                RefreshEditor(null);
            }
        }

        private void OnLanguageTableChanged(SelectedLanguageChangedArgs e)
        {
            RefreshEditor(null);
        }

        private async Task ExecuteUndoableCommandAsync(UndoCommand command, bool showProgress = false,
            string progressMessage = null)
        {
            try
            {
                // An application-limit error is turned into a message dialog showing its key and
                // maximum count; any other exception reaches the caller.
                await AppContextProvider.CurrentContext.AddToUndoStack(command, showProgress, progressMessage)
                    .ConfigureAwait(true);
            }
            catch (ApplicationLimitExceededException applicationLimitExceededException)
            {
                ApplicationLimitMessageHelper.ShowApplicationLimitMessageDialog(
                    ApplicationService.MessageDialogService,
                    applicationLimitExceededException.Key,
                    applicationLimitExceededException.MaxCount,
                    "Bellero.Project.Localization");
            }
        }

        private Task PasteAsync(IList<AlarmObject> alarms, ObjectType objectType)
        {
            // The alarms are changed in place before the command takes them, and the command is
            // marked as a Paste action.
            PrepareForAdd(alarms);
            var message = LocalizationTextProvider.Default.GetLocalizedText(
                "Bellero.Main.Localization",
                "PASTE");
            return ExecuteUndoableCommandAsync(new AddAlarmUndoCommandByBackup(Service, alarms,
                    new AlarmDataBackup(Service, null, objectType),
                    GetAlarmViewType(), UndoableAction.Paste),
                true, message);
        }

        private void PrepareForAdd(ICollection<AlarmObject> alarms)
        {
            foreach (var alarm in alarms)
            {
                // Each alarm is moved into the current group, and its id and order are reset so
                // the pasted copy does not keep the source alarm's values.
                alarm.AlarmGroupId = GroupDetails.Item1;
                alarm.UniqueId = Guid.Empty;
                alarm.Order = 0;
            }
        }
    }
}
