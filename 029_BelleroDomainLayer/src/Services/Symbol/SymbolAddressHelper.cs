/*
 * Walks down a symbol's sub-symbol tree by name to find the deepest match for a dotted variable
 * name.
 */
using System.Linq;
using JaldeMex.SymbolSharing;

namespace Bellero.DomainLayer.Services.Symbol
{
    internal static class SymbolAddressHelper
    {
        public const char dotSeparator = '.';

        public const char OpeningSquareBracket = '[';

        public const string dotOperator = ".";


        /// <summary>
        /// The next child name depends on the current symbol's type: a named basic type looks for a
        /// child with its own name, an array uses the last dot segment, and anything else uses the
        /// second segment. The method recurses while the match has sub-symbols, returns a leaf
        /// match, and returns the input symbol when nothing matches.
        /// </summary>
        public static SymbolBase GetSubSymbolBase(SymbolBase subSymbol, string defaultName)
        {
            SymbolBase subSymbols;

            if (subSymbol.AttachedType is NamedBasicDataType)
            {
                subSymbols = subSymbol.SubSymbols?.GetByName(subSymbol.Name);
            }
            else if (subSymbol.AttachedType is ArrayDataType)
            {
                subSymbols = subSymbol.SubSymbols?.GetByName(defaultName.Split(dotSeparator).LastOrDefault());
            }
            else
            {
                string[] defaultNameSplits = defaultName.Split(dotSeparator);
                string symbolName = defaultName;

                if (defaultNameSplits.Length > 1)
                {
                    // For "Motor.Speed[2].Value" the name looked up is "Speed", and defaultName
                    // becomes "Speed[2].Value" for the next level.
                    symbolName = defaultNameSplits[1].Split(OpeningSquareBracket).First();
                    string parentName = defaultNameSplits[0] + dotOperator;
                    var index = defaultName.IndexOf(parentName, System.StringComparison.CurrentCulture);
                    defaultName = index < 0 ? defaultName : defaultName.Remove(index, parentName.Length);
                }

                subSymbols = subSymbol.SubSymbols?.GetByName(symbolName);
            }

            if (subSymbols != null)
            {
                if (subSymbols.SubSymbols != null)
                {
                    return GetSubSymbolBase(subSymbols, defaultName);
                }

                return subSymbols;
            }

            return subSymbol;
        }
    }
}
