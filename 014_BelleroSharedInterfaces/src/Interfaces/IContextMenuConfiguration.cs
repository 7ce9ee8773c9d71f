/*
 * Holds the context menu's command list, which callers may replace wholesale.
 */
using System.Collections.Generic;

namespace Bellero.SharedInterfaces.Interfaces
{
    public interface IContextMenuConfiguration
    {
        List<IContextModel> Commands { get; set; }
    }
}
