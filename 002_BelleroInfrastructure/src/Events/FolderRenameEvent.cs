/*
 * Prism pub-sub event FolderRenameEvent and its RenameParameter payload, which the screen
 * renumbering events and the tree view rename and renumber events also carry.
 */
using Microsoft.Practices.Prism.PubSubEvents;
using System;

namespace Bellero.Infrastructure.Events
{
    public class FolderRenameEvent : PubSubEvent<RenameParameter>
    {
    }

    public class RenameParameter
    {
        #region Properties

        public object ChangeValue { get; set; }
        public int CurrentOpenScreenID { get; set; }
        public object Source { get; set; }
        public string Type { get; set; }

        #endregion
    }
}
