namespace Bellero.DomainLayer.Interface.Models.Validations
{
    using System.Collections.Generic;

    /// <summary>
    /// Feed back item collection interface.
    /// </summary>
    public interface IFeedbackItemCollection : IEnumerable<IFeedbackItem>
    {
        /// <summary>
        /// Add the feedback item
        /// </summary>
        /// <param name="feedbackItem">feedback item</param>
        void Add(IFeedbackItem feedbackItem);

        /// <summary>
        /// Clear the feedback items.
        /// </summary>
        void Clear();

        /// <summary>
        /// Remove the other from this.
        /// </summary>
        /// <param name="other">removed feedback items collection</param>
        void ExceptWith(IEnumerable<IFeedbackItem> other);

        /// <summary>
        /// Get the feedback items by model.
        /// </summary>
        /// <param name="itemType">feedback item type</param>
        /// <param name="modelIdentifier">model identifier</param>
        /// <returns>filtered feedback items</returns>
        IEnumerable<IFeedbackItem> GetFeedbackItemsByModel(FeedbackItemType itemType, string modelIdentifier);

        /// <summary>
        /// Gets the feedback items by type.
        /// </summary>
        /// <param name="itemType">Type of the item.</param>
        /// <returns>Filtered feedback items.</returns>
        IEnumerable<IFeedbackItem> GetFeedbackItemsByType(FeedbackItemType itemType);

        /// <summary>
        /// Remove the feedback item.
        /// </summary>
        /// <param name="item">feedback item</param>
        void Remove(IFeedbackItem item);

        /// <summary>
        /// Add the other to the list.
        /// </summary>
        /// <param name="other">added feedback items collection</param>
        void UnionWith(IEnumerable<IFeedbackItem> other);
    }
}
