using System.Threading.Tasks;
using BelleRo.ScreenDesigner.Core.Contracts;

namespace BRASANO.Core.Contracts
{
    /// <summary>What a content display on a screen asks for the content it shows: the root element of the content with the number.</summary>
    public interface IContentElementLoader
    {
        Task<IElement> GetContentRootElementAsync(int contentId);
    }
}
