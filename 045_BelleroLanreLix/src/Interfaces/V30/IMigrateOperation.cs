/*
 * Turns one operation XML node into a token, also returning a separate condition token through an
 * out parameter.
 */
using System.Xml.XPath;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;

namespace Bellero.LanreLix.Interfaces.V30
{
    internal interface IMigrateOperation
    {
        TokenNode Migrate(XPathNavigator operationNavigator, ITokenCreateInformation tokenCreateInformation, out TokenNode conditionToken);
    }
}
