/*
 * Builds the Lua "Scripts" table for a screen. The first child token of each valid root operation
 * becomes a trigger entry, built by a handler looked up by token type. The operation trees are
 * also scanned, and each operator category found adds one Name/Type entry. Generate then appends
 * the fixed ScreenChange and ContentChange entries, a master screen's system scripts, and the
 * scripts registered through RegisterScript and RegisterDelayGestureScript, and passes the whole
 * sequence to CreateTable. ClearRegisteredScript must run before Generate so the registered-script
 * lists exist and numbering starts at 1.
 */
namespace Bellero.DomainLayer.Services.ScreenDesign.CodeGenerator.LuaTableGenerators
{
    using Bellero.DomainLayer.Helpers.ScreenDesign;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Interface.Services.ScreenDesign;
    using Bellero.DomainLayer.Interface.Services.ScreenDesign.CodeGenerator;
    using Bellero.SharedInterfaces.Interfaces;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using static System.FormattableString;

    internal partial class ScriptsGenerator : AbstractLuaTableGenerator, IScriptsGenerator
    {
        protected override string GeneratorType { get { return "Scripts"; } }

        #region data

        /// <summary>
        /// Maps a comparison operator to its condition code when the constant is on the right-hand
        /// side. GetAlarmOccurrenceCondition also uses it to translate the severity comparison.
        /// </summary>
        private static Dictionary<string, string> RightConditionTable = new Dictionary<string, string>
            {
                { "==", "EQ"},
                { "!=", "NEQ" },
                { ">","GT" },
                { ">=","GTE"},
                { "<","LT"},
                { "<=","LTE"},
            };

        /// <summary>
        /// Same operators as RightConditionTable, but the direction is swapped for the left-hand
        /// constant: "&gt;" gives "LT" and "&lt;=" gives "GTE". Equality and inequality are
        /// unchanged.
        /// </summary>
        private static Dictionary<string, string> LeftConditionTable = new Dictionary<string, string>
            {
                { "==", "EQ"},
                { "!=", "NEQ" },
                { ">","LT" },
                { ">=","LTE"},
                { "<","GT"},
                { "<=","GTE"},
            };

        /// <summary>
        /// Gives the Frequency string for each schedule trigger token type.
        /// GenerateTokenScheduleTrigger falls back to this table's first entry for a type not
        /// listed.
        /// </summary>
        private static Dictionary<TokenTypes, string> ScheduleTypeTable = new Dictionary<TokenTypes, string>
            {
                { TokenTypes.ScheduleYearlyTrigger,"Yearly"},
                { TokenTypes.ScheduleMonthlyTrigger, "Monthly" },
                { TokenTypes.ScheduleWeeklyTrigger,"Weekly" },
                { TokenTypes.ScheduleDailyTrigger,"Daily"},
                { TokenTypes.ScheduleHourlyTrigger,"Hourly"},
            };

        /// <summary>
        /// Month names to month numbers, used by GetScheduleList. A name must match exactly,
        /// including case, or it is dropped.
        /// </summary>
        static private Dictionary<string, object> ScheduleMonthTable = new Dictionary<string, object>
        {
                { "January",1 },
                { "February",2 },
                { "March",3 },
                { "April",4 },
                { "May",5 },
                { "June",6 },
                { "July",7 },
                { "August",8 },
                { "September",9 },
                { "October",10 },
                { "November",11 },
                { "December",12 }
        };

        /// <summary>
        /// Weekday names to the short names written into the WeekDay list. Names not in the table
        /// are dropped by GetScheduleList.
        /// </summary>
        static private Dictionary<string, object> ScheduleWeekTable = new Dictionary<string, object>
        {
                { "Monday","Mon" },
                { "Tuesday","Tue" },
                { "Wednesday","Wed" },
                { "Thursday","Thu" },
                { "Friday","Fri" },
                { "Saturday","Sat" },
                { "Sunday","Sun" }
        };
        #endregion

