using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Bellero.SharedInterfaces.Defines;
using Bellero.SharedInterfaces.Events;
using Bellero.SharedInterfaces.Interfaces;
using BRASANO.MiviTia.Controls;
using BRASANO.MiviTia.Controls.UpDowns;
using BRASANO.MiviTia.Converters;
using BRASANO.MiviTia.Defines;
using BRASANO.MiviTia.Interfaces;
using BRASANO.MiviTia.Interfaces.Internal;
using BRASANO.MiviTia.Models;
using BRASANO.MiviTia.Models.MouseBehavior;
using BRASANO.MiviTia.ViewModels;
using BRASANO.MiviTia.ViewModels.IndicatorControl;
using Bellero.SharedInterfaces.Extensions;
using Xceed.Wpf.Toolkit;
using Xceed.Wpf.Toolkit.Primitives;
using BRASANO.MiviTia.Helpers;

namespace BRASANO.MiviTia.GraphicsDrawing
{
    /// <summary>
    ///     Contains hit-testing and scaling code.
    /// </summary>
    public class HostContainer : FrameworkElement, INotifyPropertyChanged, IMouseBehaviorAction, IDisposable, Interfaces.IHostContainer, IHandleHelper
    {
        #region Fields

        /// <summary>
        ///     The attached dependency property for the context. This <seealso cref="DependencyProperty" /> defines if the instance
        ///     of <see cref="ScreenEditorViewModel" /> is attached to the <see cref="HostContainer" /> instance.
        /// </summary>
        private static readonly DependencyProperty ContextProperty = DependencyProperty.Register(
            "Context",
            typeof(ScreenEditorViewModel),
            typeof(HostContainer),
            new PropertyMetadata(OnContextChanged));

        /// <summary>
        ///     The rotate cursor.
        /// </summary>
        private static readonly Cursor RotateCursor;



        /// <summary>
        ///     Determines whether this instance is rearranging.
        /// </summary>
        private bool _isRearranging;

        /// <summary>
        ///     The duplicate adorner
        /// </summary>
        private RubberBandAdorner _duplicateAdorner;


        /// <summary>
        ///     The scroll x
        /// </summary>
        private int _scrollX;

        /// <summary>
        ///     The scroll y
        /// </summary>
        private int _scrollY;

        /// <summary>
        ///     List of child <seealso cref="DrawingVisual" /> children
        /// </summary>
        private VisualCollection children;

        /// <summary>
        ///     Collection listener
        /// </summary>
        private Subject<object> collectionChanged;

        /// <summary>
        ///     Define the current selected screen.
        /// </summary>
        private IScreenViewModel currentScreen;


        /// <summary>
        ///     Layer to draw the horizontal and vertical lines representing the cursor.
        /// </summary>
        private HairlineCursorLayer cursorLayer;


        /// <summary>
        ///     The disposables collection used to cleanup the PropertyChanged events
        /// </summary>
        private CompositeDisposable disposables;

        /// <summary>
        ///     Determines whether this instance has been disposed.
        /// </summary>
        private bool disposed;

        private const string Left = "Left";
        private const string Location = "Location";
        private const string Top = "Top";


        /// <summary>
        ///     The dragging state.
        /// </summary>
        private DraggingState draggingState;

        /// <summary>
        ///     The grid panel control
        /// </summary>
        private PanelGridControl grid;

        private IHandlePathLayer handlePath;

        /// <summary>
        ///     The hit layer
        /// </summary>
        private SelectLayer hitLayer;

        /// <summary>
        ///     The indicator controls
        /// </summary>
        private Canvas indicatorControlsCanvas;

        /// <summary>
        ///     The indicator control view models
        /// </summary>
        private IEnumerable<IIndicatorControlViewModel> indicatorControlViewModels;

        /// <summary>
        ///     The last selected group object
        /// </summary>
        private IGraphicObjectViewModel lastSelectedGroupObject;

        /// <summary>
        ///     The mouse behavior manager
        /// </summary>
        private readonly MouseBehaviorManager mouseBehaviorManager;

        /// <summary>
        ///     The move orgin ghost
        /// </summary>
        private IGraphicObjectViewModel moveOrginGhost;


        /// <summary>
        ///     The new selected
        /// </summary>
        private IGraphicObjectViewModel newSelected;

        /// <summary>
        ///     Determines if mouse panning occurred
        /// </summary>
        private bool panning;

        /// <summary>
        ///     Define the selected resize handle.
        /// </summary>
        private int selectedHandle;

        /// <summary>
        ///     Starting point of drag.
        /// </summary>
        private Point startPt;

        /// <summary>
        ///     Target viewport editor height in percentage
        /// </summary>
        private double viewportHeight;

        /// <summary>
        ///     Target viewport editor width in percentage
        /// </summary>
        private double viewportWidth;

        /// <summary>
        ///     The arrange operations
        /// </summary>
        private readonly Dictionary<object, DispatcherOperation> _arrangeOperations =
            new Dictionary<object, DispatcherOperation>();

        /// <summary>
        ///     The maximum scroll x
        /// </summary>
        private double _maximumScrollX = 300;

        /// <summary>
        ///     The maximum scroll y
        /// </summary>
        private double _maximumScrollY = 300;

        /// <summary>
        ///     The minimum scroll x
        /// </summary>
        private double _minimumScrollX = -300;

        /// <summary>
        ///     The minimum scroll y
        /// </summary>
        private double _minimumScrollY = -300;

        /// <summary>
        ///     The graphic object selection mode
        /// </summary>
        private ObjectSelectionMode graphicObjectSelectionMode = ObjectSelectionMode.Single;

        /// <summary>
        ///     The range select rect
        /// </summary>
        private DrawingVisual rangeSelectRect = new DrawingVisual();

        #endregion

        #region Constructors

