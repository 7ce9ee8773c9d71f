// Stand-in for Prism 7's configuration module catalog (Prism.Modularity): modules listed in a "modules" config section.
using System;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Linq;

namespace Prism.Modularity
{
    public interface IConfigurationStore
    {
        ModulesConfigurationSection RetrieveModuleConfigurationSection();
    }

    /// <summary>The application's own config file.</summary>
    public class ConfigurationStore : IConfigurationStore
    {
        public ModulesConfigurationSection RetrieveModuleConfigurationSection() =>
            ConfigurationManager.GetSection("modules") as ModulesConfigurationSection;
    }

    public class ConfigurationModuleCatalog : ModuleCatalog
    {
        public IConfigurationStore Store { get; set; } = new ConfigurationStore();

        protected override void InnerLoad()
        {
            var section = Store.RetrieveModuleConfigurationSection();
            if (section == null)
            {
                throw new ModularityException("The configuration has no modules section.");
            }

            foreach (ModuleConfigurationElement element in section.Modules)
            {
                var dependsOn = element.Dependencies.Cast<ModuleDependencyConfigurationElement>().Select(d => d.ModuleName).ToList();
                AddModule(new ModuleInfo(element.ModuleName, element.ModuleType)
                {
                    Ref = string.IsNullOrEmpty(element.AssemblyFile) ? null : GetFileAbsoluteUri(element.AssemblyFile),
                    InitializationMode = element.StartupLoaded ? InitializationMode.WhenAvailable : InitializationMode.OnDemand,
                    DependsOn = new Collection<string>(dependsOn)
                });
            }
        }
    }

    public class ModulesConfigurationSection : ConfigurationSection
    {
        [ConfigurationProperty("", IsDefaultCollection = true, IsKey = false)]
        public ModuleConfigurationElementCollection Modules
        {
            get => (ModuleConfigurationElementCollection)base[""];
            set => base[""] = value;
        }
    }

    [ConfigurationCollection(typeof(ModuleConfigurationElement), AddItemName = "module", CollectionType = ConfigurationElementCollectionType.BasicMap)]
    public class ModuleConfigurationElementCollection : ConfigurationElementCollection
    {
        public override ConfigurationElementCollectionType CollectionType => ConfigurationElementCollectionType.BasicMap;

        protected override string ElementName => "module";

        public int ModuleCount => Count;

        public ModuleConfigurationElement this[int index] => (ModuleConfigurationElement)BaseGet(index);

        protected override ConfigurationElement CreateNewElement() => new ModuleConfigurationElement();

        protected override object GetElementKey(ConfigurationElement element) => ((ModuleConfigurationElement)element).ModuleName;
    }

    public class ModuleConfigurationElement : ConfigurationElement
    {
        [ConfigurationProperty("assemblyFile", IsRequired = true)]
        public string AssemblyFile
        {
            get => (string)base["assemblyFile"];
            set => base["assemblyFile"] = value;
        }

        [ConfigurationProperty("moduleType", IsRequired = true)]
        public string ModuleType
        {
            get => (string)base["moduleType"];
            set => base["moduleType"] = value;
        }

        [ConfigurationProperty("moduleName", IsRequired = true, IsKey = true)]
        public string ModuleName
        {
            get => (string)base["moduleName"];
            set => base["moduleName"] = value;
        }

        [ConfigurationProperty("startupLoaded", IsRequired = false, DefaultValue = true)]
        public bool StartupLoaded
        {
            get => (bool)base["startupLoaded"];
            set => base["startupLoaded"] = value;
        }

        [ConfigurationProperty("dependencies", IsDefaultCollection = true, IsKey = false)]
        public ModuleDependencyCollection Dependencies
        {
            get => (ModuleDependencyCollection)base["dependencies"];
            set => base["dependencies"] = value;
        }
    }

    [ConfigurationCollection(typeof(ModuleDependencyConfigurationElement), AddItemName = "dependency", CollectionType = ConfigurationElementCollectionType.BasicMap)]
    public class ModuleDependencyCollection : ConfigurationElementCollection
    {
        public override ConfigurationElementCollectionType CollectionType => ConfigurationElementCollectionType.BasicMap;

        protected override string ElementName => "dependency";

        protected override ConfigurationElement CreateNewElement() => new ModuleDependencyConfigurationElement();

        protected override object GetElementKey(ConfigurationElement element) => ((ModuleDependencyConfigurationElement)element).ModuleName;
    }

    public class ModuleDependencyConfigurationElement : ConfigurationElement
    {
        [ConfigurationProperty("moduleName", IsRequired = true, IsKey = true)]
        public string ModuleName
        {
            get => (string)base["moduleName"];
            set => base["moduleName"] = value;
        }
    }
}
