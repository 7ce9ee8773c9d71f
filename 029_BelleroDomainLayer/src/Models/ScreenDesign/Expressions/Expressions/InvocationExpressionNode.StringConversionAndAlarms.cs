/*
 * Turns an invocation node into text and into action descriptions. The node's first child names
 * the function and its second child holds the arguments. ToExpressionString and ToLuaString take
 * the last part of the name node and look it up in the funcExpressions and functions tables. Each
 * table entry builds the output from the name node and the argument node. Names not found in a
 * table fall back to a generic "name(args)" form. The static helpers read arguments by position
 * from the argument node (Children[1]) and return nested dictionaries. Each dictionary has an
 * "Object" path list and a "Method" dictionary holding the operation name and its parameters.
 */
namespace Bellero.DomainLayer.Models.ScreenDesign.Expressions.Expressions
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Text;
    using Bellero.DomainLayer.Constants;
    using Bellero.DomainLayer.Helpers.ScreenDesign;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
    using Bellero.DomainLayer.Models.ScreenDesign.TOA;

#pragma warning disable CC0022, CC0068
    internal partial class InvocationExpressionNode : IntermediateNode
    {
        /// <summary>
        /// Converts function expression node to normalised expression
        /// </summary>
        /// <returns>a normalised string from all the child nodes</returns>
        public override string ToExpressionString()
        {
            // First() and ElementAt(1) throw when the node has fewer than two children, so this
            // method requires both the name child and the argument child.
            var node = this.Children.First().As<ScriptNode>();

            string variableName = string.Empty;

            string parentVariableName = string.Empty;

            var variableNode = this.Children.ElementAt(1).As<ScriptNode>();
            
            if (node.Children.Any())
            {

                // For a dotted name, the first child is the owner and the last child is the
                // member; the member is the key used in both lookup tables.
                parentVariableName = node.Children.First().ToString();
                
                variableName = node.Children.Last().ToString();
            }
            else if (string.Equals(node.ToString(), "Not", StringComparison.Ordinal))
            {
                // A bare "Not" is written as a keyword wrapping its operand rather than as a call.
                return "not (" + this.Children.ElementAt(1).As<ScriptNode>().ToExpressionString() + ")";
            }

            // Calls whose owner is the recipe operation are written in brace form, e.g.
            // "Op{args}", instead of with parentheses.
            if (string.Equals(parentVariableName, RecipeOperation))
            {
                return node + "{" + variableNode + "}";
            }

            if (funcExpressions.ContainsKey(variableName))
            {
                return funcExpressions[variableName].Invoke(node, variableNode);
            }

            // Names found only in functions skip this block and end at the plain ToString form
            // below.
            if (!functions.ContainsKey(variableName))
            {
                var methodArgumentNode = node.Children.FirstOrDefault();

                if (methodArgumentNode == null)
                {
                    return this.ToString();
                }

                // The name node's first child becomes the leading argument. The ", " separator is
                // added only when further arguments follow, so an empty argument node gives
                // "(Owner)" rather than "(Owner, )".
                var methodArgument = variableNode.Children.Count == 0
                    ? methodArgumentNode.As<ScriptNode>().ToExpressionString()
                    : methodArgumentNode.As<ScriptNode>().ToExpressionString() + ", ";

                return node.ToExpressionString() + "(" + methodArgument + variableNode.ToExpressionString()
                       + ")";
            }

            return this.ToString();
        }

        /// <summary>
        /// Unlike ToExpressionString, this method tolerates missing children and returns an empty
        /// string instead of throwing. It consults only the functions table.
        /// </summary>
        public override string ToLuaString(int tabCount)
        {
            var name = this.Children.OfType<ScriptNode>().FirstOrDefault();
            if (name == null)
            {
                return string.Empty;
            }

            string variableName = string.Empty;

            var variableNode = this.Children.OfType<ScriptNode>().ElementAtOrDefault(1);
            if (variableNode == null)
            {
                return string.Empty;
            }

            if (name.Children.Any())
            {
                variableName = name.Children.Last().ToString();
            }

            if (functions.ContainsKey(variableName))
            {
                // Every non-empty result ends with a comma, the separator between fields of a Lua
                // table constructor.
                return functions[variableName]
                        .Invoke(name, variableNode) + ",";
            }

            var methodArgumentNode = name.Children.OfType<ScriptNode>().FirstOrDefault();
            if (methodArgumentNode == null)
            {
                return string.Empty;
            }

            string methodArgument = variableNode.Children.Count == 0 ? methodArgumentNode.ToLuaString(0) : methodArgumentNode.ToLuaString(0) + ", ";

            // A recipe-operation owner is dropped from the argument list along with its separator,
            // so only the call arguments remain.
            if (string.Equals(methodArgumentNode.ToString(), RecipeOperation))
            {
                methodArgument = string.Empty;
            }

            // Calls not in the table are wrapped in a RunFunctionAction whose fn closure performs
            // the call, e.g. RunFunctionAction{fn=function()name(Owner, x) end},.
            return "RunFunctionAction{fn=function()" +
                name.ToLuaString(0) + "(" + methodArgument + variableNode.ToLuaString(0) + ") end},";
        }

        /// <summary>
        /// Converts function expression node to normalised expression
        /// </summary>
        /// <returns>a normalised string from all the child nodes</returns>
        public override string ToNormalizedString()
        {
            // Both calls throw when fewer than two children exist; the result is simply
            // name(arguments) in normalised form.
            var first = this.Children.First().As<ScriptNode>().ToNormalizedString();
            var last = this.Children.ElementAt(1).As<ScriptNode>().ToNormalizedString();
            return first + "(" + last + ")";
        }

        protected override string ToStringInternal()
        {
            var first = this.Children.First().As<ScriptNode>();
            var last = this.Children.ElementAt(1).As<ScriptNode>();
            return first + "(" + last + ")";
        }

        /// <summary>
        /// The alarm selector is the expression text of the node, quoted (backslashes and quotes escaped)
        /// as a key into names; ShowAgain is always "Manual" here.
        /// </summary>
        private static string CreateAlarmFunctionString(ScriptNode node, string operation)
        {
            // Backslashes are escaped before quotes; reversing the order would double the
            // backslash added for each quote. For example, the text a"b becomes names["a\"b"].
            return "AlarmAction{Target = Alarms, Operation = \"" + operation + "\", " +
                              "Selector = names[\"" + node.ToExpressionString().Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"] , " +
                              "ShowAgain = \"Manual\", }";
        }

        /// <summary>
        /// Emits a Lua table of {type, name} pairs from the parser's content-name list. An empty
        /// list gives "ContentNames = {}", and a null node gives an empty string.
        /// </summary>
        private static string CreateContentNames(ScriptNode valueNode)
        {
            if (valueNode == null)
            {
                return string.Empty;
            }

            var nameList = valueNode.Parser.CreateContentNames(valueNode);
            StringBuilder result = new StringBuilder();
            result.Append("ContentNames = {");
            // Every pair, including the last, is followed by ", ", which a Lua table constructor
            // accepts.
            foreach (var item in nameList)
            {
                result.Append("{type = ");
                result.Append("\"");
                result.Append(item.Item1);
                result.Append("\", name = \"");
                result.Append(item.Item2);
                result.Append("\"}, ");
            }

            result.Append("}");
            return result.ToString();
        }

        private static IDictionary<string, object> GetAlarmGroupAckSourceDictionary(ScriptNode node)
        {
            // One of six thin wrappers that fix the method name and take only a node. The others
            // are DeleteHiddenLog, Delete, ResetCounter, ResetHideFlag and SetHideFlag.
            return GetAlarmGroupSourceDictionary("Ack", node);
        }

        private static IDictionary<string, object> GetAlarmGroupDeleteHiddenLogSourceDictionary(ScriptNode node)
        {
            return GetAlarmGroupSourceDictionary("DeleteHiddenLog", node);
        }

        private static IDictionary<string, object> GetAlarmGroupDeleteSourceDictionary(ScriptNode node)
        {
            return GetAlarmGroupSourceDictionary("Delete", node);
        }

        private static string GetAlarmGroupName(ScriptNode node)
        {
            // Reads the first argument's first child. The indexer still throws if the node has
            // fewer than two children, while a missing argument child gives an empty name.
            var name = node.Children[1]?.Children?.FirstOrDefault()?.ToString() ?? string.Empty;
            if (string.CompareOrdinal(name, StringConstants.SystemErrorGroup) == 0)
            {
                name = "SystemError";
            }

            return name;
        }

        private static IDictionary<string, object> GetAlarmGroupResetCounterSourceDictionary(ScriptNode node)
        {
            return GetAlarmGroupSourceDictionary("ResetCounter", node);
        }

        private static IDictionary<string, object> GetAlarmGroupResetHideFlagSourceDictionary(ScriptNode node)
        {
            return GetAlarmGroupSourceDictionary("ResetHideFlag", node);
        }

        private static IDictionary<string, object> GetAlarmGroupSetHideFlagSourceDictionary(ScriptNode node)
        {
            return GetAlarmGroupSourceDictionary("SetHideFlag", node);
        }

        /// <summary>
        /// The result has Object ["Scripts", "Alarm"] and a Method dictionary that always carries
        /// Name.
        /// </summary>
        private static IDictionary<string, object> GetAlarmGroupSourceDictionary(string methodName, ScriptNode node)
        {
            var sourceDictionary = new Dictionary<string, object>
            {
                { "Object", new List<object> { "Scripts", "Alarm" } },
                {
                    "Method", new Dictionary<string, object>
                        {
                            { "Name", methodName }
                        }
                }
            };

            var methodDictionary = sourceDictionary["Method"] as Dictionary<string, object>;

            var groupName = GetAlarmGroupName(node);

            // "All" means no group filter, so the Group key is left out. Any other name, including
            // an empty one, is added.
            if (string.CompareOrdinal(groupName, "All") != 0)
            {
                methodDictionary?.Add("Group", groupName);
            }

            if (methodName == "SetHideFlag")
            {
                // A missing second argument counts as "0". For example, SetHideFlag(G, 1) yields
                // Name SetHideFlag, Group G and ShowAgain NextAlarm, while SetHideFlag(G, 0)
                // yields Manual.
                var value = node.Children[1]?.Children?.ElementAtOrDefault(1)?.ToString() ?? "0";
                methodDictionary?.Add("ShowAgain", string.Equals(value, "0", StringComparison.OrdinalIgnoreCase) ? "Manual" : "NextAlarm");
            }

            return sourceDictionary;
        }

        private static IDictionary<string, object> GetAlarmSummaryAckSourceDictionary(ScriptNode node)
        {
            return new Dictionary<string, object>
            {

                { "Object", new List<object> { "Container", GetAlarmSummaryName(node) } },
                {
                    "Method", new Dictionary<string, object>
                        {
                            { "Name", "Ack" }
                        }
                }
            };
        }

        private static IDictionary<string, object> GetAlarmSummaryDeleteSourceDictionary(ScriptNode node)
        {
            return new Dictionary<string, object>
            {
                { "Object", new List<object> { "Container", GetAlarmSummaryName(node) } },
                {
                    "Method", new Dictionary<string, object>
                        {
                            { "Name", "Delete" }
                        }
                }
            };
        }

        /// <summary>
        /// Children is not null-guarded here, and a missing first argument gives null, which then
        /// lands in the Object path list.
        /// </summary>
        private static string GetAlarmSummaryName(ScriptNode node)
        {
            return node.Children[1]?.Children.FirstOrDefault()?.ToString();
        }

        private static IDictionary<string, object> GetAlarmSummarySetHideFlagSourceDictionary(ScriptNode node)
        {
            // As with the group version, a missing second argument counts as "0" and gives Manual.
            // Any other text gives NextAlarm.
            var value = node.Children[1]?.Children?.ElementAtOrDefault(1)?.ToString() ?? "0";
            return new Dictionary<string, object>
            {
                { "Object", new List<object> { "Container", GetAlarmSummaryName(node) } },
                {
                    "Method", new Dictionary<string, object>
                    {
                        { "Name", "SetHideFlag" },
                        { "ShowAgain", string.Equals(value, "0", StringComparison.Ordinal) ? "Manual" : "NextAlarm" }
                    }
                }
            };
        }

        /// <summary>
        /// Reads the method name from the name node's second child. It then reads target, source
        /// and element count from the first three arguments, each resolved through
        /// TOAHelper.GetTargetData.
        /// </summary>
        private static IDictionary<string, object> GetArrayOperatorDownloadSourceDictionary(ScriptNode node)
        {
            var methodName = string.Empty;
            object target = null;
            object source = null;

            object numberObj = null;
            var allElements = true;
            long numberOfElements = 0;
            // If any of these count checks fails, the result carries an empty Name, null Target
            // and Source, AllElements true and NumberOfElements 0.
            if (node.Children.Count > 1 && node.Children[0].Children.Count > 1 &&
                node.Children[1].Children.Count > 2)
            {
                methodName = node.Children[0].Children[1].As<ScriptNode>()?.ToString() ?? string.Empty;

                target = TOAHelper.GetTargetData(
                    node.Children[1].Children[0].As<ScriptNode>()?.Children[0].As<ScriptNode>()?.GetSourceDictionary());
                source = TOAHelper.GetTargetData(
                    node.Children[1].Children[1].As<ScriptNode>()?.Children[0].As<ScriptNode>()?.GetSourceDictionary());

                var element = node.Children[1].Children[2].As<ScriptNode>()?.Children[0].As<ScriptNode>().ToString();
                if (element == null)
                {
                    element = string.Empty;
                }

                // Only the literal "All" keeps AllElements true. An empty element string is
                // treated as a count.
                if (string.CompareOrdinal(element, "All") != 0)
                {
                    allElements = false;
                    numberObj = TOAHelper.GetTargetData(
                        node.Children[1].Children[2].As<ScriptNode>()?.Children[0].As<ScriptNode>()?.GetSourceDictionary());

                    // Only a boxed long is accepted. For example, a resolved long 5 gives 5, while
                    // an int, a double or null gives 0.
                    numberOfElements = numberObj is long ? (long)numberObj : 0;
                }
            }

            return new Dictionary<string, object>
            {
                { "Object", new List<object> { "Scripts", "ArrayVariableAction" } },
                {
                    "Method", new Dictionary<string, object>
                        {
                            { "Name", methodName },
                            { "Target", target },
                            { "AllElements", allElements },
                            { "NumberOfElements", numberOfElements },
                           { "Source", source }
                        }
                }
            };
        }
    }
#pragma warning restore CC0022, CC0068
}
