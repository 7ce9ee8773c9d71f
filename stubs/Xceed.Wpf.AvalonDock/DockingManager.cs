// Stand-in for Xceed.Wpf.AvalonDock: the control that holds a docking layout and tells which content is active and
// which document is being closed.
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Xceed.Wpf.AvalonDock.Controls;
using Xceed.Wpf.AvalonDock.Layout;

namespace Xceed.Wpf.AvalonDock
{
    public class DockingManager : Control
    {
        public static readonly DependencyProperty LayoutProperty =
            DependencyProperty.Register(nameof(Layout), typeof(LayoutRoot), typeof(DockingManager), new PropertyMetadata(null, OnLayoutChanged));

        public static readonly DependencyProperty ActiveContentProperty =
            DependencyProperty.Register(nameof(ActiveContent), typeof(object), typeof(DockingManager), new PropertyMetadata(null, OnActiveContentChanged));

        public static readonly DependencyProperty AutoHideWindowProperty =
            DependencyProperty.Register(nameof(AutoHideWindow), typeof(LayoutAutoHideWindowControl), typeof(DockingManager), new PropertyMetadata(null));

        public static readonly DependencyProperty LayoutUpdateStrategyProperty =
            DependencyProperty.Register(nameof(LayoutUpdateStrategy), typeof(ILayoutUpdateStrategy), typeof(DockingManager), new PropertyMetadata(null));

        public DockingManager()
        {
            Layout = new LayoutRoot();
        }

        public event EventHandler ActiveContentChanged;

        public event EventHandler<DocumentClosingEventArgs> DocumentClosing;

        public event EventHandler<DocumentClosedEventArgs> DocumentClosed;

        public LayoutRoot Layout
        {
            get => (LayoutRoot)GetValue(LayoutProperty);
            set => SetValue(LayoutProperty, value);
        }

        /// <summary>The content (not the layout element) of the active document or tool.</summary>
        public object ActiveContent
        {
            get => GetValue(ActiveContentProperty);
            set => SetValue(ActiveContentProperty, value);
        }

        /// <summary>
        /// Nothing in this stub ever sets AutoHideWindow, so it stays null. AvalonDock creates the
        /// auto-hide window itself when the manager gets its template.
        /// </summary>
        public LayoutAutoHideWindowControl AutoHideWindow
        {
            get => (LayoutAutoHideWindowControl)GetValue(AutoHideWindowProperty);
            private set => SetValue(AutoHideWindowProperty, value);
        }

        /// <summary>
        /// This class only stores the strategy. AvalonDock asks it where to place new documents and
        /// tools before it inserts them.
        /// </summary>
        public ILayoutUpdateStrategy LayoutUpdateStrategy
        {
            get => (ILayoutUpdateStrategy)GetValue(LayoutUpdateStrategyProperty);
            set => SetValue(LayoutUpdateStrategyProperty, value);
        }

        /// <summary>Closes a document unless a handler of <see cref="DocumentClosing"/> cancels it.</summary>
        public bool CloseDocument(LayoutDocument document)
        {
            var closing = new DocumentClosingEventArgs(document);
            DocumentClosing?.Invoke(this, closing);
            if (closing.Cancel)
            {
                return false;
            }

            document.Parent?.RemoveChild(document);
            if (ReferenceEquals(ActiveContent, document.Content))
            {
                ActiveContent = null;
            }

            DocumentClosed?.Invoke(this, new DocumentClosedEventArgs(document));
            return true;
        }

        private static void OnLayoutChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var manager = (DockingManager)d;
            if (e.OldValue is LayoutRoot oldLayout)
            {
                oldLayout.Manager = null;
            }

            if (e.NewValue is LayoutRoot newLayout)
            {
                newLayout.Manager = manager;
            }
        }

        private static void OnActiveContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var manager = (DockingManager)d;
            if (manager.Layout != null)
            {
                manager.Layout.ActiveContent = null;
                foreach (var content in manager.Layout.Descendents().OfType<LayoutContent>())
                {
                    content.IsActive = e.NewValue != null && ReferenceEquals(content.Content, e.NewValue);
                    if (content.IsActive)
                    {
                        manager.Layout.ActiveContent = content;
                    }
                }
            }

            manager.ActiveContentChanged?.Invoke(manager, EventArgs.Empty);
        }
    }

    public class DocumentClosingEventArgs : CancelEventArgs
    {
        public DocumentClosingEventArgs(LayoutDocument document)
        {
            Document = document;
        }

        public LayoutDocument Document { get; }
    }

    public class DocumentClosedEventArgs : EventArgs
    {
        public DocumentClosedEventArgs(LayoutDocument document)
        {
            Document = document;
        }

        public LayoutDocument Document { get; }
    }
}
