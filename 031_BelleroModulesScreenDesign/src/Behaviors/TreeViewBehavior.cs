/*
 * Adds multi-selection to a WPF TreeView by marking item containers through the
 * TreeViewMultiSelect IsItemSelected attached property. Mouse clicks and key presses pick a
 * selection routine: single click, Ctrl toggle, Shift range, Ctrl+A or Escape. Each routine marks
 * containers and then calls OnIsItemSelectedPropertyChanged, which collects the headers of marked
 * containers into a new SelectedObject collection. In the other direction, assigning
 * SelectedObject runs SelectedObjectChangedCallback, which re-marks the containers to match.
 * StartTreeViewItem is the anchor that Ctrl and Shift clicks build on. Only realized containers
 * are visited, since ContainerFromIndex returns null for items whose containers have not been
 * generated.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Media;
using Bellero.Infrastructure.Interfaces.Screens;
using Bellero.ThemesShared;
using Bellero.Utilities;
using PropertyObject = Bellero.Infrastructure.Interfaces.Screens.IPropertyObjectWithState;

namespace Bellero.Modules.ScreenDesign.Behaviors
{
	/// <summary>
	/// Has the required implementation for the multi-selection feature.
	/// </summary>
	[CoverageExclude]
	public class TreeViewBehavior : Behavior<TreeView>
	{
		/// <summary>
		/// Monitors whenever the value of [IsItemSelected] attached property of tree item is changed.
		/// </summary>
		[Bindable(true)]
		public bool PreviewSelectedChanged
		{
			get { return (bool) GetValue(PreviewSelectedChangedProperty); }
			set { SetValue(PreviewSelectedChangedProperty, value); }
		}

		/// <summary>
		/// Set to true just before, and back to false just after, the tree pushes a new
		/// SelectedObject, so anything that reads it during that assignment sees true. It binds
		/// two-way by default.
		/// </summary>
		public static readonly DependencyProperty PreviewSelectedChangedProperty =
			DependencyProperty.Register("PreviewSelectedChanged", typeof (bool),
				typeof (TreeViewBehavior), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

		/// <summary>
		/// Specifies the selected tree items from view model.
		/// </summary>
		[Bindable(true)]
		public ObservableCollection<PropertyObject> SelectedObject
		{
			get { return (ObservableCollection<PropertyObject>) GetValue(SelectedObjectProperty); }
			set { SetValue(SelectedObjectProperty, value); }
		}

		/// <summary>
		/// Replacing the collection fires SelectedObjectChangedCallback; adding to or removing from
		/// the existing collection does not. The view model must therefore assign a new collection
		/// to change the tree's selection.
		/// </summary>
		public static readonly DependencyProperty SelectedObjectProperty =
			DependencyProperty.Register("SelectedObject", typeof (ObservableCollection<PropertyObject>), typeof (TreeViewBehavior),
				new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, SelectedObjectChangedCallback));

		/// <summary>
		/// Start for multi-selection.
		/// </summary>
		[CoverageExclude]
		public TreeViewItem StartTreeViewItem
		{
			[CoverageExclude]
			get { return (TreeViewItem) GetValue(StartTreeViewItemProperty); }
			[CoverageExclude]
			set { SetValue(StartTreeViewItemProperty, value); }
		}

		/// <summary>
		/// The anchor for Ctrl and Shift clicks. Every single selection sets it. A Ctrl click sets
		/// it when there is none and the item becomes selected. A Ctrl click clears it when the
		/// selection ends up empty.
		/// </summary>
		public static readonly DependencyProperty StartTreeViewItemProperty =
			DependencyProperty.Register("StartTreeViewItem", typeof (TreeViewItem), typeof (TreeViewBehavior), new PropertyMetadata());

		/// <summary>
		/// Deselects all tree items.
		/// </summary>
		[CoverageExclude]
		private static void DeSelectAllItems(TreeView? treeView, TreeViewItem? treeViewItem)
		{
			// When a TreeView is given, treeViewItem is ignored. The recursion then passes each
			// child container as treeViewItem, which clears the whole realized subtree depth
			// first.
			if (treeView != null)
			{
				for (var i = 0; i < treeView.Items.Count; i++)
				{
					if (treeView.ItemContainerGenerator.ContainerFromIndex(i) is TreeViewItem item)
					{
						TreeViewMultiSelect.SetIsItemSelected(item, false);
						DeSelectAllItems(null, item);
					}
				}
			}
			else if (treeViewItem != null)
			{
				for (var i = 0; i < treeViewItem.Items.Count; i++)
				{
					if (treeViewItem.ItemContainerGenerator.ContainerFromIndex(i) is TreeViewItem item)
					{
						TreeViewMultiSelect.SetIsItemSelected(item, false);
						DeSelectAllItems(null, item);
					}
				}
			}
		}

		/// <summary>
		/// Finds the tree view item.
		/// </summary>
		/// <param name="dependencyObject">The dependency object.</param>
		[CoverageExclude]
		private static TreeViewItem FindTreeViewItem(DependencyObject dependencyObject)
		{
			// Walks up visual parents, starting with the object itself, so a click on a header's
			// inner element resolves to the nearest enclosing TreeViewItem. It returns null when
			// no ancestor is a TreeViewItem, which is how callers detect top-level items.
			if (dependencyObject == null)
			{
				return null;
			}

			if (dependencyObject is TreeViewItem item)
			{
				return item;
			}

			return FindTreeViewItem(VisualTreeHelper.GetParent(dependencyObject));
		}
		
		/// <summary>
		/// Gets the all items.
		/// </summary>
		[CoverageExclude]
		private static void GetAllItems(TreeView? treeView, TreeViewItem? treeViewItem, ObservableCollection<PropertyObject>? selectedItems = null, ObservableCollection<TreeViewItem>? allTreeItems = null)
		{
			// Visits realized containers in pre-order, with each parent before its children, and
			// the Shift range walk relies on that order. Either collection may be null to skip it;
			// a header that is not a PropertyObject is added as null.
			if (treeView != null)
			{
				for (int i = 0; i < treeView.Items.Count; i++)
				{
					if (treeView.ItemContainerGenerator.ContainerFromIndex(i) is TreeViewItem item)
					{
						if (selectedItems != null && TreeViewMultiSelect.GetIsItemSelected(item))
						{
							selectedItems.Add(item.Header as PropertyObject);
						}

						if (allTreeItems != null)
						{
							allTreeItems.Add(item);
						}

						GetAllItems(null, item, selectedItems, allTreeItems);
					}
				}
			}
			else if (treeViewItem != null)
			{
				for (var i = 0; i < treeViewItem.Items.Count; i++)
				{
					if (treeViewItem.ItemContainerGenerator.ContainerFromIndex(i) is TreeViewItem item)
					{
						if (selectedItems != null && TreeViewMultiSelect.GetIsItemSelected(item))
						{
							selectedItems.Add(item.Header as PropertyObject);
						}

						if (allTreeItems != null)
						{
							allTreeItems.Add(item);
						}

						GetAllItems(null, item, selectedItems, allTreeItems);
					}
				}
			}
		}

		/// <summary>
		/// Handles the Control+A keystroke.
		/// </summary>
		/// <param name="treeView">The tree view.</param>
		/// <param name="treeViewItem">The tree view item.</param>
		[CoverageExclude]
		private static void OnControlAPressed(TreeView treeView, TreeViewItem treeViewItem)
		{
			// Clears everything first, so Ctrl+A replaces the selection rather than extending it.
			DeSelectAllItems(treeView, null);
			var parentItem = FindTreeViewItem(VisualTreeHelper.GetParent(treeViewItem));

			// Focus on top-level A selects A's children. Focus on B under A selects B's children.
			// Focus on C under B under A selects C and its siblings, which are B's items.
			var items = (parentItem == null || FindTreeViewItem(VisualTreeHelper.GetParent(parentItem)) == null) ?
				treeViewItem.Items :
				parentItem.Items;

			if (items != null)
			{
				foreach (var item in items)
				{
					// Items holds data items, so SelectItem searches the whole tree for each one's
					// container; items that are not realized stay unselected.
					SelectItem(treeView, item);
				}
			}

			OnIsItemSelectedPropertyChanged(treeView);
		}

		/// <summary>
		/// Handles the Escape keystroke.
		/// </summary>
		/// <param name="treeView">The tree view.</param>
		/// <param name="treeViewItem">The tree view item.</param>
		[CoverageExclude]
		private static void OnEscapeKeyPressed(TreeView? treeView, TreeViewItem? treeViewItem)
		{
			// The first child of the first top-level item is selected unless focus is on that
			// top-level item itself or the child is not realized. A null focused item counts as
			// different from the top-level item.
			var firstGenerationTreeViewItem = treeView?.ItemContainerGenerator.ContainerFromIndex(0) as TreeViewItem;
			var secondGenerationTreeViewItem = firstGenerationTreeViewItem?.ItemContainerGenerator.ContainerFromIndex(0) as TreeViewItem;

			if (treeViewItem != firstGenerationTreeViewItem && secondGenerationTreeViewItem != null)
			{
				SelectSingleItem(treeView, secondGenerationTreeViewItem);
			}
		}

		/// <summary>
		/// Called when the value of [IsItemSelected] attached property of tree item is changed.
		/// </summary>
		/// <param name="treeView">The tree view.</param>
		[CoverageExclude]
		private static void OnIsItemSelectedPropertyChanged(TreeView? treeView)
		{
			if (treeView != null)
			{
				// The collection follows tree pre-order, not the order in which items were
				// clicked.
				var selectedItems = new ObservableCollection<PropertyObject>();

				GetAllItems(treeView, null, selectedItems);

				// Single throws unless exactly one TreeViewBehavior is attached to the tree; the
				// other routines look up the behavior the same way.
				var behavior = Interaction.GetBehaviors(treeView).Single(b => b.GetType() == typeof (TreeViewBehavior)) as TreeViewBehavior;
				if (behavior != null)
				{
					// Order matters: an unchanged selection produces no new collection, so no
					// round trip through SelectedObjectChangedCallback happens. A null
					// SelectedObject always counts as a change.
					if (behavior.SelectedObject == null || !selectedItems.SequenceEqual(behavior.SelectedObject))
					{
						// This assignment re-enters SelectedObjectChangedCallback, which finds
						// that the tree already matches and leaves the containers alone.
						behavior.PreviewSelectedChanged = true;
						behavior.SelectedObject = selectedItems;
						behavior.PreviewSelectedChanged = false;
					}
				}
			}
		}

		/// <summary>
		/// Handles the keystroke.
		/// </summary>
		[CoverageExclude]
		private static void OnKeyDown(object sender, KeyEventArgs e)
		{
			// Modifiers must match exactly, so Ctrl+Shift+A is not treated as select-all, while
			// Escape acts with any modifiers.
			if (e.Key == Key.A && Keyboard.Modifiers == ModifierKeys.Control)
			{
				var item = FindTreeViewItem(e.OriginalSource as DependencyObject);
				var treeView = sender as TreeView;

				if (item != null && treeView != null)
				{
					OnControlAPressed(treeView, item);
				}
			}
			else if (e.Key == Key.Escape)
			{
				var item = FindTreeViewItem(e.OriginalSource as DependencyObject);
				OnEscapeKeyPressed(sender as TreeView, item);
			}
		}

		/// <summary>
		/// Called when the tree view item is clicked.
		/// </summary>
		[CoverageExclude]
		private static void OnTreeViewItemClicked(object sender, MouseButtonEventArgs e)
		{
			var item = FindTreeViewItem(e.OriginalSource as DependencyObject);
			var treeView = sender as TreeView;

			if (item != null && treeView != null)
			{
				var behavior = Interaction.GetBehaviors(treeView).Single(b => b.GetType() == typeof (TreeViewBehavior))
					as TreeViewBehavior;
				// Only Ctrl alone or Shift alone enter the multi-select path, and only once an
				// anchor exists. Otherwise the click falls through to single selection, which also
				// sets the anchor.
				if (Keyboard.Modifiers == ModifierKeys.Control || Keyboard.Modifiers == ModifierKeys.Shift)
				{
					if (behavior?.StartTreeViewItem != null)
					{
						var startParent = FindTreeViewItem(VisualTreeHelper.GetParent(behavior.StartTreeViewItem));
						var clickedParent = FindTreeViewItem(VisualTreeHelper.GetParent(item));

						// Top-level items both yield null parents, which compare equal, so
						// multi-selection stays among items that share a parent.
						if (object.Equals(startParent, clickedParent))
						{
							if (Keyboard.Modifiers == ModifierKeys.Control)
							{
								SelectMultipleItemsRandomly(treeView, item);
							}
							else if (Keyboard.Modifiers == ModifierKeys.Shift)
							{
								SelectMultipleItemsContinuously(treeView, item);
							}
						}

						// A modified click on an item under a different parent returns here
						// without changing the selection.
						return;
					}
				}

				SelectSingleItem(treeView, item);
			}
		}

		/// <summary>
		/// Called when the value of [SelectedObject] dependency property is changed.
		/// </summary>
		private static void SelectedObjectChangedCallback(DependencyObject obj,
			DependencyPropertyChangedEventArgs eventArgs)
		{
			if (obj is TreeViewBehavior behavior)
			{
				TreeView? treeView = null;
				if (behavior.AssociatedObject != null)
				{
					treeView = behavior.AssociatedObject;
					if (treeView != null)
					{
						// Compares the tree's selection, in pre-order, with the new value in its
						// own order, so the same items in a different order still cause a full
						// reapply.
						var selectedPanesInTreeView = new ObservableCollection<PropertyObject>();
						GetAllItems(treeView, null, selectedPanesInTreeView);

						// A null new value, or one that is not an ICollection, leaves the tree as
						// it is.
						if (!(eventArgs.NewValue is ICollection<PropertyObject> selectedPropertyObjectsFromViewModel))
						{
							return;
						}

						if (!selectedPanesInTreeView.SequenceEqual(selectedPropertyObjectsFromViewModel))
						{
							// Clears all containers, then selects each object by searching the
							// tree; objects with no realized container are skipped.
							DeSelectAllItems(treeView, null);
							foreach (var propertyObject in selectedPropertyObjectsFromViewModel)
							{
								SelectItem(treeView, propertyObject);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Selects the provided tree item.
		/// </summary>
		/// <param name="parent">The parent tree item.</param>
		/// <param name="itemsToSelect">Provided tree item to be selected.</param>
		/// <returns>Returns
		/// true if the provided tree item is successfully selected
		/// false if the it is not found or not selected.</returns>
		[CoverageExclude]
		private static bool SelectItem(ItemsControl parent, object itemsToSelect)
		{
			// First tries a direct container of this parent. On a miss it searches each child
			// container depth first and stops at the first match.
			var ti = parent.ItemContainerGenerator.ContainerFromItem(itemsToSelect) as TreeViewItem;

			if (ti != null)
			{
				ti.BringIntoView();
				TreeViewMultiSelect.SetIsItemSelected(ti, true);

				return true;
			}

			if (parent.Items.Count > 0)
			{
				var itemContainers = parent.Items.ToItemsControlCollection(parent);
				if (itemContainers != null)
				{
					foreach (ItemsControl parentItem in itemContainers)
					{
						if (SelectItem(parentItem, itemsToSelect))
						{
							return true;
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Performs the selection of the desired tree item.
		/// </summary>
		/// <param name="treeView">The tree view.</param>
		/// <param name="treeViewItem">The tree view item.</param>
		[CoverageExclude]
		private static void SelectMultipleItemsContinuously(TreeView treeView, TreeViewItem treeViewItem)
		{
			var behavior =
				Interaction.GetBehaviors(treeView).Single(b => b.GetType() == typeof (TreeViewBehavior)) as TreeViewBehavior;
			var startItem = behavior?.StartTreeViewItem;

			if (startItem != null)
			{
				// Shift-clicking the anchor itself collapses the selection to that one item.
				if (startItem == treeViewItem)
				{
					SelectSingleItem(treeView, treeViewItem);
				}
				else
				{
					// The range follows the pre-order of all realized containers, so expanded
					// descendants between the two ends are included at any depth.
					var all = new ObservableCollection<TreeViewItem>();
					GetAllItems(treeView, null, null, all);

					DeSelectAllItems(treeView, null);

					var select = false;

					// The flag flips at each end, marking both ends and everything between. For
					// example, with order A, B, C, D, anchor B and a click on D: B is marked and
					// turns the flag on, C is marked, D is marked and turns it off, and A stays
					// clear.
					foreach (var item in all)
					{
						if (item == treeViewItem || item == startItem)
						{
							select = !select;
							TreeViewMultiSelect.SetIsItemSelected(item, true);
						}
						else if (select)
						{
							TreeViewMultiSelect.SetIsItemSelected(item, true);
						}
					}

					// The anchor is not moved, so later Shift clicks extend from the same item.
					OnIsItemSelectedPropertyChanged(treeView);
				}
			}
		}

		/// <summary>
		/// Performs the selection of the desired tree item.
		/// </summary>
		/// <param name="treeView">The tree view.</param>
		/// <param name="treeViewItem">The tree view item.</param>
		[CoverageExclude]
		private static void SelectMultipleItemsRandomly(TreeView treeView, TreeViewItem treeViewItem)
		{
			// Toggles only the clicked item and publishes at once, so SelectedObject is current
			// when the anchor is checked below.
			TreeViewMultiSelect.SetIsItemSelected(treeViewItem, !TreeViewMultiSelect.GetIsItemSelected(treeViewItem));
			OnIsItemSelectedPropertyChanged(treeView);

			var behavior = Interaction.GetBehaviors(treeView).Single(b => b.GetType() == typeof (TreeViewBehavior))
				as TreeViewBehavior;
			if (behavior == null)
			{
				return;
			}

			// An anchor is taken only when none exists and the click selected the item; an
			// existing anchor is dropped only when the selection is empty.
			if (behavior.StartTreeViewItem == null)
			{
				if (TreeViewMultiSelect.GetIsItemSelected(treeViewItem))
				{
					behavior.StartTreeViewItem = treeViewItem;
				}
			}
			else
			{
				if (behavior.SelectedObject.Count == 0)
				{
					behavior.StartTreeViewItem = null;
				}
			}
		}

		/// <summary>
		/// Selects one tree item.
		/// </summary>
		/// <param name="treeView">The tree view.</param>
		/// <param name="treeViewItem">The tree view item.</param>
		[CoverageExclude]
		private static void SelectSingleItem(TreeView treeView, TreeViewItem treeViewItem)
		{
			var behavior = Interaction.GetBehaviors(treeView).Single(b => b.GetType() == typeof (TreeViewBehavior))
				as TreeViewBehavior;
			DeSelectAllItems(treeView, null);
			TreeViewMultiSelect.SetIsItemSelected(treeViewItem, true);
			OnIsItemSelectedPropertyChanged(treeView);

			if (behavior != null)
			{
				// Single selection resets the range anchor, so a following Shift click measures
				// from this item.
				behavior.StartTreeViewItem = treeViewItem;
			}
		}

		/// <summary>
		/// Initializes the behavior.
		/// </summary>
		[CoverageExclude]
		protected override void OnAttached()
		{
			// Passing true for handledEventsToo lets clicks arrive even after an item has marked
			// them handled. Right-button presses use the same handler, so a right click also
			// selects.
			AssociatedObject.AddHandler(UIElement.MouseLeftButtonDownEvent, new MouseButtonEventHandler(OnTreeViewItemClicked), true);
			AssociatedObject.AddHandler(UIElement.MouseRightButtonDownEvent, new MouseButtonEventHandler(OnTreeViewItemClicked), true);
			AssociatedObject.AddHandler(UIElement.KeyDownEvent, new KeyEventHandler(OnKeyDown), true);
		}

		/// <summary>
		/// Disposes the behavior.
		/// </summary>
		[CoverageExclude]
		protected override void OnDetaching()
		{
			// A new delegate to the same static method compares equal, so these calls remove the
			// handlers added in OnAttached.
			AssociatedObject.RemoveHandler(UIElement.MouseLeftButtonDownEvent, new MouseButtonEventHandler(OnTreeViewItemClicked));
			AssociatedObject.RemoveHandler(UIElement.MouseRightButtonDownEvent, new MouseButtonEventHandler(OnTreeViewItemClicked));
			AssociatedObject.RemoveHandler(UIElement.KeyDownEvent, new KeyEventHandler(OnKeyDown));
		}
	}
}