        /// <summary>
        ///     Initializes static members of the <see cref="HostContainer" /> class.
        /// </summary>
        static HostContainer()
        {
            // A missing or unreadable resource leaves RotateCursor null instead of failing type
            // initialization.
            RotateCursor = null;

            try
            {
                var stream = Application.GetResourceStream(new Uri("pack://application:,,,/MiviTia;component/Resources/Rotate.cur"))?.Stream;
                if (stream != null)
                {
                    RotateCursor = new Cursor(stream);
                }
            }
            catch
            {
                RotateCursor = null;
            }
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="HostContainer" /> class.
        /// </summary>
        public HostContainer()
        {
            UseLayoutRounding = false;
            // Every visual in this collection is exposed through VisualChildrenCount and
            // GetVisualChild, so it is rendered and hit-tested.
            children = new VisualCollection(this);

            this.collectionChanged = new Subject<object>();
            // Bursts of OnNext collapse into a single Arrange, run 50 ms after the last one. The
            // synchronization context is captured here, so Arrange runs on the thread that
            // constructed the control.
            this.collectionChanged.Throttle(TimeSpan.FromMilliseconds(50))
                .ObserveOn(SynchronizationContext.Current)
                .Subscribe(_ => this.Arrange());

            this.cursorLayer = new HairlineCursorLayer();

            this.MouseLeave += this.OnMouseLeave;
            this.MouseEnter += this.OnMouseEnter;

            this.MouseLeftButtonDown += this.OnMouseLeftButtonDown;
            this.MouseMove += this.OnMouseMove;
            this.MouseLeftButtonUp += this.OnMouseLeftButtonUp;

            this.MouseRightButtonUp += this.OnMouseRightButtonUp;
            this.MouseRightButtonDown += this.OnMouseRightButtonDown;
            this.MouseWheel += this.OnMouseWheel;
            this.DragOver += this.OnDragOver;
            this.Drop += this.OnDrop;
            this.SizeChanged += this.HostContainer_SizeChanged;
            this.ContextMenuOpening += this.OnContextMenuOpening;

            // These defaults hold until a context supplies a target resolution.
            this.ScreenW = 1024;
            this.ScreenH = 768;

            this.AllowDrop = true;
            this.Focusable = true;
            this.ClipToBounds = true;

            this.disposables = new CompositeDisposable();

            this.mouseBehaviorManager = new MouseBehaviorManager(this);

            this.MousePosition = new Point(0, 0);

            this.InitializeIndicatorControls();
        }

        private void OnContextMenuOpening(
            object sender,
            ContextMenuEventArgs e)
        {
            // 기본적으로 콘텍스트 메뉴를 오픈시키지 않는다.
            e.Handled = true;

            // The menu opens only without an active executor and with at least one visible item.
            if (!this.Context.AdvancedEditManager.HasExecutor)
            {
                if (this.Context.ContextMenuItems.Any(x => x.IsVisible))
                {
                    e.Handled = false;
                }
            }
        }

        #endregion

        #region Events

        /// <summary>
        ///     Occurs when duplicate margins are applied
        /// </summary>
        public event EventHandler DuplicateMarginsApplied;


        /// <summary>
        ///     The property changed
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Properties

        /// <summary>
        ///     Gets or sets the context.
        /// </summary>
        /// <value>
        ///     The context.
        /// </value>
        public ScreenEditorViewModel Context
        {
            get => (ScreenEditorViewModel)this.GetValue(ContextProperty);

            set => this.SetValue(ContextProperty, value);
        }

        /// <summary>
        /// This reads the same Context property as an IScreenEditorViewModel.
        /// </summary>
        public IScreenEditorViewModel Editor
        {
            get => (IScreenEditorViewModel)this.GetValue(ContextProperty);
        }
        /// <summary>
        ///     Gets the left start pixel.
        /// </summary>
        /// <value>
        ///     The left start pixel.
        /// </value>
        public int LeftStartPixel
        {
            get => -this.ScreenX;
        }

        /// <summary>
        ///     Gets or sets the maximum scroll x.
        /// </summary>
        /// <value>
        ///     The maximum scroll x.
        /// </value>
        public double MaximumScrollX
        {
            get => this._maximumScrollX;

            set
            {
                // Values below 300 are dropped silently, without notification, so the scroll range
                // always covers at least -300..300.
                if (value >= 300)
                {
                    this._maximumScrollX = value;
                    this.NotifyPropertyChanged(nameof(this.MaximumScrollX));
                }
            }
        }

        /// <summary>
        ///     Gets or sets the maximum scroll y.
        /// </summary>
        /// <value>
        ///     The maximum scroll y.
        /// </value>
        public double MaximumScrollY
        {
            get => this._maximumScrollY;
            set
            {
                if (value >= 300)
                {
                    this._maximumScrollY = value;
                    this.NotifyPropertyChanged(nameof(this.MaximumScrollY));
                }
            }
        }

        /// <summary>
        ///     Gets or sets the minimum scroll x.
        /// </summary>
        /// <value>
        ///     The minimum scroll x.
        /// </value>
        public double MinimumScrollX
        {
            get => this._minimumScrollX;

            set
            {
                // Values above -300 are dropped silently, without notification.
                if (value <= (-300))
                {
                    this._minimumScrollX = value;
                    this.NotifyPropertyChanged(nameof(this.MinimumScrollX));
                }
            }
        }

        /// <summary>
        ///     Gets or sets the minimum scroll y.
        /// </summary>
        /// <value>
        ///     The minimum scroll y.
        /// </value>
        public double MinimumScrollY
        {
            get => this._minimumScrollY;

            set
            {
                if (value <= (-300))
                {
                    this._minimumScrollY = value;
                    this.NotifyPropertyChanged(nameof(this.MinimumScrollY));
                }
            }
        }

        /// <summary>
        ///     Gets or sets the mouse position.
        /// </summary>
        /// <value>
        ///     The mouse position.
        /// </value>
        public Point MousePosition { get; set; }

        /// <summary>
        ///     Gets the object selection mode.
        /// </summary>
        /// <value>
        ///     The object selection mode.
        /// </value>
        public ObjectSelectionMode ObjectSelectionMode
        {
            get => this.Context.CurrentSelectionMode;
        }

        /// <summary>
        ///     Gets or sets the screen height.
        /// </summary>
        /// <value>
        ///     The screen height.
        /// </value>
        public int ScreenH { get; set; }

        /// <summary>
        ///     Gets or sets the screen width.
        /// </summary>
        /// <value>
        ///     The screen width.
        /// </value>
        public int ScreenW { get; set; }

        /// <summary>
        ///     Gets or sets the screen x.
        /// </summary>
        /// <value>
        ///     The screen x.
        /// </value>
        public int ScreenX
        {
            get
            {
                if (this.Context == null)
                {
                    return 0;
                }

                // The screen is centered in the control and then shifted by the scaled scroll
                // value. With width 1600, screen 1024, ScrollX 50 and scale 2 this gives (576 / 2)
                // - 100 = 188. The cast truncates toward zero.
                return (int)((this.ActualWidth - this.ScreenW) / 2 - this.ScrollX * this.Context.SelectedScaleValue);
            }

            // Assignments have no effect; the value is always recomputed from the control size,
            // screen size, scroll value and scale.
            set
            {
            }
        }

        /// <summary>
        ///     Gets or sets the screen y.
        /// </summary>
        /// <value>
        ///     The screen y.
        /// </value>
        public int ScreenY
        {
            get
            {
                if (this.Context == null)
                {
                    return 0;
                }

                return (int)((this.ActualHeight - this.ScreenH) / 2 - this.ScrollY * this.Context.SelectedScaleValue);
            }

            // Assignments have no effect here either; ScreenY is always derived.
            set
            {
            }
        }

        /// <summary>
        ///     Gets or sets the scroll x.
        /// </summary>
        /// <value>
        ///     The scroll x.
        /// </value>
        public int ScrollX
        {
            get => this._scrollX;
            set
            {
                // ScreenX and LeftStartPixel depend on ScrollX, so they are notified as well.
                // ChangeGeometry hands the new origin to the screen view model. No range check is
                // made here: the wheel handler passes the limits to GetNewPosition, while other
                // callers assign directly.
                this._scrollX = value;

                this.NotifyPropertyChanged(nameof(this.ScrollX));
                this.NotifyPropertyChanged(nameof(this.ScreenX));
                this.NotifyPropertyChanged(nameof(this.LeftStartPixel));
                this.ChangeGeometry();
                this.InvalidateVisual();
            }
        }

        /// <summary>
        ///     Gets or sets the scroll y.
        /// </summary>
        /// <value>
        ///     The scroll y.
        /// </value>
        public int ScrollY
        {
            get => this._scrollY;

            set
            {
                // The same dependencies as ScrollX apply, but for the vertical axis.
                this._scrollY = value;

                this.NotifyPropertyChanged(nameof(this.ScrollY));
                this.NotifyPropertyChanged(nameof(this.ScreenY));
                this.NotifyPropertyChanged(nameof(this.TopStartPixel));
                this.ChangeGeometry();
                this.InvalidateVisual();
            }
        }

        /// <summary>
        ///     Gets the top start pixel.
        /// </summary>
        /// <value>
        ///     The top start pixel.
        /// </value>
        public int TopStartPixel
        {
            get => -this.ScreenY;
        }

        /// <summary>
        ///     Gets or sets the target viewport editor height in percentage
        /// </summary>
        /// <value>
        ///     The target viewport editor height
        /// </value>
        public double ViewportHeight
        {
            get => this.viewportHeight;

            set
            {
                if (!Equals(value, this.viewportHeight))
                {
                    this.viewportHeight = value;
                    this.NotifyPropertyChanged(nameof(this.ViewportHeight));
                }
            }
        }

        /// <summary>
        ///     Gets or sets the target viewport editor width in percentage
        /// </summary>
        /// <value>
        ///     The target viewport editor width
        /// </value>
        public double ViewportWidth
        {
            get => this.viewportWidth;

            set
            {
                if (!Equals(value, this.viewportWidth))
                {
                    this.viewportWidth = value;
                    this.NotifyPropertyChanged(nameof(this.ViewportWidth));
                }
            }
        }

        /// <summary>
        ///     Gets the number of visual child elements within this element.
        /// </summary>
        /// <value>
        ///     The visual children count.
        /// </value>
        protected override int VisualChildrenCount
        {
            get => this.children.Count;
        }

        /// <summary>
        ///     Gets the scroll actual height.
        /// </summary>
        /// <value>
        ///     The scroll actual height.
        /// </value>
        private double ScrollActualHeight
        {
            get
            {
                var parentHeight = this.ActualHeight;

                if (this.Parent is Grid gridHelper)
                {
                    parentHeight = gridHelper.ActualHeight;

                    // The vertical scrollbar in the parent grid, found at row 2, column 2 under
                    // the name ScrollBarY, defines the visible height. Without it the grid's
                    // height is used, and without a parent grid the control's own height.
                    var columnHeader = gridHelper.Children.Cast<FrameworkElement>().Where(item => Grid.GetRow(item) == 2 && Grid.GetColumn(item) == 2 && item.Name == "ScrollBarY").FirstOrDefault();
                    if (columnHeader != null)
                    {
                        parentHeight = columnHeader.ActualHeight;
                    }
                }

                return parentHeight;
            }
        }

        /// <summary>
        ///     Gets the scroll actual width.
        /// </summary>
        /// <value>
        ///     The scroll actual width.
        /// </value>
        private double ScrollActualWidth
        {
            get
            {
                var parentWidth = this.ActualWidth;

                if (this.Parent is Grid gridHelper)
                {
                    parentWidth = gridHelper.ActualWidth;

                    // The horizontal counterpart is the element at row 3, column 1 named
                    // ScrollBarX.
                    var columnHeader = gridHelper.Children.Cast<FrameworkElement>().Where(item => Grid.GetRow(item) == 3 && Grid.GetColumn(item) == 1 && item.Name == "ScrollBarX").FirstOrDefault();
                    if (columnHeader != null)
                    {
                        parentWidth = columnHeader.ActualWidth;
                    }
                }

                return parentWidth;
            }
        }

        /// <summary>
        ///     Gets the selected screen.
        /// </summary>
        /// <value>
        ///     The selected screen.
        /// </value>
        private IScreenViewModel SelectedScreen
        {
            get => this.Context?.SelectedScreenViewModel;
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        ///     containers the graphic object_ dragging.
        /// </summary>
        /// <param name="stateParameter">The state parameter.</param>
        public void ContainerGraphicObject_Dragging(MouseBehaviorStateParameter stateParameter)
        {
            // The rectangle visual is added on the first drag and stays until button up, Esc or
            // Ctrl+A.
            if (!this.children.Contains(this.rangeSelectRect))
            {
                this.children.Add(this.rangeSelectRect);
            }

            using (var dc = this.rangeSelectRect.RenderOpen())
            {
                // The rectangle is normalized so dragging up or left also works. Click (100,80)
                // with drag (40,120) gives left 40, top 80, width 60, height 40.
                var left = Math.Min(stateParameter.ClickPoint.X, stateParameter.DragPoint.X);
                var top = Math.Min(stateParameter.ClickPoint.Y, stateParameter.DragPoint.Y);

                var width = Math.Max(stateParameter.ClickPoint.X, stateParameter.DragPoint.X) - left;
                var height = Math.Max(stateParameter.ClickPoint.Y, stateParameter.DragPoint.Y) - top;

                var rect = new Rect(left, top, width, height);

                var backGround = new SolidColorBrush(Color.FromArgb(150, 255, 255, 255));

                dc.DrawRectangle(null, new Pen(backGround, 1d), rect);
            }
        }

        /// <summary>
        ///     containers the graphic object_ left button up.
        /// </summary>
        /// <param name="stateParameter">The state parameter.</param>
        [CoverageExclude]
        public void ContainerGraphicObject_LeftButtonUp(MouseBehaviorStateParameter stateParameter)
        {
            var screen = this.SelectedScreen;
            if (screen == null)
            {
                return;
            }

            // A click without movement is not a range selection; only the rectangle is removed.
            if (stateParameter == null || stateParameter.ClickPoint.X == stateParameter.DragPoint.X && stateParameter.ClickPoint.Y == stateParameter.DragPoint.Y)
            {
                // 선택 영역의 끝점이 드래그한 위치와 같다면, rangeSelectRect를 제거해준다.
                if (this.children.Contains(this.rangeSelectRect))
                {
                    this.children.Remove(this.rangeSelectRect);
                }

                return;
            }

            var selectObjs = new List<IGraphicObjectViewModel>();

            var selRect = new Rect(stateParameter.ClickPoint, stateParameter.DragPoint);

            var startingPointObject = stateParameter.StartingPointObject;

            // When the range drag starts on the background, the screen's first top-level object
            // becomes the starting object. Groups are then accepted only if they are its direct
            // children.
            if (startingPointObject is HostContainer)
            {
                startingPointObject = screen.GraphicObjectViewModels[0];
            }

            // The callback always returns Continue, so every visual intersecting the rectangle is
            // visited.
            Func<HitTestResult, HitTestResultBehavior> callback = result => this.CallBackOnContainerGraphicObjectLeftButtonUp(result, selRect, selectObjs, startingPointObject);

            var parameters = new GeometryHitTestParameters(new RectangleGeometry(selRect));

            VisualTreeHelper.HitTest(this, null, callback.Invoke, parameters);

            // Control 키를 누른 상태라면
            if (this.IsControlKey())
            {
                var selectedObjectsInEditor = this.Context.SelectedObjects.Where(obj => obj.Parent == startingPointObject);

                // With Ctrl held, the existing selection among the same siblings is kept and
                // merged with the range.
                selectObjs = selectObjs.Union(selectedObjectsInEditor).ToList();
            }

            this.Context.UnselectAllObjects();
            this.Context.SelectObject(selectObjs.Where(x => !this.Context.SelectedObjects.Contains(x)));

            // A range that picks exactly one group object switches the group selection mode.
            if (this.Context.SelectedObjects.Count == 1)
            {
                if (this.Context.SelectedObjects.FirstOrDefault()?.Model.Type == "GroupObject")
                {
                    this.SwitchGroupObjectSelectionMode(this.Context.SelectedObjects.FirstOrDefault());
                }
            }

            if (this.children.Contains(this.rangeSelectRect))
            {
                this.children.Remove(this.rangeSelectRect);
            }
        }

        /// <summary>
        ///     Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        ///     drags the over callback.
        /// </summary>
        /// <param name="result">The result.</param>
        /// <returns>
        ///     The returned hit-test result that makes the tree traversal continue, stop, or stop and traverse along the
        ///     remaining hit-test area enclosed by the IntersectionDetail
        ///     value.
        /// </returns>
        [CoverageExclude]
        public HitTestResultBehavior DragOverCallback(HitTestResult result)
        {
            // The first DrawingVisual that is not ignored decides the drop target and stops the
            // test. A hit on any other kind of visual selects the screen.
            if (result.VisualHit is DrawingVisual)
            {
                if (result.VisualHit is IIgnoreHitTest)
                {
                    // Ignored layers, such as the hairline cursor, let the test look beneath them.
                    return HitTestResultBehavior.Continue;
                }

                // 실제 히트된 레이어가 그리기에 참여하는 객체라면
                if (result.VisualHit is IGraphicObjectViewModel hitLayer)
                {
                    // 모든 계층의 Parent를 순차적으로 탐색하여 상위로 이동
                    var groupParentObject = hitLayer.GetTopGroupObject();
                    if (groupParentObject != null)
                    {
                        // The container holding the topmost group becomes the target. A plain
                        // object hit selects its parent container instead.
                        this.Select(groupParentObject.Parent);
                    }
                    else
                    {
                        this.Select(hitLayer.IsContainer ? hitLayer : hitLayer.Parent);
                    }
                }
            }
            else
            {
                this.Select(null);
            }

            return HitTestResultBehavior.Stop;
        }

        public int GetCurrentSelectedHandle(IGraphicObjectViewModel visualHitObject, Point currentPoint)
        {
            // -1 means no handle, the same value GetHandleIndex returns for a layer without an
            // object.
            return visualHitObject is null || this.Context is null
                ? -1
                : ObjectHandleHelper.GetSelectedHandle(new ObjectHandleHelperParameters
                {
                    Screen = this.Context?.SelectedScreenViewModel,
                    TargetObject = visualHitObject,
                    Offset = new Point(this.ScreenX, this.ScreenY),
                }, currentPoint, this.Context.CurrentSelectionMode, this.Context.SelectedScaleValue);
        }

        /// <summary>
        ///     Gets the grid position.
        /// </summary>
        /// <param name="orgPoint">The org point.</param>
        /// <returns>Point.</returns>
        public Point GetGridPosition(Point orgPoint)
        {
            // With integer grid sizes the division truncates, snapping down to the grid line: 57
            // with a 10-unit grid gives 50.
            var x = (int)orgPoint.X;
            var y = (int)orgPoint.Y;

            x = HostContainerHelper.CalculateGridPositionX(this.Context, x);

            y = HostContainerHelper.CalculateGridPositionY(this.Context, y);

            var xPos = x / this.Context.GridSizeX;
            var yPos = y / this.Context.GridSizeY;
            return new Point(xPos * this.Context.GridSizeX, yPos * this.Context.GridSizeY);
        }

        public ObjectHandleHelperParameters GetHostContainerState(IGraphicObjectViewModel obj)
        {
            return new ObjectHandleHelperParameters
            {
                Screen = this.SelectedScreen,
                TargetObject = obj,
                Offset = new Point(this.ScreenX, this.ScreenY)
            };
        }

        /// <summary>
        /// The click point is mapped into the object's unrotated local space in three steps. First
        /// the ancestors' rotation is undone around the object's absolute center. Then the point is
        /// shifted by the absolute top-left. Last, the object's own rotation is undone around its
        /// local center. The ancestor step must come before the shift because its pivot is in
        /// absolute coordinates.
        /// </summary>
        public Point GetTransformedClickPoint(IMouseBehaviorStateParameter stateParameter)
        {
            var layer = stateParameter.StartingPointObject as IHandlePathLayer;
            if (layer == null)
            {
                // Only handle path layers are supported; any other starting object yields (0,0).
                return default(Point);
            }

            var graphicObject = layer.ParentSelectLayer.GraphicObject;
            var parameter = this.GetHostContainerState(graphicObject);
            var absoluteLocation = ObjectHandleHelper.GetAbsoluteLocation(parameter);

            var transformedClickPoint = new Point(stateParameter.ClickPoint.X, stateParameter.ClickPoint.Y);

            var angle = ObjectHandleHelper.GetAncestriesRotationAngle(graphicObject.Parent) * -1;
            if (angle != 0)
            {
                var didReverseGroupTransformForDrawing = new RotateTransform(angle, absoluteLocation.Center.X, absoluteLocation.Center.Y);
                transformedClickPoint = didReverseGroupTransformForDrawing.Transform(transformedClickPoint);
            }

            transformedClickPoint =
                new Point(transformedClickPoint.X - absoluteLocation.TopLeft.X, transformedClickPoint.Y - absoluteLocation.TopLeft.Y);

            angle = ObjectHandleHelper.GetRotationAngle(graphicObject) * -1;
            if (angle != 0)
            {
                var didReverseTransformForDrawing = new RotateTransform(
                    angle,
                    graphicObject.ActualWidth / 2,
                    graphicObject.ActualHeight / 2);
                transformedClickPoint = didReverseTransformForDrawing.Transform(transformedClickPoint);
            }

            return transformedClickPoint;
        }
        /// <summary>
        ///     graphics the object_ left button down.
        /// </summary>
        /// <param name="stateParameter">The state parameter.</param>
        public void GraphicObject_LeftButtonDown(MouseBehaviorStateParameter stateParameter)
        {
            if (stateParameter == null)
            {
                return;
            }

            if (!(stateParameter.StartingPointObject is IGraphicObjectViewModel graphicObject))
            {
                return;
            }

            var groupObject = graphicObject.GetAncestorGroupObject();

            if (groupObject != this.lastSelectedGroupObject)
            {
                this.ResetGroupSelectMode();
            }

            if (this.Context.SelectedObjects.Contains(graphicObject))
            {
                stateParameter.IsSelectedObject = true;
            }

            if (groupObject != null)
            {
                // Inside a group the group is selected, unless group selection mode is on and the
                // group is not the only selection. Combined with the mode switch on button up, the
                // first click selects the group and a later click drills into the child.
                if (this.IsSingleSelectedObject(groupObject) || !this.IsGroupObjectSelectionMode())
                {
                    graphicObject = groupObject;
                }
            }

            // This remembers what this press newly selected, so a Shift release without dragging
            // does not immediately unselect it.
            this.newSelected = this.Context.SelectedObjects.Contains(graphicObject) ? null : graphicObject;

            var multiSelect = this.IsShiftKey() || this.IsControlKey();

            // shift, ctrl 키 선택은 local로 처리한다.
            if (multiSelect)
            {
                this.SwitchSelectionMode(stateParameter);
            }

            this.Context.ClearCopiedGraphicObject();

            // With Ctrl held, only movable objects are added to the selection, but the copy runs
            // in either case on the selection as it then stands.
            if (this.IsControlKey())
            {
                if (graphicObject.IsMovable)
                {
                    this.Select(graphicObject, multiSelect);
                }

                this.Context.CopyGraphicObject();
            }
            else
            {
                this.Select(graphicObject, multiSelect);
            }
        }

        /// <summary>
        ///     handles the context menu opening.
        /// </summary>
        /// <param name="stateParameter">The state parameter.</param>
        public void Handle_ContextMenuOpening(MouseBehaviorStateParameter stateParameter)
        {
            this.Handle_LeftButtonDown(stateParameter);
            this.OnContextMenuOpening(stateParameter);
        }


        /// <summary>
        ///     handles the dragging.
        /// </summary>
        /// <param name="stateParameter">The state parameter.</param>
        public void Handle_Dragging(MouseBehaviorStateParameter stateParameter)
        {
            var screen = this.SelectedScreen;
            if (screen == null)
            {
                return;
            }

            // Any state other than NotDragging makes background rearranges run at Send priority.
            this.draggingState = DraggingState.Handle;

            var deltaX = 0;
            var deltaY = 0;

            if (stateParameter.Dragging)
            {
                deltaX = (int)(stateParameter.DragPoint.X - stateParameter.ClickPoint.X);
                deltaY = (int)(stateParameter.DragPoint.Y - stateParameter.ClickPoint.Y);
            }

            // With snapping on, even a zero delta from an undragged press can become non-zero,
            // because the anchor itself is pulled onto the grid.
            if (this.Context.SnapGrid)
            {
                var snap = this.SnapObjectHandle(stateParameter, deltaX, deltaY);
                deltaX = (int)snap.X;
                deltaY = (int)snap.Y;
            }

            var pt = stateParameter.ClickPoint;
            // This converts the click point from control to screen coordinates.
            pt.Offset(-this.ScreenX, -this.ScreenY);

            this.Context.MoveSelectHandle(
                screen,
                stateParameter.StartingPointObject as ISelectLayer,
                this.Context.GetLayers(),
                stateParameter.HandleIndex,
                pt,
                deltaX,
                deltaY,
                stateParameter);

            this.Context.UpdateSelectArea();
        }

        /// <summary>
        ///     handles the left button down.
        /// </summary>
        /// <param name="stateParameter">The state parameter.</param>
        public void Handle_LeftButtonDown(MouseBehaviorStateParameter stateParameter)
        {
            if (!(stateParameter.StartingPointObject is ISelectLayer selectLayer))
            {
                return;
            }

            var clickPoint = stateParameter.DragPoint;

            var handleIndex = this.GetHandleIndex(selectLayer, clickPoint);

            stateParameter.HandleIndex = handleIndex;
        }

        /// <summary>
        ///     handles the left button up.
        /// </summary>
        /// <param name="stateParameter">The state parameter.</param>
        public void Handle_LeftButtonUp(MouseBehaviorStateParameter stateParameter)
        {
            // The dragging state is cleared first, so it is reset even when the release is not on
            // a select layer.
            this.draggingState = DraggingState.NotDragging;

            if (!(stateParameter.StartingPointObject is ISelectLayer selectLayer))
            {
                return;
            }

            // A Ctrl-click without dragging removes the additional handle under the pointer.
            if (this.IsControlKey() && !stateParameter.Dragging)
            {
                var graphicObject = selectLayer.GraphicObject;
                this.RemoveAdditionalHandle(graphicObject, stateParameter, selectLayer);
            }

            this.Context.DropSelectHandle(this.Context.GetLayers(), stateParameter);
        }

        /// <summary>
        ///     handles the path context menu opening.
        /// </summary>
        /// <param name="stateParameter">The state parameter.</param>
        public void HandlePath_ContextMenuOpening(MouseBehaviorStateParameter stateParameter)
        {
            if (stateParameter.StartingPointObject is IHandlePathLayer layer)
            {
                stateParameter.HandleIndex = layer.StartId;
                stateParameter.EndHandleIndex = layer.EndId;
            }

            this.OnContextMenuOpening(stateParameter);
        }

        /// <summary>
        ///     handles the path dragging.
        /// </summary>
        /// <param name="stateParameter">The state parameter.</param>
        public void HandlePath_Dragging(MouseBehaviorStateParameter stateParameter)
        {
            this.draggingState = DraggingState.Handle;
            var deltaCoordinate = this.CalcDragCoordinate(stateParameter);
            stateParameter.ClickPoint.Offset(-this.ScreenX, -this.ScreenY);

            this.Context.MoveSelectHandlePath(
                this.Context.GetLayers(),
                stateParameter.HandleIndex,
                stateParameter.EndHandleIndex,
                deltaCoordinate.Item1,
                deltaCoordinate.Item2,
                stateParameter);

            this.Context.UpdateSelectArea();
        }

        /// <summary>
        ///     handles the path left button down.
        /// </summary>
        /// <param name="stateParameter">The state parameter.</param>
        public void HandlePath_LeftButtonDown(IMouseBehaviorStateParameter stateParameter)
        {
            if (!(stateParameter.StartingPointObject is IHandlePathLayer pathLayer))
            {
                return;
            }

            var graphicObject = pathLayer.ParentSelectLayer.GraphicObject;
            var parameter = this.GetHostContainerState(graphicObject);
            var absoluteLocation = ObjectHandleHelper.GetAbsoluteLocation(parameter);

            // This is the same three-step inverse transform as GetTransformedClickPoint, and the
            // two must be kept in step.
            var transformedPoint = new Point(stateParameter.ClickPoint.X, stateParameter.ClickPoint.Y);

            var angle = ObjectHandleHelper.GetAncestriesRotationAngle(graphicObject.Parent) * -1;
            if (angle != 0)
            {
                var didReverseGroupTransformForDrawing = new RotateTransform(angle, absoluteLocation.Center.X, absoluteLocation.Center.Y);
                transformedPoint = didReverseGroupTransformForDrawing.Transform(transformedPoint);
            }

            transformedPoint =
                new Point(transformedPoint.X - absoluteLocation.TopLeft.X, transformedPoint.Y - absoluteLocation.TopLeft.Y);

            angle = ObjectHandleHelper.GetRotationAngle(graphicObject) * -1;
            if (angle != 0)
            {
                var didReverseTransformForDrawing = new RotateTransform(
                    angle,
                    graphicObject.ActualWidth / 2,
                    graphicObject.ActualHeight / 2);
                transformedPoint = didReverseTransformForDrawing.Transform(transformedPoint);
            }

            stateParameter.HandleIndex = pathLayer.StartId;
            stateParameter.EndHandleIndex = pathLayer.EndId;

            this.Context.AddAdditionalHandle(graphicObject, transformedPoint, pathLayer, stateParameter);
        }


        /// <summary>
        ///     Invalidates the graphic objects.
        /// </summary>
        public void Invalidate()
        {
            // Drawing the screen's root object redraws its content. Hiding the indicators disposes
            // them until the next ShowIndicator.
            if (this.currentScreen != null && this.currentScreen.GraphicObjectViewModels.Count > 0)
            {
                this.currentScreen.GraphicObjectViewModels[0].Draw();
            }

            // Hiding disposes the indicator controls; the next ShowIndicator recreates them.
            this.HideIndicatorControls();

            this.InvalidateVisual();
        }

        /// <summary>
        ///     Determines whether [is alt key].
        /// </summary>
        /// <returns><c>true</c> if [is alt key]; otherwise, <c>false</c>.</returns>
        [CoverageExclude]
        public bool IsAltKey()
        {
            return Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt);
        }

        /// <summary>
        ///     Determines whether [is control key].
        /// </summary>
        /// <returns><c>true</c> if [is control key]; otherwise, <c>false</c>.</returns>
        [CoverageExclude]
        public bool IsControlKey()
        {
            return Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);
        }

        /// <summary>
        ///     Determines whether [is shift key].
        /// </summary>
        /// <returns><c>true</c> if [is shift key]; otherwise, <c>false</c>.</returns>
        [CoverageExclude]
        public bool IsShiftKey()
        {
            return Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);
        }

        /// <summary>
        ///     Determines whether [is space key].
        /// </summary>
        /// <returns><c>true</c> if [is space key]; otherwise, <c>false</c>.</returns>
        [CoverageExclude]
        public bool IsSpaceKey()
        {
            return Keyboard.IsKeyDown(Key.Space);
        }

        /// <summary>
        ///     movables the graphic object_ dragging.
        /// </summary>
        /// <param name="stateParameter">The state parameter.</param>
        public void MovableGraphicObject_Dragging(MouseBehaviorStateParameter stateParameter)
        {
            var screen = this.SelectedScreen;
            if (stateParameter == null || screen == null)
            {
                return;
            }

            this.draggingState = DraggingState.Object;

            var startPoint = stateParameter.ClickPoint;
            var endPoint = stateParameter.DragPoint;

            startPoint.Offset(-this.ScreenX, -this.ScreenY);

            var deltaX = 0;
            var deltaY = 0;

            if (stateParameter.Dragging)
            {
                // startPoint was already shifted by -ScreenX, so subtracting ScreenX again leaves
                // DragPoint minus ClickPoint. With ScreenX 100, click 150 and drag 170, the result
                // is 170 - 50 - 100 = 20.
                deltaX = (int)(endPoint.X - startPoint.X - this.ScreenX);
                deltaY = (int)(endPoint.Y - startPoint.Y - this.ScreenY);
            }

            if (this.Context.SnapGrid)
            {
                var snap = this.SnapObjectLocation(stateParameter, deltaX, deltaY);
                deltaX = (int)snap.X;
                deltaY = (int)snap.Y;
            }

            var objs = this.Context.MoveSelectedObject(screen, startPoint, deltaX, deltaY, new Point(this.ScreenX, this.ScreenY), stateParameter);

            // The first returned object is kept so button up can reset it through
            // ResetOriginalGhostObject.
            this.moveOrginGhost = objs.FirstOrDefault();

            SetGhostObjects(objs);

            // Capturing the mouse keeps move events arriving when the pointer leaves the control
            // during the drag.
            this.CaptureMouse();

            this.Context.UpdateSelectArea();
        }

