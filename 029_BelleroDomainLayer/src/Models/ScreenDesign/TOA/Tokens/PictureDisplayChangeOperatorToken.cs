namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    using Bellero.DomainLayer.Helpers.Extensions;
    using Bellero.DomainLayer.Helpers.ScreenDesign;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
    using Bellero.SharedInterfaces.Extensions;
    using Bellero.SharedInterfaces.Interfaces;

    /// <summary>
    /// Responsible to build Picture Display Change token.
    /// </summary>
    public class PictureDisplayChangeOperatorToken : ScreenObjectSelectActionToken
    {
        #region Fields

        private PictureDisplayOperations selectedOperation;

        #endregion

        #region Constructor/s

        /// <summary>
        /// Initializes a new instance of the <see cref="PictureDisplayChangeOperatorToken"/> class
        /// from script node.
        /// </summary>
        /// <param name="parentNode">
        /// The parent node.
        /// </param>
        /// <param name="node">
        /// The node.
        /// </param>
        public PictureDisplayChangeOperatorToken(TokenNode parentNode, ScriptNode node)
            : base(parentNode, node)
        {
            // Only an expression statement such as "PictureDisplay(name, Next);" is accepted here.
            if (!(node is Expressions.Statements.ExpressionStatementNode))
            {
                throw new ArgumentException("node");
            }

            if (node.Children.Count > 0)
            {
                var primaryExpressionNodes = node.Children.First().As<ScriptNode>();
                // Reads the picture display name and the operation from the call's argument list.
                this.UpdatePropertiesFromNode(primaryExpressionNodes);
            }

            this.Type = TokenTypes.ChangePictureDisplayOperator;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PictureDisplayChangeOperatorToken"/> class.
        /// </summary>
        /// <param name="parentNode">
        /// The parent node.
        /// </param>
        /// <param name="data">
        /// The data.
        /// </param>
        /// <param name="root">
        /// The root.
        /// </param>
        public PictureDisplayChangeOperatorToken(TokenNode parentNode, IDictionary<string, object> data, IPropertyObject root)
            : base(parentNode, data, root)
        {
            object operationValue;

            // A missing or non-string "Operation" entry leaves SelectedOperation at the enum
            // default.
            if (data.TryGetValue("Operation", out operationValue))
            {
                var operation = operationValue as string;
                if (operation != null)
                {
                    this.UpdateSelectedOperation(operation);
                }
            }

            this.Type = TokenTypes.ChangePictureDisplayOperator;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets a value indicating whether this instance is local only. Means the token can be placed
        /// in only in local event blockly.
        /// </summary>
        public override bool IsLocalOnly
        {
            get
            {
                // Always true, so this block is allowed only in local event logic.
                return true;
            }
        }

        /// <summary>
        /// Gets the objects.
        /// </summary>
        public override IEnumerable<IPropertyObject> Objects
        {
            get
            {
                // Lists only descendants of the root whose settings mark them as picture displays;
                // with no root an empty read-only list is returned, never null.
                return this.rootObject?.DescendantsAndSelf()?.Where(
                    x => 
                    string.Equals(
                        TOAHelper.GetBlocklyTargetObjectType(x.GetSettings()), "PictureDisplay", StringComparison.Ordinal)) 
                       ?? new List<IPropertyObject>().AsReadOnly();
            }
        }

        /// <summary>
        /// Gets or sets the selected operation.
        /// </summary>
        public PictureDisplayOperations SelectedOperation
        {
            get
            {
                return this.selectedOperation;
            }

            set
            {
                this.SetProperty(ref this.selectedOperation, value, "SelectedOperation");
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Creates default Picture Display Change token.
        /// </summary>
        /// <param name="parentNode">
        /// The parent node.
        /// </param>
        /// <param name="root">
        /// The root.
        /// </param>
        /// <returns>
        /// The <see cref="IToken"/>.
        /// </returns>
        public static IToken CreateDefault(TokenNode parentNode, IPropertyObject root)
        {
            var parameters = new Dictionary<string, object>();
            var token = new PictureDisplayChangeOperatorToken(parentNode, parameters, root);
            // Picks the first picture display found; with none the name stays null, and ToScript
            // then writes an empty first argument.
            token.SelectedObjectName = token.Objects?.FirstOrDefault()?.Name;
            token.SelectedOperation = PictureDisplayOperations.Next;

            return token;
        }

        /// <summary>
        /// The to script.
        /// </summary>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public override string ToScript()
        {
            var builder = new StringBuilder();

            builder.Append("PictureDisplay");
            builder.Append("(");
            builder.Append(this.SelectedObjectName);
            builder.Append(", ");
            // The enum name is written as-is (e.g. "NextPicture"), which is the form
            // UpdatePropertiesFromNode parses back, unlike the "Next"/"Previous" words used in the
            // save dictionary.
            builder.Append(this.SelectedOperation);
            builder.Append(");\n");

            return builder.ToString();
        }

        /// <summary>
        /// Clones the picture display change token.
        /// </summary>
        /// <returns>
        /// The <see cref="IToken"/>.
        /// </returns>
        protected override IToken CloneInternal()
        {
            // Event subscriptions are dropped before the copy is built from the save dictionary
            // and the same root.
            this.UnsubscribeEvents();
            return new PictureDisplayChangeOperatorToken(this.ParentNode, this.GetCloneDictionary(false), this.rootObject);
        }

        /// <summary>
        /// Returns the save dictionary. Based on the property values this dictionary is stored in the
        /// Blockly Xml.
        /// </summary>
        /// <param name="dictionary">
        /// The dictionary.
        /// </param>
        /// <param name="needValidationID">
        /// The need Validation ID.
        /// </param>
        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            base.GetSaveDictionaryInternal(dictionary, needValidationID);

            dictionary.Add("Type", "PictureDisplayChange");
            // Saves the short words "Next"/"Previous"; any other enum value is saved as "Next".
            dictionary.Add("Operation", GetSelectedOperationString(this.SelectedOperation));
        }

        private static string GetSelectedOperationString(PictureDisplayOperations operation)
        {
            switch (operation)
            {
                case PictureDisplayOperations.Next:
                    return "Next";
                case PictureDisplayOperations.Previous:
                    return "Previous";
                default:
                    return "Next";
            }
        }

        private void UpdatePropertiesFromNode(ScriptNode node)
        {
            // Needs both the call name (child 0) and the argument list (child 1); otherwise
            // nothing is changed.
            if (node.Children.Count < 2)
            {
                return;
            }

            var args = node.Children[1].As<ScriptNode>();

            var picName = args.Children?.OfType<ScriptNode>()?.FirstOrDefault()?.ToString() ?? string.Empty;

            // The name is kept only if an object with exactly that name (ordinal) exists under the
            // root; otherwise SelectedObjectName becomes null.
            this.SelectedObjectName =
                this.rootObject?.DescendantsAndSelf()?.FirstOrDefault(x => string.Equals(x.Name, picName, StringComparison.Ordinal))?.Name;

            // A missing second argument falls back to "0", which parses as the enum's zero value.
            string operationName = args.Children?.OfType<ScriptNode>()?.ElementAtOrDefault(1)?.ToString() ?? "0";

            PictureDisplayOperations value;
            // A text that does not parse leaves the current operation unchanged.
            if (PictureDisplayOperations.TryParse(operationName, out value))
            {
                this.SelectedOperation = value;
            }
        }

        private void UpdateSelectedOperation(string operation)
        {
            switch (operation)
            {
                // Any string other than "Previous", including unknown ones, selects NextPicture.
                case "Previous":
                    this.SelectedOperation = PictureDisplayOperations.Previous;
                    break;
                case "Next":
                default:
                    this.SelectedOperation = PictureDisplayOperations.Next;
                    break;
            }
        }
        #endregion
    }
}
