/*
 * Reformats a numeric display string in a fixed order: it blanks a zero value, pads the integer
 * part with zeros, pads the fraction for the float-auto format, inserts grouping separators and
 * finally masks characters with asterisks. SetParam stores the options and derives the separator,
 * so it must run before Decorator; until then no grouping is applied and zero suppression is on.
 * Every step splits the text with removeUnit into a sign, an integer part and a fraction that
 * keeps its point, then joins the pieces again.
 */
using System;
using System.Linq;
using System.Text;

using BRASANO.GalbeNor.Interfaces.Models;
using BRASANO.GalbeNor.Defines.Drawing;
using System.Globalization;

namespace BRASANO.GalbeNor.Models.DrawingUtilities
{
    internal class TextDecorator
    {
        /// <summary>
        /// Defaults to true, so zeroPadding stays off until SetParam says otherwise.
        /// </summary>
        private bool _enableZeroSuppress = true;

        private bool _digitGrouping;
        /// <summary>
        /// '0' marks "no grouping": Decorator checks for it before calling digitGrouping, and
        /// getGroupingSeparator resets to it.
        /// </summary>
        private char _separator = '0';

        private bool _displayTextAsAsterisk;
        private bool _displayZero;

        private NumericDisplayFormat _format;
        private int _integerDigits;
        /// <summary>
        /// Number of integer digits between separators; it is 0 only while _separator holds the
        /// no-grouping marker.
        /// </summary>
        private int _separatorDistance;

        /// <summary>
        /// Each step works on the previous step's output. An empty string skips every later step,
        /// which matters because removeUnit reads the first character and needs non-empty text.
        /// With grouping on in a decimal format, "1234567.5" becomes "1,234,567.5".
        /// </summary>
        public string Decorator(string text)
        {
            if (!_displayZero && text.Length > 0)
            {
                text = hideZero(text);
            }

            // hideZero may have emptied the text; in that case nothing else runs and the empty
            // string is returned.
            if (text.Length > 0)
            {
                if (!_enableZeroSuppress && _integerDigits != 0)
                {
                    text = zeroPadding(text);
                }

                // When zeroPadding has already run, the integer part is at least _integerDigits
                // long, so adjustDigits adds nothing.
                if (_format == NumericDisplayFormat.NumericDisplayFormat_FloatAuto &&
                    _integerDigits != 0)
                {
                    text = adjustDigits(text);
                }

                if (_separator != '0')
                {
                    text = digitGrouping(text);
                }
            }

            // Masking runs last, so the separators added above are already in place and survive
            // it.
            if (text.Length > 0 && _displayTextAsAsterisk)
            {
                text = displayTextAsAsterisk(text);
            }

            return text;
        }

        /// <summary>
        /// Stores all options, then derives the separator from _digitGrouping and _format, so both
        /// must be assigned before that call.
        /// </summary>
        public void SetParam(bool displayZero,
                                    bool enableZeroSuppress,
                                    NumericDisplayFormat format,
                                    int integerDigits,
                                    bool displayTextAsAsterisk,
                                    bool digitGrouping)
        {
            _displayZero = displayZero;
            _enableZeroSuppress = enableZeroSuppress;
            _format = format;
            _integerDigits = integerDigits;
            _displayTextAsAsterisk = displayTextAsAsterisk;
            _digitGrouping = digitGrouping;

            getGroupingSeparator();
        }

        /// <summary>
        /// Pads the fraction with zeros until the integer digits, the point and the fraction
        /// together reach _integerDigits characters, with the point counted as one and the sign not
        /// counted. "12" with 5 first becomes "12.0" (3 characters) and then "12.000"; "12.5" with
        /// 6 gives cut 4 and becomes "12.500".
        /// </summary>
        private string adjustDigits(string text)
        {
            string integerPart;
            string sign;
            string dec;

            removeUnit(text, out integerPart, out sign, out dec);

            int cut = integerPart.Length + dec.Length;

            if (_integerDigits > cut)
            {
                if (dec.Length == 0)
                {
                    integerPart += ".0";
                    cut++;
                }

                if (_integerDigits > cut)
                {
                    string fill = string.Concat(Enumerable.Repeat("0", _integerDigits - cut));
                    dec += fill;
                }
            }

            return sign + integerPart + dec;
        }

        /// <summary>
        /// Inserts _separator every _separatorDistance digits of the integer part, counting from
        /// the right, and leaves the sign and fraction untouched. With "," and 3, "1234567" splits
        /// off 567, then 234, leaving "1", which gives "1,234,567". A three-digit part gets no
        /// separator, because the loop needs more digits than one group.
        /// </summary>
        private string digitGrouping(string text)
        {
            string integerPart;
            string sign;
            string dec;

            removeUnit(text, out integerPart, out sign, out dec);

            text = integerPart;
            integerPart = "";

            int i = text.Length;
            for (; i > _separatorDistance; i -= _separatorDistance)
            {
                integerPart = _separator + text.Substring(i - _separatorDistance, _separatorDistance) + integerPart;
            }

            integerPart = text.Substring(0, i) + integerPart;

            return sign + integerPart + dec;
        }

