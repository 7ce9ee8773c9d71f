/*
 * Decides whether a binding belongs to the alarm scope and, if it does, asks the injected factory
 * for the reference item that describes it. The binding must be a BindingSource whose target is a
 * visible IBindableProperty. The object that owns that property then picks the factory overload by
 * the alarm-related interface it implements. Any failed step returns null, meaning no match.
 */
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Alarm;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interfaces.CrossReference;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.DomainLayer.Models.Binding;

namespace Bellero.DomainLayer.Models.CrossReference.ScopeItem
{
    public class AlarmScopeItem : IScopeItem
    {

        private readonly IReferenceItemFactory _referenceItemFactory;

        public AlarmScopeItem(IReferenceItemFactory referenceItemFactory)
        {
            _referenceItemFactory = referenceItemFactory;
        }

        public TargetScope ScopeType
        {
            get { return TargetScope.Alarm; }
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

                if (root == null) return null;
                // The type tests run in this order, so an object implementing several of these
                // interfaces is reported under the first one that fits. For example, an
                // IAlarmGroup that is also an IAlarm gets the IAlarmGroup item.
                if (root is IAlarmGroup)
                    return _referenceItemFactory.GetReferenceItem<IAlarmGroup>((IAlarmGroup)root, property);

                if (root is IAlarm)
                    return _referenceItemFactory.GetReferenceItem<IAlarm>((IAlarm)root, property);

                if (root is IAllAlarm)
                    return _referenceItemFactory.GetReferenceItem<IAllAlarm>((IAllAlarm)root, property);

                // Only operation-log owners treat converter bindings differently: those are keyed
                // by the property's full name and the converter source's element name instead of
                // by the property itself.
                if (root is IOperationLog)
                    return bindingSource is IConverterBindingSource ? _referenceItemFactory.GetReferenceItem<IOperationLog>((IOperationLog)root, property.GetFullName(), property.Binding.ConverterSource.ElementName) : _referenceItemFactory.GetReferenceItem<IOperationLog>((IOperationLog)root, property);

                return null;
            }
        
    
    }
}
