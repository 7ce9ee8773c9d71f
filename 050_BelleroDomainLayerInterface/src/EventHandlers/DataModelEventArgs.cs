using System;

namespace Bellero.DomainLayer.Interface.EventHandlers
{
    /// <summary>
    /// Arguments of the generic model event handlers (DataModelEvents): a model of type T.
    /// </summary>
    public class DataModelEventArgs<T> : EventArgs
    {
    }

    /// <summary>
    /// Arguments of DataModelModifiedEventHandler: a model of type T was modified.
    /// </summary>
    public class DataModelModifiedEventArgs<T> : EventArgs
    {
    }

    /// <summary>
    /// Arguments of DataModelAddedEventHandler: a model of type T was added.
    /// </summary>
    public class DataModelAddedEventArgs<T> : EventArgs
    {
    }

    /// <summary>
    /// Arguments of DataModelDeletedEventHandler: a model of type T was deleted.
    /// </summary>
    public class DataModelDeletedEventArgs<T> : EventArgs
    {
    }
}
