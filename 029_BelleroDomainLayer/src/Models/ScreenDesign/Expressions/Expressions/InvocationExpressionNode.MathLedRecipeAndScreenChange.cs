/*
 * Turns parsed script call nodes into nested dictionaries that name a target object and a method
 * or property to invoke. Each builder reads the called member from node.Children[0] and the
 * arguments from node.Children[1].Children. Argument subtrees are turned into values through their
 * own source dictionaries, often passed through TOAHelper.GetTargetData. The result is an "Object"
 * path list plus a "Method" or "Property" entry. The builders share no mutable state and need no
 * call order, but they rely on the static lookups mathFuncList, operatorName and
 * PhysicalLedGeneratedKey and on GetTopValue.
 */
using System;
using System.Collections.Generic;

using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.External;
using Bellero.DomainLayer.Interface;

namespace Bellero.DomainLayer.Models.ScreenDesign.Expressions.Expressions
{
    internal partial class InvocationExpressionNode : IntermediateNode
    {
        private static IDictionary<string, object> GetLaunchControlPanelOperatorDownloadSourceDictionary(ScriptNode node)
        {
            // GetTopValue supplies the defaults for every window setting; they stay in force
            // unless the call passes at least six arguments.
            var isAlwaysOntop = GetTopValue(out var isLocationValid, out var windowLocationX, out var windowLocationY, out var windowWidth, out var windowHeight);
            // All six arguments must be present (count above five) before any of them is read, so
            // a shorter list keeps all the defaults rather than mixing parsed and default values.
            if (node.Children.Count > 1 && node.Children[1].Children.Count > 5)
            {
                // bool.TryParse writes false when the text does not parse, so a present but
                // unparsable flag overrides the default with false rather than keeping it.
                bool.TryParse(node.Children[1].Children[0].ToString(), out isAlwaysOntop);
                bool.TryParse(node.Children[1].Children[1].ToString(), out isLocationValid);
                // The four geometry arguments are only resolved when the location flag is true;
                // otherwise their defaults are kept but never emitted below.
                if (isLocationValid)
                {
                    // Each argument node wraps its value subtree as its first child, so the value
                    // is read one level down; the null-conditional chain yields null when a level
                    // is not a ScriptNode.
                    windowLocationX = TOAHelper.GetTargetData(node.Children[1].Children[2].As<ScriptNode>()?.Children[0].As<ScriptNode>()?.GetSourceDictionary());
                    windowLocationY = TOAHelper.GetTargetData(node.Children[1].Children[3].As<ScriptNode>()?.Children[0].As<ScriptNode>()?.GetSourceDictionary());
                    windowWidth = TOAHelper.GetTargetData(node.Children[1].Children[4].As<ScriptNode>()?.Children[0].As<ScriptNode>()?.GetSourceDictionary());
                    windowHeight = TOAHelper.GetTargetData(node.Children[1].Children[5].As<ScriptNode>()?.Children[0].As<ScriptNode>()?.GetSourceDictionary());
                }
            }

            Dictionary<string, object> sourceDictionary = new Dictionary<string, object>
            {
                { "Object", new List<object>{"Scripts", ExternalObjectType.LaunchControlPanel.ToString()}},
                { "Method", new Dictionary<string, object> {{"Name", "Start"}, {"LocationOnDesktop ", isLocationValid}, {"AlwaysOnTop ", isAlwaysOntop } }}
            };

            // Geometry keys appear in the method entry only when the location flag is set, so a
            // consumer sees either all four of X, Y, Width and Height or none.
            if (isLocationValid)
            {
                // The lookup returns the dictionary built just above, so the cast matches and the
                // additions land in the emitted method entry.
                var method = sourceDictionary["Method"] as Dictionary<string, object>;
                method?.Add("X", windowLocationX);
                method?.Add("Y", windowLocationY);
                method?.Add("Width", windowWidth);
                method?.Add("Height", windowHeight);
            }

            return sourceDictionary;
        }

        private static IDictionary<string, object> GetLogCustomMessageOperatorDownloadSourceDictionary(ScriptNode node)
        {
            // Stays null when the call has no argument, so the log call is still emitted with a
            // null Value.
            object value = null;
            if (node.Children.Count > 1 && node.Children[1].Children.Count > 0)
            {
                value = TOAHelper.GetTargetData(node.Children[1].Children[0].As<ScriptNode>()?.Children[0].As<ScriptNode>()?.GetSourceDictionary());
            }

            return new Dictionary<string, object>()
            {
                { "Object", new List<object>{"Scripts", "OperationLog" } },
                { "Method", new Dictionary<string, object> { { "Name", "addCustomLog" }, { "Value", value } } }
            };
        }

