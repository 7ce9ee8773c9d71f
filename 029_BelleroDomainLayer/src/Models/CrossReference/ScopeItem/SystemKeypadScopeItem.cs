/*
 * Checks whether a binding source belongs to the system keypad scope and, if it does, builds its
 * reference item. IsMatchSourceInScope narrows the source through three type checks, then passes
 * the keypad model and the bindable property to the injected factory.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interfaces.CrossReference;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.DomainLayer.Models.Binding;
using Bellero.DomainLayer.Models.ScreenDesign;

namespace Bellero.DomainLayer.Models.CrossReference.ScopeItem
{
    public class SystemKeypadScopeItem : IScopeItem
    {
        private readonly IReferenceItemFactory referenceItemFactory;
        public TargetScope ScopeType => TargetScope.SystemKeypad;

        public SystemKeypadScopeItem(IReferenceItemFactory referenceItemFactory)
        {
            this.referenceItemFactory = referenceItemFactory;
        }

        /// <summary>
        /// Returns null at the first failed check: the source is not a BindingSource, its target
        /// property is not bindable, or the object that property points to is not a KeypadModel.
        /// </summary>
        public IReferenceItem IsMatchSourceInScope(IBindingSource bindingSource)
        {
            if (!(bindingSource is BindingSource element))
            {
                return null;
            }

            if (!(element.TargetProperty is IBindableProperty bindableProperty))
            {
                return null;
            }

            var objectDesignModel = bindableProperty.GetPropertyObject.Invoke();

            return !(objectDesignModel is KeypadModel screenObjectDesignModel)
                       ? null
                       : this.referenceItemFactory.GetReferenceItem(screenObjectDesignModel, bindableProperty);
        }
    }
}
