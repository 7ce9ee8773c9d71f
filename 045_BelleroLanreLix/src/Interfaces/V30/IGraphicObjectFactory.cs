/*
 * Returns a migrate object for one child XML node in the context of a given screen.
 */
using System.Xml.XPath;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.LanreLix.Interfaces.V30
{
    internal interface IGraphicObjectFactory
    {
        IMigrateObject GetMigrateObject(XPathNavigator child, IScreen currentScreen);
    }
}
