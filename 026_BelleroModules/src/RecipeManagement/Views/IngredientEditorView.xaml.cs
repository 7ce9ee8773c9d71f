/*
 * Code-behind for the ingredient grid view, plus a converter that maps recipe boolean text to a
 * selector index and back.
 */
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;
using Bellero.Core.Controls;
using Bellero.Modules.RecipeManagement.Helpers;
using Bellero.ThemesShared.Controls;
using Domain.Core.Common;
using Domain.Core.RecipeManagement;

namespace Bellero.Modules.RecipeManagement.Views
{
	public partial class IngredientEditorView : BaseGridView
	{
		/// <summary>
		/// The last scheduled visible-column check, kept so that a newer column change can abort it
		/// before it runs.
		/// </summary>
		private DispatcherOperation _columnCountCheckOperation;

		public IngredientEditorView()
		{
			InitializeComponent();
			DataGrid.Columns.CollectionChanged += OnColumnsCollectionChanged;
		}

		private void OnColumnsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (_columnCountCheckOperation?.Status == DispatcherOperationStatus.Pending)
			{
				_columnCountCheckOperation.Abort();
			}

			// Recounts at Loaded priority so that a burst of column changes produces a single
			// count. Deferred scrolling turns on above 32 visible columns: 33 visible enables it,
			// 32 disables it.
			_columnCountCheckOperation = Dispatcher.InvokeAsync(() => ScrollViewer.SetIsDeferredScrollingEnabled(DataGrid, DataGrid.Columns.Count(c => c.Visibility == Visibility.Visible) > 32), DispatcherPriority.Loaded);
		}
	}

	public class RecipeBoolValueToIndexConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is string stringValue && IngredientHelper.TryParseToBool(stringValue, out var boolValue))
			{
				return boolValue ? 1 : 0;
			}

			// Null, non-string or unparsable values give -1.
			return -1;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return PrimitiveValueConverter.TryConvert(value, out bool boolValue) ? boolValue : null;
		}
	}
}
