/*
 * Keeps the derived child variables of array and structure variables in step with their type
 * definitions, and rewrites bindings and device addresses when variables are duplicated.
 * UpdateArrayChild and UpdateStructureChild walk the element indexes or member definitions, reuse
 * or create each child in the parent's folder, then hand the set of kept children to
 * RemoveUnusedChild. UpdateBindingsAndDeviceAddress walks the selected binding entries
 * recursively. For each matching entry it either advances the binding source by the duplicate
 * number, possibly creating a new bound variable, or shifts the device address by a bit offset.
 * The address helpers ask DriverService for the equipment and for member addresses.
 */
namespace Bellero.DomainLayer.Services.Variable
{
    using System;
    using System.Collections;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Threading.Tasks;

    using Bellero.DomainLayer.Helpers;
    using Bellero.DomainLayer.Helpers.Extensions;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.EventHandlers;
    using Bellero.DomainLayer.Interface.Helpers;
    using Bellero.DomainLayer.Interface.Models.Binding;
    using Bellero.DomainLayer.Interface.Models.Device;
    using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
    using Bellero.DomainLayer.Interface.Models.Validations;
    using Bellero.DomainLayer.Interface.Models.Variable;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Interface.Services.Variable;
    using Bellero.DomainLayer.Interfaces;
    using Bellero.DomainLayer.Interfaces.Variable;
    using Bellero.SharedInterfaces;
    using Bellero.SharedInterfaces.Interfaces;
    using Bellero.Utilities;
    using Bellero.SharedInterfaces.Extensions;

    using WPFLocalizeExtension.Engine;

    /// <summary>
    /// The variable service.
    /// </summary>
    internal partial class VariableService : CoreServiceBase, IProjectChangeHandlers, IVariableServiceInternal
    {
        /// <summary>
        /// Digit characters plus the minus sign, so a leading sign counts when text is tested
        /// character by character.
        /// </summary>
        private static readonly HashSet<char> CharIsNumber = new HashSet<char>
        {
            '0',
            '1',
            '2',
            '3',
            '4',
            '5',
            '6',
            '7',
            '8',
            '9',
            '-'
        };

        /// <summary>
        /// Fixed opening lines of a generated Lua script: they build a database path from
        /// LuaRootDir and ProjectPath, publish it as a global, and pass it to the retentive store
        /// and to VarDB. It is static, so every instance shares the same builder.
        /// </summary>
        private static readonly StringBuilder VariablesTemplate =
            new StringBuilder().AppendLine("local Retentive = require 'core/communications/RetentiveVariable'")
                .AppendLine("local dbPath = LuaRootDir..ProjectPath..'Variables.db'")
                .AppendLine("_G['DBpath']=dbPath")
                .AppendLine("Retentive:SetInitialValue(dbPath)")
                .AppendLine("VarDB:setDatabasePath(dbPath)");

        /// <summary>
        /// The variables comparer
        /// </summary>
        /// <seealso cref="System.Collections.IComparer" />
        private class VariablesCustomComparer : IComparer
        {
            #region Methods

            /// <summary>
            /// Compares the specified x.
            /// </summary>
            /// <param name="x">The x.</param>
            /// <param name="y">The y.</param>
            /// <returns>A signed integer that indicates the relative values of x and y, as shown in the following, values greater than 0 indicates x is greater than y.</returns>
            public int Compare(object x, object y)
            {
                // A non-variable argument on either side returns 0, meaning "equal to anything".
                // The sort algorithm then decides where such items end up.
                IVariable xVariable = x as IVariable;
                if (xVariable == null)
                {
                    return 0;
                }

                IVariable yVariable = y as IVariable;
                if (yVariable == null)
                {
                    return 0;
                }

                // Ordinal comparison is case-sensitive and character-code based. For example,
                // "Tank10" sorts before "Tank2" because '1' precedes '2', and any uppercase name
                // sorts before a lowercase one.
                return string.Compare(xVariable.Name, yVariable.Name, StringComparison.Ordinal);
            }

            #endregion Methods
        }

