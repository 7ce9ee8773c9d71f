/*
 * Declares target messages: a changed target object, a map of int keys to strings for removed
 * bindings, a rename that carries the id and both names, and a memberless data-changed signal.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models.Device;

namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class TargetChangedEvent : EventSubscriber<ITarget>
    {
        public TargetChangedEvent(ITarget target)
            : base(target)
        { }
    }

    public class TargetRemoveBindingEvent : EventSubscriber<Dictionary<int, string>>
    {
        public TargetRemoveBindingEvent(Dictionary<int, string> id) : base(id)
        { }
    }

    public class TargetRenamedEvent : IEventSubscribeBase
    {
        #region Constructors

        /// <summary>
        /// The constructor takes the new name before the old one, the reverse of
        /// SymbolFolderRenamedEvent. Because both are strings, swapping them still compiles.
        /// </summary>
        public TargetRenamedEvent(string newName, string oldName, int id)
        {
            this.OldName = oldName;
            this.NewName = newName;
            this.Id = id;
        }

        #endregion // Constructors

        #region Properties

        /// <summary>
        /// Target Id.
        /// </summary>
        public int Id { get; }

        /// <summary>
        /// New Target Name.
        /// </summary>
        public string NewName { get; }

        /// <summary>
        /// Old Target Name.
        /// </summary>
        public string OldName { get; }

        #endregion // Properties

    }

    public class TargetServiceDataChangedArgs : IEventSubscribeBase
    { }
}
