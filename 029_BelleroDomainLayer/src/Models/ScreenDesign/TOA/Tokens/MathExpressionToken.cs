namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    using Bellero.DomainLayer.Helpers.ScreenDesign;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
    using Bellero.DomainLayer.Interface.Models.Validations;
    using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Names;
    using Bellero.SharedInterfaces.Interfaces;

    /// <summary>
    /// This class represents data math expression tokens.
    /// </summary>
    public class MathExpressionToken : AbstractActionToken
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="MathExpressionToken"/> class by using the token data dictionary.
        /// </summary>
        /// <param name="parentNode">The parent node of the token.</param>
        /// <param name="data">The dictionary contains the data of the token.</param>
        public MathExpressionToken(TokenNode parentNode, IDictionary<string, object> data)
            : base(parentNode, data)
        {
            // Starts as Abs, which both tables map to abs, so an unknown or missing
            // ExpressionType gives an abs token.
            this.Type = TokenTypes.Abs;
            if (data.TryGetValue("ExpressionType", out object type))
            {
                // Compares against the short names of typeTable ("pow"), not the "Math." script
                // names, because ExpressionType is saved from typeTable.
                if (typeTable.Any(x => x.Value == type?.ToString()))
                {
                    this.Type = typeTable.First(x => x.Value == type?.ToString()).Key;
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MathExpressionToken"/> class by using the ScriptNode.
        /// </summary>
        /// <param name="parentNode">The parent node of the token.</param>
        /// <param name="node">The ScriptNode object.</param>
        public MathExpressionToken(TokenNode parentNode, ScriptNode node)
            : base(parentNode, node)
        {
            // Falls back to Abs when the script node has no children or an
            // unknown function name.
            this.Type = TokenTypes.Abs;
            if (node != null && node.Children.Count > 0)
            {
                string nodeType = node.Children[0]?.ToString();
                // The first child of a parsed node is matched against funcTable's script names,
                // such as "Math.pow", not the short names.
                if (funcTable.Any(x => x.Value == nodeType))
                {
                    this.Type = funcTable.First(x => x.Value == nodeType).Key;
                }
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the expression type.
        /// </summary>
        public string ExpressionType
        {
            get
            {
                // Types that are missing from typeTable give an empty string, which the data
                // constructor cannot map back, so they reload as abs.
                if (!typeTable.ContainsKey(this.Type))
                {
                    return string.Empty;
                }

                return typeTable[this.Type];
            }
        }

        /// <summary>
        /// Gets a value indicating whether the Token is ok.
        /// </summary>
        /// <value><c>true</c> if the Token is ok; otherwise, <c>false</c>。</value>
        public override bool HasError
        {
            get
            {
                // The operands are the children of the parent node: child 0 is the left operand
                // and child 1 is the optional right operand.
                IList<TreeNodeBase<TokenNode>> children = this.ParentNode.Children;
                if (children == null)
                {
                    return true;
                }

                if (this.ParentNode.Children.Count < 1)
                {
                    return true;
                }

                // Any child without a token counts as an error, so a half-connected expression is
                // flagged even when the child count is right.
                if (children.Any(x => x.ToTokenNode().Token == null))
                {
                    return true;
                }

                return false;
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Uses the given TokenNode to create the MathExpressionToken object.
        /// </summary>
        /// <param name="parentNode">The TokenNode object.</param>
        /// <param name="type">The TokenTypes object.</param>
        /// <returns>The MathExpressionToken object.</returns>
        public static MathExpressionToken CreateDefault(TokenNode parentNode, TokenTypes type)
        {
            // The dictionary is empty, so the constructor leaves the type as abs, and the
            // initializer then sets the requested type.
            return new MathExpressionToken(parentNode, new Dictionary<string, object>())
            {
                Type = type,
            };
        }

        /// <summary>
        /// Converts the object to the Expression script format.
        /// </summary>
        /// <returns>Returns the object with Expression script format.</returns>
        public override string ToScript()
        {
            // Without a parent node the script still has a placeholder argument, for example
            // "Math.sqrt(" + DummyString + ")".
            string left = IdentifierNameNode.DummyString;
            string right = null;
            if (this.ParentNode != null)
            {
                // A parent with no children falls back to the placeholder.
                left = this.ParentNode.Children.Count > 0 ? (this.ParentNode.Children[0].ToTokenNode()?.Token as AbstractToken)?.ToScript() ?? IdentifierNameNode.DummyString : IdentifierNameNode.DummyString;
                // When there is a second child but it has no script, the right side becomes empty
                // and keeps its comma. With one child, right stays null and the function gets one
                // argument, for example "Math.pow(a, b)" compared with "Math.abs(a)".
                right = this.ParentNode.Children.Count > 1 ? (this.ParentNode.Children[1].ToTokenNode()?.Token as AbstractToken)?.ToScript() ?? string.Empty : null;
            }

            // Types missing from funcTable give a bare parenthesised argument list with no
            // function name.
            StringBuilder builder = new StringBuilder(funcTable.ContainsKey(this.Type) ? funcTable[this.Type] : string.Empty);
            builder.Append("(");
            builder.Append(left);
            if (right != null)
            {
                builder.Append(", ");
                builder.Append(right);
            }

            builder.Append(")");
            return builder.ToString();
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Clone the object.
        /// </summary>
        /// <returns>The new cloned object of the MathExpressionToken.</returns>
        protected override IToken CloneInternal()
        {
            // The clone goes through the data dictionary, so its type is recovered from the saved
            // ExpressionType.
            return new MathExpressionToken(this.ParentNode, this.GetCloneDictionary(false));
        }

        /// <summary>
        /// Gets the data dictionary of the MathExpressionToken object.
        /// </summary>
        /// <param name="dictionary">The dictionary container which will contain the data of the token.</param>
        /// <param name="needValidationID">Whether need valid ID for the dictionary.</param>
        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            // Operands are saved only when their tokens exist. AbstractToken operands use their
            // clone dictionary, and other operands must implement IDictionarySerializer or the
            // cast throws.
            dictionary.Add("Type", "MathExpression");
            TokenNode leftNode = this.ParentNode.Children.Count > 0 ? this.ParentNode.Children[0].ToTokenNode() : null;
            if (leftNode?.Token != null)
            {
                dictionary.Add("Left", (leftNode.Token as AbstractToken)?.GetCloneDictionary(needValidationID) ?? leftNode.Token.GetSaveDictionary());
            }

            TokenNode rightNode = this.ParentNode.Children.Count > 1 ? this.ParentNode.Children[1].ToTokenNode() : null;
            if (rightNode?.Token != null)
            {
                dictionary.Add("Right", (rightNode.Token as AbstractToken)?.GetCloneDictionary(needValidationID) ?? rightNode.Token.GetSaveDictionary());
            }

            // ExpressionType holds the short name that the data constructor reads back. The script
            // text is saved next to it.
            dictionary.Add("ExpressionType", this.ExpressionType);
            dictionary.Add(TOAProperty.Expression.Keys.Expression, this.ToScript());
        }

        /// <summary>
        /// Validates this instance.
        /// </summary>
        /// <param name="errors">The list of errors which will contains the thrown errors message.</param>
        protected override void ValidateInternal(ref IList<ErrorIdentifier> errors)
        {
            base.ValidateInternal(ref errors);

            // The type check runs only after the operand is connected and its property is valid.
            // This keeps each missing operand to a single error.
            if (this.ValidateChildConnected(this.ParentNode.Children.Count > 0 ? this.ParentNode.Children[0].ToTokenNode() : null, ref errors)
                && TOAHelper.ValidateObjectProperty(this.ParentNode.Children[0].ToTokenNode(), ref errors))
            {
                TOAHelper.ValidateType(this.ParentNode.Children[0].ToTokenNode(), ref errors, TOAHelper.ValidTypeList, "Number");
            }

            // The right operand is optional and is only checked when a second child exists.
            if (this.ParentNode.Children.Count > 1 && 
                this.ValidateChildConnected(this.ParentNode.Children[1].ToTokenNode(), ref errors)
                && TOAHelper.ValidateObjectProperty(this.ParentNode.Children[1].ToTokenNode(), ref errors))
            {
                TOAHelper.ValidateType(this.ParentNode.Children[1].ToTokenNode(), ref errors, TOAHelper.ValidTypeList, "Number");
            }
        }

        #endregion

        #region Private fields

        /* converting table for function and functionString */
        private static IDictionary<TokenTypes, string> funcTable =
            new Dictionary<TokenTypes, string>
            {
                { TokenTypes.Abs, "Math.abs" },
                { TokenTypes.Acos, "Math.acos" },
                { TokenTypes.Asin, "Math.asin" },
                { TokenTypes.Atan, "Math.atan" },
                { TokenTypes.Atan2, "Math.atan2" },
                { TokenTypes.Ceil, "Math.ceil" },
                { TokenTypes.Cos, "Math.cos" },
                { TokenTypes.Exp, "Math.exp" },
                { TokenTypes.Floor, "Math.floor" },
                { TokenTypes.IEEEremainder, "Math.IEEEremainder" },
                { TokenTypes.Log, "Math.log" },
                { TokenTypes.Max, "Math.max" },
                { TokenTypes.Min, "Math.min" },
                { TokenTypes.Pow, "Math.pow" },
                { TokenTypes.Rint, "Math.rint" },
                { TokenTypes.Round, "Math.round" },
                { TokenTypes.Sin, "Math.sin" },
                { TokenTypes.Sqrt, "Math.sqrt" },
                { TokenTypes.Tan, "Math.tan" },
            };

        /// <summary>
        /// This table must hold the same keys as funcTable. ExpressionType is saved from it and
        /// looked up again on load.
        /// </summary>
        private static IDictionary<TokenTypes, string> typeTable =
            new Dictionary<TokenTypes, string>
            {
                { TokenTypes.Abs, "abs" },
                { TokenTypes.Acos, "acos" },
                { TokenTypes.Asin, "asin" },
                { TokenTypes.Atan, "atan" },
                { TokenTypes.Atan2, "atan2" },
                { TokenTypes.Ceil, "ceil" },
                { TokenTypes.Cos, "cos" },
                { TokenTypes.Exp, "exp" },
                { TokenTypes.Floor, "floor" },
                { TokenTypes.IEEEremainder, "IEEEremainder" },
                { TokenTypes.Log, "log" },
                { TokenTypes.Max, "max" },
                { TokenTypes.Min, "min" },
                { TokenTypes.Pow, "pow" },
                { TokenTypes.Rint, "rint" },
                { TokenTypes.Round, "round" },
                { TokenTypes.Sin, "sin" },
                { TokenTypes.Sqrt, "sqrt" },
                { TokenTypes.Tan, "tan" },
            };
        #endregion
    }
}
