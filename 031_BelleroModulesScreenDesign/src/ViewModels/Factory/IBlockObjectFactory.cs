using Bellero.DomainLayer.Interface;
using BRASANO.BRASANOCore.Interfaces.ViewModels;

namespace Bellero.Modules.ScreenDesign.ViewModels.Factory;
public interface IBlockObjectFactory
{
    /// <summary>
    /// Gets the tool for a block type; isLocalOnly defaults to false.
    /// </summary>
    IToolChestContentsViewModel GetTool(TokenTypes blockType, bool isLocalOnly = false);
}
