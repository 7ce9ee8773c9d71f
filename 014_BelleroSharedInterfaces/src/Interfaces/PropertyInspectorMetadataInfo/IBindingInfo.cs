/*
 * Reports whether a property inspector entry is a binding source, a binding target, or both.
 */
using System.Windows.Controls;

namespace Bellero.SharedInterfaces.Interfaces.PropertyInspectorMetadataInfo
{
    public interface IBindingInfo
    {
        bool IsBindingSource { get; }

        bool IsBindingTarget { get; }
    }
}
