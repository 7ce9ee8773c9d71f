namespace BRASANO.MiviTia.ViewModels
{
    using Bellero.SharedInterfaces.Defines;
    using Bellero.SharedInterfaces.Extensions;
    using Bellero.SharedInterfaces.Interfaces;
    using Bellero.SharedInterfaces.Models;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Mvvm;
    using BRASANO.MiviTia.Defines;
    using BRASANO.MiviTia.Events;
    using BRASANO.MiviTia.GraphicsDrawing;
    using BRASANO.MiviTia.Helpers;
    using BRASANO.MiviTia.Interfaces;
    using BRASANO.MiviTia.Interfaces.AdvancedEditExecutor;
    using BRASANO.MiviTia.Interfaces.Internal;
    using BRASANO.MiviTia.Interfaces.ViewModels;
    using BRASANO.MiviTia.Models;
    using BRASANO.MiviTia.Models.AdvancedEditExecutor;
    using BRASANO.MiviTia.Models.MouseBehavior;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;
    using System.Reactive.Disposables;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;
    using WPFLocalizeExtension.Extensions;

    /// <summary>
    /// ViewModel of ScreenEditorView
    /// </summary>
    public class ScreenEditorViewModel : BindableBase, IDisposable, IScreenEditorViewModel, ISelectScreenInformation
    {
        private readonly IScreenObjectLimit _screenObjectLimit;
        private IContextMenuService _contextMenuService;
        private bool _isArrangeSuspended;
        private double _selectedScaleValue = 1;
        private IScreenViewModel _selectedScreen;

        /// <summary>
        /// Copied object list.
        /// </summary>
        private List<IPropertyObject> copiedObjects;

        private ScreenTypes currentScreenType;
        private CompositeDisposable disposables;
        private bool disposed;
        private IGraphicalTargetService graphicalTargetService;
        private IGraphicObjectModelFactory graphicObjectModelFactory;
        private IGraphicObjectViewModelFactory graphicObjectViewModelFactory;
        private bool gridIsLine;
        private bool IsDragging; // for Toolbox and for paste
        private bool isDroping;
        private bool lineCursor;
        private Color lineCursorColor;
        private IObjectSelectionModeGroup objectSelectionModeGroup;
        private ObservableCollection<IPropertyObject> selectedObjectModels;
        private ObservableCollection<IGraphicObjectViewModel> selectedObjects;
        private ISelectedObjectViewModel selectedObjVM;
        private string selectedTheme;
        private ISelectLayerContainer selectLayerContainer;
        private bool showGrid;
        private bool showObjectIndicator;
        private bool snapGrid;
        private IScreen targetScreen;
        private IUndoRedoStack undoRedoStack;
        private Color gridColor = Colors.LightBlue;
        private int gridSizeX = 20;
        private int gridSizeY = 20;
        private Color layoutDummyLine = Colors.SkyBlue;
        private bool showLayoutDummyLine = true;

        public ScreenEditorViewModel(
            IGraphicObjectViewModelFactory _graphicObjectViewModelFactory,
            IGraphicalTargetService graphicalTargetService,
            ISelectedObjectViewModel _selectedObjVM,
            IGraphicObjectModelFactory _graphicObjectModelFactory,
            IObjectSelectionModeGroup _objectSelectionModeGroup,
            IUndoRedoStack _undoRedoStack,
            IScreenObjectLimit screenObjectLimit,
            IAdvancedEditManager advancedEditManager,
            IContextMenuService contextMenuService = null)
        {
            this.showObjectIndicator = true;
            this.selectedObjVM = _selectedObjVM;
            this.graphicObjectModelFactory = _graphicObjectModelFactory;
            this.graphicObjectViewModelFactory = _graphicObjectViewModelFactory;
            this.graphicalTargetService = graphicalTargetService;
            this.objectSelectionModeGroup = _objectSelectionModeGroup;
            this.selectedObjects = new ObservableCollection<IGraphicObjectViewModel>();
            this.selectedObjectModels = new ObservableCollection<IPropertyObject>();
            this.disposables = new CompositeDisposable();
            this.lineCursor = false;
            this.lineCursorColor = Colors.White;
            this.undoRedoStack = _undoRedoStack;
            this._screenObjectLimit = screenObjectLimit;
            this._contextMenuService = contextMenuService;
            this.AdvancedEditManager = advancedEditManager;
        }

        public event EventHandler<ContextMenuOpeningEventArgs> ContextMenuOpening;

        public event EventHandler IsArrangeSuspendedChanged;

        public event EventHandler<SelectedObjectsChangedEventArgs> SelectedObjectsChanged;

        public event EventHandler<SelectedObjectsChangingEventArgs> SelectedObjectsChanging;

        public event EventHandler<SelectionModeEventArgs> SelectionModeChanged;

        public event EventHandler<SelectedScaleValueChangedEventArgs> SelectionScaleValueChanged;

        public Color GridColor
        {
            get { return gridColor; }
            set { SetProperty(ref gridColor, value); }
        }

        public int GridSizeX
        {
            get { return gridSizeX; }
            set { SetProperty(ref gridSizeX, value); }
        }

        public int GridSizeY
        {
            get { return gridSizeY; }
            set { SetProperty(ref gridSizeY, value); }
        }

        public Color LayoutDummyLineColor
        {
            get { return layoutDummyLine; }
            set { SetProperty(ref layoutDummyLine, value); }
        }

        public bool ShowLayoutDummyLine
        {
            get { return showLayoutDummyLine; }
            set { SetProperty(ref showLayoutDummyLine, value); }
        }

        public ObservableCollection<ContextMenuViewModel> ContextMenuItems { get; set; } = new ObservableCollection<ContextMenuViewModel>();

        public bool IsFitToScreen { get; set; } = true;

        /// <summary>
        /// The container to which new objects are added
        /// </summary>
        public IGraphicObjectViewModel ActiveContainer
        {
            get
            {
                // The default container is the first child of the screen view model, the root
                // object added in SetScreen.
                IGraphicObjectViewModel container = this.SelectedScreenViewModel?.GraphicObjectViewModels[0];
                if (this.SelectedObjects != null && this.SelectedObjects.Count > 0)
                {
                    // Non-container objects are preferred, so a mixed selection adds into the
                    // parent of a plain object rather than into a selected container.
                    IGraphicObjectViewModel selected = this.SelectedObjects.FirstOrDefault(x => !x.IsContainer);
                    if (selected == null)
                    {
                        selected = this.SelectedObjects.First();
                    }

                    if (!ReferenceEquals(selected, this.SelectedScreenViewModel))
                    {
                        // Inside a group the new object goes next to the top group, never into the
                        // group itself.
                        IGraphicObjectViewModel topGroup = GraphicObjectHelper.GetTopGroupObject(selected);
                        if (topGroup != null)
                        {
                            selected = topGroup.Parent;
                        }

                        if (selected.IsContainer)
                        {
                            // During a drop onto a selected container nested in another container,
                            // the drop goes to the outer one; otherwise the selected container
                            // receives it.
                            if (this.isDroping && selected.Parent != null && selected.Parent.IsContainer)
                            {
                                container = selected.Parent;
                            }
                            else
                            {
                                container = selected;
                            }
                        }
                        else if (selected.Parent != null)
                        {
                            container = selected.Parent;
                        }
                    }
                }

                return container;
            }
        }

        public DelegateCommand<object> AdjustXCommand { get; private set; }

        public DelegateCommand<object> AdjustYCommand { get; private set; }

        public IAdvancedEditManager AdvancedEditManager { get; private set; }

        public bool CanAlign
        {
            get
            {
                // Alignment needs two or more objects, a movable selection layer, and a parent of
                // the first object that allows the "Align" script.
                if (this.SelectedScreenViewModel == null
                    || this.selectedObjects == null
                    || this.selectedObjects.Count <= 1
                    || !this.selectLayerContainer.IsMovable
                    || !this.SelectedObjects.Any()
                    || this.SelectedObjects[0].Parent == null
                    || !this.SelectedObjects[0].Parent.IsScriptEnabled("Align"))
                {
                    return false;
                }

                return true;
            }
        }

        public bool CanCopy
        {
            get
            {
                // An empty selection passes All, so copying is allowed in a GUI screen with
                // nothing selected.
                if (this.SelectedObjects != null && this.SelectedObjects.All(x => x.IsMovable))
                {
                    return this.IsScreenSelected;
                }

                return false;
            }
        }

        public bool CanDistribute
        {
            get
            {
                // Distribution needs at least one selected object and rejects exactly two, since
                // two objects have no spacing to even out.
                if (this.SelectedScreenViewModel == null
                    || this.selectedObjects == null
                    || this.selectedObjects.Count == 0
                    || this.selectedObjects.Count == 2
                    || !this.selectLayerContainer.IsMovable
                    || !this.SelectedScreenViewModel.IsScriptEnabled("Distribute"))
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Currently selected PlaceParts
        /// </summary>
        public object CurrentPlaceParts
        {
            get
            {
                return objectSelectionModeGroup.CurrentPlaceParts;
            }

            set
            {
                objectSelectionModeGroup.SetSelectionMode(this.objectSelectionModeGroup.CurrentSelectionMode, value);
            }
        }

        /// <summary>
        /// Gets or sets the container of the selection layers
        /// </summary>
        public ISelectLayerContainer SelectLayerContainer
        {
            get { return selectLayerContainer; }
            set { selectLayerContainer = value; }
        }

        /// <summary>
        /// Specifies the mode when the object is placed
        /// </summary>
        public ObjectSelectionMode CurrentSelectionMode
        {
            get
            {
                return this.objectSelectionModeGroup.CurrentSelectionMode;
            }

            set
            {
                this.objectSelectionModeGroup.SetSelectionMode(value, this.objectSelectionModeGroup.CurrentPlaceParts);

                if (this.SelectionModeChanged != null)
                {
                    this.SelectionModeChanged?.Invoke(this, new SelectionModeEventArgs
                    {
                        NewMode = value,
                    });
                }
            }
        }

        public bool GridIsLine
        {
            get { return gridIsLine; }
            set { SetProperty(ref gridIsLine, value); }
        }

        public bool IsArrangeSuspended
        {
            get { return _isArrangeSuspended; }
            set
            {
                if (SetProperty(ref _isArrangeSuspended, value))
                {
                    IsArrangeSuspendedChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public bool IsMultipleSelected
        {
            get
            {
                // Take(2) stops after two items, so a large selection is not counted in full.
                return selectedObjects.Take(2).Count() > 1;
            }
        }

        public bool IsScreenSelected
        {
            get { return currentScreenType == ScreenTypes.Screen; }
        }

        public bool IsScriptSelected
        {
            get { return currentScreenType == ScreenTypes.Script; }
        }

        public bool IsUserSetting
        {
            get
            {
                return !IsFitToScreen;
            }

            set
            {
                IsFitToScreen = !value;
            }
        }

        /// <summary>
        /// riding coordinates
        /// </summary>
        public bool LineCursor
        {
            get { return lineCursor; }
            set { SetProperty(ref lineCursor, value); }
        }

        public Color LineCursorColor
        {
            get { return lineCursorColor; }
            set { SetProperty(ref lineCursorColor, value); }
        }

        public string PanelTitle
        {
            get
            {
                if (_selectedScreen != null)
                {
                    return string.Format(CultureInfo.InvariantCulture, "Panel{0}", _selectedScreen.Screen.Id.ToString(CultureInfo.InvariantCulture));
                }

                return "Screen";
            }
        }

        /// <summary>
        /// Source of area bound rectangle [area - SelectedX, selectedX2, selectedY1, selectedY2] rectangle of selected area
        /// </summary>
        public Rect SelectArea
        {
            get
            {
                var rect = Rect.Empty;
                var x1 = SelectedX1;
                if (x1.Count != 0)
                {
                    var left = x1.Min();
                    var right = SelectedX2.Max();
                    var top = SelectedY1.Min();
                    var bottom = SelectedY2.Max();

                    rect = new Rect(new Point(left, top), new Point(right, bottom));
                }

                return rect;
            }

            set { }
        }

        /// <summary>
        /// Gets or sets the Modline of selected GraphicObjectViewModel
        /// </summary>
        public ObservableCollection<IPropertyObject> SelectedObjectModels
        {
            get { return this.selectedObjectModels; }
            set { SetProperty(ref this.selectedObjectModels, value); }
        }

        /// <summary>
        /// Gets or sets the selected GraphicObjectViewModel
        /// </summary>
        public ObservableCollection<IGraphicObjectViewModel> SelectedObjects
        {
            get { return this.selectedObjects; }
            set { SetProperty(ref this.selectedObjects, value); }
        }

        public ISelectedObjectViewModel SelectedObjVM
        {
            get { return this.selectedObjVM; }
        }

        public double SelectedScaleValue
        {
            get { return _selectedScaleValue; }
            set
            {
                // The scale is rounded to two decimals away from zero and clamped to 0.1 to 4,
                // e.g. 4.567 becomes 4; the event fires only when the stored value changes.
                double newValue = Math.Round(value, 2, MidpointRounding.AwayFromZero);
                if (SetProperty(ref _selectedScaleValue, ForceToRange(newValue, 0.1, 4)))
                {
                    SelectionScaleValueChanged?.Invoke(this, new SelectedScaleValueChangedEventArgs
                    {
                        Scale = _selectedScaleValue,
                    });
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected screen. [This is the current active panel in the panel list]
        /// </summary>
        public IScreenViewModel SelectedScreenViewModel
        {
            get
            {
                return _selectedScreen;
            }

            set
            {
                SetProperty(ref _selectedScreen, value);
                OnPropertyChanged(() => PanelTitle);
            }
        }

        /// <summary>
        /// Gets or sets the selected theme
        /// </summary>
        public string SelectedTheme
        {
            get { return selectedTheme; }
            set
            {
                SetProperty(ref this.selectedTheme, value);
            }
        }

        public IList<int> SelectedX1
        {
            get
            {
                if (this.SelectedObjects != null)
                {
                    return this.GetSelectedX();
                }

                return new List<int>();
            }
        }

        public IList<int> SelectedX2
        {
            get
            {
                if (this.SelectedObjects != null)
                {
                    return this.GetSelectedX2();
                }

                return new List<int>();
            }
        }

        public IList<int> SelectedY1
        {
            get
            {
                if (this.SelectedObjects != null)
                {
                    return this.GetSelectedY();
                }

                return new List<int>();
            }
        }

        public IList<int> SelectedY2
        {
            get
            {
                if (this.SelectedObjects != null)
                {
                    return this.GetSelectedY2();
                }

                return new List<int>();
            }
        }

        public bool ShowGrid
        {
            get { return showGrid; }
            set
            {
                SetProperty(ref this.showGrid, value);
            }
        }

        public bool ShowObjectIndicator
        {
            get { return this.showObjectIndicator; }
            set { SetProperty(ref this.showObjectIndicator, value); }
        }

        public bool SnapGrid
        {
            get { return snapGrid; }
            set { snapGrid = value; }
        }

        public ITargetResolution TargetResolution
        {
            get
            {
                return graphicalTargetService.SelectedTarget;
            }
        }

        public IScreen TargetScreen
        {
            get
            {
                return targetScreen;
            }

            set
            {
                SetScreen(value);
            }
        }

        public Func<UndoableCommandArgs, UndoableCommand> CreateUndoableCommand { get; set; }

        /// <summary>
        /// Adds an additional handle to the object.
        /// </summary>
        /// <param name="obj">The target object</param>
        /// <param name="point">The prepared point</param>
        /// <param name="layer">The handle path layer</param>
        /// <param name="parameter">The state parameter.</param>
        public void AddAdditionalHandle(IGraphicObjectViewModel obj, Point point, IHandlePathLayer layer, IMouseBehaviorStateParameter parameter)
        {
            List<UndoableCommand> cmds = new List<UndoableCommand>();
            Action<IPropertyCollectionCore, IDictionary<string, object>> interrupter = (props, data) =>
            {
                CollectUpdatePropertyCommands(obj, props, data, cmds);
            };

            if (string.IsNullOrEmpty(parameter.Operation))
            {
                parameter.Operation = parameter.IsAltKey ? "AddHandleAlt" : "AddHandle";
            }

            string operation = obj.GetOperationKey(parameter);

            obj.AddAdditionalHandle(point, layer, parameter, this.AdvancedEditManager, interrupter);

            if (cmds.Any())
            {
                var handlerCommand = new AdditionalHandlerCommand(cmds, this.selectedObjVM);
                if (string.IsNullOrEmpty(operation))
                {
                    operation = "ADD_POINT";
                }

                handlerCommand.Description = this.LocalizeOperationName(obj, operation);

                this.undoRedoStack.Push(handlerCommand, false, false);
            }
        }

        /// <summary>
        /// Adds the specified GraphicObjectViewModel to the collection.
        /// And sets the added object as the selection object.
        /// </summary>
        /// <param name="obj"> The added GraphicObjectViewModel </param>
        /// <param name="pushUndoRedoStack">
        /// If false, load object without regrestering UndoRedoStack.
        /// This is required for design data loading.
        /// </param>
        /// <returns> The added object </returns>
        public IGraphicObjectViewModel AddObject(IPropertyObject obj, bool pushUndoRedoStack = true)
        {
            int requiredPopupTotalCount = 0;
            int requiredFileManagerTotalCount = 0;
            // Popups and file managers count against their own limits besides the total; each
            // added object counts one.
            if (this._screenObjectLimit.IsPopup(obj.Type))
            {
                requiredPopupTotalCount = 1;
            }

            if (this._screenObjectLimit.IsFileManagerType(obj.Type))
            {
                requiredFileManagerTotalCount = 1;
            }

            ScreenObjectLimitResult result = this._screenObjectLimit.CanAddObject(1, requiredPopupTotalCount, this.targetScreen, requiredFileManagerTotalCount);
            if (result != ScreenObjectLimitResult.None)
            {
                this._screenObjectLimit.CreateScreenObjectMaxInfo(result);
                return null;
            }

            IPropertyObject act = this.ActiveContainer?.Model;
            // Returns null when there is no container or the container forbids user-added
            // children; nothing has been added yet then.
            if (act == null || (act is ISystemProperties && !((ISystemProperties)act).CanUserAddChildren))
            {
                return null;
            }

            // Names take the form type plus the lowest free positive number, e.g. with Button1 and
            // Button3 present the new one is Button2.
            obj.Name = this.GetDefaultName(obj.Type);

            act.Add(obj);

            if (pushUndoRedoStack)
            {
                var cmd = new AddCommand(obj, act, selectedObjVM);
                undoRedoStack.Push(cmd, false, false);
            }

            // Setting SelectedObjectModels on the selected-object view model is what makes the new
            // object selected; the return value is the first selected object afterwards, so it can
            // be null.
            this.UnselectAllObjects();

            selectedObjVM.SelectedObjectModels = new ObservableCollection<IPropertyObject> { obj };
            return this.SelectedObjects.FirstOrDefault();
        }

        /// <summary>
        /// Add to Canvas
        /// </summary>
        /// <param name="data"></param>
        public void AddObject(object data, Rect rect, int offsetX, int offsetY)
        {
            if (data is IToolChestContentsViewModel model)
            {
                model.AddObject();
            }
        }

        /// <summary>
        /// Added to the specified GraphicObjectViewModel Canvas
        /// </summary>
        /// <param name="obj">The added GraphicObjectViewModel</param>
        /// <param name="point">The drop location</param>
        public void AddObject(IPropertyObject obj, Point point, int offsetX, int offsetY)
        {
        }

        /// <summary>
        /// Arranges position of pasted objects.
        /// </summary>
        /// <param name="container"> The parent Object </param>
        /// <param name="pastedObjects"> The Object pasted </param>
        public void AdjustPastedObjectsPosition(IPropertyObject container, IEnumerable<IPropertyObject> pastedObjects)
        {
            if (container == null || pastedObjects == null)
            {
                return;
            }

            IGraphicObjectViewModel viewModel = this.GetGraphicObjectViewModel(this.SelectedScreenViewModel, container);

            if (viewModel == null)
            {
                return;
            }

            viewModel.AdjustPastedObjectsPosition(pastedObjects);
        }

        /// <summary>
        /// Perform alignment alignment
        /// </summary>
        /// <param name="mode">Alignment mode </param>
        public void Align(AlignMode mode)
        {
            if (!this.CanAlign)
            {
                return;
            }

            IList<PlacementTransition> transitions = this.SelectedObjects[0].Parent.Align(mode, this.SelectedObjects);

            if (transitions != null)
            {
                var commands = new List<UndoableCommand>();

                foreach (PlacementTransition transition in transitions)
                {
                    var command = new MoveCommand(transition.GraphicObject, this.SelectedScreenViewModel, transition.PreLocation,
                        transition.PreLocation.TopLeft.X, transition.PreLocation.TopLeft.Y, transition.Dx, transition.Dy, this.selectedObjVM);
                    commands.Add(command);
                }

                var composite = new CompositeCommand(commands, this.selectedObjVM);
                composite.Description = "Align " + mode.ToString();
                this.undoRedoStack.Push(composite, false, true);
            }
        }

        /// <summary>
        /// Arranges size of new added object.
        /// </summary>
        /// <param name="point"> The drop location </param>
        /// <param name="screenOffsetX"> X origin of screen view model </param>
        /// <param name="screenOffsetY"> Y origin of screen view model </param>
        /// <param name="objectOffsetX"> X origin of object </param>
        /// <param name="objectOffsetY"> Y origin of object </param>
        public void ArrangeAddedObject(Point point, int screenOffsetX, int screenOffsetY, int objectOffsetX, int objectOffsetY)
        {
            // isDroping is read by ActiveContainer, so the drop target chosen here can differ from
            // the one used outside a drop.
            this.isDroping = true;

            IGraphicObjectViewModel act = this.ActiveContainer;
            if (act != null)
            {
                Point containerPoint = GetContainerPoint(act, screenOffsetX, screenOffsetY);

                this.AdjustAddedObjectPosition(act, this.SelectedObjects.First(), point, containerPoint, new Point(objectOffsetX, objectOffsetY));
            }

            this.isDroping = false;
        }

        public void BringObjectToView()
        {
            if (this.SelectedObjects != null && this.SelectedObjects.Count == 1)
            {
                // This property changed is intended that send properties which requests to adjust visible scroll range to receiver.
                this.OnPropertyChanged("BringToViewSelectedObject");
            }
        }

        /// <summary>
        /// Clears memorized object
        /// </summary>
        public void ClearCopiedGraphicObject()
        {
            if (copiedObjects == null || !copiedObjects.Any())
            {
                return;
            }

            // Each copied model must be IDisposable, or the cast throws.
            this.copiedObjects.ForEach(e => e.Dispose());
            this.copiedObjects.Clear();
            this.copiedObjects = null;
        }

        public void ConfigureContextMenu()
        {
            this.ContextMenuItems.Clear();

            if (_contextMenuService != null)
            {
                var models = _contextMenuService.GetAllContextModels();

                models.ForEach(x => this.ContextMenuItems.Add(new ContextMenuViewModel(x)));
            }
        }

        /// <summary>
        /// Copy process.
        /// </summary>
        public void CopyGraphicObject()
        {
            if (SelectedObjects == null)
            {
                return;
            }

            // If IsContainer is true[needs specific rule], it will be copied together also with internal items
            // So disallow the copy of items which are IsContainer=true and not specific ScreenObject
            if (SelectedObjects.Any(x => !x.IsMovable))
            {
                return;
            }

            // Memorize the copied object.
            this.copiedObjects = new List<IPropertyObject>();

            foreach (IGraphicObjectViewModel o in this.SelectedObjects)
            {
                // One item without save data stops the copy; models already made stay in the
                // copied list and IsDragging is left unchanged.
                IDictionary<string, object> data = o?.Model.GetSaveDictionary();
                if (data == null)
                {
                    return;
                }

                IPropertyObject model = this.CreatePropertyObject(data);
                if (model != null)
                {
                    this.copiedObjects.Add(model);
                }
            }

            this.IsDragging = false;
        }

        public IPropertyObject CreatePropertyObject(IDictionary<string, object> data)
        {
            string type = null;
            if (data.TryGetValue("Type", out object value))
            {
                type = value as string;
            }

            IPropertyObject model = null;
            if (type != null)
            {
                model = this.graphicObjectModelFactory.CreateModelFromData(type, data);
                RebuildBindingElement(this.SelectedScreenViewModel.Screen, model);
            }

            return model;
        }

        public void Dispose()
        {
            this.Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Perform distribute alignment.
        /// </summary>
        /// <param name="orientation">Distribute mode</param>
        public void Distribute(PlacementOrientation orientation)
        {
            if (!CanDistribute)
            {
                return;
            }

            IList<PlacementTransition> transitions = this.SelectedScreenViewModel.Distribute(orientation, this.SelectedObjects);

            if (transitions != null)
            {
                var commands = new List<UndoableCommand>();

                foreach (PlacementTransition transition in transitions)
                {
                    var command = new MoveCommand(transition.GraphicObject, this.SelectedScreenViewModel, transition.PreLocation,
                        transition.PreLocation.TopLeft.X, transition.PreLocation.TopLeft.Y, transition.Dx, transition.Dy, this.selectedObjVM);
                    commands.Add(command);
                }

                var composite = new CompositeCommand(commands, this.selectedObjVM);
                composite.Description = "Distribute Objects";
                this.undoRedoStack.Push(composite, false, true);
            }
        }

        /// <summary>
        /// Drop process.
        /// </summary>
        /// <param name="data"> Drop source </param>
        /// <param name="point"> point </param>
        /// <param name="offset">
        /// The object origin [position range of object (for example, toolChest bitmap),
        /// because moves only the amount corresponding to the change of the mouse position pass to offset.
        /// However, it is -1 when it is passed in method from external instead of being passed in offset Mouse behavior]
        /// </param>
        public void DropObject(IDataObject data, Point point, int offsetX, int offsetY)
        {
            if (data == null)
            {
                return;
            }

            string[] formats = data.GetFormats();
            // Only single-format drag data is accepted.
            if (formats == null || formats.Length != 1)
            {
                return;
            }

            IPropertyObject act = this.ActiveContainer?.Model;
            if ((act is ISystemProperties) && !((ISystemProperties)act).CanUserAddChildren)
            {
                return;
            }

            if (DragDropExtensions.GetDragDropData(data, formats[0]) is IDropSource dropSource && dropSource.CheckDropAllowed())
            {
                // If the GraphicObject body is a drop source.
                dropSource.DropObject();

                IGraphicObjectViewModel target = this.SelectedObjects.First();

                // The offsets are minus half the object's size, so the drop point becomes the
                // object's centre, e.g. a 100x40 object gets -50 and -20.
                this.ArrangeAddedObject(point, offsetX, offsetY, ((target.ActualWidth) / 2) * -1, (target.ActualHeight / 2) * -1);
            }
        }

        /// <summary>
        /// Drag process
        /// </summary>
        /// <param name="layers"> Graphic layer </param>
        /// <param name="stateParameter"> The state parameter </param>
        public void DropSelectAdditionalHandle(IEnumerable<ISelectLayer> layers, IMouseBehaviorStateParameter stateParameter)
        {
            List<UndoableCommand> cmds = new List<UndoableCommand>();
            bool canceled = false;
            IGraphicObjectViewModel graphicObject = null;
            layers.ForEach(layer =>
            {
                graphicObject = layer.GraphicObject;
                IObjectLocation loc = layer.GetLocation(true);
                if (graphicObject == null || graphicObject.Parent == null || loc == null)
                {
                    return;
                }

                Action<bool, IPropertyCollectionCore, IDictionary<string, object>> interrupter = (cancel, props, data) =>
                {
                    canceled = cancel;
                    if (!canceled)
                    {
                        CollectUpdatePropertyCommands(graphicObject, props, data, cmds);
                    }
                };

                graphicObject.Parent.DropAdditionalHandle(graphicObject, loc, stateParameter, interrupter);

                Rescale(graphicObject);
            });

            // Commands are only settled when no advanced edit executor is active, or once it
            // reports the Edited state; while an executor is mid-edit nothing is pushed or undone
            // here.
            if (!this.AdvancedEditManager.HasExecutor
                || this.AdvancedEditManager.State == AdvancedEditState.Edited)
            {
                if (canceled == false)
                {
                    // Only a fresh set of collected changes is pushed; if the top of the undo
                    // stack is a group rescale pushed by Rescale during this drop, the property
                    // commands are not pushed on top of it. Peek throws if the undo stack is
                    // empty.
                    if (cmds.Any() && !(this.undoRedoStack.UndoStack.Peek() is GroupObjectRescaleCommand))
                    {
                        var handlerCommand = new AdditionalHandlerCommand(cmds, this.selectedObjVM);
                        this.undoRedoStack.Push(handlerCommand, true, false);
                    }
                }
                else
                {
                    // A cancelled drop rolls back the last pushed command and then pops it from
                    // the redo stack, so the cancelled edit can't be redone.
                    this.undoRedoStack.Undo(true);
                    this.undoRedoStack.RedoStack.Pop();
                }
            }
        }

        /// <summary>
        /// Drag process
        /// </summary>
        /// <param name="layers"> Graphic layer </param>
        /// <param name="stateParameter"> The state parameter </param>
        public void DropSelectHandle(IEnumerable<ISelectLayer> layers, IMouseBehaviorStateParameter stateParameter)
        {
            if (stateParameter != null)
            {
                if (ObjectHandleHelper.IsAdditionalHandle(stateParameter.HandleIndex)
                    || ObjectHandleHelper.IsAdditionalHandle(stateParameter.EndHandleIndex))
                {
                    this.DropSelectAdditionalHandle(layers, stateParameter);
                    return;
                }
            }

            layers.ForEach(layer =>
            {
                IGraphicObjectViewModel graphicObject = layer.GraphicObject;
                IObjectLocation loc = layer.GetLocation(true);
                if (graphicObject == null || graphicObject.Parent == null || loc == null)
                {
                    return;
                }

                Rescale(graphicObject);

                graphicObject.Parent.DropHandle(graphicObject, loc, stateParameter);
            });
        }

        /// <summary>
        /// Executes an additional command on the object
        /// </summary>
        /// <param name="obj">The target object</param>
        /// <param name="command">The command name</param>
        /// <param name="parameters">The command parameters</param>
        public void ExecuteAdditionalCommand(IGraphicObjectViewModel obj, string command, IDictionary<string, object> parameters)
        {
            List<UndoableCommand> cmds = new List<UndoableCommand>();
            Action<IPropertyCollectionCore, IDictionary<string, object>> interrupter = (props, data) =>
            {
                CollectUpdatePropertyCommands(obj, props, data, cmds);
            };

            obj.ExecuteCommand(command, parameters, interrupter);

            if (cmds.Any())
            {
                var handlerCommand = new AdditionalHandlerCommand(cmds, this.selectedObjVM);

                if (parameters.ContainsKey("StateParameter"))
                {
                    IMouseBehaviorStateParameter parameter = parameters["StateParameter"] as IMouseBehaviorStateParameter;

                    string operation = obj.GetOperationKey(parameter);
                    if (string.IsNullOrEmpty(operation))
                    {
                        operation = command;
                    }

                    handlerCommand.Description = this.LocalizeOperationName(obj, operation);
                }

                this.undoRedoStack.Push(handlerCommand, false, false);
            }
        }

        /// <summary>
        /// Changes to fit panel display
        /// </summary>
        public void FitToScreen()
        {
            OnPropertyChanged("FitToScreen");
            IsFitToScreen = true;
        }

        public IEnumerable<ISelectLayer> GetLayers()
        {
            if (this.selectLayerContainer != null)
            {
                return this.selectLayerContainer.Layers;
            }
            else
            {
                IEnumerable<ISelectLayer> layers = new List<ISelectLayer>();
                return layers;
            }
        }

        /// <summary>
        /// Gets the selected object coordination.
        /// </summary>
        /// <returns> Dictionary in which the minimum/maximum value on the X coordinate plane of selection object is retained </returns>
        public IDictionary<string, int> GetObjectXY()
        {
            var coordinate = new Dictionary<string, int>();

            var listX1 = new List<int>();
            var listX2 = new List<int>();
            var listY1 = new List<int>();
            var listY2 = new List<int>();

            if (this.SelectedScreenViewModel != null && this.SelectedScreenViewModel.GraphicObjectViewModels != null &&
                this.SelectedScreenViewModel.GraphicObjectViewModels.Any())
            {
                this.SelectedScreenViewModel.GraphicObjectViewModels[0].GraphicObjectViewModels.ForEach(item =>
                    this.SetSelectedScreenObjectXY(item, listX1, listX2, listY1, listY2));
            }

            if (listX1.Any() && listX2.Any() && listY1.Any() && listY2.Any())
            {
                GraphicObjectHelper.CommonCoordinate(listX1, listX2, listY1, listY2, coordinate);
            }

            return coordinate;
        }

        public List<IPropertyObject> GetSelectedModel(IList<IGraphicObjectViewModel> objectList)
        {
            var ret = new List<IPropertyObject>();
            if (objectList != null)
            {
                objectList.ForEach(item => { ret.Add(item.Model); });
            }

            return ret;
        }

        /// <summary>
        /// Calculate selection area
        /// </summary>
        /// <param name="layers">list of selected layers</param>
        /// <param name="firstTime">true if it is first time</param>
        /// <returns>boundary of selected area</returns>
        public Rect GetSelectedRect(IEnumerable<ISelectLayer> layers, bool firstTime)
        {
            var rect = Rect.Empty;
            layers.ForEach(layer =>
            {
                IGraphicObjectViewModel graphicObject = layer.GraphicObject;
                IObjectLocation loc = layer.GetLocation(firstTime);
                if (graphicObject == null || loc == null)
                {
                    return;
                }

                TopLeft topleft = GraphicObjectHelper.GetAncestriesTopLeft(graphicObject);
                TopLeft actual = new TopLeft
                {
                    X = loc.TopLeft.X + topleft.X,
                    Y = loc.TopLeft.Y + topleft.Y,
                };
                var layerRect = new Rect(actual.X, actual.Y, loc.Width, loc.Height);
                if (rect.IsEmpty)
                {
                    rect = layerRect;
                }
                else
                {
                    rect.Union(layerRect);
                }
            });

            return rect;
        }

        public void InvalidateScreen()
        {
            OnPropertyChanged("InvalidateScreen");
        }

        /// <summary>
        /// [state] Localization of the operation name according to the target object
        /// </summary>
        /// <param name="obj">The target object</param>
        /// <param name="key">The resource key</param>
        /// <returns>Localized name</returns>
        public string LocalizeOperationName(IGraphicObjectViewModel obj, string key)
        {
            // A missing resource falls back to the key itself; the object name is put in front, or
            // nothing when absent.
            string operation = LocExtension.GetLocalizedValue<string>($"Bellero.ScreenDesign.Localization:LocalizedStrings:{key}");

            if (string.IsNullOrEmpty(operation))
            {
                operation = key;
            }

            string name = obj?.Model?.Name ?? string.Empty;

            return string.Format(CultureInfo.CurrentCulture, "{0} {1}", name, operation);
        }

        /// <summary>
        /// Move the created additional handle.
        /// </summary>
        /// <param name="layers">The LayerContainer</param>
        /// <param name="handle">The affected handle's index</param>
        /// <param name="deltaX">Delta x</param>
        /// <param name="deltaY">Delta y</param>
        /// <param name="stateParameter">The state parameter.</param>
        public void MoveSelectAdditionalHandle(IEnumerable<ISelectLayer> layers, int handle, int deltaX, int deltaY,
            MouseBehaviorStateParameter stateParameter)
        {
            Action<IGraphicObjectViewModel, IObjectLocation, IEnumerable<int>, int, int, bool, IMouseBehaviorStateParameter, Action<IPropertyCollectionCore, IDictionary<string, object>>> move =
                (aObj, aLoc, aHandleIds, aDeltaX, aDeltaY, aFirstTime, aStateParameter, aInterrupter) =>
                {
                    int aHandleId = aHandleIds.FirstOrDefault();
                    aObj.Parent.MoveAdditionalHandle(aObj, aLoc, aHandleId, aDeltaX, aDeltaY, aFirstTime, aStateParameter, aInterrupter);
                };

            this.MoveAdditional(layers, new List<int> { handle }, deltaX, deltaY, stateParameter, "MoveHandle", "MOVE_POINT", move);
        }

        /// <summary>
        /// Перемещение выделенных объектов
        /// </summary>
        /// <param name="screen">Экран, относительно которого перемещаются объекты</param>
        /// <param name="point">Смещение как есть (без учета offset)</param>
        /// <param name="deltaX">Смещение по X (с учетом offset)</param>
        /// <param name="deltaY">Смещение по Y (с учетом offset)</param>
        /// <param name="offset">Доп. смещение на объект (ввиду того, что курсор захватывает объект не за его верхний левый угол</param>
        /// <param name="stateParameter">Параметр перемещения</param>
        /// <returns>Фантомные копии перемещаемых объектов</returns>
        public IEnumerable<IGraphicObjectViewModel> MoveSelectedObject(IScreenViewModel screen, Point point, int deltaX, int deltaY, Point offset, MouseBehaviorStateParameter stateParameter)
        {
            // Pasting happens at the start of a move, so a pending copy is placed on the first
            // move of a drag and then dragged along.
            PasteGraphicObject(stateParameter);

            IGraphicObjectViewModel first = stateParameter.StartingPointObject as IGraphicObjectViewModel;

            // Parents that want to test moves get the whole selection placed relative to the start
            // object; otherwise each object moves on its own by the same delta.
            return first?.Parent?.NeedTestMoveTo == true ?
                MoveSelectedObjectRelativeToStartObject(screen, point, deltaX, deltaY, offset, stateParameter) :
                MoveSelectedObjectUniformly(screen, point, deltaX, deltaY, offset, stateParameter);
        }

        /// <summary>
        /// MouseBehavior in the selection manipulation state
        /// </summary>
        /// <param name="screen">The Screen</param>
        /// <param name="draggingLayer">The layer which is really dragging</param>
        /// <param name="layers">The LayerContainer</param>
        /// <param name="handle">The affected handle's index</param>
        /// <param name="point">The selected point.</param>
        /// <param name="deltaX">The shifting distance of the x-coordinate</param>
        /// <param name="deltaY">The movement distance in the y-coordinate</param>
        /// <param name="stateParameter">The state parameter.</param>
        public void MoveSelectHandle(IScreenViewModel screen, ISelectLayer draggingLayer, IEnumerable<ISelectLayer> layers, int handle, Point point, int deltaX, int deltaY, MouseBehaviorStateParameter stateParameter)
        {
            if (draggingLayer != null)
            {
                // System objects marked not movable can't have their handles dragged.
                if (draggingLayer.GraphicObject?.Model is ISystemProperties
                    && ((ISystemProperties)draggingLayer.GraphicObject.Model).IsSystem
                    && ((ISystemProperties)draggingLayer.GraphicObject.Model).IsMovable == false)
                {
                    return;
                }
            }

            // Dragging a group outline that is in the selection narrows the selection to that
            // group alone.
            if (draggingLayer != null && draggingLayer.IsGroupOutline && layers.Contains(draggingLayer))
            {
                UnselectAllObjects();
                SelectObject(draggingLayer.GraphicObject);
            }

            if (ObjectHandleHelper.IsAdditionalHandle(handle))
            {
                this.MoveSelectAdditionalHandle(layers, handle, deltaX, deltaY, stateParameter);
                return;
            }

            // Rotation handles always take the uniform path, even when the parent asks to test
            // handle moves.
            bool needTest = !ObjectHandleHelper.IsRotateHandle(handle) && (stateParameter.StartingPointObject as ISelectLayer)?.GraphicObject?.Parent?.NeedTestMoveHandle == true;

            if (needTest)
            {
                this.MoveSelectHandleRelativeToStartObject(screen, draggingLayer, layers, handle, point, deltaX, deltaY, stateParameter);
            }
            else
            {
                this.MoveSelectHandleUniformly(screen, draggingLayer, layers, handle, point, deltaX, deltaY, stateParameter);
            }
        }

        /// <summary>
        /// Move the created additional handle path.
        /// </summary>
        /// <param name="layers">The LayerContainer</param>
        /// <param name="startHandleId">The start point affected handle's index</param>
        /// <param name="endHandleId">The end point affected handle's index</param>
        /// <param name="deltaX">Delta x</param>
        /// <param name="deltaY">Delta y</param>
        /// <param name="stateParameter">The state parameter.</param>
        public void MoveSelectHandlePath(IEnumerable<ISelectLayer> layers, int startHandleId, int endHandleId, int deltaX, int deltaY, MouseBehaviorStateParameter stateParameter)
        {
            Action<IGraphicObjectViewModel, IObjectLocation, IEnumerable<int>, int, int, bool, IMouseBehaviorStateParameter, Action<IPropertyCollectionCore, IDictionary<string, object>>> move =
                (aObj, aLoc, aHandleIds, aDeltaX, aDeltaY, aFirstTime, aStateParameter, aInterrupter) =>
                {
                    int aStartHandleId = aHandleIds.FirstOrDefault();
                    int aEndHandleId = aHandleIds.LastOrDefault();
                    aObj.Parent.MoveAdditionalHandlePath(aObj, aLoc, aStartHandleId, aEndHandleId, aDeltaX, aDeltaY, aFirstTime, aStateParameter, aInterrupter);
                };

            this.MoveAdditional(layers, new List<int> { startHandleId, endHandleId }, deltaX, deltaY, stateParameter, "MoveHandlePath", "MOVE_LINE", move);
        }

        /// <summary>
        /// Complete the drag-and-drop movement
        /// </summary>
        /// <param name="layers">The LayerContainer</param>
        /// <param name="stateParameter">The state parameter.</param>
        public void ObjectDragEnd(IEnumerable<ISelectLayer> layers, MouseBehaviorStateParameter stateParameter)
        {
            layers.ForEach(layer =>
            {
                IGraphicObjectViewModel graphicObject = layer.GraphicObject;
                IObjectLocation loc = layer.GetLocation(true);
                if (graphicObject == null || graphicObject.Parent == null || loc == null)
                {
                    return;
                }

                Rescale(graphicObject);

                graphicObject.Parent.DragEnd(graphicObject, loc, stateParameter);
            });
        }

        /// <summary>
        /// Called when [context menu opening].
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="callback">The execute command callback.</param>
        public void OnContextMenuOpening(object sender, IMouseBehaviorStateParameter stateParameter, Action<object[]> callback)
        {
            ContextMenuOpening?.Invoke(sender, new ContextMenuOpeningEventArgs
            {
                ContextMenuItems = this.ContextMenuItems,
                StateParameter = stateParameter,
                Callback = callback,
            });
        }

        /// <summary>
        /// Removes the additional handle.
        /// </summary>
        /// <param name="obj">The target object</param>
        /// <param name="stateParameter">The state parameter.</param>
        public void RemoveAdditionalHandle(IGraphicObjectViewModel obj, IMouseBehaviorStateParameter stateParameter)
        {
            List<UndoableCommand> cmds = new List<UndoableCommand>();
            Action<IPropertyCollectionCore, IDictionary<string, object>> interrupter = (props, data) =>
            {
                CollectUpdatePropertyCommands(obj, props, data, cmds);
            };

            if (string.IsNullOrEmpty(stateParameter.Operation))
            {
                stateParameter.Operation = "RemoveHandle";
            }

            string operation = obj.GetOperationKey(stateParameter);

            obj.RemoveAdditionalHandle(stateParameter.HandleIndex, stateParameter, interrupter);

            if (cmds.Any())
            {
                var handlerCommand = new AdditionalHandlerCommand(cmds, this.selectedObjVM);

                if (string.IsNullOrEmpty(operation))
                {
                    operation = "DELETE_POINT";
                }

                handlerCommand.Description = this.LocalizeOperationName(obj, operation);

                this.undoRedoStack.Push(handlerCommand, false, false);
            }
        }

        /// <summary>
        /// Creates command to rescale parent object
        /// </summary>
        /// <param name="obj">The object</param>
        public void Rescale(IGraphicObjectViewModel obj)
        {
            // Only objects whose parent is a group rescale; the command is pushed only when it
            // actually changed something.
            if (obj.Parent.IsGroupObject == true)
            {
                // if obj was pasted and transaction screen changed
                if (GraphicObjectHelper.FindViewModel(this.SelectedScreenViewModel, obj.Parent.Model) == null)
                {
                    return;
                }

                var groupObjectRescaleCommand = new GroupObjectRescaleCommand(obj.Parent.Model, this.SelectedScreenViewModel);

                // The rescale is applied at once and then pushed with redo so the stack matches
                // the applied state.
                groupObjectRescaleCommand.Redo(false);
                if (groupObjectRescaleCommand.ExistInternalCommand)
                {
                    this.undoRedoStack.Push(groupObjectRescaleCommand, true, false);
                }
            }
        }

        /// <summary>
        /// Resets the Drag Source if the drag source is inside of ObjectContainer
        /// </summary>
        public void ResetOriginalGhostObject(IGraphicObjectViewModel ghostObject)
        {
            if (ghostObject != null)
            {
                IGraphicObjectViewModel parent = ghostObject.Parent;
                if (parent != null)
                {
                    if (parent.IsContainer == true)
                    {
                        if (parent is DrawingVisual)
                        {
                            var dv = parent as DrawingVisual;
                            dv.Children.Remove(ghostObject as Visual);
                            parent.MovingObjectIndex = -1;
                            parent.MovingObject = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Selecting the up-down button in the ScreenType setting panel creates the WPF corresponding to the type
        /// </summary>
        /// <param name="type"> Changed ScreenType </param>
        public void ScreenTypeChangedBehavior(ScreenTypes type)
        {
            this.currentScreenType = type;
            this.selectedObjVM.PresentationProperties = null;
            this.selectedObjVM.CategoryInfo = null;
            switch (type)
            {
                case ScreenTypes.Screen:
                    if (selectedObjects?.Count == 0)
                    {
                        this.selectedObjVM.SelectedObjectModels =
                            new ObservableCollection<IPropertyObject> { this._selectedScreen.Model };
                    }
                    else if (selectedObjects?.Count > 0
                        && !this.selectedObjVM.SelectedObjectModels.Contains(selectedObjects?.First()?.Model))
                    {
                        this.selectedObjVM.SelectedObjectModels =
                            new ObservableCollection<IPropertyObject>
                            {
                                selectedObjects?.First()?.Model,
                            };
                    }

                    break;
                case ScreenTypes.Script:
                    this.selectedObjVM.SelectedObjectModels = null;
                    break;
            }
        }

        public void SelectionChanged()
        {
            UpdateSelectArea();
        }

        public void SelectObject(ObservableCollection<IPropertyObject> objectList)
        {
            if (objectList == null)
            {
                return;
            }

            // Equals is reference equality here, so the same collection instance is ignored but an
            // equal copy is applied again.
            if (this.SelectedObjectModels.Equals(objectList))
            {
                return;
            }

            // Choosing a screen folder drops the current graphic selection before applying the new
            // one.
            ClearSelectedObjectsOnFolderSelection(objectList);

            this.SelectedObjectModels = objectList;

            this.SelectObject(objectList.Select(x => this.GetGraphicObjectViewModel(this.SelectedScreenViewModel, x)));

            this.OnPropertyChanged("SelectedObjects");
        }

        /// <summary>
        /// Selects the specified object
        /// </summary>
        /// <param name="obj">obj</param>
        public void SelectObject(IGraphicObjectViewModel obj)
        {
            if (this.SelectedObjectsChanging != null)
            {
                var args = new SelectedObjectsChangingEventArgs
                {
                    Selected = this.SelectedObjectModels.Union(new List<IPropertyObject> { obj.Model }).ToList(),
                };

                this.SelectedObjectsChanging.Invoke(this, args);

                if (args.IsCancel)
                {
                    return;
                }
            }

            this.SelectObject(new IGraphicObjectViewModel[] { obj });
        }

        /// <summary>
        /// Set the specified GraphicObjectViewModel to select
        /// </summary>
        /// <param name="objects">The GraphicObjectViewModel to select</param>
        public void SelectObject(IEnumerable<IGraphicObjectViewModel> objects)
        {
            objects.ForEach(obj =>
            {
                if (obj == null)
                {
                    return;
                }

                if (this.selectedObjects.Contains(obj))
                {
                    return;
                }

                this.selectedObjects.Add(obj);

                // Each object gets a selection layer, and its top group gets an outline layer once
                // if it isn't the object itself.
                this.selectLayerContainer.AddLayer(obj, false);

                IGraphicObjectViewModel topGroup = GraphicObjectHelper.GetTopGroupObject(obj);
                if (topGroup != null
                    && topGroup.Equals(obj) == false
                    && !this.selectLayerContainer.Layers.Any(x => x.GraphicObject.Equals(topGroup)))
                {
                    this.selectLayerContainer.AddLayer(topGroup, true);
                }

                if (this.selectedObjVM.SelectedObjectModels == null)
                {
                    this.selectedObjVM.SelectedObjectModels = new ObservableCollection<IPropertyObject> { obj.Model };
                }
                else if (!this.selectedObjVM.SelectedObjectModels.Contains(obj.Model))
                {
                    this.selectedObjVM.SelectedObjectModels.Add(obj.Model);
                }
            });

            if (this.SelectedObjectsChanged != null)
            {
                this.SelectedObjectsChanged(this, new SelectedObjectsChangedEventArgs { Selected = this.SelectedObjectModels });
            }

            SelectionChanged();
        }

        /// <summary>
        /// Change the edited object to a dark color at the time of drag drop.
        /// If there is a fade out method even at the time of add, cancel
        /// </summary>
        /// <param name="originalObj"> Edited object. </param>
        public IGraphicObjectViewModel SetOriginalGhostObject(IGraphicObjectViewModel originalObj)
        {
            return null;
        }

        /// <summary>
        /// Sets the first state
        /// </summary>
        /// <param name="state"> The First state </param>
        public void SetState(int state)
        {
            this.SelectedScreenViewModel.SetState(state);
            this.InvalidateScreen();
        }

        /// <summary>
        /// Sets the provided theme for the whole application
        /// </summary>
        /// <param name="theme"> Selected Theme </param>
        public void SetTheme(string theme)
        {
            if (this.TargetScreen != null)
            {
                this.TargetScreen.Theme = theme;
            }

            this.SelectedTheme = theme;
        }

        /// <summary>
        /// Cancel the selection of all selected objects
        /// </summary>
        public void UnselectAllObjects()
        {
            if (this.SelectedObjectsChanging != null)
            {
                var args = new SelectedObjectsChangingEventArgs
                {
                    Selected = this.SelectedObjectModels.Except(this.SelectedObjectModels).ToList(),
                };

                this.SelectedObjectsChanging.Invoke(this, args);

                if (args.IsCancel)
                {
                    return;
                }
            }

            OnPropertyChanged("UnselectAllObjects");

            this.selectLayerContainer?.ClearLayers();

            this.SelectedObjectModels.Clear();
            this.selectedObjects.Clear();

            // Change adjustment cursor in select mode.
            this.CurrentSelectionMode = ObjectSelectionMode.MouseJustMovesComponent;

            if (this.SelectedObjectsChanged != null)
            {
                this.SelectedObjectsChanged(this, new SelectedObjectsChangedEventArgs { Selected = this.SelectedObjectModels });
            }

            SelectionChanged();

            if (this.selectedObjVM.SelectedObjectModels != null)
            {
                this.selectedObjVM.SelectedObjectModels.Clear();
            }
        }

        /// <summary>
        /// Cancel the selection of the specified area
        /// </summary>
        /// <param name="model"> The RemoveObject </param>
        public void UnselectObject(IPropertyObject model)
        {
            if (model == null)
            {
                return;
            }

            if (this.SelectedObjectsChanging != null)
            {
                var args = new SelectedObjectsChangingEventArgs
                {
                    Selected = this.SelectedObjectModels.Except(new List<IPropertyObject> { model }).ToList(),
                };

                this.SelectedObjectsChanging.Invoke(this, args);

                if (args.IsCancel)
                {
                    return;
                }
            }

            IGraphicObjectViewModel graphicObject = this.GetGraphicObjectViewModel(this.SelectedScreenViewModel, model);

            this.selectLayerContainer.RemoveLayer(graphicObject);

            // Removal is by model; if the model isn't selected, Remove gets null and nothing
            // changes.
            this.selectedObjects.Remove(this.selectedObjects.FirstOrDefault(x => x.Model.Equals(model)));
            this.SelectedObjectModels.Remove(model);

            if (this.SelectedObjectsChanged != null)
            {
                this.SelectedObjectsChanged(this, new SelectedObjectsChangedEventArgs { Selected = this.SelectedObjectModels });
            }

            SelectionChanged();

            if (this.selectedObjVM.SelectedObjectModels != null
                && this.selectedObjVM.SelectedObjectModels.Contains(model))
            {
                this.selectedObjVM.SelectedObjectModels.Remove(model);
            }
        }

        /// <summary>
        /// Update the selection area
        /// </summary>
        public void UpdateSelectArea()
        {
            OnPropertyChanged("SelectedX1");
            OnPropertyChanged("SelectedX2");
            OnPropertyChanged("SelectedY1");
            OnPropertyChanged("SelectedY2");
            OnPropertyChanged("SelectArea");
        }

        /// <summary>
        /// Update the drawn objects
        /// </summary>
        public void UpdateSelectedTarget()
        {
            // Updates the resolution of the panel.
            OnPropertyChanged("SelectedTarget");

            // Update the perspective area.
            UpdateSelectArea();
        }

        protected virtual void Dispose(bool disposing)
        {
            if (this.disposed)
            {
                return;
            }

            // The undo stack is cleared and dropped, setting TargetScreen to null disposes the
            // screen view model, and copied objects are disposed.
            if (disposing)
            {
                if (this.undoRedoStack != null)
                {
                    undoRedoStack.Clear();
                    undoRedoStack = null;
                }

                this.TargetScreen = null;
                this.ClearCopiedGraphicObject();
                this.disposables.Dispose();
            }
        }

        private static double ForceToRange(double value, double min, double max)
        {
            // Returns min below the range and max above it, e.g. 0.05 gives 0.1.
            return value < min ? min : (value > max ? max : value);
        }

        /// <summary>
        /// Add the CollectionChanged to the collection.
        /// </summary>
        /// <param name="objects"> GraphicObjectViewModel's collection </param>
        private void AddCollectionChanged(ObservableCollection<IGraphicObjectViewModel> objects)
        {
            foreach (IGraphicObjectViewModel item in objects.Where(x => x.IsContainer).OfType<IGraphicObjectViewModel>())
            {
                item.AddCollectionChanged();

                AddCollectionChanged(item.GraphicObjectViewModels);
            }
        }

        /// <summary>
        /// Arranges position of the added object.
        /// </summary>
        /// <param name="container"> The target container </param>
        /// <param name="target"> The added object </param>
        /// <param name="point"> drop position </param>
        /// <param name="containerPoint"> origin of the container </param>
        private void AdjustAddedObjectPosition(IGraphicObjectViewModel container, IGraphicObjectViewModel target, Point point, Point containerPoint)
        {
            var offset = new Point(target.ActualWidth / 2, target.ActualHeight / 2);

            this.AdjustAddedObjectPosition(container, target, point, containerPoint, offset);
        }

        private void AdjustAddedObjectPosition(IGraphicObjectViewModel container, IGraphicObjectViewModel target, Point point, Point containerPoint, Point offset)
        {
            // Positions are truncated to int before subtracting, e.g. a drop at 150.7 with the
            // container at 40.2 gives 110.
            int originalX = (int)point.X - (int)containerPoint.X;
            int originalY = (int)point.Y - (int)containerPoint.Y;

            container.MoveTo(target.Model, GraphicObjectHelper.GetObjectLocation(this.SelectedObjects.FirstOrDefault()), originalX, originalY, originalX + (int)offset.X, originalY + (int)offset.Y);
        }

        private void AdjustAddedObjectPositionAndSize(IGraphicObjectViewModel container, IGraphicObjectViewModel target, Rect rect, Point containerPoint)
        {
        }

        private void AdjustPointByObjectRotation(IScreenViewModel screen, Point offset, IGraphicObjectViewModel graphicObj, ref Point pt, ref Point dp)
        {
            // Unrotated objects keep their point and delta unchanged.
            if (ObjectHandleHelper.GetAncestriesRotationAngle(graphicObj) == 0)
            {
                return;
            }

            if (graphicObj.Parent != null)
            {
                // Consider those rotated up-to parents into account.
                ObjectHandleHelperParameters helperParameter = new ObjectHandleHelperParameters
                {
                    Screen = screen,
                    TargetObject = graphicObj,
                    Offset = offset,
                };

                // The point is unrotated against the parent chain only, with no offset, so the
                // object's own rotation isn't applied to the position.
                helperParameter.TargetObject = helperParameter.TargetObject.Parent;
                helperParameter.Offset = new Point(0, 0);

                pt = ObjectHandleHelper.GetNonRotationPoint(helperParameter, pt);
            }

            int rotatedAngle = ObjectHandleHelper.GetAncestriesRotationAngle(graphicObj.Parent);

            // Consider this object's rotation.
            // The position coordinate hereafter come to be that
            // the above object rotation is deleted.
            Transform trans = new RotateTransform(-1 * rotatedAngle);

            // The delta is turned back by the parents' total angle, so a drag of (10, 0) under a
            // parent turned 90 degrees becomes about (0, -10).
            dp = trans.Transform(dp);
        }

        private void ClearSelectedObjectsOnFolderSelection(ObservableCollection<IPropertyObject> objectList)
        {
            if (objectList.Any(x => x != null && Enum.IsDefined(typeof(ScreenFolderType), x.Type)))
            {
                this.selectedObjects.Clear();
            }
        }

        private void CollectUpdatePropertyCommands(IGraphicObjectViewModel obj, IPropertyCollectionCore properties, IDictionary<string, object> data, IList<UndoableCommand> cmds)
        {
            if (properties == null || data == null)
            {
                return;
            }

            // A null list makes a local one, so those collected commands are lost to the caller.
            cmds = cmds ?? new List<UndoableCommand>();

            foreach (var item in data)
            {
                IProperty prop = properties.FirstOrDefault(x => x.Name == item.Key);
                if (prop == null)
                {
                    continue;
                }

                // Nested dictionaries map to nested property collections and are walked
                // recursively.
                if (item.Value is IDictionary<string, object>)
                {
                    CollectUpdatePropertyCommands(obj, prop.Value as IPropertyCollectionValue, item.Value as IDictionary<string, object>, cmds);
                }
                else
                {
                    IPropertyValue newPropertyValue = item.Value as IPropertyValue;
                    // Without a CreateUndoableCommand factory nothing is recorded for undo.
                    if (this.CreateUndoableCommand != null)
                    {
                        var args = new UndoableCommandArgs
                        {
                            Type = "CommonUpdatePropertyCommand",
                            PropertyObject = obj.Model,
                            Property = prop,
                            OldValue = prop.Value?.Clone(),
                            NewValue = newPropertyValue?.Clone(),
                            ScreenFocusManager = this.selectedObjVM,
                        };

                        cmds.Add(this.CreateUndoableCommand(args));
                    }
                }
            }
        }

        private Point GetContainerPoint(IGraphicObjectViewModel container, int offsetX, int offsetY)
        {
            Point point = default(Point);

            bool isSystemObject = false;
            if (container.Model is ISystemProperties system)
            {
                isSystemObject = system.IsSystem;
            }

            // Removable containers and non-removable system containers add their own offset to the
            // parent's origin; others take the screen offset directly.
            if (container.IsRemovable || (isSystemObject && (container.IsRemovable != true)))
            {
                if (container.Parent != null)
                {
                    Point point1 = this.GetContainerPoint(container.Parent, offsetX, offsetY);
                    point.X = point1.X + container.x;
                    point.Y = point1.Y + container.y;
                }
                else
                {
                    point.X = offsetX;
                    point.Y = offsetY;
                }
            }
            else
            {
                point.X = offsetX;
                point.Y = offsetY;
            }

            return point;
        }

        private string GetDefaultName(string type)
        {
            // Name prefixes are matched with '-' replaced by '_', but the suffix is cut at the
            // type's own length, which is the same length.
            var names = this.SelectedScreenViewModel.Model.PropertyObjects[0].DescendantsAndSelf()
                .Select(g => g.Name)
                .Where(name => name.StartsWith(type.Replace('-', '_'), StringComparison.CurrentCulture))
                .Select(s => s.Substring(type.Length))
                .Select(str => { bool success = int.TryParse(str, out int value); return new { success, value }; })
                .Where(pair => pair.success)
                .Select(pair => pair.value)
                .ToArray();

            // If every number up to int.MaxValue is taken the result is null.
            for (int i = 1; i < int.MaxValue; ++i)
            {
                if (names.Contains(i) == false)
                {
                    return type + i;
                }
            }

            // This is reached only when no number is free.
            return null;
        }

        private IGraphicObjectViewModel GetGraphicObjectViewModel(IGraphicObjectViewModel root, IPropertyObject model)
        {
            if (root == null || model == null)
            {
                return null;
            }

            if (model.Equals(root.Model))
            {
                return root;
            }

            if (root.GraphicObjectViewModels != null && root.GraphicObjectViewModels.Count > 0)
            {
                foreach (IGraphicObjectViewModel child in root.GraphicObjectViewModels)
                {
                    IGraphicObjectViewModel vm = this.GetGraphicObjectViewModel(child, model);
                    if (vm != null)
                    {
                        return vm;
                    }
                }
            }

            return null;
        }

        private object GetObject(string name)
        {
            return this.SelectedScreenViewModel.Model.PropertyObjects[0].DescendantsAndSelf()
                .Where(o => o.Name == name);
        }

        //// Gets the selected object X start point.
        //// <returns> list of X1 </returns>
        private IList<int> GetSelectedX()
        {
            var listX1 = new List<int>();

            this.SelectedObjects.ForEach(item =>
                listX1.Add(this.SelectedScreenViewModel.GetAbsolutePositionOf(item).Item1));

            return listX1;
        }

        //// Gets the selected object X end point.
        //// <returns> list of X2 </returns>
        private IList<int> GetSelectedX2()
        {
            var listX2 = new List<int>();

            this.SelectedObjects.ForEach(item =>
            {
                int x2 = this.SelectedScreenViewModel.GetAbsolutePositionOf(item).Item1;
                x2 += item.ActualWidth;
                listX2.Add(x2);
            });

            return listX2;
        }

        //// Gets the selected object Y start point.
        //// <returns> list of Y1 </returns>
        private IList<int> GetSelectedY()
        {
            var listY1 = new List<int>();

            this.SelectedObjects.ForEach(item => listY1.Add(this.SelectedScreenViewModel.GetAbsolutePositionOf(item).Item2));

            return listY1;
        }

        //// Gets the selected object Y end point.
        //// <returns> list of Y2 </returns>
        private IList<int> GetSelectedY2()
        {
            var listY2 = new List<int>();

            this.SelectedObjects.ForEach(item =>
            {
                int y2 = this.SelectedScreenViewModel.GetAbsolutePositionOf(item).Item2;
                y2 += item.ActualHeight;
                listY2.Add(y2);
            });

            return listY2;
        }

        /// <summary>
        /// Move the created additional handle.
        /// </summary>
        /// <param name="layers">The LayerContainer</param>
        /// <param name="handleIds">The affected handles' ids</param>
        /// <param name="deltaX">Delta x</param>
        /// <param name="deltaY">Delta y</param>
        /// <param name="stateParameter">The state parameter.</param>
        private void MoveAdditional(IEnumerable<ISelectLayer> layers, IEnumerable<int> handleIds, int deltaX, int deltaY, MouseBehaviorStateParameter stateParameter,
            string operation, string defaultOperationKey, Action<IGraphicObjectViewModel, IObjectLocation, IEnumerable<int>, int, int, bool, IMouseBehaviorStateParameter, Action<IPropertyCollectionCore, IDictionary<string, object>>> move)
        {
            // Dragging is false only on the first call after a drag starts; that call reads the
            // starting location and names the undo entry.
            bool firstTime = !stateParameter.Dragging; // first time after drag and drop start
            List<UndoableCommand> cmds = new List<UndoableCommand>();
            IGraphicObjectViewModel graphicObject = null;
            // Group outline layers are skipped so only the real objects get their handles moved.
            layers.Where(layer => !layer.IsGroupOutline).ForEach(layer =>
            {
                graphicObject = layer.GraphicObject;
                IObjectLocation loc = layer.GetLocation(firstTime);
                if (graphicObject == null || loc == null)
                {
                    return;
                }

                Action<IPropertyCollectionCore, IDictionary<string, object>> interrupter = (props, data) =>
                {
                    CollectUpdatePropertyCommands(graphicObject, props, data, cmds);
                };

                move(graphicObject, loc, handleIds, deltaX, deltaY, firstTime, stateParameter, interrupter);
            });

            if (cmds.Any())
            {
                // The first step of a fresh handle move pushes without redoing and gets a
                // localized description; later steps, or steps replacing an old object, are redone
                // when pushed.
                bool redoOnPushed = stateParameter.OldObject != null || firstTime == false;

                var handlerCommand = new AdditionalHandlerCommand(cmds, this.selectedObjVM);
                if (redoOnPushed == false && graphicObject != null)
                {
                    stateParameter.Operation = operation;
                    string actualOperation = graphicObject.GetOperationKey(stateParameter);
                    if (string.IsNullOrEmpty(actualOperation))
                    {
                        actualOperation = defaultOperationKey;
                    }

                    handlerCommand.Description = this.LocalizeOperationName(graphicObject, actualOperation);
                }

                this.undoRedoStack.Push(handlerCommand, redoOnPushed, false);
            }
        }

        /// <summary>
        /// Перемещение выделенных объектов относительно стартового объекта
        /// </summary>
        /// <remarks>Таким образом наборы [point->offset], [deltaX->offset], [deltaY->offset] относятся только к началоному объекту, 
        /// а остальные просто перемещаются за ним с сохранением относительных смещений. 
        /// Новый функционал (на основе глобального параметра offset), описанный в методе MoveSelectedObjectUniformly перемещает 
        /// объекты независимо от положения стартового</remarks>
        /// <param name="screen">Экран, относительно которого перемещаются объекты</param>
        /// <param name="point">Смещение как есть (без учета offset)</param>
        /// <param name="deltaX">Смещение по X (с учетом offset)</param>
        /// <param name="deltaY">Смещение по Y (с учетом offset)</param>
        /// <param name="offset">Доп. смещение на объект (ввиду того, что курсор захватывает объект не за его верхний левый угол</param>
        /// <param name="stateParameter">Параметр перемещения</param>
        /// <returns>Фантомные копии перемещаемых объектов</returns>
        private IEnumerable<IGraphicObjectViewModel> MoveSelectedObjectRelativeToStartObject(IScreenViewModel screen, Point point, int deltaX, int deltaY, Point offset, MouseBehaviorStateParameter stateParameter)
        {
            List<IGraphicObjectViewModel> ghosts = new List<IGraphicObjectViewModel>();
            List<UndoableCommand> cmds = new List<UndoableCommand>();
            IGraphicObjectViewModel first = stateParameter.StartingPointObject as IGraphicObjectViewModel;

            Point dpoint = point;
            Point ddpoint = new Point(deltaX, deltaY);
            this.AdjustPointByObjectRotation(screen, offset, first, ref dpoint, ref ddpoint);

            ISelectLayer one = this.GetLayers().FirstOrDefault(x => x.GraphicObject == first);
            if (one == null)
            {
                return ghosts;
            }

            IObjectLocation firstLocation = one.GetLocation(!stateParameter.Dragging);

            // The test position is the drop point made relative to the parent's absolute position
            // plus the rotation-adjusted delta; a null result means the parent rejects the move
            // and nothing is changed.
            object tested = first?.Parent?.TestMoveTo(first.Model, firstLocation, (int)dpoint.X - screen.GetAbsolutePositionOf(first?.Parent).Item1 + (int)ddpoint.X, (int)dpoint.Y - screen.GetAbsolutePositionOf(first?.Parent).Item2 + (int)ddpoint.Y, (int)ddpoint.X, (int)ddpoint.Y);
            if (tested == null)
            {
                return ghosts;
            }

            var layers = this.GetLayers().Where(x => x.GraphicObject != null && !x.IsGroupOutline);

            layers.ForEach(layer =>
            {
                IGraphicObjectViewModel graphicObj = layer.GraphicObject;
                graphicObj.Parent?.ApplyMoveTo(graphicObj.Model, tested, (props, data) =>
                {
                    this.CollectUpdatePropertyCommands(graphicObj, props, data, cmds);

                    // Ghosts are collected only on the first move of a drag, when Dragging is
                    // still false.
                    if (!stateParameter.Dragging)
                    {
                        ghosts.Add(this.SetOriginalGhostObject(graphicObj));
                    }
                });
            });

            IGraphicObjectViewModel startObject = first;

            // No needed in single object selection.
            if (layers.Count() > 1)
            {
                startObject = null;
            }

            // MovedObject is passed as redoOnPushed: the first push is not redone, later pushes
            // during the same drag are, and after any push the flag stays true.
            if (this.TryPushUpdatePropertiesCommand(cmds, "Move", startObject, stateParameter.MovedObject))
            {
                stateParameter.MovedObject = true;
            }

            return ghosts;
        }

        /// <summary>
        /// Перемещение выделенных объектов равноправно
        /// </summary>
        /// <remarks>Смещение всех объектов выполняется независимо друг от друга. Перемещение объектов выполняется методом MoveTo,
        /// что для одного объекта фактически эквивалентно перемещению объекта методом перемещения LifeTimeController</remarks>
        /// <param name="screen">Экран, относительно которого перемещаются объекты</param>
        /// <param name="point">Смещение как есть (без учета offset)</param>
        /// <param name="deltaX">Смещение по X (с учетом offset)</param>
        /// <param name="deltaY">Смещение по Y (с учетом offset)</param>
        /// <param name="offset">Доп. смещение на объект (ввиду того, что курсор захватывает объект не за его верхний левый угол</param>
        /// <param name="stateParameter">Параметр перемещения</param>
        /// <returns>Фантомные копии перемещаемых объектов</returns>
        /// <remarks>Таким образом, любая группа объектов, выделенных в редакторе, будет перемещаться равномерна и сохранит свою компоновку
        /// в независимости от перемещения курсора, то есть, как бы не перемещался курор от объекта до объекта (из таких, которые независимо друг 
        /// от друга могут разместить свои потомков согласно своим контрольным точкам), каковы бы ни были расположения контрольных точек,
        /// каковы бы ни были правила, действующие в таких объектах, не установивших собственных правил (LimitRectangle,...) объекты будут
        /// перемещаться равномерно</remarks>
        private IEnumerable<IGraphicObjectViewModel> MoveSelectedObjectUniformly(IScreenViewModel screen, Point point, int deltaX, int deltaY, Point offset, MouseBehaviorStateParameter stateParameter)
        {
            List<IGraphicObjectViewModel> ghosts = new List<IGraphicObjectViewModel>();
            List<UndoableCommand> cmds = new List<UndoableCommand>();

            var layers = this.GetLayers().Where(x => x.GraphicObject != null && !x.IsGroupOutline);

            layers.ForEach(layer =>
            {
                IGraphicObjectViewModel graphicObject = layer.GraphicObject;

                Point movePoint = point;
                Point moveDeltaPoint = new Point(deltaX, deltaY);
                this.AdjustPointByObjectRotation(screen, offset, graphicObject, ref movePoint, ref moveDeltaPoint);

                if (!stateParameter.Dragging)
                {
                    ghosts.Add(this.SetOriginalGhostObject(graphicObject));
                }

                IObjectLocation loc = layer.GetLocation(!stateParameter.Dragging);
                cmds.Add(new MoveCommand(graphicObject, screen, loc, (int)movePoint.X, (int)movePoint.Y, (int)moveDeltaPoint.X, (int)moveDeltaPoint.Y, this.selectedObjVM));
            });

            IGraphicObjectViewModel startObject = stateParameter.StartingPointObject as IGraphicObjectViewModel;

            // No needed in single object selection.
            if (layers.Count() > 1)
            {
                startObject = null;
            }

            this.TryPushCompositeCommand(cmds, "Move", startObject, stateParameter.Dragging);

            return ghosts;
        }

        /// <summary>
        /// Перемещение выделенных объектов с учетом возможно внесенных изменений парентом
        /// </summary>
        /// <remarks>Перемещение только стартового объекта равномерное
        /// является особым объектом, перерасчет положения остальных выполняется по отношению к стартовому объекту при перемещении дескриптора его размера
        /// если стартовый объект не является особым, то вместо этого метода будет вызван метод MoveSelectHandleUniformly</remarks>
        /// <param name="screen">Экран, относительно которого перемещаются объекты</param>
        /// <param name="draggingLayer">Перемещаемый объект</param>
        /// <param name="layers">Объекты выделения</param>
        /// <param name="handle">Номер перемещаемого дескриптора</param>
        /// <param name="point">Смещение как есть (без учета offset)</param>
        /// <param name="deltaX">Смещение по X (с учетом offset)</param>
        /// <param name="deltaY">Смещение по Y (с учетом offset)</param>
        /// <param name="stateParameter">Параметр перемещения</param>
        /// <remarks>Таким образом при перемещении одного объекта группы все остальные объекты "подстраиваются" вслед. Задача метода - заставить
        /// родительский объект "возмутиться" и перевычислить положение всех своих потомков</remarks>
        private void MoveSelectHandleRelativeToStartObject(IScreenViewModel screen, ISelectLayer draggingLayer, IEnumerable<ISelectLayer> layers, int handle, Point point, int deltaX, int deltaY, MouseBehaviorStateParameter stateParameter)
        {
            var cmds = new List<UndoableCommand>();

            IGraphicObjectViewModel first = (stateParameter.StartingPointObject as ISelectLayer)?.GraphicObject;
            if (first == null) { return; }

            bool firstTime = !stateParameter.Dragging; // first time after drag and drop start

            // First throws if the start object has no select layer; the relative path assumes the
            // start object is still selected.
            IObjectLocation firstLocation = this.GetLayers().First(x => x.GraphicObject == first).GetLocation(firstTime);
            if (firstLocation == null) { return; }

            object tested = first?.Parent?.TestMoveHandle(first, firstLocation, handle, (int)point.X - screen.GetAbsolutePositionOf(first.Parent).Item1, (int)point.Y - screen.GetAbsolutePositionOf(first.Parent).Item2, deltaX, deltaY);
            if (tested == null) { return; }

            var l = layers.Where(layer => !layer.IsGroupOutline);

            l.ForEach(layer =>
            {
                IGraphicObjectViewModel graphicObj = layer.GraphicObject;
                IObjectLocation loc = layer.GetLocation(firstTime);
                if (graphicObj == null || graphicObj.Parent == null || loc == null)
                {
                    return;
                }

                graphicObj.Parent?.ApplyMoveHandle(graphicObj.Model, tested, (props, data) =>
                {
                    this.CollectUpdatePropertyCommands(graphicObj, props, data, cmds);
                });
            });

            IGraphicObjectViewModel startObject = first;

            // No needed in single object selection.
            if (l.Count() > 1)
            {
                startObject = null;
            }

            if (this.TryPushUpdatePropertiesCommand(cmds, "Resize", startObject, stateParameter.MovedObject))
            {
                stateParameter.MovedObject = true;
            }
        }

        /// <summary>
        /// Перемещение выделенных объектов равноправно
        /// </summary>
        /// <remarks>Смещение по дескриптофу выполняется независимо друг от друга</remarks>
        /// <param name="screen">Экран, относительно которого перемещаются объекты</param>
        /// <param name="draggingLayer">Перемещаемый объект</param>
        /// <param name="layers">Объекты выделения</param>
        /// <param name="handle">Номер перемещаемого дескриптора</param>
        /// <param name="point">Смещение как есть (без учета offset)</param>
        /// <param name="deltaX">Смещение по X (с учетом offset)</param>
        /// <param name="deltaY">Смещение по Y (с учетом offset)</param>
        /// <param name="stateParameter">Параметр перемещения</param>
        private void MoveSelectHandleUniformly(IScreenViewModel screen, ISelectLayer draggingLayer, IEnumerable<ISelectLayer> layers, int handle, Point point, int deltaX, int deltaY, MouseBehaviorStateParameter stateParameter)
        {
            bool firstTime = !stateParameter.Dragging; // first time after drag and drop start

            var cmds = new List<UndoableCommand>();

            var l = layers.Where(layer => !layer.IsGroupOutline);

            l.ForEach(layer =>
            {
                IGraphicObjectViewModel graphicObj = layer.GraphicObject;
                IObjectLocation loc = layer.GetLocation(firstTime);
                if (graphicObj == null || graphicObj.Parent == null || loc == null)
                {
                    return;
                }

                // The handle move is applied directly, and the command pushed below records it for
                // undo.
                graphicObj.Parent.MoveHandle(graphicObj, loc, handle, deltaX, deltaY);

                // if graphicObj is group object, rescales group object
                if (graphicObj.IsGroupObject)
                {
                    cmds.Add(new GroupObjectMoveHandleCommand(graphicObj, screen, loc, handle, deltaX, deltaY, this.selectedObjVM));
                }
                else
                {
                    cmds.Add(new MoveHandleCommand(graphicObj, loc, handle, deltaX, deltaY, this.selectedObjVM));
                }
            });

            IGraphicObjectViewModel startObject = (stateParameter.StartingPointObject as ISelectLayer)?.GraphicObject;

            // No needed in single object selection.
            if (l.Count() > 1)
            {
                startObject = null;
            }

            // Resize commands are redone when pushed after the first drag step, because the handle
            // move itself was already applied above.
            this.TryPushCompositeCommand(cmds, "Resize", startObject, firstTime == false);
        }

        private void PasteGraphicObject(MouseBehaviorStateParameter stateParameter)
        {
            // IsDragging makes the paste run once per drag: CopyGraphicObject clears it, and the
            // paste sets it again at the end, so later mouse moves of the same drag don't paste
            // again.
            if (IsDragging == false && copiedObjects != null && copiedObjects.Any())
            {
                int requiredPopupCount = 0;
                int requiredFileManagerTotalCount = 0;

                foreach (IPropertyObject copiedObject in copiedObjects)
                {
                    requiredPopupCount += this._screenObjectLimit.GetTotalPopupCount(copiedObject);
                    requiredFileManagerTotalCount += this._screenObjectLimit.GetTotalFileManagerCount(copiedObject);
                }

                ScreenObjectLimitResult result = this._screenObjectLimit.CanAddObject(copiedObjects.Count, requiredPopupCount, this.targetScreen, requiredFileManagerTotalCount);
                if (result != ScreenObjectLimitResult.None)
                {
                    this._screenObjectLimit.CreateScreenObjectMaxInfo(result);
                    return;
                }

                // Names are suggested first, then the existing-name cache is cleared so
                // UpdateNamesIfDuplicated checks only against names actually in the screen.
                this.SelectedScreenViewModel.GetSuggestedName(copiedObjects);

                // For deletion of existing name
                this.SelectedScreenViewModel.Screen.ExistingObjectNames.Clear();
                this.SelectedScreenViewModel.UpdateNamesIfDuplicated(copiedObjects);

                // The paste target is the parent of the first selected object, so a selection must
                // exist and its first item must have a parent, or this throws.
                var parent = this.SelectedObjects.First().Parent.Model;
                var commands = from copiedObject in copiedObjects select new PasteCommand(copiedObject, parent);
                this.undoRedoStack.Push(
                    new CompositeCommand(commands, this.selectedObjVM)
                    {
                        Description = "Paste Objects",
                    },
                    false,
                    true);

                // Selection is cleared after the paste command is pushed, so the pasted objects
                // end up as the only selection.
                this.UnselectAllObjects();

                foreach (IPropertyObject copiedObject in copiedObjects)
                {
                    IGraphicObjectViewModel act = this.GetGraphicObjectViewModel(SelectedScreenViewModel, copiedObject);
                    this.SelectObject(act);

                    // Update the startpoint. Startpont may be lost, as the object is pasted and the object retained in memory is deleted.
                    // [Memorized movement of previous drag] If mouse movement occurs cannot refer to the proper position.
                    // In case of discarding the perspective all of the objects pasted are put together in the form of container.
                    // It seems that the perspectives are set in them then.
                    stateParameter.StartingPointObject = act;

                    this.targetScreen.UpdatePropertyBindingInfo(copiedObject);
                }

                // The copied list is emptied but kept, so a second paste needs a new copy.
                copiedObjects.Clear();

                // Set the drag flag.
                this.IsDragging = true;
            }
        }

        /// <summary>
        /// Rebuild the binding element
        /// </summary>
        /// <param name="root"> The root element </param>
        /// <param name="graphicObject"> The graphicObject </param>
        private void RebuildBindingElement(IPropertyObject root, IPropertyObject graphicObject)
        {
        }

        private void RebuildBindingElement(IPropertyObject root)
        {
            var descendants = root.DescendantsAndSelf();
            if (descendants != null)
            {
                descendants.ForEach(x => this.RebuildBindingElement(root, x));
            }
        }

        /// <summary>
        /// Delete the CollectionChanged from the collection
        /// </summary>
        /// <param name="objects"> Collection of GraphicObjectViewModel </param>
        private void RemoveCollectionChanged(ObservableCollection<IGraphicObjectViewModel> objects)
        {
            foreach (IGraphicObjectViewModel item in objects.Where(x => x.IsContainer).OfType<IGraphicObjectViewModel>())
            {
                item.RemoveCollectionChanged();
                RemoveCollectionChanged(item.GraphicObjectViewModels);
            }
        }

        /// <summary>
        /// Register the created area in the actual data.
        /// </summary>
        /// <param name="target"> selection object </param>
        private void SetScreen(IScreen target)
        {
            // The field is set before disposal so callers of TargetScreen see the new screen at
            // once.
            this.targetScreen = target;

            if (target == null)
            {
                this.SelectedObjects.Clear();
                if (this.SelectedScreenViewModel != null)
                {
                    this.SelectedScreenViewModel.Dispose();
                    this.SelectedScreenViewModel = null;
                }

                this.OnPropertyChanged("SelectedObject");
            }
            else
            {
                // The old screen view model is disposed before the new one is built, and the root
                // object is made fixed and not removable.
                if (this.SelectedScreenViewModel != null)
                {
                    this.SelectedScreenViewModel.Dispose();
                }

                IGraphicObjectViewModel factory = this.graphicObjectViewModelFactory.GetObject(target);
                // Only the first property object of the screen is used as the root.
                IGraphicObjectViewModel root = this.graphicObjectViewModelFactory.GetObject(target.PropertyObjects[0]);

                root.IsMovable = false;
                root.IsRemovable = false;
                root.Parent = factory;
                factory.GraphicObjectViewModels.Add(root);

                this.SelectedScreenViewModel = factory as IScreenViewModel;
            }
        }

        /// <summary>
        /// Put the selected object on the array
        /// </summary>
        /// <param name="graphicObjectViewModel">graphicObjectViewModel</param>
        /// <param name="listX1"> coordinate list x start point </param>
        /// <param name="listX2"> coordinate list x end point </param>
        /// <param name="listY1"> coordinate list y start point </param>
        /// <param name="listY2"> coordinate list y end point </param>
        private void SetSelectedScreenObjectXY(IGraphicObjectViewModel graphicObjectViewModel, IList<int> listX1, IList<int> listX2, IList<int> listY1, IList<int> listY2)
        {
            if (this.SelectedScreenViewModel == null || graphicObjectViewModel == null ||
                listX1 == null || listX2 == null || listY2 == null || listY1 == null)
            {
                return;
            }

            int x1 = this.SelectedScreenViewModel.GetAbsolutePositionOf(graphicObjectViewModel).Item1;
            listX1.Add(x1);
            listX2.Add(x1 + graphicObjectViewModel.ActualWidth);
            int y1 = this.SelectedScreenViewModel.GetAbsolutePositionOf(graphicObjectViewModel).Item2;
            listY1.Add(y1);
            listY2.Add(y1 + graphicObjectViewModel.ActualHeight);

            graphicObjectViewModel.GraphicObjectViewModels.ForEach(item =>
                this.SetSelectedScreenObjectXY(item, listX1, listX2, listY1, listY2));
        }

        private bool TryPushCommandCore(IList<UndoableCommand> commands, string description, IGraphicObjectViewModel descObj, bool redoOnPushed, Func<IList<UndoableCommand>, UndoableCommand> createCommand)
        {
            if (!commands.Any())
            {
                return false;
            }

            var command = createCommand(commands);
            // Without a start object the description is the action plus " Objects", e.g. "Move
            // Objects"; with one it names it, e.g. "Move Button1".
            command.Description = description + " Objects";
            if (descObj != null)
            {
                command.Description = description + " " + descObj.Model.Name;
            }

            this.undoRedoStack.Push(command, redoOnPushed, true);

            return true;
        }

        private bool TryPushCompositeCommand(IList<UndoableCommand> commands, string description, IGraphicObjectViewModel startingPointObject, bool redoOnPushed)
        {
            return this.TryPushCommandCore(commands, description, startingPointObject, redoOnPushed, (cmds) => new CompositeCommand(cmds, this.selectedObjVM));
        }

        private bool TryPushUpdatePropertiesCommand(IList<UndoableCommand> commands, string description, IGraphicObjectViewModel startingPointObject, bool redoOnPushed)
        {
            return this.TryPushCommandCore(commands, description, startingPointObject, redoOnPushed, (cmds) => new UpdatePropertiesCommand(cmds, this.selectedObjVM));
        }

        private void UpdateDuplicateModelName(IPropertyObject model)
        {
            bool located = this.SelectedScreenViewModel.Model.PropertyObjects[0].DescendantsAndSelf()
                .Select(g => g.Name).ToArray().Count(n => n == model.Name) >= 2;

            if (located)
            {
                model.Name = this.GetDefaultName(model.Type);
            }
        }

        private void UpdateDuplicateName(IPropertyObject model)
        {
            this.UpdateDuplicateModelName(model);

            foreach (var child in model.DescendantsAndSelf().Skip(1))
            {
                this.UpdateDuplicateModelName(child);
            }
        }
    }
}
