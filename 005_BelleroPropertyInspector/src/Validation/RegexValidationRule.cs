using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Controls;

namespace Bellero.PropertyInspector.Validation
{
    /// <summary>
    /// 確認輸入值是否合法的類別
    /// </summary>
    public class RegexValidationRule : ValidationRule
    {
        private Regex _regex;
        private PatternRule _rule;

        /// <summary>
        /// Gets or sets the rule.
        /// </summary>
        /// <value>
        /// The rule.
        /// </value>
        public PatternRule Rule
        {
            get
            {
                return _rule;
            }

            set
            {
                _rule = value;
                // Throws if the rule is assigned null. The regex is built once here; later changes
                // to Pattern are not picked up.
                if (Rule.Pattern != null)
                {
                    _regex = new Regex(Rule.Pattern);
                }
            }
        }

        /// <summary>
        /// Validates the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="cultureInfo">The culture information.</param>
        /// <returns>The result of the validation</returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (Rule == null || Rule.Pattern == null)
            {
                return new ValidationResult(true, null);
            }

            // Covers a rule whose Pattern was empty when assigned but is set later.
            if (_regex == null)
            {
                _regex = new Regex(Rule.Pattern);
            }

            // Match is unanchored, so any matching substring passes unless the pattern itself uses
            // ^ and $. A null input fails.
            if (value == null || !_regex.Match(value.ToString()).Success)
            {
                return new ValidationResult(false, null);
            }

            return new ValidationResult(true, null);
        }
    }
}
