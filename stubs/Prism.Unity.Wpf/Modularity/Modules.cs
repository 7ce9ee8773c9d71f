// Stand-in for Prism 7's modularity (Prism.Modularity): module descriptions, catalogs and the manager that starts modules.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using Prism.Ioc;

namespace Prism.Modularity
{
    public interface IModule
    {
        void RegisterTypes(IContainerRegistry containerRegistry);

        void OnInitialized(IContainerProvider containerProvider);
    }

    public enum InitializationMode
    {
        WhenAvailable,
        OnDemand
    }

    public enum ModuleState
    {
        NotStarted,
        Initialized
    }

    public interface IModuleInfo
    {
        string ModuleName { get; set; }
        string ModuleType { get; set; }
        string Ref { get; set; }
        InitializationMode InitializationMode { get; set; }
        Collection<string> DependsOn { get; set; }
        ModuleState State { get; set; }
    }

    public class ModuleInfo : IModuleInfo
    {
        public ModuleInfo()
        {
        }

        public ModuleInfo(string name, string type, params string[] dependsOn)
        {
            ModuleName = name;
            ModuleType = type;
            DependsOn = new Collection<string>(dependsOn?.ToList() ?? new List<string>());
        }

        public string ModuleName { get; set; }
        public string ModuleType { get; set; }
        public string Ref { get; set; }
        public InitializationMode InitializationMode { get; set; }
        public Collection<string> DependsOn { get; set; } = new Collection<string>();
        public ModuleState State { get; set; }
    }

    public class ModularityException : Exception
    {
        public ModularityException(string message) : base(message)
        {
        }

        public ModularityException(string message, Exception inner) : base(message, inner)
        {
        }
    }

    public interface IModuleCatalog
    {
        IEnumerable<IModuleInfo> Modules { get; }

        IModuleCatalog AddModule(IModuleInfo moduleInfo);

        void Initialize();
    }

    public class ModuleCatalog : IModuleCatalog
    {
        private readonly List<IModuleInfo> _items = new List<IModuleInfo>();
        private bool _isLoaded;

        public IEnumerable<IModuleInfo> Modules => _items;

        public IList<IModuleInfo> Items => _items;

        public virtual IModuleCatalog AddModule(IModuleInfo moduleInfo)
        {
            _items.Add(moduleInfo);
            return this;
        }

        public virtual void Initialize()
        {
            if (!_isLoaded)
            {
                Load();
            }

            Validate();
        }

        public virtual void Load()
        {
            _isLoaded = true;
            InnerLoad();
        }

        protected virtual void InnerLoad()
        {
        }

        /// <summary>Names must be unique and every dependency must name a module of the catalog.</summary>
        protected virtual void Validate()
        {
            var names = new HashSet<string>();
            foreach (var module in _items)
            {
                if (!names.Add(module.ModuleName))
                {
                    throw new ModularityException($"A module named '{module.ModuleName}' is in the catalog twice.");
                }
            }

            foreach (var module in _items)
            {
                foreach (var dependency in module.DependsOn ?? new Collection<string>())
                {
                    if (!names.Contains(dependency))
                    {
                        throw new ModularityException($"Module '{module.ModuleName}' depends on the unknown module '{dependency}'.");
                    }
                }
            }
        }

        /// <summary>The modules in an order where each comes after the modules it depends on.</summary>
        public virtual IEnumerable<IModuleInfo> CompleteListWithDependencies(IEnumerable<IModuleInfo> modules)
        {
            var byName = _items.ToDictionary(m => m.ModuleName);
            var result = new List<IModuleInfo>();
            var visiting = new HashSet<string>();

            void Visit(IModuleInfo module)
            {
                if (result.Contains(module))
                {
                    return;
                }

                if (!visiting.Add(module.ModuleName))
                {
                    throw new ModularityException($"Module '{module.ModuleName}' is part of a dependency cycle.");
                }

                foreach (var dependency in module.DependsOn ?? new Collection<string>())
                {
                    Visit(byName[dependency]);
                }

                result.Add(module);
            }

            foreach (var module in modules)
            {
                Visit(module);
            }

            return result;
        }

        protected static string GetFileAbsoluteUri(string filePath)
        {
            var fullPath = Path.IsPathRooted(filePath) ? filePath : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, filePath);
            return new Uri(fullPath, UriKind.Absolute).AbsoluteUri;
        }
    }

    /// <summary>Adds every module class found in the assemblies of a directory.</summary>
    public class DirectoryModuleCatalog : ModuleCatalog
    {
        public string ModulePath { get; set; }

        protected override void InnerLoad()
        {
            if (string.IsNullOrEmpty(ModulePath))
            {
                throw new InvalidOperationException("ModulePath cannot be empty.");
            }

            if (!Directory.Exists(ModulePath))
            {
                throw new InvalidOperationException($"Directory {ModulePath} was not found.");
            }

            foreach (var file in Directory.GetFiles(ModulePath, "*.dll"))
            {
                Assembly assembly;
                try
                {
                    assembly = Assembly.LoadFrom(file);
                }
                catch (BadImageFormatException)
                {
                    continue;
                }

                Type[] types;
                try
                {
                    types = assembly.GetExportedTypes();
                }
                catch (ReflectionTypeLoadException)
                {
                    continue;
                }

                foreach (var type in types.Where(t => typeof(IModule).IsAssignableFrom(t) && !t.IsAbstract && t.IsClass))
                {
                    if (Items.Any(m => m.ModuleName == type.Name))
                    {
                        continue;
                    }

                    AddModule(new ModuleInfo(type.Name, type.AssemblyQualifiedName) { Ref = new Uri(file).AbsoluteUri });
                }
            }
        }
    }

    public interface IModuleManager
    {
        void Run();
    }

    /// <summary>Loads the assembly of each module that starts with the application, builds the module and initializes it.</summary>
    public class ModuleManager : IModuleManager
    {
        private readonly IContainerExtension _container;
        private readonly IModuleCatalog _catalog;

        public ModuleManager(IContainerExtension container, IModuleCatalog catalog)
        {
            _container = container;
            _catalog = catalog;
        }

        public void Run()
        {
            _catalog.Initialize();
            var startupModules = _catalog.Modules.Where(m => m.InitializationMode == InitializationMode.WhenAvailable);
            var ordered = _catalog is ModuleCatalog moduleCatalog ? moduleCatalog.CompleteListWithDependencies(startupModules) : startupModules;
            foreach (var moduleInfo in ordered)
            {
                if (moduleInfo.State == ModuleState.NotStarted)
                {
                    LoadAndInitialize(moduleInfo);
                }
            }
        }

        private void LoadAndInitialize(IModuleInfo moduleInfo)
        {
            try
            {
                if (!string.IsNullOrEmpty(moduleInfo.Ref))
                {
                    Assembly.LoadFrom(new Uri(moduleInfo.Ref).LocalPath);
                }

                var moduleType = Type.GetType(moduleInfo.ModuleType, true);
                var module = (IModule)_container.Resolve(moduleType);
                module.RegisterTypes(_container);
                module.OnInitialized(_container);
                moduleInfo.State = ModuleState.Initialized;
            }
            catch (Exception ex)
            {
                throw new ModularityException($"Module '{moduleInfo.ModuleName}' failed to initialize.", ex);
            }
        }
    }
}
