/*
 * Moves keyboard focus to one alarm group row when an editor asks for it. The attached property is
 * set on an ItemsControl that lists AlarmGroupsPropertyEditorItem.Group items. When the property
 * changes, the control looks up the generated container for the new group, scrolls that container
 * into view and focuses it. Nothing else is read or kept.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    public static class AlarmGroupPropertyItemNavigationBehavior
    {
        /// <summary>
        /// The change callback does all the work. WPF runs it only when the value actually changes,
        /// so setting the same group again does not navigate a second time.
        /// </summary>
        public static readonly DependencyProperty BindingSourceToNavigateProperty =
            DependencyProperty.RegisterAttached(
                "BindingSourceToNavigate",
                typeof(AlarmGroupsPropertyEditorItem.Group),
                typeof(AlarmGroupPropertyItemNavigationBehavior),
                new FrameworkPropertyMetadata(OnBindingSourceToNavigateChanged));

        public static AlarmGroupsPropertyEditorItem.Group GetBindingSourceToNavigate(DependencyObject d)
        {
            if (d == null)
            {
                throw new ArgumentNullException(nameof(d));
            }
            return d.GetValue(BindingSourceToNavigateProperty) as AlarmGroupsPropertyEditorItem.Group;
        }

        public static void SetBindingSourceToNavigate(DependencyObject d, AlarmGroupsPropertyEditorItem.Group value)
        {
            if (d == null)
            {
                throw new ArgumentNullException(nameof(d));
            }
            d.SetValue(BindingSourceToNavigateProperty, value);
        }

        /// <summary>
        /// Setting the property to null, or attaching it to something that is not an ItemsControl,
        /// changes the stored value but moves nothing.
        /// </summary>
        private static void OnBindingSourceToNavigateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is ItemsControl itemsControl &&
                  e.NewValue is AlarmGroupsPropertyEditorItem.Group group))
            {
                return;
            }

            // ContainerFromItem gives null when the item has no generated container yet, for
            // example when a virtualized list has not realized that row. In that case the request
            // is dropped.
            if (!(itemsControl.ItemContainerGenerator.ContainerFromItem(group) is FrameworkElement frameworkElement))
            {
                return;
            }

            // The row is scrolled into view first, so it is visible when it takes focus.
            frameworkElement.BringIntoView();
            frameworkElement.Focus();
        }
    }
}
