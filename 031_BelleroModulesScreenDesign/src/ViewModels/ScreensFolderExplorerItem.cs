/*
 * Represents the Screens root folder node, labelled with a localized caption and the total screen
 * count from the screen-design service. The count starts at -1 and is replaced when
 * UpdateCountAsync runs, which stores the service result and raises a DisplayName change. Unlike
 * the contents folder, this node carries the object id given at construction and cannot be
 * dragged.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core.ExplorerManagement;
using Bellero.Core.Localization;
using Bellero.Core.TabManagement;
using Bellero.Modules.ScreenDesign.Helpers;
using Bellero.Modules.ScreenDesign.Interfaces;
using Domain.Core;
using Domain.Core.Common;
using Domain.Core.ScreenDesign;

namespace Bellero.Modules.ScreenDesign.ViewModels;

internal class ScreensFolderExplorerItem : ExplorerItemBase, IChildCountExplorerItem, IScreenDesignExplorerItem
{
	private readonly IScreenDesignService _screenDesignService;
    private readonly Guid _objectId;
    /// <summary>
    /// Appears as "(-1)" in the label until the first count update finishes.
    /// </summary>
    private int _totalCount = -1;
	
    
    public int Order { get; set;} = -1;
    
	public ScreensFolderExplorerItem(Guid objectId, IScreenDesignService screenDesignService,
		ExplorerItemViewModelBase root, ExplorerNode parent) : base(root, parent)
	{
		_objectId = objectId;
		_screenDesignService = screenDesignService;
	}

	public override string DisplayName => FormattableString.Invariant($"{LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization", "FOLDER_SCREENS")} ({_totalCount})");
	
    public override string IconName => ScreenExplorerIcons.Folder;

    public ObjectType ObjectType => ObjectType.Screen;
    
	public async Task UpdateCountAsync(CancellationToken cancellationToken = default(CancellationToken))
	{
		// ConfigureAwait(true) resumes on the captured context, so the notification is raised
		// there. Example: a result of 5 gives "<FOLDER_SCREENS text> (5)".
		var totalCount = await _screenDesignService.GetTotalCountAsync(NavigationRootFolderType.Screens).ConfigureAwait(true);
		_totalCount = totalCount;
		OnPropertyChanged("DisplayName");
	}

	public ScreenDesignExplorerItemType ScreenDesignExplorerItemType => ScreenDesignExplorerItemType.ScreensFolder;

	public Guid? ObjectId => _objectId;

	public NavigationRootFolderType NavigationRootFolderType => NavigationRootFolderType.Screens;

	public void UpdateParentOnMove(ExplorerItemBase newParent)
	{
		throw new NotImplementedException();
	}
    public override bool CanDrag() => false;
}
