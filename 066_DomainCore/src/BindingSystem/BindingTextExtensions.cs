using System.Linq;
using System.Text.RegularExpressions;

namespace Domain.Core.BindingSystem
{
    /// <summary>What a binding text names.</summary>
    public static class BindingTextExtensions
    {
        private static readonly Regex Indexes = new Regex(@"\[([^\[\]]*)\]", RegexOptions.CultureInvariant);

        /// <summary>Whether the text names an array element by another value ("Values[Index]") and not by numbers alone ("Values[2]").</summary>
        public static bool IsArrayIndirect(this string bindingText) =>
            bindingText != null && Indexes.Matches(bindingText).Cast<Match>()
                .Any(m => m.Groups[1].Value.Split(',').Any(index => !int.TryParse(index.Trim(), out _)));
    }
}
