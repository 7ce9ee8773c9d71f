using System.Collections.Generic;
using System.Linq;
using Bellero.Core.ApplicationServices;
using Bellero.UI.Shared.Common;

namespace Bellero.Modules.LanguageTable.ViewModels
{
    /// <summary>
    /// Options and figures shown in the remove-confirmation dialog. Removing regions is checked by
    /// default.
    /// </summary>
    public class RemoveConfirmDialogDataContext : DialogContext
    {
        /// <summary>
        /// Gets or sets whether to delete only the cells in the selected range or to delete all the cells in the selected rows.
        /// </summary>
        public bool IsCheckedRemoveSelectedItems { get; set; }
        /// <summary>
        /// Gets or sets whether Regions would be removed or not.
        /// </summary>
        public bool IsCheckedRemoveSelectedRegions { get; set; } = true;
        /// <summary>
        /// Gets or sets selected Language Tables
        /// </summary>
        public ICollection<LanguageTableItem> LanguageTables { get; set; }
        /// <summary>
        ///  Gets or sets total count of records to be removed
        /// </summary>
        public int Count { get; set; }
    }

    /// <summary>
    /// View model will be accessible from code 
    /// </summary>
    public sealed class RemoveConfirmDialogViewModel : DialogViewModelBase
    {
        private DialogContext _dialogContext;

        /// <summary>
        /// Initialize RemoveConfirmDialogViewModel object.
        /// </summary>
        public RemoveConfirmDialogViewModel()
        {
            // The dialog can only be built while the language table view model is registered under
            // this key; otherwise construction throws.
            var dataContext = UIServiceProvider.Instance.Resolve<object>("LanguageTableViewModel") as ILanguageTableViewModel;
            if (dataContext == null) throw new System.ArgumentException("languageViewModel");
            DialogContext = new RemoveConfirmDialogDataContext()
            {
                LanguageTables = dataContext.LanguageTables.Select(x => new LanguageTableItem(x.Model)).OrderBy(t=>t.Order).ToList(),
                Count = dataContext.SelectedRanges.Sum(x => x.Count)
            };
        }

        public override DialogContext DialogContext
        {
            get => _dialogContext;
            protected set => SetProperty(ref _dialogContext, value);
        }
    }
}
