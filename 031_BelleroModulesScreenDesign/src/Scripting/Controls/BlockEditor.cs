using BelleRo.ScreenDesigner.Core.Extensions;
using Bellero.Core;
using Bellero.Modules.ScreenDesign.Scripting.ViewModels;
using Bellero.Shared.Extensions;
using Bellero.ThemesShared.ExtensionMethods.DragDrop;
using static BRASANO.MiviTia.Helpers.DragDropExtensions;
using Bellero.UI.Shared.Helpers;
using Domain.Core.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using ItemMovingCompletedEventArgs = Bellero.ThemesShared.Controls.ItemMovingEventArgs;
using ItemMovingCompletedEventHandler = Bellero.ThemesShared.Controls.ItemMovingEventHandler;
using ItemsControlDragMoveBehavior = Bellero.ThemesShared.Controls.ItemsControlDragMoveBehavior;

namespace Bellero.Modules.ScreenDesign.Scripting.Controls
{
    /// <summary>
    /// Items are sections. Each one is shown in a BlockSectionItem container unless the item
    /// already is one. All routed events below bubble, and several carry a Task that the editor
    /// awaits after raising them, so handlers can answer asynchronously.
    /// </summary>
    public class BlockEditor : ItemsControl
    {
        /// <summary>
        /// Raised when an external drag first enters the editor. A handler supplies a BlockTask
        /// that yields the block content for the ghost presenter. If the original DragEventArgs
        /// ends up handled, the editor does not take over the drag.
        /// </summary>
        public static readonly RoutedEvent RequestDragDropObjectEvent = EventManager.RegisterRoutedEvent(nameof(RequestDragDropObject),
                                                                                                         RoutingStrategy.Bubble,
                                                                                                         typeof(RequestDragDropObjectEventHandler),
                                                                                                         typeof(BlockEditor));

        [Category("Behavior")]
        public event RequestDragDropObjectEventHandler RequestDragDropObject
        {
            add => AddHandler(RequestDragDropObjectEvent, value);
            remove => RemoveHandler(RequestDragDropObjectEvent, value);
        }

        /// <summary>
        /// Raised once for every geometrically matching point pair during a hit test. A handler may
        /// set a Task&lt;bool&gt;. If no task is set, the pair counts as connectable, so with no
        /// handler every geometric match is accepted.
        /// </summary>
        public static readonly RoutedEvent CanConnectEvent = EventManager.RegisterRoutedEvent(nameof(CanConnect),
                                                                                              RoutingStrategy.Bubble,
                                                                                              typeof(CanConnectEventHandler),
                                                                                              typeof(BlockEditor));

        [Category("Behavior")]
        public event CanConnectEventHandler CanConnect
        {
            add => AddHandler(CanConnectEvent, value);
            remove => RemoveHandler(CanConnectEvent, value);
        }

        /// <summary>
        /// Registered under the name string ConnectionChangeEvent. It is raised once per completed
        /// drag or drop, with all connection and disconnection entries gathered for the dragged
        /// element. Entries a handler marks Cancelled are neither applied to undo data nor counted
        /// in the result.
        /// </summary>
        public static readonly RoutedEvent ConnectionChangeEvent = EventManager.RegisterRoutedEvent("ConnectionChangeEvent",
                                                                                                    RoutingStrategy.Bubble,
                                                                                                    typeof(ConnectionEventHandler),
                                                                                                    typeof(BlockEditor));

        [Category("Behavior")]
        public event ConnectionEventHandler ConnectionChange
        {
            add => AddHandler(ConnectionChangeEvent, value);
            remove => RemoveHandler(ConnectionChangeEvent, value);
        }

        /// <summary>
        /// Raised from OnDrop with the drop data, the target section's DataContext and the drop
        /// position in that section's panel coordinates. The handler reports back Section,
        /// SectionIndex and NewObjectId. NewObjectId decides whether the new element is connected
        /// and focused.
        /// </summary>
        public static readonly RoutedEvent BlockDropEvent = EventManager.RegisterRoutedEvent(nameof(BlockDrop),
                                                                                             RoutingStrategy.Bubble,
                                                                                             typeof(BlockDropEventHandler),
                                                                                             typeof(BlockEditor));

        [Category("Behavior")]
        public event BlockDropEventHandler BlockDrop
        {
            add => AddHandler(BlockDropEvent, value);
            remove => RemoveHandler(BlockDropEvent, value);
        }

        /// <summary>
        /// Raised from SetSelectedBlock whenever a previous block selection was cleared or a new
        /// one was set. It carries the read-only SelectedObjects list, or null, and the section's
        /// DataContext.
        /// </summary>
        public static readonly RoutedEvent SelectedObjectsChangedEvent = EventManager.RegisterRoutedEvent(nameof(SelectedObjectsChanged),
                                                                                                          RoutingStrategy.Bubble,
                                                                                                          typeof(SelectedObjectsChangedEventHandler),
                                                                                                          typeof(BlockEditor));

        [Category("Behavior")]
        public event SelectedObjectsChangedEventHandler SelectedObjectsChanged
        {
            add => AddHandler(SelectedObjectsChangedEvent, value);
            remove => RemoveHandler(SelectedObjectsChangedEvent, value);
        }

        public static readonly RoutedEvent SelectedSectionChangedEvent = EventManager.RegisterRoutedEvent(nameof(SelectedSectionChanged),
                                                                                                          RoutingStrategy.Bubble,
                                                                                                          typeof(SelectedSectionChangedEventHandler),
                                                                                                          typeof(BlockEditor));

        [Category("Behavior")]
        public event SelectedSectionChangedEventHandler SelectedSectionChanged
        {
            add => AddHandler(SelectedSectionChangedEvent, value);
            remove => RemoveHandler(SelectedSectionChangedEvent, value);
        }

        /// <summary>
        /// Raised when an element drag finishes and the move or copy is complete. It carries a
        /// DragActionData (positions, z-order, connection changes) or a DragCopyActionData, plus
        /// the dragged item's DataContext. The returned Task is awaited before the drag state is
        /// cleaned up.
        /// </summary>
        public static readonly RoutedEvent DragActionCompletedEvent = EventManager.RegisterRoutedEvent(nameof(DragActionCompleted),
                                                                                                       RoutingStrategy.Bubble,
                                                                                                       typeof(DragActionCompletedEventHandler),
                                                                                                       typeof(BlockEditor));

        [Category("Behavior")]
        public event DragActionCompletedEventHandler DragActionCompleted
        {
            add => AddHandler(DragActionCompletedEvent, value);
            remove => RemoveHandler(DragActionCompletedEvent, value);
        }

        public static readonly RoutedEvent RequestIntelliSenseItemsEvent = EventManager.RegisterRoutedEvent(nameof(RequestIntelliSenseItems),
                                                                                                      RoutingStrategy.Bubble,
                                                                                                      typeof(RequestIntelliSenseItemsEventHandler),
                                                                                                      typeof(BlockEditor));

        [Category("Behavior")]
        public event RequestIntelliSenseItemsEventHandler RequestIntelliSenseItems
        {
            add => AddHandler(RequestIntelliSenseItemsEvent, value);
            remove => RemoveHandler(RequestIntelliSenseItemsEvent, value);
        }

        /// <summary>
        /// Raised by InsertFromIntelliSense with the chosen item, the target element's data, its
        /// section's data, and the point index and part name to attach to.
        /// </summary>
        public static readonly RoutedEvent IntelliSenseInsertEvent = EventManager.RegisterRoutedEvent(nameof(IntelliSenseInsert),
                                                                                                      RoutingStrategy.Bubble,
                                                                                                      typeof(BlockIntelliSenseInsertEventHandler),
                                                                                                      typeof(BlockEditor));

        [Category("Behavior")]
        public event BlockIntelliSenseInsertEventHandler IntelliSenseInsert
        {
            add => AddHandler(IntelliSenseInsertEvent, value);
            remove => RemoveHandler(IntelliSenseInsertEvent, value);
        }

        /// <summary>
        /// Raised by RequestCopy with the DataContexts of an element and of its far-side chain. The
        /// handler fills Copies (and optionally CopyTask), and the first copy becomes the element
        /// that is dragged.
        /// </summary>
        public static readonly RoutedEvent RequestCreateCopyEvent = EventManager.RegisterRoutedEvent(nameof(RequestCreateCopy),
                                                                                                     RoutingStrategy.Bubble,
                                                                                                     typeof(RequestCreateCopyEventHandler),
                                                                                                     typeof(BlockEditor));

        [Category("Behavior")]
        public event RequestCreateCopyEventHandler RequestCreateCopy
        {
            add => AddHandler(RequestCreateCopyEvent, value);
            remove => RemoveHandler(RequestCreateCopyEvent, value);
        }

        /// <summary>
        /// Raised by RemoveTempBlocks so the host can drop the temporary copies created for a
        /// copy-drag once that drag has ended.
        /// </summary>
        public static readonly RoutedEvent RequestRemoveTempBlocksEvent = EventManager.RegisterRoutedEvent(nameof(RequestRemoveTempBlocks),
                                                                                                           RoutingStrategy.Bubble,
                                                                                                           typeof(RequestRemoveTempBlocksEventHandler),
                                                                                                           typeof(BlockEditor));

        [Category("Behavior")]
        public event RequestRemoveTempBlocksEventHandler RequestRemoveTempBlocks
        {
            add => AddHandler(RequestRemoveTempBlocksEvent, value);
            remove => RemoveHandler(RequestRemoveTempBlocksEvent, value);
        }

        /// <summary>
        /// Re-raised from this editor when ItemsControlDragMoveBehavior reports that a section
        /// reorder has finished, passing on the source index, target index and cancel flag.
        /// </summary>
        public static readonly RoutedEvent ItemMovingCompletedEvent = EventManager.RegisterRoutedEvent(nameof(ItemMovingCompleted),
                                                                                                       RoutingStrategy.Bubble,
                                                                                                       typeof(ItemMovingCompletedEventHandler),
                                                                                                       typeof(BlockEditor));

        [Category("Behavior")]
        public event ItemMovingCompletedEventHandler ItemMovingCompleted
        {
            add => AddHandler(ItemMovingCompletedEvent, value);
            remove => RemoveHandler(ItemMovingCompletedEvent, value);
        }

        /// <summary>
        /// Defaults to 1. CoerceScale keeps it between MinScale 0.5 and MaxScale 2.0, so any setter
        /// saturates: 1.95 + 0.1 is stored as 2.0, and 0.3 is stored as 0.5.
        /// </summary>
        public static readonly DependencyProperty ScaleProperty = DependencyProperty.Register(nameof(Scale),
                                                                                              typeof(double),
                                                                                              typeof(BlockEditor),
                                                                                              new FrameworkPropertyMetadata(1d, null, CoerceScale));

        /// <summary>
        /// Half of this size inflates each dragging point rectangle on every side before the
        /// overlap test. With the default 16, a 10x10 rect at (100,50) becomes a 26x26 rect at
        /// (92,42).
        /// </summary>
        public static readonly DependencyProperty ProximityRegionSizeProperty = DependencyProperty.Register(nameof(ProximityRegionSize),
                                                                                                            typeof(double),
                                                                                                            typeof(BlockEditor),
                                                                                                            new FrameworkPropertyMetadata(16.0));

        public static readonly DependencyProperty ElementTemplateSelectorProperty = DependencyProperty.Register(nameof(ElementTemplateSelector),
                                                                                                                typeof(DataTemplateSelector),
                                                                                                                typeof(BlockEditor));

        public static readonly DependencyProperty ShowSectionIndexProperty = DependencyProperty.Register(nameof(ShowSectionIndex),
                                                                                                         typeof(bool),
                                                                                                         typeof(BlockEditor),
                                                                                                         new FrameworkPropertyMetadata(true));

        /// <summary>
        /// -1 means no section is selected. The change callback moves the selected flag between
        /// section containers and clears the block selection.
        /// </summary>
        public static readonly DependencyProperty SelectedSectionIndexProperty = DependencyProperty.Register(nameof(SelectedSectionIndex),
                                                                                                             typeof(int),
                                                                                                             typeof(BlockEditor),
                                                                                                             new FrameworkPropertyMetadata(-1, OnSelectionIndexChanged));

