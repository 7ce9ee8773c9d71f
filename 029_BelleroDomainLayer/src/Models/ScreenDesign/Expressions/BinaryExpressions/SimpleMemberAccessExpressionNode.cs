/*
 * Represents a dotted member access ("a.b") in a screen-design expression tree and turns it into
 * the dictionaries and text that the binding and code-generation services consume. Its first child
 * is the object side and its last child is the member side. The source-dictionary methods read
 * ObjectType, ObjectName and TargetProperty from the children. They then either collapse the whole
 * path onto a known variable or append the member name to the target property path. Binding-backed
 * evaluation goes through CreateLuaDictionary, GetSingleLevelExpressionDictionary registers that
 * result as a formula, and Recipe-typed accesses get their own text rendering in
 * ToExpressionString.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.ScreenDesign.CodeGenerator;
using Bellero.DomainLayer.Models.Binding.Expression;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Expressions;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Names;
using Bellero.DomainLayer.Services;
using Bellero.DomainLayer.Services.ScreenDesign;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.CodeAnalysis;

namespace Bellero.DomainLayer.Models.ScreenDesign.Expressions.BinaryExpressions
{
    internal class SimpleMemberAccessExpressionNode : BinaryOperatorExpression
    {
        /// <summary>
        /// Target service kept for CreateLuaDictionary, which passes it to the Lua bind-source
        /// helper.
        /// </summary>
        private ITargetService _targetService;
        public SimpleMemberAccessExpressionNode(ITargetService service, IPropertyObject rootNode, IDictionary<string, object> data, IExpressionParser parser)
          : base(service, rootNode, data, parser)
        {
            this._targetService = service;
        }

        public SimpleMemberAccessExpressionNode(ITargetService service, IPropertyObject rootNode, SyntaxNode node, IExpressionParser parser)
          : base(service, rootNode, node, parser)
        {
            this._targetService = service;
            // Records the source text of the syntax node; CreateLuaDictionary tests this text to
            // decide whether the access is array-indirect.
            this.Expression = node.ToString();
        }

        public override string Operator => ".";

        /// <summary>
        /// Builds the array-indirect form of the source dictionary, starting from the object
        /// child's values. If the object side contains an identifier, the full dotted text or the
        /// default indirect name is looked up as a variable. Otherwise the object side's
        /// ElementAccess entries and then the member name are appended to TargetProperty.
        /// </summary>
        public override IDictionary<string, object> GetArrayIndirectSourceDictionary()
        {
            IDictionary<string, object> objectDictionary = this.Children.First().As<ScriptNode>().GetArrayIndirectSourceDictionary();
            IDictionary<string, object> memberDictionary = this.Children.Last().As<ScriptNode>().GetArrayIndirectSourceDictionary();
            string objectType = objectDictionary.GetString("ObjectType", "");
            string objectName = objectDictionary.GetString("ObjectName", "");
            IList<object> value = objectDictionary.GetValue("TargetProperty", (IList<object>)new List<object>());
            // Only the first identifier anywhere under the object side decides which branch runs.
            IdentifierNameNode identifierNameNode = this.Children.First().Flatten<ScriptNode>().OfType<IdentifierNameNode>().FirstOrDefault();
            if (identifierNameNode != null)
            {
                bool isIndirect = TOAHelper.IsIndirectVariable(this);
                // Spaces are stripped, so "Tank . Level" is looked up as "Tank.Level".
                string variableName = isIndirect ? TOAHelper.GetDefaultNameIndirect(this) : this.ToString().Replace(" ", string.Empty);
                IVariable variable = this.ExternalResource.VariableService.FindByName(variableName);
                if (variable != null)
                {
                    // For an indirect variable the object child's values are kept, and the
                    // variable is only handed to the variables generator under the object name.
                    if (isIndirect)
                    {
                        this.ExternalResource?.ScreenService?.VariablesGeneratorService.SetVarProperties(objectName, variable);
                    }
                    else
                    {
                        objectType = identifierNameNode.GetSourceDictionary().GetString("ObjectType", "");
                        objectName = variableName;
                        // A direct variable match stands for the whole path, so ObjectType comes
                        // from the identifier itself and the target property path restarts empty.
                        value = new List<object>();
                    }
                }
                else
                    value.Add(memberDictionary.GetString("ObjectName", ""));
            }
            else
            {
                // Without any identifier on the object side no object name is reported.
                objectName = string.Empty;
                IEnumerable<object> collection = objectDictionary.GetValue("ElementAccess", (IEnumerable<object>)new List<object>());
                (value as List<object>)?.AddRange(collection);
                value.Add(memberDictionary.GetString("ObjectName", ""));
            }
            return new Dictionary<string, object>()
      {
        {
          "ObjectType",
          objectType
        },
        {
          "ObjectName",
          objectName
        },
        {
          "TargetProperty",
          value
        }
      };
        }

        /// <summary>
        /// Binding this node belongs to; when it is set, source lookups go through the Lua
        /// dictionary instead of the plain source dictionary.
        /// </summary>
        public Bellero.DomainLayer.Interface.Models.Binding.IBinding BindingNode { get; set; }

        public override IDictionary<string, object> GetExpressionSourceDictionary()
        {
            return BindingNode != null ? this.CreateLuaDictionary() : this.GetSourceDictionary();
        }
        /// <summary>
        /// Wraps this access in a one-level formula registered with the expression generator and
        /// returns a reference to its result rather than the access itself.
        /// </summary>
        public override IDictionary<string, object> GetSingleLevelExpressionDictionary()
        {
            var expresserv = this.ExternalResource?.ScreenService?.ExpressionGeneratorService;
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary["Type"] = "Formula";
            List<object> valueList = new List<object>();
            // CheckAndRegisterValues fills valueList by reference with the values the formula text
            // refers to; the text is then wrapped in parentheses.
            string data = TOAHelper.CheckAndRegisterValues(TOAHelper.GetTargetData(this.CreateLuaDictionary()), ref valueList);
            dictionary["Formula"] = string.Format(CultureInfo.InvariantCulture, "({0})", data);
            dictionary["Values"] = valueList;
            // Without a screen service or expression generator the unique name is empty, and the
            // returned reference names no registered expression.
            string uniqueName = expresserv?.RegisterExpression(dictionary) ?? string.Empty;
            // The reference has the shape Object = ["Expressions", name], Property =
            // ["ResultValue"], pointing at the ResultValue of the registered expression.
            return new Dictionary<string, object>()
      {
        {
          "Object",
          new List<object>() {
            "Expressions",
            uniqueName
          }
        },
        {
          "Property",
          new List<object>()
          {
            "ResultValue"
          }
        }
      };
        }

        /// <summary>
        /// Builds the source dictionary for this access. Identifiers beginning with "@" act as
        /// prefixes: they are skipped when finding the deciding identifier and removed from the
        /// variable lookup name.
        /// </summary>
        public override IDictionary<string, object> GetSourceDictionary()
        {
            bool startsWithAt = this.Children.First() is IdentifierNameNode firstNode && firstNode.ToString()?.StartsWith("@", StringComparison.Ordinal) == true;
            IDictionary<string, object> memberDictionary = this.Children.Last().As<ScriptNode>().GetSourceDictionary();
            // When the object side is a single "@" identifier, the member's own dictionary is used
            // as the base, so the prefix contributes nothing.
            IDictionary<string, object> baseDictionary = startsWithAt ? memberDictionary : this.Children.First().As<ScriptNode>().GetSourceDictionary();
            string objectType = baseDictionary.GetString("ObjectType", "");
            string objectName = baseDictionary.GetString("ObjectName", "");
            IList<object> value = baseDictionary.GetValue("TargetProperty", (IList<object>)new List<object>());
            // If every identifier under the object side starts with "@", or there is none, the
            // base values are returned unchanged.
            IdentifierNameNode identifierNameNode = this.Children.First().Flatten<ScriptNode>().OfType<IdentifierNameNode>().Where<IdentifierNameNode>(x => !(x.ToString()?.StartsWith("@", StringComparison.Ordinal) ?? false)).FirstOrDefault<IdentifierNameNode>();
            if (identifierNameNode != null)
            {
                if (identifierNameNode.IdentifierType == ObjectTypeHelper.ObjectType.Variable)
                {
                    bool isIndirect = TOAHelper.IsIndirectVariable(this);
                    string variableName = isIndirect ? TOAHelper.GetDefaultNameIndirect(this) : this.ToString().Replace(" ", string.Empty);
                    // Drops "@" segments from the dotted name, so "@x.Tank.Level" is looked up as
                    // "Tank.Level".
                    string lookupName = string.Join(".", variableName.Split(new char[1] { '.' }).Where<string>(x => !x.StartsWith("@", StringComparison.Ordinal)));
                    IVariable variable = this.ExternalResource.VariableService.FindByName(lookupName);
                    if (variable != null)
                    {
                        if (isIndirect)
                        {
                            this.ExternalResource?.ScreenService?.VariablesGeneratorService?.SetVarProperties(objectName, variable);
                        }
                        else
                        {
                            objectType = identifierNameNode.GetSourceDictionary().GetString("ObjectType", "");
                            objectName = lookupName;
                            value = new List<object>();
                        }
                    }
                    else
                        value.Add(memberDictionary.GetString("ObjectName", ""));
                }
                else
                {
                    // Non-variable identifiers may ask for the object name to be hidden;
                    // ObjectType and the path are still filled in.
                    if (identifierNameNode.HideObjectName)
                        objectName = string.Empty;
                    // Same path building as the array-indirect case: element-access entries first,
                    // then the member name, with the first part applied only when TargetProperty
                    // is a List.
                    IEnumerable<object> collection = baseDictionary.GetValue("ElementAccess", (IEnumerable<object>)new List<object>());
                    (value as List<object>)?.AddRange(collection);
                    value.Add(memberDictionary.GetString("ObjectName", ""));
                }
            }
            return new Dictionary<string, object>()
      {
        {
          "ObjectType",
          objectType
        },
        {
          "ObjectName",
          objectName
        },
        {
          "TargetProperty",
          value
        }
      };
        }

        /// <summary>
        /// Only accesses whose first identifier is of Recipe type get the recipe rendering.
        /// Everything else, including a subtree with no identifier, uses the base operator
        /// rendering.
        /// </summary>
        public override string ToExpressionString()
        {
            IdentifierNameNode identifierNameNode = this.Flatten<ScriptNode>()?.OfType<IdentifierNameNode>()?.FirstOrDefault<IdentifierNameNode>();
            if (identifierNameNode == null)
                return base.ToExpressionString();
            return identifierNameNode.IdentifierType != ObjectTypeHelper.ObjectType.Recipe ? base.ToExpressionString() : this._ToExpressionString();
        }

        private string _ToExpressionString()
        {
            // Inner accesses of a dotted chain render nothing, so the recipe text is produced
            // once, by the outermost node.
            if (this.Parent is SimpleMemberAccessExpressionNode)
                return string.Empty;
            // The second identifier in the chain selects the recipe form; with fewer than two
            // identifiers nothing is rendered.
            IdentifierNameNode identifierNameNode = this.Flatten<ScriptNode>()?.OfType<IdentifierNameNode>()?.ElementAtOrDefault<IdentifierNameNode>(1);
            if (identifierNameNode == null)
                return string.Empty;
            StringBuilder stringBuilder = new StringBuilder();
            if (identifierNameNode.ToString().StartsWith("Family", StringComparison.OrdinalIgnoreCase))
            {
                // Keeps identifiers from the first one named exactly "Ingredient" (case-sensitive)
                // onward; if none has that name the sequence is empty and the count check below
                // returns an empty string.
                IEnumerable<IdentifierNameNode> identifierNameNodes = this.Flatten<ScriptNode>()?.OfType<IdentifierNameNode>().SkipWhile<IdentifierNameNode>(a => !string.Equals(a.ToString(), "Ingredient"))?.ToArray<IdentifierNameNode>();
                if (identifierNameNodes == null)
                    return string.Empty;
                // Collects bracketed argument lists that are not inside another bracketed argument
                // list by walking up parents until this node or the root, so indexes used within
                // an index expression are not counted.
                BracketedArgumentListNode[] argumentListNodeArray = this.Flatten<ScriptNode>().OfType<BracketedArgumentListNode>().Where<BracketedArgumentListNode>(x =>
                {
                    bool isTopLevel = true;
                    for (ScriptNode parent = x.As<ScriptNode>(); !(parent.Parent == this) && parent.Parent != null; parent = parent.Parent.As<ScriptNode>())
                    {
                        if (parent.Parent is BracketedArgumentListNode)
                            return false;
                    }
                    return isTopLevel;
                }).ToArray<BracketedArgumentListNode>();
                // Needs "Ingredient" plus at least two more identifiers and at least two outer
                // argument lists.
                if (identifierNameNodes.Count<IdentifierNameNode>() < 3 || argumentListNodeArray.Count<BracketedArgumentListNode>() < 2)
                    return string.Empty;
                // With lists A and B and identifiers Ingredient, X, Y the result is
                // "RecipeService.Object" + A + B + ".Ingredient.X.Y". With exactly three lists,
                // the third list C replaces ".X", giving "RecipeService.Object" + A + B +
                // ".Ingredient" + C + ".Y".
                stringBuilder.Append("RecipeService.Object");
                stringBuilder.Append(argumentListNodeArray.ElementAt<BracketedArgumentListNode>(0).ToExpressionString());
                stringBuilder.Append(argumentListNodeArray.ElementAt<BracketedArgumentListNode>(1).ToExpressionString());
                stringBuilder.Append(".Ingredient");
                if (argumentListNodeArray.Length == 3)
                {
                    stringBuilder.Append(argumentListNodeArray.ElementAt<BracketedArgumentListNode>(2).ToExpressionString());
                }
                else
                {
                    stringBuilder.Append(".");
                    stringBuilder.Append(identifierNameNodes.ElementAt<IdentifierNameNode>(1).ToString());
                }
                stringBuilder.Append(".");
                stringBuilder.Append(identifierNameNodes.Last<IdentifierNameNode>().ToString());
                return stringBuilder.ToString();
            }
            // A second identifier that starts with neither "Family" nor "RecipeControls" falls
            // back to the base rendering.
            if (!identifierNameNode.ToString().StartsWith("RecipeControls", StringComparison.OrdinalIgnoreCase))
                return base.ToExpressionString();
            // Takes the first bracketed argument list at any depth and appends only the last
            // identifier, giving "RecipeControls" + A + ".Y".
            BracketedArgumentListNode argumentListNode = this.Flatten<ScriptNode>().OfType<BracketedArgumentListNode>().FirstOrDefault<BracketedArgumentListNode>();
            if (argumentListNode == null)
                return string.Empty;
            stringBuilder.Append("RecipeControls");
            stringBuilder.Append(argumentListNode.ToExpressionString());
            stringBuilder.Append(".");
            stringBuilder.Append(this.Flatten<ScriptNode>().OfType<IdentifierNameNode>().Last<IdentifierNameNode>().ToString());
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Returns the object side's indirect string when the node has exactly two children, and an
        /// empty string otherwise.
        /// </summary>
        public override string ToIndirectString()
        {
            return !(this.Children.Count != 2) ? this.Children.OfType<ScriptNode>().First<ScriptNode>().ToIndirectString() : string.Empty;
        }

        /// <summary>
        /// Array-indirect expressions reuse GetArrayIndirectSourceDictionary; all others are
        /// resolved through the binding and the target service.
        /// </summary>
        private IDictionary<string, object> CreateLuaDictionary()
        {
            return !BindingHelper.IsArrayIndirect(this.Expression) ? ExpressionHelper.GetLuaDictionaryforBindSource(this.BindingNode, this._targetService) : this.GetArrayIndirectSourceDictionary();
        }
    }
}
