/*
 * Validates language limits through a static table that maps a property key to a check function.
 * The table is filled once, in the static constructor, and GetValidationFunction hands out its
 * entries. Each check reads the count argument as an integer and looks up a language service in
 * the parameters under "Service". It compares the count against that service's maximum and returns
 * a list with at most one error.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services.Language;

namespace Bellero.DomainLayer.Services.Language
{
	/// <summary>
	/// Holds no instance state; every member is static and reads the shared function table.
	/// </summary>
	public class LanguageServiceValidator
	{
		/// <summary>
		/// Keys are matched exactly as written, so a caller must use "LanuageRegionCount" and
		/// "LanguageTextCount" exactly as spelled.
		/// </summary>
		static IDictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>> validationFunctions;

		static LanguageServiceValidator()
		{
			SetValidationFunctions();
		}

		private static void SetValidationFunctions()
		{
			validationFunctions = new Dictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>>();
			validationFunctions.Add("LanuageRegionCount", ValidateRegionCount);
			validationFunctions.Add("LanguageTextCount", ValidateTextCount);
		}

		/// <summary>
		/// An unparsable count leaves the parsed value at 0. If no service is found, the result is
		/// an empty list.
		/// </summary>
		private static IEnumerable<ErrorIdentifier> ValidateRegionCount(object count, IReadOnlyDictionary<string, object> parameters)
		{
			List<ErrorIdentifier> errors = new List<ErrorIdentifier>();
			parameters.TryGetValue("Service", out ILanguageService languageService);
			Int32.TryParse(Convert.ToString(count, CultureInfo.InvariantCulture), out Int32 regioncount);
			if (languageService != null)
			{
				int value = languageService.GetMaximumLanguageRegionCount();
				// Equal values pass. With a maximum of 5, a count of "7" parses to 7, and 5 < 7
				// adds an error that carries 5. A count of 5 adds nothing.
				if (value < regioncount)
				{
					errors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MAX_LANGUAGE_REGION_COUNT", value));
				}
			}
			return errors;
		}

		private static IEnumerable<ErrorIdentifier> ValidateTextCount(object count, IReadOnlyDictionary<string, object> parameters)
		{
			List<ErrorIdentifier> errors = new List<ErrorIdentifier>();
			parameters.TryGetValue("Service", out ILanguageService languageService);
			Int32.TryParse(Convert.ToString(count, CultureInfo.InvariantCulture), out Int32 textcount);
			if (languageService != null)
			{
				int value = languageService.GetMaximumLanguageTextCount();
				if (value < textcount)
				{
					errors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MAX_LANGUAGE_TEXT_COUNT", value));
				}
			}
			return errors;
		}

		/// <summary>
		/// Returns null for a key that is not in the table.
		/// </summary>
		public static Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>> GetValidationFunction(string propertyName)
		{
			validationFunctions.TryGetValue(propertyName, out var validationFunction);
			return validationFunction;
		}
	}
}
