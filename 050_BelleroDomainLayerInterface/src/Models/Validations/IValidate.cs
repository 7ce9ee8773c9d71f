namespace Bellero.DomainLayer.Interface.Models.Validations
{
    using System.Collections.Generic;

    /// <summary>
    /// Node in a validation tree. ValidateTargets lists the child nodes whose errors also count.
    /// </summary>
    public interface IValidate
    {
        /// <summary>Gets the first error level.</summary>
        /// <value>The first error level.</value>
        ErrorLevels FirstErrorLevel { get; }

        /// <summary>
        /// Child validation nodes checked together with this one.
        /// </summary>
        IEnumerable<IValidate> ValidateTargets { get; }

        /// <summary>
        /// Attaches feedback items under a property name.
        /// </summary>
        void AddError(string propertyName, IEnumerable<IFeedbackItem> feedbackItems);

        /// <summary>Gets the errors.</summary>
        /// <returns>List of error codes</returns>
        IEnumerable<IFeedbackItem> GetErrors();
    }
}
