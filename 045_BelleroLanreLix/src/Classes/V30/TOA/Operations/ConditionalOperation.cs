/*
 * Migrates a conditional operation by building the interlock condition and then handing the branch
 * structure to LogicTokenHelper.CreateConditionalOperation. That helper receives the operations
 * factory injected through the constructor, so nested operations can be migrated with it.
 */
using System.Xml.XPath;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.LanreLix.Interfaces.V30;

namespace Bellero.LanreLix.Classes.V30.TOA.Operations
{
    internal class ConditionalOperation : BaseOperation, IMigrateOperation
    {
        private readonly IMigrateOperationsFactory _operationsFactory;
        public ConditionalOperation(IMigrateOperationsFactory operationsFactory)
        {
            _operationsFactory = operationsFactory;
        }

        public TokenNode Migrate(XPathNavigator operationNavigator, ITokenCreateInformation tokenCreateInformation, out TokenNode conditionalToken)
        {
            MigrateInterlock(operationNavigator, tokenCreateInformation, out conditionalToken);
            return LogicTokenHelper.CreateConditionalOperation(operationNavigator, _operationsFactory, tokenCreateInformation);
        }
    }
}
