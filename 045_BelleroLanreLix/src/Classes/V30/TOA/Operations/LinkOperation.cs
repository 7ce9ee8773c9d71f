/*
 * Migrates a link operation by finding the operation it refers to and migrating that operation in
 * its place. Source and Name identify the target. TriggerActionsMigrate.GetLinkedOperation
 * searches the current document root and the global action service XML for it. The entry stored
 * under Name is then passed back to the operations factory.
 */
using System.Xml.XPath;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.LanreLix.Interfaces.V24;
using Bellero.LanreLix.Interfaces.V30;

namespace Bellero.LanreLix.Classes.V30.TOA.Operations
{
    internal class LinkOperation : BaseOperation, IMigrateOperation
    {
        private readonly IMigrateOperationsFactory _operationsFactory;
        public LinkOperation(IMigrateOperationsFactory operationsFactory)
        {
            _operationsFactory = operationsFactory;
        }

        public TokenNode Migrate(XPathNavigator operationNavigator, ITokenCreateInformation tokenCreateInformation, out TokenNode conditionalToken)
        {
            MigrateInterlock(operationNavigator, tokenCreateInformation, out conditionalToken);
            //Extracts the source from the operation navigator.
            var source = operationNavigator.GetStringValueFromProperty("{Source}");

            //Extracts the name from the operation navigator.
            var name = operationNavigator.GetStringValueFromProperty("{Name}");

            //Gets linked operation
            var operation = TriggerActionsMigrate.GetLinkedOperation(source, name, operationNavigator.SelectSingleNode("/*"), Utility.ServiceLocator.Resolve<IGlobalActionServiceReader>().ServiceXmlNavigator);

            // The out parameter is assigned again here, so the interlock built at the start is
            // replaced by whatever condition the linked operation's migration produces.
            return _operationsFactory.GetOperationToken(operation[name], tokenCreateInformation.CurrentScreen, out conditionalToken);
        }
    }
}
