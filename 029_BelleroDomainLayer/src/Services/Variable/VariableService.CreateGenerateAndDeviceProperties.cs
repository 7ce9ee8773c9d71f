/*
 * Handles creating variables and variable folders, turning import rows and expressions into
 * binding dictionaries, duplicating and deleting variable trees, exporting, and generating runtime
 * output files. Creating a variable runs in a fixed order: resolve a unique name, build the
 * variable, allocate IDs from its folder's index range through GenerateId, publish add and refresh
 * events, then mark the service as modified. The folder collection and variable storage on
 * _dbConnector, the IsModified flag and the generation markers LatestRTFileTimeStamp and
 * IsRTFilesOutdated are shared across these methods. Device properties are cached per equipment
 * name in _deviceAddressProperties. Array and structure members get their addresses from the
 * driver in the same order as their visible children.
 */
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Converter;
using Bellero.DomainLayer.Interface.Models.Device;
using Bellero.DomainLayer.Interface.Models.Recipe;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Alarm;
using Bellero.DomainLayer.Interface.Services.DataLogging;
using Bellero.DomainLayer.Interface.Services.Device;
using Bellero.DomainLayer.Interface.Services.Recipe;
using Bellero.DomainLayer.Interface.Services.SymbolLink;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.DomainLayer.Interfaces;
using Bellero.DomainLayer.Interfaces.Variable;
using Bellero.DomainLayer.Models;
using Bellero.DomainLayer.Models.Events;
using Bellero.DomainLayer.Models.Variable;
using Bellero.ScriptServices.Interfaces;
using Bellero.ScriptServices.ScriptHost.Helper;
using Bellero.SharedInterfaces.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;

namespace Bellero.DomainLayer.Services.Variable
{
    internal partial class VariableService : CoreServiceBase, IProjectChangeHandlers, IVariableServiceInternal, IVariableService, ICodeGenerateService, INamingService, IVariableQueryProvider
    {
        /// <summary>
        /// Can Enable DeviceAddress only if the drivers are supported for auto-address allocation
        /// OR iff the base address is false
        /// </summary>
        /// <param name="variable"></param>
        /// <returns></returns>
        public bool CanEnableDeviceAddress(IVariable variable)
        {
            // A variable in a symbol folder never gets an editable device address, whatever its
            // driver supports. A folder that is not found counts as a non-symbol folder, because
            // the null-conditional result is compared with true.
            if (FindFolderById(variable.FolderId)?.IsSymbolFolder == true)
            {
                return false;
            }
            // Needs BaseAddressEnabled to be set, a source other than INTERNAL, and positive
            // driver and equipment ids. A parent needs the base address turned on and a driver
            // that can auto-allocate. A member or plain variable is allowed when the base address
            // is off or the driver can auto-allocate. Example: a non-parent with
            // BaseAddressEnabled false, DriverId 3 and EquipmentId 1 returns true even without
            // auto-allocation.
            return variable.BaseAddressEnabled.HasValue && variable.Source != INTERNAL && variable.DriverId > 0 && variable.EquipmentId > 0 && (variable.IsParent ? (variable.BaseAddressEnabled.Value && CanAutoAllocateDeviceAddressDriver(variable)) : (!variable.BaseAddressEnabled.Value || CanAutoAllocateDeviceAddressDriver(variable)));
        }
        public bool CanShowVariable(IVariable variable)
        {
            //Shouldnt add invalid variables
            if (!variable.IsValidName)
            {
                return false;
            }
            // Only root variables with an empty VariableParent are shown. A parent whose Children
            // is null or empty is hidden, while a non-parent root is shown.
            return string.IsNullOrWhiteSpace(variable.VariableParent) && (!variable.IsParent || (variable.Children != null && variable.Children.Any()));
        }

