/*
 * Keeps the columns of nested detail grids in an Xceed DataGridControl in step with the parent
 * grid's columns, using attached properties. Setting CanSynchColumnWidth on a grid wires its
 * Loaded and Unloaded events. On load, changes to each parent column's width and visible position
 * are copied by column index into every level of detail configuration, and column chooser clicks
 * set the visibility of the matching detail columns. Setting EnableDetailsColumWidthSync on a
 * Button makes its clicks copy the parent's actual widths into the first detail configuration.
 */
namespace Bellero.ThemesShared.Helpers
{
  using System;
  using System.ComponentModel;
  using System.Linq;
  using System.Windows;
  using System.Windows.Controls;

  using Xceed.Wpf.DataGrid;

  public sealed class DataGridExtensions
  {
    #region Fields
    /// <summary>
    /// Attached to a DataGridControl: any change of the value wires the grid's Loaded and Unloaded
    /// handlers, and the callback ignores targets of other types.
    /// </summary>
    private static DependencyProperty canSynchColumnWidth = 
      DependencyProperty.RegisterAttached(
        "CanSynchColumnWidth",
        typeof(bool),
        typeof(DataGridExtensions),
        new FrameworkPropertyMetadata(false, OnCanSynchColumnWidth));

    /// <summary>
    /// Attached to a Button: a value change subscribes the button's Click to the width copy, and
    /// the callback ignores targets that are not Buttons.
    /// </summary>
    private static DependencyProperty enableDetailsColumWidthSync = 
      DependencyProperty.RegisterAttached(
        "EnableDetailsColumWidthSync",
        typeof(bool),
        typeof(DataGridExtensions),
        new FrameworkPropertyMetadata(false, OnRegisterForButtonEvents));
    #endregion

    #region Methods
    public static bool GetCanSynchColumnWidth(DependencyObject target)
    {
      return (bool)target.GetValue(canSynchColumnWidth);
    }

    public static bool GetEnableDetailsColumWidthSync(DependencyObject target)
    {
      return (bool)target.GetValue(enableDetailsColumWidthSync);
    }

    public static void SetCanSynchColumnWidth(DependencyObject target, bool value)
    {
      target.SetValue(canSynchColumnWidth, value);
    }

    public static void SetEnableDetailsColumWidthSync(DependencyObject target, bool value)
    {
      target.SetValue(enableDetailsColumWidthSync, value);
    }

    /// <summary>
    /// DataGridControl column chooser click.  This event will be called when the column chooser is clicked and columns get shown or hidden.
    /// </summary>
    /// <param name="sender">Sender object</param>
    /// <param name="e">Args for the event</param>
    private static void DataGridControl_ColumnChooserClick(object sender, RoutedEventArgs e)
    {
      var dataGrid = sender as DataGridControl;
      var column = e.OriginalSource as Column;
      // The column comes from OriginalSource, the element that raised the chooser event, and
      // nothing changes unless both casts succeed.
      if (dataGrid != null && column != null)
      {
        // Only the first level of detail configurations is updated here, and deeper nested levels
        // keep their visibility.
        foreach (DetailConfiguration childDetailConfig in dataGrid.DetailConfigurations)
        {
          // Set the visibility to match its parent.
          if (childDetailConfig.Columns.Count > column.Index && dataGrid.Columns.Count > column.Index)
          {
            // Columns are matched by position: the detail column at the parent's Index gets the
            // inverse of the parent's current Visible value.
            childDetailConfig.Columns[column.Index].Visible = !column.Visible;
          }
        }
      }
    }

    private static void OnCanSynchColumnWidth(DependencyObject target, DependencyPropertyChangedEventArgs e)
    {
      var variableDataGrid = target as DataGridControl;
      if (variableDataGrid != null)
      {
        // Removing before adding keeps exactly one subscription when the property changes more
        // than once, and removing a handler that was never added does nothing.
        variableDataGrid.Loaded -= OnDataGridControlLoaded;
        variableDataGrid.Unloaded -= OnDataGridControlUnloaded;

        variableDataGrid.Loaded += OnDataGridControlLoaded;
        variableDataGrid.Unloaded += OnDataGridControlUnloaded;
      }
    }

    private static void OnColumnVisiblePositionChanged(object sender, EventArgs e)
    {
      // The descriptor passes the changed column as sender, and a sender that is not a Column
      // becomes null, so SynchronizePropertyValue returns early.
      SynchronizePropertyValue(sender as Column, Column.VisiblePositionProperty);
    }

    private static void OnColumnWidthChanged(object sender, EventArgs e)
    {
      SynchronizePropertyValue(sender as Column, Column.WidthProperty);
    }

    private static void OnDataGridControlLoaded(object sender, RoutedEventArgs e)
    {
      var variableDataGrid = sender as DataGridControl;
      if (variableDataGrid != null)
      {
        // Hook up the columns the user is allowed to show/hide.
        XceedDataGridCustomEvents.RemoveColumnChooserClickHandler(variableDataGrid, DataGridControl_ColumnChooserClick);
        XceedDataGridCustomEvents.AddColumnChooserClickHandler(variableDataGrid, DataGridControl_ColumnChooserClick);

        // The descriptors are reused for every column, and they hold value-changed handlers until
        // those are removed, so Unloaded detaches them.
        var widthChanged = DependencyPropertyDescriptor.FromProperty(Column.WidthProperty, typeof(Column));
        var visiblePositionChanged = DependencyPropertyDescriptor.FromProperty(Column.VisiblePositionProperty, typeof(Column));
        // Only columns present at load time are watched, so a column added later gets no sync
        // until the next Loaded.
        foreach (var columnBase in variableDataGrid.Columns)
        {
          var column = columnBase as Column;
          if (column != null)
          {
            widthChanged.RemoveValueChanged(column, OnColumnWidthChanged);
            widthChanged.AddValueChanged(column, OnColumnWidthChanged);

            visiblePositionChanged.RemoveValueChanged(column, OnColumnVisiblePositionChanged);
            visiblePositionChanged.AddValueChanged(column, OnColumnVisiblePositionChanged);
          }
        }
      }
    }