        public static readonly DependencyProperty IntelliSenseFilterProperty = DependencyProperty.Register(nameof(IntelliSenseFilter),
                                                                                                           typeof(Func<object, string, bool>),
                                                                                                           typeof(BlockEditor),
                                                                                                           new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Setting this scrolls to the section, then to the element if it can be found, and focuses
        /// it. OnDrop sets it for a newly dropped element.
        /// </summary>
        public static readonly DependencyProperty CurrentElementInfoProperty = DependencyProperty.Register(nameof(CurrentElementInfo),
                                                                                                           typeof(CurrentElementInfo),
                                                                                                           typeof(BlockEditor),
                                                                                                           new FrameworkPropertyMetadata(OnCurrentElementInfoChanged));

        /// <summary>
        /// Opacity used for the external-drop ghost and for elements being moved. The moved
        /// elements return to 1 when the drag ends.
        /// </summary>
        private const double DraggingOpacity = 0.7;
        private const double MaxScale = 2.0;
        private const double MinScale = 0.5;
        /// <summary>
        /// Non-null only while an internal element drag is active. It is created lazily on the
        /// first DragDelta and cleared by CleanupDrag.
        /// </summary>
        private DragHelper _dragHelper;
        /// <summary>
        /// Non-null only during an external drag after the ghost presenter was created.
        /// CancelDragDrop and EndDragDropAndConnect set it back to null.
        /// </summary>
        private DragDropHelper _dragDropHelper;
        /// <summary>
        /// Weak reference to the selected section container, reused across selections so
        /// SetSelectedSectionInternal only retargets it.
        /// </summary>
        private WeakReference<BlockSectionItem> _selectedSection;
        /// <summary>
        /// Weak references to the selected element and its connected chain. Entries whose targets
        /// are collected are skipped when the selection is read or cleared.
        /// </summary>
        private IList<WeakReference<BlockElement>> _selectedElements;
        private Border _highlightVisual;
        /// <summary>
        /// Template part that hosts the external-drop ghost and the connection hint. It is raised
        /// to the top z-order only while a ghost exists.
        /// </summary>
        private Canvas _canvas;
        /// <summary>
        /// True from the moment an external drag is accepted in OnPreviewDragEnter until OnDrop or
        /// OnDragDropCompleted clears it. It keeps OnDragDropCompleted from cancelling a drop that
        /// OnDrop already handled.
        /// </summary>
        private bool _isDragDropInProgress;
        private ScrollViewer _scrollViewer;
        private BlockElementPresenter _dragDropElementPresenter;
        /// <summary>
        /// System.Threading.Timer, so its callback runs on a thread-pool thread and has to marshal
        /// to the Dispatcher before touching UI elements.
        /// </summary>
        private Timer _dragMonitor;
        /// <summary>
        /// Screen-space origin and DIP size of the editor, captured when the timer starts. A later
        /// resize or move during the same drag is not reflected.
        /// </summary>
        private Rect _editorBounds;
        private DpiScale _dpi;
        private IList<AttachableElement> _hitTestCache;
        /// <summary>
        /// Set at drag start when the drag carries copy data. While set, OnEndDrag and
        /// ConnectionHelper treat the drag as a copy instead of a move.
        /// </summary>
        private BlockDragCopyData _dragCopyData;
        /// <summary>
        /// Element to scroll to and focus that was not found yet. OnItemsCollectionChanged retries
        /// it, because the element may appear once its section's items arrive.
        /// </summary>
        private CurrentElementInfo _pendingSelection;
        /// <summary>
        /// Latest pending debounced hit test of an external drag, kept so OnDrop can wait for it
        /// before reading the hit results.
        /// </summary>
        private Task _dragDeltaTask;

        public int SelectedSectionIndex
        {
            get => (int)GetValue(SelectedSectionIndexProperty);
            set => SetValue(SelectedSectionIndexProperty, value);
        }

        /// <summary>
        /// Read-only list of the DataContexts of the selected element and its far-side connected
        /// chain. It is null when no block is selected.
        /// </summary>
        public IList SelectedObjects { get; private set; }

        public double ProximityRegionSize
        {
            get => (double)GetValue(ProximityRegionSizeProperty);
            set => SetValue(ProximityRegionSizeProperty, value);
        }

        public DataTemplateSelector ElementTemplateSelector
        {
            get => (DataTemplateSelector)GetValue(ElementTemplateSelectorProperty);
            set => SetValue(ElementTemplateSelectorProperty, value);
        }

        public double Scale
        {
            get => (double)GetValue(ScaleProperty);
            set => SetValue(ScaleProperty, value);
        }

        public bool ShowSectionIndex
        {
            get => (bool)GetValue(ShowSectionIndexProperty);
            set => SetValue(ShowSectionIndexProperty, value);
        }

        public Func<object, string, bool> IntelliSenseFilter
        {
            get => (Func<object, string, bool>)GetValue(IntelliSenseFilterProperty);
            set => SetValue(IntelliSenseFilterProperty, value);
        }

        public CurrentElementInfo CurrentElementInfo
        {
            get => GetValue(CurrentElementInfoProperty) as CurrentElementInfo;
            set => SetValue(CurrentElementInfoProperty, value);
        }

        /// <summary>
        /// The panel that the template's ItemsPresenter generated. It is null before
        /// OnApplyTemplate has found the scroll viewer, or before the presenter has created its
        /// panel.
        /// </summary>
        private Panel ItemsHost
        {
            get
            {
                if (_scrollViewer?.Content is ItemsPresenter presenter &&
                    VisualTreeHelper.GetChildrenCount(presenter) > 0)
                {
                    return VisualTreeHelper.GetChild(presenter, 0) as Panel;
                }

                return null;
            }
        }

        /// <summary>
        /// The class handlers catch BlockElement drag events bubbling up from any element inside
        /// any editor instance and forward them to that instance. AllowDrop defaults to true so
        /// drag events arrive without extra markup.
        /// </summary>
        static BlockEditor()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(BlockEditor), new FrameworkPropertyMetadata(typeof(BlockEditor)));
            EventManager.RegisterClassHandler(typeof(BlockEditor),
                                              BlockElement.DragStartedEvent,
                                              new DragStartedEventHandler(OnElementDragStarted));
            EventManager.RegisterClassHandler(typeof(BlockEditor),
                                              BlockElement.DragDeltaEvent,
                                              new DragDeltaEventHandler(OnElementDragDelta));
            EventManager.RegisterClassHandler(typeof(BlockEditor),
                                              BlockElement.DragCompletedEvent,
                                              new DragCompletedEventHandler(OnElementDragCompleted));
            EventManager.RegisterClassHandler(typeof(BlockEditor),
                                              ItemsControlDragMoveBehavior.ItemMovingCompletedEvent,
                                              new ItemMovingCompletedEventHandler(OnItemMovingCompleted));
            EventManager.RegisterClassHandler(typeof(BlockEditor),
                                              ItemsControlDragMoveBehavior.ItemMovingStartedEvent,
                                              new ItemMovingCompletedEventHandler(OnItemMovingStarted));
            AllowDropProperty.OverrideMetadata(typeof(BlockEditor), new FrameworkPropertyMetadata(true));
        }

        /// <summary>
        /// The ShouldSerialize method below lets the designer serializer skip this collection while
        /// it is empty.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ObservableCollection<GroupStyle> IntelliSenseGroupStyle { get; } = new ObservableCollection<GroupStyle>();

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool ShouldSerializeIntelliSenseGroupStyle()
        {
            return IntelliSenseGroupStyle.Count > 0;
        }

        /// <summary>
        /// The collection subscription cancels an active element drag and re-applies the selection
        /// and pending focus whenever sections are added, removed or reset.
        /// </summary>
        public BlockEditor()
        {
            CreateCommandBindings();
            ((INotifyCollectionChanged)Items).CollectionChanged += OnItemsCollectionChanged;
        }

        private void CreateCommandBindings()
        {
            CommandBindings.Add(CreateCommandBinding(BlockEditorCommands.Zoom,
                                                                   PerformZoom,
                                                                   CanZoom));
            CommandBindings.Add(CreateCommandBinding(BlockEditorCommands.GoToSection,
                                                                   GoToSection,
                                                                   CanGoToSection));
            CommandBindings.Add(CreateCommandBinding(BlockEditorCommands.ZoomToNormal,
                                                                   PerformZoomToNormal,
                                                                   CanZoomToNormal));
            CommandBindings.Add(CreateCommandBinding(BlockEditorCommands.AddComment,
                                                                   OnAddComment,
                                                                   CanAddComment));
            CommandBindings.Add(CreateCommandBinding(BlockEditorCommands.DeleteComment,
                                                                   OnDeleteComment,
                                                                   CanMakeChangesToComment));
            CommandBindings.Add(CreateCommandBinding(BlockEditorCommands.ToggleCommentVisibility,
                                                                   OnToggleCommentVisibility,
                                                                   CanMakeChangesToComment));
        }

