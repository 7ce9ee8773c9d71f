/*
 * Matches bindings whose target property is owned by a logging group or a logging record, and asks
 * the injected factory for the matching reference item. The binding must be a BindingSource with a
 * visible IBindableProperty target; every other case returns null.
 */
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.DataLogging;
using Bellero.DomainLayer.Interfaces.CrossReference;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.DomainLayer.Models.Binding;

namespace Bellero.DomainLayer.Models.CrossReference.ScopeItem
{
    public class LoggingScopeItem : IScopeItem
    {
        private readonly IReferenceItemFactory _referenceItemFactory;

        public TargetScope ScopeType
        {
            get { return TargetScope.Logging; }
        }

        public LoggingScopeItem(IReferenceItemFactory referenceItemFactory)
        {
            _referenceItemFactory = referenceItemFactory;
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

            var root = property.GetPropertyObject();

            // Stays null when the owner is neither type, including a null owner, since an is-test
            // fails on null.
            IReferenceItem result = null;
            if (root is ILoggingGroup)
            {
                // Only groups use the converter overload, keyed by the full property name and the
                // converter element name. The group test comes first, so an object that is both a
                // group and a record takes this branch.
                result = bindingSource is IConverterBindingSource ? _referenceItemFactory.GetReferenceItem<ILoggingGroup>((ILoggingGroup) root, property.GetFullName(), property.Binding.ConverterSource.ElementName) : _referenceItemFactory.GetReferenceItem<ILoggingGroup>((ILoggingGroup)root, property);
            }
            else if (root is ILoggingRecord)
            {
                result = _referenceItemFactory.GetReferenceItem<ILoggingRecord>((ILoggingRecord)root, property);
            }
            return result;
        }
    }
}
