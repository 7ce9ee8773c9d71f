// Stand-in for Xceed.Wpf.AvalonDock: the controls that show the layout's documents and tools.
using System.Windows;
using System.Windows.Controls;
using Xceed.Wpf.AvalonDock.Layout;

namespace Xceed.Wpf.AvalonDock.Controls
{
    /// <summary>The window in which a hidden tool slides out.</summary>
    public class LayoutAutoHideWindowControl : Control
    {
    }

    public class LayoutDocumentControl : Control
    {
        public LayoutContent Model { get; set; }
    }

    public class LayoutAnchorableControl : Control
    {
        public LayoutAnchorable Model { get; set; }

        public LayoutItem LayoutItem { get; set; }
    }

    /// <summary>The title bar of a tool pane.</summary>
    public class AnchorablePaneTitle : Control
    {
    }

    /// <summary>The view-side item of a layout content: whether it is active and selected.</summary>
    public class LayoutItem : FrameworkElement
    {
        public static readonly DependencyProperty IsActiveProperty =
            DependencyProperty.Register(nameof(IsActive), typeof(bool), typeof(LayoutItem), new PropertyMetadata(false, (d, e) => ((LayoutItem)d).SyncModel()));

        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register(nameof(IsSelected), typeof(bool), typeof(LayoutItem), new PropertyMetadata(false, (d, e) => ((LayoutItem)d).SyncModel()));

        public LayoutContent LayoutElement { get; set; }

        public bool IsActive
        {
            get => (bool)GetValue(IsActiveProperty);
            set => SetValue(IsActiveProperty, value);
        }

        public bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, value);
        }

        private void SyncModel()
        {
            if (LayoutElement != null)
            {
                LayoutElement.IsActive = IsActive;
                LayoutElement.IsSelected = IsSelected;
            }
        }
    }
}
