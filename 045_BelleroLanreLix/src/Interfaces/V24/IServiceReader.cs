/*
 * Base reader contract: Initialize, a navigator over the service XML, and a migration item count.
 */
using System.Xml.XPath;

namespace Bellero.LanreLix.Interfaces.V24
{
    public interface IServiceReader
    {
        XPathNavigator ServiceXmlNavigator { get; }
        int TotalItemsToMigrate { get; }
        bool Initialize();
    }
}
