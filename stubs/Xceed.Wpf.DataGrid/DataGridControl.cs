// Stand-in for Xceed.Wpf.DataGrid.DataGridControl and its context, rows and cells (outside library, not served by
// NuGet): a grid showing one row per item and one cell per visible column; it keeps the current item and column,
// the selected items, which items have their details expanded, and lets a cell be edited.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/datagrid", "Xceed.Wpf.DataGrid")]
[assembly: XmlnsPrefix("http://schemas.xceed.com/wpf/xaml/datagrid", "xcdg")]

namespace Xceed.Wpf.DataGrid
{
    public partial class DataGridSelectionChangedEventArgs : EventArgs
    {
        public DataGridSelectionChangedEventArgs(IList addedItems, IList removedItems)
        {
            AddedItems = addedItems;
            RemovedItems = removedItems;
        }

        public IList AddedItems { get; }

        public IList RemovedItems { get; }
    }

    /// <summary>A level of a grid: the grid itself (master) with its columns, details, selection and current item.</summary>
    public partial class DataGridContext
    {
        internal DataGridContext(DataGridControl dataGridControl)
        {
            DataGridControl = dataGridControl;
        }

        public DataGridControl DataGridControl { get; }

        public ColumnCollection Columns => DataGridControl.Columns;

        public IEnumerable<ColumnBase> VisibleColumns => DataGridControl.VisibleColumns;

        public DetailConfigurationCollection DetailConfigurations => DataGridControl.DetailConfigurations;

        public IList SelectedItems => DataGridControl.SelectedItems;

        public object CurrentItem
        {
            get => DataGridControl.CurrentItem;
            set => DataGridControl.CurrentItem = value;
        }

        public ColumnBase CurrentColumn
        {
            get => DataGridControl.CurrentColumn;
            set => DataGridControl.CurrentColumn = value;
        }

        public DependencyObject GetContainerFromItem(object item) => DataGridControl.GetContainerFromItem(item);
    }

