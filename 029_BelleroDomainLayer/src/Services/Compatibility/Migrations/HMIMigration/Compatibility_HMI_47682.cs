/*
 * Copies two preference flags, hardware configuration and Ethernet download, from the raw project
 * file into the loaded target's Perferences collection. Migrate reads the file through
 * ScreenMigrator, scans its Properties list for the Perferences entry and pulls the boolean values
 * of the two options. When they are not found, it falls back to false for hardware configuration
 * and true for Ethernet download. UpdateRelativeProperty then writes those values into the
 * target's properties, replacing only entries whose current value differs.
 */
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Services.Target;
using Bellero.Infrastructure.Interfaces.Compatibility;
using Bellero.SharedInterfaces.Interfaces;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface;

namespace Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigration
{
    /// <summary>
    /// Class created to resolve Perferences properties missing.
    /// </summary>
    internal class Compatibility_HMI_47682 : HMIMigrations.BaseCompatibilityMigrator, ICompatibilityMigrator
    {
        #region Fields

        /// <summary>
        /// Cached target service, filled on the first read of TargetService.
        /// </summary>
        private ITargetService targetService;

        #endregion Fields

        #region Properties

        protected ITargetService TargetService => targetService ?? (targetService = DomainServiceLocator.Default.Resolve<ITargetService>());

        #endregion Properties

        #region Fields

        /// <summary>
        /// Name of the project file that Migrate reads, taken from TargetDefines.
        /// </summary>
        private string FileName = TargetDefines.FileName;

        #endregion Fields

        #region Constructors and Destructors

        public Compatibility_HMI_47682(string currentProjectCachePath) : base(currentProjectCachePath)
        {
        }

        #endregion Constructors and Destructors

        #region Methods

        public void Migrate()
        {
            // Defaults used when the file has no readable entry: hardware configuration off,
            // Ethernet download on. When the file contents are missing or have no Properties key,
            // these defaults are still written to the target.
            bool enableHardwareConfig = false;
            bool enableEthernet = true;
            var fileContents = ScreenMigrator.Read(FileName);
            if (fileContents != null && fileContents.TryGetValue(TargetDefines.Properties, out var propertyValue))
            {
                var properties = propertyValue as List<object>;

                // A Properties value that is not a List<object> ends the migration without
                // updating the target. A missing file, by contrast, still applies the defaults.
                if (properties == null)
                {
                    return;
                }

                foreach (var item in properties)
                {
                    if (item is IDictionary<string, object> preferences)
                    {
                        if (preferences.TryGetValue<string>("Name", out var name)
                            && name == TargetDefines.Perferences)
                        {
                            // If the Perferences entry has no Value list, the scan stops and the
                            // defaults are applied.
                            if (!preferences.TryGetValue<List<object>>("Value", out var value))
                            {
                                break;
                            }

                            foreach (var pref in value)
                            {
                                if (pref is IDictionary<string, object> option)
                                {
                                    if (option.TryGetValue<string>("Name", out var strKey) && !string.IsNullOrWhiteSpace(strKey))
                                    {
                                        if (strKey == TargetDefines.EnableHardwareConfiguration)
                                        {
                                            // An option that names a flag but has no readable
                                            // boolean Value forces that flag to false. For
                                            // Ethernet download this overrides the true default,
                                            // so an option with a missing value gives false, not
                                            // true.
                                            if (!option.TryGetValue("Value", out enableHardwareConfig))
                                            {
                                                enableHardwareConfig = false;
                                            }
                                        }
                                    }

                                    if (option.TryGetValue<string>("Name", out var etherStrKey) && !string.IsNullOrWhiteSpace(etherStrKey))
                                    {
                                        if (etherStrKey == TargetDefines.EnableEthernetDownload)
                                        {
                                            if (!option.TryGetValue("Value", out enableEthernet))
                                            {
                                                enableEthernet = false;
                                            }
                                        }
                                    }
                                }
                            }

                            // Only the first Perferences entry is read; later entries with the
                            // same name are ignored.
                            break;
                        }
                    }
                }
            }

            UpdateRelativeProperty(enableHardwareConfig, enableEthernet);
        }

        private void UpdateRelativeProperty(bool enableHardwareConfig, bool enableEthernet)
        {
            // If the target has no Perferences collection of the expected type, nothing is
            // written.
            if (TargetService.Target.Properties[TargetDefines.Perferences] is IPropertyCollectionCore properties)
            {
                var item = properties.FirstOrDefault(x => x.Name == TargetDefines.EnableHardwareConfiguration);
                if (item != null)
                {
                    // A value that is not a BoolValue gives null here, which never equals a bool,
                    // so it is replaced. A BoolValue already holding the wanted flag is left as
                    // is. A missing option item is never created.
                    if ((item.Value as BoolValue)?.Value != enableHardwareConfig)
                    {
                        item.Value = new BoolValue(enableHardwareConfig);
                    }
                }

                var ethItem = properties.FirstOrDefault(x => x.Name == TargetDefines.EnableEthernetDownload);
                if (ethItem != null)
                {
                    if ((ethItem.Value as BoolValue)?.Value != enableEthernet)
                    {
                        ethItem.Value = new BoolValue(enableEthernet);
                    }
                }
            }
        }

        #endregion Methods
    }
}
