/*
 * A modal confirmation window showing DeleteMessage; OK sets DialogResult to true and Cancel sets
 * it to false.
 */
using System.Windows;

namespace Bellero.Modules.ScreenDesign.Dialogs
{
	/// <summary>
	/// Interaction logic for DeleteDialog.xaml
	/// </summary>
	public partial class DeleteDialog : Window
	{
		public DeleteDialog(Window parent, string message)
		{
			// The window is its own DataContext, and the message is set before InitializeComponent
			// so the XAML bindings find it when they load.
			this.DataContext = this;
			this.Owner = parent;
			this.DeleteMessage = message;
			this.InitializeComponent();
		}

		public string DeleteMessage { get; set; }

		#region " Events "

		private void OKButton_Click(object sender, RoutedEventArgs e)
		{
			this.DialogResult = true;
		}

		private void CancelButton_Click(object sender, RoutedEventArgs e)
		{
			this.DialogResult = false;
		}

		#endregion
	}
}