    public partial class DataGridControl : ItemsControl
    {
        public static readonly DependencyProperty CurrentItemProperty = DependencyProperty.Register(
            "CurrentItem", typeof(object), typeof(DataGridControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty CurrentColumnProperty = DependencyProperty.Register(
            "CurrentColumn", typeof(ColumnBase), typeof(DataGridControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(
            "SelectedItem", typeof(object), typeof(DataGridControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedItemChanged));

        public static readonly DependencyProperty ReadOnlyProperty = DependencyProperty.Register(
            "ReadOnly", typeof(bool), typeof(DataGridControl), new PropertyMetadata(false));

        /// <summary>The context of the level an element belongs to (inherited down the rows and cells).</summary>
        public static readonly DependencyProperty DataGridContextProperty = DependencyProperty.RegisterAttached(
            "DataGridContext", typeof(DataGridContext), typeof(DataGridControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

        private readonly ObservableCollection<object> selectedItems = new ObservableCollection<object>();
        private readonly HashSet<object> expandedItems = new HashSet<object>();
        private bool syncingSelection;

        public DataGridControl()
        {
            Columns = new ColumnCollection(this);
            DetailConfigurations = new DetailConfigurationCollection();
            SetValue(DataGridContextProperty, new DataGridContext(this));
            selectedItems.CollectionChanged += OnSelectedItemsChanged;
        }

        public event EventHandler<DataGridSelectionChangedEventArgs> SelectionChanged;

        public ColumnCollection Columns { get; }

        /// <summary>The visible columns in the order they are shown.</summary>
        public IEnumerable<ColumnBase> VisibleColumns => Columns.Where(c => c.Visible).OrderBy(c => c.VisiblePosition).ThenBy(c => c.Index).ToList();

        public DetailConfigurationCollection DetailConfigurations { get; }

        public bool HasDetails => DetailConfigurations.Count > 0;

        public object CurrentItem
        {
            get => GetValue(CurrentItemProperty);
            set => SetValue(CurrentItemProperty, value);
        }

        public ColumnBase CurrentColumn
        {
            get => (ColumnBase)GetValue(CurrentColumnProperty);
            set => SetValue(CurrentColumnProperty, value);
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public IList SelectedItems => selectedItems;

        public bool ReadOnly
        {
            get => (bool)GetValue(ReadOnlyProperty);
            set => SetValue(ReadOnlyProperty, value);
        }

        public static DataGridContext GetDataGridContext(DependencyObject obj) => obj == null ? null : (DataGridContext)obj.GetValue(DataGridContextProperty);

        public DependencyObject GetContainerFromItem(object item) => item == null ? null : ItemContainerGenerator.ContainerFromItem(item);

        public object GetItemFromContainer(DependencyObject container) => ItemContainerGenerator.ItemFromContainer(container);

        public bool AreDetailsExpanded(object dataItem) => dataItem != null && expandedItems.Contains(dataItem);

        public void ExpandDetails(object dataItem)
        {
            // Only the item is recorded here and the row's flag is set; this stub shows no detail
            // rows, whereas the Xceed grid creates and shows the rows of the detail levels for an
            // expanded item.
            if (dataItem != null && HasDetails && expandedItems.Add(dataItem))
            {
                (GetContainerFromItem(dataItem) as DataRow)?.SetExpanded(true);
            }
        }

        public void CollapseDetails(object dataItem)
        {
            if (dataItem != null && expandedItems.Remove(dataItem))
            {
                (GetContainerFromItem(dataItem) as DataRow)?.SetExpanded(false);
            }
        }

        protected override bool IsItemItsOwnContainerOverride(object item) => item is DataRow;

        protected override DependencyObject GetContainerForItemOverride() => new DataRow();

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            if (element is DataRow row)
            {
                row.Prepare(this, item);
                row.SetExpanded(AreDetailsExpanded(item));
            }
        }

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            if (e.OldItems != null)
            {
                foreach (var item in e.OldItems)
                {
                    expandedItems.Remove(item);
                    selectedItems.Remove(item);
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                expandedItems.RemoveWhere(i => !Items.Contains(i));
                foreach (var item in selectedItems.Where(i => !Items.Contains(i)).ToList())
                {
                    selectedItems.Remove(item);
                }
            }
        }

        internal void OnRowClicked(DataRow row, ColumnBase column)
        {
            var item = row.DataContext;
            CurrentItem = item;
            if (column != null)
            {
                CurrentColumn = column;
            }

            // Ctrl is the only modifier handled here: Ctrl toggles the clicked item, and any other
            // click selects it alone, so Shift gives no range of items as it does in the Xceed
            // grid.
            if ((Keyboard.Modifiers & ModifierKeys.Control) != 0)
            {
                if (!selectedItems.Remove(item))
                {
                    selectedItems.Add(item);
                }
            }
            else
            {
                SelectedItem = item;
            }
        }

        private static void OnSelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var grid = (DataGridControl)d;
            if (grid.syncingSelection)
            {
                return;
            }

            grid.syncingSelection = true;
            try
            {
                grid.selectedItems.Clear();
                if (e.NewValue != null)
                {
                    grid.selectedItems.Add(e.NewValue);
                }
            }
            finally
            {
                grid.syncingSelection = false;
            }
        }

        private void OnSelectedItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (var row in Items.Cast<object>().Select(i => GetContainerFromItem(i)).OfType<DataRow>())
            {
                row.IsSelected = selectedItems.Contains(row.DataContext);
            }

            if (!syncingSelection)
            {
                syncingSelection = true;
                try
                {
                    SelectedItem = selectedItems.FirstOrDefault();
                }
                finally
                {
                    syncingSelection = false;
                }
            }

            // When SelectedItem replaces the selection, the Clear raises a Reset whose OldItems is
            // null. That is followed by a separate Add, so one change raises two events and
            // reports no removed items, whereas the Xceed grid lists the deselected items.
            SelectionChanged?.Invoke(this, new DataGridSelectionChangedEventArgs(
                e.NewItems ?? Array.Empty<object>(), e.OldItems ?? Array.Empty<object>()));
        }
    }

    /// <summary>The cells of a row, by column index or field name.</summary>
    public partial class CellCollection : ReadOnlyCollection<DataCell>
    {
        internal CellCollection(IList<DataCell> cells)
            : base(cells)
        {
        }

        public DataCell this[string fieldName] => this.FirstOrDefault(c => c.FieldName == fieldName);
    }

    /// <summary>A row of the grid; the control its editors look up to end the row's edit.</summary>
    public abstract class Row : ContentControl
    {
        public abstract void EndEdit();
    }

    /// <summary>The row of one item: a cell per visible column.</summary>
    public class DataRow : Row
    {
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register(
            "IsSelected", typeof(bool), typeof(DataRow), new PropertyMetadata(false));

        private readonly StackPanel panel = new StackPanel { Orientation = Orientation.Horizontal };
        private DataGridControl grid;

        public DataRow()
        {
            Content = panel;
            Cells = new CellCollection(new List<DataCell>());
        }

        public CellCollection Cells { get; private set; }

        public bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, value);
        }

        public bool IsBeingEdited => Cells.Any(c => c.IsBeingEdited);

        /// <summary>Whether the details of the row's item are shown.</summary>
        public bool AreDetailsExpanded { get; private set; }

        public void BeginEdit()
        {
            var cell = grid?.CurrentColumn == null ? Cells.FirstOrDefault(c => !c.ReadOnly) : Cells[grid.CurrentColumn.FieldName];
            cell?.BeginEdit();
        }

        public override void EndEdit()
        {
            foreach (var cell in Cells.Where(c => c.IsBeingEdited))
            {
                cell.EndEdit();
            }
        }

        public void CancelEdit()
        {
            foreach (var cell in Cells.Where(c => c.IsBeingEdited))
            {
                cell.CancelEdit();
            }
        }

        internal void Prepare(DataGridControl owner, object item)
        {
            grid = owner;
            DataContext = item;
            panel.Children.Clear();
            var cells = new List<DataCell>();
            foreach (var column in owner.VisibleColumns)
            {
                var cell = new DataCell(this, column);
                cells.Add(cell);
                panel.Children.Add(cell);
            }

            Cells = new CellCollection(cells);
            IsSelected = owner.SelectedItems.Contains(item);
        }

        internal void SetExpanded(bool expanded)
        {
            AreDetailsExpanded = expanded;
        }

        internal void OnCellClicked(DataCell cell)
        {
            grid?.OnRowClicked(this, cell.ParentColumn);
        }
    }

    /// <summary>The cell showing one field of a row's item; while edited it shows a text box bound to the field.</summary>
    public class DataCell : ContentControl
    {
        private object valueBeforeEdit;

        public DataCell()
        {
        }

        internal DataCell(DataRow row, ColumnBase column)
        {
            ParentRow = row;
            ParentColumn = column;
            FieldName = column.FieldName;
            SetBinding(WidthProperty, new Binding(nameof(ColumnBase.ActualWidth)) { Source = column });
            ShowValue();
        }

        public string FieldName { get; }

        public ColumnBase ParentColumn { get; }

        public DataRow ParentRow { get; }

        public bool IsBeingEdited { get; private set; }

        public bool ReadOnly => ParentColumn == null || ParentColumn.ReadOnly || (ParentColumn.DataGridControl?.ReadOnly ?? false) || string.IsNullOrEmpty(FieldName);

        public void BeginEdit()
        {
            if (IsBeingEdited || ReadOnly)
            {
                return;
            }

            valueBeforeEdit = ReadValue();
            // Every cell is edited here in a plain text box bound to the field, whatever the
            // field's type; the Xceed grid uses the column's cell editor, or a default editor
            // chosen for the data type.
            var editor = new TextBox();
            editor.SetBinding(TextBox.TextProperty, new Binding(FieldName) { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.Explicit });
            Content = editor;
            ContentTemplate = null;
            IsBeingEdited = true;
            editor.Focus();
        }

        public void EndEdit()
        {
            if (!IsBeingEdited)
            {
                return;
            }

            (Content as TextBox)?.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
            IsBeingEdited = false;
            ShowValue();
        }

        public void CancelEdit()
        {
            if (!IsBeingEdited)
            {
                return;
            }

            IsBeingEdited = false;
            ShowValue();
            valueBeforeEdit = null;
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            ParentRow?.OnCellClicked(this);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Key == Key.Enter && IsBeingEdited)
            {
                EndEdit();
                e.Handled = true;
            }
            else if (e.Key == Key.Escape && IsBeingEdited)
            {
                CancelEdit();
                e.Handled = true;
            }
        }

        private void ShowValue()
        {
            ContentTemplate = ParentColumn?.CellContentTemplate ?? ParentColumn?.CellContentTemplateSelector?.SelectTemplate(Content, this);
            if (string.IsNullOrEmpty(FieldName))
            {
                Content = null;
                return;
            }

            SetBinding(ContentProperty, new Binding(FieldName) { Mode = BindingMode.OneWay });
        }

        private object ReadValue()
        {
            var item = DataContext;
            return item?.GetType().GetProperty(FieldName)?.GetValue(item);
        }
    }

    /// <summary>The filter control of a column's header.</summary>
    public class AutoFilterControl : Control
    {
    }
}
