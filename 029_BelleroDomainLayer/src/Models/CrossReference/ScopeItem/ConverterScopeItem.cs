/*
 * Matches bindings owned by converter data. A visible IBindableProperty target on an
 * IConverterData object is handed, together with that object, to the factory; anything else
 * returns null.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Converter;
using Bellero.DomainLayer.Interfaces.CrossReference;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.DomainLayer.Models.Binding;

namespace Bellero.DomainLayer.Models.CrossReference.ScopeItem
{
    public class ConverterScopeItem : IScopeItem
    {
        private readonly IReferenceItemFactory _referenceItemFactory;

        public ConverterScopeItem(IReferenceItemFactory referenceItemFactory)
        {
            _referenceItemFactory = referenceItemFactory;
        }

        public TargetScope ScopeType
        {
            get { return TargetScope.Converters; }
        }

        public IReferenceItem IsMatchSourceInScope(IBindingSource bindingSource)
        {
            var source = bindingSource as BindingSource;

            if (source == null)
            {
                return null;
            }

            var property = source.TargetProperty as IBindableProperty;

            if (property == null || property.Hidden)
            {
                return null;
            }

            // The as-cast folds the type test into the null check, so owners of any other type
            // fall out at the next line. There is no separate overload for converter bindings
            // here.
            var root = property.GetPropertyObject() as IConverterData;

            if (root == null) return null;

            return _referenceItemFactory.GetReferenceItem(root, property);
        }
    }
}
