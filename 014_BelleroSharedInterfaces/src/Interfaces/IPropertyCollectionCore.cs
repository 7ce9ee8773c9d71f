/*
 * A disposable, change-notifying collection of IProperty that also offers an untyped get and set
 * indexer keyed by a string lookup.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Bellero.SharedInterfaces.Interfaces
{
    public interface IPropertyCollectionCore : INotifyPropertyChanged, ICollection<IProperty>, IDisposable, INotifyCollectionChanged
    {
        object this[string lookup] { get; set; }
    }
}
