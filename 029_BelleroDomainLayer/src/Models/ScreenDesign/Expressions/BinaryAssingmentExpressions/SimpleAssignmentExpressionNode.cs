/*
 * Represents an "=" assignment in the screen-design expression tree and adjusts the output its
 * base class builds. When the right operand is a bitwise And or Or that repeats the target, it is
 * reduced to the other operand. The three source-dictionary builders then rename the base result's
 * method to bitToggle, nandValue or norValue, depending on the unary operators found on the right.
 * When the target is boolean, a numeric literal on the right is rewritten as true or false before
 * Lua text is made. IsBooleanValue resolves the target through the object tree under RootNode or
 * through the variable service, and its answer also selects the Lua operator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Names;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.PrimaryExpressions;
using Bellero.DomainLayer.Models.Variable;
using Bellero.DomainLayer.Services.ScreenDesign;
using Bellero.SharedInterfaces.Extensions;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;

namespace Bellero.DomainLayer.Models.ScreenDesign.Expressions.BinaryAssingmentExpressions
{
    [CoverageExcludeAttribute]
    internal class SimpleAssignmentExpressionNode : BinaryAssignmentOperatorExpression
    {
        public SimpleAssignmentExpressionNode(ITargetService service, IPropertyObject rootNode, IDictionary<string, object> data, IExpressionParser parser) : base(service, rootNode, data, parser)
        {
        }

        public SimpleAssignmentExpressionNode(ITargetService service, IPropertyObject rootNode, SyntaxNode node, IExpressionParser parser) : base(service, rootNode,node, parser)
        {
        }

        public override string Operator
        {
            get { return "="; }
        }

        protected override string LuaOperator
        {
            get
            {
                // Children are read as left, then right. If either is missing, the operator falls
                // back to "Set". A boolean target fed by a non-literal, such as flag = a > b,
                // gives "Expression", while a target fed by a literal keeps "Set".
                var left = Children.OfType<ScriptNode>().FirstOrDefault();
                var right = Children.OfType<ScriptNode>().Skip(1).FirstOrDefault();
                return left == null || right == null ? "Set" : IsBooleanValue(left) && !IsLiteral(right) ? "Expression" : "Set";
            }
        }

        protected override string OperationName
        {
            get { return "setValue"; }
        }

        protected override IDictionary<string, object> RightNode
        {
            get
            {
                // For a = a & b, the right dictionary holds a BitwiseAndNode list of both
                // operands. The operand that does not match LeftNode under SourceComparer (here b)
                // is returned instead of the whole expression. If every operand matches the left,
                // FirstOrDefault yields null.
                var left = LeftNode;
                var right = base.RightNode;
                var bitwiseAnd = right.GetValue("BitwiseAndNode", (IEnumerable<IDictionary<string, object>>) null);
                if (bitwiseAnd != null) return bitwiseAnd.FirstOrDefault(x => !x.SequenceEqual(left, new SourceComparer()));
                var bitwiseOr = right.GetValue("BitwiseOrNode", (IEnumerable<IDictionary<string, object>>) null);
                if (bitwiseOr != null) return bitwiseOr.FirstOrDefault(x => !x.SequenceEqual(left, new SourceComparer()));
                return right;
            }
        }

        public override IDictionary<string, object> GetArrayIndirectSourceDictionary()
        {
            var result = base.GetArrayIndirectSourceDictionary();
            var right = base.RightNode;
            // The right side is read from base.RightNode, not the reduced RightNode above, so the
            // UnaryOperation and bitwise keys are still present.
            var unaryOperators = right.GetValue("UnaryOperation", (IEnumerable<object>) null);
            if (unaryOperators == null) return result;
            // LogicalNot is tested first. When it is listed, the BitwiseNot branch is skipped even
            // if the toggle condition below is not met.
            if (unaryOperators.Contains("LogicalNot"))
            {
                // For x = !x, the right side minus its UnaryOperation entry equals the left, so
                // the method becomes bitToggle and any Value entry is removed from it.
                if (right.Where(x => x.Key != "UnaryOperation").SequenceEqual(LeftNode, new SourceComparer()))
                {
                    if (result["Method"] is IDictionary<string, object> method)
                    {
                        method["Name"] = "bitToggle";
                        if (method.ContainsKey("Value")) method.Remove(method.First(x => x.Key == "Value"));
                    }
                }
            }
            else if (unaryOperators.Contains("BitwiseNot"))
            {
                // For a = ~(a & b) the method becomes nandValue, and for a = ~(a | b) it becomes
                // norValue. A BitwiseNot without either node leaves the base result unchanged.
                if (right.ContainsKey("BitwiseAndNode"))
                {
                    if (result["Method"] is IDictionary<string, object> method) method["Name"] = "nandValue";
                }
                else if (right.ContainsKey("BitwiseOrNode"))
                {
                    if (result["Method"] is IDictionary<string, object> method) method["Name"] = "norValue";
                }
            }

            return result;
        }

        public override IDictionary<string, object> GetExpressionSourceDictionary()
        {
            // Applies the same method renaming as GetArrayIndirectSourceDictionary, starting from
            // the base expression dictionary.
            var result = base.GetExpressionSourceDictionary();
            var right = base.RightNode;
            var unaryOperators = right.GetValue("UnaryOperation", (IEnumerable<object>) null);
            if (unaryOperators == null) return result;
            if (unaryOperators.Contains("LogicalNot"))
            {
                if (right.Where(x => x.Key != "UnaryOperation").SequenceEqual(LeftNode, new SourceComparer()))
                {
                    if (result["Method"] is IDictionary<string, object> method)
                    {
                        method["Name"] = "bitToggle";
                        if (method.ContainsKey("Value")) method.Remove(method.First(x => x.Key == "Value"));
                    }
                }
            }
            else if (unaryOperators.Contains("BitwiseNot"))
            {
                if (right.ContainsKey("BitwiseAndNode"))
                {
                    if (result["Method"] is IDictionary<string, object> method) method["Name"] = "nandValue";
                }
                else if (right.ContainsKey("BitwiseOrNode"))
                {
                    if (result["Method"] is IDictionary<string, object> method) method["Name"] = "norValue";
                }
            }

            return result;
        }

        public override IDictionary<string, object> GetSourceDictionary()
        {
            // Applies the same method renaming again, starting from the base source dictionary.
            var result = base.GetSourceDictionary();
            var right = base.RightNode;
            var unaryOperators = right.GetValue("UnaryOperation", (IEnumerable<object>) null);

            if (unaryOperators == null) return result;
            if (unaryOperators.Contains("LogicalNot"))
            {
                if (right.Where(x => x.Key != "UnaryOperation").SequenceEqual(LeftNode, new SourceComparer()))
                {
                    if (result["Method"] is IDictionary<string, object> method)
                    {
                        method["Name"] = "bitToggle";
                        if (method.ContainsKey("Value")) method.Remove(method.First(x => x.Key == "Value"));
                    }
                }
            }
            else if (unaryOperators.Contains("BitwiseNot"))
            {
                if (right.ContainsKey("BitwiseAndNode"))
                {
                    if (result["Method"] is IDictionary<string, object> method) method["Name"] = "nandValue";
                }
                else if (right.ContainsKey("BitwiseOrNode"))
                {
                    if (result["Method"] is IDictionary<string, object> method) method["Name"] = "norValue";
                }
            }

            return result;
        }

        public override string ToLuaString(int tabCount)
        {
            // If there's a boolean we need to implicitly convert...
            if (!IsBooleanValue(Children.OfType<ScriptNode>().First())) return base.ToLuaString(tabCount);

            // If the right of the node is a numeric literal then we want there to be code generated to true or false. Otherwise use the normal code path
            var right = Children.Skip(1).First().As<ScriptNode>() as NumericLiteralExpressionNode;
            if (right == null) return base.ToLuaString(tabCount);

            // Only the exact text "0" becomes false. Any other numeric text, such as "1" or "5",
            // is assigned as true.
            var rightText = right.ToString();
            var data = new Dictionary<string, object> {{"Type", "NumericLiteralExpression"}};
            if (string.Equals(rightText, "0", StringComparison.Ordinal))
            {
                data["Type"] = "FalseLiteralExpression";
                data["Expression"] = "false";
            }
            else
            {
                data["Type"] = "TrueLiteralExpression";
                data["Expression"] = "true";
            }

            // Now let's generate a script...
            var script = Parser.Parse(ExternalResource, RootNode, data);
            return Parser.CreateAssignmentString(this, FunctionName, "Value", LuaOperator, script);
        }

        /// <summary>
        /// Counts as a literal only if the node is a leaf of a numeric, character, false, string or
        /// true literal type. A null node gives false.
        /// </summary>
        private static bool IsLiteral(ScriptNode node)
        {
            if (node == null) return false;
            if (node.Children.Any()) return false;
            return node is NumericLiteralExpressionNode || node is CharacterLiteralExpressionNode || node is FalseLiteralExpressionNode || node is StringLiteralExpressionNode || node is TrueLiteralExpressionNode;
        }

        private bool IsBooleanValue(ScriptNode node)
        {
            if (node == null) return false;
            // The first identifier found anywhere in the flattened node decides how the type is
            // resolved.
            var identifierNameNode = node.Flatten().OfType<IdentifierNameNode>().First();
            switch (identifierNameNode.IdentifierType)
            {
                case ObjectTypeHelper.ObjectType.Object:
                    // For objects the node text is split on dots. With Lamp.State, Lamp is
                    // searched by exact name among RootNode and its descendants, and State is
                    // searched among that object's properties. A name with one part gives false.
                    var objectStrs = node.ToString().Split(".".ToCharArray());
                    if (objectStrs.Length <= 1) return false;
                    var objectName = objectStrs.First();
                    var child = RootNode.DescendantsAndSelf().FirstOrDefault(x => string.Equals(x.Name, objectName, StringComparison.Ordinal));
                    if (child == null) return false;
                    var variable = child.Properties.FirstOrDefault(x => string.Equals(x.Name, objectStrs.ElementAt(1), StringComparison.Ordinal));
                    if (variable == null) return false;
                    // A struct property needs exactly one more part, as in Panel.Config.Enabled,
                    // and that member is looked up in the struct value's children. If the struct
                    // has no value, the struct property itself is checked, and because its type is
                    // Struct it yields false.
                    if (string.Equals(variable.Type, "Struct"))
                    {
                        if (objectStrs.Length != 3) return false;
                        if (variable.Value != null) variable = variable.Value.Children.FirstOrDefault(x => string.Equals(x.Name, objectStrs.ElementAt(2)));
                        if (variable == null) return false;
                    }

                    return string.Equals(variable.Type, "Bool", StringComparison.Ordinal);
                case ObjectTypeHelper.ObjectType.Variable:
                    // Plain variables are looked up by their text. A BOOL variable counts as
                    // boolean, and so does an array whose element type is BOOL. Any other variable
                    // that is not an array does not.
                    var address = identifierNameNode.ExternalResource.VariableService.FindByName(identifierNameNode.ToString());

                    if (address.VariableType == VariableTypes.BOOL) return true;
                    else if (address.ArrayEnabled == false) return false;
                    else if (address.UdtType.ElementVariableTypes == VariableTypes.BOOL) return true;
                    // An array with a non-BOOL element type falls through to false. Identifier
                    // types other than Object and Variable also end here.
                    break;
            }

            return false;
        }

        /// <summary>
        /// Matches dictionary entries in order when comparing the right side with LeftNode. Entries
        /// whose values are object sequences or nested dictionaries are compared by contents only,
        /// without their keys. Other entries use KeyValuePair equality, so strings, which are not
        /// sequences of object, are compared by both key and value.
        /// </summary>
        private class SourceComparer : IEqualityComparer<KeyValuePair<string, object>>
        {
            public bool Equals(KeyValuePair<string, object> x, KeyValuePair<string, object> y)
            {
                if (x.Value is IEnumerable<object> xarr) return xarr.SequenceEqual(y.Value as IEnumerable<object>);
                if (x.Value is IDictionary<string, object> xdic) return xdic.SequenceEqual(y.Value as IDictionary<string, object>);
                return x.Equals(y);
            }

            public int GetHashCode(KeyValuePair<string, object> obj)
            {
                return obj.GetHashCode();
            }
        }
    }
}
