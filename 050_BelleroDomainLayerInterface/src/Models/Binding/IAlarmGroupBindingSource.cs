/*
 * Binding source naming an alarm group object and the property on it that is read.
 */
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.Models.Binding
{
    public interface IAlarmGroupBindingSource : IBindingSource
    {
        IPropertyObject SourceObject { get; set; }

        IProperty SourceProperty { get; set; }
    }
}
