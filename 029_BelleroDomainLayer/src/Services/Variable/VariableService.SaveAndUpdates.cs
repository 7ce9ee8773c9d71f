/*
 * Removes variable folders, saves variables and their driver bindings, and pushes source, address,
 * name, array and type changes down through variable hierarchies. Save picks root variables,
 * children whose parent sits in folder 0, and variables in non-symbol folders. It writes bindings
 * to a cache file and writes to the database only while IsModified is set. Address updates ask
 * DriverService for rebuilt or member addresses and assign them in order to leaf variables. Array
 * and type changes rebuild children, regenerate ids and publish EventPublisher events so listeners
 * can refresh.
 */
using System;
using System.IO;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Services.Variable;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Bellero.DomainLayer.Interface.Services.Device;
using System.Windows;

using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Device;
using Bellero.DomainLayer.Interfaces.Variable;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface;

using Bellero.SharedInterfaces.Interfaces;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Services.ScreenDesign.Property;
using Bellero.DomainLayer.Interface.Services.SymbolLink;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.Utilities;
using Bellero.DomainLayer.Interfaces;
using Bellero.DomainLayer.Interface.Models.Validations;

namespace Bellero.DomainLayer.Services.Variable
{
    internal partial class VariableService : CoreServiceBase, IProjectChangeHandlers, IVariableServiceInternal
    {
        /// <summary>
        /// Removes a folder, its subfolders at any depth and their variables; parentFolderId
        /// narrows the lookup, and an id that is not found does nothing.
        /// </summary>
        public void RemoveFolder(int folderID, int parentFolderId = 0)
        {
            IVariableFolder variableFolder = FindFolderById(folderID, parentFolderId);
            if (variableFolder != null)
            {
                // The weak handler is detached before the folder is dropped, so a folder that is
                // being deleted no longer reports cancelable property changes to this service.
                WeakEventManager<IDataModel, PropertyChangedCancelEventArgs>.RemoveHandler(variableFolder, nameof(PropertyChangedCancelEvent), OnVariableFolderCancelPropertyChanged);

                // Each direct subfolder is emptied and removed, then the recursive call walks its
                // own subfolders, so the tree is cleared from the top down before the parent's own
                // variables go.
                foreach (var fold in Folders.Where(x => x.ParentId == folderID))
                {
                    RemoveVariablesFromFolder(variableFolder, fold.ID);
                    _dbConnector.RemoveFolder(fold);
                    RemoveFolder(fold.ID, fold.ParentId);
                }

                // Symbol folders are also listed by name in SymbolLinkService, so that entry must
                // be dropped too.
                if (variableFolder.IsSymbolFolder)
                {
                    SymbolLinkService.RemoveFolderFromList(variableFolder.Name);
                }

                // The folder's own variables and its record are removed only after every subfolder
                // has been handled.
                RemoveVariablesFromFolder(variableFolder, folderID);
                _dbConnector.RemoveFolder(variableFolder);
            }
        }

        /// <summary>
        /// IsModified is set and the removal event raised once for the whole batch, even when
        /// folderIds is empty.
        /// </summary>
        public void RemoveFolders(IEnumerable<int> folderIds)
        {
            foreach (int folderId in folderIds)
            {
                RemoveFolder(folderId);
            }
            IsModified = true;
            RaiseEventForVariableFolderRemoved(folderIds);
        }

        /// <summary>
        /// Only top-level variables count toward a UDT's usage count, so children return at once; a
        /// type name missing from variableTypeRef is ignored.
        /// </summary>
        public void RemoveReference(IVariableInternal variable)
        {
            if (variable.Parent != null)
            {
                return;
            }
            if (variableTypeRef.ContainsKey(variable.UdtType.Name))
            {
                variableTypeRef[variable.UdtType.Name]--;
            }
        }

        /// <summary>
        /// Gives consecutive ids from 1 to root variables, with array elements numbered right after
        /// their parent. Example: array A with 3 elements, then B, gives A=1, A's elements 2, 3, 4
        /// and B=5. Nothing is saved when there are no variables.
        /// </summary>
        public void ReNumberID()
        {
            if (Variables == null || !Variables.Any())
            {
                return;
            }
            int lastIdUsed = 1;
            foreach (IVariable item in Variables.Where(x => string.IsNullOrEmpty(x.VariableParent)))
            {
                item.Id = lastIdUsed++;
                if (item.ArrayEnabled)
                {
                    for (int i = 0; i < item.ArrayElementsCount; i++)
                    {
                        item[i].Id = lastIdUsed++;
                    }
                }
            }
            // The new ids are persisted right away through ForceSave rather than waiting for
            // IsModified.
            ForceSave();
        }

