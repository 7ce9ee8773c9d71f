/*
 * Turns raw mouse and keyboard input on a WPF TreeView into selection changes on the bound
 * IUniverseItem models and into single-click and double-click commands. A left mouse press is
 * traced up the visual tree to its TreeViewItem. A plain click selects one item, Ctrl toggles
 * items and Shift selects a range, and both modified clicks only work among items at the same
 * depth, with _startTreeViewItem as the shared anchor. A plain click also starts a timer set to
 * the system double-click time, and the single-click command runs only if that timer elapses
 * without a second press on the same item. Releasing Up or Down and pressing Ctrl+A feed the same
 * selection helpers.
 */
using Bellero.DomainLayer.Interface.Models.Universe;
using Bellero.Infrastructure.Events;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Universe;
using Bellero.Utilities;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Media;
using System.Windows.Threading;

namespace Bellero.Modules.Project.Behaviors
{
    public class TreeViewClickBehavior : Behavior<TreeView>
    {
        #region Fields
        /// <summary>
        /// Command run with the last clicked item when the TreeView raises MouseDoubleClick; it
        /// replaces the pending single-click command.
        /// </summary>
        public static readonly DependencyProperty DoubleClickCommandProperty =
            DependencyProperty.Register(nameof(DoubleClickCommand), typeof(ICommand),
                                        typeof(TreeViewClickBehavior));

        /// <summary>
        /// Attached bool, false by default, read and written on any element through
        /// GetIsItemSelected and SetIsItemSelected; nothing else in this class reads it.
        /// </summary>
        public static readonly DependencyProperty IsItemSelectedProperty =
            DependencyProperty.RegisterAttached("IsItemSelected", typeof(bool),
                                                typeof(TreeViewClickBehavior), new UIPropertyMetadata(false));

        /// <summary>
        /// The constructor gives each behavior its own collection, which a binding on
        /// SelectedItems replaces.
        /// </summary>
        public static readonly DependencyProperty SelectedItemsProperty =
            DependencyProperty.Register(nameof(SelectedItems), typeof(ObservableCollection<IUniverseItem>),
                typeof(TreeViewClickBehavior),
                new UIPropertyMetadata(new ObservableCollection<IUniverseItem>()));

        /// <summary>
        /// Command run with the last clicked item once the double-click interval passes without a
        /// second press on it, or at once after Up or Down arrow navigation.
        /// </summary>
        public static readonly DependencyProperty SingleClickCommandProperty =
            DependencyProperty.Register(nameof(SingleClickCommand), typeof(ICommand),
                                        typeof(TreeViewClickBehavior));

        /// <summary>
        /// Item under the press that started the timer; a later press counts as the second half of
        /// a double click only if it hits this same item.
        /// </summary>
        private object _clickedItem;
        private IEventAggregator _eventAggregator;
        /// <summary>
        /// Parameter handed to both click commands; it is set on each plain mouse press and on
        /// arrow-key navigation.
        /// </summary>
        private object _selectedItem;
        /// <summary>
        /// Anchor for Shift ranges, Ctrl toggles and Ctrl+A; a clicked item must share its depth
        /// for multi-select to go ahead.
        /// </summary>
        private IUniverseItem _startTreeViewItem;
        /// <summary>
        /// Runs only between a plain click and either its expiry or a matching second click.
        /// </summary>
        private DispatcherTimer _timer;
        #endregion

        #region Constructors
        public TreeViewClickBehavior()
        {
            this.SetValue(SelectedItemsProperty, new ObservableCollection<IUniverseItem>());
            this._timer = new DispatcherTimer();
            this._timer.IsEnabled = false;
            // The interval is in milliseconds from the system setting: with a 500 ms double-click
            // time, the single-click command fires 500 ms after the press.
            this._timer.Interval = new TimeSpan(0, 0, 0, 0, System.Windows.Forms.SystemInformation.DoubleClickTime);
            // Expiry means no second press on the same item arrived, so the click counts as
            // single.
            this._timer.Tick += (s, args) =>
            {
                this._timer.Stop();
                this._clickedItem = null;
                this.InvokeClickCommand(this.SingleClickCommand);
            };

            // The container is looked up as an application resource; if it is missing, the
            // aggregator stays null.
            var container = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
            this._eventAggregator = container?.Resolve<IEventAggregator>();
        }

        #endregion Constructors

