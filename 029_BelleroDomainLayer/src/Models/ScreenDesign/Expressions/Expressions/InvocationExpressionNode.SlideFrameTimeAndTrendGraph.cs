/*
 * Translates parsed script invocations into nested dictionaries that describe the runtime target:
 * an "Object" list naming a path such as "Scripts"/"SelfDownload" or "Container"/<name>, plus a
 * "Method" or "Property" entry, or a bare "ConstantValue". Every builder reads the call's
 * arguments from node.Children[1].Children in position order and checks the argument count before
 * indexing, falling back to empty strings, nulls or an empty dictionary when arguments are
 * missing. Argument values are turned into data either by their ToString text or by recursing
 * through GetSourceDictionary().GetTargetData(). The trend graph builder chooses one of three
 * helpers from its mode argument, and the unsigned shift builder registers a generated expression
 * with the node's expression service and refers to it by the returned id.
 */
namespace Bellero.DomainLayer.Models.ScreenDesign.Expressions.Expressions
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Bellero.DomainLayer.Helpers;
    using Bellero.DomainLayer.Helpers.ScreenDesign;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;

    using ScriptNode = Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression.ScriptNode;
    using IntermediateNode = Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression.IntermediateNode;

    internal partial class InvocationExpressionNode : IntermediateNode
    {
        private static IDictionary<string, object> GetSecuritySourceDictionary(ScriptNode node)
        {
            // Stays empty when the node has no first child or that child has no children, so the
            // "Name" entry is then an empty string rather than missing.
            string methodName = string.Empty;
            if (node.Children.Any() && node.Children.First().Children.Any())
            {
                // The method name is the text of the last child under the first child, not the
                // first, so only the final segment of that child's children is used.
                methodName = node.Children.First().Children.Last().ToString();
            }

            return new Dictionary<string, object>
            {
                {
                    "Object", new List<object>
                    {
                        "Scripts",
                        "UserManagement"
                    }
                },
                {
                    "Method", new Dictionary<string, object>
                    {
                        { "Name", methodName }
                    }
                }
            };
        }

        private static IDictionary<string, object> GetSelfDownloadSourceDictionary(ScriptNode node)
        {
            // Names are matched to arguments by position, so the first argument becomes
            // "FTPServer", the sixth "PortNumber"; reordering this list changes which value lands
            // under which key.
            var paramName = new List<string>()
            {
                "FTPServer",
                "Directory",
                "UserName",
                "Password",
                "Mode",
                "PortNumber"
            };
            object factor = null;
            var methodDictionary = new Dictionary<string, object>();
            methodDictionary.Add("Name", "downloadFromFtp");

            // Children[1] holds the argument list; a call with no argument node yields a "Method"
            // entry holding only "Name".
            if (node.Children.Count > 1)
            {
                IList<TreeNodeBase<ScriptNode>> paramNodes = node.Children[1].Children;
                // Arguments are added only when exactly six are given; five or seven arguments add
                // none of them, rather than a partial set.
                if (paramName.Count == paramNodes.Count)
                {
                    for (var i = 0; i < paramNodes.Count; i++)
                    {
                        // Each argument is resolved recursively to its own target data, so an
                        // argument that is itself an expression or variable is stored in its
                        // resolved form, not as text.
                        factor = paramNodes[i].As<ScriptNode>().GetSourceDictionary().GetTargetData();
                        methodDictionary.Add(paramName[i], factor);
                    }
                }
            }

            return new Dictionary<string, object>
            {
                {
                    "Object", new List<object>
                    {
                        "Scripts",
                        "SelfDownload"
                    }
                },
                {
                    "Method", methodDictionary
                }
            };
        }

        private static IDictionary<string, object> GetSlideFrameSourceDictionary(ScriptNode node)
        {
            var target = string.Empty;
            string methodName = string.Empty;
            // Needs at least two arguments: the first names the container, the second the slide
            // operation; otherwise both target and name stay empty.
            if (node.Children.Count > 1 && node.Children[1].Children.Count > 1)
            {
                target = node.Children[1].Children[0].As<ScriptNode>()?.Children[0].As<ScriptNode>()?.ToString() ?? string.Empty;
                var code = node.Children[1].Children[1].As<ScriptNode>()?.Children[0].As<ScriptNode>()?.ToString() ?? string.Empty;
                SlideFrameOperations type = default(SlideFrameOperations);
                // The return value is ignored; when the text does not parse, TryParse leaves type
                // at the enum's default value, so the lookup below uses that default operation.
                Enum.TryParse(code, out type);
                methodName = SlideContentTable[type];
            }

            return new Dictionary<string, object>
            {
                {
                    "Object",
                    new List<object>
                    {
                        "Container",
                        target
                    }
                },
                {
                    "Method",
                    new Dictionary<string, object> {
                        { "Name", methodName }
                    }
                }
            };
        }

        private static string GetStorageString(ScriptNode node)
        {
            var retStr = string.Empty;
            // With no argument the result is the empty string; otherwise the first argument's text
            // is returned, translated only when it names a known storage.
            if (node.Children.Count > 1 && node.Children[1].Children.Count > 0)
            {
                retStr = node.Children[1].Children[0]?.ToString();
                Storages storages;
                // Enum.TryParse also accepts numeric text, so "0" parses too; any parsed value
                // other than SDCard or USBStorage falls to default and keeps the original text
                // unchanged.
                if (Enum.TryParse(retStr, out storages))
                {
                    switch (storages)
                    {
                        case Storages.SDCard:
                            retStr = "SDCard";
                            break;
                        case Storages.USBStorage:
                            retStr = "USB";
                            break;
                        default:
                            break;
                    }
                }
            }

            return retStr;
        }

        private static IDictionary<string, object> GetTimeOfDaySourceDictionary(ScriptNode node)
        {
            // Needs three arguments (hour, minute, second); with fewer, an empty dictionary is
            // returned and no "ConstantValue" key exists.
            if (node.Children.Count > 1 && node.Children[1].Children.Count > 2)
            {
                var hourStr = node.Children[1]?.Children[0]?.ToString() ?? "0";
                var minuteStr = node.Children[1]?.Children[1]?.ToString() ?? "0";
                var secondStr = node.Children[1]?.Children[2]?.ToString() ?? "0";
                var hour = 0;
                var minute = 0;
                var second = 0;

                // Failed parses are not reported: TryParse sets the out value to 0, so "abc" for
                // the hour counts as hour 0.
                Int32.TryParse(hourStr, out hour);
                Int32.TryParse(minuteStr, out minute);
                Int32.TryParse(secondStr, out second);

                // The time is placed on 1970-01-01 so the converted value measures only the time
                // of day; an hour above 23 or a minute or second above 59 makes the DateTime
                // constructor throw ArgumentOutOfRangeException instead of being clamped.
                var timeOfDayRawValue = UnixTime.ToUnixTime(new DateTime(1970, 1, 1, hour, minute, second));
                // Values at or above twice the maximum are pinned to one below the maximum;
                // because that is below TimeOfDayMax, the next check leaves it alone.
                if (timeOfDayRawValue >= UnixTime.TimeOfDayMax * 2)
                {
                    timeOfDayRawValue = UnixTime.TimeOfDayMax - 1;
                }

                // Runs after the first clamp, so only values from TimeOfDayMax up to just under
                // twice it wrap to 0.
                if (timeOfDayRawValue >= UnixTime.TimeOfDayMax)
                {
                    timeOfDayRawValue = 0;
                }

                return new Dictionary<string, object>
                {
                    { "ConstantValue", timeOfDayRawValue }
                };
            }

            return new Dictionary<string, object>();
        }

        private static IDictionary<string, object> GetTimeSourceDictionary(ScriptNode node)
        {
            if (node.Children.Count > 1 && node.Children[1].Children.Count > 0)
            {
                // The first argument's own source dictionary is returned as is; a null result from
                // As<ScriptNode>() yields null here rather than an empty dictionary.
                return node.Children[1].Children[0].As<ScriptNode>()?.GetSourceDictionary();
            }

            return new Dictionary<string, object>();
        }

        private static bool GetTopValue(
           out bool locationOnDesktop,
           out object windowHeight,
           out object windowWidth,
           out object xCoordinate,
           out object yCoordinate)
        {
            var hasAnyValue = true;
            locationOnDesktop = false;
            windowHeight = null;
            windowWidth = null;
            xCoordinate = null;
            yCoordinate = null;
            return hasAnyValue;
        }

        private static IDictionary<string, object> GetTracelogGraphOperationsDictionary(ScriptNode node, string method)
        {
            string container = string.Empty;
            object stepNum = null;
            object stepNumSub = null;

            // The container comes from the first argument and the step index from the second; a
            // third argument is optional and supplies the sub index.
            if (node.Children.Count > 1 && node.Children[1].Children.Count > 1)
            {
                container = node.Children[1].Children[0].As<ScriptNode>()?.Children[0].As<ScriptNode>()?.ToString() ?? string.Empty;
                stepNum = node.Children[1].Children[1].As<ScriptNode>().GetSourceDictionary().GetTargetData();
                if (node.Children[1].Children.Count > 2)
                {
                    stepNumSub = node.Children[1].Children[2].As<ScriptNode>().GetSourceDictionary().GetTargetData();
                }
            }

            // "StepInfoIndex" is always present, holding null when fewer than two arguments exist,
            // whereas "StepInfoIndexSub" is added only when non-null.
            var methodDic = new Dictionary<string, object>
                            {
                                { "Name", method },
                                { "StepInfoIndex", stepNum }
                            };
            if (stepNumSub != null)
            {
                methodDic.Add("StepInfoIndexSub", stepNumSub);
            }

            return new Dictionary<string, object>
            {
                {
                    "Object",
                    new List<object>
                    {
                        "Container",
                        container
                    }
                },
                {
                    "Method", methodDic
                }
            };
        }

        private static IDictionary<string, object> GetTrendGraphOperatorDownloadSourceDictionary(ScriptNode node)
        {
            string target = null;
            string mode = null;

            // When fewer than two arguments exist, target and mode both stay null; a null mode
            // matches no case label and falls to default, giving a mode-change call on a null
            // container.
            if (node.Children.Count > 1 && node.Children[1].Children.Count > 1)
            {
                target = node.Children[1].Children[0].As<ScriptNode>()?.Children[0].As<ScriptNode>()?.ToString() ?? string.Empty;
                // A missing inner text for the second argument defaults the mode to "ModeChange",
                // the same result as an unrecognised mode string.
                mode = node.Children[1].Children[1].As<ScriptNode>()?.Children[0].As<ScriptNode>()?.ToString() ?? "ModeChange";
            }

            // Direction is 1 for the "New" modes and -1 for the "Past" modes; cursor modes move by
            // data points, time modes move the plot by a time span.
            var direction = 1;

            switch (mode)
            {
                case "NewDataPoint":
                    return GetTrendGraphOperatorDownloadSourceDictionaryForMoveCursor(target, direction, node);
                case "PastDataPoint":
                    direction = -1;
                    return GetTrendGraphOperatorDownloadSourceDictionaryForMoveCursor(target, direction, node);
                case "NewTime":
                    return GetTrendGraphOperatorDownloadSourceDictionaryForMovePlot(target, direction, node);
                case "PastTime":
                    direction = -1;
                    return GetTrendGraphOperatorDownloadSourceDictionaryForMovePlot(target, direction, node);
                case "ModeChange":
                default:
                    return GetTrendGraphOperatorDownloadSourceDictionaryForModeChange(target);
            }
        }

        private static IDictionary<string, object> GetTrendGraphOperatorDownloadSourceDictionaryForModeChange(string target)
        {
            return new Dictionary<string, object>
            {
                {
                    "Object",
                    new List<object>
                    {
                        "Container",
                        target
                    }
                },
                {
                    "Method", new Dictionary<string, object>
                    {
                        { "Name", "ModeChange" }
                    }
                }
            };
        }

        /// <summary>
        /// Reads node.Children[1] without checking; it is reached only from the mode switch, and a
        /// non-null mode means that argument list already passed the caller's count check.
        /// </summary>
        private static IDictionary<string, object> GetTrendGraphOperatorDownloadSourceDictionaryForMoveCursor(string target, int direction, ScriptNode node)
        {
            object stepCount = null;
            // The step count is the optional third argument; without it "Value" is stored as null
            // while "Name" and "Direction" are still set.
            if (node.Children[1].Children.Count > 2)
            {
                stepCount = (node.Children[1].Children[2].As<ScriptNode>()?.Children[0].As<ScriptNode>()?.GetSourceDictionary()).GetTargetData();
            }

            return new Dictionary<string, object>
            {
                {
                    "Object",
                    new List<object>
                    {
                        "Container",
                        target
                    }
                },
                {
                    "Method", new Dictionary<string, object>
                    {
                        { "Name", "moveCursor" },
                        { "Direction", direction },
                        { "Value", stepCount }
                    }
                }
            };
        }

        private static IDictionary<string, object> GetTrendGraphOperatorDownloadSourceDictionaryForMovePlot(string target, int direction, ScriptNode node)
        {
            object timeFactor = null;
            var unit = "Second";
            // Time and unit are read only together and only when four arguments exist; three
            // arguments give a null "Time" and unit "Second".
            if (node.Children[1].Children.Count > 3)
            {
                timeFactor = (node.Children[1].Children[2].As<ScriptNode>()?.Children[0].As<ScriptNode>()?.GetSourceDictionary()).GetTargetData();
                unit = node.Children[1].Children[3].As<ScriptNode>()?.Children[0].As<ScriptNode>()?.ToString() ?? "Second";
            }

            int unitNumber;
            // Units map to numbers in this fixed order; for example "Hour" becomes 2, while an
            // unrecognised spelling such as "Hours" falls back to 0, the same as seconds.
            switch (unit)
            {
                case "Second":
                    unitNumber = 0;
                    break;
                case "Minutes":
                    unitNumber = 1;
                    break;
                case "Hour":
                    unitNumber = 2;
                    break;
                case "Day":
                    unitNumber = 3;
                    break;
                default:
                    unitNumber = 0;
                    break;
            }

            return new Dictionary<string, object>
            {
                {
                    "Object",
                    new List<object>
                    {
                        "Container",
                        target
                    }
                },
                {
                    "Method", new Dictionary<string, object>
                    {
                        { "Name", "movePlot" },
                        { "Direction", direction },
                        { "Time", timeFactor },
                        { "Unit", unitNumber }
                    }
                }
            };
        }

        private static IDictionary<string, object> GetUnsignedRightShiftSourceDictionary(ScriptNode node)
        {
            // Needs two arguments, the value to shift and the shift count; otherwise an empty
            // dictionary is returned and nothing is registered.
            if (node.Children.Count > 1 && node.Children[1].Children.Count > 1)
            {
                var shiftedValue = node.Children[1].Children[0].As<ScriptNode>()?.GetSourceDictionary();
                var shiftCount = node.Children[1].Children[1].As<ScriptNode>()?.GetSourceDictionary();
                // Combines both operand dictionaries into one expression whose text is built by
                // the formatter, e.g. operands x and y give "ExpLib.blrshift(x, y)"; invariant
                // culture keeps the text independent of locale.
                var expressionDict = shiftedValue.GetExpressionData(shiftCount, (x, y) => string.Format(CultureInfo.InvariantCulture, "{0}({1}, {2})", "ExpLib.blrshift", x, y));
                // The method is static, so the instance's expression service is reached by casting
                // the node; a node of another type or without a service leaves the id null.
                var expressionId = (node as InvocationExpressionNode)?.expressionService?.RegisterExpression(expressionDict);
                // The result points at the registered expression by id and reads its "ResultValue"
                // property, instead of carrying the computed value itself.
                return new Dictionary<string, object>
                {
                    {
                        "Object",
                        new List<object>
                        {
                            "Expressions",
                            expressionId
                        }
                    },
                    {
                        "Property",
                        new List<object>
                        {
                            "ResultValue"
                        }
                    }
                };
            }

            return new Dictionary<string, object>();
        }
    }
}