        /// <summary>
        /// Registers one handler per supported trigger token type and stores the target service in
        /// a static field. Because that field is static, every instance uses the service passed to
        /// the most recently constructed one.
        /// </summary>
        public ScriptsGenerator(ITargetService _targetService)
        {
            // Several token types share a handler: the gesture variants, the five schedule
            // frequencies and both low-space triggers. The handler tells them apart by token.Type
            // or by the saved data.
            this.tokenGenerator = new Dictionary<TokenTypes, Func<IToken, IDictionary<string, object>>>();
            this.tokenGenerator.Add(TokenTypes.PeriodicTrigger, GenerateTokenPeriodicTrigger);
            this.tokenGenerator.Add(TokenTypes.GestureTrigger, GenerateTokenGestureTrigger);
            this.tokenGenerator.Add(TokenTypes.RightGestureTrigger, GenerateTokenGestureTrigger);
            this.tokenGenerator.Add(TokenTypes.HoverGestureTrigger, GenerateTokenGestureTrigger);
            this.tokenGenerator.Add(TokenTypes.ValueChangeTrigger, GenerateTokenValueChangeTrigger);
            this.tokenGenerator.Add(TokenTypes.ConditionTrigger, GenerateTokenConditionTrigger);
            this.tokenGenerator.Add(TokenTypes.AlarmStatusChangeTrigger, GenerateTokenAlarmStatusChangeTrigger);
            this.tokenGenerator.Add(TokenTypes.AlarmOccurrenceTrigger, GenerateTokenAlarmOccurrenceTrigger);
            this.tokenGenerator.Add(TokenTypes.ScheduleYearlyTrigger, GenerateTokenScheduleTrigger);
            this.tokenGenerator.Add(TokenTypes.ScheduleMonthlyTrigger, GenerateTokenScheduleTrigger);
            this.tokenGenerator.Add(TokenTypes.ScheduleWeeklyTrigger, GenerateTokenScheduleTrigger);
            this.tokenGenerator.Add(TokenTypes.ScheduleDailyTrigger, GenerateTokenScheduleTrigger);
            this.tokenGenerator.Add(TokenTypes.ScheduleHourlyTrigger, GenerateTokenScheduleTrigger);
            this.tokenGenerator.Add(TokenTypes.InactivityTrigger, GenerateTokenInactivityTrigger);
            this.tokenGenerator.Add(TokenTypes.ExternalDeviceLowSpaceTrigger, GenerateTokenLowSpaceTrigger);
            this.tokenGenerator.Add(TokenTypes.LowSpaceInternalTrigger, GenerateTokenLowSpaceTrigger);
            this.tokenGenerator.Add(TokenTypes.RuntimeApplicationTrigger, GenerateTokenRuntimeAppTrigger);
            // These three trigger types carry only a name and a fixed Type string, so they use
            // GenerateTriggerBaseData with no extra fields.
            this.tokenGenerator.Add(TokenTypes.UserInputTrigger, (IToken x) => this.GenerateTriggerBaseData(x, "UserInputTrigger"));
            this.tokenGenerator.Add(TokenTypes.KeypadTrigger, (IToken x) => this.GenerateTriggerBaseData(x, "KeypadTrigger"));
            this.tokenGenerator.Add(TokenTypes.ContentStatusTrigger, (IToken x) => this.GenerateTriggerBaseData(x, "ContentStatus"));
            targetService = _targetService;
        }
        /// <summary>
        /// Holds the screen being generated so the static GetObjectData can pass it to TOAHelper.
        /// It is set at the start of Generate and reset to null before the table is built, so it is
        /// only valid during a Generate call and is shared by all instances.
        /// </summary>
        static private IScreenModel screen;
        static private ITargetService  targetService;

        /// <summary>
        /// Output order: trigger entries first, then operator category entries, the ScreenChange
        /// and ContentChange entries, master-screen system scripts, and finally registered and
        /// gesture-registered scripts. Throws ArgumentException when source is not an IScreenModel.
        /// </summary>
        public override string Generate(object source, int indent)
        {
            screen = source as IScreenModel;
            if (screen == null)
            {
                throw new ArgumentException("source");
            }

            TokenNode[] children;

            // Seeds the ScreenChange entry once per instance, so it is always emitted whether or
            // not a screen-change operator exists. The content list below works the same way.
            if (this.screenScriptsObject.Count == 0)
            {
                this.screenScriptsObject.Add(GenerateBase("ScreenChange", "ScreenChange"));
            }

            if (this.contentScriptsObject.Count == 0)
            {
                this.contentScriptsObject.Add(GenerateBase("ContentChange", "ContentChange"));
            }

            // Takes the first child of each valid action as its trigger token. First() throws if
            // an action has no children, and only TokenNode children are kept. GenerateTriggers
            // materializes its result at once, so GetObjectData runs while the static screen field
            // is still set.
            var trigers = this.GenerateTriggers(ValidActions(screen.RootOperations).Select(x => x.Children.First()).OfType<TokenNode>().Select(x => x.Token).ToArray());
            children = ValidActions(screen.RootOperations).ToArray();
            // Each category helper returns zero or one entry, so an operator type used several
            // times on a screen still gives a single table entry.
            trigers = trigers.Concat(this.GenerateAlarmOperations(children));
            trigers = trigers.Concat(this.GenerateBeepOperations(children));
            trigers = trigers.Concat(this.GenerateDataLoggingOperations(children));
            trigers = trigers.Concat(this.GenerateExportLogDataOperations(children));
            trigers = trigers.Concat(this.GenerateSecurityOperations(children));
            trigers = trigers.Concat(this.GenerateDebugPrintOperations(children));
            trigers = trigers.Concat(this.GenerateExternalDeviceOperations(children));
            trigers = trigers.Concat(this.GenerateKEApiOperations(children));
            this.GenerateScreenChangeOperations(children);
            // The seeded lists are concatenated lazily, so their contents are read when
            // CreateTable enumerates the sequence.
            trigers = trigers.Concat(this.screenScriptsObject);
            this.GenerateContentChangeOperations(children);
            trigers = trigers.Concat(this.contentScriptsObject);
            trigers = trigers.Concat(this.GenerateLaunchControlPanelOperations(children));
            trigers = trigers.Concat(this.GenerateLaunchApplicationOperations(children));
            trigers = trigers.Concat(this.GenerateFileManagementOperations(children));
            trigers = trigers.Concat(this.GenerateExportAlarmDataOperations(children));
            trigers = trigers.Concat(this.GenerateInternalStorageOperations(children));
            trigers = trigers.Concat(this.GenerateBlinkOperations(children));
            trigers = trigers.Concat(this.GenerateRuntimeApplicationOperations(children));
            trigers = trigers.Concat(this.GenerateOperationLogOperations(children));
            trigers = trigers.Concat(this.GenerateInitializeVariableOperations(children));
            trigers = trigers.Concat(this.GenerateArrayVariableActionOperations(children));
            trigers = trigers.Concat(this.GenerateOperationsBase(children, "Thread", new List<TokenTypes> { TokenTypes.TOKEN_MULTI_THREAD_ACTION }));
            trigers = trigers.Concat(this.GenerateOperationsBase(children, "Talviza", new List<TokenTypes> { TokenTypes.DriverTalvizaOperator }));
            trigers = trigers.Concat(this.GenerateOperationsBase(children, "SelfDownload", new List<TokenTypes> { TokenTypes.SelfDownload }));

            var masterScreen = screen as IMasterScreen;

            // Only master screens add system scripts. ToList fixes the sequence built so far at
            // this point.
            if (null != masterScreen)
            {
                var systemScripts = masterScreen.SystemExpression;
                trigers = trigers.Concat(systemScripts).ToList();
            }
            // Resets the shared screen reference once all screen-dependent data has been built;
            // CreateTable below does not need it.
            screen = null;
            // Enumerable.Concat throws ArgumentNullException if scriptsTable or
            // scriptsGestureTable is still null, which is why ClearRegisteredScript must be called
            // first.
            trigers = trigers.Concat(this.scriptsTable);
            trigers = trigers.Concat(this.scriptsGestureTable);
            return this.CreateTable(trigers, indent, false);
        }

