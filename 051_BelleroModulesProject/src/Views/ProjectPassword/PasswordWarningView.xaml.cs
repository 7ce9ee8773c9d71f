/*
 * WPF user control that only loads its XAML layout; it has no properties, interfaces or logic.
 */
using System.Windows.Controls;

namespace Bellero.Modules.Project.Views.ProjectPassword
{
    /// <summary>
    /// Interaction logic for PasswordWarningView.xaml
    /// </summary>
    public partial class PasswordWarningView : UserControl
    {
        public PasswordWarningView()
        {
            InitializeComponent();
        }
    }
}
