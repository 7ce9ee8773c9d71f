/*
 * Code-behind for the variable binding data grid control; it only loads its XAML markup.
 */
using Bellero.UI.Shared.Common;
using Domain.Core.PropertySystem;
using System.Windows.Controls;

namespace Bellero.Modules.Variables.Views
{
    public partial class VariableBindingDataGrid : UserControl
    {
        public VariableBindingDataGrid() => InitializeComponent();
    }
}
