/*
 * Validates target-device settings through a table of named checks. The static constructor fills a
 * dictionary that maps keys such as "ValidatePreferences.Brightness" to static functions, and
 * callers fetch a function with GetValidationFunction. They then call it with the value to check
 * and a parameter dictionary. Each function reads what it needs from that dictionary ("Target",
 * "PropertyName", "SRAMSize") or from services resolved through DomainServiceLocator at call time,
 * parses the value, and returns ErrorIdentifier entries keyed by message id. Most checks also add
 * Success entries for the message ids they did not raise, so a result usually covers each message
 * the check can produce. The table is written only during static construction and is only read
 * after that.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Device;
using Bellero.DomainLayer.Interface.Models.UserManagement;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Device;
using Bellero.DomainLayer.Interface.Services.UserManagement;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using System.Text.RegularExpressions;
using System.Globalization;
using Bellero.Infrastructure.Helpers;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.SharedInterfaces.Extensions;
using ValidationHelper = Bellero.DomainLayer.Helpers.ValidationHelper;
using TargetHelper = Bellero.Infrastructure.Helpers.TargetHelper;

namespace Bellero.DomainLayer.Services.Target
{
	/// <summary>
	/// Holds no instance state. The dictionary below is the only shared state, and each check
	/// depends only on its arguments and on what the services it resolves return when it runs.
	/// </summary>
	public class TargetValidator
	{
		/// <summary>
		/// Anchored dotted-quad pattern: exactly four decimal octets from 0 to 255 separated by
		/// dots. Leading zeros are rejected because two-digit octets must start with 1-9, so "01"
		/// fails, and "256" also fails.
		/// </summary>
		static readonly string _ipRegEx = "^(([0-9]|[1-9][0-9]|1[0-9]{2}|2[0-4][0-9]|25[0-5])\\.){3}([0-9]|[1-9][0-9]|1[0-9]{2}|2[0-4][0-9]|25[0-5])$";

		/// <summary>
		/// Maps a validation key to its check. Every check takes the raw value plus the parameter
		/// dictionary and returns the message entries for that value.
		/// </summary>
		static IDictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>> validationFunctions;

		/// <summary>
		/// Runs once, before the first access to any static member, so the table is complete before
		/// GetValidationFunction can look anything up.
		/// </summary>
		static TargetValidator()
		{
			SetValidationFunctions();
		}

		static void SetValidationFunctions()
		{
			// Dictionary.Add throws on a repeated key, so each key may appear only once. Lookups
			// use the default case-sensitive string comparison, so a key must match exactly.
			validationFunctions = new Dictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>>();
			validationFunctions.Add("ValidatePreferences.InitialScreenID", ValidateInitialScreenID);
			validationFunctions.Add("ValidatePreferences.ScreenID", ValidateScreenID);
			validationFunctions.Add("ValidateTransfer.SecurityLevel", ValidateSecurityLevel);
			validationFunctions.Add("ValidateOPCSettings.SecurityLevelForBrowse", ValidateSecurityLevelForBrowse);
			validationFunctions.Add("ValidateOPCSettings.SecurityLevelForRead", ValidateSecurityLevelForRead);
			validationFunctions.Add("ValidateWebServer.SecurityLevelForRead", ValidateWebServerSecurityLevelForRead);
			validationFunctions.Add("ValidateOPCSettings.SecurityLevelForReadWrite", ValidateSecurityLevelForReadWrite);
			validationFunctions.Add("ValidatePreferences.ColorSetID", ValidateColorSetID);
			validationFunctions.Add("ValidatePreferences.Brightness", ValidateBrightness);
			validationFunctions.Add("ValidateTransfer.IPAddress", ValidateIPAddress);
			// This key reuses the initial-screen check, so a current navigation ID obeys the same
			// 1..19999 range and must name an existing screen.
			validationFunctions.Add("ValidateCurrentNavigationID", ValidateInitialScreenID);
			validationFunctions.Add("ValidateOPCSettings.PortNumber", ValidatePortNumber);
			validationFunctions.Add("ValidateWebServer.PortNumber", ValidateWebServerPortNumber);
			validationFunctions.Add("ValidateWindowSettings.WindowWidth", ValidateWindowWidth);
			validationFunctions.Add("ValidateWindowSettings.WindowHeight", ValidateWindowHeight);
			validationFunctions.Add("ValidateDateAndTime.TimeZone", ValidateTimeZone);
			validationFunctions.Add("ValidateOPCSettings.SecurityPolicy.NoOfCertification", ValidateNoOfCertification);
			// The X and Y positions share one check with the same fixed 0..1920 range. It does not
			// depend on the device resolution, unlike the width and height checks.
			validationFunctions.Add("ValidateWindowSettings.Xposition", ValidateWindowPosition);
			validationFunctions.Add("ValidateWindowSettings.Yposition", ValidateWindowPosition);
			validationFunctions.Add("ValidateTargetInfo.RuntimeSeries", ValidateRuntimeSeries);
			// The OPC and web server enable flags share the same licence gate.
			validationFunctions.Add("ValidateOPCSettings.EnableOPCSetting", ValidateEnable);
			validationFunctions.Add("ValidateWebServer.Enable", ValidateEnable);
			validationFunctions.Add("ValidateSRAMSize", ValidateSRAMSize);
			validationFunctions.Add("ValidateStartScreenFilePath", ValidateImageResolution);
			validationFunctions.Add("ValidatePreferences.HardwareConfigurationSecurityLevel", ValidateSecurityLevelHarwareConfig);
			// The address, default gateway and DNS entries of each Ethernet port share one check.
			// The subnet mask has its own check because it also tests contiguity.
			validationFunctions.Add("ValidateEthernet1.IPv4Address", ValidateEthernet1IPAddress);
			validationFunctions.Add("ValidateEthernet1.IPv4DefaultGateway", ValidateEthernet1IPAddress);
			validationFunctions.Add("ValidateEthernet1.DNSIPv4Address", ValidateEthernet1IPAddress);
			validationFunctions.Add("ValidateEthernet1.IPv4SubnetMask", ValidateSubnetMaskEthernet1IPAddress);
			validationFunctions.Add("ValidateEthernet2.IPv4Address", ValidateEthernet2IPAddress);
			validationFunctions.Add("ValidateEthernet2.IPv4DefaultGateway", ValidateEthernet2IPAddress);
			validationFunctions.Add("ValidateEthernet2.DNSIPv4Address", ValidateEthernet2IPAddress);
			validationFunctions.Add("ValidateEthernet2.IPv4SubnetMask", ValidateSubnetMaskEthernet2IPAddress);
			validationFunctions.Add("ValidateIMEUsedProject.DataLocation", ValidateDataLocation);
		}

		/// <summary>
		/// Checks that the chosen data location has matching hardware on the device in "Target".
		/// The value 1 needs an SD card count above zero and 2 needs a USB port count above zero.
		/// </summary>
		static IEnumerable<ErrorIdentifier> ValidateDataLocation(object arg1, IReadOnlyDictionary<string, object> arg2)
		{
			var returnErrors = new List<ErrorIdentifier>();
			ITarget target = null;
			if (arg2.TryGetValue("Target", out target) && target.TargetDeviceInfo != null)
			{
				bool sdCard = target.TargetDeviceInfo.SDCard > 0 ? true : false;
				bool usbCount = target.TargetDeviceInfo.UsbPortCount > 0 ? true : false;
				int dataLocation = -1;
				// If the value cannot be converted, no error is added and the method falls through
				// to the Success entry below.
				if (ValidationHelper.ConvertValue(Convert.ToString(arg1, CultureInfo.InvariantCulture), out dataLocation))
				{
					// Example: dataLocation 2 on a device with UsbPortCount 0 gives
					// ERROR_INVALID_STORAGE. Values other than 1 and 2 are never rejected here.
					if ((dataLocation == 2 && !usbCount) || (dataLocation == 1 && !sdCard))
					{
						returnErrors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_INVALID_STORAGE", string.Empty));
					}
				}
			}

			// Reached when there is no target, no device info, a value that cannot be converted,
			// or a supported location. Each of these yields a single Success entry.
			if (!returnErrors.Any())
			{
				returnErrors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_INVALID_STORAGE", null));
			}

			return returnErrors;
		}

		/// <summary>
		/// Gates enabling a feature on the licence. Turning it on under an Express licence is an
		/// error that names the property. A false value never produces an error.
		/// </summary>
		static IEnumerable<ErrorIdentifier> ValidateEnable(object opCValue, IReadOnlyDictionary<string, object> parameter)
		{
			var licenceValidator = DomainServiceLocator.Default.Resolve<ITargetLicenseValidator>();

			ITarget target = null;
			var propertyName = "";
			var returnErrors = new List<ErrorIdentifier>();
			parameter.TryGetValue("PropertyName", out propertyName);

			if (parameter.TryGetValue("Target", out target))
			{
				bool result;
				// A BoolValue wrapper is unwrapped first. Any other value goes straight to
				// Convert.ToBoolean, which accepts booleans and "True"/"False" text.
				if (opCValue is BoolValue)
				{
					result = Convert.ToBoolean(((BoolValue)opCValue).Value, CultureInfo.InvariantCulture);
				}
				else
				{
					result = Convert.ToBoolean(opCValue, CultureInfo.InvariantCulture);
				}

				// A false value adds nothing, so the fallback Success with an empty argument is
				// returned.
				if (result)
				{
					if (licenceValidator.IsExpress())
					{
						returnErrors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_PROPERTY_NOTAVALIABLE", propertyName));
					}
					else if (licenceValidator.IsProfessional())
					{
						returnErrors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_PROPERTY_NOTAVALIABLE", propertyName));
					}
				}
			}

			if (!returnErrors.Any())
			{
				returnErrors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_PROPERTY_NOTAVALIABLE", string.Empty));
			}

			return returnErrors;
		}

		/// <summary>
		/// Limits the start-screen image to 3000 in each dimension. The image is resolved from the
		/// target's StartScreenFilePath property, not from the value passed in.
		/// </summary>
		static IEnumerable<ErrorIdentifier> ValidateImageResolution(object property, IReadOnlyDictionary<string, object> parameter)
		{
			var returnErrors = new List<ErrorIdentifier>();
			var limit = 3000;
			ITarget target = null;

			parameter.TryGetValue("Target", out target);

			var startUpScreenFilePath = PropertyCollectionExtensions.GetProperty(target.Properties, "StartScreenFilePath");

			// Only an empty StringValue matches here. A null property, a null string or a value of
			// another type does not add this Success entry.
			if (string.Empty.Equals((startUpScreenFilePath?.Value as StringValue)?.Value))
			{
				returnErrors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_OBJECT_IMAGERESOLUTION", limit));
			}

			// The helper returns [width, height] or null. When it returns null, no entry is added
			// for the image, so a non-empty path with no readable resolution gives an empty list.
			int[] resolution = ValidationHelper.GetCurrentImageResolution(ValidationHelper.GetResourcePath(startUpScreenFilePath));

			if (resolution != null)
			{
				int width = resolution[0];
				int height = resolution[1];
				// Example: a 3200 x 1800 image fails because its width exceeds 3000, while 3000 x
				// 3000 passes since the limit is inclusive.
				if (width > limit || height > limit)
				{
					returnErrors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_OBJECT_IMAGERESOLUTION", limit));
				}
				else
				{
					returnErrors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_OBJECT_IMAGERESOLUTION", limit));
				}
			}

			return returnErrors;
		}

		/// <summary>
		/// Runs two independent checks and returns one entry from each. First, a licence warning if
		/// the device's TargetType is not licensed. Second, a model-support error if the series
		/// does not fit the configured runtime model.
		/// </summary>
		static IEnumerable<ErrorIdentifier> ValidateRuntimeSeries(object series, IReadOnlyDictionary<string, object> parameter)
		{
			var licenceValidator = DomainServiceLocator.Default.Resolve<ITargetLicenseValidator>();

			var returnErrors = new List<ErrorIdentifier>();
			ITarget target = null;

			// The condition short-circuits, so a missing "Target" or an unresolved licence
			// validator takes the Success branch and no licence check runs.
			if (parameter.TryGetValue("Target", out target) && licenceValidator != null && !licenceValidator.IsValid(target.TargetDeviceInfo.TargetType))
			{
				returnErrors.Add(new ErrorIdentifier(ErrorLevels.Warning, "ERROR_PROPERTY_NOTAVALIABLE", target.TargetDeviceInfo.ModelDisplayName));
			}
			else
			{
				returnErrors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_PROPERTY_NOTAVALIABLE", string.Empty));
			}

			// The model check runs only when the target has a TargetInfo property. Without one,
			// the result holds just the licence entry.
			var deviceNameProperty = target != null ? target.Properties.FirstOrDefault(x => x.Name == TargetDefines.TargetInfo) : null;

			if (deviceNameProperty != null)
			{
				var withoutModel = (series as StringValue)?.Value;
				var deviceModelName = (deviceNameProperty.Children.FirstOrDefault(x => x.Name == TargetDefines.RuntimeModel)?.Value as StringValue)?.Value;
				
				// A null or empty series always passes. Otherwise TargetHelper.CanSupportModel
				// decides, given the series text and the RuntimeModel child value, which may be
				// null.
				if (series != null && !string.IsNullOrEmpty(withoutModel) && !TargetHelper.CanSupportModel(withoutModel, deviceModelName))
				{
					returnErrors.Add(new ErrorIdentifier(ErrorLevels.Error, "BUILD_ERROR_MESSAGE_TARGET_NOT_SUPPORTED"));
				}
				else
				{
					returnErrors.Add(new ErrorIdentifier(ErrorLevels.Success, "BUILD_ERROR_MESSAGE_TARGET_NOT_SUPPORTED"));
				}
			}

			return returnErrors;
		}

		/// <summary>
		/// Validates the security level for hardware configuration. The check applies only when the
		/// target's EnableHardwareConfiguration preference and the user-management "Enable" setting
		/// are both true.
		/// </summary>
		static IEnumerable<ErrorIdentifier> ValidateSecurityLevelHarwareConfig(object securitylevel, IReadOnlyDictionary<string, object> parameter)
		{
			var returnErrors = new List<ErrorIdentifier>();
			var securityLevel = 0;
			var propertyName = "";
			parameter.TryGetValue("PropertyName", out propertyName);
			// If the text does not parse, int.TryParse leaves 0, so an unparsable level behaves
			// like level 0.
			int.TryParse(Convert.ToString(securitylevel, CultureInfo.InvariantCulture), out securityLevel);
			var userManagementService = DomainServiceLocator.Default.Resolve<IUserManagementService>();

			ITarget target = null;
			if (parameter.TryGetValue("Target", out target) && userManagementService != null)
			{
				IEnumerable<IUserGroup> userGroup = userManagementService?.GetUserGroup(securityLevel);
				var enableOnDevice = (bool)target.Properties["Preferences;EnableHardwareConfiguration"];
				var enableOnTransfer = (bool)userManagementService.Settings.Properties["Enable"];
				if (enableOnDevice && enableOnTransfer)
				{
					// Levels outside 0..65535 produce only the range error. The user-group check
					// below runs only for in-range levels.
					if (securityLevel > 65535 || securityLevel < 0)
					{
						returnErrors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_RANGE", propertyName, 0, 65535));
					}
					else
					{
						returnErrors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_MESSAGE_RANGE", string.Empty));
						// Level 0 always passes. A positive level fails when GetUserGroup returns
						// null or when no returned group has at least one user. Here a null group
						// list is an error, while ValidateSecurityLevel treats null as passing.
						if (securityLevel > 0 && (userGroup is null || !userGroup.Any(group => group.Users?.Any() == true)))
						{
							returnErrors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_SECURITYLEVEL_USERGROUP", true, securityLevel));
						}
						else
						{
							returnErrors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_SECURITYLEVEL_USERGROUP", string.Empty));
						}
					}
				}
			}

			// Reached when there is no target, no user-management service, or either enable flag
			// is off. Both message ids are then reported as Success.
			if (!returnErrors.Any())
			{
				returnErrors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_SECURITYLEVEL_USERGROUP", string.Empty));
				returnErrors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_MESSAGE_RANGE", string.Empty));
			}

			return returnErrors;
		}

		/// <summary>
		/// Reports a subnet-mask failure under exactly one of two message ids and marks the other
		/// Success. A true flag blames contiguity, and a false flag blames the mask format.
		/// </summary>
		static void AddValidationError(bool isValidIp, List<ErrorIdentifier> errors)
		{
			if (isValidIp)
			{
				errors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_INVALID_SubnetMask_Contiguous_IPADDRESS", string.Empty));
				errors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_INVALID_SubnetMask_IPADDRESS", string.Empty));
			}
			else
			{
				errors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_INVALID_SubnetMask_Contiguous_IPADDRESS", string.Empty));
				errors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_INVALID_SubnetMask_IPADDRESS", string.Empty));
			}
		}

		/// <summary>
		/// Shared setup for the screen-ID checks. It returns a fresh empty list and outputs the
		/// property name and the parsed ID, which is 0 when parsing fails.
		/// </summary>
		static List<ErrorIdentifier> ErrorIdentifiers(object screenID, IReadOnlyDictionary<string, object> parameter, out int initialScreenID, out string propertyName)
		{
			var returnErrors = new List<ErrorIdentifier>();
			parameter.TryGetValue("PropertyName", out propertyName);
			int.TryParse(Convert.ToString(screenID, CultureInfo.InvariantCulture), out initialScreenID);

			return returnErrors;
		}

		/// <summary>
		/// Both the OPC enable flag and the OPC security flag must be true. A null property value
		/// counts as false through the nullable cast, and a null target gives false.
		/// </summary>
		static bool IsOpcAndSecuritySettingsEnabled(ITarget target)
		{
			if (target != null)
			{
				return ((bool?)target.Properties["OPCSettings;EnableOPCSetting"] ?? false) && ((bool?)target.Properties["OPCSettings;SecuritySetting"] ?? false);
			}
			return false;
		}

		static bool IsWebServerSettingsAndSecuritySettingsEnabled(ITarget target)
		{
			if (target != null)
			{
				return ((bool?)target.Properties["WebServer;Enable"] ?? false) && ((bool?)target.Properties["WebServer;SecuritySetting"] ?? false);
			}
			return false;
		}

		/// <summary>
		/// Reads the Ethernet 1 download flag from "Target". It is false when the key is missing or
		/// the target or its Properties is null. The address checks for this port run only when it
		/// is true.
		/// </summary>
		static bool OnDownloadEthernet1SettingsEnabled(IReadOnlyDictionary<string, object> parameter)
		{
			ITarget target;
			if (parameter.TryGetValue("Target", out target))
			{
				return target?.Properties != null && (bool)target.Properties["Ethernet1;DownloadEthernetSettings"];
			}
			return false;
		}

		static bool OnDownloadEthernet2SettingsEnabled(IReadOnlyDictionary<string, object> parameter)
		{
			ITarget target;
			if (parameter.TryGetValue("Target", out target))
			{
				return target?.Properties != null && (bool)target.Properties["Ethernet2;DownloadEthernetSettings"];
			}
			return false;
		}

		/// <summary>
		/// Appends ERROR_INVALID_IPADDRESS when the value is not a well-formed IPv4 address, or
		/// when it matches an address already in use by a driver. It adds nothing when the address
		/// is acceptable.
		/// </summary>
		static void OnIPAddressValidate(object ipAddressParam, List<ErrorIdentifier> errors)
		{
			var ipAddress = Convert.ToString(ipAddressParam, CultureInfo.InvariantCulture);
			// All whitespace is removed before matching, so an address typed with stray or inner
			// spaces is judged on its digits and dots alone.
			var ipToValidate = Regex.Replace(ipAddress, @"\s+", string.Empty);

			if (!Regex.Match(ipToValidate, _ipRegEx).Success)
			{
				errors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_INVALID_IPADDRESS"));
			}
			else
			{
				// Runs only for well-formed addresses. If the driver service or its address list
				// is unavailable, the duplicate check is skipped and the address passes.
				var driverService = DomainServiceLocator.Default.Resolve<IDriverService>();
				var ipAddressList = driverService?.GetAllIPAddress();

				if (ipAddressList != null)
				{
					// Driver addresses are also stripped of whitespace, then compared by exact
					// string equality. A duplicate is reported with the same message id as a
					// malformed address.
					if (ipAddressList.Any(ip => Regex.Replace(ip, @"\s+", string.Empty).Equals(ipToValidate)))
					{
						errors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_INVALID_IPADDRESS"));
					}
				}
			}
		}

		/// <summary>
		/// Range check for brightness. The upper limit is 15 for the "Kanpai" target type and 100
		/// for every other type.
		/// </summary>
		static IEnumerable<ErrorIdentifier> ValidateBrightness(object brightness, IReadOnlyDictionary<string, object> parameter)
		{
			var returnErrors = new List<ErrorIdentifier>();
			int value;
			var propertyName = "";
			parameter.TryGetValue("PropertyName", out propertyName);
			// The target type comes from the target held by ITargetService, not from any "Target"
			// entry in the parameter dictionary.
			var maxlimit = DomainServiceLocator.Default.Resolve<ITargetService>().Target.TargetDeviceInfo.TargetType == "Kanpai" ? 15 : 100;
			// A value that does not parse becomes 0, which is inside 0..maxlimit and so passes.
			int.TryParse(Convert.ToString(brightness, CultureInfo.InvariantCulture), out value);
			if (value > maxlimit || value < 0)
			{
				returnErrors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_RANGE", propertyName, 0, maxlimit));
			}
			if (!returnErrors.Any())
			{
				returnErrors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_MESSAGE_RANGE", string.Empty));
			}
			return returnErrors;
		}

		/// <summary>
		/// Range check on the color set ID after shifting it up by one, so stored IDs 0..999 are
		/// reported against the range 1..1000.
		/// </summary>
		static IEnumerable<ErrorIdentifier> ValidateColorSetID(object colorSetId, IReadOnlyDictionary<string, object> parameter)
		{
			var returnErrors = new List<ErrorIdentifier>();
			int value;
			var propertyName = "";
			parameter.TryGetValue("PropertyName", out propertyName);
			int.TryParse(Convert.ToString(colorSetId, CultureInfo.InvariantCulture), out value);
			// Example: stored 999 becomes 1000 and passes, stored 1000 becomes 1001 and fails, and
			// stored -1 becomes 0 and fails. Unparsable text becomes 0, then 1, and passes.
			value++;
			if (value > 1000 || value < 1)
			{
				returnErrors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_RANGE", propertyName, 1, 1000));
			}
			if (!returnErrors.Any())
			{
				returnErrors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_MESSAGE_RANGE", string.Empty));
			}
			return returnErrors;
		}

		/// <summary>
		/// A null value, or Ethernet 1 download turned off, skips the address check and returns
		/// Success. The Ethernet 2 version below differs only in which download flag it reads.
		/// </summary>
		static IEnumerable<ErrorIdentifier> ValidateEthernet1IPAddress(object ipaddress, IReadOnlyDictionary<string, object> parameter)
		{
			var returnErrors = new List<ErrorIdentifier>();
			if (ipaddress != null && OnDownloadEthernet1SettingsEnabled(parameter))
			{
				OnIPAddressValidate(ipaddress, returnErrors);
			}
			if (!returnErrors.Any())
			{
				returnErrors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_INVALID_IPADDRESS", string.Empty));
			}
			return returnErrors;
		}

		static IEnumerable<ErrorIdentifier> ValidateEthernet2IPAddress(object ipaddress, IReadOnlyDictionary<string, object> parameter)
		{
			var returnErrors = new List<ErrorIdentifier>();
			if (ipaddress != null && OnDownloadEthernet2SettingsEnabled(parameter))
			{
				OnIPAddressValidate(ipaddress, returnErrors);
			}
			if (!returnErrors.Any())
			{
				returnErrors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_INVALID_IPADDRESS", string.Empty));
			}
			return returnErrors;
		}

		/// <summary>
		/// Checks that an initial or navigation screen ID lies in 1..19999 and names an existing
		/// screen. Each failure is paired with a Success for the other message, so both ids always
		/// appear in the result.
		/// </summary>
		static IEnumerable<ErrorIdentifier> ValidateInitialScreenID(object screenID, IReadOnlyDictionary<string, object> parameter)
		{
			var returnErrors = ErrorIdentifiers(screenID, parameter, out int initialScreenID, out string propertyName);

			var service = DomainServiceLocator.Default.Resolve<ITargetService>();

			// With no project folder, or with no target service or screen service to report one,
			// nothing is checked and both messages come back as Success.
			if (!string.IsNullOrEmpty(service?.ScreenService?.GetProjectFolder()))
			{
				// Example: an unparsable ID becomes 0 and fails the range, and 20000 also fails.
				// The existence check does not run for out-of-range IDs.
				if (initialScreenID > 19999 || initialScreenID < 1)
				{
					returnErrors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_RANGE", propertyName, 1, 19999));
					returnErrors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_MESSAGE_INITIALID_SCREENID", string.Empty));
				}
				else if (service != null)
				{
					// The result is null when there is no screen service. Only an explicit false
					// counts as missing, so null and true both fall through to the double Success.
					var isValid = service.ScreenService?.DoesIdExist(initialScreenID, ScreenDesignItemType.Screen.ToString());
					if (isValid == false)
					{
						returnErrors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_INITIALID_SCREENID", initialScreenID));
						returnErrors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_MESSAGE_RANGE", string.Empty));
					}
				}
			}

			if (!returnErrors.Any())
			{
				returnErrors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_MESSAGE_INITIALID_SCREENID", string.Empty));
				returnErrors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_MESSAGE_RANGE", string.Empty));
			}

			return returnErrors;
		}

		/// <summary>
		/// The IP address is checked only when the "Transfer;Type" property is 0. Without a
		/// "Target" entry the type stays 0, so the address is still checked.
		/// </summary>
		static IEnumerable<ErrorIdentifier> ValidateIPAddress(object ipaddress, IReadOnlyDictionary<string, object> parameter)
		{
			var returnErrors = new List<ErrorIdentifier>();
			if (ipaddress != null)
			{
				ITarget target = null;
				int transferType = 0;

				if (parameter.TryGetValue("Target", out target))
				{
					// A direct cast, so the property value must be a boxed int.
					transferType = (int)target.Properties["Transfer;Type"];
				}

				if (transferType == 0)
				{
					OnIPAddressValidate(ipaddress, returnErrors);
				}
			}
			if (!returnErrors.Any())
			{
				returnErrors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_INVALID_IPADDRESS", string.Empty));
			}
			return returnErrors;
		}

		/// <summary>
		/// Checks the number of certificates: the value is cast to IPropertyValue and its children
		/// are counted, which must give 1..100. An empty collection fails.
		/// </summary>
		static IEnumerable<ErrorIdentifier> ValidateNoOfCertification(object noOfCertification, IReadOnlyDictionary<string, object> parameter)
		{
			var returnErrors = new List<ErrorIdentifier>();
			var propertyName = "";
			parameter.TryGetValue("PropertyName", out propertyName);
			var noOfCert = ((IPropertyValue)noOfCertification).Children.Count();
			if (noOfCert > 100 || noOfCert < 1)
			{
				returnErrors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_RANGE", propertyName, 1, 100));
			}
			if (!returnErrors.Any())
			{
				returnErrors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_MESSAGE_RANGE", string.Empty));
			}
			return returnErrors;
		}

		/// <summary>
		/// Checks that the OPC port lies in 1024..65535, but only when OPC is enabled on the
		/// target. A null value, a missing target or OPC turned off gives Success.
		/// </summary>
		static IEnumerable<ErrorIdentifier> ValidatePortNumber(object portNo, IReadOnlyDictionary<string, object> parameter)
		{
			var returnErrors = new List<ErrorIdentifier>();
			if (portNo != null)
			{
				var port = 0;
				var propertyName = "";
				parameter.TryGetValue("PropertyName", out propertyName);
				int.TryParse(Convert.ToString(portNo, CultureInfo.InvariantCulture), out port);
				ITarget target = null;
				if (parameter.TryGetValue("Target", out target))
				{
					if (target?.Properties != null && (bool)(target?.Properties["OPCSettings;EnableOPCSetting"]))
					{
						if (port > 65535 || port < 1024)
						{
							returnErrors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_RANGE", propertyName, 1024, 65535));
						}
					}
				}
			}
			if (!returnErrors.Any())
			{
				returnErrors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_MESSAGE_RANGE", string.Empty));
			}

			return returnErrors;
		}

		/// <summary>
		/// Checks that a screen ID lies in 1..19999 without checking whether the screen exists. An
		/// unparsable value becomes 0 and fails.
		/// </summary>
		static IEnumerable<ErrorIdentifier> ValidateScreenID(object screenID, IReadOnlyDictionary<string, object> parameter)
		{
			var returnErrors = ErrorIdentifiers(screenID, parameter, out int initialScreenID, out string propertyName);

			if (initialScreenID > 19999 || initialScreenID < 1)
			{
				returnErrors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_RANGE", propertyName, 1, 19999));
			}

			if (!returnErrors.Any())
			{
				returnErrors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_MESSAGE_RANGE", string.Empty));
			}

			return returnErrors;
		}

		/// <summary>
		/// Validates the transfer security level. It applies only when the target's Transfer
		/// SecuritySetting and the user-management "Enable" setting are both true.
		/// </summary>
		static IEnumerable<ErrorIdentifier> ValidateSecurityLevel(object securityLevel, IReadOnlyDictionary<string, object> parameter)
		{
			var returnErrors = new List<ErrorIdentifier>();
			var securityLvl = 0;
			var propertyName = "";
			parameter.TryGetValue("PropertyName", out propertyName);
			int.TryParse(Convert.ToString(securityLevel, CultureInfo.InvariantCulture), out securityLvl);
			var userManagementService = DomainServiceLocator.Default.Resolve<IUserManagementService>();
			int.TryParse(Convert.ToString(securityLevel, CultureInfo.InvariantCulture), out securityLvl);
			ITarget target;
			if (parameter.TryGetValue("Target", out target) && userManagementService != null)
			{
				var enalbeOnDevice = (bool)target.Properties["Transfer;SecuritySetting"];
				var enableOnTransfer = (bool)userManagementService.Settings.Properties["Enable"];
				if (enalbeOnDevice && enableOnTransfer)
				{
					// An out-of-range level adds only the range error, so the user-group entry is
					// left to the fallback. The fallback does not run, though, because the list is
					// no longer empty.
					if (securityLvl > 65535 || securityLvl < 0)
					{
						returnErrors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_RANGE", propertyName, 0, 65535));
					}
					else
					{
						var userGroup = userManagementService.GetUserGroup(securityLvl);
						returnErrors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_MESSAGE_RANGE", string.Empty));
						// A null group list passes here. Only a non-null list in which no group
						// has a user gives ERROR_SECURITYLEVEL_USERGROUP.
						if (userGroup != null && !userGroup.Any(group => group.Users?.Any() == true))
						{
							returnErrors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_SECURITYLEVEL_USERGROUP", true, securityLvl));
						}
						else
						{
							returnErrors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_SECURITYLEVEL_USERGROUP", string.Empty));
						}
					}
				}
			}

			if (!returnErrors.Any())
			{
				returnErrors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_SECURITYLEVEL_USERGROUP", string.Empty));
				returnErrors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_MESSAGE_RANGE", string.Empty));
			}
			return returnErrors;
		}

		/// <summary>
		/// Validates the OPC browse level, which must not exceed the stored read or read/write
		/// levels. It applies only when OPC, OPC security and the user-management "Enable" setting
		/// are all on.
		/// </summary>
		static IEnumerable<ErrorIdentifier> ValidateSecurityLevelForBrowse(object securityLevel, IReadOnlyDictionary<string, object> parameter)
		{
			var returnErrors = new List<ErrorIdentifier>();
			var securityLvl = 0;
			var propertyName = "";
			parameter.TryGetValue("PropertyName", out propertyName);
			int.TryParse(Convert.ToString(securityLevel, CultureInfo.InvariantCulture), out securityLvl);
			var userManagementService = DomainServiceLocator.Default.Resolve<IUserManagementService>();
			ITarget target;
			if (parameter.TryGetValue("Target", out target) && userManagementService != null)
			{
				var enableOnTransfer = (bool)userManagementService.Settings.Properties["Enable"];
				if (IsOpcAndSecuritySettingsEnabled(target) && enableOnTransfer)
				{
					if (securityLvl > 65535 || securityLvl < 0)
					{
						returnErrors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_RANGE", propertyName, 0, 65535));
					}
					else
					{
						returnErrors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_MESSAGE_RANGE", string.Empty));
						parameter.TryGetValue("Target", out target);
						// The sibling levels are cast straight to int, so these target properties
						// must hold boxed int values.
						var securityLevelRead = (int)target.Properties["OPCSettings;SecurityLevelForRead"];
						var securityLevelReadWrite = (int)target.Properties["OPCSettings;SecurityLevelForReadWrite"];
						// Example: with read 20 and read/write 30, browse 25 fails against read,
						// while browse 20 passes since equal levels are allowed.
						if (securityLvl > securityLevelRead || securityLvl > securityLevelReadWrite)
						{
							returnErrors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_GREATERTHAN", "SecurityLevelForReadWrite", "SecurityLevelForRead", "SecurityLevelForBrowse"));
						}
						else
						{
							returnErrors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_MESSAGE_GREATERTHAN", string.Empty));
						}
					}
					// This user-group check runs even when the level is out of range; the range entry
					// is left to the check above.
					var userGroup = userManagementService.GetUserGroup(securityLvl);
					if (userGroup != null)
					{
						if (!userGroup.Any(group => group.Users?.Any() == true))
						{
							returnErrors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_SECURITYLEVEL_USERGROUP", true, securityLvl));
						}
						else
						{
							returnErrors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_SECURITYLEVEL_USERGROUP", string.Empty));
						}
					}

				}
			}

			if (!returnErrors.Any())
			{
				returnErrors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_SECURITYLEVEL_USERGROUP", string.Empty));
				returnErrors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_MESSAGE_GREATERTHAN", string.Empty));
				returnErrors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_MESSAGE_RANGE", string.Empty));
			}

			return returnErrors;
		}

		/// <summary>
		/// Validates the OPC read level, which must lie between the stored browse level and the
		/// stored read/write level, inclusive. It has the same enable conditions as the browse
		/// check.
		/// </summary>
		static IEnumerable<ErrorIdentifier> ValidateSecurityLevelForRead(object securityLevel, IReadOnlyDictionary<string, object> parameter)
		{
			var returnErrors = new List<ErrorIdentifier>();
			var securityLvl = 0;
			var propertyName = "";
			parameter.TryGetValue("PropertyName", out propertyName);
			int.TryParse(Convert.ToString(securityLevel, CultureInfo.InvariantCulture), out securityLvl);
			var userManagementService = DomainServiceLocator.Default.Resolve<IUserManagementService>();
			ITarget target;
			if (parameter.TryGetValue("Target", out target) && userManagementService != null)
			{
				var enableOnTransfer = (bool)userManagementService.Settings.Properties["Enable"];
				if (IsOpcAndSecuritySettingsEnabled(target) && enableOnTransfer)
				{
					if (securityLvl > 65535 || securityLvl < 0)
					{
						returnErrors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_RANGE", propertyName, 0, 65535));
					}
					else
					{
						returnErrors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_MESSAGE_RANGE", string.Empty));
						parameter.TryGetValue("Target", out target);
						var securityLevelBrowse = (int)target.Properties["OPCSettings;SecurityLevelForBrowse"];
						var securityLevelReadWrite = (int)target.Properties["OPCSettings;SecurityLevelForReadWrite"];
						// Example: with browse 10 and read/write 30, read 5 fails as below browse,
						// read 35 fails as above read/write, and read 10 or 30 passes.
						if (securityLvl > securityLevelReadWrite || securityLvl < securityLevelBrowse)
						{
							returnErrors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_GREATERTHAN", "SecurityLevelForReadWrite", "SecurityLevelForRead", "SecurityLevelForBrowse"));
						}
						else
						{
							returnErrors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_MESSAGE_GREATERTHAN", string.Empty));
						}
					}
					var userGroup = userManagementService.GetUserGroup(securityLvl);
					if (userGroup != null)
					{
						if (!userGroup.Any(group => group.Users?.Any() == true))
						{
							returnErrors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_SECURITYLEVEL_USERGROUP", true, securityLvl));
						}
						else
						{
							returnErrors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_SECURITYLEVEL_USERGROUP", string.Empty));
						}
					}
				}
			}

			if (!returnErrors.Any())
			{
				returnErrors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_SECURITYLEVEL_USERGROUP", string.Empty));
				returnErrors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_MESSAGE_GREATERTHAN", string.Empty));
				returnErrors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_MESSAGE_RANGE", string.Empty));
			}
			return returnErrors;
		}

		/// <summary>
		/// Validates the OPC read/write level, which must be at least the stored browse and read
		/// levels. Together the three checks keep browse ≤ read ≤ read/write.
		/// </summary>
		static IEnumerable<ErrorIdentifier> ValidateSecurityLevelForReadWrite(object securityLevel, IReadOnlyDictionary<string, object> parameter)
		{
			var returnErrors = new List<ErrorIdentifier>();
			var securityLvl = 0;
			var propertyName = "";
			parameter.TryGetValue("PropertyName", out propertyName);
			int.TryParse(Convert.ToString(securityLevel, CultureInfo.InvariantCulture), out securityLvl);
			var userManagementService = DomainServiceLocator.Default.Resolve<IUserManagementService>();
			ITarget target;
			if (parameter.TryGetValue("Target", out target) && userManagementService != null)
			{
				// The group list is fetched before the enable test. It is used only when the
				// settings are on, and then even for out-of-range levels.
				var userGroup = userManagementService.GetUserGroup(securityLvl);
				var enableOnTransfer = (bool)userManagementService.Settings.Properties["Enable"];
				if (IsOpcAndSecuritySettingsEnabled(target) && enableOnTransfer)
				{
					if (securityLvl > 65535 || securityLvl < 0)
					{
						returnErrors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_RANGE", propertyName, 0, 65535));
					}
					else
					{
						returnErrors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_MESSAGE_RANGE", string.Empty));
						parameter.TryGetValue("Target", out target);
						var securityLevelBrowse = (int)target.Properties["OPCSettings;SecurityLevelForBrowse"];
						var securityLevelRead = (int)target.Properties["OPCSettings;SecurityLevelForRead"];
						// Example: with browse 10 and read 20, read/write 15 fails against read,
						// while 20 or higher passes.
						if (securityLvl < securityLevelBrowse || securityLvl < securityLevelRead)
						{
							returnErrors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_GREATERTHAN", "SecurityLevelForReadWrite", "SecurityLevelForRead", "SecurityLevelForBrowse"));
						}
						else
						{
							returnErrors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_MESSAGE_GREATERTHAN", string.Empty));
						}
					}
					if (userGroup != null)
					{
						if (!userGroup.Any(group => group.Users?.Any() == true))
						{
							returnErrors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_SECURITYLEVEL_USERGROUP", true, securityLvl));
						}
						else
						{
							returnErrors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_SECURITYLEVEL_USERGROUP", string.Empty));
						}
					}
				}
			}

			if (!returnErrors.Any())
			{
				returnErrors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_SECURITYLEVEL_USERGROUP", string.Empty));
				returnErrors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_MESSAGE_GREATERTHAN", string.Empty));
				returnErrors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_MESSAGE_RANGE", string.Empty));
			}

			return returnErrors;
		}

		/// <summary>
		/// Rejects a value larger than the SRAM limit passed as "SRAMSize". The error carries that
		/// limit.
		/// </summary>
		static IEnumerable<ErrorIdentifier> ValidateSRAMSize(object value, IReadOnlyDictionary<string, object> parameter)
		{
			var returnErrors = new List<ErrorIdentifier>();
			var sramSize = 0;
			// A missing "SRAMSize" entry leaves the limit at 0, so any positive value then fails.
			parameter.TryGetValue("SRAMSize", out sramSize);
			var service = DomainServiceLocator.Default.Resolve<ITargetService>();
			double sramSizeValue;
			ValidationHelper.ConvertValue(Convert.ToString(value, CultureInfo.InvariantCulture), out sramSizeValue);
			// Example: with a limit of 512, a value of 600 gives ERROR_SRAMSIZE with 512, while
			// exactly 512 passes. A value that cannot be converted does not fail this comparison.
			if (sramSize < sramSizeValue)
			{
				returnErrors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_SRAMSIZE", sramSize));
			}
			if (!returnErrors.Any())
			{
				returnErrors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_SRAMSIZE", string.Empty));
			}
			return returnErrors;
		}

		static IEnumerable<ErrorIdentifier> ValidateSubnetMaskEthernet1IPAddress(object ipaddress, IReadOnlyDictionary<string, object> parameter)
		{
			var returnErrors = new List<ErrorIdentifier>();
			if (ipaddress != null)
			{
				// Validates the Ethernet 1 subnet mask after removing spaces. When a failure is
				// reported, AddValidationError chooses which message carries it.
				bool isValid;
				// This is only reported when the contiguity check returns false and Ethernet
				// download is enabled. Otherwise Success is returned for both messages. A null
				// value returns an empty list.
				if (!SubnetMaskValidator.IsSubnetMaskContiguous(Convert.ToString(ipaddress, CultureInfo.InvariantCulture).Replace(" ", ""), out isValid))
				{
					if (OnDownloadEthernet1SettingsEnabled(parameter))
					{
						AddValidationError(isValid, returnErrors);
					}
				}

				if (!returnErrors.Any())
				{
					// Both ids come back as Success. The out flag from the contiguity check only
					// decides which of the two is listed first.
					returnErrors.Add(new ErrorIdentifier(ErrorLevels.Success, isValid ? "ERROR_INVALID_SubnetMask_Contiguous_IPADDRESS" : "ERROR_INVALID_SubnetMask_IPADDRESS", string.Empty));
					returnErrors.Add(new ErrorIdentifier(ErrorLevels.Success, isValid ? "ERROR_INVALID_SubnetMask_IPADDRESS" : "ERROR_INVALID_SubnetMask_Contiguous_IPADDRESS", string.Empty));
				}
			}
			return returnErrors;
		}

		/// <summary>
		/// Same logic as the Ethernet 1 subnet mask check, gated by the Ethernet 2 download flag.
		/// An error is reported only when the contiguity check returns false and that flag is on,
		/// and a null value gives an empty list.
		/// </summary>
		static IEnumerable<ErrorIdentifier> ValidateSubnetMaskEthernet2IPAddress(object ipaddress, IReadOnlyDictionary<string, object> parameter)
		{
			var returnErrors = new List<ErrorIdentifier>();
			if (ipaddress != null)
			{
				bool isValid;
				if (!SubnetMaskValidator.IsSubnetMaskContiguous(Convert.ToString(ipaddress, CultureInfo.InvariantCulture).Replace(" ", ""), out isValid))
				{
					if (OnDownloadEthernet2SettingsEnabled(parameter))
					{
						AddValidationError(isValid, returnErrors);
					}
				}

				if (!returnErrors.Any())
				{
					returnErrors.Add(new ErrorIdentifier(ErrorLevels.Success, isValid ? "ERROR_INVALID_SubnetMask_Contiguous_IPADDRESS" : "ERROR_INVALID_SubnetMask_IPADDRESS", string.Empty));
					returnErrors.Add(new ErrorIdentifier(ErrorLevels.Success, isValid ? "ERROR_INVALID_SubnetMask_IPADDRESS" : "ERROR_INVALID_SubnetMask_Contiguous_IPADDRESS", string.Empty));
				}
			}
			return returnErrors;
		}

		/// <summary>
		/// Range check for the time zone value, which must lie in -270..280 inclusive. An
		/// unparsable value becomes 0 and passes.
		/// </summary>
		static IEnumerable<ErrorIdentifier> ValidateTimeZone(object timeZone, IReadOnlyDictionary<string, object> parameter)
		{
			var returnErrors = new List<ErrorIdentifier>();
			int value;
			var propertyName = "";
			parameter.TryGetValue("PropertyName", out propertyName);
			int.TryParse(Convert.ToString(timeZone, CultureInfo.InvariantCulture), out value);
			if (value > 280 || value < -270)
			{
				returnErrors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_RANGE", propertyName, -270, 280));
			}
			if (!returnErrors.Any())
			{
				returnErrors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_MESSAGE_RANGE", string.Empty));
			}
			return returnErrors;
		}

		/// <summary>
		/// Checks that the web server port lies in 1024..65535 while the web server is enabled.
		/// Unlike the OPC port check, a null value is not skipped: it converts to empty text,
		/// parses as 0 and fails when enabled.
		/// </summary>
		static IEnumerable<ErrorIdentifier> ValidateWebServerPortNumber(object portNo, IReadOnlyDictionary<string, object> parameter)
		{
			var returnErrors = new List<ErrorIdentifier>();
			var port = 0;
			var propertyName = "";
			parameter.TryGetValue("PropertyName", out propertyName);
			int.TryParse(Convert.ToString(portNo, CultureInfo.InvariantCulture), out port);
			ITarget target = null;
			if (parameter.TryGetValue("Target", out target))
			{
				if (target?.Properties != null && (bool)target?.Properties["WebServer;Enable"])
				{
					if (port > 65535 || port < 1024)
					{
						returnErrors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_RANGE", propertyName, 1024, 65535));
					}
				}
			}

			if (!returnErrors.Any())
			{
				returnErrors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_MESSAGE_RANGE", string.Empty));
			}

			return returnErrors;
		}

		/// <summary>
		/// Validates the web server read level when the web server, its security setting and the
		/// user-management "Enable" setting are all on. A level whose groups have no users is only
		/// a Warning here, not an Error.
		/// </summary>
		static IEnumerable<ErrorIdentifier> ValidateWebServerSecurityLevelForRead(object securityLevel, IReadOnlyDictionary<string, object> parameter)
		{
			var returnErrors = new List<ErrorIdentifier>();
			var securityLvl = 0;
			var propertyName = "";
			parameter.TryGetValue("PropertyName", out propertyName);
			int.TryParse(Convert.ToString(securityLevel, CultureInfo.InvariantCulture), out securityLvl);
			var userManagementService = DomainServiceLocator.Default.Resolve<IUserManagementService>();
			ITarget target;
			if (parameter.TryGetValue("Target", out target) && userManagementService != null)
			{
				var userGroup = userManagementService.GetUserGroup(securityLvl);
				var enableOnTransfer = (bool)userManagementService.Settings.Properties["Enable"];
				if (IsWebServerSettingsAndSecuritySettingsEnabled(target) && enableOnTransfer)
				{
					if (securityLvl > 65535 || securityLvl < 0)
					{
						returnErrors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_RANGE", propertyName, 0, 65535));
					}
					else if (userGroup != null)
					{
						returnErrors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_MESSAGE_RANGE", string.Empty));
						if (!userGroup.Any(group => group.Users?.Any() == true))
						{
							returnErrors.Add(new ErrorIdentifier(ErrorLevels.Warning, "ERROR_SECURITYLEVEL_USERGROUP", securityLvl));
						}
						else
						{
							returnErrors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_SECURITYLEVEL_USERGROUP", string.Empty));
						}
					}
				}
			}

			if (!returnErrors.Any())
			{
				returnErrors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_SECURITYLEVEL_USERGROUP", string.Empty));
				returnErrors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_MESSAGE_GREATERTHAN", string.Empty));
				returnErrors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_MESSAGE_RANGE", string.Empty));
			}
			return returnErrors;
		}

		/// <summary>
		/// Bounds the window height by 1 and the device's vertical resolution. Without a "Target"
		/// entry, an empty list is returned.
		/// </summary>
		static IEnumerable<ErrorIdentifier> ValidateWindowHeight(object height, IReadOnlyDictionary<string, object> parameter)
		{
			ITarget target = null;
			if (parameter.TryGetValue("Target", out target))
			{
				return ValidateWindowRect(height, parameter, 1, target.TargetDeviceInfo.Resolution.ResolutionY);
			}
			return new List<ErrorIdentifier>();
		}

		/// <summary>
		/// Checks a window X or Y position against 0..1920 inclusive. An unparsable value becomes 0
		/// and passes.
		/// </summary>
		static IEnumerable<ErrorIdentifier> ValidateWindowPosition(object position, IReadOnlyDictionary<string, object> parameter)
		{
			var returnErrors = new List<ErrorIdentifier>();
			int value = 0;
			var propertyName = "";

			parameter.TryGetValue("PropertyName", out propertyName);
			int.TryParse(Convert.ToString(position, CultureInfo.InvariantCulture), out value);
			if (value > 1920 || value < 0)
			{
				returnErrors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_RANGE", propertyName, 0, 1920));
			}
			if (!returnErrors.Any())
			{
				returnErrors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_MESSAGE_RANGE", string.Empty));
			}
			return returnErrors;
		}

		/// <summary>
		/// Shared bounds check for window width and height that reports a Warning, not an Error,
		/// when the value is outside min..max inclusive.
		/// </summary>
		static IEnumerable<ErrorIdentifier> ValidateWindowRect(object value, IReadOnlyDictionary<string, object> parameter, int min, int max)
		{
			var returnErrors = new List<ErrorIdentifier>();
			var propertyName = "";
			parameter.TryGetValue("PropertyName", out propertyName);
			var parsedValue = 0;
			int.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), out parsedValue);
			// Example: with a horizontal resolution of 1280, width 1280 passes, while 1281 or an
			// unparsable value, which becomes 0, gives WARNING_MESSAGE_RANGE.
			if (min > parsedValue || parsedValue > max)
			{
				returnErrors.Add(new ErrorIdentifier(ErrorLevels.Warning, "WARNING_MESSAGE_RANGE", propertyName, min, max));
			}
			if (!returnErrors.Any())
			{
				returnErrors.Add(new ErrorIdentifier(ErrorLevels.Success, "WARNING_MESSAGE_RANGE", string.Empty));
			}
			return returnErrors;
		}

		/// <summary>
		/// Bounds the window width by 1 and the device's horizontal resolution, returning an empty
		/// list without a "Target" entry.
		/// </summary>
		static IEnumerable<ErrorIdentifier> ValidateWindowWidth(object width, IReadOnlyDictionary<string, object> parameter)
		{
			ITarget target = null;
			if (parameter.TryGetValue("Target", out target))
			{
				return ValidateWindowRect(width, parameter, 1, target.TargetDeviceInfo.Resolution.ResolutionX);
			}
			return new List<ErrorIdentifier>();
		}

		/// <summary>
		/// Gets the validation function.
		/// </summary>
		/// <param name="propertyName">Name of the property.</param>
		/// <returns>Function to be called</returns>
		public static Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>> GetValidationFunction(string propertyName)
		{
			// An unknown key leaves this null, so callers get null back and must check for it
			// before invoking the result.
			Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>> validationFunction;
			validationFunctions.TryGetValue(propertyName, out validationFunction);
			return validationFunction;
		}
	}
}