        /// <summary>
        /// Collects the variables to persist, writes the binding cache file, then writes to the
        /// database only when IsModified is set; IsDirty flags are cleared in either case.
        /// </summary>
        public void Save()
        {
            List<IVariable> saveVariables = new List<IVariable>();

            List<object> variableBindingList = new List<object>();
            // Bindings are gathered for every variable, whether or not it ends up in
            // saveVariables.
            foreach (var variable in Variables)
            {
                IDictionary<string, object> variableBinding = SaveVariableBinding(variable);
                if (variableBinding != null && variableBinding.Count > 0)
                {
                    variableBindingList.Add(variableBinding);
                }

                // A child is kept when its parent, looked up by name in the child's folder, sits
                // in the root folder 0.
                if (!string.IsNullOrWhiteSpace(variable.VariableParent))
                {
                    var parent = FindByName(variable.VariableParent, variable.FolderId);
                    if (parent != null)
                    {
                        if (parent.FolderId == 0)
                        {
                            saveVariables.Add(variable);
                        }
                    }
                }

                // Root variables in folder 0 are always kept and need no folder lookup.
                if (string.IsNullOrWhiteSpace(variable.VariableParent) && variable.FolderId == 0)
                {
                    saveVariables.Add(variable);
                    continue;
                }

                // Other variables are kept only if their folder is known to the connector and is
                // not a symbol folder; symbol folder contents go through SaveSymbol instead.
                var db_folder = _dbConnector.Folders.FirstOrDefault(x => x.ID == variable.FolderId);
                if (db_folder != null && !db_folder.IsSymbolFolder)
                {
                    saveVariables.Add(variable);
                    continue;
                }
            }

            // The binding file is touched only when a project cache path is known. An empty
            // binding list deletes an old file, so stale bindings cannot be read back later.
            var cachePath = _applicationEnvService?.CurrentProjectCachePath;
            if (!string.IsNullOrEmpty(cachePath))
            {
                var variableBindingFile = System.IO.Path.Combine(cachePath, "Variable.binding.dat");
                if (variableBindingList.Count > 0)
                {
                    var variableBindings = JsonHelper.Serialize(variableBindingList, false);
                    File.WriteAllText(variableBindingFile, variableBindings);
                }
                else if (File.Exists(variableBindingFile))
                {
                    File.Delete(variableBindingFile);
                }
            }

            // Variables, folders and symbols are written and the database vacuumed only after a
            // change; IsModified is then reset so the next Save skips this step.
            if (IsModified)
            {
                _dbConnector.Save(saveVariables);
                _dbConnector.SaveFolder(_dbConnector.Folders);


                SaveSymbol(_dbConnector.Folders);
                _dbConnector.RunVacuum();
                IsModified = false;
            }
            IsDirty = false;
            variableTypeService.IsDirty = false;
        }

        /// <summary>
        /// Writes the given variables directly, bypassing IsModified, the binding file and the
        /// dirty flags.
        /// </summary>
        public void Save(IEnumerable<IVariable> elements)
        {
            _dbConnector.Save(elements);
        }

        /// <summary>
        /// Sets a variable's Source property. The INTERNAL value stores a plain string, clears
        /// IsTagNode and resets the initial value; any other value becomes driver binding data.
        /// </summary>
        public void SetDriverValue(IVariable variable, string value)
        {
            IPropertyValue value_p = null;
            if (value == INTERNAL)
            {
                value_p = PropertyHelper.GetPropertyValue(value, nameof(String));
                variable.IsTagNode = false;
                variable.Properties["Source"] = value_p;

                (variable as IVariableInternal)?.SetDefaultInitialValue();
            }
            else
            {
                // The equipment is resolved by name; when it or its driver is not found, the ids
                // fall back to -1.
                IEquipment equipment = DriverService?.GetEquipmentBasedOnName(value);

                int deviceID = equipment?.ID ?? -1;
                int driverID = (equipment?.Parent as IDriver)?.ID ?? -1;

                // Driver attribute is undefined, so remove "[undefined]" from the source
                if (driverID == -1 && Regex.IsMatch(value, "[undefined]", RegexOptions.IgnoreCase))
                {
                    value = value.Replace("[undefined]", string.Empty);
                }

                // Binding data is built from the cleaned name and the resolved or -1 ids.
                value_p = BindingHelper.CreateDriverBindingData(value, deviceID, driverID, _targetService?.BindingService);
                variable.Properties["Source"] = value_p;
            }
        }

