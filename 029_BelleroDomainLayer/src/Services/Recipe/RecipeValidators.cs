/*
 * Validates the recipe editor's InputMax, InputMin, Value and RecipeValue properties of an
 * ingredient and returns lists of ErrorIdentifier entries keyed by localization message keys. A
 * static map, filled once by the type initializer, ties each property name to a validator. Callers
 * fetch a validator through GetValidationFunction and pass it the edited value plus a parameter
 * dictionary that may hold the ingredient under "Recipe" and a property collection under
 * "Properties". Each numeric validator looks up the ingredient's variable through the recipe
 * service and dispatches on its data type (SINT, INT, REAL and so on) to a per-type checker, which
 * parses the text and compares it with that type's limits or the configured bounds. A finishing
 * step then pads the list with LeaveSaveDialog entries for the related keys that did not fire.
 * Parse failures go through GetError or GetErrorRecipeValue, which separate negative numbers from
 * text that is not a number at all.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Recipe;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Recipe;
using Bellero.SharedInterfaces;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.SharedInterfaces.Extensions;
using LocalizationType = Bellero.DomainLayer.Interface.LocalizationType;

namespace Bellero.DomainLayer.Services.Recipe
{
	/// <summary>
	/// Every member is static and there is no instance state. The only shared state is the
	/// validator map, which is written once in the type initializer and afterwards only read by the
	/// code shown here.
	/// </summary>
	public class RecipeValidators
	{
		/// <summary>
		/// Maps a property name to a validator that takes the edited value and the parameter
		/// dictionary. Keys use the default case-sensitive string comparer, so "inputmax" does not
		/// find the InputMax validator. Four entries are registered.
		/// </summary>
		private static IDictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>> validationFunctions;

		/// <summary>
		/// Runs once, before the first use of any static member, so the map is populated before
		/// GetValidationFunction or GetAllValidationFunctions can read it.
		/// </summary>
		static RecipeValidators()
		{
			RecipeValidators.SetValidationFunctions();
		}

		/// <summary>
		/// Resolves the recipe service from the domain service locator on every call and looks up
		/// the variable named by the ingredient's VariableType. When that lookup returns null, the
		/// out variable is null and the result stays at the enum's default value. In that case the
		/// callers' switches and CanInputEnable alone decide what happens next.
		/// </summary>
		private static VariableTypes GetVariableType(IIngredient ingredient, out IVariable variable)
		{
			IRecipeService service = DomainServiceLocator.Default.Resolve<IRecipeService>();
			VariableTypes variableType = default(VariableTypes);

			variable = service.GetVariable(ingredient.VariableType);

			if (variable != null)
			{
				variableType = variable.VariableType;
			}

			return variableType;
		}

		private static void SetValidationFunctions()
		{
			// The dictionary is created fresh here. Add throws on a duplicate key, so each name
			// below must appear only once.
			RecipeValidators.validationFunctions = new Dictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>>();
			RecipeValidators.validationFunctions.Add("InputMax", new Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>(RecipeValidators.ValidateMax));
			RecipeValidators.validationFunctions.Add("InputMin", new Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>(RecipeValidators.ValidateMin));
			// Value is not checked numerically; its validator only tests whether the ingredient's
			// Value property holds a binding.
			RecipeValidators.validationFunctions.Add("Value", new Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>(RecipeValidators.ValidateValue));
			RecipeValidators.validationFunctions.Add("RecipeValue", new Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>(RecipeValidators.ValidateRecipeValue));
		}

		/// <summary>
		/// Completes the list returned by ValidateMax so that it names each of ERROR_MESSAGE_MAX,
		/// ERROR_MESSAGE_RANGE and ERROR_MESSAGE_INVALID_FORMAT. The per-type max checkers add at
		/// most one entry, so whichever key is present keeps its own level and the other two are
		/// appended at LeaveSaveDialog. Example: an INT value of 5 against an InputMin of 10
		/// produces a CanNotSave MAX entry, and this step then adds RANGE and INVALID_FORMAT.
		/// </summary>
		private static void UpdateErrorsForMaxValue(List<ErrorIdentifier> errors)
		{
			if (errors.Any((ErrorIdentifier err) => err.ErrorMessageKey == "ERROR_MESSAGE_MAX"))
			{
				// UpdateErrorsForRange supplies exactly the two keys other than MAX.
				RecipeValidators.UpdateErrorsForRange(ref errors);
			}
			else if (errors.Any((ErrorIdentifier err) => err.ErrorMessageKey == "ERROR_MESSAGE_RANGE"))
			{
				// A RANGE entry from a checker means MAX and INVALID_FORMAT are the ones still
				// missing.
				errors.Add(new ErrorIdentifier(ErrorLevels.LeaveSaveDialog, "ERROR_MESSAGE_MAX", string.Empty));
				errors.Add(new ErrorIdentifier(ErrorLevels.LeaveSaveDialog, "ERROR_MESSAGE_INVALID_FORMAT", string.Empty));
			}
			else if (errors.Any((ErrorIdentifier err) => err.ErrorMessageKey == "ERROR_MESSAGE_INVALID_FORMAT"))
			{
				// GetError produced INVALID_FORMAT, so MAX and RANGE are appended.
				errors.Add(new ErrorIdentifier(ErrorLevels.LeaveSaveDialog, "ERROR_MESSAGE_MAX", string.Empty));
				errors.Add(new ErrorIdentifier(ErrorLevels.LeaveSaveDialog, "ERROR_MESSAGE_RANGE", string.Empty));
			}
			else if (!errors.Any())
			{
				// For an empty list the range helper adds RANGE and INVALID_FORMAT, and MAX is
				// appended after them, giving three LeaveSaveDialog entries.
				RecipeValidators.UpdateErrorsForRange(ref errors);
				errors.Add(new ErrorIdentifier(ErrorLevels.LeaveSaveDialog, "ERROR_MESSAGE_MAX", string.Empty));
			}
		}

		/// <summary>
		/// Mirror of UpdateErrorsForMaxValue for ValidateMin, with ERROR_MESSAGE_MIN in place of
		/// ERROR_MESSAGE_MAX. The per-type min checkers also add at most one entry, so the finished
		/// list names MIN, RANGE and INVALID_FORMAT once each.
		/// </summary>
		private static void UpdateErrorsForMinValue(List<ErrorIdentifier> errors)
		{
			if (errors.Any((ErrorIdentifier err) => err.ErrorMessageKey == "ERROR_MESSAGE_MIN"))
			{
				RecipeValidators.UpdateErrorsForRange(ref errors);
			}
			else if (errors.Any((ErrorIdentifier err) => err.ErrorMessageKey == "ERROR_MESSAGE_RANGE"))
			{
				errors.Add(new ErrorIdentifier(ErrorLevels.LeaveSaveDialog, "ERROR_MESSAGE_MIN", string.Empty));
				errors.Add(new ErrorIdentifier(ErrorLevels.LeaveSaveDialog, "ERROR_MESSAGE_INVALID_FORMAT", string.Empty));
			}
			else if (errors.Any((ErrorIdentifier err) => err.ErrorMessageKey == "ERROR_MESSAGE_INVALID_FORMAT"))
			{
				errors.Add(new ErrorIdentifier(ErrorLevels.LeaveSaveDialog, "ERROR_MESSAGE_MIN", string.Empty));
				errors.Add(new ErrorIdentifier(ErrorLevels.LeaveSaveDialog, "ERROR_MESSAGE_RANGE", string.Empty));
			}
			else if (!errors.Any())
			{
				// An empty list, as when no ingredient was passed or the type is not numeric, ends
				// with RANGE, INVALID_FORMAT and MIN, all at LeaveSaveDialog.
				RecipeValidators.UpdateErrorsForRange(ref errors);
				errors.Add(new ErrorIdentifier(ErrorLevels.LeaveSaveDialog, "ERROR_MESSAGE_MIN", string.Empty));
			}
		}

		/// <summary>
		/// Appends RANGE and INVALID_FORMAT at LeaveSaveDialog. The ref modifier does not change
		/// the outcome here, because the list is only added to and never reassigned.
		/// </summary>
		private static void UpdateErrorsForRange(ref List<ErrorIdentifier> errors)
		{
			errors.Add(new ErrorIdentifier(ErrorLevels.LeaveSaveDialog, "ERROR_MESSAGE_RANGE", string.Empty));
			errors.Add(new ErrorIdentifier(ErrorLevels.LeaveSaveDialog, "ERROR_MESSAGE_INVALID_FORMAT", string.Empty));
		}

		/// <summary>
		/// Completes the list from ValidateRecipeValue so that it names each of
		/// ERROR_MESSAGE_VALIDATE_RECIPEVALUE_EMPTY, ERROR_MESSAGE_VALIDATE_RECIPEVALUE_RANGE and
		/// ERROR_MESSAGE_INVALID_FORMAT, appending the missing ones at LeaveSaveDialog. Example: an
		/// empty text on a NONE-typed ingredient yields a CanNotSave EMPTY entry, after which RANGE
		/// and INVALID_FORMAT are added.
		/// </summary>
		private static void UpdateErrorsForRecipeValue(List<ErrorIdentifier> errors)
		{
			if (errors.Any((ErrorIdentifier err) => err.ErrorMessageKey == "ERROR_MESSAGE_VALIDATE_RECIPEVALUE_EMPTY"))
			{
				errors.Add(new ErrorIdentifier(ErrorLevels.LeaveSaveDialog, "ERROR_MESSAGE_VALIDATE_RECIPEVALUE_RANGE", string.Empty));
				errors.Add(new ErrorIdentifier(ErrorLevels.LeaveSaveDialog, "ERROR_MESSAGE_INVALID_FORMAT", string.Empty));
			}
			else if (errors.Any((ErrorIdentifier err) => err.ErrorMessageKey == "ERROR_MESSAGE_VALIDATE_RECIPEVALUE_RANGE"))
			{
				errors.Add(new ErrorIdentifier(ErrorLevels.LeaveSaveDialog, "ERROR_MESSAGE_VALIDATE_RECIPEVALUE_EMPTY", string.Empty));
				errors.Add(new ErrorIdentifier(ErrorLevels.LeaveSaveDialog, "ERROR_MESSAGE_INVALID_FORMAT", string.Empty));
			}
			else if (errors.Any((ErrorIdentifier err) => err.ErrorMessageKey == "ERROR_MESSAGE_INVALID_FORMAT"))
			{
				errors.Add(new ErrorIdentifier(ErrorLevels.LeaveSaveDialog, "ERROR_MESSAGE_VALIDATE_RECIPEVALUE_RANGE", string.Empty));
				errors.Add(new ErrorIdentifier(ErrorLevels.LeaveSaveDialog, "ERROR_MESSAGE_VALIDATE_RECIPEVALUE_EMPTY", string.Empty));
			}
			// This check is not chained with else. It is still reached only when none of the
			// branches above added anything, because each of them leaves the list non-empty. An
			// empty list, as when no matching recipe value was found, therefore receives all three
			// keys.
			if (!errors.Any())
			{
				errors.Add(new ErrorIdentifier(ErrorLevels.LeaveSaveDialog, "ERROR_MESSAGE_VALIDATE_RECIPEVALUE_RANGE", string.Empty));
				errors.Add(new ErrorIdentifier(ErrorLevels.LeaveSaveDialog, "ERROR_MESSAGE_VALIDATE_RECIPEVALUE_EMPTY", string.Empty));
				errors.Add(new ErrorIdentifier(ErrorLevels.LeaveSaveDialog, "ERROR_MESSAGE_INVALID_FORMAT", string.Empty));
			}
		}

		/// <summary>
		/// Validator registered for InputMax. It extracts the text through
		/// RecipeControlValidators.GetPropertyObjectValue. A per-type check runs only when three
		/// conditions hold: an ingredient is present, its variable type is one CanInputEnable
		/// accepts, and OverwriteInputRange is off. It then reads the current InputMin from the
		/// property collection as the lower bound. The list is always finished by
		/// UpdateErrorsForMaxValue, so a missing ingredient or an unsupported type still returns
		/// three LeaveSaveDialog entries.
		/// </summary>
		private static IEnumerable<ErrorIdentifier> ValidateMax(object value, IReadOnlyDictionary<string, object> parameter)
		{
			List<ErrorIdentifier> errors = new List<ErrorIdentifier>();
			IIngredient recipe;
			string strValue = RecipeControlValidators.GetPropertyObjectValue(value);

			// A null ingredient stored under "Recipe" is treated the same as a missing entry.
			if (parameter.TryGetValue("Recipe", out recipe) && recipe != null)
			{
				VariableTypes variableType = GetVariableType(recipe, out IVariable variable);
				// With OverwriteInputRange on, no per-type check runs at all, and the result is
				// only the three filler entries.
				if (CanInputEnable(variableType) && !recipe.OverwriteInputRange)
				{
					IPropertyCollection properties;
					string inputMin = string.Empty;
					// A missing "Properties" entry leaves inputMin empty, which the checkers turn
					// into a lower bound of 0. Example: with no property collection, an INT
					// InputMax of -5 is compared against 0 and yields ERROR_MESSAGE_MAX.
					parameter.TryGetValue("Properties", out properties);
					if (properties != null)
					{
						// The bound is formatted with the invariant culture, while the checkers
						// parse it with the current culture's number settings.
						inputMin = Convert.ToString(properties["InputMin"], CultureInfo.InvariantCulture);
					}

					if (recipe != null)
					{
						// Types that share a storage width share a checker: USINT and BYTE, UDINT
						// and DWORD, ULINT and LWORD, UINT and WORD. Types outside these cases
						// never reach this switch, since CanInputEnable has already rejected them.
						switch (variableType)
						{
							case VariableTypes.SINT:

								RecipeValidators.ValidateSINTMaxValue(errors, recipe, strValue, inputMin);
								break;
							case VariableTypes.USINT:
							case VariableTypes.BYTE:
								RecipeValidators.ValidateUSINTMaxValue(errors, recipe, strValue, inputMin);
								break;
							case VariableTypes.INT:
								RecipeValidators.ValidateINTMaxValue(errors, recipe, strValue, inputMin);
								break;
							case VariableTypes.DINT:
								RecipeValidators.ValidateDINTMaxValue(errors, recipe, strValue, inputMin);
								break;
							case VariableTypes.UDINT:
							case VariableTypes.DWORD:
								RecipeValidators.ValidateUDINTMaxValue(errors, recipe, strValue, inputMin);
								break;
							case VariableTypes.LINT:
								RecipeValidators.ValidateLINTMaxValue(errors, recipe, strValue, inputMin);
								break;
							case VariableTypes.LREAL:
								RecipeValidators.ValidateLREALMaxValue(errors, recipe, strValue, inputMin);
								break;
							case VariableTypes.ULINT:
							case VariableTypes.LWORD:
								RecipeValidators.ValidateULINTMaxValue(errors, recipe, strValue, inputMin);
								break;
							case VariableTypes.REAL:
								RecipeValidators.ValidateREALMaxValue(errors, recipe, strValue, inputMin);
								break;
							case VariableTypes.UINT:
							case VariableTypes.WORD:
								RecipeValidators.ValidateUINTMaxValue(errors, recipe, strValue, inputMin);
								break;
						}
					}
				}
			}

			// Runs even when no checker ran, so the caller always receives all three keys.
			RecipeValidators.UpdateErrorsForMaxValue(errors);
			return errors;
		}

		/// <summary>
		/// Counterpart of ValidateMax for InputMin. The current InputMax from the property
		/// collection is the upper bound handed to the per-type min checkers, and
		/// UpdateErrorsForMinValue finishes the list.
		/// </summary>
		private static IEnumerable<ErrorIdentifier> ValidateMin(object value, IReadOnlyDictionary<string, object> parameter)
		{
			List<ErrorIdentifier> errors = new List<ErrorIdentifier>();
			IIngredient recipe;
			string strValue = RecipeControlValidators.GetPropertyObjectValue(value);

			if (parameter.TryGetValue("Recipe", out recipe) && recipe != null)
			{
				VariableTypes variableType = GetVariableType(recipe, out IVariable variable);
				if (CanInputEnable(variableType) && !recipe.OverwriteInputRange)
				{
					IPropertyCollection properties;
					string inputMax = string.Empty;
					// Without a property collection inputMax stays empty and becomes an upper
					// bound of 0. Any InputMin of 0 or more then yields ERROR_MESSAGE_MIN, because
					// the minimum must be strictly below the maximum.
					parameter.TryGetValue("Properties", out properties);
					if (properties != null)
					{
						inputMax = Convert.ToString(properties["InputMax"], CultureInfo.InvariantCulture);
					}

					if (recipe != null)
					{
						// Same type grouping as in ValidateMax; each case hands the text and the
						// upper bound to the matching min checker.
						switch (variableType)
						{
							case VariableTypes.SINT:
								RecipeValidators.ValidateSINTMinValue(errors, recipe, strValue, inputMax);
								break;
							case VariableTypes.USINT:
							case VariableTypes.BYTE:
								RecipeValidators.ValidateUSINTMinValue(errors, recipe, strValue, inputMax);
								break;
							case VariableTypes.INT:
								RecipeValidators.ValidateINTMinValue(errors, recipe, strValue, inputMax);
								break;
							case VariableTypes.DINT:
								RecipeValidators.ValidateDINTMinValue(errors, recipe, strValue, inputMax);
								break;
							case VariableTypes.UDINT:
							case VariableTypes.DWORD:
								RecipeValidators.ValidateUDINTMinValue(errors, recipe, strValue, inputMax);
								break;
							case VariableTypes.LINT:
								RecipeValidators.ValidateLINTMinValue(errors, recipe, strValue, inputMax);
								break;
							case VariableTypes.LREAL:
								RecipeValidators.ValidateLREALMinValue(errors, recipe, strValue, inputMax);
								break;
							case VariableTypes.ULINT:
							case VariableTypes.LWORD:
								RecipeValidators.ValidateULINTMinValue(errors, recipe, strValue, inputMax);
								break;
							case VariableTypes.REAL:
								RecipeValidators.ValidateREALMinValue(errors, recipe, strValue, inputMax);
								break;

							case VariableTypes.UINT:
							case VariableTypes.WORD:
								RecipeValidators.ValidateUINTMinValue(errors, recipe, strValue, inputMax);
								break;
						}
					}
				}
			}

			// Same finishing step as in ValidateMax, with MIN in place of MAX.
			RecipeValidators.UpdateErrorsForMinValue(errors);
			return errors;
		}

		/// <summary>
		/// Validator registered for RecipeValue. The value must be an IRecipeValue, and its
		/// RecipeValueText is validated only when the ingredient also holds a recipe value whose
		/// recipe has the same name. The match only gates the check; the text examined is the one
		/// passed in, not the matched entry's. The per-type checkers compare against either the
		/// variable's limits or the ingredient's InputMin and InputMax, and NONE-typed ingredients
		/// are only checked for emptiness.
		/// </summary>
		private static IEnumerable<ErrorIdentifier> ValidateRecipeValue(object value, IReadOnlyDictionary<string, object> parameter)
		{
			List<ErrorIdentifier> errors = new List<ErrorIdentifier>();
			// A value of any other type gives null here, which skips validation and leaves only
			// the finishing step.
			IRecipeValue recipeValue = value as IRecipeValue;

			string strValue = recipeValue?.RecipeValueText;
			if (parameter.TryGetValue("Recipe", out IIngredient recipe) && recipe != null && recipeValue != null)
			{
				// String equality here is ordinal and case-sensitive. If the passed value has no
				// recipe, its name is null, and only an entry whose recipe name is also null
				// matches.
				IRecipeValue matchingRecipeValue = recipe.RecipeValues.Where(x => x.Recipe.Name == recipeValue?.Recipe?.Name).FirstOrDefault();
				if (matchingRecipeValue != null)
				{
					VariableTypes variableType = GetVariableType(recipe, out IVariable variable);
					// Unlike ValidateMax, this switch also handles NONE and does not consult
					// CanInputEnable. Any type not listed adds nothing before the finishing step.
					switch (variableType)
					{
						case VariableTypes.SINT:
							RecipeValidators.ValidateSINTRecipeValue(errors, recipe, variable, strValue);
							break;
						case VariableTypes.USINT:
						case VariableTypes.BYTE:
							RecipeValidators.ValidateUSINTRecipeValue(errors, recipe, variable, strValue);
							break;
						case VariableTypes.INT:
							RecipeValidators.ValidateINTRecipeValue(errors, recipe, variable, strValue);
							break;
						case VariableTypes.DINT:
							RecipeValidators.ValidateDINTRecipeValue(errors, recipe, variable, strValue);
							break;
						case VariableTypes.UDINT:
						case VariableTypes.DWORD:
							RecipeValidators.ValidateUDINTRecipeValue(errors, recipe, variable, strValue);
							break;
						case VariableTypes.LINT:
							RecipeValidators.ValidateLINTRecipeValue(errors, recipe, variable, strValue);
							break;
						case VariableTypes.LREAL:
							RecipeValidators.ValidateLREALRecipeValue(errors, recipe, variable, strValue);
							break;
						case VariableTypes.ULINT:
						case VariableTypes.LWORD:
							RecipeValidators.ValidateULINTRecipeValue(errors, recipe, variable, strValue);
							break;
						case VariableTypes.REAL:
							RecipeValidators.ValidateREALRecipeValue(errors, recipe, variable, strValue);
							break;
						case VariableTypes.UINT:
						case VariableTypes.WORD:
							RecipeValidators.ValidateUINTRecipeValue(errors, recipe, variable, strValue);
							break;
						case VariableTypes.NONE:
							RecipeValidators.ValidateEmptyRecipeValue(errors, recipe, strValue);
							break;
					}
				}
			}

			// Pads the list so that EMPTY, RANGE and INVALID_FORMAT each appear once.
			RecipeValidators.UpdateErrorsForRecipeValue(errors);
			return errors;
		}

		/// <summary>
		/// Validator registered for Value. It reads the Value property from the collection and adds
		/// a CanNotSave ERROR_MESSAGE_VALIDATE_VARIABLE_EMPTY, with "Value" as its parameter, when
		/// an ingredient is present but the property is not an IBinding. Otherwise the same key is
		/// returned at LeaveSaveDialog. The result therefore always holds exactly one entry, and
		/// only its level differs.
		/// </summary>
		private static IEnumerable<ErrorIdentifier> ValidateValue(object value, IReadOnlyDictionary<string, object> parameter)
		{
			List<ErrorIdentifier> errors = new List<ErrorIdentifier>();
			IIngredient recipe;
			object propertyValue = null;

			IPropertyCollection properties;
			parameter.TryGetValue("Properties", out properties);
			if (properties != null)
			{
				// A missing property or a null value stays null, and null fails the IBinding test
				// below.
				propertyValue = properties.GetProperty("Value")?.Value;
			}

			// Without an ingredient no CanNotSave entry is produced, whatever the property holds.
			if (parameter.TryGetValue("Recipe", out recipe) && recipe != null)
			{
				if (!(propertyValue is IBinding))
				{
					errors.Add(new ErrorIdentifier(ErrorLevels.CanNotSave, "ERROR_MESSAGE_VALIDATE_VARIABLE_EMPTY", "Value"));
				}
			}

			if (!errors.Any())
			{
				errors.Add(new ErrorIdentifier(ErrorLevels.LeaveSaveDialog, "ERROR_MESSAGE_VALIDATE_VARIABLE_EMPTY", "Value"));
			}

			return errors;
		}

		/// <summary>
		/// Checks a recipe value for a DINT ingredient. Parsing as long lets a value beyond the
		/// 32-bit range parse and then be reported against int limits, instead of failing as text.
		/// With OverwriteInputRange on, the bounds are the variable's Upper and Lower when its
		/// InputRange flag is set, and otherwise the int limits. With it off, the bounds are the
		/// ingredient's InputMin and InputMax. Example: "3000000000" with overwrite on and no
		/// variable range exceeds int.MaxValue and yields RANGE with the int limits.
		/// </summary>
		private static void ValidateDINTRecipeValue(List<ErrorIdentifier> errors, IIngredient ingredient, IVariable variable, string propertyObjectValue)
		{
			if (long.TryParse(propertyObjectValue, out long value))
			{
				if (ingredient.OverwriteInputRange)
				{
					if (variable.InputRange)
					{
						// If either bound text fails to parse, no comparison is made and no error
						// is added.
						if (long.TryParse(variable.Upper, out long max) && long.TryParse(variable.Lower, out long min))
						{
							// Both bounds are inclusive, so a value equal to Upper or Lower
							// passes.
							if (value > max || value < min)
							{
								errors.Add(new ErrorIdentifier(ErrorLevels.CanNotSave, "ERROR_MESSAGE_VALIDATE_RECIPEVALUE_RANGE", min, max));
							}
						}
					}
					else if (value > int.MaxValue || value < int.MinValue)
					{
						errors.Add(new ErrorIdentifier(ErrorLevels.CanNotSave, "ERROR_MESSAGE_VALIDATE_RECIPEVALUE_RANGE", int.MinValue, int.MaxValue));
					}
				}
				else
				{
					// Same inclusive check against the ingredient's own bounds; bound texts that
					// do not parse again add nothing.
					if (long.TryParse(ingredient.InputMax, out long max) && long.TryParse(ingredient.InputMin, out long min))
					{
						if (value > max || value < min)
						{
							errors.Add(new ErrorIdentifier(ErrorLevels.CanNotSave, "ERROR_MESSAGE_VALIDATE_RECIPEVALUE_RANGE", min, max));
						}
					}
				}
			}
			else
			{
				// Text that does not parse as long is classified by GetErrorRecipeValue. Empty
				// text becomes EMPTY, a negative number becomes RANGE with the bounds given here,
				// and anything else becomes INVALID_FORMAT.
				if (ingredient.OverwriteInputRange)
				{
					errors.Add(GetErrorRecipeValue(propertyObjectValue, ErrorLevels.CanNotSave, "ERROR_MESSAGE_VALIDATE_RECIPEVALUE_RANGE", int.MinValue, int.MaxValue));
				}
				else
				{
					// The bounds are passed as the raw InputMin and InputMax strings, not as
					// parsed numbers.
					errors.Add(GetErrorRecipeValue(propertyObjectValue, ErrorLevels.CanNotSave, "ERROR_MESSAGE_VALIDATE_RECIPEVALUE_RANGE", ingredient.InputMin, ingredient.InputMax));
				}
			}
		}

		/// <summary>
		/// Used for NONE-typed ingredients. The only check is that the text is not null or empty,
		/// so any non-empty text passes.
		/// </summary>
		private static void ValidateEmptyRecipeValue(List<ErrorIdentifier> errors, IIngredient ingredient, string propertyObjectValue)
		{
			if (ingredient != null)
			{
				if (String.IsNullOrEmpty(propertyObjectValue))
				{
					// Unlike the range errors, this entry carries no message parameters.
					errors.Add(new ErrorIdentifier(ErrorLevels.CanNotSave, "ERROR_MESSAGE_VALIDATE_RECIPEVALUE_EMPTY"));
				}
			}
		}

		/// <summary>
		/// Checks an INT recipe value. The text is parsed as int, so values between the 16-bit and
		/// 32-bit limits parse and are then measured against short limits. Example with overwrite
		/// on and no variable range: "40000" parses, exceeds short.MaxValue and yields RANGE with
		/// -32768 and 32767. "-3000000000" fails the parse but matches the negative-number pattern,
		/// so it also yields RANGE.
		/// </summary>
		private static void ValidateINTRecipeValue(List<ErrorIdentifier> errors, IIngredient ingredient, IVariable variable, string propertyObjectValue)
		{
			if (int.TryParse(propertyObjectValue, out int value))
			{
				if (ingredient.OverwriteInputRange)
				{
					if (variable.InputRange)
					{
						if (int.TryParse(variable.Upper, out int max) && int.TryParse(variable.Lower, out int min))
						{
							if (value > max || value < min)
							{
								errors.Add(new ErrorIdentifier(ErrorLevels.CanNotSave, "ERROR_MESSAGE_VALIDATE_RECIPEVALUE_RANGE", min, max));
							}
						}
					}
					else if (value > short.MaxValue || value < short.MinValue)
					{
						errors.Add(new ErrorIdentifier(ErrorLevels.CanNotSave, "ERROR_MESSAGE_VALIDATE_RECIPEVALUE_RANGE", short.MinValue, short.MaxValue));
					}
				}
				else
				{
					if (int.TryParse(ingredient.InputMax, out int max) && int.TryParse(ingredient.InputMin, out int min))
					{
						if (value > max || value < min)
						{
							errors.Add(new ErrorIdentifier(ErrorLevels.CanNotSave, "ERROR_MESSAGE_VALIDATE_RECIPEVALUE_RANGE", min, max));
						}
					}
				}
			}
			else
			{
				// Parse failures report the short limits when overwrite is on, matching the limits
				// used by the comparison above.
				if (ingredient.OverwriteInputRange)
				{
					errors.Add(GetErrorRecipeValue(propertyObjectValue, ErrorLevels.CanNotSave, "ERROR_MESSAGE_VALIDATE_RECIPEVALUE_RANGE", short.MinValue, short.MaxValue));
				}
				else
				{
					errors.Add(GetErrorRecipeValue(propertyObjectValue, ErrorLevels.CanNotSave, "ERROR_MESSAGE_VALIDATE_RECIPEVALUE_RANGE", ingredient.InputMin, ingredient.InputMax));
				}
			}
		}

		/// <summary>
		/// Checks a LINT recipe value in the same way as DINT, but with long limits throughout.
		/// Text outside the long range is therefore handled by the parse-failure branch below.
		/// </summary>
		private static void ValidateLINTRecipeValue(List<ErrorIdentifier> errors, IIngredient ingredient, IVariable variable, string propertyObjectValue)
		{
			if (long.TryParse(propertyObjectValue, out long value))
			{
				if (ingredient.OverwriteInputRange)
				{
					if (variable.InputRange)
					{
						if (long.TryParse(variable.Upper, out long max) && long.TryParse(variable.Lower, out long min))
						{
							if (value > max || value < min)
							{
								errors.Add(new ErrorIdentifier(ErrorLevels.CanNotSave, "ERROR_MESSAGE_VALIDATE_RECIPEVALUE_RANGE", min, max));
							}
						}
					}
					else if (value > long.MaxValue || value < long.MinValue)
					{
						errors.Add(new ErrorIdentifier(ErrorLevels.CanNotSave, "ERROR_MESSAGE_VALIDATE_RECIPEVALUE_RANGE", long.MinValue, long.MaxValue));
					}
				}
				else
				{
					if (long.TryParse(ingredient.InputMax, out long max) && long.TryParse(ingredient.InputMin, out long min))
					{
						if (value > max || value < min)
						{
							errors.Add(new ErrorIdentifier(ErrorLevels.CanNotSave, "ERROR_MESSAGE_VALIDATE_RECIPEVALUE_RANGE", min, max));
						}
					}
				}
			}
			else
			{
				if (ingredient.OverwriteInputRange)
				{
					// A negative text below long.MinValue fails to parse, matches the
					// negative-number pattern, and is reported as RANGE with the long limits.
					errors.Add(GetErrorRecipeValue(propertyObjectValue, ErrorLevels.CanNotSave, "ERROR_MESSAGE_VALIDATE_RECIPEVALUE_RANGE", long.MinValue, long.MaxValue));
				}
				else
				{
					errors.Add(GetErrorRecipeValue(propertyObjectValue, ErrorLevels.CanNotSave, "ERROR_MESSAGE_VALIDATE_RECIPEVALUE_RANGE", ingredient.InputMin, ingredient.InputMax));
				}
			}
		}

		/// <summary>
		/// Checks an LREAL recipe value. Parsing uses double.TryParse with the current culture, so
		/// decimal separators, thousands separators and exponents follow that culture's number
		/// format. The type limits are double's, and the bounds from the variable or ingredient are
		/// parsed as double as well.
		/// </summary>
		private static void ValidateLREALRecipeValue(List<ErrorIdentifier> errors, IIngredient ingredient, IVariable variable, string propertyObjectValue)
		{
			if (Double.TryParse(propertyObjectValue, out double value))
			{
				if (ingredient.OverwriteInputRange)
				{
					if (variable.InputRange)
					{
						if (double.TryParse(variable.Upper, out double max) && double.TryParse(variable.Lower, out double min))
						{
							if (value > max || value < min)
							{
								errors.Add(new ErrorIdentifier(ErrorLevels.CanNotSave, "ERROR_MESSAGE_VALIDATE_RECIPEVALUE_RANGE", min, max));
							}
						}
					}
					else if (value > double.MaxValue || value < double.MinValue)
					{
						errors.Add(new ErrorIdentifier(ErrorLevels.CanNotSave, "ERROR_MESSAGE_VALIDATE_RECIPEVALUE_RANGE", double.MinValue, double.MaxValue));
					}
				}
				else
				{
					if (double.TryParse(ingredient.InputMax, out double max) && double.TryParse(ingredient.InputMin, out double min))
					{
						if (value > max || value < min)
						{
							errors.Add(new ErrorIdentifier(ErrorLevels.CanNotSave, "ERROR_MESSAGE_VALIDATE_RECIPEVALUE_RANGE", min, max));
						}
					}
				}
			}
			else
			{
				if (ingredient.OverwriteInputRange)
				{
					errors.Add(GetErrorRecipeValue(propertyObjectValue, ErrorLevels.CanNotSave, "ERROR_MESSAGE_VALIDATE_RECIPEVALUE_RANGE", double.MinValue, double.MaxValue));
				}
				else
				{
					errors.Add(GetErrorRecipeValue(propertyObjectValue, ErrorLevels.CanNotSave, "ERROR_MESSAGE_VALIDATE_RECIPEVALUE_RANGE", ingredient.InputMin, ingredient.InputMax));
				}
			}
		}

		/// <summary>
		/// Same as LREAL, except that the type limits are those of float. The text is still parsed
		/// as double, so a value such as 1e39 parses and then exceeds Single.MaxValue. It yields
		/// RANGE with the float limits when overwrite is on and the variable has no range.
		/// </summary>
		private static void ValidateREALRecipeValue(List<ErrorIdentifier> errors, IIngredient ingredient, IVariable variable, string propertyObjectValue)
		{
			if (Double.TryParse(propertyObjectValue, out double value))
			{
				if (ingredient.OverwriteInputRange)
				{
					if (variable.InputRange)
					{
						if (double.TryParse(variable.Upper, out double max) && double.TryParse(variable.Lower, out double min))
						{
							if (value > max || value < min)
							{
								errors.Add(new ErrorIdentifier(ErrorLevels.CanNotSave, "ERROR_MESSAGE_VALIDATE_RECIPEVALUE_RANGE", min, max));
							}
						}
					}
					else if (value > Single.MaxValue || value < Single.MinValue)
					{
						errors.Add(new ErrorIdentifier(ErrorLevels.CanNotSave, "ERROR_MESSAGE_VALIDATE_RECIPEVALUE_RANGE", Single.MinValue, Single.MaxValue));
					}
				}
				else
				{
					if (double.TryParse(ingredient.InputMax, out double max) && double.TryParse(ingredient.InputMin, out double min))
					{
						if (value > max || value < min)
						{
							errors.Add(new ErrorIdentifier(ErrorLevels.CanNotSave, "ERROR_MESSAGE_VALIDATE_RECIPEVALUE_RANGE", min, max));
						}
					}
				}
			}
			else
			{
				if (ingredient.OverwriteInputRange)
				{
					errors.Add(GetErrorRecipeValue(propertyObjectValue, ErrorLevels.CanNotSave, "ERROR_MESSAGE_VALIDATE_RECIPEVALUE_RANGE", Single.MinValue, Single.MaxValue));
				}
				else
				{
					errors.Add(GetErrorRecipeValue(propertyObjectValue, ErrorLevels.CanNotSave, "ERROR_MESSAGE_VALIDATE_RECIPEVALUE_RANGE", ingredient.InputMin, ingredient.InputMax));
				}
			}
		}

		/// <summary>
		/// Checks a SINT recipe value, parsed as int and measured against sbyte limits. Example:
		/// "200" with overwrite on and no variable range yields RANGE with -128 and 127. With
		/// overwrite off and InputMin "0", InputMax "100", the same text yields RANGE with 0 and
		/// 100.
		/// </summary>
		private static void ValidateSINTRecipeValue(List<ErrorIdentifier> errors, IIngredient ingredient, IVariable variable, string propertyObjectValue)
		{
			if (int.TryParse(propertyObjectValue, out int value))
			{
				if (ingredient.OverwriteInputRange)
				{
					if (variable.InputRange)
					{
						if (int.TryParse(variable.Upper, out int max) && int.TryParse(variable.Lower, out int min))
						{
							if (value > max || value < min)
							{
								errors.Add(new ErrorIdentifier(ErrorLevels.CanNotSave, "ERROR_MESSAGE_VALIDATE_RECIPEVALUE_RANGE", min, max));
							}
						}
					}
					else if (value > sbyte.MaxValue || value < sbyte.MinValue)
					{
						errors.Add(new ErrorIdentifier(ErrorLevels.CanNotSave, "ERROR_MESSAGE_VALIDATE_RECIPEVALUE_RANGE", sbyte.MinValue, sbyte.MaxValue));
					}
				}
				else
				{
					if (int.TryParse(ingredient.InputMax, out int max) && int.TryParse(ingredient.InputMin, out int min))
					{
						if (value > max || value < min)
						{
							errors.Add(new ErrorIdentifier(ErrorLevels.CanNotSave, "ERROR_MESSAGE_VALIDATE_RECIPEVALUE_RANGE", min, max));
						}
					}
				}
			}
			else
			{
				if (ingredient.OverwriteInputRange)
				{
					errors.Add(GetErrorRecipeValue(propertyObjectValue, ErrorLevels.CanNotSave, "ERROR_MESSAGE_VALIDATE_RECIPEVALUE_RANGE", sbyte.MinValue, sbyte.MaxValue));
				}
				else
				{
					errors.Add(GetErrorRecipeValue(propertyObjectValue, ErrorLevels.CanNotSave, "ERROR_MESSAGE_VALIDATE_RECIPEVALUE_RANGE", ingredient.InputMin, ingredient.InputMax));
				}
			}
		}

		/// <summary>
		/// Checks a UDINT or DWORD recipe value with ulong parsing against uint limits. ulong
		/// parsing rejects a negative number, so "-1" fails the parse, matches the negative-number
		/// pattern, and is reported as RANGE rather than INVALID_FORMAT.
		/// </summary>
		private static void ValidateUDINTRecipeValue(List<ErrorIdentifier> errors, IIngredient ingredient, IVariable variable, string propertyObjectValue)
		{
			if (UInt64.TryParse(propertyObjectValue, out ulong value))
			{
				if (ingredient.OverwriteInputRange)
				{
					if (variable.InputRange)
					{
						if (UInt64.TryParse(variable.Upper, out ulong max) && UInt64.TryParse(variable.Lower, out ulong min))
						{
							if (value > max || value < min)
							{
								errors.Add(new ErrorIdentifier(ErrorLevels.CanNotSave, "ERROR_MESSAGE_VALIDATE_RECIPEVALUE_RANGE", min, max));
							}
						}
					}
					else if (value > uint.MaxValue || value < uint.MinValue)
					{
						errors.Add(new ErrorIdentifier(ErrorLevels.CanNotSave, "ERROR_MESSAGE_VALIDATE_RECIPEVALUE_RANGE", uint.MinValue, uint.MaxValue));
					}
				}
				else
				{
					if (UInt64.TryParse(ingredient.InputMax, out ulong max) && UInt64.TryParse(ingredient.InputMin, out ulong min))
					{
						if (value > max || value < min)
						{
							errors.Add(new ErrorIdentifier(ErrorLevels.CanNotSave, "ERROR_MESSAGE_VALIDATE_RECIPEVALUE_RANGE", min, max));
						}
					}
				}
			}
			else
			{
				if (ingredient.OverwriteInputRange)
				{
					errors.Add(GetErrorRecipeValue(propertyObjectValue, ErrorLevels.CanNotSave, "ERROR_MESSAGE_VALIDATE_RECIPEVALUE_RANGE", uint.MinValue, uint.MaxValue));
				}
				else
				{
					errors.Add(GetErrorRecipeValue(propertyObjectValue, ErrorLevels.CanNotSave, "ERROR_MESSAGE_VALIDATE_RECIPEVALUE_RANGE", ingredient.InputMin, ingredient.InputMax));
				}
			}
		}

		/// <summary>
		/// Same as UDINT but with ushort limits, for UINT and WORD. Example: "70000" parses as
		/// ulong, exceeds 65535, and yields RANGE with 0 and 65535 when overwrite is on and the
		/// variable has no range.
		/// </summary>
		private static void ValidateUINTRecipeValue(List<ErrorIdentifier> errors, IIngredient ingredient, IVariable variable, string propertyObjectValue)
		{
			if (UInt64.TryParse(propertyObjectValue, out ulong value))
			{
				if (ingredient.OverwriteInputRange)
				{
					if (variable.InputRange)
					{
						if (UInt64.TryParse(variable.Upper, out ulong max) && UInt64.TryParse(variable.Lower, out ulong min))
						{
							if (value > max || value < min)
							{
								errors.Add(new ErrorIdentifier(ErrorLevels.CanNotSave, "ERROR_MESSAGE_VALIDATE_RECIPEVALUE_RANGE", min, max));
							}
						}
					}
					else if (value > ushort.MaxValue || value < ushort.MinValue)
					{
						errors.Add(new ErrorIdentifier(ErrorLevels.CanNotSave, "ERROR_MESSAGE_VALIDATE_RECIPEVALUE_RANGE", ushort.MinValue, ushort.MaxValue));
					}
				}
				else
				{
					if (UInt64.TryParse(ingredient.InputMax, out ulong max) && UInt64.TryParse(ingredient.InputMin, out ulong min))
					{
						if (value > max || value < min)
						{
							errors.Add(new ErrorIdentifier(ErrorLevels.CanNotSave, "ERROR_MESSAGE_VALIDATE_RECIPEVALUE_RANGE", min, max));
						}
					}
				}
			}
			else
			{
				if (ingredient.OverwriteInputRange)
				{
					errors.Add(GetErrorRecipeValue(propertyObjectValue, ErrorLevels.CanNotSave, "ERROR_MESSAGE_VALIDATE_RECIPEVALUE_RANGE", ushort.MinValue, ushort.MaxValue));
				}
				else
				{
					errors.Add(GetErrorRecipeValue(propertyObjectValue, ErrorLevels.CanNotSave, "ERROR_MESSAGE_VALIDATE_RECIPEVALUE_RANGE", ingredient.InputMin, ingredient.InputMax));
				}
			}
		}

		/// <summary>
		/// Same shape for ULINT and LWORD, with the full ulong range as the type limit. Text above
		/// that range fails the parse and, lacking a minus sign, is reported as INVALID_FORMAT.
		/// </summary>
		private static void ValidateULINTRecipeValue(List<ErrorIdentifier> errors, IIngredient ingredient, IVariable variable, string propertyObjectValue)
		{
			if (UInt64.TryParse(propertyObjectValue, out ulong value))
			{
				if (ingredient.OverwriteInputRange)
				{
					if (variable.InputRange)
					{
						if (UInt64.TryParse(variable.Upper, out ulong max) && UInt64.TryParse(variable.Lower, out ulong min))
						{
							if (value > max || value < min)
							{
								errors.Add(new ErrorIdentifier(ErrorLevels.CanNotSave, "ERROR_MESSAGE_VALIDATE_RECIPEVALUE_RANGE", min, max));
							}
						}
					}
					else if (value > ulong.MaxValue || value < ulong.MinValue)
					{
						errors.Add(new ErrorIdentifier(ErrorLevels.CanNotSave, "ERROR_MESSAGE_VALIDATE_RECIPEVALUE_RANGE", ulong.MinValue, ulong.MaxValue));
					}
				}
				else
				{
					if (UInt64.TryParse(ingredient.InputMax, out ulong max) && UInt64.TryParse(ingredient.InputMin, out ulong min))
					{
						if (value > max || value < min)
						{
							errors.Add(new ErrorIdentifier(ErrorLevels.CanNotSave, "ERROR_MESSAGE_VALIDATE_RECIPEVALUE_RANGE", min, max));
						}
					}
				}
			}
			else
			{
				if (ingredient.OverwriteInputRange)
				{
					errors.Add(GetErrorRecipeValue(propertyObjectValue, ErrorLevels.CanNotSave, "ERROR_MESSAGE_VALIDATE_RECIPEVALUE_RANGE", ulong.MinValue, ulong.MaxValue));
				}
				else
				{
					errors.Add(GetErrorRecipeValue(propertyObjectValue, ErrorLevels.CanNotSave, "ERROR_MESSAGE_VALIDATE_RECIPEVALUE_RANGE", ingredient.InputMin, ingredient.InputMax));
				}
			}
		}

		/// <summary>
		/// For USINT and BYTE: the text is parsed as int and measured against the byte limits 0 to
		/// 255. So "-1" parses and is reported as RANGE by the comparison, not by the parse-failure
		/// branch.
		/// </summary>
		private static void ValidateUSINTRecipeValue(List<ErrorIdentifier> errors, IIngredient ingredient, IVariable variable, string propertyObjectValue)
		{
			if (int.TryParse(propertyObjectValue, out int value))
			{
				if (ingredient.OverwriteInputRange)
				{
					if (variable.InputRange)
					{
						if (int.TryParse(variable.Upper, out int max) && int.TryParse(variable.Lower, out int min))
						{
							if (value > max || value < min)
							{
								errors.Add(new ErrorIdentifier(ErrorLevels.CanNotSave, "ERROR_MESSAGE_VALIDATE_RECIPEVALUE_RANGE", min, max));
							}
						}
					}
					else if (value > byte.MaxValue || value < byte.MinValue)
					{
						errors.Add(new ErrorIdentifier(ErrorLevels.CanNotSave, "ERROR_MESSAGE_VALIDATE_RECIPEVALUE_RANGE", byte.MinValue, byte.MaxValue));
					}
				}
				else
				{
					if (int.TryParse(ingredient.InputMax, out int max) && int.TryParse(ingredient.InputMin, out int min))
					{
						if (value > max || value < min)
						{
							errors.Add(new ErrorIdentifier(ErrorLevels.CanNotSave, "ERROR_MESSAGE_VALIDATE_RECIPEVALUE_RANGE", min, max));
						}
					}
				}
			}
			else
			{
				if (ingredient.OverwriteInputRange)
				{
					errors.Add(GetErrorRecipeValue(propertyObjectValue, ErrorLevels.CanNotSave, "ERROR_MESSAGE_VALIDATE_RECIPEVALUE_RANGE", byte.MinValue, byte.MaxValue));
				}
				else
				{
					errors.Add(GetErrorRecipeValue(propertyObjectValue, ErrorLevels.CanNotSave, "ERROR_MESSAGE_VALIDATE_RECIPEVALUE_RANGE", ingredient.InputMin, ingredient.InputMax));
				}
			}
		}

		/// <summary>
		/// Adds ERROR_MESSAGE_MAX when the candidate InputMax is not strictly greater than the
		/// InputMin, so equal bounds are rejected. The message parameters are the localized
		/// InputMax label, the value, the localized InputMin label and the bound. Integer callers'
		/// values convert to double for the comparison. Example: InputMax 10 against InputMin 10
		/// fails, while 11 passes.
		/// </summary>
		private static void UpdateErrorMax(List<ErrorIdentifier> errors, double propertyValue, double minValue)
		{
			if (propertyValue <= minValue)
			{
				errors.Add(new ErrorIdentifier(ErrorLevels.CanNotSave, "ERROR_MESSAGE_MAX", RecipeValidators.GetPropertyDisplayName("InputMax"), propertyValue, RecipeValidators.GetPropertyDisplayName("InputMin"), minValue));
			}
		}

		/// <summary>
		/// Adds ERROR_MESSAGE_MIN when the candidate InputMin is not strictly less than the
		/// InputMax. Example: InputMin 5 against InputMax 5 fails, while 4 passes.
		/// </summary>
		private static void UpdateErrorMin(List<ErrorIdentifier> errors, double propertyValue, double maxvalue)
		{
			if (propertyValue >= maxvalue)
			{
				errors.Add(new ErrorIdentifier(ErrorLevels.CanNotSave, "ERROR_MESSAGE_MIN", RecipeValidators.GetPropertyDisplayName("InputMin"), propertyValue, RecipeValidators.GetPropertyDisplayName("InputMax"), maxvalue));
			}
		}

		/// <summary>
		/// Checks a proposed DINT InputMax. The value is parsed as long, so figures just outside
		/// the 32-bit range are reported as RANGE with int limits. The InputMin bound is parsed as
		/// int, and an empty or unparsable bound becomes 0. A value inside the int range then goes
		/// to UpdateErrorMax. The range error returns early, so at most one entry is added.
		/// </summary>
		private static void ValidateDINTMaxValue(List<ErrorIdentifier> errors, IIngredient ingredient, string propertyObjectValue, string minObjectValue)
		{
			if (long.TryParse(propertyObjectValue, out long value))
			{
				int minValue = 0;

				// Empty and unparsable bounds both collapse to 0. Example: InputMin "abc" gives 0,
				// so InputMax "0" is rejected as not greater than the minimum.
				minValue = string.IsNullOrEmpty(minObjectValue) ? 0 : int.TryParse(minObjectValue, out minValue) ? minValue : 0;

				if (!ingredient.OverwriteInputRange)
				{
					if (value > int.MaxValue || value < int.MinValue)
					{
						errors.Add(new ErrorIdentifier(ErrorLevels.CanNotSave, "ERROR_MESSAGE_RANGE", RecipeValidators.GetPropertyDisplayName("InputMax"), int.MinValue, int.MaxValue));
						return;
					}

					RecipeValidators.UpdateErrorMax(errors, value, minValue);
				}
			}
			else
			{
				// Text that does not parse as long goes to GetError. A negative number that
				// overflows long becomes RANGE, other non-empty text becomes INVALID_FORMAT, and
				// empty text becomes RANGE.
				errors.Add(RecipeValidators.GetError(propertyObjectValue, ErrorLevels.CanNotSave, "ERROR_MESSAGE_RANGE", RecipeValidators.GetPropertyDisplayName("InputMax"), int.MinValue, int.MaxValue));
			}
		}

		/// <summary>
		/// Mirror for a DINT InputMin. The current InputMax, parsed as int or else 0, is the bound,
		/// and UpdateErrorMin rejects a minimum that is not strictly below it.
		/// </summary>
		private static void ValidateDINTMinValue(List<ErrorIdentifier> errors, IIngredient ingredient, string propertyObjectValue, string maxObjectValue)
		{
			if (long.TryParse(propertyObjectValue, out long value))
			{
				int maxValue = 0;

				maxValue = string.IsNullOrEmpty(maxObjectValue) ? 0 : int.TryParse(maxObjectValue, out maxValue) ? maxValue : 0;

				if (!ingredient.OverwriteInputRange)
				{
					if (value > int.MaxValue || value < int.MinValue)
					{
						errors.Add(new ErrorIdentifier(ErrorLevels.CanNotSave, "ERROR_MESSAGE_RANGE", RecipeValidators.GetPropertyDisplayName("InputMin"), int.MinValue, int.MaxValue));
						return;
					}

					RecipeValidators.UpdateErrorMin(errors, value, maxValue);
				}
			}
			else
			{
				errors.Add(RecipeValidators.GetError(propertyObjectValue, ErrorLevels.CanNotSave, "ERROR_MESSAGE_RANGE", RecipeValidators.GetPropertyDisplayName("InputMin"), int.MinValue, int.MaxValue));
			}
		}

		/// <summary>
		/// Parses the value as int and reports against short limits. Example with InputMin "10":
		/// "5" is in range but not greater than 10, so ERROR_MESSAGE_MAX follows. "40000" exceeds
		/// short.MaxValue and yields RANGE. "3000000000" fails the int parse and, having no minus
		/// sign, yields INVALID_FORMAT.
		/// </summary>
		private static void ValidateINTMaxValue(List<ErrorIdentifier> errors, IIngredient ingredient, string propertyObjectValue, string minObjectValue)
		{
			if (int.TryParse(propertyObjectValue, out int value))
			{
				int minValue = 0;
				minValue = string.IsNullOrEmpty(minObjectValue) ? 0 : int.TryParse(minObjectValue, out minValue) ? minValue : 0;

				if (!ingredient.OverwriteInputRange)
				{
					if (value > short.MaxValue || value < short.MinValue)
					{
						errors.Add(new ErrorIdentifier(ErrorLevels.CanNotSave, "ERROR_MESSAGE_RANGE", RecipeValidators.GetPropertyDisplayName("InputMax"), short.MinValue, short.MaxValue));
						return;
					}

					RecipeValidators.UpdateErrorMax(errors, value, minValue);
				}
			}
			else
			{
				errors.Add(RecipeValidators.GetError(propertyObjectValue, ErrorLevels.CanNotSave, "ERROR_MESSAGE_RANGE", RecipeValidators.GetPropertyDisplayName("InputMax"), short.MinValue, short.MaxValue));
			}
		}

		/// <summary>
		/// INT counterpart for InputMin. Example with InputMax "100": "100" is rejected by
		/// UpdateErrorMin, and "-40000" yields RANGE with the short limits.
		/// </summary>
		private static void ValidateINTMinValue(List<ErrorIdentifier> errors, IIngredient ingredient, string propertyObjectValue, string maxObjectValue)
		{
			if (int.TryParse(propertyObjectValue, out int value))
			{
				int maxValue = 0;

				maxValue = string.IsNullOrEmpty(maxObjectValue) ? 0 : int.TryParse(maxObjectValue, out maxValue) ? maxValue : 0;

				if (!ingredient.OverwriteInputRange)
				{
					if (value > short.MaxValue || value < short.MinValue)
					{
						errors.Add(new ErrorIdentifier(ErrorLevels.CanNotSave, "ERROR_MESSAGE_RANGE", RecipeValidators.GetPropertyDisplayName("InputMin"), short.MinValue, short.MaxValue));
						return;
					}

					RecipeValidators.UpdateErrorMin(errors, value, maxValue);
				}
			}
			else
			{
				errors.Add(RecipeValidators.GetError(propertyObjectValue, ErrorLevels.CanNotSave, "ERROR_MESSAGE_RANGE", RecipeValidators.GetPropertyDisplayName("InputMin"), short.MinValue, short.MaxValue));
			}
		}

		/// <summary>
		/// LINT uses long for both the value and the bound; an InputMin beyond the long range fails
		/// its parse and becomes 0.
		/// </summary>
		private static void ValidateLINTMaxValue(List<ErrorIdentifier> errors, IIngredient ingredient, string propertyObjectValue, string minObjectValue)
		{
			if (long.TryParse(propertyObjectValue, out long value))
			{
				long minValue = 0;

				minValue = string.IsNullOrEmpty(minObjectValue) ? 0 : long.TryParse(minObjectValue, out minValue) ? minValue : 0;

				if (!ingredient.OverwriteInputRange)
				{
					if (value > long.MaxValue || value < long.MinValue)
					{
						errors.Add(new ErrorIdentifier(ErrorLevels.CanNotSave, "ERROR_MESSAGE_RANGE", RecipeValidators.GetPropertyDisplayName("InputMax"), long.MinValue, long.MaxValue));
						return;
					}

					RecipeValidators.UpdateErrorMax(errors, value, minValue);
				}
			}
			else
			{
				errors.Add(RecipeValidators.GetError(propertyObjectValue, ErrorLevels.CanNotSave, "ERROR_MESSAGE_RANGE", RecipeValidators.GetPropertyDisplayName("InputMax"), long.MinValue, long.MaxValue));
			}
		}

		/// <summary>
		/// LINT counterpart for InputMin, with the InputMax bound parsed as long or else 0.
		/// </summary>
		private static void ValidateLINTMinValue(List<ErrorIdentifier> errors, IIngredient ingredient, string propertyObjectValue, string maxObjectValue)
		{
			if (long.TryParse(propertyObjectValue, out long value))
			{
				long maxValue = 0;

				maxValue = string.IsNullOrEmpty(maxObjectValue) ? 0 : long.TryParse(maxObjectValue, out maxValue) ? maxValue : 0;

				if (!ingredient.OverwriteInputRange)
				{
					if (value > long.MaxValue || value < long.MinValue)
					{
						errors.Add(new ErrorIdentifier(ErrorLevels.CanNotSave, "ERROR_MESSAGE_RANGE", RecipeValidators.GetPropertyDisplayName("InputMin"), long.MinValue, long.MaxValue));
						return;
					}

					RecipeValidators.UpdateErrorMin(errors, value, maxValue);
				}
			}
			else
			{
				errors.Add(RecipeValidators.GetError(propertyObjectValue, ErrorLevels.CanNotSave, "ERROR_MESSAGE_RANGE", RecipeValidators.GetPropertyDisplayName("InputMin"), long.MinValue, long.MaxValue));
			}
		}

		/// <summary>
		/// Parses both value and bound as double with the current culture. Fractional figures such
		/// as 2.5 are accepted and compared directly with the bound.
		/// </summary>
		private static void ValidateLREALMaxValue(List<ErrorIdentifier> errors, IIngredient ingredient, string propertyObjectValue, string minObjectValue)
		{
			if (double.TryParse(propertyObjectValue, out double value))
			{
				double minValue = 0;

				minValue = string.IsNullOrEmpty(minObjectValue) ? 0 : double.TryParse(minObjectValue, out minValue) ? minValue : 0;

				if (!ingredient.OverwriteInputRange)
				{
					if (value > double.MaxValue || value < double.MinValue)
					{
						errors.Add(new ErrorIdentifier(ErrorLevels.CanNotSave, "ERROR_MESSAGE_RANGE", RecipeValidators.GetPropertyDisplayName("InputMax"), double.MinValue, double.MaxValue));
						return;
					}

					RecipeValidators.UpdateErrorMax(errors, value, minValue);
				}
			}
			else
			{
				errors.Add(RecipeValidators.GetError(propertyObjectValue, ErrorLevels.CanNotSave, "ERROR_MESSAGE_RANGE", RecipeValidators.GetPropertyDisplayName("InputMax"), double.MinValue, double.MaxValue));
			}
		}

		/// <summary>
		/// LREAL counterpart for InputMin. Example: InputMin 2.5 against InputMax 2.5 is rejected,
		/// because the minimum must be strictly lower.
		/// </summary>
		private static void ValidateLREALMinValue(List<ErrorIdentifier> errors, IIngredient ingredient, string propertyObjectValue, string maxObjectValue)
		{
			if (double.TryParse(propertyObjectValue, out double value))
			{
				double maxValue = 0;

				maxValue = string.IsNullOrEmpty(maxObjectValue) ? 0 : double.TryParse(maxObjectValue, out maxValue) ? maxValue : 0;

				if (!ingredient.OverwriteInputRange)
				{
					if (value > double.MaxValue || value < double.MinValue)
					{
						errors.Add(new ErrorIdentifier(ErrorLevels.CanNotSave, "ERROR_MESSAGE_RANGE", RecipeValidators.GetPropertyDisplayName("InputMin"), double.MinValue, double.MaxValue));
						return;
					}

					RecipeValidators.UpdateErrorMin(errors, value, maxValue);
				}
			}
			else
			{
				errors.Add(RecipeValidators.GetError(propertyObjectValue, ErrorLevels.CanNotSave, "ERROR_MESSAGE_RANGE", RecipeValidators.GetPropertyDisplayName("InputMin"), double.MinValue, double.MaxValue));
			}
		}

		/// <summary>
		/// Parses as double but reports against float limits, so 1e39 yields RANGE with
		/// Single.MinValue and Single.MaxValue.
		/// </summary>
		private static void ValidateREALMaxValue(List<ErrorIdentifier> errors, IIngredient ingredient, string propertyObjectValue, string minObjectValue)
		{
			if (double.TryParse(propertyObjectValue, out double value))
			{
				double minValue = 0;

				minValue = string.IsNullOrEmpty(minObjectValue) ? 0 : double.TryParse(minObjectValue, out minValue) ? minValue : 0;

				if (!ingredient.OverwriteInputRange)
				{
					if (value > Single.MaxValue || value < Single.MinValue)
					{
						errors.Add(new ErrorIdentifier(ErrorLevels.CanNotSave, "ERROR_MESSAGE_RANGE", RecipeValidators.GetPropertyDisplayName("InputMax"), Single.MinValue, Single.MaxValue));
						return;
					}

					RecipeValidators.UpdateErrorMax(errors, value, minValue);
				}
			}
			else
			{
				errors.Add(RecipeValidators.GetError(propertyObjectValue, ErrorLevels.CanNotSave, "ERROR_MESSAGE_RANGE", RecipeValidators.GetPropertyDisplayName("InputMax"), Single.MinValue, Single.MaxValue));
			}
		}

		/// <summary>
		/// REAL counterpart for InputMin, with the same float limits and a double-parsed InputMax
		/// bound.
		/// </summary>
		private static void ValidateREALMinValue(List<ErrorIdentifier> errors, IIngredient ingredient, string propertyObjectValue, string maxObjectValue)
		{
			if (double.TryParse(propertyObjectValue, out double value))
			{
				double maxValue = 0;

				maxValue = string.IsNullOrEmpty(maxObjectValue) ? 0 : double.TryParse(maxObjectValue, out maxValue) ? maxValue : 0;

				if (!ingredient.OverwriteInputRange)
				{
					if (value > Single.MaxValue || value < Single.MinValue)
					{
						errors.Add(new ErrorIdentifier(ErrorLevels.CanNotSave, "ERROR_MESSAGE_RANGE", RecipeValidators.GetPropertyDisplayName("InputMin"), Single.MinValue, Single.MaxValue));
						return;
					}

					RecipeValidators.UpdateErrorMin(errors, value, maxValue);
				}
			}
			else
			{
				errors.Add(RecipeValidators.GetError(propertyObjectValue, ErrorLevels.CanNotSave, "ERROR_MESSAGE_RANGE", RecipeValidators.GetPropertyDisplayName("InputMin"), Single.MinValue, Single.MaxValue));
			}
		}

		/// <summary>
		/// Unlike the other checkers, the InputMin bound comes from ValidationHelper.MinValue and
		/// is computed before the value is parsed. The rest matches the INT checker with the sbyte
		/// limits -128 to 127.
		/// </summary>
		private static void ValidateSINTMaxValue(List<ErrorIdentifier> errors, IIngredient ingredient, string propertyObjectValue, string minObjectValue)
		{
			int minValue = Helpers.ValidationHelper.MinValue(minObjectValue);
			if (int.TryParse(propertyObjectValue, out int value))
			{
				if (!ingredient.OverwriteInputRange)
				{
					if (value > sbyte.MaxValue || value < sbyte.MinValue)
					{
						errors.Add(new ErrorIdentifier(ErrorLevels.CanNotSave, "ERROR_MESSAGE_RANGE", RecipeValidators.GetPropertyDisplayName("InputMax"), sbyte.MinValue, sbyte.MaxValue));
						return;
					}

					RecipeValidators.UpdateErrorMax(errors, value, minValue);
				}
			}
			else
			{
				errors.Add(RecipeValidators.GetError(propertyObjectValue, ErrorLevels.CanNotSave, "ERROR_MESSAGE_RANGE", RecipeValidators.GetPropertyDisplayName("InputMax"), sbyte.MinValue, sbyte.MaxValue));
			}
		}

		/// <summary>
		/// Parses the bound inline, with empty or unparsable text becoming 0. Example: InputMin
		/// "-200" lies outside sbyte and yields RANGE with -128 and 127.
		/// </summary>
		private static void ValidateSINTMinValue(List<ErrorIdentifier> errors, IIngredient ingredient, string propertyObjectValue, string maxObjectValue)
		{
			if (int.TryParse(propertyObjectValue, out int value))
			{
				int maxValue = 0;

				maxValue = string.IsNullOrEmpty(maxObjectValue) ? 0 : int.TryParse(maxObjectValue, out maxValue) ? maxValue : 0;

				if (!ingredient.OverwriteInputRange)
				{
					if (value > sbyte.MaxValue || value < sbyte.MinValue)
					{
						errors.Add(new ErrorIdentifier(ErrorLevels.CanNotSave, "ERROR_MESSAGE_RANGE", RecipeValidators.GetPropertyDisplayName("InputMin"), sbyte.MinValue, sbyte.MaxValue));
						return;
					}

					RecipeValidators.UpdateErrorMin(errors, value, maxValue);
				}
			}
			else
			{
				errors.Add(RecipeValidators.GetError(propertyObjectValue, ErrorLevels.CanNotSave, "ERROR_MESSAGE_RANGE", RecipeValidators.GetPropertyDisplayName("InputMin"), sbyte.MinValue, sbyte.MaxValue));
			}
		}

		/// <summary>
		/// ulong parsing for UDINT and DWORD against uint limits. Because of its literal 0
		/// branches, the conditional expression below is typed long, hence the casts around the
		/// parsed bound.
		/// </summary>
		private static void ValidateUDINTMaxValue(List<ErrorIdentifier> errors, IIngredient ingredient, string propertyObjectValue, string minObjectValue)
		{
			if (ulong.TryParse(propertyObjectValue, out ulong value))
			{
				ulong minValue = 0;

				minValue = (ulong)(string.IsNullOrEmpty(minObjectValue) ? 0 : ulong.TryParse(minObjectValue, out minValue) ? (long)minValue : 0);

				if (!ingredient.OverwriteInputRange)
				{
					// Example: InputMax "5000000000" parses as ulong but exceeds uint.MaxValue, so
					// RANGE is added and the method returns before the bound comparison.
					if (value > uint.MaxValue || value < uint.MinValue)
					{
						errors.Add(new ErrorIdentifier(ErrorLevels.CanNotSave, "ERROR_MESSAGE_RANGE", RecipeValidators.GetPropertyDisplayName("InputMax"), uint.MinValue, uint.MaxValue));
						return;
					}

					RecipeValidators.UpdateErrorMax(errors, value, minValue);
				}
			}
			else
			{
				errors.Add(RecipeValidators.GetError(propertyObjectValue, ErrorLevels.CanNotSave, "ERROR_MESSAGE_RANGE", RecipeValidators.GetPropertyDisplayName("InputMax"), uint.MinValue, uint.MaxValue));
			}
		}

		/// <summary>
		/// UDINT counterpart for InputMin, with the same casting around the parsed InputMax bound.
		/// </summary>
		private static void ValidateUDINTMinValue(List<ErrorIdentifier> errors, IIngredient ingredient, string propertyObjectValue, string maxObjectValue)
		{
			if (ulong.TryParse(propertyObjectValue, out ulong value))
			{
				ulong maxValue = 0;

				maxValue = (ulong)(string.IsNullOrEmpty(maxObjectValue) ? 0 : ulong.TryParse(maxObjectValue, out maxValue) ? (long)maxValue : 0);

				if (!ingredient.OverwriteInputRange)
				{
					if (value > uint.MaxValue || value < uint.MinValue)
					{
						errors.Add(new ErrorIdentifier(ErrorLevels.CanNotSave, "ERROR_MESSAGE_RANGE", RecipeValidators.GetPropertyDisplayName("InputMin"), uint.MinValue, uint.MaxValue));
						return;
					}

					RecipeValidators.UpdateErrorMin(errors, value, maxValue);
				}
			}
			else
			{
				errors.Add(RecipeValidators.GetError(propertyObjectValue, ErrorLevels.CanNotSave, "ERROR_MESSAGE_RANGE", RecipeValidators.GetPropertyDisplayName("InputMin"), uint.MinValue, uint.MaxValue));
			}
		}

		/// <summary>
		/// Same as UDINT with the ushort limits 0 to 65535. A value such as -5 fails the ulong
		/// parse, matches the negative-number pattern, and becomes RANGE.
		/// </summary>
		private static void ValidateUINTMaxValue(List<ErrorIdentifier> errors, IIngredient ingredient, string propertyObjectValue, string minObjectValue)
		{
			if (ulong.TryParse(propertyObjectValue, out ulong value))
			{
				ulong minValue = 0;

				minValue = (ulong)(string.IsNullOrEmpty(minObjectValue) ? 0 : ulong.TryParse(minObjectValue, out minValue) ? (long)minValue : 0);

				if (!ingredient.OverwriteInputRange)
				{
					if (value > ushort.MaxValue || value < ushort.MinValue)
					{
						errors.Add(new ErrorIdentifier(ErrorLevels.CanNotSave, "ERROR_MESSAGE_RANGE", RecipeValidators.GetPropertyDisplayName("InputMax"), ushort.MinValue, ushort.MaxValue));
						return;
					}

					RecipeValidators.UpdateErrorMax(errors, value, minValue);
				}
			}
			else
			{
				errors.Add(RecipeValidators.GetError(propertyObjectValue, ErrorLevels.CanNotSave, "ERROR_MESSAGE_RANGE", RecipeValidators.GetPropertyDisplayName("InputMax"), ushort.MinValue, ushort.MaxValue));
			}
		}

		/// <summary>
		/// UINT counterpart for InputMin; an empty InputMax makes 0 the bound, so every parsable
		/// minimum is rejected.
		/// </summary>
		private static void ValidateUINTMinValue(List<ErrorIdentifier> errors, IIngredient ingredient, string propertyObjectValue, string maxObjectValue)
		{
			if (ulong.TryParse(propertyObjectValue, out ulong value))
			{
				ulong maxValue = 0;

				maxValue = (ulong)(string.IsNullOrEmpty(maxObjectValue) ? 0 : ulong.TryParse(maxObjectValue, out maxValue) ? (long)maxValue : 0);

				if (!ingredient.OverwriteInputRange)
				{
					if (value > ushort.MaxValue || value < ushort.MinValue)
					{
						errors.Add(new ErrorIdentifier(ErrorLevels.CanNotSave, "ERROR_MESSAGE_RANGE", RecipeValidators.GetPropertyDisplayName("InputMin"), ushort.MinValue, ushort.MaxValue));
						return;
					}

					RecipeValidators.UpdateErrorMin(errors, value, maxValue);
				}
			}
			else
			{
				errors.Add(RecipeValidators.GetError(propertyObjectValue, ErrorLevels.CanNotSave, "ERROR_MESSAGE_RANGE", RecipeValidators.GetPropertyDisplayName("InputMin"), ushort.MinValue, ushort.MaxValue));
			}
		}

		/// <summary>
		/// Full ulong range. Text beyond it fails the parse and, lacking a minus sign, becomes
		/// INVALID_FORMAT.
		/// </summary>
		private static void ValidateULINTMaxValue(List<ErrorIdentifier> errors, IIngredient ingredient, string propertyObjectValue, string minObjectValue)
		{
			if (ulong.TryParse(propertyObjectValue, out ulong value))
			{
				ulong minValue = 0;

				minValue = (ulong)(string.IsNullOrEmpty(minObjectValue) ? 0 : ulong.TryParse(minObjectValue, out minValue) ? (long)minValue : 0);

				if (!ingredient.OverwriteInputRange)
				{
					if (value > ulong.MaxValue || value < ulong.MinValue)
					{
						errors.Add(new ErrorIdentifier(ErrorLevels.CanNotSave, "ERROR_MESSAGE_RANGE", RecipeValidators.GetPropertyDisplayName("InputMax"), ulong.MinValue, ulong.MaxValue));
						return;
					}

					RecipeValidators.UpdateErrorMax(errors, value, minValue);
				}
			}
			else
			{
				errors.Add(RecipeValidators.GetError(propertyObjectValue, ErrorLevels.CanNotSave, "ERROR_MESSAGE_RANGE", RecipeValidators.GetPropertyDisplayName("InputMax"), ulong.MinValue, ulong.MaxValue));
			}
		}

		/// <summary>
		/// ULINT counterpart for InputMin, with the InputMax bound parsed as ulong or else 0.
		/// </summary>
		private static void ValidateULINTMinValue(List<ErrorIdentifier> errors, IIngredient ingredient, string propertyObjectValue, string maxObjectValue)
		{
			if (ulong.TryParse(propertyObjectValue, out ulong value))
			{
				ulong maxValue = 0;

				maxValue = (ulong)(string.IsNullOrEmpty(maxObjectValue) ? 0 : ulong.TryParse(maxObjectValue, out maxValue) ? (long)maxValue : 0);

				if (!ingredient.OverwriteInputRange)
				{
					if (value > ulong.MaxValue || value < ulong.MinValue)
					{
						errors.Add(new ErrorIdentifier(ErrorLevels.CanNotSave, "ERROR_MESSAGE_RANGE", RecipeValidators.GetPropertyDisplayName("InputMin"), ulong.MinValue, ulong.MaxValue));
						return;
					}

					RecipeValidators.UpdateErrorMin(errors, value, maxValue);
				}
			}
			else
			{
				errors.Add(RecipeValidators.GetError(propertyObjectValue, ErrorLevels.CanNotSave, "ERROR_MESSAGE_RANGE", RecipeValidators.GetPropertyDisplayName("InputMin"), ulong.MinValue, ulong.MaxValue));
			}
		}

		/// <summary>
		/// Parsed as int and measured against the byte limits, so "300" and "-1" both become RANGE
		/// with 0 and 255.
		/// </summary>
		private static void ValidateUSINTMaxValue(List<ErrorIdentifier> errors, IIngredient ingredient, string propertyObjectValue, string minObjectValue)
		{
			if (int.TryParse(propertyObjectValue, out int value))
			{
				int minValue = 0;
				minValue = string.IsNullOrEmpty(minObjectValue) ? 0 : int.TryParse(minObjectValue, out minValue) ? minValue : 0;

				if (!ingredient.OverwriteInputRange)
				{
					if (value > byte.MaxValue || value < byte.MinValue)
					{
						errors.Add(new ErrorIdentifier(ErrorLevels.CanNotSave, "ERROR_MESSAGE_RANGE", RecipeValidators.GetPropertyDisplayName("InputMax"), byte.MinValue, byte.MaxValue));
						return;
					}

					RecipeValidators.UpdateErrorMax(errors, value, minValue);
				}
			}
			else
			{
				errors.Add(RecipeValidators.GetError(propertyObjectValue, ErrorLevels.CanNotSave, "ERROR_MESSAGE_RANGE", RecipeValidators.GetPropertyDisplayName("InputMax"), byte.MinValue, byte.MaxValue));
			}
		}

		/// <summary>
		/// USINT counterpart for InputMin. Example: InputMin "10" against InputMax "5" is in byte
		/// range but not below the bound, so MIN is added.
		/// </summary>
		private static void ValidateUSINTMinValue(List<ErrorIdentifier> errors, IIngredient ingredient, string propertyObjectValue, string maxObjectValue)
		{
			if (int.TryParse(propertyObjectValue, out int value))
			{
				int maxValue = 0;

				maxValue = string.IsNullOrEmpty(maxObjectValue) ? 0 : int.TryParse(maxObjectValue, out maxValue) ? maxValue : 0;

				if (!ingredient.OverwriteInputRange)
				{
					if (value > byte.MaxValue || value < byte.MinValue)
					{
						errors.Add(new ErrorIdentifier(ErrorLevels.CanNotSave, "ERROR_MESSAGE_RANGE", RecipeValidators.GetPropertyDisplayName("InputMin"), byte.MinValue, byte.MaxValue));
						return;
					}

					RecipeValidators.UpdateErrorMin(errors, value, maxValue);
				}
			}
			else
			{
				errors.Add(RecipeValidators.GetError(propertyObjectValue, ErrorLevels.CanNotSave, "ERROR_MESSAGE_RANGE", RecipeValidators.GetPropertyDisplayName("InputMin"), byte.MinValue, byte.MaxValue));
			}
		}

		/// <summary>
		/// Returns true for the fourteen numeric types that have a max and min checker, and false
		/// for everything else, including NONE. When it returns false, ValidateMax and ValidateMin
		/// skip every per-type check.
		/// </summary>
		private static bool CanInputEnable(VariableTypes VariableType)
		{
			switch (VariableType)
			{
				case VariableTypes.DINT:
				case VariableTypes.UDINT:
				case VariableTypes.INT:
				case VariableTypes.LINT:
				case VariableTypes.DWORD:
				case VariableTypes.WORD:
				case VariableTypes.LREAL:
				case VariableTypes.REAL:
				case VariableTypes.SINT:
				case VariableTypes.UINT:
				case VariableTypes.ULINT:
				case VariableTypes.BYTE:
				case VariableTypes.USINT:
				case VariableTypes.LWORD:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Chooses the error for text that the numeric parse rejected. Non-empty text that is a
		/// negative number, optionally with decimals, keeps the given key, level and parameters.
		/// Any other non-empty text becomes a CanNotSave ERROR_MESSAGE_INVALID_FORMAT with no
		/// parameters, whatever level was passed. Null or empty text keeps the given key. Example
		/// for INT: "-1.5" gives RANGE, while "1.5" gives INVALID_FORMAT.
		/// </summary>
		private static ErrorIdentifier GetError(string value, ErrorLevels errorlevel, string ERROR_KEY, params object[] parameter)
		{
			// The pattern requires a leading minus sign, so positive text that fails to parse,
			// such as a figure too large for ulong, is reported as INVALID_FORMAT.
			string pattern = @"^-[0-9]\d*(\.\d+)?$";
			var error = new ErrorIdentifier(errorlevel, ERROR_KEY, parameter);
			if (!string.IsNullOrEmpty(value))
			{
				Match m = Regex.Match(value, pattern);
				if (!m.Success)
				{
					return new ErrorIdentifier(ErrorLevels.CanNotSave, "ERROR_MESSAGE_INVALID_FORMAT");
				}

				return error;
			}

			return new ErrorIdentifier(errorlevel, ERROR_KEY, parameter);
		}

		/// <summary>
		/// Same classification as GetError, except that null or empty text becomes
		/// ERROR_MESSAGE_VALIDATE_RECIPEVALUE_EMPTY at the given level, without parameters. Example
		/// for a UINT recipe value with overwrite off: "" gives EMPTY, "-3" gives RANGE with the
		/// raw InputMin and InputMax strings, and "x" gives INVALID_FORMAT.
		/// </summary>
		private static ErrorIdentifier GetErrorRecipeValue(string value, ErrorLevels errorlevel, string ERROR_KEY, params object[] parameter)
		{
			string pattern = @"^-[0-9]\d*(\.\d+)?$";
			var error = new ErrorIdentifier(errorlevel, ERROR_KEY, parameter);
			if (!string.IsNullOrEmpty(value))
			{
				Match m = Regex.Match(value, pattern);
				if (!m.Success)
				{
					return new ErrorIdentifier(ErrorLevels.CanNotSave, "ERROR_MESSAGE_INVALID_FORMAT");
				}

				return error;
			}
			return new ErrorIdentifier(errorlevel, "ERROR_MESSAGE_VALIDATE_RECIPEVALUE_EMPTY");
		}

		/// <summary>
		/// Looks up the localized label in the PropertyManager resources: PI_MAXINPUT for
		/// "InputMax", and PI_MININPUT for any other name. A null, empty or whitespace result falls
		/// back to the property name itself, so messages always carry some label.
		/// </summary>
		private static string GetPropertyDisplayName(string propertyName)
		{
			string displayName = propertyName;
			string resourceKey = "PI_MININPUT";
			if (propertyName == "InputMax")
			{
				resourceKey = "PI_MAXINPUT";
			}
			displayName = LocalizationFactory.GetLocalizedValue(LocalizationType.PropertyManager, string.Empty, resourceKey);
			if (String.IsNullOrWhiteSpace(displayName))
			{
				displayName = propertyName;
			}

			return displayName;
		}

		/// <summary>
		/// Returns the validator for one of the four registered names, or null when the name is not
		/// a key, so callers must check for null before invoking it. A null name makes the
		/// dictionary lookup throw.
		/// </summary>
		public static Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>> GetValidationFunction(string propertyName)
		{
			Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>> validationFunction = null;

			RecipeValidators.validationFunctions.TryGetValue(propertyName, out validationFunction);

			return validationFunction;
		}

		/// <summary>
		/// Returns the shared dictionary itself, not a copy, so any change a caller makes to it
		/// affects every later lookup through GetValidationFunction.
		/// </summary>
		internal static IDictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>> GetAllValidationFunctions()
		{
			return RecipeValidators.validationFunctions;
		}

	}
}
