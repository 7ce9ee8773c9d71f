/*
 * Converts a variable initialization element into an InitializeVariableOperator token with the
 * factory's default content. Apart from passing the interlock condition out through
 * conditionalToken, this class reads no property of the element itself.
 */
using System.Xml.XPath;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Services.ScreenDesign.TOA.Factories;
using Bellero.LanreLix.Interfaces.V30;

namespace Bellero.LanreLix.Classes.V30.TOA.Operations
{
    /// <summary>
    /// Variable Initialization
    /// </summary>
    internal class VariableInitializationOperation : BaseOperation, IMigrateOperation
    {
        #region Implementation of IMigrateOperation
        public TokenNode Migrate(XPathNavigator operationNavigator, ITokenCreateInformation tokenCreateInformation, out TokenNode conditionalToken)
        {
            MigrateInterlock(operationNavigator, tokenCreateInformation, out conditionalToken);
            var tokenNode = TokenFactory.Create(TokenTypes.InitializeVariableOperator, tokenCreateInformation);
            return tokenNode;
        }
        #endregion
    }
}
