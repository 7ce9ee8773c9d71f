/*
 * Turns a compound assignment such as x += y into either a ValueChange operation dictionary or a
 * Lua assignment; the node is built from a Roslyn syntax node or from a dictionary. Subclasses
 * only supply operator names, and the shared code reads the first child as the target and the last
 * child as the value. Each dictionary builder takes a fresh source dictionary of the target, joins
 * its TargetProperty and ElementAccess lists and normalises them to a property path. It then packs
 * that path with the object type and name and the value's target data. The Lua path instead passes
 * the parser a function name and a target property chosen from the target variable's type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.BinaryExpressions;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Names;
using Bellero.DomainLayer.Services.ScreenDesign;
using Bellero.SharedInterfaces.Extensions;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.ScreenDesign.Expressions.BinaryAssingmentExpressions
{
    internal abstract class BinaryAssignmentOperatorExpression : BinaryOperatorExpression
    {

        /// <summary>
        /// Holds the dictionary from the most recent LeftNode read. Each read overwrites it, and
        /// the builders work through their own local reference to the returned dictionary.
        /// </summary>
        private IDictionary<string, object> leftNode;

        /// <summary>
        /// Names the action for the Lua assignment. It is SetStringAction when the target is a
        /// string variable or an array of strings, and SetFieldAction for everything else. The %=
        /// node replaces it.
        /// </summary>
        protected virtual string FunctionName
        {
            get
            {
                if (this.HaveToUseSetStringAction)
                {
                    return "SetStringAction";
                }

                _ = this.HaveToUseSetToggleAction;

                return "SetFieldAction";
            }
        }

        /// <summary>
        /// Takes the first identifier that Flatten yields from the left operand. It is true only
        /// for a variable of type STRING, or for an array-enabled variable whose UDT element type
        /// is STRING. Identifiers of another kind, a left operand without identifiers, and
        /// non-array, non-string variables all give false.
        /// </summary>
        protected bool HaveToUseSetStringAction
        {
            get
            {
                var scriptNodes = this.Children.First().Flatten().OfType<IdentifierNameNode>().ToArray();
                if (scriptNodes == null)
                {
                    return false;
                }
                var identifierNameNode = scriptNodes.OfType<IdentifierNameNode>().FirstOrDefault();
                if (identifierNameNode is null)
                {
                    return false;
                }

                if (identifierNameNode.IdentifierType != ObjectTypeHelper.ObjectType.Variable)
                {
                    return false;
                }

                // Looks the variable up by the identifier's text, using the variable service of
                // that identifier's own external resource.
                var variable = identifierNameNode.ExternalResource.VariableService.FindByName(identifierNameNode.ToString());
                if (variable.VariableType == VariableTypes.STRING)
                {
                    return true;
                }

                if (variable.ArrayEnabled == false)
                {
                    return false;
                }

                if (variable.UdtType.ElementVariableTypes == VariableTypes.STRING)
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// True when the left operand contains an identifier and the second child's text starts
        /// with '!', as in a right side written !flag.
        /// </summary>
        protected bool HaveToUseSetToggleAction
        {
            get
            {
                var scriptNodes = this.Children.First().Flatten().OfType<IdentifierNameNode>().ToArray();
                if (scriptNodes == null)
                {
                    return false;
                }
                var identifierNameNode = scriptNodes.OfType<IdentifierNameNode>().FirstOrDefault();
                if (identifierNameNode is null)
                {
                    return false;
                }
                return this.Children.ElementAt(1).ToString().StartsWith("!", StringComparison.OrdinalIgnoreCase);
            }
        }
        /// <summary>
        /// Empty here. Each subclass in these files overrides it, and the value becomes Method.Name
        /// in every dictionary the builders return.
        /// </summary>
        protected virtual string OperationName
        {
            get
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// Property name passed to CreateAssignmentString. It is Source for string targets and
        /// Value otherwise, in step with the SetStringAction/SetFieldAction choice.
        /// </summary>
        protected virtual string TargetPropertyName
        {
            get
            {
                if (this.HaveToUseSetStringAction)
                {
                    return "Source";
                }

                return "Value";
            }
        }
        /// <summary>
        /// Rebuilt on each read, because the source builders change the TargetProperty list they
        /// take from it.
        /// </summary>
        protected virtual IDictionary<string, object> LeftNode
        {
            get
            {
                leftNode = this.Children.First().As<ScriptNode>().GetSourceDictionary();

                return leftNode;
            }
        }

        /// <summary>
        /// Source dictionary of the last child, the assigned value. Only its target data goes into
        /// the output dictionaries.
        /// </summary>
        protected virtual IDictionary<string, object> RightNode
        {
            get
            {
                return this.Children.Last().As<ScriptNode>().GetSourceDictionary();
            }
        }

        protected BinaryAssignmentOperatorExpression(ITargetService service, IPropertyObject rootNode, IDictionary<string, object> data, IExpressionParser parser) : base(service, rootNode, data, parser)
        {
        }
        protected BinaryAssignmentOperatorExpression(ITargetService service, IPropertyObject rootNode, Microsoft.CodeAnalysis.SyntaxNode node, IExpressionParser parser) : base(service, rootNode, node, parser)
        {
        }

        /// <summary>
        /// Same steps as GetExpressionSourceDictionary. Both always put ObjectName into Object,
        /// even when it is empty, and that is the only place where they differ from
        /// GetSourceDictionary.
        /// </summary>
        public override IDictionary<string, object> GetArrayIndirectSourceDictionary()
        {
            var leftNode = this.LeftNode;
            var rightNode = this.RightNode;
            var objects = new List<object>
            {
                leftNode.GetString("ObjectType", string.Empty),
                leftNode.GetString("ObjectName", string.Empty)
            };

            // The ElementAccess entries are added to the list of this read's left dictionary.
            var targetProperties = leftNode.GetValue<IList<object>>("TargetProperty")?? new List<object>();
            // A missing ElementAccess entry yields an empty list. Element-access entries are
            // appended only when TargetProperty is a List<object>.
            var elementAccess = leftNode.GetValue<IEnumerable<object>>("ElementAccess", new List<object>());
            (targetProperties as List<object>)?.AddRange(elementAccess);
            // A variable addressed through Value loses its whole path, including any appended
            // element-access entries, and the next step puts back a single Value. For Variables,
            // ["Value", 2] ends as ["Value"].
            if ((string)objects.First() == "Variables")
            {
                if ((string)targetProperties?.FirstOrDefault() == "Value")
                {
                    targetProperties?.Clear();
                }
            }

            // Guarantees at least one property. An empty list becomes ["Value"], a single null or
            // empty entry such as [""] becomes ["Value"], and longer lists stay as they are.
            if (targetProperties.Count == 0)
            {
                targetProperties.Add("Value");
            }
            else if (targetProperties.Count == 1)
            {
                if (string.IsNullOrEmpty(targetProperties[0]?.ToString()))
                {
                    targetProperties[0] = "Value";
                }
            }

            var data = rightNode.GetTargetData();
            var dico = new Dictionary<string, object>
            {
                { "OperationType", "ValueChange" },
                {
                    "Object", objects
                },
            };
            dico.Add("Method",
                new Dictionary<string, object>()
                {
                    { "Name", this.OperationName },
                    { "Property", targetProperties },
                    { "Value", data },
                });

            // Wrap is added, with the value false, only when IsNeedWrap finds a numeric target;
            // otherwise the key is absent.
            if (dico["Method"] is IDictionary<string, object> a)
            {
                if (this.IsNeedWrap(leftNode))
                {
                    a.Add("Wrap", false);
                }

                if (targetProperties.Any() == false)
                {
                    a.Remove("Property");
                }
            }

            return dico;
        }

        public override IDictionary<string, object> GetExpressionSourceDictionary()
        {
            var leftNode = this.LeftNode;
            var rightNode = this.RightNode;
            var objects = new List<object>
            {
                leftNode.GetString("ObjectType", string.Empty),
                leftNode.GetString("ObjectName", string.Empty)
            };

            var targetProperties = leftNode.GetValue<IList<object>>("TargetProperty") ?? new List<object>();
            var elementAccess = leftNode.GetValue<IEnumerable<object>>("ElementAccess", new List<object>());
            (targetProperties as List<object>)?.AddRange(elementAccess);
            if ((string)objects.First() == "Variables")
            {
                if ((string)targetProperties?.FirstOrDefault() == "Value")
                {
                    targetProperties?.Clear();
                }
            }

            if (targetProperties.Count == 0)
            {
                targetProperties.Add("Value");
            }
            else if (targetProperties.Count == 1)
            {
                if (string.IsNullOrEmpty(targetProperties[0]?.ToString()))
                {
                    targetProperties[0] = "Value";
                }
            }

            var data = rightNode.GetTargetData();
            var dico = new Dictionary<string, object>
            {
                { "OperationType", "ValueChange" },
                {
                    "Object", objects
                },
            };
            dico.Add("Method",
                new Dictionary<string, object>()
                {
                    { "Name", this.OperationName },
                    { "Property", targetProperties },
                    { "Value", data },
                });

            if (dico["Method"] is IDictionary<string, object> a)
            {
                if (this.IsNeedWrap(leftNode))
                {
                    a.Add("Wrap", false);
                }

                if (targetProperties.Any() == false)
                {
                    a.Remove("Property");
                }
            }

            return dico;
        }

        /// <summary>
        /// Differs from the other two builders only in leaving ObjectName out of Object when the
        /// name is empty, so Object can hold just the object type.
        /// </summary>
        public override IDictionary<string, object> GetSourceDictionary()
        {
            var leftNode = this.LeftNode;
            var rightNode = this.RightNode;
            var objects = new List<object>
            {
                leftNode.GetString("ObjectType", string.Empty)
            };
            var objectName = leftNode.GetString("ObjectName", string.Empty);
            if (string.IsNullOrEmpty(objectName) == false)
            {
                objects.Add(objectName);
            }

            var targetProperties = leftNode.GetValue<IList<object>>("TargetProperty") ?? new List<object>();
            var elementAccess = leftNode.GetValue<IEnumerable<object>>("ElementAccess", new List<object>());
            (targetProperties as List<object>)?.AddRange(elementAccess);
            if ((string)objects.First() == "Variables")
            {
                if ((string)targetProperties?.FirstOrDefault() == "Value")
                {
                    targetProperties?.Clear();
                }
            }

            if (targetProperties.Count == 0)
            {
                targetProperties.Add("Value");
            }
            else if (targetProperties.Count == 1)
            {
                if (string.IsNullOrEmpty(targetProperties[0]?.ToString()))
                {
                    targetProperties[0] = "Value";
                }
            }

            var data = rightNode.GetTargetData();
            var dico = new Dictionary<string, object>
            {
                { "OperationType", "ValueChange" },
                {
                    "Object", objects
                },
            };
            dico.Add("Method",
                new Dictionary<string, object>()
                {
                    { "Name", this.OperationName },
                    { "Property", targetProperties },
                    { "Value", data },
                });

            if (dico["Method"] is IDictionary<string, object> a)
            {
                if (this.IsNeedWrap(leftNode))
                {
                    a.Add("Wrap", false);
                }

                if (targetProperties.Any() == false)
                {
                    a.Remove("Property");
                }
            }

            return dico;
        }

        /// <summary>
        /// Gives the parser this node, the second child as the value, and FunctionName,
        /// TargetPropertyName and LuaOperator. The parser then writes the Lua text.
        /// </summary>
        public override string ToLuaString(int tabCount)
        {
            var rightNode = this.Children.Skip(1).First().As<ScriptNode>();
            return this.Parser.CreateAssignmentString(this, this.FunctionName, this.TargetPropertyName, this.LuaOperator, rightNode);
        }

        /// <summary>
        /// Decides whether the target holds a number. For Container targets, it finds the first
        /// tree node under RootNode with the object name and resolves the property path inside it.
        /// For Variables, it looks the variable up by name. Any other object type counts as
        /// non-numeric.
        /// </summary>
        private bool IsNeedWrap(IDictionary<string, object> source)
        {
            var objectType = source.GetString("ObjectType", string.Empty);
            if (objectType == "Container")
            {
                var name = source.GetString("ObjectName", string.Empty);
                var firstConPro = ObjectTypeHelper.GetTreeNodes(this.RootNode).FirstOrDefault(x => x.Name == name);
                // Joins the TargetProperty entries into a path and turns numeric entries into
                // zero-based indexes, so ["Items", "3", "Text"] becomes Items[2].Text. The first
                // entry is kept as it is, and because no seed is given an empty list makes
                // Aggregate throw InvalidOperationException.
                var targetPropertyName = (source.GetValue<IList<object>>("TargetProperty")?? new List<object>())
                    .Aggregate((x, y) =>
                        long.TryParse(
                            y.ToString(),
                            out var result)
                            ? $"{x.ToString()}[{(result - 1).ToString(System.Globalization.NumberFormatInfo.InvariantInfo)}]"
                            : $"{x.ToString()}.{y.ToString()}")
                    .ToString();
                // firstConPro is null when no tree node has that name; FindProperty is then
                // skipped and IsNumericType receives null.
                var finalTarget = firstConPro?.FindProperty(targetPropertyName);
                return ObjectTypeHelper.IsNumericType(finalTarget);
            }
            else if (objectType == "Variables")
            {
                var name = source.GetString("ObjectName", string.Empty);
                var type = this.ExternalResource.VariableService.FindByName(name);

                return ObjectTypeHelper.IsNumericType(type);
            }

            return false;
        }
    }
}
