/*
 * Represents the fixed keypad folder node under the BpScripts root, with no object id, the folder
 * icon and the localized TBL_BLOCKLY_LABEL_KEYPAD caption; it cannot be dragged.
 */
using System;
using Bellero.Core.ExplorerManagement;
using Bellero.Core.Localization;
using Bellero.Core.TabManagement;
using Bellero.Modules.ScreenDesign.Helpers;
using Bellero.Modules.ScreenDesign.Interfaces;
using Domain.Core;

namespace Bellero.Modules.ScreenDesign.ViewModels;

internal sealed class SystemKeypadFolderExplorerItem : ExplorerItemBase, IScreenDesignExplorerItem
{
    /// <summary>
    /// Starts at -1 until a caller assigns a position among the sibling nodes.
    /// </summary>
    public int Order { get; set;} = -1;
    public SystemKeypadFolderExplorerItem(ExplorerItemViewModelBase root, ExplorerNode parent) : base(root, parent)
    {
    }

    public override string DisplayName => LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization", "TBL_BLOCKLY_LABEL_KEYPAD");

    public override string IconName => ScreenExplorerIcons.Folder;

    public ScreenDesignExplorerItemType ScreenDesignExplorerItemType => ScreenDesignExplorerItemType.KeypadFolder;

    public Guid? ObjectId => null;

    public NavigationRootFolderType NavigationRootFolderType => NavigationRootFolderType.BpScripts;

    public void UpdateParentOnMove(ExplorerItemBase newParent)
    {
        throw new NotImplementedException();
    }
    public override bool CanDrag() => false;
}
