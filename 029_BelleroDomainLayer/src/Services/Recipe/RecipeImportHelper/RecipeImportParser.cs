using System.Collections.Generic;
using System.Linq;

namespace Bellero.DomainLayer.Services.Recipe.RecipeImportHelper
{
    /// <summary>
    /// Splits delimited recipe import rows whose fields may be wrapped in double quotes, with an
    /// embedded quote written as two quotes.
    /// </summary>
    internal static class RecipeImportParser
    {
        private const char CharDoubleQuotes = '"';
        private const string DoubleQuotes = "\"";

        /// <summary>
        /// Parse the ingredient label string.
        /// </summary>
        /// <param name="content">The content string.</param>
        /// <param name="delimiter">The delimitater.</param>
        /// <returns>The ingredient label string.</returns>
        internal static string ParseIngredientLabel(ref string content, string delimiter)
        {
            // The label is taken to start right after the eighth delimiter character, counting
            // every occurrence, quoted or not.
            int secondDelimiterIndex = GetNthIndex(content, delimiter[0], 8);

            string label = null;

            // The index guard keeps the indexer from running past the end when the eighth
            // delimiter is the last character or is absent.
            if (secondDelimiterIndex != -1 && secondDelimiterIndex + 1 < content.Length)
            {
                char label1 = content[secondDelimiterIndex + 1];
                if (label1.Equals(CharDoubleQuotes))
                {
                    // The field runs from the opening quote to the end of the row with the final
                    // quote dropped: for a row of length 20 with the delimiter at 10, length is 20
                    // - 2 - 10 - 1 = 7, covering indexes 12 to 18.
                    int length = content.Length - 2 - secondDelimiterIndex - 1;
                    if (length >= 0)
                    {
                        label = content.Substring(secondDelimiterIndex + 2, length).Replace("\"\"", "\"");

                        // The label is cut off the row, leaving the trailing delimiter, so later
                        // parsing of the same row does not see its quotes and delimiters.
                        content = content.Remove(secondDelimiterIndex + 1);
                    }
                }
            }

            // Null when the field is missing, empty or not quoted.
            return label;
        }

        /// <summary>
        /// Parse the recipe group label string.
        /// </summary>
        /// <param name="content">The content string.</param>
        /// <param name="delimiter">The delimitater.</param>
        /// <returns>The recipe group label string.</returns>
        internal static string ParseRecipeGroupLabel(ref string content, string delimiter)
        {
            string label = null;
            // The group label is the span between the first delimiter-plus-quote and the last
            // quote-plus-delimiter, so delimiters inside it are kept.
            int groupStart = content.IndexOf(delimiter + DoubleQuotes, System.StringComparison.OrdinalIgnoreCase);
            int groupEnd = content.LastIndexOf(DoubleQuotes + delimiter, System.StringComparison.OrdinalIgnoreCase);

            // When either marker is missing or they overlap, length goes negative and the row is
            // left unchanged.
            int length = groupEnd - groupStart - 2;
            if (length >= 0)
            {
                label = content.Substring(groupStart + 2, length).Replace("\"\"", "\"");

                // Removes the quoted label and its closing quote but keeps the leading delimiter
                // and the one after it, so the field count of the row stays the same.
                content = content.Remove(groupStart + 1, groupEnd - groupStart);
            }

            return label;
        }

        /// <summary>
        /// Parse the recipe label string.
        /// </summary>
        /// <param name="recipeRow">The recipie row.</param>
        /// <param name="delimiter">The delimitater.</param>
        /// <returns>The recipe label.</returns>
        internal static string ParseRecipeLabel(string[] recipeRow, string delimiter)
        {
            // The first three fields are skipped and the remaining ones are joined back, because a
            // label with delimiters in it was split into several fields.
            string content = string.Join(delimiter, recipeRow.Skip(3));

            if (content.Length > 1 &&
                content.StartsWith(DoubleQuotes, System.StringComparison.OrdinalIgnoreCase) &&
                content.EndsWith(DoubleQuotes, System.StringComparison.OrdinalIgnoreCase))
            {
                content = content.Remove(content.Length - 1, 1).Remove(0, 1);
            }

            // Doubled quotes become single ones, even in a label that was not wrapped in quotes.
            return content.Replace("\"\"", "\"");
        }

