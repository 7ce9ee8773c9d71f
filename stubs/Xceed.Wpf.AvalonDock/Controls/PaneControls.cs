// Stand-in for Xceed.Wpf.AvalonDock: the controls of a document pane (its tabs, their panel, the drop-down of open
// documents) and the tree searches over them.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Xceed.Wpf.AvalonDock.Layout;

namespace Xceed.Wpf.AvalonDock.Controls
{
    /// <summary>Shows a document pane: one tab per document of its model.</summary>
    public class LayoutDocumentPaneControl : TabControl
    {
        public ILayoutElement Model { get; set; }
    }

    /// <summary>The tab of one document.</summary>
    public class LayoutDocumentTabItem : Control
    {
        public LayoutContent Model { get; set; }
    }

    /// <summary>The panel that lays out a document pane's tabs in one row.</summary>
    public class DocumentPaneTabPanel : StackPanel
    {
        public DocumentPaneTabPanel()
        {
            Orientation = Orientation.Horizontal;
        }
    }

    /// <summary>A button that opens its context menu below itself.</summary>
    public class DropDownButton : ToggleButton
    {
        public ContextMenu DropDownContextMenu { get; set; }

        protected override void OnClick()
        {
            base.OnClick();
            if (DropDownContextMenu != null)
            {
                DropDownContextMenu.PlacementTarget = this;
                DropDownContextMenu.Placement = PlacementMode.Bottom;
                DropDownContextMenu.IsOpen = true;
            }
        }
    }

    public static class Extentions
    {
        /// <summary>Every element of type T in the logical tree below the given one.</summary>
        public static IEnumerable<T> FindLogicalChildren<T>(this DependencyObject parent) where T : DependencyObject
        {
            if (parent == null)
            {
                yield break;
            }

            foreach (var child in LogicalTreeHelper.GetChildren(parent))
            {
                if (child is DependencyObject dependencyObject)
                {
                    if (dependencyObject is T found)
                    {
                        yield return found;
                    }

                    foreach (var descendant in dependencyObject.FindLogicalChildren<T>())
                    {
                        yield return descendant;
                    }
                }
            }
        }

        /// <summary>Every element of type T in the visual tree below the given one.</summary>
        public static IEnumerable<T> FindVisualChildren<T>(this DependencyObject parent) where T : DependencyObject
        {
            if (parent == null)
            {
                yield break;
            }

            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                if (child is T found)
                {
                    yield return found;
                }

                foreach (var descendant in child.FindVisualChildren<T>())
                {
                    yield return descendant;
                }
            }
        }
    }
}

namespace Xceed.Wpf.AvalonDock.Controls
{
    /// <summary>Shows a group of document panes side by side.</summary>
    public class LayoutDocumentPaneGroupControl : Grid
    {
    }
}
