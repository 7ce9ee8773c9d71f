using System.Windows.Controls;

namespace Bellero.Core.Controls
{
    /// <summary>The view of <see cref="ColumnSelectorDialogViewModel"/>: the hidden and the shown columns of a grid.</summary>
    public partial class ColumnSelectorDialog : UserControl
    {
        public ColumnSelectorDialog()
        {
            InitializeComponent();
        }
    }
}
