/*
 * Brings the live target's EnableAutoLogout setting in line with the value stored on disk. Migrate
 * reads Target.dat through ScreenMigrator and finds the top-level property named SecuritySettings.
 * From its children it reads the EnableAutoLogout value, which is false when the property or its
 * value is absent. It then compares that with the target's SecuritySettings collection and
 * replaces the BoolValue only when the two differ.
 */
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigrations;
using Bellero.Infrastructure.Interfaces.Compatibility;
using Bellero.SharedInterfaces.Interfaces;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface;

namespace Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigration
{
    class Compatibility_HMI_46090 : BaseCompatibilityMigrator, ICompatibilityMigrator
    {
        private string FileName = "Target.dat";
        private ITargetService targetService;
        protected ITargetService TargetService => targetService ??= (DomainServiceLocator.Default.Resolve<ITargetService>());

        public Compatibility_HMI_46090(string currentProjectCachePath) : base(currentProjectCachePath)
        {
        }

        public void Migrate()
        {
            // Stays false unless a stored EnableAutoLogout value is found, so a project without
            // one ends with auto logout off.
            var enableAutoLogout = false;
            var targetData = ScreenMigrator.Read(FileName);
            if (targetData != null && targetData.ContainsKey("Properties"))
            {
                // "Properties" is expected to hold a JSON array, which the parser exposes as
                // List<object>.
                foreach (var item in (List<object>)targetData["Properties"])
                {
                    var property = item as IDictionary<string, object>;
                    if (property != null && property.TryGetValue("Name", out string propName) && propName == "SecuritySettings")
                    {
                        List<object> lstValues;
                        if (!property.TryGetValue("Value", out lstValues))
                        {
                            // A SecuritySettings entry without a Value list ends the search,
                            // keeping the false default.
                            break;
                        }

                        foreach (var securitySettingItem in lstValues)
                        {
                            var securitySetting = securitySettingItem as IDictionary<string, object>;
                            if (securitySetting.TryGetValue("Name", out propName) && propName == "EnableAutoLogout")
                            {
                                // A missing Value resets the flag to false, since a failed
                                // TryGetValue need not leave the earlier value.
                                if (!securitySetting.TryGetValue("Value", out enableAutoLogout))
                                {
                                    enableAutoLogout = false;
                                }
                                break;
                            }
                        }
                        // Only the first SecuritySettings entry is considered.
                        break;
                    }
                }
            }

            // If SecuritySettings is not a property collection on the live target, nothing is
            // changed.
            if (TargetService.Target.Properties["SecuritySettings"] is IPropertyCollectionCore securitySettings)
            {
                var enableAutoLogoutProperty = securitySettings.FirstOrDefault(x => x.Name == "EnableAutoLogout");

                // Replacing only on a mismatch leaves matching values untouched, and a new
                // BoolValue is assigned rather than the existing one being changed.
                if (enableAutoLogoutProperty != null && ((BoolValue)enableAutoLogoutProperty.Value).Value != enableAutoLogout)
                {
                    enableAutoLogoutProperty.Value = new BoolValue(enableAutoLogout);
                }
            }
        }
    }
}