        /// <summary>
        /// Returns a new dictionary on every call, so callers can add further keys without
        /// affecting other entries.
        /// </summary>
        public static IDictionary<string, object> GenerateBase(string name, string type)
        {
            return new Dictionary<string, object>
            {
                { "Name", name },
                { "Type", type },
            };
        }

        /// <summary>
        /// Looks up a handler for each token's type. Tokens with no handler, and handlers that
        /// return an empty dictionary (for example a value-change trigger without hold delay),
        /// produce entries that the Where filter drops. ToArray runs every handler immediately
        /// rather than on later enumeration.
        /// </summary>
        public IEnumerable<IDictionary<string, object>> GenerateTriggers(IEnumerable<IToken> tokens)
        {
            return tokens
                .Select((x, i) =>
                {
                    if (this.tokenGenerator.TryGetValue(x.Type, out var handler))
                    {
                        return handler.Invoke(x);
                    }
                    return new Dictionary<string, object>();
                })
                .Where(x => x.Any())
                .ToArray();
        }

        /// <summary>
        /// Next number for names handed out by RegisterScript. ClearRegisteredScript resets it to
        /// 1.
        /// </summary>
        private uint _scriptsCount;

        /// <summary>
        /// Next number for names handed out by RegisterDelayGestureScript. ClearRegisteredScript
        /// resets it to 1.
        /// </summary>
        private uint _scriptsGestureCount;

        /// <summary>
        /// Script dictionaries added by RegisterScript. It stays null until ClearRegisteredScript
        /// creates it.
        /// </summary>
        private IList<IDictionary<string, object>> scriptsTable;

        private IList<IDictionary<string, object>> scriptsGestureTable;

        /// <summary>
        /// Starts empty and receives its single ScreenChange entry on the first Generate call; it
        /// is reused for the life of the instance.
        /// </summary>
        private List<IDictionary<string, object>> screenScriptsObject = new List<IDictionary<string, object>>();
        private List<IDictionary<string, object>> contentScriptsObject = new List<IDictionary<string, object>>();
        /// <summary>
        /// Token type to trigger handler, filled in the constructor and read by GenerateTriggers.
        /// </summary>
        private IDictionary<TokenTypes, Func<IToken, IDictionary<string, object>>> tokenGenerator;

        /// <summary>
        /// Builds the object description for the "Target" entry of a token's saved data, using the
        /// static targetService and screen. Returns an empty dictionary when dic is null or has no
        /// Target, so callers can always add keys to the result.
        /// </summary>
        private static IDictionary<string, object> GetObjectData(IDictionary<string, object> dic)
        {
            IDictionary<string, object> result = new Dictionary<string, object>();

            if (dic == null)
            {
                return result;
            }

            object value;
            if (dic.TryGetValue("Target", out value))
            {
                TOAHelper.AttachTargetData(value as IDictionary<string, object>, ref result, targetService, screen);
            }
            return result;
        }
        private IEnumerable<IDictionary<string, object>> GenerateAlarmOperations(IEnumerable<TokenNode> tokens)
        {
            return this.GenerateOperationsBase(tokens, "Alarm", new List<TokenTypes> { TokenTypes.AlarmSummaryOperator, TokenTypes.AlarmGroupOperator });
        }

        private IEnumerable<IDictionary<string, object>> GenerateArrayVariableActionOperations(IEnumerable<TokenNode> tokens)
        {
            return this.GenerateOperationsBase(tokens, "ArrayVariableAction", new List<TokenTypes> { TokenTypes.ArrayOperator });
        }

        private IEnumerable<IDictionary<string, object>> GenerateBeepOperations(IEnumerable<TokenNode> tokens)
        {
            return this.GenerateOperationsBase(tokens, "BeepAction", new List<TokenTypes> { TokenTypes.BeepOperator });
        }

        private IEnumerable<IDictionary<string, object>> GenerateBlinkOperations(IEnumerable<TokenNode> tokens)
        {
            return this.GenerateOperationsBase(tokens, "Blink", new List<TokenTypes> { TokenTypes.ColorBlinkOperator, TokenTypes.CancelBlinkOperator });
        }
        private IEnumerable<IDictionary<string, object>> GenerateContentChangeOperations(IEnumerable<TokenNode> tokens)
        {
            return this.GenerateOperationsBase(tokens, "ContentChange", new List<TokenTypes> { TokenTypes.ContentChangeOperator });
        }

        private IEnumerable<IDictionary<string, object>> GenerateDataLoggingOperations(IEnumerable<TokenNode> tokens)
        {
            return this.GenerateOperationsBase(tokens, "Logging", new List<TokenTypes> { TokenTypes.DataLoggingOperator });
        }

