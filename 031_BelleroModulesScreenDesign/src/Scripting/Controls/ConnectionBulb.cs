/*
 * A list box that serves as a pick list for one connection point of a block; its template supplies
 * a filter text box and an items host. IsOpen shares Popup.IsOpenProperty and is coerced to stay
 * false for a point that already has a connection. The first opening loads items by raising
 * RequestIntelliSenseItemsEvent on the editor, copies the editor's group styles, and then focuses
 * the filter box. Arrow keys in the filter box move the selection, and Return or a double click
 * inserts the selected item through the editor. FilterText narrows Items with the editor's filter,
 * and the chosen view is shared by all bulbs through a static field.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace Bellero.Modules.ScreenDesign.Scripting.Controls
{
    public class ConnectionBulb: ListBox
    {
        private FrameworkElement _filterTextBox;
        private FrameworkElement _itemsHost;
        
        /// <summary>
        /// Toggles View between NameOnly and NameAndVisual and reloads the items; each instance
        /// binds it in its constructor.
        /// </summary>
        public static readonly RoutedUICommand ChangeViewCommand = new RoutedUICommand("ChangeIntelliSenseView", "ChangeIntelliSenseView", typeof(ConnectionBulb));
        private static readonly DependencyPropertyKey HasConnectionPropertyKey;
        public static readonly DependencyProperty HasConnectionProperty;
        public static readonly DependencyProperty IsOpenProperty;
        public static readonly DependencyProperty FilterTextProperty;
        public static readonly DependencyProperty ViewProperty;

        /// <summary>
        /// Holds the last View set on any bulb; OnMouseEnter copies it into the hovered bulb, so
        /// every bulb opens in the most recently chosen view.
        /// </summary>
        private static IntelliSenseView _currentView;

        public bool HasConnection
        {
            get => (bool)GetValue(HasConnectionProperty);
            private set => SetValue(HasConnectionPropertyKey, value);
        }

        public bool IsOpen
        {
            get => (bool)GetValue(IsOpenProperty);
            set => SetValue(IsOpenProperty, value);
        }

        public string FilterText
        {
            get => (string)GetValue(FilterTextProperty);
            set => SetValue(FilterTextProperty, value);
        }

        public IntelliSenseView View
        {
            get => (IntelliSenseView)GetValue(ViewProperty);
            set => SetValue(ViewProperty, value);
        }

        public BlockElement Element { get; }

        public string PartName { get; }

        public int PointIndex { get; }

        static ConnectionBulb()
        {
            HasConnectionPropertyKey = DependencyProperty.RegisterReadOnly("HasConnection", typeof(bool), typeof(ConnectionBulb), new FrameworkPropertyMetadata(false));
            HasConnectionProperty = HasConnectionPropertyKey.DependencyProperty;

            // The coercion keeps IsOpen false while HasConnection is true, so a point that is
            // already connected cannot open the list.
            IsOpenProperty = Popup.IsOpenProperty.AddOwner(typeof(ConnectionBulb), new FrameworkPropertyMetadata(OnOpenChanged, CoerceIsOpen));

            FilterTextProperty = DependencyProperty.Register("FilterText", typeof(string), typeof(ConnectionBulb), new FrameworkPropertyMetadata(OnFilterTextChanged));
            ViewProperty = DependencyProperty.Register("View", typeof(IntelliSenseView), typeof(ConnectionBulb), new FrameworkPropertyMetadata(IntelliSenseView.NameOnly, OnViewChanged));
            _currentView = IntelliSenseView.NameOnly;

            DefaultStyleKeyProperty.OverrideMetadata(typeof(ConnectionBulb), new FrameworkPropertyMetadata(typeof(ConnectionBulb)));
        }

        public ConnectionBulb(BlockElement element, string partName, int pointIndex)
        {
            Element = element ?? throw new ArgumentNullException(nameof(element));
            PartName = partName;
            PointIndex = pointIndex;

            // A transparent background, rather than a null one, keeps the bulb hit-testable, so
            // mouse enter and clicks register over its whole area.
            Background = Brushes.Transparent;

            CommandBindings.Add(new CommandBinding(ChangeViewCommand, OnViewChange));
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            // Hovering applies the shared view and refreshes HasConnection, so a later IsOpen
            // request is coerced against the current connections.
            View = _currentView;
            HasConnection = Element.Connections.HasConnection(PointIndex, PartName);

            base.OnMouseEnter(e);
        }

        public override void OnApplyTemplate()
        {
            // Detaches the previous filter box first, so reapplying the template neither leaves a
            // handler on a discarded element nor adds it twice.
            if (_filterTextBox != null)
            {
                _filterTextBox.PreviewKeyDown -= OnFilterTextKeyDown;
            }
            _filterTextBox = GetTemplateChild("PART_FilterText") as FrameworkElement;
            if (_filterTextBox != null)
            {
                _filterTextBox.PreviewKeyDown += OnFilterTextKeyDown;
            }
            
            _itemsHost = GetTemplateChild("PART_ItemsHost") as FrameworkElement;
            if (_itemsHost != null)
            {
                _itemsHost.PreviewMouseDown += OnItemsHostMouseDown;
            }

            base.OnApplyTemplate();
        }

        private void OnFilterTextKeyDown(object sender, KeyEventArgs e)
        {
            // Only unmodified keys are handled here; the event is not marked handled, so these
            // keys also reach the text box.
            if (Keyboard.Modifiers != ModifierKeys.None)
            {
                return;
            }

            switch (e.Key)
            {
                case Key.Up:
                    // The index is clamped at the first item, so Up on index 0 stays at 0.
                    Select(Math.Max(0, SelectedIndex - 1));
                    break;

                case Key.Return:
                    InsertSelected();
                    break;

                case Key.Down:
                    // The index is clamped to the last item: with 5 items and index 4, Down stays
                    // at 4; with no items it yields -1.
                    Select(Math.Min(Items.Count - 1, SelectedIndex + 1));
                    break;
            }
        }

        private void Select(int index)
        {
            SelectedIndex = index;
            // An index of -1 clears the selection, and there is no container to scroll into view.
            if (index < 0)
            {
                return;
            }
            (ItemContainerGenerator.ContainerFromIndex(index) as FrameworkElement)?.BringIntoView();
        }

        private void InsertSelected()
        {
            var item = SelectedItem;

            if (item != null)
            {
                // The editor receives the block, the point and the part so it can attach the item
                // there; without an editor, nothing is inserted.
                Utils.GetEditor(this)?.InsertFromIntelliSense(Element, PointIndex, PartName, item);
            }
            // Closes the list even when nothing was selected or inserted.
            IsOpen = false;
        }

        private void OnItemsHostMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            var item = (e.OriginalSource as DependencyObject)?.GetVisualParent<ListBoxItem>();
            if (item == null)
            {
                return;
            }

            // Marks the click handled so the list box's own mouse handling does not run; selection
            // and focus are set here instead, and the second click of a double click inserts.
            e.Handled = true;

            item.IsSelected = true;
            item.Focus();

            if (e.ClickCount == 2)
            {
                InsertSelected();
            }
        }

        private static object CoerceIsOpen(DependencyObject d, object baseValue)
        {
            if ((bool)baseValue && (bool)d.GetValue(HasConnectionProperty))
            {
                return false;
            }
            return baseValue;
        }

        private static void OnOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ConnectionBulb)d).OnOpenChanged(e);
        }

        private void OnViewChange(object sender, ExecutedRoutedEventArgs e)
        {
            View = View == IntelliSenseView.NameAndVisual ? IntelliSenseView.NameOnly : IntelliSenseView.NameAndVisual;

            // Items are requested again because SetItemsSource passes the current View with the
            // request.
            var editor = Utils.GetEditor(Element);
            if (editor != null)
            {
                SetItemsSource(editor);
            }
        }

        private void OnOpenChanged(DependencyPropertyChangedEventArgs e)
        {
            if (!(bool)e.NewValue)
            {
                return;
            }
            // Each opening starts unfiltered.
            FilterText = null;

            // Items load only on the first opening; later openings reuse them until a view change
            // reloads them.
            if (ItemsSource == null)
            {
                var editor = Utils.GetEditor(Element);
                if (editor == null)
                {
                    return;
                }

                GroupStyle.Clear();
                foreach (var style in editor.IntelliSenseGroupStyle)
                {
                    GroupStyle.Add(style);
                }
                SetItemsSource(editor);
            }

            var filterTextBox = _filterTextBox;
            // Focus is queued at ContextIdle priority, so it runs after the layout and render work
            // that the opening triggers.
            filterTextBox?.Dispatcher.InvokeAsync(filterTextBox.Focus, DispatcherPriority.ContextIdle);
        }

        private void SetItemsSource(BlockEditor editor)
        {
            var args = new RequestIntelliSenseItemsEventArgs(Element.DataContext, PointIndex, PartName, View)
            {
                RoutedEvent = BlockEditor.RequestIntelliSenseItemsEvent
            };

            // Handlers of the routed event fill IntelliSenseItems, and ItemsSource takes whatever
            // the args hold after raising.
            editor.RaiseEvent(args);

            ItemsSource = args.IntelliSenseItems;
            
            if (Element.BlockSection == null)
            {
                return;
            }
            // Also makes the editor select the section that contains this block, when the block
            // belongs to one.
            editor.SelectedSectionIndex = Element.BlockSection.Index;
        }

        private static void OnFilterTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ConnectionBulb)d).SetFilter();
        }

        private void SetFilter()
        {
            var filter = FilterText;
            // An empty or null filter removes filtering, so every item shows.
            if (string.IsNullOrEmpty(filter))
            {
                Items.Filter = null;
                return;
            }

            var editor = Utils.GetEditor(this);
            if (editor?.IntelliSenseFilter == null)
            {
                Items.Filter = null;
                return;
            }

            // The filter text is captured here, so each change of FilterText builds a new
            // predicate.
            Items.Filter = o => editor.IntelliSenseFilter(o, filter);
        }

        private static void OnViewChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
             // Records the new view for all bulbs; see _currentView.
             _currentView = (IntelliSenseView)e.NewValue;
        }
    }
}
