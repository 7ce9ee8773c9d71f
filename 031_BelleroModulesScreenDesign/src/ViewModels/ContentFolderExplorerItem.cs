/*
 * Presents a content folder as an explorer tree node. It takes its label, order, id and name
 * straight from the wrapped folder info. It declares folder drop behaviour so other nodes can be
 * dropped into it. Moving it only reassigns its parent.
 */
using System;

using Bellero.Core.ExplorerManagement;
using Bellero.Modules.ScreenDesign.Helpers;
using Bellero.Modules.ScreenDesign.Interfaces;
using Domain.Core;
using Domain.Core.Common;
using Domain.Core.ScreenDesign;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    internal sealed class ContentFolderExplorerItem : ExplorerItemBase, IScreenDesignExplorerItem
    {
        private readonly ContentFolderInfo _objectInfo;

        public ContentFolderExplorerItem(ContentFolderInfo objectInfo, ExplorerItemViewModelBase root, ExplorerNode parent) : base(root, parent)
        {
            // The folder info is required because every property below reads from it.
            _objectInfo = objectInfo ?? throw new ArgumentNullException(nameof(objectInfo));
        }

        /// <summary>
        /// The label is the raw folder name, with no id prefix or layout suffix as content nodes
        /// have.
        /// </summary>
        public override string DisplayName => Name;
        /// <summary>
        /// Folder drop mode marks this node as a target that other items can be dropped into.
        /// </summary>
        public override DropMode DropMode => DropMode.Folder;

        public override string IconName => ScreenExplorerIcons.Folder;

        public ScreenDesignExplorerItemType ScreenDesignExplorerItemType => ScreenDesignExplorerItemType.ContentFolder;

        public Guid? ObjectId => _objectInfo.UniqueId;

        public int Order => _objectInfo.Order;

        public string Name => _objectInfo.Name;

        public NavigationRootFolderType NavigationRootFolderType => NavigationRootFolderType.Contents;

        public void UpdateParentOnMove(ExplorerItemBase newParent)
        {
            Parent = newParent;
        }

        /// <summary>
        /// Only DisplayName is announced, which is enough after a rename since it mirrors Name.
        /// </summary>
        public void NotifyPropertyChanged()
        {
            OnPropertyChanged("DisplayName");
        }
    }
}
