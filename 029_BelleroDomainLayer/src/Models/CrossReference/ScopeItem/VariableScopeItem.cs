/*
 * Decides whether a binding source belongs to the variables scope and, if so, builds its reference
 * item; it follows the same checks as the target scope but requires the bound property's owner to
 * be an IVariable. Sources that are not BindingSource, properties that are not bindable or are
 * hidden, and owners of other types all yield null.
 */
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interfaces.CrossReference;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.DomainLayer.Models.Binding;

namespace Bellero.DomainLayer.Models.CrossReference.ScopeItem
{
    /// <inheritdoc />
    public class VariableScopeItem : IScopeItem
    {
        private readonly IReferenceItemFactory _referenceItemFactory;

        /// <inheritdoc />
        public VariableScopeItem(IReferenceItemFactory referenceItemFactory)
        {
            _referenceItemFactory = referenceItemFactory;
        }

        public TargetScope ScopeType => TargetScope.Variables;

        public IReferenceItem IsMatchSourceInScope(IBindingSource bindingSource)
        {
            if (!(bindingSource is BindingSource source))
            {
                return null;
            }

            if (!(source.TargetProperty is IBindableProperty bindableProperty) || bindableProperty.Hidden)
            {
                return null;
            }

            if (!(bindableProperty.GetPropertyObject() is IVariable targetVariableObject))
            {
                return null;
            }

            if (!(bindingSource is IConverterBindingSource))
            {
                return _referenceItemFactory.GetReferenceItem(targetVariableObject, bindableProperty);
            }

            // For converter binding sources the item is keyed by the property's full name and the
            // converter source's element name rather than by the property object.
            return _referenceItemFactory.GetReferenceItem(targetVariableObject, bindableProperty.GetFullName(), bindableProperty.Binding.ConverterSource.ElementName);
        }
    }
}
