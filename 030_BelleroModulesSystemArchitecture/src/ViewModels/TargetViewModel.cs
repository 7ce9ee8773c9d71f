namespace Bellero.Modules.SystemArchitecture.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using Bellero.Core;
    using Bellero.Core.Annotations;
    using Bellero.Core.CutCopyPaste;
    using Bellero.Core.Events;
    using Bellero.Core.ExplorerManagement;
    using Bellero.Core.Localization;
    using Bellero.Core.PropertyInspector;
    using Bellero.Core.TabManagement;
    using Bellero.Core.UndoRedo;
    using Bellero.Modules.SystemArchitecture.Helpers;
    using Bellero.Modules.SystemArchitecture.Interfaces;
    using Bellero.ThemesShared.Controls;
    using Bellero.UI.Shared.Common;
    using Domain.Core.Common;
    using Domain.Core.PropertySystem;
    using Domain.Core.SystemArchitecture;
    using Domain.Core.TargetManagement;
    using Domain.Core.ValidationSystem;
    using RangeCollection = Bellero.ThemesShared.Controls.RangeCollection;

    /// <summary>
    /// View model representing a SystemArchitecture object
    /// </summary>
    public class TargetViewModel : EditableDocumentViewModelBase, IEditorContext, IScrollReset, IRequiresObjectModifiedNotification
    {
        #region Constants

        private const string TransferType = "Transfer.Type";

        /// <summary>
        /// The OPC property name fq
        /// </summary>
        internal const string OpcPropertyName = "OPCSettings.EnableOPCSetting";

        /// <summary>
        /// The property names for the web server and web viewer checkbox properties.
        /// </summary>
        private const string WebServerPropertyFullName = "WebFunction.WebServerEnable";

        private const string WebViewerPropertyFullName = "WebFunction.WebViewerEnable";

        private const string EnableHardwareConfiguration = "Preferences.EnableHardwareConfiguration";

        private const string ConfirmationDialog = "Preferences.KeepRuntimeData.ConfirmationDialog";

        private const string EnableEthernetDownload = "Preferences.EnableEthernetDownload";

        #endregion

        #region Fields

        /// <summary>
        /// The service client factory.
        /// </summary>
        private readonly IServiceClientFactory _serviceClientFactory;

        /// <summary>
        /// The target service.
        /// </summary>
        private readonly ITargetService _targetService;

        /// <summary>
        /// The store.
        /// </summary>
        private ObservableCollection<StorageSize> _storeCollection;
        
        private readonly IValidationDataProviderService _validationDataProviderService;

        private RangeCollection _selectedStorageRange;
        #endregion

        #region Constructors and Destructor
        /// <summary>
        /// Initializes a new instance of the <see cref="TargetViewModel"/> class.
        /// </summary>
        /// <param name="serviceClientFactory">
        /// The service client factory.
        /// </param>
        /// <param name="uiServiceProvider">
        /// The UI Service Provider.
        /// </param>
        /// <param name="domainServiceProvider">
        /// The domain service provider.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// Thrown if the domain service provider is null.
        /// </exception>
        public TargetViewModel(
            IServiceClientFactory serviceClientFactory,
            IUIServiceProvider uiServiceProvider,
            [NotNull] IDomainServiceProvider domainServiceProvider)
            : base(uiServiceProvider)
        {
            if (domainServiceProvider == null)
            {
                throw new ArgumentNullException(nameof(domainServiceProvider));
            }

            _serviceClientFactory = serviceClientFactory;
            _targetService = _serviceClientFactory.GetInstance<ITargetService>();
            TopologyViewModel = new TopologyViewModel(serviceClientFactory, uiServiceProvider, domainServiceProvider);
            _validationDataProviderService = uiServiceProvider.Resolve<IDomainServiceProvider>().GetService<IValidationDataProviderService>();

            var eventManager = domainServiceProvider.GetService<IEventManager>()
                               ?? throw new InvalidOperationException("EventManager is not initialized.");
            eventManager.Subscribe<ValidationDataChangeEventArgs>(OnValidationDataChanged);
        }


        private void OnValidationDataChanged(ValidationDataChangeEventArgs obj)
        {
            if (IsActive)
            {
                // Validation events can arrive off the UI thread, so the storage refresh is queued
                // on the dispatcher. The returned task is not awaited here, so the handler returns
                // before the refresh runs. Only an active view refreshes; an inactive one picks up
                // the current data through OnActive when it is shown again.
                Application.Current.Dispatcher.InvokeAsync(() =>  RefreshStorageAsync());
            }
        }

        #endregion

        #region Properties

        public TopologyViewModel TopologyViewModel { get; set; }

        /// <summary>
        /// Gets the display name.
        /// </summary>
        public override string DisplayName => LocalizationTextProvider.Default.GetLocalizedText("Bellero.SystemArchitecture.Localization", "DEVICES");

        /// <summary>
        /// Gets or sets the store.
        /// </summary>
        public ObservableCollection<StorageSize> StoreCollection
        {
            get => _storeCollection;

            set => SetProperty(ref _storeCollection, value);
        }

        internal RangeCollection SelectedStorageRange
        {
            get
            {
                return _selectedStorageRange;
            } 
            set 
            { 
                SetProperty(ref _selectedStorageRange, value);
            }
        }
        #endregion


        /// <summary>
        /// Handles the MDF check for the passed object
        /// </summary>
        /// <param name="currentObject">
        /// The current Object.
        /// </param>
        /// <returns>
        /// True if the object is to be handled
        /// </returns>
        public override bool IsObjectHandled(PropertyObject currentObject)
        {
            if (currentObject == null)
            {
                return false;
            }

            return currentObject.Type == ObjectType.Target;
        }

        /// <summary>
        /// Checks whether deletion is possible.
        /// Currently Targets do not support deletion.
        /// </summary>
        /// <returns>False always.</returns>
        public override bool CanDelete()
        {
            return false;
        }

        /// <summary>
        /// Targets do not support deletion.
        /// </summary>
        /// <param name="undoableAction">
        /// The undoable action.
        /// </param>
        /// <param name="cancellationToken">
        /// The cancellation Token.
        /// </param>
        /// <returns>
        /// A completed task.
        /// </returns>
        public override Task Delete(UndoableAction undoableAction, CancellationToken cancellationToken = default)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// No support for copy.
        /// </summary>
        /// <returns>
        /// False, always.
        /// </returns>
        public override bool CanCopy()
        {
            return false;
        }

        /// <summary>
        /// No Support for copy.
        /// </summary>
        /// <param name="undoableAction">
        /// The undoable Action.
        /// </param>
        /// <param name="cancellationToken">
        /// The cancellation token.
        /// </param>
        /// <returns>
        /// The task.
        /// </returns>
        public override Task<BackupData> Copy(UndoableAction undoableAction, CancellationToken cancellationToken = default)
        {
            return Task.FromResult<BackupData>(null);
        }

        /// <summary>
        /// No Support for Paste.
        /// </summary>
        /// <param name="clipboardInfo">
        /// The clipboard info.
        /// </param>
        /// <returns>
        /// The result. always false;
        /// </returns>
        public override bool CanPaste(ClipboardInfo clipboardInfo)
        {
            return false;
        }

        /// <summary>
        /// Executes before the paste operation.
        /// </summary>
        /// <param name="clipboardInfo">
        /// The clipboard info.
        /// </param>
        /// <returns>
        /// Always false.
        /// </returns>
        public override bool BeforePaste(ClipboardInfo clipboardInfo)
        {
            return false;
        }

        /// <summary>
        /// Not Supported.
        /// </summary>
        /// <param name="clipboardInfo">
        /// The clipboard info.
        /// </param>
        /// <param name="cancellationToken">
        /// The cancellation token.
        /// </param>
        /// <returns>
        /// A completed task.
        /// </returns>
        public override Task Paste(ClipboardInfo clipboardInfo, CancellationToken cancellationToken = default)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Create patch command
        /// </summary>
        /// <param name="patchParams">The patch parameters.</param>
        protected override Task<UndoCommand> CreatePatchCommandOverrideAsync([NotNull] ApplyPatchParamsBase patchParams)
        {
            if (patchParams == null)
            {
                throw new ArgumentNullException(nameof(patchParams));
            }

            // Only the first object in the patch is used. Targets are handled as a single current
            // object, so any other objects are ignored.
            var target = patchParams.Objects[0];
            var propertyFullName = patchParams.PropertyFullName;
            if (patchParams is ApplyPatchParams singleValuePatchParams)
            {
                return SetValueAsync(target, propertyFullName, singleValuePatchParams.GetValue(target.UniqueId));
            }

            UndoCommand undoCommand = null;

            if (patchParams is ApplyListCountPatchParams listCountPatchParams)
            {
                // When the count grows, items are added. When it shrinks or stays the same,
                // removal runs with the given counts.
                undoCommand = listCountPatchParams.NewCount > listCountPatchParams.OldCount ?
                    AddListPropertyItem(
                        target,
                        propertyFullName,
                        listCountPatchParams.OldCount,
                        listCountPatchParams.NewCount) :
                    RemoveListPropertyItem(
                        target,
                        propertyFullName,
                        listCountPatchParams.OldCount,
                        listCountPatchParams.NewCount);
            }
            else if (patchParams is RemoveListItemPatchParams listItemPatchParams)
            {
                undoCommand = RemoveListPropertyItemAt(
                    target,
                    propertyFullName,
                    listItemPatchParams.Index);
            }

            // Any other kind of patch produces a null command.
            return Task.FromResult(undoCommand);
        }

        /// <summary>
        /// Set value of property.
        /// </summary>
        /// <param name="propertyObject">
        /// The PropertyObject.
        /// </param>
        /// <param name="propertyFullName">
        /// The PropertyFullName.
        /// </param>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <returns>
        /// The UndoCommand for the action.
        /// </returns>
        private Task<UndoCommand> SetValueAsync(PropertyObject propertyObject, string propertyFullName, object value)
        {
            // Patches are applied only to objects of type Target. Any other object, or a null one,
            // gives a null command.
            var undoCommand = propertyObject?.Type == ObjectType.Target ?
            TargetViewModelHelper.CreateTargetUpdateByPatchCommandAsync(
                    propertyObject,
                    propertyFullName,
                    value,
                    _targetService,
                    GetResourceProviderService(),
                    GetPatchFactory(), _serviceClientFactory) : null;

            return Task.FromResult(undoCommand);
        }

        /// <summary>
        /// Adds Item to a PropertyObject List.
        /// </summary>
        /// <param name="propertyObject">
        /// The property object.
        /// </param>
        /// <param name="listPropertyFullName">
        /// The list Property Full Name.
        /// </param>
        /// <param name="oldCount">
        /// The old Count.
        /// </param>
        /// <param name="newCount">
        /// The new Count.
        /// </param>
        /// <returns>
        /// An Undo Command to handle the change.
        /// </returns>
        private UndoCommand AddListPropertyItem(PropertyObject propertyObject, string listPropertyFullName, int oldCount, int newCount)
        {
            return TargetViewModelHelper.AddItem(propertyObject, listPropertyFullName, oldCount, newCount, _targetService, GetPatchFactory(), GetResourceProviderService());
        }

        /// <summary>
        /// Removes Item from a PropertyObject List.
        /// </summary>
        /// <param name="propertyObject">
        /// The property object.
        /// </param>
        /// <param name="listPropertyFullName">
        /// The list Property Full Name.
        /// </param>
        /// <param name="oldCount">
        /// The old Count.
        /// </param>
        /// <param name="newCount">
        /// The new Count.
        /// </param>
        /// <returns>
        /// The <see cref="UndoCommand"/>.
        /// </returns>
        private UndoCommand RemoveListPropertyItem(PropertyObject propertyObject, string listPropertyFullName, int oldCount, int newCount)
        {
            return TargetViewModelHelper.RemoveItem(propertyObject, listPropertyFullName, oldCount, newCount, _targetService, GetPatchFactory(), GetResourceProviderService());
        }

        /// <summary>
        /// Removes Item from a provided Index.
        /// </summary>
        /// <param name="propertyObject">
        /// The property object.
        /// </param>
        /// <param name="listPropertyFullName">
        /// The list Property Full Name.
        /// </param>
        /// <param name="index">
        /// The index.
        /// </param>
        /// <returns>
        /// The <see cref="UndoCommand"/>.
        /// </returns>
        private UndoCommand RemoveListPropertyItemAt(PropertyObject propertyObject, string listPropertyFullName, int index)
        {
            return TargetViewModelHelper.RemoveAt(propertyObject, listPropertyFullName, index, _targetService, GetPatchFactory(), GetResourceProviderService());
        }

        /// <summary>
        /// Gets the property objects
        /// </summary>
        /// <param name="objectInfo">
        /// The object Info.
        /// </param>
        /// <param name="cancellationToken">
        /// The cancellation Token.
        /// </param>
        /// <returns>
        /// The list of property object.
        /// </returns>
        protected override Task<IList<PropertyObject>> GetPropertyObjectsOverrideAsync([NotNull] IList<ObjectInfo> objectInfo, CancellationToken cancellationToken)
        {
            if (objectInfo == null)
            {
                throw new ArgumentNullException(nameof(objectInfo));
            }

            return GetPropertyObjectsCoreAsync(objectInfo);
        }

        private async Task<IList<PropertyObject>> GetPropertyObjectsCoreAsync(IList<ObjectInfo> objectInfo)
        {
            var objectIds = new List<PropertyObject>();
            // At most one object is returned: the current target, whatever Target ids were asked
            // for. If no Target is requested, the list is empty.
            if (objectInfo.Any(o => o.Type == ObjectType.Target))
            {
                objectIds.Add(await _targetService.GetCurrentTargetAsync().ConfigureAwait(true));
            }

            return objectIds;
        }

        /// <summary>
        /// Checks if Objects exist in the model.
        /// </summary>
        /// <param name="objectType">
        /// The object Type.
        /// </param>
        /// <param name="ids">
        /// The identifiers.
        /// </param>
        /// <returns>
        /// True if exists, otherwise false;
        /// </returns>
        protected override Task<bool> DoesObjectsExistOverrideAsync(ObjectType objectType, IList<Guid> ids)
        {
            // This will always be true, as the idea to remove the item from explorer works only when
            // it is not available in Project model after querying through the service.
            // In this particular case there is only one item and we can't delete the current Target or
            // there might be a project Target assigned in the project.
            // So there is no need to query for it to remove the item from explorer.
            return Task.FromResult(true);
        }

        public override void OnApplicationLanguageChanged()
        {
            if (TopologyViewModel == null)
            {
                return;
            }

            // Only the TargetSavItem drawings have text that depends on the language, so only they
            // are refreshed before the base handler runs.
            foreach (var drawObject in TopologyViewModel.DrawObjectsList.OfType<TargetSavItem>())
            {
                drawObject.OnApplicationLanguageChange();
            }

            base.OnApplicationLanguageChanged();
        }
        #region IEditable Members

        /// <inheritdoc />
        public override IPropertyEditorProvider GetPropertyEditorProvider()
        {
            return PropertyEditorProvider.Default<SystemArchitecturePropertyEditorProvider>();
        }

        #endregion

        private async Task InitializeAsync(NavigationObjectIdentifier objectToSelect)
        {
            // The storage and topology refreshes are started together and awaited as a pair. A
            // failure in either one surfaces from WhenAll.
            var storageRefresh = RefreshStorageAsync(objectToSelect);
            var topologyRefresh = TopologyViewModel.RefreshViewAsync(StoreInfo);

            await Task.WhenAll(storageRefresh, topologyRefresh).ConfigureAwait(true);
        }

        /// <summary>
        /// This is async void, so an exception thrown by OnActive is not returned to the caller.
        /// </summary>
        public override async void OnUserActivatedNotification()
        {
            await OnActive(null).ConfigureAwait(true);
        }

        private async Task OnActive(IList<NavigationObjectIdentifier> itemsToSelect)
        {

            // Only the first navigation entry for a Target is used, and it may be null. A null
            // entry means a plain refresh with no property navigation or storage selection.
            var objectInfoToNavigate = itemsToSelect?.FirstOrDefault(x => x.ObjectType == ObjectType.Target);

            // The property inspector is updated first, so the requested property can be navigated
            // to before the storage and topology views load.
            await UpdateTargetPi(objectInfoToNavigate?.PropertyFullName).ConfigureAwait(true);

            await InitializeAsync(objectInfoToNavigate).ConfigureAwait(true);
        }

        public void SetBehavior(ScrollRestBehavior scrollRestBehavior)
        {
            TopologyViewModel?.SetBehavior(scrollRestBehavior);
        }
        private async Task RefreshStorageAsync(NavigationObjectIdentifier objectToSelect = null)
        {
            var storageSizes = await _targetService.GetTargetStorageInfoAsync().ConfigureAwait(true);

            var target = await _targetService.GetCurrentTargetAsync().ConfigureAwait(true);
            // Only the "SRAMSize" validation entry is used. If there are several, the first one
            // wins, and when there is none the SRAM row is shown with no error.
            var vm = (await _validationDataProviderService.GetValidationDataByObjectIdAsync(target.UniqueId, StoreInfo).ConfigureAwait(true)).SelectMany(x => x.Value).FirstOrDefault(x => x.PropertyFullName == "SRAMSize");

            // Of all the storage rows, only the one keyed "DATABASE_STORAGE_SRAM" carries
            // validation state. If the service returns no such row, the error step is skipped and
            // every row shows as it was returned.
            var sram = storageSizes.FirstOrDefault(x => x.StorageKey == "DATABASE_STORAGE_SRAM");

            if (sram != null) {
                // Only ErrorLevel.Error highlights the row; warnings or lower levels leave
                // HasError false. The message key is still copied from whatever entry was found,
                // so it can be set while HasError is false.
                sram.HasError = vm != null && vm.ErrorLevel == ErrorLevel.Error;
                sram.ErrorMessageKey = vm?.Message;
            }
            // A new collection is assigned rather than the old one edited in place. This makes
            // SetProperty raise a change notification, so the view rebinds to the updated error
            // flags.
            StoreCollection = new ObservableCollection<StorageSize>(storageSizes);
            // The SRAM row is selected only when navigation targets "SRAMSize" and the view has
            // already supplied a range collection. The selection uses the row's index in the new
            // collection, so it has to run after StoreCollection is replaced.
            if (objectToSelect != null && objectToSelect.PropertyFullName == "SRAMSize" && sram != null && SelectedStorageRange != null)
            {
                SelectedStorageRange.Clear();
                SelectedStorageRange.Add(StoreCollection.IndexOf(sram));
            }
        }

        public async Task OnObjectModifiedAsync(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            if (objectModifiedEventArgs == null)
            {
                return;
            }

            // Refresh topology for any TARGET modifications
            var updated = objectModifiedEventArgs.ChangeInfo.GetChanges(ChangeType.Modified);
            // Any modified Target triggers a topology refresh, whatever property changed. The same
            // refresh can run again below when the added changes also match.
            if (updated?.Any(x => x.ObjectType == ObjectType.Target) == true)
            {
                await TopologyViewModel.RefreshViewAsync(StoreInfo).ConfigureAwait(true);
            }

            var added = objectModifiedEventArgs.ChangeInfo.GetChanges(ChangeType.Added);
            if (added == null)
            {
                return; 
            }

            // The dialog checks below read the current target, so they are skipped unless at least
            // one added change concerns a Target.
            if (added.All(x => x.ObjectType != ObjectType.Target))
            {
                return;
            }


            // Changes to OPC, the web server, the web viewer, or any property whose name contains
            // "TargetInfo" affect both the topology and the storage use. The topology is refreshed
            // before storage, one after the other.
            if (added.Any(x => x.PropertyFullNames.Contains(OpcPropertyName) || 
                               x.PropertyFullNames.Contains(WebServerPropertyFullName) ||
                               x.PropertyFullNames.Contains(WebViewerPropertyFullName) ||
                               x.PropertyFullNames.Any(y => y.Contains("TargetInfo"))))
            {
                await TopologyViewModel.RefreshViewAsync(StoreInfo).ConfigureAwait(true);
                await RefreshStorageAsync().ConfigureAwait(true);
            }

            // The target is read again after the change, so each dialog condition below tests the
            // value that is now stored, not the value in the event.
            var target = await _targetService.GetCurrentTargetAsync().ConfigureAwait(true);
            // The transfer-type message is shown only when the stored type is 0. A missing value
            // falls back to -1, so it never triggers the message.
            if (added.Any(x => x.PropertyFullNames.Contains(TransferType)) &&
                target.GetValueOrDefault(TransferType, -1) == 0)
            {
                // The message dialogs need the UI thread. Invoke blocks until the user closes each
                // dialog, so two or more dialogs appear one after another.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    SystemArchitectureHelper.ShowTransferTypeMessage(ApplicationService.MessageDialogService);
                });
            }

            // This shows only when hardware configuration is turned off. A missing value counts as
            // enabled, so it shows nothing.
            if (added.Any(x => x.PropertyFullNames.Contains(EnableHardwareConfiguration)) &&
                !target.GetValueOrDefault(EnableHardwareConfiguration, true))
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    SystemArchitectureHelper.ShowHardwareConfigMessage(ApplicationService.MessageDialogService);
                });
            }

            // This shows only when the keep-runtime-data confirmation is turned off. A missing
            // value counts as on, so it shows nothing.
            if (added.Any(x => x.PropertyFullNames.Contains(ConfirmationDialog)) &&
                !target.GetValueOrDefault(ConfirmationDialog, true))
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    SystemArchitectureHelper.ShowKeepRuntimeDataConfirmationDialog(ApplicationService.MessageDialogService);
                });
            }

            // This shows only when Ethernet download is turned on. A missing value counts as off.
            if (added.Any(x => x.PropertyFullNames.Contains(EnableEthernetDownload)) &&
                target.GetValueOrDefault(EnableEthernetDownload, false))
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    SystemArchitectureHelper.ShowEthernetMessage(ApplicationService.MessageDialogService);
                });
            }

        }

        public override bool IsViewImpactedByChange(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            // This is the only thing that should be possible to edit in the project tree, 
            // so there is no possibility of being irrelevant
            return true;
        }

        /// <summary>
        /// Creates a resource provider for this store.
        /// </summary>
        /// <returns>An instance of <see cref="IResourceProviderService"/>.</returns>
        private IResourceProviderService GetResourceProviderService()
        {
            // A new provider is resolved for the current StoreInfo on every call, so a change of
            // store is picked up.
            return _serviceClientFactory.GetInstance<IResourceProviderFactory>().GetProvider(StoreInfo);
        }

        /// <summary>
        /// Gets the patch factory.
        /// </summary>
        /// <returns>Instance of <see cref="IPatchFactory"/>.</returns>
        private IPatchFactory GetPatchFactory()
        {
            return _serviceClientFactory.GetInstance<IPatchFactory>();
        }

        public async Task UpdateTargetPi(string propertyName)
        {
            var target = await _targetService.GetCurrentTargetAsync().ConfigureAwait(true);
            var selectedObjectArgs = new SelectedObjectArgs
            {
                SelectedObjects = new List<PropertyObject> { target },
                PropertyDisplayOptions = new PropertyDisplayOptions { ShowDescriptionProperty = false },
                PropertyFullNameToNavigate = propertyName
            };
            AppContextProvider.SelectionContext.Select(selectedObjectArgs);
        }

        public Task InitializeViewAsync(ExplorerItemBase selectedExplorerItem, [NotNull] NavigateToViewEventArgs arg, bool selectionRequired)
        {
            if (arg == null)
            {
                throw new ArgumentNullException(nameof(arg));
            }

            return OnActive(arg.ObjectsToNavigate);
        }

        protected override void OnDeactivated(bool close)
        {
            // The topology is cleared only when the view closes. Simply deactivating keeps it so
            // it does not have to be redrawn.
            if (close)
            {
                TopologyViewModel.Clear();
            }

            base.OnDeactivated(close);
        }       
    }
}
