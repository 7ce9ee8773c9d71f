using System;
using System.Collections.Generic;

namespace Bellero.UI.Shared.Common
{
    /// <summary>
    /// The UI side's registrations and resolutions: views, view models and UI services.
    /// </summary>
    public interface IUIServiceProvider
    {
        T Resolve<T>();

        T Resolve<T>(string name);

        object Resolve(Type type);

        /// <summary>A service of the domain provider that is registered in this container.</summary>
        T GetDomainService<T>();

        void RegisterInstance<T>(T instance);

        void RegisterInstance<T>(string name, T instance);

        void RegisterSingleton<T>();

        void RegisterSingleton<TFrom, TTo>() where TTo : TFrom;

        void RegisterSingleton<TFrom, TTo>(string name) where TTo : TFrom;

        void RegisterSingleton<T>(Func<T> factory);

        void RegisterSingleton<T>(Func<IUIServiceProvider, T> factory);

        void Register<TFrom, TTo>() where TTo : TFrom;

        void Register<T>(Func<T> factory);

        /// <summary>One singleton of <typeparamref name="T"/> serves every type given.</summary>
        void RegisterManySingleton<T>(params Type[] serviceTypes);

        /// <summary>Adds the registrations listed in a section of the application config file; returns the view keys it lists.</summary>
        IReadOnlyList<(string List, string ViewKey, string ViewModelKey, string RegionName)> LoadConfiguration(string sectionName);

        /// <summary>The registration of <paramref name="type"/> under <paramref name="name"/>.</summary>
        object Resolve(Type type, string name);
    }
}
