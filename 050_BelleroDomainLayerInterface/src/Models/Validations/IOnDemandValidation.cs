namespace Bellero.DomainLayer.Interface.Models.Validations
{
    using Bellero.DomainLayer.Interface.Services.Validation;
    using Bellero.SharedInterfaces.Interfaces;

    /// <summary>Interface for On demand validation.</summary>
    public interface IOnDemandValidation
    {
        /// <summary>Gets the token validator.</summary>
        /// <param name="script">The validator.</param>
        /// <param name="propertyObject">The property object.</param>
        /// <param name="validateProperty">The validate property.</param>
        /// <returns>Returns IValidator</returns>
        IValidator GetPropertyValidator(object script, IPropertyObject propertyObject, IProperty validateProperty);


        /// <summary>Gets the token validator.</summary>
        /// <param name="script">The validator.</param>
        /// <param name="propertyObject">The property object.</param>
        /// <param name="validateProperty">The validate property.</param>
        /// <param name="scriptName">The script Name.</param>
        /// <returns>Returns IValidator</returns>
        IValidator GetPropertyValidator(object script, IPropertyObject propertyObject, IProperty validateProperty, string scriptName);
    }
}
