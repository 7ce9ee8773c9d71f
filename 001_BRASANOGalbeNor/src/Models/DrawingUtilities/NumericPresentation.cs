/*
 * Turns a double into display text for a given display format and variable type, always using the
 * invariant culture. GetConverter maps the type to a bit length. Utility_GetConverter folds the
 * three float formats into one and chooses between scientific, fixed, auto, BCD and radix output.
 * Utility_toString does the formatting: it floors the value for decimal, writes fixed-point for
 * float, and masks the value and divides it repeatedly for the other radixes. Several pairs of
 * type and format give an empty string or "0" instead of a number.
 */
using BRASANO.GalbeNor.Defines.Drawing;
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace BRASANO.GalbeNor.Models.DrawingUtilities
{
    internal static class NumericPresentation
    {
        public static string GetConverter(double value, NumericDisplayFormat format, int integerDigits, int floatDigits, VariableType variableType)
        {
            // A type not listed leaves the length at 0. The radix path then masks the value to 0
            // and prints "0", while decimal and float output never look at the length.
            int bitLength = 0;
            switch (variableType)
            {
                case VariableType.VariableType_Bit: bitLength = 1; break;
                case VariableType.VariableType_SInt: bitLength = 8; break;
                case VariableType.VariableType_USInt: bitLength = 8; break;
                case VariableType.VariableType_Int: bitLength = 16; break;
                case VariableType.VariableType_UInt: bitLength = 16; break;
                case VariableType.VariableType_DInt: bitLength = 32; break;
                case VariableType.VariableType_UDInt: bitLength = 32; break;
                case VariableType.VariableType_LInt: bitLength = 64; break;
                case VariableType.VariableType_ULInt: bitLength = 64; break;
                case VariableType.VariableType_Real: bitLength = 32; break;
                case VariableType.VariableType_LReal: bitLength = 64; break;
            }

            return Utility_GetConverter(value, format, bitLength, integerDigits, floatDigits, variableType);
        }

        /// <summary>
        /// Because is_over_display_range returns false, this always floors value into outValue and
        /// returns true; for example, -2.5 becomes -3.
        /// </summary>
        private static bool convert_to_interger(double value, VariableType variableType, bool isScientific, ref double outValue)
        {
            if (is_over_display_range(value, variableType, isScientific))
            {
                return false;
            }
            value = Math.Floor((double)value);

            outValue = value;

            return true;
        }

        /// <summary>
        /// Only LReal in decimal or float format is cut from 64 to 32 bits, because
        /// Utility_toString prints "0" for any 64-bit length. LInt and ULInt keep 64 bits, so they
        /// print "0" in these formats.
        /// </summary>
        private static int get_bitlen(int bitlen, NumericDisplayFormat format, VariableType variableType)
        {
            if (variableType == VariableType.VariableType_LReal)
            {
                if (format == NumericDisplayFormat.NumericDisplayFormat_Decimal ||
                    format == NumericDisplayFormat.NumericDisplayFormat_Float)
                {
                    return 32;
                }
            }

            return bitlen;
        }

        /// <summary>
        /// Returns false for every input, so the range checks that call it never stop formatting.
        /// </summary>
        private static bool is_over_display_range(double value, VariableType variableType, bool isScientific)
        {
            return false;
        }

        private static string Utility_GetConverter(double value, NumericDisplayFormat format, int nBitLen, int integerDigits, int floatDigits, VariableType variableType)
        {
            string wsBuf = string.Empty;
            // Both flags are read before the float formats are folded into Float below, because
            // after that step the original format is lost.
            bool isAuto = (format == NumericDisplayFormat.NumericDisplayFormat_FloatAuto);
            bool isScientific = (format == NumericDisplayFormat.NumericDisplayFormat_FloatScientific);

            if (format == NumericDisplayFormat.NumericDisplayFormat_FloatFixed ||
               format == NumericDisplayFormat.NumericDisplayFormat_FloatAuto ||
               format == NumericDisplayFormat.NumericDisplayFormat_FloatScientific)
            {
                format = NumericDisplayFormat.NumericDisplayFormat_Float;
            }

            if (format == NumericDisplayFormat.NumericDisplayFormat_Float)
            {
                if (is_over_display_range(value, variableType, isScientific))
                {
                    return wsBuf;
                }

                if (isScientific)
                {
                    if (variableType == VariableType.VariableType_Real ||
                        variableType == VariableType.VariableType_LReal)
                    {
                        int nLen = floatDigits + 16;
                        if (!isAuto)
                        {
                            // The .NET "e" format writes a signed exponent of at least three
                            // digits: 1234.5 with floatDigits 2 gives "1.23e+003". The text is
                            // then cut to floatDigits + 16 characters.
                            wsBuf = value.ToString("e" + floatDigits, CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            wsBuf = value.ToString("e0", CultureInfo.InvariantCulture);
                        }
                        wsBuf = wsBuf.Substring(0, Math.Min(nLen, wsBuf.Length));

                        int nIndex = wsBuf.IndexOf('e');
                        if (nIndex == -1)
                        {
                            return wsBuf;
                        }

                        // wsTop keeps the mantissa, the 'e' and the sign ("1.23e+"), and wsEnd
                        // keeps the exponent digits ("003"). LReal pads the exponent to at least
                        // three digits and Real keeps at most three.
                        string wsTop = wsBuf.Substring(0, nIndex + 2);
                        string wsEnd = wsBuf.Substring(nIndex + 2);
                        if (variableType == VariableType.VariableType_LReal)
                        {
                            if (wsEnd.Length <= 2)
                            {
                                wsEnd = "0" + wsEnd;
                            }
                        }
                        else
                        {
                            if (wsEnd.Length >= 3)
                            {
                                wsEnd = wsEnd.Substring(0, 3);
                            }
                        }
                        wsBuf = wsTop + wsEnd;

                        return wsBuf;
                    }
                }
                // A scientific format on a non-real type arrives here and is printed as
                // fixed-point with floatDigits decimals.
                NumericDisplayFormat displayFormat = NumericDisplayFormat.NumericDisplayFormat_Float;
                int length = floatDigits;
                // In auto mode, integerDigits becomes the digit budget. Real types keep float
                // output with pAuto set, and every other type switches to Decimal, which floors
                // the value.
                if (isAuto)
                {
                    length = integerDigits;
                    switch (variableType)
                    {
                        case VariableType.VariableType_Real:
                        case VariableType.VariableType_LReal:
                            break;
                        default:
                            isAuto = false;
                            displayFormat = NumericDisplayFormat.NumericDisplayFormat_Decimal;
                            break;
                    }
                }
                wsBuf = Utility_toString(value, get_bitlen(nBitLen, format, variableType), displayFormat, length, isAuto, variableType);
            }
            else if (format == NumericDisplayFormat.NumericDisplayFormat_BCD)
            {
                double doubleBuf = 0f;
                // The value passed to Utility_toString below is the unfloored original; the radix
                // branch drops the fraction when it casts to ulong.
                if (!convert_to_interger(value, variableType, isScientific, ref doubleBuf))
                {
                    return wsBuf;
                }

                wsBuf = Utility_toString(value, get_bitlen(nBitLen, format, variableType), NumericDisplayFormat.NumericDisplayFormat_Hex, floatDigits, null, variableType);
                // Each run of non-digit characters collapses into one '#', so "1AB" becomes "1#".
                wsBuf = Regex.Replace(wsBuf, @"(\D+)", "#");
            }
            else if (format != NumericDisplayFormat.NumericDisplayFormat_Decimal || floatDigits <= 0)
            {
                // This branch is reached for any format other than decimal, or for decimal when
                // floatDigits is 0 or less; decimal with floatDigits above 0 matches no branch and
                // returns an empty string. LInt, ULInt, Real and LReal give an empty string, and
                // other types pass nBitLen without going through get_bitlen.
                switch (variableType)
                {
                    case VariableType.VariableType_LInt:
                    case VariableType.VariableType_ULInt:
                    case VariableType.VariableType_Real:
                    case VariableType.VariableType_LReal:

                        break;
                    default:
                        wsBuf = Utility_toString(value, nBitLen, format, floatDigits, null, variableType);
                        break;
                }
            }

            return wsBuf;
        }

        private static string Utility_toString(double value, int nBitLen, NumericDisplayFormat format, int digit, bool? pAuto, VariableType variableType)
        {
            if (nBitLen == 64)
            {
                // Prevent double to UInt64 conversion. Because the value can be negative.
                return "0";
            }
            // Math.Floor rounds toward negative infinity, so -2.5 prints as "-3".
            if (format == NumericDisplayFormat.NumericDisplayFormat_Decimal)
            {
                // Convert to integer.
                double data = Math.Floor(value);
                return data.ToString(CultureInfo.InvariantCulture);
            }
            else if (format == NumericDisplayFormat.NumericDisplayFormat_Float)
            {
                if (pAuto.HasValue)
                {
                    if (pAuto.GetValueOrDefault() == true)
                    {
                        // nDot is the position just after the decimal point in six-decimal text,
                        // which is the length of the integer part (sign included) plus one; for
                        // 123.456 it is 4.
                        int nDot = value.ToString("f6", CultureInfo.InvariantCulture).IndexOf('.') + 1;
                        // If the integer part does not fit in the budget, no decimals are shown:
                        // 12345.6 with digit 4 gives "12346". Otherwise the integer length is
                        // taken from the budget: 123.456 with digit 6 keeps 3 decimals. For -12.5
                        // the sign is given back, so digit 6 keeps 4 decimals and gives
                        // "-12.5000".
                        if (nDot == -1 || digit < nDot)
                        {
                            digit = 0;
                        }
                        else if (nDot > 1)
                        {
                            digit -= nDot - 1;
                            if (value < 0)
                            {
                                digit++;
                            }
                        }
                    }
                }
                // When pAuto is null or false, digit is used unchanged, and "f" rounds rather than
                // floors.
                return value.ToString("f" + digit, CultureInfo.InvariantCulture);
            }

            // The value is cast to ulong, which drops any fraction, and then masked to nBitLen
            // bits: 70000 with 16 bits keeps 4464. Any other length leaves rValue at 0.
            ulong rValue = 0;
            switch (nBitLen)
            {
                case 1:
                    rValue = (ulong)value & 0x00000001;
                    break;
                case 8:
                    rValue = (ulong)value & 0x000000FF;
                    break;
                case 16:
                    rValue = (ulong)value & 0x0000FFFF;
                    break;
                case 32:
                    rValue = (ulong)value & 0xFFFFFFFF;
                    break;
                default:
                    break;
            }

            // Without this check, the digit loop below would produce an empty string for zero.
            if (rValue == 0)
            {
                return "0";
            }

            // The format's integer value is used as the index into radixs, so the formats that
            // reach this point must map to 0 to 3 in the array's order.
            int[] radixs = new int[] { 10, 16, 8, 2 };
            char[] char_definitions = new char[] {
                '0', '1', '2', '3', '4', '5', '6', '7','8', '9','A', 'B', 'C','D',
                'E', 'F'
            };

            string wsBuf = string.Empty;
            // Each pass prepends the remainder digit while rValue is at least the radix, and the
            // last digit goes in front afterwards: 300 in radix 16 gives 'C', then '2', then '1',
            // so "12C".
            while (rValue > (ulong)radixs[(int)format] - 1)
            {
                wsBuf = char_definitions[rValue % (ulong)radixs[(int)format]] + wsBuf;

                rValue = (ulong)Math.Floor((double)(rValue / (ulong)radixs[(int)format]));
            }

            if (rValue > 0)
            {
                wsBuf = char_definitions[rValue] + wsBuf;
            }

            return wsBuf;
        }
    }
}
