using Bellero.DomainLayer.Interface.Services;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.Models.Binding
{
    /// <summary>
    /// A property that can hold one binding. Synchronize takes a target accessor and the root
    /// object; callers that have neither call it without them.
    /// </summary>
    public interface IBindableBaseProperty
    {
        IBinding Binding { get; }

        bool IsDataBound { get; }

        void ClearBinding();

        void SetBinding(IBinding binding);

        void Synchronize(ITargetService accessor = null, IPropertyObject root = null);

        void UpdateSource();
    }
}