        private IEnumerable<IDictionary<string, object>> GenerateDebugPrintOperations(IEnumerable<TokenNode> tokens)
        {
            return this.GenerateOperationsBase(tokens, "Debug", new List<TokenTypes> { TokenTypes.DebugPrintOperator });
        }

        private IEnumerable<IDictionary<string, object>> GenerateExportAlarmDataOperations(IEnumerable<TokenNode> tokens)
        {
            // Uses name "Export1" with type "Export", so alarm-data export gets its own entry next
            // to the "Export" entry from GenerateExportLogDataOperations.
            return this.GenerateOperationsBase(tokens, "Export1", "Export", new List<TokenTypes> { TokenTypes.ExportAlarmDataOperator });
        }

        private IEnumerable<IDictionary<string, object>> GenerateExportLogDataOperations(IEnumerable<TokenNode> tokens)
        {
            return this.GenerateOperationsBase(tokens, "Export", new List<TokenTypes> { TokenTypes.ExportDataLoggingOperator, TokenTypes.ExportOperationLogOperator });
        }

        private IEnumerable<IDictionary<string, object>> GenerateExternalDeviceOperations(IEnumerable<TokenNode> tokens)
        {
            return this.GenerateOperationsBase(tokens, "ExternalDevice", new List<TokenTypes> { TokenTypes.ExternalDeviceOperator });
        }

        private IEnumerable<IDictionary<string, object>> GenerateFileManagementOperations(IEnumerable<TokenNode> tokens)
        {
            return this.GenerateOperationsBase(tokens, "FileManagement", new List<TokenTypes> { TokenTypes.FileManagement });
        }

        private IEnumerable<IDictionary<string, object>> GenerateInitializeVariableOperations(IEnumerable<TokenNode> tokens)
        {
            return this.GenerateOperationsBase(tokens, "InitializeVariable", new List<TokenTypes> { TokenTypes.InitializeVariableOperator });
        }

        private IEnumerable<IDictionary<string, object>> GenerateInternalStorageOperations(IEnumerable<TokenNode> tokens)
        {
            return this.GenerateOperationsBase(tokens, "LocalStorage", new List<TokenTypes> { TokenTypes.InternalStorageOperator });
        }

        private IEnumerable<IDictionary<string, object>> GenerateKEApiOperations(IEnumerable<TokenNode> tokens)
        {
            return this.GenerateOperationsBase(tokens, "KEApi", new List<TokenTypes> { TokenTypes.TOKEN_KE_API_FUNCTION });
        }

        private IEnumerable<IDictionary<string, object>> GenerateLaunchApplicationOperations(IEnumerable<TokenNode> tokens)
        {
            return this.GenerateOperationsBase(tokens, "LaunchApplication", new List<TokenTypes> { TokenTypes.PCApplicationOperator });
        }

        private IEnumerable<IDictionary<string, object>> GenerateLaunchControlPanelOperations(IEnumerable<TokenNode> tokens)
        {
            return this.GenerateOperationsBase(tokens, "LaunchControlPanel", new List<TokenTypes> { TokenTypes.LaunchControlPanelOperator });
        }

        private IEnumerable<IDictionary<string, object>> GenerateOperationLogOperations(IEnumerable<TokenNode> tokens)
        {
            return this.GenerateOperationsBase(tokens, "OperationLog", new List<TokenTypes> { TokenTypes.ClearOperationLogOperator, TokenTypes.LogCustomMessageOperator });
        }

        private IEnumerable<IDictionary<string, object>> GenerateOperationsBase(IEnumerable<TokenNode> tokens, string name, IEnumerable<TokenTypes> tokenTypes)
        {
            return this.GenerateOperationsBase(tokens, name, name, tokenTypes);
        }

        /// <summary>
        /// Returns a one-entry list as soon as any node in any tree, as yielded by
        /// DescendantsAndSelf with the Children selector, carries a token whose type is in
        /// tokenTypes. Nodes with a null Token are skipped. Returns an empty list when tokens is
        /// null or nothing matches.
        /// </summary>
        private IEnumerable<IDictionary<string, object>> GenerateOperationsBase(IEnumerable<TokenNode> tokens, string name, string type, IEnumerable<TokenTypes> tokenTypes)
        {
            if (tokens != null)
            {
                foreach (var token in tokens)
                {
                    if (token.DescendantsAndSelf(x => x.Children.OfType<TokenNode>()).Any(x => x.Token!=null && tokenTypes.Contains(x.Token.Type)))
                    {
                        return new List<IDictionary<string, object>> { ScriptsGenerator.GenerateBase(name, type) };
                    }
                }
            }
            return new List<Dictionary<string, object>>();
        }

        private IEnumerable<IDictionary<string, object>> GenerateRuntimeApplicationOperations(IEnumerable<TokenNode> tokens)
        {
            return this.GenerateOperationsBase(tokens, "RuntimeApp", new List<TokenTypes> { TokenTypes.RuntimeApplicationOperator });
        }

        private IEnumerable<IDictionary<string, object>> GenerateScreenChangeOperations(IEnumerable<TokenNode> tokens)
        {
            return this.GenerateOperationsBase(tokens, "ScreenChange", new List<TokenTypes> { TokenTypes.ScreenChangeOperator });
        }

        private IEnumerable<IDictionary<string, object>> GenerateSecurityOperations(IEnumerable<TokenNode> tokens)
        {
            return this.GenerateOperationsBase(tokens, "UserManagement", new List<TokenTypes> { TokenTypes.SecurityOperator });
        }

