namespace Bellero.PropertyInspector.ViewModels.BindingSelectors
{
    using System;
    using Bellero.DomainLayer.Interface.Services.Intellisense;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.Helpers;
    using Bellero.DomainLayer.Interface.Models.Binding;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
    using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
    using Bellero.DomainLayer.Interface.Models.Variable;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Interface.Services.Variable;
    using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Parsers;
    using Bellero.DomainLayer.Services.Variable;
    using Bellero.Infrastructure;
    using Constants = Bellero.Infrastructure.Constants;
    using Bellero.Infrastructure.Events;
    using Bellero.Infrastructure.Helpers;
    using Bellero.Infrastructure.Interfaces.Variables;
    using Bellero.PropertyInspector.Defines;
    using Bellero.ScriptServices.Interfaces;
    using Bellero.SharedInterfaces.Interfaces;
    using Bellero.Utilities;
    using NameValidationHelper = Bellero.DomainLayer.Helpers.NameValidationHelper;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.PubSubEvents;
    using Microsoft.Practices.Unity;
    using Xceed.Wpf.DataGrid;

    /// <summary>
    /// View model for the variable binding selector.
    /// </summary>
    public sealed class VariableBindingSelectorViewModel : BaseBindingSelectorViewModel, IDataErrorInfo
    {
        /// <summary>
        /// SelectorConfigurations keys. BoolVariable limits the list to BOOL variables plus
        /// containers that hold one, and disables type selection; BoolNotVariable limits it to
        /// level variables and strips unsupported types from Types.
        /// </summary>
        private const string BoolNotVariable = "BoolNotVariable";
        private const string BoolVariable = "BoolVariable";
        private readonly ILocalizationFactory _localizationFactory;

        /// <summary>
        /// Recomputed on every OnItemsSourceChangeCompleted call and cleared in CleanUp.
        /// </summary>
        private VariableBindingSelectionInfo _initialSelectionInfo;

        /// <summary>
        /// Tri-state expand flag: CollapseAll sets it to false and then back to null.
        /// </summary>
        private bool? _isExpandAll;

        /// <summary>
        /// Used to resolve services on demand, such as the variable type service and the event
        /// aggregator.
        /// </summary>
        private IUnityContainer _unityContainer;

        private IVariableService _variableService;

        private ObservableCollection<IVariableTypeItem> _variableTypes;

        private DelegateCommand addVariableCommand;

        private IBindablePropertyObject bindingTarget;

        private bool canSelectVariableType;

        private string filter;

        private IExpressionParser parser;

        private IScriptAccessService scriptAccessService;

        private VariableItemBindingViewModel selectedVariable;

        private IVariableTypeItem selectedVariableType;

        /// <summary>
        /// Variables created through AddVariable since the last InitializeInternal. It is null
        /// before initialization and after CleanUp, which is why AddVariable appends with a
        /// null-conditional call.
        /// </summary>
        private List<IVariable> variableAddedFromSelector;

        /// <summary>
        /// Unfiltered cache from the last reload. Variables is the filtered copy shown in the grid,
        /// and ValidateVariableCreation checks duplicate names against this cache.
        /// </summary>
        private ObservableCollection<VariableItemBindingViewModel> variableCollection;

        private string variableName;

        private ObservableCollection<VariableItemBindingViewModel> variables;

        /// <summary>
        /// Captured from the first ItemsSourceChangeCompleted argument and kept afterwards;
        /// SetVariables uses it to re-run the initial selection.
        /// </summary>
        private DataGridControl variableGrid;

        /// <summary>
        /// Initializes a new instance of the <see cref="VariableBindingSelectorViewModel"/> class.
        /// </summary>
        /// <param name="service">A target service.</param>
        /// <param name="factories">A factory aggregator.</param>
        /// <param name="propertyMarkerContainer">A property marker container.</param>
        /// <param name="unityContainer">Unity container.</param>
        /// <param name="localizationFactory">A localization factory.</param>
        public VariableBindingSelectorViewModel(ITargetService service, IFactoryAggregator factories, DomainLayer.Interface.Services.PropertyMarker.IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer, ILocalizationFactory localizationFactory)
            : base(
                  service,
                 factories,
                 propertyMarkerContainer,
                 unityContainer)
        {
            this._localizationFactory = localizationFactory;
            // The title is set again in InitializeInternal.
            this.DialogTitle = this._localizationFactory.GetLocalizedValue<string>(Constants.Localization.PropertyInspectorLocalizationAssembly + Constants.Localization.VariableSelectorTitle);

            this._unityContainer = unityContainer;
            this._variableService = this._unityContainer.Resolve<IVariableService>();

            this.SelectedBindType = "Variable";

            // Created without the option passed as false to CreateParser.
            this.parser = ExpressionParser.CreateParser(false);
            this.addVariableCommand = new DelegateCommand(this.AddVariable);
            this.CollapseAllCommand = new DelegateCommand(this.CollapseAll, () => this.CanCollapseAll);
            // The can-execute predicate always returns true, so selection changes are always
            // accepted.
            this.SelectionChangedCommand = new DelegateCommand<object>(this.OnSelectionChanged, _ => true);
            this.ItemsSourceChangeCompletedCommand = new DelegateCommand<object>(this.OnItemsSourceChangeCompleted);

            this.scriptAccessService = this._unityContainer.Resolve<IScriptAccessService>();
        }

