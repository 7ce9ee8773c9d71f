/*
 * Represents a beep command in a screen script as an editable token holding one of the
 * BeepOperationType values. It is built either from a parsed call statement such as BeepOff() or
 * from a saved dictionary. ToScript and GetSaveDictionaryInternal write those same two forms back
 * out, and cloning passes through the dictionary form.
 */
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Statements;
using Bellero.SharedInterfaces.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    public sealed class BeepOperatorToken : AbstractActionToken
    {
        public BeepOperatorToken(TokenNode parentNode, IDictionary<string, object> data)
            :base(parentNode, data)
        {
            // OperationType is read as a long, matching what GetSaveDictionaryInternal stores;
            // when it is absent, the beep type keeps its default.
            if (data.TryGetValue("OperationType", out long operationType))
            {
                SelectedBeepType = (BeepOperationType)operationType;
            }

            Type = TokenTypes.BeepOperator;
        }

        public BeepOperatorToken(TokenNode parentNode, ScriptNode node)
            :base(parentNode, node)
        {
            // Only an expression statement is accepted; any other node type makes construction
            // fail.
            if (!(node is ExpressionStatementNode))
            {
                throw new ArgumentException("node");
            }

            // The callee name is taken from child 0 of the call, and the call's arguments are
            // ignored.
            var call = node.Children.First().As<ScriptNode>();
            var name = call.Children[0].As<ScriptNode>().ToString();
            switch (name)
            {
                case "BeepOff":
                    SelectedBeepType = BeepOperationType.Off;
                    break;
                case "BeepOneShot":
                    SelectedBeepType = BeepOperationType.OneShot;
                    break;
                // Any name other than BeepOff or BeepOneShot, including BeepOn, maps to On.
                default:
                    SelectedBeepType = BeepOperationType.On;
                    break;
            }

            Type = TokenTypes.BeepOperator;
        }

        /// <summary>
        /// Lists every enum value and enumerates them again on each read.
        /// </summary>
        public IEnumerable<BeepOperationType> BeepTypes => Enum.GetValues(typeof(BeepOperationType)).OfType<BeepOperationType>();

        BeepOperationType currentBeepType;

        public BeepOperationType SelectedBeepType
        {
            get
            {
                return currentBeepType;
            }

            set
            {
                SetProperty(ref currentBeepType, value);
            }
        }

        /// <summary>
        /// The dictionary is empty, so the constructor reads no key before On is set.
        /// </summary>
        public static IToken CreateDefault(TokenNode node)
        {
            var item = new BeepOperatorToken(node, new Dictionary<string, object>());
            item.SelectedBeepType = BeepOperationType.On;
            return item;
        }

        /// <summary>
        /// Each string is a complete statement ending in a newline, and the parsing constructor
        /// maps each one back to the same type.
        /// </summary>
        public override string ToScript()
        {
            switch (SelectedBeepType)
            {
                case BeepOperationType.Off:
                    return "BeepOff();\n";
                case BeepOperationType.OneShot:
                    return "BeepOneShot();\n";
                default:
                    return "BeepOn();\n";
            }
        }

        protected override IToken CloneInternal()
        {
            return new BeepOperatorToken(this.ParentNode, GetCloneDictionary(false));
        }

        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            dictionary.Add("Type", BlocklyTokenParser.BlocklyObjectTypeNames.BeepOperation);
            dictionary.Add("OperationType", (long)SelectedBeepType);
        }
    }
}
