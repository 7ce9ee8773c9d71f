/*
 * Wraps a ScreenFolderInfo as an explorer node labelled with its padded id, its name and its
 * localized navigation type. The label is computed from the wrapped info on every read, so
 * NotifyPropertyChanged must be called for bindings to pick up changes. UpdateParentOnMove
 * re-parents the node after a move.
 */
using System;
using Bellero.Core.ExplorerManagement;
using Bellero.Core.Localization;
using Bellero.Modules.ScreenDesign.Helpers;
using Bellero.Modules.ScreenDesign.Interfaces;
using Domain.Core;
using Domain.Core.ScreenDesign;

namespace Bellero.Modules.ScreenDesign.ViewModels;

internal sealed class FolderExplorerItem : ExplorerItemBase, IScreenDesignExplorerItem
{
	private readonly ScreenFolderInfo _objectInfo;

	public FolderExplorerItem(ScreenFolderInfo objectInfo, ExplorerItemViewModelBase root, ExplorerNode parent) :
		base(root, parent)
	{
		_objectInfo = objectInfo ?? throw new ArgumentNullException(nameof(objectInfo));
	}

	/// <summary>
	/// The d5 format pads the id to at least five digits: Id 42 named "Main" gives "S00042 : Main
	/// [&lt;localized navigation text&gt;]".
	/// </summary>
	public override string DisplayName => FormattableString.Invariant($"S{FolderId:d5} : {Name} [{LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization", ScreenDesignLocalizationKeys.NavigationLocalizationKeys[_objectInfo.NavigationType])}]");

    public override string IconName => ScreenExplorerIcons.Folder;

	public ScreenDesignExplorerItemType ScreenDesignExplorerItemType => ScreenDesignExplorerItemType.Folder;

	public Guid? ObjectId => _objectInfo.UniqueId;

	public int Order => _objectInfo.Order;
	
    public string Name => _objectInfo.Name;

    public NavigationRootFolderType NavigationRootFolderType => NavigationRootFolderType.Screens;

    public int FolderId => _objectInfo.Id;

	public void UpdateParentOnMove(ExplorerItemBase newParent)
	{
		Parent = newParent;
	}
	public void NotifyPropertyChanged()
	{
		OnPropertyChanged(nameof(DisplayName));
	}
}
