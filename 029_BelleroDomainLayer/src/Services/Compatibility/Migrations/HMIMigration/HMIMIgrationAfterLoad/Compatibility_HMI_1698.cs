/*
 * Moves the OPC certificate list into its new place on the target and flags certificates that are
 * used twice. Migrate reads Target.dat through ScreenMigrator and descends from OPCSettings to
 * SecurityPolicy to NoOfCertification. UpdateCertifications builds a cloned property value from
 * that entry and collects its non-empty certificate paths. It raises duplicate-certificate
 * feedback on the target service when two paths are equal, share a file name, or name files with
 * identical bytes. The value is then stored under TrustedCertificates on the live target.
 * RemoveOldCertificationProperty finally removes NoOfCertification from directly under
 * SecurityPolicy, whether or not a value was found.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Bellero.Infrastructure.Interfaces.Compatibility;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigrations;
using Bellero.DomainLayer.Services.ScreenDesign.Property;
using System.IO;

namespace Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigration.HMIMIgrationAfterLoad
{
    class Compatibility_HMI_1698 : BaseCompatibilityMigrator, ICompatibilityMigrator
    {
        readonly string _projectPath;
        private string FileName = "Target.dat";
        private ITargetService targetService;
        protected ITargetService TargetService => targetService ??= (DomainServiceLocator.Default.Resolve<ITargetService>());               

        public Compatibility_HMI_1698(string currentProjectCachePath) : base(currentProjectCachePath)
        {
            _projectPath = currentProjectCachePath;
        }
        public void Migrate()
        {
            IDictionary<int, string> targetCertificationValues = new Dictionary<int, string>();
            IDictionary<string, object> targetData = ScreenMigrator.Read(FileName);
            // Stays null when Target.dat or any level of the
            // OPCSettings/SecurityPolicy/NoOfCertification chain is missing, and then no new
            // property is set.
            IPropertyValue newCerProperty = null;
            if (targetData != null && targetData.ContainsKey("Properties"))
            {
                foreach (var item in (List<object>)targetData["Properties"])
                {
                    var properties = item as IDictionary<string, object>;
                    if (properties != null && properties.TryGetValue("Name", out string propName) && propName == "OPCSettings")
                    {
                        List<object> lstValues;
                        if (!properties.TryGetValue("Value", out lstValues))
                        {
                            // An OPCSettings entry without a Value list ends the search.
                            break;
                        }
                        foreach (var opcSettings in lstValues)
                        {
                            var opcSetting = opcSettings as IDictionary<string, object>;
                            if (opcSetting.TryGetValue("Name", out propName) && propName == "SecurityPolicy")
                            {
                                List<object> lstSecuritySettingsValues;
                                if (!opcSetting.TryGetValue("Value", out lstSecuritySettingsValues))
                                {
                                    break;
                                }
                                newCerProperty = UpdateCertifications(ref targetCertificationValues, lstSecuritySettingsValues);
                                break;
                            }
                        }
                        // Only the first OPCSettings entry is examined, whether or not a
                        // SecurityPolicy was found in it.
                        break;
                    }
                }
            }
            // The indexer path uses ';' between segments and places the stored value under
            // TrustedCertificates.
            if (newCerProperty != null)
                TargetService.Target.Properties["OPCSettings;SecurityPolicy;TrustedCertificates;NoOfCertification"] = newCerProperty;

            // Runs unconditionally, so the old location is cleared even when nothing was moved.
            RemoveOldCertificationProperty();
        }

        /// <summary>
        /// Returns false if either file is missing; comparing lengths first avoids reading through
        /// the bytes when the sizes already differ.
        /// </summary>
        private bool CompareFileBytes(string file1, string file2)
        {
            if (File.Exists(file1) && File.Exists(file2))
            {
                byte[] file1Bytes = File.ReadAllBytes(file1);
                byte[] file2Bytes = File.ReadAllBytes(file2);
                if (file1Bytes.Length == file2Bytes.Length)
                {
                    return file1Bytes.SequenceEqual(file2Bytes);
                }
            }
            return false;
        }

        /// <summary>
        /// Checks every pair once, i against each later j; with n paths that is n(n-1)/2 pairs, so
        /// 4 paths give 6 checks.
        /// </summary>
        private bool IsDuplicateContent(List<string> filePaths)
        {
            for (var i = 0; i < filePaths.Count(); i++)
            {
                for (var j = i + 1; j < filePaths.Count(); j++)
                {
                    var file1 = Path.GetFileName(filePaths[i]);
                    var file2 = Path.GetFileName(filePaths[j]);
                    // Equal file names count as duplicates even in different folders, e.g.
                    // "a/cert.der" and "b/cert.der".
                    if (file1 == file2)
                    { return true; }
                    else if (CompareFileBytes(filePaths[i], filePaths[j]))
                    {
                        return true;
                    }
                }
            }
            
            return false;
        }

        private void RemoveOldCertificationProperty()
        {
            // Each step uses a null-conditional, so a missing OPCSettings or SecurityPolicy leaves
            // the target unchanged.
            var targetProp = TargetService.Target.Properties["OPCSettings"] as PropertyCollectionCore;
            IProperty secPolicies = targetProp?.Children.FirstOrDefault(x => x.Name == "SecurityPolicy");
            IProperty noOfCertificates = secPolicies?.Children.FirstOrDefault(x => x.Name == "NoOfCertification");
            (secPolicies?.Children as IList<IProperty>)?.Remove(noOfCertificates);
        }

        /// <summary>
        /// Handles only the first NoOfCertification entry in the SecurityPolicy values and returns
        /// null when there is none.
        /// </summary>
        private IPropertyValue UpdateCertifications(ref IDictionary<int, string> targetCertificationValues, List<object> lstValues)
        {
            foreach (var securitySetting in lstValues)
            {
                var settings = securitySetting as IDictionary<string, object>;
                string propName;
                if (settings != null && settings.TryGetValue("Name", out propName) && propName == "NoOfCertification")
                {
                    // The value built from the stored dictionary is cloned, and that clone is what
                    // Migrate places on the target.
                    IPropertyValue value = PropertyHelper.GetProperty(settings).Value.Clone();
                    List<string> filePaths = new List<string>();
                    foreach (IProperty prop in value.Children)
                    {
                        // Children that are not StringValue, or whose string is empty, are not
                        // treated as certificate paths.
                        if (!string.IsNullOrEmpty((prop.Value as StringValue)?.Value))
                        {
                            filePaths.Add((prop.Value as StringValue)?.Value);
                        }
                    }
                    // Exact repeated paths are caught here without touching the disk; the else-if
                    // keeps the feedback to at most one per run.
                    if (filePaths.Distinct().Count() != filePaths.Count()) 
                    {
                        TargetService.CreateFeedbackInformation(ErrorMessageKeyConstants.ERROR_MESSAGE_DUPLICATE_CERTIFICATE_USED);
                    }
                    else if(IsDuplicateContent(filePaths))
                    {
                        TargetService.CreateFeedbackInformation(ErrorMessageKeyConstants.ERROR_MESSAGE_DUPLICATE_CERTIFICATE_USED);   
                    }
                    // The value is returned even when duplicates were reported, so the move goes
                    // ahead and only feedback is added.
                    return value;
                }
            }
            return null;
        }
    }
}
