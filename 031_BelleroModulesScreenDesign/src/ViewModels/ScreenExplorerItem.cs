/*
 * Wraps a ScreenInfo as an explorer node whose label shows the padded screen id, name and
 * localized layout, and whose icon marks the parent's initial screen. Both values are computed on
 * each read, so NotifyPropertyChanged and UpdateIcon must be called for bindings to see changes in
 * the wrapped info.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.Core.ExplorerManagement;
using Bellero.Core.Localization;
using Bellero.Core.TabManagement;
using Bellero.Modules.ScreenDesign.Helpers;
using Bellero.Modules.ScreenDesign.Interfaces;
using Domain.Core;
using Domain.Core.ScreenDesign;

namespace Bellero.Modules.ScreenDesign.ViewModels;

internal sealed class ScreenExplorerItem : ExplorerItemBase, IScreenDesignExplorerItem, IScreenAssociated
{
	private readonly ScreenInfo _screenInfo;
    /// <summary>
    /// Built once per type from ScreenHelper.GetLayoutItems and keyed by layout type; ToDictionary
    /// throws if two items share a layout type.
    /// </summary>
    private static readonly IDictionary<LayoutType, LayoutSelectionItem> LayoutItems;

	static ScreenExplorerItem()
	{
		LayoutItems = ScreenHelper.GetLayoutItems().ToDictionary(x => x.LayoutType);
	}

	public ScreenExplorerItem(ScreenInfo screenInfo, ExplorerItemViewModelBase root, ExplorerNode parent) : base(root, parent)
	{
		_screenInfo = screenInfo ?? throw new ArgumentNullException(nameof(screenInfo));
	}

	public void NotifyPropertyChanged()
	{
		OnPropertyChanged(nameof(DisplayName));
	}

    public void UpdateIcon()
    {
        OnPropertyChanged(nameof(IconName));
    }

	/// <summary>
	/// The indexer throws KeyNotFoundException for a layout type missing from LayoutItems. Example:
	/// Id 7 named "Main" gives "S00007 : Main [&lt;layout text&gt;]".
	/// </summary>
	public override string DisplayName => FormattableString.Invariant($"S{PanelId:d5} : {Name} [{LayoutItems[_screenInfo.LayoutType].Value}]");

    public int PanelId => _screenInfo.Id;

    public override string IconName
    {
	    get
	    {
		    return IsInitialScreen() ? ScreenExplorerIcons.InitialScreen : ScreenExplorerIcons.ScreenOrContent;
        }
    }

    private bool IsInitialScreen()
    {
        // With no parent the lifted comparison yields false, so the ordinary screen icon is used.
        return _screenInfo.Parent?.InitialScreenId == PanelId;
    }

	public ScreenDesignExplorerItemType ScreenDesignExplorerItemType => ScreenDesignExplorerItemType.Screen;

	public Guid? ObjectId => _screenInfo.UniqueId;

	public int Order => _screenInfo.Order;

	public NavigationRootFolderType NavigationRootFolderType
	{
		get
		{
			// ScreenDesignExplorerItemType is fixed to Screen here, so this yields Screens.
			return ScreenDesignExplorerItemType == ScreenDesignExplorerItemType.Screen
				? NavigationRootFolderType.Screens
				: NavigationRootFolderType.Contents;
		}
	}

	public void UpdateParentOnMove(ExplorerItemBase newParent)
	{
		Parent = newParent;
	}

    public string Name => _screenInfo.Name;

    public Guid ScreenUniqueId => _screenInfo.UniqueId;
}
