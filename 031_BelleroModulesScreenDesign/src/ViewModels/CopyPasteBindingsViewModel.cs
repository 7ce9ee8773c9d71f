using Bellero.Core;
using Bellero.Core.ApplicationServices;
using Bellero.Modules.ScreenDesign.Views;
using Bellero.UI.Shared.Common;
using Prism.Commands;
using System.Collections.Generic;
using DelegateCommand = Prism.Commands.DelegateCommand;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    /// <summary>
    /// Copy paste bindings dialog view model
    /// </summary>
    /// <seealso cref="Bellero.Core.ApplicationServices.DialogViewModelBase" />
    public class CopyPasteBindingsViewModel : DialogViewModelBase
    {
        /// <summary>
        /// Gets the cancel command.
        /// </summary>
        public DelegateCommand CancelCommand { get; }

        /// <summary>
        /// Gets the paste command.
        /// </summary>
        public DelegateCommand PasteCommand { get; }

        /// <summary>
        /// Gets the paste with bindings command.
        /// </summary>
        public DelegateCommand PasteWithBindingsCommand { get; }

        /// <summary>
        /// Gets the binding variables.
        /// </summary>
        public IList<string> BindingVariables { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CopyPasteBindingsViewModel" /> class.
        /// </summary>
        public CopyPasteBindingsViewModel(IEnumerable<string> bindingVariables)
        {
            // The context is set first, before the commands are created, because every command
            // handler reads it.
            this.DialogContext = new CopyPasteBindingsDailogContext();
            this.CancelCommand = new DelegateCommand(OnCancel);
            this.PasteCommand = new DelegateCommand(OnPaste);
            this.PasteWithBindingsCommand = new DelegateCommand(OnPasteWithBindings);
            // The variables are copied into a list so the dialog keeps its own fixed snapshot.
            this.BindingVariables = new List<string>(bindingVariables);
        }

        private void OnPasteWithBindings()
        {
            // Falls back to a plain negative result if the context is of another type, since then
            // the bindings choice cannot be recorded.
            if (!(this.DialogContext is CopyPasteBindingsDailogContext context))
            {
                this.DialogContext.DialogResult = false;
                return;
            }
            // Both the result and the bindings flag are set before the OK path runs, so the caller
            // reads a complete choice.
            context.DialogResult = true;
            context.PasteWithBindings = true;
            ExecuteOkAsync(this.DialogContext);
        }

        private void OnPaste()
        {
            if (!(this.DialogContext is CopyPasteBindingsDailogContext context))
            {
                this.DialogContext.DialogResult = false;
                return;
            }
            context.DialogResult = true;
            context.PasteWithBindings = false;
            ExecuteOkAsync(this.DialogContext);
        }

        private void OnCancel()
        {
            // Cancel only sets a false result and does not run the OK path.
            this.DialogContext.DialogResult = false;
        }

        /// <summary>
        /// Gets or sets the dialog context.
        /// </summary>
        public sealed override DialogContext DialogContext { get; protected set; }
    }
}
