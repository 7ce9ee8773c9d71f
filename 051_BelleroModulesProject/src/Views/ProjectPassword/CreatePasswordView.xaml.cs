/*
 * WPF user control that exposes its password and confirmation boxes as SecureString properties
 * through the create-password view interface. It does no comparing or validating itself.
 */
using System.Security;
using System.Windows.Controls;
using Bellero.Modules.Project.ViewModels;
using Microsoft.Practices.Prism.Mvvm;

namespace Bellero.Modules.Project.Views.ProjectPassword
{
    /// <summary>
    /// Interaction logic for CreatePasswordView.xaml
    /// </summary>
	public partial class CreatePasswordView : UserControl, IView, ICreatePasswordView
	{
		public CreatePasswordView()
		{
			InitializeComponent();
		}

		public SecureString Password
		{
			get { return PasswordBox.SecurePassword; }
		}

		public SecureString ConfirmPassword
		{
			get { return ConfirmPasswordBox.SecurePassword; }
		}
	}
}
