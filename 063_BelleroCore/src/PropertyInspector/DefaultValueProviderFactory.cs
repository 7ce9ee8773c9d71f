using Domain.Core.PropertySystem;

namespace Bellero.Core.PropertyInspector
{
    /// <summary>The factory of property default value providers that the domain services hand out (no caller asks more of it yet).</summary>
    public class DefaultValueProviderFactory : IDefaultValueProviderFactory
    {
    }
}
