/*
 * Wraps one core property for the property inspector and exposes its value, binding, display text,
 * description, accent brush, favorite state and validation errors to the WPF view. Writing Value
 * or calling SetBinding records undo, either through the focus manager's callback or as a command
 * pushed to the undo group. It may then swap in a clone from the core property's CheckAndClone and
 * pass the new parent up the ParentViewModel chain through UpdateParent. A static constructor
 * builds one shared table of marker menu items, and each instance filters that table using its
 * metadata. Changes in the core property, its metadata and the graphic object's errors come back
 * as PropertyChanged notifications and Prism event-aggregator publications. Favorite toggles
 * update per-type lists and counts in FavoritesStore.
 */
extern alias PropertyInspectorLocalization;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Binding;
using Bellero.DomainLayer.Interface.Services.Intellisense;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Services.Intellisense;
using Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Events;
using Bellero.Infrastructure.Helpers;
using Constants = Bellero.Infrastructure.Constants;
using DomainConstants = PropertyInspectorLocalization::Bellero.PropertyInspector.Localization.LocalizedStrings;
using LocalizationFactory = Bellero.Infrastructure.PropertyInspectorLocalization.PropertyInspectorLocalizationProvider;
using LocalizationType = Bellero.DomainLayer.Interface.LocalizationType;
using ArrayPropertyViewModel = Bellero.PropertyInspector.ViewModels.StructListPropertyViewModel;
using Bellero.PropertyInspector.Defines;
using Bellero.PropertyInspector.Interface;
using Bellero.PropertyInspector.ViewModels.PropertyMarkerMenuItems;
using Bellero.SharedInterfaces;
using Bellero.SharedInterfaces.Defines;
using Bellero.SharedInterfaces.Events;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.SharedInterfaces.Extensions;
using Bellero.Utilities.AutoCompleteHelper;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;
using BRASANO.MiviTia.Helpers;
using BRASANO.MiviTia.Interfaces.Internal;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using WPFLocalizeExtension.Extensions;

namespace Bellero.PropertyInspector.ViewModels
{
    /// <summary>
    /// Abstract base class representing a property and containing all common property attributes as well as the bindings they support.
    /// Implements INotifyPropertyChanged and INotifyErrorDataInfo.
    /// </summary>
    public abstract class AbstractPropertyViewModel : BindableBase, IProperty, INotifyPropertyChanged, IDictionarySerializer, IDisposable, IBindablePropertyObject, IBindableProperty, IBindableBaseProperty, IConditionParticipant, INotifyDataErrorInfo, IListPropertyInfo
    {
        /// <summary>
        /// Shared by every instance. The static constructor fills it with one menu item per
        /// BindingMarkerType, and GetSupportedBindingMarkerTypes picks from it by key.
        /// </summary>
        private static readonly IDictionary<BindingMarkerType, IPropertyMarkerMenuItem> SupportedMarkerMenuTypes;
        private bool _isChecked;
        /// <summary>
        /// Resolved in the full constructor only. It stays null when the short constructor is used,
        /// which is why every publish goes through a null-conditional call.
        /// </summary>
        private IEventAggregator eventAggregator;
        private bool isPropertyInputEnabled;
        private bool isPropertyVisible;
        /// <summary>
        /// Backing field for UIMetadata. The property setter also attaches the favorite handler to
        /// the assigned metadata.
        /// </summary>
        private PropertyInspectorMetadata uiMetadata;
        private bool autoExpandStructProperty;
        private IUnityContainer unityContainer;
        private string _propertyDisplayText;
        private string _propertyDescriptionText;
        /// <summary>
        /// Seeded in the full constructor from the current binding's type and later replaced by
        /// SetFilterProperty; CurrentFilter raises the change notification for it.
        /// </summary>
        private FilterDataProvider _currentFilter;
        /// <summary>
        /// Backing field for Property. Its setter moves the PropertyChanged and DefaultUpdate
        /// subscriptions from the old core property to the new one.
        /// </summary>
        private IProperty _property;

        /// <summary>
        /// Gets or sets the ShowDescriptionCommand command.
        /// </summary>
        public DelegateCommand ShowDescriptionCommand { get; private set; }

        /// <summary>
        /// Runs once, before the type is first used. It resolves the IocContainer application
        /// resource and creates one instance of each marker menu item. Each item is registered in
        /// the container's IPropertyMarkerContainer and recorded under its marker type, so all view
        /// models share the same item objects. The resource must exist when this runs, because the
        /// result is used without a null check.
        /// </summary>
        static AbstractPropertyViewModel()
        {
            var container = ResourceHelper.GetResource("IocContainer") as IUnityContainer;

            var propertyMarkerContainer = container.Resolve<IPropertyMarkerContainer>();

            SupportedMarkerMenuTypes = new Dictionary<BindingMarkerType, IPropertyMarkerMenuItem>();
            var constantMarker = new ConstantMenuItemViewModel();
            propertyMarkerContainer.Register(constantMarker);
            SupportedMarkerMenuTypes.Add(BindingMarkerType.Constant, constantMarker);

            var resetMarker = new ResetMenuItemViewModel();
            propertyMarkerContainer.Register(resetMarker);
            SupportedMarkerMenuTypes.Add(BindingMarkerType.Reset, resetMarker);

            var variableMarker = new VariableMenuItemViewModel();
            propertyMarkerContainer.Register(variableMarker);
            SupportedMarkerMenuTypes.Add(BindingMarkerType.Variable, variableMarker);

            var graphicObjectMarker = new GraphicObjectMenuItemViewModel();
            propertyMarkerContainer.Register(graphicObjectMarker);
            SupportedMarkerMenuTypes.Add(BindingMarkerType.GraphicObject, graphicObjectMarker);

            var targetMarker = new TargetMenuItemViewModel();
            propertyMarkerContainer.Register(targetMarker);
            SupportedMarkerMenuTypes.Add(BindingMarkerType.Target, targetMarker);

            var alarmMarker = new AlarmMenuItemViewModel();
            propertyMarkerContainer.Register(alarmMarker);
            SupportedMarkerMenuTypes.Add(BindingMarkerType.Alarm, alarmMarker);

            var languageTableMarker = new LanguageTableTextMenuItemViewModel();
            propertyMarkerContainer.Register(languageTableMarker);
            SupportedMarkerMenuTypes.Add(BindingMarkerType.LanguageTable, languageTableMarker);

            var languageTableIdMarker = new LanguageTableIdMenuItemViewModel();
            propertyMarkerContainer.Register(languageTableIdMarker);
            SupportedMarkerMenuTypes.Add(BindingMarkerType.LanguageTableId, languageTableIdMarker);

            var recipeMarker = new RecipeMenuItemViewModel();
            propertyMarkerContainer.Register(recipeMarker);
            SupportedMarkerMenuTypes.Add(BindingMarkerType.Recipe, recipeMarker);

            // The two font markers receive the binding service from the container; every other
            // marker here is created without arguments.
            var fontSizeMarker = new FontSizeMenuItemViewModel(container.Resolve<IBindingService>());
            propertyMarkerContainer.Register(fontSizeMarker);
            SupportedMarkerMenuTypes.Add(BindingMarkerType.LanguageFontSize, fontSizeMarker);

            var fontTypeMarker = new FontTypeMenuItemViewModel(container.Resolve<IBindingService>());
            propertyMarkerContainer.Register(fontTypeMarker);
            SupportedMarkerMenuTypes.Add(BindingMarkerType.LanguageFontType, fontTypeMarker);
        }

