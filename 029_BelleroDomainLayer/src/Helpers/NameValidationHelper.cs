/*
 * Strips or reports characters that are not allowed in names. EquipmentRenameForInvalidCharacters
 * deletes every match of one regex character class, while IsValidMultiByteName walks a name
 * through IsValidMultibyteCharacter, which accepts ASCII letters, digits and underscore directly
 * and judges characters above 0x7F by Unicode category with the small category predicates. The two
 * paths apply different rules and share no state.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Bellero.DomainLayer.Helpers
{
    /// <summary>
    /// Helper class for checking names for invalid characters
    /// </summary>
    public static class NameValidationHelper
    {
        /// <summary>
        /// The " -." inside the class is a range from space to period, so '$', '+', quotes and
        /// apostrophe are matched too.
        /// </summary>
        private static string invalidEquipmentCharacters = @"[\:*?<>|!@#%^() -./&{},;]";

        /// <summary>
        /// This method removes the invalid characters from the equipment name
        /// </summary>
        /// <param name="equipmentName">equipment name</param>
        /// <returns>returns the valid characters</returns>
        public static string EquipmentRenameForInvalidCharacters(string equipmentName)
        {
            if (!string.IsNullOrEmpty(equipmentName))
            {
                string invalidCharacters = invalidEquipmentCharacters;
                // Matches are deleted, so "Pump 1/A" becomes "Pump1A"; null or empty input comes
                // back unchanged.
                equipmentName = Regex.Replace(equipmentName, invalidCharacters, string.Empty);
            }
            return equipmentName;
        }

        /// <summary>
        /// Checks if the specified <paramref name="name"/> has at least one invalid multibyte character.
        /// </summary>
        /// <param name="name">The multi-byte name to verify</param>
        /// <returns>invalid mult-byte character</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704")]
        public static string IsValidMultiByteName(string name)
        {
            // Null or empty counts as valid and yields an empty string.
            if (string.IsNullOrEmpty(name))
            {
                return String.Empty;
            }
            int input_Length = name.Length;
            // Stops at the first failing character and returns it alone, so "Tank-1" returns "-";
            // an empty result means every character passed.
            for (int ii = 0; ii < input_Length; ii++)
            {
                if (!IsValidMultibyteCharacter(name[ii]))
                {
                    return name[ii].ToString();
                }
            }
            return String.Empty;

        }

        static bool IsCombiningChar(UnicodeCategory cat)
        {
            switch (cat)
            {
                case UnicodeCategory.NonSpacingMark:
                case UnicodeCategory.SpacingCombiningMark:

                    return true;

                default:

                    return false;
            }
        }

        static bool IsConnectingChar(UnicodeCategory cat)
        {
            return (cat == UnicodeCategory.ConnectorPunctuation);
        }

        static bool IsDecimalDigitChar(UnicodeCategory cat)
        {
            return (cat == UnicodeCategory.DecimalDigitNumber);
        }

        static bool IsFormattingChar(UnicodeCategory cat)
        {
            return (cat == UnicodeCategory.Format);
        }

        static bool IsLetterChar(UnicodeCategory cat)
        {
            switch (cat)
            {
                case UnicodeCategory.UppercaseLetter:
                case UnicodeCategory.LowercaseLetter:
                case UnicodeCategory.TitlecaseLetter:
                case UnicodeCategory.ModifierLetter:
                case UnicodeCategory.OtherLetter:
                case UnicodeCategory.LetterNumber:

                    return true;

                default:

                    return false;
            }
        }

        /// <summary>
        /// Judges one UTF-16 char alone, so each half of a surrogate pair gets category Surrogate
        /// and fails.
        /// </summary>
        private static bool IsValidMultibyteCharacter(char ch)
        {
            // Quick path for ASCII - 'a' - 'z', 'A' - 'Z', '0' - '9' and '_' are valid
            if (ch < 'a')
            {
                // Below 'A' only digits pass; space, punctuation and control characters fail.
                if (ch < 'A')
                {
                    // Special case digits since they are the most common
                    return ch >= '0' && ch <= '9';
                }
                else
                {
                    // Between 'A' and 'a' lie the uppercase letters and the symbols [ \ ] ^ _ `,
                    // of which only '_' passes.
                    return ch <= 'Z' || ch == '_';
                }
            }
            else if (ch <= 'z')
            {
                return true;
            }
            else if (ch > '\x7f')
            {
                // Non-ASCII characters pass as letters, letter numbers, decimal digits, connector
                // punctuation, combining marks or format characters.
                UnicodeCategory cat = CharUnicodeInfo.GetUnicodeCategory(ch);
                return IsLetterChar(cat) || IsDecimalDigitChar(cat) || IsConnectingChar(cat) || IsCombiningChar(cat) || IsFormattingChar(cat);
            }

            // Reached only for 0x7B to 0x7F ('{', '|', '}', '~' and DEL), which all fail.
            return false;
        }

    }
}
