/*
 * Bindable property that exposes a target property object and can be reset.
 */
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.Models.Binding
{
    public interface IBindablePropertyObject : IBindableProperty
    {
        IPropertyObject TargetObject { get; }

        void Reset();
    }
}
