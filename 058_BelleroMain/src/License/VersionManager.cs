/*
 * Holds the application's license and installation details, and derives from the license state
 * which features are blocked and which target types are allowed. ApplyRestrictions must run after
 * ApplicationLicenseState is set for BlockedFeatureList to match that state. RemoveRestrictions
 * empties the list whatever the state is. IsValid and HasAnyLicenseState both consult the static
 * LicenseTable, but they differ for a state that has no rule.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using Bellero.Core.Common;
using Bellero.Shared;
using Domain.Core.Common;

namespace Bellero.Main.License
{
    public class VersionManager : IVersionManager,  IVersionLicenseState, ILicenseStageChangeHandler
    {
        public LicenseState ApplicationLicenseState { get; set; }

        public string ApplicationName { get; set; }

        /// <summary>
        /// Read from the application configuration on every access, and null when the key is
        /// absent.
        /// </summary>
        public string ApplicationVersion => ConfigurationManager.AppSettings["ApplicationVersion"];

        public IList<ImagineFeatures> BlockedFeatureList { get; set; }

        public string CompanyName { get; set; }

        public string InstallerVersion { get; set; }

        private bool _isDeveloperVersion;
        /// <summary>
        ///     If this value is true, developer version is ACTIVATED.
        /// </summary>
        public bool IsDeveloperVersion
        {
            get => this._isDeveloperVersion;
            set => this._isDeveloperVersion = value;
        }

        public bool IsDownload { get; set; }

        public bool IsOpc { get; set; }
        /// <summary>
        /// These rules are shared by all instances. Expert and Purchase reject every type. Ozon
        /// allows four names and Professional seven, matched after ToUpperInvariant, so "Kabuto"
        /// passes for Professional but not for Ozon. Both of those rules call ToUpperInvariant on
        /// the argument, so a null target type throws there.
        /// </summary>
        private static readonly IDictionary<LicenseState, Func<string, bool>> LicenseTable =
            new Dictionary<LicenseState, Func<string, bool>>
            {
                [LicenseState.Expert] = _ => false,
                [LicenseState.Purchase] = _ => false,
                [LicenseState.Ozon] = type => type.ToUpperInvariant() switch
                {
                    "KANPAI" => true,
                    "PUPPY" => true,
                    "AURORA" => true,
                    "AURORA22" => true,
                    _ => false
                },
                [LicenseState.Professional] = type => type.ToUpperInvariant() switch
                {
                    "KANPAI" => true,
                    "ZENZAI" => true,
                    "AURORA" => true,
                    "KABUTO" => true,
                    "PUPPY" => true,
                    "IPC" => true,
                    "AURORA22" => true,
                    _ => false
                }
            };

        public bool HasAnyLicenseState(string targetType)
        {
            // If the license table does not contain any rule for a license state, returns true.
            return LicenseTable.ContainsKey(this.ApplicationLicenseState) == false || LicenseTable[this.ApplicationLicenseState](targetType);
        }

        public string Issuer { get; set; }

        public bool IsWebBrowser { get; set; }
        public bool LicensedVersion { get; set; }

        public string PartNumber { get; set; }

        public string SerialNumber { get; set; }

        public string UserName { get; set; }

        /// <summary>
        /// This fixed text becomes one level of the registry path written by
        /// TrialWarningDialogViewModel.
        /// </summary>
        public string VersionDeterminant => "03.01";

        public bool Waite { get; set; }

        public void ApplyRestrictions()
        {
            var blockedFeatures = new List<ImagineFeatures>();
            // Purchase and Ozon block Download, Online and Optimize, and Professional gets an
            // empty list. Any other state, such as Expert, leaves BlockedFeatureList as it was,
            // which is null if it was never assigned.
            switch (this.ApplicationLicenseState)
            {
                case LicenseState.Purchase:
                case LicenseState.Ozon:
                    blockedFeatures.Add(ImagineFeatures.Download);
                    blockedFeatures.Add(ImagineFeatures.Online);
                    blockedFeatures.Add(ImagineFeatures.Optimize);
                    this.BlockedFeatureList = blockedFeatures;
                    break;
                case LicenseState.Professional:
                    this.BlockedFeatureList = blockedFeatures;
                    break;
            }
        }

        public void RemoveRestrictions()
        {
            // Assigns a new list rather than clearing the old one, so a list handed out earlier
            // keeps its entries.
            this.BlockedFeatureList = new List<ImagineFeatures>();
        }

        public bool IsExpress()
        {
            // Express is the Ozon state; no other state counts.
            return this.ApplicationLicenseState == LicenseState.Ozon;
        }

        public bool IsProfessional()
        {
            return this.ApplicationLicenseState == LicenseState.Professional;
        }

        /// <summary>
        /// Unlike HasAnyLicenseState, a state with no rule throws KeyNotFoundException here instead
        /// of returning true.
        /// </summary>
        public bool IsValid(string targetType)
        {
            return LicenseTable[this.ApplicationLicenseState](targetType);
        }
    }
}
