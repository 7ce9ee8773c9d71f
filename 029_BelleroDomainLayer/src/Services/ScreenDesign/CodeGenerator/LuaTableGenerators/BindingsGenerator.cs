/*
 * Builds the Lua "Bindings" table for one screen. Generate walks the screen's first property
 * object and all its descendants, turning each bound property into a dictionary with a Target, a
 * Source, and optional Converters and Mode entries, and passes the collected list to CreateTable.
 * When the screen id is 0 it also appends bindings owned by the variable, target, recipe, alarm,
 * operation-log, alarm-export and data-logging services. Bindings with a converter source go
 * through CreateExpression, which registers expressions with the expression generator and forwards
 * expression variables and recipes; plain bindings go through CreateSource. Recipe references are
 * collected per screen id in _recipeList and PanelRecipeList and named "Ingredient1",
 * "Ingredient2" and so on; these collections outlive a single Generate call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Alarm;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Converter;
using Bellero.DomainLayer.Interface.Models.DataLogging;
using Bellero.DomainLayer.Interface.Models.Recipe;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Models.Alarm;
using Bellero.DomainLayer.Models.Binding.Expression;
using Bellero.DomainLayer.Models.Binding.Recipe;
using Bellero.DomainLayer.Models.Binding.Variable;
using Bellero.DomainLayer.Models.Recipe;
using Bellero.DomainLayer.Services.ScreenDesign.CodeGenerator;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.Utilities;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface.Services;
using Bellero.SharedInterfaces.Extensions;


namespace Bellero.DomainLayer.Services.ScreenDesign.CodeGenerator.LuaTableGenerators
{
    /// <summary>
    /// Implements IBindingsGenerator on top of AbstractLuaTableGenerator. The dictionaries below
    /// are keyed by screen id and are shared across all methods and across successive Generate
    /// calls, so output for one screen can depend on what earlier calls stored.
    /// </summary>
    internal class BindingsGenerator : AbstractLuaTableGenerator, IBindingsGenerator
    {
        #region Fields

        /// <summary>
        /// Recipe binding-info dictionaries per screen id, holding both recipe-control entries and
        /// ingredient entries (the latter carry a generated Name). Generate seeds an empty list for
        /// each screen, PopulateRecipeControlList and PopulateRecipeIngredientList fill it, and
        /// CleanUp replaces the whole dictionary.
        /// </summary>
        private IDictionary<int, List<IDictionary<string, object>>> _recipeList;

        /// <summary>
        /// Expression dictionaries returned by CreateExpression, grouped by screen id.
        /// CreateBinding adds to it only when Generate has already created the key for that screen.
        /// CreateTargetBinding uses key 0 whatever screen id it is given.
        /// </summary>
        private IDictionary<int, List<IDictionary<string, object>>> expressionList;

        /// <summary>
        /// Created on first use by GenerateRecipeIngredientName; its count drives the numeric
        /// suffix of each new ingredient name. Only that method touches it, so the numbering keeps
        /// rising across screens and across CleanUp.
        /// </summary>
        private List<string> ingredientNames;

        /// <summary>
        /// Resolved once in the constructor; every service this generator reads (variables, alarms,
        /// recipes, converters, data logging, script access, screen generators) is reached through
        /// it.
        /// </summary>
        private readonly ITargetService targetServcie;

        #endregion Fields



        #region Properties

        /// <summary>
        /// Recipes referenced by expression converters, grouped by screen id. CreateExpression
        /// appends to it without checking for duplicates, so a recipe used by two expressions on
        /// one screen appears twice.
        /// </summary>
        public IDictionary<int, List<IDictionary<string, object>>> PanelRecipeList { get; set; }

        /// <summary>
        /// Exposes the same dictionary instance as _recipeList; assigning it replaces the list that
        /// the Populate methods write into.
        /// </summary>
        public IDictionary<int, List<IDictionary<string, object>>> RecipeList { get => _recipeList; set => _recipeList = value; }

        /// <summary>
        /// Overrides the base generator's type name with "Bindings".
        /// </summary>
        protected override string GeneratorType
        {
            get
            {
                return @"Bindings";
            }
        }
        #endregion Properties
        #region Constructors

        /// <summary>
        /// Resolves the target service and starts with empty per-screen dictionaries;
        /// ingredientNames stays null until the first ingredient name is generated.
        /// </summary>
        public BindingsGenerator()
        {
            targetServcie = DomainServiceLocator.Default.Resolve<ITargetService>();
            expressionList = new Dictionary<int, List<IDictionary<string, object>>>();
            _recipeList = new Dictionary<int, List<IDictionary<string, object>>>();
            PanelRecipeList = new Dictionary<int, List<IDictionary<string, object>>>();
        }
        #endregion Constructors
        #region Public Methods

        /// <summary>
        /// Returns one binding entry per bound property of a service-owned object, with the screen
        /// passed on as root so CreateBinding builds the Target and Source. CreateBinding can
        /// return null for restricted or script-suppressed properties, and that null is added to
        /// the list as is.
        /// </summary>
        public List<IDictionary<string, object>> AppendVariables(IPropertyObject target, string targetType, IScreen screen)
        {
            var items = new List<IDictionary<string, object>>();
            foreach (var property in target.Properties)
            {
                if (property.Value is IBinding)
                {
                    // Skips the "Source" property of variables, every property of alarm groups and
                    // alarms, and the "Value" property of ingredients; all other properties whose
                    // value is an IBinding are kept.
                    if (!(target is IVariable && property.Name == @"Source"))
                    {
                        if (!(target is IAlarmGroup) && !(target is IAlarm))
                        {
                            if (!(target is IIngredient) || !property.Name.Equals("Value"))
                            {
                                items.Add(CreateBinding(target, property, screen, targetType));
                            }
                        }
                    }
                }
            }
            return items;
        }

        /// <summary>
        /// Resets only the recipe list before the base clean-up. expressionList, PanelRecipeList
        /// and the ingredient name counter keep their contents.
        /// </summary>
        public override void CleanUp()
        {
            _recipeList = new Dictionary<int, List<IDictionary<string, object>>>();
            base.CleanUp();
        }

        /// <summary>
        /// When the converter source names an expression, the binding reads that expression's
        /// computed result instead of the raw source. For example, name "Expr3" gives Object
        /// ["Expressions", "Expr3"] and Property ["ResultValue"]. Without an "Expression" key the
        /// result is null.
        /// </summary>
        public Dictionary<string, object> CreateConverterSource(IBindingSource converterSource, string name)
        {
            if (converterSource.SourceValue != null && converterSource.SourceValue.ContainsKey("Expression"))
            {
                return new Dictionary<string, object> {
                  { "Object", new List<string> { @"Expressions", $"{name}" } },
                  { "Property", new List<object> { @"ResultValue" } }
                };
            }
            return null;
        }

        /// <summary>
        /// Builds the converter dictionary for a binding whose converter source holds an
        /// "Expression" id. It looks up the converter and branches on its Type: "Range" becomes a
        /// Conditions node, "Expression" updates an already registered expression and gathers its
        /// variables and recipes, and any other type becomes a scaling or unit node. Returns an
        /// empty dictionary when the property is not bound, and null when there is no expression id
        /// or no converter with that id.
        /// </summary>
        public IDictionary<string, object> CreateExpression(IPropertyObject propertyObject, IProperty property, int screenId = 0)
        {
            var binding = property.Value as IBinding;
            if (binding == null)
            {
                return new Dictionary<string, object>();
            }

            if (binding.ConverterSource != null && binding.ConverterSource.SourceValue != null && binding.ConverterSource.SourceValue.ContainsKey("Expression"))
            {
                // The id is parsed with the invariant culture. If ConverterService is null,
                // converterData is null and the method falls through to return null.
                var converterData = targetServcie.ConverterService?.QueryProvider.FindById(Convert.ToInt32((binding.ConverterSource.SourceValue)["Expression"], System.Globalization.CultureInfo.InvariantCulture));
                // The bound property's own source is built first so every branch can wrap it,
                // either as a one-item list (Range) or as a single dictionary.
                var source = CreateSource(propertyObject, property, screenId);
                if (converterData != null)
                {
                    var expressionConverterDictionary = targetServcie.ConverterService?.QueryProvider.GetConverterBasedOnId(converterData.Id, binding);
                    // TwoWay is written into the converter dictionary for every type except Range,
                    // so the converter node itself carries the mode.
                    if (binding.Mode == BindingMode.TwoWay && converterData.Type != "Range")
                    {
                        expressionConverterDictionary.Add("Mode", "TwoWay");
                    }
                    // Range converters take a list of inputs under "Values"; all other types take
                    // one input under "Source".
                    var keyTag = (converterData.Type == "Range") ? "Values" : "Source";
                    object target = expressionConverterDictionary;

                    // For Range, only the "Conditions" entry of the converter dictionary becomes
                    // the payload instead of the whole dictionary. TryGetValue sets target to null
                    // when that entry is missing.
                    if (converterData.Type == "Range")
                    {
                        expressionConverterDictionary.TryGetValue(GetConverterType(converterData.Type), out target);
                    }
                    var sourceList = new List<IDictionary<string, object>>();
                    sourceList.Add(source);
                    var result = new Dictionary<string, object>();
                    if (converterData.Type == "Range")
                    {
                        // Example: a Range converter gives {Type: "Conditions", Values: [source],
                        // Conditions: <conditions>}, which is then registered as a new expression.
                        result = new Dictionary<string, object> {
                              { "Type" , GetConverterType(converterData.Type) },
                              { keyTag, sourceList },
                              { GetConverterType(converterData.Type), target}
                        };
                        targetServcie.ScreenService.ExpressionGeneratorService.RegisterExpression(result);

                    }
                    else if (converterData.Type == "Expression")
                    {

                        // The "Object" entry is read as a list whose second element is the
                        // expression's variable name. That name becomes the result's only entry,
                        // so callers can point their Source at Expressions.<name>.
                        if (expressionConverterDictionary.TryGetValue("Object", out List<object> exprVarNameObjList))
                        {
                            bool isUnaryMinusOp = TOAHelper.IsUnaryMinusExpressionNode(expressionConverterDictionary);
                            result.Add(@"Name", exprVarNameObjList[1].ToString());
                            // Instead of registering a new expression, the existing one is updated
                            // with the converter's DecimalPlace and Round values and with whether
                            // its root node is a unary minus.
                            targetServcie.ScreenService.ExpressionGeneratorService.UpdateRegisteredExpression(exprVarNameObjList[1].ToString(), expressionConverterDictionary["DecimalPlace"], expressionConverterDictionary["Round"], isUnaryMinusOp);
                        }
                        // Variables used inside the expression are handed to the variables
                        // generator so they are emitted as well.
                        var expressionVariables = targetServcie.ConverterService?.QueryProvider.GetExpressionVariablesInfo(converterData.Id);
                        if (expressionVariables != null)
                        {
                            foreach (var expressionVariableData in expressionVariables)
                            {
                                targetServcie.ScreenService.VariablesGeneratorService.AddExpressionVariablesList(expressionVariableData);
                            }
                        }

                        // Recipes used inside the expression are appended under this screen id,
                        // creating the list on first use.
                        var expressionRecipes = targetServcie.ConverterService?.QueryProvider.GetExpressionRecipesInfo(converterData.Id);
                        if (expressionRecipes != null)
                        {
                            foreach (var expressionRecipeData in expressionRecipes)
                            {
                                if (!PanelRecipeList.ContainsKey(screenId))
                                {
                                    PanelRecipeList.Add(screenId, new List<IDictionary<string, object>>() { expressionRecipeData });
                                }
                                else
                                {
                                    PanelRecipeList[screenId].Add(expressionRecipeData);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Example: a "Unit" converter gives {Type: "UnitConverter", Source:
                        // source, UnitConverter: <whole converter dictionary>}. Unknown types fall
                        // back to "ScalingConverter" through GetConverterType.
                        result = new Dictionary<string, object> {
                              { "Type" , GetConverterType(converterData.Type) },
                              { keyTag, source },
                              { GetConverterType(converterData.Type), target}
                        };
                        targetServcie.ScreenService.ExpressionGeneratorService.RegisterExpression(result);

                    }
                    return result;
                }
            }
            return null;
        }
        /// <summary>
        /// Translates a binding's source into {Object: [kind, name], Property: path}. The kind
        /// comes from binding.Type, and the name and path come from the matching Get*Properties
        /// helper, which fills them through ref parameters. Example: a variable binding resolving
        /// to FullName "Tank1.Level" with property "Value" gives Object ["Variables",
        /// "Tank1.Level"] and Property ["Value"]. Returns an empty dictionary when the property is
        /// not bound.
        /// </summary>
        public IDictionary<string, object> CreateSource(IPropertyObject obj, IProperty property, int screenId = 0)
        {
            var binding = property.Value as IBinding;
            if (binding == null)
            {
                return new Dictionary<string, object>();
            }

            var returnValue = new Dictionary<string, object>();
            var objName = string.Empty;
            var sourceType = string.Empty;
            var prop = new List<object>();
            if (binding.Type == @"Variable")
            {
                sourceType = @"Variables";
                // An indirect (array-indexed) variable source is resolved through a script node
                // parsed from its ElementName, which supplies both the object name and the target
                // property path. Direct sources are looked up by id instead.
                var source = binding.Source as VariableIndirectBindingSource;
                if (source != null)
                {
                    var value = ExpressionHelper.GetScriptNodeByExpresion(targetServcie, source.ElementName).GetArrayIndirectSourceDictionary();
                    objName = value["ObjectName"].ToString();
                    prop = value["TargetProperty"] as List<object>;

                }
                else
                {
                    GetVariableProperties(binding, ref objName, ref prop);
                }
            }
            else if (binding.Type == @"GraphicObject")
            {
                // Graphic-object sources are addressed inside the container. When the source
                // object is the screen model itself, the kind becomes "Parent", the name is
                // dropped, and the path is remapped by GetScreenProperties.
                sourceType = @"Container";
                var isScreen = false;
                GetGraphicObjectProperties(binding, ref objName, ref prop, ref isScreen);
                if (isScreen)
                {
                    sourceType = @"Parent";
                    objName = string.Empty;
                    prop = GetScreenProperties(prop);
                }
            }
            else if (binding.Type == @"Target")
            {
                // Target-configuration sources use the first segment of the property path as the
                // object name; GetTargetProperties removes it from the path.
                sourceType = @"TargetConfigurations";
                GetTargetProperties(binding, ref objName, ref prop);
            }
            else if (binding.Type == @"Recipe")
            {

                // Both recipe modes use "Recipes" as the kind. The control branch registers the
                // recipe control once per screen, and the ingredient branch looks up or generates
                // an "IngredientN" name that becomes objName. Any other mode leaves the kind and
                // name unset.
                var bindingMode = (binding as RecipeBinding)?.RecipeBindObjectTypeData;
                if (bindingMode != null)
                {
                    switch (bindingMode.Value)
                    {
                        case RecipeBindingType.RecipeControl:
                            sourceType = @"Recipes";
                            var recipeControlBindingInfo = targetServcie.RecipeService.GetRecipeControlBindingInfo();
                            GetRecipeControlProperties(binding, ref objName, ref prop);
                            PopulateRecipeControlList(screenId, recipeControlBindingInfo);
                            break;
                        case RecipeBindingType.Ingredient:
                            sourceType = @"Recipes";
                            var recipeBindingInfo = GetRecipeIngredientValues(binding, ref prop);
                            PopulateRecipeIngredientList(screenId, recipeBindingInfo, ref objName);
                            break;
                    }
                }
            }
            else if (binding.Type == @"Alarm")
            {
                var alarmMode = (binding as IAlarmBinding)?.AlarmBindObjectTypeData;
                if (alarmMode != null)
                {
                    switch (alarmMode.Value)
                    {
                        // An alarm-group source is written straight into returnValue with no
                        // object name, and the group name is put into the property path instead,
                        // e.g. Object ["Alarm"], Property [groupName, propertyName].
                        case AlarmBindObjectType.AlarmGroup:
                            sourceType = @"Alarm";
                            GetAlarmGroupProperties(binding, ref objName, ref prop);
                            returnValue[@"Object"] = new List<string> { sourceType };
                            returnValue[@"Property"] = prop;
                            break;
                        case AlarmBindObjectType.AlarmRecord:
                            // Alarm records are exposed as variables, so the kind is "Variables"
                            // and the name is the alarm's variable name.
                            sourceType = @"Variables";
                            GetAlarmRecordProperties(binding, ref objName, ref prop);
                            break;
                        case AlarmBindObjectType.Alarm:
                            sourceType = @"Alarm";
                            objName = string.Empty;
                            GetAlarmProperties(binding, ref prop);
                            break;
                        case AlarmBindObjectType.OperationLog:
                            sourceType = @"OperationLog";
                            objName = string.Empty;
                            GetOperationLogProperties(binding, ref prop);
                            break;
                    }
                }
            }
            // Only the alarm-group case fills returnValue, so this returns its prebuilt shape and
            // skips the generic one.
            if (returnValue.Count > 0)
            {
                return returnValue;
            }
            // The object name is included only when it is non-blank. Alarm, operation-log and
            // screen "Parent" sources, and ids that resolve to nothing, produce a one-element
            // Object list.
            if (!string.IsNullOrWhiteSpace(objName))
            {
                return new Dictionary<string, object>
                {
                    { "Object", new List<string> { sourceType, objName} },
                    { "Property", prop }
                };
            }
            return new Dictionary<string, object>
            {
                { "Object", new List<string> { sourceType } },
                { "Property", prop }
            };
        }

        /// <summary>
        /// Entry point for one screen. It rejects sources that are not IScreen, prepares the
        /// per-screen lists, generates the container bindings, and for screen id 0 adds every
        /// service-owned binding before the base class turns the list into a Lua table.
        /// </summary>
        public override string Generate(object source, int indent)
        {


            var propertyObject = source as IPropertyObject;
            if (propertyObject == null)
            {
                throw new ArgumentException(@"source");
            }
            var screen = propertyObject as IScreen;
            if (screen == null)
            {
                throw new ArgumentException(@"source should be of type IScreen");
            }
            // Both per-screen lists must exist before bindings are generated: CreateBinding only
            // records expressions when the key is present, and recipe population adds to it.
            if (!expressionList.ContainsKey(screen.Id))
            {
                expressionList.Add(screen.Id, new List<IDictionary<string, object>>());
            }
            if (!_recipeList.ContainsKey(screen.Id))
            {
                _recipeList.Add(screen.Id, new List<IDictionary<string, object>>());
            }
            // Bindings come from the screen's first property object; First throws if the screen
            // has none. GenerateBindings is lazy, so this ToHashSet call is where CreateBinding
            // actually runs, along with its expression and recipe side effects. Dictionaries
            // compare by reference, so the set only merges identical instances, such as repeated
            // nulls.
            var results = GenerateBindings(propertyObject.PropertyObjects.First(),screen).ToHashSet();
            // Only for screen id 0 are bindings from the services appended; other screens contain
            // only their own container bindings.
            if (screen.Id == 0)
            {
                foreach (var variable in targetServcie.VariableService.Variables)
                {
                    IPropertyObject target = variable;
                    if (variable != null)
                    {
                        var variables = AppendVariables(target, @"Variables", screen);
                        if (variables != null && variables.Any())
                            results.AddRange(variables);
                    }
                }

                // Target configuration bindings are passed the screen id, which here is 0.
                var targetConfigurationBindings = AppendTargetVariables(targetServcie.Target, @"TargetConfigurations", screen.Id);
                results.AddRange(targetConfigurationBindings);

                var recipeBindings = AppendRecipeVariables(screen);
                results.AddRange(recipeBindings);

                var alarmBindings = AppendAlarmVariables(screen);
                results.AddRange(alarmBindings);

                var operationLogBindings = AppendOperationLog(screen);
                results.AddRange(operationLogBindings);

                var exportObjs = AppendExportAlarmData();
                results.AddRange(exportObjs);

                var dataLoggingBindings = AppendDataLogging(screen);
                results.AddRange(dataLoggingBindings);

            }
            // The collected entries are serialized by the base class's CreateTable at the
            // requested indent.
            return CreateTable(results, indent, false);
        }

        #endregion Public Methods

        /// <summary>
        /// Returns the set difference of all property names of the object and those allowed into
        /// the bindings output. Example: names {A, B, C} with allowed {B} gives {A, C}.
        /// GetObjectPropertyPairsCore skips every property in this result.
        /// </summary>
        protected static IEnumerable<string> ExcludePropertyNames(IPropertyObject propObj)
        {
            IEnumerable<string> properties = BelleroPropertyNames(propObj);
            IEnumerable<string> includedProperties = BelleroBindingsGeneratePropertyNames(propObj);
            return properties.Except(includedProperties);
        }

        #region Private Methods

        /// <summary>
        /// Alarm groups are passed with target type "Alarm" and their alarms with "Variables".
        /// Union merges each batch while dropping entries that are the same instance, including
        /// repeated nulls.
        /// </summary>
        private List<IDictionary<string, object>> AppendAlarmVariables(IScreen screenData)
        {
            var histories = new List<IDictionary<string, object>>();
            foreach (var grp in targetServcie.AlarmService.AlarmGroups)
            {
                IPropertyObject groupobj = grp;
                if (groupobj != null)
                {
                    var group = AppendVariables(groupobj, @"Alarm", screenData);
                    histories = histories.Union(group).ToList();
                }
                foreach (var alrm in grp.Alarms)
                {
                    if (alrm != null)
                    {
                        var alarm = AppendVariables(alrm, @"Variables", screenData);
                        histories = histories.Union(alarm).ToList();
                    }
                }
            }
            return histories;
        }
        /// <summary>
        /// Collects data-logging bindings. Direct bound properties (except "TriggerVariable") and
        /// bound items of collection properties both become "Logging" targets, which
        /// CreateTargetBinding addresses as [groupName, childName].
        /// </summary>
        private List<IDictionary<string, object>> AppendDataLogging(IScreen screenData)
        {
            var histories = new List<IDictionary<string, object>>();
            foreach (var loggingGroup in targetServcie.DataLoggingService.GetLoggingGroups())
            {
                IPropertyObject loggingGroupObject = loggingGroup;
                if (loggingGroupObject != null)
                {
                    List<IDictionary<string, object>> groupItems = new List<IDictionary<string, object>>();
                    foreach (var property in loggingGroupObject.Properties)
                    {
                        if (property.Value is IBinding)
                        {
                            // The trigger variable binding is skipped here, so it produces no
                            // Logging entry.
                            if (property.Name == "TriggerVariable")
                            {
                                continue;
                            }
                            var binding = CreateTargetBinding(loggingGroup, property, property, @"Logging");
                            // Empty dictionaries from CreateTargetBinding are dropped for direct
                            // properties. Collection items are added without this check, but they
                            // are already known to be bindings.
                            if (binding.Any())
                            {
                                groupItems.Add(binding);
                            }
                        }
                        if (property.Value is IPropertyCollectionCore propertyCollectionCore)
                        {
                            foreach (var item in propertyCollectionCore)
                            {
                                if (item.Value is IBinding)
                                {
                                    histories.Add(CreateTargetBinding(loggingGroup, property, item, @"Logging"));
                                }
                            }
                        }
                    }
                    histories = histories.Union(groupItems).ToList();
                }
            }
            return histories;
        }
        /// <summary>
        /// Export settings of the alarm configuration; CreateTargetBinding maps an IAllAlarm owner
        /// to Property ["ExportData", childName].
        /// </summary>
        private IEnumerable<IDictionary<string, object>> AppendExportAlarmData()
        {
           return AppendTargetVariables(targetServcie.AlarmService.AllAlarmConfig, @"Alarm");
        }
        /// <summary>
        /// Operation-log bindings; CreateTargetBinding addresses them as [propertyName, mapped
        /// childName] under "OperationLog".
        /// </summary>
        private List<IDictionary<string, object>> AppendOperationLog(IScreen screenData)
        {
            var operationLog = targetServcie.AlarmService.OperationLogGroup;
            return AppendTargetVariables(operationLog, @"OperationLog");
        }
        /// <summary>
        /// Walks every ingredient of every group of every recipe family, then the single recipe
        /// control. Passing "Recipes" makes CreateTarget resolve the target name through
        /// CreateRecipeTarget, which also registers the recipe in _recipeList.
        /// </summary>
        private List<IDictionary<string, object>> AppendRecipeVariables(IScreen screenData)
        {
            var histories = new List<IDictionary<string, object>>();

            foreach (var family in targetServcie.RecipeService.RecipeFamilies)
            {
                foreach (var group in family.Groups)
                {
                    
                    foreach (var ingredient in group.Ingredients)
                    {
                        if (ingredient != null)
                        {
                            var ingredientVariables = AppendVariables(ingredient, @"Recipes", screenData);
                            histories = histories.Union(ingredientVariables).ToList();
                        }
                    }
                }
            }
            var recipeControl = targetServcie.RecipeService.RecipeControl;
            var recipeControlVariables = AppendVariables(recipeControl, @"Recipes", screenData);
            histories = histories.Union(recipeControlVariables).ToList();
            return histories;
        }
        /// <summary>
        /// Only properties whose value is a property collection are examined, and each bound item
        /// inside becomes one target binding. Bindings stored directly on the object are not
        /// collected here.
        /// </summary>
        private List<IDictionary<string, object>> AppendTargetVariables(IPropertyObject propertyObject, string targetType,int screenId=0)
        {
            var histories = new List<IDictionary<string, object>>();
            foreach (var property in propertyObject.Properties)
            {
                if (property.Value is IPropertyCollectionCore propertyCollectionCore)
                {
                    foreach (var item in propertyCollectionCore)
                    {
                        if (item.Value is IBinding)
                        {
                            histories.Add(CreateTargetBinding(propertyObject, property, item, targetType, screenId));
                        }
                    }
                }
            }
            return histories;
        }

        /// <summary>
        /// Builds one binding entry {Target, Source, Converters?, Mode?}. It returns an empty
        /// dictionary for unbound properties and null for properties under a ClickTrigger or ones
        /// the script marks as generated elsewhere. Target and Source are added only when root is
        /// an IScreen; otherwise the entry holds at most Mode.
        /// </summary>
        private IDictionary<string, object> CreateBinding(IPropertyObject obj, IProperty property, IPropertyObject root = null, string targetType = @"Container")
        {
            var binding = property.Value as IBinding;

            if (binding == null)
            {
                return new Dictionary<string, object>();
            }

            if (RestrictBindingType(property))
            {
                return null;
            }
            if (IsGetGenerate(obj, property))
            {
                return null;
            }

            // Only TwoWay is written out; any other mode adds no "Mode" entry.
            var mode = binding.Mode == BindingMode.TwoWay ? "TwoWay" : null;
            var bindingEntry = new Dictionary<string, object>();
            if (root != null)
            {
                var screen = root as IScreen;
                if (screen != null)
                {
                    bindingEntry.Add(@"Target", CreateTarget(obj, property, targetType, screen.Id));
                    if (binding.ConverterSource != null)
                    {
                        // The source points to the expression's result through the "Name" entry of
                        // the dictionary CreateExpression returned.
                        if (expressionList.ContainsKey(screen.Id))
                        {
                            var iDictExpression = CreateExpression(obj, property, screen.Id);
                            expressionList[screen.Id].Add(iDictExpression);
                            bindingEntry.Add(@"Source", CreateConverterSource(binding.ConverterSource, iDictExpression[@"Name"].ToString()));
                        }
                        // CreateConverter returns empty whenever both ConverterSource and Source
                        // are set, so a Converters entry appears here only for bindings without a
                        // Source.
                        var converter = CreateConverter(binding, obj, property);
                        if (!string.IsNullOrEmpty(converter))
                        {
                            var converterDictionary = new Dictionary<string, object>();
                            converterDictionary.Add(@"Type", converter);
                            bindingEntry.Add(@"Converters", new List<object> { converterDictionary });
                        }

                    }
                    else
                    {
                        bindingEntry.Add(@"Source", CreateSource(obj, property, screen.Id));
                    }
                }
            }
            if (mode != null)
            {
                bindingEntry.Add(@"Mode", mode);
            }
            return bindingEntry;
        }

        /// <summary>
        /// Works out a target kind (from the fallback value's type or the bound variable's type)
        /// and a source kind (from the source property's value type). If both are non-blank and
        /// differ ignoring case, it returns "&lt;source&gt;To&lt;target&gt;Converter"; for example
        /// an IntValue source with a StringValue fallback gives "IntToStringConverter". Otherwise
        /// it returns empty.
        /// </summary>
        private string CreateConverter(IBinding binding, IPropertyObject obj, IProperty property)
        {
            // The fallback value's runtime type stands in for the target's value type. A null
            // fallback gives a null type, which GetPredefinedConverter maps to empty.
            var predefinedConverter = binding.FallbackValue?.GetType();
            string targetConverter = string.Empty;
            string converter = string.Empty;
            var source = binding.Source as IGraphicObjectBindingSource;
            if (source != null)
            {
                // When the fallback and source types match, both kinds stay empty and no converter
                // is produced.
                if (predefinedConverter != source.SourceProperty?.Value.GetType())
                {
                    targetConverter = GetPredefinedConverter(predefinedConverter);
                    converter = GetPredefinedConverter(source.SourceProperty?.Value.GetType());
                }
            }
            else if (binding.Source is IVariableBindingSource)
            {
                // The target kind and, through the ref argument, the source kind both come from
                // variable types or predefined value types.
                targetConverter = OnCreateVariableBindingSource(binding, obj, predefinedConverter, ref converter);
            }
            else if (binding.Source is IRecipeControlBindingSource sourceConverter)
            {
                targetConverter = GetRecipeControltype(obj, sourceConverter, predefinedConverter);
                converter = GetPredefinedConverter(sourceConverter.SourceProperty?.Value.GetType());
            }
            else if (binding.Source is IRecipeIngredientBindingSource)
            {
                var recipeSourceConverter = binding.Source as IRecipeIngredientBindingSource;
                targetConverter = GetRecipeIngredientType(obj, recipeSourceConverter, predefinedConverter);
                converter = GetPredefinedConverter(recipeSourceConverter.SourceProperty?.Value.GetType());
            }
            else if (binding.Source is ITargetBindingSource)
            {
                var targetSourceConverter = binding.Source as ITargetBindingSource;
                // For a variable target the enum name is used, e.g. BOOL. Because the final
                // comparison ignores case, "BOOL" against a "Bool" source produces no converter.
                if (obj is IVariable objVarCode)
                {
                    targetConverter = objVarCode.VariableType.ToString();
                }
                else if (predefinedConverter != targetSourceConverter.SourceProperty?.Value.GetType())
                {
                    targetConverter = GetPredefinedConverter(predefinedConverter);
                }
                converter = GetPredefinedConverter(targetSourceConverter.SourceProperty?.Value.GetType());
            }
            // A binding that uses a converter source and also has a Source gets no predefined
            // converter.
            if (binding.ConverterSource != null && binding.Source != null)
            {
                return string.Empty;
            }
            // Both kinds must be known and differ; comparison uses the current culture, ignoring
            // case.
            if (!string.IsNullOrWhiteSpace(targetConverter) && !string.IsNullOrWhiteSpace(converter) && !targetConverter.Equals(converter, StringComparison.CurrentCultureIgnoreCase))
            {
                return converter + @"To" + targetConverter + @"Converter";
            }
            return string.Empty;
        }

        /// <summary>
        /// Sets the recipe target's object name. An ingredient reuses or gets a generated
        /// "IngredientN" name for its family, group and name on this screen; any other object is
        /// treated as the recipe control, named after it and registered once per screen.
        /// </summary>
        private void CreateRecipeTarget(IPropertyObject obj, int screenId, ref string objName)
        {
            if (obj is IIngredient ingredient)
            {
                var recipeBindingInfo = GetRecipeIngredientProperties(ingredient.FamilyID, ingredient.GroupID,ingredient.Name);
                PopulateRecipeIngredientList(screenId, recipeBindingInfo, ref objName);
            }
            else
            {
                var iDictRecipeControlBindingInfo = targetServcie.RecipeService.GetRecipeControlBindingInfo();
                objName = targetServcie.RecipeService.RecipeControl.Name;
                PopulateRecipeControlList(screenId, iDictRecipeControlBindingInfo);
            }
        }

        /// <summary>
        /// Builds the Target dictionary: Object [targetType, name] and Property set to the path
        /// from the outermost ancestor down to the bound property. The path's first segment can be
        /// rewritten according to script checks, and alarm, variable and recipe objects get special
        /// names.
        /// </summary>
        private IDictionary<string, object> CreateTarget(IPropertyObject obj, IProperty property, string targetType = @"Container", int screenId=0)
        {
            var objName = obj.Name;
            var propertyPath = PropertyPath(property);
            var propName = propertyPath != null ? propertyPath.ToList().FirstOrDefault() : null;
            // Example: with the script's IsHeaderFooterFill true, a leading "HeaderFill" segment
            // becomes "Fill". Replace removes every "Header" and "Footer" in the segment.
            if (propName != null && propName.ToString().EndsWith(@"Fill", StringComparison.Ordinal))
            {
                if (targetServcie.ScriptAccessor.GetGlobal(@"").Invoke("IsHeaderFooterFill", obj?.Name, propName).ToValue<bool>())
                {
                    var props = propertyPath.ToList();
                    props[0] = propName.ToString().Replace("Header", string.Empty).Replace("Footer", string.Empty);
                    propertyPath = props;
                }
            }
            else if (propName != null)
            {
                // When the script reports a root scroll property, width and height are redirected
                // to the scroll area. For example "Width" becomes "ScrollAreaWidth", and
                // "MinWidth" becomes "MinScrollAreaWidth" because Replace acts on the substring.
                if (propName.ToString().EndsWith(@"Width", StringComparison.Ordinal) || propName.ToString().EndsWith(@"Height", StringComparison.Ordinal))
                {
                    if (targetServcie.ScriptAccessor.GetGlobal(@"").Invoke("IsRootScrollProperty", obj?.Type, obj?.Parent.Type).ToValue<bool>())
                    {
                        var props = propertyPath.ToList();
                        //"_Root.ScrollArea" should be used to set the width or height of _Root.
                        if (propName.ToString().EndsWith(@"Width", StringComparison.Ordinal))
                        {
                            props[0] = propName.ToString().Replace(@"Width", @"ScrollAreaWidth");
                        }
                        else if (propName.ToString().EndsWith(@"Height", StringComparison.Ordinal))
                        {
                            props[0] = propName.ToString().Replace(@"Height", @"ScrollAreaHeight");
                        }
                        propertyPath = props;
                    }
                }
            }

            var alarm = obj as IAlarm;
            if (alarm != null)
            {
                // Alarms are addressed by the variable name derived from their VariableName, not
                // by their own Name.
                objName = ExpressionHelper.GetAlarmVariableName(alarm.VariableName);
            }

            var variable = obj as IVariable;
            if (variable != null)
            {
                // Variables use FullName instead of Name.
                objName = variable.FullName;
            }
            if (targetType.Equals(@"Recipes"))
            {
                // For recipe targets the name is replaced by the recipe control's name or the
                // generated ingredient name, and the recipe is recorded in _recipeList for this
                // screen.
                CreateRecipeTarget(obj, screenId, ref objName);
            }
            return new Dictionary<string, object> { { @"Object", new List<string> { targetType, objName } }, { @"Property", new List<object>(propertyPath) } };
        }

        /// <summary>
        /// Builds a binding for a bound child of a service-owned property. The default target is
        /// Object [targetType, property.Name] with Property [child.Name]. Operation-log, all-alarm
        /// and logging-group owners override this; the checks run in order, so the last matching
        /// one decides. Expressions go to expressionList key 0, which Generate creates before
        /// calling this from its screen-0 branch.
        /// </summary>
        private IDictionary<string, object> CreateTargetBinding(IPropertyObject propertyObject, IProperty property, IProperty child, string targetType, int screenId = 0)
        {
            var binding = child.Value as IBinding;
            if (binding == null)
            {
                return new Dictionary<string, object>();
            }

            var mode = binding.Mode == BindingMode.TwoWay ? "TwoWay" : null;
            var target = new Dictionary<string, object> { { @"Object", new List<string> { targetType, property.Name} }, { @"Property", new List<object> { child.Name } } };
            var data = new Dictionary<string, object> { };
            if (propertyObject is IOperationLog operationLog)
            {
                // Example: property "Filter" and child "User" give Object ["OperationLog"] and
                // Property ["Filter", PropertyNameMapper("User")].
                target = new Dictionary<string, object> { { @"Object", new List<string> { targetType} }, { @"Property", new List<object> { property?.Name, OperationLog.PropertyNameMapper(child?.Name) } } };
            }
            if (propertyObject is IAllAlarm allAlarm)
            {
                target = new Dictionary<string, object> { { @"Object", new List<string> { targetType } }, { @"Property", new List<object> { "ExportData", child.Name } } };
            }
            if (propertyObject is ILoggingGroup loggingGroup)
            {
                // Logging groups put their own name first in the path: Object ["Logging"],
                // Property [groupName, childName].
                target = new Dictionary<string, object> { { @"Object", new List<string> { targetType } }, { @"Property", new List<object> { propertyObject.Name, child.Name } } };
            }
            Dictionary<string, object> returnvalue = new Dictionary<string, object> { { @"Target", target } };

            if (binding.ConverterSource != null)
            {
                if (expressionList.ContainsKey(0))
                {
                    var iDictExpression = CreateExpression(propertyObject, child, screenId);
                    expressionList[0].Add(iDictExpression);
                    returnvalue.Add(@"Source", CreateConverterSource(binding.ConverterSource, iDictExpression[@"Name"].ToString()));
                }
                // The converter is computed from the owning property rather than the child. As in
                // CreateBinding, a name results only when the binding has no Source.
                var converter = CreateConverter(binding, propertyObject, property);
                if (!string.IsNullOrEmpty(converter))
                {
                    var converterDictionary = new Dictionary<string, object>();
                    converterDictionary.Add(@"Type", converter);
                    returnvalue.Add(@"Converters", new List<object> { converterDictionary });
                }

            }
            else
            {
                var source = CreateSource(propertyObject, child, screenId);
                returnvalue.Add(@"Source", source);
            }
            if (mode != null)
            {
                returnvalue.Add(@"Mode", mode);
            }
            return returnvalue;
    
        }

        /// <summary>
        /// Lazily pairs every bound property of root and its descendants with its owner and maps
        /// each pair through CreateBinding with target type "Container". Nothing runs until the
        /// caller enumerates the result.
        /// </summary>
        private IEnumerable<IDictionary<string, object>> GenerateBindings(IPropertyObject root, IPropertyObject screen)
        {
            return GetObjectPropertyPairs(root)
                .Select(x => CreateBinding(x.Item1, x.Item2, screen, @"Container"));
        }

        /// <summary>
        /// Produces "Ingredient1", "Ingredient2", …: the suffix is the number of names issued so
        /// far plus one, and each name is recorded so the next call moves on.
        /// </summary>
        private string GenerateRecipeIngredientName()
        {
            if (ingredientNames == null)
            {
                ingredientNames = new List<string>();
            }
            var indexValue = ingredientNames.Count + 1;
            var uniqueName = "Ingredient" + indexValue;
            ingredientNames.Add(uniqueName);
            return uniqueName;
        }

        /// <summary>
        /// Names an alarm-group source by looking up the group whose id is in
        /// SourceValue["Expression"], or uses the binding's ElementName when there is no source
        /// object. When a "Property" map exists, its "Name" value is added after the group name,
        /// giving [groupName, propertyName].
        /// </summary>
        private void GetAlarmGroupProperties(IBinding binding, ref string sourceName, ref List<object> sourceProperty)
        {
            var source = binding.Source;
            if (source != null)
            {
                var expressionValue = source.SourceValue[@"Expression"];
                sourceName = targetServcie.AlarmService.FindGroupById(Convert.ToInt32(expressionValue, System.Globalization.CultureInfo.InvariantCulture))?.Name;
            }
            else
            {
                sourceName = binding.ElementName;
            }
            if (source?.SourceValue != null && source.SourceValue.ContainsKey(@"Property"))
            {
                var objectProperty = source.SourceValue[@"Property"] as Dictionary<string, object>;
                var path = objectProperty?.Where(x => x.Key.Equals(@"Name")).Select(x => x.Value).FirstOrDefault();
                sourceProperty.Add(sourceName);
                sourceProperty.Add(path);
            }
        }

        /// <summary>
        /// Prefers a direct property reference: its path replaces the list, a leading
        /// "ExportStatus" becomes "ExportData", and the second segment is converted to its string
        /// form. Otherwise the "Name" from the SourceValue "Property" map is appended.
        /// </summary>
        private void GetAlarmProperties(IBinding binding, ref List<object> sourceProperty)
        {
            var source = binding.Source;
            if (source.GetSourceClass<IProperty>() != null)
            {
                var sourceVal = new List<object>(PropertyPath(source.GetSourceClass<IProperty>()));
                sourceProperty = sourceVal;
                if (sourceProperty.Count > 0 && sourceProperty[0].Equals("ExportStatus"))
                {
                    sourceProperty[0] = "ExportData";
                }
                if (sourceProperty.Count > 1)
                {
                    sourceProperty[1] = sourceProperty[1].ToString();
                }
            }
            else if (source.SourceValue != null && source.SourceValue.ContainsKey(@"Property"))
            {
                var objectProperty = source.SourceValue[@"Property"] as Dictionary<string, object>;
                var path = objectProperty?.Where(x => x.Key.Equals(@"Name")).Select(x => x.Value).FirstOrDefault();
                sourceProperty.Add(path);
            }
        }
        /// <summary>
        /// Resolves the alarm by the id in SourceValue["Expression"] and names the source after the
        /// alarm's variable. A "Message" property becomes type-specific: for a "Level" alarm it
        /// becomes AlarmType plus "Message"; in every other case, including an unresolved alarm, it
        /// becomes "AlarmMessage".
        /// </summary>
        private void GetAlarmRecordProperties(IBinding binding, ref string sourceName, ref List<object> sourceProperty)
        {
            IAlarm alarmData = null;
            var source = binding.Source;
            if (source != null)
            {
                var expressionValue = source.SourceValue[@"Expression"];
                alarmData = targetServcie.AlarmService.FindById(Convert.ToInt32(expressionValue, System.Globalization.CultureInfo.InvariantCulture));
                sourceName = ExpressionHelper.GetAlarmVariableName(alarmData?.VariableName);
            }
            else
            {
                sourceName = binding.ElementName;
            }
            if (source?.SourceValue != null && source.SourceValue.ContainsKey(@"Property"))
            {
                var objectProperty = source.SourceValue[@"Property"] as Dictionary<string,object>;
                var path = objectProperty?.Where(x => x.Key.Equals(@"Name")).Select(x => x.Value).FirstOrDefault();
                if (path?.ToString() == "Message")
                {
                    if (alarmData?.AlarmTypeString == "Level")
                    {
                        path = alarmData.AlarmType.ToString() + path;
                    }
                    else
                    {
                        path = "Alarm" + path;
                    }
                }
                sourceProperty.Add(path);
            }
        }

        /// <summary>
        /// Maps a converter type to the Lua node name; "Range" maps to "Conditions", and unknown
        /// types fall back to "ScalingConverter".
        /// </summary>
        private string GetConverterType(string type)
        {
            switch (type)
            {
                case "Scale": return "ScalingConverter";
                case "Unit": return "UnitConverter";
                case "Range": return "Conditions";
                default: return "ScalingConverter";
            }
        }

        /// <summary>
        /// Reads the source object's name and property path, and flags whether the source is the
        /// screen model so CreateSource can switch to "Parent" addressing. If the source has no
        /// property, the path list is left unchanged.
        /// </summary>
        private void GetGraphicObjectProperties(IBinding binding, ref string sourceName, ref List<object> sourceProperty, ref bool isScreen)
        {
            var source = binding.Source;
            sourceName = source.GetSourceClass<IPropertyObject>()?.Name;
            if (source.GetSourceClass<IProperty>() != null)
            {
                var sourceVal = new List<object>(PropertyPath(source.GetSourceClass<IProperty>()));
                sourceProperty = sourceVal;
            }
            var screen = source.GetSourceClass<IScreenModel>();
            isScreen = screen != null;
        }

        /// <summary>
        /// Flattens root and all its descendants into (owner, bound property) pairs.
        /// </summary>
        private IEnumerable<Tuple<IPropertyObject, IProperty>> GetObjectPropertyPairs(IPropertyObject root)
        {
            return root.DescendantsAndSelf().SelectMany(x => GetObjectPropertyPairsCore(x));
        }

        /// <summary>
        /// For one object, drops excluded property names, then walks each remaining property
        /// together with its nested children. It keeps only binding values whose property type is
        /// not in containerBindingPropertyTypes and that are not language-table bindings.
        /// </summary>
        private IEnumerable<Tuple<IPropertyObject, IProperty>> GetObjectPropertyPairsCore(IPropertyObject obj)
        {
            var excludePropertyNames = ExcludePropertyNames(obj);
            return obj.Properties
                .Where(x => !excludePropertyNames.Contains(x.Name))
                .SelectMany(x => x.DescendantsAndSelf(y => y.Children)
                    .Where(z => z.Value is IBinding && !containerBindingPropertyTypes.Contains(z.Type) && !IsLanguageBinding(z.Value)))
                .Select(x => new Tuple<IPropertyObject, IProperty>(obj, x));
        }

        /// <summary>
        /// Uses the referenced property's path and maps its second segment through
        /// OperationLog.PropertyNameMapper, the same mapper CreateTargetBinding applies to
        /// operation-log targets. Without a property reference the list is left unchanged.
        /// </summary>
        private void GetOperationLogProperties(IBinding binding, ref List<object> sourceProperty)
        {
            var source = binding.Source;
            if (source.GetSourceClass<IProperty>() != null)
            {
                var sourceVal = new List<object>(PropertyPath(source.GetSourceClass<IProperty>()));
                sourceProperty = sourceVal;
                if (sourceProperty != null && sourceProperty.Count > 1)
                {
                    sourceProperty[1] = OperationLog.PropertyNameMapper(sourceProperty[1].ToString());//property to variable name mapper
                }
            }

        }
        /// <summary>
        /// Only IntValue, StringValue and BoolValue have a converter name; any other type, or null,
        /// gives empty, which stops CreateConverter from producing a converter.
        /// </summary>
        private string GetPredefinedConverter(Type type)
        {
            if (type == typeof(IntValue))
            {
                return @"Int";
            }
            else if (type == typeof(StringValue))
            {
                return @"String";
            }
            else if (type == typeof(BoolValue))
            {
                return @"Bool";
            }
            return string.Empty;
        }

        /// <summary>
        /// The source name is the single recipe control's name. The SourceValue "Property" entry is
        /// added as one path element, whatever its shape.
        /// </summary>
        private void GetRecipeControlProperties(IBinding binding, ref string sourceName, ref List<object> sourceProperty)
        {
            var source = binding.Source;
            sourceName = targetServcie.RecipeService.RecipeControl.Name;
            if (source?.SourceValue != null && source.SourceValue.ContainsKey("Property"))
            {
                sourceProperty.Add(source.SourceValue[@"Property"]);
            }
        }

        /// <summary>
        /// Target kind for a recipe-control source: a variable target uses its VariableType name;
        /// otherwise a predefined name is used only when the fallback type differs from the source
        /// property's value type.
        /// </summary>
        private string GetRecipeControltype(IPropertyObject obj, IBindingSource source, Type target)
        {
            var sourceConverter = source as IRecipeControlBindingSource;
            var targetConverter = string.Empty;
            if (obj is IVariable objVarCode)
            {
                targetConverter = objVarCode.VariableType.ToString();
            }
            else if (sourceConverter != null)
            {
                if (target != sourceConverter.SourceProperty?.Value.GetType())
                {
                    targetConverter = GetPredefinedConverter(target);
                }
            }
            return targetConverter;
        }

        /// <summary>
        /// Builds the ingredient identity used for de-duplication: Type "Ingredient" plus family
        /// and group names (null if the ids are not found) and the ingredient name.
        /// PopulateRecipeIngredientList adds "Name" later.
        /// </summary>
        private IDictionary<string, object> GetRecipeIngredientProperties(int familyId, int groupId, string ingredientName)
        {
            var bindingData = new Dictionary<string, object>();
            string family = targetServcie.RecipeService.FindRecipeFamilyByID(familyId)?.Name;
            string group = targetServcie.RecipeService.FindRecipeGroupByID(groupId, familyId)?.Name;
            bindingData.Add("Type", "Ingredient");
            bindingData.Add("Family", family);
            bindingData.Add("Group", group);
            bindingData.Add("Ingredient", ingredientName);
            return bindingData;
        }

        /// <summary>
        /// Same rule as GetRecipeControltype, but a non-ingredient source also reaches the
        /// predefined branch, because its source type is then null.
        /// </summary>
        private string GetRecipeIngredientType(IPropertyObject obj, IBindingSource source, Type target)
        {
            var sourceConverter = source as IRecipeIngredientBindingSource;
            var targetConverter = string.Empty;
            if (obj is IVariable objVarCode)
            {
                targetConverter = objVarCode.VariableType.ToString();
            }
            else if (target != sourceConverter?.SourceProperty?.Value.GetType())
            {
                targetConverter = GetPredefinedConverter(target);
            }
            return targetConverter;
        }

        /// <summary>
        /// Reads Property, FamilyId, GroupId and IngredientName from the source values and returns
        /// the ingredient identity. With no source values it returns an empty dictionary, which
        /// PopulateRecipeIngredientList cannot match and therefore stores under a fresh name.
        /// </summary>
        private IDictionary<string, object> GetRecipeIngredientValues(IBinding binding, ref List<object> sourceProperty)
        {
            var source = binding.Source;
            if (source.SourceValue != null)
            {
                if (source.SourceValue.TryGetValue(@"Property", out object property))
                {
                    sourceProperty.Add(property);
                }

                var familyId = Convert.ToInt32(source.SourceValue[@"FamilyId"], System.Globalization.CultureInfo.InvariantCulture);
                var groupId = Convert.ToInt32(source.SourceValue[@"GroupId"], System.Globalization.CultureInfo.InvariantCulture);
                var ingredientName = source.SourceValue[@"IngredientName"].ToString();
                return GetRecipeIngredientProperties(familyId, groupId, ingredientName);
            }
            return new Dictionary<string, object>();
        }

        /// <summary>
        /// Method to get the screen property
        /// </summary>
        private List<object> GetScreenProperties(List<object> sourceProperty)
        {
            // Remaps a screen-model path that starts with "Parent": ["Parent", "ScreenID"] gives
            // ["ScreenId"], ["Parent", any other] gives ["Parameter"], and a three-segment path
            // keeps its last two segments. Any other shape gives an empty list.
            var propValue = new List<object>();
            if (sourceProperty != null)
            {
                var data = sourceProperty[0]?.ToString();
                if (data == @"Parent")
                {
                    if (sourceProperty.Count == 2)
                    {
                        var firstProp = sourceProperty[1]?.ToString();
                        switch (firstProp)
                        {
                            case "ScreenID":
                                propValue.Add(@"ScreenId");
                                break;
                            default:
                                propValue.Add(@"Parameter");
                                break;
                        }
                    }
                    if (sourceProperty.Count == 3)
                    {
                        propValue.Add(sourceProperty[1]?.ToString());
                        propValue.Add(sourceProperty[2]?.ToString());
                    }
                }
            }
            return propValue;
        }

        /// <summary>
        /// Splits a target path into object and property: for ["Network", "Address"] the name
        /// becomes "Network" and the path ["Address"]. A single-segment path is kept whole and the
        /// name is left unchanged.
        /// </summary>
        private void GetTargetProperties(IBinding binding, ref string sourceName, ref List<object> sourceProperty)
        {
            var source = binding.Source;
            if (source.GetSourceClass<IProperty>() != null)
            {
                var sourceVal = new List<object>(PropertyPath(source.GetSourceClass<IProperty>()));
                sourceProperty = sourceVal;
                if (sourceProperty != null && sourceProperty.Count > 1)
                {
                    sourceName = sourceProperty[0].ToString();
                    sourceProperty.RemoveAt(0);
                }
            }
        }

        /// <summary>
        /// Names the variable by looking up the id in SourceValue["Expression"] and taking its
        /// FullName, or uses ElementName when there is no source object. The SourceValue "Property"
        /// entry becomes one path element.
        /// </summary>
        private void GetVariableProperties(IBinding binding, ref string sourceName, ref List<object> sourceProperty)
        {
            var source = binding.Source;
            if (source != null)
            {
                var expressionValue = source.SourceValue[@"Expression"];
                sourceName = targetServcie.VariableService.FindById(Convert.ToInt32(expressionValue, System.Globalization.CultureInfo.InvariantCulture))?.FullName;
            }
            else
            {
                sourceName = binding.ElementName;
            }
            if (source?.SourceValue != null && source.SourceValue.ContainsKey(@"Property"))
            {
                sourceProperty.Add(source.SourceValue[@"Property"]);
            }
        }

        /// <summary>
        /// Groups variable types into converter kinds: BOOL to Bool, String and UDT to String,
        /// LINT, ULINT and TIME to LInt, and every other type to Int.
        /// </summary>
        private string GetVariableSourceType(VariableTypes variableType)
        {
            switch (variableType)
            {
                case VariableTypes.BOOL: return @"Bool";
                case VariableTypes.String:
                case VariableTypes.UDT: return @"String";
                case VariableTypes.LINT:
                case VariableTypes.ULINT:
                case VariableTypes.TIME: return @"LInt";
                default: return @"Int";
            }
        }

        /// <summary>
        /// Asks the script's global functions whether this object type and property are generated
        /// elsewhere. A true from either IsGenerate or IsPropertyGenerate makes CreateBinding
        /// return null for the property.
        /// </summary>
        private bool IsGetGenerate(IPropertyObject obj, IProperty property)
        {
            if (targetServcie.ScriptAccessor.GetGlobal(@"").Invoke("IsGenerate", obj?.Type, property).ToValue<bool>())
            {
                return true;
            }
            if (targetServcie.ScriptAccessor.GetGlobal(@"").Invoke("IsPropertyGenerate", obj?.Type, property?.Name).ToValue<bool>())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A binding counts as a language binding when its source values have "ObjectType" equal to
        /// "LanguageTable"; such bindings are left out of container bindings.
        /// </summary>
        private bool IsLanguageBinding(IPropertyValue value)
        {
            var binding = value as IBinding;
            bool result = false;
            if (binding?.Source?.SourceValue != null)
            {
                if (binding.Source.SourceValue.ContainsKey("ObjectType") && binding.Source.SourceValue["ObjectType"].Equals("LanguageTable"))
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the target kind and writes the source kind into sourceType. Example: an IntValue
        /// fallback on a non-variable target with a TIME variable as source gives "Int" and "LInt",
        /// so CreateConverter builds "LIntToIntConverter". If the source id is missing or not
        /// found, sourceType keeps its value and no converter results.
        /// </summary>
        private string OnCreateVariableBindingSource(IBinding binding, IPropertyObject obj, Type targetType, ref string sourceType)
        {
            string targetVariable;
            var sourceConverter = binding.Source as IVariableBindingSource;
            if (obj is IVariable objVarCode)
            {
                targetVariable = GetVariableSourceType(objVarCode.VariableType);
            }
            else
            {
                targetVariable = GetPredefinedConverter(targetType);
            }
            if (sourceConverter?.SourceValue != null)
            {
                if (sourceConverter.SourceValue.TryGetValue("Expression", out int id))
                {
                    var variableData = targetServcie?.VariableService.FindById(id);
                    if (variableData != null)
                    {
                        sourceType = GetVariableSourceType(variableData.VariableType);
                    }
                }
            }
            return targetVariable;
        }
        /// <summary>
        /// Adds the recipe-control binding info to the screen's list unless a non-ingredient entry
        /// with the same Name, Type and ControlId is already there, so each control appears once
        /// per screen.
        /// </summary>
        private void PopulateRecipeControlList(int screenId, Dictionary<string, object> recipeControlBindingInfo)
        {
            if (!_recipeList.ContainsKey(screenId))
            {
                _recipeList.Add(screenId, new List<IDictionary<string, object>>() { recipeControlBindingInfo });
            }
            else
            {
                var recipeList = _recipeList[screenId];
                var found = false;
                foreach (var item in recipeList)
                {
                    if (!item.ContainsKey("Type") || !item["Type"].Equals("Ingredient"))
                    {
                        if (item["Name"].Equals(recipeControlBindingInfo["Name"]) && item["Type"].Equals(recipeControlBindingInfo["Type"]) && item["ControlId"].Equals(recipeControlBindingInfo["ControlId"]))
                        {
                            found = true;
                            break;
                        }
                    }
                }
                if (!found)
                    _recipeList[screenId].Add(recipeControlBindingInfo);
            }
            return;
        }

        /// <summary>
        /// Finds or creates the generated name for an ingredient on a screen. Entries of type
        /// "RecipeControl" are skipped, and an existing entry is reused only when its Type, Family,
        /// Group and Ingredient all equal the new info. Otherwise a new "IngredientN" name is
        /// generated, stored into recipeBindingInfo (mutating it), and the info is appended.
        /// Example: two bindings to the same ingredient on one screen both get "Ingredient1".
        /// </summary>
        private void PopulateRecipeIngredientList(int screenId, IDictionary<string, object> recipeBindingInfo, ref string sourceName)
        {
            if (!_recipeList.ContainsKey(screenId))
            {
                sourceName = GenerateRecipeIngredientName();
                recipeBindingInfo.Add("Name", sourceName);
                _recipeList.Add(screenId, new List<IDictionary<string, object>>() { recipeBindingInfo });
            }
            else
            {

                var recipeList = _recipeList[screenId];
                var found = false;
                foreach (var item in recipeList)
                {
                    object type = null;
                    if (item.ContainsKey("Type"))
                    {
                        type = item["Type"];
                        if (type != null && type.Equals("RecipeControl"))
                        {
                            continue;
                        }
                    }

                    if (item.TryGetValue("Family", out object itemFamily) && item.TryGetValue("Group", out object itemGroup) && item.TryGetValue("Ingredient", out object itemIngredient) &&
                        recipeBindingInfo.TryGetValue("Type", out object bindingType) && recipeBindingInfo.TryGetValue("Family", out object bindingFamily)
                        && recipeBindingInfo.TryGetValue("Group", out object bindingGroup) && recipeBindingInfo.TryGetValue("Ingredient", out object bindingIngredient))
                    {
                        // Entries without a "Type" key leave type null and can never match, so
                        // such an ingredient would be added again under a new name.
                        if (type != null && type.Equals(bindingType) && itemFamily != null && itemFamily.Equals(bindingFamily) && itemGroup != null && itemGroup.Equals(bindingGroup) && itemIngredient != null && itemIngredient.Equals(bindingIngredient))
                        {
                            sourceName = item["Name"].ToString();
                            found = true;
                            break;
                        }
                    }
                }
                if (!found)
                {
                    sourceName = GenerateRecipeIngredientName();
                    recipeBindingInfo.Add("Name", sourceName);
                    _recipeList[screenId].Add(recipeBindingInfo);
                }
            }
            return;
        }

        /// <summary>
        /// Orders the property's ancestors from the outermost down to the property itself and
        /// reduces each to its name or index, e.g. "Color" inside "Border" gives ["Border",
        /// "Color"].
        /// </summary>
        private IEnumerable<object> PropertyPath(IProperty prop)
        {
            return prop.AncestorsAndSelf().Reverse().Select(ExpressionHelper.NameOrIndex);
        }

        /// <summary>
        /// Properties whose parent is a ClickTrigger are restricted, which makes CreateBinding
        /// return null for them.
        /// </summary>
        private bool RestrictBindingType(IProperty property)
        {
            bool restrictType = false;
            if (property?.Parent?.Type == "ClickTrigger")
            {
                restrictType = true;
            }
            return restrictType;
        }
        #endregion Private Methods
    }
}
