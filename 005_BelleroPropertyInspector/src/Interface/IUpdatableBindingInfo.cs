/*
 * Contract for objects that take a new IBindingInfo to update themselves.
 */
using Bellero.SharedInterfaces.Interfaces.PropertyInspectorMetadataInfo;

namespace Bellero.PropertyInspector.Interface
{
    public interface IUpdatableBindingInfo
    {
        void UpdateBindingInfo(IBindingInfo bindingInfo);
    }
}
