/*
 * Converts a legacy PC-application operation into one of two window-launch operator tokens.
 * Migrate migrates the interlock and then picks the builder from the lowercased Operation
 * property. "launchapplication" creates a PCApplicationOperator token and "controlpanel" creates a
 * LaunchControlPanelOperator token. Both builders copy the same window placement settings, and the
 * application builder adds the executable, its argument and window-matching options.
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
    internal class PCApplicationOperation : BaseOperation, IMigrateOperation
    {
        public TokenNode Migrate(XPathNavigator operationNavigator, ITokenCreateInformation tokenCreateInformation, out TokenNode conditionalToken)
        {
            MigrateInterlock(operationNavigator, tokenCreateInformation, out conditionalToken);

            // Lowercasing lets any casing of the two operation names match.
            string operation = operationNavigator.GetStringValueFromProperty("Operation").ToLower();

            switch (operation)
            {
                case "launchapplication":
                    return this.GetLaunchApplicationOperatorTokenNode(operationNavigator, tokenCreateInformation);
                case "controlpanel":
                    return this.GetControlPanelOperatorTokenNode(operationNavigator, tokenCreateInformation);
                default:
                    // Unlike data logging, an unknown operation is not skipped. It throws, so no
                    // token node is returned for it.
                    throw new Exception("Invalid operation");
            }
        }

        /// <summary>
        /// Copies only window placement: always-on-top, desktop location flag, size and position.
        /// </summary>
        private TokenNode GetControlPanelOperatorTokenNode(XPathNavigator operationNavigator,
            ITokenCreateInformation tokenCreateInformation)
        {
            TokenNode controlPanelOperatorToken = TokenFactory.Create(TokenTypes.LaunchControlPanelOperator,
                tokenCreateInformation);
            LaunchControlPanelOperatorToken launchControlPanelOperatorToken =
                (LaunchControlPanelOperatorToken)controlPanelOperatorToken.Token;
            launchControlPanelOperatorToken.AlwaysOnTop =
                operationNavigator.GetBooleanValueFromProperty("AlwaysTop");
            launchControlPanelOperatorToken.LocationOnDesktop =
                operationNavigator.GetBooleanValueFromProperty("Location");
            // Height, Width, X and Y are optional. A missing or null property becomes 0 through
            // GetValueOrDefault, so for example an absent Width gives WindowWidth 0.
            launchControlPanelOperatorToken.WindowHeight =
                operationNavigator.GetNullableIntValueFromProperty("Height").GetValueOrDefault();
            launchControlPanelOperatorToken.WindowWidth =
                operationNavigator.GetNullableIntValueFromProperty("Width").GetValueOrDefault();
            launchControlPanelOperatorToken.XCoordinate =
                operationNavigator.GetNullableIntValueFromProperty("X").GetValueOrDefault();
            launchControlPanelOperatorToken.YCoordinate =
                operationNavigator.GetNullableIntValueFromProperty("Y").GetValueOrDefault();

            return controlPanelOperatorToken;
        }

        /// <summary>
        /// The first six assignments mirror GetControlPanelOperatorTokenNode, including the 0
        /// default for missing size and position. The local named launchControlPanelOperatorToken
        /// holds the application token, not a control-panel one.
        /// </summary>
        private TokenNode GetLaunchApplicationOperatorTokenNode(XPathNavigator operationNavigator,
            ITokenCreateInformation tokenCreateInformation)
        {
            TokenNode launchApplicationOperatorToken = TokenFactory.Create(TokenTypes.PCApplicationOperator,
                tokenCreateInformation);
            LaunchApplicationOperatorToken launchControlPanelOperatorToken =
                (LaunchApplicationOperatorToken)launchApplicationOperatorToken.Token;
            launchControlPanelOperatorToken.AlwaysOnTop =
                operationNavigator.GetBooleanValueFromProperty("AlwaysTop");
            launchControlPanelOperatorToken.LocationOnDesktop =
                operationNavigator.GetBooleanValueFromProperty("Location");
            launchControlPanelOperatorToken.WindowHeight =
                operationNavigator.GetNullableIntValueFromProperty("Height").GetValueOrDefault();
            launchControlPanelOperatorToken.WindowWidth =
                operationNavigator.GetNullableIntValueFromProperty("Width").GetValueOrDefault();
            launchControlPanelOperatorToken.XCoordinate =
                operationNavigator.GetNullableIntValueFromProperty("X").GetValueOrDefault();
            launchControlPanelOperatorToken.YCoordinate =
                operationNavigator.GetNullableIntValueFromProperty("Y").GetValueOrDefault();
            // The executable path, its parameter and the window title are copied as read, with no
            // check for empty values.
            launchControlPanelOperatorToken.ExePath =
                operationNavigator.GetStringValueFromProperty("ExePath");
            launchControlPanelOperatorToken.Parameter =
                operationNavigator.GetStringValueFromProperty("Parameter");
            launchControlPanelOperatorToken.WindowTitle =
                operationNavigator.GetStringValueFromProperty("WindowTitle");
            // WholeWindowTitle maps to FindWholeWindow, and PreventMultipleInstance keeps its
            // name.
            launchControlPanelOperatorToken.FindWholeWindow =
                operationNavigator.GetBooleanValueFromProperty("WholeWindowTitle");
            launchControlPanelOperatorToken.PreventMultipleInstance =
                operationNavigator.GetBooleanValueFromProperty("PreventMultipleInstance");

            return launchApplicationOperatorToken;
        }
    }
}
