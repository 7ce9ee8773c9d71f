/*
 * Gathers what a target needs at run time into an output folder: driver folders, the IME
 * resources, a compiled target configuration script, and the OPC UA certificates and CRLs. Collect
 * is the entry point and runs these steps in a fixed order. The driver folder and IME folder names
 * come from two tables keyed by the upper-cased target type and OS joined together. In Simulation
 * mode the Windows drivers are always chosen and no IME is collected. Certificates and CRLs move
 * in two stages: the files listed in the target properties first refresh copies in the project
 * cache, and then each cache folder replaces a pki folder under the simulation or transfer path.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Device;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.Modules.Simulation.Helpers;
using Bellero.ScriptServices.ScriptHost.Helper;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Helpers
{
    internal static class RuntimeDataCollector
    {
        /// <summary>
        /// The keys are compared with the string built in DriverDirectoryOf. Two keys map to
        /// "DriversW", which is also the fallback for any key not in the table.
        /// </summary>
        private static readonly IDictionary<string, string> DriverDirectoryTable = new Dictionary<string, string>()
        {
            {"KANPAILINUX", "DriversK"},
            {"PUPPYLINUX", "DriversNP"},
            {"ZENZAILINUX", "DriversZ"},
            {"ZENZAIWINDOW", "DriversW"},
            {"IPC", "DriversW"},
            {"AURORALINUX", "DriversA"},
        };

        /// <summary>
        /// Two of the keys map to an empty string. IMEDirectoryOf returns that as it is, and
        /// CollectIME then skips the IME in the same way it does for an unknown target.
        /// </summary>
        private static readonly IDictionary<string, string> IMEDirectoryTable = new Dictionary<string, string>()
        {
            {"KANPAILINUX", "Kanpai"},
            {"PUPPYLINUX", "NewPuppy"},
            {"ZENZAILINUX", "Zenzai"},
            {"ZENZAIWINDOW", string.Empty},
            {"IPC", string.Empty},
            {"AURORALINUX", "Aurora"},
        };

        /// <summary>
        /// Mode affects only which driver and IME folders are chosen. The certificate destination
        /// is decided by the suffix of the output path instead.
        /// </summary>
        public enum CollectionMode
        {
            Simulation,
            Transfer
        }

        /// <summary>
        /// The output folder is created first because CreateTargetConfigData writes its script file
        /// directly into it.
        /// </summary>
        public static void Collect(string outputPath, IDomainLayer domainLayer, CollectionMode mode)
        {
            if (!Directory.Exists(outputPath))
            {
                Directory.CreateDirectory(outputPath);
            }

            var projectService = domainLayer.ProjectService;
            CollectDrivers(outputPath, projectService, mode);
            CollectIME(outputPath, projectService, mode);
            CreateTargetConfigData(outputPath, domainLayer.ProjectService.TargetService);
            // The only use of outputPath here is to check its ending, which chooses between the
            // simulation path and the transfer path as the destination.
            CollectCertificateAndCrlFiles(outputPath, projectService.ApplicationEnvService, domainLayer.ProjectService.TargetService);
        }

        /// <summary>
        /// The cache is refreshed before it is copied out, so that the output holds the current
        /// versions of the source files.
        /// </summary>
        private static void CollectCertificateAndCrlFiles(string outputPath, IApplicationEnvService applicationEnvService, ITargetService targetService)
        {
            CopyCertificateFilesToProjectTempPath(applicationEnvService, targetService);
            CollectTrustedAndIssuersCertificate(outputPath, applicationEnvService);
            CollectTrustedAndIssuersCrl(outputPath, applicationEnvService);
        }

        /// <summary>
        /// Public, so it can refresh the cached Trusted and Issuers copies on its own without
        /// running a full collection.
        /// </summary>
        public static void CopyCertificateFilesToProjectTempPath(IApplicationEnvService applicationEnvService, ITargetService targetService)
        {
            UpdateTempCertificateFiles(applicationEnvService, targetService, "Trusted");
            UpdateTempCertificateFiles(applicationEnvService, targetService, "Issuers");
            UpdateTempCrlFiles(applicationEnvService, targetService, "Trusted");
            UpdateTempCrlFiles(applicationEnvService, targetService, "Issuers");
        }

        /// <summary>
        /// Takes each child of the NoOfCrl property as a file path. When that file exists, it
        /// replaces the cached file of the same name. A file with no cached counterpart is not
        /// added to the cache.
        /// </summary>
        private static void UpdateTempCrlFiles(IApplicationEnvService applicationEnvService, ITargetService targetService, string parentProperty)
        {
            var tempCrlDirectory = Path.Combine(applicationEnvService.CurrentProjectCachePath, parentProperty, "Crl");

            // For example, parentProperty "Trusted" gives
            // "OPCSettings;SecurityPolicy;TrustedCertificates;NoOfCrl".
            var currentNoOfCrlFileKey = $"OPCSettings;SecurityPolicy;{parentProperty}Certificates;NoOfCrl";

            // If the value is not an IPropertyValue, the cast yields null and the null-conditional
            // check skips the whole loop.
            var noOfCrlFileValue = targetService.Target.Properties[currentNoOfCrlFileKey] as IPropertyValue;
            if (noOfCrlFileValue?.Children != null)
            {
                foreach (var crlFileProperty in noOfCrlFileValue.Children)
                {
                    var crlFilePathValue = crlFileProperty.Value as StringValue;
                    var crlFilePath = crlFilePathValue?.Value;

                    if (crlFilePath != null && File.Exists(crlFilePath))
                    {
                        var tempCrlFilePath = Path.Combine(tempCrlDirectory, Path.GetFileName(crlFilePath));

                        // The file is deleted first because File.Copy without its overwrite flag
                        // throws when the destination already exists.
                        if (File.Exists(tempCrlFilePath))
                        {
                            File.Delete(tempCrlFilePath);
                            File.Copy(crlFilePath, tempCrlFilePath);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Works the same way as UpdateTempCrlFiles, but reads the NoOfCertification property and
        /// uses the Certificate cache folder.
        /// </summary>
        private static void UpdateTempCertificateFiles(IApplicationEnvService applicationEnvService, ITargetService targetService, string parentProperty)
        {
            var tempCertifiateDirectory = Path.Combine(applicationEnvService.CurrentProjectCachePath, parentProperty, "Certificate");

            var currentNoOfCertificationFileKey = $"OPCSettings;SecurityPolicy;{parentProperty}Certificates;NoOfCertification";

            var noOfCertifiateFileValue = targetService.Target.Properties[currentNoOfCertificationFileKey] as IPropertyValue;
            if (noOfCertifiateFileValue?.Children != null)
            {
                foreach (var certificationFileProperty in noOfCertifiateFileValue.Children)
                {
                    var certificationFilePathValue = certificationFileProperty.Value as StringValue;
                    var certificateFilePath = certificationFilePathValue?.Value;

                    if (certificateFilePath != null && File.Exists(certificateFilePath))
                    {
                        var tempCertificateFilePath = Path.Combine(tempCertifiateDirectory, Path.GetFileName(certificateFilePath));

                        if (File.Exists(tempCertificateFilePath))
                        {
                            File.Delete(tempCertificateFilePath);
                            File.Copy(certificateFilePath, tempCertificateFilePath);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Output paths ending in \Simulation\application, checked without regard to case, send the
        /// files under CurrentSimulationPath. Every other output path sends them under
        /// CurrentTransferPath. For example, a simulation output receives &lt;simulation
        /// path&gt;\data\SharedBT\OpcUaServer\pki\trusted\crl.
        /// </summary>
        private static void CollectTrustedAndIssuersCrl(string outputPath, IApplicationEnvService applicationEnvService)
        {
            var trustedCrlDirectory = Path.Combine(applicationEnvService.CurrentProjectCachePath, "Trusted", "Crl");
            var issuersCrlDirectory = Path.Combine(applicationEnvService.CurrentProjectCachePath, "Issuers", "Crl");

            var trustedPathFinal = Path.Combine((outputPath.EndsWith(@"\Simulation\application", StringComparison.OrdinalIgnoreCase) ? applicationEnvService.CurrentSimulationPath : applicationEnvService.CurrentTransferPath) + @"\data\SharedBT", "OpcUaServer", "pki", "trusted", "crl");
            var issuersPathFinal = Path.Combine((outputPath.EndsWith(@"\Simulation\application", StringComparison.OrdinalIgnoreCase) ? applicationEnvService.CurrentSimulationPath : applicationEnvService.CurrentTransferPath) + @"\data\SharedBT", "OpcUaServer", "pki", "issuers", "crl");

            CopyCertificateAndCrlFiles(trustedCrlDirectory, trustedPathFinal);
            CopyCertificateAndCrlFiles(issuersCrlDirectory, issuersPathFinal);
        }

        /// <summary>
        /// The destination is cleared before copying, so files that are no longer in the cache
        /// folder do not remain in the output.
        /// </summary>
        private static void CopyCertificateAndCrlFiles(string certificateSource, string certificateDest)
        {
            DomainLayerUtilities.DeleteDirectory(certificateDest);
            DomainLayerUtilities.CopyDirectory(certificateSource, certificateDest);
        }

        /// <summary>
        /// Uses the same destination rule as the CRL step, but with certs as the last folder.
        /// </summary>
        private static void CollectTrustedAndIssuersCertificate(string outputPath, IApplicationEnvService applicationEnvService)
        {
            var trustedDirectory = Path.Combine(applicationEnvService.CurrentProjectCachePath, "Trusted", "Certificate");
            var issuersDirectory = Path.Combine(applicationEnvService.CurrentProjectCachePath, "Issuers", "Certificate");

            var trustedPathFinal = Path.Combine((outputPath.EndsWith(@"\Simulation\application", StringComparison.OrdinalIgnoreCase) ? applicationEnvService.CurrentSimulationPath : applicationEnvService.CurrentTransferPath) + @"\data\SharedBT", "OpcUaServer", "pki", "trusted", "certs");
            var issuersPathFinal = Path.Combine((outputPath.EndsWith(@"\Simulation\application", StringComparison.OrdinalIgnoreCase) ? applicationEnvService.CurrentSimulationPath : applicationEnvService.CurrentTransferPath) + @"\data\SharedBT", "OpcUaServer", "pki", "issuers", "certs");

            CopyCertificateAndCrlFiles(trustedDirectory, trustedPathFinal);
            CopyCertificateAndCrlFiles(issuersDirectory, issuersPathFinal);
        }

        /// <summary>
        /// The Drivers folder is cleared and then refilled by the driver service. The OPC UA
        /// folders are added only when the OPC setting is on.
        /// </summary>
        private static void CollectDrivers(string outputPath, IProjectService projectService, CollectionMode mode)
        {
            var outputDriversPath = Path.Combine(outputPath, "Drivers");
            DomainLayerUtilities.DeleteDirectory(outputDriversPath);

            projectService.DriverService.SaveDriverForTransfer(DriverDirectoryOf(projectService.TargetService.Target.TargetDeviceInfo, mode), outputDriversPath);

            var propertyCollection = projectService.TargetService.Target.Properties;
            var enableOpcSetting = propertyCollection["OPCSettings;EnableOPCSetting"];
            // When the property is present it must hold a bool, because the cast unboxes it and
            // fails for any other type.
            if (enableOpcSetting != null && (bool)enableOpcSetting)
            {
                CopyOPCDriverSettingsForTransfer(DriverDirectoryOf(projectService.TargetService.Target.TargetDeviceInfo, mode), outputDriversPath);
            }
        }

        private static void CollectIME(string outputPath, IProjectService projectService, CollectionMode mode)
        {
            // The ime folders are removed from all three locations first, so a project that has
            // the IME disabled leaves no older copy behind.
            DeleteIME(projectService.ApplicationEnvService);

            var propertyCollection = projectService.TargetService.Target.Properties;
            // A missing value, or one that is not a bool, becomes null and is treated as disabled.
            var enableIME = propertyCollection["IMEUsedProject;Japanese"] as bool?;
            if (!enableIME.HasValue || !enableIME.Value)
            {
                return; // Do nothing
            }

            var imeDir = IMEDirectoryOf(projectService.TargetService.Target.TargetDeviceInfo, mode);
            if (string.IsNullOrEmpty(imeDir))
            {
                return; // Do nothing
            }

            var dataLocationProperty = propertyCollection["IMEUsedProject;DataLocation"];
            if (dataLocationProperty == null)
            {
                return; // Do nothing
            }

            var dataLocation = DataLocation.Internal;
            // If parsing fails, TryParse writes the enum's zero value into dataLocation, replacing
            // the Internal initialiser. TryParse also accepts numeric strings.
            Enum.TryParse(dataLocationProperty.ToString(), out dataLocation);

            // The IME files go to the external transfer path for the chosen location, not under
            // outputPath.
            var outputImePath = Path.Combine(projectService.ApplicationEnvService.ExternalTransferPath(dataLocation), "ime");
            DomainLayerUtilities.CopyDirectory(Path.Combine(projectService.ApplicationEnvService.ApplicationBelleroDataPath, "Resources", "ime", imeDir), outputImePath);
        }

        private static void DeleteIME(IApplicationEnvService service)
        {
            DeleteIME(service, DataLocation.Internal);
            DeleteIME(service, DataLocation.SDCard);
            DeleteIME(service, DataLocation.USBStorage);
        }

        private static void DeleteIME(IApplicationEnvService service, DataLocation dataLocation)
        {
            DomainLayerUtilities.DeleteDirectory(Path.Combine(service.ExternalTransferPath(dataLocation), "ime"));
        }

        private static void CopyOPCDriverSettingsForTransfer(string sourceDriversDir, string outputDriversPath)
        {
            // The source is the bellero data folder, not the drivers that were just saved, so
            // the OPC UA folders are added next to the drivers in the output.
            var driversDir = Path.Combine(DomainLayerUtilities.GetBelleroDataPath(), "IOManager", sourceDriversDir);

            // sourceDriversDir is a folder name from DriverDirectoryOf. For example, "DriversW"
            // gives <bellero data>\IOManager\DriversW\OpcUaCore.
            var opcCoreSourcePath = Path.Combine(driversDir, "OpcUaCore");
            var opcServerSourcePath = Path.Combine(driversDir, "OpcUaServer");

            var opcCoreFinalPath = Path.Combine(outputDriversPath, "OpcUaCore");
            var opcServerFinalPath = Path.Combine(outputDriversPath, "OpcUaServer");

            DomainLayerUtilities.CopyDirectory(opcCoreSourcePath, opcCoreFinalPath);
            DomainLayerUtilities.CopyDirectory(opcServerSourcePath, opcServerFinalPath);
        }

        private static void CreateTargetConfigData(string outputPath, ITargetService targetService)
        {
            // Generate script content
            const string outputFileName = "TargetConfigData.lua";
            // The script text is generated from the selected theme name and colour set id and is
            // returned in the builder.
            StringBuilder logMessage = TargetConfigHelper.GetGeneratedTargetConfig(outputPath, outputFileName, targetService.ThemeManager.SelectedTheme.Name, targetService.ColorSetManager.SelectedColorSetId);

            // Compile it
            var compiler = new LuaCompiler();
            var filePath = Path.Combine(outputPath, outputFileName);
            compiler.WriteFile(filePath, logMessage.ToString());
            // After WriteFile has run, the .lua source file is removed from the output folder.
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }
        }

        /// <summary>
        /// For example, a TargetType of "Puppy" with a TargetOS of "Linux" gives the key
        /// "PUPPYLINUX", which maps to "DriversNP". The invariant culture keeps the upper-casing
        /// the same under every system locale.
        /// </summary>
        private static string DriverDirectoryOf(ITargetDeviceInfo deviceInfo, CollectionMode mode)
        {
            if (mode == CollectionMode.Simulation)
            {
                return "DriversW";
            }

            var key = FormattableString.Invariant($"{deviceInfo.TargetType.ToUpper(CultureInfo.InvariantCulture)}{deviceInfo.TargetOS.ToUpper(CultureInfo.InvariantCulture)}");
            string result;
            if (!DriverDirectoryTable.TryGetValue(key, out result))
            {
                return "DriversW";
            }

            return result;
        }

        /// <summary>
        /// Returns an empty string in Simulation mode and for unknown keys, and CollectIME reads
        /// either as a signal to skip the IME.
        /// </summary>
        private static string IMEDirectoryOf(ITargetDeviceInfo deviceInfo, CollectionMode mode)
        {
            if (mode == CollectionMode.Simulation)
            {
                return string.Empty;
            }

            var key = FormattableString.Invariant($"{deviceInfo.TargetType.ToUpper(CultureInfo.InvariantCulture)}{deviceInfo.TargetOS.ToUpper(CultureInfo.InvariantCulture)}");
            string result;
            if (!IMEDirectoryTable.TryGetValue(key, out result))
            {
                return string.Empty;
            }

            return result;
        }
    }
}
