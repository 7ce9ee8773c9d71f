/*
 * Turns a screen model into the Lua table text of its actions, where each action pairs a trigger
 * descriptor with the operations produced for it. Generate stores the screen in a field and
 * converts it to a compound token tree. It builds one trigger/operations dictionary per action
 * node, appends the TOA property data and, for master screens, the system operations. It then
 * clears the field and passes the sequence to CreateTable. Trigger descriptors come from a
 * token-type dispatch table built in the constructor; most handlers read the token's save
 * dictionary and return a script reference {"Scripts", name} or target data attached by TOAHelper,
 * plus an event name.
 */
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.ScreenDesign.CodeGenerator;
using Bellero.DomainLayer.Properties;
using Bellero.SharedInterfaces.Extensions;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bellero.DomainLayer.Services.ScreenDesign.CodeGenerator.LuaTableGenerators
{
    internal class ActionsGenerator : AbstractLuaTableGenerator
    {
        private IEnumerable<TokenNode> expressionNodes;
        private readonly IExpressionParser expressionParser;
        /// <summary>
        /// Screen being generated. It is set at the start of Generate and reset to null before
        /// Generate returns, and the target-attaching and expression-parsing handlers read it, so
        /// those handlers only work when invoked from within Generate.
        /// </summary>
        private IScreenModel screen;
        private readonly IScriptsGenerator scriptsGenerator;
        private readonly ITargetService targetService;
        /// <summary>
        /// Dispatch table from token type to handler, consulted for both the operation node of an
        /// action (GenerateActions) and its trigger node (CreateTrigger). An operation node whose
        /// type has no entry yields no action, while an unregistered trigger node falls back to a
        /// Script{index} reference.
        /// </summary>
        private readonly IDictionary<TokenTypes, Func<TokenNode, IDictionary<string, object>>> tokenGenerator;

        protected override string GeneratorType
        {
            get
            {
                return "Actions";
            }
        }

        /// <summary>
        /// TOA 중 PhysicalKeyTypesGesture 에 대한 생성
        /// </summary>
        private IDictionary<PhysicalKeyGestureTypes, string> PhysicalKeyGeneratedGesture = new Dictionary<PhysicalKeyGestureTypes, string>
        {
            { PhysicalKeyGestureTypes.Press, "Press" },
            { PhysicalKeyGestureTypes.Release, "Release" }
        };

        /// <summary>
        /// TOA 중 PhysicalKeyTypes 에 대한 생성
        /// </summary>
        private IDictionary<PhysicalKeyTypes, string> PhysicalKeyGeneratedKey = new Dictionary<PhysicalKeyTypes, string>
        {
            { PhysicalKeyTypes.Servo, "SERVO" },
            { PhysicalKeyTypes.Go_to_point, "GOTOPOINT" },
            { PhysicalKeyTypes.Play , "PLAY" },
            { PhysicalKeyTypes.Pause , "PAUSE" },
            { PhysicalKeyTypes.Minus_1st , "MinusFirst" },
            { PhysicalKeyTypes.Plus_1st , "PlusFirst" },
            { PhysicalKeyTypes.Minus_2nd , "MinusSecond" },
            { PhysicalKeyTypes.Plus_2nd , "PlusSecond" },
            { PhysicalKeyTypes.Minus_3rd , "MinusThird" },
            { PhysicalKeyTypes.Plus_3rd , "PlusThird" },
            { PhysicalKeyTypes.Minus_4th , "MinusFourth" },
            { PhysicalKeyTypes.Plus_4th , "PlusFourth" },
            { PhysicalKeyTypes.Minus_5th , "MinusFifth" },
            { PhysicalKeyTypes.Plus_5th , "PlusFifth" },
            { PhysicalKeyTypes.Minus_6th , "MinusSixth" },
            { PhysicalKeyTypes.Plus_6th , "PlusSixth" },
            { PhysicalKeyTypes.Slow , "SLOW" },
            { PhysicalKeyTypes.Fast , "FAST" },
            { PhysicalKeyTypes.Jog_mode , "JOGMODE" },
            { PhysicalKeyTypes.Smart_Frame , "SMARTFRAME" }
        };
        public ActionsGenerator(
            IExpressionParser expressionParser,
            ITargetService targetService,
            IScriptsGenerator scriptsGenerator)
        {
            this.expressionParser = expressionParser;
            this.targetService = targetService;
            this.scriptsGenerator = scriptsGenerator;
            // Dictionary.Add throws on a duplicate key, so each token type can be registered only
            // once; several types share one handler, e.g. the three gesture types all route to
            // GenerateGestureTrigger.
            tokenGenerator = new Dictionary<TokenTypes, Func<TokenNode, IDictionary<string, object>>>();
            tokenGenerator.Add(TokenTypes.CompoundStatements, GenerateCompoundStatementsToken);
            tokenGenerator.Add(TokenTypes.VariableVariableChangeTrigger, GenerateVariableVariableChangeTrigger);
            tokenGenerator.Add(TokenTypes.ObjectVariableChangeTrigger, GenerateObjectVariableChangeTrigger);
            tokenGenerator.Add(TokenTypes.GestureTrigger, GenerateGestureTrigger);
            tokenGenerator.Add(TokenTypes.RightGestureTrigger, GenerateGestureTrigger);
            tokenGenerator.Add(TokenTypes.CustomObjectGesture, GenerateGestureTrigger);
            tokenGenerator.Add(TokenTypes.ValueChangeTrigger, GenerateValueChangeTrigger);
            // Types that need only a script reference plus a fixed event name use GenerateTrigger
            // with that name; an InactivityTrigger whose ScriptName is "Script3" becomes {Object =
            // {"Scripts","Script3"}, Event = "Timeout"}.
            tokenGenerator.Add(TokenTypes.InactivityTrigger, node => GenerateTrigger(node, "Timeout"));
            tokenGenerator.Add(TokenTypes.TimerValueChange, node => GenerateTrigger(node, "ValueChanged"));
            // Recipe and table timer changes both map to DatabaseUpdated, and the five time-of-day
            // timer variants below all map to TimeArrived; only the token type differs among them.
            tokenGenerator.Add(TokenTypes.TimerRecipeChange, node => GenerateTrigger(node, "DatabaseUpdated"));
            tokenGenerator.Add(TokenTypes.TimerTableChange, node => GenerateTrigger(node, "DatabaseUpdated"));
            tokenGenerator.Add(TokenTypes.TimerAccurateTime, node => GenerateTrigger(node, "TimeArrived"));
            tokenGenerator.Add(TokenTypes.TimerTimeToHourMinute, node => GenerateTrigger(node, "TimeArrived"));
            tokenGenerator.Add(TokenTypes.TimerTimeToHourMinuteSecond, node => GenerateTrigger(node, "TimeArrived"));
            tokenGenerator.Add(TokenTypes.TimerAccurateDayOfWeek, node => GenerateTrigger(node, "TimeArrived"));
            tokenGenerator.Add(TokenTypes.TimerAccurateTimeToHourMinutesec, node => GenerateTrigger(node, "TimeArrived"));
            tokenGenerator.Add(TokenTypes.TimerIdleUpdate, node => GenerateTrigger(node, "Timeout"));
            //Setup LowSpace
            tokenGenerator.Add(TokenTypes.LowSpaceInternalTrigger, node => GenerateTrigger(node, "LowSpace"));
            tokenGenerator.Add(TokenTypes.ExternalDeviceLowSpaceTrigger, node => GenerateTrigger(node, "LowSpace"));
            // The remaining handlers read the event or the object from the token's save data
            // (Condition, EventType, PhysicalKey or Target) instead of using only a fixed event
            // name.
            tokenGenerator.Add(TokenTypes.RuntimeApplicationTrigger, GenerateRuntimeAppTrigger);
            tokenGenerator.Add(TokenTypes.VariableUserInputChangeTrigger, GenerateInputVariableTrigger);
            tokenGenerator.Add(TokenTypes.UserInputTrigger, GenerateUserInputTrigger);
            tokenGenerator.Add(TokenTypes.KeypadTrigger, GenerateKeypadTrigger);
            tokenGenerator.Add(TokenTypes.ScreenStatusTrigger, GenerateScreenStatusTrigger);
            tokenGenerator.Add(TokenTypes.PhysicalKeyTrigger, GeneratePhysicalKeyTrigger);
        }

        /// <summary>
        /// Throws ArgumentException unless source is an IScreenModel; the screen field is assigned
        /// first because the handlers reached through GenerateActions read it.
        /// </summary>
        public override string Generate(object source, int indent)
        {
            screen = source as IScreenModel;
            if (screen == null)
            {
                throw new ArgumentException("source");
            }
            // When the conversion returns null, the action list stays empty and the output holds
            // only TOA property data and, for master screens, the system operations.
            var tree = CompoundScriptConverter.ToCompoundScript(DomainServiceLocator.Default.Resolve<ITargetService>(), screen);
            IEnumerable<IDictionary<string, object>> actions = new List<IDictionary<string, object>>();
            if (tree != null)
            {
                // The tree is wrapped in a one-element list and filtered by ValidActions; the
                // surviving nodes and all their descendants are collected into expressionNodes
                // before actions are generated.
                var actionNodes = ValidActions(new List<TokenNode> { tree });
                var descendants = actionNodes.SelectMany(x => x.DescendantsAndSelf(y => y.Children.OfType<TokenNode>()));
                expressionNodes = ExpressionNodes(descendants);
                actions = GenerateActions(actionNodes);
            }
            // Concat is lazy, but GetTOAPropertiesData is called here with the current screen as
            // its argument; in the output, action dictionaries come first, then TOA data, then
            // system operations.
            actions = actions.Concat(TOAHelper.GetTOAPropertiesData(screen, targetService, scriptsGenerator));
            // Only master screens contribute SystemOperation entries, appended after the TOA data.
            var masterScreen = screen as IMasterScreen;
            if (masterScreen != null)
            {
                var systemOperations = masterScreen.SystemOperation;
                actions = actions.Concat(systemOperations);
            }
            // Clearing the field drops the screen reference between calls; the actions from
            // GenerateActions are already materialized at this point, so clearing it does not
            // affect them.
            screen = null;
            return CreateTable(actions, indent);
        }

        #region ScriptGenerators
        /// <summary>
        /// Script Object 에서 파라미터에 설정된 오브젝트 이름을 Script 목록에서 Object의 Key 목록으로 반환
        /// </summary>
        /// <param name="dic"></param>
        /// <returns></returns>
        private static IDictionary<string, object> GetScriptsNameData(IDictionary<string, object> dic)
        {
            // Yields an empty dictionary when ScriptName is missing, not a string or empty, and
            // otherwise {"Object" = {"Scripts", name}}. Callers usually add "Event" afterwards, so
            // their trigger is non-empty and kept by GenerateAction even without an Object entry.
            Dictionary<string, object> result = new Dictionary<string, object>();
            if (dic.TryGetValue("ScriptName", out var scriptName) && scriptName is string name && string.IsNullOrEmpty(name) == false)
            {
                result.Add("Object", new List<string> { "Scripts", name });
            }
            return result;
        }

        /// <summary>
        /// TokenType에 따라서 해당 스크립트를 해당하는 Event에 할당하도로 Dictionary 형태로 반환
        /// </summary>
        /// <param name="node"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        private IDictionary<string, object> CreateTrigger(TokenNode node, int index)
        {
            // Registered types delegate entirely to their handler. The index is used only by the
            // fallback below, giving Script0 for the first action node and Script2 for the third.
            if (tokenGenerator.TryGetValue(node.Token.Type, out var generator))
            {
                return generator(node);
            }

            //Default
            string Event = string.Empty;
            // Only reached when the token type has no registered generator; InactivityTrigger is always
            // registered in the constructor, so in practice this fallback yields an empty Event
            // string.
            if(node.Token.Type == TokenTypes.InactivityTrigger)
            {
                Event = "Timeout";
            }

            return new Dictionary<string, object>
            {
                { "Object", new List<string>{ "Scripts", $"Script{index}" } },
                { "Event", Event }
            };
        }

        /// <summary>
        /// 복합 문장 토큰으로부터 ScriptNode의 Source Dictionary 반환
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private IDictionary<string, object> GenerateCompoundStatementsToken(TokenNode node)
        {
            // A compound statement without a ScriptNode yields an empty dictionary with no
            // Operations entry, so GenerateAction drops the action.
            if (node.Token.ScriptNode == null)
            {
                return new Dictionary<string, object>();
            }
            return node.Token.ScriptNode.GetSourceDictionary();
        }

        /// <summary>
        /// 런타임 앱 상태 변경 Script 생성
        /// ex) {"Object" = {"Scripts", "Script1"}, "Event" = Condition}
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private IDictionary<string, object> GenerateRuntimeAppTrigger(TokenNode node)
        {
            var saveData = node.Token.GetSaveDictionary();
            var result = GetScriptsNameData(saveData);
            // Event is the raw Condition object, not converted to a string as the keypad and
            // screen status handlers do. Without a Condition entry the result holds only the
            // script reference, or is empty when ScriptName is also missing.
            if (saveData.ContainsKey("Condition"))
            {
                var condition = saveData["Condition"];
                result.Add("Event", condition);
            }
            return result;
        }

        /// <summary>
        /// 스크립트 이름과 지정된 Event로 Script 생성
        /// ex) {"Object" = {"Scripts", "Script1"}, "Event" = "Timeout"}
        /// </summary>
        /// <param name="node"></param>
        /// <param name="eventName"></param>
        /// <returns></returns>
        private IDictionary<string, object> GenerateTrigger(TokenNode node, string eventName)
        {
            var saveData = node.Token.GetSaveDictionary();
            var result = GetScriptsNameData(saveData);
            // The event name is added unconditionally, so the result is non-empty even when no
            // script name was found.
            result.Add("Event", eventName);
            return result;
        }

        /// <summary>
        /// Gesture 스크립트 타입인지 판단
        /// Press, Release / RightPress, RightRelease / MouseEnter, MouseLeave는 DelayTime 추가시 Gesture Script로 판단
        /// Hold 계열은 Gesture Script로 판단
        /// </summary>
        /// <param name="eventType"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        private static bool IsGestureScripts(string eventType, IDictionary<string, object> data)
        {
            // With a DelayTime entry, "Press" is a script gesture; without one, it falls to the
            // target path of GenerateGestureTrigger. "Hold" and "RightHold" are always script
            // gestures, and any other value, including "", never is.
            switch (eventType)
            {
                case "Release":
                case "Press":
                case "RightRelease":
                case "RightPress":
                case "MouseEnter":
                case "MouseLeave":
                    // Only the presence of the DelayTime key matters, not its value.
                    if (data.ContainsKey("DelayTime") == false)
                    {
                        return false;
                    }
                    return true;
                case "Hold":
                case "RightHold":
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// ValueChange 스크립트 타입인지 판단
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static bool IsValueChangeScripts(IDictionary<string, object> data)
        {
            // A missing key, a null value (whose ToString gives null) or text other than
            // true/false all count as false; a bool true or the string "True"/"true" counts as
            // true.
            if (data.TryGetValue("IsHoldDelay", out var valueObj) == false)
                return false;

            if (bool.TryParse(valueObj?.ToString(), out var isholdDelay) == false)
                return false;

            return isholdDelay;
        }

        /// <summary>
        /// 유저 입력창 변경 Script 생성
        /// ex) { "Object" = Target, "Event" = "InputVariableValue" }
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private IDictionary<string, object> GenerateInputVariableTrigger(TokenNode node)
        {
            var saveData = node.Token.GetSaveDictionary();
            if (saveData.TryGetValue("Target", out var targetObj))
            {
                IDictionary<string, object> result = new Dictionary<string, object>
                {
                    { "Event", "InputVariableValue" }
                };
                // AttachTargetData fills result in place through the ref parameter using the
                // current screen; a Target that is not a dictionary is passed as null by the as
                // cast.
                TOAHelper.AttachTargetData(targetObj as IDictionary<string, object>, ref result, targetService, screen);
                return result;
            }

            // Without a Target entry the trigger is empty, so GenerateAction drops the action that
            // uses it.
            return new Dictionary<string, object>();
        }

        /// <summary>
        /// Keypad 스크립트 변경을 위한 Script 생성
        /// ex) {"Object" = {"Scripts", "Script1"}, "Event" = Open}
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private IDictionary<string, object> GenerateKeypadTrigger(TokenNode node)
        {
            var saveData = node.Token.GetSaveDictionary();
            // A missing EventType yields an empty trigger even when ScriptName is set; an
            // EventType entry whose value is null gives a null Event.
            if (saveData.TryGetValue("EventType", out var eventTypeObj))
            {
                var result = GetScriptsNameData(saveData);
                result.Add("Event", eventTypeObj?.ToString());

                return result;
            }
            return new Dictionary<string, object>();
        }

        /// <summary>
        /// 화면 상태 변경 이벤트 Script 생성
        /// ex) {"Object" = {"Scripts", "Script1"}, "Event" = Open}
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private IDictionary<string, object> GenerateScreenStatusTrigger(TokenNode node)
        {
            var saveData = node.Token.GetSaveDictionary();
            // Same shape as the keypad handler but keyed on Condition, whose value is converted to
            // a string.
            if (saveData.TryGetValue("Condition", out var eventTypeObj))
            {
                var result = GetScriptsNameData(saveData);
                result.Add("Event", eventTypeObj?.ToString());

                return result;
            }
            return new Dictionary<string, object>();
        }

        /// <summary>
        /// 유저 입력값 변경되었을시 Script 생성
        /// ex) {"Object" = {"Scripts", "Script1"}, "Event" = EventType }
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private IDictionary<string, object> GenerateUserInputTrigger(TokenNode node)
        {
            var saveData = node.Token.GetSaveDictionary();
            // Same logic as GenerateKeypadTrigger; only the token type that routes here differs.
            if (saveData.TryGetValue("EventType", out var eventTypeObj))
            {
                var result = GetScriptsNameData(saveData);
                result.Add("Event", eventTypeObj?.ToString());

                return result;
            }
            return new Dictionary<string, object>();
        }

        /// <summary>
        /// Gesture 변경 시 Script 생성
        /// Gesture Script인 경우 {"Object" = {"Scripts", "Script1"}, "Event" = Press}
        /// </summary>
        /// <param name="node">Gesture가 담겨있는 토큰</param>
        /// <returns></returns>
        private IDictionary<string, object> GenerateGestureTrigger(TokenNode node)
        {
            var saveData = node.Token.GetSaveDictionary();
            // A missing EventType becomes "", which IsGestureScripts rejects, so such a token can
            // only produce a trigger through its Target.
            var eventType = saveData.GetString("EventType", "");
            if (IsGestureScripts(eventType, saveData))
            {
                var result = GetScriptsNameData(saveData);
                result.Add("Event", eventType);
                result.Add("OperationLogTarget", true);

                return result;
            }

            // On the target path the event still comes from EventType; a Property entry left by
            // AttachTargetData is removed, so gesture triggers carry no Property key.
            if (saveData.TryGetValue("Target", out var targetObj))
            {
                IDictionary<string, object> result = new Dictionary<string, object>
                {
                    { "Event", eventType }
                };

                TOAHelper.AttachTargetData(targetObj as IDictionary<string, object>, ref result, targetService, screen);
                if (result.ContainsKey("Property"))
                    result.Remove("Property");

                // OperationLogTarget is set on both gesture paths and on the physical key trigger,
                // and on no other trigger type.
                result.Add("OperationLogTarget", true);

                return result;
            }

            return new Dictionary<string, object>();
        }


        /// <summary>
        /// Gesture 변경 시 Script 생성
        /// ex) {"Object" = {"PhysicalKey", "PlusFirst"}, "Event" = Press}
        /// </summary>
        /// <param name="node">Gesture가 담겨있는 토큰</param>
        /// <returns></returns>
        private IDictionary<string, object> GeneratePhysicalKeyTrigger(TokenNode node)
        {
            Dictionary<string, object> result = new Dictionary<string, object>();
            // A null node or token is tolerated here and gives an empty save dictionary, so both
            // missing keys then parse the string "0".
            var saveData = node?.Token?.GetSaveDictionary() ?? new Dictionary<string, object>();

            // Enum.TryParse accepts names or numeric strings; when parsing fails, the out value is
            // the enum's zero value. The parsed value must be a key of the lookup tables below, or
            // the indexer throws KeyNotFoundException, for example for a numeric string matching
            // no listed member.
            Enum.TryParse(saveData.ContainsKey("EventType") ? saveData["EventType"]?.ToString() : "0", out PhysicalKeyGestureTypes physicalKeyGestureTypes);

            Enum.TryParse(saveData.ContainsKey("PhysicalKey") ? saveData["PhysicalKey"]?.ToString() : "0", out PhysicalKeyTypes physicalKeyTypes);

            // PhysicalKey "Plus_1st" with EventType "Press" gives {"Object" = {"PhysicalKey",
            // "PlusFirst"}, "Event" = "Press"}; any script name in the save data is ignored.
            result.Add("Object", new List<string> { "PhysicalKey", PhysicalKeyGeneratedKey[physicalKeyTypes] });
            result.Add("Event", PhysicalKeyGeneratedGesture[physicalKeyGestureTypes]);
            result.Add("OperationLogTarget", true);

            return result;
        }

        /// <summary>
        /// 어떤 객체의 ValueChanged Script 생성으로 ActionParameter의 Target 설정에 따라 다음과 같이 변경
        /// ex) {"Object" = "Channel5", "Event" = "ValueChanged"}
        ///     {"Object" = {"Scripts", "Script1"}, "Event" = "ValueChanged"}
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private IDictionary<string, object> GenerateValueChangeTrigger(TokenNode node)
        {
            var saveData = node.Token.GetSaveDictionary();
            if (IsValueChangeScripts(saveData))
            {
                var result = GetScriptsNameData(saveData);
                result.Add("Event", "ValueChanged");

                return result;
            }
            if (saveData.TryGetValue("Target", out var targetObj))
            {
                IDictionary<string, object> result = new Dictionary<string, object>
                {
                    { "Event", "ValueChanged" }
                };
                TOAHelper.AttachTargetData(targetObj as IDictionary<string, object>, ref result, targetService, screen);
                return result;
            }
            return new Dictionary<string, object>();
        }

        /// <summary>
        /// 객체 속성 변경 트리거 토큰으로부터 ValueChanged Script 생성
        /// ex) {"Object" = {"Container", "Channel5"}, "Property" = {...}, "Event" = "ValueChanged"}
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private IDictionary<string, object> GenerateObjectVariableChangeTrigger(TokenNode node)
        {
            var saveData = node.Token.GetSaveDictionary();
            // A missing Target or Property falls back to "" instead of emptying the trigger, so
            // this handler always returns three entries.
            var target = saveData.GetString("Target", "");
            var property = saveData.GetString("Property", "");

            return new Dictionary<string, object>
            {
                { "Object", new List<string>{ "Container", target } },
                { "Property", property.SplitProperty() },
                { "Event", "ValueChanged" }
            };
        }

        /// <summary>
        /// 변수 변경 트리거 토큰으로 부터 변수 변경 트리거 스크립트 생성
        /// ex) { "Object" = {"Variables", "Variable1"}, "Property" = {"Value"}, "Event" = "ValueChanged" }
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private IDictionary<string, object> GenerateVariableVariableChangeTrigger(TokenNode node)
        {
            var saveData = node.Token.GetSaveDictionary();
            // Target must be a dictionary; without one the trigger is empty and the action is
            // dropped.
            var sourceDic = saveData.GetValue<IDictionary<string, object>>("Target", null);
            if (sourceDic is null)
            {
                return new Dictionary<string, object>();
            }
            // The target expression is resolved against the current screen, so this works only
            // while Generate has the screen set; ObjectName falls back to "".
            var target = expressionParser.Parse(targetService, screen, sourceDic).GetSourceDictionary();
            var objectName = target.GetString("ObjectName", "");
            var propertyPath = target.GetValue<IList<object>>("TargetProperty", null);
            // When the parsed target lists no property path, the trigger watches "Value":
            // Variable1 becomes {"Variables","Variable1"} with Property {"Value"}.
            if (propertyPath is null || !propertyPath.Any())
                propertyPath = new List<object> { "Value" };

            return new Dictionary<string, object>
            {
                { "Object", new List<string>{ "Variables", objectName } },
                { "Property", propertyPath},
                { "Event", "ValueChanged" }
            };
        }
        #endregion

        /// <summary>
        /// tokenNode로부터 Action Script를 생성
        /// </summary>
        /// <param name="trigger"></param>
        /// <param name="op"></param>
        /// <returns></returns>
        private IDictionary<string, object> GenerateAction(IDictionary<string, object> trigger, IDictionary<string, object> op)
        {
            // An action needs both parts: an empty trigger dictionary, or an op dictionary where
            // GetValue yields no Operations sequence, produces an empty dictionary, which
            // GenerateActions filters out.
            var triggerResult = trigger.Any() ? trigger : null;
            var opResult = op.GetValue<IEnumerable<IDictionary<string, object>>>("Operations", null);

            if (triggerResult == null || opResult == null)
                return new Dictionary<string, object>();

            return new Dictionary<string, object>
            {
                { "Trigger", triggerResult },
                { "Operations", opResult },
            };
        }

        private IEnumerable<IDictionary<string, object>> GenerateActions(IEnumerable<TokenNode> tokenNodes)
        {
            // Each action node must have its trigger as the first child and its operation node at
            // index 1; Children[1] is read without a bounds check.
            var result = tokenNodes
                .Select(x => x.Children[1] as TokenNode)
                .Select((x, i) =>
                {
                    // The operation node's type selects the handler. If Children[1] is not a
                    // TokenNode or its type is unregistered, the action yields an empty dictionary
                    // and is filtered out below.
                    if (x != null && tokenGenerator.TryGetValue(x.Token.Type, out var generator))
                    {
                        // The trigger is the first child of the operation node's parent. i counts
                        // positions before filtering, so fallback script names follow the original
                        // action order even when earlier actions are dropped.
                        var trigger = CreateTrigger(x.Parent.Children.First() as TokenNode, i);
                        var op = generator(x);
                        return GenerateAction(trigger, op);
                    }
                    return new Dictionary<string, object>();
                }).Where(x => x.Any());

            // ToArray runs the lazy query right away, so every handler executes while the screen
            // field is still set and the index numbering is fixed once.
            return result.ToArray();
        }
    }
}
