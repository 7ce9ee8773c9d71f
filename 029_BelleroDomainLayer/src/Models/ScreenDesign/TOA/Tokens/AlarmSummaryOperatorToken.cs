/*
 * Represents one alarm-summary action in a screen script as an editable token: Acknowledge, Delete
 * or SetHideFlag, applied to a named object. One constructor parses a call statement such as
 * AlarmSummary.SetHideFlag(Alarm1, 1), and the other restores the token from a saved dictionary.
 * ToScript writes the call text back and GetSaveDictionaryInternal writes the dictionary form, so
 * each constructor reads what one of those methods writes. CreateDefault and CloneInternal both go
 * through the dictionary constructor.
 */
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Statements;
using Bellero.SharedInterfaces.Extensions;
using Bellero.SharedInterfaces.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    public sealed class AlarmSummaryOperatorToken : ScreenObjectSelectActionToken
    {
        /// <summary>
        /// Built on first read of Conditions and then shared by every instance; it offers exactly
        /// three conditions in a fixed order.
        /// </summary>
        static Lazy<ReadOnlyCollection<AlarmConditionTypes>> conditions;
        static AlarmSummaryOperatorToken()
        {
            conditions = new Lazy<ReadOnlyCollection<AlarmConditionTypes>>(() =>
            {
                return new ReadOnlyCollection<AlarmConditionTypes>(new List<AlarmConditionTypes>
                {
                    AlarmConditionTypes.Acknowledge,
                    AlarmConditionTypes.Delete,
                    AlarmConditionTypes.SetHideFlag
                });
            });
        }

        public AlarmSummaryOperatorToken(TokenNode parentNode, ScriptNode node)
            :base(parentNode, node)
        {
            // Only an expression statement is accepted; any other node type makes construction
            // fail.
            if (!(node is ExpressionStatementNode))
            {
                throw new ArgumentException("node");
            }

            // The first child must be a call whose child 0 is the callee name and whose child 1 is
            // the argument list.
            var call = node.Children.First().As<ScriptNode>();
            var name = call.Children[0].As<ScriptNode>().ToString();
            switch (name)
            {
                case "AlarmSummary.Delete":
                    SelectedCondition = AlarmConditionTypes.Delete;
                    break;
                case "AlarmSummary.SetHideFlag":
                    SelectedCondition = AlarmConditionTypes.SetHideFlag;
                    break;
                // Any callee other than Delete or SetHideFlag, including the Ack that ToScript
                // writes, is read as Acknowledge.
                default:
                    SelectedCondition = AlarmConditionTypes.Acknowledge;
                    break;
            }

            var argsNode = call.Children[1].As<ScriptNode>();
            var args = argsNode.Children;
            // The first argument is the alarm object's name; a missing argument becomes an empty
            // string so the lookup below still runs.
            var alarmName = args?.OfType<ScriptNode>()?.FirstOrDefault()?.ToString();
            if (alarmName == null)
            {
                alarmName = string.Empty;
            }

            // Compares names ordinally across the whole tree under rootObject; when no name
            // matches, SelectedObjectName becomes null.
            SelectedObjectName = this.rootObject.DescendantsAndSelf().FirstOrDefault(x => string.Equals(x.Name, alarmName, StringComparison.Ordinal))?.Name;
            if (SelectedCondition == AlarmConditionTypes.SetHideFlag)
            {
                // The second argument is the flag value and defaults to "0" when absent; for
                // example, SetHideFlag(Alarm1, 1) gives value 1, while text that is not an integer
                // leaves the flag unchanged.
                var hideFlagText = args?.OfType<ScriptNode>()?.ElementAtOrDefault(1)?.ToString() ?? "0";
                if (int.TryParse(hideFlagText, out int value))
                {
                    SelectedSetHideFlagType = (AlarmSetHideFlagType)value;
                }
            }

            Type = TokenTypes.AlarmSummaryOperator;
        }

        public AlarmSummaryOperatorToken(TokenNode parentNode, IDictionary<string, object> data, IPropertyObject root)
            :base(parentNode, data ,root)
        {
            // Condition and SetHideFlag are stored as long values, which matches how
            // GetSaveDictionaryInternal writes them.
            if (data.TryGetValue("Condition", out long condition))
            {
                SelectedCondition = (AlarmConditionTypes)condition;
            }

            // SetHideFlag is saved only for the SetHideFlag condition, so for the other conditions
            // this key is absent and the flag keeps its default.
            if (data.TryGetValue("SetHideFlag", out long setHideFlag))
            {
                SelectedSetHideFlagType = (AlarmSetHideFlagType)setHideFlag;
            }

            Type = TokenTypes.AlarmSummaryOperator;
        }

        public static IEnumerable<AlarmConditionTypes> Conditions => conditions.Value;

        /// <summary>
        /// Lists every value of the enum and enumerates them again on each read.
        /// </summary>
        public static IEnumerable<AlarmSetHideFlagType> SetHideFlags => GetEnumValues<AlarmSetHideFlagType>();

        AlarmConditionTypes currentCondition;

        AlarmSetHideFlagType currentSetHideFlag;

        public override bool IsLocalOnly => true;

        /// <summary>
        /// Offers only objects whose Blockly target type is exactly "AlarmSummary"; when rootObject
        /// is null, the result is an empty collection.
        /// </summary>
        public override IEnumerable<IPropertyObject> Objects => rootObject?
            .DescendantsAndSelf()
            .Where(x => string.Equals(x.GetSettings().GetBlocklyTargetObjectType(), "AlarmSummary", StringComparison.Ordinal))
            ?? new ReadOnlyCollection<IPropertyObject>(new List<IPropertyObject>());

        public AlarmConditionTypes SelectedCondition
        {
            get
            {
                return currentCondition;
            }

            set
            {
                SetProperty(ref currentCondition, value);
            }
        }

        public AlarmSetHideFlagType SelectedSetHideFlagType
        {
            get
            {
                return currentSetHideFlag;
            }

            set
            {
                SetProperty(ref currentSetHideFlag, value);
            }
        }

        /// <summary>
        /// The dictionary is empty, so the constructor reads no keys; the first matching alarm
        /// object is chosen, or null when there is none.
        /// </summary>
        public static IToken CreateDefault(TokenNode parentNode, IPropertyObject root)
        {
            var item = new AlarmSummaryOperatorToken(parentNode, new Dictionary<string, object>(), root);
            item.SelectedObjectName = item.Objects?.FirstOrDefault()?.Name;
            item.SelectedCondition = AlarmConditionTypes.Acknowledge;
            item.SelectedSetHideFlagType = default(AlarmSetHideFlagType);
            return item;
        }

        public override string ToScript()
        {
            var strBldr = new StringBuilder();
            // The result has the form AlarmSummary.<Ack|Delete|SetHideFlag>(<name>, and TOAHelper
            // then appends the rest based on the condition and flag type.
            strBldr.Append("AlarmSummary.");
            switch (SelectedCondition)
            {
                case AlarmConditionTypes.Delete:
                    strBldr.Append("Delete(");
                    break;
                case AlarmConditionTypes.SetHideFlag:
                    strBldr.Append("SetHideFlag(");
                    break;
                default:
                    strBldr.Append("Ack(");
                    break;
            }
            strBldr.Append(SelectedObjectName);
            TOAHelper.AppendSetHideFlag(strBldr, SelectedCondition, SelectedSetHideFlagType);
            return strBldr.ToString();
        }

        protected override IToken CloneInternal()
        {
            // Events are unsubscribed before the clone is built from this token's clone
            // dictionary.
            UnsubscribeEvents();
            return new AlarmSummaryOperatorToken(ParentNode, GetCloneDictionary(false), rootObject);
        }

        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            base.GetSaveDictionaryInternal(dictionary, needValidationID);
            dictionary.Add("Type", BlocklyTokenParser.BlocklyObjectTypeNames.AlarmSummary);
            dictionary.Add("Condition", (long)SelectedCondition);
            // The flag is written only for SetHideFlag, which keeps saved data for the other
            // conditions free of an unused value.
            if (SelectedCondition == AlarmConditionTypes.SetHideFlag)
            {
                dictionary.Add("SetHideFlag", (long)SelectedSetHideFlagType);
            }
        }

        static IEnumerable<T> GetEnumValues<T>()
        {
            return Enum.GetValues(typeof(T)).OfType<T>();
        }
    }
}
