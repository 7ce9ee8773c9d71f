/*
 * Post-load migration that carries OPC security policy choices from Target.dat into the project's
 * target properties. Migrate starts with all six known policies enabled and overrides them with
 * any values found under OPCSettings and SecurityPolicy in the file. It writes each resulting flag
 * onto the matching child of the target's "OPCSettings;SecurityPolicy" collection, then drops the
 * Basic128Sha256SignAndEncrypt entry from that collection. A policy the file does not mention
 * therefore ends up enabled.
 */
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigrations;
using Bellero.Infrastructure.Interfaces.Compatibility;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Interface;

namespace Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigration.HMIMIgrationAfterLoad
{
    internal class Compatibility_HMI_46087 : BaseCompatibilityMigrator, ICompatibilityMigrator
    {
        private string FileName = "Target.dat";
        private ITargetService targetService;
        /// <summary>
        /// The service is resolved on first use and cached for later calls.
        /// </summary>
        protected ITargetService TargetService => this.targetService ?? (this.targetService = DomainServiceLocator.Default.Resolve<ITargetService>());
        
        public Compatibility_HMI_46087(string currentProjectCachePath) : base(currentProjectCachePath)
        {
        }

        public void Migrate()
        {
            // These six names are the only policies written back. Entries in the file or on the
            // target with other names are not changed by the sync loop below.
            Dictionary<string, bool> securityPolicyConfiguration = new Dictionary<string, bool>()
            {
                {"Basic128Rsa15Sign", true},
                {"Basic128Rsa15SignAndEncrypt", true},
                {"Basic256Sign", true},
                {"Basic256SignAndEncrypt", true},
                {"Basic256Sha256Sign", true},
                {"Basic256Sha256SignAndEncrypt", true}
            };

            var data = ScreenMigrator.Read(this.FileName);

            if (data != null
                && data.ContainsKey("Properties"))
            {
                // The scan stops at the first "OPCSettings" entry. A missing "Value" list at
                // either level ends the search and keeps the defaults.
                foreach (var property in (System.Collections.Generic.List<object>)data["Properties"])
                {
                    if (property is IDictionary<string, object> aDictionary
                        && aDictionary.TryGetValue("Name", out string propertyName) && propertyName == "OPCSettings")
                    {
                        if (!aDictionary.TryGetValue("Value", out System.Collections.Generic.List<object> values))
                        {
                            break;
                        }
                        
                        foreach (var opcProperty in  values)
                        {
                            if (opcProperty is IDictionary<string, object> opcPropertyDictionary 
                                && opcPropertyDictionary.TryGetValue("Name", out propertyName) && propertyName == "SecurityPolicy")
                            {
                                if (!opcPropertyDictionary.TryGetValue("Value", out System.Collections.Generic.List<object> securityPolicys))
	                            {
		                            break;
	                            }
                                
                                // For example, if the file lists Basic256Sign with Value false,
                                // that key becomes false while the other five stay true.
                                DeriveSecurityPolicy(ref securityPolicyConfiguration, securityPolicys);
	                            break;
                            }
                        }
                        break;
                    }
                }
            }

            var securityPolicyProperty = this.TargetService.Target.Properties["OPCSettings;SecurityPolicy"];
            // Nothing is written when the target property is null or is not a property collection.
            if ((securityPolicyProperty as IPropertyCollectionCore) != null)
            {
                foreach (var item in securityPolicyConfiguration)
                {
                    var securityPolicies = ((IPropertyCollectionCore)securityPolicyProperty).FirstOrDefault(x => x.Name == item.Key);
                    // Only children whose current bool differs are replaced, so unchanged policies
                    // keep their existing value objects.
                    if (securityPolicies != null 
                        && ((BoolValue)securityPolicies.Value).Value != item.Value)
                    {
                        securityPolicies.Value = new BoolValue(item.Value);
                    }
                }

                var basic128sha256SignAndEncrypt =
                    ((IPropertyCollectionCore) securityPolicyProperty).FirstOrDefault(x =>
                        x.Name == "Basic128Sha256SignAndEncrypt");
                // This entry is not one of the six names, and it is removed after the sync
                // whenever it is present.
                if (basic128sha256SignAndEncrypt != null)
                {
	                ((IPropertyCollectionCore) securityPolicyProperty).Remove(basic128sha256SignAndEncrypt);
                }

            }
        }

        private void DeriveSecurityPolicy(ref Dictionary<string, bool> targetPropertyDictonary, List<object> lstValues)
        {
            foreach (var oneOpcSecurityPolicyConfiguration in lstValues)
            {
                // An entry is applied only when its name is already one of the dictionary keys, so
                // policies in the file cannot add new keys. A later entry with the same name
                // overrides an earlier one.
                if ((oneOpcSecurityPolicyConfiguration is IDictionary<string,object> aDictionary)
                    && aDictionary.TryGetValue("Name", out string opcSecurityPolicyName) && targetPropertyDictonary.ContainsKey(opcSecurityPolicyName))
                {
                    aDictionary.TryGetValue("Value", out bool opcPropertySecurityPolicyValue);
                    targetPropertyDictonary[opcSecurityPolicyName] = opcPropertySecurityPolicyValue;
                }
            }
        }
    }
}
