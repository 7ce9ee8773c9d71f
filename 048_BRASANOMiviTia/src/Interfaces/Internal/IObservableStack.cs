/*
 * Contract for a non-generic stack that raises collection and property change notifications. It
 * adds capacity, indexed access, removal of a given item and cloning.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;

namespace BRASANO.MiviTia.Interfaces.Internal
{
    public interface IObservableStack : ICollection, IEnumerable, INotifyCollectionChanged, INotifyPropertyChanged, ICloneable
    {
        int Capacity { get; }

        object this[int index] { get; }

        void Clear();

        object Peek();

        object Pop();

        void Push(object item);

        void Remove(object item);
    }
}
