/*
 * WPF user control code-behind; the constructor's InitializeComponent call builds the whole view
 * from its XAML markup, nothing more.
 */
using System.Windows.Controls;

namespace Bellero.Modules.ScreenDesign.Views
{
    /// <summary>
    /// Interaction logic for LocalVariableDuplicateStartView.xaml
    /// </summary>
    public partial class LocalVariableDuplicateStartView : UserControl
    {
        public LocalVariableDuplicateStartView()
        {
            InitializeComponent();
        }
    }
}
