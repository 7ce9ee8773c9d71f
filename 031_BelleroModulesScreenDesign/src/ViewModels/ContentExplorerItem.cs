/*
 * Presents one content object as a node in the screen design explorer tree. It reads its id, name,
 * order, unique id and layout type from the wrapped content info. It builds a display label from
 * these, with the layout's text taken from a table shared by all instances. Moving the node only
 * swaps its parent reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Bellero.Core.ExplorerManagement;
using Bellero.Core.TabManagement;
using Bellero.Modules.ScreenDesign.Helpers;
using Bellero.Modules.ScreenDesign.Interfaces;
using Domain.Core;
using Domain.Core.Common;
using Domain.Core.ScreenDesign;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    internal sealed class ContentExplorerItem : ExplorerItemBase, IScreenDesignExplorerItem, IScreenAssociated
    {
        /// <summary>
        /// Built once for the type and keyed by layout type; ToDictionary throws if two layout
        /// items share a layout type.
        /// </summary>
        private static readonly IDictionary<LayoutType, LayoutSelectionItem> LayoutItems;
        private readonly ContentInfo _contentObjectInfo;

        static ContentExplorerItem()
        {
            LayoutItems = ScreenHelper.GetLayoutItems().ToDictionary(x => x.LayoutType);
        }

        public ContentExplorerItem(ContentInfo contentObjectInfo, ExplorerItemViewModelBase root, ExplorerNode parent) : base(root, parent)
        {
            // The content info is required because every property below reads from it.
            _contentObjectInfo = contentObjectInfo ?? throw new ArgumentNullException(nameof(contentObjectInfo));
        }

        /// <summary>
        /// Raises a change only for DisplayName, which is the single label derived from several
        /// content fields.
        /// </summary>
        public void NotifyPropertyChanged()
        {
            OnPropertyChanged("DisplayName");
        }

        /// <summary>
        /// The id is padded to five digits under the invariant culture, so id 42 named "Main" shows
        /// as "C00042 : Main [x]", where x is the layout item's Value. A layout type missing from
        /// LayoutItems makes the indexer throw.
        /// </summary>
        public override string DisplayName => FormattableString.Invariant($"C{PanelId:00000} : {Name} [{LayoutItems[_contentObjectInfo.LayoutType].Value}]");

        public int PanelId => _contentObjectInfo.Id;

        public override string IconName => ScreenExplorerIcons.ScreenOrContent;

        public ScreenDesignExplorerItemType ScreenDesignExplorerItemType => ScreenDesignExplorerItemType.Content;

        public Guid? ObjectId => _contentObjectInfo.UniqueId;

        public int Order => _contentObjectInfo.Order;

        public string Name => _contentObjectInfo.Name;

        public NavigationRootFolderType NavigationRootFolderType => NavigationRootFolderType.Contents;

        public void UpdateParentOnMove(ExplorerItemBase newParent)
        {
            Parent = newParent;
        }

        /// <summary>
        /// Returns the same UniqueId as ObjectId, without the nullable wrapper.
        /// </summary>
        public Guid ScreenUniqueId => _contentObjectInfo.UniqueId;
    }
}
