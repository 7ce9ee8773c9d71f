using System;
using System.Collections.ObjectModel;
using Bellero.Core.ExplorerManagement;
using Domain.Core;

namespace Bellero.Modules.ScreenDesign.Interfaces
{
    /// <summary>An item of the screen-design explorer: what it is, the object it stands for and the root it belongs to.</summary>
    public interface IScreenDesignExplorerItem
    {
        ScreenDesignExplorerItemType ScreenDesignExplorerItemType { get; }

        Guid? ObjectId { get; }

        int Order { get; }

        NavigationRootFolderType NavigationRootFolderType { get; }

        void UpdateParentOnMove(ExplorerItemBase newParent);

        ExplorerNode Parent { get; }

        ObservableCollection<ExplorerItemBase> Children { get; }
    }
}
