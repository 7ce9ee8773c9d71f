/*
 * Holds the number that NumericValidationRule rejects, kept as a dependency property so that XAML
 * bindings can supply it.
 */
using System.Windows;

namespace Bellero.PropertyInspector.Validation
{
    /// <summary>
    /// 定義數字比對規則
    /// </summary>
    public class NumericRule : DependencyObject
    {
        /// <summary>
        /// Typed as object so any value can be assigned; the validation rule parses its string form
        /// with invariant culture.
        /// </summary>
        public static readonly DependencyProperty PatternProperty = DependencyProperty.Register("Pattern", typeof(object), typeof(NumericRule));

        /// <summary>
        /// 取得設定數字
        /// </summary>
        public object Pattern
        {
            get
            {
                return GetValue(PatternProperty);
            }

            set
            {
                SetValue(PatternProperty, value);
            }
        }
    }
}
