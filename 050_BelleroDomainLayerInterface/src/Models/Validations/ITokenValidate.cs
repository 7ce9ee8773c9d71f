namespace Bellero.DomainLayer.Interface.Models.Validations
{
    using System.Collections.Generic;

    /// <summary>Interface for Token Validation.</summary>
    public interface ITokenValidate
    {
        /// <summary>
        /// Clears the error.
        /// </summary>
        void ClearError();

        /// <summary>
        /// Updates the errors.
        /// </summary>
        void UpdateErrors();

        /// <summary>
        /// Revalidates everything the token covers. ValidateToken only returns its own errors.
        /// </summary>
        void ValidateAll();

        /// <summary>
        /// Validates the token.
        /// </summary>
        /// <returns>ErrorCodes List</returns>
        IEnumerable<ErrorIdentifier> ValidateToken();
    }
}
