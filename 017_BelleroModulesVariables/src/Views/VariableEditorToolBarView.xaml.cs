/*
 * Code-behind for the variable editor toolbar control; it only loads its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Bellero.Modules.Variables.Views
{
    public partial class VariableEditorToolBarView : UserControl
    {
		public VariableEditorToolBarView() => InitializeComponent();
	}    
}
