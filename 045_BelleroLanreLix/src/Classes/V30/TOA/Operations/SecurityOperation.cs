/*
 * Converts a legacy security operation into a security operator token. Migrate migrates the
 * interlock, creates the token and sets its operation type from the Operation property.
 */
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Bellero.DomainLayer.Services.ScreenDesign.TOA.Factories;
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces.V30;
using System;
using System.Xml.XPath;
using Bellero.DomainLayer.Interface;

namespace Bellero.LanreLix.Classes.V30.TOA.Operations
{
    internal class SecurityOperation : BaseOperation, IMigrateOperation
    {
        public TokenNode Migrate(XPathNavigator operationNavigator, ITokenCreateInformation tokenCreateInformation, out TokenNode conditionalToken)
        {
            MigrateInterlock(operationNavigator, tokenCreateInformation, out conditionalToken);

            var tokenNode = TokenFactory.Create(TokenTypes.SecurityOperator, tokenCreateInformation);
            var runRecipeOperatorToken = (SecurityOperatorToken)tokenNode.Token;

            runRecipeOperatorToken.SelectedOperationType = this.GetSecurityOperationType(operationNavigator.GetStringValueFromProperty("Operation"));

            return tokenNode;
        }

        /// <summary>
        /// A null or empty operation throws. Otherwise "import" and "export" match
        /// case-insensitively.
        /// </summary>
        private SecurityOperationType GetSecurityOperationType(string operation)
        {
            if (string.IsNullOrEmpty(operation))
            {
                throw new ArgumentNullException("operation");
            }

            switch (operation.ToLower())
            {
                case "import":
                    return SecurityOperationType.Import;
                case "export":
                    return SecurityOperationType.Export;
                // Every other string, not just a logout value, becomes Logout. For example,
                // "Login" maps to Logout.
                default:
                    return SecurityOperationType.Logout;
            }
        }
    }
}
