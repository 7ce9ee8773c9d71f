/*
 * Column chooser for logging grids whose OK button stays disabled until at least one column is
 * visible.
 */
using Bellero.Core.Controls;

namespace Bellero.Modules.DataLogging.ViewModels.Editors
{
    internal class LoggingColumnSelectorDialogViewModel : ColumnSelectorDialogViewModel
    {
        protected override bool CanExecuteOkCommand(object obj)
        {
            return VisibleColumns.Count > 0;
        }
    }
}
