/*
 * WPF user control that exposes what is typed into its password box as a SecureString through the
 * password view interface.
 */
using System.Security;
using System.Windows.Controls;
using Bellero.Modules.Project.ViewModels;
using Microsoft.Practices.Prism.Mvvm;

namespace Bellero.Modules.Project.Views.ProjectPassword
{
    /// <summary>
    /// Interaction logic for AuthenticatedView.xaml
    /// </summary>
    public partial class AuthenticatedView : UserControl, IPasswordView
    {
        public AuthenticatedView()
        {
            InitializeComponent();
        }

        public SecureString Password
        {
            // Reads the box's SecurePassword on each access rather than storing it, so the value
            // matches what is typed at that moment.
            get { return PasswordBox.SecurePassword; }
        }
    }
}
