/*
 * Presents drivers and their equipment in a hierarchical grid and turns property edits made there
 * into undoable patch commands. The constructor builds a HierarchicalItemsSourceProvider that
 * loads rows through the driver service and wraps each entity with CreateDriverItem. For drivers,
 * CreateDriverItem starts a lookup of supported port types that is not awaited. Edits arrive as
 * patch parameters and become a DriverUpdateByPatchCommand or an EquipmentUpdateByPatchCommand.
 * The property inspector gets objects fetched by id, along with a name-localization provider
 * rooted at the owning driver's module folder. Copy, paste and delete are refused or do nothing,
 * and navigation or outside modifications re-populate the grid through PageSource.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core;
using Bellero.Core.Annotations;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.DataVirtualization;
using Bellero.Core.Events;
using Bellero.Core.ExplorerManagement;
using Bellero.Core.Localization;
using Bellero.Core.PropertyInspector;
using Bellero.Core.TabManagement;
using Bellero.Core.UndoRedo;
using Bellero.Modules.SystemArchitecture.Common;
using Bellero.Modules.SystemArchitecture.Helpers;
using Bellero.Modules.SystemArchitecture.Interfaces;
using Bellero.Modules.SystemArchitecture.Undo;
using Bellero.Shared.Extensions;
using Bellero.UI.Shared.Common;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.SystemArchitecture;
using Domain.Core.TargetManagement;

namespace Bellero.Modules.SystemArchitecture.ViewModels
{
    internal sealed class DriverEditorViewModel : HierarchicalDataGridViewModelBase<DriverEquipmentBase, IDriverService>, IEditorContext
    {
        private readonly IDeviceInfo _deviceInfo;
        private readonly IServiceClientFactory _serviceClientFactory;
        /// <summary>
        /// Fixed key passed as the first argument to every update command this view creates.
        /// </summary>
        private readonly string _viewKey;
        public DriverEditorViewModel(IUIServiceProvider uiServiceProvider) :
            base(uiServiceProvider)
        {
            _viewKey = "AllDriverEditor";
            _serviceClientFactory = uiServiceProvider.Resolve<IServiceClientFactory>();
            _deviceInfo = uiServiceProvider.Resolve<IDeviceInfo>();
            ExpandAllCommand = new DelegateCommand(ExecuteExpandAll);
            CollapseAllCommand = new DelegateCommand(ExecuteCollapseAll);
            var service = uiServiceProvider.Resolve<IDomainServiceProvider>().GetService<IAppEnvService>();
            // CreateDriverItem is the factory the provider calls for each loaded entity, so every
            // grid row is a DriverItem.
            PageSource = new HierarchicalItemsSourceProvider<DriverEquipmentBase, IDriverService>(StoreInfo, _serviceClientFactory, service, CreateDriverItem, true);
        }
        /// <summary>
        /// An edit to PortName is listed as one that needs the grid re-populated.
        /// </summary>
        protected override string[] PropertyChangesRequireRefresh => new[] { "PortName", "PortName" };

        public DelegateCommand ExpandAllCommand { get; }
        public DelegateCommand CollapseAllCommand { get; }
        public override string DisplayName =>
            LocalizationTextProvider.Default.GetLocalizedText("Bellero.SystemArchitecture.Localization", "DEVICES");

        /// <summary>
        /// Only Driver instances count as handled here; Equipment objects fall outside this check
        /// even though the grid edits them.
        /// </summary>
        public override bool IsObjectHandled(PropertyObject currentObject) => currentObject is Driver;
        public override bool CanCopy() => false;
        public override Task Delete(UndoableAction undoableAction, CancellationToken cancellationToken = default) => Task.CompletedTask;
        public override bool CanPaste(ClipboardInfo clipboardInfo) => false;

        public override Task<BackupData> Copy(UndoableAction undoableAction, CancellationToken cancellationToken = default) => Task.FromResult<BackupData>(default);

        public override Task Paste(ClipboardInfo clipboardInfo, CancellationToken cancellationToken = default) => Task.CompletedTask;

        /// <summary>
        /// Only ApplyPatchParams yields a command; any other parameter type produces a null
        /// command, so no undo step is recorded for it.
        /// </summary>
        protected override Task<UndoCommand> CreatePatchCommandOverrideAsync(ApplyPatchParamsBase patchParams)
        {
            if (patchParams is ApplyPatchParams setValueParams)
            {
                return CreatePatchCommandCoreAsync(setValueParams);
            }
            return Task.FromResult<UndoCommand>(null);
        }

        private async Task<UndoCommand> CreatePatchCommandCoreAsync(ApplyPatchParams setValueParams)
        {
            // Only the first object in the patch is used, and its new value is looked up by that
            // object's UniqueId. The old value is passed as default. A model that is neither
            // Driver nor Equipment yields a null command.
            var model = setValueParams.Objects[0];
            var propertyName = setValueParams.PropertyFullName;
            var newValue = setValueParams.GetValue(model.UniqueId);
            return model switch
            {
                Driver driver => await CreateDriverUpdateByPatchCommandAsync(driver, new PropertyValueChangedEventArgs(propertyName, default, newValue))
                .ConfigureAwait(true),

                Equipment equipment => await CreateEquipmentUpdateByPatchCommandAsync(equipment, new PropertyValueChangedEventArgs(propertyName, default, newValue))
                .ConfigureAwait(true),

                _ => default
            };
        }

        /// <summary>
        /// The null check sits outside the async method so the exception is thrown at call time;
        /// inside an async method it would be captured in the returned task.
        /// </summary>
        protected override Task<IList<PropertyObject>> GetPropertyObjectsOverrideAsync([NotNull] IList<ObjectInfo> objectInfo, CancellationToken cancellationToken)
        {
            if (objectInfo is null)
            {
                throw new ArgumentNullException(nameof(objectInfo));
            }
            return GetPropertyObjectsCoreAsync(objectInfo, cancellationToken);
        }

        private async Task<IList<PropertyObject>> GetPropertyObjectsCoreAsync(IList<ObjectInfo> objectInfo, CancellationToken cancellationToken)
        {
            var service = _serviceClientFactory.GetInstance<IDriverService>(StoreInfo);
            var propertyObjects = new List<PropertyObject>();
            // Ids are grouped by type so each type is fetched in a single service call. Types
            // other than Driver and Equipment are skipped, so the result can hold fewer objects
            // than the input, and it is ordered by group rather than by input order.
            foreach (var objectInfoGrouping in objectInfo.GroupBy(o => o.Type))
            {
                var ids = objectInfoGrouping.Select(g => g.UniqueId).ToList();
                switch (objectInfoGrouping.Key)
                {
                    case ObjectType.Driver:
                        await propertyObjects.AddRangeAsync(service.GetByIdsAsync<Driver>(ids, cancellationToken: cancellationToken)).ConfigureAwait(true);
                        break;
                    case ObjectType.Equipment:
                        await propertyObjects.AddRangeAsync(service.GetByIdsAsync<Equipment>(ids, cancellationToken: cancellationToken)).ConfigureAwait(true);
                        break;
                }
            }
            return propertyObjects;
        }

        /// <summary>
        /// For Driver and Equipment, an empty id list gives false. Otherwise the matching records
        /// are counted and the count is compared with the list length. For example, three ids of
        /// which one is missing give a count of 2 against 3, so the result is false. Any other
        /// object type is reported as existing.
        /// </summary>
        protected override async Task<bool> DoesObjectsExistOverrideAsync(ObjectType objectType, IList<Guid> ids)
        {
            if (objectType is ObjectType.Driver or ObjectType.Equipment)
            {
                if (!ids.Any())
                {
                    return false;
                }
                var driverService = _serviceClientFactory.GetInstance<IDriverService>(StoreInfo);
                var count = objectType == ObjectType.Driver
                    ? await driverService.GetCountAsync<Driver>(x => ids.Contains(x.UniqueId))
                        .ConfigureAwait(true)
                    : await driverService.GetCountAsync<Equipment>(x => ids.Contains(x.UniqueId))
                        .ConfigureAwait(true);

                return count == ids.Count;
            }

            return true;
        }

        public override IPropertyEditorProvider GetPropertyEditorProvider() => PropertyEditorProvider.Default<SystemArchitecturePropertyEditorProvider>();

        public override bool CanDelete() => false;
        public override bool BeforePaste(ClipboardInfo clipboardInfo) => false;

        protected override async Task<SelectedObjectArgs> PrepareSelectedObjectArgsAsync(IList<PropertyObject> selectedObjects)
        {
            // The base arguments are built first and then adjusted for drivers.
            var args = await base.PrepareSelectedObjectArgsAsync(selectedObjects)
                .ConfigureAwait(true);
            await PrepareSelectedObjectArgsAsync(args, selectedObjects)
                .ConfigureAwait(true);
            return args;
        }

        private async Task PrepareSelectedObjectArgsAsync(SelectedObjectArgs args, IList<PropertyObject> selectedObjects)
        {
            // The description property is hidden, and property names are localized from files
            // under the driver's module folder.
            args.PropertyDisplayOptions.ShowDescriptionProperty = false;
            var filePath = await GetFilePath(selectedObjects)
                .ConfigureAwait(true);
            args.PropertyDisplayOptions.PropertyNameLocalizationTextProvider = new DriverCustomLocalizationTextProvider(filePath);
        }

        /// <summary>
        /// Builds the folder from BelleRoDataPath. With a data path of D:\Data and a driver module
        /// of ModA, a driver selection gives D:\Data\IOManager\Drivers\ModA. An equipment selection
        /// gives the same kind of path from its parent driver's module. The application environment
        /// service is resolved here without StoreInfo, unlike the driver service.
        /// </summary>
        private async Task<string> GetFilePath(IList<PropertyObject> selectedObjects)
        {
            var appEnv = _serviceClientFactory.GetInstance<IAppEnvService>();
            var selection = appEnv?.BelleRoDataPath;
            var firstObject = selectedObjects.FirstOrDefault();

            if (firstObject is not null && firstObject.Type == ObjectType.Driver)
            {
                selection = Path.Combine(selection ?? string.Empty, "IOManager", "Drivers", (firstObject as Driver)?.ModuleName ?? string.Empty);
            }

            // Drivers and an empty selection return the path already built; a selection of neither
            // type returns the bare BelleRoDataPath, which may be null.
            if (firstObject is null or { Type: not ObjectType.Equipment })
            {
                return selection;
            }
            //because parent equipment will not be populated for the equipment object, querying the parent driver
            var parentId = ((Equipment) firstObject).ParentId;
            var driverService = _serviceClientFactory.GetInstance<IDriverService>(StoreInfo);
            // The parent is fetched without cancellation. If it cannot be found, the method throws
            // instead of returning a partial path.
            var parentDriver = await driverService.GetByIdAsync<Driver>(parentId.Value, cancellationToken: CancellationToken.None)
                .ConfigureAwait(true);

            return parentDriver is not null
                ? Path.Combine(selection ?? string.Empty, "IOManager", "Drivers", parentDriver.ModuleName)
                : throw new InvalidOperationException("Unable to find the Parent driver from equipment");
        }

        private IPatchFactory GetPatchFactory()
        {
            return _serviceClientFactory.GetInstance<IPatchFactory>();
        }

        /// <summary>
        /// The driver command receives the name and id rather than the model, and always takes a
        /// plain PatchInfo; the Frames special case applies only to equipment.
        /// </summary>
        private Task<DriverUpdateByPatchCommand> CreateDriverUpdateByPatchCommandAsync(PropertyObject model, PropertyValueChangedEventArgs e)
        {
            var service = _serviceClientFactory.GetInstance<IDriverService>(StoreInfo);
            return Task.FromResult(new DriverUpdateByPatchCommand(_viewKey, model.Name, model.UniqueId, e.PropertyName, service, GetPatchFactory(), new List<PatchInfo> { PatchInfo.Create(model, e.PropertyName, e.NewValue) }));
        }

        private Task<EquipmentUpdateByPatchCommand> CreateEquipmentUpdateByPatchCommandAsync(Equipment model, PropertyValueChangedEventArgs e)
        {
            var service = _serviceClientFactory.GetInstance<IDriverService>(StoreInfo);
            var patch = CreatePatchInfo(model, e);
            return Task.FromResult(new EquipmentUpdateByPatchCommand(_viewKey, model, e.PropertyName, service, GetPatchFactory(), new[] { patch }));
        }

        private static PatchInfo CreatePatchInfo(PropertyObject model, PropertyValueChangedEventArgs e)
        {
            // "CommOpt.Frames" is routed to FramesUndoHelper; every other property becomes a plain
            // PatchInfo.
            return e.PropertyName != "CommOpt.Frames"
                ? PatchInfo.Create(model, e.PropertyName, e.NewValue)
                : FramesUndoHelper.CreateFramesPatchInfo(model, e.NewValue);
        }

        /// <summary>
        /// Equipment rows are returned as they are. For driver rows the port lookup is started but
        /// not awaited, so the item is returned at once and its PortTypeCollection fills in once
        /// the lookup completes.
        /// </summary>
        private DriverItem CreateDriverItem(DriverEquipmentBase driver)
        {
            var driverItem = new DriverItem(driver);
            if (driver is not Driver)
            {
                return driverItem;
            }
            SetSupportedPorts(driverItem, driver);
            return driverItem;
        }

        private async Task SetSupportedPorts(DriverItem driverItem, PropertyObject driver)
        {
            var targetService = _serviceClientFactory.GetInstance<ITargetService>(StoreInfo);
            var supportedPorts = await DriverHelper.GetSupportedPorts(driver, targetService, _deviceInfo)
                .ConfigureAwait(true);

            // The collection is cleared before the add, so it holds only the latest lookup result.
            driverItem.PortTypeCollection.Clear();
            driverItem.PortTypeCollection.AddRange(supportedPorts);
        }

        /// <summary>
        /// Every modification is treated as affecting this view.
        /// </summary>
        public override bool IsViewImpactedByChange(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            return true;
        }

        protected override IServiceBase GetService()
        {
            return _serviceClientFactory.GetInstance<IDriverService>(StoreInfo);
        }

        /// <summary>
        /// Adding never creates an item: this throws, and OnAdd below does nothing even though
        /// CanAdd returns true.
        /// </summary>
        protected override DriverEquipmentBase CreateNewItemToAdd()
        {
            throw new NotSupportedException();
        }

        protected override bool CanAdd(object context)
        {
            return true;
        }

        protected override void OnAdd(object context)
        {
        }

        /// <summary>
        /// async void because it runs as a command handler. The selected id is captured before the
        /// await so the same row can be reselected after the rows expand.
        /// </summary>
        private async void ExecuteExpandAll(object arg)
        {
            var selectedId = SelectedObjectId;
            try
            {
                // The filter matches every driver and projects only the ids. Only driver ids are
                // collected, since drivers are the rows that hold children.
                var ids = await _serviceClientFactory.GetInstance<IDriverService>(StoreInfo).GetByFilterAsync<Driver, Guid>(v => v.UniqueId != null, v => v.UniqueId)
                    .ToListAsync()
                    .ConfigureAwait(true);

                // The callback runs after the expansion, so the reselection applies to the
                // expanded layout.
                PageSource.MarkItemsExpanded(ids, () =>
                {
                    if (selectedId.HasValue)
                    {
                        SelectRowByUniqueId(selectedId.Value);
                    }
                });
            }
            catch (Exception)
            {
                // The rows stay as they are when the drivers cannot be loaded.
            }
        }

        /// <summary>
        /// If the selected row has a ParentId, the parent's id is kept so the selection lands on a
        /// row that stays visible after collapsing. Otherwise the row's own id is kept. With no
        /// DriverItem selected, null is passed.
        /// </summary>
        private void ExecuteCollapseAll(object arg)
        {
            Guid? selectedId = null;
            if (GetSelectedGridViewItem() is DriverItem driver)
            {
                selectedId = driver.ParentId ?? driver.UniqueId;
            }
            MarkAllItemsCollapsed(selectedId);
        }

        public Task InitializeViewAsync(ExplorerItemBase selectedExplorerItem, NavigateToViewEventArgs arg, bool selectionRequired)
        {
            // Only the first Driver or Equipment target is used. It is stored as the pending
            // selection before the refresh starts.
            var objectInfoToNavigate = arg.ObjectsToNavigate.FirstOrDefault(x => x.ObjectType is ObjectType.Driver or ObjectType.Equipment);

            PendingSelectionId = objectInfoToNavigate;
            PageSource.RequestRefresh(() =>
            {
                // Selection is skipped when it is not required, when there is no target, or when
                // the target id is Guid.Empty. Otherwise the row is selected and the cell of the
                // target's property is focused.
                if (!selectionRequired || objectInfoToNavigate is null || objectInfoToNavigate.UniqueId == Guid.Empty)
                {
                    return;
                }
                var propertyName = objectInfoToNavigate.PropertyFullName;
                var colIndex = BaseGrid.GetColumnIndex(propertyName);
                SelectRowByUniqueId(objectInfoToNavigate.UniqueId, colIndex, propertyFullName: propertyName);
            });
            return Task.CompletedTask;
        }

        public Task OnObjectModifiedAsync(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            // Refreshes only when this view is not focused and a Driver or Equipment object
            // changed.
            if (!IsFocusedView && objectModifiedEventArgs.ObjectTypes.Any(x => x is ObjectType.Driver or ObjectType.Equipment))
            {
                PageSource.RequestRefresh();
            }
            return Task.CompletedTask;
        }
    }
}
