/*
 * Reports which panel tree commands are allowed and replaces the selection with a single universe
 * item.
 */
using Bellero.DomainLayer.Interface.Models.Universe;

namespace Bellero.Modules.ScreenDesign.Interfaces;
public interface IPanelTree
{
	bool CanCopy { get; }
	bool CanDelete { get; }
	bool CanNewFolder { get; }
	bool CanNewPanel { get; }
	bool CanOpenPanel { get; }
	bool CanPaste { get; }
	bool CanRename { get; }
	void ClearAndAddToSelectedItems(IUniverseItem selectedItem);
}