        /// <summary>
        /// Both start as true, so structure rows are shown and the favorite command can execute
        /// until a caller sets them otherwise.
        /// </summary>
        private bool _isStructureVisible = true;
        private bool _isFavoriteEnabled = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractPropertyViewModel"/> class.
        /// Initializes a new instance of the <see cref="AbstractPropertyViewModel"/> class.
        /// </summary>
        /// <param name="property">The core property.</param>
        /// <param name="undoGroup">The undo redo group.</param>
        /// <param name="graphicObj">The graphic object.</param>
        /// <param name="focusManager">The focus manager.</param>
        /// <param name="factoryAggregator">The property factory providers.</param>
        /// <param name="targetService">The target service.</param>
        /// <param name="propertyMarkerContainer">The property marker container.</param>
        /// <param name="unityContainer">The unity container.</param>
        public AbstractPropertyViewModel(IProperty property, IUndoRedoGroup undoGroup, IPropertyObject graphicObj, IScreenFocusManager focusManager, IFactoryAggregator factoryAggregator, ITargetService targetService, IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer)
        {
            // Assigning through the Property setter hooks PropertyChanged and, for IPropertyExt,
            // the weak DefaultUpdate handler before any other member is set.
            Property = property;
            // Assigned again here so that it is null for a null property, because the Property
            // setter only updates it when the value is non-null.
            BindableProperty = property as IBindableProperty;
            UndoGroup = undoGroup;
            GraphicObject = graphicObj;
            FocusManager = focusManager;

            // The graphic object's default for this property. GetAccentBrush compares the current
            // value against it to choose the Reset or Constant brush, and it stays null when there
            // is no graphic object.
            DefaultProperty = graphicObj == null ? null : PropertyExtensions.DefaultOf(graphicObj, property);
            // The same target service instance is kept under both ExternalResourceAccessService
            // and TargetService.
            ExternalResourceAccessService = targetService;

            Factories = factoryAggregator;
            TargetService = targetService;
            PropertyMarkerContainer = propertyMarkerContainer;

            Root = graphicObj == null ? null : PropertyExtensions.Root(graphicObj);
            this.unityContainer = unityContainer;

            isPropertyVisible = true;
            isPropertyInputEnabled = true;
            // CanExecute reads IsFavoriteEnabled each time the command is queried, and the setter
            // of that property raises no notification.
            FavoriteChangedCommand = new DelegateCommand(
                   new Action(() => ChangeFavorite()),
                   () => IsFavoriteEnabled);

            // ErrorSource is the graphic object when it implements INotifyDataErrorInfo. Its error
            // changes are relayed so the view re-reads Data, and Dispose removes this
            // subscription.
            if (ErrorSource != null)
            {
                ErrorSource.ErrorsChanged += new EventHandler<DataErrorsChangedEventArgs>(ErrorSource_ErrorsChanged);
            }

            // A null container leaves the aggregator null, and every later publish is then
            // skipped.
            eventAggregator = unityContainer?.Resolve<IEventAggregator>();

            ShowDescriptionCommand = new DelegateCommand(ShowDescription);
            ValueUpdateCommand = new DelegateCommand<AutoCompleteArgs>(ValueUpdate);
            MoreButtonCommand = new DelegateCommand(openSelector);
            // Binding reads through BindableProperty, so it is null for an unbound or non-bindable
            // property, and no filter is chosen in that case.
            if (Binding != null)
            {
                // Writes the field directly, so no PropertyChanged is raised during construction.
                // GetFilterProperty needs unityContainer, which is assigned above.
                _currentFilter = GetFilterProperty(this.Binding.Type);
            }

            // Passes a replaced core property up the tree. When the argument has the same Name as
            // the wrapped property, it becomes the wrapped Property. The new Property's parent is
            // then handed to ParentViewModel, so the replacement climbs one level per call until a
            // level has no parent. The match is by Name alone.
            UpdateParent = (IProperty parentProperty) =>
            {
                if (Property.Name == parentProperty.Name)
                {
                    Property = parentProperty;
                }

                if (Property?.Parent != null)
                {
                    ParentViewModel?.UpdateParent(Property.Parent);
                }
            };
        }

        /// <summary>
        /// Handles the PropertyValueUpdateComplete event of the Property control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="args">The <see cref="PropertyValueChangedEventArgs"/> instance containing the event data.</param>
        protected virtual void UpdatePropertyHandler(object sender, PropertyValueChangedEventArgs args)
        {
            // Runs from the weak DefaultUpdate event. The replacement property is adopted through
            // the setter, which moves the subscriptions, and its parent is passed up so ancestor
            // view models wrap the matching new objects.
            Property = args.NewProperty;

            if (this.ParentViewModel != null)
            {
                if (Property?.Parent != null)
                {
                    ParentViewModel.UpdateParent?.Invoke(Property.Parent);
                }
            }
        }

        /// <summary>
        /// Looks up the registered marker item whose Name equals the current binding's Type and
        /// executes its Notified command with this view model. Property.Value is expected to be an
        /// IBinding, since binding.Type is read without a null check.
        /// </summary>
        private void openSelector()
        {
            var binding = this.Property.Value as IBinding;
            var menu = this.unityContainer.Resolve<IPropertyMarkerContainer>().Registers.Where(x => x.Name == binding.Type).FirstOrDefault();
            menu?.Notified.Execute(this); // execute only if the menu is registered
        }

        private void ShowDescription()
        {
            RaiseDescriptionChangedEvent(PropertyDescription);
        }

        /// <summary>
        /// Lightweight constructor. It sets no undo group, graphic object, factories, container or
        /// event aggregator, so UndoRedo records nothing, SetBinding returns early and events are
        /// not published.
        /// </summary>
        public AbstractPropertyViewModel(IProperty property, ITargetService targetService, IScreenFocusManager focusManager = null)
        {
            Property = property;
            TargetService = targetService;
            FocusManager = focusManager;
            FavoriteChangedCommand = new DelegateCommand(
                   new Action(() => ChangeFavorite()),
                   () => IsFavoriteEnabled);
        }

        /// <summary>
        /// Turns autocomplete text into a binding. Leading and trailing dots are trimmed and every
        /// "[undefined]" is removed, so "..Motor.Speed." becomes "Motor.Speed". The binding is
        /// rebuilt only when nothing is bound or the cleaned text differs from the current
        /// ElementName. The current binding type is used, or "Expression" when nothing is bound.
        /// args.Text must not be null.
        /// </summary>
        public virtual void ValueUpdate(AutoCompleteArgs args)
        {
            var updatedText = args.Text;
            updatedText = updatedText.Trim('.');
            updatedText = updatedText.Replace("[undefined]", string.Empty);

            if (this.Binding == null || this.Binding.ElementName != updatedText)
            {
                var bindingType = this.Binding != null ? this.Binding.Type : "Expression";
                var bindingValue = BindingHelper.GetBindingDictionary(bindingType, updatedText, this.Binding, TargetService, false);
                if (bindingValue != null)
                {
                    var binding = TargetService.BindingService.Create(bindingType, bindingValue);
                    SetBinding(binding);
                }
                else
                {
                    // The helper could not build a binding from the text, so the current binding
                    // is applied again. SetBinding then re-raises ElementName and the view can
                    // show the bound name again. With no binding, SetBinding does nothing.
                    SetBinding(this.Binding);
                }
            }
        }

        public DelegateCommand<AutoCompleteArgs> ValueUpdateCommand { get; set; }
        public DelegateCommand MoreButtonCommand { get; set; }

        /// <summary>
        /// Replaces CurrentFilter only when the binding type maps to a provider. An unknown type
        /// keeps the previous filter.
        /// </summary>
        public void SetFilterProperty(string bindingType)
        {
            var filterProvider = GetFilterProperty(bindingType);
            if (filterProvider != null)
            {
                CurrentFilter = filterProvider;
            }
        }

        /// <summary>
        /// The binding type string is parsed with Enum.TryParse as an IntellisenseFilterType, which
        /// is case-sensitive by default. The result is null when the name does not parse or when
        /// the factory's provider is not a FilterDataProvider.
        /// </summary>
        private FilterDataProvider GetFilterProperty(string bindingType)
        {
            var filterDataProviderFactory = this.unityContainer.Resolve<IFilterDataProviderFactory>();

            if (Enum.TryParse(bindingType, out IntellisenseFilterType filterDataProviderType))
            {
                return filterDataProviderFactory.GetFilterDataProvider(filterDataProviderType) as FilterDataProvider;
            }

            return null;
        }

        public FilterDataProvider CurrentFilter
        {
            get { return _currentFilter; }
            set { SetProperty(ref _currentFilter, value); }
        }
        public bool IsFavoriteEnabled
        {
            get
            {
                return _isFavoriteEnabled;
            }
            set
            {
                // Plain field update with no change notification, so bound views and command
                // CanExecute are not told about the change.
                if (_isFavoriteEnabled != value)
                {
                    _isFavoriteEnabled = value;
                }
            }
        }

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        public void AddError(ErrorIdentifier errorIdentifier)
        {
        }

        public event EventHandler<ErrorIdentifierArgs> NotifyError;

        public Func<IPropertyObject> GetPropertyObject { get; set; }

        public event PropertyChangedEventHandler PropertyModified { add { } remove { } }