        /// <summary>
        /// Builds a DelayTrigger fired on ValueChanged. For example, a HoldDelayValue of 3 gives
        /// KeepTime 3000. Without that key, KeepTime is left out. StartEvent is the target object
        /// data with Event set to ValueChanged.
        /// </summary>
        private static IDictionary<string, object> GenerateTokenDelayValueChangeTrigger(IDictionary<string, object> data)
        {
            IDictionary<string, object> result = GenerateBase(data.GetString("ScriptName"), "DelayTrigger");
            result.Add("Event", ("ValueChanged"));
            int value = 0;
            if (data.TryGetValue("HoldDelayValue", out value))
            {
                result.Add("KeepTime", (value * 1000));
            }

            var startEvent = GetObjectData(data);
            startEvent.Add("Event", ("ValueChanged"));
            result.Add("StartEvent", startEvent);
            return result;
        }

        /// <summary>
        /// A value-change trigger produces an entry only when IsHoldDelay parses as true. Otherwise
        /// the empty dictionary is filtered out by GenerateTriggers.
        /// </summary>
        private IDictionary<string, object> GenerateTokenValueChangeTrigger(IToken token)
        {
            IDictionary<string, object> data = token.GetSaveDictionary();
            object value;
            if (data.TryGetValue("IsHoldDelay", out value))
            {
                if (bool.TryParse(value?.ToString(), out var isHoldDelay) && isHoldDelay)
                {
                    return GenerateTokenDelayValueChangeTrigger(data);
                }
            }

            return new Dictionary<string, object>();
        }

        /// <summary>
        /// Target object keys are copied directly into the trigger entry. IDictionary.Add throws if
        /// one of them is Name, Type, Event or Condition.
        /// </summary>
        private IDictionary<string, object> GenerateTokenConditionTrigger(IToken token)
        {
            IDictionary<string, object> data = token.GetSaveDictionary();
            IDictionary<string, object> result = GenerateBase(data.GetString("ScriptName"), "ConditionTrigger");
            result.Add("Event", ("ValueChanged"));
            result.Add("Condition", GetConditionData(data));
            foreach (var item in GetObjectData(data))
            {
                result.Add(item);
            }
            return result;
        }

        /// <summary>
        /// The right-hand operator is checked first. If it is "==", the left-hand operator is
        /// skipped. For example, Right "==" 5 gives one EQ condition, while Right "&gt;=" 2 with
        /// Left "&lt;" 8 gives GTE 2 followed by GT 8 from the swapped table.
        /// </summary>
        private IDictionary<string, object> GetConditionData(IDictionary<string, object> data)
        {
            Dictionary<string, object> result = new Dictionary<string, object>();
            result.Add("Type", "Conditions");
            bool ignore = false;
            IList<object> conditions = new List<object>();
            if (data.ContainsKey("RightOperator"))
            {
                ignore = this.GetConditionItem(data, "RightOperator", "RightValue", ScriptsGenerator.RightConditionTable, ref conditions);
            }
            if (!ignore)
            {
                if (data.ContainsKey("LeftOperator"))
                {
                    this.GetConditionItem(data, "LeftOperator", "LeftValue", ScriptsGenerator.LeftConditionTable, ref conditions);
                }
            }

            // An empty condition list is omitted rather than written as an empty Conditions key.
            if (conditions.Count > 0)
            {
                result.Add("Conditions", conditions);
            }
            // The casts expect IsHoldDelay and IsDeadBand to be stored as boxed bools, or to be
            // absent. A missing HoldDelayValue or DeadBandValue becomes 0.
            if ((bool)(data.GetValue<object>("IsHoldDelay") ?? false))
            {
                object value = data.GetValue<object>("HoldDelayValue") ?? 0;
                result.Add("HoldDelay", value);
            }
            if ((bool)(data.GetValue<object>("IsDeadBand") ?? false))
            {
                object value = data.GetValue<object>("DeadBandValue") ?? 0;
                result.Add("Deadband", value);
            }

            return result;
        }

        /// <summary>
        /// Adds a Type/Level item only when the operator is in conditionTable and the value key
        /// exists. It returns whether the operator is "==" even when nothing was added, so an
        /// equality operator suppresses the left-hand side in GetConditionData regardless.
        /// </summary>
        private bool GetConditionItem(IDictionary<string, object> data,string key, string targetKey, IDictionary<string, string> conditionTable, ref IList<object> list)
        {
            // The indexer requires the key to exist. GetConditionData checks ContainsKey before
            // calling.
            string condition = data[key]?.ToString() ?? string.Empty;
            if (conditionTable.ContainsKey(condition) && data.ContainsKey(targetKey))
            {
                Dictionary<string, object> conditem = new Dictionary<string, object>();
                conditem.Add("Type", conditionTable[condition]);
                var value = GetConstantValue(data, targetKey);
                conditem.Add("Level", value);
                list.Add(conditem);
            }
            return condition == "==";
        }
        /// <summary>
        /// Reads the nested Value of a constant operand. A value whose Type is "Double" is
        /// converted from its string form by TOAHelper, and any other type is returned as stored.
        /// Returns null when the key is absent, the entry is not a dictionary, or it has no Value.
        /// </summary>
        private object GetConstantValue(IDictionary<string, object> data,string key)
        {
            if (data.ContainsKey(key))
            {
                IDictionary<string, object> targetItem = data[key] as IDictionary<string, object>;
                if (targetItem != null&&targetItem.ContainsKey( "Value"))
                {
                    object value;
                    if (targetItem.TryGetValue("Type", out value) &&
                        string.CompareOrdinal(value.ToString(), "Double") == 0)
                    {
                        return TOAHelper.GetNumericObjectFromFloatString(targetItem["Value"].ToString()??"0.0");
                    }
                    return targetItem["Value"];
                }
            }
            return null;
        }

