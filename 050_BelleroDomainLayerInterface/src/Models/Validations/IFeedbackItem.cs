namespace Bellero.DomainLayer.Interface.Models.Validations
{
    using Bellero.SharedInterfaces.Interfaces;

    /// <summary>Represents an interface for feedback item.</summary>
    public interface IFeedbackItem : IDictionarySerializer
    {
        /// <summary>Gets the error identifier.</summary>
        /// <value>The error identifier.</value>
        ErrorIdentifier Identifier { get; }

        /// <summary>Gets a value indicating whether this instance is build validation feedback.</summary>
        /// <value><c>true</c> if this instance is build validation feedback; otherwise, <c>false</c>.</value>
        bool IsBuildValidationFeedback { get; }

        /// <summary>Gets the type of the item.</summary>
        /// <value>The type of the item.</value>
        FeedbackItemType ItemType { get; }

        /// <summary>Gets the identifier.</summary>
        /// <value>The identifier.</value>
        string ModelIdentifier { get; }

        /// <summary>Gets the name of the property.</summary>
        /// <value>The name of the property.</value>
        string PropertyName { get; }

        /// <summary>Gets the source.</summary>
        /// <value>The source.</value>
        ServiceType Service { get; }

        /// <summary>Clones this instance.</summary>
        /// <returns>Cloned copy of the feedback item.</returns>
        IFeedbackItem Clone();
    }
}
