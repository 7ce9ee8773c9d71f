/*
 * Migrates a word operation element into a token. After the interlock migration, the element's
 * properties decide a kind. Cursor-position and move-time cases go whole to TrendOperation. Every
 * other kind becomes an assignment operator token: the operator comes from Operation, the overflow
 * mode from Wrap, and the value from either a parsed expression or a value token.
 */
using System;
using System.Linq;
using System.Xml.XPath;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Bellero.DomainLayer.Services.ScreenDesign.TOA.Factories;
using Bellero.LanreLix.Interfaces.V30;
using TokenTypes = Bellero.DomainLayer.Interface.TokenTypes;


namespace Bellero.LanreLix.Classes.V30.TOA.Operations
{
    internal class WordOperation : BaseOperation, IMigrateOperation
    {
        public TokenNode Migrate(XPathNavigator operationNavigator, ITokenCreateInformation tokenCreateInformation,
            out TokenNode conditionalToken)
        {
            MigrateInterlock(operationNavigator, tokenCreateInformation, out conditionalToken);
            // Only TrendMode changes the path; ObjectPropertyChange, VariablePropertyChange,
            // VariableValueChangeInteger and TargetPropertyChange all reach MigateOtherTypes
            // alike.
            var actualOperationType = GetActualOperationType(operationNavigator);
            // TrendOperation.Migrate must assign its out parameter, so the caller receives its
            // conditionalToken rather than the one from MigrateInterlock above.
            if (actualOperationType == "TrendMode")
                return new TrendOperation().Migrate(operationNavigator, tokenCreateInformation, out conditionalToken);
            return MigateOtherTypes(operationNavigator, tokenCreateInformation);
        }

        /// <summary>
        /// Checks run in order and the first match wins. A VariableType of one of three names is
        /// returned as is. Then &amp;&amp; binds tighter than ||, so TrendMode needs Field
        /// "Cursor.Position" with ObjectType CursorPositionNew or CursorPositionPast, or Field
        /// "MoveTime" with MovePastTime or MoveNewTime. Next, TargetType "Target" gives
        /// TargetPropertyChange, and anything else is ObjectPropertyChange. Example: VariableType
        /// "VariablePropertyChange" with Field "MoveTime" still returns VariablePropertyChange.
        /// </summary>
        private string GetActualOperationType(XPathNavigator opeNavigator)
        {
            if (new[] { "ObjectPropertyChange", "VariablePropertyChange", "VariableValueChangeInteger" }.Any(
                    x => opeNavigator.GetStringValueFromProperty("VariableType") == x))
                return opeNavigator.GetStringValueFromProperty("VariableType");

            if (opeNavigator.GetStringValueFromProperty("Field") == "Cursor.Position" && new[] { "CursorPositionNew", "CursorPositionPast" }.Any(
                    x => opeNavigator.GetStringValueFromProperty("ObjectType") == x)
                    || opeNavigator.GetStringValueFromProperty("Field") == "MoveTime" && new[] { "MovePastTime", "MoveNewTime" }.Any(
                        x => opeNavigator.GetStringValueFromProperty("ObjectType") == x))
                return "TrendMode";

            if (opeNavigator.GetStringValueFromProperty("TargetType") == "Target")
                return "TargetPropertyChange";

            return "ObjectPropertyChange";
        }

        /// <summary>
        /// Matching ignores case; any unknown name, including "Expression", maps to Set
        /// instead of throwing.
        /// </summary>
        private OperatorNames GetIntegerOperatorType(string operation)
        {
            switch (operation.ToLower())
            {
                case "add":
                    return OperatorNames.AddTo;
                case "subtract":
                    return OperatorNames.SubTo;
                case "multiplication":
                    return OperatorNames.MulTo;
                case "division":
                    return OperatorNames.DivTo;
                case "and":
                    return OperatorNames.AndTo;
                case "or":
                    return OperatorNames.OrTo;
                case "xor":
                    return OperatorNames.XorTo;
                case "nand":
                    return OperatorNames.NandTo;
                case "nor":
                    return OperatorNames.NorTo;
                default:
                    return OperatorNames.Set;
            }
        }

        /// <summary>
        /// Fills the factory's assignment token: operator, overflow mode, then the variable in
        /// child slot 0 and the value in slot 1. Each slot is filled only when both the new token
        /// and the slot exist.
        /// </summary>
        private TokenNode MigateOtherTypes(XPathNavigator operationNavigator,
            ITokenCreateInformation tokenCreateInformation)
        {
            var assignmentOperatorToken = TokenFactory.Create(TokenTypes.AssignmentOperator, tokenCreateInformation);
            var assignmentOperator = (AssignmentOperatorToken)assignmentOperatorToken.Token;
            assignmentOperator.SelectedOperatorName =
                GetIntegerOperatorType(operationNavigator.GetStringValueFromProperty("Operation"));
            // Wrap true lets the value loop on overflow; false or missing stops it at the
            // limit.
            assignmentOperator.SelectedWhenOver = operationNavigator.GetBooleanValueFromProperty("Wrap")
                ? WhenOver.Loop
                : WhenOver.Stop;


            var variableToken = ValueTokenHelper.CreateTokenNode(operationNavigator, tokenCreateInformation);
            // This check is case sensitive while GetIntegerOperatorType is not: "Expression" gives
            // Set and an expression token built from the Expression property, while "expression"
            // also gives Set but takes the value token path.
            var value = operationNavigator.GetStringValueFromProperty("Operation") == "Expression"
                ? ExpressionTokenHelper.CreateExpressionTokenNode(
                    operationNavigator.GetStringValueFromProperty("Expression"), tokenCreateInformation)
                : ValueTokenHelper.CreateTokenNode(operationNavigator, tokenCreateInformation, true);

            if (variableToken != null &&
                assignmentOperatorToken.Children.ElementAtOrDefault(0) != null)
                assignmentOperatorToken.Children[0] = variableToken;
            if (value != null &&
                        assignmentOperatorToken.Children.ElementAtOrDefault(1) != null)
                assignmentOperatorToken.Children[1] = value;

            return assignmentOperatorToken;
        }
    }
}
