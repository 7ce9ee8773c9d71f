// Stand-in for Unity 4's Microsoft.Practices.Unity container API (IUnityContainer, UnityContainer and the
// UnityContainerExtensions the callers use) (outside library, not served by NuGet): every call is handed on to a
// Unity 5 container (package Unity 5.11.10), which does the registering and resolving.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Practices.Unity
{
    public interface IUnityContainer : IDisposable
    {
        IUnityContainer Parent { get; }

        /// <summary>
        /// Unlike Unity 4, whose RegisterType also takes a params array of InjectionMember, this
        /// stub has no injection members, so constructor, property or method injection cannot be
        /// set up through it.
        /// </summary>
        IUnityContainer RegisterType(Type from, Type to, string name, LifetimeManager lifetimeManager);

        IUnityContainer RegisterInstance(Type type, string name, object instance, LifetimeManager lifetime);

        object Resolve(Type type, string name, params ResolverOverride[] resolverOverrides);

        IEnumerable<object> ResolveAll(Type type, params ResolverOverride[] resolverOverrides);

        /// <summary>
        /// In Unity 4, IsRegistered is an extension method that looks through the container's
        /// Registrations, which this stub does not have; here it is an interface member answered by
        /// the Unity 5 container.
        /// </summary>
        bool IsRegistered(Type type, string name);

        IUnityContainer CreateChildContainer();
    }

    public class UnityContainer : IUnityContainer
    {
        private readonly global::Unity.IUnityContainer inner;

        public UnityContainer()
            : this(new global::Unity.UnityContainer(), null)
        {
        }

        private UnityContainer(global::Unity.IUnityContainer inner, IUnityContainer parent)
        {
            this.inner = inner;
            Parent = parent;
            // Code that asks for the container (constructor parameters of type IUnityContainer) gets this one.
            global::Unity.UnityContainerExtensions.RegisterInstance<IUnityContainer>(inner, this);
        }

        public IUnityContainer Parent { get; }

        /// <summary>The Unity 5 container this one hands on to.</summary>
        public global::Unity.IUnityContainer Inner => inner;

        public IUnityContainer RegisterType(Type from, Type to, string name, LifetimeManager lifetimeManager)
        {
            inner.RegisterType(from ?? to, to, name, (global::Unity.Lifetime.ITypeLifetimeManager)lifetimeManager?.CreateInner());
            return this;
        }

        public IUnityContainer RegisterInstance(Type type, string name, object instance, LifetimeManager lifetime)
        {
            inner.RegisterInstance(type, name, instance, (global::Unity.Lifetime.IInstanceLifetimeManager)(lifetime ?? new ContainerControlledLifetimeManager()).CreateInner());
            return this;
        }

        public object Resolve(Type type, string name, params ResolverOverride[] resolverOverrides)
        {
            try
            {
                return inner.Resolve(type, name, resolverOverrides.Select(o => o.CreateInner()).ToArray());
            }
            catch (global::Unity.ResolutionFailedException e)
            {
                throw new ResolutionFailedException(type, name, e);
            }
        }

        public IEnumerable<object> ResolveAll(Type type, params ResolverOverride[] resolverOverrides)
        {
            // A failure here comes out as Unity 5's ResolutionFailedException. Resolve gives this
            // namespace's ResolutionFailedException instead, and so does Unity 4, where ResolveAll
            // goes through Resolve.
            return global::Unity.UnityContainerExtensions.ResolveAll(inner, type, resolverOverrides.Select(o => o.CreateInner()).ToArray());
        }

        public bool IsRegistered(Type type, string name) => inner.IsRegistered(type, name);

        public IUnityContainer CreateChildContainer() => new UnityContainer(inner.CreateChildContainer(), this);

        public void Dispose() => inner.Dispose();
    }

    public class ResolutionFailedException : Exception
    {
        public ResolutionFailedException(Type typeRequested, string nameRequested, Exception innerException)
            : base($"Resolution of the dependency failed, type = \"{typeRequested}\", name = \"{nameRequested ?? "(none)"}\".", innerException)
        {
            TypeRequested = typeRequested?.Name;
            NameRequested = nameRequested;
        }

        public string TypeRequested { get; }

        public string NameRequested { get; }
    }

    public static class UnityContainerExtensions
    {
        public static IUnityContainer RegisterType<TFrom, TTo>(this IUnityContainer container) where TTo : TFrom
            => container.RegisterType(typeof(TFrom), typeof(TTo), null, null);

        public static IUnityContainer RegisterType<TFrom, TTo>(this IUnityContainer container, LifetimeManager lifetimeManager) where TTo : TFrom
            => container.RegisterType(typeof(TFrom), typeof(TTo), null, lifetimeManager);

        public static IUnityContainer RegisterType<TFrom, TTo>(this IUnityContainer container, string name) where TTo : TFrom
            => container.RegisterType(typeof(TFrom), typeof(TTo), name, null);

        public static IUnityContainer RegisterType<TFrom, TTo>(this IUnityContainer container, string name, LifetimeManager lifetimeManager) where TTo : TFrom
            => container.RegisterType(typeof(TFrom), typeof(TTo), name, lifetimeManager);

        public static IUnityContainer RegisterType<T>(this IUnityContainer container, LifetimeManager lifetimeManager)
            => container.RegisterType(null, typeof(T), null, lifetimeManager);

        public static IUnityContainer RegisterType(this IUnityContainer container, Type from, Type to, string name)
            => container.RegisterType(from, to, name, null);

        public static IUnityContainer RegisterInstance<TInterface>(this IUnityContainer container, TInterface instance)
            => container.RegisterInstance(typeof(TInterface), null, instance, new ContainerControlledLifetimeManager());

        public static IUnityContainer RegisterInstance<TInterface>(this IUnityContainer container, TInterface instance, LifetimeManager lifetimeManager)
            => container.RegisterInstance(typeof(TInterface), null, instance, lifetimeManager);

        public static IUnityContainer RegisterInstance<TInterface>(this IUnityContainer container, string name, TInterface instance)
            => container.RegisterInstance(typeof(TInterface), name, instance, new ContainerControlledLifetimeManager());

        public static IUnityContainer RegisterInstance(this IUnityContainer container, Type type, object instance)
            => container.RegisterInstance(type, null, instance, new ContainerControlledLifetimeManager());

        public static T Resolve<T>(this IUnityContainer container, params ResolverOverride[] overrides)
            => (T)container.Resolve(typeof(T), null, overrides);

        public static T Resolve<T>(this IUnityContainer container, string name, params ResolverOverride[] overrides)
            => (T)container.Resolve(typeof(T), name, overrides);

        public static object Resolve(this IUnityContainer container, Type type, params ResolverOverride[] overrides)
            => container.Resolve(type, null, overrides);

        public static IEnumerable<T> ResolveAll<T>(this IUnityContainer container, params ResolverOverride[] overrides)
            => container.ResolveAll(typeof(T), overrides).Cast<T>();

        public static bool IsRegistered<T>(this IUnityContainer container) => container.IsRegistered(typeof(T), null);

        public static bool IsRegistered<T>(this IUnityContainer container, string name) => container.IsRegistered(typeof(T), name);

        public static bool IsRegistered(this IUnityContainer container, Type type) => container.IsRegistered(type, null);
    }
}
