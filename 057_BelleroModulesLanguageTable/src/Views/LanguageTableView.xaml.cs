/*
 * Code-behind for the language table grid view; it only loads markup.
 */
using Bellero.Core.Controls;

namespace Bellero.Modules.LanguageTable.Views;

public partial class LanguageTableView : BaseGridView
{
	public LanguageTableView()
	{
		InitializeComponent();
	}
}
