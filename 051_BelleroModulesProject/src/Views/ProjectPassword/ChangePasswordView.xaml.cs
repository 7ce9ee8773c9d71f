/*
 * WPF user control that exposes its current, new and confirmation password boxes as SecureString
 * properties through the change-password view interface. It does no comparing or validating
 * itself.
 */
using System.Security;
using System.Windows.Controls;
using Bellero.Modules.Project.ViewModels;
using Microsoft.Practices.Prism.Mvvm;

namespace Bellero.Modules.Project.Views.ProjectPassword
{
    /// <summary>
    /// Interaction logic for ChangePasswordView.xaml
    /// </summary>
	public partial class ChangePasswordView : UserControl, IView, IChangePasswordView
	{
		public ChangePasswordView()
		{
			InitializeComponent();
		}

		public SecureString Password
		{
			get { return PasswordBox.SecurePassword; }
		}

		public SecureString ConfirmPassword
		{
			// Reads the control named ConformPasswordBox, which must exist under that name in the
			// XAML.
			get { return ConformPasswordBox.SecurePassword; }
		}

		public SecureString CurrentPassword
		{
			get { return CurrentPasswordBox.SecurePassword; }
		}
	}
}