        /// <summary>
        ///     movables the graphic object_ left button up.
        /// </summary>
        /// <param name="stateParameter">The state parameter.</param>
        public void MovableGraphicObject_LeftButtonUp(MouseBehaviorStateParameter stateParameter)
        {
            if (stateParameter == null)
            {
                return;
            }

            if (!(stateParameter.StartingPointObject is IGraphicObjectViewModel graphicObject))
            {
                return;
            }

            // 미드래깅 쉬프트클릭 + 다중선택인 경우는 해당 오브젝트만 선택 해제하고 끝냄.
            if (this.IsShiftKey() && !stateParameter.Dragging && !this.IsSingleSelectedObject(graphicObject))
            {
                this.UnselectSelectedObject(graphicObject);

                return;
            }

            var groupObject = graphicObject.GetAncestorGroupObject();
            // Releasing on the group that is the sole selection toggles the group selection mode.
            // Releasing inside any other group returns to single mode.
            if (this.IsSingleSelectedObject(groupObject))
            {
                this.SwitchGroupObjectSelectionMode(groupObject);
            }
            else if (groupObject != this.lastSelectedGroupObject)
            {
                this.ResetGroupSelectMode();
            }

            // 2계층으로 모드가 변경된 경우 미드래깅인 경우에만 선택 가능하도록 한다.
            if (this.IsGroupObjectSelectionMode() && groupObject != null && !stateParameter.Dragging)
            {
                this.Select(graphicObject);
            }

            // This does nothing when the press was a drag.
            this.SwitchSelectionMode(stateParameter);

            if (stateParameter.Dragging)
            {
                // ObjectDragEnd runs only when the object actually moved.
                this.Context.ObjectDragEnd(this.Context.GetLayers(), stateParameter);
            }

            this.draggingState = DraggingState.NotDragging;
        }

        /// <summary>
        ///     Called when [drag over].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DragEventArgs" /> instance containing the event data.</param>
        [CoverageExclude]
        public void OnDragOver(object sender, DragEventArgs e)
        {
            // 드래깅을 하는 정보를 가져와, IToolChestContent 형의 객체인이 파악해준다.
            var format = e.Data.GetFormats();
            // Only the first data format is checked for tool chest content.
            if (format?.Length > 0 && e.Data.GetDragDropData(format[0]) is IToolChestContent)
            {
                VisualTreeHelper.HitTest(this, null, this.DragOverCallback, new PointHitTestParameters(e.GetPosition(this)));
            }
            else
            {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
            }
        }

        /// <summary>
        ///     Called when [drop].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DragEventArgs" /> instance containing the event data.</param>
        [CoverageExclude]
        public void OnDrop(object sender, DragEventArgs e)
        {
            var offset = e.GetPosition(this);

            if (this.Context.SelectedObjects != null && this.Context.SelectedObjects.Any())
            {
                // The drop point is converted to unrotated coordinates relative to the first
                // selected object.
                offset = ObjectHandleHelper.GetNonRotationPoint(this.GetHostContainerState(this.Context.SelectedObjects.First()), offset);
            }

            this.Context.DropObject(e.Data, offset, this.ScreenX, this.ScreenY);

            this.Focus();
        }

