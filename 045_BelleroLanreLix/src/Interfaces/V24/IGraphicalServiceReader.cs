/*
 * Service reader adding a theme string and a list of graphical panel names.
 */
using System.Collections.Generic;

namespace Bellero.LanreLix.Interfaces.V24
{
    internal interface IGraphicalServiceReader : IServiceReader
    {
        string Theme { get; }
        List<string> GraphicalPanelNamesList();
    }
}