        /// <summary>
        /// Update to max variables allowed
        /// </summary>
        /// <param name="count">Value for property</param>
        public void SetMaxVariableCount(int count)
        {
            // The current total is validated against the new limit at once, so a count error can
            // appear or clear without another edit.
            maxVariableCount = count;
            ValidateProperty("VariableCount", GetAllVariableItemsCount());
        }

        /// <summary>
        /// Every non-UDT node from Flatten gets its own new string property value for Source; UDT
        /// nodes are skipped.
        /// </summary>
        public void SetSourcePropertyForChildren(string newSource, IVariable variable)
        {
            foreach (var v in VariableHelper.Flatten(variable).Where(v => v.VariableType != VariableTypes.UDT))
            {
                IPropertyObject p = v;
                IPropertyValue value_p = PropertyHelper.GetPropertyValue(newSource, nameof(String));
                p.Properties["Source"] = value_p;
            }
        }

        /// <summary>
        /// Only descendants from FlattenChildren are touched, and Create is called once per non-UDT
        /// child, so each child is given the binding returned for it.
        /// </summary>
        public void SetSourcePropertyForChildren(IDictionary<string, object> newSource, IVariable variable)
        {
            foreach (var v in VariableHelper.FlattenChildren(variable).Where(v => v.VariableType != VariableTypes.UDT))
            {
                IBinding value_p = _targetService.BindingService.Create("Driver", newSource);
                v.Properties["Source"] = value_p;
            }
        }

        /// <summary>
        /// Returns null when the variable has no address or no driver service is available;
        /// otherwise the driver splits the address using the variable's first type.
        /// </summary>
        public string[] SplitAddress(IVariable variable)
        {
            if (string.IsNullOrEmpty(variable?.Address))
            {
                return null;
            }
            if (DriverService == null)
            {
                return null;
            }
            VariableTypes variableType = GetFirstVariableType(variable);
            return DriverService.SplitAddress(variable.DriverId, variable.EquipmentId, variable.Address, variableType);
        }

        /// <summary>
        /// Sets addresses on a duplicated variable. Each incremented entry shifts its source
        /// address by BitOffset times duplicateNumber; for example, an offset of 16 and duplicate 3
        /// pass 48 to CalculateAddress.
        /// </summary>
        public void UpdateAddressForNewVariable(IVariable newVariable, IList<IDuplicateDeviceAddressItemViewModel> deviceAddressInfo, int duplicateNumber, string parentSourceName, string newSource)
        {
            if (deviceAddressInfo == null)
            {
                return;
            }

            var sourceVariable = FindByName(newSource);
            sourceVariable = CommonHelper.GetRootParent(sourceVariable);
            var sourceParentClone = GetVariableToBeUpdated(parentSourceName, newSource, sourceVariable.FullName);

            // Only entries whose source variable is the parent source itself or its counterpart
            // resolved from the source root are processed.
            foreach (var deviceAddress in deviceAddressInfo)
            {
                if (!(parentSourceName.Equals(deviceAddress.SourceVariable.FullName) || sourceParentClone.FullName.Equals(deviceAddress.SourceVariable.FullName)))
                {
                    continue;
                }

                if (deviceAddress.IsIncrementEnabled)
                {
                    var parent = GetVariableToBeUpdated(newVariable.FullName, deviceAddress.SourceVariable.FullName, deviceAddress.SourceParent.FullName);
                    VariableTypes variableType = GetFirstVariableType(deviceAddress.SourceVariable);
                    var equipment = DriverService.GetEquipmentBasedOnName(deviceAddress.SourceVariable.Source);
                    string newAddressVal = CalculateAddress(equipment, deviceAddress.SourceVariable.Address, (deviceAddress.BitOffset * duplicateNumber), variableType);
                    UpdateDeviceAddress(parent, newAddressVal);
                }
                else if (deviceAddress.Children != null && newVariable.Children != null)
                {
                    VariableHelper.FlattenChildren(newVariable).ForEach(child => child.Address = string.Empty);
                    UpdateAddressForNewVariable(newVariable, deviceAddress.Children, duplicateNumber, parentSourceName, newSource);
                }
            }
        }