        /// <summary>
        ///     Called when [mouse left button down].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs" /> instance containing the event data.</param>
        public void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is IInputElement element))
            {
                return;
            }

            var pt = e.GetPosition(element);

            // The control takes focus before any early return so keyboard shortcuts reach it.
            this.Focus();

            if (this.SelectedScreen == null)
            {
                return;
            }

            // While an advanced edit executor is active it receives all mouse input and the normal
            // behaviors are skipped.
            if (this.Context.AdvancedEditManager.HasExecutor)
            {
                this.Context.AdvancedEditManager.ClickMouseButton(pt, this, e);

                return;
            }

            // Hit testing continues past select layers where the point is on no handle. Any other
            // visual stops it.
            Func<HitTestResult, HitTestResultBehavior> callback = result => this.SelectLayerHitTest(result.VisualHit as ISelectLayer, pt);

            this.mouseBehaviorManager.OnMouseLeftButtonDown(this, pt, callback);

            if (this.mouseBehaviorManager.IsHit && !this.IsMouseCaptured)
            {
                this.CaptureMouse();
            }

            this.InvalidateVisual();
            this.SetMouseCursor(pt, true);
        }

        /// <summary>
        ///     Called when [mouse left button up].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs" /> instance containing the event data.</param>
        public void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is IInputElement element))
            {
                return;
            }

            // The ghost is reset before the executor check, so it is cleared even in advanced edit
            // mode.
            if (this.moveOrginGhost != null)
            {
                this.Context.ResetOriginalGhostObject(this.moveOrginGhost);
                this.moveOrginGhost = null;
            }

            if (this.IsMouseCaptured)
            {
                this.ReleaseMouseCapture();
            }

            var pt = e.GetPosition(element);

            if (this.Context.AdvancedEditManager.HasExecutor)
            {
                this.Context.AdvancedEditManager.ClickMouseButton(pt, this, e);

                return;
            }

            this.mouseBehaviorManager.OnMouseLeftButtonUp(pt);

            // Without reset the limits only grow to include the selected objects.
            this.UpdateScrollLimit(false, null);
            this.InvalidateVisual();
            this.SetMouseCursor(pt);
        }

        /// <summary>
        ///     Called when [mouse move].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseEventArgs" /> instance containing the event data.</param>
        public void OnMouseMove(
            object sender,
            System.Windows.Input.MouseEventArgs e)
        {
            if (!(sender is IInputElement element))
            {
                return;
            }

            var pt = e.GetPosition(element);

            this.SetMouseCursor(pt);

            if (this.Context.AdvancedEditManager.HasExecutor)
            {
                this.Context.AdvancedEditManager.MoveMouse(pt, this);

                return;
            }

            this.mouseBehaviorManager.OnDragging(pt, e);

            this.cursorLayer.DrawCursor(this, pt, this.Context.LineCursorColor);

            if (this.Context != null)
            {
                this.MousePosition = new Point(pt.X - this.ScreenX, pt.Y - this.ScreenY);
                this.NotifyPropertyChanged(nameof(this.MousePosition));
            }
        }

        /// <summary>
        ///     Called when [mouse right button down].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs" /> instance containing the event data.</param>
        public void OnMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // All context menu items are hidden on every right press. Visibility must be set again
            // by the behavior handlers before the menu opens, or OnContextMenuOpening keeps it
            // closed.
            this.Context?.ContextMenuItems.ForEach(x =>
            {
                x.IsVisible = false;
                x.ReplacedCommandName = string.Empty;
            });

            // 이미 좌클릭이 눌려있을 경우는 무시한다.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                return;
            }

            if (!(sender is IInputElement element))
            {
                return;
            }

            var pt = e.GetPosition(element);

            this.Focus();

            if (this.SelectedScreen == null)
            {
                return;
            }

            if (this.Context.AdvancedEditManager.HasExecutor)
            {
                this.Context.AdvancedEditManager.ClickMouseButton(pt, this, e);

                return;
            }

            Func<HitTestResult, HitTestResultBehavior> callback = result => this.SelectLayerHitTest(result.VisualHit as ISelectLayer, pt);

            this.mouseBehaviorManager.OnMouseRightButtonDown(this, pt, callback);

            if (this.mouseBehaviorManager.IsHit && !this.IsMouseCaptured)
            {
                this.CaptureMouse();
            }

            this.InvalidateVisual();
            this.SetMouseCursor(pt, true);
        }

        /// <summary>
        ///     Called when [mouse right button up].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs" /> instance containing the event data.</param>
        public void OnMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is IInputElement element))
            {
                return;
            }

            if (this.IsMouseCaptured)
            {
                this.ReleaseMouseCapture();
            }

            var pt = e.GetPosition(element);

            if (this.Context.AdvancedEditManager.HasExecutor)
            {
                this.Context.AdvancedEditManager.ClickMouseButton(pt, this, e);
            }
        }

        /// <summary>
        ///     Called when [mouse wheel].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="MouseWheelEventArgs" /> instance containing the event data.</param>
        [CoverageExclude]
        public void OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Control 키를 누른 상태
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {
                // One standard wheel notch (delta 120) changes the zoom by 120 / 1800, about
                // 0.067. No bound is applied here.
                this.Context.SelectedScaleValue += e.Delta / 1800d;
            }
            else if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
            {
                this.ScrollX = HostContainerHelper.GetNewPosition(
                    this.ScrollX,
                    e.Delta,
                    (int)this.MinimumScrollX,
                    (int)this.MaximumScrollX);
            }
            else
            {
                this.ScrollY = HostContainerHelper.GetNewPosition(
                    this.ScrollY,
                    e.Delta,
                    (int)this.MinimumScrollY,
                    (int)this.MaximumScrollY);
            }
        }

        /// <summary>
        ///     Outsides the screen_ left button down.
        /// </summary>
        /// <param name="stateParameter">The state parameter.</param>
        public void OutsideScreen_LeftButtonDown(MouseBehaviorStateParameter stateParameter)
        {
            this.newSelected = null;

            this.ResetGroupSelectMode();

            // Select(null, true) returns early in MultiSelect, so a Shift-click outside keeps the
            // selection, while a plain click selects the screen.
            var multiSelect = this.IsShiftKey();
            this.Select(null, multiSelect);
        }

        /// <summary>
        ///     pans the dragging.
        /// </summary>
        /// <param name="stateParameter">The state parameter.</param>
        public void Pan_Dragging(MouseBehaviorStateParameter stateParameter)
        {
            var deltaX = -(stateParameter.DragPoint.X - stateParameter.ClickPoint.X);
            var deltaY = -(stateParameter.DragPoint.Y - stateParameter.ClickPoint.Y);

            // The click point is moved to the drag point so each event scrolls by the incremental
            // movement only. The sign makes the content follow the pointer.
            stateParameter.ClickPoint = stateParameter.DragPoint;

            this.ScrollX += (int)deltaX;
            this.ScrollY += (int)deltaY;
        }

        /// <summary>
        ///     Shows the adorner.
        /// </summary>
        /// <param name="objectPositionInfo">The object position information.</param>
        public void ShowDuplicateAdorner(IObjectPositionInfo objectPositionInfo)
        {
            var selRect = this.Context.SelectArea;
            // SelectArea is in screen coordinates and is shifted here into control coordinates.
            var r = new Rect(selRect.X + this.ScreenX, selRect.Y + this.ScreenY, selRect.Width, selRect.Height);

            if (this._duplicateAdorner == null)
            {
                this._duplicateAdorner = new RubberBandAdorner(this);
            }

            this._duplicateAdorner.ShowAdorner(r, objectPositionInfo, false);
        }

        #endregion

        #region Methods

        /// <summary>
        ///     Contexts the menu callback.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        internal void ContextMenuCallback(object[] parameters)
        {
            string Operation = null;
            IDictionary<string, object> properties = null;
            IMouseBehaviorStateParameter stateParameter = null;

            try
            {
                // parameters holds [0] a fallback operation, [1] the operation, [2] a property
                // dictionary containing "StateParameter", and [3] a display key or null. Any cast
                // or index failure ends the callback silently.
                Operation = (string)parameters[1];

                if (string.IsNullOrEmpty(Operation))
                {
                    Operation = (string)parameters[0];
                }

                properties = (IDictionary<string, object>)parameters[2];

                stateParameter = (IMouseBehaviorStateParameter)properties["StateParameter"];
                stateParameter.Operation = Operation;

                if (parameters[3] != null)
                {
                    stateParameter.DisplayKey = (string)parameters[3];
                }
                else
                {
                    // DisplayName은 값이 지정되어 있으나, 지정되어 있지 않는 메뉴 항목에 대해서는 초기화를 시켜준다.
                    stateParameter.DisplayKey = string.Empty;
                }
            }
            catch
            {
                return;
            }

            IGraphicObjectViewModel graphicObject = null;

            if (stateParameter.StartingPointObject is ISelectLayer selectLayer)
            {
                graphicObject = selectLayer.GraphicObject;
            }
            else if (stateParameter.StartingPointObject is IHandlePathLayer pathLayer)
            {
                selectLayer = pathLayer.ParentSelectLayer;
                graphicObject = selectLayer.GraphicObject;
            }
            else
            {
                return;
            }

            switch (Operation)
            {
                case "AddHandle":
                    this.HandlePath_LeftButtonDown(stateParameter);
                    break;

                case "AddHandleAlt":
                    stateParameter.IsAltKey = true;
                    this.HandlePath_LeftButtonDown(stateParameter);
                    break;

                case "RemoveHandle":
                    this.RemoveAdditionalHandle(graphicObject, stateParameter, selectLayer);
                    break;

                case "SwitchToAdvancedEditMode":
                    this.Context.AdvancedEditManager.SetExecutor(graphicObject.Model, graphicObject, properties);
                    break;

                default:
                    var transformedClickPoint = this.GetTransformedClickPoint(stateParameter);

                    properties.Add("TransformedClickPoint", transformedClickPoint);

                    this.Context.ExecuteAdditionalCommand(graphicObject, Operation, properties);
                    break;
            }

            // The select handle is dropped after every operation that reached the switch.
            this.Context.DropSelectHandle(this.Context.GetLayers(), stateParameter);
        }

        /// <summary>
        ///     Raises duplicate margins applied
        /// </summary>
        protected internal void RaiseDuplicateMarginsApplied()
        {
            this.DuplicateMarginsApplied?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        ///     Provides the behavior for the Arrange pass.
        /// </summary>
        /// <param name="finalSize">The final size that should be used to position the element and its child elements.</param>
        /// <returns>
        ///     The actual size that is used after the element is arranged in layout.
        /// </returns>
        protected override Size ArrangeOverride(Size finalSize)
        {
            // The indicator canvas covers the whole control, while the grid is placed at the
            // screen origin with the screen's size.
            this.indicatorControlsCanvas.Arrange(new Rect(0, 0, finalSize.Width, finalSize.Height));

            if (this.currentScreen != null && this.currentScreen.GraphicObjectViewModels.Count > 0)
            {
                this.grid.Arrange(
                    new Rect(this.ScreenX, this.ScreenY,
                        this.currentScreen.ActualWidth, this.currentScreen.ActualHeight));
            }

            return base.ArrangeOverride(finalSize);
        }

        /// <summary>
        ///     Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing">
        ///     <c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only
        ///     unmanaged resources.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            if (this.disposed)
            {
                return;
            }

            if (disposing)
            {
                this.collectionChanged.Dispose();

                this.MouseLeftButtonDown -= this.OnMouseLeftButtonDown;
                this.MouseMove -= this.OnMouseMove;
                this.MouseLeftButtonUp -= this.OnMouseLeftButtonUp;
                this.MouseRightButtonDown -= this.OnMouseRightButtonDown;
                this.MouseWheel -= this.OnMouseWheel;
                this.DragOver -= this.OnDragOver;

                this.Drop -= this.OnDrop;
                this.MouseLeave -= this.OnMouseLeave;
                this.MouseEnter -= this.OnMouseEnter;

                this.SizeChanged -= this.HostContainer_SizeChanged;
                this.ContextMenuOpening -= this.OnContextMenuOpening;

                this.DisposeIndicatorControls();

                if (this.disposables != null)
                {
                    this.disposables.Dispose();
                    this.disposables = null;
                }
            }

            // The flag is set even without disposing, so a second call does nothing.
            this.disposed = true;
        }

        /// <summary>
        ///     Gets a <see cref="Visual" /> child at the specified index from a collection of child elements.
        /// </summary>
        /// <param name="index">The zero-based index of the requested child element in the collection.</param>
        /// <returns>
        ///     The requested child element. This should not return null; if the provided index is out of range, an exception is
        ///     thrown.
        /// </returns>
        /// <exception cref="ArgumentOutOfRangeException">
        ///     Out of Range
        /// </exception>
        protected override Visual GetVisualChild(int index)
        {
            if (index < 0 || index >= this.children.Count)
            {
                throw new ArgumentOutOfRangeException(nameof(index), "GetVisualChild of HostContainerCore");
            }

            return this.children[index];
        }

        /// <summary>
        ///     notifies the property changed.
        /// </summary>
        /// <param name="info">The information.</param>
        protected void NotifyPropertyChanged(string info)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(info));
        }

        /// <summary>
        ///     Called when [preview key down].
        /// </summary>
        /// <param name="e">The <see cref="KeyEventArgs" /> that contains the event data.</param>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (this.moveOrginGhost != null)
            {
                this.Invalidate();
            }

            // ctrl + a 키가 눌리면..
            if (e.Key == Key.A && Keyboard.Modifiers == ModifierKeys.Control && this.Context.SelectedObjects.Count > 0)
            {
                this.OnControlAPressed();
            }
            else if (e.Key == Key.Escape)
            {
                this.OnEscapeKeyPressed();
            }
            else if (e.Key == Key.Left || e.Key == Key.Right || e.Key == Key.Up || e.Key == Key.Down)
            {
                // Arrow keys inside an indicator text box are left to the text box.
                if (e.OriginalSource is WatermarkTextBox)
                {
                    return;
                }

                var selectedObject = this.Context.SelectedObjects.FirstOrDefault();
                if (selectedObject?.Model?.Properties != null)
                {
                    var properties = selectedObject.Model.Properties
                        .Where(p => p.Name == Location)
                        .Select(x => x.Children)
                        .FirstOrDefault();

                    // The key is marked handled before nudging, so arrows never move focus while
                    // an object with a Location property is selected.
                    e.Handled = true;

                    if (properties != null && properties.Any())
                    {
                        this.ChangeLocationOfObject(e.Key, properties as IList<IProperty>);
                    }
                }
            }
        }

        /// <summary>
        ///     Called when [preview key up].
        /// </summary>
        /// <param name="e">The <see cref="KeyEventArgs" /> that contains the event data.</param>
        protected override void OnPreviewKeyUp(KeyEventArgs e)
        {
            if (this.moveOrginGhost != null)
            {
                this.Invalidate();
            }
        }

        /// <summary>
        ///     Draws a visual representation of an element and its child elements.
        /// </summary>
        /// <param name="drawingContext">
        ///     The drawing context.
        /// </param>
        protected override void OnRender(
            DrawingContext drawingContext)
        {
            // Nothing is rendered while arranging is suspended.
            if (drawingContext == null || this.Context == null || this.Context.IsArrangeSuspended)
            {
                return;
            }

            var renderSize = this.RenderSize;
            var rect = new Rect(renderSize);
            var widthPen = new Pen(Brushes.Transparent, 0);
            var gray = new SolidColorBrush(Color.FromRgb(214, 221, 226));

            drawingContext.DrawRectangle(gray, widthPen, rect);

            var rgb = Color.FromRgb(182, 189, 194);
            var centerBrush = new SolidColorBrush(rgb);

            drawingContext.DrawRectangle(centerBrush, null, new Rect(this.ScreenX, this.ScreenY, this.ScreenW, this.ScreenH));

            this.Context.GetLayers().ForEach(layer => { this.SelectionHandles(layer); });

            var scale = this.Context.SelectedScaleValue;

            // The LayoutTransform scales everything this control draws, so drawing code works in
            // unscaled screen units. The indicator canvas gets the inverse render transform so its
            // numeric boxes keep their normal size at any zoom.
            this.LayoutTransform = ScaleTransform(this.LayoutTransform, scale);
            this.indicatorControlsCanvas.RenderTransform = ScaleTransform(this.indicatorControlsCanvas.RenderTransform, 1 / scale);
        }

        #endregion

        #region Methods

        /// <summary>
        ///     Determines whether this instance can rotate.
        /// </summary>
        /// <param name="viewmodel">The viewmodel.</param>
        /// <returns><c>true</c> if this instance can rotate; otherwise, <c>false</c>.</returns>
        private static bool CanRotate(IGraphicObjectViewModel viewmodel)
        {
            return viewmodel.Properties.Any(p => p.Name == "Angle");
        }

        /// <summary>
        ///     Contexts the changed.
        /// </summary>
        /// <param name="hc">The hc.</param>
        private static void ContextChanged(HostContainer hc)
        {
            if (hc == null)
            {
                return;
            }

            // A CompositeDisposable cannot be reused once disposed, because later additions would
            // be disposed immediately. A fresh one therefore holds the subscription to the new
            // context.
            hc.disposables.Dispose();
            hc.disposables = new CompositeDisposable();

            if (hc.Context != null)
            {
                // Select layers become visual children of this control through the shared children
                // collection.
                hc.Context.SelectLayerContainer = new SelectLayerContainer(hc.children);
            }

            var currentScreen = hc?.Context?.SelectedScreenViewModel;

            if (currentScreen != null)
            {
                var ov = currentScreen.GraphicObjectViewModels;
                SelectedScreenViewModel(hc, ov, currentScreen);

                if (hc.Context != null)
                {
                    // Scrolling is zeroed before the limits are recomputed from all objects on the
                    // new screen.
                    hc.ScrollX = 0;
                    hc.ScrollY = 0;
                    hc.UpdateScrollLimit(true, hc.Context.GetObjectXY());
                }
            }

            if (hc.Context != null)
            {
                hc.disposables.Add(hc.Context.PropertyChangedAsObservable().Subscribe(
                   args =>
                   {
                       if (args.PropertyName == "SelectedTarget")
                       {
                           hc.ScreenW = hc.Context.TargetResolution.ResolutionX;
                           hc.ScreenH = hc.Context.TargetResolution.ResolutionY;

                           hc.NotifyPropertyChanged("LeftStartPixel");
                           hc.NotifyPropertyChanged("TopStartPixel");
                           // This queues a throttled Arrange for the new resolution.
                           hc.collectionChanged.OnNext(null);
                       }
                       else if (args.PropertyName == "SelectedTheme")
                       {
                           hc.Invalidate();
                       }
                       else if (args.PropertyName == "SelectedObjects")
                       {
                           hc.Context.SelectionChanged();
                           hc.InvalidateVisual();
                       }
                       else if (args.PropertyName == "SelectedColorSet")
                       {
                           hc.Invalidate();
                       }
                       else if (args.PropertyName == "SelectedScaleValue")
                       {
                           hc.InvalidateVisual();
                       }
                       else if (args.PropertyName == "ShowObjectIndicator")
                       {
                           hc.Invalidate();
                       }
                       else if (args.PropertyName == "RequestInvalidateForML")
                       {
                           RequestInvalidateForML(hc);
                       }
                       else if (args.PropertyName == "InvalidateScreen")
                       {
                           hc.Invalidate();
                       }
                       else if (args.PropertyName == "UnselectAllObjects")
                       {
                           hc.EraseSelectHandles();
                       }
                       else if (args.PropertyName == "BringToViewSelectedObject")
                       {
                           hc.MoveScrollValue();
                       }
                       else if (args.PropertyName == "FitToScreen")
                       {
                           hc.FitToScreen();
                           hc.ScrollX = 0;
                           hc.ScrollY = 0;
                       }
                       else if (args.PropertyName == "ShowLayoutDummyLine")
                       {
                           hc.Invalidate();
                       }
                       else if (args.PropertyName == "LayoutDummyLineColor")
                       {
                           hc.Invalidate();
                       }
                   }));
            }
        }

        /// <summary>
        ///     Called when [context changed].
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs" /> instance containing the event data.</param>
        private static void OnContextChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var hc = (HostContainer)obj;
            // The old context's suspend event is detached before the new one is attached, and this
            // happens before the context-dependent setup runs.
            hc.SubscribeToSuspendArrangeNotification(e);
            ContextChanged(hc);
        }

        private void SubscribeToSuspendArrangeNotification(DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is IScreenEditorViewModel oldScreenEditorViewModel)
            {
                oldScreenEditorViewModel.IsArrangeSuspendedChanged -= this.OnScreenEditorViewModelIsArrangeSuspendedChanged;
            }

            if (e.NewValue is IScreenEditorViewModel newScreenEditorViewModel)
            {
                newScreenEditorViewModel.IsArrangeSuspendedChanged += this.OnScreenEditorViewModelIsArrangeSuspendedChanged;
            }
        }

        private void OnScreenEditorViewModelIsArrangeSuspendedChanged(object sender, EventArgs e)
        {
            // Rendering and arranging are skipped while arranging is suspended, so a full arrange
            // runs once the suspension is lifted.
            if (this.Context?.IsArrangeSuspended == false)
            {
                this.Arrange();
            }
        }

        private void ReArrange(IGraphicObjectViewModel parent, IGraphicObjectViewModel child)
        {
            if (parent == null)
            {
                return;
            }

            parent.Arrange(parent.x, parent.y, parent.ActualWidth, parent.ActualHeight, child);
        }

        private void ReArrangeInBackground(string propertyName, IGraphicObjectViewModel parent, IGraphicObjectViewModel child)
        {
            if (this._isRearranging || parent == null)
            {
                return;
            }

            var dispatcher = this.Dispatcher;
            if (dispatcher == null)
            {
                return;
            }

            // A still-pending arrange for the same parent/child pair is aborted, so a burst of
            // property changes leaves only the newest one queued. The key is a Tuple, which
            // compares its items by value, so a freshly built key finds the stored one.
            this.AbortArrange(parent, child);

            // Background priority is used only when nothing is being dragged, the keyboard focus
            // is outside this control and the change is not Location. Drags and arrow-key nudges
            // use Send instead, so the arrange runs before the next input is handled.
            var priority = (this.draggingState == DraggingState.NotDragging
                            && !this.IsKeyboardFocusWithin
                            && propertyName != Location) // ctrl + left or right arrow keyboard operation
                ? DispatcherPriority.Background
                : DispatcherPriority.Send;

            var operation = dispatcher.InvokeAsync(
                () =>
                {
                    parent.Arrange(parent.x, parent.y, parent.ActualWidth, parent.ActualHeight, child);
                    // The flag covers only the re-render step. Property changes raised while it
                    // runs return early in ReArrangeInBackground instead of queueing further work.
                    // Changes raised by parent.Arrange, which runs before the flag is set, are
                    // still queued.
                    this._isRearranging = true;
                    this.ReRenderOnChildPropertyChange(propertyName, child, parent);
                    this._isRearranging = false;
                },
                priority);

            var key = Tuple.Create(parent, child);
            this._arrangeOperations[key] = operation;

            EventHandler completed = null;
            // The handler removes the pair's entry once the operation finishes and then detaches
            // itself. Aborted operations are removed in AbortArrange instead.
            completed = (s, e) =>
            {
                this._arrangeOperations.Remove(key);
                ((DispatcherOperation)s).Completed -= completed;
            };
            operation.Completed += completed;
        }

        private void AbortArrange(IGraphicObjectViewModel parent, IGraphicObjectViewModel child)
        {
            var key = Tuple.Create(parent, child);
            if (this._arrangeOperations.TryGetValue(key, out var op))
            {
                if (op.Status == DispatcherOperationStatus.Pending)
                {
                    op.Abort();
                }

                this._arrangeOperations.Remove(key);
            }
        }

        private static void Render(IGraphicObjectViewModel parent, IGraphicObjectViewModel child)
        {
            if (parent == null)
            {
                return;
            }

            if (parent.IsArrangeLayoutContainer)
            {
                parent.Draw();
            }
            else
            {
                child?.Draw();
            }
        }

        [CoverageExclude]
        private static void RequestInvalidateForML(HostContainer hc)
        {
            // This can be called from a background thread, in which case the invalidation is
            // posted to the UI thread.
            if (Thread.CurrentThread.Equals(hc.Dispatcher.Thread))
            {
                hc.Invalidate();
            }
            else
            {
                hc.Dispatcher.BeginInvoke(new Action(() => hc.Invalidate()));
            }
        }

        /// <summary>
        ///     Scales the transform.
        /// </summary>
        /// <param name="transform">The transform.</param>
        /// <param name="scale">The scale.</param>
        /// <returns>Transform.</returns>
        private static Transform ScaleTransform(
            Transform transform,
            double scale)
        {
            // An existing ScaleTransform is updated in place. The first call finds a non-scale
            // transform and creates one.
            if (transform is ScaleTransform scaleTransform)
            {
                scaleTransform.ScaleX = scale;
                scaleTransform.ScaleY = scale;

                return scaleTransform;
            }

            return new ScaleTransform(scale, scale);
        }

        /// <summary>
        ///     Selecteds the screen view model.
        /// </summary>
        /// <param name="hc">The hc.</param>
        /// <param name="objects">The objects.</param>
        /// <param name="screen">The screen.</param>
        private static void SelectedScreenViewModel(
            HostContainer hc,
            ObservableCollection<IGraphicObjectViewModel> objects,
            IScreenViewModel screen)
        {
            // Handlers are first removed from the incoming screen and collection. Selecting the
            // same screen again therefore does not attach them twice, because removing a handler
            // that is not attached does nothing.
            if (hc.currentScreen != null)
            {
                hc.children.Clear();
                hc.grid = null;

                if (hc.currentScreen.GraphicObjectViewModels.Any())
                {
                    hc.currentScreen.Dispose();
                    hc.currentScreen.GraphicObjectViewModels.CollectionChanged -= hc.CollectionChangedHandler;
                }

                if (objects.Count > 0)
                {
                    hc.RemoveListenersFrom(screen);
                }

                hc.RemoveCollectionListenersFrom(objects);
            }

            if (objects.Count > 0)
            {
                hc.AddListenersTo(screen);
            }

            hc.AddCollectionListenersTo(objects);
            hc.currentScreen = screen;

            // InitGrid adds the grid when it is missing. The screen's root object is then inserted
            // just before it, so the grid draws above the screen content.
            hc.InitGrid();
            if (hc.currentScreen.GraphicObjectViewModels.Count > 0)
            {
                var gridIndex = hc.children.IndexOf(hc.grid);
                hc.children.Insert(gridIndex, hc.currentScreen.GraphicObjectViewModels[0] as Visual);
            }

            hc.EraseSelectHandles();

            hc.Arrange();

            // Selecting null selects the screen itself.
            hc.Select(null);
            // The hairline cursor layer is added last, so it is the topmost visual.
            hc.children.Add(hc.cursorLayer);
        }

        /// <summary>
        ///     Sets the isGhost.
        /// </summary>
        /// <param name="objs">The objs.</param>
        /// <param name="ghost">if set to <c>true</c> [ghost].</param>
        private static void SetGhostObjects(IEnumerable<IGraphicObjectViewModel> objs, bool ghost = true)
        {
        }

        /// <summary>
        ///     Adds the collection listeners to.
        /// </summary>
        /// <param name="obj">The object.</param>
        private void AddCollectionListenersTo(ObservableCollection<IGraphicObjectViewModel> obj)
        {
            // Nested collections get the handler recursively.
            obj.CollectionChanged += this.CollectionChangedHandler;
            foreach (var i in obj)
            {
                this.AddCollectionListenersTo(i.GraphicObjectViewModels);
            }
        }

        /// <summary>
        ///     Adds the listener.
        /// </summary>
        /// <param name="obj"></param>
        private void AddListenersTo(IGraphicObjectViewModel obj)
        {
            var container = obj;
            ((INotifyPropertyChanged)container).PropertyChanged += this.PropertyChangedHandler;

            foreach (var i in container.GraphicObjectViewModels)
            {
                this.AddListenersTo(i);
            }
        }

        /// <summary>
        ///     Arranges the selected screen.
        /// </summary>
        private void Arrange()
        {
            var vm = this.Context.SelectedScreenViewModel;
            if (this.Context.IsArrangeSuspended || vm == null)
            {
                return;
            }

            // The screen view model is sized to the target resolution and arranged at the current
            // screen origin.
            vm.ActualWidth = this.ScreenW;
            vm.ActualHeight = this.ScreenH;
            vm.Arrange(this.ScreenX, this.ScreenY, vm.ActualWidth, vm.ActualHeight, null);

            if (this.currentScreen != null && this.currentScreen.GraphicObjectViewModels.Count > 0)
            {
                // The grid is kept exactly the size of the screen area.
                this.grid.InvalidateArrange();

                // 스크린 화면 영역만큼 Grid를 그려주어여 한다.
                this.grid.Arrange(new Rect(this.ScreenX, this.ScreenY, this.ScreenW, this.ScreenH));
            }

            this.InvalidateVisual();
            vm.Draw();
        }

        /// <summary>
        ///     Calcs the drag coordinate.
        /// </summary>
        /// <param name="stateParameter">The state parameter.</param>
        /// <returns>Tuple&lt;System.Int32, System.Int32&gt;.</returns>
        private Tuple<int, int> CalcDragCoordinate(MouseBehaviorStateParameter stateParameter)
        {
            var deltaX = 0;
            var deltaY = 0;

            if (stateParameter.Dragging)
            {
                deltaX = (int)(stateParameter.DragPoint.X - stateParameter.ClickPoint.X);
                deltaY = (int)(stateParameter.DragPoint.Y - stateParameter.ClickPoint.Y);
            }

            if (this.Context.SnapGrid)
            {
                var snap = this.SnapObjectHandle(stateParameter, deltaX, deltaY);
                deltaX = (int)snap.X;
                deltaY = (int)snap.Y;
            }

            return new Tuple<int, int>(deltaX, deltaY);
        }

        /// <summary>
        ///     Calculates the scroll bar limit.
        /// </summary>
        /// <param name="actualValue">The actual value.</param>
        /// <param name="scrollSizeValue">The scroll size value.</param>
        /// <param name="screenValue">The screen value.</param>
        /// <param name="scalePosition">The scale position.</param>
        /// <param name="scaleValue">The scale value.</param>
        /// <param name="isMinimumValue">if set to <c>true</c> [is minimum value].</param>
        /// <param name="isScrollPositionCalculation">if set to <c>true</c> [is scroll position calculation].</param>
        /// <returns>System.Double.</returns>
        private double CalculateScrollBarLimit(
            double actualValue,
            double scrollSizeValue,
            double screenValue,
            double scalePosition,
            double scaleValue,
            bool isMinimumValue,
            bool isScrollPositionCalculation)
        {
            // Both modes compute ((extent - screenValue) / 2 - offset) / scaleValue. With
            // isScrollPositionCalculation and a scroll size of 0 the offset is -scalePosition, so
            // a 1024-wide screen, position 1054 and scale 1 give (-512 + 1054) / 1 = 542.
            var offset = 0d;
            double scrollValue;

            if (isScrollPositionCalculation)
            {
                offset = -(scalePosition - scrollSizeValue / 2);
                scrollValue = (((scrollSizeValue - screenValue) / 2) - offset) / scaleValue;
            }
            else
            {
                offset = isMinimumValue ? -scalePosition : (actualValue / scaleValue) - scalePosition;
                scrollValue = (((actualValue - screenValue) / 2) - offset) / scaleValue;
            }

            return scrollValue;
        }

        /// <summary>
        ///     calls the back on container graphic object left button up.
        /// </summary>
        /// <param name="result">The result.</param>
        /// <param name="rect">The rect.</param>
        /// <param name="selectObjs">The select objs.</param>
        /// <param name="startingPointObject">The starting point object.</param>
        /// <returns>
        ///     The returned hit-test result that makes the tree traversal continue, stop, or stop and traverse along the
        ///     remaining hit-test area enclosed by the IntersectionDetail
        ///     value.
        /// </returns>
        private HitTestResultBehavior CallBackOnContainerGraphicObjectLeftButtonUp(
            HitTestResult result,
            Rect rect,
            IList<IGraphicObjectViewModel> selectObjs,
            object startingPointObject)
        {
            // 실제 히트된 레이어가 그리기에 참여하는 객체라면
            if (result.VisualHit is IGraphicObjectViewModel viewModel)
            {
                // child가 있다면 child를 대상으로 포함 여부를 계산하고, 그렇지 않다면, parent를 대상으로 계산한다.
                if (viewModel.GraphicObjectViewModels.Count > 0)
                {
                    foreach (var grap in viewModel.GraphicObjectViewModels)
                    {
                        if (this.IsObjectContainedInSelection(rect, grap) &&
                            !selectObjs.Any(x => x.Model.Name == grap.Model.Name))
                        {
                            selectObjs.Add(grap);
                        }

                        // CELL을 포함한 그룹 또는 비희망 객체는 선택에서 제외한다.
                        var isContainerOrNotRequired = (viewModel.Model.BaseType == "ViewBox"
                                                        && viewModel.Parent != this) || this.children.Contains(viewModel as Visual);
                        // 하위에 OutlineSelectObject의 그림을 포함하는 Shape 또는 Group이 추가된 경우..
                        if (viewModel.IsContainer && !isContainerOrNotRequired)
                        {
                            // 부모는 비추한다.
                            if (selectObjs.Any(x => x.Model.Name == grap.Model.Name))
                            {
                                selectObjs.Remove(grap);
                            }

                            // 부모의 하위 결과는 비추한다.
                            RemoveGroupChildren(selectObjs, grap);
                        }
                    }
                }
                else
                {
                    if (this.IsObjectContainedInSelection(rect, viewModel))
                    {
                        selectObjs.Add(viewModel);
                    }
                }
            }
            else if (result.VisualHit is IObjectSelectLayer layer)
            {
                var graphicObject = layer.GraphicObject;

                if (this.IsObjectContainedInSelection(rect, graphicObject))
                {
                    selectObjs.Add(graphicObject);
                }
            }
            else
            {
                // For any other visual, the owning graphic object's ancestor group is added only
                // if it sits directly under the starting object and lies fully inside the
                // rectangle.
                var groupObject = FindOwnerGraphicObject(result.VisualHit)?.GetAncestorGroupObject();

                if (groupObject != null
                    && !selectObjs.Contains(groupObject)
                    && groupObject.Parent == startingPointObject
                    && this.IsObjectContainedInSelection(rect, groupObject))
                {
                    selectObjs.Add(groupObject);
                }
            }

            return HitTestResultBehavior.Continue;
        }

        /// <summary>
        ///     Finds the nearest graphic object that owns the specified visual.
        /// </summary>
        /// <param name="visual">The visual.</param>
        /// <returns>The owning graphic object, or <c>null</c>.</returns>
        private static IGraphicObjectViewModel FindOwnerGraphicObject(DependencyObject visual)
        {
            var current = visual;
            while (current != null && !(current is IGraphicObjectViewModel))
            {
                current = VisualTreeHelper.GetParent(current);
            }

            return current as IGraphicObjectViewModel;
        }

        /// <summary>
        ///     Removes the group children.
        /// </summary>
        /// <param name="selectObjs">The select objs.</param>
        /// <param name="groupViewModel">The group view model.</param>
        private static void RemoveGroupChildren(IList<IGraphicObjectViewModel> selectObjs, IGraphicObjectViewModel groupViewModel)
        {
            // Recursion continues only through group objects.
            if (groupViewModel.Model.BaseType == ModelType.GroupObject.ToString())
            {
                if (groupViewModel is ContainerVisual container)
                {
                    container.Children.OfType<IGraphicObjectViewModel>().ForEach(c =>
                    {
                        selectObjs.Remove(c);
                        RemoveGroupChildren(selectObjs, c);
                    });
                }
            }
        }

        /// <summary>
        ///     Changes the geometry.
        /// </summary>
        private void ChangeGeometry()
        {
            if (this.Context != null)
            {
                var vm = this.Context.SelectedScreenViewModel;
                vm?.ChangeGeometry(this.ScreenX, this.ScreenY);
            }
        }

        /// <summary>
        ///     Changes the location of object.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="property">The property.</param>
        private void ChangeLocationOfObject(Key key, IList<IProperty> property)
        {
            if (property != null)
            {
                var leftVal = property.Where(x => x.Name == Left).Select(y => y.Value).FirstOrDefault() as IValueContainer;
                var topVal = property.Where(x => x.Name == Top).Select(y => y.Value).FirstOrDefault() as IValueContainer;
                if (leftVal != null && topVal != null)
                {
                    var pos = 0;
                    switch (key)
                    {
                        case Key.Left:
                            // Nudging changes Left or Top by 1 unit per key press.
                            pos = Convert.ToInt32(leftVal.Data, CultureInfo.InvariantCulture) - 1;
                            leftVal.Data = pos;
                            break;

                        case Key.Right:
                            pos = Convert.ToInt32(leftVal.Data, CultureInfo.InvariantCulture) + 1;
                            leftVal.Data = pos;
                            break;

                        case Key.Up:
                            pos = Convert.ToInt32(topVal.Data, CultureInfo.InvariantCulture) - 1;
                            topVal.Data = pos;

                            break;

                        case Key.Down:
                            pos = Convert.ToInt32(topVal.Data, CultureInfo.InvariantCulture) + 1;
                            topVal.Data = pos;
                            break;
                    }
                }
            }
        }

        /// <summary>
        ///     Collections the changed handler.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="NotifyCollectionChangedEventArgs" /> instance containing the event data.</param>
        private void CollectionChangedHandler(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (e.NewItems != null)
                    {
                        foreach (var item in e.NewItems)
                        {
                            IGraphicObjectViewModel ov = null;
                            if (item is IGraphicObjectViewModel)
                            {
                                ov = item as IGraphicObjectViewModel;

                                this.AddListenersTo(ov);
                                this.SetCollectionChanged(ov, true);
                                this.ReArrange(ov.Parent, ov);

                                Render(ov.Parent, ov);
                            }
                        }
                    }

                    break;

                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems != null)
                    {
                        // Everything is unselected before removed items are processed, so the
                        // selection never refers to a removed object.
                        this.Context.UnselectAllObjects();

                        foreach (var item in e.OldItems)
                        {
                            IGraphicObjectViewModel ov = null;
                            if (item is IGraphicObjectViewModel)
                            {
                                ov = item as IGraphicObjectViewModel;

                                this.RemoveListenersFrom(ov);
                                this.SetCollectionChanged(ov, false);
                                this.ReArrange(ov.Parent, null);

                                Render(ov.Parent, null);
                            }
                        }
                    }

                    break;

                case NotifyCollectionChangedAction.Reset:
                    // Reset carries no OldItems, so graphic objects are found in the visual
                    // children, and only once the screen has become empty.
                    if (this.Context.SelectedScreenViewModel != null &&
                        this.Context.SelectedScreenViewModel.GraphicObjectViewModels.Count == 0)
                    {
                        this.RemoveListenersFrom(this.Context.SelectedScreenViewModel);

                        var graphicObjects = new List<IGraphicObjectViewModel>();
                        // The matches are copied first because removing from children while
                        // enumerating it would modify the collection mid-enumeration.
                        foreach (var graphicObject in this.children.OfType<IGraphicObjectViewModel>())
                        {
                            if (graphicObject != null)
                            {
                                graphicObjects.Add(graphicObject);
                            }
                        }

                        foreach (var graphicObject in graphicObjects)
                        {
                            this.children.Remove(graphicObject as Visual);
                        }
                    }

                    break;
            }
        }

        /// <summary>
        ///     Creates the indicator controls.
        /// </summary>
        [CoverageExclude]
        private void CreateIndicatorControls()
        {
            var controlList = new List<IIndicatorControlViewModel>();

            // The tab order is left, top, width, height, angle.
            var leftVm = new LeftIndicatorControlViewModel();
            this.CreateIndicatorUpDownControl(leftVm, 0);
            controlList.Add(leftVm);

            var topVm = new TopIndicatorControlViewModel();
            this.CreateIndicatorUpDownControl(topVm, 1);
            controlList.Add(topVm);

            var widthVm = new WidthIndicatorControlViewModel();
            this.CreateIndicatorUpDownControl(widthVm, 2);
            controlList.Add(widthVm);

            var heightVm = new HeightIndicatorControlViewModel();
            this.CreateIndicatorUpDownControl(heightVm, 3);
            controlList.Add(heightVm);

            var angleVm = new AngleIndicatorControlViewModel();
            this.CreateIndicatorUpDownControl(angleVm, 4);
            controlList.Add(angleVm);

            this.indicatorControlViewModels = controlList;
        }

        /// <summary>
        ///     Creates the indicator up down control.
        /// </summary>
        /// <param name="vm">The view model.</param>
        /// <param name="tabIndex">Index of the tab.</param>
        [CoverageExclude]
        private void CreateIndicatorUpDownControl(
            IIndicatorControlViewModel vm,
            int tabIndex = 0)
        {
            var upDown = new IndicatorUpDown
            {
                FontSize = 8,
                Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#C6CDD1"),
                Foreground = Brushes.Black,
                TabIndex = tabIndex,
                DataContext = vm
            };

            // Text Input이 일어나고 일정 시간이 지나면 업데이트가 발생합니다.(Ex. 1000 == 1초) 
            upDown.SetValue(DelayedNumericUpDown<int>.DelayProperty, 750);

            upDown.SetBinding(Canvas.LeftProperty, new Binding(Left));
            upDown.SetBinding(Canvas.TopProperty, new Binding(Top));
            upDown.SetBinding(UpDownBase<int?>.ValueProperty, new Binding("Value"));
            upDown.SetBinding(IndicatorUpDown.GraphicObjectProperty, new Binding("ObjectVM"));
            upDown.SetBinding(InputBase.IsReadOnlyProperty, new Binding("IsReadOnly"));
            // This binding relies on the converter that InitializeIndicatorControls put into this
            // control's resources.
            upDown.SetBinding(VisibilityProperty, new Binding("IsVisible") { Converter = (IValueConverter)Resources["BooleanToVisibilityConverter"] });
            upDown.HorizontalAlignment = HorizontalAlignment.Stretch;
            upDown.SizeChanged += this.OnControlSizeChanged;

            UIElement control = upDown;
            if (control != null)
            {
                this.indicatorControlsCanvas.Children.Add(control);
            }
        }

        /// <summary>
        ///     Disposes the indicator controls.
        /// </summary>
        [CoverageExclude]
        private void DisposeIndicatorControls()
        {
            // DataContext is cleared first so the bindings detach before disposal. The controls
            // are recreated by ShowIndicator the next time the canvas is empty.
            foreach (var upDown in this.indicatorControlsCanvas.Children.OfType<Control>())
            {
                upDown.DataContext = null;
            }

            foreach (var d in this.indicatorControlsCanvas.Children.OfType<IDisposable>())
            {
                d.Dispose();
            }

            if (this.indicatorControlsCanvas.Children != null)
            {
                foreach (var child in this.indicatorControlsCanvas.Children)
                {
                    if (child is IndicatorUpDown upDown)
                    {
                        upDown.SizeChanged -= this.OnControlSizeChanged;
                    }
                }

                this.indicatorControlsCanvas.Children.Clear();
            }
        }

        /// <summary>
        ///     Draws the center dot.
        /// </summary>
        /// <param name="dc">The dc.</param>
        /// <param name="rect">The rect.</param>
        /// <param name="transform">The transform.</param>
        private void DrawCenterDot(DrawingContext dc, Rect rect, Transform transform)
        {
            if (transform.Value.IsIdentity)
            {
                return;
            }

            var centerBrush = new SolidColorBrush(Color.FromArgb(150, 255, 255, 255));
            // The handle size is divided by the zoom so the dot keeps the same on-screen size
            // under the LayoutTransform.
            var handleSize = ObjectHandleHelper.HandleSize / this.Context.SelectedScaleValue;

            dc.DrawEllipse(centerBrush, null, HostContainerHelper.GetCenterDotPoint(rect), handleSize / 2, handleSize / 2);

            // These three Pops undo exactly the three PushTransform calls in DrawObjectArea. Both
            // methods return early on an identity transform, so the pushes and pops stay balanced;
            // changing either side alone corrupts the drawing context stack.
            dc.Pop();
            dc.Pop();
            dc.Pop();
        }

        /// <summary>
        ///     Draws the handle chain.
        /// </summary>
        /// <param name="dc">The dc.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="handles">The handles.</param>
        /// <param name="pHandle">The p handle.</param>
        private void DrawHandleChain(
            DrawingContext dc,
            Point offset,
            IList<Handle> handles,
            Handle pHandle)
        {
            var childHandles = handles.GetChildHandles(pHandle.Id);

            if (childHandles == null)
            {
                return;
            }

            var pen = new Pen(Brushes.White, 1);

            foreach (var cHandle in childHandles)
            {
                dc.DrawLine(pen, new Point(offset.X + pHandle.X, offset.Y + pHandle.Y), new Point(offset.X + cHandle.X, offset.Y + cHandle.Y));
            }
        }

        /// <summary>
        ///     draws the handle path.
        /// </summary>
        /// <param name="hPathLayers">The h path layers.</param>
        private void DrawHandlePath(IEnumerable<IHandlePathLayer> hPathLayers)
        {
            if (hPathLayers == null || hPathLayers.Count() <= 0)
            {
                return;
            }

            // The line width comes from the first layer's object and is used for every layer.
            var graphicObject = hPathLayers.ElementAt(0).ParentSelectLayer.GraphicObject;
            int lineWidth = graphicObject.GetOptionalLineThickness();
            foreach (var hPathLayer in hPathLayers)
            {
                var parameter = this.GetHostContainerState(hPathLayer.ParentSelectLayer.GraphicObject);
                var absoluteLocation = ObjectHandleHelper.GetAbsoluteLocation(parameter);

                if (hPathLayer.IsVisible)
                {
                    var figure = new PathFigure();
                    var basicLinDrawVisual = hPathLayer.GetDrawingVisual();
                    var additionalLineDrawVisual = hPathLayer.GetChildDrawingVisual();

                    // Draw BasicLine
                    this.DrawLine(hPathLayer, absoluteLocation, basicLinDrawVisual, figure, new Pen(new SolidColorBrush(Colors.PaleGoldenrod), 2));

                    // The colored additional line is drawn only when a point index above 0 is
                    // selected.
                    if (hPathLayer.ParentSelectLayer.SelectedPointIndex <= 0)
                    {
                        continue;
                    }

                    IDictionary<int, Color> optionalLineIdAndColors = graphicObject.GetOptionalLineIdAndColors(hPathLayer.ParentSelectLayer.SelectedPointIndex);

                    // Draw AdditionalLine
                    if (optionalLineIdAndColors != null && optionalLineIdAndColors.Keys.Contains(hPathLayer.EndId))
                    {
                        this.DrawLine(hPathLayer, absoluteLocation, additionalLineDrawVisual, figure, new Pen(new SolidColorBrush(optionalLineIdAndColors[hPathLayer.EndId]), lineWidth));
                    }
                }
            }
        }

        /// <summary>
        ///     draws the handles.
        /// </summary>
        /// <param name="dc">The dc.</param>
        /// <param name="handles">The handles.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="isMovable">if set to <c>true</c> [is movable].</param>
        /// <param name="isSecondLevelSelection">if set to <c>true</c> [is second level selection].</param>
        /// <param name="isGroupOutline">if set to <c>true</c> [is group outline].</param>
        /// <param name="parentId">The parent identifier.</param>
        private void DrawHandles(
            DrawingContext dc,
            IList<Handle> handles,
            Point offset,
            bool isMovable,
            bool isSecondLevelSelection = false,
            bool isGroupOutline = false,
            int parentId = -1)
        {
            var scale = this.Context.SelectedScaleValue;
            var borderPen = new Pen(this.GetBrushFromHex("#f0830a"), 1 / scale);
            // The handle size and pen width are divided by the zoom so handles keep a constant
            // on-screen size.
            var handleSize = ObjectHandleHelper.HandleSize / scale;

            foreach (var handle in handles.GetChildHandles(parentId))
            {
                if (handle.IsVisible)
                {
                    this.DrawHandleChain(dc, offset, handles, handle);

                    Brush color;

                    if (handle.PointColor != null)
                    {
                        color = new SolidColorBrush(handle.PointColor.Value);
                    }
                    else
                    {
                        // The handle's own point color wins. Otherwise the order is group outline,
                        // then second-level selection, then movable; non-movable handles get no
                        // fill.
                        color = isGroupOutline
                                    ? Brushes.WhiteSmoke
                                    : isSecondLevelSelection
                                        ? Brushes.Aquamarine
                                        : isMovable
                                            ? this.GetBrushFromHex("#ffffff")
                                            : null;
                    }

                    dc.DrawRectangle(
                         color,
                         borderPen,
                         new Rect(
                             offset.X + handle.X - handleSize / 2,
                             offset.Y + handle.Y - handleSize / 2,
                             handleSize,
                             handleSize));

                    if (handles.GetChildHandles(handle.Id) != null)
                    {
                        // Child handles are drawn recursively under their parent id. A parent id
                        // of -1 selects the top-level handles.
                        this.DrawHandles(dc, handles, offset, isMovable, isSecondLevelSelection, false, handle.Id);
                    }
                }
            }
        }

        /// <summary>
        ///     Draws the indicator.
        /// </summary>
        /// <param name="dc">The dc.</param>
        /// <param name="rect">The rect.</param>
        /// <param name="obj">The object.</param>
        private void DrawIndicator(
            DrawingContext dc,
            Rect rect,
            IGraphicObjectViewModel obj)
        {
            var yellow = this.GetBrushFromHex("#f0830a");

            var linePen = new Pen();
            linePen.Brush = yellow;
            linePen.Thickness = 1.5 / this.Context.SelectedScaleValue;

            // 0 <= 객체의 회전 각도 < 360
            var angle = obj.GetRotationAngle();

            var startx = rect.X;
            var endx = rect.X + rect.Width;
            double y = 0;

            // 객체의 회전 각도에 따라 선 위치를 조정한다.
            if (45 <= angle && angle < 225)
            {
                y = rect.Y - 16;
            }
            else
            {
                y = rect.Y + rect.Height + 16;
            }

            // draw horizontal bar line
            dc.DrawLine(linePen, new Point(startx, y), new Point(endx, y));
            // draw start point of horizontal bar line
            dc.DrawLine(linePen, new Point(startx, y - 8), new Point(startx, y + 8));
            // draw end point of horizontal bar line
            dc.DrawLine(linePen, new Point(endx, y - 8), new Point(endx, y + 8));

            var starty = rect.Y;
            var endy = rect.Y + rect.Height;
            double x = 0;

            // 객체의 회전 각도에 따라 선 위치를 조정한다.
            if (135 <= angle && angle < 315)
            {
                x = rect.X - 16;
            }
            else
            {
                x = rect.X + rect.Width + 16;
            }

            // draw vertical bar line
            dc.DrawLine(linePen, new Point(x, starty), new Point(x, endy));
            // draw start point of vertical bar line
            dc.DrawLine(linePen, new Point(x - 8, starty), new Point(x + 8, starty));
            // draw end point of vertical bar line
            dc.DrawLine(linePen, new Point(x - 8, endy), new Point(x + 8, endy));
        }

        /// <summary>
        ///     Draws the line.
        /// </summary>
        /// <param name="hPathLayer">The h path layer.</param>
        /// <param name="absoluteLocation">The absolute location.</param>
        /// <param name="drawingVisual">The drawing visual.</param>
        /// <param name="figure">The figure.</param>
        /// <param name="pen">The pen.</param>
        private void DrawLine(IHandlePathLayer hPathLayer, AbsoluteLocation absoluteLocation, DrawingVisual drawingVisual, PathFigure figure, Pen pen)
        {
            using (var dc = drawingVisual.RenderOpen())
            {
                var geometry = new PathGeometry();

                // Draw Path Layer
                int index = 0;
                // M and L consume two values and C consumes six. Any other letter advances
                // nothing, so Data must hold values only for M, L and C.
                foreach (char command in hPathLayer.Commands.ToArray())
                {
                    // Start point에 대한 Command
                    if (command == 'M')
                    {
                        // Apply the offset value with the absolute coordinate.
                        var pointX = hPathLayer.Data[index] + absoluteLocation.TopLeft.X;
                        var pointY = hPathLayer.Data[index + 1] + absoluteLocation.TopLeft.Y;

                        figure.StartPoint = new Point(pointX, pointY);

                        index += 2;
                    }
                    else if (command == 'L')
                    {
                        // Apply the offset value with the absolute coordinate.
                        var pointX = hPathLayer.Data[index] + absoluteLocation.TopLeft.X;
                        var pointY = hPathLayer.Data[index + 1] + absoluteLocation.TopLeft.Y;

                        var lineSegment = new LineSegment
                        {
                            Point = new Point(pointX, pointY)
                        };

                        figure.Segments.Add(lineSegment);

                        index += 2;
                    }
                    else if (command == 'C')
                    {
                        var bezierSegment = new BezierSegment();

                        // Apply the offset value with the absolute coordinate.
                        bezierSegment.Point1 = new Point(hPathLayer.Data[index] + absoluteLocation.TopLeft.X, hPathLayer.Data[index + 1] + absoluteLocation.TopLeft.Y);
                        bezierSegment.Point2 = new Point(hPathLayer.Data[index + 2] + absoluteLocation.TopLeft.X, hPathLayer.Data[index + 3] + absoluteLocation.TopLeft.Y);
                        bezierSegment.Point3 = new Point(hPathLayer.Data[index + 4] + absoluteLocation.TopLeft.X, hPathLayer.Data[index + 5] + absoluteLocation.TopLeft.Y);

                        figure.Segments.Add(bezierSegment);

                        index += 6;
                    }
                }

                var parentRotationAngle = ObjectHandleHelper.GetAncestriesRotationAngle(hPathLayer.ParentSelectLayer.GraphicObject);
                dc.PushTransform(new RotateTransform(parentRotationAngle, absoluteLocation.Center.X, absoluteLocation.Center.Y));

                geometry.Figures.Add(figure);
                // A non-null transparent fill makes the enclosed area count for hit testing, which
                // a null brush would not.
                dc.DrawGeometry(new SolidColorBrush(), pen, geometry);

                dc.Pop();
            }
        }

        /// <summary>
        ///     draws the object area.
        /// </summary>
        /// <param name="dc">The dc.</param>
        /// <param name="rect">The rect.</param>
        /// <param name="transform">The transform.</param>
        /// <param name="target">The target.</param>
        private void DrawObjectArea(
            DrawingContext dc,
            Rect rect,
            Transform transform,
            IGraphicObjectViewModel target)
        {
            if (transform.Value.IsIdentity)
            {
                return;
            }

            var offsetX = 0;
            var offsetY = 0;

            if (target.IsGroupObject)
            {
                // Group objects have their transform origin moved by 8 units.
                offsetX = 8;
                offsetY = 8;
            }

            var yellow = this.GetBrushFromHex("#f0830a");

            dc.DrawRectangle(null, new Pen(yellow, 1 / this.Context.SelectedScaleValue), rect);
            // WPF applies the last pushed transform to drawing coordinates first. The net effect
            // is that the object transform is applied around the rectangle's top-left, shifted by
            // 8 for group objects.
            dc.PushTransform(new TranslateTransform(rect.X + offsetX, rect.Y + offsetY));
            dc.PushTransform(transform);
            dc.PushTransform(new TranslateTransform(-(rect.X + offsetX), -(rect.Y + offsetY)));
        }

        /// <summary>
        ///     Draws the rotation handle.
        /// </summary>
        /// <param name="dc">The dc.</param>
        /// <param name="rect">The rect.</param>
        private void DrawRotationHandle(DrawingContext dc, Rect rect)
        {
            var scale = this.Context.SelectedScaleValue;
            var yellow = this.GetBrushFromHex("#f0830a");
            var widthBorderPen = new Pen(yellow, 1 / scale);
            var white = this.GetBrushFromHex("#ffffff");

            var lightYellow = this.GetBrushFromHex("#f0830a").Clone();
            lightYellow.Opacity = 0.5;

            var widthYellowPen = new Pen(lightYellow, 2 / scale);

            dc.DrawLine(widthYellowPen, HostContainerHelper.GetRotationHandleStartPoint(rect, scale), HostContainerHelper.GetRotationHandleEndPoint(rect, scale));

            // There is no constant for the handle's with and height, found them in a visual tree as 20x20 and divided by this...
            var handleRect = HostContainerHelper.GetRotationHandleRect(rect, scale);
            var scaleY = handleRect.Height / 1.7;

            dc.DrawEllipse(
                white,
                widthBorderPen,
                new Point(handleRect.X + handleRect.Width / 2, handleRect.Y + handleRect.Height / 2),
                scaleY / scale,
                scaleY / scale);
        }

        /// <summary>
        ///     Draws the selection handles.
        /// </summary>
        /// <param name="selectLayer">The select layer.</param>
        private void DrawSelectionHandles(
            ISelectLayer selectLayer)
        {
            // containerViewModel 이 가지고 있는 Parent가 Screen이며, Mefmddml load 시점에 앙상블 오브젝트가 생성되면서
            // 상단 타이틀바를 드래깅해도 하단 부분에 마스킹이 발생되는 현상이 발생됨.
            if (selectLayer.GraphicObject is IScreenViewModel)
            {
                return;
            }

            // 라인 연결 핸들러 수동 조작이 가능한 상황이라면, 다른 핸들러는 모두 지운다.
            if (this.Context.AdvancedEditManager.HasExecutor)
            {
                this.EraseSelectHandles(selectLayer);

                return;
            }

            var parameter = this.GetHostContainerState(selectLayer.GraphicObject);
            var absoluteLocation = ObjectHandleHelper.GetAbsoluteLocation(parameter);

            IList<Handle> additionalHandles = null;
            var isSecondLevelSelection = false;

            // In Multiple mode the object's additional handles are used. If it has none, the
            // common handles are drawn and the selection is treated as first-level.
            if (this.Context.CurrentSelectionMode == ObjectSelectionMode.Multiple)
            {
                isSecondLevelSelection = true;
                additionalHandles = parameter.TargetObject.AdditionalHandler != null ? parameter.TargetObject.AdditionalHandler.Handles : null;
            }

            if (additionalHandles == null || additionalHandles.Count == 0)
            {
                isSecondLevelSelection = false;
                additionalHandles = parameter.GetCommonHandles(false, this.Context.SelectedScaleValue);
            }

            if (isSecondLevelSelection)
            {
                this.DrawHandlePath(selectLayer.HandlePathLayers);
            }
            else
            {
                this.EraseHandlePath(selectLayer.HandlePathLayers);
            }

            // RenderOpen replaces the layer's previous drawing.
            using (var dc = selectLayer.GetDrawingVisual().RenderOpen())
            {
                // 객체의 완전한 회전 전 Rectangle
                var rect = parameter.GetObjectRect();

                // 회전하기 전 네개의 꼭지점 get
                rect.X = absoluteLocation.TopLeft.X;
                rect.Y = absoluteLocation.TopLeft.Y;

                if (selectLayer.GraphicObject.IsMovable)
                {
                    var angle = selectLayer.GraphicObject.GetRotationAngle();
                    var center = rect.GetCenterPoint();

                    // original + 회전 경계면
                    var listSelectionPoints = new RectangleGeometry(
                        rect,
                        0,
                        0,
                        new RotateTransform(angle, center.X, center.Y));

                    this.mouseBehaviorManager.SelectionRectangle = listSelectionPoints;

                    this.mouseBehaviorManager.SelectedObjectValue_X = selectLayer.GraphicObject.x;
                    this.mouseBehaviorManager.SelectedObjectValue_Y = selectLayer.GraphicObject.y;
                }
                else
                {
                    this.mouseBehaviorManager.SelectionRectangle = new RectangleGeometry();
                    this.mouseBehaviorManager.SelectedObjectValue_X = -999;
                    this.mouseBehaviorManager.SelectedObjectValue_Y = -999;
                }

                // Objects directly under the screen, or without a parent, get only the indicator.
                // No frame, rotation handle or resize handles are drawn for them. The early return
                // still closes the drawing context through the using block.
                if (selectLayer.GraphicObject.Parent == null || selectLayer.GraphicObject.Parent is IScreenViewModel)
                {
                    this.ShowIndicator(dc, selectLayer, rect);
                    return;
                }

                var parentRotationAngle = ObjectHandleHelper.GetAncestriesRotationAngle(parameter.TargetObject.Parent);
                // This rotation is undone by the Pop at the end of the using block. Top-level
                // objects return before it is pushed.
                dc.PushTransform(new RotateTransform(parentRotationAngle, absoluteLocation.Center.X, absoluteLocation.Center.Y));

                var transform = parameter.TargetObject.GetTransform();
                this.DrawObjectArea(dc, rect, transform, parameter.TargetObject);

                // 조인 설정 모드에서는 하이라이트만 보여지도록 선택 핸들만 비운다.
                if (!isSecondLevelSelection)
                {
                    this.ShowIndicator(dc, selectLayer, rect);
                    if (CanRotate(selectLayer.GraphicObject))
                    {
                        this.DrawRotationHandle(dc, rect);
                    }
                }
                else
                {
                    this.HideIndicatorControls();
                }

                this.DrawHandles(dc, additionalHandles, absoluteLocation.TopLeft, parameter.TargetObject.IsMovable, isSecondLevelSelection, selectLayer.IsGroupOutline);
                this.DrawCenterDot(dc, rect, transform);

                dc.Pop();
            }
        }

        /// <summary>
        ///     Erases the handle path.
        /// </summary>
        /// <param name="hPathLayers">The h path layers.</param>
        private void EraseHandlePath(IEnumerable<IHandlePathLayer> hPathLayers)
        {
            if (hPathLayers == null || hPathLayers.Count() <= 0)
            {
                return;
            }

            foreach (var hPathLayer in hPathLayers)
            {
                var drawingVisual = hPathLayer.GetDrawingVisual();
                // An empty RenderOpen clears the visual's content.
                using (drawingVisual.RenderOpen()) { }

                var childDrawingVisual = hPathLayer.GetChildDrawingVisual();
                using (childDrawingVisual.RenderOpen()) { }
            }
        }

        /// <summary>
        ///     Removes the selected shape.
        /// </summary>
        private void EraseSelectHandles()
        {
            this.Context.GetLayers().ForEach(layer => { this.EraseSelectHandles(layer); });
        }

        /// <summary>
        ///     Removes the selected shape.
        /// </summary>
        /// <param name="selectLayer">The select layer.</param>
        private void EraseSelectHandles(ISelectLayer selectLayer)
        {
            if (selectLayer == null || selectLayer.GetDrawingVisual() == null)
            {
                return;
            }

            using (selectLayer.GetDrawingVisual().RenderOpen())
            {
                this.EraseHandlePath(selectLayer.HandlePathLayers);
            }

            this.HideIndicatorControls();
        }

        /// <summary>
        ///     Fits to screen.
        /// </summary>
        private void FitToScreen()
        {
            if (this.Context != null)
            {
                const int offset = 0;

                this.Context.SelectedScaleValue = FitScreen.GetFitToScreenValue(
                    this.Context.SelectedScaleValue,
                    this.ActualHeight - offset,
                    this.ScreenH,
                    this.ActualWidth,
                    this.ScreenW);

                // Marking the zoom as not user-set makes later resizes fit again.
                this.Context.IsUserSetting = false;
            }
        }

        /// <summary>
        ///     gets the brush from hex.
        /// </summary>
        /// <param name="colorHexCode">The color hex code.</param>
        /// <returns>
        ///     The Brush of the hexa CodeColor
        /// </returns>
        private SolidColorBrush GetBrushFromHex(string colorHexCode)
        {
            var color = default(Color);

            var result = ColorConverter.ConvertFromString(colorHexCode);
            if (result != null)
            {
                color = (Color)result;
            }

            var brush = new SolidColorBrush(color);

            return brush;
        }

        /// <summary>
        ///     Gets the index of the handle.
        /// </summary>
        /// <param name="layer">The layer.</param>
        /// <param name="point">The point.</param>
        /// <returns>System.Int32.</returns>
        private int GetHandleIndex(ISelectLayer layer, Point point)
        {
            // A null layer yields 0, which the cursor mapping treats as the move area.
            if (layer == null)
            {
                return 0;
            }

            var graphicObject = layer.GraphicObject;

            if (graphicObject != null)
            {
                return ObjectHandleHelper.GetSelectedHandle(
                    this.GetHostContainerState(graphicObject),
                    point,
                    this.Context.CurrentSelectionMode,
                    this.Context.SelectedScaleValue);
            }

            return -1;
        }

        /// <summary>
        ///     Gets the scroll bar limit.
        /// </summary>
        /// <param name="actualSize">The actual size.</param>
        /// <param name="screenSize">Size of the screen.</param>
        /// <param name="currentMaximumLimit">The current maximum limit.</param>
        /// <param name="currentMinimumLimit">The current minimum limit.</param>
        /// <param name="currentScrollValue">The current scroll value.</param>
        /// <param name="maximumPosition">The maximum position.</param>
        /// <param name="minimumPosition">The minimum position.</param>
        /// <param name="selectedScalevalue">The selected scalevalue.</param>
        /// <param name="reset">if set to <c>true</c> [reset].</param>
        /// <returns>Dictionary&lt;System.String, System.Double&gt;.</returns>
        private Dictionary<string, double> GetScrollBarLimit(
            double actualSize,
            int screenSize,
            double currentMaximumLimit,
            double currentMinimumLimit,
            int currentScrollValue,
            int maximumPosition,
            int minimumPosition,
            double selectedScalevalue,
            bool reset)
        {
            // The 30-unit margin past the right-most edge and before the left-most edge leaves
            // room to scroll slightly beyond the objects. Objects spanning 0..1024 on a 1024
            // screen at scale 1 give +542 and -542.
            var scrollMaximum = this.CalculateScrollBarLimit(
                actualSize,
                0,
                screenSize,
                maximumPosition + 30,
                selectedScalevalue,
                false,
                true);

            var scrollMinimum = this.CalculateScrollBarLimit(
                actualSize,
                0,
                screenSize,
                minimumPosition - 30,
                selectedScalevalue,
                true,
                true);

            // The limits are symmetric around zero and use the larger magnitude of the two
            // computed ends.
            var absPosition = Math.Abs(scrollMaximum) > Math.Abs(scrollMinimum) ? Math.Abs(scrollMaximum) : Math.Abs(scrollMinimum);

            // With reset the maximum is recomputed and may shrink. The scroll value goes back to 0
            // only when the old limit and the current value both lie beyond the new bound. Without
            // reset the maximum only ever grows.
            if (reset)
            {
                if (currentMaximumLimit > absPosition && currentScrollValue > (int)absPosition)
                {
                    currentScrollValue = 0;
                }

                // The maximum never drops below 300, which matches the floor enforced by the
                // MaximumScrollX and MaximumScrollY setters.
                currentMaximumLimit = absPosition > 300 ? absPosition : 300;
            }
            else if (currentMaximumLimit < absPosition)
            {
                currentMaximumLimit = absPosition > 300 ? absPosition : 300;
            }

            // This mirrors the maximum handling for the negative side, with -300 as the ceiling.
            if (reset)
            {
                if (currentMinimumLimit < (-absPosition) && currentScrollValue < (int)(-absPosition))
                {
                    currentScrollValue = 0;
                }

                currentMinimumLimit = -absPosition < -300 ? -absPosition : -300;
            }
            else if (currentMinimumLimit > (-absPosition))
            {
                currentMinimumLimit = -absPosition < -300 ? -absPosition : -300;
            }

            return new Dictionary<string, double>
            {
                { "Maximum", currentMaximumLimit },
                { "Minimum", currentMinimumLimit },
                { "ScrollValue", currentScrollValue }
            };
        }

        /// <summary>
        ///     Gets the selected objects position.
        /// </summary>
        /// <returns>IDictionary&lt;System.String, System.Int32&gt;.</returns>
        private IDictionary<string, int> GetSelectedObjectsPosition()
        {
            IDictionary<string, int> returnValues = new Dictionary<string, int>();

            var x1 = this.Context.SelectedX1;
            var x2 = this.Context.SelectedX2;
            var y1 = this.Context.SelectedY1;
            var y2 = this.Context.SelectedY2;

            if (x1.Any() && x2.Any() && y1.Any() && y2.Any())
            {
                GraphicObjectHelper.CommonCoordinate(x1, x2, y1, y2, returnValues);
            }

            return returnValues;
        }

        /// <summary>
        ///     Hides the indicator controls.
        /// </summary>
        [CoverageExclude]
        private void HideIndicatorControls()
        {
            this.DisposeIndicatorControls();
        }

        /// <summary>
        ///     Hits the test for mouse cursor.
        /// </summary>
        /// <param name="pt">The point.</param>
        /// <param name="saveIndex">if set to <c>true</c> [save index].</param>
        /// <returns>Cursor.</returns>
        [CoverageExclude]
        private Cursor HitTestForMouseCursor(Point pt, bool saveIndex)
        {
            // This method resets and overwrites hitLayer and handlePath on every call, including
            // plain mouse moves.
            var oldSelectedHandle = this.selectedHandle;
            var newCursor = Cursors.Arrow;

            this.selectedHandle = -1;
            this.hitLayer = null;
            this.handlePath = null;

            Func<HitTestResult, HitTestResultBehavior> callback = result =>
            {
                if (result == null)
                {
                    return HitTestResultBehavior.Stop;
                }

                if (result.VisualHit is SelectLayer hit)
                {
                    var behavior = this.SelectLayerHitTest(hit, pt);
                    if (behavior == HitTestResultBehavior.Continue)
                    {
                        this.selectedHandle = -1;
                    }
                    else
                    {
                        this.hitLayer = hit;
                        this.selectedHandle = 1;
                    }

                    return behavior;
                }

                if (result.VisualHit is IHandlePathLayer pathLayerResult)
                {
                    this.handlePath = pathLayerResult;
                }

                return HitTestResultBehavior.Stop;
            };

            VisualTreeHelper.HitTest(this, null, callback.Invoke, new PointHitTestParameters(pt));

            // Handle indices follow a 3x3 layout: 7 8 9 along the top, 4 and 6 at the sides, 1 2 3
            // along the bottom. The corner choices in SnapObjectHandle match this. Index 5 is the
            // rotation handle, 0 is the move area, -1 means no handle, and any other value is an
            // additional point handle.
            if (this.hitLayer != null)
            {
                var handleIndex = this.GetHandleIndex(this.hitLayer, pt);
                switch (handleIndex)
                {
                    case 0:
                        newCursor = Cursors.SizeAll;
                        break;

                    case 1:
                        // The resize cursor is turned by the ancestors' rotation so its arrows
                        // match the rotated frame.
                        newCursor = Cursors.SizeNESW.Rotate(ObjectHandleHelper.GetAncestriesRotationAngle(this.hitLayer.GraphicObject));
                        break;

                    case 2:
                        newCursor = Cursors.SizeNS.Rotate(ObjectHandleHelper.GetAncestriesRotationAngle(this.hitLayer.GraphicObject));
                        break;

                    case 3:
                        newCursor = Cursors.SizeNWSE.Rotate(ObjectHandleHelper.GetAncestriesRotationAngle(this.hitLayer.GraphicObject));
                        break;

                    case 4:
                        newCursor = Cursors.SizeWE.Rotate(ObjectHandleHelper.GetAncestriesRotationAngle(this.hitLayer.GraphicObject));
                        break;

                    case 6:
                        newCursor = Cursors.SizeWE.Rotate(ObjectHandleHelper.GetAncestriesRotationAngle(this.hitLayer.GraphicObject));
                        break;

                    case 7:
                        newCursor = Cursors.SizeNWSE.Rotate(ObjectHandleHelper.GetAncestriesRotationAngle(this.hitLayer.GraphicObject));
                        break;

                    case 8:
                        newCursor = Cursors.SizeNS.Rotate(ObjectHandleHelper.GetAncestriesRotationAngle(this.hitLayer.GraphicObject));
                        break;

                    case 9:
                        newCursor = Cursors.SizeNESW.Rotate(ObjectHandleHelper.GetAncestriesRotationAngle(this.hitLayer.GraphicObject));
                        break;

                    case 5:
                        // RotateCursor is null when the resource could not be loaded. Assigning
                        // null leaves the element without its own cursor.
                        newCursor = RotateCursor;
                        break;

                    case -1:
                        if (this.Context.LineCursor)
                        {
                            newCursor = Cursors.None;
                            this.cursorLayer.ShowLineCursor();
                        }
                        else
                        {
                            newCursor = Cursors.Arrow;
                            this.cursorLayer.HideLineCursor();
                        }

                        break;

                    // Other indices are additional point handles. On button down (saveIndex) the
                    // index is stored on the layer as the selected point.
                    default:
                        newCursor = Cursors.Pen;
                        if (saveIndex)
                        {
                            this.hitLayer.SelectedPointIndex = handleIndex;
                        }

                        break;
                }
            }
            else if (this.handlePath != null)
            {
                newCursor = Cursors.Pen;
            }
            else if (this.SelectedAreaHitTest(pt) != null)
            {
                newCursor = Cursors.SizeAll;
            }
            else
            {
                if (this.Context.LineCursor)
                {
                    newCursor = Cursors.None;
                    this.cursorLayer.ShowLineCursor();
                }
                else
                {
                    newCursor = Cursors.Arrow;
                    this.cursorLayer.HideLineCursor();
                }
            }

            // The handle state used during hit testing is restored. hitLayer and handlePath keep
            // the results of this test.
            this.selectedHandle = oldSelectedHandle;

            return newCursor;
        }

        /// <summary>
        ///     Hosts the container_ size changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="SizeChangedEventArgs" /> instance containing the event data.</param>
        [CoverageExclude]
        private void HostContainer_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (this.Context != null)
            {
                var res = this.Context.TargetResolution;
                this.ScreenW = res.ResolutionX;
                this.ScreenH = res.ResolutionY;
            }

            this.NotifyPropertyChanged(nameof(this.ScreenX));
            this.NotifyPropertyChanged(nameof(this.LeftStartPixel));
            this.NotifyPropertyChanged(nameof(this.ScreenY));
            this.NotifyPropertyChanged(nameof(this.TopStartPixel));

            // The view is fitted on the first layout, when the previous size is 0x0, and after
            // every resize while the zoom is not user-set.
            if ((e != null && e.PreviousSize.Height == 0 && e.PreviousSize.Width == 0) ||
                (this.Context != null && !this.Context.IsUserSetting))
            {
                this.FitToScreen();
            }

            if (this.Context != null)
            {
                this.UpdateScrollLimit(true, this.Context.GetObjectXY());
            }

            // This queues a throttled Arrange for the new size.
            this.collectionChanged.OnNext(null);
        }

        /// <summary>
        ///     Initializes the GridPanel.
        /// </summary>
        private void InitGrid()
        {
            // The grid is created once per screen; switching screens clears it so a new one is
            // made.
            if (this.grid == null)
            {
                this.grid = new PanelGridControl();
                this.children.Add(this.grid);
            }

            if (this.Context == null)
            {
                return;
            }

            // Binding Grid style variable.
            BindingOperations.ClearBinding(this.grid, PanelGridControl.GridBrushProperty);
            var brushBinding = new Binding
            {
                Source = this.Context,
                Path = new PropertyPath("GridColor"),
                Converter = new ColorToBrushConverter()
            };
            BindingOperations.SetBinding(this.grid, PanelGridControl.GridBrushProperty, brushBinding);

            BindingOperations.ClearBinding(this.grid, PanelGridControl.GridSizeProperty);
            var multiBinding = new MultiBinding();
            multiBinding.Bindings.Add(new Binding { Source = this.Context, Path = new PropertyPath("GridSizeX") });
            multiBinding.Bindings.Add(new Binding { Source = this.Context, Path = new PropertyPath("GridSizeY") });
            multiBinding.Converter = new GridSizeConverter();
            BindingOperations.SetBinding(this.grid, PanelGridControl.GridSizeProperty, multiBinding);

            BindingOperations.ClearBinding(this.grid, PanelGridControl.ModeProperty);
            var modeBinding = new MultiBinding();
            modeBinding.Bindings.Add(new Binding { Source = this.Context, Path = new PropertyPath("ShowGrid") });
            modeBinding.Bindings.Add(new Binding { Source = this.Context, Path = new PropertyPath("GridIsLine") });
            modeBinding.Converter = new GridModeConverter();
            BindingOperations.SetBinding(this.grid, PanelGridControl.ModeProperty, modeBinding);
        }

        /// <summary>
        ///     Initializes the indicator controls.
        /// </summary>
        private void InitializeIndicatorControls()
        {
            this.Resources.Add("BooleanToVisibilityConverter", new BooleanToVisibilityConverter());

            // InputBoxの設定
            this.indicatorControlsCanvas = new Canvas();
            this.indicatorControlsCanvas.Background = null;
        }

        /// <summary>
        ///     determines whether [is group object selection mode].
        /// </summary>
        /// <returns>
        ///     <c>true</c> if the specified <seealso cref="graphicObjectSelectionMode" /> is
        ///     <seealso cref="ObjectSelectionMode.Group" />;
        ///     otherwise, <c>false</c>.
        /// </returns>
        private bool IsGroupObjectSelectionMode()
        {
            return this.graphicObjectSelectionMode == ObjectSelectionMode.Group;
        }

        /// <summary>
        ///     determines whether [is object contained in selection].
        /// </summary>
        /// <param name="rect">The rect.</param>
        /// <param name="obj">The object.</param>
        /// <returns>
        ///     <c>true</c> if the specified <seealso cref="obj" /> is
        ///     contained in the <seealso cref="rect" /> for selections;
        ///     otherwise, <c>false</c>.
        /// </returns>
        private bool IsObjectContainedInSelection(Rect rect, IGraphicObjectViewModel obj)
        {
            var parameter = this.GetHostContainerState(obj);
            var originalRect = parameter.GetObjectRect();
            var absoluteLocation = ObjectHandleHelper.GetAbsoluteLocation(parameter);
            originalRect.X = absoluteLocation.TopLeft.X;
            originalRect.Y = absoluteLocation.TopLeft.Y;

            // The transform is applied around the object's top-left. Rect.Transform yields the
            // axis-aligned bounds of the result, and the whole bounds must lie inside the
            // selection.
            var transform = parameter.TargetObject.GetTransform();

            if (transform != null)
            {
                originalRect.Transform(new TranslateTransform(-absoluteLocation.TopLeft.X, -absoluteLocation.TopLeft.Y).Value);
                originalRect.Transform(transform.Value);
                originalRect.Transform(new TranslateTransform(absoluteLocation.TopLeft.X, absoluteLocation.TopLeft.Y).Value);
            }

            return rect.Contains(originalRect);
        }

        /// <summary>
        ///     determines whether [is single selected object] [the specified object].
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns>
        ///     <c>true</c> if [is single selected object] [the specified object]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsSingleSelectedObject(IGraphicObjectViewModel obj)
        {
            return this.Context.SelectedObjects.Count == 1 && this.Context.SelectedObjects.Contains(obj);
        }

        /// <summary>
        ///     Mouses the move_ pan.
        /// </summary>
        /// <param name="pt">The point.</param>
        /// <returns>
        ///     <c>true</c> if the screen was panned, <c>false</c> otherwise
        /// </returns>
        private bool MouseMove_ScreenPan(Point pt)
        {
            if (this.panning)
            {
                var deltaX = -(pt.X - this.startPt.X);
                var deltaY = -(pt.Y - this.startPt.Y);

                this.startPt = pt;

                this.ScrollX += (int)deltaX;
                this.ScrollY += (int)deltaY;
                return true;
            }

            return false;
        }

        /// <summary>
        ///     Moves the scroll value.
        /// </summary>
        private void MoveScrollValue()
        {
            if (this.Context == null)
            {
                return;
            }

            var x1 = this.Context.SelectedX1;
            var x2 = this.Context.SelectedX2;
            var y1 = this.Context.SelectedY1;
            var y2 = this.Context.SelectedY2;

            if (!x1.Any() || !x2.Any() || !y1.Any() || !y2.Any())
            {
                return;
            }

            var selectedObjectX1 = x1.Min();
            var selectedObjectX2 = x2.Max();
            var selectedObjectY1 = y1.Min();
            var selectedObjectY2 = y2.Max();

            // This gives the visible range in screen coordinates. At scale 2, ScreenX 100 and
            // width 1200 the visible X range is -100..500.
            var minimumScrollX = this.PositionToScale(0, this.Context.SelectedScaleValue, this.ScreenX);
            var maximumScrollX = this.PositionToScale(this.ScrollActualWidth, this.Context.SelectedScaleValue, this.ScreenX);
            var minimumScrollY = this.PositionToScale(0, this.Context.SelectedScaleValue, this.ScreenY);
            var maximumScrollY = this.PositionToScale(this.ScrollActualHeight, this.Context.SelectedScaleValue, this.ScreenY);

            // View이동 대상 객체가 현재 ScrollBar 값 안에 위치하지 않으면, 대상이 되는 객체가 View에 위치하도록 ScrollBar 값을 변경한다.
            if (minimumScrollX > selectedObjectX1 || selectedObjectX1 > maximumScrollX
                                                  || minimumScrollX > selectedObjectX2 || selectedObjectX2 > maximumScrollX)
            {
                var scrollLimitScreenX1 = this.CalculateScrollBarLimit(this.ActualWidth, this.ScrollActualWidth, this.ScreenW, x1.Max(), this.Context.SelectedScaleValue, false, true);
                var scrollLimitScreenX2 = this.CalculateScrollBarLimit(this.ActualWidth, this.ScrollActualWidth, this.ScreenW, x2.Max(), this.Context.SelectedScaleValue, false, true);
                this.ScrollX = (int)(scrollLimitScreenX2 + scrollLimitScreenX1) / 2;
            }

            if (minimumScrollY > selectedObjectY1 || selectedObjectY1 > maximumScrollY
                                                  || minimumScrollY > selectedObjectY2 || selectedObjectY2 > maximumScrollY)
            {
                var scrollLimitScreenY1 = this.CalculateScrollBarLimit(this.ActualHeight, this.ScrollActualHeight, this.ScreenH, y2.Max(), this.Context.SelectedScaleValue, false, true);
                var scrollLimitScreenY2 = this.CalculateScrollBarLimit(this.ActualHeight, this.ScrollActualHeight, this.ScreenH, y1.Max(), this.Context.SelectedScaleValue, true, true);
                this.ScrollY = (int)(scrollLimitScreenY1 + scrollLimitScreenY2) / 2;
            }
        }

        /// <summary>
        ///     Ctrl키를 눌러서 다중 선택하는 로직
        /// </summary>
        /// <param name="obj">The object.</param>
        private void MultiSelect(IGraphicObjectViewModel obj)
        {
            if (obj == null || this.Context.SelectedObjects == null)
            {
                return;
            }

            if (!this.Context.SelectedObjects.Any())
            {
                this.SingleSelect(obj);
                return;
            }

            if (!HostContainerHelper.CheckPluralSelectAvailable(this.Context.SelectedObjects, obj))
            {
                this.SingleSelect(obj);
                return;
            }

            Action<IEnumerable<IGraphicObjectViewModel>, IGraphicObjectViewModel> invoke =
                (source, p) =>
                {
                    var target = source.First(x => x.Parent == p);

                    // A selected group replaces its selected descendants, and its separate group
                    // outline layer is removed.
                    if (target.IsGroupObject)
                    {
                        this.UnselectGroupObjectChildren(target);
                        var comonGroupLayer = this.Context.GetLayers().FirstOrDefault(x => x.IsGroupOutline && x.GraphicObject == target);
                        if (comonGroupLayer != null)
                        {
                            this.Context.SelectLayerContainer.RemoveLayer(comonGroupLayer.GraphicObject);
                        }
                    }

                    if (!this.Context.SelectedObjects.Contains(target))
                    {
                        this.Context.SelectObject(target);
                    }
                };

            var selectedObj = this.Context.SelectedObjects.First();
            // Both the new object and the first selected one are lifted to the ancestor directly
            // under their common ancestor, so the selection stays among siblings.
            var sharedParent = GraphicObjectHelper.GetCommonAncestor(obj, selectedObj);

            invoke(obj.GetAncestries(), sharedParent);
            invoke(selectedObj.GetAncestries(), sharedParent);
        }

        /// <summary>
        ///     Opens the context menu for the specified state.
        /// </summary>
        /// <param name="stateParameter">The state parameter.</param>
        private void OnContextMenuOpening(MouseBehaviorStateParameter stateParameter)
        {
            this.Context.OnContextMenuOpening(this, stateParameter, this.ContextMenuCallback);
        }

        /// <summary>
        ///     Ctrl + A 키를 누를 때
        /// </summary>
        private void OnControlAPressed()
        {
            var membersInGroup = new ObservableCollection<IGraphicObjectViewModel>();
            var firstSelected = this.Context.SelectedObjects.FirstOrDefault();

            if (firstSelected == null)
            {
                return;
            }

            // 부모 객체가 Screen이가나 그룹객체가 선택된 경우
            var isParentScreenOrGroup = firstSelected.IsContainer && firstSelected.Parent == this.SelectedScreen;

            // 부모가 Screen인 객체가 선택된 경우
            var isParentScreen = firstSelected != null && firstSelected == this.SelectedScreen;

            // When the first selection is a top-level container or the screen itself, its children
            // are selected; otherwise all of its siblings are.
            if (isParentScreenOrGroup || isParentScreen)
            {
                membersInGroup = firstSelected.GraphicObjectViewModels;
            }
            else if (firstSelected.Parent != null)
            {
                membersInGroup = firstSelected.Parent.GraphicObjectViewModels;
            }

            this.Context.UnselectAllObjects();
            this.Context.SelectObject(membersInGroup);

            this.RemoveRangeSelectRectangleAndInvalidate();
        }

        /// <summary>
        ///     Called when [control size changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="SizeChangedEventArgs" /> instance containing the event data.</param>
        [CoverageExclude]
        private void OnControlSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (!(sender is Control target))
            {
                return;
            }

            // widthはuiから取得できないので、直接マージンに設定する。
            var targetMargin = new Thickness(
                    -target.ActualWidth / 2,
                    -target.ActualHeight / 2,
                    0, 0);

            target.Margin = targetMargin;
        }

        /// <summary>
        ///     Escapes the key pressed.
        /// </summary>
        private void OnEscapeKeyPressed()
        {
            if (this.Context.AdvancedEditManager.HasExecutor)
            {
                this.Context.AdvancedEditManager.ClearExecutor();
            }

            // Esc leaves the screen's first top-level object selected.
            this.Context.UnselectAllObjects();
            this.Context.SelectObject(this.SelectedScreen?.GraphicObjectViewModels.FirstOrDefault());

            this.RemoveRangeSelectRectangleAndInvalidate();

            this.mouseBehaviorManager.ClearMouseBehavior();
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        ///     Called when [mouse enter].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="MouseEventArgs" /> instance containing the event data.</param>
        [CoverageExclude]
        private void OnMouseEnter(object sender, MouseEventArgs e)
        {
            if (!(sender is IInputElement element))
            {
                return;
            }

            var pt = e.GetPosition(element);

            this.SetMouseCursor(pt);
        }

        /// <summary>
        ///     Called when [mouse leave].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="MouseEventArgs" /> instance containing the event data.</param>
        [CoverageExclude]
        private void OnMouseLeave(object sender, MouseEventArgs e)
        {
            this.cursorLayer.HideLineCursor();
            this.cursorLayer.DrawCursor(this, new Point(0, 0), this.Context.LineCursorColor);
        }

        /// <summary>
        ///     Converts a point to scale.
        /// </summary>
        /// <param name="point">The point.</param>
        /// <param name="zoom">The zoom.</param>
        /// <param name="originPoint">The origin point.</param>
        /// <returns>System.Double.</returns>
        private double PositionToScale(double point, double zoom, int originPoint)
        {
            // For example, point 1200, zoom 2 and origin 100 give 500.
            return (point / zoom) - originPoint;
        }

        /// <summary>
        ///     Properties the changed handler.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs" /> instance containing the event data.</param>
        private void PropertyChangedHandler(object sender, PropertyChangedEventArgs e)
        {
            if (!(sender is IGraphicObjectViewModel container))
            {
                return;
            }

            var ev = e as PropertyChangedWithNameEventArgs;
            var name = ev?.ActualPropertyName ?? string.Empty;

            // Plain PropertyChangedEventArgs carry no ActualPropertyName and are ignored, as are
            // dotted nested names.
            if (string.IsNullOrEmpty(name) || name.Contains("."))
            {
                return;
            }

            this.ReArrangeInBackground(name, container.Parent, container);
        }

        /// <summary>
        ///     res the rendering on child property change.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="graphicObject">The graphic object.</param>
        /// <param name="parentGraphicObject">The parent graphic object.</param>
        private void ReRenderOnChildPropertyChange(string name, IGraphicObjectViewModel graphicObject, IGraphicObjectViewModel parentGraphicObject)
        {
            // While objects are being dragged, redrawing is skipped except for Column and Row
            // changes.
            if (this.draggingState != DraggingState.Object || name == "Column" || name == "Row")
            {
                graphicObject.Draw();
                this.Context.UpdateSelectArea();
            }

            var selectLayer = this.Context.SelectLayerContainer.Layers.FirstOrDefault(x => x.GraphicObject == graphicObject);
            if (selectLayer != null)
            {
                this.SelectionHandles(selectLayer);
            }

            // A rescale happens only when the parent is a group object that is not already
            // rescaling. For any other parent the conditional cast yields null and the comparison
            // is false.
            if (name == "Width" || name == "Height" || name == Left || name == Top)
            {
                if (this.draggingState == DraggingState.NotDragging)
                {
                    if ((parentGraphicObject as IGroupObjectViewModel)?.Rescaling == false)
                    {
                        this.Context.Rescale(graphicObject);
                    }

                    this.UpdateScrollLimit(false, null);
                }
            }

            parentGraphicObject?.ArrangeLayout(name);
        }

        /// <summary>
        ///     Removes the additional handle.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="stateParameter">The state parameter.</param>
        /// <param name="layer">The select layer.</param>
        private void RemoveAdditionalHandle(IGraphicObjectViewModel obj, IMouseBehaviorStateParameter stateParameter, ISelectLayer layer)
        {
            this.EraseSelectHandles(layer);
            this.Context.RemoveAdditionalHandle(obj, stateParameter);
        }

        /// <summary>
        ///     Removes the collection listeners from.
        /// </summary>
        /// <param name="obj">The object.</param>
        private void RemoveCollectionListenersFrom(ObservableCollection<IGraphicObjectViewModel> obj)
        {
            obj.CollectionChanged -= this.CollectionChangedHandler;
            foreach (var i in obj)
            {
                this.RemoveCollectionListenersFrom(i.GraphicObjectViewModels);
            }
        }

        /// <summary>
        ///     Removes event listener from object.
        /// </summary>
        /// <param name="container">The container.</param>
        private void RemoveListenersFrom(IGraphicObjectViewModel container)
        {
            ((INotifyPropertyChanged)container).PropertyChanged -= this.PropertyChangedHandler;

            foreach (var i in container.GraphicObjectViewModels)
            {
                this.RemoveListenersFrom(i);
            }
        }

        /// <summary>
        ///     range select rectangle을 remove하고 Invalidate 한다.
        /// </summary>
        private void RemoveRangeSelectRectangleAndInvalidate()
        {
            if (this.children.Contains(this.rangeSelectRect))
            {
                this.children.Remove(this.rangeSelectRect);
            }

            this.Invalidate();
        }

        /// <summary>
        ///     Resets the group select mode.
        /// </summary>
        private void ResetGroupSelectMode()
        {
            this.lastSelectedGroupObject = null;
            this.graphicObjectSelectionMode = ObjectSelectionMode.Single;
        }

        /// <summary>
        ///     Selects the specified object.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="multiSelect">if set to <c>true</c> [multi select].</param>
        private void Select(IGraphicObjectViewModel obj, bool multiSelect = false)
        {
            if (multiSelect)
            {
                this.MultiSelect(obj);
            }
            else
            {
                this.SingleSelect(obj);
            }
        }

        /// <summary>
        ///     Selecteds the screen_ left button down.
        /// </summary>
        /// <param name="point">The point.</param>
        /// <returns>IGraphicObjectViewModel.</returns>
        private IGraphicObjectViewModel SelectedAreaHitTest(Point point)
        {
            if (this.Context.SelectedObjects == null)
            {
                return null;
            }

            return HostContainerHelper.GetSelectedItem(this.Context, point.X - this.ScreenX, point.Y - this.ScreenY);
        }

        /// <summary>
        ///     selects the handle callback.
        /// </summary>
        /// <param name="result">The result.</param>
        /// <returns>
        ///     The returned hit-test result that makes the tree traversal continue, stop, or stop and traverse along the
        ///     remaining hit-test area enclosed by the IntersectionDetail
        ///     value.
        /// </returns>
        [CoverageExclude]
        private HitTestResultBehavior SelectHandleCallback(
            HitTestResult result)
        {
            if (result != null)
            {
                if (result.VisualHit is SelectLayer hit)
                {
                    this.hitLayer = hit;
                    this.selectedHandle = 1;
                }
            }

            return HitTestResultBehavior.Stop;
        }

        /// <summary>
        ///     Draws the boundary handles.
        /// </summary>
        /// <param name="selectLayer">The select layer.</param>
        private void SelectionHandles(
            ISelectLayer selectLayer)
        {
            if (this.Context == null)
            {
                return;
            }

            if (this.Context.SelectedScreenViewModel == null || this.draggingState == DraggingState.Object)
            {
                this.EraseSelectHandles(selectLayer);
                return;
            }

            var vm = selectLayer.GraphicObject;
            if (vm != null)
            {
                if (vm.IsHidden)
                {
                    this.EraseSelectHandles(selectLayer);
                    return;
                }

                this.DrawSelectionHandles(selectLayer);
            }
        }

        /// <summary>
        ///     hitTests the selection layer.
        /// </summary>
        /// <param name="layer">The layer.</param>
        /// <param name="point">The point.</param>
        /// <returns>
        ///     The returned hit-test result that makes the tree traversal continue, stop, or stop and traverse along the
        ///     remaining hit-test area enclosed by the IntersectionDetail
        ///     value.
        /// </returns>
        private HitTestResultBehavior SelectLayerHitTest(ISelectLayer layer, Point point)
        {
            // A hit on a select layer with no handle under the point lets hit testing look further
            // down. A null layer, meaning some other visual, stops it.
            if (layer != null && this.GetHandleIndex(layer, point) == -1)
            {
                return HitTestResultBehavior.Continue;
            }

            return HitTestResultBehavior.Stop;
        }

        /// <summary>
        ///     Sets the collection changed.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="add">if set to <c>true</c> [add].</param>
        private void SetCollectionChanged(IGraphicObjectViewModel obj, bool add)
        {
            // Only containers have child collections worth subscribing to.
            if (obj.IsContainer)
            {
                if (add)
                {
                    obj.GraphicObjectViewModels.CollectionChanged += this.CollectionChangedHandler;
                }
                else
                {
                    obj.GraphicObjectViewModels.CollectionChanged -= this.CollectionChangedHandler;
                }

                foreach (var i in obj.GraphicObjectViewModels)
                {
                    this.SetCollectionChanged(i, add);
                }
            }
        }

        /// <summary>
        ///     Sets the mouse cursor.
        /// </summary>
        /// <param name="pt">The point.</param>
        /// <param name="saveIndex">if set to <c>true</c> [save index].</param>
        private void SetMouseCursor(Point pt, bool saveIndex = false)
        {
            if (this.panning)
            {
                this.Cursor = Cursors.SizeAll;
                return;
            }

            // Cursor hit testing is skipped while objects are being moved.
            if (this.draggingState != DraggingState.Object)
            {
                this.Cursor = this.HitTestForMouseCursor(pt, saveIndex);
            }

            this.cursorLayer.DrawCursor(this, pt, this.Context.LineCursorColor);
        }

        /// <summary>
        ///     Sets the size of the view port.
        /// </summary>
        private void SetViewPortSize()
        {
            if (!Equals(this.MaximumScrollX, 0))
            {
                // The viewport is a percentage of the scroll maximum: a 900-wide view with a
                // maximum of 300 gives 300.
                this.ViewportWidth = (this.ScrollActualWidth / this.MaximumScrollX) * 100;
            }

            if (!Equals(this.MaximumScrollY, 0))
            {
                this.ViewportHeight = (this.ScrollActualHeight / this.MaximumScrollY) * 100;
            }
        }

        /// <summary>
        ///     Shows the indicator.
        /// </summary>
        /// <param name="dc">The dc.</param>
        /// <param name="selectLayer">The select layer.</param>
        /// <param name="rect">The rect.</param>
        [CoverageExclude]
        private void ShowIndicator(DrawingContext dc, ISelectLayer selectLayer, Rect rect)
        {
            // Indicators appear only for exactly one selected object while ShowObjectIndicator is
            // on.
            if (this.Context.SelectedObjects.Count != 1 || !this.Context.ShowObjectIndicator)
            {
                this.HideIndicatorControls();
                return;
            }

            if (selectLayer.IsGroupOutline)
            {
                return;
            }

            // Indicator controls are created lazily, because every hide disposes and clears them.
            if (this.indicatorControlsCanvas.Children.Count == 0)
            {
                this.CreateIndicatorControls();
            }

            var selectedObject = this.Context.SelectedObjects.First();
            this.DrawIndicator(dc, rect, selectedObject);
            this.ShowIndicatorControls(selectedObject, rect);

            // Removing and re-adding moves the canvas to the end of the children, so it draws
            // above everything else.
            this.children.Remove(this.indicatorControlsCanvas);
            this.children.Add(this.indicatorControlsCanvas);
        }

        /// <summary>
        ///     Shows the indicator controls.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="rect">The rect.</param>
        [CoverageExclude]
        private void ShowIndicatorControls(IGraphicObjectViewModel obj, Rect rect)
        {
            if (obj == null)
            {
                return;
            }

            var scale = this.Context.SelectedScaleValue;

            // The rect is scaled up here because the canvas's 1/scale render transform scales it
            // back down. This keeps the controls aligned with the object while they keep their own
            // size.
            rect.Scale(scale, scale);

            foreach (var vm in this.indicatorControlViewModels)
            {
                vm.ObjectVM = obj;
                vm.Update(rect, scale);
            }
        }

        /// <summary>
        ///     Ctrl키를 누르시 않고 단일 선택하는 로직
        /// </summary>
        /// <param name="obj">The object.</param>
        private void SingleSelect(IGraphicObjectViewModel obj)
        {
            // Selecting nothing selects the screen itself.
            if (obj == null)
            {
                this.Context.UnselectAllObjects();
                this.Context.SelectObject(this.SelectedScreen);
                return;
            }

            // An object that is already selected keeps the rest of the selection, so pressing on a
            // multi-selection does not collapse it.
            if (!this.Context.SelectedObjects.Contains(obj))
            {
                this.Context.UnselectAllObjects();
            }

            this.Context.SelectObject(obj);
        }

        /// <summary>
        ///     Snaps the object handle.
        /// </summary>
        /// <param name="stateParameter">The state parameter.</param>
        /// <param name="deltaX">The delta x.</param>
        /// <param name="deltaY">The delta y.</param>
        /// <returns>Point.</returns>
        private Point SnapObjectHandle(MouseBehaviorStateParameter stateParameter, double deltaX = 0, double deltaY = 0)
        {
            var ret = new Point(deltaX, deltaY);

            if (!this.Context.SnapGrid)
            {
                return ret;
            }

            // In group selection mode only group-object layers decide the snapping rectangle.
            var layers =
                this.Context.GetLayers().Where(x => !this.IsGroupObjectSelectionMode() || (this.IsGroupObjectSelectionMode() && x.GraphicObject.IsGroupObject));

            var selectR = this.Context.GetSelectedRect(layers, !stateParameter.Dragging);
            var start = new Point(0, 0);
            switch (stateParameter.HandleIndex)
            {
                case 1:
                    start.X = selectR.Left;
                    start.Y = selectR.Bottom;
                    break;

                case 2:
                    start.Y = selectR.Bottom;
                    break;

                case 3:
                    start.X = selectR.Right;
                    start.Y = selectR.Bottom;
                    break;

                case 4:
                    start.X = selectR.Left;
                    break;

                case 6:
                    start.X = selectR.Right;
                    break;

                case 7:
                    start.X = selectR.Left;
                    start.Y = selectR.Top;
                    break;

                case 8:
                    start.Y = selectR.Top;
                    break;

                case 9:
                    start.X = selectR.Right;
                    start.Y = selectR.Top;
                    break;
                default:
                    {
                        IList<Handle> additionalHandles = null;
                        // Each layer overwrites the list, so only the last layer's additional
                        // handles are searched.
                        layers.ForEach(layer =>
                            {
                                var loc = layer.GetLocation(!stateParameter.Dragging);
                                additionalHandles = loc.AdditionalLocations;
                            });

                        if (additionalHandles != null)
                        {
                            if (additionalHandles.Any(h => h.Id == stateParameter.HandleIndex))
                            {
                                start = additionalHandles.Where(h => h.Id == stateParameter.HandleIndex)
                                    .Select(h => new Point(h.X + selectR.Left, h.Y + selectR.Top))
                                    .First();
                            }
                        }
                    }
                    break;
            }

            // The snapped delta is the grid position of the moved anchor minus the anchor. An
            // anchor at X 103 with delta 10 on a 10-unit grid snaps to 110, so the delta becomes
            // 7.
            var current = new Point(start.X + deltaX, start.Y + deltaY);
            var curr = this.GetGridPosition(current);
            var dx = curr.X - start.X;
            var dy = curr.Y - start.Y;

            ret = new Point(dx, dy);

            return ret;
        }

        /// <summary>
        ///     Snaps the object location.
        /// </summary>
        /// <param name="stateParameter">The state parameter.</param>
        /// <param name="deltaX">The delta x.</param>
        /// <param name="deltaY">The delta y.</param>
        /// <returns>Point.</returns>
        private Point SnapObjectLocation(MouseBehaviorStateParameter stateParameter, double deltaX = 0, double deltaY = 0)
        {
            var ret = new Point(deltaX, deltaY);

            if (!this.Context.SnapGrid)
            {
                return ret;
            }

            // The anchor is the smallest absolute top-left over all layers, found by adding each
            // object's ancestors' offset to its own location.
            var leftTopSet = false;
            double left = 0;
            double top = 0;
            this.Context.GetLayers().ForEach(layer =>
            {
                var graphicObject = layer.GraphicObject;

                if (graphicObject == null)
                {
                    return;
                }

                // Unlike SnapObjectHandle, group objects are skipped here while group selection
                // mode is on.
                if (this.IsGroupObjectSelectionMode() && graphicObject.IsGroupObject)
                {
                    return;
                }

                var loc = layer.GetLocation(!stateParameter.Dragging);

                var ancestriesXY = graphicObject.GetAncestriesTopLeft();
                var objTopLeft = new TopLeft
                {
                    X = loc.TopLeft.X + ancestriesXY.X,
                    Y = loc.TopLeft.Y + ancestriesXY.Y
                };
                if (!leftTopSet)
                {
                    left = objTopLeft.X;
                    top = objTopLeft.Y;
                    leftTopSet = true;
                }
                else
                {
                    left = Math.Min(left, objTopLeft.X);
                    top = Math.Min(top, objTopLeft.Y);
                }
            });

            if (leftTopSet)
            {
                // With anchor 103, delta 10 and a 10-unit grid, the snapped delta is 110 - 103 =
                // 7.
                var startCoord = new Point(left + deltaX, top + deltaY);
                var point = this.GetGridPosition(startCoord);

                var dx = point.X - left;
                var dy = point.Y - top;

                ret = new Point(dx, dy);
            }

            return ret;
        }

        /// <summary>
        ///     Switches the group object selection mode.
        /// </summary>
        /// <param name="group">The group.</param>
        private void SwitchGroupObjectSelectionMode(IGraphicObjectViewModel group)
        {
            this.lastSelectedGroupObject = group;

            var newMode = HostContainerHelper.DecideGraphicObjectSelectionMode(this.graphicObjectSelectionMode);

            if (newMode == this.graphicObjectSelectionMode)
            {
                return;
            }

            this.graphicObjectSelectionMode = newMode;
        }

        /// <summary>
        ///     Switches the selection mode.
        /// </summary>
        /// <param name="stateParameter">The state parameter.</param>
        private void SwitchSelectionMode(MouseBehaviorStateParameter stateParameter)
        {
            if (stateParameter.Dragging)
            {
                return;
            }

            var newMode = HostContainerHelper.DecideCurrentSelectionMode(this.Context.CurrentSelectionMode, !stateParameter.IsSelectedObject, this.Context.IsMultipleSelected);

            if (newMode != this.Context.CurrentSelectionMode)
            {
                this.Context.CurrentSelectionMode = newMode;
            }
        }

        /// <summary>
        ///     Unselects the group object's children.
        /// </summary>
        /// <param name="group">The group.</param>
        private void UnselectGroupObjectChildren(IGraphicObjectViewModel group)
        {
            group.DescendantsAndSelf().Where(x => this.Context.SelectedObjects.Contains(x)).ForEach(x =>
            {
                this.Context.UnselectObject(x.Model);
            });
        }

        /// <summary>
        ///     Unselects the selected object.
        /// </summary>
        /// <param name="obj">The object.</param>
        private void UnselectSelectedObject(IGraphicObjectViewModel obj)
        {
            var objAncestorGroup = obj.GetAncestorGroupObject();

            // The object selected by this same press is not unselected.
            if (this.newSelected == obj || (objAncestorGroup != null && this.newSelected == objAncestorGroup))
            {
                return;
            }

            if (this.Context.SelectedObjects.Contains(obj))
            {
                this.Context.UnselectObject(obj.Model);
            }
            else if (objAncestorGroup != null && this.Context.SelectedObjects.Contains(objAncestorGroup))
            {
                this.Context.UnselectObject(objAncestorGroup.Model);
            }

            this.HideIndicatorControls();
        }

        /// <summary>
        ///     Updates the horizontal scroll bar limit.
        /// </summary>
        /// <param name="maximumX2">The maximum x2.</param>
        /// <param name="minimumX1">The minimum x1.</param>
        /// <param name="selectedScalevalue">The selected scalevalue.</param>
        /// <param name="reset">if set to <c>true</c> [reset].</param>
        private void UpdateHorizontalScrollBarLimit(int maximumX2, int minimumX1, double selectedScalevalue, bool reset)
        {
            var result = this.GetScrollBarLimit(+this.ActualWidth, this.ScreenW, this.MaximumScrollX, this.MinimumScrollX, this.ScrollX, maximumX2, minimumX1, selectedScalevalue, reset);

            // The scroll value is applied before the limits. The limit setters ignore anything
            // inside ±300, so they can only widen the range.
            this.ScrollX = (int)result["ScrollValue"];
            this.MaximumScrollX = result["Maximum"];
            this.MinimumScrollX = result["Minimum"];
        }

        /// <summary>
        ///     Updates the scroll limit.
        /// </summary>
        /// <param name="reset">if set to <c>true</c> [reset].</param>
        /// <param name="points">The points.</param>
        private void UpdateScrollLimit(bool reset, IDictionary<string, int> points)
        {
            if (this.Context == null)
            {
                return;
            }

            if (points == null)
            {
                points = this.GetSelectedObjectsPosition();
            }

            if (points != null)
            {
                if (points.ContainsKey("X1") && points.ContainsKey("X2")
                                             && points.ContainsKey("Y1") && points.ContainsKey("Y2"))
                {
                    this.UpdateHorizontalScrollBarLimit(points["X2"], points["X1"], this.Context.SelectedScaleValue, reset);
                    this.UpdateVerticalScrollBarLimit(points["Y2"], points["Y1"], this.Context.SelectedScaleValue, reset);
                }
                else if (reset)
                {
                    this.ScreenX = 0;
                    this.ScreenY = 0;

                    this.MaximumScrollX = 300;
                    this.MinimumScrollX = -300;
                    this.MaximumScrollY = 300;
                    this.MinimumScrollY = -300;
                }
            }

            this.SetViewPortSize();
        }

        /// <summary>
        ///     Updates the vertical scroll bar limit.
        /// </summary>
        /// <param name="maximumY2">The maximum y2.</param>
        /// <param name="minimumY1">The minimum y1.</param>
        /// <param name="selectedScalevalue">The selected scalevalue.</param>
        /// <param name="reset">if set to <c>true</c> [reset].</param>
        private void UpdateVerticalScrollBarLimit(int maximumY2, int minimumY1, double selectedScalevalue, bool reset)
        {
            var result = this.GetScrollBarLimit(this.ActualHeight, this.ScreenH, this.MaximumScrollY, this.MinimumScrollY, this.ScrollY, maximumY2, minimumY1, selectedScalevalue, reset);

            this.ScrollY = (int)result["ScrollValue"];
            this.MaximumScrollY = result["Maximum"];
            this.MinimumScrollY = result["Minimum"];
        }

        #endregion

        /// <summary>
        ///     Draws the horizontal and vertical hairlines of the line cursor.
        /// </summary>
        public class HairlineCursorLayer : DrawingVisual, IIgnoreHitTest
        {
            /// <summary>
            ///     <c>true</c> if the cursor should be shown, <c>false</c> otherwise.
            /// </summary>
            private bool showCursor;

            /// <summary>
            ///     Initializes a new instance of the <see cref="HairlineCursorLayer" /> class.
            /// </summary>
            public HairlineCursorLayer()
            {
                this.showCursor = false;
            }

            /// <summary>
            ///     draws the cursor.
            /// </summary>
            /// <param name="parent">The parent.</param>
            /// <param name="point">The point.</param>
            /// <param name="cursorColor">Color of the cursor.</param>
            public void DrawCursor(FrameworkElement parent, Point point, Color cursorColor)
            {
                // Rendering always reopens the drawing, so a hidden cursor clears the old lines.
                using (var dc = this.RenderOpen())
                {
                    if (this.showCursor)
                    {
                        var parentRect = new Rect(0, 0, parent.ActualWidth, parent.ActualHeight);
                        var brush = new SolidColorBrush(Color.FromArgb(128, cursorColor.R, cursorColor.G, cursorColor.B));

                        // Horizontal Borders
                        dc.DrawLine(
                            new Pen(brush, 1),
                            new Point(parentRect.Left + 0.5, point.Y + 0.5),
                            new Point(parentRect.Right + 0.5, point.Y + 0.5));

                        // Vertical Borders
                        dc.DrawLine(
                            new Pen(brush, 1),
                            new Point(point.X + 0.5, parentRect.Top * 0.5),
                            new Point(point.X + 0.5, parentRect.Bottom + 0.5));
                    }
                }
            }

            /// <summary>
            ///     Hides the line cursor.
            /// </summary>
            public void HideLineCursor()
            {
                this.showCursor = false;
            }

            /// <summary>
            ///     Shows the line cursor.
            /// </summary>
            public void ShowLineCursor()
            {
                this.showCursor = true;
            }

            /// <summary>
            ///     Implements the actual hit testing logic, called by HitTestCore.
            /// </summary>
            /// <param name="hitTestParameters">Describes the hit test to perform.</param>
            /// <returns>
            ///     Always <c>null</c>, so the layer is never hit.
            /// </returns>
            protected override HitTestResult HitTestCore(PointHitTestParameters hitTestParameters)
            {
                // Returning null keeps this layer from ever being hit.
                return null;
            }
        }

        /// <summary>
        ///     Used internally to store state information when drawing to a <see cref="DrawingContext" />.
        /// </summary>
        private class InternalGraphic2D
        {
            #region Fields

            /// <summary>
            ///     The brush
            /// </summary>
            private Brush fillBrush;

            /// <summary>
            ///     The context
            /// </summary>
            private DrawingContext context;

            /// <summary>
            ///     The latest pen style
            /// </summary>
            private Pen strokePen;

            #endregion

            #region Constructors

            /// <summary>
            ///     Initializes a new instance of the <see cref="InternalGraphic2D" /> class.
            /// </summary>
            /// <param name="_context">The context.</param>
            public InternalGraphic2D(DrawingContext _context)
            {
                this.context = _context;
            }

            #endregion

            #region Methods

            /// <summary>
            ///     Draws the rectangle.
            /// </summary>
            /// <param name="posx">The posx.</param>
            /// <param name="posy">The posy.</param>
            /// <param name="width">The width.</param>
            /// <param name="height">The height.</param>
            /// <param name="cornerLeft">The corner left.</param>
            /// <param name="cornerTop">The corner top.</param>
            /// <param name="cornerRight">The corner right.</param>
            /// <param name="cornerBottom">The corner bottom.</param>
            /// <param name="cornerType">Type of the corner.</param>
            public void DrawRectangle(int posx, int posy, int width, int height, int cornerLeft, int cornerTop, int cornerRight, int cornerBottom, int cornerType)
            {
                // Negative sizes are clamped to 0.
                width = width < 0 ? 0 : width;
                height = height < 0 ? 0 : height;

                this.context.DrawRectangle(this.fillBrush, this.strokePen, new Rect(posx, posy, width, height));
            }

            /// <summary>
            ///     Sets the brush.
            /// </summary>
            /// <param name="brush">The brush.</param>
            public void SetBrush(Brush brush)
            {
                this.fillBrush = brush;
            }

            #endregion
        }
    }
}
