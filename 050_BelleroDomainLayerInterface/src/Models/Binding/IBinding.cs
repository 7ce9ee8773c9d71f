/*
 * Binding between a source and a target property: Source and an optional ConverterSource supply
 * it, Mode sets its direction and FallbackValue is held beside them. It serializes to a
 * dictionary, is disposable and raises SourceUpdated. SetTargetProperty attaches the target and
 * raises the source value event by default; pass false to skip that.
 */
using System;
using System.ComponentModel;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.Models.Binding
{
    public interface IBinding : IPropertyValue, IDictionarySerializer, IValueContainer, INotifyPropertyChanged, IDisposable
    {
        event EventHandler SourceUpdated;

        IBindingSource ConverterSource { get; set; }

        string ElementName { get; }

        IPropertyValue FallbackValue { get; set; }

        BindingMode Mode { get; set; }

        IBindingSource Source { get; set; }

        string Type { get; }

        void SetTargetProperty(IProperty property, bool raiseSourceValueEvent = true);

        void Synchronize();
    }
}
