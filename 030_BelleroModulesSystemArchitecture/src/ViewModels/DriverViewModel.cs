/*
 * Shows the equipment that belongs to one selected driver in a paged grid and edits it through
 * undoable commands. InitializeViewAsync stores the driver and limits the page source to rows
 * whose ParentId is that driver, then selects any row it was asked to navigate to. Add, delete and
 * property patches are each wrapped in a command and sent through ExecuteUndoableCommand, which
 * turns failures into message dialogs. The cached equipment count, refreshed before deletes and
 * after selection changes, decides whether deletion is allowed. The property inspector gets a
 * localization provider built from the parent driver's module folder.
 */
using Bellero.Core;
using Bellero.Core.Annotations;
using Bellero.Core.ApplicationServices;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.DataVirtualization;
using Bellero.Core.Events;
using Bellero.Core.ExplorerManagement;
using Bellero.Core.Localization;
using Bellero.Core.PropertyInspector;
using Bellero.Core.TabManagement;
using Bellero.Core.UndoRedo;
using Bellero.Modules.SystemArchitecture.Helpers;
using Bellero.Modules.SystemArchitecture.Interfaces;
using Bellero.Modules.SystemArchitecture.Common;
using Bellero.Modules.SystemArchitecture.Undo;
using Bellero.Shared;
using Bellero.Shared.Extensions;
using Bellero.ThemesShared.Controls;
using Bellero.UI.Shared.Common;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.Serialization;
using Domain.Core.SystemArchitecture;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;