        /// <summary>
        /// Operands are converted with GetExpressionSourceDictionary here, whereas
        /// GetMathExpressionSourceDictionary uses GetSourceDictionary; both return a reference to
        /// the ResultValue of an expression entry keyed by the generated key.
        /// </summary>
        private static IDictionary<string, object> GetMathExpressionDictionary(ScriptNode node)
        {
            if (node.Children.Count > 1 && node.Children[1].Children.Count > 0)
            {
                var leftSource = node.Children[1].Children[0].As<ScriptNode>()?.GetExpressionSourceDictionary();
                var key = string.Empty;
                // The called function's text is mapped through mathFuncList; a name missing from
                // the table becomes an empty function string that is still handed to the key
                // builders.
                var mathFunc = mathFuncList.ContainsKey(node.Children[0]?.ToString()) ? mathFuncList[node.Children[0]?.ToString()] : string.Empty;
                // Two or more arguments select the binary key builder using only the first two; a
                // single argument selects the unary one.
                if (node.Children[1].Children.Count > 1)
                {
                    var rightSource = node.Children[1].Children[1].As<ScriptNode>()?.GetExpressionSourceDictionary();
                    key = GetKeyWhenRightNodeAvailable(node, leftSource, rightSource, mathFunc);
                }
                else
                {
                    key = GetKeyWhenRightNodeUnavailable(node, leftSource, mathFunc);
                }

                return new Dictionary<string, object>
                {
                    { "Object", new List<object>{"Expressions", key } },
                    { "Property", new List<object>{"ResultValue"} }
                };
            }
            else
            {
                // With no arguments no expression is referenced and an empty dictionary is
                // returned instead of null.
                return new Dictionary<string, object>();

            }
        }

        private static IDictionary<string, object> GetMathExpressionSourceDictionary(ScriptNode node)
        {
            if (node.Children.Count > 1 && node.Children[1].Children.Count > 0)
            {
                var leftSource = node.Children[1].Children[0].As<ScriptNode>()?.GetSourceDictionary();
                var key = string.Empty;
                var mathFunc = mathFuncList.ContainsKey(node.Children[0]?.ToString()) ? mathFuncList[node.Children[0]?.ToString()] : string.Empty;
                if (node.Children[1].Children.Count > 1)
                {
                    var rightSource = node.Children[1].Children[1].As<ScriptNode>()?.GetSourceDictionary();
                    key = GetKeyWhenRightNodeAvailable(node, leftSource, rightSource, mathFunc);
                }
                else
                {
                    key = GetKeyWhenRightNodeUnavailable(node, leftSource, mathFunc);
                }

                return new Dictionary<string, object>
                {
                    { "Object", new List<object>{"Expressions", key } },
                    { "Property", new List<object>{"ResultValue"} }
                };
            }
            else
            {
                return new Dictionary<string, object>();
            }
        }

        /// <summary>
        /// Links two arguments: the second argument's source dictionary gets a "Return" entry
        /// describing where the result goes, built from the first argument's object type, name and
        /// target property.
        /// </summary>
        private static IDictionary<string, object> GetOperationResultSourceDictionary(ScriptNode node)
        {
            IList<object> objectValue = null;
            IList<object> propertyValue = null;
            IDictionary<string, object> sourceDictionary = null;

            // Fewer than two arguments leaves sourceDictionary null, so the method returns null.
            if (node.Children.Count > 1 && node.Children[1].Children.Count > 1)
            {
                var firstSourceDictionary = node.Children[1].Children[0].As<ScriptNode>()?.GetSourceDictionary();
                sourceDictionary = node.Children[1].Children[1].As<ScriptNode>()?.GetSourceDictionary();
                // The object path starts with the type and adds the name only when it is
                // non-empty, e.g. type "Tag" with name "" gives ["Tag"].
                objectValue = new List<object> { firstSourceDictionary.GetString("ObjectType", "") };

                var objectName = firstSourceDictionary.GetString("ObjectName", "");
                if (!string.IsNullOrEmpty(objectName))
                {
                    objectValue.Add(objectName);
                }

                propertyValue = firstSourceDictionary.GetValue<IList<object>>("TargetProperty");
                if (propertyValue == null)
                {
                    propertyValue = new List<object>();
                }

                // Property defaults to "Value": a missing or empty list becomes ["Value"], a
                // single blank entry is replaced, and lists of two or more are kept as they are.
                if (propertyValue.Count == 0)
                {
                    propertyValue.Add("Value");
                }
                else if (propertyValue.Count == 1)
                {
                    if (string.IsNullOrEmpty(propertyValue[0]?.ToString()))
                    {
                        propertyValue[0] = "Value";
                    }
                }
            }


            var result = new Dictionary<string, object>
            {
                { "Object", objectValue },
                { "Property", propertyValue }
            };
            // The return target is attached to the second argument's dictionary, and that
            // dictionary itself is returned.
            if (sourceDictionary != null)
            {
                sourceDictionary.Add("Return", result);
            }


            return sourceDictionary;
        }

