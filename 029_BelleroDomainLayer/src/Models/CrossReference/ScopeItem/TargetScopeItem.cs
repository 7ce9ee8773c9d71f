/*
 * Decides whether a binding source lies in the target scope and, if so, builds its reference item.
 * Only concrete BindingSource instances qualify, and only when their target property is bindable,
 * visible and owned by an ITarget; anything else yields null.
 */
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Device;
using Bellero.DomainLayer.Interfaces.CrossReference;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.DomainLayer.Models.Binding;

namespace Bellero.DomainLayer.Models.CrossReference.ScopeItem
{
    /// <inheritdoc />
    public class TargetScopeItem : IScopeItem
    {
        private readonly IReferenceItemFactory _referenceItemFactory;

        /// <inheritdoc />
        public TargetScopeItem(IReferenceItemFactory referenceItemFactory)
        {
            _referenceItemFactory = referenceItemFactory;
        }

        public TargetScope ScopeType => TargetScope.Target;

        public IReferenceItem IsMatchSourceInScope(IBindingSource bindingSource)
        {
            if (!(bindingSource is BindingSource source))
            {
                return null;
            }

            // Hidden properties are left out of cross-reference results.
            if (!(source.TargetProperty is IBindableProperty bindableProperty) || bindableProperty.Hidden)
            {
                return null;
            }

            if (!(bindableProperty.GetPropertyObject() is ITarget targetObject))
            {
                return null;
            }

            // Plain bindings are recorded from the property itself, while converter bindings are
            // recorded by the property's full name and the converter source's element name.
            if (!(bindingSource is IConverterBindingSource))
            {
                return _referenceItemFactory.GetReferenceItem(targetObject, bindableProperty);
            }

            return _referenceItemFactory.GetReferenceItem(targetObject, bindableProperty.GetFullName(), bindableProperty.Binding.ConverterSource.ElementName);
        }
    }
}
