/*
 * Declares a direct routed event, owned by DataGridControl, for column chooser clicks. The helpers
 * attach or detach handlers on any UIElement and do nothing for other objects.
 */
namespace Bellero.ThemesShared
{
  using System.Windows;

  using Xceed.Wpf.DataGrid;

  public static class XceedDataGridCustomEvents
  {
    #region Fields
    /// <summary>
    /// Direct routing runs only the handlers on the element that raises the event, and the event
    /// does not travel through its ancestors.
    /// </summary>
    public static readonly RoutedEvent ColumnChooserClickEvent = 
      EventManager.RegisterRoutedEvent("ColumnChooserClick", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(DataGridControl));
    #endregion

    #region Methods
    public static void AddColumnChooserClickHandler(DependencyObject d, RoutedEventHandler handler)
    {
      var uie = d as UIElement;
      if (uie == null) return;
      uie.AddHandler(ColumnChooserClickEvent, handler);
    }

    public static void RemoveColumnChooserClickHandler(DependencyObject d, RoutedEventHandler handler)
    {
      var uie = d as UIElement;
      if (uie == null) return;
      uie.RemoveHandler(ColumnChooserClickEvent, handler);
    }
    #endregion
  }
}
