using System.Collections.Generic;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.SharedInterfaces.Interfaces;
using TokenTypes = Bellero.DomainLayer.Interface.TokenTypes;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    /// <summary>
    /// Class for "ARRAYSET []->[]" token.
    /// </summary>
    public class ArraySetOperatorToken : OperatorToken
    {
        private int leftBlockWidth;
        private int length;
        private int rightBlockWidth;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="parentNode">parent node.</param>
        /// <param name="data">data.</param>
        public ArraySetOperatorToken(TokenNode parentNode, IDictionary<string, object> data) : base(parentNode, data)
        {
            var value = 0;
            // TryGetValue with an int out variable only compiles against a dictionary typed for
            // int values, so this call goes through an extension method rather than the
            // IDictionary<string, object> member; when the key is missing, Length stays 0.
            if (data.TryGetValue("Length", out value))
            {
                Length = value;
            }
            // Type is set after the base constructor, so this value wins over anything the base
            // read from data.
            Type = TokenTypes.ArraySetOperator;
        }

        #region Properties

        /// <summary>
        /// Width of left block.
        /// </summary>
        public int LeftBlockWidth
        {
            get => leftBlockWidth;
            set => SetProperty(ref leftBlockWidth, value);
        }

        public int Length
        {
            get => length;
            set => SetProperty(ref length, value);
        }

        /// <summary>
        /// Width of right (operand) block.
        /// </summary>
        public int RightBlockWidth
        {
            get => rightBlockWidth;
            set => SetProperty(ref rightBlockWidth, value);
        }

        #endregion

        #region Protected members

        /// <summary>
        /// String representation of token type "ARRAYSET [] = []".
        /// </summary>
        protected override string TypeString => "ArraySet";

        #endregion

        #region Public members

        /// <summary>
        /// Create default token (using for createmenu).
        /// </summary>
        /// <param name="parentNode">parent node.</param>
        /// <returns>result token.</returns>
        public static ArraySetOperatorToken CreateDefault(TokenNode parentNode)
        {
            // An empty dictionary gives Length 0 and no operands.
            return new ArraySetOperatorToken(parentNode, new Dictionary<string, object>());
        }

        /// <summary>
        /// Makes the clone of given token. Use only inernally.
        /// </summary>
        /// <returns></returns>
        protected override IToken CloneInternal()
        {
            // GetCloneDictionary(false) holds no block widths, so Length and both widths are
            // copied across by hand after construction.
            return new ArraySetOperatorToken(ParentNode, GetCloneDictionary(false))
            {
                Length = Length, LeftBlockWidth = LeftBlockWidth, RightBlockWidth = RightBlockWidth
            };
        }

        #endregion

        #region Serializaton

        /// <summary>
        /// Gets dictionary with serialization data.
        /// </summary>
        /// <param name="dictionary">dictionary to fill.</param>
        /// <param name="needValidationID">do we need in validation id.</param>
        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            dictionary.Add("Type", TypeString);
            // Child 0 is read as the destination and child 1 as the source; the parent must
            // already have both children or indexing throws.
            var destination = ParentNode.Children[0].ToTokenNode();
            var source = ParentNode.Children[1].ToTokenNode();
            if (destination.Token != null)
            {
                // AbstractToken operands are saved through their clone dictionary so that
                // needValidationID is passed on; any other token must implement
                // IDictionarySerializer or the cast throws.
                dictionary.Add("Destination",
                    (destination.Token as AbstractToken)?.GetCloneDictionary(needValidationID) ??
                    destination.Token.GetSaveDictionary());
            }
            // An empty operand slot writes no key at all, so loading code has to allow Destination
            // or Source to be missing.
            if (source.Token != null)
            {
                dictionary.Add("Source",
                    (source.Token as AbstractToken)?.GetCloneDictionary(needValidationID) ??
                    source.Token.GetSaveDictionary());
            }
            // Length is saved but LeftBlockWidth and RightBlockWidth are not, so the widths fall
            // back to 0 after a reload.
            dictionary.Add("Length", Length);
        }

        #endregion
    }
}
