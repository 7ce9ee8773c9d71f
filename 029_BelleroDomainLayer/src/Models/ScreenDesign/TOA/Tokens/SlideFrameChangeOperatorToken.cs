/*
 * Token for changing the frame of a slide content display, built either from a parsed script
 * statement or from a saved dictionary; both constructors end by setting Type to
 * ChangeSlideFrameOperator. The script path reads the target name and operation from the arguments
 * of the statement's first child, while the dictionary path reads only the "Operation" string.
 * Objects offers the descendants of the root object whose target type is "SlideContentDisplay",
 * and CreateDefault picks the first of them with Next. ToScript writes the call back as script
 * text, and GetSaveDictionaryInternal stores the type tag and operation name for reloading.
 */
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
    using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Statements;
    using Bellero.SharedInterfaces.Extensions;
    using Bellero.SharedInterfaces.Interfaces;

    public class SlideFrameChangeOperatorToken : ScreenObjectSelectActionToken
    {
        private SlideFrameOperations selectedOperation;

        public SlideFrameChangeOperatorToken(TokenNode parentNode, ScriptNode node)
            : base(parentNode, node)
        {
            // Only expression statements are accepted; any other node type throws before any
            // property is read.
            if ((node is ExpressionStatementNode) == false)
            {
                throw new ArgumentException("node");
            }

            // A statement without children leaves the target name and the operation at their
            // defaults.
            if (node.Children.Count > 0)
            {
                var methodNode = node.Children.First().As<ScriptNode>();
                this.UpdatePropertiesFromNode(methodNode);
            }

            this.Type = TokenTypes.ChangeSlideFrameOperator;
        }

        public SlideFrameChangeOperatorToken(TokenNode parentNode, IDictionary<string, object> data, IPropertyObject root)
            : base(parentNode, data, root)
        {
            // The initial value only satisfies the out parameter. A non-string "Operation" entry
            // is ignored and leaves the enum at its default.
            object value = string.Empty;
            if (data.TryGetValue("Operation", out value))
            {
                var asString = value as string;
                if (asString != null)
                {
                    this.UpdateSelectedOperation(asString);
                }
            }

            this.Type = TokenTypes.ChangeSlideFrameOperator;
        }

        public override bool IsLocalOnly
        {
            get
            {
                return true;
            }
        }

        public override IEnumerable<IPropertyObject> Objects
        {
            get
            {
                // If rootObject is null, or DescendantsAndSelf returns null, an empty read-only
                // list is returned instead of null, so callers can enumerate without checks.
                return this.rootObject?.DescendantsAndSelf()?.Where(this.CheckType) ?? new List<IPropertyObject>().AsReadOnly();
            }
        }

        /// <summary>
        /// Gets or sets the SelectedOperation
        /// </summary>
        public SlideFrameOperations SelectedOperation
        {
            get
            {
                return this.selectedOperation;
            }

            set
            {
                this.SetProperty(ref this.selectedOperation, value);
            }
        }

        public static IToken CreateDefault(TokenNode parentNode, IPropertyObject root)
        {
            var data = new Dictionary<string, object>();
            var result = new SlideFrameChangeOperatorToken(parentNode, data, root);
            // Objects can be empty, so SelectedObjectName may end up null; ToScript then writes an
            // empty name, giving "SlideFrame(, Next);\n".
            result.SelectedObjectName = result.Objects?.FirstOrDefault()?.Name;
            result.SelectedOperation = SlideFrameOperations.Next;
            return result;
        }

        public override string ToScript()
        {
            var builder = new StringBuilder();
            // Example: target "Slider1" with Previous yields "SlideFrame(Slider1, Previous);\n",
            // because the enum is appended by its member name.
            builder.Append("SlideFrame");
            builder.Append("(");
            builder.Append(this.SelectedObjectName);
            builder.Append(", ");
            builder.Append(this.SelectedOperation);
            builder.Append(");\n");
            return builder.ToString();
        }

        protected override IToken CloneInternal()
        {
            this.UnsubscribeEvents();

            // The clone is rebuilt through the dictionary constructor, so it reads "Operation"
            // back and shares this token's parent node and root object.
            var dt = this.GetCloneDictionary(false);
            return new SlideFrameChangeOperatorToken(this.ParentNode, dt, this.rootObject);
        }

        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            base.GetSaveDictionaryInternal(dictionary, needValidationID);
            dictionary.Add("Type", "SlideFrameChange");
            // Any value other than Previous is saved as "Next", matching UpdateSelectedOperation
            // on load, so a save and reload round trip yields only Next or Previous.
            dictionary.Add("Operation", GetSelectedOperationString(this.SelectedOperation));
        }

        private static string GetSelectedOperationString(SlideFrameOperations operation)
        {
            if (operation == SlideFrameOperations.Next)
            {
                return "Next";
            }
            else if (operation == SlideFrameOperations.Previous)
            {
                return "Previous";
            }

            return "Next";
        }

        private bool CheckType(IPropertyObject target)
        {
            // The comparison is ordinal, so the target type must match "SlideContentDisplay"
            // exactly, including case.
            return string.Equals(TOAHelper.GetBlocklyTargetObjectType(target.GetSettings()), "SlideContentDisplay", StringComparison.Ordinal);
        }

        private void UpdatePropertiesFromNode(ScriptNode node)
        {
            // The method node's second child is expected to hold the argument list; a node with
            // fewer children leaves both properties unchanged.
            if (node.Children.Count < 2)
            {
                return;
            }

            var mtdChildNode = node.Children[1].As<ScriptNode>();
            // The first argument's text is the object name. If no object under the root has
            // exactly that name, SelectedObjectName becomes null.
            var sliderName = mtdChildNode.Children?.OfType<ScriptNode>().FirstOrDefault()?.ToString() ?? string.Empty;
            this.SelectedObjectName = this.rootObject?.DescendantsAndSelf()?.FirstOrDefault(x => string.Equals(x.Name, sliderName, StringComparison.Ordinal))?.Name;

            // An argument list with fewer than two entries falls back to "0".
            var operatorValue = mtdChildNode.Children?.OfType<ScriptNode>().ElementAtOrDefault(1)?.ToString() ?? "0";
            // Enum.TryParse accepts member names and numeric text, so the "0" fallback sets the
            // underlying value 0. Text that fails to parse keeps the previous operation.
            if (Enum.TryParse(operatorValue, out SlideFrameOperations result))
            {
                this.SelectedOperation = result;
            }
        }

        private void UpdateSelectedOperation(string operation)
        {
            // Matching is case-sensitive: "Next" and "Previous" map directly, and any other
            // string, such as "next", falls back to Next.
            switch (operation)
            {
                case "Next":
                    this.SelectedOperation = SlideFrameOperations.Next;
                    break;
                case "Previous":
                    this.SelectedOperation = SlideFrameOperations.Previous;
                    break;
                default:
                    this.SelectedOperation = SlideFrameOperations.Next;
                    break;
            }
        }
    }
}
