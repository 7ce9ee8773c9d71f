using System;
using System.Linq;
using System.Xml.XPath;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Bellero.DomainLayer.Services.ScreenDesign.TOA.Factories;
using Bellero.LanreLix.Interfaces.V30;
using static Bellero.LanreLix.Classes.V30.Utility;
// ReSharper disable ConvertIfStatementToSwitchStatement

namespace Bellero.LanreLix.Classes.V30.TOA.Operations
{
    /// <summary>
    /// Operation Log
    /// </summary>
    internal class OperationLogOperation : BaseOperation, IMigrateOperation
    {
        #region Implementation of IMigrateOperation
        /// <summary>
        /// Translates one operation-log action into a token. Only "export", "clear" and
        /// "logcustommessage" are accepted, in any letter case; any other value throws.
        /// </summary>
        public TokenNode Migrate(XPathNavigator operationNavigator, ITokenCreateInformation tokenCreateInformation, out TokenNode conditionalToken)
        {
            // The interlock is migrated before the switch, so conditionalToken is set even when
            // the operation type is rejected afterwards.
            MigrateInterlock(operationNavigator, tokenCreateInformation, out conditionalToken);
            // A missing Operation property would fail here on ToLower, before any token has been
            // created.
            switch (operationNavigator.GetStringValueFromProperty("Operation").ToLower())
            {
                case "export":
                    return GetExportOperationLogTokenNode(operationNavigator, tokenCreateInformation);

                case "clear":
                    return GetClearOperationLogTokenNode(tokenCreateInformation);

                case "logcustommessage":
                    return GetLogCustomMessageTokenNode(operationNavigator, tokenCreateInformation);

                default:
                    throw new InvalidOperationException("Invalid operation type");
            }
        }

        #endregion

        #region Private Method
        /// <summary>
        /// Gets the clear operation log token node.
        /// </summary>
        /// <param name="tokenCreateInformation">The token create information.</param>
        /// <returns>Token Node.</returns>
        private TokenNode GetClearOperationLogTokenNode(ITokenCreateInformation tokenCreateInformation)
        {
            return TokenFactory.Create(TokenTypes.ClearOperationLogOperator, tokenCreateInformation);
        }

        /// <summary>
        /// Gets the export operation log operation type.
        /// </summary>
        /// <param name="operationType">Type of the operation.</param>
        /// <returns>ExportOperationLogOperationType.</returns>
        /// <exception cref="System.ArgumentNullException">operationType</exception>
        private ExportOperationLogOperationType GetExportOperationLogOperationType(string operationType)
        {
            // An empty ExportBy attribute is treated like a missing one and throws, rather than
            // falling through to the Export default.
            if (string.IsNullOrEmpty(operationType))
            {
                throw new ArgumentNullException("operationType");
            }

            switch (operationType.ToLower())
            {
                case "append":
                    return ExportOperationLogOperationType.Append;

                default:
                    // Every non-empty value other than "append" maps to New, so a misspelled
                    // value quietly becomes New.
                    return ExportOperationLogOperationType.New;
            }
        }

        /// <summary>
        /// Gets the export operation log token node.
        /// </summary>
        /// <param name="operationNavigator">The operation navigator.</param>
        /// <param name="tokenCreateInformation">The token create information.</param>
        /// <returns>Token Node.</returns>
        private TokenNode GetExportOperationLogTokenNode(XPathNavigator operationNavigator, ITokenCreateInformation tokenCreateInformation)
        {
            var tokenNode = TokenFactory.Create(TokenTypes.ExportOperationLogOperator, tokenCreateInformation);
            var exportOperationLogOperatorToken = (ExportOperationLogOperatorToken)tokenNode.Token;
            exportOperationLogOperatorToken.SelectedOperationType = GetExportOperationLogOperationType(operationNavigator.GetStringValueFromProperty("ExportBy"));
            return tokenNode;
        }

        /// <summary>
        /// Gets the log custom message token node.
        /// </summary>
        /// <param name="operationNavigator">The operation navigator.</param>
        /// <param name="tokenCreateInformation">The token create information.</param>
        /// <returns>Token Node.</returns>
        private TokenNode GetLogCustomMessageTokenNode(XPathNavigator operationNavigator, ITokenCreateInformation tokenCreateInformation)
        {
            // Create log custom messsage token node with default token value.
            var customMessageTokenNode = TokenFactory.Create(TokenTypes.LogCustomMessageOperator, tokenCreateInformation);

            // Create a token node for the message value.
            var messageTokenNode = ValueTokenHelper.CreateTokenNode(operationNavigator, tokenCreateInformation, true);

            // The factory's default message child is kept when no message value can be built from
            // the source, or when the token has no first child slot.
            if (messageTokenNode != null && customMessageTokenNode.Children.ElementAtOrDefault(0) != null)
            {
                // Slot 0 holds the message operand of the custom-message operator.
                customMessageTokenNode.Children[0] = messageTokenNode;
            }

            return customMessageTokenNode;
        }

        #endregion
    }
}
