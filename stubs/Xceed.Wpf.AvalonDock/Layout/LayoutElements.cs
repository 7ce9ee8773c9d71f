// Stand-in for Xceed.Wpf.AvalonDock: the layout tree (root, panels, panes, documents and tool contents).
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Controls;

namespace Xceed.Wpf.AvalonDock.Layout
{
    /// <summary>
    /// Keeps the docking layout as a tree in which each element knows its container: inserting into
    /// a group's Children sets the child's parent and first takes it out of any other container,
    /// removal clears the parent, an anchorable keeps the container it was removed from, Root walks
    /// parents up to a LayoutRoot, and Descendents lists the tree depth first from a snapshot of
    /// each children list.
    /// </summary>
    public interface ILayoutElement
    {
        ILayoutContainer Parent { get; }

        LayoutRoot Root { get; }
    }

    public interface ILayoutContainer : ILayoutElement
    {
        IEnumerable<ILayoutElement> Children { get; }

        void RemoveChild(ILayoutElement element);
    }

    public abstract class LayoutElement : ILayoutElement
    {
        private ILayoutContainer _parent;

        public ILayoutContainer Parent
        {
            get => _parent;
            internal set
            {
                if (_parent != null && value == null)
                {
                    OnRemovedFrom(_parent);
                }

                _parent = value;
            }
        }

        /// <summary>The root above this element, or null while it is not in a layout.</summary>
        public LayoutRoot Root
        {
            get
            {
                ILayoutElement element = this;
                while (element.Parent != null)
                {
                    element = element.Parent;
                }

                return element as LayoutRoot;
            }
        }

        internal virtual void OnRemovedFrom(ILayoutContainer container)
        {
        }
    }

    /// <summary>A container whose children collection keeps each child's parent.</summary>
    public abstract class LayoutGroup<T> : LayoutElement, ILayoutContainer where T : class, ILayoutElement
    {
        protected LayoutGroup()
        {
            Children = new ObservableCollection<T>();
            Children.CollectionChanged += OnChildrenChanged;
        }

        public ObservableCollection<T> Children { get; }

        IEnumerable<ILayoutElement> ILayoutContainer.Children => Children;

        public void InsertChildAt(int index, T element) => Children.Insert(index, element);

        public void MoveChild(int oldIndex, int newIndex) => Children.Move(oldIndex, newIndex);

        public void RemoveChild(ILayoutElement element)
        {
            if (element is T child)
            {
                Children.Remove(child);
            }
        }

        private void OnChildrenChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (var child in e.OldItems.OfType<LayoutElement>())
                {
                    child.Parent = null;
                }
            }

            if (e.NewItems != null)
            {
                foreach (var child in e.NewItems.OfType<LayoutElement>())
                {
                    // An element lives in one container: adding it elsewhere takes it out of the old one.
                    if (child.Parent != null && !ReferenceEquals(child.Parent, this))
                    {
                        child.Parent.RemoveChild(child);
                    }

                    child.Parent = this;
                }
            }
        }
    }

    /// <summary>A row or column of panes.</summary>
    public class LayoutPanel : LayoutGroup<LayoutElement>
    {
        public LayoutPanel()
        {
        }

        public LayoutPanel(LayoutElement firstChild)
        {
            Children.Add(firstChild);
        }

        public Orientation Orientation { get; set; }
    }

    public class LayoutAnchorablePane : LayoutGroup<LayoutAnchorable>
    {
        public string Name { get; set; }
    }

    public class LayoutDocumentPane : LayoutGroup<LayoutContent>
    {
        public string Name { get; set; }

        /// <summary>Whether the user may drag the pane's tabs into another order.</summary>
        public bool CanRepositionItems { get; set; } = true;
    }

    /// <summary>The tools hidden at one side of the window.</summary>
    public class LayoutAnchorGroup : LayoutGroup<LayoutAnchorable>
    {
    }

    public abstract class LayoutContent : LayoutElement
    {
        public object Content { get; set; }

        public string ContentId { get; set; }

        public string Title { get; set; }

        /// <summary>
        /// A plain property in this stub: setting it raises no change notice and leaves
        /// Root.ActiveContent as it was, whereas in AvalonDock making a content active also makes
        /// it the root's ActiveContent.
        /// </summary>
        public bool IsActive { get; set; }

        public bool IsSelected { get; set; }
    }

    public class LayoutDocument : LayoutContent
    {
    }

    /// <summary>A tool pane's content; it remembers the container it was last taken out of.</summary>
    public class LayoutAnchorable : LayoutContent
    {
        internal ILayoutContainer PreviousContainer { get; set; }

        internal override void OnRemovedFrom(ILayoutContainer container)
        {
            PreviousContainer = container;
        }
    }

    /// <summary>The top of a docking manager's layout: its root panel.</summary>
    public class LayoutRoot : LayoutElement, ILayoutContainer
    {
        private LayoutPanel _rootPanel;

        public LayoutRoot()
        {
            RootPanel = new LayoutPanel(new LayoutDocumentPane());
        }

        public LayoutPanel RootPanel
        {
            get => _rootPanel;
            set
            {
                if (_rootPanel != null)
                {
                    _rootPanel.Parent = null;
                }

                _rootPanel = value;
                if (_rootPanel != null)
                {
                    _rootPanel.Parent = this;
                }
            }
        }

        public DockingManager Manager { get; internal set; }

        /// <summary>The document or tool of this layout that is active, or null.</summary>
        public LayoutContent ActiveContent { get; internal set; }

        /// <summary>
        /// In this stub only the root panel is a child, while AvalonDock's root also yields its
        /// side groups, floating windows and hidden anchorables.
        /// </summary>
        public IEnumerable<ILayoutElement> Children
        {
            get
            {
                if (RootPanel != null)
                {
                    yield return RootPanel;
                }
            }
        }

        public void RemoveChild(ILayoutElement element)
        {
            if (ReferenceEquals(element, RootPanel))
            {
                RootPanel = null;
            }
        }
    }

    public static class LayoutElementExtensions
    {
        /// <summary>Every element below the given one, depth first.</summary>
        public static IEnumerable<ILayoutElement> Descendents(this ILayoutElement element)
        {
            if (element is ILayoutContainer container)
            {
                foreach (var child in container.Children.ToList())
                {
                    yield return child;
                    foreach (var descendent in child.Descendents())
                    {
                        yield return descendent;
                    }
                }
            }
        }
    }

    /// <summary>Lets the application place new documents and tools in the layout itself.</summary>
    public interface ILayoutUpdateStrategy
    {
        bool BeforeInsertAnchorable(LayoutRoot layout, LayoutAnchorable anchorableToShow, ILayoutContainer destinationContainer);

        void AfterInsertAnchorable(LayoutRoot layout, LayoutAnchorable anchorableShown);

        bool BeforeInsertDocument(LayoutRoot layout, LayoutDocument anchorableToShow, ILayoutContainer destinationContainer);

        void AfterInsertDocument(LayoutRoot layout, LayoutDocument anchorableShown);
    }
}
