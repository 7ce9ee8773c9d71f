/*
 * Shows the operation log settings as a fixed list of rows and turns edits to them into undoable
 * patch commands. Rows are loaded from the alarm service on first activation, again when the
 * selected language changes, and again when a change notification touches one of the watched
 * operation log properties. GetPropertyObjectsOverrideAsync and OnUserActivatedNotification fetch
 * the same OperationLog object from the service for the property panel and the selection context.
 * Copy, paste and delete are all switched off, and IsObjectHandled rejects every object.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core;
using Bellero.Core.Annotations;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.Events;
using Bellero.Core.Localization;
using Bellero.Core.TabManagement;
using Bellero.Core.UndoRedo;
using Bellero.Modules.AlarmManagement.Undo;
using Bellero.Modules.AlarmManagement.ViewModels.Editors.RowItems;
using Bellero.Shared;
using Bellero.UI.Shared.Common;
using Domain.Core.AlarmManagement;
using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Bellero.Modules.AlarmManagement.ViewModels.Editors
{
    internal sealed class OperationLogViewModel : EditableDocumentViewModelBase, IRequiresObjectModifiedNotification
    {
        /// <summary>
        /// Used to build OperationLogUpdateByPatchCommand so that edits can be undone.
        /// </summary>
        private readonly IPatchFactory _patchFactory;
        /// <summary>
        /// Single service for reading the operation log; also handed to each patch command.
        /// </summary>
        private readonly IAlarmService _service;
        /// <summary>
        /// Backing field for OperationLogItems; it is replaced as a whole on each load rather than
        /// edited in place.
        /// </summary>
        private ObservableCollection<OperationLogItem> _operationLogItems;

        public override bool IsObjectHandled(PropertyObject currentObject)
        {
            return false;
        }

        /// <summary>
        /// Property names whose change triggers a reload of the rows. It holds 13 names, including
        /// OperationLog.Enabled and OperationLog.EncryptDatabase, which have no row of their own; a
        /// change to either still reloads the 11 rows.
        /// </summary>
        private readonly ICollection<string> _propertiesName = new HashSet<string>
        {
            "OperationLog.EncryptDatabase",
            "OperationLog.GraphicalObjectsWithTouchFunction",
            "OperationLog.ScreenChange",
            "OperationLog.TargetDateTimeChange",
            "OperationLog.RuntimeLanguageChange",
            "OperationLog.HMIBootShutdownReboot",
            "OperationLog.HardwareConfigurationChange",
            "OperationLog.TransferProject",
            "OperationLog.RemoteAccess",
            "OperationLog.MonopolizeOperation",
            "OperationLog.Enabled",
            "OperationLog.UserLoginStatus",
            "OperationLog.EquipmentPropertyChanges"
        };

        public OperationLogViewModel(IUIServiceProvider uiServiceProvider, IServiceClientFactory serviceClientFactory)
            : base(uiServiceProvider)
        {
            // Missing services make construction fail at once with an InvalidOperation exception
            // rather than later on first use.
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

            var eventManager = uiServiceProvider.Resolve<IEventManager>();

            _patchFactory = serviceClientFactory.GetInstance<IPatchFactory>();
            if (_patchFactory == null)
            {
                throw Exceptions.InvalidOperation($"{nameof(_patchFactory)} is not initialized.");
            }

            // Subscribed for the life of the view model so row texts are rebuilt in the new
            // language.
            eventManager.Subscribe<SelectedLanguageChangedArgs>(OnLanguageTableChanged);
        }

        protected override void OnActivate()
        {
            base.OnActivate();

            // When IsActivatedAtleastOnce is already set the load is skipped, so later activations
            // keep the rows they have and rely on notifications to reload.
            if (IsActivatedAtleastOnce)
            {
                return;
            }
            
            RefreshView();
        }

        /// <summary>
        /// async void: a failed service call leaves the rows as they are. Overlapping calls can
        /// finish out of order, and the last one to finish sets the rows.
        /// </summary>
        private async void RefreshView()
        {
            try
            {
                var result = await _service.GetOperationLogAsync().ConfigureAwait(true);
                OperationLogItems = GetOperationLogData(result);
            }
            catch (Exception)
            {
                // The rows stay as they are when the operation log cannot be loaded.
            }
        }

        /// <summary>
        /// Builds 11 rows in a fixed display order, each pairing an OperationLog property name with
        /// a text key; all rows share the same model instance. Adding a setting means adding a row
        /// here and, to keep it refreshed, its name to _propertiesName.
        /// </summary>
        private static ObservableCollection<OperationLogItem> GetOperationLogData(OperationLog model)
        {
            return new ObservableCollection<OperationLogItem>
            {
                new OperationLogItem(model, "OperationLog.GraphicalObjectsWithTouchFunction", "PI_TOUCH"),
                new OperationLogItem(model, "OperationLog.ScreenChange", "PI_SCREENCHANGE"),
                new OperationLogItem(model, "OperationLog.UserLoginStatus", "PI_USERLOGINSTATUS"),
                new OperationLogItem(model, "OperationLog.TargetDateTimeChange", "PI_TARGETDATETIMECHANGE"),
                new OperationLogItem(model, "OperationLog.RuntimeLanguageChange", "PI_RUNTIMELANGUAGECHANGE"),
                new OperationLogItem(model, "OperationLog.HMIBootShutdownReboot", "PI_HMIBOOTSHUTDOWN"),
                new OperationLogItem(model, "OperationLog.HardwareConfigurationChange", "PI_HARDWARECONFIGCHANGE"),
                new OperationLogItem(model, "OperationLog.TransferProject", "PI_TRANSFERPROJECT"),
                new OperationLogItem(model, "OperationLog.RemoteAccess", "PI_REMOTEACCESS"),
                new OperationLogItem(model, "OperationLog.MonopolizeOperation", "PI_MONOPOLIZEOPERATION"),
                new OperationLogItem(model, "OperationLog.EquipmentPropertyChanges", "PI_EQUIPMENTCHANGES")
            };
        }

        public ObservableCollection<OperationLogItem> OperationLogItems
        {
            get => _operationLogItems;
            // SetProperty swaps the collection reference, so the grid rebinds to a whole new list
            // on each load.
            set => SetProperty(ref _operationLogItems, value);
        }

        public override string DisplayName
        {
            get
            {
                // The tab title is looked up from the alarm localization resources each time it is
                // read.
                return LocalizationTextProvider.Default.GetLocalizedText("Bellero.Alarm.Localization",
                    "TXT_ALARMS_UNIVERSE");
            }
        }

        public override bool BeforePaste(ClipboardInfo clipboardInfo)
        {
            // Clipboard, copy and delete operations are all disabled here; these overrides report
            // false or do nothing.
            return false;
        }

        public override bool CanCopy()
        {
            return false;
        }

        public override bool CanDelete()
        {
            return false;
        }

        public override bool CanPaste(ClipboardInfo clipboardInfo)
        {
            return false;
        }

        public override Task<BackupData> Copy(UndoableAction undoableAction, CancellationToken cancellationToken = default)
        {
            return Task.FromResult<BackupData>(null);
        }

        public override Task Delete(UndoableAction undoableAction, CancellationToken cancellationToken = default)
        {
            return Task.CompletedTask;
        }

        protected override Task<bool> DoesObjectsExistOverrideAsync(ObjectType objectType, IList<Guid> ids)
        {
            // Reports existence for any OperationLog request whatever ids are passed, and false
            // for every other object type.
            return Task.FromResult(objectType == ObjectType.OperationLog);
        }

        private void OnLanguageTableChanged(SelectedLanguageChangedArgs e)
        {
            // A language change reloads from the service, which rebuilds the rows with the new
            // texts.
            RefreshView();
        }

        protected override Task<IList<PropertyObject>> GetPropertyObjectsOverrideAsync(
            [NotNull] IList<ObjectInfo> objectInfo,
            CancellationToken cancellationToken)
        {
            // The null check runs before the async part, so a null list throws directly to the
            // caller instead of inside the returned task.
            if (objectInfo == null)
            {
                throw new ArgumentNullException(nameof(objectInfo));
            }

            return GetPropertyObjectsCoreAsync(objectInfo, cancellationToken);
        }

        private async Task<IList<PropertyObject>> GetPropertyObjectsCoreAsync(IList<ObjectInfo> objectInfo,
            CancellationToken cancellationToken)
        {
            var result = new List<PropertyObject>();

            // Infos are grouped by type so the log is fetched once per OperationLog group; three
            // OperationLog infos give one fetch and one result item.
            var groupedObjects = objectInfo.GroupBy(o => o.Type);

            foreach (var group in groupedObjects)
            {
                // Infos of other types add nothing, so an input with no OperationLog entries, or
                // an empty input, returns an empty list.
                if (group.Key == ObjectType.OperationLog)
                {
                    result.Add(await _service.GetOperationLogAsync(cancellationToken).ConfigureAwait(true));
                }
            }

            return result;
        }

        public override bool IsViewImpactedByChange(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            // A null ObjectTypes list counts as not impacted.
            return objectModifiedEventArgs.ObjectTypes?.Any(o => o == ObjectType.OperationLog) ?? false;
        }

        public override Task Paste(ClipboardInfo clipboardInfo, CancellationToken cancellationToken = default)
        {
            return Task.CompletedTask;
        }

        protected override Task<UndoCommand> CreatePatchCommandOverrideAsync(ApplyPatchParamsBase patchParams)
        {
            if (patchParams is ApplyPatchParams setValueParams)
            {
                return CreatePatchCommandCoreAsync(setValueParams);
            }
            return Task.FromResult<UndoCommand>(null);
        }

        private Task<UndoCommand> CreatePatchCommandCoreAsync(ApplyPatchParams setValueParams)
        {
            // Only the first object of the patch is looked at; its value is read by UniqueId.
            var singleObject = setValueParams.Objects[0];
            var propertyName = setValueParams.PropertyFullName;
            var newValue = setValueParams.GetValue(singleObject.UniqueId);
            if (newValue == null)
            {
                return Task.FromResult<UndoCommand>(null);
            }

            // Objects that are not an OperationLog yield no command, as does a null value above.
            if (!(singleObject is OperationLog))
            {
                return Task.FromResult<UndoCommand>(null);
            }

            // The patch carries exactly one property of one object, built from the name and value
            // of this edit.
            var propertiesValue = new List<PatchPropertyInfo>
            {
                PatchPropertyInfo.Create(singleObject, propertyName, newValue)
            };

            var patchInfo = new List<PatchInfo>
            {
                PatchInfo.Create(singleObject, propertiesValue)
            };

            // The command is only created here; it is returned to the caller, which decides when
            // to run it, and is marked as a Property action for undo.
            var patchCommand =
                new OperationLogUpdateByPatchCommand(UiServiceProvider, singleObject, _service, propertyName, patchInfo,
                    _patchFactory, UndoableAction.Property);
            return Task.FromResult<UndoCommand>(patchCommand);
        }

        public Task OnObjectModifiedAsync(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            // Null arguments and notifications that do not list OperationLog leave the rows
            // untouched.
            if (objectModifiedEventArgs is null || !objectModifiedEventArgs.ObjectTypes.Contains(ObjectType.OperationLog))
            {
                return Task.CompletedTask;
            }

            var changes = objectModifiedEventArgs.ChangeInfo.GetChanges(ChangeType.PropertyChanged);
            if (changes is null)
            {
                return Task.CompletedTask;
            }

            foreach (var change in changes)
            {
                // A change counts only when it is on an OperationLog and names at least one
                // watched property; for example a change to OperationLog.Enabled reloads, while
                // one to a name outside _propertiesName does not.
                if (change.ObjectType != ObjectType.OperationLog ||
                    !change.PropertyFullNames.Any(IsRefreshRequired))
                {
                    continue;
                }

                // Each matching change starts its own reload, so one notification with two
                // matching changes starts two loads.
                RefreshView();
            }

            return Task.CompletedTask;
        }

        private bool IsRefreshRequired(string propertyName)
        {
            // Lookup is against the HashSet, so names must match exactly including the
            // OperationLog. prefix.
            return _propertiesName.Contains(propertyName);
        }

        public override async void OnUserActivatedNotification()
        {
            // Only the focused view pushes its object to the selection, so background tabs do not
            // take over the property panel.
            if (!IsFocusedView)
            {
                return;
            }

            OperationLog operationLog;
            try
            {
                operationLog = await _service.GetOperationLogAsync().ConfigureAwait(true);
            }
            catch (Exception)
            {
                // The selection stays as it is when the operation log cannot be loaded.
                return;
            }

            // The log is selected alone with its name locked and its description hidden in the
            // property display.
            var selectedObject = new SelectedObjectArgs
            {
                SelectedObjects = new PropertyObject[] {operationLog},
                PropertyDisplayOptions = {IsNamePropertyEditable = false, ShowDescriptionProperty = false}
            };

            AppContextProvider.SelectionContext.Select(selectedObject);
        }
    }
}
