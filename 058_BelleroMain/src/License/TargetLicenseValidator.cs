/*
 * Answers license questions about a target type. The express, professional and OPC checks are
 * handed to the injected IVersionLicenseState. IsValid instead uses this class's own rule table,
 * keyed by the application's license state. It reads that state by casting the injected object to
 * IVersionManager, so the object must implement both interfaces, as VersionManager does.
 */
using Bellero.Core.Common;
using Bellero.Shared;
using Domain.Core.Common;
using Domain.Core.ValidationSystem;
using System;
using System.Collections.Generic;

namespace Bellero.Main.License
{
    internal class TargetLicenseValidator : ITargetLicenseValidator
    {
        // Dictionary<ApplicationLicenseState, Func<TargetType, result>>
        private readonly Dictionary<LicenseState, Func<string, bool>> _licenseTable =
            new Dictionary<LicenseState, Func<string, bool>>
            {
                [LicenseState.Expert] = _ => false,
                [LicenseState.Purchase] = _ => true,
                [LicenseState.Ozon] = type =>
                    string.Equals(type, "KANPAI".ToUpper(), StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(type, "PUPPY".ToUpper(), StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(type, "AURORA".ToUpper(), StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(type, "AURORA22".ToUpper(), StringComparison.OrdinalIgnoreCase),
                [LicenseState.Professional] = _ => true
            };

        public TargetLicenseValidator(IVersionLicenseState licenseState)
        {
            // A null license state is rejected at construction, so the members below can use it
            // without checks.
            _licenseState = licenseState ?? throw Shared.Exceptions.ArgumentNull(nameof(licenseState));
        }

        private readonly IVersionLicenseState _licenseState;
        public bool IsExpress() => this._licenseState.IsExpress();

        public bool IsProfessional() => this._licenseState.IsProfessional();

        public bool IsValid(string targetType)
        {
            // A license state with no entry in the table makes the dictionary indexer throw
            // KeyNotFoundException.
            return this._licenseTable[((IVersionManager)this._licenseState).ApplicationLicenseState](targetType);
        }

        public bool IsOpc()
        {
            return this._licenseState.IsOpc;
        }
    }
}
