/*
 * Code-behind for the driver editor view, which only loads its XAML and inherits everything else
 * from BaseGridView.
 */
using Bellero.Core.Controls;

namespace Bellero.Modules.SystemArchitecture.Views
{
    /// <summary>
    /// Interaction logic for DriverEditorView.xaml
    /// </summary>
    public partial class DriverEditorView : BaseGridView
    {
        #region Constructor and Desctructor
        public DriverEditorView()
        {
            this.InitializeComponent();
        }

        #endregion
    }
}
