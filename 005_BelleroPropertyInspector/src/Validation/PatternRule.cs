/*
 * Holds the regular expression text that RegexValidationRule matches input against, kept as a
 * dependency property so that XAML bindings can supply it.
 */
using System.Windows;

namespace Bellero.PropertyInspector.Validation
{
    /// <summary>
    /// 定義Regex字串型
    /// </summary>
    public class PatternRule : DependencyObject
    {
        public static readonly DependencyProperty PatternProperty = DependencyProperty.Register("Pattern", typeof(object), typeof(PatternRule));

        /// <summary>
        /// 取得設定Regex字串
        /// </summary>
        public string Pattern
        {
            get
            {
                // Returns null when unset, and RegexValidationRule treats a null pattern as always
                // valid.
                return (string)GetValue(PatternProperty);
            }

            set
            {
                SetValue(PatternProperty, value);
            }
        }
    }
}
