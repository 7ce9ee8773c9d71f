/*
 * Converts an external device operation element into an external device operator token. After the
 * interlock condition is written to the out parameter, the token's operation is set from the
 * Operation property and its storage from the DeviceType property. Both properties are matched
 * case-insensitively. If either one is null or empty, ArgumentNullException escapes Migrate and
 * the created token is not returned.
 */
using System;
using System.Xml.XPath;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Bellero.DomainLayer.Services.ScreenDesign.TOA.Factories;
using Bellero.LanreLix.Interfaces.V30;

namespace Bellero.LanreLix.Classes.V30.TOA.Operations
{
    /// <summary>
    /// External Device
    /// </summary>
    internal class ExternalDeviceOperation : BaseOperation, IMigrateOperation
    {
        #region Implementation of IMigrateOperation
        public TokenNode Migrate(XPathNavigator operationNavigator, ITokenCreateInformation tokenCreateInformation, out TokenNode conditionalToken)
        {
            // MigrateInterlock fills conditionalToken through the out argument before the operator
            // token is built.
            MigrateInterlock(operationNavigator, tokenCreateInformation, out conditionalToken);

            var tokenNode = TokenFactory.Create(TokenTypes.ExternalDeviceOperator, tokenCreateInformation);
            var exteralDeviceOperatorToken = (ExternalDeviceOperatorToken)tokenNode.Token;
            // Operation is converted before DeviceType, so an empty Operation throws before
            // DeviceType is read.
            exteralDeviceOperatorToken.SelectedOperation = GetExternalDeviceOperation(operationNavigator.GetStringValueFromProperty("Operation"));
            exteralDeviceOperatorToken.SelectedStorage = GetStorages(operationNavigator.GetStringValueFromProperty("DeviceType"));
            return tokenNode;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Gets the Actual operation type.
        /// </summary>
        /// <param name="operation">The Operationtype.</param>
        /// <returns>ExternalDeviceOperations.</returns>
        /// <exception cref="System.ArgumentNullException">operation</exception> 
        private ExternalDeviceOperations GetExternalDeviceOperation(string operation)
        {
            if (string.IsNullOrEmpty(operation))
            {
                throw new ArgumentNullException("operation");
            }

            switch (operation.ToLower())
            {
                case "upload":
                    return ExternalDeviceOperations.Upload;

                case "eject":
                    return ExternalDeviceOperations.Eject;

                // Any other non-empty value, for example "download", yields Invalid rather than
                // throwing, so the token is still returned carrying Invalid.
                default:
                    return ExternalDeviceOperations.Invalid;
            }
        }

        /// <summary>
        /// Gets the Actual store device.
        /// </summary>
        /// <param name="operation">The Operationtype.</param>
        /// <returns>Storages.</returns>
        /// <exception cref="System.ArgumentNullException">operation</exception> 
        private Storages GetStorages(string operation)
        {
            // Both helpers name the parameter "operation" in their exception, so the exception
            // alone does not tell whether Operation or DeviceType was empty.
            if (string.IsNullOrEmpty(operation))
            {
                throw new ArgumentNullException("operation");
            }

            switch (operation.ToLower())
            {
                // Only "usb", in any case, selects USBStorage; every other non-empty DeviceType,
                // such as "sd", falls through to SDCard.
                case "usb":
                    return Storages.USBStorage;

                default:
                    return Storages.SDCard;
            }
        }
        #endregion
    }
}
