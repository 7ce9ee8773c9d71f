using Bellero.SharedInterfaces.Events;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Bellero.SharedInterfaces.Interfaces
{
    /// <summary>
    /// A value collection that manages the contents of the collection
    /// </summary>
    public interface IListProperty : IEnumerable<IPropertyCollectionValue>, INotifyCollectionChanged
    {
        /// <summary>
        /// Contents lists the same items that this collection enumerates.
        /// </summary>
        IEnumerable<IPropertyCollectionValue> Contents { get; }
        /// <summary>
        /// Count is settable, unlike ICollection, so implementers decide what assigning it means.
        /// </summary>
        int Count { get; set; }

        /// <summary>
        /// Errors raised with ErrorIdentifierArgs; RaiseError false clears an error.
        /// </summary>
        event EventHandler<ErrorIdentifierArgs> NotifyError;

        IPropertyCollectionValue this[int index] { get; }

        /// <summary>
        /// A delegate that fetches the owning object lazily instead of holding a direct reference.
        /// </summary>
        Func<IPropertyObject> GetPropertyObject { get; set; }

        /// <summary>
        /// Adds a value to the collection if it doesn't already exist
        /// </summary>
        /// <param name="value"></param>
        void Add(IPropertyCollectionValue value);

        void Clear();

        void Remove(IPropertyCollectionValue value);
    }
}