        /// <summary>
        /// Refreshes addresses of all variables on this equipment after its properties change. A
        /// first pass rebuilds addresses, then the cache is cleared and a second pass validates
        /// them.
        /// </summary>
        public void UpdateAddressOnPropertyChanged(IEquipment equipment)
        {
            if (equipment.Parent is IDriver driver)
            {
                // Where is deferred, so the second loop reruns this filter over Variables.
                var allVariable = Variables.Where(x => x.DriverId == driver.ID && x.EquipmentId == equipment.ID);
                foreach (var variable in allVariable)
                {
                    if (variable.IsAddressIndirectFromSymbol)
                    {
                        continue;
                    }

                    int oldOffset = GetOldOffsetValueForIECChange(variable);
                    VariableTypes variableType = GetFirstVariableType(variable);
                    SetOldOffsetValueForIECChange(variable, oldOffset);

                    if (IsSymbolVariable(variable))
                    {
                        continue;
                    }

                    // A non-parent variable is rebuilt only when BaseAddressEnabled is explicitly
                    // false; true or null skips it, while parents always continue.
                    if (variable.IsParent == false)
                    {
                        if (variable.BaseAddressEnabled != false || variable.IsParent)
                        {
                            continue;
                        }
                    }

                    // A null result keeps the old address, but children are still recomputed from
                    // it.
                    string newAdress = DriverService.RebuildAddressString(equipment, variable.Address, variableType);
                    if (newAdress != null)
                    {
                        variable.Address = newAdress;
                    }

                    UpdateDeviceAddressForChildren(variable, equipment);
                }
                // The cache is cleared only after every address in the first pass has been
                // rewritten, so validation follows all changes.
                ClearDeviceAddressCache();
                foreach (var variable in allVariable)
                {
                    if (variable.IsAddressIndirectFromSymbol)
                    {
                        continue;
                    }

                    // Symbol variables keep their cached address entry but are still validated.
                    if (!IsSymbolVariable(variable))
                    {
                        ClearDeviceAddressFor(variable);
                    }

                    ValidateDeviceAddress(variable);
                }
            }
        }

        /// <summary>
        /// Copies the flag to every descendant and resets each one's initial value, since that
        /// value is reset whenever the flag changes.
        /// </summary>
        public void UpdateBaseAddressEnabledProperty(IVariable variable, bool isBaseAddressEnabled)
        {
            foreach (var v in VariableHelper.FlattenChildren(variable))
            {
                v.BaseAddressEnabled = isBaseAddressEnabled;
                (v as IVariableInternal)?.SetDefaultInitialValue();
            }
        }

        /// <summary>
        /// Arrays take precedence: a UDT array is rebuilt as an array and never also as a
        /// structure.
        /// </summary>
        public void UpdateChildren(IVariable variable, string fullName, string variableParent = null)
        {
            if (variable.IsUdtArray)
            {
                UpdateArrayChild(variable, fullName);
                return;
            }

            if (variable.IsUdtStructure)
            {
                UpdateStructureChild(variable, fullName);
            }
        }

        /// <summary>
        /// Non-parent, non-UDT nodes copy DataSharing from the top-level ancestor; nothing changes
        /// when none is found.
        /// </summary>
        public void UpdateDataSharingForChildren(IVariable variable)
        {
            IVariable toplevelParent = GetToplevelParent(variable);
            foreach (var v in VariableHelper.Flatten(variable).Where(x => x.VariableType != VariableTypes.UDT))
            {
                if ( !v.IsParent && toplevelParent != null)
                {
                    v.DataSharing = toplevelParent.DataSharing;
                }
            }
        }

