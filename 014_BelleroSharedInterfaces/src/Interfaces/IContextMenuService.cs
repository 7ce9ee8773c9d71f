/*
 * Adds, removes and enumerates context menu items, and holds a switch for whether multiple
 * selection is enabled.
 */
using System.Collections.Generic;

namespace Bellero.SharedInterfaces.Interfaces
{
    public interface IContextMenuService
    {
        bool IsMultipleSelectEnabled { get; set; }

        void AddMenu(IContextModel menuItem);

        IEnumerable<IContextModel> GetAllContextModels();

        bool RemoveMenu(IContextModel menuItem);
    }
}
