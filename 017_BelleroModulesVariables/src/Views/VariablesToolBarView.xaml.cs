/*
 * Code-behind for the variables toolbar view that only loads its markup.
 */
using System.Windows.Controls;

namespace Bellero.Modules.Variables.Views
{
    public partial class VariablesToolBarView : UserControl
    {
        public VariablesToolBarView()
        {
            this.InitializeComponent();
        }
    }
}
