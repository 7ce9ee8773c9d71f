/*
 * Represents an ExportLogData action that selects a logging group by name and carries two flags,
 * IsLatest and EnableAppend. State comes from parsing an expression statement's arguments, from a
 * saved dictionary, or from CreateDefault. In both constructors, a non-empty source name from
 * GetSourceNameFromBinding replaces the selected name. ToScript writes the name and both flags,
 * and the save dictionary stores the flags under the same keys that the dictionary constructor
 * reads back.
 */
namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using Interface.Models.ScreenDesign.Expression;
    using Interface.Models.ScreenDesign.TOA;
    using Interface.Services;
    using Models.ScreenDesign.Expressions.Statements;
    using SharedInterfaces.Interfaces;

    public sealed class ExportLogDataOperatorToken : LoggingGroupSelectActionToken
    {
        /// <summary>
        /// Backing fields for the two flags; they stay false unless parsing, the dictionary or a
        /// setter changes them.
        /// </summary>
        private bool enableAppend;
        private bool isLatest;

        public ExportLogDataOperatorToken(Interface.Services.ITargetService service, Interface.Models.ScreenDesign.TOA.TokenNode parentNode, ScriptNode node)
            : base(service, parentNode, node)
        {
            IsBindingSupport = true;

            // A non-expression node throws; an expression statement with no children leaves the
            // name and both flags at their defaults.
            if (node is ExpressionStatementNode actionNode)
            {
                if (actionNode.Children.Count > 0)
                {
                    var firstChild = actionNode.Children.First().As<ScriptNode>();
                    this.UpdatePropertiesFromNode(firstChild);//// Child 1
                }
            }
            else
            {
                throw new ArgumentException(nameof(node));
            }

            this.Type = Interface.TokenTypes.ExportDataLoggingOperator;

            // Runs after parsing, so a non-empty name from the binding overrides the name taken
            // from the script.
            var sourceName = this.GetSourceNameFromBinding();
            if (!string.IsNullOrEmpty(sourceName))
            {
                this.SelectedObjectName = sourceName;
            }
        }

        public ExportLogDataOperatorToken(Interface.Services.ITargetService service, Interface.Models.ScreenDesign.TOA.TokenNode parentNode, IDictionary<string, object> data, IPropertyObject rootObject)
            : base(service, parentNode, data, rootObject)
        {
            this.IsBindingSupport = true;
            object value = string.Empty;

            // Each value is parsed from its string form, so both a stored bool and the text "true"
            // are accepted; a missing key or an unparsable value leaves the flag false.
            if (data.TryGetValue("IsLatest", out value))
            {
                if (bool.TryParse(value?.ToString(), out var latestValue))
                {
                    this.IsLatest = latestValue;
                }
            }

            if (data.TryGetValue("EnableAppend", out value))
            {
                if (bool.TryParse(value?.ToString(), out var appendValue))
                {
                    this.EnableAppend = appendValue;
                }
            }

            this.Type = Interface.TokenTypes.ExportDataLoggingOperator;

            var sourceName = this.GetSourceNameFromBinding();
            if (!string.IsNullOrEmpty(sourceName))
            {
                this.SelectedObjectName = sourceName;
            }
        }

        public bool EnableAppend
        {
            get
            {
                return this.enableAppend;
            }

            set
            {
                this.SetProperty(ref this.enableAppend, value);
            }
        }

        public bool IsLatest
        {
            get
            {
                return this.isLatest;
            }

            set
            {
                this.SetProperty(ref this.isLatest, value);
            }
        }

        public static Interface.Models.ScreenDesign.TOA.IToken CreateDefault(Interface.Services.ITargetService service, TokenNode parentNode, IPropertyObject rootObject)
        {
            var rt = new ExportLogDataOperatorToken(service, parentNode, new Dictionary<string, object>(), rootObject);
            // First candidate from Objects, or null when there is none or Objects is null; both
            // flags are then set back to false.
            rt.SelectedObjectName = rt.Objects?.FirstOrDefault()?.Name;
            rt.IsLatest = false;
            rt.EnableAppend = false;
            return rt;
        }

        public override string ToScript()
        {
            var sb = new StringBuilder();
            sb.Append("ExportLogData");
            sb.Append("(");
            // Example: SelectedObjectName "Log1", IsLatest true, EnableAppend false gives
            // "ExportLogData(Log1, True, False);\n", since bool formats as "True" or "False"; a
            // null name is written as empty.
            sb.Append(this.SelectedObjectName ?? string.Empty);
            sb.Append(", ");
            sb.Append(this.IsLatest);
            sb.Append(", ");
            sb.Append(this.EnableAppend);
            sb.Append(");\n");
            return sb.ToString();
        }

        protected override Interface.Models.ScreenDesign.TOA.IToken CloneInternal()
        {
            // UnsubscribeEvents runs on this instance before the copy is built from
            // GetCloneDictionary(false) with the same service, ParentNode and rootObject.
            this.UnsubscribeEvents();
            return new ExportLogDataOperatorToken(this.Service, this.ParentNode, this.GetCloneDictionary(false), this.rootObject);
        }

        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            base.GetSaveDictionaryInternal(dictionary, needValidationID);
            // If the dictionary is a Dictionary, these Add calls throw when the base call has
            // already written any of these keys.
            dictionary.Add("Type", "ExportLogData");
            dictionary.Add("IsLatest", this.IsLatest);
            dictionary.Add("EnableAppend", this.EnableAppend);
        }

        private void UpdatePropertiesFromNode(ScriptNode node)
        {
            // Fewer than two children means there is no argument list, so the name and flags keep
            // their current values.
            if (node.Children.Count < 2)
            {
                return;
            }

            var childConditionNode = node.Children[1].As<ScriptNode>();//// Child 2

            // The first argument is taken as the group name without any lookup against an object
            // tree, so any text, including empty, is kept as is.
            var dataTableName = childConditionNode?.Children?.OfType<ScriptNode>()?.FirstOrDefault()?.ToString();
            if (dataTableName == null)
            {
                dataTableName = string.Empty;
            }

            this.SelectedObjectName = dataTableName;

            // When fewer than two or three arguments are present, the missing flags fall back
            // to "false".
            var isLatest = childConditionNode?.Children?.OfType<ScriptNode>()?.ElementAtOrDefault(1)?.ToString();
            if (isLatest == null)
            {
                isLatest = "false";
            }

            // bool.TryParse ignores case, so the "True" or "False" that ToScript writes parses
            // back; an argument that is not a boolean literal leaves IsLatest unchanged.
            if (bool.TryParse(isLatest, out var latestValue))
            {
                this.IsLatest = latestValue;
            }

            // The third argument is EnableAppend and is handled the same way as IsLatest.
            var enableAppend = childConditionNode?.Children?.OfType<ScriptNode>()?.ElementAtOrDefault(2)?.ToString();
            if (enableAppend == null)
            {
                enableAppend = "false";
            }

            if (bool.TryParse(enableAppend, out var appendValue))
            {
                this.EnableAppend = appendValue;
            }
        }
    }
}
