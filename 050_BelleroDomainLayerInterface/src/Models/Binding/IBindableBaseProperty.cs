using Bellero.DomainLayer.Interface.Services;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.Models.Binding
{
    /// <summary>
    /// A property that can hold one binding. Synchronize needs a target accessor and the root
    /// object.
    /// </summary>
    public interface IBindableBaseProperty
    {
        IBinding Binding { get; }

        bool IsDataBound { get; }

        void ClearBinding();

        void SetBinding(IBinding binding);

        void Synchronize(ITargetService accessor, IPropertyObject root);

        void UpdateSource();
    }
}
