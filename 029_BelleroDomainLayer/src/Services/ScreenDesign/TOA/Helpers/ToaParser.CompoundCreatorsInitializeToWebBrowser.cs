/*
 * Builds token trees from parsed script nodes. Each Create method hangs a new TokenNode under the
 * given tokenNode and gives it a token built from that child node and rootNode. Several methods
 * then go into the root's first child, a block statement, and take its second ScriptNode child,
 * the compound statement holding the arguments. They pass chosen children of it to
 * ParseFromCompoundStatement, so the argument tokens nest under the new node. The reflective
 * helpers need every token type to have a constructor taking (TokenNode, ScriptNode).
 * GetNodeWithoutNamespace re-parses a node's text with the namespace removed.
 */
namespace Bellero.DomainLayer.Services.ScreenDesign.TOA.Helpers
{
    #region Usings
    using System;
    using System.Collections.Generic;
    using System.Data.SQLite;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Xml.Linq;
    using Bellero.DomainLayer.Helpers.ScreenDesign;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
    using Bellero.DomainLayer.Models.ScreenDesign.Expressions;
    using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Parsers;
    using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Statements;
    using Bellero.DomainLayer.Models.ScreenDesign.TOA;
    using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
    using Bellero.SharedInterfaces.Interfaces;
    using TOA;
    using Bellero.DomainLayer.Services.ScreenDesign;
    using Helpers;
    using Bellero.DomainLayer.Interface.Services;
    #endregion

    public static partial class ToaParser
    {
        private partial class CompoundStatementsHandler : AbstractParseHandler {

            /// <summary>
            /// Only the operator token is added here. No arguments are parsed beneath it, so the
            /// new child stays a leaf.
            /// </summary>
            private static void CreateInitializeVariable(ScriptNode rootNode, TokenNode tokenNode)
            {
                var childTokenNode = new TokenNode();
                tokenNode.AddChild(childTokenNode);
                childTokenNode.Token = new InitializeVariableOperatorToken(childTokenNode, rootNode);
            }

            /// <summary>
            /// Goes through CreateTokenWithChild, so each argument of the statement is parsed under
            /// the new token, unlike the CreateToken leaf cases that follow.
            /// </summary>
            private static void CreateLanguageChange(ScriptNode rootNode, TokenNode tokenNode)
            {
                CreateTokenWithChild<LanguageChangeOperatorToken>(rootNode, tokenNode);
            }

            private static void CreateLaunchApplication(ScriptNode rootNode, TokenNode tokenNode)
            {
                CreateToken<LaunchApplicationOperatorToken>(rootNode, tokenNode);
            }

            private static void CreateLaunchControlPanel(ScriptNode rootNode, TokenNode tokenNode)
            {
                CreateToken<LaunchControlPanelOperatorToken>(rootNode, tokenNode);
            }

            private static void CreateLogCustomMessage(ScriptNode rootNode, TokenNode tokenNode)
            {
                CreateTokenWithChild<LogCustomMessageOperatorToken>(rootNode, tokenNode);
            }

            private static void CreateMathExpression(ScriptNode rootNode, TokenNode tokenNode)
            {
                var childTokenNode = new TokenNode();
                tokenNode.AddChild(childTokenNode);
                childTokenNode.Token = new MathExpressionToken(childTokenNode, rootNode);

                // The whole rootNode is passed to ParseRootScriptNode rather than chosen argument
                // nodes, so the full expression is tokenised beneath the math token.
                ParseRootScriptNode(rootNode, childTokenNode);
            }

            private static void CreateOneLineFreehand(ScriptNode rootNode, TokenNode tokenNode)
            {
                var childTokenNode = new TokenNode();
                tokenNode.AddChild(childTokenNode);
                // This token alone also takes accessor and rootObject from the enclosing class
                // scope, on top of the two nodes the other tokens get.
                childTokenNode.Token = new OneLineFreehandToken(accessor, rootObject, childTokenNode, rootNode);
            }

