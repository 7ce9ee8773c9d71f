namespace Bellero.SharedInterfaces.Interfaces
{
    /// <summary>
    /// Despite the name, true means a dynamically populated list whose child order must stay fixed.
    /// </summary>
    public interface ISortableProperty
    {
        /// <summary>
        /// This might be confusing but the name is actually Sortable but it is being used to denote a list is dynamically
        /// populated and it's children order should not be changed.
        /// </summary>
        bool Sortable { get; set; }
    }
}
