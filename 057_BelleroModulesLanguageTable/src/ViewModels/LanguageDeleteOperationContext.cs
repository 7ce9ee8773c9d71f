namespace Bellero.Modules.LanguageTable.ViewModels
{
    using System;
    using Bellero.Core.TabManagement;

    /// <summary>Defines a context object that encapsulates information regarding
    /// the Deletion of a LanguageText item.</summary>
    public class LanguageDeleteOperationContext : OperationContext
    {
        /// <summary>
        /// Throws on a null dialog context.
        /// </summary>
        public LanguageDeleteOperationContext(RemoveConfirmDialogDataContext context)
        {
            DataContext = context ?? throw new ArgumentNullException(nameof(context));
            // Deletion may run only if the dialog was confirmed; a cancelled or unanswered dialog
            // leaves it disabled.
            CanExecute = context.DialogResult.GetValueOrDefault();
        }

        /// <summary>Gets the view model.</summary>
        /// <value>The view model.</value>
        public RemoveConfirmDialogDataContext DataContext { get; }
    }
}
