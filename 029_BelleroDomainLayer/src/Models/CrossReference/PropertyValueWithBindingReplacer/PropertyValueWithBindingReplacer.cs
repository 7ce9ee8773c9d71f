/*
 * Abstract base for replacers that swap a property's binding for a new source, or put it back on
 * undo; subclasses implement Replace and UndoReplace for properties and token lists. Helpers pull
 * the Source and BindingSourceValue entries out of a ReplaceIndirectBindingParameterItem, carry
 * the current binding's mode, fallback value and converter over to the new source, and build the
 * binding through the target service's binding service. SetBinding then applies it, to a refreshed
 * clone when a PropertyObject is set, and publishes an ItemReplacedEvent only when the bound
 * element actually changes.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interfaces.CrossReference;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.DomainLayer.Models.Binding;
using Bellero.DomainLayer.Models.Binding.Expression;
using Bellero.DomainLayer.Models.ScreenDesign.Properties;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Bellero.DomainLayer.Services;
using Bellero.SharedInterfaces;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.CrossReference.PropertyValueWithBindingReplacer
{
    public abstract class PropertyValueWithBindingReplacer : ITargetPropertyValueReplacer
    {
        private readonly IEventPublisher _eventPublisher;
        private readonly ITargetService _targetService;

        protected PropertyValueWithBindingReplacer(ITargetService targetService)
        {
            _targetService = targetService;
            // Resolved from the service locator; when it resolves to null, RaiseItemReplacedEvent
            // publishes nothing.
            _eventPublisher = DomainServiceLocator.Default.Resolve<IEventPublisher>();
        }

        /// <summary>
        /// Set by the caller before an undo; the variable replacer splits or rebuilds it to restore
        /// the earlier binding.
        /// </summary>
        public string BindingExpression { get; set; }

        public string Expression { get; set; }

        public IPropertyObject PropertyObject { get; set; }

        public abstract void Replace(IProperty property, SourceParameterItem toBeReplacedWith, IReferenceItem referenceItem);

        public abstract void Replace(IReadOnlyCollection<IToken> tokens, SourceParameterItem toBeReplacedWith);

        protected string GetBindingSource(SourceParameterItem sourceParameterItem)
        {
            // A parameter item of any other type, or one without a Source entry, yields null.
            var item = sourceParameterItem as ReplaceIndirectBindingParameterItem;
            if (item == null)
            {
                return null;
            }

            string source;
            if (!item.BindingSource.TryGetValue("Source", out source))
            {
                return null;
            }

            return source;
        }

        protected IDictionary<string, object> GetBindingSourceValue(SourceParameterItem sourceParameterItem)
        {
            var item = sourceParameterItem as ReplaceIndirectBindingParameterItem;
            if (item == null)
            {
                return null;
            }

            IDictionary<string, object> bindingSourceValue;
            if (!item.BindingSource.TryGetValue("BindingSourceValue", out bindingSourceValue))
            {
                return null;
            }

            return bindingSourceValue;
        }

        protected string GetReplaceExpression(SourceParameterItem sourceParameterItem)
        {
            // Reads the same Source entry as GetBindingSource, with the same null results.
            var item = sourceParameterItem as ReplaceIndirectBindingParameterItem;
            if (item == null)
            {
                return null;
            }

            string source;
            if (!item.BindingSource.TryGetValue("Source", out source))
            {
                return null;
            }

            return source;
        }

        public abstract void UndoReplace(IProperty property, SourceParameterItem toBeReplacedWith, IReferenceItem referenceItem);

        public abstract void UndoReplace(IReadOnlyCollection<IToken> tokens, SourceParameterItem toBeReplacedWith);

        protected void RaiseItemReplacedEvent()
        {
            _eventPublisher?.Publish(new ItemReplacedEvent());
        }

        protected IDictionary<string, object> RetainConverterSource(IProperty property, IDictionary<string, object> bindingSourceValue)
        {
            // Only the top level is copied here; when there is no Source entry or the property
            // holds no binding, this copy is returned unchanged.
            IDictionary<string, object> bindingSourceValueCopy = new Dictionary<string, object>(bindingSourceValue);
            Dictionary<string, object> source;

            if (!bindingSourceValueCopy.TryGetValue("Source", out source))
            {
                return bindingSourceValueCopy;
            }

            IBinding binding;
            if ((binding = property.Value as IBinding) == null)
            {
                return bindingSourceValueCopy;
            }

            // Keeps the current binding's mode and fallback value, and its converter source if
            // there is one, so the new source does not lose them.
            source["Mode"] = binding.Mode.ToString();
            source["FallbackValue"] = binding.FallbackValue;
            if (binding.ConverterSource != null)
            {
                bindingSourceValueCopy["Converter"] = new Dictionary<string, object>() { ["Source"] = binding.ConverterSource.GetSaveDictionary() };
            }

            return bindingSourceValueCopy;
        }

        protected void SetBinding(IProperty property, IBinding binding, bool isConverterReplace = false)
        {
            if (binding == null)
            {
                return;
            }

            Property bindingProperty;

            if ((bindingProperty = property as Property) == null)
            {
                return;
            }

            // Strips the [undefined] marker before comparing, e.g. an element name Var1[undefined]
            // becomes Var1.
            var elementName = binding.ElementName.Replace("[undefined]", string.Empty);

            // For a converter replace, the converter sources' element names are compared instead;
            // in either case an already matching binding returns early, so no event is raised for
            // a no-op.
            if (isConverterReplace)
            {
                elementName =binding.ConverterSource?.ElementName;
                IBinding bind;
                if ((bind = bindingProperty.Value as IBinding) != null && bind.ConverterSource.ElementName.Equals(elementName))
                {
                    return;
                }
            }
            else
            {
                IBinding bind;
                if ((bind = bindingProperty.Value as IBinding) != null && bind.ElementName.Equals(elementName))
                {
                    return;
                }
            }

            UpdateAndSetBinding(property, binding, bindingProperty);
            RaiseItemReplacedEvent();
        }

        protected void SetBindingSourceBinding(IProperty property, string type, IDictionary<string, object> bindingSource, bool isConverterReplace = false)
        {
            if (bindingSource == null)
            {
                return;
            }

            // A null binding service yields a null binding, which SetBinding ignores.
            var binding = _targetService.BindingService?.Create(type, bindingSource);
            if (isConverterReplace)
            {
                Models.Binding.Binding bind;
                string mode;
                if ((bind = binding as Models.Binding.Binding) != null && bindingSource.TryGetValue("Mode", out mode))
                {
                    // Only the exact text OneWay gives one-way mode; any other Mode value gives
                    // TwoWay.
                    bind.Mode = mode == BindingMode.OneWay.ToString() ? BindingMode.OneWay : BindingMode.TwoWay;
                }
            }

            SetBinding(property, binding,isConverterReplace);
        }

        private void UpdateAndSetBinding(IProperty property, IBinding binding, Property bindingProperty)
        {
            // Prefers the refreshed clone; if there is none, or it isn't a Property, the binding
            // goes on the original property.
            Property v = UpdateDefaultProperty(property) as Property;
            Property property1 = v;
            if (property1 == null)
            {
                bindingProperty.SetBinding(binding);
            }
            else
            {
                v.SetBinding(binding);
            }
        }
        
        private IProperty UpdateDefaultProperty(IProperty property)
        {
            if (this.PropertyObject != null)
            {
                this.PropertyObject.Properties.RefreshDefaults();
                // Defaults are refreshed before cloning; a missing CheckAndClone makes this null,
                // which UpdateAndSetBinding treats as no clone.
                property = property.CheckAndClone?.Invoke(property, null);
            }
            return property;
        }
    }
}
