/*
 * Builds the Prism modules section at startup. ModulesConfigCreator merges the module configs
 * found under the base directory's Modules folder into a cache file, which is then opened as a
 * mapped exe configuration. Its "modules" section is returned, or null when that section is not a
 * ModulesConfigurationSection.
 */
using Bellero.UI.Shared.Helpers;
using Prism.Modularity;
using System;
using System.Configuration;
using System.IO;

namespace Bellero.Main
{
    public class ModuleCatalogStore : IConfigurationStore
    {
        private const string Modules = "Modules";
        public ModulesConfigurationSection RetrieveModuleConfigurationSection()
        {
            ModulesConfigCreator creator = new ModulesConfigCreator();
            string moduleConfigPath = creator.CreateModulesConfigFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Modules));
            var exeMap = new ExeConfigurationFileMap { ExeConfigFilename = moduleConfigPath };
            var mergedConfig = ConfigurationManager.OpenMappedExeConfiguration(exeMap, ConfigurationUserLevel.None);
            return mergedConfig.GetSection("modules") as ModulesConfigurationSection;
        }
    }
}
