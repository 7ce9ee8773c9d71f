/*
 * Undoes or redoes one keyed value, generic over key and value.
 */
namespace BRASANO.MiviTia.Interfaces.Internal
{
    public interface IUndoProcessor<TKey, TValue>
    {
        void Redo(TKey key, TValue value);
        void Undo(TKey key, TValue value);
    }
}