        /// <summary>
        /// Makes one child per array index. Each child's name is the base name with the index text
        /// appended directly, with no separator. An existing child of that name in the same folder
        /// is reused with its data type reset, and otherwise a new element is created. The children
        /// kept or made here form the set that RemoveUnusedChild keeps.
        /// </summary>
        private void UpdateArrayChild(IVariable variable, string fullName)
        {
            HashSet<IVariable> existingSet = new HashSet<IVariable>();
            // A non-empty fullName wins over the variable's own Name, so nested elements get their
            // full path as the base.
            string strName = string.IsNullOrEmpty(fullName) ? variable.Name : fullName;
            string arrayElementFullName = strName;
            // Because the indexes come back as a set, duplicate index strings yield a single
            // child.
            HashSet<string> indexes = GetStringIndexs(variable.UdtType.ArrayDimensions);
            // Records whether any child was newly created during the loop; RemoveUnusedChild
            // receives it.
            bool isCreated = false;

            foreach (string index in indexes)
            {
                var children = variable;
                // Reset each pass because the later branches append the index to strName; without
                // the reset, indexes would pile up ("A" + "x" + "y").
                strName = arrayElementFullName;
                IVariable child = null;
                VariableTypes childType;
                // First branch: the element type name parses as a built-in VariableTypes member.
                // Enum.TryParse is case-sensitive here and also accepts numeric text.
                if (!string.IsNullOrEmpty(children.UdtType.ElementTypeName)
                    && Enum.TryParse(children.UdtType.ElementTypeName, out childType))
                {
                    string fullChildrenName = strName + index;
                    child = FindByName(fullChildrenName, variable.FolderId);
                    if (child != null)
                    {
                        // Reusing the found child keeps its other settings; only its data type is
                        // refreshed.
                        child.SetDataType(childType.ToString());
                    }
                    else
                    {
                        child = CreateElement(variable, fullChildrenName, childType.ToString(), children.UdtType.StringLength);
                        // By this point variable has already been dereferenced, so it is non-null
                        // and becomes the parent.
                        child.Parent = variable ?? child.Parent;
                        isCreated = true;
                    }
                }
                else if (string.IsNullOrEmpty(variable.UdtType.ElementTypeName))
                {
                    string dataType = variable.UdtType.Name;
                    children.SetDataType(dataType);
                    strName += index;
                    child = variable;
                }
                else
                {
                    // Third branch: the element type is a name that is not a built-in type, such
                    // as a user-defined type. The child is created with that type name.
                    strName += index;
                    child = FindByName(strName, variable.FolderId);
                    if (child != null)
                    {
                        child.SetDataType(variable.UdtType.ElementTypeName);
                    }
                    else
                    {
                        child = CreateElement(
                            variable,
                            strName,
                            variable.UdtType.ElementTypeName,
                            children.UdtType.StringLength);
                        isCreated = true;
                    }
                }

                existingSet.Add(child);
                // Every element child is marked NameSupported = false, whether it was found or
                // created.
                child.NameSupported = false;
            }

            // Any existing child that is not in existingSet is passed over for removal here.
            RemoveUnusedChild(variable, existingSet, isCreated);
        }

