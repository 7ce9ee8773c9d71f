#region Using Directives

using Bellero.DomainLayer.Interface.Models.Universe;

#endregion Using Directives

namespace Bellero.Infrastructure.Universe
{
    /// <summary>
    /// Tree item that tells whether it can be dragged or accept drops.
    /// </summary>
    public interface IDragDropUniverseItem : IUniverseItem
    {
        #region Properties

        /// <summary>
        /// False keeps the item from being dragged.
        /// </summary>
        bool DragAllowed { get; }

        /// <summary>
        /// False keeps other items from being dropped on it.
        /// </summary>
        bool DropAllowed { get; }

        #endregion Properties
    }
}
