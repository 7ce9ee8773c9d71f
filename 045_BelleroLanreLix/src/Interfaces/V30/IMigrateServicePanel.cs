/*
 * Panel migration step exposing a master-panel object map, panel id mappings, and previous and
 * next switch names. It also creates a child screen for one navigation item.
 */
using System.Collections.Generic;
using Bellero.LanreLix.Classes.V24;
using Bellero.LanreLix.Classes.V30.Model;

namespace Bellero.LanreLix.Interfaces.V30
{
    internal interface IMigrateServicePanel : IMigrateService
    {
        Dictionary<string, string> MasterPanelObjects { get; }
        string NextSwitchName { get; set; }
        List<PanelIdMapping> PanelIdMappings { get; }
        string PreviousSwitchName { get; set; }
        bool CreateChildScreen(NavigationServiceReader.NavigationItem navigationItem);
    }
}
