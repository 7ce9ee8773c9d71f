/*
 * No logic of its own: the constructor only builds the control from its XAML markup.
 */
using System.Windows.Controls;

namespace Bellero.Modules.ScreenDesign.Views
{
    /// <summary>
    /// Interaction logic for LocalVariableBindingDataGrid.xaml
    /// </summary>
    public partial class LocalVariableBindingDataGrid : UserControl
    {
        public LocalVariableBindingDataGrid()
        {
            InitializeComponent();
        }
    }
}
