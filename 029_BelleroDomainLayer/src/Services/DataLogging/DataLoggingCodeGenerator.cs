/*
 * Generates the data-logging runtime as three Lua files from the logging groups supplied by the
 * data connector: a database schema file, a runtime file of variables, scripts, bindings and
 * actions, and an export settings file. Each file is built by turning the groups into nested
 * dictionaries or StringBuilder text and then into Lua text. The runtime file relies on per-run
 * state: actions are built first, and while they are built they fill the script, binding, trigger
 * and variable collections that the other sections then print. The schema and export files read
 * only the groups and the variable and logging services, so they do not depend on that state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.DataLogging;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Services.DataLogging;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.DomainLayer.Interfaces.DataLogging;
using Bellero.ScriptServices.ScriptHost.Helper;
using Bellero.Utilities;

namespace Bellero.DomainLayer.Services.DataLogging
{

    [CoverageExcludeAttribute("Required for integration - will be removed shortly")]
    internal class DataLoggingCodeGenerator : IDataLoggingCodeGenerator
    {
        /// <summary>
        /// Joined with a logging group's Id to name its condition trigger script, so group Id 7
        /// yields "ConditionTrigger7"; the action and the script entry for that group both use this
        /// name.
        /// </summary>
        private const string ConditionalTriggerPrefix = "ConditionTrigger";
        private const string DataLoggingDbLuaFileName = "DataLoggingDB.lua";
        private const string DataLoggingExportLuaFileName = "DataLoggingExport.lua";
        private const string DataLoggingLuaFileName = "DataLogging.lua";
        /// <summary>
        /// Joined with a number chosen by GetPeriodicTriggerName, giving script names such as
        /// "PeriodicTrigger0" and "PeriodicTrigger1".
        /// </summary>
        private const string PeriodicTriggerPrefix = "PeriodicTrigger";
        private const string TypeConditionTrigger = "ConditionTrigger";
        private const string TypePeriodicTrigger = "PeriodicTrigger";
        private readonly string DataLoggingDbHeaderString =
            new StringBuilder()
            .AppendLine("{")
            .TabAndAppendLine("ModelType = \"permanent\",", 1)
            .TabAndAppendLine("TableName = \"logging_state\",", 1)
            .TabAndAppendLine("Fields = {", 1)
            .TabAndAppendLine("[\"state_id\"]   = DBModel.DBTypeInteger{Primary = true, NotNull = true},", 1)
            .TabAndAppendLine("[\"state_name\"] = DBModel.DBTypeString{},", 1)
            .TabAndAppendLine("},", 1)
            .AppendLine("},")
            .ToString();

        /// <summary>
        /// Supplies LoggingGroups, which every generated file iterates in the same order.
        /// </summary>
        private readonly ILoggingDataConnector _loggingDataConnector;

        /// <summary>
        /// Binding tables collected while actions are built and printed later under "Bindings";
        /// ClearContents resets it at the start of each runtime file build.
        /// </summary>
        private readonly IList<IDictionary<string, object>> _bindingList = new List<IDictionary<string, object>>();
        /// <summary>
        /// Periodic trigger scripts created so far, keyed by interval, interlock property and group
        /// name, each mapping to its script name and type; a second lookup with an equal identifier
        /// reuses the existing script instead of adding another.
        /// </summary>
        private readonly Dictionary<PeriodicTriggerIdentifier, Tuple<string, string>> _periodicTriggers = new Dictionary<PeriodicTriggerIdentifier, Tuple<string, string>>();
        /// <summary>
        /// Script tables collected during action building; the fixed 'Logging' script is appended
        /// last by GetScriptsContents.
        /// </summary>
        private readonly IList<IDictionary<string, object>> _scriptList = new List<IDictionary<string, object>>();
        /// <summary>
        /// Variable ids met in bindings, mapped to generated names of the form "Var" plus the id,
        /// so each id is listed once under "Variables" however many bindings use it.
        /// </summary>
        private readonly Dictionary<int, string> _variableDictionary = new Dictionary<int, string>();

        private ILoggingService _loggingService;
        private IVariableService _variableService;

        public DataLoggingCodeGenerator(ILoggingDataConnector dataConnector)
        {
            _loggingDataConnector = dataConnector;
        }

        /// <summary>
        /// Resolved from the service locator on first use and cached; later reads return the same
        /// instance.
        /// </summary>
        public ILoggingService LoggingService => _loggingService ?? (_loggingService = DomainServiceLocator.Default.Resolve<ILoggingService>());

        public IVariableService VariableService =>
            _variableService ?? (_variableService = DomainServiceLocator.Default.Resolve<IVariableService>());

        /// <summary>
        /// Writes nothing when there are no logging groups, so an empty configuration leaves the
        /// output folder untouched.
        /// </summary>
        public void Generate(string outputPath)
        {
            if (_loggingDataConnector.LoggingGroups.Any())
            {
                var compiler = new LuaCompiler();
                // Schema first: one header table plus three tables per group.
                compiler.WriteFile(Path.Combine(outputPath, DataLoggingDbLuaFileName), this.GetDataLoggingDbLua());
                // Building this content clears and then refills the instance's collections, so it
                // is rebuilt from scratch on every call.
                compiler.WriteFile(Path.Combine(outputPath, DataLoggingLuaFileName), this.GetDataLoggingLua());
                compiler.WriteFile(Path.Combine(outputPath, DataLoggingExportLuaFileName), this.GetDataLoggingExportLua());
            }
        }

        /// <summary>
        /// Builds a Lua table keyed by group name whose entries hold the group's export and file
        /// settings.
        /// </summary>
        private string GetDataLoggingExportLua()
        {
            var dataLoggingExportLuaContents = new StringBuilder();
            dataLoggingExportLuaContents.AppendLine("return {");
            // One-based counter compared with totalCount so that every group entry except the last
            // gets a trailing comma; with three groups, entries one and two end in "}," and entry
            // three in "}".
            var count = 1;
            var totalCount = _loggingDataConnector.LoggingGroups.Count;
            foreach (var loggingGroup in _loggingDataConnector.LoggingGroups)
            {
                // Booleans are written as lower-case Lua literals and SaveStatus and ErrorStatus
                // as bare values; only FolderName goes through GetEscapedPath, and the other text
                // values are inserted as they are.
                dataLoggingExportLuaContents
                    .TabAndAppendLine(this.FormattableInvariant($"{loggingGroup.Name} = {{"), 1)
                    .TabAndAppendLine(this.FormattableInvariant($"Enable  = {loggingGroup.Enabled.ConvertBoolToLowCaseString()},"), 1)
                    .TabAndAppendLine(this.FormattableInvariant($"Location = \"{loggingGroup.SelectedWriteOption}\","), 1)
                    .TabAndAppendLine(this.FormattableInvariant($"AppendDateTime = {loggingGroup.AppendDateTime.ConvertBoolToLowCaseString()},"), 1)
                    .TabAndAppendLine(this.FormattableInvariant($"DetectModification = {loggingGroup.DetectModification.ConvertBoolToLowCaseString()},"), 1)
                    .TabAndAppendLine(this.FormattableInvariant($"FolderName = \"{DomainLayerUtilities.GetEscapedPath(loggingGroup.FolderName)}\","),1)
                    .TabAndAppendLine(this.FormattableInvariant($"FileName = \"{loggingGroup.FileName}\","), 1)
                    .TabAndAppendLine(this.FormattableInvariant($"SaveStatus = {loggingGroup.SaveStatus},"), 1)
                    .TabAndAppendLine(this.FormattableInvariant($"ErrorStatus = {loggingGroup.ErrorStatus}"), 1)
                    .TabAndAppendLine("}" + (count != totalCount ? "," : string.Empty), 1);

                count++;
            }
            // Closes the outer table opened by "return {".
            return dataLoggingExportLuaContents.AppendLine("}").ToString();
        }

        /// <summary>
        /// Returns true for seconds, minutes and hours and false for hundreds of milliseconds or
        /// any other unit; the result becomes the IgnoreMillisec flag on the Record and Start
        /// operations.
        /// </summary>
        private bool CheckForIgnoreMilliSec(ILoggingGroup loggingGroup)
        {
            if (loggingGroup.SelectedUnit == Units.hours ||
                 loggingGroup.SelectedUnit == Units.mins ||
                 loggingGroup.SelectedUnit == Units.Secs)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Empties all four per-run collections so that entries from an earlier build are not
        /// repeated in the next runtime file.
        /// </summary>
        private void ClearContents()
        {
            _variableDictionary.Clear();
            _periodicTriggers.Clear();
            _bindingList.Clear();
            _scriptList.Clear();
        }

        /// <summary>
        /// Walks every group and adds its actions to one list; as a side effect this fills the
        /// trigger, script, binding and variable collections, so it must run before those sections
        /// are printed.
        /// </summary>
        private string GetDataLoggingActionsLua()
        {
            var actionsContent = new List<IDictionary<string, object>>();

            foreach (var loggingGroup in _loggingDataConnector.LoggingGroups)
            {
                // Groups with any condition type other than Periodic or ValueChange contribute no
                // action, no trigger script and no binding.
                if (loggingGroup.ConditionType == ConditionTypes.Periodic)
                {
                    this.UpdateActionContentForPeriodicTrigger(ref actionsContent, loggingGroup);
                }
                else if (loggingGroup.ConditionType == ConditionTypes.ValueChange)
                {
                    this.UpdateActionContentForValueChangeTrigger(ref actionsContent, loggingGroup);
                }
            }

            return new Dictionary<string, object>()
            {
                {"Actions", actionsContent},
            }.GetLuaString(1);
        }

        private string GetDataLoggingLua()
        {
            // Must come before the content build; without it a second Generate call on the same
            // instance would print the previous run's scripts, bindings and variables again.
            this.ClearContents();

            return new StringBuilder()
               .AppendLine("return {")
               .AppendLine(this.GetDataLoggingLuaContents())
               .AppendLine("}")
               .ToString();
        }

        /// <summary>
        /// Assembles the runtime table body from four sections that are each built as a Lua string.
        /// </summary>
        private string GetDataLoggingLuaContents()
        {
            var dataLoggingLuaContents = new StringBuilder();

            // Computed first because it populates _scriptList, _bindingList and
            // _variableDictionary, which the next three sections read.
            var actionsContent = this.GetDataLoggingActionsLua();
            var scriptsContent = this.GetScriptsContents();
            var variablesContent = this.GetVariablesLuaContent();
            var bindingList = new Dictionary<string, object>()
            {
                {"Bindings", _bindingList},
            }.GetLuaString(1);

            // Printed as variables, scripts, bindings and then actions, an order that differs from
            // the order in which they were computed.
            dataLoggingLuaContents
                .AppendLine(variablesContent)
                .AppendLine(scriptsContent)
                .AppendLine(bindingList)
                .AppendLine(actionsContent);

            return dataLoggingLuaContents.ToString();
        }

        /// <summary>
        /// Starts from the given index and, if a stored trigger already has that name, retries with
        /// the next number until a free one is found; for example, index 2 with "PeriodicTrigger2"
        /// already taken returns "PeriodicTrigger3".
        /// </summary>
        private string GetPeriodicTriggerName(int index)
        {
            var potentialTriggerName = PeriodicTriggerPrefix + index;
            if (_periodicTriggers.Values.FirstOrDefault(item => item.Item1 == potentialTriggerName) != null)
            {
                return GetPeriodicTriggerName(++index);
            }

            return potentialTriggerName;
        }

        /// <summary>
        /// Converts the group's Frequency and unit into milliseconds; a unit outside the switch
        /// leaves the factor at 0, so the interval becomes 0.
        /// </summary>
        private int GetPeriodInterval(ILoggingGroup loggingGroup)
        {
            var perMilliseconds = 0;
            var frequency = loggingGroup.Frequency;

            switch (loggingGroup.SelectedUnit)
            {
                case Units.Secs:
                    perMilliseconds = 1000;
                    break;
                case Units.mins:
                    perMilliseconds = 60000;
                    break;
                case Units.hours:
                    perMilliseconds = 3600000;
                    break;
                case Units.Hundredms:
                    perMilliseconds = 100;
                    break;
            }

            // For example, a Frequency of 5 in minutes gives 60000 * 5 = 300000; the product is an
            // int, so hour frequencies above 596 exceed the int range.
            return perMilliseconds * frequency;
        }

        /// <summary>
        /// Appends the 'Logging' script that every action operation targets, after any trigger
        /// scripts added earlier, so it always appears last in the list.
        /// </summary>
        private string GetScriptsContents()
        {
            this._scriptList.Add(new Dictionary<string, object>()
            {
                { "Name", "'Logging'"},
                { "Type", "'Logging'"},
            });

            var scriptsContent = new Dictionary<string, object>()
            {
                {"Scripts", _scriptList},
            }.GetLuaString(1);

            return scriptsContent;
        }

        /// <summary>
        /// Turns each registered variable id into a table holding its generated name as a
        /// double-quoted Lua string and its numeric id.
        /// </summary>
        private string GetVariablesLuaContent()
        {
            var variableList = new List<IDictionary<string, object>>();
            foreach (var variable in _variableDictionary)
            {
                variableList.Add(new Dictionary<string, object>
                {
                    { "Name", this.FormattableInvariant($"\"{variable.Value}\"") },
                    { "VarId", variable.Key },
                });
            }
            var variableListContent = new Dictionary<string, object>
            {
                {"Variables", variableList},
            }.GetLuaString(1);

            return variableListContent;
        }

        /// <summary>
        /// Adds two actions for a periodic group on the same trigger script: its Timeout event
        /// calls Record and its StartLog event calls Start, both for this group and with the same
        /// IgnoreMillisec flag.
        /// </summary>
        private void UpdateActionContentForPeriodicTrigger(
            ref List<IDictionary<string, object>> actionsContent,
            ILoggingGroup loggingGroup)
        {
            // Either reuses a trigger script with an equal identifier or creates and registers a
            // new one, so two groups can end up sharing one trigger name.
            var periodicTrigPath = UpdateAndGetPeriodicTrigger(loggingGroup);
            var ignoreMillisc = this.CheckForIgnoreMilliSec(loggingGroup);
            actionsContent.Add(new Dictionary<string, object>
            {
                {
                    "Trigger", new Dictionary<string, object>
                    {
                        { "Object", this.FormattableInvariant($"{{'Scripts', '{periodicTrigPath}'}}")},
                        { "Event", "'Timeout'" },
                    }
                },
                {
                    "Operations",
                    new List<IDictionary<string, object>>
                    {
                        new Dictionary<string, object>
                        {
                            {"Object", "{'Scripts', 'Logging'}"},
                            {"Method", new Dictionary<string, object>
                            {
                                { "Name", "'Record'" },
                                { "Group", this.FormattableInvariant($"'{loggingGroup.Name}'") },
                                { "IgnoreMillisec", ignoreMillisc ? "true": "false" },
                            }},
                        },
                    }
                },
            });

            // Interlock bindings are added once per group, even when the trigger script is shared
            // with another group.
            this.UpdateBindingData(periodicTrigPath, loggingGroup);

            // The same trigger object as the Timeout action, but the operation called is Start
            // instead of Record.
            actionsContent.Add(new Dictionary<string, object>
            {
                {
                    "Trigger",
                    new Dictionary<string, object>
                    {
                        { "Object", this.FormattableInvariant($"{{'Scripts', '{periodicTrigPath}'}}")},
                        { "Event", "'StartLog'" },
                    }
                },
                {
                    "Operations",
                    new List<IDictionary<string, object>>
                    {
                        new Dictionary<string, object>
                        {
                            {"Object", "{'Scripts', 'Logging'}" },
                            {"Method", new Dictionary<string, object>
                            {
                                { "Name", "'Start'" },
                                { "Group", this.FormattableInvariant($"'{loggingGroup.Name}'") },
                                { "IgnoreMillisec", ignoreMillisc ? "true": "false" },
                            } },
                        },
                    }
                },
            });
        }

        /// <summary>
        /// Adds one ValueChanged action that calls Record for the group, then tries to add the
        /// matching condition trigger script.
        /// </summary>
        private void UpdateActionContentForValueChangeTrigger(
            ref List<IDictionary<string, object>> actionsContent,
            ILoggingGroup loggingGroup)
        {
            // Built from the group Id, not the group name, so the name does not need to be unique
            // for this script.
            var conditionalTriggerName = ConditionalTriggerPrefix + loggingGroup.Id;

            // Unlike the periodic actions, this Record call carries no IgnoreMillisec entry.
            actionsContent.Add(new Dictionary<string, object>()
            {
                {
                    "Trigger",
                    new Dictionary<string, object>
                    {
                        { "Object", this.FormattableInvariant($"{{'Scripts', '{conditionalTriggerName}'}}") },
                        { "Event", "'ValueChanged'" },
                    }
                },
                {
                    "Operations",
                    new List<IDictionary<string, object>>()
                    {
                        new Dictionary<string, object>()
                        {
                            { "Object", "{'Scripts', 'Logging'}" },
                            { "Method", new Dictionary<string, object>()
                            {
                                { "Name", "'Record'" },
                                { "Group", this.FormattableInvariant($"'{loggingGroup.Name}'") }
                            }},
                        },
                    }
                },
            });

            // The action above is added whether or not this call manages to add a script entry for
            // the trigger.
            this.UpdateScriptsContentForTriggerVariable(loggingGroup, conditionalTriggerName);
        }

        /// <summary>
        /// Returns the trigger script name for the group's interval and interlock, creating and
        /// registering the script entry only the first time an identifier is seen.
        /// </summary>
        private string UpdateAndGetPeriodicTrigger(ILoggingGroup loggingGroup)
        {
            var interval = this.GetPeriodInterval(loggingGroup);
            string periodicTriggerName = null;
            // Looked up by the fixed property name "Interlock"; null when the group has no such
            // property, and it still takes part in the identifier.
            var interlockProperty = loggingGroup.Properties.FirstOrDefault(p => p.Name == "Interlock");
            var periodicTriggerIdentifier = new PeriodicTriggerIdentifier(interval, interlockProperty, loggingGroup.Name);

            // A hit returns the stored name without touching _scriptList, so each distinct trigger
            // is listed once.
            if (_periodicTriggers.ContainsKey(periodicTriggerIdentifier))
            {
                periodicTriggerName = _periodicTriggers[periodicTriggerIdentifier].Item1;
                return periodicTriggerName;
            }

            // cannot find it, then need to add new element in the _periodicTriggers

            periodicTriggerName = GetPeriodicTriggerName(_periodicTriggers.Count);
            // Registered before the script entry is built, so the next GetPeriodicTriggerName call
            // skips this name.
            _periodicTriggers.Add(periodicTriggerIdentifier, new Tuple<string, string>(periodicTriggerName, TypePeriodicTrigger));

            // A bound interlock is supplied at run time through the bindings from
            // UpdateBindingData, so the script entry holds only the interval.
            if (interlockProperty?.Value is IBinding)
            {
                this._scriptList.Add(new Dictionary<string, object>
                {
                    { "Name", this.FormattableInvariant($"'{periodicTriggerName}'") },
                    { "Type", this.FormattableInvariant($"'{TypePeriodicTrigger}'") },
                    { "Interval", interval },
                });
            }
            else
            {
                // An unbound interlock is written as the group's fixed Interlock flag, a
                // lower-case Lua boolean.
                this._scriptList.Add(new Dictionary<string, object>
                {
                    { "Name", this.FormattableInvariant($"'{periodicTriggerName}'") },
                    { "Type", this.FormattableInvariant($"'{TypePeriodicTrigger}'") },
                    { "Interval", interval },
                    { "Interlock", loggingGroup.Interlock.ConvertBoolToLowCaseString() },
                });
            }

            return periodicTriggerName;
        }

        /// <summary>
        /// Reads the variable id from the binding source's "Expression" value and returns the
        /// generated variable name with the source's "Property"; returns null when there is no
        /// Expression or it does not parse as an integer.
        /// </summary>
        private Tuple<string, string> UpdateAndGetVariableNameAndProperty(IBindingSource bindingSource)
        {
            IReadOnlyDictionary<string, object> sourceVariableBindingValue = bindingSource.SourceValue;
            if (!sourceVariableBindingValue.ContainsKey("Expression"))
            {
                return null;
            }

            // For example, an Expression of "12" parses to id 12 and gives the name "Var12"; an
            // Expression of "Speed" does not parse and the method returns null.
            var exists = int.TryParse(sourceVariableBindingValue["Expression"].ToString(),out var bindingVariableId);

            if (!exists)
            {
                return null;
            }

            // Registers each id only once, so repeated bindings to the same variable share one
            // entry.
            if (!_variableDictionary.ContainsKey(bindingVariableId))
            {
                _variableDictionary.Add(bindingVariableId, $"Var{bindingVariableId}");
            }

            var variableName = _variableDictionary[bindingVariableId];
            // Taken with "as string", so a value that is not a string becomes null rather than an
            // error.
            var property = sourceVariableBindingValue["Property"] as string;

            return new Tuple<string, string>(variableName, property);
        }

        /// <summary>
        /// Adds the Interlock bindings for a periodic trigger script; luaLoggingGroupName is the
        /// trigger script name, not the group name.
        /// </summary>
        private void UpdateBindingData(string luaLoggingGroupName, ILoggingGroup loggingGroup)
        {
            var bindingProperty = loggingGroup.Properties.FirstOrDefault(p => p.Name == "Interlock");
            Dictionary<string, object> bindingTags;

            // Three outcomes: a variable-bound interlock adds two bindings, an interlock bound to
            // some other source adds none, and a missing or unbound interlock adds one TwoWay
            // binding.
            if (bindingProperty?.Value is IBinding binding)
            {
                if (binding.Source is IVariableBindingSource)
                {
                    var sourceVariableInfo = this.UpdateAndGetVariableNameAndProperty(binding.Source);
                    // An Expression that cannot be resolved to a variable id adds no binding at
                    // all.
                    if (sourceVariableInfo == null)
                    {
                        return;
                    }

                    // First link: the variable property drives the trigger script's Interlock
                    // property, using the binding's own mode.
                    bindingTags = new Dictionary<string, object>
                    {
                        {
                            "Target", new Dictionary<string, object>
                            {
                                { "Object", this.FormattableInvariant($"{{'Scripts', '{luaLoggingGroupName}'}}") },
                                { "Property", "{'Interlock'}" },
                            }
                        },
                        {
                            "Source", new Dictionary<string, object>
                            {
                                { "Object", this.FormattableInvariant($"{{'Variables', '{sourceVariableInfo.Item1}'}}") },
                                { "Property", this.FormattableInvariant($"{{'{sourceVariableInfo.Item2}'}}") },
                            }
                        },
                        { "Mode", this.FormattableInvariant($"'{binding.Mode}'") },
                    };

                    this._bindingList.Add(bindingTags);

                    // Second link: the trigger script's Interlock drives this group's Interlock in
                    // the Logging object, so the variable reaches the group through the script.
                    bindingTags = new Dictionary<string, object>
                    {
                        {
                            "Target", new Dictionary<string, object>
                            {
                                { "Object", "{'Logging'}"},
                                { "Property", this.FormattableInvariant($"{{'{loggingGroup.Name}', 'Interlock'}}") },
                            }
                        },
                        {
                            "Source", new Dictionary<string, object>
                            {
                                { "Object", this.FormattableInvariant($"{{'Scripts', '{luaLoggingGroupName}'}}") },
                                { "Property", "{'Interlock'}" },
                            }
                        },
                        { "Mode", this.FormattableInvariant($"'{binding.Mode}'") },
                    };
                    this._bindingList.Add(bindingTags);

                    // Returning here skips the unbound branch below, so the TwoWay link is never
                    // added for a variable-bound interlock.
                    return;
                }
            }
            else
            {
                // Without a binding, only the script-to-group link is made, always in TwoWay mode.
                bindingTags = new Dictionary<string, object>
                {
                    {
                        "Target", new Dictionary<string, object>
                        {
                            { "Object", "{'Logging'}"},
                            { "Property", this.FormattableInvariant($"{{'{loggingGroup.Name}', 'Interlock'}}") },
                        }
                    },
                    {
                        "Source", new Dictionary<string, object>
                        {
                            { "Object", this.FormattableInvariant($"{{'Scripts', '{luaLoggingGroupName}'}}") },
                            { "Property", "{'Interlock'}" },
                        }
                    },
                    { "Mode", "'TwoWay'" },
                };

                this._bindingList.Add(bindingTags);
            }
        }

        /// <summary>
        /// Adds the condition trigger script for a value-change group when its "TriggerVariable"
        /// property is bound to a variable; any other or missing value adds nothing.
        /// </summary>
        private void UpdateScriptsContentForTriggerVariable(ILoggingGroup loggingGroup, string conditionalTriggerName)
        {
            var triggerVariableProperty = loggingGroup.Properties.FirstOrDefault(p => p.Name == "TriggerVariable");
            var bindingVariableExpression = triggerVariableProperty?.Value as IBinding;

            // The null-conditional check also covers a missing property or a value that is not an
            // IBinding.
            if (bindingVariableExpression?.Source is IVariableBindingSource)
            {
                var variableInfo = this.UpdateAndGetVariableNameAndProperty(bindingVariableExpression.Source);
                if (variableInfo == null)
                {
                    return;
                }

                // The script watches the variable property's ValueChanged event and carries the
                // group's Condition as its condition type.
                this._scriptList.Add(
                    new Dictionary<string, object>()
                    {
                        { "Name", this.FormattableInvariant($"'{conditionalTriggerName}'") },
                        { "Type", "'ConditionTrigger'" },
                        { "Object", this.FormattableInvariant($"{{'Variables', '{variableInfo.Item1}'}}") },
                        { "Event", "'ValueChanged'" },
                        { "Property", this.FormattableInvariant($"{{'{variableInfo.Item2}'}}") },
                        {
                            "Condition", new Dictionary<string, object>()
                            {
                                { "Type", this.FormattableInvariant($"'{loggingGroup.Condition}'") },
                            }
                        },
                    });
            }
        }

        /// <summary>
        /// Schema for the logging_state table, keyed by an integer state_id with a string
        /// state_name; its values are given as Lua source text.
        /// </summary>
        private static IDictionary<string, object> GetDataLoggingDbHeaderString()
        {
            return new Dictionary<string, object>
            {
                {"ModelType", "\"permanent\""},
                {"TableName", "\"logging_state\""},
                {
                    "Fields", new Dictionary<string, object>()
                    {
                        {"[\"state_id\"]", "DBModel.DBTypeInteger{Primary = true, NotNull = true}"},
                        {"[\"state_name\"]", "DBModel.DBTypeString{}"},
                    }
                },
            };
        }

        /// <summary>
        /// Wraps the header table and every group's three tables in a "source" list inside a
        /// returned Lua table.
        /// </summary>
        private string GetDataLoggingDbLua()
        {
            var dataLoggingDbLuaContents = new List<IDictionary<string, object>>()
            {
                DataLoggingCodeGenerator.GetDataLoggingDbHeaderString(),
            };
            // Groups are added in connector order, each contributing its main, view and start-log
            // tables in that order.
            dataLoggingDbLuaContents.AddRange(this.GetLoggingGroupsLua());

            var scriptHeader = new Dictionary<string, object>()
            {
                {"source", dataLoggingDbLuaContents },
            };

            return new StringBuilder()
                .AppendLine("return {")
                .AppendLine(scriptHeader.GetLuaString(1))
                .AppendLine("}")
                .ToString();
        }

        /// <summary>
        /// Four fixed columns followed by a value and a quality column for each usable logging
        /// record, named from the variable id; a variable with id 5 gives "ID5_value" and
        /// "ID5_quality".
        /// </summary>
        private IDictionary<string, object> GetFieldsTable(ILoggingGroup loggingGroup)
        {
            var fields = new Dictionary<string, object>
            {
                { "[\"log_id\"]", "DBModel.DBTypeInteger{Primary = true, NotNull = true}" },
                { "[\"time\"]", "DBModel.DBTypeReal{}" },
                { "[\"hidden\"]", "DBModel.DBTypeInteger{}" },
                { "[\"exported\"]", "DBModel.DBTypeInteger{}" },
            };
            // The view's column list repeats this same filtering, so the view selects exactly the
            // columns created here.
            foreach (var loggingRecord in loggingGroup.LoggingRecords)
            {
                // The name used for lookup is the record's VariableName passed through
                // RemoveIfEndsWith with ".Value"; empty names and names starting with
                // "[undefined]" are then skipped.
                var variableName = loggingRecord.VariableName.RemoveIfEndsWith(".Value", StringComparison.OrdinalIgnoreCase);
                if (string.IsNullOrEmpty(variableName) ||
                    variableName.StartsWith("[undefined]", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                // The result of FindByName is dereferenced directly, so the name has to match a
                // known variable.
                var variableId = this.VariableService.FindByName(variableName).Id;
                var variableField = "ID" + variableId;
                // Dictionary.Add throws on a repeated key, so a group that lists the same variable
                // in two records makes the build fail.
                fields.Add(this.FormattableInvariant($"[\"{variableField}_value\"]"), "DBModel.DBTypeUnknown{DataType=\"DINT\"}");
                fields.Add(this.FormattableInvariant($"[\"{variableField}_quality\"]"), "DBModel.DBTypeInteger{}");
            }

            return fields;
        }

        /// <summary>
        /// Produces the group's data table, its view and its start-log table.
        /// </summary>
        private IEnumerable<IDictionary<string, object>> GetLoggingGroupLua(ILoggingGroup loggingGroup)
        {
            var tableList = new List<IDictionary<string, object>>();
            // The same dictionary instance is passed to both the data table and the view table.
            var fields = this.GetFieldsTable(loggingGroup);

            tableList.Add(this.GetLoggingGroupTable(loggingGroup, fields));
            tableList.Add(this.GetLoggingGroupViewTable(loggingGroup, fields));
            tableList.Add(this.GetLoggingGroupStartLogTable(loggingGroup));

            return tableList;
        }

        /// <summary>
        /// Concatenates the three tables of each group into one flat list.
        /// </summary>
        private IEnumerable<IDictionary<string, object>> GetLoggingGroupsLua()
        {
            var loggingGroupsLua = new List<IDictionary<string, object>>();
            foreach (var loggingGroup in _loggingDataConnector.LoggingGroups)
            {
                loggingGroupsLua.AddRange(this.GetLoggingGroupLua(loggingGroup));
            }

            return loggingGroupsLua;
        }

        /// <summary>
        /// A separate table named after the group with a "_Startlog" suffix, holding log_id, time
        /// and startlog columns.
        /// </summary>
        private IDictionary<string, object> GetLoggingGroupStartLogTable(ILoggingGroup loggingGroup)
        {
            // True only when the logging service and its AllDataLogging setting both exist and the
            // setting is OverwriteOldData; any null along the way gives false.
            var overwrite = this.LoggingService?.AllDataLogging?.WhenExceedLimit == WhenExceedLimit.OverwriteOldData;
            return new Dictionary<string, object>
            {
                {"ModelType", "\"permanent\""},
                {"Overwrite", overwrite.ConvertBoolToLowCaseString()},
                {"TableName", this.FormattableInvariant($"\"{loggingGroup.Name}_Startlog\"")},
                {
                    "Fields", new Dictionary<string, object>()
                    {
                        { "[\"log_id\"]", "DBModel.DBTypeInteger{Primary = true, NotNull = true}" },
                        { "[\"time\"]", "DBModel.DBTypeReal{}" },
                        { "[\"startlog\"]", "DBModel.DBTypeInteger{}" },
                    }
                },
            };
        }

        /// <summary>
        /// The group's data table, named after the group and holding the record columns from
        /// GetFieldsTable and the group's MaxRecord limit.
        /// </summary>
        private IDictionary<string, object> GetLoggingGroupTable(ILoggingGroup loggingGroup, IDictionary<string, object> fields)
        {
            var maxRecord = (int?)loggingGroup.MaxRecord;
            var overwrite = this.LoggingService?.AllDataLogging?.WhenExceedLimit == WhenExceedLimit.OverwriteOldData;
            return new Dictionary<string, object>
            {
                {"ModelType", "\"permanent\""},
                {"MaxRecord", maxRecord},
                {"Overwrite", overwrite.ConvertBoolToLowCaseString()},
                {"TableName", this.FormattableInvariant($"\"{loggingGroup.Name}\"")},
                {"Fields", fields},
            };
        }

        /// <summary>
        /// A table with the group's name plus "_View" and the same fields, whose View entry is an
        /// SQL SELECT over the group's table.
        /// </summary>
        private IDictionary<string, object> GetLoggingGroupViewTable(ILoggingGroup loggingGroup, IDictionary<string, object> fields)
        {
            // Builds the column lines for the SELECT, each ending in a comma, so the fixed "hidden
            // AS 'Delete'," and "exported" lines that follow complete the list.
            string GetViewFieldsFunc()
            {
                var unionItems = new StringBuilder();
                foreach (var loggingRecord in loggingGroup.LoggingRecords)
                {
                    var variableName = loggingRecord.VariableName.RemoveIfEndsWith(".Value", StringComparison.OrdinalIgnoreCase);
                    if (string.IsNullOrEmpty(variableName) ||
                        variableName.StartsWith("[undefined]", StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }

                    var variableId = this.VariableService.FindByName(variableName).Id;
                    var variableField = "ID" + variableId;

                    unionItems
                        .TabAndAppendLine(this.FormattableInvariant($"{variableField}_value,"), 1)
                        .TabAndAppendLine(this.FormattableInvariant($"{variableField}_quality,"), 1);
                }

                return unionItems.ToString();
            }

            // The SELECT returns only rows whose hidden column is 0, and exposes time twice, once
            // as 'Date'.
            return new Dictionary<string, object>
            {
                {"ModelType", "\"permanent\""},
                {"TableName", this.FormattableInvariant($"\"{loggingGroup.Name}_View\"")},
                {"Fields", fields},
                {
                    "View", new StringBuilder()
                        .TabAndAppendLine("{", 1)
                        .TabAndAppendLine("As =", 1)
                        .TabAndAppendLine("[[SELECT", 1)
                        .TabAndAppendLine("\ttime AS 'Date',", 1)
                        .TabAndAppendLine("\ttime,", 1)
                        .TabAndAppendLine("\tlog_id,", 1)
                        .TabAndAppendLine(GetViewFieldsFunc(), 1)
                        .TabAndAppendLine("hidden AS 'Delete',", 1)
                        .TabAndAppendLine("exported", 1)
                        .TabAndAppendLine(this.FormattableInvariant($"FROM {loggingGroup.Name}"), 1)
                        .TabAndAppendLine(this.FormattableInvariant($"WHERE {loggingGroup.Name}.hidden = 0"), 1)
                        .TabAndAppendLine("\t]]", 1)
                        .Append("}")
                },
            };
        }
    }
}