        /// <summary>
        /// Gets or sets a binding to a property in the business logic of the application
        /// </summary>
        public IBinding Binding
        {
            get
            {
                // Goes through BindableProperty, so the result is null when the core property is
                // not bindable or holds no binding.
                return ((IBindableBaseProperty)BindableProperty)?.Binding;
            }
        }

        public virtual AbstractPropertyViewModel ParentViewModel { get; set; }

        private INotifyDataErrorInfo ErrorSource
        {
            get
            {
                return GraphicObject as INotifyDataErrorInfo;
            }
        }

        /// <summary>
        /// Changes the favorite.
        /// </summary>
        private void ChangeFavorite()
        {
            // ElementName is written before IsFavorite changes, because UIMetadata_PropertyChanged
            // reads it when IsFavorite is notified. It is empty for a top-level property and this
            // Name for a nested one. Removing a favorite always goes through, while adding one is
            // refused when FavoritesStore says the graphic object's type cannot take more.
            this.UIMetadata.ElementName = string.Empty;
            if (this.Parent != null)
            {
                this.UIMetadata.ElementName = this.Name;
            }

            if (this.UIMetadata.IsFavorite)
            {
                this.UIMetadata.IsFavorite = false;
            }
            else
            {
                if (FavoritesStore.Instance.CanAddFavorites(this.GraphicObject?.Type))
                {
                    this.UIMetadata.IsFavorite = true;
                }
            }
        }

        private void ErrorSource_ErrorsChanged(object sender, DataErrorsChangedEventArgs e)
        {
            HandleErrorChanged(e);
        }

        protected virtual void HandleErrorChanged(DataErrorsChangedEventArgs e)
        {
            // Data is re-notified only when the changed error name equals this property's full
            // name. The view then calls GetErrors with nameof(Data) to fetch the new messages.
            if (this.Property?.GetFullName() == e.PropertyName)
            {
                OnPropertyChanged(nameof(Data));
            }
        }

        /// <summary>
        /// Gets the Data being represented by the "Property".
        /// </summary>
        public virtual object Data { get; set; }

        public bool IsStructureVisible
        {
            get { return _isStructureVisible; }
            set { SetProperty(ref _isStructureVisible, value); }
        }

        /// <summary>
        /// Gets or sets the actual Parent or method delegate to update the parent
        /// </summary>
        public Action<IProperty> UpdateParent { get; set; }

        public bool AutoExpandStructProperty
        {
            get
            {
                return this.autoExpandStructProperty;
            }

            set
            {
                // Raises the notification on every assignment, even when the value is unchanged.
                this.autoExpandStructProperty = value;
                this.OnPropertyChanged("AutoExpandStructProperty");
            }
        }

        public virtual Brush AccentBrush
        {
            get
            {
                // With no registered markers the brush is DodgerBlue. When PropertyMarkerContainer
                // itself is null, the comparison is null == 0, which is false, so evaluation falls
                // through to the checks below.
                if (this.PropertyMarkerContainer?.Registers.Count() == 0)
                {
                    return Brushes.DodgerBlue;
                }

                // When bound, the brush comes from the binding type. Variable bindings flagged as
                // language-table bindings get the language table ID color. DataLogging and
                // Expression bindings take the Constant marker's brush. Every other type,
                // including a Variable binding without the flag, takes the brush of the marker
                // whose Type equals the binding type, or null if none matches.
                if (this.IsDataBound)
                {
                    if (Binding.Type == "Variable")
                    {
                        // The flag is read from the binding source's SourceValue dictionary and
                        // converted with the invariant culture, so a stored string "True" and a
                        // stored boolean true are both accepted.
                        if (Binding.Source.SourceValue.ContainsKey("IsLanguageTable") &&
                            Convert.ToBoolean(Binding.Source.SourceValue["IsLanguageTable"], CultureInfo.InvariantCulture))
                        {
                            return new SolidColorBrush(PropertyMarkerColorDefines.LanguageBindingTableIDMarkerColor);
                        }
                    }
                    else if (Binding.Type == "DataLogging" || Binding.Type == "Expression")
                    {
                        // First requires a registered marker with Type "Constant" and throws
                        // InvalidOperationException when there is none.
                        return this.PropertyMarkerContainer?.Registers.First(p => p.Type == "Constant")?.AccentBrush;
                    }

                    return this.PropertyMarkerContainer?.Registers.FirstOrDefault(p => p.Type == Binding.Type)?.AccentBrush;
                }

                // Unbound values are coloured by comparing them with the default value in
                // GetAccentBrush.
                return this.GetAccentBrush();
            }
        }

        public IEnumerable<IProperty> Children => Property.Children;

        /// <summary>
        /// Gets the path to the variable to which this property should bind to.
        /// The path is given relative to the current graphic object, nested
        /// path are possible. As separator the . operator is used.
        /// </summary>
        public string ElementName => Binding?.ElementName;

        /// <summary>
        /// Gets or sets the favorite changed command.
        /// </summary>
        public ICommand FavoriteChangedCommand { get; set; }

        /// <summary>
        /// Gets a value indicating whether there are errors associated with the property that's changed.
        /// </summary>
        public bool HasErrors
        {
            get
            {
                // Delegates to the graphic object. The result is false when there is no graphic
                // object or it does not implement INotifyDataErrorInfo.
                return (this.TargetObject as INotifyDataErrorInfo)?.HasErrors ?? false;
            }
        }

        public bool IsBinding
        {
            // Derived from the binding state; assignments are ignored.
            get { return IsDataBound || IsBindingChildren; }
            set
            {
            }
        }

        public virtual bool IsBindingChildren
        {
            // The base class never reports bound children. Subclasses that hold children override
            // this.
            get { return false; }
            set
            {
            }
        }

        public bool IsBindingSource
        {
            get
            {
                // Missing metadata is treated as allowing binding, both here and in
                // IsBindingTarget below.
                if (UIMetadata == null)
                {
                    return true;
                }

                return UIMetadata.IsBindingSource;
            }
        }

