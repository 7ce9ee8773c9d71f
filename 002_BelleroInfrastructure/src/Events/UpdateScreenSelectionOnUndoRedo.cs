using System;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Infrastructure.Events
{
    /// <summary>
    /// Event to inform the Tree View to select a given screen after an UndoRedo
    /// </summary>
    public class UpdateScreenSelectionOnUndoRedo : PubSubEvent<Tuple<int, string>> { }
}
