/*
 * Lets the view pick a binary operator by its symbol while the token stores an operator token
 * type. A static constructor fills the symbol fields and builds one read-only list, which every
 * instance shares, in a fixed display order. The selected-operator property converts in both
 * directions through two static mappings. Each mapping falls back to the add operator, so an
 * unknown type shows as "+" and an unknown symbol is stored as AddOperator.
 */
using System.Collections.ObjectModel;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    /// <summary>
    /// Binary Operator Block ViewModel.
    /// </summary>
    public class BinaryOperatorBlockViewModel : AbstractActionBlockViewModel
    {
        /// <summary>
        /// Symbol fields are set once by the static constructor and used both for the list and for
        /// the two mappings, so changing a symbol here changes both.
        /// </summary>
        private static string AddSymbol;
        private static string AndSymbol;
        private static string DivSymbol;
        private static string LeftShiftSymbol;
        private static string ModSymbol;
        private static string MulSymbol;
        private static string OrSymbol;
        private static string RightShiftSymbol;
        private static string SubSymbol;
        /// <summary>
        /// The single list handed to every instance; the read-only wrapper stops callers from
        /// adding or removing entries through it.
        /// </summary>
        private static ReadOnlyObservableCollection<string> types;
        private static string UnsignedRightShiftSymbol;
        private static string XorSymbol;

        /// <summary>
        /// All symbols are assigned before the list is built, because the list copies the field
        /// values at that moment.
        /// </summary>
        static BinaryOperatorBlockViewModel()
        {
            AddSymbol = "+";
            AndSymbol = "&";
            DivSymbol = "/";
            LeftShiftSymbol = "<<";
            ModSymbol = "%";
            MulSymbol = "*";
            OrSymbol = "|";
            RightShiftSymbol = ">>";
            SubSymbol = "-";
            UnsignedRightShiftSymbol = ">>>";
            XorSymbol = "^";

            // The order here is the order the view shows: arithmetic first, then bitwise, then the
            // three shifts.
            types = new ReadOnlyObservableCollection<string>(
                new ObservableCollection<string>
                        {
                           AddSymbol,
                           SubSymbol,
                           MulSymbol,
                           DivSymbol,
                           ModSymbol,
                           AndSymbol,
                           OrSymbol,
                           XorSymbol,
                           LeftShiftSymbol,
                           RightShiftSymbol,
                           UnsignedRightShiftSymbol
                        });
        }

        /// <summary>
        /// Gets the available operator types
        /// </summary>
        public ReadOnlyObservableCollection<string> OperatorTypes
        {
            // Returns the same shared instance on each call.
            get { return types; }
        }

        /// <summary>
        /// Gets or sets Selected OperatorType
        /// </summary>
        public string SelectedOperatorType
        {
            get
            {
                // The stored token type is shown as its symbol, so a type with no symbol of its
                // own shows as "+".
                return TokenTypeToTypeSymbol(this.Model.SelectedOperatorType);
            }

            set
            {
                // A symbol outside the list is stored as AddOperator, so setting "**" reads back
                // as "+".
                this.Model.SelectedOperatorType = TypeSymbolToTokenType(value);
            }
        }

        private BinaryOperatorToken Model
        {
            get
            {
                // The cast throws InvalidCastException if the wrapped token is not a
                // BinaryOperatorToken.
                return this.GetModel<BinaryOperatorToken>();
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BinaryOperatorBlockViewModel" /> class.
        /// </summary>
        /// <param name="token">The token</param>
        public BinaryOperatorBlockViewModel(AbstractToken token)
            : base(token)
        {
        }

        /// <summary>
        /// Converts the Token type to a string. Symbol based
        /// </summary>
        /// <param name="type">The Token Type</param>
        /// <returns>String conversion</returns>
        public static string TokenTypeToTypeSymbol(TokenTypes type)
        {
            // AddOperator has no case of its own and is handled by the default branch.
            switch (type)
            {
                case TokenTypes.SubOperator:
                    return SubSymbol;
                case TokenTypes.MulOperator:
                    return MulSymbol;
                case TokenTypes.DivOperator:
                    return DivSymbol;
                case TokenTypes.ModOperator:
                    return ModSymbol;
                case TokenTypes.AndOperator:
                    return AndSymbol;
                case TokenTypes.OrOperator:
                    return OrSymbol;
                case TokenTypes.XorOperator:
                    return XorSymbol;
                case TokenTypes.LeftShiftOperator:
                    return LeftShiftSymbol;
                case TokenTypes.RightShiftOperator:
                    return RightShiftSymbol;
                case TokenTypes.UnsignedRightShiftOperator:
                    return UnsignedRightShiftSymbol;
                default:
                    // Any other token type, including non-operator types, maps to "+".
                    return AddSymbol;
            }
        }

        /// <summary>
        /// Converts the A string to token.
        /// </summary>
        /// <param name="type">The type as a string.</param>
        /// <returns>Converted string type</returns>
        public static TokenTypes TypeSymbolToTokenType(string type)
        {
            // Comparisons are exact string equality, so ">>" and ">>>" never match each other;
            // ">>>" gives UnsignedRightShiftOperator.
            if (AddSymbol == type)
            {
                return TokenTypes.AddOperator;
            }
            else if (SubSymbol == type)
            {
                return TokenTypes.SubOperator;
            }
            else if (MulSymbol == type)
            {
                return TokenTypes.MulOperator;
            }
            else if (DivSymbol == type)
            {
                return TokenTypes.DivOperator;
            }
            else if (ModSymbol == type)
            {
                return TokenTypes.ModOperator;
            }
            else if (AndSymbol == type)
            {
                return TokenTypes.AndOperator;
            }
            else if (OrSymbol == type)
            {
                return TokenTypes.OrOperator;
            }
            else if (XorSymbol == type)
            {
                return TokenTypes.XorOperator;
            }
            else if (LeftShiftSymbol == type)
            {
                return TokenTypes.LeftShiftOperator;
            }
            else if (RightShiftSymbol == type)
            {
                return TokenTypes.RightShiftOperator;
            }
            else if (UnsignedRightShiftSymbol == type)
            {
                return TokenTypes.UnsignedRightShiftOperator;
            }

            // Reached for null or unmatched input, which falls back to AddOperator.
            return TokenTypes.AddOperator;
        }
    }
}
