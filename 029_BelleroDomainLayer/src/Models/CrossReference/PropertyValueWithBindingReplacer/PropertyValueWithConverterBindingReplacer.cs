/*
 * Rewrites the converter name inside a property's binding and then applies the edited binding
 * again through the inherited SetBindingSourceBinding. Replace takes the new name from
 * GetBindingSource and does nothing when that is null. UndoReplace uses the inherited
 * BindingExpression as the name and also writes the recorded binding mode back. Both paths meet in
 * ReplaceConverter, which edits the nested dictionary found under Value in the binding's save
 * dictionary.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.SharedInterfaces.Interfaces;
using System.Collections.Generic;

namespace Bellero.DomainLayer.Models.CrossReference.PropertyValueWithBindingReplacer
{
    internal class PropertyValueWithConverterBindingReplacer : PropertyValueWithBindingReplacer
    {
        public PropertyValueWithConverterBindingReplacer(ITargetService targetService) : base(targetService) { }

        public override void Replace(IProperty property, SourceParameterItem toBeReplacedWith, IReferenceItem referenceItem)
        {
            var bindingSource = GetBindingSource(toBeReplacedWith);
            if (bindingSource == null)
            {
                return;
            }

            ReplaceConverter(property, bindingSource, referenceItem);
        }

        /// <summary>
        /// Left empty, so this replacer changes nothing in script tokens; the token UndoReplace
        /// below is empty for the same reason.
        /// </summary>
        public override void Replace(IReadOnlyCollection<IToken> tokens, SourceParameterItem toBeReplacedWith) { }

        public override void UndoReplace(IProperty property, SourceParameterItem toBeReplacedWith, IReferenceItem referenceItem)
        {
            ReplaceConverter(property, BindingExpression, referenceItem, true);
        }

        public override void UndoReplace(IReadOnlyCollection<IToken> tokens, SourceParameterItem toBeReplacedWith) { }

        private void ReplaceConverter(IProperty property, string bindingSource, IReferenceItem referenceItem, bool isUndo = false)
        {
            // Only a bound property value can carry a converter, so a plain value leaves the
            // property unchanged.
            if (!(property.Value is IBinding value))
            {
                return;
            }

            value.GetSaveDictionary().TryGetValue("Value", out IDictionary<string, object> objectValue);
            objectValue.TryGetValue("BindingType", out string bindingType);
            objectValue.TryGetValue("Converter", out IDictionary<string, object> converter);
            // Without a Converter entry the binding is not edited, and SetBindingSourceBinding is
            // not called.
            if (converter != null)
            {
                converter["ConverterName"] = bindingSource;
                if (referenceItem?.SourceItem != null)
                {
                    // On undo, the mode recorded on the source item is written into the binding.
                    // On replace, a mode is only captured from the binding when the source item
                    // has none yet.
                    if (isUndo && referenceItem.SourceItem.BindingMode != null)
                    {
                        objectValue["Mode"] = referenceItem.SourceItem.BindingMode.Value.ToString();
                    }
                    else if (referenceItem.SourceItem.BindingMode == null && objectValue.TryGetValue("Mode", out string mode))
                    {
                        // Only the exact OneTime text maps to OneTime. Any other stored mode, for
                        // example "OneWay", is recorded as TwoWay.
                        referenceItem.SourceItem.BindingMode = mode == Interface.BindingMode.OneTime.ToString() ? Interface.BindingMode.OneTime : Interface.BindingMode.TwoWay;
                    }
                }

                SetBindingSourceBinding(property, bindingType, objectValue, true);
            }
        }
    }
}
