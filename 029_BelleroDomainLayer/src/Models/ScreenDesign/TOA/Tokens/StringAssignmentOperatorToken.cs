/*
 * Models a string set-or-append step whose operator is New or AddTo, built either from a parsed
 * expression statement or from a saved dictionary. Its two operands are the first and second
 * children of the parent node. ToScript emits a StringSet or StringAdd call on those children.
 * Saving writes a "Type" entry plus each operand's dictionary, and the dictionary constructor
 * reads "Type" back. Validation and HasError both depend on the parent holding exactly these two
 * operand children.
 */
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Expressions;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Statements;
using System.Text;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Names;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    public sealed class StringAssignmentOperatorToken : OperatorToken
    {
        #region Fields

        /// <summary>
        /// Exposed through IgnoredUndoablePropertyNames, so CanvasWidth is reported to the base
        /// class as an undo-ignored property.
        /// </summary>
        private static readonly IReadOnlyList<string> ignoredUndoablePropertyNames = new List<string> { "CanvasWidth" };

        private static Dictionary<OperatorNames, string> operatorTable = new Dictionary<OperatorNames, string>
        {
            { OperatorNames.New, " = " },
            { OperatorNames.AddTo, " += " }
        };

        /// <summary>
        /// Type names accepted for either operand; ValidateChild passes this list to
        /// TOAHelper.ValidateType along with "String".
        /// </summary>
        private static IList<string> ValidTypeList = new List<string> { "String", "StringProperty", BuildType.Object, BuildType.ComponentProperty, "String" };

        private int canvasWidth;

        private OperatorNames selectedOperatorName;

        #endregion

        #region Constructors

        public StringAssignmentOperatorToken(TokenNode parentNode, ScriptNode node)
            : base(parentNode, node)
        {
            // The operator is read from the statement's first child, so only expression statements
            // are accepted.
            if (!(node is ExpressionStatementNode))
            {
                throw new System.ArgumentException("node");
            }

            var childNode = node.Children.First().As<ScriptNode>();
            // New is the default. An AddAssignmentExpressionNode such as "x += y" gives AddTo. An
            // invocation is inspected by its called name. Any other child node keeps New.
            this.SelectedOperatorName = OperatorNames.New;
            switch (childNode.GetType().Name)
            {
                case "AddAssignmentExpressionNode":
                    this.SelectedOperatorName = OperatorNames.AddTo;
                    break;
                case "InvocationExpressionNode":
                    this.UpdateSelectedOperatorNameFromNode(childNode);
                    break;
                default:
                    break;
            }

            this.Type = TokenTypes.StringAssignmentOperator;
        }

        /// <summary>
        /// Restores a token from saved data, such as the output of GetSaveDictionaryInternal.
        /// </summary>
        public StringAssignmentOperatorToken(TokenNode parentNode, IDictionary<string, object> data)
            : base(parentNode, data)
        {
            this.SelectedOperatorName = OperatorNames.New;
            this.Type = TokenTypes.StringAssignmentOperator;

            object type;
            if (!data.TryGetValue("Type", out type))
            {
                return;
            }

            // Only "StringAddTo" selects AddTo. A missing "Type" key or any other value, including
            // the saved "StringSet", leaves New.
            if ((type as string) == "StringAddTo")
            {
                this.SelectedOperatorName = OperatorNames.AddTo;
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Returns a new read-only list on every call, so callers cannot change the set of offered
        /// operators.
        /// </summary>
        public static IEnumerable<OperatorNames> Operators
        {
            get
            {
                return new List<OperatorNames>
                {
                    OperatorNames.New,
                    OperatorNames.AddTo
                }.AsReadOnly();
            }
        }

        public int CanvasWidth
        {
            get
            {
                return this.canvasWidth;
            }

            set
            {
                SetProperty(ref this.canvasWidth, value);
            }
        }

        /// <summary>
        /// Reports an error when the children list is null, when it does not hold exactly two
        /// children, or when any child carries no token.
        /// </summary>
        public override bool HasError
        {
            get
            {
                var children = this.ParentNode.Children;

                if (children == null)
                {
                    return true;
                }

                if (this.ParentNode.Children.Count != 2)
                {
                    return true;
                }

                if (children.Any(x => x.ToTokenNode().Token == null))
                {
                    return true;
                }

                return false;
            }
        }

        public OperatorNames SelectedOperatorName
        {
            get
            {
                return this.selectedOperatorName;
            }

            set
            {
                SetProperty(ref this.selectedOperatorName, value);
            }
        }

        protected override IReadOnlyList<string> IgnoredUndoablePropertyNames
        {
            get
            {
                return ignoredUndoablePropertyNames;
            }
        }

        protected override string TypeString
        {
            get { return "Set"; }
        }
        #endregion

        #region Methods

        /// <summary>
        /// An empty dictionary has no "Type" key, so the default token uses New.
        /// </summary>
        public static IToken CreateDefault(TokenNode parentNode)
        {
            return new StringAssignmentOperatorToken(parentNode, new Dictionary<string, object>());
        }

        /// <summary>
        /// Child 0 and child 1 become the call's first and second arguments. For example, AddTo
        /// with children scripting "a" and "b" yields "StringAdd(a, b);\n". A missing child, or a
        /// token that is not an AbstractToken, is written as IdentifierNameNode.DummyString.
        /// </summary>
        public override string ToScript()
        {
            var source = (this.ParentNode?.Children.ElementAtOrDefault(0))?.ToTokenNode()?.Token as AbstractToken;
            var sourceCode = source?.ToScript() ?? IdentifierNameNode.DummyString;

            var destination = (this.ParentNode?.Children.ElementAtOrDefault(1))?.ToTokenNode()?.Token as AbstractToken;
            var destinationCode = destination?.ToScript() ?? IdentifierNameNode.DummyString;

            var result = new StringBuilder(GetFuncString(this.SelectedOperatorName));
            result.Append("(");
            result.Append(sourceCode);
            result.Append(", ");
            result.Append(destinationCode);
            result.Append(");\n");
            return result.ToString();
        }

        protected override IToken CloneInternal()
        {
            // Clones by passing the clone dictionary to the dictionary constructor with the same
            // parent node.
            return new StringAssignmentOperatorToken(this.ParentNode, this.GetCloneDictionary());
        }

        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            // These "Type" strings must match what the dictionary constructor checks, or AddTo
            // would be lost on reload.
            var stringSaveOperatorType = "StringSet";

            if (this.SelectedOperatorName == OperatorNames.AddTo)
            {
                stringSaveOperatorType = "StringAddTo";
            }

            dictionary.Add("Type", stringSaveOperatorType);
            // The first child is saved under "Destination" and the second under "Source". A child
            // that is absent or has no token is omitted. AbstractTokens use GetCloneDictionary so
            // that needValidationID is honoured; other tokens fall back to GetSaveDictionary.
            var destination = this.ParentNode.Children.Count > 0 ? this.ParentNode.Children[0].ToTokenNode() : null;
            var source = this.ParentNode.Children.Count > 1 ? this.ParentNode.Children[1].ToTokenNode() : null;
            if (destination?.Token != null)
            {
                dictionary.Add("Destination", (destination.Token as AbstractToken)?.GetCloneDictionary(needValidationID) ?? destination.Token.GetSaveDictionary());
            }

            if (source?.Token != null)
            {
                dictionary.Add("Source", (source.Token as AbstractToken)?.GetCloneDictionary(needValidationID) ?? source.Token.GetSaveDictionary());
            }
        }

        protected override void ValidateInternal(ref IList<ErrorIdentifier> errors)
        {
            base.ValidateInternal(ref errors);

            // Only the first child also gets the read/write property check.
            this.ValidateChild(0, ref errors, true);
            this.ValidateChild(1, ref errors);
        }

        private static string GetFuncString(OperatorNames operation)
        {
            return operation == OperatorNames.AddTo ? "StringAdd" : "StringSet";
        }

        /// <summary>
        /// Called with the invocation node. Its first child's text names the called function.
        /// </summary>
        private void UpdateSelectedOperatorNameFromNode(ScriptNode node)
        {
            if (node.Children.Count < 1)
            {
                return;
            }

            var token = node.Children[0].As<ScriptNode>().ToString();

            switch (token)
            {
                case "StringSet":
                    this.SelectedOperatorName = OperatorNames.New;
                    break;
                case "StringAdd":
                    this.SelectedOperatorName = OperatorNames.AddTo;
                    break;
                // An unrecognised name returns without changing the operator, which the
                // constructor has already set to New.
                default:
                    return;
            }
        }

        /// <summary>
        /// Each check runs only if the earlier ones passed, and an index past the end reaches
        /// ValidateChildConnected as null. The read/write check runs only when every check passes
        /// and isReadOnlyCheck is true.
        /// </summary>
        private void ValidateChild(int index, ref IList<ErrorIdentifier> errors, bool isReadOnlyCheck = false)
        {
            if (ValidateChildConnected(this.ParentNode.Children.Count > index ? this.ParentNode.Children[index].ToTokenNode() : null, ref errors)
                && TOAHelper.ValidateObjectProperty(this.ParentNode.Children[index].ToTokenNode(), ref errors)
                && TOAHelper.ValidateType(this.ParentNode.Children[index].ToTokenNode(), ref errors, StringAssignmentOperatorToken.ValidTypeList, "String")
                && isReadOnlyCheck)
            {
                TOAHelper.ValidateReadWriteProperty(this.ParentNode.Children[index].ToTokenNode().Token, ref errors);
            }
        }
        #endregion
    }
}
