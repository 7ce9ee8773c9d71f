using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Xceed.Wpf.DataGrid;

namespace Bellero.CommonControls.DataGrid
{
    /// <summary>
    /// This is used for the Row Selection to persist when there is Item source change
    /// </summary>
    public sealed class DetailsTempleRowItemSelection
    {
        #region "Fields & Properties"

        /// <summary>
        /// DetailsTemplate Selected items
        /// </summary>
        public static readonly DependencyProperty DetailsTemplateSelectedItemProperty =
          DependencyProperty.RegisterAttached("DetailsTemplateSelectedItem", typeof(object), typeof(DetailsTempleRowItemSelection), new FrameworkPropertyMetadata(null, SelectionChange));

        #endregion
        /// <summary>
        /// This method is used to find the nearest visual parent of the given type
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="child"></param>
        public static T FindParent<T>(DependencyObject child) where T: DependencyObject
        {

            // Unlike CommonControlsHelper.FindParent, this one matches subclasses of T as well.
            var parentobj = VisualTreeHelper.GetParent(child);
            if (parentobj == null)
                return null;
            if (parentobj is T)
                return parentobj as T;
            else
                return FindParent<T>(parentobj);
        }

        #region "Methods"

        /// <summary>
        /// DetailsTemplate Selected items
        /// </summary>
        /// <param name="obj">Selected Item object</param>
        /// <returns></returns>
        public static object GetDetailsTemplateSelectedItem(DependencyObject obj)
        {
            return obj.GetValue(DetailsTemplateSelectedItemProperty);
        }

        /// <summary>
        /// This method is to store Details Template Selected Item
        /// </summary>
        /// <param name="obj">obj</param>
        /// <param name="value">Selected Item object</param>
        public static void SetDetailsTemplateSelectedItem(DependencyObject obj, object value)
        {
            obj.SetValue(DetailsTemplateSelectedItemProperty, value);
        }

        /// <summary>
        /// This method handles gridcontrol previewmousedown
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void GridControl_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var _gridControl = sender as Xceed.Wpf.DataGrid.DataGridControl;
            if (_gridControl == null)
                return;

            if (_gridControl.SelectedItem != null)
                return;

            var Source = e.OriginalSource as FrameworkElement;
            if (Source == null)
                return;
            var datarow = FindParent<DataRow>(Source);
            if (datarow == null)
                return;
        }

        /// <summary>
        /// This method handles gridcontrol selectionchanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void GridControl_SelectionChanged(object sender, DataGridSelectionChangedEventArgs e)
        {
            // Only the first selection context that added items is used, so additions in detail
            // contexts are seen here too.
            var result = e.SelectionInfos?.Where(x => x.AddedItems.Any()).FirstOrDefault();

            if (result != null)
            {
                var selectedItem = result.AddedItems.FirstOrDefault();

                if (selectedItem != null)
                {
                    var d = sender as DependencyObject;
                    var gridControl = sender as DataGridControl;
                    OnSelectionChanged(d, selectedItem, gridControl);
                }
            }
        }

        /// <summary>
        /// This method handles selectionchanged
        /// </summary>
        /// <param name="d"></param>
        /// <param name="SelectedItem"></param>
        /// <param name="gridControl"></param>
        private static void OnSelectionChanged(DependencyObject d, object SelectedItem, DataGridControl gridControl)
        {
            // The grid's own SelectedItem takes priority; the first added item is used only when
            // the grid has none.
            SetDetailsTemplateSelectedItem(d, gridControl.SelectedItem ?? SelectedItem);
        }

        /// <summary>
        /// This method handles selection is on and off
        /// </summary>
        /// <param name="d"></param>
        /// <param name="args"></param>
        private static void SelectionChange(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            var gridControl = d as DataGridControl;
            if (gridControl == null)
                return;

            // Handlers are hooked only when the attached property changes value, and the
            // remove-then-add keeps repeated changes from subscribing twice.
            gridControl.SelectionChanged -= GridControl_SelectionChanged;
            gridControl.SelectionChanged += GridControl_SelectionChanged;

            gridControl.PreviewMouseDown -= GridControl_PreviewMouseDown;
            gridControl.PreviewMouseDown += GridControl_PreviewMouseDown;
        }

        #endregion
    }
}
