/*
 * Hosts the duplicate wizard window and lets its view model set the page order. Each Next click
 * asks the view model for the following page and relinks the wizard's pages to match.
 */
using System;
using System.Linq;
using System.Windows;
using Microsoft.Practices.Prism.Mvvm;
using Xceed.Wpf.Toolkit;
using Xceed.Wpf.Toolkit.Core;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces;
using Bellero.Infrastructure.Interfaces.Variables;
using Bellero.Modules.ScreenDesign.ViewModels.Dialogs;

namespace Bellero.Modules.ScreenDesign.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for ScreenObjectDuplicateWizardWindow.xaml
    /// </summary>
    public partial class ScreenObjectDuplicateWizardView : IDuplicateWizardView, IView
    {
        public ScreenObjectDuplicateWizardView()
        {
            // The main window is made owner only when it is the shell and already loaded, because
            // WPF refuses an owner that has not been shown.
            if (Application.Current.MainWindow is IShell { IsLoaded: true })
            {
                Owner = Application.Current.MainWindow;
            }

            InitializeComponent();
        }

        private void Wizard_Next(object sender, CancelRoutedEventArgs e)
        {
            // The current page's Name must match a ScreenWizardPages member. If it does not,
            // nothing is relinked.
            if (sender is Wizard wizard && wizard.DataContext is ScreenObjectDuplicateWizardViewModel viewModel && Enum.TryParse(wizard.CurrentPage.Name, out ScreenWizardPages currentPage))
            {
                var newPage = viewModel.Next(currentPage).ToString();

                if (newPage != wizard.CurrentPage.Name)
                {
                    // First throws when no WizardPage has the returned name.
                    var page = wizard.Items.OfType<WizardPage>().First(w => w.Name == newPage);

                    wizard.CurrentPage.NextPage = page;
                    // Linking back makes Back retrace the path actually taken.
                    page.PreviousPage = wizard.CurrentPage;
                }
                else
                {
                    // When the view model returns the current page, it links to itself, so Next
                    // stays put.
                    wizard.CurrentPage.NextPage = wizard.CurrentPage;
                }
            }
        }
    }
}
