/*
 * Holds one line of script as both a parsed node tree (`node`) and its C#-style text
 * (`statements`), and keeps the two in step. Building from a data dictionary or a script node goes
 * through `UpdateInternal`. That method rebuilds the text by formatting the node's text with
 * Roslyn. Setting `Statements` reparses the text into `node` through `NodeUpdate`. Saving wraps
 * the node's dictionary in the nested `Statements` layout that `UpdateInternal(IDictionary)` reads
 * back. `HasError`, `LuaStatements` and validation all read from the current node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Expressions;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Parsers;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Statements;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using System.Windows;

#pragma warning disable 1591, 4014

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    public class OneLineFreehandToken : AbstractActionToken
    {
        #region [Member]

        /// <summary>
        /// `LuaStatements` is computed from `node` and has no field of its own; the base class gets
        /// this list through `IgnoredUndoablePropertyNames`.
        /// </summary>
        private static readonly IReadOnlyList<string> ignoredUndoablePropertyNames
            = new List<string>
            {
                "LuaStatements",
            };

        private ScriptNode node;

        private IExpressionParser parser;

        private IPropertyObject rootObject;

        private ITargetService service;

        private string statements = string.Empty;

        #endregion

        #region [Constructor]

        public OneLineFreehandToken(ITargetService service, IPropertyObject rootObject, TokenNode parentNode,
            IDictionary<string, object> data)
            : base(parentNode, data)
        {
            Type = TokenTypes.OneLineFreehand;

            this.service = service;
            this.rootObject = rootObject;
            this.parser = ExpressionParser.CreateParser(false);

            this.UpdateInternal(data);
        }

        public OneLineFreehandToken(ITargetService service, IPropertyObject rootObject, TokenNode parentNode,
            ScriptNode node)
            : base(parentNode, node)
        {
            Type = TokenTypes.OneLineFreehand;

            this.service = service;
            this.rootObject = rootObject;
            this.parser = ExpressionParser.CreateParser(false);

            // Wraps the incoming node as the single child of a new `BlockNode` built with empty
            // data, and stores the wrapper as `node` before the text is built from it.
            var expressionStatementNode = new BlockNode(
                service, node.RootNode, new Dictionary<string, object>(), node.Parser);
            expressionStatementNode.AddChild(node);

            this.node = expressionStatementNode;
            this.UpdateInternal(this.node);
        }

        #endregion

        #region [property]

        /// <summary>
        /// True unless `node` is a valid `InvocationExpressionNode` and neither the edited text nor
        /// the generated script holds the "[undefined]" marker. A token made by `CreateDefault` has
        /// no node, so it always reports an error.
        /// </summary>
        public override bool HasError
        {
            get
            {
                var invocationNode = this.node as InvocationExpressionNode;
                if (invocationNode == null)
                {
                    return true;
                }

                if (!invocationNode.IsValidInvocation)
                {
                    return true;
                }

                if (this.Statements.Contains("[undefined]"))
                {
                    return true;
                }

                if (this.ToScript().Contains("[undefined]"))
                {
                    return true;
                }

                return false;
            }
        }

        public string LuaStatements
        {
            get
            {
                // Normalizes the node through the parser and then renders it as Lua starting at
                // indent level 0. Gives an empty string while no node exists.
                return this.node != null ? this.parser.Normalize(this.node).ToLuaString(0) : string.Empty;
            }
        }

        public override ScriptNode ScriptNode
        {
            get
            {
                return this.node;
            }
        }

        public string Statements
        {
            get
            {
                return this.statements;
            }

            set
            {
                // `SetProperty` returns true only when the value changed. Equal text therefore
                // skips the reparse and both notifications. `LuaStatements` is raised by hand
                // because it is derived from the new node.
                if (this.SetProperty(ref this.statements, value))
                {
                    this.NodeUpdate(this.statements);
                    OnPropertyChanged("LuaStatements");
                }
            }
        }

        protected override IReadOnlyList<string> IgnoredUndoablePropertyNames
        {
            get
            {
                return ignoredUndoablePropertyNames;
            }
        }

        #endregion

        /// <summary>
        /// Create a default OneLineFreehand.
        /// </summary>
        /// <param name="serviceObj">A target service.</param>
        /// <param name="rootObj">A root property object.</param>
        /// <param name="parentNode">A parent node.</param>
        /// <returns>The OneLineFreehand token.</returns>
        public static OneLineFreehandToken CreateDefault(
            ITargetService serviceObj, IPropertyObject rootObj, TokenNode parentNode)
        {
            // An empty dictionary has no "Statements" key, so `UpdateInternal` returns at once.
            // The token then starts with a null node and empty text.
            var data = new Dictionary<string, object>();
            return new OneLineFreehandToken(serviceObj, rootObj, parentNode, data);
        }

        #region [method]

        /// <summary>
        /// Reparses `states` into `node`. When both the old tree and the new text carry
        /// "[undefined]", it keeps the content of the old undefined arguments instead of losing it
        /// in a plain reparse.
        /// </summary>
        public void NodeUpdate(string states)
        {
            if (states == null || this.node == null)
            {
                this.node = this.parser.Parse(this.service, this.rootObject, states);
            }
            else
            {
                if (this.node.ToString()?.Contains("[undefined]") ?? false)
                {
                    if (states.Contains("[undefined]"))
                    {
                        // Deferred query that copies each old argument whose text contains the
                        // marker by reparsing its save dictionary. It runs in the loop below,
                        // while `node` still holds the old tree.
                        var undefinedArguments
                            = this.node.Flatten()
                                .OfType<ArgumentNode>()
                                .Where(x => x?.ToString()?.Contains("[undefined]") ?? false)
                                .Select(x => this.parser.Parse(this.service, this.rootObject, x.GetSaveDictionary()));
                        var newNode = this.parser.Parse(this.service, this.rootObject, states.Replace("[undefined]", string.Empty));
                        foreach (var item in undefinedArguments)
                        {
                            // Matches on text. An old argument "[undefined]x" pairs with a new
                            // argument whose text is "x". The new argument's first child is then
                            // swapped for the old one's.
                            var argumentNode = newNode.Flatten().OfType<ArgumentNode>().FirstOrDefault(x => $"[undefined]{x}" == item.ToString());
                            if (argumentNode != null && argumentNode.Children.Count > 0 && item.Children.Count > 0)
                            {
                                argumentNode.Children.RemoveAt(0);
                                argumentNode.Children.Add(item.Children[0]);
                            }
                        }

                        this.node = newNode;

                        return;
                    }
                }

                this.node = this.parser.Parse(this.service, this.rootObject, states);
            }

        }

        /// <summary>
        /// `string.Replace` throws `ArgumentNullException` for a null search string and
        /// `ArgumentException` for an empty one. Both leave the statements untouched.
        /// </summary>
        public void ReplaceStatements(string findingString, string replacedString)
        {
            string changedStatements;
            try
            {
                changedStatements = this.Statements.Replace(findingString, replacedString);
            }
            catch (ArgumentNullException)
            {
                return;
            }
            catch (ArgumentException)
            {
                return;
            }

            // Assigns only on an ordinal change, so the setter does not reparse for a no-op
            // replacement.
            if (string.CompareOrdinal(this.Statements, changedStatements) != 0)
            {
                this.Statements = changedStatements;
            }
        }

        public void UpdateStatements()
        {
            // Round-trips through the save dictionary, which rebuilds `node` and regenerates the
            // formatted text.
            this.UpdateInternal(this.GetSaveDictionary());
        }

        protected override IToken CloneInternal()
        {
            // The clone shares the service, root object and parent node. Its script is rebuilt
            // from the clone dictionary.
            return new OneLineFreehandToken(this.service, this.rootObject, this.ParentNode, GetCloneDictionary(false));
        }

        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            // With no node, only the type is written. Reloading that dictionary finds no
            // "Statements" key and leaves the node empty.
            dictionary.Add("Type", "OneLineFreehand");
            if (this.node == null)
            {
                return;
            }

            var expressionNode = this.node.GetSaveDictionary();
            var exp = new Dictionary<string, object>() { { "Type", "ExpressionStatement" }, { "Expression", new List<object>() { expressionNode } } };
            var blk = new Dictionary<string, object>() { { "Type", "Block" }, { "Expression", new List<object>() { exp } } };
            // Nests the data as `CompoundStatements` → `Block` → `ExpressionStatement` → node.
            // `UpdateInternal(IDictionary)` unwraps the outer "Statements" keys to reach the
            // `Block` dictionary.
            var cst = new Dictionary<string, object>() { { "Type", "CompoundStatements" }, { "Statements", blk } };
            dictionary.Add("Statements", cst);
        }

        protected override void ValidateInternal(ref IList<ErrorIdentifier> errors)
        {
            base.ValidateInternal(ref errors);
            if (this.HasError)
            {
                errors.Add(new ErrorIdentifier(ErrorLevels.Error, "TAB_FEEDBACKZONE_ERROR_LABEL", Array.Empty<object>()));
            }
        }

        private void UpdateInternal(IDictionary<string, object> data)
        {
            object value;
            if (!data.TryGetValue("Statements", out value))
            {
                return;
            }

            // The outer value must itself be a dictionary with a nested "Statements" entry.
            // Otherwise nothing is parsed.
            if ((value as IDictionary<string, object>)?.TryGetValue("Statements", out value) ?? false)
            {
                this.node = this.parser.Parse(this.service, this.rootObject, value as IDictionary<string, object>);
                this.UpdateInternal(this.node);
            }
        }

        private void UpdateInternal(ScriptNode scriptNode)
        {
            var intermediateNode = scriptNode as IntermediateNode;
            var st = string.Empty;
            if (intermediateNode != null)
            {
                // For a wrapper node, the text is the concatenation of its children's text with no
                // separator.
                st = intermediateNode.Children.OfType<ScriptNode>()
                    .Aggregate(string.Empty, (accum, x) => accum + x);
 
            }
            else
            {
                st = this.node.ToString();
            }
            
            // Marker-free text is reparsed into a fresh node. Text with the marker keeps the
            // current tree, stepping down to its first grandchild unless the node is an
            // invocation.
            if (!st.Contains("[undefined]"))
            {
                this.node = this.parser.Parse(this.service, this.rootObject, st);
            }
            else if (this.node.Children.Count > 0 && this.node.Children[0].Children.Count > 0)
            {
                var items = this.node.Children[0].Children[0];
                if (!(this.node is InvocationExpressionNode))
                {
                    this.node = items.As<ScriptNode>();
                }
            }

            if (this.node != null)
            {
                // Formats the text as a C# method body. For st "Foo(1);", the normalized block is
                // "{", "    Foo(1);", "}". Dropping the first and last lines and four indent
                // characters leaves "Foo(1);". Lines are joined without separators.
                var tree = Microsoft.CodeAnalysis.CSharp.CSharpSyntaxTree.ParseText("void Do() {\n @@@ }".Replace("@@@", st));
                var root = tree.GetRoot();

                // Writes the field directly, so neither `NodeUpdate` nor change notifications run
                // for the generated text.
                this.statements =
                    root.DescendantNodes().OfType<BlockSyntax>().First().NormalizeWhitespace().ToFullString();
                var resultArray = this.statements.Replace("\r\n", "\n").Split("\n".ToCharArray());
                var result = new StringBuilder();
                foreach (var item in resultArray.Skip(1).Take(resultArray.Count() - 2))
                {
                    result.Append(new string(item.Skip(4).ToArray()));
                }

                this.statements = result.ToString();
            }
            else
            {
                // With no node, the raw text goes through the property setter, which parses it via
                // `NodeUpdate`.
                this.Statements = st;
            }
        }
        #endregion
    }
}