        /// <summary>
        /// Asks the driver for member addresses and hands them out in order to leaf nodes of
        /// Flatten. With 4 leaves and 3 addresses, the last leaf keeps its old address; extra
        /// addresses are ignored.
        /// </summary>
        public void UpdateDeviceAddressForChildren(IVariable variable, IEquipment equipment)
        {
            GetVariableTypesOfVariable(variable, out VariableTypes[] allVarTypesOfPRoject, out uint[] bitSizes, out VariableTypes variableType);
            string[] treeAddress = DriverService.GetAllMemberAddress(equipment, variable.Address, variableType, allVarTypesOfPRoject, bitSizes);
            if (treeAddress != null)
            {
                var toAssigns = VariableHelper.Flatten(variable).Where(x => x.IsParent == false);
                var addressEnumerator = treeAddress.GetEnumerator();
                foreach (var toAssign in toAssigns)
                {
                    if (addressEnumerator.MoveNext() == false)
                    {
                        break;
                    }

                    if (toAssign != null)
                    {
                        toAssign.Address = Convert.ToString(addressEnumerator.Current, System.Globalization.CultureInfo.CurrentCulture);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the device address properties and conditions for a variable and returns its
        /// types; a missing equipment or variable gives default(VariableTypes).
        /// </summary>
        public VariableTypes UpdateDeviceAddressProperties(int driverId, int equipmentId, int variableId)
        {
            var equipment = DriverService.GetEquipment(driverId, equipmentId);
            if (equipment == null)
            {
                return default(VariableTypes);
            }
            var driver = equipment?.Parent as IDriver;

            var variable = FindById(variableId);
            if (variable != null)
            {
                IProperty addressProperty;
                var variableTypes = GetDevicePropertiesToBeAdded(equipment, variable, driver, out addressProperty, out var conditions);
                variable.PropertyConditions = conditions;
                variable.UpdateDeviceAddressProperties(addressProperty);
                return variableTypes;
            }

            return default(VariableTypes);
        }

        /// <summary>
        /// Returns early for a null variable or source, equipment that cannot be resolved by name,
        /// or a null address.
        /// </summary>
        public void UpdateDeviceAddressProperty(IVariable variable, string address)
        {
            if (variable == null || variable.Source == null)
            {
                return;
            }

            var equipment = DriverService.GetEquipmentBasedOnName(variable.Source);
            if (equipment == null || address == null)
            {
                return;
            }

            GetVariableTypesOfVariable(variable, out VariableTypes[] allVarTypesOfPRoject, out uint[] bitSizes, out VariableTypes variableType);

            // The tag node check event is published before any address is assigned.
            EventPublisher.Publish(new CheckForTagNodeEvent(
                new Tuple<IVariable, IEquipment>(variable, equipment)));

            // The variable's own address is set only if auto allocation allows it, but child
            // elements are updated either way.
            if (CanAutoAllocateDeviceAddressDriver(variable))
            {
                variable.Address = address;
            }

            UpdateDeviceAddressPropertyForChildElements(variable, equipment, address, variableType, allVarTypesOfPRoject, bitSizes);
        }

        /// <summary>
        /// Forwards import progress, tagged with its key, as an event.
        /// </summary>
        public void UpdateImportProgress(int progressValue, string key)
        {
            EventPublisher.Publish(new ImportVariableProgressValueEvent(progressValue, key));
        }

        /// <summary>
        /// Rebuilds array children from the UDT's Dimensions string, reusing values from the old
        /// children; an empty dimension string removes all children instead.
        /// </summary>
        public void UpdateIsArrayChildren(IVariable variable)
        {
            if (variable.IsArray)
            {
                string propertyDimensionValue = variable.UdtType.Dimensions;
                if (!string.IsNullOrEmpty(propertyDimensionValue))
                {
                    // The save dictionary is captured before DeleteChildren so the old child
                    // values can be rebuilt as cached children afterwards.
                    var saveDictionary = variable.GetSaveDictionary();
                    DeleteChildren(variable);

                    var dimensionDimensions = PrepareArrayDimension(propertyDimensionValue);
                    var indexs = GetStringIndexs(dimensionDimensions);
                    string[] propertyValues = indexs.ToArray();
                    var cachedChildren = GetVariableChildFromCacheDictionary(saveDictionary);
                    if (propertyValues.Any())
                    {
                        // Child names are the array name followed by each index string; the last
                        // cached child whose name matches one of them serves as the template for
                        // new elements.
                        var names = indexs.Select(s => variable.Name + s);
                        IVariable templateChild = cachedChildren.LastOrDefault(cache => names.Contains(cache.Name));
                        int size = variable.Size;
                        var elements = new List<IVariable>();
                        foreach (var s in indexs)
                        {
                            string childNameDimension = variable.Name + s;
                            elements.Add(CreateElement(variable, childNameDimension, variable.VariableType.ToString(), size, true, true, templateChild));
                        }
                        // Ids are regenerated only after all elements exist, so the new children
                        // are included.
                        GenerateId(variable.FolderId, variable);

                        foreach (var var in elements)
                        {
                            CopyValueProperty(var, variable);
                        }
                    }

                    //Update the Child Property values
                    UpdateChildPropertyValue(cachedChildren, variable);

                    // Child addresses are derived from the parent's address only when base
                    // addressing is off and an address exists.
                    if (!(variable.BaseAddressEnabled ?? false) && !string.IsNullOrEmpty(variable.Address))
                    {
                        UpdateDeviceAddressForChildren(variable, cachedChildren);
                    }

                    // The array's own Value is reset to its type default, because the old value
                    // belonged to the previous layout.
                    var pvalue = variable.Properties?.FirstOrDefault(x => x.Name == nameof(IVariable.Value));
                    if (pvalue != null)
                    {
                        variable.Properties[nameof(IVariable.Value)] = variable.DefaultOf(pvalue).Value;
                    }

                    // Cached children were only sources for values, so their errors are cleared
                    // and they are disposed.
                    cachedChildren.ForEach(x =>
                    {
                        (x as IModelValidate)?.ClearAllErrors();
                        x.Dispose();
                    });

                }
                else
                {
                    // With no dimensions, children are detached from the variable and removed from
                    // the service, and no refresh event is sent.
                    if (variable.Children != null && variable.Children.Any())
                    {
                        var childIds = variable.Children.Select(child => child.Id).ToList();
                        RemoveChildElement(variable, childIds);
                        Remove(childIds);
                    }
                    return;
                }
                EventPublisher.Publish(new RefreshVariablesEvent(new List<IVariable>() { variable }, AddedVariableType.ArrayVariables));
            }
            // Arrays with base addressing enabled also announce it, including after a rebuild.
            if (variable.BaseAddressEnabled != null && variable.IsArray)
            {
                if (variable.BaseAddressEnabled.Value == true)
                {
                    EventPublisher.Publish(new UpdateVariableBaseAddressOnArrayEnableEvent(variable.BaseAddressEnabled.GetValueOrDefault()));
                }
            }
        }

        /// <summary>
        /// Moves an existing usage count from the old type name to the new one; an unknown old name
        /// does nothing.
        /// </summary>
        public void UpdateReference(string oldName, string newName)
        {
            if (variableTypeRef.TryGetValue(oldName, out int count))
            {
                variableTypeRef.Remove(oldName);
                UpdateReference(newName, count);
            }
        }

        public void UpdateSourceProperty(IVariable variable, string sourceValue)
        {
            _dbConnector.UpdateSourceProperty(variable, sourceValue);
        }

        /// <summary>
        /// The UDT usage count is moved only for UDT structures or arrays whose type name already
        /// equals newName; the name itself is always updated.
        /// </summary>
        public void UpdateVariableName(IVariable variable, string oldName, string newName)
        {
            if (variable.IsUdtStructure ||
                variable.IsUdtArray)
            {
                if (variable.UdtType != null && 
                    variable.UdtType.Name == newName)
                {
                    UpdateReference(oldName, newName);
                }
            }

            UpdateVariableNameInternal(variable, variable.Name, oldName, newName);
        }

        /// <summary>
        /// Strings get InitialStringLength, arrays 5 and every other type a size of 0.
        /// </summary>
        public void UpdateVariableSize(IVariable variable)
        {
            if (variable.VariableType == VariableTypes.String)
            {
                SetSize(InitialStringLength, variable);
            }
            else if (variable.VariableType == VariableTypes.Array)
            {
                SetSize(5, variable);
            }
            else
            {
                variable.Size = 0;
            }
        }

        /// <summary>
        /// After a type change, children are rebuilt under the variable's name and ids regenerated,
        /// then child addresses are recomputed when base addressing is on or an address exists.
        /// </summary>
        public void UpdateVariableTypeChange(IVariable variable)
        {
            UpdateChildren(variable, variable.Name);

            GenerateId(variable.FolderId, variable);
            if ((variable.BaseAddressEnabled ?? false) == true || !string.IsNullOrEmpty(variable.Address))
            {
                var equipment = DriverService.GetEquipmentBasedOnName(variable.Source);
                UpdateDeviceAddressForChildren(variable, equipment);
            }
        }
    }
}
