/*
 * Wraps a property-object model and its script table as a WPF drawing visual, so the screen editor
 * can read model properties, script-derived state and layout geometry through one object.
 * Assigning Model subscribes to the model's change notifications and to each relative-property
 * observable. Those changes go either to PropertyChanged or to the script's UpdateRelativeProperty
 * hook. All these subscriptions live in one CompositeDisposable, which is replaced on each model
 * assignment and released in Dispose. Layout runs through Arrange: it stores position and size,
 * calls the overridable ArrangeOverride, then PrepareGeometryChange, which rebuilds the visual
 * Transform from the base transform, rotation, optional view-box scale and translation. The Script
 * table is loaded lazily from the model and cleared when the model's Theme changes, and many
 * handle, drag and indicator members are empty virtual hooks for subclasses.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing.Imaging;
using System.Globalization;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Services.ScreenDesign.GraphicObject;
using Bellero.ScriptServices.Interfaces;
using Bellero.ScriptServices.Interfaces.ScriptHost;
using Bellero.ScriptServices.ScriptHost.Helper;
using Bellero.SharedInterfaces.Events;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Prism.Mvvm;
using BRASANO.MiviTia.Defines;
using BRASANO.MiviTia.GraphicsDrawing;
using BRASANO.MiviTia.Helpers;
using BRASANO.MiviTia.Interfaces;
using BRASANO.MiviTia.Interfaces.AdvancedEditExecutor;
using BRASANO.MiviTia.Interfaces.Internal;
using BRASANO.MiviTia.Interfaces.ViewModels;
using BRASANO.MiviTia.Models;
using BRASANO.MiviTia.Models.MouseBehavior;
using BRASANO.GalbeNor.Interfaces.Models;
using BRASANO.GalbeNor.Models;

namespace BRASANO.GalbeNor.ViewModels
{
    /// <summary>
    /// Because the class derives from DrawingVisual, each view model is itself a node in the WPF
    /// visual tree. ScreenInformation and RemoveChildrenVisual rely on that tree.
    /// </summary>
    public abstract class AbstractGraphicObjectViewModel : DrawingVisual,
                                                           IGraphicObjectViewModel,
                                                           IDisposable, IDictionarySerializer, INotifyPropertyChanged
    {
        /// <summary>
        /// Maps a property name to the subscription on that property's relative-property
        /// observable. When the property object is replaced,
        /// Properties_RelativePropertyUpdatedEvent uses this map to find and dispose the old
        /// subscription.
        /// </summary>
        private readonly IDictionary<string, IDisposable> _relativePropertyDisposable = new Dictionary<string, IDisposable>();
        /// <summary>
        /// One shared empty list, passed as all three string-list arguments to
        /// ContainerTypeHelper.GetObjectType in ViewBoxTransform, so no new list is built on each
        /// call.
        /// </summary>
        private static IEnumerable<string> emptyStrings = new List<string>();
        /// <summary>
        /// Current state number, starting at 0 and changed through SetState. The indexer passes it
        /// to any State function the script returns.
        /// </summary>
        protected int _state;
        protected IGraphicsEffect dropShadowEffect;
        protected ILanguageInfoProvider                         languageInfoProvider;
        protected IScriptAccessService          scriptAccessService;
        private ObservableCollection<IGraphicObjectViewModel>   _children;
        private HostContainer                                   _hostContainer;
        private IPropertyObject                                 _model;
        /// <summary>
        /// Cached script table, filled on the first read of Script. Setting it to null forces a
        /// reload from the model on the next read.
        /// </summary>
        private IScriptTable                                    _script;
        private IDictionary<string, object>                     _settings;
        private int                                             actualHeight;
        private int                                             actualWidth;
        /// <summary>
        /// Table exposed through ViewModel. It is assigned only when a non-null script is first
        /// loaded.
        /// </summary>
        private IScriptTable                                    altVM;
        private ITransform                                      baseTransform;
        private int                                             defaultDesiredHeight;
        private int                                             defaultDesiredWidth;
        /// <summary>
        /// Holds every subscription made by the Model setter and by relative-property replacement.
        /// It is null after Dispose, which stops new replacement subscriptions from being added.
        /// </summary>
        private CompositeDisposable                             handlers;
        private bool                                            isHidden;
        private bool                                            isLocked;
        private bool                                            isScalableContainer;

        protected abstract void DrawOverride();

        /// <summary>
        /// Returns null until Script has been read with a non-null result, because altVM is only
        /// set during that load.
        /// </summary>
        public object ViewModel { get { return this.altVM?.GetWrappedTable(); } }
        /// <summary>
        /// Lookups are tried in a fixed order, and the first non-null result wins. The order is:
        /// the children for "GraphicObjects", a script State function, a script validation
        /// function, a public CLR property found by reflection, a model property, then a private
        /// model property. For example, "Visibility" with no script functions and no CLR property
        /// of that name returns Properties["Visibility"].
        /// </summary>
        public object this[string lookup]
        {
            get
            {
                if (lookup == "GraphicObjects")
                {
                    return GraphicObjectViewModels;
                }

                var state = State(Model, lookup);
                if (state != null)
                {
                    // The State function receives the current _state, so the same lookup can give
                    // different data after SetState.
                    IScriptTable data = state.Invoke(null, new object[] { _state });
                    if (data != null)
                    {
                        return data.ToData();
                    }
                }

                var validation = GetValidationFunctionIfExists(Model, lookup);
                // A non-null validation function implies a non-null Model, because
                // GetValidationFunctionIfExists returns null for a missing model. Only Properties
                // still needs checking here.
                if (validation != null && Model.Properties != null)
                {
                    var valid = validation.Invoke(null, new object[] { Model.Properties[lookup] });
                    if (valid != null)
                    {
                        return valid.ToData();
                    }
                }

                // GetType() returns the runtime type, so public properties declared in subclasses
                // are found too. This includes x, y and ViewModel.
                var prop = GetType().GetProperty(lookup);
                if (prop != null)
                {
                    return prop.GetValue(this);
                }
                // Properties reads Model.Properties directly, so this step expects a model to be
                // set.
                var property = Properties?[lookup];
                if (property != null)
                {
                    return property;
                }
                var privateProperties = Model as IPrivateProperties;
                if (privateProperties != null)
                {
                    property = privateProperties.PrivateProperties?[lookup];
                    if (property != null)
                    {
                        return property;
                    }
                }
                return null;
            }
            // Values coming from scripts as doubles are truncated to int before any assignment.
            // "X" and "Y" write the x and y properties directly. Any other name goes first to a
            // reflected CLR property, then to a model property that already has a non-null value.
            // Otherwise the value is not stored.
            set
            {
                // The cast truncates toward zero. For example, 12.7 becomes 12 and -3.9 becomes
                // -3; values of other types pass through unchanged.
                var doubleWrappingValue = value is double ? (int)(double)value : value;
                switch (lookup)
                {
                    case "X":
                        this.x = (int)doubleWrappingValue;
                        break;
                    case "Y":
                        this.y = (int)doubleWrappingValue;
                        break;
                    default:
                        var prop = GetType().GetProperty(lookup);
                        if (prop != null)
                        {
                            prop.SetValue(this, doubleWrappingValue);
                        }
                        else if (Properties[lookup] != null)
                        {
                            Properties[lookup] = doubleWrappingValue;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Calls ArrangeOverride directly. Unlike Arrange, it ignores arrange suspension and does
        /// not store position or size.
        /// </summary>
        public void arrangeOverride(int width, int height, IGraphicObjectViewModel child = null)
        { 
            this.ArrangeOverride(width, height, child);
        }

        /// <summary>
        /// Returns the property object itself, or null when no property has that name. The indexer
        /// returns a property's value chain instead.
        /// </summary>
        public object FindBy(string lookup)
        {
            return this.Properties.FirstOrDefault(p => p.Name == lookup);
        }

        public bool VisibleDesignPaint { get; set; } = true;

        /// <summary>
        /// The 100 by 50 defaults are used when Settings has no DesiredWidth or DesiredHeight. The
        /// drop shadow is installed last; it is disabled, so dropShadowEffect is set but
        /// VisualEffect is not.
        /// </summary>
        protected AbstractGraphicObjectViewModel(IScriptAccessService _scriptAccessService, ILanguageInfoProvider _languageInfoProvider = null)
        {
            this.defaultDesiredWidth = 100;
            this.defaultDesiredHeight = 50;
            this.isScalableContainer = false;
            this.IsArranged = false;
            this.baseTransform = new QTransform();
            this.scriptAccessService = _scriptAccessService;
            this.languageInfoProvider = _languageInfoProvider;
            this.MovingObject = null;
            this.MovingObjectIndex = -1;
            this.IsUpdatingRelativeProperty = false;
            this._state = 0;
            this.handlers = new CompositeDisposable();

            this.SetDropShadow();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Besides storing the height, it writes the value into the Height property's watermark; a
        /// height of 50 gives "(50)". This happens only when the model's collection and that
        /// property support watermarks.
        /// </summary>
        public virtual int ActualHeight
        {
            get { return this.actualHeight; }
            set
            {
                this.actualHeight = value;

                if ((this.Model?.Properties as IPropertyCollectionConcrete)?.GetUpdatedProperty("Height") is IWatermarkForProperty prop)
                {
                    prop.Watermark = $"({value})";
                }
            }
        }

        /// <summary>
        /// Same watermark update as ActualHeight, applied to the Width property.
        /// </summary>
        public virtual int ActualWidth
        {
            get { return this.actualWidth; }
            set
            {
                this.actualWidth = value;

                if ((this.Model?.Properties as IPropertyCollectionConcrete)?.GetUpdatedProperty("Width") is IWatermarkForProperty prop)
                {
                    prop.Watermark = $"({value})";
                }
            }
        }
        public virtual IHandlerViewModel AdditionalHandler { get { return null; } }

        /// <summary>
        /// The setting is converted to a string and parsed with the invariant culture, so "80"
        /// gives 80. A string such as "80.5" makes int.Parse throw a FormatException. Reading
        /// Settings may load the script first.
        /// </summary>
        public int DesiredHeight
        {
            get
            {
                object value;

                if (this.Settings != null && Settings.TryGetValue("DesiredHeight", out value))
                {
                    return int.Parse(value.ToString(), CultureInfo.InvariantCulture);
                }
                else
                {
                    return this.defaultDesiredHeight;
                }
            }
        }

        /// <summary>
        /// Same parsing and fallback as DesiredHeight, using the DesiredWidth setting and the
        /// default of 100.
        /// </summary>
        public int DesiredWidth
        {
            get
            {
                object value;

                if (this.Settings != null && this.Settings.TryGetValue("DesiredWidth", out value))
                {
                    return int.Parse(value.ToString(), CultureInfo.InvariantCulture);
                }
                else
                {
                    return this.defaultDesiredWidth;
                }
            }
        }

        public ObservableCollection<IGraphicObjectViewModel> GraphicObjectViewModels
        {
            get { return this._children; }

            // SetProperty raises PropertyChanged only when the new collection differs from the
            // current one by the default equality.
            set { this.SetProperty(ref this._children, value); }
        }

        public bool IsArranged { get; set; }
        public virtual bool IsArrangeLayoutContainer
        {
            get { return false; }
        }

        /// <summary>
        /// The check recurses through Parent, so the object counts as collapsed if any ancestor is
        /// collapsed. Otherwise it is collapsed only when the indexer's Visibility value is a boxed
        /// int equal to EVisibility.Collapsed.
        /// </summary>
        public bool IsCollapsed
        {
            get
            {
                if (this.Parent != null && this.Parent.IsCollapsed == true)
                {
                    return true;
                }

                var visibility = this["Visibility"] as int?;
                return visibility != null && visibility == (int)EVisibility.Collapsed;
            }
        }

        public virtual bool IsContainer
        {
            get { return false; }
        }

        public bool IsDragCopy { get; set; }
        public virtual bool IsGroupObject
        {
            get { return false; }
        }

        /// <summary>
        /// The setter only stores the flag and raises no PropertyChanged. A redraw must be started
        /// elsewhere.
        /// </summary>
        public virtual bool IsHidden
        {
            get
            {
                return this.isHidden;
            }

            set
            {
                if (this.isHidden == value)
                {
                    return;
                }

                this.isHidden = value;                
            }
        }

        /// <summary>
        /// Like IsHidden, this only stores the flag and raises no notification.
        /// </summary>
        public bool IsLocked
        {
            get { return this.isLocked; }

            set 
            {
                if (this.isLocked == value)
                {
                    return;
                }

                this.isLocked = value;               
            }
        }
        /// <summary>
        /// A model that does not implement ISystemProperties is always movable, and setting the
        /// flag on it has no effect.
        /// </summary>
        public virtual bool IsMovable
        {
            get
            {
                var systemProperties = this.Model as ISystemProperties;
                return systemProperties == null || systemProperties.IsMovable;
            }

            set 
            {
                var systemProperties = this.Model as ISystemProperties;
                if (systemProperties != null)
                {
                    systemProperties.IsMovable = value;
                }
            }
        }

        public bool IsPressed
        {
            get { return false; }
        }
        /// <summary>
        /// Follows the same rule as IsMovable, using the IsRemovable flag.
        /// </summary>
        public virtual bool IsRemovable
        {
            get
            {
                var systemProperties = this.Model as ISystemProperties;
                return systemProperties == null || systemProperties.IsRemovable;
            }

            set 
            {
                var systemProperties = this.Model as ISystemProperties;
                if (systemProperties != null)
                {
                    systemProperties.IsRemovable = value;
                }
            }
        }

        public bool IsScalableContainer
        {
            get { return this.isScalableContainer; }
        }
        public bool IsUpdatingRelativeProperty { get; set; }
        /// <summary>
        /// The old subscriptions are disposed before the new model is stored, so events from the
        /// previous model's change stream stop reaching this object. Everything else is subscribed
        /// on the new model afterwards.
        /// </summary>
        public IPropertyObject Model
        {
            get { return this._model; }

            protected set
            {
                if (this.handlers != null)
                {
                    this.handlers.Dispose();
                }

                this.handlers = new CompositeDisposable();
                this._model = value;

                var model = this._model as INotifyPropertyChanged;
                if (model != null)
                {
                    // Model-level changes go to OnModelPropertyChanged, which currently reacts
                    // only to "Theme".
                    handlers.Add(model.PropertyChangedAsObservable().Subscribe(s =>
                    {
                        this.OnModelPropertyChanged(s.PropertyName);
                    }));
                }

                // A collection with zero properties gets no property-level subscriptions. Only the
                // model-level subscription above is kept.
                if (this.Model.Properties != null && this.Model.Properties.Count > 0)
                {
                    this._model.Properties.DefaultValueUpdatedEvent += this.Properties_DefaultValueUpdatedEvent;

                    var prop = (this._model.Properties as IPropertyCollectionConcrete);
                    if (prop != null)
                    {
                        prop.RelativePropertyUpdatedEvent += this.Properties_RelativePropertyUpdatedEvent;
                    }

                    handlers.Add(
                        this._model.Properties.PropertyChangedAsObservable().Subscribe(e =>
                        {
                            this.OnPropertyChanged(e);
                        })
                    );

                    // Each property that implements IUpdateRelativeProperty gets its own
                    // subscription, which calls the script's UpdateRelativeProperty hook with the
                    // changed property name.
                    this._model.Properties.OfType<IUpdateRelativeProperty>()
                               .ForEach(target =>
                                {
                                    var disposable = target.PropertyChangedAsObservableForRelativeProperty().Subscribe(e =>
                                    {
                                        this.UpdateRelativeProperty(e.PropertyName);
                                    });
                                    
                                    // Only properties that are also IProperty are recorded by
                                    // name. The others are still released through handlers but
                                    // cannot be swapped individually later.
                                    if (target is IProperty p)
                                    {
                                        this._relativePropertyDisposable[p.Name] = disposable;
                                    }
                                    handlers.Add(disposable);
                                });
                }
            }
        }
        public IGraphicObjectViewModel MovingObject { get; set; }
        public int MovingObjectIndex { get; set; }
        public virtual bool NeedTestMoveHandle
        {
            get { return false; }
        }

        public virtual bool NeedTestMoveTo
        {
            get { return false; }
        }

        public IGraphicObjectViewModel Parent { get; set; }
        /// <summary>
        /// Plain pass-through to the model. With Model null, this getter throws a
        /// NullReferenceException.
        /// </summary>
        public IPropertyCollection Properties { get { return this.Model.Properties;  } }
        /// <summary>
        /// Walks up the WPF visual tree from this object until it reaches a HostContainer, then
        /// caches it. While the object is detached, the result is null and the walk repeats on
        /// every call, because only a found container is cached.
        /// </summary>
        public IScreenEditorViewModel ScreenInformation
        {
            get
            {
                if (this._hostContainer == null)
                {
                    DependencyObject parent = this;
                    while (parent != null)
                    {
                        if (parent is HostContainer result)
                        {
                            _hostContainer = result;
                            break;
                        }
                        else
                        {
                            parent = VisualTreeHelper.GetParent(parent);
                        }
                    }
                }

                return _hostContainer?.Context;
            }
        }
        /// <summary>
        /// On the first read with a non-null model script, the behavior table behind ViewModel is
        /// set up as well. After Script is reset to null, the next read reloads from the model and
        /// repeats that setup.
        /// </summary>
        public virtual dynamic Script
        {
            get
            {
                if (this._script == null)
                {
                    this._script = (IScriptTable)this.Model.Script;

                    if (this._script != null)
                    {
                        this.SetBelleroBehaviorScript();
                    }
                }

                return this._script;
            }
            set
            {
                this._script = value;
            }
        }

        /// <summary>
        /// Caches the script's "Settings" entry as a dictionary once a script exists. With no
        /// script the result stays null, and the load is tried again on the next read.
        /// </summary>
        public virtual IDictionary<string, object> Settings
        {
            get
            {
                if (this._settings == null)
                {
                    dynamic scripts = this.Script;
                    if (scripts != null)
                    {
                        this._settings = scripts["Settings"].Mapping();
                    }
                }
                return this._settings;
            }
        }
        public virtual string Theme { get { return this.Model.Theme; } }
        public int x { get; set; }
        public int y { get; set; }
        protected string BaseType { get { return this.Model.BaseType; } }
        protected IScriptAccessService ScriptAccessor
        {
            get { return this.scriptAccessService; }
        }
        /// <summary>
        /// Wraps the event as PropertyChangedWithNameEventArgs, because
        /// OnPropertyChanged(PropertyChangedEventArgs) forwards only that argument type.
        /// </summary>
        private void Properties_DefaultValueUpdatedEvent(object sender, PropertyValueChangedEventArgs e)
        {
            var args = new PropertyChangedWithNameEventArgs(e.PropertyName);
            args.ActualPropertyName = e.PropertyName;
            this.OnPropertyChanged(args);
        }

        /// <summary>
        /// Keeps the name-keyed subscription map in step when a property object is replaced. For
        /// "Width", the old subscription is disposed and removed, and one on the new object is
        /// stored under "Width". After Dispose, handlers is null, so no new subscription is made.
        /// </summary>
        private void Properties_RelativePropertyUpdatedEvent(object sender, RelativePropertyUpdatedEventArgs eventArgs)
        {
            var property = eventArgs.OldProperty;

            if (property != null && _relativePropertyDisposable.TryGetValue(property.Name, out var disposable))
            {
                disposable.Dispose();
                this.handlers?.Remove(disposable); 
                this._relativePropertyDisposable.Remove(property.Name);
            }

            if (eventArgs.NewProperty is IUpdateRelativeProperty target && this.handlers != null)
            {
                var newDisposable = target.PropertyChangedAsObservableForRelativeProperty().Subscribe(
                    param =>
                    {
                        this.UpdateRelativeProperty(param.PropertyName);
                    });
                
                this.handlers.Add(newDisposable);
                this._relativePropertyDisposable[eventArgs.NewProperty.Name] = newDisposable;
            }
        }

        public virtual void AddAdditionalHandle(Point point, IHandlePath handlePath, IMouseBehaviorStateParameter state, IAdvancedEditManager advancedEditManager, Action<IPropertyCollectionCore, IDictionary<string, object>> interrupter = null) { }
        public virtual void AddCollectionChanged() { }
        public virtual void AdjustBy(IPropertyObject obj, int positionX, int positionY) {}
        public virtual void AdjustPastedObjectsPosition(IEnumerable<IPropertyObject> pastedObjects) {}
        public virtual IList<PlacementTransition> Align(AlignMode mode, IEnumerable<IGraphicObjectViewModel> targets) { return null; }
        public virtual void ApplyMoveHandle(IPropertyObject obj, dynamic functions, Action<IPropertyCollectionCore, IDictionary<string, object>> interrupter = null) { }
        public virtual void ApplyMoveTo(IPropertyObject obj, dynamic functions, Action<IPropertyCollectionCore, IDictionary<string, object>> interrupter = null) { }

        /// <summary>
        /// Does nothing while the screen suspends arrangement. Position and size are stored before
        /// ArrangeOverride so the override sees them, then the transform is rebuilt. The default
        /// ArrangeOverride also calls PrepareGeometryChange.
        /// </summary>
        public void Arrange(int positionX, int positionY, int width, int height, IGraphicObjectViewModel child = null)
        {
            if (this.ScreenInformation?.IsArrangeSuspended ?? false)
            {
                return;
            }

            this.x = positionX;
            this.y = positionY;
            this.ActualWidth = width;
            this.ActualHeight = height;
            this.ArrangeOverride(width, height, child);
            this.PrepareGeometryChange();
        }
        public virtual void ArrangeLayout(string propName) { }
        public virtual void ArrangeOverride(int width, int height, IGraphicObjectViewModel child = null) { this.PrepareGeometryChange(); }
        /// <summary>
        /// Moves the object without resizing it or calling ArrangeOverride. Only the transform is
        /// recomputed.
        /// </summary>
        public void ChangeGeometry(int positionX, int positionY)
        {
            this.x = positionX;
            this.y = positionY;
            this.PrepareGeometryChange();   
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        public virtual IList<PlacementTransition> Distribute(PlacementOrientation orientation, IEnumerable<IGraphicObjectViewModel> targets) { return null; }
        public virtual void DragEnd(IGraphicObjectViewModel obj, IObjectLocation location, MouseBehaviorStateParameter state) {}

        /// <summary>
        /// Subclass drawing is skipped while the screen suspends arrangement, just as Arrange is.
        /// </summary>
        public void Draw()
        {
            if (this.ScreenInformation?.IsArrangeSuspended ?? false)
            {
                return;
            }

            this.DrawOverride();            
        }

        public virtual void DropAdditionalHandle(IGraphicObjectViewModel obj, IObjectLocation location, IMouseBehaviorStateParameter state, Action<bool, IPropertyCollectionCore, IDictionary<string, object>> interrupter = null) { }
        public virtual void DropHandle(IGraphicObjectViewModel obj, IObjectLocation location, IMouseBehaviorStateParameter state) {}
        public virtual void ExecuteCommand(string command, IDictionary<string, object> parameters, Action<IPropertyCollectionCore, IDictionary<string, object>> callback = null) { }
        /// <summary>
        /// Only an object-level query, with no child and no property name, checks the model's
        /// IsPropertiesEditable flag. A model without ISystemProperties gives null == false, which
        /// is false, so every other case reports not read-only.
        /// </summary>
        public bool GetIndicatorReadOnly(IGraphicObjectViewModel child, string property)
        {
            var isIndicatorReadOnly = false;

            if (child == null && string.IsNullOrEmpty(property))
            {
                isIndicatorReadOnly = (this.Model as ISystemProperties)?.IsPropertiesEditable == false;
            }

            return isIndicatorReadOnly;
        }

        public virtual object GetIndicatorValue(IGraphicObjectViewModel child, string property) { return null; }
        public virtual string GetOperationKey(IMouseBehaviorStateParameter stateParameter)
        {
            return string.Empty;
        }
        public virtual IDictionary<int, Color> GetOptionalLineIdAndColors(int handleId)
        {
            return null;
        }

        public virtual int GetOptionalLineThickness()
        {
            return 0;
        }

        public virtual IDictionary<string, object> GetSaveDictionary()
        {
            return this.Model.GetSaveDictionary();
        }
        /// <summary>
        /// The group applies the base transform, then rotation about the centre, then the optional
        /// view-box scale. For example, width 100, height 50 and angle 90 rotate by 90 degrees
        /// about (50, 25). Translation is added later by PrepareGeometryChange.
        /// </summary>
        public System.Windows.Media.Transform GetTransform()
        {
            var angle = this.GetRotationAngle(this);
            var t = new System.Windows.Media.TransformGroup();
            var rotate = new System.Windows.Media.RotateTransform(angle, this.ActualWidth / 2.0, this.ActualHeight / 2.0);
            t.Children.Add(this.baseTransform.GetImplementation() as System.Windows.Media.Transform);
            t.Children.Add(rotate);

            var viewBox = this.ViewBoxTransform();
            if (viewBox != null)
            {
                t.Children.Add(viewBox);
            }

            return t;
        }

        /// <summary>
        /// Calls the script's GetUpdateProperties function with this object and the parameters, and
        /// returns the resulting table's mapping as a list of entries. The result is null when the
        /// script lacks the function or returns something other than a table. Exceptions are
        /// written to the console and rethrown.
        /// </summary>
        public virtual object GetUpdateProperties(object parameters = null)
        {
            dynamic scripts = this.Script;

            if (scripts == null || !scripts.ContainsKey("GetUpdateProperties"))
            {
                return null;
            }

            try
            {
                var table = scripts.Invoke("GetUpdateProperties", this, parameters) as IScriptTable;
                return table?.Mapping().ToList();
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception in Arrange Function {0}", ex);
                throw;
            }
        }

        /// <summary>
        /// Returns true only when a script is loaded and contains the key.
        /// </summary>
        public virtual bool IsScriptEnabled(string key)
        {
            dynamic scripts = this.Script;

            return scripts != null && scripts.ContainsKey(key);
        }

        public virtual void MoveAdditionalHandle(IGraphicObjectViewModel obj, IObjectLocation location, int handle, int deltaX, int deltaY, bool firstTime, IMouseBehaviorStateParameter stateParameter, Action<IPropertyCollectionCore, IDictionary<string, object>> interrupter = null) { }

        public virtual void MoveAdditionalHandlePath(IGraphicObjectViewModel obj, IObjectLocation location, int startHandleId, int endHandleId, int deltaX, int deltaY, bool firstTime, IMouseBehaviorStateParameter stateParameter, Action<IPropertyCollectionCore, IDictionary<string, object>> interrupter = null) { }
        public virtual void MoveHandle(IGraphicObjectViewModel obj, IObjectLocation location, int handle, int deltaX, int deltaY) {}
        public virtual void MoveTo(IPropertyObject obj, IObjectLocation location, int positionX, int positionY, int deltaX, int deltaY) {}
        /// <summary>
        /// Negative sizes are clamped to 0 through the setters, so watermarks follow. The current
        /// Transform is rebuilt only when its position, size or model angle differs from the
        /// target, so repeated calls with unchanged geometry keep the same Transform object.
        /// IsArranged is set in every case.
        /// </summary>
        public void PrepareGeometryChange()
        {
            if (this.ActualWidth < 0)
            {
                this.ActualWidth = 0;
            }

            if (this.ActualHeight < 0)
            {
                this.ActualHeight = 0;
            }

            var currentTransform = new TransformInformation(this.Transform);
            var nextTransform = new TransformInformation(this.x, this.y,
                                                         this.ActualWidth, this.ActualHeight,
                                                         this.GetRotationAngle(this.Model));
            if (!currentTransform.Equals(nextTransform))
            {
                var angle = this.GetRotationAngle(this);
                var t = this.GetTransform() as TransformGroup;
                if (t != null)
                {
                    // The translation is appended last, so rotation and scaling act in local
                    // coordinates before the object moves to (x, y).
                    t.Children.Add(new System.Windows.Media.TranslateTransform(this.x, this.y));
                }
                this.Transform = t;
            }

            this.IsArranged = true;
        }

        public virtual void RemoveAdditionalHandle(int handleId, IMouseBehaviorStateParameter stateParameter, Action<IPropertyCollectionCore, IDictionary<string, object>> interrupter = null) { }

        /// <summary>
        /// Recurses depth-first, so descendants detach their own visual children first. Only the
        /// visual tree changes; GraphicObjectViewModels keeps its items and must be set, or the
        /// loop throws.
        /// </summary>
        public void RemoveChildrenVisual()
        {
           
            foreach (var visual in this.GraphicObjectViewModels)
            {
                var child = visual as AbstractGraphicObjectViewModel;
                if(child != null)
                {
                    child.RemoveChildrenVisual();
                }
                this.Children.Remove(visual as Visual);
            }
        }
        public virtual void RemoveCollectionChanged() { }

        /// <summary>
        /// The effect is always stored, but VisualEffect is assigned only when the effect is
        /// enabled. A disabled effect leaves any earlier VisualEffect in place.
        /// </summary>
        public void SetGraphicsEffect(IGraphicsEffect effect)
        {
            this.dropShadowEffect = effect;

            var wpfEffect = effect.GetImplementation() as System.Windows.Media.Effects.Effect;

            if (effect.IsEnabled)
            {
                this.VisualEffect = wpfEffect;
            }
        }

        public virtual void SetIndicatorValue(IGraphicObjectViewModel child, string property, object value) { }
        public virtual void SetIndicatorValue<T>(IGraphicObjectViewModel child, string property, T oldValue, T newValue) { }

        /// <summary>
        /// Changes only the number passed to script State functions. Nothing is redrawn here.
        /// </summary>
        public virtual void SetState(int state) { this._state = state; }
        public virtual object TestMoveHandle(IGraphicObjectViewModel obj, IObjectLocation location, int handle, int positionX, int positionY, int deltaX, int deltaY) { return null; }
        public virtual object TestMoveTo(IPropertyObject obj, IObjectLocation location, int positionX, int positionY, int deltaX, int deltaY) { return null; }

        public virtual bool TryGetContextMenuFilter(object hitObject, object parameters, out IDictionary<string, object> filter)
        {
            filter = null;
            return false;
        }
        /// <summary>
        /// Returns at once when there is no model, when an update is already running, or when the
        /// script lacks the UpdateRelativeProperty function. Otherwise the script's result decides
        /// what happens. A boolean may raise PropertyChanged; a table is written into the
        /// properties; any other result is ignored.
        /// </summary>
        public virtual void UpdateRelativeProperty(string propName, IGraphicObjectViewModel caller = null, object option = null)
        {
            if (this.Model == null || this.IsUpdatingRelativeProperty == true)
            {
                return;
            }

            dynamic scripts = this.Script;
            if (scripts == null || scripts.ContainsKey("UpdateRelativeProperty") == false)
            {
                return;
            }

            // This guard stops re-entry. While the script runs, property changes it causes call
            // back into this method and return early instead of recursing. If the script throws,
            // the flag is still reset, so later relative-property updates keep running.
            this.IsUpdatingRelativeProperty = true;

            try
            {
                // The script receives the changed property name, this object, the optional caller
                // and the option value, in that order.
                dynamic ret = scripts.Invoke("UpdateRelativeProperty", propName, this, caller, option);

                // A scalar boolean result ends handling here, so a table-handling step is never
                // tried for it.
                if (this.PostUpdateRelativeProperty(ret, propName))
                {
                    this.IsUpdatingRelativeProperty = false;
                    return;
                }

                this.PostUpdateRelativePropertyAdditional(ret, propName);
            }
            finally
            {
                this.IsUpdatingRelativeProperty = false;
            }
        }


        /// <summary>
        /// Each key is matched to a property by name, and keys with no match are skipped. A nested
        /// dictionary recurses into that property's value collection; for example, {"Size":
        /// {"Width": v}} updates Width inside Size. Otherwise an optional CheckAndClone may swap in
        /// another property object or return null, which skips the write. A value that is not an
        /// IPropertyValue is written as null.
        /// </summary>
        protected static void UpdateProperties(IPropertyCollectionCore properties, IDictionary<string, object> data)
        {
            foreach (var item in data)
            {
                var p = properties.FirstOrDefault(_p => _p.Name == item.Key);

                if (p != null)
                {
                    IDictionary<string, object> nestedData;

                    if ((nestedData = item.Value as IDictionary<string, object>) != null)
                    {
                        UpdateProperties(p.Value as IPropertyCollectionValue, nestedData);
                    }
                    else
                    {
                        if (p.CheckAndClone != null)
                        {
                            p = p.CheckAndClone(p, null);
                        }

                        var value = item.Value as IPropertyValue;

                        if (p != null)
                        {
                            p.Value = value;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Clears the name map, disposes every subscription and detaches the collection events.
        /// Because handlers becomes null, later property replacements add no subscriptions.
        /// languageInfoProvider is cleared whether or not disposing is true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this._relativePropertyDisposable.Clear();
                if (this.handlers != null)
                {
                    this.handlers.Dispose();
                    this.handlers = null;
                }

                if (this.Model != null && this.Model.Properties != null)
                {
                    this.Model.Properties.DefaultValueUpdatedEvent -= this.Properties_DefaultValueUpdatedEvent;
                    var properties = this._model.Properties as IPropertyCollectionConcrete;
                    if(properties != null)
                    {
                        properties.RelativePropertyUpdatedEvent -= this.Properties_RelativePropertyUpdatedEvent;
                    }
                }
            }
            this.languageInfoProvider = null;
        }

        /// <summary>
        /// obj must be non-null; the angle is read from its model.
        /// </summary>
        protected int GetRotationAngle(IGraphicObjectViewModel obj)
        {
            return this.GetRotationAngle(obj.Model);
        }
        /// <summary>
        /// Reads the model's Angle property as an int. A missing model, a missing collection, or a
        /// missing or non-int value gives 0.
        /// </summary>
        protected int GetRotationAngle(IPropertyObject obj)
        {
            if (obj == null || obj.Properties == null)
            {
                return 0;
            }

            var angle = obj.Properties["Angle"] as int?;
            if (angle == null)
            {
                return 0;
            }
            else
            {
                return angle.Value;
            }
        }
        /// <summary>
        /// Only "Theme" is handled: it clears the cached script so the next read reloads it.
        /// </summary>
        protected void OnModelPropertyChanged(string propertyName)
        {
            switch (propertyName)
            {
                case "Theme":
                    this.OnModelThemeChanged();
                    break;
            }
        }

        protected void OnPropertyChanged(string name)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        /// <summary>
        /// Only PropertyChangedWithNameEventArgs are forwarded; plain PropertyChangedEventArgs are
        /// dropped here.
        /// </summary>
        protected void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            var evnt = e as PropertyChangedWithNameEventArgs;

            if (e != null && this.PropertyChanged != null && evnt != null)
            {
                this.PropertyChanged(this, evnt);
            }
        }

        /// <summary>
        /// Handles a scalar boolean from the script. True raises PropertyChanged for propName, and
        /// false raises nothing, but both return true so the caller stops. A table or non-bool
        /// scalar returns false.
        /// </summary>
        protected bool PostUpdateRelativeProperty(dynamic ret, string propName)
        {
            if (ret != null && !ret.IsTable() && ret.ToValue() is bool)
            {
                if (Convert.ToBoolean(ret.ToValue()))
                {
                    this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// A table result is turned into a name-to-value dictionary, applied through
        /// UpdateProperties, and followed by a PropertyChanged for propName.
        /// </summary>
        protected bool PostUpdateRelativePropertyAdditional(dynamic ret, string propName)
        {
            if (ret != null && ret is IScriptTable)
            {
                var data = (ret as IScriptTable)?.Mapping();
                UpdateProperties(this.Properties, data);

                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));

                return true;
            }

            return false;
        }

        /// <summary>
        /// Called from the Script getter after _script is set, so reading this.Script here returns
        /// the cached table without recursing. If the script has no "BTViewModel" table, a fresh
        /// empty table is used, so ViewModel is non-null once a script loads.
        /// </summary>
        protected void SetBelleroBehaviorScript()
        {
            IScriptTable scriptTable = this.Script["BTViewModel"] as IScriptTable;
            if (scriptTable != null && scriptTable.IsTable())
            {
                this.altVM = scriptTable;
            }
            else
            {
                this.altVM = NeoLuaHelper.CreateTable();
            }
        }
        /// <summary>
        /// Does nothing when the value equals the backing field. The caller's member name becomes
        /// the event's property name.
        /// </summary>
        protected void SetProperty<T>(ref T backingStore, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
            {
                return;
            }

            backingStore = value;
            this.OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// Asks the model script's PropertyValidationFunction for a function matching the lookup.
        /// Anything that is not of script type "function" is treated as none.
        /// </summary>
        private static IScriptTable GetValidationFunctionIfExists(IPropertyObject propertyObject, string lookup)
        {
            if (propertyObject == null)
            {
                return null;
            }

            var script = propertyObject.Script as IScriptTable;
            if (script == null)
            {
                return null;
            }
            if (!script.ContainsKey("PropertyValidationFunction"))
            {
                return null;
            }
            IScriptTable validation = script.Invoke("PropertyValidationFunction", new object[] { lookup });
            if (validation == null || validation.Type() != "function")
            {
                return null;
            }
            return validation;
        }
        /// <summary>
        /// Calls the model script's State entry with the model and the lookup. Only a returned
        /// function is kept, and the indexer calls it with _state.
        /// </summary>
        private static IScriptTable State(IPropertyObject propObj, string lookup)
        {
            if (propObj == null)
            {
                return null;
            }
            var script = propObj.Script as IScriptTable;
            if (script == null)
            {
                return null;
            }
            if (!script.ContainsKey("State"))
            {
                return null;
            }
            IScriptTable state = script.Invoke("State", new object[] { propObj, lookup });
            if (state == null || state.Type() != "function")
            {
                return null;
            }
            return state;
        }
        /// <summary>
        /// Clearing the script forces the next Script read to load the table for the new theme.
        /// </summary>
        private void OnModelThemeChanged()
        {
            this.Script = null; // Reset
        }

        /// <summary>
        /// Installs a disabled drop shadow, so dropShadowEffect is non-null from construction
        /// onward without showing any visual effect.
        /// </summary>
        private void SetDropShadow()
        {
            var dropShadow = new QGraphicsDropShadowEffect();
            dropShadow.IsEnabled = false;
            SetGraphicsEffect(dropShadow);
        }

        /// <summary>
        /// Scales only an object at least two levels deep whose FitOnContentDisplay setting is
        /// true. The grandparent must be an ActionContainer or LayoutContainer, and the parent a
        /// ContentDisplay.
        /// </summary>
        private System.Windows.Media.Transform ViewBoxTransform()
        {
            var parent = Parent;
            var grandParent = parent?.Parent;
            if (parent == null || grandParent == null)
            {
                return null;
            }

            object viewBoxRequired;
            // A missing FitOnContentDisplay setting means no scaling. When present, the value is
            // cast straight to bool. Missing Settings also means no scaling.
            if (this.Settings == null || !this.Settings.TryGetValue("FitOnContentDisplay", out viewBoxRequired) || !((bool)viewBoxRequired))
            {
                return null;
            }

            var objectType = ContainerTypeHelper.GetObjectType(grandParent.Model.Type, emptyStrings, emptyStrings, emptyStrings);

            var notSupportedObjectTypes = new ObjectType[]
            {
                ObjectType.ActionContainer,
                ObjectType.LayoutContainer
            };

            if (notSupportedObjectTypes.Contains(objectType))
            {
                var parentObjectType = ContainerTypeHelper.GetObjectType(parent.Model.Type, emptyStrings, emptyStrings, emptyStrings);

                if (parentObjectType == ObjectType.ContentDisplay)
                {
                    // The scale maps this object's size onto the grandparent's size. A 100 by 50
                    // object under a 200 by 100 grandparent gives a scale of 2 on both axes.
                    var scaleX = (double)grandParent.ActualWidth / this.ActualWidth;
                    var scaleY = (double)grandParent.ActualHeight / this.ActualHeight;
                    return new ScaleTransform(scaleX, scaleY);
                }
            }
            return null;
        }
    }
}