    private static void OnDataGridControlUnloaded(object sender, RoutedEventArgs e)
    {
      var variableDataGrid = sender as DataGridControl;
      if (variableDataGrid != null)
      {
        XceedDataGridCustomEvents.RemoveColumnChooserClickHandler(variableDataGrid, DataGridControl_ColumnChooserClick);

        var widthChanged = DependencyPropertyDescriptor.FromProperty(Column.WidthProperty, typeof(Column));
        var visiblePositionChanged = DependencyPropertyDescriptor.FromProperty(Column.VisiblePositionProperty, typeof(Column));
        foreach (var columnBase in variableDataGrid.Columns)
        {
          var column = columnBase as Column;
          if (column != null)
          {
            visiblePositionChanged.RemoveValueChanged(column, OnColumnVisiblePositionChanged);
            // The width handler is removed from the column looked up by FieldName, which is the
            // same object when field names are unique.
            widthChanged.RemoveValueChanged(variableDataGrid.Columns[column.FieldName], OnColumnWidthChanged);
          }
        }
      }
    }

    private static void OnDetailsButtonClick(object sender, RoutedEventArgs e)
    {
      // The method stops when the button has no context, the context has no owning grid, or there
      // is no detail configuration.
      var dataGridContext = DataGridControl.GetDataGridContext(sender as DependencyObject);
      if (dataGridContext == null || dataGridContext.DataGridControl == null || dataGridContext.DetailConfigurations == null || dataGridContext.DetailConfigurations.Count == 0)
      {
        return;
      }

      // Only the first detail configuration receives the widths, and any others are left
      // unchanged.
      var childDetailConfiguration = dataGridContext.DetailConfigurations[0];
      if (childDetailConfiguration == null)
      {
        return;
      }

      SetupColumnWidth(dataGridContext.DataGridControl, childDetailConfiguration);
    }

    /// <summary>
    /// Walks the nested detail configurations depth first, and each level copies from the top-level
    /// grid's column, not from the level above. With a parent column at index 2 and width 120,
    /// every nested column at index 2 becomes 120. A branch stops where a child has too few
    /// columns.
    /// </summary>
    private static void OnRecursiveColumnWidthChanged(Column column, DataGridControl dataGridControl, DetailConfiguration detailConfig, DependencyProperty property)
    {
      foreach (DetailConfiguration childDetailConfiguration in detailConfig.DetailConfigurations)
      {
        // If there is a child, we cascade down the columns.
        if (childDetailConfiguration.Columns.Count > 0 && childDetailConfiguration.Columns.Count > column.Index && dataGridControl.Columns.Count > column.Index)
        {
          childDetailConfiguration.Columns[column.Index].SetValue(property, dataGridControl.Columns[column.Index].GetValue(property));
          OnRecursiveColumnWidthChanged(column, dataGridControl, childDetailConfiguration, property);
        }
      }
    }

    /// <summary>
    /// Register to our 'details' button and listen for clicks.  We need this from the details grid.
    /// </summary>
    /// <param name="target">Target component</param>
    /// <param name="e">Event args</param>
    private static void OnRegisterForButtonEvents(DependencyObject target, DependencyPropertyChangedEventArgs e)
    {
      var btn = target as Button;
      if (btn != null)
      {
        btn.Click -= OnDetailsButtonClick;
        btn.Click += OnDetailsButtonClick;
      }
    }

    private static void SetupColumnWidth(DataGridControl variableDataGrid, DetailConfiguration childDetailConfiguration)
    {
      if (variableDataGrid == null || childDetailConfiguration == null)
      {
        return;
      }

      // The loop runs to the parent's column count, and the check below also stops at the detail's
      // count, so only indexes present in both grids are touched.
      var tmpAvailWidth = variableDataGrid.Columns.Count;
      for (var i = 0; i < tmpAvailWidth; i++)
      {
        if (childDetailConfiguration.Columns.Count > i && variableDataGrid.Columns.Count > i)
        {
          var col = childDetailConfiguration.Columns[i];
          // Columns are paired by index, but the lookup uses FieldName: if the field is visible in
          // the parent, the detail column takes that parent column's rendered ActualWidth, and
          // otherwise it is hidden.
          if (variableDataGrid.VisibleColumns.Any(vc => vc.FieldName.Equals(col.FieldName)))
          {
            col.Width = variableDataGrid.Columns[col.FieldName].ActualWidth;
          }
          else
          {
            col.Visible = false;
          }
        }
      }
    }

    /// <summary>
    /// Copies one property from the changed column into the column at the same index in each
    /// first-level detail configuration, then recurses into the deeper levels.
    /// </summary>
    private static void SynchronizePropertyValue(Column column, DependencyProperty property)
    {
      var dataGridControl = column?.DataGridControl;
      if (column == null || dataGridControl == null || dataGridControl.DetailConfigurations == null || dataGridControl.DetailConfigurations.Count == 0)
      {
        return;
      }

      // Cascade down details dataGridControl column changes.
      foreach (DetailConfiguration details in dataGridControl.DetailConfigurations)
      {
        if (details.Columns.Count > column.Index && dataGridControl.Columns.Count > column.Index)
        {
          details.Columns[column.Index].SetValue(property, dataGridControl.Columns[column.Index].GetValue(property));
          OnRecursiveColumnWidthChanged(column, dataGridControl, details, property);
        }
      }
    }
    #endregion
  }
}
