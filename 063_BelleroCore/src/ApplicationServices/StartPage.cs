using System;
using System.Collections.Generic;

namespace Bellero.Core.ApplicationServices
{
    /// <summary>
    /// An entry of the start page: its title and tooltip keys in a resource assembly, its icon, the view it opens and its
    /// place among the entries.
    /// </summary>
    public interface IStartPageItem
    {
        string NameKey { get; }

        string DescriptionKey { get; }

        string ResourceAssembly { get; }

        object Icon { get; }

        Type ViewType { get; }

        string ViewKey { get; }

        int Order { get; }
    }

    /// <summary>Gives the start page the entries of one module.</summary>
    public interface IStartPageItemProvider
    {
        IEnumerable<IStartPageItem> GetStartPageItems();
    }
}