        void IVariableServiceInternal.ChangeActualCount(Int32 change)
        {
            // Passes the delta straight to the folder collection. GenerateId reads that
            // collection's ActualVariableCount for its limit check.
            _dbConnector.Folders.ChangeActualCount(change);
        }
        public void ClearElements()
        {
            _dbConnector.ClearFolderVariables();
            ClearDeviceAddressCache();
        }
        public void CopyValueProperty(IVariable target, IVariable source)
        {
            //Copy Value
            var sourceValueProperty = source.Properties.FirstOrDefault(x => x.Name == "Value");
            // With no property named "Value" on the source, the target is left unchanged.
            if (sourceValueProperty == null)
            {
                return;
            }

            if (sourceValueProperty.Value is IBinding binding)
            {
                // The target does not receive the source's binding object. A new binding is built
                // through BindingService from the "Value" entry of the binding's save dictionary.
                // If that entry is missing, the target is not changed.
                var dict = binding.GetSaveDictionary();
                if (dict.TryGetValue("Value", out object bindingValue))
                {
                    // If the saved entry is not a Dictionary<string, object>, the "as" cast passes
                    // null to Create.
                    target.Properties["Value"] = _targetService.BindingService.Create(binding.Type, bindingValue as Dictionary<string, object>);
                }
            }
            else
            {
                // Values that are not bindings are assigned as they are.
                target.Properties["Value"] = sourceValueProperty.Value;
            }
        }
        /// <summary>
        /// Instantiate a new variable db
        /// </summary>
        /// <param name="path_"></param>
        public void Create(string path_)
        {
            // Hands the path to the connector, which creates the variable database there.
            _dbConnector.Create(path_);
        }

        /// <summary>
        /// Creates a new variable
        /// </summary>
        /// <param name="type"></param>
        /// <param name="folderId"></param>
        /// <param name="name"></param>
        /// <param name="isSymbolVariable"></param>
        /// <returns></returns>
        public IVariable Create(string type, int? folderId, string name = null, bool isSymbolVariable = false)
        {
            if (string.IsNullOrEmpty(name))
            {
                // A null or empty name is replaced by the next free name built from
                // VARIABLE_NAME_TEMPLATE within the target folder.
                name = NamingServiceHelper.GetNextAvailableName(this, VARIABLE_NAME_TEMPLATE, int.MaxValue, CopyModelType.Variable, folderId);
            }
            // A null folderId is checked as folder 0. A duplicate name throws before anything is
            // built, so no IDs are used.
            if (!IsNameUniqueForVariableInFolder(name, folderId.HasValue ? folderId.Value : 0))
            {
                throw new ArgumentException($"Fail to create new variable. Name is a duplicate.");
            }
            var newVariable = CreateVariable(name, type, folderId);
            // GenerateId assigns IDs to the variable and all of its members. It returns null when
            // the folder's index range has no free sequence long enough.
            newVariable = GenerateId(folderId, newVariable);
            if (newVariable == null)
            {
                throw new ArgumentException($"Fail to create new variable. No free id is available in the folder.");
            }
            // Only the text after the last dot is kept, so "Line1.Motor" becomes "Motor". This
            // happens after ID allocation.
            newVariable.Name = newVariable.Name.Contains(".") ? newVariable.Name.Split('.').Last() : newVariable.Name;

            // Symbol variables are created without add or refresh events.
            if (!isSymbolVariable)
            {
                EventPublisher.Publish(new VariableAddedEvent(new List<IVariable>() { newVariable }));
                EventPublisher.Publish(new RefreshVariablesEvent(new List<IVariable>() { newVariable }));
            }

            // The service is marked modified in every case; ForceSave is where the flag is
            // cleared.
            IsModified = true;
            if (newVariable is IVariableInternal newVariableinternal)
            {
                // Event handling is turned on only after naming, ID allocation and publishing are
                // done.
                newVariableinternal.HandleEvents = true;
            }
            return newVariable;
        }


        public string CreateAddress(IEquipment equipment, IVariable variable)
        {
            // The first variable type is used both for the equipment address and for the member
            // addresses derived from it.
            var variableType = GetFirstVariableType(variable);

            var equipmentAddress = DriverService.CreateAddress(equipment, variable.DeviceAddress?.Value, variableType);

            // Called for its side effect of writing Address on each visible member; its return
            // value is always null and is ignored here.
            GetDeviceAddressPropertiesForChildren(variable, equipment, equipmentAddress, variableType);

            return equipmentAddress;
        }

