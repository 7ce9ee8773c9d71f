/*
 * Code-behind for a user control with no logic beyond loading its XAML layout.
 */
using System.Windows.Controls;

namespace Bellero.Modules.ScreenDesign.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for ScreenDuplicateGridView.xaml
    /// </summary>
    public partial class ScreenDuplicateGridView : UserControl
    {
        public ScreenDuplicateGridView()
        {
            InitializeComponent();
        }
    }
}
