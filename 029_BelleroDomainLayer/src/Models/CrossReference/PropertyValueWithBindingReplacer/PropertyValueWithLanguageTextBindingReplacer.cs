/*
 * Rebinds a property to a language-table entry while keeping its converter, using the inherited
 * SetBindingSourceBinding with the LanguageTable type. Replace gets the new binding dictionary
 * from GetBindingSourceValue. Undo looks the inherited BindingExpression up through
 * LanguageService instead. Script tokens are not handled, so both token overloads are empty.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.SharedInterfaces.Interfaces;
using System.Collections.Generic;

namespace Bellero.DomainLayer.Models.CrossReference.PropertyValueWithBindingReplacer
{
    public class PropertyValueWithLanguageTextBindingReplacer : PropertyValueWithBindingReplacer
    {
        private readonly ITargetService _targetService;

        public PropertyValueWithLanguageTextBindingReplacer(ITargetService targetService) : base(targetService)
        {
            _targetService = targetService;
        }

        public override void Replace(IProperty property, SourceParameterItem toBeReplacedWith, IReferenceItem referenceItem)
        {
            var bindingSourceValue = GetBindingSourceValue(toBeReplacedWith);
            if (bindingSourceValue == null)
            {
                return;
            }

            bindingSourceValue = RetainConverterSource(property, bindingSourceValue);
            var bindingDictionary = property.Value as IBinding;
            if (bindingDictionary is IBinding binding)
            {
                // The Expression number of the current binding is compared with the one nested at
                // Source.Source in the new value. Equal numbers mean the property already points
                // at that entry, so it is left as it is.
                binding.Source.SourceValue.TryGetValue("Expression", out int sourceValueExpression);
                if (bindingSourceValue.TryGetValue("Source", out IDictionary<string, object> source) && source.TryGetValue("Source", out IDictionary<string, object> source2) && source2.TryGetValue("Expression", out int expression) && sourceValueExpression == expression)
                {
                    return;
                }
            }

            SetBindingSourceBinding(property, "LanguageTable", bindingSourceValue, false);
        }

        public override void Replace(IReadOnlyCollection<IToken> tokens, SourceParameterItem toBeReplacedWith) { }

        public override void UndoReplace(IProperty property, SourceParameterItem toBeReplacedWith, IReferenceItem referenceItem)
        {
            // When there is no LanguageService the lookup yields null, and that null is still
            // passed on to RetainConverterSource and SetBindingSourceBinding.
            var bindingSource = _targetService.LanguageService?.GetBindingDictionary(BindingExpression);
            bindingSource = RetainConverterSource(property, bindingSource);
            SetBindingSourceBinding(property, "LanguageTable", bindingSource, false);
        }

        public override void UndoReplace(IReadOnlyCollection<IToken> tokens, SourceParameterItem toBeReplacedWith) { }
    }
}
