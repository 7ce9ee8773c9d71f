using Domain.Core.SystemArchitecture;

namespace Bellero.Core.Target
{
    /// <summary>The provider of target configurations that the domain services hand out (no caller asks more of it yet).</summary>
    public class TargetConfigurationProvider : ITargetConfigurationProvider
    {
    }
}
