/*
 * Tree view item for the tool chest that adds category, root node, items-container and
 * favourite-button template properties for styling, and replaces the usual mouse behaviour. A left
 * press on a non-category tool element raises DragDropBegin with its data and an adjusted start
 * point. Any press toggles selection and a left press also toggles expansion, while mouse up and
 * double click are swallowed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Bellero.Modules.ScreenDesign.ViewModels;

namespace Bellero.Modules.ScreenDesign.Views
{
    public class ToolChestTreeViewItem : TreeViewItem
    {
        /// <summary>
        /// ToolChestTreeView reads this to tell category headers from tool entries; it defaults to
        /// false like the other flags.
        /// </summary>
        public static readonly DependencyProperty IsCategoryProperty = DependencyProperty.Register(
            nameof(IsCategory), typeof(bool), typeof(ToolChestTreeViewItem),
            new FrameworkPropertyMetadata(false));
        public static readonly DependencyProperty IsRootNodeProperty = DependencyProperty.Register(
            nameof(IsRootNode), typeof(bool), typeof(ToolChestTreeViewItem),
            new FrameworkPropertyMetadata(false));
        public static readonly DependencyProperty IsItemsContainerProperty = DependencyProperty.Register(
            nameof(IsItemsContainer), typeof(bool), typeof(ToolChestTreeViewItem),
            new FrameworkPropertyMetadata(false));
        public static readonly DependencyProperty FavoriteButtonTemplateProperty = DependencyProperty.Register(
            nameof(FavoriteButtonTemplate), typeof(DataTemplate), typeof(ToolChestTreeViewItem));
        
        static ToolChestTreeViewItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(ToolChestTreeViewItem),
                new FrameworkPropertyMetadata(
                    typeof(ToolChestTreeViewItem)));
        }

        public bool IsCategory
        {
            get => (bool)GetValue(IsCategoryProperty);
            set => SetValue(IsCategoryProperty, value);
        }

        public bool IsRootNode
        {
            get => (bool)GetValue(IsRootNodeProperty);
            // Settable only within this assembly; ToolChestTreeView sets it on the top-level
            // containers it creates.
            internal set => SetValue(IsRootNodeProperty, value);
        }

        public bool IsItemsContainer
        {
            get => (bool)GetValue(IsItemsContainerProperty);
            set => SetValue(IsItemsContainerProperty, value);
        }

        public DataTemplate FavoriteButtonTemplate 
        {
            get => (DataTemplate)GetValue(FavoriteButtonTemplateProperty);
            set => SetValue(FavoriteButtonTemplateProperty, value);
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            bool isCategory = IsCategory;
            
            // Only non-category items whose DataContext is a ToolChestElementBase start a drag.
            if (isCategory || !(DataContext is ToolChestElementBase))
            {
                return;
            }

            Point mousePosition = e.GetPosition(this);
            // Reduce it to 90% to avoid initial jumping of the adorner.
            mousePosition.X *= 0.9;
            mousePosition.Y *= 0.9;
            // Example: a press at (20,10) becomes (18,9) after scaling and (21,12) after the
            // offset.
            mousePosition.Offset(3, 3);

            // The item itself is the Source, and the routed event is the tree's bubbling
            // DragDropBegin.
            var dragDropBeginEventArgs = new DragDropBeginEventArgs(
                DataContext, mousePosition)
            {
                RoutedEvent = ToolChestTreeView.DragDropBeginEvent,
                Source = this
            };
            RaiseEvent(dragDropBeginEventArgs);
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            // Nested containers are plain items, so IsRootNode stays false below the top level.
            return new ToolChestTreeViewItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is ToolChestTreeViewItem;
        }

        /// <summary>
        /// Skip handling double click, as it no longer expands collapses, instead we need to handle
        /// it further up in the visual tree in the mouse up event.
        /// </summary>
        /// <param name="e">Event Data.</param>
        protected override void OnMouseDoubleClick(MouseButtonEventArgs e) => e.Handled = true;

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            // Expansion toggles only while the left button is down, but selection flips on any
            // button before the base handler runs.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                IsExpanded = !IsExpanded;    
            }

            IsSelected = !IsSelected; // Multi-select has this control as the parent, so here is the best location.
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            e.Handled = true; // Treeview will handle on double click command
            base.OnMouseUp(e);
        }
    }
}
