/*
 * Code-behind for the language binding selector grid that keeps the text column's sort path in
 * step with the language region combo box. At construction and on every selection change, a
 * selected language table sets the path to its upper-case id string; anything else clears it.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using Bellero.Core.Controls;
using Domain.Core.LanguageManagement;

namespace Bellero.Modules.LanguageTable.Views;

public partial class LanguageBindingSelectorView : BaseGridView
{
	public LanguageBindingSelectorView()
	{
		InitializeComponent();

		ApplySortMemberPath();
	}

	[SuppressMessage("ReSharper", "PossibleNullReferenceException")]
	[SuppressMessage("ReSharper", "AssignNullToNotNullAttribute")]
	private void LanguageRegionsComboBoxOnSelectionChanged(object sender, SelectionChangedEventArgs e)
	{
		ApplySortMemberPath();
	}

	[SuppressMessage("ReSharper", "PossibleNullReferenceException")]
	[SuppressMessage("ReSharper", "AssignNullToNotNullAttribute")]
	private void ApplySortMemberPath()
	{
		// Returns early while TextColumn is not yet available, leaving the sort path untouched.
		if (TextColumn is null)
		{
			return;
		}

		if (LanguageRegionsComboBox.SelectedItem is Domain.Core.LanguageManagement.LanguageTable table)
		{
			TextColumn.SortMemberPath = table.UniqueId.ToString().ToUpperInvariant();
		}
		else
		{
			TextColumn.SortMemberPath = null;
		}
	}
}
