/*
 * Builds an If or If/Else token tree for a conditional operation read from XML. The condition text
 * is normalized and turned into an expression token, and each child operation is turned into a
 * token through the operations factory and appended to the Then or Else body. The token layout
 * relies on fixed child slots: index 1 holds the condition, index 2 the Then body and index 3 the
 * Else body, which only the If/Else token has. For a nested conditional, the factory may hand back
 * a separate interlock If token that wraps the operation's token.
 */
using System;
using System.Linq;
using System.Xml.XPath;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Services.ScreenDesign.TOA.Factories;
using Bellero.LanreLix.Interfaces.V30;

namespace Bellero.LanreLix.Classes.V30.TOA
{
    internal static class LogicTokenHelper
    {

        /// <summary>
        /// 比較条件logicTokenの作成
        /// </summary>
        /// <param name="condition"></param>
        /// <param name="tokenCreateInformation"></param>
        /// <returns></returns>
        public static TokenNode CreateComparisonConditionLogicToken(string condition, ITokenCreateInformation tokenCreateInformation)
        {
            // The caller converts the condition before calling, so this method does no syntax
            // conversion of its own.
            return ExpressionTokenHelper.CreateExpressionTokenNode(condition, tokenCreateInformation);
        }
        /// <summary>
        /// 条件操作Tokenの生成
        /// </summary>
        /// <param name="navigator"></param>
        /// <param name="operationsFactory"></param>
        ///<param name="tokenCreateInformation"></param>
        /// <returns></returns>
        public static TokenNode CreateConditionalOperation(XPathNavigator navigator, IMigrateOperationsFactory operationsFactory, ITokenCreateInformation tokenCreateInformation)
        {
            var okOperationNode = navigator.SelectNode("{ExpressionEvaluationResult}/Operations");
            var elseOperationNode = navigator.SelectNode("{Else}/Operations");

            // Double quotes are removed anywhere in the If property text, not only at its ends,
            // before the condition is converted.
            var condition = navigator.GetStringValueFromProperty("{If}").Replace("\"", "");
            // Only the presence of an Else Operations element picks the token shape, so an Else
            // block with no operation children still yields an If/Else token with an empty Else
            // body.
            var logicToken = elseOperationNode == null
                ? TokenFactory.CreateIfToken(tokenCreateInformation)
                : TokenFactory.CreateIfElseToken(tokenCreateInformation);
            // The condition is first converted to the newer expression syntax, then a leading
            // "[Undefined]" marker is removed, compared without regard to case, before the
            // expression token is built.
            var conditionToken = CreateComparisonConditionLogicToken(Utility.Convertv24ExpressionTov30(condition).RemoveIfStartsWith("[Undefined]", StringComparison.InvariantCultureIgnoreCase), tokenCreateInformation);
            // When no condition token is produced, slot 1 keeps whatever the token factory put
            // there, and the If token is still returned.
            if (conditionToken != null)
            {
                logicToken.Children[1] = conditionToken;
                // The slot is overwritten by index rather than added as a child, so the back link
                // to the If token is set here explicitly.
                conditionToken.Parent = logicToken;
            }
            // Then-body slot; converted operations are appended to it in the order they are read.
            var thenTokens = logicToken.Children[2];

            // Then
            if (okOperationNode != null)
            {
                // The XPath union returns plain and conditional operations together in document
                // order, so their order in the body matches the source.
                var operationNodes = okOperationNode.Select("Operation|ConditionalOperation");

                if (operationNodes != null)
                {
                    foreach (XPathNavigator child in operationNodes)
                    {
                        TokenNode interlockConditionalToken;
                        // A nested conditional can return a separate interlock If token. Its body
                        // receives the operation node, and the interlock token is added here in
                        // its place.
                        var operationBody = operationsFactory.GetOperationToken(child, tokenCreateInformation.CurrentScreen, out interlockConditionalToken);
                        // Operations the factory does not recognize, or maps to no migration, come
                        // back null and are left out of the body.
                        if (operationBody != null)
                        {
                            if (interlockConditionalToken != null)
                            {
                                // ConditionalOperationの結果をインタロックしていたことに対応したIfTokenの生成（Ifのbodyにはアイテムコピーしかなく何もせず、Endの前に挿入する）
                                interlockConditionalToken.Children[2].AddChild(operationBody);
                                thenTokens.AddChild(interlockConditionalToken);
                            }
                            else
                            {
                                thenTokens.AddChild(operationBody);
                            }
                        }
                    }
                }
            }

            // Else
            if (elseOperationNode != null && logicToken.Children.Count > 3)
            {
                var elseTokens = logicToken.Children[3];

                // Same handling as the Then branch: each child is converted by the factory, null
                // results are dropped and an interlock token takes the place of its body.
                var operationNodes = elseOperationNode.Select("Operation|ConditionalOperation");
                foreach (XPathNavigator child in operationNodes)
                {
                    TokenNode interlockConditionalToken;
                    var operationBody = operationsFactory.GetOperationToken(child, tokenCreateInformation.CurrentScreen, out interlockConditionalToken);
                    if (operationBody != null)
                    {
                        if (interlockConditionalToken != null)
                        {
                            // ConditionalOperationの結果をインタロックしていたことに対応したIfTokenの生成（Ifのbodyにはアイテムコピーしかなく何もせず、Endの前に挿入する）
                            interlockConditionalToken.Children[2].AddChild(operationBody);
                            elseTokens.AddChild(interlockConditionalToken);
                        }
                        else
                        {
                            elseTokens.AddChild(operationBody);
                        }
                    }
                }
            }

            // The token is returned even when both bodies end up empty.
            return logicToken;
        }
    }
}
