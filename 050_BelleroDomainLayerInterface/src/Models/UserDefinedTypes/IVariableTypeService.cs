/*
 * Declares the service for user-defined variable types: arrays, structures with their elements,
 * and the folders that hold them. Beyond adding and removing, it offers lookups by id, name,
 * folder or element type, full-name building and circular-dependency checks. Paste support covers
 * checking the data, creating types from JSON dictionaries and recording failures. Persistence
 * runs through a database table, LoadVariableType from a path and Save, and change events are
 * raised for added types and editor refreshes.
 */
namespace Bellero.DomainLayer.Interface.Models.UserDefinedTypes
{
    using Bellero.DomainLayer.Interface.Helpers;
    using Bellero.DomainLayer.Interface.Models.Validations;
    using Bellero.DomainLayer.Interface.Services;

    using System.Collections.Generic;
    using System.Data;

    public interface IVariableTypeService : IServiceBase, IEventHandler
    {
        HashSet<string> DefaultTypes { get; }

        /// <summary>
        /// The dimensions string defaults to "3", folderId to 0, and symbol and publish-restricted
        /// flags to false.
        /// </summary>
        IVariableType AddArray(string name, string dataType, int folderId = 0, bool isPublishRestricted = false, string dimensions = "3", bool isSymbol = false);

        IVariableType AddStructure(string name, int folderId = 0, bool isPublishRestricted = false, bool isSymbol = false);

        /// <summary>
        /// The element is added under the structure named by parentName. The index defaults to -1,
        /// and description defaults to null.
        /// </summary>
        IVariableType AddStructureElement(string name, string parentName, string dataType, int folderId = 0, bool isSymbol = false, bool isPublish = true, string description = null, int index = -1);

        void AddVariableTypes(IList<IVariableType> variableTypes);

        IVarTypeFolder AddVarTypeFolder(string name, int parentId);

        /// <summary>
        /// check whether the data is paste able or not
        /// </summary>
        /// <param name="data">The json data.</param>
        /// <returns>True when can paste else false</returns>
        bool CanPaste(IDictionary<string, object> data, Dictionary<string, object> udtTypesList, List<UdtPasteInfo> udtNames, List<IDictionary<string, object>> pasteAbleItems);

        /// <summary>
        /// parentName is optional and defaults to null, the same pattern as Remove and
        /// IsStructureElementExist.
        /// </summary>
        bool CanRemove(string name, string parentName = null);

        bool ContainsName(string name);

        void CreatePasteVariableTypeFailureInformation(string key, IEnumerable<string> ignoredVariable);

        /// <summary>
        /// isNew defaults to false, and udtPasteInfo to null when the call is not part of a paste.
        /// </summary>
        IVariableType CreateVariableTypeFromJsonData(IDictionary<string, object> data, bool isNew = false, List<UdtPasteInfo> udtPasteInfo = null);

        /// <summary>
        /// Takes an open-or-openable IDbConnection supplied by the caller, so the service does not
        /// own the connection.
        /// </summary>
        void CreateVariableTypeTable(IDbConnection connection);

        /// <summary>
        /// Works on two type names, while CheckForCircularDependency below starts from an
        /// IVariableType and a new value string.
        /// </summary>
        bool DataTypeHasCircularDependency(string dataTypeToBeAdded, string concernedDataType);

        /// <summary>
        /// Pairs each type name with its VariableTypes kind. The isSymbol flag defaults to false.
        /// </summary>
        IEnumerable<KeyValuePair<string, VariableTypes>> GetAllVariableTypes(bool isSymbol = false);

        HashSet<string> GetAllStructElementNames();

        IVarTypeFolder GetFolderById(int id);

        IVarTypeFolder GetFolderByName(string table);

        string GetFullName(IVariableType variableType);

        /// <summary>
        /// appendDot lets the caller ask for a trailing separator when the folder path is a prefix
        /// for a longer name.
        /// </summary>
        string GetFullName(int folderId, bool appendDot);

        /// <summary>
        /// isPaste defaults to false, and the optional parentId stays null unless the caller
        /// supplies a parent.
        /// </summary>
        string GetNewNameOnDataType(string dataType, CopyModelType copyModelType, bool isPaste = false, int? parentId = null);

        IVariableType GetStructureElementById(int id);

        IEnumerable<IVariableType> GetUserDefinedVariableTypes();

        IVariableType GetVariableTypeById(int id);

        IVariableType GetVariableTypeByName(string name);

        IList<IVariableType> GetVariableTypeByElementType(string typeName);

        /// <summary>
        /// Fills the passed dictionary for the named type and reports success as a bool.
        /// </summary>
        bool GetVariableTypeInfo(Dictionary<string, object> varTypeContent, string variableType, bool isPaste);

        /// <summary>
        /// data is passed by ref, so an implementation may replace the caller's dictionary
        /// reference, not only its contents.
        /// </summary>
        void GetVariableTypeInfo(ref Dictionary<string, object> data, IVariableType varType);

        bool IsInvalidError(VariableTypeFeedbackItem typeFeedbackItem);

        bool IsStructureElementExist(string name, string parentName);

        bool IsVariableTypeExist(string type, bool isSymbol);

        bool IsWStringValid(bool isSymbol);

        void LoadVariableType(string path);

        void RaiseEventForAddedVariableTypes(IList<IVariableType> addedVariableTypes, AddedUdtType addedArrayType);

        void RaiseEventForVariableEditorRefresh();

        /// <summary>
        /// Removal takes the name, an optional parent name and a folder id that defaults to 0, and
        /// reports success.
        /// </summary>
        bool Remove(string name, string parentName = null, int folderId = 0);

        bool RemoveFolderById(int folderId);

        bool RemoveFolderByName(string name);

        /// <summary>
        /// Save the data to data file.
        /// </summary>
        void Save();

        /// <summary>
        /// Show the property level errors.
        /// </summary>
        /// <param name="variableType">view model for the structure type.</param>
        /// <param name="errors">message list.</param>
        void ShowErrors(IVariableType variableType, List<ErrorIdentifier> errors);

        /// <summary>
        /// Checks whether the type name can be shown on intellisense.
        /// </summary>
        /// <param name="type">Name of the type.</param>
        /// <returns>True when it is valid type to be shown o intellisense.</returns>
        bool CanShowVariableType(IVariableType type);

        bool CheckForCircularDependency(IVariableType variableType, string newValueData);
    }
}
