/*
 * Represents the fixed Global Scripts node, which maps to the BpScripts root and cannot be
 * dragged. Unlike the plain scripts folder it has an object id, taken from
 * ScriptBlockHelper.GlobalScriptId, and its label is the localized GLOBAL_SCRIPTS text.
 */
using System;
using Bellero.Core.ExplorerManagement;
using Bellero.Core.Localization;
using Bellero.Modules.ScreenDesign.Helpers;
using Bellero.Modules.ScreenDesign.Interfaces;
using Domain.Core;
using Domain.Core.Scripting;

namespace Bellero.Modules.ScreenDesign.ViewModels;

internal class GlobalScriptsExplorerItem : ExplorerItemBase, IScreenDesignExplorerItem
{
    /// <summary>
    /// Starts at -1 until a caller assigns a position.
    /// </summary>
    public int Order { get; set;} = -1;
	public GlobalScriptsExplorerItem(ExplorerItemViewModelBase root, ExplorerNode parent) :
		base(root, parent)
	{
	}

	public override string DisplayName => LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization", "GLOBAL_SCRIPTS");

	public override string IconName => ScreenExplorerIcons.GlobalScripts;

	public ScreenDesignExplorerItemType ScreenDesignExplorerItemType => ScreenDesignExplorerItemType.GlobalScripts;

	public Guid? ObjectId => ScriptBlockHelper.GlobalScriptId;

	public NavigationRootFolderType NavigationRootFolderType => NavigationRootFolderType.BpScripts;

	public void UpdateParentOnMove(ExplorerItemBase newParent)
	{
		throw new System.NotImplementedException();
	}
    public override bool CanDrag() => false;
}
