/*
 * Represents the fixed Contents folder node in the screen-design explorer, whose label shows a
 * total item count fetched from the screen-design service. The count starts at -1 and changes only
 * when UpdateCountAsync runs, which stores the service result and raises a DisplayName change so
 * bound views re-read the label. The node maps to the Contents root, has no object id and cannot
 * be dragged.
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

internal class ContentsFolderExplorerItem : ExplorerItemBase, IChildCountExplorerItem, IScreenDesignExplorerItem
{
	private readonly IScreenDesignService _screenDesignService;
	/// <summary>
	/// Shown as "(-1)" in the label until the first count update completes.
	/// </summary>
	private int _totalCount = -1;
	public int Order { get; set;} = -1;

	public ContentsFolderExplorerItem(IScreenDesignService screenDesignService, ExplorerItemViewModelBase root, ExplorerNode parent) : base(root, parent)
	{
		_screenDesignService = screenDesignService;
	}

	public override string DisplayName => FormattableString.Invariant($"{LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization", "FOLDER_CONTENTS")} ({_totalCount})");
	
	public override string IconName => ScreenExplorerIcons.Folder;

	public ObjectType ObjectType => ObjectType.Content;
    
	public async Task UpdateCountAsync(CancellationToken cancellationToken = default(CancellationToken))
	{
		// ConfigureAwait(true) resumes on the captured context, so the notification below is
		// raised there. Example: a result of 12 yields "<FOLDER_CONTENTS text> (12)".
		var totalCount = await _screenDesignService.GetTotalCountAsync(NavigationRootFolderType.Contents).ConfigureAwait(true);
		_totalCount = totalCount;
		OnPropertyChanged("DisplayName");
	}

	public ScreenDesignExplorerItemType ScreenDesignExplorerItemType => ScreenDesignExplorerItemType.ContentsFolder;

	public Guid? ObjectId => null;

	public NavigationRootFolderType NavigationRootFolderType => NavigationRootFolderType.Contents;

	public void UpdateParentOnMove(ExplorerItemBase newParent)
	{
		throw new NotImplementedException();
	}
	public override bool CanDrag() => false;
}
