namespace Bellero.DomainLayer.Interface.Models.ScreenDesign
{
    using Bellero.DomainLayer.Interface.Models.Validations;
    using Bellero.SharedInterfaces.Interfaces;

    /// <summary>
    /// ValidationRule for property based on custom scripts.
    /// </summary>
    public interface IValidationRule
    {
        /// <summary>
        /// Validates the specified property.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <returns>
        /// Validated message.
        /// </returns>
        ErrorIdentifier Validate(IProperty property);
    }
}
