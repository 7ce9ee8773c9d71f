/*
 * Turns parsed script invocation nodes into nested dictionaries for several commands: assignment,
 * bool set/reset, three beep variants, blink start and stop, block trend, a call on
 * Constants.TALVIZA and clearing the operation log. Every builder returns a dictionary with two
 * keys: Constants.OBJECT, holding a list that is the object path, and Constants.METHOD, holding a
 * dictionary with the method name and its arguments. The builders that read arguments take them
 * from node.Children[1].Children, and the assignment builders take the operator from the text of
 * node.Children[0]. Argument nodes are turned into source dictionaries and then passed through
 * TOAHelper.GetTargetData before they are stored.
 */
namespace Bellero.DomainLayer.Models.ScreenDesign.Expressions.Expressions
{
    using Bellero.DomainLayer.Helpers.ScreenDesign;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Bellero.DomainLayer.Interface;

    internal partial class InvocationExpressionNode: IntermediateNode
    {
        /// <summary>
        /// Expects the target as argument 0 and the value as argument 1. The object path and the
        /// property list come from the target's converted data, and the value is the converted data
        /// of the value argument.
        /// </summary>
        private static IDictionary<string, object> GetAssignmentSourceDictionary(ScriptNode node)
        {
            IList<object> objects = null;
            IList<object> properties = null;
            object value = null;
            string operatornameStr;
            object wrapstatus;

            // With fewer than two arguments this block is skipped, so Constants.OBJECT and
            // Constants.PROPERTY hold null in the result rather than empty lists, and
            // Constants.VALUE is null.
            if (node.Children.Count > 1 && node.Children[1].Children.Count > 1)
            {
                IDictionary<string, object> targetDictionary = node.Children[1].Children[0]?.As<ScriptNode>()?.GetSourceDictionary();
                IDictionary<string, object> valueDictionary = node.Children[1].Children[1]?.As<ScriptNode>()?.GetSourceDictionary();
                IDictionary<string, object> targetData = TOAHelper.GetTargetData(targetDictionary) as IDictionary<string, object>;

                // Falls back to empty lists when the target data is null or lacks the key, so a
                // target that converts to nothing still yields lists.
                objects = targetData?.GetValue<IList<object>>(Constants.OBJECT, null) ?? new List<object>();
                properties = targetData?.GetValue<IList<object>>(Constants.PROPERTY, null) ?? new List<object>();
                value = TOAHelper.GetTargetData(valueDictionary);
            }

            // The operator name and the wrap status are computed even when the argument guard
            // failed.
            operatornameStr = GetOperatorName(node.Children?.FirstOrDefault()?.ToString());
            wrapstatus = GetWhenOver(node);

            var method = new Dictionary<string, object>()
            {
                {Constants.NAME, operatornameStr},
                {Constants.PROPERTY, properties},
                {Constants.VALUE, value},
            };

            // The "Wrap" entry is added only when GetWhenOver returns a non-null value, so readers
            // must allow for the key being absent.
            if (wrapstatus != null)
                method.Add("Wrap", wrapstatus);

            return new Dictionary<string, object>()
            {
                {Constants.OBJECT, objects},
                {Constants.METHOD, method }
            };
        }
        /// <summary>
        /// The method name and the Constants.ETHERNET entry are the texts of the first child of
        /// arguments 0 and 1. With fewer than two arguments both entries hold null.
        /// </summary>
        private static IDictionary<string, object> GetTalvizaSourceDictionary(ScriptNode node)
        {
            object argument0 = null;
            object argument1 = null;

            if (node.Children.Count > 1 && node.Children[1].Children.Count > 1)
            {
                // The text is taken directly from the argument's first child, not passed through
                // GetSourceDictionary or TOAHelper.
                argument0 = node.Children[1].Children[0]?.As<ScriptNode>()?.Children[0].ToString();
                argument1 = node.Children[1].Children[1]?.As<ScriptNode>()?.Children[0].ToString();
            }

            return new Dictionary<string, object>
            {
                {Constants.OBJECT, new List<object> { Constants.SCRIPTS, Constants.TALVIZA } },
                {
                    Constants.METHOD, new Dictionary<string, object>
                    {
                        {Constants.NAME, argument0?.ToString() },
                        {Constants.ETHERNET, argument1?.ToString() },
                    }
                }
            };
        }
        /// <summary>
        /// Builds the same beepAction call as the other two beep builders, with Constants.PATTERN
        /// set to 4. The node is not read.
        /// </summary>
        private static IDictionary<string, object> GetBeepOffSourceDictionary(ScriptNode node)
        {
            return new Dictionary<string, object>
            {
                {Constants.OBJECT, new List<object> { Constants.SCRIPTS, Constants.BEEPACTION } },
                {
                    Constants.METHOD, new Dictionary<string, object>
                    {
                        {Constants.NAME, "beepAction" },
                        {Constants.PATTERN, 4},
                    }
                },
            };
        }
        /// <summary>
        /// Same beepAction shape as the other beep builders, with pattern 0.
        /// </summary>
        private static IDictionary<string, object> GetBeepOneshotSourceDictionary(ScriptNode node)
        {
            return new Dictionary<string, object>
            {
                {Constants.OBJECT, new List<object> { Constants.SCRIPTS, Constants.BEEPACTION } },
                {
                    Constants.METHOD, new Dictionary<string, object>
                    {
                        {Constants.NAME, "beepAction" },
                        {Constants.PATTERN, 0},
                    }
                },
            };
        }
        /// <summary>
        /// Same beepAction shape as the other beep builders, with pattern 1.
        /// </summary>
        private static IDictionary<string, object> GetBeepOnSourceDictionary(ScriptNode node)
        {
            return new Dictionary<string, object>
            {
                {Constants.OBJECT, new List<object> { Constants.SCRIPTS, Constants.BEEPACTION } },
                {
                    Constants.METHOD, new Dictionary<string, object>
                    {
                        {Constants.NAME, "beepAction" },
                        {Constants.PATTERN, 1},
                    }
                },
            };
        }
        /// <summary>
        /// Expects six arguments in this order: target, flag, value1, flag, value2, speed. Each
        /// value argument is unwrapped one nested ScriptNode level before its source dictionary is
        /// built and converted.
        /// </summary>
        private static IDictionary<string, object> GetBlinkOperatorDownloadSourceDictionary(ScriptNode node)
        {
            object speed = null;
            object target = null;
            object value1 = null;
            bool val1HasRead = false;
            object value2 = null;
            bool val2HasRead = false;

            // Needs at least six arguments. Otherwise target, value1, value2 and speed all stay
            // null in the result.
            if (node.Children.Count > 1 && node.Children[1].Children.Count > 5)
            {
                target = node.Children[1].Children[0]?.As<ScriptNode>()?.Children[0]?.As<ScriptNode>()?.GetSourceDictionary();
                target = TOAHelper.GetTargetData(target as IDictionary<string, object>);
                // bool.TryParse leaves the flag false when the argument text is not "true" or
                // "false", ignoring case.
                bool.TryParse(node.Children[1].Children[1].ToString(), out val1HasRead);
                value1 = node.Children[1].Children[2]?.As<ScriptNode>()?.Children[0]?.As<ScriptNode>()?.GetSourceDictionary();
                value1 = TOAHelper.GetTargetData(value1 as IDictionary<string, object>);
                bool.TryParse(node.Children[1].Children[3].ToString(), out val2HasRead);
                value2 = node.Children[1].Children[4]?.As<ScriptNode>()?.Children[0]?.As<ScriptNode>()?.GetSourceDictionary();
                value2 = TOAHelper.GetTargetData(value2 as IDictionary<string, object>);
                speed = node.Children[1].Children[5]?.As<ScriptNode>()?.Children[0]?.As<ScriptNode>()?.GetSourceDictionary();
                speed = TOAHelper.GetTargetData(speed as IDictionary<string, object>);
            }

            ((target as IDictionary<string, object>)?.GetValue<object>("Property", null) as List<object>)?.Add(Constants.COLOR);
            ((target as IDictionary<string, object>)?.GetValue<object>("Property", null) as List<object>)?.Add(Constants.VALUE);

            // By this point the target's "Property" list has had Constants.COLOR and then
            // Constants.VALUE appended, which changes the target dictionary itself. When that
            // entry is missing or not a List<object>, nothing is appended.
            return new Dictionary<string, object>
            {
                {Constants.OBJECT, new List<object> {Constants.SCRIPTS, Constants.BLINK} },
                {
                    Constants.METHOD, new Dictionary<string, object>
                    {
                        {Constants.NAME, Constants.START }, {Constants.TARGET, target }, {Constants.VALUE1, value1 }, {Constants.VALUE2, value2 }, {Constants.SPEED, speed }
                    }
                },
            };
        }
        /// <summary>
        /// Arguments are the container item, the operator name and a bracketed channel list. A
        /// usable channel list adds Constants.CHANNELS; otherwise only the name is sent.
        /// </summary>
        private static IDictionary<string, object> GetBlockTrendOperatorDownloadSourceDictionary(ScriptNode node)
        {
            object item = null;
            string operatornameStr = null;
            string resultStr = "-1";

            // With fewer than three arguments, item and the operator name stay null and resultStr
            // keeps "-1", so the result has no channels.
            if (node.Children.Count > 1 && node.Children[1].Children.Count > 2)
            {
                item = node.Children[1].Children[0]?.As<ScriptNode>()?.Children[0]?.ToString() ?? string.Empty;

                // A null first child falls back to Constants.CLEARDRAW for the name and "-1" for
                // the channel text.
                operatornameStr = node.Children[1].Children[1]?.As<ScriptNode>()?.Children[0]?.ToString() ?? Constants.CLEARDRAW;
                resultStr = node.Children[1].Children[2]?.As<ScriptNode>()?.Children[0]?.ToString() ?? "-1";
            }

            // Strips the brackets first, so "[1,3]" becomes "1,3" before it is tested and split.
            resultStr = resultStr?
                .Replace(Constants.SQUARE_BRACKET_OPEN, "")
                .Replace(Constants.SQUARE_BRACKET_CLOSE, "") ?? string.Empty;

            // Any occurrence of "-1", blank text or an empty "[]" leads to the result without
            // channels. For example "[0,-1]" also takes this path.
            if (resultStr.Contains("-1") || string.IsNullOrWhiteSpace(resultStr))
            {
                return new Dictionary<string, object>
                {
                    {Constants.OBJECT, new List<object> { Constants.CONTAINER, item } },
                    {
                        Constants.METHOD, new Dictionary<string, object>
                        {
                            {Constants.NAME, operatornameStr },
                        }
                    },
                };
            }
            else
            {
                // Each comma-separated piece is parsed as an Int32 with the invariant culture. "1,
                // 3" gives [1, 3] because surrounding spaces are accepted, but a non-numeric piece
                // throws FormatException.
                List<object> channels = resultStr.Split(',').Select(x => (object)Int32.Parse(x, CultureInfo.InvariantCulture)).ToList();

                return new Dictionary<string, object>
                {
                    {Constants.OBJECT, new List<object> { Constants.CONTAINER, item } },
                    {
                        Constants.METHOD, new Dictionary<string, object>
                        {
                            {Constants.NAME, operatornameStr },
                            {Constants.CHANNELS, channels }
                        }
                    },
                };
            }
        }
        /// <summary>
        /// The object path is the target's Constants.OBJECTTYPE, followed by Constants.OBJECTNAME
        /// when that is non-empty. The value is true or false depending on the operator text.
        /// </summary>
        private static IDictionary<string, object> GetBoolAssignmentSourceDictionary(ScriptNode node)
        {
            IList<object> objects = null;
            IList<object> properties = null;
            object value = null;
            string operatornameStr;

            // Without at least one argument, objects and properties stay null and no value is set.
            // The operator name is still computed below.
            if (node.Children.Count > 1 && node.Children[1].Children.Count > 0)
            {
                IDictionary<string, object> targetDictionary = node.Children[1].Children[0]?.As<ScriptNode>()?.GetSourceDictionary();

                objects = new List<object>
                {
                    targetDictionary.GetString(Constants.OBJECTTYPE, "")
                };

                string objectname = targetDictionary.GetString(Constants.OBJECTNAME, "");

                if (!string.IsNullOrEmpty(objectname))
                {
                    objects.Add(objectname);
                }

                properties = targetDictionary.GetValue<IList<object>>(Constants.TARGETPROPERTY, null) ?? new List<object>();

                // When there is no object name, the property list is passed through
                // TOAHelper.GetScreenProperty with true.
                if (string.IsNullOrEmpty(objectname))
                {
                    properties = TOAHelper.GetScreenProperty(properties, true);
                }

                // The value comes from the operator text, not from an argument. An operator other
                // than set or reset yields null, and then no Constants.VALUE entry is written.
                value = GetBoolRightValue(node.Children?.FirstOrDefault()?.ToString());

                // Normalizes the property list so it names at least one property. An empty list
                // becomes [Constants.VALUE], and a single null or empty entry is replaced by
                // Constants.VALUE. The list is changed in place.
                if (properties.Count == 0)
                {
                    properties.Add(Constants.VALUE);
                }
                else if (properties.Count == 1)
                {
                    if (string.IsNullOrEmpty(properties[0]?.ToString()))
                    {
                        properties[0] = Constants.VALUE;
                    }
                }
            }

            operatornameStr = GetOperatorName(node.Children?.FirstOrDefault()?.ToString());

            var method = new Dictionary<string, object>()
            {
                {Constants.NAME, operatornameStr },
                {Constants.PROPERTY, properties },
            };

            if (value != null)
                method.Add(Constants.VALUE, value);

            return new Dictionary<string, object>
            {
                {Constants.OBJECT, objects},
                {Constants.METHOD, method }
            };
        }
        /// <summary>
        /// Maps Constants.BOOLSET to true and Constants.RESET to false. Any other text, including
        /// null, gives null.
        /// </summary>
        private static object GetBoolRightValue(string func)
        {
            switch (func)
            {
                case Constants.BOOLSET: return true;
                case Constants.RESET: return false;
                default: return null;
            }
        }
        /// <summary>
        /// Reads only argument 0 as the target, unwrapping it one nested ScriptNode level the same
        /// way the blink builder does, and requests Constants.STOP on the blink script object.
        /// </summary>
        private static IDictionary<string, object> GetCancelBlinkOperatorDownloadSourceDictionary(ScriptNode node)
        {
            object target = null;

            if (node.Children.Count > 1 && node.Children[1].Children.Count > 0)
            {
                target = node.Children[1].Children[0]?.As<ScriptNode>()?.Children[0]?.As<ScriptNode>()?.GetSourceDictionary();
                target = TOAHelper.GetTargetData(target as IDictionary<string, object>);
            }

            ((target as IDictionary<string, object>)?.GetValue<object>("Property", null) as List<object>)?.Add(Constants.COLOR);
            ((target as IDictionary<string, object>)?.GetValue<object>("Property", null) as List<object>)?.Add(Constants.VALUE);

            // As in the blink builder, the target's "Property" list has already had
            // Constants.COLOR and Constants.VALUE appended when it is a List<object>. Without an
            // argument the target is null.
            return new Dictionary<string, object>
            {
                {Constants.OBJECT, new List<object> { Constants.SCRIPTS, Constants.BLINK } },
                {
                    Constants.METHOD, new Dictionary<string, object>
                    {
                        {Constants.NAME, Constants.STOP }, {Constants.TARGET, target },
                    }
                },
            };
        }
        /// <summary>
        /// Fixed "clearLog" call on the operation log script object. It takes no arguments and does
        /// not read the node.
        /// </summary>
        private static IDictionary<string, object> GetClearOperationLogOperatorDownloadSourceDictionary(ScriptNode node)
        {
            return new Dictionary<string, object>
            {
                { Constants.OBJECT, new List<object> {Constants.SCRIPTS, Constants.OPERATIONLOG } },
                {
                    Constants.METHOD, new Dictionary<string, object>
                    {
                        {Constants.NAME, "clearLog" }
                    }
                },
            };
        }
    }
}
