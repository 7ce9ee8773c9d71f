/*
 * Navigation reader exposing items both as a flat list and as a folder tree from its root.
 */
using System.Collections.Generic;
using Bellero.LanreLix.Classes.V24;

namespace Bellero.LanreLix.Interfaces.V24
{
    internal interface INavigationServiceReader : IServiceReader
    {
        List<NavigationServiceReader.NavigationItem> NavigationItems { get; }
        NavigationServiceReader.NavigationFolder NavigationTreeRoot { get; }
    }
}
