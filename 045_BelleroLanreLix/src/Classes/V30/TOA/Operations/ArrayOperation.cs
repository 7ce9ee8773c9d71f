/*
 * Builds an array operator token from an operation element. The interlock is migrated first, then
 * the operator kind, the all-elements flag and the element count are set. Destination and source
 * value tokens then go into the operator's first two child slots.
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
    internal class ArrayOperation : BaseOperation, IMigrateOperation
    {
        public TokenNode Migrate(XPathNavigator operationNavigator, ITokenCreateInformation tokenCreateInformation,
            out TokenNode conditionalToken)
        {
            // conditionalToken comes from here, apart from the array operator token returned
            // below.
            MigrateInterlock(operationNavigator, tokenCreateInformation, out conditionalToken);
            var arrayOperatorToken = TokenFactory.Create(TokenTypes.ArrayOperator, tokenCreateInformation);

            var arrayOperator = (ArrayOperatorToken)arrayOperatorToken.Token;

            arrayOperator.SelectedOperation =
                GetArrayOperatorType(operationNavigator.GetStringValueFromProperty("Operation"));
            arrayOperator.IsAll =
                operationNavigator.GetBooleanValueFromProperty("AllElements");
            arrayOperator.Length =
                operationNavigator.GetIntValueFromProperty("NumberOfElements");

            // The call without a flag yields the destination and the call with true yields the
            // source; either may be null.
            var dstToken = ValueTokenHelper.CreateTokenNode(operationNavigator, tokenCreateInformation);

            var srcToken = ValueTokenHelper.CreateTokenNode(operationNavigator, tokenCreateInformation, true);

            // A slot is replaced only if the factory created it; a null helper result keeps the
            // factory's own child, so a token is returned even when both are null, unlike
            // StringOperation.
            if (dstToken != null &&
                arrayOperatorToken.Children.ElementAtOrDefault(0) != null)
                arrayOperatorToken.Children[0] = dstToken;
            if (srcToken != null &&
                arrayOperatorToken.Children.ElementAtOrDefault(1) != null)
                arrayOperatorToken.Children[1] = srcToken;

            return arrayOperatorToken;
        }

        /// <summary>
        /// Case insensitive: "Copy" gives CopyTo and "SET" gives SetTo; null or empty throws
        /// ArgumentNullException and any other text throws InvalidOperationException, so Migrate
        /// returns no token.
        /// </summary>
        private ArrayOperations GetArrayOperatorType(string operation)
        {
            if (string.IsNullOrEmpty(operation))
                throw new ArgumentNullException("operation");

            switch (operation.ToLower())
            {
                case "copy":
                    return ArrayOperations.CopyTo;
                case "set":
                    return ArrayOperations.SetTo;
                default:
                    throw new InvalidOperationException("Invalid operation type");
            }
        }
    }
}
