/*
 * Represents one declared variable: its name plus an optional initializer held as the first child
 * node. The name comes either from the LocalVariableName entry of saved data or from the first
 * token of the syntax node. GetSaveDictionaryInternal writes the name back under that same key, so
 * saving and reloading keep it. Each text form joins the name with the first child's matching
 * text.
 */
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Services;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.CodeAnalysis;

namespace Bellero.DomainLayer.Models.ScreenDesign.Expressions.Statements
{
    internal class VariableDeclaratorNode : IntermediateNode
    {
        public VariableDeclaratorNode(ITargetService service, IPropertyObject rootNode, IDictionary<string, object> data, IExpressionParser parser) : base(service, rootNode, data, parser)
        {
            object storedName;
            // If the entry is absent, localVarName stays null and the text forms print only the
            // initializer part.
            if ((data.TryGetValue("LocalVariableName", out storedName)))
            {
                this.localVarName = storedName.ToString();
            }
        }

        public VariableDeclaratorNode(ITargetService service, IPropertyObject rootNode, SyntaxNode node, IExpressionParser parser) : base(service, rootNode, node, parser, true)
        {
            // For a node with no child tokens FirstOrDefault yields a default SyntaxToken, whose
            // text is empty, so the name becomes an empty string.
            SyntaxToken nameTok = node.ChildTokens().FirstOrDefault();
            this.localVarName = nameTok.ToString();
        }

        private string localVarName;

        public override string ToLuaString(int tabCount)
        {
            TreeNodeBase<ScriptNode> child = Children.FirstOrDefault();
            string inits = string.Empty;
            if(child != null)
            {
                inits = child.As<ScriptNode>().ToLuaString(0);
            }
            // The Lua form inserts no space, unlike the normalized and ToString forms, so any
            // spacing must come from the child's Lua text.
            return localVarName + inits;
        }

        public override string ToNormalizedString()
        {
            TreeNodeBase<ScriptNode> child = Children.FirstOrDefault();
            string inits = string.Empty;
            if (child != null)
            {
                inits = " "+ child.As<ScriptNode>().ToNormalizedString();
            }
            return localVarName + inits;
        }

        protected override IDictionary<string, object> GetSaveDictionaryInternal(IDictionary<string, object> data)
        {
            // The base entries are written first, and the name is added afterwards into the same
            // dictionary.
            base.GetSaveDictionaryInternal(data);
            data["LocalVariableName"] = localVarName;
            return data;
        }

        protected override string ToStringInternal()
        {
            TreeNodeBase<ScriptNode> child = Children.FirstOrDefault();
            string inits = string.Empty;
            if (child != null)
            {
                inits = " " + child.As<ScriptNode>().ToString();
            }
            return localVarName + inits;
        }
    }
}
