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
        /// Each symbol is used both to fill the drop-down list and to convert between symbol and
        /// token type, so both directions must stay in step.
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
        private static ReadOnlyObservableCollection<string> types;
        private static string UnsignedRightShiftSymbol;
        private static string XorSymbol;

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

            // The order here is the order shown in the drop-down list.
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
            get { return types; }
        }

        /// <summary>
        /// Gets or sets Selected OperatorType
        /// </summary>
        public string SelectedOperatorType
        {
            get
            {
                // The token stores a TokenTypes value; only the symbol string is shown to the
                // user.
                return TokenTypeToTypeSymbol(this.Model.SelectedOperatorType);
            }

            set
            {
                this.Model.SelectedOperatorType = TypeSymbolToTokenType(value);
            }
        }

        private BinaryOperatorToken Model
        {
            get
            {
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
            switch (type)
            {
                case TokenTypes.Subtraction:
                    return SubSymbol;
                case TokenTypes.Multiplication:
                    return MulSymbol;
                case TokenTypes.Division:
                    return DivSymbol;
                case TokenTypes.Modulus:
                    return ModSymbol;
                case TokenTypes.BitwiseAND:
                    return AndSymbol;
                case TokenTypes.BitwiseOR:
                    return OrSymbol;
                case TokenTypes.BitwiseXOR:
                    return XorSymbol;
                case TokenTypes.LeftShift:
                    return LeftShiftSymbol;
                case TokenTypes.RightShift:
                    return RightShiftSymbol;
                case TokenTypes.LogicalRightShift:
                    return UnsignedRightShiftSymbol;
                // Addition and any type with no case here both show as "+".
                default:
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
            // Ordinal string comparison; null, unknown or wrongly cased input falls through to
            // Addition, so a bad value never throws.
            if (AddSymbol == type)
            {
                return TokenTypes.Addition;
            }
            else if (SubSymbol == type)
            {
                return TokenTypes.Subtraction;
            }
            else if (MulSymbol == type)
            {
                return TokenTypes.Multiplication;
            }
            else if (DivSymbol == type)
            {
                return TokenTypes.Division;
            }
            else if (ModSymbol == type)
            {
                return TokenTypes.Modulus;
            }
            else if (AndSymbol == type)
            {
                return TokenTypes.BitwiseAND;
            }
            else if (OrSymbol == type)
            {
                return TokenTypes.BitwiseOR;
            }
            else if (XorSymbol == type)
            {
                return TokenTypes.BitwiseXOR;
            }
            else if (LeftShiftSymbol == type)
            {
                return TokenTypes.LeftShift;
            }
            else if (RightShiftSymbol == type)
            {
                return TokenTypes.RightShift;
            }
            else if (UnsignedRightShiftSymbol == type)
            {
                return TokenTypes.LogicalRightShift;
            }

            return TokenTypes.Addition;
        }
    }
}
