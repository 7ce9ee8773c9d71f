/*
 * Property that can hold one binding and carry errors: AddError records an error by identifier,
 * NotifyError delivers ErrorIdentifierArgs, and GetPropertyObject is a callback that yields a
 * property object on demand.
 */
using System;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.SharedInterfaces.Events;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.Models.Binding
{
    public interface IBindableProperty : IBindableBaseProperty, IProperty
    {
        event EventHandler<ErrorIdentifierArgs> NotifyError;

        Func<IPropertyObject> GetPropertyObject { get; set; }

        void AddError(ErrorIdentifier errorIdentifier);
    }
}
