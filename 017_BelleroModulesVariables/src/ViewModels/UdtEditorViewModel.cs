/*
 * View model for an editor that lists every user-defined type, with an empty UDT subtype and its
 * own view key. Every add, delete, copy and paste check returns false, and every modification
 * event is reported as not affecting this view. What it does add is a name filter built from
 * Filter, plus expand-all and collapse-all commands that work on the grid's page source and
 * current selection. Expand-all saves the selected id before it awaits the query for top-level
 * types, then reselects that row once the rows are marked expanded.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.Localization;
using Bellero.Core.UndoRedo;
using Bellero.Shared.Extensions;
using Bellero.UI.Shared.Common;
using Domain.Core.Common;
using Domain.Core.VariableManagement;

namespace Bellero.Modules.Variables.ViewModels
{
    public class UdtEditorViewModel : UdtBaseViewModel, IVariableComponent
    {
        public UdtEditorViewModel(IUIServiceProvider uiServiceProvider, IDomainServiceProvider domainServiceProvider, VariableTypeProvider variableTypeProvider) : base(uiServiceProvider, domainServiceProvider, variableTypeProvider)
        {
            // ExecuteExpandAll is an async void handler, so an exception from its awaited query is
            // not returned to the command.
            ExpandAllCommand = new DelegateCommand(ExecuteExpandAll);
            CollapseAllCommand = new DelegateCommand(ExecuteCollapseAll);
        }

        public sealed override string DisplayName => LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization", "TXT_VARIABLES_UNIVERSE");

        public DelegateCommand ExpandAllCommand { get; }

        public DelegateCommand CollapseAllCommand { get; }

        public override bool IsViewImpactedByChange(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            return false;
        }

        public override bool CanDelete()
        {
            return false;
        }

        public override Task Delete(UndoableAction undoableAction, CancellationToken cancellationToken = default)
        {
            throw new System.NotImplementedException();
        }

        public override bool CanCopy()
        {
            return false;
        }

        protected override string UdtSubType => string.Empty;

        protected override string ViewKey => "AllUdtEditor";

        public override Task<BackupData> Copy(UndoableAction undoableAction, CancellationToken cancellationToken = default)
        {
            throw new System.NotImplementedException();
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
            throw new System.NotImplementedException();
        }

        protected override VariableType CreateNewItemToAdd()
        {
            throw new System.NotImplementedException();
        }

        protected override bool CanAdd(object context)
        {
            return false;
        }

        protected override void OnAdd(object context)
        {
            throw new System.NotImplementedException();
        }

        protected override void InitFilters()
        {
            base.InitFilters();
            // The search text is cleared after the base filters are set up, so the only text
            // restriction left is the Name filter below, if one is added.
            PageSource.SearchText = null;
            // A null, empty or whitespace Filter adds no filter. Otherwise the trimmed text is
            // turned into a wildcard pattern and matched against Name with condition Any. For
            // example, "  Motor " is trimmed to "Motor" before it is converted.
            if (!string.IsNullOrWhiteSpace(Filter))
            {
                PageSource.AddAdditionalFilter(new PageFilterItem("Name", new[] { Filter.Trim().ToWildCharFilterString() }, FilterConditionType.Any, true));
            }
        }

        private async void ExecuteExpandAll(object arg)
        {
            // The selection is captured before the await, so the row that was selected when the
            // command ran can be restored after expansion.
            var selectedId = SelectedObjectId;

            // Types with a null ParentId are the top-level ones, and only their ids are fetched.
            // ConfigureAwait(true) resumes on the captured context, so the page source is touched
            // from the same context.
            var udtIds = await GetService().GetByFilterAsync<VariableType, Guid>(v => v.ParentId == null, v => v.UniqueId).ToListAsync().ConfigureAwait(true);
            PageSource.MarkItemsExpanded(udtIds, () =>
            {
                // The reselect runs only if a row was selected before the expansion began.
                if(selectedId != null)
                {
                    SelectRowByUniqueId(selectedId.Value);
                }
            });
        }

        private void ExecuteCollapseAll(object arg)
        {
            // parentId stays null when nothing is selected or the selected row is not a
            // VariableTypeItem.
            Guid? parentId = null;

            if (GetSelectedGridViewItem() is VariableTypeItem variableTypeItem)
            {
                // A child row gives its parent's id and a top-level row gives its own id. For
                // example, a member of type A and A itself both pass A's id to
                // MarkAllItemsCollapsed.
                parentId = variableTypeItem.ParentId ?? variableTypeItem.UniqueId;
            }

            MarkAllItemsCollapsed(parentId);
        }
    }
}