        /// <summary>
        /// Updates the bindings and device address.
        /// </summary>
        /// <param name="dict">The dictionary containing information to update.</param>
        /// <param name="variable">The variable.</param>
        /// <param name="bindingInfo">The binding information.</param>
        /// <param name="duplicateNumber">The duplicate number.</param>
        /// <param name="pastedVariables">The pasted variables.</param>
        /// <param name="deviceAddressInfo">The device address information.</param>
        /// <param name="duplicateNames">The duplicate names.</param>
        private void UpdateBindingsAndDeviceAddress(
            IDictionary<string, object> dict,
            IVariable variable,
            IList<IVariableBindingInfo> bindingInfo,
            int duplicateNumber,
            ref List<IVariable> pastedVariables,
            IList<IDuplicateDeviceAddressItemViewModel> deviceAddressInfo,
            IDictionary<int, IList<DuplicateVariableKeyValuePair>> duplicateNames)
        {
            // If the stored Id does not parse, originalId stays 0.
            int originalId;
            int.TryParse(dict["Id"].ToString(), out originalId);
            // Only the selected entries are processed. If IsSelected is nullable, an unset value
            // also counts as selected.
            foreach (IVariableBindingInfo info in bindingInfo.Where(x => x.IsSelected != false))
            {
                foreach (IVariable bindingVariable in info.Variables)
                {
                    IVariable parent = bindingVariable.GetRootParent();
                    // Skips binding variables that belong to neither the original variable nor its
                    // root; only a match on its own Id or on its root parent's Id goes through.
                    if (bindingVariable.Id != originalId && originalId != parent.Id)
                    {
                        continue;
                    }

                    if (info.IsBindingIncrement == true && info.Value != null && info.Increment != null)
                    {
                        // The duplicate number is passed as the step count for the increment, so
                        // each copy gets its own source string.
                        string nextSource = info.Increment.NextString((uint)duplicateNumber);
                        IBinding bindingValue;
                        // After this call, bindingValue is the binding found on the duplicate
                        // before replacement. Its Type still decides whether a variable must be
                        // created.
                        UpdateBindingsForDuplicateVariables(variable, bindingVariable, parent, nextSource, out bindingValue);
                        // Only variable-to-variable bindings need a target variable to exist, so
                        // only the "Variable" type leads to creating one.
                        if (bindingValue != null && bindingValue.Type == "Variable")
                        {
                            IVariable createdVariable = this.CreateVariableFromBindSource(info.Value, nextSource, duplicateNames);
                            if (createdVariable != null)
                            {
                                // The new variable is flattened and synchronized, recorded as
                                // pasted, and given an Id in its folder. Only then is its device
                                // address derived from the source's root variable.
                                VariableHelper.Flatten(createdVariable).Synchronize();
                                pastedVariables.Add(createdVariable);
                                GenerateId(createdVariable.FolderId, createdVariable);
                                IVariable sourceVariable = FindByName(info.SourceVariableName);
                                sourceVariable = sourceVariable.GetRootParent();
                                // nextSource is passed through TrimProperty before it is used as
                                // the name for the address update.
                                nextSource = nextSource.TrimProperty();
                                UpdateAddressForNewVariable(createdVariable, deviceAddressInfo, duplicateNumber, sourceVariable.FullName, nextSource);
                            }
                        }
                    }
                    else if (info.BitOffset > 0)
                    {
                        IVariable firstVariable = info.Variables.FirstOrDefault();
                        VariableTypes type = this.GetFirstVariableType(firstVariable);
                        IEquipment equipment = this.DriverService.GetEquipmentBasedOnName(firstVariable.Source);
                        string nextAddress = this.CalculateAddress(equipment, firstVariable.Address, info.BitOffset * duplicateNumber, type);
                        // A variable with no address of its own but with children gets the new
                        // address on the matching child instead.
                        if (string.IsNullOrEmpty(variable.Address) && variable.Children != null)
                        {
                            IVariable varToBeUpdated = GetVariableToBeUpdated(variable.FullName, bindingVariable.FullName, parent.FullName);
                            if (varToBeUpdated == null)
                            {
                                // This returns from the whole method, not just the loop, so any
                                // remaining binding entries are not processed.
                                return;
                            }

                            this.UpdateDeviceAddress(varToBeUpdated, nextAddress);
                        }
                        else
                        {
                            this.UpdateDeviceAddress(variable, nextAddress);
                        }
                    }
                    else
                    {
                        // Entries that neither increment nor shift by bits only pass the work on
                        // to their child entries, with the same dictionary and variable.
                        IList<IVariableBindingInfo> childrenBindingInfo = info.Children;
                        if (childrenBindingInfo != null)
                        {
                            this.UpdateBindingsAndDeviceAddress(dict, variable, childrenBindingInfo, duplicateNumber, ref pastedVariables, deviceAddressInfo, duplicateNames);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Updates the bindings for duplicate variables.
        /// </summary>
        /// <param name="variable">The variable.</param>
        /// <param name="bindVariable">The bind variable.</param>
        /// <param name="parent">The parent.</param>
        /// <param name="newSource">The new source.</param>
        /// <param name="bindingValue">The binding value.</param>
        private void UpdateBindingsForDuplicateVariables(IVariable variable, IVariable bindVariable, IVariable parent, string newSource, out IBinding bindingValue)
        {
            // The binding lives in the "Value" property. If the variable has none, the matching
            // child located via GetVariableToBeUpdated is tried instead.
            IProperty properties = variable.Properties.FirstOrDefault(x => x.Name == "Value");
            bindingValue = properties?.Value as IBinding;
            if (bindingValue == null)
            {
                if (variable.Children == null)
                {
                    return;
                }

                IVariable varToBeUpdated = GetVariableToBeUpdated(variable.FullName, bindVariable.FullName, parent.FullName);
                properties = varToBeUpdated?.Properties.FirstOrDefault(x => x.Name == "Value");
                bindingValue = properties?.Value as IBinding;
                if (bindingValue == null)
                {
                    return;
                }
            }

            // A new binding of the same type is built around newSource and replaces the property
            // value. The out parameter still refers to the old binding.
            IDictionary<string, object> dictionary = BindingHelper.GetBindingDictionary(bindingValue.Type, newSource, bindingValue, _targetService, true);
            properties.Value = _targetService.BindingService.Create(bindingValue.Type, dictionary);
        }

        /// <summary>
        /// Updates the child property value.
        /// </summary>
        /// <param name="cacheChildren">The cache children.</param>
        /// <param name="itemToBeDeleted">The item to be deleted.</param>
        private void UpdateChildPropertyValue(IEnumerable<IVariable> cacheChildren, IVariable itemToBeDeleted)
        {
            // Copies cached child data back in two ways. First, by matching full name when the
            // data type is unchanged. Second, when the cached and current child counts are equal,
            // by position onto renamed children.
            IEnumerable<IVariable> flattenChildren = itemToBeDeleted.FlattenChildren();
            bool hasSameCount = cacheChildren.Count() == flattenChildren.Count();
            for (int index = 0; index < cacheChildren.Count(); index++)
            {
                IVariable cacheChild = cacheChildren.ElementAt(index);
                IVariable variable = FindByName(cacheChild.FullName);
                // A live child whose data type has changed is not overwritten; otherwise a cached
                // value of the old type would land on it.
                if (variable != null && variable.DataType == cacheChild.DataType)
                {
                    cacheChild.CopyTo(ref variable);
                }

                // Positional pairing is only meaningful when both lists have the same length; with
                // different counts, positions would pair unrelated children.
                if (!hasSameCount)
                {
                    continue;
                }

                IVariable targetChild = flattenChildren.ElementAt(index);
                // The positional copy applies only when the name changed but the type did not. If
                // both names contain "[", it applies only when GetDefaultArrayPath gives different
                // results for them. The published event reports the old name and the new name.
                if (cacheChild.FullName != targetChild.FullName && cacheChild.DataType == targetChild.DataType)
                {
                    if (!cacheChild.FullName.Contains("[") || !targetChild.FullName.Contains("[")
                        || GetDefaultArrayPath(cacheChild.FullName) != GetDefaultArrayPath(targetChild.FullName))
                    {
                        cacheChild.CopyTo(ref targetChild);
                        EventPublisher.Publish(new VariableTypeNameChangedEvent(null, cacheChild.FullName, targetChild.FullName));
                    }
                }
            }
        }

        /// <summary>
        /// Updates the device address.
        /// </summary>
        /// <param name="varToBeUpdated">The variable to be updated.</param>
        /// <param name="nextAddress">The next address.</param>
        private void UpdateDeviceAddress(IVariable varToBeUpdated, string nextAddress)
        {
            // The type is read before the address is replaced; the child addresses are then
            // computed from the new address.
            VariableTypes type = this.GetFirstVariableType(varToBeUpdated);
            varToBeUpdated.Address = nextAddress;
            IEquipment equipment = this.DriverService.GetEquipmentBasedOnName(varToBeUpdated.Source);
            GetDeviceAddressPropertiesForChildren(varToBeUpdated, equipment, nextAddress, type);
        }

        /// <summary>
        /// Updates the device address for children.
        /// </summary>
        /// <param name="variable">The variable.</param>
        /// <param name="cacheChildren">The cache children.</param>
        private void UpdateDeviceAddressForChildren(IVariable variable, IEnumerable<IVariable> cacheChildren)
        {
            // Anchors the calculation on the last cached child whose name still exists among the
            // variable's children. If no cached child matches, the variable itself is the anchor.
            IVariable cacheChild =
                cacheChildren.LastOrDefault(
                    cache => variable.Children.Any(
                        v => v.Name.Equals(cache.Name)));

            if (cacheChild == null)
            {
                cacheChild = variable;
            }

            // Variables on the internal source have no device address, so nothing is computed.
            if (cacheChild.Source.Equals(INTERNAL))
            {
                return;
            }

            // Extra children are the current children whose names do not appear in the cache, that
            // is, newly added members.
            List<IVariable> extraChildren =
                variable.Children.Where(
                    x => cacheChildren.All(cache => !cache.Name.Equals(x.Name))).ToList();

            if (extraChildren.Any())
            {
                IEquipment equipment = this.DriverService.GetEquipmentBasedOnName(cacheChild.Source);
                // Both arrays start with the anchor, followed by the extras in order, so the
                // driver returns addresses in that same order.
                List<VariableTypes> variableTypes = new List<VariableTypes> { cacheChild.VariableType };
                List<uint> addressBytes = new List<uint> { (uint)cacheChild.Size };
                extraChildren.ForEach(target =>
                {
                    variableTypes.Add(target.VariableType);
                    addressBytes.Add((uint)target.Size);
                });

                string[] memberAddresses = this.DriverService.GetAllMemberAddress(
                    equipment,
                    cacheChild.Address,
                    cacheChild.VariableType,
                    variableTypes.ToArray(),
                    addressBytes.ToArray());
                if (memberAddresses != null)
                {
                    int index = 0;
                    // When the anchor is a cached child, its own address is the first returned and
                    // is skipped. For example, returned [X, a, b] gives extras A=a and B=b. When
                    // the anchor is the variable itself, nothing is skipped.
                    foreach (string address in memberAddresses.Skip(Equals(cacheChild, variable) ? 0 : 1))
                    {
                        // Stops once every extra child has an address, even if the driver returned
                        // more.
                        if (index >= extraChildren.Count)
                        {
                            break;
                        }

                        extraChildren.ElementAt(index).Address = address;
                        index++;
                    }
                }
            }
        }

        /// <summary>
        /// Updates the device address property for child elements.
        /// </summary>
        /// <param name="variable">The variable.</param>
        /// <param name="equipment">The equipment.</param>
        /// <param name="address">The address.</param>
        /// <param name="variableType">Type of the variable.</param>
        /// <param name="childrenVariableTypes">The children variable types.</param>
        /// <param name="addressBytes">The address bytes.</param>
        private void UpdateDeviceAddressPropertyForChildElements(
            IVariable variable,
            IEquipment equipment,
            string address,
            VariableTypes variableType,
            VariableTypes[] childrenVariableTypes,
            uint[] addressBytes)
        {
            // Without visible children there is nothing to address.
            List<IVariable> allChildren = GetAllVisibleChildren(variable)?.ToList();
            if (allChildren == null)
            {
                return;
            }

            // An empty address is copied to every child, clearing them, and the method then
            // carries on to the structure/array check.
            if (string.IsNullOrEmpty(address))
            {
                foreach (IVariable child in allChildren)
                {
                    child.Address = address;
                }
            }

            // Only arrays and structures have member addresses computed from the parent's address.
            if (variable.ArrayEnabled || variable.UdtType?.VarTypeName == UdtTypes.Structure)
            {
                UpdateAddressForChildren(equipment, address, variableType, childrenVariableTypes, addressBytes, allChildren);
            }
        }

        /// <summary>
        /// Updates the reference.
        /// </summary>
        /// <param name="name">The variable type name.</param>
        /// <param name="count">The count.</param>
        private void UpdateReference(string name, int count)
        {
            // Counts uses of each type name; a negative count lowers the total, and the first use
            // stores count as given.
            if (variableTypeRef.ContainsKey(name))
            {
                variableTypeRef[name] += count;
            }
            else
            {
                variableTypeRef.Add(name, count);
            }
        }

        /// <summary>
        /// Updates the structure child.
        /// </summary>
        /// <param name="variable">The variable.</param>
        /// <param name="fullName">The full name.</param>
        private void UpdateStructureChild(IVariable variable, string fullName)
        {
            // Builds children from the structure's member definitions, naming each child fullName
            // + "." + member name. If the type has no members, the kept set stays empty and
            // RemoveUnusedChild still runs.
            HashSet<IVariable> existingSet = new HashSet<IVariable>();
            bool isCreated = false;
            if (variable.UdtType.Children != null)
            {
                foreach (IVariableType structureChildType in variable.UdtType.Children)
                {
                    string strName = fullName;
                    var parent = variable;
                    VariableTypes childType;
                    IVariable child;
                    if (!string.IsNullOrEmpty(structureChildType.ElementTypeName)
                        && Enum.TryParse(structureChildType.ElementTypeName, out childType))
                    {
                        string fullChildrenName = strName + "." + structureChildType.Name;
                        child = FindByName(fullChildrenName, variable.FolderId);
                        if (child != null)
                        {
                            child.SetDataType(structureChildType.ElementTypeName);
                        }
                        else
                        {
                            child = CreateElement(
                                parent,
                                fullChildrenName,
                                structureChildType.ElementTypeName,
                                structureChildType.StringLength,
                                true);
                            isCreated = true;
                        }
                    }
                    else if (string.IsNullOrEmpty(structureChildType.ElementTypeName))
                    {
                        // A member with no element type sets the structure variable's own data
                        // type, and the variable is recorded as the kept child.
                        string dataType = structureChildType.Name;
                        variable.SetDataType(dataType);
                        strName += structureChildType.Name;
                        child = variable;
                    }
                    else
                    {
                        strName = strName + "." + structureChildType.Name;
                        child = FindByName(strName, variable.FolderId);
                        if (child != null)
                        {
                            child.SetDataType(structureChildType.ElementTypeName);
                        }
                        else
                        {
                            child = CreateElement(
                                variable,
                                strName,
                                structureChildType.ElementTypeName,
                                parent.UdtType.StringLength,
                                true);
                            isCreated = true;
                        }
                    }

                    // As with array elements, each structure child is marked NameSupported =
                    // false.
                    child.NameSupported = false;
                    existingSet.Add(child);
                }
            }

            RemoveUnusedChild(variable, existingSet, isCreated);
        }

        /// <summary>
        /// Updates the name of the structure child.
        /// </summary>
        /// <param name="variable">The variable.</param>
        /// <param name="fullName">The full name.</param>
        /// <param name="oldName">The old name.</param>
        /// <param name="newName">The new name.</param>
        private void UpdateStructureChildName(IVariable variable, string fullName, string oldName, string newName)
        {
            // Renames the direct child fullName.oldName to fullName.newName, for example
            // "Pump.Speed" to "Pump.Rate". It then recurses into every child using that child's
            // FullName, so nested instances of the same member are renamed too.
            string strName = fullName;
            string fullChildrenName = strName + "." + oldName;
            IVariable child = FindByName(fullChildrenName, variable.FolderId);
            if (child != null)
            {
                child.Name = strName + "." + newName;
            }

            if (variable.Children != null)
            {
                foreach (IVariable children in variable.Children)
                {
                    this.UpdateStructureChildName(children, children.FullName, oldName, newName);
                }
            }
        }

        /// <summary>
        /// Updates the validation functions.
        /// </summary>
        private void UpdateValidationFunctions()
        {
            // Runs on the thread pool without being awaited, so the event is published later and
            // from a background thread.
            Task.Run(() =>
            {
                Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>> dictionaryValidator =
                    VariableServiceValidator.GetValidationFunction("VariableCount");

                Dictionary<string, object> dic = new Dictionary<string, object>();
                // The validator receives this service under the key "Service" in a read-only
                // dictionary.
                dic.Add("Service", this);
                if (dictionaryValidator != null)
                {
                    EventPublisher.Publish(
                        new ServiceValidationAddedEvent(
                            this,
                            "VariableCount",
                            dictionaryValidator,
                            new System.Collections.ObjectModel.ReadOnlyDictionary<string, object>(dic)));
                }
            });
        }

        /// <summary>
        /// Updates the name of the variable.
        /// </summary>
        /// <param name="variable">The variable.</param>
        /// <param name="fullName">The full name.</param>
        /// <param name="oldName">The old name.</param>
        /// <param name="newName">The new name.</param>
        private void UpdateVariableNameInternal(IVariable variable, string fullName, string oldName, string newName)
        {
            // Only user-defined structures carry member names that a type rename affects.
            if (variable.IsUdtStructure)
            {
                this.UpdateStructureChildName(variable, fullName, oldName, newName);
            }
        }

        private void ValidateDeviceAddress(IVariable variable)
        {
            // The device-address property is found by splitting its dotted name into a path. Only
            // that one property is validated, and only if the variable implements IModelValidate.
            IProperty property = variable.Properties.GetProperty(VariablePropertyNames.DeviceAddress.Split('.'));
            if (property != null)
            {
                (variable as IModelValidate)?.ValidatePropertiesCollection(new List<IProperty> { property });
            }
        }
    }
}
