#region Using Directives

using Bellero.DomainLayer.Interface.Models.Universe;
using Bellero.Infrastructure.Defines;

#endregion Using Directives

namespace Bellero.Infrastructure.Interfaces.Variables
{
    /// <summary>
    /// Variable tree item; SymbolFolderName is used for symbol folder nodes.
    /// </summary>
    public interface IVariableUniverseItem : IUniverseItem
    {
        #region Properties

        /// <summary>
        /// Gets the type of the item.
        /// </summary>
        /// <value>The type of the item.</value>
        VariableUniverseItems ItemType { get; }

        /// <summary>
        /// Gets the name of the symbol folder.
        /// </summary>
        /// <value>The name of the symbol folder.</value>
        string SymbolFolderName { get; }

        #endregion Properties
    }
}
