/*
 * Fills the static lookup tables that InvocationExpressionNode reads when it turns a called name
 * from a screen-design expression into generated script text or into a source dictionary. Most
 * tables are keyed by the called name. functions and funcExpressions hold lambdas that build
 * Lua-style action or expression text from ScriptNode arguments. mathFuncList renames math calls,
 * and operatorName maps assignment-style operators to method names. sourceDicFuncs and
 * exprSourceDicFuncs pair a dictionary builder with a label string, while smaller tables translate
 * slide-frame operations, physical LED types and KEApi member lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
namespace Bellero.DomainLayer.Models.ScreenDesign.Expressions.Expressions
{
    internal partial class InvocationExpressionNode : IntermediateNode
    {
        /// <summary>
        /// The runtime runs this static constructor once, before the first use of any static member
        /// or the first instance of the type, so each table below is complete before any lookup.
        /// Order inside the body matters where one step follows another: sourceDicFuncs gets
        /// entries both before and after exprSourceDicFuncs is built, and AddKeApi runs before
        /// KEApiMembers is assigned.
        /// </summary>
        static InvocationExpressionNode()
        {
            // Maps each slide-frame operation to the name of its target content: Next gives
            // "nextContent" and Previous gives "previousContent". An operation not listed here has
            // no entry, so an indexer lookup for it throws KeyNotFoundException while TryGetValue
            // returns false.
            SlideContentTable = new Dictionary<SlideFrameOperations, string>
            {
                { SlideFrameOperations.Next, "nextContent" },
                { SlideFrameOperations.Previous, "previousContent" },
            };
            // Maps each physical LED type to a key spelled the same as the enum member; for
            // example, PhysicalLedTypes.SERVO gives "SERVO". Three types are listed.
            PhysicalLedGeneratedKey = new Dictionary<PhysicalLedTypes, string>()
            {
                { PhysicalLedTypes.POWER, "POWER"},
                { PhysicalLedTypes.SERVO, "SERVO"},
                { PhysicalLedTypes.ERROR, "ERROR"},
            };
            // Statement-style generators: each key is a called function name and each value takes
            // two ScriptNode arguments and returns script text. Most lambdas read only their
            // second argument. Next and Previous read only the first, and PreviousScreen reads
            // neither, so the node must be passed in the slot each entry reads.
            functions = new Dictionary<string, Func<ScriptNode, ScriptNode, string>>();
            // Produces a SetToggleAction whose Target is the object part of the node and whose
            // Field is its property part, as split by ObjectNameWithoutProperties and
            // PropertyWithoutObjectName.
            functions["Toggle"] = (dummy, node) =>
            {
                // In this verbatim format string, doubled braces print as single braces and
                // doubled quotes print as one quote. The result reads SetToggleAction{Target = X,
                // Field = "Y"}, with X left bare and Y inside double quotes.
                return string.Format(@"SetToggleAction{{Target = {0}, Field = ""{1}""}}",
                    ObjectNameWithoutProperties(node), PropertyWithoutObjectName(node));
            };
            // Ignores both arguments and returns fixed text that calls PreviousScreen on
            // _ParentFrame from inside a wrapped function.
            functions["PreviousScreen"] = (dummy, dummy2) =>
            {
                return @"RunFunctionAction{fn = function() _ParentFrame:PreviousScreen() end}";
            };
            // Emits a SetFieldAction whose Target is an inline table holding a SetPanel function.
            // That function calls _ParentFrame:SetScreen(val) only when _ParentFrame is set and
            // otherwise returns nothing. The screen value is the node's Lua text, so a node
            // rendering as 3 makes the text end with Field = 'Panel', Value = 3}.
            functions["ChangeScreen"] = (dummy, node) =>
            {
                return  @"SetFieldAction{Target = {SetPanel = function(_,val) if _ParentFrame then return _ParentFrame:SetScreen(val) end end }, Field = 'Panel', Value = " + node.ToLuaString() + "}";
            };
            // Reads the first argument, not the second. That node's object name is spliced in
            // front of :Next(), giving RunFunctionAction{fn=function() X:Next() end} for an object
            // X.
            functions["Next"] = (node, dummy) =>
            {
                return @"RunFunctionAction{fn=function() " + ObjectNameWithoutProperties(node) + ":Next() end}";
            };

            // Mirrors Next with :Previous() and also reads the first argument.
            functions["Previous"] = (node, dummy) =>
            {
                return @"RunFunctionAction{fn=function() " + ObjectNameWithoutProperties(node) + ":Previous() end}";
            };
            // Builds an ArrayVariableAction that sets array elements. Children are read by
            // position: child 0 is the target array, child 1 the source value and child 2 the
            // element count. The node therefore needs at least three children in that order.
            functions["ArraySet"] = (dummy, node) =>
            {
                var arrayVariable = node.Children[0].ToString();
                var value = node.Children[1].ToString();
                // A source accepted by IsStringLiteral gets SourceDataType = 'STRING', appended
                // just before the closing brace. The content-names branch below can clear it
                // again.
                var isStringType = IsStringLiteral(value) ? "SourceDataType = 'STRING'," : "";
                var numberOfElements = node.Children[2].ToString();
                string isExpression = "false";
                // CreateContentNames decides how the source is emitted. If its text holds the
                // empty "ContentNames = {}", the value goes out as a literal. Otherwise the value
                // names other content, so it is wrapped in double quotes, with backslashes and
                // quotes in it escaped for the Lua string, sent as an expression, and the STRING
                // data type is dropped. For example, a source of 5 with
                // "ContentNames = {},\n " gives "Source = 5, IsExpression = false".
                string contentNames = CreateContentNames(node.Children[1].As<ScriptNode>()) + ",\n ";
                if(!contentNames.Contains("ContentNames = {}"))
                {
                    isStringType = "";
                    isExpression = "true";
                    // Backslashes are doubled before quotes are escaped; in the other order, the
                    // backslashes added in front of quotes would be doubled as well. For example,
                    // a"b\c becomes "a\"b\\c".
                    value = "\"" + value.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
                }
                // The target goes inside single quotes, the count and source go in as written, and
                // NameList is emitted as the bare identifier names. Both contentNames and a
                // non-empty isStringType end with a comma, which a Lua table constructor accepts
                // before the closing brace. For target Arr, source 5 and count 3, the text starts
                // ArrayVariableAction{Target = 'Arr', Operation = 'Set', AllElements = false,
                // NumberOfElements = 3, Source = 5.
                return @"ArrayVariableAction{Target = '" + arrayVariable + @"', Operation = 'Set', AllElements = false, NumberOfElements = " + numberOfElements + ", Source = " + value + ", NameList = names, IsExpression = " + isExpression + ","
                    + contentNames
                    + isStringType
                    + "}";
            };

            // Builds an ArrayVariableAction that copies between arrays, reading child 0 as the
            // target, child 1 as the source and child 2 as the element count. Unlike ArraySet, it
            // always sends IsExpression = false and adds no content names or data type.
            functions["ArrayCopy"] = (dummy, node) =>
            {
                var arrayVariable = node.Children[0].ToString();
                var sourceArrayVariable = node.Children[1].ToString();
                // A source whose text ends in .Value, in any letter case, is wrapped in double
                // quotes and goes out as a string. For example, Src.value becomes "Src.value",
                // while Src goes out bare. Nothing inside the quotes is escaped.
                if(sourceArrayVariable.EndsWith(".Value", StringComparison.OrdinalIgnoreCase)) {
                    sourceArrayVariable = "\"" + sourceArrayVariable + "\"";
                }
                var numberOfElements = node.Children[2].ToString();
                return @"ArrayVariableAction{Target = '" + arrayVariable + @"', Operation = 'Copy', AllElements = false, NumberOfElements = " + numberOfElements + ", Source = " + sourceArrayVariable + @", IsExpression = false}";
            };
            
            // Wraps the node's Lua text in a PrintAction named 'print'. A node rendering as 'hi'
            // gives PrintAction{Name = 'print', Value = 'hi'}.
            functions["Print"] = (dummy, node) =>
            {
                return @"PrintAction{Name = 'print', Value = " + node.ToLuaString() + @"}";
            };

            // Puts the node's Lua text as the argument of os.execute inside a function body. The
            // command therefore runs when the generated fn is called, not when this text is built.
            functions["Execute"] = (dummy, node) =>
            {
                return @"RunFunctionAction{fn=function() os.execute(" + node.ToLuaString() + ") end}";
            };

            // Joins two operands with the Lua concatenation operator.
            functions["Concat"] = (dummy, node) =>
            {
                // Any child count other than exactly two, including one or three, yields an empty
                // string instead of a partial expression.
                if (node.Children.Count != 2) return string.Empty;

                // Children rendering as 'a' and x give 'a'..x. No parentheses are added, so each
                // side appears exactly as its own ToLuaString returns it.
                return node.Children.First().As<ScriptNode>().ToLuaString() + ".." + node.Children.Last().As<ScriptNode>().ToLuaString();
            };

            // Ack and Delete share CreateAlarmFunctionString and differ only in the operation name
            // passed to it.
            functions["Ack"] = (dummy, node) =>
            {
                return CreateAlarmFunctionString(node, "Ack");
            };

            functions["Delete"] = (dummy, node) =>
            {
                return CreateAlarmFunctionString(node, "Delete");
            };

            // Has the same two-argument shape as functions but is a separate table. Its one entry
            // returns a call expression rather than an action constructor.
            funcExpressions = new Dictionary<string, Func<ScriptNode, ScriptNode, string>>();
            funcExpressions["GetText"] = (dummy, node) =>
            {
                // Renders the argument with ToExpressionString rather than ToLuaString. In Lua,
                // passing LanguageTableWrapper as the first argument of a dot call is the same as
                // the colon call LanguageTableWrapper:GetText(...), so the function receives the
                // wrapper as its self.
                return @"LanguageTableWrapper.GetText(LanguageTableWrapper, " + node.ToExpressionString() + ")";
            };
            

            // Each key Math.name maps to ExpLib.name with the same suffix; for example, Math.atan2
            // becomes ExpLib.atan2. The default string comparer is case-sensitive, so
            // Math.IEEEremainder must match exactly and Math.Abs finds nothing. These 19 names
            // also appear in sourceDicFuncs and exprSourceDicFuncs, so a new math function needs
            // an entry in all three.
            mathFuncList = new Dictionary<string, string>()
            {
                {"Math.abs","ExpLib.abs"},
                {"Math.acos","ExpLib.acos"},
                {"Math.asin","ExpLib.asin"},
                {"Math.atan","ExpLib.atan"},
                {"Math.atan2","ExpLib.atan2"},
                {"Math.ceil","ExpLib.ceil"},
                {"Math.cos","ExpLib.cos"},
                {"Math.exp","ExpLib.exp"},
                {"Math.floor","ExpLib.floor"},
                {"Math.IEEEremainder","ExpLib.IEEEremainder"},
                {"Math.log","ExpLib.log"},
                {"Math.max","ExpLib.max"},
                {"Math.min","ExpLib.min"},
                {"Math.pow","ExpLib.pow"},
                {"Math.rint","ExpLib.rint"},
                {"Math.round","ExpLib.round"},
                {"Math.sin","ExpLib.sin"},
                {"Math.sqrt","ExpLib.sqrt"},
                {"Math.tan","ExpLib.tan"}
             };
            // Several operators share one method name: Set, BoolSet, Reset and StringSet all give
            // setValue, and AddTo and StringAdd both give addValue. Dictionary.Add throws on a
            // repeated key, unlike the indexer used for the other tables. A duplicate here makes
            // the static constructor fail, and the type then cannot be used at all.
            operatorName = new Dictionary<string, string>();
            // ComplexOperators
            operatorName.Add("Set", "setValue");
            operatorName.Add("BoolSet", "setValue");
            operatorName.Add("Reset", "setValue");
            operatorName.Add("StringSet", "setValue");
            operatorName.Add("AddTo", "addValue");
            operatorName.Add("StringAdd", "addValue");
            operatorName.Add("SubTo", "subValue");
            operatorName.Add("MulTo", "mulValue");
            operatorName.Add("DivTo", "divValue");
            operatorName.Add("AndTo", "andValue");
            operatorName.Add("OrTo", "orValue");
            operatorName.Add("XorTo", "xorValue");
            operatorName.Add("NandTo", "nandValue");
            operatorName.Add("NorTo", "norValue");
            // Toggle maps to bitToggle rather than a value method. The same name also has a
            // generator in functions above and a builder in sourceDicFuncs below.
            operatorName.Add("Toggle", "bitToggle");
            // Maps each called name to a pair. Item1 builds a dictionary of string keys to objects
            // from the invocation node, and Item2 is a fixed label, empty for some entries. Many
            // names share one builder. The builder receives only the node, so the name it was
            // found under does not reach it.
            sourceDicFuncs = new Dictionary<string, Tuple<Func<ScriptNode, IDictionary<string, object>>, string>>();
            // The six alarm-group and three alarm-summary operations each have their own builder.
            // They carry the labels Alarm Group and Alarm Summary.
            sourceDicFuncs["AlarmGroup.Ack"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetAlarmGroupAckSourceDictionary, "Alarm Group");
            sourceDicFuncs["AlarmGroup.Delete"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetAlarmGroupDeleteSourceDictionary, "Alarm Group");
            sourceDicFuncs["AlarmGroup.DeleteHiddenLog"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetAlarmGroupDeleteHiddenLogSourceDictionary, "Alarm Group");
            sourceDicFuncs["AlarmGroup.ResetHideFlag"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetAlarmGroupResetHideFlagSourceDictionary, "Alarm Group");
            sourceDicFuncs["AlarmGroup.ResetCounter"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetAlarmGroupResetCounterSourceDictionary, "Alarm Group");
            sourceDicFuncs["AlarmGroup.SetHideFlag"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetAlarmGroupSetHideFlagSourceDictionary, "Alarm Group");
            sourceDicFuncs["AlarmSummary.Ack"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetAlarmSummaryAckSourceDictionary, "Alarm Summary");
            sourceDicFuncs["AlarmSummary.Delete"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetAlarmSummaryDeleteSourceDictionary, "Alarm Summary");
            sourceDicFuncs["AlarmSummary.SetHideFlag"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetAlarmSummarySetHideFlagSourceDictionary, "Alarm Summary");
            // The three beep operations each have their own builder and share the label Beep.
            sourceDicFuncs["BeepOn"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetBeepOnSourceDictionary, "Beep");
            sourceDicFuncs["BeepOff"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetBeepOffSourceDictionary, "Beep");
            sourceDicFuncs["BeepOneShot"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetBeepOneshotSourceDictionary, "Beep");
            sourceDicFuncs["DataLogging"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetDataLoggingSourceDictionary, "DataLogging");
            sourceDicFuncs["ExportLogData"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetExportLogDataSourceDictionary, "ExportLogdata");
            sourceDicFuncs["ExportAlarmData"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetExportAlarmDataSourceDictionary, "ExportAlarmData");
            // All five security operations share GetSecuritySourceDictionary and the label
            // Security.
            sourceDicFuncs["Security.Login"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetSecuritySourceDictionary, "Security");
            sourceDicFuncs["Security.Logout"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetSecuritySourceDictionary, "Security");
            sourceDicFuncs["Security.PopupSystemLoginDialog"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetSecuritySourceDictionary, "Security");
            sourceDicFuncs["Security.Export"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetSecuritySourceDictionary, "Security");
            sourceDicFuncs["Security.Import"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetSecuritySourceDictionary, "Security");
            // DebugPrint carries an empty label.
            sourceDicFuncs["DebugPrint"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetDebugPrintSourceDictionary, "");
            // ScreenChange and ContentChange use their own names as labels.
            sourceDicFuncs["ScreenChange"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetScreenChangeSourceDictionary, "ScreenChange");
            sourceDicFuncs["ContentChange"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetContentChangeSourceDictionary, "ContentChange");
            // Eject, Upload and Download each have a builder and share the label ExternalDevice.
            sourceDicFuncs["ExternalDevice.Eject"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetExternalDeviceEjectSourceDictionary, "ExternalDevice");
            sourceDicFuncs["ExternalDevice.Upload"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetExternalDeviceUploadSourceDictionary, "ExternalDevice");
            sourceDicFuncs["ExternalDevice.Download"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetExternalDeviceDownloadSourceDictionary, "ExternalDevice");
            // Blink and CancelBlink differ in both builder and label: Color Blink and Cancel
            // Blink.
            sourceDicFuncs["Blink"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetBlinkOperatorDownloadSourceDictionary, "Color Blink");
            sourceDicFuncs["CancelBlink"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetCancelBlinkOperatorDownloadSourceDictionary, "Cancel Blink");
            sourceDicFuncs["TrendGraph"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetTrendGraphOperatorDownloadSourceDictionary, "TrendGraph");
            sourceDicFuncs["BlockTrend"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetBlockTrendOperatorDownloadSourceDictionary, "BlockTrend");
            // The four web browser operations share one builder and the label WebBrowser.
            sourceDicFuncs["WebBrowser.Back"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetWebBrowserOperatorDownloadSourceDictionary, "WebBrowser");
            sourceDicFuncs["WebBrowser.Forward"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetWebBrowserOperatorDownloadSourceDictionary, "WebBrowser");
            sourceDicFuncs["WebBrowser.Home"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetWebBrowserOperatorDownloadSourceDictionary, "WebBrowser");
            sourceDicFuncs["WebBrowser.Refresh"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetWebBrowserOperatorDownloadSourceDictionary, "WebBrowser");
            sourceDicFuncs["LanguageChange"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetLanguageChangeOperatorDownloadSourceDictionary, "LanguageIDChange");
            // Launch.App and Launch.ControlPanel use different builders but share the label
            // PCApplication.
            sourceDicFuncs["Launch.App"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetLaunchApplicationOperatorDownloadSourceDictionary, "PCApplication");
            sourceDicFuncs["Launch.ControlPanel"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetLaunchControlPanelOperatorDownloadSourceDictionary, "PCApplication");
            // Reboot and Shutdown share one builder and the label Runtime Application.
            sourceDicFuncs["Target.Reboot"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetRuntimeApplicationOperatorDownloadSourceDictionary, "Runtime Application");
            sourceDicFuncs["Target.Shutdown"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetRuntimeApplicationOperatorDownloadSourceDictionary, "Runtime Application");
            sourceDicFuncs["LogCustomMessage"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetLogCustomMessageOperatorDownloadSourceDictionary, "");
            sourceDicFuncs["ClearOperationLog"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetClearOperationLogOperatorDownloadSourceDictionary, "OperationLogData");
            // ClearOperationLog and the two ExportOperationLog variants share the label
            // OperationLogData. The two export variants also share one builder.
            sourceDicFuncs["ExportOperationLog.Append"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetExportOperationLogOperatorDownloadSourceDictionary, "OperationLogData");
            sourceDicFuncs["ExportOperationLog.New"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetExportOperationLogOperatorDownloadSourceDictionary, "OperationLogData");
            sourceDicFuncs["InitializeVariable"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetInitializeVariableOperatorDownloadSourceDictionary, "Initialize Variable");
            // Array.Copy and Array.Set share one builder, whereas ArrayCopy and ArraySet in
            // functions have separate generators.
            sourceDicFuncs["Array.Copy"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetArrayOperatorDownloadSourceDictionary, "Array");
            sourceDicFuncs["Array.Set"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetArrayOperatorDownloadSourceDictionary, "Array");
            sourceDicFuncs["PictureDisplay"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetPictureDisplayChangeOperatorDownloadSourceDictionary, "ChangePictureDisplay");
            // The nine recipe operations, Compare through Snapshot, all share
            // GetRecipeOperatorDownloadSourceDictionary and the label Recipe.
            sourceDicFuncs["Recipe.Compare"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetRecipeOperatorDownloadSourceDictionary, "Recipe");
            sourceDicFuncs["Recipe.Create"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetRecipeOperatorDownloadSourceDictionary, "Recipe");
            sourceDicFuncs["Recipe.Delete"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetRecipeOperatorDownloadSourceDictionary, "Recipe");
            sourceDicFuncs["Recipe.Export"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetRecipeOperatorDownloadSourceDictionary, "Recipe");
            sourceDicFuncs["Recipe.Import"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetRecipeOperatorDownloadSourceDictionary, "Recipe");
            sourceDicFuncs["Recipe.Load"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetRecipeOperatorDownloadSourceDictionary, "Recipe");
            sourceDicFuncs["Recipe.Save"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetRecipeOperatorDownloadSourceDictionary, "Recipe");
            sourceDicFuncs["Recipe.Send"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetRecipeOperatorDownloadSourceDictionary, "Recipe");
            sourceDicFuncs["Recipe.Snapshot"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetRecipeOperatorDownloadSourceDictionary, "Recipe");
            // These fifteen ValueChange entries use exactly the fifteen keys of operatorName. The
            // numeric and string operators use GetAssignmentSourceDictionary.
            sourceDicFuncs["Set"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetAssignmentSourceDictionary, "ValueChange");
            sourceDicFuncs["AddTo"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetAssignmentSourceDictionary, "ValueChange");
            sourceDicFuncs["SubTo"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetAssignmentSourceDictionary, "ValueChange");
            sourceDicFuncs["MulTo"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetAssignmentSourceDictionary, "ValueChange");
            sourceDicFuncs["DivTo"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetAssignmentSourceDictionary, "ValueChange");
            sourceDicFuncs["AndTo"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetAssignmentSourceDictionary, "ValueChange");
            sourceDicFuncs["OrTo"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetAssignmentSourceDictionary, "ValueChange");
            sourceDicFuncs["XorTo"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetAssignmentSourceDictionary, "ValueChange");
            sourceDicFuncs["NandTo"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetAssignmentSourceDictionary, "ValueChange");
            sourceDicFuncs["NorTo"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetAssignmentSourceDictionary, "ValueChange");
            // BoolSet, Reset and Toggle switch to GetBoolAssignmentSourceDictionary and keep the
            // ValueChange label.
            sourceDicFuncs["BoolSet"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetBoolAssignmentSourceDictionary, "ValueChange");
            sourceDicFuncs["Reset"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetBoolAssignmentSourceDictionary, "ValueChange");
            sourceDicFuncs["Toggle"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetBoolAssignmentSourceDictionary, "ValueChange");
            // StringSet and StringAdd go back to GetAssignmentSourceDictionary.
            sourceDicFuncs["StringSet"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetAssignmentSourceDictionary, "ValueChange");
            sourceDicFuncs["StringAdd"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetAssignmentSourceDictionary, "ValueChange");
            // From OperationResult through Math.tan, every entry carries an empty label.
            sourceDicFuncs["OperationResult"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetOperationResultSourceDictionary, "");
            sourceDicFuncs["Float"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetFloatSourceDictionary, "");
            sourceDicFuncs["Time"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetTimeSourceDictionary, "");
            sourceDicFuncs["Date"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetDateSourceDictionary, "");
            sourceDicFuncs["TimeOfDay"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetTimeOfDaySourceDictionary, "");
            sourceDicFuncs["DateAndTime"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetDateAndTimeSourceDictionary, "");
            sourceDicFuncs["Concat"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetConcatSourceDictionary, "");
            sourceDicFuncs["URightShift"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetUnsignedRightShiftSourceDictionary, "");
            // Each math name uses GetMathExpressionSourceDictionary here. exprSourceDicFuncs below
            // maps the same names to GetMathExpressionDictionary.
            sourceDicFuncs["Math.abs"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetMathExpressionSourceDictionary, "");
            sourceDicFuncs["Math.acos"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetMathExpressionSourceDictionary, "");
            sourceDicFuncs["Math.asin"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetMathExpressionSourceDictionary, "");
            sourceDicFuncs["Math.atan"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetMathExpressionSourceDictionary, "");
            sourceDicFuncs["Math.atan2"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetMathExpressionSourceDictionary, "");
            sourceDicFuncs["Math.ceil"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetMathExpressionSourceDictionary, "");
            sourceDicFuncs["Math.cos"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetMathExpressionSourceDictionary, "");
            sourceDicFuncs["Math.exp"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetMathExpressionSourceDictionary, "");
            sourceDicFuncs["Math.floor"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetMathExpressionSourceDictionary, "");
            sourceDicFuncs["Math.IEEEremainder"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetMathExpressionSourceDictionary, "");
            sourceDicFuncs["Math.log"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetMathExpressionSourceDictionary, "");
            sourceDicFuncs["Math.max"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetMathExpressionSourceDictionary, "");
            sourceDicFuncs["Math.min"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetMathExpressionSourceDictionary, "");
            sourceDicFuncs["Math.pow"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetMathExpressionSourceDictionary, "");
            sourceDicFuncs["Math.rint"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetMathExpressionSourceDictionary, "");
            sourceDicFuncs["Math.round"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetMathExpressionSourceDictionary, "");
            sourceDicFuncs["Math.sin"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetMathExpressionSourceDictionary, "");
            sourceDicFuncs["Math.sqrt"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetMathExpressionSourceDictionary, "");
            sourceDicFuncs["Math.tan"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetMathExpressionSourceDictionary, "");
            // Delay has its own label. Driver.Talviza shares the ExternalDevice label with the
            // three external device entries above.
            sourceDicFuncs["Delay"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetDelaySourceDictionary, "Delay");
            sourceDicFuncs["Driver.Talviza"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetTalvizaSourceDictionary, "ExternalDevice");
            sourceDicFuncs["DataDisplayInputModeChange"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetDataDisplaySourceDictionary, "DisplayInputModeChange");
            // SlideFrame is labelled ChangeSlideContentDisplay, and DataDisplayInputModeChange is
            // labelled DisplayInputModeChange.
            sourceDicFuncs["SlideFrame"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetSlideFrameSourceDictionary, "ChangeSlideContentDisplay");
            // InternalStorage Download and Upload each have a builder and share the label
            // InternalStorage.
            sourceDicFuncs["InternalStorage.Download"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetInternalStorageDownloadSourceDictionary, "InternalStorage");
            sourceDicFuncs["InternalStorage.Upload"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetInternalStorageUploadSourceDictionary, "InternalStorage");

            
            // Holds a second builder for the same 19 math names and nothing else. Every entry uses
            // GetMathExpressionDictionary with an empty label.
            exprSourceDicFuncs = new Dictionary<string, Tuple<Func<ScriptNode, IDictionary<string, object>>, string>>();
            exprSourceDicFuncs["Math.abs"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetMathExpressionDictionary, "");
            exprSourceDicFuncs["Math.acos"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetMathExpressionDictionary, "");
            exprSourceDicFuncs["Math.asin"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetMathExpressionDictionary, "");
            exprSourceDicFuncs["Math.atan"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetMathExpressionDictionary, "");
            exprSourceDicFuncs["Math.atan2"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetMathExpressionDictionary, "");
            exprSourceDicFuncs["Math.ceil"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetMathExpressionDictionary, "");
            exprSourceDicFuncs["Math.cos"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetMathExpressionDictionary, "");
            exprSourceDicFuncs["Math.exp"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetMathExpressionDictionary, "");
            exprSourceDicFuncs["Math.floor"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetMathExpressionDictionary, "");
            exprSourceDicFuncs["Math.IEEEremainder"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetMathExpressionDictionary, "");
            exprSourceDicFuncs["Math.log"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetMathExpressionDictionary, "");
            exprSourceDicFuncs["Math.max"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetMathExpressionDictionary, "");
            exprSourceDicFuncs["Math.min"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetMathExpressionDictionary, "");
            exprSourceDicFuncs["Math.pow"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetMathExpressionDictionary, "");
            exprSourceDicFuncs["Math.rint"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetMathExpressionDictionary, "");
            exprSourceDicFuncs["Math.round"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetMathExpressionDictionary, "");
            exprSourceDicFuncs["Math.sin"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetMathExpressionDictionary, "");
            exprSourceDicFuncs["Math.sqrt"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetMathExpressionDictionary, "");
            exprSourceDicFuncs["Math.tan"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetMathExpressionDictionary, "");
            // Although exprSourceDicFuncs has just been filled, this and the entries after it go
            // into sourceDicFuncs. The two LED entries wrap GetPhysicalLedSourceDictionary in
            // lambdas that fix its second argument to ON or OFF, so one method serves both keys.
            sourceDicFuncs["PhysicalLED.On"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>((node) =>
            {
                return GetPhysicalLedSourceDictionary(node, "ON");
            }, "LED Status");
            sourceDicFuncs["PhysicalLED.Off"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>((node) =>
            {
                return GetPhysicalLedSourceDictionary(node, "OFF");
            }, "LED Status");
            // SelfDownload carries an empty label.
            sourceDicFuncs["SelfDownload"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetSelfDownloadSourceDictionary, "");
            // AddKeApi runs after every sourceDicFuncs entry above except File.Management, and
            // before KEApiMembers is assigned on the next line.
            AddKeApi();
            // Maps each KEApi call name to an ordered list of member names. Entries are set
            // through the indexer, so a key set more than once keeps the last list assigned to it.
            KEApiMembers = new Dictionary<string, IList<string>>();
            // Most lists end with APIErrorCode. The two CreateEditBuffer lists end with
            // EditBufferID instead.
            KEApiMembers["KEApi.ChangeFileAttribute"] = new List<string>() { "FilePath","Attribute","APIErrorCode"};
            KEApiMembers["KEApi.CopyItem"] = new List<string>() { "EditBufferID","StepIndex","TableNo","StartItemID_ScrFix","SelectCount_ScrFix","StartItemID","SelectCount","APIErrorCode"};
            KEApiMembers["KEApi.ChangeFileAttribute"] = new List<string>() { "FilePath","Attribute","APIErrorCode"};
            KEApiMembers["KEApi.CopyItem"] = new List<string>() { "EditBufferID","StepIndex","TableNo","StartItemID_ScrFix","SelectCount_ScrFix","StartItemID","SelectCount","APIErrorCode"};
            KEApiMembers["KEApi.CopyStep"] = new List<string>() { "EditBufferID","StepIndex","TableNo","APIErrorCode"};
            KEApiMembers["KEApi.CreateEditBuffer"] = new List<string>() { "Handle","FilePath","MdlType","FileKind","MdlNo","OpenKind","EditBufferID"};
            KEApiMembers["KEApi.CreateEditBufferFromSystemLog"] = new List<string>() { "Handle","StartTime","EndTime","MdlType","FileKind","MdlNo","OpenKind","EditBufferID"};
            KEApiMembers["KEApi.DeleteEditBuffer"] = new List<string>() { "EditBufferID","APIErrorCode"};
            KEApiMembers["KEApi.DeleteStep"] = new List<string>() { "EditBufferID","StepIndex","TableNo","APIErrorCode"};
            // These three edit-pane reads share their first four names and differ in what follows:
            // Max and Min, List, or Value.
            KEApiMembers["KEApi.GetEditPaneParts"] = new List<string>() { "EditBufferID","ItemID","ColumnIndex","TableNo","Max","Min","APIErrorCode"};
            KEApiMembers["KEApi.GetEditPanePartsList"] = new List<string>() { "EditBufferID","ItemID","ColumnIndex","TableNo","List","APIErrorCode"};
            KEApiMembers["KEApi.GetPresentValue"] = new List<string>() { "EditBufferID","ItemID","ColumnIndex","TableNo","Value","APIErrorCode"};
            KEApiMembers["KEApi.GetRecipeTime"] = new List<string>() { "EditBufferID","TableNo","Value","APIErrorCode"};
            KEApiMembers["KEApi.InsertStep"] = new List<string>() { "EditBufferID","StepIndex","TableNo","APIErrorCode"};
            KEApiMembers["KEApi.MakeClass"] = new List<string>() { "ClassPath","APIErrorCode"};
            KEApiMembers["KEApi.NoticeUserLanguage"] = new List<string>() { "Handle","UserLangType","APIErrorCode"};
            // PasteFile and RenameFile both carry SrcPath and DstPath, while ChangeFileAttribute
            // and RemoveFile take a single FilePath.
            KEApiMembers["KEApi.PasteFile"] = new List<string>() { "MdlType","FileKind","MdlNo","SrcPath","DstPath","APIErrorCode"};
            KEApiMembers["KEApi.PasteItem"] = new List<string>() { "EditBufferID","StepIndex","TableNo","StartItemID_ScrFix","SelectCount_ScrFix","StartItemID","SelectCount","APIErrorCode"};
            KEApiMembers["KEApi.PasteStep"] = new List<string>() { "EditBufferID","StepIndex","TableNo","APIErrorCode"};
            KEApiMembers["KEApi.Redo"] = new List<string>() { "EditBufferID","APIErrorCode"};
            KEApiMembers["KEApi.RemoveFile"] = new List<string>() { "FilePath","DbMode","APIErrorCode"};
            KEApiMembers["KEApi.RenameFile"] = new List<string>() { "SrcPath","DstPath","APIErrorCode"};
            KEApiMembers["KEApi.SaveRecipe"] = new List<string>() { "EditBufferID","APIErrorCode"};
            KEApiMembers["KEApi.Undo"] = new List<string>() { "EditBufferID","APIErrorCode"};
            KEApiMembers["KEApi.UpdateEditPane"] = new List<string>() { "EditBufferID","ItemID","ColumnIndex","TableNo","Value","APIErrorCode"};
            // The thirteen Subscribe calls, Bool through WString, share the same five names in the
            // same order.
            KEApiMembers["KEApi.SubscribeBool"] = new List<string>() { "EditBufferID","Key","Value","NotifyID","APIErrorCode"};
            KEApiMembers["KEApi.SubscribeInt8"] = new List<string>() { "EditBufferID","Key","Value","NotifyID","APIErrorCode"};
            KEApiMembers["KEApi.SubscribeUInt8"] = new List<string>() { "EditBufferID","Key","Value","NotifyID","APIErrorCode"};
            KEApiMembers["KEApi.SubscribeInt16"] = new List<string>() { "EditBufferID","Key","Value","NotifyID","APIErrorCode"};
            KEApiMembers["KEApi.SubscribeUInt16"] = new List<string>() { "EditBufferID","Key","Value","NotifyID","APIErrorCode"};
            KEApiMembers["KEApi.SubscribeInt32"] = new List<string>() { "EditBufferID","Key","Value","NotifyID","APIErrorCode"};
            KEApiMembers["KEApi.SubscribeUInt32"] = new List<string>() { "EditBufferID","Key","Value","NotifyID","APIErrorCode"};
            KEApiMembers["KEApi.SubscribeInt64"] = new List<string>() { "EditBufferID","Key","Value","NotifyID","APIErrorCode"};
            KEApiMembers["KEApi.SubscribeUInt64"] = new List<string>() { "EditBufferID","Key","Value","NotifyID","APIErrorCode"};
            KEApiMembers["KEApi.SubscribeFloat"] = new List<string>() { "EditBufferID","Key","Value","NotifyID","APIErrorCode"};
            KEApiMembers["KEApi.SubscribeDouble"] = new List<string>() { "EditBufferID","Key","Value","NotifyID","APIErrorCode"};
            KEApiMembers["KEApi.SubscribeString"] = new List<string>() { "EditBufferID","Key","Value","NotifyID","APIErrorCode"};
            KEApiMembers["KEApi.SubscribeWString"] = new List<string>() { "EditBufferID","Key","Value","NotifyID","APIErrorCode"};
            // Unsubscribe lists only NotifyID besides APIErrorCode.
            KEApiMembers["KEApi.Unsubscribe"] = new List<string>() { "NotifyID","APIErrorCode"};
            // File.Management is the last entry added to sourceDicFuncs, after AddKeApi has run.
            sourceDicFuncs["File.Management"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetFileManagementactionSourceDictionary, "FileManagement");
        }
    }
}
