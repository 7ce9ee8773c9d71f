/*
 * Code-behind that only loads the XAML-defined content.
 */
using System.Windows.Controls;


namespace Bellero.Modules.Variables.Views
{
    public partial class DeviceExplorerContentPresenter : UserControl
    {
        #region Constructors

        public DeviceExplorerContentPresenter()
        {
            InitializeComponent();
        }

        #endregion
    }
}
