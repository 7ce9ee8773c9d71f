/*
 * Converts a beep operation element, read through an XPath navigator, into a beep operator token.
 * The interlock condition is migrated first into the out parameter, then a BeepOperator token is
 * created and its beep type is set from the element's Value property. The Value text is matched
 * case-insensitively, and a null or empty value stops the migration with an exception instead of
 * returning a token.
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
    /// OneShot Beep
    /// </summary>
    internal class BeepOperation : BaseOperation, IMigrateOperation
    {
        #region Implementation of IMigrateOperation
        public TokenNode Migrate(XPathNavigator operationNavigator, ITokenCreateInformation tokenCreateInformation, out TokenNode conditionalToken)
        {
            // conditionalToken is passed on as an out argument, so MigrateInterlock assigns the
            // caller's conditional token before the beep token exists; the token returned below is
            // a separate node.
            MigrateInterlock(operationNavigator, tokenCreateInformation, out conditionalToken);

            var tokenNode = TokenFactory.Create(TokenTypes.BeepOperator, tokenCreateInformation);
            // The cast expects the factory to return a node whose Token is a BeepOperatorToken;
            // any other token type throws InvalidCastException here.
            var beepOperatorToken = (BeepOperatorToken)tokenNode.Token;
            beepOperatorToken.SelectedBeepType = GetBeepOperationType(operationNavigator.GetStringValueFromProperty("Value"));
            return tokenNode;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Gets the Actual operation type.
        /// </summary>
        /// <param name="operation">The Operationtype.</param>
        /// <returns>BeepOperationType.</returns>
        /// <exception cref="System.ArgumentNullException">operation</exception> 
        private BeepOperationType GetBeepOperationType(string operation)
        {
            if (string.IsNullOrEmpty(operation))
            {
                throw new ArgumentNullException("operation");
            }

            // "off" maps to Off. Any non-empty value that is neither "oneshot" nor "off" falls
            // through to On.
            switch (operation.ToLower())
            {
                // Matching runs on the lowered text, so "OneShot" and "ONESHOT" both give OneShot.
                case "oneshot":
                    return BeepOperationType.OneShot;

                case "off":
                    return BeepOperationType.Off;

                default:
                    return BeepOperationType.On;
            }
        }

        #endregion
    }
}
