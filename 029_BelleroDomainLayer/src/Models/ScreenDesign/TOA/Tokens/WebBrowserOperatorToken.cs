/*
 * Turns a web browser action, such as Forward or Refresh on a named browser object of the screen,
 * into a script statement like "WebBrowser.Refresh(Browser1);". The token is built from a parsed
 * expression statement or from a saved dictionary, and in both cases it keeps the chosen operation
 * and the selected object name. Candidate objects are the descendants of the root whose Blockly
 * target type is "WebBrowser". The operation is saved by its name, and that name is parsed back
 * when the token is restored, falling back to Forward.
 */
namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using Interface;
    using Interface.Models.ScreenDesign;
    using Interface.Models.ScreenDesign.Expression;
    using Interface.Models.ScreenDesign.TOA;
    using Expressions.Statements;
    using Helpers;
    using Helpers.Extensions;
    using Helpers.ScreenDesign;
    using SharedInterfaces.Extensions;
    using SharedInterfaces.Interfaces;

    public class WebBrowserOperatorToken : ScreenObjectSelectActionToken
    {
        private WebBrowserOperationType selectedOperation;

        /// <summary>
        /// Only expression statements are accepted. The base constructor has already set the root
        /// from the node, and UpdatePropertiesFromNode needs that root to resolve the target name.
        /// </summary>
        public WebBrowserOperatorToken(TokenNode parentNode, ScriptNode node)
            : base(parentNode, node)
        {
            if (!(node is ExpressionStatementNode))
            {
                throw new ArgumentException("node");
            }

            this.UpdatePropertiesFromNode(node);

            this.Type = TokenTypes.WebBrowser;
        }

        public WebBrowserOperatorToken(TokenNode parentNode, IDictionary<string, object> data, IPropertyObject root)
            : base(parentNode, data, root)
        {
            // A missing or unknown operation name leaves the token at Forward.
            string operation = data?.GetString("Operation");
            this.UpdateSelectedOperation(operation);

            this.Type = TokenTypes.WebBrowser;
        }

        public override bool IsLocalOnly => true;

        /// <summary>
        /// An empty read-only list is returned when there is no root.
        /// </summary>
        public override IEnumerable<IPropertyObject> Objects =>
            this.rootObject?.DescendantsAndSelf()
                ?.Where(x => string.Equals(TOAHelper.GetBlocklyTargetObjectType(x.GetSettings()), "WebBrowser", StringComparison.Ordinal))
                ?? new ReadOnlyCollection<IPropertyObject>(new List<IPropertyObject>());

        public WebBrowserOperationType SelectedOperation
        {
            get { return this.selectedOperation; }
            set { this.SetProperty(ref this.selectedOperation, value); }
        }

        public static IToken CreateDefault(TokenNode parentNode, IPropertyObject root)
        {
            var dict = new Dictionary<string, object>();
            var webBrowserToken = new WebBrowserOperatorToken(parentNode, dict, root);
            // Selects the first web browser object, or null when the screen has none.
            webBrowserToken.SelectedObjectName = webBrowserToken.Objects?.FirstOrDefault()?.Name;
            webBrowserToken.SelectedOperation = WebBrowserOperationType.Forward;
            return webBrowserToken;
        }

        public override string ToScript()
        {
            var type = WebBrowserTypeToString(this.selectedOperation);
            return FormattableString.Invariant(
                $"{"WebBrowser"}.{type}({this.SelectedObjectName});\n");
        }

        protected override IToken CloneInternal()
        {
            // This instance stops receiving events before the clone is created.
            this.UnsubscribeEvents();
            return new WebBrowserOperatorToken(this.ParentNode, this.GetCloneDictionary(false), this.rootObject);
        }

        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            base.GetSaveDictionaryInternal(dictionary, needValidationID);
            dictionary.Add("Type", "WebBrowser");
            // Saved as the enum name, which UpdateSelectedOperation parses back when the token is
            // loaded.
            dictionary.Add("Operation", WebBrowserTypeToString(this.selectedOperation));
        }

        private void UpdatePropertiesFromNode(ScriptNode node)
        {
            if (node.Children.Count < 1)
            {
                return;
            }

            // The operation is read from the last child three levels below the first child. Text
            // that does not parse keeps the current value.
            if (Enum.TryParse(node.Children.First().Children.First().Children.First().Children.Last().ToString(), out WebBrowserOperationType type))
            {
                this.SelectedOperation = type;
            }

            var functionChildren = node.Children.First().Children;
            var functionTarget = functionChildren.Count > 1 ? functionChildren[1]?.ToString() : string.Empty;

            if (!string.IsNullOrEmpty(functionTarget))
            {
                // The name is kept only when a descendant of the root has exactly that name;
                // otherwise SelectedObjectName becomes null.
                this.SelectedObjectName = this.rootObject?.DescendantsAndSelf()?.FirstOrDefault(x => string.Equals(x.Name, functionTarget, StringComparison.Ordinal))?.Name;
            }
        }

        private void UpdateSelectedOperation(string operation)
        {
            if (Enum.TryParse(operation, out WebBrowserOperationType op))
            {
                this.SelectedOperation = op;
            }
            else
            {
                this.SelectedOperation = WebBrowserOperationType.Forward;
            }
        }

        /// <summary>
        /// Each listed case returns its enum name; any other value throws ArgumentException, which
        /// means ToScript and saving would throw too.
        /// </summary>
        private string WebBrowserTypeToString(WebBrowserOperationType type)
        {
            switch (type)
            {
                case WebBrowserOperationType.Forward:
                    return "Forward";
                case WebBrowserOperationType.Back:
                    return "Back";
                case WebBrowserOperationType.Refresh:
                    return "Refresh";
                case WebBrowserOperationType.Home:
                    return "Home";
                case WebBrowserOperationType.StopLoading:
                    return "StopLoading";
                default:
                    throw new ArgumentException(nameof(type));
            }
        }
    }
}
