/*
 * Holds an expression with C-style operators, while the saved form uses Lua-style ones. The string
 * constructor turns ~=, and, or into !=, &&, ||, and GetSaveDictionary turns them back under the
 * "Value" key. Equality and hashing use the stored C-style text, compared ordinally.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.ScreenDesign.PropertyValues
{
    using System;
    using System.ComponentModel;

    public sealed class ExpressionValue : IPropertyValue, IDictionarySerializer, IEquatable<ExpressionValue>, INotifyPropertyChanged
    {
        /// <summary>
        /// One shared empty list serves as Children for every instance; Add ignores items, so the
        /// list stays empty.
        /// </summary>
        readonly static IList<IProperty> children = new List<IProperty> { };

        private string expression;

        public IEnumerable<IProperty> Children { get; } = children;
        public ExpressionValue()
        {
            // Starts empty so the Value setter can call Equals on a non-null string.
            expression = string.Empty;
        }

        public ExpressionValue(string data)
            : this()
        {
            // Example: "a ~= 1 and b or c" becomes "a != 1 && b || c". A null or empty argument
            // becomes an empty string, which equals the initial value, so no notification is
            // raised.
            Value = ToCSharp(data);

        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Value
        {
            get
            {
                return expression;
            }
            set
            {
                // Setting the same text again is ignored, so no PropertyChanged is raised.
                if (expression.Equals(value))
                    return;

                expression = value;
                OnPropertyChanged("Value");
            }
        }

        public void Add(IProperty item) { }

        public IPropertyValue Clone()
        {
            // The expression is already in C style, so it is copied as is to keep the same text.
            return new ExpressionValue { Value = expression };
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ExpressionValue);
        }

        public bool Equals(ExpressionValue other)
        {
            if (other == null)
            {
                return false;
            }

            return string.Equals(expression, other.expression, StringComparison.Ordinal);
        }
        public override int GetHashCode()
        {
            return expression.GetHashCode();
        }

        public IDictionary<string, object> GetSaveDictionary()
        {
            return new Dictionary<string, object>
            {
                {"Value", ToLua(Value)}
            };
        }

        static string ToCSharp(string s)
        {
            return ReplaceString(s, "~=", "!=", "and", "&&", "or", "||");
        }

        /// <summary>
        /// Applies the three replacements in sequence, each on the result of the previous one. Null
        /// or empty input gives an empty string.
        /// </summary>
        static string ReplaceString(string s, string replaceFrom1, string replaceTo1, string replaceFrom2, string replaceTo2, string replaceFrom3, string replaceTo3)
        {
            if (string.IsNullOrEmpty(s))
            {
                return string.Empty;
            }

            // Words are replaced only as whole words, so longer names such as "order" or "band" stay as they are.
            return ReplaceToken(ReplaceToken(ReplaceToken(s, replaceFrom1, replaceTo1), replaceFrom2, replaceTo2), replaceFrom3, replaceTo3);

        }

        private static string ReplaceToken(string s, string from, string to)
        {
            // Escaping makes symbols such as | and = match literally, and word tokens get \b
            // boundaries. Doubling $ keeps a replacement that contains $ from being read as a
            // group reference.
            string pattern = Regex.Escape(from);
            if (char.IsLetter(from[0]))
            {
                pattern = @"\b" + pattern + @"\b";
            }

            return Regex.Replace(s, pattern, to.Replace("$", "$$"));
        }

        static string ToLua(string s)
        {
            // Inverse of ToCSharp: "x != 1 && y" is saved as "x ~= 1 and y".
            return ReplaceString(s, "!=", "~=", "&&", "and", "||", "or");
        }

        private void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
