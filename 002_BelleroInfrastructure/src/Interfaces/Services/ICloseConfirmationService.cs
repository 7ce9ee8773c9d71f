/*
 * Configures a WPF message box through its buttons, caption, image and text properties.
 * ConfirmationDialogRequest takes no arguments and returns a ConfirmationDialogReturnValue, so
 * these properties must be set before calling it.
 */
using Bellero.Infrastructure.Defines;
using System.Windows;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;

namespace Bellero.Infrastructure.Interfaces.Services
{
	public interface ICloseConfirmationService
	{
		#region Properties

		MessageBoxButton Buttons { get; set; }

		string Caption { get; set; }

		MessageBoxImage Images { get; set; }

		string Text { get; set; }

		#endregion

		#region Methods

		ConfirmationDialogReturnValue ConfirmationDialogRequest();

		#endregion
	}
}
