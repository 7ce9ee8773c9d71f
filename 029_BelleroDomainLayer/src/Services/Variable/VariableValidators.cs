/*
 * Validates proposed values for variable properties (Max, Min, InitialValue, Size, DataType and
 * DeviceAddress) and reports each result as a list of ErrorIdentifier entries at Error or Clear
 * level. The static constructor fills a name-keyed dictionary of validator delegates. Callers
 * fetch a delegate through GetValidationFunction and call it with the proposed value and a
 * parameter dictionary holding the IVariable under "Variable" and, for Max and Min, an
 * IPropertyCollection under "Properties". Each validator turns the value into a string or int,
 * dispatches on the variable's type to a helper that appends to a shared error list, and sends
 * parse failures through GetError.
 */
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Device;
using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Device;
using Bellero.SharedInterfaces.Interfaces;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace Bellero.DomainLayer.Services.Variable
{
    /// <summary>
    /// Provides commonly used validators for variables and properties.
    /// </summary>
    public class VariableValidators
    {
        /// <summary>
        /// Fixed set of three types (NONE, STRING and WSTRING), shared with the rest of the
        /// assembly; typed as IEnumerable, so holders of this field get enumeration only.
        /// </summary>
        internal static readonly IEnumerable<VariableTypes> IndirectUnavailableTypes = new List<Interface.VariableTypes>()
        {
            Interface.VariableTypes.NONE,
            Interface.VariableTypes.STRING,
            Interface.VariableTypes.WSTRING
        };
        /// <summary>
        /// Maps a property name to its validator; each delegate takes the proposed value and the
        /// parameter dictionary and returns the errors or clears for that property. It is static
        /// and filled once, so every caller shares the same instance, and the default comparer
        /// makes key lookups exact and case-sensitive.
        /// </summary>
        private static IDictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>> validationFunctions;

        /// <summary>
        /// The runtime runs a static constructor once, before the first access to any static
        /// member, so the dictionary is always filled by the time GetValidationFunction or
        /// GetAllValidationFunctions reads it.
        /// </summary>
        static VariableValidators()
        {
            SetValidationFunctions();
        }

        /// <summary>
        /// Initializes a dictionary of validation functions, where the key is the name of the parameter that the
        /// validation function is for.
        /// </summary>
        private static void SetValidationFunctions()
        {
            // A fresh dictionary is assigned before any Add call, so the six registrations below
            // make up its whole content.
            validationFunctions = new Dictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>>();

            // Dictionary.Add throws ArgumentException on a repeated key, so each property name can
            // be registered only once; adding a second validator under an existing name would fail
            // the static constructor.
            validationFunctions.Add("Max", ValidateMax);
            validationFunctions.Add("Min", ValidateMin);
            validationFunctions.Add("InitialValue", ValidateInitialValue);
            // The "Size" key routes to ValidateStringSize, which unboxes its value as an int
            // rather than reading it as text like the other validators.
            validationFunctions.Add("Size", ValidateStringSize);
            validationFunctions.Add("DataType", ValidateDataType);
            // "DeviceAddress" is the only validator here that consults the driver and target
            // services, so calling it resolves those services on every call.
            validationFunctions.Add("DeviceAddress", ValidateDeviceAddress);
        }

        /// <summary>
        /// Get Device address error
        /// </summary>
        /// <param name="isSymbol">flag whether variabale is in symbol folder</param>
        /// <param name="supportIec">flag whether device supports IEC address</param>
        /// <returns>the error properties key</returns>
        private static string GetDeviceAddressErrorKey(bool isSymbol, bool? supportIec)
        {
            // supportIec is nullable: it is null when no equipment or equipment properties were
            // found, false when no "IecAddress" property exists, and true otherwise. Only a
            // symbol-folder variable with supportIec true gets the IEC key; for example, isSymbol
            // true with supportIec null returns the plain ERROR_MESSAGE_INVALID_DEVICEADDRESS key.
            if (isSymbol && supportIec == true)
            {
                return "ERROR_MESSAGE_INVALID_DEVICEADDRESS_IECADDRESS";
            }

            return "ERROR_MESSAGE_INVALID_DEVICEADDRESS";
        }

        /// <summary>
        /// Validates the given proposed value against the 'DataType'
        /// </summary>
        /// <param name="value">The object to check.</param>
        /// <param name="parameter">The parameters required to get variable instance.</param>
        /// <returns>
        /// <remarks>
        /// If the data is UDT, DataType will be UDT name.
        /// <list type="bullet">
        ///     <item>If the data type is not User Defined Data type</item>
        ///     <item>If variable is a parent</item>
        ///     <item>If variable is not a parent</item>
        /// </list>
        /// </remarks>
        /// </returns>
        private static IEnumerable<ErrorIdentifier> ValidateDataType(object value, IReadOnlyDictionary<string, object> parameter)
        {
            var errors = new List<ErrorIdentifier>();
            // The value must be non-null because ToString is called on it. This overload of
            // Enum.TryParse is case-sensitive; when the text names no enum member (a UDT name,
            // say), it returns false and leaves newVarType at the enum's zero value, which the
            // NONE test below then compares against.
            System.Enum.TryParse(value.ToString(), out VariableTypes newVarType);
            // The service is resolved through the locator on each call rather than cached, so it
            // reflects whatever registration is current when validation runs.
            var udtTypeService = DomainServiceLocator.Default.Resolve<IVariableTypeService>();
            // Without a variable under "Variable", no check runs and the method falls through to
            // return only the two Clear entries.
            if (parameter.TryGetValue("Variable", out IVariable variable))
            {
                if (variable.UdtType != null)
                {
                    // For a variable that already has a UDT, the name looked up below is the UDT's
                    // full name, not the proposed value; newVarType was parsed from the proposed
                    // value before this replacement.
                    value = variable.UdtType.FullName;
                }

                // The NONE branch below treats a null result here as "no user-defined type with
                // this name".
                var newUDTType = udtTypeService.GetVariableTypeByName(Convert.ToString(value, CultureInfo.InvariantCulture));
                if (newVarType == VariableTypes.NONE)
                {
                    // The DataType error is raised only when all of these hold: the proposed type
                    // parsed to NONE, the variable is a UDT array, UDT structure or parent, its
                    // UDT is absent or not marked NotSupported, and no type was found by name. A
                    // UDT marked NotSupported therefore never raises it.
                    if (variable.IsUdtArray || variable.IsUdtStructure || variable.IsParent)
                    {
                        var parent = variable.UdtType;
                        if ((parent == null || parent.VarTypeName != UdtTypes.NotSupported) && (newUDTType == null))
                        {
                            errors.Add(new ErrorIdentifier(ErrorLevels.Error, "FEEDBACKZONE_INVALID_DATATYPE"));
                        }
                    }
                }

                var source = variable.Source;

                // A WSTRING type is rejected for variables whose Source is "Internal", and this is
                // independent of the UDT check, so both errors can be returned together.
                if (newVarType == VariableTypes.WSTRING && source == "Internal")
                {
                    errors.Add(new ErrorIdentifier(ErrorLevels.Error, "FEEDBACKZONE_INVALID_SOURCE"));
                }
            }

            // Both keys this validator can raise are returned at Clear level when nothing failed,
            // so a valid value still yields a non-empty list that names the messages to clear.
            if (!errors.Any())
            {
                errors.Add(new ErrorIdentifier(ErrorLevels.Clear, "FEEDBACKZONE_INVALID_DATATYPE", string.Empty));
                errors.Add(new ErrorIdentifier(ErrorLevels.Clear, "FEEDBACKZONE_INVALID_SOURCE", string.Empty));
            }

            return errors;
        }

        private static IEnumerable<ErrorIdentifier> ValidateDeviceAddress(object value, IReadOnlyDictionary<string, object> parameter)
        {
            // The target service supplies the folder list and the auto-allocation rule used
            // further down.
            var targetService = DomainServiceLocator.Default.Resolve<ITargetService>();
            var errors = new List<ErrorIdentifier>();

            if (parameter.TryGetValue("Variable", out IVariable variable))
            {
                var isSymbol = false;
                // A variable whose Id is zero or negative is not checked, and this early return
                // hands back an empty list with no Clear entries, unlike the normal exit at the
                // end.
                if (variable.Id <= 0)
                {
                    return errors;
                }

                var source = variable.Source;
                // A null Source also returns the empty list. An empty-string Source continues, and
                // since it is not "Internal" it goes on to the equipment lookup.
                if (source == null)
                {
                    return errors;
                }

                // isSymbol stays false when FolderId is zero or negative or when no folder has a
                // matching ID; it only becomes true when the found folder is a symbol folder.
                if (variable.FolderId > 0)
                {
                    var folder = targetService.VariableService.Folders
                                          .FirstOrDefault(x => x.ID == variable.FolderId);
                    if (folder != null)
                    {
                        isSymbol = folder.IsSymbolFolder;
                    }
                }

                // Members that have both a Parent and a UdtType are skipped with an empty list,
                // before any address or equipment check.
                if (variable.Parent != null && variable.UdtType != null)
                {
                    return errors;
                }

                // DataType is text here; when it is null or does not parse, dataType holds the
                // enum's zero value, and the driver-side address check below only runs when
                // dataType differs from NONE.
                System.Enum.TryParse(variable.DataType?.ToString(), out VariableTypes dataType);
                // Convert.ToString on a null value returns an empty string, so a missing address
                // and an empty address both count as empty in the checks below.
                var propertyObjectValue = Convert.ToString(value, CultureInfo.InvariantCulture);
                // Internal variables and variables with no DataType skip every address check and
                // fall through to the Clear entries at the end.
                if (source != "Internal" && !string.IsNullOrEmpty(variable.DataType))
                {
                    if (variable.IsAddressIndirectFromSymbol)
                    {
                        // An address taken indirectly from a symbol is not checked; both address
                        // keys are cleared instead of being left for the end-of-method block.
                        errors.Add(new ErrorIdentifier(ErrorLevels.Clear, "ERROR_MESSAGE_INVALID_DEVICEADDRESS", string.Empty));
                        errors.Add(new ErrorIdentifier(ErrorLevels.Clear, "ERROR_MESSAGE_INVALID_DEVICEADDRESS_IECADDRESS", string.Empty));
                    }
                    else if (isSymbol && string.IsNullOrEmpty(propertyObjectValue))
                    {
                        // In a symbol folder an empty address is accepted and both keys are
                        // cleared; a non-empty address in a symbol folder goes on to the full
                        // check in the else branch.
                        errors.Add(new ErrorIdentifier(ErrorLevels.Clear, "ERROR_MESSAGE_INVALID_DEVICEADDRESS", string.Empty));
                        errors.Add(new ErrorIdentifier(ErrorLevels.Clear, "ERROR_MESSAGE_INVALID_DEVICEADDRESS_IECADDRESS", string.Empty));
                    }
                    else
                    { 
                        // Non-array variables are always checked as if they use a base address;
                        // for arrays, the "BaseAddress" property decides this.
                        var useBaseAddress = true;

                        if (variable.ArrayEnabled)
                        {
                            // The property value must be a boxed bool: unboxing null throws
                            // NullReferenceException and any other boxed type throws
                            // InvalidCastException. When it is false, no address check runs and
                            // the method ends with the Clear entries.
                            useBaseAddress = (bool)variable.Properties["BaseAddress"];
                        }

                        if (useBaseAddress)
                        {
                            // The driver service is resolved only on this path, which is the one
                            // that actually needs equipment and driver lookups.
                            var driverService = DomainServiceLocator.Default.Resolve<IDriverService>();

                            //Assume we have an IEquipment - look for it by name.
                            IEquipment equipment = driverService.GetEquipmentBasedOnName(source);

                            // When the name lookup finds nothing, every driver's equipment list is
                            // searched with an exact, case-sensitive name match and the first hit
                            // wins. Sources beginning with "[undefined]", in any letter case, skip
                            // this search, so their equipment stays null and they get the plain
                            // address error below.
                            if (equipment == null && !source.StartsWith("[undefined]", StringComparison.OrdinalIgnoreCase))
                            {
                                foreach (Interface.Models.Device.IDriver candidateDriver in driverService.Drivers)
                                {
                                    IEquipment matchedEquipment = candidateDriver.Equipments.FirstOrDefault(x => x.Name == source);

                                    if (matchedEquipment != null)
                                    {
                                        equipment = matchedEquipment;
                                        break;
                                    }
                                }
                            }

                            // The equipment's property trees are flattened through
                            // DescendantsAndSelf over Children, so an "IecAddress" property nested
                            // at any depth sets supportIec to true. If equipment or its Properties
                            // is null, the null-conditional chain yields null rather than false.
                            var supportIec = equipment?.Properties?.SelectMany(x => x.DescendantsAndSelf(y => y.Children)).Any(prop => prop.Name == "IecAddress");
                            // The owning driver is the equipment's Parent; if that parent is not
                            // an IDriver, driver is null and the variable gets the plain error
                            // further down.
                            var driver = equipment?.Parent as Interface.Models.Device.IDriver;

                            // This block and the two after it exclude each other: this one needs
                            // found equipment and driver with an empty address, the next needs
                            // them with a non-empty address, and the last needs one of them
                            // missing. So this branch adds at most one error.
                            if (equipment != null && driver != null && string.IsNullOrEmpty(propertyObjectValue))
                            {
                                if (variable.ArrayEnabled || variable.IsUdtStructure)
                                {
                                    // For arrays and UDT structures, an empty address is an error
                                    // only when the variable service reports that auto-allocation
                                    // applies; when it returns false, the empty address is
                                    // accepted and the Clear entries are returned.
                                    if (targetService.VariableService.CanAutoAllocateDeviceAddressDriver(variable))
                                    {
                                        errors.Add(new ErrorIdentifier(ErrorLevels.Error, GetDeviceAddressErrorKey(isSymbol, supportIec)));
                                    }
                                }
                                else
                                {
                                    // For plain variables an empty address is always an error once
                                    // equipment and driver were found, keyed to the IEC message
                                    // when the variable sits in a symbol folder and the equipment
                                    // has an IecAddress property.
                                    errors.Add(new ErrorIdentifier(ErrorLevels.Error, GetDeviceAddressErrorKey(isSymbol, supportIec)));
                                }
                            }

                            // The driver service checks the address text against the driver,
                            // equipment and data type, and any ResultCode other than Ok counts as
                            // invalid. When dataType is NONE, this check is skipped and a
                            // non-empty address passes.
                            if (equipment != null && driver != null && !string.IsNullOrEmpty(propertyObjectValue) && (dataType != VariableTypes.NONE) && driverService.ValidateDeviceAddress(driver, equipment, dataType, propertyObjectValue) != ResultCode.Ok)
                            {
                                errors.Add(new ErrorIdentifier(ErrorLevels.Error, GetDeviceAddressErrorKey(isSymbol, supportIec)));
                            }

                            if (equipment == null || driver == null)
                            {
                                // Missing equipment or driver always uses the plain key,
                                // regardless of symbol folder or IEC support, because supportIec
                                // cannot be true without equipment.
                                errors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_INVALID_DEVICEADDRESS"));
                            }
                        }
                    }                   
                }
            }

            if (!errors.Any())
            {
                // Reached with no errors after any accepted path (valid address, accepted empty
                // address, or base address off); both address keys are cleared together.
                errors.Add(new ErrorIdentifier(ErrorLevels.Clear, "ERROR_MESSAGE_INVALID_DEVICEADDRESS", string.Empty));
                errors.Add(new ErrorIdentifier(ErrorLevels.Clear, "ERROR_MESSAGE_INVALID_DEVICEADDRESS_IECADDRESS", string.Empty));
            }

            return errors;
        }

        private static IEnumerable<ErrorIdentifier> ValidateInitialValue(object value, IReadOnlyDictionary<string, object> parameter)
        {
            var errors = new List<ErrorIdentifier>();

            // Convert the given value into something we can quickly look at.
            var propertyObjectValue = (value is IValueContainer ? Convert.ToString((value as IValueContainer).Data, CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture));

            // The proposed value is unwrapped from an IValueContainer when needed and converted
            // with the invariant culture; a null value or null Data becomes an empty string, which
            // every numeric helper treats as a failed parse.
            if (parameter.TryGetValue("Variable", out IVariable variable))
            {
                // Only variables whose Source is "Internal" have their initial value checked; any
                // other source, or a null variable, gets the three Clear entries.
                if (variable != null && variable.Source == "Internal")
                {
                    // Each helper appends to the shared errors list rather than returning a value.
                    // Types that share a size reuse one helper, and any type without a case here
                    // adds no error and so gets the Clear entries.
                    switch (variable.VariableType)
                    {
                        case VariableTypes.SINT:
                            ValidateSINTInitialValue(errors, variable, propertyObjectValue);
                            break;
                        case VariableTypes.USINT:
                            ValidateUSINTInitialValue(errors, variable, propertyObjectValue);
                            break;
                        case VariableTypes.INT:
                            ValidateINTInitialValue(errors, variable, propertyObjectValue);
                            break;
                        case VariableTypes.DINT:
                            ValidateDINTInitialValue(errors, variable, propertyObjectValue);
                            break;
                        case VariableTypes.UDINT:
                        // DWORD shares the UDINT helper, so it is parsed as ulong and bounded to 0
                        // to 4294967295.
                        case VariableTypes.DWORD:
                            ValidateUDINTInitialValue(errors, variable, propertyObjectValue);
                            break;
                        case VariableTypes.LINT:
                            ValidateLINTInitialValue(errors, variable, propertyObjectValue);
                            break;
                        case VariableTypes.LREAL:
                            ValidateLREALInitialValue(errors, variable, propertyObjectValue);
                            break;
                        case VariableTypes.ULINT:
                        // LWORD shares the ULINT helper, so any value ulong.TryParse accepts
                        // passes.
                        case VariableTypes.LWORD:
                            ValidateULINTInitialValue(errors, variable, propertyObjectValue);
                            break;
                        case VariableTypes.REAL:
                            ValidateREALInitialValue(errors, variable, propertyObjectValue);
                            break;
                        case VariableTypes.UINT:
                        // WORD shares the UINT helper, so it is bounded to 0 to 65535.
                        case VariableTypes.WORD:
                            ValidateUINTInitialValue(errors, variable, propertyObjectValue);
                            break;
                        // String initial values are checked by encoded length against the
                        // variable's Size, not by numeric range.
                        case VariableTypes.STRING:
                            ValidateStringInitialValue(errors, variable, propertyObjectValue);
                            break;
                        case VariableTypes.WSTRING:
                            ValidateWStringInitialValue(errors, variable, propertyObjectValue);
                            break;
                    }
                }
            }

            if (!errors.Any())
            {
                // All three keys the helpers can add are cleared together when no error was
                // appended.
                errors.Add(new ErrorIdentifier(ErrorLevels.Clear, "ERROR_MESSAGE_RANGE", string.Empty));
                errors.Add(new ErrorIdentifier(ErrorLevels.Clear, "ERROR_MESSAGE_INVALID_FORMAT", string.Empty));
                errors.Add(new ErrorIdentifier(ErrorLevels.Clear, "ERROR_OUTOFRANGE", string.Empty));
            }

            return errors;
        }

        private static IEnumerable<ErrorIdentifier> ValidateMax(object value, IReadOnlyDictionary<string, object> parameter)
        {
            var errors = new List<ErrorIdentifier>();

            // Convert the given value into something we can quickly compare.
            var propertyObjectValue = (value is IValueContainer ? Convert.ToString((value as IValueContainer).Data, CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture));

            // Max is only checked for variables with InputRange set; otherwise the method returns
            // the three Clear entries directly.
            if (parameter.TryGetValue("Variable", out IVariable variable))
            {
                if ((variable != null) && variable.InputRange)
                {
                    IPropertyCollection properties;
                    var propObject_MinValue = string.Empty;

                    // The "Properties" entry is optional: without it, propObject_MinValue stays
                    // empty and every helper then compares Max against 0.
                    parameter.TryGetValue("Properties", out properties);

                    if (properties != null)
                    {
                        // Min is read as it currently stands in the property collection and
                        // converted with the invariant culture, so Max is compared against the
                        // saved Min rather than a Min being edited at the same time.
                        propObject_MinValue = Convert.ToString(properties["Min"], CultureInfo.InvariantCulture);
                    }

                    // The helpers check InputRange again, which always holds on this path. STRING,
                    // WSTRING and any type without a case add nothing here.
                    switch (variable.VariableType)
                    {
                        case VariableTypes.SINT:
                            ValidateSINTMaxValue(errors, variable, propertyObjectValue, propObject_MinValue);
                            break;
                        case VariableTypes.USINT:
                            ValidateUSINTMaxValue(errors, variable, propertyObjectValue, propObject_MinValue);
                            break;
                        case VariableTypes.INT:
                            ValidateINTMaxValue(errors, variable, propertyObjectValue, propObject_MinValue);
                            break;
                        case VariableTypes.DINT:
                            ValidateDINTMaxValue(errors, variable, propertyObjectValue, propObject_MinValue);
                            break;
                        case VariableTypes.UDINT:
                        case VariableTypes.DWORD:
                            ValidateUDINTMaxValue(errors, variable, propertyObjectValue, propObject_MinValue);
                            break;
                        case VariableTypes.LINT:
                            ValidateLINTMaxValue(errors, variable, propertyObjectValue, propObject_MinValue);
                            break;
                        case VariableTypes.LREAL:
                            ValidateLREALMaxValue(errors, variable, propertyObjectValue, propObject_MinValue);
                            break;
                        case VariableTypes.ULINT:
                        case VariableTypes.LWORD:
                            ValidateULINTMaxValue(errors, variable, propertyObjectValue, propObject_MinValue);
                            break;
                        case VariableTypes.REAL:
                            ValidateREALMaxValue(errors, variable, propertyObjectValue, propObject_MinValue);
                            break;
                        case VariableTypes.UINT:
                        case VariableTypes.WORD:
                            ValidateUINTMaxValue(errors, variable, propertyObjectValue, propObject_MinValue);
                            break;
                    }
                }
            }

            if (!errors.Any())
            {
                // ERROR_MESSAGE_MAX is cleared here next to the range and format keys, since it is
                // the cross-field message this validator can raise.
                errors.Add(new ErrorIdentifier(ErrorLevels.Clear, "ERROR_MESSAGE_RANGE", string.Empty));
                errors.Add(new ErrorIdentifier(ErrorLevels.Clear, "ERROR_MESSAGE_MAX", string.Empty));
                errors.Add(new ErrorIdentifier(ErrorLevels.Clear, "ERROR_MESSAGE_INVALID_FORMAT", string.Empty));
            }

            return errors;
        }

        private static IEnumerable<ErrorIdentifier> ValidateMin(object value, IReadOnlyDictionary<string, object> parameter)
        {
            var errors = new List<ErrorIdentifier>();

            // Convert the given value into something we can quickly compare.
            var propertyObjectValue = (value is IValueContainer ? Convert.ToString((value as IValueContainer).Data, CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture));

            // Mirrors ValidateMax, except that the current Max is read as the comparison bound and
            // ERROR_MESSAGE_MIN is the cross-field key.
            if (parameter.TryGetValue("Variable", out IVariable variable))
            {
                if ((variable != null) && variable.InputRange)
                {
                    IPropertyCollection properties;
                    var propObject_MaxValue = string.Empty;

                    // Without "Properties", propObject_MaxValue stays empty and becomes 0 in the
                    // helpers. For SINT, INT, DINT, LINT, REAL and LREAL this means Min must then
                    // be negative; the UDINT and UINT helpers skip the comparison when Max is 0.
                    parameter.TryGetValue("Properties", out properties);

                    if (properties != null)
                    {
                        propObject_MaxValue = Convert.ToString(properties["Max"], CultureInfo.InvariantCulture);

                    }

                    // Dispatch matches ValidateMax case for case, so each type is bounded the same
                    // way for both ends of the range.
                    switch (variable.VariableType)
                    {
                        case VariableTypes.SINT:
                            ValidateSINTMinValue(errors, variable, propertyObjectValue, propObject_MaxValue);
                            break;
                        case VariableTypes.USINT:
                            ValidateUSINTMinValue(errors, variable, propertyObjectValue, propObject_MaxValue);
                            break;
                        case VariableTypes.INT:
                            ValidateINTMinValue(errors, variable, propertyObjectValue, propObject_MaxValue);
                            break;
                        case VariableTypes.DINT:
                            ValidateDINTMinValue(errors, variable, propertyObjectValue, propObject_MaxValue);
                            break;
                        case VariableTypes.UDINT:
                        case VariableTypes.DWORD:
                            ValidateUDINTMinValue(errors, variable, propertyObjectValue, propObject_MaxValue);
                            break;
                        case VariableTypes.LINT:
                            ValidateLINTMinValue(errors, variable, propertyObjectValue, propObject_MaxValue);
                            break;
                        case VariableTypes.LREAL:
                            ValidateLREALMinValue(errors, variable, propertyObjectValue, propObject_MaxValue);
                            break;
                        case VariableTypes.ULINT:
                        case VariableTypes.LWORD:
                            ValidateULINTMinValue(errors, variable, propertyObjectValue, propObject_MaxValue);
                            break;
                        case VariableTypes.REAL:
                            ValidateREALMinValue(errors, variable, propertyObjectValue, propObject_MaxValue);
                            break;
                        case VariableTypes.UINT:
                        case VariableTypes.WORD:
                            ValidateUINTMinValue(errors, variable, propertyObjectValue, propObject_MaxValue);
                            break;
                    }
                }
            }

            if (!errors.Any())
            {
                // Cleared together when no helper appended an error.
                errors.Add(new ErrorIdentifier(ErrorLevels.Clear, "ERROR_MESSAGE_RANGE", string.Empty));
                errors.Add(new ErrorIdentifier(ErrorLevels.Clear, "ERROR_MESSAGE_MIN", string.Empty));
                errors.Add(new ErrorIdentifier(ErrorLevels.Clear, "ERROR_MESSAGE_INVALID_FORMAT", string.Empty));
            }

            return errors;
        }

        private static IEnumerable<ErrorIdentifier> ValidateStringSize(object value, IReadOnlyDictionary<string, object> parameter)
        {
            var errors = new List<ErrorIdentifier>();

            // The value is unboxed straight to int, so it must be a boxed int or a container whose
            // Data is one; any other boxed type throws InvalidCastException and null throws
            // NullReferenceException.
            var propertyObjectValue = value is IValueContainer ? (int)(value as IValueContainer).Data : (int)value;

            if (parameter.TryGetValue("Variable", out IVariable variable))
            {
                // Only STRING and WSTRING variables are size-checked; all other types go straight
                // to the helper with an empty list.
                if (variable.VariableType == VariableTypes.STRING || variable.VariableType == VariableTypes.WSTRING)
                {
                    // A variable-length string accepts any size here.
                    if (!variable.EnableVariableLength)
                    {
                        // The accepted range is 1 to 512 inclusive; for example, 0 or 513 adds a
                        // RANGE error while 1 and 512 pass.
                        if (propertyObjectValue < 1 || propertyObjectValue > 512)
                        {
                            // The message label depends on the type: "NumberOfBytes" for STRING
                            // and "NumberOfWords" for WSTRING.
                            var type = variable.VariableType == VariableTypes.STRING ? "NumberOfBytes" : variable.VariableType == VariableTypes.WSTRING ? "NumberOfWords" : string.Empty;
                            errors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_RANGE", type, 1, 512));
                        }
                    }
                }
            }

            // The list is passed by ref to the shared helper, which builds the returned sequence
            // from it instead of this method adding Clear entries itself.
            return ValidationHelper.ClearRangeAndInvalidFormatError(ref errors);
        }

        /// <summary>
        /// Parsing as long rather than int means a value such as "3000000000" parses and then hits
        /// the int range check below, instead of failing the parse.
        /// </summary>
        private static void ValidateDINTInitialValue(List<ErrorIdentifier> errors, IVariable variable, string propertyObjectValue)
        {
            if (long.TryParse(propertyObjectValue, out var result))
            {
                if (variable.Source == "Internal")
                {
                    // Bounds are -2147483648 to 2147483647; for example, "-3000000000" parses as
                    // long and adds a RANGE error carrying those two bounds.
                    if ((result > int.MaxValue) || (result < int.MinValue))
                    {
                        errors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_RANGE", "InitialValue", int.MinValue, int.MaxValue));
                    }
                }
            }
            else
            {
                // Text that long.TryParse rejects goes through GetError. An out-of-range negative
                // like "-99999999999999999999" gets the RANGE error, while non-numeric text gets
                // INVALID_FORMAT.
                errors.Add(GetError(propertyObjectValue, ErrorLevels.Error, "ERROR_MESSAGE_RANGE", "InitialValue", int.MinValue, int.MaxValue));
            }
        }

        private static void ValidateDINTMaxValue(List<ErrorIdentifier> errors, IVariable variable, string propertyObjectValue, string minObjectValue)
        {
            // The proposed Max is parsed as long so that values just outside the int range still
            // parse and report a range error rather than a format error.
            if (long.TryParse(propertyObjectValue, out long parsedMaxValue))
            {
                var minValue = 0;

                // TryParse writes minValue through its out argument before the conditional reads
                // it, so a parsable Min is used and an empty or unparsable Min becomes 0.
                minValue = string.IsNullOrEmpty(minObjectValue) ? 0 : int.TryParse(minObjectValue, out minValue) ? minValue : 0;

                if (variable.InputRange)
                {
                    // The range check runs before the comparison with Min, so an out-of-range Max
                    // reports only the RANGE error, never both.
                    if ((parsedMaxValue > int.MaxValue) || (parsedMaxValue < int.MinValue))
                    {
                        errors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_RANGE", "Max", int.MinValue, int.MaxValue));
                    }
                    else if (parsedMaxValue <= minValue)
                    {
                        // Max must be strictly greater than Min; for example, Max 5 with Min 5 is
                        // rejected, as is Max 0 when Min is empty (read as 0).
                        errors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_MAX", "Max", parsedMaxValue, "Min", minValue));
                    }
                }
            }
            else
            {
                // An unparsable Max reports the int bounds as its range.
                errors.Add(GetError(propertyObjectValue, ErrorLevels.Error, "ERROR_MESSAGE_RANGE", "Max", int.MinValue, int.MaxValue));
            }
        }

        private static void ValidateDINTMinValue(List<ErrorIdentifier> errors, IVariable variable, string propertyObjectValue, string maxObjectValue)
        {
            if (long.TryParse(propertyObjectValue, out long parsedMinValue))
            {
                var maxValue = 0;

                // An empty or unparsable Max becomes 0, so with no Max set, a Min of 0 or above is
                // rejected by the comparison below.
                maxValue = string.IsNullOrEmpty(maxObjectValue) ? 0 : int.TryParse(maxObjectValue, out maxValue) ? maxValue : 0;

                if (variable.InputRange)
                {
                    if ((parsedMinValue > int.MaxValue) || (parsedMinValue < int.MinValue))
                    {
                        errors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_RANGE", "Min", int.MinValue, int.MaxValue));
                    }
                    else if (parsedMinValue >= maxValue)
                    {
                        // Min must be strictly below Max; for example, Min 10 with Max 10 adds
                        // ERROR_MESSAGE_MIN carrying both field names and values.
                        errors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_MIN", "Min", parsedMinValue, "Max", maxValue));
                    }
                }
            }
            else
            {
                // Failed parses use the int bounds as the reported range, just as in the Max
                // helper.
                errors.Add(GetError(propertyObjectValue, ErrorLevels.Error, "ERROR_MESSAGE_RANGE", "Min", int.MinValue, int.MaxValue));
            }
        }

        private static void ValidateINTInitialValue(List<ErrorIdentifier> errors, IVariable variable, string propertyObjectValue)
        {
            // INT is parsed as int and then bounded to the 16-bit range, so "40000" parses and is
            // then reported as out of range.
            if (int.TryParse(propertyObjectValue, out int result))
            {
                if (variable.Source == "Internal")
                {
                    // Bounds are -32768 to 32767; for example, "-40000" adds a RANGE error
                    // carrying those bounds.
                    if ((result > short.MaxValue) || (result < short.MinValue))
                    {
                        errors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_RANGE", "InitialValue", short.MinValue, short.MaxValue));
                    }
                }
            }
            else
            {
                // Text outside the int range fails int.TryParse and lands here. A positive value
                // like "3000000000" has no leading minus, so GetError reports it as INVALID_FORMAT
                // rather than a range error.
                errors.Add(GetError(propertyObjectValue, ErrorLevels.Error, "ERROR_MESSAGE_RANGE", "InitialValue", short.MinValue, short.MaxValue));
            }
        }

        private static void ValidateINTMaxValue(List<ErrorIdentifier> errors, IVariable variable, string propertyObjectValue, string minObjectValue)
        {
            if (int.TryParse(propertyObjectValue, out int parsedMaxValue))
            {
                var minValue = 0;

                // Min is parsed as int as well, so a Min outside the int range, or non-numeric,
                // becomes 0 for the comparison.
                minValue = string.IsNullOrEmpty(minObjectValue) ? 0 : int.TryParse(minObjectValue, out minValue) ? minValue : 0;

                if (variable.InputRange)
                {
                    // Max must lie within -32768 to 32767 before the comparison with Min is made.
                    if ((parsedMaxValue > short.MaxValue) || (parsedMaxValue < short.MinValue))
                    {
                        errors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_RANGE", "Max", short.MinValue, short.MaxValue));
                    }
                    else if (parsedMaxValue <= minValue)
                    {
                        // With Min 100, a Max of 100 or below adds ERROR_MESSAGE_MAX carrying both
                        // values.
                        errors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_MAX", "Max", parsedMaxValue, "Min", minValue));
                    }
                }
            }
            else
            {
                errors.Add(GetError(propertyObjectValue, ErrorLevels.Error, "ERROR_MESSAGE_RANGE", "Max", short.MinValue, short.MaxValue));
            }
        }

        private static void ValidateINTMinValue(List<ErrorIdentifier> errors, IVariable variable, string propertyObjectValue, string maxObjectValue)
        {
            if (int.TryParse(propertyObjectValue, out int parsedMinValue))
            {
                var maxValue = 0;

                // An empty or unparsable Max becomes 0, so Min must be negative when Max is unset.
                maxValue = string.IsNullOrEmpty(maxObjectValue) ? 0 : int.TryParse(maxObjectValue, out maxValue) ? maxValue : 0;

                if (variable.InputRange)
                {
                    if ((parsedMinValue > short.MaxValue) || (parsedMinValue < short.MinValue))
                    {
                        errors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_RANGE", "Min", short.MinValue, short.MaxValue));
                    }
                    else if (parsedMinValue >= maxValue)
                    {
                        // With Max 50, a Min of 50 or above adds ERROR_MESSAGE_MIN.
                        errors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_MIN", "Min", parsedMinValue, "Max", maxValue));
                    }
                }
            }
            else
            {
                errors.Add(GetError(propertyObjectValue, ErrorLevels.Error, "ERROR_MESSAGE_RANGE", "Min", short.MinValue, short.MaxValue));
            }
        }

        private static void ValidateLINTInitialValue(List<ErrorIdentifier> errors, IVariable variable, string propertyObjectValue)
        {
            // Any value long.TryParse accepts adds no error here; errors for LINT come only from
            // the else branch.
            if (long.TryParse(propertyObjectValue, out long result))
            {
                if ((result > long.MaxValue) || (result < long.MinValue))
                {
                    errors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_RANGE", "InitialValue", long.MinValue, long.MaxValue));
                }
            }
            else
            {
                // A rejected string goes through GetError, which reports the full long range for
                // negative-looking text and INVALID_FORMAT for anything else.
                errors.Add(GetError(propertyObjectValue, ErrorLevels.Error, "ERROR_MESSAGE_RANGE", "InitialValue", long.MinValue, long.MaxValue));
            }
        }

        private static void ValidateLINTMaxValue(List<ErrorIdentifier> errors, IVariable variable, string propertyObjectValue, string minObjectValue)
        {
            if (long.TryParse(propertyObjectValue, out long parsedMaxValue))
            {
                long minValue = 0;

                // Min is parsed as long, with empty or unparsable text becoming 0.
                minValue = string.IsNullOrEmpty(minObjectValue) ? 0 : long.TryParse(minObjectValue, out minValue) ? minValue : 0;

                if (variable.InputRange)
                {
                    if ((parsedMaxValue > long.MaxValue) || (parsedMaxValue < long.MinValue))
                    {
                        errors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_RANGE", "Max", long.MinValue, long.MaxValue));
                    }
                    else if (parsedMaxValue <= minValue)
                    {
                        // Max must be strictly greater than Min; Max -1 with no Min set (0) is
                        // rejected.
                        errors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_MAX", "Max", parsedMaxValue, "Min", minValue));
                    }
                }
            }
            else
            {
                errors.Add(GetError(propertyObjectValue, ErrorLevels.Error, "ERROR_MESSAGE_RANGE", "Max", long.MinValue, long.MaxValue));
            }
        }

        private static void ValidateLINTMinValue(List<ErrorIdentifier> errors, IVariable variable, string propertyObjectValue, string maxObjectValue)
        {
            if (long.TryParse(propertyObjectValue, out long parsedMinValue))
            {
                long maxValue = 0;

                // Max is parsed as long, with empty or unparsable text becoming 0, so an unset Max
                // forces a negative Min.
                maxValue = string.IsNullOrEmpty(maxObjectValue) ? 0 : long.TryParse(maxObjectValue, out maxValue) ? maxValue : 0;

                if (variable.InputRange)
                {
                    if ((parsedMinValue > long.MaxValue) || (parsedMinValue < long.MinValue))
                    {
                        errors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_RANGE", "Min", long.MinValue, long.MaxValue));
                    }
                    else if (parsedMinValue >= maxValue)
                    {
                        // Min equal to or above Max adds ERROR_MESSAGE_MIN, for example Min 0 when
                        // Max is 0.
                        errors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_MIN", "Min", parsedMinValue, "Max", maxValue));
                    }
                }
            }
            else
            {
                errors.Add(GetError(propertyObjectValue, ErrorLevels.Error, "ERROR_MESSAGE_RANGE", "Min", long.MinValue, long.MaxValue));
            }
        }

        private static void ValidateLREALInitialValue(List<ErrorIdentifier> errors, IVariable variable, string propertyObjectValue)
        {

            // LREAL accepts whatever double.TryParse accepts, including decimal and exponent forms
            // such as "1.5e10".
            if (double.TryParse(propertyObjectValue, out double result))
            {
                if ((result > double.MaxValue) || (result < double.MinValue))
                {
                    errors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_RANGE", "InitialValue", double.MinValue, double.MaxValue));
                }
            }
            else
            {
                // Unparsable text goes through GetError: "-abc" fails the numeric pattern and
                // reports INVALID_FORMAT, and empty text reports RANGE.
                errors.Add(GetError(propertyObjectValue, ErrorLevels.Error, "ERROR_MESSAGE_RANGE", "InitialValue", double.MinValue, double.MaxValue));
            }
        }

        private static void ValidateLREALMaxValue(List<ErrorIdentifier> errors, IVariable variable, string propertyObjectValue, string minObjectValue)
        {
            if (double.TryParse(propertyObjectValue, out double parsedMaxValue))
            {
                double minValue = 0;

                // Min is parsed as double, with empty or unparsable text becoming 0.
                minValue = string.IsNullOrEmpty(minObjectValue) ? 0 : double.TryParse(minObjectValue, out minValue) ? minValue : 0;

                if (variable.InputRange)
                {
                    if ((parsedMaxValue > double.MaxValue) || (parsedMaxValue < double.MinValue))
                    {
                        errors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_RANGE", "Max", double.MinValue, double.MaxValue));
                    }
                    else if (parsedMaxValue <= minValue)
                    {
                        // Comparison is strict, so Max 0.5 with Min 0.5 is rejected, while Max
                        // 0.5001 passes.
                        errors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_MAX", "Max", parsedMaxValue, "Min", minValue));
                    }
                }
            }
            else
            {
                errors.Add(GetError(propertyObjectValue, ErrorLevels.Error, "ERROR_MESSAGE_RANGE", "Max", double.MinValue, double.MaxValue));
            }
        }

        private static void ValidateLREALMinValue(List<ErrorIdentifier> errors, IVariable variable, string propertyObjectValue, string maxObjectValue)
        {
            if (double.TryParse(propertyObjectValue, out double parsedMinValue))
            {
                double maxValue = 0;

                // Max is parsed as double, with empty or unparsable text becoming 0.
                maxValue = string.IsNullOrEmpty(maxObjectValue) ? 0 : double.TryParse(maxObjectValue, out maxValue) ? maxValue : 0;

                if (variable.InputRange)
                {
                    if ((parsedMinValue > double.MaxValue) || (parsedMinValue < double.MinValue))
                    {
                        errors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_RANGE", "Min", double.MinValue, double.MaxValue));
                    }
                    else if (parsedMinValue >= maxValue)
                    {
                        // Min equal to or above Max adds ERROR_MESSAGE_MIN with both values as
                        // doubles.
                        errors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_MIN", "Min", parsedMinValue, "Max", maxValue));
                    }
                }
            }
            else
            {
                errors.Add(GetError(propertyObjectValue, ErrorLevels.Error, "ERROR_MESSAGE_RANGE", "Min", double.MinValue, double.MaxValue));
            }
        }

        private static void ValidateREALInitialValue(List<ErrorIdentifier> errors, IVariable variable, string propertyObjectValue)
        {
            // REAL is parsed as double so that magnitudes beyond float range still parse and can
            // be reported as out of range.
            if (double.TryParse(propertyObjectValue, out double result))
            {
                // Bounds are float.MinValue and float.MaxValue (about ±3.4028235e38); for example,
                // "1e39" parses as a double and adds a RANGE error.
                if ((result > float.MaxValue) || (result < float.MinValue))
                {
                    // The float bounds are widened to double so the message arguments have the
                    // same type as the LREAL ones.
                    errors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_RANGE", "InitialValue", (double)float.MinValue, (double)float.MaxValue));
                }
            }
            else
            {
                errors.Add(GetError(propertyObjectValue, ErrorLevels.Error, "ERROR_MESSAGE_RANGE", "InitialValue", (double)float.MinValue, (double)float.MaxValue));
            }
        }

        private static void ValidateREALMaxValue(List<ErrorIdentifier> errors, IVariable variable, string propertyObjectValue, string minObjectValue)
        {
            if (double.TryParse(propertyObjectValue, out double parsedMaxValue))
            {
                double minValue = 0;

                // Min is parsed as double, with empty or unparsable text becoming 0, so an unset
                // Min requires a positive Max.
                minValue = string.IsNullOrEmpty(minObjectValue) ? 0 : double.TryParse(minObjectValue, out minValue) ? minValue : 0;

                if (variable.InputRange)
                {
                    // Max outside the float range reports RANGE and skips the comparison with Min.
                    if ((parsedMaxValue > float.MaxValue) || (parsedMaxValue < float.MinValue))
                    {
                        errors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_RANGE", "Max", (double)float.MinValue, (double)float.MaxValue));
                    }
                    else if (parsedMaxValue <= minValue)
                    {
                        // With Min 1.5, a Max of 1.5 or below adds ERROR_MESSAGE_MAX.
                        errors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_MAX", "Max", parsedMaxValue, "Min", minValue));
                    }
                }
            }
            else
            {
                errors.Add(GetError(propertyObjectValue, ErrorLevels.Error, "ERROR_MESSAGE_RANGE", "Max", (double)float.MinValue, (double)float.MaxValue));
            }
        }

        private static void ValidateREALMinValue(List<ErrorIdentifier> errors, IVariable variable, string propertyObjectValue, string maxObjectValue)
        {
            if (double.TryParse(propertyObjectValue, out double parsedMinValue))
            {
                double maxValue = 0;

                // Max is parsed as double, with empty or unparsable text becoming 0.
                maxValue = string.IsNullOrEmpty(maxObjectValue) ? 0 : double.TryParse(maxObjectValue, out maxValue) ? maxValue : 0;

                if (variable.InputRange)
                {
                    if ((parsedMinValue > float.MaxValue) || (parsedMinValue < float.MinValue))
                    {
                        errors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_RANGE", "Min", (double)float.MinValue, (double)float.MaxValue));
                    }
                    else if (parsedMinValue >= maxValue)
                    {
                        // With Max 2.0, a Min of 2.0 or above adds ERROR_MESSAGE_MIN.
                        errors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_MIN", "Min", parsedMinValue, "Max", maxValue));
                    }
                }
            }
            else
            {
                errors.Add(GetError(propertyObjectValue, ErrorLevels.Error, "ERROR_MESSAGE_RANGE", "Min", (double)float.MinValue, (double)float.MaxValue));
            }
        }

        private static void ValidateSINTInitialValue(List<ErrorIdentifier> errors, IVariable variable, string propertyObjectValue)
        {
            // SINT is parsed as int and then bounded to the signed 8-bit range.
            if (int.TryParse(propertyObjectValue, out int result))
            {
                if (variable.Source == "Internal")
                {
                    // Bounds are -128 to 127; for example, "200" parses and adds a RANGE error
                    // carrying those bounds.
                    if ((result > sbyte.MaxValue) || (result < sbyte.MinValue))
                    {
                        errors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_RANGE", "InitialValue", sbyte.MinValue, sbyte.MaxValue));
                    }
                }
            }
            else
            {
                // Text that int.TryParse rejects goes through GetError for a RANGE or
                // INVALID_FORMAT error.
                errors.Add(GetError(propertyObjectValue, ErrorLevels.Error, "ERROR_MESSAGE_RANGE", "InitialValue", sbyte.MinValue, sbyte.MaxValue));
            }
        }

        private static void ValidateSINTMaxValue(List<ErrorIdentifier> errors, IVariable variable, string propertyObjectValue, string minObjectValue)
        {
            var minValue = 0;
            // Unlike the other Max helpers, Min is resolved before Max is parsed; an empty or
            // unparsable Min still becomes 0.
            minValue = string.IsNullOrEmpty(minObjectValue) ? 0 : int.TryParse(minObjectValue, out minValue) ? minValue : 0;

            if (int.TryParse(propertyObjectValue, out int parsedMaxValue))
            {
                if (variable.InputRange)
                {
                    // Max must fit -128 to 127 before the comparison with Min is made.
                    if ((parsedMaxValue > sbyte.MaxValue) || (parsedMaxValue < sbyte.MinValue))
                    {
                        errors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_RANGE", "Max", sbyte.MinValue, sbyte.MaxValue));
                    }
                    else if (parsedMaxValue <= minValue)
                    {
                        // Max must be strictly greater than Min, so Max 0 with no Min set is
                        // rejected.
                        errors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_MAX", "Max", parsedMaxValue, "Min", minValue));
                    }
                }
            }
            else
            {
                errors.Add(GetError(propertyObjectValue, ErrorLevels.Error, "ERROR_MESSAGE_RANGE", "Max", sbyte.MinValue, sbyte.MaxValue));
            }
        }

        private static void ValidateSINTMinValue(List<ErrorIdentifier> errors, IVariable variable, string propertyObjectValue, string maxObjectValue)
        {
            if (int.TryParse(propertyObjectValue, out int parsedMinValue))
            {
                var maxValue = 0;

                // An empty or unparsable Max becomes 0, so with Max unset only a negative Min
                // passes.
                maxValue = string.IsNullOrEmpty(maxObjectValue) ? 0 : int.TryParse(maxObjectValue, out maxValue) ? maxValue : 0;

                if (variable.InputRange)
                {
                    if ((parsedMinValue > sbyte.MaxValue) || (parsedMinValue < sbyte.MinValue))
                    {
                        errors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_RANGE", "Min", sbyte.MinValue, sbyte.MaxValue));
                    }
                    else if (parsedMinValue >= maxValue)
                    {
                        // Min equal to or above Max adds ERROR_MESSAGE_MIN.
                        errors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_MIN", "Min", parsedMinValue, "Max", maxValue));
                    }
                }
            }
            else
            {
                errors.Add(GetError(propertyObjectValue, ErrorLevels.Error, "ERROR_MESSAGE_RANGE", "Min", sbyte.MinValue, sbyte.MaxValue));
            }
        }

        private static void ValidateStringInitialValue(List<ErrorIdentifier> errors, IVariable variable, string propertyObjectValue)
        {
            // The limit is the UTF-8 byte count, not the character count: "äb" is 3 bytes and
            // exceeds a Size of 2. Variable-length strings, and sizes outside 1 to 512, skip the
            // check.
            if (!variable.EnableVariableLength && variable.Size >= 1 && variable.Size <= 512 && System.Text.Encoding.UTF8.GetByteCount(propertyObjectValue) > variable.Size)
            {
                errors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_OUTOFRANGE"));
            }
        }


        private static void ValidateUDINTInitialValue(List<ErrorIdentifier> errors, IVariable variable, string propertyObjectValue)
        {
            // UDINT is parsed as ulong, so "-1" fails the parse and goes to GetError instead of
            // the range check.
            if (ulong.TryParse(propertyObjectValue, out ulong result))
            {
                // Values above 4294967295 add a RANGE error carrying the 0 to 4294967295 bounds.
                if ((result > uint.MaxValue) || (uint.MinValue > result))
                {
                    errors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_RANGE", "InitialValue", uint.MinValue, uint.MaxValue));
                }
            }
            else
            {
                // A negative number like "-5" matches GetError's pattern and reports the RANGE
                // error; non-numeric text reports INVALID_FORMAT.
                errors.Add(GetError(propertyObjectValue, ErrorLevels.Error, "ERROR_MESSAGE_RANGE", "InitialValue", uint.MinValue, uint.MaxValue));
            }
        }

        private static void ValidateUDINTMaxValue(List<ErrorIdentifier> errors, IVariable variable, string propertyObjectValue, string minObjectValue)
        {
            if (ulong.TryParse(propertyObjectValue, out ulong parsedMaxValue))
            {
                ulong minValue = 0;

                // Min is parsed as ulong and passed through long and back to ulong; an empty or
                // unparsable Min ends up as 0.
                minValue = (ulong)(string.IsNullOrEmpty(minObjectValue) ? 0 : ulong.TryParse(minObjectValue, out minValue) ? (long)minValue : 0);

                if (variable.InputRange)
                {
                    // Max above 4294967295 reports RANGE and skips the comparison with Min.
                    if ((parsedMaxValue > uint.MaxValue) || (uint.MinValue > parsedMaxValue))
                    {
                        errors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_RANGE", "Max", uint.MinValue, uint.MaxValue));
                    }
                    else if (parsedMaxValue <= minValue)
                    {
                        // Max must be strictly greater than Min, so Max 0 is always rejected here,
                        // even when Min is unset.
                        errors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_MAX", "Max", parsedMaxValue, "Min", minValue));
                    }
                }
            }
            else
            {
                errors.Add(GetError(propertyObjectValue, ErrorLevels.Error, "ERROR_MESSAGE_RANGE", "Max", uint.MinValue, uint.MaxValue));
            }
        }

        private static void ValidateUDINTMinValue(List<ErrorIdentifier> errors, IVariable variable, string propertyObjectValue, string maxObjectValue)
        {
            if (ulong.TryParse(propertyObjectValue, out ulong parsedMinValue))
            {
                ulong maxValue = 0;

                // An empty or unparsable Max becomes 0.
                maxValue = (ulong)(string.IsNullOrEmpty(maxObjectValue) ? 0 : ulong.TryParse(maxObjectValue, out maxValue) ? (long)maxValue : 0);

                if (variable.InputRange)
                {
                    if ((parsedMinValue > uint.MaxValue) || (uint.MinValue > parsedMinValue))
                    {
                        errors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_RANGE", "Min", uint.MinValue, uint.MaxValue));
                    }
                    else if (parsedMinValue >= maxValue && maxValue != 0)
                    {
                        errors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_MIN", "Min", parsedMinValue, "Max", maxValue));
                    }
                }
            }
            else
            {
                errors.Add(GetError(propertyObjectValue, ErrorLevels.Error, "ERROR_MESSAGE_RANGE", "Min", uint.MinValue, uint.MaxValue));
            }
        }


        private static void ValidateUINTInitialValue(List<ErrorIdentifier> errors, IVariable variable, string propertyObjectValue)
        {
            // UINT and WORD are parsed as ulong, so negative text fails the parse and goes to
            // GetError.
            if (ulong.TryParse(propertyObjectValue, out ulong result))
            {
                // Bounds are 0 to 65535; for example, "70000" adds a RANGE error carrying those
                // bounds.
                if ((result > ushort.MaxValue) || (ushort.MinValue > result))
                {
                    errors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_RANGE", "InitialValue", ushort.MinValue, ushort.MaxValue));
                }
            }
            else
            {
                errors.Add(GetError(propertyObjectValue, ErrorLevels.Error, "ERROR_MESSAGE_RANGE", "InitialValue", ushort.MinValue, ushort.MaxValue));
            }
        }

        private static void ValidateUINTMaxValue(List<ErrorIdentifier> errors, IVariable variable, string propertyObjectValue, string minObjectValue)
        {
            if (ulong.TryParse(propertyObjectValue, out ulong parsedMaxValue))
            {
                ulong minValue = 0;

                // Min is parsed as ulong, with empty or unparsable text becoming 0.
                minValue = (ulong)(string.IsNullOrEmpty(minObjectValue) ? 0 : ulong.TryParse(minObjectValue, out minValue) ? (long)minValue : 0);

                if (variable.InputRange)
                {
                    // Max above 65535 reports RANGE and skips the comparison with Min.
                    if ((parsedMaxValue > ushort.MaxValue) || (ushort.MinValue > parsedMaxValue))
                    {
                        errors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_RANGE", "Max", ushort.MinValue, ushort.MaxValue));
                    }
                    else if (parsedMaxValue <= minValue)
                    {
                        // Max must be strictly greater than Min; Max 0 is always rejected.
                        errors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_MAX", "Max", parsedMaxValue, "Min", minValue));
                    }
                }
            }
            else
            {
                errors.Add(GetError(propertyObjectValue, ErrorLevels.Error, "ERROR_MESSAGE_RANGE", "Max", ushort.MinValue, ushort.MaxValue));
            }
        }

        private static void ValidateUINTMinValue(List<ErrorIdentifier> errors, IVariable variable, string propertyObjectValue, string maxObjectValue)
        {
            if (ulong.TryParse(propertyObjectValue, out ulong parsedMinValue))
            {
                ulong maxValue = 0;

                // An empty or unparsable Max becomes 0.
                maxValue = (ulong)(string.IsNullOrEmpty(maxObjectValue) ? 0 : ulong.TryParse(maxObjectValue, out maxValue) ? (long)maxValue : 0);

                if (variable.InputRange)
                {
                    if ((parsedMinValue > ushort.MaxValue) || (ushort.MinValue > parsedMinValue))
                    {
                        errors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_RANGE", "Min", ushort.MinValue, ushort.MaxValue));
                    }
                    else if (parsedMinValue >= maxValue && maxValue != 0)
                    {
                        errors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_MIN", "Min", parsedMinValue, "Max", maxValue));
                    }
                }
            }
            else
            {
                errors.Add(GetError(propertyObjectValue, ErrorLevels.Error, "ERROR_MESSAGE_RANGE", "Min", ushort.MinValue, ushort.MaxValue));
            }
        }

        private static void ValidateULINTInitialValue(List<ErrorIdentifier> errors, IVariable variable, string propertyObjectValue)
        {
            // Any value ulong.TryParse accepts adds no error here; errors come only from the else
            // branch.
            if (ulong.TryParse(propertyObjectValue, out var result))
            {
                if ((ulong.MaxValue < result) || (ulong.MinValue > result))
                {
                    errors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_RANGE", "InitialValue", ulong.MinValue, ulong.MaxValue));
                }
            }
            else
            {
                // "-1" fails the ulong parse, matches GetError's negative pattern and reports the
                // RANGE error with the full ulong bounds.
                errors.Add(GetError(propertyObjectValue, ErrorLevels.Error, "ERROR_MESSAGE_RANGE", "InitialValue", ulong.MinValue, ulong.MaxValue));
            }
        }

        private static void ValidateULINTMaxValue(List<ErrorIdentifier> errors, IVariable variable, string propertyObjectValue, string minObjectValue)
        {
            if (ulong.TryParse(propertyObjectValue, out ulong parsedMaxValue))
            {
                ulong minValue = 0;

                // Min is parsed as ulong through the same long round trip as the UDINT helper; an
                // empty or unparsable Min becomes 0.
                minValue = (ulong)(string.IsNullOrEmpty(minObjectValue) ? 0 : ulong.TryParse(minObjectValue, out minValue) ? (long)minValue : 0);

                if (variable.InputRange)
                {
                    if ((ulong.MaxValue < parsedMaxValue) || (ulong.MinValue > parsedMaxValue))
                    {
                        errors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_RANGE", "Max", ulong.MinValue, ulong.MaxValue));
                    }
                    else if (parsedMaxValue <= minValue)
                    {
                        // Max must be strictly greater than Min, so Max 0 is rejected.
                        errors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_MAX", "Max", parsedMaxValue, "Min", minValue));
                    }
                }
            }
            else
            {
                errors.Add(GetError(propertyObjectValue, ErrorLevels.Error, "ERROR_MESSAGE_RANGE", "Max", ulong.MinValue, ulong.MaxValue));
            }
        }

        private static void ValidateULINTMinValue(List<ErrorIdentifier> errors, IVariable variable, string propertyObjectValue, string maxObjectValue)
        {
            if (ulong.TryParse(propertyObjectValue, out ulong parsedMinValue))
            {
                ulong maxValue = 0;

                // An empty or unparsable Max becomes 0.
                maxValue = (ulong)(string.IsNullOrEmpty(maxObjectValue) ? 0 : ulong.TryParse(maxObjectValue, out maxValue) ? (long)maxValue : 0);

                if (variable.InputRange)
                {
                    if ((ulong.MaxValue < parsedMinValue) || (ulong.MinValue > parsedMinValue))
                    {
                        errors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_RANGE", "Min", ulong.MinValue, ulong.MaxValue));
                    }
                    else if (parsedMinValue >= maxValue)
                    {
                        errors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_MIN", "Min", parsedMinValue, "Max", maxValue));
                    }
                }
            }
            else
            {
                errors.Add(GetError(propertyObjectValue, ErrorLevels.Error, "ERROR_MESSAGE_RANGE", "Min", ulong.MinValue, ulong.MaxValue));
            }
        }

        private static void ValidateUSINTInitialValue(List<ErrorIdentifier> errors, IVariable variable, string propertyObjectValue)
        {
            // USINT is parsed as int, so negative text parses and is then caught by the range
            // check.
            if (int.TryParse(propertyObjectValue, out int result))
            {
                if (variable.Source == "Internal")
                {
                    // Bounds are 0 to 255; "-1" and "256" both add a RANGE error carrying those
                    // bounds.
                    if ((result > byte.MaxValue) || (byte.MinValue > result))
                    {
                        errors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_RANGE", "InitialValue", byte.MinValue, byte.MaxValue));
                    }
                }
            }
            else
            {
                // Text outside int range or non-numeric goes through GetError.
                errors.Add(GetError(propertyObjectValue, ErrorLevels.Error, "ERROR_MESSAGE_RANGE", "InitialValue", byte.MinValue, byte.MaxValue));
            }
        }

        private static void ValidateUSINTMaxValue(List<ErrorIdentifier> errors, IVariable variable, string propertyObjectValue, string minObjectValue)
        {
            if (int.TryParse(propertyObjectValue, out int parsedMaxValue))
            {
                var minValue = 0;

                // Min is parsed as int, with empty or unparsable text becoming 0.
                minValue = string.IsNullOrEmpty(minObjectValue) ? 0 : int.TryParse(minObjectValue, out minValue) ? minValue : 0;

                if (variable.InputRange)
                {
                    // Max outside 0 to 255 reports RANGE and skips the comparison with Min.
                    if ((parsedMaxValue > byte.MaxValue) || (byte.MinValue > parsedMaxValue))
                    {
                        errors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_RANGE", "Max", byte.MinValue, byte.MaxValue));
                    }
                    else if (parsedMaxValue <= minValue)
                    {
                        // Max must be strictly greater than Min, so Max 0 is always rejected here.
                        errors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_MAX", "Max", parsedMaxValue, "Min", minValue));
                    }
                }
            }
            else
            {
                errors.Add(GetError(propertyObjectValue, ErrorLevels.Error, "ERROR_MESSAGE_RANGE", "Max", byte.MinValue, byte.MaxValue));
            }
        }

        private static void ValidateUSINTMinValue(List<ErrorIdentifier> errors, IVariable variable, string propertyObjectValue, string maxObjectValue)
        {
            if (int.TryParse(propertyObjectValue, out int parsedMinValue))
            {
                var maxValue = 0;

                // An empty or unparsable Max becomes 0, and since Min cannot be negative within
                // the byte range, Min is always rejected when Max is unset.
                maxValue = string.IsNullOrEmpty(maxObjectValue) ? 0 : int.TryParse(maxObjectValue, out maxValue) ? maxValue : 0;

                if (variable.InputRange)
                {
                    if ((parsedMinValue > byte.MaxValue) || (byte.MinValue > parsedMinValue))
                    {
                        errors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_RANGE", "Min", byte.MinValue, byte.MaxValue));
                    }
                    else if (parsedMinValue >= maxValue)
                    {
                        // Min equal to or above Max adds ERROR_MESSAGE_MIN; Min 0 with Max 0 is
                        // rejected.
                        errors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_MIN", "Min", parsedMinValue, "Max", maxValue));
                    }
                }
            }
            else
            {
                errors.Add(GetError(propertyObjectValue, ErrorLevels.Error, "ERROR_MESSAGE_RANGE", "Min", byte.MinValue, byte.MaxValue));
            }
        }

        private static void ValidateWStringInitialValue(List<ErrorIdentifier> errors, IVariable variable, string propertyObjectValue)
        {
            // Like the STRING check, this counts UTF-8 bytes against Size, but without the 1 to
            // 512 guard, so any non-empty text fails when Size is 0 and the length is fixed.
            if (!variable.EnableVariableLength && System.Text.Encoding.UTF8.GetByteCount(propertyObjectValue) > variable.Size)
            {
                errors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_OUTOFRANGE"));
            }
        }

        /// <summary>
        /// Gets the Regular Expression error identifier.
        /// </summary>
        /// <param name="value">Target value to validate.</param>
        /// <param name="errorlevel">Error Level to be returned.</param>
        /// <param name="ERROR_KEY">resource Error key.</param>
        /// <param name="parameter">string format paramters, if any.</param>
        /// <returns>Error identifier object</returns>
        private static ErrorIdentifier GetError(string value, Bellero.DomainLayer.Interface.ErrorLevels errorlevel, string ERROR_KEY, params object[] parameter)
        {
            // The pattern matches a leading minus, one or more digits and an optional fraction,
            // such as "-5" or "-12.75". Matching text is treated as a number the caller's parse
            // rejected for its range, for example a negative for an unsigned type.
            var regEx = "^-[0-9]\\d*(\\.\\d+)?$";
            // The error built from the caller's key and arguments is returned for matching text.
            var errorObj = new ErrorIdentifier(errorlevel, ERROR_KEY, parameter);

            // Empty text skips the pattern test and still receives the caller's range error, so an
            // empty field reports a range message rather than a format message.
            if (!string.IsNullOrEmpty(value))
            {
                var regularExpression = Regex.Match(value, regEx);
                if (!regularExpression.Success)
                {
                    // Any non-empty text without the negative-number shape, including positive
                    // numbers too large for the caller's parse, gets the argument-less
                    // INVALID_FORMAT error at Error level, regardless of the level passed in.
                    return new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_INVALID_FORMAT");
                }

                return errorObj;
            }

            // Builds the same identifier as errorObj for the empty-text case.
            return new ErrorIdentifier(errorlevel, ERROR_KEY, parameter);
        }

        /// <summary>
        /// Gets references to the validation functions that correspond to the parameter with the given name.
        /// </summary>
        /// <param name="propertyName">The name of the parameter that the validation function should relate to.</param>
        /// <returns>A reference to the validation function that is in the dictionary and is for the parameter with the given name.</returns>
        public static Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>> GetValidationFunction(string propertyName)
        {
            // TryGetValue sets the delegate to null for an unregistered name, so callers receive
            // null rather than an exception; names must match exactly, including letter case, such
            // as "Max" or "DeviceAddress".
            validationFunctions.TryGetValue(propertyName, out Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>> validationFunction);
            return validationFunction;
        }

        /// <summary>
        /// Gets references to the validation functions that are in the dictionary.
        /// </summary>
        /// <returns>References to the validation functions.</returns>
        internal static IDictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>> GetAllValidationFunctions()
        {
            // Returns the shared dictionary itself, not a copy, so any change made through this
            // reference is seen by GetValidationFunction as well.
            return validationFunctions;
        }
    }
}