        public IBinding CreateBinding(ImportRow importedRow, Dictionary<string, int> variableMapping, string newName = null)
        {
            // Column positions are looked up by header name. BindType, BindObject and BindField
            // must be in the mapping or the indexer throws KeyNotFoundException; BindDirection and
            // BindConverter are optional.
            var bindType = importedRow.RowValues[variableMapping["BindType"]];
            // An empty bind type or a LanguageTable binding produces no binding.
            if (string.IsNullOrEmpty(bindType) || bindType.Equals("LanguageTable"))
            {
                return null;
            }
            var bindObject = importedRow.RowValues[variableMapping["BindObject"]];
            if (bindType == "Variable" && !string.IsNullOrEmpty(newName))
            {
                // For variable bindings a non-empty newName replaces the imported object name, so
                // the binding points to the renamed variable.
                bindObject = newName;
            }
            var bindField = importedRow.RowValues[variableMapping["BindField"]];
            var bindDirection = string.Empty;
            var converter = string.Empty;
            if (variableMapping.ContainsKey("BindDirection"))
            {
                bindDirection = importedRow.RowValues[variableMapping["BindDirection"]];
            }
            if (variableMapping.ContainsKey("BindConverter"))
            {
                converter = importedRow.RowValues[variableMapping["BindConverter"]];
            }
            // An imported "Both" is mapped to "TwoWay". Other values pass through unchanged, and a
            // missing column stays an empty string.
            if (bindDirection.Equals("Both"))
            {
                bindDirection = "TwoWay";
            }

            // A bind type outside the four handled ones keeps this empty dictionary and still
            // reaches BindingService.Create.
            IDictionary<string, object> dictionary = new Dictionary<string, object>();
            if (bindType.Equals("Variable"))
            {
                dictionary = CreateVariableBindingStructure(bindType, bindObject, bindField, bindDirection);
            }
            else if (bindType.Equals("Target"))
            {
                dictionary = CreateTargetBindingStructure(bindType, bindObject, bindField, bindDirection);
            }
            else if (bindType.Equals("Recipe"))
            {
                dictionary = CreateRecipeBindingStructure(bindType, bindObject, bindField, bindDirection);
            }
            else if (bindType.Equals("Alarm"))
            {
                dictionary = CreateAlarmBindingStructure(bindType, bindObject, bindField, bindDirection);
            }
            // The structure builders can return null, which stops the import of this binding.
            if (dictionary == null)
            {
                return null;
            }
            // "None" in any letter case means no converter.
            if (!string.IsNullOrEmpty(converter) && !converter.Equals("None", StringComparison.OrdinalIgnoreCase))
            {
                // A converter name that is not found is still recorded, with Expression set to -1
                // and the name kept. The result nests as Converter → Source → {Expression,
                // ConverterName}.
                var converterData = _targetService?.ConverterService?.QueryProvider.FindByName(converter);
                var jsonDictionary = new Dictionary<string, object>();
                var expressionSourceDictionary = new Dictionary<string, object>()
                {
                    {
                        "Expression" , converterData != null ? converterData.Id : -1
                    },
                    {
                        "ConverterName" , converter
                    }
                };
                jsonDictionary.Add("Source", expressionSourceDictionary);
                dictionary.Add("Converter", jsonDictionary);
            }
            // Returns null when the target service or its binding service is not available.
            return _targetService?.BindingService?.Create(bindType, dictionary);
        }

