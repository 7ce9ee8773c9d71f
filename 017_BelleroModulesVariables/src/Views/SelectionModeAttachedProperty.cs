/*
 * An attached SelectionMode property that copies its value into BaseGridView.SelectionModeProperty
 * whenever the attached value changes. On any other kind of element the value is stored but
 * nothing is copied. Because the default is Extended and the callback runs only on a change,
 * setting Extended on an element that has no value yet copies nothing to the grid.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using Bellero.Core.Controls;


namespace Bellero.Modules.Variables.Views
{
    /// <summary>
    /// This is work around for issue with grid view. It failed to update selectionmode while in booknavigation mode.
    /// </summary>
    static class SelectionModeAttachedProperty
    {
        private static readonly DependencyProperty SelectionModeProperty =
            DependencyProperty.RegisterAttached("SelectionMode",
                                                typeof (DataGridSelectionMode),
                                                typeof (SelectionModeAttachedProperty),
                                                new PropertyMetadata(DataGridSelectionMode.Extended, OnSelectionModeChanged));

        static void OnSelectionModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var listview = d as BaseGridView;
            if (null == listview) return;

            // The value is written to the grid's own dependency property, so the grid's own
            // handling of that property applies.
            listview.SetValue(BaseGridView.SelectionModeProperty, (DataGridSelectionMode) e.NewValue);
        }

        public static DataGridSelectionMode GetSelectionMode(DependencyObject dp)
        {
            if (dp == null) throw new ArgumentNullException("dp");
            return (DataGridSelectionMode) dp.GetValue(SelectionModeProperty);
        }

        /// <summary>
        /// The value is typed as object. DependencyObject.SetValue rejects a value that is not a
        /// DataGridSelectionMode with an ArgumentException.
        /// </summary>
        public static void SetSelectionMode(DependencyObject dp, object value)
        {
            if (dp == null) throw new ArgumentNullException("dp");
            dp.SetValue(SelectionModeProperty, value);
        }
    }
}
