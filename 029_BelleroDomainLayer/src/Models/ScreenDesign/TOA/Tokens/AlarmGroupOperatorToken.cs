/*
 * Represents an alarm-group action (acknowledge, delete, reset or hide-flag change) as an editable
 * token that can be built from two sources and written back out in two forms. One constructor
 * parses an expression-statement script node. The other restores from a saved key/value
 * dictionary, and cloning also goes through that dictionary constructor. ToScript turns the
 * selected condition and group name back into script text, and GetSaveDictionaryInternal writes
 * the same state under the keys the dictionary constructor reads. In both constructors, a
 * non-empty name from the binding replaces the group name found in the data.
 */
namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Statements;
    using Bellero.SharedInterfaces.Interfaces;

    public sealed class AlarmGroupOperatorToken : AlarmGroupSelectActionToken
    {
        private AlarmConditionTypes currentCondition;
        private AlarmSetHideFlagType currentSetHideFlag;

        public AlarmGroupOperatorToken(ITargetService service, TokenNode parentNode, ScriptNode node) : base(service, parentNode, node)
        {
            IsBindingSupport = true;
            IsSupportAllGroups = true;
            IsSupportSystemErrorGroup = true;

            if (!(node is ExpressionStatementNode))
            {
                // Only expression statements are accepted; any other node is rejected before its
                // children are read.
                throw new ArgumentException(nameof(node));
            }

            // The statement's first child is taken as the call: its child 0 holds the method text
            // and its child 1 holds the argument list, and First() throws when the statement has
            // no children.
            var operatorNode = node.Children.First().As<ScriptNode>();
            var operatorScript = operatorNode.Children[0].As<ScriptNode>().ToString();

            // Any method text not listed here, including "AlarmGroup.Ack", becomes Acknowledge,
            // which ToScript writes back as "Ack(".
            switch (operatorScript)
            {
                case "AlarmGroup.Delete":
                    this.SelectedCondition = AlarmConditionTypes.Delete;
                    break;

                case "AlarmGroup.DeleteHiddenLog":
                    this.SelectedCondition = AlarmConditionTypes.DeleteHiddenLog;
                    break;

                case "AlarmGroup.ResetCounter":
                    this.SelectedCondition = AlarmConditionTypes.ResetCounter;
                    break;

                case "AlarmGroup.ResetHideFlag":
                    this.SelectedCondition = AlarmConditionTypes.ResetHideFlag;
                    break;

                case "AlarmGroup.SetHideFlag":
                    this.SelectedCondition = AlarmConditionTypes.SetHideFlag;
                    break;

                default:
                    this.SelectedCondition = AlarmConditionTypes.Acknowledge;
                    break;
            }

            var operandNode = operatorNode.Children[1].As<ScriptNode>();
            // The first script-node argument is the group name; with no arguments, the name is the
            // empty string rather than null.
            this.SelectedObjectName = operandNode.Children?.OfType<ScriptNode>()?.FirstOrDefault()?.ToString() ?? string.Empty;

            if (this.SelectedCondition == AlarmConditionTypes.SetHideFlag)
            {
                // When SetHideFlag was given only one argument, the "0" fallback applies.
                var hideFlagValue = operandNode.Children?.OfType<ScriptNode>()?.ElementAtOrDefault(1)?.ToString() ?? "0";
                int hideFlag;
                // When the argument is not numeric, the hide flag keeps its default; for example,
                // "2" is cast to (AlarmSetHideFlagType)2 with no range check.
                if (int.TryParse(hideFlagValue, out hideFlag))
                {
                    this.SelectedSetHideFlagType = (AlarmSetHideFlagType)hideFlag;
                }
            }

            this.Type = TokenTypes.AlarmGroupOperator;

            // Check operand node for bindable data.
            var operandValue = this.GetSourceNameFromBinding();
            // An empty binding result keeps the name parsed from the script.
            if (!string.IsNullOrEmpty(operandValue))
            {
                this.SelectedObjectName = operandValue;
            }
        }

        public AlarmGroupOperatorToken(ITargetService service, TokenNode parentNode, IDictionary<string, object> data, IPropertyObject rootObject) : base(service, parentNode, data, rootObject)
        {
            this.IsBindingSupport = true;
            this.IsSupportAllGroups = true;
            this.IsSupportSystemErrorGroup = true;
            // Numbers are read as long, matching what GetSaveDictionaryInternal stores, then
            // narrowed through int to the enum; a missing key keeps the enum default.
            if (data.TryGetValue<long>("Condition", out var condition))
            {
                this.SelectedCondition = (AlarmConditionTypes)(int)condition;
            }

            if (data.TryGetValue<long>("SetHideFlag", out var setHideFlag))
            {
                this.SelectedSetHideFlagType = (AlarmSetHideFlagType)(int)setHideFlag;
            }

            this.Type = TokenTypes.AlarmGroupOperator;

            var operandValue = this.GetSourceNameFromBinding();
            if (!string.IsNullOrEmpty(operandValue))
            {
                this.SelectedObjectName = operandValue;
            }
        }

        /// <summary>
        /// Lists every enum member in the order Enum.GetValues returns them, for use as selectable
        /// choices.
        /// </summary>
        public static IEnumerable<AlarmConditionTypes> Conditions => GetEnumValues<AlarmConditionTypes>();

        public static IEnumerable<AlarmSetHideFlagType> SetHideFlags => GetEnumValues<AlarmSetHideFlagType>();

        public AlarmConditionTypes SelectedCondition
        {
            get => this.currentCondition;
            set => this.SetProperty(ref this.currentCondition, value);
        }

        public AlarmSetHideFlagType SelectedSetHideFlagType
        {
            get => this.currentSetHideFlag;
            set => this.SetProperty(ref this.currentSetHideFlag, value);
        }

        protected override string TypeString => "AlarmGroup";

        public static IToken CreateDefault(ITargetService service, TokenNode parentNode, IPropertyObject rootObject)
        {
            var data = new Dictionary<string, object>();
            var token = new AlarmGroupOperatorToken(service, parentNode, data, rootObject);

            // The empty dictionary leaves every value at its default, so a starting group is
            // chosen here: the first available object, or null when Objects is null or empty.
            token.SelectedObjectName = token.Objects?.FirstOrDefault()?.Name;
            token.SelectedCondition = AlarmConditionTypes.Acknowledge;
            token.SelectedSetHideFlagType = AlarmSetHideFlagType.NextAlarm;

            return token;
        }

        public override string ToScript()
        {
            var builder = new System.Text.StringBuilder();
            builder.Append("AlarmGroup.");
            // Mirrors the parse in the script constructor, so Acknowledge and any unlisted value
            // are written as "Ack(".
            switch (this.SelectedCondition)
            {
                case AlarmConditionTypes.Delete:
                    builder.Append("Delete(");
                    break;

                case AlarmConditionTypes.DeleteHiddenLog:
                    builder.Append("DeleteHiddenLog(");
                    break;

                case AlarmConditionTypes.ResetCounter:
                    builder.Append("ResetCounter(");
                    break;

                case AlarmConditionTypes.ResetHideFlag:
                    builder.Append("ResetHideFlag(");
                    break;

                case AlarmConditionTypes.SetHideFlag:
                    builder.Append("SetHideFlag(");
                    break;

                default:
                    builder.Append("Ack(");
                    break;
            }

            // A null group name becomes empty, giving text such as "AlarmGroup.Delete(" with
            // nothing after the parenthesis.
            builder.Append(this.SelectedObjectName ?? string.Empty);
            DomainLayer.Helpers.ScreenDesign.TOAHelper.AppendSetHideFlag(builder, this.SelectedCondition, this.SelectedSetHideFlagType);

            return builder.ToString();
        }

        protected override IToken CloneInternal()
        {
            this.UnsubscribeEvents();
            // The copy is rebuilt through the dictionary constructor, so condition and hide flag
            // return only through the "Condition" and "SetHideFlag" keys it reads.
            return new AlarmGroupOperatorToken(this.Service, this.ParentNode, this.GetCloneDictionary(false), this.rootObject);
        }

        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            base.GetSaveDictionaryInternal(dictionary, needValidationID);
            dictionary.Add("Type", "AlarmGroup");
            // Stored as long so the dictionary constructor's TryGetValue<long> finds it on reload.
            dictionary.Add("Condition", (long)this.SelectedCondition);

            // The hide flag is saved only for SetHideFlag; reloading any other condition leaves
            // the hide flag at its enum default.
            if (this.SelectedCondition == AlarmConditionTypes.SetHideFlag)
            {
                dictionary.Add("SetHideFlag", (long)this.SelectedSetHideFlagType);
            }
        }

        private static IEnumerable<T> GetEnumValues<T>()
        {
            // OfType<T> unboxes each value in the array that Enum.GetValues returns into a typed
            // sequence.
            return Enum.GetValues(typeof(T)).OfType<T>();
        }
    }
}