        /// <summary>
        /// Creates a single folder for variables.
        /// </summary>
        /// <param name="name">The Name of the Folder, leave empty if it is generated by system</param>
        /// <param name="parentId">The ParentFolder Index of the Folder, leave empty if it is 0</param>
        /// <param name="isSymbolFolder">Is this newly created folder a symbol folder</param>
        /// <param name="id">Id of the new Folder</param>
        /// <param name="isPaste">Is this instance of creating variableFolder belongs to a paste event</param>
        /// <returns> Returns the Id for the new folder </returns>
        public int CreateFolder(string name = null, int parentId = 0, bool isSymbolFolder = false, int id = -1, bool isPaste = false)
        {
            var newId = id;
            // A caller-supplied id is used only when it is positive and this is not a paste. A
            // paste always gets a fresh id from EmptyFolderId.
            if (id <= 0 || isPaste)
            {
                newId = EmptyFolderId();
            }

            int symbolFolderId = 0;
            if (isSymbolFolder)
            {
                // Symbol folders also get an id from the separate symbol-folder sequence; other
                // folders keep 0.
                symbolFolderId = EmptySymbolFolderId();
            }

            IVariableFolder folder = null;
            if (string.IsNullOrEmpty(name))
            {
                // Generated names skip both duplicate checks below.
                name = NamingServiceHelper.GetNextAvailableName(this, FOLDER_NAME_TEMPLATE, int.MaxValue, CopyModelType.VariableFolder);
            }
            else
            {
                // A root-level name (parentId ≤ 0) is rejected if any folder in any parent already
                // has it. The next check then tests the name within the given parent.
                if (parentId <= 0 && _dbConnector.Folders.Any(x => x.Name == name))
                {
                    throw new Exception($"Fail to create new Folder. Name is a duplicate.");
                }

                if (_dbConnector.Folders.FindFolderByName(name, parentId) != null)
                {
                    throw new Exception($"Fail to create new Folder. Name is a duplicate.");
                }
            }

            folder = new VariableFolder(scriptService, EventPublisher)
            {
                ID = newId,
                Name = name,
                IsSymbolFolder = isSymbolFolder,
                SymbolFolderId = symbolFolderId,
                ParentId = parentId
            };

            // The folder is stored before the three events are published: folder added, folders
            // changed, and its current validation errors (an empty list if there are none).
            AddElement(folder);

            EventPublisher.Publish(new VariableFolderAddedEvent(new List<IVariableFolder>() { folder }));
            EventPublisher.Publish(new VariableFolderChangedArgs());
            EventPublisher.Publish(ModelErrorStateChangedEvent.CreateNew((folder as IValidate).GetErrorsOrEmpty()));

            // WeakEventManager subscribes without the folder holding a strong reference to this
            // service. Cancellable property changes reach OnVariableFolderCancelPropertyChanged.
            WeakEventManager<IDataModel, PropertyChangedCancelEventArgs>.AddHandler(folder, PropertyChangedCancelEvent, OnVariableFolderCancelPropertyChanged);

            IsModified = true;

            return newId;
        }

        public void CreateImportVariableFailureInformation(string key, IEnumerable<string> ignoredVariable)
        {
            // The ignored names are joined into one comma-separated argument; for example
            // ["A","B"] becomes "A,B".
            CreateFeedbackInformation(key, new object[] { string.Join(",", ignoredVariable) });
        }


        public int CreateOrGetFolder(string name, int parentId = 0)
        {
            var folder = GetFolderByName(name, parentId);
            // An existing folder under the parent is reused. Otherwise CreateFolder's duplicate
            // checks apply, including the check across all parents for root-level names.
            return folder?.ID ?? CreateFolder(name, parentId);
        }

        public IVariable CreateVariableFromBindSource(string bindingSource,
            string newName,
            IDictionary<int, IList<DuplicateVariableKeyValuePair>> duplicateNames = null)
        {
            // Bindings whose source starts with "[undefined]", in any letter case, create nothing.
            if (bindingSource.StartsWith("[undefined]", StringComparison.CurrentCultureIgnoreCase))
            {
                return null;
            }
            // Removes the final dotted segment, the bound property, so "Tank1.Level.Value" becomes
            // "Tank1.Level". A source without a dot makes LastIndexOf return -1, and Substring
            // then throws ArgumentOutOfRangeException.
            bindingSource = bindingSource.Substring(0, bindingSource.LastIndexOf('.'));
            var orginVariable = FindByName(bindingSource);

            if (orginVariable == null)
            {
                return null;
            }
            // Bindings to symbol variables are kept as they are.
            if (IsSymbolVariable(orginVariable))//refer symbol variable folder no need to create new variable
            {
                return null;
            }

            newName = CommonHelper.TrimProperty(newName);
            var folderID = orginVariable.FolderId;
            var orginRootParent = CommonHelper.GetRootParent(orginVariable);
            // When the source is a member rather than the root of an array or UDT, the new name is
            // derived from the root's full name by the helper.
            if (!orginRootParent.FullName.Equals(bindingSource))
            {
                newName = CommonHelper.GetNextVariableBindingSourceParent(orginRootParent.FullName, newName);
            }

            var variableDuplicate = FindByName(newName);
            IVariable newVariable = null;

            // If a variable with the new name already exists, nothing is created and null is
            // returned.
            if (variableDuplicate == null)
            {
                // Also returns null when a pending duplicate has already reserved this full name.
                if (duplicateNames != null && duplicateNames.Values.Any(item => item.Any(variableInfo => variableInfo.VariableFullName.Equals(newName))))
                {
                    return null;
                }
                var additionalProps = new Dictionary<string, object>();
                // For a root outside folder 0, the text up to and including the first dot is
                // dropped; for example "Area1.Tag2" becomes "Tag2".
                if ((orginRootParent.FolderId != 0) && newName.Contains("."))
                {
                    newName = newName.Substring(newName.IndexOf('.') + 1);
                }
                if (orginRootParent.UdtType != null)
                {
                    // For UDT roots, the type's info is gathered into additionalProps so the new
                    // variable is created with the same type members.
                    var udtType = variableTypeService.GetVariableTypeByName(orginRootParent.UdtType.FullName);
                    variableTypeService.GetVariableTypeInfo(ref additionalProps, udtType);
                }
                // The copy is built from the root's save dictionary and placed in the origin
                // variable's folder.
                newVariable = CreateNewVariable(false, -1, false, orginRootParent.GetSaveDictionary(), folderID, additionalProps, newName);
            }
            return newVariable;
        }
        public void DeleteChildren(IVariable variable)
        {
            // Walks depth first. A nested parent's own members are removed by the recursive call
            // before this level's ids are removed.
            var childIds = new List<int>();
            if (variable.Children != null)
            {
                foreach (var child in variable.Children)
                {
                    childIds.Add(child.Id);
                    if (child.IsParent)
                    {
                        DeleteChildren(child);
                    }
                }
            }
            // A variable without children causes no removal calls.
            if (childIds.Any())
            {
                RemoveChildElement(variable, childIds);
                Remove(childIds);
            }
        }

