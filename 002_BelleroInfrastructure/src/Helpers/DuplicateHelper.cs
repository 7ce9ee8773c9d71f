/*
 * Helpers for duplicating variables and bound objects. They count the leaf variables a duplicate
 * would add, record which source variables still need creating, preview incremented device
 * addresses and names, and decide which sources can have their device address incremented.
 * GetAllDeviceAddressEnabledSources groups SourceMapper entries by parent and probes candidates
 * with CanSetDeviceAddress. CanSetDeviceAddress chains GetDefaultStartAddress with the variable
 * service's offset and address calculations. GetNextSourceVariableInfo fills the caller's
 * SourceMapper dictionary and, through GetCount, the caller's leaf count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Device;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services.Device;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.SharedInterfaces.Helper;

namespace Bellero.Infrastructure.Helpers
{
    public static class DuplicateHelper
    {
        public const int ObjectDuplicateMaxLimit = 1000;
        public const int VariableDuplicateMaxLimit = 10000;

        /// <summary>
        /// A variable qualifies only when all of these hold: it has an address, the service enables
        /// device addressing for it, the driver yields a default start address for its first
        /// visible child's type, an offset to that default can be computed, and applying the offset
        /// gives a non-empty address. Every failed step returns false.
        /// </summary>
        private static bool CanSetDeviceAddress(IVariable variable, IVariableService variableService, IDriverService driverService)
        {
            if (string.IsNullOrEmpty(variable.Address))
            {
                return false;
            }

            if (variableService.CanEnableDeviceAddress(variable))
            {
                IVariable firstVariable = variableService.GetFirstVisibleChildren(variable);
                
                var equipment = driverService.GetEquipmentBasedOnName(variable.Source);
                var defaultAddress = GetDefaultStartAddress(0, variable.Address, firstVariable.VariableType, equipment, driverService);
                if (string.IsNullOrEmpty(defaultAddress))
                {
                    return false;
                }

                // The offset is seeded with -1 and passed by ref; success is judged by the call's
                // return value, not by the offset.
                int offset = -1;

                if (!variableService.CalculateAddressOffset(equipment, variable.Address, defaultAddress, 1, ref offset, firstVariable.VariableType))
                {
                    return false;
                }

                var address = variableService.CalculateAddress(equipment, variable.Address, offset, firstVariable.VariableType);
                
                if (!string.IsNullOrEmpty(address))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Retreive all IBindingSource where device address increment is enabled
        /// </summary>
        /// <param name="sourceMappers">SourceMapper collection</param>
        /// <param name="driverService">IDriverService</param>
        /// <returns>A collection of SourceMapper</returns>
        public static IList<SourceMapper> GetAllDeviceAddressEnabledSources
            (IDictionary<int, SourceMapper> sourceMappers, IVariableService variableService, IDriverService driverService)
        {
            var allEnabledSourceItems = new List<SourceMapper>();

            // A group holding exactly one entry that maps the parent itself is handled as a single
            // variable. Every other group is gathered under a new parent entry built for the
            // result.
            foreach (var sourceGrouping in sourceMappers.Values.GroupBy(x => x.SourceParent))
            {
                var sourceVariableKey = sourceGrouping.Key.FullName;
                // Take(2) lets the size test stop after two elements instead of counting the whole
                // group.
                if (sourceGrouping.Take(2).Count() == 1 && sourceGrouping.First().SourceVariable.FullName == sourceVariableKey)
                {
                    var sourceMapper = sourceGrouping.First();
                    var variable = sourceMapper.SourceVariable;
                    if (variable.FullName == sourceVariableKey && CanSetDeviceAddress(variable, variableService, driverService))
                    {
                        sourceMapper.CanIncrementDeviceAddress = true;
                        allEnabledSourceItems.Add(sourceMapper);
                    }
                }
                else
                {
                    // When the parent qualifies, every child is kept without probing and keeps its
                    // own flag. Otherwise each child is probed, and only the qualifying ones are
                    // flagged and kept. Entries mapping the parent itself never become children.
                    var canEnableDeviceAddressForParent = CanSetDeviceAddress(sourceGrouping.Key, variableService, driverService);

                    var childSourceItems = new List<SourceMapper>();

                    foreach (var child in sourceGrouping)
                    {
                        if (child.SourceVariable.FullName != sourceVariableKey)
                        {
                            if (canEnableDeviceAddressForParent)
                            {
                                childSourceItems.Add(child);
                            }
                            else if (CanSetDeviceAddress(child.SourceVariable, variableService, driverService))
                            {
                                child.CanIncrementDeviceAddress = true;
                                childSourceItems.Add(child);
                            }
                        }
                    }

                    if (childSourceItems.Count > 0)
                    {
                        // Example: parent P with children A and B, where P fails and only B
                        // qualifies, yields one new P entry flagged false that holds B. A group
                        // with no kept child contributes nothing.
                        var parentSourceItem = new SourceMapper
                        {
                            SourceParent = sourceGrouping.Key,
                            SourceVariable = sourceGrouping.Key,
                            CanIncrementDeviceAddress = canEnableDeviceAddressForParent
                        };
                        parentSourceItem.Children.AddRange(childSourceItems);
                        allEnabledSourceItems.Add(parentSourceItem);
                    }
                }
            }

            return allEnabledSourceItems;
        }

        /// <summary>
        /// Recursively adds the number of leaf variables to newVarCount. A symbol variable adds
        /// nothing for its whole subtree, and a node without children counts once. Example: a
        /// structure with one plain member and one array of three leaves adds 4.
        /// </summary>
        public static void GetCount(IVariable variable, ref int newVarCount, IVariableService variableService)
        {
            if (!variableService.IsSymbolVariable(variable))
            {
                if (variable?.Children != null && variable.Children.Count > 0)
                {
                    foreach (var child in variable.Children)
                    {
                        GetCount(child, ref newVarCount, variableService);
                    }
                }
                else
                {
                    newVarCount++;
                }
            }
        }

        /// <summary>
        /// Asks the driver for member addresses of a two-member series of the given type and size
        /// starting at address. Returns the last address of that series, or an empty string when
        /// the driver returns null or no addresses.
        /// </summary>
        public static string GetDefaultStartAddress(uint size, string address, VariableTypes variableType, IEquipment equipment, IDriverService driverService)
        {
            var types = new[] { variableType, variableType };
            var sizes = new uint[] { size, size };
            var defaultAddressSeries = driverService.GetAllMemberAddress(equipment, address, variableType, types, sizes);
            return defaultAddressSeries?.LastOrDefault() ?? string.Empty;
        }

        /// <summary>
        /// Builds a comma-separated preview of the next device addresses at one, two and three
        /// times bitOffset. With increment disabled, all three equal the given address.
        /// </summary>
        public static string GetNextDeviceAddress(IVariableService variableService, IEquipment equipment, string address, VariableTypes variableType, int bitOffset, bool isAddressIncrementEnabled = true)
        {
            string destAddress;
            string ioAddress;
            string multiRackAddress;
            if (isAddressIncrementEnabled)
            {
                destAddress = variableService.CalculateAddress(equipment, address, bitOffset, variableType);
                ioAddress = variableService.CalculateAddress(equipment, address, bitOffset * 2, variableType);
                multiRackAddress = variableService.CalculateAddress(equipment, address, bitOffset * 3, variableType);
            }
            else
            {
                destAddress = ioAddress = multiRackAddress = address;
            }

            // Only trailing empties are dropped. An empty second address returns just the first
            // even if the third exists, an empty third gives "first, second", and an empty first
            // is still joined in.
            if (string.IsNullOrEmpty(destAddress) && string.IsNullOrEmpty(ioAddress) && string.IsNullOrEmpty(multiRackAddress))
            {
                return string.Empty;
            }

            if (string.IsNullOrEmpty(ioAddress))
            {
                return destAddress;
            }

            if (string.IsNullOrEmpty(multiRackAddress))
            {
                return string.Join(", ", destAddress, ioAddress);
            }

            return string.Join(", ", destAddress, ioAddress, multiRackAddress);
        }

        /// <summary>
        /// Joins the names the increment expression produces for arguments 1, 2 and 3, without
        /// checking whether they exist.
        /// </summary>
        public static string GetNextSources(IncrementExpression increment)
        {
            var source1 = increment.NextString(1);
            var source2 = increment.NextString(2);
            var source3 = increment.NextString(3);
            return string.Join(", ", source1, source2, source3);
        }

        /// <summary>
        /// The next source counts as existing when the service finds it or when it is already among
        /// the planned names in duplicateVariableNames. Otherwise the leaves of bindSourceVariable
        /// are added to newVarCount, and mappingVariable is registered in targetSourceMapper under
        /// its Id.
        /// </summary>
        public static NextSourceVariableInfo GetNextSourceVariableInfo(IVariableService variableService,
            Dictionary<int, SourceMapper> targetSourceMapper, ref int newVarCount, string parentNextSource,
            IVariable bindSourceVariable, IVariable mappingVariable,
            IDictionary<int, IList<DuplicateVariableKeyValuePair>> duplicateVariableNames = null)
        {
            var nextSourceVariableInfo = new NextSourceVariableInfo();

            if (variableService.FindByName(parentNextSource) == null)
            {
                if (duplicateVariableNames == null ||
                    !duplicateVariableNames.Values.Any(item => item.Any(variableInfo => variableInfo.VariableFullName.Equals(parentNextSource))))
                {
                    GetCount(bindSourceVariable, ref newVarCount, variableService);
                    nextSourceVariableInfo.IsExist = false;
                    // The Id check avoids a duplicate-key exception on repeated calls and keeps
                    // the first mapping, but the leaf count above is still added on each call.
                    if (!targetSourceMapper.ContainsKey(mappingVariable.Id))
                    {
                        var sourceMapper = new SourceMapper { SourceVariable = mappingVariable, SourceParent = bindSourceVariable };
                        targetSourceMapper.Add(mappingVariable.Id, sourceMapper);
                    }
                }
                else
                {
                    nextSourceVariableInfo.IsExist = true;
                }
            }
            else
            {
                nextSourceVariableInfo.IsExist = true;
            }

            nextSourceVariableInfo.NextSourceParent = parentNextSource;
            return nextSourceVariableInfo;
        }

        /// <summary>
        /// Returns the offset from the variable's address to the driver's default start address for
        /// the variable's own type, whereas CanSetDeviceAddress uses the first visible child's
        /// type. Returns -1 when there is no address, no default address or no computable offset.
        /// </summary>
        public static int GetOffsetForLastVisibleChildren(IVariable variable, IVariableService variableService, IDriverService driverService)
        {
            int offset = -1;
            if (string.IsNullOrEmpty(variable.Address))
            {
                return offset;
            }

            var equipment = driverService.GetEquipmentBasedOnName(variable.Source);
            var defaultAddress = GetDefaultStartAddress(0, variable.Address, variable.VariableType, equipment, driverService);
            if (string.IsNullOrEmpty(defaultAddress))
            {
                return offset;
            }

            if (!variableService.CalculateAddressOffset(equipment, variable.Address, defaultAddress, 1, ref offset, variable.VariableType))
            {
                // The offset is reset because the ref call may have written a value before
                // reporting failure.
                offset = -1;
            }

            return offset;
        }

        /// <summary>
        /// Outputs the full name and returns where the variable's own name starts inside it.
        /// Returns 0 when name and full name are equal, and -1 when the source is not a variable
        /// and the name is read from SourceValue.
        /// </summary>
        public static int GetStartVariableNameIndex(IBindingSource bindingSource, out string sourceVariableName)
        {
            var variableBindingSource = bindingSource as IVariableBindingSource;
            var variable = variableBindingSource?.SourceObject as IVariable;
            if (variable != null)
            {
                sourceVariableName = variable.FullName;
                if (variable.Name == variable.FullName)
                {
                    return 0;
                }

                // The last occurrence is used: full name "Tank.Level" with name "Level" gives 5,
                // and a name that also appears earlier still resolves to the later match.
                var lastIndex = variable.FullName.LastIndexOf(variable.Name, StringComparison.Ordinal);
                return lastIndex;
            }

            // ToString throws if the "VariableName" entry holds null.
            sourceVariableName = bindingSource.SourceValue["VariableName"].ToString();
            return -1;
        }

        /// <summary>
        /// Resolves the equipment by driver and equipment ids and treats its parent as the driver.
        /// The variable's property conditions and device address properties are then replaced with
        /// those the service computes. Returns false, leaving the variable unchanged, when no
        /// driver parent is found.
        /// </summary>
        public static bool UpdateDeviceAddressProperties(IVariable variable, IDriverService driverService, IVariableService variableService)
        {
            var equipment = driverService.GetEquipment(variable.DriverId, variable.EquipmentId);
            var driver = equipment?.Parent as IDriver;
            if (driver == null)
            {
                return false;
            }

            variableService.GetDevicePropertiesToBeAdded(equipment, variable, driver, out var deviceAddressProperty, out var propertyConditions);
            variable.PropertyConditions = propertyConditions;
            variable.UpdateDeviceAddressProperties(deviceAddressProperty);

            return true;
        }
    }
}
