/*
 * Enforces the configured cap on how many drivers may exist, by answering whether one more driver
 * fits and by showing a localized message that states the cap. CanAddDrivers does not show the
 * message itself, so CreateMaxLimitInfo has to be called separately.
 */
using System.Globalization;
using System.Linq;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Device;
using Bellero.Infrastructure;
using WPFLocalizeExtension.Extensions;

namespace Bellero.DomainLayer.Services.Device
{
	public class DriverApplicationLimit : IDriverApplicationLimit
	{
		private readonly ApplicationLimitMessageService _applicationLimitMessageService;
		private readonly IApplicationLimits _applicationLimits;
		private readonly IDriverService _driverService;

		public DriverApplicationLimit(IDriverService driverService, IApplicationLimits applicationLimits, ApplicationLimitMessageService applicationLimitMessageService)
		{
			_driverService = driverService;
			_applicationLimits = applicationLimits;
			_applicationLimitMessageService = applicationLimitMessageService;
		}

		public bool CanAddDrivers()
		{
			// Counts the current drivers and checks that one more still fits: with a limit of 5,
			// four drivers give 4 + 1 <= 5 (allowed), while five give 6 > 5 (refused).
			return _driverService.Drivers.Count() + 1 <= _applicationLimits.Drivers;
		}

		public void CreateMaxLimitInfo()
		{
			// Looks up the template under the project-assembly-prefixed key, then inserts the
			// driver limit using invariant formatting.
			var msg = string.Format(CultureInfo.InvariantCulture, LocExtension.GetLocalizedValue<string>(Infrastructure.Constants.Localization.ProjectLocalizationAssembly + "APPLICATION_LIMIT_DRIVER", null, null), _applicationLimits.Drivers);
			_applicationLimitMessageService.ShowMessage(msg);

		}

	}
}
