/*
 * Parses user-written expression scripts into ScriptNode trees and turns those trees back into Lua
 * table text for property assignments. A script is spliced into a C# method template and parsed by
 * Roslyn. The method's body block, or for the single-line parser its first statement, goes to
 * ScriptNodeFactory, which is handed this parser so child nodes are built the same way. Structural
 * mismatches become an EmptyExpressionNode, which HasParseError looks for. The query methods walk
 * the flattened tree for IdentifierNameNode and ElementAccessExpressionNode nodes, resolving
 * variables through each node's VariableService. CreateAssignmentString chooses a target/field
 * builder from the first identifier's type and formats one "funcName{ ... }," entry.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.BinaryExpressions;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Expressions;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Names;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.PrimaryExpressions;
using Bellero.DomainLayer.Services.ScreenDesign;
using Bellero.SharedInterfaces.Extensions;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;

namespace Bellero.DomainLayer.Models.ScreenDesign.Expressions.Parsers
{
    /// <summary>
    /// Callers get instances through CreateParser or CreateSingleLineParser, which return one of
    /// the two nested sealed subclasses.
    /// </summary>
    [CoverageExclude]
    public abstract class ExpressionParser : IExpressionParser
    {
        protected ExpressionParser()
        {
        }

        /// <summary>
        /// "@@@" is replaced by the script, so the script becomes the body of a method with one
        /// double parameter x. For example, "a = b + 1" turns into "void Do(double x) {\n a = b + 1
        /// }", which Roslyn parses as statements.
        /// </summary>
        protected const string ScriptTemplate = "void Do(double x) {\n @@@ }";

        /// <summary>
        /// Set only by the single-line parser's constructor and never read in this file; the
        /// multi-line parser leaves it false.
        /// </summary>
        public bool SkipIdentifierResolve { get; protected set; }

        public abstract ScriptNode Parse(ITargetService service, IPropertyObject rootNode, string script);

        /// <summary>
        /// The default argument gives a single-line parser with SkipIdentifierResolve false.
        /// </summary>
        public static IExpressionParser CreateParser(bool isMultipleLine = false)
        {
            if (isMultipleLine)
                return new MultiLineExpressionParser();

            return new SingleLineExpressionParser();
        }

        public static IExpressionParser CreateSingleLineParser(bool skipIdentifierResolve)
        {
            return new SingleLineExpressionParser(skipIdentifierResolve);
        }

        /// <summary>
        /// Uses only the first ScriptNode child of node as the assignment's left side. The result
        /// is an empty string when node is null, has no such child, or the type-specific builder
        /// fails. luaOp becomes the Operation field, except in the toggle form.
        /// </summary>
        public string CreateAssignmentString(ScriptNode node, string funcName, string propertyName, string luaOp,
            ScriptNode valueNode)
        {
            if (node == null)
                return string.Empty;

            var n = node.Children.OfType<ScriptNode>().FirstOrDefault();
            if (n == null)
                return string.Empty;

            var assignment = CreatePropertyAssinmentString(n, funcName, propertyName, luaOp, valueNode);

            return assignment;
        }

        public IEnumerable<Tuple<string, string>> CreateContentNames(ScriptNode node)
        {
            if (node == null)
                return new List<Tuple<string, string>>();

            return CreateContentNamesInternal(node);
        }

        /// <summary>
        /// The count of the result signals use. For a top-level non-array variable, or an array
        /// element, it holds one empty string when the variable is referenced and is empty
        /// otherwise. Only the array-parent case returns actual expression text.
        /// </summary>
        public IEnumerable<string> GetRefStrings(ScriptNode root, int id)
        {
            if (root == null)
                return new List<string>();

            var origVariable = root.ExternalResource.VariableService.FindById(id);
            if (origVariable == null)
                return new List<string>();

            if (string.IsNullOrEmpty(origVariable.VariableParent))
            {
                if (origVariable.ArrayEnabled)
                    return GetRefStringsArrayParent(root, id).ToArray();

                return GetRefStringsNotArray(root, id);
            }

            return GetRefStringsArrayElement(root, id, origVariable);
        }

        /// <summary>
        /// The element's index is taken as its id minus the parent's id minus one. For example,
        /// parent id 10 and element id 13 give idx 2, which is matched against a literal index like
        /// arr[2].
        /// </summary>
        private static IEnumerable<string> GetRefStringsArrayElement(ScriptNode root, int id, IVariable variable)
        {
            var result = new List<string>();

            var parent = root.ExternalResource.VariableService.FindByName(variable.VariableParent);
            if (parent == null)
                return result;

            var idx = (id - parent.Id - 1);

            if (IsUsedTargetArrayElement(root, parent.Id, idx, id))
                result.Add(string.Empty);

            return result;
        }

        /// <summary>
        /// This is a lazy, depth-first pre-order iterator, so nothing runs until the caller's
        /// ToArray. A match yields the text of the identifier's parent. When the identifier is the
        /// first child of an element access, that parent is the whole indexed expression.
        /// </summary>
        private static IEnumerable<string> GetRefStringsArrayParent(ScriptNode root, int id)
        {
            var identifier = root as IdentifierNameNode;
            if (identifier != null && identifier.IdentifierType == ObjectTypeHelper.ObjectType.Variable)
            {
                var iv = GetVariable(identifier);
                var pn = identifier.Parent as ScriptNode;
                // The identifier matches the array itself, or an array-enabled variable whose id
                // falls in the next ArrayDimension ids. For example, id 10 with dimension "3"
                // accepts ids 11 to 13. ArrayDimension is parsed only when ArrayEnabled is true,
                // because && short-circuits.
                if (iv != null && (id == iv.Id ||
                    (iv.ArrayEnabled && (id < iv.Id) && (iv.Id <= id + int.Parse(iv.ArrayDimension)))))
                {
                    if (pn != null)
                        yield return pn.ToExpressionString();
                }
            }

            if (root.Children == null)
                yield break;

            foreach (var s in root.Children.OfType<ScriptNode>().SelectMany(x => GetRefStringsArrayParent(x, id)))
                yield return s;
        }

        private static IEnumerable<string> GetRefStringsNotArray(ScriptNode root, int id)
        {
            var result = new List<string>();

            if (IsUsedTargetVariable(root, id))
                result.Add(string.Empty);

            return result;
        }

        /// <summary>
        /// The save dictionary stores the variable id under "Expression" as a boxed long, so the
        /// (int)(long) unboxing needs exactly that type. An id of -1 means no id was stored, and
        /// the lookup falls back to the "VariableName" entry. If neither applies, the result is
        /// null.
        /// </summary>
        private static IVariable GetVariable(IdentifierNameNode identifier)
        {
            var values = identifier.GetSaveDictionary();
            var varId = (int) (long) values["Expression"];
            IVariable result = null;

            if (varId != -1)
            {
                result = identifier.ExternalResource.VariableService.FindById(varId);
            }
            else if (values.ContainsKey("VariableName"))
            {
                var tn = values["VariableName"].ToString();
                result = identifier.ExternalResource.VariableService.FindByName(tn);
            }

            return result;
        }

        /// <summary>
        /// Returns true when any identifier resolves to the element's own id. It also returns true
        /// when an identifier resolves to the parent array and sits in an element access whose
        /// literal index equals idx. A computed index such as arr[i] never counts here.
        /// </summary>
        private static bool IsUsedTargetArrayElement(ScriptNode root, int id, int idx, int originalId)
        {
            var identifier = root as IdentifierNameNode;
            if (identifier != null && identifier.IdentifierType == ObjectTypeHelper.ObjectType.Variable)
            {
                var iv = GetVariable(identifier);

                if (iv?.Id == originalId)
                    return true;

                if (iv?.Id == id)
                {
                    // IndexIfDirectAccess returns -1 when the parent is null or is not an element
                    // access, so a bare parent reference is not taken as element use.
                    var i = IndexIfDirectAccess(identifier.Parent.As<ScriptNode>());
                    if (i != -1 && idx == i)
                        return true;
                }
            }

            if (root.Children == null)
                return false;

            foreach (var x in root.Children.OfType<ScriptNode>())
                if (IsUsedTargetArrayElement(x, id, idx, originalId))
                    return true;

            return false;
        }

        /// <summary>
        /// Depth-first search that stops at the first identifier resolving to id.
        /// </summary>
        private static bool IsUsedTargetVariable(ScriptNode root, int id)
        {
            var identifier = root as IdentifierNameNode;
            if (identifier != null && identifier.IdentifierType == ObjectTypeHelper.ObjectType.Variable)
            {
                var iv = GetVariable(identifier);
                if (iv?.Id == id)
                    return true;
            }

            if (root.Children == null)
                return false;

            foreach (var x in root.Children.OfType<ScriptNode>())
                if (IsUsedTargetVariable(x, id))
                    return true;

            return false;
        }

        /// <summary>
        /// The tree is re-parsed through Normalize first, so the returned nodes belong to a fresh
        /// tree, not to root. The filter keeps accesses whose index is not a single integer literal
        /// and whose first child is a variable identifier. For example, arr[i] is kept while arr[2]
        /// is dropped.
        /// </summary>
        public virtual IEnumerable<ScriptNode> GetUsedArrays(ScriptNode root)
        {
            if (root == null)
                return new List<ScriptNode>();

            return Normalize(root).Flatten()
                .OfType<ElementAccessExpressionNode>()
                .Where(x =>
                {
                    var index = IndexIfDirectAccess(x);
                    if (index != -1)
                        return false;

                    var iNode = x.Children.First() as IdentifierNameNode;
                    return iNode != null && iNode.IdentifierType == ObjectTypeHelper.ObjectType.Variable;
                }).ToArray();
        }

        /// <summary>
        /// A null root also counts as an error. Otherwise any EmptyExpressionNode anywhere in the
        /// tree marks the tree as failed.
        /// </summary>
        public bool HasParseError(ScriptNode root)
        {
            if (root == null)
                return true;

            return root.Flatten().Any(x => x is EmptyExpressionNode);
        }

        /// <summary>
        /// Re-parses the tree's normalized text with the node's own service and root object. The
        /// virtual Parse means the subclass's rules apply. A null input yields the default empty
        /// node, which HasParseError reports as an error.
        /// </summary>
        public virtual ScriptNode Normalize(ScriptNode rootNode)
        {
            if (rootNode == null)
                return CreateDefaultNode();

            return Parse(rootNode.ExternalResource, rootNode.RootNode, rootNode.ToNormalizedString());
        }

        protected ScriptNode CreateDefaultNode()
        {
            return EmptyExpressionNode.CreateDefault(this);
        }

        /// <summary>
        /// Dispatches on the Roslyn syntax kind. Passing this lets the factory parse child syntax
        /// with the same parser.
        /// </summary>
        public ScriptNode Parse(ITargetService service, IPropertyObject rootNode, SyntaxNode node)
        {
            return ScriptNodeFactory.Create(node.Kind(), service, rootNode, node, this);
        }

        /// <summary>
        /// This is the reverse of a node's save dictionary. "Type" holds a SyntaxKind name; an
        /// unrecognized name is passed on as SyntaxKind.None, and a dictionary without "Type"
        /// yields null.
        /// </summary>
        public ScriptNode Parse(ITargetService service, IPropertyObject rootNode, IDictionary<string, object> data)
        {
            if (data.ContainsKey("Type"))
            {
                if (!Enum.TryParse(data["Type"] as string, out SyntaxKind kind))
                    kind = SyntaxKind.None;

                return ScriptNodeFactory.Create(kind, service, rootNode, data, this);
            }

            return null;
        }

        /// <summary>
        /// Returns true with the default node only when ParseText gives no tree. Otherwise it
        /// returns false and the caller continues with node. A null script makes Replace remove
        /// "@@@", so the method body is empty.
        /// </summary>
        private bool DefaultNode(string script, out SyntaxTree node, out ScriptNode scriptNode)
        {
            node = CSharpSyntaxTree.ParseText(ScriptTemplate.Replace("@@@", script));
            if (node == null)
            {
                scriptNode = CreateDefaultNode();
                return true;
            }

            scriptNode = null;
            return false;
        }

        /// <summary>
        /// Builds three groups in this order: objects as "GraphicalObject", plain variables as
        /// "Variable", and indexed variable uses as "Variable". Duplicates are removed within each
        /// group but not across groups. Plain-variable names that do not resolve, or that resolve
        /// to an array, are dropped; an array's indexed uses appear in the third group as their
        /// full access text.
        /// </summary>
        private static IEnumerable<Tuple<string, string>> CreateContentNamesInternal(ScriptNode node)
        {
            var result = new List<Tuple<string, string>>();

            var identifiers = node.Flatten().OfType<IdentifierNameNode>().ToArray();

            var objects = new List<string>();
            foreach (var objectIdentifier in identifiers.Where(x => x.IdentifierType == ObjectTypeHelper.ObjectType.Object))
                objects.Add(objectIdentifier.ToString());

            result.AddRange(objects.Distinct().Select(s => new Tuple<string, string>("GraphicalObject", s)));

            var vars = new List<string>();
            foreach (var variableIdentifier in identifiers.Where(x => x.IdentifierType == ObjectTypeHelper.ObjectType.Variable))
            {
                var v = variableIdentifier.ExternalResource.VariableService.FindByName(variableIdentifier.ToString());
                if (v != null && v.ArrayEnabled == false)
                    vars.Add(variableIdentifier.ToString());
            }

            result.AddRange(vars.Distinct().Select(s => new Tuple<string, string>("Variable", s)));

            var arrays = new List<string>();

            // 변수 배열 참조 체크
            foreach (var elementAccess in node.Flatten().OfType<ElementAccessExpressionNode>())
            {
                var identifier = elementAccess?.Children?.OfType<IdentifierNameNode>()?.FirstOrDefault();
                if (identifier != null)
                {
                    if (identifier.IdentifierType == ObjectTypeHelper.ObjectType.Variable)
                        arrays.Add(elementAccess.ToString());
                }
            }

            result.AddRange(arrays.Distinct().Select(s => new Tuple<string, string>("Variable", s)));

            return result;
        }

        /// <summary>
        /// For the tuples (GraphicalObject, Btn) and (Variable, a) this gives: ContentNames =
        /// {{type = "GraphicalObject", name = "Btn"}, {type = "Variable", name = "a"}, }, . The
        /// trailing ", " lets the next field follow directly. When there are no names, the whole
        /// field is left out.
        /// </summary>
        private static string CreateContentNamesString(ScriptNode valueNode)
        {
            if (valueNode == null)
                return string.Empty;

            var nameTuples = CreateContentNamesInternal(valueNode);
            if (!nameTuples.Any())
                return string.Empty;

            var sb = new StringBuilder();
            sb.Append("ContentNames = {");
            foreach (var tuple in nameTuples)
            {
                sb.Append("{type = ");
                sb.Append("\"");
                sb.Append(tuple.Item1);
                sb.Append("\", name = \"");
                sb.Append(tuple.Item2);
                sb.Append("\"}, ");
            }

            sb.Append("}, ");

            return sb.ToString();
        }

        private static string CreateExpression(ScriptNode valueNode)
        {
            // A null value gives an empty string, leaving Expression = "" in the output.
            if (valueNode == null)
                return string.Empty;

            // The text goes into a Lua double-quoted string, so backslashes and quotes are escaped.
            return valueNode.ToExpressionString().Replace("\\", "\\\\").Replace("\"", "\\\"");
        }

        /// <summary>
        /// The left side must contain a simple member access and at least one identifier, or the
        /// result is empty. The first identifier in flattened order decides which builder splits
        /// the left side into Lua target and field text.
        /// </summary>
        private static string CreatePropertyAssinmentString(ScriptNode node, string funcName, string propertyName,
            string luaOp,
            ScriptNode valueNode)
        {
            var nodes = node.Flatten();
            if (!nodes.OfType<SimpleMemberAccessExpressionNode>().Any())
                return string.Empty;

            var identifier = node?.Flatten()?.OfType<IdentifierNameNode>()?.FirstOrDefault();
            if (identifier == null)
                return string.Empty;

            // The doubled braces survive interpolation as a format slot. For example, propertyName
            // "Value" produces "Value = {0}", which is filled only in the literal form.
            var src = $"{propertyName} = {{0}}";

            string target = string.Empty, field = string.Empty, wrap = string.Empty;
            var isSuccess = false;
            switch (identifier.IdentifierType)
            {
                case ObjectTypeHelper.ObjectType.Variable:
                    isSuccess = TryGetVariableString(node, luaOp, ref target, ref field, ref wrap);
                    break;
                case ObjectTypeHelper.ObjectType.Object:
                    isSuccess = TryGetObjectString(node, luaOp, ref target, ref field, ref wrap);
                    break;
                case ObjectTypeHelper.ObjectType.Recipe:
                    isSuccess = TryGetRecipeString(node, luaOp, ref target, ref field, ref wrap);
                    break;
                default: // Setter일 경우 else로 떨어지는
                    isSuccess = TryGetUnknownTypeString(node, luaOp, ref target, ref field, ref wrap);
                    break;
            }

            if (!isSuccess)
                return string.Empty;

            // A literal value takes precedence over the toggle check further down.
            return CreatePropertyAssinmentString(funcName, target, src, valueNode, field, luaOp, IsLiteral(valueNode),
                IsToggleOperation(valueNode), wrap);
        }

        /// <summary>
        /// A literal value is embedded directly, e.g. SetProp{ Target = _Btn, Value = 5, Field =
        /// "Text", Operation = "Add",  },. A value starting with "!" becomes a Set whose Expression
        /// is the value text followed by " == 0". Any other value is passed as an escaped
        /// Expression with its content names. Both non-literal forms also reference the Lua names
        /// "names" and "context".
        /// </summary>
        private static string CreatePropertyAssinmentString(string funcName, string target, string src,
            ScriptNode valueNode,
            string field, string luaOp, bool isLiteral = true, bool isToggleOperation = false, string wrap = "")
        {
            if (isLiteral)
            {
                return funcName + "{ Target = " + target + ", " +
                       string.Format(CultureInfo.InvariantCulture, src, valueNode.ToExpressionString()) +
                       ", Field = \"" + field + "\", Operation = \"" + luaOp + "\", " + wrap + " },";
            }

            if (isToggleOperation)
            {
                return funcName + "{ Target = " + target + ", Expression = \"" + CreateExpression(valueNode) +
                       " == 0\", " + CreateContentNamesString(valueNode) + "Field = \"" + field + "\", Operation = \"Set\", " + wrap +
                       "NameList = names, Context = context, },";
            }

            return funcName + "{ Target = " + target + ", Expression = \"" + CreateExpression(valueNode) + "\", " + CreateContentNamesString(valueNode) + "Field = \"" +
                   field + "\", Operation = \"" + luaOp + "\", " + wrap + "NameList = names, Context = context, },";
        }

        /// <summary>
        /// Splits the node text on dots, finds the first part by name among the root object and its
        /// descendants, then the second part among that object's properties. A "Struct" property
        /// needs exactly three parts and resolves the third among its value's children, as in
        /// "Lamp.Color.R". Any miss gives "". A Struct with a null Value returns "Struct" itself.
        /// </summary>
        private static string GetObjectType(ScriptNode node)
        {
            var objectStrs = node.ToString().Split(".".ToCharArray());
            if (objectStrs.Length <= 1)
                return "";

            var objectName = objectStrs.First();
            var pObject = node.RootNode.DescendantsAndSelf()
                .FirstOrDefault(x => string.Equals(x.Name, objectName, StringComparison.Ordinal));
            if (pObject == null)
                return "";

            var propertyOfProperty =
                pObject.Properties.FirstOrDefault(x => string.Equals(x.Name, objectStrs.ElementAt(1),
                    StringComparison.Ordinal));
            if (propertyOfProperty == null)
                return "";

            if (string.Equals(propertyOfProperty.Type, "Struct"))
            {
                if (objectStrs.Length != 3)
                    return "";

                if (propertyOfProperty.Value != null)
                {
                    propertyOfProperty = propertyOfProperty.Value.Children
                        .FirstOrDefault(x => string.Equals(x.Name, objectStrs.ElementAt(2)));
                    if (propertyOfProperty == null)
                        return "";
                }
            }

            return propertyOfProperty.Type;
        }

        /// <summary>
        /// The second child of the access is expected to be the argument list. Its first child must
        /// be an ArgumentNode holding exactly one numeric literal that parses as an int. For
        /// example, arr[3] gives 3, while arr[i] and arr[1.5] give -1.
        /// </summary>
        private static int IndexIfDirectAccess(ScriptNode root)
        {
            if (root == null || !(root is ElementAccessExpressionNode))
                return -1;

            if (!root.Children.Skip(1).First().Children.Any())
                return -1;

            var x = root.Children.Skip(1).First().Children.First() as ArgumentNode;
            if (x == null)
                return -1;

            var numIdentifiers = x.Children.OfType<NumericLiteralExpressionNode>().ToArray();
            if (numIdentifiers.Length != 1)
                return -1;

            var success = int.TryParse(numIdentifiers.First().ToString(), out int value);
            if (!success)
                return -1;

            return value;
        }

        /// <summary>
        /// Only a childless numeric, character, string, true or false literal qualifies. An
        /// expression such as a + 1 does not.
        /// </summary>
        private static bool IsLiteral(ScriptNode node)
        {
            if (node == null)
                return false;

            if (node.Children.Any())
                return false;

            return node is NumericLiteralExpressionNode || node is CharacterLiteralExpressionNode ||
                   node is FalseLiteralExpressionNode
                   || node is StringLiteralExpressionNode || node is TrueLiteralExpressionNode;
        }

        /// <summary>
        /// Any value whose text starts with "!", such as !Lamp.On, is treated as a toggle.
        /// </summary>
        private static bool IsToggleOperation(ScriptNode node)
        {
            if (node == null)
                return false;

            return node.ToString().StartsWith("!", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// A first segment starting with "_" is the whole target, so "_Btn.Text.Size" gives target
        /// "_Btn" and field "Text.Size". Otherwise the first two segments form the target, so
        /// "Screen1.Btn.Text" gives "Screen1.Btn" and "Text". This builder always reports success.
        /// </summary>
        private static bool TryGetObjectString(ScriptNode node, string luaOp, ref string target, ref string field,
            ref string wrap)
        {
            var objectStrings = node.ToLuaString().Split(".".ToCharArray());
            if (objectStrings[0].StartsWith("_", StringComparison.OrdinalIgnoreCase))
            {
                target = objectStrings[0];
                field = objectStrings.Skip(1).Aggregate(string.Empty, (acc, s) => acc += s + ".")
                    .RemoveIfEndsWith(".", StringComparison.OrdinalIgnoreCase);
            }
            else
            {
                target = objectStrings.ElementAt(0) + "." + objectStrings.ElementAt(1);
                field = objectStrings.Skip(2).Aggregate(string.Empty, (acc, s) => acc += s + ".")
                    .RemoveIfEndsWith(".", StringComparison.OrdinalIgnoreCase);
            }

            // Properties of type "Int" get "wrap = true, " unless the operation name contains
            // "Set".
            if (GetObjectType(node) == "Int" && !luaOp.Contains("Set"))
                wrap = "wrap = true, ";

            return true;
        }

        /// <summary>
        /// The second identifier selects the form. In the "Family" form, the target is
        /// "RecipeService.Object", the first two top-level index lists, "." and the first name from
        /// "Ingredient" on. It ends with either a third index list or "." plus the next name. The
        /// "RecipeControls" form is that identifier plus its first index list. In both forms the
        /// field is the last identifier.
        /// </summary>
        private static bool TryGetRecipeString(ScriptNode node, string luaOp, ref string target, ref string field,
            ref string wrap)
        {
            var identifiers = node.Flatten().OfType<IdentifierNameNode>().ToArray();
            var leftExpression = identifiers.ElementAt(1);
            var sb = new StringBuilder();

            if (leftExpression.ToString().StartsWith("Family", StringComparison.OrdinalIgnoreCase))
            {
                var identifierNames = identifiers.SkipWhile(x => !string.Equals(x.ToString(), "Ingredient")).ToArray();
                // Keeps only index lists not nested in another index list below node. For example,
                // a[b[1]] contributes only its outer list.
                var bracketedArgumentListNodes = node.Flatten().OfType<BracketedArgumentListNode>().Where(x =>
                {
                    var parent = true;
                    for (var z = x.As<ScriptNode>(); z.Parent != node && z.Parent != null; z = z.Parent.As<ScriptNode>())
                    {
                        if (z.Parent is BracketedArgumentListNode)
                        {
                            parent = false;
                            break;
                        }
                    }

                    return parent;
                }).ToArray();

                // The Family form needs at least three names from "Ingredient" onward and two
                // top-level index lists; otherwise the assignment is dropped.
                if (identifierNames.Length < 3 || bracketedArgumentListNodes.Length < 2)
                    return false;

                sb.Append("RecipeService.Object");
                sb.Append((bracketedArgumentListNodes.ElementAt(0) as ScriptNode).ToLuaString());
                sb.Append((bracketedArgumentListNodes.ElementAt(1) as ScriptNode).ToLuaString());
                sb.Append(".");
                sb.Append((identifierNames.ElementAt(0) as ScriptNode).ToLuaString());

                if (bracketedArgumentListNodes.Length == 3)
                {
                    sb.Append((bracketedArgumentListNodes.ElementAt(2) as ScriptNode).ToLuaString());
                }
                else
                {
                    sb.Append(".");
                    sb.Append((identifierNames.ElementAt(1) as ScriptNode).ToLuaString());
                }

                target = sb.ToString();
                field = (identifierNames.Last() as ScriptNode).ToLuaString();
            }
            else if (leftExpression.ToString().StartsWith("RecipeControls", StringComparison.OrdinalIgnoreCase))
            {
                var bracketedArgumentListNode =
                    node.Flatten().OfType<BracketedArgumentListNode>().FirstOrDefault();
                if (bracketedArgumentListNode == null)
                    return false;

                sb.Append((leftExpression as ScriptNode).ToLuaString());
                sb.Append((bracketedArgumentListNode as ScriptNode).ToLuaString());

                target = sb.ToString();
                field = (identifiers.Last() as ScriptNode).ToLuaString();
            }
            
            return true;
        }

        /// <summary>
        /// The first dot segment is the target and the rest is the field, so "Foo.Bar.Baz" gives
        /// "Foo" and "Bar.Baz". Always succeeds.
        /// </summary>
        private static bool TryGetUnknownTypeString(ScriptNode node, string luaOp,
            ref string target, ref string field, ref string wrap)
        {
            var objectStrings = node.ToLuaString().Split(".".ToCharArray());
            target = objectStrings.ElementAt(0);
            field = objectStrings.Skip(1).Aggregate(string.Empty, (acc, s) => acc += s + ".")
                .RemoveIfEndsWith(".", StringComparison.OrdinalIgnoreCase);

            return true;
        }

        /// <summary>
        /// Splits at the last dot, so "Var1.Value" gives target "Var1" and field "Value". The
        /// substring starts at the dot, so the leading dot is then removed.
        /// </summary>
        private static bool TryGetVariableString(ScriptNode node, string luaOp,
            ref string target, ref string field, ref string wrap)
        {
            var x = node.ToLuaString();
            var p = x.LastIndexOf(".", StringComparison.OrdinalIgnoreCase);
            target = x.Remove(p);
            field = (x.Substring(p, x.Length - target.Length)).RemoveIfStartsWith(".", StringComparison.OrdinalIgnoreCase);

            var name = node.Children.First().ToString();
            // An indexed name such as "arr[3]" is looked up as "arr[0]", so the type comes from
            // the element named with index 0.
            if (name.Contains("[") && name.Contains("]"))
                name = name.Remove(name.IndexOf('[')) + "[0]";

            var variable = node.ExternalResource.VariableService.FindByName(name);
            // An unknown variable makes the whole assignment string empty.
            if (variable == null)
                return false;

            // Variables whose type lies from BOOL to STRING in enum order get "wrap = true"
            // unless the operation contains "Set".
            if ((VariableTypes.BOOL <= variable.VariableType && variable.VariableType <= VariableTypes.STRING) &&
                luaOp.Contains("Set") == false)
                wrap = "wrap = true, ";

            return true;
        }

        /// <summary>
        /// Null service, null root object, or an empty script gives the default node. The whole
        /// method body becomes the root node, so every statement is kept.
        /// </summary>
        private sealed class MultiLineExpressionParser : ExpressionParser
        {
            public override ScriptNode Parse(ITargetService service, IPropertyObject rootNode, string script)
            {
                if (service == null || rootNode == null || string.IsNullOrEmpty(script))
                    return CreateDefaultNode();
                if (DefaultNode(script, out var node, out var scriptNode))
                    return scriptNode;

                var root = node.GetRoot();
                var block = root.DescendantNodes().OfType<BlockSyntax>().FirstOrDefault();
                if (block == null)
                    return CreateDefaultNode();
                // The block must end where the parsed text ends. A script like "a = 1; } b" closes
                // the method early and leaves trailing text, so it is rejected.
                if (root.Span.End != block.Span.End)
                    return CreateDefaultNode();

                return Parse(service, rootNode, block);
            }
        }

        /// <summary>
        /// Unlike the multi-line parser, this parser does not check service or rootNode for null
        /// before parsing.
        /// </summary>
        private sealed class SingleLineExpressionParser : ExpressionParser
        {
            public SingleLineExpressionParser()
                : this(false)
            {
            }

            public SingleLineExpressionParser(bool skipIdentifierResolve)
            {
                SkipIdentifierResolve = skipIdentifierResolve;
            }

            /// <summary>
            /// Returns the parent node of each element access the base method finds, instead of the
            /// access itself.
            /// </summary>
            public override IEnumerable<ScriptNode> GetUsedArrays(ScriptNode root)
            {
                return base.GetUsedArrays(root).Select(x => x.Parent.As<ScriptNode>()).ToArray();
            }

            public override ScriptNode Parse(ITargetService service, IPropertyObject rootNode, string script)
            {
                if (DefaultNode(script, out var node, out var scriptNode))
                    return scriptNode;

                var root = node.GetRoot();
                var block = root.DescendantNodes().OfType<BlockSyntax>().FirstOrDefault();
                if (block == null)
                    return CreateDefaultNode();
                if (root.Span.End != block.Span.End)
                    return CreateDefaultNode();

                // Only the first statement is used, so in "a = 1; b = 2" the second statement is
                // ignored. An empty body gives the default node.
                var singleLineStatement = block.ChildNodes().FirstOrDefault();
                if (singleLineStatement == null)
                    return CreateDefaultNode();

                // An expression statement is unwrapped, so the root is the expression itself, such
                // as the assignment. Other statements are parsed whole.
                if (singleLineStatement is ExpressionStatementSyntax)
                    return Parse(service, rootNode, singleLineStatement.ChildNodes().First());

                return Parse(service, rootNode, singleLineStatement);
            }
        }
    }
}
