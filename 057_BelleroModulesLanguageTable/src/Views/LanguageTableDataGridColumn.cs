/*
 * Grid column for one language table's text, keyed by the table's id. Its sort path and both cell
 * bindings use the indexer path "Item[<upper-case table id>]" on the row item. Display cells are
 * one-way text blocks, and edit cells are multiline editors with a localized hint that write back
 * on lost focus. Static metadata overrides give every instance a minimum width of 290 and
 * size-to-header width by default.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Bellero.Core.Controls;
using Bellero.Core.Localization;
using WPFLocalizeExtension.Providers;

namespace Bellero.Modules.LanguageTable.Views;

public class LanguageTableDataGridColumn : DataGridBoundColumn
{
	private const double ColumnWidth = 290;
	public Guid TableId { get; }

	static LanguageTableDataGridColumn()
	{
		// To Override final target for existing property.

		MinWidthProperty.OverrideMetadata(typeof(LanguageTableDataGridColumn), new FrameworkPropertyMetadata(ColumnWidth));
		WidthProperty.OverrideMetadata(typeof(LanguageTableDataGridColumn), new FrameworkPropertyMetadata(DataGridLength.SizeToHeader));
	}

	public LanguageTableDataGridColumn(Guid tableId)
	{
		TableId = tableId;
		// The invariant format and upper-case id keep the path identical under any current
		// culture.
		SortMemberPath = FormattableString.Invariant($"Item[{tableId.ToString().ToUpperInvariant()}]");
	}

	protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
	{
		var textBlock = new TextBlock
		{
			HorizontalAlignment = HorizontalAlignment.Stretch,
			VerticalAlignment = VerticalAlignment.Center,
			Uid = "LANGUAGE_NA_RD_REGIONTEXT"
		};

		textBlock.SetBinding(
			TextBlock.TextProperty,
			new Binding(SortMemberPath)
			{
				Mode = BindingMode.OneWay
			});

		return textBlock;
	}

	protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
	{
		var editTextBox = new MultilineTextEditorControl
		{
			HorizontalAlignment = HorizontalAlignment.Stretch,
			VerticalAlignment = VerticalAlignment.Stretch,
			Uid = "LANGUAGE_NA_RD_REGIONTEXT",
			VerticalContentAlignment = VerticalAlignment.Center,
			Margin = new Thickness(0),
		};

		// Points the localized binding at the editor's Message property, with its key looked up in
		// the named resource assembly.
		editTextBox.SetValue(LocalizedBinding.TargetPropertyProperty, MultilineTextEditorControl.MessageProperty);
		editTextBox.SetValue(LocalizedBinding.KeyProperty, "TBL_PROPERTYINSPECTOR_ENTER_LINE_FEED");
		editTextBox.SetValue(ResxLocalizationProvider.DefaultAssemblyProperty, "Bellero.PropertyInspector.Localization");

		editTextBox.SetBinding(
			TextBox.TextProperty,
			new Binding(SortMemberPath)
			{
				Mode = BindingMode.TwoWay,
				UpdateSourceTrigger = UpdateSourceTrigger.LostFocus,
			});

		return editTextBox;
	}

}
