/*
 * Replaces fixed text with the non-binding data of a NonbindingSourceParameterItem, and ignores
 * every other parameter item type. On a property the new text becomes its StringValue; in script
 * tokens it becomes the value of the ConstantToken entries. Undo writes back the inherited
 * BindingExpression. For tokens, undo uses only the part before the first '&', which matches the
 * path&source form that ScriptDataReplaceExecutor sets on undo.
 */
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Bellero.SharedInterfaces.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace Bellero.DomainLayer.Models.CrossReference.PropertyValueWithBindingReplacer
{
    internal class PropertyValueWithDirectTextBindingReplacer : PropertyValueWithBindingReplacer
    {
        public PropertyValueWithDirectTextBindingReplacer(ITargetService targetService) : base(targetService) { }

        public override void Replace(IProperty property, SourceParameterItem toBeReplacedWith, IReferenceItem referenceItem)
        {
            if (!(toBeReplacedWith is NonbindingSourceParameterItem nonbindingSourceItem))
            {
                return;
            }

            // When the property already holds exactly this text, nothing is assigned and no
            // replaced event is raised.
            if ((property.Value as StringValue)?.Value.Equals(nonbindingSourceItem.NonbindingData) == true)
            {
                return;
            }

            property.Value = new StringValue(nonbindingSourceItem.NonbindingData);
            RaiseItemReplacedEvent();
        }

        public override void Replace(IReadOnlyCollection<IToken> tokens, SourceParameterItem toBeReplacedWith)
        {
            if (!(toBeReplacedWith is NonbindingSourceParameterItem nonbindingSourceItem))
            {
                return;
            }

            ReplaceConstantTokenStringValue(tokens, nonbindingSourceItem.NonbindingData);
        }

        public override void UndoReplace(IProperty property, SourceParameterItem toBeReplacedWith, IReferenceItem referenceItem)
        {
            property.Value = new StringValue(BindingExpression);
        }

        public override void UndoReplace(IReadOnlyCollection<IToken> tokens, SourceParameterItem toBeReplacedWith)
        {
            var strings = BindingExpression.Split('&');
            if (strings.Length == 0)
            {
                return;
            }

            ReplaceConstantTokenStringValue(tokens, strings[0]);
        }

        /// <summary>
        /// Each ConstantToken is overwritten and reported on its own. A String constant that
        /// already equals the value ends the whole loop, so any tokens after it keep their values.
        /// </summary>
        private void ReplaceConstantTokenStringValue(IReadOnlyCollection<IToken> tokens, string value)
        {
            var constantTokens = tokens.OfType<ConstantToken>().ToList();
            if (!constantTokens.Any())
            {
                return;
            }

            foreach (var constantToken in constantTokens)
            {
                if (constantToken.SelectedConstantType == "String" && constantToken.Value == value)
                {
                    return;
                }

                constantToken.Value = value;
                RaiseItemReplacedEvent();
            }
        }
    }
}
