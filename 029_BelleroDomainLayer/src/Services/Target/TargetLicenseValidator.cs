using System;
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Services;
using Bellero.SharedInterfaces.Defines;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Services.Target
{
    /// <summary>
    /// Checks the application's licence level (read from the version licence state on each call)
    /// against a target type: Express allows the Kanpai, Puppy and Aurora panels, Professional every
    /// target. No licence or a trial has no entry and allows no target.
    /// </summary>
    internal class TargetLicenseValidator : ITargetLicenseValidator
    {
        private static readonly Dictionary<LicenseState, Func<string, bool>> LicenseTable =
            new Dictionary<LicenseState, Func<string, bool>>
            {
                [LicenseState.Express] = type =>
                    string.Equals(type, "KANPAI", StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(type, "PUPPY", StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(type, "AURORA", StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(type, "AURORA22", StringComparison.OrdinalIgnoreCase),
                [LicenseState.Professional] = _ => true
            };

        private readonly IVersionLicenseState _licenseState;

        public TargetLicenseValidator(IVersionLicenseState licenseState)
        {
            _licenseState = licenseState ?? throw new ArgumentNullException(nameof(licenseState));
        }

        public bool IsExpress() => _licenseState.ApplicationLicenseState == LicenseState.Express;

        public bool IsProfessional() => _licenseState.ApplicationLicenseState == LicenseState.Professional;

        public bool IsValid(string targetType)
        {
            return LicenseTable.TryGetValue(_licenseState.ApplicationLicenseState, out var allows) && allows(targetType);
        }
    }
}