        /// <summary>
        /// Acts only for a boxed int parameter inside 0..Items.Count-1. CanGoToSection applies the
        /// same test, so other parameters leave the command disabled.
        /// </summary>
        private void GoToSection(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Parameter is int sectionIndex &&
                sectionIndex >= 0 &&
                sectionIndex < Items.Count)
            {
                SelectAndScrollToSection(sectionIndex);
            }
        }

        private void CanGoToSection(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = e.Parameter is int sectionIndex &&
                           sectionIndex >= 0 &&
                           sectionIndex < Items.Count;
        }

        /// <summary>
        /// Acts on the first selected element that is a TriggerElement. Non-trigger selections are
        /// ignored by every comment command.
        /// </summary>
        private void OnAddComment(object sender, ExecutedRoutedEventArgs e)
        {
            var blockElement = GetSelectedTriggerElement();

            if (blockElement != null && blockElement.IsCommentAllowed())
            {
                blockElement.BeginAddComment();
            }
        }

        /// <summary>
        /// Enabled only for a selected trigger that allows comments and has none yet, so AddComment
        /// and the two commands below never apply to the same state.
        /// </summary>
        private void CanAddComment(object sender, CanExecuteRoutedEventArgs e)
        {
            var blockElement = GetSelectedTriggerElement();

            e.CanExecute = blockElement != null && blockElement.IsCommentAllowed() && !blockElement.HasComment;
        }

        /// <summary>
        /// SetCurrentValue changes the values without replacing bindings, so the comment and its
        /// visibility flag keep flowing back to the view model.
        /// </summary>
        private void OnDeleteComment(object sender, ExecutedRoutedEventArgs e)
        {
            var blockElement = GetSelectedTriggerElement();

            if (blockElement != null)
            {
                blockElement.SetCurrentValue(BlockElement.CommentProperty, null);
                blockElement.SetCurrentValue(BlockElement.ShowCommentProperty, false);
            }
        }

        private void OnToggleCommentVisibility(object sender, ExecutedRoutedEventArgs e)
        {
            var blockElement = GetSelectedTriggerElement();

            if (blockElement != null && blockElement.IsCommentAllowed())
            {
                blockElement.SetCurrentValue(BlockElement.ShowCommentProperty, !blockElement.ShowComment);
            }
        }

        /// <summary>
        /// Used by both DeleteComment and ToggleCommentVisibility. It is false when no trigger is
        /// selected or the trigger has no comment.
        /// </summary>
        private void CanMakeChangesToComment(object sender, CanExecuteRoutedEventArgs e)
        {
            var blockElement = GetSelectedTriggerElement();

            e.CanExecute = blockElement?.HasComment ?? false;
        }

        /// <summary>
        /// Compares the scale as whole percent, so 1.004 rounds to 100 and the command is disabled,
        /// while 1.006 rounds to 101 and it is enabled.
        /// </summary>
        private void CanZoomToNormal(object sender, CanExecuteRoutedEventArgs e)
        {
            var value = (int)Math.Round(Scale * 100);
            e.CanExecute = !value.Equals(100);
        }

        private void PerformZoomToNormal(object sender, ExecutedRoutedEventArgs e)
        {
            Scale = 1d;
        }

        /// <summary>
        /// Disabled when the scale, rounded to two decimals, already equals the clamped target.
        /// Scale 1.5 with parameter "1.5" is disabled, and a parameter of 3 targets 2.0.
        /// </summary>
        private void CanZoom(object sender, CanExecuteRoutedEventArgs e)
        {
            var currentValue = Math.Round(Scale, 2);
            e.CanExecute = !currentValue.Equals(ZoomValueFromParam(e.Parameter));
        }

        private void PerformZoom(object sender, ExecutedRoutedEventArgs e)
        {
            Scale = ZoomValueFromParam(e.Parameter);
        }

        /// <summary>
        /// Parameters that cannot be converted give 1. Converted values are clamped to 0.5..2.0, so
        /// 0.25 gives 0.5 and 2.7 gives 2.0.
        /// </summary>
        private static double ZoomValueFromParam(object parameter)
        {
            if (PrimitiveValueConverter.TryConvert(parameter, out double value))
            {
                return Math.Max(0, Math.Max(MinScale, Math.Min(MaxScale, value)));
            }

            return 1d;
        }

        private static CommandBinding CreateCommandBinding(ICommand command,
                                                           ExecutedRoutedEventHandler execute,
                                                           CanExecuteRoutedEventHandler canExecute)
        {
            return new CommandBinding(command, execute, canExecute);
        }

        /// <summary>
        /// async void override: everything after the await runs later on the UI thread, after WPF
        /// has already processed this event's Effects and Handled.
        /// </summary>
        protected override async void OnPreviewDragEnter(DragEventArgs e)
        {
            // Re-entering while an external drag is active only shows the ghost again, which the
            // drag monitor hid when the cursor left the editor.
            if (_dragDropHelper != null)
            {
                _dragDropElementPresenter.Visibility = Visibility.Visible;

                return;
            }

            // Drags that do not carry BlockDragDropData are refused and any leftover drag state is
            // cleared.
            var dragDropData = e.Data.GetDragDropData<BlockDragDropData>();

            if (dragDropData == null)
            {
                CancelDragDrop();
                e.Effects = DragDropEffects.None;

                return;
            }

            // Handlers may inspect and handle the original DragEventArgs through these args. A
            // handled event means the editor stays out of this drag.
            var args = new RequestDragDropObjectEventArgs(e, dragDropData)
                       {
                           RoutedEvent = RequestDragDropObjectEvent
                       };
            RaiseEvent(args);

            if (e.Handled)
            {
                return;
            }

            e.Handled = true;
            // The flag is set before awaiting the block so OnDrop and OnDragDropCompleted see an
            // active drag even while the ghost is still being built.
            _isDragDropInProgress = true;

            // Creating the ghost fails when one already exists, the canvas part is missing, no
            // BlockTask or block was produced, or no template selector is set. Any of these
            // abandons the drag.
            if (!await AddDragDropElement(args))
            {
                _isDragDropInProgress = false;
                CancelDragDrop();

                return;
            }

            // The helper is created only after the ghost exists, because its delayed hit test
            // reads the ghost's BlockElement.
            _dragDropHelper = DragDropHelper.BeginDrag(this);
            // Removing before adding keeps a single subscription to the static DragDropManager
            // event across repeated drag enters.
            DragDropManager.DragDropCompleted -= OnDragDropCompleted;
            DragDropManager.DragDropCompleted += OnDragDropCompleted;
            StartDragTimer();
        }

        /// <summary>
        /// Fires for every drag-and-drop completion reported by DragDropManager. It cleans up only
        /// a drag this editor still marks as in progress, which covers drags that ended without
        /// reaching OnDrop here.
        /// </summary>
        private void OnDragDropCompleted(object sender, EventArgs e)
        {
            if (!_isDragDropInProgress)
            {
                return;
            }

            _isDragDropInProgress = false;
            CancelDragDrop();
        }

        /// <summary>
        /// Runs about every 50 ms on a thread-pool thread. It compares the screen cursor position
        /// with the editor's captured screen rectangle and, when the cursor is outside, hides the
        /// ghost and auto-scrolls on the UI thread.
        /// </summary>
        private void OnDragMonitorTick(object state)
        {
            var position = NativeMethods.GetMousePosition();
            var bounds = _editorBounds;
            // RenderSize is in DIPs while the origin from PointToScreen is in device pixels, so
            // the size is scaled: 800x600 at a 1.5 factor becomes 1200x900.
            bounds.Width *= _dpi.DpiScaleX;
            bounds.Height *= _dpi.DpiScaleX;

            // While the cursor is inside the editor nothing happens here. OnPreviewDragEnter makes
            // the ghost visible again on re-entry.
            if (!bounds.Contains(position))
            {
                Dispatcher.InvokeAsync(() =>
                {
                    if (_dragDropElementPresenter != null)
                    {
                        _dragDropElementPresenter.Visibility = Visibility.Hidden;
                    }

                    AutoScroll(position, bounds);
                });
            }
        }

        /// <summary>
        /// Each axis is handled on its own: the cursor's distance past the edge picks the direction
        /// and how many lines to scroll, and offsets already at 0 block scrolling back.
        /// </summary>
        private void AutoScroll(Point position, Rect bounds)
        {
            if (position.Y < bounds.Y && _scrollViewer.VerticalOffset > 0)
            {
                ScrollLines(Orientation.Vertical, false, bounds.Y - position.Y);
            }
            else if (position.Y > bounds.Bottom && _scrollViewer.VerticalOffset < _scrollViewer.ExtentHeight)
            {
                ScrollLines(Orientation.Vertical, true, position.Y - bounds.Bottom);
            }

            if (position.X < bounds.X && _scrollViewer.HorizontalOffset > 0)
            {
                ScrollLines(Orientation.Horizontal, false, bounds.X - position.X);
            }
            else if (position.X > bounds.Right && _scrollViewer.HorizontalOffset < _scrollViewer.ExtentWidth)
            {
                ScrollLines(Orientation.Horizontal, true, position.X - bounds.Right);
            }
        }

        /// <summary>
        /// Scrolls at least 1 and at most 5 lines per tick. A cursor 5 px past the edge scrolls 1
        /// line, 45 px scrolls 3, and 300 px scrolls 5. The loop stops early once the edge helper
        /// reports no more room.
        /// </summary>
        private void ScrollLines(Orientation orientation, bool forward, double delta)
        {
            var lines = Math.Min(5, Math.Max(1, (int)Math.Ceiling(delta / 20))); // after every 20px closer to the edge increment line count.

            for (var i = 0; i < lines; i++)
            {
                var success = orientation == Orientation.Horizontal ?
                    ScrollHorizontal(forward) :
                    ScrollVertical(forward);

                if (!success)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Returns whether the offset read after the line scroll still leaves room in that
        /// direction, so ScrollLines can stop early.
        /// </summary>
        private bool ScrollHorizontal(bool forward)
        {
            if (forward)
            {
                _scrollViewer.LineRight();

                return _scrollViewer.HorizontalOffset < _scrollViewer.ExtentWidth;
            }

            _scrollViewer.LineLeft();

            return _scrollViewer.HorizontalOffset > 0;
        }

        private bool ScrollVertical(bool forward)
        {
            if (forward)
            {
                _scrollViewer.LineDown();

                return _scrollViewer.VerticalOffset < _scrollViewer.ExtentHeight;
            }

            _scrollViewer.LineUp();

            return _scrollViewer.VerticalOffset > 0;
        }

        /// <summary>
        /// Fires repeatedly while the cursor moves over the editor. It moves the ghost under the
        /// cursor and schedules the debounced hit test, keeping its task for OnDrop.
        /// </summary>
        protected override void OnPreviewDragOver(DragEventArgs e)
        {
            // Cleared first so that a drag without block data, or one that has no ghost yet,
            // leaves OnDrop nothing stale to wait for.
            _dragDeltaTask = null;
            var dragDropData = e.Data.GetDragDropData<BlockDragDropData>();

            if (dragDropData == null)
            {
                e.Effects = DragDropEffects.None;

                return;
            }

            e.Handled = true;

            // Drag-over can arrive before the awaited ghost creation in OnPreviewDragEnter has
            // finished. In that case the event is only marked handled.
            if (_dragDropElementPresenter == null)
            {
                return;
            }

            PositionDragDropElement(e, dragDropData);
            _dragDeltaTask = _dragDropHelper.DragDelta();
        }

        /// <summary>
        /// async void override. It stops the monitor, waits for the last hit test, resolves the
        /// target section and position, raises BlockDrop, then connects or cancels, and finally
        /// focuses the new element.
        /// </summary>
        protected override async void OnDrop(DragEventArgs e)
        {
            // The flag is cleared first so a DragDropCompleted notification arriving during the
            // awaits below does not cancel this drop.
            _isDragDropInProgress = false;
            StopDragDropTimer();
            var data = e.Data.GetDragDropData<BlockDragDropData>();

            if (data == null)
            {
                e.Effects = DragDropEffects.None;
                CancelDragDrop();

                return;
            }

            // The empty continuation completes whether the hit test succeeded or faulted, so
            // awaiting it waits without rethrowing the hit test's exception.
            if (_dragDeltaTask is { } task)
            {
                await task.ContinueWith(_ =>
                {
                    // make sure hit test task is finished before OnDrop.
                });
            }

            var position = e.GetPosition(this);
            // The section of the best highlighted target wins. A visual hit test at the drop point
            // is used only when nothing was highlighted.
            var hitTestInfo = _dragDropHelper?.HitTests;
            var target = hitTestInfo?.FirstOrDefault()?.TargetElement;
            var found = target?.BlockSection;

            // The hit-test callback climbs from the hit visual to its BlockSectionItem and stops
            // at the first section found.
            if (found == null)
            {
                Utils.HitTest<BlockSectionItem>(this, position, null, d =>
                {
                    if (d is not BlockSectionItem item)
                    {
                        item = Utils.GetVisualParent<BlockSectionItem>(d);
                    }

                    if (item == null)
                    {
                        return (false, HitTestResultBehavior.Continue);
                    }

                    found = item;

                    return (false, HitTestResultBehavior.Stop);
                });
            }

            // Converts to the section panel's coordinates and subtracts the mouse-down offset,
            // giving the block's top-left. Cursor (300,200) in the section, panel offset (10,40)
            // and mouse-down (20,15) give (270,145).
            if (found != null)
            {
                position = e.GetPosition(found);
                var transform = found.ItemsHost.TransformToAncestor(found);
                var offset = transform.Transform(default(Point));
                position.X -= data.MouseDownPosition.X + offset.X;
                position.Y -= data.MouseDownPosition.Y + offset.Y;
            }
            else
            {
                // With no section under the cursor, the handler receives a (0,0) position and a
                // null section context.
                position = default;
            }

            // The handler may set Handled, Section, SectionIndex, NewObjectId and a Task. The Task
            // is awaited before any of these are read.
            var eventArgs = new BlockDropEventArgs(data, found?.DataContext, position)
                            {
                                RoutedEvent = BlockDropEvent
                            };
            RaiseEvent(eventArgs);

            if (eventArgs.Task is not null)
            {
                await eventArgs.Task;
            }

            // The drop is connected only when the handler left it unhandled and reported both a
            // section and a new object id. Otherwise only the drag state is torn down.
            if (eventArgs.Handled || eventArgs.Section == null || eventArgs.NewObjectId == null)
            {
                CancelDragDrop();
            }
            else
            {
                await EndDragDropAndConnect(found, eventArgs.NewObjectId);
            }

            // Focusing depends only on NewObjectId, so a handled drop that still created an object
            // also gets its element selected and scrolled to.
            if (eventArgs.NewObjectId is not null)
            {
                SetCurrentValue(CurrentElementInfoProperty, new CurrentElementInfo(eventArgs.SectionIndex, eventArgs.NewObjectId));
            }
        }

        /// <summary>
        /// Returns false without side effects when a ghost already exists or a prerequisite is
        /// missing. Otherwise it adds a semi-transparent presenter for the awaited block to the
        /// canvas at the cursor.
        /// </summary>
        private async Task<bool> AddDragDropElement(RequestDragDropObjectEventArgs e)
        {
            if (_dragDropElementPresenter != null)
            {
                return false;
            }

            if (_canvas == null)
            {
                return false;
            }

            if (e.BlockTask == null)
            {
                return false;
            }

            var block = await e.BlockTask;

            if (block == null)
            {
                return false;
            }

            var blockTemplateSelector = ElementTemplateSelector;

            if (blockTemplateSelector == null)
            {
                return false;
            }

            // The canvas is lifted above every section while the ghost exists.
            // RemoveDragDropElement puts it back to 0.
            Panel.SetZIndex(_canvas, int.MaxValue);
            _dragDropElementPresenter = new BlockElementPresenter
                                        {
                                            ContentTemplateSelector = blockTemplateSelector,
                                            Content = block,
                                            Opacity = DraggingOpacity
                                        };

            _canvas.Children.Add(_dragDropElementPresenter);
            PositionDragDropElement(e.DragEventArgs, e.DragDropData);

            return true;
        }

        /// <summary>
        /// The ghost is removed before connecting so the hit search and lookup deal only with the
        /// real dropped element. Without a helper only the attachable-part cache is cleared.
        /// </summary>
        private async Task EndDragDropAndConnect(BlockSectionItem sectionItem, object droppedObjectId)
        {
            if (_highlightVisual?.Background != null)
            {
                _highlightVisual.Background = null;
            }

            // Also stops the drag monitor, so auto-scrolling ends once the drop is being
            // processed.
            RemoveDragDropElement();

            if (_dragDropHelper != null)
            {
                await _dragDropHelper.EndDragDropAndConnect(sectionItem, droppedObjectId);
                _dragDropHelper = null;
            }
            else
            {
                ResetHitTestCache();
            }
        }

        /// <summary>
        /// Can be called when no external drag is active, because every step checks for null first.
        /// It clears the hint, the subscription, the ghost, the cache and the helper.
        /// </summary>
        private void CancelDragDrop()
        {
            _dragDeltaTask = null;

            if (_highlightVisual?.Background != null)
            {
                _highlightVisual.Background = null;
            }

            // Unsubscribing here is the counterpart of the subscription in OnPreviewDragEnter, so
            // a finished drag stops listening to the static event.
            DragDropManager.DragDropCompleted -= OnDragDropCompleted;
            RemoveDragDropElement();
            ResetHitTestCache();

            if (_dragDropHelper == null)
            {
                return;
            }

            _dragDropHelper.EndDragDrop();
            _dragDropHelper = null;
        }

        /// <summary>
        /// Used by both drag flows and by section reordering. It captures DPI and screen bounds
        /// once, then replaces any running monitor with a new one.
        /// </summary>
        private void StartDragTimer()
        {
            _dpi = VisualTreeHelper.GetDpi(this);
            _editorBounds = new Rect(PointToScreen(default(Point)), RenderSize);
            _dragMonitor?.Dispose();
            // Due time 0 makes the first tick run at once, and later ticks follow every 50 ms.
            _dragMonitor = new Timer(OnDragMonitorTick, null, 0, 50);
        }

        private void StopDragDropTimer()
        {
            _dragMonitor?.Dispose();
            _dragMonitor = null;
        }

        /// <summary>
        /// Stops the monitor first so no further tick can hide a presenter that is about to be
        /// removed.
        /// </summary>
        private void RemoveDragDropElement()
        {
            StopDragDropTimer();

            if (_canvas == null || _dragDropElementPresenter == null)
            {
                return;
            }

            // Restores the canvas z-order raised in AddDragDropElement.
            Panel.SetZIndex(_canvas, 0);

            for (var i = 0; i < _canvas.Children.Count; i++)
            {
                if (_canvas.Children[i] != _dragDropElementPresenter)
                {
                    continue;
                }

                _canvas.Children.RemoveAt(i);

                break;
            }

            _dragDropElementPresenter = null;
        }

        /// <summary>
        /// Keeps the cursor at the same offset inside the ghost as at mouse-down. Cursor (120,80)
        /// on the canvas with mouse-down (20,10) places the ghost at (100,70).
        /// </summary>
        private void PositionDragDropElement(DragEventArgs e, BlockDragDropData dragDropData)
        {
            var position = e.GetPosition(_canvas);
            position.X -= dragDropData.MouseDownPosition.X;
            position.Y -= dragDropData.MouseDownPosition.Y;
            Canvas.SetLeft(_dragDropElementPresenter, position.X);
            Canvas.SetTop(_dragDropElementPresenter, position.Y);
        }

        /// <summary>
        /// Detaches from the previous scroll viewer before looking up the parts again. Missing
        /// parts leave their fields null, and the features using them then skip their work.
        /// </summary>
        public override void OnApplyTemplate()
        {
            if (_scrollViewer != null)
            {
                _scrollViewer.ScrollChanged -= OnScrollChanged;
            }

            _canvas = GetTemplateChild("PART_HighlightCanvas") as Canvas;
            _highlightVisual = GetTemplateChild("PART_HighlightVisual") as Border;
            _scrollViewer = GetTemplateChild("PART_ScrollViewer") as ScrollViewer;

            if (_scrollViewer != null)
            {
                _scrollViewer.ScrollChanged += OnScrollChanged;
            }

            base.OnApplyTemplate();
        }

        /// <summary>
        /// Scrolling changes which elements are inside the viewport, so the cached candidate parts
        /// from GetVisibleAttachableElements are dropped.
        /// </summary>
        private void OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ResetHitTestCache();
        }

        /// <summary>
        /// A section reorder has ended. The monitor that OnItemMovingStarted started is stopped and
        /// the result is re-raised as this editor's own routed event.
        /// </summary>
        private static void OnItemMovingCompleted(object sender, ItemMovingCompletedEventArgs e)
        {
            if (sender is not BlockEditor blockEditor)
            {
                return;
            }

            blockEditor.StopDragDropTimer();
            var args = new ItemMovingCompletedEventArgs(e.SourceIndex, e.TargetIndex, e.Canceled)
                       {
                           RoutedEvent = ItemMovingCompletedEvent
                       };
            blockEditor.RaiseEvent(args);
        }

        /// <summary>
        /// Starts the auto-scroll monitor so reordering sections can scroll the editor when the
        /// cursor leaves it.
        /// </summary>
        private static void OnItemMovingStarted(object sender, ItemMovingCompletedEventArgs e)
        {
            if (sender is BlockEditor blockEditor)
            {
                blockEditor.StartDragTimer();
            }
        }

        /// <summary>
        /// Records the copy data when the start event carries it, and null otherwise, so a plain
        /// drag clears whatever an earlier copy-drag left.
        /// </summary>
        private static void OnElementDragStarted(object sender, DragStartedEventArgs e)
        {
            if (sender is BlockEditor blockEditor &&
                e.OriginalSource is BlockElement)
            {
                // Only the ScriptBlockDragStartedEventArgs subtype carries copy data. Other args
                // give null through the as-cast.
                blockEditor._dragCopyData = (e as ScriptBlockDragStartedEventArgs)?.CopyData;
            }
        }

        /// <summary>
        /// The drag helper is created on the first delta, not at drag start, so a click without
        /// movement never rearranges z-order or starts the monitor.
        /// </summary>
        private static void OnElementDragDelta(object sender, DragDeltaEventArgs e)
        {
            if (sender is not BlockEditor blockEditor)
            {
                return;
            }

            if (e.OriginalSource is not BlockElement element)
            {
                return;
            }

            // Checking _dragHelper ties one drag helper to one continuous drag until OnEndDrag
            // runs CleanupDrag.
            if (blockEditor._dragHelper == null)
            {
                blockEditor.BeginDrag(element);
            }

            blockEditor.DragElement(e);
        }

        private void DragElement(DragDeltaEventArgs e)
        {
            _dragHelper.DragDelta(e);
        }

        /// <summary>
        /// Clears any previous drag state before building a new helper for the element that just
        /// started moving.
        /// </summary>
        private void BeginDrag(BlockElement draggingElement)
        {
            CleanupDrag();
            _dragHelper = DragHelper.BeginDrag(this, draggingElement);
            StartDragTimer();
        }

        /// <summary>
        /// Ends an element drag as cancelled, but only while the left mouse button is still down.
        /// It is called when the items collection changes.
        /// </summary>
        public void CancelDrag()
        {
            if (Mouse.LeftButton == MouseButtonState.Pressed)
            {
                OnEndDrag(new DragCompletedEventArgs(0, 0, true));
            }
        }

        /// <summary>
        /// async void class handler: exceptions from OnEndDrag surface on the Dispatcher rather
        /// than to the caller.
        /// </summary>
        private static async void OnElementDragCompleted(object sender, DragCompletedEventArgs e)
        {
            if (sender is BlockEditor blockEditor)
            {
                await blockEditor.OnEndDrag(e);
            }
        }

        /// <summary>
        /// For a copy-drag the move is finalized only when exactly Control is held at release;
        /// Ctrl+Shift or no modifier skips EndDrag. The finally block removes temporary copies and
        /// clears drag state even if EndDrag throws.
        /// </summary>
        private async Task OnEndDrag(DragCompletedEventArgs e)
        {
            try
            {
                if (_dragHelper != null && (_dragCopyData == null || Keyboard.Modifiers == ModifierKeys.Control))
                {
                    await _dragHelper.EndDrag(e.Canceled);
                }
            }
            finally
            {
                // Temporary copies go before CleanupDrag nulls the helper. RemoveTempBlocks does
                // nothing if the copy path already removed them.
                RemoveTempBlocks();
                CleanupDrag();
            }
        }

        /// <summary>
        /// Does nothing for a plain drag. Clearing the copy data after raising makes a second call
        /// harmless, which the copy path and OnEndDrag both rely on.
        /// </summary>
        private void RemoveTempBlocks()
        {
            if (_dragCopyData == null)
            {
                return;
            }

            var args = new RequestRemoveTempBlocksEventArgs(_dragCopyData.SectionIndex, _dragCopyData.Blocks)
                       {
                           RoutedEvent = RequestRemoveTempBlocksEvent
                       };
            RaiseEvent(args);
            _dragCopyData = null;
        }

        /// <summary>
        /// Returns the handler's Task when one was set, so callers can await model updates, and a
        /// completed task otherwise.
        /// </summary>
        private Task RaiseDragActionCompleted(object dragActionData, object draggingItem)
        {
            var args = new DragActionCompletedEventArgs(dragActionData, draggingItem)
                       {
                           RoutedEvent = DragActionCompletedEvent
                       };
            RaiseEvent(args);

            return args.Task ?? Task.CompletedTask;
        }

        /// <summary>
        /// Candidate parts come from the cache, so they are collected once per drag and scroll
        /// position. Only the point-by-point comparison is redone on each hit test.
        /// </summary>
        private Task<ICollection<HitTestItem>> FindAllPossibleConnections(BlockElement draggingElement)
        {
            var targetCandidates = GetVisibleAttachableElements(draggingElement);

            return FindConnections(draggingElement, targetCandidates);
        }

        /// <summary>
        /// Returns the cached list whatever the argument, until ResetHitTestCache clears it on
        /// scroll or at the end of a drag.
        /// </summary>
        private IList<AttachableElement> GetVisibleAttachableElements(BlockElement draggingElement)
        {
            if (_hitTestCache != null)
            {
                return _hitTestCache;
            }

            // The viewport is the editor's own render area in its own coordinates.
            var viewPort = new Rect(new Point(0, 0), RenderSize);

            // Keeps sections and elements that overlap the viewport, excluding the dragged element
            // (by reference and by id) and everything moving with it, and flattens them into their
            // attachable parts. A missing items host gives null, which FindConnections treats as
            // no candidates.
            return _hitTestCache = ItemsHost?.Children
                                            .OfType<BlockSectionItem>()
                                            .Where(section => IsInViewPort(viewPort, section))
                                            .SelectMany(section => section.ItemsHost.Children.OfType<BlockElementPresenter>())
                                            .Select(elementPresenter => elementPresenter.BlockElement)
                                            .Where(element => element != null &&
                                                              draggingElement != element &&
                                                              !Equals(draggingElement.ElementId, element.ElementId) &&
                                                              _dragHelper?.IsMovingItem(element) != true &&
                                                              IsInViewPort(viewPort, element))
                                            .SelectMany(element => element.GetAttachableParts())
                                            .ToList();
        }

        /// <summary>
        /// Called on scroll, at drag end and after drops, so the next hit test rebuilds the
        /// candidate list from the current layout.
        /// </summary>
        private void ResetHitTestCache()
        {
            _hitTestCache = null;
        }

        /// <summary>
        /// Any overlap counts, so a section partly scrolled out stays a candidate. The rectangle
        /// uses the element's RenderSize at its top-left in editor coordinates.
        /// </summary>
        private bool IsInViewPort(Rect viewPort, FrameworkElement element)
        {
            var point = element.TransformToAncestor(this).Transform(default(Point));
            var rect = new Rect(point, element.RenderSize);

            return rect.IntersectsWith(viewPort);
        }

        /// <summary>
        /// Streams hits from every source part against every candidate part and keeps the best hit
        /// per target element. Results stay within one section: a hit from a different section than
        /// the previous hit replaces the whole set only when its overlap (width plus height) beats
        /// the largest seen so far.
        /// </summary>
        private async Task<ICollection<HitTestItem>> FindConnections(
            BlockElement source,
            IList<AttachableElement> targetParts)
        {
            // No candidates returns an empty array, not null, so callers can read Count directly.
            if (targetParts == null || targetParts.Count == 0)
            {
                return Array.Empty<HitTestItem>();
            }

            // Keyed by target element id, so each target contributes at most one hit.
            var hitTests = new Dictionary<object, HitTestItem>();
            var sourceParts = source.GetAttachableParts();
            BlockSectionItem lastTargetSection = null;
            var maxInterSectionSize = default(double);

            foreach (var sourcePart in sourceParts)
            {
                // Parts of the source itself and of elements moving with the drag are filtered out
                // again here, because the cache may have been built for another dragging element.
                var candidates = targetParts.Where(targetPart => targetPart.BlockElement != source &&
                                                                  _dragHelper?.IsMovingItem(targetPart.BlockElement) != true)
                                            .ToAsyncEnumerable()
                                            .SelectMany(targetPart => FindConnectionsBetweenParts(source,
                                                                                                  targetPart.BlockElement,
                                                                                                  sourcePart,
                                                                                                  targetPart));

                await foreach (var hitTestInfo in candidates)
                {
                    // The out value named added is true when the stored entry beat the new hit, so
                    // the write below happens only for a new target or a better hit.
                    var hitTest = FindHitTestItem(hitTestInfo, hitTests, sourcePart, out var targetId, out var added);
                    var intersectionSize = hitTest.IntersectionSize.Width + hitTest.IntersectionSize.Height;

                    // The first hit, or one in the same section as the previous hit, is accepted
                    // and raises the running maximum. Example: section A hit with overlap 10 is
                    // stored and the maximum becomes 10.
                    if (lastTargetSection == null || lastTargetSection == hitTest.TargetElement.BlockSection)
                    {
                        maxInterSectionSize = Math.Max(intersectionSize, maxInterSectionSize);

                        if (!added)
                        {
                            hitTests[targetId] = hitTest;
                        }
                    }
                    else
                    {
                        // Continuing the example: a section B hit of 6 is ignored, while a B hit
                        // of 14 clears all A hits and becomes the only entry with maximum 14.
                        if (maxInterSectionSize < intersectionSize)
                        {
                            maxInterSectionSize = intersectionSize;
                            hitTests.Clear();
                            hitTests[targetId] = hitTest;
                        }
                    }

                    // Updated even for an ignored hit, so the next hit is compared against this
                    // section, not the one the stored hits belong to.
                    lastTargetSection = hitTest.TargetElement.BlockSection;
                }
            }

            return hitTests.Values;
        }

        /// <summary>
        /// Chooses between a new hit and what is already stored. The hit for the same target id is
        /// compared first. If the new hit wins that, or no entry exists, it is compared with a
        /// stored hit that uses the same dragging part and point, and that entry is removed when
        /// the new hit wins.
        /// </summary>
        private static HitTestItem FindHitTestItem(HitTestItem hitTestInfo,
            Dictionary<object, HitTestItem> hitTests,
            AttachableElement sourcePart,
            out object targetId,
            out bool existing)
        {
            var hitTest = hitTestInfo;
            targetId = hitTest.TargetElement.ElementId;
            existing = false;

            // check for existing target entry.
            if (hitTests.TryGetValue(targetId, out var existingOne))
            {
                // GetClosest keeps the first argument on ties, so an equal overlap leaves the
                // stored hit in place.
                hitTest = GetClosest(existingOne, hitTest);
                existing = hitTest == existingOne;
            }

            if (!existing)
            {
                // check if there is another target entry for the same source part and dragging point.
                var kv = hitTests.FirstOrDefault(kv => kv.Value.DraggingPart == sourcePart &&
                    kv.Value.DraggingPointIndex == hitTestInfo.DraggingPointIndex);

                // Keeps one dragging point from pointing at two targets: the weaker of the two
                // hits that share the point is dropped.
                if (kv.Value != null)
                {
                    hitTest = GetClosest(kv.Value, hitTest);
                    existing = hitTest == kv.Value;

                    if (!existing)
                    {
                        hitTests.Remove(kv.Key);
                    }
                }
            }

            return hitTest;
        }

        /// <summary>
        /// Yields a HitTestItem for each source point and target point whose rectangles overlap
        /// after inflating the source rect, whose sides and directions fit, and which the
        /// CanConnect handlers accept. Rects and AttachablePoints of a part are indexed in
        /// parallel.
        /// </summary>
        private async IAsyncEnumerable<HitTestItem> FindConnectionsBetweenParts(BlockElement source,
                                                                                BlockElement target,
                                                                                AttachableElement sourcePart,
                                                                                AttachableElement targetPart)
        {
            // The external-drop ghost is never a target of its own search.
            if (_dragDropElementPresenter?.BlockElement == target)
            {
                yield break;
            }

            // do not find candidates for children of source.
            if (IsTargetAttachedToSourceAsChild(source, target))
            {
                // Elements hanging from the source through an attach-to-element part move with it
                // and are not offered as targets.
                yield break;
            }

            var sourcePoints = sourcePart.AttachablePoints;
            var targetPoints = targetPart.AttachablePoints;
            var sourceRects = sourcePart.GetConnectionRects();
            var targetRects = targetPart.GetConnectionRects();
            // Half the region on each side, so the inflated rect grows by the full
            // ProximityRegionSize in width and height.
            var threshold = ProximityRegionSize / 2;
            var sourceTransform = sourcePart.TransformToAncestor(this);
            var targetTransform = targetPart.TransformToAncestor(this);

            for (var s = 0; s < sourceRects.Length; s++)
            {
                // Occupied points on attach-to-element parts are skipped. Occupied points on other
                // parts stay in play, so a drag can move such a point to a new target.
                if (source.GetConnection(s, sourcePart.PartName) != null && sourcePart.AttachToElement)
                {
                    continue;
                }

                var sourceRect = sourceRects[s];
                var transFormedRect = sourceTransform.TransformBounds(sourceRect);
                transFormedRect.Inflate(threshold, threshold);
                var sourcePoint = sourcePoints[s];

                for (var t = 0; t < targetRects.Length; t++)
                {
                    // A target point already connected to something else is skipped. One connected
                    // to this very source point is kept, so an unchanged link is recognized as
                    // such rather than disconnected.
                    var existingTargetConnection = target.GetConnection(t, targetPart.PartName);

                    if (existingTargetConnection != null &&
                        !existingTargetConnection.HasSameTarget(source.ElementId, s, sourcePart.PartName))
                    {
                        continue;
                    }

                    var targetPoint = targetPoints[t];
                    var targetRect = targetRects[t];
                    var transFormedTargetRect = targetTransform.TransformBounds(targetRect);
                    var intersection = Rect.Intersect(transFormedRect, transFormedTargetRect);

                    // The cheap checks come first, so the awaited CanConnect event is raised only
                    // for pairs that overlap and are geometrically compatible.
                    if (intersection.Width <= 0 || intersection.Height <= 0 ||
                        !IsSimpleConnectable(sourcePart, targetPart, sourcePoint, targetPoint) ||
                        !await IsConnectable(source, sourcePart, s, target, targetPart, t))
                    {
                        continue;
                    }

                    yield return new HitTestItem
                                 {
                                     TargetElement = target,
                                     DraggingPart = sourcePart,
                                     TargetPart = targetPart,
                                     DraggingPointIndex = s,
                                     TargetPointIndex = t,
                                     DraggingPointRect = transFormedRect,
                                     TargetPointRect = transFormedTargetRect,
                                     IntersectionSize = intersection.Size
                                 };
                }
            }
        }

        /// <summary>
        /// True when the source already connects to the target through one of its own
        /// attach-to-element parts.
        /// </summary>
        private static bool IsTargetAttachedToSourceAsChild(BlockElement source, BlockElement target)
        {
            var targetId = target.ElementId;

            return source.Connections.Any(c => Equals(c.TargetElementId, targetId) &&
                (source.GetAttachablePart(c.PartName)?.AttachToElement ?? false));
        }

        /// <summary>
        /// Raises CanConnect for one pair and awaits the handler's answer if it supplied one.
        /// Without a task the pair is accepted.
        /// </summary>
        private async Task<bool> IsConnectable(BlockElement source,
                                               AttachableElement sourcePart,
                                               int sourcePointIndex,
                                               BlockElement target,
                                               AttachableElement targetPart,
                                               int targetPointIndex)
        {
            var eventArgs = new CanConnectEventArgs(
                                                    source.DataContext,
                                                    target.DataContext,
                                                    sourcePointIndex,
                                                    targetPointIndex,
                                                    sourcePart.PartName,
                                                    targetPart.PartName)
                            {
                                RoutedEvent = CanConnectEvent
                            };

            RaiseEvent(eventArgs);
            var isConnectable = true;

            if (eventArgs.Task is not null)
            {
                isConnectable = await eventArgs.Task;
            }

            return isConnectable;
        }

        /// <summary>
        /// Two attach-to-element parts never connect. If exactly one part attaches to an element,
        /// the points must lie on the same side. Otherwise one point must face inward and the other
        /// outward, on opposite sides.
        /// </summary>
        private static bool IsSimpleConnectable(AttachableElement sourcePart,
            AttachableElement targetPart,
            AttachablePoint sourcePoint,
            AttachablePoint targetPoint)
        {
            if (sourcePart.AttachToElement && targetPart.AttachToElement)
            {
                return false;
            }

            if (sourcePart.AttachToElement || targetPart.AttachToElement)
            {
                return Utils.IsAtSameSide(sourcePoint, targetPoint);
            }

            return sourcePoint.Inward != targetPoint.Inward &&
                Utils.IsAtOppositeSides(sourcePoint, targetPoint);
        }

        /// <summary>
        /// Returns null for an empty sequence. Otherwise the hit with the largest width plus height
        /// overlap wins, and the earlier hit wins a tie.
        /// </summary>
        private static HitTestItem GetClosestHitTest(IEnumerable<HitTestItem> hitTests)
        {
            HitTestItem result = null;

            foreach (var item in hitTests)
            {
                if (result == null)
                {
                    result = item;

                    continue;
                }

                result = GetClosest(result, item);
            }

            return result;
        }

        /// <summary>
        /// Compares overlaps by width plus height. A 6x4 overlap (10) loses to 3x8 (11), and a tie
        /// keeps the first argument.
        /// </summary>
        private static HitTestItem GetClosest(HitTestItem hitTestItem1,
                                              HitTestItem hitTestItem2)
        {
            var size1 = hitTestItem1.IntersectionSize.Width + hitTestItem1.IntersectionSize.Height;
            var size2 = hitTestItem2.IntersectionSize.Width + hitTestItem2.IntersectionSize.Height;

            return size1 >= size2 ? hitTestItem1 : hitTestItem2;
        }

        /// <summary>
        /// Leaves no internal-drag state behind: the monitor stops, highlights clear, the helper
        /// and cache are dropped and the hint image is removed.
        /// </summary>
        private void CleanupDrag()
        {
            StopDragDropTimer();
            _dragHelper?.ResetHitTest();
            _dragHelper = null;
            ResetHitTestCache();

            if (_highlightVisual?.Background != null)
            {
                _highlightVisual.Background = null;
            }
        }

        /// <summary>
        /// Requires a non-empty hit list, which both ApplyHitTest callers check. It moves the hint
        /// so the best dragging point's centre lands on its target point's centre.
        /// </summary>
        private void ShowConnectionHint(ICollection<HitTestItem> hitTests)
        {
            if (_highlightVisual == null)
            {
                return;
            }

            // The hint image is built once per drag. CleanupDrag and CancelDragDrop clear the
            // background so the next drag builds a fresh one.
            if (_highlightVisual.Background == null)
            {
                UpdateConnectionHintVisual();
            }

            // The dragging element comes from the internal drag helper first, and from the
            // external ghost otherwise.
            var closest = GetClosestHitTest(hitTests);
            var draggingElement = _dragHelper?.DraggingElement ?? _dragDropElementPresenter?.BlockElement;

            if (draggingElement == null)
            {
                return;
            }

            var transform = draggingElement.TransformToAncestor(this);
            _highlightVisual.Visibility = Visibility.Visible;
            // Both centres are in editor coordinates, because FindConnectionsBetweenParts
            // transformed the rects to this control.
            var draggingCenter = new Point(closest.DraggingPointRect.Left + closest.DraggingPointRect.Width / 2,
                                           closest.DraggingPointRect.Top + closest.DraggingPointRect.Height / 2);
            var targetCenter = new Point(closest.TargetPointRect.Left + closest.TargetPointRect.Width / 2,
                                         closest.TargetPointRect.Top + closest.TargetPointRect.Height / 2);
            var origin = transform.Transform(default(Point));
            var left = origin.X + targetCenter.X - draggingCenter.X;
            var top = origin.Y + targetCenter.Y - draggingCenter.Y;
            // Dividing by Scale converts to canvas units. Origin (200,100), target centre (150,80)
            // and dragging centre (160,90) give (190,90), which at Scale 2 becomes (95,45).
            Canvas.SetLeft(_highlightVisual, left / Scale);
            Canvas.SetTop(_highlightVisual, top / Scale);
        }

        /// <summary>
        /// For an internal drag it paints every moving presenter at its place inside the group's
        /// bounds. For an external drag it paints the ghost presenter. The highlight border takes
        /// the size of what it shows.
        /// </summary>
        private void UpdateConnectionHintVisual()
        {
            if (_dragHelper == null && _dragDropHelper == null)
            {
                return;
            }

            Brush brush;
            Size size;

            if (_dragHelper != null)
            {
                // The bounds are the union of the moving items' rectangles in panel coordinates
                // and serve as the local origin of the drawing.
                var (movingItems, bounds) = _dragHelper.GetMovingItemsAndBounds();
                size = bounds.Size;
                var drawingGroup = new DrawingGroup();

                foreach (var movingItem in movingItems)
                {
                    var left = movingItem.Left;
                    var top = movingItem.Top;
                    var visualBrush = new VisualBrush(movingItem)
                                      {
                                          TileMode = TileMode.None,
                                          AlignmentX = AlignmentX.Left,
                                          AlignmentY = AlignmentY.Top,
                                          Stretch = Stretch.Fill
                                      };
                    // Each item is drawn relative to the bounds' top-left. With bounds at
                    // (100,50), an item at (130,70) lands at (30,20).
                    var geometry = new RectangleGeometry(new Rect(left - bounds.X, top - bounds.Y, movingItem.ActualWidth, movingItem.ActualHeight));
                    drawingGroup.Children.Add(new GeometryDrawing(visualBrush, null, geometry));
                }

                brush = new DrawingBrush(drawingGroup);
            }
            else
            {
                // The external flow has a single element, so the ghost presenter itself becomes
                // the brush.
                brush = new VisualBrush(_dragDropElementPresenter)
                        {
                            TileMode = TileMode.None,
                            AlignmentX = AlignmentX.Left,
                            AlignmentY = AlignmentY.Top,
                            Stretch = Stretch.Fill
                        };
                size = _dragDropElementPresenter.RenderSize;
            }

            _highlightVisual.Background = brush;
            _highlightVisual.Width = size.Width;
            _highlightVisual.Height = size.Height;
        }

        /// <summary>
        /// Tells the template's ScrollViewer that this control handles keyboard scrolling, so the
        /// keys reach OnKeyDown below.
        /// </summary>
        protected override bool HandlesScrolling => true;

        /// <summary>
        /// Marks the key handled only when HandleKeyDown acted on it. Other keys keep routing after
        /// the base call.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            e.Handled = HandleKeyDown(e);
            base.OnKeyDown(e);
        }

        /// <summary>
        /// With no sections no key is handled. Up and Down move the section selection (with Ctrl
        /// they scroll a line), Home and End scroll horizontally (with Ctrl to top or bottom), and
        /// PageUp and PageDown scroll a page.
        /// </summary>
        private bool HandleKeyDown(KeyEventArgs e)
        {
            if (Items.Count <= 0)
            {
                return false;
            }

            switch (e.Key)
            {
                case Key.Down:
                    return HandleDown();
                case Key.Up:
                    return HandleUp();
                case Key.Home:
                    return HandleHome();
                case Key.End:
                    return HandleEnd();
                case Key.PageDown:
                    _scrollViewer?.PageDown();

                    return true;
                case Key.PageUp:
                    _scrollViewer?.PageUp();

                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Public entry for zoom shortcuts. 0 resets to 100 %, plus and minus step by 0.1, and
        /// coercion stops at the limits, so 0.55 minus 0.1 stays at 0.5. It does not mark the event
        /// handled.
        /// </summary>
        public void HandleZoomFromKeyBoard(KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.D0:
                case Key.NumPad0:
                    Scale = 1d;

                    break;
                case Key.Add:
                case Key.OemPlus:
                    Scale += 0.1;

                    break;
                case Key.Subtract:
                case Key.OemMinus:
                    Scale -= 0.1;

                    break;
            }
        }

        /// <summary>
        /// Only the exact modifier states are handled. Shift+Down, for example, returns false and
        /// is left to other handlers.
        /// </summary>
        private bool HandleDown()
        {
            switch (Keyboard.Modifiers)
            {
                case ModifierKeys.None:
                    IncrementSelection(1);

                    return true;
                case ModifierKeys.Control:
                    _scrollViewer?.LineDown();

                    return true;
                default:
                    return false;
            }
        }

        private bool HandleUp()
        {
            switch (Keyboard.Modifiers)
            {
                case ModifierKeys.None:
                    IncrementSelection(-1);

                    return true;
                case ModifierKeys.Control:
                    _scrollViewer?.LineUp();

                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Plain Home goes to the left edge, while Ctrl+Home goes to the top, matching text-editor
        /// habits.
        /// </summary>
        private bool HandleHome()
        {
            switch (Keyboard.Modifiers)
            {
                case ModifierKeys.None:
                    _scrollViewer?.ScrollToLeftEnd();

                    return true;
                case ModifierKeys.Control:
                    _scrollViewer?.ScrollToHome();

                    return true;
                default:
                    return false;
            }
        }

        private bool HandleEnd()
        {
            switch (Keyboard.Modifiers)
            {
                case ModifierKeys.None:
                    _scrollViewer?.ScrollToRightEnd();

                    return true;
                case ModifierKeys.Control:
                    _scrollViewer?.ScrollToEnd();

                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Ctrl+wheel zooms instead of scrolling and marks the event handled, which keeps the
        /// ScrollViewer from also scrolling.
        /// </summary>
        protected override void OnPreviewMouseWheel(MouseWheelEventArgs e)
        {
            if (e.Delta != 0 && Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
            {
                // A standard 120 notch gives 0.1 per notch.
                var clicks = e.Delta / 1200d;
                // Upward turns step at least 0.1 (delta 60 gives 0.1, delta 240 gives 0.2).
                // Downward turns step at most 0.1 (delta -240 gives -0.1, delta -60 gives -0.05).
                clicks = Math.Max(clicks < 0 ? -0.1 : 0.1, clicks);
                HandleZoom(clicks);
                e.Handled = true;
            }

            base.OnPreviewMouseWheel(e);
        }

        private void HandleZoom(double clicks)
        {
            Scale += clicks;
        }

        /// <summary>
        /// The section index is set only once the container exists and has been focused, so the
        /// selection callback can find it.
        /// </summary>
        public void SelectAndScrollToSection(int sectionIndex)
        {
            ScrollIntoViewCore(sectionIndex, () =>
            {
                SelectedSectionIndex = sectionIndex;
            });
        }

        /// <summary>
        /// Routes every change of CurrentElementInfo, including one to null, to SetCurrentElement.
        /// </summary>
        private static void OnCurrentElementInfoChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((BlockEditor)d).SetCurrentElement(e.NewValue as CurrentElementInfo);
        }

        /// <summary>
        /// The request is stored before being tried, and stays pending until the element is
        /// actually focused, so a later collection change can retry it.
        /// </summary>
        public void SetCurrentElement(CurrentElementInfo currentElementInfo)
        {
            _pendingSelection = currentElementInfo;
            SetCurrentElementCore(currentElementInfo);
        }

        /// <summary>
        /// Selects the section, then brings the element into view and focuses it. While the element
        /// or its presenter cannot be found yet, the section is brought into view and the request
        /// stays pending.
        /// </summary>
        private void SetCurrentElementCore(CurrentElementInfo currentElementInfo)
        {
            if (currentElementInfo == null)
            {
                return;
            }

            ScrollIntoViewCore(currentElementInfo.SectionIndex, () =>
            {
                SelectedSectionIndex = currentElementInfo.SectionIndex;

                if (ItemContainerGenerator.ContainerFromIndex(currentElementInfo.SectionIndex) is not BlockSectionItem sectionItem)
                {
                    return;
                }

                // A request without an element id only targets the section.
                if (currentElementInfo.ElementId == null)
                {
                    sectionItem.BringIntoView();

                    return;
                }

                // Looks the element up by id in the section panel's lookup. A missing panel or
                // lookup gives null like a missing element.
                var elementPresenter = sectionItem.ItemsHost?.Lookup?.GetItem(currentElementInfo.ElementId);

                if (elementPresenter == null)
                {
                    sectionItem.BringIntoView();

                    return;
                }

                elementPresenter.BringIntoView();
                elementPresenter.BlockElement?.Focus();
                // Cleared only after success, which ends the retries from
                // OnItemsCollectionChanged.
                _pendingSelection = null;
            });
        }

        /// <summary>
        /// Items.IndexOf gives -1 for an unknown item, and that index is then ignored.
        /// </summary>
        public void ScrollIntoView(object item)
        {
            ScrollIntoView(Items.IndexOf(item));
        }

        public void ScrollIntoView(int index)
        {
            ScrollIntoViewCore(index);
        }

        /// <summary>
        /// Deferred to Loaded priority so containers for just-added items exist. A realized
        /// container is brought into view and focused at once. A virtualizing panel is asked to
        /// realize the index first, and a second deferral then focuses it. The callback is skipped
        /// when no container appears.
        /// </summary>
        private void ScrollIntoViewCore(int index, Action onCompleted = null)
        {
            Dispatcher.InvokeAsync(() =>
            {
                // The range is checked when the deferred work runs, against the item count at that
                // time.
                if (index < 0 || index >= Items.Count)
                {
                    return;
                }

                if (ItemContainerGenerator.ContainerFromIndex(index) is FrameworkElement container)
                {
                    container.BringIntoView();
                    container.Focus();
                    onCompleted?.Invoke();

                    return;
                }

                // A panel that does not virtualize and has no container for the index leaves the
                // request without effect.
                if (ItemsHost is VirtualizingPanel virtualizingPanel)
                {
                    virtualizingPanel.BringIndexIntoViewPublic(index);
                    Dispatcher.InvokeAsync(() =>
                    {
                        if (ItemContainerGenerator.ContainerFromIndex(index) is not FrameworkElement realizedContainer)
                        {
                            return;
                        }

                        realizedContainer.Focus();
                        onCompleted?.Invoke();
                    }, DispatcherPriority.Loaded);
                }
            }, DispatcherPriority.Loaded);
        }

        /// <summary>
        /// A mouse press in a section selects that section.
        /// </summary>
        internal void HandleMouseDown(BlockSectionItem item, MouseEventArgs e)
        {
            SelectedSectionIndex = GetSectionIndex(item);
        }

        /// <summary>
        /// Uses the container's own Index and falls back to the generator when that is negative.
        /// </summary>
        internal int GetSectionIndex(BlockSectionItem item)
        {
            var index = item.Index;

            if (index < 0)
            {
                index = ItemContainerGenerator.IndexFromContainer(item);
            }

            return index;
        }

        /// <summary>
        /// Moves the section selection by the given step without wrapping. Nothing happens without
        /// a current selection or when the step would leave the range.
        /// </summary>
        private void IncrementSelection(int value)
        {
            var count = Items.Count;

            if (count == 0)
            {
                return;
            }

            var currentIndex = SelectedSectionIndex;

            if (currentIndex < 0)
            {
                return;
            }

            var newIndex = currentIndex + value;

            // At index 0 Up stays put, and with 3 sections at index 2 Down stays put.
            if (newIndex >= count || newIndex < 0)
            {
                return;
            }

            SelectedSectionIndex = newIndex;
            ScrollIntoView(newIndex);
        }

        /// <summary>
        /// Cancels a drag in progress, retries a pending focus request, and re-applies the selected
        /// index so the selected flag reaches whichever container now sits at that index.
        /// </summary>
        private void OnItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Layout changes invalidate the positions and candidates of an ongoing element drag,
            // so the drag is ended as cancelled.
            CancelDrag();

            // Retried once per change. If the element is still missing, SetCurrentElementCore
            // keeps the request pending, and it is then cleared here without further retries.
            if (_pendingSelection != null)
            {
                SetCurrentElementCore(_pendingSelection);
                _pendingSelection = null;
            }

            var selectedIndex = SelectedSectionIndex;

            if (selectedIndex == -1)
            {
                return;
            }

            // Setting -1 first makes the next assignment a real change, so the callback re-runs.
            // With 3 sections and index 2 selected, removing one leaves the selection at -1.
            SelectedSectionIndex = -1;

            if (selectedIndex < Items.Count)
            {
                SelectedSectionIndex = selectedIndex;
            }
        }

        private static void OnSelectionIndexChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ((BlockEditor)sender).OnSelectionIndexChanged(e);
        }

        /// <summary>
        /// Deselects the previously selected section, marks the new container selected when it is
        /// realized, and clears the block selection. For an unrealized container the index is kept
        /// but no section shows as selected.
        /// </summary>
        private void OnSelectionIndexChanged(DependencyPropertyChangedEventArgs e)
        {
            // The weak reference keeps a removed section container from being held alive just
            // because it was selected.
            if (_selectedSection != null && _selectedSection.TryGetTarget(out var previousSection))
            {
                previousSection.SetSelectedInternal(false);
                _selectedSection.SetTarget(null);
            }

            if (e.NewValue is not int index ||
                index < 0 ||
                ItemContainerGenerator.ContainerFromIndex(index) is not BlockSectionItem section)
            {
                return;
            }

            section.SetSelectedInternal(true);
            SetSelectedSectionInternal(section);
            // A section change drops any block selection and raises SelectedObjectsChanged when
            // one existed.
            SetSelectedBlock(null);
        }

        /// <summary>
        /// Creates the weak reference once and retargets it afterwards.
        /// </summary>
        internal void SetSelectedSectionInternal(BlockSectionItem newSection)
        {
            if (_selectedSection == null)
            {
                _selectedSection = new WeakReference<BlockSectionItem>(newSection);

                return;
            }

            _selectedSection.SetTarget(newSection);
        }

        /// <summary>
        /// Returns the first selected element that is still alive and is a TriggerElement, or null.
        /// </summary>
        private BlockElement GetSelectedTriggerElement()
        {
            return _selectedElements?.Select(s => s.TryGetTarget(out var element) ? element : null)
                                    .OfType<TriggerElement>()
                                    .FirstOrDefault();
        }

        /// <summary>
        /// Clears the previous selection, then selects the element together with its far-side
        /// connected chain. SelectedObjectsChanged is raised in finally whenever anything changed,
        /// including clear-only calls and early returns after clearing.
        /// </summary>
        internal void SetSelectedBlock(BlockElement blockElement)
        {
            var changed = false;
            object section = null;

            try
            {
                // Collected elements are skipped, and live ones lose their selected flag before
                // the list is dropped.
                if (_selectedElements != null)
                {
                    _selectedElements.ForEach(s =>
                    {
                        if (!s.TryGetTarget(out var element))
                        {
                            return;
                        }

                        element.IsSelected = false;
                        s.SetTarget(null);
                    });
                    _selectedElements = null;
                    SelectedObjects = null;
                    changed = true;
                }

                // A null element, or one outside a section, ends here with the selection cleared.
                section = blockElement?.BlockSection?.DataContext;

                if (section == null)
                {
                    return;
                }

                var elementPresenter = Utils.GetVisualParent<BlockElementPresenter>(blockElement);

                if (elementPresenter == null)
                {
                    return;
                }

                // Side.Far collects the element plus everything attached on its far side, the same
                // chain that moves when it is dragged.
                var connectedItems = ArrangeHelper.GetConnectedItemsAndSelf(elementPresenter, Side.Far);

                if (connectedItems == null)
                {
                    return;
                }

                var selectedElements = new List<WeakReference<BlockElement>>(connectedItems.Count);
                var selectedObjects = new List<object>(connectedItems.Count);
                connectedItems.ForEach(item =>
                {
                    item.BlockElement.IsSelected = true;
                    selectedElements.Add(new WeakReference<BlockElement>(item.BlockElement));
                    selectedObjects.Add(item.BlockElement.DataContext);
                });
                _selectedElements = selectedElements;
                SelectedObjects = selectedObjects.AsReadOnly();
                SelectedSectionIndex = blockElement.BlockSection.Index;
                changed = true;
            }
            finally
            {
                // The section argument is the new selection's section context, or null when only a
                // clear happened.
                if (changed)
                {
                    RaiseSelectedObjectsChanged(section);
                }
            }
        }

        private void RaiseSelectedObjectsChanged(object section)
        {
            var args = new SelectedObjectsChangedEventArgs(SelectedObjects, section)
                       {
                           RoutedEvent = SelectedObjectsChangedEvent
                       };
            RaiseEvent(args);
        }

        /// <summary>
        /// Sections supplied as BlockSectionItem instances are used directly as their own
        /// containers.
        /// </summary>
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is BlockSectionItem;
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new BlockSectionItem();
        }

        /// <summary>
        /// Raises IntelliSenseInsert and awaits the handler's task. Unless the handler marked the
        /// event handled, the target's section is re-measured and its z-order reset so the inserted
        /// block is laid out.
        /// </summary>
        internal async Task InsertFromIntelliSense(BlockElement target, int pointIndex, string partName, object item)
        {
            var eventArgs = new BlockIntelliSenseInsertEventArgs(item,
                                                                 target.DataContext,
                                                                 target.BlockSection.DataContext,
                                                                 pointIndex,
                                                                 partName)
                            {
                                RoutedEvent = IntelliSenseInsertEvent
                            };
            RaiseEvent(eventArgs);

            if (eventArgs.Task is not null)
            {
                await eventArgs.Task;
            }

            // A handled insert leaves layout to the handler.
            if (!eventArgs.Handled)
            {
                InvalidateSectionArrange(target.BlockSection, true);
            }
        }

        /// <summary>
        /// Clamps every assigned value to 0.5..2.0, so 2.3 gives 2.0 and 0.1 gives 0.5.
        /// </summary>
        private static object CoerceScale(DependencyObject d, object baseValue)
        {
            var value = (double)baseValue;

            return Math.Min(MaxScale, Math.Max(MinScale, value));
        }

        /// <summary>
        /// Deferred to Loaded priority. The panel is re-measured and updated synchronously inside
        /// the deferral, so the callback sees final positions. The callback runs even when the
        /// section has no panel.
        /// </summary>
        internal void InvalidateSectionArrange(BlockSectionItem section, bool resetZIndex, Action onCompleted = null)
        {
            Dispatcher.InvokeAsync(() =>
            {
                var panel = section.ItemsHost;

                if (panel != null)
                {
                    panel.InvalidateMeasure();
                    // UpdateLayout forces the measure right away instead of waiting for the next
                    // layout pass.
                    panel.UpdateLayout();

                    if (resetZIndex)
                    {
                        panel.RearrangeZIndex();
                    }
                }

                // UpdateConnectionsOnDrag reads element positions in this callback, after layout
                // has settled.
                onCompleted?.Invoke();
            }, DispatcherPriority.Loaded);
        }

        /// <summary>
        /// Asks the host to copy the element and its far-side chain, then finds the container of
        /// the first copy in the same section. It returns null when nothing was copied or the
        /// container cannot be found.
        /// </summary>
        internal async Task<BlockDragCopyData> RequestCopy(BlockElement element)
        {
            var elementPresenter = Utils.GetVisualParent<BlockElementPresenter>(element);
            var connectedItems = new List<object>();
            var section = element.BlockSection;
            // The callback collects the DataContext of the element itself and of each connected
            // item it finds.
            ArrangeHelper.GetConnectedItemsAndSelf(elementPresenter, Side.Far, item => connectedItems.Add(item.DataContext));
            var args = new RequestCreateCopyEventArgs(connectedItems, section.DataContext)
                       {
                           RoutedEvent = RequestCreateCopyEvent
                       };
            RaiseEvent(args);

            if (args.CopyTask != null)
            {
                await args.CopyTask.ConfigureAwait(true);
            }

            if (args.Copies == null || args.Copies.Count == 0)
            {
                return null;
            }

            // Forces containers for the new copies to be generated before ContainerFromItem is
            // queried.
            section.ItemsHost.UpdateLayout();
            var copiedElement = (section.ItemContainerGenerator.ContainerFromItem(args.Copies[0]) as BlockElementPresenter)?.BlockElement;

            return copiedElement == null ? null : new BlockDragCopyData(section.Index, args.Copies, copiedElement);
        }

        /// <summary>
        /// State of one external drag: a 50 ms debounced hit test at Render priority, and the last
        /// applied hits, which decide the connections made on drop.
        /// </summary>
        private sealed class DragDropHelper
        {
            private readonly BlockEditor _editor;
            private readonly DelayedMethodInvoker _hitTestInvoker;

            /// <summary>
            /// Holds the hits currently highlighted, or null after a reset. The drop path connects
            /// exactly these.
            /// </summary>
            public ICollection<HitTestItem> HitTests { get; private set; }

            private DragDropHelper(BlockEditor editor)
            {
                _editor = editor;
                _hitTestInvoker = new DelayedMethodInvoker(50, DispatcherPriority.Render);
            }

            public static DragDropHelper BeginDrag(BlockEditor editor)
            {
                return new DragDropHelper(editor);
            }

            /// <summary>
            /// Hides the hint and clears highlights on every stored hit and on all parts of the
            /// ghost's element.
            /// </summary>
            private void ResetHitTest()
            {
                if (_editor._highlightVisual != null)
                {
                    _editor._highlightVisual.Visibility = Visibility.Hidden;
                }

                HitTests?.ForEach(h =>
                {
                    h.DraggingPart.ClearHighlights();
                    h.TargetPart.ClearHighlights();
                });

                // The ghost's parts are cleared directly too, in case they were highlighted by
                // hits that are no longer stored.
                _editor._dragDropElementPresenter?.BlockElement?.GetAttachableParts().ForEach(p => p.ClearHighlights());
                HitTests = null;
            }

            /// <summary>
            /// Debounced: each call restarts the delay, so the search runs once the cursor has
            /// paused about 50 ms. The returned task lets OnDrop wait for a pending run.
            /// </summary>
            public Task DragDelta()
            {
                return _hitTestInvoker.InvokeDelayed(async () =>
                {
                    if (_editor._dragDropElementPresenter.BlockElement is { } draggingElement)
                    {
                        ApplyHitTest(await _editor.FindAllPossibleConnections(draggingElement));
                    }
                    else
                    {
                        ResetHitTest();
                    }
                });
            }

            /// <summary>
            /// Clears old highlights before applying new ones, so moving away from every target
            /// leaves nothing highlighted.
            /// </summary>
            private void ApplyHitTest(ICollection<HitTestItem> hitTests)
            {
                ResetHitTest();

                if (hitTests == null || hitTests.Count == 0)
                {
                    return;
                }

                hitTests.ForEach(h =>
                {
                    h.DraggingPart.Highlight(h.DraggingPointIndex);
                    h.TargetPart.Highlight(h.TargetPointIndex);
                });

                HitTests = hitTests;
                _editor.ShowConnectionHint(hitTests);
            }

            /// <summary>
            /// The pending hit test is cancelled first, so it cannot re-highlight parts after
            /// cleanup.
            /// </summary>
            internal void EndDragDrop()
            {
                _hitTestInvoker.Cancel();
                ResetHitTest();
                _editor.ResetHitTestCache();
            }

            /// <summary>
            /// Connects only when the drop produced a section and an object id and some hits are
            /// highlighted. Otherwise it only clears highlights and the cache.
            /// </summary>
            internal async Task EndDragDropAndConnect(BlockSectionItem section, object droppedObjectId)
            {
                _hitTestInvoker.Cancel();

                if (section != null && droppedObjectId != null && HitTests?.Count > 0)
                {
                    // Loaded priority lets pending layout run first, so the panel lookup can find
                    // the element the BlockDrop handler just added.
                    await _editor.Dispatcher.InvokeAsync(async () =>
                    {
                        await ConnectDroppedObject(section, droppedObjectId);
                        _editor.ResetHitTestCache();
                    }, DispatcherPriority.Loaded);
                }
                else
                {
                    ResetHitTest();
                    _editor.ResetHitTestCache();
                }
            }

            /// <summary>
            /// Finds the dropped element by id in the section panel, throwing when it is absent,
            /// and applies the stored hits to it. Highlights are cleared whether or not this
            /// succeeds.
            /// </summary>
            private async Task ConnectDroppedObject(BlockSectionItem section, object droppedObjectId)
            {
                try
                {
                    var element = section.ItemsHost.Lookup.GetItem(droppedObjectId)?.BlockElement;

                    if (element == null)
                    {
                        throw new InvalidOperationException("Unable to find dropped element.");
                    }

                    var connectionHelper = new ConnectionHelper(_editor, element, section.ItemsHost);
                    await connectionHelper.UpdateConnectionsOnDrop(HitTests);
                }
                finally
                {
                    // Runs after UpdateConnectionsOnDrop swapped each hit's dragging part, so the
                    // parts of the real element are the ones cleared.
                    ResetHitTest();
                }
            }
        }

        /// <summary>
        /// State of one internal element drag. The constructor raises the section and dragged
        /// presenter to the top and records the original z-order. Deltas move the whole connected
        /// chain and schedule a debounced hit test, and EndDrag restores visuals and commits or
        /// records the move.
        /// </summary>
        private sealed class DragHelper
        {
            private readonly BlockEditor _editor;
            /// <summary>
            /// The section's z-index before the drag, restored in EndDrag.
            /// </summary>
            private readonly int _sectionZIndex;
            /// <summary>
            /// Maps each item's UniqueId to its z-index before the drag, stored as undo data.
            /// </summary>
            private readonly Dictionary<Guid, int> _indexMap;
            private readonly BlockSectionItem _sectionItem;
            private ICollection<BlockElementPresenter> _movingItems;
            private ICollection<object> _movingItemIds;
            private Rect _movingItemBounds;
            private readonly BlockSectionPanel _draggingItemPanel;
            /// <summary>
            /// Created lazily with the moving set. It collects initial positions, z-order, moved
            /// ids and connection changes for DragActionCompleted.
            /// </summary>
            private DragActionData _dragActionData;
            private readonly object _draggingItem;
            private readonly DelayedMethodInvoker _hitTestInvoker;

            public BlockElement DraggingElement { get; }

            private BlockElementPresenter DraggingElementPresenter { get; }

            private ICollection<HitTestItem> HitTests { get; set; }

            /// <summary>
            /// Throws when the dragged element is not inside a section. The presenter lookup
            /// assumes the element sits in a BlockElementPresenter, because its DataContext is read
            /// right away.
            /// </summary>
            private DragHelper(BlockEditor editor, BlockElement draggingElement)
            {
                _editor = editor;
                var panel = Utils.GetVisualParent<BlockSectionPanel>(draggingElement);
                _draggingItemPanel = panel;
                DraggingElement = draggingElement;
                DraggingElementPresenter = GetElementPresenter(draggingElement);
                _draggingItem = DraggingElementPresenter.DataContext;
                // Dragging needs an enclosing section, so a missing one throws instead of leaving
                // a half-built helper.
                _sectionItem = Utils.GetVisualParent<BlockSectionItem>(panel) ??
                              throw new InvalidOperationException("Unable to find the parent section.");
                _sectionZIndex = Panel.GetZIndex(_sectionItem);
                // ToDictionary throws if two items share a UniqueId. Items that are not
                // BlockItemViewModel are left out of the map.
                _indexMap = _sectionItem.Items.OfType<BlockItemViewModel>().ToDictionary(x => x.UniqueId, y => y.ZIndex);
                // Lifting the section above its siblings keeps dragged elements drawn over
                // neighbouring sections.
                Panel.SetZIndex(_sectionItem, int.MaxValue);
                panel.BeginDrag();
                Panel.SetZIndex(DraggingElementPresenter, int.MaxValue);
                // Calling GetMovingItems here builds the moving set and the undo data right at
                // drag start, then stacks the moving items above the rest of the panel.
                ArrangeHelper.ArrangeZIndex(panel, GetMovingItems());
                _hitTestInvoker = new DelayedMethodInvoker(50, DispatcherPriority.Render);
            }

            /// <summary>
            /// Bounds are in panel coordinates and are recomputed on every move.
            /// </summary>
            public (ICollection<BlockElementPresenter> MovingItems, Rect Bounds) GetMovingItemsAndBounds()
            {
                return (GetMovingItems(), _movingItemBounds);
            }

            /// <summary>
            /// Membership is by ElementId, so it also holds for a different element instance with
            /// the same id.
            /// </summary>
            public bool IsMovingItem(BlockElement element)
            {
                InitializeMovingItemsCollection();

                return _movingItemIds.Contains(element.ElementId);
            }

            public ICollection<object> GetMovingItemIds()
            {
                InitializeMovingItemsCollection();

                return _movingItemIds;
            }

            public ICollection<BlockElementPresenter> GetMovingItems()
            {
                InitializeMovingItemsCollection();

                return _movingItems;
            }

            /// <summary>
            /// Runs once per helper. It collects the dragged presenter and its far-side chain,
            /// records each starting position and id, and unions their rectangles into the bounds.
            /// </summary>
            private void InitializeMovingItemsCollection()
            {
                if (_movingItems != null)
                {
                    return;
                }

                _movingItemBounds = Rect.Empty;
                _movingItemIds = new HashSet<object>();
                _dragActionData = new DragActionData();

                _movingItems = ArrangeHelper.GetConnectedItemsAndSelf(DraggingElementPresenter, Side.Far, item =>
                 {
                     var elementId = item.BlockElement.ElementId;
                     var top = item.Top;
                     var left = item.Left;
                     _dragActionData.SetInitialPosition(elementId, left, top);
                     _movingItemIds.Add(elementId);
                     // Rect.Empty united with the first rectangle yields that rectangle, so the
                     // bounds start from the first item.
                     _movingItemBounds.Union(new Rect(left, top, item.ActualWidth, item.ActualHeight));
                 });

                // Records the section index that is selected at drag start, together with the
                // z-index map, for undo.
                _dragActionData.InitialZIndexData = new InitialZIndexData(_editor.SelectedSectionIndex, _indexMap);
                _dragActionData.MovedItemIds.AddRange(_movingItemIds);
            }

            public static DragHelper BeginDrag(BlockEditor editor, BlockElement draggingElement)
            {
                return new DragHelper(editor, draggingElement);
            }

            /// <summary>
            /// The nearest BlockElementPresenter ancestor of the element, or null when there is
            /// none.
            /// </summary>
            private static BlockElementPresenter GetElementPresenter(BlockElement element)
            {
                return Utils.EnumerateAncestors(element)
                            .OfType<BlockElementPresenter>()
                            .FirstOrDefault();
            }

            /// <summary>
            /// Unlike the external helper, this only clears the hits it stored, because the dragged
            /// element is a real element and not a ghost.
            /// </summary>
            public void ResetHitTest()
            {
                if (_editor._highlightVisual != null)
                {
                    _editor._highlightVisual.Visibility = Visibility.Hidden;
                }

                HitTests?.ForEach(h =>
                {
                    h.DraggingPart.ClearHighlights();
                    h.TargetPart.ClearHighlights();
                });

                HitTests = null;
            }

            /// <summary>
            /// Moves the whole chain by the delta and dims it on the first delta. The hit search is
            /// debounced and skipped if the drag has already ended.
            /// </summary>
            public void DragDelta(DragDeltaEventArgs e)
            {
                MoveElementsAndSetOpacity(e.HorizontalChange, e.VerticalChange, _isFirstMove, false);
                _isFirstMove = false;

                // The guard prevents a late run from highlighting after CleanupDrag has cleared
                // the editor's helper.
                _hitTestInvoker.InvokeDelayed(async () =>
                {
                    if (_editor._dragHelper != null)
                    {
                        ApplyHitTest(await _editor.FindAllPossibleConnections(DraggingElement));
                    }
                });
            }

            /// <summary>
            /// Makes the first delta dim the moving items. EndDrag restores opacity through the
            /// lastMove flag.
            /// </summary>
            private bool _isFirstMove = true;

            /// <summary>
            /// Zero deltas leave that coordinate untouched. Opacity changes only on the first and
            /// the last move, and the bounds are rebuilt from the items' positions as read before
            /// the move.
            /// </summary>
            private void MoveElementsAndSetOpacity(double deltaX, double deltaY, bool firsMove, bool lastMove)
            {
                _movingItemBounds = Rect.Empty;
                GetMovingItems().ForEach(movingItem =>
                                         {
                                             if (firsMove)
                                             {
                                                 movingItem.BlockElement.Opacity = DraggingOpacity;
                                             }
                                             else if (lastMove)
                                             {
                                                 movingItem.BlockElement.Opacity = 1;
                                             }

                                             var left = movingItem.Left;
                                             var top = movingItem.Top;

                                             if (!deltaX.Equals(0))
                                             {
                                                 movingItem.Left = left + deltaX;
                                             }

                                             if (!deltaY.Equals(0))
                                             {
                                                 movingItem.Top = top + deltaY;
                                             }

                                             // Rebuilds the bounds that UpdateConnectionHintVisual
                                             // uses for the hint image.
                                             _movingItemBounds.Union(new Rect(left, top, movingItem.ActualWidth, movingItem.ActualHeight));
                                         });
            }

            /// <summary>
            /// Stores the hits before highlighting so a later ResetHitTest clears exactly these.
            /// </summary>
            private void ApplyHitTest(ICollection<HitTestItem> hitTests)
            {
                ResetHitTest();

                if (hitTests == null || hitTests.Count == 0)
                {
                    return;
                }

                HitTests = hitTests;
                hitTests.ForEach(h =>
                {
                    h.DraggingPart.Highlight(h.DraggingPointIndex);
                    h.TargetPart.Highlight(h.TargetPointIndex);
                });
                _editor.ShowConnectionHint(hitTests);
            }

            /// <summary>
            /// Undoes the visual drag state first: cancels the pending search, clears highlights,
            /// ends the panel drag, restores the section z-index and full opacity, and invalidates
            /// layout. Then it commits, or for a cancelled move only records positions.
            /// </summary>
            internal async Task EndDrag(bool cancelled)
            {
                _hitTestInvoker.Cancel();
                ResetHitTest();
                _draggingItemPanel.EndDrag();
                Panel.SetZIndex(_sectionItem, _sectionZIndex);
                MoveElementsAndSetOpacity(0, 0, false, true);
                _draggingItemPanel.InvalidateMeasure();
                _draggingItemPanel.InvalidateArrange();

                // A completed drag re-runs the hit search and applies connections, and moves the
                // items to another section when needed.
                if (!cancelled)
                {
                    await Connect();
                }
                else if (_dragActionData != null && _editor._dragCopyData == null)
                {
                    _dragActionData.NewPositions.AddRange(_movingItems.Select(e => new ElementPositionUndoData(e.ElementId, e.Left, e.Top)));
                    await _editor.RaiseDragActionCompleted(_dragActionData, _draggingItem);
                }
            }

            /// <summary>
            /// A copy-drag reports a DragCopyActionData for the host to apply. A move changes
            /// connections and sections here and reports a DragActionData.
            /// </summary>
            private Task Connect()
            {
                var helper = new ConnectionHelper(_editor, DraggingElement, _draggingItemPanel);

                return _editor._dragCopyData != null ? helper.UpdateConnectionsOnDragAndCopy() : helper.UpdateConnectionsOnDrag(_dragActionData);
            }
        }

        /// <summary>
        /// Turns hits into model changes for one element: it gathers connection and disconnection
        /// data, raises ConnectionChange, moves items between sections, and fills undo data. The
        /// panel is where connected elements are looked up.
        /// </summary>
        private sealed class ConnectionHelper
        {
            private readonly BlockEditor _editor;
            private readonly BlockElement _draggingElement;
            private readonly BlockSectionItem _draggingSection;
            private readonly object _draggingItem;
            private readonly BlockSectionPanel _panel;

            /// <summary>
            /// The dragging section is found from the element's visual parent at construction time,
            /// before any section move.
            /// </summary>
            public ConnectionHelper(
                BlockEditor editor,
                BlockElement draggingElement,
                BlockSectionPanel panel)
            {
                _editor = editor;
                _draggingElement = draggingElement;
                _draggingItem = _draggingElement.DataContext;
                _draggingSection = Utils.GetVisualParent<BlockSectionItem>(draggingElement);
                _panel = panel;
            }

            /// <summary>
            /// Finds the closest hit and target section at release time, removes the temporary
            /// copies, and reports where the copies go and what they connect to, leaving the model
            /// change to the host.
            /// </summary>
            public async Task UpdateConnectionsOnDragAndCopy()
            {
                var data = _editor._dragCopyData;
                var hitTests = await _editor.FindAllPossibleConnections(_draggingElement);
                var target = BlockEditor.GetClosestHitTest(hitTests);
                // With no hit, the section under the mouse is used, and GetDroppedSection excludes
                // the dragging section itself.
                var found = target?.TargetElement?.BlockSection ?? GetDroppedSection();
                // Falls back to the section recorded when the copy was made.
                var sectionIndex = found == null ? data.SectionIndex : _editor.ItemContainerGenerator.IndexFromContainer(found);
                Point? offset = null;

                // The offset is the top-left the dragged presenter would have in the target panel.
                // Mouse (15,10) inside the presenter and (215,110) inside the target panel give
                // (200,100). It stays null within the same section.
                if (found != null && found != _draggingSection)
                {
                    var start = Mouse.GetPosition(Utils.GetVisualParent<BlockElementPresenter>(_draggingElement));
                    var point = Mouse.GetPosition(found.ItemsHost);
                    offset = new Point(point.X - start.X, point.Y - start.Y);
                }

                ConnectionInfo connectionInfo = null;

                if (target != null)
                {
                    connectionInfo = new ConnectionInfo(target.TargetElement.ElementId,
                        target.DraggingPointIndex,
                        target.TargetPointIndex,
                        target.DraggingPart.PartName,
                        target.TargetPart.PartName);
                }

                // Removed before the completion event, so the host works on a model without the
                // temporary copies.
                _editor.RemoveTempBlocks();

                var dragCopyActionData = new DragCopyActionData(sectionIndex,
                                                                data.Blocks,
                                                                connectionInfo,
                                                                offset);
                await _editor.RaiseDragActionCompleted(dragCopyActionData, _draggingItem)
                             .ConfigureAwait(true);
            }

            /// <summary>
            /// Applies connection changes first, then moves the chain if it landed in another
            /// section, and reports final positions after that section's layout has settled. A
            /// rejected section change returns without raising DragActionCompleted.
            /// </summary>
            public async Task UpdateConnectionsOnDrag(DragActionData dragActionData)
            {
                var hitTests = await _editor.FindAllPossibleConnections(_draggingElement);
                var primaryTarget = BlockEditor.GetClosestHitTest(hitTests);
                var primaryTargetElement = primaryTarget?.TargetElement;
                await PerformConnectionChange(hitTests, dragActionData);
                // Uses the primary target captured before PerformConnectionChange, so connection
                // handlers cannot change which section the chain moves to.
                var (targetSection, newSectionIndex, oldSectionIndex) = FindTargetSectionAndMove(dragActionData, primaryTargetElement);

                // Null means a trigger was refused by a section that already has one, and the
                // dragged presenter was put back.
                if (targetSection == null)
                {
                    return;
                }

                dragActionData.OldSectionIndex = oldSectionIndex;
                dragActionData.NewSectionIndex = newSectionIndex;
                var movingItemIds = _editor._dragHelper.GetMovingItemIds();

                // Positions are read in the deferred callback because the moved items only get
                // containers in the target section after layout.
                _editor.InvalidateSectionArrange(targetSection, true, async () =>
                {
                    dragActionData.NewPositions.AddRange(movingItemIds.Select(targetSection.ItemsHost.Lookup.GetItem)
                                                                      .Select(e => new ElementPositionUndoData(e.ElementId, e.Left, e.Top)));
                    await _editor.RaiseDragActionCompleted(dragActionData, _draggingItem);
                });
            }

            /// <summary>
            /// Picks the closest target's section, or the section under the mouse. On a change it
            /// positions the dragged presenter under the cursor in the new panel and moves the
            /// chain's data. The tuple gives the section plus new and old indexes, or -1 when
            /// nothing moved.
            /// </summary>
            private (BlockSectionItem Section, int NewSectionIndex, int OldSectionIndex) FindTargetSectionAndMove(
                DragActionData dragActionData,
                BlockElement primaryTarget)
            {
                var section = primaryTarget?.BlockSection ?? GetDroppedSection();

                if (section != null && _draggingSection != section)
                {
                    var itemContainer = Utils.GetVisualParent<BlockElementPresenter>(_draggingElement);

                    // A section holds at most one TriggerElement. Dropping another trigger into it
                    // restores the dragged presenter's recorded start position and cancels the
                    // section change.
                    if (_draggingElement is TriggerElement &&
                        section.ItemsHost.Children
                               .OfType<BlockElementPresenter>()
                               .Select(e => e.BlockElement)
                               .Any(e => e is TriggerElement))
                    {
                        var recorded = dragActionData.OldPositions.First(p => p.ElementId == _draggingElement.ElementId);
                        itemContainer.Left = recorded.Left;
                        itemContainer.Top = recorded.Top;
                        section.ItemsHost.InvalidateMeasure();

                        return (null, -1, -1);
                    }

                    // Keeps the cursor's offset inside the presenter. Cursor at (12,8) inside the
                    // presenter and (300,140) in the target panel gives Left 288, Top 132.
                    var draggingPoint = Mouse.GetPosition(itemContainer);
                    var point = Mouse.GetPosition(section.ItemsHost);
                    itemContainer.Left = point.X - draggingPoint.X;
                    itemContainer.Top = point.Y - draggingPoint.Y;
                    MoveElementsToTargetSection(section);
                }

                // Unchanged or unknown sections report the original section with -1 indexes, which
                // leaves the undo section fields untouched.
                if (section == null || section == _draggingSection)
                {
                    return (_draggingSection, -1, -1);
                }

                var oldSectionIndex = _editor.GetSectionIndex(_draggingSection);
                var newSectionIndex = _editor.GetSectionIndex(section);

                return (section, newSectionIndex, oldSectionIndex);
            }

            /// <summary>
            /// Moves each item's data between the two sections' ItemsSource lists. The containers
            /// follow once the lists change.
            /// </summary>
            private void MoveElementsToTargetSection(BlockSectionItem targetSection)
            {
                _editor._dragHelper.GetMovingItems().ForEach(itemContainer =>
                {
                    var item = itemContainer.DataContext;
                    RemoveFromItemsSource(_draggingSection, item);
                    AddToItemsSource(targetSection, item);
                });
            }

            private static void RemoveFromItemsSource(BlockSectionItem source, object item)
            {
                RemoveFromCollection(source.ItemsSource, item);
            }

            /// <summary>
            /// Non-IList sources are left unchanged, so items move only when both sections expose
            /// IList sources.
            /// </summary>
            private static void RemoveFromCollection(IEnumerable items, object item)
            {
                if (items is IList list)
                {
                    list.Remove(item);
                }
            }

            private static void AddToItemsSource(BlockSectionItem target, object item)
            {
                if (target.ItemsSource is IList sourceList)
                {
                    sourceList.Add(item);
                }
            }

            /// <summary>
            /// Retargets the hits found for the ghost onto the newly created element's same-named
            /// parts, applies connection changes without undo data, and re-arranges the target
            /// section when something changed.
            /// </summary>
            public async Task UpdateConnectionsOnDrop(ICollection<HitTestItem> hitTests)
            {
                HitTestItem primaryTarget = null;

                foreach (var hitTest in hitTests)
                {
                    // The setter clears the ghost part's highlight as it swaps in the real part.
                    hitTest.DraggingPart = _draggingElement.GetAttachablePart(hitTest.DraggingPart.PartName);
                    primaryTarget = primaryTarget == null ? hitTest : BlockEditor.GetClosest(primaryTarget, hitTest);
                }

                var primaryTargetElement = primaryTarget?.TargetElement;
                var targetSection = primaryTargetElement == null ? null : Utils.GetVisualParent<BlockSectionItem>(primaryTargetElement);
                var (connected, disconnected) = await PerformConnectionChange(hitTests, null);

                // The panel is re-laid out only when a primary target exists and a link was added
                // or removed.
                if (primaryTargetElement != null && (connected || disconnected))
                {
                    _editor.InvalidateSectionArrange(targetSection ?? _draggingSection, true);
                }
            }

            /// <summary>
            /// Builds connection and disconnection entries for every attachable part of the dragged
            /// element. If there are none, it returns (false, false) without raising the event.
            /// Otherwise it raises ConnectionChange, awaits it, and records the non-cancelled
            /// entries into undo data when that data is given.
            /// </summary>
            private async Task<(bool Connected, bool Disconnected)> PerformConnectionChange(
                ICollection<HitTestItem> hitTests,
                DragActionData dragActionData)
            {
                var draggingParts = _draggingElement.GetAttachableParts();
                var connectionEventArgs = new ConnectionEventArgs {RoutedEvent = ConnectionChangeEvent};
                draggingParts.ForEach(draggingPart =>
                {
                    PrepareForDataConnectionAndDisconnection(_draggingElement,
                                                             draggingPart,
                                                             hitTests,
                                                             connectionEventArgs);
                });

                // Skipping an empty event avoids notifying handlers when the drop changed no
                // links.
                if (connectionEventArgs.ConnectionData.Count == 0 && connectionEventArgs.DisconnectionData.Count == 0)
                {
                    return (false, false);
                }

                _editor.RaiseEvent(connectionEventArgs);

                if (connectionEventArgs.Task is not null)
                {
                    await connectionEventArgs.Task;
                }

                // The returned flags are the ForEach extension's results over the non-cancelled
                // entries.
                var disconnected = connectionEventArgs.DisconnectionData
                                                      .Where(c => !c.Cancelled)
                                                      .ToArray()
                                                      .ForEach(c => { DisconnectElements(c, dragActionData); });
                var connected = connectionEventArgs.ConnectionData
                                                   .Where(c => !c.Cancelled)
                                                   .ToArray()
                                                   .ForEach(c => { ConnectElements(c, dragActionData); });

                return (connected, disconnected);
            }

            /// <summary>
            /// Returns the first section under the mouse other than the dragging section, or null
            /// when the cursor is over none or only over the dragging section.
            /// </summary>
            private BlockSectionItem GetDroppedSection()
            {
                BlockSectionItem targetSection = null;

                Utils.HitTest<BlockSectionItem>(_editor, Mouse.GetPosition(_editor), d =>
                {
                    if (d is not BlockSectionItem section || _draggingSection == section)
                    {
                        return HitTestFilterBehavior.Continue;
                    }

                    targetSection = section;

                    return HitTestFilterBehavior.Stop;
                }, null);

                return targetSection;
            }

            /// <summary>
            /// For each point of the part it takes the best hit using that point. A free point gets
            /// connection data from that hit. A connected point is handed to
            /// PrepareForDisconnection, and gets new connection data only when a disconnection was
            /// queued.
            /// </summary>
            private void PrepareForDataConnectionAndDisconnection(
                BlockElement draggingElement,
                AttachableElement draggingPart,
                ICollection<HitTestItem> hitTests,
                ConnectionEventArgs connectionEventArgs)
            {
                var points = draggingPart.AttachablePoints;

                for (var index = 0; index < points.Count; index++)
                {
                    var pointIndex = index;
                    // Uses the closest hit for this part and point index, or null when nothing hit
                    // that point.
                    var existing =
                        BlockEditor.GetClosestHitTest(
                                                      hitTests.Where(h => h.DraggingPointIndex == pointIndex &&
                                                          h.DraggingPart == draggingPart));

                    var draggingConnectionInfo = draggingElement.GetConnection(index, draggingPart.PartName);

                    // Example: a point linked to B whose best hit is now C queues a disconnect
                    // from B and a connect to C. A best hit that is still B queues nothing.
                    if (draggingConnectionInfo == null ||
                        !PrepareForDisconnection(draggingElement,
                                                 connectionEventArgs,
                                                 existing,
                                                 draggingConnectionInfo))
                    {
                        var connectionData = existing == null ? null : PrepareConnectionData(existing);

                        if (connectionData != null)
                        {
                            connectionEventArgs.ConnectionData.Add(connectionData);
                        }
                    }
                }
            }

            /// <summary>
            /// Returns true when no new connection should be made: either the hit keeps the same
            /// link, or the old link cannot be removed here. Returns false after queuing a
            /// disconnection.
            /// </summary>
            private bool PrepareForDisconnection(
                BlockElement draggingElement,
                ConnectionEventArgs connectionEventArgs,
                HitTestItem hitTest,
                ConnectionInfo draggingPointConnection)
            {
                if (hitTest == null || !draggingPointConnection.HasSameTarget(
                        hitTest.TargetElement.ElementId,
                        hitTest.TargetPointIndex,
                        hitTest.TargetPart.PartName))
                {
                    var disconnectionData = PrepareDisconnectionData(draggingElement,
                                                                      draggingPointConnection);

                    if (disconnectionData == null)
                    {
                        return true;
                    }

                    connectionEventArgs.DisconnectionData.Add(disconnectionData);
                }
                else
                {
                    return true;
                }

                return false;
            }

            /// <summary>
            /// Returns null when the connected element is not in this panel or moves along with the
            /// drag, so links inside the moving chain stay intact. It throws when the partner lacks
            /// the mirrored connection.
            /// </summary>
            private ConnectionEventData PrepareDisconnectionData(
                BlockElement draggingElement,
                ConnectionInfo draggingConnection)
            {
                var connectedElement = _panel.Lookup.GetConnectedItem(draggingConnection)?.BlockElement;

                if (connectedElement == null)
                {
                    return null;
                }

                // Elements in the moving set travel together, so their links to the dragged
                // element are kept.
                if (_editor._dragHelper?.IsMovingItem(connectedElement) == true)
                {
                    return null;
                }

                var connection = connectedElement.GetConnection(draggingConnection.TargetPointIndex,
                                                                draggingConnection.TargetPartName);

                if (connection == null)
                {
                    throw new InvalidOperationException("Weird. This should not happen.");
                }

                return new ConnectionEventData(draggingElement.DataContext,
                                               connectedElement.DataContext,
                                               draggingConnection,
                                               connection,
                                               connectedElement);
            }

            /// <summary>
            /// Builds mirrored connection records for both ends and returns null when the target is
            /// the dragged element itself. Dragging point 1 of part out to target point 0 of part
            /// in gives (T,1,0,out,in) for the dragged element and (S,0,1,in,out) for the target.
            /// </summary>
            private ConnectionEventData PrepareConnectionData(HitTestItem hitTest)
            {
                var targetObjectId = hitTest.TargetElement.ElementId;
                var sourceObjectId = _draggingElement.ElementId;

                if (Equals(targetObjectId, sourceObjectId))
                {
                    return null;
                }

                var draggingConnection = new ConnectionInfo(targetObjectId,
                                                              hitTest.DraggingPointIndex,
                                                              hitTest.TargetPointIndex,
                                                              hitTest.DraggingPart.PartName,
                                                              hitTest.TargetPart.PartName);

                // The target's record swaps ids, indexes and part names, so each side describes
                // the link from its own point of view.
                var targetConnection = new ConnectionInfo(sourceObjectId,
                                                          hitTest.TargetPointIndex,
                                                          hitTest.DraggingPointIndex,
                                                          hitTest.TargetPart.PartName,
                                                          hitTest.DraggingPart.PartName);

                return new ConnectionEventData(_draggingElement.DataContext,
                                               hitTest.TargetElement.DataContext,
                                               draggingConnection,
                                               targetConnection,
                                               hitTest.TargetElement);
            }

            /// <summary>
            /// Records the removed link on both ends for undo. On the drop path no undo data is
            /// passed and nothing is recorded.
            /// </summary>
            private void DisconnectElements(ConnectionEventData data, DragActionData dragActionData)
            {
                if (dragActionData == null)
                {
                    return;
                }

                dragActionData.AddRemovedConnection(_draggingElement.ElementId, data.DraggingItemConnection);
                dragActionData.AddRemovedConnection(data.TargetElement.ElementId, data.TargetItemConnection);
            }

            private void ConnectElements(ConnectionEventData data, DragActionData dragActionData)
            {
                if (dragActionData == null)
                {
                    return;
                }

                dragActionData.AddNewConnection(_draggingElement.ElementId, data.DraggingItemConnection);
                dragActionData.AddNewConnection(data.TargetElement.ElementId, data.TargetItemConnection);
            }
        }

        /// <summary>
        /// One matching point pair between the dragged element and a target, with the rectangles
        /// and overlap used to rank it.
        /// </summary>
        private sealed class HitTestItem
        {
            private AttachableElement _draggingPart;
            private AttachableElement _targetPart;

            public BlockElement TargetElement { get; set; }

            public AttachableElement DraggingPart
            {
                get => _draggingPart;
                // Replacing a part clears the old part's highlights, so a retargeted hit leaves no
                // stale highlight behind.
                set
                {
                    _draggingPart?.ClearHighlights();
                    _draggingPart = value;
                }
            }

            public AttachableElement TargetPart
            {
                get => _targetPart;
                set
                {
                    _targetPart?.ClearHighlights();
                    _targetPart = value;
                }
            }

            public int DraggingPointIndex { get; set; }
            public int TargetPointIndex { get; set; }
            public Rect DraggingPointRect { get; set; }
            public Rect TargetPointRect { get; set; }
            public Size IntersectionSize { get; set; }
        }

        /// <summary>
        /// Helpers for stacking order and for walking connection chains inside a section panel.
        /// </summary>
        public static class ArrangeHelper
        {
            /// <summary>
            /// RearrangeZIndex returns the next free z-index, and the given items are numbered from
            /// there in enumeration order. A return value of 5 with three items gives 5, 6 and 7. A
            /// null panel throws.
            /// </summary>
            public static void ArrangeZIndex(
                BlockSectionPanel panel,
                ICollection<BlockElementPresenter> topLevelItems = null)
            {
                if (panel == null)
                {
                    throw new ArgumentNullException(nameof(panel));
                }

                var nextZIndex = panel.RearrangeZIndex();

                if (topLevelItems != null)
                {
                    topLevelItems.ForEach(item => item.ZIndex = nextZIndex++);
                }
            }

            /// <summary>
            /// Collects an element and everything reachable through connections on the chosen sides
            /// within its panel, depth first. The callback runs for the element itself first and
            /// then for each connected item as it is added. A null element throws.
            /// </summary>
            public static ICollection<BlockElementPresenter> GetConnectedItemsAndSelf(
                BlockElementPresenter relativeTo,
                Side sidesToInclude,
                Action<BlockElementPresenter> itemFoundCallback = null)
            {
                if (relativeTo == null)
                {
                    throw new ArgumentNullException(nameof(relativeTo));
                }

                var result = new HashSet<BlockElementPresenter> {relativeTo};
                itemFoundCallback?.Invoke(relativeTo);
                var connectedItemIds = new HashSet<object>();

                AddConnectedItems(relativeTo,
                                  result,
                                  connectedItemIds,
                                  sidesToInclude,
                                  relativeTo.BlockElement.Panel,
                                  itemFoundCallback);

                return result;
            }

            /// <summary>
            /// For each direct connection whose source part passes ShouldInclude, adds the
            /// connected item, reports it, and recurses from it.
            /// </summary>
            private static void AddConnectedItems(
                BlockElementPresenter relativeTo,
                HashSet<BlockElementPresenter> connectedItems,
                HashSet<object> connectedItemIds,
                Side sidesToInclude,
                BlockSectionPanel panel,
                Action<BlockElementPresenter> itemFoundCallback)
            {
                EnumerateFirstLevelConnections(relativeTo, connectedItemIds, panel)
                   .ForEach(i =>
                    {
                        var (connection, connectedItem) = i;

                        if (relativeTo.BlockElement.GetAttachablePart(connection.PartName) is not { } sourcePart ||
                            !ShouldInclude(sidesToInclude, sourcePart, connection))
                        {
                            return;
                        }

                        connectedItems.Add(connectedItem);
                        itemFoundCallback?.Invoke(connectedItem);
                        AddConnectedItems(connectedItem,
                                          connectedItems,
                                          connectedItemIds,
                                          sidesToInclude,
                                          panel,
                                          itemFoundCallback);
                    });
            }

            /// <summary>
            /// Side.All, and parts that attach to an element, always include the connection.
            /// Otherwise the side of the connection's source point must be among the requested
            /// flags.
            /// </summary>
            private static bool ShouldInclude(
                Side sidesToInclude,
                AttachableElement sourcePart,
                ConnectionInfo connection)
            {
                if (sidesToInclude == Side.All ||
                    sourcePart.AttachToElement)
                {
                    return true;
                }

                // Side.Far includes only connections leaving from a far-side point, so a chain
                // collected from the middle covers what hangs downstream of it.
                var side = Utils.GetSide(sourcePart.AttachablePoints[connection.PointIndex]);

                return (sidesToInclude & side) == side;
            }

            /// <summary>
            /// Yields each connection of the item whose target has not been processed and can be
            /// resolved in the panel. The query is deferred, so the processed check runs when the
            /// sequence is enumerated, not when it is built.
            /// </summary>
            private static IEnumerable<(ConnectionInfo Connection, BlockElementPresenter ConnectedItem)>
                EnumerateFirstLevelConnections(
                    BlockElementPresenter relativeTo,
                    HashSet<object> processedIds,
                    BlockSectionPanel panel)
            {
                var result = Enumerable.Empty<(ConnectionInfo Connection, BlockElementPresenter ConnectedItem)>();

                // Adding the id marks the item as processed, which stops cycles. An item that is
                // reached a second time yields nothing.
                if (!processedIds.Add(relativeTo.ElementId))
                {
                    return result;
                }

                if (relativeTo.Connections is not { } connections)
                {
                    return result;
                }

                // Connections with no target id, or whose target the panel lookup cannot find, are
                // dropped.
                return connections.Where(c => c.TargetElementId != null && !processedIds.Contains(c.TargetElementId))
                                  .Select(c => (c, panel.Lookup.GetConnectedItem(c)))
                                  .Where(i => i.Item2 != null);
            }
        }
    }
}
