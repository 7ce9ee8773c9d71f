/*
 * WPF window bound to a SelectLanguageDialogViewModel; each button sets DialogResult (true for
 * open, false for cancel) and then closes the window.
 */
using System.Windows;

namespace Bellero.DomainLayer.Services.Multilanguage
{
    internal partial class SelectLanguageDialog : Window
    {
        /// <summary>
        /// Chains to the private constructor so the XAML is loaded before the view model is set as
        /// DataContext.
        /// </summary>
        internal SelectLanguageDialog(SelectLanguageDialogViewModel viewModel)
            : this()
        {
            this.DataContext = viewModel;
        }

        private SelectLanguageDialog()
        {
            InitializeComponent();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void OpenButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }
    }
}
