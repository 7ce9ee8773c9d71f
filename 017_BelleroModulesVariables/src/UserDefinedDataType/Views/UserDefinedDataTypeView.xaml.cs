/*
 * Code-behind for the user defined data type view: after building the control from its XAML, it
 * forwards each cell mouse-leave event to the shared MouseActionUtility handler.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Bellero.CommonControls.Utility;
using Bellero.Modules.Variables.Interfaces;
using Bellero.Modules.Variables.ViewModels;

namespace Bellero.Modules.Variables.UserDefinedDataType.Views
{
    /// <summary>
    /// Interaction logic for UserDefinedDataTypeView.xaml
    /// </summary>
    public partial class UserDefinedDataTypeView : UserControl
    {
        #region Constructors and Destructors

        public UserDefinedDataTypeView()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Methods

        private void Cell_MouseLeave(object sender, MouseEventArgs args)
        {
            // The sender and event arguments are passed on unchanged.
            MouseActionUtility.DataGridCell_MouseLeave(sender, args);
        }

        #endregion
    }
}
