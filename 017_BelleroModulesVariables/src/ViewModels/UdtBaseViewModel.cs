/*
 * Backs a hierarchical data grid of VariableType rows for one UdtSubType, loading pages through a
 * HierarchicalItemsSourceProvider and an IVariableService resolved for StoreInfo. The list of
 * supported variable types follows VariableTypeProvider through its VariableTypesModified event,
 * which is subscribed in the constructor and removed in Dispose. Copy and paste are matched by
 * UdtSubType in the clipboard metadata. Pasted types are reset and added through an undoable
 * command. Property edits become patch commands that name the type as parent.child, and navigation
 * expands the parent and then selects the target row once a refresh finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core;
using Bellero.Core.Annotations;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.DataVirtualization;
using Bellero.Core.Events;
using Bellero.Core.ExplorerManagement;
using Bellero.Core.PropertyInspector;
using Bellero.Core.TabManagement;
using Bellero.Core.UndoRedo;
using Bellero.Modules.Variables.PropertyEditors;
using Bellero.Shared.Extensions;
using Bellero.UI.Shared.Common;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.Serialization;
using Domain.Core.VariableManagement;

namespace Bellero.Modules.Variables.ViewModels
{
    public abstract class UdtBaseViewModel : HierarchicalDataGridViewModelBase<VariableType, IVariableService>, IDocumentViewModel
    {
        private readonly VariableTypeProvider _variableTypeProvider;
        private readonly IPatchFactory _patchFactory;
        protected readonly IPropertyObjectFactory PropertyObjectFactory;

        private string _selectedVariableType;
        protected readonly IPropertyObjectSerializer PropertyObjectSerializer;

        private readonly IPropertyDefinitionStore _propertyDefinitionStore;
        private readonly IApplicationLimits _applicationLimits;

        /// <summary>
        /// Compared with the clipboard's "UdtSubTypes" metadata in CanPaste and stored in
        /// VariableTypeBackupData, so copy and paste only match between views with the same
        /// subtype.
        /// </summary>
        protected abstract string UdtSubType { get; }

        /// <summary>
        /// Passed to every VariableTypeUpdateByPatchCommand built for a property edit.
        /// </summary>
        protected abstract string ViewKey { get; }

        protected UdtBaseViewModel(IUIServiceProvider uiServiceProvider, IDomainServiceProvider domainServiceProvider, VariableTypeProvider variableTypeProvider)
          : base(uiServiceProvider)
        {
            _variableTypeProvider = variableTypeProvider;
            // The null-conditional calls leave these three fields null when no domain provider is
            // given; the services further down come from UiServiceProvider's own domain provider
            // instead.
            PropertyObjectFactory = domainServiceProvider?.GetService<IPropertyObjectFactory>();
            PropertyObjectSerializer = domainServiceProvider?.GetService<IPropertyObjectSerializer>();
            _patchFactory = domainServiceProvider?.GetService<IPatchFactory>();
            var serviceProviderFactory = UiServiceProvider.Resolve<IServiceClientFactory>();
            var appEnvService = UiServiceProvider.Resolve<IDomainServiceProvider>()
              .GetService<IAppEnvService>();
            _propertyDefinitionStore = UiServiceProvider.Resolve<IDomainServiceProvider>()
              .GetService<IPropertyDefinitionStore>();
            _applicationLimits = UiServiceProvider.Resolve<IDomainServiceProvider>()
            .GetService<IApplicationLimits>();
            // CreateItem is the factory that wraps each loaded VariableType in a VariableTypeItem.
            PageSource = new HierarchicalItemsSourceProvider<VariableType, IVariableService>(StoreInfo, serviceProviderFactory, appEnvService, CreateItem, true);
            // Called directly with null arguments, which the handler ignores, so the supported
            // list and default selection exist before any provider event fires.
            InitVariableTypes(null, null);

            // Removed again in Dispose; while subscribed, the provider holds a reference to this
            // view model.
            _variableTypeProvider.VariableTypesModified += InitVariableTypes;
            SupportMultiSelectUpdate = true;
        }

        protected override IServiceBase GetService()
        {
            // A new lookup through the factory on each call, always for the current StoreInfo;
            // several methods below call it more than once.
            return UiServiceProvider.Resolve<IServiceClientFactory>().GetInstance<IVariableService>(StoreInfo);
        }

        /// <summary>
        /// Gets list of supported variable types
        /// </summary>
        public IList<string> SupportedVariableTypes { get; private set; }

        /// <summary>
        /// Gets and sets the current variable type in the new variable gesture
        /// </summary>
        public string SelectedVariableType
        {
            get
            {
                return _selectedVariableType;
            }
            set
            {
                SetProperty(ref _selectedVariableType, value);
            }
        }

        private static VariableTypeItem CreateItem(VariableType model)
        {
            return new VariableTypeItem(model);
        }

        /// <summary>
        ///   Whether the ViewModel handles the PropertyObject type of the given instance.
        /// </summary>
        /// <param name="currentObject"> The PropertyObject to be processed. </param>
        /// <returns></returns>
        public override bool IsObjectHandled(PropertyObject currentObject)
        {
            // Any VariableType instance, including subclasses, counts as handled.
            return currentObject is VariableType;
        }

        protected override void OnProjectClosedOverride()
        {
            // Writes the field directly, so closing the project raises no change notification for
            // SelectedVariableType.
            _selectedVariableType = null;
        }

        protected override void Dispose(bool disposing)
        {
            _variableTypeProvider.VariableTypesModified -= InitVariableTypes;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Used to Copy Variables
        /// </summary>
        public override async Task<BackupData> Copy(UndoableAction undoableAction, CancellationToken cancellationToken = default)
        {
            // The selected grid ranges are turned into ids through the service, using the current
            // page request; those ids plus UdtSubType make up the backup data for the clipboard.
            IList<Guid> selectedVariableTypes = await GetService().GetIdsByRangeAsync<VariableType>(PageSource.GetPageRequest(), ConvertToDomainObject(SelectedRanges), true, cancellationToken).ConfigureAwait(true);
            return new VariableTypeBackupData(GetService() as IVariableService, selectedVariableTypes, UdtSubType);
        }

        public override bool CanPaste(ClipboardInfo clipboardInfo)
        {
            // Pasting needs VariableType data with a "UdtSubTypes" metadata entry equal to this
            // view's UdtSubType; a missing entry, null metadata or another subtype all give false.
            if (clipboardInfo?.ClipboardData?.ObjectType == ObjectType.VariableType
                && clipboardInfo.ClipboardData.Metadata != null
                && clipboardInfo.ClipboardData.Metadata.TryGetValue("UdtSubTypes", out var udtSubTypes))
            {
                return udtSubTypes == UdtSubType;
            }

            return false;
        }

        public override bool BeforePaste(ClipboardInfo clipboardInfo)
        {
            // No pre-paste check; every paste is allowed to proceed.
            return true;
        }

        public async override Task Paste(ClipboardInfo clipboardInfo, CancellationToken cancellationToken = default)
        {
            // Reads every type from the clipboard file into a list first; the cancellation token
            // only covers this read, not the command that follows.
            var variableTypesList = await PropertyObjectSerializer.DeserializeAllNonBlockingAsync<VariableType>(clipboardInfo?.ClipboardFilePath).ToListAsync(cancellationToken).ConfigureAwait(true);
            await PasteAsync(variableTypesList).ConfigureAwait(true);
        }

        private Task PasteAsync(IList<VariableType> variableTypes)
        {
            // Mutates the deserialized objects in place before they are handed to the command.
            PrepareForPaste(variableTypes);
            var command = new VariableTypePasteCommand(GetService(),
                                                       variableTypes,
                                                       new VariableTypeBackupData(GetService() as IVariableService, null, UdtSubType));

            return ExecuteUndoableCommand(command);
        }

        protected Task ExecuteUndoableCommand(UndoCommand command)
        {
            // The undo-stack add is wrapped in a local function and handed to
            // VariableUiHelper.HandleApplicationLimitAsync; its bool result comes from
            // AddToUndoStack on the current application context.
            async Task<bool> AddToUndoStackAndHandleApplicationLimitAsync()
            {
                return await AppContextProvider.CurrentContext.AddToUndoStack(command).ConfigureAwait(true);
            }

            return VariableUiHelper.HandleApplicationLimitAsync(AddToUndoStackAndHandleApplicationLimitAsync);
        }

        private static void PrepareForPaste(ICollection<VariableType> variableTypes)
        {
            foreach (VariableType variableType in variableTypes)
            {
                // Clearing the id, order, folder and parent fields detaches each pasted type from
                // where it was copied.
                variableType.UniqueId = Guid.Empty;
                variableType.Order = 0;
                variableType.FolderName = string.Empty;
                variableType.ParentName = string.Empty;
                variableType.FolderId = null;

                // Recursion resets nested children at any depth in the same way.
                if (variableType.Children.Count > 0)
                {
                    PrepareForPaste(variableType.Children);
                }
            }
        }

        private void InitVariableTypes(object sender, EventArgs args)
        {
            SupportedVariableTypes = _variableTypeProvider.SupportedVariableTypes;

            // && binds tighter than ||, so the selection is reset when it is null, or when a
            // non-null list no longer contains it. For example, if the list changes from {BOOL,
            // INT} to {INT}, a selected BOOL falls back to the BOOL lookup, which yields null. A
            // null list keeps a non-null selection.
            if (SelectedVariableType == null ||  SupportedVariableTypes != null && SupportedVariableTypes.All(v => v != SelectedVariableType))
            {
                SelectedVariableType = SupportedVariableTypes?.FirstOrDefault(v => v == VariableTypes.BOOL.ToString());
            }

            // Raised by hand because the auto-property setter sends no notification.
            OnPropertyChanged(nameof(SupportedVariableTypes));
        }

        #region PagedDataGridViewModelBase Members


        /// <summary>
        /// Edits to IsArray or Dimension make the base class refresh the grid.
        /// </summary>
        protected override string[] PropertyChangesRequireRefresh => new[] { nameof(VariableType.IsArray), nameof(VariableType.Dimension) };


        protected override Task<UndoCommand> CreatePatchCommandOverrideAsync(ApplyPatchParamsBase patchParams)
        {
            // Only ApplyPatchParams produce a command; any other parameter type yields null and no
            // edit.
            if (patchParams is ApplyPatchParams setValueParams)
            {
                return CreatePatchCommandCoreAsync(setValueParams);
            }
            return Task.FromResult((UndoCommand)null);
        }

        private async Task<UndoCommand> CreatePatchCommandCoreAsync(ApplyPatchParams setValueParams)
        {
            // The first selected object alone drives the type check, the validation and the full
            // type name, while CreatePatchInfoList still patches every selected object.
            var propertyObject = setValueParams.Objects[0];
            var propertyFullName = setValueParams.PropertyFullName;
            var value = setValueParams.GetValue(propertyObject.UniqueId);
            if (!(propertyObject is VariableType variableType))
            {
                return null;
            }
            // A null result aborts the edit when the value is rejected.
            if (ValidateSetValueAsync(propertyFullName, value) == false)
            {
                return null;
            }
            var typeFullName = variableType.Name;
            if (variableType.ParentId.HasValue)
            {
                // For a nested type, the parent's name is fetched by ParentId; a missing or empty
                // name aborts. For example, element Speed under parent Motor gives "Motor.Speed".
                var parentTypeName = await GetService().GetByFilterAsync<VariableType, string>(x => x.UniqueId == variableType.ParentId.Value, x => x.Name).FirstOrDefaultAsync().ConfigureAwait(true);
                if (string.IsNullOrEmpty(parentTypeName))
                {
                    return null;
                }
                typeFullName = parentTypeName + "." + typeFullName;
            }

            return new VariableTypeUpdateByPatchCommand(ViewKey, typeFullName, propertyFullName, GetService(), _patchFactory, CreatePatchInfoList(setValueParams), _propertyDefinitionStore);
        }

        private bool ValidateSetValueAsync(string propertyFullName, object value)
        {
            // Only Dimension is checked, by passing the value's text and MaxArrayElements to
            // ValidateDimension; every other property passes.
            return propertyFullName != nameof(VariableType.Dimension)
                   || VariableHelper.ValidateDimension(value.ToString(), _applicationLimits.MaxArrayElements);
        }
        public IList<PatchInfo> CreatePatchInfoList(ApplyPatchParams setValueParams)
        {
            // Builds one PatchInfo per selected object, each with a single PatchPropertyInfo for
            // the edited property and that object's own value looked up by UniqueId.
            return setValueParams.Objects.Select(model => new { model, patchProps = new List<PatchPropertyInfo> { PatchPropertyInfo.Create(model, setValueParams.PropertyFullName, setValueParams.GetValue(model.UniqueId)) } }).Select(e => PatchInfo.Create(e.model, e.patchProps)).ToList();
        }


        #region Editor

        /// <summary>
        ///     Return property editor provider responsible for getting the editor info for a particular property.
        /// </summary>
        /// <returns> The implementation of the <see cref="IPropertyEditorProvider" /> interface. </returns>
        public override IPropertyEditorProvider GetPropertyEditorProvider()
        {
            return PropertyEditorProvider.Default<VariablePropertyEditorInfoProvider>();
        }


        #endregion

        protected override async Task<SelectedObjectArgs> PrepareSelectedObjectArgsAsync(IList<PropertyObject> selectedObjects)
        {
            // The base arguments are built first, then adjusted for variable types.
            SelectedObjectArgs arg = await base.PrepareSelectedObjectArgsAsync(selectedObjects).ConfigureAwait(true);

            var selectedType = selectedObjects?.FirstOrDefault() as VariableType;
            arg.PropertyDisplayOptions.ShowDescriptionProperty = false;
            // Uses the first selected object only; a null selection gives a null type name.
            arg.PropertyDisplayOptions.TypeNameToDisplay = GetTypeName(selectedType);

            // Structures hide both the properties section and the toolbar.
            if (selectedType is not null && selectedType.IsUdtStructure)
            {
                arg.PropertyDisplayOptions.ShowPropertiesSection = false;
                arg.PropertyDisplayOptions.ShowToolbar = false;
            }

            return arg;
        }

        private static string GetTypeName(VariableType type)
        {
            if (type is null)
            {
                return null;
            }
            // Array is checked first, so a type flagged as both array and structure is labelled
            // "Array"; a type that is neither becomes "StructureElement".
            if (type.IsUdtArray)
            {
                return "Array";
            }

            if (type.IsUdtStructure)
            {
                return "Structure";
            }

            return "StructureElement";
        }


        #endregion

        protected override Task<IList<PropertyObject>> GetPropertyObjectsOverrideAsync([NotNull] IList<ObjectInfo> objectInfo, CancellationToken cancellationToken = default)
        {
            // Checked before the async core runs, so the exception is thrown to the caller
            // directly and not stored in the returned task.
            if (objectInfo is null)
            {
                throw new ArgumentNullException(nameof(objectInfo));
            }
            return GetPropertyObjectsCoreAsync(objectInfo, cancellationToken);
        }

        private async Task<IList<PropertyObject>> GetPropertyObjectsCoreAsync([NotNull] IList<ObjectInfo> objectInfo, CancellationToken cancellationToken = default)
        {
            var objectList = new List<PropertyObject>();
            // Requests are grouped by type, with one batch fetch per group. Only VariableType
            // groups are loaded, so other types are dropped and the result can be shorter than the
            // input.
            foreach (var items in objectInfo.GroupBy(o => o.Type).ToList())
            {
                var ids = items.Select(g => g.UniqueId).ToList();
                if (items.Key == ObjectType.VariableType)
                {
                    await objectList.AddRangeAsync(GetService().GetByIdsAsync<VariableType>(ids, cancellationToken: cancellationToken)).ConfigureAwait(true);
                }
            }

            return objectList;
        }


        #region INavigate Members

        /// <summary>
        /// Initializes the view by setting next selected item, expanding the parent and selecting the pending item (if any)
        /// </summary>
        /// <param name="selectedExplorerItem"></param>
        public Task InitializeViewAsync(ExplorerItemBase selectedExplorerItem, [NotNull]NavigateToViewEventArgs arg, bool selectionRequired)
        {
            if (arg is null)
            {
                throw new ArgumentNullException(nameof(arg));
            }
            // Starts as the first navigation target and is replaced by the last one when that
            // target has a non-empty id.
            PendingSelectionId = arg.ObjectsToNavigate?.FirstOrDefault();
            NavigationObjectIdentifier itemToSelect = arg.ObjectsToNavigate?.LastOrDefault();
            if (itemToSelect is not null && itemToSelect.UniqueId != Guid.Empty)
            {
                // Only the first parent id is expanded, so the row is visible once the refresh
                // runs.
                Guid parent = itemToSelect.ParentIds.FirstOrDefault();
                if (parent != Guid.Empty)
                {
                    PageSource.AddItemToExpand(parent);
                }
                PendingSelectionId = itemToSelect;
                // Selection waits until the refresh completes; the column index comes from the
                // target's property name.
                PageSource.RequestRefresh(async () =>
                  {
                      var columnIndex = BaseGrid.GetColumnIndex(itemToSelect.PropertyFullName);
                      await SelectRowByUniqueId(itemToSelect.UniqueId, columnIndex, false, itemToSelect.PropertyFullName).ConfigureAwait(true);
                  });
            }
            else
            {
                // With no usable target, the grid is only refreshed.
                PageSource.RequestRefresh();
            }
            // The add command's enabled state is re-evaluated after navigation.
            AddCommand.InvalidateCanExecute();
            // The refresh is only requested; the method returns before it runs.
            return Task.CompletedTask;
        }

        #endregion
    }
}
