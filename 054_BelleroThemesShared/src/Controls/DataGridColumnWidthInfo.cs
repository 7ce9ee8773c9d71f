/*
 * Defines two attached properties for DataGrid columns, a nullable default width and a last-column
 * flag, with typed accessors that throw on a null column. Nothing here reads them; they only store
 * values for whatever code reads them.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Bellero.ThemesShared.Controls
{
    public static class DataGridColumnWidthInfo
    {
        /// <summary>
        /// Registered as double? with a null default, so an unset column reports null rather than
        /// 0.
        /// </summary>
        public static readonly DependencyProperty DefaultColumnWidthProperty =
            DependencyProperty.RegisterAttached("DefaultColumnWidth", typeof(double?),
                typeof(DataGridColumnWidthInfo), new PropertyMetadata(null));

        /// <summary>
        /// Defaults to false for columns never marked.
        /// </summary>
        public static readonly DependencyProperty IsLastColumnProperty =
            DependencyProperty.RegisterAttached("IsLastColumn", typeof(bool), typeof(DataGridColumnWidthInfo),
                new PropertyMetadata(false));

        /// <summary>
        /// The parameter type limits these accessors to DataGridColumn although any
        /// DependencyObject could hold the property; XAML finds them by the Get and Set name
        /// prefixes.
        /// </summary>
        public static double? GetDefaultColumnWidth(DataGridColumn templateColumn)
        {
            if (templateColumn == null)
            {
                throw new ArgumentNullException(nameof(templateColumn));
            }

            return (double?) templateColumn.GetValue(DefaultColumnWidthProperty);
        }

        public static void SetDefaultColumnWidth(DataGridColumn templateColumn, double? value)
        {
            if (templateColumn == null)
            {
                throw new ArgumentNullException(nameof(templateColumn));
            }

            templateColumn.SetValue(DefaultColumnWidthProperty, value);
        }

        public static bool GetIsLastColumn(DataGridColumn templateColumn)
        {
            if (templateColumn == null)
            {
                throw new ArgumentNullException(nameof(templateColumn));
            }

            return (bool) templateColumn.GetValue(IsLastColumnProperty);
        }

        public static void SetIsLastColumn(DataGridColumn templateColumn, bool value)
        {
            if (templateColumn == null)
            {
                throw new ArgumentNullException(nameof(templateColumn));
            }

            templateColumn.SetValue(IsLastColumnProperty, value);
        }
    }
}
