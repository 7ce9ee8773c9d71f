/*
 * Turns one trigger XML node into a token for the given screen model.
 */
using System.Xml.XPath;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;

namespace Bellero.LanreLix.Interfaces.V30
{
    internal interface IMigrateTrigger
    {
        TokenNode Migrate(XPathNavigator triggerNavigator, IScreenModel currentScreen);
    }
}
