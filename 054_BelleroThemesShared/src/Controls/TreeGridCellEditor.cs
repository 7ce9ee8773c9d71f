/*
 * Hosts one cell of a TreeGridView row and swaps which element it shows as the cell goes between
 * display, hover and edit states. When it joins the visual tree it walks up to its
 * TreeGridViewRowPresenter to find its column and row data, then builds and caches a display
 * element (a column template or a default TextBlock) and, if the column has one, an editor
 * template. Keyboard focus or a left click calls BeginEdit, which asks the owning view for
 * permission and then queues focus onto the editor. Mouse hover is tracked through the view's
 * ActiveCell and EditingCell, which every cell of the view shares. Validation errors come from an
 * INotifyDataErrorInfo data context, and a template thumb resizes the column.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Windows.Data;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Resources;
using System.Windows.Threading;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Bellero.ThemesShared.Controls
{
    /// <summary>
    /// An editor that appears over a cell in a TreeGridView when  
    /// the cell enters edit mode.
    /// </summary>
    public class TreeGridCellEditor : Control
    {
        #region Private Members

        /// <summary>
        /// Each of these three elements is created on first use and then reused, so switching modes
        /// swaps between the same instances instead of rebuilding them.
        /// </summary>
        private TextBlock _defaultElement;
        private ContentPresenter _element;
        private ContentPresenter _editingElement;

        /// <summary>
        /// Static, so a single pending focus request exists across all editors; starting an edit in
        /// any cell aborts the request queued by another.
        /// </summary>
        private static DispatcherOperation _editOperation;
        /// <summary>
        /// Static cache, so every editor shares one cursor, which is loaded on the first access of
        /// ResizeCursor.
        /// </summary>
        private static Cursor _resizeCursorCache;
        /// <summary>
        /// Column width at drag start, restored if the drag is cancelled.
        /// </summary>
        private double _widthBeforeResize;
        private Thumb _resizeThumb;

        #endregion // Private Members

        #region Constructors

        static TreeGridCellEditor()
        {
            // Lets the theme supply this control's default template through a style keyed by its
            // own type.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
                typeof(TreeGridCellEditor),
                new FrameworkPropertyMetadata(typeof(TreeGridCellEditor)));
        }

        public TreeGridCellEditor()
        {
            DataContextChanged += OnDataContextChanged;
            // Registered with handledEventsToo set to true, so a click still starts editing even
            // when a child element inside the cell has already handled the mouse press.
            AddHandler(MouseLeftButtonDownEvent, new MouseButtonEventHandler(OnMouseLeftButtonDown), true);
        }

        #endregion // Constructors

        #region Dependency Properties

        /// <summary>
        /// Identifies the CurrentElement attached property.
        /// </summary>
        private static readonly DependencyPropertyKey CurrentElementPropertyKey =
            DependencyProperty.RegisterReadOnly(
            "CurrentElement",
            typeof(FrameworkElement),
            typeof(TreeGridCellEditor),
            new FrameworkPropertyMetadata(CurrentElementChanged));

        /// <summary>
        /// The CurrentElement attached dependency property identifier.
        /// </summary>
        public static readonly DependencyProperty CurrentElementProperty =
            CurrentElementPropertyKey.DependencyProperty;

        /// <summary>
        /// Identifies the IsMasterCell attached read-only property.
        /// </summary>
        private static readonly DependencyPropertyKey IsMasterCellPropertyKey =
            DependencyProperty.RegisterReadOnly(
            "IsMasterCell",
            typeof(bool),
            typeof(TreeGridCellEditor),
            new FrameworkPropertyMetadata(BoxedValues.False, null, OnIsMasterCellCoerceValue));

        /// <summary>
        /// The IsMasterCell attached dependency property identifier.
        /// </summary>
        public static readonly DependencyProperty IsMasterCellProperty =
            IsMasterCellPropertyKey.DependencyProperty;

        /// <summary>
        /// Identifies the HasErrorInternal attached read-write property.
        /// </summary>
        private static readonly DependencyProperty HasErrorInternalProperty = DependencyProperty.Register(
            "HasErrorInternal",
            typeof(bool),
            typeof(TreeGridCellEditor),
            new FrameworkPropertyMetadata(
                BoxedValues.False,
                OnHasErrorInternalChanged));

        /// <summary>
        /// Identifies the HasError read-only attached property.
        /// </summary>
        private static readonly DependencyPropertyKey HasErrorPropertyKey = DependencyProperty.RegisterReadOnly(
            "HasError",
            typeof(bool),
            typeof(TreeGridCellEditor),
            new FrameworkPropertyMetadata(BoxedValues.False));

        /// <summary>
        /// The HasError attached dependency property identifier.
        /// </summary>
        public static readonly DependencyProperty HasErrorProperty = HasErrorPropertyKey.DependencyProperty;

        /// <summary>
        /// Identifies the ErrorMeesage read-only attached property.
        /// </summary>
        private static readonly DependencyPropertyKey ErrorMessagePropertyKey = DependencyProperty.RegisterReadOnly(
            "ErrorMessage",
            typeof(string),
            typeof(TreeGridCellEditor),
            new FrameworkPropertyMetadata(null));

        /// <summary>
        /// The ErrorMessage attached dependency property identifier.
        /// </summary>
        public static readonly DependencyProperty ErrorMessageProperty = ErrorMessagePropertyKey.DependencyProperty;

        /// <summary>
        /// Identifies the Container attached property.
        /// </summary>
        internal static readonly DependencyProperty ContainerProperty =
            DependencyProperty.RegisterAttached(
            "Container",
            typeof(UIElement),
            typeof(TreeGridCellEditor),
            new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Identifies the IsInEditMode attached read-only property.
        /// </summary>
        private static readonly DependencyPropertyKey IsInEditModePropertyKey =
            DependencyProperty.RegisterReadOnly(
            "IsInEditMode",
            typeof(bool),
            typeof(TreeGridCellEditor),
            new FrameworkPropertyMetadata(BoxedValues.False));

        /// <summary>
        /// The IsInEditMode attached dependency property identifier.
        /// </summary>
        public static readonly DependencyProperty IsInEditModeProperty =
            IsInEditModePropertyKey.DependencyProperty;

        #endregion // Dependency Properties

        #region Public Properties

        /// <summary>
        /// Gets whether the cell is in edit mode.
        /// </summary>
        /// <value>true or false.</value>
        public bool IsInEditMode
        {
            get { return (bool)GetValue(IsInEditModeProperty); }
            private set { SetValue(IsInEditModePropertyKey, BoxedValues.Box(value)); }
        }

        /// <summary>
        /// Gets whether the cell has an error.
        /// </summary>
        public bool HasError
        {
            get { return (bool)GetValue(HasErrorProperty); }
            private set { SetValue(HasErrorPropertyKey, BoxedValues.Box(value)); }
        }

        /// <summary>
        /// Gets the error message for the cell.
        /// </summary>
        public string ErrorMessage
        {
            get { return (string)GetValue(ErrorMessageProperty); }
            private set { SetValue(ErrorMessagePropertyKey, value); }
        }

        /// <summary>
        /// Gets or sets the FrameworkElement to use when the cell is in edit mode.
        /// </summary>
        public FrameworkElement CurrentElement
        {
            get { return (FrameworkElement)base.GetValue(CurrentElementProperty); }
            internal set { SetValue(CurrentElementPropertyKey, value); }
        }

        /// <summary>
        /// Gets whether the cell is a MasterCell.
        /// </summary>
        public bool IsMasterCell
        {
            get { return (bool)GetValue(IsMasterCellProperty); }
            internal set { SetValue(IsMasterCellPropertyKey, BoxedValues.Box(value)); }
        }

        /// <summary>
        /// Gets the column for the cell.
        /// </summary>
        public TreeGridViewColumn Column { get; private set; }

        /// <summary>
        /// Gets the owner TreeView for the cell.
        /// </summary>
        public TreeGridView OwnerTreeGridView
        {
            get { return OwnerRowPresenter?.OwnerTreeGridView; }
        }

        /// <summary>
        /// Gets the owner TreeGridViewItem for the cell.
        /// </summary>
        public TreeGridViewItem OwnerTreeGridViewItem
        {
            get { return OwnerRowPresenter?.OwnerTreeGridViewItem; }
        }

        /// <summary>
        /// Gets the owner TreeViewRowPresenter for the cell.
        /// </summary>
        public TreeGridViewRowPresenter OwnerRowPresenter { get; private set; }

        private Cursor ResizeCursor
        {
            // Loads the cursor only the first time any editor needs it.
            get { return _resizeCursorCache ?? (_resizeCursorCache = GetResizeCursor()); }
        }
        
        #endregion // Public Properties

        #region intern Events
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Removes any binding left by the previous data context before a new one is set up, so
            // the old item stops driving error updates.
            BindingOperations.ClearBinding(this, HasErrorInternalProperty);

            if (e.NewValue is INotifyDataErrorInfo)
            {
                // A change in the bound HasErrors value reaches OnHasErrorInternalChanged, which
                // recomputes this cell's error state. Contexts that do not implement
                // INotifyDataErrorInfo leave the property unbound.
                SetBinding(HasErrorInternalProperty, new Binding("HasErrors")
                {
                    Source = e.NewValue,
                    Mode = BindingMode.OneWay
                });
            }
        }

        private static object OnIsMasterCellCoerceValue(DependencyObject d, object baseValue)
        {
            // The property ends up true only when true is requested and the owning view has
            // EnableHierarchy switched on. With no owning view the result is false.
            return ((bool)baseValue)
                && (((TreeGridCellEditor)d).OwnerTreeGridView?.EnableHierarchy ?? false);
        }
        
        private static void CurrentElementChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        private static void OnHasErrorInternalChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((TreeGridCellEditor)d).UpdateErrors();
        }

        #endregion // internal Events

        #region Private Methods

        [SecurityCritical]
        [SecuritySafeCritical]
        private static Cursor GetResizeCursor()
        {
            // Looks for a "split.cur" resource in the assembly that defines GridViewColumnHeader
            // and falls back to the standard horizontal resize cursor when no such resource is
            // found.
            using (var stream = typeof(GridViewColumnHeader).Assembly.GetManifestResourceStream("split.cur"))
            {
                if (stream == null)
                    return Cursors.SizeWE;

                return CursorFactory.CreateCursor(stream);
            }
        }

        private void UpdateErrors()
        {
            // Errors are looked up per field, so a cell with no column or no FieldName leaves
            // HasError and ErrorMessage as they are. The same is true when the data context is not
            // INotifyDataErrorInfo.
            if (Column == null)
                return;

            var fieldName = Column.FieldName;
            if (string.IsNullOrEmpty(fieldName))
                return;

            var dataErrorInfo = DataContext as INotifyDataErrorInfo;
            if (dataErrorInfo != null)
            {
                if (dataErrorInfo.HasErrors)
                {
                    var errors = dataErrorInfo.GetErrors(fieldName);

                    // Joins every error object's text onto its own line. For example, errors
                    // "Required" and "Too long" give "Required" and "Too long" separated by
                    // Environment.NewLine.
                    var errorMessage = (errors != null) ? string.Join(Environment.NewLine, errors.OfType<object>().Select(o => o.ToString())) : null;

                    HasError = !string.IsNullOrEmpty(errorMessage);
                    ErrorMessage = errorMessage;
                }
                else
                {
                    HasError = false;
                    ErrorMessage = null;
                }

                // The final value of HasError depends on whether GetErrors yields any item at all,
                // not on whether the text is empty. A single empty-string error therefore gives
                // HasError true while ErrorMessage stays empty.
                HasError = dataErrorInfo.HasErrors && (dataErrorInfo.GetErrors(fieldName)?.OfType<object>().Any()).GetValueOrDefault();
            }
        }

        #endregion // Private Methods

        #region Protected Methods

        public override void OnApplyTemplate()
        {
            // Detaches from the previous template's thumb before looking up the new one, so
            // re-templating does not leave handlers on an old thumb or attach them twice.
            UnhookResizeThumbEvents();
            HookupResizeThumbEvents();
            base.OnApplyTemplate();
        }

        private void HookupResizeThumbEvents()
        {
            // The thumb part is optional; a template without it simply has no resizing.
            _resizeThumb = GetTemplateChild("PART_ResizeThumb") as Thumb;
            if (_resizeThumb == null)
                return;

            _resizeThumb.DragStarted += OnResizeThumbDragStarted;
            _resizeThumb.DragDelta += OnResizeThumbDragDelta;
            _resizeThumb.DragCompleted += OnResizeThumbDragCompleted;

            // A cursor set by the template takes precedence; the shared resize cursor only fills
            // in when none was given.
            if (_resizeThumb.Cursor == null)
                _resizeThumb.Cursor = ResizeCursor;
        }

        private void UnhookResizeThumbEvents()
        {
            if (_resizeThumb == null)
                return;

            _resizeThumb.DragStarted -= OnResizeThumbDragStarted;
            _resizeThumb.DragDelta -= OnResizeThumbDragDelta;
            _resizeThumb.DragCompleted -= OnResizeThumbDragCompleted;
            _resizeThumb = null;
        }

        private void OnResizeThumbDragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
        {
            if (Column == null)
                return;

            // Recorded so that OnResizeThumbDragCompleted can restore the width if the drag is
            // cancelled.
            _widthBeforeResize = Column.ActualWidth;

            // Marked handled so the drag events do not bubble on to ancestor elements.
            e.Handled = true;
        }

        private void OnResizeThumbDragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            if (Column == null)
                return;

            // The width follows the pointer and is clamped at zero. For example, ActualWidth 120
            // with HorizontalChange -150 gives 0, not -30.
            double newWidth = Column.ActualWidth + e.HorizontalChange;
            if (newWidth < 0)
                newWidth = 0;

            Column.Width = new GridLength(newWidth);

            e.Handled = true;
        }

        private void OnResizeThumbDragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            if (Column == null)
                return;

            // A cancelled drag puts back the width captured in OnResizeThumbDragStarted. A
            // completed drag keeps the width set by the last delta.
            if (e.Canceled)
                ((GridViewColumn)Column).Width = _widthBeforeResize;

            e.Handled = true;
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // Only gaining keyboard focus is acted on here. Losing focus does not end the edit in
            // this method.
            if (e.Property == IsKeyboardFocusWithinProperty)
            {
                if ((bool)e.NewValue)
                    BeginEdit();
            }
            else if (e.Property == IsMouseOverProperty)
            {
                UpdateActiveCell();
            }

            base.OnPropertyChanged(e);
        }

        private void UpdateActiveCell()
        {
            // Expects OwnerTreeGridView to be set, since it is used without a null check.
            if (IsMouseOver)
            {
                if (OwnerTreeGridView.ActiveCell != this)
                {
                    // When another cell is active but not being edited, that cell goes back to its
                    // display element and the method returns without making this cell active.
                    if (OwnerTreeGridView.ActiveCell != null && OwnerTreeGridView.EditingCell != OwnerTreeGridView.ActiveCell)
                    {
                        OwnerTreeGridView.ActiveCell.CurrentElement = OwnerTreeGridView.ActiveCell.GetElement();
                        return;
                    }

                    CurrentElement = GetEditingElement();
                    OwnerTreeGridView.ActiveCell = this;
                }
            }
            else
            {
                // On mouse leave, an active cell that is not the editing cell returns to its
                // display element. ActiveCell is then cleared, whichever cell held it.
                if (OwnerTreeGridView.ActiveCell != null && OwnerTreeGridView.EditingCell != OwnerTreeGridView.ActiveCell)
                    OwnerTreeGridView.ActiveCell.CurrentElement = OwnerTreeGridView.ActiveCell.GetElement();

                OwnerTreeGridView.ActiveCell = null;
            }
        }

        /// <summary>
        /// Event raised when the left mouse button is primed to be pressed. 
        /// </summary>
        /// <param name="e">Event data for the event.</param> 
        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            BeginEdit();
        }

        protected override void OnVisualParentChanged(DependencyObject oldParent)
        {
            UpdateOwners();
            base.OnVisualParentChanged(oldParent);
        }

        #endregion // Protected Methods

        #region Private Methods
        private void UpdateOwners()
        {
            // Walks up the visual tree until it reaches the first TreeGridViewRowPresenter.
            // Container ends up as the last UIElement seen below it, which is the presenter's
            // direct child on that path.
            var parent = VisualTreeHelper.GetParent(this);
            UIElement container = null;

            while (parent != null)
            {
                var rowPresenter = parent as TreeGridViewRowPresenter;
                if (rowPresenter != null)
                {
                    OwnerRowPresenter = rowPresenter;
                    break;
                }

                container = parent as UIElement;
                parent = VisualTreeHelper.GetParent(parent);
            }

            // If no row presenter is found, Container holds the topmost UIElement ancestor and
            // OwnerRowPresenter keeps whatever value it had before.
            SetValue(ContainerProperty, container);

            Column = OwnerRowPresenter?.GetColumn(this);
            if (Column != null)
            {
                CurrentElement = GetElement();
                // The cell in column index 0 asks to be the master cell. OnIsMasterCellCoerceValue
                // then keeps that only if the owning view has hierarchy enabled.
                IsMasterCell = Column.Index == 0;
            }
        }

        private void BeginEdit()
        {
            // The editor element is shown before the owning view is asked, so it stays shown even
            // if the view turns the edit down.
            CurrentElement = GetEditingElement();

            // A missing owning view counts as a refusal.
            if (OwnerTreeGridView?.BeginEdit(this) ?? false)
            {
                IsInEditMode = true;

                // Any focus request still waiting, from this cell or another, is dropped so that
                // only the newest edit receives focus.
                if (_editOperation != null && _editOperation.Status == DispatcherOperationStatus.Pending)
                    _editOperation.Abort();

                // Deferred to Loaded priority so that focus is set only after the newly swapped-in
                // editor has been laid out and loaded.
                _editOperation = CurrentElement.Dispatcher.InvokeAsync(new Action(FocusCurrentElement), DispatcherPriority.Loaded);
            }
        }

        internal void EndEdit()
        {
            // Focus is cleared before the swap so it does not stay inside the editing element that
            // is being taken out.
            Keyboard.ClearFocus();

            CurrentElement = GetElement();
            
			IsInEditMode = false;
        }

        private FrameworkElement GetEditingElement()
        {
            if (Column == null)
                return null;

            // When the column has no EditorTemplate, editing shows the same display element, so
            // the cell appears unchanged while in edit mode.
            return Column.EditorTemplate == null ? GetElement() : _editingElement ?? (_editingElement = CreateElement(Column, true));
        }

        private FrameworkElement GetElement()
        {
            var column = Column;
            if (column == null)
                return null;

            // A DisplayTemplate gives a ContentPresenter; without one, a plain TextBlock bound
            // through the column's Binding is used.
            return (column.DisplayTemplate != null) ? _element ?? (_element = CreateElement(column, false)) : _defaultElement ?? (_defaultElement = CreateDefaultElement());
        }

        private ContentPresenter CreateElement(TreeGridViewColumn column, bool editElement)
        {
            // The row presenter's Content, which is the row's data item, becomes the template's
            // content.
            var content = OwnerRowPresenter?.Content;
            var result = new ContentPresenter
            {
                ContentTemplate = editElement ? column.EditorTemplate : column.DisplayTemplate,
                Content = content,
            };

            // Making the element a logical child lets it take part in resource lookup and
            // inherited property values through this control.
            this.AddLogicalChild(result);

            return result;
        }

        private TextBlock CreateDefaultElement()
        {
            var content = OwnerRowPresenter?.Content;
            var result = new TextBlock
                {
                    Style = GridColumnStyles.DefaultTextColumnElementStyle,
                    DataContext = content,
                };

            // The binding is applied when the TextBlock loads rather than here.
            result.Loaded += OnDefaultElementLoaded;

            this.AddLogicalChild(result);
            return result;
        }

        private void OnDefaultElementLoaded(object sender, RoutedEventArgs e)
        {
            // The handler detaches itself after its first run, so later reloads do not apply the
            // binding again.
            UpdateDefaultElementBinding();
            ((FrameworkElement)sender).Loaded -= OnDefaultElementLoaded;
        }

        private void UpdateDefaultElementBinding()
        {
            if (_defaultElement == null) 
                return;

            var binding = Column?.Binding;
            if (binding != null)
            {
                // The same column binding drives both the displayed text and its tooltip, so the
                // full value can be read even when the text is cut off.
                _defaultElement.SetBinding(TextBlock.TextProperty, binding);
                _defaultElement.SetBinding(ToolTipProperty, binding);
            }
            else
            {
                // With no column binding, any earlier bindings are removed so the TextBlock does
                // not keep showing stale values.
                BindingOperations.ClearBinding(_defaultElement, TextBlock.TextProperty);
                BindingOperations.ClearBinding(_defaultElement, ToolTipProperty);
            }
        }
        #endregion // Private Methods
        #region Origin

        private void FocusCurrentElement()
        {
            // Prefers a focusable UIElement found among CurrentElement's visual children and falls
            // back to CurrentElement itself. Nothing happens if neither exists.
            var elem = CurrentElement?.GetVisualChild(c =>
            {
                var uielemnt = c as UIElement;
                return uielemnt != null && uielemnt.Focusable;
            });
            var focusElement = elem as UIElement ?? CurrentElement;


            if (focusElement == null)
                return;

            focusElement.Focus();
        }
        #endregion
    }
}