        /// <summary>
        /// Parse the content of the row in the recipe value.
        /// </summary>
        /// <param name="content">The content string.</param>
        /// <param name="delimiter">The delimitater.</param>
        /// <returns>The rows.</returns>
        internal static List<string> ParseRecipeValueRow(string content, char delimiter)
        {
            // Only delimiters outside quoted fields count, so a quoted value may hold the
            // delimiter.
            List<int> allDelimiterIndexes = GetAllDelimiterIndexes(content, delimiter);

            // Index 0 and the content length are added as sentinels, so n delimiters always give n
            // + 1 values and an empty string gives one empty value.
            List<int> indexes = new List<int>() { 0 };
            indexes.AddRange(allDelimiterIndexes);
            indexes.Add(content.Length);

            List<string> rows = new List<string>();

            for (int i = 0; i < indexes.Count - 1; i++)
            {
                // The first value starts at 0 itself; every later value starts one past its
                // delimiter, which is not part of the value.
                string value = i == 0 ? content.Substring(indexes[i], indexes[i + 1] - indexes[i]) : content.Substring(indexes[i] + 1, indexes[i + 1] - indexes[i] - 1);

                // A length above 1 keeps a lone quote character from being stripped as both the
                // opening and the closing quote.
                if (value.Length > 1 &&
                value.StartsWith(DoubleQuotes, System.StringComparison.OrdinalIgnoreCase) &&
                value.EndsWith(DoubleQuotes, System.StringComparison.OrdinalIgnoreCase))
                {
                    value = value.Remove(value.Length - 1, 1).Remove(0, 1);
                }

                rows.Add(value.Replace("\"\"", "\""));
            }

            return rows;
        }

        /// <summary>
        /// Parse the variable.
        /// </summary>
        /// <param name="content">The content string.</param>
        /// <param name="delimiter">The delimitater.</param>
        /// <param name="startDelimiterIndex">The start delimiter index.</param>
        /// <returns>The variable</returns>
        internal static string ParseVariable(ref string content, string delimiter, int startDelimiterIndex)
        {
            // startDelimiterIndex is a 1-based count of delimiter characters, not a string index.
            int slitDelimiterIndex = GetNthIndex(content, delimiter[0], startDelimiterIndex);

            string variableName = null;

            if (slitDelimiterIndex != -1 && slitDelimiterIndex + 1 < content.Length)
            {
                char variable = content[slitDelimiterIndex + 1];
                if (variable.Equals(CharDoubleQuotes))
                {
                    // The search starts after the opening quote, so the end found is the first
                    // quote-plus-delimiter after it, even when the name begins with the delimiter.
                    int index = content.IndexOf(DoubleQuotes + delimiter, slitDelimiterIndex + 2, System.StringComparison.OrdinalIgnoreCase);

                    if (slitDelimiterIndex < index)
                    {
                        // Skips the delimiter and the opening quote; the closing quote is not
                        // included.
                        variableName = content.Substring(slitDelimiterIndex + 2, index - slitDelimiterIndex - 2).Replace("\"\"", "\"");

                        // Removes the quoted name together with its closing quote and keeps the
                        // delimiter after it.
                        content = content.Remove(slitDelimiterIndex + 1, index - slitDelimiterIndex);
                    }
                }
            }

            return variableName;
        }

        /// <summary>
        /// Get the all delimiter indexes .
        /// </summary>
        /// <param name="str">The source string.</param>
        /// <param name="delimiter">The delimitater.</param>
        /// <returns>The all delimiter index.</returns>
        private static List<int> GetAllDelimiterIndexes(string str, char delimiter)
        {
            var delimiterIndexes = new List<int>();

            // Starts at -1 so that the first increment gives index 0.
            int index = -1;
            // isStarted and startIndex carry the state of an open quoted field from one delimiter
            // to the next.
            bool isStarted = false;
            int startIndex = 0;

            // No delimiter comes before the first field, so its opening quote is looked for from
            // the start of the row, as if a delimiter stood at index -1.
            int firstFieldQuotesCount = 0;
            if (str.Length > 0) SearchForward(-1, str, ref isStarted, ref firstFieldQuotesCount, ref startIndex, delimiter);

            foreach (char currentChar in str)
            {
                index++;

                if (currentChar.Equals(delimiter) &&
                    IsDelimiter(index, str, ref isStarted, ref startIndex, delimiter))
                {
                    delimiterIndexes.Add(index);
                }
            }

            return delimiterIndexes;
        }

