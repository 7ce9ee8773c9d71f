namespace Domain.Core.Common
{
    /// <summary>Published when what an editor holds of an object (a screen, by its unique id) no longer matches the project: the editor reloads it.</summary>
    public class CacheEntryExpiredEvent
    {
        public CacheEntryExpiredEvent(object key)
        {
            Key = key;
        }

        /// <summary>The unique id of the object whose data expired.</summary>
        public object Key { get; }
    }
}
