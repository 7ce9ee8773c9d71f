/*
 * View model for the array-type editor grid: it limits the shared paged source to array
 * user-defined types, builds new arrays on add, and sends add and delete through undoable
 * commands. Selection changes reach SelectedItemsChangedAsync, which calls
 * InvalidateToolBarButtons; that method queries the service for the selected ids and stores in
 * _canDelete whether deletion is allowed. CanDelete only reads that stored flag, so it reflects
 * the last finished recomputation. Copy needs some selection, and cut is never offered.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core.DataVirtualization;
using Bellero.Core.TabManagement;
using Bellero.Core.UndoRedo;
using Bellero.ThemesShared.Controls;
using RangeCollection = Bellero.ThemesShared.Controls.RangeCollection;
using Domain.Core.Common;
using Domain.Core.VariableManagement;
using Domain.Core.PropertySystem;

namespace Bellero.Modules.Variables.ViewModels
{
    /// <summary>
    /// define array editor grid behavior and data provider
    /// </summary>
    public class ArrayEditorViewModel : UdtBaseViewModel, IVariableComponent
    {
        /// <summary>
        /// False until the first selection change recomputes it.
        /// </summary>
        private bool _canDelete;

        public ArrayEditorViewModel(Bellero.UI.Shared.Common.IUIServiceProvider uiServiceProvider, Domain.Core.Common.IDomainServiceProvider domainServiceProvider, VariableTypeProvider variableTypeProvider) : base(uiServiceProvider, domainServiceProvider, variableTypeProvider)
        {
        }

        /// <summary>Gets the type of the UDT sub.</summary>
        /// <value>The type of the UDT sub.</value>
        protected override string UdtSubType => "Array";

        /// <summary>Gets the name of the type view.</summary>
        /// <value>The name of the type view.</value>
        protected override string ViewKey => "UdtArrayEditor";

        /// <summary>Gets the display name.</summary>
        /// <value>The display name.</value>
        public sealed override string DisplayName => Bellero.Core.Localization.LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization", "TXT_VARIABLES_UNIVERSE");


        /// <inheritdoc />
        protected override void InitFilters()
        {
            base.InitFilters();
            // Added after the base filters, so the page source lists only types whose IsUdtArray
            // equals true.
            PageSource.AddAdditionalFilter(new PageFilterItem("IsUdtArray", new[] { true }, FilterConditionType.Equal, false));
        }

        /// <inheritdoc />
        public override bool IsViewImpactedByChange(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            // No object modification makes this view report itself as impacted.
            return false;
        }

        public override bool CanDelete()
        {
            return _canDelete;
        }

        /// <summary>
        /// Recomputes delete availability from the current selection, then asks the add command to
        /// re-query its can-execute state.
        /// </summary>
        private async Task InvalidateToolBarButtons()
        {
            // A null or empty selection disables delete without any service query.
            if (SelectedRanges == null || !SelectedRanges.Any())
            {
                _canDelete = false;
            }
            else
            {
                // 选中的所有Variableid
                var allIds = await GetService().GetIdsByRangeAsync<VariableType>(this.PageSource.GetPageRequest(), ConvertToDomainObject(SelectedRanges), false).ConfigureAwait(true);
                // 包含symbol的variableid
                var variableCount = await GetService().GetCountAsync<VariableType>(v => allIds.Contains(v.UniqueId) && v.IsSymbolType, GetCountOptions.Optimized()).ConfigureAwait(true);
                // Delete is allowed only when no selected id is a symbol type; for example, five
                // selected ids with one symbol give a count of 1 and disable delete.
                _canDelete = variableCount == 0;
            }

            AddCommand?.InvalidateCanExecute();
        }

        public override async Task Delete(UndoableAction undoableAction, CancellationToken cancellationToken = default)
        {
            var ids = await GetService().GetIdsByRangeAsync<VariableType>(this.PageSource.GetPageRequest(), ConvertToDomainObject(SelectedRanges), true, cancellationToken).ConfigureAwait(true);
            string name = null;
            // When the ranges resolve to no ids, no command is executed.
            if (!ids.Any())
            {
                return;
            }

            // With exactly one id, the command gets that item's name, read from the grid row at
            // the first range's start index; otherwise the name stays null.
            if (ids.Count == 1)
            {
                name = (BaseGrid.GetItemByIndex(SelectedRanges.First().StartIndex) as VariableTypeItem)?.Model.Name;
            }

            // The backup data holds the resolved ids under sub type "Array" for the undoable
            // delete.
            await ExecuteUndoableCommand(new VariableTypeDeleteCommand(GetService(),
                new VariableTypeBackupData(GetService() as IVariableService, ids, "Array"), name, ViewKey, undoableAction)).ConfigureAwait(true);
        }

        public override bool CanCut()
        {
            return false;
        }

        public override bool CanCopy()
        {
            return base.IsAnyItemSelected();
        }

        /// <summary>
        /// create a new array
        /// </summary>
        /// <returns></returns>
        protected override VariableType CreateNewItemToAdd()
        {
            VariableType variableType = PropertyObjectFactory.CreatePropertyObject(ObjectType.ArrayType) as VariableType;

            if (variableType == null)
            {
                // Thrown when the factory result is not a VariableType.
                throw new InvalidOperationException(nameof(variableType));
            }
            // A new array starts unnamed, with the remembered element type and a dimension of "3".
            variableType.Name = string.Empty;
            variableType.ElementTypeName = SelectedVariableType;
            variableType.Dimension = "3";
            return variableType;
        }

        /// <summary>
        /// can add 
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        protected override bool CanAdd(object context)
        {
            return true;
        }

        protected override async void OnAdd(object context)
        {
            if (context is string dataType)
            {
                // A string context replaces the remembered element type; any other context reuses
                // the previous one.
                SelectedVariableType = dataType;
            }

            var variableType = CreateNewItemToAdd();
            // The backup data gets null ids because the item is new. Being async void, this
            // handler is not awaited by its caller.
            await ExecuteUndoableCommand(new VariableTypePasteCommand((IVariableService)GetService(), new[] { variableType }, new VariableTypeBackupData((IVariableService)this.GetService(), null, UdtSubType), UndoableAction.NotSet)).ConfigureAwait(true);
        }

        /// <inheritDoc />
        protected override async Task SelectedItemsChangedAsync(RangeCollection selectedItems)
        {
            await base.SelectedItemsChangedAsync(selectedItems).ConfigureAwait(true);

            // Base handling finishes first, then delete availability is recomputed for the new
            // selection.
            await InvalidateToolBarButtons().ConfigureAwait(true);
        }
    }
}
