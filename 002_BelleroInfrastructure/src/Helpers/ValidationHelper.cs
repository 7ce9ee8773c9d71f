/*
 * Checks password length and optional complexity, and screens names against naming rules.
 * NameValidation and NameValidationForInvalidString return true when a name is rejected: a leading
 * digit or space, a listed special character, a keyword, a control character name, a VariableTypes
 * name, or more than 512 characters.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

using Bellero.DomainLayer.Interface;

namespace Bellero.Infrastructure.Helpers
{
    public static class ValidationHelper
    {
        public static List<string> CSharpKeywords = new List<string>
        {
            "abstract", "base", "bool", "byte", "case", "catch", "char", "class", "decimal", "delegate",
            "double", "else", "enum", "event", "false", "float", "if", "implicit", "in", "int",
            "interface", "internal", "is", "long", "new", "null", "object", "out", "override", "params",
            "private", "protected", "public", "ref", "sbyte", "sealed", "short", "sizeof", "stackalloc", "string",
            "struct", "this", "true", "typeof", "uint", "ulong", "ushort", "virtual", "void"
        };

        /// <summary>
        /// Names of ASCII control characters plus SPACE; a name is rejected only when it equals
        /// one, whatever its letter case, such as "nul".
        /// </summary>
        public static List<string> InvalidCharacters = new List<string>
            {
                "DEL", "NUL", "SOH", "STX", "ETX", "EOT", "ENQ", "ACK", "BEL", "BS", "HT",
                "LF", "VT", "FF", "CR", "SO", "SI", "DLE", "DC1", "DC2", "DC3", "DC4",
                "NAK", "SYN", "ETB", "CAN", "EM", "SUB", "ESC", "FS", "GS", "RS", "US", "SPACE"
            };

        private const int MaxPasswordMaxLimit = 100;

        private const int MinComplexPasswordLimit = 7;

        private const int MinPasswordLimit = 2;

        /// <summary>
        /// This method validates the given string with password policies.
        /// </summary>
        /// <param name="propertyObjectValue"></param>
        /// <returns></returns>
        public static bool IsValidPassword(string propertyObjectValue, bool isPasswordComplexity)
        {
            const string passwordStrength = @"((?=.*\d)(?=.*[a-z])(?=.*[A-Z])(?=.*['\""\""!@#\$%\^&\*\?\\/+-,.><=;\]\[\{\}\)\(^~\-_\:\;|`]))";
            // Plain rule: 3 to 100 characters of any kind; a null value throws.
            Func<string, bool> valueAfterConvertingToStringCondition = u =>
                u.Length > 2 && u.Length <= MaxPasswordMaxLimit;

            // Complex rule: 8 to 100 characters with a digit, a lower case letter, an upper case
            // letter and a listed symbol, each found by its own lookahead; "Abcdef1!" passes,
            // "abcdef1!" fails.
            Func<string, bool> passwordComplexityCondition = u =>
                u.Length > 7 && u.Length <= MaxPasswordMaxLimit &&
                Regex.IsMatch(u, passwordStrength);

            return (isPasswordComplexity ? passwordComplexityCondition : valueAfterConvertingToStringCondition)
                (propertyObjectValue);
        }

        public static bool NameValidation(this string name)
        {
            const int MaximumDeviceLength = 512;
            // Only the first character is checked, so "1Motor" and " Motor" are rejected but
            // "Motor1" is not.
            var numberRegex = new Regex(@"^[1234567890 ]");
            if (!string.IsNullOrWhiteSpace(name))
            {
                if (numberRegex.IsMatch(name))
                {
                    return true;
                }

                // One matching character anywhere rejects the name; the " -." in the class is a
                // range from space to period, which also covers & and double quotes, while
                // letters, digits and underscore pass.
                var specialCharRegex = new Regex(@"[\\:*?<>\!@#%^()\[\] -.$+{}',;=/~`]");
                if (specialCharRegex.IsMatch(name))
                {
                    return true;
                }

                if (CSharpKeywords.Contains(name.ToLower(CultureInfo.CurrentCulture)))
                {
                    return true;
                }

                if (NameValidationForInvalidString(name))
                {
                    return true;
                }

                // Exactly 512 characters is still accepted.
                return name.Length > MaximumDeviceLength;
            }

            // Null, empty or whitespace names are not flagged here.
            return false;
        }

        public static bool NameValidationForInvalidString(this string name)
        {
            if (!string.IsNullOrWhiteSpace(name))
            {
                if (InvalidCharacters.Contains(name.ToUpper(CultureInfo.CurrentCulture)))
                {
                    return true;
                }

                if (CSharpKeywords.Contains(name.ToLower(CultureInfo.CurrentCulture)))
                {
                    return true;
                }

                // Enum.IsDefined compares strings case-sensitively, so the upper-cased name
                // matches only all-upper-case member names.
                if (name.ToUpperInvariant() == VariableTypes.Unknown.ToString() ||
                    Enum.IsDefined(typeof(VariableTypes), name.ToUpper(CultureInfo.CurrentCulture)))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
