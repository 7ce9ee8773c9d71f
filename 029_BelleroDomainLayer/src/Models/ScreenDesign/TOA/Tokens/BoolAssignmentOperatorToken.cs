using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Names;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Statements;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    /// <summary>
    /// Action block that sets, resets or toggles one boolean target given by its single child
    /// block.
    /// </summary>
    public sealed class BoolAssignmentOperatorToken : OperatorToken
    {
        /// <summary>
        /// Canvas width changes only the layout, so they are kept out of undo history.
        /// </summary>
        private static readonly IReadOnlyList<string> ignoredUndoablePropertyNames = new List<string>(new[] { nameof(CanvasWidth) });

        /// <summary>
        /// Type names that count as boolean when the target is validated; the first and third
        /// entries are the same string.
        /// </summary>
        private static IList<string> ValidTypeList = new List<string>() { BuildType.Bool, BuildType.BoolProperty, VariableTypes.BOOL.ToString() };
        private int canvasWidth;
        private BoolOperatorTypes currentOperatinType;

        /// <summary>
        /// Initializes a new instance of the <see cref="BoolAssignmentOperatorToken"/> class.
        /// </summary>
        /// <param name="parentNode">Parent node.</param>
        /// <param name="node">Node of this.</param>
        public BoolAssignmentOperatorToken(Interface.Models.ScreenDesign.TOA.TokenNode parentNode, Interface.Models.ScreenDesign.Expression.ScriptNode node)
            : base(parentNode, node)
        {
            if (!(node is ExpressionStatementNode))
            {
                throw new ArgumentException(nameof(node));
            }

            // Expression text editor has a buffer issue when loading script node
            // FunctionCallTemplateToken occurs similar issue, and it's resolved such an approach with the help of deeper knowledge.
            // The difference of this token, "ToA-BR" and FunctionCallTemplateToken's expression is "Unary expression", so
            // ExpressionTextEditor ignores the oeprator's kind, and finds the primary expression token
            // Toggle/BoolSet/Reset will be ignored only with IdentifierName Literal Token and Bool(Log) Literal Token check
            // Toggle's primary expression is "IdentifierName" as same as Reset and BoolSet's. so rest cases of primary expresion type can be used to check the existance with two literal tokens(True/False respectively)
            // Lastly, we'll ge the node information from the children node of node's children node.

            ScriptNode invokeExpression = node.Children.First().As<ScriptNode>();
            var targetNode = invokeExpression.Children[1].As<ScriptNode>();

            // set bool opertor type directly.
            this.SelectedOperatorType = BoolOperatorTypes.Set;

            // if the "node" is InvocationExpressionNode, it must be Toggle/BoolSet/Reset
            if (invokeExpression.GetType().Name.Equals("InvocationExpressionNode"))
            {
                this.UpdateSelectedOperatorNameFromNode(invokeExpression);
            }
            else
            {
                // In the non-invocation form, an assignment from false means Reset and a logical
                // not means Toggle; anything else stays Set.
                if (targetNode.GetType().Name.Equals("FalseLiteralExpressionNode"))
                {
                    this.SelectedOperatorType = BoolOperatorTypes.Reset;
                }
                else if (targetNode.GetType().Name.Equals("LogicalNotExpressionNode"))
                {
                    this.SelectedOperatorType = BoolOperatorTypes.Toggle;
                }
            }

            Type = Interface.TokenTypes.BoolAssignmentOperator;
        }

        /// <summary>
        /// The saved "Type" string chooses the operation; a missing or unknown value gives Set.
        /// </summary>
        public BoolAssignmentOperatorToken(Interface.Models.ScreenDesign.TOA.TokenNode parentNode, IDictionary<string, object> data)
            : base(parentNode, data)
        {
            this.SelectedOperatorType = BoolOperatorTypes.Set;

            Type = Interface.TokenTypes.BoolAssignmentOperator;

            if (!data.TryGetValue("Type", out string type))
            {
                return;
            }

            switch (type)
            {
                case "BoolReset":
                    this.SelectedOperatorType = BoolOperatorTypes.Reset;
                    break;
                case "BoolToggle":
                    this.SelectedOperatorType = BoolOperatorTypes.Toggle;
                    break;
                default:
                    this.SelectedOperatorType = BoolOperatorTypes.Set;
                    break;
            }
        }

        public static IEnumerable<BoolOperatorTypes> Operators => Enum.GetValues(typeof(BoolOperatorTypes)).OfType<BoolOperatorTypes>();

        /// <summary>
        ///  Gets or sets shape width of parent screen.
        /// </summary>
        public int CanvasWidth
        {
            get => this.canvasWidth;
            set => this.SetProperty(ref this.canvasWidth, value);
        }

        /// <summary>
        /// Only the child is checked; every operation kind is always valid on its own.
        /// </summary>
        public override bool HasError
        {
            get
            {
                var children = ParentNode.Children;

                if (children == null)
                {
                    return true;
                }

                if (children.Count != 1)
                {
                    return true;
                }

                var tokenNodeChild = children[0].ToTokenNode();

                if (tokenNodeChild.Token == null)
                {
                    return true;
                }

                return false;
            }
        }

        public BoolOperatorTypes SelectedOperatorType
        {
            get => this.currentOperatinType;
            set => this.SetProperty(ref this.currentOperatinType, value);
        }

        protected override IReadOnlyList<string> IgnoredUndoablePropertyNames => BoolAssignmentOperatorToken.ignoredUndoablePropertyNames;

        /// <summary>
        /// This is the same for all three operation kinds; the saved kind comes from
        /// GetSaveDictionaryInternal.
        /// </summary>
        protected override string TypeString => "Set";

        /// <summary>
        /// Creates a new token with default values.
        /// </summary>
        /// <param name="parentNode">Parent node of the new token.</param>
        /// <returns>Created token.</returns>
        public static Interface.Models.ScreenDesign.TOA.IToken CreateDefault(Interface.Models.ScreenDesign.TOA.TokenNode parentNode)
        {
            return new BoolAssignmentOperatorToken(parentNode, new Dictionary<string, object>());
        }

        public override string ToScript()
        {
            // An empty child list is treated as an unset destination.
            var dest = (ParentNode?.Children.Count > 0 ? ParentNode.Children[0].ToTokenNode()?.Token : null) as AbstractToken;

            // If token isn't set, add empty value.
            var destinationScript = dest?.ToScript() ?? IdentifierNameNode.DummyString;

            var sb = new System.Text.StringBuilder();
            switch (SelectedOperatorType)
            {
                case BoolOperatorTypes.Reset:
                    sb.Append("Reset");
                    break;
                case BoolOperatorTypes.Toggle:
                    sb.Append("Toggle");
                    break;
                default:
                    sb.Append("BoolSet");
                    break;
            }

            // Produces, for example, "Toggle(target);\n", using the same names that
            // UpdateSelectedOperatorNameFromNode recognizes.
            sb.Append($"({destinationScript});\n");

            return sb.ToString();
        }

        protected override Interface.Models.ScreenDesign.TOA.IToken CloneInternal()
        {
            return new BoolAssignmentOperatorToken(this.ParentNode, this.GetCloneDictionary());
        }

        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            // These type strings must match the cases in the dictionary constructor, or the
            // operation will load back as Set.
            var type = "BoolSet";
            switch (this.SelectedOperatorType)
            {
                case BoolOperatorTypes.Reset:
                    type = "BoolReset";
                    break;
                case BoolOperatorTypes.Toggle:
                    type = "BoolToggle";
                    break;
                default:
                    break;
            }

            dictionary.Add("Type", type);

            var tokenNodeDestination = ParentNode.Children.Count > 0
                ? ParentNode.Children[0].ToTokenNode()
                : null;

            if (tokenNodeDestination?.Token != null)
            {
                dictionary.Add(
                    "Destination",
                    tokenNodeDestination.Token as AbstractToken == null
                        ? tokenNodeDestination.Token.GetSaveDictionary()
                        : (tokenNodeDestination.Token as AbstractToken).GetCloneDictionary(needValidationID));
            }
        }

        protected override void ValidateInternal(ref IList<ErrorIdentifier> errors)
        {
            base.ValidateInternal(ref errors);

            if (ValidateChildConnected(ParentNode.Children.Count > 0 ? ParentNode.Children[0].ToTokenNode() : null, ref errors) &&
                TOAHelper.ValidateObjectProperty(ParentNode.Children[0].ToTokenNode(), ref errors))
            {
                // Write access is checked only after the target is known to be boolean, so only
                // one error is reported at a time.
                if (TOAHelper.ValidateType(ParentNode.Children[0].ToTokenNode(), ref errors, BoolAssignmentOperatorToken.ValidTypeList, BuildType.Bool) == true)
                {
                    // check to variable token have write or read-write rights. if not write, output error message.
                    TOAHelper.ValidateReadWriteProperty(ParentNode.Children[0].ToTokenNode().Token, ref errors);
                }
            }
        }

        /// <summary>
        /// Reads the called function's name from the first child; unknown names and an empty child
        /// list leave the current operation unchanged.
        /// </summary>
        private void UpdateSelectedOperatorNameFromNode(Interface.Models.ScreenDesign.Expression.ScriptNode node)
        {
            if (node.Children.Count < 1)
            {
                return;
            }

            string strName = node.Children[0].As<ScriptNode>().ToString();

            switch (strName)
            {
                case "BoolSet":
                    this.SelectedOperatorType = BoolOperatorTypes.Set;
                    break;
                case "Toggle":
                    this.SelectedOperatorType = BoolOperatorTypes.Toggle;
                    break;
                case "Reset":
                    this.SelectedOperatorType = BoolOperatorTypes.Reset;
                    break;
            }
        }
    }
}
