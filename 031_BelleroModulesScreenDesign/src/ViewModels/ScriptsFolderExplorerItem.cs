/*
 * Represents the fixed scripts folder node under the BpScripts root: it has no object id, shows
 * the localized FOLDER_SCRIPTS caption with the scripts icon, and cannot be dragged.
 */
using System;
using Bellero.Core.ExplorerManagement;
using Bellero.Core.Localization;
using Bellero.Core.TabManagement;
using Bellero.Modules.ScreenDesign.Helpers;
using Bellero.Modules.ScreenDesign.Interfaces;
using Domain.Core;

namespace Bellero.Modules.ScreenDesign.ViewModels;

internal class ScriptsFolderExplorerItem : ExplorerItemBase, IScreenDesignExplorerItem
{
    /// <summary>
    /// Starts at -1 until a caller assigns a position among the sibling nodes.
    /// </summary>
    public int Order { get; set;} = -1;
	public ScriptsFolderExplorerItem(ExplorerItemViewModelBase root, ExplorerNode parent) :
		base(root, parent)
	{
	}

	public override string DisplayName => LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization", "FOLDER_SCRIPTS");

	public override string IconName => ScreenExplorerIcons.Scripts;

	public ScreenDesignExplorerItemType ScreenDesignExplorerItemType => ScreenDesignExplorerItemType.ScriptsFolder;

	public Guid? ObjectId => null;

	public NavigationRootFolderType NavigationRootFolderType => NavigationRootFolderType.BpScripts;

	public void UpdateParentOnMove(ExplorerItemBase newParent)
	{
		throw new NotImplementedException();
	}
    public override bool CanDrag() => false;
}
