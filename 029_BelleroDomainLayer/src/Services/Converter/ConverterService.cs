/*
 * Keeps the project's value converters (scale, range, unit and expression) and turns each one into
 * a dictionary of parameters, such as formulas, range conditions, decimal places and rounding, for
 * whoever asks by converter id. New converters get a unique name from the "Converter1" template
 * and an id from the collection, and are added through the data connector. On adding, range
 * converters have their bound properties synchronized, the converter count is checked against the
 * ConverterCount validation, and OnConverterPropertyChanged is attached so later property edits
 * are republished as events. The constructor reads the unit formula file and the invocation
 * expression XML from the data path, so both must exist before the service can be built. Project
 * lifecycle overrides load, save and clear the collection, detaching handlers before converters
 * are disposed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Converter;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Converter;
using Bellero.DomainLayer.Interface.Services.Intellisense;
using Bellero.DomainLayer.Interfaces;
using Bellero.DomainLayer.Interfaces.Converter;
using Bellero.DomainLayer.Models.Binding;
using Bellero.DomainLayer.Models.Binding.Expression;
using Bellero.DomainLayer.Models.Binding.LanguageTable;
using Bellero.DomainLayer.Models.Converter;
using Bellero.DomainLayer.Models.ScreenDesign.Properties;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Services.Binding;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;

using static Bellero.DomainLayer.Helpers.DomainLayerUtilities;
using Bellero.SharedInterfaces.Extensions;

namespace Bellero.DomainLayer.Services.Converter
{
    /// <summary>
    /// Class for viewModel of converter
    /// </summary>
    internal class ConverterService : CoreServiceBase, IProjectChangeHandlers, IConverterService, IConverterQueryProvider, INamingService
    {
        #region Private Fields
        /// <summary>
        /// Max Converter count
        /// </summary>
        private int MAX_CONVERTERS_COUNT;

        /// <summary>
        /// Converter serializer instance.
        /// </summary>
        public IConverterDataFactory _converterFactory;

        /// <summary>
        /// Formula json file path
        /// </summary>
        private const string CONVERTER_FORMULA_PATH = @"\Configs\UnitConverterFormula\formula.dat";

        /// <summary>
        /// converter name
        /// </summary>
        private const string CONVERTER_NAME_TEMPLATE = "Converter1";

        /// <summary>
        /// File path of Expression.xml
        /// </summary>
        private const string ExpressionConverterFilePath = @"Configs\ExpressionConverter\Expression.xml";

        /// <summary>
        /// Converter data connector
        /// </summary>
        private IConverterDataConnector _converterDataConnector;

        /// <summary>
        /// Invocation Expression
        /// </summary>
        private IReadOnlyDictionary<string, IInvocationExpression> _invocationExpressions;

        /// <summary>
        /// Target Service
        /// </summary>
        private ITargetService _targetService;

        /// <summary>
        /// Range in range Converter count
        /// </summary>
        private int rangeInRangeConverter;

        /// <summary>
        /// operator values
        /// </summary>
        private Dictionary<int, string> operatorValues;

        /// <summary>
        /// Maximum count used for name generation
        /// </summary>
        private int count = Int32.MaxValue;

        /// <summary>
        /// Deserialized unit converter formulas
        /// </summary>
        internal IDictionary<string, object> FormulaObjects;
        #endregion

        #region public Methods

        /// <summary>
        /// Gets the Query Provider
        /// </summary>
        public IConverterQueryProvider QueryProvider => this;

        /// <summary>
        /// Check for the name if converter exists
        /// </summary>
        /// <param name="name">Name of the converter</param>
        /// <returns>true or false depending on whether name exists or not</returns>
        public bool ContainsName(string name)
        {
            // Asks the connector's collection directly, so the answer covers converters loaded
            // with the project as well as those added or removed through this service.
            return _converterDataConnector.Converters.ContainsName(name);
        }

        /// <summary>
        /// Finds converter from the converter collection based on id.
        /// </summary>
        /// <param name="id">id of converter object</param>
        /// <returns>converter object</returns>
        public IConverterData FindById(int id)
        {
            // Whatever the connector returns is passed through; the methods in this class treat a
            // null result as an unknown id.
            return _converterDataConnector.FindById(id);
        }

        /// <summary>
        /// Finds converter from the converter collection base on name.
        /// </summary>
        /// <param name="name">name of converter object</param>
        /// <returns>converter object</returns>
        public IConverterData FindByName(string name)
        {
            return _converterDataConnector.FindByName(name);
        }

        /// <summary>
        /// Fets all the converter
        /// </summary>
        /// <returns>List of Converter data objects.</returns>
        public IEnumerable<IConverterData> GetAllConverters()
        {
            // Hands out the connector's collection object itself, so callers see later additions
            // and removals made through this service.
            return _converterDataConnector.Converters;
        }

        /// <summary>
        /// Get converter based on calculation.
        /// </summary>
        /// <param name="converterId">converter id.</param>
        /// <returns>Converter convertion values.</returns>
        public IDictionary<string, object> GetConverterBasedOnId(int converterId, IBinding binding)
        {
            // The converter's Type string picks the branch; each check compares it with the
            // matching ConverterTypes enum name.
            IConverterData converter = _converterDataConnector.FindById(converterId);
            // An unknown id and a type that matches no branch both end in the empty dictionary at
            // the bottom, never null.
            if (converter != null)
            {
                if (converter.Type == ConverterTypes.Scale.ToString())
                {
                    // Convert.ToInt32 rounds doubles to the nearest integer, with halves going to
                    // the even neighbour (2.5 becomes 2, 3.5 becomes 4). A string that is not an
                    // integer throws FormatException.
                    int fromMin = Convert.ToInt32(converter.Properties["FromMin"], CultureInfo.InvariantCulture);
                    int fromMax = Convert.ToInt32(converter.Properties["FromMax"], CultureInfo.InvariantCulture);
                    int toMin = Convert.ToInt32(converter.Properties["ToMin"], CultureInfo.InvariantCulture);
                    int toMax = Convert.ToInt32(converter.Properties["ToMax"], CultureInfo.InvariantCulture);
                    // RetainRange is copied into the result unchanged as a boolean.
                    bool retainRange = Convert.ToBoolean(converter.Properties["RetainRange"], CultureInfo.InvariantCulture);

                    // DecimalPlaces comes back as the return value and Rounding through the out
                    // parameter. The expression branch below reuses the same helper.
                    int decimalPlaces = CalculateDecimalPlace(converter, out int round);

                    // Example: FromMin 0, FromMax 100, ToMin 0, ToMax 10 gives From {Min 0, Max
                    // 100} and To {Min 0, Max 10}, plus RetainRange, DecimalPlace and Round at the
                    // top level. These key names make up this method's output.
                    return new Dictionary<string, object>
                    {
                        ["From"] = new Dictionary<string, object> { ["Min"] = fromMin, ["Max"] = fromMax },
                        ["To"] = new Dictionary<string, object> { ["Min"] = toMin, ["Max"] = toMax },
                        ["RetainRange"] = retainRange,
                        ["DecimalPlace"] = decimalPlaces,
                        ["Round"] = round,
                    };
                }
                if (converter.Type == ConverterTypes.Range.ToString())
                {
                    // Range converters produce a single "Conditions" list, built row by row from
                    // the Range list property.
                    return CreateRangeConverterDic(converter);
                }

                if (converter.Type == ConverterTypes.Unit.ToString())
                {
                    // The TryParse result is not checked. Category text that does not parse leaves
                    // converterTypes at the enum's default value of 0.
                    Enum.TryParse(converter.Properties["Category"].ToString(), out UnitConverterTypes converterTypes);
                    // The unit dictionary combines the formula from GetConverterFormula with the
                    // target unit's name and the display settings.
                    return CreateUnitConverterDic(converterTypes, converter);
                }

                if (converter.Type == ConverterTypes.Expression.ToString())
                {
                    // The entries come from the expression binding source. DecimalPlace and Round
                    // are added afterwards under the same key names the scale branch uses.
                    Dictionary<string, object> expressionConverterDictionary = CreateExpressionConverterDic(converter, binding);
                    int currentDecimalPlace = CalculateDecimalPlace(converter, out int currentRounding);
                    expressionConverterDictionary.Add("DecimalPlace", currentDecimalPlace);
                    expressionConverterDictionary.Add("Round", currentRounding);
                    return expressionConverterDictionary;
                }
            }
            // Reached for a missing converter or for a Type string that matches none of the four
            // kinds.
            return new Dictionary<string, object>();
        }

        /// <summary>
        /// get the converters count.
        /// </summary>
        /// <returns>converters count.</returns>
        public int GetConvertersCount()
        {
            // ValidateMaxConverters reads this count through QueryProvider, which is this same
            // instance.
            return _converterDataConnector.Converters.Count;
        }

        /// <summary>
        /// get the expression recipes.
        /// </summary>
        /// <param name="converterId">converter id.</param>
        /// <returns>expression recipes.</returns>
        public List<IDictionary<string, object>> GetExpressionRecipesInfo(int converterId)
        {
            IConverterData converter = _converterDataConnector.FindById(converterId);
            if (converter != null)
            {
                // Only a converter whose "Expression" property holds a binding yields recipes. Any
                // other converter gives an empty list.
                return GetExpressionRecipesDictionary(converter);
            }
            // An unknown id gives an empty list rather than null.
            return new List<IDictionary<string, object>>();
        }

        /// <summary>
        /// get the expression variables.
        /// </summary>
        /// <param name="converterId">converter id.</param>
        /// <returns>expression variables.</returns>
        public List<IDictionary<string, object>> GetExpressionVariablesInfo(int converterId)
        {
            IConverterData converter = _converterDataConnector.FindById(converterId);
            if (converter != null)
            {
                // Same path as the recipe lookup: an expression binding source supplies the list,
                // and anything else gives an empty one.
                return GetExpressionVariablesDictionary(converter);
            }
            // An unknown id gives an empty list rather than null.
            return new List<IDictionary<string, object>>();
        }

        /// <summary>
        /// Calculate decimal place and round conversion factor
        /// </summary>
        /// <param name="converter"></param>
        /// <param name="round"></param>
        /// <returns></returns>
        private static int CalculateDecimalPlace(IConverterData converter, out int round)
        {
            // Both values go through the invariant-culture Convert.ToInt32, so doubles are rounded
            // and non-numeric strings throw. CreateDictionaryUnitConverter reads the same two
            // properties itself.
            var decimalPlace = Convert.ToInt32(converter.Properties["DecimalPlaces"], CultureInfo.InvariantCulture);
            round = Convert.ToInt32(converter.Properties["Rounding"], CultureInfo.InvariantCulture);
            return decimalPlace;
        }

        /// <summary>
        /// Create converter dictionary
        /// </summary>
        /// <param name="converter"></param>
        /// <param name="binding"></param>
        /// <returns></returns>
        private IDictionary<string, object> CreateDictionaryExpressionConverter(IConverterData converter, IBinding binding)
        {
            // The property is found by name. If it is missing, or its value is not a binding, the
            // method falls through to an empty dictionary.
            IProperty expressionProperty = converter.Properties.FirstOrDefault(x => x.Name == "Expression");

            if (expressionProperty?.Value is IBinding expressionBinding)
            {
                // If the binding's source is not an IExpressionBindingSource, the null-conditional
                // makes this return null rather than an empty dictionary.
                return (expressionBinding.Source as IExpressionBindingSource)?.GetLuaString(binding);
            }
            return new Dictionary<string, object>();
        }

        /// <summary>
        /// Create expression converter dictionary
        /// </summary>
        /// <param name="converter"></param>
        /// <param name="binding"></param>
        /// <returns></returns>
        private Dictionary<string, object> CreateExpressionConverterDic(IConverterData converter, IBinding binding)
        {
            // The as cast gives null when the returned IDictionary is not a concrete Dictionary
            // instance.
            return CreateDictionaryExpressionConverter(converter, binding) as Dictionary<string, object>;
        }

        /// <summary>
        /// Get expression recipe list
        /// </summary>
        /// <param name="converter"></param>
        /// <returns></returns>
        private List<IDictionary<string, object>> GetExpressionRecipesDictionary(IConverterData converter)
        {
            if (converter.Properties.FirstOrDefault(x => x.Name == "Expression")?.Value is IBinding expressionBinding)
            {
                // A source that is not an expression source and a source that returns null both
                // fall back to a new empty list, so callers never get null.
                return (expressionBinding.Source as IExpressionBindingSource)?.GetExpressionRecipesList() ?? new List<IDictionary<string, object>>();
            }

            return new List<IDictionary<string, object>>();
        }

        /// <summary>
        /// Gets the list of variables used for expression converter.
        /// </summary>
        /// <param name="converter"></param>
        /// <returns></returns>
        private List<IDictionary<string, object>> GetExpressionVariablesDictionary(IConverterData converter)
        {
            if (converter.Properties.FirstOrDefault(x => x.Name == "Expression")?.Value is IBinding expressionBinding)
            {
                // Same fallback as for recipes: no expression source, or a null list, gives an
                // empty list.
                return (expressionBinding.Source as IExpressionBindingSource)?.GetExpressionVariablesList() ?? new List<IDictionary<string, object>>();
            }

            return new List<IDictionary<string, object>>();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="converterFactory">converter factory</param>
        /// <param name="script"> Script Service </param>
        /// <param name="converterDataConnector">converter data connector</param>
        /// <param name="targetService">target service</param>
        public ConverterService(IConverterDataFactory converterFactory, ScriptServices.Interfaces.IScriptAccessService script,
            IConverterDataConnector converterDataConnector, ITargetService targetService)
        {
            // A null script service is rejected before any field is assigned or any event is
            // subscribed.
            if(script == null)
            {
                throw new ArgumentNullException(nameof(script));
            }

            this._targetService = targetService;
            this._converterDataConnector = converterDataConnector;
            this._converterFactory = converterFactory;
            // Any ConverterServiceDataChangedArgs published on the shared event handler marks the
            // service dirty. OnClosingProject sets IsDirty back to false.
            EventHandler.Subscribe<ConverterServiceDataChangedArgs>(args =>
                                                                    {
                                                                        IsDirty = true;
                                                                    });
            // The formula file is read during construction. If it is missing, File.OpenText throws
            // and no instance is created.
            FormulaObjects = SerialiseAndDeSerialiseFormula();
            // Maps ConditionProperty.Operator values to the operator text put into range
            // conditions; NotEqual becomes "~=". A range row whose Condition is not one of these
            // six keys makes the dictionary lookup in CreateDictionaryRangeConverter throw
            // KeyNotFoundException.
            operatorValues = new Dictionary<int, string>
            {
                { (int)ConditionProperty.Operator.EqualTo, "==" },
                { (int)ConditionProperty.Operator.LessThan, "<" },
                { (int)ConditionProperty.Operator.LessThanEqual, "<=" },
                { (int)ConditionProperty.Operator.GreaterThan, ">" },
                { (int)ConditionProperty.Operator.GreaterThanEqual, ">=" },
                { (int)ConditionProperty.Operator.NotEqual, "~=" }
            };
            // Publishes the converter count validation before any converter exists.
            // ValidateMaxConverters later validates against the same ConverterCount key.
            UpdateValidationFunctions();
            // Copies the table loaded from Expression.xml into a new dictionary, which is held
            // only through a read-only interface. A missing file throws FileNotFoundException
            // here.
            _invocationExpressions = new Dictionary<string, IInvocationExpression>(GetInvocationExpression());
        }

        /// <summary>
        /// Registers the converter count validation function.
        /// </summary>
        private void UpdateValidationFunctions()
        {
            // When no validation function is registered under ConverterCount, nothing is published
            // and the method returns quietly.
            var convertesService = ConverterServiceValidator.GetValidationFunction(ValidationKeys.ConverterCount.ToString());
            // The state that goes with the validation holds this instance under the Service key.
            var stateInfo = new Dictionary<string, object> { { StateInfoKey.Service.ToString(), this } };
            if (convertesService != null)
            {
                // The state is wrapped read-only before it goes out in the event.
                ServiceValidationAddedEvent serviceValidationAddedEvent =
                    new ServiceValidationAddedEvent(this, ValidationKeys.ConverterCount.ToString(), convertesService, new ReadOnlyDictionary<string, object>(stateInfo));
                EventPublisher.Publish(serviceValidationAddedEvent);
            }
        }

        /// <summary>
        /// Gets the <see cref="IService"/> related to this instance.
        /// </summary>
        internal override ServiceType ServiceType => ServiceType.ConverterService;

        /// <summary>
        /// Create binding contents.
        /// </summary>
        /// <param name="expression"></param>
        /// <returns></returns>
        public IDictionary<string, object> CreateBindingSource(string expression)
        {
            // Example: the expression "a+b" gives {"Source": {"Type": "Binding", "BindingType":
            // "Expression", "Source": {"Expression": "a+b"}}}. The binding service receives this
            // nested shape.
            IDictionary<string, object> converterDic = new Dictionary<string, object>();
            IDictionary<string, object> sourceDic = new Dictionary<string, object>
            {
                ["Type"] = "Binding",
                ["BindingType"] = "Expression",
                ["Source"] = new Dictionary<string, object>
                {
                    ["Expression"] = expression
                }
            };
            // The outer dictionary has only the "Source" entry.
            converterDic.Add("Source", sourceDic);
            return converterDic;
        }

        /// <summary>
        /// Create the converter based on data.
        /// </summary>
        /// <param name="data">data</param>
        /// <returns>converter object</returns>
        public IConverterData CreateConverterFromData(IDictionary<string, object> data, bool isNew = false)
        {
            // If the factory field is null, the result is null and nothing below runs.
            IConverterData tempConverter = _converterFactory?.CreateConverterModelFromData(data, isNew);
            // Only new converters are renamed, given an id, added and hooked. With isNew false,
            // the converter built from the data is returned without being added to the collection.
            if (isNew && tempConverter != null)
            {
                // This instance is passed as the naming service, and its DoesSuggestedNameExist
                // checks names against the converter collection.
                tempConverter.Name = NamingServiceHelper.GetNextAvailableName(this, tempConverter.Name, count, CopyModelType.Converter);
                // The id is assigned before AddConverter, so the converter joins the collection
                // already carrying its final id.
                tempConverter.Id = GetNextAvailableConverterId();
                _converterDataConnector.AddConverter(tempConverter);
                // Range converters need their data-bound condition fields synchronized once they
                // are in the collection.
                if (tempConverter.Type == ConverterTypes.Range.ToString())
                {
                    UpdateBindingsForRangeConverter(tempConverter);
                }
                // The count is validated after the add, so the check includes the new converter.
                ValidateMaxConverters();
                // Removing the handler before adding it means the converter ends up with exactly
                // one subscription, even if it was already hooked.
                tempConverter.PropertyChanged -= OnConverterPropertyChanged;
                tempConverter.PropertyChanged += OnConverterPropertyChanged;
            }

            // Null when the factory is missing or produced nothing.
            return tempConverter;
        }

        /// <summary>
        /// create converter with arguments.
        /// </summary>
        /// <param name="converter">converter object.</param>
        /// <returns>converter object.</returns>
        public IConverterData CreateConverterWithArgs(IConverterData converter)
        {
            // No name or id is assigned here, so the caller must supply both. Unlike the
            // Create*Converter methods, no count-changed event is raised.
            this.AddConverterElement(converter);
            return converter;
        }

        /// <summary>
        /// generate the expression converter instance.
        /// </summary>
        /// <returns>converter object.</returns>
        public IConverterData CreateExpressionConverter()
        {
            // Each Create*Converter method follows the same order: free name from the template,
            // next free id, factory call, add to the collection, then the count-changed event.
            string availableName = NamingServiceHelper.GetNextAvailableName(this, CONVERTER_NAME_TEMPLATE, count, CopyModelType.Converter);
            int availableConverterId = this.GetNextAvailableConverterId();
            var newConverter = this._converterFactory.CreateExpressionConverter(availableConverterId, ConverterTypes.Expression.ToString());
            newConverter.Name = availableName;
            // The binding is set before AddConverterElement attaches OnConverterPropertyChanged,
            // so setting it does not go out as a converter change event through this service.
            this.ExpressionConverterBindingCreation(newConverter);
            this.AddConverterElement(newConverter);
            // The count event is published only after the converter is in the collection.
            this.RaiseConverterCountChangedEvent();
            return newConverter;
        }

        /// <summary>
        /// generate the range converter instance.
        /// </summary>
        /// <returns>converter object.</returns>
        public IConverterData CreateRangeConverter()
        {
            // Same order as the expression converter, but no binding step.
            string availableName = NamingServiceHelper.GetNextAvailableName(this, CONVERTER_NAME_TEMPLATE, count, CopyModelType.Converter);
            int availableConverterId = this.GetNextAvailableConverterId();
            var newConverter = this._converterFactory.CreateRangeConverter(availableConverterId, ConverterTypes.Range.ToString());
            newConverter.Name = availableName;
            // AddConverterElement also synchronizes the bound properties of the range converter.
            this.AddConverterElement(newConverter);
            this.RaiseConverterCountChangedEvent();
            return newConverter;
        }

        /// <summary>
        /// generate the scale converter instance.
        /// </summary>
        /// <returns>converter object.</returns>
        public IConverterData CreateScaleConverter()
        {
            // Same sequence for the scale kind: name, id, factory, add, event.
            string availableName = NamingServiceHelper.GetNextAvailableName(this, CONVERTER_NAME_TEMPLATE, count, CopyModelType.Converter);
            int availableConverterId = this.GetNextAvailableConverterId();
            var newConverter = this._converterFactory.CreateScaleConverter(availableConverterId, ConverterTypes.Scale.ToString());
            newConverter.Name = availableName;
            this.AddConverterElement(newConverter);
            this.RaiseConverterCountChangedEvent();
            return newConverter;
        }

        /// <summary>
        /// generate the unit converter instance.
        /// </summary>
        /// <returns>converter object.</returns>
        public IConverterData CreateUnitConverter()
        {
            // Same sequence for the unit kind: name, id, factory, add, event.
            string availableName = NamingServiceHelper.GetNextAvailableName(this, CONVERTER_NAME_TEMPLATE, count, CopyModelType.Converter);
            int availableConverterId = this.GetNextAvailableConverterId();
            var newConverter = this._converterFactory.CreateUnitConverter(availableConverterId, ConverterTypes.Unit.ToString());
            newConverter.Name = availableName;
            this.AddConverterElement(newConverter);
            this.RaiseConverterCountChangedEvent();
            return newConverter;
        }

        /// <summary>
        /// Checks whether a suggestes name exists or not
        /// </summary>
        /// <param name="suggestedNewName">suggestedNewName</param>
        /// <param name="modelType">modelType</param>
        /// <param name="parentId">parentId</param>
        /// <param name="additionalInfo">additionalInfo</param>
        /// <returns>bool</returns>
        public bool DoesSuggestedNameExist(string suggestedNewName, CopyModelType modelType, int? parentId = null, object additionalInfo = null)
        {
            // Only converter names are checked. Any other model type is reported as free.
            if (modelType == CopyModelType.Converter)
            {
                // Names are compared by the collection's own ContainsName, the same check
                // ContainsName above uses.
                return _converterDataConnector.Converters.ContainsName(suggestedNewName);
            }
            return false;
        }

        /// <summary>
        /// bind the converter.
        /// </summary>
        /// <param name="converter">converter object.</param>
        public void ExpressionConverterBindingCreation(IConverterData converter)
        {
            // The stored expression text is read from the property value. A null value would make
            // the ToString call below throw.
            object expressionObj = converter.Properties["Expression"];
            // The expression text is wrapped in a binding source dictionary and turned into a
            // binding by the target's binding service. The binding is set only if the property is
            // a concrete Property; otherwise the step is skipped.
            IDictionary<string, object> dbSource = CreateBindingSource(expressionObj.ToString());
            ((converter.Properties.FirstOrDefault(x => x.Name == "Expression")) as Property)?.SetBinding(_targetService.BindingService.Create("Expression", dbSource));
        }

        /// <summary>
        /// Get the formula for the selected converter type.
        /// </summary>
        /// <param name="converter">converter.</param>
        /// <returns>formula</returns>
        public Dictionary<string, object> GetConverterFormula(IConverterData converter)
        {
            // Stays empty when formulas failed to load, or when no JSON category matches and the
            // converter is not Temperature.
            Dictionary<string, object> temp_dic = new Dictionary<string, object>();
            if (FormulaObjects != null)
            {
                // Category is unboxed straight to UnitConverterTypes, so a string stored there
                // would throw InvalidCastException.
                object converterTypes = converter.Properties["Category"];
                string categoryName = ((UnitConverterTypes)converterTypes).ToString();
                // The formula JSON is expected to hold "Categories" as a list of dictionaries,
                // each with a "Category" name and a "Units" list.
                if (FormulaObjects?["Categories"] is List<object> categoryList)
                {
                    foreach (object category in categoryList)
                    {
                        Dictionary<string, object> itemsDic = category as Dictionary<string, object>;
                        // Category names are matched without regard to case, so "length" in the
                        // file matches Length.
                        if (itemsDic != null && (itemsDic["Category"]).ToString().Equals(categoryName, StringComparison.CurrentCultureIgnoreCase))
                        {
                            string fromUnit = string.Empty;
                            string toUnit = string.Empty;
                            double numerator = 0;
                            double denominator = 0;
                            List<object> unitList = itemsDic["Units"] as List<object>;
                            // The enum values of FromUnit and ToUnit become unit names that can be
                            // compared with the "Unit" entries in the file.
                            CreateToAndFromValue(categoryName, ref fromUnit, ref toUnit, converter.Properties["FromUnit"], converter.Properties["ToUnit"]);
                            if (unitList != null)
                            {
                                // Every unit is scanned. The last matching entry wins for each
                                // side, and one entry can match both sides when from and to are
                                // the same unit.
                                foreach (object item in unitList)
                                {
                                    Dictionary<string, object> unitDic = item as Dictionary<string, object>;
                                    if (unitDic != null && (unitDic["Unit"]).ToString().Equals(fromUnit, StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        // The from unit's factor becomes the denominator of the
                                        // ratio computed below.
                                        numerator = Convert.ToDouble(unitDic["Factor"], CultureInfo.InvariantCulture);
                                    }

                                    if (unitDic != null && (unitDic["Unit"]).ToString().Equals(toUnit, StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        // The to unit's factor becomes the numerator of the ratio
                                        // computed below.
                                        denominator = Convert.ToDouble(unitDic["Factor"], CultureInfo.InvariantCulture);
                                    }
                                }
                            }

                            // Example: a from factor of 1 and a to factor of 1000 give evaluate
                            // 1000. If the from unit is not found, numerator stays 0 and evaluate
                            // is infinity; if neither unit is found, it is 0/0, which is NaN.
                            var evaluate = denominator / numerator;
                            // The reciprocal is used, so for a ratio of 1000 this gives "_value
                            // *0.001". An infinite ratio gives 1/∞ = 0, so "_value *0".
                            temp_dic.Add("From", "_value *" + (1 / evaluate).ToString(CultureInfo.InvariantCulture));

                            // Only infinity is special-cased, and it is written as the ∞
                            // character. A NaN ratio falls to the else branch and prints as "NaN".
                            if (Double.IsInfinity(evaluate))
                            {
                                string unixDate = "∞";
                                temp_dic.Add("To", "_value *" + unixDate);
                            }
                            else
                            {
                                // Invariant formatting keeps a dot as the decimal separator in the
                                // formula text, whatever the current culture.
                                temp_dic.Add("To", "_value *" + evaluate.ToString(CultureInfo.InvariantCulture));
                            }

                            // Returns at the first matching category, so the hard-coded
                            // temperature formulas below run only when the file has no matching
                            // entry.
                            return temp_dic;
                        }
                    }
                }

                // Fallback formulas for temperature when the formula file has no Temperature
                // category.
                if (((UnitConverterTypes)converterTypes).ToString() == UnitConverterTypes.Temperature.ToString())
                {
                    var fromUnit = converter.Properties["FromUnit"];
                    var toUnit = converter.Properties["ToUnit"];

                    // Equals compares the boxed enum values, so the same unit on both sides gives
                    // identity formulas.
                    if (!(fromUnit.Equals(toUnit)))
                    {
                        // Example: with F as the from unit and an input of 100, "From" gives
                        // (100*1.8)+32 = 212 and "To" gives (100-32)/1.8, about 37.78.
                        if ((UnitTempList)fromUnit == UnitTempList.F)
                        {
                            temp_dic.Add("From", "(_value*1.8)+32");
                            temp_dic.Add("To", "(_value-32)/1.8");
                        }
                        else if ((UnitTempList)fromUnit == UnitTempList.C)
                        {
                            // For C as the from unit the two formulas are swapped. Any other unit
                            // value adds nothing, leaving the dictionary empty.
                            temp_dic.Add("From", "(_value-32)/1.8");
                            temp_dic.Add("To", "(_value*1.8)+32");
                        }
                    }
                    else
                    {
                        // The same unit on both sides passes the value through unchanged in both
                        // directions.
                        temp_dic.Add("From", "_value");
                        temp_dic.Add("To", "_value");
                    }
                }
            }

            // The caller gets an empty dictionary when nothing above matched.
            return temp_dic;
        }

        /// <summary>
        /// Get the item based on the match string.
        /// </summary>
        /// <param name="tokens">string token</param>
        /// <param name="searchString">search items</param>
        /// <param name="counts">agrelated column.</param>
        /// <returns>item</returns>
        public ISearchResult GetItem(IEnumerable<string> tokens, string searchString, int counts)
        {
            // The search is limited to converters: one ConverterFilterItem bound to this service
            // is the only filter passed in.
            var filterItemList = new List<IFilterItem>();
            filterItemList.Add(new ConverterFilterItem(this));

            // ExecuteFilter does the token matching against that filter list and returns its
            // result.
            return this.ExecuteFilter(tokens, searchString, counts, filterItemList);
        }

        /// <summary>
        /// get the suggestedName
        /// </summary>
        /// <param name="suggestedName">suggestedName</param>
        /// <param name="modelType">modelType</param>
        /// <returns>suggestedName</returns>
        public string GetSuggestedName(string suggestedName, CopyModelType modelType)
        {
            // Returns an empty string for every input and model type.
            return string.Empty;
        }

        /// <summary>
        /// cleanup operation for converter.
        /// </summary>
        public override void OnClosingProject()
        {
            // Every loaded converter is detached from OnConverterPropertyChanged before it is
            // disposed, so no change events are republished for it from then on.
            foreach (IConverterData item in this._converterDataConnector.Converters)
            {
                item.PropertyChanged -= OnConverterPropertyChanged;

                item?.Dispose();
            }

            // The collection is cleared after the loop, not inside it, so it is not changed while
            // being enumerated.
            this._converterDataConnector.Converters?.Clear();
            // A closed project has no unsaved converter changes; the dirty flag is reset before
            // the base class runs its own cleanup.
            this.IsDirty = false;
            base.OnClosingProject();
        }

        /// <summary>
        /// Load the converter data.
        /// </summary>
        /// <param name="path">project path</param>
        public override void OnProjectCreating(string path)
        {
            // Clearing first keeps the previous project's converters out of the collection. Create
            // runs before Load for the given path.
            this._converterDataConnector.Converters?.Clear();
            this._converterDataConnector.Create(path);
            this._converterDataConnector.Load(path);
            ConverterObservableCollection convertCollection = this._converterDataConnector.Converters;
            if (convertCollection != null)
            {
                foreach (IConverterData item in convertCollection)
                {
                    // Expression converters loaded from disk have their Expression binding rebuilt
                    // from the stored expression text.
                    if (item.Type == ConverterTypes.Expression.ToString())
                    {
                        this.ExpressionConverterBindingCreation(item);
                    }

                    // Each loaded converter gets the property-changed handler once, after any
                    // binding was rebuilt.
                    item.PropertyChanged += OnConverterPropertyChanged;
                }
            }

            // The count is validated once, after the whole load, rather than once per converter.
            ValidateMaxConverters();
        }

        /// <summary>
        /// redo operation for converter.
        /// </summary>
        public override void OnRebuildingAllProject()
        {
            // Saves with a null path and, unlike OnSavingProject, does not call the base
            // implementation.
            this._converterDataConnector.Save(null);
        }

        /// <summary>
        /// save the converter.
        /// </summary>
        public override void OnSavingProject()
        {
            // Converters are written before the base save logic runs.
            this._converterDataConnector.Save(null);
            base.OnSavingProject();
        }

        /// <summary>
        /// on converter count changed.
        /// </summary>
        public void RaiseConverterCountChangedEvent()
        {
            // The event carries an empty string as its payload.
            EventPublisher.Publish<ConverterChangedEvent>(new ConverterChangedEvent(string.Empty));
        }

        /// <summary>
        /// refresh the converter.
        /// </summary>
        public void RefreshConverterForUndoRedo(IConverterData model, IDictionary<string, object> data)
        {
            // Existing errors are first copied as warnings, then the stored properties are applied
            // again from data.
            this.RefreshValidationMessage(model);
            _converterFactory.SetConverterProperties(model, data);
            // Range converters need their bound fields synchronized again after the properties
            // were replaced.
            if (model.Type == ConverterTypes.Range.ToString())
            {
                UpdateBindingsForRangeConverter(model);
            }
            // The literal "Expression" is the same text as ConverterTypes.Expression.ToString()
            // used elsewhere.
            if (model.Type == "Expression")
            {
                ExpressionConverterBindingCreation(model);
            }
            // The binding-changed event goes out last, once properties and bindings are back in
            // place.
            EventPublisher.Publish<ConverterPropertyChangedBindingEvent>(new ConverterPropertyChangedBindingEvent(model.Id));
        }

        /// <summary>
        /// refresh the converter.
        /// </summary>
        public void RefreshModel(IConverterData model)
        {
            // The factory resets the model itself. Unlike the undo/redo path, there is no range
            // synchronization or validation refresh here.
            _converterFactory.SetConverter(model);
            if (model.Type == "Expression")
            {
                ExpressionConverterBindingCreation(model);
            }
            // Publishes the same binding-changed event as the undo/redo refresh.
            EventPublisher.Publish<ConverterPropertyChangedBindingEvent>(new ConverterPropertyChangedBindingEvent(model.Id));
        }

        /// <summary>
        /// remove converter data from collection based on index.
        /// </summary>
        /// <param name="id">index of the collection.</param>
        public bool Remove(int id, bool raiseCountUpdateEvent = true)
        {
            IConverterData model = this._converterDataConnector.FindById(id);
            // The id and name are captured before removal, so the removal event can carry them
            // even after the model is disposed.
            Dictionary<int, string> removeItem = new Dictionary<int, string>();
            if (model == null)
            {
                // An unknown id returns false with no events published.
                return false;
            }

            removeItem.Add(id, model.Name);
            // The handler is detached before removal and disposal, so later notifications from
            // this model are not republished.
            model.PropertyChanged -= OnConverterPropertyChanged;
            bool isSuceeded = this._converterDataConnector.RemoveConverter(model);
            // Validation runs after removal, so the count it sees no longer includes this
            // converter.
            ValidateMaxConverters();
            model?.Dispose();
            // Callers can hold back the count-changed event. The removal binding event below goes
            // out whenever the converter existed.
            if (raiseCountUpdateEvent)
            {
                this.RaiseConverterCountChangedEvent();
            }
            EventPublisher.Publish(new ConverterRemoveBindingEvent(removeItem));
            // Returns the connector's own result; the events above are published whatever it
            // reports.
            return isSuceeded;
        }

        /// <summary>
        /// Used to Get the Invocation Expression for the string
        /// </summary>
        /// <returns>IInvocationExpression</returns>
        public bool TryGetInvocationExpression(string key, out IInvocationExpression invocationExpression)
        {
            // A null key is rejected with ArgumentException before the lookup.
            if (key == null)
            {
                throw new ArgumentException("key");
            }
            // Keys are the expression text from the XML "expression" attribute, not the "name"
            // attribute.
            return _invocationExpressions.TryGetValue(key, out invocationExpression);
        }

        /// <summary>
        /// Used to get the error model for specific feedback item.
        /// </summary>
        /// <param name="feedbackItem">feedback item</param>
        internal override IValidate GetErrorModel(IFeedbackItem feedbackItem)
        {
            // Only converter feedback items are resolved. Any other item type returns null.
            ConverterFeedbackItem converterFeedback = feedbackItem as ConverterFeedbackItem;
            IValidate validate = null;
            if (converterFeedback != null)
            {
                // The converter is found by the feedback item's ConverterID. Null comes back if it
                // is missing or does not implement IValidate.
                validate = this._converterDataConnector?.FindById(converterFeedback.ConverterID) as IValidate;
            }
            return validate;
        }

        /// <summary>
        /// Creates the feedback item with the error and property name.
        /// </summary>
        /// <param name="error">Error</param>
        /// <param name="propertyName">Property name</param>
        /// <param name="parameter">Parameter</param>
        /// <returns></returns>
        protected override IFeedbackItem CreateFeedbackItem(ErrorIdentifier error, string propertyName, params object[] parameter)
        {
            // Feedback created here always uses converter id 0, and the parameter array is not
            // used.
            return new ConverterFeedbackItem(error, 0, propertyName);
        }

        /// <summary>
        /// create to and from value
        /// </summary>
        /// <param name="categoryName">category Name</param>
        /// <param name="fromUnitValue">fromUnitValue</param>
        /// <param name="toUnitValue">toUnitValue</param>
        /// <param name="fromUnit">fromUnit</param>
        /// <param name="toUnit">toUnit</param>
        private static void CreateToAndFromValue(string categoryName, ref string fromUnitValue, ref string toUnitValue, object fromUnit, object toUnit)
        {
            // Each category casts the boxed unit values to its own enum, so the names match the
            // "Unit" entries in the formula file. An unknown category leaves both ref strings as
            // the caller set them.
            if (categoryName == UnitConverterTypes.Area.ToString())
            {
                fromUnitValue = ((UnitAreaList)fromUnit).ToString();
                toUnitValue = ((UnitAreaList)toUnit).ToString();
            }
            else if (categoryName == UnitConverterTypes.Length.ToString())
            {
                fromUnitValue = ((UnitLengthList)fromUnit).ToString();
                toUnitValue = ((UnitLengthList)toUnit).ToString();
            }
            else if (categoryName == UnitConverterTypes.Pressure.ToString())
            {
                fromUnitValue = ((UnitPressureList)fromUnit).ToString();
                toUnitValue = ((UnitPressureList)toUnit).ToString();
            }
            else if (categoryName == UnitConverterTypes.Temperature.ToString())
            {
                fromUnitValue = ((UnitTempList)fromUnit).ToString();
                toUnitValue = ((UnitTempList)toUnit).ToString();
            }
            else if (categoryName == UnitConverterTypes.Volume.ToString())
            {
                fromUnitValue = ((UnitVolumeList)fromUnit).ToString();
                toUnitValue = ((UnitVolumeList)toUnit).ToString();
            }
            else if (categoryName == UnitConverterTypes.Weight.ToString())
            {
                fromUnitValue = ((UnitWeightList)fromUnit).ToString();
                toUnitValue = ((UnitWeightList)toUnit).ToString();
            }
        }

        /// <summary>
        /// Get the invocation expression by reading the xml file.
        /// </summary>
        /// <returns>Gets the dictionary for Invocation Expression</returns>
        private static Dictionary<string, IInvocationExpression> GetInvocationExpression()
        {
            // The relative config path is joined to the data path returned by GetBelleroDataPath.
            string dataPath = Path.Combine(GetBelleroDataPath(), ExpressionConverterFilePath);
            if (!File.Exists(dataPath))
            {
                // A missing file stops construction of the service, because the constructor calls
                // this method.
                throw new FileNotFoundException("Expression File Not Found: Configs\\ExpressionConverter\\Expression.xml");
            }
            // The root element must be InvocationExpressions. Any other root gives an empty table.
            XElement xmlData = XDocument.Load(dataPath).Element("InvocationExpressions");
            Dictionary<string, IInvocationExpression> returnValue = new Dictionary<string, IInvocationExpression>();
            if (xmlData == null)
            {
                return returnValue;
            }
            foreach (XElement expressionChild in xmlData.Elements())
            {
                // Children missing either the expression or the name attribute are skipped.
                string expressionString = expressionChild.Attribute("expression")?.Value;
                string expressionName = expressionChild.Attribute("name")?.Value;
                if (expressionString != null && expressionName != null)
                {
                    int parameterCount;
                    // A missing or non-numeric ParameterCount leaves parameterCount at 0.
                    int.TryParse(expressionChild.Attribute("ParameterCount")?.Value, out parameterCount);
                    // Entries are keyed by expression text, so two children with the same
                    // expression make Add throw ArgumentException.
                    returnValue.Add(expressionString, new InvocationExpression() { Name = expressionName, ParameterCount = parameterCount, Expression = expressionString });
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Local private method to return the serialized and de-serialized object of formula.dat(json) file
        /// </summary>
        private static IDictionary<string, object> SerialiseAndDeSerialiseFormula()
        {
            string jsonText;
            // Plain concatenation relies on the constant's leading backslash as the path
            // separator. A missing file throws from File.OpenText.
            using (StreamReader reader = File.OpenText(GetBelleroDataPath() + CONVERTER_FORMULA_PATH))
            {
                // The whole file is read before the reader is disposed, and the text is then
                // parsed as JSON.
                jsonText = reader.ReadToEnd();
            }

            // Deserialize the data
            return JsonHelper.Deserialize(jsonText) as IDictionary<string, object>;
        }

        /// <summary>
        /// adding the converter(local method only).
        /// </summary>
        /// <param name="converter">converter.</param>
        private void AddConverterElement(IConverterData converter)
        {
            // A null converter is ignored without error.
            if (converter == null)
            {
                return;
            }

            // Same steps as for a new converter in CreateConverterFromData: add, range
            // synchronization, count validation, then the handler.
            this._converterDataConnector.AddConverter(converter);
            if (converter.Type == ConverterTypes.Range.ToString())
            {
                UpdateBindingsForRangeConverter(converter);
            }
            // The count is validated after the add, so the check includes this converter.
            ValidateMaxConverters();
            // The handler is added without removing it first.
            converter.PropertyChanged += OnConverterPropertyChanged;
        }

        /// <summary>
        /// Local private to return the dictionary object of unit converter.
        /// </summary>
        /// <param name="enumData"></param>
        /// <param name="converter"></param>
        /// <param name="formula"></param>
        /// <returns></returns>
        private Dictionary<string, object> CreateDictionaryUnitConverter(string enumData, IConverterData converter, Dictionary<string, object> formula)
        {
            // The same invariant-culture conversions as CalculateDecimalPlace, plus the
            // UnitDisplay flag.
            int decimal_place_count = Convert.ToInt32(converter.Properties["DecimalPlaces"], CultureInfo.InvariantCulture);
            bool unit_display = Convert.ToBoolean(converter.Properties["UnitDisplay"], CultureInfo.InvariantCulture);
            int round = Convert.ToInt32(converter.Properties["Rounding"], CultureInfo.InvariantCulture);
            // With a null formula the result is an empty dictionary. Otherwise its "From" and "To"
            // strings are copied next to the display settings.
            if (formula != null)
            {
                return new Dictionary<string, object>
                {
                    ["Round"] = round,
                    ["UnitDisplay"] = unit_display,
                    ["Unit"] = enumData,
                    ["DecimalPlace"] = decimal_place_count,
                    ["From"] = formula["From"],
                    ["To"] = formula["To"]
                };
            }

            // Reached only when the formula argument is null.
            return new Dictionary<string, object>();
        }

        /// <summary>
        /// Local private to return the dictionary object of unit converter.
        /// </summary>
        /// <param name="converterTypes"></param>
        /// <param name="converter"></param>
        /// <returns></returns>
        private Dictionary<string, object> CreateUnitConverterDic(UnitConverterTypes converterTypes, IConverterData converter)
        {
            // The dictionary starts empty and stays empty for a category with no branch below.
            Dictionary<string, object> unit_formula;
            Dictionary<string, object> unit_converter_dic = new Dictionary<string, object>();
            // The formula is built for every category before the branch picks the unit enum.
            unit_formula = GetConverterFormula(converter);
            // ToUnit is read as an integer only to look up the target unit's name.
            int toType = Convert.ToInt32(converter.Properties["ToUnit"], CultureInfo.InvariantCulture);
            if (converterTypes == UnitConverterTypes.Area)
            {
                // The number goes through its string form into Enum.TryParse. An undefined value
                // such as 7 still parses, and its ToString is then "7".
                Enum.TryParse(toType.ToString(CultureInfo.InvariantCulture), out UnitAreaList eumAreaList);
                unit_converter_dic = CreateDictionaryUnitConverter(eumAreaList.ToString(), converter, unit_formula);
            }
            else if (converterTypes == UnitConverterTypes.Length)
            {
                // Same lookup as the Area branch, using the Length units.
                Enum.TryParse(toType.ToString(CultureInfo.InvariantCulture), out UnitLengthList eumLengthList);
                unit_converter_dic = CreateDictionaryUnitConverter(eumLengthList.ToString(), converter, unit_formula);
            }
            else if (converterTypes == UnitConverterTypes.Pressure)
            {
                // Same lookup as the Area branch, using the Pressure units.
                Enum.TryParse(toType.ToString(CultureInfo.InvariantCulture), out UnitPressureList eumPressureList);
                unit_converter_dic = CreateDictionaryUnitConverter(eumPressureList.ToString(), converter, unit_formula);
            }
            else if (converterTypes == UnitConverterTypes.Temperature)
            {
                // Same lookup as the Area branch, using the Temperature units.
                Enum.TryParse(toType.ToString(CultureInfo.InvariantCulture), out UnitTempList eumTempList);
                unit_converter_dic = CreateDictionaryUnitConverter(eumTempList.ToString(), converter, unit_formula);
            }
            else if (converterTypes == UnitConverterTypes.Volume)
            {
                // Same lookup as the Area branch, using the Volume units.
                Enum.TryParse(toType.ToString(CultureInfo.InvariantCulture), out UnitVolumeList eumVolumeList);
                unit_converter_dic = CreateDictionaryUnitConverter(eumVolumeList.ToString(), converter, unit_formula);
            }
            else if (converterTypes == UnitConverterTypes.Weight)
            {
                // Same lookup as the Area branch, using the Weight units.
                Enum.TryParse(toType.ToString(CultureInfo.InvariantCulture), out UnitWeightList eumWeightList);
                unit_converter_dic = CreateDictionaryUnitConverter(eumWeightList.ToString(), converter, unit_formula);
            }

            // Empty when the category matched none of the six branches.
            return unit_converter_dic;
        }

        /// <summary>
        /// get the unique ID to converter.
        /// </summary>
        /// <returns>id</returns>
        private int GetNextAvailableConverterId()
        {
            // The id comes from the collection, so it is unique among the converters it currently
            // holds.
            return this._converterDataConnector.Converters.GetNextAvailableId();
        }

        /// <summary>
        /// converter property changed event.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">property changed event.</param>
        private void OnConverterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Senders that are not converters are ignored.
            IConverterData converter = sender as IConverterData;
            if (converter == null)
            {
                return;
            }
            else if (e.PropertyName == "Name")
            {
                // A rename publishes the new name with the id. The checks below then skip the
                // generic event for Name.
                EventPublisher.Publish<ConverterModifiedBindingEvent>(new ConverterModifiedBindingEvent(converter.Name, converter.Id));
            }

            // Changes to ToType, FromType or Expression affect bindings, so they raise the
            // binding-specific event instead of the generic one.
            if (e.PropertyName == "ToType" || e.PropertyName == "FromType" || e.PropertyName == "Expression")
            {
                EventPublisher.Publish<ConverterPropertyChangedBindingEvent>(new ConverterPropertyChangedBindingEvent(converter.Id));
            }
            else if (e.PropertyName != "Name")
            {
                // Any other property change except Name raises the plain property-changed event
                // with the converter id.
                EventPublisher.Publish<ConverterPropertyChangedEvent>(new ConverterPropertyChangedEvent(converter.Id));
            }
        }

        /// <summary>
        /// Update range converter
        /// </summary>
        /// <param name="converter"></param>
        private void UpdateBindingsForRangeConverter(IConverterData converter)
        {
            // The Range property is found by the ConverterTypes.Range name. A converter without
            // one is left as it is.
            var rangeProperty = converter.Properties.FirstOrDefault(prop => prop.Name == ConverterTypes.Range.ToString());

            if (rangeProperty == null)
            {
                return;
            }

            // Only data-bound children are synchronized, each against the target service with this
            // converter as context.
            rangeProperty.Children.OfType<IBindableProperty>()
                                    .Where(p => p.IsDataBound)
                                    .ForEach(p => BindingOperations.Synchronize(p, this._targetService, converter));
        }

        /// <summary>
        /// get the max converters count.
        /// </summary>
        /// <returns>max converter count.</returns>
        public int GetMaxConverters()
        {
            // Returns whatever SetMaxConverters last stored, or 0 if it was never called.
            return this.MAX_CONVERTERS_COUNT;
        }

        /// <summary>
        /// refresh the validation message.
        /// </summary>
        /// <param name="converter">converter object.</param>
        public void RefreshValidationMessage(IConverterData converter)
        {
            // Converters that do not implement IValidate are left as they are.
            IValidate validate = converter as IValidate;
            if (validate != null)
            {
                // ToList takes a snapshot, so AddError can change the error store while the loop
                // runs.
                foreach (ConverterFeedbackItem item in validate.GetErrors().OfType<ConverterFeedbackItem>().ToList())
                {
                    // Each error is copied as a Warning that keeps the message key, parameter,
                    // converter id and property name.
                    ConverterFeedbackItem newItem = new ConverterFeedbackItem(new ErrorIdentifier(ErrorLevels.Warning, item.Identifier.ErrorMessageKey, item.Identifier.ErrorParameter), item.ConverterID, item.PropertyName);
                    // The warning copy is added under the same property name as the original
                    // error.
                    validate?.AddError(item.PropertyName, new List<IFeedbackItem>() { newItem });
                }
            }
        }

        /// <summary>
        /// Set the maximum number of converters allowed.
        /// </summary>
        /// <param name="convertersCount">Maximum number of converter allowed</param>
        public void SetMaxConverters(int convertersCount)
        {
            // Stored as given; nothing here checks the value against the current count.
            this.MAX_CONVERTERS_COUNT = convertersCount;
        }

        /// <summary>
        /// Set the maximum number of Range in Range Converter allowed.
        /// </summary>
        /// <param name="rangecount">Maximum number of Range in Range Converter allowed</param>
        public void SetMaxRangeInRangeConverters(int rangecount)
        {
            // Stored as given, without any range check.
            this.rangeInRangeConverter = rangecount;
        }

        /// <summary>
        /// Validate Max Converters
        /// </summary>
        public void ValidateMaxConverters()
        {
            // Validates the live count under the ConverterCount key that UpdateValidationFunctions
            // registered.
            this.ValidateProperty(ValidationKeys.ConverterCount.ToString(), QueryProvider.GetConvertersCount());
        }

        /// <summary>
        /// Methods check the number of converter ui.
        /// </summary>
        /// <param name="value">Value as Integer type</param>
        /// <returns>Return a Boolean</returns>
        public bool ValidateRangeConverterItemsUiLimit(int value)
        {
            // Uses the user-defined RangeConverter limit when one is present, otherwise 255. The
            // check is inclusive, so a value equal to the limit passes.
            return value <= (this.ApplicationLimits.UserDefinedLimits?.RangeConverter ?? 255);
        }

        /// <summary>
        /// Create Range converter Dictionary
        /// </summary>
        /// <param name="converter"></param>
        /// <returns></returns>
        private Dictionary<string, object> CreateDictionaryRangeConverter(IConverterData converter)
        {
            // Splitting "Range" on '.' gives the one-element path ["Range"].
            var rangeProperty = converter.Properties.GetProperty("Range".Split(new char[]{ '.'}));
            // FromType and ToType are unboxed straight to int, so any other stored type throws
            // InvalidCastException.
            int fromType = (int)converter.Properties["FromType"];
            int toType = (int)converter.Properties["ToType"];
            Dictionary<string, object> converterData = new Dictionary<string, object>();
            if (rangeProperty != null)
            {
                // Conditions are produced only when the Range value is a list property. Otherwise
                // the result has no "Conditions" key.
                if (rangeProperty.Value is IListProperty rangeListProperties)
                {
                    List<Dictionary<string, object>> conditions = new List<Dictionary<string, object>>();
                    foreach (IPropertyCollectionValue properties in rangeListProperties.Contents)
                    {
                        // Each row supplies FromData, Condition and a ToData resolved by type.
                        var fromValue = properties["FromData"];
                        var toValue = GetToValue(properties, toType);
                        var condition = properties["Condition"];
                        // A full row becomes a comparison. A row that has a result but lacks a
                        // from value or condition becomes the "otherwise" case. Rows with no
                        // result are dropped.
                        if (fromValue != null && toValue != null && condition != null)
                        {
                            // Example: Numeric from type, FromData 10, Condition LessThan, Numeric
                            // ToData 5 gives {"Condition": "Values[1]<10", "ResultValue": 5}.
                            var conditionDictionary = new Dictionary<string, object>
                            {
                                ["Condition"] = GetFromValue(fromType, fromValue, operatorValues[(int)condition]),
                                ["ResultValue"] = GetToValue(toType, toValue)
                            };
                            conditions.Add(conditionDictionary);
                        }
                        else if (toValue != null)
                        {
                            // This row has a result but no complete comparison, so it becomes the
                            // fallback case.
                            var conditionDictionary = new Dictionary<string, object>
                            {
                                ["Condition"] = "otherwise",
                                ["ResultValue"] = GetToValue(toType, toValue)
                            };
                            conditions.Add(conditionDictionary);
                        }
                    }
                    // Rows are added in list order, so the conditions keep the order of the Range
                    // list.
                    converterData.Add("Conditions", conditions);
                }
            }
            return converterData;
        }

        /// <summary>
        /// Local private to return the dictionary object of Range converter
        /// </summary>
        /// <param name="converter"></param>
        /// <returns></returns>
        private Dictionary<string, object> CreateRangeConverterDic(IConverterData converter)
        {
            return this.CreateDictionaryRangeConverter(converter);
        }

        /// <summary>
        /// Get the From condition
        /// </summary>
        /// <param name="fromType"></param>
        /// <param name="value"></param>
        /// <param name="fromOperator"></param>
        /// <returns></returns>
        private object GetFromValue(int fromType, object value, string fromOperator)
        {
            // FromData with the text "otherwise" becomes the fallback case, whatever the operator.
            if (Convert.ToString(value, CultureInfo.InvariantCulture) == "otherwise")
            {
                return "otherwise";
            }
            else
            {
                switch (fromType)
                {
                    case (int)RangeToFields.Boolean:
                        {
                            // The boolean is formatted by CommonHelper.ConvertBoolToLowCaseString
                            // and then appended after the operator.
                            return string.Format(CultureInfo.InvariantCulture, "Values[1]" + fromOperator + "{0}", CommonHelper.ConvertBoolToLowCaseString(Convert.ToBoolean(value, CultureInfo.InvariantCulture)));
                        }
                    case (int)RangeToFields.Numeric:
                        {
                            // Invariant formatting writes 2.5 as "Values[1]>=2.5", never "2,5".
                            return string.Format(CultureInfo.InvariantCulture, "Values[1]" + fromOperator + "{0}", value);
                        }
                    case (int)RangeToFields.String:
                        {
                            // Backslashes are escaped before quotes. In the other order, the
                            // backslash added for each quote would be doubled again. Example: a"b
                            // becomes Values[1]=="a\"b".
                            value = value.ToString().Replace("\\", "\\\\").Replace("\"", "\\\"");
                            return string.Format(CultureInfo.InvariantCulture, "Values[1]" + fromOperator + "\"{0}\"", value);
                        }
                    case (int)RangeToFields.Date_Time:
                        {
                            // Dates are compared as UnixTime values, computed by
                            // GetUnixEpochValue.
                            uint unixDateValue = this.GetUnixEpochValue(value);
                            return string.Format(CultureInfo.InvariantCulture, "Values[1]" + fromOperator + "{0}", unixDateValue);
                        }
                    default:
                        // A from type outside these four cases gives an empty condition string.
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Get the To condition
        /// </summary>
        /// <param name="properties"></param>
        /// <param name="toType"></param>
        /// <returns></returns>
        private object GetToValue(IPropertyCollectionValue properties, int toType)
        {
            object toValue = null;
            // For LanguageText, the result is the "Name" entry of the language table binding's
            // source value.
            if (toType == (int)RangeToFields.LanguageText)
            {
                IProperty toTextProperty = properties.GetProperty(new[] { "ToData" });
                if (toTextProperty != null)
                {
                    LanguageTableBinding languageTableBinding = toTextProperty.Value as LanguageTableBinding;
                    if (languageTableBinding != null)
                    {
                        (languageTableBinding.Source?.SourceValue as IDictionary<string, object>)?.TryGetValue("Name", out toValue);
                    }
                }
            }
            else
            {
                // Every other type takes the raw ToData value.
                toValue = properties["ToData"];
            }

            return toValue;
        }

        /// <summary>
        /// Get the To condition
        /// </summary>
        /// <param name="toType"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private object GetToValue(int toType, object value)
        {
            switch (toType)
            {
                case (int)RangeToFields.Boolean:
                    {
                        // Booleans are converted with the invariant culture.
                        return Convert.ToBoolean(value, CultureInfo.InvariantCulture);
                    }

                case (int)RangeToFields.Numeric:
                case (int)RangeToFields.LanguageText:
                    {
                        // Numeric and language-text values are passed through unchanged.
                        return value;
                    }

                case (int)RangeToFields.String:
                    {
                        // Strings are escaped the same way as in GetFromValue and then quoted.
                        // Example: C:\x becomes "C:\\x" with the quotes included.
                        return string.Format(CultureInfo.InvariantCulture, "\"{0}\"", Convert.ToString(value, CultureInfo.InvariantCulture).Replace("\\", "\\\\").Replace("\"", "\\\""));
                    }

                case (int)RangeToFields.Date_Time:
                    {
                        // Dates become the same UnixTime value used in conditions.
                        return this.GetUnixEpochValue(value);
                    }

                case (int)RangeToFields.ColorID:
                case (int)RangeToFields.ColorCode:
                    {
                        // Color IDs and color codes both use the BrushValue's Value, or 0 when the
                        // value is not a BrushValue.
                        BrushValue brushValue = value as BrushValue;
                        var brushIndex = 0;
                        if (brushValue != null)
                        {
                            brushIndex = brushValue.Value;
                        }

                        return brushIndex;
                    }
                default:
                    // Unknown result types give an empty string.
                    return string.Empty;
            }
        }

        /// <summary>
        /// Get the Unix TimeStamp Value
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private uint GetUnixEpochValue(object value)
        {
            // The parse result is not checked, so unparsable text leaves DateTime.MinValue.
            // NoCurrentDateDefault gives a time-only input the default date instead of today.
            DateTime.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture, DateTimeStyles.NoCurrentDateDefault, out var dateTime);
            // A value on the default date, such as a time-only input, is taken as an offset from
            // that date's midnight.
            if (dateTime.Date == default(DateTime).Date)
            {
                // Subtracting the UnixTime of default(DateTime) leaves a value that depends only
                // on the time of day.
                var date = UnixTime.ToUnixTime(dateTime) - UnixTime.ToUnixTime(default(DateTime));
                return date;
            }
            else
            {
                // Values with a real date are converted as they are.
                return UnixTime.ToUnixTime(dateTime);
            }
        }
        #endregion
    }
}
