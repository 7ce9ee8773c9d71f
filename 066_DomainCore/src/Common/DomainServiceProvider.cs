/*
 * A small container that maps each service type to one registration and builds services on
 * request. RegisterServices fills the map from the static Instance; nothing is built until
 * GetService first asks for a type, and then Build picks a constructor whose parameter types are
 * all registered keys and resolves each parameter through GetService in turn. Singletons are
 * created once per registration, while transients and the CreateInstance methods build anew on
 * each call. A type that is not registered resolves to null or default rather than throwing; only
 * Build and CreateInstance throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Domain.Core.DataLoggingManagement;
using Domain.Core.ProjectManagement;
using Domain.Core.UserManagement;
using Domain.Core.VariableManagement;

namespace Domain.Core.Common
{
    /// <summary>
    /// A small service container for the domain layer: transient and singleton registrations by service type,
    /// constructor injection from the registered services. A later registration of a type replaces the earlier one.
    /// </summary>
    public sealed class DomainServiceProvider : IDomainServiceProvider
    {
        private sealed class Registration
        {
            /// <summary>
            /// Produces the service; for a singleton it runs at most once.
            /// </summary>
            private readonly Func<object> _create;
            private readonly bool _isSingleton;
            private readonly object _sync = new object();
            /// <summary>
            /// The cached singleton, valid only once _created is set.
            /// </summary>
            private object _instance;
            /// <summary>
            /// Kept apart from _instance so that a factory returning null is not run again on the
            /// next call.
            /// </summary>
            private bool _created;

            public Registration(Func<object> create, bool isSingleton)
            {
                _create = create;
                _isSingleton = isSingleton;
            }

            public object Get()
            {
                // A transient runs its factory on every call, so each caller gets its own object
                // and no lock is needed.
                if (!_isSingleton)
                {
                    return _create();
                }

                // Without the lock, two threads asking for the same singleton at once could each
                // run the factory and get different objects.
                lock (_sync)
                {
                    if (!_created)
                    {
                        _instance = _create();
                        _created = true;
                    }

                    return _instance;
                }
            }
        }

        private readonly Dictionary<Type, Registration> _registrations = new Dictionary<Type, Registration>();

        private DomainServiceProvider()
        {
        }

        /// <summary>
        /// The constructor is private, so this is the only container; RegisterServices must run on
        /// it before any service is resolved.
        /// </summary>
        public static IDomainServiceProvider Instance { get; } = new DomainServiceProvider();

        public void RegisterServices()
        {
            // Lets any constructor that takes an IDomainServiceProvider receive this container
            // through Build.
            AddSingleton<IDomainServiceProvider>(this);
            AddSingleton<IPatchFactory, PatchFactory>();
            AddSingleton<ProjectStore, ProjectStore>();
            AddSingleton<IAppEnvService, AppEnvService>();
            AddSingleton<IProjectService, ProjectService>();
            AddSingleton<IUserManagementService, UserManagementService>();
            AddSingleton<ILoggingService, LoggingService>();
            AddSingleton<IVariableService, VariableService>();
            AddSingleton<IScanRateService, ScanRateService>();
            AddSingleton<RecipeManagement.IRecipeService, RecipeManagement.RecipeService>();
            AddSingleton<AlarmManagement.IAlarmService, AlarmManagement.AlarmService>();
            AddSingleton<TargetManagement.ITargetService, TargetManagement.TargetService>();
            AddSingleton<IServiceFactory, ServiceFactory>();
            AddSingleton<LanguageManagement.ILanguageService, LanguageManagement.LanguageService>();
            AddSingleton<ConverterManagement.IConverterService, ConverterManagement.ConverterService>();
            AddSingleton<CrossReferenceManagement.ICrossReferenceService, CrossReferenceManagement.CrossReferenceService>();
            AddSingleton<PropertySystem.IPropertyDefinitionStore, PropertySystem.PropertyDefinitionStore>();
            AddSingleton<ValidationSystem.IValidationDataProviderService, ValidationSystem.ValidationDataProviderService>();
            AddSingleton<ValidationSystem.IConditionChecker, ValidationSystem.ConditionChecker>();
            AddSingleton<Scripting.IScriptDefinitionStore, Scripting.ScriptDefinitionStore>();
            AddSingleton<SystemArchitecture.IDriverService, SystemArchitecture.DriverService>();
            AddSingleton<AccessoryManagement.IAccessoryService, AccessoryManagement.AccessoryService>();
            AddSingleton<SystemArchitecture.IDriverManagerInterface, SystemArchitecture.DriverManagerInterface>();
            AddSingleton<PropertySystem.IPropertyObjectFactory, PropertySystem.PropertyObjectFactory>();
            AddSingleton<ProjectManagement.IDataChangeTracker, ProjectManagement.DataChangeTracker>();
            AddSingleton<SystemArchitecture.IDeviceInfo, SystemArchitecture.DeviceInfo>();
            AddSingleton<SystemArchitecture.TargetProvider, SystemArchitecture.TargetProvider>();
            // The factory resolves the concrete TargetProvider registration, so TargetProvider,
            // ITargetProvider and ISupportedTargetProvider all return one shared object rather
            // than three.
            AddSingleton<SystemArchitecture.ITargetProvider, SystemArchitecture.TargetProvider>(p => p.GetService<SystemArchitecture.TargetProvider>());
            AddSingleton<LanguageManagement.IFontInfoProvider, LanguageManagement.FontInfoProvider>();
            AddSingleton<SystemArchitecture.ISupportedTargetProvider, SystemArchitecture.TargetProvider>(p => p.GetService<SystemArchitecture.TargetProvider>());
            AddSingleton<IApplicationLimits, ApplicationLimits>();
            AddSingleton<ScreenDesign.IScreenDesignService, ScreenDesign.ScreenDesignService>();
            AddSingleton<BindingSystem.IBindingTextParser, BindingSystem.BindingTextParser>();
            AddSingleton<BindingSystem.IBindingService, BindingSystem.BindingService>();
            // The explicit factory passes the store its two fixed kinds instead of letting Build
            // choose a constructor.
            AddSingleton<PropertySystem.IEnumDefinitionStore, PropertySystem.EnumDefinitionStore>(_ => new PropertySystem.EnumDefinitionStore(new[] { ConverterManagement.ConverterKinds.Definition, Scripting.ScriptBlockKinds.Storage }));
            AddSingleton<Serialization.IPropertyObjectSerializer, Serialization.PropertyObjectSerializer>();
            AddSingleton<IResourceProviderFactory, ResourceProviderFactory>();
            AddSingleton<PropertySystem.ISourceInfoProviderFactory, PropertySystem.SourceInfoProviderFactory>();
            // The singleton here is the delegate, not a screen service: each call of the delegate
            // with a screen id creates a new ScreenService for that screen.
            AddSingleton<Func<Guid, ScreenDesign.IScreenService>, Func<Guid, ScreenDesign.IScreenService>>(p => screenId => new ScreenDesign.ScreenService(p.GetService<ProjectStore>(), p, screenId));
            AddSingleton<Func<Guid, ILocalVariableService>, Func<Guid, ILocalVariableService>>(p => screenId => new LocalVariableService(p.GetService<ProjectStore>(), p, screenId));
            AddSingleton<Scripting.IScriptBlockServiceFactory, Scripting.ScriptBlockServiceFactory>();
        }

        public void AddTransient<TService, TImplementation>() where TImplementation : TService =>
            Add(typeof(TService), new Registration(() => Build(typeof(TImplementation)), false));

        public void AddSingleton<TService, TImplementation>() where TImplementation : TService =>
            Add(typeof(TService), new Registration(() => Build(typeof(TImplementation)), true));

        public void AddSingleton<TService>(TService instance) =>
            Add(typeof(TService), new Registration(() => instance, true));

        public void AddSingleton<TService, TImplementation>(Func<IDomainServiceProvider, TImplementation> factory) where TImplementation : TService =>
            Add(typeof(TService), new Registration(() => factory(this), true));

        /// <summary>
        /// For an unregistered type this returns default(T), which is null for a reference type.
        /// </summary>
        public T GetService<T>() => (T)(GetService(typeof(T)) ?? default(T));

        public object GetService(Type serviceType)
        {
            Registration registration;
            // The lock covers only the lookup; Get runs after it is released, so building a
            // service never holds the dictionary lock.
            lock (_registrations)
            {
                _registrations.TryGetValue(serviceType, out registration);
            }

            return registration?.Get();
        }

        /// <summary>
        /// Builds T whether or not T is registered; the result is new on each call and is not
        /// stored.
        /// </summary>
        public T CreateInstance<T>() => (T)Build(typeof(T));

        private void Add(Type serviceType, Registration registration)
        {
            lock (_registrations)
            {
                _registrations[serviceType] = registration;
            }
        }

        private bool IsRegistered(Type type)
        {
            lock (_registrations)
            {
                return _registrations.ContainsKey(type);
            }
        }

        /// <summary>Uses the public constructor with the most parameters that are all registered services.</summary>
        private object Build(Type type)
        {
            // Lookup is by exact parameter type, so a parameter typed as a base class or interface
            // that has no registration of its own rules its constructor out. A parameterless
            // constructor always qualifies, since All is true for no parameters. Example: with
            // ctor(ProjectStore, ITargetService) and ctor() and both types registered, the
            // two-parameter one wins.
            var constructor = type.GetConstructors(BindingFlags.Public | BindingFlags.Instance)
                .OrderByDescending(c => c.GetParameters().Length)
                .FirstOrDefault(c => c.GetParameters().All(p => IsRegistered(p.ParameterType)));
            if (constructor == null)
            {
                throw new InvalidOperationException($"{type.FullName} has no public constructor whose parameters are all registered services.");
            }

            var arguments = constructor.GetParameters().Select(p => GetService(p.ParameterType)).ToArray();
            return constructor.Invoke(arguments);
        }

        public T CreateInstance<T>(params object[] arguments)
        {
            // Null arguments are dropped first, because they match no parameter type and would
            // otherwise stay unused and reject every constructor.
            var given = (arguments ?? new object[0]).Where(a => a != null).ToList();
            foreach (var constructor in typeof(T).GetConstructors(BindingFlags.Public | BindingFlags.Instance).OrderByDescending(c => c.GetParameters().Length))
            {
                // Each constructor starts again from the full list of given arguments.
                var unused = new List<object>(given);
                var values = new List<object>();
                foreach (var parameter in constructor.GetParameters())
                {
                    // A given argument is preferred over a registered service of the same type,
                    // and it is used at most once. Example: ctor(ProjectStore store, Guid id)
                    // called with one Guid takes the store from the registrations and the boxed
                    // Guid from the arguments.
                    var argument = unused.FirstOrDefault(a => parameter.ParameterType.IsInstanceOfType(a));
                    if (argument != null)
                    {
                        unused.Remove(argument);
                        values.Add(argument);
                    }
                    else if (IsRegistered(parameter.ParameterType))
                    {
                        values.Add(GetService(parameter.ParameterType));
                    }
                    else
                    {
                        // An unfillable parameter abandons this constructor; values is then too
                        // short, so the check below fails and the next shorter constructor is
                        // tried.
                        break;
                    }
                }

                // A constructor is accepted only when every parameter is filled and every given
                // argument has been placed, so extra arguments cannot be silently ignored.
                if (values.Count == constructor.GetParameters().Length && unused.Count == 0)
                {
                    return (T)constructor.Invoke(values.ToArray());
                }
            }

            throw new InvalidOperationException($"{typeof(T).FullName} has no public constructor that takes the given arguments and registered services.");
        }
    }
}