        public bool DoesSuggestedNameExist(string suggestedNewName, CopyModelType modelType, int? parentId = null, object additionalInfo = null)
        {
            switch (modelType)
            {
                case CopyModelType.Variable:
                    // A null parentId is checked as folder 0. The method returns true when the
                    // name is already taken.
                    return !this.IsNameUniqueForVariableInFolder(suggestedNewName, parentId.HasValue ? parentId.Value : 0);
                case CopyModelType.VariableFolder:
                    // Folder names are checked across all folders; parentId is ignored.
                    return !this.IsNameUniqueForFolder(suggestedNewName);
                default:
                    // Other model types are never reported as taken.
                    return false;
            }
        }

        /// <summary>
        /// Creates given number of duplicates of the data provided
        /// </summary>
        /// <param name="data"></param>
        /// <param name="folderId"></param>
        /// <param name="numberOfDuplicates"></param>
        /// <param name="bindingInfo"></param>
        /// <param name="duplicateNames"></param>
        /// <param name="deviceAddressInfo"></param>
        public void Duplicate(Dictionary<string, object> data, int folderId, int numberOfDuplicates, IList<IVariableBindingInfo> bindingInfo, IDictionary<int, IList<DuplicateVariableKeyValuePair>> duplicateNames, IList<IDuplicateDeviceAddressItemViewModel> deviceAddressInfo)
        {
            if (data == null)
            {
                return;
            }

            // The same folderSize list is passed by ref to every iteration, so all copies share
            // it.
            var folderSize = new List<string>();
            List<IVariable> duplicatedVariableList = new List<IVariable>();
            // copyCnt starts at 1 and is passed as the duplicate number. A count of zero or less
            // creates nothing but still raises the event with an empty list.
            for (int copyCnt = 1; copyCnt <= numberOfDuplicates; copyCnt++)
            {
                var variableList = CreateVariableFromData(data, folderId, ref folderSize, false, duplicateNumber: copyCnt,
                    bindingInfo: bindingInfo, deviceAddressInfo: deviceAddressInfo, duplicateNames: duplicateNames);
                duplicatedVariableList.AddRange(variableList);
            }

            // Publish event after the added the created nextvariableList
            RaiseEventForAddedVariables(duplicatedVariableList, AddedVariableType.DuplicateVariable);
        }

