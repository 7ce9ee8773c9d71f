/*
 * Converts a driver operation into a DriverTalvizaOperator token carrying the operation kind and
 * the Ethernet setting. Operation is parsed with Enum.TryParse, which is case-sensitive here and
 * also accepts numeric text. When parsing fails, the factory's default selection is kept.
 */
using System;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using System.Xml.XPath;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Bellero.DomainLayer.Services.ScreenDesign.TOA.Factories;
using Bellero.LanreLix.Interfaces.V30;

namespace Bellero.LanreLix.Classes.V30.TOA.Operations
{
    internal class TalvizaOperation : BaseOperation, IMigrateOperation
    {
        public TokenNode Migrate(XPathNavigator operationNavigator, ITokenCreateInformation tokenCreateInformation, out TokenNode conditionalToken)
        {
            MigrateInterlock(operationNavigator, tokenCreateInformation, out conditionalToken);
            var driverTalvizaOperatorTokenNode = TokenFactory.Create(TokenTypes.DriverTalvizaOperator, tokenCreateInformation);
            var driverTalvizaOperatorToken = (DriverTalvizaOperatorToken)driverTalvizaOperatorTokenNode.Token;

            if (Enum.TryParse(operationNavigator.GetStringValueFromProperty("Operation"), out DriverTalvizaOperations driverTalvizaOperations))
            {
                driverTalvizaOperatorToken.SelectedOperation = driverTalvizaOperations;
            }

            // The Ethernet text is copied exactly as read, with no parsing or check.
            driverTalvizaOperatorToken.SelectedEthernet = operationNavigator.GetStringValueFromProperty("Ethernet");

            return driverTalvizaOperatorTokenNode;
        }
    }
}
