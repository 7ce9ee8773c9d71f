/*
 * Helpers of CompoundStatementsHandler that turn one parsed script statement into an operator
 * token under a token tree. Most Create methods follow one pattern: make a fresh TokenNode, attach
 * it to the given tokenNode, then build the operator token from that attached child and the script
 * root. Some operators stop there, while others keep parsing part of the script tree into the
 * child through ParseRootNode, ParseRootScriptNode or ParseFromCompoundStatement. The alarm-group,
 * data-logging, export-log-data and external-device tokens also receive the handler's shared
 * static accessor.
 */
using System.Linq;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Bellero.DomainLayer.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Services.ScreenDesign.TOA.Factories;

namespace Bellero.DomainLayer.Services.ScreenDesign.TOA.Helpers
{
    public static partial class ToaParser
    {
        #region private classes

        private partial class CompoundStatementsHandler : AbstractParseHandler
        {
            /// <summary>
            /// Pads node.Children with empty TokenNodes until it holds at least count entries. Each
            /// added child raises Count to the next index, so the loop fills every gap; with one
            /// child and count 3, indexes 1 and 2 each add a child, giving 3. Nodes already at or
            /// above count are left unchanged.
            /// </summary>
            private static void ChechChildren(TokenNode node, int count)
            {
                for (var index = 0; index < count; index++)
                {
                    if (node.Children.Count == index)
                        node.AddChild(new TokenNode());
                }
            }

            private static void CreateAlarmGroup(ScriptNode rootNode, TokenNode tokenNode)
            {
                // The child is attached before its token is built, so the token constructor
                // receives a node that already sits in the tree.
                var childNode = new TokenNode();
                tokenNode.AddChild(childNode);
                childNode.Token = new AlarmGroupOperatorToken(accessor, childNode, rootNode);
            }

            private static void CreateAlarmSummary(ScriptNode rootNode, TokenNode tokenNode)
            {
                var childNode = new TokenNode();
                tokenNode.AddChild(childNode);
                childNode.Token = new AlarmSummaryOperatorToken(childNode, rootNode);
            }

            /// <summary>
            /// After the array token is set, the whole root is parsed again, with the parsed
            /// content placed under the array's child node.
            /// </summary>
            private static void CreateArray(ScriptNode rootNode, TokenNode tokenNode)
            {
                var childNode = new TokenNode();
                tokenNode.AddChild(childNode);
                childNode.Token = new ArrayOperatorToken(childNode, rootNode);
                ParseRootNode(rootNode, childNode);
            }

            private static void CreateAssignment(ScriptNode rootNode, TokenNode tokenNode)
            {
                var childNode = new TokenNode();
                tokenNode.AddChild(childNode);
                childNode.Token = new AssignmentOperatorToken(childNode, rootNode);
                ParseRootNode(rootNode, childNode);
            }

            private static void CreateBeep(ScriptNode rootNode, TokenNode tokenNode)
            {
                var childNode = new TokenNode();
                tokenNode.AddChild(childNode);
                childNode.Token = new BeepOperatorToken(childNode, rootNode);
            }

            /// <summary>
            /// Unlike CreateArray and CreateAssignment, this continues through ParseRootScriptNode
            /// rather than ParseRootNode.
            /// </summary>
            private static void CreateBinaryOperation(ScriptNode rootNode, TokenNode tokenNode)
            {
                var childNode = new TokenNode();
                tokenNode.AddChild(childNode);
                childNode.Token = new BinaryOperatorToken(childNode, rootNode);
                ParseRootScriptNode(rootNode, childNode);
            }

            private static void CreateBlink(ScriptNode rootNode, TokenNode tokenNode)
            {
                var childNode = new TokenNode();
                tokenNode.AddChild(childNode);
                childNode.Token = new BlinkOperatorToken(childNode, rootNode);
                // Parsing starts from a fixed position: the root's first child, that child's
                // second child, then its first child. A tree without this shape throws at First()
                // or at the index access.
                ParseFromCompoundStatement(rootNode
                        .Children.First().As<ScriptNode>().Children[1].Children[0].As<ScriptNode>()
                        , childNode);
            }

            private static void CreateBlockTrend(ScriptNode rootNode, TokenNode tokenNode)
            {
                var childNode = new TokenNode();
                tokenNode.AddChild(childNode);
                childNode.Token = new BlockTrendOperatorToken(childNode, rootNode);
            }

            private static void CreateBoolAssignment(ScriptNode rootNode, TokenNode tokenNode)
            {
                // Same construction as the other operators, routed through the generic
                // CreateTokenWithChild helper.
                CreateTokenWithChild<BoolAssignmentOperatorToken>(rootNode, tokenNode);
            }

            private static void CreateCancel(ScriptNode rootNode, TokenNode tokenNode)
            {
                var childNode = new TokenNode();
                tokenNode.AddChild(childNode);
                childNode.Token = new CancelOperatorToken(childNode, rootNode);
            }

            private static void CreateCancelBlink(ScriptNode rootNode, TokenNode tokenNode)
            {
                var childNode = new TokenNode();
                tokenNode.AddChild(childNode);
                childNode.Token = new CancelBlinkOperatorToken(childNode, rootNode);
                // Uses the same fixed path into the tree as CreateBlink.
                ParseFromCompoundStatement(rootNode
                      .Children.First().As<ScriptNode>().Children[1].Children[0].As<ScriptNode>()
                      , childNode);
            }

