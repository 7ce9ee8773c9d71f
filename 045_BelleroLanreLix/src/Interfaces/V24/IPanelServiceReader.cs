/*
 * Panel lookup contract: panels can be enumerated as id–item pairs, looked up by integer id or by
 * name, and split into master and screen id sets. It declares its own Initialize and item count
 * rather than extending IServiceReader.
 */
using System.Collections.Generic;
using System.Xml.XPath;
using Bellero.LanreLix.Classes.V24;

namespace Bellero.LanreLix.Interfaces.V24
{
    internal interface IPanelServiceReader : IEnumerable<KeyValuePair<int, PanelItem>>
    {
        int TotalItemsToMigrate { get; }
        bool Contains(int panelId);
        bool Contains(string panelName);
        XPathNavigator GetNavigationSwitchNavigator(string navigationId, string relativeFilePath);
        HashSet<int> MasterPanelIDs { get; }
        HashSet<int> ScreenPanelIDs { get; }
        bool Initialize();
        PanelItem this[int panelId] { get; }
        PanelItem this[string panelName] { get; }
    }
}
