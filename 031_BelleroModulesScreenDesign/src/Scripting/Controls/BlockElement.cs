/*
 * Implements a WPF ItemsControl for a script block that can be dragged, linked to neighbouring
 * blocks and given an editable comment. A left press captures the mouse and raises DragStarted,
 * after first asking the editor for a copy when Ctrl is held. Mouse moves then raise DragDelta as
 * offsets from the press point in element coordinates, and the release raises DragCompleted as a
 * screen-space offset; losing capture cancels the drag. The parts that carry attachable points are
 * read from the template and cached. When the rendered size changes, connected blocks found
 * through Panel.Lookup remeasure their parts and pass bottom-height changes up the chain. The
 * comment TextBox is shown or collapsed from Comment, ShowComment and the transient
 * IsAddingComment flag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Bellero.Shared.Extensions;

#pragma warning disable CA1062 // Args must be non-null

namespace Bellero.Modules.ScreenDesign.Scripting.Controls
{
    /// <summary>
    /// Items that are not already BlockElementChildPresenter are wrapped in one, and the control
    /// template must supply the named parts looked up below.
    /// </summary>
    [SuppressMessage("ReSharper", "StyleCop.SA1201")]
    public class BlockElement : ItemsControl
    {
        /// <summary>
        /// Applied as the MinWidth default for BlockElement by the metadata override in the static
        /// constructor.
        /// </summary>
        protected const double MinWidthValue = 65;
        protected const double MinHeightValue = 47;

        /// <summary>
        /// Reuses Thumb's drag routed events through AddOwner, so handlers take the usual Thumb
        /// event-args types while the events are raised with this block as source.
        /// </summary>
        public static readonly RoutedEvent DragStartedEvent = Thumb.DragStartedEvent.AddOwner(typeof(BlockElement));
        public static readonly RoutedEvent DragDeltaEvent = Thumb.DragDeltaEvent.AddOwner(typeof(BlockElement));
        public static readonly RoutedEvent DragCompletedEvent = Thumb.DragCompletedEvent.AddOwner(typeof(BlockElement));

        /// <summary>
        /// Shares AttachableElement's Text property identifier instead of registering a new one.
        /// </summary>
        public static readonly DependencyProperty TextProperty = AttachableElement.TextProperty.AddOwner(typeof(BlockElement));
        public static readonly DependencyProperty ElementIdProperty = DependencyProperty.Register(
            nameof(ElementId), typeof(object), typeof(BlockElement));
        public static readonly DependencyProperty PrimaryPointsProperty = DependencyProperty.Register(
            nameof(PrimaryPoints), typeof(AttachablePointCollection), typeof(BlockElement), new FrameworkPropertyMetadata());

        /// <summary>
        /// Read-only outside the class hierarchy; a change calls OnDraggingChanged, which resets
        /// IsReallyDragged when a drag ends.
        /// </summary>
        private static readonly DependencyPropertyKey IsDraggingPropertyKey = DependencyProperty.RegisterReadOnly(
            nameof(IsDragging), typeof(bool), typeof(BlockElement), new FrameworkPropertyMetadata(false, OnIsDraggingPropertyChanged));
        public static readonly DependencyProperty IsDraggingProperty = IsDraggingPropertyKey.DependencyProperty;

        /// <summary>
        /// Becomes true only after the pointer has actually moved to a new screen position during a
        /// drag, so a press and release without movement leaves it false.
        /// </summary>
        private static readonly DependencyPropertyKey IsReallyDraggedPropertyKey = DependencyProperty.RegisterReadOnly(
            nameof(IsReallyDragged), typeof(bool), typeof(BlockElement), new FrameworkPropertyMetadata(false));
        public static readonly DependencyProperty IsReallyDraggedProperty = IsReallyDraggedPropertyKey.DependencyProperty;

        /// <summary>
        /// Settable only from inside the assembly through the key, while styles and bindings can
        /// still read it.
        /// </summary>
        private static readonly DependencyPropertyKey IsSelectedPropertyKey = DependencyProperty.RegisterReadOnly(
            nameof(IsSelected), typeof(bool), typeof(BlockElement), new FrameworkPropertyMetadata(false));
        public static readonly DependencyProperty IsSelectedProperty = IsSelectedPropertyKey.DependencyProperty;

        /// <summary>
        /// AddProperty makes BlockElement an additional owner of each AttachableElement property,
        /// so the same identifiers and default values apply on the block.
        /// </summary>
        public static readonly DependencyProperty AttachPointDepthProperty = AddProperty(AttachableElement.AttachPointDepthProperty);
        public static readonly DependencyProperty AttachPointGapProperty = AddProperty(AttachableElement.AttachPointGapProperty);
        public static readonly DependencyProperty CornerRadiusProperty = AddProperty(AttachableElement.CornerRadiusProperty);
        public static readonly DependencyProperty StrokeStartLineCapProperty = AddProperty(AttachableElement.StrokeStartLineCapProperty);
        public static readonly DependencyProperty StrokeEndLineCapProperty = AddProperty(AttachableElement.StrokeEndLineCapProperty);
        public static readonly DependencyProperty StrokeLineJoinProperty = AddProperty(AttachableElement.StrokeLineJoinProperty);
        public static readonly DependencyProperty StrokeThicknessProperty = AddProperty(AttachableElement.StrokeThicknessProperty);
        public static readonly DependencyProperty StrokeDashCapProperty = AddProperty(AttachableElement.StrokeDashCapProperty);
        public static readonly DependencyProperty StrokeDashOffsetProperty = AddProperty(AttachableElement.StrokeDashOffsetProperty);
        public static readonly DependencyProperty StrokeDashArrayProperty = AddProperty(AttachableElement.StrokeDashArrayProperty);
        public static readonly DependencyProperty StrokeMiterLimitProperty = AddProperty(AttachableElement.StrokeMiterLimitProperty);

        /// <summary>
        /// Any change refreshes HasComment and the visibility of the comment editor.
        /// </summary>
        public static readonly DependencyProperty CommentProperty = DependencyProperty.Register(
            nameof(Comment), typeof(string), typeof(BlockElement),
            new FrameworkPropertyMetadata(null, OnCommentChanged));

        /// <summary>
        /// Derived state: recomputed as "Comment is neither null nor empty" every time
        /// UpdateCommentEditorVisibility runs.
        /// </summary>
        private static readonly DependencyPropertyKey HasCommentPropertyKey = DependencyProperty.RegisterReadOnly(
            nameof(HasComment), typeof(bool), typeof(BlockElement), new FrameworkPropertyMetadata(false));
        public static readonly DependencyProperty HasCommentProperty = HasCommentPropertyKey.DependencyProperty;

        /// <summary>
        /// Defaults to true, so a block with a non-empty comment shows its editor unless hidden on
        /// purpose.
        /// </summary>
        public static readonly DependencyProperty ShowCommentProperty = DependencyProperty.Register(
            nameof(ShowComment), typeof(bool), typeof(BlockElement),
            new FrameworkPropertyMetadata(true, OnShowCommentChanged));

        protected static readonly double SectionMinHeight = 32;
        /// <summary>
        /// One frozen empty collection shared by every instance, returned by Connections when the
        /// block has no BlockElementPresenter parent so callers never receive null.
        /// </summary>
        private static readonly ConnectionInfoCollection EmptyConnections = CreateEmptyConnections();

        /// <summary>
        /// Mouse position in element coordinates when the drag began; DragDelta offsets are
        /// measured from it.
        /// </summary>
        private Point _originPoint;
        /// <summary>
        /// Screen position when the drag began; DragCompleted offsets are measured from it.
        /// </summary>
        private Point _originScreePosition;
        /// <summary>
        /// Last screen position seen while dragging; moves to the same position are ignored, and
        /// CancelDrag reports its offset from here.
        /// </summary>
        private Point _previousScreenPosition;

        /// <summary>
        /// Cached only once non-empty, so lookups keep retrying until the template provides the
        /// part.
        /// </summary>
        private IList<AttachableElement> _defaultParts;
        /// <summary>
        /// Cleared on every measure pass by InvalidatePropertyParts, so item changes are picked up
        /// on the next lookup.
        /// </summary>
        private IList<AttachableElement> _propertyParts;

        private BlockSectionItem _blockSection;

        /// <summary>
        /// The template's PART_CommentTextBox, or null when the template has none; every comment
        /// method tolerates null.
        /// </summary>
        private TextBox _commentEditor;
        /// <summary>
        /// Cached ancestor panel, reset in OnVisualParentChanged so a reparented block looks it up
        /// again.
        /// </summary>
        private BlockSectionPanel _panel;

        [Category("Behavior")]
        public event DragStartedEventHandler DragStarted
        {
            add => AddHandler(DragStartedEvent, value);
            remove => RemoveHandler(DragStartedEvent, value);
        }

        [Category("Behavior")]
        public event DragDeltaEventHandler DragDelta
        {
            add => AddHandler(DragDeltaEvent, value);
            remove => RemoveHandler(DragDeltaEvent, value);
        }

        [Category("Behavior")]
        public event DragCompletedEventHandler DragCompleted
        {
            add => AddHandler(DragCompletedEvent, value);
            remove => RemoveHandler(DragCompletedEvent, value);
        }

        /// <summary>
        /// Found through Panel's visual ancestors; a null result is not stored, so the lookup
        /// repeats until it succeeds, after which the first result is kept.
        /// </summary>
        internal BlockSectionItem BlockSection => _blockSection ?? (_blockSection = Panel?.GetVisualParent<BlockSectionItem>());

        [Bindable(true)]
        [Category("Functions")]
        [Browsable(false)]
        public object ElementId
        {
            get => GetValue(ElementIdProperty);
            set => SetValue(ElementIdProperty, value);
        }

        [Bindable(true)]
        [Category("Appearance")]
        public AttachablePointCollection PrimaryPoints
        {
            get => (AttachablePointCollection)GetValue(PrimaryPointsProperty);
            set => SetValue(PrimaryPointsProperty, value);
        }

        [Bindable(true)]
        [Category("Appearance")]
        public string Text
        {
            get => GetValue(TextProperty) as string;
            set => SetValue(TextProperty, value);
        }

        [Bindable(true)]
        [Category("Appearance")]
        public double AttachPointDepth
        {
            get => (double)GetValue(AttachPointDepthProperty);
            set => SetValue(AttachPointDepthProperty, value);
        }

        [Bindable(true)]
        [Category("Appearance")]
        public bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);
            internal set => SetValue(IsSelectedPropertyKey, value);
        }

        [Bindable(true)]
        [Category("Appearance")]
        public double AttachPointGap
        {
            get => (double)GetValue(AttachPointGapProperty);
            set => SetValue(AttachPointGapProperty, value);
        }

        [Bindable(true)]
        [Category("Appearance")]
        public double CornerRadius
        {
            get => (double)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        [TypeConverter(typeof(LengthConverter))]
        [Bindable(true)]
        [Category("Appearance")]
        public double StrokeThickness
        {
            get => (double)GetValue(StrokeThicknessProperty);
            set => SetValue(StrokeThicknessProperty, value);
        }

        [Bindable(true)]
        [Category("Appearance")]
        public PenLineCap StrokeDashCap
        {
            get => (PenLineCap)GetValue(StrokeDashCapProperty);
            set => SetValue(StrokeDashCapProperty, value);
        }

        [Bindable(true)]
        [Category("Appearance")]
        public double StrokeMiterLimit
        {
            get => (double)GetValue(StrokeMiterLimitProperty);
            set => SetValue(StrokeMiterLimitProperty, value);
        }

        [Bindable(true)]
        [Category("Appearance")]
        public double StrokeDashOffset
        {
            get => (double)GetValue(StrokeDashOffsetProperty);
            set => SetValue(StrokeDashOffsetProperty, value);
        }

        [Bindable(true)]
        [Category("Appearance")]
        public DoubleCollection StrokeDashArray
        {
            get => (DoubleCollection)GetValue(StrokeDashArrayProperty);
            set => SetValue(StrokeDashArrayProperty, value);
        }

        [Bindable(true)]
        [Category("Appearance")]
        public PenLineCap StrokeStartLineCap
        {
            get => (PenLineCap)GetValue(StrokeStartLineCapProperty);
            set => SetValue(StrokeStartLineCapProperty, value);
        }

        [Bindable(true)]
        [Category("Appearance")]
        public PenLineCap StrokeEndLineCap
        {
            get => (PenLineCap)GetValue(StrokeEndLineCapProperty);
            set => SetValue(StrokeEndLineCapProperty, value);
        }

        [Bindable(true)]
        [Category("Appearance")]
        public PenLineJoin StrokeLineJoin
        {
            get => (PenLineJoin)GetValue(StrokeLineJoinProperty);
            set => SetValue(StrokeLineJoinProperty, value);
        }

        [Bindable(true)]
        [Category("Appearance")]
        public bool IsDragging
        {
            get => (bool)GetValue(IsDraggingProperty);
            protected set => SetValue(IsDraggingPropertyKey, value);
        }

        [Bindable(true)]
        [Browsable(false)]
        public bool IsReallyDragged
        {
            get => (bool)GetValue(IsReallyDraggedProperty);
            protected set => SetValue(IsReallyDraggedPropertyKey, value);
        }

        /// <summary>
        /// Read from the BlockElementPresenter visual parent on every access; any other parent
        /// yields the shared frozen empty collection.
        /// </summary>
        [Bindable(true)]
        [Category("Functions")]
        public ConnectionInfoCollection Connections =>
            (VisualParent as BlockElementPresenter)?.Connections ?? EmptyConnections;

        /// <summary>
        /// Gets or sets the comment text. May be nullor empty if no comment is associated with the block element.
        /// </summary>
        /// <value>The comment.</value>
        [Bindable(true)]
        [Category("Functions")]
        public string Comment
        {
            get => (string)GetValue(CommentProperty);
            set => SetValue(CommentProperty, value);
        }

        /// <summary>
        /// Gets a value indicating whether this instance has a comment attached.
        /// </summary>
        /// <value><c>true</c> if this instance has a comment; otherwise, <c>false</c>.</value>
        [Bindable(true)]
        [Category("Functions")]
        public bool HasComment
        {
            get => (bool)GetValue(HasCommentProperty);
            private set => SetValue(HasCommentPropertyKey, value);
        }

        /// <summary>
        /// Gets or sets a value whether comment is visible.
        /// </summary>
        [Bindable(true)]
        [Category("Appearance")]
        public bool ShowComment
        {
            get => (bool)GetValue(ShowCommentProperty);
            set => SetValue(ShowCommentProperty, value);
        }

        /// <summary>
        /// Static property callback that forwards to the overridable instance method.
        /// </summary>
        private static void OnIsDraggingPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) =>
            ((BlockElement)d).OnDraggingChanged(e);

        private static DependencyProperty AddProperty(DependencyProperty property) => property.AddOwner(typeof(BlockElement));

        static BlockElement()
        {
            // Points the default style lookup at BlockElement so the theme style for this type is
            // applied.
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(BlockElement), new FrameworkPropertyMetadata(typeof(BlockElement))
            );

            // White is the default background, and CoerceBackground turns a null value back into
            // the registered default.
            BackgroundProperty.OverrideMetadata(
                typeof(BlockElement), new FrameworkPropertyMetadata(Brushes.White, null, CoerceBackground));

            FocusableProperty.OverrideMetadata(typeof(BlockElement), new FrameworkPropertyMetadata(true));
            MinWidthProperty.OverrideMetadata(typeof(BlockElement), new FrameworkPropertyMetadata(MinWidthValue));
            // Class handler for every BlockElement, so losing mouse capture to another element
            // cancels a drag in progress.
            EventManager.RegisterClassHandler(
                typeof(BlockElement),
                Mouse.LostMouseCaptureEvent,
                new MouseEventHandler(OnLostMouseCapture));
        }

        public BlockElement()
        {
            // Unloading clears IsAddingComment, so a block that is loaded again does not reopen an
            // empty editor.
            Unloaded += OnUnloaded;
            // The toggle command is bound on each instance, and its CanExecute handler always
            // allows it.
            CommandBindings.Add(new CommandBinding(
                BlockEditorCommands.ToggleCommentVisibility,
                OnToggleCommentVisibility,
                CanMakeChangesToComment));
        }

        [SuppressMessage("Usage", "CA2214:Do not call overridable methods in constructors")]
        private static ConnectionInfoCollection CreateEmptyConnections()
        {
            // Freezing makes the shared instance read-only, which is what lets every BlockElement
            // return the same object.
            var result = new ConnectionInfoCollection();
            result.Freeze();
            return result;
        }

        #region Comment Controls

        /// <summary>
        /// True from BeginAddComment until the comment editor loses keyboard focus or the block
        /// unloads; while true the editor stays visible even if Comment is empty.
        /// </summary>
        internal bool IsAddingComment { get; private set; }

        private void OnToggleCommentVisibility(object sender, ExecutedRoutedEventArgs e)
        {
            // SetCurrentValue flips the value without replacing a binding or style setter on
            // ShowComment.
            SetCurrentValue(ShowCommentProperty, !ShowComment);
        }
        
        private void CanMakeChangesToComment(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }
        #endregion

        internal BlockSectionPanel Panel
        {
            get
            {
                if (_panel == null)
                {
                    // Resolved on first use and kept until the visual parent changes; if no panel
                    // is found, the lookup is tried again next time.
                    _panel = this.GetVisualParent<BlockSectionPanel>();
                }

                return _panel;
            }
        }

        /// <summary>
        /// A null background is replaced by the default registered for the runtime type, so a
        /// subclass that overrides the default gets its own value instead of White.
        /// </summary>
        protected static object CoerceBackground(DependencyObject d, object baseValue) =>
            baseValue ?? BackgroundProperty.GetMetadata(d.GetType()).DefaultValue;

        /// <summary>
        /// Treats every attachable point of every part as changed on all sides, then remeasures
        /// each part; this includes bottom-height propagation for bottom-aligned points.
        /// </summary>
        internal void NotifyConnectionChanged()
        {
            GetAttachableParts().ForEach(p =>
            {
                var points = p.AttachablePoints;
                for (int i = 0; i < points.Count; i++)
                {
                    InvalidatePartSize(p, i, Side.All);
                }
                p.InvalidateMeasure();
            });
        }

        // Notify changed size of this item to an specified connected item.
        protected void InvalidatePartSize(string partName, int pointIndex, Side sizeChangedSide)
        {
            // Deferred to Loaded priority so the connected part reacts after the current layout
            // pass; an unknown part name does nothing.
            var part = GetAttachablePart(partName);
            part?.Dispatcher.InvokeAsync(
                () => InvalidatePartSize(part, pointIndex, sizeChangedSide),
                DispatcherPriority.Loaded);
        }

        private void InvalidatePartSize(AttachableElement part, int pointIndex, Side sizeChangedSide)
        {
            // pointIndex must be valid for this part's point collection, or the indexer throws.
            var point = part.AttachablePoints[pointIndex];
            // Only parts attached to the element, or points on the right side, depend on the
            // neighbour's size, so only those are remeasured.
            if (part.AttachToElement || point.Alignment.IsRightSide())
            {
                part.InvalidateMeasure();
            }

            // A bottom-side height change matters only for bottom-aligned points; it then travels
            // up the chain through OnBottomElementHeightChanged.
            if ((sizeChangedSide & Side.Bottom) == Side.Bottom && point.Alignment.IsBottomSide())
            {
                OnBottomElementHeightChanged(part.PartName);
            }
        }

        protected virtual void OnBottomElementHeightChanged(string connectedPartName)
        {
            // By default forwards the notice to the block connected above, naming the part on that
            // block the connection targets; the chain stops at a block with no top connection.
            var (element, connection) = GetTopElementAndConnection();
            element?.OnBottomElementHeightChanged(connection.TargetPartName);
        }

        private (BlockElement element, ConnectionInfo connection) GetTopElementAndConnection()
        {
            // No panel means no Lookup to resolve connected items, and no connections means
            // nothing can be above.
            if (Panel == null || Connections.Count == 0)
            {
                return (null, null);
            }

            // Uses the first part, default parts before property parts, that has any top-aligned
            // point, together with that point's index.
            var (topPart, topPointIndex) = GetAttachableParts()
                .Select(part => (part, part.AttachablePoints.TryGetPointIndex(point => point.Alignment.IsTopSide())))
                .FirstOrDefault(part => part.Item2 >= 0);
            if (topPart == null || topPointIndex < 0)
            {
                return (null, null);
            }

            var connection = GetConnection(topPointIndex, topPart.PartName);
            // Returns the connection even when Lookup cannot resolve its item; in that case the
            // element is null, and callers use ?. on it.
            return connection != null ? (Panel.Lookup.GetConnectedItem(connection)?.BlockElement, connection) : (null, null);
        }

        /// <summary>
        /// Follows bottom connections downward from partName, block after block, and returns the
        /// total height of the blocks hanging below, or 0 without a panel.
        /// </summary>
        protected static double GetBottomConnectedElementsHeight(BlockElement blockElement, string partName)
        {
            var panel = blockElement.Panel;
            if (panel == null)
            {
                return 0;
            }

            var height = 0.0;
            var depth = 0.0;
            while (true)
            {
                var part = blockElement.GetAttachablePart(partName);
                if (part == null)
                {
                    break;
                }

                var bottomPointIndex = part.AttachablePoints.TryGetPointIndex(p => p.Alignment.IsBottomSide());
                if (bottomPointIndex < 0)
                {
                    break;
                }

                var connection = blockElement.GetConnection(bottomPointIndex, partName);
                if (connection == null)
                {
                    break;
                }

                // Each step moves to the next block and continues with the part name the
                // connection targets on it, so the walk can pass through nested parts.
                blockElement = panel.Lookup.GetConnectedItem(connection)?.BlockElement;
                if (blockElement == null)
                {
                    break;
                }

                // Neighbouring blocks overlap by their attach depth, so each block's height counts
                // without its depth. For example, heights 50 and 40 with depth 8 give 42 + 32 =
                // 74.
                depth = blockElement.AttachPointDepth;
                height += blockElement.DesiredSize.Height - depth;

                partName = connection.TargetPartName;
            }

            // The last block's overlap is not shared with anything below, so one depth is added
            // back: the example above totals 82.
            height += depth; // depth must be added once
            return height;
        }

        /// <summary>
        /// Tells every block linked at a near-side point of a free-standing part that this block's
        /// size changed on the given sides.
        /// </summary>
        private void NotifySizeChanged(Side side)
        {
            if (Panel == null)
            {
                return;
            }

            foreach (var connection in Connections)
            {
                var source = GetAttachablePart(connection.PartName);
                if (source == null)
                {
                    // Connections whose part no longer exists in the template are skipped instead
                    // of failing.
                    continue;
                }

                var sourcePoint = source.AttachablePoints[connection.PointIndex];
                if (!source.AttachToElement && sourcePoint.IsAtNearSide())
                {
                    var target = Panel.Lookup.GetConnectedItem(connection)?.BlockElement;
                    target?.InvalidatePartSize(connection.TargetPartName, connection.TargetPointIndex, side);
                }
            }
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            // Ignored before loading, since connections and panel lookups are not meaningful yet.
            if (IsLoaded)
            {
                // Width changes map to Side.Right and height changes to Side.Bottom; both can be
                // set at once.
                var sizeChangedSide = Side.None;
                if (sizeInfo.WidthChanged)
                {
                    sizeChangedSide |= Side.Right;
                }

                if (sizeInfo.HeightChanged)
                {
                    sizeChangedSide |= Side.Bottom;
                }

                NotifySizeChanged(sizeChangedSide);
            }

            base.OnRenderSizeChanged(sizeInfo);
        }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            // Focusing the block before other handlers run triggers
            // OnIsKeyboardFocusWithinChanged, which selects this block in the editor.
            if (!IsKeyboardFocusWithin)
            {
                Focus();
            }

            base.OnPreviewMouseDown(e);
        }

        public override void OnApplyTemplate()
        {
            // Unsubscribes from the previous template's TextBox, so reapplying a template does not
            // leave a handler on the old editor.
            if (_commentEditor != null)
            {
                _commentEditor.IsKeyboardFocusWithinChanged -= OnCommentEditorIsKeyboardFocusWithinChanged;
            }

            _commentEditor = GetTemplateChild("PART_CommentTextBox") as TextBox;
            if (_commentEditor != null)
            {
                UpdateCommentEditorVisibility();
                _commentEditor.IsKeyboardFocusWithinChanged += OnCommentEditorIsKeyboardFocusWithinChanged;
            }

            // Assigns PrimaryPoints to the new host part as soon as the template exists, instead
            // of waiting for the first lookup.
            GetOrUpdateDefaultParts();
            base.OnApplyTemplate();
        }

        private void OnCommentEditorIsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var newValue = e.NewValue;
            // Only losing focus matters: it ends adding mode, and visibility is then recomputed
            // when the block's own focus-within state changes.
            if (newValue is bool && !(bool)newValue)
            {
                IsAddingComment = false;
            }
        }

        protected override Size MeasureOverride(Size constraint)
        {
            var size = base.MeasureOverride(constraint);
            // Clearing the cache after measuring makes the next lookup rescan the items host,
            // whose children may have changed.
            InvalidatePropertyParts();
            return size;
        }

        internal IEnumerable<AttachableElement> GetAttachableParts()
        {
            // Default parts come first, so searches that take the first match prefer them over
            // parts found among the items.
            return GetOrUpdateDefaultParts().Concat(GetPropertyParts());
        }

        internal AttachableElement GetAttachablePart(string partName)
        {
            // Null and empty names are treated alike and match a part whose PartName is null or
            // empty; other names use an exact ordinal comparison.
            return string.IsNullOrEmpty(partName) ?
                GetAttachableParts().FirstOrDefault(p => string.IsNullOrEmpty(p.PartName)) :
                GetAttachableParts().FirstOrDefault(p => partName.Equals(p.PartName, StringComparison.Ordinal));
        }

        private IEnumerable<AttachableElement> GetPropertyParts()
        {
            if (_propertyParts != null)
            {
                return _propertyParts;
            }

            // Scans all descendants of the items host for elements that have attachable points;
            // without a template or host the result is an empty array, which is cached like any
            // other.
            var items = Template?.FindName(GetItemsHostPartName(), this) as AttachableElement;
            return _propertyParts =
                items?.EnumerateDescendants<AttachableElement>().Where(e => e.HasAttachablePoints()).ToArray() ?? Array.Empty<AttachableElement>();
        }

        /// <summary>
        /// Derived blocks can host their items in a differently named part.
        /// </summary>
        protected virtual string GetItemsHostPartName() => "PART_ItemsHost";

        private IEnumerable<AttachableElement> GetOrUpdateDefaultParts()
        {
            if (_defaultParts != null)
            {
                return _defaultParts;
            }

            // An empty result is returned but not stored, so the parts are looked up again once a
            // template is applied.
            var result = GetDefaultPartAndAndUpdatePointsOverride().ToList();
            if (result.Count > 0)
            {
                _defaultParts = result;
            }

            return result;
        }

        protected virtual IEnumerable<AttachableElement> GetDefaultPartAndAndUpdatePointsOverride()
        {
            // The base block has a single default part, PART_ItemsHost, whose points come from
            // PrimaryPoints.
            var element = GetTemplatePartAndUpdatePoints("PART_ItemsHost", PrimaryPoints);
            if (element != null)
            {
                yield return element;
            }
        }

        /// <summary>
        /// Finds a named AttachableElement in the applied template and replaces its
        /// AttachablePoints with the given collection; it returns null when there is no template or
        /// no such element.
        /// </summary>
        protected AttachableElement GetTemplatePartAndUpdatePoints(string name, AttachablePointCollection points)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            if (!(Template?.FindName(name, this) is AttachableElement element))
            {
                return null;
            }

            element.AttachablePoints = points;
            return element;
        }

        protected void InvalidatePropertyParts() => _propertyParts = null;

        private void OnUnloaded(object sender, RoutedEventArgs e) => IsAddingComment = false;


        private static void OnShowCommentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((BlockElement)d).UpdateCommentEditorVisibility();
        }

        private static void OnCommentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((BlockElement)d).UpdateCommentEditorVisibility();
        }

        protected override void OnIsKeyboardFocusWithinChanged(DependencyPropertyChangedEventArgs e)
        {
            // Gaining focus inside the block selects it in the editor, if one is found.
            if ((bool)e.NewValue)
            {
                this.GetEditor()?.SetSelectedBlock(this);
            }

            // Pushes text typed but not yet committed in the comment TextBox into Comment whenever
            // focus moves in or out of the block.
            var binding = _commentEditor?.GetBindingExpression(TextBox.TextProperty);
            if (binding?.IsDirty == true)
            {
                binding.UpdateSource();
            }

            UpdateCommentEditorVisibility();
            base.OnIsKeyboardFocusWithinChanged(e);
        }

        private void UpdateCommentEditorVisibility()
        {
            // Recomputed first, even without an editor, so HasComment stays correct for styles.
            HasComment = !string.IsNullOrEmpty(Comment);

            if (_commentEditor == null)
            {
                return;
            }

            // && binds tighter than ||: the editor shows when a non-empty comment is set to show,
            // or while a comment is being added. ShowComment false and adding shows it, while an
            // empty comment and not adding hides it.
            var isEditing = ShowComment && HasComment || IsAddingComment;
            _commentEditor.Visibility = isEditing ? Visibility.Visible : Visibility.Collapsed;
        }

        internal void BeginAddComment()
        {
            // Without a template editor, adding a comment does nothing.
            if (_commentEditor == null)
            {
                return;
            }

            IsAddingComment = true;
            // Forces ShowComment on without replacing its binding, so the new comment stays
            // visible after adding mode ends.
            SetCurrentValue(ShowCommentProperty, true);
            UpdateCommentEditorVisibility();
            // Focus is deferred to Loaded priority so the TextBox, just made visible, is laid out
            // before it takes focus.
            Dispatcher.InvokeAsync(_commentEditor.Focus, DispatcherPriority.Loaded);
        }


        /// <summary>
        /// Looks up the connection for a point index of a part; a null partName is passed through
        /// to GetByPointIndex as given.
        /// </summary>
        public ConnectionInfo GetConnection(
            int connectionPointIndex, string partName = null) =>
            Connections.GetByPointIndex(connectionPointIndex, partName);

        /// <summary>
        /// Returns false here; derived block types may override it.
        /// </summary>
        protected internal virtual bool IsCommentAllowed() => false;

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            ConnectionAdorner.PrepareAdorner(this);
            base.OnMouseEnter(e);
        }

        /// <summary>
        /// Aborts a drag: it releases capture, clears IsDragging and raises DragCompleted with
        /// Canceled true. The offset runs from the start to the last seen screen position; it does
        /// nothing when no drag is active.
        /// </summary>
        public void CancelDrag()
        {
            if (!IsDragging)
            {
                return;
            }

            if (IsMouseCaptured)
            {
                ReleaseMouseCapture();
            }

            // Clearing IsDragging also clears IsReallyDragged through OnDraggingChanged.
            ClearValue(IsDraggingPropertyKey);
            RaiseEvent(
                new DragCompletedEventArgs(
                    _previousScreenPosition.X - _originScreePosition.X,
                    _previousScreenPosition.Y - _originScreePosition.Y,
                    true));
        }

        protected virtual void OnDraggingChanged(DependencyPropertyChangedEventArgs e)
        {
            // Only the end of a drag resets IsReallyDragged; the start leaves it false until the
            // pointer moves.
            if (!(bool)e.NewValue)
            {
                ClearValue(IsReallyDraggedPropertyKey);
            }
        }

        protected override async void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (IsDragging)
            {
                return;
            }

            // Marked handled before the await, because once the method resumes the event has
            // finished routing.
            e.Handled = true;
            // Copies only when Ctrl is the sole modifier. ConfigureAwait(true) resumes on the UI
            // thread, which the later mouse capture needs.
            var copyData = Keyboard.Modifiers == ModifierKeys.Control ?
                await CreateCopy().ConfigureAwait(true) : null;
            (copyData?.PrimaryElement ?? this).BeginDrag(copyData);
        }

        private void BeginDrag(BlockDragCopyData copyData)
        {
            Focus();
            if (!CaptureMouse())
            {
                // Capture failed before IsDragging was set, so this CancelDrag call returns
                // without raising anything.
                CancelDrag();
                return;
            }

            SetValue(IsDraggingPropertyKey, true);

            // Both the element-space and screen-space start points are recorded before handlers
            // run, because DragDelta and DragCompleted offsets depend on them.
            _originPoint = Mouse.GetPosition(this);
            _previousScreenPosition = _originScreePosition = ClientToScreen(_originPoint);

            // Raise event as late as possible, i.e. after all internal setup is done.
            var cancelDrag = true;
            // If a DragStarted handler throws, the finally block cancels the drag so capture and
            // IsDragging are released; the exception still propagates.
            try
            {
                RaiseEvent(
                    new ScriptBlockDragStartedEventArgs(_originPoint.X, _originPoint.Y)
                    {
                        CopyData = copyData
                    });
                cancelDrag = false;
            }
            finally
            {
                if (cancelDrag)
                {
                    CancelDrag();
                }
            }
        }

        /// <summary>
        /// Without an editor, this completes at once with null, so the drag proceeds without a
        /// copy.
        /// </summary>
        private Task<BlockDragCopyData> CreateCopy() =>
            this.GetEditor()?.RequestCopy(this) ?? Task.FromResult<BlockDragCopyData>(null);

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (!IsDragging)
            {
                return;
            }

            if (!IsLoaded)
            {
                // This block was unloaded by dropping.
                CancelDrag();
                return;
            }

            // Delta is measured in element coordinates from the press point. For example, origin
            // (10,5) and current (30,12) give DragDelta (20,7).
            if (e.MouseDevice.LeftButton == MouseButtonState.Pressed)
            {
                var currentPoint = e.GetPosition(this);
                var currentScreenPoint = ClientToScreen(currentPoint);
                // Moves reported at an unchanged screen position are ignored, so they neither
                // raise DragDelta nor mark the block as really dragged.
                if (currentScreenPoint == _previousScreenPosition)
                {
                    return;
                }

                IsReallyDragged = true;
                _previousScreenPosition = currentScreenPoint;
                e.Handled = true;
                RaiseEvent(
                    new DragDeltaEventArgs(currentPoint.X - _originPoint.X, currentPoint.Y - _originPoint.Y));
            }
            else if (IsDragging)
            {
                if (e.MouseDevice.Captured == this)
                {
                    ReleaseMouseCapture();
                }

                ClearValue(IsDraggingPropertyKey);
                _originPoint.X = 0;
                _originPoint.Y = 0;
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            if (!IsLoaded)
            {
                // This block was unloaded by dropping.
                CancelDrag();
                return;
            }

            // IsDragging is cleared before capture is released, so the LostMouseCapture class
            // handler finds no active drag and does not raise a second, cancelled completion.
            if (IsDragging)
            {
                e.Handled = true;
                ClearValue(IsDraggingPropertyKey);
                ReleaseMouseCapture();

                // Completion offsets are in screen coordinates from the start position, unlike
                // DragDelta's element coordinates.
                var newScreeHoverPosition = ClientToScreen(e.MouseDevice.GetPosition(this));
                RaiseEvent(
                    new DragCompletedEventArgs(
                        newScreeHoverPosition.X - _originScreePosition.X,
                        newScreeHoverPosition.Y - _originScreePosition.Y,
                        false));
            }

            base.OnMouseLeftButtonUp(e);
        }

        private Point ClientToScreen(Point point) => PointToScreen(point);

        private static void OnLostMouseCapture(object sender, MouseEventArgs e)
        {
            var element = (BlockElement)sender;
            // A capture loss that leaves this block still holding capture is ignored; any other
            // loss cancels the drag.
            if (Mouse.Captured != element)
            {
                element.CancelDrag();
            }
        }

        protected static object CoercePrimaryPoints(DependencyObject d, object baseValue) =>
            CoercePoints(d, PrimaryPointsProperty, baseValue);

        /// <summary>
        /// Keeps a non-empty AttachablePointCollection as given; null, empty or other values fall
        /// back to the property's default for the runtime type.
        /// </summary>
        protected static object CoercePoints(DependencyObject d, DependencyProperty property, object baseValue)
        {
            if (d == null)
            {
                throw new ArgumentNullException(nameof(d));
            }

            if (property == null)
            {
                throw new ArgumentNullException(nameof(property));
            }

            return baseValue is AttachablePointCollection points && points.Count > 0 ?
                baseValue : property.GetMetadata(d.GetType()).DefaultValue;
        }

        protected override void OnVisualParentChanged(DependencyObject oldParent)
        {
            // Forces Panel to be resolved again under the new parent.
            _panel = null;
            base.OnVisualParentChanged(oldParent);
        }

        /// <summary>
        /// Items that are already BlockElementChildPresenter are used as their own containers;
        /// every other item is wrapped in a new one.
        /// </summary>
        protected override bool IsItemItsOwnContainerOverride(object item) => item is BlockElementChildPresenter;

        protected override DependencyObject GetContainerForItemOverride() => new BlockElementChildPresenter();

        /// <summary>
        /// Builds a collection from the given points, passing true as the constructor's second
        /// argument.
        /// </summary>
        protected static AttachablePointCollection ToAttachablePoints(params AttachablePoint[] points) =>
            new AttachablePointCollection(points, true);
    }
}
