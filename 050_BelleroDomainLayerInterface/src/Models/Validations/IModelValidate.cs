namespace Bellero.DomainLayer.Interface.Models.Validations
{
    using Bellero.SharedInterfaces.Interfaces;

    using System.Collections.Generic;

    /// <summary>
    /// Model validation interface.
    /// </summary>
    public interface IModelValidate
    {
        /// <summary>Gets the identifier.</summary>
        /// <value>The identifier.</value>
        string FeedbackItemIdentifier { get; }

        /// <summary>
        /// Gets the FeedbackItemType.
        /// </summary>
        FeedbackItemType FeedbackItemType { get; }

        /// <summary>
        /// Add the error on model.
        /// </summary>
        /// <param name="feedbackItemType">feedback item type.</param>
        void AddErrorOnModel(FeedbackItemType feedbackItemType);

        /// <summary>
        /// Add the error on model.
        /// </summary>
        /// <param name="propertyName">property name</param>
        /// <param name="errorIdentifier">errors</param>
        void AddErrorOnModel(string propertyName, ErrorIdentifier errorIdentifier);

        /// <summary>
        /// Clear all the error messages.
        /// </summary>
        void ClearAllErrors();

        /// <summary>
        /// Whether the model contains error or not.
        /// </summary>
        /// <returns>true, when contain error else false.</returns>
        bool ContainsErrors();

        /// <summary>
        /// Validate the specified property.
        /// </summary>
        /// <param name="propertyName">property name</param>
        void Validate(string propertyName);

        /// <summary>
        /// Validate before simulation/build.
        /// </summary>
        /// <returns>true, if no error found.</returns>
        bool ValidateOnSimulation();

        /// <summary>
        /// Validate the properties collection.
        /// </summary>
        /// <param name="collection">properties collection</param>
        void ValidatePropertiesCollection(IEnumerable<IProperty> collection);
    }
}
