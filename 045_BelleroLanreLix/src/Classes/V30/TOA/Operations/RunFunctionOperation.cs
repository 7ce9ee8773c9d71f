/*
 * Migrates a run-function operation, keeping only one case: a "Cancel" function whose target is
 * registered as a panel operation of type Blink. That case becomes a cancel blink operator whose
 * first child is the graphical blink token for the target. Every other case returns null, so no
 * token is produced. A non-Cancel function or a non-Blink target logs that it is discarded, while
 * an unregistered target returns null without logging.
 */
using System.Diagnostics;
using System.Linq;
using System.Xml.XPath;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Bellero.DomainLayer.Services.ScreenDesign.TOA.Factories;
using Bellero.LanreLix.Interfaces.V30;
using LanreLix;

namespace Bellero.LanreLix.Classes.V30.TOA.Operations
{
    internal class RunFunctionOperation : BaseOperation, IMigrateOperation
    {
        public TokenNode Migrate(XPathNavigator operationNavigator, ITokenCreateInformation tokenCreateInformation, out TokenNode conditionalToken)
        {
            MigrateInterlock(operationNavigator, tokenCreateInformation, out conditionalToken);
            var function = operationNavigator.GetStringValueFromProperty("Function");
            // The check is exact and case-sensitive, so "cancel" is discarded as well.
            if (!function.Equals("Cancel"))
            {
                FileLogger.Log(EventLogEntryType.Information, $"3.0 supports Cancel blink operation only. '{function}' will be discarded!");
                return null;
            }

            var getTrigger = Utility.ServiceLocator.Resolve<IMigrateTriggerActions>();

            if (!getTrigger.PanelOperations.ContainsKey(operationNavigator.GetStringValueFromProperty("Target")))
            {
                return null;
            }

            // Only the first entry registered for the target is examined.
            var graphicalObjectNavigator = getTrigger.PanelOperations[operationNavigator.GetStringValueFromProperty("Target")].FirstOrDefault().Value;

            if (!graphicalObjectNavigator.GetStringValueFromProperty("OperationType").Equals("Blink"))
            {
                FileLogger.Log(EventLogEntryType.Information, $"3.0 supports Cancel blink operation only. '{function}' will be discarded!");
                return null;
            }

            var cancelBlinkOperatorNode = TokenFactory.Create(TokenTypes.CancelBlinkOperator, tokenCreateInformation);
            var cancelBlinkOperatorToken = (CancelBlinkOperatorToken)cancelBlinkOperatorNode.Token;

            var blinkOperatorNode = ValueTokenHelper.CreateBlinkGraphicalTokenNode(graphicalObjectNavigator, tokenCreateInformation);
            // If no blink token is created, or the node has no first child slot, the cancel
            // operator is returned with its default children.
            if (blinkOperatorNode == null || cancelBlinkOperatorNode.Children.ElementAtOrDefault(0) == null)
            {
                return cancelBlinkOperatorNode;
            }

            cancelBlinkOperatorNode.Children[0] = blinkOperatorNode;
            return cancelBlinkOperatorNode;
        }
    }
}
