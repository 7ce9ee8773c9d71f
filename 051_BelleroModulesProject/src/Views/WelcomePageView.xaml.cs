/*
 * WPF user control that only loads its XAML layout.
 */
using System.Windows.Controls;

namespace Bellero.Modules.Project.Views
{
    public partial class WelcomePageView : UserControl
    {
        public WelcomePageView()
        {
            InitializeComponent();
        }
    }
}
