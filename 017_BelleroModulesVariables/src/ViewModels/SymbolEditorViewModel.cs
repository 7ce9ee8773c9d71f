/*
 * Shows symbol links as a read-only hierarchical grid backed by the variable service. Rows are
 * loaded by grouping the requested object infos by type and fetching only the SymbolLink ids. Each
 * loaded object is then wrapped as a SymbolItem by the page source. Copy, paste, delete and folder
 * creation are all disabled. Expand-all asks the service for the symbol root folders, and
 * collapse-all moves the selection up to a parent row. Creating or deleting a variable folder
 * triggers a full page refresh. Initialization refreshes the page and then selects the last
 * navigation target.
 */
namespace Bellero.Modules.Variables.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    using Domain.Core.Common;
    using Domain.Core.PropertySystem;
    using Domain.Core.VariableManagement;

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
    using Bellero.Modules.Variables.PropertyEditors;
    using Bellero.Shared;
    using Bellero.Shared.Extensions;
    using Bellero.UI.Shared.Common;

    /// <summary>
    /// ViewModel for displaying variables in the symbol editor.
    /// </summary>
    internal sealed class SymbolEditorViewModel : HierarchicalDataGridViewModelBase<PropertyObject, IVariableService>, IVariableComponent, IRequiresObjectModifiedNotification
    {
        private readonly IPropertyObjectFactory _propertyObjectFactory;
        private readonly IServiceClientFactory _serviceClientFactory;

        public SymbolEditorViewModel(IUIServiceProvider uiServiceProvider, VariableTypeProvider variableTypeProvider)
            : base(uiServiceProvider)
        {
            // The service client factory must be resolved first, because both the property object
            // factory and the variable service are obtained from it.
            _serviceClientFactory = UiServiceProvider.Resolve<IServiceClientFactory>();
            _propertyObjectFactory = _serviceClientFactory.GetInstance<IPropertyObjectFactory>();

            // Fails at construction when no property object factory is registered, so that
            // CreateNewItemToAdd never runs without one.
            if (_propertyObjectFactory == null)
            {
                throw Exceptions.InvalidOperation(message: "PropertyObjectFactory is not initialized.");
            }

            ExpandAllCommand = new DelegateCommand(ExecuteExpandAll);
            CollapseAllCommand = new DelegateCommand(ExecuteCollapseAll);
            var appService = UiServiceProvider.Resolve<IDomainServiceProvider>().GetService<IAppEnvService>();
            // The page source receives CreateVariableItem as its row factory, and the view's store
            // info selects which store the rows come from.
            PageSource = new HierarchicalItemsSourceProvider<PropertyObject, IVariableService>(StoreInfo, _serviceClientFactory, appService, CreateVariableItem);
            SupportMultiSelectUpdate = true;
        }

        public DelegateCommand ExpandAllCommand { get; }

        public DelegateCommand CollapseAllCommand { get; }

        public override string DisplayName
        {
            [return: NotNull]
            get => LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization", "SYMBOL_LINK");        
        }

        /// <summary>
        /// Only SymbolLink objects belong to this view; any other property object is left to other
        /// components.
        /// </summary>
        public override bool IsObjectHandled(PropertyObject currentObject)
        {
            return currentObject is SymbolLink;
        }

        /// <summary>
        /// Clipboard operations are inert here: CanCopy and CanPaste refuse, and Copy yields a null
        /// backup.
        /// </summary>
        public override bool CanCopy() => false;

        public override Task Delete(UndoableAction undoableAction, CancellationToken cancellationToken = default) => Task.CompletedTask;

        public override bool CanPaste(ClipboardInfo clipboardInfo) => false;

        public override Task<BackupData> Copy(UndoableAction undoableAction, CancellationToken cancellationToken = default) => Task.FromResult<BackupData>(null);

        public override Task Paste(ClipboardInfo clipboardInfo, CancellationToken cancellationToken = default) => Task.CompletedTask;

        protected override Task<IList<PropertyObject>> GetPropertyObjectsOverrideAsync(
            [NotNull] IList<ObjectInfo> objectInfo,
            CancellationToken cancellationToken)
        {
            if (objectInfo == null)
            {
                throw new ArgumentNullException(nameof(objectInfo));
            }

            // Checking for null outside the async method makes the ArgumentNullException surface
            // at the call rather than inside the returned task.
            return this.GetPropertyObjectsCoreAsync(objectInfo, cancellationToken);
        }

        private async Task<IList<PropertyObject>> GetPropertyObjectsCoreAsync(
            IList<ObjectInfo> objectInfo,
            CancellationToken cancellationToken)
        {
            List<PropertyObject> propertyObjects = new List<PropertyObject>();
            // Object infos are grouped by type, but only the SymbolLink group is fetched. For
            // three infos, two SymbolLinks and one VariableFolder, this makes one service call
            // with two ids, and the folder is dropped from the result.
            foreach (var infoGroup in objectInfo.GroupBy(o => o.Type))
            {
                List<Guid> ids = infoGroup.Select(g => g.UniqueId).ToList();
                if (infoGroup.Key == ObjectType.SymbolLink)
                {
                    // ConfigureAwait(true) resumes on the captured context, so the list is filled
                    // back on the caller's context.
                    await propertyObjects.AddRangeAsync(GetService().GetByIdsAsync<SymbolLink>(ids, cancellationToken: cancellationToken)).ConfigureAwait(true);
                }
            }

            return propertyObjects;
        }

        /// <summary>
        /// Gets the property editor provider.
        /// </summary>
        /// <returns>Property editor provider implementation.</returns>
        public override IPropertyEditorProvider GetPropertyEditorProvider()
        {
            return PropertyEditorProvider.Default<VariablePropertyEditorInfoProvider>();
        }

        public override bool CanDelete()
        {
            return false;
        }

        public override bool BeforePaste(ClipboardInfo clipboardInfo) => false;

        [NotNull]
        private static SymbolItem CreateVariableItem(PropertyObject variableFolder)
        {
            return new SymbolItem(variableFolder);
        }

        /// <inheritdoc />
        public override bool IsViewImpactedByChange(ObjectModifiedEventArgs objectModifiedEventArgs) => true;

        /// <inheritdoc />
        protected override PropertyObject CreateNewItemToAdd()
        {
            // New items are always created as SymbolLink objects through the shared factory.
            return _propertyObjectFactory.CreatePropertyObject(ObjectType.SymbolLink);
        }

        /// <inheritdoc />
        protected override IServiceBase GetService() => _serviceClientFactory.GetInstance<IVariableService>(StoreInfo);

        /// <inheritdoc />
        protected override bool CanAdd(object? context) => true;

        /// <inheritdoc />
        protected override void OnAdd(object? context)
        {
            // Not currently supporting creation of Symbol folders
        }

        /// <summary>
        /// This is an async void command handler, so every failure is caught here; otherwise an
        /// exception would escape with no caller to observe it.
        /// </summary>
        private async void ExecuteExpandAll(object? arg)
        {
            // The selection is captured before awaiting, so the row selected when the command
            // started is the one restored afterwards.
            var selectedId = SelectedObjectId;
            try
            {
                // Only variable folders flagged IsSymbol are treated as roots, and just their ids
                // are projected.
                var symbolRootIds = await GetService().GetByFilterAsync<VariableFolder, Guid>(v => v.IsSymbol, v => v.UniqueId).ToListAsync().ConfigureAwait(true);
                // Roots and all their descendants are marked expanded. The callback reselects the
                // saved row, if there was one, once expansion is applied.
                PageSource.MarkItemsExpanded(symbolRootIds, () =>
                {
                    if (selectedId.HasValue)
                    {
                        SelectRowByUniqueId(selectedId.Value);
                    }
                }, markChildrenExpanded: true);
            }
            catch (Exception)
            {
                // The rows stay as they are when the folders cannot be loaded.
            }
        }

        private void ExecuteCollapseAll(object? arg)
        {
            Guid? parentToSelect = null;
            // For a selected VariableTypeItem, the parent id is handed on, or the item's own id
            // when it has no parent. Any other selection passes null.
            if (GetSelectedGridViewItem() is VariableTypeItem variableTypeItem)
            {
                parentToSelect = variableTypeItem.ParentId ?? (variableTypeItem.UniqueId);
            }

            MarkAllItemsCollapsed(parentToSelect);
        }

        public Task OnObjectModifiedAsync([NotNull] ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            if (objectModifiedEventArgs == null)
            {
                throw new ArgumentNullException(nameof(objectModifiedEventArgs));
            }

            // Only changes involving variable folders can change this view; everything else
            // returns at once.
            if (!objectModifiedEventArgs.ObjectTypes.Contains(ObjectType.VariableFolder))
            {
                return Task.CompletedTask;
            }

            // A created folder triggers a full refresh without a callback. The early return keeps
            // a change set that also contains deletions from requesting a second refresh.
            if (objectModifiedEventArgs.ChangeInfo.GetChanges(ChangeType.Created)?.Any(c => c.ObjectType == ObjectType.VariableFolder) == true)
            {
                PageSource.RequestRefresh(null);
                return Task.CompletedTask;
            }
            // Deleted folders refresh the page the same way. Other change types on folders, such
            // as updates, leave the rows as they are.
            if (objectModifiedEventArgs.ChangeInfo.GetChanges(ChangeType.Delete)?.Any(c => c.ObjectType == ObjectType.VariableFolder) == true)
            {
                PageSource.RequestRefresh(null);
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Initializes the view asynchronously.
        /// This also makes sure data is refreshed when the view is initially shown the first time.
        /// </summary>
        /// <param name="selectedExplorerItem">The selected explorer item.</param>
        /// <param name="arg">The navigation argument.</param>
        /// <param name="selectionRequired">if set to <c>true</c> [selection required].</param>
        public Task InitializeViewAsync(ExplorerItemBase? selectedExplorerItem, NavigateToViewEventArgs arg, bool selectionRequired)
        {
            // Selection runs inside the refresh callback, so the target row is looked up only
            // after fresh data is loaded.
            PageSource.RequestRefresh(
                async () =>
                {
                    // When several navigation targets are given, only the last one is selected.
                    // Nothing is selected when selection is not required or no target exists.
                    NavigationObjectIdentifier? toSelect = arg.ObjectsToNavigate?.LastOrDefault();
                    if (!selectionRequired || toSelect == null)
                    {
                        return;
                    }

                    // The column index comes from the property's full name, so the requested
                    // property's cell is focused in the selected row.
                    int columnIndex = BaseGrid.GetColumnIndex(toSelect.PropertyFullName);
                    await SelectRowByUniqueId(toSelect.UniqueId, columnIndex, propertyName: toSelect.PropertyFullName).ConfigureAwait(true);
                });
            return Task.CompletedTask;
        }
    }
}
