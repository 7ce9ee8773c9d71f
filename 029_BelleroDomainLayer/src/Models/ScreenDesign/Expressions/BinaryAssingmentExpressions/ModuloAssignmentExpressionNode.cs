/*
 * Defines the %= node. Its dictionaries come unchanged from the base builders, with modValue as
 * the name. Its Lua text is written here rather than by the parser: the target is first checked to
 * be rooted at an identifier and then written as a plain Lua modulo assignment.
 */
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.BinaryExpressions;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Names;
using Bellero.DomainLayer.Services.ScreenDesign;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.ScreenDesign.Expressions.BinaryAssingmentExpressions
{
    internal class ModuloAssignmentExpressionNode : BinaryAssignmentOperatorExpression
    {
        public ModuloAssignmentExpressionNode(ITargetService service, IPropertyObject rootNode, IDictionary<string, object> data, IExpressionParser parser) : base(service, rootNode, data, parser)
        {
        }
        public ModuloAssignmentExpressionNode(ITargetService service, IPropertyObject rootNode, Microsoft.CodeAnalysis.SyntaxNode node, IExpressionParser parser) : base(service, rootNode, node, parser)
        {
        }
        /// <summary>
        /// ModTo replaces the base class's choice between SetStringAction and SetFieldAction.
        /// </summary>
        protected override string FunctionName
        {
            get
            {
                return "ModTo";
            }
        }
        protected override string OperationName
        {
            get
            {
                return "modValue";
            }
        }

        public override string Operator
        {
            get
            {
                return "%=";
            }
        }

        /// <summary>
        /// For a left operand a.b and the value 5, the walk ends on identifier a and the result is
        /// "a.b = a.b%5". Each side comes from its own child's ToLuaString(0).
        /// </summary>
        public override string ToLuaString(int tabCount)
        {
            var rightNode = this.Children.First().As<ScriptNode>();
            // Each member access is replaced by its first child to reach the root identifier;
            // the full target is still used when emitting the assignment.
            while (rightNode is SimpleMemberAccessExpressionNode && rightNode.Children != null && rightNode.Children.Any())
            {
                rightNode = rightNode.Children.First().As<ScriptNode>();
            }

            // A target whose root is not an IdentifierNameNode produces an empty string instead of
            // Lua text.
            if (!(rightNode is IdentifierNameNode identifierNameNode))
            {
                return string.Empty;
            }

            var variableName = this.Children.Skip(1).First().As<ScriptNode>().ToLuaString(0);
            var targetName = this.Children.First().As<ScriptNode>().ToLuaString(0);
            return $"{targetName} = {targetName}%{variableName}";
        }
    }
}
