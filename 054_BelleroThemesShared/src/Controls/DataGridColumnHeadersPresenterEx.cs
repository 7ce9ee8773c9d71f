/*
 * A column headers presenter that ties each generated header to its column's filter state. Once
 * the base has prepared a header container, two one-way bindings are attached. One mirrors the
 * column's AllowFilter value onto the header. The other converts the column's FilterItems into
 * IsFilterApplied on the header. Headers without a column, such as the filler header, are left
 * alone.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Bellero.ThemesShared.Controls
{
	public class DataGridColumnHeadersPresenterEx : DataGridColumnHeadersPresenter
	{
		/// <inheritdoc />
		protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
		{
			base.PrepareContainerForItemOverride(element, item);

			// Containers that are not DataGridColumnHeader, or headers whose Column is null, get
			// no bindings, since both bindings use the column as their source.
			if (!(element is DataGridColumnHeader container))
				return;

			var dataGridColumn = container.Column;
			if (dataGridColumn == null)
				return;

			ApplyFilterConfiguration(container);
		}

		private static void ApplyFilterConfiguration(DataGridColumnHeader container)
		{
			var binding = new Binding
			{
				Path = new PropertyPath(FilterControl.AllowFilterProperty),
				Mode = BindingMode.OneWay,
				Source = container.Column
			};
			container.SetBinding(FilterControl.AllowFilterProperty, binding);

			binding = new Binding
			{
				Path = new PropertyPath(FilterControl.FilterItemsProperty),
				Mode = BindingMode.OneWay,
				Source = container.Column,
				Converter = new FilterItemsToBooleanConverter()
			};
			// The target is IsFilterApplied, not FilterItems, so the header only sees a true or
			// false flag derived from the collection.
			container.SetBinding(FilterControl.IsFilterAppliedProperty, binding);
		}

		private sealed class FilterItemsToBooleanConverter : IValueConverter
		{
			/// <summary>
			/// A collection with 2 entries gives true; an empty collection gives false; null or a
			/// non-ICollection value gives null, because the lifted comparison yields null.
			/// </summary>
			public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
				(value as ICollection)?.Count > 0;

			public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
				throw new NotSupportedException();
		}
	}
}
