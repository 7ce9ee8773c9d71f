/*
 * Window that hosts an Xceed wizard for duplicating variables. On each Next, the view model
 * decides which page follows, and the links between pages are set at run time rather than fixed in
 * markup.
 */
using System;
using System.Linq;
using System.Windows;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces;
using Bellero.Infrastructure.Interfaces.Variables;
using Bellero.Modules.Variables.ViewModels;
using Microsoft.Practices.Prism.Mvvm;
using Xceed.Wpf.Toolkit;
using Xceed.Wpf.Toolkit.Core;

namespace Bellero.Modules.Variables.Views
{
	public partial class VariableDuplicateWizardView : Window, IDuplicateWizardView, IView
	{
		public VariableDuplicateWizardView()
		{
			var tempShell = Application.Current.MainWindow as IShell;

			// The main window becomes the owner only if it is a shell that has already loaded.
			if (tempShell != null && tempShell.IsLoaded)
			{
				Owner = Application.Current.MainWindow;
			}

			InitializeComponent();
		}

		private void Wizard_Next(object sender, CancelRoutedEventArgs e)
		{
			if (sender is Wizard wizard)
			{
				// Each page's Name must parse as a VariableWizardPages value; otherwise the wizard
				// keeps its own NextPage.
				if (wizard.DataContext is VariableDuplicateWizardViewModel viewModel &&
				    Enum.TryParse(wizard.CurrentPage.Name, out VariableWizardPages currentWizardPage))
				{
					var nextPageName = viewModel.Next(currentWizardPage).ToString();

					// When the view model returns the current page, NextPage points at itself, so
					// Next stays on this page.
					if (nextPageName == wizard.CurrentPage.Name)
					{
						wizard.CurrentPage.NextPage = wizard.CurrentPage;
						return;
					}

					// First throws if no WizardPage has that name. PreviousPage is set so that
					// Back returns along the path actually taken.
					var nextPage = wizard.Items.OfType<WizardPage>().First(w => w.Name == nextPageName);
					wizard.CurrentPage.NextPage = nextPage;
					nextPage.PreviousPage = wizard.CurrentPage;
				}
			}
		}
	}
}
