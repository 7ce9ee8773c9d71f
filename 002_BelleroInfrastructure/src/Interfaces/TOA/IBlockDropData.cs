/*
 * Drop data for a block: it adds the block's TokenTypes to the click and drop points inherited
 * from IDropData.
 */
#region Using Directives

using Bellero.DomainLayer.Interface;
using Bellero.Infrastructure.Interfaces.Screens;

#endregion

namespace Bellero.Infrastructure.Interfaces.TOA
{
    public interface IBlockDropData : IDropData
    {
        #region Properties

        TokenTypes Type { get; }

        #endregion Properties
    }
}
