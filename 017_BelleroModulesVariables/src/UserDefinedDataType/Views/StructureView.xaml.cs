using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Bellero.CommonControls.Utility;
using Bellero.Infrastructure.Defines;
#pragma warning disable 1591
namespace Bellero.Modules.Variables.UserDefinedDataType.Views
{
    /// <summary>
    /// Interaction logic for StructureView.xaml
    /// </summary>
    public partial class StructureView : UserControl
    {
        #region Constructors and Destructors

        public StructureView()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Handles the mouse leave event for datagrid.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The instance containing the event data.</param>
        private void Cell_MouseLeave(object sender, MouseEventArgs args)
        {
            // Only mouse leave ends editing in this view; Tab has no handler here, unlike
            // ArrayView.
            MouseActionUtility.DataGridCell_MouseLeave(sender, args);
        }

        #endregion
    }
}
