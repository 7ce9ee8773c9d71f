using Bellero.DomainLayer.Interface.Models.Validations;
using System.Collections.Generic;

namespace Bellero.DomainLayer.Interface.Services.Validation
{
	#region IValidator

	/// <summary>
	/// Contains the contracts for a property validator.
	/// </summary>
	public interface IValidator
	{
		/// <summary>
		/// Gets the parameters passed to the validation function.
		/// </summary>
		IReadOnlyDictionary<string, object> ValidationParameters { get; }

		/// <summary>
		/// validates the given value
		/// </summary>
		/// <param name="value">value to validate</param>
		/// <returns>enumerable collection of error identifiers</returns>
		IEnumerable<ErrorIdentifier> Validate(object value);

		/// <summary>
		/// validates the given value with the given validation parameters
		/// </summary>
		/// <param name="value">value to validate</param>
		/// <param name="validationParameter">parameters passed to the validation function</param>
		/// <returns>enumerable collection of error identifiers</returns>
		IEnumerable<ErrorIdentifier> Validate(object value, IReadOnlyDictionary<string, object> validationParameter);
	}
	#endregion
}