namespace Bellero.Modules.SystemArchitecture.ViewModels
{
    internal sealed class DriverViewModel : DataGridViewModelBaseWithStateSave<Equipment, IDriverService>,
        IEditorContext
    {
        private readonly IPropertyObjectFactory _propertyObjectFactory;
        private readonly IDriverService _service;
        private readonly IServiceClientFactory _serviceClientFactory;

        /// <summary>
        /// Number of equipment items under the selected driver, set by UpdateEquipmentCount;
        /// CanDelete compares the selection size against it.
        /// </summary>
        private int _equipmentCount;
        /// <summary>
        /// Driver whose equipment is listed; null until InitializeViewAsync receives a system
        /// architecture explorer item, and most operations below assume it is set.
        /// </summary>
        private Driver _selectedDriver;
        /// <summary>
        /// Key passed to every command this view creates.
        /// </summary>
        private readonly string _viewKey;

        public DriverViewModel(IUIServiceProvider uiServiceProvider) : base(uiServiceProvider)
        {
            _viewKey = "DriverEditor";
            _serviceClientFactory = uiServiceProvider.Resolve<IServiceClientFactory>();
            // Each required service is resolved and checked here, and a missing one throws, so the
            // view is never built half-wired.
            _service = _serviceClientFactory.GetInstance<IDriverService>(new StoreInfo());
            if (_service is null)
            {
                throw Exceptions.InvalidOperation("DriverService is not initialized.");
            }

            _propertyObjectFactory = _serviceClientFactory.GetInstance<IPropertyObjectFactory>();
            if (_propertyObjectFactory is null)
            {
                throw Exceptions.InvalidOperation("PropertyObjectFactory is not initialized.");
            }

            // The serializer is only checked for presence; no reference to it is kept.
            if (_serviceClientFactory.GetInstance<IPropertyObjectSerializer>() is null)
            {
                throw Exceptions.InvalidOperation("PropertyObjectSerializer is not initialized.");
            }

            // Replaces the instance resolved above with one bound to this view's StoreInfo; every
            // later call uses this one.
            _service = _serviceClientFactory.GetInstance<IDriverService>(StoreInfo);
            var appEnvService = uiServiceProvider.Resolve<IDomainServiceProvider>().GetService<IAppEnvService>();

            // IsParentFilterRequired marks the page source as needing a parent filter, and
            // InitFilters and InitializeViewAsync both supply one as a ParentId filter.
            PageSource = new ItemsSourceProvider<Equipment, IDriverService>(StoreInfo, _serviceClientFactory,
                appEnvService, CreateEquipmentItem
            )
            {
                IsParentFilterRequired = true
            };
            InitCustomSettings();
        }

        /// <summary>
        /// Shared by all instances and loaded at most once; if the enum definition is not found it
        /// stays null and the next InitCustomSettings call tries again.
        /// </summary>
        public static IEnumerable<EnumValueDefinition> SupportedCustomSettings { get; private set; }

        public override bool IsObjectHandled(PropertyObject currentObject)
        {
            return currentObject is Equipment;
        }

        public void InitCustomSettings()
        {
            if (SupportedCustomSettings is null)
            {
                // The null-conditional leaves the property null when the store has no definition
                // under this name, rather than throwing.
                SupportedCustomSettings = _serviceClientFactory.GetInstance<IEnumDefinitionStore>()
                    .GetEnumDefinition("ModbusTCP_CustomSetting")?.ValueDefinitions;
            }
        }

        public override string DisplayName
        {
            get
            {
                return LocalizationTextProvider.Default.GetLocalizedText(
                    "Bellero.SystemArchitecture.Localization",
                    "DEVICES");
            }
        }

        public override bool CanCopy()
        {
            return false;
        }

        /// <summary>
        /// Runs confirm, recount, check, collect ids, then execute; the count must be fresh before
        /// CanDelete so that the rule against deleting the last or every item uses current data.
        /// </summary>
        public override async Task Delete(UndoableAction undoableAction,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // Show confirmation dialog for deleting
            if (undoableAction != UndoableAction.Cut)
            {
                if (MessageDialogHelper.ShowDeleteConfirmationDialog(
                        ApplicationService.MessageDialogService, "MSG_CONFIRMATION_LABEL", "MSG_DELETE_LABEL",
                        "Bellero.Main.Localization")?.CanExecute != true)
                {
                    return;
                }
            }

            await UpdateEquipmentCount().ConfigureAwait(true);

            // When deletion is refused, global commands are reevaluated so that toolbar and menu
            // states match the refreshed count.
            if (!CanDelete())
            {
                AppContextProvider.CurrentContext.ReevaluateGlobalCommands();
                return;
            }

            string nameOfOneItem = null;
            // Turns the grid's selected index ranges into equipment ids using the same page
            // request, so filtering and sorting match what the user sees.
            var ids = await _service
                .GetIdsByRangeAsync<Equipment>(PageSource.GetPageRequest(), ConvertToDomainObject(SelectedRanges), true,
                    cancellationToken)
                .ConfigureAwait(true);

            if (!ids.Any())
            {
                return;
            }

            // With exactly one id, the name is taken from the grid row at the start of the first
            // selected range and passed to the command; with more ids it stays null.
            if (ids.Count == 1)
            {
                var item = (EquipmentItem)BaseGrid.GetItemByIndex(SelectedRanges.First().StartIndex);
                nameOfOneItem = item.Name;
            }

            // The backup data holds the service and the deleted ids, and the command gets the
            // parent driver id, which gives it what it needs to undo the delete.
            await ExecuteUndoableCommand(new EquipmentDeleteCommand(_viewKey, _service, _selectedDriver.UniqueId,
                new DriverEquipmentBackupData(_service, ids, ObjectType.Equipment),
                nameOfOneItem)).ConfigureAwait(true);
            AppContextProvider.CurrentContext.ReevaluateGlobalCommands();
        }

        public override bool CanPaste(ClipboardInfo clipboardInfo)
        {
            // Only equipment on the clipboard counts as pasteable; an empty clipboard or other
            // object types return false.
            if (clipboardInfo?.ClipboardData == null)
            {
                return false;
            }

            return clipboardInfo.ClipboardData.ObjectType == ObjectType.Equipment;
        }

        public override async Task<BackupData> Copy(UndoableAction undoableAction,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // Unlike Delete, the flag passed here is false, and the ids are wrapped as backup data
            // for the clipboard.
            var backupIds = await _service
                .GetIdsByRangeAsync<Equipment>(PageSource.GetPageRequest(), ConvertToDomainObject(SelectedRanges),
                    false, cancellationToken).ConfigureAwait(true);
            return new DriverEquipmentBackupData(_service, backupIds, ObjectType.Equipment);
        }
        
        public override Task Paste(ClipboardInfo clipboardInfo,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            return Task.CompletedTask;
        }

        protected override Task<UndoCommand> CreatePatchCommandOverrideAsync(
            ApplyPatchParamsBase patchParams)
        {
            // Only ApplyPatchParams are handled; any other patch parameter type yields a null
            // command.
            if (patchParams is ApplyPatchParams m)
            {
                return CreatePatchCommandCoreAsync(m);
            }

            return Task.FromResult<UndoCommand>(null);
        }

        private async Task<UndoCommand> CreatePatchCommandCoreAsync(
            ApplyPatchParams setValueParams)
        {
            // Only the first object in the patch is used, and its value is looked up by that
            // object's id.
            var patchedObject = setValueParams.Objects[0];
            var fullName = setValueParams.PropertyFullName;
            var value = setValueParams.GetValue(patchedObject.UniqueId);

            if (!(patchedObject is Equipment model))
            {
                return null;
            }

            // Update Equipment properties using Patch
            var args = new PropertyValueChangedEventArgs(fullName, null, value);
            return await CreateEquipmentUpdateByPatchCommandAsync(model, args).ConfigureAwait(true);
        }

        protected override Task<IList<PropertyObject>> GetPropertyObjectsOverrideAsync(
            [NotNull] IList<ObjectInfo> objectInfo,
            CancellationToken cancellationToken)
        {
            if (objectInfo == null)
            {
                throw new ArgumentNullException(nameof(objectInfo));
            }

            return GetPropertyObjectsCoreAsync(objectInfo, cancellationToken);
        }

        /// <summary>
        /// Groups the requested objects by type and loads only the Equipment group by id; entries
        /// of any other type add nothing, so the result can be shorter than the input.
        /// </summary>
        private async Task<IList<PropertyObject>> GetPropertyObjectsCoreAsync(
            IList<ObjectInfo> objectInfo, CancellationToken cancellationToken)
        {
            // A service is resolved per call against StoreInfo instead of using the cached field.
            var service = _serviceClientFactory.GetInstance<IDriverService>(StoreInfo);
            var result = new List<PropertyObject>();

            var objectGroup = objectInfo.GroupBy(o => o.Type);

            foreach (var group in objectGroup)
            {
                var ids = group.Select(g => g.UniqueId).ToList();

                if (group.Key == ObjectType.Equipment)
                {
                    await result.AddRangeAsync(service.GetByIdsAsync<Equipment>(ids, null, cancellationToken))
                        .ConfigureAwait(true);
                }
            }

            return result;
        }

        /// <summary>
        /// Refuses when there is no current project, when the driver has only one equipment, or
        /// when the selection would remove every item; otherwise it needs a non-empty selection.
        /// Example: with 3 items, ranges totalling 3 rows give false and ranges totalling 2 give
        /// true. A null SelectedRanges makes the sum null, which never equals the count, and then
        /// Any yields null, so the result is false.
        /// </summary>
        public override bool CanDelete()
        {
            var projectId = _serviceClientFactory.GetInstance<IAppEnvService>()?.CurrentProjectId;

            if (projectId is null)
            {
                return false;
            }

            // Equipment is mandatory for function so we only have one
            if (_equipmentCount == 1)
            {
                return false;
            }

            if (SelectedRanges?.Sum(x => x.Count) == _equipmentCount)
            {
                return false;
            }

            return SelectedRanges?.Any() == true;
        }

        public override bool BeforePaste(ClipboardInfo clipboardInfo)
        {
            return true;
        }

        public override IPropertyEditorProvider GetPropertyEditorProvider()
        {
            return PropertyEditorProvider.Default<SystemArchitecturePropertyEditorProvider>();
        }

        protected override async Task<SelectedObjectArgs> PrepareSelectedObjectArgsAsync(
            IList<PropertyObject> selectedObjects)
        {
            // The base args are built first, then changed in place by the private overload below.
            var args = await base.PrepareSelectedObjectArgsAsync(selectedObjects).ConfigureAwait(true);
            await PrepareSelectedObjectArgsAsync(args, selectedObjects).ConfigureAwait(true);
            return args;
        }

        private async Task PrepareSelectedObjectArgsAsync(SelectedObjectArgs args,
            IList<PropertyObject> selectedObjects)
        {
            // Hides the description property and uses property-name texts from the parent driver's
            // folder; GetFilePath can throw when that driver cannot be loaded.
            args.PropertyDisplayOptions.ShowDescriptionProperty = false;
            string filePath = await GetFilePath(selectedObjects).ConfigureAwait(true);
            args.PropertyDisplayOptions.PropertyNameLocalizationTextProvider =
                new DriverCustomLocalizationTextProvider(filePath);
        }

        protected override void InitFilters()
        {
            base.InitFilters();

            // The ParentId filter is only added when a driver is known; before that the page
            // source keeps only the base filters.
            if (_selectedDriver is not null)
            {
                PageSource.AddAdditionalFilter(new PageFilterItem("ParentId",
                    new List<Guid> { _selectedDriver.UniqueId }));
            }
        }

        /// <summary>
        /// Starts from the application data path and, when the first selected object is equipment,
        /// extends it with IOManager, Drivers and the parent driver's ModuleName. Example: data
        /// path "Data" and module "Mod" give "Data/IOManager/Drivers/Mod" with the platform
        /// separator. With no equipment selected, the bare data path is returned, possibly null.
        /// </summary>
        private async Task<string> GetFilePath(IList<PropertyObject> selectedObjects)
        {
            var filePath = _serviceClientFactory.GetInstance<IAppEnvService>()?.BelleRoDataPath;
            var equipment = selectedObjects.FirstOrDefault();
            
            if (equipment != null && equipment.Type == ObjectType.Equipment)
            {
                var driverId = ((Equipment)equipment).ParentId;
                // A missing ParentId becomes Guid.Empty through GetValueOrDefault, and a driver
                // not found for that id makes this throw.
                var driver = await _service.GetByIdAsync<Driver>(driverId.GetValueOrDefault()).ConfigureAwait(true);
                if (driver == null)
                {
                    throw new InvalidOperationException("Unable to get Driver");
                }
                // A null data path becomes empty, so the result is then a relative path starting
                // at IOManager.
                filePath = Path.Combine(filePath ?? string.Empty, "IOManager", "Drivers", driver.ModuleName);
            }

            return filePath;
        }

        private Task<EquipmentUpdateByPatchCommand> CreateEquipmentUpdateByPatchCommandAsync(Equipment model,
            PropertyValueChangedEventArgs e)
        {
            // Builds one patch for the changed property and wraps it in a command carrying the
            // service and patch factory so it can be applied and undone.
            var patchInfo = CreatePatchInfo(model, e);
            return Task.FromResult(
                new EquipmentUpdateByPatchCommand(_viewKey, model, e.PropertyName, _service, GetPatchFactory(),
                    new[] { patchInfo })
            );
        }

        private static PatchInfo CreatePatchInfo(PropertyObject model, PropertyValueChangedEventArgs e)
        {
            // The frames property gets its patch from FramesUndoHelper; every other property uses
            // the plain property-name and value patch.
            if (e.PropertyName == "CommOpt.Frames")
            {
                return FramesUndoHelper.CreateFramesPatchInfo(model, e.NewValue);
            }

            return PatchInfo.Create(model, e.PropertyName, e.NewValue);
        }

        private async Task UpdateEquipmentCount()
        {
            // Counts in the store rather than in the loaded grid page, so the number covers the
            // driver's equipment across all pages; it needs _selectedDriver to be set.
            var res = await _service.GetCountAsync<Equipment>(x => x.ParentId.Equals(_selectedDriver.UniqueId))
                .ConfigureAwait(true);
            _equipmentCount = res;
        }

        /// <summary>
        /// Turns objects into new children of parentId: the id is reset to Guid.Empty, the parent
        /// is set, and IpAddress is refilled from DriverEquipmentHelper.
        /// </summary>
        private static void PrepareForAdd(ICollection<Equipment> equipments, Guid parentId)
        {
            foreach (var equipment in equipments)
            {
                equipment.UniqueId = Guid.Empty;
                equipment.ParentId = parentId;
                equipment.IpAddress = DriverEquipmentHelper.GetIpAddressString(equipment);
            }
        }

        private static GridViewItem CreateEquipmentItem(Equipment equipment)
        {
            return new EquipmentItem(equipment);
        }

        protected override async Task SelectObjectsOverrideAsync(
            IList<PropertyObject> selectedObjects)
        {
            // The base selection runs first, then the count is refreshed and Add is reevaluated,
            // so command states reflect the new selection.
            await base.SelectObjectsOverrideAsync(selectedObjects).ConfigureAwait(true);
            await UpdateEquipmentCount().ConfigureAwait(true);
            AddCommand.InvalidateCanExecute();
        }

        /// <summary>
        /// Every change notification counts as affecting this view.
        /// </summary>
        public override bool IsViewImpactedByChange(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            return true;
        }

        /// <summary>
        /// Returns null when no driver is selected, or when the driver has no equipment internal
        /// name and no device model can be found for its display and internal names.
        /// </summary>
        protected override Equipment CreateNewItemToAdd()
        {
            if (_selectedDriver is null)
            {
                return null;
            }

            var internalName = _selectedDriver.EquipmentInternalName;
            if (string.IsNullOrEmpty(internalName))
            {
                // Falls back to the device info service, which maps the driver's display and
                // internal names to a model whose internal name is used instead.
                var domainService = _serviceClientFactory.GetInstance<IDeviceInfo>(StoreInfo);
                var model =
                    domainService.GetDriverModelInfo(_selectedDriver.DisplayName, _selectedDriver.InternalName);

                if (model is null)
                {
                    return null;
                }

                internalName = model.ModelInternalName;
            }

            // The factory builds an Equipment of that internal name; PrepareForAdd then attaches
            // it to the selected driver as a new item.
            var newDriver =
                (Equipment)_propertyObjectFactory.CreatePropertyObject(ObjectType.Equipment, internalName);

            PrepareForAdd(new List<Equipment> { newDriver }, _selectedDriver.UniqueId);

            return newDriver;
        }

        private IPatchFactory GetPatchFactory()
        {
            return _serviceClientFactory.GetInstance<IPatchFactory>();
        }

        protected override IServiceBase GetService()
        {
            return _service;
        }

        /// <summary>
        /// async void because it overrides a command handler; ExecuteUndoableCommand catches
        /// exceptions, so errors from the add command become dialogs instead of escaping here.
        /// </summary>
        protected override async void OnAdd(object context)
        {
            await AddItem(CreateNewItemToAdd()).ConfigureAwait(true);
        }

        private async Task AddItem(Equipment model)
        {
            // The backup data starts with no ids.
            await ExecuteUndoableCommand(new AddEquipmentsWithBackupCommand(_viewKey, _service, 
                new List<Equipment> { model },
                new DriverEquipmentBackupData(_service, null, ObjectType.Equipment)
            )).ConfigureAwait(true);
        }

        /// <summary>
        /// Pushes the command onto the application's undo stack, which runs it, and maps known
        /// failures to their own dialogs with any other exception shown as a generic error. Nothing
        /// is rethrown, so callers such as Delete carry on after a failure.
        /// </summary>
        private async Task ExecuteUndoableCommand(UndoCommand command)
        {
            try
            {
                await AppContextProvider.CurrentContext.AddToUndoStack(command).ConfigureAwait(true);
            }
            catch (ApplicationLimitExceededException e)
            {
                ApplicationLimitMessageHelper.ShowApplicationLimitMessageDialog(ApplicationService.MessageDialogService,
                    e.Key, e.MaxCount, "Bellero.Project.Localization");
            }
            catch (DriverNotSupportedException e)
            {
                SystemArchitectureHelper.ShowDriverNotSupportedMessageDialog(
                    ApplicationService.MessageDialogService,
                    e.DriverInternalName);
            }
            catch (InvalidPortNotSupportedException e)
            {
                SystemArchitectureHelper.ShowAdditionalPortNotSupportedMessageDialog(
                    ApplicationService.MessageDialogService, e.Key, e.Title);
            }
            catch (Exception ex)
            {
                ApplicationService.MessageDialogService.ShowMessageDialog(new MessageDialogInfo()
                {
                    Message = ex.Message,
                    DialogButtons = MessageDialogButtonGroup.OK,
                    Image = MessageDialogImage.Error,
                    Title = "Unknown Error"
                });
            }
        }

        protected override bool CanAdd(object context)
        {
            return true;
        }

        public async Task InitializeViewAsync(ExplorerItemBase selectedExplorerItem, NavigateToViewEventArgs arg,
            bool selectionRequired)
        {
            // The previous driver id is kept so the selection is cleared only when the user moved
            // to a different driver.
            var previousSelectedDriver = _selectedDriver?.UniqueId;
            // Explorer items that do not implement ISystemArchitectureExplorerItem are ignored and
            // leave the view unchanged.
            if (selectedExplorerItem is ISystemArchitectureExplorerItem item)
            {
                if (item.ObjectType != ObjectType.Equipment)
                {
                    throw Exceptions.ArgumentInvalid(nameof(selectedExplorerItem),
                        "SelectedExplorerItem should be type of Equipment");
                }

                // The item's model is cast to Driver even though its ObjectType was checked to be
                // Equipment; a null model ends the call before any filter change.
                _selectedDriver = (Driver)item.ToModel();
                if (_selectedDriver is null)
                {
                    return;
                }

                if (previousSelectedDriver is null || previousSelectedDriver != _selectedDriver.UniqueId)
                {
                    ClearSelectedItems();
                }

                await UpdateEquipmentCount().ConfigureAwait(true);
                // Existing additional filters are cleared before the ParentId filter is added, so
                // rows from a previously shown driver are not kept.
                PageSource.ClearAdditionalFilters();
                PageSource.AddAdditionalFilter(new PageFilterItem("ParentId",
                    new List<Guid> { _selectedDriver.UniqueId }));
                AddCommand.InvalidateCanExecute();

                var equipmentIdentifier =
                    arg.ObjectsToNavigate.FirstOrDefault(x => x.ObjectType == ObjectType.Equipment);

                // The equipment to navigate to, if any, is stored as the pending selection before
                // the refresh starts.
                PendingSelectionId = equipmentIdentifier;

                // The callback runs after the refresh, so the target row is looked up in reloaded
                // data; when selection is not required it does nothing.
                PageSource.RequestRefresh(() =>
                {
                    if (!selectionRequired)
                    {
                        return;
                    }

                    if (equipmentIdentifier == null)
                    {
                        if (previousSelectedDriver != _selectedDriver?.UniqueId)
                        {
                            ClearSelectedItems();
                        }

                        return;
                    }

                    // The grid column for the target property is found so the row is selected with
                    // that cell focused.
                    var index = BaseGrid.GetColumnIndex(equipmentIdentifier.PropertyFullName);

                    SelectRowByUniqueId(equipmentIdentifier.UniqueId, index, false, equipmentIdentifier.PropertyFullName);
                });
            }
        }

        /// <summary>
        /// Refreshes the page only when another view made the change and it touched drivers or
        /// equipment; changes made while this view has focus do not trigger a refresh here.
        /// </summary>
        public Task OnObjectModifiedAsync(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            if (!IsFocusedView)
            {
                if (objectModifiedEventArgs.ObjectTypes.Any(x =>
                        x is ObjectType.Driver or ObjectType.Equipment))
                {
                    PageSource.RequestRefresh();
                }
            }

            return Task.CompletedTask;
        }

        protected override HashSet<string> GetModifiedPropertyNames(ChangeInfoCollection changes)
        {
            var changedPropertyNames = base.GetModifiedPropertyNames(changes);

            // A change to IPAddressString also reports IpAddress as modified, so both names
            // refresh together; a null set from the base is returned unchanged.
            if (changedPropertyNames is not null && changedPropertyNames.Contains("IPAddressString"))
            {
                changedPropertyNames.Add("IpAddress");
            }

            return changedPropertyNames;
        }
    }
}
