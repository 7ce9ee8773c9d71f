/*
 * Extension helpers for validation: one reads a source's errors while tolerating a null source,
 * and the other validates a model's name and then its property collection.
 */
namespace Bellero.DomainLayer.Interface.Models.Validations
{
    using System.Collections.Generic;
    using Bellero.SharedInterfaces.Interfaces;

    /// <summary>
    /// Defines the <see cref="IValidateExtensions" /> class.
    /// </summary>
    public static class IValidateExtensions
    {
        #region Methods

        /// <summary>
        /// The GetErrorsOrEmpty.
        /// </summary>
        /// <param name="source">The source<see cref="IValidate"/>.</param>
        /// <returns>The <see cref="IEnumerable{IFeedbackItem}"/>.</returns>
        public static IEnumerable<IFeedbackItem> GetErrorsOrEmpty(this IValidate source)
        {
            if (source == null)
            {
                // A null source yields a new empty list rather than null.
                return new List<IFeedbackItem>();
            }

            // The result of GetErrors is returned unchanged, so a null from the source still
            // reaches the caller.
            return source.GetErrors();
        }

        /// <summary>
        /// The ValidateAll.
        /// </summary>
        /// <param name="modelValidate">The modelValidate<see cref="IModelValidate"/>.</param>
        public static void ValidateAll(this IModelValidate modelValidate)
        {
            if (modelValidate != null)
            {
                var propertyObject = modelValidate as IPropertyObject;

                // A model that is not an IPropertyObject is skipped, with no validation at all.
                if (propertyObject != null)
                {
                    modelValidate.Validate("Name");
                    modelValidate.ValidatePropertiesCollection(propertyObject.Properties);
                }
            }
        }

        #endregion
    }
}
