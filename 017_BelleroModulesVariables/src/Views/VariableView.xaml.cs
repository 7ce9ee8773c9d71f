/*
 * Code-behind for the variable view that loads its markup and passes the data-grid cell
 * mouse-leave event to a shared helper.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Bellero.CommonControls.Utility;
using Microsoft.Practices.Prism.Mvvm;

namespace Bellero.Modules.Variables.Views
{
    public partial class VariableView : UserControl, IView
    {

        public VariableView()
        {
            InitializeComponent();
        }

        private void Cell_MouseLeave(object sender, MouseEventArgs args)
        {
            MouseActionUtility.DataGridCell_MouseLeave(sender, args);
        }
    }

}
