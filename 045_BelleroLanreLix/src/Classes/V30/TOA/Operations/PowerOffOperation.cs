/*
 * Converts a power-off operation element into a runtime application operator token. The interlock
 * condition goes into the out parameter first, then the token's runtime operation type is set from
 * the Operation property. Only "reboot", in any case, selects Reboot; any other non-empty value
 * selects Shutdown, and a null or empty Operation throws.
 */
using System;
using System.Xml.XPath;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Bellero.DomainLayer.Services.ScreenDesign.TOA.Factories;
using Bellero.LanreLix.Interfaces.V30;
using static Bellero.LanreLix.Classes.V30.Utility;

namespace Bellero.LanreLix.Classes.V30.TOA.Operations
{
    /// <summary>
    /// Power Off
    /// </summary>
    internal class PowerOffOperation : BaseOperation, IMigrateOperation
    {
        #region Implementation of IMigrateOperation
        public TokenNode Migrate(XPathNavigator operationNavigator, ITokenCreateInformation tokenCreateInformation, out TokenNode conditionalToken)
        {
            MigrateInterlock(operationNavigator, tokenCreateInformation, out conditionalToken);

            var tokenNode = TokenFactory.Create(TokenTypes.RuntimeApplicationOperator, tokenCreateInformation);
            // The cast expects the factory's token to be a RuntimeApplicationOperatorToken; any
            // other type throws InvalidCastException.
            var runTimeApplicationOperatorToken = (RuntimeApplicationOperatorToken)tokenNode.Token;
            runTimeApplicationOperatorToken.SelectedRuntimeOperationType = GetRuntimeOperationType(operationNavigator.GetStringValueFromProperty("Operation"));
            return tokenNode;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Gets the Actual operation type.
        /// </summary>
        /// <param name="operation">The Operationtype.</param>
        /// <returns>RuntimeOperationType.</returns>
        /// <exception cref="System.ArgumentNullException">operation</exception> 
        private RuntimeOperationType GetRuntimeOperationType(string operation)
        {
            // An empty Operation throws here rather than defaulting to Shutdown, so Migrate
            // returns no token in that case.
            if (string.IsNullOrEmpty(operation))
            {
                throw new ArgumentNullException("operation");
            }

            switch (operation.ToLower())
            {
                case "reboot":
                    return RuntimeOperationType.Reboot;

                // So "shutdown", "poweroff" or a misspelling such as "reboto" all give Shutdown.
                default:
                    return RuntimeOperationType.Shutdown;
            }
        }

        #endregion
    }
}
