/*
 * Shows a column's distinct values as a checkbox list and turns the user's choice into a filter
 * for that column. The column comes from the templated parent header, and the IFilterableControl
 * found from it both supplies the values and receives the result. Each time the control becomes
 * visible, Load fetches the values asynchronously, pre-checks the ones already filtered on, and
 * builds a FilterItem list used as ItemsSource. Search text narrows the Items view, and
 * _selectedCount follows the checked items in that view. Apply, clear and cancel commands pass a
 * value list (or null) to ApplyFilterToColumn and raise the bubbling CloseFilter event.
 */
namespace Bellero.ThemesShared.Controls
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using System.Windows.Input;
    using WPFLocalizeExtension.Extensions;

    public class FilterControl : ItemsControl
    {
        /// <summary>
        /// Attached to a column; holds the values the column is currently filtered on. Load reads
        /// it to pre-check items.
        /// </summary>
        public static readonly DependencyProperty FilterItemsProperty = DependencyProperty.RegisterAttached(
            "FilterItems", typeof(FilterItems), typeof(FilterControl));

        /// <summary>
        /// Set only by SetFilterItems, and only on a TreeGridViewColumn: true when the applied list
        /// has at least one entry.
        /// </summary>
        internal static readonly DependencyProperty IsFilterAppliedProperty = DependencyProperty.RegisterAttached(
            "IsFilterApplied", typeof(bool),
            typeof(FilterControl), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Defaults to true when no value has been set on the column.
        /// </summary>
        public static readonly DependencyProperty AllowFilterProperty = DependencyProperty.RegisterAttached(
            "AllowFilter",
            typeof(bool),
            typeof(FilterControl), new FrameworkPropertyMetadata(true));

        /// <summary>
        /// Raised after apply, clear and cancel. It bubbles, so an ancestor can close the surface
        /// that hosts this control.
        /// </summary>
        public static readonly RoutedEvent CloseFilterEvent = EventManager.RegisterRoutedEvent(
            "CloseFilter", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(FilterControl));

        public event RoutedEventHandler CloseFilter
        {
            add { AddHandler(CloseFilterEvent, value); }
            remove { RemoveHandler(CloseFilterEvent, value); }
        }

        public static readonly DependencyProperty SearchTextProperty = DependencyProperty.Register(
            nameof(SearchText), typeof(string), typeof(FilterControl),
            new FrameworkPropertyMetadata(null, OnSearchTextChanged));

        /// <summary>
        /// Cached by GetFilterableControl after the first successful lookup.
        /// </summary>
        private IFilterableControl _filterableControl;

        /// <summary>
        /// Number of checked items among those that pass the search filter. OnCanExecuteApplyFilter
        /// and ApplyFilter read it.
        /// </summary>
        private int _selectedCount;
        private CheckBox _selectAllCheckBox;
        private TextBox _searchTextBox;
        private List<FilterItem> _filterItems;
        /// <summary>
        /// While true, OnFilterItemSelectedChanged ignores item changes, so bulk updates don't
        /// adjust the count one item at a time.
        /// </summary>
        private bool _executingSelect;

        public string SearchText
        {
            get => (string)GetValue(SearchTextProperty);
            set => SetValue(SearchTextProperty, value);
        }

        public static FilterItems GetFilterItems(DependencyObject column) => column?.GetValue(FilterItemsProperty) as FilterItems;

        public static bool GetIsFilterApplied(DependencyObject columnHeader)
        {
            if (columnHeader == null)
            {
                throw new ArgumentNullException(nameof(columnHeader));
            }

            return (bool)columnHeader.GetValue(IsFilterAppliedProperty);
        }

        public static void SetFilterItems(DependencyObject column, FilterItems value)
        {
            if (column == null)
            {
                throw new ArgumentNullException(nameof(column));
            }

            column.SetValue(FilterItemsProperty, value);
            // IsFilterApplied is set only on a TreeGridViewColumn. A null list gives null > 0,
            // which is false.
            if (column is TreeGridViewColumn treeGridViewColumn)
            {
                treeGridViewColumn.SetValue(IsFilterAppliedProperty, value?.Count > 0);
            }
        }

        public static bool GetAllowFilter(DependencyObject column)
        {
            if (column == null)
            {
                throw new ArgumentNullException(nameof(column));
            }

            return (bool)column.GetValue(AllowFilterProperty);
        }

        public static void SetAllowFilter(DependencyObject column, bool value)
        {
            if (column == null)
            {
                throw new ArgumentNullException(nameof(column));
            }

            column.SetValue(AllowFilterProperty, value);
        }

        public DependencyObject Column
        {
            get
            {
                // Tries a DataGrid header first, then a GridView header. The result is null when
                // the templated parent is neither.
                DependencyObject column = (TemplatedParent as DataGridColumnHeader)?.Column;
                column ??= (TemplatedParent as GridViewColumnHeader)?.Column;

                return column;
            }
        }

        static FilterControl() => DefaultStyleKeyProperty.OverrideMetadata(typeof(FilterControl), new FrameworkPropertyMetadata(typeof(FilterControl)));

        public FilterControl()
        {
            CommandBindings.Add(new CommandBinding(TreeGridViewCommands.ClearFilterSearchText, OnExecuteClearSearch));
            CommandBindings.Add(new CommandBinding(TreeGridViewCommands.FilterSelection,
                OnExecuteSelectAll));
            CommandBindings.Add(new CommandBinding(TreeGridViewCommands.CloseFilter, OnExecuteCancelFilter));
            CommandBindings.Add(new CommandBinding(TreeGridViewCommands.ClearFilters, OnExecuteClearFilters, OnCanExecuteClearFilters));
            CommandBindings.Add(new CommandBinding(TreeGridViewCommands.ApplyFilter, OnExecuteApplyFilter, OnCanExecuteApplyFilter));
            // Reloads the values on every show, so each opening reflects current data and the
            // current applied filter.
            IsVisibleChanged += (_, e) =>
            {
                if ((bool)e.NewValue)
                {
                    Load();
                }
            };
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            // Marks the press as handled so it stops here instead of bubbling to the header and
            // other ancestors.
            e.Handled = true;
            base.OnMouseDown(e);
        }

        /// <summary>
        /// Apply is enabled only while at least one visible item is checked.
        /// </summary>
        private void OnCanExecuteApplyFilter(object sender, CanExecuteRoutedEventArgs e) => e.CanExecute = _selectedCount > 0;

        private void OnExecuteClearSearch(object sender, ExecutedRoutedEventArgs e) => SearchText = null;

        private void OnExecuteSelectAll(object sender, ExecutedRoutedEventArgs e) => SelectAll();

        private void OnExecuteCancelFilter(object sender, ExecutedRoutedEventArgs e)
        {
            RaiseEvent(new RoutedEventArgs(CloseFilterEvent, this));
            _filterableControl.ResetFocusAfterFilter();
        }

        private void OnExecuteApplyFilter(object sender, ExecutedRoutedEventArgs e) => ApplyAndClose(false);

        private void ApplyAndClose(bool clearFilter)
        {
            ApplyFilter(clearFilter);
            RaiseEvent(new RoutedEventArgs(CloseFilterEvent, this));
        }

        /// <summary>
        /// Clear is enabled only when the column has a non-empty applied list.
        /// </summary>
        private void OnCanExecuteClearFilters(object sender, CanExecuteRoutedEventArgs e) => e.CanExecute = GetFilterItems(Column)?.Any() == true;

        private void OnExecuteClearFilters(object sender, ExecutedRoutedEventArgs e)
        {
            // Removes the search filter first so that SelectAll reaches every item, not just the
            // ones matching the search.
            Items.Filter = null;
            SelectAll(true);
            ApplyAndClose(true);
        }

        private async void Load()
        {
            if (Column == null)
            {
                return;
            }

            if (!(GetFilterableControl() is IFilterableControl filterableControl))
            {
                return;
            }

            try
            {
                // Set before the await and reset in finally, so that creating items and assigning
                // ItemsSource don't trigger count changes.
                _executingSelect = true;
                var currentlyAppliedFilters = GetFilterItems(Column);
                // A provisional count. ApplySearchText recounts from the real items once they are
                // loaded.
                _selectedCount = currentlyAppliedFilters?.Count ?? 0;
                // Cancelled tasks and empty or null results give a null list, so the panel shows
                // nothing and ApplyFilter takes the clear path. A faulted task gives a null list
                // as well.
                _filterItems = await filterableControl.GetFilterValuesAsync(Column).ContinueWith(
                    t =>
                    {
                        if (t.IsCanceled || t.Exception != null)
                        {
                            return null;
                        }

                        if (t.Result == null || t.Result.Count == 0)
                        {
                            return null;
                        }

                        return ToFilterItems(t.Result, currentlyAppliedFilters);
                    }).ConfigureAwait(true);
                ItemsSource = _filterItems;
                ApplySearchText();
                // Focus is queued at Loaded priority so it runs after the newly shown content is
                // laid out.
                _ = _searchTextBox?.Dispatcher.InvokeAsync(_searchTextBox.Focus, System.Windows.Threading.DispatcherPriority.Loaded);
            }
            finally
            {
                _executingSelect = false;
            }
        }

        public class FilterItem : INotifyPropertyChanged
        {
            private bool _isSelected;

            public FilterItem(object value, bool isSelected)
            {
                Value = value;
                _isSelected = isSelected;
            }

            public event PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// Raises PropertyChanged only on a real change, so the owner's counter moves once per
            /// toggle.
            /// </summary>
            public bool IsSelected
            {
                get => _isSelected;
                set
                {
                    if (Equals(value, _isSelected))
                    {
                        return;
                    }

                    _isSelected = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsSelected)));
                }
            }

            public object Value { get; }
        }

        private sealed class FilterValueConverter : IValueConverter
        {
            public static readonly FilterValueConverter Instance = new FilterValueConverter();

            private static readonly char[] NewLineChars = { '\r', '\n' };

            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                // Null and empty-string values, which ToFilterItems merges into one null item,
                // display the localized blanks text.
                if (value == null || "".Equals(value))
                {
                    return LocExtension.GetLocalizedValue<string>("Bellero.PropertyInspector.Localization:LocalizedStrings:BLANKS", null, null);
                }

                // The "trim" parameter, used for the row text, drops CR and LF so that, for
                // example, "a\r\nb" shows as "ab". The tooltip binding passes no parameter and
                // keeps the line breaks.
                if (value is string text && parameter is string stringParam && "trim".Equals(stringParam, StringComparison.OrdinalIgnoreCase))
                {
                    return TrimLines(text);
                }

                return value;
            }

            private static string TrimLines(string value) => value.IndexOfAny(NewLineChars) < 0 ? value :
                value.Replace("\r", "").Replace("\n", "");

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
        }

        private sealed class ToolTipConverter : IMultiValueConverter
        {
            public static readonly ToolTipConverter Instance = new ToolTipConverter();

            public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) =>
                values is { Length: > 1 } && values[0] is bool ttIsTextTrimmed && ttIsTextTrimmed ? values[1] : null;

            public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => throw new NotSupportedException();
        }

        private List<FilterItem> ToFilterItems(ICollection<object> items, FilterItems currentFiltersApplied)
        {
            var filterItems = new List<FilterItem>(items.Count);
            var selectedCountLocal = 0;
            // With no applied filter every value starts checked. Otherwise only values in the
            // applied list start checked.
            var hasFiltersApplied = currentFiltersApplied?.Count > 0;
            var hasBlank = false;
            foreach (var item in items)
            {
                // Non-empty, non-null values each get their own item. Null and "" only set
                // hasBlank, so they collapse into one entry.
                if (item is not string { Length: 0 } && item is not null)
                {
                    FilterItem AddFilterItem()
                    {
                        var fi = new FilterItem(item, !hasFiltersApplied || currentFiltersApplied?.Contains(item) == true);
                        if (fi.IsSelected)
                        {
                            selectedCountLocal++;
                        }

                        // Subscribing here lets checkbox toggles update _selectedCount through
                        // OnFilterItemSelectedChanged.
                        fi.PropertyChanged += OnFilterItemSelectedChanged;
                        return fi;
                    }

                    filterItems.Add(AddFilterItem());
                    continue;
                }

                hasBlank = true;
            }

            // The single blanks entry is appended last with a null Value. Example: values {"A",
            // "", null, "B"} with applied {"B", null} give A unchecked, B checked, then a checked
            // null entry.
            if (hasBlank)
            {
                FilterItem AddFilterItem()
                {
                    var fi = new FilterItem(null, !hasFiltersApplied || currentFiltersApplied?.Contains(null) == true);
                    if (fi.IsSelected)
                    {
                        selectedCountLocal++;
                    }

                    fi.PropertyChanged += OnFilterItemSelectedChanged;
                    return fi;
                }

                filterItems.Add(AddFilterItem());
            }

            return filterItems;
        }

        private void OnFilterItemSelectedChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_executingSelect)
            {
                return;
            }

            // Adjusts the count by one per toggle instead of recounting. It relies on IsSelected
            // firing only on a real change.
            if (((FilterItem)sender).IsSelected)
            {
                _selectedCount++;
            }
            else
            {
                _selectedCount--;
            }

            UpdateSelectAllState();
            // Makes WPF re-evaluate CanExecute so the Apply button follows the new count.
            CommandManager.InvalidateRequerySuggested();
        }

        private void UpdateSelectAllState()
        {
            if (_selectAllCheckBox == null)
            {
                return;
            }

            // Compares against the filtered view. Example: three items match the search and one is
            // checked, so the box shows indeterminate (null). An empty view counts as all checked.
            var selectedItemCount = Items.OfType<FilterItem>().Count(x => x.IsSelected);
            if (selectedItemCount == Items.Count)
            {
                _selectAllCheckBox.IsChecked = true;
            }
            else if (selectedItemCount == 0)
            {
                _selectAllCheckBox.IsChecked = false;
            }
            else
            {
                _selectAllCheckBox.IsChecked = null;
            }
        }

        private IFilterableControl GetFilterableControl()
        {
            // Looks up the IFilterableControl with GetVisualParent from the templated parent and
            // caches the first non-null result.
            if ((_filterableControl ??= TemplatedParent?.GetVisualParent<IFilterableControl>()) == null)
            {
                return null;
            }

            return _filterableControl;
        }

        public override void OnApplyTemplate()
        {
            // Missing template parts leave these fields null. UpdateSelectAllState and the focus
            // call in Load skip in that case.
            _searchTextBox = GetTemplateChild("PART_SearchText") as TextBox;
            _selectAllCheckBox = GetTemplateChild("PART_SelectAll") as CheckBox;
            if (GetTemplateChild("PART_ResizeThumb") is Thumb thumb)
            {
                thumb.DragDelta += OnResizeDrag;
            }

            base.OnApplyTemplate();
        }

        private void OnResizeDrag(object sender, DragDeltaEventArgs e)
        {
            // Clamps the new size to the Min and Max bounds. Example: ActualWidth 200, drag +50,
            // MaxWidth 220 gives 220. Because Math.Min is applied last, MaxWidth wins if MinWidth
            // exceeds it.
            var newWidth = Math.Min(MaxWidth, Math.Max(MinWidth, ActualWidth + e.HorizontalChange));
            Width = newWidth;

            var newHeight = Math.Min(MaxHeight, Math.Max(MinHeight, ActualHeight + e.VerticalChange));
            Height = newHeight;
        }

        private void SelectAll(bool? select = null)
        {
            try
            {
                _executingSelect = true;
                // With no argument, the select-all checkbox's state, already toggled by the click,
                // decides. An indeterminate state counts as unchecked.
                select ??= _selectAllCheckBox.IsChecked == true;
                // Only items passing the search filter are changed, and the count is set to that
                // visible number to match.
                foreach (var filterItem in Items.OfType<FilterItem>())
                {
                    filterItem.IsSelected = select.Value;
                }

                _selectedCount = select.Value ? Items.Count : 0;
                UpdateSelectAllState();
            }
            finally
            {
                _executingSelect = false;
            }
        }

        private void ApplyFilter(bool clearFilter)
        {
            // Null removes the column's filter. This happens on clear, with no values, with none
            // checked, or when all are checked. Example: five values with five checked means no
            // filter is needed. Because _selectedCount counts only visible items, an active search
            // can affect this test.
            if (clearFilter || _filterItems == null || _filterItems.Count == 0 || _filterItems.Count == _selectedCount || _selectedCount == 0)
            {
                _filterableControl.ApplyFilterToColumn(Column, null);
                return;
            }

            var selectedFilterItems = new List<object>(_selectedCount);
            // Takes values from Items, so only checked items matching the current search text go
            // into the filter.
            selectedFilterItems.AddRange(Items.OfType<FilterItem>().Where(f => f.IsSelected).Select(f => f.Value));
            _filterableControl.ApplyFilterToColumn(Column, selectedFilterItems);
        }

        public static string GetFieldName(object column)
        {
            // For a DataGridColumn, SortMemberPath is used first, then the binding path of a bound
            // column. For a TreeGridViewColumn, FieldName is used. Anything else gives null.
            return column switch
            {
                DataGridColumn dataGrid => !string.IsNullOrEmpty(dataGrid.SortMemberPath) ? dataGrid.SortMemberPath : (dataGrid as DataGridBoundColumn)?.Binding is Binding binding ? binding.Path?.Path : null,
                TreeGridViewColumn treeGrid => treeGrid.FieldName,
                _ => null,
            };
        }

        private static void OnSearchTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) => ((FilterControl)d).ApplySearchText();

        private void ApplySearchText()
        {
            if (string.IsNullOrEmpty(SearchText))
            {
                if (Items.Filter != null)
                {
                    Items.Filter = null;
                }
            }
            else
            {
                // Case-insensitive substring match on the value's text. The blanks item has a null
                // Value, so null >= 0 is false and it is hidden while any search text is set.
                Items.Filter = fi => ((FilterItem)fi).Value?.ToString().IndexOf(SearchText, StringComparison.OrdinalIgnoreCase) >= 0;
            }

            // The view changed, so the count, the select-all state and the Apply button's enabled
            // state are all recomputed.
            UpdateSelectCount();
            UpdateSelectAllState();
            CommandManager.InvalidateRequerySuggested();
        }

        private void UpdateSelectCount() => _selectedCount = Items.OfType<FilterItem>().Count(x => x.IsSelected);

        /// <summary>
        /// Only CheckBox items serve as their own containers. FilterItems get the checkbox built
        /// below.
        /// </summary>
        protected override bool IsItemItsOwnContainerOverride(object item) => item is CheckBox;

        protected override DependencyObject GetContainerForItemOverride()
        {
            // ClickMode.Press toggles on mouse press. MaxWidth is capped at the primary screen
            // width.
            var checkbox = new CheckBox
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                HorizontalContentAlignment = HorizontalAlignment.Stretch,
                VerticalContentAlignment = VerticalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                MaxWidth = SystemParameters.PrimaryScreenWidth,
                ClickMode = ClickMode.Press
            };
            var tb = new TextBlockAdvanced
            {
                TextWrapping = TextWrapping.NoWrap,
                TextTrimming = TextTrimming.CharacterEllipsis
            };
            checkbox.Content = tb;
            // The two-way binding writes clicks back to IsSelected, which drives the count
            // handler.
            checkbox.SetBinding(ToggleButton.IsCheckedProperty, new Binding(nameof(FilterItem.IsSelected)) { Mode = BindingMode.TwoWay });
            var toolTipBinding = new MultiBinding { Converter = ToolTipConverter.Instance, Mode = BindingMode.OneWay };
            toolTipBinding.Bindings.Add(new Binding { Path = new PropertyPath(TextBlockAdvanced.IsTextTrimmedProperty), Mode = BindingMode.OneWay, Source = tb });
            // Value has no setter, so a one-time binding is enough. This binding is untrimmed, so
            // the tooltip shows the full text.
            toolTipBinding.Bindings.Add(new Binding(nameof(FilterItem.Value)) { Mode = BindingMode.OneTime, Converter = FilterValueConverter.Instance });
            tb.SetBinding(TextBlockAdvanced.ToolTipProperty, toolTipBinding);

            tb.SetBinding(TextBlock.TextProperty, new Binding(nameof(FilterItem.Value)) { Mode = BindingMode.OneTime, Converter = FilterValueConverter.Instance, ConverterParameter = "trim" });
            return checkbox;
        }
    }
}