        /// <summary>
        /// For the scientific format, the 'E' in either case and the one character after it stay
        /// visible while the mantissa and exponent are masked, so "1.5E+12" becomes "*.*E+**".
        /// </summary>
        private string displayTextAsAsterisk(string text)
        {
            string ret;

            if (_format == NumericDisplayFormat.NumericDisplayFormat_FloatScientific)
            {
                int idx = text.ToUpperInvariant().IndexOf('E');
                if (idx != -1)
                {
                    ret = toAster(text.Substring(0, idx)) +
                                  text.Substring(idx, 2) +
                                  toAster(text.Substring((idx + 2)));
                }
                else
                {
                    ret = toAster(text);
                }
            }
            else
            {
                ret = toAster(text);
            }

            return ret;
        }

        /// <summary>
        /// Binary and hex group by fours with a space, octal by threes with a space (the distance
        /// stays at 3), and other formats by threes with a comma. Grouping off, or the scientific
        /// format, gives the no-grouping marker '0' and a distance of 0.
        /// </summary>
        private void getGroupingSeparator()
        {
            if (_digitGrouping && _format != NumericDisplayFormat.NumericDisplayFormat_FloatScientific)
            {
                _separator = ',';
                _separatorDistance = 3;

                if (_format == NumericDisplayFormat.NumericDisplayFormat_Binary ||
                    _format == NumericDisplayFormat.NumericDisplayFormat_Hex)
                {
                    _separator = ' ';
                    _separatorDistance = 4;
                }
                else if (_format == NumericDisplayFormat.NumericDisplayFormat_Octal)
                {
                    _separator = ' ';
                }
            }
            else
            {
                _separator = '0';
                _separatorDistance = 0;
            }
        }

        /// <summary>
        /// Returns "" when both the integer part and the first digit after the point are zero, and
        /// otherwise returns the text unchanged; the sign is ignored. Only that first fractional
        /// digit counts: "0.05" reduces to "0" and is blanked, "0.5" reduces to "5" and is kept,
        /// and "-0" is blanked.
        /// </summary>
        private string hideZero(string text)
        {
            string integerPart;
            string sign;
            string dec;

            removeUnit(text, out integerPart, out sign, out dec);

            if (dec.Length > 1)
            {
                dec = dec.Substring(1, 1);
            }
            else
            {
                dec = "0";
            }

            int result;
            // An integer part outside int, such as hex letters, a large value or scientific text,
            // is checked separately. An empty part counts as zero.
            if (!int.TryParse(integerPart, out result))
            {
                double value;
                if (_format != NumericDisplayFormat.NumericDisplayFormat_Hex &&
                    double.TryParse(integerPart, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                {
                    result = value == 0 ? 0 : 1;
                }
                else
                {
                    // Hex text, or text that neither parser accepts, counts as zero only if it has
                    // no character other than '0'.
                    result = integerPart.Any(c => c != '0') ? 1 : 0;
                }
            }

            if (result == 0 && int.Parse(dec, CultureInfo.InvariantCulture) == 0)
            {
                text = "";
            }

            return text;
        }

        /// <summary>
        /// Splits "-12.34" into the sign "-", the integer part "12" and the fraction ".34", with
        /// the fraction keeping its point. Only a leading '-' is treated as a sign, and only the
        /// first '.' splits. The text must be non-empty, since its first character is read.
        /// </summary>
        private void removeUnit(string text, out string newText, out string sign, out string dec)
        {
            sign = "";
            dec = "";
            newText = text;

            if (text.Substring(0, 1) == "-")
            {
                sign = "-";
                newText = text.Substring(1);
            }

            int i = newText.IndexOf('.');
            if (i >= 0)
            {
                // "."がある場合
                dec = newText.Substring(i);
                newText = newText.Substring(0, i);
            }

            return;
        }

        /// <summary>
        /// Replaces every character with '*' except '.' and characters equal to _separator, so the
        /// text keeps its length and layout.
        /// </summary>
        private string toAster(string text)
        {
            var stb = new StringBuilder();

            for (int i = 0; i < text.Length; i++)
            {
                char ch = text[i];

                if (ch == '.' || ch == _separator)
                {
                    stb.Append(ch);
                }
                else
                {
                    stb.Append('*');
                }
            }

            return stb.ToString();
        }

        /// <summary>
        /// Left-pads the integer part with zeros to _integerDigits digits and keeps the sign in
        /// front, so "-7.5" with 3 becomes "-007.5"; a longer integer part is left as it is.
        /// </summary>
        private string zeroPadding(string text)
        {
            string integerPart;
            string sign;
            string dec;

            removeUnit(text, out integerPart, out sign, out dec);

            if (_integerDigits > integerPart.Length)
            {
                string fill = string.Concat(Enumerable.Repeat("0", _integerDigits - integerPart.Length));
                integerPart = fill + integerPart;
            }

            return sign + integerPart + dec;
        }
    }
}
