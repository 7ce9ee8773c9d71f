/*
 * Holds helper functions for scripts; ToInt32 turns any value into an int, passing ints through,
 * rounding other numbers and giving 0 for null or unconvertible values.
 */
using Domain.Core.Common;
using System;

namespace Bellero.ScriptServices
{
    /// <summary>
    /// スクリプトで使用する関数の集合です。
    /// </summary>
    public static class Functions
    {
        /// <summary>
        /// オブジェクトを32bit整数に変換します。
        /// </summary>
        /// <remarks>
        /// 小数の場合は小数点以下第一位で四捨五入します。
        /// </remarks>
        /// <param name="value">整数に変換するオブジェクトです。</param>
        /// <returns>次の値を返します。<paramref name="value"/>がnullならば0を返します。<paramref name="value"/>がInt32として扱えるならその値を返します。<paramref name="value"/>がDoubleとして扱えるなら小数点以下第一位で四捨五入したその値を返します。それ以外は0を返します。</returns>
        public static int ToInt32(object value)
        {
            if (value == null)
            {
                return 0;
            }

            int intValue;
            // Only a boxed int takes this shortcut; other numeric types such as long are left to
            // the converter.
            if (value is int)
            {
                intValue = (int)value;
                return intValue;
            }

            if (!PrimitiveValueConverter.TryConvert(value, out double doubleValue))
            {
                return 0;
            }

            // Midpoints round away from zero: 2.5 gives 3, -2.5 gives -3, and 2.4 gives 2.
            return (int)Math.Round(doubleValue, MidpointRounding.AwayFromZero);
        }
    }
}
