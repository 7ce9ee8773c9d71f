/*
 * Builds a string assignment operator token from an operation element, with the variable token in
 * its first child slot and the value token in its second. Interlock migration comes first. The
 * operator name is read only after at least one of the two value tokens exists.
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
    internal class StringOperation : BaseOperation, IMigrateOperation
    {
        public TokenNode Migrate(XPathNavigator operationNavigator, ITokenCreateInformation tokenCreateInformation,
            out TokenNode conditionalToken)
        {
            MigrateInterlock(operationNavigator, tokenCreateInformation, out conditionalToken);
            var variableToken = ValueTokenHelper.CreateTokenNode(operationNavigator, tokenCreateInformation);
            // Passing true asks the helper for the value side, the same pattern ArrayOperation
            // uses for its source token.
            var valueToken = ValueTokenHelper.CreateTokenNode(operationNavigator, tokenCreateInformation, true);

            // With neither token there is nothing to assign, so null is returned before Operation
            // is parsed; an empty or unknown Operation throws only when a token exists.
            if (variableToken == null && valueToken == null)
                return null;

            var stringOperatorToken = TokenFactory.Create(TokenTypes.StringAssignmentOperator,
                tokenCreateInformation);
            var stringOperator =
                (StringAssignmentOperatorToken)stringOperatorToken.Token;

            stringOperator.SelectedOperatorName =
                GetStringOperatorType(operationNavigator.GetStringValueFromProperty("Operation"));

            // Each slot is filled only when the factory created it and the helper returned a
            // token; otherwise the factory's default child stays.
            if (variableToken != null &&
                stringOperatorToken.Children.ElementAtOrDefault(0) != null)
                stringOperatorToken.Children[0] = variableToken;
            if (valueToken != null &&
                        stringOperatorToken.Children.ElementAtOrDefault(1) != null)
                stringOperatorToken.Children[1] = valueToken;

            return stringOperatorToken;
        }

        /// <summary>
        /// Case insensitive; "AddTo" and "Concatenation" both mean concatenation (AddTo). Empty throws
        /// ArgumentNullException, unknown throws InvalidOperationException.
        /// </summary>
        private OperatorNames GetStringOperatorType(string operation)
        {
            if (string.IsNullOrEmpty(operation))
                throw new ArgumentNullException("operation");

            switch (operation.ToLower())
            {
                case "addto":
                case "concatenation":
                    return OperatorNames.AddTo;
                case "set":
                    return OperatorNames.Set;
                default:
                    throw new InvalidOperationException("Invalid operation type");
            }

        }
    }
}
