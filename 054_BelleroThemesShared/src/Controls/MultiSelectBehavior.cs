/*
 * Keeps a bindable IList in step with the selection of the ListBox or other MultiSelector it is
 * attached to, in both directions. Initialize runs on attach and whenever SelectedItems is
 * replaced. It subscribes to the control's SelectionChanged and seeds one side from the other. If
 * the list raises collection-change notifications, it subscribes to those as well.
 * OnObjectSelectionChanged copies control-side changes into the list, and
 * OnSourceCollectionChanged copies list-side changes into the control. The shared _isSelecting
 * flag stops each copy from echoing back through the other side's event.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Microsoft.Xaml.Behaviors;
using Bellero.Shared.Extensions;

namespace Bellero.ThemesShared.Controls
{
    /// <summary>
    /// Allows multi-selection on a ListBox.
    /// </summary>
    public class MultiSelectBehavior : Behavior<Selector>
    {
        /// <summary>
        /// Replacing this list unhooks the old one and reruns Initialize; before the behavior is
        /// attached Initialize returns at once and OnAttached does the work later.
        /// </summary>
        public static readonly DependencyProperty SelectedItemsProperty =
            DependencyProperty.Register("SelectedItems", typeof(IList), typeof(MultiSelectBehavior),
                                      new PropertyMetadata(OnSelectedItemsChanged));

        /// <summary>
        /// Gets or sets the selected items.
        /// </summary>
        /// <value>The selected items.</value>
        public IList SelectedItems {
            get { return (IList)GetValue(SelectedItemsProperty); }
            set { SetValue(SelectedItemsProperty, value); }
        }

        protected override void OnAttached()
        {
            Initialize();
            base.OnAttached();
        }

        private void Initialize()
        {
            if ((AssociatedObject == null)) return;

            // Removing before adding keeps a single subscription when Initialize runs again for a
            // new list.
            AssociatedObject.SelectionChanged -= OnObjectSelectionChanged;

            AssociatedObject.SelectionChanged += OnObjectSelectionChanged;

            // A non-empty list wins and is pushed into the control; an empty one is filled from
            // the control's current selection.
            if (SelectedItems?.Count > 0)
            {
                CopyFromSource();
            }
            else
            {
                CopyFromTarget();
            }

            var source = SelectedItems as INotifyCollectionChanged;
            if (source != null)
            {
                source.CollectionChanged -= OnSourceCollectionChanged;
                source.CollectionChanged += OnSourceCollectionChanged;
            }


        }

        protected override void OnDetaching()
        {
            AssociatedObject.SelectionChanged -= OnObjectSelectionChanged;
            var source = SelectedItems as INotifyCollectionChanged;
            if (source != null)
            {
                source.CollectionChanged -= OnSourceCollectionChanged;
            }

            base.OnDetaching();
        }

        private void CopyFromSource()
        {
            if (SelectedItems == null) return;

            try
            {
                // Adding to the control raises SelectionChanged, which OnObjectSelectionChanged
                // ignores while this flag is set. Controls that are neither MultiSelector nor
                // ListBox are left untouched.
                if (_isSelecting) return;
                _isSelecting = true;

                switch (AssociatedObject)
                {
                    case MultiSelector list:
                        list.SelectedItems.AddRange(SelectedItems);
                        return;
                    case ListBox list:
                        list.SelectedItems.AddRange(SelectedItems);
                        return;
                }
            }
            finally
            {
                _isSelecting = false;
            }
        }

        private void CopyFromTarget()
        {
            if (SelectedItems == null) return;

            try
            {
                if (_isSelecting) return;
                _isSelecting = true;

                // Clearing first makes the list end as a copy of the control's selection rather
                // than a merge.
                if (SelectedItems.Count > 0) SelectedItems.Clear();

                switch (AssociatedObject)
                {
                    case MultiSelector list:
                        SelectedItems.AddRange(list.SelectedItems);
                        return;
                    case ListBox list:
                        SelectedItems.AddRange(list.SelectedItems);
                        return;
                }
            }
            finally
            {
                _isSelecting = false;
            }
        }

        private static void OnSelectedItemsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var behavior = (MultiSelectBehavior)d;
            behavior.OnSelectedItemsChanged(e);
        }

        private void OnSelectedItemsChanged(DependencyPropertyChangedEventArgs e)
        {
            var oldValue = e.OldValue as INotifyCollectionChanged;
            if (oldValue != null)
                oldValue.CollectionChanged -= OnSourceCollectionChanged;

            Initialize();
        }

        private void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_isSelecting) return;
            try
            {
                _isSelecting = true;
                
                IList target;
                switch (AssociatedObject)
                {
                    case MultiSelector multiSelector:
                        target = multiSelector.SelectedItems;
                        break;
                    case ListBox listBox:
                        target = listBox.SelectedItems;
                        break;
                    default:
                        return;
                }

                // Reset carries no item lists, so the control's selection is emptied instead.
                // Other actions apply their deltas: a Replace of A by B adds B and then removes A.
                if (e.Action == NotifyCollectionChangedAction.Reset)
                    if (target.Count > 0) target.Clear();

                if (e.NewItems != null)
                {
                    foreach (var item in e.NewItems)
                    {
                        target.Add(item);
                    }
                }

                if (e.OldItems == null) return;

                foreach (var item in e.OldItems)
                {
                    target.Remove(item);
                }
            }
            finally
            {
                _isSelecting = false;
            }
        }

        void OnObjectSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_isSelecting) return;
            if (SelectedItems == null) return;

            try
            {
                _isSelecting = true;

                // DataGrid rebuilds the whole list from its SelectedItems instead of applying the
                // deltas, and returns before Handled is set, so its event keeps bubbling.
                if (AssociatedObject is DataGrid grid)
                {
                    if (SelectedItems.Count > 0)
                        SelectedItems.Clear();
                    foreach (var item in grid.SelectedItems)
                    {
                        SelectedItems.Add(item);
                    }

                    return;
                }

                if (e.AddedItems != null)
                    foreach (var item in e.AddedItems)
                        SelectedItems.Add(item);

                if (e.RemovedItems != null)
                    foreach (var item in e.RemovedItems)
                        SelectedItems.Remove(item);

                // Marks the event handled so ancestors listening for SelectionChanged do not
                // receive it.
                e.Handled = true;
            }
            finally
            {
                _isSelecting = false;
            }
        }

        /// <summary>
        /// True while one side is being copied into the other; the copy methods and both change
        /// handlers check it first.
        /// </summary>
        private bool _isSelecting;
    }
}
