using System;
using System.Globalization;

namespace Bellero.SharedInterfaces.Helper
{
    /// <summary>
    /// Builds the binding sources of duplicated objects from one source text: the number in the
    /// name that starts at the start index (up to the next '.') grows by Step for each copy, so
    /// "Var1.Field" gives "Var2.Field", "Var3.Field", ... A name without a number gets one appended.
    /// </summary>
    public class IncrementExpression
    {
        private int step = 1;

        public IncrementExpression(string text, int startIndex, string bindingType)
        {
            Text = text ?? string.Empty;
            StartIndex = Math.Max(0, Math.Min(startIndex, Text.Length));
            BindingType = bindingType;
        }

        /// <summary>
        /// Raised when Step changes, so the next sources shown must be built again.
        /// </summary>
        public event EventHandler Incremented;

        public string BindingType { get; }

        public int StartIndex { get; }

        /// <summary>
        /// Amount added to the number for each further copy.
        /// </summary>
        public int Step
        {
            get { return step; }
            set
            {
                if (step != value)
                {
                    step = value;
                    Incremented?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public string Text { get; }

        /// <summary>
        /// The source text of copy number <paramref name="count"/> (1 for the first copy); leading
        /// zeros keep the number's width.
        /// </summary>
        public string NextString(uint count)
        {
            int end = Text.IndexOf('.', StartIndex);
            if (end < 0)
            {
                end = Text.Length;
            }

            int digitsEnd = end;
            while (digitsEnd > StartIndex && !char.IsDigit(Text[digitsEnd - 1]))
            {
                digitsEnd--;
            }

            int digitsStart = digitsEnd;
            while (digitsStart > StartIndex && char.IsDigit(Text[digitsStart - 1]))
            {
                digitsStart--;
            }

            long increment = count * Step;
            if (digitsStart == digitsEnd)
            {
                return Text.Insert(end, increment.ToString(CultureInfo.InvariantCulture));
            }

            var digits = Text.Substring(digitsStart, digitsEnd - digitsStart);
            var value = decimal.Parse(digits, CultureInfo.InvariantCulture) + increment;
            var next = value.ToString(new string('0', digits.Length), CultureInfo.InvariantCulture);
            return Text.Substring(0, digitsStart) + next + Text.Substring(digitsEnd);
        }
    }
}
