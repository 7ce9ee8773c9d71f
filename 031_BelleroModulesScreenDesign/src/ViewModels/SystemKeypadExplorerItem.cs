/*
 * Represents a system keypad node whose item type is given at construction and decides its label:
 * SystemNumericKeypad shows the numeric-keypad caption, and any other type shows the string-keypad
 * caption. The node keeps the object id it was built with, belongs to the BpScripts root, uses the
 * screen icon and cannot be dragged.
 */
using System;
using Bellero.Core.ExplorerManagement;
using Bellero.Core.Localization;
using Bellero.Modules.ScreenDesign.Helpers;
using Bellero.Modules.ScreenDesign.Interfaces;
using Domain.Core;

namespace Bellero.Modules.ScreenDesign.ViewModels;

internal sealed class SystemKeypadExplorerItem : ExplorerItemBase, IScreenDesignExplorerItem
{
	private readonly Guid _objectId;
    /// <summary>
    /// Starts at -1 until a caller assigns a position.
    /// </summary>
    public int Order { get; set;} = -1;
	public SystemKeypadExplorerItem(Guid objectId, ScreenDesignExplorerItemType screenDesignExplorerItemType,ExplorerItemViewModelBase root, ExplorerNode parent) :
		base(root, parent)
	{
        _objectId = objectId;
		ScreenDesignExplorerItemType = screenDesignExplorerItemType;
	}

	public override string DisplayName => LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization",
		ScreenDesignExplorerItemType == ScreenDesignExplorerItemType.SystemNumericKeypad ? "SYSTEM_NUMERIC_KEYPAD" : "SYSTEM_STRING_KEYPAD");

    public override string IconName => ScreenExplorerIcons.ScreenOrContent;

	public ScreenDesignExplorerItemType ScreenDesignExplorerItemType { get; }

	public Guid? ObjectId => _objectId;

	public NavigationRootFolderType NavigationRootFolderType => NavigationRootFolderType.BpScripts;

	public void UpdateParentOnMove(ExplorerItemBase newParent)
	{
		throw new NotImplementedException();
	}
    public override bool CanDrag() => false;

}