        /// <summary>
        /// Returns an empty string for any function not in the operatorName table.
        /// </summary>
        private static string GetOperatorName(string func)
        {
            if (operatorName.ContainsKey(func))
            {
                return operatorName[func];
            }

            return string.Empty;
        }

        private static IDictionary<string, object> GetPhysicalLedSourceDictionary(ScriptNode node, string gestureType)
        {
            var type = default(PhysicalLedTypes);
            if (node.Children.Count > 1 && node.Children[1].Children.Count > 0)
            {
                // When the text is not a PhysicalLedTypes name, Enum.TryParse leaves the default
                // enum value, so the LED key for that default is used.
                Enum.TryParse(node.Children[1].Children[0]?.ToString() ?? string.Empty, out type);
            }

            Dictionary<string, object> sourceDictionary = new Dictionary<string, object>
            {
                { "Object", new List<object>{ExternalObjectType.PhysicalLED.ToString(), PhysicalLedGeneratedKey[type]}},
                { "Method", new Dictionary<string, object> {{"Name", gestureType}}}
            };

            return sourceDictionary;
        }

        private static IDictionary<string, object> GetPictureDisplayChangeOperatorDownloadSourceDictionary(ScriptNode node)
        {
            string objectName = string.Empty, operatorName = string.Empty;
            // Both the container name and the operator name need two arguments; with fewer, both
            // stay empty and the call is still emitted.
            if (node.Children.Count > 1 && node.Children[1].Children.Count > 1)
            {
                objectName = node.Children[1].Children[0].As<ScriptNode>()?.Children[0].As<ScriptNode>()?.ToString() ?? string.Empty;
                operatorName = node.Children[1].Children[1].As<ScriptNode>()?.Children[0].As<ScriptNode>()?.ToString() ?? string.Empty;
            }

            return new Dictionary<string, object>
            {
                { "Object", new List<object>{ "Container", objectName }},
                { "Method", new Dictionary<string, object> {{"Name", operatorName}}}
            };
        }

        private static IDictionary<string, object> GetRecipeOperatorDownloadSourceDictionary(ScriptNode node)
        {
            var command = string.Empty;
            // The command is the second child of the callee node, the member part of the called
            // name, and stays empty unless that part exists.
            if (node.Children.Count > 1 && node.Children[0].Children.Count > 1)
            {
                command = node.Children[0].Children[1].As<ScriptNode>()?.ToString() ?? string.Empty;
            }

            // The recipe object name comes from the node's external recipe control and is empty
            // when any link in that chain is null.
            var name = node?.ExternalResource?.RecipeService?.RecipeControl?.Name ?? string.Empty;

            // Only Import and Export carry contents, taken as the text of the first argument's
            // inner node; every other command is emitted with its name alone.
            if (command == "Import" || command == "Export")
            {
                var content = node.Children[1].Children[0].As<ScriptNode>()?.Children[0].As<ScriptNode>()?.ToString() ?? string.Empty;
                return new Dictionary<string, object>
                {
                    { "Object", new List<object>{"Recipes", name}},
                    { "Method", new Dictionary<string, object> {{"Name", command}, {"Contents", content} }}
                };
            }

            return new Dictionary<string, object>
            {
                { "Object", new List<object>{"Recipes", name}},
                { "Method", new Dictionary<string, object> {{"Name", command}}}
            };
        }

        private static IDictionary<string, object> GetRuntimeApplicationOperatorDownloadSourceDictionary(ScriptNode node)
        {
            string operatorName = string.Empty;
            // The operator is taken from the callee's member part, as in the recipe builder, and
            // defaults to an empty method name.
            if (node.Children.Count > 1 && node.Children[0].Children.Count > 1)
            {
                operatorName = node.Children[0].Children[1].As<ScriptNode>()?.ToString() ?? string.Empty;
            }

            Dictionary<string, object> sourceDictionary = new Dictionary<string, object>
            {
                { "Object", new List<object>{"Scripts", ExternalObjectType.RuntimeApp.ToString()}},
                { "Method", new Dictionary<string, object> {{"Name", operatorName}}}
            };

            return sourceDictionary;
        }

        private static IDictionary<string, object> GetScreenChangeSourceDictionary(ScriptNode node)
        {
            object screenId = null;
            if (node.Children.Count > 1 && node.Children[1].Children.Count > 0)
            {
                // The target screen is resolved from the first argument's value subtree; with no
                // argument it stays null and setScreenId is emitted with a null Value.
                screenId = TOAHelper.GetTargetData(node.Children[1].Children[0].As<ScriptNode>()?.Children[0].As<ScriptNode>()?.GetSourceDictionary());
            }

            Dictionary<string, object> sourceDictionary = new Dictionary<string, object>()
            {
                { "Object", new List<object>{"Scripts", ExternalObjectType.ScreenChange.ToString() } },
                { "Method", new Dictionary<string, object> {{"Name", "setScreenId"}, {"Value", screenId}} }
            };

            return sourceDictionary;
        }
    }
}
