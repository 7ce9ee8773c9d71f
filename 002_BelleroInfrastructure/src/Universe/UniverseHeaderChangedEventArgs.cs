using System;

namespace Bellero.Infrastructure.Universe
{
    /// <summary>
    /// Class representing Universe header event argument
    /// </summary>
    public class UniverseHeaderChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor of UniverseHeaderChangedEventArgs
        /// </summary>
        /// <param name="oldUniverseTreeSelectedHeader">Old universe item</param>
        /// <param name="newUniverseTreeSelectedHeader">New universe item</param>
        public UniverseHeaderChangedEventArgs(IUniverseItemViewModel oldUniverseTreeSelectedHeader, IUniverseItemViewModel newUniverseTreeSelectedHeader)
        {
            // Either header may be null; nothing here checks it, so handlers must allow for it.
            OldUniverseTreeSelectedHeader = oldUniverseTreeSelectedHeader;
            NewUniverseTreeSelectedHeader = newUniverseTreeSelectedHeader;
        }

        /// <summary>
        /// Get or set new Universe header
        /// </summary>
        public IUniverseItemViewModel NewUniverseTreeSelectedHeader { get; set; }

        /// <summary>
        /// Get or set old Universe header
        /// </summary>
        public IUniverseItemViewModel OldUniverseTreeSelectedHeader { get; set; }
    }
}