        /// <summary>
        /// Builds a DelayTrigger only when DelayTime is present; otherwise it returns an empty
        /// dictionary, which GenerateTriggers drops. KeepTime is DelayTime times 100, so 5 becomes
        /// 500.
        /// </summary>
        private static IDictionary<string, object> GenerateTokenGestureTrigger(IDictionary<string, object> data, string eventValue, string startEventValue, string stopEventValue)
        {
            int delayTime = 0;
            if (data.TryGetValue("DelayTime", out delayTime))
            {
                IDictionary<string, object> result = GenerateBase(data.GetString("ScriptName"), "DelayTrigger");
                result.Add("Event", (eventValue));
                result.Add("KeepTime", (delayTime * 100));

                // StartEvent and StopEvent are built from separate GetObjectData calls, so
                // removing Property and setting Event on one does not change the other.
                IDictionary<string, object> startEvent = GetObjectData(data);
                if (startEvent.ContainsKey("Property"))
                {
                    startEvent.Remove("Property");
                }
                startEvent.Add("Event", (startEventValue));
                result.Add("StartEvent", startEvent);

                IDictionary<string, object> stopEvent = GetObjectData(data);
                if (stopEvent.ContainsKey("Property"))
                {
                    stopEvent.Remove("Property");
                }
                stopEvent.Add("Event", (stopEventValue));
                result.Add("StopEvent", stopEvent);
                return result;
            }
            return new Dictionary<string, object>();
        }

        /// <summary>
        /// Needs HoldTime to produce an entry. Duration copies HoldTime unscaled, while KeepTime,
        /// added only when DelayTime exists, is DelayTime times 100. For example, HoldTime 2 and
        /// DelayTime 3 give Duration 2 and KeepTime 300.
        /// </summary>
        private static IDictionary<string, object> GenerateTokenHoldTrigger(IDictionary<string, object> data, string eventValue, string startEventValue, string stopEventValue)
        {
            int holdTime = 0;
            if (data.TryGetValue("HoldTime", out holdTime))
            {
                IDictionary<string, object> result = GenerateBase(data.GetString("ScriptName"), "HoldTrigger");
                result.Add("Event", (eventValue));

                int delayTime = 0;
                if (data.TryGetValue("DelayTime", out delayTime))
                {
                    result.Add("KeepTime", (delayTime * 100));
                }
                result.Add("Duration", holdTime);

                IDictionary<string, object> startEvent = GetObjectData(data);
                if (startEvent.ContainsKey("Property"))
                {
                    startEvent.Remove("Property");
                }
                startEvent.Add("Event", (startEventValue));
                result.Add("StartEvent", startEvent);

                IDictionary<string, object> stopEvent = GetObjectData(data);
                if (stopEvent.ContainsKey("Property"))
                {
                    stopEvent.Remove("Property");
                }
                stopEvent.Add("Event", (stopEventValue));
                result.Add("StopEvent", stopEvent);
                return result;
            }
            return new Dictionary<string, object>();
        }

        /// <summary>
        /// Chooses the builder and the start/stop event pair from EventType. Hold variants use the
        /// hold builder with the matching Press/Release pair, and each other case passes its own
        /// event as the start and the opposite one as the stop. A missing or unlisted EventType
        /// yields an empty dictionary.
        /// </summary>
        private IDictionary<string, object> GenerateTokenGestureTrigger(IToken token)
        {
            IDictionary<string, object> data = token.GetSaveDictionary();
            object value;
            if (data.TryGetValue("EventType", out value))
            {
                switch (value as string)
                {
                    case "Release":
                        return GenerateTokenGestureTrigger(data, value as string, "Release", "Press");
                    case "Press":
                        return GenerateTokenGestureTrigger(data, value as string, "Press", "Release");
                    case "Hold":
                        return GenerateTokenHoldTrigger(data, value as string, "Press", "Release");
                    case "RightRelease":
                        return GenerateTokenGestureTrigger(data, value as string, "RightRelease", "RightPress");
                    case "RightPress":
                        return GenerateTokenGestureTrigger(data, value as string, "RightPress", "RightRelease");
                    case "RightHold":
                        return GenerateTokenHoldTrigger(data, value as string, "RightPress", "RightRelease");
                    case "MouseEnter":
                        return GenerateTokenGestureTrigger(data, value as string, "MouseEnter", "MouseLeave");
                    case "MouseLeave":
                        return GenerateTokenGestureTrigger(data, value as string, "MouseLeave", "MouseEnter");
                }
            }
            return new Dictionary<string, object>();
        }

        /// <summary>
        /// Scales Period by a factor chosen by Unit: 0 gives ×100, 1 gives ×1000, 2 gives ×60000
        /// and 3 gives ×3600000. For example, Period 5 with Unit 2 gives Interval 300000. Any other
        /// Unit leaves Period unscaled.
        /// </summary>
        private IDictionary<string, object> GenerateTokenPeriodicTrigger(IToken token)
        {
            IDictionary<string, object> data = token.GetSaveDictionary();
            IDictionary<string, object> result = GenerateBase(data.GetString("ScriptName"), "PeriodicTrigger");
            var period = data.GetInt("Period");
            switch (data.GetInt("Unit"))
            {
                case 0:
                    period = period * 100;
                    break;

                case 1:
                    period = period * 1000;
                    break;

                case 2:
                    period = period * 60000;
                    break;

                case 3:
                    period = period * 3600000;
                    break;
            }
            result.Add("Interval", period);
            return result;
        }