            private static void CreateOperationResult(ScriptNode rootNode, TokenNode tokenNode)
            {
                var childTokenNode = new TokenNode();
                tokenNode.AddChild(childTokenNode);
                childTokenNode.Token = new OperationResultToken(childTokenNode, rootNode);

                var blockStatementNode = rootNode.Children.FirstOrDefault();
                // At least two children are needed, because the compound statement is read at
                // index 1 of the block.
                if (blockStatementNode == null || blockStatementNode.Children.Count <= 1) return;

                var compoundStatementScriptNode = blockStatementNode.Children.OfType<ScriptNode>().ElementAt(1);
                // Two arguments are needed: the first is parsed directly, and the second is
                // searched for an invocation.
                if (compoundStatementScriptNode.Children.Count <= 1) return;

                // The first child is parsed before the invocation, so its tokens come first under
                // childTokenNode.
                ParseFromCompoundStatement(compoundStatementScriptNode.Children[0] as ScriptNode, childTokenNode);
                // Matches on the runtime type name as a string, so renaming that node type
                // silently stops the match. Only the first invocation found among the descendants
                // is used.
                var item = compoundStatementScriptNode.Children[1].Descendants(x => x.Children.OfType<ScriptNode>()).FirstOrDefault(x => x.GetType().Name == "InvocationExpressionNode") as ScriptNode;

                if (item == null) return;
                // The invocation is wrapped in a fresh statement node with an empty dictionary,
                // reusing the invocation's resource, root and parser. ParseFromCompoundStatement
                // then treats it as a statement.
                var statementNode = new ExpressionStatementNode(item.ExternalResource, item.RootNode, new Dictionary<string, object>(), item.Parser);
                statementNode.AddChild(item);
                ParseFromCompoundStatement(statementNode, childTokenNode);
            }

            private static void CreatePhysicalLedOperator(ScriptNode rootNode, TokenNode tokenNode)
            {
                CreateToken<PhysicalLEDOperatorToken>(rootNode, tokenNode);
            }

            private static void CreatePictureDisplayChange(ScriptNode rootNode, TokenNode tokenNode)
            {
                CreateToken<PictureDisplayChangeOperatorToken>(rootNode, tokenNode);
            }

            private static void CreateRecipe(ScriptNode rootNode, TokenNode tokenNode) {
                var childTokenNode = new TokenNode();
                tokenNode.AddChild(childTokenNode);
                childTokenNode.Token = new RecipeOperatorToken(childTokenNode, rootNode);
            }

            private static void CreateRuntimeApp(ScriptNode rootNode, TokenNode tokenNode) {
                var childTokenNode = new TokenNode();
                tokenNode.AddChild(childTokenNode);
                childTokenNode.Token = new RuntimeApplicationOperatorToken(childTokenNode, rootNode);
            }

            private static void CreateScreenChange(ScriptNode rootNode, TokenNode tokenNode)
            {
                var childTokenNode = new TokenNode();
                tokenNode.AddChild(childTokenNode);
                childTokenNode.Token = new ScreenChangeOperatorToken(childTokenNode, rootNode);

                // Unlike the other walkers, this walks every ScriptNode child of the root's first
                // ScriptNode child directly, not the second child of a block.
                foreach (var item in rootNode.Children.OfType<ScriptNode>().FirstOrDefault().Children.OfType<ScriptNode>())
                {
                    ParseFromCompoundStatement(item, childTokenNode);
                }
            }

            private static void CreateSecurity(ScriptNode rootNode, TokenNode tokenNode) {
                var childTokenNode = new TokenNode();
                tokenNode.AddChild(childTokenNode);
                childTokenNode.Token = new SecurityOperatorToken(childTokenNode, rootNode);
            }

            private static void CreateSelfDownload(ScriptNode rootNode, TokenNode tokenNode) {
                var childTokenNode = new TokenNode();
                tokenNode.AddChild(childTokenNode);
                childTokenNode.Token = new SelfDownloadToken(childTokenNode, rootNode);

                var blockStatementNode = rootNode.Children.FirstOrDefault();
                if (blockStatementNode == null || blockStatementNode.Children.Count <= 1) return;

                var compoundStatementScriptNode = blockStatementNode.Children.OfType<ScriptNode>().ElementAt(1);
                // At least four children are needed. For example, with five arguments, the loop
                // below parses only indexes 0 to 3, in order, and the fifth is ignored.
                if (compoundStatementScriptNode.Children.Count <= 3) return;

                for (var i = 0; i < 4; i++)
                {
                    ParseFromCompoundStatement(compoundStatementScriptNode.Children.OfType<ScriptNode>().ElementAt(i), childTokenNode);
                }
            }

