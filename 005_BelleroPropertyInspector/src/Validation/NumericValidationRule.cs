using System.Globalization;
using System.Windows.Controls;

namespace Bellero.PropertyInspector.Validation
{
    /// <summary>
    /// 確認輸入值是否為數字且不等於規則數字的類別
    /// </summary>
    public class NumericValidationRule : ValidationRule
    {
        private NumericRule _rule;

        /// <summary>
        /// Gets or sets the rule.
        /// </summary>
        /// <value>
        /// The rule.
        /// </value>
        public NumericRule Rule
        {
            get { return _rule; }
            set { _rule = value; }
        }

        /// <summary>
        /// Validates the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="cultureInfo">The culture information.</param>
        /// <returns>The result of the validation</returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // A null input and an unset rule both pass validation.
            if (value == null)
            {
                return new ValidationResult(true, null);
            }

            if (Rule == null || Rule.Pattern == null)
            {
                return new ValidationResult(true, null);
            }

            // Input is parsed with the current culture and must be a whole number; "3.5" or "abc"
            // fail. With Pattern 0, "0" fails and "5" passes.
            if (int.TryParse(value.ToString(), out int number))
            {
                // Throws if Pattern does not parse as an invariant-culture integer.
                if (number == int.Parse(Rule.Pattern.ToString(), CultureInfo.InvariantCulture))
                {
                    return new ValidationResult(false, null);
                }

                return new ValidationResult(true, null);
            }

            return new ValidationResult(false, null);
        }
    }
}
