using System;
using System.Collections.Generic;

namespace Bellero.SharedInterfaces.Interfaces
{
    /// <summary>
    /// Owns the available display resolution slots and the current choice; it is serialized and
    /// disposable.
    /// </summary>
    public interface IGraphicalTargetService : IDictionarySerializer, IDisposable
    {
        /// <summary>
        /// The selected target resolution
        /// </summary>
        ITargetResolution SelectedTarget { get; set; }

        /// <summary>
        /// A collection of IGraphicalTarget objects that act as resolution slots
        /// </summary>
        IEnumerable<ITargetResolution> TargetResolutions { get; set; }

        /// <summary>
        /// Takes the untyped saved data that restores the target list.
        /// </summary>
        void InitializeData(IList<object> data);
    }
}
