/*
 * Edits structure types and their elements in a paged, virtualized grid built on UdtBaseViewModel.
 * Each selection change runs the base handling and then InvalidateToolBarButtons, which asks the
 * variable service about the selected ids and caches two flags; CanAdd, CanCopy and CanDelete read
 * those cached flags. Adds and deletes run as undoable paste and delete commands. The page source
 * is filtered by the Filter text and stripped of arrays. Expand-all and collapse-all change row
 * expansion and then restore a selected row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core;
using Bellero.Core.DataVirtualization;
using Bellero.Core.Events;
using Bellero.Core.Localization;
using Bellero.Core.TabManagement;
using Bellero.Core.UndoRedo;
using Bellero.Shared.Extensions;
using Bellero.ThemesShared.Controls;
using RangeCollection = Bellero.ThemesShared.Controls.RangeCollection;
using Domain.Core.Common;
using Domain.Core.VariableManagement;
using IUIServiceProvider = Bellero.UI.Shared.Common.IUIServiceProvider;

namespace Bellero.Modules.Variables.ViewModels
{
    public class StructureEditorViewModel : UdtBaseViewModel, IVariableComponent
    {
        #region Fields

        /// <summary>
        /// Set in InvalidateToolBarButtons: true when the id lookup with its flag set returns ids
        /// and none of them is a symbol type. Gates both CanAdd and CanCopy.
        /// </summary>
        private bool _isAnyParentItemsSelected;
        /// <summary>
        /// True when no selected item is a symbol type. Reset to false on an empty selection and
        /// when the project closes.
        /// </summary>
        private bool _canDelete;

        #endregion Fields

        #region Construction

        public StructureEditorViewModel(IUIServiceProvider uiServiceProvider, IDomainServiceProvider domainServiceProvider, VariableTypeProvider variableTypeProvider)
            : base(uiServiceProvider,domainServiceProvider,variableTypeProvider)
        {
            this.AddStructureCommand = new DelegateCommand(this.OnAddStructure);
            this.ExpandAllCommand = new DelegateCommand(this.ExecuteExpandAll);
            this.CollapseAllCommand = new DelegateCommand(this.ExecuteCollapseAll);
        }

        #endregion construction

        #region Commands

        public DelegateCommand AddStructureCommand { get; }
        public DelegateCommand ExpandAllCommand { get; }

        public DelegateCommand CollapseAllCommand { get; }

        #endregion

        #region Properties

        public sealed override string DisplayName
        {
            get
            {
                return LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization", "TXT_VARIABLES_UNIVERSE");
            }
        }
        
        /// <summary>
        /// Passed to the backup data of both add paths, while Delete passes ViewKey instead.
        /// </summary>
        protected override string UdtSubType { get { return "Structure"; } }
        
        protected override string ViewKey
        {
            get { return "UdtStructureEditor"; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The base filters are built first, so the name and array filters below are added on top
        /// of them.
        /// </summary>
        protected override void InitFilters()
        {
            base.InitFilters();

            // Reset search text - no longer using the search for this view - use Filter property (the symbol name filter) instead
            this.PageSource.SearchText = null;

            if (!string.IsNullOrWhiteSpace(this.Filter))
            {
                // The filter text is trimmed before the wildcard conversion, so " Motor " matches
                // the same rows as "Motor".
                this.PageSource.AddAdditionalFilter(new PageFilterItem("Name", new[] { this.Filter.Trim().ToWildCharFilterString() }, FilterConditionType.Like, true));
            }

            // Exclude arrays
            this.PageSource.AddAdditionalFilter(new PageFilterItem("IsUdtArray", new[] { false }, FilterConditionType.Equal_to, false));
        }

        public override bool IsViewImpactedByChange(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            // Object-modified events never mark this view as impacted through this override.
            return false;
        }

        protected override void OnProjectClosedOverride()
        {
            // Clears the cached flags so that toolbar state from a closed project cannot enable
            // add, copy or delete afterwards.
            _isAnyParentItemsSelected = false;
            _canDelete = false;
        }

        /// <summary>
        /// Makes up to four service round trips and resumes each one on the captured context,
        /// because the flags and AddCommand are read by the UI.
        /// </summary>
        private async Task InvalidateToolBarButtons()
        {
            if (this.SelectedRanges == null || this.SelectedRanges.Count <= 0)
            {
                _isAnyParentItemsSelected = false;
                _canDelete = false;
            }
            else
            {
                // Get the selected parent structure ids
                IList<Guid> parentIds = await this.GetService().GetIdsByRangeAsync<VariableType>(
                    this.PageSource.GetPageRequest(), ConvertToDomainObject(this.SelectedRanges), true)
                    .ConfigureAwait(true);

                int isSymbolItemsCountForParents = await this.GetService().GetCountAsync<VariableType>(v => parentIds.Contains(v.UniqueId) && v.IsSymbolType, GetCountOptions.Optimized())
                    .ConfigureAwait(true);

                // For example, two parent ids where one is a symbol type give a count of 1, so
                // adding and copying are disabled.
                this._isAnyParentItemsSelected = parentIds.Any() && isSymbolItemsCountForParents <= 0;

                // Get the selected items - to be used in determine whether delete is enabled or not
                IList<Guid> allIds = await this.GetService().GetIdsByRangeAsync<VariableType>(
                    this.PageSource.GetPageRequest(), ConvertToDomainObject(this.SelectedRanges), false)
                    .ConfigureAwait(true);
                // The same symbol check runs over every selected id, so a single symbol type
                // anywhere in the selection disables delete.
                int isSymbolItemsCount = await GetService().GetCountAsync<VariableType>(v => allIds.Contains(v.UniqueId) && v.IsSymbolType, GetCountOptions.Optimized())
                    .ConfigureAwait(true);

                // Enable delete based on selected items
                this._canDelete = isSymbolItemsCount <= 0;
            }

            // Only AddCommand is re-queried here. CanDelete and CanCopy read the flags whenever
            // they are asked.
            AddCommand?.InvalidateCanExecute();
        }

        public override bool CanDelete()
        {
                return _canDelete;
        }
        /// <summary>
        /// Resolves the selected ids without the parent flag, and does nothing when the selection
        /// maps to no ids.
        /// </summary>
        public override async Task Delete(UndoableAction undoableAction, CancellationToken cancellationToken = default(CancellationToken))
        {
            IList<Guid> ids = await this.GetService().GetIdsByRangeAsync<VariableType>(
               this.PageSource.GetPageRequest(), ConvertToDomainObject(this.SelectedRanges), false, cancellationToken)
               .ConfigureAwait(true);

            if (ids.Any())
            {
                
                string variableFullPath = null;
                // A path is built only for a single deletion, in the form "Parent.Child" when the
                // item has a parent, and is handed to the delete command.
                if (ids.Count == 1)
                {
                    // Uses the first row of the first selected range. If that row is not a
                    // VariableTypeItem, the path stays null.
                    var item = this.BaseGrid.GetItemByIndex(this.SelectedRanges.First().StartIndex) as VariableTypeItem;
                    var variableType = item?.Model;
                    variableFullPath = variableType?.Name;
                    if (variableType?.ParentId != null)
                    {
                        string parentName = await this.GetService().GetByFilterAsync<VariableType, string>(
                          x => x.UniqueId == variableType.ParentId.Value, x => x.Name, cancellationToken)
                          .FirstOrDefaultAsync(cancellationToken).ConfigureAwait(true);
                        variableFullPath = String.Format("{0}.{1}", parentName, variableFullPath);
                    }
                }
                await ExecuteUndoableCommand(new VariableTypeDeleteCommand(this.GetService(), new VariableTypeBackupData(this.GetService() as IVariableService, ids, ViewKey), variableFullPath, ViewKey,undoableAction))
                    .ConfigureAwait(true);
            }
        }

        public override bool CanCopy()
        {
            return this._isAnyParentItemsSelected;
        }

        /// <summary>
        /// Throws when no object is selected. The new element's type is SelectedVariableType, and
        /// its parent is the selected object.
        /// </summary>
        protected override VariableType CreateNewItemToAdd()
        {
            var id = this.SelectedObjectId;
            if (!id.HasValue)
            {
                throw new InvalidOperationException("Parent Structure not selected");
            }

            return CreateStructureElement(id.Value, SelectedVariableType);
        }

        private VariableType CreateStructure()
        {
            // Creates a top-level structure: it has an empty name, the element type name
            // "Structure" and no ParentId.
            VariableType structure = PropertyObjectFactory.CreatePropertyObject(ObjectType.Structure) as VariableType;
            if (structure == null)
            {
                throw new InvalidOperationException("Unable to create VariableType - Structure");
            }
            structure.Name = string.Empty;
            structure.ElementTypeName = "Structure";
            return structure;
        }

        private VariableType CreateStructureElement(Guid parentId, string type)
        {
            VariableType structureElement = PropertyObjectFactory.CreatePropertyObject(ObjectType.Structure) as VariableType;
            if (structureElement == null)
            {
                throw new InvalidOperationException("Unable to create VariableType - StructureElement");
            }
            structureElement.Name = string.Empty;
            structureElement.ElementTypeName = type;
            structureElement.ParentId = parentId;
            return structureElement;
        }

        /// <summary>
        /// Adding elements requires a selected parent that is not a symbol type. Adding a structure
        /// through AddStructureCommand does not check this.
        /// </summary>
        protected override bool CanAdd(object context)
        {
            return this._isAnyParentItemsSelected;
        }

        private async void OnAddStructure(object context)
        {
            VariableType structure = CreateStructure();

            // The backup data gets no ids because the structure is new.
            await ExecuteUndoableCommand(new VariableTypePasteCommand(this.GetService(),
                new[] { structure }, new VariableTypeBackupData(this.GetService() as IVariableService, null, UdtSubType))).ConfigureAwait(true);
            
        }

        protected override async void OnAdd(object context)
        {
            // A string command parameter replaces SelectedVariableType before the element is
            // created, so the toolbar can choose the element type per call.
            if (context is string type)
            {
                SelectedVariableType = type;
            }

            // This can throw before the model check below when nothing is selected.
            VariableType structureElement = CreateNewItemToAdd();
            var selectedModel = await GetSelectedModel().ConfigureAwait(true);
            if (selectedModel == null)
            {
                return;
            }
            string parentName = selectedModel.Name;
            bool parentIdExist = await GetService().GetByFilterAsync<VariableType, Guid>(
                x => x.UniqueId == structureElement.ParentId, x => x.UniqueId)
                .AnyAsync().ConfigureAwait(true);
            // The add stops silently when the parent is not in the service or a selection change
            // is still in progress.
            if (!parentIdExist || IsSelectionInProgress)
            {
                return;
            }
            await ExecuteUndoableCommand(new VariableTypePasteCommand(this.GetService(),
                new[] {structureElement}, new VariableTypeBackupData(this.GetService() as IVariableService, null, UdtSubType), parentName: parentName)).ConfigureAwait(true);
        }

        /// <summary>
        /// The base runs first so that SelectedRanges is current before the toolbar flags are
        /// worked out from it.
        /// </summary>
        protected override async Task SelectedItemsChangedAsync(RangeCollection selectedItems)
        {
            await base.SelectedItemsChangedAsync(selectedItems).ConfigureAwait(true);
            await InvalidateToolBarButtons().ConfigureAwait(true);
        }

        private async void ExecuteExpandAll(object arg)
        {
            // The id is captured before the await so the row that was selected when the command
            // started is the one reselected after expansion.
            var selectedId = this.SelectedObjectId;
            try
            {
                var allStructureIds = await ((IVariableService)this.GetService()).GetAllStructureIdsAsync().ConfigureAwait(true);
                // The callback runs after the rows are marked expanded, then reselects the earlier
                // row if there was one.
                PageSource.MarkItemsExpanded(allStructureIds, () =>
                {
                    if (selectedId.HasValue)
                    {
                        this.SelectRowByUniqueId(selectedId.Value);
                    }
                });
            }
            catch (Exception)
            {
                // The rows stay as they are when the structures cannot be loaded.
            }
        }

        private void ExecuteCollapseAll(object arg)
        {
            Guid? selectedId = null;

            // Collapsing hides child rows, so a selected element is replaced by its parent id. A
            // selected top-level structure keeps its own id, and with no selection null is passed.
            var selectedItem = this.GetSelectedGridViewItem() as VariableTypeItem;
            if (selectedItem != null)
            {
                selectedId = selectedItem.ParentId ?? selectedItem.UniqueId;
            }
            
            this.MarkAllItemsCollapsed(selectedId);
        }

        #endregion
    }
}
