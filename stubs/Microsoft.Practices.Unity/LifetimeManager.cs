// Stand-in for Unity 4's lifetime managers and resolver overrides (outside library, not served by NuGet):
// each stands for the Unity 5 object of the same name, which does the work.
using global::Unity.Resolution;

namespace Microsoft.Practices.Unity
{
    public abstract class LifetimeManager
    {
        internal abstract global::Unity.Lifetime.LifetimeManager CreateInner();
    }

    /// <summary>One instance per container, kept for the container's life.</summary>
    public class ContainerControlledLifetimeManager : LifetimeManager
    {
        internal override global::Unity.Lifetime.LifetimeManager CreateInner() => new global::Unity.Lifetime.ContainerControlledLifetimeManager();
    }

    /// <summary>A new instance on each resolve.</summary>
    public class TransientLifetimeManager : LifetimeManager
    {
        internal override global::Unity.Lifetime.LifetimeManager CreateInner() => new global::Unity.Lifetime.TransientLifetimeManager();
    }

    public abstract class ResolverOverride
    {
        internal abstract global::Unity.Resolution.ResolverOverride CreateInner();
    }

    /// <summary>Gives the constructor parameter named <c>parameterName</c> the value given, in one resolve.</summary>
    public class ParameterOverride : ResolverOverride
    {
        private readonly string parameterName;
        private readonly object parameterValue;

        public ParameterOverride(string parameterName, object parameterValue)
        {
            this.parameterName = parameterName;
            this.parameterValue = parameterValue;
        }

        internal override global::Unity.Resolution.ResolverOverride CreateInner() => new global::Unity.Resolution.ParameterOverride(parameterName, parameterValue);
    }
}
