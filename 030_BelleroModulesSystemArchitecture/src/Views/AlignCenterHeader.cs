/*
 * Provides an attached property that, once set on a TextBlock, centers the content of the DataGrid
 * column header containing it. The change handler only hooks the TextBlock's Loaded event, because
 * the header parent can be found only after the element is in the visual tree.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Bellero.UI.Shared.Helpers;

namespace Bellero.Modules.SystemArchitecture.Views
{
    public static class AlignCenterHeader
    {
        public static readonly DependencyProperty EnableAlignCenterHeaderProperty =
            DependencyProperty.RegisterAttached("EnableAlignCenterHeader", typeof(bool), typeof(AlignCenterHeader), new FrameworkPropertyMetadata(false, OnEnableAlignCenterHeaderChanged));

        private static void OnEnableAlignCenterHeaderChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is TextBlock textBlock)) return;

            // Removing the handler before adding it keeps a single subscription when the property
            // changes more than once.
            textBlock.Loaded -= TextBlock_Loaded;
            textBlock.Loaded += TextBlock_Loaded;
        }

        /// <summary>
        /// Make DataGridColumnHeader content horizontal alignment center.
        /// </summary>
        private static void TextBlock_Loaded(object sender, RoutedEventArgs e)
        {
            if ((sender as TextBlock) is not { } textBlock) return;

            // Unsubscribing means the alignment runs on the first load only. A TextBlock outside
            // any column header is left as it is.
            textBlock.Loaded -= TextBlock_Loaded;
            if (textBlock.FindVisualParent<DataGridColumnHeader>() is { } dataGridColumnHeader)
            {
                dataGridColumnHeader.HorizontalContentAlignment = HorizontalAlignment.Center;
            }
        }

        public static bool GetEnableAlignCenterHeader(FrameworkElement frameworkElement)
        {
            // A null element reads as the default false, and the setter likewise does nothing for
            // null.
            if (frameworkElement == null) return false;
            return (bool)frameworkElement.GetValue(EnableAlignCenterHeaderProperty);
        }

        public static void SetEnableAlignCenterHeader(FrameworkElement frameworkElement, bool value) => frameworkElement?.SetValue(EnableAlignCenterHeaderProperty, value);
    }
}
