/*
 * Binding source over all alarms, exposing one property, its name, and a validity check on it.
 */
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.Models.Binding
{
    public interface IAllAlarmsBindingSource : IBindingSource
    {
        IProperty SourceProperty { get; set; }

        string GetPropertyName();

        bool IsAlarmPropertyValid();
    }
}
