/*
 * Drives a paged grid of accessories. Rows are fetched through an items-source provider that wraps
 * each Accessory in an AccessoryItem. Adding and deleting build undo commands and send them to
 * ExecuteUndoableCommand, which pushes them onto the undo stack inside a limit handler chosen by
 * the selected accessory type. Property edits from the inspector become single-property patch
 * commands that are returned to the base class. Copy and paste are switched off, and the grid
 * refreshes when navigated to or when accessories change while this view is not focused.
 */
namespace Bellero.Modules.SystemArchitecture.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Core.Annotations;
    using Bellero.Core.CutCopyPaste;
    using Bellero.Core.ExplorerManagement;
    using Bellero.Core.Events;
    using Bellero.Core.PropertyInspector;
    using Bellero.Core.TabManagement;
    using Bellero.Core.UndoRedo;
    using Bellero.Modules.SystemArchitecture.Interfaces;
    using Bellero.Modules.SystemArchitecture.Undo;
    using Bellero.Shared.Extensions;
    using Domain.Core.AccessoryManagement;
    using Domain.Core.Common;
    using Domain.Core.PropertySystem;
    using Bellero.UI.Shared.Common;

    public class AccessoryEditorViewModel
        : DataGridViewModelBaseWithStateSave<Accessory, IAccessoryService>, IEditorContext
    {
        #region Constants and Fields

        /// <summary>
        /// Every accessory created by CreateNewItemToAdd gets this same name, whatever type is
        /// selected.
        /// </summary>
        private const string UsbBarcodeReader = "USBBarcodeReader";

        /// <summary>
        /// Resolved once for the current StoreInfo; GetService and OnAdd ask the factory for fresh
        /// instances instead.
        /// </summary>
        private readonly IAccessoryService _accessoryService;
        private readonly IServiceClientFactory _serviceClientFactory;
        private readonly IDomainServiceProvider _domainServiceProvider;
        private readonly IPatchFactory _patchFactory;
        private readonly IPropertyObjectFactory _propertyObjectFactory;
        private readonly IUIServiceProvider _uiServiceProvider;
        private IEnumerable<EnumValueDefinition> _accessoryTypeCollection;
        /// <summary>
        /// Drives both the subtype passed to the object factory and the limit handler used when
        /// commands are pushed.
        /// </summary>
        private EnumValueDefinition _selectedAccessoryType;

        #endregion

        #region Constructors

        public AccessoryEditorViewModel(IUIServiceProvider uiServiceProvider, IDomainServiceProvider domainServiceProvider, IServiceClientFactory serviceClientFactory)
            : base(uiServiceProvider)
        {
            _uiServiceProvider = uiServiceProvider;
            _serviceClientFactory = serviceClientFactory ?? throw Shared.Exceptions.ArgumentNull(nameof(serviceClientFactory));
            _domainServiceProvider = domainServiceProvider ?? throw Shared.Exceptions.ArgumentNull(nameof(domainServiceProvider));
            _propertyObjectFactory = _serviceClientFactory.GetInstance<IPropertyObjectFactory>();
            _patchFactory = _serviceClientFactory.GetInstance<IPatchFactory>();
            // StoreInfo comes from the base class, so the service is bound to the same store as
            // the page source below.
            _accessoryService = _serviceClientFactory.GetInstance<IAccessoryService>(StoreInfo);
            AccessoryTypeCollection = GetAccessoryTypes();
            // Defaults to the first type so that Add without a type argument still has a subtype;
            // stays null when the definition has no values.
            SelectedAccessoryType = _accessoryTypeCollection.FirstOrDefault();
            // CreateItem is the row factory, so every fetched Accessory appears in the grid as an
            // AccessoryItem.
            PageSource = new Bellero.Core.DataVirtualization.ItemsSourceProvider<Accessory, IAccessoryService>
                (StoreInfo, serviceClientFactory, domainServiceProvider.GetService<IAppEnvService>(), CreateItem);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Accessory Type
        /// </summary>
        public EnumValueDefinition SelectedAccessoryType
        {
            get { return _selectedAccessoryType; }
            set
            {
                // Raises the notification on every assignment, including when the same value is
                // set again.
                _selectedAccessoryType = value;
                OnPropertyChanged(nameof(SelectedAccessoryType));
            }
        }

        public IEnumerable<EnumValueDefinition> AccessoryTypeCollection
        {
            get { return _accessoryTypeCollection; }
            set { SetProperty(ref _accessoryTypeCollection, value); }
        }

        public override string DisplayName => Core.Localization.LocalizationTextProvider.Default.GetLocalizedText("Bellero.SystemArchitecture.Localization", "DEVICES");

        #endregion

        public override bool IsObjectHandled(PropertyObject currentObject)
        {
            return currentObject is Accessory;
        }

        public override bool CanDelete()
        {
            // With SelectedRanges null the comparison is null > 0, which is false, so nothing is
            // deletable.
            return SelectedRanges?.Count > 0;
        }

        public override async Task Delete(UndoableAction undoableAction, CancellationToken cancellationToken = default)
        {
            // Selected index ranges are turned into ids by the service using the current page
            // request, so the server-side ordering decides which accessories the rows stand for.
            var accessoryList = await _accessoryService.GetIdsByRangeAsync<Accessory>(PageSource.GetPageRequest(), 
                ConvertToDomainObject(SelectedRanges), true, cancellationToken).ConfigureAwait(true);
            string propertyName = null;
            // A name is only looked up when exactly one accessory is deleted; for example,
            // selecting rows 3 to 3 gives one id and the name of grid item 3, while rows 3 to 5
            // give three ids and a null name.
            if (accessoryList.Any() && accessoryList.Count == 1)
            {
                propertyName = (BaseGrid.GetItemByIndex(SelectedRanges.First().StartIndex) as AccessoryItem)?.PropertyObject.Name;
            }

            // An empty result pushes no command; the backup data gets the ids being deleted.
            if (accessoryList.Any())
            {
                await ExecuteUndoableCommand(new AccessoryDeleteCommand(_accessoryService, propertyName,
                        new AccessoryBackupData(_accessoryService, accessoryList), undoableAction)).ConfigureAwait(true);
            }
        }

        public override bool CanCopy()
        {
            // Copy and paste are disabled; Copy returns a null backup.
            return false;
        }

        public override Task<BackupData> Copy(UndoableAction undoableAction, CancellationToken cancellationToken = default)
        {
            return Task.FromResult((BackupData)null); 
        }

        public override bool CanPaste(ClipboardInfo clipboardInfo)
        {
            return false;
        }

        public override bool BeforePaste(ClipboardInfo clipboardInfo)
        {
            return false;
        }

        public override Task Paste(ClipboardInfo clipboardInfo, CancellationToken cancellationToken = default)
        {
            return Task.CompletedTask;
        }

        protected override Task<UndoCommand> CreatePatchCommandOverrideAsync(ApplyPatchParamsBase patchParams)
        {
            // Only ApplyPatchParams are handled; any other kind of patch parameters yields a null
            // command.
            if (patchParams is ApplyPatchParams setValueParams)
            {
                return CreatePatchCommandCoreAsync(setValueParams);
            }

            return Task.FromResult((UndoCommand)null);
        }

        private Task<UndoCommand> CreatePatchCommandCoreAsync(ApplyPatchParams setValueParams)
        {
            // Only Objects[0] is patched; if it is not an Accessory no command is produced.
            if (!(setValueParams.Objects[0] is Accessory accessory))
            {
                return Task.FromResult((UndoCommand)null);
            }
            var propertyFullName = setValueParams.PropertyFullName;
            
            // The new value is looked up by the accessory's UniqueId.
            var value = setValueParams.GetValue(accessory.UniqueId);
            
            // Properties that are not single-valued are rejected with NotSupportedException.
            if (!(accessory.GetProperty(propertyFullName) is ISingleValueProperty property))
            {
                throw new NotSupportedException("Invalid property propertyFullName");
            }

            var old = property.GetValue();
            // For the AccessoryType property the old value in the patch is read from the
            // AccessoryType member rather than from the generic property value.
            if (property.Name.Equals("AccessoryType", StringComparison.Ordinal))
            {
                old = accessory.AccessoryType;
            }

            return Task.FromResult(GetAccessoryPatchCommand(accessory, new PropertyValueChangedEventArgs(setValueParams.PropertyFullName, old, value)));
        }

        protected override Task<IList<PropertyObject>> GetPropertyObjectsOverrideAsync([NotNull] IList<ObjectInfo> objectInfo, CancellationToken cancellationToken)
        {
            // Checked outside the async method, so a null argument throws at the call rather than
            // inside the returned task.
            if (objectInfo == null)
            {
                throw new ArgumentNullException(nameof(objectInfo));
            }

            return GetPropertyObjectsCoreAsync(objectInfo, cancellationToken);
        }

        private async Task<IList<PropertyObject>> GetPropertyObjectsCoreAsync(IList<ObjectInfo> objectInfo, CancellationToken cancellationToken)
        {
            List<PropertyObject> returnValue = new List<PropertyObject>();

            // Ids are fetched per object type, and only the Accessory group is loaded; for
            // example, two accessories plus one object of another type return two property
            // objects.
            foreach (var grouping in objectInfo.GroupBy(o => o.Type))
            {
                var uniqueIds = grouping.Select(g => g.UniqueId).ToList();

                switch (grouping.Key)
                {
                    case ObjectType.Accessory:
                        // AddRangeAsync awaits the batch fetch and appends its results to the
                        // list.
                        await returnValue.AddRangeAsync(_accessoryService.GetByIdsAsync<Accessory>(uniqueIds, cancellationToken: cancellationToken)).ConfigureAwait(true);
                        break;
                }
            }

            return returnValue;
        }

        public override IPropertyEditorProvider GetPropertyEditorProvider()
        {
            return PropertyEditorProvider.Default<SystemArchitecturePropertyEditorProvider>();
        }

        private IEnumerable<EnumValueDefinition> GetAccessoryTypes()
        {
            return _domainServiceProvider.GetService<IEnumDefinitionStore>()
                .GetEnumDefinition("AccessoryType").ValueDefinitions;
        }

        public override bool IsViewImpactedByChange(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            // A null argument counts as no impact here, whereas OnObjectModifiedAsync throws on
            // null.
            if (objectModifiedEventArgs == null)
            {
                return false;
            }

            return objectModifiedEventArgs.ObjectTypes.Any(x => x == ObjectType.Accessory);
        }

        /// <summary>
        /// Builds a patch holding one property change from old to new, addressed by type, subtype
        /// and UniqueId, and wraps it in an update command together with the property and accessory
        /// names.
        /// </summary>
        private UndoCommand GetAccessoryPatchCommand(Accessory accessory, PropertyValueChangedEventArgs args)
        {
            var property = accessory.GetProperty(args.PropertyName);
            var propertyInfo = new PatchPropertyInfo(new PatchedProperty(args.PropertyName),
                args.OldValue, args.NewValue);

            var patchInfo = new PatchInfo(new ObjectInfo(ObjectType.Accessory, accessory.SubType, accessory.UniqueId),
                new List<PatchPropertyInfo> { propertyInfo });

            return new AccessoryUpdateCommand(property.Name, property.FullName, accessory.Name,
                _accessoryService, new List<PatchInfo> { patchInfo },
                _patchFactory);
        }

        protected sealed override IServiceBase GetService()
        {
            // Returns a new service instance from the factory on every call.
            return _serviceClientFactory.GetInstance<IAccessoryService>(StoreInfo);
        }

        protected override Accessory CreateNewItemToAdd()
        {
            // The subtype comes from SelectedAccessoryType.Name; if the factory's object is not an
            // Accessory, ArgumentException is thrown.
            var accessory = _propertyObjectFactory.CreatePropertyObject(ObjectType.Accessory, SelectedAccessoryType.Name) as Accessory;

            if (accessory == null)
            {
                throw new ArgumentException("accessory");
            }

            accessory.Name = UsbBarcodeReader;

            return accessory;
        }

        protected override bool CanAdd(object context)
        {
            return true;
        }

        protected override async void OnAdd(object context)
        {
            // A type passed as context replaces the selection first, so both the created subtype
            // and the limit handler use it.
            if (context is EnumValueDefinition accessoryType)
            {
                SelectedAccessoryType = accessoryType;
            }
            var accessoryService = _serviceClientFactory.GetInstance<IAccessoryService>(StoreInfo);
            // The backup starts with an empty id list because the accessory does not exist yet.
            await ExecuteUndoableCommand(new AccessoryAddCommand(accessoryService, new List<Accessory>
                    { CreateNewItemToAdd() }, new AccessoryBackupData(accessoryService, new List<Guid>()))).ConfigureAwait(true);
        }

        private async Task ExecuteUndoableCommand(UndoCommand command)
        {
            // The selected type's name must parse, case-sensitively, into AccessoryType; otherwise
            // ArgumentException is thrown and the command is not pushed.
            if (Enum.TryParse<AccessoryType>(SelectedAccessoryType.Name, out var accessoryType))
            {
                // The push onto the current context's undo stack runs inside the handler created
                // for this accessory type.
                await AccessoryLimitExceptionFactory.CreateApplicationExceptionHandler(_uiServiceProvider, accessoryType)
                    .HandleApplicationLimitAsync(async () => await AppContextProvider.CurrentContext.
                        AddToUndoStack(command).ConfigureAwait(true)).ConfigureAwait(true);
            }
            else
            {
                throw new ArgumentException("accessoryType");
            }
        }
        
        private static AccessoryItem CreateItem(Accessory model)
        {
            return new AccessoryItem(model);
        }
        
        protected override async Task<SelectedObjectArgs> PrepareSelectedObjectArgsAsync(IList<PropertyObject> selectedObjects)
        {
            var specificArgs = await base.PrepareSelectedObjectArgsAsync(selectedObjects).ConfigureAwait(true);
            // The inspector shows the name as read-only and hides the description property.
            specificArgs.PropertyDisplayOptions.IsNamePropertyEditable = false;
            specificArgs.PropertyDisplayOptions.ShowDescriptionProperty = false;
            return specificArgs;
        }

        public Task InitializeViewAsync(ExplorerItemBase selectedExplorerItem, [NotNull] NavigateToViewEventArgs arg, bool selectionRequired)
        {
            if (arg == null)
            {
                throw new ArgumentNullException(nameof(arg));
            }
            
            // Only the first Accessory target is used; after the refresh its row is selected, and
            // no selection happens when it has no PropertyFullName.
            var objectInfoToNavigate = arg.ObjectsToNavigate.FirstOrDefault(x => x.ObjectType == ObjectType.Accessory);
            PageSource.RequestRefresh(() =>
                {
                    if (objectInfoToNavigate?.PropertyFullName == null)
                    {
                        return;
                    }

                    // The property name picks the grid column, so the selection lands on the
                    // edited cell rather than only the row.
                    var columnIndex = BaseGrid.GetColumnIndex(objectInfoToNavigate.PropertyFullName);
                    SelectRowByUniqueId(objectInfoToNavigate.UniqueId, columnIndex, false, objectInfoToNavigate.PropertyFullName);
                }, true);

            return Task.CompletedTask;
        }

        public Task OnObjectModifiedAsync([NotNull] ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            if (objectModifiedEventArgs == null)
            {
                throw new ArgumentNullException(nameof(objectModifiedEventArgs));
            }

            // A focused view skips this refresh; other views reload only when the change includes
            // accessories.
            if (!IsFocusedView)
            {
                if (objectModifiedEventArgs.ObjectTypes.Any(x => x == ObjectType.Accessory))
                {
                    PageSource.RequestRefresh(null, true);
                }
            }

            return Task.CompletedTask;
        }
    }
}