        #region Properties

        public ICommand DoubleClickCommand
        {
            get { return (ICommand)this.GetValue(DoubleClickCommandProperty); }
            set { this.SetValue(DoubleClickCommandProperty, value); }
        }

        public ObservableCollection<IUniverseItem> SelectedItems
        {
            get { return (ObservableCollection<IUniverseItem>)GetValue(SelectedItemsProperty); }
            set { SetValue(SelectedItemsProperty, value); }
        }

        public ICommand SingleClickCommand
        {
            get { return (ICommand)this.GetValue(SingleClickCommandProperty); }
            set { this.SetValue(SingleClickCommandProperty, value); }
        }

        #endregion Properties

        #region Methods

        public static bool GetIsItemSelected(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsItemSelectedProperty);
        }

        public static void SetIsItemSelected(DependencyObject obj, bool value)
        {
            obj.SetValue(IsItemSelectedProperty, value);
        }

        protected override void OnAttached()
        {
            // Removing each handler before adding it keeps a repeated attach from subscribing
            // twice.
            this.AssociatedObject.PreviewMouseLeftButtonDown -= this.OnPreviewMouseLeftButtonDown;
            this.AssociatedObject.PreviewMouseLeftButtonDown += this.OnPreviewMouseLeftButtonDown;
            this.AssociatedObject.KeyDown -= this.OnKeyboardKeyDown;
            this.AssociatedObject.KeyDown += this.OnKeyboardKeyDown;
            this.AssociatedObject.MouseDoubleClick -= this.OnMouseDoubleClick;
            this.AssociatedObject.MouseDoubleClick += this.OnMouseDoubleClick;
            this.AssociatedObject.PreviewKeyUp -= this.OnPreviewKeyboardKeyUp;
            this.AssociatedObject.PreviewKeyUp += this.OnPreviewKeyboardKeyUp;
        }

        protected override void OnDetaching()
        {
            this.AssociatedObject.PreviewMouseLeftButtonDown -= this.OnPreviewMouseLeftButtonDown;
            this.AssociatedObject.KeyDown -= this.OnKeyboardKeyDown;
            this.AssociatedObject.PreviewKeyUp -= this.OnPreviewKeyboardKeyUp;
            this.AssociatedObject.MouseDoubleClick -= this.OnMouseDoubleClick;
        }

