// Stand-in for Prism 7's Unity adapter (Prism.Unity): Prism's container calls handed on to the Unity 5 container.
using System;
using Prism.Ioc;
using Unity;
using Unity.Lifetime;

namespace Prism.Unity
{
    public class UnityContainerExtension : IContainerExtension<IUnityContainer>
    {
        public UnityContainerExtension() : this(new UnityContainer())
        {
        }

        public UnityContainerExtension(IUnityContainer container)
        {
            Instance = container ?? throw new ArgumentNullException(nameof(container));
        }

        public IUnityContainer Instance { get; }

        public IContainerRegistry RegisterInstance(Type type, object instance)
        {
            Instance.RegisterInstance(type, instance);
            return this;
        }

        public IContainerRegistry RegisterSingleton(Type from, Type to)
        {
            Instance.RegisterSingleton(from, to);
            return this;
        }

        public IContainerRegistry Register(Type from, Type to)
        {
            Instance.RegisterType(from, to);
            return this;
        }

        public IContainerRegistry Register(Type from, Type to, string name)
        {
            Instance.RegisterType(from, to, name);
            return this;
        }

        public bool IsRegistered(Type type) => Instance.IsRegistered(type);

        public object Resolve(Type type) => Instance.Resolve(type);

        public object Resolve(Type type, string name) => Instance.Resolve(type, name);
    }

    public static class PrismUnityExtensions
    {
        /// <summary>The Unity container behind Prism's container abstraction.</summary>
        public static IUnityContainer GetContainer(this IContainerProvider containerProvider) =>
            ((IContainerExtension<IUnityContainer>)containerProvider).Instance;

        public static IUnityContainer GetContainer(this IContainerRegistry containerRegistry) =>
            ((IContainerExtension<IUnityContainer>)containerRegistry).Instance;
    }
}