        /// <summary>
        /// Translates the saved Condition through RightConditionTable. It returns "Any" when the
        /// key is missing or the operator is not in the table.
        /// </summary>
        private static string GetAlarmOccurrenceCondition(IDictionary<string, object> data)
        {
            object value;
            if (data.TryGetValue("Condition", out value))
            {
                string condition = value as string;
                if (RightConditionTable.ContainsKey(condition))
                {
                    return RightConditionTable[condition];
                }
                return "Any";
            }
            return "Any";
        }

        /// <summary>
        /// Criteria are added in order: Group Name (omitted when null or "All"), Alarm Severity
        /// (only when Severity parses as an int and the condition is not "Any"), then a Status EQ
        /// Active criterion that is always present.
        /// </summary>
        private static IList<object> GetAlarmOccurrenceCriteriasData(IDictionary<string, object> data)
        {
            List<object> criterias = new List<object>();
            object value;
            string severityCondition;

            if (data.TryGetValue("SelectedObjectName", out value))
            {
                string groupName = value as string;
                if (groupName != null && string.CompareOrdinal(groupName, "All") != 0)
                {
                    criterias.Add(GetColumnData("Group Name", "EQ", groupName));
                }
            }
            severityCondition = GetAlarmOccurrenceCondition(data);

            if (data.TryGetValue("Severity", out value))
            {
                int severity;
                if (int.TryParse(value?.ToString(), out severity) && severityCondition != "Any")
                {
                    criterias.Add(GetColumnData("Alarm Severity", severityCondition, severity));
                }
            }
            criterias.Add(GetColumnData("Status", "EQ", "Active"));
            return criterias;
        }

        /// <summary>
        /// Produces a DatabaseTrigger on the Alarm view that fires on DatabaseUpdated, filtered by
        /// the criteria built from the saved data.
        /// </summary>
        private IDictionary<string, object> GenerateTokenAlarmOccurrenceTrigger(IToken token)
        {
            IDictionary<string, object> data = token.GetSaveDictionary();
            IDictionary<string, object> result = GenerateBase(data.GetString("ScriptName"), "DatabaseTrigger");
            result.Add("Event", ("DatabaseUpdated"));
            result.Add("Database", GetDatabaseData("Alarm", "AlarmView", "View"));

            result.Add("Criterias", GetAlarmOccurrenceCriteriasData(data));
            return result;
        }

        /// <summary>
        /// The VariableID criterion is always first. Its value is the second element of the
        /// target's VariableId list, or an empty string when that list is missing or has fewer than
        /// two items. Status is added unless the condition is "Change any status", and Type is
        /// added whenever AlarmCategory is a string.
        /// </summary>
        private static IList<object> GetAlarmStatusChangeCriteriasData(IDictionary<string, object> data)
        {
            List<object> criterias = new List<object>();
            object value;
            string variableName = string.Empty;
            IDictionary<string, object> objData = GetObjectData(data);
            if (objData.ContainsKey("VariableId"))
            {
                IList<string> strData = objData["VariableId"] as IList<string>;
                if (strData != null && strData.Count > 1)
                {
                    variableName = strData[1];
                }
            }
            criterias.Add(GetColumnData("VariableID", "EQ", variableName));
            if (data.TryGetValue("Condition", out value))
            {
                string condition = value as string;
                if (condition != null && condition != "Change any status")
                {
                    criterias.Add(GetColumnData("Status", "EQ", condition));
                }
            }
            if (data.TryGetValue("AlarmCategory", out value))
            {
                string category = value as string;
                if (category != null)
                {
                    criterias.Add(GetColumnData("Type", "EQ", category));
                }
            }
            return criterias;
        }

        /// <summary>
        /// One criteria row for a database trigger: the column to test, a condition code and the
        /// value to compare.
        /// </summary>
        private static IDictionary<string, object> GetColumnData(string column, string condition, object data)
        {
            return new Dictionary<string, object>
            {
                { "Column", column },
                { "Condition", condition },
                { "Data", data },
            };
        }

        /// <summary>
        /// Describes the database object a DatabaseTrigger watches.
        /// </summary>
        private static IDictionary<string, object> GetDatabaseData(string name, string tableName, string type)
        {
            return new Dictionary<string, object>
                    {
                        { "Name", name },
                        { "TableName", tableName },
                        { "Type", type },
                    };
        }

        /// <summary>
        /// Same database target as the occurrence trigger; only the criteria differ.
        /// </summary>
        private IDictionary<string, object> GenerateTokenAlarmStatusChangeTrigger(IToken token)
        {
            IDictionary<string, object> data = token.GetSaveDictionary();
            IDictionary<string, object> result = GenerateBase(data.GetString("ScriptName"), "DatabaseTrigger");
            result.Add("Event", ("DatabaseUpdated"));
            result.Add("Database", GetDatabaseData("Alarm", "AlarmView", "View"));

            result.Add("Criterias", GetAlarmStatusChangeCriteriasData(data));
            return result;
        }
        /// <summary>
        /// Must be called before Generate and before any registration. It restarts both name
        /// counters at 1 and creates or empties both lists, so names begin again at Momentary1 and
        /// MomentaryGesture1.
        /// </summary>
        public void ClearRegisteredScript()
        {
            this._scriptsCount = 1;
            this._scriptsGestureCount = 1;
            if (this.scriptsTable == null)
            {
                this.scriptsTable = new List<IDictionary<string, object>>();
            }
            else
            {
                scriptsTable?.Clear();
            }
            if (this.scriptsGestureTable == null)
            {
                this.scriptsGestureTable = new List<IDictionary<string, object>>();
            }
            else
            {
                scriptsGestureTable?.Clear();
            }
        }