        public bool ExportVariable(string fileName, string delimiter)
        {
            string projectName = string.Empty;
            VariableExport variableExport = new VariableExport();

            // The version comes from the "AppVersion" app setting with a "v" prefix; a missing
            // setting gives just "v".
            string FwVersion = "v" + System.Configuration.ConfigurationManager.AppSettings["AppVersion"];

            if (_applicationEnvService?.CurrentProjectFileName != null)
            {
                // The project name is the file name up to its last dot, so "Plant.prj" gives
                // "Plant". A file name without a dot gives -1, and Substring throws.
                int projectFileNameLength = _applicationEnvService.CurrentProjectFileName.LastIndexOf('.');
                projectName = _applicationEnvService.CurrentProjectFileName.Substring(0, projectFileNameLength);
            }
            return variableExport.ExportVariablesToExcel(fileName, delimiter, Variables, _dbConnector.Folders, alarmService,
                TargetInfo, variableTypeService, projectName, FwVersion, loggingService);
        }


        /// <summary>
        /// Flattens the array and returns the flattened IEnumerable 
        /// </summary>
        /// <param name="variable"> The variables that need to be flattened</param>
        /// <returns></returns>
        public IEnumerable<IVariable> FlattenChildren(IVariable variable)
        {
            return VariableHelper.FlattenChildren(variable);
        }

        public void ForceSave()
        {
            // Variables are saved before folders, and the modified flag is cleared only after both
            // saves return.
            _dbConnector.Save(Variables);
            _dbConnector.SaveFolder(_dbConnector.Folders);
            IsModified = false;
        }
        public void Generate(string outputPath, bool isIncrement, bool isValidationError, Action<int, string, string> progressNotification = null)
        {
            // When there are validation errors, no output is written.
            if (isValidationError)
            {
                return;
            }

            // Simulation output is recognised by the path ending in \Simulation\application, in
            // any letter case. That choice picks the runtime root used below.
            var isSimulation = outputPath.EndsWith(@"\Simulation\application", StringComparison.OrdinalIgnoreCase);
            var runtimePath = isSimulation ? AppEnvironmentService.CurrentSimulationPath : AppEnvironmentService.CurrentTransferPath;

            // The runtime copy of the database always goes to data\SharedBT\Variables.db under the
            // chosen root.
            var outputDatabasePath = Path.Combine(runtimePath + @"\data\SharedBT", "Variables.db");

            // Regeneration runs only when the output location changed, when the runtime database's
            // write time differs from the one recorded at the last generation, or when the output
            // is flagged as outdated.
            if (!IsGeneratedInSameLocation(outputPath) || !LatestRTFileTimeStamp.Equals(DomainLayerUtilities.GetLastWriteTime(outputDatabasePath)) || IsRTFilesOutdated)
            {
                var luaCompiler = new LuaCompiler();

                luaCompiler.WriteFile(Path.Combine(outputPath, "Variables.lua"), VariablesTemplate.ToString());//CG-VAR

                // The cached project database is copied first, and the BT-specific tables are then
                // removed from the copy.
                DomainLayerUtilities.CopyFile(Path.Combine(AppEnvironmentService.CurrentProjectCachePath, "Variables.db"), outputDatabasePath);

                _dbConnector.RemoveBtSpecificTable(outputDatabasePath, AppEnvironmentService.CurrentProjectCachePath);
                IsRTFilesOutdated = false;
                // The write time is taken after the table removal, so the next Generate compares
                // against the file in its final state.
                LatestRTFileTimeStamp = DomainLayerUtilities.GetLastWriteTime(outputDatabasePath);

                //Add many to many table for SymbolLinkSection
                SymbolLinkService.Generate(outputPath);
            }
        }