            private static void CreateClearOperationLog(ScriptNode rootNode, TokenNode tokenNode)
            {
                CreateToken<ClearOperationLogOperatorToken>(rootNode, tokenNode);
            }

            private static void CreateConstant(ScriptNode rootNode, TokenNode tokenNode)
            {
                var childNode = new TokenNode();
                tokenNode.AddChild(childNode);
                childNode.Token = new ConstantToken(childNode, rootNode);
            }

            private static void CreateContentChange(ScriptNode rootNode, TokenNode tokenNode)
            {
                var childNode = new TokenNode();
                tokenNode.AddChild(childNode);
                childNode.Token = new ContentChangeOperatorToken(childNode, rootNode);

                // Each ScriptNode child of the root's first ScriptNode child is parsed in order
                // into the same token child. A root with no ScriptNode child leaves FirstOrDefault
                // null, and reading Children from it throws.
                foreach (var node in rootNode.Children.OfType<ScriptNode>().
                    FirstOrDefault().Children.OfType<ScriptNode>())
                {
                    ParseFromCompoundStatement(node, childNode);
                }
            }

            private static void CreateDataDisplay(ScriptNode rootNode, TokenNode tokenNode)
            {
                CreateToken<DataDisplayInputModeChangeOperatorToken>(rootNode, tokenNode);
            }

            private static void CreateDataLogging(ScriptNode rootNode, TokenNode tokenNode)
            {
                var childNode = new TokenNode();
                tokenNode.AddChild(childNode);
                childNode.Token = new DataLoggingOperatorToken(accessor, childNode, rootNode);
            }

            private static void CreateDebugPrint(ScriptNode rootNode, TokenNode tokenNode)
            {
                var childNode = new TokenNode();
                tokenNode.AddChild(childNode);
                childNode.Token = new DebugPrintOperatorToken(childNode, rootNode);
                // Walks the root's first ScriptNode child the same way as CreateContentChange, so
                // argument order is kept under the debug-print node.
                foreach (var node in rootNode.Children.OfType<ScriptNode>().
                   FirstOrDefault().Children.OfType<ScriptNode>())
                {
                    ParseFromCompoundStatement(node, childNode);
                }
            }

            private static void CreateDelay(ScriptNode rootNode, TokenNode tokenNode)
            {
                CreateDelayTokenWithChild<DelayOperatorToken>(rootNode, tokenNode);
            }

            /// <summary>
            /// Creates the token node through CreateTokenNode&lt;T&gt;, then descends only when
            /// IsValidChildrenCount accepts the root. The path is: the root's first ScriptNode
            /// child, its second ScriptNode child, then three successive first ScriptNode children.
            /// The innermost node is handed to ParseFromCompoundStatement.
            /// </summary>
            private static void CreateDelayTokenWithChild<T>(ScriptNode rootNode, TokenNode tokenNode)
            {
                var childNode = CreateTokenNode<T>(rootNode, tokenNode);
                if (IsValidChildrenCount(rootNode))
                {
                    var firstChild = rootNode.Children.OfType<ScriptNode>().FirstOrDefault();
                    // ElementAt(1) picks the second ScriptNode and throws if fewer than two exist.
                    var fourthChild = firstChild?.Children.OfType<ScriptNode>().ElementAt(1);
                    var firstGrandChild = fourthChild.Children.OfType<ScriptNode>().FirstOrDefault();
                    var secondGrandChild = firstGrandChild?.Children.OfType<ScriptNode>().FirstOrDefault();
                    // Null checks let a missing first child carry null forward to
                    // ParseFromCompoundStatement instead of throwing here.
                    var firstGrandGrandChild = secondGrandChild?.Children.OfType<ScriptNode>().FirstOrDefault();
                    ParseFromCompoundStatement(firstGrandGrandChild, childNode);
                }
            }

            private static void CreateDriverTalviza(ScriptNode rootNode, TokenNode tokenNode)
            {
                // Only builds the token through CreateToken<T>; no further parsing is started from
                // this method.
                CreateToken<DriverTalvizaOperatorToken>(rootNode, tokenNode);
            }

            private static void CreateExportLogData(ScriptNode rootNode, TokenNode tokenNode)
            {
                var childNode = new TokenNode();
                tokenNode.AddChild(childNode);
                // Export-log-data tokens receive the shared accessor as their first argument, the
                // same as alarm-group and data-logging tokens.
                childNode.Token = new ExportLogDataOperatorToken(accessor, childNode, rootNode);
            }

            private static void CreateExportOperationLog(ScriptNode rootNode, TokenNode tokenNode)
            {
                var childNode = new TokenNode();
                tokenNode.AddChild(childNode);
                childNode.Token = new ExportOperationLogOperatorToken(childNode, rootNode);
            }

            private static void CreateExternalDevice(ScriptNode rootNode, TokenNode tokenNode)
            {
                var childNode = new TokenNode();
                tokenNode.AddChild(childNode);
                // The accessor is passed last here, not first as in the other accessor-taking
                // tokens.
                childNode.Token = new ExternalDeviceOperatorToken(childNode, rootNode, accessor);
            }
        }
        #endregion
    }
}
