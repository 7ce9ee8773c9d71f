/*
 * Builds a data logging action token from either a parsed script statement or a saved dictionary,
 * and turns it back into a script call of the form DataLogging(name, operation);. Both
 * constructors turn on binding support, then let a non-empty source name from the binding replace
 * the selected object name. The statement path reads the object name and operation from the
 * arguments of the statement's first child, while the dictionary path always sets the operation to
 * RecordLogging.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Statements;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    public sealed class DataLoggingOperatorToken : LoggingGroupSelectActionToken
    {
        private DataLoggingOperations selectedOperation;

        public DataLoggingOperatorToken(ITargetService service, TokenNode parentNode, ScriptNode node)
            : base(service, parentNode, node)
        {
            this.IsBindingSupport = true;
            // Only expression statements are accepted, and any other node throws ArgumentException
            // before properties are read from it.
            if (!(node is ExpressionStatementNode))
            {
                throw new System.ArgumentException("node");
            }

            var actionNode = node.Children.Count > 0 ? node.Children.First().As<ScriptNode>() : null;
            if (actionNode != null)
            {
                this.UpdatePropertiesFromNode(actionNode);
            }

            this.Type = TokenTypes.DataLoggingOperator;
            var sourceName = this.GetSourceNameFromBinding();
            if (!string.IsNullOrEmpty(sourceName))
            {
                this.SelectedObjectName = sourceName;
            }
        }

        public DataLoggingOperatorToken(ITargetService service, TokenNode parentNode, IDictionary<string, object> data, IPropertyObject rootObject)
            : base(service, parentNode, data, rootObject)
        {
            this.IsBindingSupport = true;
            // The operation is not read from data, so every token built this way, clones included,
            // starts with RecordLogging.
            this.SelectedOperation = DataLoggingOperations.RecordLogging;
            this.Type = TokenTypes.DataLoggingOperator;
            var sourceName = this.GetSourceNameFromBinding();
            if (!string.IsNullOrEmpty(sourceName))
            {
                this.SelectedObjectName = sourceName;
            }
        }

        public DataLoggingOperations SelectedOperation
        {
            get
            {
                return this.selectedOperation;
            }

            set
            {
                this.SetProperty(ref selectedOperation, value);
            }
        }

        public static IToken CreateDefault(ITargetService service, TokenNode parentNode, IPropertyObject rootObject)
        {
            var defaultTokenValue = new DataLoggingOperatorToken(service, parentNode, new Dictionary<string, object>(), rootObject);
            // Picks the first available object, or null when Objects is null or empty.
            defaultTokenValue.SelectedObjectName = defaultTokenValue.Objects?.FirstOrDefault()?.Name;
            defaultTokenValue.SelectedOperation = DataLoggingOperations.RecordLogging;
            return defaultTokenValue;
        }
        
        /// <summary>
        /// Example: object Group1 with RecordLogging gives "DataLogging(Group1, RecordLogging);"
        /// and a newline, while a null name leaves the first argument empty.
        /// </summary>
        public override string ToScript()
        {
            var builder = new StringBuilder();
            builder.Append("DataLogging");
            builder.Append("(");
            builder.Append(this.SelectedObjectName ?? string.Empty);
            builder.Append(", ");
            builder.Append(this.SelectedOperation);
            builder.Append(")");
            builder.Append(";\n");
            return builder.ToString();
        }

        protected override IToken CloneInternal()
        {
            // Events on this instance are unsubscribed before the copy is built from its clone
            // dictionary.
            this.UnsubscribeEvents();
            return new DataLoggingOperatorToken(this.Service, this.ParentNode, this.GetCloneDictionary(false), this.rootObject);
        }

        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            base.GetSaveDictionaryInternal(dictionary, needValidationID);
            // The type tag DataLogging is added after the base entries.
            dictionary.Add("Type", "DataLogging");
        }

        private void UpdatePropertiesFromNode(ScriptNode node)
        {
            // The call node needs at least two children, the second holding the arguments, and
            // otherwise the name and operation keep their current values.
            if (node.Children.Count < 2)
            {
                return;
            }

            var valueNode = node.Children.ElementAt(1).As<ScriptNode>();
            this.SelectedObjectName = valueNode.Children?.OfType<ScriptNode>().FirstOrDefault()?.ToString() ?? string.Empty;
            // A missing second argument becomes "0", which Enum.TryParse reads as the numeric
            // value zero, while text that does not parse leaves SelectedOperation unchanged.
            var selectedOperationValue = valueNode.Children?.OfType<ScriptNode>().ElementAtOrDefault(1)?.ToString() ?? "0";

            DataLoggingOperations selectedOperation;
            if (Enum.TryParse(selectedOperationValue, out selectedOperation))
            {
                this.SelectedOperation = selectedOperation;
            }
        }
    }
}