        /// <summary>
        /// Generate the ID of all the elements in the variable depending on the FolderId provided
        /// </summary>
        /// <param name="folderId">The Id of the Folder</param>
        /// <param name="variable">The variable root</param>
        public IVariable GenerateId(int? folderId, IVariable variable)
        {
            // Counts the root together with every member, because arrays and structures need an ID
            // for their parent node as well.
            var variableCount = VariableHelper.Flatten(variable).Count(); //Count also have to consider the Parent Variable of the arrays and Structures        
            // The projected total adds only the members, or 1 for a plain variable. Example: an
            // array of 10 adds 10 here, while variableCount above is 11.
            var existingVariableCount = _dbConnector.Folders.ActualVariableCount + (variable.Children != null && variable.Children.Count > 0 ? VariableHelper.FlattenChildren(variable).Count() : 1);

            // Going over the maximum only records a validation error; IDs are still allocated.
            if (existingVariableCount > GetMaximumVariableCount())
            {
                ValidateProperty("VariableCount", existingVariableCount);
            }

            var folder = Folders.FirstOrDefault(x => x.ID == folderId);
            // A null or unknown folder id falls back to the range from 1 to the maximum folder
            // limit.
            var nextSeq = GetNextSequenceOfItem(variableCount, folder?.StartIndex ?? 1, folder?.EndIndex ?? VariableHelper.GetMaxFolderLimit());
            // -1 means no free run of variableCount IDs exists in that range.
            if (nextSeq == -1)
            {
                return null;
            }
            // The start sequence is passed by ref to AssignIdForChild, whose result is returned as
            // the variable with IDs.
            return AssignIdForChild(ref nextSeq, variable);
        }
        /// <summary>
        /// This method return all the visible member varibles of parent variable,
        /// UDT parent variables will not be included in this list.
        /// </summary>
        /// <param name="variable"></param>
        /// <returns></returns>
        public IEnumerable<IVariable> GetAllVisibleChildren(IVariable variable)
        {
            // Null input gives null rather than an empty sequence. UDT parent nodes are filtered
            // out, while array parents and leaf members stay.
            return variable == null ? null : VariableHelper.FlattenChildren(variable).Where((v) => v.VariableType != VariableTypes.UDT || !v.IsParent);
        }

        /// <summary>
        /// Returns the dictionary format of the variable/variable-address in expression
        /// Expressions can be in the form of variablename.Property or floord/mm/erl.0.variablname_PLC2[3]
        /// </summary>
        /// <param name="expression"> the actual existing variable/variable/address in fullname/equipmentndevicename/path </param>
        /// <param name="isAllowInvalid">is bind to variable is valid constraint</param>
        /// <returns></returns>
        public IDictionary<string, object> GetBindingDictionary(string expression, bool isAllowInvalid = false, bool isDuplicate = false)
        {
            // Every "@var." occurrence is removed, not only a leading one.
            expression = expression.Replace("@var.", string.Empty); //@var. has to be ignored if present.
            string item = expression;
            // Counts as simple indirect indexing only when no wildcard "[*" or "*]" appears.
            bool isSimpleBindingArrayIndirect = expression.IsArrayIndirect() && !expression.Contains(@"*]") && !expression.Contains(@"[*"); //array index indirect
            var splitStrings = expression.Split('.');
            var property = string.Empty;
            // The last dotted segment is the property: "Tank.Level.Value" gives item "Tank.Level"
            // and property "Value". Without a dot, the property is empty and the item is the whole
            // expression.
            if (splitStrings.Count() > 1)
            {
                property = splitStrings.Last();
                item = expression.RemoveIfEndsWith("." + property, StringComparison.OrdinalIgnoreCase);
            }
            else
            {
                item = expression;
            }
            var ptSource = new Dictionary<string, object>();

            if (isSimpleBindingArrayIndirect)
            {
                // Indirect array bindings store the whole expression text and skip the variable
                // lookup.
                ptSource["Type"] = "IdentifierName";
                ptSource["ObjectType"] = "Variable";
                ptSource["IsArrayIndirect"] = true;
                ptSource["Expression"] = expression;
            }
            else
            {
                //Find the Actual Variable
                var variableItem = FindByName(item);

                // Unless invalid or duplicate targets are allowed, a missing variable or one with
                // an invalid name yields null.
                if (!isAllowInvalid && !isDuplicate)
                {
                    if (variableItem == null || !variableItem.IsValidName)
                    {
                        return null;
                    }
                }
                ptSource["Type"] = "IdentifierName";
                ptSource["ObjectType"] = "Variable";
                ptSource["Property"] = property;

                var variableName = FindByName(item);
                ptSource["VariableName"] = item;
                // Expression holds the variable's id, or -1 when no variable matches. The name is
                // kept either way.
                ptSource["Expression"] = variableName != null ? variableName.Id : -1;
            }

            // The result nests as {Source: {Type: Binding, BindingType: Variable, Source:
            // ptSource}}.
            var mm = new Dictionary<string, object>()
            {
                {
                        "Type", "Binding"
                },
                {
                        "BindingType", "Variable"
                },
                {
                        "Source", ptSource
                }
            };
            var bindingDictionary = new Dictionary<string, object>()
                {
                    {
                        "Source" , mm
                    }
                };
            return bindingDictionary;
        }