        /// <summary>
        /// Gets a command to add variable.
        /// </summary>
        public System.Windows.Input.ICommand AddVariableCommand => this.addVariableCommand;

        /// <summary>
        /// Gets a value indicating whether gets the flag that collapse all is enabled.
        /// </summary>
        public bool CanCollapseAll => true;

        /// <summary>
        /// Gets or sets a value indicating whether data type can be selected.
        /// </summary>
        public bool CanSelectVariableType
        {
            get => this.canSelectVariableType;
            set => this.SetProperty(ref this.canSelectVariableType, value);
        }

        /// <summary>
        /// Gets a command collapse all.
        /// </summary>
        public DelegateCommand CollapseAllCommand { get; private set; }

        /// <summary>
        /// Gets the error.
        /// </summary>
        public string Error => string.Empty;

        /// <summary>
        /// Gets or sets a search filter in the datagrid.
        /// </summary>
        public override string Filter
        {
            get => this.filter;

            set
            {
                // Only a real change refreshes the list. SetVariables runs without reload, so it
                // filters the cached collection instead of re-querying the service.
                if (this.filter != value)
                {
                    this.filter = value;
                    // The refresh happens before the notification, so listeners see the filtered
                    // Variables when Filter changes.
                    this.SetVariables();

                    this.OnPropertyChanged(() => this.Filter);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether data context expand all is enabled.
        /// </summary>
        public bool? IsExpandAll
        {
            get => this._isExpandAll;

            set
            {
                // No equality check is made, so every assignment raises a notification even when
                // the value is unchanged.
                this._isExpandAll = value;

                this.OnPropertyChanged(() => this.IsExpandAll);
            }
        }

        /// <summary>
        /// Gets a command when item source change completed.
        /// </summary>
        public DelegateCommand<object> ItemsSourceChangeCompletedCommand { get; private set; }

        /// <summary>
        /// Gets or sets selected item from DataGrid.
        /// </summary>
        public VariableItemBindingViewModel SelectedItemViewModel
        {
            get => this.selectedVariable;

            set
            {
                // Shares the backing field with SelectedVariable; the setter goes through
                // SelectedVariable so that both property notifications are raised.
                if (this.selectedVariable != value)
                {
                    this.SelectedVariable = value;
                    this.OnPropertyChanged(() => this.SelectedItemViewModel);
                }
            }
        }

        /// <summary>
        /// Gets or sets a selected variable.
        /// </summary>
        public VariableItemBindingViewModel SelectedVariable
        {
            get => this.selectedVariable;

            set
            {
                this.SetProperty(ref this.selectedVariable, value);
                this.OnPropertyChanged(() => this.SelectedVariable);
            }
        }

        /// <summary>
        /// Gets or sets the variable type.
        /// </summary>
        public IVariableTypeItem SelectedVariableType
        {
            get => this.selectedVariableType;

            set
            {
                this.SetProperty(ref this.selectedVariableType, value);
                this.OnPropertyChanged(() => this.SelectedVariableType);
            }
        }

        /// <summary>
        /// Gets a command selection changed.
        /// </summary>
        public DelegateCommand<object> SelectionChangedCommand { get; private set; }

        /// <summary>
        /// Gets variable types.
        /// </summary>
        public ObservableCollection<IVariableTypeItem> Types => this._variableTypes;

        /// <summary>
        /// Gets or sets a variable name.
        /// </summary>
        public string VariableName
        {
            get => this.variableName;

            set
            {
                this.SetProperty(ref this.variableName, value);
                this.OnPropertyChanged(() => this.VariableName);
            }
        }

        /// <summary>
        /// Gets or sets a collection of variables.
        /// </summary>
        public ObservableCollection<VariableItemBindingViewModel> Variables { get => this.variables; private set => this.SetProperty(ref this.variables, value); }

        /// <summary>
        /// Gets the intellisense type.
        /// </summary>
        protected override IntellisenseFilterType IntellisenseType => IntellisenseFilterType.Binding;

        /// <summary>
        /// Resolved from the container on every access rather than stored.
        /// </summary>
        private IVariableTypeService variableTypeService => this._unityContainer.Resolve<IVariableTypeService>();

        /// <inheritdoc/>
        public string this[string columnName] => this.ValidateVariableCreation();

        /// <inheritdoc/>
        public override void AddNewlyAddedItemsInEditor()
        {
            // Publishes the whole list of variables created in this dialog, and only when there is
            // at least one.
            if (this.variableAddedFromSelector != null && this.variableAddedFromSelector.Any())
            {
                this._unityContainer.Resolve<IEventAggregator>().GetEvent<VariableAddedFromSelectorEvent>().Publish(this.variableAddedFromSelector);
            }
        }

        /// <inheritdoc/>
        public override void CleanUp()
        {
            // Assigning null through the property goes via SelectedVariable and raises its
            // notifications before the field is cleared directly.
            this.SelectedItemViewModel = null;
            this.selectedVariable = null;

            if (this._initialSelectionInfo != null)
            {
                this._initialSelectionInfo.Item = null;
                this._initialSelectionInfo.ParentItem = null;
                this._initialSelectionInfo = null;
            }

            // The cache is disposed and set to null; Variables below is disposed and cleared but
            // the collection instance is kept.
            if (this.variableCollection != null)
            {
                foreach (VariableItemBindingViewModel variableItem in this.variableCollection)
                {
                    variableItem?.Dispose();
                }

                this.variableCollection.Clear();
                this.variableCollection = null;
            }

            if (this.variables != null)
            {
                foreach (VariableItemBindingViewModel variableItem in this.variables)
                {
                    variableItem?.Dispose();
                }

                this.variables.Clear();
            }

            if (this.variableAddedFromSelector != null)
            {
                this.variableAddedFromSelector.Clear();
                this.variableAddedFromSelector = null;
            }

            base.CleanUp();
        }

        /// <inheritdoc/>
        public override IDictionary<string, object> CreateBindingSource(string propertyString, string mode, IPropertyValue fallbackValue)
        {
            // Splits on every dot: "Tank.Level.Value" gives three segments, where "Tank.Level" is
            // the variable and "Value" is the property.
            List<string> items = propertyString.Split('.').ToList();
            var ret = new Dictionary<string, object>();

            Dictionary<string, object> bindingSource = new Dictionary<string, object>();

            int id = -1;
            IVariable variable = null;

            if(items.Count > 1)
            {
                // Rejoins all but the last segment with dots, so "Tank.Level.Value" yields varName
                // "Tank.Level".
                string varName = items.Take(items.Count - 1).Aggregate((s1, s2) => s1 + "." + s2);
                // Names that BindingHelper treats as array-indirect, and that have no '*' next to
                // a bracket, are stored whole from propertyString with no variable lookup.
                if (BindingHelper.IsArrayIndirect(varName) && !varName.Contains("*]") && !varName.Contains("[*"))
                {
                    bindingSource = this.CreateBindingSourceForArrayIndirect(propertyString);
                }
                else
                {
                    // Adds VariableName here. For block-trend properties bound to a root array
                    // element, it may also add the parent's Id as Expression.
                    this.AssignParentOfArray(bindingSource, varName);

                    // Full-name match with CurrentCulture comparison, which is case-sensitive,
                    // unlike the single-segment lookup below.
                    variable = this._variableService.Variables.Where(x => x.FullName.Equals(varName, StringComparison.CurrentCulture)).FirstOrDefault();

                    // if mapping is not found, just return null so that it can be evaluated later. (e.g it may have a non-defined table)
                    if (variable == null || !variable.IsValidName)
                    {
                        // Returning null here skips every key added below, including the Type and
                        // ObjectType markers.
                        return null;
                    }

                    id = variable.Id;

                    // An Expression already added by AssignParentOfArray takes precedence over the
                    // element's own Id.
                    if (!bindingSource.ContainsKey("Expression"))
                    {
                        bindingSource.Add("Expression", id);
                    }

                    // The last dotted segment is stored as the member being bound.
                    bindingSource.Add("Property", items.Last());
                }
            }
            else
            {
                if (BindingHelper.IsArrayIndirect(items[0]) && !items[0].Contains("*]") && !items[0].Contains("[*"))
                {
                    bindingSource = this.CreateBindingSourceForArrayIndirect(propertyString);
                }
                else
                {
                    // A single segment never returns null. When no variable matches,
                    // case-insensitively by Name, Expression stays at -1.
                    bindingSource.Add("VariableName", items[0]);

                    string varName = items[0];
                    variable = this._variableService.Variables.Where(x => x.Name.Equals(varName, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                    if (variable != null)
                    {
                        id = variable.Id;
                    }

                    bindingSource.Add("Expression", id);
                }
            }

            // Marks the source when the selector was configured with a LanguageTable key.
            if (this.SelectorConfigurations != null && this.SelectorConfigurations.ContainsKey("LanguageTable"))
            {
                bindingSource.Add("IsLanguageTable", true);
            }

            // Every path that reaches this point, including the array-indirect dictionary, gets
            // these two markers.
            bindingSource.Add("Type", "IdentifierName");
            bindingSource.Add("ObjectType", "Variable");

            // The result has the shape {"Source": {Type: "Binding", BindingType: "Variable",
            // Source: bindingSource, Mode, FallbackValue}}.
            var sourceBinding = new Dictionary<string, object>
            {
                ["Type"] = "Binding",
                ["BindingType"] = "Variable",
                ["Source"] = bindingSource,
                ["Mode"] = mode,
                ["FallbackValue"] = fallbackValue
            };

            ret.Add("Source", sourceBinding);

            return ret;
        }

        /// <inheritdoc/>
        protected override void InitializeInternal()
        {
            this.DialogTitle = this._localizationFactory.GetLocalizedValue<string>(Constants.Localization.PropertyInspectorLocalizationAssembly + Constants.Localization.VariableSelectorTitle);
            // A fresh list is created for each initialization, so only variables added in this
            // session are published later.
            this.variableAddedFromSelector = new List<IVariable>();
            // Types may later lose entries in SelectRespectiveProperty when BoolNotVariable is
            // configured.
            this._variableTypes = Bellero.Infrastructure.Helpers.VariableHelper.GetAllVariableTypes(this.variableTypeService);
            this.CanSelectVariableType = true;
            // Reload rebuilds the cache from the service. The Filter is not applied on a reload.
            this.SetVariables(true);
        }

        /// <inheritdoc/>
        protected override void OnSelectorPropertyChanged(SelectorPropertyChangedEventArgs e)
        {
            base.OnSelectorPropertyChanged(e);
        }

        /// <inheritdoc/>
        protected override void SelectRespectiveProperty()
        {
            // PrepareUI empties Filter; if Filter was non-empty, its setter refreshes the list
            // from the cache.
            this.PrepareUI();
            // If both keys are present, the BoolNotVariable check below runs later and re-enables
            // type selection.
            if (this.SelectorConfigurations != null && this.SelectorConfigurations.ContainsKey(BoolVariable))
            {
                this.CanSelectVariableType = false;
            }

            if (this.SelectorConfigurations != null && this.SelectorConfigurations.ContainsKey(BoolNotVariable))
            {
                this.CanSelectVariableType = true;
                if (this.Types.Count > 0)
                {
                    // Materialized with ToList so items can be removed from Types without changing
                    // the sequence being enumerated.
                    var unsupportedList = this.Types.Where(x => VariableSelectorConstants.UnsupportedLevelVariables.Contains(x.VariableType)).ToList();
                    if (unsupportedList != null && unsupportedList.Count() > 0)
                    {
                        foreach (var item in unsupportedList)
                        {
                            this.Types.Remove(item);
                        }
                    }

                    // Removal from the ObservableCollection already raises collection events; this
                    // also re-announces the property itself.
                    this.OnPropertyChanged(nameof(this.Types));
                }
            }

            // Written to the field without notification; OnPropertiesChanged announces it next. It
            // becomes null when Types is empty.
            this.selectedVariableType = this.Types.FirstOrDefault();
            this.OnPropertiesChanged();
        }

        private void AddVariable()
        {
            try
            {
                // When the application limit refuses one more variable, the limit info is created
                // and nothing is added.
                if (this._variableService.VariableApplicationLimit != null && !this._variableService.VariableApplicationLimit.CanAdd(1))
                {
                    this._variableService.VariableApplicationLimit.CreateVariableMaxLimitInfo();
                    return;
                }

                // Uses the same check as the IDataErrorInfo indexer: any non-empty message, or a
                // blank name, blocks creation.
                if (string.IsNullOrWhiteSpace(this.VariableName) || this.ValidateVariableCreation() != string.Empty)
                {
                    return;
                }

                IVariable variable = null;
                // With no type selected, selectedType.Name throws and the catch below ends the
                // method.
                var selectedType = this.SelectedVariableType;

                // If parsing fails, variableType keeps the enum's default value. A parsed value
                // other than NONE is created by enum name with arguments (0, null, true);
                // otherwise the type's own Name is passed with (null, null, false).
                Enum.TryParse(selectedType.Name, out VariableTypes variableType);
                if (variableType != VariableTypes.NONE)
                {
                    variable = this._variableService.Create(variableType.ToString(), 0, null, true);
                }
                else
                {
                    variable = this._variableService.Create(selectedType.Name, null, null, false);
                }

                // The name is assigned after Create returns, so the service sees the variable
                // before it is named.
                variable.Name = this.variableName;
                this.variableAddedFromSelector?.Add(variable);
                // Reloads so the new variable appears, then selects it by exact Name. Because of
                // the reload, an active Filter is not applied to this list.
                this.SetVariables(true);
                this.SelectedVariable = this.Variables.FirstOrDefault(x => x.Name.Equals(this.VariableName));
                // Cleared only after the lookup above, which still needs the typed name.
                this.VariableName = string.Empty;

                // SymbolLinkAdded is published with a null payload.
                this._unityContainer.Resolve<IEventAggregator>().GetEvent<SymbolLinkAdded>().Publish(null);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Always adds VariableName. Normally that is varName unchanged, but for a block-trend
        /// property bound to an element of a root-level array, the parent array's name and Id are
        /// used instead.
        /// </summary>
        private void AssignParentOfArray(Dictionary<string, object> bindingSource, string varName)
        {
            string propertyName = varName;

            // Asks the script access service whether the bound control property is a block trend,
            // using the target object's identifier and the property's name, both possibly null.
            if (this.scriptAccessService.OnValidateControlProperty("IsBlockTrend", this.BindablePropertyObject?.TargetObject?.Identifier, this.BindablePropertyObject?.Name))
            {
                if (varName.Contains("["))
                {
                    IVariable variable = this._variableService.GetVariableByName(varName);
                    // Redirects only when the element's direct parent is a root variable whose
                    // ArrayDimension parses as an integer. For example, an element whose parent
                    // "Arr" has ArrayDimension "10" yields VariableName "Arr" and Expression set
                    // to Arr's Id.
                    if (variable != null && variable.Parent != null)
                    {
                        var parent = (IVariable)variable.Parent;
                        if (parent != null && parent.Parent == null)
                        {
                            int index;
                            if (int.TryParse(parent.ArrayDimension, out index))
                            {
                                propertyName = parent.Name;
                                bindingSource.Add("Expression", parent.Id);
                            }
                        }
                    }
                }
            }

            bindingSource.Add("VariableName", propertyName);
        }

        private void CollapseAll()
        {
            // Each assignment notifies, so the view sees false, which collapses everything, and
            // then the neutral null state.
            this.IsExpandAll = false;
            this.IsExpandAll = null;
        }

        private Dictionary<string, object> CreateBindingSourceForArrayIndirect(string varName)
        {
            // The whole string becomes the Expression, flagged as array-indirect, with no variable
            // id lookup.
            return new Dictionary<string, object>() { { "Expression", varName }, { "IsArrayIndirect", true } };
        }

        /// <summary>
        /// Extracts variable from the source string
        /// </summary>
        /// <param name="name">Variable name</param>
        /// <returns>The matching variable item, or null.</returns>
        private VariableItemBindingViewModel ExtractVariable(string name)
        {
            // Looks for an exact FullName match among top-level items first, then one level down
            // among their Children. Deeper descendants are not searched.
            VariableItemBindingViewModel item = this.Variables.FirstOrDefault(x => x.FullName.Equals(name));

            if (item == null)
            {
                item = this.variables.SelectMany(x => x.Children)?.FirstOrDefault(x => x.FullName.Equals(name));
            }

            return item;
        }

        private IEnumerable<IVariable> GetBoolVariables()
        {
            // Returns top-level UDT arrays and structures with at least one BOOL among their
            // flattened descendants, followed by every BOOL variable.
            var containers = this.TargetService.VariableService.Variables.Where(x => (x.IsUdtArray || x.IsUdtStructure) && this.IsValidBoolParent(x)).ToList<IVariable>();
            if (containers == null)
            {
                return null;
            }

            // Containers come first in the concatenation, so they precede the plain BOOL variables
            // in the list.
            return containers.Concat(this.TargetService.VariableService.Variables.Where(x => x.VariableType == VariableTypes.BOOL));
        }

        /// <summary>
        /// Gets the information required for initial selection.
        /// </summary>
        /// This initial selection is currently used when user clicks variable shortcut from right click NoBinding context menu in elements like Bargraph etc.
        /// <returns>Instance of <see cref="VariableBindingSelectionInfo"/>.</returns>
        private VariableBindingSelectionInfo GetInitialSelectionInfo()
        {
            // An existing Variable binding takes precedence over CrossReferenceSearchText. Null is
            // returned when neither is present.
            if (this.BindablePropertyObject?.Binding != null && this.BindablePropertyObject.Binding.Type.Equals("Variable"))
            {
                string bindingSource = this.BindablePropertyObject.Binding.ElementName ?? string.Empty;

                // Property doesn't have variable but contains the text [undefined]
                // (properties like text, caption in labhelper doesn't possess variable, due to these properties their strings are converted to undefined variable)
                bindingSource = bindingSource.Replace("[undefined]", string.Empty);

                return this.GetSelectionInfo(bindingSource);
            }
            else if (!string.IsNullOrEmpty(this.CrossReferenceSearchText))
            {
                // With no Variable binding, the cross-reference search text is used as the source
                // to locate.
                return this.GetSelectionInfo(this.CrossReferenceSearchText);
            }

            return null;
        }

        private IEnumerable<IVariable> GetLevelVariables()
        {
            // Same shape as GetBoolVariables: top-level containers holding any supported level
            // type, followed by every variable whose type is not in the unsupported list.
            var containers = this.TargetService.VariableService.Variables.Where(x => (x.IsUdtArray || x.IsUdtStructure) && this.IsValidLevelParent(x)).ToList<IVariable>();
            if (containers == null)
            {
                return null;
            }

            return containers.Concat(this.TargetService.VariableService.Variables.Where(x => !VariableSelectorConstants.UnsupportedLevelVariables.Contains(x.VariableType)));
        }

        private VariableBindingSelectionInfo GetSelectionInfo(string bindingSource)
        {
            // The initializer's values are overwritten by the next line, so BindingSource is
            // always the given string.
            var selectionInfo = new VariableBindingSelectionInfo() { BindingSource = string.Empty, Item = null, ParentItem = null };
            selectionInfo.BindingSource = bindingSource;

            // Since source may contain navigator (.) we need extract out (root) variable
            int lastIndex = bindingSource.LastIndexOf(".", System.StringComparison.Ordinal);
            // Everything before the last dot names the variable. "Tank.Level" gives lastIndex 4
            // and "Tank", while "Tank" has no dot and is kept whole.
            if (lastIndex < 0)
            {
                lastIndex = bindingSource.Length;
            }

            string variable = bindingSource.Substring(0, lastIndex);

            // If nothing matches, Item and ParentItem stay null, and UpdateInitialSelection then
            // clears the grid selection.
            VariableItemBindingViewModel item = this.ExtractVariable(variable);
            if (item != null)
            {
                selectionInfo = this.UpdateSelection(item, selectionInfo);
            }

            return selectionInfo;
        }

        private bool IsValidBoolParent(IVariable variable)
        {
            // Only top-level containers qualify; nested ones return false without inspecting their
            // children.
            if (string.IsNullOrWhiteSpace(variable.VariableParent))
            {
                return variable.FlattenChildren().FirstOrDefault(v => v.VariableType == VariableTypes.BOOL) != null;
            }

            return false;
        }

        private bool IsValidLevelParent(IVariable variable)
        {
            if (string.IsNullOrWhiteSpace(variable.VariableParent))
            {
                return variable.FlattenChildren().FirstOrDefault(v => !VariableSelectorConstants.UnsupportedLevelVariables.Contains(v.VariableType)) != null;
            }

            return false;
        }

        private void OnItemsSourceChangeCompleted(object arg)
        {
            // The grid is captured once; later calls reuse it whatever argument they pass.
            if (this.variableGrid == null)
            {
                this.variableGrid = arg as DataGridControl;
            }

            // Recomputed on every call. Because SetVariables calls this after each refresh, the
            // selection is re-applied after every filter or reload.
            this._initialSelectionInfo = this.GetInitialSelectionInfo();
            if (this._initialSelectionInfo != null && !string.IsNullOrWhiteSpace(this._initialSelectionInfo.BindingSource))
            {
                this.UpdateInitialSelection(this.variableGrid, this._initialSelectionInfo);
            }
        }

        private void OnPropertiesChanged()
        {
            // Announces several properties at once, covering the fields that
            // SelectRespectiveProperty and PrepareUI wrote directly.
            this.OnPropertyChanged(nameof(this.Filter));
            this.OnPropertyChanged(nameof(this.Types));
            this.OnPropertyChanged(nameof(this.SelectedVariableType));
            this.OnPropertyChanged(nameof(this.CanSelectVariableType));
            this.OnPropertyChanged(nameof(this.VariableName));
        }

        /// <summary>
        /// Accepts a VariableBindingSelectionInfo from UpdateInitialSelection,
        /// DataGridSelectionChangedEventArgs from the grid, or an item itself; null ends up as a
        /// null selection.
        /// </summary>
        private void OnSelectionChanged(object selectedItems)
        {
            string variableSource = string.Empty;
            if (selectedItems is VariableBindingSelectionInfo)
            {
                VariableBindingSelectionInfo info = selectedItems as VariableBindingSelectionInfo;
                variableSource = info.BindingSource;
                // For "Tank.Level", index is 4 and variableSource becomes ".Level", keeping the
                // leading dot. A source starting with a dot (index 0) is kept whole.
                int index = variableSource.LastIndexOf(".", System.StringComparison.Ordinal);
                if (index > 0)
                {
                    variableSource = variableSource.Substring(index);
                }

                // A dotless source is dropped when the selection came from a cross-reference
                // search.
                if (index == -1 && !string.IsNullOrEmpty(this.CrossReferenceSearchText))
                {
                    variableSource = string.Empty;
                }

                this.SelectedVariable = info.Item;
            }
            else
            {
                DataGridSelectionChangedEventArgs dataGridSelection = selectedItems as DataGridSelectionChangedEventArgs;
                if (dataGridSelection != null)
                {
                    // Takes the first added item from the first selection range that has
                    // additions, or null when nothing was added.
                    this.SelectedVariable = (VariableItemBindingViewModel)dataGridSelection.SelectionInfos
                        .Where(x => x.AddedItems != null && x.AddedItems.Count > 0)
                        .Select(x => x.AddedItems.FirstOrDefault()).FirstOrDefault();
                }
                else
                {
                    this.SelectedVariable = (VariableItemBindingViewModel)selectedItems;
                }
            }

            // Only a non-null selection is forwarded, so deselecting does not clear the base
            // class's state.
            if (this.SelectedVariable != null)
            {
                this.OnSelectorPropertyChanged(new SelectorPropertyChangedEventArgs(this.SelectedVariable?.VariableModel, null, variableSource));
            }
        }

        private void PrepareUI()
        {
            // Snapshots the bound property object when the selector is prepared for a property.
            this.bindingTarget = this.BindablePropertyObject;
            // Goes through the setter so a non-empty filter is cleared and the list refreshed; an
            // already empty filter does nothing.
            this.Filter = string.Empty;
            // Written to the field, so validation and notification for the name wait until
            // OnPropertiesChanged.
            this.variableName = string.Empty;
        }

        private ObservableCollection<VariableItemBindingViewModel> RefreshVariableCollection()
        {
            // Each branch keeps only variables the query provider allows to be shown and wraps
            // each one in a new item view model tagged with the selector kind.
            if (this.SelectorConfigurations != null && this.SelectorConfigurations.ContainsKey(BoolVariable))
            {
                return this.GetBoolVariables().Where(x => this.TargetService.VariableService.QueryProvider.CanShowVariable(x)).Select(x => new VariableItemBindingViewModel(x, false, VariableSelectorType.Bool)).ToObservableCollection<VariableItemBindingViewModel>();
            }

            // BoolVariable is checked first, so it wins when both keys are configured.
            if (this.SelectorConfigurations != null && this.SelectorConfigurations.ContainsKey(BoolNotVariable))
            {
                return this.GetLevelVariables().Where(x => this.TargetService.VariableService.QueryProvider.CanShowVariable(x)).Select(x => new VariableItemBindingViewModel(x, false, VariableSelectorType.Level)).ToObservableCollection<VariableItemBindingViewModel>();
            }

            return this.TargetService.VariableService.Variables.Where(x => this.TargetService.VariableService.QueryProvider.CanShowVariable(x)).Select(x => new VariableItemBindingViewModel(x, false, VariableSelectorType.None)).ToObservableCollection<VariableItemBindingViewModel>();
        }

        [CoverageExcludeAttribute]
        private void SetVariables(bool reload = false)
        {
            // After the first call the same collection instance is reused and only cleared and
            // refilled.
            if (this.Variables == null)
            {
                this.Variables = new ObservableCollection<VariableItemBindingViewModel>();
            }
            else
            {
                this.Variables.Clear();
            }

            IEnumerable<VariableItemBindingViewModel> collection = this.variableCollection;
            if (reload)
            {
                // On reload the cache is replaced and the shown list is the whole new cache.
                collection = this.variableCollection = this.RefreshVariableCollection();
            }

            if (collection != null)
            {
                // Filtering applies only without reload and compares lowercased invariant strings:
                // filter "LEV" matches FullName "Tank.Level".
                if (!reload && !string.IsNullOrEmpty(this.Filter))
                {
                    collection = collection.Where(x =>
                        x.FullName.ToLower(CultureInfo.InvariantCulture).Contains(this.Filter.ToLower(CultureInfo.InvariantCulture)));
                }

                foreach (VariableItemBindingViewModel item in collection)
                {
                    this.Variables.Add(item);
                }
            }

            // Once the grid is known, every refresh re-runs the initial selection logic.
            if (this.variableGrid != null)
            {
                this.OnItemsSourceChangeCompleted(this.variableGrid);
            }
        }

        /// <summary>
        /// Updates initial selection.
        /// </summary>
        /// <param name="grid">Instance of <see cref="DataGridControl"/>.</param>
        /// <param name="selectionInfo">Instance of <see cref="VariableBindingSelectionInfo"/>.</param>
        [CoverageExcludeAttribute("Because of it is difficult to be ready information for manipulation for DataGridControl.")]
        private void UpdateInitialSelection(DataGridControl grid, VariableBindingSelectionInfo selectionInfo)
        {
            if (grid == null)
            {
                return;
            }

            // Point-1
            if (selectionInfo.Item == null)
            {
                // No matching item: the base class is told the raw binding source with a null
                // model, and the grid selection is cleared.
                this.OnSelectorPropertyChanged(new SelectorPropertyChangedEventArgs(null, null, selectionInfo.BindingSource));
                grid.CurrentItem = null;
                grid.SelectedIndex = -1;
            }

            // Point-2
            else if (selectionInfo.ParentItem == null)
            {
                // A top-level item is made current directly and the selection goes through
                // OnSelectionChanged.
                grid.CurrentItem = selectionInfo.Item;
                this.OnSelectionChanged(selectionInfo);
            }

            // Point-3
            else
            {
                // A child item: its root parent is made current and expanded, and the child
                // becomes current inside the parent's "Children" detail context.
                grid.CurrentItem = selectionInfo.ParentItem;

                if (!grid.AreDetailsExpanded(selectionInfo.ParentItem))
                {
                    grid.ExpandDetails(selectionInfo.ParentItem);
                }

                var context = grid.GetChildContext(selectionInfo.ParentItem, "Children");
                if (context != null)
                {
                    context.CurrentItem = selectionInfo.Item;

                    // Only notified when the child context exists; otherwise the parent stays
                    // current with no selection change.
                    this.OnSelectionChanged(selectionInfo);
                }

                // Clears row selection in the master grid so only the child context's current item
                // stays marked.
                grid.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Updates selection with extracted item
        /// </summary>
        /// <param name="item">Instance of <see cref="VariableItemBindingViewModel"/>.</param>
        /// <param name="selectionInfo">Instance of <see cref="VariableBindingSelectionInfo"/>.</param>
        /// <returns>Selection information indicating either <c>Item</c> or <c>ParentItem</c> should be selected</returns>
        private VariableBindingSelectionInfo UpdateSelection(VariableItemBindingViewModel item, VariableBindingSelectionInfo selectionInfo)
        {
            // Item is always set; ParentItem is set only for variables that have a parent.
            selectionInfo.Item = item;

            // This condition is for child items fetching from Variables and Datasets
            if (item.VariableModel.Parent != null)
            {
                // Check for the root item
                IPropertyObject baseItem = item.VariableModel.Parent;
                // Walks up the parent chain to the root, e.g. from a field of a UDT array element
                // up to the array itself.
                while (baseItem?.Parent != null)
                {
                    baseItem = baseItem.Parent;
                }

                // Just get variable instead of dataset, i.e. Variables.UDT_ARR
                if (baseItem != null)
                {
                    // The root is looked up by its Name against FullName; ParentItem becomes null
                    // if the root is not in the shown list.
                    VariableItemBindingViewModel baseItemViewModel = this.ExtractVariable(baseItem.Name);
                    selectionInfo.ParentItem = baseItemViewModel;
                }
            }

            return selectionInfo;
        }

        private string ValidateVariableCreation()
        {
            var errorMsg = string.Empty;

            // Either helper can flag the name: NameValidation returning true, or
            // IsValidMultiByteName returning a non-empty message, yields the invalid-characters
            // error.
            if (ValidationHelper.NameValidation(this.variableName) || !string.IsNullOrEmpty(NameValidationHelper.IsValidMultiByteName(this.variableName)))
            {
                errorMsg = this._localizationFactory.GetLocalizedValue<string>(Constants.Localization.FeedbackZoneLocalizationAssembly + "ERROR_INVALIDCHARACTERS");
            }
            else if (!string.IsNullOrEmpty(this.VariableName))
            {
                // A whitespace-only name such as "   " is reported as invalid characters.
                if (string.IsNullOrWhiteSpace(this.VariableName))
                {
                    errorMsg = this._localizationFactory.GetLocalizedValue<string>(Constants.Localization.FeedbackZoneLocalizationAssembly + "ERROR_INVALIDCHARACTERS");
                }
                else if (this.variableCollection != null && this.variableCollection.Any(v => v.FullName.Equals(this.VariableName, StringComparison.CurrentCulture)))
                {
                    errorMsg = this._localizationFactory.GetLocalizedValue<string>(Constants.Localization.MainLocalizationAssembly + "MSG_VARIABLE_EXISTS");
                }
                else if (this._variableService.FindByName(this.variableName) != null)
                {
                    errorMsg = this._localizationFactory.GetLocalizedValue<string>(Constants.Localization.MainLocalizationAssembly + "MSG_VARIABLE_EXISTS");
                }
            }

            // An empty string means the name passed; AddVariable treats any other value as a
            // block.
            return errorMsg;
        }

        /// <summary>
        /// Represents variable selection information.
        /// </summary>
        public class VariableBindingSelectionInfo
        {
            /// <summary>
            /// Gets or sets binding source.
            /// </summary>
            /// It is expected and recommended that <c>BindingSource</c> always should be same as first element of <c>this.SelectedVariable.Parent</c>
            public string BindingSource { get; set; }

            /// <summary>
            /// Gets or sets variable item to be selected.
            /// </summary>
            public VariableItemBindingViewModel Item { get; set; }

            /// <summary>
            /// Gets or sets variable item parent to be selected.
            /// </summary>
            public VariableItemBindingViewModel ParentItem { get; set; }
        }
    }
}
