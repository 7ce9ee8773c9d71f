/*
 * Code-behind for the remove confirmation dialog; it only loads markup.
 */
using System.Windows.Controls;

namespace Bellero.Modules.LanguageTable.Views;

public partial class RemoveConfirmDialogView : UserControl
{
	public RemoveConfirmDialogView()
	{
		InitializeComponent();
	}
}
