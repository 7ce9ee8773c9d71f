/*
 * Code-behind for the dock-panel variant of a screen duplicate view; the constructor only loads
 * its XAML content.
 */
using System.Windows.Controls;

namespace Bellero.Modules.ScreenDesign.Views
{
    /// <summary>
    /// Interaction logic for ScreenDuplicateDockPanelView.xaml
    /// </summary>
    public partial class ScreenDuplicateDockPanelView : UserControl
    {
        #region ---- Constructors

        public ScreenDuplicateDockPanelView(){
            InitializeComponent();
        }

        #endregion
    }
}
