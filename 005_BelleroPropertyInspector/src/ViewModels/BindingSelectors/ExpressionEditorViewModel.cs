/*
 * Drives a dialog where the user builds a textual binding expression and turns it into an
 * "Expression" binding. Choosing a marker type resolves a selector view registered under that
 * type's name and hooks its view model's SelectorPropertyChanged event. Each selection event
 * builds an identifier string and appends it to Expression. A fixed intellisense menu of data
 * tokens, operators, math functions and type casts is built once in the constructor. SetParameter
 * stores the target property and selects the Variable marker, which loads the first selector. OK
 * then asks the binding service to build the binding from a nested dictionary holding the text.
 */
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.Alarm;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Recipe;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Binding;
using Bellero.DomainLayer.Interface.Services.Intellisense;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.DomainLayer.Services.Binding;
using Bellero.DomainLayer.Services.Intellisense;
using Bellero.Infrastructure;
using Constants = Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Dialogs;
using Bellero.Infrastructure.Events;
using Bellero.Infrastructure.Extensions;
using Bellero.PropertyInspector.Controls;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Bellero.PropertyInspector.ViewModels.BindingSelectors
{
    public sealed class ExpressionEditorViewModel : BindableBase, IResizableDialogViewModel, IExpression
    {
        #region Private Fields

        private readonly ILocalizationFactory _localizationFactory;
        private readonly IUnityContainer _unityContainer;
        private IBindingService _bindingService;
        private bool? _dialogResult;
        private ObservableCollection<BindingMarkerType> _markerTypeCollection;
        private BindingMarkerType _selectedMarkerType;
        private IBindingSelectorViewModel _selectedPropertySelectorViewModel;
        private ISelectorView _selectedSelector;
        /// <summary>
        /// Passed unchanged to each selector's LoadSelectorData; it holds only the
        /// "DisplayConverter" entry, set to false.
        /// </summary>
        private Dictionary<string, object> _selectorConfigurations;
        /// <summary>
        /// Backing field for DataSource, left null until the first read of that property.
        /// </summary>
        private ExpressionDataProvider dataSource;
        private string _expression;
        private ObservableCollection<IntellisenseContextMenuItem> _intellisenseContextMenuItems;
        /// <summary>
        /// Identifier built from the latest selector event, or its display text; the handler
        /// appends it to Expression.
        /// </summary>
        private string _selectedSelectorValue;

        #endregion Private Fields
        #region Public Constructors
        public ExpressionEditorViewModel(IUnityContainer unityContainer, ILocalizationFactory localizationFactory, IBindingService bindingService)
        {
            _unityContainer = unityContainer;
            _localizationFactory = localizationFactory;
            _bindingService = bindingService;
            // The OK command's CanExecute reads Expression, so the Expression setter and the
            // selector handler call RaiseCanExecuteChanged to refresh the button.
            OkCommand = new DelegateCommand(OnOkayClick, CanEnableOkay);
            CancelCommand = new DelegateCommand(OnCancelClick);
            CloseCommand = new DelegateCommand(OnDialogClosed);
            ContentWidthHeight = Infrastructure.Defines.SizeToContent.WidthAndHeight.ToString();
            ResizeMode = Infrastructure.Defines.ResizeMode.CanResize.ToString();
            _selectorConfigurations = new Dictionary<string, object>();
            _selectorConfigurations.Add("DisplayConverter", false);
         
            // Skip(8) drops the first eight values in the order Enum.GetValues returns them, which
            // is sorted by underlying value, not by declaration order.
            MarkerTypeCollection = Enum.GetValues(typeof(BindingMarkerType)).Cast<BindingMarkerType>()
                .Skip(8).ToObservableCollection<BindingMarkerType>();

            DialogTitle = _localizationFactory.GetLocalizedValue<string>(Constants.Localization.PropertyInspectorLocalizationAssembly + Constants.Localization.ExpressionTitle);
            IntellisenseContextMenuItems = new ObservableCollection<IntellisenseContextMenuItem>();
            // Must run after IntellisenseContextMenuItems is created, because it adds the four
            // top-level groups to that collection.
            LoadExpressionContext();
        }

        public ExpressionDataProvider DataSource
        {
            get
            {
                // Created on first read, so the filter data provider factory is only resolved from
                // the container when a view first asks for DataSource.
                return dataSource ?? (dataSource = createDataSource());
            }
        }

        /// <summary>
        /// BindablePropertyObject must be assigned before SelectedMarkerType, because the marker
        /// setter immediately loads a selector and passes that property to LoadSelectorData.
        /// </summary>
        public void SetParameter(IBindablePropertyObject targetProperty)
        {
            BindablePropertyObject = targetProperty;
            SelectedMarkerType = BindingMarkerType.Variable;
            DialogTitle = _localizationFactory.GetLocalizedValue<string>(Constants.Localization.PropertyInspectorLocalizationAssembly + Constants.Localization.ExpressionTitle);
        }

        private ExpressionDataProvider createDataSource()
        {
            var filterDataProviderFactory = _unityContainer.Resolve<IFilterDataProviderFactory>();
            // Wraps whatever the resolved factory returns from GetAllServiceWrapper; a new
            // container resolve happens only on this first creation.
            return new ExpressionDataProvider(filterDataProviderFactory.GetAllServiceWrapper());
        }
        #endregion

        #region Public Properties
        public IBindablePropertyObject BindablePropertyObject { get; set; }

        public IBinding BindingResult { get; set; }

        public DelegateCommand CancelCommand { get; set; }

        public DelegateCommand CloseCommand { get; set; }

        public string ContentWidthHeight { get; set; }

        public bool? DialogResult
        {
            get { return _dialogResult; }
            set { SetProperty(ref _dialogResult, value); }
        }

        /// <summary>
        /// Plain property with no change notification, so a view sees a new title only if it reads
        /// the property again; it is assigned in the constructor and again in SetParameter.
        /// </summary>
        public string DialogTitle { get; set; }

        public string Expression
        {
            get
            {
                return _expression;
            }
            set
            {
                // A null assignment is ignored and keeps the previous text; an empty string is
                // accepted and disables OK through CanEnableOkay.
                if (value == null)
                    return;
                _expression = value;
                // Rewrites the placeholder into the bracketed token, for example
                // "a+___FromData___" becomes "a+[FromData]", the same token the Data menu item
                // carries.
                if (_expression.Contains("___FromData___"))
                {
                    _expression = _expression.Replace("___FromData___", "[FromData]");
                }
                OnPropertyChanged("Expression");
                OkCommand.RaiseCanExecuteChanged();
            }
        }

        public ObservableCollection<IntellisenseContextMenuItem> IntellisenseContextMenuItems
        {
            get
            {
                return _intellisenseContextMenuItems;
            }
            set
            {
                _intellisenseContextMenuItems = value;
                OnPropertyChanged("IntellisenseContextMenuItems");
            }
        }

        public DelegateCommand LoadCommand { get; set; }

        public ObservableCollection<BindingMarkerType> MarkerTypeCollection
        {
            get
            {
                return _markerTypeCollection;
            }
            set
            {
                _markerTypeCollection = value;
                OnPropertyChanged("MarkerTypeCollection");
            }
        }


        public DelegateCommand OkCommand { get; set; }

        public string ResizeMode { get; set; }

        public BindingMarkerType SelectedMarkerType
        {
            get { return _selectedMarkerType; }
            set
            {
                // The property selector is reloaded on every assignment, even when the value is
                // unchanged, because SetProperty's return value is ignored. The load reads
                // _selectedMarkerType, so it must follow SetProperty.
                SetProperty(ref _selectedMarkerType, value);
                LoadRespectivePropertySelector();
            }
        }

        public IBindingSelectorViewModel SelectedPropertySelectorViewModel
        {
            get { return _selectedPropertySelectorViewModel; }
            set { SetProperty(ref _selectedPropertySelectorViewModel, value); }
        }

        public ISelectorView SelectedSelector
        {
            get
            {
                return _selectedSelector;
            }
            set
            {
                _selectedSelector = value;
                OnPropertyChanged("SelectedSelector");
            }
        }

        public string SelectedSelectorValue
        {
            get
            {
                return _selectedSelectorValue;
            }
            set
            {
                _selectedSelectorValue = value;
                OnPropertyChanged("SelectedSelectorValue");
            }
        }
        #endregion Public Properties

        #region Private Methods

        /// <summary>
        /// OK is enabled only while Expression holds at least one non-whitespace character; null,
        /// empty or blank text disables it.
        /// </summary>
        private bool CanEnableOkay()
        {
            return !string.IsNullOrWhiteSpace(Expression);
        }

        /// <summary>
        /// Builds the settings passed to the binding service, shaped as Source → { Type: "Binding",
        /// BindingType: "Expression", Source → { Expression: current text } }.
        /// </summary>
        private IDictionary<string, object> CreateBindingSource()
        {
            var bindingSource = new Dictionary<string, object>();

            var sourceObject = new Dictionary<string, object>()
                {
                { "Type", "Binding" },
                { "BindingType", "Expression" },
                    { "Source", new Dictionary<string, object>()
                        {
                            { "Expression", Expression }
                        }}
                 };

            bindingSource.Add("Source", sourceObject);
            return bindingSource;
        }

        /// <summary>
        /// For an "AlarmRecord" property whose root is an alarm with a variable name, the result is
        /// the alarm group name, a dot, and then the property name rebuilt from the trimmed
        /// variable name. Any other identifier returns property.Name unchanged. An "AlarmRecord"
        /// property that is not a TargetObjectModel, or that fails the checks below, returns an
        /// empty string.
        /// </summary>
        private string GetAlarmInfo(IPropertyObject property)
        {
            string identifier = string.Empty;


            if (property.Identifier.Equals("AlarmRecord"))
            {
                var targetConfig = property as TargetObjectModel;

                if (targetConfig == null)
                    return identifier;

                var alarm = targetConfig.PropertyObjectRoot as IAlarm;
                var targetService = _unityContainer.Resolve<ITargetService>();
                if (alarm != null && targetService != null && alarm.VariableName != null)
                {
                    var varName = CommonHelper.TrimValueSuffix(alarm.VariableName);
                    // Keeps the trimmed variable name and everything after it plus one separator
                    // character. For example, trimmed name "Tank1" and property name "Tank1.High"
                    // give Substring(6) = "High", so the result is "Tank1.High". The property name
                    // must be longer than the trimmed name, or Substring throws
                    // ArgumentOutOfRangeException.
                    var windowsKeyName = varName + "." + property.Name.Substring(varName.Length + 1);

                    // Prefixes the alarm group's name found by AlarmGroupId; with group "Main" the
                    // example above becomes "Main.Tank1.High".
                    identifier = targetService.AlarmService.FindGroupById(alarm.AlarmGroupId).Name + "." + windowsKeyName;
                }
            }
            else
                identifier = property.Name;

            return identifier;
        }

        /// <summary>
        /// Returns the family name, a dot, the group name and a trailing dot, so the caller can
        /// append the property name directly. Family "Bake" and group "Bread" give "Bake.Bread.". A
        /// non-TargetObjectModel or a root that is not an ingredient yields an empty string.
        /// </summary>
        private string GetRecipiInfo(IPropertyObject property)
        {
            string identifier = string.Empty;

            var targetConfig = property as TargetObjectModel;

            if (targetConfig == null)
                return identifier;

            var recipe = targetConfig.PropertyObjectRoot as IIngredient;
            var targetService = _unityContainer.Resolve<ITargetService>();
            if (recipe != null && targetService != null)
            {

                string famName = (targetService.RecipeService.FindRecipeFamilyByID(recipe.FamilyID)).Name;
                // The null-conditional makes a missing group contribute an empty name, which
                // leaves two adjacent dots in the identifier.
                string groupName = (targetService.RecipeService.FindRecipeGroupByID(recipe.GroupID, recipe.FamilyID))?.Name;
                identifier = famName + "." + groupName + ".";

            }

            return identifier;

        }

        /// <summary>
        /// Only Alarm, Target and Recipe markers produce a prefix; Variable and all other types
        /// return an empty string, since variables are named directly in
        /// HandleSelectorPropertyChanged.
        /// </summary>
        private string GetSelectedMarkersIdentifier(IPropertyObject property)
        {
            string identifier = string.Empty;

            switch (SelectedMarkerType)
            {
                case BindingMarkerType.Alarm:
                    identifier = "@AllAlarm." + GetAlarmInfo(property);
                    break;

                case BindingMarkerType.Target:
                    identifier = "@target." + property.Name;
                    break;

                case BindingMarkerType.Recipe:
                    // For example, recipe info "Bake.Bread." and property "Flour" give
                    // "@recipe.Bake.Bread.Flour".
                    identifier = "@recipe." + GetRecipiInfo(property) + property.Name;
                    break;

                default:
                    break;
            }

            return identifier;
        }

        /// <summary>
        /// Translates a selector event into text appended to Expression. When a property object or
        /// selector property is present, the value is rebuilt from them; otherwise the event's
        /// DisplayText is used as given.
        /// </summary>
        private void HandleSelectorPropertyChanged(object sender, SelectorPropertyChangedEventArgs e)
        {
            if (e.SelectorProperty != null || e.SelectedPropertyObject != null)
            {
                SelectedSelectorValue = string.Empty;
                // For the Variable marker, a selected variable becomes its full name plus
                // ".Value"; a non-variable object leaves the value empty.
                if (e.SelectedPropertyObject != null && SelectedMarkerType == BindingMarkerType.Variable)
                {
                    var selectedVariable = e.SelectedPropertyObject as IVariable;
                    if (selectedVariable != null)
                        SelectedSelectorValue = selectedVariable.FullName + ".Value";
                }

                if (e.SelectorProperty != null && e.SelectedPropertyObject != null)
                {
                    // When both parts are present, this replaces any variable text above. For
                    // example, with the Target marker, a property named "Pump1" and a selector
                    // property whose full name is "Speed", the value becomes
                    // "@target.Pump1.Speed".
                    SelectedSelectorValue = GetSelectedMarkersIdentifier(e.SelectedPropertyObject) + "." + GraphicObjectBindingHelper.FullNameOf(e.SelectorProperty);
                }
            }
            else if (e.DisplayText != null)
            {
                {
                    SelectedSelectorValue = e.DisplayText;
                }
            }

            // The value is always appended to the end of the existing text, not inserted at a
            // caret position; the setter also performs the placeholder rewrite.
            Expression = Expression + SelectedSelectorValue;
            OkCommand.RaiseCanExecuteChanged();
        }
        /// <summary>
        /// Method to Load the Intillisence Context Menu Items
        /// </summary>
        private void LoadExpressionContext()
        {
            // The Data group offers the "[FromData]" token, the same text the Expression setter
            // produces from its placeholder.
            IntellisenseContextMenuItem data = new IntellisenseContextMenuItem("Data", string.Empty);
            IntellisenseContextMenuItem fromdata = new IntellisenseContextMenuItem("From Data", "[FromData]");
            data.ChildMenu.Add(fromdata);

            // Group headers get an empty second argument and hold their entries in ChildMenu.
            // Operators has 17 entries, Math 22 and Type Conversion 7.
            IntellisenseContextMenuItem op = new IntellisenseContextMenuItem("Operators", string.Empty);
            IntellisenseContextMenuItem unaryNegation = new IntellisenseContextMenuItem("~", "~");
            IntellisenseContextMenuItem multi = new IntellisenseContextMenuItem("*", "*");
            IntellisenseContextMenuItem divide = new IntellisenseContextMenuItem("/", "/");
            IntellisenseContextMenuItem additon = new IntellisenseContextMenuItem("+", "+");
            IntellisenseContextMenuItem subtract = new IntellisenseContextMenuItem("-", "-");
            IntellisenseContextMenuItem shiftLeft = new IntellisenseContextMenuItem("<<", "<<");
            IntellisenseContextMenuItem shiftRight = new IntellisenseContextMenuItem(">>", ">>");
            IntellisenseContextMenuItem logicalRightShift = new IntellisenseContextMenuItem(">>>", ">>>");
            IntellisenseContextMenuItem lessThan = new IntellisenseContextMenuItem("<", "<");
            IntellisenseContextMenuItem LessThanOrEqualTo = new IntellisenseContextMenuItem("<=", "<=");
            IntellisenseContextMenuItem GreaterThan = new IntellisenseContextMenuItem(">", ">");
            IntellisenseContextMenuItem GreaterThanOrEqualTo = new IntellisenseContextMenuItem(">=", ">=");
            IntellisenseContextMenuItem equalTo = new IntellisenseContextMenuItem("==", "==");
            IntellisenseContextMenuItem notEqualTo = new IntellisenseContextMenuItem("!=", "!=");
            IntellisenseContextMenuItem bitwiseAnd = new IntellisenseContextMenuItem("&", "&");
            IntellisenseContextMenuItem bitwiseExclusive = new IntellisenseContextMenuItem("^", "^");
            IntellisenseContextMenuItem bitwiseOr = new IntellisenseContextMenuItem("|", "|");

            op.ChildMenu.Add(unaryNegation);
            op.ChildMenu.Add(multi);
            op.ChildMenu.Add(divide);
            op.ChildMenu.Add(additon);
            op.ChildMenu.Add(subtract);
            op.ChildMenu.Add(shiftLeft);
            op.ChildMenu.Add(shiftRight);
            op.ChildMenu.Add(logicalRightShift);
            op.ChildMenu.Add(lessThan);
            op.ChildMenu.Add(LessThanOrEqualTo);
            op.ChildMenu.Add(GreaterThan);
            op.ChildMenu.Add(GreaterThanOrEqualTo);
            op.ChildMenu.Add(equalTo);
            op.ChildMenu.Add(notEqualTo);
            op.ChildMenu.Add(bitwiseAnd);
            op.ChildMenu.Add(bitwiseExclusive);
            op.ChildMenu.Add(bitwiseOr);

            IntellisenseContextMenuItem mathLib = new IntellisenseContextMenuItem("Math", string.Empty);
            IntellisenseContextMenuItem abs = new IntellisenseContextMenuItem("abs", "Math.abs");
            IntellisenseContextMenuItem sqr = new IntellisenseContextMenuItem("sqrt", "Math.sqrt");
            IntellisenseContextMenuItem log = new IntellisenseContextMenuItem("log", "Math.log");
            IntellisenseContextMenuItem ceil = new IntellisenseContextMenuItem("ceil", "Math.ceil");
            IntellisenseContextMenuItem floor = new IntellisenseContextMenuItem("floor", "Math.floor");
            IntellisenseContextMenuItem round = new IntellisenseContextMenuItem("round", "Math.round");
            IntellisenseContextMenuItem rint = new IntellisenseContextMenuItem("rint", "Math.rint");
            IntellisenseContextMenuItem pow = new IntellisenseContextMenuItem("pow", "Math.pow");
            IntellisenseContextMenuItem min = new IntellisenseContextMenuItem("min", "Math.min");
            IntellisenseContextMenuItem max = new IntellisenseContextMenuItem("max", "Math.max");
            IntellisenseContextMenuItem sin = new IntellisenseContextMenuItem("sin", "Math.sin");
            IntellisenseContextMenuItem cos = new IntellisenseContextMenuItem("cos", "Math.cos");
            IntellisenseContextMenuItem tan = new IntellisenseContextMenuItem("tan", "Math.tan");
            IntellisenseContextMenuItem asin = new IntellisenseContextMenuItem("asin", "Math.asin");
            IntellisenseContextMenuItem acos = new IntellisenseContextMenuItem("acos", "Math.acos");
            IntellisenseContextMenuItem atan = new IntellisenseContextMenuItem("atan", "Math.atan");
            IntellisenseContextMenuItem atan2 = new IntellisenseContextMenuItem("atan2", "Math.atan2");
            IntellisenseContextMenuItem math_exp = new IntellisenseContextMenuItem("exp", "Math.exp");
            IntellisenseContextMenuItem math_IEEEremainder = new IntellisenseContextMenuItem("IEEEremainder", "Math.IEEEremainder");
            // These three entries carry underscore-prefixed second values instead of the "Math."
            // form used by the function entries above.
            IntellisenseContextMenuItem napier = new IntellisenseContextMenuItem("E", "_Math_Napier");
            IntellisenseContextMenuItem pie = new IntellisenseContextMenuItem("Pi", "_Math_PI");
            IntellisenseContextMenuItem random = new IntellisenseContextMenuItem("random", "_Math_Random");

            mathLib.ChildMenu.Add(abs);
            mathLib.ChildMenu.Add(sqr);
            mathLib.ChildMenu.Add(log);
            mathLib.ChildMenu.Add(ceil);
            mathLib.ChildMenu.Add(floor);
            mathLib.ChildMenu.Add(round);
            mathLib.ChildMenu.Add(rint);
            mathLib.ChildMenu.Add(pow);
            mathLib.ChildMenu.Add(min);
            mathLib.ChildMenu.Add(max);
            mathLib.ChildMenu.Add(sin);
            mathLib.ChildMenu.Add(cos);
            mathLib.ChildMenu.Add(tan);
            mathLib.ChildMenu.Add(asin);
            mathLib.ChildMenu.Add(acos);
            mathLib.ChildMenu.Add(atan);
            mathLib.ChildMenu.Add(atan2);
            mathLib.ChildMenu.Add(math_exp);
            mathLib.ChildMenu.Add(math_IEEEremainder);
            mathLib.ChildMenu.Add(napier);
            mathLib.ChildMenu.Add(pie);
            mathLib.ChildMenu.Add(random);


            IntellisenseContextMenuItem typeConv = new IntellisenseContextMenuItem("Type Conversion", string.Empty);
            IntellisenseContextMenuItem sint = new IntellisenseContextMenuItem("(sint)", "(sint)");
            IntellisenseContextMenuItem usint = new IntellisenseContextMenuItem("(usint)", "(usint)");
            IntellisenseContextMenuItem bType = new IntellisenseContextMenuItem("(byte)", "(byte)");
            IntellisenseContextMenuItem iType = new IntellisenseContextMenuItem("(int)", "(int)");
            IntellisenseContextMenuItem uiType = new IntellisenseContextMenuItem("(uint)", "(uint)");
            IntellisenseContextMenuItem wType = new IntellisenseContextMenuItem("(word)", "(word)");
            IntellisenseContextMenuItem diType = new IntellisenseContextMenuItem("(dint)", "(dint)");

            typeConv.ChildMenu.Add(sint);
            typeConv.ChildMenu.Add(usint);
            typeConv.ChildMenu.Add(bType);
            typeConv.ChildMenu.Add(iType);
            typeConv.ChildMenu.Add(uiType);
            typeConv.ChildMenu.Add(wType);
            typeConv.ChildMenu.Add(diType);

            // The order of these adds sets the order of the top-level menu: Data, Operators, Math,
            // Type Conversion.
            IntellisenseContextMenuItems.Add(data);
            IntellisenseContextMenuItems.Add(op);
            IntellisenseContextMenuItems.Add(mathLib);
            IntellisenseContextMenuItems.Add(typeConv);
        }

        /// <summary>
        /// Resolves the selector view registered under the current marker type's name and moves the
        /// event subscription from the previous selector view model to the new one. It then loads
        /// the new selector with the target property and the shared configuration. If the view's
        /// DataContext is not an IBindingSelectorViewModel, the view model becomes null and no
        /// selection events reach this dialog.
        /// </summary>
        private void LoadRespectivePropertySelector()
        {
            SelectedSelector = _unityContainer.Resolve<ISelectorView>(_selectedMarkerType.ToString());

            if (SelectedSelector != null)
            {
                if (SelectedPropertySelectorViewModel != null)
                {
                    SelectedPropertySelectorViewModel.SelectorPropertyChanged -= HandleSelectorPropertyChanged;
                }

                SelectedPropertySelectorViewModel = SelectedSelector.DataContext as IBindingSelectorViewModel;

                if (SelectedPropertySelectorViewModel != null)
                {
                    // Unsubscribing before subscribing keeps a single handler attached when the
                    // container returns the same view model instance as before.
                    SelectedPropertySelectorViewModel.SelectorPropertyChanged -= HandleSelectorPropertyChanged;
                    SelectedPropertySelectorViewModel.SelectorPropertyChanged += HandleSelectorPropertyChanged;
                    // Cleared through the field, so no change notification is raised; the next
                    // event rebuilds the value.
                    _selectedSelectorValue = null;
                    SelectedPropertySelectorViewModel.LoadSelectorData(BindablePropertyObject, _selectorConfigurations);
                }
            }
        }

        private void OnCancelClick()
        {
            // Cancel only sets the result; selector cleanup happens in the close command.
            DialogResult = false;
        }

        private void OnDialogClosed()
        {
            // Lets the active selector push its newly added items into the editor and release its
            // resources; it does nothing when no selector has been loaded.
            SelectedPropertySelectorViewModel?.AddNewlyAddedItemsInEditor();
            SelectedPropertySelectorViewModel?.CleanUp();
        }

        private void OnOkayClick()
        {
            // Without a loaded selector the click does nothing and the dialog stays open.
            if (SelectedSelector != null)
            {
                // DialogResult is set, and its change notification raised, before BindingResult is
                // assigned, so handlers of that notification still see the previous BindingResult.
                DialogResult = true;
                IDictionary<string, object> codebindingSetting = this.CreateBindingSource();
                this.BindingResult = this._bindingService.Create("Expression", codebindingSetting);
            }
        }

        #endregion Private Methods
    }
}