        /// <summary>
        /// Get the Nth index of the character in the content.
        /// </summary>
        /// <param name="content">The content string.</param>
        /// <param name="_char">The character.</param>
        /// <param name="number">The position to be lookup.</param>
        /// <returns>The index of the character.</returns>
        private static int GetNthIndex(string content, char _char, int number)
        {
            // Counts from 1, so number 0 or below always gives -1.
            int count = 0;

            for (int i = 0; i < content.Length; i++)
            {
                if (content[i].Equals(_char))
                {
                    count++;

                    if (count.Equals(number))
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Check whether the index is the delimiter or not.
        /// </summary>
        /// <param name="index">The index of the character in string.</param>
        /// <param name="str">The source string.</param>
        /// <param name="isStarted">Indicate whether the is started from double quotes.</param>
        /// <param name="startIndex">The starting index.</param>
        /// <param name="delimiter">The delimitater.</param>
        /// <returns>Indicate whether it is the delimiter or not.</returns>
        private static bool IsDelimiter(int index, string str, ref bool isStarted, ref int startIndex, char delimiter)
        {
            int backDoubleQuotesCount = 0;
            int frontDoubleQuotesCount = 0;

            // Inside a quoted field, a delimiter ends it only when an odd run of quotes comes just
            // before it.
            if (isStarted)
            {
                if (SearchBackWord(index, str, ref isStarted, ref backDoubleQuotesCount, ref startIndex))
                {
                    SearchForward(index, str, ref isStarted, ref frontDoubleQuotesCount, ref startIndex, delimiter);
                    // A closing delimiter that is followed right away by an unquoted field closes
                    // the quoted state.
                    if (frontDoubleQuotesCount.Equals(0)) isStarted = false;
                    return true;
                }

                return false;
            }
            else
            {
                if (SearchForward(index, str, ref isStarted, ref frontDoubleQuotesCount, ref startIndex, delimiter) == true) return true;
                // With no quotes following, the delimiter splits fields regardless of what
                // SearchForward returned.
                if (frontDoubleQuotesCount.Equals(0))
                {
                    isStarted = false;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Search the back words.
        /// </summary>
        /// <param name="index">The index of the character in string.</param>
        /// <param name="str">The source string.</param>
        /// <param name="isStarted">Indicate whether the is started from double quotes.</param>
        /// <param name="backDoubleQuotesCount">The backward string's double quotes count.</param>
        /// <param name="startIndex">The starting index.</param>
        /// <returns>Indicate whether the  there are double quotes.</returns>
        private static bool SearchBackWord(int index, string str, ref bool isStarted, ref int backDoubleQuotesCount, ref int startIndex)
        {
            int firstBackword = 0;
            // Counts the run of quote characters just before index; firstBackword is where that
            // run starts.
            for (int i = index - 1; i >= 0; --i)
            {
                if (str[i].Equals(CharDoubleQuotes))
                {
                    backDoubleQuotesCount++;
                }
                else
                {
                    firstBackword = i + 1;
                    break;
                }
            }

            // An odd run closes the field, unless it is the opening quote itself at startIndex, as
            // with a field holding only a delimiter.
            if (backDoubleQuotesCount % 2 == 1 && startIndex != firstBackword)
            {
                isStarted = false;
                startIndex = 0;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Search the forward words.
        /// </summary>
        /// <param name="index">The index of the character in string.</param>
        /// <param name="str">The source string.</param>
        /// <param name="isStarted">Indicate whether the is started from double quotes.</param>
        /// <param name="frontDoubleQuotesCount">The forward string's double quotes count.</param>
        /// <param name="startIndex">The starting index.</param>
        /// <param name="delimiter">The delimitater.</param>
        /// <returns>Indicate whether the it is delimiter.</returns>
        private static bool SearchForward(int index, string str, ref bool isStarted, ref int frontDoubleQuotesCount, ref int startIndex, char delimiter)
        {
            int firstForeword = str.Length;
            for (int i = index + 1; i < str.Length; i++)
            {
                if (str[i].Equals(CharDoubleQuotes))
                {
                    frontDoubleQuotesCount++;
                }
                else
                {
                    firstForeword = i;
                    break;
                }
            }

            // An odd run of quotes after the delimiter opens a quoted field; startIndex is set to
            // the start of that run.
            if (frontDoubleQuotesCount % 2 == 1)
            {
                startIndex = firstForeword - 1;
                isStarted = true;
                return true;
            }

            // When only quotes follow up to the end of the row, firstForeword stays at the row
            // length: the last value is empty or an empty quoted one, so the delimiter counts.
            if (firstForeword == str.Length || str[firstForeword].Equals(delimiter))
            {
                return true;
            }

            return false;
        }
    }
}
