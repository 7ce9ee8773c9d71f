using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;


using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Device;
using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.Services.Variable
{
	/// <summary>
	/// Contract for the variable tree: variables live in folders under Root, with device addresses,
	/// import/export, copy, paste, duplicate and change events.
	/// </summary>
	public interface IVariableService : IServiceBase, IEventHandler, IDisposable, ICodeGenerateService
	{
		bool CanAdd { get; }
		bool CanAddFolder { get; }

		/// <summary>
		/// Folders and Variables are exposed as IEnumerable, so callers should not cast them to
		/// mutate the tree; use AddElement, Remove and RemoveFolder instead.
		/// </summary>
		IEnumerable<IVariableFolder> Folders { get; }

		bool IsVarTypePropertyChanged { get; set; }

		IVariableQueryProvider QueryProvider { get; }

		IVariableFolder Root { get; }

		IVariableApplicationLimit VariableApplicationLimit { get; }

		IEnumerable<IVariable> Variables { get; }

		void AddElement(IVariable element);

		/// <summary>
		/// A parentFolderId of 0 is the default, and the same default appears on CreateFolder and
		/// FindFolderById.
		/// </summary>
		void AddElement(IVariableFolder element, int parentFolderId = 0);

        /// <summary>
        /// Calculate device Address
        /// </summary>
        /// <param name="equipment">equipment</param>
        string CalculateAddress(IEquipment equipment, string sourceAddress, int bitOffset, VariableTypes variableType);

		/// <summary>
		/// bitOffset is passed by ref, so the caller's value is read and may be replaced; keep one
		/// variable for it across a series of duplicates.
		/// </summary>
		bool CalculateAddressOffset(IEquipment equipment, string sourceAddress, string nextAddress, UInt32 duplicateCount, ref int bitOffset, VariableTypes variableType);

		bool CanAutoAllocateDeviceAddressDriver(IVariable variable);

		bool CanCreate(string type);

		bool CanEnableDeviceAddress(IVariable variable);

		bool ContainsName(string name);

		/// <summary>
		/// Create a variable
		/// </summary>
		/// <param name="type">string type</param>
		/// <param name="folderId">int? folderID</param>
		/// <returns>IVariable</returns>
		IVariable Create(string type, int? folderId, string name = null, bool isSymbolVariable = false);

        /// <summary>
        /// Create Device Address
        /// </summary>
        /// <param name="equipment">equipment</param>
        /// <param name="variable">variable</param>
        string CreateAddress(IEquipment equipment, IVariable variable);

        /// <summary>
        /// variableMapping maps names to integer ids; newName is optional and defaults to null.
        /// </summary>
        IBinding CreateBinding(ImportRow importedRow, Dictionary<string, int> variableMapping, string newName = null);

        /// <summary>
        /// The id defaults to -1 and parentId to 0; isPaste separates folders created by a paste
        /// from folders created directly.
        /// </summary>
        int CreateFolder(string name = null, int parentId = 0, bool isSymbolFolder = false, int id = -1, bool isPaste = false);

        void CreateImportVariableFailureInformation(string key, IEnumerable<string> ignoredVariable);

        /// <summary>
        /// Unlike CreateFolder, this takes a required name and has no id or paste flags.
        /// </summary>
        int CreateOrGetFolder(string newFolderName, int parentId = 0);

		IVariable CreateVariableFromBindSource(string bindingSource, string newName, IDictionary<int, IList<DuplicateVariableKeyValuePair>> duplicateVariableNames = null);

		/// <summary>
		/// The number of duplicates is a plain int, and the address details come per item through
		/// deviceAddressInfo.
		/// </summary>
		void Duplicate(Dictionary<string, object> data, int folderId, int numberOfDuplicates, IList<IVariableBindingInfo> bindingInfo, IDictionary<int, IList<DuplicateVariableKeyValuePair>> duplicateVariableNames, IList<IDuplicateDeviceAddressItemViewModel> deviceAddressInfo);

		bool ExportVariable(string fileName, string delimiter);

		IVariable FindById(int id);

		IVariable FindByName(string name);

		/// <summary>
		/// Overloads by folder id and by a compatibility flag narrow or widen the name lookup;
		/// FindElementsByName returns a read-only list rather than a single match.
		/// </summary>
		IVariable FindByName(string name, int folderId);

		IVariable FindByName(string name, bool handleCompatibility);

		IReadOnlyList<IVariable> FindElementsByName(string name);

		IVariableFolder FindFolderById(int id, int parentFolderId = 0);

		IVariableFolder FindFolderByName(string name);

		IEnumerable<IVariable> FlattenChildren(IVariable variable);

		/// <summary>
		/// Takes a nullable folder id and returns an IVariable, so use the returned instance after
		/// assigning an id.
		/// </summary>
		IVariable GenerateId(int? folderId, IVariable variable);

		IEnumerable<IVariable> GetAllVisibleChildren(IVariable variable);

		IDictionary<string, object> GetBindingDictionary(string expression, bool isAllowInvalid = false, bool isDuplicate = false);

		int GetCountFromParentFolderId(int variableFolderId);

		List<IVariableType> GetDependentTypeList(string typeName);

        /// <summary>
        /// For taking the properties of the device address by child,
        /// splitting the variable and return as string[] 
        /// </summary>
        string[] GetDeviceAddressPropertiesForChildren(IVariable variable, IEquipment equipment, string address, VariableTypes variableType);
        
		IProperty GetDeviceProperties(IEquipment equipment, IDriver driver, IVariable variable);

        /// <summary>
        /// Check specified Variable has already properties which is Address type.
        /// If it has not address type property, return properies should be added.
        /// </summary>
        /// <param name="equipment">The target equipment.</param>
        /// <param name="model">The target variable.</param>
        /// <param name="driver">The driver is supported by target variable.</param>
        /// <param name="propertiesToBeAdded">Return the Adress type property which should be added.</param>
        /// <returns>If A Device has not Address type propery by Target Variable, return missing device address model.</returns>
        VariableTypes GetDevicePropertiesToBeAdded(IEquipment equipment, IVariable model, IDriver driver, out IProperty propertiesToBeAdded);

        /// <summary>
        /// Same as the previous overload, but also returns conditionProperties as a
        /// string-to-string dictionary.
        /// </summary>
        VariableTypes GetDevicePropertiesToBeAdded(IEquipment equipment, IVariable model, IDriver driver, out IProperty propertiesToBeAdded, out IDictionary<string, string> conditionProperties);

        VariableTypes GetFirstVariableType(IVariable variable);

        IVariable GetFirstVisibleChildren(IVariable variable);

        int GetFolderCount();

        List<IVariable> GetFolderNamesAsVariable();

		IEnumerable<IVariable> GetLastChildNodes(IVariable variable);

        int GetMaximumVariableCount();

        /// <summary>
        /// Retrieves the next available variable name
        /// </summary>
        /// <returns>New variable name</returns>
        DuplicateVariableKeyValuePair GetNextAvailableVariableName(string templateName, CopyModelType type, ICollection<string> existingCollection, int? parentId = null);

        /// <summary>
        /// Retrieves Variable by Name
        /// </summary>
        IVariable GetVariableByName(string variableName);

		IVariable GetVariableByRegularExpression(string regExpression);

		int GetVariableCountByType(string typeName);

		IReadOnlyList<IVariable> GetVariablesFromFolder(int folderId);

		IReadOnlyList<IVariable> GetVariablesFromFolder();

		IEnumerable<IVariable> GetVariablesInFolder(int folderId);

		string GetVariableSource(IVariable variable);

		string GetVariableSource(IPropertyValue value);

		IVariable GetVariableToBeUpdated(string newVariableName, string sourceVariableName, string sourceParentName);

        /// <summary>
        /// All three results are out parameters; the two arrays are returned together and typed
        /// VariableTypes[] and UInt32[].
        /// </summary>
        void GetVariableTypesOfVariable(IVariable variable, out VariableTypes[] variableTypes, out UInt32[] addressBytes, out VariableTypes firstVariableType);

		/// <summary>
		/// Import a csv based file and add variables
		/// </summary>
		/// <param name="fileName">string path to the file</param>
		void ImportVariable(string fileName, string separator, bool isReplace);

		/// <summary>
		/// Import a string collection and generates variable
		/// </summary>
		/// <param name="importRows">Collection of string variables</param>
		void ImportVariables(IList<string> importRows, string separator, bool isReplace);

		bool IsInvalidError(VariableFeedbackItem variableFeedbackItem);

		bool IsOPCEnabled();

		bool IsSymbolVariable(IVariable variable);

		/// <summary>
		/// unPastedVariables is passed by ref, so the caller's list may be replaced, not only
		/// appended to; the Paste overloads below do the same.
		/// </summary>
		List<int> JsonDeserializeFolders(string data, ref List<string> unPastedVariables, bool isPaste = false);

        IEnumerable<IVariable> JsonDeserializeVariables(string data, int folderId = 0);

        /// <summary>
        /// The Paste overloads differ in what they return: pasted variables, folder ids from a
        /// parameter object, or an id list for a given copy model type.
        /// </summary>
        IEnumerable<IVariable> Paste(string data, int folderId, ref List<string> unPastedVariables);

        IEnumerable<int> Paste(VariableFolderPasteParameter parameterObject);

        List<int> Paste(string data, CopyModelType variableFolder, ref List<string> unPastedVariables);

		/// <summary>
		/// The RaiseEvent members fire notifications separately from the add and remove calls, so
		/// callers that change the tree should raise them.
		/// </summary>
		void RaiseEventForAddedFolders(IEnumerable<IVariableFolder> pastedFolders);

		void RaiseEventForAddedVariables(IEnumerable<IVariable> addedVariables, AddedVariableType addedVariableType);

        void RaiseEventForVariableFolderRemoved(IEnumerable<int> folderIds);

        void RaiseEventForVariableRemoved(IEnumerable<int> ids);

		void Remove(IEnumerable<int> ids);

		void Remove(IEnumerable<string> names);

		void Remove(IEnumerable<string> names, int folderId);

		/// <summary>
		/// A parentFolderId of 0 is the default, matching CreateFolder.
		/// </summary>
		void RemoveFolder(int folderID, int parentFolderId = 0);

		void RemoveFolders(IEnumerable<int> folderIds);

        /// <summary>
        /// This may change ids, so ids kept from FindById or the Paste results are not reliable
        /// across this call.
        /// </summary>
        void ReNumberID();

        void Save();

        void SetDriverValue(IVariable variable, string value);

        void SetMaxVariableCount(int count);

        void SetSourcePropertyForChildren(string newSource, IVariable variable);

        void SetSourcePropertyForChildren(IDictionary<string, object> newSource, IVariable variable);

        string[] SplitAddress(IVariable variable);

        void UpdateAddressForNewVariable(IVariable newVariable, IList<IDuplicateDeviceAddressItemViewModel> deviceAddressInfo, int duplicateNumber, string parentSourceName, string newSource);

        void UpdateAddressOnPropertyChanged(IEquipment equipment);

        void UpdateBaseAddressEnabledProperty(IVariable variable, bool isBaseAddressEnabled);

        void UpdateDataSharingForChildren(IVariable variable);

        /// <summary>
        /// Update Device Address type properties  properties By drvier id, equipment id and variable Id  
        /// </summary>
        /// <param name="driverId">driver Id</param>
        /// <param name="equipmentId">equipment Id</param>
        /// <param name="variableId">variable Id</param>
        VariableTypes UpdateDeviceAddressProperties(int driverId, int equipmentId, int variableId);
    
        void UpdateDeviceAddressProperty(IVariable variable, string address);

        void UpdateImportProgress(int progressValue, string key);

        void UpdateSourceProperty(IVariable variable, string sourceValue);

        /// <summary>
        /// The parameter name starts with an underscore, unlike the other parameters in this
        /// interface.
        /// </summary>
        void UpdateVariableSize(IVariable _variable); 
	}
}
