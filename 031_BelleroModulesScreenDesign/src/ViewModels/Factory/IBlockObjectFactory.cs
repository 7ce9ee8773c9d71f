/*
 * Creates a tool chest content view model for a block token type; isLocalOnly defaults to false.
 */
using Bellero.DomainLayer.Interface;
using BRASANO.MiviTia.Interfaces.ViewModels;

namespace Bellero.Modules.ScreenDesign.ViewModels.Factory;
public interface IBlockObjectFactory
{
    IToolChestContentsViewModel GetTool(TokenTypes blockType, bool isLocalOnly = false);
}
