/*
 * Code-behind for the authentication view.
 */
using System.Windows;
using System.Windows.Controls;

namespace Bellero.Modules.Download.Views
{
    public partial class AuthenticationView : UserControl
    {
        public AuthenticationView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Empties the Password control on load, so a reshown view starts with no password.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            Password.Clear();
        }
    }
}
