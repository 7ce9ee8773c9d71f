/*
 * Groups progress and symbol messages. Two wrap a ProgressBarInfo or an int through
 * EventSubscriber<T>, one wraps a list of strings, and SymbolFolderRenamedEvent holds an old and a
 * new name with public setters.
 */
using System.Collections.Generic;

namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class SimulateProgressUpdateEvent : EventSubscriber<ProgressBarInfo>
    {
        public SimulateProgressUpdateEvent(ProgressBarInfo progressParameters) : base(progressParameters)
        { }
    }

    public class SymbolContainerListAddEvent : EventSubscriber<List<string>>
    {
        private List<string> ContainerList;
        public SymbolContainerListAddEvent(List<string> eventArgs) : base(eventArgs)
        {
            this.ContainerList = eventArgs;
        }
    }

    public class SymbolFolderRenamedEvent : IEventSubscribeBase
    {
        /// <summary>
        /// The old name comes first, then the new name. Both properties stay writable after
        /// construction.
        /// </summary>
        public SymbolFolderRenamedEvent(string oldName, string newName)
        {
            OldName = oldName;
            NewName = newName;
        }

        public string NewName { get; set; }

        public string OldName { get; set; }
    }

    /// <summary>
    /// This class is not sealed: ReplaceFreeBlockStatementsProgressValueEvent derives from it and
    /// adds a string key.
    /// </summary>
    public class UpdateProgressValueEvent : EventSubscriber<int>
    {
        public UpdateProgressValueEvent(int id) : base(id)
        { }
    }
}
