/*
 * Represents the master-screen node, identified only by the screen's unique id, which is returned
 * both as ObjectId and as ScreenUniqueId. The node shows the localized MASTER_SCREEN text, uses
 * the screen icon, belongs to the Screens root and cannot be dragged.
 */
using System;
using Bellero.Core.ExplorerManagement;
using Bellero.Core.Localization;
using Bellero.Core.TabManagement;
using Bellero.Modules.ScreenDesign.Helpers;
using Bellero.Modules.ScreenDesign.Interfaces;
using Domain.Core;

namespace Bellero.Modules.ScreenDesign.ViewModels;

internal sealed class MasterScreenExplorerItem : ExplorerItemBase, IScreenDesignExplorerItem, IScreenAssociated
{
	private readonly Guid _uniqueId;
	public MasterScreenExplorerItem(Guid uniqueId, ExplorerItemViewModelBase root, ExplorerNode parent) :
		base(root, parent)
	{
		_uniqueId = uniqueId;
	}

	public override string DisplayName => LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization", "MASTER_SCREEN");

	public override string IconName => ScreenExplorerIcons.ScreenOrContent;

	public ScreenDesignExplorerItemType ScreenDesignExplorerItemType => ScreenDesignExplorerItemType.MasterScreen;

	public Guid? ObjectId => _uniqueId;

	/// <summary>
	/// Has no initializer, so it starts at 0 rather than the -1 used by the folder nodes.
	/// </summary>
	public int Order { get; set; }

	public NavigationRootFolderType NavigationRootFolderType => NavigationRootFolderType.Screens;

	public void UpdateParentOnMove(ExplorerItemBase newParent)
	{
		throw new NotImplementedException();
	}
	public override bool CanDrag() => false;

    public Guid ScreenUniqueId => _uniqueId;
}