            private static void CreateSlideFrameChange(ScriptNode rootNode, TokenNode tokenNode)
            {
                CreateToken<SlideFrameChangeOperatorToken>(rootNode, tokenNode);
            }

            private static void CreateStringAssignment(ScriptNode rootNode, TokenNode tokenNode)
            {
                CreateTokenWithChild<StringAssignmentOperatorToken>(rootNode, tokenNode);
            }

            /// <summary>
            /// Creates a leaf token by reflection. The type must have a public (TokenNode,
            /// ScriptNode) constructor, or Activator throws. Because of the 'as' cast, a type that
            /// is not an IToken leaves Token null.
            /// </summary>
            private static void CreateToken<T>(ScriptNode rootNode, TokenNode tokenNode)
            {
                var childTokenNode = new TokenNode();
                tokenNode.AddChild(childTokenNode);
                childTokenNode.Token = Activator.CreateInstance(typeof(T), new object[] { childTokenNode, rootNode }) as IToken;
            }
            /// <summary>
            /// Same as CreateToken, but it returns the new node, and the hard cast throws
            /// InvalidCastException for a type that is not an IToken, instead of storing null.
            /// </summary>
            private static TokenNode CreateTokenNode<T>(ScriptNode rootNode, TokenNode tokenNode)
            {
                var childTokenNode = new TokenNode();
                tokenNode.AddChild(childTokenNode);
                childTokenNode.Token = (IToken)Activator.CreateInstance(typeof(T), new object[] { childTokenNode, rootNode });
                return childTokenNode;
            }

            private static void CreateTokenWithChild<T>(ScriptNode rootNode, TokenNode tokenNode)
            {
                var childTokenNode = CreateTokenNode<T>(rootNode, tokenNode);
                // The token is attached before this check, so when the root's children fail
                // IsValidChildrenCount the operator still appears, just without argument tokens.
                if (!IsValidChildrenCount(rootNode)) return;
                var blockStatementNode = rootNode.Children.OfType<ScriptNode>().FirstOrDefault();
                // Index 1 of the block's ScriptNode children is the compound statement. Each of
                // its ScriptNode children is parsed in order, so tokens keep the argument order.
                var compoundStatementScriptNode = blockStatementNode?.Children.OfType<ScriptNode>().ElementAt(1);

                foreach (var item in compoundStatementScriptNode.Children.OfType<ScriptNode>())
                {
                    ParseFromCompoundStatement(item, childTokenNode);
                }
            }

            private static void CreateTrendGraph(ScriptNode rootNode, TokenNode tokenNode) {
                var childTokenNode = new TokenNode();
                tokenNode.AddChild(childTokenNode);
                childTokenNode.Token = new TrendGraphOperatorToken(childTokenNode, rootNode);
            }

            private static void CreateWebBrowserChange(ScriptNode rootNode, TokenNode tokenNode)
            {
                CreateToken<WebBrowserOperatorToken>(rootNode, tokenNode);
            }

            private static ScriptNode GetNodeWithoutNamespace(ScriptNode node, ITargetService service, IPropertyObject rootObject)
            {
                // The != false test is true when node is null, when its text is null, or when the
                // text contains "[undefined]". In those cases the input is returned unchanged.
                if (node?.ToString()?.Contains("[undefined]") != false)
                    return node;
                var nameWithoutNamespace = TOAHelper.GetNameWithoutNamespace(node);
                // The result is a new node from a fresh parser, not the original node, so any
                // state held on the input node is not carried over.
                return ExpressionParser.CreateParser(false).Parse(service, rootObject, nameWithoutNamespace);
            }
        }
    }
}