        public bool IsBindingTarget
        {
            get
            {
                if (UIMetadata == null)
                {
                    return true;
                }

                return UIMetadata.IsBindingTarget;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is checked.
        /// </summary>
        public bool IsChecked
        {
            get
            {
                return _isChecked;
            }

            set
            {
                SetProperty(ref _isChecked, value);
            }
        }

        public Visibility IsConverterAdded
        {
            get
            {
                // Visible only when the property is bound and its binding carries a converter
                // source.
                if (!this.IsDataBound || this.Binding?.ConverterSource == null)
                {
                    return Visibility.Collapsed;
                }

                return Visibility.Visible;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the property has a binding object
        /// </summary>
        public bool IsDataBound => Binding != null;

        public virtual bool IsDefault
        {
            // Reads and writes the core property's flag directly, with no undo entry and no
            // notification from this class.
            get { return Property.IsDefault; }
            set { Property.IsDefault = value; }
        }

        public virtual bool IsListProperty => false;

        /// <summary>
        /// Gets or sets a value indicating whether  property is enabled.
        /// </summary>
        public bool IsPropertyInputEnabled
        {
            get { return this.isPropertyInputEnabled; }

            set { SetProperty(ref isPropertyInputEnabled, value); }
        }

        public virtual bool IsPropertyVisible
        {
            get { return this.isPropertyVisible; }

            set { SetProperty(ref isPropertyVisible, value); }
        }

        /// <summary>
        /// Determins if the parameter is set by predefined default parameters.
        /// This attribute is used in StructListPropertyViewModel to invoke the InitializeListItems method
        /// after value changed
        /// </summary>
        public bool IsValueChangedFromPropertyInspector { get; set; }

        public virtual string Name => Property.Name;

        public virtual string PropertyDisplayName
        {
            get
            {
                // Recomputed on every read. The setter ignores its value and only raises the
                // notification, so assigning anything makes the view fetch fresh localized text.
                return GetPropertyText();
            }
            set
            {
                this.OnPropertyChanged(nameof(PropertyDisplayName));
            }
        }

        public string PropertyDescription
        {
            get
            {
                // Same pattern as PropertyDisplayName: the getter recomputes the text and the
                // setter only notifies.
                return GetDescriptionText();
            }
            set
            {
                this.OnPropertyChanged(nameof(PropertyDescription));
            }
        }

        public virtual void OnLocalizationChanged()
        {
            // These assignments only raise notifications. The freshly computed description is then
            // published on the event aggregator for listeners such as a description pane.
            PropertyDisplayName = GetPropertyText();
            PropertyDescription = GetDescriptionText();
            RaiseDescriptionChangedEvent(PropertyDescription);
        }

        protected string GetPropertyText()
        {
            // Side effect: every supported marker item refreshes its own display name each time
            // the label is computed.
            SupportedBindingMarkerTypes.ForEach(x => x.UpdateDisplayName());

            // Without a resource key the label is the text given to SetDisplayText when it is not
            // blank, or else Name.
            if (this.UIMetadata?.PropertyResourceKey == null)
            {
                if (!string.IsNullOrWhiteSpace(_propertyDisplayText))
                {
                    return _propertyDisplayText;
                }
                else
                {
                    return this.Name;
                }
            }

            // The metadata's localization type is converted to this enum through its string form,
            // and DesignTime is used when it is null. Enum.Parse throws if that string is neither
            // a member name nor a number.
            var locType = this.UIMetadata?.LocalizationType == null ? (int)LocalizationType.DesignTime : (int)(LocalizationType)Enum.Parse(typeof(LocalizationType), this.UIMetadata?.LocalizationType.ToString());
            var locPath = this.UIMetadata?.LocalizationResourcePath;
            var locKey = this.UIMetadata?.PropertyResourceKey;
            string locPreference = LocalizationFactory.GetLocalizedValue((LocalizationType)locType, locPath, locKey);

            // Only a null lookup triggers the brand-specific retry; an empty or blank result falls
            // through to the precedence below.
            if (locPreference == null)
            {
                var envService = (ResourceHelper.GetResource("IocContainer") as IUnityContainer)?.Resolve<IApplicationEnvService>();
                // The brand-specific key is the base key, an underscore and the upper-cased brand.
                // If Brand were Alpha, the key "Size" becomes "Size_ALPHA". When the environment
                // service cannot be resolved, the suffix is empty and the key becomes "Size_".
                locKey = this.UIMetadata?.PropertyResourceKey + "_" + envService?.Brand.ToString().ToUpperInvariant();

                // The retry always uses the DesignTime localization type, whatever type the
                // metadata named.
                locPreference = LocalizationFactory.GetLocalizedValue((LocalizationType)(int)LocalizationType.DesignTime, this.UIMetadata?.LocalizationResourcePath, locKey);
            }

            // Precedence: a non-blank localized string first, then non-blank display text from
            // SetDisplayText, then Name.
            string result = this.Name;
            if (!string.IsNullOrWhiteSpace(locPreference))
            {
                result = locPreference;
            }
            else if (!string.IsNullOrWhiteSpace(_propertyDisplayText))
            {
                result = _propertyDisplayText;
            }

            return result;
        }

        private string GetDescriptionText()
        {
            // The generic fallback text is looked up under the fixed key PI_DES_NOT_AVAILABLE on
            // every call, even when a specific description is later found.
            string propDescrPreference = LocalizationFactory.GetLocalizedValue((LocalizationType)(int)LocalizationType.DesignTime, this.UIMetadata?.LocalizationResourcePath, "PI_DES_NOT_AVAILABLE");

            // Without a description key the result is the text given to SetDescriptionText when it
            // is not blank, or else the generic fallback.
            if (this.UIMetadata?.PropertyDescriptionKey == null)
            {
                if (!string.IsNullOrWhiteSpace(_propertyDescriptionText))
                {
                    return _propertyDescriptionText;
                }
                else
                {
                    return propDescrPreference;
                }
            }

            string propDescrKeyPreference = LocalizationFactory.GetLocalizedValue((LocalizationType)(int)LocalizationType.DesignTime, this.UIMetadata?.LocalizationResourcePath, this.UIMetadata?.PropertyDescriptionKey);

            // As for the label, only a null lookup triggers the retry, which uses the description
            // key with an underscore and the upper-cased brand appended.
            if (propDescrKeyPreference == null)
            {
                var envService = (ResourceHelper.GetResource("IocContainer") as IUnityContainer)?.Resolve<IApplicationEnvService>();
                string multiBrandPropDescrKey = this.UIMetadata?.PropertyDescriptionKey + "_" + envService?.Brand.ToString().ToUpperInvariant();

                propDescrKeyPreference = LocalizationFactory.GetLocalizedValue((LocalizationType)(int)LocalizationType.DesignTime, this.UIMetadata?.LocalizationResourcePath, multiBrandPropDescrKey);
            }

            // Precedence: the non-blank localized description first, then non-blank text from
            // SetDescriptionText, then the generic fallback.
            string result = propDescrPreference;
            if (!string.IsNullOrWhiteSpace(propDescrKeyPreference))
            {
                result = propDescrKeyPreference;
            }
            else if (!string.IsNullOrWhiteSpace(_propertyDescriptionText))
            {
                result = _propertyDescriptionText;
            }

            return result;
        }

        public void SetDisplayText(string text)
        {
            // The stored text is shown only when no resource key is set or localization returns
            // blank text, so with a working key this call has no visible effect.
            _propertyDisplayText = text;
            this.OnPropertyChanged(nameof(PropertyDisplayName));
        }

        public void SetDescriptionText(string text)
        {
            _propertyDescriptionText = text;
            this.OnPropertyChanged(nameof(PropertyDescription));
        }

        public virtual IProperty Parent
        {
            // Reads and writes the core property's parent directly. The UpdateParent chain that
            // follows a replaced property is not involved.
            get { return Property.Parent; }
            set { Property.Parent = value; }
        }

        public string FavoriteToolTip
        {
            get
            {
                // UIMetadata must be set. The tooltip offers removal when the property is a
                // favorite, warns about the limit when the graphic object's type cannot take more,
                // and otherwise offers adding.
                if (this.UIMetadata.IsFavorite)
                {
                    return LocExtension.GetLocalizedValue<string>($"{Constants.Localization.PropertyInspectorLocalizationAssembly}{nameof(DomainConstants.GRID_TOOL_TIP_REMOVE_FROM_FAVORITE)}");
                }

                if (this.GraphicObject != null)
                {
                    if (!FavoritesStore.Instance.CanAddFavorites(this.GraphicObject?.Type))
                    {
                        return LocExtension.GetLocalizedValue<string>($"{Constants.Localization.PropertyInspectorLocalizationAssembly}{nameof(DomainConstants.GRID_TOOL_TIP_FAVORITE_MAX_LIMIT)}");
                    }
                }

                return LocExtension.GetLocalizedValue<string>($"{Constants.Localization.PropertyInspectorLocalizationAssembly}{nameof(DomainConstants.GRID_TOOL_TIP_ADD_TO_FAVORITE)}");
            }
        }

        public IList<IPropertyMarkerMenuItem> SupportedBindingMarkerTypes
        {
            get
            {
                // Builds a new list on every read, but its items are the shared static marker
                // objects.
                return GetSupportedBindingMarkerTypes();
            }
        }

        public IPropertyObject TargetObject => GraphicObject;

        public virtual string Type
        {
            get { return Property.Type; }
            set { Property.Type = value; }
        }

        public virtual PropertyInspectorMetadata UIMetadata
        {
            get
            {
                return uiMetadata;
            }

            set
            {
                // The handler is removed before it is added, so assigning the same metadata twice
                // leaves one subscription. No PropertyChanged is raised for UIMetadata.
                uiMetadata = value;
                if (value != null)
                {
                    UIMetadata.PropertyChanged -= UIMetadata_PropertyChanged;
                    UIMetadata.PropertyChanged += UIMetadata_PropertyChanged;
                }
            }
        }

        public IProperty TargetProperty => Property;

        /// <summary>
        /// Gets the value of the property from the core property
        /// </summary>
        public virtual IPropertyValue Value
        {
            // Reads through to the current core property, which can be a different object after a
            // CheckAndClone replacement.
            get { return Property.Value; }

            set
            {
                // Order matters. Undo is recorded first, using the old value read through the
                // getter. UpdatePropertyAndValue may then replace Property through CheckAndClone,
                // and the value is finally written to whichever core property is current. On the
                // undo group path, merge and redoOnPushed are passed as false to Push.
                UndoRedo(Value, value, false, false);
                UpdatePropertyAndValue(value);
                this.Property.Value = value;
            }
        }

        protected void RefreshDefaultProperties()
        {
            // Asks the graphic object's property collection to recompute its defaults. Nothing
            // happens when there is no target object.
            TargetObject?.Properties.RefreshDefaults();
        }

        protected virtual void UpdatePropertyAndValue(IPropertyValue newValue = null)
        {
            // Subclasses override this to run extra work when the value changes; the base only
            // handles a replacement of the core property.
            UpdatePropertyAndParent(newValue);
        }

        /// <summary>
        /// Changes the way the property is being represented after the value is changed.
        /// </summary>
        /// <param name="newValue">The new value.</param>
        protected void UpdatePropertyAndParent(IPropertyValue newValue)
        {
            // Property must be non-null, because CheckAndClone is read before the null test.
            // Without CheckAndClone, defaults are refreshed and Property is kept. Otherwise
            // CheckAndClone(old, newValue) supplies the replacement, which is adopted and whose
            // parent is passed up the chain. newValue may be null, as SetBinding passes.
            var value = this.Property;

            if (value.CheckAndClone == null)
            {
                RefreshDefaultProperties();
            }

            if (value != null && value.CheckAndClone != null)
            {
                var newProp = value.CheckAndClone(value, newValue);
                this.Property = newProp;

                if (ParentViewModel != null)
                {
                    if (Property?.Parent != null)
                    {
                        ParentViewModel.UpdateParent?.Invoke(Property.Parent);
                    }
                }
            }
        }

        /// <summary>
        /// Present only when the core property implements IWatermarkForProperty; otherwise it is
        /// null.
        /// </summary>
        public object Watermark => (Property as IWatermarkForProperty)?.Watermark;

        protected IBindableProperty BindableProperty { get; private set; }

        /// <summary>
        /// Gets the original property from the default dictionary.
        /// </summary>
        protected IProperty DefaultProperty { get; }

        protected ITargetService ExternalResourceAccessService { get; private set; }

        protected IFactoryAggregator Factories { get; private set; }

        /// <summary>
        /// Gets the Focus manager of the screendesign
        /// </summary>
        protected IScreenFocusManager FocusManager { get; private set; }

        /// <summary>
        /// Gets the graphic object.
        /// IGraphicObject graphicObject
        /// </summary>
        protected IPropertyObject GraphicObject
        {
            get;

            private set;
        }

        protected IProperty Property
        {
            get
            {
                return _property;
            }

            set
            {
                // The old property must be detached before the field is overwritten, since
                // RemoveHandler reads _property.
                if (_property != null)
                {
                    RemoveHandler();
                    _property.PropertyChanged -= OnPropertyChanged;
                }

                if (value != null)
                {
                    AddHandler(value);
                    value.PropertyChanged += OnPropertyChanged;
                    // BindableProperty follows the new core property here, but it is not cleared
                    // when null is assigned.
                    BindableProperty = value as IBindableProperty;
                }

                _property = value;
            }
        }

        private void RemoveHandler()
        {
            // The weak event manager lets the core property raise DefaultUpdate without holding
            // this view model alive.
            if (_property is IPropertyExt bindingProperty)
            {
                WeakEventManager<IPropertyExt, PropertyValueChangedEventArgs>.RemoveHandler(bindingProperty, nameof(IPropertyExt.DefaultUpdate), this.UpdatePropertyHandler);
            }
        }

        private void AddHandler(IProperty value)
        {
            if (value is IPropertyExt bindingProperty)
            {
                WeakEventManager<IPropertyExt, PropertyValueChangedEventArgs>.AddHandler(bindingProperty, nameof(IPropertyExt.DefaultUpdate), this.UpdatePropertyHandler);
            }
        }

        protected IPropertyMarkerContainer PropertyMarkerContainer { get; set; }

        /// <summary>
        /// Gets the root.
        /// </summary>
        protected IPropertyObject Root { get; private set; }

        /// <summary>
        /// Gets the external resource accessor.
        /// </summary>
        protected ITargetService TargetService { get; private set; }

        /// <summary>
        /// Gets the undo group.
        /// </summary>
        protected IUndoRedoGroup UndoGroup { get; private set; }

        public Bindable Bindable { get; set; }

        public bool Hidden { get; set; }

        /// <summary>
        /// Gets the unity container. 
        /// This property can be used from the inheriting
        /// class to access the unity container.
        /// </summary>
        protected IUnityContainer UnityContainer
        {
            get { return unityContainer; }
        }

        protected IEventAggregator EventAggregator
        {
            get { return eventAggregator; }
        }

        /// <summary>
        /// This view model's own delegate. UpdatePropertyAndParent uses the core property's
        /// CheckAndClone instead.
        /// </summary>
        public Func<IProperty, IPropertyValue, IProperty> CheckAndClone { get; set; }

        public void Add(IProperty item)
        {
        }

        public void ClearBinding()
        {
            // Reverts the value to the binding's FallbackValue through the Value setter, so the
            // change is recorded for undo and passes through CheckAndClone. Nothing happens when
            // the property is unbound.
            if (IsDataBound)
            {
                Value = Binding.FallbackValue;
            }
        }

        /// <summary>
        /// Prepares the change to be made revertable.
        /// </summary>
        /// <param name="oldValue">The older value.</param>
        /// <param name="newValue">The new value.</param>
        /// <param name="merge">if set to <c>true</c> [merge].</param>
        protected virtual void UndoRedo(IPropertyValue oldValue, IPropertyValue newValue, bool merge = false, bool redoOnPushed = true)
        {
            // Nothing is recorded without an undo group. When the focus manager has an
            // UpdateUndoStack callback, it takes precedence and receives the raw values. Otherwise
            // a command is built from UndoRedoHelper value data and pushed with the given merge
            // and redoOnPushed flags.
            if (UndoGroup != null)
            {
                if (FocusManager?.UpdateUndoStack != null)
                {
                    FocusManager.UpdateUndoStack(GraphicObject, Property?.GetFullName(), oldValue, newValue);
                }
                else
                {
                    var cmd = new CommonUpdatePropertyCommand(GraphicObject, Property, Property?.GetFullName(), UndoRedoHelper.GetValueData(oldValue), UndoRedoHelper.GetValueData(newValue), FocusManager);
                    UndoGroup.Push(cmd, merge, redoOnPushed);
                }
            }
        }

        public IProperty Clone()
        {
            // Creates a new view model through the factory, passing the same core property,
            // services and metadata that this view model holds.
            return PropertyViewModelExtensions.CreateViewModel(Property, UndoGroup, GraphicObject, FocusManager, Factories, TargetService, PropertyMarkerContainer, unityContainer, UIMetadata);
        }

        public void Dispose()
        {
            // Standard dispose pattern: the managed cleanup runs in Dispose(true), and
            // finalization is suppressed.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public string FindParent(AbstractPropertyViewModel root)
        {
            // Builds a path from the argument, not from this instance. It recurses to the top
            // ParentViewModel and joins names with "-", so for the chain Motor > Axis > Speed,
            // passing Speed gives "Motor-Axis-Speed". FindChildProperty uses the result as a
            // favorite key.
            string path = string.Empty;
            if (root.ParentViewModel != null)
            {
                path = this.FindParent(root.ParentViewModel) + "-" + root.Name;
            }
            else
            {
                path = root.Name;
            }

            return path;
        }

        private Brush GetAccentBrush()
        {
            // Without a default value the property is coloured as Constant.
            if (DefaultProperty == null)
            {
                return PropertyMarkerContainer?.Registers.First(p => p.Type == "Constant")?.AccentBrush;
            }

            if (DefaultProperty.Value.IsSame(Property.Value))
            {
                return PropertyMarkerContainer?.Registers.First(p => p.Type == "Reset")?.AccentBrush;
            }

            // An enum value counts as default when the default is stored as a plain integer with
            // the same number; for example, enum value 2 against an int default of 2 gives the
            // Reset brush.
            if (Property.Value is EnumValue enumValue && DefaultProperty.Value is IntValue intValue && intValue.Value == enumValue.Value)
            {
                return PropertyMarkerContainer?.Registers.First(p => p.Type == "Reset")?.AccentBrush;
            }

            // Any non-default value gets the Constant brush. These First calls require Reset and
            // Constant markers to be registered.
            return PropertyMarkerContainer?.Registers.First(p => p.Type == "Constant")?.AccentBrush;
        }

        public virtual IEnumerable GetErrors(string propertyName)
        {
            // Errors are only served for Data. Other names return null, which the binding engine
            // treats as having no errors.
            if (Equals(propertyName, nameof(Data)))
            {
                // The aggregate places each later name in front of the accumulated path, so the
                // sequence order is reversed: [Speed, Motor, Root] becomes "Root.Motor.Speed".
                // TrimStart then drops leading dots, such as those produced by an empty name.
                string fullPath = Property.AncestorsAndSelf().Select(x => x.Name).Aggregate((s, ss) => ss + "." + s).TrimStart(".".ToCharArray());
                return (TargetObject as INotifyDataErrorInfo).GetErrors(fullPath);
            }

            return null;
        }

        public virtual IDictionary<string, object> GetSaveDictionary()
        {
            // Serialization is passed straight to the core property.
            return this.Property.GetSaveDictionary();
        }

        public virtual int IndexOf(IListPropertyInfo viewModel)
        {
            // The base class is not part of a list and returns -1; list view models override this.
            return -1;
        }

        /// <summary>
        /// Clears the conditional properties.
        /// </summary>
        /// <param name="conditionParticipantList">The condition participant list.</param>
        public void ClearConditionalProperties(IList<IConditionParticipant> conditionParticipantList)
        {
            // Runs only when there is no target object or the target is an IGraphicModel.
            if (this.TargetObject != null && !(this.TargetObject is IGraphicModel))
            {
                return;
            }

            // Core properties of hidden participants are set back to their defaults, and each
            // change is collected as an undo command.
            if (conditionParticipantList != null && conditionParticipantList.Count > 0)
            {
                List<UndoableCommand> undoableCommands = new List<UndoableCommand>();
                foreach (var conditionParticipant in conditionParticipantList)
                {
                    if (!(conditionParticipant is AbstractPropertyViewModel child))
                    {
                        // Stops the whole walk at the first participant that is not a property
                        // view model, so later participants are not visited.
                        break;
                    }

                    if (!child.IsPropertyVisible)
                    {
                        // The core property is located in the graphic object by splitting the
                        // participant's dotted full name into path segments.
                        var pObject = this.TargetObject?.Properties?.GetProperty(child.Property.GetFullName().Split('.'));
                        if (pObject != null)
                        {
                            if (pObject.Children != null && pObject.Children.Any())
                            {
                                this.ClearChildrenConditionalProperties(pObject, undoableCommands);
                            }
                            else
                            {
                                var cmd = this.SetPropertyValue(pObject);
                                if (cmd != null)
                                {
                                    undoableCommands.Add(cmd);
                                }
                            }
                        }
                    }
                }

                // When commands were collected and the top of the active undo stack is an
                // ExtendedUndoableCommand, that command is popped. It is combined with the cleared
                // values into one composite that keeps its description, so one undo reverts the
                // triggering edit and the cleared values together.
                if (undoableCommands.Any())
                {
                    if (UndoGroup.ActiveUndoStack.Peek() is ExtendedUndoableCommand extendedUndoableCommand)
                    {
                        UndoGroup.ActiveUndoStack.Pop();
                        undoableCommands.Add(extendedUndoableCommand);
                        var compositeCommand = new BRASANO.MiviTia.GraphicsDrawing.CompositeCommand(undoableCommands, FocusManager);
                        compositeCommand.Description = extendedUndoableCommand.Description;
                        UndoGroup.Push(compositeCommand, false, true);
                    }
                }
            }
        }

        private void ClearChildrenConditionalProperties(IProperty property, ICollection<UndoableCommand> undoableCommands)
        {
            // Visits every descendant depth-first. Intermediate nodes are offered for reset as
            // well as leaves.
            foreach (var child in property.Children)
            {
                var cmd = this.SetPropertyValue(child);
                if (cmd != null)
                {
                    undoableCommands.Add(cmd);
                }

                if (child.Children != null && child.Children.Any())
                {
                    this.ClearChildrenConditionalProperties(child, undoableCommands);
                }
            }
        }

        private CommonUpdatePropertyCommand SetPropertyValue(IProperty property)
        {
            var defaultProperty = this.TargetObject.DefaultOf(property);
            // Resets only values that differ from the default and are currently bindings, so
            // constant values are left alone even when they differ.
            if (defaultProperty != null && !property.Value.Equals(defaultProperty.Value) && property.Value is IBinding)
            {
                var oldValue = property.Value?.Clone();
                var newValue = defaultProperty.Value?.Clone();
                // Writes a clone of the default straight to the core property, bypassing the Value
                // setter, its undo recording and CheckAndClone. The returned command is pushed by
                // the caller.
                property.Value = newValue;
                var cmd = new CommonUpdatePropertyCommand(this.GraphicObject, property, property.GetFullName(), UndoRedoHelper.GetValueData(oldValue), UndoRedoHelper.GetValueData(newValue), this.FocusManager);
                return cmd;
            }

            return null;
        }

        public virtual void Reset()
        {
            // TargetObject and Property must be set. The default is written as a clone through the
            // Value setter, which records undo, and UpdatePropertyAndValue then runs again with
            // the default value itself.
            var defaultProperty = this.TargetObject.DefaultOf(this.Property);
            if (defaultProperty != null)
            {
                var clone = defaultProperty.Value?.Clone();
                this.Value = defaultProperty.Value?.Clone();

                //If resetting is to mean: Just replacing the current value of a property
                //   with the default value for this Property,
                //   Then we need to replace the Value.
                this.UpdatePropertyAndValue(defaultProperty.Value);
            }

            // This calls the virtual two-argument OnPropertyChanged, which also refreshes
            // AccentBrush, IsDataBound and IsConverterAdded. An Information-level entry with empty
            // text is then added, and the graphic object re-validates this property by full name.
            OnPropertyChanged(this.Property, new PropertyChangedEventArgs(this.Property.Name));
            (this.Property as IBindableProperty)?.AddError(new ErrorIdentifier(ErrorLevels.Information, string.Empty));
            (this.TargetObject as IModelValidate)?.Validate(this.Property.GetFullName());
        }

        /// <summary>
        /// Sets the binding.
        /// </summary>
        /// <param name="binding">The binding to be changed.</param>
        public virtual void SetBinding(IBinding binding)
        {
            // Requires factories and a non-null binding, so view models from the short constructor
            // ignore the call.
            if (Factories != null && binding != null)
            {
                if (UndoGroup != null)
                {
                    IPropertyValue oldValue = Value?.Clone();

                    // Skipped when the current value already equals the binding. Otherwise any
                    // CheckAndClone replacement happens first with a null value, then the binding
                    // is written to the current core property, and undo records the old clone
                    // against the new value.
                    if (!(Value?.Equals(binding) ?? false))
                    {
                        UpdatePropertyAndValue(null);
                        Property.Value = binding;
                        this.UndoRedo(oldValue, this.Value, false, false);
                    }
                }
                else
                {
                    // Without an undo group the Value setter does the write; its UndoRedo call
                    // returns early because there is no group.
                    this.Value = binding;
                }

                // Binding is read back through BindableProperty, so the core property must be
                // bindable here.
                this.SetFilterProperty(this.Binding.Type);
                OnPropertyChanged(nameof(ElementName));
            }
        }

        public void Synchronize(ITargetService accessor, IPropertyObject root)
        {
            (this.BindableProperty as IBindableBaseProperty)?.Synchronize(accessor, root);
        }

        public void UIMetadata_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only IsFavorite changes matter. This handler is attached to this view model's own
            // metadata and, through BuildChildItems, to its children's metadata.
            if (e.PropertyName != "IsFavorite")
            {
                return;
            }

            string elementName = (sender as PropertyInspectorMetadata).ElementName;
            // A change is handled only when ElementName is empty or equals this view model's Name;
            // other handlers listening to the same metadata return here.
            if (!string.IsNullOrEmpty(elementName) && elementName != Name)
            {
                return;
            }

            bool isChecked = (sender as PropertyInspectorMetadata).IsFavorite;

            // The favorite key is built before the graphic object check below, so
            // FindChildProperty runs even when the method then returns.
            var favProperty = FindChildProperty(elementName);

            var favProperties = FavoritesStore.Instance.GetFavoritesList();
            var favMaxCount = FavoritesStore.Instance.GetFavoritesMaxCountList();

            if (this.GraphicObject == null || this.GraphicObject.Type == null)
            {
                return;
            }

            // FavoritesStore keeps two dictionaries keyed by the graphic object's type: the list
            // of favorite keys and a stored count. A missing count entry starts at 0.
            if (favProperties.ContainsKey(this.GraphicObject.Type))
            {
                var favList = favProperties[this.GraphicObject.Type] as List<object>;
                if (!favMaxCount.ContainsKey(this.GraphicObject.Type))
                {
                    favMaxCount.Add(this.GraphicObject.Type, 0);
                }

                // The count is stored as an object and parsed from its string form; a boxed 3
                // becomes "3" and then 3.
                int count = int.Parse(favMaxCount[this.GraphicObject.Type].ToString(), CultureInfo.CurrentCulture);
                if (isChecked && !string.IsNullOrEmpty(favProperty) && !favList.Contains(favProperty))
                {
                    // When adding, the count is updated before the list, so the struct-list match
                    // check in UpdateFavCount sees the list without the new key. The first member
                    // of a struct-list column raises the count, and later ones do not.
                    favMaxCount[this.GraphicObject.Type] = UpdateFavCount(count, favList, true);
                    if (CanUpdateStructListProperty(favList, true))
                    {
                        favList.Add(favProperty);
                    }
                }
                else if (!isChecked && !string.IsNullOrEmpty(favProperty) && favList.Contains(favProperty))
                {
                    // Removing the only remaining key removes the type from both dictionaries
                    // instead of leaving an empty list.
                    if (favList.Count == 1)
                    {
                        favProperties.Remove(this.GraphicObject.Type);
                        favMaxCount.Remove(this.GraphicObject.Type);
                    }
                    else
                    {
                        if (CanUpdateStructListProperty(favList, false))
                        {
                            favList.Remove(favProperty);
                        }

                        // When removing, the count is updated after the list, so for struct-list
                        // members it drops only once no other key of that member remains.
                        favMaxCount[this.GraphicObject.Type] = UpdateFavCount(count, favList, false);
                    }
                }
            }
            else if (isChecked)
            {
                // The first favorite for a type creates a one-key list and a count of 1.
                favProperties.Add(this.GraphicObject.Type, new List<object>() { favProperty });
                favMaxCount.Add(this.GraphicObject.Type, 1);
            }

            // The store is saved after every handled toggle, including toggles that made no
            // change.
            FavoritesStore.Instance.SaveFavorites();

            int category = this.UIMetadata.CategoryID;
            // A category of 0 means unset, so the nearest ancestor with a non-zero category is
            // used, or 0 if there is none.
            if (category == 0)
            {
                category = GetValidCategoryID(ParentViewModel);
            }

            // Listeners receive the category, this property's Name, the new IsFavorite state and
            // the favorite key.
            var favoriteChangedEventArgs = new FavoriteChangedEventArgs { Category = category, PropertyName = nameof(IPropertyMetaData.IsFavorite), PropertyType = Name, Value = (sender as PropertyInspectorMetadata).IsFavorite, ElementName = favProperty };
            this.RaiseFavoriteChangedEvent(favoriteChangedEventArgs);
        }

        private int UpdateFavCount(int favCount, List<object> favProperties, bool addFavorite)
        {
            // For properties whose topmost ancestor is a StructListPropertyViewModel, keys of the
            // same member in different list items count once. A match is any stored key that
            // starts with the ancestor's name and ends with "-" plus this Name. With
            // "Rows-Item1-Speed" stored, adding "Rows-Item2-Speed" leaves the count unchanged.
            var structListProp = this.FindHighestParent(this);
            if (structListProp is StructListPropertyViewModel)
            {
                var propertyName = "-" + this.Name;
                bool matchFound = favProperties.Any(x => x.ToString().EndsWith(propertyName, StringComparison.Ordinal)
                    && x.ToString().StartsWith(structListProp.Name, StringComparison.Ordinal));

                if (!matchFound && addFavorite)
                {
                    favCount++;
                }
                else if (!matchFound && !addFavorite)
                {
                    favCount--;
                }
            }
            else
            {
                // Every other property moves the count by exactly one per add or remove.
                favCount = addFavorite ? favCount + 1 : favCount - 1;
            }

            return favCount;
        }

        private bool CanUpdateStructListProperty(List<object> favProperties, bool addFavorite)
        {
            // For struct-list members, a key is added only when no key of the same member exists
            // and removed only when one does. Every other property may always be updated.
            var structListProp = this.FindHighestParent(this);
            if (structListProp is StructListPropertyViewModel)
            {
                var propertyName = "-" + this.Name;
                bool matchFound = favProperties.Any(x => x.ToString().EndsWith(propertyName, StringComparison.Ordinal)
                    && x.ToString().StartsWith(structListProp.Name, StringComparison.Ordinal));

                if (!matchFound && addFavorite)
                {
                    return true;
                }
                else if (matchFound && !addFavorite)
                {
                    return true;
                }
            }
            else
            {
                return true;
            }

            return false;
        }

        private AbstractPropertyViewModel FindHighestParent(AbstractPropertyViewModel propertyVM)
        {
            // The loop body returns on its first pass, so this is plain recursion to the topmost
            // ParentViewModel. It returns the argument itself when the argument has no parent.
            while (propertyVM.ParentViewModel != null)
            {
                return this.FindHighestParent(propertyVM.ParentViewModel);
            }

            return propertyVM;
        }

        private int GetValidCategoryID(AbstractPropertyViewModel parent)
        {
            while (parent != null)
            {
                // Each visited ancestor must have UIMetadata set, since CategoryID is read without
                // a null check.
                if (parent.UIMetadata.CategoryID != 0)
                {
                    return parent.UIMetadata.CategoryID;
                }

                parent = parent.ParentViewModel;
            }

            return 0;
        }

        /// <summary>
        ///  Updates the target value with bindings of property
        /// </summary>
        public void UpdateSource()
        {
            (this.BindableProperty as IBindableBaseProperty)?.UpdateSource();
        }

        public void Validate()
        {
            if (GraphicObject is IValidate)
            {
                ((IValidate)GraphicObject).GetErrors();
            }
        }

        protected static string ModifiedName(IProperty prop)
        {
            // Top-level properties keep their own name. Otherwise the result is "P_" plus the
            // parent's name, or the grandparent's name when the grandparent is a StructList: Speed
            // under Motor gives "P_Motor".
            if (prop.Parent == null)
            {
                return prop.Name;
            }

            if (prop.Parent?.Parent?.Type == "StructList")
            {
                return "P_" + prop.Parent.Parent.Name;
            }

            return "P_" + prop.Parent.Name;
        }

        protected AbstractPropertyViewModel BuildChildItems(IProperty property, IUndoRedoGroup undoGroup, IPropertyObject graphicObj,
                                               IScreenFocusManager focusManager, IFactoryAggregator factoryAggregator, ITargetService targetService,
                                               IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer container, PropertyInspectorMetadata rootMetadata = null)
        {
            // The child is built with this view model's undo group, graphic object, focus manager,
            // factories, target service and marker container; only the container and rootMetadata
            // come from the arguments.
            var childPropVM = PropertyViewModelExtensions.CreateViewModel(property, this.UndoGroup, this.GraphicObject, this.FocusManager, this.Factories, this.TargetService, this.PropertyMarkerContainer, container, rootMetadata);
            if (childPropVM.UIMetadata == null)
            {
                // A child without its own metadata inherits rootMetadata together with its default
                // input-enabled and visible flags. When there is no root metadata, it gets a new
                // empty PropertyInspectorMetadata.
                if (rootMetadata != null)
                {
                    childPropVM.UIMetadata = rootMetadata;
                    childPropVM.IsPropertyInputEnabled = rootMetadata.IsPropertyInputEnabledDefaultValue;
                    childPropVM.IsPropertyVisible = rootMetadata.IsPropertyVisibleDefaultValue;
                }
                else
                {
                    childPropVM.UIMetadata = new PropertyInspectorMetadata();
                }
            }

            // This parent's favorite handler listens to the child's metadata. The removal before
            // the add keeps a single subscription if the same metadata is wired again.
            childPropVM.UIMetadata.PropertyChanged -= UIMetadata_PropertyChanged;
            childPropVM.UIMetadata.PropertyChanged += UIMetadata_PropertyChanged;

            return childPropVM;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                WeakEventManager<IPropertyExt, PropertyValueChangedEventArgs>.RemoveHandler(this.Property as IPropertyExt, nameof(IPropertyExt.DefaultUpdate), this.UpdatePropertyHandler);
                if (Property != null)
                {
                    Property.PropertyChanged -= OnPropertyChanged;
                }

                // Must run before GraphicObject is cleared below, because ErrorSource is derived
                // from GraphicObject.
                if (ErrorSource != null)
                {
                    ErrorSource.ErrorsChanged -= new EventHandler<DataErrorsChangedEventArgs>(ErrorSource_ErrorsChanged);
                }

                if (UIMetadata != null)
                {
                    UIMetadata.PropertyChanged -= UIMetadata_PropertyChanged;

                    // Child metadata entries may also carry this handler through BuildChildItems,
                    // so it is removed from each of them.
                    if (UIMetadata.Children != null && UIMetadata.Children.Count > 0)
                    {
                        foreach (var md in UIMetadata.Children.Values)
                        {
                            md.PropertyChanged -= UIMetadata_PropertyChanged;
                        }
                    }
                }

                ShowDescriptionCommand = null;

                if (GraphicObject != null)
                {
                    // When the graphic object's parent is a DrawingVisual, that visual's children
                    // are cleared before the reference is dropped.
                    var registered = GraphicObject.Parent as DrawingVisual;
                    if (registered != null)
                    {
                        registered.Children.Clear();
                    }

                    GraphicObject = null;
                }
            }
        }

        /// <summary>
        /// Called when [property changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        protected virtual void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The core property's change name is forwarded unchanged, so view bindings to a member
            // of the same name refresh. Derived display members are refreshed as well, and
            // ElementName only while bound.
            OnPropertyChanged(e.PropertyName);

            OnPropertyChanged(nameof(AccentBrush));
            OnPropertyChanged(nameof(IsDataBound));
            OnPropertyChanged(nameof(IsConverterAdded));
            if (this.IsDataBound)
            {
                OnPropertyChanged(nameof(ElementName));
            }

            // Every core property change also notifies condition listeners when this property is
            // marked as a condition determiner.
            OnConditionDeterminerValueModified();
        }

        protected virtual void OnPropertyModified(PropertyChangedEventArgs e)
        {
            // Publishes this view model together with the changed member name as the most recently
            // edited property.
            this.eventAggregator?.GetEvent<LastEditedPropertyChangedEvent>()?.Publish(new KeyValuePair<object, string>(this, e.PropertyName));
        }

        protected virtual void OnConditionDeterminerValueModified()
        {
            if (UIMetadata != null && UIMetadata.IsConditionalDeterminer)
            {
                // Publishes this view model only when its metadata marks it as a conditional
                // determiner.
                this.eventAggregator?.GetEvent<ConditionDeterminerValueChangedEvent>()?.Publish(this);
            }
        }

        protected virtual void RaiseFavoriteChangedEvent(FavoriteChangedEventArgs e)
        {
            eventAggregator?.GetEvent<OnFavoriteChanged>()?.Publish(e);
        }

        protected void RaiseDescriptionChangedEvent(string description)
        {
            eventAggregator?.GetEvent<OnDescriptionChanged>()?.Publish(description);
        }

        #region Private Methods

        private string FindChildProperty(string elementName)
        {
            // Favorite key rules: an empty element name gives Name, and a top-level property with
            // an element name gives "Name-element". A nested property uses the FindParent path and
            // appends "-element" unless the path already ends with it, ignoring case, so
            // "Motor-Speed" with element "Speed" stays unchanged.
            string favProperty = string.Empty;
            if (string.IsNullOrEmpty(elementName))
            {
                favProperty = Name;
            }
            else if (Parent == null)
            {
                favProperty = Name + "-" + elementName;
            }
            else
            {
                favProperty = this.FindParent(this);
                if (!favProperty.EndsWith(elementName, StringComparison.OrdinalIgnoreCase))
                {
                    favProperty = favProperty + "-" + elementName;
                }
            }

            return favProperty;
        }

        private IList<IPropertyMarkerMenuItem> GetSupportedBindingMarkerTypes()
        {
            IList<IPropertyMarkerMenuItem> supportedBindingMarkerTypes = new List<IPropertyMarkerMenuItem>();

            // Binding targets without a metadata list get a fixed set. Because each Insert goes to
            // index 0, the final order is Alarm, Variable, GraphicObject, Target, Recipe,
            // Constant, Reset.
            if (this.IsBindingTarget)
            {
                if (this.UIMetadata == null || string.IsNullOrEmpty(this.UIMetadata.SupportedBindingTypes))
                {
                    supportedBindingMarkerTypes.Insert(0, SupportedMarkerMenuTypes[BindingMarkerType.Reset]);
                    supportedBindingMarkerTypes.Insert(0, SupportedMarkerMenuTypes[BindingMarkerType.Constant]);
                    supportedBindingMarkerTypes.Insert(0, SupportedMarkerMenuTypes[BindingMarkerType.Recipe]);
                    supportedBindingMarkerTypes.Insert(0, SupportedMarkerMenuTypes[BindingMarkerType.Target]);
                    supportedBindingMarkerTypes.Insert(0, SupportedMarkerMenuTypes[BindingMarkerType.GraphicObject]);
                    supportedBindingMarkerTypes.Insert(0, SupportedMarkerMenuTypes[BindingMarkerType.Variable]);
                    supportedBindingMarkerTypes.Insert(0, SupportedMarkerMenuTypes[BindingMarkerType.Alarm]);
                }
                else
                {
                    GetValidSupportedMarkerTypes(supportedBindingMarkerTypes);
                }
            }
            else if (this.UIMetadata != null && !string.IsNullOrWhiteSpace(this.UIMetadata.SupportedBindingTypes))
            {
                GetValidSupportedMarkerTypes(supportedBindingMarkerTypes);
            }

            return supportedBindingMarkerTypes;
        }

        private void GetValidSupportedMarkerTypes(IList<IPropertyMarkerMenuItem> supportedBindingMarkerTypes)
        {
            // Each parsed name is inserted at index 0, so the result is in reverse of the
            // comma-separated order. Names that do not parse as a BindingMarkerType, or that have
            // no entry in the shared table, are skipped.
            foreach (var markerType in this.GetSupportedBindingMarkerTypesFromUIMetadata())
            {
                if (Enum.TryParse(markerType, out BindingMarkerType bindingMarkerType) && SupportedMarkerMenuTypes.ContainsKey(bindingMarkerType))
                {
                    supportedBindingMarkerTypes.Insert(0, SupportedMarkerMenuTypes[bindingMarkerType]);
                }
            }
        }

        private IList<string> GetSupportedBindingMarkerTypesFromUIMetadata()
        {
            // Returns null for empty text. Both callers check the text first, so the loop in
            // GetValidSupportedMarkerTypes always receives a list.
            IList<string> bindingTypes = null;
            if (!string.IsNullOrEmpty(this.UIMetadata.SupportedBindingTypes))
            {
                bindingTypes = this.UIMetadata.SupportedBindingTypes.Split(',').ToList();
            }

            return bindingTypes;
        }

        public virtual void UpdateItemsOnLanguageChange()
        {
        }

        public void OnExecuteLocalizationChange()
        {
            // The label and description are refreshed before the enum item texts.
            this.OnLocalizationChanged();
            this.UpdateEnumValueOnLocalizationChange();
        }

        protected void UpdateEnumValueOnLocalizationChange()
        {
            // With no value there are no enum items to refresh, and no Data notification is
            // raised.
            if (Value == null)
            {
                return;
            }

            if (Value is EnumValue)
            {
                // Enum items refresh their own localized text. A null item list is skipped, and so
                // are null items.
                var enumValueCollection = (Value as EnumValue).EnumItems;
                if (enumValueCollection == null)
                {
                    return;
                }

                enumValueCollection.ForEach(i =>
                {
                    if (i != null)
                    {
                        i.UpdateEnumItemsOnLocaleChange();
                    }
                });
            }

            // Data is re-notified so the view re-reads the value with its new item texts.
            this.OnPropertyChanged(() => Data);

            var arrayProp = this as ArrayPropertyViewModel;
            if (arrayProp == null)
            {
                return;
            }

            // For struct list view models, only the first item's Data is re-notified.
            var enumValueCollec = arrayProp.Items?.FirstOrDefault();
            if (enumValueCollec == null)
            {
                return;
            }

            enumValueCollec.OnPropertyChanged(() => enumValueCollec.Data);
        }

        #endregion Private Methods
    }
}