        /// <summary>
        /// Walks both items' ancestors upward in lockstep and returns true as soon as the two
        /// ancestors at the same distance coincide, which puts both items at the same depth below
        /// that ancestor. Example: two grandchildren under different parents of one root differ at
        /// the parent step but match at the root, giving true. An item without a parent, or
        /// ancestor chains that end before matching, give false.
        /// </summary>
        private bool AreTreeViewItemsOnSameLevel(IUniverseItem item1, IUniverseItem item2)
        {
            IUniverseItem parent1 = item1.UniverseParent;
            IUniverseItem parent2 = item2.UniverseParent;

            if (parent1 != null && parent2 != null && parent1.Equals(parent2))
                return true;
            while (parent1 != null && parent2 != null)
            {
                parent1 = parent1.UniverseParent;
                parent2 = parent2.UniverseParent;

                if (parent1 != null && parent2 != null && parent1.Equals(parent2))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Clears IsSelected on the given item and every descendant, depth first; only items that
        /// are currently selected are written.
        /// </summary>
        private void DeselectAllItems(IUniverseItem rootUniverseItem)
        {
            if (rootUniverseItem == null)
                return;

            if (rootUniverseItem.IsSelected)
                rootUniverseItem.IsSelected = false;
            if (rootUniverseItem.Children != null)
            {
                foreach (var subNode in rootUniverseItem.Children)
                {
                    this.DeselectAllItems(subNode);
                }
            }
        }

        [CoverageExcludeAttribute]
        private TreeViewItem FindTreeViewItem(DependencyObject dependencyObject)
        {
            if (dependencyObject == null)
                return null;
            if (dependencyObject is TreeViewItem treeViewItem)
                return treeViewItem;
            var parent = VisualTreeHelper.GetParent(dependencyObject);
            if (parent != null)
                return this.FindTreeViewItem(parent);

            return null;
        }

        [CoverageExcludeAttribute]
        private void HandleMultipleSelectBehaviour(TreeView treeView, IUniverseItem clickedUniverseItem, RoutedEventArgs e)
        {
            if (treeView == null || clickedUniverseItem == null)
                return;

            if (Keyboard.Modifiers == ModifierKeys.Control || Keyboard.Modifiers == ModifierKeys.Shift)
            {
                // With no anchor yet, the first item already in SelectedItems becomes the anchor,
                // or else the clicked item.
                if (this._startTreeViewItem == null)
                {
                    this._startTreeViewItem = (this.SelectedItems != null && this.SelectedItems.Count() > 0) ?
                                              this.SelectedItems.First() : clickedUniverseItem;
                }
                if (this._startTreeViewItem != null
                    && clickedUniverseItem != null && this.AreTreeViewItemsOnSameLevel(this._startTreeViewItem, clickedUniverseItem))
                {
                    if (Keyboard.Modifiers == ModifierKeys.Control)
                    {
                        this.SelectMultipleItemsRandomly(treeView, clickedUniverseItem);
                    }
                    else if (Keyboard.Modifiers == ModifierKeys.Shift)
                    {
                        this.SelectMultipleItemsContinuously(treeView, clickedUniverseItem, e);
                    }
                }
                else
                {
                    // Marking the preview event handled stops the TreeView from acting on a click
                    // at a different depth, so the selection stays as it was.
                    e.Handled = true;
                }
            }
            else
            {
                this.SelectSingleItem(treeView, clickedUniverseItem);
            }

            // Listeners are told that delete and copy/paste availability may have changed after
            // the selection was processed.
            this._eventAggregator.GetEvent<DeleteUpdateEvent>().Publish("CanExecuteChanged");
            this._eventAggregator.GetEvent<CopyPasteUpdateEvent>().Publish("CanExecuteChanged");
        }

        [CoverageExcludeAttribute]
        private void HandleSelectAllBehaviour(TreeView treeView, RoutedEventArgs e)
        {
            var startItemParent = this._startTreeViewItem?.UniverseParent;
            if (startItemParent != null && startItemParent.Children != null)
            {
                var firstItem = startItemParent.Children[0];
                var lastItem = startItemParent.Children[startItemParent.Children.Count - 1];
                if (firstItem != null && lastItem != null)
                {
                    this._startTreeViewItem = firstItem;
                    this.SelectMultipleItemsContinuously(treeView, lastItem, e);
                }
            }
        }

        /// <summary>
        /// Passes the item recorded on the last press or arrow key to CanExecute and Execute; a
        /// null command or one that cannot execute is skipped.
        /// </summary>
        private void InvokeClickCommand(ICommand command)
        {
            if (command != null && command.CanExecute(this._selectedItem))
            {
                command.Execute(this._selectedItem);
            }
        }

        private void OnKeyboardKeyDown(object sender, KeyEventArgs e)
        {
            // Select-all happens only when Ctrl is the sole modifier and A is held.
            if (Keyboard.Modifiers == ModifierKeys.Control && Keyboard.IsKeyDown(Key.A))
            {
                this.HandleSelectAllBehaviour(sender as TreeView, e);
            }
        }

        private void OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var clickedItem = (sender as TreeView)?.SelectedItem;
            // Stopping the timer here keeps the single-click command from also firing for the
            // first half of the double click.
            this._timer.Stop();
            this._clickedItem = null;
            this.InvokeClickCommand(this.DoubleClickCommand);
        }

        [CoverageExcludeAttribute]
        private void OnPreviewKeyboardKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Up || e.Key == Key.Down)
            {
                if (sender is TreeView senderTreeView
                    && senderTreeView.DataContext is IUniverseItemViewModel
                    && senderTreeView.SelectedItem is IUniverseItem senderTreeViewItem)
                {
                    this._selectedItem = senderTreeViewItem;
                    SelectSingleItem(senderTreeView, senderTreeViewItem);
                    this.InvokeClickCommand(this.SingleClickCommand);
                }
            }
        }

        [CoverageExcludeAttribute]
        private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is TreeView treeView && treeView.DataContext is IUniverseItemViewModel && e.OriginalSource is DependencyObject dependencyObject)
            {
                var treeViewItem = this.FindTreeViewItem(dependencyObject);
                if (treeViewItem != null)
                {
                    this.HandleMultipleSelectBehaviour(treeView, treeViewItem.DataContext as IUniverseItem, e);
                    // Only plain clicks take part in click-command timing; modified clicks just
                    // change the selection.
                    if (Keyboard.Modifiers != ModifierKeys.Control && Keyboard.Modifiers != ModifierKeys.Shift)
                    {
                        this._selectedItem = treeViewItem.DataContext as IUniverseItem;
                        // The first press starts the timer, and a second press on the same item
                        // before expiry stops it, so only MouseDoubleClick runs a command. A
                        // second press on another item leaves the timer running, and the
                        // single-click command later uses the newer item.
                        if (!this._timer.IsEnabled)
                        {
                            this._clickedItem = this._selectedItem;
                            this._timer.Start();
                        }
                        else if (this._selectedItem == this._clickedItem)
                        {
                            this._timer.Stop();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds the given item and then each descendant to the collection when it is selected, in
        /// depth-first order starting at that item.
        /// </summary>
        private void PrepareSelectedItems(IUniverseItem rootUniverseItem, ObservableCollection<IUniverseItem> itemCollection)
        {
            if (rootUniverseItem == null)
                return;

            if (rootUniverseItem.IsSelected)
                itemCollection.Add(rootUniverseItem);

            if (rootUniverseItem.Children != null)
            {
                foreach (var subNode in rootUniverseItem.Children)
                {
                    this.PrepareSelectedItems(subNode, itemCollection);
                }
            }
        }

        [CoverageExcludeAttribute]
        private void SelectMultipleItemsContinuously(TreeView treeView, IUniverseItem treeViewItem, RoutedEventArgs e)
        {
            var startItemParent = this._startTreeViewItem.UniverseParent;
            if (this._startTreeViewItem != null
                && startItemParent != null)
            {
                if (this._startTreeViewItem == treeViewItem)
                {
                    this.SelectSingleItem(treeView, treeViewItem);
                }
                else if (startItemParent != treeViewItem.UniverseParent)
                {
                    e.Handled = true;
                }
                else
                {
                    var viewModel = treeView.DataContext as IUniverseItemViewModel;
                    this.DeselectAllItems(viewModel?.RootUniverseItem);
                    bool found = false;
                    this.SelectedItems.Clear();
                    if (startItemParent.Children != null)
                    {
                        foreach (var childItem in startItemParent.Children)
                        {
                            // found flips at each endpoint, so it is true only between them,
                            // whichever endpoint comes first. Example: children A, B, C, D with
                            // anchor D and clicked B: B sets true and is added, C is added, and D
                            // sets false and is added, giving B, C, D.
                            if (childItem == this._startTreeViewItem || childItem == treeViewItem)
                            {
                                found = !found;
                                childItem.IsSelected = true;
                                this.SelectedItems.Add(childItem);
                            }
                            else if (found)
                            {
                                childItem.IsSelected = true;
                                this.SelectedItems.Add(childItem);
                            }
                        }
                    }
                }
            }
        }

        [CoverageExcludeAttribute]
        private void SelectMultipleItemsRandomly(TreeView treeView, IUniverseItem treeViewItem)
        {
            if (treeViewItem.IsSelected && this.SelectedItems.Count == 1)
                return;

            treeViewItem.IsSelected = !treeViewItem.IsSelected;
            if (treeViewItem.IsSelected)
            {
                this.SelectedItems.Add(treeViewItem);
            }
            else
            {
                if (this.SelectedItems.Contains(treeViewItem))
                    this.SelectedItems.Remove(treeViewItem);
            }
            // When no anchor exists, the first item toggled on becomes the anchor; the anchor is
            // dropped once SelectedItems is empty.
            if (this._startTreeViewItem == null)
            {
                if (treeViewItem.IsSelected)
                    this._startTreeViewItem = treeViewItem;
            }
            else if (this.SelectedItems.Count == 0)
            {
                this._startTreeViewItem = null;
            }
        }

        [CoverageExcludeAttribute]
        private void SelectSingleItem(TreeView treeView, IUniverseItem treeViewItem)
        {
            var viewModel = treeView.DataContext as IUniverseItemViewModel;
            this.DeselectAllItems(viewModel?.RootUniverseItem);
            treeViewItem.IsSelected = true;
            this.SelectedItems.Clear();
            this.SelectedItems.Add(treeViewItem);
            if (treeViewItem.UniverseParent != null)
                this._startTreeViewItem = treeViewItem;
        }

        #endregion Methods
    }
}
