using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;

namespace Bellero.DomainLayer.Interface.Services.ScreenDesign.TOA
{
    /// <summary>
    /// Defines the member for Token collection
    /// </summary>
    public interface ITokenFactory
    {
        /// <summary>
        /// Creates the TOA from the given node
        /// </summary>
        /// <param name="rootNode">script node</param>
        /// <returns>Returns the created tree</returns>
        IToken Create(ScriptNode rootNode);
    }
}
