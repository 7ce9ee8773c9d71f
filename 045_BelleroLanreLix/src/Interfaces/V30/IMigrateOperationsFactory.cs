/*
 * Builds an operation token from XML for a screen model, returning any interlock condition token
 * separately, and builds a result-of-operation token for a named variable.
 */
using System.Xml.XPath;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;

namespace Bellero.LanreLix.Interfaces.V30
{
    internal interface IMigrateOperationsFactory
    {
        TokenNode GetOperationToken(XPathNavigator operationNavigator, IScreenModel screenModel, out TokenNode interlockConditionalToken);
        TokenNode GetResultOfOperationToken(string variableName, IScreenModel screenModel);
    }
}