        /// <summary>
        /// Gives the dictionary the next name, such as MomentaryGesture1 then MomentaryGesture2,
        /// overwriting any existing Name. The dictionary itself is stored, so later changes by the
        /// caller show up in the generated table. If the list was never created, the name is still
        /// returned but nothing is stored.
        /// </summary>
        public string RegisterDelayGestureScript(IDictionary<string, object> data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            string name = Invariant($"MomentaryGesture{this._scriptsGestureCount++}");
            data["Name"] = name;
            this.scriptsGestureTable?.Add(data);
            return name;
        }

        /// <summary>
        /// Same as RegisterDelayGestureScript, but uses the Momentary prefix and its own counter
        /// and list.
        /// </summary>
        public string RegisterScript(IDictionary<string, object> data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            string name = Invariant($"Momentary{this._scriptsCount++}");
            data["Name"] = name;
            this.scriptsTable?.Add(data);
            return name;
        }

        /// <summary>
        /// Splits the value on commas. The exact entry "End of Month" becomes -1. Other entries
        /// keep only their digits, so "1st" becomes 1 and "22nd" becomes 22, and entries with no
        /// digits are dropped. Entries are not trimmed before comparison.
        /// </summary>
        private static IList<object> GetDayList(object data)
        {
            List<object> days = new List<object>();
            string[] dates = data?.ToString()?.Split(',') ?? new string[0];

            foreach (var day in dates)
            {
                if (day == "End of Month")
                {
                    days.Add(-1);
                }
                else
                {
                    Regex rgx = new Regex("[^0-9]");
                    int result = 1;
                    if (int.TryParse(rgx.Replace(day, ""), out result))
                    {
                        days.Add(result);
                    }
                }
            }
            return days;
        }

        /// <summary>
        /// Maps each comma-separated name through the table and skips unknown names. For example,
        /// "January,March" gives [1, 3]. A null value gives an empty list.
        /// </summary>
        private static IList<object> GetScheduleList(object data, IDictionary<string, object> table)
        {
            List<object> schedule = new List<object>();
            string[] dates = data?.ToString()?.Split(',') ?? new string[0];

            foreach (var day in dates)
            {
                if (table != null && table.ContainsKey(day))
                {
                    schedule.Add(table[day]);
                }
            }
            return schedule;
        }

        /// <summary>
        /// Copies a value under a new key only when the source has it. Add throws if setKey is
        /// already in data.
        /// </summary>
        private static void SetValue(string getKey, string setKey, IDictionary<string, object> source, ref IDictionary<string, object> data)
        {
            object value;
            if (source.TryGetValue(getKey, out value))
            {
                data.Add(setKey, value);
            }
        }

        /// <summary>
        /// Copies the saved Time value into Minutes unchanged.
        /// </summary>
        private IDictionary<string, object> GenerateTokenInactivityTrigger(IToken token)
        {
            IDictionary<string, object> data = token.GetSaveDictionary();
            IDictionary<string, object> result = GenerateBase(data.GetString("ScriptName"), "InactivityTrigger");
            SetValue("Time", "Minutes", data, ref result);
            return result;
        }

        /// <summary>
        /// Internal and external low-space tokens produce the same LowStorageTrigger shape. Storage
        /// and Space are copied only when present.
        /// </summary>
        private IDictionary<string, object> GenerateTokenLowSpaceTrigger(IToken token)
        {
            IDictionary<string, object> data = token.GetSaveDictionary();
            IDictionary<string, object> result = GenerateBase(data.GetString("ScriptName"), "LowStorageTrigger");
            SetValue("Storage", "StorageDrive", data, ref result);
            SetValue("Space", "FreeSpace", data, ref result);
            return result;
        }

        private IDictionary<string, object> GenerateTokenRuntimeAppTrigger(IToken token)
        {
            IDictionary<string, object> data = token.GetSaveDictionary();
            return GenerateBase(data.GetString("ScriptName"), "RuntimeApp");
        }

        /// <summary>
        /// Month, WeekDay and Day are added only when their saved keys exist. Hour and Minute fall
        /// back to 0 when their text does not parse, and Second is always 0.
        /// </summary>
        private IDictionary<string, object> GenerateTokenScheduleTrigger(IToken token)
        {
            IDictionary<string, object> data = token.GetSaveDictionary();
            IDictionary<string, object> result = GenerateBase(data.GetString("ScriptName"), "ScheduleTrigger");
            // Looks the frequency up by the token's own type, because all five schedule types
            // share this handler.
            result.Add("Frequency", ScheduleTypeTable.ContainsKey(token.Type) ? ScheduleTypeTable[token.Type] : ScheduleTypeTable.First().Value);

            object items;
            if (data.TryGetValue("Months", out items))
            {
                result.Add("Month", GetScheduleList(items, ScheduleMonthTable));
            }

            if (data.TryGetValue("Weeks", out items))
            {
                result.Add("WeekDay", GetScheduleList(items, ScheduleWeekTable));
            }

            if (data.TryGetValue("Dates", out items))
            {
                result.Add("Day", GetDayList(items));
            }

            if (data.TryGetValue("Hour", out items))
            {
                int hour = 0;
                int.TryParse(items?.ToString(), out hour);
                result.Add("Hour", hour);
            }

            if (data.TryGetValue("Minutes", out items))
            {
                int minute = 0;
                int.TryParse(items?.ToString(), out minute);
                result.Add("Minute", minute);
            }

            result.Add("Second", 0);

            return result;
        }

        /// <summary>
        /// Used by the constructor's lambdas for triggers that need only a name and a type.
        /// </summary>
        private IDictionary<string, object> GenerateTriggerBaseData(IToken token, string type)
        {
            IDictionary<string, object> data = token.GetSaveDictionary();
            return GenerateBase(data.GetString("ScriptName"), type);
        }
    }
};