        /// <summary>
        /// Gets the count of all the variables in the folder.
        /// Should not count Top Level Array/UDT Variables Parent Node
        /// Should Consider all the array variables as different variable and add it to its count
        /// </summary>
        /// <param name="variableFolderId">The variable folder id</param>
        /// <returns></returns>
        public int GetCountFromParentFolderId(int variableFolderId)
        {
            var sum = 0;
            // GetChildVariableCount adds to sum through the ref parameter.
            GetChildVariableCount(variableFolderId, ref sum);

            // Variables directly in the folder are counted, except UDT parent nodes, and the
            // accumulated sum is added.
            return Variables.Count(x => x.FolderId == variableFolderId && (x.VariableType != VariableTypes.UDT || !x.IsParent)) + sum;
        }
        /// <summary>
        /// Used to get the dependent type used to update the child variables which has added for existing typename
        /// </summary>
        /// <param name="typeName">Type typename</param>
        /// <returns></returns>
        public List<IVariableType> GetDependentTypeList(string typeName)
        {
            List<IVariableType> types = new List<IVariableType>();
            var type = variableTypeService.GetVariableTypeByName(typeName);
            // An unknown type name gives an empty list. Otherwise the type itself comes first and
            // its dependents are appended by the overload.
            if (type != null)
            {
                types.Add(type);
                GetDependentTypeList(typeName, types);
            }
            return types;
        }

        public string[] GetDeviceAddressPropertiesForChildren(IVariable variable, IEquipment equipment, string address, VariableTypes variableType)
        {
            // Member addresses are computed only for arrays and structure UDTs; other variables keep
            // their own address.
            if (variable.ArrayEnabled || (variable.UdtType != null && variable.UdtType.VarTypeName == UdtTypes.Structure))
            {
                VariableTypes[] varTypeArray;
                uint[] arrayValue;
                // The incoming variableType is overwritten by the type resolved for this variable.
                GetVariableTypesOfVariable(variable, out varTypeArray, out arrayValue, out variableType);

                var varAddressForAllChildren = DriverService.GetAllMemberAddress(equipment, address, variableType, varTypeArray, arrayValue);

                // Members and driver addresses are paired in order, and the loop stops at
                // whichever list ends first.
                var childEnumerator = GetAllVisibleChildren(variable)?.GetEnumerator();

                if (varAddressForAllChildren != null && childEnumerator != null)
                {
                    IEnumerator addressEnumerator = varAddressForAllChildren.GetEnumerator();

                    while (childEnumerator.MoveNext() && addressEnumerator.MoveNext())
                    {
                        // A null member is skipped but still uses up one address.
                        if (childEnumerator.Current != null)
                        {
                            // Each address is converted to text using the current culture.
                            childEnumerator.Current.Address = System.Convert.ToString(addressEnumerator.Current, CultureInfo.CurrentCulture);
                        }
                    }
                }
            }



            // Always returns null; the results exist only as member Address values.
            return null;
        }

        public IProperty GetDeviceProperties(IEquipment equipment, IDriver driver, IVariable variable)
        {
            IProperty properties = null;
            // The cache is keyed by equipment name. The first call for a name computes the
            // properties from that call's variable and driver, and later calls return the cached
            // value whatever variable or driver they pass.
            if (!_deviceAddressProperties.ContainsKey(equipment.Name))
            {
                GetDevicePropertiesToBeAdded(equipment, variable, driver, out properties);
                _deviceAddressProperties.Add(equipment.Name, properties);
            }

            // The entry always exists after the block above, so this reads the cached value,
            // including one just stored.
            if (_deviceAddressProperties.ContainsKey(equipment.Name))
            {
                properties = _deviceAddressProperties[equipment.Name];
            }
            return properties;

        }
        public VariableTypes GetDevicePropertiesToBeAdded(IEquipment equipment, IVariable variable, IDriver driver,
            out IProperty propertiesToBeAdded)
        {
            // The second out value from the full overload is discarded.
            return this.GetDevicePropertiesToBeAdded(equipment, variable, driver, out propertiesToBeAdded, out _);
        }
    }
}
