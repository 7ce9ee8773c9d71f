/*
 * Holds a function code's number and label, which are fixed after construction, plus settable
 * address details and a longer description.
 */
using System;

namespace Bellero.Modules.SystemArchitecture.ViewModels
{
    public class FunctionCodeValue
    {
        public int Value { get; }
        public string AddressRepresentation { get; set; }
        public string AddressFormat { get; set; }
        public string Text { get; }
        public string DetailedText { get; set; }

        public FunctionCodeValue(int value, string text, string detailedText = null)
        {
            Value = value;
            Text = text ?? throw new ArgumentNullException(nameof(text));
            // A missing text throws; a missing detailed text falls back to the text, which
            // ToString then returns.
            DetailedText = detailedText ?? text;
        }

        public override string ToString()
        {
            return DetailedText;
        }
    }
}
