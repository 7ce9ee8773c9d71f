/*
 * Delegate signatures for data model notifications; each takes the sender as object plus an args
 * type, and every one except the name-change handler is generic over the model type T.
 */
namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public delegate void DataModelEventHandler<T>(object source, DataModelEventArgs<T> e );
    public delegate void DataModelNameChangedEventHandler(object source, DataModelNameChangedEventArgs e);
    public delegate void DataModelModifiedEventHandler<T>(object source, DataModelModifiedEventArgs<T> e );
    public delegate void DataModelAddedEventHandler<T>( object source, DataModelAddedEventArgs<T> e );
    public delegate void DataModelDeletedEventHandler<T>( object source, DataModelDeletedEventArgs<T> e );
}
