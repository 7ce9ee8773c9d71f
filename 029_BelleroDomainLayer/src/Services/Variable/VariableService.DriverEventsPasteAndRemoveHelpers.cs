/*
 * Helper half of the variable service, covering binding rebuild, folder and type tree walks, ID
 * and name generation, pasting, removal, symbol-folder saving and renaming, and address and size
 * updates. The methods work on the shared Variables and Folders collections and persist through
 * _dbConnector. They report changes through EventPublisher. Removal follows a fixed order: take
 * the elements out, raise the removed event, dispose the variables, then publish the binding and
 * data-changed events. Driver and equipment events reach RemoveDeletedSourceFromVariables, and
 * HandleDriverAdded hands equipment IDs to AddDeletedSourceFromVariables. Recursive helpers
 * (GetTableName, GetChildVariableCount, GetDependentTypeList, GetStringHelper) walk parent links
 * or nested dimensions.
 */
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Device;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.DomainLayer.Interfaces.Variable;
using Bellero.DomainLayer.Models;
using Bellero.DomainLayer.Models.Binding;
using Bellero.DomainLayer.Models.Events;
using Bellero.DomainLayer.Models.Variable;
using Bellero.SharedInterfaces;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace Bellero.DomainLayer.Services.Variable
{
    /// <summary>
    /// Service class for Variables
    /// </summary>
    internal partial class VariableService : CoreServiceBase, IVariableServiceInternal
    {
        #region Methods

        /// <summary>
        /// Rebuilds each bound property of a variable from the binding service's global load data,
        /// which is keyed by property name. Each entry may carry a "Source" and a "Converter"
        /// binding. The source's interface picks the type string passed to Create, and only the
        /// SourceValue of each binding is copied into the data dictionary. The created binding
        /// overwrites the property's current value.
        /// </summary>
        void GetBindResource(IVariable variable)
        {
            var loadData = _targetService?.BindingService.GetGlobalLoadData(variable.Id.ToString(CultureInfo.InvariantCulture), "Variable");
            if (loadData != null)
            {
                foreach (var idBindingsDictioinary in loadData)
                {
                    // Stays at its initial value when the entry has no "Source" or the source
                    // matches none of the interfaces below.
                    string SourceType = "";
                    Dictionary<string, object> dataDictionary = new Dictionary<string, object>();
                    if (idBindingsDictioinary.Value.ContainsKey("Source"))
                    {
                        var source = idBindingsDictioinary.Value["Source"];
                        if (source is IVariableBindingSource)
                            SourceType = "Variable";
                        else if (source is ITargetBindingSource)
                            SourceType = "Target";
                        else if (source is IRecipeControlBindingSource || source is IRecipeIngredientBindingSource)
                            SourceType = "Recipe";
                        else if (source is IAlarmBindingSource)
                            SourceType = "Alarm";
                        else if (source is IDriverBindingSource)
                            SourceType = "Driver";
                        dataDictionary.Add("Source", source.SourceValue);
                    }

                    if (idBindingsDictioinary.Value.ContainsKey("Converter"))
                    {
                        // The converter is nested as its own dictionary under "Converter", so
                        // Create receives the same shape it gets for a source.
                        Dictionary<string, object> converter = new Dictionary<string, object>();
                        var convertItem = idBindingsDictioinary.Value["Converter"];
                        converter.Add("Source", convertItem.SourceValue);
                        dataDictionary.Add("Converter", converter);
                    }

                    variable.Properties[idBindingsDictioinary.Key] = _targetService.BindingService.Create(SourceType, dataDictionary);
                }
            }
        }

        /// <summary>
        /// Adds to the ref counter the variables in every descendant folder of variableFolderId,
        /// recursing through child folders. Variables placed directly in variableFolderId are not
        /// counted here. A UDT variable that is a parent is skipped, so only its members count.
        /// Example: folder 1 holds child folder 2 with two plain variables, and 2 holds folder 3
        /// with one UDT parent and its three members; the counter grows by 2 + 3 = 5.
        /// </summary>
        void GetChildVariableCount(int variableFolderId, ref int childVariableCount)
        {
            foreach (IVariableFolder childFolder in Folders)
            {
                if (childFolder.ParentId == variableFolderId)
                {
                    childVariableCount += Variables.Count(x => x.FolderId == childFolder.ID && (x.VariableType != VariableTypes.UDT || !x.IsParent));
                    GetChildVariableCount(childFolder.ID, ref childVariableCount);
                }
            }
        }

        /// <summary>
        /// Collects every variable type whose elements use typeName, then the types that use those,
        /// and so on. Each new type goes to the front of the list, so a type found deeper in the
        /// chain sits before the type that led to it. The Contains check stops the recursion on a
        /// type already listed, which also ends cycles between types.
        /// </summary>
        void GetDependentTypeList(string typeName, List<IVariableType> types)
        {
            foreach (IVariableType type in variableTypeService.GetVariableTypeByElementType(typeName))
            {
                if (!types.Contains(type))
                {
                    types.Insert(0, type);
                    GetDependentTypeList(type.Name, types);
                }
            }
        }

        /// <summary>
        /// Linear search from 1 upward for the first ID that ContainsId rejects. Example: if 1, 2
        /// and 4 are taken, the result is 3. If every value below int.MaxValue is taken, the loop
        /// ends and int.MaxValue is returned.
        /// </summary>
        int GetNextAvailableId(ICollection<int> existingIDs = null)
        {
            // The CoreService.EmptyFolderId returns the index in in the local list.
            // In some cases the local list is not populated yet.
            // This causes that symbols are inserted with multiple Ids as the 
            // database returns ids that are also used in other symbols.
            // This is the reason why this implementaion is different.

            int guessId = 1;
            for (; guessId < int.MaxValue; guessId++)
                if (!ContainsId(guessId, existingIDs))
                    break;

            return guessId;
        }

        /// <summary>
        /// Reads the "Offset" entry of the variable's device address when that address is a
        /// property collection. Returns 0 when there is no address, no offset, or the offset does
        /// not parse as an int. SetOldOffsetValueForIECChange writes the same entry back.
        /// </summary>
        int GetOldOffsetValueForIECChange(IVariable variable)
        {
            var deviceAddress = variable.DeviceAddress?.Value;

            if (deviceAddress != null && deviceAddress is IPropertyCollectionValue var)
            {
                var offset = var["Offset"];
                if (offset != null && int.TryParse(offset.ToString(), out int value))
                {
                    return value;
                }
            }

            return 0;
        }

        /// <summary>
        /// Builds every index string of a multi-dimensional array into stringIdxs, one recursion
        /// level per dimension. sIdx carries the indices chosen so far with a leading comma, which
        /// is trimmed before the brackets are added. idx must be a valid position in
        /// arrayDimensions. Example: dimensions 0..1 and 2..3 give "[0,2]", "[0,3]", "[1,2]" and
        /// "[1,3]". The HashSet drops repeats.
        /// </summary>
        void GetStringHelper(HashSet<string> stringIdxs, int idx, string sIdx, IEnumerable<IDimension> arrayDimensions)
        {
            if (arrayDimensions != null)
            {
                var dimensions = arrayDimensions.ToArray();
                int from = dimensions[idx].From;
                int to = dimensions[idx].To;
                // A dimension whose From is above its To is walked the other way round, so 3..1
                // yields 1, 2, 3.
                if (dimensions[idx].From > dimensions[idx].To)
                {
                    from = dimensions[idx].To;
                    to = dimensions[idx].From;
                }
                for (int i = from; i <= to; i++)
                {
                    string newsIdx = sIdx + "," + i.ToString(CultureInfo.InvariantCulture);
                    if (idx + 1 == dimensions.Length)
                    {
                        newsIdx = "[" + newsIdx.TrimStart(',') + "]";
                        stringIdxs.Add(newsIdx);
                    }
                    else
                    {
                        GetStringHelper(stringIdxs, idx + 1, newsIdx, arrayDimensions);
                    }
                }
            }

        }

        /// <summary>
        /// Builds a dotted path from the root folder down to variableFolder by prepending each
        /// parent's name. Example: folder "B" whose parent "A" has ParentId 0 gives "A.B". A
        /// ParentId of 0 or less ends the walk. A parent ID missing from elements passes null to
        /// the next call, which returns an empty string for the whole path.
        /// </summary>
        string GetTableName(IVariableFolder variableFolder, IEnumerable<IVariableFolder> elements, string previousName = null)
        {
            string tableName = string.Empty;
            if (variableFolder != null)
            {
                tableName = string.IsNullOrWhiteSpace(previousName) ? variableFolder.Name : variableFolder.Name + "." + previousName;

                if (variableFolder.ParentId > 0)
                {
                    var parentElement = elements.FirstOrDefault(x => x.ID == variableFolder.ParentId);
                    tableName = GetTableName(parentElement, elements, tableName);
                }
            }

            return tableName;
        }

        /// <summary>
        /// Follows Parent links until a variable has no parent and returns that variable. A
        /// variable with no parent is returned as is.
        /// </summary>
        IVariable GetToplevelParent(IVariable variable)
        {
            return (variable.Parent == null) ? variable : GetToplevelParent(variable.Parent as IVariable);
        }

        IReadOnlyCollection<IVariable> GetVariableChildFromCacheDictionary(IDictionary<string, object> cacheChildrendict)
        {
            return variableFactory.GetVariableChildFromDictionary(cacheChildrendict);
        }

        /// <summary>
        /// Gathers the IDs of the added equipment and passes them to AddDeletedSourceFromVariables
        /// in one call.
        /// </summary>
        void HandleDriverAdded(IEnumerable<IEquipment> equipments)
        {
            List<int> equipmentIds = new List<int>();
            foreach (var eq in equipments)
            {
                equipmentIds.Add(eq.ID);
            }

            AddDeletedSourceFromVariables(equipmentIds);
        }

        [CoverageExclude]
        async void HandleDriverRemoved(DriverRemovedEvent args)
        {
            await Task.Factory.StartNew(() =>
            {
                RemoveDeletedSourceFromVariables(args.EventArgs, false);
            });
        }

        [CoverageExclude]
        async void HandleEquipmentRemoved(EquipmentRemovedEvent args)
        {
            await Task.Factory.StartNew(() =>
            {
                RemoveDeletedSourceFromVariables(args.EventArgs.Item2, true);
            });
        }

        /// <summary>
        /// True for anything that is not a folder. For a folder it is true only when the variable's
        /// folder ID equals oldFolderID.
        /// </summary>
        bool IsSameVariableFolderId(bool isFolder, int oldFolderID, int varFolderID)
        {
            return !isFolder || (isFolder && varFolderID == oldFolderID);
        }

        bool IsSymbolVariablePaste(bool isSymbolFolder, bool isPaste)
        {
            return isSymbolFolder && isPaste;
        }

        /// <summary>
        /// Repairs the names of child variables whose full name does not contain their parent's
        /// name. The text before the first '[' is replaced with the parent name. Example: FullName
        /// "Old[2]" under parent "Tank" becomes Name "Tank[2]". Replace acts on every occurrence of
        /// that prefix, not only the first.
        /// </summary>
        void LoadVariablesIntoDictionaries()
        {
            IReadOnlyList<IVariable> variableList = GetVariablesFromFolder();

            foreach (IVariable variable in variableList)
            {
                if (variable.Children != null)
                {
                    foreach (IVariable child in variable.Children)
                    {
                        if (child != null && !child.FullName.Contains(child.VariableParent))
                        {
                            string[] nameParts = child.FullName.Split('[');
                            child.Name = child.FullName.Replace(nameParts[0], child.VariableParent);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Vetoes a folder rename through the cancel flag when the query provider reports the new
        /// name as already used. Other properties and senders pass through untouched.
        /// </summary>
        void OnVariableFolderCancelPropertyChanged(object sender, PropertyChangedCancelEventArgs e)
        {
            if (e.Name == nameof(IVariableFolder.Name) && sender is IVariableFolder)
            {
                string newFolderName = e.Value.ToString();
                e.Cancel = !QueryProvider.IsNameUniqueForFolder(newFolderName);
            }
        }

        /// <summary>
        /// Creates one new folder for each copied folder and persists it. Each gets an ID from
        /// EmptyFolderId and the next free name derived from the source name, or from the folder
        /// template when the source entry is null. Only the ID and name are copied; the new folders
        /// have no parent and no variables here.
        /// </summary>
        List<IVariableFolder> PasteFolderVariables(IEnumerable<IVariableFolder> copiedVariableFolders)
        {
            var newVarFolders = new List<IVariableFolder>();
            int len = copiedVariableFolders.Count();

            foreach (IVariableFolder variableFolder in copiedVariableFolders)
            {
                int newFolderId = EmptyFolderId();
                IVariableFolder copiedVariableFolder = null;
                copiedVariableFolder = new VariableFolder(scriptService, EventPublisher)
                {
                    ID = newFolderId,
                    Name = NamingServiceHelper.GetNextAvailableName(this, variableFolder?.Name ?? FOLDER_NAME_TEMPLATE, int.MaxValue, CopyModelType.VariableFolder)
                };

                _dbConnector.AddElement(copiedVariableFolder);
                newVarFolders.Add(copiedVariableFolder);
            }
            return newVarFolders;
        }

        /// <summary>
        /// Deserializes clipboard JSON and builds folders and variables from it. folderList and
        /// unPastedVariables are filled by CreateFolderVariablesFromData. Returns null when the
        /// JSON is not a top-level object.
        /// </summary>
        List<int> PasteFolderVariables(string dict, ref List<IVariableFolder> folderList, ref List<string> unPastedVariables, bool isPaste = false)
        {
            if (JsonHelper.Deserialize(dict) is Dictionary<string, object> jsonDeserializeDictionary)
            {
                return CreateFolderVariablesFromData(jsonDeserializeDictionary, ref folderList, ref unPastedVariables, isPaste);
            }

            return null;
        }

        /// <param name="ArrayDimension">
        /// ArrayDimension format: [X1:A,X3,X5:B,X7:C]
        /// If start index not defined like X3, meaning [X3:0]
        /// </param>
        List<IDimension> PrepareArrayDimension(string ArrayDimension)
        {
            // Each comma-separated part is "from" or "from:count". A part whose first number does
            // not parse is skipped, and so is a part whose second number does not parse. Without a
            // count, stepCount is 0. toIndex is from + count - 1. Example: "2:3" gives stepCount 3
            // and toIndex 4, and "5" gives stepCount 0 and toIndex 4. The Dimension is built from
            // stepCount and toIndex.
            var lstArrayDimension = new List<IDimension>();
            string[] separatingChars = { "," };
            if (ArrayDimension != null)
            {
                var dims = ArrayDimension.Split(separatingChars, StringSplitOptions.RemoveEmptyEntries);
                foreach (var dim in dims)
                {
                    var fromAndTo = dim.Split(':');
                    if (int.TryParse(fromAndTo.First(), out int fromIndex))
                    {
                        int stepCount;
                        if (fromAndTo.Length == 1)
                        {
                            stepCount = 0;
                        }
                        else
                        {
                            //[X:0] format should handled by validation
                            if (!int.TryParse(fromAndTo.Last(), out stepCount))
                                continue;
                        }
                        var toIndex = fromIndex + stepCount - 1;
                        var dimension = new Dimension(stepCount, toIndex);
                        lstArrayDimension.Add(dimension);
                    }
                }
            }
            return lstArrayDimension;
        }

        /// <summary>
        /// Removes each given variable together with everything Flatten yields for it. Every
        /// element is taken out of the service first, and the events and disposal follow
        /// afterwards. An ID appearing twice across the flattened sets makes Dictionary.Add throw
        /// partway through the removal.
        /// </summary>
        void Remove(IEnumerable<IVariable> variables)
        {
            Dictionary<int, string> variableIDNames = new Dictionary<int, string>();
            var variableToDispose = new List<IVariable>();
            IList<IVariable> variablesToRemove = variables.ToList();
            for (int i = 0; i < variablesToRemove.Count; i++)
            {
                List<IVariable> associateVariables = variablesToRemove[i].Flatten().ToList();
                for (int j = 0; j < associateVariables.Count; j++)
                {
                    IVariable varItem = associateVariables[j];
                    variableIDNames.Add(
                        varItem.Id,
                        varItem.FullName);
                    variableToDispose.Add(varItem);

                    RemoveElement(varItem);
                }
            }

            // Only do work if we actually remove some variables. If no IDs are
            // removed, then raising RemoveBindingEvent and BindingChangedEvent
            // is harmful.
            if (variableIDNames.Any())
            {
                IsModified = true;
                RaiseEventForVariableRemoved(variableIDNames.Keys);
                variableToDispose.ForEach(x => x?.Dispose());
                //Commenting this for IO Address as deletion of binding is not required while changing var type.

                if (!IsVarTypePropertyChanged)
                    EventPublisher.Publish(new VariableRemoveBindingEvent(variableIDNames));

                EventPublisher.Publish(new VariableServiceDataChangedArgs());
            }
        }

        /// <summary>
        /// Uses for handling the Drives Removed event and Equipment Removed event.
        /// </summary>
        /// <param name="ids">Equipment or Driver Id's</param>
        /// <param name="isEquipement">true if it is equipment remove event args.</param>
        void RemoveDeletedSourceFromVariables(IEnumerable<int> ids, bool isEquipement)
        {
            IEnumerable<IVariable> variablesToChangeSource;
            if (isEquipement)
                variablesToChangeSource = Variables.Where(x => ids.Contains(x.EquipmentId));
            else
                variablesToChangeSource = Variables.Where(x => ids.Contains(x.DriverId));

            if (variablesToChangeSource.Any())
            {
                foreach (IVariable variable in variablesToChangeSource)
                {
                    IPropertyObject propertyObject = variable;
                    propertyObject.Properties[nameof(IVariable.Source)] = INTERNAL;
                    propertyObject.Properties[nameof(IVariable.InitialValue)] = "0";
                }
            }
        }

        /// <summary>
        /// Wraps one feedback item in a list for RemoveInvalidError and always reports true.
        /// </summary>
        bool RemoveError(VariableFeedbackItem variableFeedbackItem)
        {
            List<VariableFeedbackItem> selectedItems = new List<VariableFeedbackItem>();
            selectedItems.Add(variableFeedbackItem);
            RemoveInvalidError(selectedItems);
            return true;
        }

        /// <summary>
        /// Removes the children of parent that are missing from processed, both from the parent and
        /// from the service. The removal is skipped when every child was processed and the
        /// variables were not newly created. RestAndUpdateChild then runs with the processed set in
        /// every case, including when parent has no children.
        /// </summary>
        void RemoveUnusedChild(IVariable parent, HashSet<IVariable> processed, bool variableCreated)
        {
            if (parent.Children != null)
            {
                // Despite its name, this flag is true when the processed count equals the child
                // count.
                bool isVariableCountChanged = processed.Count == parent.Children.Count;
                // If variable count equals and  if the import variable(s) are newly created, then remove only the
                // parent variable, else(importing variables in edit mode) just go to next step(update the children)
                if (!isVariableCountChanged || (isVariableCountChanged && variableCreated))
                {
                    List<int> variableIDs = new List<int>();
                    foreach (IVariable child in parent.Children)
                    {
                        if (!processed.Contains(child))
                            variableIDs.Add(child.Id);
                    }

                    if (variableIDs.Any())
                    {
                        RemoveChildElement(parent, variableIDs);
                        Remove(variableIDs);
                    }
                }
            }

            parent.RestAndUpdateChild(processed);
        }

        /// <summary>
        /// Removes every variable in the given folder, with the same event order as Remove. Unlike
        /// Remove, the binding-removal event is always published. Each full name is looked up
        /// before RemoveElement takes the variable out, and a failed lookup stores null. For a
        /// symbol folder, feedback items with folder ID 0, variable ID 0 and property "SymbolLink"
        /// are then republished as added errors, with an empty removed list.
        /// </summary>
        void RemoveVariablesFromFolder(IVariableFolder folderItem, int folderID)
        {
            IReadOnlyList<IVariable> variableList = GetVariablesFromFolder(folderID);
            if (variableList.Any())
            {
                Dictionary<int, string> variableIDNames = new Dictionary<int, string>();
                List<int> variableIDs = new List<int>();

                foreach (var variable in variableList)
                {
                    variableIDNames.Add(variable.Id, FindById(variable.Id)?.FullName);
                    variableIDs.Add(variable.Id);
                    RemoveElement(variable);
                }

                RaiseEventForVariableRemoved(variableIDs);
                variableList.ForEach(x => x?.Dispose());
                EventPublisher.Publish(new VariableRemoveBindingEvent(variableIDNames));

                if (folderItem.IsSymbolFolder)
                {
                    var errorItems = _targetService?.FeedbackItems?.OfType<VariableFeedbackItem>()?.Where(item => item.FolderID == 0 && item.VariableID == 0 && item.PropertyName == "SymbolLink");

                    // After deleting all folders check if any variable was affected by deletion then publish the change.
                    if (errorItems != null)
                        EventPublisher.Publish(new ModelErrorStateChangedEvent(new ErrorStateChangedEventArgs(errorItems.ToArray(), new IFeedbackItem[] { })));
                }
            }
        }

        /// <summary>
        /// Saves the variables of each symbol folder under the folder's dotted path, with parents
        /// resolved only within symbollst. When the equipment named like the folder has the
        /// internal name checked here, the symbol link service's equipment file path list is saved
        /// as well.
        /// </summary>
        void SaveSymbol(IEnumerable<IVariableFolder> symbollst)
        {
            foreach (IVariableFolder item in symbollst)
            {
                if (item.IsSymbolFolder)
                {
                    string tableName = GetTableName(item, symbollst);

                    List<IVariable> variable = new List<IVariable>();
                    foreach (var v in Variables)
                    {
                        if (v.FolderId == item.ID)
                        {
                            variable.Add(v);
                        }
                    }

                    _dbConnector.SaveSymbolFolderData(variable, tableName);
                    if (this.DriverService.GetEquipmentBasedOnName(item.Name)?.InternalName == "SiemensTIAEquipment")
                    {
                        _dbConnector.SaveSymbolAgLinkFile(this.SymbolLinkService.SymbolEquipmentFilePathList);
                    }
                }
            }
        }

        IDictionary<string, object> SaveVariableBinding(IVariable variable)
        {
            return variable.GetBindingSaveDictionary();
        }

        /// <summary>
        /// Writes offset into the "Offset" entry of the device address. Nothing happens when the
        /// address is missing or not a property collection.
        /// </summary>
        void SetOldOffsetValueForIECChange(IVariable variable, int offset)
        {
            var deviceAddress = variable.DeviceAddress?.Value;

            if (deviceAddress != null && deviceAddress is IPropertyCollectionValue var)
            {
                var["Offset"] = offset;
            }
        }

        /// <summary>
        /// A child variable takes its parent's size when the parent exists and has a nonzero size.
        /// Otherwise it takes size. Example: parent size 4 gives 4, and parent size 0 or no parent
        /// found gives size. Top-level variables always take size.
        /// </summary>
        void SetSize(int size, IVariable variable)
        {
            if (!string.IsNullOrEmpty(variable.VariableParent))
            {
                var parentVariable = FindByName(variable.VariableParent);
                variable.Size = parentVariable == null || (parentVariable != null && parentVariable.Size == 0) ? size : parentVariable.Size;
            }
            else
            {
                variable.Size = size;
            }
        }

        /// <summary>
        /// if variable source is TiaEquipment and the folder of the variable is not found then set source internal to the variable
        /// note: in this method still user can enter the wrong source or change the source to wrong
        /// that should handle in the new Validation
        /// </summary>
        /// <param name="variable">IVariable</param>
        void SetSourceInternalForTia(IVariable variable)
        {
            // Null when the variable's folder is not found, so HasValue being false means the
            // folder is missing rather than being a non-symbol folder.
            bool isTiaSymbolEquipment = DriverService.IsTiaEquipment(variable.Source);
            bool? isSymbolVariable = FindFolderById(variable.FolderId)?.IsSymbolFolder;

            // Falls back to the internal source and clears the device address properties and the
            // address, so no TIA address remains without its symbol folder.
            if (!isSymbolVariable.HasValue && isTiaSymbolEquipment)
            {
                variable.Source = INTERNAL;
                variable.UpdateDeviceAddressProperties(null);
                variable.Address = string.Empty;
            }
        }

        /// <summary>
        /// Moves the cached device address properties from the old name to the new one unless the
        /// new name already has an entry. Only a symbol folder is renamed here, without validation.
        /// The variable-type folder with the old name is renamed too, and only that rename
        /// publishes a data-changed event.
        /// </summary>
        void SymbolFolderRenamed(string oldName, string newName)
        {
            if (oldName != null && _deviceAddressProperties.ContainsKey(oldName) && !_deviceAddressProperties.ContainsKey(newName))
            {
                var addressProperties = _deviceAddressProperties[oldName];
                _deviceAddressProperties.Remove(oldName);
                _deviceAddressProperties[newName] = addressProperties;
            }

            if (FindFolderByName(oldName) is IVariableFolderInternal folder && folder.IsSymbolFolder)
            {
                folder.SetNameSkipValidation(newName);
                // Rename folder which is created for struts and function blocks in variable types section
                IVarTypeFolder varTypeFolder = variableTypeService.GetFolderByName(oldName);
                if (varTypeFolder != null)
                {
                    varTypeFolder.Name = newName;
                    EventPublisher?.Publish(new VariableServiceDataChangedArgs());
                }
            }
        }

        /// <summary>
        /// Update the address for children variables using driver
        /// </summary>
        /// <param name="equipment">the equipment which is connect to the parent</param>
        /// <param name="address">the address for the parent variable of the children</param>
        /// <param name="variableType">the type of parent variable</param>
        /// <param name="childrenVariableTypes">the type of children of given variable</param>
        /// <param name="addressBytes">the address bytes of the parent variable</param>
        /// <param name="actualChildVariables">the children we need to update address</param>
        void UpdateAddressForChildren(IEquipment equipment, string address, VariableTypes variableType, VariableTypes[] childrenVariableTypes, uint[] addressBytes, List<IVariable> actualChildVariables)
        {
            // Asks the driver for the member addresses of the parent and assigns them to the
            // children by position. Example: three addresses and three children give child i
            // address i. A count mismatch with a non-empty result leaves every child address
            // unchanged. An empty result clears all of them.
            var childrenAddresses = DriverService.GetAllMemberAddress(equipment, address, variableType, childrenVariableTypes, addressBytes);
            var calcAddresses = childrenAddresses.Length;
            if (calcAddresses == actualChildVariables.Count)
            {
                List<string> addressList = childrenAddresses.ToList();
                for (int i = 0; i < calcAddresses; i++)
                {
                    actualChildVariables[i].Address = addressList[i];
                }
            }
            if (!childrenAddresses.Any())
            {
                foreach (IVariable variable in actualChildVariables)
                { variable.Address = string.Empty; }
            }
        }
        #endregion Methods
    }
}
