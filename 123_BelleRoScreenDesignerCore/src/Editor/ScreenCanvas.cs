using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Threading.Tasks;
using System.Windows.Controls;
using BelleRo.ScreenDesigner.Core.Contracts;
using BelleRo.ScreenDesigner.Core.Extensions;

namespace BelleRo.ScreenDesigner.Core.Editor
{
    /// <summary>
    /// The surface of the screen editor: it holds the screen's elements (the root container first),
    /// their selection, the action in progress and the extensions the host gave the editor.
    /// </summary>
    public class ScreenCanvas : Control
    {
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.RegisterAttached(
            "IsSelected", typeof(bool), typeof(ScreenCanvas), new FrameworkPropertyMetadata(false));

        public static bool GetIsSelected(DependencyObject element) => (bool)element.GetValue(IsSelectedProperty);

        public static void SetIsSelected(DependencyObject element, bool value) => element.SetValue(IsSelectedProperty, value);

        /// <summary>Whether the element is selected on its canvas (false for an element with no visual).</summary>
        public static bool GetIsSelected(IElement element) => element?.ToVisual() is DependencyObject visual && GetIsSelected(visual);

        private readonly Stack<EditorAction> _actions = new Stack<EditorAction>();
        private IContainerElement _rootElement;

        public ScreenCanvas()
        {
            Children = new ElementCollection(null);
            Children.CollectionChanged += (s, e) => UpdateRootElement();
            SelectedItems = new SelectedElementsCollection();
            SelectedItems.CollectionChanged += OnSelectedItemsChanged;
            ElementLookup = new ElementLookup(Children);
            ZoomPanController = new ZoomPanController(this);
        }

        /// <summary>The top-level elements of the screen; the first container among them is the root.</summary>
        public ElementCollection Children { get; }

        /// <summary>The screen's root container: the first container among the top-level elements, unless set to another one of them.</summary>
        public IContainerElement RootElement
        {
            get => _rootElement;
            set
            {
                if (!ReferenceEquals(value, _rootElement))
                {
                    _rootElement = value;
                    RootElementChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public event EventHandler RootElementChanged;

        public SelectedElementsCollection SelectedItems { get; }

        public event NotifyCollectionChangedEventHandler SelectionChanged;

        public ElementLookup ElementLookup { get; }

        public ZoomPanController ZoomPanController { get; }

        /// <summary>The id of the screen shown, null when none is loaded.</summary>
        public Guid? UniqueId { get; set; }

        /// <summary>Where the screen's top-left corner lies on the canvas, and the screen's size.</summary>
        public double ScreenX { get; set; }
        public double ScreenY { get; set; }
        public double ScreenWidth { get; set; }
        public double ScreenHeight { get; set; }

        /// <summary>The area the selected elements cover (Rect.Empty with no selection).</summary>
        public Rect SelectedArea => GetBounds(SelectedItems);

        public IEditorExtensions Extensions { get; set; }

        /// <summary>The visual that holds the top-level elements (the parent of the root's visual).</summary>
        public System.Windows.Media.Visual Container => this;

        public T GetExtension<T>() where T : class, IEditorExtension => Extensions?.GetExtension<T>();

        /// <summary>Writes the moves made with the arrow keys that still wait to be written; the canvas moves no element by arrow keys, so none wait.</summary>
        public Task CommitArrowKeyChanges() => Task.CompletedTask;

        /// <summary>The innermost action in progress, None outside any.</summary>
        public EditorAction CurrentAction => _actions.Count == 0 ? EditorAction.None : _actions.Peek();

        /// <summary>Marks <paramref name="action"/> as in progress until the result is disposed.</summary>
        public IDisposable BeginAction(EditorAction action)
        {
            _actions.Push(action);
            return new ActionScope(this);
        }

        internal static Rect GetBounds(IEnumerable<IElement> elements)
        {
            var area = Rect.Empty;
            foreach (var element in elements)
            {
                area.Union(new Rect(element.Left ?? 0, element.Top ?? 0, element.ActualWidth, element.ActualHeight));
            }
            return area;
        }

        private void UpdateRootElement()
        {
            var root = Children.OfType<IContainerElement>().FirstOrDefault();
            if (!ReferenceEquals(root, _rootElement))
            {
                _rootElement = root;
                RootElementChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private void OnSelectedItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                foreach (var element in ElementLookup.Enumerate())
                {
                    MarkSelected(element, SelectedItems.Contains(element));
                }
            }
            else
            {
                foreach (IElement element in e.OldItems ?? new IElement[0])
                {
                    MarkSelected(element, false);
                }
                foreach (IElement element in e.NewItems ?? new IElement[0])
                {
                    MarkSelected(element, true);
                }
            }
            SelectionChanged?.Invoke(this, e);
        }

        private static void MarkSelected(IElement element, bool selected)
        {
            if (element?.ToVisual() is DependencyObject visual)
            {
                SetIsSelected(visual, selected);
            }
        }

        private sealed class ActionScope : IDisposable
        {
            private ScreenCanvas _canvas;

            public ActionScope(ScreenCanvas canvas)
            {
                _canvas = canvas;
            }

            public void Dispose()
            {
                if (_canvas != null && _canvas._actions.Count > 0)
                {
                    _canvas._actions.Pop();
                }
                _canvas = null;
            }
        }

        private Dictionary<string, object> _commandStates;

        /// <summary>The state a command kept for the canvas (its last CanExecute answer); null when it kept none since the selection or the elements last changed.</summary>
        public object GetCommandState(string commandName) =>
            _commandStates != null && _commandStates.TryGetValue(commandName, out var state) ? state : null;

        /// <summary>Keeps <paramref name="state"/> for the command until the selection or the elements change.</summary>
        public void SetCommandState(string commandName, object state)
        {
            if (_commandStates == null)
            {
                _commandStates = new Dictionary<string, object>(StringComparer.Ordinal);
                SelectionChanged += (s, e) => _commandStates.Clear();
                Children.CollectionChanged += (s, e) => _commandStates.Clear();
            }

            _commandStates[commandName] = state;
        }

        /// <summary>Draws the canvas anew (after a colour of the project changed), with <paramref name="includeElements"/> each element's visual too.</summary>
        public void Invalidate(bool includeElements)
        {
            InvalidateVisual();
            if (includeElements)
            {
                foreach (var element in ElementLookup.Enumerate())
                {
                    (element.ToVisual() as UIElement)?.InvalidateVisual();
                }
            }
        }

        /// <summary>
        /// Adds the elements that <paramref name="content"/> makes to the screen's root (where no drop point is given: at its origin)
        /// as one undoable step through the undo extension (whose step puts their objects on the screen and selects them); with no
        /// such extension the elements themselves are added and selected.
        /// </summary>
        public async System.Threading.Tasks.Task AddElement(DragDropContent content)
        {
            var container = RootElement;
            if (content == null || container == null)
            {
                return;
            }

            var elements = content.Data.CreateElements(container, this, new Point(double.NaN, double.NaN));
            var undoRedoStackProvider = GetExtension<IUndoRedoStackProvider>();
            if (undoRedoStackProvider != null)
            {
                await undoRedoStackProvider.AddElementsWithCommand(EditorContext.FromScreen(this), container, elements, false).ConfigureAwait(true);
                return;
            }

            foreach (var element in elements)
            {
                container.Children.Add(element);
            }

            SelectedItems.SelectOnly(elements);
        }
    }
}
