/*
 * Makes sure the target's Transfer settings carry a "Type" value. If the raw project file's
 * Transfer entry has no option named "Type", the loaded target's Transfer "Type" property is set
 * to an integer value of 0. Migrate does the file scan and UpdateTransferTypeProperty does the
 * write.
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
    /// Checks only whether the "Type" option is present in the file, never what value it holds.
    /// </summary>
    internal class Compatibility_HMI_47824 : HMIMigrations.BaseCompatibilityMigrator, ICompatibilityMigrator
    {
        #region Fields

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

        public Compatibility_HMI_47824(string currentProjectCachePath) : base(currentProjectCachePath)
        {
        }

        #endregion Constructors and Destructors

        #region Methods

        public void Migrate()
        {
            // The value written when "Type" is missing. It is never changed, so the write always
            // uses 0.
            int enableEthernetConfig = 0;
            bool isTransferFound = false;
            var fileContents = ScreenMigrator.Read(FileName);
            // No file contents or no Properties key means no update at all, because the write sits
            // inside this block.
            if (fileContents != null && fileContents.TryGetValue(TargetDefines.Properties, out var propertyValue))
            {
                var properties = propertyValue as List<object>;

                if (properties == null)
                {
                    // A Properties value that is not a List<object> also ends the migration
                    // without a write.
                    return;
                }

                foreach (var item in properties)
                {
                    if (item is IDictionary<string, object> transferProp)
                    {
                        // Only the first entry named TargetDefines.Transfer is examined; the outer
                        // break below stops the scan after it.
                        if (transferProp.TryGetValue<string>("Name", out var targetPropName) && targetPropName == TargetDefines.Transfer)
                        {
                            if (transferProp.TryGetValue<List<object>>("Value", out var transferConfig))
                            {
                                foreach (var config in transferConfig)
                                {
                                    if (config is IDictionary<string, object> configDict)
                                    {
                                        // An option named exactly "Type" is enough; its value is
                                        // not read.
                                        if (configDict.TryGetValue<string>("Name", out var strKey) && !string.IsNullOrWhiteSpace(strKey) && strKey == "Type")
                                        {
                                            isTransferFound = true;
                                            break;
                                        }
                                    }
                                }
                            }

                            break;
                        }
                        else
                        {
                            // Reached only for dictionaries before the Transfer entry, so the flag
                            // stays false until a "Type" option is found.
                            isTransferFound = false;
                        }
                    }
                }

                // Runs when there is no Transfer entry, when that entry has no Value list, or when
                // its list lacks "Type".
                if (!isTransferFound)
                {
                    UpdateTransferTypeProperty(enableEthernetConfig);
                }
            }
        }


        private void UpdateTransferTypeProperty(int enableEthernetConfig)
        {
            if (TargetService.Target.Properties[TargetDefines.Transfer] is IPropertyCollectionCore properties)
            {
                // If the target's Transfer collection has no "Type" item, nothing is added.
                var ethItem = properties.FirstOrDefault(x => x.Name == "Type");
                if (ethItem != null)
                {
                    ethItem.Value = new IntValue(enableEthernetConfig);
                }
            }
        }

        #endregion Methods
    }
}
