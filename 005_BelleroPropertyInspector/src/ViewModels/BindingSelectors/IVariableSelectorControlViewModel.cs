/*
 * Dialog view model contract for picking a variable by name, shown with ShowDialog.
 */
using Bellero.Infrastructure.Dialogs;
using Bellero.Utilities;

namespace Bellero.PropertyInspector.ViewModels.BindingSelectors
{
    public interface IVariableSelectorControlViewModel : IDialogViewModel, IDefaultWindow
    {
        string SelectedVariableName { get; set; }
        void ShowDialog();
    }
}
