/*
 * Backs a paste dialog with three choices: cancel, plain paste, or paste with bindings. Each
 * choice is written into a CopyPasteBindingsDailogContext. Both paste commands set DialogResult to
 * true and the PasteWithBindings flag before handing the context to ExecuteOkAsync. Cancel only
 * sets DialogResult to false.
 */
using System.Collections.Generic;
using Bellero.Core.ApplicationServices;
using Bellero.Core.Localization;
using Prism.Commands;

namespace Bellero.Modules.Variables.ViewModels
{
    public class CopyPasteBindingsViewModel : DialogViewModelBase
    {
        public DelegateCommand CancelCommand { get; }
        public DelegateCommand PasteCommand { get; }
        public DelegateCommand PasteWithBindingsCommand { get; }
         public IList<string> BindingVariables { get; }

        public sealed override DialogContext DialogContext { get; protected set; }

        public CopyPasteBindingsViewModel(IEnumerable<string> bindingVariables)
        {
            DialogContext = new CopyPasteBindingsDailogContext();
            CancelCommand = new DelegateCommand(OnCancel);
            PasteCommand = new DelegateCommand(OnPaste);
            PasteWithBindingsCommand = new DelegateCommand(OnPasteWithBindings);
            // The caller's sequence is copied into a new list, so later changes to that sequence
            // do not alter the names the dialog shows.
            BindingVariables = new List<string>(bindingVariables);
        }

        private void OnPasteWithBindings()
        {
            // The flag is set before ExecuteOkAsync receives the context, so whoever reads the
            // result sees the chosen paste mode. The false branch runs only if DialogContext holds
            // some other context type.
            if (DialogContext is CopyPasteBindingsDailogContext context)
            {
                context.DialogResult = true;
                context.PasteWithBindings = true;
                ExecuteOkAsync(DialogContext);
                return;
            }

            DialogContext.DialogResult = false;
        }

        private void OnPaste()
        {
            if (DialogContext is CopyPasteBindingsDailogContext context)
            {
                context.DialogResult = true;
                context.PasteWithBindings = false;
                ExecuteOkAsync(DialogContext);
                return;
            }

            DialogContext.DialogResult = false;
        }

        private void OnCancel()
        {
            DialogContext.DialogResult = false;
        }
    }
}
