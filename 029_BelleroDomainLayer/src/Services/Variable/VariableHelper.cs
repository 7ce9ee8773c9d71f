namespace Bellero.DomainLayer.Services.Variable
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using Bellero.DomainLayer.Constants;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.Models;
    using Bellero.DomainLayer.Interface.Models.Variable;
    using Bellero.DomainLayer.Models;
    using Bellero.SharedInterfaces.Interfaces;

    /// <summary>
    /// Contains helper methods to check and manipulate the Variable type
    /// </summary>
    public static class VariableHelper
    {
        /// <summary>
        /// Comma separator
        /// </summary>
        private const char CommaSeparator = ',';

        /// <summary>
        /// Dot operator
        /// </summary>
        private const char DotOperator = '.';

        /// <summary>
        /// two dot operator
        /// </summary>
        private const string DoubleDot = "..";

        /// <summary>
        /// This regex contains all the variable types 
        /// </summary>
        private static readonly string variableTypes = string.Join(
            "|",
            Enum.GetValues(typeof(VariableTypes))
                .Cast<VariableTypes>()
                .Where(w => w != VariableTypes.NONE)
                .ToList());

        /// <summary>
        /// Is Array string pattern
        /// </summary>
        private static readonly string IsArrayStringPattern = "^ARRAY[\\s]*\\["
                                                              + "([0-9]+..[0-9]+,?)*\\][\\s]*OF[\\s]+("
                                                              + variableTypes + ")$";

        /// <summary>
        /// It holds the max no of variable count.
        /// </summary>
        private static int MaximumVariablesCount = 65535;

        /// <summary>
        /// Gets the maximum folder limit.
        /// </summary>
        /// <returns>It returns the max folder limit.</returns>
        public static int GetMaxFolderLimit()
        {
            // Folder limit is four times the variable limit: 65535 * 4 = 262140.
            return MaximumVariablesCount * 4;
        }

        /// <summary>
        /// Method for Array of number of elements validation
        /// </summary>
        /// <param name="dimension"> Array dimension value </param> 
        /// <returns> Returns whether element is valid or not </returns>
        public static bool CalculateArrayNumberOfElements(string dimension)
        {
            // Valid counts are 1 to 2048; for "0..9,3" this is 10 * 3 = 30 elements.
            var elements = GetArrayNumberFrom(dimension);
            if (elements > 2048 || elements <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Validates the array dimension values.
        /// </summary>
        /// <param name="value">The string value.</param>
        /// <returns>Returns whether value is valid or not</returns>
        public static bool DimensionValidation(string value)
        {
            if (!string.IsNullOrWhiteSpace(value))
            {
                var regex = new Regex(StringConstants.ArrayDimensionPattern);
                // Both the constant pattern and the per-range check must pass.
                var variableArrayType = regex.IsMatch(value) && IsValidDimension(value);
                if (!variableArrayType)
                {
                    return false;
                }

                return true;
            }

            return false;
        }

        public static bool IsValidDimension(string value)
        {
            var isArrayCommaValid = true;
            if (value.Contains(VariableHelper.CommaSeparator))
            {
                var rowColumn = value.Split(VariableHelper.CommaSeparator);
                foreach (var splitDimension in rowColumn)
                {
                    // Every comma part must pass; one bad range fails the whole value.
                    isArrayCommaValid &= CheckIsValidDimension(splitDimension);
                }
            }
            else
            {
                isArrayCommaValid = CheckIsValidDimension(value);
            }

            return isArrayCommaValid;
        }

        private static bool CheckIsValidDimension(string value)
        {
            // A part with no dot is taken as valid here, so plain counts pass.
            if (value.Contains(VariableHelper.DotOperator))
            {
                var separator = new[] { VariableHelper.DoubleDot };
                var result = value.Split(separator, StringSplitOptions.None);
                // "1..2..3" splits into three parts and fails.
                if (result.Length == 2)
                {
                    return result.All(splitDimension => int.TryParse(splitDimension, out int number));
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets all child
        /// </summary>
        /// <param name="variable"> Variable object with parent </param>
        /// <returns> returns parent and children </returns>
        public static IEnumerable<IVariable> Flatten(this IVariable variable)
        {
            yield return variable;

            if (variable.Children != null)
            {
                // Yields the variable first, then each child subtree depth first.
                foreach (var child in variable.Children.SelectMany(x => x.Flatten()))
                {
                    yield return child;
                }
            }
        }

        ///<summary>
        /// Gets variable children
        /// </summary>
        /// <param name="variable"> Variable object with parent</param> 
        /// <returns> returns parent and children </returns>
        public static IEnumerable<IVariable> FlattenChildren(this IVariable variable)
        {
            // Roots without a parent are skipped, but their children are still yielded.
            if (variable.Parent != null)
            {
                yield return variable;
            }

            if (variable.Children != null)
            {
                foreach (var child in variable.Children.SelectMany(x => x.FlattenChildren()))
                {
                    yield return child;
                }
            }
        }

        /// <summary>
        /// Get Dimension string from collection
        /// </summary>
        /// <param name="dimensions"> dimension values</param>
        /// <returns> return concatenated string from numbers by separator </returns>
        public static string FromDimensions(IEnumerable<IDimension> dimensions)
        {
            var buffer = new StringBuilder();
            if (dimensions != null)
            {
                foreach (var dimension in dimensions)
                {
                    // Relies on the dimension's ToString for its text.
                    buffer.Append(dimension);
                    buffer.Append(CommaSeparator.ToString());
                }
            }

            return
                buffer.ToString().TrimEnd(CommaSeparator.ToString().ToCharArray());
        }

        /// <summary>
        /// Gets the number of elements from ARRAY type
        /// </summary>
        /// <param name="dimension">values as string</param>
        /// <returns>returns no of elements</returns>
        public static int GetArrayNumberFrom(string dimension)
        {
            if (string.IsNullOrEmpty(dimension))
            {
                return 0;
            }

            var valuePairs = dimension.Split(CommaSeparator);

            var result = 1;

            // More than five dimensions counts as zero elements.
            if (valuePairs.Length > 5)
            {
                return 0;
            }

            if (valuePairs.Length >= 2 || dimension.Contains(DoubleDot))
            {
                var splitStr = new[] { DoubleDot };

                // An empty second part, as in "5,", falls to the final return of 0.
                if (valuePairs.Length == 1 || !string.IsNullOrEmpty(valuePairs[1]))
                {
                    foreach (var value in valuePairs)
                    {
                        if (value.Contains(DoubleDot))
                        {
                            var intResult = 1;
                            var values = value.Split(splitStr, StringSplitOptions.None);
                            if (decimal.TryParse(values[0], out decimal min)
                               && decimal.TryParse(values[1], out decimal max))
                            {
                                // Counts max - min + 1 one step at a time; "0..9" gives 10, and
                                // min above max gives 1.
                                while (min < max)
                                {
                                    intResult++;
                                    min++;
                                }
                            }

                            result = intResult * result;
                        }
                        else
                        {
                            short tempDigit;
                            // A plain count must fit in a short; "3" multiplies by 3, and
                            // non-numbers give 0.
                            if (short.TryParse(value, out tempDigit))
                            {
                                result = tempDigit * result;
                            }
                            else
                            {
                                return 0;
                            }
                        }
                    }

                    return result;
                }
            }
            else if (int.TryParse(dimension, out int tempResult))
            {
                return tempResult;
            }

            return 0;
        }

        /// <summary>
        /// It returns dimension.
        /// </summary>
        /// <param name="typeName">The variable type name.</param>
        /// <returns>It returns the IS_ARRAY dimension value.</returns>
        public static string GetDimensionFromIsArrayString(string typeName)
        {
            if (string.IsNullOrEmpty(typeName))
            {
                return string.Empty;
            }

            var startIndex = typeName.IndexOf('[');
            var lastIndex = typeName.IndexOf(']');

            // The '[' must not be at index 0, so text must come before it, as in "ARRAY[...]".
            if (startIndex > 0 && lastIndex > 0 && startIndex < lastIndex)
            {
                typeName = typeName.Substring(startIndex + 1, lastIndex - startIndex - 1);
            }
            else
            {
                return string.Empty;
            }

            var dimensions = typeName.Split(new[] { CommaSeparator }, StringSplitOptions.RemoveEmptyEntries);
            var outPutDimensions = string.Empty;

            if (dimensions.Any())
            {
                foreach (var dimension in dimensions)
                {
                    // A part without ".." has only one entry, so the second index throws.
                    var startEndDimension = dimension.Split(new[] { DoubleDot }, StringSplitOptions.RemoveEmptyEntries);
                    if (int.TryParse(startEndDimension[0], out int start)
                        && int.TryParse(startEndDimension[1], out int end))
                    {
                        // "0..9" gives 10, so "ARRAY[0..9,1..3]" gives "10,3".
                        var no = end - start + 1;
                        outPutDimensions = $"{outPutDimensions},{no}";
                    }
                }
            }

            return outPutDimensions.Trim(CommaSeparator);
        }

        /// <summary>
        /// It returns variable type name with dimension.
        /// </summary>
        /// <param name="elementType">The type name of the variable.</param>
        /// <param name="dimensionString">The dimension value string.</param>
        /// <returns>It returns the variable type name with dimension.</returns>
        public static string GetIsArrayTypeName(string elementType, string dimensionString)
        {
            if (string.IsNullOrEmpty(elementType) || string.IsNullOrEmpty(dimensionString))
            {
                return string.Empty;
            }

            var dimension = string.Empty;
            var numbers = dimensionString.Split(CommaSeparator);
            var dimensionFormat = StringConstants.ArrayDimensionFormat;
            foreach (var number in numbers)
            {
                // Unparsable counts become 0, giving "0..-1".
                int.TryParse(number, out int value);
                // Counts become zero-based ranges: "10,3" gives "0..9,0..2".
                dimension = $"{dimension},0..{value - 1}";
            }

            elementType = elementType.ToUpper(CultureInfo.InvariantCulture);
            dimension = dimension.Trim(CommaSeparator);
            return string.Format(dimensionFormat, dimension, elementType);
        }

        /// <summary>
        /// return number of elements
        /// </summary>
        /// <param name="variable">variable object</param>
        /// <returns>returns number of elements</returns>
        public static int GetNumberOfElements(IVariable variable)
        {
            // Counts only leaf entries, including the variable itself when it has no children.
            return variable.Flatten().Count(v => v.IsParent == false);
        }

        /// <summary>
        /// It returns the save model.
        /// </summary>
        /// <param name="item">The property.</param>
        /// <param name="value">The property raw value.</param>
        /// <returns>It returns the save model.</returns>
        public static Dictionary<string, object> GetPropertySaveDictionary(IProperty item, string value)
        {
            var row = new Dictionary<string, object> { { "Name", item.Name } };
            if (!string.IsNullOrEmpty(item.Type))
            {
                row.Add("Type", item.Type);
            }

            if (item.Hidden)
            {
                row.Add("Hidden", item.Hidden);
            }

            row.Add("Value", value);
            return row;
        }

        /// <summary>
        /// Gets the type of the variable.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>The variable type.</returns>
        public static VariableTypes GetVariableType(string type)
        {
            // Case-insensitive; unknown text gives the enum default.
            Enum.TryParse(type, true, out VariableTypes variableTypes);

            return variableTypes;
        }

        /// <summary>
        /// It returns the VariableTypes from isArray string.
        /// </summary>
        /// <param name="isArrayString">The isArray data type of the variable.</param>
        /// <returns>It returns the VariableTypes.</returns>
        public static VariableTypes GetVariableTypeFromIsArrayString(string isArrayString)
        {
            var variableTypes = VariableTypes.NONE;
            // The element type is taken from the last space-separated word, as in "ARRAY[0..9] OF
            // INT".
            var output = isArrayString.Trim().Split(' ');
            if (output.Any())
            {
                Enum.TryParse(output.Last(), true, out variableTypes);
            }

            return variableTypes;
        }

        /// <summary>
        /// Check whether is Array variable
        /// </summary>
        /// <param name="variableType">variable type as string</param>
        /// <returns> returns is valid Array variable or not </returns>
        public static bool IsArrayString(string variableType)
        {
            // The type name must be upper case and come after OF with at least one space; None is
            // left out of the accepted names.
            var regex = new Regex(IsArrayStringPattern);
            if (regex.IsMatch(variableType))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Get IDimension from string value
        /// </summary>
        /// <param name="source">Dimension as string</param>
        /// <param name="dimensionString">Dimesnion string</param>
        /// <returns> returns Collection of Dimension </returns>
        public static IEnumerable<IDimension> ToDimensions(string source, out string dimensionString)
        {
            var values = source.Trim().Split(CommaSeparator.ToString().ToCharArray());
            var builder = new StringBuilder();
            var dimensionList = new List<IDimension>();
            foreach (var value in values)
            {
                var arrayCommaData = value.Trim()
                    .Split(VariableHelper.DoubleDot.ToCharArray());
                if (arrayCommaData.Length == 3 && int.TryParse(arrayCommaData.First(), out int start) && int.TryParse(arrayCommaData.Last(), out int end))
                {
                    var dimension = new Dimension(start, end);
                    dimensionList.Add(dimension);
                    builder.Append(start).Append(VariableHelper.DoubleDot);
                    // The output keeps the start and writes the count as the second number, so
                    // "1..3" becomes "1..3" only when the start is 1.
                    builder.Append(dimension.Count).Append(CommaSeparator.ToString());
                }
            }

            dimensionString = builder.ToString().TrimEnd(new char[] { CommaSeparator });

            return dimensionList;
        }
    }
}
