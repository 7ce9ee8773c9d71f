using System.Collections.ObjectModel;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;


namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    /// <summary>    
    /// NextPreviousOperator ViewModel    
    /// </summary>
    public class NextPreviousOperatorBlockViewModel : AbstractActionBlockViewModel
    {
        /// <summary>
        /// Text of type
        /// </summary>
        private static string Next, Previous;
        /// <summary>
        /// Collection of type
        /// </summary>
        private static ReadOnlyObservableCollection<string> types;
        /// <summary>
        /// static constructor
        /// </summary>
        static NextPreviousOperatorBlockViewModel()
        {
            // The display strings and the static collection are built once and shared by all
            // instances.
            Next = "Next";
            Previous = "Previous";
            types = new ReadOnlyObservableCollection<string>(new ObservableCollection<string>() { Next, Previous });
        } 

        /// <summary>
        /// Constructor
        /// </summary>
        public NextPreviousOperatorBlockViewModel(AbstractToken token) : base(token) { }
        
        /// <summary>
        /// Operator type which can choose
        /// </summary>
        public ReadOnlyObservableCollection<string> OperatorTypes
        {
            get { return types; }
        }

        /// <summary>
        /// Selected operator type setting
        /// </summary>
        public string SelectedOperatorType
        {
            // A token type other than Next or Previous is shown as "Next".
            get { return TokenTypeToTypeSymbol(Model.SelectedOperatorType); }
            // A string that is neither "Next" nor "Previous", including null, is stored as
            // TokenTypes.NextOperator.
            set { Model.SelectedOperatorType = TypeSymbolToTokenType(value); }
        } 

        /// <summary>
        /// Model
        /// </summary>
        private NextPreviousOperatorToken Model
        {
            get { return this.GetModel<NextPreviousOperatorToken>(); }
        }
        /// <summary>
        /// It is converted into a text character of type from a type
        /// </summary>
        public static string TokenTypeToTypeSymbol(TokenTypes type)
        {
            switch (type)
            {
                case TokenTypes.NextOperator: return Next;
                case TokenTypes.PreviousOperator: return Previous;
                // Any other token type falls back to Next, so the result is always one of the two
                // strings in OperatorTypes.
                default: return Next;
            }
        }
        /// <summary>
        /// It is converted into a type from a text character of type
        /// </summary>
        public static TokenTypes TypeSymbolToTokenType(string type)
        {
            // An ordinal string comparison, so the text must match "Next" or "Previous" exactly,
            // with the same case.
            if (Next == type) return TokenTypes.NextOperator;
            if (Previous == type) return TokenTypes.PreviousOperator;
            return TokenTypes.NextOperator;
        }
    }
}
