/*
 * Builds the Lua table of variables that generated screen code can use. Variables are gathered
 * from screen bindings, trigger scripts and, for the screen whose Id is 0, from project-wide
 * sources such as the target, recipes, alarms, the operation log and data logging. Each variable
 * becomes a row holding its full name, id and mapped type code. Rows registered earlier in the
 * shared variablesTable are appended after those rows, and the whole sequence is passed to the
 * base class's CreateTable. Callers register rows through RegisterVariable or
 * AddExpressionVariablesList, may patch them with SetVarProperties, and then call Generate or
 * AppendOperationLogVariables, which consume direct-access rows from the shared table.
 */
namespace Bellero.DomainLayer.Services.ScreenDesign.CodeGenerator.LuaTableGenerators
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    using Bellero.DomainLayer.Helpers;
    using Bellero.DomainLayer.Helpers.ScreenDesign;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.Models.Alarm;
    using Bellero.DomainLayer.Interface.Models.Binding;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
    using Bellero.DomainLayer.Interface.Models.Variable;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Interface.Services.ScreenDesign.CodeGenerator;
    using Bellero.DomainLayer.Interface.Services.Variable;
    using Bellero.DomainLayer.Models.Binding.Variable;
    using Bellero.DomainLayer.Models.ScreenDesign.Expressions.BinaryExpressions;
    using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Expressions;
    using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Names;
    using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Parsers;
    using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
    using Bellero.DomainLayer.Services.Alarm;
    using Bellero.SharedInterfaces.Extensions;
    using Bellero.SharedInterfaces.Interfaces;
    using Bellero.Utilities;

    /// <summary>
    ///     The variables generator.
    /// </summary>
    internal class VariablesGenerator : AbstractLuaTableGenerator, IVariablesGeneratorService
    {
        /// <summary>
        ///     variable count.
        /// </summary>
        private uint variableCount;

        /// <summary>
        ///     The <see cref="IVariableService" />
        /// </summary>
        private IVariableService variableService;

        /// <summary>
        ///     variable table.
        /// </summary>
        private IList<IDictionary<string, object>> variablesTable;

        /// <summary>
        ///     target service.
        /// </summary>
        private ITargetService _targetService;

        /// <summary>
        ///     Initializes a new instance of the <see cref="VariablesGenerator" /> class.
        /// </summary>
        public VariablesGenerator()
        {
            // Services are resolved once, at construction, so the domain service locator must
            // already hold these registrations when the generator is created.
            this.variableService = DomainServiceLocator.Default.Resolve<IVariableService>();

            this._targetService = DomainServiceLocator.Default.Resolve<ITargetService>();

            this.variablesTable = new List<IDictionary<string, object>>();
        }

        /// <summary>
        ///     Gets the type of the generator.
        /// </summary>
        protected override string GeneratorType
        {
            get { return "Variables"; }
        }

        /// <summary>
        ///     添加到表达式变量列表 Adds the data unless an entry with the same name and variable id is already registered.
        /// </summary>
        /// <param name="data">The data.</param>
        public void AddExpressionVariablesList(IDictionary<string, object> data)
        {
            // Skips the row when an existing row matches on both Name and VarId. For example,
            // {Name "A", VarId 3} is dropped if a row with Name "A" and VarId 3 exists, but it is
            // added if the existing row has VarId 4.
            var hasRegistered = false;
            foreach (var item in this.variablesTable)
            {
                // Rows without a Name or VarId key never count as matches. The incoming data is
                // indexed directly, so it is expected to carry both keys.
                if (item.ContainsKey(GeneratorConstant.Name) && item[GeneratorConstant.Name].Equals(data[GeneratorConstant.Name])
                    && item.ContainsKey(GeneratorConstant.VarId) && item[GeneratorConstant.VarId].Equals(data[GeneratorConstant.VarId]))
                {
                    hasRegistered = true;
                    break;
                }
            }

            if (!hasRegistered)
            {
                this.variablesTable.Add(data);
            }
        }

        /// <summary>
        ///     Appends the operation log variables.
        /// </summary>
        /// <returns>The <see cref="string" />.</returns>
        public string AppendOperationLogVariables()
        {
            // Only variables bound on the operation log group's child properties are collected
            // here, together with those referenced by direct-access rows. No screen is scanned.
            IEnumerable<IVariable> vars = this.AppendTargetVariables(this._targetService.AlarmService.OperationLogGroup);

            // AppendIndirectVariables also removes the direct-access rows it resolves from
            // variablesTable, so those rows are absent from the concatenation below.
            var indirectVars = this.AppendIndirectVariables();
            if (indirectVars != null && indirectVars.Count > 0)
            {
                // Union drops a variable that is found both through the operation log bindings and
                // through a direct-access row.
                vars = vars.Union(indirectVars);
            }

            var variables = this.GenerateVariables(vars);
            variables = variables.Concat(this.variablesTable);
            // Indent 0 because this table is emitted at the top level rather than nested inside
            // other generated code.
            return this.CreateTable(variables, 0);
        }

        /// <summary>
        ///     添加目标包含的变量
        /// </summary>
        /// <param name="target">the target.</param>
        /// <returns>变量列表</returns>
        public List<IVariable> AppendTargetVariables(IPropertyObject target)
        {
            var lstVar = new List<IVariable>();
            // Only the child properties one level below each top-level property are inspected. A
            // binding placed directly on a top-level property is not read here.
            foreach (var parentProperty in target.Properties)
            {
                foreach (var childProperty in parentProperty.Children)
                {
                    var binding = childProperty.Value as IBinding;
                    if (binding != null && binding.Source is IVariableBindingSource)
                    {
                        this.AppendVariableBindingSource(binding, lstVar);
                    }
                }
            }

            return lstVar;
        }

        /// <summary>
        ///     追加目标包含的所有变量属性的变量（只支持简单变量）
        /// </summary>
        /// <param name="target">the target.</param>
        /// <param name="isVariable">whether the target is a variable.</param>
        /// <returns>variables list.</returns>
        public List<IVariable> AppendVariables(IPropertyObject target, bool isVariable = false)
        {
            var lstVar = new List<IVariable>();
            foreach (var property in target.Properties)
            {
                var propValueAsBinding = property.Value as IBinding;
                if (propValueAsBinding != null)
                {
                    // With isVariable set, the target itself is added once for every bound
                    // property whose source is not a driver source. The caller in Generate relies
                    // on a non-empty result to decide whether to include that variable.
                    if (isVariable && !(propValueAsBinding.Source is IDriverBindingSource))
                    {
                        // Variable property value can not be driver binding source, otherwise none-simple expression may not parse;
                        lstVar.Add(target as IVariable);
                    }

                    if (propValueAsBinding.Source is IVariableBindingSource)
                    {
                        AppendVariableBindingSource(propValueAsBinding, lstVar);
                    }
                    else if (propValueAsBinding.Source is IAlarmRecordBindingSource)
                    {
                        int alarmId;
                        // For alarm-record sources the Expression value holds an alarm id rather
                        // than a variable id. The alarm is resolved first, and its associated
                        // variable is then looked up by name.
                        var alarmIdStr = propValueAsBinding.Source.SourceValue["Expression"].ToString();
                        // A non-numeric Expression is silently ignored for alarm-record bindings.
                        if (int.TryParse(alarmIdStr, out alarmId))
                        {
                            IAlarm alarm = this._targetService.AlarmService.FindById(alarmId);
                            var alarmVarName = alarm == null ? null : AlarmRecordHelper.GetAlarmVariableName(alarm);
                            if (alarmVarName != null)
                            {
                                var alarmVar = variableService.FindByName(alarmVarName);
                                if (alarmVar != null)
                                {
                                    lstVar.Add(alarmVar);
                                }
                            }
                        }
                    }
                }

                // Collection-valued properties are scanned one level deep. Only variable binding
                // sources count here; alarm-record bindings in the collection are not resolved.
                var propValueAsList = property.Value as IPropertyCollectionCore;
                if (propValueAsList != null)
                {
                    foreach (var childProperty in propValueAsList)
                    {
                        var childPropValueAsBinding = childProperty.Value as IBinding;
                        if (childPropValueAsBinding != null && (childPropValueAsBinding.Source is IVariableBindingSource))
                        {
                            AppendVariableBindingSource(childPropValueAsBinding, lstVar);
                        }
                    }
                }
            }

            return lstVar;
        }

        /// <summary>
        ///     Clears the registered variables.
        /// </summary>
        public void ClearRegisteredVariables()
        {

            // Either branch leaves an empty, non-null table, which the other methods iterate
            // without checking for null.
            if (this.variablesTable == null)
            {
                this.variablesTable = new List<IDictionary<string, object>>();
            }
            else
            {
                this.variablesTable?.Clear();
            }
        }

        /// <summary>
        ///     Generates the specified source.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="indent">The indent.</param>
        /// <returns>generate variable string.</returns>
        /// <exception cref="ArgumentException">argument source is invalid.</exception>
        public override string Generate(object source, int indent)
        {
            var target = source as IPropertyObject;
            if (target == null)
            {
                throw new ArgumentException("source");
            }

            // Scans the first child property object, which First() requires to exist; an empty
            // PropertyObjects sequence throws InvalidOperationException.
            var targetVars = this.GetVariables(target.PropertyObjects.First());
            // Variables referenced by the screen's scripts and triggers are gathered separately
            // from those referenced by bindings.
            var scriptForADModelVars = this.GetVariables(source as IScreenModel);
            // Both lookups can yield nulls, for example from ids that no longer resolve, so nulls
            // are filtered here before the set is used.
            var lstVar = targetVars.Union(scriptForADModelVars).Where(x => x != null).ToHashSet();
            // When the source is not an IScreen, the null-conditional makes this comparison false,
            // so the project-wide collection runs only for a screen whose Id is exactly 0.
            if ((target as IScreen)?.Id == 0)
            {
                foreach (var variable in this.variableService.Variables)
                {
                    if (variable == null)
                    {
                        continue;
                    }

                    // For each project variable, the call collects the variables its own
                    // properties bind to. The variable itself is added only when that list is
                    // non-empty.
                    var varList = this.AppendVariables(variable, true);
                    if (varList != null && varList.Count > 0)
                    {
                        varList.Add(variable);
                        lstVar.AddRange(varList);
                    }
                }
                #region target
                var targetVariables = this.AppendTargetVariables(this._targetService.Target);
                lstVar.AddRange(targetVariables);
                #endregion
                #region recipe
                var recipeVariables = this.AppendRecipeVariables();
                lstVar.AddRange(recipeVariables);
                #endregion
                #region operation log
                var targetOpLogVariables = this.AppendTargetVariables(_targetService.AlarmService.OperationLogGroup);
                lstVar.AddRange(targetOpLogVariables);
                #endregion
                #region alarm conifig
                var targetAlarmConfigVariables = this.AppendTargetVariables(this._targetService.AlarmService.AllAlarmConfig);
                lstVar.AddRange(targetAlarmConfigVariables);
                #endregion
                #region alarm
                var alarmVariables = this.AppendAlarmVariables();
                lstVar.AddRange(alarmVariables);
                #endregion
                #region data logging
                var dataLoggingVariables = this.AppendDataLoggingVariables();
                lstVar.AddRange(dataLoggingVariables);
                #endregion
            }

            // This is the only step that also reads the registered rows. It runs after all other
            // collection, and it removes the direct-access rows from variablesTable.
            var indirectVars = this.AppendIndirectVariables();
            if (indirectVars != null && indirectVars.Count > 0)
            {
                lstVar.AddRange(indirectVars);
            }

            var variables = this.GenerateVariables(lstVar);
            // The registered rows are appended after the generated ones. Concat is deferred, so
            // variablesTable is read only when CreateTable enumerates the sequence.
            variables = variables.Concat(this.variablesTable);
            return this.CreateTable(variables, indent);
        }

        /// <summary>
        ///     Registers the variable.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="isDirect">if set to <c>true</c> [is direct].</param>
        /// <returns>variable name.</returns>
        /// <exception cref="System.ArgumentNullException">data</exception>
        public string RegisterVariable(IDictionary<string, object> data, bool isDirect = false)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Direct rows are stored with a flag instead of a generated name, and the caller gets
            // an empty string back. AppendIndirectVariables later resolves these rows by
            // ObjectName or Object and removes them.
            if (isDirect)
            {
                data.Add("IsDirect", true);
                this.variablesTable?.Add(data);

                return string.Empty;
            }

            // name = _IndirectVariable{variableCount}
            var name = FormattableString.Invariant($"_IndirectVariable{this.variableCount++}");
            // Any Name already in data is overwritten, so the caller's row is renamed in place and
            // the same dictionary is stored.
            data[GeneratorConstant.Name] = name;
            this.variablesTable?.Add(data);

            return name;
        }

        /// <summary>
        ///     set var properties.
        /// </summary>
        /// <param name="name">name.</param>
        /// <param name="variable">variable.</param>
        public void SetVarProperties(string name, IVariable variable)
        {
            // Only the first row whose Name string equals the given name is updated. If no row
            // matches, the call does nothing.
            var resData = this.variablesTable.FirstOrDefault(x => x.ContainsKey(GeneratorConstant.Name) && x[GeneratorConstant.Name]?.ToString() == name);
            if (resData != null)
            {
                // The id goes to the innermost nested VarId dictionary, while the type code below
                // is written on the top-level row.
                var variableData = GetVarIdData(resData);
                if (variableData.ContainsKey(GeneratorConstant.VarId))
                {
                    variableData[GeneratorConstant.VarId] = variable.Id;
                }
                else
                {
                    variableData.Add(GeneratorConstant.VarId, variable.Id);
                }

                // set variable type.
                var varType = Common.GetVariableType(variable);
                // Converts the variable's type into the numeric code that the generated table
                // uses. The same mapping is used by GenerateVariables.
                var uintType = VariableDataTypeMapper.Mapper[varType];
                resData[GeneratorConstant.VariableType] = uintType;
            }
        }

        /// <summary>
        /// Follows nested VarId dictionaries down to the innermost one. For example, {VarId:
        /// {VarId: 5}} returns the inner {VarId: 5}, and a row whose VarId is a plain number is
        /// returned itself.
        /// </summary>
        private static IDictionary<string, object> GetVarIdData(IDictionary<string, object> data)
        {
            if (data != null && data.TryGetValue(GeneratorConstant.VarId, out var varIdValue))
            {
                if (varIdValue is IDictionary<string, object> dict)
                {
                    return GetVarIdData(dict);
                }
            }

            return data;
        }

        /// <summary>
        ///   Appends the alarm variables.
        /// </summary>
        /// <returns>variables list.</returns>
        private List<IVariable> AppendAlarmVariables()
        {
            var lstVar = new List<IVariable>();
            // Group-level bindings and each alarm's own bindings are merged. Union after every
            // step keeps the list free of duplicates.
            foreach (var alarmGroup in _targetService.AlarmService.AlarmGroups)
            {
                if (alarmGroup != null)
                {
                    var groupVariables = AppendVariables(alarmGroup);
                    lstVar = lstVar.Union(groupVariables).ToList();
                }

                // A null group has no alarms to scan.
                if (alarmGroup == null)
                {
                    continue;
                }

                foreach (var alarms in alarmGroup.Alarms)
                {
                    if (alarms != null)
                    {
                        var alarmVariables = AppendVariables(alarms);
                        lstVar = lstVar.Union(alarmVariables).ToList();
                    }
                }
            }

            return lstVar;
        }

        /// <summary>
        /// Appends the data logging variables.
        /// </summary>
        /// <returns>variables list.</returns>
        private List<IVariable> AppendDataLoggingVariables()
        {
            var lstVar = new List<IVariable>();
            // Only each logging group's own properties are scanned, through AppendVariables.
            var loggingGroups = this._targetService.DataLoggingService.GetLoggingGroups();
            foreach (var group in loggingGroups)
            {
                if (group != null)
                {
                    var groupVariables = this.AppendVariables(group);
                    lstVar = lstVar.Union(groupVariables).ToList();
                }
            }

            return lstVar;
        }

        /// <summary>
        ///     Appends the indirect variables.
        /// </summary>
        /// <returns>The <see cref="List{T}" />.</returns>
        private List<IVariable> AppendIndirectVariables()
        {
            var lstVar = new List<IVariable>();
            var resData = new List<IDictionary<string, object>>();
            // Rows are classified in priority order: direct rows with ObjectName, then direct rows
            // with Object, then any row with a Name.
            foreach (var item in this.variablesTable)
            {
                // Convert.ToBoolean with the invariant culture accepts either a stored bool or a
                // string such as "True".
                if (item.ContainsKey(GeneratorConstant.IsDirect)
                    && Convert.ToBoolean(item[GeneratorConstant.IsDirect], CultureInfo.InvariantCulture)
                    && item.ContainsKey(GeneratorConstant.ObjectName))
                {
                    var variable = this._targetService.VariableService.FindByName(item[GeneratorConstant.ObjectName].ToString());
                    if (variable != null)
                    {
                        lstVar.Add(variable);
                    }

                    // The row is collected for removal whether or not its variable was found, so
                    // an unresolved direct row is also dropped from the table.
                    resData.Add(item);
                }
                else if (item.ContainsKey(GeneratorConstant.IsDirect)
                    && Convert.ToBoolean(item[GeneratorConstant.IsDirect], CultureInfo.InvariantCulture)
                    && item.ContainsKey(GeneratorConstant.Object))
                {
                    var variable = this._targetService.VariableService.FindByName(item[GeneratorConstant.Object].ToString());
                    if (variable != null)
                    {
                        lstVar.Add(variable);
                    }

                    resData.Add(item);
                }
                else if (item.ContainsKey(GeneratorConstant.Name))
                {
                    // Named rows stay in the table. Their variable is included when the name
                    // resolves, which is the case for rows registered under a real variable name.
                    var variable = this._targetService.VariableService.FindByName(item[GeneratorConstant.Name].ToString());
                    if (variable != null)
                    {
                        lstVar.Add(variable);
                    }

                    // When the row carries an offset dictionary, its IsDirect flag is removed so
                    // that the nested entry is not treated as a direct row itself.
                    if (item.TryGetValue(GeneratorConstant.Offset, out Dictionary<string, object> offset))
                    {
                        offset.Remove("IsDirect");
                    }
                }
            }

            // Removal is deferred to this separate loop because removing items from a List while
            // iterating it with foreach throws InvalidOperationException.
            foreach (var item in resData)
            {
                this.variablesTable.Remove(item);
            }

            return lstVar;
        }

        /// <summary>
        /// Appends the recipe variables.
        /// </summary>
        /// <returns>variables list.</returns>
        private List<IVariable> AppendRecipeVariables()
        {
            var lstVar = new List<IVariable>();
            // Families and groups are not checked for null; only individual ingredients are.
            foreach (var family in this._targetService.RecipeService.RecipeFamilies)
            {
                foreach (var group in family.Groups)
                {
                    foreach (var ingrd in group.Ingredients)
                    {
                        if (ingrd != null)
                        {
                            var groupVariables = this.AppendVariables(ingrd);
                            lstVar = lstVar.Union(groupVariables).ToList();
                        }
                    }
                }
            }

            // The recipe control's bindings are merged in only when a control exists.
            if (this._targetService.RecipeService.RecipeControl != null)
            {
                var recipeVariables = this.AppendVariables(this._targetService.RecipeService.RecipeControl);
                lstVar = lstVar.Union(recipeVariables).ToList();
            }

            return lstVar;
        }

        /// <summary>
        ///     Appends the variable binding source.
        /// </summary>
        /// <param name="bind">The <see cref="IBinding" />.</param>
        /// <param name="lstVar">variable list.</param>
        private void AppendVariableBindingSource(IBinding bind, IList<IVariable> lstVar)
        {
            int varId;
            // A numeric Expression is read as a variable id. For example, "42" resolves through
            // FindById(42), and nothing is added if that id is unknown.
            var varIdStr = bind.Source.SourceValue["Expression"].ToString();
            if (int.TryParse(varIdStr, out varId))
            {
                var variable = this.variableService.FindById(varId);
                if (variable != null)
                {
                    lstVar.Add(variable);
                }
            }
            else
            {
                // A non-numeric Expression is meaningful only for indirect sources. Their child
                // sources each carry their own numeric id, and each resolvable child variable is
                // added.
                if (bind.Source is VariableIndirectBindingSource variableIndirectSource)
                {
                    foreach (var childSource in variableIndirectSource.VariableBindingSources)
                    {
                        if (childSource.SourceValue != null && childSource.SourceValue.Any() && childSource.SourceValue.ContainsKey("Expression"))
                        {
                            var exp = childSource.SourceValue["Expression"];

                            if (int.TryParse(exp.ToString(), out varId))
                            {
                                // FindById may return null here; such ids are skipped.
                                var childVariable = this.variableService.FindById(varId);
                                if (childVariable != null)
                                {
                                    lstVar.Add(childVariable);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        ///     check node type.
        /// </summary>
        /// <param name="node">script node.</param>
        /// <returns>the <see cref="bool" />.</returns>
        private bool CheckNodeType(ScriptNode node)
        {
            // The three accepted node types are plain identifiers, indexed accesses and member
            // accesses: the forms whose text can spell a variable name.
            if (node is IdentifierNameNode)
            {
                return true;
            }

            if (node is ElementAccessExpressionNode)
            {
                return true;
            }

            if (node is SimpleMemberAccessExpressionNode)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Generates the variables.
        /// </summary>
        /// <param name="variables">The variables.</param>
        /// <returns>enumerator that collection of object.</returns>
        private IEnumerable<object> GenerateVariables(IEnumerable<IVariable> variables)
        {
            // Projection is deferred, so FullName, Id and the type mapping are read only when the
            // result is enumerated by CreateTable.
            return variables.Select(
                x =>
                    {
                        var dict = new Dictionary<string, object>
                                       {
                                           { GeneratorConstant.Name, x.FullName },
                                           { GeneratorConstant.VarId, x.Id }
                                       };

                        // set variable type.
                        var varType = Common.GetVariableType(x);
                        // The mapped code is stored in the row under the VariableType key, next to
                        // the name and id.
                        var uintType = VariableDataTypeMapper.Mapper[varType];
                        dict.Add(GeneratorConstant.VariableType, uintType);
                        return dict;
                    });
        }

        /// <summary>
        /// Gets the name of the binding element.
        /// </summary>
        /// <param name="binding">The binding.</param>
        /// <returns>binding element name.</returns>
        private string GetBindingElementName(object binding)
        {
            if (binding != null)
            {
                var bind = binding as IBinding;
                // Non-binding values and bindings without an element name both fall through to the
                // empty result.
                if (bind != null && !string.IsNullOrEmpty(bind.ElementName))
                {
                    // Drops the last dotted segment. For example, "Motor.Speed.Value" becomes
                    // "Motor.Speed", and a name with no dot yields an empty string.
                    var lastIndex = bind.ElementName.LastIndexOf('.');
                    if (lastIndex != -1)
                    {
                        return bind.ElementName.Remove(lastIndex);
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        ///  Get object and its property pairs.
        /// </summary>
        /// <param name="obj">object.</param>
        /// <returns>object and property pair.</returns>
        private IEnumerable<Tuple<IPropertyObject, IProperty>> GetObjectPropertyPairs(IPropertyObject obj)
        {
            // Walks every property and all of its descendants recursively, keeping only those
            // bound through a VariableBinding or an IAlarmBinding, and pairs each with its owning
            // object.
            return obj.Properties.SelectMany(x => x.DescendantsAndSelf(y => y.Children).Where(z => z.Value is VariableBinding || z.Value is IAlarmBinding))
                .Select(x => new Tuple<IPropertyObject, IProperty>(obj, x));
        }

        /// <summary>
        ///     Gets the trigger used variables.
        /// </summary>
        /// <param name="targetService">The <see cref="ITargetService" />.</param>
        /// <param name="source">The <see cref="IScreenModel" />.</param>
        /// <returns>The <see cref="IList{T}" />.</returns>
        private IList<IVariable> GetTriggerUsedVariables(ITargetService targetService, IScreenModel source)
        {
            var scriptParser = ExpressionParser.CreateParser(false);

            var strVarNameList = new List<string>();
            // Only trigger tokens without errors are considered, taken from every level of the
            // flattened operation trees.
            var allTokenNodes = source.RootOperations.SelectMany(x => x.Flatten()).Where(x => x.Token?.IsTrigger == true).Where(x => !x.HasError);
            foreach (var node in allTokenNodes)
            {
                foreach (var childTn in node.Children.OfType<TokenNode>().Where(x => x.Token != null))
                {
                    if (childTn.Token is AbstractToken tondt)
                    {
                        // Each child token is turned back into script text and reparsed. This
                        // gives access to the identifiers and accessors it mentions.
                        var scriptNode = scriptParser.Parse(targetService, source, tondt.ToScript());

                        if (scriptNode != null)
                        {
                            // Spaces are stripped so that parsed text matches stored variable
                            // names. For example, "Tank [ 1 ]" becomes "Tank[1]" before the
                            // lookup.
                            strVarNameList.AddRange(scriptNode.DescendantsAndSelf(x => x.Children.OfType<ScriptNode>()).Where(x => x != null && CheckNodeType(x)).Select(x => x.ToString().Replace(" ", string.Empty)));
                        }
                    }
                }
            }

            var variables = new List<IVariable>();
            // Each distinct name is looked up once, and names that match no variable, such as
            // parts of an expression, are dropped.
            foreach (var name in strVarNameList.Distinct())
            {
                var variable = targetService.VariableService.FindByName(name);
                if (variable != null)
                {
                    variables.Add(variable);
                }
            }

            return variables;
        }

        /// <summary>
        ///     Gets the variable.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="property">The property.</param>
        /// <param name="variables">The variables.</param>
        /// <returns>The <see cref="IVariable" />.</returns>
        private IVariable GetVariable(IPropertyObject obj, IProperty property, ref List<IVariable> variables)
        {
            var bind = property.Value as IBinding;
            if (bind == null)
            {
                return null;
            }

            if (bind.Source?.SourceValue != null)
            {
                // Only sources that actually carry an Expression entry are examined. All other
                // bindings yield null.
                if (bind.Source?.SourceValue.Count > 0
                    && bind.Source.SourceValue.TryGetValue("Expression", out var variableExpression))
                {
                    int varID;

                    if (int.TryParse(variableExpression.ToString(), out varID))
                    {
                        // For alarm-record bindings the parsed number is an alarm id, so it is
                        // mapped to the alarm's variable by name rather than used directly as a
                        // variable id.
                        if (bind.Source is IAlarmRecordBindingSource)
                        {
                            var alarm = this._targetService.AlarmService.FindById(varID);
                            var alarmVarName = alarm == null ? null : AlarmRecordHelper.GetAlarmVariableName(alarm);
                            return this.variableService.FindByName(alarmVarName);
                        }

                        return this.variableService.FindById(varID);
                    }
                    else if (bind.Source is VariableIndirectBindingSource variableIndirectSource)
                    {
                        // Indirect sources contribute through the ref list rather than the return
                        // value. FindById results are added unchecked, and Generate later removes
                        // any nulls.
                        foreach (var childSource in variableIndirectSource.VariableBindingSources)
                        {
                            if (childSource.SourceValue != null && childSource.SourceValue.Count > 0 && childSource.SourceValue.ContainsKey("Expression"))
                            {
                                variableExpression = childSource.SourceValue["Expression"];

                                if (int.TryParse(variableExpression.ToString(), out varID))
                                {
                                    variables.Add(this.variableService.FindById(varID));
                                }
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        ///     Gets the variable.
        /// </summary>
        /// <param name="node">The <see cref="ScriptNode" />.</param>
        /// <returns>The <see cref="IVariable" />.</returns>
        private IVariable GetVariable(ScriptNode node)
        {
            if (node == null)
            {
                return null;
            }

            // The lookup uses the node text with spaces removed and the namespace stripped.
            string nodeName = TOAHelper.GetNameWithoutNamespace(node.ToString().Replace(" ", string.Empty));
            var variable = this.variableService.FindByName(nodeName);
            if (variable == null && node.Children.Count > 0)
            {
                // If that text names no variable, the search retries with the node's first child
                // and descends along first children until a name resolves or a leaf is reached.
                variable = this.GetVariable(node.Children[0].As<ScriptNode>());
            }

            return variable;
        }

        /// <summary>
        ///     Gets the variables.
        /// </summary>
        /// <param name="root">The <see cref="IPropertyObject" />.</param>
        /// <returns>The <see cref="IEnumerable{T}" />.</returns>
        private IEnumerable<IVariable> GetVariables(IPropertyObject root)
        {
            var variables = new List<IVariable>();

            // This projection is deferred, and it fills the variables list as a side effect of
            // GetVariable while it is being enumerated.
            var propertyObjectPropertyPairs = root.DescendantsAndSelf().SelectMany(x => this.GetObjectPropertyPairs(x)).Select(x => this.GetVariable(x.Item1, x.Item2, ref variables));

            // Properties typed "VariableString" name a variable through a binding element name.
            // Values that are not bindings produce an empty name.
            var childObjectVars = root.DescendantsAndSelf().SelectMany(o => o.Properties.SelectMany(p1 => p1.DescendantsAndSelf(p2 => p2.Children)).Where(p => p.Type == "VariableString").Select(p => p.Value).OfType<IValueContainer>().Select(v => this.variableService.FindByName(this.GetBindingElementName(v))).OfType<IVariable>());

            // Union reads the first sequence completely before the second. The projection
            // therefore has already filled variables by the time that list is read, and duplicates
            // across all three sources are dropped.
            return propertyObjectPropertyPairs.Union(variables).Union(childObjectVars);
        }

        /// <summary>
        ///     Gets the variables.
        /// </summary>
        /// <param name="source">The <see cref="IScreenModel" />.</param>
        /// <returns>The <see cref="IEnumerable{T}" />.</returns>
        private IEnumerable<IVariable> GetVariables(IScreenModel source)
        {
            var sourceToken = CompoundScriptConverter.ToCompoundScript(this._targetService, source);
            // A screen that cannot be converted to a compound script contributes no variables.
            if (sourceToken == null)
            {
                return new List<IVariable>();
            }
            var compoundVariable = this.GetTriggerUsedVariables(this._targetService, source);
            var valueChangedTriggerUsedVariables = this.GetVariableUsedInValueChangeTrigger(this._targetService, source);
            // Every script node under every token is inspected. Indirect-variable nodes and nodes
            // of non-variable types are excluded.
            var variables = sourceToken.DescendantsAndSelf(x => x.Children.OfType<TokenNode>()).SelectMany(x => x.Token?.ScriptNode?.Flatten() ?? new List<ScriptNode>())
                .Where(x => x != null && !TOAHelper.IsIndirectVariable(x) && TOAHelper.CheckVariableNodeType(x))
                .Where(x => !(x.Parent is SimpleMemberAccessExpressionNode) && !(x.Parent is ElementAccessExpressionNode)).Select(x => this.GetVariable(x)).Where(x => x != null).Union(compoundVariable).Union(valueChangedTriggerUsedVariables)
                .Distinct();

            return variables;
        }

        /// <summary>
        /// Gets the variable used in value change trigger.
        /// </summary>
        /// <param name="targetService">target service.</param>
        /// <param name="source">screen model.</param>
        /// <returns>variables.</returns>
        private IList<IVariable> GetVariableUsedInValueChangeTrigger(ITargetService targetService, IScreenModel source)
        {
            var idAndNameMap = new Dictionary<int, string>();
            var variables = new List<IVariable>();
            // Value-change triggers carry their variable as a VariableVariableToken holding an id
            // and a target name.
            var allTokenNodes = source.RootOperations.SelectMany(x => x.Flatten()).Where(x => x.Token is VariableVariableToken);
            foreach (var node in allTokenNodes)
            {
                if (node.Token is VariableVariableToken token)
                {
                    var varId = token.Id;
                    // Only the first token seen for each id is kept. For example, two tokens with
                    // id -1 but different targets leave only the first target in the map.
                    if (!idAndNameMap.Keys.Contains(varId))
                    {
                        idAndNameMap.Add(varId, token.Target);
                    }
                }
            }

            foreach (var item in idAndNameMap)
            {
                IVariable variable;
                // An id of -1 means no id was set, so the stored target name is used for the
                // lookup instead.
                if (item.Key != -1)
                {
                    variable = targetService.VariableService.FindById(item.Key);
                }
                else
                {
                    variable = targetService.VariableService.FindByName(item.Value);
                }

                if (variable != null)
                {
                    variables.Add(variable);
                }
            }

            return variables;
        }

        /// <summary>
        /// Parentses the specified variable.
        /// </summary>
        /// <param name="variable">The variable.</param>
        /// <returns>variable.</returns>
        private IEnumerable<IVariable> Parents(IVariable variable)
        {
            if (variable == null)
            {
                yield break;
            }

            // A missing parent name is replaced by an empty string before the lookup.
            var parentName = variable.VariableParent ?? "";

            var varParent = this.variableService.FindByName(parentName);
            if (varParent != null)
            {
                // Yields the parent first and then, recursively, each further ancestor, so results
                // run from the nearest parent outward. Enumeration is lazy.
                yield return varParent;
                foreach (var ancestor in this.Parents(varParent))
                {
                    yield return ancestor;
                }
            }
        }
    }
}
