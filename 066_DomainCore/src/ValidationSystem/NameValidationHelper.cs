using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Domain.Core.Common;
using Domain.Core.VariableManagement;

namespace Domain.Core.ValidationSystem
{
    /// <summary>Why a name breaks the naming rules of the project's objects.</summary>
    public enum NameValidationError
    {
        Empty,
        StartsWithDigitOrSpace,
        SpecialCharacter,
        Keyword,
        ReservedName,
        DataTypeName,
        TooLong
    }

    /// <summary>
    /// The naming rules of the project's objects (variables, folders, groups, tables...): a name is not empty, does not
    /// start with a digit or a space, holds none of the special characters, is no keyword of the script language, no
    /// name of a control character and no name of a data type, and has at most 512 characters.
    /// </summary>
    public static class NameValidationHelper
    {
        private const int MaximumNameLength = 512;

        private static readonly Regex StartsWithDigitOrSpace = new Regex(@"^[0-9 ]");

        private static readonly Regex SpecialCharacter = new Regex(@"[\\:*?<>\!@#%^()\[\] -.$+{}',;=/~`]");

        private static readonly HashSet<string> Keywords = new HashSet<string>
        {
            "abstract", "base", "bool", "byte", "case", "catch", "char", "class", "decimal", "delegate",
            "double", "else", "enum", "event", "false", "float", "if", "implicit", "in", "int",
            "interface", "internal", "is", "long", "new", "null", "object", "out", "override", "params",
            "private", "protected", "public", "ref", "sbyte", "sealed", "short", "sizeof", "stackalloc", "string",
            "struct", "this", "true", "typeof", "uint", "ulong", "ushort", "virtual", "void"
        };

        private static readonly HashSet<string> ControlCharacterNames = new HashSet<string>
        {
            "DEL", "NUL", "SOH", "STX", "ETX", "EOT", "ENQ", "ACK", "BEL", "BS", "HT",
            "LF", "VT", "FF", "CR", "SO", "SI", "DLE", "DC1", "DC2", "DC3", "DC4",
            "NAK", "SYN", "ETB", "CAN", "EM", "SUB", "ESC", "FS", "GS", "RS", "US", "SPACE"
        };

        /// <summary>The rules <paramref name="name"/> breaks as the name of an object of <paramref name="objectType"/>; none for a valid name.</summary>
        public static IReadOnlyList<NameValidationError> ValidateName(ObjectType objectType, string name)
        {
            var errors = new List<NameValidationError>();
            if (string.IsNullOrWhiteSpace(name))
            {
                errors.Add(NameValidationError.Empty);
                return errors;
            }

            if (StartsWithDigitOrSpace.IsMatch(name))
            {
                errors.Add(NameValidationError.StartsWithDigitOrSpace);
            }

            if (SpecialCharacter.IsMatch(name))
            {
                errors.Add(NameValidationError.SpecialCharacter);
            }

            if (Keywords.Contains(name.ToLower(CultureInfo.InvariantCulture)))
            {
                errors.Add(NameValidationError.Keyword);
            }

            var upper = name.ToUpper(CultureInfo.InvariantCulture);
            if (ControlCharacterNames.Contains(upper))
            {
                errors.Add(NameValidationError.ReservedName);
            }

            if (upper == "UNKNOWN" || Enum.GetNames(typeof(VariableTypes)).Any(t => t.ToUpper(CultureInfo.InvariantCulture) == upper))
            {
                errors.Add(NameValidationError.DataTypeName);
            }

            if (name.Length > MaximumNameLength)
            {
                errors.Add(NameValidationError.TooLong);
            }

            return errors;
        }
    }
}
